/*
 * Builds the phone layout of a two-tab edit screen and ties its controls to an AusscheidungEditVL
 * instance. OnCreateRootView inflates the layout, stores the two tab buttons and their content
 * views in fields and registers them as button/view pairs. OnCustomizeControls reads those button
 * fields, so it depends on OnCreateRootView having run first, and gives each label and input its
 * customization key, default text and dialog element name. OnCreateBindings attaches every control
 * to a property path on the logic and makes editing depend on SaveCommand.Enabled. Date and time
 * picks return to the current record through OnDateSet and OnTimeSet.
 */
#pragma warning disable

using System;
using System.Text;


using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using Zendanix.Belmerel.Mobile;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Localizations;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;


namespace DORRIVIK.Droid
{
    /// <summary>
    /// AdjustPan pans the window instead of resizing it when the soft keyboard opens, and
    /// StateUnchanged leaves the keyboard's visibility as it was.
    /// </summary>
    [Activity(Label = "DORRIVIKDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.StateUnchanged | SoftInput.AdjustPan)]
    [ViewRegistration("AUSSCHEIDUNG_EDIT", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
    public class AusscheidungEditFragment_Phone : DORRIVIKFragmentBase
    {
        /// <summary>
        /// Returns the concrete type that the Logic property casts base.Logic to; if base.Logic
        /// ever held another type, that cast would throw InvalidCastException.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new AusscheidungEditVL();
        }

        protected AusscheidungEditVL Logic
        {
            get { return (AusscheidungEditVL)base.Logic; }
        }

        /// <summary>
        /// Inflating with a null parent returns the view unattached, and the root element's layout_
        /// attributes are not resolved against container.
        /// </summary>
        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            View resultView = inflater.Inflate(Resource.Layout.AusscheidungEditFragment_Phone, null);

            _TabGeneralButton = resultView.FindViewById<Button>(Resource.Id.tabGeneralButton);

            _TabOptionsButton = resultView.FindViewById<Button>(Resource.Id.tabOptionsButton);
            
            _vTabGeneral = resultView.FindViewById<View>(Resource.Id.vTabGeneral);
            _vTabOptions = resultView.FindViewById<View>(Resource.Id.vTabOptions);

            // Each tuple pairs a tab button with the content view it belongs to: the General
            // button with vTabGeneral, the Options button with vTabOptions.
            RegisterTabs
            (
                new System.ValueTuple<Button, View>(_TabGeneralButton, _vTabGeneral),
                new System.ValueTuple<Button, View>(_TabOptionsButton, _vTabOptions)
            );

            return resultView;
        }

        /// <summary>
        /// These converters are static, so every instance of this fragment shares one of each.
        /// </summary>
        static Zendanix.Belmerel.Shared.DateTimeConverter _dateTimeCnv = new Zendanix.Belmerel.Shared.DateTimeConverter();
        static Zendanix.Belmerel.Shared.DecimalToStringConverter _decimalCnv = new Zendanix.Belmerel.Shared.DecimalToStringConverter();
        static Zendanix.Belmerel.Shared.IntToBoolConverter _intToBoolCnv = new Zendanix.Belmerel.Shared.IntToBoolConverter();

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            // Tab buttons get only a resource key and a default text; the dialog and element
            // arguments are null.
            UICustMgr.CustomizeElement(this,
                _TabGeneralButton, "AusscheidungEditView_Allgemeine", "General", null, null, null, false, false);
            UICustMgr.CustomizeElement(this,
                _TabOptionsButton, "AusscheidungEditView_Optionen", "Options", null, null, null, false, false);
            UICustMgr.CustomizeElement(this,
                FindViewById<TextView>(Resource.Id.tvDatum), "AusscheidungEditView_Datum", "Datum:", "AusscheidungDialog", "lblDatum", null, false, false);
            UICustMgr.CustomizeElement(this,
                FindViewById<TextView>(Resource.Id.tvArt), "AusscheidungEditView_Ausscheidungsart", "Ausscheidungsart:", "AusscheidungDialog", "lblArt", null, false, false);
            UICustMgr.CustomizeElement(this,
                FindViewById<TextView>(Resource.Id.tvArtKomm), "AusscheidungEditView_KommentarZurAusscheidungsart", "Kommentar zur Ausscheidungsart:", "AusscheidungDialog", "lblArtKomm", null, false, false);
            UICustMgr.CustomizeElement(this,
                FindViewById<TextView>(Resource.Id.tvBemerkung), "AusscheidungEditView_Bemerkung", "Bemerkung:", "AusscheidungDialog", "lblBemerkung", null, false, false);
            UICustMgr.CustomizeElement(this,
                FindViewById<TextView>(Resource.Id.tvBemerkungKomm), "AusscheidungEditView_KommentarZurBemerkung", "Kommentar zur Bemerkung:", "AusscheidungDialog", "lblBemerkungKomm", null, false, false);
            // Both the date box and the time box are registered under the same element name,
            // dtDatum.
            UICustMgr.CustomizeElement(this,
                FindViewById<EditText>(Resource.Id.tbDatum), null, null, "AusscheidungDialog", "dtDatum", null, false, false);
            UICustMgr.CustomizeElement(this,
                FindViewById<EditText>(Resource.Id.tbDatum1), null, null, "AusscheidungDialog", "dtDatum", null, false, false);
            UICustMgr.CustomizeElement(this,
                FindViewById<EditText>(Resource.Id.tbArtKomm), null, null, "AusscheidungDialog", "tbArtKomm", null, false, false);
            UICustMgr.CustomizeElement(this,
                FindViewById<EditText>(Resource.Id.tbBemerkungKomm), null, null, "AusscheidungDialog", "tbBemerkungKomm", null, false, false);
            // The spinner with id sBemerkung carries element name cbArt and is bound below to the
            // Ausscheidungsart lookup, while the spinner with id cbBemerkung holds the Bemerkung
            // lookup.
            UICustMgr.CustomizeElement(this,
                FindViewById<Spinner>(Resource.Id.sBemerkung), null, null, "AusscheidungDialog", "cbArt", null, false, false);
            UICustMgr.CustomizeElement(this,
                FindViewById<Spinner>(Resource.Id.cbBemerkung), null, null, "AusscheidungDialog", "cbBemerkung", null, false, false);

            UICustMgr.CustomizeElement(this,
                FindViewById<TextView>(Resource.Id.lblEintragPflegebericht), "AusscheidungEditView_EintragPB", "Entry in Pflegebericht:", "EintragPflegeberichtUserControl", "lblEintragPflegebericht", null, false, false);
            UICustMgr.CustomizeElement(this,
                FindViewById<TextView>(Resource.Id.lblEreignis), "AusscheidungEditView_Ereignis", "Event:", "EintragPflegeberichtUserControl", "tbPflegebericht", null, false, false);
            UICustMgr.CustomizeElement(this,
                FindViewById<TextView>(Resource.Id.lblEreignisKomment), "AusscheidungEditView_EreignisKomment", "Event comment:", "EintragPflegeberichtUserControl", "tbPflegebericht", null, false, false);

            // This is the only call here that passes true as the second-to-last argument.
            UICustMgr.CustomizeElement(this,
                FindViewById<TextView>(Resource.Id.lblReiterType), "AusscheidungEditView_ReiterTyp", "Reitertyp:", "AusscheidungDialog", "btnSaveReiterType", null, true, false);
            UICustMgr.CustomizeElement(this,
                FindViewById<Switch>(Resource.Id.cbEintragPflegebericht), null, null, "EintragPflegeberichtUserControl", "lblEintragPflegebericht", null, false, false);
            UICustMgr.CustomizeElement(this,
                FindViewById<Spinner>(Resource.Id.sEvent), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht", null, false, false);
            UICustMgr.CustomizeElement(this,
                FindViewById<Spinner>(Resource.Id.cbReiterType), null, null, "AusscheidungDialog", "btnSaveReiterType", null, false, false);
            UICustMgr.CustomizeElement(this,
                FindViewById<EditText>(Resource.Id.tbEvent), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht", null, false, false);


        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            // The progress bar's visibility follows LongActionInProgress on the logic.
            SetupViewVisibilityBinding(
                FindViewById<ProgressBar>(Resource.Id.pbRequest), Logic, nameof(Logic.LongActionInProgress));

            //Buttons
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnClose), Logic.GoBackCommand, false);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnSave), Logic.SaveCommand, false);

            //Allgemeine
            EditText tbDatum = FindViewById<EditText>(Resource.Id.tbDatum);
            // Android's date picker counts months from zero and .NET from one, so the month is
            // shifted down: a date in March (3) opens the picker at month 2.
            tbDatum.Click += (sender, e) =>
               {
                   new DatePickerDialog(Activity, OnDateSet, Logic.CurrentAUSSCH.AusscheidungDate.Year, Logic.CurrentAUSSCH.AusscheidungDate.Month - 1, Logic.CurrentAUSSCH.AusscheidungDate.Day).Show();
               };
            // The box text is written from AusscheidungDate by the shared converter with the date
            // parameter; a value picked in the dialog reaches the record through OnDateSet.
            SetupSetterBinding(
                tbDatum, Logic, "CurrentAUSSCH.AusscheidungDate",
                (DateTimeOffset Aussdatum, EditText et) => { et.Text = _dateTimeCnv.Convert(Aussdatum, "date", null); }, null);

            EditText tbDatum1 = FindViewById<EditText>(Resource.Id.tbDatum1);
            tbDatum1.Click += (sender, e) =>
             {
                 // The time picker opens at the hour and minute of AusscheidungDatum, and the
                 // final true argument selects 24-hour display.
                 new TimePickerDialog(Activity, OnTimeSet, Logic.CurrentAUSSCH.AusscheidungDatum.Hour, Logic.CurrentAUSSCH.AusscheidungDatum.Minute, true).Show();
             };
            // Same pattern as the date box, but bound to AusscheidungDatum and formatted with the
            // time parameter.
            SetupSetterBinding(
                tbDatum1, Logic, "CurrentAUSSCH.AusscheidungDatum",
                (DateTimeOffset Aussdatum, EditText et) => { et.Text = _dateTimeCnv.Convert(Aussdatum, "time", null); }, null);

            // Each lookup spinner is filled from a list on the logic and writes the chosen entry's
            // ID into the record's business object.
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.sBemerkung), Logic.AusscheidungartList, Logic, "CurrentAUSSCH.BO.AusscheidungartID", lookUpOnChangeEvent: true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbArtKomm), Logic, "CurrentAUSSCH.BO.AusscheidungartBemerkung");
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbBemerkung), Logic.AusscheidungbemerkungList, Logic, "CurrentAUSSCH.BO.AusscheidungBemerkungID", lookUpOnChangeEvent: true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbBemerkungKomm), Logic, "CurrentAUSSCH.BO.AusscheidungBemerkung");

            // With inverted false, every input on the General tab is enabled exactly while
            // SaveCommand.Enabled is true.
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbDatum), Logic, "SaveCommand.Enabled", inverted: false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbDatum1), Logic, "SaveCommand.Enabled", inverted: false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.sBemerkung), Logic, "SaveCommand.Enabled", inverted: false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbArtKomm), Logic, "SaveCommand.Enabled", inverted: false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbBemerkung), Logic, "SaveCommand.Enabled", inverted: false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbBemerkungKomm), Logic, "SaveCommand.Enabled", inverted: false);

            //Options
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.cbEintragPflegebericht), Logic, "PBOn");
            // The event spinner and event comment write into the Pflegebericht object nested in
            // the current record, not into the record itself.
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.sEvent), Logic.EreignisList, Logic, "CurrentAUSSCH.Pflegebericht.BO.EreignisCode", lookUpOnChangeEvent: true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbEvent), Logic, "CurrentAUSSCH.Pflegebericht.BO.EreignisBemerkung");
            SetupSpinnerReiterTypBinding(FindViewById<Spinner>(Resource.Id.cbReiterType), Logic.ReiterTypList, Logic, "CurrentAUSSCH.BO.ReiterTypID", true);

            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.cbEintragPflegebericht), Logic, "SaveCommand.Enabled", inverted: false);

            // Two setter bindings on the same spinner make its enabled state the AND of
            // PflegeberichtFS.Enabled and SaveCommand.Enabled, recomputed whenever either changes;
            // with saving allowed but PflegeberichtFS disabled, the spinner is disabled.
            SetupSetterBinding(
                FindViewById<Spinner>(Resource.Id.sEvent), Logic, "PflegeberichtFS.Enabled",
                (bool pfs, Spinner et) => { et.Enabled = pfs && Logic.SaveCommand.Enabled; }, null);
            SetupSetterBinding(
                FindViewById<Spinner>(Resource.Id.sEvent), Logic, "SaveCommand.Enabled",
                (bool se, Spinner et) => { et.Enabled = se && Logic.PflegeberichtFS.Enabled; }, null);
            // The event spinner and its label follow PBEreignisFS.Visible together; tbEvent has no
            // visibility binding here.
            SetupViewVisibilityBinding(
                FindViewById<Spinner>(Resource.Id.sEvent), Logic, "PBEreignisFS.Visible", knockoutTrigger: false);
            SetupViewVisibilityBinding(
                FindViewById<TextView>(Resource.Id.lblEreignis), Logic, "PBEreignisFS.Visible", knockoutTrigger: false);

            // tbEvent gets the same paired enabled rule as the event spinner, so both stay in
            // step.
            SetupSetterBinding(
                FindViewById<EditText>(Resource.Id.tbEvent), Logic, "PflegeberichtFS.Enabled",
                (bool pfs, EditText et) => { et.Enabled = pfs && Logic.SaveCommand.Enabled; }, null);
            SetupSetterBinding(
                FindViewById<EditText>(Resource.Id.tbEvent), Logic, "SaveCommand.Enabled",
                (bool se, EditText et) => { et.Enabled = se && Logic.PflegeberichtFS.Enabled; }, null);


            // The Reitertyp spinner is enabled only while saving is allowed, like the General tab
            // inputs.
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbReiterType), Logic, "SaveCommand.Enabled", inverted: false);
        }

        /// <summary>
        /// e.Date is built from the year, month and day chosen in the picker and is assigned to
        /// AusscheidungDate, which the tbDatum binding then displays.
        /// </summary>
        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            Logic.CurrentAUSSCH.AusscheidungDate = e.Date;
        }

        private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Seconds are always set to zero: picking 14:05 stores TimeSpan(14, 5, 0) in
            // AusscheidungTime.
            Logic.CurrentAUSSCH.AusscheidungTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }

        //Tabs
        private Button _TabGeneralButton;
        /// <summary>
        /// The four tab fields are assigned in OnCreateRootView; the two content views are used
        /// only when the tabs are registered there.
        /// </summary>
        private Button _TabOptionsButton;
        private View _vTabGeneral;
        private View _vTabOptions;
    }
}
