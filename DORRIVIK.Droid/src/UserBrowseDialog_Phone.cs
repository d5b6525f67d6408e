/*
 * Lets the user pick one user from the list in DataContext.Data.Item1 by typing a search text, and
 * reports the pick through the same data context. The grid starts empty and shows matches only
 * once the search box holds non-blank text, and every text change clears the selection. Selecting
 * a row stores that user's ID in Data.Item2 and enables the choose button, which sets Result to Ok
 * and closes the dialog. Closing any other way leaves the Cancel result and null ID set in
 * OnCreate.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using AndroidX.Fragment.App;
using ZXing.Mobile;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using Syncfusion.SfDataGrid;
using System;
using System.Collections.Generic;
using System.Linq;
using DORRIVIK.Shared.VL;
using Android.Widget;
using DORRIVIK.Localizations;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// The data context carries the full user list to search (Item1) and the chosen user's ID
    /// (Item2); Item2 is non-null exactly while the choose button is enabled.
    /// </summary>
    public class UserBrowseDialog_Phone : EDKMDialogBase<WriteableTuple<List<UserBO>, int?>>
    {
        public UserBrowseDialog_Phone(FragmentActivity parentActivity) : base(parentActivity)
        {
        }

        protected override int ContentViewID
        {
            get { return Resource.Layout.dialog_userbrowse_content; }
        }

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			DataContext.Result = DialogResultEnum.Cancel;
			// Even if Item2 arrives with a value, it is cleared here, so a cancelled dialog never
			// hands back an ID.
			DataContext.Data.Item2 = null;
		}

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();
		    Activity.CustomizeElement(FindViewById<TextView>(Resource.Id.tv_heading), "UserBrowsePopupView_Browse", "Browse user");
		    Activity.CustomizeElement(FindViewById<Button>(Resource.Id.bt_choose), "Global_Choose", "Choose");
        }

		private SfDataGrid _userList;

		private Button _chooseButton;
		private EditText _searchEditText;

		protected override void OnCreateBindings()
		{
			base.OnCreateBindings();

			_userList = new SfDataGrid(Activity);
			_userList.SelectionChanged += _userList_SelectionChanged;
			_userList.AutoGenerateColumns = false;
			_userList.SelectionMode = SelectionMode.Single;
			_userList.ColumnSizer = ColumnSizer.None;
		    _userList.HeaderRowHeight = 25;
		    // Starts with an empty source, so no users appear until the search handler replaces
		    // it.
		    _userList.ItemsSource = new List<UserBO>();
		    _userList.GridStyle = new EDKMDataGridStyle();
		    _userList.RowHeight = 25;
		    
		    // Columns map to nested paths on each UserBO row (BO.Kuerzel, BO.Name, BO.Vorname);
		    // AutoGenerateColumns is off, so only the four columns added here appear.
		    var shortNameColumn = new GridTextColumn
		    {
			    MappingName = "BO.Kuerzel",
			    HeaderText = EDKMApplication.Current.GetStringTranslation(
				    "UserBrowsePopupView_Kuerzel", 
				    "Shortname"),
			    Width = 70,
			    CellTextSize = Misc.PxToFontDp(Activity.Resources.GetDimension(Resource.Dimension.ListViewControlWithColumnsfontsize)),
			    HeaderCellTextSize = Misc.PxToFontDp(Activity.Resources.GetDimension(Resource.Dimension.ListViewControlWithColumnsfontsize)),
			    HeaderTextAlignment = GravityFlags.Center,
			    TextAlignment = GravityFlags.CenterVertical | GravityFlags.Left
		    };
		    _userList.Columns.Add(shortNameColumn);
		    
		    var surNameColumn = new GridTextColumn
		    {
			    MappingName = "BO.Name",
			    HeaderText = EDKMApplication.Current.GetStringTranslation(
				    "UserBrowsePopupView_Nachname", 
				    "Surname"),
			    Width = 140,
			    CellTextSize = Misc.PxToFontDp(Activity.Resources.GetDimension(Resource.Dimension.ListViewControlfontsize)),
			    HeaderCellTextSize = Misc.PxToFontDp(Activity.Resources.GetDimension(Resource.Dimension.ListViewControlWithColumnsfontsize)),
			    HeaderTextAlignment = GravityFlags.Center,
			    TextAlignment = GravityFlags.CenterVertical | GravityFlags.Left
		    };
		    _userList.Columns.Add(surNameColumn);

		    var firstNameColumn = new GridTextColumn
		    {
			    MappingName = "BO.Vorname",
			    HeaderText = EDKMApplication.Current.GetStringTranslation(
				    "UserBrowsePopupView_Vorname", 
				    "Firstname"),
			    Width = 85,
			    CellTextSize = Misc.PxToFontDp(Activity.Resources.GetDimension(Resource.Dimension.ListViewControlWithColumnsfontsize)),
 			    HeaderCellTextSize = Misc.PxToFontDp(Activity.Resources.GetDimension(Resource.Dimension.ListViewControlWithColumnsfontsize)),
			    HeaderTextAlignment = GravityFlags.Center,
			    TextAlignment = GravityFlags.CenterVertical | GravityFlags.Left
		    };
		    _userList.Columns.Add(firstNameColumn);
		    
		    var emptyColumn = new GridTextColumn
		    {
			    MappingName = String.Empty,
                HeaderText = string.Empty,
			    Width = 1
		    };
		    _userList.Columns.Add(emptyColumn);
		    
			FindViewById<RelativeLayout>(Resource.Id.wg_userlist).AddView(_userList);

			_searchEditText = FindViewById<EditText>(Resource.Id.et_search);
			_searchEditText.TextChanged += Searchtext_TextChanged;
			_chooseButton = FindViewById<Button>(Resource.Id.bt_choose);
			// Stays disabled until a row is selected, which keeps the button state and Item2 in
			// step.
			_chooseButton.Enabled = false;
			_chooseButton.Click += Choosebutton_Click;
		}

        private void Searchtext_TextChanged(object sender, TextChangedEventArgs e)
		{

            // Whitespace-only text clears the grid; otherwise the trimmed empty search text would
            // be contained in every non-empty field and list nearly all users.
            if (string.IsNullOrWhiteSpace(_searchEditText.Text))
		    {
			    _userList.ItemsSource = new List<UserBO>();
		    }
            else
            {
                // Matching is case-insensitive on first name, surname or login, with the search
                // text trimmed and lowercased inside the predicate: typing " Mü " becomes "mü" and
                // keeps a user whose Name is "Müller". Null or empty fields are skipped rather
                // than matched.
                _userList.ItemsSource = new CollectionView<UserBO>(
                    DataContext.Data.Item1, 
                    x => (!String.IsNullOrEmpty(x.BO.Vorname) && x.BO.Vorname.ToLower().Contains(_searchEditText.Text.ToLower().Trim()))
                         || (!String.IsNullOrEmpty(x.BO.Name) && x.BO.Name.ToLower().Contains(_searchEditText.Text.ToLower().Trim()))
                         || (!String.IsNullOrEmpty(x.BO.Login) && x.BO.Login.ToLower().Contains(_searchEditText.Text.ToLower().Trim())));
            }
            
			// Replacing the source invalidates any earlier pick, so the selection, the ID and the
			// button are reset together.
			_userList.SelectedIndex = -1;
			DataContext.Data.Item2 = null;
			_chooseButton.Enabled = false;
		}

		public override void OnDismiss(IDialogInterface dialog)
		{
			base.OnDismiss(dialog);
			// Detaches the three handlers attached in OnCreateBindings, after the base dismissal
			// has run.
			_userList.SelectionChanged -= _userList_SelectionChanged;
			_chooseButton.Click -= Choosebutton_Click;
			_searchEditText.TextChanged -= Searchtext_TextChanged;
		}
		
        void _userList_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
		{
			// Any case without a UserBO row, whether a null selection or another item type, clears
			// the ID and disables choosing.
			if (_userList.SelectedItem != null)
			{
				var user = _userList.SelectedItem as UserBO;
				if (user != null)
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
			// Result is set before Dismiss so it already reads Ok when the dismissal runs; Item2
			// already holds the ID from the selection handler.
			DataContext.Result = DialogResultEnum.Ok;
			Dismiss();
		}
    }
}
