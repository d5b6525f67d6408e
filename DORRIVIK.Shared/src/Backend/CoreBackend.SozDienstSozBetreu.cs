/*
 * Serves two parallel kinds of resident records, SozDienst and SozBetreu, from the local SQLite
 * database and queues matching REST calls for the server through WebQueueProcessor. Every database
 * step runs under the shared DBLock on the single application connection. The web requests are
 * only enqueued and never awaited, so each method returns what the local store holds at that
 * moment. Each record is returned with the first Pflegebericht row whose ReferenceGuid equals its
 * GlobalID. Create builds an unsaved record, and Write stores it, giving new rows a negative local
 * ID, then queues a POST with undo data followed by a list refresh for the resident.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.Backend.RR.V1_Level2;
using DORRIVIK.Shared.WebQueue;
using Zendanix.Belmerel.Shared.REST;
using Zendanix.Belmerel.Shared;
using SQLite;
using System.Linq.Expressions;



namespace DORRIVIK.Shared.Backend
{
    public partial class CoreBackend : EDKMBackendBase
    {

        /// <summary>
        /// Reads a resident's SozDienst records from the local table and, when the app runs
        /// occasionally connected, queues a GET to refresh them from the server. The returned list
        /// is built only from local rows.
        /// </summary>
        public async Task<ServiceResponse<List<SozDienstBO>>> GetSozDienstList(AccountBO account, MandantBO mandant, int bewohnerid, bool onlyactive)
        {
            PrepareBackendCall();
            // Stays null when GetMaxValidityTimestamp finds no value for this resident, and that
            // null later selects the full date-bounded server request instead of an empty
            // parameter string.
            DateTimeOffset? maxvalts = null;
            List<SozDienstBO> result = new List<SozDienstBO>();
            // Local cutoff is now minus MOB_DaysGeneralPast whole days, keeping the current time
            // of day. With 30 days at 14:00, the cutoff is 14:00 thirty days earlier.
            var datefrom = DateTimeOffset.Now - new TimeSpan(EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast, 0, 0, 0);

            // All reads take DBLock so they do not interleave with other code using the same
            // connection under that lock.
            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection conn = EDKMApplicationSource.Application.DB;
                // The filter string restricts the timestamp lookup to this resident's rows.
                maxvalts = GetMaxValidityTimestamp(conn, typeof(SozDienstDefBO), string.Format("BewohnerID={0}", bewohnerid));
                // Rows older than the cutoff are still kept when their ID is negative, which is
                // how WriteSozDienst marks rows it inserts locally, so such rows never drop out of
                // the list because of their date.
                var items_def = conn.Table<SozDienstDefBO>().Where(x => (x.BewohnerID == bewohnerid && 
                                                                            (x.SozDienstDatum >= datefrom || x.ID < 0)));
                // The extra Where is added to the query before ToList, so the active filter runs
                // in the same database query.
                if (onlyactive)
                {
                    items_def = items_def.Where(x => x.IsActive == true);
                }
                foreach (SozDienstDefBO item_def in items_def.ToList())
                {
                    // ReferenceFrom is stored as a string, so the enum is converted with
                    // GetStringValue before it can be compared in the query.
                    var reftyp = ReferenceFromEnum.SozDienst.GetStringValue();
                    // One query per record. If several Pflegebericht rows point at the same
                    // record, only the first returned is attached, and null is passed when there
                    // is none.
                    var pbs = conn.Table<PflegeberichtDefBO>().Where(x => (x.ReferenceGuid == item_def.GlobalID && x.ReferenceFrom == reftyp)).ToList();

                    result.Add(new SozDienstBO(item_def, pbs.FirstOrDefault()));
                }
            }

            ServiceResponse<List<SozDienstBO>> resp = new ServiceResponse<List<SozDienstBO>>(result);

            // A refresh is queued only in OccasionallyConnected mode; in any other mode the method
            // touches nothing beyond the local table.
            if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                string reqpara = string.Empty;
                // With a stored timestamp, the request carries no query parameters and maxvalts
                // goes to the queue instead. Without one, it asks for active entries since a UTC
                // date: with 30 days, a call on the 31st of a month asks for DateFrom at midnight
                // UTC on the 1st, in round-trip ISO format.
                if (maxvalts.HasValue)
                {
                    reqpara = string.Empty;
                }
                else
                {
                    reqpara = string.Format("OnlyActive=true&DateFrom={0:O}", DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast));
                }
                // The last argument is true only when no timestamp exists, which is also when the
                // date-bounded parameters are sent.
                WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get,
                                                       string.Format("/DACs/{0}/Mandants/{1}/Bewohners/{2}/SozDiensts", account.BO.DAC.EncodeURLString(), mandant.BO.MandID.EncodeURLString(), bewohnerid.ToString().EncodeURLString()),
                                                       reqpara,
                                                       1,
                                                       EDKMApplicationSource.Application.CurrentUser.BO.Login,
                                                       EDKMApplicationSource.Application.CurrentUser.BO.Password,
                                                       maxvalts,
                                                       1,
                                                       EDKMApplicationSource.Application.SprachCode,
                                                       OperationTypeEnum.SozDienstList,
                                                       typeof(SozDienstRR),
                                                       true,
                                                       null,
                                                       null,
                                                       null,
                                                       null,
                                                       null,
                                                       null,
                                                       !maxvalts.HasValue);
            }

            return resp;
        }
        /// <summary>
        /// Looks up a single SozDienst by GlobalID in the local table, with no server request. An
        /// unknown GlobalID yields a GeneralError response rather than an exception or a null
        /// payload.
        /// </summary>
        public async Task<ServiceResponse<SozDienstBO>> GetSozDienst(DORRIVIK.Shared.AccountBO account, DORRIVIK.Shared.MandantBO mandant, Guid globalid)
        {
            PrepareBackendCall();
            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection conn = EDKMApplicationSource.Application.DB;
                var item_def = conn.Table<SozDienstDefBO>().Where(x => (x.GlobalID == globalid )).FirstOrDefault();
                if (item_def != null)
                {
                    var reftyp = ReferenceFromEnum.SozDienst.GetStringValue();
                    var pbs = conn.Table<PflegeberichtDefBO>().Where(x => (x.ReferenceGuid == item_def.GlobalID && x.ReferenceFrom == reftyp)).ToList();
                    return new ServiceResponse<SozDienstBO>(new SozDienstBO(item_def, pbs.FirstOrDefault()));
                }
                else
                {
                    return new ServiceResponse<SozDienstBO>(ServiceErrorCodeEnum.GeneralError);
                }
            }
        }

        /// <summary>
        /// Builds a new SozDienst in memory with ID 0, a fresh GlobalID, and the current user and
        /// time in every audit field. No SozDienst row is inserted here; WriteSozDienst is what
        /// stores it.
        /// </summary>
        public async Task<ServiceResponse<SozDienstBO>> CreateSozDienst(AccountBO account, MandantBO mandant, int bewohnerid)
        {
            PrepareBackendCall();
            SozDienstDefBO result = new SozDienstDefBO { ID = 0, GlobalID = Guid.NewGuid(), BewohnerID = bewohnerid, SozDienstDatum = DateTimeOffset.Now, IsActive = true, CreatedOn = DateTimeOffset.Now, CreatedBy = EDKMApplicationSource.Application.CurrentUser.BO.ID, ModifiedOn = DateTimeOffset.Now, ModifiedBy = EDKMApplicationSource.Application.CurrentUser.BO.ID };

            PflegeberichtBO pflegebericht = null;
            // A linked Pflegebericht is created only when the account settings enable it for
            // SozDienst. Otherwise the record is returned with a null report.
            if (EDKMApplicationSource.Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.SozDienst) == true)
            {
                // The report receives the record's date and GlobalID, which is what later lets
                // queries find it through ReferenceGuid.
                pflegebericht = (await CreatePflegeberichtForEntity(account, mandant, bewohnerid, result.SozDienstDatum, result.GlobalID, ReferenceFromEnum.SozDienst)).Payload;
                // Copying the record's audit values makes the report's creation and modification
                // stamps identical to the record's rather than a few moments later.
                pflegebericht.BO.IsActive = true;
                pflegebericht.BO.CreatedOn = result.CreatedOn;
                pflegebericht.BO.CreatedBy = result.CreatedBy;
                pflegebericht.BO.ModifiedOn = result.ModifiedOn;
                pflegebericht.BO.ModifiedBy = result.ModifiedBy;
            }

            return new ServiceResponse<SozDienstBO>(new SozDienstBO(result, pflegebericht?.BO));
        }

        /// <summary>
        /// Saves a SozDienst locally, then queues its upload and a list refresh. Inside the lock it
        /// updates or inserts the row and syncs the linked Pflegebericht. After the lock it builds
        /// the POST body and undo data. The optional serialgroupid is handed to the queue
        /// unchanged.
        /// </summary>
        public async Task<ServiceResponse<SozDienstBO>> WriteSozDienst(AccountBO account, MandantBO mandant, SozDienstBO itemtowrite, Guid? serialgroupid = null)
        {
            PrepareBackendCall();
            SozDienstBO oldversion = null;
            PflegeberichtDefBO pb_def = null;
            DateTimeOffset? maxvalts = null;

            SozDienstDefBO item_def = null;
            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection conn = EDKMApplicationSource.Application.DB;
                // The timestamp is read before the row is changed, so it reflects the state prior
                // to this write.
                maxvalts = GetMaxValidityTimestamp(conn, typeof(SozDienstDefBO), string.Format("BewohnerID={0}", itemtowrite.BewohnerID));
                item_def = conn.Table<SozDienstDefBO>().Where(x => x.GlobalID == itemtowrite.GlobalID).FirstOrDefault();
                if (item_def != null)
                {
                    // This snapshot is taken before merging, so the copy keeps the stored values
                    // for the undo content. This report lookup matches only ReferenceGuid, not
                    // ReferenceFrom.
                    var pb = conn.Table<PflegeberichtDefBO>().Where(x => (x.ReferenceGuid == item_def.GlobalID)).ToList();
                    oldversion = new SozDienstBO(item_def.Copy(), pb.FirstOrDefault());

                    // Merge folds the incoming values into the stored row, and the version step
                    // happens before Update, so it is part of what is saved.
                    item_def.Merge(itemtowrite.BO);
                    item_def.IncreaseVersion();
                    conn.Update(item_def);
                    // Copies the database ID back to the caller's object, so the payload built
                    // later from itemtowrite carries it.
                    itemtowrite.BO.ID = item_def.ID;
                }
                else
                {
                    // New rows get a local ID below every existing one that is never zero or
                    // positive. An empty table gives 0 then -1; a lowest ID of 5 gives 4, forced
                    // to -1; a lowest ID of -3 gives -4.
                    int id = 0;
                    if (conn.Table<SozDienstDefBO>().ToList().FirstOrDefault() != null)
                    {
                        id = conn.Table<SozDienstDefBO>().Min(x => x.ID) - 1;
                    }
                    if (id >= 0)
                    {
                        id = -1;
                    }
                    // ResetVersionInfo runs before Insert, so the stored row starts from initial
                    // version data rather than whatever the incoming object held.
                    item_def = itemtowrite.BO.Clone();
                    item_def.ID = id;
                    item_def.ResetVersionInfo();
                    conn.Insert(item_def);
                }

                // The linked report is updated inside the same lock, and pb_def is read afterward
                // so the response shows the report as stored after that update.
                UpdateLinkedPB<SozDienstDefBO, int>(conn, itemtowrite, ReferenceFromEnum.SozDienst);
                string reftyp = ReferenceFromEnum.SozDienst.GetStringValue();
                pb_def = conn.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == item_def.GlobalID && x.ReferenceFrom == reftyp).ToList().FirstOrDefault();
            }

            var reqmethod = HttpMethod.Post;
            // The POST body comes from itemtowrite, the caller's values, not from the merged row,
            // with its Pflegebericht attached when present.
            var payload = RRFactory.GetSozDienstRR(itemtowrite);
            if (itemtowrite.Pflegebericht != null)
            {
                payload.Pflegebericht = RRFactory.GetPflegeberichtRR(itemtowrite.Pflegebericht);
            }
            // Undo content is the NewContentCreated marker for a new record, or the serialized
            // pre-merge snapshot with its report when an existing row was changed.
            var undocontent = WebQueueProcessor.NewContentCreated;
            if (oldversion != null)
            {
                var payloadorg = RRFactory.GetSozDienstRR(oldversion);
                if (oldversion.Pflegebericht != null)
                {
                    payloadorg.Pflegebericht = RRFactory.GetPflegeberichtRR(oldversion.Pflegebericht);
                }
                undocontent = RESTUtil.SerializeToJson(payloadorg);
            }
            var reqpara = string.Empty;

            var uri = string.Format("/DACs/{0}/Mandants/{1}/SozDiensts", account.BO.DAC.EncodeURLString(), mandant.BO.MandID.EncodeURLString());
            var lang = EDKMApplicationSource.Application.SprachCode;
            var data = RESTUtil.SerializeToJson(payload);
            var apilevel = 1;
            var prio = 1;


            // The POST passes null where the list requests pass maxvalts, plus the record's
            // GlobalID. The returned queue item id is kept for the refresh below.
            int queueitemid = WebQueueProcessor.Current.EnqueueItem(reqmethod,
                                                   uri,
                                                   reqpara,
                                                   apilevel,
                                                   EDKMApplicationSource.Application.CurrentUser.BO.Login,
                                                   EDKMApplicationSource.Application.CurrentUser.BO.Password,
                                                   null,
                                                   prio,
                                                   lang,
                                                   OperationTypeEnum.SozDienstUpdate,
                                                   typeof(SozDienstRR),
                                                   false,
                                                   null,
                                                   data,
                                                   undocontent,
                                                   null,
                                                   payload.GlobalID,
                                                   serialgroupid,
                                                   false);

            // The refresh targets the resident's list resource rather than the collection URI used
            // for the POST.
            var refreshuri = string.Format("/DACs/{0}/Mandants/{1}/Bewohners/{2}/SozDiensts", account.BO.DAC.EncodeURLString(), mandant.BO.MandID.EncodeURLString(), itemtowrite.BewohnerID.ToString().EncodeURLString());

            string refreshreqpara;
            // Same parameter rule as in GetSozDienstList: empty when a timestamp exists, otherwise
            // active entries since the UTC cutoff date.
            if (maxvalts.HasValue)
            {
                refreshreqpara = string.Empty;
            }
            else
            {
                refreshreqpara = string.Format("OnlyActive=true&DateFrom={0:O}", DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast));
            }

            // Unlike GetSozDienstList, this refresh is queued in every connection mode. It
            // receives the POST's queue item id and passes true as its last argument.
            WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get,
                                                   refreshuri,
                                                   refreshreqpara,
                                                   apilevel,
                                                   EDKMApplicationSource.Application.CurrentUser.BO.Login,
                                                   EDKMApplicationSource.Application.CurrentUser.BO.Password,
                                                   maxvalts,
                                                   prio,
                                                   lang,
                                                   OperationTypeEnum.SozDienstList,
                                                   typeof(SozDienstRR),
                                                   true,
                                                   null,
                                                   null,
                                                   null,
                                                   queueitemid,
                                                   null,
                                                   null,
                                                   true);
            // Returns the row and report as read inside the lock. For an update that is the merged
            // row, not the caller's object.
            return new ServiceResponse<SozDienstBO>(new SozDienstBO(item_def, pb_def));
        }

        /// <summary>
        /// Same local-first flow as for SozDienst, on SozBetreuDefBO rows filtered by BewohnerID
        /// and SozBetreuDatum. The queued refresh targets the SozBetreus resource with the
        /// SozBetreuList operation.
        /// </summary>
        public async Task<ServiceResponse<List<SozBetreuBO>>> GetSozBetreuList(AccountBO account, MandantBO mandant, int bewohnerid, bool onlyactive)
        {
            PrepareBackendCall();
            DateTimeOffset? maxvalts = null;
            List<SozBetreuBO> result = new List<SozBetreuBO>();
            // The local cutoff keeps the time of day in local time, while the server request below
            // starts at a UTC midnight. The two windows can therefore begin at different moments
            // depending on the time of day and offset.
            var datefrom = DateTimeOffset.Now - new TimeSpan(EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast, 0, 0, 0);

            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection conn = EDKMApplicationSource.Application.DB;
                maxvalts = GetMaxValidityTimestamp(conn, typeof(SozBetreuDefBO), string.Format("BewohnerID={0}", bewohnerid));
                // Negative IDs bypass the date check here as well, so locally inserted SozBetreu
                // rows stay listed.
                var items_def = conn.Table<SozBetreuDefBO>().Where(x => (x.BewohnerID == bewohnerid && 
                                                                            (x.SozBetreuDatum >= datefrom || x.ID < 0)));
                if (onlyactive)
                {
                    items_def = items_def.Where(x => x.IsActive == true);
                }
                foreach (SozBetreuDefBO item_def in items_def.ToList())
                {
                    var reftyp = ReferenceFromEnum.SozBetreu.GetStringValue();
                    // The SozBetreu reference type keeps reports belonging to other record kinds
                    // out of the match.
                    var pbs = conn.Table<PflegeberichtDefBO>().Where(x => (x.ReferenceGuid == item_def.GlobalID && x.ReferenceFrom == reftyp)).ToList();

                    result.Add(new SozBetreuBO(item_def, pbs.FirstOrDefault()));
                }
            }

            ServiceResponse<List<SozBetreuBO>> resp = new ServiceResponse<List<SozBetreuBO>>(result);

            // Any mode other than OccasionallyConnected skips the refresh and returns only local
            // data.
            if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                string reqpara = string.Empty;
                if (maxvalts.HasValue)
                {
                    reqpara = string.Empty;
                }
                else
                {
                    reqpara = string.Format("OnlyActive=true&DateFrom={0:O}", DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast));
                }
                // Both the timestamp argument and the flag in the last argument follow whether
                // GetMaxValidityTimestamp found a value.
                WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get,
                                                       string.Format("/DACs/{0}/Mandants/{1}/Bewohners/{2}/SozBetreus", account.BO.DAC.EncodeURLString(), mandant.BO.MandID.EncodeURLString(), bewohnerid.ToString().EncodeURLString()),
                                                       reqpara,
                                                       1,
                                                       EDKMApplicationSource.Application.CurrentUser.BO.Login,
                                                       EDKMApplicationSource.Application.CurrentUser.BO.Password,
                                                       maxvalts,
                                                       1,
                                                       EDKMApplicationSource.Application.SprachCode,
                                                       OperationTypeEnum.SozBetreuList,
                                                       typeof(SozBetreuRR),
                                                       true,
                                                       null,
                                                       null,
                                                       null,
                                                       null,
                                                       null,
                                                       null,
                                                       !maxvalts.HasValue);
            }

            return resp;
        }
        /// <summary>
        /// Local-only single lookup by GlobalID. An absent record yields a GeneralError response
        /// instead of a null payload.
        /// </summary>
        public async Task<ServiceResponse<SozBetreuBO>> GetSozBetreu(DORRIVIK.Shared.AccountBO account, DORRIVIK.Shared.MandantBO mandant, Guid globalid)
        {
            PrepareBackendCall();
            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection conn = EDKMApplicationSource.Application.DB;
                var item_def = conn.Table<SozBetreuDefBO>().Where(x => (x.GlobalID == globalid )).FirstOrDefault();
                if (item_def != null)
                {
                    var reftyp = ReferenceFromEnum.SozBetreu.GetStringValue();
                    var pbs = conn.Table<PflegeberichtDefBO>().Where(x => (x.ReferenceGuid == item_def.GlobalID && x.ReferenceFrom == reftyp)).ToList();
                    return new ServiceResponse<SozBetreuBO>(new SozBetreuBO(item_def, pbs.FirstOrDefault()));
                }
                else
                {
                    return new ServiceResponse<SozBetreuBO>(ServiceErrorCodeEnum.GeneralError);
                }
            }
        }

        /// <summary>
        /// Builds an unsaved SozBetreu with SozBetreuDatum and all audit times set to now. No
        /// SozBetreu row is inserted here.
        /// </summary>
        public async Task<ServiceResponse<SozBetreuBO>> CreateSozBetreu(AccountBO account, MandantBO mandant, int bewohnerid)
        {
            PrepareBackendCall();
            SozBetreuDefBO result = new SozBetreuDefBO { ID = 0, GlobalID = Guid.NewGuid(), BewohnerID = bewohnerid, SozBetreuDatum = DateTimeOffset.Now, IsActive = true, CreatedOn = DateTimeOffset.Now, CreatedBy = EDKMApplicationSource.Application.CurrentUser.BO.ID, ModifiedOn = DateTimeOffset.Now, ModifiedBy = EDKMApplicationSource.Application.CurrentUser.BO.ID };

            PflegeberichtBO pflegebericht = null;
            // The report is created only when enabled for SozBetreu. It gets the record's date and
            // GlobalID so it can be found by ReferenceGuid.
            if (EDKMApplicationSource.Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.SozBetreu) == true)
            {
                pflegebericht = (await CreatePflegeberichtForEntity(account, mandant, bewohnerid, result.SozBetreuDatum, result.GlobalID, ReferenceFromEnum.SozBetreu)).Payload;
                // Audit fields follow the record, so both show the same creator and times.
                pflegebericht.BO.IsActive = true;
                pflegebericht.BO.CreatedOn = result.CreatedOn;
                pflegebericht.BO.CreatedBy = result.CreatedBy;
                pflegebericht.BO.ModifiedOn = result.ModifiedOn;
                pflegebericht.BO.ModifiedBy = result.ModifiedBy;
            }

            return new ServiceResponse<SozBetreuBO>(new SozBetreuBO(result, pflegebericht?.BO));
        }

        /// <summary>
        /// Same shape as WriteSozDienst for SozBetreu: update or insert under the lock, then queue
        /// a SozBetreuUpdate POST and a SozBetreuList refresh.
        /// </summary>
        public async Task<ServiceResponse<SozBetreuBO>> WriteSozBetreu(AccountBO account, MandantBO mandant, SozBetreuBO itemtowrite, Guid? serialgroupid = null)
        {
            PrepareBackendCall();
            SozBetreuBO oldversion = null;
            PflegeberichtDefBO pb_def = null;
            DateTimeOffset? maxvalts = null;

            SozBetreuDefBO item_def = null;
            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection conn = EDKMApplicationSource.Application.DB;
                maxvalts = GetMaxValidityTimestamp(conn, typeof(SozBetreuDefBO), string.Format("BewohnerID={0}", itemtowrite.BewohnerID));
                item_def = conn.Table<SozBetreuDefBO>().Where(x => x.GlobalID == itemtowrite.GlobalID).FirstOrDefault();
                if (item_def != null)
                {
                    var pb = conn.Table<PflegeberichtDefBO>().Where(x => (x.ReferenceGuid == item_def.GlobalID)).ToList();
                    // The snapshot is taken before Merge alters item_def, so the undo payload
                    // below holds the stored values.
                    oldversion = new SozBetreuBO(item_def.Copy(), pb.FirstOrDefault());

                    item_def.Merge(itemtowrite.BO);
                    item_def.IncreaseVersion();
                    conn.Update(item_def);
                    itemtowrite.BO.ID = item_def.ID;
                }
                else
                {
                    // Same negative-ID rule: lowest existing ID minus one, and -1 whenever that
                    // result would be zero or above. For example, a lowest ID of 1 gives 0, then
                    // -1.
                    int id = 0;
                    if (conn.Table<SozBetreuDefBO>().ToList().FirstOrDefault() != null)
                    {
                        id = conn.Table<SozBetreuDefBO>().Min(x => x.ID) - 1;
                    }
                    if (id >= 0)
                    {
                        id = -1;
                    }
                    item_def = itemtowrite.BO.Clone();
                    item_def.ID = id;
                    item_def.ResetVersionInfo();
                    conn.Insert(item_def);
                }

                // Runs after either branch has stored the row, so the report update has a
                // SozBetreu row to refer to.
                UpdateLinkedPB<SozBetreuDefBO, int>(conn, itemtowrite, ReferenceFromEnum.SozBetreu);
                string reftyp = ReferenceFromEnum.SozBetreu.GetStringValue();
                pb_def = conn.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == item_def.GlobalID && x.ReferenceFrom == reftyp).ToList().FirstOrDefault();
            }

            var reqmethod = HttpMethod.Post;
            var payload = RRFactory.GetSozBetreuRR(itemtowrite);
            if (itemtowrite.Pflegebericht != null)
            {
                payload.Pflegebericht = RRFactory.GetPflegeberichtRR(itemtowrite.Pflegebericht);
            }
            // undocontent is the marker for a new record, otherwise the old record and its report
            // serialized to JSON.
            var undocontent = WebQueueProcessor.NewContentCreated;
            if (oldversion != null)
            {
                var payloadorg = RRFactory.GetSozBetreuRR(oldversion);
                if (oldversion.Pflegebericht != null)
                {
                    payloadorg.Pflegebericht = RRFactory.GetPflegeberichtRR(oldversion.Pflegebericht);
                }
                undocontent = RESTUtil.SerializeToJson(payloadorg);
            }
            var reqpara = string.Empty;

            var uri = string.Format("/DACs/{0}/Mandants/{1}/SozBetreus", account.BO.DAC.EncodeURLString(), mandant.BO.MandID.EncodeURLString());
            var lang = EDKMApplicationSource.Application.SprachCode;
            var data = RESTUtil.SerializeToJson(payload);
            var apilevel = 1;
            var prio = 1;


            // Enqueued first so its returned id can be handed to the refresh request.
            int queueitemid = WebQueueProcessor.Current.EnqueueItem(reqmethod,
                                                   uri,
                                                   reqpara,
                                                   apilevel,
                                                   EDKMApplicationSource.Application.CurrentUser.BO.Login,
                                                   EDKMApplicationSource.Application.CurrentUser.BO.Password,
                                                   null,
                                                   prio,
                                                   lang,
                                                   OperationTypeEnum.SozBetreuUpdate,
                                                   typeof(SozBetreuRR),
                                                   false,
                                                   null,
                                                   data,
                                                   undocontent,
                                                   null,
                                                   payload.GlobalID,
                                                   serialgroupid,
                                                   false);

            var refreshuri = string.Format("/DACs/{0}/Mandants/{1}/Bewohners/{2}/SozBetreus", account.BO.DAC.EncodeURLString(), mandant.BO.MandID.EncodeURLString(), itemtowrite.BewohnerID.ToString().EncodeURLString());

            string refreshreqpara;
            // Same choice as in GetSozBetreuList: empty when a timestamp exists, otherwise active
            // entries since the UTC cutoff date.
            if (maxvalts.HasValue)
            {
                refreshreqpara = string.Empty;
            }
            else
            {
                refreshreqpara = string.Format("OnlyActive=true&DateFrom={0:O}", DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast));
            }

            // Queued whatever the connection mode, carrying the POST's queue item id and the
            // stored timestamp.
            WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get,
                                                   refreshuri,
                                                   refreshreqpara,
                                                   apilevel,
                                                   EDKMApplicationSource.Application.CurrentUser.BO.Login,
                                                   EDKMApplicationSource.Application.CurrentUser.BO.Password,
                                                   maxvalts,
                                                   prio,
                                                   lang,
                                                   OperationTypeEnum.SozBetreuList,
                                                   typeof(SozBetreuRR),
                                                   true,
                                                   null,
                                                   null,
                                                   null,
                                                   queueitemid,
                                                   null,
                                                   null,
                                                   true);
            // The response uses item_def and pb_def read under the lock, so its ID is the local
            // one, negative for a newly inserted row.
            return new ServiceResponse<SozBetreuBO>(new SozBetreuBO(item_def, pb_def));
        }
    }
}
