/*
 * Declares the application-wide service that shared code uses for device and app details,
 * settings, logging, the current account, mandant, user and Bewohner selection, lookup caches,
 * SQLite connections and the web queue. DataContext, DB, DBQueue and WebQueue are each exposed
 * beside a lock object of their own. Most current selections are read through a getter and changed
 * only through a Set method that reports success as bool. CurrentBewohner,
 * CurrentLookupHitManager, IsUIBusy, EmergencyMode and WebQueueOperationMode have plain setters
 * instead. IMenuItem describes observable menu entries.
 */
using System;
using System.Threading.Tasks;
using System.ComponentModel;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.Diagnostics;
using System.IO;
using SQLite;
using DORRIVIK.Shared.Backend;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using System.Collections.Generic;
using DORRIVIK.Shared.WebQueue;

namespace DORRIVIK.Shared
{
    public interface IEDKMApplication
    {
        string DataContextFilename{ get; }
        List<Type> KnownTypes { get; }
        TaskScheduler UITaskScheduler { get; }
        Profiler CurrentProfiler { get; }

        string ApplicationName { get; }
        Version ApplicationVersion { get; }
        string ApplicationVersionInfo { get; }
        string ApplicationInstalationID { get; }

        string DeviceID { get; }
        string DeviceName { get; }
        string DeviceSKU { get; }
        string ScreenInfo { get; }
        string OS { get; }

        bool IsDebugMode { get; }
        bool IsNetworkConnected { get; }
        bool IsUIBusy { get; set; }

        Task<Stream> CreateTemporaryFileStream();
        Task<string> CreateTemporaryFile();
        string BinFolderPath { get; }

        Task<bool> DidAppFailed();

        string GetStringTranslation(string stringName, string defaultText);

        Object DataContextLock { get; }
        EDKMData DataContext { get; }

        void LogException(Exception ex);
        void LogMessage(string errorMessage);
        string MobileServicePath { get; }
        void AddToKnownTypes(Type t);

        IDictionary<string, object> LocalSettings { get; }
        IDictionary<string, object> RoamingSettings { get; }
        Task ClearAppFailedFlag();
        Task ClearErrorLog();

        DeviceFormEnum CurrentDeviceForm { get; }
        DevicePlatformEnum CurrentDevicePlatform { get; }
        double? CurrentScreenSize { get; }
        UserInteractionModeEnum CurrentUserInteractionMode { get; }
        Task RequestScreenLockPrevent();
        Task ReleaseScreenLockPrevent();
        void SignalizeInstantMessage(string message);
        /// <summary>
        /// attachments is a params array of named tuples, so callers may pass zero or more
        /// (FileName, FileContent) pairs after the optional parameter dictionary, which defaults to
        /// null.
        /// </summary>
        void TrackException(Exception exceptionObject, Dictionary<string, string> exceptionParameters = null, params (string FileName, string FileContent)[] attachments);
        Task<bool> HandleStartupParameters(string url);
        /// <summary>
        /// Returns bool and hands back eight values through out parameters; C# requires an
        /// implementation to assign every one of them before returning, even when it returns false.
        /// </summary>
        bool ExtractAccountParametersFromURL(string startupurl, out string accountname, out string serveraddress, out string DAC, out bool ssqlerrorignore, out ConnectionModeEnum conmode, out bool fixedconmode, out bool defaultaccount, out string preferedwlan);
        bool IsPhoneDevice { get; }
        void SendErrorLog();
        Task<string> BuildErrorLog();
        string GetDeviceInfo();
        string BuildMobileUri(string path, string query);
        void StartMonitoringUserActivity();
        void SignalizeUserActivity();
        void StopMonitoringUserActivity();
        void StartBackgroundRefreshers();
        Task StopBackgroundRefreshers();
        bool IsWebWarning { get; }
        bool IsServerAvailable { get; }

        EDKMSettings Settings { get; }
        AccountSettings CurrentAccountSettings{ get; }

        List<int> RecentBewohner{ get; }

        void AddRecentBewohner(int id);

        Task<bool> ChooseInitialAccount();

        CoreBackend CoreBackend { get; }

