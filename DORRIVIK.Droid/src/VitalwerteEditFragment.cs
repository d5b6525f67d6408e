/*
 * Runs an Android fragment page for editing one set of vital signs held in a VitalwerteEditVL. It
 * inflates a two-tab layout, gives each control its caption, default text and input range through
 * UICustMgr and SetupNumericValueBrowser, and then binds each control to a property path under
 * Logic. OnCustomizeControls reads the tab buttons that OnCreateRootView stores, so it needs that
 * method to have run first. Eleven measurement groups follow one pattern: label, value edit, unit,
 * type spinner and delete button, shown by their own CurrentVW.Has... flag and enabled only while
 * SaveCommand.Enabled holds. The measurement date and time edits open pickers whose handlers write
 * the chosen values back into CurrentVW.
 */
using System;
using System.ComponentModel;
using System.Text;
using Android.App;
using Android.Content.PM;
using AndroidX.Fragment.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content.Res;
using System.Reflection.Emit;

using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.VL;
using DORRIVIK.Localizations;
using Android;
using DORRIVIK.Droid.PlatformHelpers;
using Android.Text;
using Android.Provider;
using Android.Graphics;
using System.Threading.Tasks.Sources;


namespace DORRIVIK.Droid
{
    /// <summary>
    /// Registers the class with Android with SoftInput.StateUnchanged | AdjustPan, so opening the
    /// page leaves the soft keyboard in its current state and the window pans instead of resizing
    /// when the keyboard appears. MainLauncher = false keeps it out of the app launcher.
    /// </summary>
    [Activity(Label = "EDKMDroid.App", Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.StateUnchanged | SoftInput.AdjustPan,
        MainLauncher = false)]
    [ViewRegistration("VITALWERTE_EDIT", DeviceFormEnum.All, DevicePlatformEnum.All)]
    public class VitalwerteEditFragment : EDKMFragmentBase
    {
        #region Bindings

        /// <summary>
        /// The converters are static, so one instance of each is shared by every instance of this
        /// fragment. They are built once, when the type is first used. The setter lambdas in
        /// OnCreateBindings reach _dateTimeCnv through the class name and pass "date" or "time" as
        /// the converter parameter.
        /// </summary>
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        /// <summary>
        /// Passed with the type name "decimal?" for the eight decimal-valued edits: temperature,
        /// blood sugar, weight, height, O2, knee height, Quickwert and the custom value.
        /// </summary>
        private static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
        /// <summary>
        /// Passed with the type name "int?" for the four integer edits: pulse, systolic and
        /// diastolic pressure, and breathing rate.
        /// </summary>
        private static IntToStringConverter _intCnv = new IntToStringConverter();
        private static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();
        #endregion

        /// <summary>
        /// OnCreateRootView assigns the tab buttons and their content views from the inflated
        /// layout. The buttons stay null until then, and OnCustomizeControls dereferences both of
        /// them.
        /// </summary>
        private Button _TabGeneralButton;
        private Button _TabOptionsButton;
        /// <summary>
        /// The content views are only handed to RegisterTabs, each paired with its button. They are
        /// not used anywhere else in this class.
        /// </summary>
        private View _vTabGeneral;
        private View _vTabOptions;

        #region View Lifecycle

        /// <summary>
        /// Supplies the view logic object for this page. Each call returns a new VitalwerteEditVL
        /// instance.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new DORRIVIK.Shared.VL.VitalwerteEditVL();
        }

        /// <summary>
        /// Typed access to the base logic. The cast throws InvalidCastException if base.Logic holds
        /// any other type. CreateViewLogic above is the override that supplies a VitalwerteEditVL.
        /// </summary>
        protected DORRIVIK.Shared.VL.VitalwerteEditVL Logic
        {
            get { return (DORRIVIK.Shared.VL.VitalwerteEditVL)base.Logic; }
        }

        /// <summary>
        /// Inflates the page layout, caches the four tab controls and registers them as tabs before
        /// returning the root view to the base class.
        /// </summary>
        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            // With a null root, Android ignores the layout_ attributes on the layout's outermost
            // element, because there is no parent to build layout params from. The view is
            // returned unattached.
            var rootView = inflater.Inflate(Resource.Layout.VitalwerteEditView, null);

            // FindViewById returns null when the inflated layout lacks the id. Such a null would
            // reach RegisterTabs and UICustMgr without a check.
            _TabGeneralButton = rootView.FindViewById<Button>(Resource.Id.btnTabGeneral);
            _TabOptionsButton = rootView.FindViewById<Button>(Resource.Id.btnTabOptions);
            _vTabGeneral = rootView.FindViewById<View>(Resource.Id.vTabGeneral);
            _vTabOptions = rootView.FindViewById<View>(Resource.Id.vTabOptions);

            // Each tuple pairs a button with the view it reveals, General first and Options
            // second.
            this.RegisterTabs((_TabGeneralButton, _vTabGeneral), (_TabOptionsButton, _vTabOptions));

