/*
 * Applies server representations of care services to the local SQLite store, accepting any of
 * three representation versions. It keeps the main row, its time-table rows and, for the level 11
 * version, an embedded care report in step. OnProcessObject inserts a new row or replaces an
 * existing one, rewrites the time entries through the version-specific WriteTimeEntries helpers,
 * and passes the embedded report to PflegeberichtHandler. OnProcessUndo lets the base class try
 * first, then reverses one earlier write per version. It either deletes everything stored under a
 * GlobalID or merges the undo content back and rebuilds the child rows. All methods use the
 * application-wide database connection.
 */
using System;
using System.Collections.Generic;
using SQLite;
using System.Linq;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level11;
using DORRIVIK.Shared.Backend.RR.V1_Level3;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using System.Diagnostics;
using Zendanix.Belmerel.Shared.REST;
using PflegeleistungRR1 = DORRIVIK.Shared.Backend.RR.V1_Level1.PflegeleistungRR;
using PflegeleistungRR3 = DORRIVIK.Shared.Backend.RR.V1_Level3.PflegeleistungRR;
using PflegeleistungRR11 = DORRIVIK.Shared.Backend.RR.V1_Level11.PflegeleistungRR;
using PflegeberichtRR = DORRIVIK.Shared.Backend.RR.V1_Level11.PflegeberichtRR;

namespace DORRIVIK.Shared.WebQueue
{
    #region Pflegeleistung 


    /// <summary>
    /// Handles the three PflegeleistungRR versions aliased above; the table and business-object
    /// types it reports to the base class are the same for all of them.
    /// </summary>
    public class PflegeleistungHandler : HandlerBase
    {
        public PflegeleistungHandler()
        { }

