/*
 * View logic for a single FreiheitMassnahme record, reached either in create-new mode (with a
 * BewohnerID parameter) or for an existing record (with a FreiheitMassnahmeID parameter).
 * OnLoadDataAsync sets the lookup-list filters for the current mode, then either asks CoreBackend
 * to create a new record or loads the existing one. It also derives PBOn from whether a
 * Pflegebericht is attached. Before saving, OnVerifyDataAsync checks the From/To/review dates.
 * OnSaveDataAsync then stamps the user and time, writes through CoreBackend and calls
 * AcceptChanges, so OnHasChanges reports only edits made after the last load or save. PBOn
 * attaches or removes the Pflegebericht, and OnEnableDisable gates the save command and the
 * Pflegebericht feature.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Shared.VL
{
    public class FreiheitMassnahmeEditVL:DORRIVIKViewLogicBase
    {
        /// <summary>
        /// Filled by Guid.TryParse from the FreiheitMassnahmeID parameter in OnLoadDataAsync,
        /// outside create-new mode.
        /// </summary>
        [ViewLogicState]
        private Guid _fmid = Guid.Empty;

        /// <summary>
        /// Filled only in create-new mode; a value of 0 means no record is requested from the
        /// backend.
        /// </summary>
        [ViewLogicState]
        private int _bewohnerid = 0;

        /// <summary>
        /// The lookup views are created lazily by their getters. Whether each one wraps all ordered
        /// items or only active ones is fixed by IsReadOnlyMode at first access.
        /// </summary>
        private CollectionView<LookUpItemBO> _ereignisList;
        private CollectionView<ReiterTypBO> _reiterTypList;
        private CollectionView<LookUpItemBO> _emGrundList;
        private CollectionView<LookUpItemBO> _emArtList;
        private CollectionView<LookUpItemBO> _emEinwillList;
        private CollectionView<LookUpItemBO> _emEinwillOrtList;
        private CollectionView<LookUpItemBO> _emUnterschriftList;

        /// <summary>
        /// This is null until loading succeeds; OnNavigatedTo leaves the view when it is still
        /// null.
        /// </summary>
        [ViewLogicState]
        private FreiheitMassnahmeBO _currentFM;

        /// <summary>
        /// Mirrors whether CurrentFM has a Pflegebericht and is bound through the PBOn property.
        /// </summary>
        [ViewLogicState]
        private bool _pbOn;

        public FreiheitMassnahmeEditVL()
        {


        }

        /// <summary>
        /// The same key is passed to GetAccessRight when deciding whether saving is allowed.
        /// </summary>
        protected override string ViewID
        {
            get { return "FREIHEITMASS"; }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

        }

        protected override void OnLocalBOListChanged(System.Type t)
        {
            base.OnLocalBOListChanged(t);

        }

        protected override void OnLocalBOChanged(object BO)
        {
            base.OnLocalBOChanged(BO);
        }


        protected override async Task OnLoadDataAsync()
        {
            // The base load runs first; this class's own work follows in a fixed order: filters,
            // then fetching the record, then resetting change tracking.
            await base.OnLoadDataAsync();

            // Read-only mode removes the filter so that inactive entries already referenced by a
            // record can still be shown. Editable modes offer only items whose BO.IsActive is
            // true.
            if (IsReadOnlyMode)
            {
                EmGrundList.Filter = null;
                EmArtList.Filter = null;
                EmEinwillList.Filter = null;
                EmEinwillOrtList.Filter = null;
                EmUnterschriftList.Filter = null;
                EreignisList.Filter = null;
                ReiterTypList.Filter = null;
            }
            else
            {
                EmGrundList.Filter = (x) => x.BO.IsActive == true;
                EmArtList.Filter = (x) => x.BO.IsActive == true;
                EmEinwillList.Filter = (x) => x.BO.IsActive == true;
                EmEinwillOrtList.Filter = (x) => x.BO.IsActive == true;
                EmUnterschriftList.Filter = (x) => x.BO.IsActive == true;
                EreignisList.Filter = (x) => x.BO.IsActive == true;
                ReiterTypList.Filter = (x) => x.BO.IsActive == true;
            }

            if (IsCreateNewMode)
            {
                // If parsing fails, the out value becomes 0, which matches the default "0"
                // parameter, so the backend create call is skipped.
                int.TryParse(Parameters["BewohnerID"], out _bewohnerid);
                if (_bewohnerid != 0)
                {
                    // The new record comes from the backend rather than being built locally. The
                    // payload is used without checking response for an error.
                    var response = await DORRIVIKApplicationSource.Application.CoreBackend.CreateFreiheitMassnahme(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, _bewohnerid);
                    CurrentFM = response.Payload;
                    // Going through the property runs its setter. That setter only creates or
                    // drops a Pflegebericht when AsyncLoadingInProgress is false; otherwise it
                    // just records the flag.
                    PBOn = CurrentFM.Pflegebericht != null;
                }
            }
            else
            {
                // The default parameter is Guid.Empty.ToString(), which parses successfully, so
                // LoadFM is also called with Guid.Empty when no ID was supplied.
                if (
                    Guid.TryParse(Parameters["FreiheitMassnahmeID"], out _fmid))
                {
                    // LoadFM returns null on a null or failed response, and the check below then
                    // leaves PBOn untouched.
                    CurrentFM = await LoadFM(_fmid);
                    if (CurrentFM != null)
                    {
                        if (CurrentFM.Pflegebericht != null)
                        {
                            PBOn = true;
                        }
                        else
                        {
                            PBOn = false;
                        }
                    }
                }
            }

            // Marks the freshly loaded or created state as unchanged, so that OnHasChanges does
            // not count values set during loading.
            CurrentFM?.AcceptChanges();


        }

        /// <summary>
        /// Reports pending edits only in edit or create-new mode; with no record or in read-only
        /// mode it returns false.
        /// </summary>
        protected override bool OnHasChanges()
        {

            if (CurrentFM != null)
            {
                if (IsEditMode || IsCreateNewMode)
                {
                    return CurrentFM.IsChanged;
                }
            }

            return false;

        }

        protected override void OnNavigatedTo(bool navigatedBack)
        {
            base.OnNavigatedTo(navigatedBack);

            // A null record here means the backend did not return one or no valid ID was given, so
            // the view navigates back; the call is not awaited.
            if (CurrentFM == null)
            {
                NavigateBackAsync();
            }


        }

        protected override async Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();
        }

        /// <summary>
        /// Rules are checked in order, and the first one that fails shows its message and stops
        /// with false.
        /// </summary>
        protected override async Task<bool> OnVerifyDataAsync()
        {
            if (!(await base.OnVerifyDataAsync()))
            {
                return false;
            }

            // Fills an empty Bis with Von so that the later Bis.Value accesses have a value.
            if (CurrentFM.BO.Bis == null)
            {
                CurrentFM.BO.Bis = CurrentFM.BO.Von;
            }

            if (CurrentFM.BO.Von >= CurrentFM.Bis)
            {
                await ShowMessageBoxAsync(GetStringTranslation("VonBisFehler", "'From' must be sooner than 'To'."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"));
                return false;
            }

            // The limit falls back to 4 months when the account setting is null. For example, with
            // Von on 20 Jan at 12:00, Bis may be at most 20 May at 12:00.
            int maxmonate = (DORRIVIKApplicationSource.Application.CurrentAccountSettings.EM_BisMonthsMax ?? 4);
            if (CurrentFM.Bis.Value > CurrentFM.Von.AddMonths(maxmonate))
            {
                await ShowMessageBoxAsync(string.Format(GetStringTranslation("VonBis2Fehler", "'To' can be maximally {0} months later than 'From'."), maxmonate), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"));
                return false;
            }


            if (CurrentFM.BO.UberprufungDatum == null)
            {
                await ShowMessageBoxAsync(GetStringTranslation("UberprufungFehler", "'Uberprufungdatum' must be entered."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"));
                return false;
            }

            // The comparison is against the current time at save, so a review date earlier than
            // now is rejected.
            if (CurrentFM.BO.UberprufungDatum.Value < DateTimeOffset.Now)
            {
                await ShowMessageBoxAsync(GetStringTranslation("Uberprufung2Fehler", "'Uberprufungdatum' must be in the future."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"));
                return false;
            }

            // Both ends are inclusive: a review date equal to Von or to Bis passes.
            if (CurrentFM.BO.UberprufungDatum.Value < CurrentFM.BO.Von ||
                CurrentFM.BO.UberprufungDatum.Value > CurrentFM.BO.Bis.Value)
            {
                await ShowMessageBoxAsync(GetStringTranslation("Uberprufung3Fehler", "'Uberprufungdatum' must be between 'From' and 'To'."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"));
                return false;
            }

            return true;
        }

        protected override async Task<bool> OnSaveDataAsync()
        {

            // The base save runs first, and if it fails nothing is stamped or sent.
            if (!(await base.OnSaveDataAsync()))
            {
                return false;
            }


            CurrentFM.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
            CurrentFM.BO.ModifiedOn = DateTimeOffset.Now;
            // The creation fields are overwritten on every save with the same user and time as the
            // modification fields.
            CurrentFM.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
            CurrentFM.BO.CreatedOn = DateTimeOffset.Now;

            // The attached care report gets the same four stamps as its parent, so both carry
            // identical values.
            if (CurrentFM.Pflegebericht != null)
            {
                CurrentFM.Pflegebericht.BO.ModifiedBy = CurrentFM.BO.ModifiedBy;
                CurrentFM.Pflegebericht.BO.ModifiedOn = CurrentFM.BO.ModifiedOn;
                CurrentFM.Pflegebericht.BO.CreatedBy = CurrentFM.BO.CreatedBy;
                CurrentFM.Pflegebericht.BO.CreatedOn = CurrentFM.BO.CreatedOn;
            }

            //update server
            var response = await DORRIVIKApplicationSource.Application.CoreBackend.WriteFreiheitMassnahme(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, CurrentFM);

            // On failure AcceptChanges is not called, so OnHasChanges keeps reporting the unsaved
            // edits.
            if (response == null || response.HasError) return false;

            CurrentFM.AcceptChanges();
            return true;
        }

        /// <summary>
        /// Returns the backend payload, or null when the response is missing or has an error.
        /// </summary>
        private async Task<FreiheitMassnahmeBO> LoadFM(Guid id)
        {
            var response = await DORRIVIKApplicationSource.Application.CoreBackend.GetFreiheitMassnahme(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, id);

            if (response == null || response.HasError) return null;

            return response.Payload;

        }

        public override void OnSaveState(IDictionary<string, object> storage)
        {
            base.OnSaveState(storage);
        }

        public override void OnLoadState(IDictionary<string, object> storage)
        {
            base.OnLoadState(storage);
        }

        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();

            // These defaults make the parameter lookups in OnLoadDataAsync find a key even when
            // the caller supplies none; CreateNew is not read in this class.
            Parameters.Add("FreiheitMassnahmeID", Guid.Empty.ToString());
            Parameters.Add("BewohnerID", "0");
            Parameters.Add("CreateNew", "0");
        }

        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();

            // The command is stored under its key, and the SaveCommand property finds it again by
            // that key.
            Commands.Add(new PageCommand("SaveCommand", OnSaveCommand));

        }

        public PageCommand SaveCommand
        {
            get
            {
                // This is null if OnInitializeCommands has not registered the command yet.
                return (PageCommand)Commands.FirstOrDefault(x => x.Key == "SaveCommand");
            }
        }

        protected override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();

            // The feature is looked up by this name through PflegeberichtFS, and its Enabled state
            // is set in OnEnableDisable.
            FeatureStates.Add(new FeatureState("PflegeberichtFS"));
        }

        public FeatureState PflegeberichtFS
        {
            get
            {
                return FeatureStates.FirstOrDefault(x => x.FeatureName == "PflegeberichtFS");
            }
        }

        public CollectionView<LookUpItemBO> EreignisList
        {
            get
            {
                if (_ereignisList == null)
                {
                    _ereignisList = new CollectionView<LookUpItemBO>
                        (IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).Ordered :  DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).ActiveItems);
                }
                return _ereignisList;
            }

        }

        public CollectionView<ReiterTypBO> ReiterTypList
        {
            get
            {
                if (_reiterTypList == null)
                {
                    _reiterTypList = new CollectionView<ReiterTypBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.ReiterTypCache.Ordered : DORRIVIKApplicationSource.Application.ReiterTypCache.ActiveItems);
                }
                return _reiterTypList;
            }

        }

        public CollectionView<LookUpItemBO> EmGrundList
        {
            get
            {
                if (_emGrundList == null)
                {
                    _emGrundList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.EmGrund).Ordered : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.EmGrund).ActiveItems);
                }
                return _emGrundList;
            }

        }

        public CollectionView<LookUpItemBO> EmArtList
        {
            get
            {
                if (_emArtList == null)
                {
                    _emArtList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.EmArt).Ordered : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.EmArt).ActiveItems);
                }
                return _emArtList;
            }

        }

        public CollectionView<LookUpItemBO> EmEinwillList
        {
            get
            {
                if (_emEinwillList == null)
                {
                    _emEinwillList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.EmEinwill).Ordered : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.EmEinwill).ActiveItems);
                }
                return _emEinwillList;
            }

        }

        public CollectionView<LookUpItemBO> EmEinwillOrtList
        {
            get
            {
                if (_emEinwillOrtList == null)
                {
                    _emEinwillOrtList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.EmEinwillOrt).Ordered : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.EmEinwillOrt).ActiveItems);
                }
                return _emEinwillOrtList;
            }

        }

        public CollectionView<LookUpItemBO> EmUnterschriftList
        {
            get
            {
                if (_emUnterschriftList == null)
                {
                    _emUnterschriftList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.EmUnterschrift).Ordered : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.EmUnterschrift).ActiveItems);
                }
                return _emUnterschriftList;
            }

        }

        public FreiheitMassnahmeBO CurrentFM
        {
            get
            {
                // Set only from OnLoadDataAsync; the setter raises a change notification only when
                // the reference actually changes.
                return _currentFM;
            }
            set
            {
                if (value == CurrentFM) return;

                _currentFM = value;
                OnPropertyChanged("CurrentFM");
            }
        }

        public bool PBOn
        {
            get
            {
                return _pbOn;
            }

            set
            {
                // Re-assigning the current value does nothing, so the Pflegebericht is not
                // recreated.
                if (value == PBOn) return;


                // While loading, only the flag is stored, so that reflecting a loaded record's
                // state does not create or drop a Pflegebericht.
                if (!AsyncLoadingInProgress)
                {
                    if (value == true && _pbOn == false)
                    {
                        // The new report is tied to the record's resident, its Von time and its
                        // GlobalID, with FreiheitMassnahme as the reference type.
                        CurrentFM.Pflegebericht = CreatePB(CurrentFM.BO.BewohnerID, CurrentFM.BO.Von, CurrentFM.BO.GlobalID, ReferenceFromEnum.FreiheitMassnahme);
                    }
                    else if (value == false && _pbOn == true)
                    {
                        CurrentFM.Pflegebericht = null;
                    }
                }

                _pbOn = value;
                OnPropertyChanged(nameof(PBOn));
                // Re-evaluates command and feature states, because PflegeberichtFS depends on
                // PBOn.
                EnableDisable();

            }
        }

        /// <summary>
        /// Navigates back only when SaveDataAsync returns true; on a validation or backend failure
        /// the user stays on the page.
        /// </summary>
        private async void OnSaveCommand()
        {
            if (!await SaveDataAsync())
            {
                return;
            }

            NavigateBackAsync();
        }

        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();

            // Going back is blocked while a save is in progress.
            GoBackCommand.Enabled = !AsyncSavingInProgress;

            // Saving requires create-new mode, no loading or saving in progress, the insert right
            // for this ViewID, and emergency mode being off.
            SaveCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && IsCreateNewMode && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !DORRIVIKApplicationSource.Application.EmergencyMode;

            // The Pflegebericht section is editable only in create-new mode with PBOn set and no
            // load or save in progress.
            PflegeberichtFS.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && IsCreateNewMode && PBOn;

            // The Ereignis part is shown unless the account setting for FreiheitMassnahme hides
            // it; a null setting counts as visible.
            PBEreignisFS.Visible = !(DORRIVIKApplicationSource.Application.CurrentAccountSettings.GetPBEreignisHidden(ReferenceFromEnum.FreiheitMassnahme) ?? false);

        }
    }
}
