/*
 * An Android fragment for editing a record with a start ("Von") and end ("Bis") date-time, three
 * lookup selections each with a remark, and an attached document reference. CreateViewLogic
 * supplies the VerfugungEditVL that holds the record, and OnCustomizeControls and OnCreateBindings
 * then wire each control to a property path or command on it. Each date-time is edited through two
 * EditTexts, one for the date and one for the time. Tapping either opens a picker seeded from the
 * current value, the picker callback writes only that half back to the logic, and setter bindings
 * refill the EditTexts from the bound property.
 */
using System;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

using Zendanix.Belmerel.Mobile;
using Zendanix.Belmerel.Shared;

using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{

    [Activity(Label = "EDKMDroid.App", Icon = "@drawable/applogo_icon", MainLauncher = false, WindowSoftInputMode = SoftInput.StateUnchanged | SoftInput.AdjustPan)]
	[ViewRegistration("VERFDOC_EDIT", DeviceFormEnum.All, DevicePlatformEnum.All)]
   	public class VerfugungEditFragment : EDKMFragmentBase
    {
    
        /// <summary>
        /// Shared by all instances. The setter bindings below pass the format parameter "date" or
        /// "time" to show one half of a date-time value.
        /// </summary>
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();

        private static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();

        private static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();

        private static FachPersonNameConverter _fachPersonNameCnv = new FachPersonNameConverter();

        /// <summary>
        /// Logic casts base.Logic to VerfugungEditVL, so the type returned here and that cast must
        /// change together, or the cast throws at run time.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new VerfugungEditVL();
        }

        protected new VerfugungEditVL Logic 
        {
            get { return (VerfugungEditVL)base.Logic; }
        }

        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {

            // Passing null as the parent inflates the layout without attaching it, and the view is
            // returned to the base class's view creation.
            return inflater.Inflate(Resource.Layout.VerfugungenEditFragment, null);
        }

        protected override void OnCustomizeControls()
		{

            // The base customization runs first, and the calls below then apply this view's own
            // element settings.
            base.OnCustomizeControls();

			// Labels pass a text key and fallback text, while input controls pass null for both.
			// The date and time fields of one value share a control name ("dtVon", "dteBis"), so
			// both halves get the same customization.
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblVon), "VerfugungEditView_Datum", "Date:", "Verfuegung2Dialog", "lblVon", null, false, false);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtVon), null, null, "Verfuegung2Dialog", "dtVon", null, false, false);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtVonTime), null, null, "Verfuegung2Dialog", "dtVon", null, false, false);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBis), "VerfugungEditView_Bis", "Bis:", "Verfuegung2Dialog", "cdotLabel1", null, false, false);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dteBis), null, null, "Verfuegung2Dialog", "dteBis", null, false, false);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dteBisTime), null, null, "Verfuegung2Dialog", "dteBis", null, false, false);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblReanimation), "VerfugungEditView_Reanimation", "Reanimation:", "Verfuegung2Dialog", "lblReanimation", null, false, false);
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbReanimation), null, null, "Verfuegung2Dialog", "cbReanimation", null, false, false);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblReanimationBemerkung), "VerfugungEditView_ReanimationBemerkung", "Reanimation Bemerkung:", "Verfuegung2Dialog", "tbReanimation", null, false, false);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbReanimation), null, null, "Verfuegung2Dialog", "tbReanimation", null, false, false);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblIntensitat), "VerfugungEditView_Intensitat", "Intensität Behandlung:", "Verfuegung2Dialog", "lblIntensitaet", null, false, false);
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbIntensitaet), null, null, "Verfuegung2Dialog", "cbIntensitaet", null, false, false);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblIntensitaetBemerkung), "VerfugungEditView_IntensitatBemerkung", "Intensität Bemerkung:", "Verfuegung2Dialog", "tbIntensitaet", null, false, false);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbIntensitaet), null, null, "Verfuegung2Dialog", "tbIntensitaet", null, false, false);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblPatienten), "VerfugungEditView_Patientverfugung", "Patientverfügung:", "Verfuegung2Dialog", "lblPatienten", null, false, false);
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbPatienten), null, null, "Verfuegung2Dialog", "cbPatienten", null, false, false);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblPatientenBemerkung), "VerfugungEditView_PatientverfugungBemerkung", "Patientverfügung Bemerkung:", "Verfuegung2Dialog", "tbPatienten", null, false, false);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbPatienten), null, null, "Verfuegung2Dialog", "tbPatienten", null, false, false);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblVorname), "VerfugungEditView_Dokument", "Datei:", "Verfuegung2Dialog", "lblVorname", null, false, false);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbDateiReferenz), null, null, "Verfuegung2Dialog", "tbDateiReferenz", null, false, false);
			// The file button reuses the "tbDateiReferenz" name of the document text field, so
			// both are customized as one element.
			UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.btnFindFile), null, null, "Verfuegung2Dialog", "tbDateiReferenz", null, false, false);

        }

        protected override void OnCreateBindings()
        {
        
      		// Base bindings are set up before this view's bindings.
      		base.OnCreateBindings();

      		// The progress bar is shown only while LongActionInProgress is true on the logic.
      		SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.pbLongAction), Logic, "LongActionInProgress");

      		// Action binding

      		SetupButtonBinding(FindViewById<Button>(Resource.Id.btnCancel), Logic.GoBackCommand);

      		// Action binding

      		SetupButtonBinding(FindViewById<Button>(Resource.Id.btnSave), Logic.SaveCommand);

      		// Date selection for Date using DatePickerDialog binding

      		EditText datePicker1 = FindViewById<EditText>(Resource.Id.dtVon);

      		// Opens a date picker seeded from the current start date. The chosen date is written
      		// back through OnDateSet.
      		datePicker1.Click += (sender, e) =>
            {

                // Keeps only year, month and day, so any time of day in VonDate does not reach the
                // picker.
                var curDate = new DateTime(Logic.CurrentVERFUGUNG.VonDate.Year, Logic.CurrentVERFUGUNG.VonDate.Month, Logic.CurrentVERFUGUNG.VonDate.Day);

                // DatePickerDialog takes a zero-based month, so March (3) is passed as 2.
                DatePickerDialog datePickerDialog = new DatePickerDialog(this.Activity, OnDateSet, curDate.Year, curDate.Month - 1, curDate.Day);

                datePickerDialog.Show();
            };

      		// Shows only the date part of BO.Von in this field. The time field below binds to the
      		// same path with the "time" format.
      		SetupSetterBinding<DateTimeOffset, EditText>(datePicker1, Logic, "CurrentVERFUGUNG.BO.Von", (datum, et) => {

				et.Text = _dateTimeCnv.Convert(datum, "date", null);

      		});

      		EditText timePicker1 = FindViewById<EditText>(Resource.Id.dtVonTime);

      		timePicker1.Click += (sender, e) =>
            {

                // Seeds the picker from VonDatum, not VonDate, so the dialog opens at the stored
                // hour and minute.
                var curTime = Logic.CurrentVERFUGUNG.VonDatum;

                // The final true shows the picker in 24-hour mode. The result goes to OnTimeSet.
                TimePickerDialog timePickerDialog = new TimePickerDialog(this.Activity, OnTimeSet, curTime.Hour, curTime.Minute, true);

                timePickerDialog.Show();
            };

      		SetupSetterBinding<DateTimeOffset?, EditText>(timePicker1, Logic, "CurrentVERFUGUNG.BO.Von", (datum, et) => {

				et.Text = _dateTimeCnv.Convert(datum, "time", null);

      		});

      		// Date selection for Date using DatePickerDialog binding

      		EditText datePicker4 = FindViewById<EditText>(Resource.Id.dteBis);

      		datePicker4.Click += (sender, e) =>
            {

                // When no end date is set, the picker opens at the current date.
                DateTime curDate = new DateTime(DateTime.Now.Ticks); // Now

                if (Logic.CurrentVERFUGUNG.BisDatum.HasValue)
                {

                    // DateTimeOffset.DateTime gives the clock time in the value's own offset,
                    // without converting it to local time.
                    curDate = Logic.CurrentVERFUGUNG.BisDatum.Value.DateTime;

                }

                // The month is again shifted to zero-based. The choice is written through
                // OnErledigtDateSet to BisDate.
                DatePickerDialog datePickerDialog = new DatePickerDialog(this.Activity, OnErledigtDateSet, curDate.Year, curDate.Month - 1, curDate.Day);

                datePickerDialog.Show();
            };

      		// The end value is nullable, so this field and the end time field bind as
      		// DateTimeOffset?.
      		SetupSetterBinding<DateTimeOffset?, EditText>(datePicker4, Logic, "CurrentVERFUGUNG.BO.Bis", (datum, et) => {

				et.Text = _dateTimeCnv.Convert(datum, "date", null);

      		});

      		EditText timePicker4 = FindViewById<EditText>(Resource.Id.dteBisTime);

      		timePicker4.Click += (sender, e) =>
            {

                DateTime curTime = new DateTime(DateTime.Now.Ticks); // Now

                // Unlike the date field, which reads BisDatum, the time picker is seeded from
                // BO.Bis and falls back to now when it is empty.
                if (Logic.CurrentVERFUGUNG.BO.Bis.HasValue)
                {

                    curTime = Logic.CurrentVERFUGUNG.BO.Bis.Value.DateTime;

                }

                TimePickerDialog timePickerDialog = new TimePickerDialog(this.Activity, OnErledigtTimeSet, curTime.Hour, curTime.Minute, true);

                timePickerDialog.Show();
            };

      		SetupSetterBinding<DateTimeOffset?, EditText>(timePicker4, Logic, "CurrentVERFUGUNG.BO.Bis", (datum, et) => {

				et.Text = _dateTimeCnv.Convert(datum, "time", null);

      		});

      		// Value selection for CurrentVERFUGUNG.BO.ReanimationID using a Spinner

      		SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbReanimation), Logic.ReanimationList, Logic, "CurrentVERFUGUNG.BO.ReanimationID", true);

      		// Free-text remark that belongs to the resuscitation selection above.
      		SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbReanimation), Logic, "CurrentVERFUGUNG.BO.ReanimationBemerkung");

      		// Value selection for CurrentVERFUGUNG.BO.IntensitatID using a Spinner

      		SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbIntensitaet), Logic.IntensitatList, Logic, "CurrentVERFUGUNG.BO.IntensitatID", true);

      		SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbIntensitaet), Logic, "CurrentVERFUGUNG.BO.IntensitatBemerkung");

      		// Value selection for CurrentVERFUGUNG.BO.VerfugungID using a Spinner

      		SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbPatienten), EDKMApplication.Current.GetLookUpItemCache(LookUpTypeEnum.PatientenVerfugungTyp), Logic, "CurrentVERFUGUNG.BO.VerfugungID", true);

      		// Free-text remark that belongs to the patient directive selection.
      		SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbPatienten), Logic, "CurrentVERFUGUNG.BO.VerfugungBemerkung");

      		// The document name is bound on CurrentEXTDOK, a different object from the
      		// CurrentVERFUGUNG record that the other fields edit.
      		SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbDateiReferenz), Logic, "CurrentEXTDOK.BO.DokumentName");

      		// Action binding

      		SetupButtonBinding(FindViewById<Button>(Resource.Id.cmdPhoto), Logic.CapturePhotoCommand);

      		// Action binding

      		SetupButtonBinding(FindViewById<Button>(Resource.Id.btnFindFile), Logic.PickFileCommand);

      		// Action binding

      		SetupButtonBinding(FindViewById<Button>(Resource.Id.btnOpenFile), Logic.LaunchFileCommand);

      		// Action binding

      		SetupButtonBinding(FindViewById<Button>(Resource.Id.btnClear), Logic.ClearFileCommand);

      		// Element enabled binding

      		SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtVon), Logic, "SaveCommand.Enabled");

      		// Element enabled binding

      		SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtVonTime), Logic, "SaveCommand.Enabled");

      		// Element enabled binding

      		SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dteBis), Logic, "SaveCommand.Enabled");

      		// Element enabled binding

      		SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dteBisTime), Logic, "SaveCommand.Enabled");

      		// Element enabled binding

      		SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbReanimation), Logic, "SaveCommand.Enabled");

      		// Element enabled binding

      		SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbReanimation), Logic, "SaveCommand.Enabled");

      		// Element enabled binding

      		SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbIntensitaet), Logic, "SaveCommand.Enabled");

      		// Element enabled binding

      		SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbIntensitaet), Logic, "SaveCommand.Enabled");

      		// Element enabled binding

      		SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbPatienten), Logic, "SaveCommand.Enabled");

      		// Element enabled binding

      		SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbPatienten), Logic, "SaveCommand.Enabled");
        }

        /// <summary>
        /// Date-picker callback for the start date. Only the date half is assigned, and VonTime is
        /// left as it was.
        /// </summary>
        void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // The DateTimeOffset(DateTime) constructor takes its offset from the DateTime's Kind,
            // so an unspecified or local date gets the device's local offset.
            var newDate = new DateTimeOffset(e.Date);

            Logic.CurrentVERFUGUNG.VonDate = newDate;
        }

        void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Seconds are always zero, so choosing 14:05 stores 14:05:00.
            Logic.CurrentVERFUGUNG.VonTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }
        /// <summary>
        /// Callback for the end-date picker. It sets BisDate with the same offset rule as
        /// OnDateSet.
        /// </summary>
        void OnErledigtDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            Logic.CurrentVERFUGUNG.BisDate = new DateTimeOffset(e.Date);
        }

        void OnErledigtTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Stores the end time with seconds at zero, so 08:30 becomes 08:30:00.
            Logic.CurrentVERFUGUNG.BisTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }
    }
}
