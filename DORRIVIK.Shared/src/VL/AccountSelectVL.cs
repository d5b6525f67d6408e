/*
 * Drives the account selection page. It loads accounts from the core backend, sorts them by name
 * into an observable list and tracks one selected account that the page commands act on. The first
 * load prefers the account flagged as default. A refresh tries to keep the previous selection by
 * ID, and saved state restores the selection and the menu visibility. Commands are registered
 * under string keys in OnInitializeCommands and found again by those same keys in the bound
 * properties. Selection changes and the busy steps inside the commands call EnableDisable, which
 * recomputes which commands may run.
 */
using Zendanix.Belmerel.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Web;

namespace DORRIVIK.Shared.VL
{
    #region AccountSelectVL
    /// <summary>
    /// AccountSelect Viewlogic
    /// </summary>
    public class AccountSelectVL : DORRIVIKViewLogicBase
    {
        #region Fields
        /// <summary>
        /// List of all available accounts
        /// </summary>
        [ViewLogicState]
        private ObservableCollection<AccountBO> _accountList = new ObservableCollection<AccountBO>();
        /// <summary>
        /// Current editable account
        /// </summary>
        private AccountBO _currentAccount;
        /// <summary>
        /// Error message
        /// </summary>
        private string _errorMessage;
        #endregion

        #region Ctor and OnInitialize
        /// <summary>
        /// public ctor for DbInjection
        /// </summary>
        public AccountSelectVL()
        {
        }

        /// <summary>
        /// Caption for AccountSelectPage
        /// </summary>
        public override string Caption
        {
            get { return GetStringTranslation("Caption", "Select account"); }
        }

        /// <summary>
        /// Method OnInitialize.
        /// 
        /// Called when page has initialized viewlogic. Do not load any data here.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();
            // The menu starts collapsed. OnLoadState and OnToggleMenuCommand can change this
            // later.
            MenuExpandedFS.Visible = false;
        }