        /// <summary>
        /// Returns at most one result. The list is empty when rr is none of the three supported
        /// versions; otherwise it holds one entry carrying the built PflegeleistungBO and whether
        /// it was created or updated.
        /// </summary>
        protected override List<ActionDoneResult> OnProcessObject(ResourceRepresentationBase rr, string login, string password)
        {

            var ret = new List<ActionDoneResult>();
            // The branches below test these casts in the order level 1, level 3, level 11 and use
            // only the first one that succeeded.
            var rr_1 = rr as PflegeleistungRR1;
            var rr_3 = rr as PflegeleistungRR3;
            var rr_11 = rr as PflegeleistungRR11;
            if (rr_1 == null && rr_3 == null && rr_11 == null)
            {
                // An unsupported type halts an attached debugger; without one the call returns the
                // empty list and writes nothing.
                if (Debugger.IsAttached)
                    Debugger.Break();
                return ret;
            }

            var db = DORRIVIKApplicationSource.Application.DB;
            // The GlobalID lookup chooses between the create path and the update path; no matching
            // local row means create.
            var localitem = db.Table<PflegeleistungDefBO>().Where(x => x.GlobalID == rr.GlobalID).FirstOrDefault();
            if (localitem == null)
            {
                localitem = new PflegeleistungDefBO(rr);
                // A newly stored item starts with both Version and VersionSynced at 1, so the two
                // counters agree.
                localitem.Version = 1;
                localitem.VersionSynced = 1;
                db.Insert(localitem);

                // CheckMissingLookUps receives the stored row and the caller's credentials; the
                // WriteTimeEntries helpers repeat the same check for every time entry they insert.
                CheckMissingLookUps(localitem, login, password);
                var timeentries = new List<PflegeleistungTimeEntryDefBO>();
                if (rr_1 != null)
                {
                    // PlaningDescription is dereferenced without a check, so it must be present;
                    // only a null ZeitTabelle is skipped, and the item then gets no time entries.
                    if (rr_1.PlaningDescription.ZeitTabelle != null)
                        timeentries.AddRange(WriteTimeEntries_Level1(db, rr_1, login, password));
                }
                else if (rr_3 != null)
                {
                    if (rr_3.PlaningDescription.ZeitTabelle != null)
                        timeentries.AddRange(WriteTimeEntries_Level3(db, rr_3, login, password));
                }
                else if (rr_11 != null)
                {
                    if (rr_11.PlaningDescription.ZeitTabelle != null)
                        timeentries.AddRange(WriteTimeEntries_Level11(db, rr_11, login, password));
                }

                // Only the level 11 representation carries an embedded Pflegebericht; for levels 1
                // and 3, lbo stays null and the business object is built without a report.
                PflegeberichtDefBO lbo = null;
                if (rr_11 != null)
                {
                    var pbrr = rr_11.Pflegebericht;
                    if (pbrr != null)
                    {
                        var pbh = new PflegeberichtHandler();
                        // The report goes through its own handler, which may return several
                        // results. The one whose globalID matches the embedded report is picked;
                        // if none matches, or its BO is not a PflegeberichtBO, no report is
                        // attached.
                        var pbResult = pbh.ProcessObject(pbrr, login, password).FirstOrDefault(x => x.globalID == pbrr.GlobalID);
                        var pb = pbResult?.BO as PflegeberichtBO;
                        if (pb != null)
                            lbo = pb.BO;
                    }
                }

                // The business object combines the stored row, the time entries just inserted and
                // the optional report; its GlobalID becomes the result's key.
                var bo = new PflegeleistungBO(localitem, timeentries, lbo);
                ret.Add(new ActionDoneResult() { globalID = bo.GlobalID, BO = bo, actiontype = ObjectProcessedEnum.CreatedNewDataObject });
            }
            else
            {
                // An existing row is replaced rather than updated: it is deleted, merged with the
                // incoming version and inserted again under TableDefType.
                db.Delete(localitem);
                if (rr_1 != null)
                {
                    localitem.Merge(rr_1);
                }
                else if (rr_3 != null)
                {
                    localitem.Merge(rr_3);
                }
                else if (rr_11 != null)
                {
                    localitem.Merge(rr_11);
                }

                db.Insert(localitem, TableDefType);


                CheckMissingLookUps(localitem, login, password);

                //del old time entries
                db.Execute("DELETE FROM PflegeleistungTimeEntryDefBO WHERE PflegeleistungGuid = ?", localitem.GlobalID);
                // The raw SQL delete above removes every time entry keyed to this GlobalID, so the
                // entries written next replace the old table instead of adding to it. An incoming
                // ZeitTabelle of null therefore leaves the item with no entries.
                var timeentries = new List<PflegeleistungTimeEntryDefBO>();
                if (rr_1 != null)
                {
                    if (rr_1.PlaningDescription.ZeitTabelle != null)
                        timeentries.AddRange(WriteTimeEntries_Level1(db,rr_1, login, password));
                }
                else if (rr_3 != null)
                {
                    if (rr_3.PlaningDescription.ZeitTabelle != null)
                        timeentries.AddRange(WriteTimeEntries_Level3(db, rr_3, login, password));
                }
                else if (rr_11 != null)
                {
                    if (rr_11.PlaningDescription.ZeitTabelle != null)
                        timeentries.AddRange(WriteTimeEntries_Level11(db, rr_11, login, password));
                }

                // Report handling is the same as on the create path: the embedded level 11 report
                // is passed to its own handler again on every update.
                PflegeberichtDefBO lbo = null;
                if (rr_11 != null)
                {
                    var pbrr = rr_11.Pflegebericht;
                    if (pbrr != null)
                    {
                        var pbh = new PflegeberichtHandler();
                        var pbResult = pbh.ProcessObject(pbrr, login, password).FirstOrDefault(x => x.globalID == pbrr.GlobalID);
                        var pb = pbResult?.BO as PflegeberichtBO;
                        if (pb != null)
                            lbo = pb.BO;
                    }
                }

                var bo = new PflegeleistungBO(localitem, timeentries, lbo);

                // The result differs from the create path only in its action type,
                // UpdatedDataObject.
                ret.Add(new ActionDoneResult() { globalID = bo.GlobalID, BO = bo, actiontype = ObjectProcessedEnum.UpdatedDataObject });
            }
            return ret;
        }


