/*
 * Writes server objects into the local SQLite database and rolls such writes back, with subclasses
 * supplying only TableDefType for the stored row and BOType for the object returned to callers.
 * OnProcessObject looks the row up by GlobalID, then inserts it or replaces it. It stores any
 * referenced Pflegebericht through PflegeberichtHandler and wraps the result in an
 * ActionDoneResult. OnProcessUndo either deletes a newly created row or merges the earlier state
 * back, and applies the same reversal to the Pflegebericht reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SQLite;

using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.WebQueue;
using Zendanix.Belmerel.Shared.REST;
using System.Diagnostics;
using Zendanix.Belmerel.Shared.Extensions;


namespace DORRIVIK.Shared.WebQueue
{
    public abstract class StandardHandlerBase : HandlerBase
    {
        public StandardHandlerBase() : base()
        {

        }

        /// <summary>
        /// Adds one ActionDoneResult to the returned list: CreatedNewDataObject when no row with
        /// rr.GlobalID existed, otherwise UpdatedDataObject.
        /// </summary>
        override protected List<ActionDoneResult> OnProcessObject(ResourceRepresentationBase rr, string login, string password)
        {
            var res = new List<ActionDoneResult>();

            var db = DORRIVIKApplicationSource.Application.DB;

            // The mapping supplies the table name for the raw query and lets the query build rows
            // of TableDefType, which is known only at runtime.
            var tm = db.GetMapping(TableDefType);

            // try retrieve the existing object
            var localitem = db.Query(tm, string.Format("SELECT * FROM \"{0}\" WHERE GlobalID=?", tm.TableName), rr.GlobalID).FirstOrDefault() as EDKMBOBase;

            if (localitem == null)
            {
                // create new
                localitem = Activator.CreateInstance(TableDefType, rr) as EDKMBOBase;

                // A row received for the first time starts with Version and VersionSynced both at
                // 1, so its local and synced versions agree.
                localitem.Version = 1;
                localitem.VersionSynced = 1;

                // The insert uses TableDefType's mapping explicitly, because localitem is typed
                // only as EDKMBOBase.
                db.Insert(localitem, TableDefType);

                // This stays null when the server sent no Pflegebericht or its handler returned no
                // matching result, and null is then still passed to a two-argument constructor.
                PflegeberichtDefBO pflegebericht_bo = null;

                // if server has send reference to pflegebericht, then also save it
                var pbrr = rr.GetReferencePropertyValue<PflegeberichtRR>("Pflegebericht");
                if (pbrr != null)
                {
                    PflegeberichtHandler pbhandler = new PflegeberichtHandler();

                    // The Pflegebericht is processed as an object in its own right. Only the
                    // result whose globalID equals the reference's GlobalID is used, and the BO it
                    // wraps supplies the PflegeberichtDefBO row.
                    var pb_bo = pbhandler.ProcessObject(pbrr, login, password).FirstOrDefault(x => x.globalID == pbrr.GlobalID)?.BO as PflegeberichtBO;

                    if (pb_bo != null)
                    {
                        pflegebericht_bo = pb_bo.BO;
                    }
                }

                object result_bo = null;
                // The constructor is chosen by exact parameter types. A (TableDefType,
                // PflegeberichtDefBO) constructor wins even when pflegebericht_bo is null;
                // otherwise a (TableDefType) constructor is used.
                if (BOType.GetConstructor(new Type[] { TableDefType, typeof(PflegeberichtDefBO) }) != null)
                {
                    result_bo = Activator.CreateInstance(BOType, localitem, pflegebericht_bo);
                }
                else if (BOType.GetConstructor(new Type[] { TableDefType }) != null)
                {
                    result_bo = Activator.CreateInstance(BOType, localitem);
                }
                else
                {
                    // If BOType has neither constructor shape, result_bo stays null and the result
                    // is still added with a null BO; the break happens only under an attached
                    // debugger.
                    if (Debugger.IsAttached)
                        Debugger.Break();
                }

                res.Add(new ActionDoneResult() { globalID = localitem.GlobalID, BO = result_bo, actiontype = ObjectProcessedEnum.CreatedNewDataObject });
            }
            else
            {
                // update existing
                db.Delete(localitem);

                // The merge runs on the removed row, which is then inserted again. Version and
                // VersionSynced are not reset here, so whatever values Merge leaves on the row are
                // written.
                localitem.Merge(rr);

                

                db.Insert(localitem, TableDefType);

                // The Pflegebericht handling and constructor choice match the create branch; only
                // the action type differs.
                PflegeberichtDefBO pflegebericht_bo = null;

                // if server has send reference to pflegebericht, then also save it
                var pbrr = rr.GetReferencePropertyValue<PflegeberichtRR>("Pflegebericht");
                if (pbrr != null)
                {
                    PflegeberichtHandler pbhandler = new PflegeberichtHandler();

                    var pb_bo = pbhandler.ProcessObject(pbrr, login, password).FirstOrDefault(x => x.globalID == pbrr.GlobalID)?.BO as PflegeberichtBO;

                    if (pb_bo != null)
                    {
                        pflegebericht_bo = pb_bo.BO;
                    }
                }
                object result_bo = null;
                if (BOType.GetConstructor(new Type[] { TableDefType, typeof(PflegeberichtDefBO) }) != null)
                {
                    result_bo = Activator.CreateInstance(BOType, localitem, pflegebericht_bo);
                }
                else if (BOType.GetConstructor(new Type[] { TableDefType }) != null)
                {
                    result_bo = Activator.CreateInstance(BOType, localitem);
                }
                else
                {
                    if (Debugger.IsAttached)
                        Debugger.Break();
                }

                res.Add(new ActionDoneResult() { globalID = localitem.GlobalID, BO = result_bo, actiontype = ObjectProcessedEnum.UpdatedDataObject });
            }
            // load missing lookups
            CheckMissingLookUps(localitem, login, password);

            return res;
        }

        /// <summary>
        /// Returns true when the base handled the undo or the local reversal succeeded. Returns
        /// false when deserialization fails, content is null, the row is missing in the restore
        /// case, or the Pflegebericht undo fails.
        /// </summary>
        override protected bool OnProcessUndo(string writtenContent, string undoContent, Type rrtype, string login, string password)
        {
            // first let the base do something, if it can
            if (base.OnProcessUndo(writtenContent, undoContent, rrtype, login, password) == true)
            {
                return true;
            }

            var db = DORRIVIKApplicationSource.Application.DB;

            // The marker NewContentCreated means the write created the object, so the undo deletes
            // the local row instead of restoring earlier content.
            if (undoContent == "NewContentCreated")
            {
                ResourceRepresentationBase rr = null;
                try
                {
                    // Any exception while deserialising into rrtype makes the undo return false.
                    rr = RESTUtil.DeserializeFromJson(writtenContent, rrtype) as ResourceRepresentationBase;
                }
                catch
                {
                    return false;
                }

                if (rr != null)
                {
                    var tm = db.GetMapping(TableDefType);

                    var localitem = db.Query(tm, string.Format("SELECT * FROM \"{0}\" WHERE GlobalID=?", tm.TableName), rr.GlobalID).FirstOrDefault() as EDKMBOBase;

                    // A missing local row is not treated as an error here; the Pflegebericht
                    // reference is still undone.
                    if (localitem != null)
                    {
                        db.Delete(localitem);
                    }

                    var pb_rr = rr.GetReferencePropertyValue<PflegeberichtRR>("Pflegebericht");
                    if (pb_rr != null)
                    {
                        // The reference is serialised and undone with the same marker, so a
                        // Pflegebericht created alongside this object is deleted too, and a
                        // failure there fails the whole undo.
                        var pbwrittencontent = RESTUtil.SerializeToJson(pb_rr);

                        PflegeberichtHandler handler = new PflegeberichtHandler();
                        if (handler.ProcessUndo(pbwrittencontent, "NewContentCreated", typeof(PflegeberichtRR), login, password) == false)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return false;
                }

                return true;

            }
            else if (writtenContent != null && undoContent != null)
            {


                // In this branch undoContent holds the earlier state as JSON, and both it and
                // writtenContent must deserialise into rrtype.
                ResourceRepresentationBase rr_written = null;
                try
                {
                    rr_written = RESTUtil.DeserializeFromJson(writtenContent, rrtype) as ResourceRepresentationBase;
                }
                catch
                {
                    return false;
                }

                ResourceRepresentationBase rr_undo = null;
                try
                {
                    rr_undo = RESTUtil.DeserializeFromJson(undoContent, rrtype) as ResourceRepresentationBase;
                }
                catch
                {
                    return false;
                }

                if (rr_written != null && rr_undo != null)
                {
                    var tm = db.GetMapping(TableDefType);

                    var localitem = db.Query(tm, string.Format("SELECT * FROM \"{0}\" WHERE GlobalID=?", tm.TableName), rr_written.GlobalID).FirstOrDefault() as EDKMBOBase;
                    if (localitem != null)
                    {
                        localitem.Merge(rr_undo as ResourceRepresentationBase);

                        // decrease version
                        localitem.DecreaseVersion();

                        // Update keeps the row in place with the merged values and the lowered
                        // version.
                        db.Update(localitem);



                        // The Pflegebericht is touched only when the undo state has that property,
                        // and which case follows depends on which side holds a reference.
                        if (rr_undo.HasProperty("Pflegebericht"))
                        {
                            PflegeberichtHandler handler = new PflegeberichtHandler();

                            string written_pbcontent = null;
                            var pb_rr_written = rr_written.GetReferencePropertyValue<PflegeberichtRR>("Pflegebericht");
                            if (pb_rr_written != null)
                            {
                                written_pbcontent = RESTUtil.SerializeToJson(pb_rr_written);
                            }

                            string undo_pbcontent = null;
                            var pb_rr_undo = rr_undo.GetReferencePropertyValue<PflegeberichtRR>("Pflegebericht");
                            if (pb_rr_undo != null)
                            {
                                undo_pbcontent = RESTUtil.SerializeToJson(pb_rr_undo);
                            }


                            // Example: if the write referenced Pflegebericht A and the undo state
                            // references none, A is undone with NewContentCreated and deleted; if
                            // the undo state references an earlier A, A is rolled back to that
                            // content.
                            if (string.IsNullOrEmpty(written_pbcontent) == false)
                            {
                                // always call ProcessUndo for pflegeberichte, because they are actually
                                // Elements and therefore subject to versioning
                                if (handler.ProcessUndo(written_pbcontent, string.IsNullOrEmpty(undo_pbcontent) ? "NewContentCreated" : undo_pbcontent,
                                    typeof(PflegeberichtRR), login, password) == false)
                                {
                                    return false;
                                }
                            }
                            else if (string.IsNullOrEmpty(written_pbcontent) && (string.IsNullOrEmpty(undo_pbcontent) == false))
                            {
                                // we had to remove the reference, therefore just process the new object
                                handler.ProcessObject(pb_rr_undo, login, password);
                            }
                        }
                    }
                    else
                    {
                        // With no local row for the written GlobalID there is nothing to restore,
                        // so the undo fails.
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

            return true;
        }
    }
}
