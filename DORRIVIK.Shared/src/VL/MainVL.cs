/*
 * Loads the account's main menu from the backend, sorts it by SeqNr into the bound MenuItems list,
 * and opens the first page entry in the content area the first time the view is shown. A menu
 * command either flips the MenuExpandedFS visibility (target "ToggleMenu") or asks the view to
 * open the entry's target, and the entry is marked selected only when the view reports that it
 * navigated. While the view is shown it listens for OpenBewohnerEventArgs broadcasts and opens the
 * resident screen with the announced ID. OnNavigatedTo relies on MenuItems already being filled to
 * find the first entry.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.VL
{
    /// <summary>
    /// Main menu after login: the entries of CoreBackend.GetMainMenu (resident list, recent residents,
    /// questions), each opened in the view's content area. A resident opened from the resident list
    /// shows the resident screen (BewohnerView).
    /// </summary>
    public class MainVL : EDKMViewLogicBase
    {
        /// <summary>
        /// The collection instance is never replaced; OnLoadDataAsync clears and refills it, so
        /// views bound to MenuItems keep their binding.
        /// </summary>
        private ObservableCollection<IMenuItem> _menuItems = new ObservableCollection<IMenuItem>();
        private IMenuItem _currentMenuItem;
        /// <summary>
        /// Kept in a field so the same delegate instance is given to SubscribeEvent and
        /// UnsubscribeEvent.
        /// </summary>
        private readonly Action<Type, BroadcastEventArgs> _openBewohnerHandler;

        public MainVL()
        {
            // The subscription is typed to OpenBewohnerEventArgs, so the args are cast to that
            // type to read the resident's ID.
            _openBewohnerHandler = (t, args) => OnOpenBewohner((args as OpenBewohnerEventArgs).BewohnerID);
        }

        protected override string ViewID => "MainView";

        public override string Caption => GetStringTranslation("Caption", "miamed2");

        protected override async Task OnLoadDataAsync()
        {
            await base.OnLoadDataAsync();

            // Cleared before the backend call, so a null or failed result leaves an empty menu
            // rather than the old entries.
            MenuItems.Clear();
            var res = await Application.CoreBackend.GetMainMenu(Application.CurrentAccount);
            if (res == null || res.HasError)
                return;

            // Entries with SeqNr 3, 1, 2 are added as 1, 2, 3.
            foreach (var item in res.Payload.OrderBy(x => x.SeqNr))
                MenuItems.Add(item);
        }

        protected override void OnNavigatedTo(bool navigatedBack)
        {
            base.OnNavigatedTo(navigatedBack);

            // The resident list runs inside this view; it announces the resident to open.
            EventBroadcaster.Current.SubscribeEvent<OpenBewohnerEventArgs>(_openBewohnerHandler);

            // The content area starts with the first entry (the resident list).
            if (!navigatedBack && CurrentMenuItem == null && MenuItems.FirstOrDefault() is PageMenuItem first)
                OnMenuItemCommand(first);
        }

        protected override void OnNavigatedFrom(bool navigatedBack)
        {
            base.OnNavigatedFrom(navigatedBack);

            EventBroadcaster.Current.UnsubscribeEvent<OpenBewohnerEventArgs>(_openBewohnerHandler);
        }

        private void OnOpenBewohner(int bewohnerid)
        {
            NavigateToAsync("BewohnerView", PrepareParams("BewohnerID", bewohnerid));
        }

        #region Commands and feature states
        protected override void OnInitializeCommands()
        {
            base.OnInitializeCommands();

            Commands.Add(new PageCommand<PageMenuItem>("MenuItemCommand", OnMenuItemCommand));
        }

        public PageCommand<PageMenuItem> MenuItemCommand => (PageCommand<PageMenuItem>)Commands.FirstOrDefault(x => x.Key == "MenuItemCommand");

        protected override void OnInitializeFeatureStates()
        {
            base.OnInitializeFeatureStates();

            FeatureStates.Add(new FeatureState("MenuExpandedFS") { Visible = false });
        }

        public FeatureState MenuExpandedFS => FeatureStates.FirstOrDefault(x => x.FeatureName == "MenuExpandedFS");

        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();

            // Back navigation stays off on this screen.
            GoBackCommand.Enabled = false;
            // Menu entries cannot be used while an asynchronous load is running.
            MenuItemCommand.Enabled = !AsyncLoadingInProgress;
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
                // Setting the same entry again does nothing. A new entry takes the IsSelected flag
                // from the old one, so at most one entry is flagged at a time.
                if (value == _currentMenuItem) return;
                if (_currentMenuItem != null)
                    _currentMenuItem.IsSelected = false;
                _currentMenuItem = value;
                if (_currentMenuItem != null)
                    _currentMenuItem.IsSelected = true;
                OnPropertyChanged();
            }
        }
        #endregion

        private async void OnMenuItemCommand(PageMenuItem item)
        {
            if (item == null)
                return;

            // "ToggleMenu" is handled here without asking the view; it only shows or hides the
            // expanded menu.
            if (item.Target == "ToggleMenu")
            {
                MenuExpandedFS.Visible = !MenuExpandedFS.Visible;
                return;
            }

            var args = new OpenTargetArgs(item.Target, item.TargetParameter);
            await RequestViewAction(args);
            // If the view could not open the target, the previous entry stays selected.
            if (args.Navigated)
                CurrentMenuItem = item;
        }
    }
}
