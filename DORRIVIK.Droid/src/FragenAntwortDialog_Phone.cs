/*
 * Edits the answer and completion date of one question and shows its topic and text read-only.
 * OnCreateBindings copies the values from Data.Fragen.BO into the EditTexts and the private
 * _erledigt field. The date picker changes only _erledigt. OkButton_Click is the one place that
 * writes the answer and date back onto the BO. Result starts as Cancel in OnCreate, so it stays
 * Cancel unless Ok is pressed.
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
    /// Answers a question: shows the topic and the question, and edits the answer and its
    /// completion date on the copy handed in Data.Fragen. Ok keeps the edits and closes with Ok;
    /// cancelling closes with Cancel, and the caller then drops the copy.
    /// </summary>
    public class FragenAntwortDialog_Phone : EDKMDialogBase<OpenFragenAntwortArgs>
    {
        /// <summary>
        /// Static, so every instance shares one converter; it formats the date in the "date" form
        /// both on load and after each pick.
        /// </summary>
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();

        public FragenAntwortDialog_Phone(FragmentActivity parentActivity) : base(parentActivity)
        {
        }

        protected override int ContentViewID => Resource.Layout.FragenAntwortDialog_Phone;

        private EditText _antwort;
        private EditText _erledigtDatum;
        /// <summary>
        /// Working copy of the completion date; it changes with each pick and reaches the BO only
        /// on Ok.
        /// </summary>
        private DateTimeOffset _erledigt;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Set before any control exists, so a dialog closed without either button still
            // reports Cancel.
            DataContext.Result = DialogResultEnum.Cancel;
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.themaLabel), "FragenAntwortDialog_Thema", "Topic:", "FragenDialog", "lblThema");
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.fragenLabel), "FragenAntwortDialog_Fragen", "Question:", "FragenDialog", "lblFragen");
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.antwortLabel), "FragenAntwortDialog_Antwort", "Answer:", "FragenDialog", "lblAntwort");
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.erledigtLabel), "FragenAntwortDialog_Erledigt", "Done on:", "FragenDialog", "lblErledigt");
            UICustMgr.CustomizeElement(Activity, FindViewById<Button>(Resource.Id.okButton), "Global_Ok", "Ok");
            UICustMgr.CustomizeElement(Activity, FindViewById<Button>(Resource.Id.cancelButton), "Global_Cancel", "Cancel");
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            var bo = DataContext.Data.Fragen.BO;
            FindViewById<TextView>(Resource.Id.themaTextView).Text = bo.Thema;
            FindViewById<TextView>(Resource.Id.fragenTextView).Text = bo.Fragen;
            _antwort = FindViewById<EditText>(Resource.Id.antwortEdit);
            _antwort.Text = bo.Antwort;
            // A question without a completion date starts at the current time, so Ok stores that
            // time even if the picker was never opened.
            _erledigt = bo.ErledigtDatum ?? DateTimeOffset.Now;
            _erledigtDatum = FindViewById<EditText>(Resource.Id.erledigtEdit);
            _erledigtDatum.Text = _dateTimeCnv.Convert(_erledigt, "date", null);
            _erledigtDatum.Click += ErledigtDatum_Click;
            FindViewById<Button>(Resource.Id.okButton).Click += OkButton_Click;
            FindViewById<Button>(Resource.Id.cancelButton).Click += CancelButton_Click;
        }

        private void ErledigtDatum_Click(object sender, EventArgs e)
        {
            // The picker takes a zero-based month while DateTimeOffset counts from 1, hence Month
            // - 1; for a date in March it gets 2.
            new DatePickerDialog(Activity, (s, args) =>
            {
                // Only the day comes from the picker. Hour, minute, second and offset stay those
                // of the previous value, so a value at 14:05:00 moved to another day still reads
                // 14:05:00.
                _erledigt = new DateTimeOffset(args.Date.Year, args.Date.Month, args.Date.Day, _erledigt.Hour, _erledigt.Minute, _erledigt.Second, _erledigt.Offset);
                _erledigtDatum.Text = _dateTimeCnv.Convert(_erledigt, "date", null);
            }, _erledigt.Year, _erledigt.Month - 1, _erledigt.Day).Show();
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            var bo = DataContext.Data.Fragen.BO;
            bo.Antwort = _antwort.Text;
            // Written even when the date was never touched, so the default chosen in
            // OnCreateBindings becomes the stored value.
            bo.ErledigtDatum = _erledigt;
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