        DBUpdateBackend DBUpdateBackend { get; }

        AccountBO CurrentAccount { get; }

        /// <summary>
        /// SetCurrentAccount is asynchronous and yields Task&lt;bool&gt;, while SetCurrentMandant,
        /// SetCurrentUser and SetCurrentPlanungTyp return bool directly.
        /// </summary>
        Task<bool> SetCurrentAccount(AccountBO newaccount);

        MandantBO CurrentMandant { get; }

        bool SetCurrentMandant(MandantBO newmandant);

        Task<bool> UpdateCurrentUserFromDB();
        UserBO CurrentUser { get; }

        bool SetCurrentUser(UserBO newuser);

        LookUpItemBO CurrentPlanungTyp { get; }
        bool SetCurrentPlanungTyp(LookUpItemBO newpt);

        string ContextInfoString{ get; }

        string SprachCode { get; }

        DateTime CurrentDateTime { get; }

        string ResolveErrorMessage(ServiceErrorCodeEnum errorcode);

        IPlatformDependentHelpers PlatformDependentHelpers { get; }

        PageCommand LogoutCommand { get; }
        void ForceSaveData();
        void ForceSaveSettings();
        ObservableCollection<BewohnerBO> CurrentBewohnerList { get; }

        BewohnerBO CurrentBewohner { get; set; }

        LookUpHitManager CurrentLookupHitManager { get; set; }
        void PreloadLookupCaches();
        void ClearLookupCaches();
        /// <summary>
        /// Takes a LookUpTypeEnum, so each lookup type gets its LookUpItemCache through this one
        /// method, while each other kind of reference data has its own typed cache property below.
        /// </summary>
        LookUpItemCache GetLookUpItemCache(LookUpTypeEnum lookuptype);
        HausCache HausCache { get; }
        StationCache StationCache { get; }
        UserCache UserCache { get; }
        ReiterTypCache ReiterTypCache { get; }
        LeiKatCache LeiKatCache { get; }
        FachPersonCache FachPersonCache { get; }
        PlSchichtCache PlSchichtCache { get; }
        SchichtCache SchichtCache { get; }
        UIItemCustomizationCache UIItemCustomizationCache { get; }
        DiagnoseKatCache DiagnoseKatCache { get; }
        PflegekriteriumCache PflegekriteriumCache { get; }
        RaumGeratCache RaumGeratCache { get; }
        PflegeStufeCache PflegeStufeCache { get; }

        Task<string> PrepareDBExtract(AccountBO account);
        string GetDataPath();
        Task<bool> ResetDB(AccountBO account, bool alsobackup);
        SQLiteConnection DB { get; }
        Object DBLock { get; }
        SQLiteConnection DBQueue { get; }
        object DBQueueLock { get; }
        void ForceCloseDB();
        Object WebQueueLock { get; }
        List<WebQueueItem> WebQueue { get; }
        /// <summary>
        /// The up and down counts are strings, not numbers, and sit next to bool flags for active
        /// uploading and downloading.
        /// </summary>
        string WebQueueUpCount { get; }
        bool WebQueueUploading { get; }
        string WebQueueDownCount { get; }
        bool WebQueueDownloading { get; }
        string WebQueueStatus { get; }
        bool WebQueueError { get; }

        /// <summary>
        /// Settable and typed ConnectionModeEnum, the same type ExtractAccountParametersFromURL
        /// hands back as conmode.
        /// </summary>
        ConnectionModeEnum WebQueueOperationMode { get; set; }
        WebQueueItem WebQueueCurrentItem { get; }

        bool EmergencyMode { get; set; }
    }

    /// <summary>
    /// Extends INotifyPropertyChanged, so implementations can report property changes such as
    /// IsSelected; only SeqNr, IsLeaf and IsSelected are writable.
    /// </summary>
    public interface IMenuItem : INotifyPropertyChanged
    {
        Guid ID { get; }
        string Name { get; }
        string DisplayName { get; }
        string IconName { get; }
        int SeqNr { set; get; }
        bool IsLeaf { set; get; }
        bool IsSelected { set; get; }
    }
}