        /// <summary>
        /// Copies every row of a level 1 time table into a new entry linked to rr.GlobalID,
        /// inserting each one at once and checking its lookups. This method only inserts, so
        /// callers that replace a table must delete the old rows first.
        /// </summary>
        private List<PflegeleistungTimeEntryDefBO> WriteTimeEntries_Level1(SQLiteConnection db,
            PflegeleistungRR1 rr,
            string login, string password)
        {
            var timeentries = new List<PflegeleistungTimeEntryDefBO>();

            foreach (var item in rr.PlaningDescription.ZeitTabelle)
            {
                var entry = new PflegeleistungTimeEntryDefBO();
                entry.ID = item.ID;
                // A row with Guid.Empty receives a fresh Guid, so every inserted entry has a
                // non-empty GlobalID. Such a row gets a different id on every call.
                entry.GlobalID = item.GlobalID == Guid.Empty ? Guid.NewGuid() : item.GlobalID;
                entry.PflegeleistungGuid = rr.GlobalID;
                entry.SchichtID = item.SchichtID;
                entry.Von = item.Von;
                entry.Bis = item.Bis;
                entry.Menge = item.Menge;
                entry.ZeitPunkt = item.ZeitPunkt;
                // Only the level 1 writer sets IsActive explicitly; the level 3 and level 11
                // writers leave it at the entry type's default.
                entry.IsActive = true;
                timeentries.Add(entry);


                // Each entry is inserted before CheckMissingLookUps runs for it, and the returned
                // list holds these same inserted objects.
                db.Insert(entry);
                CheckMissingLookUps(entry, login, password);
            }

            return timeentries;
        }

        /// <summary>
        /// Does the same copy as the level 1 writer for the level 3 time table, including the
        /// empty-GlobalID replacement, but without setting IsActive.
        /// </summary>
        private List<PflegeleistungTimeEntryDefBO> WriteTimeEntries_Level3(SQLiteConnection db,
           PflegeleistungRR3 rr,
           string login, string password)
        {
            var timeentries = new List<PflegeleistungTimeEntryDefBO>();

            foreach (var item in rr.PlaningDescription.ZeitTabelle)
            {
                var entry = new PflegeleistungTimeEntryDefBO();
                entry.ID = item.ID;
                entry.GlobalID = item.GlobalID == Guid.Empty ? Guid.NewGuid() : item.GlobalID;
                entry.PflegeleistungGuid = rr.GlobalID;
                entry.SchichtID = item.SchichtID;
                entry.Von = item.Von;
                entry.Bis = item.Bis;
                entry.Menge = item.Menge;
                entry.ZeitPunkt = item.ZeitPunkt;
                timeentries.Add(entry);


                db.Insert(entry);
                CheckMissingLookUps(entry, login, password);
            }

            return timeentries;
        }

        /// <summary>
        /// Level 11 variant of the writer. Unlike the other two it copies GlobalID unchanged, so a
        /// row sent with Guid.Empty is stored with that empty id.
        /// </summary>
        private List<PflegeleistungTimeEntryDefBO> WriteTimeEntries_Level11(SQLiteConnection db,
           PflegeleistungRR11 rr,
           string login, string password)
        {
            var timeentries = new List<PflegeleistungTimeEntryDefBO>();

            foreach (var item in rr.PlaningDescription.ZeitTabelle)
            {
                var entry = new PflegeleistungTimeEntryDefBO();
                entry.ID = item.ID;
                entry.GlobalID = item.GlobalID;
                entry.PflegeleistungGuid = rr.GlobalID;
                entry.SchichtID = item.SchichtID;
                entry.Von = item.Von;
                entry.Bis = item.Bis;
                entry.Menge = item.Menge;
                entry.ZeitPunkt = item.ZeitPunkt;
                timeentries.Add(entry);


                db.Insert(entry);
                CheckMissingLookUps(entry, login, password);
            }

            return timeentries;
        }

        /// <summary>
        /// Lists are handled entirely by the base class; only single objects take the
        /// version-specific path above.
        /// </summary>
        protected override void OnProcessList(IEnumerable<ResourceRepresentationBase> list, string login, string password)
        {
            base.OnProcessList(list, login, password);
        }


        /// <summary>
        /// OnProcessObject passes this type to db.Insert when it re-inserts a merged row, whichever
        /// representation version arrived.
        /// </summary>
        protected override Type TableDefType
        {
            get { return typeof(PflegeleistungDefBO); }
        }

        protected override Type BOType
        {
            get { return typeof(PflegeleistungBO); }
        }

