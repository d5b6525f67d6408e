/*
 * Applies an incoming FreiheitMassnahmeRR to the local SQLite store and reverses such writes on
 * undo. OnProcessObject finds the header row by GlobalID and either inserts it at version 1 or
 * deletes, merges and reinserts it. It then replaces every detail row through WriteDetailEntries
 * and passes any embedded Pflegebericht to a PflegeberichtHandler. The header, details and report
 * are returned together as one FreiheitMassnahmeBO. OnProcessUndo rebuilds the previous state from
 * the written and undo JSON and hands the nested report's undo to PflegeberichtHandler. All steps
 * use the shared connection DORRIVIKApplicationSource.Application.DB.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Zendanix.Belmerel.Shared.REST;
using DORRIVIK.Shared;
using Newtonsoft.Json;
using System.Diagnostics;
using DORRIVIK.Shared.Backend.RR;
using SQLite;
using DORRIVIK.Shared.Backend.RR.V1_Level1;

namespace DORRIVIK.Shared.WebQueue
{
    public class FreiheitMassnahmeHandler : HandlerBase
    {
        public FreiheitMassnahmeHandler() : base()
        {
        }

        /// <summary>
        /// Returns an empty list, writing nothing, when rr is not a FreiheitMassnahmeRR or has null
        /// Details. Otherwise it returns exactly one result, marked as either created or updated.
        /// </summary>
        protected override List<ActionDoneResult> OnProcessObject(ResourceRepresentationBase rr, string login, string password)
        {
            List<ActionDoneResult> result = new List<ActionDoneResult>();

            var rrobj = rr as FreiheitMassnahmeRR;
            if (rrobj == null || rrobj.Details == null)
            {
                // The break happens only under an attached debugger; in a normal run the empty
                // list is returned silently.
                if (Debugger.IsAttached)
                    Debugger.Break();

                return result;
            }

            var db = DORRIVIKApplicationSource.Application.DB;

            // Whether a row with this GlobalID already exists decides between the create branch
            // and the update branch below.
            var localitem = db.Table<FreiheitMassnahmeDefBO>().Where(x => x.GlobalID == rr.GlobalID).FirstOrDefault();

            if (localitem == null)
            {
                localitem = new FreiheitMassnahmeDefBO(rrobj);

                // A freshly received record counts as version 1 both locally and as synced.
                localitem.Version = 1;
                localitem.VersionSynced = 1;

                db.Insert(localitem);

                CheckMissingLookUps(localitem, login, password);

                var plainDetails = new List<FreiheitMassnahmeDetailDefBO>();

                if (rrobj.Details != null)
                {
                    plainDetails.AddRange(WriteDetailEntries(db, rrobj, login, password));
                }

                PflegeberichtDefBO pb = null;

                if (rrobj.Pflegebericht != null)
                {
                    PflegeberichtHandler ph = new PflegeberichtHandler();

                    // The report goes through its own handler so that its rows are stored by the
                    // same rules as a standalone report.
                    var res = ph.ProcessObject(rrobj.Pflegebericht, login, password);

                    // Only the result whose globalID matches the report's is used. If there is no
                    // match or its BO is not a PflegeberichtBO, pb stays null and the measure is
                    // built without a report.
                    var pbbo = res.FirstOrDefault(x => x.globalID == rrobj.Pflegebericht.GlobalID)?.BO as PflegeberichtBO;

                    if (pbbo != null)
                    {
                        pb = pbbo.BO;
                    }
                }

                var fmbo1 = new FreiheitMassnahmeBO(localitem, plainDetails, pb);

                result.Add(new ActionDoneResult()
                {
                    globalID = fmbo1.GlobalID,
                    BO = fmbo1,
                    actiontype = ObjectProcessedEnum.CreatedNewDataObject,
                });
            }
            else
            {
                /*update*/
                db.Delete(localitem);

                // The existing row was deleted just above, and the merged copy is then inserted
                // rather than updated, so the row is replaced in full.
                localitem.Merge(rrobj);

                // TableDefType names FreiheitMassnahmeDefBO explicitly as the target table for the
                // reinsert.
                db.Insert(localitem, TableDefType);

                CheckMissingLookUps(localitem, login, password);

                // Every stored detail of this header is removed before the incoming ones are
                // written, so details missing from the new payload disappear. ToList materialises
                // the query before any rows are deleted.
                foreach (var del in db.Table<FreiheitMassnahmeDetailDefBO>().Where(x => x.FreiheitMassnahmeGuid == localitem.GlobalID).ToList())
                {
                    db.Delete(del);
                }

                /*write new entries*/
                var plainDetails = new List<FreiheitMassnahmeDetailDefBO>();

                if (rrobj.Details != null)
                {
                    plainDetails.AddRange(WriteDetailEntries(db, rrobj, login, password));
                }

                PflegeberichtDefBO pb = null;

                if (rrobj.Pflegebericht != null)
                {
                    PflegeberichtHandler ph = new PflegeberichtHandler();

                    var res = ph.ProcessObject(rrobj.Pflegebericht, login, password);

                    var pbbo = res.FirstOrDefault(x => x.globalID == rrobj.Pflegebericht.GlobalID)?.BO as PflegeberichtBO;

                    if (pbbo != null)
                    {
                        pb = pbbo.BO;
                    }
                }
                
                // Built the same way as in the create branch; only the reported action type
                // differs.
                var fmbo1 = new FreiheitMassnahmeBO(localitem, plainDetails, pb);

                result.Add(new ActionDoneResult()
                {
                    globalID = fmbo1.GlobalID,
                    BO = fmbo1,
                    actiontype = ObjectProcessedEnum.UpdatedDataObject,
                });
            }

            return result;
        }

        /// <summary>
        /// Turns each entry of rr.Details into a new detail row linked to the header through
        /// FreiheitMassnahmeGuid = rr.GlobalID. Each row is inserted immediately and the rows are
        /// returned in input order. Rows are always inserted and never updated, so callers clear
        /// the old details first.
        /// </summary>
        private List<FreiheitMassnahmeDetailDefBO> WriteDetailEntries(SQLiteConnection db, FreiheitMassnahmeRR rr, string login, string password)
        {
            var result = new List<FreiheitMassnahmeDetailDefBO>();

            foreach (var detail in rr.Details)
            {
                var fmdbo = new FreiheitMassnahmeDetailDefBO();

                fmdbo.ID = detail.ID;
                fmdbo.GlobalID = detail.GlobalID;
                fmdbo.FreiheitMassnahmeGuid = rr.GlobalID;

                fmdbo.ReiterTypID = detail.ReiterTypID;
                fmdbo.UberprufungDatum = detail.UberprufungDatum;
                fmdbo.NachsteUberprufungDatum = detail.NachsteUberprufungDatum;
                fmdbo.BeteiligtePersonen = detail.BeteiligtePersonen;
                fmdbo.WasGepruft = detail.WasGepruft;
                fmdbo.Entscheidung = detail.Entscheidung;
                fmdbo.IsActive = detail.IsActive;
                fmdbo.ModifiedBy = detail.ModifiedBy;
                fmdbo.CreatedBy = detail.CreatedBy;
                fmdbo.CreatedOn = detail.CreatedOn;
                fmdbo.ModifiedOn = detail.ModifiedOn;
                // ValidAt comes from the header, not the detail. Example: header ValidAt is null
                // and ModifiedOn is set, so every detail gets the header's ModifiedOn. If both are
                // null, each detail gets the current time.
                fmdbo.ValidAt = rr.ValidAt.HasValue ? rr.ValidAt.Value : (rr.ModifiedOn.HasValue ? rr.ModifiedOn.Value : DateTimeOffset.Now);

                result.Add(fmdbo);

                db.Insert(fmdbo);
                CheckMissingLookUps(fmdbo, login, password);
            }

            return result;
        }

        /// <summary>
        /// Adds nothing; list processing is left entirely to the base class.
        /// </summary>
        protected override void OnProcessList(IEnumerable<ResourceRepresentationBase> list, string login, string password)
        {
            base.OnProcessList(list, login, password);
        }
        

        /// <summary>
        /// Also used as the explicit table type when the merged header is reinserted in
        /// OnProcessObject.
        /// </summary>
        protected override Type TableDefType
        {
            get { return typeof(FreiheitMassnahmeDefBO); }
        }

        protected override Type BOType
        {
            get { return typeof(FreiheitMassnahmeBO); }
        }


        /// <summary>
        /// The base class gets the first chance; if it handles the undo, true is returned. The undo
        /// marker "NewContentCreated" means the write created the record, so its header, details
        /// and report are removed. Otherwise both strings are JSON: the written state and the prior
        /// state to restore. Any failed parse, null object, missing header row or failed report
        /// undo returns false.
        /// </summary>
        protected override bool OnProcessUndo(string writtenContent, string undoContent, Type rrtype, string login, string password)
        {
            if (base.OnProcessUndo(writtenContent, undoContent, rrtype, login, password))
                return true;

            if (rrtype != typeof(FreiheitMassnahmeRR))
                return false;

            var db = DORRIVIKApplicationSource.Application.DB;

            if (undoContent == "NewContentCreated")
            {
                FreiheitMassnahmeRR rr;

                try
                {
                    // Any parse exception is swallowed and reported as false.
                    rr = RESTUtil.DeserializeFromJson<FreiheitMassnahmeRR>(writtenContent);
                }
                catch
                {
                    return false;
                }

                if (rr != null)
                {
                    var localitemwritten = db.Table<FreiheitMassnahmeDefBO>().Where(x => x.GlobalID == rr.GlobalID).FirstOrDefault();

                    if (localitemwritten != null)
                    {
                        db.Delete(localitemwritten);
                    }

                    // Details are removed by the written GlobalID even when no header row was
                    // found.
                    foreach (var del in DORRIVIKApplicationSource.Application.DB.Table<FreiheitMassnahmeDetailDefBO>().Where(x => x.FreiheitMassnahmeGuid == rr.GlobalID))
                    {
                        db.Delete(del);
                    }

                    var pbrr = rr.Pflegebericht;

                    if (pbrr != null)
                    {
                        // The nested report is serialised back to JSON and undone as a creation as
                        // well. If that fails, the whole undo reports false, but the measure rows
                        // are already deleted.
                        var json = RESTUtil.SerializeToJson(pbrr);

                        var ph = new PflegeberichtHandler();

                        if (!ph.ProcessUndo(json, "NewContentCreated", typeof(PflegeberichtRR), login, password))
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // The restore path needs both snapshots; a null in either gives false.
                if (writtenContent != null && undoContent != null)
                {
                    FreiheitMassnahmeRR rr_written;
                    
                    try
                    {
                        rr_written = RESTUtil.DeserializeFromJson<FreiheitMassnahmeRR>(writtenContent);
                    }
                    catch
                    {
                        return false;
                    }

                    FreiheitMassnahmeRR rr_undo;

                    try
                    {
                        rr_undo = RESTUtil.DeserializeFromJson<FreiheitMassnahmeRR>(undoContent);
                    }
                    catch
                    {
                        return false;
                    }

                    if (rr_written != null && rr_undo != null)
                    {
                        // The lookup reads the header table by the written header's GlobalID; if no
                        // row is found, the undo reports failure.
                        var localitem = db.Table<FreiheitMassnahmeDefBO>().Where(x => x.GlobalID == rr_written.GlobalID).FirstOrDefault();

                        if (localitem != null)
                        {
                            // The row is overwritten with the prior values and its version is
                            // stepped back. It is updated in place here, unlike the
                            // delete-and-reinsert of the update path.
                            localitem.Merge(rr_undo);
                            localitem.DecreaseVersion();
                            db.Update(localitem);

                            foreach (var del in DORRIVIKApplicationSource.Application.DB.Table<FreiheitMassnahmeDetailDefBO>().Where(x => x.FreiheitMassnahmeGuid == localitem.GlobalID))
                            {
                                db.Delete(del);
                            }

                            // Details are rebuilt from the prior snapshot; the returned list is
                            // not needed here.
                            WriteDetailEntries(db, rr_undo, login, password);


                            PflegeberichtHandler ph = new PflegeberichtHandler();

                            string pbrr_written = null;

                            if (rr_written.Pflegebericht != null)
                            {
                                pbrr_written = RESTUtil.SerializeToJson(rr_written.Pflegebericht);
                            }

                            string pbrr_undo = null;

                            if (rr_undo.Pflegebericht != null)
                            {
                                pbrr_undo = RESTUtil.SerializeToJson(rr_undo.Pflegebericht);
                            }

                            // If the write carried a report, that write is undone.
                            // "NewContentCreated" is passed when the prior state had no report,
                            // because the write then created it. If only the prior state had a
                            // report, it is re-applied through ProcessObject, and that result is
                            // not checked. If neither had a report, nothing happens.
                            if (!String.IsNullOrEmpty(pbrr_written))
                            {
                                if (!ph.ProcessUndo(pbrr_written,
                                     String.IsNullOrEmpty(pbrr_undo) ? "NewContentCreated" : pbrr_undo,  typeof(PflegeberichtRR), login, password))
                                {
                                    return false;
                                }
                            }
                            else if (String.IsNullOrEmpty(pbrr_written) && !String.IsNullOrEmpty(pbrr_undo))
                            {
                                ph.ProcessObject(rr_undo.Pflegebericht, login, password);
                            }
                        }
                        else
                        {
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
                    return false;
                }
            }

            // Reached only after the create or restore path finished without an early false.
            return true;
        }
    }
}
