/*
 * Runs an Android screen for editing one injection record and its planning schedule, using an
 * InjektionEditVL object created in CreateViewLogic and read everywhere through the Logic
 * property. OnCreateRootView inflates the layout and sets up two tab groups: the General/Planning
 * pair, and the three planning sub tabs grouped under the id "PlaningType". OnCustomizeControls
 * gives labels and inputs their resource keys, default texts and numeric ranges. OnCreateBindings
 * then ties the fields to string property paths on the logic object and adds date and time pickers
 * whose callbacks write into CurrentINJ. When the logic reports a new CurrentINJ,
 * Logic_PropertyChanged selects the matching sub tab under the _planingTabChanging guard and
 * rebinds the timetable list, whose rows RenderZTItem builds.
 */
using Android.App;
using Syncfusion.SfDataGrid;
using AndroidX.Fragment.App;
using System;
using System.Collections.Generic;
using System.Text;
using Zendanix.Belmerel.Shared;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;
using Android.Views.InputMethods;
using Zendanix.Belmerel.Android;
using DORRIVIK.Shared.VL;
using Android.Database;
using ZXing.Mobile;
using DORRIVIK.Shared;
using Android.Graphics;
using Android.Content;
using static DORRIVIK.Shared.PlaningDescriptor;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Registers the screen under the view key "INJEKTION_EDIT" for both phone and tablet form
    /// factors on Android. The soft input mode pans the window to keep the focused field visible
    /// instead of resizing it, and leaves the keyboard's shown or hidden state as it was when the
    /// screen opens.
    /// </summary>
    [Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
    [ViewRegistration("INJEKTION_EDIT", DeviceFormEnum.Phone | DeviceFormEnum.Tablet, DevicePlatformEnum.Android)]
    public class InjektionEditFragment : EDKMFragmentBase
    {
        /// <summary>
        /// Supplies the logic object for this fragment. Every binding, command and picker callback
        /// below reaches it through the Logic property, which casts base.Logic to InjektionEditVL,
        /// so whatever this returns is what that cast sees.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new InjektionEditVL();
        }

        /// <summary>
        /// Typed access to the base logic. A reference cast of null gives null, which is why
        /// OnRemoveBindings and OnTabSwitched can test Logic for null. A non-null object of any
        /// other type would make the cast throw InvalidCastException.
        /// </summary>
        protected InjektionEditVL Logic { get { return (InjektionEditVL)base.Logic; } }

        /// <summary>
        /// The converters are static and shared by every instance of this fragment. _dateTimeCnv
        /// takes a "date" or "time" parameter, so this one instance formats both halves of each
        /// date/time field pair.
        /// </summary>
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        /// <summary>
        /// Used for the nullable decimal amounts: on-demand amount and daily maximum, interval
        /// amount, and the timetable row amounts.
        /// </summary>
        private static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
        /// <summary>
        /// Used for the nullable integer fields: the duration and the interval count.
        /// </summary>
        private static IntToStringConverter _intCnv = new IntToStringConverter();
        private static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();
        private static FachPersonNameConverter _fachPersonNameCnv = new FachPersonNameConverter();
        /// <summary>
        /// Turns the SchichtID of a timetable row into the text of its day label in RenderZTItem,
        /// using the current UI language code as the converter argument.
        /// </summary>
        private static SchichtToStringConverter _schichtToStringCnv = new SchichtToStringConverter();
        /// <summary>
        /// Header buttons and content views of the top-level General and Planning tabs, paired with
        /// each other in OnCreateRootView.
        /// </summary>
        private Button _TabGeneralButton;
        private Button _TabPlanningButton;
        private View _vTabGeneral;
        private View _vTabPlanning;
        /// <summary>
        /// Header buttons of the planning sub tabs. OnTabSwitched compares the clicked header
        /// against these by reference to pick a planning type, and Logic_PropertyChanged passes
        /// them to HandleTabHeaderClick to show the type stored in a record.
        /// </summary>
        private Button _SubTabOnDemandButton;
        private Button _SubTabIntervalButton;
        private Button _SubTabTableButton;
        private View _vSubTabOnDemand;
        private View _vSubTabInterval;
        private View _vSubTabTable;
        /// <summary>
        /// True only during the programmatic sub tab selection in Logic_PropertyChanged;
        /// OnTabSwitched reads it to tell that selection apart from a user click.
        /// </summary>
        private bool _planingTabChanging;

        /// <summary>
        /// Builds the view tree once and stores the tab buttons and content views in fields.
        /// OnCustomizeControls, OnTabSwitched and Logic_PropertyChanged read those fields, so they
        /// rely on this method having run first. The layout is inflated without a parent view.
        /// </summary>
        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            View result = inflater.Inflate(Resource.Layout.InjektionEdit, null);
            _TabGeneralButton = result.FindViewById<Button>(Resource.Id.btnTabGeneral);
            _TabPlanningButton = result.FindViewById<Button>(Resource.Id.btnTabPlanning);
            _vTabGeneral = result.FindViewById<View>(Resource.Id.lLaInjektionEdit);
            _vTabPlanning = result.FindViewById<View>(Resource.Id.vTabPlanning);
            // Unnamed tab group: each header button is paired with the content view it shows,
            // General first, then Planning.
            RegisterTabs((_TabGeneralButton, _vTabGeneral),
                (_TabPlanningButton, _vTabPlanning));
            #region sub tab planning
            // The sub tab content views are looked up in the freshly inflated result, before the
            // root view is handed back to the base class.
            _vSubTabOnDemand = result.FindViewById<View>(Resource.Id.lLaSubOnDemand);
            _vSubTabInterval = result.FindViewById<View>(Resource.Id.lLaIntervall);
            _vSubTabTable = result.FindViewById<View>(Resource.Id.lLaSubTable);
            _SubTabOnDemandButton = result.FindViewById<Button>(Resource.Id.btnTabHeader0);
            _SubTabIntervalButton = result.FindViewById<Button>(Resource.Id.btnTabHeader1);
            _SubTabTableButton = result.FindViewById<Button>(Resource.Id.btnTabHeader2);
            // The group id "PlaningType" is the same literal string that OnTabSwitched and
            // Logic_PropertyChanged use to recognise this group, so renaming it here means
            // renaming it in both places. The pairs run on demand, interval, table, matching
            // header ids 0, 1 and 2.
            RegisterTabs("PlaningType",
                (_SubTabOnDemandButton, _vSubTabOnDemand),
                (_SubTabIntervalButton, _vSubTabInterval),
                (_SubTabTableButton, _vSubTabTable));
            #endregion
            return result;
        }

        /// <summary>
        /// Receives header switches from both tab groups. The base handling always runs first; the
        /// planning type in the record is only written afterwards, and only for the sub tab group.
        /// </summary>
        protected override void OnTabSwitched(string tabsid, Button clickedheader)
        {
            base.OnTabSwitched(tabsid, clickedheader);
            // Only the planning sub tabs map to a planning type; the general/planning tab pair
            // passes through with just the base handling.
            if (tabsid == "PlaningType")
            {
                // Skipped while the fragment itself selects the tab to mirror the loaded record;
                // only a header click by the user changes the planning type.
                if (!_planingTabChanging)
                {
                    // Headers are matched by reference against the fields set in OnCreateRootView.
                    // A header that matches none of the three branches changes nothing.
                    if (clickedheader == _SubTabOnDemandButton)
                    {    //"InjektionEditView_Bedarf", "On demand"
                        // The header can be clicked before a record is loaded; without a current
                        // record there is no descriptor to update.
                        if (Logic?.CurrentINJ != null)
                            Logic.CurrentINJ.PlanDescriptor.PlaningType = PlaningTypeEnum.Bedarf;
                    }
                    else if (clickedheader == _SubTabIntervalButton)
                    {    //"InjektionEditView_Intervall", "Interval"
                        if (Logic?.CurrentINJ != null)
                            Logic.CurrentINJ.PlanDescriptor.PlaningType = PlaningTypeEnum.Intervall;
                    }
                    else if (clickedheader == _SubTabTableButton)
                    {    //"InjektionEditView_Tabelle", "Table"
                        // Same null guard as the other two branches, so a click before any record
                        // is loaded only switches the visible sub tab.
                        if (Logic?.CurrentINJ != null)
                            Logic.CurrentINJ.PlanDescriptor.PlaningType = PlaningTypeEnum.Tabelle;
                    }
                }
            }
        }
        /// <summary>
        /// Calls the base customization first, then goes through the screen section by section.
        /// Labels get a resource key plus default text; inputs pass null for both and carry only a
        /// form name and a control name. Several fields also get a numeric range through
        /// SetupNumericValueBrowser.
        /// </summary>
        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();
            // The allergy element is the only one using the form name "InjektionForm", and it
            // passes the extra trailing arguments null, false and true that no other call here
            // uses.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvMedikationAllergie), "InjektionView_MedikationAllergie", "Drug allergies", "InjektionForm", "btnAllergie", null, false, true);
            #region tab planning
            // The two top-level tab headers get a resource key and default text only, with no form
            // or control name.
            UICustMgr.CustomizeElement(this, _TabGeneralButton, "InjektionEditView_Allgemeine", "General");
            UICustMgr.CustomizeElement(this, _TabPlanningButton, "InjektionEditView_Planning", "Planning");
            // tab general
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvDatum), "InjektionEditView_Datum", "Date:", "InjektionDialog", "lblDatum");
            // The date and time inputs share the control name "dtDatum", so both halves of the
            // injection timestamp are customized as one control.
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etDate), textresourcekey: null, textdefaut: null, "InjektionDialog", "dtDatum");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etTime), textresourcekey: null, textdefaut: null, "InjektionDialog", "dtDatum");
            // Passes a third trailing name, "viesiert_am", after the form and control names, like
            // the timetable row elements do in RenderZTItem.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvVisiertDatum), "InjektionEditView_VisiertDatum", "Visiert am:", "InjektionDialog", "cdotGrid3", "viesiert_am");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvLimitation), "InjektionEditView_Limitation", "Limitation:");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvBillable), "InjektionEditView_Verrechenbar", "Billable:");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvMedDrug), "InjektionEditView_Medikament", "Drug:", "InjektionDialog", "lblMedikament");
            // The drug filter text and its browse button both map to "txtFilter" of
            // "MedikamentFilterUserControl" rather than to a control of "InjektionDialog".
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etMdeFilter), textresourcekey: null, textdefaut: null,
                "MedikamentFilterUserControl", "txtFilter");
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.btnMdeFilter), textresourcekey: null, textdefaut: null,
                "MedikamentFilterUserControl", "txtFilter");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvMedComment), "InjektionEditView_MedikamentKomment", "Drug comment:", "InjektionDialog", "lblMedikamentKomm");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etMdeComment), textresourcekey: null, textdefaut: null, "InjektionDialog", "tbMedikamentKomm");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvMedFrom), "InjektionEditView_Von", "From:", "InjektionDialog", "lblMedVon");
            // The start date and time inputs share "dtMedVon"; the end inputs below, and the
            // end-date reset button, share "dtMedBis" in the same way.
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etMedDateFrom), textresourcekey: null, textdefaut: null, "InjektionDialog", "dtMedVon");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etMedTimeFrom), textresourcekey: null, textdefaut: null, "InjektionDialog", "dtMedVon");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvMedTo), "InjektionEditView_Bis", "to:", "InjektionDialog", "lblMedBis");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etMedDateTo), textresourcekey: null, textdefaut: null, "InjektionDialog", "dtMedBis");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etMedTimeTo), textresourcekey: null, textdefaut: null, "InjektionDialog", "dtMedBis");
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.btnMedDateToReset), textresourcekey: null, textdefaut: null, "InjektionDialog", "dtMedBis");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvMedLongTerm), "InjektionEditView_AufDauer", "Long term:", "InjektionDialog", "chkMedAufDauer");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.swMedLongTerm), textresourcekey: null, textdefaut: null, "InjektionDialog", "chkMedAufDauer");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvMedDuration), "InjektionEditView_Dauer", "Duration:", "InjektionDialog", "lblDauer");
            // The duration input gets its control name here and its numeric range from the
            // SetupNumericValueBrowser call that follows.
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etMedDuration), textresourcekey: null, textdefaut: null, "InjektionDialog", "numDauer");
            // Duration is a whole number of minutes from 0 to 300 in steps of 1.
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.etMedDuration),
                    minvalue: 0, maxvalue: 300, increment: 1, digits: 0,
                    textresourcekey: "InjektionEditView_Dauer", textdefaut: "Duration:", "InjektionDialog", "lblDauer");
            // The minutes unit label reuses the control name "lblDauer" of the duration label, so
            // the two are customized as one control.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvMedMinutFromPostItems), "Global_Min", "min", "InjektionDialog", "lblDauer");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvMedInfo), "InjektionEditView_AufDauerInfo", "Information:", "InjektionDialog", "lblInformation");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etMedInfo), textresourcekey: null, textdefaut: null, "InjektionDialog", "tbInformation");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvMedPerson), "InjektionEditView_FachPerson", "Ordered by:", "InjektionDialog", "lblFachperson");
            // The person field and its browse and clear buttons all map to the single control name
            // "cbFachperson".
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etMedPerson), textresourcekey: null, textdefaut: null, "InjektionDialog", "cbFachperson");
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.btnPerson), textresourcekey: null, textdefaut: null, "InjektionDialog", "cbFachperson");
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.btnClearPerson), textresourcekey: null, textdefaut: null, "InjektionDialog", "cbFachperson");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvMedBemerkung), "InjektionEditView_FachPersonKomment", "Order comment:", "InjektionDialog", "lblFachpersonKomm");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etMedBemerkung), textresourcekey: null, textdefaut: null, "InjektionDialog", "tbFachpersonKomm");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvMedAppliArt), "InjektionEditView_Applikation", "Application:", "InjektionDialog", "lblMedikationsart");
            // Both spinners on the general tab get only form and control names; their items come
            // from the lookup lists bound in OnCreateBindings.
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.spMedAppliArt), textresourcekey: null, textdefaut: null, "InjektionDialog", "cbMedikationsart");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvMedAppliForm), "InjektionEditView_ApplikationArt", "Form:", "InjektionDialog", "lblArt");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.spAppliForm), textresourcekey: null, textdefaut: null, "InjektionDialog", "cbArt");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvErlaeuterung), "InjektionEditView_Erlauterung", "Explanation:", "InjektionDialog", "lblErläuterung");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etErlaeuterung), textresourcekey: null, textdefaut: null, "InjektionDialog", "txtErläuterung");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvMePosology), "InjektionEditView_Posologie", "Posology:", "InjektionDialog", "lblPosologie");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etMePosology), textresourcekey: null, textdefaut: null, "InjektionDialog", "txtPosologie");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvMedIndication), "InjektionEditView_Indikation", "Indication:", "InjektionDialog", "lblIndikationen");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etMedIndication), textresourcekey: null, textdefaut: null, "InjektionDialog", "txtIndikationen");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvContraindication), "InjektionEditView_Kontraindikation", "Contraind.:", "InjektionDialog", "lblKontraindikationen");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etContraindication), textresourcekey: null, textdefaut: null, "InjektionDialog", "txtKontraindikationen");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvAnesthetic), "InjektionEditView_Betaubungsmittel", "Anesthetic:", "InjektionDialog", "lblBetäubungsmittel");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etAnesthetic), textresourcekey: null, textdefaut: null, "InjektionDialog", "txtBetäubungsmittel");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvGroup), "InjektionEditView_Group", "Group:", "InjektionDialog", "lblGroup");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etGroup), textresourcekey: null, textdefaut: null, "InjektionDialog", "txtGroup");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvPrice), "InjektionEditView_Preis", "Price:", "InjektionDialog", "lblPreis");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etPrice), textresourcekey: null, textdefaut: null, "InjektionDialog", "txtPreis");
            // tab planning
            UICustMgr.CustomizeElement(this, _SubTabOnDemandButton, "InjektionEditView_Bedarf", "On demand", "InjektionDialog", "tabBedarf");
            UICustMgr.CustomizeElement(this, _SubTabIntervalButton, "InjektionEditView_Intervall", "Interval", "InjektionDialog", "tabIntervall");
            UICustMgr.CustomizeElement(this, _SubTabTableButton, "InjektionEditView_Tabelle", "Table", "InjektionDialog", "tabTabelle");
            // tab on demand
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvDemandAmount), "InjektionEditView_BedarfMenge", "Menge:", "InjektionDialog", "lblBedarfMenge");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etDemandAmount), textresourcekey: null, textdefaut: null, "InjektionDialog", "numBedarfMenge");
            // On-demand amount allows two decimals, range 0 to 100.
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.etDemandAmount),
                    minvalue: 0, maxvalue: 100, increment: 1, digits: 2,
                    textresourcekey: "InjektionEditView_BedarfMenge", textdefaut: "Menge:", "InjektionDialog", "lblBedarfMenge");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvDemandMaxAmount), "InjektionEditView_BedarfTaglMax", "Maximum per day:", "InjektionDialog", "lblBedarfMax");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etDemandMaxAmount), textresourcekey: null, textdefaut: null, "InjektionDialog", "numBedarfMax");
            // Daily maximum is capped at 30, below the per-dose upper limit of 100.
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.etDemandMaxAmount),
                    minvalue: 0, maxvalue: 30, increment: 1, digits: 2,
                    textresourcekey: "InjektionEditView_BedarfTaglMax", textdefaut: "Maximum per day::", "InjektionDialog", "lblBedarfMax");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvDemandComment), "InjektionEditView_BedarfBemerkung", "Remark:", "InjektionDialog", "lblBedarfKomm");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etDemandComment), textresourcekey: null, textdefaut: null, "InjektionDialog", "tbBedarfKomm");
            // tab intervall
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvIntervallEvery), "InjektionEditView_IntervallAlle", "Every:", "InjektionDialog", "lblIntervall");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etIntervallEvery), textresourcekey: null, textdefaut: null, "InjektionDialog", "numIntervall");
            // Interval count is a whole number from 0 to 100; its unit comes from the spinner
            // below.
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.etIntervallEvery),
                    minvalue: 0, maxvalue: 100, increment: 1, digits: 0,
                    textresourcekey: "InjektionEditView_IntervallAlle", textdefaut: "Every:", "InjektionDialog", "lblIntervall");
            // The unit spinner for the interval count; the SetupNumericValueBrowser call above
            // limits only the count, not the unit.
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.spIntervallEveryUnitId), textresourcekey: null, textdefaut: null, "InjektionDialog", "cbIntervallEinh");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvIntervallPeriod), "InjektionEditView_IntervallZeitraum", "Period:", "InjektionDialog", "lblIntervallZeitraum");
            // The period spinner takes its items from SchichtList through
            // SetupSpinnerSchichtBinding in OnCreateBindings.
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.spIntervallPeriodSchedulID), textresourcekey: null, textdefaut: null, "InjektionDialog", "cbIntervallZeitraum");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvIntervallFrom), "InjektionEditView_IntervallVon", "Von:", "InjektionDialog", "lblIntervallVon");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etIntervallFrom), textresourcekey: null, textdefaut: null, "InjektionDialog", "dtIntervallVon");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvIntervallTo), "InjektionEditView_IntervallBis", "Bis:", "InjektionDialog", "lblIntervallBis");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etIntervallTo), textresourcekey: null, textdefaut: null, "InjektionDialog", "dtIntervallBis");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvIntervallAmount), "InjektionEditView_IntervallMenge", "Amount:", "InjektionDialog", "lblIntervallMenge");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.etIntervallAmount), textresourcekey: null, textdefaut: null, "InjektionDialog", "numIntervallMenge");
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.etIntervallAmount),
                    minvalue: 0, maxvalue: 100, increment: 1, digits: 2,
                    textresourcekey: "InjektionEditView_IntervallMenge", textdefaut: "Amount:", "InjektionDialog", "lblIntervallMenge");
            // The "exactly" label and its switch share the control name "chkIntervallZeitpt".
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvIntervallExact), "InjektionEditView_IntervallZeitPunkt", "Exactly:", "InjektionDialog", "chkIntervallZeitpt");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.swIntervallExact), textresourcekey: null, textdefaut: null, "InjektionDialog", "chkIntervallZeitpt");
            // tab table
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvTableMonday), "InjektionEditView_TableMo", "Mon", "InjektionDialog", "chkMo");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.swTableMonday), textresourcekey: null, textdefaut: null, "InjektionDialog", "chkMo");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvTableTuesday), "InjektionEditView_TableDi", "Tue", "InjektionDialog", "chkDi");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.swTableTuesday), textresourcekey: null, textdefaut: null, "InjektionDialog", "chkDi");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvTableWendsday), "InjektionEditView_TableMi", "Wed", "InjektionDialog", "chkMi");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.swTableWedsday), textresourcekey: null, textdefaut: null, "InjektionDialog", "chkMi");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvTableThursday), "InjektionEditView_TableDo", "Thu", "InjektionDialog", "chkDo");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.swTableThursday), textresourcekey: null, textdefaut: null, "InjektionDialog", "chkDo");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvTableFriday), "InjektionEditView_Tablefr", "Fri", "InjektionDialog", "chkFr");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.swTableFriday), textresourcekey: null, textdefaut: null, "InjektionDialog", "chkFr");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvTableSaturday), "InjektionEditView_TableSa", "Sat", "InjektionDialog", "chkSa");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.swTableSaturday), textresourcekey: null, textdefaut: null, "InjektionDialog", "chkSa");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvTableSunday), "InjektionEditView_TableSo", "Sun", "InjektionDialog", "chkSo");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.swTableSunday), textresourcekey: null, textdefaut: null, "InjektionDialog", "chkSo");
            #endregion
        }
        /// <summary>
        /// Unhooks the handler attached at the end of OnCreateBindings so repeated bind cycles do
        /// not stack handlers on the same logic object.
        /// </summary>
        protected override void OnRemoveBindings()
        {
            base.OnRemoveBindings();
            // Logic can be null here, because the property gives null when base.Logic is null.
            // Removing a handler that was never added leaves the event unchanged.
            if (Logic != null)
                Logic.PropertyChanged -= Logic_PropertyChanged;
        }
        /// <summary>
        /// Connects the views to the logic. Property paths are plain strings resolved against
        /// Logic, so a renamed property is not caught by the compiler. Unlike OnRemoveBindings,
        /// this reads Logic members such as GoBackCommand without a null check, so a logic object
        /// must exist when it runs.
        /// </summary>
        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();
            #region progress binding
            // The progress bar is shown or hidden by the logic's LongActionInProgress property.
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.pbInjektionEdit), Logic, "LongActionInProgress");
            #endregion

            #region button binding
            // Cancel, save and allergy buttons run the logic's commands, so what each button does
            // is decided by the logic object, not by this fragment.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnCancel), Logic.GoBackCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnSave), Logic.SaveCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.tvMedikationAllergie), Logic.AllergyCommand);
            #endregion

            #region tab general
            // The date field is edited only through a picker opened on click. The text it shows
            // comes from the setter binding on "CurrentINJ.BO.InjektionDatum", while OnDateSet
            // writes InjektionDate, so the two are connected only through the logic's own
            // properties.
            var et = FindViewById<EditText>(Resource.Id.etDate);
            // A new dialog is created on each click and reads CurrentINJ at click time, so
            // clicking requires a loaded record.
            et.Click += (object sender, EventArgs e) =>
            {
                // Android's DatePickerDialog takes a zero-based month, so .NET's 1..12 month is
                // shifted down by one; for March, Month is 3 and the dialog gets 2.
                DatePickerDialog dpdialog = new DatePickerDialog(Activity, OnDateSet, Logic.CurrentINJ.InjektionDate.Year, Logic.CurrentINJ.InjektionDate.Month - 1, Logic.CurrentINJ.InjektionDate.Day);
                dpdialog.Show();
            };
            // Formats with the "date" parameter. The time field below binds the same path with
            // "time", so one stored value drives both fields.
            SetupSetterBinding(et, Logic, "CurrentINJ.BO.InjektionDatum", (DateTimeOffset datum, EditText et) => { et.Text = _dateTimeCnv.Convert(datum, "date", null); });

            et = FindViewById<EditText>(Resource.Id.etTime);
            et.Click += (object sender, EventArgs e) =>
            {
                // Reads the hour and minute from InjektionDatum, the same value the text shows,
                // and opens the picker in 24-hour mode (last argument true).
                TimePickerDialog dpdialog = new TimePickerDialog(Activity, OnTimeSet, Logic.CurrentINJ.InjektionDatum.Hour,
                                                                                    Logic.CurrentINJ.InjektionDatum.Minute, true);
                dpdialog.Show();
            };
            // Same path as the date field above, shown as a time of day.
            SetupSetterBinding(et, Logic, "CurrentINJ.BO.InjektionDatum", (DateTimeOffset datum, EditText et) => { et.Text = _dateTimeCnv.Convert(datum, "time", null); });

            // Start date of the medication period, opened on the current VonDate and written back
            // through OnVonDateSet.
            et = FindViewById<EditText>(Resource.Id.etMedDateFrom);
            et.Click += (object sender, EventArgs e) =>
            {
                // Same zero-based month shift as for the injection date.
                DatePickerDialog dpdialog = new DatePickerDialog(Activity, OnVonDateSet, Logic.CurrentINJ.VonDate.Year, Logic.CurrentINJ.VonDate.Month - 1, Logic.CurrentINJ.VonDate.Day);
                dpdialog.Show();
            };
            // The start fields show VonDate and Von, while the pickers write VonDate and VonTime.
            SetupSetterBinding(et, Logic, "CurrentINJ.VonDate", (DateTimeOffset datum, EditText et) => { et.Text = _dateTimeCnv.Convert(datum, "date", null); });

            // The start time picker opens on the hour and minute of Von.
            et = FindViewById<EditText>(Resource.Id.etMedTimeFrom);
            et.Click += (object sender, EventArgs e) =>
            {
                TimePickerDialog dpdialog = new TimePickerDialog(Activity, OnVonTimeSet, Logic.CurrentINJ.Von.Hour,
                                                                                    Logic.CurrentINJ.Von.Minute, true);
                dpdialog.Show();
            };
            SetupSetterBinding(et, Logic, "CurrentINJ.Von", (DateTimeOffset datum, EditText et) => { et.Text = _dateTimeCnv.Convert(datum, "time", null); });

            // The end of the medication period is optional; BisDate and Bis are nullable and are
            // tested with HasValue before use.
            et = FindViewById<EditText>(Resource.Id.etMedDateTo);
            et.Click += (object sender, EventArgs e) =>
            {
                // new DateTime(DateTime.Now.Ticks) gives the current local clock time; only its
                // year, month and day are passed to the picker.
                var datum = new DateTime(DateTime.Now.Ticks);
                if (Logic.CurrentINJ.BisDate.HasValue)
                    datum = Logic.CurrentINJ.BisDate.Value.DateTime;
                // Same zero-based month shift; when no end date is set this opens on today.
                DatePickerDialog dpdialog = new DatePickerDialog(Activity, OnBisDateSet, datum.Year, datum.Month - 1, datum.Day);
                dpdialog.Show();
            };
            // The converter receives a DateTimeOffset? here, so an unset end date reaches it as
            // null.
            SetupSetterBinding(et, Logic, "CurrentINJ.BisDate", (DateTimeOffset? datum, EditText et) => { et.Text = _dateTimeCnv.Convert(datum, "date", null); });

            et = FindViewById<EditText>(Resource.Id.etMedTimeTo);
            et.Click += (object sender, EventArgs e) =>
            {
                // Only the hour and minute of this value are used by the picker below.
                var datum = new DateTime(DateTime.Now.Ticks);
                // Without a stored end time the picker starts at the current hour and minute.
                if (Logic.CurrentINJ.Bis.HasValue)
                    datum = Logic.CurrentINJ.Bis.Value.DateTime;
                // Writes back through OnBisTimeSet, which sets BisTime, while the text binds Bis.
                TimePickerDialog dpdialog = new TimePickerDialog(Activity, OnBisTimeSet, datum.Hour,
                                                                                    datum.Minute, true);
                dpdialog.Show();
            };
            SetupSetterBinding(et, Logic, "CurrentINJ.Bis", (DateTimeOffset? datum, EditText et) => { et.Text = _dateTimeCnv.Convert(datum, "time", null); });

            // The visa info field and its date label are shown or hidden together by
            // AbgVorVisPresent.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.etVisiertInfo), Logic, "CurrentINJ.VisiertInfo");
            SetupViewVisibilityBinding(FindViewById<EditText>(Resource.Id.etVisiertInfo), Logic, "CurrentINJ.AbgVorVisPresent");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.tvVisiertDatum), Logic, "CurrentINJ.AbgVorVisPresent");
            // Limitation and billable switches bind booleans on CurrentINJ.BO directly.
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swMedLimitation), Logic, "CurrentINJ.BO.Limitation");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swMedBillable), Logic, "CurrentINJ.BO.AbbrechenBar");
            // The drug filter shows the drug name; choosing a drug goes through
            // BrowseMedikamentCommand on the button next to it.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.etMdeFilter), Logic, "CurrentINJ.MedikamentName");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.etMdeComment), Logic, "CurrentINJ.BO.MedikamentBemerkung");
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnMdeFilter), Logic.BrowseMedikamentCommand);
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swMedLongTerm), Logic, "CurrentINJ.BO.AufDauer");

            // Converted through _intCnv with the target type name "int?"; the decimal amount
            // fields pass "decimal?" the same way.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.etMedDuration), Logic, "CurrentINJ.BO.Dauer", _intCnv, "int?");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.etMedInfo), Logic, "CurrentINJ.BO.DauerBemerkung");

            // The field shows a name derived from the stored ID; editing goes through the browse
            // and clear buttons.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.etMedPerson), Logic, "CurrentINJ.BO.FachPersonID", FachPersonNameConverter.DefaultInstance);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnPerson), Logic.BrowseFachPersonCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnClearPerson), Logic.ClearFachPersonCommand);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.etMedBemerkung), Logic, "CurrentINJ.BO.FachPersonBemerkung");

            // A lookup spinner takes the item list, the logic object and the path of the selected
            // ID. ApplikationID sits on CurrentINJ itself, while ApplikationArtID sits on its BO.
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.spMedAppliArt),
                                      Logic.ApplikationList,
                                      Logic,
                                "CurrentINJ.ApplikationID", true);
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.spAppliForm),
                Logic.ApplikationArtList,
                Logic,
                "CurrentINJ.BO.ApplikationArtID", true);

            // The drug detail fields read through CurrentINJ.Medikament. They get no enabled
            // binding, unlike the record fields above.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.etErlaeuterung), Logic, "CurrentINJ.Medikament.BO.Erlaeuterung");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.etMePosology), Logic, "CurrentINJ.Medikament.BO.Posologie");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.etMedIndication), Logic, "CurrentINJ.Medikament.BO.Indikation");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.etContraindication), Logic, "CurrentINJ.Medikament.BO.Kontraindikation");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.etAnesthetic), Logic, "CurrentINJ.Medikament.BO.BetaubungsmittelName");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.etGroup), Logic, "CurrentINJ.Medikament.GroupName");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.etPrice), Logic, "CurrentINJ.Medikament.Preis");
            // Date and time fields are enabled together with the save command, so a record that
            // cannot be saved is shown read only.
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.etDate), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.etTime), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.etMedDateFrom), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.etMedTimeFrom), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.etMedDateTo), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.etMedTimeTo), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swMedLimitation), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swMedBillable), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.etMdeFilter), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.etMdeComment), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swMedLongTerm), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.etMedDuration), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.etMedInfo), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.etMedPerson), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.btnPerson), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.btnClearPerson), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.etMedBemerkung), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.spMedAppliArt), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.spAppliForm), Logic, "SaveCommand.Enabled");
            #endregion

            #region tab planning
            // Each planning sub tab header is enabled by its own flag on the logic, independent of
            // the save state.
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.btnTabHeader0), Logic, "BedarfFS.Enabled");
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.btnTabHeader1), Logic, "IntervallFS.Enabled");
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.btnTabHeader2), Logic, "TabelleFS.Enabled");
            // on demand sub tab
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.etDemandAmount), Logic, "CurrentINJ.PlanDescriptor.BedarfMenge", _decimalCnv, "decimal?");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.etDemandMaxAmount), Logic, "CurrentINJ.PlanDescriptor.BedarfMaxMenge", _decimalCnv, "decimal?");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.etDemandComment), Logic, "CurrentINJ.PlanDescriptor.BedarfBemerkung");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.etDemandAmount), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.etDemandMaxAmount), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.etDemandComment), Logic, "SaveCommand.Enabled");
            // interval sub tab
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.etIntervallEvery), Logic, "CurrentINJ.PlanDescriptor.Intervall", _intCnv, "int?");
            // The unit of the interval count is picked from EinheitList and stored as
            // IntervallEinheitID.
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.spIntervallEveryUnitId),
                                      Logic.EinheitList,
                                      Logic,
                                "CurrentINJ.PlanDescriptor.IntervallEinheitID", true);
            // The period spinner uses the shift-specific binding with SchichtList rather than the
            // generic lookup binding used for the other spinners.
            SetupSpinnerSchichtBinding(FindViewById<Spinner>(Resource.Id.spIntervallPeriodSchedulID),
                      Logic.SchichtList,
                      Logic,
                "CurrentINJ.PlanDescriptor.IntervallSchichtID", true);
            et = FindViewById<EditText>(Resource.Id.etIntervallFrom);
            et.Click += (object sender, EventArgs e) =>
            {
                // A missing interval start opens the picker at 12:00 rather than at the current
                // time.
                if (Logic.CurrentINJ.PlanDescriptor.IntervallVon.HasValue)
                {
                    // ToDateTime is not a TimeSpan member, so it comes from an extension method;
                    // only the Hour and Minute of its result reach the picker.
                    var datum = Logic.CurrentINJ.PlanDescriptor.IntervallVon.Value.ToDateTime();
                    TimePickerDialog dpdialog = new TimePickerDialog(Activity, OnIntervallVonTimeSet, datum.Hour,
                                                                                        datum.Minute, true);
                    dpdialog.Show();
                }
                else
                {
                    TimePickerDialog dpdialog = new TimePickerDialog(Activity, OnIntervallVonTimeSet, 12, 0, true);
                    dpdialog.Show();
                }
            };
            // The interval start is a time of day without a date, so it is turned into a DateTime
            // only to reuse the time format of the converter.
            SetupSetterBinding(et, Logic, "CurrentINJ.PlanDescriptor.IntervallVon", (TimeSpan? datum, EditText et) => { et.Text = _dateTimeCnv.Convert(datum.ToDateTime(), "time", null); });

            // Same pattern as the interval start: a stored end opens the picker on its time, a
            // missing one at 12:00, and the result is written through OnIntervallBisTimeSet.
            et = FindViewById<EditText>(Resource.Id.etIntervallTo);
            et.Click += (object sender, EventArgs e) =>
            {
                // A missing interval end also opens the picker at 12:00.
                if (Logic.CurrentINJ.PlanDescriptor.IntervallBis.HasValue)
                {
                    var datum = Logic.CurrentINJ.PlanDescriptor.IntervallBis.Value.ToDateTime();
                    TimePickerDialog dpdialog = new TimePickerDialog(Activity, OnIntervallBisTimeSet, datum.Hour,
                                                                                        datum.Minute, true);
                    dpdialog.Show();
                }
                else
                {
                    TimePickerDialog dpdialog = new TimePickerDialog(Activity, OnIntervallBisTimeSet, 12, 0, true);
                    dpdialog.Show();
                }
            };
            // Shows the interval end through the same TimeSpan-to-DateTime step as the interval
            // start.
            SetupSetterBinding(et, Logic, "CurrentINJ.PlanDescriptor.IntervallBis", (TimeSpan? datum, EditText et) => { et.Text = _dateTimeCnv.Convert(datum.ToDateTime(), "time", null); });

            // Interval amount, limited to 0 to 100 with two decimals in OnCustomizeControls.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.etIntervallAmount), Logic, "CurrentINJ.PlanDescriptor.IntervallMenge", _decimalCnv, "decimal?");
            // The "exactly" switch stores IntervallZeitPunkt as a boolean on the descriptor.
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swIntervallExact), Logic, "CurrentINJ.PlanDescriptor.IntervallZeitPunkt");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.etIntervallEvery), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.spIntervallEveryUnitId), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.spIntervallPeriodSchedulID), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.etIntervallFrom), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.etIntervallTo), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.etIntervallAmount), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swIntervallExact), Logic, "SaveCommand.Enabled");

            //tab table
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swTableMonday), Logic, "CurrentINJ.PlanDescriptor.TabelleMo");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swTableTuesday), Logic, "CurrentINJ.PlanDescriptor.TabelleDi");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swTableWedsday), Logic, "CurrentINJ.PlanDescriptor.TabelleMi");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swTableThursday), Logic, "CurrentINJ.PlanDescriptor.TabelleDo");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swTableFriday), Logic, "CurrentINJ.PlanDescriptor.TabelleFr");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swTableSaturday), Logic, "CurrentINJ.PlanDescriptor.TabelleSa");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swTableSunday), Logic, "CurrentINJ.PlanDescriptor.TabelleSo");
            // The weekday switches follow the same SaveCommand.Enabled rule as the other input
            // fields.
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swTableMonday), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swTableTuesday), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swTableWedsday), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swTableThursday), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swTableFriday), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swTableSaturday), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swTableSunday), Logic, "SaveCommand.Enabled");
            #endregion
            // Attached last, after all bindings exist, so the first CurrentINJ notification finds
            // every view the handler touches.
            Logic.PropertyChanged += Logic_PropertyChanged;
        }

        /// <summary>
        /// Reacts only to the whole record being replaced; edits to fields inside the current
        /// record do not reselect the sub tab or rebind the timetable list.
        /// </summary>
        private void Logic_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a notification named exactly "CurrentINJ" is handled; notifications for any
            // other property name are ignored here.
            if (e.PropertyName == "CurrentINJ")
            {
                // A null record leaves the sub tab and the timetable list as they were.
                if (Logic.CurrentINJ != null)
                {
                    // A planning type outside these three selects no sub tab, but the timetable
                    // list is still bound below.
                    switch (Logic.CurrentINJ.PlanDescriptor.PlaningType)
                    {
                        case PlaningTypeEnum.Bedarf:
                            // Set before the programmatic tab switch so OnTabSwitched sees it and
                            // does not write the planning type back into the record it was just
                            // read from; cleared right after so later user clicks still change the
                            // type.
                            _planingTabChanging = true;
                            // The flag is reset by plain assignment right after the call returns.
                            HandleTabHeaderClick("PlaningType", _SubTabOnDemandButton);
                            _planingTabChanging = false;
                            break;
                        // Interval type: the same guarded selection, using the interval header.
                        case PlaningTypeEnum.Intervall:
                            _planingTabChanging = true;
                            HandleTabHeaderClick("PlaningType", _SubTabIntervalButton);
                            _planingTabChanging = false;
                            break;
                        // Table type: the same guarded selection, using the table header.
                        case PlaningTypeEnum.Tabelle:
                            _planingTabChanging = true;
                            HandleTabHeaderClick("PlaningType", _SubTabTableButton);
                            _planingTabChanging = false;
                            break;
                    }
                    // Rebound on every record change because the list source belongs to the
                    // descriptor of the current record and is replaced with it.
                    SetupListViewBinding<PlaningTimeTableItem>(
                        FindViewById<ListView>(Resource.Id.tvTimeTable),
                        Logic.CurrentINJ.PlanDescriptor.ZeitTabelle,
                        RenderZTItem,
                        Logic.CurrentINJ);
                }
            }
        }

        /// <summary>
        /// Called by the picker opened from the etDate click handler. It writes the chosen date
        /// into InjektionDate and leaves the time part to OnTimeSet.
        /// </summary>
        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // The date and time pickers write separate date and time parts back; combining them
            // into the stored timestamp is left to the view logic.
            Logic.CurrentINJ.InjektionDate = e.Date;
        }
        /// <summary>
        /// Builds the time from hour and minute, e.g. 14:05 becomes 14:05:00.
        /// </summary>
        private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Seconds are always zeroed; the picker only offers hours and minutes.
            Logic.CurrentINJ.InjektionTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }
        /// <summary>
        /// Writes the start date; the start time is set separately by OnVonTimeSet.
        /// </summary>
        private void OnVonDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            Logic.CurrentINJ.VonDate = e.Date;
        }
        /// <summary>
        /// Writes the start time as a TimeSpan with zero seconds.
        /// </summary>
        private void OnVonTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            Logic.CurrentINJ.VonTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }
        /// <summary>
        /// Assigning BisDate gives the optional end a value, so later clicks on the end date field
        /// open the picker on it instead of today.
        /// </summary>
        private void OnBisDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            Logic.CurrentINJ.BisDate = e.Date;
        }
        /// <summary>
        /// Writes the end time as a TimeSpan with zero seconds.
        /// </summary>
        private void OnBisTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            Logic.CurrentINJ.BisTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }
        /// <summary>
        /// Stores only a time of day; once set, the interval start field opens on this value
        /// instead of 12:00.
        /// </summary>
        private void OnIntervallVonTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            Logic.CurrentINJ.PlanDescriptor.IntervallVon = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }
        /// <summary>
        /// Stores only a time of day; once set, the interval end field opens on this value instead
        /// of 12:00.
        /// </summary>
        private void OnIntervallBisTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            Logic.CurrentINJ.PlanDescriptor.IntervallBis = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }

        /// <summary>
        /// Adapter callback for one timetable row; rows are recycled, so every binding on a reused
        /// view must be dropped before binding it to the new item.
        /// </summary>
        private View RenderZTItem(PlaningTimeTableItem item, int position, IEnumerable<PlaningTimeTableItem> items,
                View convertView, ViewGroup parent)
        {
            // convertView is either a row handed back by the list for reuse or null.
            View v = convertView;
            // A new row is inflated only when the list has no recycled view to hand over.
            if (v == null)
                v = Activity.LayoutInflater.Inflate(Resource.Layout.PlaningTableTimeItem, null);
            // The day label is plain text assigned on every call, so it needs no RemoveBindings
            // before being updated.
            TextView tv = v.FindViewById<TextView>(Resource.Id.tvDay);
            // The day label comes from the shift ID of the item, converted in the current UI
            // language code.
            tv.Text = _schichtToStringCnv.Convert(item.SchichtID, null, System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            // Customization runs on every render, including rows that were already customized when
            // first created.
            UICustMgr.CustomizeElement(this, tv, textresourcekey: null, textdefaut: null,
                    "InjektionDialog", "cdotGrid1", "bezeichnung");

            // Start time of the row: after the old bindings are cleared, the view is bound to the
            // item's Von property.
            tv = v.FindViewById<TextView>(Resource.Id.tvFrom);
            // Without this, a recycled row would keep the binding to its previous item and edits
            // would land on the wrong timetable entry.
            RemoveBindings(tv);
            // The first delegate opens the editor and passes the picked value to editordone; the
            // second writes a value into the view, showing the converted time, or an empty text
            // when the value is null.
            SetupBrowserBinding(tv, item, "Von",
                (TimeSpan? existingvalue, Action<TimeSpan?> editordone) =>
                {
                    // A new handler is created for each opening and captures editordone, so the
                    // picked time goes back to the item this row was bound to at the time of the
                    // click.
                    EventHandler<TimePickerDialog.TimeSetEventArgs> d = (object sender, TimePickerDialog.TimeSetEventArgs e) =>
                    {
                        // Seconds are always zero, as in the form's own time pickers.
                        editordone(new TimeSpan(e.HourOfDay, e.Minute, 0));
                    };
                    // An existing time reopens the picker at that value; an empty one opens at the
                    // current time.
                    if (existingvalue.HasValue)
                    {
                        // TimeSpan.Hours and Minutes are components, not totals, so a stored
                        // 1.02:30 (one day, two and a half hours) would open the picker at 02:30.
                        TimePickerDialog dpdialog = new TimePickerDialog(Activity, d, existingvalue.Value.Hours, existingvalue.Value.Minutes, true);
                        dpdialog.Show();
                    }
                    else
                    {
                        // DateTime.Now is local time, so an empty time opens on the device's
                        // current clock.
                        var datum = DateTime.Now;
                        TimePickerDialog dpdialog = new TimePickerDialog(Activity, d, datum.Hour, datum.Minute, true);
                        dpdialog.Show();
                    }
                }, (View v, TimeSpan? datum) => { if (v is TextView) { if (datum.HasValue) ((TextView)v).Text = _dateTimeCnv.Convert(datum.ToDateTime(), "time", null); else ((TextView)v).Text = null; } });
            // Row fields are enabled by the same SaveCommand.Enabled rule as the form fields.
            SetupViewEnabledBinding(tv, Logic, "SaveCommand.Enabled");
            UICustMgr.CustomizeElement(this, tv, textresourcekey: null, textdefaut: null,
        "InjektionDialog", "cdotGrid1", "zeit_von");

            // End time of the row, cleared and rebound in the same way as the start time, but on
            // the item's Bis property.
            tv = v.FindViewById<TextView>(Resource.Id.tvTo);
            RemoveBindings(tv);
            SetupBrowserBinding(tv, item, "Bis",
                (TimeSpan? existingvalue, Action<TimeSpan?> editordone) =>
                {
                    EventHandler<TimePickerDialog.TimeSetEventArgs> d = (object sender, TimePickerDialog.TimeSetEventArgs e) =>
                    {
                        editordone(new TimeSpan(e.HourOfDay, e.Minute, 0));
                    };
                    // An existing end time reopens the picker at that value; an empty one opens at
                    // the current local time.
                    if (existingvalue.HasValue)
                    {
                        TimePickerDialog dpdialog = new TimePickerDialog(Activity, d, existingvalue.Value.Hours, existingvalue.Value.Minutes, true);
                        dpdialog.Show();
                    }
                    else
                    {
                        var datum = DateTime.Now;
                        TimePickerDialog dpdialog = new TimePickerDialog(Activity, d, datum.Hour, datum.Minute, true);
                        dpdialog.Show();
                    }
                }, (View v, TimeSpan? datum) => { if (v is TextView) { if (datum.HasValue) ((TextView)v).Text = _dateTimeCnv.Convert(datum.ToDateTime(), "time", null); else ((TextView)v).Text = null; } });
            // Enabled by SaveCommand.Enabled like the start time.
            SetupViewEnabledBinding(tv, Logic, "SaveCommand.Enabled");
            UICustMgr.CustomizeElement(this, tv, textresourcekey: null, textdefaut: null,
        "InjektionDialog", "cdotGrid1", "zeit_bis");

            // The amount EditText binds the item's Menge through _decimalCnv and, unlike the
            // form's amount fields, passes no target type name.
            EditText et = v.FindViewById<EditText>(Resource.Id.tvAmount);
            RemoveBindings(et);
            SetupEditTextBinding(et, item, "Menge", _decimalCnv);
            // Enabled by SaveCommand.Enabled like the other row fields.
            SetupViewEnabledBinding(et, Logic, "SaveCommand.Enabled");
            UICustMgr.CustomizeElement(this, et, textresourcekey: null, textdefaut: null,
        "InjektionDialog", "cdotGrid1", "menge");
            // A timetable amount is limited to 0 to 20 with two decimals, tighter than the
            // on-demand and interval amounts.
            SetupNumericValueBrowser((EditText)et,
                        minvalue: 0, maxvalue: 20, increment: 1, digits: 2,
                        textresourcekey: null, textdefaut: null, "InjektionDialog", "cdotGrid1", "menge");

            // The "exactly" switch of the row binds the item's Zeitpunkt.
            Switch s = v.FindViewById<Switch>(Resource.Id.swExact);
            // Cleared for the same recycling reason as the time and amount fields.
            RemoveBindings(s);
            // Bound only after RemoveBindings, so the switch is tied to the current item alone.
            SetupSwitchBinding(s, item, "Zeitpunkt");
            SetupViewEnabledBinding(s, Logic, "SaveCommand.Enabled");
            UICustMgr.CustomizeElement(this, s, textresourcekey: null, textdefaut: null,
        "InjektionDialog", "cdotGrid1", "zeitpkt");

            // The same view object, reused or newly inflated, is returned for the list to display
            // at this position.
            return v;
        }
    }
}
