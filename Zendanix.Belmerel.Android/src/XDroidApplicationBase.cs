/*
 * Android layer of the shared mobile application base: it connects the base's device, storage,
 * logging, translation and view-lookup members to Android system services and the app's files.
 * Initialize hooks unhandled Java exceptions, gets the connectivity and power managers and starts
 * the network receiver. Activated registers the activity result handlers and loads settings and
 * data, plus saved state after a suspension, then sets ApplicationAliveEvent. Deactivated saves
 * state, settings and data, persists the AppStateManager state and resets that event. The data
 * context is stored as DataContractSerializer output in LocalFolderPath with a ".bak" copy as
 * fallback. Shared fields are guarded by their own lock objects, and log and flag files are
 * handled on background tasks.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.Views;
using Android.OS;
using Android.Util;
using Android.Accounts;
using Android.Runtime;
using Zendanix.Belmerel.Mobile;
using Zendanix.Belmerel.Shared;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using Environment = System.Environment;
using File = System.IO.File;
using UserAccountData = Zendanix.Belmerel.Mobile.UserAccountData;

namespace Zendanix
{

  namespace Belmerel
  {

    namespace Android
    {

      /// <summary>
      /// Abstract base for the Android application object. A subclass must supply
      /// GetStringResourcesIDsType, which the string translation fallback reads by reflection.
      /// </summary>
      public abstract class XDroidApplicationBase : MobileApplicationBase
      {

        protected XDroidApplicationBase ()
        {
          // Starts as an empty string and stays so until LoadState restores a saved value or a
          // caller sets one.
          LastViewID = String.Empty;
        }

        /// <summary>
        /// The returned type's public static int fields are read once by
        /// TranslateStringNameToResourceID. Each field name becomes a lookup key and its value the
        /// Android resource ID.
        /// </summary>
        protected abstract Type GetStringResourcesIDsType();

        /// <summary>
        /// Always false here.
        /// </summary>
        public static bool IsDesignMode
        {
          get
          {
            return (false);
          }
        }

        /// <summary>
        /// Delegates to the virtual hook so a subclass can supply its own authority; the default
        /// hook returns a fixed string.
        /// </summary>
        public String GetFileProviderAuthorityName()
        {
          return(OnGetFileProviderAuthorityName());
        }

        protected virtual String OnGetFileProviderAuthorityName()
        {
          return("BelmerelFileProviderAuthorityName");
        }

        /// <summary>
        /// Static flag that defaults to false; nothing in this class sets it.
        /// </summary>
        public static bool ApplicationExists{ get; set; } = false;
        /// <summary>
        /// Settable only inside this assembly. The unhandled-exception handler and the SSID getter
        /// both dereference it, so it must be set before they run.
        /// </summary>
        public ActivityBase CurrentActivity { get; internal set; }

        /// <summary>
        /// Reads and writes the base class's static Current. The getter casts, so it throws if the
        /// stored instance is not an XDroidApplicationBase.
        /// </summary>
        public new static XDroidApplicationBase Current
        {
          [DebuggerStepThrough]
          get
          {
            return((XDroidApplicationBase)MobileApplicationBase.Current);
          }
          [DebuggerStepThrough]
          set
          {
            MobileApplicationBase.Current = value;
          }
        }

        static object _current_lock = new object();

        static int _runningPagesCount = 0;
        static object _runningPagesCount_lock = new object();

        /// <summary>
        /// Static count shared by all instances. Each single read and each single write takes the
        /// lock.
        /// </summary>
        public static int RunningPagesCount
        {
          get
          {
            lock(_runningPagesCount_lock)
            {
              return(_runningPagesCount);
            }
          }
          set
          {
            lock(_runningPagesCount_lock)
            {
              _runningPagesCount = value;
            }
          }
        }

        /// <summary>
        /// Base initialization runs first. The connectivity manager stays null if the service
        /// lookup does not give a ConnectivityManager, and IsNetworkConnected then falls back to
        /// the base. The power manager is needed later by RequestScreenLockPrevent, and the
        /// receiver by Shutdown, so both rely on this method having run.
        /// </summary>
        public override void Initialize ()
        {
          base.Initialize();
          AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironment_UnhandledExceptionRaiser;
          _conManager = global::Android.App.Application.Context.GetSystemService("connectivity") as ConnectivityManager;
          _networkStatusReceiver = new NetworkStatusBroadcastReceiver();
          _networkStatusReceiver.ConnectionStatusChanged += _networkStatusReceiver_ConnectionStatusChanged;
          _networkStatusReceiver.Start();
          _powerManager = (PowerManager)(global::Android.App.Application.Context.GetSystemService(Context.PowerService));
        }

        /// <summary>
        /// Raises a change for IsNetworkConnected only. Bound listeners re-read that getter, which
        /// queries the connectivity manager again rather than using a cached value.
        /// </summary>
        void _networkStatusReceiver_ConnectionStatusChanged(object sender, EventArgs e)
        {
          OnPropertyChanged("IsNetworkConnected");
        }

        ConnectivityManager _conManager;
        PowerManager _powerManager;
        private NetworkStatusBroadcastReceiver _networkStatusReceiver;

        /// <summary>
        /// The base HandleUnhandledException decides whether the app can go on. If it returns
        /// false, the current activity finishes along with the activities below it in its task, the
        /// process exits with code 0, and the exception is marked handled.
        /// </summary>
        void AndroidEnvironment_UnhandledExceptionRaiser(object sender, RaiseThrowableEventArgs e)
        {
          e.Handled = HandleUnhandledException(e.Exception);

          if (!e.Handled)
          {
            // Needs CurrentActivity to be set; a null activity would throw here, inside the
            // handler.
            Current.CurrentActivity.FinishAffinity();
            Java.Lang.JavaSystem.Exit(0);
            e.Handled = true;
          }
        }

        /// <summary>
        /// Created on first use by the RegionalHelper getter and shared by all instances, since it
        /// is static.
        /// </summary>
        static XDroidRegionalHelper _regionalHelper = null;
        static object _regionalHelper_lock = new object();

        /// <summary>
        /// Replaces the clipboard content with the given plain text.
        /// </summary>
        public override void CopyTextToClipboard(string text)
        {
          ClipboardManager clipboard = global::Android.App.Application.Context.GetSystemService("clipboard") as ClipboardManager;

          clipboard.Text = text;
        }

        /// <summary>
        /// The base shuts down first, then the receiver started in Initialize is stopped. Calling
        /// this before Initialize would fail, because the receiver field would still be null.
        /// </summary>
        public override void Shutdown ()
        {
          base.Shutdown();
          _networkStatusReceiver.Stop();
        }

        /// <summary>
        /// Cold starts (Terminated, ClosedByUser, NotRunning) register the result handlers, then
        /// load settings and then data. A return from Suspended also restores the AppStateManager
        /// state and then runs LoadState. Any other previous state loads nothing. Registration
        /// ignores handlers whose ID is already present, so repeated activations keep the first
        /// instances.
        /// </summary>
        public virtual void Activated(ApplicationExecutionState previousState)
        {
          if(previousState == ApplicationExecutionState.Terminated
             || previousState == ApplicationExecutionState.ClosedByUser
             || previousState == ApplicationExecutionState.NotRunning)
          {
            RegisterActivityResultHandler(new CapturePhotoResultHandler());
            RegisterActivityResultHandler(new PickFileResultHandler());
            RegisterActivityResultHandler(new LaunchFileResultHandler());
            RegisterActivityResultHandler(new ComposeEmailResultHandler());
            RegisterActivityResultHandler(new RequestPermissionResultHandler());
            LoadSettings();
            LoadData();
          }
          else
          if(previousState == ApplicationExecutionState.Suspended)
          {
            RegisterActivityResultHandler(new CapturePhotoResultHandler());
            RegisterActivityResultHandler(new PickFileResultHandler());
            RegisterActivityResultHandler(new LaunchFileResultHandler());
            RegisterActivityResultHandler(new ComposeEmailResultHandler());
            RegisterActivityResultHandler(new RequestPermissionResultHandler());
            // Must run before LoadState, because State is the AppStateManager's AppState
            // dictionary and LoadState reads the restored values from it.
            AppStateManager.Current.RestoreState();
            LoadData();
            LoadSettings();
            LoadState();
          }

          // Set on every path, even when nothing was loaded.
          ApplicationAliveEvent.Set();
        }

        /// <summary>
        /// Reverses Activated. SaveState writes into the AppStateManager's dictionary, and the
        /// manager persists that dictionary afterwards. If AppStateManager.SaveState ran first, the
        /// values written by SaveState would not be included. SaveData has no catch, so a write
        /// failure throws out of this method before the event is reset.
        /// </summary>
        public virtual void Deactivated()
        {
          SaveState();
          SaveSettings();
          SaveData();
          AppStateManager.Current.SaveState();
          ApplicationAliveEvent.Reset();
        }

        /// <summary>
        /// Arbitrary object carried across a suspension. It goes into State under
        /// "CommunicationBag" and comes back in LoadState.
        /// </summary>
        public object CommunicationBag { get; set; }
        public String LastViewID { get; set; }

        /// <summary>
        /// Always returns true. When the marker is absent, both properties keep their current
        /// values.
        /// </summary>
        protected virtual bool LoadState()
        {
          // The "BelmerelState" key is only a marker written by SaveState. It shows that the other
          // two keys were saved and can be read safely.
          if(State.ContainsKey("BelmerelState") == true)
          {
            CommunicationBag = State["CommunicationBag"];
            // The stored value must be a string or null, or the cast throws.
            LastViewID = (String)State["LastViewID"];
          }

          return(true);
        }

        /// <summary>
        /// Tries the main file first. On success it copies that file over the ".bak" copy. If the
        /// main file gives null, it loads the ".bak" copy instead. If both fail it returns false
        /// and leaves DataContext unchanged. A loaded context that fails CheckConsistency is
        /// cleared, and the method still returns true. For example, a corrupt main file with a good
        /// backup sets DataContext from the backup and does not rewrite the main file here.
        /// </summary>
        protected virtual bool LoadData ()
        {
          var originalfilename = DataContextFilename;
          var backupfilename = String.Format("{0}.bak", DataContextFilename);
          IApplicationDataContext datacontext = LoadDataFile(originalfilename);

          if(datacontext != null)
          {
            try
            {
              // A failed copy is ignored; the data loaded from the main file is still used.
              File.Copy(Path.Combine(LocalFolderPath, originalfilename), Path.Combine(LocalFolderPath, backupfilename), true);
            }
            catch
            {
            }
          }
          else
          {
            datacontext = LoadDataFile(backupfilename);

            if(datacontext != null)
            {
              DataContext = datacontext;
            }
            else
            {
              return(false);
            }
          }

          DataContext = datacontext;

          if(DataContext.CheckConsistency() == false)
          {
            DataContext.Clear();
          }

          return(true);
        }

        /// <summary>
        /// Deserializes one file into a context of the same runtime type as the current
        /// DataContext, so DataContext must already hold an instance. Any exception, such as a
        /// missing file, unreadable content or a null DataContext, results in null.
        /// </summary>
        IApplicationDataContext LoadDataFile(String filename)
        {
          IApplicationDataContext result = null;

          try
          {
            String path = Path.Combine(LocalFolderPath, filename);
            using(FileStream input_stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
              DataContractSerializer sz = new DataContractSerializer(DataContext.GetType());
              result = (IApplicationDataContext)sz.ReadObject(input_stream);
              input_stream.Dispose();
              return(result);
            }
          }
          catch
          {
            result = null;
          }

          return(result);
        }

        /// <summary>
        /// Runs the asynchronous settings load synchronously. A null result becomes an empty
        /// dictionary, so LocalSettings is not null after this method.
        /// </summary>
        void LoadSettings()
        {
          var d = BelmerelTask.Sync<Dictionary<String, Object>>(async () => await AppStateManager.Current.LoadLocalSettings(), null);

          if(d != null)
          {
            _localSettings = d;
          }
          else
          {
            _localSettings = new Dictionary<String, Object>();
          }
        }

        /// <summary>
        /// The marker key is written together with the two values, and LoadState reads them only
        /// when the marker is present.
        /// </summary>
        protected virtual void SaveState()
        {
          State["BelmerelState"] = String.Empty;
          State["CommunicationBag"] = CommunicationBag;
          State["LastViewID"] = LastViewID;
        }

        /// <summary>
        /// Deletes any existing file and writes the current DataContext afresh. Nothing is caught,
        /// so an I/O or serialization failure propagates to the caller. The next LoadData falls
        /// back to the ".bak" copy if the main file is left unreadable.
        /// </summary>
        protected virtual bool SaveData()
        {
          String path = Path.Combine(LocalFolderPath, DataContextFilename);

          if(File.Exists(path) == true)
          {
            File.Delete(path);
          }

          using(FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
          {
            DataContractSerializer sz = new DataContractSerializer(DataContext.GetType());
            sz.WriteObject(stream, DataContext);
            stream.Flush();
            stream.Close();
          }

          return(true);
        }

        /// <summary>
        /// Persists the current local settings dictionary synchronously through AppStateManager.
        /// </summary>
        protected virtual void SaveSettings()
        {
          BelmerelTask.Sync(async () => {await AppStateManager.Current.SaveLocalSettings(_localSettings);});
        }

        /// <summary>
        /// Returns null when either Wi-Fi state or fine location permission is denied for the
        /// current activity. Otherwise it asks the Wi-Fi manager for the connection's SSID and
        /// strips the double quotes that Android puts around it, so a value of "Home" in quotes
        /// comes back as Home.
        /// </summary>
        public override String SSID
        {
          get
          {
            if(this.CurrentActivity.CheckSelfPermission(global::Android.Manifest.Permission.AccessWifiState) == Permission.Denied ||
              this.CurrentActivity.CheckSelfPermission(global::Android.Manifest.Permission.AccessFineLocation) == Permission.Denied)
            {
              return(null);
            }

            var manager = (global::Android.Net.Wifi.WifiManager)global::Android.App.Application.Context.GetSystemService(Context.WifiService);

            return(manager?.ConnectionInfo?.SSID.Trim('"'));
          }
        }
        public override String ApplicationVersionInfo
        {
          get
          {
            return(ApplicationVersion.ToString());
          }
        }

        /// <summary>
        /// The lock makes concurrent first calls create only one helper, and later calls return
        /// that same instance.
        /// </summary>
        public override Zendanix.Belmerel.Shared.RegionalHelper RegionalHelper
        {
          get
          {
            lock(_regionalHelper_lock)
            {
              if(_regionalHelper == null)
              {
                _regionalHelper = new XDroidRegionalHelper();
              }

              return(_regionalHelper);
            }
          }
        }

        /// <summary>
        /// Built on first use by TranslateStringNameToResourceID, under _translate_lock.
        /// </summary>
        Dictionary<String, int> _translate_dictionary;

        /// <summary>
        /// The first call fills the dictionary from the public static int fields of
        /// GetStringResourcesIDsType; static fields of any other type are skipped. Later calls only
        /// look up the name. For example, a field AppTitle holding 123 maps "AppTitle" to 123, and
        /// an unknown name gives -1.
        /// </summary>
        int TranslateStringNameToResourceID(String stringName)
        {
          lock(_translate_lock)
          {
            if(_translate_dictionary == null)
            {
              _translate_dictionary = new Dictionary<string, int>();

              var fields = GetStringResourcesIDsType().GetFields().Where(x => x.IsStatic);

              foreach(var item in fields)
              {
                if(item.FieldType == typeof(int))
                {
                  int value = (int)item.GetValue(null);
                  _translate_dictionary.Add(item.Name, value);
                }
              }
            }

            if(_translate_dictionary.ContainsKey(stringName) == true)
            {
              return(_translate_dictionary[stringName]);
            }
            else
            {
              return(-1);
            }
          }
        }

        /// <summary>
        /// Resolves in three steps: the base translation, then an Android string resource found
        /// through the reflected ID table, then the name itself. Only the last case returns false,
        /// with translatedText set to stringName. In debug mode that case also appends the name to
        /// missingtranslations.log in LocalFolderPath.
        /// </summary>
        protected override bool OnGetStringTranslation(string stringName, out string translatedText)
        {
          bool result = base.OnGetStringTranslation(stringName, out translatedText);

          if(result == true)
          {
            return(result);
          }

          translatedText = null;

          try
          {
            int id = TranslateStringNameToResourceID(stringName);

            // Skips the -1 "not found" result and any non-positive ID. Errors from the resource
            // lookup are swallowed and leave translatedText null.
            if(id > 0)
            {
              translatedText = global::Android.App.Application.Context.Resources.GetText(id, null);
            }
          }
          catch
          {
          }

          if(string.IsNullOrEmpty(translatedText) == true)
          {
            if(this.IsDebugMode == true)
            {
              // OpenOrCreate followed by a seek to the end appends to the file, creating it when
              // missing; each entry ends with CR LF.
              using(FileStream stream = new FileStream(Path.Combine(LocalFolderPath, "missingtranslations.log"), FileMode.OpenOrCreate, FileAccess.Write))
              {
                stream.Seek(0, SeekOrigin.End);
                byte[] byte_array = Encoding.UTF8.GetBytes(String.Format("String name: {0}\r\n", stringName));
                stream.Write(byte_array, 0, byte_array.Length);
                stream.Flush();
                stream.Close();
              }
            }

            // An empty resource string is also replaced by the name.
            translatedText = stringName;
            return(false);
          }

          return(true);
        }

        /// <summary>
        /// _translate_lock guards the lazy ID table. _appendlogfile_lock serializes appends from
        /// parallel tasks to the error log.
        /// </summary>
        Object _translate_lock = new Object();
        Object _appendlogfile_lock = new Object();
        String _errorlogfilename = "unhandledexceptions.log";
        String _appfailedfilename = "appfailed.txt";

        /// <summary>
        /// Appends one line to unhandledexceptions.log on a pool task. The lock keeps concurrent
        /// calls from interleaving their writes. Failures are swallowed, breaking into an attached
        /// debugger, so the returned task completes normally.
        /// </summary>
        protected override Task AppendLogFile(String logMessage)
        {
          return(Task.Factory.StartNew(() =>
          {
            lock(_appendlogfile_lock)
            {
              try
              {             
                String path = Path.Combine(LocalFolderPath, _errorlogfilename);
                using(FileStream stream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write))
                {
                  stream.Seek(0, SeekOrigin.End);
                  byte[] byte_array = Encoding.UTF8.GetBytes(logMessage + Environment.NewLine);
                  stream.Write(byte_array, 0, byte_array.Length);
                  stream.Flush();
                  stream.Close();
                }
              }
              catch
              {
                if(Debugger.IsAttached == true)
                {
                  Debugger.Break();
                }
              }
            }
          }));
        }

        /// <summary>
        /// Opens the error log for reading on a pool task. OpenOrCreate turns a missing log into an
        /// empty new file instead of an exception. The caller owns the returned stream and must
        /// dispose it.
        /// </summary>
        public override Task<Stream> GetErrorLog()
        {
          return(Task.Factory.StartNew(() =>
          {
            String path = Path.Combine(LocalFolderPath, _errorlogfilename);
            return((Stream)new FileStream(path, FileMode.OpenOrCreate, FileAccess.Read));
          }));
        }

        /// <summary>
        /// Deletes the error log. File.Delete does not throw for a missing file; other errors are
        /// swallowed.
        /// </summary>
        public override Task ClearErrorLog()
        {
          return(Task.Factory.StartNew(() =>
          {
            try
            {          
              String path = Path.Combine(LocalFolderPath, _errorlogfilename);
              File.Delete(path);
            }
            catch
            {
              if(Debugger.IsAttached == true)
              {
                Debugger.Break();
              }
            }
          }));
        }

        /// <summary>
        /// The flag is only the presence of appfailed.txt; its content is never read. DidAppFailed
        /// checks for the file and ClearAppFailedFlag deletes it.
        /// </summary>
        public override Task SetAppFailedFlag()
        {
          return(Task.Factory.StartNew(() =>
          {
            try
            {           
              String path = Path.Combine(LocalFolderPath, _appfailedfilename);
              File.Create(path);
            }
            catch
            {
              if(Debugger.IsAttached == true)
              {
                Debugger.Break();
              }
            }
          }));
        }

        public override Task ClearAppFailedFlag()
        {
          return(Task.Factory.StartNew(() =>
          {
            try
            {          
              String path = Path.Combine(LocalFolderPath, _appfailedfilename);
              File.Delete(path);
            }
            catch
            {
              if(Debugger.IsAttached == true)
              {
                Debugger.Break();
              }
            }
          }));
        }

        /// <summary>
        /// True when the flag file exists. Any error gives false.
        /// </summary>
        public override Task<bool> DidAppFailed()
        {
          return(Task.Factory.StartNew((() =>
          {
            try
            {           
              String path = Path.Combine(LocalFolderPath, _appfailedfilename);
              return(File.Exists(path));
            }
            catch
            {
              if(Debugger.IsAttached == true)
              {
                Debugger.Break();
              }

              return(false);
            }
          })));
        }
        /// <summary>
        /// Backed by AppStateManager.Current.AppState, so values written here are persisted and
        /// restored by the manager's SaveState and RestoreState.
        /// </summary>
        protected override IDictionary<string, object> State
        {
          [DebuggerStepThrough]
          get
          {
            return(AppStateManager.Current.AppState);
          }
        }

        object _localSettings_lock = new object();
        object _roamingSettings_lock = new object();

        /// <summary>
        /// _localSettings is assigned by LoadSettings and written by SaveSettings.
        /// </summary>
        Dictionary<String, Object> _localSettings = null;
        Dictionary<String, Object> _roamingSettings = null;

        /// <summary>
        /// The lock covers only reading the reference. Callers get the live dictionary that
        /// SaveSettings later persists.
        /// </summary>
        public override IDictionary<string, object> LocalSettings
        {
          [DebuggerStepThrough]
          get
          {
            lock(_localSettings_lock)
            {
              return(_localSettings);
            }
          }
        }

        public override IDictionary<string, object> RoamingSettings
        {
          [DebuggerStepThrough]
          get
          {
            lock(_roamingSettings_lock)
            {
              return(_roamingSettings);
            }
          }
        }

        /// <summary>
        /// _wakeLock_nestlevel counts outstanding RequestScreenLockPrevent calls, and the wake lock
        /// exists only while that count is positive.
        /// </summary>
        object _wakeLock_lock = new object();
        PowerManager.WakeLock _wakeLock = null;
        int _wakeLock_nestlevel = 0;

        /// <summary>
        /// In debug mode, files go to a folder named after ApplicationName on external storage,
        /// created if missing, with creation errors ignored. Otherwise they go to the app's private
        /// files directory. The data file, backup, logs and flag file all live here, so switching
        /// debug mode changes which copies are seen.
        /// </summary>
        public virtual String LocalFolderPath
        {
          get
          {
            if(IsDebugMode == true)
            {
              String debugdir = Path.Combine(global::Android.OS.Environment.ExternalStorageDirectory.Path, ApplicationName);

              if(Directory.Exists(debugdir) == false)
              {
                try
                {
                  Directory.CreateDirectory(debugdir);
                }
                catch(Exception)
                {
                }
              }

              return(debugdir);
            }
            else
            {
              return(global::Android.App.Application.Context.FilesDir.Path);
            }
          }
        }

        public virtual String TempFolderPath
        {
          get
          {
            return(global::Android.App.Application.Context.CacheDir.Path);
          }
        }

        /// <summary>
        /// Creates an empty file named "Temp_" plus a new GUID in the cache directory and returns
        /// its full path. The work runs synchronously even though the method is async.
        /// </summary>
        public virtual async Task<String> CreateTemporaryFile()
        {
          String filename = Path.Combine(TempFolderPath, "Temp_" + System.Guid.NewGuid().ToString());

          using(FileStream stream = File.Create(filename))
          {
            stream.Flush();
            stream.Close();
            return(filename);
          }
        }

        /// <summary>
        /// The file is opened read-write and shared for reading and writing. It is not deleted
        /// here, and the caller must dispose the stream.
        /// </summary>
        public override async Task<Stream> CreateTemporaryFileStream()
        {
          String filename = await CreateTemporaryFile();
          return(File.Open(filename, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite));
        }

        /// <summary>
        /// Takes the first account of type com.google whose name matches Android's email pattern.
        /// DisplayName is the part before '@'. When that part has dots, the first piece becomes
        /// FirstName and the rest, joined by spaces, becomes LastName, so "first.second.third@host"
        /// gives "first" and "second third". Without dots, LastName is the whole DisplayName and
        /// FirstName is left unset. With no matching account, an empty UserInfo is returned.
        /// </summary>
        public override async Task<UserAccountData.UserInfo> GetUserInfo()
        {
          var result = new UserAccountData.UserInfo();
          var manager = AccountManager.Get(global::Android.App.Application.Context);
          var accounts = manager.GetAccountsByType("com.google");
          var account = accounts.Where(x => Patterns.EmailAddress.Matcher(x.Name).Matches()).FirstOrDefault();

          if(account != null)
          {
            result.DisplayName = account.Name.Split('@')[0].Trim();
            result.LoginName = account.Name;  

            if(result.DisplayName.Contains('.') == true)
            {
              String[] dataset = result.DisplayName.Split('.');
              result.FirstName = dataset[0];
              for(int n = 1; n < dataset.Length; n++)
              {
                // LastName starts null, and string concatenation treats null as empty, so the
                // first append works. The trailing space is trimmed after the loop.
                result.LastName += dataset[n] + " ";
              }

              result.LastName = result.LastName.Trim();
            }
            else
            {
              result.LastName = result.DisplayName;
            }
          }

          return(result);
        }

        public override async Task<List<UserAccountData.Contact>> GetContacts()
        {
          return(new List<UserAccountData.Contact>());
        }

        public override async Task<List<UserAccountData.Account>> GetAccounts()
        {
          return(new List<UserAccountData.Account>());
        }

        /// <summary>
        /// Combines the derived device form, a fixed touch interaction mode, the Android platform
        /// value and the screen diagonal. The diagonal is computed twice, once here and once inside
        /// GetCurrentDeviceForm.
        /// </summary>
        protected override async Task<MobileDeviceInfo> OnGetMobileDeviceInfo()
        {
          MobileDeviceInfo result = new MobileDeviceInfo();
          result.DeviceForm = await GetCurrentDeviceForm();
          result.UserInteractionMode = await GetCurrentUserInteractionMode();
          result.DevicePlatform = DevicePlatformEnum.Android;
          result.ScreenSize = await GetCurrentScreenSize();
          return(result);
        }

        async Task<UserInteractionModeEnum> GetCurrentUserInteractionMode()
        {
          return(UserInteractionModeEnum.TouchByFinger);
        }

        /// <summary>
        /// Maps the screen diagonal in inches to a form, checking from the largest bound down: at
        /// least 28 XXTV, 15 XTV, 7.8 XL, 6 L, 4 M, and below 4 S. For example, 5.5 gives MScreen
        /// and 10.1 gives XLScreen. A null size, or a NaN that fails every comparison, gives
        /// MScreen.
        /// </summary>
        async Task<DeviceFormEnum> GetCurrentDeviceForm()
        {
          var screensize = await GetCurrentScreenSize();

          if(screensize != null)
          {
            if((double)screensize >= 28.0)
            {
              return(DeviceFormEnum.XXTVScreen);
            }

            if((double)screensize >= 15.0)
            {
              return(DeviceFormEnum.XTVScreen);
            }

            if((double)screensize >= 7.8 && (double)screensize < 15.0)
              return(DeviceFormEnum.XLScreen);

            if((double)screensize >= 6.0 && (double)screensize < 7.8)
              return(DeviceFormEnum.LScreen);

            if((double)screensize >= 4.0 && (double)screensize < 6.0)
              return(DeviceFormEnum.MScreen);

            if((double)screensize < 4.0)
              return(DeviceFormEnum.SScreen);

            return(DeviceFormEnum.MScreen); 
          }
          else
          {
            return(DeviceFormEnum.MScreen);  
          }
        }

        /// <summary>
        /// Maps the default display's rotation to the shared enum; any other value leaves the
        /// result as Upright.
        /// </summary>
        public override async Task<ScreenOrientationEnum> GetCurrentScreenOrientation()
        {
          ScreenOrientationEnum result = ScreenOrientationEnum.Upright;
          var windowmanager = global::Android.App.Application.Context.GetSystemService(Context.WindowService).JavaCast<IWindowManager>();

          switch(windowmanager.DefaultDisplay.Rotation)
          {
            case SurfaceOrientation.Rotation0:
              result = ScreenOrientationEnum.Upright;
              break;

            case SurfaceOrientation.Rotation180:
              result = ScreenOrientationEnum.UpsideDown;
              break;

            case SurfaceOrientation.Rotation90:
              result = ScreenOrientationEnum.RotatedRight;
              break;

            case SurfaceOrientation.Rotation270:
              result = ScreenOrientationEnum.RotatedLeft;
              break;
          }

          return(result);
        }

        /// <summary>
        /// Estimates the diagonal in inches as the hypotenuse of pixels divided by physical dpi on
        /// each axis, with dpi truncated to an integer first. For example, 1080 by 1920 pixels at
        /// 400 dpi gives 2.7 and 4.8, so about 5.51 inches. Any exception gives null.
        /// </summary>
        private async Task<double?> GetCurrentScreenSize()
        {
          try
          {
            var windowmanager = global::Android.App.Application.Context.GetSystemService(Context.WindowService).JavaCast<IWindowManager>();
            DisplayMetrics displaymetrics = new DisplayMetrics();
            windowmanager.DefaultDisplay.GetMetrics(displaymetrics);
            double width = (double)displaymetrics.WidthPixels / (double)(int)displaymetrics.Xdpi;
            double height = (double)displaymetrics.HeightPixels / (double)(int)displaymetrics.Ydpi;
            double diagonal = Math.Sqrt(width * width + height * height);
            return(diagonal);
          }
          catch
          {
            if(Debugger.IsAttached == true)
            {
              Debugger.Break();
            }

            return(null);
          }
        }

        /// <summary>
        /// The first request creates and acquires a screen-dim wake lock and sets the count to 1;
        /// later requests only increment it. Each request must be matched by
        /// ReleaseScreenLockPrevent. This relies on _powerManager from Initialize.
        /// </summary>
        public override async Task RequestScreenLockPrevent()
        {
          lock(_wakeLock_lock)
          {
            if(_wakeLock == null)
            {
              _wakeLock = _powerManager.NewWakeLock(WakeLockFlags.ScreenDim, "BelmerelLock");
              _wakeLock.Acquire();
              _wakeLock_nestlevel = 1;
            }
            else
            {
              _wakeLock_nestlevel++;
            }
          }
        }

        /// <summary>
        /// Decrements the count and releases the wake lock only when the last request is undone.
        /// For example, two requests followed by one release keep the lock, and a second release
        /// frees it. A release with no lock held does nothing.
        /// </summary>
        public override async Task ReleaseScreenLockPrevent()
        {
          lock(_wakeLock_lock)
          {
            if(_wakeLock != null)
            {
              if(_wakeLock_nestlevel == 1)
              {
                _wakeLock.Release();
                _wakeLock = null;
                _wakeLock_nestlevel = 0;
              }
              else
              {
                _wakeLock_nestlevel--;
              }
            }
          }
        }

        public override String DeviceID
        {
          get
          {
            return(global::Android.OS.Build.Serial);
          }
        }

        public override String DeviceName
        {
          get
          {
            return(global::Android.OS.Build.Host);
          }
        }

        /// <summary>
        /// Upper-cased manufacturer, an underscore, then the model as reported.
        /// </summary>
        public override String DeviceSKU
        {
          get
          {
            return(String.Format("{0}_{1}", global::Android.OS.Build.Manufacturer.ToUpper(), global::Android.OS.Build.Model));
          }
        }

        /// <summary>
        /// Two-line summary from the app's display metrics: pixel size and dpi, then density,
        /// scaled font density and the density bucket as an int.
        /// </summary>
        public override String ScreenInfo
        {
          get
          {
            return(String.Format("{0} x {1}, {2} x {3} dpi\r\nZoom: {4}(fnt: {5}), {6}dpi",
              global::Android.App.Application.Context.Resources.DisplayMetrics.WidthPixels,
              global::Android.App.Application.Context.Resources.DisplayMetrics.HeightPixels,
              global::Android.App.Application.Context.Resources.DisplayMetrics.Xdpi,
              global::Android.App.Application.Context.Resources.DisplayMetrics.Ydpi,
              global::Android.App.Application.Context.Resources.DisplayMetrics.Density,
              global::Android.App.Application.Context.Resources.DisplayMetrics.ScaledDensity,
              (int)global::Android.App.Application.Context.Resources.DisplayMetrics.DensityDpi));
          }
        }

        public override String OS
        {
          get
          {
            return(String.Format("Android API {0}", global::Android.OS.Build.VERSION.SdkInt.ToString()));
          }
        }

        /// <summary>
        /// These three give fixed values and do not query the device.
        /// </summary>
        public static bool IsTouchPresent()
        {
          return(true);
        }

        public static bool IsMousePresent()
        {
          return(false);
        }

        public static bool IsKeyboardPresent()
        {
          return(false);
        }

        object _detectedViews_lock = new object();
        /// <summary>
        /// Per-assembly cache from (view ID, device form, device platform) to the registered view
        /// type, filled once per assembly by OnFindViewTypeByID.
        /// </summary>
        Dictionary<Assembly, Dictionary<Tuple<String, DeviceFormEnum, DevicePlatformEnum>, Type>> _assemblies = new Dictionary<Assembly, Dictionary<Tuple<String, DeviceFormEnum, DevicePlatformEnum>, Type>>();

        /// <summary>
        /// On the first call for an assembly, it scans classes deriving from ActivityBase or
        /// FragmentBase that carry ViewRegistrationAttribute and reads its first three constructor
        /// arguments as ID, form and platform. It then looks for the ID in three tiers: exactly the
        /// current form, then any overlapping form flag, then any form, each requiring an
        /// overlapping platform flag. Among matches it takes the smallest form value, and it
        /// returns null when none match. For example, a view registered for MScreen|LScreen on an
        /// LScreen device fails the first tier and matches the second.
        /// </summary>
        protected override async Task<Type> OnFindViewTypeByID(String viewid, Assembly assembly)
        {
          DeviceFormEnum devform = CurrentDeviceForm;
          DevicePlatformEnum devplatform = CurrentDevicePlatform;

          lock(_detectedViews_lock)
          {
            if(_assemblies.ContainsKey(assembly) == false)
            {
              _assemblies.Add(assembly, new Dictionary<Tuple<string, DeviceFormEnum, DevicePlatformEnum>, Type>());
              IEnumerable<TypeInfo> definedtypes = assembly.DefinedTypes;
              var viewclses = definedtypes.Where(x => (x.IsClass == true && (x.IsSubclassOf(typeof(ActivityBase)) || x.IsSubclassOf(typeof(FragmentBase)))));
              var v = _assemblies[assembly];

              foreach(var item in viewclses)
              {
                var attrib = item.CustomAttributes.AsEnumerable().Where(x => x.AttributeType.Equals(typeof(ViewRegistrationAttribute))).FirstOrDefault();

                if(attrib != null)
                {
                  var args = attrib.ConstructorArguments[0];
                  String constructor_id = args.Value.ToString();
                  args = attrib.ConstructorArguments[1];
                  DeviceFormEnum constructor_deviceform = (DeviceFormEnum)args.Value;
                  args = attrib.ConstructorArguments[2];
                  DevicePlatformEnum constructor_deviceplatform = (DevicePlatformEnum)args.Value;

                  // A duplicate registration keeps the first type found and only breaks into an
                  // attached debugger.
                  if(v.ContainsKey(new Tuple<string, DeviceFormEnum, DevicePlatformEnum>(constructor_id, constructor_deviceform, constructor_deviceplatform)) == true)
                  {
                    if(System.Diagnostics.Debugger.IsAttached == true)
                    {
                      System.Diagnostics.Debugger.Break();
                    }
                  }
                  else
                  {
                    v.Add(new Tuple<string, DeviceFormEnum, DevicePlatformEnum>(constructor_id, constructor_deviceform, constructor_deviceplatform), item.AsType());
                  }
                }
              }
            }

            var fsmatch = _assemblies[assembly].Keys.OrderBy(x => x.Item2).ThenBy(x => x.Item2).
              Where(x => (x.Item1 == viewid && x.Item2 == devform && ((x.Item3 & devplatform) != DevicePlatformEnum.None))).FirstOrDefault();

            if(fsmatch != null)
            {
              return(_assemblies[assembly][fsmatch]);
            }
            else
            {
              var sfmatch = _assemblies[assembly].Keys.OrderBy(x => x.Item2).ThenBy(x => x.Item2).
                Where(x => (x.Item1 == viewid && ((x.Item2 & devform) != DeviceFormEnum.None) && ((x.Item3 & devplatform) != DevicePlatformEnum.None))).FirstOrDefault();

              if(sfmatch != null)
              {
                return(_assemblies[assembly][sfmatch]);
              }
              else
              {
                var smatch = _assemblies[assembly].Keys.OrderBy(x => x.Item2).ThenBy(x => x.Item2).Where(x => (x.Item1 == viewid && ((x.Item3 & devplatform) != DevicePlatformEnum.None))).FirstOrDefault();

                if(smatch != null)
                {
                  return(_assemblies[assembly][smatch]);
                }
                else
                {
                  if(System.Diagnostics.Debugger.IsAttached == true)
                  {
                    System.Diagnostics.Debugger.Break();
                  }

                  return(null);
                }
              }
            }
          }
        }

        /// <summary>
        /// Flag set before another activity is started for a result and cleared when that result
        /// has been handled; it is read without a lock.
        /// </summary>
        bool _notifyStartingActivityForResult;

        public void NotifyStartingActivityForResult()
        {
          _notifyStartingActivityForResult = true;
        }

        public bool IsAwaitingActivityResult
        {
          get
          {
            return(_notifyStartingActivityForResult);
          }
        }

        public void NotifyActivityForResultFinished()
        {
          _notifyStartingActivityForResult = false;
        }

        protected Object _activityResultHandlers_lock = new Object();

        /// <summary>
        /// Handlers are kept in registration order and guarded by _activityResultHandlers_lock;
        /// subclasses may use both.
        /// </summary>
        protected List<ActivityResultHandlerBase> _activityResultHandlers = new List<ActivityResultHandlerBase>();

        /// <summary>
        /// Adds the handler only when no registered handler has the same ID, so the first instance
        /// registered for an ID stays in place.
        /// </summary>
        public void RegisterActivityResultHandler(ActivityResultHandlerBase handler)
        {
          lock(_activityResultHandlers_lock)
          {
            if(_activityResultHandlers.FirstOrDefault(x => x.ID == handler.ID) == null)
            {
              _activityResultHandlers.Add(handler);
            }
          }
        }

        /// <summary>
        /// The check matches any handler with the same ID, but List.Remove then removes the passed
        /// instance as found by Equals.
        /// </summary>
        public void UnregisterActivityResultHandler(ActivityResultHandlerBase handler)
        {
          lock(_activityResultHandlers_lock)
          {
            if(_activityResultHandlers.FirstOrDefault(x => x.ID == handler.ID) != null)
            {
              _activityResultHandlers.Remove(handler);
            }
          }
        }

        /// <summary>
        /// These typed accessors find a handler by its ID constant and cast it. They return null
        /// before Activated has registered the handlers.
        /// </summary>
        public CapturePhotoResultHandler CapturePhotoResultHandler
        {
          get
          {
            return(_activityResultHandlers.FirstOrDefault(x => x.ID == CapturePhotoResultHandler.CapturePhotoResultHandlerID) as CapturePhotoResultHandler);
          }
        }

        public PickFileResultHandler PickFileResultHandler
        {
          get
          {
            return(_activityResultHandlers.FirstOrDefault(x => x.ID == PickFileResultHandler.PickFileResultHandlerID) as PickFileResultHandler);
          }
        }

        public LaunchFileResultHandler LaunchFileResultHandler
        {
          get
          {
            return(_activityResultHandlers.FirstOrDefault(x => x.ID == LaunchFileResultHandler.LaunchFileResultHandlerID) as LaunchFileResultHandler);
          }
        }

        public ComposeEmailResultHandler ComposeEmailResultHandler
        {
          get
          {
            return(_activityResultHandlers.FirstOrDefault(x => x.ID == ComposeEmailResultHandler.ComposeEmailResultHandlerID) as ComposeEmailResultHandler);
          }
        }

        public RequestPermissionResultHandler RequestPermissionResultHandler
        {
          get
          {
            return(_activityResultHandlers.FirstOrDefault(x => x.ID == RequestPermissionResultHandler.RequestPermissionResultHandlerID) as RequestPermissionResultHandler);
          }
        }

        /// <summary>
        /// Passes every result to every registered handler in registration order. The lock is
        /// reentrant on the same thread, so a handler that registers or unregisters from inside
        /// this call would change the list during enumeration and cause an exception.
        /// </summary>
        public void HandleActivityResult (int requestcode, [GeneratedEnum] Result resultcode, Intent data)
        {
          lock(_activityResultHandlers_lock)
          {
            foreach(var item in _activityResultHandlers)
            {
              item.HandleActivityResult(requestcode, resultcode, data);
            }
          }
        }

        /// <summary>
        /// Connected when any network reported by the connectivity manager is connected. Without a
        /// manager, the base implementation decides.
        /// </summary>
        public override  bool  IsNetworkConnected
        {
          get
          {
            if(_conManager != null)
            {
              var result = _conManager.GetAllNetworkInfo().FirstOrDefault(x => x.IsConnected) != null;
              return(result);
            }
            else
            {
              return(base.IsNetworkConnected);
            }
          }
        }

        /// <summary>
        /// Registering a null receiver for the battery-changed action returns the last sticky
        /// battery broadcast without keeping a receiver. The level becomes a floored percentage of
        /// the scale: level 57 of 100 gives 57, and level 3 of 5 gives 60. A missing or
        /// non-positive scale gives a null level. The plug type adds Pluged and one source flag,
        /// and the charge status adds at most one more flag.
        /// </summary>
        protected override async Task<PowerInfo> OnGetPowerInfoAsync()
        {
          PowerInfo result = new PowerInfo();

          try
          {
            using(IntentFilter iFilter = new IntentFilter(Intent.ActionBatteryChanged))
            {
              using(Intent batteryStatus = global::Android.App.Application.Context.RegisterReceiver(null, iFilter))
              {
                // Both extras default to -1 when the broadcast lacks them.
                int level = batteryStatus.GetIntExtra(BatteryManager.ExtraLevel, -1);
                int scale = batteryStatus.GetIntExtra(BatteryManager.ExtraScale, -1);

                if(scale > 0)
                {
                  result.BatteryLevel = (int)Math.Floor((level * 100.0) / scale);
                }
                else
                {
                  result.BatteryLevel = null;
                }

                // Status starts with no flag set, so the flags read below can be added to it. Any
                // exception leaves the partly filled result as it is.
                result.Status = 0;

                int status = batteryStatus.GetIntExtra(BatteryManager.ExtraStatus, -1);
                int chargePlug = batteryStatus.GetIntExtra(BatteryManager.ExtraPlugged, -1);

                if(chargePlug == (int)BatteryPlugged.Usb)
                {
                  result.Status |= PowerStatusEnum.Pluged | PowerStatusEnum.USBPower;
                }

                if(chargePlug == (int)BatteryPlugged.Ac)
                {
                  result.Status |= PowerStatusEnum.Pluged | PowerStatusEnum.ACPower;
                }

                if(chargePlug == (int)BatteryPlugged.Wireless)
                {
                  result.Status |= PowerStatusEnum.Pluged | PowerStatusEnum.WirelessPower;
                }

                switch(status)
                {
                  case (int)BatteryStatus.Charging:
                    {
                      result.Status |= PowerStatusEnum.Charging;
                      break;
                    }

                  case (int)BatteryStatus.Discharging:
                    {
                      result.Status |= PowerStatusEnum.Discharging;
                      break;
                    }

                  case (int)BatteryStatus.NotCharging:
                    {
                      result.Status |= PowerStatusEnum.NonCharging;
                      break;
                    }

                  case (int)BatteryStatus.Full:
                    {
                      result.Status |= PowerStatusEnum.Full;
                      break;
                    }

                  // Unknown and unlisted statuses add no flag, so only plug flags, if any, remain.
                  case (int)BatteryStatus.Unknown:
                  default:
                    {
                      break;
                    }
                }
              }
            }
          }
          catch
          {
          }

          return(result);
        }
      }
    }
  }
}
