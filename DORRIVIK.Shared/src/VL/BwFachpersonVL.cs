/*
 * Shows the BwFachperson links of one resident, taken from the BewohnerID parameter. The first
 * load clears the list and fills it from the backend, newest CreatedOn first. Refreshes instead
 * sync the existing rows by GlobalID and keep a valid selection. Local change events either merge
 * a single changed row or start a background refresh. Commands open the edit page with the
 * matching parameters, or mark a row inactive with a deletion remark and write it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.VL
{
    public class BwFachpersonVL : EDKMViewLogicBase
    {
        #region creation & destruction
        public BwFachpersonVL()
        {
        }

        #endregion


        #region view handle & identification

        protected override string ViewID
        {
            get { return "FACHPERS"; }
        }
        #endregion


        #region common methods

        /// <summary>
        /// Exposes the last parsed BewohnerID parameter to the base class.
        /// </summary>
        protected override int? BewohnerID
        {
            get { return _bewohnerid; }
        }

        /// <summary>
        /// This view always reports the same document category.
        /// </summary>
        protected override EnumDokumentKategorie? ExtDokumenteKategorie
        {
            get { return EnumDokumentKategorie.AerzeBewoh; }
        }

        #endregion


        #region event handling

        /// <summary>
        /// Any local change to the BwFachpersonBO list type reloads and syncs the whole list
        /// through LongActionAsync.
        /// </summary>
        protected override void OnLocalBOListChanged(Type t)
        {
            base.OnLocalBOListChanged(t);

            if (t == typeof(BwFachpersonBO))
            {
                LongActionAsync(RefreshBwFachpersons);
            }
        }

        /// <summary>
        /// A changed object is merged into the row with the same GlobalID. Null, other types (the
        /// check is for the exact type, so subclasses too) and rows not in the list are ignored.
        /// </summary>
        protected override void OnLocalBOChanged(object BO)
        {
            base.OnLocalBOChanged(BO);

            if (BO == null)
                return;

            if (BO.GetType() == typeof(BwFachpersonBO))
            {
                var changed = BO as BwFachpersonBO;
                var local = BwFachpersonList.FirstOrDefault(x => x.GlobalID == changed.GlobalID);
                if (local != null)
                    local.BO.Merge(changed.BO);
            }
        }

        /// <summary>
        /// A failed load returns null, which is replaced by an empty list, so the page then shows
        /// no rows.
        /// </summary>
        protected override async Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();

            Int32.TryParse(Parameters["BewohnerID"], out _bewohnerid);


            BwFachpersonList.Clear();
            foreach (var fp in await LoadBwFachpersonList(_bewohnerid) ?? new List<BwFachpersonBO>())
            {
                BwFachpersonList.Add(fp);
            }
        }

        /// <summary>
        /// Unlike the first load, a refresh keeps the existing row objects and syncs them in place.
        /// </summary>
        protected override async Task OnRefreshDataAsync()
        {
            await base.OnRefreshDataAsync();

            Int32.TryParse(Parameters["BewohnerID"], out _bewohnerid);

            await RefreshBwFachpersons();
        }

        /// <summary>
        /// The continuation runs on the UI task scheduler because it changes the bound collection
        /// and the selection.
        /// </summary>
        protected Task RefreshBwFachpersons()
        {
            return LoadBwFachpersonList(_bewohnerid).ContinueWith(t =>
            {
                var tmpitem = CurrentBWFACHPERSON;
                // A faulted or null load leaves both the list and the selection untouched.
                if (t.IsFaulted || t.Result == null)
                    return;

                var blist = t.Result;
                BwFachpersonList.SyncList(blist, x => x.GlobalID, (target, source) =>
                    {
                        // A row is merged only when the fetched copy is newer. For example, a
                        // local 10:00 and a fetched 10:05 merges, but two 10:00 stamps keep the
                        // local values.
                        if (target.BO.ModifiedOn < source.BO.ModifiedOn)
                            target.BO.Merge(source.BO);
                    },
                    (item1, item2) =>
                    {
                        // inverse
                        if (item1.BO.CreatedOn > item2.BO.CreatedOn)
                            return -1;

                        // The comparer returns -1 when item1 is newer, so newer CreatedOn values
                        // sort first, matching LoadBwFachpersonList.
                        if (item1.BO.CreatedOn < item2.BO.CreatedOn)
                            return 1;

                        return 0;
                    });

                // If the previously selected row is gone, the selection moves to the first row, or
                // to null when the list is empty.
                if (tmpitem != null && BwFachpersonList.FirstOrDefault(x => x == tmpitem) == null)
                {
                    CurrentBWFACHPERSON = BwFachpersonList.FirstOrDefault();
                }

            }, Application.UITaskScheduler);
        }

        /// <summary>
        /// Returns a new list sorted newest CreatedOn first, or null for a null or failed response.
        /// </summary>
        public async Task<List<BwFachpersonBO>> LoadBwFachpersonList(Int32 bewohnerid)
        {
            var resp = await Application.CoreBackend.GetBwFachpersonList(Application.CurrentAccount, Application.CurrentMandant, bewohnerid, true);

            if (resp == null || resp.HasError)
                return null;

            return new List<BwFachpersonBO>(resp.Payload.OrderByDescending(x => x.BO.CreatedOn));
        }

        #endregion


        #region session state handling

        public override void OnSaveState(IDictionary<string, object> storage)
        {
            base.OnSaveState(storage);

            // Only the selected row's GlobalID is stored, not the row itself.
            if (CurrentBWFACHPERSON != null)
                storage.Set("CurrentItem", CurrentBWFACHPERSON.GlobalID);

        }

        public override void OnLoadState(IDictionary<string, object> storage)
        {
            base.OnLoadState(storage);

            // The GUID is looked up in the current list; if no row matches, the selection becomes
            // null.
            CurrentBWFACHPERSON = BwFachpersonList.FirstOrDefault(x => x.GlobalID == storage.Get<string, Guid>("CurrentItem"));

        }
        #endregion


        #region parameter handling

        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();

            // Parsed again on each load and refresh, so a changed parameter takes effect then.
            Parameters.Add("BewohnerID", "0");

        }

        #endregion


        #region commands handling

        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();

            Commands.Add(new PageCommand("AddCommand", new Action(OnAddCommand)));
            // Open, Edit and Delete receive the row's GlobalID as their parameter.
            Commands.Add(new PageCommand<Guid>("OpenCommand", OnOpenCommand));
            Commands.Add(new PageCommand<Guid>("EditCommand", OnEditCommand));
            Commands.Add(new PageCommand<Guid>("DeleteCommand", OnDeleteCommand));
        }

        #endregion


        #region public properties

        public PageCommand AddCommand
        {
            get { return (PageCommand)Commands.FirstOrDefault(x => x.Key == "AddCommand"); }
        }

        public PageCommand<Guid> OpenCommand
        {
            get { return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "OpenCommand"); }
        }

        public PageCommand<Guid> EditCommand
        {
            get { return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "EditCommand"); }
        }

        public PageCommand<Guid> DeleteCommand
        {
            get { return (PageCommand<Guid>)Commands.FirstOrDefault(x => x.Key == "DeleteCommand"); }
        }
        #endregion


        #region feature states handling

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


        #region public properties

        public ObservableCollection<BwFachpersonBO> BwFachpersonList
        {
            get { return _BwFachpersonList; }
            protected set
            {
                if (value == BwFachpersonList)
                    return;

                _BwFachpersonList = value;
                OnPropertyChanged("BwFachpersonList");
            }
        }

        public BwFachpersonBO CurrentBWFACHPERSON
        {
            get { return _currentBWFACHPERSON; }
            set
            {
                if (value == CurrentBWFACHPERSON)
                    return;

                _currentBWFACHPERSON = value;
                OnPropertyChanged("CurrentBWFACHPERSON");
            }
        }

        #endregion


        #region command handlers

        public void OnAddCommand()
        {
            // CreateNew "1" makes the edit page ask the backend for a new record for this
            // resident.
            NavigateToAsync("FACHPERS_EDIT", PrepareParams("BewohnerID", _bewohnerid, "CreateNew", "1"));
        }

        void OnOpenCommand(Guid id)
        {
            // An unknown GUID is ignored; a found row becomes the selection before navigating.
            var item = BwFachpersonList.FirstOrDefault(x => x.GlobalID == id);

            if (item == null)
                return;

            CurrentBWFACHPERSON = item;

            NavigateToAsync("FACHPERS_EDIT", PrepareParams("BwFachpersonID", item.GlobalID));
        }

        public void OnEditCommand(Guid id)
        {
            var item = BwFachpersonList.FirstOrDefault(x => x.GlobalID == id);

            if (item == null)
                return;

            CurrentBWFACHPERSON = item;

            // Same as opening, plus EditMode "1".
            NavigateToAsync("FACHPERS_EDIT", PrepareParams("BwFachpersonID", item.GlobalID, "EditMode", "1"));
        }

        private async void OnDeleteCommand(Guid id)
        {
            var item = BwFachpersonList.FirstOrDefault(x => x.GlobalID == id);

            if (item == null)
                return;

            // The dialog starts with an empty remark.
            BrowseLoschBemerkungArgs args = new BrowseLoschBemerkungArgs(String.Empty);

            await RequestViewAction(args);

            // The row is marked inactive rather than removed on the backend, and leaves the local
            // list only after a successful write.
            if (args.Chosen)
            {
                item.BO.IsActive = false;
                item.BO.ModifiedBy = Application.CurrentUser.ID;
                item.BO.ModifiedOn = DateTime.Now;
                // The remark starts with the local time in general format and the user's Kuerzel2,
                // followed by the entered text.
                item.BO.LoschBemerkung = String.Format("{0:G} {1} {2}", DateTimeOffset.Now.LocalDateTime, Application.CurrentUser.BO.Kuerzel2, args.Bemerkung);

                var resp = await Application.CoreBackend.WriteBwFachperson(Application.CurrentAccount, Application.CurrentMandant, item);

                if (resp == null || resp.HasError)
                    return;

                BwFachpersonList.Remove(item);
                EnableDisable();
            }
        }
        #endregion


        #region enable & disable handling

        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();

            GoBackCommand.Enabled = false;
            // Add needs Insert, while Edit and Delete need Update; all three are off in emergency
            // mode, and Open is always on.
            AddCommand.Enabled = Application.CurrentUser.GetAccessRight(ViewID).Insert && !Application.EmergencyMode;
            OpenCommand.Enabled = true;
            EditCommand.Enabled = Application.CurrentUser.GetAccessRight(ViewID).Update && !Application.EmergencyMode;
            DeleteCommand.Enabled = Application.CurrentUser.GetAccessRight(ViewID).Update && !Application.EmergencyMode;

            // The flags are copied onto the rows present now; rows added later keep their own
            // flags until the next run.
            foreach (var x in BwFachpersonList)
            {
                x.EditEnabled = EditCommand.Enabled;
                x.DeleteEnabled = DeleteCommand.Enabled;
            }
        }

        #endregion


        #region protected data members
        /// <summary>
        /// 0 when the parameter is missing or not a number.
        /// </summary>
        public int _bewohnerid = 0;

        public BwFachpersonBO _currentBWFACHPERSON = null;
        /// <summary>
        /// Created once here; OnLoadDataAsync clears and refills this same instance.
        /// </summary>
        public ObservableCollection<BwFachpersonBO> _BwFachpersonList = new ObservableCollection<BwFachpersonBO>();

        #endregion

    }
}
