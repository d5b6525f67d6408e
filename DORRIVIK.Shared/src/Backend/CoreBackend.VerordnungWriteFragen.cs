/*
 * Keeps local SQLite rows for medication orders (Verordnung) and questions (Fragen) per resident
 * and mirrors each write to the server through the web queue. The write methods take the shared
 * DBLock and either merge into the existing row or insert a new one. After releasing the lock they
 * enqueue a POST with the new state and a JSON history of the previous state, then a list GET that
 * receives the POST's queue item ID. Rows created locally get negative IDs below the smallest
 * existing ID, so they stay apart from positive IDs. Read methods answer from the local database
 * at once, and the question list may also queue a background refresh. Linked care reports
 * (Pflegebericht) are found by reference GUID and, in most queries, by reference type.
 */
namespace DORRIVIK.Shared.Backend
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Zendanix.Belmerel.Shared;
    using Zendanix.Belmerel.Shared.REST;
    using DORRIVIK.Shared.WebQueue;
    using Newtonsoft.Json;
    using SQLite;
    using DORRIVIK.Shared.Backend.RR.V1_Level1;
    using Newtonsoft.Json.Linq;
    using System.Net.Http;

    /// <summary>
    /// EDKM backend.
    /// </summary>
    public partial class CoreBackend : EDKMBackendBase
    {
        #region Verordnung
        /// <summary>,
        /// Writes Verord to .
        /// </summary>
        /// <returns>The Verord.</returns>
        /// <param name="account">Account.</param>
        /// <param name="mandant">Mandant.</param>
        /// <param name="itemtowrite">Itemtowrite.</param>
        public async Task<ServiceResponse<VerordnungBO>> WriteVerordnung(AccountBO account, MandantBO mandant, VerordnungBO itemtowrite, Guid? serialgroupid = null)
        {
            // The result is built only from the local rows written below; it does not wait for the
            // server, because the POST and the list GET are only queued. All database work runs
            // under DBLock, and the queue items are built after the lock is released.
            PrepareBackendCall();

            VerordnungDefBO verord_def;
            VerordnungBO prevversion = null;
            List<VerordnungTimeEntryDefBO> plansched = new List<VerordnungTimeEntryDefBO>();
            List<VerordnungCustomEntryDefBO> plancustom = new List<VerordnungCustomEntryDefBO>();
            PflegeberichtDefBO newpb_def = null;
            DateTimeOffset? maxvaltimestamp;

            lock (EDKMApplicationSource.Application.DBLock)
            {
                var conn = EDKMApplicationSource.Application.DB;
                // The newest validity timestamp of this resident's orders is read before the
                // write. It later decides the list GET: with a timestamp the filter is empty, and
                // without one (null) a full date-window fetch is requested.
                maxvaltimestamp = GetMaxValidityTimestamp(conn, typeof(VerordnungDefBO), $"BewohnerID={itemtowrite.BewohnerID}");

                verord_def = conn.Table<VerordnungDefBO>().Where(x => x.GlobalID == itemtowrite.GlobalID).FirstOrDefault();

                if (verord_def != null)
                {
                    // The previous version, with its plan entries and first linked care report, is
                    // captured before Merge changes verord_def in place. It becomes the history
                    // JSON of the POST, so it must be taken first.
                    List<VerordnungTimeEntryDefBO> prevsched = conn.Table<VerordnungTimeEntryDefBO>().Where(x => x.VerordnungGuid == verord_def.GlobalID).ToList();
                    List<VerordnungCustomEntryDefBO> prevcust = conn.Table<VerordnungCustomEntryDefBO>().Where(x => x.VerordnungGuid == verord_def.GlobalID).ToList();
                    PflegeberichtDefBO prevpb = conn.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == verord_def.GlobalID).ToList().FirstOrDefault();
                    prevversion = new VerordnungBO(verord_def.Copy(), prevsched, prevcust, prevpb);

                    verord_def.Merge(itemtowrite.BO);
                    // The version is raised before Update, so the stored row carries the new
                    // version number.
                    verord_def.IncreaseVersion();
                    conn.Update(verord_def);
                    // The caller's business object receives the stored row's ID, so it matches the
                    // local row after the merge.
                    itemtowrite.BO.ID = verord_def.ID;
                }
                else
                {
                    // New orders get an ID one below the current minimum, clamped to at most -1.
                    // With a minimum of -7 the ID is -8. With a minimum of 15 it would be 14, so
                    // it becomes -1. With an empty table minid stays 0 and also becomes -1.
                    var minid = 0;
                    // nur dann minimum auswerten, wenn überhaupt ein Eintrag in der Tabelle ist, 
                    // ansonsten exception
                    if (conn.Table<VerordnungDefBO>().ToList().FirstOrDefault() != null)
                    {
                        minid = conn.Table<VerordnungDefBO>().Min(x => x.ID) - 1;
                    }
                    if (minid >= 0)
                        minid = -1;

                    verord_def = itemtowrite.BO.Clone();
                    // Whatever ID the incoming object carried, the inserted row gets the negative
                    // ID.
                    verord_def.ID = minid;
                    conn.Insert(verord_def);
                }

                // delete and recreate plan entrys
                foreach (var del in conn.Table<VerordnungTimeEntryDefBO>().Where(x => x.VerordnungGuid == verord_def.GlobalID))
                {
                    conn.Delete(del);
                }
                foreach (var del in conn.Table<VerordnungCustomEntryDefBO>().Where(x => x.VerordnungGuid == verord_def.GlobalID))
                {
                    conn.Delete(del);
                }

                // The stored time and custom entries of this order were all removed above,
                // whatever the planning type. Only the type named in PlanDescriptor is recreated,
                // so a switch from Tabelle to Custom leaves no rows of the old kind, and any other
                // type leaves the order without plan entries.
                if (itemtowrite.PlanDescriptor.PlaningType == DORRIVIK.Shared.PlaningTypeEnum.Tabelle)
                {
                    // The same negative-ID rule applies, and minid then counts down for each new
                    // entry. With a table minimum of -3, minid starts at -4, so entries with IDs
                    // 0, 12 and -9 are stored as -4, 12 and -5.
                    var minid = 0;
                    if (conn.Table<VerordnungTimeEntryDefBO>().ToList().FirstOrDefault() != null)
                    {
                        minid = conn.Table<VerordnungTimeEntryDefBO>().Min(x => x.ID) - 1;
                    }
                    if (minid >= 0)
                        minid = -1;

                    // Lines with a quantity of exactly zero are dropped; they are neither stored
                    // nor returned.
                    foreach (var planitem in itemtowrite.PlanDescriptor.ZeitTabelle.Where(x => x.Menge != 0.0m))
                    {
                        var planentry = new VerordnungTimeEntryDefBO();
                        planentry.GlobalID = planitem.GlobalID;
                        // Only a positive incoming ID is kept. Zero and negative IDs are replaced,
                        // so local IDs come from the current table minimum and not from the
                        // caller.
                        if (planitem.ID <= 0)
                        {
                            planentry.ID = minid--;
                        }
                        else
                        {
                            planentry.ID = planitem.ID;
                        }
                        planentry.VerordnungGuid = verord_def.GlobalID;

                        planentry.SchichtID = planitem.SchichtID;
                        planentry.Von = planitem.Von;
                        planentry.Bis = planitem.Bis;
                        planentry.Menge = planitem.Menge;
                        planentry.ZeitPunkt = planitem.Zeitpunkt;

                        // Each stored entry is also collected for the returned order, so the
                        // caller sees the IDs that were actually written.
                        conn.Insert(planentry);
                        plansched.Add(planentry);
                    }

                }

                // Custom entries follow the same ID and zero-quantity rules as the time table.
                // They have no time point.
                if (itemtowrite.PlanDescriptor.PlaningType == DORRIVIK.Shared.PlaningTypeEnum.Custom)
                {
                    var minid = 0;
                    if (conn.Table<VerordnungCustomEntryDefBO>().ToList().FirstOrDefault() != null)
                    {
                        minid = conn.Table<VerordnungCustomEntryDefBO>().Min(x => x.ID) - 1;
                    }
                    if (minid >= 0)
                        minid = -1;

                    foreach (var planitem in itemtowrite.PlanDescriptor.CustomTabelle.Where(x => x.Menge != 0.0m))
                    {
                        var planentry = new VerordnungCustomEntryDefBO();
                        planentry.GlobalID = planitem.GlobalID;
                        if (planitem.ID <= 0)
                        {
                            planentry.ID = minid--;
                        }
                        else
                        {
                            planentry.ID = planitem.ID;
                        }
                        planentry.VerordnungGuid = verord_def.GlobalID;

                        planentry.SchichtID = planitem.SchichtID;
                        planentry.Von = planitem.Von;
                        planentry.Bis = planitem.Bis;
                        planentry.Menge = planitem.Menge;

                        conn.Insert(planentry);
                        plancustom.Add(planentry);
                    }

                }

                // After the linked care report is brought in line, the stored report is read back.
                // Only one whose reference type is Verordnung counts, and the first match goes
                // into the result.
                this.UpdateLinkedPB(conn, itemtowrite, ReferenceFromEnum.Verordnung);
                string reftyp = ReferenceFromEnum.Verordnung.GetStringValue();
                newpb_def = conn.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == verord_def.GlobalID && x.ReferenceFrom == reftyp).ToList().FirstOrDefault();
                                
            }


            var method = HttpMethod.Post;
            // The POST body is built from the caller's object, not from the merged row. A care
            // report is attached only when the caller supplied one.
            var postobj = RRFactory.GetVerordnungRR(itemtowrite);
            if (itemtowrite.Pflegebericht != null)
            {
                postobj.Pflegebericht = RRFactory.GetPflegeberichtRR(itemtowrite.Pflegebericht);
            }

            // A new order sends the NewContentCreated marker as history. An update sends the JSON
            // of the captured previous version, including its care report.
            string history = WebQueueProcessor.NewContentCreated;
            if (prevversion != null)
            {
                var prev = RRFactory.GetVerordnungRR(prevversion);
                if (prevversion.Pflegebericht != null)
                {
                    prev.Pflegebericht = RRFactory.GetPflegeberichtRR(prevversion.Pflegebericht);
                }
                history = prev.SerializeToJson();
            }


            var filter = "";
            // Each path segment taken from account and mandant data is URL-encoded before it is
            // placed in the path.
            var resource = $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/Verordnungs";
            var language = EDKMApplicationSource.Application.SprachCode;
            var body = postobj.SerializeToJson();

            // The POST's queue item ID is kept for the list GET below. serialgroupid and the
            // order's GlobalID are passed through to the queue item.
            var queueitemid = WebQueueProcessor.Current.EnqueueItem(method, resource, filter,
                1,
                EDKMApplicationSource.Application.CurrentUser.BO.Login,
                EDKMApplicationSource.Application.CurrentUser.BO.Password,
                null,
                1,
                language,
                OperationTypeEnum.VerordnungUpdate,
                typeof(VerordnungRR),
                false,
                null,
                body,
                history,
                null,
                postobj.GlobalID,
                serialgroupid,
                false);


            // The refresh targets only this resident's orders, so the resident ID becomes part of
            // the path.
            resource = $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/Bewohners/{itemtowrite.BewohnerID.ToString().EncodeURLString()}/Verordnungs";
            if (maxvaltimestamp != null)
            {
                filter = "";
            }
            else
            {
                // With MOB_DaysGeneralPast set to 30, DateFrom is midnight UTC 30 days before
                // today's UTC date. It is written in the round-trip "O" format.
                filter = $"OnlyActive=true&DateFrom={(DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * (EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast))):O}";
            }

            // The list GET is handed the validity timestamp and the POST's queue item ID.
            WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get, resource, filter,
                1,
                EDKMApplicationSource.Application.CurrentUser.BO.Login,
                EDKMApplicationSource.Application.CurrentUser.BO.Password,
                maxvaltimestamp,
                1,
                language,
                OperationTypeEnum.VerordnungList,
                typeof(VerordnungRR),
                true,
                null,
                null,
                null,
                queueitemid,
                null,
                null,
                true);

            // The returned order holds the local row, the plan entries written here and the care
            // report read back under the lock.
            return new ServiceResponse<VerordnungBO>(new VerordnungBO(verord_def, plansched, plancustom, newpb_def));
        }


        /// <summary>
        /// Removes Verord to .
        /// </summary>
        /// <returns>The Verord.</returns>
        /// <param name="account">Account.</param>
        /// <param name="mandant">Mandant.</param>
        /// <param name="globalid">Globalid.</param>
        public async Task<ServiceResponse<bool>> RemoveVerordnung(AccountBO account, MandantBO mandant, Guid globalid)
        {

            // Every removal step runs in one transaction under DBLock, so the entries, the reports
            // and the order are deleted together. No web-queue item is created here.
            PrepareBackendCall();

            // Local rows are deleted only in the OccasionallyConnected and Offline modes. In every
            // mode the method returns true, also when the order does not exist; only a failed
            // local delete answers an error.
            if ((EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected) ||
                (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.Offline))
            {
                lock (EDKMApplicationSource.Application.DBLock)
                {
                    var conn = EDKMApplicationSource.Application.DB;
                    try
                    {
                        conn.BeginTransaction();
                        VerordnungDefBO verord_def = conn.Table<VerordnungDefBO>().Where(x => x.GlobalID == globalid).FirstOrDefault();

                        if (verord_def != null)
                        {
                            // Child rows go first: time entries, then custom entries, then linked
                            // care reports, and the order row last.
                            foreach (var toremove in conn.Table<VerordnungTimeEntryDefBO>().Where(x => x.VerordnungGuid == verord_def.GlobalID))
                            {
                                conn.Delete(toremove);
                            }
                            foreach (var toremove in conn.Table<VerordnungCustomEntryDefBO>().Where(x => x.VerordnungGuid == verord_def.GlobalID))
                            {
                                conn.Delete(toremove);
                            }

                            var reftyp = ReferenceFromEnum.Verordnung.GetStringValue();
                            // Every care report with this GUID and the Verordnung reference type
                            // is deleted, not only the first one.
                            var del_pbs = conn.Table<PflegeberichtDefBO>().Where(x => (x.ReferenceGuid == globalid) && (x.ReferenceFrom == reftyp)).ToList();
                            foreach (var del_pb in del_pbs)
                            {
                                conn.Delete(del_pb);
                            }

                            conn.Delete(verord_def);
                        }

                    }
                    catch
                    {
                        // After a rollback IsInTransaction is false, so the finally block commits
                        // only when no exception occurred. The failure is answered with an error.
                        conn.Rollback();
                        return new ServiceResponse<bool>(ServiceErrorCodeEnum.GeneralError);
                    }
                    finally
                    {
                        if (conn.IsInTransaction)
                        {
                            conn.Commit();
                        }
                    }
                }
            }

            // An unknown GUID, or a mode without local deletion, still answers true.
            return new ServiceResponse<bool>(true);

        }


        #endregion

        #region Fragen
        /// <summary>,
        /// Gets the fragen list.
        /// </summary>
        /// <returns>The fragen list.</returns>
        /// <param name="account">Account.</param>
        /// <param name="mandant">Mandant.</param>
        /// <param name="bewohnerid">Bewohnerid.</param>
        /// <param name="onlyactive">If set to <c>true</c> onlyactive.</param>
        public async Task<ServiceResponse<List<FragenBO>>> GetFragenList(AccountBO account, MandantBO mandant, int bewohnerid, bool onlyactive)
        {

            // Local rows are read first and returned as they are. In OccasionallyConnected mode a
            // server refresh is also queued, and its data is not part of this result.
            PrepareBackendCall();

            DateTimeOffset? wqqueryfrom = null;

            List<FragenBO> resdata = new List<FragenBO>();
            // The window keeps the current local time of day. With MOB_DaysFragenPast set to 14 it
            // starts exactly 14 days before now, while the server filter below starts at midnight
            // UTC.
            var datefrom = DateTimeOffset.Now - new TimeSpan(EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysFragenPast, 0, 0, 0);

            lock (EDKMApplicationSource.Application.DBLock)
            {
                var conn = EDKMApplicationSource.Application.DB;

                // The filter "1=1" takes the timestamp across all questions, not only this
                // resident's.
                wqqueryfrom = GetMaxValidityTimestamp(conn, typeof(FragenDefBO), "1=1");

                // Rows with a negative ID are the ones WriteFragen inserted locally, and they are
                // listed whatever their question date.
                var dataquery = conn.Table<FragenDefBO>().Where(x => ((x.BewohnerID == bewohnerid) && ((x.FragenDatum >= datefrom) || (x.ID < 0))));


                if (onlyactive)
                    dataquery = dataquery.Where(x => x.IsActive);

                foreach (var data in dataquery.ToList())
                {
                    var reftyp = ReferenceFromEnum.Fragen.GetStringValue();
                    var pbs = conn.Table<PflegeberichtDefBO>().Where(x => (x.ReferenceGuid == data.GlobalID) && (x.ReferenceFrom == reftyp)).ToList();
                    // Each question carries at most one care report, the first one of the Fragen
                    // reference type.
                    resdata.Add(new FragenBO(data, pbs.FirstOrDefault()));
                }
            }

            var reqresult = new ServiceResponse<List<FragenBO>>(resdata);

            // The refresh is only queued in OccasionallyConnected mode. In the other modes only
            // local data is returned.
            if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                var method = HttpMethod.Get;
                var resource = $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/Fragens";
                string filter;
                if (wqqueryfrom != null)
                {
                    filter = "";
                }
                else
                {
                    // With MOB_DaysFragenPast set to 14, DateFrom is midnight UTC 14 days before
                    // today's UTC date.
                    filter = $"OnlyActive=true&DateFrom={(DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * (EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysFragenPast))):O}";
                }


                var language = EDKMApplicationSource.Application.SprachCode;
                var plevel = 1;
                // The last argument is true only when no validity timestamp exists, which is the
                // case where the full date-window filter is sent.
                WebQueueProcessor.Current.EnqueueItem(method, resource, filter,
                    1,
                    EDKMApplicationSource.Application.CurrentUser.BO.Login,
                    EDKMApplicationSource.Application.CurrentUser.BO.Password,
                    wqqueryfrom,
                    plevel,
                    language,
                    OperationTypeEnum.FragenList,
                    typeof(FragenRR),
                    true,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    !wqqueryfrom.HasValue);

            }

            return reqresult;

        }

        /// <summary>,
        /// Gets the fragen list.
        /// </summary>
        /// <returns>The fragen list.</returns>
        /// <param name="account">Account.</param>
        /// <param name="mandant">Mandant.</param>
        /// <param name="haus">Haus.</param>
        /// <param name="station">Station.</param>
        /// <param name="onlyactive">If set to <c>true</c> onlyactive.</param>
        /// <param name="onlynotanswered">If set to <c>true</c> onlynotanswered.</param>
        public async Task<ServiceResponse<List<Tuple<FragenBO, BewohnerBO>>>> GetFragenList(AccountBO account, MandantBO mandant, HausBO haus,
            StationBO station, bool onlyactive, bool onlynotanswered)
        {

            // Each resident's questions come from the single-resident overload. That overload may
            // queue one refresh per resident.
            PrepareBackendCall();

            List<Tuple<FragenBO, BewohnerBO>> resdata = new List<Tuple<FragenBO, BewohnerBO>>();

            // The residents of the house/station from the local store, then one question query per
            // resident through the single-resident overload (its date window and server refresh).
            var res = await this.GetBewohners(account, mandant, haus, station, true);
            if (res.HasError)
            {
                // A failed resident lookup is passed on with its error code and message, and no
                // questions are read.
                return new ServiceResponse<List<Tuple<FragenBO, BewohnerBO>>>(res.ErrorCode, res.ErrorMessage);
            }

            foreach (var bewohner in res.Payload)
            {
                var fragens = await this.GetFragenList(account, mandant, bewohner.ID, onlyactive);
                // With onlynotanswered set, only questions without a completion date
                // (ErledigtDatum) remain. Each one is paired with its resident.
                foreach (var fragen in fragens.Payload.Where(y => !onlynotanswered || y.BO.ErledigtDatum == null))
                {
                    resdata.Add(new Tuple<FragenBO, BewohnerBO>(fragen, bewohner));
                }
            }

            return new ServiceResponse<List<Tuple<FragenBO, BewohnerBO>>>(resdata);

        }


        /// <summary>,
        /// Gets the Fragen.
        /// </summary>
        /// <returns>The Fragen.</returns>
        /// <param name="account">Account.</param>
        /// <param name="mandant">Mandant.</param>
        /// <param name="frgid">Frgid.</param>
        public async Task<ServiceResponse<FragenBO>> GetFragen(AccountBO account, MandantBO mandant, Guid frgid)
        {

            PrepareBackendCall();

            lock (EDKMApplicationSource.Application.DBLock)
            {
                var conn = EDKMApplicationSource.Application.DB;

                // The question is looked up only in the local database. No server request is
                // queued.
                FragenDefBO frg_def = conn.Table<FragenDefBO>().Where(x => x.GlobalID == frgid).FirstOrDefault();

                if (frg_def != null)
                {
                    var reftyp = ReferenceFromEnum.Fragen.GetStringValue();
                    var pbs = conn.Table<PflegeberichtDefBO>().Where(x => (x.ReferenceGuid == frg_def.GlobalID) && (x.ReferenceFrom == reftyp)).ToList();
                    return new ServiceResponse<FragenBO>(new FragenBO(frg_def, pbs.FirstOrDefault()));
                }
            }

            // An unknown GUID answers GeneralError rather than an empty payload.
            return new ServiceResponse<FragenBO>(ServiceErrorCodeEnum.GeneralError);
        }

        /// <summary>,
        /// Creates the fragen.
        /// </summary>
        /// <returns>The fragen.</returns>
        /// <param name="account">Account.</param>
        /// <param name="mandant">Mandant.</param>
        /// <param name="bewohnerid">Bewohnerid.</param>
        public async Task<ServiceResponse<FragenBO>> CreateFragen(AccountBO account, MandantBO mandant, int bewohnerid)
        {

            // The new question exists only in memory. This method writes nothing to the database
            // or the web queue itself, and WriteFragen has to be called to store it.
            PrepareBackendCall();

            // ID 0 and a fresh GlobalID mean no local row matches yet, so WriteFragen takes its
            // insert path and gives the row a negative ID.
            FragenDefBO newitem_def = new FragenDefBO()
            {
                ID = 0,
                GlobalID = Guid.NewGuid(),
                BewohnerID = bewohnerid,
                KontaktDatum = DateTimeOffset.Now,
                FragenMitarbeiterID = EDKMApplicationSource.Application.CurrentUser.BO.ID,
                ErledigtMitarbeiterID = null,
                ErledigtDatum = null,
                IsActive = true,
                CreatedOn = DateTimeOffset.Now,
                CreatedBy = EDKMApplicationSource.Application.CurrentUser.BO.ID,
                ModifiedOn = DateTimeOffset.Now,
                ModifiedBy = EDKMApplicationSource.Application.CurrentUser.BO.ID,
            };
            // The question date starts equal to the contact date, and the care report date below
            // is taken from it.
            newitem_def.FragenDatum = newitem_def.KontaktDatum;

            PflegeberichtBO newpb_bo = null;
            // A missing account setting counts as false, so no care report is created.
            if (EDKMApplicationSource.Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.Fragen).GetValueOrDefault())
            {
                newpb_bo = (await CreatePflegeberichtForEntity(account, mandant, bewohnerid, newitem_def.FragenDatum.Value, newitem_def.GlobalID, ReferenceFromEnum.Fragen)).Payload;
                newpb_bo.BO.IsActive = true;
                // The care report copies the question's audit fields, so both start with the same
                // creation and modification data.
                newpb_bo.BO.CreatedOn = newitem_def.CreatedOn;
                newpb_bo.BO.CreatedBy = newitem_def.CreatedBy;
                newpb_bo.BO.ModifiedOn = newitem_def.ModifiedOn;
                newpb_bo.BO.ModifiedBy = newitem_def.ModifiedBy;

            }

            // Without a care report the question is returned with a null report.
            return new ServiceResponse<FragenBO>(new FragenBO(newitem_def, newpb_bo?.BO));

        }


        /// <summary>,
        /// Writes Fragen to .
        /// </summary>
        /// <returns>The Fragen.</returns>
        /// <param name="account">Account.</param>
        /// <param name="mandant">Mandant.</param>
        /// <param name="itemtowrite">Itemtowrite.</param>
        public async Task<ServiceResponse<FragenBO>> WriteFragen(AccountBO account, MandantBO mandant, FragenBO itemtowrite, Guid? serialgroupid = null)
        {

            // The flow matches WriteVerordnung without plan entries. The care report is written as
            // its own queued write after the question's POST.
            PrepareBackendCall();

            FragenDefBO frg_def;

            FragenBO prevversion = null;
            PflegeberichtDefBO newpb_def = null;
            DateTimeOffset? maxvaltimestamp;


            lock (EDKMApplicationSource.Application.DBLock)
            {
                var conn = EDKMApplicationSource.Application.DB;

                // The validity timestamp covers all questions, with no resident filter.
                maxvaltimestamp = GetMaxValidityTimestamp(conn, typeof(FragenDefBO), "1=1");

                frg_def = conn.Table<FragenDefBO>().Where(x => x.GlobalID == itemtowrite.GlobalID).FirstOrDefault();

                if (frg_def != null)
                {

                    // The previous version is captured before Merge changes frg_def. Its first
                    // care report is matched by GUID only, without a reference-type filter.
                    PflegeberichtDefBO prevpb = conn.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == frg_def.GlobalID).ToList().FirstOrDefault();
                    prevversion = new FragenBO(frg_def.Copy(), prevpb);

                    frg_def.Merge(itemtowrite.BO);
                    frg_def.IncreaseVersion();
                    conn.Update(frg_def);
                    itemtowrite.BO.ID = frg_def.ID;
                }
                else
                {
                    var minid = 0;
                    // nur dann minimum auswerten, wenn überhaupt ein Eintrag in der Tabelle ist, 
                    // ansonsten exception
                    if (conn.Table<FragenDefBO>().ToList().FirstOrDefault() != null)
                    {
                        minid = conn.Table<FragenDefBO>().Min(x => x.ID) - 1;
                    }
                    if (minid >= 0)
                        minid = -1;

                    // A new row gets its ID from the same negative rule as orders: one below the
                    // minimum, clamped to at most -1.
                    frg_def = itemtowrite.BO.Clone();
                    frg_def.ID = minid;
                    // Version information is reset on the new row, unlike a new order, which keeps
                    // its incoming version data.
                    frg_def.ResetVersionInfo();
                    conn.Insert(frg_def);
                }


                // Unlike WriteVerordnung, the care report is not read back here. The result report
                // comes from the WritePflegebericht call below.
                this.UpdateLinkedPB(conn, itemtowrite, ReferenceFromEnum.Fragen);

            }


            var method = HttpMethod.Post;
            var postobj = RRFactory.GetFragenRR(itemtowrite);
            if (itemtowrite.Pflegebericht != null)
            {
                postobj.Pflegebericht = RRFactory.GetPflegeberichtRR(itemtowrite.Pflegebericht);
            }

            // The history is the NewContentCreated marker for a new question, or the JSON of the
            // previous version with its care report.
            string history = WebQueueProcessor.NewContentCreated;
            if (prevversion != null)
            {
                var prev = RRFactory.GetFragenRR(prevversion);
                if (prevversion.Pflegebericht != null)
                {
                    prev.Pflegebericht = RRFactory.GetPflegeberichtRR(prevversion.Pflegebericht);
                }
                history = prev.SerializeToJson();
            }

            var filter = "";


            var resource = $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/Fragens";
            var language = EDKMApplicationSource.Application.SprachCode;
            var body = postobj.SerializeToJson();

            // The returned queue item ID is passed both to the care report write and to the list
            // GET.
            var queueitemid = WebQueueProcessor.Current.EnqueueItem(method, resource, filter,
                1,
                EDKMApplicationSource.Application.CurrentUser.BO.Login,
                EDKMApplicationSource.Application.CurrentUser.BO.Password,
                null,
                1,
                language,
                OperationTypeEnum.FragenUpdate,
                typeof(FragenRR),
                false,
                null,
                body,
                history,
                null,
                postobj.GlobalID,
                serialgroupid,
                false);

            // Runs after the POST is queued, so its queue item ID can be passed on. The
            // care-report write is awaited synchronously through BelmerelTask.Sync.
            if (itemtowrite.Pflegebericht != null)
            {
                var pbres = BelmerelTask.Sync<ServiceResponse<PflegeberichtBO>>(() => { return this.WritePflegebericht(account, mandant, itemtowrite.Pflegebericht, queueitemid, serialgroupid); }, null);
                if ((pbres != null) && (!pbres.HasError))
                {
                    // The result carries a care report only when one was supplied and its write
                    // succeeded; otherwise newpb_def stays null.
                    newpb_def = pbres.Payload.BO;
                }
            }


            resource = $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/Fragens";
            // An empty filter is sent when a validity timestamp exists. Otherwise the
            // MOB_DaysFragenPast window is sent, starting at midnight UTC.
            if (maxvaltimestamp != null)
            {
                filter = "";
            }
            else
            {
                filter = $"OnlyActive=true&DateFrom={(DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * (EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysFragenPast))):O}";
            }

            WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get, resource, filter,
                1,
                EDKMApplicationSource.Application.CurrentUser.BO.Login,
                EDKMApplicationSource.Application.CurrentUser.BO.Password,
                maxvaltimestamp,
                1,
                language,
                OperationTypeEnum.FragenList,
                typeof(FragenRR),
                true,
                null,
                null,
                null,
                queueitemid,
                null,
                null,
                true);

            // The result holds the merged or inserted local row, not the caller's object.
            return new ServiceResponse<FragenBO>(new FragenBO(frg_def, newpb_def));

        }

        #endregion

        #region Schmerzprot

        /// <summary>,
        /// Gets the schmerzprot list.
        /// </summary>
        /// <returns>The schmerzprot list.</returns>
        /// <param name="account">Account.</param>
        /// <param name="mandant">Mandant.</param>
        /// <param name="bewohnerid">Bewohnerid.</param>
        /// <param name="validfrom">Validfrom.</param>
        /// <param name="validto">Validto.</param>
        /// <param name="onlyactive">If set to <c>true</c> onlyactive.</param>
        public async Task<ServiceResponse<List<SchmerzprotBO>>> GetSchmerzprotList(AccountBO account, MandantBO mandant, int bewohnerid,
            DateTimeOffset validfrom, DateTimeOffset validto, bool onlyactive)
        {

            // validfrom and validto are passed after onlyactive, so the call binds to the other
            // overload's parameter order and does not call this method again.
            PrepareBackendCall();

            // Built once: the list with its web-queue refresh is the overload in CoreBackend.SchmerzprotVerfugungVerordnungWunddokuLists.cs.
            return await this.GetSchmerzprotList(account, mandant, bewohnerid, onlyactive, validfrom, validto);
        }


        #endregion


    }
}
