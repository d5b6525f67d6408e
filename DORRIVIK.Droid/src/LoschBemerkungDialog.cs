/*
 * Edits a single text field. OnCreateBindings preloads the EditText with the request's current
 * Bemerkung, so a remark already in the request shows up for editing. OkButton_Click copies the
 * text back and reports Ok.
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
    /// Asks for the remark that goes with a deletion; Ok writes it to Data.Bemerkung. Any other way
    /// of closing reports Cancel, and the caller deletes nothing.
    /// </summary>
    public class LoschBemerkungDialog : EDKMDialogBase<BrowseLoschBemerkungArgs>
    {
        public LoschBemerkungDialog(FragmentActivity parentActivity) : base(parentActivity)
        {
        }

        protected override int ContentViewID => Resource.Layout.LoschBemerkungDialog;

        /// <summary>
        /// Kept as a field because OkButton_Click reads its text after binding.
        /// </summary>
        private EditText _bemerkung;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Set before the controls exist, so a dialog closed without either button still
            // reports Cancel.
            DataContext.Result = DialogResultEnum.Cancel;
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.titleTextView), "LoschBemerkungDialog_Caption", "Delete");
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.bemerkungLabel), "LoschBemerkungDialog_Bemerkung", "Remark:");
            UICustMgr.CustomizeElement(Activity, FindViewById<Button>(Resource.Id.okButton), "Global_Ok", "Ok");
            UICustMgr.CustomizeElement(Activity, FindViewById<Button>(Resource.Id.cancelButton), "Global_Cancel", "Cancel");
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            _bemerkung = FindViewById<EditText>(Resource.Id.bemerkungEdit);
            _bemerkung.Text = DataContext.Data.Bemerkung;
            FindViewById<Button>(Resource.Id.okButton).Click += OkButton_Click;
            FindViewById<Button>(Resource.Id.cancelButton).Click += CancelButton_Click;
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // Stored as typed, an empty field included; this method does not check whether a
            // remark was entered.
            DataContext.Data.Bemerkung = _bemerkung.Text;
            DataContext.Result = DialogResultEnum.Ok;
            Dismiss();
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            // Bemerkung keeps the value it had on opening, since the edited text is read only in
            // OkButton_Click.
            DataContext.Result = DialogResultEnum.Cancel;
            Dismiss();
        }
    }
}
