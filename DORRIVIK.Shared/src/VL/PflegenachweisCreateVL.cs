/*
 * Drives the screen that creates a new Pflegenachweis for one BewohnerID. Loading asks the backend
 * for a prepared record, marks it Erledigt and, depending on an account setting, attaches a
 * Pflegebericht. The user edits the record and picks a Massnahme through a catalogue browser.
 * Saving checks the times and the Massnahme, fills the planned and completion fields, writes the
 * record to the backend and hands the saved record back to the previous view through
 * CommunicationBag. The current record, the report toggle and the BewohnerID are kept as view
 * state, and OnEnableDisable recomputes which commands are available after loading, saving or
 * toggle changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.Extensions;
using DORRIVIK.Shared.Backend;

namespace DORRIVIK.Shared.VL
{
    /// <summary>
    /// Supplies a fixed sample record for design-time display. The base constructor runs first,
    /// then the design-mode flag is set, which makes the lookup list properties return null. The
    /// sample uses one timestamp for ZeitVon and ZeitBis, which the From/To check accepts.
    /// </summary>
    public class PflegenachweisCreateDemoVL : PflegenachweisCreateVL
    {
        public PflegenachweisCreateDemoVL()
            : base()
        {
            DORRIVIKApplicationSource.IsDesignMode = true;

            var pb = new PflegeberichtDefBO() { EreignisBemerkung ="Pflegenachweis PB bemerkung"};
            var bo = new PflegenachweisDefBO() {CreatedBy = 1, CreatedOn= new DateTimeOffset(2016, 1, 20, 12, 00, 03, TimeSpan.Zero), ModifiedBy =1, ModifiedOn=new DateTimeOffset(2016, 1, 20, 12, 00, 03, TimeSpan.Zero),
                IsActive = true, ZeitVon =new DateTimeOffset(2016, 1, 20, 12, 00, 03, TimeSpan.Zero),ZeitBis =new DateTimeOffset(2016, 1, 20, 12, 00, 03, TimeSpan.Zero)
            };
            
            CurrentPN = new PflegenachweisBO(bo, pb);
        }
    }

    public class PflegenachweisCreateVL : DORRIVIKViewLogicBase
    {
        #region constructor

        public PflegenachweisCreateVL()
            : base()
        {
        }
        #endregion

        #region lifecycle, loading, saving methods

        /// <summary>
        /// The same ID keys the access-right lookup in OnEnableDisable, so the Insert right for
        /// this ID decides whether saving is possible.
        /// </summary>
        protected override string ViewID
        {
            get { return "LEISTUNGSNACHWEIS2"; }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
        }

        protected override void OnLocalBOListChanged(Type t)
        {
            base.OnLocalBOListChanged(t);
        }

        protected override void OnLocalBOChanged(object BO)
        {
            base.OnLocalBOChanged(BO);
        }

        [ViewLogicState]
        private int _bewohnerid;

        protected override async Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();

            ItemGrpList.Filter = x => x.BO.IsActive;
            PflegekriteriumList.Filter = x => x.BO.IsActive;
            EreignisList.Filter = x => x.BO.IsActive;
            ReiterTypList.Filter = x => x.BO.IsActive;

            // TryParse leaves 0 when the value is not a number, so a value such as "abc" behaves
            // like the default "0" and no record is created.
            int.TryParse(Parameters["BewohnerID"], out _bewohnerid);

            if (_bewohnerid != 0)
            { 
                // The backend prepares the record for this BewohnerID. It is marked Erledigt, so a
                // save stores it as completed unless the user changes that flag.
                var result = await DORRIVIKApplicationSource.Application.CoreBackend.CreatePflegenachweis(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, _bewohnerid);
                var pn = result.Payload;
                pn.BO.Erledigt = true;

                CurrentPN = pn;

                // The report is built from BewohnerID, ZeitVon and the record's GlobalID. The cast
                // needs ZeitVon to have a value.
                if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.Pflegenachweis) == true)
                {
                    CurrentPN.Pflegebericht = CreatePB(CurrentPN.BO.BewohnerID, (DateTimeOffset)CurrentPN.BO.ZeitVon, CurrentPN.BO.GlobalID, ReferenceFromEnum.Pflegenachweis);
                }

                // PBOn mirrors whether a report is attached. Its setter creates or drops a report
                // only while AsyncLoadingInProgress is false; while that is true, only the flag
                // changes.
                if(CurrentPN.Pflegebericht != null)
                {
                    PBOn = true;
                }
                else
                {
                    PBOn = false;
                }

                // Accepting changes makes the prepared record, including the Erledigt flag and the
                // report set above, the baseline, so OnHasChanges reports false until the user
                // edits something.
                CurrentPN.AcceptChanges();
            }
            else
            {
                // Without a BewohnerID there is nothing to create. OnNavigatedTo sees the null and
                // leaves the view.
                CurrentPN = null;
            }
        }

        /// <summary>
        /// Changes count only when a record exists and the view is in edit or create-new mode; in
        /// any other case this returns false.
        /// </summary>
        protected override bool OnHasChanges()
        {
            if (CurrentPN != null)
            {
                if (IsEditMode || IsCreateNewMode)
                {
                    return CurrentPN.IsChanged;
                }
            }

            return false;
        }

        protected override void OnNavigatedTo(bool navigatedBack)
        {
            base.OnNavigatedTo(navigatedBack);

            if (CurrentPN == null)
            {
                NavigateBackAsync();
            }
        }

        protected override async System.Threading.Tasks.Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();
        }

        protected override async System.Threading.Tasks.Task<bool> OnVerifyDataAsync()
        {
            if (!await base.OnVerifyDataAsync())
            {
                return false;
            }

            // Rules are checked in order, and the first failure shows its message and stops. First
            // both times must be set, then From must not be after To (equal times such as 12:00 to
            // 12:00 pass), then a Massnahme must be chosen.
            if (CurrentPN.BO.ZeitVon == null || CurrentPN.BO.ZeitBis == null)
            {
                await ShowMessageBoxAsync(GetStringTranslation("VonBisFehler", "'Datum' and 'Bis' must be entered."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
                return false;
            }

            if (CurrentPN.BO.ZeitVon > CurrentPN.BO.ZeitBis)
            {
                await ShowMessageBoxAsync(GetStringTranslation("VonBisFehler2", "'To' must be later than 'From'."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
                return false;
            }

            if (CurrentPN.BO.MassnahmeID == null)
            {
                await ShowMessageBoxAsync(GetStringTranslation("MassnahmeFehler", "Choose 'Massnahme' please."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
                return false;
            }

            return true;
        }

        protected override async Task<bool> OnSaveDataAsync()
        {
            if (!await base.OnSaveDataAsync())
                return false;

            // The ID is reset to 0 before every write. The fields set below stay on the record if
            // the backend reports an error.
            CurrentPN.BO.ID = 0;

            // A completed record copies its actual times into the planned ones and stamps
            // completion with the current user and the current time passed through FloorToMinutes.
            // An open record moves the entered times into SollVon/SollBis and clears the actual
            // times and completion; for example, 08:00–08:30 saved as not done becomes planned
            // 08:00–08:30 with no actual times.
            if (CurrentPN.BO.Erledigt)
            {
                CurrentPN.BO.SollVon = CurrentPN.BO.ZeitVon;
                CurrentPN.BO.SollBis = CurrentPN.BO.ZeitBis;
                CurrentPN.BO.ErledigtDatum = DateTimeOffset.Now.FloorToMinutes();
                CurrentPN.BO.ErledigtID = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                CurrentPN.BO.PlanungTyp = DORRIVIKApplicationSource.Application.CurrentPlanungTyp.BO.ValueName;
            }
            else
            {
                CurrentPN.BO.SollVon = CurrentPN.BO.ZeitVon;
                CurrentPN.BO.SollBis = CurrentPN.BO.ZeitBis;
                CurrentPN.BO.ZeitVon = null;
                CurrentPN.BO.ZeitBis = null;
                CurrentPN.BO.ErledigtDatum = null;
                CurrentPN.BO.ErledigtID = null;
                CurrentPN.BO.PlanungTyp = DORRIVIKApplicationSource.Application.CurrentPlanungTyp.BO.ValueName;

            }

            // Both paths take the planned duration from PflegeDauer and clear the Rejected and
            // VerlaufError flags, and also Rejected on an attached report.
            CurrentPN.BO.SollDauer = CurrentPN.BO.PflegeDauer;
            CurrentPN.BO.Rejected = false;
            CurrentPN.BO.VerlaufError = false;

            if (CurrentPN.Pflegebericht != null)
            {
                CurrentPN.Pflegebericht.BO.Rejected = false;
            }

            var result = await DORRIVIKApplicationSource.Application.CoreBackend.WritePflegenachweis(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, CurrentPN, null, true);

            // A null result or one with an error returns false without merging, so the record
            // keeps its unsaved changes.
            if (result == null || result.HasError)
            {
                return false;
            }

            // Merging brings in the values the backend returned. AcceptChanges then makes
            // OnHasChanges report false.
            CurrentPN.Merge(result.Payload);
            CurrentPN.AcceptChanges();

            return true;
        }
        #endregion

        #region state transfer methods
        public override void OnSaveState(IDictionary<string, object> storage)
        {
            base.OnSaveState(storage);
        }

        public override void OnLoadState(IDictionary<string, object> storage)
        {
            base.OnLoadState(storage);
        }
        #endregion

        #region parameter methods
        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();

            // The default "0" means no BewohnerID, which OnLoadDataAsync treats as nothing to
            // create.
            Parameters.Add("BewohnerID", "0");
        }
        #endregion

        #region commands
        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();

            // Commands are registered by key, and the properties below find them by the same key.
            // A property returns null if its key does not match or this method has not run yet.
            Commands.Add(new PageCommand("SaveCommand", OnSaveCommand));
            Commands.Add(new PageCommand("BrowseMassnahmeCommand", OnBrowseMassnahmeCommand));
            Commands.Add(new PageCommand("ClearMassnahmeCommand", OnClearMassnahmeCommand));
        }

        public PageCommand SaveCommand
        {
            get
            {
                return (PageCommand)Commands.FirstOrDefault(x => x.Key == "SaveCommand");
            }
        }

        public PageCommand BrowseMassnahmeCommand
        {
            get
            {
                return (PageCommand)Commands.FirstOrDefault(x => x.Key == "BrowseMassnahmeCommand");
            }
        }

        public PageCommand ClearMassnahmeCommand
        {
            get
            {
                return (PageCommand)Commands.FirstOrDefault(x => x.Key == "ClearMassnahmeCommand");
            }
        }
        #endregion

        #region feature states

        protected override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();

            FeatureStates.Add(new FeatureState("PflegeberichtFS"));
        }
        public FeatureState PflegeberichtFS
        {
            get { return FeatureStates.FirstOrDefault(x => x.FeatureName == "PflegeberichtFS"); }
        }
        #endregion

        #region lookup lists
        /// <summary>
        /// Each lookup list is built once on first read and then cached. In read-only mode it uses
        /// the full ordered cache, otherwise only active items, so a later mode change does not
        /// rebuild it. In design mode it returns null.
        /// </summary>
        private CollectionView<LookUpItemBO> _ereignisList;

        public CollectionView<LookUpItemBO> EreignisList
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return null;

                if (_ereignisList == null)
                {
                    _ereignisList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).Ordered : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).ActiveItems);
                }

                return _ereignisList;

            }
        }

        private CollectionView<ReiterTypBO> _reiterTypList;
        public CollectionView<ReiterTypBO> ReiterTypList
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return null;

                if (_reiterTypList == null)
                {
                    _reiterTypList = new CollectionView<ReiterTypBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.ReiterTypCache.Ordered : DORRIVIKApplicationSource.Application.ReiterTypCache.ActiveItems);
                }

                return _reiterTypList;
            }
        }
        #endregion

        #region collection view properties

        private CollectionView<LookUpItemBO> _itemGrpList;

        public CollectionView<LookUpItemBO> ItemGrpList
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return null;

                if (_itemGrpList == null)
                {
                    _itemGrpList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.ItemGrp).Ordered : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.ItemGrp).ActiveItems);
                }

                return _itemGrpList;
            }
        }
        
        private CollectionView<LookUpItemBO> _pflegekriteriumList;

        public CollectionView<LookUpItemBO> PflegekriteriumList
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return null;

                if (_pflegekriteriumList == null)
                {
                    // Pflegekriterium uses the ATVisibleOnly variants instead, with the same
                    // read-only split.
                    _pflegekriteriumList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.PflegekriteriumCache.ATVisibleOnly : DORRIVIKApplicationSource.Application.PflegekriteriumCache.ATVisibleOnlyActive);
                }

                return _pflegekriteriumList;
            }
        }
        #endregion

        #region observableproperties       

        [ViewLogicState]
        private PflegenachweisBO _currentPN;
        public PflegenachweisBO CurrentPN
        {
            get { return _currentPN; }
            set
            {
                // Assigning the same object skips the change notification.
                if (value == CurrentPN)
                    return;

                _currentPN = value;
                OnPropertyChanged();
            }
        }

        [ViewLogicState]
        private int? _massnahmeGrpID;

        public int? MassnahmeGrpID
        {
            get { return _massnahmeGrpID; }
            set
            {
                if (value == MassnahmeGrpID)
                    return;

                _massnahmeGrpID = value;
                // Changing the group clears the chosen Massnahme, because the browser searches
                // only within MassnahmeGrpID. This needs CurrentPN to be set.
                CurrentPN.BO.MassnahmeID = null;
                OnPropertyChanged();
            }
        }

        [ViewLogicState]
        private bool _pbOn;
        public bool PBOn
        {
            get { return _pbOn; }
            set
            {
                if (value == PBOn)
                    return;
                
                // _pbOn still holds the old value here, so false means the toggle is being
                // switched on. That builds a new report from BewohnerID, ZeitVon (which must not
                // be null for the cast) and GlobalID, replacing any existing one; switching off
                // drops the report.
                if (!AsyncLoadingInProgress)
                {
                    if (!_pbOn)
                    {
                        {
                            CurrentPN.Pflegebericht = CreatePB(CurrentPN.BO.BewohnerID, (DateTimeOffset)CurrentPN.BO.ZeitVon, CurrentPN.BO.GlobalID, ReferenceFromEnum.Pflegenachweis);
                        }
                    }
                    else
                    {
                        CurrentPN.Pflegebericht = null;
                    }
                }
                    _pbOn = value;
                    OnPropertyChanged();
                // EnableDisable follows so that PflegeberichtFS tracks the new toggle state.
                EnableDisable();
            }
        }
        #endregion

        protected override void OnGoBackCommand()
        {
            // Leaving without saving clears CommunicationBag, so the previous view gets no record
            // from this one.
            CommunicationBag = null;

            base.OnGoBackCommand();
        }

        private async void OnSaveCommand()
        {
            // Nothing is handed back unless SaveDataAsync succeeds. On success the record's type
            // is registered as a known type before the record goes into CommunicationBag for the
            // previous view.
            if (!await SaveDataAsync())
                return;

            DORRIVIKApplicationSource.Application.AddToKnownTypes(typeof(PflegenachweisBO));
            CommunicationBag = CurrentPN;
            NavigateBackAsync();
        }

        private async void OnBrowseMassnahmeCommand()
        {
            var args = new BrowseSearchItemArgs();
            args.Caption = DORRIVIKApplicationSource.Application.GetStringTranslation("PflegenachweisCreateVL_BrowseMassnahme", "Remedy");
            // The browser shows one description column bound to BO.Bezeichnung, 200 wide. Rows are
            // keyed by their LeiKatBO ID, and the empty row carries "..." placeholders.
            args.Columns = new (string DisplayMember, string BindingPath, int ColumnWidth)[] { (DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Description", "Description"), "BO.Bezeichnung", 200), };
            args.KeySelector = x => (x as LeiKatBO)?.BO.ID;
            args.EmptyItemCreator = () => new LeiKatBO( new LeiKatDefBO() { Bezeichnung ="...", Kontraindikation="...", Indikation="...", Posologie ="..."});
            // The loader searches the Massnahme catalogue within the current MassnahmeGrpID for
            // the search text, capped at maxcnt. It returns null on a backend error, otherwise the
            // hits sorted by Bezeichnung.
            args.ListLoader = async (searchtext, maxcnt) =>
            {
                var result = await DORRIVIKApplicationSource.Application.CoreBackend.SearchLeiKat(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, LeistungTypEnum.Massnahme, null, MassnahmeGrpID, searchtext,true,false, maxcnt);
                if (result.HasError)
                    return null;
                return result.Payload.OrderBy(x => x.BO.Bezeichnung).Cast<object>().ToList();
            };

            await RequestViewAction(args);
            if (args.Chosen && args.SelectedItemID != null)
            {
                // The full catalogue entry is fetched again by its ID, because the search result
                // is not used as the source of the capture type. A failed fetch, like the empty
                // row, leaves the earlier choice unchanged.
                var result = await DORRIVIKApplicationSource.Application.CoreBackend.GetLeiKatByID(args.SelectedItemID.ConvertToInt().Value);
                if(result.HasError)
                {
                    return;
                }
                var selectedLeiKat = result.Payload;
                CurrentPN.BO.MassnahmeID = selectedLeiKat.ID;
                // A null LNErfassungsTyp becomes the default value of its type.
                CurrentPN.ErfassungsTyp = selectedLeiKat.LNErfassungsTyp.GetValueOrDefault();
            }

            EnableDisable();
        }

        private async void OnClearMassnahmeCommand()
        {
            // Only MassnahmeID is removed and ErfassungsTyp stays as it was. Verification fails
            // until a new Massnahme is chosen.
            CurrentPN.BO.MassnahmeID = null;

            EnableDisable();
        }

        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();

            // Going back is blocked only while saving. Saving also needs no load running, the
            // Insert right for ViewID and no emergency mode. The report feature is enabled only
            // when idle and PBOn is on. The report event field is shown unless the account setting
            // returns true, so a null setting also shows it.
            GoBackCommand.Enabled = !AsyncSavingInProgress;
            SaveCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !DORRIVIKApplicationSource.Application.EmergencyMode;
            BrowseMassnahmeCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress;
            ClearMassnahmeCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress;
            PflegeberichtFS.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && PBOn;
            PBEreignisFS.Visible = DORRIVIKApplicationSource.Application.CurrentAccountSettings.GetPBEreignisHidden(ReferenceFromEnum.Pflegenachweis) !=true;
        }
    }
}
