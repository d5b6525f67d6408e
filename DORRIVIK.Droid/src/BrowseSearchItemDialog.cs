using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Text;
using Android.Widget;
using AndroidX.Fragment.App;
using Syncfusion.SfDataGrid;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// The search picker of a BrowseSearchItemArgs request: lists the rows its ListLoader finds for
    /// the typed text in its Columns (header, mapping, width), after the EmptyItemCreator's row that
    /// chooses none. Choose writes the selected row's KeySelector key (null for the empty row) to
    /// SelectedItemID and closes with Ok; any other close is Cancel and leaves SelectedItemID as it was.
    /// </summary>
    public class BrowseSearchItemDialog : EDKMDialogBase<BrowseSearchItemArgs>
    {
        /// <summary>
        /// Upper bound of the rows one search brings back.
        /// </summary>
        private const int MaxSearchResults = 100;

        private SfDataGrid _itemList;
        private Button _chooseButton;
        private EditText _searchEditText;
        private object _emptyItem;

        public BrowseSearchItemDialog(FragmentActivity parentActivity) : base(parentActivity)
        {
        }

        protected override int ContentViewID => Resource.Layout.dialog_userbrowse_content;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            DataContext.Result = DialogResultEnum.Cancel;
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();
            UICustMgr.CustomizeElement(Activity, FindViewById<Button>(Resource.Id.bt_choose), "Global_Choose", "Choose");
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            FindViewById<TextView>(Resource.Id.tv_heading).Text = DataContext.Data.Caption;
            _itemList = new SfDataGrid(Activity) { AutoGenerateColumns = false, SelectionMode = SelectionMode.Single, GridStyle = new EDKMDataGridStyle() };
            foreach (var column in DataContext.Data.Columns ?? Enumerable.Empty<(string, string, int)>())
                _itemList.Columns.Add(new GridTextColumn { HeaderText = column.Item1, MappingName = column.Item2, Width = column.Item3 });
            _itemList.SelectionChanged += ItemList_SelectionChanged;
            FindViewById<RelativeLayout>(Resource.Id.wg_userlist).AddView(_itemList);

            _searchEditText = FindViewById<EditText>(Resource.Id.et_search);
            _searchEditText.TextChanged += SearchText_TextChanged;
            _chooseButton = FindViewById<Button>(Resource.Id.bt_choose);
            _chooseButton.Enabled = false;
            _chooseButton.Click += ChooseButton_Click;
            Search();
        }

        private void SearchText_TextChanged(object sender, TextChangedEventArgs e)
        {
            Search();
        }

        /// <summary>
        /// A new list drops the selection (the grid clears it), so Choose waits for a new one. The
        /// answer of a search the user has typed past is dropped.
        /// </summary>
        private async void Search()
        {
            string text = _searchEditText.Text;
            var rows = new List<object>();
            object empty = DataContext.Data.EmptyItemCreator?.Invoke();
            if (DataContext.Data.EmptyItemCreator != null)
                rows.Add(empty);
            rows.AddRange(await DataContext.Data.ListLoader(text, MaxSearchResults) ?? new List<object>());
            if (text == _searchEditText.Text)
            {
                _emptyItem = empty;
                _itemList.ItemsSource = rows;
            }
        }

        private void ItemList_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            _chooseButton.Enabled = _itemList.SelectedItem != null;
        }

        private void ChooseButton_Click(object sender, EventArgs e)
        {
            DataContext.Data.SelectedItemID = _itemList.SelectedItem == _emptyItem ? null : DataContext.Data.KeySelector(_itemList.SelectedItem);
            DataContext.Result = DialogResultEnum.Ok;
            Dismiss();
        }
    }
}
