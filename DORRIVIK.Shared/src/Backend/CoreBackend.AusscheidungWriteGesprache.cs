/*
 * Keeps resident records of three kinds (Ausscheidung, Gesprache, ArztBefund) and their linked
 * Pflegebericht entries in the local SQLite database, and queues matching REST calls on
 * WebQueueProcessor. Each direct database access here runs inside
 * DORRIVIKApplicationSource.Application.DBLock, and requests are queued only after the lock is
 * released. The write methods do one of two things with the row found by GlobalID: they merge into
 * it if it exists, or they insert a new row with a negative ID. They then queue a POST that
 * carries the new state and an undo payload, followed by a GET of the resident's list that names
 * the POST as its predecessor. The list methods return local rows at once and, in
 * OccasionallyConnected mode, also queue a GET refresh whose form depends on
 * GetMaxValidityTimestamp. CreateGesprache only builds an unsaved object that WriteGesprache can
 * later store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using DORRIVIK.Shared.WebQueue;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;
using SQLite;
using Level5 = DORRIVIK.Shared.Backend.RR.V1_Level5;

namespace DORRIVIK.Shared.Backend
{
    public partial class CoreBackend : DORRIVIKBackendBase
    {
        /// <summary>
        /// Stores itemtowrite locally, then queues the server update and a list refresh. The
        /// returned response is built from local data only and does not wait for either queued
        /// request; serialgroupid is passed through unchanged to the POST.
        /// </summary>
        public async Task<ServiceResponse<AusscheidungBO>> WriteAusscheidung(AccountBO account, MandantBO mandant, AusscheidungBO itemtowrite, Guid? serialgroupid = null)
        {
            // Holds either the stored row after the merge or the newly inserted row; it is the
            // payload of the returned response.
            AusscheidungDefBO item_def = null;
            PrepareBackendCall();
            // Stays null when no row with this GlobalID exists yet, and that null is what selects
            // the NewContentCreated undo marker later.
            AusscheidungBO? olddata = null;
            PflegeberichtDefBO? pb_data = null;

            // Filled inside the lock and used after it to choose between a modified-since refresh
            // and a date-window refresh.
            DateTimeOffset? maxdate = null;
            lock (DORRIVIKApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = DORRIVIKApplicationSource.Application.DB;

                // Read before this write touches the table, scoped to the resident of the item
                // being written.
                maxdate = GetMaxValidityTimestamp(db, typeof(AusscheidungDefBO), $"BewohnerID={itemtowrite.BewohnerID}");

                // The GlobalID lookup, not the ID, decides between the update path and the insert
                // path.
                item_def = db.Table<AusscheidungDefBO>().Where(x => x.GlobalID == itemtowrite.GlobalID).FirstOrDefault();
                if (item_def != null)
                {
                    PflegeberichtDefBO existing_pb = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == item_def.GlobalID).ToList().FirstOrDefault();
                    // Copies the stored row before Merge changes it, so olddata keeps the
                    // state from before this edit. It is sent later as undocontent.
                    olddata = new AusscheidungBO(item_def.Copy(), existing_pb);

                    // The incoming values are merged onto the stored row, and its version is
                    // raised before db.Update persists it.
                    item_def.Merge(itemtowrite.BO);
                    item_def.IncreaseVersion();

                    db.Update(item_def);

                    // Writes the stored row's ID back into the caller's object, so the request
                    // built from itemtowrite after the lock carries the local ID.
                    itemtowrite.BO.ID = item_def.ID;
                }
                else
                {
                    // Lowest ID from DB minus one (or -1)
                    int nextid = 0;
                    // Loads the table only to learn whether any row exists, so Min runs only on a
                    // non-empty table.
                    AusscheidungDefBO firstentry = db.Table<AusscheidungDefBO>().ToList().FirstOrDefault();
                    if (firstentry != null)
                    {
                        nextid = db.Table<AusscheidungDefBO>().Min(x => x.ID) - 1;
                    }

                    // Positive server IDs must not be reused for local rows, so any result of zero
                    // or above is replaced by -1.
                    if (nextid >= 0)
                    {
                        nextid = -1;
                    }

                    item_def = itemtowrite.BO.Clone();
                    item_def.ID = nextid;
                    // The inserted row gets the negative ID and reset version info. In this branch
                    // itemtowrite.BO.ID is left as the caller set it.
                    item_def.ResetVersionInfo();

                    db.Insert(item_def);
                }

                // Runs for both the update and the insert path. pb_data is read afterwards,
                // filtered by GlobalID and by the Ausscheidung reference type, so the returned
                // object shows the Pflegebericht as stored after this call.
                UpdateLinkedPB(db, itemtowrite, ReferenceFromEnum.Ausscheidung);
                string reftyp = ReferenceFromEnum.Ausscheidung.GetStringValue();
                pb_data = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == item_def.GlobalID && x.ReferenceFrom == reftyp).ToList().FirstOrDefault();
            }

            HttpMethod action = HttpMethod.Post;
            // The request is built from itemtowrite, not from item_def. Its linked Pflegebericht
            // is added only when the caller supplied one.
            AusscheidungRR req = RRFactory.GetAusscheidungRR(itemtowrite);
            if (itemtowrite.Pflegebericht != null)
            {
                req.Pflegebericht = RRFactory.GetPflegeberichtRR(itemtowrite.Pflegebericht);
            }
            // New items send the NewContentCreated marker as undo content. Edited items send the
            // JSON of their pre-edit state, including that state's Pflegebericht.
            string undocontent = WebQueueProcessor.NewContentCreated;
            if (olddata != null)
            {
                AusscheidungRR req2 = RRFactory.GetAusscheidungRR(olddata);
                if (olddata.Pflegebericht != null)
                {
                    req2.Pflegebericht = RRFactory.GetPflegeberichtRR(olddata.Pflegebericht);
                }
                undocontent = RESTUtil.SerializeToJson(req2);
            }

            string url = string.Empty;
            string urlparams = string.Empty;

            // The POST goes to the mandant-wide Ausscheidungs collection; DAC and MandID are
            // URL-encoded.
            url = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/Ausscheidungs";
            string slang = DORRIVIKApplicationSource.Application.SprachCode;
            string requestcontent = RESTUtil.SerializeToJson(req);
            int apilevel = 1;
            int prio = 1;
            // The returned queue item ID is passed as predecessorid to the refresh request below,
            // which ties the GET to this POST.
            int queueitemid = WebQueueProcessor.Current.EnqueueItem(
                action,
                url,
                urlparams,
                apilevel,

                DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
                DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                modifiedsince: null,
                priority: prio,
                slang,
                operationtype: OperationTypeEnum.AusscheidungUpdate,
                resulttype: typeof(AusscheidungRR),
                resultislist: false,
                minage: null,
                content: requestcontent,
                undocontent,
                predecessorid: null,
                contentglobalid: req.GlobalID,
                serialgroupid,
                mustbedone: false
            );

            // The refresh targets the resident's own list, which differs from the POST URL.
            url = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/Bewohners/{RESTUtil.EncodeURLString(itemtowrite.BewohnerID.ToString())}/Ausscheidungs";
            // With a known timestamp, the GET sends no query parameters and relies on
            // modifiedsince. Without one, it asks for active items from midnight UTC
            // MOB_DaysGeneralPast days ago. For a setting of 30, DateFrom is today's UTC date
            // minus 30 days, written in the round-trip "O" format.
            if (maxdate != null)
            {
                urlparams = string.Empty;
            }
            else
            {
                urlparams = $"OnlyActive=true&DateFrom={DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast):O}";
            }

            // predecessorid ties this GET to the POST queued above. It is marked mustbedone, while
            // the POST is not.
            WebQueueProcessor.Current.EnqueueItem(
                HttpMethod.Get,
                url,
                urlparams,
                apilevel,

                DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
                DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                modifiedsince: maxdate,
                priority: prio,
                slang,
                operationtype: OperationTypeEnum.AusscheidungList,
                resulttype: typeof(AusscheidungRR),
                resultislist: true,
                minage: null,
                content: null,
                contentforundo: null,
                predecessorid: queueitemid,
                contentglobalid: null,
                serialgroupid: null,
                mustbedone: true);
            // The response pairs the stored row with the Pflegebericht read at the end of the
            // locked block.
            return new ServiceResponse<AusscheidungBO>(new AusscheidungBO(item_def, pb_data));
        }

        /// <summary>
        /// Returns local Gesprache rows for one resident at once. Any server refresh is only
        /// queued, and its results are not part of this response.
        /// </summary>
        public async Task<ServiceResponse<List<GespracheBO>>> GetGespracheList(AccountBO account, MandantBO mandant, int bewohnerid, bool onlyactive)
        {
            PrepareBackendCall();

            DateTimeOffset? maxdate = null;
            List<GespracheBO> retval = new List<GespracheBO>();
            // The local window counts back from the current moment, while the server DateFrom
            // below counts back from UTC midnight. For 30 days the two cutoffs differ by the time
            // of day.
            var datefrom = DateTimeOffset.Now - new TimeSpan(DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast, 0, 0, 0);
            lock (DORRIVIKApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = DORRIVIKApplicationSource.Application.DB;

                maxdate = GetMaxValidityTimestamp(db, typeof(GespracheDefBO), $"BewohnerID={bewohnerid}");

                // Rows with a negative ID are the ones inserted locally by the write methods, and
                // they stay in the list however old their GespracheDatum is.
                TableQuery<GespracheDefBO> itemquery = db.Table<GespracheDefBO>().Where(x => x.BewohnerID == bewohnerid && (x.GespracheDatum >= datefrom || x.ID < 0));
                // The onlyactive flag affects only this local query. The server request sends
                // OnlyActive=true whenever there is no timestamp, whatever the flag's value.
                if (onlyactive)
                {
                    itemquery = itemquery.Where(x => x.IsActive == true);
                }
                foreach (var item in itemquery.ToList())
                {
                    string reftyp = ReferenceFromEnum.Gesprache.GetStringValue();
                    // Only the first Pflegebericht that matches both GlobalID and reference type
                    // is attached to each item.
                    var pbs = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == item.GlobalID && x.ReferenceFrom == reftyp).ToList();
                    retval.Add(new GespracheBO(item, pbs.FirstOrDefault()));
                }
            }

            ServiceResponse<List<GespracheBO>> sr = new ServiceResponse<List<GespracheBO>>(retval);

            // Queue BE Request to update data
            if (DORRIVIKApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                // Accounts that support API version 5 or higher get the Level5 response type and API
                // level 5. All others use the older types and level 1.
                if (DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V5)
                {
                    string url = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/Bewohners/{RESTUtil.EncodeURLString(bewohnerid.ToString())}/Gespraches";
                    string urlparams = string.Empty;
                    if (maxdate != null)
                    {
                        urlparams = string.Empty;
                    }
                    else
                    {
                        // Same date window as the write methods: UTC midnight minus
                        // MOB_DaysGeneralPast days, sent only when maxdate is null.
                        urlparams = $"OnlyActive=true&DateFrom={DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast):O}";
                    }

                    string slang = DORRIVIKApplicationSource.Application.SprachCode;
                    int apilevel = 5;
                    // The refresh is marked mustbedone only when GetMaxValidityTimestamp returned
                    // null.
                    WebQueueProcessor.Current.EnqueueItem(
                        HttpMethod.Get,
                        url,
                        urlparams,
                        apilevel,

                        DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
                        DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                        modifiedsince: maxdate,
                        priority: 1,
                        slang,
                        operationtype: OperationTypeEnum.GespracheList,
                        resulttype: typeof(Level5.GespracheRR),
                        resultislist: true,
                        minage: null,
                        content: null,
                        contentforundo: null,
                        predecessorid: null,
                        contentglobalid: null,
                        serialgroupid: null,
                        mustbedone: maxdate == null);
                }
                else
                {
                    // Same request as the branch above, but with the level-1 result type
                    // GespracheRR and API level 1.
                    string url = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/Bewohners/{RESTUtil.EncodeURLString(bewohnerid.ToString())}/Gespraches";
                    string urlparams = string.Empty;
                    if (maxdate != null)
                    {
                        urlparams = string.Empty;
                    }
                    else
                    {
                        urlparams = $"OnlyActive=true&DateFrom={DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast):O}";
                    }

                    string slang = DORRIVIKApplicationSource.Application.SprachCode;
                    int apilevel = 1;
                    WebQueueProcessor.Current.EnqueueItem(
                        HttpMethod.Get,
                        url,
                        urlparams,
                        apilevel,

                        DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
                        DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                        modifiedsince: maxdate,
                        priority: 1,
                        slang,
                        operationtype: OperationTypeEnum.GespracheList,
                        resulttype: typeof(GespracheRR),
                        resultislist: true,
                        minage: null,
                        content: null,
                        contentforundo: null,
                        predecessorid: null,
                        contentglobalid: null,
                        serialgroupid: null,
                        mustbedone: maxdate == null);
                }
            }
            return sr;
        }
        /// <summary>
        /// Looks up one Gesprache by GlobalID, in the local database only, and attaches its first
        /// matching Pflegebericht. It queues no request and returns GeneralError when no row has
        /// that GlobalID.
        /// </summary>
        public async Task<ServiceResponse<GespracheBO>> GetGesprache(AccountBO account, MandantBO mandant, Guid gsprid)
        {
            PrepareBackendCall();

            lock (DORRIVIKApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = DORRIVIKApplicationSource.Application.DB;

                var item_def = db.Table<GespracheDefBO>().Where(x => x.GlobalID == gsprid).FirstOrDefault();
                if (item_def != null)
                {
                    string reftyp = ReferenceFromEnum.Gesprache.GetStringValue();
                    var pbs = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == item_def.GlobalID && x.ReferenceFrom == reftyp).ToList();
                    return new ServiceResponse<GespracheBO>(new GespracheBO(item_def, pbs.FirstOrDefault()));
                }
            }

            return new ServiceResponse<GespracheBO>(ServiceErrorCodeEnum.GeneralError);
        }

        /// <summary>
        /// Builds a new Gesprache in memory with ID 0 and a fresh GlobalID; this method writes no
        /// row for it. Passing it to WriteGesprache later finds no row with that GlobalID, so the
        /// insert path stores it with a negative ID.
        /// </summary>
        public async Task<ServiceResponse<GespracheBO>> CreateGesprache(AccountBO account, MandantBO mandant, int bewohnerid)
        {
            PrepareBackendCall();

            GespracheDefBO result = new GespracheDefBO();
            result.ID = 0;
            result.GlobalID = Guid.NewGuid();
            result.BewohnerID = bewohnerid;
            result.GespracheDatum = DateTimeOffset.Now;
            result.IsActive = true;
            result.CreatedOn = DateTimeOffset.Now;
            result.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.BO.ID;
            result.ModifiedOn = DateTimeOffset.Now;
            result.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.BO.ID;
            PflegeberichtBO? pbresult = null;
            // A Pflegebericht is created only when the account setting for Gesprache entries is
            // true. It uses the Gesprache date and GlobalID as its reference and takes its active
            // flag and audit fields from result.
            if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.Gesprache) == true)
            {
                pbresult = (await CreatePflegeberichtForEntity(account, mandant, bewohnerid, result.GespracheDatum, result.GlobalID, ReferenceFromEnum.Gesprache)).Payload;
                pbresult.BO.IsActive = true;
                pbresult.BO.CreatedOn = result.CreatedOn;
                pbresult.BO.CreatedBy = result.CreatedBy;
                pbresult.BO.ModifiedOn = result.ModifiedOn;
                pbresult.BO.ModifiedBy = result.ModifiedBy;
            }

            // The Pflegebericht part of the result is null when the setting is off.
            return new ServiceResponse<GespracheBO>(new GespracheBO(result, pbresult?.BO));
        }

        /// <summary>
        /// Same flow as WriteAusscheidung, but the request types, the API level and the
        /// pre-edit payload depend on the account's MaxApiVersion.
        /// </summary>
        public async Task<ServiceResponse<GespracheBO>> WriteGesprache(AccountBO account, MandantBO mandant, GespracheBO itemtowrite, Guid? serialgroupid = null)
        {
            // As in WriteAusscheidung, this ends up as the merged or inserted row returned to the
            // caller.
            GespracheDefBO item_def = null;
            PrepareBackendCall();
            GespracheBO? olddata = null;
            PflegeberichtDefBO? pb_data = null;

            DateTimeOffset? maxdate = null;

            lock (DORRIVIKApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = DORRIVIKApplicationSource.Application.DB;

                // Read before the write, scoped to the resident, and used below to pick the
                // refresh form.
                maxdate = GetMaxValidityTimestamp(db, typeof(GespracheDefBO), $"BewohnerID={itemtowrite.BewohnerID}");

                item_def = db.Table<GespracheDefBO>().Where(x => x.GlobalID == itemtowrite.GlobalID).FirstOrDefault();
                // Found rows are merged, version-bumped and updated, and their ID is copied back
                // into itemtowrite. The pre-edit copy is taken before Merge so olddata keeps the
                // state from before this edit.
                if (item_def != null)
                {
                    PflegeberichtDefBO existing_pb = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == item_def.GlobalID).ToList().FirstOrDefault();

                    olddata = new GespracheBO(item_def.Copy(), existing_pb);

                    item_def.Merge(itemtowrite.BO);
                    item_def.IncreaseVersion();

                    db.Update(item_def);

                    itemtowrite.BO.ID = item_def.ID;
                }
                else
                {
                    // Lowest ID from DB minus one (or -1)
                    int nextid = 0;
                    GespracheDefBO firstentry = db.Table<GespracheDefBO>().ToList().FirstOrDefault();
                    if (firstentry != null)
                    {
                        nextid = db.Table<GespracheDefBO>().Min(x => x.ID) - 1;
                    }

                    if (nextid >= 0)
                    {
                        nextid = -1;
                    }

                    item_def = itemtowrite.BO.Clone();
                    item_def.ID = nextid;
                    item_def.ResetVersionInfo();

                    db.Insert(item_def);
                }

                // The Pflegebericht is read again after UpdateLinkedPB, filtered by the Gesprache
                // reference type.
                UpdateLinkedPB(db, itemtowrite, ReferenceFromEnum.Gesprache);
                string reftyp = ReferenceFromEnum.Gesprache.GetStringValue();
                pb_data = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == item_def.GlobalID && x.ReferenceFrom == reftyp).ToList().FirstOrDefault();
            }

            HttpMethod action = HttpMethod.Post;
            // Both branches below assign every one of these, and both queue the same POST-then-GET
            // pair.
            string url, urlparams, slang, requestcontent = null;
            int apilevel, prio;
            // Version 5 or higher uses the Level5 request types and API level 5, and
            // sends null instead of the "NewContentCreated" marker when there is no earlier state.
            if (DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V5)
            {
                Level5.GespracheRR req = Level5.RRFactory.GetGespracheRR(itemtowrite);
                if (itemtowrite.Pflegebericht != null)
                {
                    req.Pflegebericht = Level5.RRFactory.GetPflegeberichtRR(itemtowrite.Pflegebericht);
                }
                string undocontent = null;
                if (olddata != null)
                {
                    Level5.GespracheRR req2 = Level5.RRFactory.GetGespracheRR(olddata);
                    if (olddata.Pflegebericht != null)
                    {
                        req2.Pflegebericht = Level5.RRFactory.GetPflegeberichtRR(olddata.Pflegebericht);
                    }
                    undocontent = RESTUtil.SerializeToJson(req2);
                }

                url = string.Empty;
                urlparams = string.Empty;
                // Same mandant-level POST URL as in the level-1 branch; only the types and the API
                // level differ.
                url = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/Gespraches";
                slang = DORRIVIKApplicationSource.Application.SprachCode;
                requestcontent = RESTUtil.SerializeToJson(req);
                apilevel = 5;
                prio = 1;
                // queueitemid links the list refresh below to this update through predecessorid.
                int queueitemid = WebQueueProcessor.Current.EnqueueItem(
                    action,
                    url,
                    urlparams,
                    apilevel,

                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                    modifiedsince: null,
                    priority: prio,
                    slang,
                    operationtype: OperationTypeEnum.GespracheUpdate,
                    resulttype: typeof(Level5.GespracheRR),
                    resultislist: false,
                    minage: null,
                    content: requestcontent,
                    undocontent,
                    predecessorid: null,
                    contentglobalid: req.GlobalID,
                    serialgroupid,
                    mustbedone: false
                );

                // The refresh URL and its parameters follow the same maxdate rule as the list
                // methods.
                url = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/Bewohners/{RESTUtil.EncodeURLString(itemtowrite.BewohnerID.ToString())}/Gespraches";
                if (maxdate != null)
                {
                    urlparams = string.Empty;
                }
                else
                {
                    urlparams = $"OnlyActive=true&DateFrom={DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast):O}";
                }

                // The GET runs after the POST through predecessorid and uses the same Level5
                // result type.
                WebQueueProcessor.Current.EnqueueItem(
                    HttpMethod.Get,
                    url,
                    urlparams,
                    apilevel,

                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                    modifiedsince: maxdate,
                    priority: prio,
                    slang,
                    operationtype: OperationTypeEnum.GespracheList,
                    resulttype: typeof(Level5.GespracheRR),
                    resultislist: true,
                    minage: null,
                    content: null,
                    contentforundo: null,
                    predecessorid: queueitemid,
                    contentglobalid: null,
                    serialgroupid: null,
                    mustbedone: true);
            }
            else
            {
                // Level-1 path: RRFactory types, API level 1, and the NewContentCreated marker as
                // undo content for new items.
                GespracheRR req = RRFactory.GetGespracheRR(itemtowrite);
                if (itemtowrite.Pflegebericht != null)
                {
                    req.Pflegebericht = RRFactory.GetPflegeberichtRR(itemtowrite.Pflegebericht);
                }
                string undocontent = WebQueueProcessor.NewContentCreated;
                if (olddata != null)
                {
                    GespracheRR req2 = RRFactory.GetGespracheRR(olddata);
                    if (olddata.Pflegebericht != null)
                    {
                        req2.Pflegebericht = RRFactory.GetPflegeberichtRR(olddata.Pflegebericht);
                    }
                    undocontent = RESTUtil.SerializeToJson(req2);
                }

                url = string.Empty;
                urlparams = string.Empty;
                url = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/Gespraches";
                slang = DORRIVIKApplicationSource.Application.SprachCode;
                requestcontent = RESTUtil.SerializeToJson(req);
                apilevel = 1;
                prio = 1;
                // Its returned ID becomes the predecessorid of the refresh queued below.
                int queueitemid = WebQueueProcessor.Current.EnqueueItem(
                    action,
                    url,
                    urlparams,
                    apilevel,

                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                    modifiedsince: null,
                    priority: prio,
                    slang,
                    operationtype: OperationTypeEnum.GespracheUpdate,
                    resulttype: typeof(GespracheRR),
                    resultislist: false,
                    minage: null,
                    content: requestcontent,
                    undocontent,
                    predecessorid: null,
                    contentglobalid: req.GlobalID,
                    serialgroupid,
                    mustbedone: false
                );

                url = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/Bewohners/{RESTUtil.EncodeURLString(itemtowrite.BewohnerID.ToString())}/Gespraches";
                if (maxdate != null)
                {
                    urlparams = string.Empty;
                }
                else
                {
                    urlparams = $"OnlyActive=true&DateFrom={DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast):O}";
                }

                // mustbedone is true here whatever maxdate is, unlike the list methods.
                WebQueueProcessor.Current.EnqueueItem(
                    HttpMethod.Get,
                    url,
                    urlparams,
                    apilevel,

                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                    modifiedsince: maxdate,
                    priority: prio,
                    slang,
                    operationtype: OperationTypeEnum.GespracheList,
                    resulttype: typeof(GespracheRR),
                    resultislist: true,
                    minage: null,
                    content: null,
                    contentforundo: null,
                    predecessorid: queueitemid,
                    contentglobalid: null,
                    serialgroupid: null,
                    mustbedone: true);
            }
            // Returned from local data whichever API branch ran.
            return new ServiceResponse<GespracheBO>(new GespracheBO(item_def, pb_data));
        }

        /// <summary>
        /// Works like GetGespracheList, but has no API-version switch: the refresh always uses
        /// ArztBefundRR and API level 1.
        /// </summary>
        public async Task<ServiceResponse<List<ArztBefundBO>>> GetArztBefundList(AccountBO account, MandantBO mandant, int bewohnerid, bool onlyactive)
        {
            PrepareBackendCall();

            DateTimeOffset? maxdate = null;
            List<ArztBefundBO> retval = new List<ArztBefundBO>();
            // The local cutoff is now minus MOB_DaysGeneralPast days, measured from the current
            // moment.
            var datefrom = DateTimeOffset.Now - new TimeSpan(DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast, 0, 0, 0);
            lock (DORRIVIKApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = DORRIVIKApplicationSource.Application.DB;

                maxdate = GetMaxValidityTimestamp(db, typeof(ArztBefundDefBO), $"BewohnerID={bewohnerid}");

                // Rows with a negative ID are kept whatever their ArztBefundDatum is. The
                // onlyactive filter applies only to this local query.
                TableQuery<ArztBefundDefBO> itemquery = db.Table<ArztBefundDefBO>().Where(x => x.BewohnerID == bewohnerid && (x.ArztBefundDatum >= datefrom || x.ID < 0));
                if (onlyactive)
                {
                    itemquery = itemquery.Where(x => x.IsActive == true);
                }
                foreach (var item in itemquery.ToList())
                {
                    string reftyp = ReferenceFromEnum.ArztBefund.GetStringValue();
                    // Only the first Pflegebericht with the ArztBefund reference type is paired
                    // with each item.
                    var pbs = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == item.GlobalID && x.ReferenceFrom == reftyp).ToList();
                    retval.Add(new ArztBefundBO(item, pbs.FirstOrDefault()));
                }
            }

            ServiceResponse<List<ArztBefundBO>> sr = new ServiceResponse<List<ArztBefundBO>>(retval);

            // Queue BE Request to update data
            if (DORRIVIKApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                string url = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString(mandant.BO.MandID)}/Bewohners/{RESTUtil.EncodeURLString(bewohnerid.ToString())}/ArztBefunds";
                string urlparams = string.Empty;
                // With a timestamp, the refresh uses modifiedsince and no parameters. Without one,
                // it requests active items from UTC midnight MOB_DaysGeneralPast days ago.
                if (maxdate != null)
                {
                    urlparams = string.Empty;
                }
                else
                {
                    urlparams = $"OnlyActive=true&DateFrom={DateTimeOffset.Now.UtcDateTime.Date.AddDays(-1 * DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast):O}";
                }

                string slang = DORRIVIKApplicationSource.Application.SprachCode;
                int apilevel = 1;
                // Queued only in OccasionallyConnected mode, and marked mustbedone only when no
                // timestamp exists.
                WebQueueProcessor.Current.EnqueueItem(
                    HttpMethod.Get,
                    url,
                    urlparams,
                    apilevel,

                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Login,
                    DORRIVIKApplicationSource.Application.CurrentUser.BO.Password,
                    modifiedsince: maxdate,
                    priority: 1,
                    slang,
                    operationtype: OperationTypeEnum.ArztBefundList,
                    resulttype: typeof(ArztBefundRR),
                    resultislist: true,
                    minage: null,
                    content: null,
                    contentforundo: null,
                    predecessorid: null,
                    contentglobalid: null,
                    serialgroupid: null,
                    mustbedone: maxdate == null);
            }
            // The response holds the local rows gathered above and is returned whether or not a
            // refresh was queued.
            return sr;
        }
    }
}
