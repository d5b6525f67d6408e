/*
 * DataContext.Data holds the ID of the chosen queue item; OnCreateBindings loads its write chain
 * once and enables Undo only when the chain has items. UndoButton_Click postpones every chain
 * item, asks the processor to undo the chain from its head, and closes with Ok only on Done.
 * Otherwise it resumes the head and shows a translated message, leaving the dialog open.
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
using DORRIVIK.Shared.WebQueue;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Shows a queued write with the writes that depend on it and offers to undo them. Undo first
    /// holds the whole chain back (postpones it), then removes it from the queue; when the chain
    /// cannot be undone, because a part was already sent or is being sent, its head is released
    /// again and the reason is shown. Close leaves the queue as it is.
    /// </summary>
    public class WebQueueItemUndoDialog : EDKMDialogBase<int?>
    {
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();

        public WebQueueItemUndoDialog(FragmentActivity parentActivity) : base(parentActivity)
        {
        }

        protected override int ContentViewID => Resource.Layout.WebQueueItemUndoDialog;

        public WebQueueItem SelectedItem { get; set; }

        private ObservableCollection<WebQueueItem> _chain;
        private Button _undoButton;
        private TextView _message;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            DataContext.Result = DialogResultEnum.Cancel;
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.titleTextView), "WebQueueItemUndoDialog_Caption", "Undo");
            UICustMgr.CustomizeElement(Activity, _undoButton, "WebQueueItemUndoDialog_Undo", "Undo");
            UICustMgr.CustomizeElement(Activity, FindViewById<Button>(Resource.Id.cancelButton), "Global_Close", "Close");
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            // Without an ID the chain is empty, so Undo starts disabled.
            _chain = new ObservableCollection<WebQueueItem>(DataContext.Data.HasValue
                ? WebQueueProcessor.Current.GetWriteChain(DataContext.Data.Value) : new List<WebQueueItem>());
            SetupListViewBinding(FindViewById<ListView>(Resource.Id.items), _chain, RenderItem, this, nameof(SelectedItem));
            _message = FindViewById<TextView>(Resource.Id.messageTextView);
            _message.Text = string.Empty;
            _undoButton = FindViewById<Button>(Resource.Id.undoButton);
            _undoButton.Enabled = _chain.Count > 0;
            _undoButton.Click += UndoButton_Click;
            FindViewById<Button>(Resource.Id.cancelButton).Click += CancelButton_Click;
        }

        private View RenderItem(WebQueueItem item, int position, IEnumerable<WebQueueItem> items, View convertView, ViewGroup parent)
        {
            var view = convertView ?? Activity.LayoutInflater.Inflate(Resource.Layout.WebQueueDialogItem, null);
            view.FindViewById<TextView>(Resource.Id.operationTextView).Text = item.OperationType.ToString();
            view.FindViewById<TextView>(Resource.Id.stateTextView).Text = item.State.ToString();
            view.FindViewById<TextView>(Resource.Id.createdTextView).Text = _dateTimeCnv.Convert(item.CreatedOn, "datetime", null);
            return view;
        }

        private async void UndoButton_Click(object sender, EventArgs e)
        {
            // Disabled for the whole run so a second tap cannot start another undo while awaiting;
            // it is not enabled again, so after a failure the dialog only offers Close.
            _undoButton.Enabled = false;
            // The first chain item is treated as the head; First() cannot throw here because the
            // button was enabled only for a non-empty chain.
            int headID = _chain.First().ID;
            bool postponed = true;
            // Iterates a copy of the chain. The compound &= uses the non-short-circuit &, so every
            // item is still postponed after one call returns false; postponed ends true only if
            // all calls did.
            foreach (var item in _chain.ToList())
                postponed &= await WebQueueProcessor.Current.PostponeItemAsync(item.ID);

            // A failed postpone skips the undo and is reported as already processed.
            var result = postponed ? WebQueueProcessor.Current.UndoItemChain(headID)
                : new WebQueueUndoResult() { Result = UndoResult.ItemAlreadyProcessed };
            if (result.Result == UndoResult.Done)
            {
                DataContext.Result = DialogResultEnum.Ok;
                Dismiss();
                return;
            }

            // The chain stays in the queue: its head is released so it is sent as before.
            WebQueueProcessor.Current.ResumePostponedOrFailedItem(headID);
            // ItemAlreadyProcessed gets its own text; every other result besides Done gets the
            // general one.
            _message.Text = result.Result == UndoResult.ItemAlreadyProcessed
                ? EDKMApplication.Current.GetStringTranslation("WebQueueItemUndoDialog_AlreadyProcessed", "The entry was already sent and cannot be undone.")
                : EDKMApplication.Current.GetStringTranslation("WebQueueItemUndoDialog_CannotBeUndone", "The entry cannot be undone.");
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            // Closes without touching the queue.
            DataContext.Result = DialogResultEnum.Cancel;
            Dismiss();
        }
    }
}