        /// <summary>
        /// Returns true when an undo was applied. The base class gets the first chance; only if it
        /// declines is rrtype matched against the three supported versions, and any other type
        /// yields false.
        /// </summary>
        protected override bool OnProcessUndo(string writtenContent, string undoContent, Type rrtype, string login, string password)
        {
            if (base.OnProcessUndo(writtenContent, undoContent, rrtype, login, password))
                return true;

            if (rrtype == typeof(PflegeleistungRR1))
            {
                return ProcessUndo_L1(writtenContent, undoContent, login, password);
            }
            if (rrtype == typeof(PflegeleistungRR3))
            {
                return ProcessUndo_L3(writtenContent, undoContent, login, password);
            }
            if (rrtype == typeof(PflegeleistungRR11))
            {
                return ProcessUndo_L11(writtenContent, undoContent, login, password);
            }

            return false;
        }

        /// <summary>
        /// Reverses one level 1 write. The marker NewContentCreated in undoContent means the write
        /// created the item, so the item and its child rows are deleted. Any other undoContent must
        /// hold the earlier JSON state, which is merged back. Every deserialization failure, null
        /// result or missing local row returns false.
        /// </summary>
        bool ProcessUndo_L1(string writtenContent, string undoContent, string login, string password)
        {
            var db = DORRIVIKApplicationSource.Application.DB;
            if (undoContent == "NewContentCreated")
            {
                PflegeleistungRR1 rr;
                try
                {
                    rr = RESTUtil.DeserializeFromJson<PflegeleistungRR1>(writtenContent);
                }
                catch
                {
                    return false;
                }

                if (rr != null)
                {
                    // The main row may already be gone; its child rows are still removed by the
                    // parent GlobalID either way.
                    var localitem = db.Table<PflegeleistungDefBO>().Where(x => x.GlobalID == rr.GlobalID).FirstOrDefault();
                    if (localitem != null)
                    {
                        db.Delete(localitem);
                    }
                    //del old time entries
                    var oldEntries = DORRIVIKApplicationSource.Application.DB.Table<PflegeleistungTimeEntryDefBO>().Where(x => x.PflegeleistungGuid == rr.GlobalID);
                    foreach (var item in oldEntries)
                    {
                        db.Delete(item);
                    }
                    //del old custom entries
                    var oldCustomEntries = DORRIVIKApplicationSource.Application.DB.Table<MedikationCustomEntryDefBO>().Where(x => x.MedikationGuid == rr.GlobalID);
                    // Custom entries are matched by MedikationGuid against this item's GlobalID,
                    // the same key used for the time entries.
                    foreach (var item in oldCustomEntries)
                    {
                        db.Delete(item);
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Restoring needs both states: the written state to find the local row and the
                // undo state to supply the data. If either string is null, nothing is changed.
                if (writtenContent != null && undoContent != null)
                {
                    PflegeleistungRR1 rr_written;

                    try
                    {
                        rr_written = RESTUtil.DeserializeFromJson<PflegeleistungRR1>(writtenContent);
                    }
                    catch
                    {
                        return false;
                    }
                    PflegeleistungRR1 rr_undo;

                    try
                    {
                        rr_undo = RESTUtil.DeserializeFromJson<PflegeleistungRR1>(undoContent);
                    }
                    catch
                    {
                        return false;
                    }


                    if (rr_written != null && rr_undo != null)
                    {
                        // The local row is found by the written content's GlobalID, while the data
                        // put back comes from rr_undo.
                        var localitem = db.Table<PflegeleistungDefBO>().Where(x => x.GlobalID == rr_written.GlobalID).FirstOrDefault();
                        if (localitem != null)
                        {
                            localitem.Merge(rr_undo);
                            // DecreaseVersion lowers the local version after the merge. The row is
                            // then updated in place, unlike the delete-and-insert used in
                            // OnProcessObject.
                            localitem.DecreaseVersion();
                            db.Update(localitem);

                            //del old time entries
                            var oldEntries = DORRIVIKApplicationSource.Application.DB.Table<PflegeleistungTimeEntryDefBO>().Where(x => x.PflegeleistungGuid == localitem.GlobalID);
                            // Child rows are cleared before the undo time table is written, so the
                            // restored entries replace the undone ones instead of joining them.
                            foreach (var item in oldEntries)
                            {
                                db.Delete(item);
                            }
                            //del old custom entries
                            var oldCustomEntries = DORRIVIKApplicationSource.Application.DB.Table<MedikationCustomEntryDefBO>().Where(x => x.MedikationGuid == localitem.GlobalID);
                            foreach (var item in oldCustomEntries)
                            {
                                db.Delete(item);
                            }

                            // write old instructions
                            WriteTimeEntries_Level1(db,rr_undo, login, password);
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

            // Reaching this point means either the created item was removed or the earlier state
            // was restored.
            return true;
        }

        /// <summary>
        /// Level 3 counterpart of ProcessUndo_L1, with the same marker handling and the same
        /// deletions, using the level 3 time-entry writer.
        /// </summary>
        bool ProcessUndo_L3(string writtenContent, string undoContent, string login, string password)
        {
            var db = DORRIVIKApplicationSource.Application.DB;
            if (undoContent == "NewContentCreated")
            {
                PflegeleistungRR3 rr;
                try
                {
                    rr = RESTUtil.DeserializeFromJson<PflegeleistungRR3>(writtenContent);
                }
                catch
                {
                    return false;
                }

                if (rr != null)
                {
                    var localitem = db.Table<PflegeleistungDefBO>().Where(x => x.GlobalID == rr.GlobalID).FirstOrDefault();
                    if (localitem != null)
                    {
                        db.Delete(localitem);
                    }
                    //del old time entries
                    var oldEntries = DORRIVIKApplicationSource.Application.DB.Table<PflegeleistungTimeEntryDefBO>().Where(x => x.PflegeleistungGuid == rr.GlobalID);
                    foreach (var item in oldEntries)
                    {
                        db.Delete(item);
                    }
                    //del old custom entries
                    var oldCustomEntries = DORRIVIKApplicationSource.Application.DB.Table<MedikationCustomEntryDefBO>().Where(x => x.MedikationGuid == rr.GlobalID);
                    foreach (var item in oldCustomEntries)
                    {
                        db.Delete(item);
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (writtenContent != null && undoContent != null)
                {
                    PflegeleistungRR3 rr_written;

                    try
                    {
                        rr_written = RESTUtil.DeserializeFromJson<PflegeleistungRR3>(writtenContent);
                    }
                    catch
                    {
                        return false;
                    }
                    PflegeleistungRR3 rr_undo;

                    try
                    {
                        rr_undo = RESTUtil.DeserializeFromJson<PflegeleistungRR3>(undoContent);
                    }
                    catch
                    {
                        return false;
                    }


                    if (rr_written != null && rr_undo != null)
                    {
                        var localitem = db.Table<PflegeleistungDefBO>().Where(x => x.GlobalID == rr_written.GlobalID).FirstOrDefault();
                        if (localitem != null)
                        {
                            localitem.Merge(rr_undo);
                            localitem.DecreaseVersion();
                            db.Update(localitem);

                            //del old time entries
                            var oldEntries = DORRIVIKApplicationSource.Application.DB.Table<PflegeleistungTimeEntryDefBO>().Where(x => x.PflegeleistungGuid == localitem.GlobalID);
                            foreach (var item in oldEntries)
                            {
                                db.Delete(item);
                            }
                            //del old custom entries
                            var oldCustomEntries = DORRIVIKApplicationSource.Application.DB.Table<MedikationCustomEntryDefBO>().Where(x => x.MedikationGuid == localitem.GlobalID);
                            foreach (var item in oldCustomEntries)
                            {
                                db.Delete(item);
                            }

                            // write old instructions
                            WriteTimeEntries_Level3(db, rr_undo, login, password);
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

            return true;
        }

        /// <summary>
        /// Level 11 counterpart that also undoes the embedded Pflegebericht through
        /// PflegeberichtHandler after the care-service rows have been handled.
        /// </summary>
        bool ProcessUndo_L11(string writtenContent, string undoContent, string login, string password)
        {
            var db = DORRIVIKApplicationSource.Application.DB;
            if (undoContent == "NewContentCreated")
            {
                PflegeleistungRR11 rr;
                try
                {
                    rr = RESTUtil.DeserializeFromJson<PflegeleistungRR11>(writtenContent);
                }
                catch
                {
                    return false;
                }

                if (rr != null)
                {
                    var localitem = db.Table<PflegeleistungDefBO>().Where(x => x.GlobalID == rr.GlobalID).FirstOrDefault();
                    if (localitem != null)
                    {
                        db.Delete(localitem);
                    }
                    //del old time entries
                    var oldEntries = DORRIVIKApplicationSource.Application.DB.Table<PflegeleistungTimeEntryDefBO>().Where(x => x.PflegeleistungGuid == rr.GlobalID);
                    foreach (var item in oldEntries)
                    {
                        db.Delete(item);
                    }
                    //del old custom entries
                    var oldCustomEntries = DORRIVIKApplicationSource.Application.DB.Table<MedikationCustomEntryDefBO>().Where(x => x.MedikationGuid == rr.GlobalID);
                    foreach (var item in oldCustomEntries)
                    {
                        db.Delete(item);
                    }

                    //pflegebericht handling
                    var pbrr = rr.Pflegebericht;
                    // The embedded report is serialized back to JSON and passed to the report
                    // handler's own undo with the creation marker. If that fails, false is
                    // returned, but the rows deleted above stay deleted.
                    if (pbrr != null)
                    {


                        string w_PBContent = RESTUtil.SerializeToJson(pbrr);
                        var pbh = new PflegeberichtHandler();
                        if (!pbh.ProcessUndo(w_PBContent, "NewContentCreated", typeof(PflegeberichtRR), login, password))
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
                if (writtenContent != null && undoContent != null)
                {
                    PflegeleistungRR11 rr_written;

                    try
                    {
                        rr_written = RESTUtil.DeserializeFromJson<PflegeleistungRR11>(writtenContent);
                    }
                    catch
                    {
                        return false;
                    }
                    PflegeleistungRR11 rr_undo;

                    try
                    {
                        rr_undo = RESTUtil.DeserializeFromJson<PflegeleistungRR11>(undoContent);
                    }
                    catch
                    {
                        return false;
                    }


                    if (rr_written != null && rr_undo != null)
                    {
                        var localitem = db.Table<PflegeleistungDefBO>().Where(x => x.GlobalID == rr_written.GlobalID).FirstOrDefault();
                        if (localitem != null)
                        {
                            localitem.Merge(rr_undo);
                            localitem.DecreaseVersion();
                            db.Update(localitem);

                            //del old time entries
                            var oldEntries = DORRIVIKApplicationSource.Application.DB.Table<PflegeleistungTimeEntryDefBO>().Where(x => x.PflegeleistungGuid == localitem.GlobalID);
                            foreach (var item in oldEntries)
                            {
                                db.Delete(item);
                            }
                            //del old custom entries
                            var oldCustomEntries = DORRIVIKApplicationSource.Application.DB.Table<MedikationCustomEntryDefBO>().Where(x => x.MedikationGuid == localitem.GlobalID);
                            foreach (var item in oldCustomEntries)
                            {
                                db.Delete(item);
                            }

                            // write old instructions
                            WriteTimeEntries_Level11(db, rr_undo, login, password);


                            // Report undo depends on what the two states contain. If the written
                            // state has a report, the undo report is restored, or the report is
                            // undone as newly created when the undo state has none. If only the
                            // undo state has a report, it is stored again through ProcessObject.
                            // If neither has one, reports are left alone.
                            var pbh = new PflegeberichtHandler();
                            //pflegebericht handling
                            string w_PBContent = null;
                            var w_pbrr = rr_written.Pflegebericht;
                            if (w_pbrr != null)
                            {
                                w_PBContent = RESTUtil.SerializeToJson(w_pbrr);
                            }
                            string u_PBContent = null;
                            var u_pbrr = rr_undo.Pflegebericht;
                            if (u_pbrr != null)
                            {
                                u_PBContent = RESTUtil.SerializeToJson(u_pbrr);
                            }
                            if (!string.IsNullOrEmpty(w_PBContent))
                            {
                                // Example: the written state has a report and the undo state has
                                // none, so u_PBContent is null and the report handler receives
                                // NewContentCreated, which removes that report.
                                if (!pbh.ProcessUndo(w_PBContent, string.IsNullOrEmpty(u_PBContent) ? "NewContentCreated" : u_PBContent, typeof(PflegeberichtRR), login, password))
                                {
                                    return false;
                                }
                            }
                            else if (string.IsNullOrEmpty(w_PBContent) && !string.IsNullOrEmpty(u_PBContent))
                            {
                                // The result of ProcessObject is ignored, so this branch never
                                // makes the undo fail.
                                pbh.ProcessObject(u_pbrr, login, password);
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

            return true;
        }

    }

    #endregion

}
