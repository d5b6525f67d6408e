/*
 * Backs the account screen: it loads or creates an AccountBO, exposes its settings as bindable
 * properties and stores it through the core backend. OnLoadDataAsync picks the account from the
 * Create and AccountID parameters; a failed load leaves _account null, and OnNavigatedTo then
 * leaves the screen. Save and Create both call SaveDataAsync. The verify override checks required
 * fields and duplicate names; the save override fetches the server's API level, creates the record
 * when new, writes it and accepts the changes. The DAC search fills FoundDACs, and picking one
 * copies its defaults into the account.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.VL
{
    /// <summary>
    /// Creates (parameter Create=1) or edits (parameter AccountID) a server account: name, server
    /// URL, database (DAC, found on the server by CoreBackend.GetDACs), connection mode; also resets
    /// or extracts the account's local database.
    /// </summary>
    public class AccountEditVL : DORRIVIKViewLogicBase
    {
        /// <summary>
        /// Null when loading failed; getters then fall back to null or false and setters do
        /// nothing.
        /// </summary>
        private AccountBO _account;
        /// <summary>
        /// One instance for the screen's lifetime; searches clear and refill it, which suits the
        /// getter-only property with no change notification.
        /// </summary>
        private ObservableCollection<DAC> _foundDACs = new ObservableCollection<DAC>();
        private DAC _foundDAC;
        private string _errorMessage;

        protected override string ViewID => "AccountEditView";

        public override string Caption => GetStringTranslation("Caption", "Edit account");

        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();

            // Defaults: edit mode with the empty Guid; CreateMode is true only for the exact text
            // "1".
            Parameters.Add("Create", "0");
            Parameters.Add("AccountID", Guid.Empty.ToString());
        }

        protected override async Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();

            ErrorMessage = string.Empty;
            if (CreateMode)
            {
                // Stored only when created (CreateCommand), so leaving the screen adds no account.
                _account = new AccountBO(new AccountDefBO() { Name = string.Empty, URL = string.Empty, DAC = string.Empty, ConnectionMode = ConnectionModeEnum.OccasionallyConnected });
            }
            else
            {
                // The TryParse result is not checked: text that is no Guid leaves id as
                // Guid.Empty, and that id is asked for.
                Guid.TryParse(Parameters["AccountID"], out var id);
                var res = await Application.CoreBackend.GetAccount(id);
                // Any failure leaves _account null, which OnNavigatedTo turns into a navigation
                // back.
                _account = res == null || res.HasError ? null : res.Payload;
            }
            // The account object was replaced, so every bound account property is refreshed.
            OnAccountChanged();
        }

        protected override void OnNavigatedTo(bool navigatedBack)
        {
            base.OnNavigatedTo(navigatedBack);

            // NavigateBackAsync is not awaited; this method returns before navigation completes.
            if (_account == null)
                NavigateBackAsync();
        }

        protected override async Task<bool> OnVerifyDataAsync()
        {
            if (!await base.OnVerifyDataAsync())
                return false;

            // Checked in order name, URL, DAC, and only the first gap is shown: with name and URL
            // both empty, only MissingName appears.
            string missing = null;
            if (string.IsNullOrWhiteSpace(AccountName))
                missing = GetStringTranslation("MissingName", "The account name is missing. Please fill it in.");
            else if (string.IsNullOrWhiteSpace(AccountURL))
                missing = GetStringTranslation("MissingURL", "The URL is missing. Please fill it in.");
            else if (string.IsNullOrWhiteSpace(AccountDAC))
                missing = GetStringTranslation("MissingDAC", "The DAC is missing. Please fill it in.");
            if (missing != null)
            {
                await ShowMessageBoxAsync(missing, Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
                return false;
            }

            // Account names identify the accounts on the account selection screen.
            var accounts = await Application.CoreBackend.GetAccounts();
            // AccountName cannot be null here, as the check above rejected blank names. Names
            // match after trimming and ignoring case, and the edited account is skipped by ID, so
            // "Home " clashes with "home". If GetAccounts fails, the check is skipped and
            // verification passes.
            if (accounts != null && !accounts.HasError && accounts.Payload.Any(x => x.ID != _account.ID && string.Equals(x.BO.Name?.Trim(), AccountName.Trim(), StringComparison.OrdinalIgnoreCase)))
            {
                // This error goes to ErrorMessage on the screen, not a message box like the
                // missing fields.
                ErrorMessage = GetStringTranslation("ErrorSaving", "There was an error saving the account. An account with a similar name might already exist.");
                return false;
            }
            return true;
        }

        protected override async Task<bool> OnSaveDataAsync()
        {
            if (!await base.OnSaveDataAsync())
                return false;

            // The API level the server offers is fixed when the account is stored.
            var info = await Application.CoreBackend.GetServiceInfo(AccountURL, IgnoreSSLError);
            // When the service info call fails, MaxApiVersion keeps its previous value and the
            // save still continues.
            if (info != null && !info.HasError)
                _account.BO.MaxApiVersion = info.Payload.maxlevel;

            if (CreateMode)
            {
                // The new record's ID and GlobalID are copied into the edited account before
                // WriteAccount, so the write stores the edited values under that record.
                var created = await Application.CoreBackend.CreateAccount();
                if (created == null || created.HasError)
                {
                    ErrorMessage = GetStringTranslation("ErrorSaving", "There was an error saving the account. An account with a similar name might already exist.");
                    return false;
                }
                _account.BO.ID = created.Payload.BO.ID;
                _account.BO.GlobalID = created.Payload.BO.GlobalID;
            }

            var res = await Application.CoreBackend.WriteAccount(_account);
            // A failed write returns false with the account still marked changed, since
            // AcceptChanges is reached only on success.
            if (res == null || res.HasError)
            {
                ErrorMessage = GetStringTranslation("ErrorSaving", "There was an error saving the account. An account with a similar name might already exist.");
                return false;
            }
            Application.ForceSaveData();
            // Clears IsChanged, so OnHasChanges reports no pending changes after a successful
            // save.
            _account.AcceptChanges();
            return true;
        }

        protected override bool OnHasChanges()
        {
            return _account != null && _account.IsChanged;
        }

        #region Commands
        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();

            // Save and Create share one handler; OnEnableDisable enables just the one that fits
            // CreateMode.
            Commands.Add(new PageCommand("SaveCommand", OnSaveCommand));
            Commands.Add(new PageCommand("CreateCommand", OnSaveCommand));
            Commands.Add(new PageCommand("DACSearchCommand", OnDACSearchCommand));
            Commands.Add(new PageCommand("DeleteDBCommand", OnDeleteDBCommand));
            Commands.Add(new PageCommand("ScanQRCodeCommand", OnScanQRCodeCommand));
            Commands.Add(new PageCommand("ExtractDataCommand", OnExtractDataCommand));
        }

        /// <summary>
        /// Each lookup scans Commands by key and is null until OnInitializeCommands has added that
        /// command.
        /// </summary>
        public PageCommand SaveCommand => (PageCommand)Commands.FirstOrDefault(x => x.Key == "SaveCommand");
        public PageCommand CreateCommand => (PageCommand)Commands.FirstOrDefault(x => x.Key == "CreateCommand");
        public PageCommand DACSearchCommand => (PageCommand)Commands.FirstOrDefault(x => x.Key == "DACSearchCommand");
        public PageCommand DeleteDBCommand => (PageCommand)Commands.FirstOrDefault(x => x.Key == "DeleteDBCommand");
        public PageCommand ScanQRCodeCommand => (PageCommand)Commands.FirstOrDefault(x => x.Key == "ScanQRCodeCommand");
        public PageCommand ExtractDataCommand => (PageCommand)Commands.FirstOrDefault(x => x.Key == "ExtractDataCommand");

        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();

            // Idle means no long action, load or save running and an account present; every action
            // command needs it.
            bool idle = !LongActionInProgress && !AsyncLoadingInProgress && !AsyncSavingInProgress && _account != null;
            // Going back stays possible while data is loading, but not during a long action or a
            // save.
            GoBackCommand.Enabled = !LongActionInProgress && !AsyncSavingInProgress;
            SaveCommand.Enabled = idle && !CreateMode;
            CreateCommand.Enabled = idle && CreateMode;
            // The search needs a URL; the AccountURL setter calls EnableDisable so this follows
            // typing.
            DACSearchCommand.Enabled = idle && !string.IsNullOrWhiteSpace(AccountURL);
            // Reset and extract need a stored account, so they are off in create mode.
            DeleteDBCommand.Enabled = idle && !CreateMode;
            ExtractDataCommand.Enabled = idle && !CreateMode;
            ScanQRCodeCommand.Enabled = idle;
        }

        private async void OnSaveCommand()
        {
            ErrorMessage = string.Empty;
            // Stays on the screen when saving fails, so an ErrorMessage set during the save stays
            // visible.
            if (await SaveDataAsync())
                await NavigateBackAsync();
        }

        private async void OnDACSearchCommand()
        {
            await LongActionAsync(async () =>
            {
                ErrorMessage = string.Empty;
                // Cleared before the request, so a failed search leaves an empty list rather than
                // stale results.
                FoundDACs.Clear();
                var res = await Application.CoreBackend.GetDACs(AccountURL, IgnoreSSLError, 1);
                if (res == null || res.HasError)
                {
                    // The server's own error text wins; a null response falls back to the generic
                    // connection message.
                    ErrorMessage = res?.ErrorMessage ?? Application.GetStringTranslation("Global_CannotConnectServer", "Cannot connect to the server.");
                    return;
                }
                foreach (var dac in res.Payload)
                    FoundDACs.Add(dac);
            });
        }

        private async void OnDeleteDBCommand()
        {
            // FoundDACs is filled only by a DAC search, so the licence question below comes only
            // after one.
            if (await ShowMessageBoxAsync(GetStringTranslation("ResetWarning", "You are about to reset your database. Are you sure you want to do this?"), GetStringTranslation("ResetWarning2", "Reset database"), MessageButton.YesNo) != MessageResult.Yes)
                return;
            // A database the server still licenses for this device is asked about once more.
            if (FoundDACs.Any(x => x.Name == AccountDAC && x.IsMobileLicensed)
                && await ShowMessageBoxAsync(GetStringTranslation("ForceResetDB", "The licence to access this database is still valid. Do you really want to reset your account?"), GetStringTranslation("ResetWarning2", "Reset database"), MessageButton.YesNo) != MessageResult.Yes)
                return;

            bool reset = false;
            await LongActionAsync(async () =>
            {
                var res = await Application.CoreBackend.ResetLocalDB(_account.ID, true);
                // Counts as reset only when the call returns without error and its payload is
                // true.
                reset = res != null && !res.HasError && res.Payload;
            });
            if (reset)
                await ShowMessageBoxAsync(GetStringTranslation("DBReset", "The database has been reset successfully. Please restart the application."), GetStringTranslation("ResetWarning2", "Reset database"), MessageButton.OK);
            else
                await ShowMessageBoxAsync(GetStringTranslation("DBResetFailed", "Resetting the database has failed. Please delete this account manually and restart the application."), Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
        }

        private async void OnExtractDataCommand()
        {
            string path = null;
            await LongActionAsync(async () => { path = await Application.PrepareDBExtract(_account); });
            // A null or empty path means nothing to report, so no box is shown.
            if (!string.IsNullOrEmpty(path))
                await ShowMessageBoxAsync(path, AccountName, MessageButton.OK);
        }

        private async void OnScanQRCodeCommand()
        {
            var rcv = await ScanBarCode();
            // An empty or null scan result ends the command silently.
            if (string.IsNullOrEmpty(rcv))
                return;

            // Only a text holding the createaccount link (://createaccount? or ://createaccount/?) is read; its scheme is not checked.
            if ((rcv.ToLower().Contains("://createaccount?") || rcv.ToLower().Contains("://createaccount/?"))
                && Application.ExtractAccountParametersFromURL(rcv, out var accountname, out var serveraddress, out var dac, out var ignoressl, out var conmode, out var fixedconmode, out var defaultaccount, out var preferredwlan))
            {
                // A missing account name keeps the typed one; every other value is overwritten,
                // even when empty.
                if (!string.IsNullOrEmpty(accountname))
                    AccountName = accountname;
                AccountURL = serveraddress;
                AccountDAC = dac;
                IgnoreSSLError = ignoressl;
                // ConnectionMode and PreferredWLAN are written on the BO directly, so no
                // per-property event fires; OnAccountChanged below refreshes the mode toggles, but
                // PreferredWLAN is not in its list.
                _account.BO.ConnectionMode = conmode;
                FixedConnectionMode = fixedconmode;
                DefaultAccount = defaultaccount;
                _account.BO.PreferredWLAN = preferredwlan;
                OnAccountChanged();
            }
            else
                await ShowMessageBoxAsync(Application.GetStringTranslation("AccountSelectVL_CouldNotDecodeQR", "QR Code was not possible to read."), Application.GetStringTranslation("Global_QRCode", "QR Code"), MessageButton.OK);
        }
        #endregion

        /// <summary>
        /// The view's bindings follow their own property's name only.
        /// </summary>
        private void OnAccountChanged()
        {
            // ErrorMessage raises its own event and FoundDACs is an observable collection, so
            // neither is listed.
            foreach (var name in new[] { nameof(AccountName), nameof(AccountURL), nameof(AccountDAC), nameof(DefaultAccount), nameof(FixedConnectionMode), nameof(IgnoreSSLError), nameof(ConnectionModeOffline), nameof(ConnectionModeOccasionally) })
                OnPropertyChanged(name);
        }

        #region Properties
        /// <summary>
        /// Read from the parameters on every access, so it follows them if they change.
        /// </summary>
        public bool CreateMode => Parameters["Create"] == "1";

        public string AccountName
        {
            get { return _account?.BO.Name; }
            // Each setter is a no-op without an account or for an unchanged value, and writes
            // straight into _account.BO.
            set { if (_account == null || value == _account.BO.Name) return; _account.BO.Name = value; OnPropertyChanged(); }
        }

        public string AccountURL
        {
            get { return _account?.BO.URL; }
            // Also re-runs EnableDisable, since DACSearchCommand depends on the URL.
            set { if (_account == null || value == _account.BO.URL) return; _account.BO.URL = value; OnPropertyChanged(); EnableDisable(); }
        }

        public string AccountDAC
        {
            get { return _account?.BO.DAC; }
            set { if (_account == null || value == _account.BO.DAC) return; _account.BO.DAC = value; OnPropertyChanged(); }
        }

        public bool DefaultAccount
        {
            get { return _account != null && _account.BO.IsDefault; }
            set { if (_account == null || value == _account.BO.IsDefault) return; _account.BO.IsDefault = value; OnPropertyChanged(); }
        }

        public bool FixedConnectionMode
        {
            get { return _account != null && _account.BO.FixedConnectionMode; }
            set { if (_account == null || value == _account.BO.FixedConnectionMode) return; _account.BO.FixedConnectionMode = value; OnPropertyChanged(); }
        }

        public bool IgnoreSSLError
        {
            get { return _account != null && _account.BO.IgnoreSSLError; }
            set { if (_account == null || value == _account.BO.IgnoreSSLError) return; _account.BO.IgnoreSSLError = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// The two toggles of the connection mode: switching one on switches the other off.
        /// </summary>
        public bool ConnectionModeOffline
        {
            get { return _account != null && _account.BO.ConnectionMode == ConnectionModeEnum.Offline; }
            // Setting false picks the other mode: false here means OccasionallyConnected.
            set { SetConnectionMode(value ? ConnectionModeEnum.Offline : ConnectionModeEnum.OccasionallyConnected); }
        }

        public bool ConnectionModeOccasionally
        {
            get { return _account != null && _account.BO.ConnectionMode == ConnectionModeEnum.OccasionallyConnected; }
            set { SetConnectionMode(value ? ConnectionModeEnum.OccasionallyConnected : ConnectionModeEnum.Offline); }
        }

        private void SetConnectionMode(ConnectionModeEnum mode)
        {
            // Both toggles are announced, as one change flips both.
            if (_account == null || _account.BO.ConnectionMode == mode) return;
            _account.BO.ConnectionMode = mode;
            OnPropertyChanged(nameof(ConnectionModeOffline));
            OnPropertyChanged(nameof(ConnectionModeOccasionally));
        }

        public ObservableCollection<DAC> FoundDACs
        {
            get { return _foundDACs; }
        }

        /// <summary>
        /// A database picked from the search result takes over its name and the server's defaults.
        /// </summary>
        public DAC FoundDAC
        {
            get { return _foundDAC; }
            set
            {
                // Clearing the selection (null) keeps every value already copied from an earlier
                // pick.
                if (value == _foundDAC) return;
                _foundDAC = value;
                OnPropertyChanged();
                if (value == null) return;
                AccountDAC = value.Name;
                FixedConnectionMode = value.FixedConnectionMode;
                // DefaultConnectionMode is applied only when it names a ConnectionModeEnum member;
                // any other number leaves the current mode.
                if (Enum.IsDefined(typeof(ConnectionModeEnum), value.DefaultConnectionMode))
                    SetConnectionMode((ConnectionModeEnum)value.DefaultConnectionMode);
                // CustomerInfo has no bound property, so it is written to the BO without an event.
                _account.BO.CustomerInfo = value.CustomerInfo;
            }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { if (value == _errorMessage) return; _errorMessage = value; OnPropertyChanged(); }
        }
        #endregion
    }
}
