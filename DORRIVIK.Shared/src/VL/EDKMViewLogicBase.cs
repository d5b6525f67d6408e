// One class under two names (a rename left half done): the VLs derive from either.
global using DORRIVIKViewLogicBase = DORRIVIK.Shared.VL.EDKMViewLogicBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.VL
{
    /// <summary>
    /// Base of every view logic of the app: the application object, the resident the screen shows,
    /// the local data broadcasts, the linked care report (Pflegebericht) and the commands every
    /// resident screen offers (external documents, session).
    /// </summary>
    public abstract class EDKMViewLogicBase : ViewLogicBase
    {
        // Held here because the broadcaster keeps only weak references to them.
        private readonly Action<Type, BroadcastEventArgs> _localBOChangedHandler;
        private readonly Action<Type, BroadcastEventArgs> _localBOListChangedHandler;
        private readonly Action<Type, BroadcastEventArgs> _lookUpCacheChangedHandler;

        /// <summary>
        /// Edit view and key parameter of the entity kinds a care report or a user action can lead to.
        /// </summary>
        private static readonly Dictionary<ReferenceFromEnum, Tuple<string, string>> _entityViews = new Dictionary<ReferenceFromEnum, Tuple<string, string>>()
        {
            { ReferenceFromEnum.Medikation, Tuple.Create("MEDIKATION_EDIT", "MedikationID") },
            { ReferenceFromEnum.Verordnung, Tuple.Create("VERORDNUNG_EDIT", "VerordnungID") },
            { ReferenceFromEnum.Injektion, Tuple.Create("INJEKTION_EDIT", "InjektionID") },
            { ReferenceFromEnum.Fragen, Tuple.Create("FRAGEN_EDIT", "FragenID") },
            { ReferenceFromEnum.Schmerzprot, Tuple.Create("SCHMERZPROTOKOLL_EDIT", "SchmerzprotID") },
            { ReferenceFromEnum.Vitalwerte, Tuple.Create("VITALWERTE_EDIT", "VitalwerteID") },
            { ReferenceFromEnum.Wunddoku, Tuple.Create("WUNDDOKU_EDIT", "WunddokuID") },
            { ReferenceFromEnum.Ausscheidung, Tuple.Create("AUSSCHEIDUNG_EDIT", "AusscheidungID") },
            { ReferenceFromEnum.Gesprache, Tuple.Create("GESPRACHE_EDIT", "GespracheID") },
            { ReferenceFromEnum.FreiheitMassnahme, Tuple.Create("FREIHEITMASS_EDIT", "FreiheitMassnahmeID") },
            { ReferenceFromEnum.Zusatzblatt, Tuple.Create("ZUSATZBLATT_EDIT", "ZusatzblattID") },
            { ReferenceFromEnum.ArztBefund, Tuple.Create("ARZTDIAG_EDIT", "ArztBefundID") },
            { ReferenceFromEnum.AnfallsLeiden, Tuple.Create("ANFALLSLEIDEN_EDIT", "AnfallsLeidenID") },
            { ReferenceFromEnum.SozDienst, Tuple.Create("SOZDIENST_EDIT", "SozDienstID") },
            { ReferenceFromEnum.SozBetreu, Tuple.Create("SOZBETREU_EDIT", "SozBetreuID") },
            { ReferenceFromEnum.SturzProtokoll, Tuple.Create("STURZPROTOKOLL_EDIT", "SturzProtokollID") },
            { ReferenceFromEnum.ComburTest, Tuple.Create("COMBURTEST_EDIT", "ComburTestID") },
            { ReferenceFromEnum.MaterialErfassung, Tuple.Create("MATERIALERFASSUNG_EDIT", "MatErfID") },
            { ReferenceFromEnum.Pflegebericht, Tuple.Create("PFLEGEBERICHT_EDIT", "PflegeberichtID") },
        };

        protected EDKMViewLogicBase()
        {
            _localBOChangedHandler = (t, args) => { foreach (var bo in (args as LocalBOChangedEventArgs).ChangedBOs) OnLocalBOChanged(bo); };
            _localBOListChangedHandler = (t, args) => OnLocalBOListChanged((args as LocalBOListChangedEventArgs).BOType);
            _lookUpCacheChangedHandler = (t, args) => OnLookUpCacheChanged((args as LookUpCacheChangedEventArgs).ChangedLookUp);
            EventBroadcaster.Current.SubscribeEventWeak<LocalBOChangedEventArgs>(_localBOChangedHandler);
            EventBroadcaster.Current.SubscribeEventWeak<LocalBOListChangedEventArgs>(_localBOListChangedHandler);
            EventBroadcaster.Current.SubscribeEventWeak<LookUpCacheChangedEventArgs>(_lookUpCacheChangedHandler);
        }

        public IEDKMApplication Application => DORRIVIKApplicationSource.Application;

        /// <summary>
        /// Header text of the screen.
        /// </summary>
        public virtual string CurrentCaption => Caption;

        /// <summary>
        /// The resident the screen shows; null on screens that show none.
        /// </summary>
        protected virtual int? BewohnerID => null;

        /// <summary>
        /// Category of the external documents the ExtDokumenteCommand opens; null offers none.
        /// </summary>
        protected virtual EnumDokumentKategorie? ExtDokumenteKategorie => null;

        /// <summary>A business object was changed in the local database.</summary>
        protected virtual void OnLocalBOChanged(object BO) { }

        /// <summary>Objects of type t were added to or replaced in the local database.</summary>
        protected virtual void OnLocalBOListChanged(Type t) { }

        protected virtual void OnLookUpCacheChanged(LookUpTypeEnum changedlookupcache) { }

        /// <summary>
        /// The view's own input checks come first: an entry the view refuses is not saved.
        /// </summary>
        protected override async Task<bool> OnVerifyDataAsync()
        {
            if (!await base.OnVerifyDataAsync())
                return false;
            var request = new ViewValidationRequest();
            await RequestViewAction(request);
            return request.Validated;
        }

        protected override void OnNavigatedFrom(bool navigatedBack)
        {
            base.OnNavigatedFrom(navigatedBack);

            // A screen left by going back is done: it follows no more changes.
            if (navigatedBack)
            {
                EventBroadcaster.Current.UnsubscribeEvent<LocalBOChangedEventArgs>(_localBOChangedHandler);
                EventBroadcaster.Current.UnsubscribeEvent<LocalBOListChangedEventArgs>(_localBOListChangedHandler);
                EventBroadcaster.Current.UnsubscribeEvent<LookUpCacheChangedEventArgs>(_lookUpCacheChangedHandler);
            }
        }

        /// <summary>
        /// A new, unsaved care report for the resident, linked to the entity refguid of kind reffrom
        /// (event type from the account settings); the entity's save writes it along.
        /// </summary>
        protected PflegeberichtBO CreatePB(int bewohnerid, DateTimeOffset pbdate, Guid refguid, ReferenceFromEnum reffrom)
        {
            return BelmerelTask.Sync(() => Application.CoreBackend.CreatePflegeberichtForEntity(Application.CurrentAccount, Application.CurrentMandant, bewohnerid, pbdate, refguid, reffrom))?.Payload;
        }

        /// <summary>
        /// Lets the user pick one of items; the chosen ID, or null when cancelled.
        /// </summary>
        protected async Task<int?> BrowseItem(string caption, IEnumerable<Tuple<int, string>> items, int? selecteditemid)
        {
            var args = new BrowseItemArgs(caption, items, selecteditemid);
            await RequestViewAction(args);
            return args.Chosen ? args.SelectedItemID : null;
        }

        /// <summary>
        /// Lets the user enter a number (one decimal place) between minvalue and maxvalue; whether
        /// the user confirmed, and the number.
        /// </summary>
        protected async Task<Tuple<bool, decimal?>> BrowseNumber(string caption, decimal value, decimal minvalue, decimal maxvalue, decimal step)
        {
            var args = new BrowseNumericValueArgs(caption, value, minvalue, maxvalue, step, 1, false);
            await RequestViewAction(args);
            return Tuple.Create(args.Chosen, args.Value);
        }

        /// <summary>
        /// Lets the user scan a bar or QR code; its text, or null when nothing was scanned.
        /// </summary>
        protected async Task<string> ScanBarCode()
        {
            var args = new ScanBarCodeArgs();
            await RequestViewAction(args);
            return args.IsScanned ? args.BarCodeContent : null;
        }

        /// <summary>
        /// Opens the entity a care report points at, read only.
        /// </summary>
        protected async Task NavigateToEntity(Guid entityid, ReferenceFromEnum reffrom, int bewohnerid)
        {
            if (!_entityViews.TryGetValue(reffrom, out var view))
            {
                await ShowMessageBoxAsync(Application.GetStringTranslation("DORRIVIKViewLogicBase_NoLinkedItemFound", "No linked item found."), Application.GetStringTranslation("Global_NotFound", "Not found"), MessageButton.OK);
                return;
            }
            await NavigateToAsync(view.Item1, PrepareParams(view.Item2, entityid, "BewohnerID", bewohnerid));
        }

        /// <summary>
        /// Runs the follow-up action (lookup USERACTION) of a care service: opens the screen that
        /// records its entity for the resident, or the menu screen it names.
        /// </summary>
        protected async void ExecuteUserAction(int useractionid, int? bewohnerid)
        {
            var action = Application.GetLookUpItemCache(LookUpTypeEnum.UserAction).FirstOrDefault(x => x.ID == useractionid)?.BO.ValueName.ToEnumFromStringValue<UserAction>();
            var target = action?.GetActionTarget();
            if (target == null)
            {
                await ShowMessageBoxAsync(Application.GetStringTranslation("DORRIVIKViewLogicBase_NoLinkedItemFound2", "The follow-up action is not available."), string.Empty, MessageButton.OK);
                return;
            }
            if (_entityViews.TryGetValue(target.ReferenceTyp, out var view))
                await NavigateToAsync(view.Item1, PrepareParams("BewohnerID", bewohnerid ?? 0, "CreateNew", "1"));
            else if (!string.IsNullOrEmpty(target.MenuItemName))
                await NavigateToAsync(target.MenuItemName, PrepareParams("BewohnerID", bewohnerid ?? 0));
        }

        [ViewLogicState]
        private bool _overviewOn = true;
        [ViewLogicState]
        private bool _listviewOn;

        /// <summary>
        /// Screens with two presentations show either the overview (default) or the list:
        /// switching one on switches the other off.
        /// </summary>
        public bool OverviewOn
        {
            get { return _overviewOn; }
            set
            {
                if (value == _overviewOn) return;
                _overviewOn = value;
                _listviewOn = !value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(ListviewOn));
            }
        }

        public bool ListviewOn
        {
            get { return _listviewOn; }
            set { OverviewOn = !value; }
        }

        #region Commands and feature states
        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();

            Commands.Add(new PageCommand("ExtDokumenteCommand", OnExtDokumenteCommand));
            Commands.Add(new PageCommand("AboutCommand", () => NavigateToAsync("AboutView")));
            Commands.Add(new PageCommand("LogoutCommand", () => { if (Application.LogoutCommand.Enabled) Application.LogoutCommand.Execute(null); }));
            Commands.Add(new PageCommand("LockCommand", () => { if (Application.LogoutCommand.Enabled) Application.LogoutCommand.Execute(null); }));
            Commands.Add(new PageCommand("UserProfileCommand", () => NavigateToAsync("UserProfileView")));
        }

        public PageCommand ExtDokumenteCommand => (PageCommand)Commands.FirstOrDefault(x => x.Key == "ExtDokumenteCommand");
        public PageCommand AboutCommand => (PageCommand)Commands.FirstOrDefault(x => x.Key == "AboutCommand");
        public PageCommand LogoutCommand => (PageCommand)Commands.FirstOrDefault(x => x.Key == "LogoutCommand");
        public PageCommand LockCommand => (PageCommand)Commands.FirstOrDefault(x => x.Key == "LockCommand");
        public PageCommand UserProfileCommand => (PageCommand)Commands.FirstOrDefault(x => x.Key == "UserProfileCommand");

        protected override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();

            FeatureStates.Add(new FeatureState("PBEreignisFS"));
        }

        /// <summary>The event type of the linked care report (shown unless the settings hide it).</summary>
        public FeatureState PBEreignisFS => FeatureStates.FirstOrDefault(x => x.FeatureName == "PBEreignisFS");

        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();

            ExtDokumenteCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && BewohnerID.GetValueOrDefault() != 0 && ExtDokumenteKategorie.HasValue;
            AboutCommand.Enabled = true;
            LogoutCommand.Enabled = Application?.LogoutCommand?.Enabled == true;
            LockCommand.Enabled = Application?.CurrentUser != null;
            UserProfileCommand.Enabled = Application?.CurrentUser != null;
        }

        private void OnExtDokumenteCommand()
        {
            NavigateToAsync("EXTDOC", PrepareParams("BewohnerID", BewohnerID.GetValueOrDefault(), "DokKatID", (int)ExtDokumenteKategorie.GetValueOrDefault(), "ViewID", ViewID));
        }

        #endregion

        /// <summary>
        /// Asks the view whether its input is valid (e.g. no field in error) before saving.
        /// </summary>
        public class ViewValidationRequest : ViewRequestArgs
        {
            public bool Validated { get; set; } = true;
        }
    }
}
