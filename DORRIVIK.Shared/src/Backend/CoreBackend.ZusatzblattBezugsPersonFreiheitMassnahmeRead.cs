/*
 * Reads and writes Zusatzblatt, BezugsPerson and FreiheitMassnahme records for a given BewohnerID
 * against the local SQLite cache in EDKMApplicationSource.Application.DB, and puts matching REST
 * requests on WebQueueProcessor so the server side is fetched or updated later. Every database
 * access runs inside DBLock on the one shared connection. List methods answer from the cache at
 * once and, in OccasionallyConnected mode, queue a list GET. Write methods merge or insert locally
 * first, then queue a POST of the new state followed by a list GET that receives the POST's queue
 * item id. GetMaxValidityTimestamp decides the shape of every queued list request.
 */
namespace DORRIVIK.Shared.Backend
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Zendanix.Belmerel.Shared;
    using Zendanix.Belmerel.Shared.REST;
    using DORRIVIK.Shared.WebQueue;
    using static DORRIVIK.Shared.DORRIVIKApplicationSource;
    using Newtonsoft.Json;
    using SQLite;
    using ConfigurationItemRR = DORRIVIK.Shared.Backend.RR.V1_Level1.ConfigurationItemRR;
    using RRFactory = DORRIVIK.Shared.Backend.RR.V1_Level1.RRFactory;

    /// <summary>
    /// Defines the <see cref="CoreBackend" />
    /// </summary>
    public partial class CoreBackend : EDKMBackendBase
    {
        #region ZUSATZBLATT

        /// <summary>
        /// The GetZusatzblattList
        /// </summary>
        /// <param name="account">The account<see cref="AccountBO"/></param>
        /// <param name="mandant">The mandant<see cref="MandantBO"/></param>
        /// <param name="bewohnerid">The bewohnerid<see cref="int"/></param>
        /// <param name="onlyactive">The onlyactive<see cref="bool"/></param>
        /// <returns>The <see cref="Task{ServiceResponse{List{ZusatzblattBO}}}"/></returns>
        public async Task<ServiceResponse<List<ZusatzblattBO>>> GetZusatzblattList(AccountBO account, MandantBO mandant, int bewohnerid, bool onlyactive)
        {
            this.PrepareBackendCall();

            // data queue
            DateTimeOffset? maxvalidity = null;
            List<ZusatzblattBO> zusatzblattlist = new List<ZusatzblattBO>();
            // Local cut-off for the cache query. It uses the current local time including time of
            // day, so with MOB_DaysGeneralPast of 14 it keeps rows created since this exact moment
            // 14 days ago. The server DateFrom further down is built differently.
            DateTimeOffset datefrom = DateTimeOffset.Now - TimeSpan.FromDays(EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast);
            // The validity lookup and the table queries run under the same lock. Other backend
            // calls that take DBLock therefore cannot change the cache between them.
            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = EDKMApplicationSource.Application.DB;
                // The result depends on this BewohnerID filter. A null value makes the queued
                // request a full fetch with query parameters. A non-null value is handed to the
                // queue instead.
                maxvalidity = this.GetMaxValidityTimestamp(db, typeof(ZusatzblattDefBO), $"BewohnerID={bewohnerid}");

                TableQuery<ZusatzblattDefBO> resultsdb = db.Table<ZusatzblattDefBO>()
                    .Where(x => x.BewohnerID == bewohnerid && (x.CreatedOn >= datefrom || x.ID < 0));
                // When onlyactive is false, inactive rows inside the window are returned as well.
                if (onlyactive)
                {
                    resultsdb = resultsdb.Where(x => x.IsActive);
                }

                foreach (ZusatzblattDefBO w in resultsdb.ToList())
                {
                    // The ReferenceFrom string has the same value on every iteration. It restricts
                    // the join to Pflegebericht rows that reference a Zusatzblatt rather than
                    // another entity with the same GlobalID.
                    string reftyp = ReferenceFromEnum.Zusatzblatt.GetStringValue();
                    List<PflegeberichtDefBO> res = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == w.GlobalID && x.ReferenceFrom == reftyp).ToList();
                    // Only the first matching Pflegebericht is attached. With no match, null is
                    // passed and the sheet has no linked report.
                    zusatzblattlist.Add(new ZusatzblattBO(w, res.FirstOrDefault()));
                }
            }

            // serviceresponse
            ServiceResponse<List<ZusatzblattBO>> serviceResponse = new ServiceResponse<List<ZusatzblattBO>>(zusatzblattlist);

            // web queue execution
            if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                // A refresh is queued only in OccasionallyConnected mode. In any other mode the
                // caller gets the cached list alone.
                HttpMethod method = HttpMethod.Get;
                // Each variable path segment is URL-encoded separately. This includes the
                // BewohnerID number after converting it to a string.
                string address = $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/Bewohners/{bewohnerid.ToString().EncodeURLString()}/Zusatzblatts";
                string parameters = string.Empty;
                // When a validity timestamp exists, no query string is sent and maxvalidity
                // travels with the queue item instead.
                if (maxvalidity != null)
                {
                    parameters = string.Empty;
                }
                else
                {
                    // DateFrom is midnight of the current UTC date minus MOB_DaysGeneralPast days,
                    // in round-trip "o" format. For example, with 30 days it is 00:00 UTC thirty
                    // days before today's UTC date.
                    parameters = $"OnlyActive=true&DateFrom={(DateTimeOffset.Now.UtcDateTime.Date).AddDays(-1 * EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast):o}";
                }

                string language = EDKMApplicationSource.Application.SprachCode;
                int version = 1;
                // The response built above has already been filled from the cache, so this GET
                // only affects later calls. The final argument is true exactly when no validity
                // timestamp was found.
                WebQueueProcessor.Current.EnqueueItem(method, address, parameters, version, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, maxvalidity, 1, language, OperationTypeEnum.ZusatzblattList, typeof(RR.V1_Level1.ZusatzblattRR), true, null, null, null, null, null, null, !maxvalidity.HasValue);
            }

            // return
            return serviceResponse;
        }

        /// <summary>
        /// The GetZusatzblatt
        /// </summary>
        /// <param name="account">The account<see cref="AccountBO"/></param>
        /// <param name="mandant">The mandant<see cref="MandantBO"/></param>
        /// <param name="globalid">The globalid<see cref="Guid"/></param>
        /// <returns>The <see cref="Task{ServiceResponse{ZusatzblattBO}}"/></returns>
        public async Task<ServiceResponse<ZusatzblattBO>> GetZusatzblatt(AccountBO account, MandantBO mandant, Guid globalid)
        {
            this.PrepareBackendCall();

            // The read uses only the cache. Nothing is queued here, so a record missing locally
            // stays missing until a list refresh brings it in.
            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = EDKMApplicationSource.Application.DB;

                // from queue
                ZusatzblattDefBO e = db.Table<ZusatzblattDefBO>().Where(x => x.GlobalID == globalid).FirstOrDefault();
                // An unknown GlobalID yields a ServiceResponse carrying GeneralError and no
                // payload, not an exception.
                if (e != null)
                {
                    string reftyp = ReferenceFromEnum.Zusatzblatt.GetStringValue();
                    // This is the same Zusatzblatt-typed join as in the list method, and again
                    // only the first report is used.
                    List<PflegeberichtDefBO> res = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == e.GlobalID && x.ReferenceFrom == reftyp).ToList();
                    return new ServiceResponse<ZusatzblattBO>(new ZusatzblattBO(e, res.FirstOrDefault()));
                }
                else
                {
                    return new ServiceResponse<ZusatzblattBO>(ServiceErrorCodeEnum.GeneralError);
                }
            }
        }

        /// <summary>
        /// The CreateZusatzblatt
        /// </summary>
        /// <param name="account">The account<see cref="AccountBO"/></param>
        /// <param name="mandant">The mandant<see cref="MandantBO"/></param>
        /// <param name="bewohnerid">The bewohnerid<see cref="int"/></param>
        /// <returns>The <see cref="Task{ServiceResponse{ZusatzblattBO}}"/></returns>
        public async Task<ServiceResponse<ZusatzblattBO>> CreateZusatzblatt(AccountBO account, MandantBO mandant, int bewohnerid)
        {
            this.PrepareBackendCall();

            // The method itself performs no database insert. ID 0 and a fresh GlobalID mean the
            // lookup in WriteZusatzblatt will not find this object, so that method will take its
            // insert branch.
            ZusatzblattDefBO result = new ZusatzblattDefBO()
            {
                ID = 0,
                GlobalID = Guid.NewGuid(),
                BewohnerID = bewohnerid,
                Bemerkung = string.Empty,
                IsActive = true,
                CreatedOn = DateTimeOffset.Now,
                CreatedBy = EDKMApplicationSource.Application.CurrentUser.BO.ID,
                ModifiedOn = DateTimeOffset.Now,
                ModifiedBy = EDKMApplicationSource.Application.CurrentUser.BO.ID
            };

            PflegeberichtBO pbres = null;
            // A null account setting counts as false through GetValueOrDefault, and then no
            // Pflegebericht is created.
            if (EDKMApplicationSource.Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.Zusatzblatt).GetValueOrDefault())
            {
                // The report receives the sheet's CreatedOn and GlobalID, so it can later be found
                // through ReferenceGuid and ReferenceFrom.
                pbres = (await this.CreatePflegeberichtForEntity(account, mandant, bewohnerid, result.CreatedOn.Value, result.GlobalID, ReferenceFromEnum.Zusatzblatt)).Payload;
                pbres.BO.IsActive = true;
                // The report's audit fields are overwritten with the sheet's values. This gives
                // both objects identical creation and modification stamps.
                pbres.BO.CreatedOn = result.CreatedOn;
                pbres.BO.CreatedBy = result.CreatedBy;
                pbres.BO.ModifiedOn = result.ModifiedOn;
                pbres.BO.ModifiedBy = result.ModifiedBy;
            }

            // pbres?.BO is null when the account setting is off, which gives a sheet without a
            // report.
            return new ServiceResponse<ZusatzblattBO>(new ZusatzblattBO(result, pbres?.BO));
        }

        /// <summary>
        /// The WriteZusatzblatt
        /// </summary>
        /// <param name="account">The account<see cref="AccountBO"/></param>
        /// <param name="mandant">The mandant<see cref="MandantBO"/></param>
        /// <param name="itemtowrite">The itemtowrite<see cref="ZusatzblattBO"/></param>
        /// <param name="serialgroupid">The serialgroupid<see cref="Guid?"/></param>
        /// <returns>The <see cref="Task{ServiceResponse{ZusatzblattBO}}"/></returns>
        public async Task<ServiceResponse<ZusatzblattBO>> WriteZusatzblatt(AccountBO account, MandantBO mandant, ZusatzblattBO itemtowrite, Guid? serialgroupid = null)
        {
            this.PrepareBackendCall();

            ZusatzblattBO olddata = null;
            PflegeberichtDefBO pflegeberichtbo = null;

            ZusatzblattDefBO item_def;

            DateTimeOffset? maxvalidity = null;

            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = EDKMApplicationSource.Application.DB;
                // This is read before the write below, so it reflects the cache state prior to
                // this change. Later it decides whether the follow-up list GET gets a DateFrom
                // filter.
                maxvalidity = this.GetMaxValidityTimestamp(db, typeof(ZusatzblattDefBO), $"BewohnerID={itemtowrite.BewohnerID}");

                // A match on GlobalID means update; no match means insert.
                item_def = db.Table<ZusatzblattDefBO>().Where(x => x.GlobalID == itemtowrite.GlobalID).FirstOrDefault();
                if (item_def != null)
                {
                    // read linked pflegebericht
                    PflegeberichtDefBO oldpflegebericht = db.Table<PflegeberichtDefBO>()
                        .Where(x => x.ReferenceGuid == item_def.GlobalID)
                        .ToList().FirstOrDefault();

                    // The snapshot of the stored row and its report is taken before Merge and
                    // IncreaseVersion. That is why it describes the old state and can be sent as
                    // dirty content below.
                    olddata = new ZusatzblattBO(item_def.Copy(), oldpflegebericht);
                    item_def.Merge(itemtowrite.BO);
                    item_def.IncreaseVersion();
                    // The row is updated in place under its existing ID, whether positive from the
                    // server or negative from an earlier local insert.
                    db.Update(item_def);
                    // The caller's object receives the stored ID because the POST payload below is
                    // built from itemtowrite, not from item_def.
                    itemtowrite.BO.ID = item_def.ID;
                }
                else
                {
                    // Temporary IDs count downward from the smallest existing ID. With an empty
                    // table, 0 becomes -1. With minimum ID 5, 4 becomes -1. With minimum ID -3 the
                    // result is -4. The value is therefore always negative and below every
                    // existing row.
                    int tempid = 0;
                    if (db.Table<ZusatzblattDefBO>().ToList().FirstOrDefault() != null)
                    {
                        tempid = db.Table<ZusatzblattDefBO>().Min(x => x.ID) - 1;
                    }

                    if (tempid >= 0)
                    {
                        tempid = -1;
                    }

                    // A clone is stored, so later changes to itemtowrite.BO do not reach the
                    // inserted row through this reference.
                    item_def = itemtowrite.BO.Clone();
                    item_def.ID = tempid;
                    item_def.ResetVersionInfo();
                    db.Insert(item_def);
                }

                // This runs on the same connection inside the lock, after the Zusatzblatt row
                // exists.
                this.UpdateLinkedPB<ZusatzblattDefBO, int>(db, itemtowrite, ReferenceFromEnum.Zusatzblatt);
                string reftyp = ReferenceFromEnum.Zusatzblatt.GetStringValue();
                // The report is re-read after UpdateLinkedPB so the returned object holds what is
                // now stored.
                pflegeberichtbo = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == item_def.GlobalID && x.ReferenceFrom == reftyp).ToList().FirstOrDefault();
            }

            // web queue execution
            HttpMethod method = HttpMethod.Post;
            // The POST body combines the sheet and, when present, its report in one ZusatzblattRR.
            var ritowrite = RRFactory.GetZusatzblattRR(itemtowrite);
            if (itemtowrite.Pflegebericht != null)
            {
                ritowrite.Pflegebericht = RRFactory.GetPflegeberichtRR(itemtowrite.Pflegebericht);
            }

            // A new record sends the NewContentCreated marker. An update sends the JSON of the
            // pre-merge snapshot, including its old report when one existed.
            string dirtycontent = WebQueueProcessor.NewContentCreated;
            if (olddata != null)
            {
                RR.V1_Level1.ZusatzblattRR old = RRFactory.GetZusatzblattRR(olddata);
                if (olddata.Pflegebericht != null)
                {
                    old.Pflegebericht = RRFactory.GetPflegeberichtRR(olddata.Pflegebericht);
                }

                dirtycontent = old.SerializeToJson();
            }

            string transparameters = string.Empty;
            string transaddress = $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/Zusatzblatts";
            string language = EDKMApplicationSource.Application.SprachCode;
            string transcontent = ritowrite.SerializeToJson();
            int transversion = 1;
            int prio = 1;
            // Unlike the list methods, both write requests are queued in every connection mode.
            // The returned queue item id is passed on to the refresh request below.
            int queueitemid = WebQueueProcessor.Current.EnqueueItem(method, transaddress, transparameters, transversion, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, null, prio, language, OperationTypeEnum.ZusatzblattUpdate, typeof(RR.V1_Level1.ZusatzblattRR), false, null, transcontent, dirtycontent, null, ritowrite.GlobalID, serialgroupid, false);

            // After the update, a list GET for the same BewohnerID is queued so the cache can take
            // in the server's version.
            transaddress = $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/Bewohners/{itemtowrite.BewohnerID.ToString().EncodeURLString()}/Zusatzblatts";
            transparameters = string.Empty;
            // This follows the same rule as GetZusatzblattList. Without a validity timestamp the
            // request asks for active items from the DateFrom day onward; otherwise it has no
            // parameters.
            if (maxvalidity == null)
            {
                transparameters = $"OnlyActive=true&DateFrom={(DateTimeOffset.Now.UtcDateTime.Date).AddDays(-1 * EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast):o}";
            }

            // The POST's queueitemid goes into this request, and the final argument is always true
            // here.
            WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get, transaddress, transparameters, transversion, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, maxvalidity, prio, language, OperationTypeEnum.ZusatzblattList, typeof(RR.V1_Level1.ZusatzblattRR), true, null, null, null, queueitemid, null, null, true);

            // return
            return new ServiceResponse<ZusatzblattBO>(new ZusatzblattBO(item_def, pflegeberichtbo));
        }
        #endregion

        #region BEZUGSPERSON

        /// <summary>
        /// The GetBezugsPersonList
        /// </summary>
        /// <param name="account">The account <see cref="AccountBO"/></param>
        /// <param name="mandant">The mandant <see cref="MandantBO"/></param>
        /// <param name="bewohnerid">The bewohnerid <see cref="int"/></param>
        /// <param name="onlyactive">The onlyactive <see cref="bool"/></param>
        /// <returns>The <see cref="Task{ServiceResponse{List{BezugsPersonBO}}}"/></returns>
        public async Task<ServiceResponse<List<BezugsPersonBO>>> GetBezugsPersonList(AccountBO account, MandantBO mandant, int bewohnerid, bool onlyactive)
        {
            this.PrepareBackendCall();

            // data queue
            DateTimeOffset? maxvalidity = null;
            List<BezugsPersonBO> bezugspersonList = new List<BezugsPersonBO>();
            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = EDKMApplicationSource.Application.DB;
                maxvalidity = this.GetMaxValidityTimestamp(db, typeof(BezugsPersonDefBO), $"BewohnerID={bewohnerid}");

                // There is no date window and no negative-ID rule here. Every cached BezugsPerson
                // of the BewohnerID is returned, or only the active ones.
                TableQuery<BezugsPersonDefBO> resultsdb = db.Table<BezugsPersonDefBO>()
                    .Where(x => x.BewohnerID == bewohnerid);

                if (onlyactive)
                {
                    resultsdb = resultsdb.Where(x => x.IsActive);
                }

                // BezugsPerson has no linked Pflegebericht, so each row is wrapped on its own.
                bezugspersonList.AddRange(resultsdb.ToList().Select(x => new BezugsPersonBO(x)));
            }

            // serviceresponse
            ServiceResponse<List<BezugsPersonBO>> serviceResponse = new ServiceResponse<List<BezugsPersonBO>>(bezugspersonList);

            // web queue execution
            if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                HttpMethod method = HttpMethod.Get;
                string address = $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/Bewohners/{bewohnerid.ToString().EncodeURLString()}/BezugsPersons";
                string parameters = string.Empty;
                if (maxvalidity != null)
                {
                    parameters = string.Empty;
                }
                else
                {
                    // Without a validity timestamp the server is asked only for active entries,
                    // with no DateFrom.
                    parameters = $"OnlyActive=true";
                }

                string language = EDKMApplicationSource.Application.SprachCode;
                int version = 1;
                // This is queued with priority 1. The last argument is true when there is no
                // validity timestamp, as in the Zusatzblatt list.
                WebQueueProcessor.Current.EnqueueItem(method, address, parameters, version, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, maxvalidity, 1, language, OperationTypeEnum.BezugsPersonList, typeof(RR.V1_Level1.BezugsPersonRR), true, null, null, null, null, null, null, !maxvalidity.HasValue);
            }

            // return
            return serviceResponse;
        }

        /// <inheritdoc/>
        public void ScheduleBezugsPersonUpdateIfNotPresent(AccountBO account, string login, string password, int id)
        {
            // With a null account the method returns before PrepareBackendCall and touches neither
            // the cache nor the queue.
            if (account == null)
            {
                return;
            }

            this.PrepareBackendCall();
            // In any mode other than OccasionallyConnected nothing is checked or queued.
            if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                lock (EDKMApplicationSource.Application.DBLock)
                {
                    //// are bezugsperson data present in cache ?
                    var storedb = EDKMApplicationSource.Application.DB.Table<BezugsPersonDefBO>().Where(x => x.ID == id).ToList().FirstOrDefault();
                    // A contact download is queued only when the contact is missing from the
                    // local cache and the account's API version is at least 2. It uses the Level1
                    // response type, the only one contacts have.
                    if (storedb == null && EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V2)
                    {
                        // no data and api version 2
                        HttpMethod method = HttpMethod.Get;
                        // The address has no Mandant or Bewohner segment. The contact is requested
                        // across the whole DAC by ID.
                        string address = $"/DACs/{account.BO.DAC.EncodeURLString()}/BezugsPersons";
                        string parameters = $"ID={id}";
                        string language = EDKMApplicationSource.Application.SprachCode;
                        // This API level of 2 matches the MaxApiVersion check above, while the
                        // other requests in this file use 1.
                        int apilevel = 2;
                        // The request uses the login and password passed in, not the current
                        // user's, and has priority 3, whereas the other queued requests here use
                        // 1.
                        WebQueueProcessor.Current.EnqueueItem(method, address, parameters, apilevel, login, password, null, 3, language, OperationTypeEnum.BezugsPersonList, typeof(RR.V1_Level1.BezugsPersonRR), true, null, null, null, null, null, null, true);
                    }
                }
            }
        }

        /// <summary>
        /// The GetBezugsPerson
        /// </summary>
        /// <param name="account">The account<see cref="AccountBO"/></param>
        /// <param name="mandant">The mandant<see cref="MandantBO"/></param>
        /// <param name="globalid">The globalid<see cref="Guid"/></param>
        /// <returns>The <see cref="Task{ServiceResponse{BezugsPersonBO}}"/></returns>
        public async Task<ServiceResponse<BezugsPersonBO>> GetBezugsPerson(AccountBO account, MandantBO mandant, Guid globalid)
        {
            this.PrepareBackendCall();

            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = EDKMApplicationSource.Application.DB;

                // from queue
                BezugsPersonDefBO e = db.Table<BezugsPersonDefBO>().Where(x => x.GlobalID == globalid).FirstOrDefault();
                // Only the cache is read. A miss gives GeneralError, and no download is scheduled.
                if (e != null)
                {
                    return new ServiceResponse<BezugsPersonBO>(new BezugsPersonBO(e));
                }
                else
                {
                    return new ServiceResponse<BezugsPersonBO>(ServiceErrorCodeEnum.GeneralError);
                }
            }
        }

        /// <summary>
        /// The CreateBezugsPerson
        /// </summary>
        /// <param name="account">The account<see cref="AccountBO"/></param>
        /// <param name="mandant">The mandant<see cref="MandantBO"/></param>
        /// <param name="bewohnerid">The bewohnerid<see cref="int"/></param>
        /// <returns>The <see cref="Task{ServiceResponse{BezugsPersonBO}}"/></returns>
        public async Task<ServiceResponse<BezugsPersonBO>> CreateBezugsPerson(AccountBO account, MandantBO mandant, int bewohnerid)
        {
            this.PrepareBackendCall();

            // This is not stored here. ID 0 and a fresh GlobalID send it into WriteBezugsPerson's
            // insert branch.
            BezugsPersonDefBO result = new BezugsPersonDefBO()
            {
                ID = 0,
                GlobalID = Guid.NewGuid(),
                BewohnerID = bewohnerid,
                IsActive = true,
                CreatedOn = DateTimeOffset.Now,
                CreatedBy = EDKMApplicationSource.Application.CurrentUser.BO.ID,
                ModifiedOn = DateTimeOffset.Now,
                ModifiedBy = EDKMApplicationSource.Application.CurrentUser.BO.ID
            };

            return new ServiceResponse<BezugsPersonBO>(new BezugsPersonBO(result));
        }

        /// <summary>
        /// The WriteBezugsPerson
        /// </summary>
        /// <param name="account">The account<see cref="AccountBO"/></param>
        /// <param name="mandant">The mandant<see cref="MandantBO"/></param>
        /// <param name="itemtowrite">The itemtowrite<see cref="BezugsPersonBO"/></param>
        /// <param name="serialgroupid">The serialgroupid<see cref="Guid?"/></param>
        /// <returns>The <see cref="Task{ServiceResponse{BezugsPersonBO}}"/></returns>
        public async Task<ServiceResponse<BezugsPersonBO>> WriteBezugsPerson(AccountBO account, MandantBO mandant, BezugsPersonBO itemtowrite, Guid? serialgroupid = null)
        {
            this.PrepareBackendCall();

            BezugsPersonDefBO item_def;
            BezugsPersonBO olddata = null;

            DateTimeOffset? maxvalidity = null;

            // db execution
            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = EDKMApplicationSource.Application.DB;
                // This is taken before the write. Null later turns the follow-up GET into an
                // OnlyActive=true fetch.
                maxvalidity = this.GetMaxValidityTimestamp(db, typeof(BezugsPersonDefBO), $"BewohnerID={itemtowrite.BewohnerID}");

                item_def = db.Table<BezugsPersonDefBO>().Where(x => x.GlobalID == itemtowrite.GlobalID).FirstOrDefault();
                if (item_def != null)
                {
                    // The snapshot is taken before Merge so the dirty content below describes the
                    // previous stored state.
                    olddata = new BezugsPersonBO(item_def.Copy());
                    item_def.Merge(itemtowrite.BO);
                    item_def.IncreaseVersion();
                    db.Update(item_def);
                    // The stored ID is copied back because the POST payload is built from
                    // itemtowrite.
                    itemtowrite.BO.ID = item_def.ID;
                }
                else
                {
                    // This uses the same negative temporary ID rule as Zusatzblatt. An empty table
                    // or a positive minimum gives -1; a minimum of -7 gives -8.
                    var tempid = 0;
                    if (db.Table<BezugsPersonDefBO>().ToList().FirstOrDefault() != null)
                    {
                        tempid = db.Table<BezugsPersonDefBO>().Min(x => x.ID) - 1;
                    }

                    if (tempid >= 0)
                    {
                        tempid = -1;
                    }

                    item_def = itemtowrite.BO.Clone();
                    item_def.ID = tempid;
                    item_def.ResetVersionInfo();
                    // A clone with reset version information is inserted under the temporary ID.
                    db.Insert(item_def);
                }
            }

            // web queue execution
            HttpMethod method = HttpMethod.Post;
            var ritowrite = RRFactory.GetBezugsPersonRR(itemtowrite);

            // A new record sends the NewContentCreated marker; an update sends the old state as
            // JSON.
            string dirtycontent = WebQueueProcessor.NewContentCreated;
            if (olddata != null)
            {
                dirtycontent = RRFactory.GetBezugsPersonRR(olddata).SerializeToJson();
            }

            string transparameters = string.Empty;
            string transaddress = $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/BezugsPersons";
            string language = EDKMApplicationSource.Application.SprachCode;
            string transcontent = ritowrite.SerializeToJson();
            int transversion = 1;
            int prio = 1;
            // The POST is queued in every connection mode, and its queue item id feeds the refresh
            // below.
            int queueitemid = WebQueueProcessor.Current.EnqueueItem(method, transaddress, transparameters, transversion, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, null, prio, language, OperationTypeEnum.BezugsPersonUpdate, typeof(RR.V1_Level1.BezugsPersonRR), false, null, transcontent, dirtycontent, null, ritowrite.GlobalID, serialgroupid, false);

            // The refresh targets the list of the same BewohnerID so the cache picks up the
            // server's copy.
            transaddress = $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/Bewohners/{itemtowrite.BewohnerID.ToString().EncodeURLString()}/BezugsPersons";
            transparameters = string.Empty;
            if (maxvalidity == null)
            {
                transparameters = $"OnlyActive=true";
            }

            // This uses the same pattern as WriteZusatzblatt. It carries maxvalidity, the POST's
            // queue item id and a final argument of true.
            WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get, transaddress, transparameters, transversion, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, maxvalidity, prio, language, OperationTypeEnum.BezugsPersonList, typeof(RR.V1_Level1.BezugsPersonRR), true, null, null, null, queueitemid, null, null, true);

            // return
            return new ServiceResponse<BezugsPersonBO>(new BezugsPersonBO(item_def));
        }

        #endregion

        #region FreiheitMassnahme

        /// <summary>
        /// The GetFreiheitMassnahmeList
        /// </summary>
        /// <param name="account">The account<see cref="AccountBO"/></param>
        /// <param name="mandant">The mandant<see cref="MandantBO"/></param>
        /// <param name="bewohnerid">The bewohnerid<see cref="int"/></param>
        /// <param name="onlyactive">The onlyactive<see cref="bool"/></param>
        /// <returns>The <see cref="Task{ServiceResponse{List{FreiheitMassnahmeBO}}}"/></returns>
        public async Task<ServiceResponse<List<FreiheitMassnahmeBO>>> GetFreiheitMassnahmeList(AccountBO account, MandantBO mandant, int bewohnerid, bool onlyactive)
        {
            // datenqueue
            DateTimeOffset? maxvalidity = null;
            List<FreiheitMassnahmeBO> fmlist = new List<FreiheitMassnahmeBO>();
            // This is the same local window as the Zusatzblatt list, measured from the current
            // local time.
            DateTimeOffset datefrom = DateTimeOffset.Now - TimeSpan.FromDays(EDKMApplicationSource.Application.CurrentAccountSettings.MOB_DaysGeneralPast);
            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = EDKMApplicationSource.Application.DB;
                maxvalidity = this.GetMaxValidityTimestamp(db, typeof(FreiheitMassnahmeDefBO), $"BewohnerID={bewohnerid}");

                TableQuery<FreiheitMassnahmeDefBO> resultsdb = db.Table<FreiheitMassnahmeDefBO>()
                    .Where(x => x.BewohnerID == bewohnerid && (x.CreatedOn >= datefrom || x.ID < 0));
                if (onlyactive)
                {
                    resultsdb = resultsdb.Where(x => x.IsActive);
                }

                foreach (FreiheitMassnahmeDefBO w in resultsdb.ToList())
                {
                    // Detail rows are joined through FreiheitMassnahmeGuid. The whole list is
                    // passed in, and it may be empty.
                    List<FreiheitMassnahmeDetailDefBO> resdetail = db.Table<FreiheitMassnahmeDetailDefBO>().Where(x => x.FreiheitMassnahmeGuid == w.GlobalID).ToList();

                    string reftyp = ReferenceFromEnum.FreiheitMassnahme.GetStringValue();
                    // Reports are restricted to the FreiheitMassnahme reference type, and only the
                    // first match is attached.
                    List<PflegeberichtDefBO> res = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == w.GlobalID && x.ReferenceFrom == reftyp).ToList();
                    fmlist.Add(new FreiheitMassnahmeBO(w, resdetail, res.FirstOrDefault()));
                }
            }

            ServiceResponse<List<FreiheitMassnahmeBO>> serviceResponse = new ServiceResponse<List<FreiheitMassnahmeBO>>(fmlist);

            // A refresh is queued only in OccasionallyConnected mode. Otherwise the cached list is
            // all the caller gets.
            if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                HttpMethod method = HttpMethod.Get;
                string address = $"/DACs/{account.BO.DAC.EncodeURLString()}/Mandants/{mandant.BO.MandID.EncodeURLString()}/Bewohners/{bewohnerid.ToString().EncodeURLString()}/FreiheitMassnahmes";
                string language = EDKMApplicationSource.Application.SprachCode;
                int apilevel = 1;
                // Unlike the other list requests, no query string is sent, even when no validity
                // timestamp exists. The last argument is still true in that case.
                WebQueueProcessor.Current.EnqueueItem(method, address, string.Empty, apilevel, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, maxvalidity, 1, language, Shared.WebQueue.OperationTypeEnum.FreiheitMassnahmeList, typeof(RR.V1_Level1.FreiheitMassnahmeRR), true, null, null, null, null, null, null, !maxvalidity.HasValue);
            }

            return serviceResponse;
        }

        /// <summary>
        /// The GetFreiheitMassnahme
        /// </summary>
        /// <param name="account">The account<see cref="AccountBO"/></param>
        /// <param name="mandant">The mandant<see cref="MandantBO"/></param>
        /// <param name="globalid">The globalid<see cref="Guid"/></param>
        /// <returns>The <see cref="Task{ServiceResponse{FreiheitMassnahmeBO}}"/></returns>
        public async Task<ServiceResponse<FreiheitMassnahmeBO>> GetFreiheitMassnahme(AccountBO account, MandantBO mandant, Guid globalid)
        {
            this.PrepareBackendCall();

            // from queue?
            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = EDKMApplicationSource.Application.DB;

                // Only the cache is consulted, and an unknown GlobalID gives GeneralError.
                FreiheitMassnahmeDefBO fm = db.Table<FreiheitMassnahmeDefBO>().Where(x => x.GlobalID == globalid).FirstOrDefault();
                if (fm != null)
                {
                    string reftyp = ReferenceFromEnum.FreiheitMassnahme.GetStringValue();
                    List<FreiheitMassnahmeDetailDefBO> fmdetails = db.Table<FreiheitMassnahmeDetailDefBO>().Where(x => x.FreiheitMassnahmeGuid == fm.GlobalID).ToList();
                    List<PflegeberichtDefBO> res = db.Table<PflegeberichtDefBO>().Where(x => x.ReferenceGuid == fm.GlobalID && x.ReferenceFrom == reftyp).ToList();
                    // The measure is returned with all its detail rows and the first linked report
                    // of the FreiheitMassnahme type.
                    return new ServiceResponse<FreiheitMassnahmeBO>(new FreiheitMassnahmeBO(fm, fmdetails, res.FirstOrDefault()));
                }
                else
                {
                    return new ServiceResponse<FreiheitMassnahmeBO>(ServiceErrorCodeEnum.GeneralError);
                }
            }
        }

        #endregion
    }
}
