/*
 * Serves backend calls from the local SQLite database and from the in-memory account list, and for
 * some calls also queues a server request through WebQueueProcessor. The settings and lookup reads
 * take DBLock, read local rows, find the newest ValidAt among them and return the local data at
 * once. When the app runs OccasionallyConnected, they also enqueue a GET that carries that
 * timestamp, so the returned result never waits on the network. Account methods work on
 * DataContext.Accounts under DataContextLock and hand out AccountBO wrappers around Clone()
 * results. GetDACs and GetServiceInfo instead call the server directly over HTTP after normalizing
 * the root URL.
 */
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.Backend.RR.V1_Level2;
using DORRIVIK.Shared.Backend.RR.V1_Level4;
using DORRIVIK.Shared.Backend.RR.V1_Level6;
using DORRIVIK.Shared.Telemetry;
using DORRIVIK.Shared.WebQueue;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace DORRIVIK.Shared.Backend
{
    public partial class CoreBackend : EDKMBackendBase
    {
        #region Caching Support

        /// <summary>
        /// Returns the newest ValidAt among the rows of botype's table that match the where clause,
        /// or null when no row matches. The clause is placed verbatim into both queries, and args
        /// fill its ? placeholders. For example, "LookUpName=?" with one name gives SELECT Count(*)
        /// FROM "table" WHERE LookUpName=?.
        /// </summary>
        private DateTimeOffset? GetMaxValidityTimestamp(SQLiteConnection db, Type botype, String where, params object[] args)
        {
            DateTimeOffset? ret = null;
            TableMapping mapping = db.GetMapping(botype);

            // botype must map to a table on this connection; otherwise the call fails here before
            // any SQL runs.
            if (mapping == null)
                throw new InvalidOperationException("T must represent table in DB.");

            int? nrofrecords = db.ExecuteScalarNullable<int>($"SELECT Count(*) FROM \"{mapping.TableName}\" WHERE {where}", args);
            // Counting first keeps ret null for an empty match, so callers can use HasValue to
            // tell "nothing cached" apart from a real timestamp.
            if (nrofrecords.HasValue && nrofrecords.Value > 0)
            {
                ret = db.ExecuteScalarNullable<DateTimeOffset>($"SELECT MAX(ValidAt) FROM \"{mapping.TableName}\" WHERE {where}", args);
            }

            return ret;
        }

        /// <summary>
        /// "1=1" matches every row, so this overload gives the newest ValidAt across the whole
        /// table.
        /// </summary>
        private DateTimeOffset? GetMaxValidityTimestamp(SQLiteConnection db, Type botype)
        {
            return this.GetMaxValidityTimestamp(db, botype, "1=1");
        }

        /// <summary>
        /// Same whole-table lookup as the overload above, with the table chosen by the type
        /// argument instead of a Type value.
        /// </summary>
        private DateTimeOffset? GetMaxModifiedOn<T>(SQLiteConnection db) where T : new()
        {
            return this.GetMaxValidityTimestamp(db, typeof(T));
        }

        #endregion Caching Support

        #region DB

        /// <summary>
        /// Reports the earliest MigratedOn among the DBVersionDefBO rows, which are taken as the
        /// moment the local database first existed.
        /// </summary>
        public async Task<ServiceResponse<DateTimeOffset>> GetDBCreationDate(AccountBO account)
        {
            this.PrepareBackendCall();

            // DBLock serializes every use of the shared connection in this class. Reads hold it
            // too, so they never overlap a write.
            lock (EDKMApplicationSource.Application.DBLock)
            {
                DateTimeOffset min = EDKMApplicationSource.Application.DB.Table<DBVersionDefBO>().Min(x => x.MigratedOn);

                return new ServiceResponse<DateTimeOffset>() { Payload = min };
            }
        }

        #endregion DB

        /// <summary>
        /// Sends an error report to the telemetry service first. It then may add a queued POST of
        /// the same message to the DAC's ErrorLogs endpoint, and it returns an empty response in
        /// every path that finishes.
        /// </summary>
        public async Task<ServiceResponse> SendErrorLogOnline(AccountBO account, Guid correlationid, string message, string callstack)
        {
            this.PrepareBackendCall();

            bool success = false;

            using (TelemetryServiceClient tsclient = new TelemetryServiceClient())
            {
                TelemetryErrorReportRR rec = new TelemetryErrorReportRR();
                rec.ID = null;
                rec.ErrorTimestamp = DateTime.Now;
                rec.ErrorCode = -2;
                // A null or empty message falls back to a fixed description, so the report always
                // carries some text.
                if (string.IsNullOrEmpty(message)) rec.ErrorDescription = "Errorlog from EDKM"; else rec.ErrorDescription = message;
                rec.CallStack = callstack;
                // The customer name prefers the current account's CustomerInfo and falls back to
                // the account's Name when that is null or empty.
                string cn = EDKMApplicationSource.Application.CurrentAccount?.BO?.CustomerInfo;
                if (string.IsNullOrEmpty(cn)) cn = EDKMApplicationSource.Application.CurrentAccount.BO.Name;
                rec.CustomerName = cn;
                rec.UserID = EDKMApplicationSource.Application.CurrentUser?.BO?.Kuerzel;
                rec.IP = null;
                rec.MandID = EDKMApplicationSource.Application.CurrentMandant?.BO?.Name;
                rec.Version = EDKMApplicationSource.Application.ApplicationVersion.ToString();
                rec.WhoIsIP = null;

                // success holds the negation of SendErrorReport's result, so the queued POST below
                // is added only when that call returns false.
                success = !(await tsclient.SendErrorReport(rec));
            }

            if (success)
            {
                HttpMethod rtype;
                string url;
                string query = string.Empty;
                string body;
                string sprachcode;
                int minapilevel = 1;


                rtype = HttpMethod.Post;
                var input = new DORRIVIK.Shared.Backend.RR.ErrorLogRR()
                {
                    CorrelationID = correlationid,
                    ErrorMessage = message
                };

                query = string.Empty;
                // The DAC name is URL-encoded because it becomes a path segment, giving
                // /DACs/{dac}/ErrorLogs.
                url = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/ErrorLogs";
                sprachcode = EDKMApplicationSource.Application.SprachCode;
                body = RESTUtil.SerializeToJson(input);
                // The POST is queued rather than sent now. It needs API level 1, carries the
                // serialized ErrorLogRR as its body, and is tagged SendErrorLogOnline so the queue
                // can tell what kind of operation it is.
                WebQueueProcessor.Current.EnqueueItem(rtype, url, query, minapilevel, null, null, null, 1, sprachcode, OperationTypeEnum.SendErrorLogOnline, typeof(DORRIVIK.Shared.Backend.RR.ErrorLogRR), false, null, body, null, null, null, null, false);
            }

            return new ServiceResponse();

        }

        /// <summary>
        /// Builds a fixed three-entry menu with translated captions, using English text as the
        /// fallback, and returns it. Any exception becomes a GeneralError carrying the exception
        /// message.
        /// </summary>
        public async Task<ServiceResponse<List<IMenuItem>>> GetMainMenu(AccountBO account)
        {
            this.PrepareBackendCall();

            try
            {
                List<IMenuItem> ret = new List<IMenuItem>();



                PageMenuItem item = new PageMenuItem();

                // Fixed GUIDs give each entry the same ID on every call.
                item.ID = new Guid("96189B67-E97F-4D9C-A7D2-92554B5A8542");
                item.Name = "AlleBewohner";
                item.DisplayName = EDKMApplicationSource.Application.GetStringTranslation("MainMenu_Bewohner", "Residents");
                item.IconName = "SuchenIcon";
                item.SeqNr = 100;
                item.ShortName = "B";
                item.BackColor = "#00000000";
                item.ForeColor = "#FF000000";
                item.Target = "BewohnerListView";
                item.TargetParameter = "";
                ret.Add(item);

                // This entry shares Name and Target with the first one and differs only by
                // TargetParameter "OnlyRecent=1", which the same list view receives to show recent
                // residents.
                item = new PageMenuItem();
                item.ID = new Guid("47968578-1B39-40A6-A609-9F46F44D4A1D");
                item.Name = "AlleBewohner";
                item.DisplayName = EDKMApplicationSource.Application.GetStringTranslation("MainMenu_LetzteBewohner", "Recent");
                item.IconName = "RecentIcon";
                item.SeqNr = 200;
                item.ShortName = "B";
                item.BackColor = "#00000000";
                item.ForeColor = "#FF000000";
                item.Target = "BewohnerListView";
                item.TargetParameter = "OnlyRecent=1";
                ret.Add(item);

                item = new PageMenuItem();
                item.ID = new Guid("2526C2B3-2D86-4BF8-AC88-46B19E6670D5");
                item.Name = "Questions";
                item.DisplayName = EDKMApplicationSource.Application.GetStringTranslation("MainMenu_Fragen", "Questions");
                item.IconName = "FragenIcon";
                item.SeqNr = 300;
                item.ShortName = "?";
                item.BackColor = "#00000000";
                item.ForeColor = "#FF000000";
                item.Target = "FragenAntwortenView";
                item.TargetParameter = "";
                ret.Add(item);

                // Overwrites the spaced values 100, 200 and 300 with list positions, so the three
                // entries end up with SeqNr 1, 2 and 3.
                for (int i = 0; i < ret.Count; i++)
                {
                    ret[i].SeqNr = i + 1;
                }

                return new ServiceResponse<List<IMenuItem>>(ret);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<List<IMenuItem>>(ServiceErrorCodeEnum.GeneralError, ex.Message);
            }
        }

        #region Accounts

        /// <summary>
        /// Asks the server for its DAC list and maps each DACRR to a DAC. Failures come back as
        /// error responses rather than exceptions.
        /// </summary>
        public async Task<ServiceResponse<List<DAC>>> GetDACs(string url, bool ignoresslerrors, int apilevel)
        {
            this.PrepareBackendCall();

            try
            {
                // The caller's apilevel is ignored, and this request always uses level 1.
                apilevel = 1; //wird beim Anlegen des accounts festgelegt

                // Requests made through this client time out after one minute.
                using (var client = WebUtil.CreateEDKMClient(apilevel, new TimeSpan(0, 1, 0), ignoresslerrors))
                {
                    string rooturl = url;
                    if (!(rooturl.ToLower().EndsWith("easydokws") || rooturl.ToLower().EndsWith("easydokws/")))
                    {
                        if (rooturl.EndsWith("/"))
                            rooturl = rooturl + "easydokws";
                        else
                            rooturl = rooturl + "/easydokws";
                    }

                    WebResponse<List<DACRR>> wr = await this.GetAsync<List<DACRR>>(client, rooturl, $"/DACs");

                    StringBuilder sb = new StringBuilder();
                    // Status, reason and HTTP version are logged before the success check, so
                    // failed calls are logged too.
                    sb.AppendFormat("Status: {0}\n", wr.Message.StatusCode.ToString());
                    sb.AppendFormat("ReasonPhrase: {0}\n", wr.Message.ReasonPhrase);
                    sb.AppendFormat("Version: {0}\n", wr.Message.Version.ToString());
                    EDKMApplicationSource.Application.LogMessage(sb.ToString());

                    if (wr.Message.IsSuccessStatusCode)
                    {
                        // DefaultConnectionMode 1 is turned into 2, and every other value is
                        // copied as is. For example, 1→2, 0→0 and 3→3.
                        return new ServiceResponse<List<DAC>>(new List<DAC>(from x in wr.Payload select new DAC() { Name = x.Name, IsMobileLicensed = x.IsMobileLicensed, DefaultConnectionMode = (x.DefaultConnectionMode == 1 ? 2 : x.DefaultConnectionMode), FixedConnectionMode = x.FixedConnectionMode, AutoLogin = x.Autologin, CustomerInfo = x.CustomerInfo }));
                    }
                    else
                    {
                        return new ServiceResponse<List<DAC>>(ServiceErrorCodeEnum.GeneralError, wr.Message.ReasonPhrase);
                    }
                }
            }
            catch (System.Threading.Tasks.TaskCanceledException ex)
            {
                // HttpClient reports a timeout as TaskCanceledException, which is returned here as
                // ServerUnavailable with a translated message.
                return new ServiceResponse<List<DAC>>(ServiceErrorCodeEnum.ServerUnavailable, EDKMApplicationSource.Application.GetStringTranslation("Global_CannotConnectServer", "Cannot connect to the server."));
            }
            catch (Exception ex)
            {
                return new ServiceResponse<List<DAC>>(ServiceErrorCodeEnum.GeneralError, ex.Message);
            }
        }

        /// <summary>
        /// Fetches the server's name, version, highest API level and version text as one tuple,
        /// using a 15-second timeout.
        /// </summary>
        public async Task<ServiceResponse<(string name, string version, int maxlevel, string versioninfo)>> GetServiceInfo(string url, bool ignoresslerrors)
        {
            this.PrepareBackendCall();

            try
            {
                using (var client = WebUtil.CreateEDKMClient(new TimeSpan(0, 0, 15), ignoresslerrors))
                {
                    string rooturl = url;
                    // Same path normalization as in GetDACs.
                    if (!(rooturl.ToLower().EndsWith("easydokws") || rooturl.ToLower().EndsWith("easydokws/")))
                    {
                        if (rooturl.EndsWith("/"))
                            rooturl = rooturl + "easydokws";
                        else
                            rooturl = rooturl + "/easydokws";
                    }

                    WebResponse<RR.ServiceInfoRR> wr = await this.GetAsync<RR.ServiceInfoRR>(client, rooturl, $"/ServiceInfo");

                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat("Status: {0}\n", wr.Message.StatusCode.ToString());
                    sb.AppendFormat("ReasonPhrase: {0}\n", wr.Message.ReasonPhrase);
                    sb.AppendFormat("Version: {0}\n", wr.Message.Version.ToString());
                    EDKMApplicationSource.Application.LogMessage(sb.ToString());

                    if (wr.Message.IsSuccessStatusCode)
                    {
                        return new ServiceResponse<(string name, string version, int maxlevel, string versioninfo)>((wr.Payload.Name, wr.Payload.Version, wr.Payload.MaxLevel, wr.Payload.ServerVersionInfo));
                    }
                    else
                    {
                        return new ServiceResponse<(string name, string version, int maxlevel, string versioninfo)>(ServiceErrorCodeEnum.GeneralError, wr.Message.ReasonPhrase);
                    }
                }
            }
            catch (System.Threading.Tasks.TaskCanceledException ex)
            {
                // Here a timeout is reported as GeneralError, not as ServerUnavailable as in
                // GetDACs, although the message is the same.
                return new ServiceResponse<(string name, string version, int maxlevel, string versioninfo)>(ServiceErrorCodeEnum.GeneralError, EDKMApplicationSource.Application.GetStringTranslation("Global_CannotConnectServer", "Cannot connect to the server."));
            }
            catch (Exception ex)
            {
                return new ServiceResponse<(string name, string version, int maxlevel, string versioninfo)>(ServiceErrorCodeEnum.GeneralError, ex.Message);
            }
        }

        /// <summary>
        /// Each returned AccountBO wraps the Clone() of a stored record rather than the record
        /// itself. Edits reach the store only through WriteAccount, which merges them back.
        /// </summary>
        public async Task<ServiceResponse<List<AccountBO>>> GetAccounts()
        {
            this.PrepareBackendCall();

            lock (EDKMApplicationSource.Application.DataContextLock)
            {
                return new ServiceResponse<List<AccountBO>>(new List<AccountBO>(from x in EDKMApplicationSource.Application.DataContext.Accounts select new AccountBO(x.Clone())));
            }
        }
        /// <summary>
        /// An unknown id gives GeneralError without a message.
        /// </summary>
        public async Task<ServiceResponse<AccountBO>> GetAccount(Guid id)
        {
            this.PrepareBackendCall();

            lock (EDKMApplicationSource.Application.DataContextLock)
            {
                AccountDefBO rec = (EDKMApplicationSource.Application.DataContext.Accounts.FirstOrDefault(x => x.ID == id));

                if (rec == null)
                {
                    return new ServiceResponse<AccountBO>(ServiceErrorCodeEnum.GeneralError);
                }

                // The stored record keeps the change flag of its last write; the copy handed out starts
                // unchanged, so its IsChanged tells the caller's own edits.
                var account = new AccountBO(rec.Clone());
                account.AcceptChanges();
                return new ServiceResponse<AccountBO>(account);
            }
        }
        /// <summary>
        /// The new record joins DataContext.Accounts at once with a fresh Guid, an empty name and
        /// URL, and IsDefault false. The caller fills in the returned wrapper and passes it to
        /// WriteAccount.
        /// </summary>
        public async Task<ServiceResponse<AccountBO>> CreateAccount()
        {
            this.PrepareBackendCall();

            lock (EDKMApplicationSource.Application.DataContextLock)
            {
                AccountDefBO newrec = new AccountDefBO();
                newrec.ID = Guid.NewGuid();
                newrec.Name = string.Empty;
                newrec.URL = string.Empty;
                newrec.IsDefault = false;
                EDKMApplicationSource.Application.DataContext.Accounts.Add(newrec);

                return new ServiceResponse<AccountBO>(new AccountBO(newrec.Clone()));
            }
        }
        /// <summary>
        /// Merges the caller's account into the stored record with the same ID. An unknown ID gives
        /// GeneralError, and nothing is added.
        /// </summary>
        public async Task<ServiceResponse> WriteAccount(AccountBO account)
        {
            this.PrepareBackendCall();

            lock (EDKMApplicationSource.Application.DataContextLock)
            {
                AccountDefBO rec = (EDKMApplicationSource.Application.DataContext.Accounts.FirstOrDefault(x => x.ID == account.ID));

                if (rec == null)
                {
                    return new ServiceResponse<AccountBO>(ServiceErrorCodeEnum.GeneralError);
                }

                rec.Merge(account.BO);

                // Keeps a single default account: once this record is default, every other account
                // is cleared. The other accounts are matched by GlobalID rather than ID.
                if (rec.IsDefault)
                {
                    foreach (AccountDefBO otheracc in EDKMApplicationSource.Application.DataContext.Accounts.Where(x => x.GlobalID != rec.GlobalID))
                    {
                        otheracc.IsDefault = false;
                    }
                }

                return new ServiceResponse();
            }
        }
        /// <summary>
        /// Removes the stored account with this id. An unknown id gives GeneralError and leaves the
        /// list unchanged.
        /// </summary>
        public async Task<ServiceResponse> DeleteAccount(Guid id)
        {
            this.PrepareBackendCall();

            lock (EDKMApplicationSource.Application.DataContextLock)
            {
                AccountDefBO rec = (EDKMApplicationSource.Application.DataContext.Accounts.FirstOrDefault(x => x.ID == id));

                if (rec == null)
                {
                    return new ServiceResponse<AccountBO>(ServiceErrorCodeEnum.GeneralError);
                }

                EDKMApplicationSource.Application.DataContext.Accounts.Remove(rec);

                return new ServiceResponse();
            }
        }
        public async Task<ServiceResponse<bool>> ResetLocalDB(Guid accountid, bool alsobackup)
        {
            this.PrepareBackendCall();

            AccountDefBO accbo = (EDKMApplicationSource.Application.DataContext.Accounts.FirstOrDefault(x => x.ID == accountid));

            // An unknown account is reported as a false payload, not as an error code.
            if (accbo == null)
                return new ServiceResponse<bool>(false);

            // The reset runs synchronously through BelmerelTask.Sync, with false as the value given to
            // it alongside the delegate.
            return new ServiceResponse<bool>(Zendanix.Belmerel.Shared.BelmerelTask.Sync(() =>
               {
                   // The stored record is passed to ResetDB wrapped in AccountBO directly, without
                   // Clone. alsobackup is passed through unchanged, and ResetDB's bool becomes the
                   // payload.
                   return EDKMApplicationSource.Application.ResetDB(new AccountBO(accbo), alsobackup);
               }, false));
        }

        #endregion Accounts

        #region Settings

        /// <summary>
        /// Runs synchronously. It returns the locally stored settings at once and, when
        /// OccasionallyConnected, queues a server refresh whose start point is the newest local
        /// ValidAt.
        /// </summary>
        public ServiceResponse<List<SettingsBO>> GetSettingsList(AccountBO account)
        {
            this.PrepareBackendCall();

            List<SettingsBO> ret;

            DateTimeOffset? maxValidTimestamp = null;

            ret = new List<SettingsBO>();

            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = EDKMApplicationSource.Application.DB;

                // The timestamp is read inside the same lock as the rows, so it describes exactly
                // the rows being returned.
                maxValidTimestamp = GetMaxValidityTimestamp(db, typeof(SettingsDefBO));

                List<SettingsDefBO> settings = db.Table<SettingsDefBO>().ToList().ToList();

                foreach (var rec in settings)
                {
                    ret.Add(new SettingsBO(rec));
                }
            }

            ServiceResponse<List<SettingsBO>> ret2 = new ServiceResponse<List<SettingsBO>>(ret);

            if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                HttpMethod rtype;
                string url;
                string query;
                string sprachcode;
                int minapilevel;

                rtype = HttpMethod.Get;
                url = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Settings";
                query = string.Empty;
                sprachcode = EDKMApplicationSource.Application.SprachCode;
                minapilevel = 1;
             
                // The request needs API level 1 and passes maxValidTimestamp to the queue item.
                // The last argument is true only when the settings table had no rows.
                WebQueueProcessor.Current.EnqueueItem(rtype, url, query, minapilevel, null, null, maxValidTimestamp, 1, sprachcode, OperationTypeEnum.SettingsList, typeof(SettingsRR), true, null, null, null, null, null, null, !maxValidTimestamp.HasValue);
            }

            return ret2;
        }

        /// <summary>
        /// Writes a setting by ID into the local table. For an existing row only Value is updated;
        /// otherwise the whole setting.BO is inserted as a new row.
        /// </summary>
        public ServiceResponse WriteEDKMSetting(AccountBO account, SettingsBO setting)
        {
            this.PrepareBackendCall();

            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = EDKMApplicationSource.Application.DB;

                SettingsDefBO rec = db.Table<SettingsDefBO>().Where(x => x.ID == setting.ID).FirstOrDefault();

                if (rec != null)
                {
                    rec.Value = setting.BO.Value;
                    db.Update(rec);
                }
                else
                {
                    db.Insert(setting.BO);
                }
            }

            return new ServiceResponse();
        }

        #endregion Settings

        #region LookUp

        /// <summary>
        /// Looks up one lookup item by its numeric ID with no mandant or active filter, and gives
        /// GeneralError when none exists. Unlike the other public methods, it does not call
        /// PrepareBackendCall.
        /// </summary>
        public async Task<ServiceResponse<LookUpItemBO>> GetLookUpItemByID(int id)
        {
            lock (EDKMApplicationSource.Application.DBLock)
            {
                var l = EDKMApplicationSource.Application.DB.Table<LookUpItemDefBO>().Where(x => x.ID == id).ToList();
                if (l.Any())
                    return new ServiceResponse<LookUpItemBO>((new LookUpItemBO(l.First())));
                else
                    return new ServiceResponse<LookUpItemBO>(ServiceErrorCodeEnum.GeneralError);
            }
        }

        /// <summary>
        /// Returns the local items of one lookup type that are visible to the mandant, optionally
        /// only active ones, and may queue a server refresh for that type. The returned list holds
        /// only rows read locally; the queued request does not change it.
        /// </summary>
        public async Task<ServiceResponse<List<LookUpItemBO>>> GetLookUpItems(AccountBO account, MandantBO mandant, LookUpTypeEnum lookuptype, bool onlyactive)
        {
            // A null account or mandant gives an empty list before any backend preparation, hit
            // counting or database access.
            if (account == null)
                return new ServiceResponse<List<LookUpItemBO>>(new List<LookUpItemBO>());

            if (mandant == null)
                return new ServiceResponse<List<LookUpItemBO>>(new List<LookUpItemBO>());

            this.PrepareBackendCall();

            // Each call counts one use of this lookup type when a hit manager is present.
            LookUpHitManager mgr = EDKMApplicationSource.Application.CurrentLookupHitManager;
            if (mgr != null)
                mgr.HitLookUp(lookuptype);

            // The enum's string value serves both as the LookUpName column filter and as the URL
            // segment below.
            string lookupname = lookuptype.GetStringValue();


            DateTimeOffset? maxValidTimestamp = null;

            List<LookUpItemDefBO> ret;

            lock (EDKMApplicationSource.Application.DBLock)
            {
                SQLiteConnection db = EDKMApplicationSource.Application.DB;

                // The timestamp covers every row of this lookup name, including inactive rows and
                // rows of other mandants, because it is taken before those filters apply.
                maxValidTimestamp = GetMaxValidityTimestamp(db, typeof(LookUpItemDefBO), "LookUpName=?", lookupname);

                var t = db.Table<LookUpItemDefBO>().Where(x => x.LookUpName == lookupname);
                if (onlyactive)
                    t = t.Where(x => x.IsActive == true);
                var records = t.ToList(); //wegen Guid funkioniert where(x => x.MandIDs.Contains(mandant)) nicht auf der DB direkt, darum müssen wir zuerst alle holen und dann im memory filtern :-/, ausserdem geht contains auch nicht, man muss IndexOf verwenden, was wieder prekär ist, da ein UserID='a' mit einem UserID='xa' übereinstimmen würde, deshalb die Liste aufspalten

                // MandIDs is split on commas and each entry trimmed. An item is kept when an entry
                // equals the mandant's MandID or is empty. For example, "1, 12" gives "1" and
                // "12", so mandant "12" matches while mandant "2" does not.
                ret = new List<LookUpItemDefBO>(records.Where(x =>
                                                              {
                                                                  var l = (x.MandIDs ?? string.Empty).ToListFromDelimitedString(y => y.Trim(), ",", false).ToList();
                                                                  return (l.Contains(mandant.BO.MandID) || l.Contains(string.Empty));
                                                              }));
            }

            // The refresh is queued only when the account's API level reaches this lookup type's
            // minimum and the app runs OccasionallyConnected. The branches below then choose the
            // highest matching API variant: V6, V4, V2, or else level 1.
            if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= LookUpTypeEnumExtensions.GetMinAPILevel(lookuptype) && EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V6)
                {
                    HttpMethod rtype;
                    string url;
                    string query = string.Empty;
                    string sprachcode;
                    int minapilevel;

                    rtype = HttpMethod.Get;
                    url = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/LookUps/{RESTUtil.EncodeURLString(lookupname)}";

                    // When no local rows exist for this lookup, the request asks only for active
                    // items. Otherwise it sends no query and relies on the timestamp.
                    if (maxValidTimestamp == null)
                        query = $"OnlyActive=true";

                    sprachcode = EDKMApplicationSource.Application.SprachCode;
                    minapilevel = 6;

                    // The queue item carries the local timestamp and the level 6 response type.
                    // The last argument is true only when nothing is cached for this lookup.
                    WebQueueProcessor.Current.EnqueueItem(rtype, url, query, minapilevel, null, null, maxValidTimestamp, 3, sprachcode, OperationTypeEnum.LookUpList, typeof(RR.V1_Level6.LookupItemRR), true, null, null, null, null, null, null, !maxValidTimestamp.HasValue);
                }
                else if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V4)
                {
                    HttpMethod rtype;
                    string url;
                    string query = string.Empty;
                    string sprachcode;
                    int minapilevel;


                    rtype = HttpMethod.Get;
                    url = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/LookUps/{RESTUtil.EncodeURLString(lookupname)}";

                    if (maxValidTimestamp == null)
                        query = $"OnlyActive=true";

                    sprachcode = EDKMApplicationSource.Application.SprachCode;
                    minapilevel = 4;

                    // Same request as the V6 branch, but it needs level 4 and uses the level 4
                    // response type.
                    WebQueueProcessor.Current.EnqueueItem(rtype, url, query, minapilevel, null, null, maxValidTimestamp, 3, sprachcode, OperationTypeEnum.LookUpList, typeof(RR.V1_Level4.LookupItemRR), true, null, null, null, null, null, null, !maxValidTimestamp.HasValue);
                }
                else if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V2)
                {
                    HttpMethod rtype;
                    string url;
                    string query = string.Empty;
                    string sprachcode;
                    int minapilevel;


                    rtype = HttpMethod.Get;
                    url = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/LookUps/{RESTUtil.EncodeURLString(lookupname)}";

                    if (maxValidTimestamp == null)
                        query = $"OnlyActive=true";

                    sprachcode = EDKMApplicationSource.Application.SprachCode;
                    minapilevel = 2;

                    // Same request again, this time with level 2 and the level 2 response type.
                    WebQueueProcessor.Current.EnqueueItem(rtype, url, query, minapilevel, null, null, maxValidTimestamp, 3, sprachcode, OperationTypeEnum.LookUpList, typeof(RR.V1_Level2.LookupItemRR), true, null, null, null, null, null, null, !maxValidTimestamp.HasValue);
                }
                else
                {
                    HttpMethod rtype;
                    string url;
                    string query = string.Empty;
                    string sprachcode;
                    int minapilevel;

                    rtype = HttpMethod.Get;
                    // Level 1 addresses lookups per mandant, as
                    // /DACs/{dac}/Mandants/{mandid}/LookUps/{name}. Since mandant was checked for
                    // null above, its own MandID is the one used.
                    url = $"/DACs/{RESTUtil.EncodeURLString(account.BO.DAC)}/Mandants/{RESTUtil.EncodeURLString((mandant ?? EDKMApplicationSource.Application.CurrentMandant).BO.MandID)}/LookUps/{RESTUtil.EncodeURLString(lookupname)}";
                    query = string.Empty;
                    sprachcode = EDKMApplicationSource.Application.SprachCode;
                    minapilevel = 1;

                    WebQueueProcessor.Current.EnqueueItem(rtype, url, query, minapilevel, null, null, maxValidTimestamp, 3, sprachcode, OperationTypeEnum.LookUpList, typeof(RR.V1_Level1.LookupItemRR), true, null, null, null, null, null, null, !maxValidTimestamp.HasValue);
                }
            }

            // Wraps each filtered local row in a LookUpItemBO. The order is the order in which the
            // rows came from the table query.
            return new ServiceResponse<List<LookUpItemBO>>(new List<LookUpItemBO>(ret.Select(x => new LookUpItemBO(x))));
        }

        #endregion LookUp
    }
}
