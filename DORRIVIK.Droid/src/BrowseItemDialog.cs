/*
 * Lets the user pick one entry from the id/text pairs of a BrowseItemArgs request, under the
 * request's caption. OnCreate presets Cancel. OnCreateBindings copies the pairs into an observable
 * collection, takes the pair whose id equals SelectedItemID as the binding's selection, and
 * renders each row as its text. A tap reads the pair at that position from the collection and
 * writes its id back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Lists the id/text pairs of the request; tapping one writes its id to SelectedItemID and
    /// closes with Ok. The cancel button closes with Cancel and leaves the selection as it was.
    /// </summary>
    public class BrowseItemDialog : EDKMDialogBase<BrowseItemArgs>
    {
        public BrowseItemDialog(FragmentActivity parentActivity) : base(parentActivity)
        {
        }

        protected override int ContentViewID => Resource.Layout.BrowseItemDialog;

        /// <summary>
        /// Target of the list's selection binding; the tapped row is taken from the click position.
        /// </summary>
        public Tuple<int, string> SelectedItem { get; set; }

        /// <summary>
        /// Copy of the request's pairs, indexed by the list view's row positions.
        /// </summary>
        private ObservableCollection<Tuple<int, string>> _items;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            DataContext.Result = DialogResultEnum.Cancel;
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();
            UICustMgr.CustomizeElement(Activity, FindViewById<Button>(Resource.Id.cancelButton), "Global_Cancel", "Cancel");
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            FindViewById<TextView>(Resource.Id.titleTextView).Text = DataContext.Data.Caption;
            // A null Items gives an empty list.
            _items = new ObservableCollection<Tuple<int, string>>(DataContext.Data.Items ?? Enumerable.Empty<Tuple<int, string>>());
            // First pair whose Item1 equals SelectedItemID. With no match this is null; with
            // duplicate ids it is the first of them.
            SelectedItem = _items.FirstOrDefault(x => x.Item1 == DataContext.Data.SelectedItemID);
            var list = FindViewById<ListView>(Resource.Id.items);
            SetupListViewBinding(list, _items, RenderItem, this, nameof(SelectedItem));
            list.ItemClick += List_ItemClick;
            FindViewById<Button>(Resource.Id.cancelButton).Click += CancelButton_Click;
        }

        private View RenderItem(Tuple<int, string> item, int position, IEnumerable<Tuple<int, string>> items, View convertView, ViewGroup parent)
        {
            var view = convertView ?? Activity.LayoutInflater.Inflate(Resource.Layout.simple_row, null);
            // A null pair or a null text renders as an empty row.
            view.FindViewById<TextView>(Resource.Id.textview).Text = item?.Item2 ?? string.Empty;
            return view;
        }

        private void List_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Keeps the indexer below from throwing for a position outside the collection.
            if (e.Position < 0 || e.Position >= _items.Count)
                return;
            // Only the id is written back, so when ids repeat the caller cannot tell which text
            // was tapped.
            DataContext.Data.SelectedItemID = _items[e.Position].Item1;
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
