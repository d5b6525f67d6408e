/*
 * Edits a series definition without touching the caller's object until Ok. OnCreate presets the
 * result to Cancel, and OnCreateBindings takes a clone of the existing series or builds a daily
 * default and copies its fields into the controls. The end date picker writes straight into that
 * clone. OkButton_Click reads every control back, keeps only the fields of the chosen repeat type,
 * clamps the end date and wraps the clone in a new TerminSerieBO; Cancel only sets the result and
 * closes.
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
    /// Edits the repeat pattern of an appointment on a copy of its series: daily every n days,
    /// weekly every n weeks on the ticked weekdays, monthly every n months on a day, or yearly on a
    /// day of a month; the series ends on a date or after a number of appointments. Ok hands the
    /// copy back in Data.Serie; an end date before the appointment's end is moved to it.
    /// </summary>
    public class TerminViederholungDialog : EDKMDialogBase<BrowseTerminWiederholungArgs>
    {
        /// <summary>
        /// Shared by all instances; formats the end date with the date format key for display.
        /// </summary>
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();

        public TerminViederholungDialog(FragmentActivity parentActivity) : base(parentActivity)
        {
        }

        protected override int ContentViewID => Resource.Layout.TerminViederholungDialog;

        /// <summary>
        /// Working copy of the series; the only thing Ok hands back.
        /// </summary>
        private TerminSerieDefBO _serie;
        private RadioButton _daily;
        private RadioButton _weekly;
        private RadioButton _monthly;
        private RadioButton _yearly;
        private EditText _interval;
        private EditText _day;
        private EditText _month;
        private EditText _endDate;
        private EditText _count;
        /// <summary>
        /// Ordered Monday to Sunday; this order must match the days array in OnCreateBindings and
        /// the indexes 0 to 6 in OkButton_Click.
        /// </summary>
        private Switch[] _weekdays;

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
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.titleTextView), "TerminWiederholungDialog_Caption", "Repeat");
            UICustMgr.CustomizeElement(Activity, _daily, "TerminWiederholungDialog_Taeglich", "Daily");
            UICustMgr.CustomizeElement(Activity, _weekly, "TerminWiederholungDialog_Woechentlich", "Weekly");
            UICustMgr.CustomizeElement(Activity, _monthly, "TerminWiederholungDialog_Monatlich", "Monthly");
            UICustMgr.CustomizeElement(Activity, _yearly, "TerminWiederholungDialog_Jaehrlich", "Yearly");
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.intervalLabel), "TerminWiederholungDialog_Alle", "Every:");
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.dayLabel), "TerminWiederholungDialog_Tag", "Day:");
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.monthLabel), "TerminWiederholungDialog_Monat", "Month:");
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.endDateLabel), "TerminWiederholungDialog_Ende", "Until:");
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.countLabel), "TerminWiederholungDialog_Anzahl", "Count:");
            UICustMgr.CustomizeElement(Activity, FindViewById<Button>(Resource.Id.okButton), "Global_Ok", "Ok");
            UICustMgr.CustomizeElement(Activity, FindViewById<Button>(Resource.Id.cancelButton), "Global_Cancel", "Cancel");
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            var data = DataContext.Data;
            // Cloning keeps the caller's series unchanged when the dialog is cancelled. Without a
            // series the default is daily every 1 day, starting on the date part of BisDate, or of
            // now when BisDate is null.
            _serie = data.Serie?.BO.Clone() ?? new TerminSerieDefBO()
            {
                BeginnDatum = (data.BisDate ?? DateTimeOffset.Now).Date,
                Wiederholung = TerminWiederholungTypeEnum.T,
                T_Alle_N_Tage = 1
            };

            _daily = FindViewById<RadioButton>(Resource.Id.dailyRadio);
            _weekly = FindViewById<RadioButton>(Resource.Id.weeklyRadio);
            _monthly = FindViewById<RadioButton>(Resource.Id.monthlyRadio);
            _yearly = FindViewById<RadioButton>(Resource.Id.yearlyRadio);
            // Exactly one button is checked when Wiederholung is one of the four types; for any
            // other value none is, and Ok would then save the series as daily.
            _daily.Checked = _serie.Wiederholung == TerminWiederholungTypeEnum.T;
            _weekly.Checked = _serie.Wiederholung == TerminWiederholungTypeEnum.W;
            _monthly.Checked = _serie.Wiederholung == TerminWiederholungTypeEnum.M;
            _yearly.Checked = _serie.Wiederholung == TerminWiederholungTypeEnum.J;
            SetupRadioGroup(_daily, _weekly, _monthly, _yearly);

            _interval = FindViewById<EditText>(Resource.Id.intervalEdit);
            // One box serves all intervals: weeks for W, months for M, days otherwise. For a
            // yearly series this reads T_Alle_N_Tage, which Ok sets to null for J, so the box
            // shows empty.
            _interval.Text = (_serie.Wiederholung == TerminWiederholungTypeEnum.W ? _serie.W_Alle_N_Wochen
                : _serie.Wiederholung == TerminWiederholungTypeEnum.M ? _serie.M_Jedes_N_Monat : _serie.T_Alle_N_Tage)?.ToString();
            _day = FindViewById<EditText>(Resource.Id.dayEdit);
            // The day box shows the day of the month for J and the monthly day for every other
            // type.
            _day.Text = (_serie.Wiederholung == TerminWiederholungTypeEnum.J ? _serie.Y_Monat_Tag : _serie.M_Am_N_Tag)?.ToString();
            _month = FindViewById<EditText>(Resource.Id.monthEdit);
            _month.Text = _serie.Y_Monat_Id?.ToString();

            _weekdays = new[] { FindViewById<Switch>(Resource.Id.moSwitch), FindViewById<Switch>(Resource.Id.diSwitch), FindViewById<Switch>(Resource.Id.miSwitch),
                FindViewById<Switch>(Resource.Id.doSwitch), FindViewById<Switch>(Resource.Id.frSwitch), FindViewById<Switch>(Resource.Id.saSwitch),
                FindViewById<Switch>(Resource.Id.soSwitch) };
            var days = new[] { _serie.W_Mo, _serie.W_Di, _serie.W_Mi, _serie.W_Do, _serie.W_Fr, _serie.W_Sa, _serie.W_So };
            for (int i = 0; i < _weekdays.Length; i++)
                _weekdays[i].Checked = days[i] == true;

            _endDate = FindViewById<EditText>(Resource.Id.endDateEdit);
            _endDate.Text = _serie.EndDatum.HasValue ? _dateTimeCnv.Convert(_serie.EndDatum.Value, "date", null) : string.Empty;
            _endDate.Click += EndDate_Click;
            _count = FindViewById<EditText>(Resource.Id.countEdit);
            _count.Text = _serie.Serienanzahl?.ToString();

            FindViewById<Button>(Resource.Id.okButton).Click += OkButton_Click;
            FindViewById<Button>(Resource.Id.cancelButton).Click += CancelButton_Click;
        }

        private void EndDate_Click(object sender, EventArgs e)
        {
            // The picker opens on the end date, else on BisDate, else on now; the offset of that
            // value is reused for the picked date.
            var current = _serie.EndDatum ?? DataContext.Data.BisDate ?? DateTimeOffset.Now;
            // Android's picker counts months from zero, hence Month - 1 going in; args.Date is a
            // DateTime with months from one, so the callback uses it as is and sets the time to
            // midnight.
            new DatePickerDialog(Activity, (s, args) =>
            {
                _serie.EndDatum = new DateTimeOffset(args.Date.Year, args.Date.Month, args.Date.Day, 0, 0, 0, current.Offset);
                _endDate.Text = _dateTimeCnv.Convert(_serie.EndDatum.Value, "date", null);
            }, current.Year, current.Month - 1, current.Day).Show();
        }

        /// <summary>
        /// Empty, non-numeric or out-of-range text gives null; zero and negative numbers pass
        /// through unchecked.
        /// </summary>
        private static int? ParseInt(EditText et)
        {
            return int.TryParse(et.Text, out int value) ? value : (int?)null;
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // Checked in the order W, M, J; with no button checked the type falls back to T.
            _serie.Wiederholung = _weekly.Checked ? TerminWiederholungTypeEnum.W : _monthly.Checked ? TerminWiederholungTypeEnum.M
                : _yearly.Checked ? TerminWiederholungTypeEnum.J : TerminWiederholungTypeEnum.T;
            // Interval and day are parsed once and routed to the fields of the chosen type, and
            // every other type's fields are set to null. Example: monthly, interval 2, day 15
            // gives M_Jedes_N_Monat 2 and M_Am_N_Tag 15, while T_Alle_N_Tage, W_Alle_N_Wochen and
            // both Y fields become null.
            int? interval = ParseInt(_interval);
            int? day = ParseInt(_day);
            _serie.T_Alle_N_Tage = _serie.Wiederholung == TerminWiederholungTypeEnum.T ? interval : null;
            _serie.W_Alle_N_Wochen = _serie.Wiederholung == TerminWiederholungTypeEnum.W ? interval : null;
            _serie.M_Jedes_N_Monat = _serie.Wiederholung == TerminWiederholungTypeEnum.M ? interval : null;
            _serie.M_Am_N_Tag = _serie.Wiederholung == TerminWiederholungTypeEnum.M ? day : null;
            _serie.Y_Monat_Tag = _serie.Wiederholung == TerminWiederholungTypeEnum.J ? day : null;
            _serie.Y_Monat_Id = _serie.Wiederholung == TerminWiederholungTypeEnum.J ? ParseInt(_month) : null;
            bool weekly = _serie.Wiederholung == TerminWiederholungTypeEnum.W;
            // Weekday flags are kept only for weekly; for other types they become null, not false.
            _serie.W_Mo = weekly ? _weekdays[0].Checked : (bool?)null;
            _serie.W_Di = weekly ? _weekdays[1].Checked : (bool?)null;
            _serie.W_Mi = weekly ? _weekdays[2].Checked : (bool?)null;
            _serie.W_Do = weekly ? _weekdays[3].Checked : (bool?)null;
            _serie.W_Fr = weekly ? _weekdays[4].Checked : (bool?)null;
            _serie.W_Sa = weekly ? _weekdays[5].Checked : (bool?)null;
            _serie.W_So = weekly ? _weekdays[6].Checked : (bool?)null;
            // The count is saved whether or not an end date is set; both may end up filled.
            _serie.Serienanzahl = ParseInt(_count);
            // Compares full time values: with BisDate in the evening and the end date picked as
            // midnight of that same day, the end date is earlier and is moved to BisDate, time
            // included. Nothing changes when either value is missing.
            if (_serie.EndDatum.HasValue && DataContext.Data.BisDate.HasValue && _serie.EndDatum.Value < DataContext.Data.BisDate.Value)
                _serie.EndDatum = DataContext.Data.BisDate.Value;

            DataContext.Data.Serie = new TerminSerieBO(_serie);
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
