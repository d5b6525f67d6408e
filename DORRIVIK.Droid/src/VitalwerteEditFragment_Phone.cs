/*
 * Runs the phone screen for editing one vital-signs record, backed by a VitalwerteEditVL that
 * CreateViewLogic builds and the typed Logic property exposes. OnCreateRootView inflates the
 * layout, stores the two tab buttons and their pages in fields, and registers them as tabs.
 * OnCustomizeControls reads those stored buttons, so it needs OnCreateRootView to have run first.
 * It then gives each label, field and spinner its customised text and attaches numeric browsers to
 * the value fields. OnCreateBindings ties fields, spinners, commands, enabled states and row
 * visibility to paths under Logic. The picker callbacks write chosen dates and times back into
 * Logic.CurrentVW, with the static converters turning values to text for the bindings.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Zendanix.Belmerel.Mobile;
using Zendanix.Belmerel.Shared;

using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// AdjustPan pans the window instead of resizing it when the keyboard opens. StateUnchanged
    /// keeps the current keyboard state when the screen comes to the front.
    /// </summary>
    [Activity(MainLauncher = false, Icon = "@drawable/applogo_icon", Label="EDKMDroid.App", WindowSoftInputMode = Android.Views.SoftInput.AdjustPan | Android.Views.SoftInput.StateUnchanged)]
    [ViewRegistration("VITALWERTE_EDIT", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
    public class VitalwerteEditFragment_Phone : EDKMFragmentBase
    {
        /// <summary>
        /// This supplies the view logic that every binding on this screen reads from.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            // A new VitalwerteEditVL is built on each call. The Logic property casts base.Logic to
            // this type, so if this ever returned a different ViewLogicBase subclass, every Logic
            // access in this class would throw InvalidCastException.
            return new VitalwerteEditVL();
        }

        /// <summary>
        /// This hides the base Logic with a typed version. The cast holds because CreateViewLogic
        /// always returns a VitalwerteEditVL.
        /// </summary>
        protected new VitalwerteEditVL Logic
        {
            // The cast runs on every access and is not cached. A null base.Logic casts to null
            // without error, so the failure would only appear as a NullReferenceException at the
            // member access that follows, for example Logic.SaveCommand.
            get { return (VitalwerteEditVL)base.Logic; }
        }

        /* UI Members */

        Button _TabGeneralButton, _TabOptionsButton;

        /// <summary>
        /// These two views are the tab pages. Each one is paired with its button in RegisterTabs,
        /// and the buttons are read again in OnCustomizeControls, so all four fields must be set
        /// before that method runs.
        /// </summary>
        View _vTabGeneral, _vTabOptions;

        /// <summary>
        /// Inflates the phone layout, captures the two tab buttons and their pages into fields, and
        /// registers them as tabs. The later FindViewById calls in this class use resource ids from
        /// this same layout.
        /// </summary>
        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            // The layout is inflated without a parent. Layout parameters declared on the XML root
            // are therefore not applied here.
            View root = inflater.Inflate(Resource.Layout.Fragment_VitalwerteEditPhone, null);

            // FindViewById returns null when the id is not present in the inflated layout. The
            // null would then be stored in the field and passed on to RegisterTabs and to
            // CustomizeElement.
            _TabGeneralButton = root.FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_TabGeneralButton);
            _TabOptionsButton = root.FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_TabOptionsButton);

            // The pages are looked up as plain View, because only their identity is needed for the
            // tab pairing, not any frame-specific member.
            _vTabGeneral = root.FindViewById<View>(Resource.Id.Fragment_VitalwerteEdit_Framelayout_General);
            _vTabOptions = root.FindViewById<View>(Resource.Id.Fragment_VitalwerteEdit_Framelayout_Options);

            // Each button is paired with the content view it shows. The pairs are registered in
            // tab order, General first.
            RegisterTabs(
                (_TabGeneralButton, _vTabGeneral),
                (_TabOptionsButton, _vTabOptions)
                );

            // Nothing else from the layout is kept in fields. Every other control on the screen is
            // looked up by id at the point where it is needed in the methods below.
            return root;
        }

        /// <summary>
        /// Each label and field is mapped to a customisation key and a default text, with an
        /// optional text resource group and id. Base customisation runs first.
        /// </summary>
        protected override void OnCustomizeControls()
        {
            // Base customisation runs before the calls below, so the per-element calls in this
            // method come after whatever the base applies.
            base.OnCustomizeControls();

            // The tab buttons use the fields stored by OnCreateRootView instead of a fresh lookup.
            // They pass only a customisation key and default text, with no text resource group or
            // id, unlike most controls further down.
            UICustMgr.CustomizeElement(this, _TabGeneralButton, "VitalwerteEditView_Allgemeine", "General");
            UICustMgr.CustomizeElement(this, _TabOptionsButton, "VitalwerteEditView_Optionen", "Options");

            // Each row follows one pattern. The label passes key, default text, resource group and
            // resource id positionally, while the value controls skip key and default text and
            // name only textResLabel and textResId. Here the label gets lblDatum and its two
            // fields get dtDatum.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_etVitalDatum_label), "VitalwerteEditView_Datum", "Date:", "VitalwerteDialog", "lblDatum");
            // Both parts of the date field share the same text resource id.
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_etVitalDatum_value1), textResLabel: "VitalwerteDialog", textResId: "dtDatum");
            // CustomizeElement works on one view per call, so the time part of the date field
            // needs its own call with the same arguments.
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_etVitalDatum_value2), textResLabel: "VitalwerteDialog", textResId: "dtDatum");

            // The measurement date row mirrors the entry date row above, with cdotLabel10 for the
            // label and _datumEreignis shared by its date and time fields.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_MessungDate_label), "VitalwerteEditView_MessungDatum", "Measured:", "VitalwerteDialog", "cdotLabel10");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_MessungDate_value1), textResLabel: "VitalwerteDialog", textResId: "_datumEreignis");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_MessungDate_value2), textResLabel: "VitalwerteDialog", textResId: "_datumEreignis");


            // The pulse row sets the order that the measurement rows use: title label, value
            // label, value field, numeric browser on that field, unit label, then type label and
            // type spinner. Blood pressure adds a second field, browser and unit label to this
            // order.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_PulsBez_label), "VitalwerteEditView_Puls", "Puls", "VitalwerteDialog", "lblBezeichnung");
            // Every value label on this screen passes only a key and a default text, so none of
            // them is tied to a VitalwerteDialog text resource.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_PulsWert_label), "VitalwerteEditView_PulsWert", "Value:");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_PulsWert_value), textResLabel: "VitalwerteDialog", textResId: "numPuls");
            // The numeric browser is set up after the field's own customisation. Its label
            // arguments repeat the row title so the browser shows which value is being edited.
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_PulsWert_value), 10, 300, 1, 0, "VitalwerteEditView_Puls", "Puls:", "VitalwerteDialog", "lblBezeichnung");
            // The unit label's default text is "/min", and the key VitalwerteEditView_PulsEinheit
            // lets customisation replace it.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_PulsEinh_label), "VitalwerteEditView_PulsEinheit", "/min", "VitalwerteDialog", "lblMin");

            // The type label uses lblBemerkung as its resource id. All eleven type labels on this
            // screen use that same id, so one change to that resource text reaches every one of
            // them.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_PulsTyp_label), "VitalwerteEditView_PulsTyp", "Type:","VitalwerteDialog", "lblBemerkung");
            // The pulse type spinner has its own resource id, cbPuls.
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_PulsTyp_value), textResLabel: "VitalwerteDialog", textResId: "cbPuls");

            // In the temperature row, the title and the browser share the key
            // VitalwerteEditView_Temperatur and the resource id lblTemp, so the browser carries
            // the same customised title as the row.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_TemperaturBez_label), "VitalwerteEditView_Temperatur", "Temperature", "VitalwerteDialog", "lblTemp");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_TemperaturWert_label), "VitalwerteEditView_TemperaturWert", "Value:");
            // The temperature field takes numPuls as its resource id, the same id that the pulse
            // value field uses.
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_TemperaturWert_value), textResLabel: "VitalwerteDialog", textResId: "numPuls");
            // The m suffix makes 0.1m a decimal literal, an exact tenth, where a plain 0.1 would
            // be a binary double. The same call form also takes the int literals passed in the
            // pulse row.
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_TemperaturWert_value), 32, 45, 0.1m, 1, "VitalwerteEditView_Temperatur", "Temperature:", "VitalwerteDialog", "lblTemp"); 
            // The default unit text is the degree Celsius sign. Customisation can replace it
            // through the VitalwerteEditView_TemperaturEinheit key or the lblCelsius resource.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_TemperaturEinh_label), "VitalwerteEditView_TemperaturEinheit", "°C", "VitalwerteDialog", "lblCelsius");

            // The temperature type label uses VitalwerteEditView_PulsTyp, which is also the pulse
            // type label's key, so customising that one key changes both labels.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_TemperaturTyp_label), "VitalwerteEditView_PulsTyp", "Type:", "VitalwerteDialog", "lblBemerkung");
            // The temperature type spinner also takes cbPuls as its resource id, like the pulse
            // type spinner.
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_TemperaturTyp_value), textResLabel: "VitalwerteDialog", textResId: "cbPuls");

            // The blood pressure title uses lblDruckSys as its resource id. Both browsers below
            // repeat that id and the VitalwerteEditView_Blutdruck key in their label arguments.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_BlutdruckBez_label), "VitalwerteEditView_Blutdruck", "Blutdruck", "VitalwerteDialog", "lblDruckSys");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_BlutdruckWert_label), "VitalwerteEditView_BlutdruckWert", "Value:");

            // The systolic field is customised first and then given its browser, in the same order
            // as the single-value rows.
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_BlutdruckSys_value), textResLabel: "VitalwerteDialog", textResId: "numDruckSys");
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_BlutdruckSys_value), 80, 250, 1, 0, "VitalwerteEditView_Blutdruck", "Blutdruck:", "VitalwerteDialog", "lblDruckSys");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_BlutdruckEinhSys_label), "VitalwerteEditView_BlutdruckEinheit", "mmHg", "VitalwerteDialog", "lblDruckEinhSys");

            // The diastolic field goes through the same two steps. Its browser label arguments
            // match the systolic browser's exactly, so both browsers show the same title.
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_BlutdruckDia_value), textResLabel: "VitalwerteDialog", textResId: "numDruckDia");
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_BlutdruckDia_value), 30, 150, 1, 0, "VitalwerteEditView_Blutdruck", "Blutdruck:", "VitalwerteDialog", "lblDruckSys");
            // Both unit labels share the key VitalwerteEditView_BlutdruckEinheit and the default
            // "mmHg", but they use separate resource ids: lblDruckEinhSys above and
            // lblDruckEinhDia here.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_BlutdruckEinhDia_label), "VitalwerteEditView_BlutdruckEinheit", "mmHg", "VitalwerteDialog", "lblDruckEinhDia"); 

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_BlutdruckTyp_label), "VitalwerteEditView_BlutdruckTyp", "Type:", "VitalwerteDialog", "lblBemerkung");
            // The blood pressure type spinner takes cbBlutdruck. This one type spinner covers both
            // value fields of the row.
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_BlutdruckTyp_value), textResLabel: "VitalwerteDialog", textResId: "cbBlutdruck");

            // In the blood sugar row, the title and the browser label both use lblZucker and the
            // key VitalwerteEditView_Blutzucker.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_BlutzuckerBez_label), "VitalwerteEditView_Blutzucker", "Blutzucker", "VitalwerteDialog", "lblZucker");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_BlutzuckerWert_label), "VitalwerteEditView_BlutzuckerWert", "Value:");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_BlutzuckerWert_value), textResLabel: "VitalwerteDialog", textResId: "numZucker");
            // The browser numbers here mix int literals with the decimal 0.1m, the same shape as
            // in the temperature row.
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_BlutzuckerWert_value), 0, 30, 0.1m, 1, "VitalwerteEditView_Blutzucker", "Blutzucker:", "VitalwerteDialog", "lblZucker");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_BlutzuckerEinh_label), "VitalwerteEditView_BlutzuckerEinheit", "mmol/l", "VitalwerteDialog", "lblMgDl");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_BlutzuckerTyp_label), "VitalwerteEditView_BlutzuckerTyp", "Type:", "VitalwerteDialog", "lblBemerkung");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_BlutzuckerTyp_value), textResLabel: "VitalwerteDialog", textResId: "cbZucker");

            // In the weight row, the title and the browser share the key
            // VitalwerteEditView_Gewicht and the resource id lblGewicht.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_GewichtBez_label), "VitalwerteEditView_Gewicht", "Gewicht", "VitalwerteDialog", "lblGewicht");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_GewichtWert_label), "VitalwerteEditView_GewichtWert", "Value:");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_GewichtWert_value), textResLabel: "VitalwerteDialog", textResId: "numGewicht");
            // All four numbers in this browser call are int literals.
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_GewichtWert_value), 30, 250,1,1, "VitalwerteEditView_Gewicht", "Gewicht:", "VitalwerteDialog", "lblGewicht");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_GewichtEinh_label), "VitalwerteEditView_GewichtEinheit", "kg", "VitalwerteDialog", "lblGewichtEinh");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_GewichtTyp_label), "VitalwerteEditView_GewichtTyp", "Type:", "VitalwerteDialog", "lblBemerkung");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_GewichtTyp_value), textResLabel: "VitalwerteDialog", textResId: "cbGewicht");

            // The height keys are spelled Grosse while the view ids say Groesse. Both are plain
            // strings, so each one must match its own source exactly.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_GroesseBez_label), "VitalwerteEditView_Grosse", "Körpergrösse", "VitalwerteDialog", "lblGroesse");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_GroesseWert_label), "VitalwerteEditView_GrosseWert", "Value:");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_GroesseWert_value), textResLabel: "VitalwerteDialog", textResId: "numGroesse");
            // This is the only browser call whose first two numbers are decimal literals, 0.5m and
            // 2.5m. It also passes 0.1m, which the temperature and blood sugar rows pass too.
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_GroesseWert_value), 0.5m, 2.5m, 0.1m, 2, "VitalwerteEditView_Grosse", "Körpergrösse:", "VitalwerteDialog", "lblGroesse");
            // The height unit label takes lblGewichtEinh, the same resource id given to the weight
            // unit label.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_GroesseEinh_label), "VitalwerteEditView_GrosseEinheit", "m","VitalwerteDialog", "lblGewichtEinh");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_GroesseTyp_label), "VitalwerteEditView_GrosseTyp", "Type:", "VitalwerteDialog", "lblBemerkung");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_GroesseTyp_value), textResLabel: "VitalwerteDialog", textResId: "cbGroesse");

            // In the breathing rate row, VitalwerteEditView_Atemfrequenz and lblFrequenz tie the
            // title and the browser label together.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_AtemBez_label), "VitalwerteEditView_Atemfrequenz", "Atemfrequenz", "VitalwerteDialog", "lblFrequenz");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_AtemWert_label), "VitalwerteEditView_AtemfrequenzWert", "Value:");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_AtemWert_value), textResLabel: "VitalwerteDialog", textResId: "numFrequenz");
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_AtemWert_value), 5, 100, 1, 0, "VitalwerteEditView_Atemfrequenz", "Atemfrequenz:", "VitalwerteDialog", "lblFrequenz");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_AtemEinh_label), "VitalwerteEditView_AtemEinheit", "/min","VitalwerteDialog", "lblFrequenzEinh");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_AtemTyp_label), "VitalwerteEditView_AtemfrequenzTyp", "Type:", "VitalwerteDialog", "lblBemerkung");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_AtemTyp_value), textResLabel: "VitalwerteDialog", textResId: "cbFrequenz");

            // In the oxygen row, the title and the browser share lblSauerstoff and the key
            // VitalwerteEditView_Sauerstoffsattigung.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_O2Bez_label), "VitalwerteEditView_Sauerstoffsattigung", "Sauerstoffsatigung", "VitalwerteDialog", "lblSauerstoff");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_O2Wert_label), "VitalwerteEditView_SauerstoffsattigungWert", "Value:");
            // The oxygen field and spinner use underscore-prefixed resource ids, _o2 and _cbO2, as
            // do the knee height and Quickwert rows.
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_O2Wert_value), textResLabel: "VitalwerteDialog", textResId: "_o2");
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_O2Wert_value), 0, 150, 1, 0, "VitalwerteEditView_Sauerstoffsattigung", "Sauerstoffsatigung:", "VitalwerteDialog", "lblSauerstoff");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_O2Einh_label), "VitalwerteEditView_O2Einheit", "O2","VitalwerteDialog", "lblSauerstoffEinh");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_O2Typ_label), "VitalwerteEditView_SauerstoffsattigungTyp", "Type:", "VitalwerteDialog", "lblBemerkung");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_O2Typ_value), textResLabel: "VitalwerteDialog", textResId: "_cbO2");

            // In the knee height row, the title, the browser label and the unit label all use
            // lblKniehohe, so one resource text labels all three.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_KniehoheBez_label), "VitalwerteEditView_Kniehoehe", "Kniehoehe", "VitalwerteDialog", "lblKniehohe");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_KniehoheWert_label), "VitalwerteEditView_KniehoheWert", "Value:");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_KniehoheWert_value), textResLabel: "VitalwerteDialog", textResId: "_kniehohe");
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_KniehoheWert_value), 30, 80, 1, 0, "VitalwerteEditView_Kniehoehe", "Kniehoehe:", "VitalwerteDialog", "lblKniehohe");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_KniehoheEinh_label), "VitalwerteEditView_KniehoheEinheit", "cm","VitalwerteDialog", "lblKniehohe");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_KniehoheTyp_label), "VitalwerteEditView_KniehoheTyp", "Type:", "VitalwerteDialog", "lblBemerkung");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_KniehoheTyp_value), textResLabel: "VitalwerteDialog", textResId: "_cbKniehohe");

            // In the Quickwert row, the value label's default is "Quickwert:" instead of "Value:".
            // Only this row and the Reserve row, with "Wert:", have value labels with their own
            // default.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_QuickwertBez_label), "VitalwerteEditView_Quickwert", "Quickwert", "VitalwerteDialog", "lblQuickwert");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_QuickwertWert_label), "VitalwerteEditView_QuickwertWert", "Quickwert:");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_QuickwertWert_value), textResLabel: "VitalwerteDialog", textResId: "_quickwert");
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_QuickwertWert_value), 0, 100, 1, 1, "VitalwerteEditView_Quickwert", "Quickwert", "VitalwerteDialog", "lblQuickwert");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_QuickwertEinh_label), "VitalwerteEditView_QuickwertEinheit", "%","VitalwerteDialog", "lblQuickwertEinh");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_QuickwertTyp_label), "VitalwerteEditView_QuickwertTyp", "Type:", "VitalwerteDialog", "lblBemerkung");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_QuickwertTyp_value), textResLabel: "VitalwerteDialog", textResId: "_cbQuickwert");

            // The Reserve row's keys and resource ids say Reserve, while OnCreateBindings binds
            // this row to the Customwert properties.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_ReserveBez_label), "VitalwerteEditView_Reserve", "Reserve", "VitalwerteDialog", "lblReserve");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_ReserveWert_label), "VitalwerteEditView_ReserveWert", "Wert:");
            // The Reserve field takes numReserve, following the num prefix of the earlier rows
            // rather than the underscore ids of the oxygen, knee height and Quickwert rows.
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_ReserveWert_value), textResLabel: "VitalwerteDialog", textResId: "numReserve");
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_ReserveWert_value), 0, 100, 1, 1, "VitalwerteEditView_Reserve", "Quickwert:", "VitalwerteDialog", "lblReserve");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_ReserveEinh_label), "VitalwerteEditView_ReserveEinheit", "(custom unit)","VitalwerteDialog", "lblReserveEinh");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_ReserveTyp_label), "VitalwerteEditView_ReserveTyp", "Type:", "VitalwerteDialog", "lblBemerkung");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_ReserveTyp_value), textResLabel: "VitalwerteDialog", textResId: "cbReserve");

            // The care-report controls switch to the EintragPflegeberichtUserControl resource
            // group. The label and the switch share the resource id lblEintragPflegebericht.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_PflegebOnOff_label), "VitalwerteEditView_EintragPB", "Entry in Pflegebericht:", textResLabel: "EintragPflegeberichtUserControl", textResId: "lblEintragPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.Fragment_VitalwerteEdit_PflegebOnOff_value), textResLabel: "EintragPflegeberichtUserControl", textResId: "lblEintragPflegebericht");

            // The event label, event spinner, comment label and comment field all take the
            // resource id tbPflegebericht.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_PflegebEvent_label), "VitalwerteEditView_Ereignis", "Event:", textResLabel: "EintragPflegeberichtUserControl", textResId: "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_PflegebEvent_value), textResLabel: "EintragPflegeberichtUserControl", textResId: "tbPflegebericht");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_PflegebText_label), "VitalwerteEditView_EreignisKomment", "Event comment:", "EintragPflegeberichtUserControl", "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_PflegebText_value), textResLabel: "EintragPflegeberichtUserControl", textResId: "tbPflegebericht");

      
            // The tab type label is the only element here passed with toolTip set.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_ReiterTyp_label), "VitalwerteEditView_ReiterTyp", "Reitertyp:", "VitalwerteDialog", "btnSaveReiterType", toolTip: true);
            // Like the other value controls, the spinner passes no key or default text, and it
            // shares btnSaveReiterType with its label.
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_ReiterTyp_value), textResLabel: "VitalwerteDialog", textResId: "btnSaveReiterType");
        }
        
        /// <summary>
        /// Base bindings are created first. After that come commands, date fields, value bindings,
        /// enabled states, row visibility, and finally the care-report and tab type controls.
        /// </summary>
        protected override void OnCreateBindings()
        {
            // Every binding below reads through Logic, so the typed cast must succeed by this
            // point.
            base.OnCreateBindings();

            // The progress bar is visible only while LongActionInProgress is true.
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.VitalwerteEditFragment_Phone_Progress), Logic, "LongActionInProgress");

            // Each command is read from Logic now and handed to the binding as an object. If the
            // view logic later put a new instance into a command property, these buttons would
            // keep the old one.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_BackButton), Logic.GoBackCommand);
            // SaveCommand has two roles on this screen. This button runs it, and its Enabled
            // property drives the enabled state of the inputs below.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_SaveButton), Logic.SaveCommand);
            // The new-measurement button runs CreateVWCommand. Its visibility, not its enabled
            // state, is bound further down to SaveCommand.Enabled.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_MessungVW_button), Logic.CreateVWCommand);

            // The local is reused for the second date field. Assigning it again does not affect
            // this binding, which already holds the first view instance.
            EditText dtDatum_et = FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_etVitalDatum_value1);
            // The same VitalwerteDatum value feeds two fields. This one shows only the date part
            // through the "date" format key, and the next field shows the time part.
            SetupSetterBinding<DateTimeOffset, EditText>(dtDatum_et, Logic, "CurrentVW.BO.VitalwerteDatum", (datum, et) => et.Text = _dateTimeCnv.Convert(datum, "date"));
            dtDatum_et = FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_etVitalDatum_value2);
            // The second field shows the time part of the same VitalwerteDatum value, so changing
            // the property refreshes both fields.
            SetupSetterBinding<DateTimeOffset, EditText>(dtDatum_et, Logic, "CurrentVW.BO.VitalwerteDatum", (datum, et) => et.Text = _dateTimeCnv.Convert(datum, "time"));

            // The measurement date field gets its value from a picker opened on click. The lambda
            // is attached without keeping a reference, so it cannot be detached with -=.
            EditText dtMsgDatum_et = FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_MessungDate_value1);
            dtMsgDatum_et.Click += (sender, e) => {
                // The picker starts at the current local time unless the record already holds a
                // measurement value. Building the value from the ticks gives a DateTime with
                // Unspecified kind.
                DateTime dt = new DateTime(DateTime.Now.Ticks);
                if (Logic.CurrentVW.MessungDate.HasValue)
                    dt = Logic.CurrentVW.MessungDate.Value.DateTime;
                // DatePickerDialog counts months from 0, so a stored month of 7 is passed as 6,
                // while year and day go in unchanged. OnMesDateSet receives the picked date once
                // the user confirms.
                var picker = new DatePickerDialog(Activity,
                OnMesDateSet, dt.Year, dt.Month - 1, dt.Day); //Jul 2016 BUG: month is 0-based indexed
                // Show returns at once. Nothing is written until the user confirms, and cancelling
                // the dialog leaves the stored measurement date unchanged.
                picker.Show();
            };

            // The nullable type matches MessungDatum. The converter receives null when no
            // measurement date is set yet.
            SetupSetterBinding<DateTimeOffset?, EditText>(dtMsgDatum_et, Logic, "CurrentVW.BO.MessungDatum", (datum, et) => et.Text = _dateTimeCnv.Convert(datum, "date"));

            // The local is reused for the time field. The date field keeps its own click handler
            // and binding.
            dtMsgDatum_et = FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_MessungDate_value2);
            dtMsgDatum_et.Click += (sender, e) => {
                // The time picker also defaults to now when no measurement date is stored.
                DateTime dt = new DateTime(DateTime.Now.Ticks);
                if (Logic.CurrentVW.MessungDatum.HasValue)
                    dt = Logic.CurrentVW.MessungDatum.Value.DateTime;
                // The last argument selects 24-hour mode, so HourOfDay arrives in the range 0 to
                // 23.
                var picker = new TimePickerDialog(Activity,
                OnMesTimeSet, dt.Hour, dt.Minute, true);
                // Like the date dialog, this one writes back only through OnMesTimeSet on confirm,
                // so cancelling keeps the stored time.
                picker.Show();
            };

            // The time part of MessungDatum goes to the second field. The date field above is
            // bound to the same property.
            SetupSetterBinding<DateTimeOffset?, EditText>(dtMsgDatum_et, Logic, "CurrentVW.BO.MessungDatum", (datum, et) => et.Text = _dateTimeCnv.Convert(datum, "time"));


            // targetValueTypeString must name the nullable type of the bound property. Puls is
            // bound as int? with the int converter, so an empty field can map to no value.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_PulsWert_value), Logic, "CurrentVW.BO.Puls", converter: _intCnv, targetValueTypeString: "int?");

            // The spinner's choices come from Logic.PulsList, a reference read once at this call,
            // and its selection is bound to CurrentVW.BO.PulsID. Every type spinner binding on
            // this screen passes true as its last argument.
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_PulsTyp_value), Logic.PulsList, Logic, "CurrentVW.BO.PulsID", true);
            
            // Every clear button shares DeleteVWCommand. The string parameter selects which value
            // the command acts on, so each key must match what VitalwerteEditVL expects for that
            // row.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_PulsMeasure_button), Logic.DeleteVWCommand, "puls");


            // Temperature is decimal? and uses the decimal converter. Pulse, blood pressure and
            // breathing rate are the fields that use the int converter.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_TemperaturWert_value), Logic, "CurrentVW.BO.Temperatur", converter: _decimalCnv, targetValueTypeString: "decimal?");

            // The temperature spinner uses TemperaturList and TemperaturID. In most rows, the list
            // name and the ID property follow the row name in this way.
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_TemperaturTyp_value), Logic.TemperaturList, Logic, "CurrentVW.BO.TemperaturID", true);

            // The command parameter "temperatur" selects the temperature row.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_TemperaturMeasure_button), Logic.DeleteVWCommand, "temperatur");

            // Systolic and diastolic are bound to separate properties, BlutdruckSys and
            // BlutdruckDia, so each field is converted and stored on its own.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_BlutdruckSys_value), Logic, "CurrentVW.BO.BlutdruckSys", converter: _intCnv, targetValueTypeString: "int?");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_BlutdruckDia_value), Logic, "CurrentVW.BO.BlutdruckDia", converter: _intCnv, targetValueTypeString: "int?");

            // The blood pressure type spinner binds BlutdruckID, one ID for both value fields.
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_BlutdruckTyp_value), Logic.BlutdruckList, Logic, "CurrentVW.BO.BlutdruckID", true);

            // The single key "blutdruck" covers both systolic and diastolic fields.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_BlutdruckMeasure_button), Logic.DeleteVWCommand, "blutdruck");


            // Blood sugar is decimal? and uses the decimal converter, so a fractional reading such
            // as 5.4 can be held.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_BlutzuckerWert_value), Logic, "CurrentVW.BO.Blutzucker", converter: _decimalCnv, targetValueTypeString: "decimal?");

            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_BlutzuckerTyp_value), Logic.BlutzuckerList, Logic, "CurrentVW.BO.BlutzuckerID", true);

            // The key "blutzucker" selects the blood sugar row for DeleteVWCommand.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_BlutzuckerMeasure_button), Logic.DeleteVWCommand, "blutzucker");



            // Weight is decimal?, so the field can hold a fractional value such as 72.5.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_GewichtWert_value), Logic, "CurrentVW.BO.Gewicht", converter: _decimalCnv, targetValueTypeString: "decimal?");

            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_GewichtTyp_value), Logic.GewichtList, Logic, "CurrentVW.BO.GewichtID", true);

            SetupButtonBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_GewichtMeasure_button), Logic.DeleteVWCommand, "gewicht");


            // The property path spells Grosse while the view ids say Groesse. Paths are strings
            // resolved at run time, so the compiler would not catch a misspelt path.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_GroesseWert_value), Logic, "CurrentVW.BO.Grosse", converter: _decimalCnv, targetValueTypeString: "decimal?");

            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_GroesseTyp_value), Logic.GrosseList, Logic, "CurrentVW.BO.GrosseID", true);

            // The command key "grosse" follows the property spelling, not the spelling of the view
            // ids.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_GroesseMeasure_button), Logic.DeleteVWCommand, "grosse");

            // Breathing rate is bound as int?. The numeric browser for this field passes 1 as its
            // fifth argument, while the other int fields pass 0.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_AtemWert_value), Logic, "CurrentVW.BO.AtemFreq", converter: _intCnv, targetValueTypeString: "int?");

            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_AtemTyp_value), Logic.AtemList, Logic, "CurrentVW.BO.AtemFreqID", true);

            // Command keys are lower case and are not always the property name, here "atemfreq"
            // for AtemFreq.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_AtemMeasure_button), Logic.DeleteVWCommand, "atemfreq");

            // Oxygen saturation is bound as decimal?, although its browser setup uses the same
            // argument pattern as the int fields.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_O2Wert_value), Logic, "CurrentVW.BO.O2", converter: _decimalCnv, targetValueTypeString: "decimal?");

            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_O2Typ_value), Logic.O2List, Logic, "CurrentVW.BO.O2ID", true);

            SetupButtonBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_O2Measure_button), Logic.DeleteVWCommand, "o2");

            // Knee height is bound as decimal?, although its browser call passes only int
            // literals.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_KniehoheWert_value), Logic, "CurrentVW.BO.Kniehohe", converter: _decimalCnv, targetValueTypeString: "decimal?");

            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_KniehoheTyp_value), Logic.KniehoheList, Logic, "CurrentVW.BO.KniehoheID", true);

            SetupButtonBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_KniehoheMeasure_button), Logic.DeleteVWCommand, "kniehohe");

            // Quickwert is also decimal? and uses the decimal converter.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_QuickwertWert_value), Logic, "CurrentVW.BO.Quickwert", converter: _decimalCnv, targetValueTypeString: "decimal?");

            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_QuickwertTyp_value), Logic.QuickwertList, Logic, "CurrentVW.BO.QuickwertID", true);

            SetupButtonBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_QuickwertMeasure_button), Logic.DeleteVWCommand, "quickwert");

            // The custom value uses VWCustomList for its type spinner and Customwert for the
            // value.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_ReserveWert_value), Logic, "CurrentVW.BO.Customwert", converter: _decimalCnv, targetValueTypeString: "decimal?");

            // VWCustomList is the only type list that is not named after its row or its value
            // property.
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_ReserveTyp_value), Logic.VWCustomList, Logic, "CurrentVW.BO.CustomwertID", true);

            // The Reserve row binds to the Customwert properties, and its command key is
            // "customwert".
            SetupButtonBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_ReserveMeasure_button), Logic.DeleteVWCommand, "customwert");

            // Every input field, type spinner and clear button is enabled only while SaveCommand
            // is enabled. When saving is not allowed, the whole form becomes read-only. A new
            // control added to a row needs its own line here.
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_etVitalDatum_value1), Logic, "SaveCommand.Enabled");
            // Both parts of the entry date field are enabled only while saving is allowed, like
            // the measurement fields that follow.
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_etVitalDatum_value2), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_MessungDate_value1), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_MessungDate_value2), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_PulsWert_value), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_PulsTyp_value), Logic, "SaveCommand.Enabled");
            // Each clear button is disabled together with its row's field, so no value can be
            // cleared from this screen while saving is not allowed.
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_PulsMeasure_button), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_TemperaturWert_value), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_TemperaturTyp_value), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_TemperaturMeasure_button), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_BlutdruckDia_value), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_BlutdruckSys_value), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_BlutdruckTyp_value), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_BlutdruckMeasure_button), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_BlutzuckerWert_value), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_BlutzuckerTyp_value), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_BlutzuckerMeasure_button), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_GewichtWert_value), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_GewichtTyp_value), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_GewichtMeasure_button), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_GroesseWert_value), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_GroesseTyp_value), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_GroesseMeasure_button), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_AtemWert_value), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_AtemTyp_value), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_AtemMeasure_button), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_O2Wert_value), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_O2Typ_value), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_O2Measure_button), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_KniehoheWert_value), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_KniehoheTyp_value), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_KniehoheMeasure_button), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_QuickwertWert_value), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_QuickwertTyp_value), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_QuickwertMeasure_button), Logic, "SaveCommand.Enabled");
            // The Reserve row comes last in this group. The care-report and tab type controls get
            // their enabled bindings at the end of the method.
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_ReserveWert_value), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_ReserveTyp_value), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_ReserveMeasure_button), Logic, "SaveCommand.Enabled");

            // The new-measurement button follows SaveCommand.Enabled through visibility, not
            // enabled state, so it disappears entirely when saving is not allowed.
            SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_MessungVW_button), Logic, "SaveCommand.Enabled");

            // Each value row is shown only when the current record has that value type. Every
            // control of the row is listed, including labels and the clear button, so that no part
            // of a hidden row remains on screen.
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_PulsBez_label), Logic, "CurrentVW.HasPuls");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_PulsWert_label), Logic, "CurrentVW.HasPuls");
            SetupViewVisibilityBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_PulsWert_value), Logic, "CurrentVW.HasPuls");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_PulsEinh_label), Logic, "CurrentVW.HasPuls");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_PulsTyp_label), Logic, "CurrentVW.HasPuls");
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_PulsTyp_value), Logic, "CurrentVW.HasPuls");
            SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_PulsMeasure_button), Logic, "CurrentVW.HasPuls");

            // The temperature row has seven controls: four labels, the value field, the type
            // spinner and the clear button, all bound to HasTemperatur.
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_TemperaturBez_label), Logic, "CurrentVW.HasTemperatur");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_TemperaturWert_label), Logic, "CurrentVW.HasTemperatur");
            SetupViewVisibilityBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_TemperaturWert_value), Logic, "CurrentVW.HasTemperatur");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_TemperaturEinh_label), Logic, "CurrentVW.HasTemperatur");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_TemperaturTyp_label), Logic, "CurrentVW.HasTemperatur");
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_TemperaturTyp_value), Logic, "CurrentVW.HasTemperatur");
            SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_TemperaturMeasure_button), Logic, "CurrentVW.HasTemperatur");
            
            // Blood pressure binds nine controls to HasBlutdruck, two more than a single-value
            // row.
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_BlutdruckBez_label), Logic, "CurrentVW.HasBlutdruck");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_BlutdruckWert_label), Logic, "CurrentVW.HasBlutdruck");
            // Blood pressure has two value fields and two unit labels, and all of them must be
            // hidden together.
            SetupViewVisibilityBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_BlutdruckDia_value), Logic, "CurrentVW.HasBlutdruck");
            SetupViewVisibilityBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_BlutdruckSys_value), Logic, "CurrentVW.HasBlutdruck");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_BlutdruckEinhSys_label), Logic, "CurrentVW.HasBlutdruck");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_BlutdruckEinhDia_label), Logic, "CurrentVW.HasBlutdruck");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_BlutdruckTyp_label), Logic, "CurrentVW.HasBlutdruck");
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_BlutdruckTyp_value), Logic, "CurrentVW.HasBlutdruck");
            SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_BlutdruckMeasure_button), Logic, "CurrentVW.HasBlutdruck");


            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_BlutzuckerBez_label), Logic, "CurrentVW.HasBlutzucker");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_BlutzuckerWert_label), Logic, "CurrentVW.HasBlutzucker");
            SetupViewVisibilityBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_BlutzuckerWert_value), Logic, "CurrentVW.HasBlutzucker");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_BlutzuckerEinh_label), Logic, "CurrentVW.HasBlutzucker");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_BlutzuckerTyp_label), Logic, "CurrentVW.HasBlutzucker");
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_BlutzuckerTyp_value), Logic, "CurrentVW.HasBlutzucker");
            SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_BlutzuckerMeasure_button), Logic, "CurrentVW.HasBlutzucker");


            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_GewichtBez_label), Logic, "CurrentVW.HasGewicht");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_GewichtWert_label), Logic, "CurrentVW.HasGewicht");
            SetupViewVisibilityBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_GewichtWert_value), Logic, "CurrentVW.HasGewicht");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_GewichtEinh_label), Logic, "CurrentVW.HasGewicht");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_GewichtTyp_label), Logic, "CurrentVW.HasGewicht");
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_GewichtTyp_value), Logic, "CurrentVW.HasGewicht");
            SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_GewichtMeasure_button), Logic, "CurrentVW.HasGewicht");

            // The flag name HasGrosse follows the property spelling again, while the view ids use
            // Groesse.
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_GroesseBez_label), Logic, "CurrentVW.HasGrosse");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_GroesseWert_label), Logic, "CurrentVW.HasGrosse");
            SetupViewVisibilityBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_GroesseWert_value), Logic, "CurrentVW.HasGrosse");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_GroesseEinh_label), Logic, "CurrentVW.HasGrosse");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_GroesseTyp_label), Logic, "CurrentVW.HasGrosse");
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_GroesseTyp_value), Logic, "CurrentVW.HasGrosse");
            SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_GroesseMeasure_button), Logic, "CurrentVW.HasGrosse");

            // The flag for the breathing row is HasAtem, which differs from the AtemFreq property
            // it guards.
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_AtemBez_label), Logic, "CurrentVW.HasAtem");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_AtemWert_label), Logic, "CurrentVW.HasAtem");
            SetupViewVisibilityBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_AtemWert_value), Logic, "CurrentVW.HasAtem");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_AtemEinh_label), Logic, "CurrentVW.HasAtem");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_AtemTyp_label), Logic, "CurrentVW.HasAtem");
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_AtemTyp_value), Logic, "CurrentVW.HasAtem");
            SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_AtemMeasure_button), Logic, "CurrentVW.HasAtem");

            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_O2Bez_label), Logic, "CurrentVW.HasO2");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_O2Wert_label), Logic, "CurrentVW.HasO2");
            SetupViewVisibilityBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_O2Wert_value), Logic, "CurrentVW.HasO2");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_O2Einh_label), Logic, "CurrentVW.HasO2");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_O2Typ_label), Logic, "CurrentVW.HasO2");
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_O2Typ_value), Logic, "CurrentVW.HasO2");
            SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_O2Measure_button), Logic, "CurrentVW.HasO2");

            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_KniehoheBez_label), Logic, "CurrentVW.HasKniehohe");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_KniehoheWert_label), Logic, "CurrentVW.HasKniehohe");
            SetupViewVisibilityBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_KniehoheWert_value), Logic, "CurrentVW.HasKniehohe");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_KniehoheEinh_label), Logic, "CurrentVW.HasKniehohe");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_KniehoheTyp_label), Logic, "CurrentVW.HasKniehohe");
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_KniehoheTyp_value), Logic, "CurrentVW.HasKniehohe");
            SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_KniehoheMeasure_button), Logic, "CurrentVW.HasKniehohe");

            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_QuickwertBez_label), Logic, "CurrentVW.HasQuickwert");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_QuickwertWert_label), Logic, "CurrentVW.HasQuickwert");
            SetupViewVisibilityBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_QuickwertWert_value), Logic, "CurrentVW.HasQuickwert");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_QuickwertEinh_label), Logic, "CurrentVW.HasQuickwert");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_QuickwertTyp_label), Logic, "CurrentVW.HasQuickwert");
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_QuickwertTyp_value), Logic, "CurrentVW.HasQuickwert");
            SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_QuickwertMeasure_button), Logic, "CurrentVW.HasQuickwert");

            // The Reserve controls follow HasCustomwert, in line with their Customwert data
            // bindings.
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_ReserveBez_label), Logic, "CurrentVW.HasCustomwert");
            // The Reserve row also has seven controls, like the other single-value rows.
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_ReserveWert_label), Logic, "CurrentVW.HasCustomwert");
            SetupViewVisibilityBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_ReserveWert_value), Logic, "CurrentVW.HasCustomwert");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_ReserveEinh_label), Logic, "CurrentVW.HasCustomwert");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_ReserveTyp_label), Logic, "CurrentVW.HasCustomwert");
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_ReserveTyp_value), Logic, "CurrentVW.HasCustomwert");
            SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.Fragment_VitalwerteEdit_ReserveMeasure_button), Logic, "CurrentVW.HasCustomwert");

            Switch swPBenabled = FindViewById<Switch>(Resource.Id.Fragment_VitalwerteEdit_PflegebOnOff_value);
            // The switch is bound to the logic's PBOn value. Its enabled state is bound separately
            // further down.
            SetupSwitchBinding(swPBenabled, Logic, "PBOn");

            // The event spinner writes into the care-report object held by CurrentVW, not into the
            // vital-sign BO.
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_PflegebEvent_value), Logic.EreignisList, Logic, "CurrentVW.Pflegebericht.BO.EreignisCode", true);
            // The comment field binds to EreignisBemerkung on the same care-report object, without
            // a converter or targetValueTypeString, unlike the numeric fields.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_PflegebText_value), Logic, "CurrentVW.Pflegebericht.BO.EreignisBemerkung");

            //REITER DROP DOWN 2018_08
            SetupSpinnerReiterTypBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_ReiterTyp_value), Logic.ReiterTypList, Logic, "CurrentVW.BO.ReiterTypID", true);

            // The care-report switch follows the same save-allowed rule as the value fields.
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.Fragment_VitalwerteEdit_PflegebOnOff_value), Logic, "SaveCommand.Enabled");
            // Either input can change the event spinner's enabled state. Both setters compute the
            // same AND of PflegeberichtFS.Enabled and SaveCommand.Enabled, so neither overwrites
            // the other's result. If one of the pair is removed, the spinner follows only the
            // remaining property.
            SetupSetterBinding<bool, Spinner>(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_PflegebEvent_value), Logic, "PflegeberichtFS.Enabled",
                (pfs, et) => et.Enabled = pfs && Logic.SaveCommand.Enabled);
            // This is the mirror of the binding above, triggered by SaveCommand.Enabled. It reads
            // the other flag from Logic at call time so the combined state stays consistent.
            SetupSetterBinding<bool, Spinner>(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_PflegebEvent_value), Logic, "SaveCommand.Enabled",
                (se, et) => et.Enabled = se && Logic.PflegeberichtFS.Enabled);
            // The event spinner and its label are shown only while PBEreignisFS.Visible is true.
            // These two are the only visibility bindings here that pass a fourth argument, false.
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_PflegebEvent_value), Logic, "PBEreignisFS.Visible", false);
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.Fragment_VitalwerteEdit_PflegebEvent_label), Logic, "PBEreignisFS.Visible", false);

            // The comment text field uses the same two-way AND pattern as the event spinner. It is
            // editable only while the care-report section is enabled and saving is allowed.
            SetupSetterBinding<bool, EditText>(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_PflegebText_value), Logic, "PflegeberichtFS.Enabled",
                (pfs, et) => et.Enabled = pfs && Logic.SaveCommand.Enabled);
            // This is the mirror of the binding above. Both setters must stay in step, or the
            // field can stay enabled after saving becomes unavailable.
            SetupSetterBinding<bool, EditText>(FindViewById<EditText>(Resource.Id.Fragment_VitalwerteEdit_PflegebText_value), Logic, "SaveCommand.Enabled",
                (se, et) => et.Enabled = se && Logic.PflegeberichtFS.Enabled);

            // The tab type spinner is editable only while saving is allowed, like the other
            // inputs.
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.Fragment_VitalwerteEdit_ReiterTyp_value), Logic, "SaveCommand.Enabled");
        }


        /// <summary>
        /// Date callback for the entry date. e.Date already holds a month counted from 1, so no
        /// adjustment is needed here, unlike the month handed to DatePickerDialog when it is built.
        /// </summary>
        protected void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
             Logic.CurrentVW.VitalwerteDate = e.Date;
        }

        /// <summary>
        /// Callback for an entry time picker. For example, 14:30 in a 24-hour picker gives a
        /// TimeSpan of 14:30:00.
        /// </summary>
        protected void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Seconds are always set to 0 because the picker only offers hours and minutes.
            Logic.CurrentVW.VitalwerteTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }

        /// <summary>
        /// Callback for the measurement date picker opened in OnCreateBindings. As in OnDateSet,
        /// e.Date has its month counted from 1, so a pick in the seventh month arrives with Month 7
        /// even though the dialog used 6 internally.
        /// </summary>
        protected void OnMesDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // e.Date carries the picked day. The time part is handled by OnMesTimeSet.
            Logic.CurrentVW.MessungDate = e.Date;
        }

        /// <summary>
        /// Callback for the measurement time picker. Picking 9:05 yields TimeSpan(9, 5, 0), which
        /// is 09:05:00.
        /// </summary>
        protected void OnMesTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Only hour and minute come from the dialog, and seconds are fixed at 0. The date part
            // is stored separately through MessungDate.
            Logic.CurrentVW.MessungTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }

        /// <summary>
        /// The converters are static, so every instance of this screen shares them.
        /// </summary>
        static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        /// <summary>
        /// This decimal converter serves the eight decimal? value bindings: temperature, blood
        /// sugar, weight, height, oxygen, knee height, Quickwert and the custom value.
        /// </summary>
        static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
        /// <summary>
        /// This int converter serves the four int? bindings: pulse, systolic, diastolic and
        /// breathing rate.
        /// </summary>
        static IntToStringConverter _intCnv = new IntToStringConverter();
        static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();
    }
}
