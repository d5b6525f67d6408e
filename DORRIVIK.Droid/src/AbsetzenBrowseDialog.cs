/*
 * Edits the stop date and remark held in a BrowseAbsetzenArgs request. OnCreate presets the result
 * to Cancel, so any way of closing other than Ok reports Cancel. OnCreateBindings copies the
 * request's date into a private working field and the remark into an edit text. The date picker
 * changes only the day of that working copy. OkButton_Click is the only place that copies both
 * values back to DataContext.Data, so the request stays untouched on cancel.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using AndroidX.Fragment.App;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Asks for the date a medication is stopped and a remark; Ok writes both back to the request.
    /// The date field opens a date picker; the time of day of the request is kept.
    /// </summary>
    public class AbsetzenBrowseDialog : EDKMDialogBase<BrowseAbsetzenArgs>
    {
        /// <summary>
        /// Static, so every instance shares it; it formats the stop date by calling Convert with
        /// the "date" parameter.
        /// </summary>
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();

        public AbsetzenBrowseDialog(FragmentActivity parentActivity) : base(parentActivity)
        {
        }

        protected override int ContentViewID => Resource.Layout.AbsetzenBrowseDialog;

        /// <summary>
        /// Working copy of the stop date. The picker edits this field, and it reaches the request
        /// only in OkButton_Click.
        /// </summary>
        private DateTimeOffset _date;
        private EditText _dateEdit;
        private EditText _bemerkung;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            DataContext.Result = DialogResultEnum.Cancel;
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.titleTextView), "AbsetzenDialog_Caption", "Stop");
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.dateLabel), "AbsetzenDialog_Datum", "Date:");
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.bemerkungLabel), "AbsetzenDialog_Bemerkung", "Remark:");
            UICustMgr.CustomizeElement(Activity, FindViewById<Button>(Resource.Id.okButton), "Global_Ok", "Ok");
            UICustMgr.CustomizeElement(Activity, FindViewById<Button>(Resource.Id.cancelButton), "Global_Cancel", "Cancel");
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            _date = DataContext.Data.AbsetzenDate;
            _dateEdit = FindViewById<EditText>(Resource.Id.dateEdit);
            _dateEdit.Text = _dateTimeCnv.Convert(_date, "date", null);
            _dateEdit.Click += DateEdit_Click;
            _bemerkung = FindViewById<EditText>(Resource.Id.bemerkungEdit);
            _bemerkung.Text = DataContext.Data.Bemerkung;
            FindViewById<Button>(Resource.Id.okButton).Click += OkButton_Click;
            FindViewById<Button>(Resource.Id.cancelButton).Click += CancelButton_Click;
        }

        private void DateEdit_Click(object sender, EventArgs e)
        {
            // Android's date picker counts months from 0, so a date in March (Month 3) is passed
            // as 2. The picked value comes back through args.Date.
            new DatePickerDialog(Activity, (s, args) =>
            {
                // Rebuilds the value from the picked year, month and day plus the old hour,
                // minute, second and offset. A stop at 14:30 moved to another day therefore stays
                // at 14:30, and milliseconds become 0.
                _date = new DateTimeOffset(args.Date.Year, args.Date.Month, args.Date.Day, _date.Hour, _date.Minute, _date.Second, _date.Offset);
                _dateEdit.Text = _dateTimeCnv.Convert(_date, "date", null);
            }, _date.Year, _date.Month - 1, _date.Day).Show();
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            DataContext.Data.AbsetzenDate = _date;
            DataContext.Data.Bemerkung = _bemerkung.Text;
            DataContext.Result = DialogResultEnum.Ok;
            Dismiss();
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            // Sets Cancel explicitly instead of relying on the preset from OnCreate.
            DataContext.Result = DialogResultEnum.Cancel;
            Dismiss();
        }
    }
}
