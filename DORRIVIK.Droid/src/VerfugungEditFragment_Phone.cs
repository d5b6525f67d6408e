/*
 * Android phone screen for editing one record held by a VerfugungEditVL logic object. It inflates
 * a form layout, applies customization to each label and input, and binds the widgets to
 * properties and commands of that logic. The start and end moments are each shown as a date field
 * and a time field. Picker callbacks write the chosen date or time separately into VonDate/VonTime
 * or BisDate/BisTime. Setter bindings read the combined BO.Von and BO.Bis values back into the
 * text fields. Everything is wired through override hooks of EDKMFragmentBase, so the bindings
 * rely on the base class having created the logic object.
 */
using System;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Registers the screen under the view key "VERFDOC_EDIT" for phones on Android. StateUnchanged
    /// with AdjustPan keeps the soft keyboard in its current state and pans the window instead of
    /// resizing it, so the form layout is not squeezed while typing.
    /// </summary>
    [Activity(Label = "EDKMDroid.App", Icon = "@drawable/applogo_icon", MainLauncher = false, WindowSoftInputMode = Android.Views.SoftInput.StateUnchanged | Android.Views.SoftInput.AdjustPan)]
    [Zendanix.Belmerel.Shared.ViewRegistration("VERFDOC_EDIT", Zendanix.Belmerel.Shared.DeviceFormEnum.Phone, Zendanix.Belmerel.Shared.DevicePlatformEnum.Android)]
    public class VerfugungEditFragment_Phone : DORRIVIK.Droid.EDKMFragmentBase
    {
        /// <summary>
        /// Supplies the logic object for this screen; the typed Logic property below relies on it
        /// being a VerfugungEditVL.
        /// </summary>
        protected override Zendanix.Belmerel.Shared.ViewLogicBase CreateViewLogic()
        {
            return new DORRIVIK.Shared.VL.VerfugungEditVL();
        }

        /// <summary>
        /// A cast rather than a stored field, so it throws InvalidCastException if base.Logic holds
        /// any other type.
        /// </summary>
        protected DORRIVIK.Shared.VL.VerfugungEditVL Logic
        {
            get { return (DORRIVIK.Shared.VL.VerfugungEditVL)base.Logic; }
        }

        /// <summary>
        /// Static converters are shared by every instance of this screen; _dateTimeCnv formats both
        /// the date and the time halves of the Von and Bis values.
        /// </summary>
        static Zendanix.Belmerel.Shared.DateTimeConverter _dateTimeCnv = new Zendanix.Belmerel.Shared.DateTimeConverter();
        static Zendanix.Belmerel.Shared.DecimalToStringConverter _decimalCnv = new Zendanix.Belmerel.Shared.DecimalToStringConverter();
        static Zendanix.Belmerel.Shared.IntToBoolConverter _intToBoolCnv = new Zendanix.Belmerel.Shared.IntToBoolConverter();
        static DORRIVIK.Shared.FachPersonNameConverter _fachPersonNameCnv = new DORRIVIK.Shared.FachPersonNameConverter();

        /// <summary>
        /// Inflating with a null parent means the root's layout_ attributes from XML are not
        /// resolved against the container.
        /// </summary>
        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            return inflater.Inflate(Resource.Layout.VERFDOC_600_EdittForm, null);
        }


        /// <summary>
        /// Calls the base customization first, then pairs each widget with a customization key, a
        /// default text, the dialog name and a control name. Labels pass a key and default text,
        /// while inputs pass null for both. The date and time field of one moment share a control
        /// name ("dtVon" or "dteBis"), so both halves are customized alike. The file button shares
        /// "tbDateiReferenz" with the file name field.
        /// </summary>
        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();


            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.textView9),
                "VerfugungEditView_Datum", "Date:", "Verfuegung2Dialog", "lblVon", null, false, false);
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.filterDateVon),
                null, null, "Verfuegung2Dialog", "dtVon", null, false, false);
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.filterTimeVon),
                null, null, "Verfuegung2Dialog", "dtVon", null, false, false);

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.textView13),
                "VerfugungEditView_Bis", "Bis:", "Verfuegung2Dialog", "cdotLabel1", null, false, false);
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.filterErledigtDate),
                null, null, "Verfuegung2Dialog", "dteBis", null, false, false);
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.filterErledigtTime),
                null, null, "Verfuegung2Dialog", "dteBis", null, false, false);

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblReanimation),
                "VerfugungEditView_Reanimation", "Reanimation:", "Verfuegung2Dialog", "lblReanimation", null, false, false);
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbReanimation),
                null, null, "Verfuegung2Dialog", "cbReanimation", null, false, false);
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.textView22),
                "VerfugungEditView_ReanimationBemerkung", "Reanimation Bemerkung:", "Verfuegung2Dialog", "tbReanimation", null, false, false);
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etReanimationBemerkung),
                null, null, "Verfuegung2Dialog", "tbReanimation", null, false, false);

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblIntensitaet),
                "VerfugungEditView_Intensitat", "Intensität Behandlung:", "Verfuegung2Dialog", "lblIntensitaet", null, false, false);
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbIntensitaet),
                null, null, "Verfuegung2Dialog", "cbIntensitaet", null, false, false);
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.textView29),
                "VerfugungEditView_IntensitatBemerkung", "Intensität Bemerkung:", "Verfuegung2Dialog", "tbIntensitaet", null, false, false);
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etIntensitaetBemerkung),
                null, null, "Verfuegung2Dialog", "tbIntensitaet", null, false, false);

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblPatienten),
                "VerfugungEditView_Patientverfugung", "Patientverfügung:", "Verfuegung2Dialog", "lblPatienten", null, false, false);
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbPatienten),
                null, null, "Verfuegung2Dialog", "cbPatienten", null, false, false);
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.textView43),
                "VerfugungEditView_PatientverfugungBemerkung", "Patientverfügung Bemerkung:", "Verfuegung2Dialog", "tbPatienten", null, false, false);
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etPatUntersBemerkung),
                null, null, "Verfuegung2Dialog", "tbPatienten", null, false, false);

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.textView16),
                "VerfugungEditView_Dokument", "Datei:", "Verfuegung2Dialog", "lblVorname", null, false, false);
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etDatei),
                null, null, "Verfuegung2Dialog", "tbDateiReferenz", null, false, false);
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.btnChooseFile),
                null, null, "Verfuegung2Dialog", "tbDateiReferenz", null, false, false);

        }



        /// <summary>
        /// The base bindings run first. The progress bar is shown while LongActionInProgress is
        /// set, and Cancel and Save are tied to GoBackCommand and SaveCommand.
        /// </summary>
        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            // Progress
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.pbLongRunningAction),
                Logic,
                "LongActionInProgress");

            // Control buttons
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnCancel),
                Logic.GoBackCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnSave),
                 Logic.SaveCommand);


            // DatePickerDialog takes a zero-based month, hence Month - 1; for example, 15 March
            // opens with year, 2, 15. The dialog is seeded from VonDate without a null check,
            // unlike the Bis fields below.
            var etVonDate = FindViewById<EditText>(Resource.Id.filterDateVon);
            etVonDate.Click += (sender, e) =>
                new DatePickerDialog(Activity, OnDateSet, Logic.CurrentVERFUGUNG.VonDate.Year, Logic.CurrentVERFUGUNG.VonDate.Month - 1, Logic.CurrentVERFUGUNG.VonDate.Day)
                .Show();
            // Both Von fields bind the same BO.Von property and differ only in the "date" or
            // "time" format, so one change to Von refreshes both texts.
            SetupSetterBinding(etVonDate, Logic, "CurrentVERFUGUNG.BO.Von", (DateTimeOffset datum, EditText et) => et.Text = _dateTimeCnv.Convert(datum, "date", null));

            var etVonTime = FindViewById<EditText>(Resource.Id.filterTimeVon);
            // Seeded from VonDatum's hour and minute; the true argument selects a 24-hour clock.
            etVonTime.Click += (sender, e) =>
                new TimePickerDialog(Activity, OnTimeSet, Logic.CurrentVERFUGUNG.VonDatum.Hour, Logic.CurrentVERFUGUNG.VonDatum.Minute, true)
                .Show();
            SetupSetterBinding(etVonTime, Logic, "CurrentVERFUGUNG.BO.Von", (DateTimeOffset? datum, EditText et) => et.Text = _dateTimeCnv.Convert(datum, "time", null));


            // The end moment may be unset, so the picker starts from DateTime.Now unless BisDatum
            // has a value.
            var RechnungBisDate = FindViewById<EditText>(Resource.Id.filterErledigtDate);
            RechnungBisDate.Click += (sender, e) =>
            {
                var time = DateTime.Now;
                if (Logic.CurrentVERFUGUNG.BisDatum != null)
                {
                    time = Logic.CurrentVERFUGUNG.BisDatum.Value.DateTime;
                }
                new DatePickerDialog(Activity, OnErledigtDateSet, time.Year, time.Month - 1, time.Day)
               .Show();
            };
            SetupSetterBinding(RechnungBisDate, Logic, "CurrentVERFUGUNG.BO.Bis", (DateTimeOffset? datum, EditText et) => et.Text = _dateTimeCnv.Convert(datum, "date", null));


            var RechnungBisTime = FindViewById<EditText>(Resource.Id.filterErledigtTime);
            // This branch tests BO.Bis rather than BisDatum, but the fallback is the same: if
            // nothing is set, the clock opens at the current hour and minute.
            RechnungBisTime.Click += (sender, e) =>
            {
                var time = DateTime.Now;
                if (Logic.CurrentVERFUGUNG.BO.Bis != null)
                {
                    time = Logic.CurrentVERFUGUNG.BO.Bis.Value.DateTime;
                }
                new TimePickerDialog(Activity, OnErledigtTimeSet, time.Hour, time.Minute, true)
                .Show();
            };
            SetupSetterBinding(RechnungBisTime, Logic, "CurrentVERFUGUNG.BO.Bis", (DateTimeOffset? datum, EditText et) => et.Text = _dateTimeCnv.Convert(datum, "time", null));


            // Each selection is stored as an ID on the BO, paired with a free-text remark bound to
            // the field below it. The Reanimation and Intensität lists come from the logic object.
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbReanimation),
                Logic.ReanimationList,
                Logic, "CurrentVERFUGUNG.BO.ReanimationID", true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.etReanimationBemerkung),
                Logic,
                "CurrentVERFUGUNG.BO.ReanimationBemerkung");

            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbIntensitaet),
                Logic.IntensitatList,
                Logic, "CurrentVERFUGUNG.BO.IntensitatID", true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.etIntensitaetBemerkung),
                Logic,
                "CurrentVERFUGUNG.BO.IntensitatBemerkung");

            // The Patientverfügung choices come from the application-wide lookup cache instead of
            // a list on the logic object.
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbPatienten),
                EDKMApplication.Current.GetLookUpItemCache(DORRIVIK.Shared.LookUpTypeEnum.PatientenVerfugungTyp),
                Logic, "CurrentVERFUGUNG.BO.VerfugungID", true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.etPatUntersBemerkung),
                Logic,
                "CurrentVERFUGUNG.BO.VerfugungBemerkung");

            // The file name is bound to CurrentEXTDOK, a separate object from CurrentVERFUGUNG, so
            // document edits go through a different path than the record fields.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.etDatei),
                Logic,
                "CurrentEXTDOK.BO.DokumentName");

            // The camera, pick, show and clear buttons only forward to commands on the logic
            // object. Capturing, choosing and opening the file all happen there.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnStartCamera),
                Logic.CapturePhotoCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnChooseFile),
                Logic.PickFileCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnShowFile),
                Logic.LaunchFileCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnClearFile),
                Logic.ClearFileCommand);


            // Every record input is enabled only while SaveCommand is enabled, so the form becomes
            // read-only whenever saving is unavailable. The file name field and the file buttons
            // are not included in this group.
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.filterDateVon),
                            Logic,
                            "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.filterTimeVon),
                            Logic,
                            "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.filterErledigtDate),
                            Logic,
                            "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.filterErledigtTime),
                            Logic,
                            "SaveCommand.Enabled");

            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbReanimation),
                            Logic,
                            "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.etReanimationBemerkung),
                            Logic,
                            "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbIntensitaet),
                            Logic,
                            "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.etIntensitaetBemerkung),
                            Logic,
                            "SaveCommand.Enabled");

            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbPatienten),
                            Logic,
                            "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.etPatUntersBemerkung),
                            Logic,
                            "SaveCommand.Enabled");

        }


        #region general events
        /// <summary>
        /// Only the date part of Von is replaced here; the logic combines it with VonTime into
        /// BO.Von, which the setter bindings then reformat.
        /// </summary>
        void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            Logic.CurrentVERFUGUNG.VonDate = e.Date;
        }
        /// <summary>
        /// Seconds are always set to zero, so picking 14:30 yields 14:30:00 whatever the previous
        /// seconds were.
        /// </summary>
        void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            Logic.CurrentVERFUGUNG.VonTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }
        /// <summary>
        /// Mirrors OnDateSet for the end moment. Setting it stores a date even if Bis was
        /// previously unset.
        /// </summary>
        void OnErledigtDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            Logic.CurrentVERFUGUNG.BisDate = e.Date;
        }
        /// <summary>
        /// Mirrors OnTimeSet for the end moment, again with zero seconds.
        /// </summary>
        void OnErledigtTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            Logic.CurrentVERFUGUNG.BisTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }

        #endregion general events


    }
}
