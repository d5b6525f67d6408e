/*
 * Stores appointments received from the server together with their resource rows and optional
 * series, and reverses such writes on undo. OnProcessObject inserts or replaces the TerminDefBO
 * row for the appointment's GlobalID. It then writes its TerminResourceDefBO rows through
 * WriteResources and its TerminSerieDefBO row through WriteSerie, and returns a TerminBO built
 * from all three. OnProcessUndo either deletes a newly created appointment with its resources and,
 * once unreferenced, its series, or merges the earlier state back and rewrites the resources.
 * Lookups are loaded for each row written while processing objects.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Zendanix.Belmerel.Shared.REST;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;

namespace DORRIVIK.Shared.WebQueue
{
	/// <summary>
	/// Derives from HandlerBase directly; resource and series rows are handled by its own code
	/// instead of the generic StandardHandlerBase path.
	/// </summary>
	public class TerminHandler : HandlerBase
	{
		public TerminHandler() : base()
		{
		}

		/// <summary>
		/// Returns an empty list when rr is not a TerminRR, otherwise a list with one
		/// ActionDoneResult for the appointment.
		/// </summary>
		override protected List<ActionDoneResult> OnProcessObject(ResourceRepresentationBase rr, string login, string password)
		{
            var res = new List<ActionDoneResult>();

            var termrr = rr as DORRIVIK.Shared.Backend.RR.V1_Level1.TerminRR;
            if (termrr == null)
            {
                if (Debugger.IsAttached)
                    Debugger.Break();

                return res;
            }

            var db = DORRIVIKApplicationSource.Application.DB;

			// try retrieve the existing object
            var localitem = db.Table<TerminDefBO>().Where(x => x.GlobalID == rr.GlobalID).FirstOrDefault();

            if (localitem == null)
			{
				// create new
                localitem = new TerminDefBO((termrr as ResourceRepresentationBase));

                // An appointment received for the first time starts with Version and VersionSynced
                // both at 1.
                localitem.Version = 1;
                localitem.VersionSynced = 1;

                db.Insert(localitem);

				// load missing lookups
				CheckMissingLookUps(localitem, login, password);

                // write the TerminResources
                var tr_bos = new List<TerminResourceDefBO>();

                // Unlike the update branch, this branch deletes no existing resource rows first,
                // and a null Resources leaves tr_bos empty.
                if (termrr.Resources != null)
                {
                    tr_bos.AddRange(WriteResources(db, termrr, login, password));
                }

                // write the Serie
                TerminSerieDefBO tserie_bo = null;

                if (termrr.Serie != null)
                {
                    tserie_bo = WriteSerie(db, termrr, login, password);
                }

                // TerminBO receives the stored row, the resource rows just written and the series
                // row, which is null when the appointment has no Serie.
                var bo = new TerminBO(localitem, tr_bos, tserie_bo);

                res.Add(new ActionDoneResult() { globalID = bo.GlobalID, BO = bo, actiontype = ObjectProcessedEnum.CreatedNewDataObject });
			}
			else
			{
                // update existing
                db.Delete(localitem);

                // The merge runs on the removed row, which is then inserted again through
                // TableDefType, meaning TerminDefBO.
                localitem.Merge(rr);

                db.Insert(localitem,TableDefType);

				// load missing lookups
				CheckMissingLookUps(localitem, login, password);

                // Existing resource rows of this appointment are removed first, so after
                // WriteResources only the server's current resources remain. ToList reads all
                // matches before the deletes run.
                foreach (var oldterminDef in db.Table<TerminResourceDefBO>().Where(x => x.TerminGUID == localitem.GlobalID).ToList())
                {
                    db.Delete(oldterminDef);
                }

                // write the TerminResources
                var tr_bos = new List<TerminResourceDefBO>();

                if (termrr.Resources != null)
                {
                    tr_bos.AddRange(WriteResources(db, termrr, login, password));
                }

                // write the Serie
                TerminSerieDefBO tserie_bo = null;

                if (termrr.Serie != null)
                {
                    tserie_bo = WriteSerie(db, termrr, login, password);
                }

                var bo = new TerminBO(localitem, tr_bos, tserie_bo);

                res.Add(new ActionDoneResult() { globalID = bo.GlobalID, BO = bo, actiontype = ObjectProcessedEnum.UpdatedDataObject });
            }

            return res;
        }

        /// <summary>
        /// Turns each TerminRR resource into a TerminResourceDefBO, inserts it, loads its lookups
        /// and returns the rows in the order received. Both callers in OnProcessObject check
        /// Resources for null first.
        /// </summary>
        List<TerminResourceDefBO> WriteResources(SQLite.SQLiteConnection db, DORRIVIK.Shared.Backend.RR.V1_Level1.TerminRR rr, string login, string password)
        {
            var bo_list = new List<TerminResourceDefBO>();

            foreach (var res in rr.Resources)
            {
                TerminResourceDefBO bo = new TerminResourceDefBO();
                bo.ID = res.ID;
                bo.FachPersonID = res.FachPersonID;
                bo.MitarbeiterID = res.MitarbeiterID;
                bo.RaumGeratID = res.RaumGeratID;
                // TerminGUID comes from the appointment, not the resource, which ties each row to
                // its parent so later deletes by TerminGUID find it.
                bo.TerminGUID = rr.GlobalID;
                bo.GlobalID = res.GlobalID;
                bo.ModifiedBy = res.ModifiedBy;
                bo.ModifiedOn = res.ModifiedOn;
                bo.CreatedBy = res.CreatedBy;
                bo.CreatedOn = res.CreatedOn;
                bo.IsActive = res.IsActive;
                bo.LoschBemerkung = res.LoschBemerkung;
                bo_list.Add(bo);

                // write to the database
                db.Insert(bo);

                // load missing lookups
                CheckMissingLookUps(bo, login, password);
            }

            return bo_list;
        }

        /// <summary>
        /// Replaces any stored series with the same GlobalID by a fresh row built from rr.Serie;
        /// when Serie is null it returns null without touching the database.
        /// </summary>
        TerminSerieDefBO WriteSerie(SQLite.SQLiteConnection db, DORRIVIK.Shared.Backend.RR.V1_Level1.TerminRR rr, string login, string password)
        {
            TerminSerieDefBO bo = null;

            if (rr.Serie != null)
            {
                // A series shared by several appointments is already stored: it is replaced.
                var oldSerie = db.Table<TerminSerieDefBO>().Where(x => x.GlobalID == rr.Serie.GlobalID).FirstOrDefault();
                if (oldSerie != null)
                    db.Delete(oldSerie);

                bo = new TerminSerieDefBO();

                bo.ID = rr.Serie.ID;
                bo.GlobalID = rr.Serie.GlobalID;
                bo.ZeitVon = rr.Serie.ZeitVon;
                bo.ZeitBis = rr.Serie.ZeitBis;
                bo.BeginnDatum = rr.Serie.BeginnDatum;
                bo.EndDatum = rr.Serie.EndDatum;
                bo.Dauer = rr.Serie.Dauer;
                bo.Serienanzahl = rr.Serie.Serienanzahl;

                // Only the fields for the chosen repetition kind are copied. A value matching none
                // of the four cases leaves Wiederholung and all kind-specific fields unset by this
                // method.
                switch (rr.Serie.Wiederholung)
                {
                    case Backend.RR.V1_Level1.TerminWiederholungTypeEnum.T:
                        bo.Wiederholung = TerminWiederholungTypeEnum.T;
                        bo.T_Alle_Arbtage = rr.Serie.T_Alle_Arbtage;
                        bo.T_Alle_N_Tage = rr.Serie.T_Alle_N_Tage;
                        break;
                    case Backend.RR.V1_Level1.TerminWiederholungTypeEnum.W:
                        bo.Wiederholung = TerminWiederholungTypeEnum.W;
                        bo.W_Alle_N_Wochen = rr.Serie.W_Alle_N_Wochen;
                        bo.W_Mo = rr.Serie.W_Mo;
                        bo.W_Di = rr.Serie.W_Di;
                        bo.W_Mi = rr.Serie.W_Mi;
                        bo.W_Do = rr.Serie.W_Do;
                        bo.W_Fr = rr.Serie.W_Fr;
                        bo.W_So = rr.Serie.W_So;
                        bo.W_Sa = rr.Serie.W_Sa;
                        break;
                    case Backend.RR.V1_Level1.TerminWiederholungTypeEnum.M:
                        bo.Wiederholung = TerminWiederholungTypeEnum.M;
                        bo.M_Am_Anz_Id = rr.Serie.M_Am_Anz_Id;
                        bo.M_Am_N_Tag = rr.Serie.M_Am_N_Tag;
                        bo.M_Am_Tag_Id = rr.Serie.M_Am_Tag_Id;
                        bo.M_Jedes_N_Monat = rr.Serie.M_Jedes_N_Monat;
                        break;
                    case Backend.RR.V1_Level1.TerminWiederholungTypeEnum.Y:
                        // The representation's Y maps to the stored enum's J.
                        bo.Wiederholung = TerminWiederholungTypeEnum.J;
                        bo.Y_Am_Anz_Id = rr.Serie.Y_Am_Anz_Id;
                        bo.Y_Am_Tag_Id = rr.Serie.Y_Am_Tag_Id;
                        bo.Y_Monat_Id = rr.Serie.Y_Monat_Id;
                        bo.Y_Monat_Tag = rr.Serie.Y_Monat_Tag;
                        break;
                }

                // The status and audit fields are taken from the appointment itself, not from
                // rr.Serie.
                bo.IsActive = rr.IsActive;
                bo.LoschBemerkung = rr.LoschBemerkung;
                bo.ModifiedBy = rr.ModifiedBy;
                bo.CreatedBy = rr.CreatedBy;
                bo.CreatedOn = rr.CreatedOn;
                bo.ModifiedOn = rr.ModifiedOn;

                // write to the database
                db.Insert(bo);

                // load missing lookups
                CheckMissingLookUps(bo, login, password);
            }

            return bo;
        }

        protected override Type TableDefType
		{
			get { return typeof(TerminDefBO); }
		}

		protected override Type BOType
		{
			get { return typeof(TerminBO); }
		}

		/// <summary>
		/// Returns true when the base handled the undo or the local changes were applied. Returns
		/// false when deserialization fails, content is null, or the appointment row is missing in
		/// the restore case.
		/// </summary>
		override protected bool OnProcessUndo(string writtenContent, string undoContent, Type rrtype, string login, string password)
		{
			// first let the base do something, if it can
			if (base.OnProcessUndo(writtenContent, undoContent, rrtype, login, password) == true)
			{
				return true;
			}

			var db = DORRIVIKApplicationSource.Application.DB;

			// The NewContentCreated marker means the write created the appointment, so the undo
			// deletes it along with its dependent rows.
			if (undoContent == "NewContentCreated")
			{
				Backend.RR.V1_Level1.TerminRR rr = null;
				try
				{
                    rr = RESTUtil.DeserializeFromJson<Backend.RR.V1_Level1.TerminRR>(writtenContent);
				}
				catch
				{
					return false;
				}

				if (rr != null)
				{
                    var localitem = db.Table<TerminDefBO>().Where(x => x.GlobalID == rr.GlobalID).FirstOrDefault();

					if (localitem != null)
					{
						db.Delete(localitem);
					}

                    // The series row is deleted only if no other appointments still reference it.
                    if (localitem != null && localitem.SerieGUID != null)
                    {
                        // The appointment row is already deleted, so Any finds only other
                        // appointments in the same series. Example: if two appointments share
                        // series S, undoing the first keeps S and undoing the second deletes it.
                        if (!db.Table<TerminDefBO>().Where(x => x.SerieGUID == localitem.SerieGUID.Value).Any())
                        {
                            var termInSerie = db.Table<TerminSerieDefBO>().Where(x => x.GlobalID == localitem.SerieGUID.Value).FirstOrDefault();
                            if (termInSerie != null)
                                db.Delete(termInSerie);
                        }
                    }

                    // delete all TerminResources with TerminGUID = this Termin Guid !
                    foreach (var oldres in DORRIVIKApplicationSource.Application.DB.Table<TerminResourceDefBO>().Where(x => x.TerminGUID == rr.GlobalID))
                    {
                        // Resources are matched by rr.GlobalID, so they are removed even when no
                        // appointment row was found.
                        db.Delete(oldres);
                    }
				}
				else
				{
					return false;
				}
			}
			else if (writtenContent != null && undoContent != null)
			{
				// In this branch undoContent is the earlier TerminRR as JSON, and both contents
				// must deserialise.
				Backend.RR.V1_Level1.TerminRR rr_written = null;
				try
				{
					rr_written = RESTUtil.DeserializeFromJson<Backend.RR.V1_Level1.TerminRR>(writtenContent);
				}
				catch
				{
					return false;
				}

				Backend.RR.V1_Level1.TerminRR rr_undo = null;
				try
				{
					rr_undo = RESTUtil.DeserializeFromJson<Backend.RR.V1_Level1.TerminRR>(undoContent);
				}
				catch
				{
					return false;
				}

				if (rr_written != null && rr_undo != null)
				{
                    var localitem = db.Table<TerminDefBO>().Where(x => x.GlobalID == rr_written.GlobalID).FirstOrDefault();

					if (localitem != null)
					{
						// The row takes back the undo state's values, and its version is lowered
						// before the Update writes it.
						localitem.Merge(rr_undo as ResourceRepresentationBase);

						// decrease version
						localitem.DecreaseVersion();

						db.Update(localitem);

                        // delete all TerminResources with TerminGUID = this Termin Guid !
                        foreach (var oldres in DORRIVIKApplicationSource.Application.DB.Table<TerminResourceDefBO>().Where(x => x.TerminGUID == localitem.GlobalID))
                        {
                            db.Delete(oldres);
                        }

                        // write the new ones

                        // note: we just have to re-write the data to our db. the objects that came from the server after the error
                        // therefore still exist in our db, and have a valid versionsynced
                        WriteResources(db, rr_undo, login, password);
                    }
                    else
					{
						// With no local appointment for the written GlobalID, the undo fails.
						return false;
					}
				}
				else
				{
					return false;
				}
			}
			else
			{
				// Reached when either content is null and undoContent is not the marker.
				return false;
			}

			// Reached after either branch completes; the marker branch succeeds even when no
			// appointment row existed.
			return true;
		}
	}
}
