/*
 * Drives the page that shows, creates or edits one material entry (MatErfBO), optionally with a
 * linked Pflegebericht. OnLoadDataAsync picks the mode: create asks the backend for a new entry
 * for BewohnerID, edit loads the entry by MatErfID twice and turns one copy into a fresh record
 * while keeping the other as OriginalME, and any other mode only loads it. On save, create writes
 * CurrentME once, while edit writes OriginalME deactivated and then CurrentME under one serial
 * group ID. PBOn, CurrentKategorieID and the material browser change CurrentME, and
 * OnEnableDisable gates the commands.
 */
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.Extensions;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.WebQueue;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DORRIVIK.Shared.VL
{

    public class MatErfEditVL : DORRIVIKViewLogicBase
    {
        #region State
        /// <summary>
        /// Parsed from the MatErfID parameter in OnLoadDataAsync; it stays Guid.Empty when that
        /// parameter does not parse.
        /// </summary>
        [ViewLogicState]
        private Guid _id = Guid.Empty;
        /// <summary>
        /// Parsed from the BewohnerID parameter in create mode; 0, also the result of a failed
        /// parse, means no entry is created.
        /// </summary>
        [ViewLogicState]
        private int _bewohnerid;
        #endregion

        /// <summary>
        /// The three lists are built lazily on first access and then cached for the lifetime of
        /// this instance.
        /// </summary>
        private CollectionView<LookUpItemBO> _ereignisList;
        private CollectionView<ReiterTypBO> _reiterTypList;
        private CollectionView<LookUpItemBO> _kategorieList;
        /// <summary>
        /// Category that limits the material search in OnBrowseMaterialCommand.
        /// </summary>
        [ViewLogicState]
        private int? _currentKategorieID;

        public MatErfEditVL()
        { }

        protected override string ViewID { get { return "MATERIALERFASSUNG"; } }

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

        protected override async Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();

            // Read-only mode shows inactive lookup items as well, so an old entry that references
            // one still displays it; editable modes offer active items only.
            if (IsReadOnlyMode)
            {
                EreignisList.Filter = null;
                ReiterTypList.Filter = null;
            }
            else
            {
                EreignisList.Filter = x => x.BO.IsActive;
                ReiterTypList.Filter = x => x.BO.IsActive;
            }


            if (IsCreateNewMode)
            {
                // A missing or non-numeric BewohnerID leaves _bewohnerid at 0, CurrentME stays
                // null, and OnNavigatedTo then leaves the page.
                int.TryParse(Parameters["BewohnerID"], out _bewohnerid);

                if (_bewohnerid != 0)
                {
                    var newBO = (await DORRIVIKApplicationSource.Application.CoreBackend.CreateMatErf(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, _bewohnerid)).Payload;
                    CurrentME = newBO;

                    // PBOn only mirrors whether the backend attached a Pflegebericht; the PBOn
                    // setter creates or drops one only when AsyncLoadingInProgress is false.
                    if (CurrentME.Pflegebericht != null)
                        PBOn = true;
                    else
                        PBOn = false;
                }
            }
            else
            {
                // If the ID does not parse or the load fails, CurrentME stays null, and
                // OnNavigatedTo navigates back.
                if (Guid.TryParse(Parameters["MatErfID"], out _id))
                {
                    // LoadME returns null on a null or failed response, which skips all the setup
                    // below.
                    CurrentME = await LoadME(_id);

                    if (CurrentME != null)
                    {
                        // Editing does not change the stored row: the loaded copy gets a new
                        // GlobalID, ID -1 and fresh audit stamps so it is written as a new record,
                        // and the old row is deactivated on save.
                        if (IsEditMode)
                        {
                            CurrentME.BO.GlobalID = Guid.NewGuid();
                            CurrentME.BO.ID = -1;
                            CurrentME.BO.CreatedOn = DateTimeOffset.Now;
                            CurrentME.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                            CurrentME.BO.ModifiedOn = DateTimeOffset.Now;
                            CurrentME.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;

                            CurrentME.BO.MatErfDatum = DateTimeOffset.Now;

                            // The existing Pflegebericht is turned into a new record as well, gets
                            // the entry's timestamps and audit user, and its ReferenceGuid is
                            // pointed at the entry's new GlobalID.
                            if (CurrentME.Pflegebericht != null)
                            {
                                CurrentME.Pflegebericht.BO.GlobalID = Guid.NewGuid();
                                CurrentME.Pflegebericht.BO.ID = -1;
                                CurrentME.Pflegebericht.BO.CreatedOn = CurrentME.BO.CreatedOn;
                                CurrentME.Pflegebericht.BO.CreatedBy = CurrentME.BO.CreatedBy;
                                CurrentME.Pflegebericht.BO.ModifiedOn = CurrentME.BO.CreatedOn;
                                CurrentME.Pflegebericht.BO.ModifiedBy = CurrentME.BO.CreatedBy;
                                CurrentME.Pflegebericht.BO.EreignisDatum = CurrentME.BO.MatErfDatum;
                                CurrentME.Pflegebericht.BO.EreignisDatum2 = CurrentME.BO.MatErfDatum;
                                CurrentME.Pflegebericht.BO.ReferenceGuid = CurrentME.BO.GlobalID;
                            }
                            else if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.MaterialErfassung) == true)
                            {
                                CurrentME.Pflegebericht = CreatePB(CurrentME.BO.BewohnerID, CurrentME.BO.MatErfDatum, CurrentME.BO.GlobalID, ReferenceFromEnum.MaterialErfassung);
                            }

                            // A second, untouched load of the same ID; OnSaveDataAsync deactivates
                            // this copy and writes it back.
                            OriginalME = await LoadME(_id);
                        }

                        // Sets the category from the loaded material; the setter clears MaterialID
                        // only when AsyncLoadingInProgress is false.
                        CurrentKategorieID = this?.CurrentME?.Material.BO.LeistungsKategorieID;

                        if (CurrentME.Pflegebericht != null)
                            PBOn = true;
                        else
                            PBOn = false;
                    }

                }
            }

            // Marks the loaded state, including the edit-mode changes above, as unchanged, so
            // OnHasChanges reports only later user edits.
            CurrentME?.AcceptChanges();

        }

        /// <summary>
        /// Read-only mode never reports changes, even if CurrentME was altered.
        /// </summary>
        protected override bool OnHasChanges()
        {
            if (CurrentME != null)
            {
                if (IsEditMode || IsCreateNewMode)
                    return CurrentME.IsChanged;
            }
            return false;
        }

        protected override void OnNavigatedTo(bool navigatedBack)
        {
            base.OnNavigatedTo(navigatedBack);

            if (CurrentME == null)
                NavigateBackAsync();
        }

        protected override async Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();
        }

        /// <summary>
        /// Both a material and a quantity must be set; each missing field shows its own translated
        /// message and stops the save.
        /// </summary>
        protected override async Task<bool> OnVerifyDataAsync()
        {
            if (!await base.OnVerifyDataAsync())
                return false;

            if (CurrentME.BO.MaterialID == null)
            {
                await ShowMessageBoxAsync(GetStringTranslation("MaterialFehler", "Choose 'Material' please."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
                return false;
            }

            if (CurrentME.BO.Menge == null)
            {
                await ShowMessageBoxAsync(GetStringTranslation("MengeFehler", "Choose 'Menge' please."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
                return false;
            }

            return true;
        }

        protected override async Task<bool> OnSaveDataAsync()
        {
            if (!await base.OnSaveDataAsync())
                return false;

            // A new entry needs one write; creator and modifier are stamped with the current user
            // and time just before sending.
            if (IsCreateNewMode)
            {
                CurrentME.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                CurrentME.BO.ModifiedOn = DateTimeOffset.Now;
                CurrentME.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                CurrentME.BO.CreatedOn = DateTimeOffset.Now;

                if (CurrentME.Pflegebericht != null)
                {
                    CurrentME.Pflegebericht.BO.ModifiedBy = CurrentME.BO.ModifiedBy;
                    CurrentME.Pflegebericht.BO.ModifiedOn = CurrentME.BO.ModifiedOn;
                    CurrentME.Pflegebericht.BO.CreatedBy = CurrentME.BO.CreatedBy;
                    CurrentME.Pflegebericht.BO.CreatedOn = CurrentME.BO.CreatedOn;
                }

                var resp = await DORRIVIKApplicationSource.Application.CoreBackend.WriteMatErf(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, CurrentME);

                if (resp == null || resp.HasError)
                    return false;

                CurrentME.AcceptChanges();

            }
            else if (IsEditMode)
            {
                // The same saveid goes to every write below, including the restore write, so they
                // share one serial group ID.
                Guid? saveid = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(OriginalME.GlobalID, OriginalME.GlobalID);

                // The original stays stored but is marked inactive; CurrentME, with its new
                // GlobalID, replaces it.
                OriginalME.BO.IsActive = false;
                OriginalME.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                OriginalME.BO.ModifiedOn = DateTimeOffset.Now;

                CurrentME.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                CurrentME.BO.ModifiedOn = DateTimeOffset.Now;
                CurrentME.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                CurrentME.BO.CreatedOn = DateTimeOffset.Now;

                if (CurrentME.Pflegebericht != null)
                {
                    CurrentME.Pflegebericht.BO.ModifiedBy = CurrentME.BO.ModifiedBy;
                    CurrentME.Pflegebericht.BO.ModifiedOn = CurrentME.BO.ModifiedOn;
                    CurrentME.Pflegebericht.BO.CreatedBy = CurrentME.BO.CreatedBy;
                    CurrentME.Pflegebericht.BO.CreatedOn = CurrentME.BO.CreatedOn;
                }


                // The deactivation is written first; if it fails, nothing has been sent yet and
                // the save stops here.
                var resp = await DORRIVIKApplicationSource.Application.CoreBackend.WriteMatErf(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, OriginalME, saveid);
                if (resp == null || resp.HasError)
                {
                    await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.ResolveErrorMessage(resp?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), string.Empty, MessageButton.OK);
                    return false;
                }

                // If this write fails, the deactivation above has already been sent, so the old
                // entry is written back active and the record stays as it was.
                resp = await DORRIVIKApplicationSource.Application.CoreBackend.WriteMatErf(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, CurrentME, saveid);
                if (resp == null || resp.HasError)
                {
                    OriginalME.BO.IsActive = true;
                    await DORRIVIKApplicationSource.Application.CoreBackend.WriteMatErf(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, OriginalME, saveid);
                    await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.ResolveErrorMessage(resp?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), string.Empty, MessageButton.OK);
                    return false;
                }

                // Both entries are marked unchanged only after both writes succeeded.
                OriginalME.AcceptChanges();
                CurrentME.AcceptChanges();
            }

            return true;
        }

        /// <summary>
        /// Fetches one entry by GlobalID; yields null instead of throwing when the response is null
        /// or has an error.
        /// </summary>
        private async Task<MatErfBO> LoadME(Guid id)
        {
            var resp = await DORRIVIKApplicationSource.Application.CoreBackend.GetMatErf(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, id);

            if (resp == null || resp.HasError)
                return null;

            return resp.Payload;
        }

        #region State save and load
        public override void OnSaveState(IDictionary<string, object> storage)
        {
            base.OnSaveState(storage);
        }

        public override void OnLoadState(IDictionary<string, object> storage)
        {
            base.OnLoadState(storage);
        }
        #endregion

        /// <summary>
        /// Defaults: an empty Guid as MatErfID and "0" as BewohnerID, which make OnLoadDataAsync
        /// load nothing, so the page navigates back unless real values are passed.
        /// </summary>
        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();

            Parameters.Add("MatErfID", Guid.Empty.ToString());
            Parameters.Add("BewohnerID", "0");
            Parameters.Add("CreateNew", "0");
            Parameters.Add("EditMode", "0");
        }

        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();

            Commands.Add(new PageCommand("SaveCommand", OnSaveCommand));
            Commands.Add(new PageCommand("BrowseMaterialCommand", OnBrowseMaterialCommand));
        }

        /// <summary>
        /// Finds the command by key in Commands; null if it was not registered in
        /// OnInitializeCommands.
        /// </summary>
        public PageCommand SaveCommand { get { return (PageCommand)Commands.FirstOrDefault(x => x.Key == "SaveCommand"); } }
        public PageCommand BrowseMaterialCommand { get { return (PageCommand)Commands.FirstOrDefault(x => x.Key == "BrowseMaterialCommand"); } }

        protected override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();

            FeatureStates.Add(new FeatureState("PflegeberichtFS"));
        }

        public FeatureState PflegeberichtFS { get { return FeatureStates.FirstOrDefault(x => x.FeatureName == "PflegeberichtFS"); } }


        /// <summary>
        /// The source list is chosen by IsReadOnlyMode at first access and is not rebuilt if the
        /// mode changes later; in design mode no list is returned.
        /// </summary>
        public CollectionView<LookUpItemBO> EreignisList
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return null;

                if (_ereignisList == null)
                    _ereignisList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).Ordered : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).ActiveItems);
                return _ereignisList;
            }
        }

        public CollectionView<ReiterTypBO> ReiterTypList
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return null;

                if (_reiterTypList == null)
                    _reiterTypList = new CollectionView<ReiterTypBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.ReiterTypCache.Ordered : DORRIVIKApplicationSource.Application.ReiterTypCache.ActiveItems);
                return _reiterTypList;
            }
        }
        public CollectionView<LookUpItemBO> KategorieList
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode)
                    return null;

                if (_kategorieList == null)
                    _kategorieList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.LeistungsKategorie).Ordered : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.LeistungsKategorie).ActiveItems);
                return _kategorieList;
            }
        }

        /// <summary>
        /// Changing the category clears the chosen material, since it may not belong to the new
        /// category; during async loading the material is kept.
        /// </summary>
        public int? CurrentKategorieID
        {
            get { return _currentKategorieID; }
            set
            {
                if (value == _currentKategorieID)
                    return;

                _currentKategorieID = value;
                OnPropertyChanged(nameof(CurrentKategorieID));
                if (!AsyncLoadingInProgress)
                    CurrentME.BO.MaterialID = null;
            }
        }

        [ViewLogicState]
        private MatErfBO _currentME;
        public MatErfBO CurrentME
        {
            get { return _currentME; }
            set
            {
                // Assigning the same reference again raises no PropertyChanged.
                if (value == _currentME)
                    return;

                _currentME = value;
                OnPropertyChanged(nameof(CurrentME));
            }
        }
        [ViewLogicState]
        private MatErfBO _originalME;
        /// <summary>
        /// Set only in edit mode and used only by the edit branch of OnSaveDataAsync.
        /// </summary>
        public MatErfBO OriginalME
        {
            get { return _originalME; }
            set
            {
                if (value == _originalME)
                    return;

                _originalME = value;
                OnPropertyChanged(nameof(OriginalME));
            }
        }

        [ViewLogicState]
        private bool _pbOn;

        /// <summary>
        /// Toggling while not loading adds or removes CurrentME.Pflegebericht; the branch tests the
        /// old value _pbOn, so off to on creates and on to off removes. EnableDisable runs
        /// afterwards to update PflegeberichtFS.
        /// </summary>
        public bool PBOn
        {
            get { return _pbOn; }
            set
            {
                if (value == _pbOn)
                    return;

                if (!AsyncLoadingInProgress)
                {
                    // Create a Pflegebericht
                    if (!_pbOn)
                    {
                        CurrentME.Pflegebericht = CreatePB(CurrentME.BO.BewohnerID, CurrentME.BO.MatErfDatum, CurrentME.BO.GlobalID, ReferenceFromEnum.MaterialErfassung);
                    }

                    // Remove the existing Pflegebericht
                    else
                    {
                        CurrentME.Pflegebericht = null;
                    }
                }

                _pbOn = value;
                OnPropertyChanged(nameof(PBOn));

                EnableDisable();
            }
        }


        /// <summary>
        /// Navigates back only when SaveDataAsync reports success; on failure the page stays open
        /// with its data.
        /// </summary>
        private async void OnSaveCommand()
        {
            if (!await SaveDataAsync())
                return;

            NavigateBackAsync();
        }

        /// <summary>
        /// Opens a search picker for materials; the chosen ID is written to CurrentME.BO.MaterialID
        /// only when the user confirms a choice.
        /// </summary>
        private async void OnBrowseMaterialCommand()
        {

            var args = new BrowseSearchItemArgs();
            args.Caption = DORRIVIKApplicationSource.Application.GetStringTranslation("MaterialEditVL_BrowseMaterial", "Material");
            // One column, 200 wide, bound to the path "BO.Bezeichnung" of each LeiKatBO.
            args.Columns = new (string, string, int)[] { (DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Description", "Description"), $"{nameof(LeiKatBO.BO)}.{nameof(LeiKatDefBO.Bezeichnung)}", 200) };
            // Items that are not LeiKatBO map to a null key.
            args.KeySelector = (x) => (x is LeiKatBO) ? (int?)(x as LeiKatBO).BO.ID : null;
            // Placeholder item whose text fields all show "...".
            args.EmptyItemCreator = () =>
            {
                return new LeiKatBO(new LeiKatDefBO { Bezeichnung = "...", Kontraindikation = "...", Indikation = "...", Posologie = "..." });
            };

            // Searches material services limited to CurrentKategorieID, which may be null, and
            // returns them sorted by Bezeichnung; an error response yields null.
            args.ListLoader = async (string searchtext, int? maxcnt) =>
                {
                    var resp = await DORRIVIKApplicationSource.Application.CoreBackend.SearchLeiKat(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, LeistungTypEnum.Material, CurrentKategorieID, null, searchtext, true, false, maxcnt);

                    if (resp.HasError)
                        return null;

                    return resp.Payload.OrderBy(x => x.BO.Bezeichnung).Cast<object>().ToList();
                };

            await RequestViewAction(args);

            if (args.Chosen)
            {
                CurrentME.BO.MaterialID = args.SelectedItemID.ConvertToInt();
            }

            // Runs even when no item was chosen, so command states are refreshed after the picker
            // closes.
            EnableDisable();
        }

        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();

            GoBackCommand.Enabled = !AsyncSavingInProgress;
            // Saving needs an editable mode, no load or save running, insert right on this view
            // and no emergency mode; BrowseMaterialCommand below uses the same conditions.
            SaveCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !DORRIVIKApplicationSource.Application.EmergencyMode;
            // The Pflegebericht fields are enabled only while PBOn is true and the page is
            // editable and idle.
            PflegeberichtFS.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && PBOn;

            // Hidden only when the account setting returns exactly true; false or any other value
            // keeps the field visible.
            PBEreignisFS.Visible = !(DORRIVIKApplicationSource.Application.CurrentAccountSettings.GetPBEreignisHidden(ReferenceFromEnum.MaterialErfassung) == true);

            BrowseMaterialCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !DORRIVIKApplicationSource.Application.EmergencyMode;
        }
    }
}
