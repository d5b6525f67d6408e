/*
 * Shows one date's planning entries as editable rows and reports Ok or Cancel through
 * DataContext.Result. OnCreate presets Cancel. OnCreateBindings then sets the title, adds one
 * inflated row per entry and wires the two buttons. Each row's handlers capture their own entry
 * and write every pick or keystroke straight into it, so the entries may already be changed when
 * Cancel is reported.
 */
using System;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using static DORRIVIK.Shared.PlaningDescriptor;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Edits one day of a custom planning table: one row per shift with its from and to time
    /// (time pickers) and its quantity. The entries of the group are changed in place as they are
    /// edited; the caller copies them back only when the dialog closes with Ok.
    /// </summary>
    public class PlaningCustomEntryDialog : EDKMDialogBase<CustomEditGroup>
    {
        /// <summary>
        /// Static, so one converter serves every dialog instance; it is only used to format the
        /// title date.
        /// </summary>
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();

        public PlaningCustomEntryDialog(FragmentActivity parentActivity) : base(parentActivity)
        {
        }

        protected override int ContentViewID => Resource.Layout.PlaningCustomEntryDialog;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Presetting Cancel means a close that bypasses both buttons still reports Cancel,
            // since only OkButton_Click ever sets Ok.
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

            // The title is the group's date passed through the converter with the "date"
            // parameter.
            FindViewById<TextView>(Resource.Id.titleTextView).Text = _dateTimeCnv.Convert(DataContext.Data.Date, "date", null);
            var container = FindViewById<LinearLayout>(Resource.Id.entriesContainer);
            // Rows are added in the order of Entries, and each row keeps a reference to the entry
            // it was built from.
            foreach (var entry in DataContext.Data.Entries)
                container.AddView(CreateEntryRow(entry));
            FindViewById<Button>(Resource.Id.okButton).Click += OkButton_Click;
            FindViewById<Button>(Resource.Id.cancelButton).Click += CancelButton_Click;
        }

        private View CreateEntryRow(PlaningCustomTableItem entry)
        {
            var row = Activity.LayoutInflater.Inflate(Resource.Layout.PlaningCustomEntryDialogItem, null);
            // The shift label comes from the cached shift whose ID equals the entry's SchichtID;
            // when none matches, the label is empty.
            row.FindViewById<TextView>(Resource.Id.schichtTextView).Text =
                EDKMApplication.Current.SchichtCache.FirstOrDefault(x => x.ID == entry.SchichtID)?.BO.Bezeichnung ?? string.Empty;

            var von = row.FindViewById<EditText>(Resource.Id.vonEdit);
            // The hh format shows only the hours-of-day part, so 1 day 02:30 displays as "02:30"
            // and 7:05 as "07:05".
            von.Text = entry.VonTime.ToString(@"hh\:mm");
            // Tapping opens a 24-hour picker seeded with the entry's current hours and minutes;
            // the callback updates the entry first, then the field text.
            von.Click += (s, e) => new TimePickerDialog(Activity, (ts, te) =>
            {
                // Seconds are set to zero and no day part is kept, so the stored start always lies
                // within 00:00 to 23:59.
                entry.VonTime = new TimeSpan(te.HourOfDay, te.Minute, 0);
                von.Text = entry.VonTime.ToString(@"hh\:mm");
            }, entry.VonTime.Hours, entry.VonTime.Minutes, true).Show();

            var bis = row.FindViewById<EditText>(Resource.Id.bisEdit);
            bis.Text = entry.BisTime.ToString(@"hh\:mm");
            bis.Click += (s, e) => new TimePickerDialog(Activity, (ts, te) =>
            {
                // Same handling as the start time, applied to BisTime.
                entry.BisTime = new TimeSpan(te.HourOfDay, te.Minute, 0);
                bis.Text = entry.BisTime.ToString(@"hh\:mm");
            }, entry.BisTime.Hours, entry.BisTime.Minutes, true).Show();

            var menge = row.FindViewById<EditText>(Resource.Id.mengeEdit);
            // The quantity is written and parsed with the same current culture, so under German
            // settings 2.5 shows as "2,5" and reads back unchanged.
            menge.Text = entry.Menge.ToString(CultureInfo.CurrentCulture);
            // A quantity that does not parse keeps the last valid one.
            menge.TextChanged += (s, e) =>
            {
                // NumberStyles.Number accepts a sign and group separators, so "1.250,5" under
                // German settings becomes 1250.5.
                if (decimal.TryParse(menge.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out decimal value))
                    entry.Menge = value;
            };
            return row;
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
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
