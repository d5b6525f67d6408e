/*
 * Applies incoming Injektion resource representations to the local SQLite database. The header row
 * is inserted or replaced, and its time-table and custom-table child rows are rebuilt from the
 * representation's planning description, linked to the header through InjektionGuid. Each
 * processed object yields one ActionDoneResult that carries an InjektionBO assembled from the
 * header and the child rows just written. A conflict flags the stored header as Rejected and
 * broadcasts the rebuilt business object through the UI task scheduler. Undo either deletes a
 * header and the children a write created, or merges the undo copy back into the header, lowers
 * its version and rewrites its children from that copy.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;

using DORRIVIK.Shared;
using SQLite;
using Newtonsoft.Json;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.Backend.RR.V1_Level2;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;

namespace DORRIVIK.Shared.WebQueue
{
    /// <summary>
    /// Extends HandlerBase with child-table handling for Injektion headers, and reports
    /// InjektionDefBO and InjektionBO through the TableDefType and BOType overrides.
    /// </summary>
    public class InjektionHandler : HandlerBase
    {
        public InjektionHandler()
        {

        }
        /// <summary>
        /// Returns an empty list when the representation is not an InjektionRR or has no
        /// PlaningDescription. Otherwise it returns exactly one result: CreatedNewDataObject when
        /// no header with this GlobalID exists locally, and UpdatedDataObject when one does.
        /// </summary>
        protected override List<ActionDoneResult> OnProcessObject(ResourceRepresentationBase rr, string login, string password)
        {
            List<ActionDoneResult> actions = new List<ActionDoneResult>();
            InjektionRR injRR = rr as InjektionRR;


            if (injRR==null || injRR.PlaningDescription == null)
            {
                // The debugger stops here only when one is attached, so in normal runs such input
                // is skipped without notice.
                if (Debugger.IsAttached) Debugger.Break();
                return actions;
            }

            var db = EDKMApplicationSource.Application.DB;
            // The lookup by GlobalID is the only thing that chooses between the create branch and
            // the update branch below.
            InjektionDefBO localitem = db.Table<InjektionDefBO>().Where(x => x.GlobalID == rr.GlobalID).FirstOrDefault();
            if (localitem == null)
            {
                //Wir fügen den neuen InjektionDefBO hinzu
                localitem = new InjektionDefBO(injRR);
                // A new header starts with Version and VersionSynced both set to 1.
                localitem.Version = 1;
                localitem.VersionSynced = 1;
                db.Insert(localitem);

                // Lookup dependencies are checked only after the header row has been stored.
                CheckMissingLookUps(localitem, login, password);//Suchen nach Dependencies auf LookUps

                List<InjektionTimeEntryDefBO> tmpTimeEntries = new List<InjektionTimeEntryDefBO>();
                if (injRR.PlaningDescription.ZeitTabelle != null)
                {
                    tmpTimeEntries.AddRange(WriteTimeEntries(db, injRR, login, password));
                }

                List<InjektionCustomEntryDefBO> tmpCustomEntries = new List<InjektionCustomEntryDefBO>();
                if (injRR.PlaningDescription.CustomTabelle != null)
                {
                    tmpCustomEntries.AddRange(WriteCustomEntries(db, injRR, login, password));
                }

                // The business object is built from the in-memory lists just written, not from a
                // fresh read of the database.
                InjektionBO m = new InjektionBO(localitem, tmpTimeEntries, tmpCustomEntries);
                actions.Add(new ActionDoneResult() { globalID = m.GlobalID, BO = m, actiontype = ObjectProcessedEnum.CreatedNewDataObject });

            }
            else
            {
                // The header is replaced by delete, merge and insert instead of an update, and the
                // insert passes TableDefType as the table mapping.
                db.Delete(localitem);
                localitem.Merge(injRR);
                db.Insert(localitem, TableDefType);

                CheckMissingLookUps(localitem, login, password);//Suchen nach Dependencies auf LookUps

                // Every existing time row for this header is deleted before the new ones are
                // written, so the stored rows match the incoming list exactly. For example, 3 old
                // rows and 2 incoming ones leave 2 rows, and a null ZeitTabelle leaves none.
                List<InjektionTimeEntryDefBO> oldItems = db.Table<InjektionTimeEntryDefBO>().Where(x => x.InjektionGuid == localitem.GlobalID).ToList();
                foreach (InjektionTimeEntryDefBO _item in oldItems)
                {
                    db.Delete(_item);
                }
                List<InjektionTimeEntryDefBO> tmpTimeEntries = new List<InjektionTimeEntryDefBO>();
                if (injRR.PlaningDescription.ZeitTabelle != null)
                {
                    tmpTimeEntries.AddRange(WriteTimeEntries(db, injRR, login, password));
                }

                // Custom rows follow the same delete-then-rewrite rule as the time rows above.
                List<InjektionCustomEntryDefBO> oldCustomItems = db.Table<InjektionCustomEntryDefBO>().Where(x => x.InjektionGuid == localitem.GlobalID).ToList();
                foreach (InjektionCustomEntryDefBO _item in oldCustomItems)
                {
                    db.Delete(_item);
                }
                List<InjektionCustomEntryDefBO> tmpCustomEntries = new List<InjektionCustomEntryDefBO>();
                if (injRR.PlaningDescription.CustomTabelle != null)
                {
                    tmpCustomEntries.AddRange(WriteCustomEntries(db, injRR, login, password));
                }

                InjektionBO m = new InjektionBO(localitem, tmpTimeEntries, tmpCustomEntries);
                actions.Add(new ActionDoneResult() { globalID = m.GlobalID, BO = m, actiontype = ObjectProcessedEnum.UpdatedDataObject });
            }
            return actions;
        }
        /// <summary>
        /// Maps each ZeitTabelle item to a new active InjektionTimeEntryDefBO tied to rr.GlobalID,
        /// inserts it and collects it. A null table yields an empty list. Items keep their own ID
        /// and GlobalID, which is why callers delete the header's existing rows first.
        /// </summary>
        private List<InjektionTimeEntryDefBO> WriteTimeEntries(SQLiteConnection db, InjektionRR rr, string login, string password)
        {
            List<InjektionTimeEntryDefBO> tes = new List<InjektionTimeEntryDefBO>();
            if (rr.PlaningDescription.ZeitTabelle != null)
            {
                foreach (var item in rr.PlaningDescription.ZeitTabelle)
                {
                    InjektionTimeEntryDefBO ite = new InjektionTimeEntryDefBO();
                    ite.ID = item.ID;
                    ite.GlobalID = item.GlobalID;
                    ite.InjektionGuid = rr.GlobalID;
                    ite.SchichtID = item.SchichtID;
                    ite.Von = item.Von;
                    ite.Bis = item.Bis;
                    ite.Menge = item.Menge;
                    // Only time entries copy ZeitPunkt; custom entries carry no such field.
                    ite.ZeitPunkt = item.ZeitPunkt;
                    ite.IsActive = true;
                    tes.Add(ite);
                    db.Insert(ite);

                    // The lookup check runs once per row, right after that row is inserted.
                    CheckMissingLookUps(ite, login, password);//Suchen nach Dependencies auf LookUps
                }
            }

            return tes;
        }
        /// <summary>
        /// Uses the same per-item mapping and insert as WriteTimeEntries, but draws on
        /// CustomTabelle and has no ZeitPunkt; a null table yields an empty list.
        /// </summary>
        private List<InjektionCustomEntryDefBO> WriteCustomEntries(SQLiteConnection db, InjektionRR rr, string login, string password)
        {
            List<InjektionCustomEntryDefBO> ces = new List<InjektionCustomEntryDefBO>();
            if (rr.PlaningDescription.CustomTabelle != null)
            {
                foreach (var item in rr.PlaningDescription.CustomTabelle)
                {
                    InjektionCustomEntryDefBO ce = new InjektionCustomEntryDefBO();
                    ce.ID = item.ID;
                    ce.GlobalID = item.GlobalID;
                    ce.InjektionGuid = rr.GlobalID;
                    ce.SchichtID = item.SchichtID;
                    ce.Von = item.Von;
                    ce.Bis = item.Bis;
                    ce.Menge = item.Menge;
                    ce.IsActive = true;
                    ces.Add(ce);
                    db.Insert(ce);
                    
                    CheckMissingLookUps(ce, login, password);//Suchen nach Dependencies auf LookUps
                }
            }
            return ces;
        }
        /// <summary>
        /// Adds nothing to the base list handling for Injektion data.
        /// </summary>
        protected override void OnProcessList(IEnumerable<ResourceRepresentationBase> list, string login, string password)
        {
            base.OnProcessList(list, login, password);
        }
        /// <summary>
        /// After the base conflict handling runs, a header found under contentid is marked Rejected
        /// and saved; when no header is found, nothing further happens and no event is fired.
        /// </summary>
        protected override void OnProcessConflict(Guid contentid)
        {
            base.OnProcessConflict(contentid);
            var db = EDKMApplicationSource.Application.DB;
            InjektionDefBO inj = db.Table<InjektionDefBO>().Where(x => x.GlobalID == contentid).FirstOrDefault();
            if (inj != null)
            {
                inj.Rejected = true;
                db.Update(inj);

                // The children are read back from the database here, so the broadcast object
                // reflects the stored rows.
                List<InjektionTimeEntryDefBO> tes = db.Table<InjektionTimeEntryDefBO>().Where(x => x.InjektionGuid == inj.GlobalID).ToList();
                List<InjektionCustomEntryDefBO> ces = db.Table<InjektionCustomEntryDefBO>().Where(x => x.InjektionGuid == inj.GlobalID).ToList();
                InjektionBO _bo = new InjektionBO(inj, tes, ces);
                var ea = new LocalBOChangedEventArgs() { ChangedBOs = new List<object>() { _bo } };
                // The event carries a single InjektionBO and is fired asynchronously on the
                // application's UI task scheduler.
                EventBroadcaster.Current.FireEventAsync(ea, BelmerelApplicationBase.Current.UITaskScheduler);

            }
        }

        /// <summary>
        /// This type is also passed to db.Insert when an existing header is replaced in
        /// OnProcessObject.
        /// </summary>
        protected override Type TableDefType
        {
            get { return typeof(InjektionDefBO); }
        }
        protected override Type BOType
        {
            get { return typeof(InjektionBO); }
        }

        /// <summary>
        /// Returns true only when the base handler handled the undo or the Injektion-specific undo
        /// completed. Any deserialization failure, null content, or missing header in the merge
        /// case returns false.
        /// </summary>
        protected override bool OnProcessUndo(string writtenContent, string undoContent, Type rrtype, string login, string password)
        {
            if (base.OnProcessUndo(writtenContent, undoContent, rrtype, login, password)) return true; //Den BaseHandler abarbeiten lassen für die Standardfälle, stimmt der Type nicht überein, kommt false zurück.

            if (rrtype != typeof(InjektionRR))
            {
                return false;
            }

            var db = EDKMApplicationSource.Application.DB;
            // In this case the children are deleted by the written GlobalID even when no header
            // row is found, so stray child rows are removed as well.
            if (undoContent == "NewContentCreated") //Wenn der Inhalt neu erzeugt wurde, wird das erzeugte Objekt wieder gelöscht.
            {
                InjektionRR written = null;
                try //Deserialisierung des Undo-Objektes auf das erstellte RR.
                {
                    written = writtenContent.DeserializeFromJson<InjektionRR>();
                }
                catch
                {
                    return false;
                }

                if (written != null) //Objekt angelegt.
                {
                    // The header lookup uses the GlobalID of the written copy, which identifies
                    // what the undone write created.
                    InjektionDefBO wBO = db.Table<InjektionDefBO>().Where(x => x.GlobalID == written.GlobalID).FirstOrDefault();
                    if (wBO != null)
                        db.Delete(wBO);

                    //Bzgl. der LookUp-Tabellen muss hier nichts mehr beachtet werden.

                    //Time und Custom löschen
                    List<InjektionTimeEntryDefBO> timeEntries = EDKMApplicationSource.Application.DB.Table<InjektionTimeEntryDefBO>().Where(x => x.InjektionGuid == written.GlobalID).ToList();
                    foreach (InjektionTimeEntryDefBO _delete in timeEntries)
                    {
                        db.Delete(_delete);
                    }
                    List<InjektionCustomEntryDefBO> customEntries = EDKMApplicationSource.Application.DB.Table<InjektionCustomEntryDefBO>().Where(x => x.InjektionGuid == written.GlobalID).ToList();
                    foreach (InjektionCustomEntryDefBO _delete in customEntries)
                    {
                        db.Delete(_delete);
                    }
                }
                else
                {
                    return false;
                }
            }
            else if (writtenContent != null && undoContent != null)
            {
                // Outside the "NewContentCreated" case, both strings are required. The written
                // copy only supplies the GlobalID used to find the header, while the undo copy
                // supplies every value that is restored.
                InjektionRR rr_written = null;
                try //Deserialisierung auf das geschriebene RR.
                {
                    rr_written = writtenContent.DeserializeFromJson<InjektionRR>();
                }
                catch
                {
                    return false;
                }

                InjektionRR rr_undo = null;
                try //Deserialisierung auf das Undo-RR
                {
                    rr_undo = undoContent.DeserializeFromJson<InjektionRR>();
                }
                catch
                {
                    return false;
                }
                //Ab jetzt müssen alle einzelnen Felder verändert werden!
                if (rr_written != null && rr_undo != null)
                {
                    InjektionDefBO localitem = db.Table<InjektionDefBO>().Where(x => x.GlobalID == rr_written.GlobalID).FirstOrDefault();
                    if (localitem != null)
                    {
                        // Merging the undo copy and then calling DecreaseVersion restores the
                        // earlier field values and version. Unlike OnProcessObject, this path
                        // saves the header with Update rather than delete and insert.
                        localitem.Merge(rr_undo);
                        localitem.DecreaseVersion();
                        db.Update(localitem);

                        //Bzgl. der LookUp-Tabellen muss hier nichts mehr beachtet werden.

                        //Time und Custom löschen
                        List<InjektionTimeEntryDefBO> timeEntries = EDKMApplicationSource.Application.DB.Table<InjektionTimeEntryDefBO>().Where(x => x.InjektionGuid == localitem.GlobalID).ToList();
                        // Every current time row of the header is removed before the rows from the
                        // undo copy are written, so no rows from the undone write remain.
                        foreach (InjektionTimeEntryDefBO _delete in timeEntries)
                        {
                            db.Delete(_delete);
                        }
                        List<InjektionCustomEntryDefBO> customEntries = EDKMApplicationSource.Application.DB.Table<InjektionCustomEntryDefBO>().Where(x => x.InjektionGuid == localitem.GlobalID).ToList();
                        foreach (InjektionCustomEntryDefBO _delete in customEntries)
                        {
                            db.Delete(_delete);
                        }

                        //Jetzt neue Einträge machen
                        WriteTimeEntries(db, rr_undo, login, password);
                        // The lists returned by both writes are discarded because undo reports
                        // only success or failure, not a business object.
                        WriteCustomEntries(db, rr_undo, login, password);
                    }
                    else
                    {
                        return false;
                    }

                }
                else //Deserialisierung der Inhalte war nicht möglich.
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            // The create-undo path and the merge-undo path both reach this line only after all
            // their deletes and writes have run.
            return true;
        }
    }
}
