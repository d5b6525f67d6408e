/*
 * Works on local copies while open. OnCreate presets Cancel, and OnCreateBindings loads date,
 * remark, switch, event type and event remark from the request. The date picker changes only the
 * local date, and the spinner writes into the EreignisTyp property. Only OkButton_Click copies
 * these back onto the request, so Cancel leaves it unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    /// Early stop of a measure: the stop date (never later than MaxAbsetzenDate), a remark and, when
    /// the care report switch is on, the event type and its remark for the care report entry. Ok
    /// writes all of them back to the request.
    /// </summary>
    public class VorzeitigAbsetzenDialog : EDKMDialogBase<BrowseVorzeitigAbsetzenArgs>
    {
        /// <summary>
        /// Shared by all instances; formats the stop date with the date format key.
        /// </summary>
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();

        public VorzeitigAbsetzenDialog(FragmentActivity parentActivity) : base(parentActivity)
        {
        }

        protected override int ContentViewID => Resource.Layout.VorzeitigAbsetzenDialog;

        /// <summary>
        /// Target of the event type spinner.
        /// </summary>
        public int? EreignisTyp { get; set; }

        /// <summary>
        /// Working stop date, written back only on Ok; its time of day and offset come from the
        /// request.
        /// </summary>
        private DateTimeOffset _date;
        private EditText _dateEdit;
        private EditText _bemerkung;
        private Switch _pbOn;
        private EditText _ereignisBemerkung;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Only OkButton_Click sets Ok, so a dismissal that does not go through it reports
            // Cancel.
            DataContext.Result = DialogResultEnum.Cancel;
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.titleTextView), "VorzeitigAbsetzenDialog_Caption", "Stop early");
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.dateLabel), "VorzeitigAbsetzenDialog_Datum", "Date:");
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.bemerkungLabel), "VorzeitigAbsetzenDialog_Bemerkung", "Remark:");
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.pbOnLabel), "VorzeitigAbsetzenDialog_EintragPB", "Entry in Pflegebericht:");
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.ereignisLabel), "VorzeitigAbsetzenDialog_Ereignis", "Event:");
            UICustMgr.CustomizeElement(Activity, FindViewById<Button>(Resource.Id.okButton), "Global_Ok", "Ok");
            UICustMgr.CustomizeElement(Activity, FindViewById<Button>(Resource.Id.cancelButton), "Global_Cancel", "Cancel");
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            var data = DataContext.Data;
            // The start value is capped the same way the picker caps: a request date after
            // MaxAbsetzenDate is shown and kept as MaxAbsetzenDate.
            _date = data.AbsetzenDate > data.MaxAbsetzenDate ? data.MaxAbsetzenDate : data.AbsetzenDate;
            _dateEdit = FindViewById<EditText>(Resource.Id.dateEdit);
            _dateEdit.Text = _dateTimeCnv.Convert(_date, "date", null);
            _dateEdit.Click += DateEdit_Click;
            _bemerkung = FindViewById<EditText>(Resource.Id.bemerkungEdit);
            _bemerkung.Text = data.Bemerkung;
            _pbOn = FindViewById<Switch>(Resource.Id.pbOnSwitch);
            _pbOn.Checked = data.PBOn;
            // Set before the binding so the spinner starts on the stored type; the spinner offers
            // only the active event types of the lookup cache.
            EreignisTyp = data.EreignisTyp;
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.ereignisSpinner),
                EDKMApplication.Current.GetLookUpItemCache(LookUpTypeEnum.Ereignis).ActiveItems, this, nameof(EreignisTyp), true);
            _ereignisBemerkung = FindViewById<EditText>(Resource.Id.ereignisBemerkungEdit);
            _ereignisBemerkung.Text = data.EreignisBemerkung;
            FindViewById<Button>(Resource.Id.okButton).Click += OkButton_Click;
            FindViewById<Button>(Resource.Id.cancelButton).Click += CancelButton_Click;
        }

        private void DateEdit_Click(object sender, EventArgs e)
        {
            // Android's picker counts months from zero, hence Month - 1 going in.
            new DatePickerDialog(Activity, (s, args) =>
            {
                // Only the calendar day changes: hour, minute, second and offset stay those of the
                // current stop date.
                var date = new DateTimeOffset(args.Date.Year, args.Date.Month, args.Date.Day, _date.Hour, _date.Minute, _date.Second, _date.Offset);
                // A date past the latest allowed stop date is capped to it.
                _date = date > DataContext.Data.MaxAbsetzenDate ? DataContext.Data.MaxAbsetzenDate : date;
                _dateEdit.Text = _dateTimeCnv.Convert(_date, "date", null);
            }, _date.Year, _date.Month - 1, _date.Day).Show();
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            var data = DataContext.Data;
            // Every field is written whatever the switch says, so the event type and remark reach
            // the request even with PBOn off; remarks are taken as typed and may be empty.
            data.AbsetzenDate = _date;
            data.Bemerkung = _bemerkung.Text;
            data.PBOn = _pbOn.Checked;
            data.EreignisTyp = EreignisTyp;
            data.EreignisBemerkung = _ereignisBemerkung.Text;
            DataContext.Result = DialogResultEnum.Ok;
            Dismiss();
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            // Leaves the request as it was, since nothing has been written to it.
            DataContext.Result = DialogResultEnum.Cancel;
            Dismiss();
        }
    }
}
