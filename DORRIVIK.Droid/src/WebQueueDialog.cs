/*
 * Takes one snapshot of the pending write items when the bindings are made and lists it; the list
 * does not follow queue changes while the dialog is open. A tap looks the item up in that snapshot
 * by position, puts its ID into DataContext.Data and closes. Close clears the data instead, so the
 * caller can rely on an ID only with Ok.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.WebQueue;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Lists the writes still to be sent, as the header's up counter counts them (operation, state, time of entry).
    /// Tapping one closes with Ok and that item's ID as the result data, so the caller can offer to
    /// undo it; the close button closes with Cancel and no ID.
    /// </summary>
    public class WebQueueDialog : EDKMDialogBase<int?>
    {
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();

        public WebQueueDialog(FragmentActivity parentActivity) : base(parentActivity)
        {
        }

        protected override int ContentViewID => Resource.Layout.WebQueueDialog;

        /// <summary>
        /// Selection target of the list binding; the click handler reads the tapped row from _items
        /// by position, not from this property.
        /// </summary>
        public WebQueueItem SelectedItem { get; set; }

        private ObservableCollection<WebQueueItem> _items;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            DataContext.Result = DialogResultEnum.Cancel;
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.titleTextView), "WebQueueInfo_Queue", "Show queue");
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.noDataTextView), "Global_NoData", "(no data available)");
            UICustMgr.CustomizeElement(Activity, FindViewById<Button>(Resource.Id.cancelButton), "Global_Close", "Close");
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            _items = new ObservableCollection<WebQueueItem>(WebQueueProcessor.Current.GetPendingWriteItems());
            // The no data text shows only for an empty snapshot.
            FindViewById<TextView>(Resource.Id.noDataTextView).Visibility = _items.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
            var list = FindViewById<ListView>(Resource.Id.items);
            SetupListViewBinding(list, _items, RenderItem, this, nameof(SelectedItem));
            list.ItemClick += List_ItemClick;
            FindViewById<Button>(Resource.Id.cancelButton).Click += CancelButton_Click;
        }

        private View RenderItem(WebQueueItem item, int position, IEnumerable<WebQueueItem> items, View convertView, ViewGroup parent)
        {
            var view = convertView ?? Activity.LayoutInflater.Inflate(Resource.Layout.WebQueueDialogItem, null);
            // Operation and state are shown as their enum names, untranslated.
            view.FindViewById<TextView>(Resource.Id.operationTextView).Text = item.OperationType.ToString();
            view.FindViewById<TextView>(Resource.Id.stateTextView).Text = item.State.ToString();
            // Creation time, formatted with the datetime format key.
            view.FindViewById<TextView>(Resource.Id.createdTextView).Text = _dateTimeCnv.Convert(item.CreatedOn, "datetime", null);
            return view;
        }

        private void List_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Ignores positions outside the snapshot and leaves the dialog open.
            if (e.Position < 0 || e.Position >= _items.Count)
                return;
            DataContext.Data = _items[e.Position].ID;
            DataContext.Result = DialogResultEnum.Ok;
            Dismiss();
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            // Cleared so Cancel never carries an ID, even one the caller put in.
            DataContext.Data = null;
            DataContext.Result = DialogResultEnum.Cancel;
            Dismiss();
        }
    }
}
