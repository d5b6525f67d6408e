/*
 * Drives the login screen where the user picks a mandant, a user and a planning type, then logs in
 * against the current account. Loading or refreshing fills MandantList, and setting CurrentMandant
 * starts RefreshLists, which loads planning types and then the preselected user; setting
 * CurrentUser narrows the user list to that user and picks a planning type. OnEnableDisable
 * enables the login command only when all three selections and a password are present, and
 * OnLoginCommand verifies them, stores them on the account, and on a first sync waits for lookups
 * before navigating on. The _occasionalymodeforced flag is set when navigation switches an offline
 * fixed-connection account online, and is turned back to Offline after login or on going back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.WebQueue;

namespace DORRIVIK.Shared.VL
{
    /// <summary>
    /// View logic for mandant selection and login; the base class supplies commands, feature
    /// states, parameters, long-action flags, message boxes and navigation used throughout.
    /// </summary>
    public class MandantSelectVL : EDKMViewLogicBase
    {
        /// <summary>
        /// Filled from the "DisableAutologin" parameter in OnLoadDataAsync; when true,
        /// RefreshUsersAsync does not swap in the autologin user and its stored password.
        /// </summary>
        private bool _disableAutologin;

        /// <summary>
        /// True only after OnNavigatedTo moved a fixed-connection account from Offline to
        /// OccasionallyConnected; the login continuations and OnGoBackCommand read it to restore
        /// Offline.
        /// </summary>
        [ViewLogicState] private bool _occasionalymodeforced;

        /// <summary>
        /// Mandants sorted by MandID, rebuilt by OnLoadDataAsync and OnRefreshDataAsync; items are
        /// merged in place by OnLocalBOChanged.
        /// </summary>
        private ObservableCollection<MandantBO> _mandantList = new ObservableCollection<MandantBO>();
        private MandantBO _currentMandant;

        private UserBO _currentUser;
        /// <summary>
        /// Re-entrancy guard for the CurrentUser setter: while the setter clears and refills
        /// _userListPartial, any nested assignment to CurrentUser returns early instead of
        /// recursing.
        /// </summary>
        private bool _currentUser_lock;
        /// <summary>
        /// In the shown code this holds at most one user, because the CurrentUser setter clears it
        /// and adds only the selected user; ChooseUserCommand fetches the full list separately.
        /// </summary>
        private readonly ObservableCollection<UserBO> _userListPartial = new ObservableCollection<UserBO>();

        /// <summary>
        /// Planning-type lookups for the current mandant sorted by Bezeichnung; CurrentPT is always
        /// chosen from this list.
        /// </summary>
        private ObservableCollection<LookUpItemBO> _planungTypList = new ObservableCollection<LookUpItemBO>();
        private LookUpItemBO _currentPT;
        /// <summary>
        /// Login password; OnNavigatedTo clears it, and RefreshUsersAsync fills it only for the
        /// autologin user.
        /// </summary>
        private string _password;
        [ViewLogicState] private string _errorMessage;
        [ViewLogicState] private string _activityMessage;

        /// <summary>
        /// Counts CancelWaitCommand clicks; the lookup wait loop resets it to 0 on every pass, so
        /// it only reaches 3 when the clicks land between two passes.
        /// </summary>
        private int _cancelcounter;
        /// <summary>
        /// Created per first-sync login with a 600000 ms (10 minute) timeout; it ends the lookup
        /// wait loop either by timeout or after the third cancel click.
        /// </summary>
        private CancellationTokenSource _waitcanceltokensrc;

        #region Constructors

        public MandantSelectVL()
        {
        }

        #endregion

        #region Overridden properties

        /// <summary>
        /// Translated caption under key "Caption", falling back to the English text when no
        /// translation exists.
        /// </summary>
        public override string Caption
        {
            get { return GetStringTranslation("Caption", "Mandant select"); }
        }

        #endregion

        #region ViewLogicBase methods

        protected override void OnInitialize()
        {
            base.OnInitialize();
        }

        /// <summary>
        /// Subscribes to broadcaster events, reloads mandants and reads the autologin parameter;
        /// OnNavigatedFrom removes the same two subscriptions.
        /// </summary>
        protected override async Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();

            EventBroadcaster.Current.SubscribeEvent<LookUpChangedEventArgs>(LookUpChanged);
            EventBroadcaster.Current.SubscribeEvent<ActivityMessageChangedEventArgs>(ActivityMessageChanged);

            // Setting null first runs the setter with no mandant, so RefreshLists returns at once
            // and LoginCommand stays disabled, leaving nothing to auto-login while the list is
            // rebuilt.
            CurrentMandant = null;
            MandantList.Clear();
            foreach (var mandant in await LoadMandants())
                MandantList.Add(mandant);

            // The parameter defaults to "0" in OnInitializeParameters; any non-zero integer such
            // as "1" or "-1" disables autologin, while "0" or non-numeric text like "yes" leaves
            // it enabled.
            int value;
            if (int.TryParse(Parameters["DisableAutologin"], out value))
                _disableAutologin = value != 0;
            else
                _disableAutologin = false;
        }

        /// <summary>
        /// Broadcaster callback that copies the message of an ActivityMessageChangedEventArgs into
        /// ActivityMessage; other event types are ignored by the type check.
        /// </summary>
        private void ActivityMessageChanged(Type t, BroadcastEventArgs args)
        {
            if (t == typeof(ActivityMessageChangedEventArgs))
            {
                var ame = args as ActivityMessageChangedEventArgs;
                ActivityMessage = ame.Message;
            }
        }

        /// <summary>
        /// Reloads planning types in a long action only when the changed lookups include
        /// PlanungTyp; other lookup changes leave the list as is.
        /// </summary>
        private void LookUpChanged(Type t, BroadcastEventArgs args)
        {
            if (t == typeof(LookUpChangedEventArgs))
            {
                var luce = args as LookUpChangedEventArgs;
                if (luce.ChangedLookUps.Contains(LookUpTypeEnum.PlanungTyp))
                    LongActionAsync(RefreshPlanungTypsAsync);
            }
        }

        /// <summary>
        /// On every arrival the queue is cleaned, settings and staff updates are scheduled, the
        /// password is cleared and a mandant is preselected before mode, crash-log and database-age
        /// checks run.
        /// </summary>
        protected override void OnNavigatedTo(bool navigatedBack)
        {
            base.OnNavigatedTo(navigatedBack);

            WebQueueProcessor.Current.CleanupQueue();
            EDKMApplicationSource.Application.CoreBackend.ScheduleSettingsUpdate(
                EDKMApplicationSource.Application.CurrentAccount);
            EDKMApplicationSource.Application.CoreBackend.ScheduleMitarbeiterUpdate(
                EDKMApplicationSource.Application.CurrentAccount);

            Password = string.Empty;

            // Prefers the account's LastMandant by MandID, else the first entry; with an empty
            // list CurrentMandant is left unchanged. Assigning it starts RefreshLists and may
            // auto-login.
            var lastmandant = MandantList.FirstOrDefault(
                x =>
                    x.BO.MandID == EDKMApplicationSource.Application.CurrentAccount.BO.LastMandant);
            if (lastmandant != null)
                CurrentMandant = lastmandant;
            else
            {
                if (MandantList.Count > 0)
                    CurrentMandant = MandantList.First();
            }

            // A fixed-connection account cannot stay offline here, so the mode is raised to
            // OccasionallyConnected and the flag records that it must be restored later.
            if (EDKMApplicationSource.Application.CurrentAccount.BO.FixedConnectionMode && EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.Offline)
            {
                _occasionalymodeforced = true;
                EDKMApplicationSource.Application.WebQueueOperationMode = ConnectionModeEnum.OccasionallyConnected;
                if (MandantList.Count == 0)
                {
                    // The mode is now OccasionallyConnected, so OnRefreshMandantsCommand takes its
                    // non-offline branch: it shows the connectivity hint and then refreshes the
                    // data.
                    OnRefreshMandantsCommand();
                }
            }

            // When the app-failed flag is set, the error log is built and sent; the log and flag
            // are cleared only after both steps run to completion, so a failed send leaves them
            // for the next visit.
            if (BelmerelTask.Sync<bool>(EDKMApplicationSource.Application.DidAppFailed, false))
            {
                EDKMApplicationSource.Application.BuildErrorLog().ContinueWith(
                    (t) =>
                    {
                        if (t.Status == TaskStatus.RanToCompletion)
                        {
                            var log = t.Result;
                            EDKMApplicationSource.Application.CoreBackend.SendErrorLogOnline(
                                EDKMApplicationSource.Application.CurrentAccount, Guid.Empty, "Application crashed.",
                                log).ContinueWith((t2) =>
                                {
                                    if (t2.Status == TaskStatus.RanToCompletion)
                                    {
                                        EDKMApplicationSource.Application.ClearErrorLog();
                                        EDKMApplicationSource.Application.ClearAppFailedFlag();
                                    }
                                });
                        }
                    });
            }

            // The database age check runs only with the server reachable and no queued writes, and
            // it blocks on the creation-date request through .Result.
            if (EDKMApplicationSource.Application.IsServerAvailable && WebQueueProcessor.Current.GetPendingWritesCount() == 0)
            {
                var dbcreationdate =
                    EDKMApplicationSource.Application.CoreBackend.GetDBCreationDate(
                        EDKMApplicationSource.Application.CurrentAccount).Result.Payload;
                // The cast truncates: 30.9 days gives 30, so with MOB_MaxAnzahlOffline = 30 no
                // warning is shown until 31 full days have passed.
                var dbdaysold = (int)(DateTimeOffset.Now - dbcreationdate).TotalDays;
                if (dbdaysold > EDKMApplicationSource.Application.CurrentAccountSettings.MOB_MaxAnzahlOffline)
                {
                    // Warn when no warning was recorded yet or the last one is more than one day
                    // old, so the prompt appears at most about once a day.
                    if (
                        !EDKMApplicationSource.Application.CurrentAccountSettings.EDKM_LastDBResetWarning.
                             HasValue ||
                        (DateTimeOffset.Now -
                         EDKMApplicationSource.Application.CurrentAccountSettings.EDKM_LastDBResetWarning.Value)
                            .TotalDays > 1)
                    {
                        ShowMessageBoxAsync(
                            string.Format(
                                GetStringTranslation("TooOldDB",
                                    "The data on this device is already {0} days old. In order not to overload the device, we recommend resetting the internal database. Would you like to do it now?"),
                                dbdaysold), null, MessageButton.OkCancel).ContinueWith((t) =>
                                        {
                                            if (!t.IsCompleted) return;
                                            // The timestamp is saved before the answer is checked,
                                            // so pressing Cancel also postpones the next warning
                                            // by a day.
                                            EDKMApplicationSource.Application.CurrentAccountSettings.
                                                                  EDKM_LastDBResetWarning = DateTimeOffset.Now;
                                            EDKMApplicationSource.Application.ForceSaveSettings();
                                            if (t.Result == MessageResult.Ok)
                                            {
                                                // Reset sequence: stop background refreshers and the
                                                // queue, recheck pending writes, detach the account,
                                                // reset the local database and clear the error log;
                                                // the finally block reattaches and restarts
                                                // everything.
                                                LongActionAsync(async () =>
                                                    {
                                                        var account =
                                                            EDKMApplicationSource.Application.CurrentAccount;
                                                        try
                                                        {
                                                            await EDKMApplicationSource.Application.
                                                                                        StopBackgroundRefreshers();
                                                            await WebQueueProcessor.Current.Stop();
                                                            // Writes queued before the queue stopped block the
                                                            // reset, because resetting the local database would
                                                            // drop them.
                                                            if (WebQueueProcessor.Current.GetPendingWritesCount() > 0)
                                                            {
                                                                await
                                                                    ShowMessageBoxAsync(
                                                                        GetStringTranslation(
                                                                            "CannotCleanupWriteItems",
                                                                            "The database could not be reset because there are items not yet synced to server. Try it next time please."));
                                                                // Clearing the timestamp makes the database-age
                                                                // warning appear again on the next visit instead of
                                                                // waiting a day.
                                                                EDKMApplicationSource.Application.
                                                                                      CurrentAccountSettings.
                                                                                      EDKM_LastDBResetWarning = null;
                                                                EDKMApplicationSource.Application.
                                                                                      ForceSaveSettings();
                                                                return;
                                                            }
                                                            // The account is detached before ResetLocalDB runs
                                                            // on its ID, captured earlier in account.
                                                            await
                                                                EDKMApplicationSource.Application.
                                                                                      SetCurrentAccount(null);
                                                            await
                                                                EDKMApplicationSource.Application.CoreBackend.
                                                                                      ResetLocalDB(
                                                                                          account.ID, false);
                                                            await EDKMApplicationSource.Application.ClearErrorLog();
                                                            await
                                                                ShowMessageBoxAsync(
                                                                    GetStringTranslation("CleanupDone",
                                                                        "Reset of database was done."));
                                                        }catch(Exception ex)
                                                        {
                                                            await ShowMessageBoxAsync(string.Format(GetStringTranslation("CleanupError",
                                                                "Error resetting database:\n\r\n\r{0}"), ex.Message));
                                                        }
                                                        finally
                                                        {
                                                            // The finally block also runs after the early return
                                                            // for pending writes, so the account, queue and
                                                            // refreshers are restarted on every path, followed
                                                            // by a data refresh.
                                                            await EDKMApplicationSource.Application.SetCurrentAccount(account);
                                                            WebQueueProcessor.Current.Start();
                                                            EDKMApplicationSource.Application.StartBackgroundRefreshers();
                                                            RefreshDataAsync();
                                                        }
                                                    });
                                            }
                                        }, EDKMApplicationSource.Application.UITaskScheduler);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the two subscriptions added in OnLoadDataAsync and OnRefreshDataAsync so this
        /// view logic stops reacting to broadcasts while not shown.
        /// </summary>
        protected override void OnNavigatedFrom(bool navigateBack)
        {
            base.OnNavigatedFrom(navigateBack);

            EventBroadcaster.Current.UnsubscribeEvent<LookUpChangedEventArgs>(LookUpChanged);
            EventBroadcaster.Current.UnsubscribeEvent<ActivityMessageChangedEventArgs>(ActivityMessageChanged);
        }

        /// <summary>
        /// Same PlanungTyp reload as LookUpChanged, triggered by the base class's lookup-cache
        /// notification instead of the broadcaster.
        /// </summary>
        protected override void OnLookUpCacheChanged(LookUpTypeEnum changedlookupcache)
        {
            base.OnLookUpCacheChanged(changedlookupcache);

            if (changedlookupcache == LookUpTypeEnum.PlanungTyp)
                LongActionAsync(RefreshPlanungTypsAsync);
        }

        /// <summary>
        /// gets called by the application when one or more local storage object lists are changed
        /// you can use this to refetch data from the local storage lists or to refresh pages
        /// </summary>
        protected override void OnLocalBOListChanged(Type t)
        {
            // A changed user list reloads only the preselected user, while a changed mandant list
            // reloads everything through RefreshDataAsync.
            if (t == typeof(UserBO))
                LongActionAsync(RefreshUsersAsync);
            else if (t == typeof(MandantBO))
                RefreshDataAsync();
        }

        /// <summary>
        /// gets called by the application when a single local storage object is changed
        /// this is also used for background syncing
        /// you can use this to auto-merge the changed BO in the active list of a viewlogic
        /// </summary>
        protected override void OnLocalBOChanged(object BO)
        {
            // Merges a changed object into the matching shown item by GlobalID so bindings update
            // without rebuilding the lists; the exact GetType() check ignores subclasses.
            base.OnLocalBOChanged(BO);

            if (BO == null) return;
            if (BO.GetType() == typeof(MandantBO))
            {
                var mBO =
                    MandantList.FirstOrDefault(x => x.BO.GlobalID == ((MandantBO)BO).BO.GlobalID);
                if (mBO != null)
                    mBO.BO.Merge(((MandantBO)BO).BO);
            }
            if (BO.GetType() == typeof(UserBO))
            {
                var uBO =
                    UserListPartial.FirstOrDefault(x => x.BO.GlobalID == ((UserBO)BO).BO.GlobalID);
                if (uBO != null)
                    uBO.BO.Merge(((UserBO)BO).BO);
            }
        }

        /// <summary>
        /// Rebuilds the mandant list while keeping the current mandant when it still exists, and
        /// re-registers both broadcaster handlers.
        /// </summary>
        protected override async Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();

            // Each handler is removed and then added again, so a refresh leaves the handlers
            // subscribed even after OnNavigatedFrom removed them.
            EventBroadcaster.Current.UnsubscribeEvent<LookUpChangedEventArgs>(LookUpChanged);
            EventBroadcaster.Current.SubscribeEvent<LookUpChangedEventArgs>(LookUpChanged);
            EventBroadcaster.Current.UnsubscribeEvent<ActivityMessageChangedEventArgs>(ActivityMessageChanged);
            EventBroadcaster.Current.SubscribeEvent<ActivityMessageChangedEventArgs>(ActivityMessageChanged);

            // The old selection is kept in a local because the list is cleared and refilled with
            // new objects; it is matched again by GlobalID, not by reference.
            var originalcurrentmandant = CurrentMandant;
            CurrentMandant = null;
            MandantList.Clear();
            foreach (var mandant in await LoadMandants())
                MandantList.Add(mandant);

            // Selection order: same GlobalID as before, else the first mandant, else null. For
            // example, if mandant with GlobalID X is gone after refresh, the lowest MandID becomes
            // current.
            if (originalcurrentmandant != null &&
                MandantList.FirstOrDefault(x => x.BO.GlobalID == originalcurrentmandant.BO.GlobalID) !=
                null)
            {
                CurrentMandant =
                    MandantList.FirstOrDefault(x => x.BO.GlobalID == originalcurrentmandant.BO.GlobalID);
            }
            else if (MandantList.Count > 0)
            {
                CurrentMandant = MandantList.First();
            }
            else
            {
                CurrentMandant = null;
            }

            // With a mandant selected but no user loaded yet, a staff update is scheduled so users
            // can appear later through OnLocalBOListChanged.
            if (CurrentMandant != null && _userListPartial.Count == 0)
            {
                EDKMApplicationSource.Application.CoreBackend.ScheduleMitarbeiterUpdate(
                    EDKMApplicationSource.Application.CurrentAccount);
            }
        }

        /// <summary>
        /// Returns the account's mandants sorted by MandID, or an empty list when the backend
        /// returns null or reports an error, so callers never get null.
        /// </summary>
        private async Task<List<MandantBO>> LoadMandants()
        {
            var retval =
                await
                EDKMApplicationSource.Application.CoreBackend.GetMandants(
                    EDKMApplicationSource.Application.CurrentAccount, true);
            if (retval == null || retval.HasError)
                return new List<MandantBO>();
            return
                retval.Payload.OrderBy(x => x.BO.MandID).ToList();
        }

        /// <summary>
        /// Loads per-mandant data after a mandant change; planning types are loaded before users so
        /// the CurrentUser setter can find the user's DefaultPlanungTyp in PlanungTypList.
        /// </summary>
        private async Task RefreshLists()
        {
            // Without a mandant there is nothing to load; the CurrentMandant setter relies on this
            // when it is set to null.
            if (CurrentMandant == null)
                return;
            await
                EDKMApplicationSource.Application.CoreBackend.GetHauses(
                    EDKMApplicationSource.Application.CurrentAccount, true);
            await
                EDKMApplicationSource.Application.CoreBackend.GetStations(
                    EDKMApplicationSource.Application.CurrentAccount, true);
            await RefreshPlanungTypsAsync();
            await RefreshUsersAsync();
        }

        /// <summary>
        /// Reloads only the preselected user: the current user's Kuerzel, or the account's LastUser
        /// when none is selected, then possibly the autologin user with its stored password.
        /// </summary>
        private async Task RefreshUsersAsync()
        {
            string oldUser = string.Empty;

            if (CurrentUser != null)
                oldUser = CurrentUser.BO.Kuerzel;
            else
                oldUser = EDKMApplicationSource.Application.CurrentAccount.BO.LastUser;

            UserListPartial.Clear();
            // Setting null does not touch the list, because the CurrentUser setter rebuilds
            // UserListPartial only for a non-null user.
            CurrentUser = null;
            var resp =
                await
                EDKMApplicationSource.Application.CoreBackend.GetUserByKuerzel(
                    EDKMApplicationSource.Application.CurrentAccount, CurrentMandant, oldUser);
            // The autologin lookup is nested here, so it is attempted only when the lookup of the
            // remembered user succeeded.
            if (resp != null && !resp.HasError)
            {
                CurrentUser = resp.Payload;

                //if autologin is enabled, preselect the autologin user with its password
                if (!_disableAutologin && EDKMApplicationSource.Application.CurrentAccountSettings.MOB_AutoLogin)
                {
                    var autologin = EDKMApplicationSource.Application.CurrentAccount.BO.AutoLoginName;
                    if (!string.IsNullOrEmpty(autologin))
                    {
                        var autologinuser =
                            await
                            EDKMApplicationSource.Application.CoreBackend.GetUserByKuerzel(
                                EDKMApplicationSource.Application.CurrentAccount, CurrentMandant, autologin);
                        if (autologinuser != null && !autologinuser.HasError)
                        {
                            CurrentUser = autologinuser.Payload;
                            Password = autologinuser.Payload.BO.Password;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the planning-type list and reselects by ValueName in this order: current PT,
        /// the current user's DefaultPlanungTyp, the account's LastPlanungTyp, then the first
        /// entry.
        /// </summary>
        private async Task RefreshPlanungTypsAsync()
        {
            string oldpt = string.Empty;
            if (CurrentPT != null)
                oldpt = CurrentPT.BO.ValueName;
            else if (CurrentUser != null)
                oldpt = CurrentUser.BO.DefaultPlanungTyp;

            PlanungTypList.Clear();
            CurrentPT = null;
            foreach (var pt in await LoadPlanungTyps())
                PlanungTypList.Add(pt);

            // Example: with oldpt "Tag" and the list holding "Nacht" and "Tag", "Tag" is
            // reselected; if neither this nor LastPlanungTyp matches, the first entry wins, and an
            // empty list leaves null.
            CurrentPT = PlanungTypList.FirstOrDefault(x => x.BO.ValueName == oldpt);

            if (CurrentPT == null)
                CurrentPT =
                    PlanungTypList.FirstOrDefault(
                        x =>
                            x.BO.ValueName ==
                            EDKMApplicationSource.Application.CurrentAccount.BO.LastPlanungTyp);

            if (CurrentPT == null)
                CurrentPT = PlanungTypList.FirstOrDefault();
        }

        /// <summary>
        /// Returns users of the current mandant sorted by Kuerzel; an empty list when no mandant is
        /// selected or the backend fails.
        /// </summary>
        private async Task<List<UserBO>> LoadUsers()
        {
            if (CurrentMandant == null)
                return new List<UserBO>();

            var retval =
                await
                EDKMApplicationSource.Application.CoreBackend.GetUsers(
                    EDKMApplicationSource.Application.CurrentAccount, CurrentMandant, true);
            if (retval == null || retval.HasError)
                return new List<UserBO>();
            return
                new List<UserBO>(retval.Payload.OrderBy(x => x.BO.Kuerzel));
        }

        /// <summary>
        /// Returns PlanungTyp lookups of the current mandant sorted by Bezeichnung; an empty list
        /// when no mandant is selected or the call fails.
        /// </summary>
        private async Task<List<LookUpItemBO>> LoadPlanungTyps()
        {
            if (CurrentMandant == null)
                return new List<LookUpItemBO>();

            var retval =
                await
                EDKMApplicationSource.Application.CoreBackend.GetLookUpItems(
                    EDKMApplicationSource.Application.CurrentAccount, CurrentMandant, LookUpTypeEnum.PlanungTyp, true);
            if (retval == null || retval.HasError)
                return new List<LookUpItemBO>();

            return
                new List<LookUpItemBO>(retval.Payload.OrderBy(x => x.BO.Bezeichnung));
        }

        /// <summary>
        /// Registers the default "0" so OnLoadDataAsync always finds the key, which keeps autologin
        /// enabled unless a caller passes another value.
        /// </summary>
        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();

            Parameters.Add("DisableAutologin", "0");
        }

        /// <summary>
        /// Commands are registered by key; the properties below find them by the same key strings,
        /// so a key must match exactly or the property returns null.
        /// </summary>
        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();

            Commands.Add(new PageCommand("LoginCommand", OnLoginCommand));
            Commands.Add(new PageCommand("ChooseAccountCommand", OnChooseAccountCommand));
            Commands.Add(new PageCommand("ChooseUserCommand", OnChooseUserCommand));
            Commands.Add(new PageCommand("RefreshMandantsCommand", OnRefreshMandantsCommand));
            Commands.Add(new PageCommand("CancelWaitCommand", OnCancelWaitCommand));
        }

        /// <summary>
        /// Looks up the registered command by key each time it is read; OnEnableDisable and the
        /// CurrentMandant setter depend on this returning a non-null command.
        /// </summary>
        public PageCommand LoginCommand
        {
            get { return (PageCommand)Commands.FirstOrDefault(x => x.Key == "LoginCommand"); }
        }

        public PageCommand ChooseAccountCommand
        {
            get
            {
                return
                    (PageCommand)Commands.FirstOrDefault(x => x.Key == "ChooseAccountCommand");
            }
        }

        public PageCommand ChooseUserCommand
        {
            get
            {
                return (PageCommand)Commands.FirstOrDefault(x => x.Key == "ChooseUserCommand");
            }
        }

        public PageCommand RefreshMandantsCommand
        {
            get
            {
                return (PageCommand)Commands.FirstOrDefault(x => x.Key == "RefreshMandantsCommand");
            }
        }

        public PageCommand CancelWaitCommand
        {
            get
            {
                return (PageCommand)Commands.FirstOrDefault(x => x.Key == "CancelWaitCommand");
            }
        }


        #endregion

        /// <summary>
        /// Registers the WaitFS feature as hidden; OnLoginCommand shows it during login and hides
        /// it again in its finally block.
        /// </summary>
        protected override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();

            FeatureStates.Add(new FeatureState("WaitFS") { Visible = false });
        }

        #region Properties

        public FeatureState WaitFS
        {
            get { return FeatureStates.FirstOrDefault(x => x.FeatureName == "WaitFS"); }
        }

        /// <summary>
        /// Raises a change notification only when a different collection instance is assigned;
        /// adding or removing items is notified by the collection itself.
        /// </summary>
        public ObservableCollection<MandantBO> MandantList
        {
            get { return _mandantList; }
            set
            {
                if (ReferenceEquals(_mandantList, value))
                    return;
                _mandantList = value;
                OnPropertyChanged("MandantList");
            }
        }

        /// <summary>
        /// Assigning a new mandant reloads its lists, and once they are loaded may log in
        /// automatically; assignments of the same instance or after the view logic finished are
        /// ignored.
        /// </summary>
        public MandantBO CurrentMandant
        {
            get { return _currentMandant; }
            set
            {
                if (ReferenceEquals(value, _currentMandant) || Status == EnumViewLogicState.Finished)
                    return;
                _currentMandant = value;
                OnPropertyChanged("CurrentMandant");

                // In design mode only the notification is raised, so no backend calls are made.
                if (IsDesignMode)
                    return;

                // LongActionInProgress keeps LoginCommand and the other commands disabled until
                // RefreshLists has finished.
                LongActionInProgress = true;
                EnableDisable();
                // The continuation runs on the UI scheduler whether RefreshLists succeeded or
                // failed, so the busy flag is always cleared.
                RefreshLists().ContinueWith((t) =>
                    {
                        LongActionInProgress = false;
                        EnableDisable();
                        // With MOB_AutoLogin enabled, login starts as soon as the lists are loaded
                        // and LoginCommand is enabled, which needs a user, planning type and
                        // password, such as the autologin user and its stored password.
                        if (EDKMApplicationSource.Application.CurrentAccount != null &&
                            EDKMApplicationSource.Application.CurrentAccountSettings.MOB_AutoLogin)
                        {
                            if (LoginCommand.CanExecute(null))
                                LoginCommand.Execute(null);
                        }
                    }, EDKMApplicationSource.Application.UITaskScheduler);
                EnableDisable();
            }
        }

        public ObservableCollection<UserBO> UserListPartial
        {
            get { return _userListPartial; }
        }

        /// <summary>
        /// Selecting a user narrows UserListPartial to that user and selects that user's default
        /// planning type; null, the same instance, a finished state or a set during the lock are
        /// ignored.
        /// </summary>
        public UserBO CurrentUser
        {
            get { return _currentUser; }
            set
            {
                if (ReferenceEquals(value, CurrentUser) || Status == EnumViewLogicState.Finished || _currentUser_lock)
                    return;
                _currentUser = value;
                OnPropertyChanged("CurrentUser");

                if (CurrentUser != null)
                {
                    _currentUser_lock = true;
                    _userListPartial.Clear();
                    _userListPartial.AddIfNotExist(CurrentUser);
                    _currentUser_lock = false;

                    // Example: a user with DefaultPlanungTyp "Nacht" gets the "Nacht" entry; if no
                    // entry has that ValueName, the first entry is used, and an empty list gives
                    // null.
                    CurrentPT =
                        PlanungTypList.FirstOrDefault(
                            x => x.BO.ValueName == CurrentUser.BO.DefaultPlanungTyp);
                    if (CurrentPT == null)
                        CurrentPT = PlanungTypList.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// The setter compares references only and notifies on a new instance;
        /// RefreshPlanungTypsAsync refills the existing collection instead.
        /// </summary>
        public ObservableCollection<LookUpItemBO> PlanungTypList
        {
            get { return _planungTypList; }
            protected set
            {
                if (ReferenceEquals(value, PlanungTypList))
                    return;
                _planungTypList = value;
                OnPropertyChanged("PlanungTypList");
            }
        }

        /// <summary>
        /// Every change re-runs EnableDisable because LoginCommand requires a planning type.
        /// </summary>
        public LookUpItemBO CurrentPT
        {
            get { return _currentPT; }
            set
            {
                if (ReferenceEquals(value, CurrentPT) || Status == EnumViewLogicState.Finished)
                    return;
                _currentPT = value;
                OnPropertyChanged("CurrentPT");
                EnableDisable();
            }
        }

        /// <summary>
        /// Setting true switches the queue to OccasionallyConnected; setting false changes no mode
        /// but still raises both notifications so bound controls re-read the unchanged state.
        /// </summary>
        public bool ConnectionModeOccasionally
        {
            get
            {
                return EDKMApplicationSource.Application.WebQueueOperationMode ==
                       ConnectionModeEnum.OccasionallyConnected;
            }
            set
            {
                if (value == ConnectionModeOccasionally)
                    return;

                if (value)
                    EDKMApplicationSource.Application.WebQueueOperationMode =
                        ConnectionModeEnum.OccasionallyConnected;

                OnPropertyChanged("ConnectionModeOccasionally");
                OnPropertyChanged("ConnectionModeOffline");

                EnableDisable();
            }
        }

        /// <summary>
        /// Setting true switches the queue to Offline; setting false changes no mode, but both
        /// notifications and EnableDisable still run.
        /// </summary>
        public bool ConnectionModeOffline
        {
            get
            {
                return EDKMApplicationSource.Application.WebQueueOperationMode ==
                       ConnectionModeEnum.Offline;
            }
            set
            {
                if (value == ConnectionModeOffline)
                    return;

                if (value)
                    EDKMApplicationSource.Application.WebQueueOperationMode = ConnectionModeEnum.Offline;

                OnPropertyChanged("ConnectionModeOccasionally");
                OnPropertyChanged("ConnectionModeOffline");

                EnableDisable();
            }
        }

        /// <summary>
        /// Every change re-runs EnableDisable because LoginCommand needs a non-empty password.
        /// </summary>
        public string Password
        {
            get { return _password; }
            set
            {
                if (value == Password)
                    return;
                _password = value;
                OnPropertyChanged("Password");
                EnableDisable();
            }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                if (value == _errorMessage)
                    return;
                _errorMessage = value;
                OnPropertyChanged("ErrorMessage");
            }
        }

        /// <summary>
        /// Filled by the ActivityMessageChanged handler from broadcaster events such as the login
        /// progress texts; an empty string clears it.
        /// </summary>
        public string ActivityMessage
        {
            get { return _activityMessage; }
            set
            {
                if (value == _activityMessage)
                    return;
                _activityMessage = value;
                OnPropertyChanged("ActivityMessage");
            }
        }

        #endregion


        #region Commands

        /// <summary>
        /// Opens the about view without awaiting the navigation.
        /// </summary>
        private void OnAbout()
        {
            NavigateToAsync("AboutView");
        }

        /// <summary>
        /// Verifies the login, stores the selections on the account and the application, then
        /// navigates to DataSyncView or MainView; on a first sync it waits for lookups first.
        /// </summary>
        private async void OnLoginCommand()
        {
            try
            {
                // The busy flag, wait indicator and screen-lock request are undone in the finally
                // block on every path, including the early returns.
                LongActionInProgress = true;
                EnableDisable();

                EventBroadcaster.Current.FireEventAsync(new ActivityMessageChangedEventArgs(GetStringTranslation("LogingIn", "Logging in...")));
                WaitFS.Visible = true;
                EDKMApplicationSource.Application.RequestScreenLockPrevent();

                // When the mandant cannot be set on the application, a message is shown and login
                // stops; the finally block still restores the UI.
                if (!EDKMApplicationSource.Application.SetCurrentMandant(CurrentMandant))
                {
                    await
                        ShowMessageBoxAsync(
                            GetStringTranslation("ErrorInitializingMandant", "Error initializing mandant."),
                            string.Empty);
                    return;
                }

                var result =
                    await
                    EDKMApplicationSource.Application.CoreBackend.VerifyLogin(
                        EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant,
                        CurrentUser, Password);
                // On a failed verification a message is shown and login stops; nothing is written
                // to the account.
                if (result.HasError)
                {
                    await
                        ShowMessageBoxAsync(
                            GetStringTranslation("LoginFailed",
                                "Login failed, check your password and try again."),
                            GetStringTranslation("Login", "Login"));
                    return;
                }

                EventBroadcaster.Current.FireEventAsync(new ActivityMessageChangedEventArgs(GetStringTranslation("LoadingSettings", "Loading settings...")));
                await EDKMApplicationSource.Application.CoreBackend.ScheduleSettingsUpdate(
                    EDKMApplicationSource.Application.CurrentAccount);

                // The verified user from the result becomes the application user, while LastUser
                // and LastPlanungTyp are saved from the selections so the next visit preselects
                // them.
                EDKMApplicationSource.Application.SetCurrentUser(result.Payload);
                EDKMApplicationSource.Application.SetCurrentPlanungTyp(CurrentPT);
                EDKMApplicationSource.Application.CurrentAccount.BO.LastUser = CurrentUser.BO.Kuerzel;
                EDKMApplicationSource.Application.CurrentAccount.BO.LastPlanungTyp = CurrentPT.BO.ValueName;
                // AutoLoginName is filled only when autologin is enabled and no name is stored
                // yet, so the first user to log in becomes the autologin user.
                if (
                    EDKMApplicationSource.Application.CurrentAccountSettings.MOB_AutoLogin &&
                    string.IsNullOrEmpty(EDKMApplicationSource.Application.CurrentAccount.BO.AutoLoginName))
                {
                    EDKMApplicationSource.Application.CurrentAccount.BO.AutoLoginName =
                        CurrentUser.BO.Login;
                }
                // The account is written to the backend before ForceSaveData is called.
                await
                    EDKMApplicationSource.Application.CoreBackend.WriteAccount(
                        EDKMApplicationSource.Application.CurrentAccount);
                EDKMApplicationSource.Application.ForceSaveData();

                // Customization loads are started without awaiting, so login continues while they
                // run.
                EDKMApplicationSource.Application.CoreBackend.GetUICustomizations(
                    EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant);
                EDKMApplicationSource.Application.CoreBackend.GetEntityCustomizations(
                    EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant);

                // Fills LastHaus and LastStation only when empty, using the names of the user's
                // default house and station from the caches; when no cached item matches, the ?.
                // leaves the value null.
                if (string.IsNullOrEmpty(EDKMApplicationSource.Application.CurrentUser.BO.LastHaus))
                    EDKMApplicationSource.Application.CurrentUser.BO.LastHaus =
                        EDKMApplicationSource.Application.HausCache.ActiveItems.FirstOrDefault(
                            x => x.ID == CurrentUser.BO.DefaultHausID)?.
                                              BO.Name;

                if (string.IsNullOrEmpty(EDKMApplicationSource.Application.CurrentUser.BO.LastStation))
                    EDKMApplicationSource.Application.CurrentUser.BO.LastStation =
                        EDKMApplicationSource.Application.StationCache.ActiveItems.FirstOrDefault(
                            x => x.ID == CurrentUser.BO.DefaultStationID)?.BO.Name;

                EDKMApplicationSource.Application.StartMonitoringUserActivity();

                WebQueueProcessor.Current.UpdateCredentials(result.Payload);

                // In Offline mode login ends here and goes to DataSyncView without loading lookups
                // from the server.
                if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.Offline)
                {
                    EDKMApplicationSource.Application.LogoutCommand.Enabled = true;
                    NavigateToAsync("DataSyncView");
                    return;
                }

                var tBewohner =
                    await
                        EDKMApplicationSource.Application.CoreBackend.GetBewohnerMenuItems(
                            EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, true);
                // An empty Bewohner menu with no error is treated as a first sync that needs
                // lookups from the server; an error or a non-empty list takes the else branch.
                if (!tBewohner.HasError && tBewohner.Payload.Count == 0)
                {
                    EventBroadcaster.Current.FireEventAsync(new ActivityMessageChangedEventArgs(GetStringTranslation("LoadingLookups", "Loading lookups from server...")));
                    var r =
                        await
                        EDKMApplicationSource.Application.CoreBackend.ScheduleLookupsUpdate(
                            EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant);
                    // If scheduling the lookups fails, nothing navigates; the finally block
                    // restores the UI and the user stays on this view.
                    if (!r.HasError)
                    {
                        CancelWaitCommand.Enabled = true;
                        _cancelcounter = 0;
                        _waitcanceltokensrc = new CancellationTokenSource(600000);
                        //wait until all lookups are processed but max 10 minutes
                        //the user can cancel earlier by clicking 3 times on "Cancel"
                        await
                            Task.Factory.StartNew(() =>
                                {
                                    // Polls the queue until no reads are pending or the token is
                                    // cancelled; each pass resets the cancel counter and ends with
                                    // a 5000 ms delay.
                                    while (true)
                                    {
                                        if (WebQueueProcessor.Current.GetPendingReadsCount() == 0)
                                            return;
                                        if (_waitcanceltokensrc.Token.IsCancellationRequested)
                                            return;

                                        lock (_waitcanceltokensrc)
                                            _cancelcounter = 0;

                                        BelmerelTask.Sync(() => Task.Delay(5000));
                                    }
                                }, _waitcanceltokensrc.Token).ContinueWith((t) =>
                                    {
                                        // Caches are preloaded after the wait however it ended:
                                        // all reads done, 10-minute timeout, or user cancel.
                                        EDKMApplicationSource.Application.PreloadLookupCaches();
                                    }).ContinueWith(
                                        (t) =>
                                        {
                                            // Runs on the UI scheduler: cleans up, enables logout
                                            // and either restores Offline and goes to DataSyncView
                                            // for a forced mode, or goes to MainView.
                                            EDKMApplicationSource.Application.CoreBackend.CleanupPflegenachweis().
                                                  Sync();
                                            EDKMApplicationSource.Application.LogoutCommand.Enabled = true;
                                            if (_occasionalymodeforced)
                                            {
                                                _occasionalymodeforced = false;
                                                EDKMApplicationSource.Application.WebQueueOperationMode =
                                                    ConnectionModeEnum.Offline;
                                                NavigateToAsync("DataSyncView");
                                            }
                                            else
                                                NavigateToAsync("MainView");
                                            CancelWaitCommand.Enabled = false;
                                        }, CancellationToken.None, TaskContinuationOptions.None,
                                        EDKMApplicationSource.Application.UITaskScheduler);
                    }
                }
                else
                {
                    // Without the first-sync wait, cleanup is awaited, caches are preloaded on a
                    // background task, and navigation follows on the UI scheduler.
                    await EDKMApplicationSource.Application.CoreBackend.CleanupPflegenachweis();
                    await Task.Factory.StartNew(() =>
                        {
                            EDKMApplicationSource.Application.PreloadLookupCaches();
                        }).ContinueWith(
                            (t) =>
                            {
                                EDKMApplicationSource.Application.LogoutCommand.Enabled = true;
                                if (_occasionalymodeforced)
                                {
                                    _occasionalymodeforced = false;
                                    EDKMApplicationSource.Application.WebQueueOperationMode =
                                        ConnectionModeEnum.Offline;
                                    NavigateToAsync("DataSyncView");
                                }
                                else
                                    NavigateToAsync("MainView");
                            }, CancellationToken.None, TaskContinuationOptions.None,
                            EDKMApplicationSource.Application.UITaskScheduler);
                }
            }
            finally
            {
                // Runs after the awaited task chains above, so the wait indicator stays visible
                // until navigation has been started.
                WaitFS.Visible = false;
                LongActionInProgress = false;
                EnableDisable();
                EDKMApplicationSource.Application.ReleaseScreenLockPrevent();
                EventBroadcaster.Current.FireEventAsync(new ActivityMessageChangedEventArgs(string.Empty));
            }
        }

        /// <summary>
        /// Counts cancel clicks for the lookup wait; it does nothing before a first-sync login
        /// created the token source.
        /// </summary>
        private void OnCancelWaitCommand()
        {
            if (_waitcanceltokensrc == null)
                return;

            lock (_waitcanceltokensrc)
            {
                _cancelcounter++;
            }

            // The third click cancels: clicks 1 and 2 raise the counter to 2, click 3 makes it 3 >
            // 2. If the wait loop resets the counter in between, counting starts over.
            if (_waitcanceltokensrc != null && _cancelcounter > 2)
                _waitcanceltokensrc.Cancel();
        }

        /// <summary>
        /// Restores Offline when the mode was forced, stops the queue and detaches the account
        /// before the base navigation back runs.
        /// </summary>
        protected override void OnGoBackCommand()
        {
            LongActionAsync(async () =>
                {
                    if (_occasionalymodeforced)
                        EDKMApplicationSource.Application.WebQueueOperationMode = ConnectionModeEnum.Offline;
                    await WebQueueProcessor.Current.Stop();
                    await EDKMApplicationSource.Application.SetCurrentAccount(null);
                    base.OnGoBackCommand();
                });
        }

        /// <summary>
        /// Stops refreshers and the queue and detaches the account before opening the account
        /// selection, in that order.
        /// </summary>
        protected void OnChooseAccountCommand()
        {
            LongActionAsync(async () =>
                {
                    await EDKMApplicationSource.Application.StopBackgroundRefreshers();
                    await WebQueueProcessor.Current.Stop();
                    await EDKMApplicationSource.Application.SetCurrentAccount(null);
                    await NavigateToAsync("AccountSelectView");
                });
        }

        /// <summary>
        /// Loads all users of the mandant and lets the view pick one through BrowseUserArgs; an
        /// empty result shows a hint, and a null selection keeps the current user.
        /// </summary>
        protected async void OnChooseUserCommand()
        {
            var tUsers = await EDKMApplicationSource.Application.CoreBackend.GetUsers(
                        EDKMApplicationSource.Application.CurrentAccount, CurrentMandant, true);
            if (tUsers != null && !tUsers.HasError)
            {
                if (tUsers.Payload.Count == 0)
                {
                    await ShowMessageBoxAsync(GetStringTranslation("WaitForUsersToLoad", "No users were found. Check the queue to finish all requests and try again."), string.Empty);
                    return;
                }

                var args = new BrowseUserArgs(tUsers.Payload);
                await RequestViewAction(args);
                if (args.SelectedUser != null)
                    CurrentUser = args.SelectedUser;
            }
        }

        /// <summary>
        /// Offline accounts without a fixed mode are asked to switch to OccasionallyConnected;
        /// other cases see a connectivity checklist. The data is refreshed afterwards in both
        /// cases, even after Cancel.
        /// </summary>
        protected async void OnRefreshMandantsCommand()
        {
            if (EDKMApplicationSource.Application.WebQueueOperationMode == ConnectionModeEnum.Offline && !EDKMApplicationSource.Application.CurrentAccount.BO.FixedConnectionMode)
            {
                if (
                    await
                    ShowMessageBoxAsync(
                        GetStringTranslation("WarningOffline",
                            "Current connection mode is set to 'Offline'. Refreshing list of mandants will not have effect until connection mode is set to 'On The Go'. Do you want to switch to 'On The Go' mode?"),
                        string.Empty, MessageButton.OkCancel) ==
                    MessageResult.Ok)
                    ConnectionModeOccasionally = true;
            }
            else
            {
                await
                    ShowMessageBoxAsync(
                        GetStringTranslation("WarningOffline2",
                            "It seems you miss some data on the screen. It can be caused by several reasons. Before you continue please be sure that:\n\n - the network is connected\n - the server is available\n\nThe list of mandants will be refreshed now."),
                        string.Empty);
            }
            RefreshDataAsync();
        }

        protected void OnSyncCommand()
        {
            NavigateToAsync("DataSyncView");
        }

        /// <summary>
        /// LoginCommand needs no running action plus mandant, user, planning type and a non-empty
        /// password; for example, with everything set but an empty password it stays disabled.
        /// </summary>
        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();

            AboutCommand.Enabled = true;
            LoginCommand.Enabled = !LongActionInProgress && !AsyncLoadingInProgress && CurrentMandant != null &&
                                   CurrentUser != null && CurrentPT != null && !string.IsNullOrEmpty(Password);
            ChooseAccountCommand.Enabled = !LongActionInProgress && !AsyncLoadingInProgress;
            ChooseUserCommand.Enabled = !LongActionInProgress && !AsyncLoadingInProgress && CurrentMandant != null;
            RefreshMandantsCommand.Enabled = !LongActionInProgress && !AsyncLoadingInProgress;
            GoBackCommand.Enabled = false;
            CancelWaitCommand.Enabled = true;
        }

        #endregion
    }
}
