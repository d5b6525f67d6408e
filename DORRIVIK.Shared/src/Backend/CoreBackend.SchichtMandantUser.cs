/*
 * Serves shift definitions (PlSchicht, Schicht), mandants and users from the local SQLite store,
 * wrapped in BO objects, and keeps that store fresh by putting REST GET requests on the web queue.
 * Each Get method reads and filters its table under the shared DBLock, builds the response from
 * local data only, and then, in occasionally connected mode, enqueues a refresh after the lock is
 * released. The newest validity timestamp of a table serves as lastsync. A null lastsync means the
 * table has no synced state yet, so the request becomes a mandatory load of active rows; otherwise
 * it is a non-mandatory delta from that timestamp. The current account's MaxApiVersion picks
 * between DAC-wide level 2 endpoints and mandant-scoped level 1 endpoints. The Schedule methods
 * queue loads of single IDs without reading data back, GetMandantsDirectly skips the queue and the
 * DB and calls the server over HTTP, and WriteMandant changes only the local table.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Zendanix.Belmerel.Shared.REST;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend.RR;
using SQLite;
using System.Net.NetworkInformation;
using DORRIVIK.Shared.WebQueue;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.Backend.RR.V1_Level2;

namespace DORRIVIK.Shared.Backend
{
    public partial class CoreBackend : EDKMBackendBase
    {
        #region Table: PlSchichts

        /// <summary>
        /// Returns PlSchicht definitions from the local table, optionally only active ones and
        /// optionally narrowed to one mandant, and then queues a server refresh of the table. The
        /// returned list is built before the refresh is queued, so it reflects local data as of the
        /// call and not the result of the queued request.
        /// </summary>
        public async Task<ServiceResponse<List<PlSchichtBO>>> GetPlSchichts(AccountBO account, MandantBO mandant, Boolean onlyactive)
        {
            // Every public method in this class part calls this before touching the DB or the
            // queue.
            PrepareBackendCall();

            // Stays null when the table has no validity timestamp. That null later decides both
            // the OnlyActive argument and whether the queued request is mandatory.
            DateTimeOffset? lastsync = null;
            
            ServiceResponse<List<PlSchichtBO>> resp = null;

            // All reads through the shared SQLite connection happen inside DBLock so they cannot
            // interleave with other users of EDKMApplicationSource.Application.DB. The enqueue
            // below runs only after the lock is released.
            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = EDKMApplicationSource.Application.DB;
                // Newest validity timestamp of the PlSchichtDefBO table, used as the delta
                // starting point for the queued request.
                lastsync = this.GetMaxValidityTimestamp(db, typeof(PlSchichtDefBO));

                TableQuery<PlSchichtDefBO> pl_schicht_defs_query = db.Table<PlSchichtDefBO>();

                if (onlyactive)
                {
                    // The filter is added to the TableQuery before ToList, so sqlite-net turns it
                    // into SQL instead of filtering in memory.
                    pl_schicht_defs_query = pl_schicht_defs_query.Where(x => x.IsActive);
                }

                List<PlSchichtDefBO> pl_schicht_defs = pl_schicht_defs_query.ToList();

                // An empty table gives an empty list here and therefore a successful response with
                // an empty payload.
                if (pl_schicht_defs != null)
                {
                    if (mandant != null)
                    {
                        // MandIDs is a comma-separated list that is split and trimmed per row, so
                        // "A, B" becomes A and B and a mandant with MandID B matches. A row also
                        // matches every mandant when its list contains an empty entry. Null
                        // MandIDs is replaced by an empty string before splitting.
                        resp = new ServiceResponse<List<PlSchichtBO>>(pl_schicht_defs.Where(x => (x.MandIDs ?? String.Empty).ToListFromDelimitedString<string>(y => y.Trim(), ",").Contains(mandant.BO.MandID) || (x.MandIDs ?? String.Empty).ToListFromDelimitedString<string>(y => y.Trim(), ",").Contains("")).Select(x => new PlSchichtBO(x)).ToList());
                    }
                    else
                    {
                        // Without a mandant, every loaded row is returned with no mandant
                        // filtering.
                        resp = new ServiceResponse<List<PlSchichtBO>>(pl_schicht_defs.Select(x => new PlSchichtBO(x)).ToList());
                    }
                }
                else
                {
                    return new ServiceResponse<List<PlSchichtBO>>(ServiceErrorCodeEnum.GeneralError);
                }
            }

            // A refresh is queued only in occasionally connected mode. In any other mode the
            // caller gets local data and nothing is enqueued.
            if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                // The endpoint version comes from the application's current account, while the
                // account parameter supplies only the DAC for the path.
                if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V2)
                {
                    // The level 2 endpoint covers the whole DAC, has no mandant in the path, and
                    // URL-encodes the DAC.
                    String endpaddress = String.Format("/DACs/{0}/PlSchichts", RESTUtil.EncodeURLString(account.BO.DAC));
                    String args = String.Empty;

                    //only load if lastsync == null -> kind of a task replace (The EasyDOKGW only supports that scenario)
                    if (lastsync == null)
                    {
                        // On a first load only active rows are requested. Once a timestamp exists,
                        // args stays empty and the delta is carried by lastsync instead.
                        args = String.Format("OnlyActive=true");
                    }

                    Int32 apilevel = 2;

                    // Queues the GET with the current user's login and password, the language code
                    // and the operation type. The response is typed as V1_Level2.PlSchichtRR. It
                    // is marked mustbedone only when lastsync is null, which makes the initial
                    // full load mandatory while later deltas are not.
                    WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get,
                                                            endpaddress,
                                                            args,
                                                            apilevel,
                                                            EDKMApplicationSource.Application.CurrentUser.BO.Login,
                                                            EDKMApplicationSource.Application.CurrentUser.BO.Password,
                                                            lastsync,
                                                            3,
                                                            EDKMApplicationSource.Application.SprachCode,
                                                            OperationTypeEnum.PlSchichtList,
                                                            typeof(RR.V1_Level2.PlSchichtRR),
                                                            true, mustbedone: lastsync == null);
                }
                else
                {
                    // The level 1 path is scoped to a mandant and falls back to the application's
                    // CurrentMandant when none is passed. No OnlyActive argument is sent on this
                    // path.
                    String endpaddress = String.Format("/DACs/{0}/Mandants/{1}/PlSchichts", RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString((mandant ?? EDKMApplicationSource.Application.CurrentMandant).BO.MandID));
                    String args = String.Empty;

                    Int32 apilevel = 1;

                    // Same request shape as the level 2 branch, but the response is typed as the
                    // V1_Level1 PlSchichtRR.
                    WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get,
                                                            endpaddress,
                                                            args,
                                                            apilevel,
                                                            EDKMApplicationSource.Application.CurrentUser.BO.Login,
                                                            EDKMApplicationSource.Application.CurrentUser.BO.Password,
                                                            lastsync,
                                                            3,
                                                            EDKMApplicationSource.Application.SprachCode,
                                                            OperationTypeEnum.PlSchichtList,
                                                            typeof(RR.V1_Level1.PlSchichtRR),
                                                            true, mustbedone: lastsync == null);
                }
            }

            // Always the locally built response; the queued request does not change it.
            return resp;
        }

        /// <summary>
        /// Queues a level 2 load of one PlSchicht definition by ID when that ID is not yet in the
        /// local table. It does nothing for a null account, outside occasionally connected mode,
        /// when the row already exists, or when the current account's API version is below V2. The
        /// request uses the login and password passed in, not those of the current user.
        /// </summary>
        public void SchedulePlSchichtsUpdateIfNotPresent(AccountBO account, String login, String password, Int32 id)
        {
            if (account == null) return;

            PrepareBackendCall();

            if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                lock (EDKMApplicationSource.Application.DBLock)
                {
                    // Unlike the Get methods, the presence check and the enqueue both happen while
                    // DBLock is held.
                    PlSchichtDefBO def = EDKMApplicationSource.Application.DB.Table<PlSchichtDefBO>().Where(x => x.ID == id).ToList().FirstOrDefault();
                    if (def == null)
                    {
                        if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V2)
                        {
                            String endpaddress = String.Format("/DACs/{0}/PlSchichts", RESTUtil.EncodeURLString(account.BO.DAC));
                            // For id 42 this yields args "ID=42" against the DAC-wide endpoint.
                            String args = String.Format("ID={0}", id);

                            Int32 apilevel = 2;

                            // lastsync is null and mustbedone is true, so a single-record fetch is
                            // a mandatory full request and never a delta.
                            WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get,
                                                                    endpaddress,
                                                                    args,
                                                                    apilevel,
                                                                    login,
                                                                    password,
                                                                    null,
                                                                    3,
                                                                    EDKMApplicationSource.Application.SprachCode,
                                                                    OperationTypeEnum.PlSchichtList,
                                                                    typeof(RR.V1_Level2.PlSchichtRR),
                                                                    true, mustbedone: true);
                        }
                    }
                }
            }
        }
        #endregion

        #region Table: Schichts

        /// <summary>
        /// Returns Schicht definitions with the same local read, mandant filter and level 2 refresh
        /// as GetPlSchichts. The level 1 branch differs: it replaces lastsync with the newest
        /// ModifiedOn of the rows just returned.
        /// </summary>
        public async Task<ServiceResponse<List<SchichtBO>>> GetSchichts(AccountBO account, MandantBO mandant, Boolean onlyactive)
        {
            PrepareBackendCall();

            DateTimeOffset? lastsync = null;

            ServiceResponse<List<SchichtBO>> resp = null;

            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = EDKMApplicationSource.Application.DB;
                // Newest validity timestamp of the SchichtDefBO table, used as the delta start for
                // the level 2 request.
                lastsync = this.GetMaxValidityTimestamp(db, typeof(SchichtDefBO));

                TableQuery<SchichtDefBO> schicht_defs_query = db.Table<SchichtDefBO>();

                if (onlyactive)
                {
                    // Turned into SQL by sqlite-net, so inactive rows are never loaded when
                    // onlyactive is set.
                    schicht_defs_query = schicht_defs_query.Where(x => x.IsActive);
                }

                List<SchichtDefBO> schicht_defs = schicht_defs_query.ToList();

                if (schicht_defs != null)
                {
                    if (mandant != null)
                    {
                        // Same comma-list match as for PlSchichts: a row is kept if its trimmed
                        // MandIDs entries include the mandant's MandID or an empty entry.
                        resp = new ServiceResponse<List<SchichtBO>>(schicht_defs.Where(x => (x.MandIDs ?? String.Empty).ToListFromDelimitedString<string>(y => y.Trim(), ",").Contains(mandant.BO.MandID) || (x.MandIDs ?? String.Empty).ToListFromDelimitedString<string>(y => y.Trim(), ",").Contains("")).Select(x => new SchichtBO(x)).ToList());
                    }
                    else
                    {
                        resp = new ServiceResponse<List<SchichtBO>>(schicht_defs.Select(x => new SchichtBO(x)).ToList());
                    }
                }
                else
                {
                    return new ServiceResponse<List<SchichtBO>>(ServiceErrorCodeEnum.GeneralError);
                }
            }

            // The refresh is queued only in occasionally connected mode, after the lock has been
            // released.
            if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V2)
                {
                    String endpaddress = String.Format("/DACs/{0}/Schichts", RESTUtil.EncodeURLString(account.BO.DAC));
                    String args = String.Empty;

                    //only load if lastsync == null -> kind of a task replace (The EasyDOKGW only supports that scenario)
                    if (lastsync == null)
                    {
                        // OnlyActive=true is sent only on the first load, when no timestamp exists
                        // yet.
                        args = String.Format("OnlyActive=true");
                    }

                    Int32 apilevel = 2;

                    // Queues the level 2 request with the current user's credentials. It is
                    // mandatory only when lastsync is null.
                    WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get,
                                                            endpaddress,
                                                            args,
                                                            apilevel,
                                                            EDKMApplicationSource.Application.CurrentUser.BO.Login,
                                                            EDKMApplicationSource.Application.CurrentUser.BO.Password,
                                                            lastsync,
                                                            3,
                                                            EDKMApplicationSource.Application.SprachCode,
                                                            OperationTypeEnum.SchichtList,
                                                            typeof(RR.V1_Level2.SchichtRR),
                                                            true, mustbedone: lastsync == null);
                }
                else
                {
                    // Mandant-scoped level 1 path. It falls back to CurrentMandant when no mandant
                    // is passed.
                    String endpaddress = String.Format("/DACs/{0}/Mandants/{1}/Schichts", RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString((mandant ?? EDKMApplicationSource.Application.CurrentMandant).BO.MandID));
                    String args = String.Empty;
                   
                    // In this branch lastsync comes from the returned payload instead of the
                    // table's validity timestamp. For rows modified at 10:00 and 12:00 it becomes
                    // 12:00. The payload is already narrowed by onlyactive and by the mandant, so
                    // those filters affect the timestamp. resp is non-null here because the only
                    // path that leaves it unset returns earlier.
                    if (resp.Payload.FirstOrDefault() != null)
                    {
                        lastsync = resp.Payload.Max(x => x.BO.ModifiedOn);
                    }
                    else
                    {
                        // An empty payload resets lastsync to null, which makes the queued level 1
                        // request a mandatory full load.
                        lastsync = null;
                    }

                    Int32 apilevel = 1;

                    // Queues the level 1 request typed as the V1_Level1 SchichtRR, with mustbedone
                    // following the recomputed lastsync.
                    WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get,
                                                            endpaddress,
                                                            args,
                                                            apilevel,
                                                            EDKMApplicationSource.Application.CurrentUser.BO.Login,
                                                            EDKMApplicationSource.Application.CurrentUser.BO.Password,
                                                            lastsync,
                                                            3,
                                                            EDKMApplicationSource.Application.SprachCode,
                                                            OperationTypeEnum.SchichtList,
                                                            typeof(RR.V1_Level1.SchichtRR),
                                                            true, mustbedone: lastsync == null);
                }
            }

            return resp;
        }

        /// <summary>
        /// Queues a level 2 load of one Schicht definition by ID when it is missing locally. The
        /// guard conditions are the same as in SchedulePlSchichtsUpdateIfNotPresent, and the
        /// request uses the credentials passed in.
        /// </summary>
        public void ScheduleSchichtsUpdateIfNotPresent(AccountBO account, String login, String password, Int32 id)
        {
            if (account == null) return;

            PrepareBackendCall();

            if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                lock (EDKMApplicationSource.Application.DBLock)
                {
                    // Presence check by ID. The enqueue below also happens while DBLock is held.
                    SchichtDefBO def = EDKMApplicationSource.Application.DB.Table<SchichtDefBO>().Where(x => x.ID == id).ToList().FirstOrDefault();
                    if (def == null)
                    {
                        if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V2)
                        {
                            String endpaddress = String.Format("/DACs/{0}/Schichts", RESTUtil.EncodeURLString(account.BO.DAC));
                            // For id 5 this yields args "ID=5". Accounts below V2 get no request
                            // at all, since there is no level 1 branch.
                            String args = String.Format("ID={0}", id);

                            Int32 apilevel = 2;

                            // Single-record request with no lastsync and mustbedone true.
                            WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get,
                                                                    endpaddress,
                                                                    args,
                                                                    apilevel,
                                                                    login,
                                                                    password,
                                                                    null,
                                                                    3,
                                                                    EDKMApplicationSource.Application.SprachCode,
                                                                    OperationTypeEnum.SchichtList,
                                                                    typeof(RR.V1_Level2.SchichtRR),
                                                                    true, mustbedone: true);
                        }
                    }
                }
            }
        }
        #endregion

        #region Table: Mandant

        /// <summary>
        /// Returns mandants from the local table with no mandant filtering, then queues a refresh.
        /// The refresh always uses the level 1 endpoint, whatever the account's API version.
        /// </summary>
        public async Task<ServiceResponse<List<MandantBO>>> GetMandants(AccountBO account, Boolean onlyactive)
        {
            PrepareBackendCall();

            DateTimeOffset? lastsync = null;

            ServiceResponse<List<MandantBO>> resp = null;

            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = EDKMApplicationSource.Application.DB;
                // Newest validity timestamp of the MandantDefBO table, used as the delta start.
                lastsync = this.GetMaxValidityTimestamp(db, typeof(MandantDefBO));

                TableQuery<MandantDefBO> mandant_defs_query = db.Table<MandantDefBO>();

                if (onlyactive)
                {
                    mandant_defs_query = mandant_defs_query.Where(x => x.IsActive);
                }

                List<MandantDefBO> mandant_defs = mandant_defs_query.ToList();

                if (mandant_defs != null)
                {
                    // Each MandantDefBO row is wrapped one to one in a MandantBO.
                    resp = new ServiceResponse<List<MandantBO>>(mandant_defs.Select(x => new MandantBO(x)).ToList());
                }
                else
                {
                    return new ServiceResponse<List<MandantBO>>(ServiceErrorCodeEnum.GeneralError);
                }
            }

            if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                // DAC-wide level 1 endpoint for the mandant list, with the DAC URL-encoded.
                String endpaddress = String.Format("/DACs/{0}/Mandants", RESTUtil.EncodeURLString(account.BO.DAC));
                String args = String.Empty;

                //only load if lastsync == null -> kind of a task replace (The EasyDOKGW only supports that scenario)
                if (lastsync != null)
                {
                    // With a timestamp the request is a plain delta with empty args. Without one
                    // it asks for active rows only.
                    args = String.Empty;
                }
                else
                {
                    args = String.Format("OnlyActive=true");
                }

                Int32 apilevel = 1;

                // Queued without login or password, unlike the shift requests. It is mandatory
                // only when lastsync is null.
                WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get,
                                                        endpaddress,
                                                        args,
                                                        apilevel,
                                                        null,
                                                        null,
                                                        lastsync,
                                                        2,
                                                        EDKMApplicationSource.Application.SprachCode,
                                                        OperationTypeEnum.MandantList,
                                                        typeof(RR.V1_Level1.MandantRR),
                                                        true, mustbedone: lastsync == null);
            }

            return resp;
        }

        /// <summary>
        /// Loading data directly from backend. Offline not supported.
        /// </summary>
        public async Task<ServiceResponse<List<MandantBO>>> GetMandantsDirectly(AccountBO account, Boolean onlyactive)
        {
            // Reads nothing from and writes nothing to the local DB and queues nothing, so the
            // result comes straight from the HTTP response or an error.
            PrepareBackendCall();
            
            try
            {
                Int32 apilevel = 1;

                // Creates a level 1 client with a one-minute timeout that honours the account's
                // IgnoreSSLError flag. The client is disposed when the using block ends, including
                // on early return.
                using (HttpClient client = WebUtil.CreateEDKMClient(apilevel, new TimeSpan(0, 1, 0), ignoressl: account.BO.IgnoreSSLError))
                {
                    String url = account.BO.URL;
                    // Makes the base URL end in the service suffix. The check is case-insensitive
                    // and accepts the suffix with or without a trailing slash. A URL ending in "/"
                    // gets the suffix appended directly, and one without gets "/" plus the suffix,
                    // so no double slash appears.
                    if (!url.ToLower().EndsWith("easydokws") && !url.ToLower().EndsWith("easydokws/"))
                    {
                        if (url.EndsWith("/"))
                        {
                            url += "easydokws";
                        }
                        else
                        {
                            url += "/easydokws";
                        }
                    }

                    String args = String.Empty;

                    // OnlyActive=true is sent only when onlyactive is set; otherwise no query
                    // arguments are sent.
                    if (onlyactive)
                    {
                        args = String.Format("OnlyActive=true");
                    }
                    else
                    {
                        args = String.Empty;
                    }
                    
                    // GetAsync is called with the client, the normalised base URL, the relative
                    // DAC path and the args, and deserialises the body as a list of V1_Level1
                    // MandantRR.
                    WebResponse<List<RR.V1_Level1.MandantRR>> apiresponse = await this.GetAsync<List<RR.V1_Level1.MandantRR>>(client,
                                                                                                            url,
                                                                                                            "/DACs/" + account.BO.DAC + "/Mandants",
                                                                                                            args);

                    if (apiresponse.Message.IsSuccessStatusCode)
                    {
                        // On a success status, each MandantRR becomes a MandantDefBO and then a
                        // MandantBO. The result is returned without being stored locally.
                        return new ServiceResponse<List<MandantBO>>(apiresponse.Payload.Select(x => new MandantBO(new MandantDefBO(x))).ToList());
                    }
                    else
                    {
                        // On a non-success status, the HTTP reason phrase is passed back with
                        // GeneralError.
                        return new ServiceResponse<List<MandantBO>>(ServiceErrorCodeEnum.GeneralError, apiresponse.Message.ReasonPhrase);
                    }
                }
            }
            catch (TaskCanceledException ex)
            {
                // HttpClient signals its timeout, here one minute, with TaskCanceledException.
                // That case is reported as ServerUnavailable with a translated message, and the
                // English text is the fallback.
                return new ServiceResponse<List<MandantBO>>(ServiceErrorCodeEnum.ServerUnavailable, EDKMApplicationSource.Application.GetStringTranslation("Global_CannotConnectServer", "Cannot connect to the server."));
            }
            catch (Exception ex)
            {
                // Any other failure, including errors in URL handling or deserialisation, becomes
                // GeneralError carrying the exception message.
                return new ServiceResponse<List<MandantBO>>(ServiceErrorCodeEnum.GeneralError, ex.Message);
            }
        }

        /// <summary>
        /// Merges changes into the existing local MandantDefBO with the same GlobalID and saves it.
        /// Nothing is sent to the server and no request is queued. If no row matches, GeneralError
        /// is returned and no row is inserted.
        /// </summary>
        public async Task<ServiceResponse> WriteMandant(AccountBO account, MandantBO mandant)
        {
            PrepareBackendCall();

            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = EDKMApplicationSource.Application.DB;
                DateTimeOffset? lastsync = this.GetMaxValidityTimestamp(db, typeof(UserDefBO));

                // The row is found by GlobalID, not by MandID.
                MandantDefBO bo = db.Table<MandantDefBO>().Where(x => x.GlobalID == mandant.GlobalID).ToList().FirstOrDefault();
                if (bo != null)
                {
                    // Merge copies from mandant.BO into the stored row, and Update then writes
                    // that row back while DBLock is still held.
                    bo.Merge(mandant.BO);
                    db.Update(bo);
                }
                else
                {
                    return new ServiceResponse(ServiceErrorCodeEnum.GeneralError);
                }
            }

            return new ServiceResponse();
        }
        #endregion

        #region Table: User

        /// <summary>
        /// Returns users from the local table with no mandant filtering, each with its password and
        /// PIN decrypted and its access rights attached, then queues a refresh. The mandant
        /// parameter is used only to build the level 1 refresh path.
        /// </summary>
        public async Task<ServiceResponse<List<UserBO>>> GetUsers(AccountBO account, MandantBO mandant, Boolean onlyactive)
        {
            PrepareBackendCall();

            DateTimeOffset? lastsync = null;

            ServiceResponse<List<UserBO>> resp = null;

            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = EDKMApplicationSource.Application.DB;
                // Newest validity timestamp of the UserDefBO table, used as the delta start.
                lastsync = this.GetMaxValidityTimestamp(db, typeof(UserDefBO));

                TableQuery<UserDefBO> user_defs_query = db.Table<UserDefBO>();

                if (onlyactive)
                {
                    user_defs_query = user_defs_query.Where(x => x.IsActive);
                }

                List<UserDefBO> user_defs = user_defs_query.ToList();

                // For each user, a separate AccessRightDefBO query matches UserID to the user's
                // GlobalID. N users cost N extra queries, all run inside the lock.
                resp = new ServiceResponse<List<UserBO>>(user_defs.Select(u => 
                    {
                        // Password is decrypted only when present, while the PIN is decrypted
                        // unconditionally. The decrypted values replace the fields on the loaded
                        // UserDefBO objects, and this method does not write them back.
                        if (u.Password != null)
                        {
                            u.Password = Crypt.DecryptString(u.Password);
                        }

                        u.PIN = Crypt.DecryptString(u.PIN);

                        return new UserBO(u, db.Table<AccessRightDefBO>().Where(x => x.UserID == u.GlobalID).ToList());
                    }).ToList());
            }

            // The refresh is queued only in occasionally connected mode.
            if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V2)
                {
                    // DAC-wide level 2 endpoint for users, with the DAC URL-encoded.
                    String endpaddress = String.Format("/DACs/{0}/Mitarbeiters", RESTUtil.EncodeURLString(account.BO.DAC));
                    String args = String.Empty;

                    //only load if lastsync == null -> kind of a task replace (The EasyDOKGW only supports that scenario)
                    if (lastsync != null)
                    {
                        // Delta with empty args when a timestamp exists; OnlyActive=true on the
                        // first load.
                        args = String.Empty;
                    }
                    else
                    {
                        args = String.Format("OnlyActive=true");
                    }

                    Int32 apilevel = 2;

                    // Queued without credentials, with the operation type spelled MitartbeiterList
                    // as the enum defines it. It is mandatory only when lastsync is null.
                    WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get,
                                                            endpaddress,
                                                            args,
                                                            apilevel,
                                                            null,
                                                            null,
                                                            lastsync,
                                                            2,
                                                            EDKMApplicationSource.Application.SprachCode,
                                                            OperationTypeEnum.MitartbeiterList,
                                                            typeof(RR.V1_Level2.MitarbeiterRR),
                                                            true, mustbedone: lastsync == null);
                }
                else
                {
                    // Mandant-scoped level 1 path that falls back to CurrentMandant when none is
                    // passed.
                    String endpaddress = String.Format("/DACs/{0}/Mandants/{1}/Mitarbeiters", RESTUtil.EncodeURLString(account.BO.DAC), RESTUtil.EncodeURLString((mandant ?? EDKMApplicationSource.Application.CurrentMandant).BO.MandID));
                    String args = String.Empty;

                    //only load if lastsync == null -> kind of a task replace (The EasyDOKGW only supports that scenario)
                    if (lastsync != null)
                    {
                        args = String.Empty;
                    }
                    else
                    {
                        args = String.Format("OnlyActive=true");
                    }

                    Int32 apilevel = 1;

                    // Level 1 user request typed as the V1_Level1 MitarbeiterRR, also queued
                    // without credentials.
                    WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get,
                                                            endpaddress,
                                                            args,
                                                            apilevel,
                                                            null,
                                                            null,
                                                            lastsync,
                                                            2,
                                                            EDKMApplicationSource.Application.SprachCode,
                                                            OperationTypeEnum.MitartbeiterList,
                                                            typeof(RR.V1_Level1.MitarbeiterRR),
                                                            true, mustbedone: lastsync == null);
                }
            }

            return resp;
        }

        /// <summary>
        /// Schedules the synchronization of the complete table or a single id
        /// </summary>
        public void ScheduleMitarbeiterUpdate(AccountBO account, Int32? id = null)
        {
            // Queues a level 2 user request for accounts at V2 or higher and does nothing for
            // older API versions, a null account, or other connection modes. Unlike the
            // IfNotPresent methods, it does not check whether the user already exists locally, and
            // it sends no credentials.
            if (account == null) return;

            PrepareBackendCall();

            if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                lock (EDKMApplicationSource.Application.DBLock)
                {
                    DateTimeOffset? lastsync = null;

                    SQLiteConnection db = EDKMApplicationSource.Application.DB;

                    // With a null id, the whole table is refreshed from the newest validity
                    // timestamp. For example, a synced table gets empty args and a non-mandatory
                    // delta, while a never-synced table gets empty args and a mandatory load
                    // without OnlyActive. With id 7, lastsync is null and args is "ID=7", so the
                    // single-record load is mandatory.
                    if (id == null)
                    {
                        lastsync = this.GetMaxValidityTimestamp(db, typeof(UserDefBO));
                    }
                    else
                    {
                        lastsync = null;
                    }
                    
                    if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V2)
                    {
                        String endpaddress = String.Format("/DACs/{0}/Mitarbeiters", RESTUtil.EncodeURLString(account.BO.DAC));
                        String args;

                        if (id != null)
                        {
                            args = String.Format("ID={0}", id);
                        }
                        else
                        {
                            args = String.Empty;
                        }

                        Int32 apilevel = 2;

                        // The enqueue happens while DBLock is held, and mustbedone follows
                        // lastsync as in the Get methods.
                        WebQueueProcessor.Current.EnqueueItem(HttpMethod.Get,
                                                                endpaddress,
                                                                args,
                                                                apilevel,
                                                                null,
                                                                null,
                                                                lastsync,
                                                                3,
                                                                EDKMApplicationSource.Application.SprachCode,
                                                                OperationTypeEnum.MitartbeiterList,
                                                                typeof(RR.V1_Level2.MitarbeiterRR),
                                                                true, mustbedone: lastsync == null);
                    }
                }
            }
        }

        /// <summary>
        /// Looks up an active user by Kuerzel in the local table only and queues no refresh. A
        /// found user is returned with decrypted password and PIN and with its access rights; a
        /// missing one gives GeneralError.
        /// </summary>
        public async Task<ServiceResponse<UserBO>> GetUserByKuerzel(AccountBO account, MandantBO mandant, String kuerzel)
        {
            PrepareBackendCall();

            lock (EDKMApplicationSource.Application.DBLock)
            {
                // Inactive users with the same Kuerzel are skipped. If several active users share
                // it, the first row the query returns wins.
                UserDefBO user = EDKMApplicationSource.Application.DB.Table<UserDefBO>().Where(x => x.Kuerzel == kuerzel && x.IsActive).FirstOrDefault();
                if (user != null)
                {
                    if (user.Password != null)
                    {
                        // Decryption follows the same rules as in GetUsers: password only when
                        // non-null, PIN always.
                        user.Password = Crypt.DecryptString(user.Password);
                    }

                    user.PIN = Crypt.DecryptString(user.PIN);
                    
                    // Access rights are matched by the user's GlobalID, as in GetUsers.
                    return new ServiceResponse<UserBO>(new UserBO(user, EDKMApplicationSource.Application.DB.Table<AccessRightDefBO>().Where(x => x.UserID == user.GlobalID).ToList()));
                }
                else
                {
                    return new ServiceResponse<UserBO>(ServiceErrorCodeEnum.GeneralError);
                }
            }
        }
        #endregion
    }
}
