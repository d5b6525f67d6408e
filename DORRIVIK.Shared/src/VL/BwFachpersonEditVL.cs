/*
 * Edits or shows a single BwFachpersonBO, chosen by navigation parameters. In create-new mode the
 * backend builds a fresh record for the BewohnerID parameter; otherwise the record is loaded by
 * the BwFachpersonID GUID. After loading, AcceptChanges sets a baseline that OnHasChanges compares
 * against. Saving requires a FachpBezugID, stamps the audit fields, writes the record and accepts
 * the changes. A search dialog lets the user pick the linked FachPerson, and a page with no record
 * goes straight back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.Extensions;

namespace DORRIVIK.Shared.VL
{
    /// <summary>
    /// Returns the same ViewID as BwFachpersonVL, so both pages check the user's access rights
    /// under one key.
    /// </summary>
    public class BwFachpersonEditVL : EDKMViewLogicBase
    {
        #region creation & destruction
        public BwFachpersonEditVL()
        {
        }

        #endregion


        #region view handle & identification

        protected override string ViewID
        {
            get { return "FACHPERS"; }
        }

        #endregion


        #region event handling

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

            // Read-only mode shows every FachpBezug item, so a stored value whose item has become
            // inactive still appears. Editable modes hide inactive items so none can be newly
            // picked.
            if (IsReadOnlyMode)
                FachpBezugList.Filter = null;
            else
                FachpBezugList.Filter = x => x.BO.IsActive == true;

            #region BewohnerID
            // If the BewohnerID parameter is missing or not a number, TryParse leaves _bewohnerid
            // at 0, no record is created and CurrentBWFP stays null.
            if (IsCreateNewMode)
            {
                Int32.TryParse(Parameters["BewohnerID"], out _bewohnerid);

                if (_bewohnerid != 0)
                {
                    var resp = await Application.CoreBackend.CreateBwFachperson(Application.CurrentAccount, Application.CurrentMandant, _bewohnerid);

                    CurrentBWFP = resp.Payload;
                }
            }
            else
            {
                // The default parameter value, an empty GUID, parses and is passed to the backend.
                // An unparsable value skips loading and leaves CurrentBWFP as it was.
                if (Guid.TryParse(Parameters["BwFachpersonID"], out _id))
                {
                    CurrentBWFP = await LoadBWFP(_id);
                }
            }
            #endregion

            // Accepting changes right after loading makes the loaded state the baseline, so
            // IsChanged reports only the user's own edits.
            CurrentBWFP?.AcceptChanges();
        }

        /// <summary>
        /// Changes count only in edit or create-new mode. In read-only mode, or with no record, the
        /// page never reports unsaved changes.
        /// </summary>
        protected override bool OnHasChanges()
        {
            if (CurrentBWFP != null)
                if (IsEditMode || IsCreateNewMode)
                    return CurrentBWFP.IsChanged;

            return false;
        }

        protected override void OnNavigatedTo(bool navigatedBack)
        {
            base.OnNavigatedTo(navigatedBack);

            // A null record means a failed load, or a create with BewohnerID 0, so the page has
            // nothing to show and leaves.
            if (CurrentBWFP == null)
                NavigateBackAsync();
        }

        protected override async Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();
        }

        protected override async Task<bool> OnVerifyDataAsync()
        {
            if (!await base.OnVerifyDataAsync())
                return false;

            // A link must have a FachpBezugID. Without one a message is shown and verification
            // returns false.
            if (CurrentBWFP.BO.FachpBezugID == null)
            {
                await ShowMessageBoxAsync(GetStringTranslation("FachpBezugFehler", "Choose 'Verhältnis / Funktion' please."), Application.GetStringTranslation("Global_Error2", "Error"), MessageButton.OK);
                return false;
            }

            return true;

        }

        /// <summary>
        /// AcceptChanges runs only after a successful write. A null or failed response returns
        /// false and leaves IsChanged set, so the edits still count as unsaved.
        /// </summary>
        protected override async Task<bool> OnSaveDataAsync()
        {
            if (!await base.OnSaveDataAsync())
                return false;

            // set audit
            CurrentBWFP.BO.ModifiedBy = Application.CurrentUser.ID;
            // The modified stamps are set on every save; the created stamps only when the link is
            // new, so an edit keeps its creator and creation time.
            CurrentBWFP.BO.ModifiedOn = DateTimeOffset.Now;
            if (IsCreateNewMode)
            {
                CurrentBWFP.BO.CreatedBy = Application.CurrentUser.ID;
                CurrentBWFP.BO.CreatedOn = DateTimeOffset.Now;
            }

            // save to database
            var res = await Application.CoreBackend.WriteBwFachperson(Application.CurrentAccount, Application.CurrentMandant, CurrentBWFP);
            if (res == null || res.HasError)
                return false;

            // accept changes to cache source
            CurrentBWFP.AcceptChanges();

            return true;
        }

        /// <summary>
        /// Returns null for a null or failed response; the caller then stores null in CurrentBWFP,
        /// and OnNavigatedTo goes back.
        /// </summary>
        private async Task<BwFachpersonBO> LoadBWFP(Guid bwfpid)
        {
            var resp = await Application.CoreBackend.GetBwFachperson(Application.CurrentAccount, Application.CurrentMandant, bwfpid);

            if (resp == null || resp.HasError)
                return null;

            return resp.Payload;
        }

        #endregion


        #region session state handling

        public override void OnSaveState(IDictionary<string, object> storage)
        {
            base.OnSaveState(storage);

        }

        public override void OnLoadState(IDictionary<string, object> storage)
        {
            base.OnLoadState(storage);

        }
        #endregion


        #region parameter handling

        /// <summary>
        /// BwFachpersonVL overrides these defaults when it navigates here: BewohnerID with
        /// CreateNew "1" to add, or BwFachpersonID (plus EditMode "1") to open or edit.
        /// </summary>
        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();

            Parameters.Add("BwFachpersonID", Guid.Empty.ToString());
            Parameters.Add("BewohnerID", "0");

            Parameters.Add("CreateNew", "0");
            Parameters.Add("EditMode", "0");
        }

        #endregion


        #region commands handling

        /// <summary>
        /// The command properties below look commands up by these key strings, so the keys must
        /// match exactly.
        /// </summary>
        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();

            Commands.Add(new PageCommand("SaveCommand", OnSaveCommand));
            Commands.Add(new PageCommand("BrowseFachPersonCommand", new Action(OnBrowseFachPersonCommand)));
        }

        public PageCommand SaveCommand
        {
            get { return (PageCommand)Commands.FirstOrDefault(x => x.Key == "SaveCommand"); }
        }

        public PageCommand BrowseFachPersonCommand
        {
            get { return (PageCommand)Commands.FirstOrDefault(x => x.Key == "BrowseFachPersonCommand"); }
        }

        #endregion


        #region feature states handling

        protected override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();
        }

        #endregion


        #region public properties
        /// <summary>
        /// Built on first read and then kept, so the source follows the mode at that moment:
        /// ordered items in read-only mode, active items otherwise. OnLoadDataAsync then sets the
        /// matching filter.
        /// </summary>
        public CollectionView<LookUpItemBO> FachpBezugList
        {
            get
            {
                if (_fachpBezugList == null)
                {
                    if (!IsReadOnlyMode)
                        _fachpBezugList = new CollectionView<LookUpItemBO>(Application.GetLookUpItemCache(LookUpTypeEnum.FachpBezug).ActiveItems);
                    else
                        _fachpBezugList = new CollectionView<LookUpItemBO>(Application.GetLookUpItemCache(LookUpTypeEnum.FachpBezug).Ordered);
                }
                return _fachpBezugList;
            }
        }


        public BwFachpersonBO CurrentBWFP
        {
            get { return _currentBWFP; }
            // Assigning the same reference does nothing; any other value is stored and raises a
            // change notification.
            set
            {
                if (value == CurrentBWFP)
                    return;

                _currentBWFP = value;
                OnPropertyChanged("CurrentBWFP");
            }
        }
        #endregion


        #region command handlers

        /// <summary>
        /// Goes back only when SaveDataAsync reports success; on failure the page stays open with
        /// the edits.
        /// </summary>
        private async void OnSaveCommand()
        {
            if (!await SaveDataAsync())
                return;

            NavigateBackAsync();
        }

        private async void OnBrowseFachPersonCommand()
        {
            BrowseSearchItemArgs args = new BrowseSearchItemArgs();

            args.Caption = Application.GetStringTranslation("Global_BrowseFachPersonCaption", "Medician");

            // Each column is given as a caption, a binding path and a width.
            args.Columns = new[] {
                (Application.GetStringTranslation("Global_LastName", "Lastname"), "BO.Name", 100),
                (Application.GetStringTranslation("Global_FirstName", "Firstname"), "BO.Vorname", 100),
            };

            // Only FachPersonBO items yield a key; any other object maps to null.
            args.KeySelector = x => (x is FachPersonBO) ? (int?)(x as FachPersonBO).BO.ID : null;
            // The placeholder row shows "..." in both name columns.
            args.EmptyItemCreator = () => new FachPersonBO(new FachPersonDefBO() { Name = "...", Vorname = "..." });

            // Searches with the typed text and the maximum count, then sorts by name and first
            // name joined with an underscore. A failed response yields null.
            args.ListLoader = async (searchtext, maxcnt) =>
            {
                var resp = await Application.CoreBackend.SearchFachPerson(Application.CurrentAccount, Application.CurrentMandant, searchtext, true, maxcnt);
                if (resp.HasError)
                    return null;
                return resp.Payload
                    .OrderBy(x => (x.BO.Name + "_" + x.BO.Vorname))
                    .Cast<object>()
                    .ToList();
            };

            await RequestViewAction(args);

            // The dialog fills args; Chosen is set only when the user confirmed a row.
            if (args.Chosen)
            {
                // The empty row's null key is no professional (0).
                CurrentBWFP.BO.FachPersonID = args.SelectedItemID.ConvertToInt() ?? 0;
            }

            // Command states are re-evaluated after the dialog whether or not a row was chosen.
            EnableDisable();
        }

        #endregion


        #region enable & disable handling

        /// <summary>
        /// Save and browse follow one rule: not loading or saving, in create or edit mode, Insert
        /// right for this ViewID, and emergency mode off. Back is blocked only while saving.
        /// </summary>
        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();

            GoBackCommand.Enabled = !AsyncSavingInProgress;
            SaveCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && Application.CurrentUser.GetAccessRight(ViewID).Insert && !Application.EmergencyMode;
            BrowseFachPersonCommand.Enabled = !AsyncLoadingInProgress && !AsyncSavingInProgress && (IsCreateNewMode || IsEditMode) && Application.CurrentUser.GetAccessRight(ViewID).Insert && !Application.EmergencyMode;
        }

        #endregion


        #region private data members
        /// <summary>
        /// Set only in create-new mode, from the BewohnerID parameter.
        /// </summary>
        [ViewLogicState()]
        private int _bewohnerid = 0;

        /// <summary>
        /// Backing field of FachpBezugList; null until first read.
        /// </summary>
        private CollectionView<LookUpItemBO> _fachpBezugList;

        [ViewLogicState()]
        private BwFachpersonBO _currentBWFP = null;

        // Create New or Edit
        [ViewLogicState()]
        private Guid _id = Guid.Empty;

        #endregion

    }
}
