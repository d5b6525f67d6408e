/*
 * Applies medication records received as MedikationRR to the local SQLite store and reverts them
 * on undo. OnProcessObject inserts or replaces the MedikationDefBO row, deletes and rewrites its
 * time and custom entry rows through WriteTimeEntries and WriteCustomEntries, and hands any
 * attached Pflegebericht to a PflegeberichtHandler. It then returns one MedikationBO built from
 * all of these. OnProcessConflict marks the stored record and its linked Pflegebericht as rejected
 * and broadcasts them on the UI scheduler. OnProcessUndo first lets HandlerBase try, then either
 * removes a newly created record with its entries or restores the original content, delegating the
 * Pflegebericht part to the same nested handler.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;
using DORRIVIK.Shared;
using DORRIVIK.Shared.Backend.RR;
using SQLite;
using V1_Level1 = DORRIVIK.Shared.Backend.RR.V1_Level1;

namespace DORRIVIK.Shared.WebQueue
{
    /// <summary>
    /// Every database access below goes through the shared connection
    /// EDKMApplicationSource.Application.DB; no connection is opened or closed in this class.
    /// </summary>
    public class MedikationHandler : HandlerBase
    {
        public MedikationHandler() : base() { }

        /// <summary>
        /// Returns an empty list when rr is not a V1_Level1.MedikationRR or has no
        /// PlaningDescription, so nothing is written. Otherwise the list holds exactly one result
        /// for the medication, either CreatedNewDataObject or UpdatedDataObject. Results produced
        /// by the nested Pflegebericht handler are not copied into it.
        /// </summary>
        protected override List<ActionDoneResult> OnProcessObject(ResourceRepresentationBase rr, string login, string password)
        {
            List<ActionDoneResult> actionsdone = new List<ActionDoneResult>();

            if ((!(rr is V1_Level1.MedikationRR medrr)) || (medrr.PlaningDescription == null))
            {
                // Breaking into an attached debugger makes an unusable payload visible while
                // debugging; without a debugger the item is skipped without any error.
                if (Debugger.IsAttached)
                    Debugger.Break();
                //kein db eintrag möglich!

                return actionsdone;
            }

            SQLite.SQLiteConnection db = EDKMApplicationSource.Application.DB;
            // Whether a row with this GlobalID exists decides between the create branch and the
            // update branch.
            var localitem = db.Table<MedikationDefBO>().Where(x => x.GlobalID == rr.GlobalID).FirstOrDefault();

            if (localitem == null)
            {
                localitem = new MedikationDefBO(medrr);
                // A fresh local record starts at version 1 and is marked as synced at that same
                // version, since its content is exactly what was received.
                localitem.Version = 1;
                localitem.VersionSynced = 1;
                db.Insert(localitem);
                // CheckMissingLookUps gets the caller's login and password, here and for every
                // time and custom entry row written below.
                CheckMissingLookUps(localitem, login, password);

                // Time Descriptors erstellen                
                List<MedikationTimeEntryDefBO> timebos = new List<MedikationTimeEntryDefBO>();
                // An absent ZeitTabelle yields an empty list rather than an error;
                // WriteTimeEntries repeats the same null check.
                if (medrr.PlaningDescription.ZeitTabelle != null)
                    timebos.AddRange(WriteTimeEntries(db, medrr, login, password));

                List<MedikationCustomEntryDefBO> custombos = new List<MedikationCustomEntryDefBO>();
                if (medrr.PlaningDescription.CustomTabelle != null)
                    custombos.AddRange(WriteCustomEntries(db, medrr, login, password));

                PflegeberichtDefBO pbbo = null;
                V1_Level1.PflegeberichtRR pbrr = medrr.Pflegebericht;
                if (pbrr != null)
                {
                    // The nested Pflegebericht goes through its own handler. Only the result whose
                    // globalID equals the Pflegebericht's GlobalID and whose BO is a
                    // PflegeberichtBO supplies the PflegeberichtDefBO handed to MedikationBO.
                    var pbhandler = new PflegeberichtHandler();
                    var pbaction = pbhandler.ProcessObject(pbrr, login, password);

                    var createdbo = pbaction.FirstOrDefault(x => x.globalID == pbrr.GlobalID)?.BO as PflegeberichtBO;
                    if (createdbo != null)
                    {
                        pbbo = createdbo.BO;
                    }
                }


                // pbbo stays null when no Pflegebericht was sent or the nested handler returned no
                // matching PflegeberichtBO.
                MedikationBO bo = new MedikationBO(localitem, timebos, custombos, pbbo);
                // Register Output-BO
                actionsdone.Add(new ActionDoneResult() { globalID = bo.GlobalID, BO = bo, actiontype = ObjectProcessedEnum.CreatedNewDataObject });
            }
            else
            {
                // The loaded row is deleted and inserted again after Merge folds the incoming
                // values into it. The insert names TableDefType, which is the MedikationDefBO
                // table.
                db.Delete(localitem);
                localitem.Merge(medrr);
                db.Insert(localitem, TableDefType);
                CheckMissingLookUps(localitem, login, password);

                // Time Descriptors merge
                // item löschen
                var zeits = db.Table<MedikationTimeEntryDefBO>().Where(x => x.MedikationGuid == localitem.GlobalID).ToList();
                // Rows are matched by MedikationGuid, which WriteTimeEntries sets to the
                // medication's GlobalID, so every row of the previous version is removed before
                // the new set is written. Without this, entries missing from the new ZeitTabelle
                // would stay attached.
                foreach (var zeit in zeits)
                {
                    db.Delete(zeit);
                }

                // neu erstellen
                List<MedikationTimeEntryDefBO> timebos = new List<MedikationTimeEntryDefBO>();
                // With ZeitTabelle null the old rows are already gone and none are written, so the
                // medication ends up with no time entries.
                if (medrr.PlaningDescription.ZeitTabelle != null)
                    timebos.AddRange(WriteTimeEntries(db, medrr, login, password));

                var customs = db.Table<MedikationCustomEntryDefBO>().Where(x => x.MedikationGuid == localitem.GlobalID).ToList();
                // The same replace-all rule applies to custom entries: an update whose
                // CustomTabelle is null leaves no custom rows for this medication.
                foreach (var custom in customs)
                {
                    db.Delete(custom);
                }
                List<MedikationCustomEntryDefBO> custombos = new List<MedikationCustomEntryDefBO>();
                if (medrr.PlaningDescription.CustomTabelle != null)
                    custombos.AddRange(WriteCustomEntries(db, medrr, login, password));

                // The Pflegebericht step is identical to the one in the create branch; only the
                // action type of the returned result differs.
                PflegeberichtDefBO pbbo = null;
                V1_Level1.PflegeberichtRR pbrr = medrr.Pflegebericht;
                if (pbrr != null)
                {
                    var pbhandler = new PflegeberichtHandler();
                    var pbaction = pbhandler.ProcessObject(pbrr, login, password);

                    var createdbo = pbaction.FirstOrDefault(x => x.globalID == pbrr.GlobalID)?.BO as PflegeberichtBO;
                    if (createdbo != null)
                    {
                        pbbo = createdbo.BO;
                    }
                }

                MedikationBO bo = new MedikationBO(localitem, timebos, custombos, pbbo);
                // Register Output-BO   
                actionsdone.Add(new ActionDoneResult() { globalID = bo.GlobalID, BO = bo, actiontype = ObjectProcessedEnum.UpdatedDataObject });
            }

            return actionsdone;
        }

        /// <summary>
        /// Creates one new MedikationTimeEntryDefBO per ZeitTabelle item. It copies the item's ids
        /// and fields, links the row to the medication by setting MedikationGuid to rr.GlobalID,
        /// and sets IsActive to true whatever was sent. Each row is inserted immediately, and the
        /// list keeps input order. Nothing is deleted here, so the callers remove existing rows
        /// first.
        /// </summary>
        private List<MedikationTimeEntryDefBO> WriteTimeEntries(SQLiteConnection db, V1_Level1.MedikationRR rr, string login, string password)
        {
            List<MedikationTimeEntryDefBO> timebos = new List<MedikationTimeEntryDefBO>();
            if (rr.PlaningDescription.ZeitTabelle != null)
                foreach (var item in rr.PlaningDescription.ZeitTabelle)
                {
                    MedikationTimeEntryDefBO time = new MedikationTimeEntryDefBO();
                    time.GlobalID = item.GlobalID;
                    time.ID = item.ID;
                    time.MedikationGuid = rr.GlobalID;
                    time.SchichtID = item.SchichtID;
                    time.Von = item.Von;
                    time.Bis = item.Bis;
                    time.Menge = item.Menge;
                    time.ZeitPunkt = item.ZeitPunkt;
                    time.IsActive = true;

                    timebos.Add(time);
                    db.Insert(time);
                    CheckMissingLookUps(time, login, password);
                }
            return timebos;
        }

        /// <summary>
        /// Follows the same pattern as WriteTimeEntries for CustomTabelle items, but there is no
        /// ZeitPunkt to copy. An empty table gives an empty list and no inserts.
        /// </summary>
        private List<MedikationCustomEntryDefBO> WriteCustomEntries(SQLiteConnection db, V1_Level1.MedikationRR rr, string login, string password)
        {
            List<MedikationCustomEntryDefBO> custombos = new List<MedikationCustomEntryDefBO>();
            if (rr.PlaningDescription.CustomTabelle != null)
                foreach (var item in rr.PlaningDescription.CustomTabelle)
                {
                    MedikationCustomEntryDefBO custom = new MedikationCustomEntryDefBO();
                    custom.GlobalID = item.GlobalID;
                    custom.ID = item.ID;
                    custom.MedikationGuid = rr.GlobalID;
                    custom.SchichtID = item.SchichtID;
                    custom.Von = item.Von;
                    custom.Bis = item.Bis;
                    custom.Menge = item.Menge;
                    custom.IsActive = true;

                    custombos.Add(custom);
                    db.Insert(custom);
                    CheckMissingLookUps(custom, login, password);
                }
            return custombos;
        }

        /// <summary>
        /// Adds nothing to HandlerBase.OnProcessList.
        /// </summary>
        protected override void OnProcessList(IEnumerable<ResourceRepresentationBase> list, string login, string password)
        {
            base.OnProcessList(list, login, password);
        }

        /// <summary>
        /// After the base handling, the MedikationDefBO with this contentid is flagged Rejected and
        /// saved. If no such row exists, nothing further happens.
        /// </summary>
        protected override void OnProcessConflict(Guid contentid)
        {
            base.OnProcessConflict(contentid);

            {
                // Speicher
                SQLite.SQLiteConnection db = EDKMApplicationSource.Application.DB;

                var med = db.Table<MedikationDefBO>().Where(x => x.GlobalID == contentid).FirstOrDefault();
                if (med != null)
                {
                    med.Rejected = true;
                    db.Update(med);

                    // The Pflegebericht is found by ReferenceGuid together with ReferenceFrom
                    // equal to the Medikation enum's string value. A Pflegebericht that points to
                    // the same GUID from another kind of record is left alone, and only the first
                    // match is used.
                    var reftyp = ReferenceFromEnum.Medikation.GetStringValue();
                    var ti = db.Table<MedikationTimeEntryDefBO>().Where(x => x.MedikationGuid == med.GlobalID).ToList();
                    var ci = db.Table<MedikationCustomEntryDefBO>().Where(x => x.MedikationGuid == med.GlobalID).ToList();
                    var pb = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == med.GlobalID && x.ReferenceFrom == reftyp).ToList().FirstOrDefault();
                    if (pb != null)
                    {
                        pb.Rejected = true;
                        db.Update(pb);
                        // The Pflegebericht change event is raised before the medication event;
                        // both go to the UI task scheduler.
                        EventBroadcaster.Current.FireEventAsync(new LocalBOChangedEventArgs() { ChangedBOs = new List<object> { new PflegeberichtBO(pb) } }, BelmerelApplicationBase.Current.UITaskScheduler);
                    }

                    // The broadcast MedikationBO is rebuilt from the stored time and custom rows;
                    // pb is null when no linked Pflegebericht was found.
                    MedikationBO bo = new MedikationBO(med, ti, ci, pb);
                    EventBroadcaster.Current.FireEventAsync(new LocalBOChangedEventArgs() { ChangedBOs = new List<object> { bo } },
                      BelmerelApplicationBase.Current.UITaskScheduler);
                }
            }

        }

        /// <summary>
        /// These two overrides give HandlerBase the table row type and the business object type for
        /// this handler.
        /// </summary>
        protected override Type TableDefType { get { return typeof(MedikationDefBO); } }
        protected override Type BOType { get { return typeof(MedikationBO); } }


        /// <summary>
        /// Returns true when the base class already handled the undo. It returns false for any
        /// other RR type, for JSON that cannot be parsed, or when the record is not found.
        /// undoContent is either the marker "NewContentCreated", meaning writtenContent was a new
        /// record to remove, or the JSON of the content before the write.
        /// </summary>
        protected override bool OnProcessUndo(string writtenContent, string undoContent, Type rrtype, string login, string password)
        {
            if (base.OnProcessUndo(writtenContent, undoContent, rrtype, login, password))
                return true;

            if (rrtype != typeof(V1_Level1.MedikationRR))
                return false;

            var db = EDKMApplicationSource.Application.DB;
            // Undo of a create deletes the record, its time entries and its custom entries by
            // GlobalID; each delete is skipped when nothing matches.
            if (undoContent == "NewContentCreated")
            {
                V1_Level1.MedikationRR rr = null;
                try
                {
                    rr = RESTUtil.DeserializeFromJson<V1_Level1.MedikationRR>(writtenContent);
                }
                catch
                {
                    return false;
                }

                if (rr != null)
                {
                    var localitem = db.Table<MedikationDefBO>().Where(x => x.GlobalID == rr.GlobalID).FirstOrDefault();
                    if (localitem != null)
                    {
                        db.Delete(localitem);
                    }

                    var zeits = EDKMApplicationSource.Application.DB.Table<MedikationTimeEntryDefBO>().Where(x => x.MedikationGuid == rr.GlobalID);
                    foreach (var zeit in zeits)
                    {
                        db.Delete(zeit);
                    }

                    var customs = EDKMApplicationSource.Application.DB.Table<MedikationCustomEntryDefBO>().Where(x => x.MedikationGuid == rr.GlobalID);
                    foreach (var custom in customs)
                    {
                        db.Delete(custom);
                    }

                    V1_Level1.PflegeberichtRR pbrr = rr.Pflegebericht;
                    // The nested Pflegebericht is also undone as a creation after being serialised
                    // back to JSON for the nested handler. If that undo returns false, the
                    // medication rows deleted above stay deleted.
                    if (pbrr != null)
                    {
                        var serializedmodified2 = RESTUtil.SerializeToJson(pbrr);
                        var pbhandler = new PflegeberichtHandler();
                        if (!pbhandler.ProcessUndo(serializedmodified2, "NewContentCreated", typeof(V1_Level1.PflegeberichtRR), login, password))
                            return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else if (writtenContent != null && undoContent != null)
            {
                // Undo of an update needs both the written and the original JSON; if either fails
                // to parse, false is returned before anything is changed.
                V1_Level1.MedikationRR rr_written = null;

                try
                {
                    rr_written = RESTUtil.DeserializeFromJson<V1_Level1.MedikationRR>(writtenContent);
                }
                catch (Exception)
                {
                    return false;
                }

                V1_Level1.MedikationRR rr_original = null;
                try
                {
                    rr_original = RESTUtil.DeserializeFromJson<V1_Level1.MedikationRR>(undoContent);
                }
                catch (Exception)
                {
                    return false;
                }

                if (rr_written != null && rr_original != null)
                {
                    var localitem = db.Table<MedikationDefBO>().Where(x => x.GlobalID == rr_written.GlobalID).FirstOrDefault();
                    if (localitem != null)
                    {
                        // Merging the original content puts the fields back, and DecreaseVersion
                        // lowers the version. The row is updated in place here, unlike the delete
                        // and insert in OnProcessObject.
                        localitem.Merge(rr_original);
                        localitem.DecreaseVersion();
                        db.Update(localitem);

                        // Time items löschen
                        var zeits = EDKMApplicationSource.Application.DB.Table<MedikationTimeEntryDefBO>().Where(x => x.MedikationGuid == localitem.GlobalID);
                        // Current entry rows are removed and rebuilt from rr_original, so the
                        // entries return to the original set; the returned lists are not needed.
                        foreach (var zeit in zeits)
                        {
                            db.Delete(zeit);
                        }

                        // Custom items löschen
                        var customs = EDKMApplicationSource.Application.DB.Table<MedikationCustomEntryDefBO>().Where(x => x.MedikationGuid == localitem.GlobalID);
                        foreach (var custom in customs)
                        {
                            db.Delete(custom);
                        }

                        // neu erstellen
                        WriteTimeEntries(db, rr_original, login, password);

                        // neu erstellen
                        WriteCustomEntries(db, rr_original, login, password);

                        // Pflegebericht
                        {
                            // There are four cases, depending on which side has a Pflegebericht.
                            // If both do, the written one is undone using the original JSON. If
                            // only the written one does, it is undone as a creation through
                            // "NewContentCreated". If only the original does, the original is
                            // applied again through ProcessObject. If neither does, nothing
                            // happens.
                            var pbhandler = new PflegeberichtHandler();
                            string serializedModified = null;
                            V1_Level1.PflegeberichtRR pbModified = rr_written.Pflegebericht;
                            if (pbModified != null)
                                serializedModified = RESTUtil.SerializeToJson(pbModified);

                            string serializedOriginal = null;
                            V1_Level1.PflegeberichtRR pbOriginal = rr_original.Pflegebericht;
                            if (pbOriginal != null)
                                serializedOriginal = RESTUtil.SerializeToJson(pbOriginal);

                            if (!string.IsNullOrEmpty(serializedModified))
                            {
                                if (!pbhandler.ProcessUndo(serializedModified, string.IsNullOrEmpty(serializedOriginal) ? "NewContentCreated" : serializedOriginal, typeof(V1_Level1.PflegeberichtRR), login, password))
                                    return false;
                            }
                            else if (string.IsNullOrEmpty(serializedModified) && !string.IsNullOrEmpty(serializedOriginal))
                            {
                                // RO Änderungen rückgängig machen
                                pbhandler.ProcessObject(pbOriginal, login, password);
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
                    return false;
                }
            }
            else
            {
                // item konnte nicht geladen werden
                return false;
            }

            // Reached only after a successful create undo or update undo.
            return true;
        }
    }

}
