/*
 * Looks up medications by search text on the backend and lets the user pick one from the result
 * list. SearchButton_Click fills the _items collection that the list view is bound to.
 * List_ItemClick turns the tapped row into an ID on the request and closes. Result starts as
 * Cancel, so only a tap on a row reports Ok.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Searches the server's catalogue for active medications by the typed text; tapping a found
    /// medication writes its ID to MedikamentID and closes with Ok. The cancel button closes with
    /// Cancel and leaves the ID as it was.
    /// </summary>
    public class MedikamentBrowseDialog : EDKMDialogBase<BrowseMedikamentArgs>
    {
        /// <summary>
        /// Upper bound of the rows one search brings back.
        /// </summary>
        private const int MaxSearchResults = 100;

        public MedikamentBrowseDialog(FragmentActivity parentActivity) : base(parentActivity)
        {
        }

        protected override int ContentViewID => Resource.Layout.MedikamentBrowseDialog;

        public LeiKatBO SelectedItem { get; set; }

        /// <summary>
        /// One collection for the dialog's whole life; searches clear and refill it rather than
        /// replace it, because the list binding holds this instance.
        /// </summary>
        private ObservableCollection<LeiKatBO> _items = new ObservableCollection<LeiKatBO>();
        private EditText _searchText;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            DataContext.Result = DialogResultEnum.Cancel;
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.titleTextView), "MedikamentBrowseDialog_Caption", "Medication");
            UICustMgr.CustomizeElement(Activity, FindViewById<Button>(Resource.Id.searchButton), "Global_Search", "Search");
            UICustMgr.CustomizeElement(Activity, FindViewById<Button>(Resource.Id.cancelButton), "Global_Cancel", "Cancel");
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            _searchText = FindViewById<EditText>(Resource.Id.searchEditText);
            var list = FindViewById<ListView>(Resource.Id.items);
            SetupListViewBinding(list, _items, RenderItem, this, nameof(SelectedItem));
            list.ItemClick += List_ItemClick;
            FindViewById<Button>(Resource.Id.searchButton).Click += SearchButton_Click;
            FindViewById<Button>(Resource.Id.cancelButton).Click += CancelButton_Click;
        }

        /// <summary>
        /// The old rows stay visible until the backend answers and are cleared only then. A null
        /// result, an error or a null payload leaves the list empty.
        /// </summary>
        private async void SearchButton_Click(object sender, EventArgs e)
        {
            var app = EDKMApplication.Current;
            // The typed text is passed as entered, with MaxSearchResults as the row limit.
            var result = await app.CoreBackend.SearchLeiKat(app.CurrentAccount, app.CurrentMandant, LeistungTypEnum.Medikament, null, null,
                _searchText.Text, true, false, MaxSearchResults);
            _items.Clear();
            if (result == null || result.HasError || result.Payload == null)
                return;
            foreach (var item in result.Payload)
                _items.Add(item);
        }

        private View RenderItem(LeiKatBO item, int position, IEnumerable<LeiKatBO> items, View convertView, ViewGroup parent)
        {
            var view = convertView ?? Activity.LayoutInflater.Inflate(Resource.Layout.simple_row, null);
            // A null item renders an empty row.
            view.FindViewById<TextView>(Resource.Id.textview).Text = item?.BO.Bezeichnung ?? string.Empty;
            return view;
        }

        private void List_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // A position outside the current rows is ignored and the dialog stays open.
            if (e.Position < 0 || e.Position >= _items.Count)
                return;
            // Only the ID is written back; SelectedItem, though bound to the list, is not read
            // here.
            DataContext.Data.MedikamentID = _items[e.Position].ID;
            DataContext.Result = DialogResultEnum.Ok;
            Dismiss();
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            DataContext.Result = DialogResultEnum.Cancel;
            Dismiss();
        }
    }
}
