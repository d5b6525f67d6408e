/*
 * View logic for one care report (PflegeberichtBO) screen. OnLoadDataAsync reads the navigation
 * parameters and either has the backend create a report for a resident or loads an existing one.
 * It also fills the event, action and special lookup lists and the resident's as-needed (Bedarf)
 * medications for the event date. Editing never overwrites a stored report. The report is loaded
 * twice, and the working copy gets a new GlobalID and ID -1. On save the original is written back
 * as inactive, then the copy is written, and both writes share one serial group. Most handlers
 * dereference CurrentPB, so OnNavigatedTo leaves the view when loading produced none.
 */
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace DORRIVIK.Shared.VL
{
    public class PflegeberichtEditVL : DORRIVIKViewLogicBase
    {
        #region Local Data

        //viewlogic state members
        [ViewLogicState]
        private Guid _id = Guid.Empty;
        /// <summary>
        /// Parsed from the BewohnerID parameter in create mode; 0, including an unparsable value,
        /// means no report is created.
        /// </summary>
        [ViewLogicState]
        private int _bewohnerid = 0;
        [ViewLogicState]
        private PflegeberichtBO _currentPB = null;
        /// <summary>
        /// Only assigned in edit mode, where it holds the untouched stored report that is
        /// deactivated on save.
        /// </summary>
        [ViewLogicState]
        private PflegeberichtBO _originalPB =null;
        /// <summary>
        /// Distinct as-needed medications for the resident on the event date, sorted by
        /// Bezeichnung; cleared and refilled in place so bindings keep the same collection.
        /// </summary>
        [ViewLogicState]
        private ObservableCollection<LeiKatBO> _medikamentList = new ObservableCollection<LeiKatBO>();

        //collectionviews
        private CollectionView<LookUpItemBO> _ereignisList = null;
        private CollectionView<LookUpItemBO> _aktionList = null;
        private CollectionView<LookUpItemBO> _besonderesList = null;
        #endregion
        public PflegeberichtEditVL()
        {
        }

        protected override string ViewID => "PFLEGEBERICHT";

        protected override void OnInitialize()
        {
            base.OnInitialize();
        }

        protected override void OnLocalBOListChanged(Type t)
        {
            base.OnLocalBOListChanged(t);
            // A change to the LeiKat or Medikation lists rebuilds the medication list
            // synchronously through LoadBedarfMedikamente, which reads CurrentPB, so CurrentPB
            // must be set by then.
            if (t == typeof(LeiKatBO) || t == typeof(MedikationBO))
            {
                MedikamentList.Clear();
                foreach(var loDef in BelmerelTask.Sync(() => LoadBedarfMedikamente(CurrentPB.BO.BewohnerID, CurrentPB.BO.EreignisDatum), new List<LeiKatBO>()))
                {
                    MedikamentList.Add(loDef);
                }
            }
        }

        protected override void OnLocalBOChanged(object BO)
        {
            base.OnLocalBOChanged(BO);
            if (BO == null) return;
            // Exact type comparison, so subclasses of LeiKatBO are not matched; a changed item is
            // merged into the entry with the same GlobalID, and nothing happens when no entry
            // matches.
            if(BO.GetType() == typeof(LeiKatBO))
            {
                var changed = BO as LeiKatBO;
                var loExist =  MedikamentList.FirstOrDefault(x => x.GlobalID == changed.GlobalID);
                loExist?.BO.Merge(changed.BO);
            }
        }

        public override bool IsCreateNewMode
        {
            get
            {
                bool cnm = base.IsCreateNewMode;
                // Reservemedikation mode also counts as create mode. For example "1" turns it on.
                // "0", or a value that does not parse ("abc" gives mode 0), leaves the base result
                // unchanged.
                if (this.Parameters.ContainsKey("Reservemedikation"))
                {
                    int.TryParse(this.Parameters["Reservemedikation"], out var mode);
                    cnm |= mode != 0 ? true : false;
                }
                return cnm;
            }
        }

        /// <summary>
        /// Same parameter parse as IsCreateNewMode but without the base result: true only for a
        /// nonzero integer Reservemedikation value.
        /// </summary>
        public bool IsReservemedikationMode
        {
            get
            {
                bool rm = false;
                if (this.Parameters.ContainsKey("Reservemedikation"))
                {
                    int.TryParse(this.Parameters["Reservemedikation"], out var mode);
                    rm |= mode != 0 ? true : false;
                }
                return rm;
            }
        }


        protected override async Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();

            //filter for read only mode
            if (this.IsReadOnlyMode)
            {
                EreignisList.Filter = null;
                AktionList.Filter = null;
                BesonderesList.Filter = null;
            }
            else
            {
                EreignisList.Filter = x => x.BO.IsActive;
                AktionList.Filter = x => x.BO.IsActive;
                BesonderesList.Filter = x => x.BO.IsActive;
            }

            if (this.IsCreateNewMode)
            {
                // Both TryParse calls here write straight into the state fields. If no BewohnerID
                // is given, CurrentPB stays null and OnNavigatedTo navigates back.
                int.TryParse(Parameters["BewohnerID"], out _bewohnerid); 
                if (_bewohnerid != 0)
                {
                    var response = await DORRIVIKApplicationSource.Application.CoreBackend.CreatePflegebericht(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, _bewohnerid);
                    CurrentPB = response.Payload;
                }
            }
            else if (Guid.TryParse(Parameters["PflegeberichtID"], out _id))
            {
                this.CurrentPB = await LoadPB(_id);
                // Edit mode turns the loaded report into a new record with a new GlobalID, ID -1
                // and fresh created/modified stamps. A second load is needed for OriginalPB
                // because CurrentPB's object has just been changed.
                if(this.CurrentPB != null && this.IsEditMode)
                {
                    this.CurrentPB.BO.GlobalID = Guid.NewGuid();
                    this.CurrentPB.BO.ID = -1;
                    this.CurrentPB.BO.CreatedOn = DateTimeOffset.Now;
                    this.CurrentPB.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                    this.CurrentPB.BO.ModifiedOn = DateTimeOffset.Now;
                    this.CurrentPB.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                    this.OriginalPB = await LoadPB(_id);
                }
            }
            if (CurrentPB != null)
            {
                MedikamentList.Clear();
                foreach (var item in await LoadBedarfMedikamente(CurrentPB.BO.BewohnerID, CurrentPB.BO.EreignisDatum))
                {
                    MedikamentList.Add(item);
                }
                // The setter ignores an unchanged reference, so going through null forces two
                // PropertyChanged notifications and bound controls re-read the report after the
                // medication list is filled.
                var m = this.CurrentPB;
                this.CurrentPB = null;
                this.CurrentPB = m;
            } 
            else
            {
                MedikamentList.Clear();
            }
            // Marks the state reached by loading, including the edit-mode ID changes, as unchanged
            // so OnHasChanges only reports user edits.
            this.CurrentPB?.AcceptChanges();
        }

        private async Task<List<LeiKatBO>> LoadBedarfMedikamente(int bewohnerid, DateTimeOffset date)
        {
            List<LeiKatBO> loReturn = new List<LeiKatBO>();
            // The resident ID is read from CurrentPB rather than the bewohnerid argument, and the
            // same date is passed as both range ends. A backend error yields an empty list.
            var response = await DORRIVIKApplicationSource.Application.CoreBackend.GetMedikationList(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, CurrentPB.BO.BewohnerID, date, date, true);
            if (!response.HasError)
            {
                // Only Bedarf-planned entries with a medication are kept, and duplicates are
                // dropped by the medication's GlobalID. For example, three entries for two
                // medications give two items.
                foreach(var item in response.Payload.Where(x => x.PlanDescriptor.PlaningType == PlaningTypeEnum.Bedarf && x.Medikament != null))
                {
                    if(loReturn.FirstOrDefault(x => x.GlobalID == item.Medikament.GlobalID) == null)
                    {
                        loReturn.Add(item.Medikament);
                    }
                }
            }
            return loReturn.OrderBy(x => x.BO.Bezeichnung).ToList();
        }


        protected override bool OnHasChanges()
        {
            if (this.CurrentPB != null)
            {
                // Unsaved changes only count in edit or create mode; read-only views never report
                // changes.
                return (this.IsEditMode || this.IsCreateNewMode) && this.CurrentPB.IsChanged;
            }
            return false;
        }

        protected override void OnNavigatedTo(bool navigatedBack)
        {
            base.OnNavigatedTo(navigatedBack);

            // Covers both a failed load and a create request without a resident ID.
            if (CurrentPB == null)
            {
                this.NavigateBackAsync();
            }
        }

        protected override async Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();
        }

        protected override async Task<bool> OnVerifyDataAsync()
        {
            if (!await base.OnVerifyDataAsync()) return false;

            // Checks run in order and the first failure shows a message and returns false. A
            // future EreignisDatum2 comes first, then a missing MedikamentID in Reservemedikation
            // mode, then a missing EreignisCode.
            if (this.CurrentPB.BO.EreignisDatum2 > DateTime.Now)
            {
                await this.ShowMessageBoxAsync(GetStringTranslation("NoFutureDate", "Event date cannot be in the future."),
                    DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"));
                return false;
            }

            if (IsReservemedikationMode)
            {
                if (!CurrentPB.BO.MedikamentID.HasValue)
                {
                    await this.ShowMessageBoxAsync(GetStringTranslation("MissingReservemedikation", "Enter 'Reservemedikation' please."),
                        DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"));
                    return false;
                }
            }

            if (this.CurrentPB.BO.EreignisCode == null)
            {
                await this.ShowMessageBoxAsync(GetStringTranslation("MissingEreignis", "Enter 'Ereignis' please."),
                    DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Error2", "Error"));
                return false;
            }

            return true;
        }

        protected override async Task<bool> OnSaveDataAsync()
        {
            if (!await base.OnSaveDataAsync()) return false;
            // Create mode stamps creator and modifier with the current user and time, and writes
            // once. A null or failed result returns false without a message, and the changes stay
            // pending.
            if (this.IsCreateNewMode)
            {
                CurrentPB.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                CurrentPB.BO.ModifiedOn = DateTimeOffset.Now;
                CurrentPB.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                CurrentPB.BO.CreatedOn = DateTimeOffset.Now;

                
                var result = await DORRIVIKApplicationSource.Application.CoreBackend.WritePflegebericht(DORRIVIKApplicationSource.Application.CurrentAccount,
                    DORRIVIKApplicationSource.Application.CurrentMandant,
                    CurrentPB);
                if (result == null || result.HasError) return false;

                CurrentPB.AcceptChanges();
            }
            else if (this.IsEditMode)
            {
                // Both writes below use one serial group ID derived from the original report's
                // GlobalID. The original is deactivated first, and if that write fails the copy is
                // not written.
                var saveid = WebQueue.WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(
                    this.OriginalPB.GlobalID, this.OriginalPB.GlobalID
                );
                this.OriginalPB.BO.IsActive = false;
                this.OriginalPB.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
                this.OriginalPB.BO.ModifiedOn = DateTimeOffset.Now;
              
                var save1 = await DORRIVIKApplicationSource.Application.CoreBackend.WritePflegebericht(DORRIVIKApplicationSource.Application.CurrentAccount,
                    DORRIVIKApplicationSource.Application.CurrentMandant,
                    OriginalPB,
                    null,
                    saveid
                );
                if(save1 == null || save1.HasError)
                {
                    await this.ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.ResolveErrorMessage(save1?.ErrorCode ?? Backend.ServiceErrorCodeEnum.GeneralError));
                    return false;
                }

                var save = await DORRIVIKApplicationSource.Application.CoreBackend.WritePflegebericht(DORRIVIKApplicationSource.Application.CurrentAccount,
                    DORRIVIKApplicationSource.Application.CurrentMandant,
                    CurrentPB,
                    null,
                    saveid
                );

                if (save == null || save.HasError)
                {
                    await this.ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.ResolveErrorMessage(save?.ErrorCode ?? Backend.ServiceErrorCodeEnum.GeneralError));
                    return false;
                }
                // Both objects are marked unchanged only after both writes succeeded.
                this.OriginalPB.AcceptChanges();
                this.CurrentPB.AcceptChanges();
            }
            return true;
        }

        /// <summary>
        /// Returns null for a null response or a backend error, which callers treat as no report.
        /// </summary>
        private async Task<PflegeberichtBO> LoadPB(Guid pbid)
        {
            var result = await DORRIVIKApplicationSource.Application.CoreBackend.GetPflegebericht(DORRIVIKApplicationSource.Application.CurrentAccount,
                    DORRIVIKApplicationSource.Application.CurrentMandant, pbid);
            if (result == null || result.HasError) return null;
            return result.Payload;
        }

        #region ViewState Management
        public override void OnSaveState(IDictionary<string, object> storage)
        {
            base.OnSaveState(storage);
        }

        public override void OnLoadState(IDictionary<string, object> storage)
        {
            base.OnLoadState(storage);
        }

        #endregion

        #region Define Commands and Features
        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();
            // Defaults: empty ID and "0" flags, so a navigation that sets none of them neither
            // creates nor loads a report.
            this.Parameters.Add("PflegeberichtID", Guid.Empty.ToString());
            this.Parameters.Add("BewohnerID", "0");
            this.Parameters.Add("CreateNew", "0");
            this.Parameters.Add("EditMode", "0");
            this.Parameters.Add("Reservemedikation", "0");
        }

        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();
            this.Commands.Add(new PageCommand("SaveCommand", OnSaveCommand));
            this.Commands.Add(new PageCommand("BrowseEreignisCommand", OnBrowseEreignisCommand));
            this.Commands.Add(new PageCommand("BrowseAktionCommand", OnBrowseAktionCommand));
            this.Commands.Add(new PageCommand("BrowseMassnahmeCommand", OnBrowseMassnahmeCommand));
            this.Commands.Add(new PageCommand("ClearMassnahmeCommand", OnClearMassnahmeCommand));
        }

        /// <summary>
        /// Each command property looks up the instance registered in OnInitializeCommands by key,
        /// and yields null if that key was never added.
        /// </summary>
        public PageCommand SaveCommand => (PageCommand)Commands.FirstOrDefault(x => x.Key == "SaveCommand");
        public PageCommand BrowseEreignisCommand => (PageCommand)Commands.FirstOrDefault(x => x.Key == "BrowseEreignisCommand");
        public PageCommand BrowseAktionCommand => (PageCommand)Commands.FirstOrDefault(x => x.Key == "BrowseAktionCommand");
        public PageCommand BrowseMassnahmeCommand => (PageCommand)Commands.FirstOrDefault(x => x.Key == "BrowseMassnahmeCommand");



        public PageCommand ClearMassnahmeCommand => (PageCommand)Commands.FirstOrDefault(x => x.Key == "ClearMassnahmeCommand");


        protected override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();
            this.FeatureStates.Add(new FeatureState("ImportNewMediaFS"));
        }
        /// <summary>
        /// Looks up the feature state registered above by name, and yields null if that name was
        /// never added.
        /// </summary>
        public FeatureState ImportNewMediaFS => FeatureStates.FirstOrDefault(x => x.FeatureName == "ImportNewMediaFS");

        #endregion

        #region Public Properties

        public PflegeberichtBO CurrentPB
        {
            get { return _currentPB; }
            // Reference comparison: assigning the same object raises no PropertyChanged, which
            // OnLoadDataAsync works around by assigning null first.
            set { if (value == _currentPB) return; else { _currentPB = value; OnPropertyChanged(); } }
        }

        public PflegeberichtBO OriginalPB
        {
            get { return _originalPB; }
            set { if (value == _originalPB) return; else { _originalPB = value; OnPropertyChanged(); } }
        }

        public CollectionView<LookUpItemBO> EreignisList
        {
            get
            {
                // Read-only views list all items through Ordered, while other modes use
                // ActiveItems; the filter in OnLoadDataAsync applies the same active rule to the
                // view.
                return _ereignisList ?? (_ereignisList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).Ordered :
                    DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Ereignis).ActiveItems));
            }
        }

        public CollectionView<LookUpItemBO> AktionList
        {
            get
            {
                return _aktionList ?? (_aktionList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Aktion).Ordered :
                    DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Aktion).ActiveItems));
            }
        }

        public CollectionView<LookUpItemBO> BesonderesList
        {
            get
            {
                return _besonderesList ?? (_besonderesList = new CollectionView<LookUpItemBO>(IsReadOnlyMode ? DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Besonderes).Ordered :
                    DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Besonderes).ActiveItems));
            }
        }


        public ObservableCollection<LeiKatBO> MedikamentList
        {
            get { return _medikamentList; }
            // Same guard as CurrentPB: assigning the collection already held raises no
            // PropertyChanged.
            set { if (value == _medikamentList) return; else { _medikamentList = value; OnPropertyChanged(); } }
        }


        #endregion

        #region Command Implementations

        /// <summary>
        /// Navigates back only after SaveDataAsync reports success; a failed check or save keeps
        /// the user on the page.
        /// </summary>
        private async void OnSaveCommand()
        {
            if (!await this.SaveDataAsync()) return;
            this.NavigateBackAsync();
        }

        private async void OnBrowseEreignisCommand()
        {
            // Offers (ID, Bezeichnung) pairs from the filtered event list with the current code
            // preselected; a null result (no choice) leaves the code unchanged.
            var ret = await this.BrowseItem(DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Browse", "Browse"),
                EreignisList.Select(x => new Tuple<int, string>(x.ID, x.BO.Bezeichnung)), this.CurrentPB.BO.EreignisCode);
            if (ret.HasValue)
            {
                this.CurrentPB.BO.EreignisCode = ret.Value;
            }
        }

        private async void OnBrowseAktionCommand()
        {
            // Same pattern for the action code, drawn from the filtered action list.
            var ret = await this.BrowseItem(DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Browse", "Browse"),
                AktionList.Select(x => new Tuple<int, string>(x.ID, x.BO.Bezeichnung)), this.CurrentPB.BO.AktionCode);
            if (ret.HasValue)
            {
                this.CurrentPB.BO.AktionCode = ret.Value;
            }
        }

        private async void OnBrowseMassnahmeCommand()
        {
            // The Massnahme picker searches LeiKat entries of type Massnahme by the typed text up
            // to the requested count, sorted by Bezeichnung, and keys items by BO.ID. A search
            // error returns null as the list. The empty item uses "..." placeholders.
            var args = new BrowseSearchItemArgs();
            args.Caption = DORRIVIKApplicationSource.Application.GetStringTranslation("PflegeberichtEditVL_BrowseMassnahme", "Remedy");
            args.Columns = new (string, string, int)[]
            {
                (DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Description", "Description"),nameof(LeiKatBO.BO)+ "." + nameof(LeiKatBO.BO.Bezeichnung), 200),

             };
            args.KeySelector = (x) => (x as LeiKatBO)?.BO.ID;
            args.EmptyItemCreator = () => new LeiKatBO(new LeiKatDefBO() { Bezeichnung = "...", Kontraindikation = "...", Indikation = "...", Posologie = "..." });
            args.ListLoader = async (searchtext, maxcnt) =>
            {
                var resp = await DORRIVIKApplicationSource.Application.CoreBackend.SearchLeiKat(
                    DORRIVIKApplicationSource.Application.CurrentAccount,
                    DORRIVIKApplicationSource.Application.CurrentMandant,
                    LeistungTypEnum.Massnahme, null, null, searchtext, true, false, maxcnt);

                if (resp.HasError) return null;
                return resp.Payload.OrderBy(x => x.BO.Bezeichnung).Cast<object>().ToList();

            };

            await RequestViewAction(args);

            // Only a confirmed choice overwrites MassnahmenID; command states are refreshed either
            // way.
            if (args.Chosen)
            {
                this.CurrentPB.BO.MassnahmenID = args.SelectedItemID.ConvertToInt();
            }
            this.EnableDisable();
        }
        private async void OnClearMassnahmeCommand()
        {
            // Clearing sets MassnahmenID to null, so the report then has no measure attached.
            CurrentPB.BO.MassnahmenID = null;
            this.EnableDisable();
        }

        #endregion

        #region EnableDisable

        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();
            // Going back is blocked only while saving. Saving and all browse and clear commands
            // need no pending load or save, create or edit mode, Insert rights for this view and
            // no emergency mode.
            this.GoBackCommand.Enabled = !AsyncSavingInProgress;
            SaveCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (this.IsCreateNewMode || this.IsEditMode)
                && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(this.ViewID).Insert &&
                !DORRIVIKApplicationSource.Application.EmergencyMode;

            BrowseEreignisCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (this.IsCreateNewMode || this.IsEditMode)
               && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(this.ViewID).Insert &&
               !DORRIVIKApplicationSource.Application.EmergencyMode;
            // The other three commands copy the event browse state, so their rules change
            // together.
            BrowseAktionCommand.Enabled = BrowseEreignisCommand.Enabled;
            BrowseMassnahmeCommand.Enabled = BrowseEreignisCommand.Enabled;
            ClearMassnahmeCommand.Enabled = BrowseEreignisCommand.Enabled;
        }
        #endregion

    }
}