        /// <summary>
        /// Laden der Daten
        /// </summary>
        protected override async Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();
            // The list is emptied first so that loading more than once does not add the accounts
            // twice.
            AccountList.Clear();
            foreach (var item in await LoadAccounts())
            {
                // A stored connection mode that is not a named member of ConnectionModeEnum is
                // replaced with OccasionallyConnected. OnChooseCommand later copies this value
                // into WebQueueOperationMode. This check runs only on this load path.
                if (!Enum.IsDefined(typeof(ConnectionModeEnum), item.BO.ConnectionMode))
                    item.BO.ConnectionMode = ConnectionModeEnum.OccasionallyConnected;

                AccountList.Add(item);
            }
            // The account flagged IsDefault wins. If none is flagged, the first account in name
            // order is chosen. If the list is empty, CurrentAccount stays null, which
            // OnNavigatedTo treats as having no accounts.
            CurrentAccount = AccountList.FirstOrDefault(x => x.BO.IsDefault);
            if (CurrentAccount==null)
                CurrentAccount = AccountList.FirstOrDefault();
        }

        /// <summary>
        /// Method OnNavigatedTo.
        /// </summary>
        /// <param name="navigatedBack"></param>
        protected override void OnNavigatedTo(bool navigatedBack)
        {
            base.OnNavigatedTo(navigatedBack);
            // Background refreshers are stopped whenever this page is shown. OnChooseCommand
            // starts them again once an account has been initialised.
            DORRIVIKApplicationSource.Application.StopBackgroundRefreshers();

            // With no selected account, for example on first start with an empty list, the page
            // moves straight on to creating an account. It passes the same Create=1 parameter that
            // AddCommand uses.
            if (CurrentAccount == null)
            {
                NavigateToAsync("AccountEditView", PrepareParams("Create", "1"));
                return;
            }
        }


        /// <summary>
        /// On Refresh Data
        /// </summary>
        protected override async Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();

            // The selection is remembered by ID before the list is rebuilt, so it can be matched
            // again after the reload. When nothing was selected, Guid.Empty is used as the key.
            Guid originalaccount;
            if (CurrentAccount != null)
                originalaccount = CurrentAccount.ID;
            else
                originalaccount = Guid.Empty;

            AccountList.Clear();
            foreach (var item in await LoadAccounts())
            {
                AccountList.Add(item);
            }
            // Example: if the account that was selected before no longer comes back from the
            // backend, nothing matches its ID, and the first account in name order is selected
            // instead.
            CurrentAccount = AccountList.FirstOrDefault(x => x.ID == originalaccount);
            if (CurrentAccount == null)
                CurrentAccount = AccountList.FirstOrDefault();
        }
       

        /// <summary>
        /// Accounts laden
        /// </summary>
        async Task<List<AccountBO>> LoadAccounts()
        {
            // A null result or an error result gives an empty list rather than an exception, so
            // callers simply see no accounts. Otherwise the payload is copied in ascending order
            // of BO.Name.
            var serviceresult = await DORRIVIKApplicationSource.Application.CoreBackend.GetAccounts();
            if (serviceresult == null || serviceresult.HasError)
                return new List<AccountBO>();
            return new List<AccountBO>(serviceresult.Payload.OrderBy(x => x.BO.Name));
        }

        /// <summary>
        /// Zustand speichern
        /// </summary>
        public override void OnSaveState(IDictionary<string, object> storage)
        {
            base.OnSaveState(storage);
            // The selection is written only when one exists. The menu state is always stored as 1
            // for expanded and 0 for collapsed.
            if (CurrentAccount != null)
                storage.Set("CurrentAccount", CurrentAccount.BO.ID);
            storage.Set("MenuExpanded", MenuExpandedFS.Visible ? 1 : 0);
        }
        /// <summary>
        /// Zustand laden
        /// </summary>
        public override void OnLoadState(IDictionary<string, object> storage)
        {
            base.OnLoadState(storage);
            // The saved ID is looked up in whatever AccountList holds at this moment. If that
            // account is not in the list, FirstOrDefault gives null and the selection is cleared.
            CurrentAccount = AccountList.FirstOrDefault(x => x.BO.ID == storage.Get<Guid>("CurrentAccount"));
            MenuExpandedFS.Visible = storage.Get<int>("MenuExpanded") != 0;
        }

        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();
        }
        #endregion

        #region PageCommands
        /// <summary>
        /// Method OnInitializeCommands.
        /// 
        /// Called when class is constructed, before dependency injection. Use this to add commands to the Commands collection
        /// </summary>
        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();

            // Each key must match the string used in the matching command property getter.
            // Otherwise that getter returns null and OnEnableDisable would fail on it.
            Commands.Add(new PageCommand("AddCommand", OnAddCommand));
            Commands.Add(new PageCommand("EditCommand", OnEditCommand));
            Commands.Add(new PageCommand("DeleteCommand", OnDeleteCommand));
            Commands.Add(new PageCommand("ScanQRCodeCommand", OnScanQRCodeCommand));
            Commands.Add(new PageCommand("ChooseCommand", OnChooseCommand));
            Commands.Add(new PageCommand("ToggleMenuCommand", OnToggleMenuCommand));
        }
        /// <summary>
        /// Add command for UI binding (ICommand)
        /// </summary>
        public PageCommand AddCommand
        {
            // The getter searches Commands by key on every access. The "as" cast gives null if the
            // entry under the key is not a PageCommand.
            get { return Commands.FirstOrDefault(x => x.Key == "AddCommand") as PageCommand; }
        }
        /// <summary>
        /// Edit command for UI binding (ICommand)
        /// </summary>
        public PageCommand EditCommand
        {
            get { return Commands.FirstOrDefault(x => x.Key == "EditCommand") as PageCommand; }
        }
        /// <summary>
        /// Delete command for UI binding (ICommand)
        /// </summary>
        public PageCommand DeleteCommand
        {
            get { return Commands.FirstOrDefault(x => x.Key == "DeleteCommand") as PageCommand; }
        }
        /// <summary>
        /// ScanQRCode command for UI binding (ICommand)
        /// </summary>
        public PageCommand ScanQRCodeCommand
        {
            get { return Commands.FirstOrDefault(x => x.Key == "ScanQRCodeCommand") as PageCommand; }
        }
        /// <summary>
        /// Choose command for UI binding (ICommand)
        /// </summary>
        public PageCommand ChooseCommand
        {
            get { return Commands.FirstOrDefault(x => x.Key == "ChooseCommand") as PageCommand; }
        }
        /// <summary>
        /// ToggleMenuCommand command for UI binding (ICommand)
        /// </summary>
        public PageCommand ToggleMenuCommand
        {
            get { return Commands.FirstOrDefault(x => x.Key == "ToggleMenuCommand") as PageCommand; }
        }
        #endregion

        #region FeatureStates
        /// <summary>
        /// Methode OnInitializeFeatureStates.
        /// 
        /// Overridden. Don't forget to call base class method. Called when class is constructed, before dependency injection.
        /// </summary>
        protected override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();

            // The name registered here is the one the MenuExpandedFS getter searches for.
            FeatureStates.Add(new FeatureState("MenuExpandedFS"));
        }

        /// <summary>
        /// FeatureState host menu
        /// </summary>
        public FeatureState MenuExpandedFS { get { return FeatureStates.FirstOrDefault(x => x.FeatureName == "MenuExpandedFS"); } }
        #endregion

        #region Properties
        /// <summary>
        /// List of all available accounts
        /// </summary>
        public ObservableCollection<AccountBO> AccountList
        {
            get { return _accountList; }
            protected set
            {
                // Assigning the same collection again does not raise a change notification.
                if (value == _accountList) return;
                _accountList = value;
                OnPropertyChanged("AccountList");
            }
        }
        /// <summary>
        /// Current selected account
        /// </summary>
        public AccountBO CurrentAccount
        {
            get { return _currentAccount; }
            set
            {
                // An unchanged value is ignored. Once the view logic has reached Finished, any
                // assignment is dropped, so no further notifications or EnableDisable calls
                // happen. Each real change re-evaluates command availability.
                if (value == _currentAccount || Status == EnumViewLogicState.Finished) return;
                _currentAccount = value;
                OnPropertyChanged("CurrentAccount");
                EnableDisable();
            }
        }

        /// <summary>
        /// Error message
        /// </summary>
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                // Setting the same text again does not raise a change notification.
                if (value == _errorMessage) return;
                _errorMessage = value;
                OnPropertyChanged("ErrorMessage");
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Method OnAbout.
        /// </summary>
        void OnAbout()
        {
            NavigateToAsync("AboutView");
        }

        /// <summary>
        /// Methode OnAddCommand
        /// </summary>
        void OnAddCommand()
        {
            NavigateToAsync("AccountEditView",PrepareParams("Create","1"));
        }

        /// <summary>
        /// Methode OnEditCommand
        /// </summary>
        void OnEditCommand()
        {
            // The account is passed by BO.ID. This relies on EditCommand being enabled only when
            // CurrentAccount is non-null with a non-empty ID.
            NavigateToAsync("AccountEditView", PrepareParams("AccountID", CurrentAccount.BO.ID));
        }

        /// <summary>
        /// Methode OnDeleteCommand
        /// </summary>
        async void OnDeleteCommand()
        {
            // The user must answer Yes to the translated confirmation. Any other answer leaves
            // everything unchanged.
            if (CurrentAccount == null) return;
            if ((await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.GetStringTranslation("Global_ReallyDelete", "Really delete?"),
                button: MessageButton.YesNo)) != MessageResult.Yes)
                return;

            try
            {
                ErrorMessage = string.Empty;
                LongActionInProgress = true;
                EnableDisable();
                // The account is held in a local before the selection and the application's
                // current account are cleared, so the backend call can use it. It can then be
                // reselected if the delete fails.
                var accounttodelete = CurrentAccount;
                CurrentAccount = null;
                await DORRIVIKApplicationSource.Application.SetCurrentAccount(null);

                var serviceresult = await DORRIVIKApplicationSource.Application.CoreBackend.DeleteAccount(accounttodelete.ID);
                // On failure the account is selected again. The backend's error text is shown,
                // which becomes null when there was no result at all. The finally block still
                // clears the busy state after this early return.
                if (serviceresult == null || serviceresult.HasError)
                {
                    CurrentAccount = accounttodelete;
                    ErrorMessage = serviceresult?.ErrorMessage;
                    return;
                }
                // Only a successful delete removes the entry and forces the data to be saved. The
                // selection stays null afterwards, so Edit, Delete and Choose remain disabled
                // until the user picks another account.
                AccountList.Remove(accounttodelete);
                DORRIVIKApplicationSource.Application.ForceSaveData();
            }
            finally
            {
                LongActionInProgress = false;
                EnableDisable();
            }
        }

        /// <summary>
        /// Scan QR Code with camera and server options
        /// </summary>
        async void OnScanQRCodeCommand()
        {
            try
            {
                ErrorMessage = string.Empty;
                LongActionInProgress = true;
                EnableDisable();
                // An empty scan result, or text without the expected prefix, ends the command
                // silently. The prefix check lowercases the text first, so it ignores case. It
                // accepts the prefix with or without a slash before the question mark.
                var rcv = await ScanBarCode();
                if (!string.IsNullOrEmpty(rcv))
                {
                    if (rcv.ToLower().StartsWith("easydok://createaccount?") || rcv.ToLower().StartsWith("easydok://createaccount/?"))
                    {
                        string accountname, serveraddress, DAC, preferredwlan;
                        bool sslerrorignore, fixedconmode, defaultaccount;
                        ConnectionModeEnum conmode;
                        // If extraction fails, or the extracted name is empty, a translated "could
                        // not decode" message is shown instead.
                        if (DORRIVIKApplicationSource.Application.ExtractAccountParametersFromURL(rcv, out accountname, out serveraddress, out DAC, out sslerrorignore, out conmode, out fixedconmode, out defaultaccount,out preferredwlan))
                        {
                            if(!string.IsNullOrEmpty(accountname))
                            {
                                // An existing account with the same name is updated in place. Only
                                // when no name matches does the backend create a new account,
                                // which then receives every scanned setting.
                                var account = AccountList.FirstOrDefault(x=>x.BO.Name==accountname);
                                if (account == null)
                                    account = (await DORRIVIKApplicationSource.Application.CoreBackend.CreateAccount()).Payload;
                                account.BO.Name = accountname;
                                account.BO.URL = serveraddress;
                                account.BO.DAC = DAC;
                                account.BO.IgnoreSSLError = sslerrorignore;
                                account.BO.FixedConnectionMode = fixedconmode;
                                account.BO.ConnectionMode = conmode;
                                account.BO.IsDefault = defaultaccount;
                                account.BO.PreferredWLAN = preferredwlan;
                                // The GlobalID is captured before the refresh so the written
                                // account can be found again in the reloaded list.
                                var accountid = account.BO.GlobalID;
                                await DORRIVIKApplicationSource.Application.CoreBackend.WriteAccount(account);
                                DORRIVIKApplicationSource.Application.ForceSaveData();
                                await RefreshDataAsync();
#pragma warning disable RECS0165
                                // This runs about 100 ms later on the UI scheduler and is not
                                // awaited. The finally block therefore clears the busy state
                                // first, and the account is selected and the confirmation shown
                                // afterwards.
                                Task.Delay(100).ContinueWith(async t => {CurrentAccount=AccountList.FirstOrDefault(x => x.GlobalID == accountid);await ShowMessageBoxAsync(GetStringTranslation("QRCodeRead", "QR Code was read, account was created or updated."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_QRCode", "QR Code")); }, DORRIVIKApplicationSource.Application.UITaskScheduler);
#pragma warning restore RECS0165
                            }
                            else
                                Task.Delay(100).ContinueWith(async t => await ShowMessageBoxAsync(GetStringTranslation("CouldNotDecodeQR", "QR Code was not possible to read."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_QRCode", "QR Code")), DORRIVIKApplicationSource.Application.UITaskScheduler);
                        }
                        else
                            Task.Delay(100).ContinueWith(async t => await ShowMessageBoxAsync(GetStringTranslation("CouldNotDecodeQR", "QR Code was not possible to read."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_QRCode", "QR Code")), DORRIVIKApplicationSource.Application.UITaskScheduler);
                    }
                }
            }
            finally
            {
                // The busy state is reset on every path, including when the backend call or the
                // scan throws.
                LongActionInProgress = false;
                EnableDisable();
            }
        }

        /// <summary>
        /// Methode OnGoBackCommand
        /// </summary>
        protected override void OnGoBackCommand()
        {
            base.OnGoBackCommand();
        }

        /// <summary>
        /// Methode OnChooseCommand
        /// </summary>
        async void OnChooseCommand()
        {
            // SetCurrentAccount is run on a worker task that blocks on its Result. The
            // continuation then runs on the UI scheduler inside LongActionAsync.
            await LongActionAsync(async () =>
            {
                await Task.Factory.StartNew(() => DORRIVIKApplicationSource.Application.SetCurrentAccount(CurrentAccount).Result).ContinueWith((t) =>
                                    {
                                        // A faulted initialisation ends silently: no message is
                                        // shown and no navigation happens.
                                        if (t.IsFaulted) return;
                                        if (t.Result == false)
                                        {
                                            ShowMessageBoxAsync(GetStringTranslation("ErrorInitializingAccount", "Error initializing account."), string.Empty);
                                            return;
                                        }
                                        // Only after a successful initialisation is the web queue
                                        // given the selected account's connection mode and
                                        // started. The background refreshers stopped in
                                        // OnNavigatedTo are started again at this point.
                                        DORRIVIKApplicationSource.Application.WebQueueOperationMode = CurrentAccount.BO.ConnectionMode;
                                        DORRIVIK.Shared.WebQueue.WebQueueProcessor.Current.Start();
                                        DORRIVIKApplicationSource.Application.StartBackgroundRefreshers();
                                        // This is a blocking wait of one second inside the
                                        // UI-scheduled continuation, placed before moving on to
                                        // mandant selection.
                                        Task.Delay(1000).Wait();
                                        NavigateToAsync("MandantSelectView");
                                    }, DORRIVIKApplicationSource.Application.UITaskScheduler);
            });

        }

        /// <summary>
        /// Methode OnToggleMenuCommand
        /// </summary>
        void OnToggleMenuCommand()
        {
            // The new menu state is what OnSaveState stores, and EnableDisable refreshes the
            // commands to match.
            MenuExpandedFS.Visible = !MenuExpandedFS.Visible;
            EnableDisable();
        }
        #endregion

        #region EnableDisable
        /// <summary>
        /// Called when EnableDisable is called. Check your commands and set enabled to correct state here. Callend when property is changed or state updated.
        /// </summary>
        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();

            // Add and Scan need only that no long action or async load is running. Edit, Delete
            // and Choose also need a selected account with a non-empty ID. Example: during a
            // delete, LongActionInProgress is true, so only About and ToggleMenu stay enabled.
            AboutCommand.Enabled = true;
            AddCommand.Enabled = !LongActionInProgress && !AsyncLoadingInProgress;
            EditCommand.Enabled = !LongActionInProgress && !AsyncLoadingInProgress && CurrentAccount != null && CurrentAccount.ID != Guid.Empty;
            DeleteCommand.Enabled = !LongActionInProgress && !AsyncLoadingInProgress && CurrentAccount != null && CurrentAccount.ID != Guid.Empty;
            ScanQRCodeCommand.Enabled = !LongActionInProgress && !AsyncLoadingInProgress;
            ChooseCommand.Enabled = !LongActionInProgress && !AsyncLoadingInProgress && CurrentAccount != null && CurrentAccount.ID != Guid.Empty;
            // Going back is always disabled on this page.
            GoBackCommand.Enabled = false;
            ToggleMenuCommand.Enabled = true;
        }
        #endregion
    }
    #endregion
}
