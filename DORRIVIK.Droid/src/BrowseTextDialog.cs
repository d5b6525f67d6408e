/*
 * Edits or shows one text value of a BrowseTextArgs request. OnCreate presets Cancel.
 * OnCreateBindings fills caption, label, text and hint from the request and disables the field
 * when ReadOnly is set. Because OkButton_Click checks ReadOnly again, a read-only request can
 * report Ok while its text stays exactly as it came in.
 */
using System;
using Android.OS;
using Android.Widget;
using AndroidX.Fragment.App;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Shows a caption, a label and one text field; Ok writes the field back to Data.Text unless the
    /// request is read only. Any other way of closing reports Cancel.
    /// </summary>
    public class BrowseTextDialog : EDKMDialogBase<BrowseTextArgs>
    {
        public BrowseTextDialog(FragmentActivity parentActivity) : base(parentActivity)
        {
        }

        protected override int ContentViewID => Resource.Layout.BrowseTextDialog;

        private EditText _text;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            DataContext.Result = DialogResultEnum.Cancel;
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();
            UICustMgr.CustomizeElement(Activity, FindViewById<Button>(Resource.Id.okButton), "Global_Ok", "Ok");
            UICustMgr.CustomizeElement(Activity, FindViewById<Button>(Resource.Id.cancelButton), "Global_Cancel", "Cancel");
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            FindViewById<TextView>(Resource.Id.titleTextView).Text = DataContext.Data.Caption;
            FindViewById<TextView>(Resource.Id.labelTextView).Text = DataContext.Data.Label;
            _text = FindViewById<EditText>(Resource.Id.textEdit);
            _text.Text = DataContext.Data.Text;
            _text.Hint = DataContext.Data.Hint;
            // Disabling the field stops typing, and the check in OkButton_Click keeps a read-only
            // request's text unchanged.
            _text.Enabled = !DataContext.Data.ReadOnly;

            FindViewById<Button>(Resource.Id.okButton).Click += OkButton_Click;
            FindViewById<Button>(Resource.Id.cancelButton).Click += CancelButton_Click;
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // ReadOnly is read at click time, so the request's current flag decides whether the
            // text is copied back.
            if (!DataContext.Data.ReadOnly)
                DataContext.Data.Text = _text.Text;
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
