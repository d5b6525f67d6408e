/*
 * Runs the edit page for one AnfallsLeidenBO record of one resident, chosen by the AnfallsLeidenID
 * and BewohnerID page parameters. OnLoadDataAsync fills the lookup lists and the BezugsPerson
 * list, then either asks the backend to create a new record or loads an existing one. In edit mode
 * the loaded record is turned into a fresh copy with new identity, and a second, untouched
 * instance is loaded as OriginalANFALL. Saving in edit mode first writes the original as inactive
 * and then writes the copy, both under one serial group ID. PBOn attaches or drops the linked
 * Pflegebericht, and OnEnableDisable gates the commands by mode, access right and emergency mode.
 */
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.Extensions;
using DORRIVIK.Shared.Backend;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace DORRIVIK.Shared.VL
{
    public class AnfallsLeidenEditVL : DORRIVIKViewLogicBase
    {
        #region member variables
        /// <summary>
        /// Filled from the BewohnerID parameter in OnLoadDataAsync; stays 0 when parsing fails, and
        /// 0 stops a record from being created in create mode.
        /// </summary>
        [ViewLogicState]
        int _bewohnerid = 0;
        /// <summary>
        /// The three lookup views are built lazily by their properties and never rebuilt, so the
        /// source picked on first access (active items or all ordered items) holds for the life of
        /// this instance.
        /// </summary>
        CollectionView<LookUpItemBO> _ereignisList = null;
        CollectionView<ReiterTypBO> _reiterTypList = null;
        CollectionView<LookUpItemBO> _anfallsArtList = null;
        [ViewLogicState]
        Guid _id = Guid.Empty;
        [ViewLogicState]
        AnfallsLeidenBO _currentANFALL = null;
        [ViewLogicState]
        AnfallsLeidenBO _originalANFALL = null;
        [ViewLogicState]
        bool _pbOn = false;
        [ViewLogicState]
        public ObservableCollection<BezugsPersonBO> _bezugsPersonList = new ObservableCollection<BezugsPersonBO>();

        #endregion member variables
        #region constructors, initializers

        public AnfallsLeidenEditVL()
        {
        }

        /// <summary>
        /// Also used as the key for the user's access rights in OnEnableDisable.
        /// </summary>
        protected override string ViewID
        {
            get { return "ANFALLSLEIDEN"; }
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

        /// <summary>
        /// Order matters: filters are set first, then parameters are parsed, reference persons
        /// loaded, and only then the record is created or loaded and its change tracking reset.
        /// </summary>
        protected override async Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();
            // Reading these properties here also creates the lazy views. Read-only mode removes
            // the filters so every item of the source is listed; the editing modes keep only
            // entries whose BO is active selectable.
            if (IsReadOnlyMode) {
                AnfallsArtList.Filter = null;
                EreignisList.Filter = null;
                ReiterTypList.Filter = null;
            }
            else {
                AnfallsArtList.Filter = (LookUpItemBO x) => { return x.BO.IsActive; };
                EreignisList.Filter = (LookUpItemBO x) => { return x.BO.IsActive; };
                ReiterTypList.Filter = (ReiterTypBO x) => { return x.BO.IsActive; };
            }
            // get BewohnerID
            int.TryParse(Parameters["BewohnerID"], out _bewohnerid);
            // bezugspersonen
            BezugsPersonList.Clear();
            // Returns null when the backend call fails; the list then simply stays empty.
            var bplist = await LoadBezugsPersonList(_bewohnerid);
            if (bplist != null) {
                foreach (var bp in bplist) {
                    BezugsPersonList.Add(bp);
                }
            }
            // With BewohnerID 0 no record is created, CurrentANFALL stays null and OnNavigatedTo
            // leaves the page. PBOn is taken from whether the backend already attached a
            // Pflegebericht; if AsyncLoadingInProgress is true here, the setter records the flag
            // without creating or dropping a report.
            if (IsCreateNewMode == true) {
                if (_bewohnerid != 0) {
                    var res = await DORRIVIKApplicationSource.Application.CoreBackend.CreateAnfallsLeiden(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, _bewohnerid);
                    CurrentANFALL = res.Payload;
                    PBOn = CurrentANFALL.Pflegebericht != null;
                }

            }
            else if (Guid.TryParse(Parameters["AnfallsLeidenID"], out _id) == true) {
                CurrentANFALL = await LoadANFALL(_id);
                if (CurrentANFALL != null) {
                    // handle normal edit mode
                    if (IsEditMode == true) {
                        // reset ID, GlobalID to create a new PB
                        CurrentANFALL.BO.GlobalID = Guid.NewGuid();
                        // ID -1 together with the new GlobalID makes the loaded record save as a
                        // new row, while the stored one is later deactivated by OnSaveDataAsync.
                        CurrentANFALL.BO.ID = -1;
                        CurrentANFALL.BO.CreatedOn = DateTimeOffset.Now;
                        CurrentANFALL.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                        CurrentANFALL.BO.ModifiedOn = DateTimeOffset.Now;
                        CurrentANFALL.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                        CurrentANFALL.BO.AnfallsDatum = DateTimeOffset.Now;
                        if (CurrentANFALL.Pflegebericht != null) {
                            // The attached Pflegebericht gets the same treatment: new identity,
                            // audit values copied from the record, both event dates set to the new
                            // AnfallsDatum.
                            CurrentANFALL.Pflegebericht.BO.GlobalID = Guid.NewGuid();
                            CurrentANFALL.Pflegebericht.BO.ID = -1;
                            CurrentANFALL.Pflegebericht.BO.CreatedOn = CurrentANFALL.BO.CreatedOn;
                            CurrentANFALL.Pflegebericht.BO.CreatedBy = CurrentANFALL.BO.CreatedBy;
                            CurrentANFALL.Pflegebericht.BO.ModifiedOn = CurrentANFALL.BO.CreatedOn;
                            CurrentANFALL.Pflegebericht.BO.ModifiedBy = CurrentANFALL.BO.CreatedBy;
                            CurrentANFALL.Pflegebericht.BO.EreignisDatum = CurrentANFALL.BO.AnfallsDatum;
                            CurrentANFALL.Pflegebericht.BO.EreignisDatum2 = CurrentANFALL.BO.AnfallsDatum;
                            // set PB reference to this BO
                            CurrentANFALL.Pflegebericht.BO.ReferenceGuid = CurrentANFALL.BO.GlobalID;
                        }
                        else if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.GetPBEintrag(ReferenceFromEnum.AnfallsLeiden) == true) {
                            // create a new one
                            CurrentANFALL.Pflegebericht = CreatePB(CurrentANFALL.BO.BewohnerID, CurrentANFALL.BO.AnfallsDatum, CurrentANFALL.BO.GlobalID, ReferenceFromEnum.AnfallsLeiden);
                        };
                        // load for compare the loaded instance because neither memberwise clone nor "as" cast for copying both instances creates unique instances
                        // all are referenced in OriginalANFALL
                        OriginalANFALL = await LoadANFALL(_id);
                    };
                    // Runs for every loaded record, also outside edit mode, so the switch reflects
                    // whether a report is attached.
                    if (CurrentANFALL.Pflegebericht != null) {
                        PBOn = true;
                    }
                    else { PBOn = false; };
                    // Resetting change tracking after all the copy edits above means OnHasChanges
                    // reports only edits the user makes afterwards.
                    CurrentANFALL.AcceptChanges();
                };
            };
        }

        /// <summary>
        /// Read-only mode never reports changes; create and edit mode defer to the record's own
        /// IsChanged flag.
        /// </summary>
        protected override bool OnHasChanges()
        {
            if (CurrentANFALL != null) {
                if (IsEditMode == true || IsCreateNewMode == true) return CurrentANFALL.IsChanged;
            };
            return false;
        }

        protected override void OnNavigatedTo(bool navigatedBack)
        {
            base.OnNavigatedTo(navigatedBack);
            // Any failed load (bad parameter, BewohnerID 0, backend error) leaves CurrentANFALL
            // null, and the page leaves itself at once; the navigation is started without being
            // awaited.
            if (CurrentANFALL == null) NavigateBackAsync();
        }

        protected override async Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();
        }

        protected override async Task<bool> OnVerifyDataAsync()
        {
            if (await base.OnVerifyDataAsync() == false) {
                return false;
            }
            // An Anfallsart is required in every mode.
            if (!CurrentANFALL.BO.AnfallsArtID.HasValue) {
                await ShowMessageBoxAsync(GetStringTranslation("AnfallsartFehler", "Choose 'Anfallsart' please."), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
                return false;
            }
            // Skipped in edit mode. Fails when the record's EreignisDatum is later than
            // BO.AnfallsDatum, e.g. EreignisDatum 10:05 against AnfallsDatum 10:00 shows the
            // message and returns false.
            if (IsEditMode == false && CurrentANFALL.EreignisDatum > CurrentANFALL.BO.AnfallsDatum) {
                await ShowMessageBoxAsync(GetStringTranslation("DatumFehler", "Datum darf nicht in Zukunft liegen!"), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
                return false;
            }
            return true;
        }

        protected override async Task<bool> OnSaveDataAsync()
        {
            if (await base.OnSaveDataAsync() == false) {
                return false;
            }
            // Create mode stamps the current user and time on the record and copies the same
            // values to the Pflegebericht, then sends one write.
            if (IsCreateNewMode) {
                CurrentANFALL.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                CurrentANFALL.BO.ModifiedOn = DateTimeOffset.Now;
                CurrentANFALL.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                CurrentANFALL.BO.CreatedOn = DateTimeOffset.Now;
                if (CurrentANFALL.Pflegebericht != null) {
                    CurrentANFALL.Pflegebericht.BO.ModifiedBy = CurrentANFALL.BO.ModifiedBy;
                    CurrentANFALL.Pflegebericht.BO.ModifiedOn = CurrentANFALL.BO.ModifiedOn;
                    CurrentANFALL.Pflegebericht.BO.CreatedBy = CurrentANFALL.BO.CreatedBy;
                    CurrentANFALL.Pflegebericht.BO.CreatedOn = CurrentANFALL.BO.CreatedOn;
                };
                ServiceResponse<AnfallsLeidenBO> response = await DORRIVIKApplicationSource.Application.CoreBackend.WriteAnfallsLeiden(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, CurrentANFALL);
                // A null response and an error response are both treated as failure.
                if (response == null || response.HasError) {
                    return false;
                };
                CurrentANFALL.AcceptChanges();
                return true;
            }
            else if (IsEditMode) {
                // set old BO to inactive and new id
                OriginalANFALL.BO.IsActive = false;
                OriginalANFALL.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                OriginalANFALL.BO.ModifiedOn = DateTimeOffset.Now;
                CurrentANFALL.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                CurrentANFALL.BO.ModifiedOn = DateTimeOffset.Now;
                CurrentANFALL.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                CurrentANFALL.BO.CreatedOn = DateTimeOffset.Now;
                if (CurrentANFALL.Pflegebericht != null) {
                    CurrentANFALL.Pflegebericht.BO.ModifiedBy = CurrentANFALL.BO.ModifiedBy;
                    CurrentANFALL.Pflegebericht.BO.ModifiedOn = CurrentANFALL.BO.ModifiedOn;
                    CurrentANFALL.Pflegebericht.BO.CreatedBy = CurrentANFALL.BO.CreatedBy;
                    CurrentANFALL.Pflegebericht.BO.CreatedOn = CurrentANFALL.BO.CreatedOn;
                }
                // try now to cancel existing but not synchronized write (WebMessage) and use this GlobalID for writing the new bo instead of CurrentR.GlobalID
                var saveid = WebQueue.WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(OriginalANFALL.GlobalID, OriginalANFALL.GlobalID);
                // The original goes first; if this write fails, nothing else is sent and the page
                // stays open.
                var response = await DORRIVIKApplicationSource.Application.CoreBackend.WriteAnfallsLeiden(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, OriginalANFALL, saveid);
                if (response == null || response.HasError) {
                    await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.ResolveErrorMessage(response?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), string.Empty, MessageButton.OK);
                    return false;
                };
                // If this second write fails, the deactivated original has already been sent.
                response = await DORRIVIKApplicationSource.Application.CoreBackend.WriteAnfallsLeiden(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, CurrentANFALL, saveid);
                if (response == null || response.HasError) {
                    await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.ResolveErrorMessage(response?.ErrorCode ?? ServiceErrorCodeEnum.GeneralError), string.Empty, MessageButton.OK);
                    return false;
                };
                // Both instances are reset only after both writes succeeded, so OnHasChanges
                // reports no pending edits when the page is left.
                OriginalANFALL.AcceptChanges();
                CurrentANFALL.AcceptChanges();
                return true;
            };
            // Reached in read-only mode; nothing is written and the save counts as successful.
            return true;
        }

        /// <summary>
        /// Returns null for both a missing response and an error response; callers treat null as
        /// "no record".
        /// </summary>
        private async Task<AnfallsLeidenBO> LoadANFALL(Guid id)
        {
            var response = await DORRIVIKApplicationSource.Application.CoreBackend.GetAnfallsLeiden(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, id);
            if (response == null || response.HasError) return null;
            return response.Payload;
        }

        /// <summary>
        /// The list comes back sorted by FullName; null signals a failed backend call.
        /// </summary>
        public async Task<List<BezugsPersonBO>> LoadBezugsPersonList(int bewohnerid)
        {
            var response = await DORRIVIKApplicationSource.Application.CoreBackend.GetBezugsPersonList(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, bewohnerid, true);
            if (response == null || response.HasError) return null;
            var result = response.Payload.OrderBy(x => x.FullName);
            return new List<BezugsPersonBO>(result);
        }

        public override void OnSaveState(IDictionary<string, object> storage)
        {
            base.OnSaveState(storage);
        }

        public override void OnLoadState(IDictionary<string, object> storage)
        {
            base.OnLoadState(storage);
        }

        /// <summary>
        /// Defaults used when the caller omits a parameter. With the default BewohnerID "0", create
        /// mode produces no record.
        /// </summary>
        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();
            Parameters.Add("AnfallsLeidenID", Guid.Empty.ToString());
            Parameters.Add("BewohnerID", "0");
            Parameters.Add("CreateNew", "0");
            Parameters.Add("EditMode", "0");
        }

        /// <summary>
        /// Commands are registered under string keys that the accessor properties below look up
        /// again; a renamed key makes the matching accessor return null.
        /// </summary>
        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();
            Commands.Add(new PageCommand("SaveCommand", OnSaveCommand));
            Commands.Add(new PageCommand("BrowseFachPersonCommand", OnBrowseFachPersonCommand));
            Commands.Add(new PageCommand("ClearFachPersonCommand", OnClearFachPersonCommand));
        }

        public PageCommand SaveCommand => (PageCommand)Commands.FirstOrDefault(x => x.Key == "SaveCommand");
        public PageCommand BrowseFachPersonCommand => (PageCommand)Commands.FirstOrDefault(x => x.Key == "BrowseFachPersonCommand");
        public PageCommand ClearFachPersonCommand => (PageCommand)Commands.FirstOrDefault(x => x.Key == "ClearFachPersonCommand");

        /// <summary>
        /// PflegeberichtFS is looked up by the same name below and enabled in OnEnableDisable.
        /// </summary>
        protected override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();
            FeatureStates.Add(new FeatureState("PflegeberichtFS"));
        }

        public FeatureState PflegeberichtFS => FeatureStates.FirstOrDefault(x => x.FeatureName == "PflegeberichtFS");

        #endregion constructors, initializers
        #region properties
        /// <summary>
        /// Returns null in design mode; otherwise the view wraps the active items when editing and
        /// all ordered items in read-only mode.
        /// </summary>
        public CollectionView<LookUpItemBO> EreignisList
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode == true) return null;
                if (_ereignisList == null) {
                    _ereignisList = new CollectionView<LookUpItemBO>(IsReadOnlyMode == false ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).ActiveItems : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).Ordered);
                };
                return _ereignisList;
            }
        }

        public CollectionView<ReiterTypBO> ReiterTypList
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode == true) return null;
                if (_reiterTypList == null) {
                    _reiterTypList = new CollectionView<ReiterTypBO>(IsReadOnlyMode == false ? DORRIVIKApplicationSource.Application.ReiterTypCache.ActiveItems : DORRIVIKApplicationSource.Application.ReiterTypCache.Ordered);
                }
                return _reiterTypList;
            }
        }

        public CollectionView<LookUpItemBO> AnfallsArtList
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode == true) return null;
                if (_anfallsArtList == null) {
                    _anfallsArtList = new CollectionView<LookUpItemBO>(IsReadOnlyMode == false ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.AnfallsArt).ActiveItems : DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.AnfallsArt).Ordered);
                }
                return _anfallsArtList;
            }
        }

        public AnfallsLeidenBO CurrentANFALL
        {
            get { return _currentANFALL; }
            set
            {
                // Assigning the same value again raises no change notification.
                if (value == CurrentANFALL) return;
                _currentANFALL = value;
                OnPropertyChanged("CurrentANFALL");
            }
        }

        public AnfallsLeidenBO OriginalANFALL
        {
            get { return _originalANFALL; }
            set
            {
                if (value == OriginalANFALL) return;
                _originalANFALL = value;
                OnPropertyChanged("OriginalANFALL");
            }
        }

        /// <summary>
        /// The early return means that past it the new value is always the opposite of _pbOn, so
        /// the branch on _pbOn tells which way the switch moved.
        /// </summary>
        public bool PBOn
        {
            get { return _pbOn; }
            set
            {
                if (value == PBOn) return;
                // While loading, only the flag changes; otherwise switching on builds a new
                // Pflegebericht from the record's BewohnerID, AnfallsDatum and GlobalID, and
                // switching off detaches the existing one.
                if (this.AsyncLoadingInProgress == false) {
                    if (_pbOn == false) { // Pflegebericht war ausgeschaltet
                        CurrentANFALL.Pflegebericht = CreatePB(CurrentANFALL.BO.BewohnerID, CurrentANFALL.BO.AnfallsDatum, CurrentANFALL.BO.GlobalID, ReferenceFromEnum.AnfallsLeiden);
                    }
                    else { // Pflegebericht war eingeschaltet
                        CurrentANFALL.Pflegebericht = null;
                    }
                };
                _pbOn = value;
                OnPropertyChanged("PBOn");
                // Refreshes PflegeberichtFS, whose enabled state depends on PBOn.
                this.EnableDisable();
            }
        }

        public ObservableCollection<BezugsPersonBO> BezugsPersonList
        {
            get { return _bezugsPersonList; }
            // Setter is protected; OnLoadDataAsync changes only the collection's contents.
            protected set
            {
                if (value == BezugsPersonList) {
                    return;
                }
                _bezugsPersonList = value;
                OnPropertyChanged("BezugsPersonList");
            }
        }
        #endregion properties
        #region methods

        /// <summary>
        /// Leaves the page only when the save reports success; on failure the user stays on the
        /// page with the edits in place.
        /// </summary>
        private async void OnSaveCommand()
        {
            var success = await SaveDataAsync();
            if (success == false) return;
            NavigateBackAsync();
        }

        /// <summary>
        /// Opens a search over FachPerson records and stores the chosen one's ID on the current
        /// record.
        /// </summary>
        private async void OnBrowseFachPersonCommand()
        {
            // request all chosen
            var args = new BrowseSearchItemArgs
            {
                Caption = DORRIVIKApplicationSource.Application.GetStringTranslation("Global_BrowseFachPersonCaption", "Medician"),
                Columns = new (string Text, string Member, int Width)[] {
                    (DORRIVIKApplicationSource.Application.GetStringTranslation("Global_LastName", "Lastname"), "BO.Name", 100),
                    (DORRIVIKApplicationSource.Application.GetStringTranslation("Global_FirstName", "Firstname"), "BO.Vorname", 100)
                },
                KeySelector = (x) => x is FachPersonBO ? (x as FachPersonBO).BO.ID : (int?)null,
                EmptyItemCreator = () => new FachPersonBO(new FachPersonDefBO() {Name = "...", Vorname = "..." }),
                ListLoader = async (searchtext, maxcnt) => {
                    // The search text and the maximum count come from the search view and are
                    // passed through unchanged.
                    var result = await DORRIVIKApplicationSource.Application.CoreBackend.SearchFachPerson(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant,
                        searchtext, true, maxcnt);
                    if (result.HasError) {
                        return null;
                    }
                    else {
                        // Sorts by "Name_Vorname", so entries with the same Name are ordered by
                        // Vorname.
                        var retlist = result.Payload.OrderBy(x => x.BO.Name + "_" + x.BO.Vorname).Cast<object>().ToList();
                        return retlist;
                    }
                }
            };
            await RequestViewAction(args);
            // Only a confirmed choice changes FachPersonID; cancelling keeps the previous value.
            if (args.Chosen == true) {
                CurrentANFALL.BO.FachPersonID = args.SelectedItemID.ConvertToInt();
            };
            this.EnableDisable();
        }

        private void OnClearFachPersonCommand()
        {
            // Removes the link without asking; the change is only stored by a later save.
            CurrentANFALL.BO.FachPersonID = null;
            this.EnableDisable();
        }

        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();
            // Going back is blocked only while a save runs.
            GoBackCommand.Enabled = !AsyncSavingInProgress;
            // Save, browse and clear share one rule: no load or save running, create or edit mode,
            // Insert right for this view, and no emergency mode.
            SaveCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !DORRIVIKApplicationSource.Application.EmergencyMode;
            // The report section additionally needs PBOn to be on.
            PflegeberichtFS.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && PBOn == true;
            // A missing setting reads as false, so the event field stays visible unless the
            // account hides it explicitly.
            PBEreignisFS.Visible = !DORRIVIKApplicationSource.Application.CurrentAccountSettings.GetPBEreignisHidden(ReferenceFromEnum.AnfallsLeiden).GetValueOrDefault();
            BrowseFachPersonCommand.Enabled = !this.AsyncLoadingInProgress && !this.AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !DORRIVIKApplicationSource.Application.EmergencyMode;
            ClearFachPersonCommand.Enabled = !this.AsyncLoadingInProgress && !this.AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !DORRIVIKApplicationSource.Application.EmergencyMode;
        }

        #endregion methods
    }
}
