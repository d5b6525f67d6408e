/*
 * Every edit in this dialog goes to working copies (_date, PLSchichtID and the switch) taken from
 * DataContext.Data in OnCreateBindings. Only OkButton_Click copies them back onto the data.
 * OnCreate marks the result as Cancel before any control is bound. Each button handler then sets
 * Chosen and the result and dismisses the dialog. The date picker changes only _date and the text
 * of the date field, so picking a date and then pressing Not done or Cancel leaves data.Date as it
 * was.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using AndroidX.Fragment.App;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Marks a proof-of-care entry as not done. "Reschedule" writes the chosen date, shift and
    /// point-in-time flag back and sets Chosen true; "Not done" sets Chosen false and leaves them;
    /// cancelling leaves Chosen null, and the caller then changes nothing.
    /// </summary>
    public class PNPlaningBrowseDialog : EDKMDialogBase<BrowsePNPlaningArgs>
    {
        /// <summary>
        /// One converter instance is shared by every dialog of this type. It renders _date with the
        /// "date" format both when the dialog opens and after each pick.
        /// </summary>
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();

        public PNPlaningBrowseDialog(FragmentActivity parentActivity) : base(parentActivity)
        {
        }

        protected override int ContentViewID => Resource.Layout.PNPlaningBrowseDialog;

        /// <summary>
        /// Target of the shift spinner.
        /// </summary>
        public int? PLSchichtID { get; set; }

        /// <summary>
        /// Working copy of the date. data.Date is assigned from it only in OkButton_Click.
        /// </summary>
        private DateTimeOffset _date;
        private EditText _dateEdit;
        private Switch _zeitpunkt;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The result starts as Cancel, so a dialog closed by any path other than the two
            // handlers that set Ok reports Cancel to the caller.
            DataContext.Result = DialogResultEnum.Cancel;
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.titleTextView), "PNPlaningDialog_Caption", "Not done");
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.dateLabel), "PNPlaningDialog_Datum", "Date:");
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.schichtLabel), "PNPlaningDialog_Schicht", "Shift:");
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.zeitpunktLabel), "PNPlaningDialog_Zeitpunkt", "Point in time:");
            UICustMgr.CustomizeElement(Activity, FindViewById<Button>(Resource.Id.okButton), "PNPlaningDialog_Reschedule", "Reschedule");
            UICustMgr.CustomizeElement(Activity, FindViewById<Button>(Resource.Id.noRescheduleButton), "PNPlaningDialog_NotDone", "Not done");
            UICustMgr.CustomizeElement(Activity, FindViewById<Button>(Resource.Id.cancelButton), "Global_Cancel", "Cancel");
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            var data = DataContext.Data;
            // Chosen is reset whenever the bindings are built, so a value left on the same args
            // object by an earlier showing does not leak into this one.
            data.Chosen = null;
            _date = data.Date;
            _dateEdit = FindViewById<EditText>(Resource.Id.dateEdit);
            _dateEdit.Text = _dateTimeCnv.Convert(_date, "date", null);
            _dateEdit.Click += DateEdit_Click;
            // The shift is copied into this dialog's own property, and the spinner binding writes
            // the user's choice there by name rather than into data. The spinner offers only the
            // active entries of the application's shift cache.
            PLSchichtID = data.PLSchichtID;
            SetupSpinnerPlSchichtBinding(FindViewById<Spinner>(Resource.Id.schichtSpinner), EDKMApplication.Current.PlSchichtCache.ActiveItems,
                this, nameof(PLSchichtID), false);
            _zeitpunkt = FindViewById<Switch>(Resource.Id.zeitpunktSwitch);
            // The switch starts from the stored flag. Its state is read back only when Reschedule
            // is pressed.
            _zeitpunkt.Checked = data.Zeitpunkt;
            FindViewById<Button>(Resource.Id.okButton).Click += OkButton_Click;
            FindViewById<Button>(Resource.Id.noRescheduleButton).Click += NoRescheduleButton_Click;
            FindViewById<Button>(Resource.Id.cancelButton).Click += CancelButton_Click;
        }

        private void DateEdit_Click(object sender, EventArgs e)
        {
            // Android's date picker counts months from 0 to 11, so the current month is passed as
            // Month - 1. The callback reads args.Date, a DateTime with months 1 to 12, and uses it
            // unchanged.
            new DatePickerDialog(Activity, (s, args) =>
            {
                // Only year, month and day are replaced. Hour, minute, second and offset are kept
                // from the previous _date, so a value at 14:30 with a +02:00 offset is still 14:30
                // +02:00 on the newly picked day.
                _date = new DateTimeOffset(args.Date.Year, args.Date.Month, args.Date.Day, _date.Hour, _date.Minute, _date.Second, _date.Offset);
                _dateEdit.Text = _dateTimeCnv.Convert(_date, "date", null);
            }, _date.Year, _date.Month - 1, _date.Day).Show();
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            var data = DataContext.Data;
            data.Date = _date;
            // A null spinner value keeps whatever shift data already had instead of clearing it.
            if (PLSchichtID.HasValue)
                data.PLSchichtID = PLSchichtID.Value;
            data.Zeitpunkt = _zeitpunkt.Checked;
            data.Chosen = true;
            DataContext.Result = DialogResultEnum.Ok;
            Dismiss();
        }

        private void NoRescheduleButton_Click(object sender, EventArgs e)
        {
            // Date, shift and point-in-time flag on the data stay as they were, even if they were
            // changed in the dialog before this button was pressed.
            DataContext.Data.Chosen = false;
            DataContext.Result = DialogResultEnum.Ok;
            Dismiss();
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            // Chosen is set to null again here. A Chosen value written earlier in the dialog's
            // life therefore cannot survive a cancel.
            DataContext.Data.Chosen = null;
            DataContext.Result = DialogResultEnum.Cancel;
            Dismiss();
        }
    }
}
