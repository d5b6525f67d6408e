/*
 * Lists the reference persons of one resident, whose id is read from the "BewohnerID" parameter.
 * The first load clears BezugsPersonList and refills it from the backend, sorted by surname plus
 * first name. Refreshes and local list-change notices instead sync that same collection in place
 * on the UI task scheduler, and single-object notices merge into the matching entry.
 * FilteredBezugsPersonList wraps the same collection and is filtered by FullTextSearch. Commands
 * navigate to the edit view or deactivate an entry after asking for a remark, OnEnableDisable
 * gates them by the user's rights for ViewID and by emergency mode, and the current item is kept
 * in saved state by its GlobalID.
 */
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace DORRIVIK.Shared.VL
{
    public class BezugsPersonVL : EDKMViewLogicBase
    {
        /// <summary>
        /// Resident id used for every backend load and by the add command; TryParse leaves it at 0
        /// when the parameter is not a number.
        /// </summary>
        public int _bewohnerid = 0;

        #region Properties

        protected override int? BewohnerID => _bewohnerid;

        public ObservableCollection<BezugsPersonBO> _bezugsPersonList = new ObservableCollection<BezugsPersonBO>();

        /// <summary>
        /// Created on the first read of FilteredBezugsPersonList under the lock below, so
        /// concurrent first reads share one view.
        /// </summary>
        private CollectionView<BezugsPersonBO> _filteredBezugsPersonList;
        private object _filteredBezugsPersonList_lock = new object();

        [ViewLogicState]
        private string _fullTextSearch = string.Empty;

        public BezugsPersonBO _currentBEZPERS = null;

        #endregion

        #region Constructors

        public BezugsPersonVL() : base()
        {
        }

        #endregion

        #region Overrides

        protected override string ViewID
        {
            // Also the key for the access-rights lookup in OnEnableDisable.
            get { return "BEZUGSPERSONEN"; }
        }

        protected override EnumDokumentKategorie? ExtDokumenteKategorie
        {
            get
            {
                return EnumDokumentKategorie.Angehoerig;
            }
        }

        protected override void OnLocalBOListChanged(Type t)
        {
            base.OnLocalBOListChanged(t);
            // Only changes to the BezugsPersonBO list trigger a reload, which runs as a long
            // action and syncs the collection rather than replacing it.
            if (t == typeof(BezugsPersonBO))
            {
                LongActionAsync(async () => await RefreshBezugsPersons());
            }
        }

        protected override void OnLocalBOChanged(object BO)
        {
            base.OnLocalBOChanged(BO);
            // Notices for other types, or for entries not in the list, are ignored; a match by
            // GlobalID merges the new data into the existing object, so the same instance stays in
            // the list.
            if (BO == null) return;
            if (BO.GetType()==typeof(BezugsPersonBO) && BO is BezugsPersonBO)
            {
                var changed = BO as BezugsPersonBO;
                var tt = BezugsPersonList.FirstOrDefault(x => x.GlobalID == changed.GlobalID);
                if (tt != null)
                {
                    tt.BO.Merge(changed.BO);
                }
            }
        }


        protected override async Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();

            // Parsed before loading because LoadBezugsPersonList takes the id; a missing or
            // non-numeric value gives 0.
            int.TryParse(Parameters["BewohnerID"], out _bewohnerid);

            // Cleared first, so a failed load (null result) leaves the list empty instead of
            // keeping earlier entries.
            BezugsPersonList.Clear();

            var list = await LoadBezugsPersonList(_bewohnerid);
            if (list == null)
                return;
            foreach (var item in list)
                BezugsPersonList.Add(item);

        }


        protected override async Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();
            // Re-read on each refresh, so a changed parameter takes effect; the list is then
            // synced rather than cleared.
            int.TryParse(Parameters["BewohnerID"], out _bewohnerid);
            await RefreshBezugsPersons();
        }

        protected Task RefreshBezugsPersons()
        {
            // The continuation runs on the application's UI task scheduler, so the collection and
            // CurrentBEZPERS are changed there.
            return LoadBezugsPersonList(_bewohnerid).ContinueWith(t =>
            {
                // The selection is captured before syncing; if that exact instance is no longer in
                // the list afterwards, the first entry (or null on an empty list) becomes current.
                // A null selection stays null.
                var cr = CurrentBEZPERS;

                // On a faulted load or a null result the collection is left as it was.
                if (t.IsFaulted || t.Result == null)
                    return;

                var list = t.Result;
                this.BezugsPersonList.SyncList(list, s => s.GlobalID, (target, source) =>
                {
                    // Entries are matched by GlobalID; an existing entry takes the loaded data
                    // only when its ModifiedOn is older, so a newer local state is not
                    // overwritten.
                    if (target.BO.ModifiedOn < source.BO.ModifiedOn)
                        target.BO.Merge(source.BO);
                }, (item1, item2) => ((item2.BO.Name + item2.BO.Vorname).CompareTo(item1.BO.Name + item1.BO.Vorname)));

                if (cr != null)
                {
                    if (!this.BezugsPersonList.Any(x => x == cr))
                        CurrentBEZPERS = this.BezugsPersonList.FirstOrDefault();
                }

            }, EDKMApplicationSource.Application.UITaskScheduler);
        }


        public async Task<List<BezugsPersonBO>> LoadBezugsPersonList(int bewohnerid)
        {
            var crs = await EDKMApplicationSource.Application.CoreBackend.
                        GetBezugsPersonList(EDKMApplicationSource.Application.CurrentAccount,
                                            EDKMApplicationSource.Application.CurrentMandant,
                                            bewohnerid,
                                            true);
            // Returns null on no response or an error response; both callers then leave the list
            // untouched beyond what they already did.
            if (crs == null || crs.HasError)
                return null;
            // Sorted by Name and Vorname joined without a separator, e.g. Name "Meier", Vorname
            // "Anna" gives the key "MeierAnna"; a null part adds nothing.
            var ret = new List<BezugsPersonBO>( crs.Payload.OrderBy(x=>x.BO.Name + x.BO.Vorname));
            return ret;
        }


        public override void OnSaveState(IDictionary<string, object> storage)
        {
            base.OnSaveState(storage);
            // Only written when an item is selected.
            if (CurrentBEZPERS != null)
                storage.Set("CurrentItem", CurrentBEZPERS.GlobalID);
        }

        public override void OnLoadState(IDictionary<string, object> storage)
        {
            base.OnLoadState(storage);
            // Looks the saved GlobalID up in the list as it is at this moment, so the item is
            // found only if the list is already loaded; otherwise CurrentBEZPERS becomes null.
            CurrentBEZPERS = BezugsPersonList.FirstOrDefault(x => x.GlobalID == storage.Get<Guid>("CurrentItem"));
        }

        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();
            // Default "0" so the parameter always exists for the lookups in OnLoadDataAsync and
            // OnRefreshDataAsync.
            Parameters.Add("BewohnerID", "0");
        }

        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();

            // These keys must match the lookups in the command properties below.
            Commands.Add(new PageCommand("AddCommand", () => OnAddCommand()));
            Commands.Add(new PageCommand<Guid>("OpenCommand", (id) => OnOpenCommand(id)));
            Commands.Add(new PageCommand<Guid>("EditCommand", (id) => OnEditCommand(id)));
            Commands.Add(new PageCommand<Guid>("DeleteCommand", (id) => OnDeleteCommand(id)));
        }

        public PageCommand AddCommand
        {
            get
            {
                // Returns null until OnInitializeCommands has added the command.
                return (PageCommand)Commands.FirstOrDefault(x => x.Key == "AddCommand");
            }
        }

        public PageCommand<Guid> OpenCommand
        {
            get
            {
                return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "OpenCommand");
            }
        }
        public PageCommand<Guid> EditCommand
        {
            get
            {
                return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "EditCommand");
            }
        }
        public PageCommand<Guid> DeleteCommand
        {
            get
            {
                return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "DeleteCommand");
            }
        }


        protected override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();
            FeatureStates.Add(new FeatureState("ImportNewMediaFS"));
        }

        public FeatureState ImportNewMediaFS
        {
            get { return FeatureStates.FirstOrDefault(x => x.FeatureName == "ImportNewMediaFS"); }
        }

        #endregion

        #region Bindable Properties

        public ObservableCollection<BezugsPersonBO> BezugsPersonList
        {
            get
            {
                return _bezugsPersonList;
            }
            protected set
            {
                // Reference comparison: assigning the same collection instance raises no
                // notification.
                if (_bezugsPersonList == value)
                    return;
                _bezugsPersonList = value;
                OnPropertyChanged("BezugsPersonList");
            }
        }


        public CollectionView<BezugsPersonBO> FilteredBezugsPersonList
        {
            get
            {
                lock (_filteredBezugsPersonList_lock)
                {
                    if (_filteredBezugsPersonList == null)
                        _filteredBezugsPersonList = new CollectionView<BezugsPersonBO>(BezugsPersonList);
                    return _filteredBezugsPersonList;
                }
            }
        }

        public string FullTextSearch
        {
            get
            {
                return _fullTextSearch;
            }
            set
            {
                // Equal text, and any change while Status is Loading, is dropped without notifying
                // or refiltering.
                if (string.Equals(value, this.FullTextSearch))
                    return;
                if (Status == EnumViewLogicState.Loading)
                    return;
                _fullTextSearch = value;
                OnPropertyChanged("FullTextSearch");
                UpdateFilter();
            }
        }

        public BezugsPersonBO CurrentBEZPERS
        {
            get
            {
                return _currentBEZPERS;
            }
            set
            {
                if (_currentBEZPERS == value)
                    return;
                _currentBEZPERS = value;
                OnPropertyChanged("CurrentBEZPERS");
            }
        }
        #endregion

        #region logic

        /// <summary>
        /// A non-empty search text shows entries whose surname or first name contains it; an empty
        /// text shows all, sorted by surname.
        /// </summary>
        private void UpdateFilter()
        {
            var txtlower = FullTextSearch?.ToLower();
            Predicate<BezugsPersonBO> fulltextcond;


            if ((string.IsNullOrEmpty(FullTextSearch)))
                fulltextcond = b => true;
            else
                fulltextcond = b => ((b.BO.Name ?? string.Empty) + " " + (b.BO.Vorname ?? string.Empty)).ToLower().Contains(txtlower);

            // Both assignments go to the same lazily created view; its order is by Name alone, not
            // Name plus Vorname as in LoadBezugsPersonList.
            FilteredBezugsPersonList.Filter = (b) => fulltextcond(b);
            FilteredBezugsPersonList.OrderBy = (b) => b.BO.Name;

        }
        #endregion

        #region Commands

        public void OnAddCommand()
        {
            // Passes the resident id and CreateNew "1"; no BezugsPersonID is given.
            NavigateToAsync("BEZUGSPERSONEN_EDIT", PrepareParams("BewohnerID", _bewohnerid, "CreateNew","1"));
        }

        public void OnOpenCommand(Guid id)
        {
            // Unknown ids are ignored; the target is made current before navigating, so it stays
            // selected and is stored by OnSaveState.
            if (BezugsPersonList.FirstOrDefault(x => x.GlobalID == id) == null)
                return;
            CurrentBEZPERS = BezugsPersonList.FirstOrDefault(x => x.GlobalID == id);
            NavigateToAsync("BEZUGSPERSONEN_EDIT", PrepareParams("BezugsPersonID", id));
        }

        void OnEditCommand(Guid id)
        {
            if (BezugsPersonList.FirstOrDefault(x => x.GlobalID == id) == null)
                return;
            CurrentBEZPERS = BezugsPersonList.FirstOrDefault(x => x.GlobalID == id);
            // Same as OnOpenCommand, plus EditMode "1".
            NavigateToAsync("BEZUGSPERSONEN_EDIT", PrepareParams("BezugsPersonID", id, "EditMode","1"));
        }

        async void OnDeleteCommand(Guid id)
        {
            var item = BezugsPersonList.FirstOrDefault(x => x.GlobalID == id);
            if (item == null)
                return;

            // The prompt starts with an empty remark; nothing changes unless the request comes
            // back with Chosen set.
            var args = new BrowseLoschBemerkungArgs(string.Empty);
            await base.RequestViewAction(args);
            if (args.Chosen)
            {
                // Deactivates rather than deletes: the record is written back with IsActive false,
                // the current user's ID and time, and a remark of local time in general format,
                // the user's Kuerzel2 and the entered text.
                item.BO.IsActive = false;
                item.BO.ModifiedBy = EDKMApplicationSource.Application.CurrentUser.ID;
                item.BO.ModifiedOn = DateTime.Now;
                item.BO.LoschBemerkung = string.Format("{0:G} {1} {2}", DateTimeOffset.Now.LocalDateTime,EDKMApplicationSource.Application.CurrentUser.BO.Kuerzel2,args.Bemerkung);
                var res = await EDKMApplicationSource.Application.CoreBackend.WriteBezugsPerson(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, item);

                // Removed from the list only after a successful write; enable states are then
                // recomputed.
                if (res != null && !res.HasError)
                {
                    this.BezugsPersonList.Remove(item);
                    EnableDisable();
                }
            }
        }

        #endregion
        #region viewlogic

        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();

            // Back is always disabled on this view.
            GoBackCommand.Enabled = false;
            // Add, Edit and Delete each need their own right from the user's rights for ViewID
            // (Insert, Reiterset, Update) and are off in emergency mode; Open is always enabled.
            AddCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !EDKMApplicationSource.Application.EmergencyMode;
            OpenCommand.Enabled = true;
            EditCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Reiterset && !EDKMApplicationSource.Application.EmergencyMode;
            DeleteCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update && !EDKMApplicationSource.Application.EmergencyMode;
            // Per-item flags copy the command states, so every row shows the same edit and delete
            // availability.
            foreach (var item in BezugsPersonList)
            {
                item.EditEnabled = EditCommand.Enabled;
                item.DeleteEnabled = DeleteCommand.Enabled;
            }
        }

        #endregion
    }

}
