/*
 * Shows a searchable list of users in a dialog and reports the chosen user's ID back to the
 * caller. The data context pairs the full user list (Item1) with the selected ID (Item2), and the
 * dialog's result starts as Cancel. Typing text replaces the grid's source with a filtered view of
 * Item1. Each text change clears the selection and disables Choose. Selecting a row stores that
 * user's ID in Item2 and enables Choose, which sets the result to Ok and dismisses. The event
 * handlers attached while building the bindings are detached again when the dialog is dismissed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Text;
using AndroidX.Fragment.App;

using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Android;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using Syncfusion.SfDataGrid;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Item1 of the data context is the complete list to search; Item2 receives the chosen user's
    /// ID, or stays null when nothing is chosen.
    /// </summary>
    public class UserBrowseDialog : EDKMDialogBase<WriteableTuple<List<UserBO>, int?>>
    {
        private SfDataGrid _userList;
        private Button _chooseButton;
        private EditText _searchEditText;

        public UserBrowseDialog(FragmentActivity parentActivity) : base(parentActivity)
        {

        }
        protected override int ContentViewID => Resource.Layout.UserBrowseDialog;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Starting as Cancel with no ID means any way of closing other than the Choose button
            // reports no selection to the caller.
            DataContext.Result = DialogResultEnum.Cancel;
            DataContext.Data.Item2 = null;
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.UserBrowseDialog_Title), "UserBrowsePopupView_Browse", "Browse user");
            UICustMgr.CustomizeElement(Activity, FindViewById<Button>(Resource.Id.UserBrowseDialog_ChooseButton), "Global_Choose", "Choose");
        }



        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();
            // The grid is created in code rather than taken from the layout; it is added to the
            // layout's list container further down.
            _userList = new SfDataGrid(Activity);

            _userList.SelectionChanged += _userList_SelectionChanged;
            _userList.AutoGenerateColumns = false;
            _userList.SelectionMode = Syncfusion.SfDataGrid.SelectionMode.Single;
            _userList.ColumnSizer = Syncfusion.SfDataGrid.ColumnSizer.Auto;
            _userList.HeaderRowHeight = 30;
            // The grid stays empty until search text is entered, so no users are shown when the
            // dialog opens.
            _userList.ItemsSource = new List<UserBO>();
            _userList.GridStyle = new EDKMDataGridStyle();

            // Set column style
            var kuerzelColumn = new GridTextColumn()
            {
                MappingName = "BO.Kuerzel",
                HeaderText = EDKMApplication.Current.GetStringTranslation("UserBrowsePopupView_Kuerzel", "Shortname"),
                Width = 100,
                CellTextSize = Misc.PxToFontDp(Activity.Resources.GetDimension(Resource.Dimension.Normal)),
                HeaderCellTextSize = Misc.PxToFontDp(Activity.Resources.GetDimension(Resource.Dimension.Normal)),
                HeaderTextAlignment = GravityFlags.Center,
                TextAlignment = GravityFlags.CenterVertical | GravityFlags.Left,
            };

            var nameColumn = new GridTextColumn()
            {
                MappingName = "BO.Name",
                HeaderText =  EDKMApplication.Current.GetStringTranslation("UserBrowsePopupView_Nachname", "Surname"),
                Width = 200,
                CellTextSize = Misc.PxToFontDp(Activity.Resources.GetDimension(Resource.Dimension.Normal)),
                HeaderCellTextSize = Misc.PxToFontDp(Activity.Resources.GetDimension(Resource.Dimension.Normal)),
                HeaderTextAlignment = GravityFlags.Center,
                TextAlignment = GravityFlags.CenterVertical | GravityFlags.Left,
            };

            var vornameColumn = new GridTextColumn()
            {
                MappingName = "BO.Vorname",
                HeaderText =  EDKMApplication.Current.GetStringTranslation("UserBrowsePopupView_Vorname", "Firstname"),
                Width = 200,
                CellTextSize = Misc.PxToFontDp(Activity.Resources.GetDimension(Resource.Dimension.Normal)),
                HeaderCellTextSize = Misc.PxToFontDp(Activity.Resources.GetDimension(Resource.Dimension.Normal)),
                HeaderTextAlignment = GravityFlags.Center,
                TextAlignment = GravityFlags.CenterVertical | GravityFlags.Left,
            };

            // Trailing column with no bound property, no header and a width of 1, added after the
            // three data columns.
            var fillColumn = new GridTextColumn()
            {
                MappingName = "",
                HeaderText = "",
                Width = 1
            };

            // Column order on screen is shortname, surname, first name, then the empty column.
            _userList.Columns.Add(kuerzelColumn);
            _userList.Columns.Add(nameColumn);
            _userList.Columns.Add(vornameColumn);
            _userList.Columns.Add(fillColumn);

            FindViewById<RelativeLayout>(Resource.Id.UserBrowseDialog_UserListLayout).AddView(_userList);

            _searchEditText = FindViewById<EditText>(Resource.Id.UserBrowseDialog_SearchText);
            _searchEditText.TextChanged += Searchtext_TextChanged;

            _chooseButton = FindViewById<Button>(Resource.Id.UserBrowseDialog_ChooseButton);
            // Disabled until a row holding a user is selected, so Choose can't be pressed with
            // Item2 still null.
            _chooseButton.Enabled = false;
            _chooseButton.Click += Choosebutton_Click;
        }

        private void Searchtext_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Whitespace-only input counts as empty and clears the grid instead of matching every
            // user.
            if (string.IsNullOrWhiteSpace(_searchEditText.Text))
            {
                _userList.ItemsSource = new List<UserBO>();
            }
            else
            {
                // Search text is trimmed and lowercased, then matched as a substring of first
                // name, surname or login, skipping null or empty fields; the shortname column is
                // not searched. Example: " Mül " becomes "mül" and matches a surname "Müller".
                _userList.ItemsSource = new CollectionView<UserBO>(DataContext.Data.Item1,
                    x => (!string.IsNullOrEmpty(x.BO.Vorname) && x.BO.Vorname.ToLower().Contains(_searchEditText.Text.ToLower().Trim()))
                         || (!string.IsNullOrEmpty(x.BO.Name) && x.BO.Name.ToLower().Contains(_searchEditText.Text.ToLower().Trim()))
                         || (!string.IsNullOrEmpty(x.BO.Login) && x.BO.Login.ToLower().Contains(_searchEditText.Text.ToLower().Trim())));
            }

            // A new source invalidates any earlier selection, so the ID picked from the previous
            // results is dropped and Choose is disabled until a new row is picked.
            _userList.SelectedIndex = -1;
            DataContext.Data.Item2 = null;
            _chooseButton.Enabled = false;
        }


        public override void OnDismiss(IDialogInterface dialog)
        {
            base.OnDismiss(dialog);

            // Detaches the three handlers attached in OnCreateBindings.
            _userList.SelectionChanged -= _userList_SelectionChanged;
            _chooseButton.Click -= Choosebutton_Click;
            _searchEditText.TextChanged -= Searchtext_TextChanged;
        }

        private void _userList_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            // Only a selected UserBO sets an ID; no selection or a non-UserBO item both leave
            // Item2 null with Choose disabled.
            if (_userList.SelectedItem != null)
            {
                if (_userList.SelectedItem is UserBO user)
                {
                    DataContext.Data.Item2 = user.ID;
                    _chooseButton.Enabled = true;
                }
                else
                {
                    DataContext.Data.Item2 = null;
                    _chooseButton.Enabled = false;
                }
            }
            else
            {
                DataContext.Data.Item2 = null;
                _chooseButton.Enabled = false;
            }
        }

        private void Choosebutton_Click(object sender, EventArgs e)
        {
            // Item2 already holds the ID set by the selection handler, so only the result has to
            // change before closing.
            DataContext.Result = DialogResultEnum.Ok;
            Dismiss();
        }
    }
}
