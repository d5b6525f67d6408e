/*
 * Creates, saves and reads FreiheitMassnahme records (with detail entries) and AnfallsLeiden
 * records for a resident, each optionally linked to a Pflegebericht. The Create methods only build
 * unsaved objects in memory with ID 0 and a fresh GlobalID, and attach a prepared Pflegebericht
 * when the account settings ask for one. The Write methods hold DBLock while they update or insert
 * the local row, rewrite details and the linked report, and then enqueue a POST carrying undo
 * content plus a follow-up GET that refreshes the resident's list and is tied to the POST's queue
 * id. The read methods answer from the local database, and in OccasionallyConnected mode the list
 * read also queues a server refresh. All methods share the application DB, DBLock, the current
 * user's credentials and the account settings.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;
using DORRIVIK.Shared.WebQueue;
using DORRIVIK.Shared.Backend.RR.V1_Level1;

namespace DORRIVIK.Shared.Backend
{
		public partial class CoreBackend : DORRIVIKBackendBase
		{
			/// <summary>
			/// Nothing is stored or queued here; the caller later passes the result to
			/// WriteFreiheitMassnahme. Example: with Von on 10 January and both settings unset, Bis
			/// becomes 10 May (4 months) and UberprufungDatum becomes 10 February (1 month).
			/// </summary>
			public async Task<ServiceResponse<FreiheitMassnahmeBO>> CreateFreiheitMassnahme(AccountBO account, MandantBO mandant, int bewohnerid)
			{
				PrepareBackendCall ();
				// A single timestamp feeds Von, Bis and UberprufungDatum, so the three dates are
				// offset from the same instant.
				DateTimeOffset von = DateTimeOffset.Now;
				FreiheitMassnahmeDefBO result = new FreiheitMassnahmeDefBO {
						ID = 0, 
						GlobalID = System.Guid.NewGuid(),
						BewohnerID = bewohnerid, 
						Von = von,
						Bis = von.AddMonths (DORRIVIKApplicationSource.Application.CurrentAccountSettings.EM_BisMonthsMax ?? 4),
						UberprufungDatum = von.AddMonths(DORRIVIKApplicationSource.Application.CurrentAccountSettings.EM_UberprufenMonthsNext ?? 1),
						IsActive = true,
						CreatedOn = DateTimeOffset.Now,
						CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.BO.ID,
						ModifiedOn = DateTimeOffset.Now,
						ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.BO.ID
		};
				PflegeberichtBO pbresult = null;
				// A report is prepared only when this setting is exactly true; otherwise pbresult
				// stays null and the measure has no Pflegebericht.
				if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.FreiheitMassnahme) == true)
				{
					// The report points back to the measure through ReferenceGuid = GlobalID and
					// the ReferenceFrom string, which is how the read and write methods find it
					// again; its audit fields are copied from the measure so both carry the same
					// creator and timestamps.
					pbresult = (await CreatePflegeberichtForEntity(account, mandant, bewohnerid, result.Von, result.GlobalID, ReferenceFromEnum.FreiheitMassnahme)).Payload;
					pbresult.BO.BewohnerID = result.BewohnerID;
					pbresult.BO.EreignisCode = DORRIVIKApplicationSource.Application.CurrentAccountSettings.GetPBEreignisID(ReferenceFromEnum.FreiheitMassnahme);
					pbresult.BO.EreignisDatum = result.Von;
					pbresult.BO.EreignisDatum2 = result.Von;
					pbresult.BO.MassnahmenErledigt = 1;
					pbresult.BO.ReferenceGuid = result.GlobalID;
					pbresult.BO.ReferenceFrom = ReferenceFromEnum.FreiheitMassnahme.GetStringValue();
					pbresult.BO.IsActive = true;
					pbresult.BO.CreatedOn = result.CreatedOn;
		    		pbresult.BO.CreatedBy = result.CreatedBy;
		    		pbresult.BO.ModifiedOn = result.ModifiedOn;
		    		pbresult.BO.ModifiedBy = result.ModifiedBy;
				}

				// A new measure starts with an empty detail list, and pbresult?.BO passes null
				// when no report was prepared.
				return new ServiceResponse<FreiheitMassnahmeBO> (new FreiheitMassnahmeBO (result, new List<FreiheitMassnahmeDetailDefBO>(), pbresult?.BO));
			}

			public async Task<ServiceResponse<FreiheitMassnahmeBO>> WriteFreiheitMassnahme(AccountBO account, MandantBO mandant, FreiheitMassnahmeBO itemtowrite, Guid? serialgroupid = null)
			{
				PrepareBackendCall ();
				FreiheitMassnahmeBO fm_bo = null;
				List<FreiheitMassnahmeDetailDefBO> fmd_defs = new List<FreiheitMassnahmeDetailDefBO> ();
				PflegeberichtDefBO pb_def = null;
				DateTimeOffset? max_validity;
				FreiheitMassnahmeDefBO fm_def;

				lock (DORRIVIKApplicationSource.Application.DBLock) {
					var db = DORRIVIKApplicationSource.Application.DB;
					// The validity timestamp is read before anything changes, and it later decides
					// whether the follow-up GET is sent with or without a date filter.
					max_validity = GetMaxValidityTimestamp (db, typeof(FreiheitMassnahmeDefBO), string.Format ("BewohnerID={0}", itemtowrite.BewohnerID));

					// Matching uses GlobalID rather than ID because unsaved records carry ID 0 and
					// locally inserted ones carry negative IDs.
					fm_def = db.Table<FreiheitMassnahmeDefBO> ().Where (x => x.GlobalID == itemtowrite.GlobalID).FirstOrDefault ();

					// update local database
					if (fm_def != null) {
						var dbfmdet = db.Table<FreiheitMassnahmeDetailDefBO> ().Where (x => x.FreiheitMassnahmeGuid == fm_def.GlobalID).ToList ();
						var dbpb = db.Table<PflegeberichtDefBO> ().Where (x => x.ReferenceGuid == fm_def.GlobalID).ToList ().FirstOrDefault ();
						// The stored state, with its details and linked care report, is captured
						// before Merge changes fm_def, so the queue item can carry the previous
						// version as its undo content.
						fm_bo = new FreiheitMassnahmeBO (fm_def.Copy (), dbfmdet, dbpb);
						fm_def.Merge (itemtowrite.BO);
						fm_def.IncreaseVersion ();
						db.Update (fm_def);
						// Writing the stored ID back into itemtowrite means the POST body built
						// from itemtowrite below carries it.
						itemtowrite.BO.ID = fm_def.ID;
					}
					else {
						// New local rows get an ID one below the smallest stored ID, clamped to at
						// most -1. Examples: an empty table gives -1, a smallest ID of 5 gives 4
						// and then -1, and a smallest ID of -3 gives -4.
						int newid = 0;
						if (db.Table<FreiheitMassnahmeDefBO> ().ToList ().FirstOrDefault () != null) {
							newid = db.Table<FreiheitMassnahmeDefBO> ().Min (x => x.ID) - 1;
						}
						if (newid >= 0) {
							newid = -1;
						}
						fm_def = itemtowrite.BO.Clone ();
						fm_def.ID = newid;
						fm_def.ResetVersionInfo ();
						db.Insert (fm_def);
					}

					// All stored details of this measure are deleted and then rebuilt from
					// itemtowrite, so any detail missing from itemtowrite disappears locally.
					foreach (var fmdet in db.Table<FreiheitMassnahmeDetailDefBO> ().Where (x => x.FreiheitMassnahmeGuid == fm_def.GlobalID)) {
						db.Delete (fmdet);
					}
					foreach (var fmdet in itemtowrite.DetailEntries) {
						var newfmdet = fmdet.BO.Clone ();
						// Details with a non-zero ID keep their ID, GlobalID and parent link; only
						// new ones get a fresh negative ID, a new GlobalID and the parent's
						// GlobalID.
						if (newfmdet.ID == 0) {
							// The minimum is re-read for each new detail, and because each detail
							// is inserted before the next one is handled, new IDs keep descending.
							// Example: with a smallest ID of -2, two new details get -3 and -4.
							int newdetailid = 0;
							if (db.Table<FreiheitMassnahmeDetailDefBO> ().ToList ().FirstOrDefault () != null) {
								newdetailid = db.Table<FreiheitMassnahmeDetailDefBO> ().Min (x => x.ID) - 1;
							}
							if (newdetailid >= 0) {
								newdetailid = -1;
							}
							newfmdet.GlobalID = System.Guid.NewGuid ();
							newfmdet.ID = newdetailid;
							newfmdet.FreiheitMassnahmeGuid = fm_def.GlobalID;
						}
						fmd_defs.Add (newfmdet);
						db.Insert(newfmdet);
					}
					// After UpdateLinkedPB has written the linked report, it is read back with the
					// ReferenceFrom filter so that the returned object reflects what is stored.
					UpdateLinkedPB<FreiheitMassnahmeDefBO, int> (db, itemtowrite, ReferenceFromEnum.FreiheitMassnahme);
					string reftyp = ReferenceFromEnum.FreiheitMassnahme.GetStringValue();
					pb_def = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == fm_def.GlobalID && x.ReferenceFrom == reftyp).ToList().FirstOrDefault();
				}

				// create POST request
				HttpMethod httpmethod = HttpMethod.Post;
				// The POST body is built from the caller's itemtowrite, including its
				// Pflegebericht, not from the merged fm_def.
				DORRIVIK.Shared.Backend.RR.V1_Level1.FreiheitMassnahmeRR apicall = RRFactory.GetFreiheitMassnahmeRR(itemtowrite);
				if (itemtowrite.Pflegebericht != null)
				{
					apicall.Pflegebericht = RRFactory.GetPflegeberichtRR(itemtowrite.Pflegebericht);
				}
				string undocontent = WebQueueProcessor.NewContentCreated;
				// fm_bo is set only when the measure already existed locally; then the undo content
				// holds the JSON of the state before this write instead of the "NewContentCreated"
				// marker.
				if (fm_bo != null)
				{
					var fm_backend_def = DORRIVIK.Shared.Backend.RR.V1_Level1.RRFactory.GetFreiheitMassnahmeRR(fm_bo);
					if (fm_bo.Pflegebericht != null)
					{
						fm_backend_def.Pflegebericht = RRFactory.GetPflegeberichtRR(fm_bo.Pflegebericht);
					}
					undocontent = RESTUtil.SerializeToJson(fm_backend_def);
				}

				string query = string.Empty;
				// The write goes to the mandant-level collection, while the refresh below targets
				// the resident-level list.
				string apiuri = string.Format("/DACs/{0}/Mandants/{1}/FreiheitMassnahmes", RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString(mandant.BO.MandID));
				var slang = DORRIVIKApplicationSource.Application.SprachCode;
				string dat = RESTUtil.SerializeToJson(apicall);
				int apilevel = 1;
				int prio = 1;
				// The queue id returned here is passed to the GET enqueued below, and
				// serialgroupid is handed through unchanged.
				var qitemid = WebQueueProcessor.Current.EnqueueItem (httpmethod, apiuri, query, apilevel, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password, null, prio, slang, OperationTypeEnum.FreiheitMassnahmeUpdate, typeof(DORRIVIK.Shared.Backend.RR.V1_Level1.FreiheitMassnahmeRR), false, null, dat, undocontent, null, apicall.GlobalID, serialgroupid, false);

				apiuri = string.Format("/DACs/{0}/Mandants/{1}/Bewohners/{2}/FreiheitMassnahmes", RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString(mandant.BO.MandID), RESTUtil.EncodeURLString(itemtowrite.BewohnerID.ToString()));
				// When a validity timestamp exists, the GET has no query. Otherwise it asks for
				// active records from a day boundary: with MOB_DaysGeneralPast set to 30, DateFrom
				// is midnight of the current UTC date minus 30 days, written in the round-trip "O"
				// format.
				if (max_validity != null)
				{
					query = string.Empty;
				} else
				{
					query = string.Format("OnlyActive=true&DateFrom={0:O}", DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast));
				}
				WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get, apiuri, query, apilevel, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password, max_validity, prio, slang, OperationTypeEnum.FreiheitMassnahmeList,
					typeof(DORRIVIK.Shared.Backend.RR.V1_Level1.FreiheitMassnahmeRR), true, null, null, null, qitemid, null, null, true);

				// The result combines the stored row, the details exactly as inserted, and the
				// re-read report, which may be null.
				return new ServiceResponse<FreiheitMassnahmeBO>(new FreiheitMassnahmeBO(fm_def, fmd_defs, pb_def));
			}

			/// <summary>
			/// The result always comes from the local database; any server refresh is only queued
			/// and does not change the returned list.
			/// </summary>
			public async Task<ServiceResponse<List<AnfallsLeidenBO>>> GetAnfallsLeidenList(AccountBO account, MandantBO mandant, int bewohnerid, bool onlyactive)
			{
				PrepareBackendCall ();
				DateTimeOffset? max_validity = null;
				List<AnfallsLeidenBO> entries = new List<AnfallsLeidenBO> ();
				// This local cutoff is the current local time minus MOB_DaysGeneralPast days, not
				// a midnight boundary like the server query's DateFrom. Example: 30 days before
				// now at 15:00 keeps rows from 15:00 on that day onward.
				var datefrom = DateTimeOffset.Now - new TimeSpan (DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast, 0, 0, 0);
				lock (DORRIVIKApplicationSource.Application.DBLock) {
					var db = DORRIVIKApplicationSource.Application.DB;
					max_validity = GetMaxValidityTimestamp (db, typeof(AnfallsLeidenDefBO), string.Format ("BewohnerID={0}", bewohnerid));

					// Rows with a negative (local-only) ID are included whatever their
					// AnfallsDatum, so unsent records still show up after they age past the
					// cutoff.
					var it = db.Table<AnfallsLeidenDefBO> ().Where (x => x.BewohnerID == bewohnerid && (x.AnfallsDatum >= datefrom || x.ID < 0));
					if (onlyactive) {
						it = it.Where (x => x.IsActive == true);
					}
					foreach (var item in it.ToList ()) {
						var reftyp = ReferenceFromEnum.AnfallsLeiden.GetStringValue ();
						// Only reports whose ReferenceFrom matches AnfallsLeiden count, and only
						// the first one found is attached.
						var pbs = db.Table<PflegeberichtDefBO> ().Where (x => x.ReferenceGuid == item.GlobalID && x.ReferenceFrom == reftyp).ToList ();

						entries.Add (new AnfallsLeidenBO (item, pbs.FirstOrDefault ()));
					}
				}
				var res = new ServiceResponse<List<AnfallsLeidenBO>> (entries);
		  		// The refresh is queued only in OccasionallyConnected mode; in any other mode the
		  		// method just returns local data.
		  		if (DORRIVIKApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
		  		{
					HttpMethod httpmethod = HttpMethod.Get;
					string apiuri = string.Format ("/DACs/{0}/Mandants/{1}/Bewohners/{2}/AnfallsLeidens", RESTUtil.EncodeURLString (account.BO.DAC), RESTUtil.EncodeURLString (mandant.BO.MandID), RESTUtil.EncodeURLString (bewohnerid.ToString ()));
					string query = string.Empty;
					// The query rule matches the one in the Write methods: no filter once a
					// validity timestamp exists, otherwise active records from MOB_DaysGeneralPast
					// days before the current UTC date.
					if (max_validity != null)
					{
						query = string.Empty;
					}
					else
					{
						query = string.Format("OnlyActive=true&DateFrom={0:O}", DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast));
					}
					var slang = DORRIVIKApplicationSource.Application.SprachCode;
					int apilevel = 1;
					int prio = 1;
					// The last argument evaluates to max_validity == null, and no queue id is
					// linked here because no write precedes this read.
					WebQueueProcessor.Current.EnqueueItem (httpmethod, apiuri, query, apilevel, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password, max_validity, prio, slang, OperationTypeEnum.AnfallsLeidenList,
						typeof(DORRIVIK.Shared.Backend.RR.V1_Level1.AnfallsLeidenRR), true, null, null, null, null, null, null, false || max_validity == null);
		  		}
				return res;
			}

			/// <summary>
			/// This is a local lookup only; no request is queued. A GlobalID that is not stored
			/// gives a GeneralError response.
			/// </summary>
			public async Task<ServiceResponse<AnfallsLeidenBO>> GetAnfallsLeiden(AccountBO account, MandantBO mandant, Guid anfallsleidenid)
			{
				PrepareBackendCall ();
				lock (DORRIVIKApplicationSource.Application.DBLock) 
				{
					var db = DORRIVIKApplicationSource.Application.DB;
					var item = db.Table<AnfallsLeidenDefBO>().Where (x => x.GlobalID == anfallsleidenid).FirstOrDefault();
					if (item != null) {
						var reftyp = ReferenceFromEnum.AnfallsLeiden.GetStringValue ();
						var pbs = db.Table<PflegeberichtDefBO>().Where (x => x.ReferenceGuid == item.GlobalID && x.ReferenceFrom == reftyp).ToList();
						return new ServiceResponse<AnfallsLeidenBO> (new AnfallsLeidenBO (item, pbs.FirstOrDefault ()));
					}
					return new ServiceResponse<AnfallsLeidenBO> (ServiceErrorCodeEnum.GeneralError);
				}
			}

			/// <summary>
			/// Like CreateFreiheitMassnahme, this builds an unsaved record and saves nothing.
			/// AnfallsDatum and EreignisDatum start at the same moment, and AnfallsDatum also
			/// becomes the report's event dates.
			/// </summary>
			public async Task<ServiceResponse<AnfallsLeidenBO>> CreateAnfallsLeiden(AccountBO account, MandantBO mandant, int bewohnerid)
			{
				PrepareBackendCall ();
				DateTimeOffset anfallsdatum = DateTimeOffset.Now;
				AnfallsLeidenDefBO def = new AnfallsLeidenDefBO
				{
					ID = 0,
					GlobalID = System.Guid.NewGuid(),
					BewohnerID = bewohnerid,
					AnfallsDatum = anfallsdatum,
					EreignisDatum = anfallsdatum,
					IsActive = true,
					CreatedOn = DateTimeOffset.Now,
					CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.BO.ID,
					ModifiedOn = DateTimeOffset.Now,
					ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.BO.ID
				};
				PflegeberichtBO pb_bo = null;
				// The report is prepared only when the AnfallsLeiden setting is exactly true;
				// otherwise the record is returned with a null Pflegebericht.
				if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.AnfallsLeiden) == true)
				{
					pb_bo = (await CreatePflegeberichtForEntity(account, mandant, bewohnerid, def.AnfallsDatum, def.GlobalID, ReferenceFromEnum.AnfallsLeiden)).Payload;
					pb_bo.BO.BewohnerID = def.BewohnerID;
					pb_bo.BO.EreignisCode = DORRIVIKApplicationSource.Application.CurrentAccountSettings.GetPBEreignisID(ReferenceFromEnum.AnfallsLeiden);
					pb_bo.BO.EreignisDatum = def.AnfallsDatum;
					pb_bo.BO.EreignisDatum2 = def.AnfallsDatum;
					pb_bo.BO.MassnahmenErledigt = 1;
					pb_bo.BO.ReferenceGuid = def.GlobalID;
					pb_bo.BO.ReferenceFrom = ReferenceFromEnum.AnfallsLeiden.GetStringValue();
					pb_bo.BO.IsActive = true;
					pb_bo.BO.CreatedOn = def.CreatedOn;
		    		pb_bo.BO.CreatedBy = def.CreatedBy;
		    		pb_bo.BO.ModifiedOn = def.ModifiedOn;
		    		pb_bo.BO.ModifiedBy = def.ModifiedBy;
				}
				return new ServiceResponse<AnfallsLeidenBO>(new AnfallsLeidenBO(def, pb_bo?.BO));
			}

			/// <summary>
			/// This follows WriteFreiheitMassnahme step for step, except that AnfallsLeiden has no
			/// detail rows to rewrite.
			/// </summary>
			public async Task<ServiceResponse<AnfallsLeidenBO>> WriteAnfallsLeiden(AccountBO account, MandantBO mandant, AnfallsLeidenBO itemtowrite, Guid? serialgroupid = null)
			{
				PrepareBackendCall ();
				AnfallsLeidenBO al_bo = null;
				PflegeberichtDefBO pb_def = null;
				DateTimeOffset? max_validity;
				AnfallsLeidenDefBO al_def;

				lock (DORRIVIKApplicationSource.Application.DBLock) {
					var db = DORRIVIKApplicationSource.Application.DB;
					max_validity = GetMaxValidityTimestamp (db, typeof(AnfallsLeidenDefBO), string.Format ("BewohnerID={0}", itemtowrite.BewohnerID));

					al_def = db.Table<AnfallsLeidenDefBO> ().Where (x => x.GlobalID == itemtowrite.GlobalID).FirstOrDefault ();

					// update local database
					if (al_def != null) {
						// The stored row and its report are captured before Merge changes al_def,
						// so the previous state can become the undo content.
						var dbpb = db.Table<PflegeberichtDefBO> ().Where (x => x.ReferenceGuid == al_def.GlobalID).ToList ().FirstOrDefault ();
						al_bo = new AnfallsLeidenBO (al_def.Copy (), dbpb);
						al_def.Merge (itemtowrite.BO);
						al_def.IncreaseVersion ();
						db.Update (al_def);
						itemtowrite.BO.ID = al_def.ID;
					}
					else {
						// New rows get the same negative ID rule as measures: the smallest stored
						// ID minus one, clamped to at most -1.
						int newid = 0;
						if (db.Table<AnfallsLeidenDefBO> ().ToList ().FirstOrDefault () != null) {
							newid = db.Table<AnfallsLeidenDefBO> ().Min (x => x.ID) - 1;
						}
						if (newid >= 0) {
							newid = -1;
						}
						al_def = itemtowrite.BO.Clone ();
						al_def.ID = newid;
						al_def.ResetVersionInfo ();
						db.Insert (al_def);
					}
					// The linked report is updated first and then read back with the ReferenceFrom
					// filter, so the return value holds the stored report or null.
					UpdateLinkedPB<AnfallsLeidenDefBO, int> (db, itemtowrite, ReferenceFromEnum.AnfallsLeiden);
					string reftyp = ReferenceFromEnum.AnfallsLeiden.GetStringValue();
					pb_def = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == al_def.GlobalID && x.ReferenceFrom == reftyp).ToList().FirstOrDefault();
				}

				// create POST request
				HttpMethod httpmethod = HttpMethod.Post;
				DORRIVIK.Shared.Backend.RR.V1_Level1.AnfallsLeidenRR apicall = RRFactory.GetAnfallsLeidenRR(itemtowrite);
				if (itemtowrite.Pflegebericht != null)
				{
					apicall.Pflegebericht = RRFactory.GetPflegeberichtRR(itemtowrite.Pflegebericht);
				}
				string undocontent = WebQueueProcessor.NewContentCreated;
				// For an existing record, the undo content is the JSON of the state before this
				// write; for a new record it keeps the NewContentCreated marker.
				if (al_bo != null)
				{
					var al_backend_def = DORRIVIK.Shared.Backend.RR.V1_Level1.RRFactory.GetAnfallsLeidenRR(al_bo);
					if (al_bo.Pflegebericht != null)
					{
						al_backend_def.Pflegebericht = RRFactory.GetPflegeberichtRR(al_bo.Pflegebericht);
					}
					undocontent = RESTUtil.SerializeToJson(al_backend_def);
				}

				string query = string.Empty;
				string apiuri = string.Format("/DACs/{0}/Mandants/{1}/AnfallsLeidens", RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString(mandant.BO.MandID));
				var slang = DORRIVIKApplicationSource.Application.SprachCode;
				string dat = RESTUtil.SerializeToJson(apicall);
				int apilevel = 1;
				int prio = 1;
				// The POST's queue id links the list refresh below to this write.
				var qitemid = WebQueueProcessor.Current.EnqueueItem (httpmethod, apiuri, query, apilevel, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password, null, prio, slang, OperationTypeEnum.AnfallsLeidenUpdate, typeof(DORRIVIK.Shared.Backend.RR.V1_Level1.AnfallsLeidenRR), false, null, dat, undocontent, null, apicall.GlobalID, serialgroupid, false);

				apiuri = string.Format("/DACs/{0}/Mandants/{1}/Bewohners/{2}/AnfallsLeidens", RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString(mandant.BO.MandID), RESTUtil.EncodeURLString(itemtowrite.BewohnerID.ToString()));
				// No query is sent when a validity timestamp exists; otherwise the GET asks for
				// active records from MOB_DaysGeneralPast days before the current UTC date.
				if (max_validity != null)
				{
					query = string.Empty;
				} else
				{
					query = string.Format("OnlyActive=true&DateFrom={0:O}", DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast));
				}
				WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get, apiuri, query, apilevel, DORRIVIKApplicationSource.Application.CurrentUser.BO.Login, DORRIVIKApplicationSource.Application.CurrentUser.BO.Password, max_validity, prio, slang, OperationTypeEnum.AnfallsLeidenList,
					typeof(DORRIVIK.Shared.Backend.RR.V1_Level1.AnfallsLeidenRR), true, null, null, null, qitemid, null, null, true);

		        // The returned object holds the merged or inserted row, not itemtowrite.
		        return new ServiceResponse<AnfallsLeidenBO>(new AnfallsLeidenBO(al_def, pb_def)); 
			}
		}
}