            return rootView;
        }

        /// <summary>
        /// Sets captions, default texts and numeric input ranges for each control. Most measurement
        /// groups follow the same order: caption label, "Value:" label, value edit, numeric browser
        /// setup, unit label, "Type:" label and type spinner. Blood pressure has two value edits,
        /// each with its own unit label.
        /// </summary>
        protected override void OnCustomizeControls()
        {
            // The base customization runs before the per-control calls below. Any element it also
            // customizes therefore receives these settings last.
            base.OnCustomizeControls();

            // attrViewId is the lookup key for the element and attrDefText is the text given with
            // it as the default. Here the two tab buttons get "General" and "Options".
            UICustMgr.CustomizeElement(this, _TabGeneralButton, attrViewId : "VitalwerteEditView_Allgemeine", attrDefText : "General");
            UICustMgr.CustomizeElement(this, _TabOptionsButton, attrViewId : "VitalwerteEditView_Optionen", attrDefText : "Options");

            // Calls that pass vmName and prop name a dialog and one of its members alongside the
            // element. Calls without them, such as the "Value:" labels, pass only a key and a
            // default text.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblDatum), attrViewId: "VitalwerteEditView_Datum", attrDefText: "Date:", vmName: "VitalwerteDialog", prop: "lblDatum");
            // The date edit and the time edit are two halves of one value and share prop
            // "dtDatum". The measurement date and time edits below share "_datumEreignis" in the
            // same way.
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edtEreignisDatum), vmName: "VitalwerteDialog", prop: "dtDatum");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edtEreignisTime), vmName: "VitalwerteDialog", prop: "dtDatum");


            // The measured-at row gets the caption "Measured:". Its date and time edits open
            // pickers, set up in OnCreateBindings.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMesDatum), attrViewId: "VitalwerteEditView_MessungDatum", attrDefText: "Measured:", vmName: "VitalwerteDialog", prop: "cdotLabel10");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edtMesDatum), vmName: "VitalwerteDialog", prop: "_datumEreignis");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edtMesTime), vmName: "VitalwerteDialog", prop: "_datumEreignis");

            // Pulse group. The caption's attrViewId is reused by the numeric browser below, so
            // both draw on the same key.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblPuls), attrViewId: "VitalwerteEditView_Puls", attrDefText: "Puls", vmName: "VitalwerteDialog", prop: "lblBezeichnung");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblPulsWert), attrViewId: "VitalwerteEditView_PulsWert", attrDefText: "Value:");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edtPuls), vmName: "VitalwerteDialog", prop: "numPuls");
            // The four numbers after the edit are 10, 300, 1 and 0 here. In this method the third
            // number is 0.1m only for temperature, blood sugar and height. Every edit bound with
            // _intCnv gets 0 as the fourth number.
            base.SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.edtPuls), 10, 300, 1, 0, attrViewId:  "VitalwerteEditView_Puls", attrDefText:"Puls:", vmName: "VitalwerteDialog", prop: "lblBezeichnung");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblPulsEinh), attrViewId: "VitalwerteEditView_PulsEinheit", attrDefText: "/min", vmName: "VitalwerteDialog", prop: "lblMin");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblPulsTyp), attrViewId: "VitalwerteEditView_PulsTyp", attrDefText: "Type:", vmName: "VitalwerteDialog", prop: "lblBemerkung");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.spPuls), vmName: "VitalwerteDialog", prop: "cbPuls");

            // Temperature group. Its value edit and type spinner carry the same prop names as the
            // pulse controls.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblTemp), attrViewId: "VitalwerteEditView_Temperatur", attrDefText: "Temperature", vmName: "VitalwerteDialog", prop: "lblTemp");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblTempWert), attrViewId: "VitalwerteEditView_TemperaturWert", attrDefText: "Value:");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edtTemp), vmName: "VitalwerteDialog", prop: "numPuls");
            // Temperature range 32 to 45, third number 0.1m and fourth 1. It is bound through
            // _decimalCnv, unlike pulse.
            base.SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.edtTemp), 32, 45, 0.1m, 1, attrViewId: "VitalwerteEditView_Temperatur", attrDefText: "Temperature:", vmName: "VitalwerteDialog", prop: "lblTemp");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblTempEinh), attrViewId: "VitalwerteEditView_TemperaturEinheit", attrDefText: "°C", vmName: "VitalwerteDialog", prop: "lblCelsius");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblTempTyp), attrViewId: "VitalwerteEditView_PulsTyp", attrDefText: "Type:", vmName: "VitalwerteDialog", prop: "lblBemerkung");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.spTemp), vmName: "VitalwerteDialog", prop: "cbPuls");

            // Blood pressure group. It is the only group with two value edits, systolic and
            // diastolic, each with its own unit label.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblDruck), attrViewId: "VitalwerteEditView_Blutdruck", attrDefText: "Blutdruck", vmName: "VitalwerteDialog", prop: "lblDruckSys");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblDruckWert), attrViewId: "VitalwerteEditView_BlutdruckWert", attrDefText: "Value:");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edtDruckSys), vmName: "VitalwerteDialog", prop: "numDruckSys");
            // The systolic browser gets 80 to 250. The diastolic browser below gets 30 to 150.
            // Both share the attrViewId "VitalwerteEditView_Blutdruck" and prop "lblDruckSys".
            base.SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.edtDruckSys), 80, 250, 1, 0, attrViewId: "VitalwerteEditView_Blutdruck", attrDefText: "Blutdruck:", vmName: "VitalwerteDialog", prop: "lblDruckSys");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblDruckEinhSys), attrViewId: "VitalwerteEditView_BlutdruckEinheit", attrDefText: "mmHg", vmName: "VitalwerteDialog", prop: "lblDruckEinhSys");

            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edtDruckDia), vmName: "VitalwerteDialog", prop: "numDruckDia");
            base.SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.edtDruckDia), 30, 150, 1, 0, attrViewId: "VitalwerteEditView_Blutdruck", attrDefText: "Blutdruck:", vmName: "VitalwerteDialog", prop: "lblDruckSys");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblDruckEinhDia), attrViewId: "VitalwerteEditView_BlutdruckEinheit", attrDefText: "mmHg", vmName: "VitalwerteDialog", prop: "lblDruckEinhDia");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblDruckTyp), attrViewId: "VitalwerteEditView_BlutdruckTyp", attrDefText: "Type:", vmName: "VitalwerteDialog", prop: "lblBemerkung");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.spDruck), vmName: "VitalwerteDialog", prop: "cbBlutdruck");

            // Blood sugar group, with the default unit text "mmol/l".
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblZucker), attrViewId: "VitalwerteEditView_Blutzucker", attrDefText: "Blutzucker", vmName: "VitalwerteDialog", prop: "lblZucker");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblZuckerWert), attrViewId: "VitalwerteEditView_BlutzuckerWert", attrDefText: "Value:");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edtZucker), vmName: "VitalwerteDialog", prop: "numZucker");
            // Blood sugar starts at 0, so a zero reading is within the range given. The third
            // number is 0.1m and the fourth is 1.
            base.SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.edtZucker), 0, 30, 0.1m, 1, attrViewId: "VitalwerteEditView_Blutzucker", attrDefText: "Blutzucker:", vmName: "VitalwerteDialog", prop: "lblZucker");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblZuckerEinh), attrViewId: "VitalwerteEditView_BlutzuckerEinheit", attrDefText: "mmol/l", vmName: "VitalwerteDialog", prop: "lblMgDl");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblZuckerTyp), attrViewId: "VitalwerteEditView_BlutzuckerTyp", attrDefText: "Type:", vmName: "VitalwerteDialog", prop: "lblBemerkung");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.spZucker), vmName: "VitalwerteDialog", prop: "cbZucker");

            // Weight group, with the default unit text "kg".
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblGewicht), attrViewId: "VitalwerteEditView_Gewicht", attrDefText: "Gewicht", vmName: "VitalwerteDialog", prop: "lblGewicht");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblGewichtWert), attrViewId: "VitalwerteEditView_GewichtWert", attrDefText: "Value:");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edtGewicht), vmName: "VitalwerteDialog", prop: "numGewicht");
            // Weight uses 30 to 250 with 1 as the third number but 1, not 0, as the fourth. It is
            // bound through _decimalCnv.
            base.SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.edtGewicht), 30, 250, 1, 1, attrViewId: "VitalwerteEditView_Gewicht", attrDefText: "Gewicht:", vmName: "VitalwerteDialog", prop: "lblGewicht");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblGewichtEinh), attrViewId: "VitalwerteEditView_GewichtEinheit", attrDefText: "kg", vmName: "VitalwerteDialog", prop: "lblGewichtEinh");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblGewichtTyp), attrViewId: "VitalwerteEditView_GewichtTyp", attrDefText: "Type:", vmName: "VitalwerteDialog", prop: "lblBemerkung");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.spGewicht), vmName: "VitalwerteDialog", prop: "cbGewicht");

            // Height group, with the default unit text "m".
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblGroesse), attrViewId: "VitalwerteEditView_Grosse", attrDefText: "Körpergrösse", vmName: "VitalwerteDialog", prop: "lblGroesse");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblGroesseWert), attrViewId: "VitalwerteEditView_GrosseWert", attrDefText: "Value:");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edtGroesse), vmName: "VitalwerteDialog", prop: "numGroesse");
            // The only call in this method with decimal bounds: 0.5m to 2.5m, third number 0.1m,
            // fourth 2.
            base.SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.edtGroesse), 0.5m, 2.5m, 0.1m, 2, attrViewId: "VitalwerteEditView_Grosse", attrDefText: "Körpergrösse:", vmName: "VitalwerteDialog", prop: "lblGroesse");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblGroesseEinh), attrViewId: "VitalwerteEditView_GrosseEinheit", attrDefText: "m", vmName: "VitalwerteDialog", prop: "lblGewichtEinh");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblGroesseTyp), attrViewId: "VitalwerteEditView_GrosseTyp", attrDefText: "Type:", vmName: "VitalwerteDialog", prop: "lblBemerkung");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.spGroesse), vmName: "VitalwerteDialog", prop: "cbGroesse");


            // Breathing rate group, with the default unit text "/min" like pulse.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblAtem), attrViewId: "VitalwerteEditView_Atemfrequenz", attrDefText: "Atemfrequenz", vmName: "VitalwerteDialog", prop: "lblFrequenz");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblAtemWert), attrViewId: "VitalwerteEditView_AtemfrequenzWert", attrDefText: "Value:");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edtAtem), vmName: "VitalwerteDialog", prop: "numFrequenz");
            // Breathing rate range 5 to 100, integer-bound with a fourth number of 0.
            base.SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.edtAtem), 5, 100, 1, 0, attrViewId: "VitalwerteEditView_Atemfrequenz", attrDefText: "Atemfrequenz:", vmName: "VitalwerteDialog", prop: "lblFrequenz");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblAtemEinh), attrViewId: "VitalwerteEditView_AtemEinheit", attrDefText: "/min", vmName: "VitalwerteDialog", prop: "lblFrequenzEinh");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblAtemTyp), attrViewId: "VitalwerteEditView_AtemfrequenzTyp", attrDefText: "Type:", vmName: "VitalwerteDialog", prop: "lblBemerkung");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.spAtem), vmName: "VitalwerteDialog", prop: "cbFrequenz");

            // Oxygen group, with its own keys for caption, value, unit and type.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblO2), attrViewId: "VitalwerteEditView_Sauerstoffsattigung", attrDefText: "Sauerstoffsatigung", vmName: "VitalwerteDialog", prop: "lblSauerstoff");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblO2Wert), attrViewId: "VitalwerteEditView_SauerstoffsattigungWert", attrDefText: "Value:");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edtO2), vmName: "VitalwerteDialog", prop: "_o2");
            // O2 gets 0 to 150 with a fourth number of 0, although it is bound through
            // _decimalCnv.
            base.SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.edtO2), 0, 150, 1, 0, attrViewId: "VitalwerteEditView_Sauerstoffsattigung", attrDefText: "Sauerstoffsatigung:", vmName: "VitalwerteDialog", prop: "lblSauerstoff");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblO2Einh), attrViewId: "VitalwerteEditView_O2Einheit", attrDefText: "O2", vmName: "VitalwerteDialog", prop: "lblSauerstoffEinh");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblO2Typ), attrViewId: "VitalwerteEditView_SauerstoffsattigungTyp", attrDefText: "Type:", vmName: "VitalwerteDialog", prop: "lblBemerkung");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.spO2), vmName: "VitalwerteDialog", prop: "_cbO2");

            // Knee height group. Its caption and unit label share prop "lblKniehohe".
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblKniehoehe), attrViewId: "VitalwerteEditView_Kniehoehe", attrDefText: "Kniehoehe", vmName: "VitalwerteDialog", prop: "lblKniehohe");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblKniehoeheWert), attrViewId: "VitalwerteEditView_KniehoheWert", attrDefText: "Value:");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edtKniehoehe), vmName: "VitalwerteDialog", prop: "_kniehohe");
            // Knee height range 30 to 80, third number 1, fourth 0.
            base.SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.edtKniehoehe), 30, 80, 1, 0, attrViewId: "VitalwerteEditView_Kniehoehe", attrDefText: "Kniehoehe:", vmName: "VitalwerteDialog", prop: "lblKniehohe");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblKniehoeheEinh), attrViewId: "VitalwerteEditView_KniehoheEinheit", attrDefText: "cm", vmName: "VitalwerteDialog", prop: "lblKniehohe");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblKniehoeheTyp), attrViewId: "VitalwerteEditView_KniehoheTyp", attrDefText: "Type:", vmName: "VitalwerteDialog", prop: "lblBemerkung");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.spKniehoehe), vmName: "VitalwerteDialog", prop: "_cbKniehohe");


            // Quickwert group. Unlike the other groups, its value label's default text is
            // "Quickwert:" rather than "Value:".
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblQuickwert), attrViewId: "VitalwerteEditView_Quickwert", attrDefText: "Quickwert", vmName: "VitalwerteDialog", prop: "lblQuickwert");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblQuickwertWert), attrViewId: "VitalwerteEditView_QuickwertWert", attrDefText: "Quickwert:");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edtQuickwert), vmName: "VitalwerteDialog", prop: "_quickwert");
            // Quickwert range 0 to 100, third number 1, fourth 1.
            base.SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.edtQuickwert), 0, 100, 1, 1, attrViewId: "VitalwerteEditView_Quickwert", attrDefText: "Quickwert", vmName: "VitalwerteDialog", prop: "lblQuickwert");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblQuickwertEinh), attrViewId: "VitalwerteEditView_QuickwertEinheit", attrDefText: "%", vmName: "VitalwerteDialog", prop: "lblQuickwertEinh");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblQuickwertTyp), attrViewId: "VitalwerteEditView_QuickwertTyp", attrDefText: "Type:", vmName: "VitalwerteDialog", prop: "lblBemerkung");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.spQuickwert), vmName: "VitalwerteDialog", prop: "_cbQuickwert");

            // The Special controls use the Reserve keys here. In OnCreateBindings they bind to the
            // model's Customwert, CustomwertID and HasCustomwert members.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblSpecial), attrViewId: "VitalwerteEditView_Reserve", attrDefText: "Reserve", vmName: "VitalwerteDialog", prop: "lblReserve");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblSpecialWert), attrViewId: "VitalwerteEditView_ReserveWert", attrDefText: "Wert:");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edtSpecial), vmName: "VitalwerteDialog", prop: "numReserve");
            // Special range 0 to 100, third number 1, fourth 1, the same numbers as Quickwert.
            base.SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.edtSpecial), 0, 100, 1, 1, attrViewId: "VitalwerteEditView_Reserve", attrDefText: "Quickwert:", vmName: "VitalwerteDialog", prop: "lblReserve");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblSpecialEinh), attrViewId: "VitalwerteEditView_ReserveEinheit", attrDefText: "(custom unit)", vmName: "VitalwerteDialog", prop: "lblReserveEinh");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblSpecialTyp), attrViewId: "VitalwerteEditView_ReserveTyp", attrDefText: "Type:", vmName: "VitalwerteDialog", prop: "lblBemerkung");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.spSpecial), vmName: "VitalwerteDialog", prop:"cbReserve");

            // The care-report controls name vmName "EintragPflegeberichtUserControl" instead of
            // "VitalwerteDialog". The switch and its label share prop "lblEintragPflegebericht".
            // The event spinner, the comment field and their labels share "tbPflegebericht".
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEintragPB), attrViewId: "VitalwerteEditView_EintragPB", attrDefText: "Entry in Pflegebericht:", vmName: "EintragPflegeberichtUserControl", prop: "lblEintragPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.stEintragPB), vmName: "EintragPflegeberichtUserControl", prop: "lblEintragPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEreignisPB), attrViewId: "VitalwerteEditView_Ereignis", attrDefText: "Event:", vmName: "EintragPflegeberichtUserControl", prop: "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.spEreignisPB), vmName: "EintragPflegeberichtUserControl", prop: "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEreignisKommentarPB), attrViewId: "VitalwerteEditView_EreignisKomment", attrDefText: "Event comment:", vmName: "EintragPflegeberichtUserControl", prop: "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.edtEreignisKommentarPB), vmName: "EintragPflegeberichtUserControl", prop: "tbPflegebericht");

            // forceText: true appears only on this call in the method.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblReiterTyp), attrViewId: "VitalwerteEditView_ReiterTyp", attrDefText: "Reitertyp:", vmName: "VitalwerteDialog", prop: "btnSaveReiterType", forceText : true);
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.spReiterTyp), vmName: "VitalwerteDialog", prop: "btnSaveReiterType");
        }

        /// <summary>
        /// Wires each control to Logic. The order is: progress and command buttons, date and time
        /// fields, the value, spinner and delete bindings per group, enabled state, visibility,
        /// then the care-report and tab-type controls.
        /// </summary>
        protected override void OnCreateBindings()
        {
            // The base bindings are set up before any of this page's own bindings.
            base.OnCreateBindings();
            
            // This is the only path in the method written with nameof, so renaming
            // LongActionInProgress is checked at compile time. Every other path here is a string
            // literal that a rename leaves unchanged.
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.pbLongAction), Logic, nameof(Logic.LongActionInProgress));

            // Back, Save and Create each map to one command on Logic. Only btnCreateVW also gets a
            // visibility binding further down.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnBack), Logic.GoBackCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnSave), Logic.SaveCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnCreateVW), Logic.CreateVWCommand);

            // The entry date edit and the entry time edit are bound to the same path,
            // CurrentVW.BO.VitalwerteDatum. Each formats its own part through the converter
            // parameter "date" or "time".
            var edtEreignisDatum = FindViewById<EditText>(Resource.Id.edtEreignisDatum);
            SetupSetterBinding(edtEreignisDatum, Logic, "CurrentVW.BO.VitalwerteDatum", (DateTimeOffset datum, EditText et) =>
            {
                et.Text = VitalwerteEditFragment._dateTimeCnv.Convert(datum, "date", null);
            });
            // edtEreignisDatum is reused for four different edits. This is harmless because each
            // setter lambda writes to its et parameter, and the Click lambdas never read the
            // variable. A lambda that read edtEreignisDatum directly would see whatever it was
            // last assigned.
            edtEreignisDatum = FindViewById<EditText>(Resource.Id.edtEreignisTime);
            SetupSetterBinding(edtEreignisDatum, Logic, "CurrentVW.BO.VitalwerteDatum", (DateTimeOffset datum, EditText et) =>
            {
                et.Text = VitalwerteEditFragment._dateTimeCnv.Convert(datum, "time", null);
            });

            edtEreignisDatum = FindViewById<EditText>(Resource.Id.edtMesDatum);
            // Tapping the measurement date edit opens a date picker. The handler does not write
            // the edit's text; only the setter binding below does.
            edtEreignisDatum.Click += (object sender, EventArgs e) =>
            {
                // The fallback start date is the current local date and time. A DateTime built
                // from ticks carries DateTimeKind.Unspecified.
                DateTime onDate = new DateTime(DateTime.Now.Ticks);
                // The picker starts on the stored measurement date when one is set, and on the
                // fallback otherwise.
                if (this.Logic.CurrentVW.MessungDate.HasValue)
                {
                    onDate = this.Logic.CurrentVW.MessungDate.Value.DateTime;
                }
                // Android's DatePickerDialog takes a zero-based month, so a stored month of 3 is
                // passed as 2. OnMesDateSet receives the result.
                new DatePickerDialog(base.Activity, new EventHandler<DatePickerDialog.DateSetEventArgs>(this.OnMesDateSet), onDate.Year, onDate.Month - 1, onDate.Day).Show();
            };
            // This path is nullable, so the lambda takes DateTimeOffset? and hands the null case
            // straight to the converter.
            SetupSetterBinding(edtEreignisDatum, Logic, "CurrentVW.BO.MessungDatum", (DateTimeOffset? datum, EditText et) =>
            {
                et.Text = VitalwerteEditFragment._dateTimeCnv.Convert(datum, "date", null);
            });
            edtEreignisDatum = FindViewById<EditText>(Resource.Id.edtMesTime);
            // The time edit opens a TimePickerDialog on the same tap pattern. Its result goes to
            // OnMesTimeSet.
            edtEreignisDatum.Click += (object sender, EventArgs e) =>
            {
                DateTime dt = new DateTime(DateTime.Now.Ticks);
                // The starting hour and minute come from CurrentVW.MessungDatum when it has a
                // value, and from the current time otherwise.
                if (this.Logic.CurrentVW.MessungDatum.HasValue)
                {
                    dt = this.Logic.CurrentVW.MessungDatum.Value.DateTime;
                }
                // The final true selects the 24-hour view, so the picker is given dt.Hour in the
                // range 0 to 23.
                new TimePickerDialog(base.Activity, new EventHandler<TimePickerDialog.TimeSetEventArgs>(this.OnMesTimeSet), dt.Hour, dt.Minute, true).Show();
            };
            // The same path is bound as for the date edit, with the "time" converter parameter.
            SetupSetterBinding(edtEreignisDatum, Logic, "CurrentVW.BO.MessungDatum", (DateTimeOffset? datum, EditText et) =>
            {
                et.Text = VitalwerteEditFragment._dateTimeCnv.Convert(datum, "time", null);
            });



            // Each measurement group gets three bindings: the value edit to CurrentVW.BO.<field>
            // with a converter and a type name, the type spinner to the matching <field>ID with
            // its own list from Logic, and the delete button to DeleteVWCommand.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.edtPuls), Logic, "CurrentVW.BO.Puls", _intCnv, "int?");
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.spPuls), Logic.PulsList, Logic, "CurrentVW.BO.PulsID");
            // All eleven delete buttons share DeleteVWCommand. The string passed with each one
            // tells them apart: puls, temperatur, blutdruck, blutzucker, gewicht, grosse,
            // atemfreq, o2, kniehohe, quickwert and customwert.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnDeletePuls), Logic.DeleteVWCommand, "puls");

            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.edtTemp), Logic, "CurrentVW.BO.Temperatur", _decimalCnv, "decimal?");
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.spTemp), Logic.TemperaturList, Logic, "CurrentVW.BO.TemperaturID");
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnDeleteTemp), Logic.DeleteVWCommand, "temperatur");

            // Systolic and diastolic values bind to separate int? paths but share one type
            // spinner, BlutdruckID, and one delete key, "blutdruck".
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.edtDruckSys), Logic, "CurrentVW.BO.BlutdruckSys", _intCnv, "int?");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.edtDruckDia), Logic, "CurrentVW.BO.BlutdruckDia", _intCnv, "int?");
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.spDruck), Logic.BlutdruckList, Logic, "CurrentVW.BO.BlutdruckID");
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnDeleteDruck), Logic.DeleteVWCommand, "blutdruck");

            // Blood sugar is a decimal? value with its own list, BlutzuckerList.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.edtZucker), Logic, "CurrentVW.BO.Blutzucker", _decimalCnv, "decimal?");
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.spZucker), Logic.BlutzuckerList, Logic, "CurrentVW.BO.BlutzuckerID");
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnDeleteZucker), Logic.DeleteVWCommand, "blutzucker");

            // Weight binds as decimal? to CurrentVW.BO.Gewicht.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.edtGewicht), Logic, "CurrentVW.BO.Gewicht", _decimalCnv, "decimal?");
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.spGewicht), Logic.GewichtList, Logic, "CurrentVW.BO.GewichtID");
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnDeleteGewicht), Logic.DeleteVWCommand, "gewicht");

            // Height binds as decimal? to CurrentVW.BO.Grosse, matching the 0.5m to 2.5m range set
            // up earlier.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.edtGroesse), Logic, "CurrentVW.BO.Grosse", _decimalCnv, "decimal?");
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.spGroesse), Logic.GrosseList, Logic, "CurrentVW.BO.GrosseID");
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnDeleteGroesse), Logic.DeleteVWCommand, "grosse");

            // Breathing rate is an int? value, so it goes through _intCnv.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.edtAtem), Logic, "CurrentVW.BO.AtemFreq", _intCnv, "int?");
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.spAtem), Logic.AtemList, Logic, "CurrentVW.BO.AtemFreqID");
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnDeleteAtem), Logic.DeleteVWCommand, "atemfreq");


            // O2 binds as decimal? even though its numeric browser was given 0 as the fourth
            // number.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.edtO2), Logic, "CurrentVW.BO.O2", _decimalCnv, "decimal?");
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.spO2), Logic.O2List, Logic, "CurrentVW.BO.O2ID");
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnDeleteO2), Logic.DeleteVWCommand, "o2");

            // Knee height binds as decimal? with KniehoheList for the type spinner.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.edtKniehoehe), Logic, "CurrentVW.BO.Kniehohe", _decimalCnv, "decimal?");
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.spKniehoehe), Logic.KniehoheList, Logic, "CurrentVW.BO.KniehoheID");
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnDeleteKniehoehe), Logic.DeleteVWCommand, "kniehohe");

            // Quickwert binds as decimal? with QuickwertList.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.edtQuickwert), Logic, "CurrentVW.BO.Quickwert", _decimalCnv, "decimal?");
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.spQuickwert), Logic.QuickwertList, Logic, "CurrentVW.BO.QuickwertID");
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnDeleteQuickwert), Logic.DeleteVWCommand, "quickwert");

            // The Special controls bind to the Customwert fields, and their type spinner draws on
            // VWCustomList.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.edtSpecial), Logic, "CurrentVW.BO.Customwert", _decimalCnv, "decimal?");
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.spSpecial), Logic.VWCustomList, Logic, "CurrentVW.BO.CustomwertID");
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnDeleteSpecial), Logic.DeleteVWCommand, "customwert");


            // Every date, time, value, type and delete control is enabled from
            // SaveCommand.Enabled. Whenever saving is not possible, the whole form becomes
            // read-only through this one flag.
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edtEreignisDatum), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edtEreignisTime), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edtMesDatum), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edtMesTime), Logic, "SaveCommand.Enabled");

            // Pulse edit, spinner and delete button are enabled together.
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edtPuls), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.spPuls), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.btnDeletePuls), Logic, "SaveCommand.Enabled");

            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edtTemp), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.spTemp), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.btnDeleteTemp), Logic, "SaveCommand.Enabled");

            // Both blood pressure edits, the spinner and the delete button are enabled together
            // from the same flag.
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edtDruckDia), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edtDruckSys), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.spDruck), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.btnDeleteDruck), Logic, "SaveCommand.Enabled");

            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edtZucker), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.spZucker), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.btnDeleteZucker), Logic, "SaveCommand.Enabled");

            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edtGewicht), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.spGewicht), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.btnDeleteGewicht), Logic, "SaveCommand.Enabled");

            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edtGroesse), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.spGroesse), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.btnDeleteGroesse), Logic, "SaveCommand.Enabled");

            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edtAtem), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.spAtem), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.btnDeleteAtem), Logic, "SaveCommand.Enabled");

            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edtO2), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.spO2), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.btnDeleteO2), Logic, "SaveCommand.Enabled");

            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edtKniehoehe), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.spKniehoehe), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.btnDeleteKniehoehe), Logic, "SaveCommand.Enabled");

            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edtQuickwert), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.spQuickwert), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.btnDeleteQuickwert), Logic, "SaveCommand.Enabled");

            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edtSpecial), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.spSpecial), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.btnDeleteSpecial), Logic, "SaveCommand.Enabled");

            // The create button's visibility follows SaveCommand.Enabled, the same flag that
            // enables editing.
            SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.btnCreateVW), Logic, "SaveCommand.Enabled");

            // Each group's controls are shown from one CurrentVW.Has... flag. Pulse has seven
            // controls bound to HasPuls.
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblPuls), Logic, "CurrentVW.HasPuls");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblPulsWert), Logic, "CurrentVW.HasPuls");
            SetupViewVisibilityBinding(FindViewById<EditText>(Resource.Id.edtPuls), Logic, "CurrentVW.HasPuls");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblPulsEinh), Logic, "CurrentVW.HasPuls");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblPulsTyp), Logic, "CurrentVW.HasPuls");
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.spPuls), Logic, "CurrentVW.HasPuls");
            SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.btnDeletePuls), Logic, "CurrentVW.HasPuls");

            // Temperature's seven controls follow CurrentVW.HasTemperatur.
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblTemp), Logic, "CurrentVW.HasTemperatur");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblTempWert), Logic, "CurrentVW.HasTemperatur");
            SetupViewVisibilityBinding(FindViewById<EditText>(Resource.Id.edtTemp), Logic, "CurrentVW.HasTemperatur");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblTempEinh), Logic, "CurrentVW.HasTemperatur");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblTempTyp), Logic, "CurrentVW.HasTemperatur");
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.spTemp), Logic, "CurrentVW.HasTemperatur");
            SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.btnDeleteTemp), Logic, "CurrentVW.HasTemperatur");

            // Blood pressure binds nine controls to HasBlutdruck: its two edits and two unit
            // labels are shown and hidden together.
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblDruck), Logic, "CurrentVW.HasBlutdruck");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblDruckWert), Logic, "CurrentVW.HasBlutdruck");
            SetupViewVisibilityBinding(FindViewById<EditText>(Resource.Id.edtDruckDia), Logic, "CurrentVW.HasBlutdruck");
            SetupViewVisibilityBinding(FindViewById<EditText>(Resource.Id.edtDruckSys), Logic, "CurrentVW.HasBlutdruck");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblDruckEinhSys), Logic, "CurrentVW.HasBlutdruck");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblDruckEinhDia), Logic, "CurrentVW.HasBlutdruck");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblDruckTyp), Logic, "CurrentVW.HasBlutdruck");
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.spDruck), Logic, "CurrentVW.HasBlutdruck");
            SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.btnDeleteDruck), Logic, "CurrentVW.HasBlutdruck");

            // Blood sugar's seven controls follow CurrentVW.HasBlutzucker.
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblZucker), Logic, "CurrentVW.HasBlutzucker");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblZuckerWert), Logic, "CurrentVW.HasBlutzucker");
            SetupViewVisibilityBinding(FindViewById<EditText>(Resource.Id.edtZucker), Logic, "CurrentVW.HasBlutzucker");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblZuckerEinh), Logic, "CurrentVW.HasBlutzucker");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblZuckerTyp), Logic, "CurrentVW.HasBlutzucker");
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.spZucker), Logic, "CurrentVW.HasBlutzucker");
            SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.btnDeleteZucker), Logic, "CurrentVW.HasBlutzucker");

            // Weight's seven controls follow CurrentVW.HasGewicht.
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblGewicht), Logic, "CurrentVW.HasGewicht");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblGewichtWert), Logic, "CurrentVW.HasGewicht");
            SetupViewVisibilityBinding(FindViewById<EditText>(Resource.Id.edtGewicht), Logic, "CurrentVW.HasGewicht");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblGewichtEinh), Logic, "CurrentVW.HasGewicht");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblGewichtTyp), Logic, "CurrentVW.HasGewicht");
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.spGewicht), Logic, "CurrentVW.HasGewicht");
            SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.btnDeleteGewicht), Logic, "CurrentVW.HasGewicht");

            // Height's seven controls follow CurrentVW.HasGrosse.
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblGroesse), Logic, "CurrentVW.HasGrosse");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblGroesseWert), Logic, "CurrentVW.HasGrosse");
            SetupViewVisibilityBinding(FindViewById<EditText>(Resource.Id.edtGroesse), Logic, "CurrentVW.HasGrosse");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblGroesseEinh), Logic, "CurrentVW.HasGrosse");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblGroesseTyp), Logic, "CurrentVW.HasGrosse");
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.spGroesse), Logic, "CurrentVW.HasGrosse");
            SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.btnDeleteGroesse), Logic, "CurrentVW.HasGrosse");

            // Breathing rate's seven controls follow CurrentVW.HasAtem.
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblAtem), Logic, "CurrentVW.HasAtem");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblAtemWert), Logic, "CurrentVW.HasAtem");
            SetupViewVisibilityBinding(FindViewById<EditText>(Resource.Id.edtAtem), Logic, "CurrentVW.HasAtem");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblAtemEinh), Logic, "CurrentVW.HasAtem");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblAtemTyp), Logic, "CurrentVW.HasAtem");
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.spAtem), Logic, "CurrentVW.HasAtem");
            SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.btnDeleteAtem), Logic, "CurrentVW.HasAtem");

            // Oxygen's seven controls follow CurrentVW.HasO2.
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblO2), Logic, "CurrentVW.HasO2");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblO2Wert), Logic, "CurrentVW.HasO2");
            SetupViewVisibilityBinding(FindViewById<EditText>(Resource.Id.edtO2), Logic, "CurrentVW.HasO2");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblO2Einh), Logic, "CurrentVW.HasO2");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblO2Typ), Logic, "CurrentVW.HasO2");
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.spO2), Logic, "CurrentVW.HasO2");
            SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.btnDeleteO2), Logic, "CurrentVW.HasO2");

            // Knee height's seven controls follow CurrentVW.HasKniehohe.
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblKniehoehe), Logic, "CurrentVW.HasKniehohe");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblKniehoeheWert), Logic, "CurrentVW.HasKniehohe");
            SetupViewVisibilityBinding(FindViewById<EditText>(Resource.Id.edtKniehoehe), Logic, "CurrentVW.HasKniehohe");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblKniehoeheEinh), Logic, "CurrentVW.HasKniehohe");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblKniehoeheTyp), Logic, "CurrentVW.HasKniehohe");
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.spKniehoehe), Logic, "CurrentVW.HasKniehohe");
            SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.btnDeleteKniehoehe), Logic, "CurrentVW.HasKniehohe");

            // Quickwert's seven controls follow CurrentVW.HasQuickwert.
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblQuickwert), Logic, "CurrentVW.HasQuickwert");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblQuickwertWert), Logic, "CurrentVW.HasQuickwert");
            SetupViewVisibilityBinding(FindViewById<EditText>(Resource.Id.edtQuickwert), Logic, "CurrentVW.HasQuickwert");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblQuickwertEinh), Logic, "CurrentVW.HasQuickwert");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblQuickwertTyp), Logic, "CurrentVW.HasQuickwert");
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.spQuickwert), Logic, "CurrentVW.HasQuickwert");
            SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.btnDeleteQuickwert), Logic, "CurrentVW.HasQuickwert");

            // The Special group's visibility follows CurrentVW.HasCustomwert.
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblSpecial), Logic, "CurrentVW.HasCustomwert");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblSpecialWert), Logic, "CurrentVW.HasCustomwert");
            SetupViewVisibilityBinding(FindViewById<EditText>(Resource.Id.edtSpecial), Logic, "CurrentVW.HasCustomwert");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblSpecialEinh), Logic, "CurrentVW.HasCustomwert");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblSpecialTyp), Logic, "CurrentVW.HasCustomwert");
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.spSpecial), Logic, "CurrentVW.HasCustomwert");
            SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.btnDeleteSpecial), Logic, "CurrentVW.HasCustomwert");

            // Pflegebericht
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.stEintragPB), Logic, "PBOn");
            // The event spinner reads its entries from Logic.EreignisList and binds the selection
            // to the care report's EreignisCode under CurrentVW.Pflegebericht.BO.
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.spEreignisPB), Logic.EreignisList, Logic, "CurrentVW.Pflegebericht.BO.EreignisCode");
            // This is the only edit binding here with no converter or type name, unlike the
            // numeric edits above.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.edtEreignisKommentarPB), Logic, "CurrentVW.Pflegebericht.BO.EreignisBemerkung");

            // The tab-type spinner uses its own setup method, SetupSpinnerReiterTypBinding, with
            // ReiterTypList and CurrentVW.BO.ReiterTypID.
            SetupSpinnerReiterTypBinding(FindViewById<Spinner>(Resource.Id.spReiterTyp), Logic.ReiterTypList, Logic, "CurrentVW.BO.ReiterTypID");

            // The care-report switch needs only SaveCommand.Enabled. The event spinner and the
            // comment field below also depend on PflegeberichtFS.Enabled.
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.stEintragPB), Logic, "SaveCommand.Enabled");
            // Two setters keep the spinner enabled only while both flags hold. Each fires on its
            // own path and ANDs in the current value of the other. For example, if PflegeberichtFS
            // is true and SaveCommand is false, the spinner is disabled; when SaveCommand turns
            // true, the second setter enables it. Without one of the pair, a change to that flag
            // would not re-evaluate the state.
            SetupSetterBinding(FindViewById<Spinner>(Resource.Id.spEreignisPB), Logic, "PflegeberichtFS.Enabled", (bool pfs, Spinner et) => { et.Enabled = pfs && Logic.SaveCommand.Enabled; });
            SetupSetterBinding(FindViewById<Spinner>(Resource.Id.spEreignisPB), Logic, "SaveCommand.Enabled", (bool se, Spinner et) => { et.Enabled = se && Logic.PflegeberichtFS.Enabled; });

            // These two bindings pass hideIfNotVisible: false, while every other visibility
            // binding in this method uses the default.
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.spEreignisPB), Logic, "PBEreignisFS.Visible", hideIfNotVisible: false);
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblEreignisPB), Logic, "PBEreignisFS.Visible", hideIfNotVisible: false);


            // Same pairing as the event spinner: the comment field is enabled only when both
            // PflegeberichtFS.Enabled and SaveCommand.Enabled are true, whichever one changed
            // last.
            SetupSetterBinding(FindViewById<EditText>(Resource.Id.edtEreignisKommentarPB), Logic, "PflegeberichtFS.Enabled", (bool pfs, EditText et) => { et.Enabled = pfs && Logic.SaveCommand.Enabled; });
            SetupSetterBinding(FindViewById<EditText>(Resource.Id.edtEreignisKommentarPB), Logic, "SaveCommand.Enabled", (bool se, EditText et) => { et.Enabled = se && Logic.PflegeberichtFS.Enabled; });

            // The tab-type spinner follows the same read-only rule as the other editable controls.
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.spReiterTyp), Logic, "SaveCommand.Enabled");


        }
        #endregion


        #region Event Handlers

        /// <summary>
        /// Stores the picked calendar date on CurrentVW.VitalwerteDate. The time part is kept
        /// separately in VitalwerteTime.
        /// </summary>
        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            Logic.CurrentVW.VitalwerteDate = e.Date;
        }

        /// <summary>
        /// Seconds are always zero, so a pick of 14:05 stores 14:05:00.
        /// </summary>
        private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            Logic.CurrentVW.VitalwerteTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }

        /// <summary>
        /// Stores the date picked in the dialog opened from the measurement date edit. e.Date is
        /// built from the picker's year, month and day.
        /// </summary>
        private void OnMesDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            Logic.CurrentVW.MessungDate = e.Date;
        }

        /// <summary>
        /// Stores the measurement time from the 24-hour picker with seconds zeroed. For example,
        /// 7:30 becomes a TimeSpan of 07:30:00.
        /// </summary>
        private void OnMesTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            Logic.CurrentVW.MessungTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }
        #endregion
    }
}
