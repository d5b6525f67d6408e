/*
 * Drives the resident screen. On load it resolves the resident from the BewohnerID parameter,
 * first from the application's current resident list and otherwise from the backend, and rebuilds
 * the menu from the backend's menu definitions with entries nested under their folder groups. On
 * first arrival it opens the first real page entry. Every page is opened through OpenTarget, which
 * always puts the resident ID in front of the target's own parameters. Stepping left or right, or
 * picking a resident in the browse dialog, replaces _bewohnerid, reloads the resident and reopens
 * the selected page for the new one. The resident shown is also written to
 * Application.CurrentBewohner and added to the recent list, so other screens see the same
 * resident.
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
    /// Resident screen: the resident menu (CoreBackend.GetBewohnerMenuItems, folders as groups) whose
    /// entries open the documentation screens of the resident in the view's content area, and the
    /// stepping through the residents of the list the screen was opened from.
    /// </summary>
    public class BewohnerVL : EDKMViewLogicBase
    {
        /// <summary>
        /// The collection is never replaced, only cleared and refilled, so bindings to MenuItems
        /// stay attached across reloads.
        /// </summary>
        private ObservableCollection<IMenuItem> _menuItems = new ObservableCollection<IMenuItem>();
        private IMenuItem _currentMenuItem;
        private BewohnerBO _currentBewohner;
        /// <summary>
        /// Decides which resident is shown: set from the parameter on load and by ChangeBewohner,
        /// and read by BewohnerID, OpenTarget and NeighbourBewohner.
        /// </summary>
        [ViewLogicState]
        private int _bewohnerid;

        protected override string ViewID => "BewohnerView";

        protected override int? BewohnerID => _bewohnerid;

        protected override EnumDokumentKategorie? ExtDokumenteKategorie => EnumDokumentKategorie.Bewohner;

        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();

            // Default so that the lookup in OnLoadDataAsync finds the key even when the caller
            // passes no resident.
            Parameters.Add("BewohnerID", "0");
        }

        protected override async Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();

            // An unparsable value leaves _bewohnerid at 0, because TryParse sets its out argument
            // to 0 when it fails.
            int.TryParse(Parameters["BewohnerID"], out _bewohnerid);
            await LoadBewohner();

            // Cleared before the backend call, so a failed request leaves an empty menu and not
            // the entries of an earlier resident.
            MenuItems.Clear();
            var res = await Application.CoreBackend.GetBewohnerMenuItems(Application.CurrentAccount, Application.CurrentMandant, true);
            if (res == null || res.HasError)
                return;

            // Folders are built in a first pass, so an entry can find its folder even when the
            // folder's SeqNr comes after its own.
            var groups = new Dictionary<Guid, GroupMenuItem>();
            // Sorting by SeqNr fixes the order of both top-level items and sub-items; definitions
            // with SeqNr 3, 1, 2 are added as 1, 2, 3.
            var defs = res.Payload.Select(x => x.BO).OrderBy(x => x.SeqNr).ToList();
            foreach (var def in defs.Where(x => x.IsFolder))
                groups[def.GlobalID] = new GroupMenuItem() { ID = def.GlobalID, Name = def.ViewID, DisplayName = def.Caption, ShortName = def.Caption, SeqNr = def.SeqNr, IconName = def.ViewID };
            foreach (var def in defs)
            {
                // A folder reuses the group object from the first pass, so sub-items already added
                // to it are kept.
                IMenuItem item = def.IsFolder ? (IMenuItem)groups[def.GlobalID]
                    : new PageMenuItem() { ID = def.GlobalID, Name = def.ViewID, DisplayName = def.Caption, ShortName = def.Caption, SeqNr = def.SeqNr, IconName = def.ViewID, Target = def.ViewID };
                // An entry under a folder of this menu goes into the folder; all others are top level.
                if (groups.TryGetValue(def.Parent, out var group) && group != item)
                    group.SubItems.Add(item);
                else
                    MenuItems.Add(item);
            }
        }

        protected override void OnNavigatedTo(bool navigatedBack)
        {
            base.OnNavigatedTo(navigatedBack);

            // The content area starts with the first screen of the menu.
            if (!navigatedBack && CurrentMenuItem == null)
            {
                // Looks only one level deep: a group contributes its sub-items and a top-level
                // item contributes itself. The back entry is skipped, so the screen never opens by
                // leaving.
                var first = MenuItems.SelectMany(x => x is GroupMenuItem g ? g.SubItems : new List<IMenuItem>() { x }).OfType<PageMenuItem>().FirstOrDefault(x => x.Target != "_Back");
                // With no page in the menu, the content area stays empty.
                if (first != null)
                    OnMenuItemCommand(first);
            }
        }

        private async Task LoadBewohner()
        {
            // The backend is asked only when the resident is missing from the list the screen was
            // opened from.
            var bewohner = Application.CurrentBewohnerList.FirstOrDefault(x => x.ID == _bewohnerid);
            if (bewohner == null)
            {
                var res = await Application.CoreBackend.GetBewohner(Application.CurrentAccount, _bewohnerid);
                if (res != null && !res.HasError)
                    bewohner = res.Payload;
            }
            // Set even when null, so a failed lookup clears the previous resident instead of
            // keeping it on screen.
            CurrentBewohner = bewohner;
            Application.CurrentBewohner = bewohner;
            if (bewohner != null)
                Application.AddRecentBewohner(bewohner.ID);
        }

        /// <summary>
        /// Shows another resident on the screen that is open.
        /// </summary>
        private async Task ChangeBewohner(BewohnerBO bewohner)
        {
            // Null comes from NeighbourBewohner at the ends of the list or from a browse dialog
            // with no selection; the same ID would only reload what is already shown.
            if (bewohner == null || bewohner.ID == _bewohnerid)
                return;

            _bewohnerid = bewohner.ID;
            // The parameter is kept in step with the field, so a later data load shows the new
            // resident and not the one the screen was opened with.
            Parameters["BewohnerID"] = bewohner.ID.ToString();
            await LoadBewohner();

            // Reopens the selected page for the new resident. With no page selected, the content
            // area is left as it is.
            if (CurrentMenuItem is PageMenuItem page)
                await OpenTarget(page);
            // The neighbours have changed, so the left and right commands must be enabled or
            // disabled again.
            EnableDisable();
        }

        private async Task<bool> OpenTarget(PageMenuItem item)
        {
            // With _bewohnerid 42 and TargetParameter "Tab=2", this gives "BewohnerID=42&Tab=2";
            // with no TargetParameter, just "BewohnerID=42".
            var parameters = string.IsNullOrEmpty(item.TargetParameter) ? $"BewohnerID={_bewohnerid}" : $"BewohnerID={_bewohnerid}&{item.TargetParameter}";
            var args = new OpenTargetArgs(item.Target, parameters);
            await RequestViewAction(args);
            // The view's handler sets Navigated. When it stays false, OnMenuItemCommand leaves the
            // current selection unchanged.
            return args.Navigated;
        }

        #region Commands and feature states
        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();

            Commands.Add(new PageCommand<PageMenuItem>("MenuItemCommand", OnMenuItemCommand));
            Commands.Add(new PageCommand<GroupMenuItem>("GroupMenuItemCommand", OnGroupMenuItemCommand));
            // The neighbour is worked out when the command runs, not when it is registered.
            Commands.Add(new PageCommand("BewohnerLeftCommand", () => ChangeBewohner(NeighbourBewohner(-1))));
            Commands.Add(new PageCommand("BewohnerRightCommand", () => ChangeBewohner(NeighbourBewohner(1))));
            Commands.Add(new PageCommand("BewohnerBrowseCommand", OnBewohnerBrowseCommand));
        }

        /// <summary>
        /// Each access searches Commands by key, so these properties return null until
        /// OnInitializeCommands has registered the key, and OnEnableDisable depends on that order.
        /// </summary>
        public PageCommand<PageMenuItem> MenuItemCommand => (PageCommand<PageMenuItem>)Commands.FirstOrDefault(x => x.Key == "MenuItemCommand");
        public PageCommand<GroupMenuItem> GroupMenuItemCommand => (PageCommand<GroupMenuItem>)Commands.FirstOrDefault(x => x.Key == "GroupMenuItemCommand");
        public PageCommand BewohnerLeftCommand => (PageCommand)Commands.FirstOrDefault(x => x.Key == "BewohnerLeftCommand");
        public PageCommand BewohnerRightCommand => (PageCommand)Commands.FirstOrDefault(x => x.Key == "BewohnerRightCommand");
        public PageCommand BewohnerBrowseCommand => (PageCommand)Commands.FirstOrDefault(x => x.Key == "BewohnerBrowseCommand");

        protected override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();

            // The menu starts collapsed; only the "ToggleMenu" entry flips it.
            FeatureStates.Add(new FeatureState("MenuExpandedFS") { Visible = false });
        }

        public FeatureState MenuExpandedFS => FeatureStates.FirstOrDefault(x => x.FeatureName == "MenuExpandedFS");

        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();

            MenuItemCommand.Enabled = !AsyncLoadingInProgress;
            GroupMenuItemCommand.Enabled = !AsyncLoadingInProgress;
            // Disabled at the first resident for left and the last for right, and for both when
            // the shown resident is not in the list.
            BewohnerLeftCommand.Enabled = !AsyncLoadingInProgress && NeighbourBewohner(-1) != null;
            BewohnerRightCommand.Enabled = !AsyncLoadingInProgress && NeighbourBewohner(1) != null;
            BewohnerBrowseCommand.Enabled = !AsyncLoadingInProgress && Application.CurrentBewohnerList.Count > 0;
        }
        #endregion

        #region Properties
        public ObservableCollection<IMenuItem> MenuItems
        {
            get { return _menuItems; }
        }

        public IMenuItem CurrentMenuItem
        {
            get { return _currentMenuItem; }
            set
            {
                // Only one item is ever marked as selected, because the flag is cleared on the old
                // item before it is set on the new one.
                if (value == _currentMenuItem) return;
                if (_currentMenuItem != null)
                    _currentMenuItem.IsSelected = false;
                _currentMenuItem = value;
                if (_currentMenuItem != null)
                    _currentMenuItem.IsSelected = true;
                OnPropertyChanged();
            }
        }

        public BewohnerBO CurrentBewohner
        {
            get { return _currentBewohner; }
            protected set
            {
                if (value == _currentBewohner) return;
                _currentBewohner = value;
                OnPropertyChanged();
                // CurrentCaption is derived from the resident, so it is announced as changed too.
                OnPropertyChanged(nameof(CurrentCaption));
            }
        }

        /// <summary>
        /// Name of the resident shown, e.g. "Muster Anna".
        /// </summary>
        public override string CurrentCaption => new BewohnerNameConverter().Convert(CurrentBewohner, null, null);
        #endregion

        /// <summary>
        /// The resident before (-1) or after (1) the one shown in the resident list; null at its ends.
        /// </summary>
        private BewohnerBO NeighbourBewohner(int step)
        {
            var list = Application.CurrentBewohnerList;
            // When no resident matches, the lookup yields null, and the index < 0 check below
            // returns null.
            var index = list.IndexOf(list.FirstOrDefault(x => x.ID == _bewohnerid));
            // In a list of 5 with the shown resident at index 4, step 1 gives 5 >= 5, so null.
            if (index < 0 || index + step < 0 || index + step >= list.Count)
                return null;
            return list[index + step];
        }

        /// <summary>
        /// Special targets are handled before any navigation, and neither of them changes the
        /// selection.
        /// </summary>
        private async void OnMenuItemCommand(PageMenuItem item)
        {
            if (item == null)
                return;

            if (item.Target == "ToggleMenu")
            {
                MenuExpandedFS.Visible = !MenuExpandedFS.Visible;
                return;
            }
            // The menu's back entry leaves the resident.
            if (item.Target == "_Back")
            {
                await NavigateBackAsync();
                return;
            }

            // The item is marked as selected only when the navigation actually took place.
            if (await OpenTarget(item))
                CurrentMenuItem = item;
        }

        private void OnGroupMenuItemCommand(GroupMenuItem group)
        {
            // Clicking a group only expands or collapses it; nothing is opened.
            if (group != null)
                group.Expanded = !group.Expanded;
        }

        private async void OnBewohnerBrowseCommand()
        {
            // Passes a copy of the list with the current resident preselected. A dismissed dialog
            // or the same resident makes ChangeBewohner do nothing.
            var args = new BrowseBewohnerArgs(Application.CurrentBewohnerList.ToList(), CurrentBewohner);
            await RequestViewAction(args);
            await ChangeBewohner(args.SelectedBewohner);
        }
    }
}
