/*
 * Holds the Android app's single shared state: the current account, mandant, user and planning
 * type, the resident selection, lookup caches, SQLite connections and the web queue. It also runs
 * the background timers that check the server, refresh reports and log out idle users. The object
 * is created lazily through Current, and SetCurrentAccount is the pivot for everything else. It
 * closes both database connections and clears per-account caches, so the next DB or DBQueue access
 * opens the new account's files. SaveState and LoadState serialize the selection into State and
 * restore it after the process is recreated. They reload the persisted web queue the same way
 * SetCurrentAccount does.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SQLite;
using System.Net.Http;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared.REST;
using DORRIVIK.Droid.PlatformHelpers;
using DORRIVIK.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.WebQueue;
using DORRIVIK.Localizations;
using DORRIVIK.Shared.Backend.RR;
using Android.Content;
using AndroidX.AppCompat.App;
using Zendanix.Belmerel.Mobile;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Zendanix.Belmerel.Shared.Diagnostics;
using System.IO.Compression;
using Java.Interop;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Application singleton that extends XDroidApplicationBase and implements IEDKMApplication.
    /// Shared code reaches its translations, logging, known types and UI scheduler through that
    /// interface.
    /// </summary>
    public class EDKMApplication : XDroidApplicationBase, IEDKMApplication
    {
        #region Ctor, Singleton

        /// <summary>
        /// Protected so that instances come only from the Current getter. The logout command is
        /// wired here because LogoutCommand has no setter and returns this field.
        /// </summary>
        protected EDKMApplication() : base()
		{
            _logoutCommand = new PageCommand("LogoutCommand", () => { OnLogout(); });
            // Starts as "-" so that ApplicationVersionInfo shows a placeholder until a server
            // check fills in the real server version.
            ServerVersionInfo = "-";
        }

        public string BinFolderPath
        {
            get
            {
                // Needs a current account. With none, GetBinFolderPath dereferences a null account
                // and throws.
                return GetBinFolderPath(CurrentAccount);
            }
        }

        private string GetBinFolderPath(AccountBO account)
        {
            // One binary-data folder per account under the local data path. For example, account
            // ID 5 gives ".../BinData_5". ResetDB and PrepareDBExtract rely on the same naming.
            return Path.Combine(GetDataPath(), "BinData_" + account.ID.ToString());
        }

        public void SignalizeInstantMessage(string message)
        {
            // The toast is created on UITaskScheduler because Android widgets must be built on the
            // UI thread, and this method may be called from background threads.
            Task.Factory.StartNew(() => {
                Android.Widget.Toast.MakeText(Android.App.Application.Context, message, Android.Widget.ToastLength.Long).Show();
            }, CancellationToken.None, TaskCreationOptions.None, UITaskScheduler);
        }

        /// <summary>
        /// Returns true when the startup URL is an account-creation link, even if its parameters
        /// were missing or incomplete. Returns false for any other or empty URL, so the caller can
        /// go on with normal startup.
        /// </summary>
        public async Task<bool> HandleStartupParameters(string startupurl)
        {
            if (!string.IsNullOrEmpty(startupurl))
            {
                // lannolin://createaccount?accountname=TEST&address=http://test.example&dac=test&sslignore=false&conmode=otg
                if (startupurl.ToLower().StartsWith("lannolin://createaccount?") || startupurl.ToLower().StartsWith("lannolin://createaccount/?"))
                {
                    // Parsing only fails when there is no query part. An empty account name is
                    // also skipped, so a bare link changes nothing but is still reported as
                    // handled.
                    if (ExtractAccountParametersFromURL(startupurl, out string accountname,  out string serveraddress,  out string DAC,  out bool ssqlerrorignore, out ConnectionModeEnum conmode,  out bool fixedconmode,  out bool defaultaccount,  out string preferedwlan))
                    {
                        if (!string.IsNullOrEmpty(accountname))
                        {
                            // An existing account with the same name is updated in place rather
                            // than duplicated. A new account is created only when no name matches.
                            AccountBO account = (await Current.CoreBackend.GetAccounts()).Payload.FirstOrDefault(x => x.BO.Name == accountname);
                            if (account == null)
                            {
                                account = (await Current.CoreBackend.CreateAccount()).Payload;
                            }
                            // Every field is overwritten from the link, including ones the link
                            // did not mention. Those take the defaults set at the top of
                            // ExtractAccountParametersFromURL.
                            account.BO.Name = accountname;
                            account.BO.URL = serveraddress;
                            account.BO.DAC = DAC;
                            account.BO.IgnoreSSLError = ssqlerrorignore;
                            account.BO.FixedConnectionMode = fixedconmode;
                            account.BO.ConnectionMode = conmode;
                            account.BO.IsDefault = defaultaccount;
                            account.BO.PreferredWLAN = preferedwlan;
                            await Current.CoreBackend.WriteAccount(account);
                            // The account is written through the backend and then the application
                            // data is saved at once, so the new account survives an immediate
                            // restart.
                            Current.ForceSaveData();
                        }
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Parses the query part of a URL into account settings. Example: a query
        /// "accountname=A&amp;sslignore=true&amp;conmode=offline" yields name "A", SSL errors
        /// ignored, Offline mode, fixedconmode true and defaultaccount true. The out values start
        /// at defaults, so absent keys still come back with defined values.
        /// </summary>
        public bool ExtractAccountParametersFromURL(string url, out string accountname, out string serveraddress, out string DAC, out bool ssqlerrorignore, out ConnectionModeEnum conmode, out bool fixedconmode, out bool defaultaccount, out string preferedwlan)
        {
            accountname = null;
            serveraddress = null;
            DAC = null;
            ssqlerrorignore = false;
            // Defaults when a key is absent: occasionally-connected mode, a fixed connection mode,
            // and the account marked as default.
            conmode = ConnectionModeEnum.OccasionallyConnected;
            fixedconmode = true;
            defaultaccount = true;
            preferedwlan = null;

            // Only the text between the first and second '?' counts. A URL without '?' returns
            // false with all defaults.
            if (url.Split('?').Length >= 2)
            {
                string query = url.Split('?')[1];
                if (!string.IsNullOrEmpty(query))
                {
                    // Pairs without '=' are ignored. Keys match case-insensitively through
                    // ToLower, but values do not, so "sslignore=True" gives false.
                    foreach (var p in query.Split('&').Where(x => x.Contains('=')))
                    {
                        string[] parts = p.Split('=');
                        string left = parts[0];
                        // Only the value is URL-decoded with RESTUtil.DecodeURLString. The key is
                        // compared raw.
                        string right = RESTUtil.DecodeURLString(parts[1]);
                        switch (left.ToLower())
                        {
                            case "accountname":
                                accountname = right;
                                continue;
                            case "address":
                                serveraddress = right;
                                continue;
                            case "dac":
                                DAC = right;
                                continue;
                            case "sslignore":
                                ssqlerrorignore = right == "true" ? true : false;
                                continue;
                            case "conmode":
                                // Only "otg" and "offline" are recognised. Any other conmode value
                                // leaves the mode at its default.
                                switch (right)
                                {
                                    case "otg":
                                        conmode = ConnectionModeEnum.OccasionallyConnected;
                                        break;
                                    case "offline":
                                        conmode = ConnectionModeEnum.Offline;
                                        break;
                                }
                                // Each case continues the foreach, so unknown keys simply fall
                                // through the switch and are ignored.
                                continue;
                            case "fixedconmode":
                                fixedconmode = right == "true" ? true : false;
                                continue;
                            case "defaultaccount":
                                defaultaccount = right == "true" ? true : false;
                                continue;
                            case "wlan":
                                preferedwlan = right;
                                continue;
                        }
                    }

                    // True means a non-empty query was present, not that any known key was found.
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region Baseclass impl

        public override bool IsDebugMode
        {
            get
            {
                return false;
            }
        }

        protected override void OnPropertyChanged(string propertyName)
		{
            base.OnPropertyChanged(propertyName);
           
            // Checks the server as soon as the network comes back instead of waiting for the next
            // 20-second refresher pass. The returned task is not awaited, so the property change
            // is not delayed.
            if (propertyName == nameof(IsNetworkConnected) && IsNetworkConnected)
            {
                CheckServerAvailability(CancellationToken.None);
            }
        }
        #endregion

        #region Singleton

        private static object _current_lock2 = new object();

        public static new EDKMApplication Current
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                // Creation and reading share one lock, so concurrent first calls still produce a
                // single instance stored in the base class's Current.
                lock (_current_lock2)
                {
                    if (XDroidApplicationBase.Current == null)
                    {
                        XDroidApplicationBase.Current = new EDKMApplication();
                    }
                    return XDroidApplicationBase.Current as EDKMApplication;
                }
            }
        }
        #endregion

        #region Application data and diagnostics

        private object _dataContext_lock = new object();

        public override string DataContextFilename
        {
            get
            {
                // File name the base class uses for the application data context. EDKMData is the
                // type created for it in CreateApplicationDataContext.
                return "EDKMData.xml";
            }
        }

        public override string ApplicationName
        {
            get
            {
                return "EDKM";
            }
        }

        public string ServerVersionInfo
        {
            get;
            set;
        }

        public override string ApplicationVersionInfo
        {
            get
            {
                return string.Format("{0}.{1}.{2}.{3} ({4})", ApplicationVersion.Major, ApplicationVersion.Minor, ApplicationVersion.Build, ApplicationVersion.Revision, ServerVersionInfo);
            }
        }

        public override string ApplicationInstalationID
        {
            get
            {
                // Reads the installation ID from the data context, so it needs DataContext to be
                // loaded.
                return DataContext.InstallationID.ToString();
            }
        }

        public override bool HandleUnhandledException(Exception exceptionObject)
        {
            // The base handler runs first. The failure flag is then set through BelmerelTask.Sync
            // before the log is built.
            base.HandleUnhandledException(exceptionObject);
            BelmerelTask.Sync(() => { return SetAppFailedFlag(); });

            List<ErrorAttachmentLog> attachments = new List<ErrorAttachmentLog>();
            try
            {
                // The error log is written to errorlog.txt in the temp folder. Any failure while
                // building or writing it is swallowed, so the crash path itself cannot throw from
                // here.
                string errorlog = BelmerelTask.Sync<string>(() => { return BuildErrorLog(); }, null);
                using (StreamWriter writer = File.CreateText(Path.Combine(TempFolderPath, "errorlog.txt")))
                {
                    writer.Write(errorlog);
                    writer.Flush();
                    writer.Close();
                }
                attachments.Add(ErrorAttachmentLog.AttachmentWithText(errorlog, "errorlog.txt"));
            }
            catch
            {
            }

            // Returning false reports the exception as not handled to the base class.
            return false;
        }

        protected override void OnTrackEvent(string eventName, Dictionary<string, string> eventParameters)
        {
            base.OnTrackEvent(eventName, eventParameters);
            // Each tracked event is forwarded to App Center Analytics after the base
            // implementation has run.
            Analytics.TrackEvent(eventName, eventParameters);
        }

        protected override void OnTrackException(Exception exceptionObject, Dictionary<string, string> exceptionParameters, params (string, string)[] attachments)
        {
            base.OnTrackException(exceptionObject, exceptionParameters, attachments);
            // Without attachments the simpler TrackError overload is used. Otherwise each tuple
            // becomes a text attachment.
            if (!attachments.Any())
            {
                Crashes.TrackError(exceptionObject, exceptionParameters);
                return;
            }

            // In each tuple Item1 is the attachment file name and Item2 its text, matching
            // AttachmentWithText's text-then-file-name parameters.
            Crashes.TrackError(exceptionObject, exceptionParameters, attachments.Select(x => ErrorAttachmentLog.AttachmentWithText(x.Item2, x.Item1)).ToArray());
        }

        /// <summary>
        /// Shared lock object handed to callers that need to coordinate changes to the data
        /// context. The property itself only returns it.
        /// </summary>
        public object DataContextLock
        {
            get
            {
                return _dataContext_lock;
            }
        }

        public new EDKMData DataContext
        {
            get
            {
                // Hides the base DataContext with a typed view. The cast holds because
                // CreateApplicationDataContext always creates an EDKMData.
                return (EDKMData)base.DataContext;
            }
            set
            {
                base.DataContext = value;
            }
        }

        public override IApplicationDataContext CreateApplicationDataContext()
        {
            return new EDKMData();
        }

        protected override bool SaveData()
        {
            // The base save runs first, and its result is what the method returns. The user write
            // below does not affect it.
            bool result = base.SaveData();

            if (CurrentUser != null)
            {
                StringBuilder sb = new StringBuilder();
                // Flattens the recent resident IDs into a comma list. For example, [7, 3, 9]
                // builds "7,3,9," and Trim(',') leaves "7,3,9", which the RecentBewohner getter
                // splits and parses back.
                foreach (int id in RecentBewohner)
                {
                    sb.Append(id);
                    sb.Append(",");
                }
                CurrentUser.BO.RecentBewohner = sb.ToString().Trim(',');

                var lookuphitmanager = CurrentLookupHitManager;
                if (lookuphitmanager != null)
                {
                    // Stores the lookup hit manager's state on the user record, so
                    // PreloadLookupCaches can restore it at the next login.
                    CurrentUser.BO.LookUpPreloadData = lookuphitmanager.GetState();
                }

                // The user, with the recent list and preload data, is persisted through the core
                // backend for the current account.
                BelmerelTask.Sync(() => { return Current.CoreBackend.WriteUser(CurrentAccount, CurrentUser); });
            }

            return result;
        }

        /// <summary>
        /// Puts the current selection into State under fixed keys that LoadState reads back. The
        /// same key names must be used on both sides.
        /// </summary>
        protected override void SaveState()
        {
            base.SaveState();

            if (CurrentAccount != null)
            {
                State.Set<string, object>("CurrentAccount", CurrentAccount.BO);
                // Registers the runtime type of each stored object so the state serializer can
                // handle it. Without this, subtypes saved here could not be read back.
                AddKnownType(CurrentAccount.BO.GetType());
            }

            if (CurrentMandant != null)
            {
                State.Set<string, object>("CurrentMandant", CurrentMandant.BO);
                AddKnownType(CurrentMandant.BO.GetType());
            }

            if (CurrentUser != null)
            {
                State.Set<string, object>("CurrentUser", CurrentUser.BO);
                // Access rights are stored as an object array of their definition objects.
                // LoadState casts them back to AccessRightDefBO.
                State.Set<string, object>("CurrentUserRights", CurrentUser.AccessRights.Select(x => x.BO).Cast<object>().ToArray());
                AddKnownType(CurrentUser.BO.GetType());

                if (CurrentUser.AccessRights.FirstOrDefault() != null)
                {
                    // Only the first right's type is registered, since all entries are taken to
                    // share one type.
                    AddKnownType(CurrentUser.AccessRights.First().BO.GetType());
                }
            }

            if (CurrentPlanungTyp != null)
            {
                State.Set<string, object>("CurrentPlanungTyp", CurrentPlanungTyp.BO);
                AddKnownType(CurrentPlanungTyp.BO.GetType());
            }

            // Booleans and enums are stored as ints, such as 1/0 for the logout command and the
            // numeric connection mode, and converted back in LoadState.
            State.Set<string, object>("LogoutCommandEnabled", LogoutCommand.Enabled ? 1 : 0);
            State.Set<string, object>("WebQueueOperationMode", (int)WebQueueOperationMode);
            State.Set<string, object>("CurrentBewohnerList", CurrentBewohnerList.ToArray());

            if (CurrentBewohner != null)
            {
                State.Set<string, object>("CurrentBewohnerID", CurrentBewohner.ID);
            }
            else
            {
                // -1 marks "no resident selected". LoadState then looks for an ID of -1 in the
                // list and normally finds none, which leaves the selection null.
                State.Set<string, object>("CurrentBewohnerID", -1);
            }

            if (CurrentLookupHitManager != null)
            {
                string hitmanagerstate = CurrentLookupHitManager.GetState();
                State.Set<string, object>("CurrentLookupHitManager", hitmanagerstate);

                if (CurrentUser != null)
                {
                    CurrentUser.BO.LookUpPreloadData = hitmanagerstate;
                    // The hit manager state is also pushed to the user record here, so it is kept
                    // even if the process is killed after saving state.
                    BelmerelTask.Sync(() => { return Current.CoreBackend.WriteUser(CurrentAccount, CurrentUser); });
                }
            }
        }

        /// <summary>
        /// Rebuilds the business objects from the definition objects saved by SaveState. When an
        /// account was active, it also reopens that account's queue in the background.
        /// </summary>
        protected override bool LoadState()
        {
            bool result = base.LoadState();

            // Each saved definition is wrapped again in its business object. A missing entry
            // clears the corresponding current value rather than keeping a stale one.
            AccountDefBO accountdef = State.Get<string, AccountDefBO>("CurrentAccount");
            if (accountdef != null)
                CurrentAccount = new AccountBO(accountdef);
            else
                CurrentAccount = null;

            MandantDefBO mandantdef = State.Get<string, MandantDefBO>("CurrentMandant");
            if (mandantdef != null)
                CurrentMandant = new MandantBO(mandantdef);
            else
                CurrentMandant = null;

            UserDefBO userdef = State.Get<string, UserDefBO>("CurrentUser");
            if (userdef != null)
            {
                // The rights array is read only when a user was saved, and it is expected to be
                // present in that case.
                IEnumerable<AccessRightDefBO> rights = State.Get<string, object[]>("CurrentUserRights").Cast<AccessRightDefBO>();
                CurrentUser = new UserBO(userdef, rights);
            }
            else
            {
                CurrentUser = null;
            }

            LookUpItemDefBO planungtypdef = State.Get<string, LookUpItemDefBO>("CurrentPlanungTyp");
            if (planungtypdef != null)
                CurrentPlanungTyp = new LookUpItemBO(planungtypdef);
            else
                CurrentPlanungTyp = null;

            if (CurrentAccount != null)
            {
                int operationmode = State.Get<string, int>("WebQueueOperationMode");
                // Enum.TryParse accepts the numeric text, so the stored int maps straight back to
                // its ConnectionModeEnum value.
                if (Enum.TryParse(operationmode.ToString(), out ConnectionModeEnum connectionmode))
                {
                    Current.WebQueueOperationMode = connectionmode;
                }

                // The database update check runs first. Only in its continuation is the queue
                // database read, so queue rows are loaded after any schema upgrade.
                Current.DBUpdateBackend.CheckAndUpdateDB(Current.BinFolderPath).ContinueWith((Task<ServiceResponse<bool>> t) =>
                {
                    // Reactivate disrupted items of the webqueue db
                    List<WebQueueItem> queueitems;
                    lock (Current.DBQueueLock)
                    {
                        // Queue rows are read under DBQueueLock so that no other writer uses the
                        // queue connection at the same time.
                        queueitems = DBQueue.Table<WebQueueItem>().ToList();
                    }

                    foreach (WebQueueItem item in queueitems.ToList())
                    {
                        // An item left in Processing was cut off when the process ended. Setting
                        // it back to Waiting lets the processor try it again.
                        if (item.State == QueueItemStateEnum.Processing)
                            item.State = QueueItemStateEnum.Waiting;

                        if (item.Predecessor != null)
                        {
                            // If the predecessor an item waits for no longer exists in the table,
                            // the item is set to Waiting too, so it is not blocked forever.
                            if (queueitems.FirstOrDefault(x => x.ID == item.Predecessor.Value) == null)
                            {
                                item.State = QueueItemStateEnum.Waiting;
                            }
                        }
                    }

                    lock (WebQueueLock)
                    {
                        // The in-memory queue is replaced as a whole under WebQueueLock, so
                        // readers never see a half-filled list.
                        WebQueue.Clear();
                        WebQueue.AddRange(queueitems);
                    }

                    // Waits on ApplicationAliveEvent before the queue processor is started. This
                    // holds processing back until the application signals it is alive.
                    Current.ApplicationAliveEvent.WaitOne();
                    WebQueueProcessor.Current.Start();
                });
            }

            // Any stored value other than 0 enables the logout command, matching the 1/0 written
            // by SaveState.
            LogoutCommand.Enabled = State.Get<string, int>("LogoutCommandEnabled") != 0;

            CurrentBewohnerList.Clear();
            BewohnerBO[] bewohnerlist = State.Get<string, BewohnerBO[]>("CurrentBewohnerList");
            if (bewohnerlist != null)
            {
                CurrentBewohnerList.AddRange(bewohnerlist);
            }

            int tmpbewid = State.Get<string, int>("CurrentBewohnerID");
            // The selected resident is looked up by ID in the restored list rather than stored
            // separately, so it always points to an element of CurrentBewohnerList.
            CurrentBewohner = CurrentBewohnerList.FirstOrDefault(x => x.ID == tmpbewid);

            string hitmanagerstate = State.Get<string, string>("CurrentLookupHitManager");
            if (!string.IsNullOrEmpty(hitmanagerstate))
            {
                // A fresh hit manager is created only when saved state exists. Otherwise
                // CurrentLookupHitManager keeps whatever value it had.
                CurrentLookupHitManager = new LookUpHitManager();
                CurrentLookupHitManager.RestoreState(hitmanagerstate);
            }

            return result;
        }

        public async Task<string> BuildErrorLog()
        {
            string errorlog = string.Empty;
            using (Stream stream = await GetErrorLog())
            {
                if (stream != null)
                {
                    // Reads at most 1,000,000 bytes of the stored log. For example, a
                    // 2,500,000-byte log contributes only its first 1,000,000 bytes, and the cap
                    // also keeps the int cast in range.
                    int length = (int)Math.Min(stream.Length, 1000000L);
                    byte[] buffer = new byte[length];
                    stream.Read(buffer, 0, length);
                    // The bytes are decoded as UTF-8. A missing log stream gives an empty log text
                    // instead of an error.
                    errorlog = new string(Encoding.UTF8.GetChars(buffer));
                }
                else
                {
                    errorlog = string.Empty;
                }

                StringBuilder sb = new StringBuilder();
                // Device information comes first, then a header line, then the log text.
                // HandleUnhandledException, PrepareDBExtract and SendErrorLog all use this layout.
                sb.Append(GetDeviceInfo());
                sb.Append("Errorlog:\r\n\r\n\r\n\r\n");
                sb.Append(errorlog);
                errorlog = sb.ToString();
            }

            return errorlog;
        }

        public string GetDeviceInfo()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(string.Format("EDKMVersion: {0}\r\n", ApplicationVersionInfo));
            sb.Append(string.Format("EDKMFolder: {0}\r\n", GetDataPath()));
            sb.Append(string.Format("EDKMInstallationID: {0}\r\n", DataContext.InstallationID));
            // Without a current account, placeholder dashes are written instead of URL and DAC.
            if (CurrentAccount != null)
                sb.Append(string.Format("Server URL/DAC: {0}/{1}\r\n", CurrentAccount.BO.URL, CurrentAccount.BO.DAC));
            else
                sb.Append("Server URL/DAC: -/-\r\n");
            sb.Append(string.Format("DeviceID: {0}\r\n", DeviceID));
            sb.Append(string.Format("DeviceSKU: {0}\r\n", DeviceSKU));
            sb.Append(string.Format("DeviceName: {0}\r\n", DeviceName));
            sb.Append(string.Format("Screen: {0}\r\n", ScreenInfo));
            sb.Append(string.Format("IP: {0}\r\n", IP));
            // The null-conditional reads leave the value empty when there is no account, user or
            // mandant. With no mandant, the mandant line reads " - ".
            sb.Append(string.Format("Customer: {0}\r\n", CurrentAccount?.BO.CustomerInfo));
            sb.Append(string.Format("User: {0}\r\n", CurrentUser?.BO.Kuerzel));
            sb.Append(string.Format("Mandant: {0}\r\n", CurrentMandant?.BO.Name + " - " + CurrentMandant?.BO.MandID));
            return sb.ToString();
        }

        public string MobileServicePath
        {
            get
            {
                return "MobileServiceV1.svc";
            }
        }

        public string BuildMobileUri(string path, string query)
        {
            // Needs a current account, whose URL is the base. MobileServicePath and the given path
            // and query are appended by RESTUtil.BuildUri.
            return RESTUtil.BuildUri(CurrentAccount.URL, Current.MobileServicePath, path, query);
        }

        public override void Initialize()
        {
            // The base initialization runs before any known types are added, so the base list
            // already exists when AddKnownType extends it.
            base.Initialize();

            AddKnownType(typeof(AccountBO));
            AddKnownType(typeof(AccountBO[]));
            AddKnownType(typeof(AccountDefBO));
            AddKnownType(typeof(AccountDefBO[]));
            AddKnownType(typeof(BewohnerBO));
            AddKnownType(typeof(BewohnerBO[]));
            AddKnownType(typeof(BewohnerDefBO));
            AddKnownType(typeof(BewohnerDefBO[]));
            // The object[] type is registered so that SaveState's arrays, such as the access
            // rights, can be serialized.
            AddKnownType(typeof(object[]));
            // The screens' state holds the members their view logics mark [ViewLogicState]. The
            // serializer takes no two types of one contract name (a list of accounts and the array
            // above): the first one known stays.
            var contracts = new System.Runtime.Serialization.XsdDataContractExporter();
            // Looks at every view logic type in the shared assembly and takes only the fields and
            // properties that each type itself declares with [ViewLogicState].
            foreach (var member in typeof(DORRIVIK.Shared.VL.EDKMViewLogicBase).Assembly.GetTypes().Where(t => typeof(ViewLogicBase).IsAssignableFrom(t))
                .SelectMany(t => t.GetMembers(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                .Where(m => m.IsDefined(typeof(ViewLogicStateAttribute), false)))
            {
                // A member carrying the attribute is either a field or a property. Any other
                // member kind would fail this cast.
                Type type = member is System.Reflection.FieldInfo field ? field.FieldType : ((System.Reflection.PropertyInfo)member).PropertyType;
                // A type is added only if no known type maps to the same schema name, so the first
                // registered type for a contract name wins.
                if (!KnownTypes.Any(x => contracts.GetSchemaTypeName(x) == contracts.GetSchemaTypeName(type)))
                    AddKnownType(type);
            }

            // Queue changes, the five-second time tick and server availability changes are routed
            // to handlers that refresh the bound properties.
            EventBroadcaster.Current.SubscribeEvent<WebQueueChangedEventArgs>(QueueChanged);
            EventBroadcaster.Current.SubscribeEvent<DORRIVIK.Shared.WebQueue.DateTimeChangedEventArgs>(DateTimeChanged);
            EventBroadcaster.Current.SubscribeEvent<DORRIVIK.Shared.WebQueue.ServerAvailabilityChangedEventArgs>(ServerAvailabilityChanged);
        }
        #endregion

        #region System service methods

        /// <summary>
        /// Shared cancellation source for the three refresher threads. A non-null value means they
        /// are running, and StopBackgroundRefreshers disposes it and clears it.
        /// </summary>
        private CancellationTokenSource _refreshersTCS = null;
        private object _refreshers_lock = new object();
        private Thread _timeRefresherThread = null;
        private Thread _serverAvailabilityThread = null;
        private Thread _downloadableReportsThread = null;

        private CancellationTokenSource _cancelMonitoringUserActivity = null;
        private object _cancelMonitoringUserActivity_lock = new object();

        /// <summary>
        /// Time of the last user activity. CheckForAutoLogout compares it with the account's
        /// auto-logoff timeout.
        /// </summary>
        private DateTimeOffset _lastactivity = DateTimeOffset.Now;
        private object _lastactivity_lock = new object();

        private bool _isWebWarning = false;
        /// <summary>
        /// Written only through the IsServerAvailable setter, which fires events and kicks or
        /// pauses the queue on each change.
        /// </summary>
        private bool _isServerAvailable = false;
        private object _isServerAvailable_lock = new object();

        private EDKMSettings _settings = null;
        private AccountSettings _accountSettings = null;
        private object _settings_lock = new object();
        private object _accountSettings_lock = new object();
        /// <summary>
        /// Maximum number of entries AddRecentBewohner keeps in the recent resident list.
        /// </summary>
        private const int _recentQueueLength = 30;
        /// <summary>
        /// Parsed lazily from the current user's RecentBewohner text. It is set to null when the
        /// user changes so that it is parsed again.
        /// </summary>
        private List<int> _recentBewohner = null;
        private object _recentBewohner_lock = new object();

        private CoreBackend _coreBackend = null;
        private object _coreBackend_lock = new object();
        private DBUpdateBackend _dbUpdateBackend = null;
        private object _dbUpdateBackend_lock = new object();

        private AccountBO _currentAccount = null;
        private object _currentAccount_lock = new object();

        private string _webQueueUpCount = null;
        private string _webQueueDownCount = null;
        private string _webqueueStatus = string.Empty;
        private bool _webqueueError = false;
        /// <summary>
        /// Starting mode before any account is chosen. The WebQueueOperationMode setter reacts only
        /// to later changes.
        /// </summary>
        private ConnectionModeEnum _webQueueOperationMode = ConnectionModeEnum.OccasionallyConnected;
        private WebQueueItem _webQueueCurrentItem = null;

        private bool _emergencyMode = false;

        private object _platformDependentHelpers_lock = new object();
        private IPlatformDependentHelpers _platformDependentHelpers = null;

        private object _binaryDataHelper_lock = new object();
        private BinaryDataHelper _binaryDataHelper = null;

        private PageCommand _logoutCommand = null;
        private object _logoutRequested_lock = new object();
        /// <summary>
        /// Set once an automatic logout has been started, so the periodic check does not queue a
        /// second logout.
        /// </summary>
        private bool _logoutRequested = false;

        #region System helpers

        public string ContextInfoString
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                if (CurrentAccount != null)
                    sb.AppendFormat("{0} / ", CurrentAccount.BO.Name);
                if (CurrentMandant != null)
                    sb.AppendFormat("{0} / ", CurrentMandant.BO.MandID);
                if (CurrentPlanungTyp != null)
                    sb.AppendFormat("{0}", CurrentPlanungTyp.BO.Bezeichnung);

                string result = sb.ToString().Trim();
                // Trim only removes the trailing space, so the separator is cut off by hand when
                // the last part is missing.
                if (result.EndsWith(" /"))
                    result = result.Substring(0, result.Length-2);

                return result;
            }
        }

        public string SprachCode
        {
            get
            {
                // Culture name of the current UI culture, for example "de-CH".
                return System.Globalization.CultureInfo.CurrentUICulture.Name;
            }
        }

        public DateTime CurrentDateTime
        {
            get
            {
                // DateTimeChanged raises a property change for this every five seconds, so
                // bindings re-read the clock.
                return DateTime.Now;
            }
        }

        #endregion
        #endregion

        #region App services

        private void TimeRefresher()
        {
            // Fires a DateTimeChangedEventArgs every 5,000 ms until the refreshers are cancelled.
            // DateTimeChanged updates the clock binding and the web warning from it.
            while (!_refreshersTCS.Token.IsCancellationRequested)
            {
                EventBroadcaster.Current.FireEvent(new DORRIVIK.Shared.WebQueue.DateTimeChangedEventArgs());
                Task.Delay( 5000, _refreshersTCS.Token).Sync();
            }
        }

        /// <summary>
        /// Checks the server every 20,000 ms while the refreshers run. The availability result
        /// reaches the UI through IsServerAvailable.
        /// </summary>
        private void ServerAvailabilityRefresher()
        {
            while (!_refreshersTCS.Token.IsCancellationRequested)
            {
                CheckServerAvailability(_refreshersTCS.Token).Sync();
                Task.Delay(20000, _refreshersTCS.Token).Sync();
            }
        }

        private void DownloadableReportsRefresher()
        {
            while (!_refreshersTCS.Token.IsCancellationRequested)
            {
                // The current values are read into locals once per pass, so the checks and the
                // call below all see the same snapshot.
                var currentaccount = CurrentAccount;
                var currentbewohnerlist = CurrentBewohnerList;
                var currentmandant = CurrentMandant;
                var currentuser = CurrentUser;
                var operationmode = WebQueueOperationMode;

                // Reports are refreshed only for servers at API level V8 or higher, with at least
                // one resident selected, a mandant and a user set, and the app in
                // occasionally-connected mode.
                if (currentaccount != null && currentaccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V8
                    && currentbewohnerlist != null && currentbewohnerlist.Count > 0
                    && currentmandant != null 
                    && currentuser != null
                    && operationmode == ConnectionModeEnum.OccasionallyConnected)
                {
                    // The global IDs of all selected residents are passed together with the user's
                    // login and password.
                    CoreBackend.ScheduleDownloadedReportsRefresh(currentaccount, currentmandant, currentuser.BO.Login, currentuser.BO.Password, currentbewohnerlist.Select(x => x.GlobalID).ToList()).Sync();
                    // Wait a while according to the delay
                    Task.Delay(EDKMApplicationSource.Application.CurrentAccountSettings.MOB_ReportRefreshInterval*60*1000, _refreshersTCS.Token).Sync();
                }
                else
                {
                    // When the conditions are not met, the loop checks again after 10,000 ms.
                    Task.Delay(10000, _refreshersTCS.Token).Sync();
                }
            }
        }

        public void StartBackgroundRefreshers()
        {
            lock (_refreshers_lock)
            {
                // Runs only when no cancellation source exists. Repeated calls while the
                // refreshers run do nothing until StopBackgroundRefreshers clears it.
                if (_refreshersTCS == null)
                {
                    _refreshersTCS = new CancellationTokenSource();

                    // A thread is replaced only if it is missing or not in the Running state. Each
                    // new thread reads the fresh _refreshersTCS created above.
                    if (_timeRefresherThread == null || _timeRefresherThread.ThreadState != ThreadState.Running)
                    {
                        _timeRefresherThread = new System.Threading.Thread(TimeRefresher);
                        _timeRefresherThread.Start();
                    }

                    if (_serverAvailabilityThread == null || _serverAvailabilityThread.ThreadState != ThreadState.Running)
                    {
                        _serverAvailabilityThread = new System.Threading.Thread(ServerAvailabilityRefresher);
                        _serverAvailabilityThread.Start();
                    }
                 
                    if (_downloadableReportsThread == null || _downloadableReportsThread.ThreadState != ThreadState.Running)
                    {
                        _downloadableReportsThread = new System.Threading.Thread(DownloadableReportsRefresher);
                        _downloadableReportsThread.Start();
                    }
                }
            }
        }

        public async Task StopBackgroundRefreshers()
        {
            lock (_refreshers_lock)
            {
                if (_refreshersTCS != null)
                {
                    // Cancels the shared token and then joins all three threads before disposing
                    // the source. This way no loop still reads a disposed token.
                    _refreshersTCS.Cancel();
                    _timeRefresherThread.Join();
                    _serverAvailabilityThread.Join();
                    _downloadableReportsThread.Join();
                    _timeRefresherThread = null;
                    _serverAvailabilityThread = null;
                    _downloadableReportsThread = null;
                    _refreshersTCS.Dispose();
                    _refreshersTCS = null;
                }
            }

            // Marking the server unavailable fires the availability event and, in
            // occasionally-connected mode, pauses the queue processor.
            IsServerAvailable = false;
        }

        public override void Activated(ApplicationExecutionState previousState)
		{
            base.Activated(previousState);
            // Coming back to the foreground checks the idle time at once, so a device that sat
            // unused in the background logs out immediately.
            CheckForAutoLogout();
        }

        public void StartMonitoringUserActivity()
        {
            CancellationToken ct;
            lock (_cancelMonitoringUserActivity_lock)
            {
                // Only one monitor runs at a time. A second call while one is active returns
                // without starting another.
                if (_cancelMonitoringUserActivity != null)
                    return;

                _cancelMonitoringUserActivity = new CancellationTokenSource();
                ct = _cancelMonitoringUserActivity.Token;
            }

            // Starting the monitor counts as activity, so the idle time begins at zero.
            SignalizeUserActivity();

            Task.Factory.StartNew(() =>
            {
                do
                {
                    // The check runs under _lastactivity_lock, so it cannot interleave with
                    // SignalizeUserActivity, and only while an account is set.
                    lock (_lastactivity_lock)
                    {
                        if (Current.CurrentAccount != null)
                        {
                            CheckForAutoLogout();
                        }
                    }

                    // The monitor checks every 20,000 ms, so a logout can come up to about 20
                    // seconds after the timeout has passed.
                    Task.Delay(20000, ct).Sync();
                } while (!ct.IsCancellationRequested);
            }, _cancelMonitoringUserActivity.Token);
        }

        private void CheckForAutoLogout()
        {
            lock (_logoutRequested_lock)
            {
                // Once a logout has been requested, later checks return at once, until
                // LogoutRequested is set back to false.
                if (LogoutRequested)
                    return;

                // The timeout is in minutes with a floor of 1. For example, a setting of 0 gives 1
                // minute and a setting of 15 gives 15 minutes.
                TimeSpan auloto = new TimeSpan(0, Current.CurrentAccountSettings.MOB_AutoLogoffTimeout < 1 ? 1 : Current.CurrentAccountSettings.MOB_AutoLogoffTimeout, 0);
                // The logout happens only when the idle time is longer than the timeout and the
                // account settings have auto-logoff switched on.
                if (DateTimeOffset.Now - _lastactivity > auloto && EDKMApplication.Current.CurrentAccountSettings.MOB_AutoLogoff)
                {
                    LogoutRequested = true;
                    // The command runs on the UI scheduler, and only if it can currently execute,
                    // for example while it is still enabled.
                    Task.Factory.StartNew(() =>
                    {
                        if (LogoutCommand.CanExecute(null))
                        {
                            LogoutCommand.Execute(null);
                        }
                    }, CancellationToken.None, TaskCreationOptions.None, Current.UITaskScheduler);
                }
            }           
        }

        public void SignalizeUserActivity()
        {
            lock (_lastactivity_lock)
            {
                // The activity time is updated under the same lock the monitor uses, so a check
                // never reads it while it is being written.
                _lastactivity = DateTimeOffset.Now;
            }
        }

        public void StopMonitoringUserActivity()
        {
            lock (_cancelMonitoringUserActivity_lock)
            {
                if (_cancelMonitoringUserActivity != null)
                {
                    _cancelMonitoringUserActivity.Cancel();
                    // Setting the source to null allows StartMonitoringUserActivity to start a
                    // fresh monitor later.
                    _cancelMonitoringUserActivity = null;
                }
            }
        }

        private async Task CheckServerAvailability(CancellationToken canceltoken)
        {
            // No check for WiFi needed we could sit in a tunnel without WiFi connection but able to reach an above server

            AccountBO currentaccount = null;
            // Reads the account under _currentAccount_lock and returns early when no account or
            // account settings exist. Without an account there is no server to ask.
            lock (_currentAccount_lock)
            {
                if (CurrentAccount == null || CurrentAccountSettings == null)
                    return;

                currentaccount = CurrentAccount;
            }

            var client = WebUtil.CreateEDKMClient();
            // A 5-second timeout keeps one check short compared with the 20-second refresher
            // cycle.
            client.Timeout = new TimeSpan(0, 0, 0, 5);

            // Sends a GET to the mobile service's /ServiceInfo endpoint of the current account.
            var httprequest = new System.Net.Http.HttpRequestMessage() { Method = System.Net.Http.HttpMethod.Get, RequestUri = new Uri(EDKMApplication.Current.BuildMobileUri("/ServiceInfo", null), UriKind.Absolute) };
            try
            {
                var response = await client.SendAsync(httprequest, canceltoken);
                // A response that is not a success code changes nothing: availability stays as it
                // was and no offline handling runs.
                if (response.IsSuccessStatusCode)
                {
                    try
                    {
                        Stream s = await response.Content.ReadAsStreamAsync();
                        ServiceInfoRR si = RESTUtil.DeserializeFromJson<ServiceInfoRR>(s);
                        // The server version shown in ApplicationVersionInfo is updated, and a
                        // property change is raised so bindings re-read it.
                        ServerVersionInfo = si.ServerVersionInfo;
                        OnPropertyChanged("ApplicationVersionInfo");
                        // When the server's API level differs from the stored one, the in-memory
                        // account is updated on the UI scheduler and the stored copy is written
                        // through the backend.
                        if (currentaccount.BO.MaxApiVersion != si.MaxLevel)
                        {
                            Task.Factory.StartNew(() => {
                                currentaccount.BO.MaxApiVersion = si.MaxLevel;
                            }, CancellationToken.None, TaskCreationOptions.None, Current.UITaskScheduler);

                            var account = await CoreBackend.GetAccount(currentaccount.ID);
                            if (account != null)
                            {
                                account.Payload.BO.MaxApiVersion = si.MaxLevel;
                                await CoreBackend.WriteAccount(account.Payload);
                            }
                        }
                        // A reachable server clears the WLAN-mismatch timestamp, so the next
                        // outage can show the mismatch dialog at once.
                        Settings.LastTimeWLANMismatchSignalized = null;
                    }
                    catch (Exception)
                    {
                        // A reply that cannot be parsed resets the version to "-", but the server
                        // still counts as available below.
                        ServerVersionInfo = "-";
                        OnPropertyChanged("ApplicationVersionInfo");
                    }

                    IsServerAvailable = true;
                    // LastTimeServerAvailable is the base for HandleServerUnavailable's
                    // offline-duration check.
                    Settings.LastTimeServerAvailable = DateTime.Now;

                }
            }
            catch (HttpRequestException)
            {
                HandleServerUnavailable();
            }
            catch (Exception)
            {
                // A cancelled check, for example when the refreshers stop, ends quietly without
                // marking the server as unavailable.
                if (canceltoken.IsCancellationRequested)
                    return;

                HandleServerUnavailable();
            }
        }

        private void HandleServerUnavailable()
        {
            // Marking the server unavailable pauses the queue in occasionally-connected mode
            // through the IsServerAvailable setter.
            IsServerAvailable = false;
            ServerVersionInfo = "-";
            OnPropertyChanged("ApplicationVersionInfo");

            // The offline warning and WLAN checks below apply only in occasionally-connected mode.
            // In offline mode an unreachable server is expected.
            if (WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
 
                // Check last time server was available, if longer than x hours
                if (Settings.LastTimeServerAvailable == null ||
                    (DateTime.Now - Settings.LastTimeServerAvailable.Value).TotalMinutes > CurrentAccountSettings.MOB_HoursOfflineWarningTimeout * 60)
                {
                    // Log server unreachable error only if it went into unreachable before
                    // We avoid logging every time the server is unreachable (i.e. during first use)
                    if (Settings.LastTimeServerAvailable != null)
                    {
                        // An error is reported only when the server was reachable before and has
                        // now been gone longer than the timeout. The timeout is in hours, compared
                        // as minutes: 4 hours gives 240 minutes.
                        string title = "Server unreachable";
                        var exceptionParameters = new Dictionary<string, string>()
                        {
                            { "Customer", CurrentAccount?.BO.CustomerInfo },
                            { "DeviceID", DeviceID },
                            { "DeviceSKU", DeviceSKU },
                            { "DeviceName", DeviceName },
                            { "Timeout", new TimeSpan(CurrentAccountSettings.MOB_HoursOfflineWarningTimeout, 0, 0).TotalHours.ToString("N1") + " hours" },
                            { "SSID", SSID },
                            { "PreferredSSID", CurrentAccount?.BO.PreferredWLAN },
                            { "IP", IP ?? " - " },
                            { "Server URL", CurrentAccount?.BO.URL ?? " - " }
                        };

                        StringBuilder msgbuilder = new StringBuilder();
                        foreach (var c in exceptionParameters)
                        {
                            // The same parameters make up the message body, one "key: value" line
                            // each.
                            msgbuilder.AppendLine(c.Key + ": " + c.Value);
                        }

                        // The online error log is sent without waiting for the result. The
                        // exception is tracked with the same parameters.
                        _ = EDKMApplicationSource.Application.CoreBackend.SendErrorLogOnline(EDKMApplicationSource.Application.CurrentAccount, Guid.Empty, title, msgbuilder.ToString());
                        EDKMApplicationSource.Application.TrackException(new Exception(title), exceptionParameters);
                    }

                    // The timestamp is reset here, so the next report comes one full timeout later
                    // instead of on every failed check.
                    Settings.LastTimeServerAvailable = DateTime.Now;
                }

                if (IsNetworkConnected)
                {
                    // Check prefered wlan stuff
                    string preferredwlan = null;
                    // The preferred WLAN from the account settings wins and is copied onto the
                    // account when it differs. Otherwise the account's own stored value is used.
                    if (!string.IsNullOrEmpty(CurrentAccountSettings.MOB_PreferredWLAN))
                    {
                        preferredwlan = CurrentAccountSettings.MOB_PreferredWLAN;
                        if (CurrentAccount.BO.PreferredWLAN != preferredwlan)
                        {
                            CurrentAccount.BO.PreferredWLAN = preferredwlan;
                            CoreBackend.WriteAccount(CurrentAccount);
                        }
                    }
                    else if (!string.IsNullOrEmpty(CurrentAccount.BO.PreferredWLAN))
                    {
                        preferredwlan = CurrentAccount.BO.PreferredWLAN;
                    }

                    // The check runs only when both a preferred network and the current SSID are
                    // known.
                    if (!string.IsNullOrEmpty(preferredwlan) && !string.IsNullOrEmpty(SSID))
                    {
                        if (preferredwlan != SSID)
                        {
                            // The dialog is shown at most once per MOB_WLANMismatchWarningTimeout
                            // minutes. A successful server check clears the timestamp.
                            if (Settings.LastTimeWLANMismatchSignalized == null || (DateTime.Now - Settings.LastTimeWLANMismatchSignalized.Value).TotalMinutes > CurrentAccountSettings.MOB_WLANMismatchWarningTimeout)
                            {
                                // We check also for TimeWLANMismatchSignalized -> if it was less then CurrentAccountSettings.MOB_WLANMismatchWarningTimeout minutes ago -> skip
                                Task.Factory.StartNew(() =>
                                {
                                    // The dialog is built on the UI scheduler against the current
                                    // activity, because Android dialogs need the UI thread and an
                                    // activity context.
                                    AlertDialog.Builder alert = new AlertDialog.Builder(CurrentActivity);
                                    alert.SetMessage(string.Format(GetStringTranslation("EDKMApplication_WLANMismatch", "The server is not available, reason could be, current wireless network does not match the preferred wireless network. Please check if the device is connected to the proper wireless network.\r\n\r\nCurrent Wifi: {0}\r\nPrefered Wifi: {1}"), SSID, preferredwlan));
                                    alert.SetTitle(GetStringTranslation("EDKMApplication_WLANMismatchCaption", "WLAN mismatch"));
                                    alert.SetPositiveButton(XDroidApplicationBase.Current.GetStringTranslation("Global_Ok", "Ok"), (sender, args) =>
                                    {
                                    });
                                    alert.SetOnCancelListener(new OnDialogCancelListener(() =>
                                    {
                                    }));
                                    alert.Show();

                                    // The timestamp is set on the UI thread after Show, which
                                    // starts the next waiting period.
                                    Settings.LastTimeWLANMismatchSignalized = DateTime.Now;
                                }, CancellationToken.None, TaskCreationOptions.None, Current.UITaskScheduler);
                            }
                        }
                    }
                }
            }
        }

        private void DateTimeChanged(Type t, BroadcastEventArgs args)
        {
            // Runs on every five-second tick from TimeRefresher. It refreshes the displayed time
            // and recomputes the web warning.
            OnPropertyChanged("CurrentDateTime");
            UpdateWebWarning();
        }

        private void UpdateWebWarning()
        {
            // Check if we are on webqueue to query warning
            if (WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
            {
                // Check as well min time since last queue flowoff
                var maxage = DORRIVIK.Shared.WebQueue.WebQueueProcessor.Current.GetPendingItemsMaxRequestDate();
                // A null date means no pending items, which leaves the warning off.
                if (maxage != null)
                {
                    // Check max
                    if ((DateTimeOffset.Now - maxage.Value).TotalSeconds > CurrentAccountSettings.MOB_MaxWebRequestAge)
                    {
                        IsWebWarning = true;
                        return;
                    }
                }

                IsWebWarning = false;
            }
            else
            {
                IsWebWarning = false;
            }
        }

        public bool IsWebWarning
        {
            get
            {
                return _isWebWarning;
            }
            protected set
            {
                _isWebWarning = value;
                // Raises a change on every set, even when the value is unchanged, because
                // UpdateWebWarning sets it on every tick.
                OnPropertyChanged(nameof(IsWebWarning));
            }
        }

        public bool IsSystemUser
        {
            get
            {
                // Matches only the exact user short name "SYSTEM", case-sensitively.
                return CurrentUser != null && CurrentUser.BO.Kuerzel == "SYSTEM";
            }
        }

        /// <summary>
        /// Phone screens get the _Phone views and dialogs; every other form gets the others.
        /// </summary>
        public bool IsPhoneDevice
        {
            get
            {
                return CurrentDeviceForm == DeviceFormEnum.Phone;
            }
        }

        private void ServerAvailabilityChanged(Type t, BroadcastEventArgs args)
        {
            // Broadcast availability events only re-raise the property change. The value itself
            // was already set by the IsServerAvailable setter.
            OnPropertyChanged(nameof(IsServerAvailable));
        }

        public bool IsServerAvailable
        {
            get
            {
                lock (_isServerAvailable_lock)
                {
                    return _isServerAvailable;
                }
            }
            protected set
            {
                lock (_isServerAvailable_lock)
                {
                    // Acts only on an actual change. Becoming available broadcasts the event and,
                    // in occasionally-connected mode, kicks the queue processor so waiting items
                    // are sent.
                    if (value == true && _isServerAvailable != value)
                    {
                        _isServerAvailable = value;

                        EventBroadcaster.Current.FireEventAsync(new DORRIVIK.Shared.WebQueue.ServerAvailabilityChangedEventArgs(value));
                        if (WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
                        {
                            WebQueueProcessor.Current.Kick();
                        }
                    }
                    else if (value == false && _isServerAvailable != value)
                    {
                        _isServerAvailable = value;

                        EventBroadcaster.Current.FireEventAsync(new DORRIVIK.Shared.WebQueue.ServerAvailabilityChangedEventArgs(value));
                        if (WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
                        {
                            WebQueueProcessor.Current.Pause();
                        }
                    }
                }
            }
        }

        private void AddKnownType(Type type)
        {
            // Adds to the singleton's known types only when the type is not already present, so no
            // type appears twice.
            if (!EDKMApplication.Current.KnownTypes.Contains(type))
                EDKMApplication.Current.KnownTypes.Add(type);
        }

        private void QueueChanged(Type t, BroadcastEventArgs args)
        {
            // Rebuilds all queue properties from the processor's current state on each queue
            // change event.
            WebQueueStatus = string.Format(GetStringTranslation("WebQueueInfo_ItemsInQueue", "{0} items in queue"), DORRIVIK.Shared.WebQueue.WebQueueProcessor.Current.Length);
            WebQueueError = DORRIVIK.Shared.WebQueue.WebQueueProcessor.Current.Error;
            WebQueueCurrentItem = DORRIVIK.Shared.WebQueue.WebQueueProcessor.Current.CurrentlyProcessedItem;

            int countups = WebQueueProcessor.Current.GetPendingWritesCount();
            // A count of 0 is shown as "-". WebQueueUploading relies on this, because "-" does not
            // parse as a number.
            WebQueueUpCount = countups == 0 ? "-" : countups.ToString();
            int countdown = WebQueueProcessor.Current.GetPendingReadsCount();
            WebQueueDownCount = countdown == 0 ? "-" : countdown.ToString();
        }

        public EDKMSettings Settings
        {
            get
            {
                lock (_settings_lock)
                {
                    if (_settings == null)
                        _settings = new EDKMSettings();
                    return _settings;
                }
            }
        }

        public AccountSettings CurrentAccountSettings
        {
            get
            {
                lock (_accountSettings_lock)
                {
                    // Account settings are created lazily as well. ClearAccountSettings disposes
                    // them and sets them to null, so the next access builds a fresh instance for
                    // the new account or mandant.
                    if (_accountSettings == null)
                        _accountSettings = new AccountSettings();
                    return _accountSettings;
                }
            }
        }

        public List<int> RecentBewohner
        {
            get
            {
                lock (_recentBewohner_lock)
                {
                    // The list is parsed once from the current user's comma text. Without a user,
                    // or with empty text, it starts empty.
                    if (_recentBewohner == null)
                    {
                        try
                        {
                            if (CurrentUser != null)
                            {
                                if (string.IsNullOrEmpty(CurrentUser.BO.RecentBewohner))
                                {
                                    _recentBewohner = new List<int>();
                                }
                                else
                                {
                                    // Each comma-separated part is parsed as an int, for example
                                    // "7,3,9" gives [7, 3, 9].
                                    IEnumerable<int> ids = (from string x in CurrentUser.BO.RecentBewohner.Split(',') select Int32.Parse(x));
                                    _recentBewohner = new List<int>();
                                    _recentBewohner.AddRange(ids);
                                }
                            }
                            else
                            {
                                _recentBewohner = new List<int>();
                            }
                        }
                        catch (FormatException)
                        {
                            // Text that is not a number, or a number out of the int range, makes
                            // the whole list start empty instead of throwing.
                            _recentBewohner = new List<int>();
                        }
                        catch (OverflowException)
                        {
                            _recentBewohner = new List<int>();
                        }
                    }
                    return _recentBewohner;
                }
            }
        }

        public void AddRecentBewohner(int id)
        {
            // A repeated ID is moved to the front rather than added twice. For example, [3, 7, 9]
            // plus 7 gives [7, 3, 9].
            if (RecentBewohner.Contains(id))
            {
                RecentBewohner.Remove(id);
            }

            RecentBewohner.Insert(0, id);

            // Keeps at most 30 entries: a 31st insert drops the last, oldest ID.
            if (RecentBewohner.Count > _recentQueueLength)
            {
                RecentBewohner.RemoveAt(RecentBewohner.Count - 1);
            }
        }

        protected void ClearAccountSettings()
        {
            lock (_accountSettings_lock)
            {
                // Disposes the current settings before dropping them. The next
                // CurrentAccountSettings access creates a new instance.
                _accountSettings?.Dispose();
                _accountSettings = null;
            }
        }

        public async Task<bool> ChooseInitialAccount()
        {
            AccountBO choosenaccount = null;
            // Accounts come back sorted by name, so ties among defaults go to the first name in
            // alphabetical order.
            List<AccountBO> accounts = await LoadAccounts();

            // With no stored accounts, a placeholder default account in occasionally-connected
            // mode is created and written, and the list is then loaded again.
            if (accounts.Count == 0)
            {
                // create new account
                ServiceResponse<AccountBO> response = await Current.CoreBackend.CreateAccount();
                if (!response.HasError)
                {
                    AccountBO account = response.Payload;
                    account.BO.Name = "Demo";
                    account.BO.DAC = "test.example";
                    account.BO.URL = "http://test.example";
                    account.BO.IsDefault = true;
                    account.BO.ConnectionMode = ConnectionModeEnum.OccasionallyConnected;
                    await Current.CoreBackend.WriteAccount(account);

                    accounts.Clear();
                    foreach (var c in await LoadAccounts())
                    {
                        // A connection mode value outside the enum is replaced with
                        // occasionally-connected before the account is used. This happens only in
                        // this branch.
                        if (!Enum.IsDefined(typeof(ConnectionModeEnum), c.BO.ConnectionMode))
                        {
                            c.BO.ConnectionMode = ConnectionModeEnum.OccasionallyConnected;
                        }

                        accounts.Add(c);
                    }
                }
            }

            if (choosenaccount == null)
            {
                // The default account wins first. Otherwise the account last used, as stored in
                // Settings.LastAccount, is taken.
                choosenaccount = accounts.FirstOrDefault(x => x.BO.IsDefault == true);
            }

            if (choosenaccount == null)
            {
                choosenaccount = accounts.FirstOrDefault(x => x.ID == EDKMApplication.Current.Settings.LastAccount);
            }

            // try to set it active
            if (choosenaccount != null)
            {
                // Once the account is active, the queue mode is taken from the account, then the
                // queue processor and the background refreshers are started, in that order.
                if (await SetCurrentAccount(choosenaccount))
                {
                    Current.WebQueueOperationMode = choosenaccount.BO.ConnectionMode;

                    WebQueueProcessor.Current.Start();

                    Current.StartBackgroundRefreshers();
                    
                    // Blocks for 200 ms before reporting success.
                    Task.Delay(200).Wait();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
                return false;
        }

        private async Task<List<AccountBO>> LoadAccounts()
        {
            var accountsresult = await Current.CoreBackend.GetAccounts();
            // A null or failed backend result is treated as no accounts. ChooseInitialAccount then
            // creates the placeholder account.
            if (accountsresult == null || accountsresult.HasError)
                return new List<AccountBO>();

            return new List<AccountBO>(accountsresult.Payload.OrderBy(x => x.BO.Name));
        }
        #endregion

        #region Backends

        public CoreBackend CoreBackend
        {
            get
            {
                lock (_coreBackend_lock)
                {
                    if (_coreBackend == null)
                    {
                        // The backend is created lazily on first use and kept for the application
                        // lifetime.
                        _coreBackend = new CoreBackend();
                    }
                    return _coreBackend;
                }
            }
        }

        public DBUpdateBackend DBUpdateBackend
        {
            get
            {
                lock (_dbUpdateBackend_lock)
                {
                    if (_dbUpdateBackend == null)
                    {
                        // Same lazy single instance as CoreBackend. It is used for the per-account
                        // database update check.
                        _dbUpdateBackend = new DBUpdateBackend();
                    }
                    return _dbUpdateBackend;
                }
            }
        }

        // Account handling
        public AccountBO CurrentAccount
        {
            get
            {
                // Reads take _currentAccount_lock, which SetCurrentAccount holds while swapping
                // accounts.
                lock (_currentAccount_lock)
                {
                    return _currentAccount;
                }
            }

            protected set
            {
                _currentAccount = value;
            }
        }

        /// <summary>
        /// Switches the active account. The old connections and per-account state are dropped, the
        /// new account's folder and database are prepared, and its persisted queue is reloaded.
        /// Returns false if any step throws, after putting the previous account back.
        /// </summary>
        public async Task<bool> SetCurrentAccount(AccountBO newaccount)
        {
            AccountBO oldaccount = null;
            try
            {
                // Lock order is account, then DBLock, then DBQueueLock. Other code that takes more
                // than one of these must keep the same order.
                lock (_currentAccount_lock)
                {
                    oldaccount = CurrentAccount;

                    lock (Current.DBLock)
                    {
                        lock (Current.DBQueueLock)
                        {
                            if (_db != null)
                            {
                                // Closing and clearing both connections makes the DB and DBQueue
                                // getters open files for the new account on next use, since their
                                // paths follow CurrentAccount.
                                _db.Close();
                                _db.Dispose();
                                _db = null;
                            }
                            if (_dbQueue != null)
                            {
                                _dbQueue.Close();
                                _dbQueue.Dispose();
                                _dbQueue = null;
                            }

                            // Mandant, user, lookup caches and account settings all belong to the
                            // old account and are cleared before the new one is set.
                            CurrentMandant = null;
                            CurrentUser = null;
                            ClearLookupCaches();
                            ClearAccountSettings();
                            CurrentAccount = newaccount;
                        }
                    }
                }

                if (CurrentAccount != null)
                {
                    // Makes sure the new account's binary folder exists before anything writes to
                    // it.
                    Directory.CreateDirectory(BinFolderPath);
                }

                if (newaccount != null)
                {
                    // Missing customer info is fetched in the background and not awaited. The
                    // account switch goes on without it.
                    if (string.IsNullOrEmpty(newaccount.BO.CustomerInfo))
                    {
                        // Get CustomerInfo
                        CoreBackend.GetDACs(newaccount.BO.URL, newaccount.BO.IgnoreSSLError, 1).ContinueWith((Task<ServiceResponse<List<DAC>>> t) => {
                            // First source: the DAC list from the server, matched by the account's
                            // DAC name. A match with customer info is saved and ends the lookup.
                            if (t.Status == TaskStatus.RanToCompletion && !t.Result.HasError)
                            {
                                DAC newdac = t.Result.Payload.FirstOrDefault(x => x.Name == newaccount.BO.DAC);
                                if (newdac != null && !string.IsNullOrEmpty(newdac.CustomerInfo))
                                {
                                    newaccount.BO.CustomerInfo = newdac.CustomerInfo;
                                    CoreBackend.WriteAccount(newaccount).Wait();
                                    ForceSaveData();
                                    return;
                                }
                            }

                            // No customer info from above, try with mandant
                            CoreBackend.GetMandantsDirectly(newaccount, true).ContinueWith((Task<ServiceResponse<List<MandantBO>>> b) => {
                                if (b.Status == TaskStatus.RanToCompletion && !b.Result.HasError)
                                {
                                    MandantBO mandant = b.Result.Payload.FirstOrDefault();
                                    if (mandant != null)
                                    {
                                        StringBuilder sb = new StringBuilder();
                                        if (!string.IsNullOrEmpty(mandant.BO.Name))
                                        {
                                            sb.Append(mandant.BO.Name);
                                            sb.Append("_");
                                        }
                                        sb.Append(mandant.BO.MandID);
                                        newaccount.BO.CustomerInfo = mandant.BO.Name;
                                        CoreBackend.WriteAccount(newaccount).Wait();
                                        ForceSaveData();
                                    }
                                }
                            }, UITaskScheduler);
                        }, UITaskScheduler);
                        // Currently we don't check the result of this operation
                    }

                    // Remembered so that ChooseInitialAccount can pick this account again when
                    // none is marked default.
                    Current.Settings.LastAccount = newaccount.BO.ID;

                    // Check db and update
                    await Current.DBUpdateBackend.CheckAndUpdateDB(BinFolderPath);

                    // Check webqueue db to reactivate disrupted items
                    List<WebQueueItem> queueitems;
                    lock (Current.DBQueueLock)
                    {
                        queueitems = DBQueue.Table<WebQueueItem>().ToList();
                    }

                    // Iterates over a copy of the rows, so the list itself is safe to use
                    // afterwards.
                    foreach (WebQueueItem item in queueitems.ToList())
                    {
                        // Items caught mid-send when the app stopped are set back to Waiting so
                        // they are retried.
                        if (item.State == QueueItemStateEnum.Processing)
                            item.State = QueueItemStateEnum.Waiting;

                        if (item.Predecessor != null)
                        {
                            // If the one we depend on was removed we have to remove this item as well -> set to ready
                            // happens with disrupted records
                            if (queueitems.FirstOrDefault(x => x.ID == item.Predecessor.Value) == null)
                            {
                                item.State = QueueItemStateEnum.Waiting;
                            }
                        }
                    }

                    lock (Current.WebQueueLock)
                    {
                        // The in-memory queue is replaced under WebQueueLock with the reloaded
                        // rows.
                        Current.WebQueue.Clear();
                        Current.WebQueue.AddRange(queueitems);
                    }
                }

                OnPropertyChanged(nameof(CurrentAccount));
            }
            catch (Exception)
            {
                // Any failure restores the previous account reference and reports false.
                CurrentAccount = oldaccount;
                return false;
            }

            // Raised only on success, because the context string depends on the account name.
            OnPropertyChanged(nameof(ContextInfoString));
            return true;
        }

        // Mandant handling
        public MandantBO CurrentMandant
        {
            get;
            protected set;
        }

        public bool SetCurrentMandant(MandantBO newmandant)
        {
            CurrentMandant = newmandant;

            // When both a mandant and an account are set, the mandant ID is recorded on the
            // account. Lookup caches and account settings are then dropped, so the next access
            // builds them for the new mandant.
            if (CurrentMandant != null && CurrentAccount != null)
            {
                CurrentAccount.BO.LastMandant = CurrentMandant.BO.MandID;

                ClearLookupCaches();
                ClearAccountSettings();
            }

            OnPropertyChanged("CurrentMandant");
            OnPropertyChanged(nameof(ContextInfoString));

            return true;
        }

        public async Task<bool> UpdateCurrentUserFromDB()
        {
            // Needs a current account, mandant and user. The users are fetched for the account and
            // mandant, and the current user is matched by GlobalID.
            var r = await Current.CoreBackend.GetUsers(Current.CurrentAccount, Current.CurrentMandant, false);
            if (r.HasError)
                return false;

            UserBO user = (from UserBO x in r.Payload where x.GlobalID == Current.CurrentUser.GlobalID select x).FirstOrDefault();
            if (user != null)
            {
                // The stored user is merged into the existing CurrentUser object rather than
                // replacing it, so references held elsewhere stay valid.
                CurrentUser.BO.Merge(user.BO);
                return true;
            }

            return false;
        }

        // User handling
        public UserBO CurrentUser
        {
            get;
            protected set;
        }

        public bool SetCurrentUser(UserBO newuser)
        {
            CurrentUser = newuser;

            lock (_recentBewohner_lock)
            {
                // Dropping the cached list makes RecentBewohner parse the new user's stored list
                // on next access.
                _recentBewohner = null;
            }
            
            OnPropertyChanged(nameof(ContextInfoString));
            OnPropertyChanged("CurrentUser");

            return true;
        }

        // PlanungTyp handling
        public LookUpItemBO CurrentPlanungTyp
        {
            get;
            protected set;
        }

        public bool SetCurrentPlanungTyp(LookUpItemBO newpt)
        {
            CurrentPlanungTyp = newpt;

            OnPropertyChanged(nameof(ContextInfoString));
            OnPropertyChanged("CurrentPlanungTyp");

            return true;
        }

        public string WebQueueUpCount
        {
            get
            {
                // In design mode a fixed "-" is shown instead of live counts.
                if (XDroidApplicationBase.IsDesignMode)
                    return "-";

                return _webQueueUpCount;
            }
            protected set
            {
                var t = value;
                // Equal values return early, so property change events are raised only on real
                // changes.
                if (string.Equals(t, _webQueueUpCount))
                    return;

                _webQueueUpCount = value;
                OnPropertyChanged("WebQueueUpCount");
                // WebQueueUploading is derived from this text, so its change is raised together
                // with it.
                OnPropertyChanged("WebQueueUploading");
            }
        }

        public bool WebQueueUploading
        {
            get
            {
                int dummy;
                // True only when the text parses as a number. The "-" set for zero counts and a
                // null value both give false.
                return Int32.TryParse(WebQueueUpCount, out dummy); // Value is only set if writes are pending
            }
        }

        public string WebQueueDownCount
        {
            get
            {
                if (XDroidApplicationBase.IsDesignMode)
                    return "-";

                return _webQueueDownCount;
            }
            protected set
            {
                var t = value;
                if (string.Equals(t, _webQueueDownCount))
                    return;

                _webQueueDownCount = value;
                OnPropertyChanged("WebQueueDownCount");
                OnPropertyChanged("WebQueueDownloading");
            }
        }

        public bool WebQueueDownloading
        {
            get
            {
                int dummy;
                // Same rule as WebQueueUploading: "-" or null means no pending reads.
                return Int32.TryParse(WebQueueDownCount, out dummy); // Value is only set if reads are pending
            }
        }

        public string WebQueueStatus
        {
            get
            {
                return _webqueueStatus;
            }
            protected set
            {
                var t = value;
                if (string.Equals(t, _webqueueStatus))
                    return;

                _webqueueStatus = value;
                OnPropertyChanged("WebQueueStatus");
            }
        }

        public bool WebQueueError
        {
            get
            {
                return _webqueueError;
            }
            protected set
            {
                var t = value;
                if (_webqueueError == t)
                    return;

                _webqueueError = value;
                OnPropertyChanged("WebQueueError");
            }
        }

        public ConnectionModeEnum WebQueueOperationMode
        {
            get
            {
                return _webQueueOperationMode;
            }
            set
            {
                var t = value;
                if (_webQueueOperationMode == t)
                    return;

                _webQueueOperationMode = value;
                OnPropertyChanged("WebQueueOperationMode");

                // Switching to occasionally-connected restarts sending only when the server is
                // known to be reachable. Switching to offline always pauses the processor.
                if (WebQueueOperationMode == ConnectionModeEnum.OccasionallyConnected)
                {
                    if (IsServerAvailable == true)
                    {
                        WebQueueProcessor.Current.Kick();
                    }
                }
                else if (WebQueueOperationMode == ConnectionModeEnum.Offline)
                {
                    WebQueueProcessor.Current.Pause();
                }
            }
        }

        public WebQueueItem WebQueueCurrentItem
        {
            get
            {
                return _webQueueCurrentItem;
            }
            protected set
            {
                var t = value;
                // Compared by reference, so a new item object with the same data still raises a
                // change.
                if (_webQueueCurrentItem == t)
                    return;

                _webQueueCurrentItem = value;
                OnPropertyChanged("WebQueueCurrentItem");
            }
        }

        // EmergencyMode handling
        public bool EmergencyMode
        {
            get
            {
                return _emergencyMode;
            }
            set
            {
                var t = value;
                if (_emergencyMode == t)
                    return;

                _emergencyMode = value;
                OnPropertyChanged(nameof(EmergencyMode));
            }
        }

        public string ResolveErrorMessage(ServiceErrorCodeEnum errorcode)
        {
            // Returns the same general error text for every error code.
            return GetStringTranslation("Global_GeneralError", "Unknown error occured!");
        }

        public IPlatformDependentHelpers PlatformDependentHelpers
        {
            get
            {
                lock (_platformDependentHelpers_lock)
                {
                    if (_platformDependentHelpers == null)
                        _platformDependentHelpers = new PlatformHelpers.PlatformHelpers();
                    return _platformDependentHelpers;
                }
            }
        }

        public BinaryDataHelper BinaryDataHelper
        {
            get
            {
                lock (_binaryDataHelper_lock)
                {
                    // Created lazily and kept for the application lifetime, like
                    // PlatformDependentHelpers.
                    if (_binaryDataHelper == null)
                        _binaryDataHelper = new BinaryDataHelper();
                    return _binaryDataHelper;
                }
            }
        }

        public PageCommand LogoutCommand
        {
            get
            {
                return _logoutCommand;
            }
        }

        protected virtual void OnLogout()
        {
            // Stopping the idle monitor comes first, so it cannot start another logout while this
            // one runs.
            StopMonitoringUserActivity();

            LogoutCommand.Enabled = false;

            var lookuphitmanager = CurrentLookupHitManager;
            // The hit manager's state is saved to the user record before the caches are cleared,
            // because ClearLookupCaches sets the hit manager to null.
            if (lookuphitmanager != null)
            {
                CurrentUser.BO.LookUpPreloadData = lookuphitmanager.GetState();
                BelmerelTask.Sync(() => { return Current.CoreBackend.WriteUser(CurrentAccount, CurrentUser); });
            }
            ClearLookupCaches();

            // The LeiKat cache is reset here because ClearLookupCaches does not touch it.
            Current.LeiKatCache.Reset();

            EventBroadcaster.Current.FireEvent(new LogingInOutEventArgs());

            CurrentBewohnerList.Clear();
            CurrentBewohner = null;

            // Clearing user, planning type and mandant through their setters raises the property
            // changes, and clearing the user also resets the recent resident list.
            SetCurrentUser(null);
            SetCurrentPlanungTyp(null);
            SetCurrentMandant(null);

            EDKMApplication.Current.EmergencyMode = false;

            // LogoutRequestedEventArgs is fired last, after all state has been cleared.
            EventBroadcaster.Current.FireEvent(new LogoutRequestedEventArgs());
        }

        public bool LogoutRequested
        {
            get
            {
                lock (_logoutRequested_lock)
                {
                    return _logoutRequested;
                }
            }
            // Read and written under _logoutRequested_lock, which CheckForAutoLogout also holds
            // while it decides.
            set
            {
                lock (_logoutRequested_lock)
                {
                    _logoutRequested = value;
                }
            }
        }

        private object _writeDataLock = new object();
        private object _writeSettingsLock = new object();

        public void ForceSaveData()
        {
            // Serializes direct saves, so two threads cannot run SaveData at the same time through
            // this method.
            lock (_writeDataLock)
            {
                SaveData(); // we write it directly
            }
        }

        public void ForceSaveSettings()
        {
            lock (_writeSettingsLock)
            {
                // Calls the base SaveSettings under its own lock, separate from data saves.
                base.SaveSettings();
            }
        }
        #endregion

        #region Current bewohner selection

        private ObservableCollection<BewohnerBO> _currentBewohnerList = new ObservableCollection<BewohnerBO>();
        public ObservableCollection<BewohnerBO> CurrentBewohnerList
        {
            get
            {
                // A single collection instance for the application's lifetime. Callers clear and
                // refill it rather than replace it, so bindings stay attached.
                return _currentBewohnerList;
            }
        }

        private BewohnerBO _currentBewohner = null;
        public BewohnerBO CurrentBewohner
        {
            get
            {
                return _currentBewohner;
            }
            set
            {
                // Compared by reference. Setting the same object again raises no change.
                if (_currentBewohner == value)
                    return;

                _currentBewohner = value;
                OnPropertyChanged(nameof(CurrentBewohner));
            }
        }
        #endregion

        #region LookupHitManager

        private object _currentLookupHitManager_object = new object();
        private LookUpHitManager _currentLookupHitManager = null;
        public LookUpHitManager CurrentLookupHitManager
        {
            get
            {
                lock (_currentLookupHitManager_object)
                {
                    return _currentLookupHitManager;
                }
            }
            set
            {
                lock (_currentLookupHitManager_object)
                {
                    // Assignments of the same instance are ignored. Otherwise the change is raised
                    // while the lock is held.
                    if (_currentLookupHitManager == value)
                        return;

                    _currentLookupHitManager = value;
                    OnPropertyChanged(nameof(CurrentLookupHitManager));
                }
            }
        }

        /// <summary>
        /// Needs a current user. The saved preload state is restored into a new hit manager, which
        /// becomes current before it preloads the lookups and resets its hit flag.
        /// </summary>
        public void PreloadLookupCaches()
        {
            var lookuphitmanager = new LookUpHitManager();
            lookuphitmanager.RestoreState(Current.CurrentUser.BO.LookUpPreloadData);
            CurrentLookupHitManager = lookuphitmanager;
            lookuphitmanager.PreloadLookUps();
            lookuphitmanager.ResetHitFlag();
        }

        private object _lookUpItemCache_lock = new object();
        private Dictionary<LookUpTypeEnum, LookUpItemCache> _lookUpItemCaches = new Dictionary<LookUpTypeEnum, LookUpItemCache>();

        public void ClearLookupCaches()
        {
            // The hit manager
            lock (_currentLookupHitManager_object)
            {
                // Setting the property to null raises its change event. The setter takes the same
                // lock again, which Monitor allows on the same thread.
                CurrentLookupHitManager = null;
            }

            lock (_lookUpItemCache_lock)
            {
                // Every per-type lookup cache is disposed before the dictionary is emptied, so
                // GetLookUpItemCache builds new ones on demand.
                foreach (var c in _lookUpItemCaches.Values)
                {
                    c.Dispose();
                }
                _lookUpItemCaches.Clear();
            }

            // Each named cache is disposed and set to null under its own lock, and its getter
            // creates a fresh one on next access.
            lock (_hausCache_lock)
            {
                if (_hausCache != null)
                {
                    _hausCache.Dispose();
                    _hausCache = null;
                }
            }

            lock (_stationCache_lock)
            {
                if (_stationCache != null)
                {
                    _stationCache.Dispose();
                    _stationCache = null;
                }
            }

            lock (_userCache_lock)
            {
                if (_userCache != null)
                {
                    _userCache.Dispose();
                    _userCache = null;
                }
            }

            lock (_reiterTypCache_lock)
            {
                if (_reiterTypCache != null)
                {
                    _reiterTypCache.Dispose();
                    _reiterTypCache = null;
                }
            }

            lock (_plSchichtCache_lock)
            {
                if (_plSchichtCache != null)
                {
                    _plSchichtCache.Dispose();
                    _plSchichtCache = null;
                }
            }

            lock (_schichtCache_lock)
            {
                if (_schichtCache != null)
                {
                    _schichtCache.Dispose();
                    _schichtCache = null;
                }
            }

            lock (_uiItemCustomizationCache_lock)
            {
                if (_uiItemCustomizationCache != null)
                {
                    _uiItemCustomizationCache.Dispose();
                    _uiItemCustomizationCache = null;
                }
            }

            lock (_pflegeStufe_Cache_lock)
            {
                if (_pflegeStufe_Cache != null)
                {
                    _pflegeStufe_Cache.Dispose();
                    _pflegeStufe_Cache = null;
                }
            }

            lock (_pflegekriteriumCache_lock)
            {
                if (_pflegekriterium_Cache != null)
                {
                    _pflegekriterium_Cache.Dispose();
                    _pflegekriterium_Cache = null;
                }
            }
        }

        public LookUpItemCache GetLookUpItemCache(LookUpTypeEnum lookuptype)
        {
            lock (_lookUpItemCache_lock)
            {
                // One cache per lookup type, created on first request and kept until
                // ClearLookupCaches.
                if (_lookUpItemCaches.ContainsKey(lookuptype))
                    return _lookUpItemCaches[lookuptype];
                else
                {
                    LookUpItemCache cache = new LookUpItemCache(lookuptype);
                    _lookUpItemCaches.Add(lookuptype, cache);
                    return cache;
                }
            }
        }

        private HausCache _hausCache = null;
        private object _hausCache_lock = new object();
        public HausCache HausCache
        {
            get
            {
                lock (_hausCache_lock)
                {
                    // Each cache getter below follows the same pattern: create on first access
                    // under its own lock, then return the stored instance.
                    if (_hausCache == null)
                    {
                        _hausCache = new HausCache();
                    }
                    return _hausCache;
                }
            }
        }

        private StationCache _stationCache = null;
        private object _stationCache_lock = new object();
        public StationCache StationCache
        {
            get
            {
                lock (_stationCache_lock)
                {
                    if (_stationCache == null)
                    {
                        _stationCache = new StationCache();
                    }
                    return _stationCache;
                }
            }
        }

        private UserCache _userCache = null;
        private object _userCache_lock = new object();
        public UserCache UserCache
        {
            get
            {
                lock (_userCache_lock)
                {
                    if (_userCache == null)
                    {
                        _userCache = new UserCache();
                    }
                    return _userCache;
                }
            }
        }

        private ReiterTypCache _reiterTypCache = null;
        private object _reiterTypCache_lock = new object();
        public ReiterTypCache ReiterTypCache
        {
            get
            {
                lock (_reiterTypCache_lock)
                {
                    if (_reiterTypCache == null)
                    {
                        _reiterTypCache = new ReiterTypCache();
                    }
                    return _reiterTypCache;
                }
            }
        }

        private LeiKatCache _leiKatCache = null;
        private object _leiKatCache_lock = new object();
        /// <summary>
        /// Reset through Reset in OnLogout instead of being disposed and recreated.
        /// </summary>
        public LeiKatCache LeiKatCache
        {
            get
            {
                lock (_leiKatCache_lock)
                {
                    if (_leiKatCache == null)
                    {
                        _leiKatCache = new LeiKatCache();
                    }
                    return _leiKatCache;
                }
            }
        }

        private FachPersonCache _fachPersonCache = null;
        private object _fachPersonCache_lock = new object();
        public FachPersonCache FachPersonCache
        {
            get
            {
                lock (_fachPersonCache_lock)
                {
                    if (_fachPersonCache == null)
                    {
                        _fachPersonCache = new FachPersonCache();
                    }
                    return _fachPersonCache;
                }
            }
        }

        private PlSchichtCache _plSchichtCache = null;
        private object _plSchichtCache_lock = new object();
        public PlSchichtCache PlSchichtCache
        {
            get
            {
                lock (_plSchichtCache_lock)
                {
                    if (_plSchichtCache == null)
                    {
                        _plSchichtCache = new PlSchichtCache();
                    }
                    return _plSchichtCache;
                }
            }
        }

        private SchichtCache _schichtCache = null;
        private object _schichtCache_lock = new object();
        public SchichtCache SchichtCache
        {
            get
            {
                lock (_schichtCache_lock)
                {
                    if (_schichtCache == null)
                    {
                        _schichtCache = new SchichtCache();
                    }
                    return _schichtCache;
                }
            }
        }

        private UIItemCustomizationCache _uiItemCustomizationCache = null;
        private object _uiItemCustomizationCache_lock = new object();
        public UIItemCustomizationCache UIItemCustomizationCache
        {
            get
            {
                lock (_uiItemCustomizationCache_lock)
                {
                    if (_uiItemCustomizationCache == null)
                    {
                        _uiItemCustomizationCache = new UIItemCustomizationCache();
                    }
                    return _uiItemCustomizationCache;
                }
            }
        }

        private DiagnoseKatCache _diagnoseKatCache = null;
        private object _diagnoseKatCache_lock = new object();
        public DiagnoseKatCache DiagnoseKatCache
        {
            get
            {
                lock (_diagnoseKatCache_lock)
                {
                    if (_diagnoseKatCache == null)
                    {
                        _diagnoseKatCache = new DiagnoseKatCache();
                    }
                    return _diagnoseKatCache;
                }
            }
        }

        private PflegekriteriumCache _pflegekriterium_Cache = null;
        private object _pflegekriteriumCache_lock = new object();
        public PflegekriteriumCache PflegekriteriumCache
        {
            get
            {
                lock (_pflegekriteriumCache_lock)
                {
                    if (_pflegekriterium_Cache == null)
                    {
                        _pflegekriterium_Cache = new PflegekriteriumCache();
                    }
                    return _pflegekriterium_Cache;
                }
            }
        }

        private RaumGeratCache _raumGeratCache_Cache = null;
        private object _raumGerat_Cache_lock = new object();
        public RaumGeratCache RaumGeratCache
        {
            get
            {
                lock (_raumGerat_Cache_lock)
                {
                    if (_raumGeratCache_Cache == null)
                    {
                        _raumGeratCache_Cache = new RaumGeratCache();
                    }
                    return _raumGeratCache_Cache;
                }
            }
        }

        private PflegeStufeCache _pflegeStufe_Cache = null;
        private object _pflegeStufe_Cache_lock = new object();
        public PflegeStufeCache PflegeStufeCache
        {
            get
            {
                lock (_pflegeStufe_Cache_lock)
                {
                    if (_pflegeStufe_Cache == null)
                    {
                        _pflegeStufe_Cache = new PflegeStufeCache();
                    }
                    return _pflegeStufe_Cache;
                }
            }
        }
        #endregion

        #region XApplication overrides

        protected override string OnGetFileProviderAuthorityName()
        {
            // Authority string returned to the base class for the app's file provider.
            return "ch.lannolin.edkm.fileprovider";
        }

        protected override bool OnGetStringTranslation(string stringName, out string translatedText)
        {
            // Looks up translations in StringTranslator. The bool result tells the base whether a
            // translation was found.
            return StringTranslator.GetStringTranslation(stringName, out translatedText);
        }

        protected override Type GetStringResourcesIDsType()
        {
            // Gives the base class the Android string resource ID type for resource lookups.
            return typeof(Resource.String);
        }
        #endregion

        #region Droid overrides
        private Version _appVersion = null;

        /// <summary>
        /// Sets the version reported by ApplicationVersion and shown in ApplicationVersionInfo.
        /// </summary>
        public void SetApplicationVersion(Version v)
        {
            _appVersion = v;
        }

        public override Version ApplicationVersion
        {
            get
            {
                if (_appVersion == null)
                    return new Version(0, 0, 0, 0);

                return _appVersion;
            }
        }

        /// <summary>
        /// Builds the error log and hands it to a mail chooser through an ActionSend intent with
        /// the message/rfc822 type. Being async void, its errors cannot be awaited by callers.
        /// </summary>
        public async void SendErrorLog()
        {
            string errorlog = await BuildErrorLog();

            Intent sendIntent = new Intent(Intent.ActionSend);

            sendIntent.PutExtra(Intent.ExtraEmail, "support@helpdesk.example");
            sendIntent.PutExtra(Intent.ExtraSubject, "lannoLin Mobile errorlog");
            sendIntent.PutExtra(Intent.ExtraText, errorlog);
            sendIntent.SetType("message/rfc822");

            try
            {
                // A missing current activity or a failed chooser start is ignored, so the call
                // never throws.
                Current.CurrentActivity.StartActivity(Intent.CreateChooser(sendIntent, "e-Mail"));
            }
            catch
            {
            }
        }

        protected override async Task<MobileDeviceInfo> OnGetMobileDeviceInfo()
        {
            return await base.OnGetMobileDeviceInfo();
        }

        /// <summary>
        /// Builds a zip for support holding copies of the account's database and queue database,
        /// the error log, and a listing of the binary folder. Returns the zip path, or null if any
        /// main step fails.
        /// </summary>
        public async Task<string> PrepareDBExtract(AccountBO account)
        {
            string extract = null;

            try
            {
                #region DB
                string dbpath, extractpath;
                dbpath = GetDBPath(account);
                extractpath = await CreateTemporaryFile();
                // The databases are copied to temporary files first, and the copies are zipped
                // rather than the live files.
                File.Copy(dbpath, extractpath, true);
                #endregion

                #region DBQueue
                string qdbpath, qextractpath;
                qdbpath = GetDBQueuePath(account);
                qextractpath = await CreateTemporaryFile();
                File.Copy(qdbpath, qextractpath, true);
                #endregion

                #region  Errorlog
                string protocolpath = await CreateTemporaryFile();
                string el = await BuildErrorLog();

                // Error Log
                using (MemoryStream errorlogstream = new MemoryStream(Encoding.UTF8.GetBytes(el)))
                {
                    using (FileStream errorlogfilestream = File.OpenWrite(protocolpath))
                    {
                        await errorlogstream.CopyToAsync(errorlogfilestream);
                        await errorlogfilestream.FlushAsync();
                        errorlogfilestream.Close();
                    }
                }
                #endregion

                #region  Collect rest of files with product id

                string fileswithprotocol = await CreateTemporaryFile();
                try
                {
                    StringBuilder buffer = new StringBuilder();

                    // Uses the same BinData_ folder naming as GetBinFolderPath.
                    string path = Path.Combine(GetDataPath(), "BinData_" + account.ID.ToString());
                    buffer.AppendLine("Binfolder: " + path);

                    long totallength = 0;

                    foreach (var file in Directory.GetFiles(path))
                    {
                        var fileinfo = new FileInfo(file);
                        totallength += fileinfo.Length;
                        // One tab-separated line per file: name, last write time and size. For
                        // example, two files of 100 and 250 bytes end with "Total bytes: 350".
                        buffer.AppendLine(string.Format("{0}\t{1}\t{2} bytes", Path.GetFileName(file), fileinfo.LastWriteTime.ToString(), fileinfo.Length));
                    }

                    buffer.AppendLine(string.Format("Total bytes: {0}", totallength));

                    File.WriteAllText(fileswithprotocol, buffer.ToString());
                }
                catch
                {
                }
                #endregion

                #region full extract

                // The zip is placed next to the copied database, named after the account and the
                // device.
                extract = System.IO.Path.Combine(Path.GetDirectoryName(extractpath), "EDKM_DB_Extract_" + account.BO.Name + "_" + EDKMApplicationSource.Application.DeviceName + ".zip");
                try
                {
                    // An older extract with the same name is deleted first, because
                    // ZipArchiveMode.Create needs a new file. A failed delete is ignored.
                    File.Delete(extract);
                }
                catch
                {
                }
                using (ZipArchive zip = System.IO.Compression.ZipFile.Open(extract, ZipArchiveMode.Create))
                {
                    // The zip holds four entries with fixed names: db.sqlite, db_queue.sqlite,
                    // errorlog.txt and binfiles.txt.
                    zip.CreateEntryFromFile(extractpath, "db.sqlite");
                    zip.CreateEntryFromFile(qextractpath, "db_queue.sqlite");
                    zip.CreateEntryFromFile(protocolpath, "errorlog.txt");
                    zip.CreateEntryFromFile(fileswithprotocol, "binfiles.txt");
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any failure is logged and reported to the caller as a null path.
                LogException(ex);
                extract = null;
            }

            return extract;
        }

        public string GetDataPath()
        {
            return LocalFolderPath;
        }

        public string GetDBPath(AccountBO account)
        {
            if (account == null)
                throw new ArgumentNullException("account");

            // Per-account database file, for example "EDKM_5.sqlite" for account ID 5.
            return Path.Combine(GetDataPath(), string.Format("EDKM_{0}.sqlite", account.ID));
        }

        public string GetDBQueuePath(AccountBO account)
        {
            if (account == null)
                throw new ArgumentNullException("account");

            // Per-account queue database, for example "EDKM_5_Queue.sqlite".
            return Path.Combine(GetDataPath(), string.Format("EDKM_{0}_Queue.sqlite", account.ID));
        }

        /// <summary>
        /// Deletes the account's database, its queue database and the files in its binary folder.
        /// When alsobackup is false, each database is first copied to a "_backup" file; when true,
        /// any existing "_backup" file is deleted too.
        /// </summary>
        public async Task<bool> ResetDB(AccountBO account, bool alsobackup)
        {
            string path = GetDBPath(account);
            // A missing main database ends the reset with true before the queue database or the
            // binary files are touched.
            if (!File.Exists(path))
                return true;

            string backup = path + "_backup";
            string journal = path + "-journal";
            try
            {
                if (!alsobackup)
                {
                    File.Copy(path, path + "_backup", true);
                }
                else
                {
                    if (File.Exists(backup))
                        File.Delete(backup);
                }

                File.Delete(path);
                // The SQLite "-journal" file is deleted with the database, so a stale journal is
                // not applied to a new one.
                if (File.Exists(journal))
                    File.Delete(journal);
            }
            catch
            {
                // A failure on the main database stops the reset and returns false.
                return false;
            }

            string qpath = GetDBQueuePath(account);
            // A missing queue database returns true before the binary folder is cleared.
            if (!File.Exists(qpath))
                return true;

            string qbackup = qpath + "_backup";
            string qjournal = qpath + "-journal";
            try
            {

                if (!alsobackup)
                {
                    File.Copy(qpath, qpath + "_backup", true);
                }
                else
                {
                    if (File.Exists(qbackup))
                        File.Delete(qbackup);
                }

                File.Delete(qpath);
                if (File.Exists(qjournal))
                    File.Delete(qjournal);
            }
            catch
            {
                return false;
            }

            try
            {
                string binpath = GetBinFolderPath(account);
                if (Directory.Exists(binpath))
                {
                    // Only the files directly in the folder are deleted. The folder itself stays.
                    foreach (var v in Directory.GetFiles(binpath))
                    {
                        File.Delete(v);
                    }
                }
            }
            catch
            {
                // Doesn't matter if bin files are locked
            }

            return true;
        }
        #endregion

        #region DB connections

        protected string DBPathName
        {
            get
            {
                // Follows the current account, so a connection opened after an account switch
                // points at the new file.
                return GetDBPath(EDKMApplication.Current.CurrentAccount);
            }
        }

        protected string DBQueuePathName
        {
            get
            {
                return GetDBQueuePath(EDKMApplication.Current.CurrentAccount);
            }
        }

        private object _db_lock = new object();
        private SQLiteConnection _db = null;
        private object _dbLock = new object();

        public SQLiteConnection DB
        {
            get
            {
                // _db_lock only guards creation of the connection. Callers take DBLock to
                // serialize their use of it.
                lock (_db_lock)
                {
                    if (_db == null)
                    {
                        _db = new SQLiteConnection(DBPathName);
                        // TRUNCATE keeps the rollback journal file between transactions and
                        // empties it instead of deleting it.
                        _ = _db.ExecuteScalar<string>("PRAGMA journal_mode = TRUNCATE");
                        _ = _db.ExecuteScalar<string>("PRAGMA locking_mode = NORMAL");
                        _ = _db.ExecuteScalar<string>("PRAGMA synchronous = NORMAL");
                        _ = _db.ExecuteScalar<string>("PRAGMA encoding = 'UTF-16'");
                    }
                    return _db;
                }
            }
        }

        public object DBLock
        {
            // Shared lock for work on DB. SetCurrentAccount holds it while closing the connection.
            get 
            {
                return _dbLock;
            }
        }

        private object _dbQueue_lock = new object();
        private SQLiteConnection _dbQueue = null;
        private object _dbQueueLock = new object();

        public SQLiteConnection DBQueue
        {
            get
            {
                lock (_dbQueue_lock)
                {
                    if (_dbQueue == null)
                    {
                        _dbQueue = new SQLiteConnection(DBQueuePathName);
                        _ = _dbQueue.ExecuteScalar<string>("PRAGMA journal_mode = TRUNCATE");
                        _ = _dbQueue.ExecuteScalar<string>("PRAGMA locking_mode = NORMAL");
                        _ = _dbQueue.ExecuteScalar<string>("PRAGMA synchronous = NORMAL");
                        _ = _dbQueue.ExecuteScalar<string>("PRAGMA encoding = 'UTF-16'");
                    }
                    return _dbQueue;
                }
            }
        }

        public object DBQueueLock
        {
            // Held by the code that reads the queue table in LoadState and SetCurrentAccount, and
            // while the connection is swapped.
            get 
            {
                return _dbQueueLock;
            }
        }

        public void ForceCloseDB()
        {
            // Closes both connections and sets them to null. The next DB or DBQueue access opens
            // them again from the current account's paths.
            lock (_dbLock)
            {
                if (_db != null)
                {
                    _db.Close();
                    _db.Dispose();
                }
                _db = null;
            }

            lock (_dbQueueLock)
            {
                if (_dbQueue != null)
                {
                    _dbQueue.Close();
                    _dbQueue.Dispose();
                }
                _dbQueue = null;
            }
        }
        #endregion

        #region WebQueue

        private object _webQueueLock = new object();
        private object _webQueue_lock = new object();
        private List<WebQueueItem> _webQueue = null;

        public object WebQueueLock
        {
            get
            {
                // Lock for callers changing the queue list. The list's creation is guarded
                // separately by _webQueue_lock.
                return _webQueueLock;
            }
        }

        public List<WebQueueItem> WebQueue
        {
            get
            {
                lock (_webQueue_lock)
                {
                    // Created empty on first access. LoadState and SetCurrentAccount refill it
                    // with rows from the queue database.
                    if (_webQueue == null)
                    {
                        _webQueue = new List<WebQueueItem>();
                    }

                    return _webQueue;
                }
            }
        }
        #endregion

#region IEDKMApplication implementation
        List<Type> IEDKMApplication.KnownTypes
        {
            get
            {
                // Exposes the base known types list to shared code. AddKnownType in this class
                // adds to the same list.
                return base.KnownTypes;
            }
        }

        TaskScheduler IEDKMApplication.UITaskScheduler
        {
            get
            {
                // Gives shared code the same UI scheduler used here to post toasts, dialogs and
                // account updates.
                return base.UITaskScheduler;
            }
        }

        Profiler IEDKMApplication.CurrentProfiler
        {
            get
            {
                return base.CurrentProfiler;
            }
        }

        string IEDKMApplication.GetStringTranslation(string stringName, string defaultText)
        {
            // The default text is returned when no translation exists, as used with the built-in
            // fallbacks in this class.
            return base.GetStringTranslation(stringName, defaultText);
        }

        void IEDKMApplication.LogException(Exception ex)
        {
            base.LogException(ex);
        }

        void IEDKMApplication.LogMessage(string errorMessage)
        {
            base.LogMessage(errorMessage);
        }

        void IEDKMApplication.AddToKnownTypes(Type t)
        {
            // Forwards to the base AddToKnownTypes, which does not go through this class's
            // duplicate check in AddKnownType.
            base.AddToKnownTypes(t);
        }

        void IEDKMApplication.TrackException(Exception exceptionObject, Dictionary<string, string> exceptionParameters, params (string, string)[] attachments)
        {
            // Goes through the base TrackException, which reaches OnTrackException and from there
            // App Center Crashes.
            base.TrackException(exceptionObject, exceptionParameters, attachments);
        }
#endregion
    }
}
