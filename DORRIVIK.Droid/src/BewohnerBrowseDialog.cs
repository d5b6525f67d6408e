/*
 * Picks one resident from a BrowseBewohnerArgs request. OnCreate presets Cancel. OnCreateBindings
 * copies the request's list into an observable collection and binds it to the list view, with
 * SelectedBewohner as the selection target and RenderItem drawing each row. A tap reads the entry
 * at the tapped position from that same collection, so list positions and collection indexes must
 * stay aligned. The request changes only when a row is tapped.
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
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Lists the residents of the request (name and room); tapping one writes it to
    /// SelectedBewohner and closes with Ok. The cancel button closes with Cancel.
    /// </summary>
    public class BewohnerBrowseDialog : EDKMDialogBase<BrowseBewohnerArgs>
    {
        public BewohnerBrowseDialog(FragmentActivity parentActivity) : base(parentActivity)
        {
        }

        protected override int ContentViewID => Resource.Layout.BewohnerBrowseDialog;

        /// <summary>
        /// Selection target of the list binding, seeded from the request. The click handler does
        /// not read it; it writes the tapped entry to the request directly.
        /// </summary>
        public BewohnerBO SelectedBewohner { get; set; }

        /// <summary>
        /// Copy of the request's list, indexed by the list view's row positions.
        /// </summary>
        private ObservableCollection<BewohnerBO> _items;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            DataContext.Result = DialogResultEnum.Cancel;
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.titleTextView), "BewohnerBrowseDialog_Caption", "Residents");
            UICustMgr.CustomizeElement(Activity, FindViewById<Button>(Resource.Id.cancelButton), "Global_Cancel", "Cancel");
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            // A null list becomes an empty one, so the dialog opens with no rows. Copying the list
            // keeps later changes to the request's list out of the rows shown here.
            _items = new ObservableCollection<BewohnerBO>(DataContext.Data.BewohnerList ?? new List<BewohnerBO>());
            SelectedBewohner = DataContext.Data.SelectedBewohner;
            var list = FindViewById<ListView>(Resource.Id.items);
            SetupListViewBinding(list, _items, RenderItem, this, nameof(SelectedBewohner));
            list.ItemClick += List_ItemClick;
            FindViewById<Button>(Resource.Id.cancelButton).Click += CancelButton_Click;
        }

        private View RenderItem(BewohnerBO item, int position, IEnumerable<BewohnerBO> items, View convertView, ViewGroup parent)
        {
            // Reuses the recycled row view when one is passed in, and inflates simple_row only
            // otherwise.
            var view = convertView ?? Activity.LayoutInflater.Inflate(Resource.Layout.simple_row, null);
            // Joins last name, first name and room with single spaces and skips null or empty
            // parts, so ("A", "", "B") shows "A B". A null item shows an empty row.
            view.FindViewById<TextView>(Resource.Id.textview).Text = item == null ? string.Empty
                : string.Join(" ", new[] { item.BO.Nachname, item.BO.Vorname, item.BO.Zimmer }.Where(x => !string.IsNullOrEmpty(x)));
            return view;
        }

        private void List_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Keeps the indexer below from throwing for a position outside the collection.
            if (e.Position < 0 || e.Position >= _items.Count)
                return;
            DataContext.Data.SelectedBewohner = _items[e.Position];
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
