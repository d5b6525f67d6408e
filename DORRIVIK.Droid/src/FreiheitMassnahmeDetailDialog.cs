/*
 * Edits the review record of a restraint measure held in DataContext.Data: two dates and three
 * free-text fields. OnCreateBindings copies every value into private fields and EditTexts. The
 * date fields open a picker through the shared PickDate helper. OkButton_Click copies everything
 * back in one step. Until Ok nothing in the request changes, so Cancel or any other close leaves
 * it as it came, with Result still Cancel from OnCreate.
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
    /// Review of a restraint measure: review date, next review date, the persons involved, what was
    /// checked and the decision. Ok writes all of them back to the request.
    /// </summary>
    public class FreiheitMassnahmeDetailDialog : EDKMDialogBase<FreiheitMassnahmeDetailArgs>
    {
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();

        public FreiheitMassnahmeDetailDialog(FragmentActivity parentActivity) : base(parentActivity)
        {
        }

        protected override int ContentViewID => Resource.Layout.FreiheitMassnahmeDetailDialog;

        /// <summary>
        /// Working copies of the two dates; the pickers update them and Ok writes them to the
        /// request.
        /// </summary>
        private DateTimeOffset _uberprufung;
        private DateTimeOffset _nachsteUberprufung;
        private EditText _uberprufungEdit;
        private EditText _nachsteUberprufungEdit;
        private EditText _beteiligte;
        private EditText _wasGepruft;
        private EditText _entscheidung;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Cancel from the start, so only OkButton_Click reports Ok.
            DataContext.Result = DialogResultEnum.Cancel;
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.titleTextView), "FreiheitMassnahmeDetailDialog_Caption", "Review");
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.uberprufungLabel), "FreiheitMassnahmeDetailDialog_Uberprufung", "Reviewed on:");
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.nachsteUberprufungLabel), "FreiheitMassnahmeDetailDialog_NachsteUberprufung", "Next review:");
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.beteiligteLabel), "FreiheitMassnahmeDetailDialog_BeteiligtePersonen", "Persons involved:");
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.wasGepruftLabel), "FreiheitMassnahmeDetailDialog_WasGepruft", "What was checked:");
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.entscheidungLabel), "FreiheitMassnahmeDetailDialog_Entscheidung", "Decision:");
            UICustMgr.CustomizeElement(Activity, FindViewById<Button>(Resource.Id.okButton), "Global_Ok", "Ok");
            UICustMgr.CustomizeElement(Activity, FindViewById<Button>(Resource.Id.cancelButton), "Global_Cancel", "Cancel");
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            var data = DataContext.Data;
            _uberprufung = data.UberprufungDatum;
            _nachsteUberprufung = data.NachsteUberprufungDatum;
            _uberprufungEdit = FindViewById<EditText>(Resource.Id.uberprufungEdit);
            _uberprufungEdit.Text = _dateTimeCnv.Convert(_uberprufung, "date", null);
            // The lambda reads _uberprufung at click time, so a second pick opens on the date
            // chosen by the first. The setter stores the new value back into the field.
            _uberprufungEdit.Click += (s, e) => PickDate(_uberprufungEdit, _uberprufung, d => _uberprufung = d);
            _nachsteUberprufungEdit = FindViewById<EditText>(Resource.Id.nachsteUberprufungEdit);
            _nachsteUberprufungEdit.Text = _dateTimeCnv.Convert(_nachsteUberprufung, "date", null);
            // Same pattern as the review date, with its own field and setter, so the two dates
            // never overwrite each other.
            _nachsteUberprufungEdit.Click += (s, e) => PickDate(_nachsteUberprufungEdit, _nachsteUberprufung, d => _nachsteUberprufung = d);
            _beteiligte = FindViewById<EditText>(Resource.Id.beteiligteEdit);
            _beteiligte.Text = data.BeteiligtePersonen;
            _wasGepruft = FindViewById<EditText>(Resource.Id.wasGepruftEdit);
            _wasGepruft.Text = data.WasGepruft;
            _entscheidung = FindViewById<EditText>(Resource.Id.entscheidungEdit);
            _entscheidung.Text = data.Entscheidung;
            FindViewById<Button>(Resource.Id.okButton).Click += OkButton_Click;
            FindViewById<Button>(Resource.Id.cancelButton).Click += CancelButton_Click;
        }

        /// <summary>
        /// Shared by both date fields. current is the value at the moment the picker opens, setter
        /// writes the result to the matching field, and et is refreshed with the formatted date.
        /// The picker takes a zero-based month, so June (6) is passed as 5.
        /// </summary>
        private void PickDate(EditText et, DateTimeOffset current, Action<DateTimeOffset> setter)
        {
            new DatePickerDialog(Activity, (s, args) =>
            {
                // Only year, month and day come from the picker; time of day and offset stay those
                // of current, so 08:15 on the old date stays 08:15 on the new one.
                var date = new DateTimeOffset(args.Date.Year, args.Date.Month, args.Date.Day, current.Hour, current.Minute, current.Second, current.Offset);
                setter(date);
                et.Text = _dateTimeCnv.Convert(date, "date", null);
            }, current.Year, current.Month - 1, current.Day).Show();
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            var data = DataContext.Data;
            // Both dates are written even if unchanged, in which case they simply return the
            // values read in OnCreateBindings.
            data.UberprufungDatum = _uberprufung;
            data.NachsteUberprufungDatum = _nachsteUberprufung;
            data.BeteiligtePersonen = _beteiligte.Text;
            data.WasGepruft = _wasGepruft.Text;
            data.Entscheidung = _entscheidung.Text;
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
