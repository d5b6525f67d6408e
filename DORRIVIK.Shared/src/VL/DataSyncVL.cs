/*
 * Runs a full synchronisation with the server from one screen. OnLoadDataAsync builds four
 * progress areas. SyncAsync walks them in list order: each area queues its requests through
 * ScheduleArea, then the web queue is polled through Pending until that area's share of the queue
 * is empty or the user cancels. Failures are counted as queue items that failed while the area
 * ran, measured against a snapshot taken before it. The web queue mode is forced to occasionally
 * connected for the run and restored in finally, and only a fully successful run refreshes the
 * lookup caches and stores the sync stamp on the user.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.WebQueue;

namespace DORRIVIK.Shared.VL
{
    /// <summary>
    /// Synchronisation with the server (reached after login, always in offline mode): sends the
    /// pending writes and loads lookups, global data and the data of the residents through the
    /// web queue, showing the progress of each area; then continues to the main menu.
    /// </summary>
    public class DataSyncVL : EDKMViewLogicBase
    {
        /// <summary>
        /// These give the property names for bindings and notifications without repeating string
        /// literals.
        /// </summary>
        public const string Property_LongActionInProgress = nameof(LongActionInProgress);
        public const string Property_LastSyncDateName = nameof(LastSyncDateName);
        public const string Property_DataTransferInProgress = nameof(DataTransferInProgress);
        public const string Property_ProgressMessage = nameof(ProgressMessage);
        public const string Property_SyncInProgress = nameof(SyncInProgress);

        /// <summary>
        /// Pause between two looks at the web queue while an area is synchronised.
        /// </summary>
        public static TimeSpan PollInterval = TimeSpan.FromMilliseconds(500);

        /// <summary>
        /// The order of SyncAreaList, not the order of this enum, decides the order in which areas
        /// run.
        /// </summary>
        public enum SyncAreaType
        {
            Lookups,
            GlobalData,
            BewohnerData,
            PendingWrites
        }

        /// <summary>
        /// One area of the synchronisation with its counts; every change is announced as "Self".
        /// </summary>
        public class SyncArea : INotifyPropertyChanged
        {
            /// <summary>
            /// Self lets a binding to the whole area item refresh on every change of any counter or
            /// status.
            /// </summary>
            public const string Property_Self = nameof(Self);
            public const string Property_Status = nameof(Status);

            private int _totalCount;
            private int _doneCount;
            private int _failedCount;
            private string _status = string.Empty;

            public SyncArea(string areaname, SyncAreaType areatype)
            {
                AreaName = areaname;
                AreaType = areatype;
            }

            public string AreaName { get; }
            public SyncAreaType AreaType { get; }
            public SyncArea Self => this;

            /// <summary>
            /// These setters raise notifications on every assignment, even when the value is
            /// unchanged.
            /// </summary>
            public int TotalCount { get { return _totalCount; } set { _totalCount = value; Changed(nameof(TotalCount)); } }
            public int DoneCount { get { return _doneCount; } set { _doneCount = value; Changed(nameof(DoneCount)); } }
            public int FailedCount { get { return _failedCount; } set { _failedCount = value; Changed(nameof(FailedCount)); } }
            public string Status { get { return _status; } set { _status = value; Changed(nameof(Status)); } }

            /// <summary>
            /// Done part in percent; null while the size of the area is not known.
            /// </summary>
            public int? Progress => TotalCount <= 0 ? (DoneCount > 0 ? 100 : (int?)null) : Math.Min(100, DoneCount * 100 / TotalCount);

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Each change raises three notifications: for the property itself, for Progress and
            /// for Self.
            /// </summary>
            private void Changed(string name)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Progress)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(Property_Self));
            }
        }

        private ObservableCollection<SyncArea> _syncAreaList = new ObservableCollection<SyncArea>();
        private bool _syncInProgress;
        private bool _dataTransferInProgress;
        private string _progressMessage = string.Empty;
        private string _errorMessage = string.Empty;
        /// <summary>
        /// Replaced by each SyncAsync run and null before the first run, which is why the cancel
        /// command uses ?. on it.
        /// </summary>
        private CancellationTokenSource _cancel;

        protected override string ViewID => "DataSyncView";

        public override string Caption => GetStringTranslation("Caption", "Synchronisation");

        protected override async Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();

            // The areas are created again on each load, and the order added here is the run order:
            // pending writes first, then lookups, global data and residents.
            SyncAreaList.Clear();
            SyncAreaList.Add(new SyncArea(GetStringTranslation("AreaWrites", "Pending writes"), SyncAreaType.PendingWrites));
            SyncAreaList.Add(new SyncArea(GetStringTranslation("Lookups", "Lookups"), SyncAreaType.Lookups));
            SyncAreaList.Add(new SyncArea(GetStringTranslation("GlobalData", "Users, houses, stations"), SyncAreaType.GlobalData));
            SyncAreaList.Add(new SyncArea(GetStringTranslation("BewohnerData", "Residents"), SyncAreaType.BewohnerData));
            OnPropertyChanged(nameof(LastSyncDateName));
        }

        /// <summary>
        /// Runs the areas in turn. The queue works only while the app is not offline, so the account's
        /// offline mode is left for the time of the synchronisation and set again afterwards.
        /// </summary>
        public async Task<bool> SyncAsync()
        {
            // A new source for each run, so a cancel of an earlier run does not carry over into
            // this one.
            _cancel = new CancellationTokenSource();
            var token = _cancel.Token;
            // The current mode is saved so that finally can restore it, whether the run succeeds,
            // fails or is cancelled.
            var mode = Application.WebQueueOperationMode;
            // Failed items from before this run are remembered, so they are not counted against
            // it.
            var failedbefore = WebQueueProcessor.Current.GetFailedItemsIDs().ToList();
            bool ok = true;

            ErrorMessage = string.Empty;
            // The SyncInProgress setter calls EnableDisable, so the commands change state as soon
            // as the run starts.
            SyncInProgress = true;
            DataTransferInProgress = true;
            StartLongAction();
            try
            {
                Application.WebQueueOperationMode = ConnectionModeEnum.OccasionallyConnected;
                WebQueueProcessor.Current.Kick();

                foreach (var area in SyncAreaList)
                {
                    // The counters are reset, so a second run starts every area from zero.
                    area.DoneCount = 0;
                    area.FailedCount = 0;
                    area.Status = Application.GetStringTranslation("Global_Loading", "Loading...");
                    ProgressMessage = area.AreaName;

                    // TotalCount takes the larger of the two counts because the queue may already
                    // hold items of this kind: 3 newly queued with 5 pending gives a total of 5.
                    int queued = await ScheduleArea(area.AreaType);
                    area.TotalCount = Math.Max(queued, Pending(area.AreaType));
                    WebQueueProcessor.Current.Kick();

                    // The loop ends when nothing of this area is pending or when a cancel is
                    // requested; it does not stop on failures.
                    while (Pending(area.AreaType) > 0 && !token.IsCancellationRequested)
                    {
                        // With a total of 10 and 4 still pending, done is 6. The clamp keeps done
                        // at 0 if more items become pending than the total.
                        area.DoneCount = Math.Max(0, area.TotalCount - Pending(area.AreaType));
                        // Only IDs that are failed now but were not in the snapshot are counted.
                        area.FailedCount = WebQueueProcessor.Current.GetFailedItemsIDs().Except(failedbefore).Count();
                        await Task.Delay(PollInterval);
                    }
                    area.FailedCount = WebQueueProcessor.Current.GetFailedItemsIDs().Except(failedbefore).Count();
                    // The snapshot moves forward after each area, so the next area counts only its
                    // own failures.
                    failedbefore = WebQueueProcessor.Current.GetFailedItemsIDs().ToList();

                    // A cancel stops the remaining areas, and their status is left as it was.
                    if (token.IsCancellationRequested)
                    {
                        area.Status = Application.GetStringTranslation("Global_Cancel", "Cancel");
                        ok = false;
                        break;
                    }
                    // On normal completion, done is set to the total, so progress reaches 100 even
                    // if the last poll found items still pending.
                    area.DoneCount = area.TotalCount;
                    area.Status = area.FailedCount > 0 ? Application.GetStringTranslation("Global_Error", "Error") : Application.GetStringTranslation("Global_Ok", "OK");
                    // ok stays true only if no area had new failures.
                    ok &= area.FailedCount == 0;
                }

                if (ok)
                {
                    // The stamp is saved only after a fully successful run; errors or a cancel
                    // leave the previous stamp and LastSyncDateName unchanged.
                    Application.PreloadLookupCaches();
                    Application.CurrentUser.SetLastSyncStampForMandant(Application.CurrentMandant.BO.MandID, DateTimeOffset.Now);
                    await Application.CoreBackend.WriteUser(Application.CurrentAccount, Application.CurrentUser);
                    OnPropertyChanged(nameof(LastSyncDateName));
                }
                else if (!token.IsCancellationRequested)
                    ErrorMessage = Application.GetStringTranslation("Global_GeneralError", "The synchronisation had errors.");
            }
            catch (Exception ex)
            {
                // An exception also stops the areas after the one that was running.
                ok = false;
                ErrorMessage = ex.Message;
                Application.LogException(ex);
            }
            finally
            {
                // Runs on success, cancel and exception alike, so the mode and the progress flags
                // never stay in their sync state.
                Application.WebQueueOperationMode = mode;
                ProgressMessage = string.Empty;
                DataTransferInProgress = false;
                SyncInProgress = false;
                FinishLongAction();
            }
            return ok;
        }

        /// <summary>
        /// Puts the requests of an area into the web queue; the number of requests queued.
        /// </summary>
        private async Task<int> ScheduleArea(SyncAreaType area)
        {
            var account = Application.CurrentAccount;
            var mandant = Application.CurrentMandant;
            switch (area)
            {
                // After queuing, the area's size is the whole pending-read count, which can
                // include reads queued for other reasons.
                case SyncAreaType.Lookups:
                    await Application.CoreBackend.ScheduleLookupsUpdate(account, mandant);
                    await Application.CoreBackend.ScheduleSettingsUpdate(account);
                    return Pending(area);
                case SyncAreaType.GlobalData:
                    // These reads queue a refresh from the server besides answering from the local database.
                    await Application.CoreBackend.GetUsers(account, mandant, true);
                    await Application.CoreBackend.GetHauses(account, true);
                    await Application.CoreBackend.GetStations(account, true);
                    await Application.CoreBackend.GetBewohnerMenuItems(account, mandant, true);
                    // The residents arrive within this area's wait, so the next area finds them.
                    await Application.CoreBackend.GetBewohners(account, mandant, null, null, true);
                    return Pending(area);
                case SyncAreaType.BewohnerData:
                    // Reads the residents again, after the refresh queued by the previous area,
                    // and queues one download for each resident.
                    var bewohners = await Application.CoreBackend.GetBewohners(account, mandant, null, null, true);
                    // A failed read queues nothing and returns 0, so TotalCount then comes from
                    // Pending alone.
                    if (bewohners == null || bewohners.HasError)
                        return 0;
                    foreach (var bewohner in bewohners.Payload)
                        await Application.CoreBackend.ScheduleOfflineDataDownload(account, mandant, bewohner.ID, DateTimeOffset.Now);
                    // The number of residents, one download each.
                    return bewohners.Payload.Count;
                // Pending writes land here: nothing new is queued, and the area only waits for
                // writes already in the queue.
                default:
                    return Pending(area);
            }
        }

        /// <summary>
        /// Splits the queue counts by area. Lookups and global data both use the pending-read
        /// count, so each of them also waits for the other's reads.
        /// </summary>
        private static int Pending(SyncAreaType area)
        {
            switch (area)
            {
                case SyncAreaType.PendingWrites:
                    return WebQueueProcessor.Current.GetPendingWrites().Count();
                case SyncAreaType.BewohnerData:
                    // The residents' data is asked for by posts to /OfflineData, which GetPendingWrites leaves out.
                    return WebQueueProcessor.Current.GetPendingWritesCount() - WebQueueProcessor.Current.GetPendingWrites().Count();
                default:
                    return WebQueueProcessor.Current.GetPendingReadsCount();
            }
        }

        #region Commands
        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();

            Commands.Add(new PageCommand("DoSyncCommand", () => SyncAsync()));
            // Only sets the cancel flag; SyncAsync notices it on its next poll, within one
            // PollInterval.
            Commands.Add(new PageCommand("CancelSyncCommand", () => _cancel?.Cancel()));
            Commands.Add(new PageCommand("ContinueCommand", () => NavigateToAsync("MainView")));
            Commands.Add(new PageCommand("EmergencyModeCommand", OnEmergencyModeCommand));
        }

        public PageCommand DoSyncCommand => (PageCommand)Commands.FirstOrDefault(x => x.Key == "DoSyncCommand");
        public PageCommand CancelSyncCommand => (PageCommand)Commands.FirstOrDefault(x => x.Key == "CancelSyncCommand");
        public PageCommand ContinueCommand => (PageCommand)Commands.FirstOrDefault(x => x.Key == "ContinueCommand");
        public PageCommand EmergencyModeCommand => (PageCommand)Commands.FirstOrDefault(x => x.Key == "EmergencyModeCommand");

        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();

            // Going back is always disabled on this screen.
            GoBackCommand.Enabled = false;
            DoSyncCommand.Enabled = !SyncInProgress && !AsyncLoadingInProgress;
            CancelSyncCommand.Enabled = SyncInProgress;
            ContinueCommand.Enabled = !SyncInProgress && !AsyncLoadingInProgress;
            // Emergency mode is offered only when it is not already on and no sync or load is
            // running.
            EmergencyModeCommand.Enabled = !SyncInProgress && !AsyncLoadingInProgress && !Application.EmergencyMode;
            // Logout also follows the application's own logout command, and is blocked while a
            // sync runs.
            LogoutCommand.Enabled = !SyncInProgress && Application.LogoutCommand.Enabled;
        }

        /// <summary>
        /// Emergency mode shows the local data read only; the account's emergency password, when
        /// one is set, has to be typed in.
        /// </summary>
        private async void OnEmergencyModeCommand()
        {
            // An empty or missing password skips the prompt and turns emergency mode on directly.
            var password = Application.CurrentAccountSettings.MOB_EmergencyModePWD;
            if (!string.IsNullOrEmpty(password))
            {
                var args = new BrowseTextArgs(GetStringTranslation("EmergencyMode", "Emergency mode"), GetStringTranslation("EmergencyModePassword", "Password:"), string.Empty);
                await RequestViewAction(args);
                // A dismissed prompt changes nothing and shows no message.
                if (!args.Chosen)
                    return;
                // Plain ordinal string comparison, so case and spaces must match exactly.
                if (args.Text != password)
                {
                    ErrorMessage = GetStringTranslation("EmergencyModeWrongPassword", "Wrong password.");
                    return;
                }
            }
            // The flag is set before navigating, so the main menu opens already in emergency mode.
            Application.EmergencyMode = true;
            await NavigateToAsync("MainView");
        }
        #endregion

        #region Properties
        public ObservableCollection<SyncArea> SyncAreaList
        {
            get { return _syncAreaList; }
        }

        /// <summary>
        /// When the user last synchronised the current mandant, or "never".
        /// </summary>
        public string LastSyncDateName
        {
            get
            {
                // A missing application, mandant or user, or no stamp, gives the "never" text.
                var stamp = Application?.CurrentMandant == null ? null : Application.CurrentUser?.GetLastSyncStampForMandant(Application.CurrentMandant.BO.MandID);
                // The stamp is shown in local time in the current culture's short date and time
                // format ("g").
                return stamp.HasValue ? stamp.Value.LocalDateTime.ToString("g") : Application?.GetStringTranslation("MandantSelectVL_SyncNever", "never");
            }
        }

        public bool SyncInProgress
        {
            get { return _syncInProgress; }
            // Unlike the other setters, this one also calls EnableDisable, because the enabled
            // state of the commands depends on it.
            protected set { if (value == _syncInProgress) return; _syncInProgress = value; OnPropertyChanged(); EnableDisable(); }
        }

        public bool DataTransferInProgress
        {
            get { return _dataTransferInProgress; }
            protected set { if (value == _dataTransferInProgress) return; _dataTransferInProgress = value; OnPropertyChanged(); }
        }

        public string ProgressMessage
        {
            get { return _progressMessage; }
            protected set { if (value == _progressMessage) return; _progressMessage = value; OnPropertyChanged(); }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            // Public, unlike the other setters; SyncAsync and OnEmergencyModeCommand both write
            // it.
            set { if (value == _errorMessage) return; _errorMessage = value; OnPropertyChanged(); }
        }
        #endregion
    }
}
