/*
 * Edits one prescription record held by a VerordnungEditVL view logic. Its fields are spread over
 * three main tabs and four planning sub-tabs on a single inflated layout. OnCreateRootView finds
 * the tab views and registers them, OnCustomizeControls sets captions through UICustMgr, and
 * OnCreateBindings wires each input to a property path on the logic and then subscribes to the
 * logic's PropertyChanged, which OnRemoveBindings undoes. When the logic replaces its current
 * record, the fragment selects the sub-tab that matches the record's planning type and rebinds the
 * time-table and custom-table lists. Custom-table groups are edited on copies in a dialog and are
 * merged back into the record only when the dialog returns OK.
 */
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using static DORRIVIK.Shared.PlaningDescriptor;
using System.Collections.ObjectModel;
using System.ComponentModel;
using SFImageEditor = Syncfusion.SfImageEditor.Android;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Registers the fragment under the "VERORDNUNG_EDIT" key for the phone, tablet and watch
    /// device forms on Android.
    /// </summary>
    [ViewRegistration("VERORDNUNG_EDIT", DeviceFormEnum.Phone | DeviceFormEnum.Tablet | DeviceFormEnum.Watch, DevicePlatformEnum.Android)]
    [Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
    public class VerordnungEditFragment : EDKMFragmentBase
    {
        /// <summary>
        /// Header buttons of the three main tabs. OnCreateRootView pairs each one with the content
        /// view it shows.
        /// </summary>
        Button _TabGeneralButton;
        Button _TabPlanningButton;
        Button _TabOptionsButton;
        /// <summary>
        /// Content views of the main tabs, shown or hidden by the tab group they are registered in.
        /// </summary>
        View _vTabGeneral, _vTabPlanning, _vTabOptions;
        /// <summary>
        /// Header buttons of the planning sub-tabs, registered under the "PlaningType" tab id.
        /// OnTabSwitched compares the clicked header against these references to decide which
        /// planning type to store.
        /// </summary>
        Button _SubTabOnDemandButton;
        Button _SubTabIntervalButton;
        Button _SubTabTableButton;
        Button _SubTabCustomButton;
        /// <summary>
        /// Content views of the planning sub-tabs, one per planning type.
        /// </summary>
        View _vSubTabOnDemand, _vSubTabInterval, _vSubTabTable, _vSubTabCustom;
        /// <summary>
        /// True only while Logic_PropertyChanged is selecting a sub-tab from the record's stored
        /// type. OnTabSwitched skips its write-back while the flag is set, so a selection driven by
        /// the record does not assign the type back onto that same record.
        /// </summary>
        bool _planingTabChanging;
        /// <summary>
        /// Custom-table group whose entries are open in the edit dialog. It is set before the
        /// dialog is awaited and read after it closes, to decide which date receives the edited
        /// amounts.
        /// </summary>
        Tuple<DateTime, List<PlaningCustomTableItem>> _editedGroup;

        #region converter

        /// <summary>
        /// These converters are static, so every instance of this fragment shares one of each. They
        /// are handed to the bindings and row renderers below to turn record values into display
        /// text.
        /// </summary>
        static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
        static IntToStringConverter _intCnv = new IntToStringConverter();
        static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();
        static FachPersonNameConverter _fachPersonNameCnv = new FachPersonNameConverter();
        static SchichtToStringConverter _schichtToStringCnv = new SchichtToStringConverter();

        #endregion

        /// <summary>
        /// Supplies the view logic that the base class exposes as base.Logic. The typed Logic
        /// property relies on this object being a VerordnungEditVL.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new DORRIVIK.Shared.VL.VerordnungEditVL();
        }

        /// <summary>
        /// Gives typed access to the base logic. Casting a null base value yields null, which the
        /// null-conditional checks in OnTabSwitched depend on. A logic of any other type would
        /// throw here.
        /// </summary>
        protected VerordnungEditVL Logic { get { return (VerordnungEditVL)base.Logic; } }

        /// <summary>
        /// Inflates the edit layout and caches the tab headers and content views. It then registers
        /// two tab groups: an unnamed main group and the "PlaningType" sub-group.
        /// </summary>
        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            // Inflated without a parent view group, so the root comes back unattached. Layout
            // parameters that would come from a container are not applied at this point.
            var root = inflater.Inflate(Resource.Layout.fragment_medikation_edit, null);

            _TabGeneralButton = root.FindViewById<Button>(Resource.Id.tabGeneralButton);
            _TabPlanningButton = root.FindViewById<Button>(Resource.Id.tabPlanningButton);
            _TabOptionsButton = root.FindViewById<Button>(Resource.Id.tabOptionsButton);

            _vTabGeneral = root.FindViewById<View>(Resource.Id.vTabGeneral);
            _vTabPlanning = root.FindViewById<View>(Resource.Id.vTabPlanning);
            _vTabOptions = root.FindViewById<View>(Resource.Id.vTabOptions);

            // The main tabs are registered without an id. Each tuple ties a header button to the
            // view that button shows.
            RegisterTabs((_TabGeneralButton, _vTabGeneral),
                (_TabPlanningButton, _vTabPlanning),
                (_TabOptionsButton, _vTabOptions));

            _vSubTabOnDemand = root.FindViewById<View>(Resource.Id.vSubTabOnDemand);
            _vSubTabInterval = root.FindViewById<View>(Resource.Id.vSubTabInterval);
            _vSubTabTable = root.FindViewById<View>(Resource.Id.vSubTabTable);
            _vSubTabCustom = root.FindViewById<View>(Resource.Id.vSubTabCustom);

            _SubTabOnDemandButton = root.FindViewById<Button>(Resource.Id.SubTabOnDemandButton);
            _SubTabIntervalButton = root.FindViewById<Button>(Resource.Id.SubTabIntervalButton);
            _SubTabTableButton = root.FindViewById<Button>(Resource.Id.SubTabTableButton);
            _SubTabCustomButton = root.FindViewById<Button>(Resource.Id.SubTabCustomButton);

            // The "PlaningType" id is the string that OnTabSwitched checks to tell this group
            // apart from the main tabs.
            RegisterTabs("PlaningType",
                (_SubTabOnDemandButton, _vSubTabOnDemand),
                (_SubTabIntervalButton, _vSubTabInterval),
                (_SubTabTableButton, _vSubTabTable),
                (_SubTabCustomButton, _vSubTabCustom));

            return root;
        }

        /// <summary>
        /// Runs the base tab switch first. Then, only for the planning sub-tabs and only when the
        /// switch did not start in Logic_PropertyChanged, it stores the matching planning type on
        /// the current record.
        /// </summary>
        protected override void OnTabSwitched(string tabsid, Button clickedheader)
        {
            base.OnTabSwitched(tabsid, clickedheader);
            if (tabsid == "PlaningType" && !_planingTabChanging)
            {
                // Each branch maps one header to one type: on demand to Bedarf, interval to
                // Intervall, table to Tabelle, and custom to Custom.
                if (clickedheader == _SubTabOnDemandButton)
                {
                    // With no logic or no current record, the type is not stored, but the two
                    // buttons below are still shown or hidden.
                    if (Logic?.CurrentVERORD != null)
                    {
                        Logic.CurrentVERORD.PlanDescriptor.PlaningType = PlaningTypeEnum.Bedarf;
                    }
                    // The add-day and today buttons are only offered with the custom plan, so this
                    // type and the next two hide them.
                    FindViewById<Button>(Resource.Id.AddCusomtPlanningBtn).Visibility = ViewStates.Gone;
                    FindViewById<Button>(Resource.Id.TodayBtn).Visibility = ViewStates.Gone;
                }
                else if (clickedheader == _SubTabIntervalButton)
                {
                    if (Logic?.CurrentVERORD != null)
                    {
                        Logic.CurrentVERORD.PlanDescriptor.PlaningType = PlaningTypeEnum.Intervall;
                    }
                    FindViewById<Button>(Resource.Id.AddCusomtPlanningBtn).Visibility = ViewStates.Gone;
                    FindViewById<Button>(Resource.Id.TodayBtn).Visibility = ViewStates.Gone;
                }
                else if (clickedheader == _SubTabTableButton)
                {
                    if (Logic?.CurrentVERORD != null)
                    {
                        Logic.CurrentVERORD.PlanDescriptor.PlaningType = PlaningTypeEnum.Tabelle;
                    }
                    FindViewById<Button>(Resource.Id.AddCusomtPlanningBtn).Visibility = ViewStates.Gone;
                    FindViewById<Button>(Resource.Id.TodayBtn).Visibility = ViewStates.Gone;
                }
                else if (clickedheader == _SubTabCustomButton)
                {
                    if (Logic?.CurrentVERORD != null)
                    {
                        Logic.CurrentVERORD.PlanDescriptor.PlaningType = PlaningTypeEnum.Custom;
                    }
                    // Custom is the only planning type that shows the buttons for adding a custom
                    // day and for today.
                    FindViewById<Button>(Resource.Id.AddCusomtPlanningBtn).Visibility = ViewStates.Visible;
                    FindViewById<Button>(Resource.Id.TodayBtn).Visibility = ViewStates.Visible;
                }
            }
        }

        /// <summary>
        /// Reacts only when the logic replaces its current record; every other property name is
        /// ignored. A null record leaves the selected tab and both lists unchanged.
        /// </summary>
        private void Logic_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Logic.CurrentVERORD))
            {
                if (Logic.CurrentVERORD != null)
                {
                    // Selects the header that matches the stored type, with _planingTabChanging
                    // raised around the call and lowered afterwards. A type outside the four cases
                    // selects no tab but still rebinds the lists. Example: a record stored as
                    // Intervall selects the interval header, hides both custom buttons, and keeps
                    // its type as it is.
                    switch (Logic.CurrentVERORD.PlanDescriptor.PlaningType)
                    {
                        case PlaningTypeEnum.Bedarf:
                            _planingTabChanging = true;
                            HandleTabHeaderClick("PlaningType", _SubTabOnDemandButton);
                            FindViewById<Button>(Resource.Id.AddCusomtPlanningBtn).Visibility = ViewStates.Gone;
                            FindViewById<Button>(Resource.Id.TodayBtn).Visibility = ViewStates.Gone;
                            _planingTabChanging = false;
                            break;
                        case PlaningTypeEnum.Intervall:
                            _planingTabChanging = true;
                            HandleTabHeaderClick("PlaningType", _SubTabIntervalButton);
                            FindViewById<Button>(Resource.Id.AddCusomtPlanningBtn).Visibility = ViewStates.Gone;
                            FindViewById<Button>(Resource.Id.TodayBtn).Visibility = ViewStates.Gone;
                            _planingTabChanging = false;
                            break;
                        case PlaningTypeEnum.Tabelle:
                            _planingTabChanging = true;
                            HandleTabHeaderClick("PlaningType", _SubTabTableButton);
                            FindViewById<Button>(Resource.Id.AddCusomtPlanningBtn).Visibility = ViewStates.Gone;
                            FindViewById<Button>(Resource.Id.TodayBtn).Visibility = ViewStates.Gone;
                            _planingTabChanging = false;
                            break;
                        case PlaningTypeEnum.Custom:
                            _planingTabChanging = true;
                            HandleTabHeaderClick("PlaningType", _SubTabCustomButton);
                            FindViewById<Button>(Resource.Id.AddCusomtPlanningBtn).Visibility = ViewStates.Visible;
                            FindViewById<Button>(Resource.Id.TodayBtn).Visibility = ViewStates.Visible;
                            _planingTabChanging = false;
                            break;
                    }

                    // The lists are rebound on every record replacement, so they show the new
                    // record's tables rather than rows of an earlier record. The time table is
                    // rendered one row per entry by RenderZTItem.
                    SetupListViewBinding(FindViewById<ListView>(Resource.Id.lvZeitTabelle), Logic.CurrentVERORD.PlanDescriptor.ZeitTabelle,
                       RenderZTItem, Logic.CurrentVERORD);

                    // The custom table is bound in its grouped form: one row per date, each drawn
                    // by RenderCustomHeaderItem with a nested list of its entries.
                    SetupListViewBinding(FindViewById<ListView>(Resource.Id.lvCustomTabelle), Logic.CurrentVERORD.PlanDescriptor.CustomTabelleGrouped,
                      RenderCustomHeaderItem, Logic.CurrentVERORD);
                }
            }
        }

        /// <summary>
        /// Sets captions and per-control settings through UICustMgr. Labels pass a text key and a
        /// default caption. Most inputs pass null for both and only name the dialog and control.
        /// The number fields also get a numeric value browser.
        /// </summary>
        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            // The allergy button call is the only one here that passes three extra trailing
            // arguments.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.AllergieBtn), "VerordnungView_MedikationAllergie", "Drug allergies", "VerordnungForm", "btnAllergie", null, false, true);

            // The three main tab headers take their captions from text keys, with English
            // defaults.
            UICustMgr.CustomizeElement(this, _TabGeneralButton, "VerordnungEditView_Allgemeine", "General");
            UICustMgr.CustomizeElement(this, _TabPlanningButton, "VerordnungEditView_Planning", "Planning");
            UICustMgr.CustomizeElement(this, _TabOptionsButton, "VerordnungEditView_Optionen", "Options");

            // The prescription date and time boxes share the control name "dtDatum", matching
            // their shared stored value.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblVerordnungDatum), "VerordnungEditView_Datum", "Date:", "VerordnungDialog", "lblDatum");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtVerordnungDatum), null, null, "VerordnungDialog", "dtDatum");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtVerordnungZeit), null, null, "VerordnungDialog", "dtDatum");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblKontrolliertAm), "VerordnungEditView_VisiertDatum", "Visiert am:", "VerordnungDialog", "cdotGrid3", "viesiert_am");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblAnordnung), "VerordnungEditView_Verordnung", "Verordnung:", "VerordnungDialog", "lblAnordnung");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtAnordnung), null, null, "VerordnungDialog", "cbAnordnung");
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.txtAnordnungButton), null, null, "VerordnungDialog", "cbAnordnung");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblAnordnungKomment), "VerordnungEditView_VerordnungKomment", "Verordnung comment:", "VerordnungDialog", "lblAnordnungKomm");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtAnordnungKomment), null, null, "VerordnungDialog", "tbAnordnungKomm");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblVonDatum), "VerordnungEditView_Von", "From:", "VerordnungDialog", "lblMedVon");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtVonDatum), null, null, "VerordnungDialog", "dtMedVon");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtVonZeit), null, null, "VerordnungDialog", "dtMedVon");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBis), "VerordnungEditView_Bis", "to:", "VerordnungDialog", "lblMedBis");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtBisDatum), null, null, "VerordnungDialog", "dtDatum");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtBisZeit), null, null, "VerordnungDialog", "dtDatum");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblAufDauer), "VerordnungEditView_AufDauer", "Long term:", "VerordnungDialog", "chkMedAufDauer");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.swAufDauer), null, null, "VerordnungDialog", "chkMedAufDauer");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblDauer), "VerordnungEditView_Dauer", "Duration:", "VerordnungDialog", "lblDauer");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtDauer), null, null, "VerordnungDialog", "numDauer");
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.btnDauer), null, null, "VerordnungDialog", "numDauer");
            // The duration box gets a numeric value browser. It is given the numeric arguments
            // shown and the same text key and caption as its label.
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.txtDauer), 0, 300, 1, 0, "VerordnungEditView_Dauer", "Duration:", "VerordnungDialog", "lblDauer");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblDauerInfo), "VerordnungEditView_AufDauerInfo", "Information:", "VerordnungDialog", "lblInformation");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtDauerInfo), null, null, "VerordnungDialog", "tbInformation");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblFachperson), "VerordnungEditView_FachPerson", "Ordered by:", "VerordnungDialog", "lblFachperson");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtFachperson), null, null, "VerordnungDialog", "cbFachperson");
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.btnBrowseFachPerson), null, null, "VerordnungDialog", "cbFachperson");
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.btnClearFachPerson), null, null, "VerordnungDialog", "cbFachperson");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblFachpersonKomment), "VerordnungEditView_FachPersonKomment", "Order comment:", "VerordnungDialog", "lblFachpersonKomm");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtFachpersonKomment), null, null, "VerordnungDialog", "tbFachpersonKomm");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblErlaeuterung), "VerordnungEditView_Erlauterung", "Explanation:", "VerordnungDialog", "lblErläuterung");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtErlaeuterung), null, null, "VerordnungDialog", "txtErläuterung");

            // Sub-tab headers use their own text keys. The custom header uses the control name
            // "tabTaglich".
            UICustMgr.CustomizeElement(this, _SubTabOnDemandButton, "VerordnungEditView_Bedarf", "On demand", "VerordnungDialog", "tabBedarf");
            UICustMgr.CustomizeElement(this, _SubTabIntervalButton, "VerordnungEditView_Intervall", "Interval", "VerordnungDialog", "tabIntervall");
            UICustMgr.CustomizeElement(this, _SubTabTableButton, "VerordnungEditView_Tabelle", "Table", "VerordnungDialog", "tabTabelle");
            UICustMgr.CustomizeElement(this, _SubTabCustomButton, "VerordnungEditView_Custom", "Custom", "VerordnungDialog", "tabTaglich");

            // The on-demand amount and daily maximum fields each get a numeric value browser
            // configured like their label.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBedarfMenge), "VerordnungEditView_BedarfMenge", "Menge:", "VerordnungDialog", "lblBedarfMenge");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtBedarfMenge), null, null, "VerordnungDialog", "numBedarfMenge");
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.txtBedarfMenge), 0, 100, 1, 2, "VerordnungEditView_BedarfMenge", "Menge:", "VerordnungDialog", "lblBedarfMenge");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBedarfMax), "VerordnungEditView_BedarfTaglMax", "Maximum per day:", "VerordnungDialog", "lblBedarfMax");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtBedarfMax), null, null, "VerordnungDialog", "numBedarfMax");
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.txtBedarfMax), 0, 30, 1, 2, "VerordnungEditView_BedarfTaglMax", "Maximum per day::", "VerordnungDialog", "lblBedarfMax");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBedarfKomm), "VerordnungEditView_BedarfBemerkung", "Remark:", "VerordnungDialog", "lblBedarfKomm");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtBedarfKomm), null, null, "VerordnungDialog", "tbBedarfKomm");

            // Interval fields: a count with a numeric browser, two spinners for unit and period,
            // start and end times, an amount, and an exact-time switch.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblIntervallAlle), "VerordnungEditView_IntervallAlle", "Every:", "VerordnungDialog", "lblIntervall");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtIntervallAlle), null, null, "VerordnungDialog", "numIntervall");
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.txtIntervallAlle), 0, 100, 1, 0, "VerordnungEditView_IntervallAlle", "Every:", "VerordnungDialog", "lblIntervall");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.txtIntervallEinheit), null, null, "VerordnungDialog", "cbIntervallEinh");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblIntervallZeitraum), "VerordnungEditView_IntervallZeitraum", "Period:", "VerordnungDialog", "lblIntervallZeitraum");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.txtIntervallZeitraum), null, null, "VerordnungDialog", "cbIntervallZeitraum");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblIntervallVon), "VerordnungEditView_IntervallVon", "Von:", "VerordnungDialog", "lblIntervallVon");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtIntervallVon), null, null, "VerordnungDialog", "dtIntervallVon");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblIntervallBis), "VerordnungEditView_IntervallBis", "Bis:", "VerordnungDialog", "lblIntervallBis");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtIntervallBis), null, null, "VerordnungDialog", "dtIntervallBis");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblIntervallMenge), "VerordnungEditView_IntervallMenge", "Amount:", "VerordnungDialog", "lblIntervallMenge");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtIntervallMenge), null, null, "VerordnungDialog", "numIntervallMenge");
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.txtIntervallMenge), 0, 100, 1, 2, "VerordnungEditView_IntervallMenge", "Amount:", "VerordnungDialog", "lblIntervallMenge");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblIntervallZeitpunkt), "VerordnungEditView_IntervallZeitPunkt", "Exactly:", "VerordnungDialog", "chkIntervallZeitpt");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.swIntervallZeitpunkt), null, null, "VerordnungDialog", "chkIntervallZeitpt");

            // The seven weekday switches of the table plan, each paired with its label and named
            // after its day.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblTabelleMo), "VerordnungEditView_TableMo", "Mon", "VerordnungDialog", "chkMo");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.swTabelleMo), null, null, "VerordnungDialog", "chkMo");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblTabelleDi), "VerordnungEditView_TableDi", "Tue", "VerordnungDialog", "chkDi");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.swTabelleDi), null, null, "VerordnungDialog", "chkDi");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblTabelleMi), "VerordnungEditView_TableMi", "Wed", "VerordnungDialog", "chkMi");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.swTabelleMi), null, null, "VerordnungDialog", "chkMi");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblTabelleDo), "VerordnungEditView_TableDo", "Thu", "VerordnungDialog", "chkDo");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.swTabelleDo), null, null, "VerordnungDialog", "chkDo");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblTabelleFr), "VerordnungEditView_TableFr", "Fri", "VerordnungDialog", "chkFr");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.swTabelleFr), null, null, "VerordnungDialog", "chkFr");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblTabelleSa), "VerordnungEditView_TableSa", "Sat", "VerordnungDialog", "chkSa");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.swTabelleSa), null, null, "VerordnungDialog", "chkSa");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblTabelleSo), "VerordnungEditView_TableSo", "Sun", "VerordnungDialog", "chkSo");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.swTabelleSo), null, null, "VerordnungDialog", "chkSo");

            // The report-entry section uses the "EintragPflegeberichtUserControl" form name
            // instead of "VerordnungDialog". Its switch, spinner and remark share control names
            // with their labels.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEintragPB), "VerordnungEditView_EintragPB", "Entry in Pflegebericht:", "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.swPflegeBericht), null, null, "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblPBEreignis), "VerordnungEditView_Ereignis", "Event:", "EintragPflegeberichtUserControl", "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbPBEreignis), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblPBBemerkung), "VerordnungEditView_EreignisKomment", "Event comment:", "EintragPflegeberichtUserControl", "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtPBBemerkung), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht");

            // The Reiter type label and spinner are both named "btnSaveReiterType".
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblReiterTyp), "VerordnungEditView_ReiterTyp", "Reitertyp:", "VerordnungDialog", "btnSaveReiterType");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbReiterTyp), null, null, "VerordnungDialog", "btnSaveReiterType");
        }


        /// <summary>
        /// Unsubscribes from the logic after the base has removed its bindings. This balances the
        /// subscription at the end of OnCreateBindings, so repeated bind cycles do not stack
        /// handlers.
        /// </summary>
        protected override void OnRemoveBindings()
        {
            base.OnRemoveBindings();

            if (Logic != null)
            {
                Logic.PropertyChanged -= Logic_PropertyChanged;
            }
        }

        /// <summary>
        /// Binds the controls to paths on the logic: commands to buttons, record fields to inputs,
        /// and SaveCommand.Enabled to the enabled state of almost every input. Date and time boxes
        /// are not typed into. A click opens a picker whose handler writes the record, and a setter
        /// binding shows the stored value. Subscribes to PropertyChanged last.
        /// </summary>
        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();
            // The progress bar is visible while the logic reports a long action in progress.
            SetupViewVisibilityBinding(FindViewById(Resource.Id.progressBar1), Logic, nameof(Logic.LongActionInProgress));
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnCancelMedikationEdit), Logic.GoBackCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnMedikationEditOk), Logic.SaveCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.AllergieBtn), Logic.AllergyCommand);

            // The prescription date and time share one stored value. The date box shows its date
            // part, the time box shows its time part, and each picker writes only its own part
            // through the record.
            var datepicktxt = FindViewById<EditText>(Resource.Id.txtVerordnungDatum);
            datepicktxt.Click += (sender, e) =>
            {
                // Android date pickers count months from zero, so the month is lowered by one: a
                // record in January (1) opens the picker at month 0. The picker starts on the
                // record's current date.
                new DatePickerDialog(Activity, OnDateSet, Logic.CurrentVERORD.VerordnungDate.Year,
                    Logic.CurrentVERORD.VerordnungDate.Month - 1, Logic.CurrentVERORD.VerordnungDate.Day).Show();
            };
            // The setter binding rewrites the text each time the bound value changes, formatting
            // it with the "date" converter parameter.
            SetupSetterBinding<DateTimeOffset, EditText>(datepicktxt, Logic, $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.BO)}.{nameof(Logic.CurrentVERORD.BO.VerordnungDatum)}",
                (datum, et) => { et.Text = _dateTimeCnv.Convert(datum, "date", null); });

            var timepicktxt = FindViewById<EditText>(Resource.Id.txtVerordnungZeit);
            timepicktxt.Click += (sender, e) =>
            {
                // The time picker opens in 24-hour mode at the stored hour and minute.
                new TimePickerDialog(Activity, OnTimeSet, Logic.CurrentVERORD.VerordnungDatum.Hour,
                    Logic.CurrentVERORD.VerordnungDatum.Minute, true).Show();
            };
            SetupSetterBinding<DateTimeOffset, EditText>(timepicktxt, Logic, $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.BO)}.{nameof(Logic.CurrentVERORD.BO.VerordnungDatum)}",
                (datum, et) => { et.Text = _dateTimeCnv.Convert(datum, "time", null); });

            // The start (Von) date and time follow the same pattern as the prescription date.
            datepicktxt = FindViewById<EditText>(Resource.Id.txtVonDatum);
            datepicktxt.Click += (sender, e) =>
            {
                new DatePickerDialog(Activity, OnVonDateSet, Logic.CurrentVERORD.VonDate.Year,
                    Logic.CurrentVERORD.VonDate.Month - 1, Logic.CurrentVERORD.VonDate.Day).Show();
            };
            SetupSetterBinding<DateTimeOffset, EditText>(datepicktxt, Logic, $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.BO)}.{nameof(Logic.CurrentVERORD.BO.Von)}",
                (datum, et) => { et.Text = _dateTimeCnv.Convert(datum, "date", null); });

            timepicktxt = FindViewById<EditText>(Resource.Id.txtVonZeit);
            timepicktxt.Click += (sender, e) =>
            {
                new TimePickerDialog(Activity, OnVonTimeSet, Logic.CurrentVERORD.Von.Hour,
                    Logic.CurrentVERORD.Von.Minute, true).Show();
            };
            SetupSetterBinding<DateTimeOffset, EditText>(timepicktxt, Logic, $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.BO)}.{nameof(Logic.CurrentVERORD.BO.Von)}",
                (datum, et) => { et.Text = _dateTimeCnv.Convert(datum, "time", null); });

            // The end (Bis) is optional. With no end date stored, the picker opens on today's date
            // instead of a stored one.
            datepicktxt = FindViewById<EditText>(Resource.Id.txtBisDatum);
            datepicktxt.Click += (sender, e) =>
            {
                // Built from the current tick count, this is the current local time with an
                // unspecified kind. Only its date part is used below.
                DateTime initdt = new DateTime(DateTime.Now.Ticks);
                if (Logic.CurrentVERORD.BisDate.HasValue)
                {
                    initdt = Logic.CurrentVERORD.BisDate.Value.DateTime;
                }
                new DatePickerDialog(Activity, OnBisDateSet, initdt.Year,
                    initdt.Month - 1, initdt.Day).Show();
            };
            // The binding is nullable, so a missing end value reaches the converter as null.
            SetupSetterBinding<DateTimeOffset?, EditText>(datepicktxt, Logic, $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.BO)}.{nameof(Logic.CurrentVERORD.BO.Bis)}",
                (datum, et) => { et.Text = _dateTimeCnv.Convert(datum, "date", null); });

            timepicktxt = FindViewById<EditText>(Resource.Id.txtBisZeit);
            timepicktxt.Click += (sender, e) =>
            {
                // The end-time picker has the same fallback: with no stored end, it opens at the
                // current hour and minute.
                DateTime initdt = new DateTime(DateTime.Now.Ticks);
                if (Logic.CurrentVERORD.Bis.HasValue)
                {
                    initdt = Logic.CurrentVERORD.Bis.Value.DateTime;
                }
                new TimePickerDialog(Activity, OnBisTimeSet, initdt.Hour,
                    initdt.Minute, true).Show();
            };
            SetupSetterBinding<DateTimeOffset?, EditText>(timepicktxt, Logic, $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.BO)}.{nameof(Logic.CurrentVERORD.BO.Bis)}",
                (datum, et) => { et.Text = _dateTimeCnv.Convert(datum, "time", null); });

            // The prescription name is bound on the record wrapper itself, while its comment lives
            // on the record's business object.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtAnordnung), Logic, $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.VerordnungName)}");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtAnordnungKomment), Logic, $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.BO)}.{nameof(Logic.CurrentVERORD.BO.VerordnungBemerkung)}");
            SetupButtonBinding(FindViewById<Button>(Resource.Id.txtAnordnungButton), Logic.BrowseMedikamentCommand);
            // The visit info box and its label are visible only while AbgVorVisPresent is true.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtVisiertInfo), Logic, $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.VisiertInfo)}");
            SetupViewVisibilityBinding(FindViewById<EditText>(Resource.Id.txtVisiertInfo), Logic, $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.AbgVorVisPresent)}");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblKontrolliertAm), Logic, $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.AbgVorVisPresent)}");
            // Long-term switch. The duration text is bound as a nullable int through _intCnv.
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swAufDauer), Logic, $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.BO)}.{nameof(Logic.CurrentVERORD.BO.AufDauer)}");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtDauer), Logic, $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.BO)}.{nameof(Logic.CurrentVERORD.BO.Dauer)}",
                                           _intCnv, "int?");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtDauerInfo), Logic, $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.BO)}.{nameof(Logic.CurrentVERORD.BO.DauerBemerkung)}");
            // The box is bound to a person id and displays it through the name converter. The
            // browse and clear buttons change the id through commands.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtFachperson), Logic, $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.BO)}.{nameof(Logic.CurrentVERORD.BO.FachPersonID)}",
                _fachPersonNameCnv);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnBrowseFachPerson), Logic.BrowseFachPersonCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnClearFachPerson), Logic.ClearFachPersonCommand);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtFachpersonKomment), Logic, $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.BO)}.{nameof(Logic.CurrentVERORD.BO.FachPersonBemerkung)}");
            // The explanation is stored on the linked Verordnung object rather than on the
            // record's business object.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtErlaeuterung), Logic, $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.Verordnung)}.{nameof(Logic.CurrentVERORD.Verordnung.BO)}.{nameof(Logic.CurrentVERORD.Verordnung.BO.Erlaeuterung)}");
            // Each sub-tab header is enabled from its own feature state on the logic,
            // independently of SaveCommand.
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.SubTabOnDemandButton), Logic, $"{nameof(Logic.BedarfFS)}.{nameof(Logic.BedarfFS.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.SubTabIntervalButton), Logic, $"{nameof(Logic.IntervallFS)}.{nameof(Logic.IntervallFS.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.SubTabTableButton), Logic, $"{nameof(Logic.TabelleFS)}.{nameof(Logic.TabelleFS.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.SubTabCustomButton), Logic, $"{nameof(Logic.CustomFS)}.{nameof(Logic.CustomFS.Enabled)}", false);

            // From here on, each input is enabled only while SaveCommand.Enabled is true. The form
            // becomes read-only whenever saving is not allowed.
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtVerordnungDatum), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtVerordnungZeit), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtVonDatum), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtVonZeit), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtBisDatum), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtBisZeit), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtAnordnung), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtAnordnungKomment), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swAufDauer), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtDauer), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtDauerInfo), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtFachperson), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.btnBrowseFachPerson), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.btnClearFachPerson), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtFachpersonKomment), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);

            // On-demand amount and daily maximum are bound as nullable decimals through
            // _decimalCnv.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtBedarfMenge), Logic,
                $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.PlanDescriptor)}.{nameof(Logic.CurrentVERORD.PlanDescriptor.BedarfMenge)}",
                _decimalCnv, "decimal?");

            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtBedarfMax), Logic,
                $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.PlanDescriptor)}.{nameof(Logic.CurrentVERORD.PlanDescriptor.BedarfMaxMenge)}",
                _decimalCnv, "decimal?");

            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtBedarfKomm), Logic,
                $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.PlanDescriptor)}.{nameof(Logic.CurrentVERORD.PlanDescriptor.BedarfBemerkung)}");

            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtBedarfMenge), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtBedarfMax), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtBedarfKomm), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);

            // The interval count is bound as a nullable int. Unit and shift are picked from the
            // logic's lookup lists and stored as ids.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtIntervallAlle), Logic,
                $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.PlanDescriptor)}.{nameof(Logic.CurrentVERORD.PlanDescriptor.Intervall)}",
                _intCnv, "int?");
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.txtIntervallEinheit), Logic.EinheitList,
                Logic, $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.PlanDescriptor)}.{nameof(Logic.CurrentVERORD.PlanDescriptor.IntervallEinheitID)}");
            SetupSpinnerSchichtBinding(FindViewById<Spinner>(Resource.Id.txtIntervallZeitraum), Logic.SchichtList,
                Logic, $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.PlanDescriptor)}.{nameof(Logic.CurrentVERORD.PlanDescriptor.IntervallSchichtID)}");

            // Interval start time. With no stored value, the picker opens at 12:00.
            datepicktxt = FindViewById<EditText>(Resource.Id.txtIntervallVon);
            datepicktxt.Click += (sender, e) =>
            {
                if (Logic.CurrentVERORD.PlanDescriptor.IntervallVon.HasValue)
                {
                    TimePickerDialog dlg = new TimePickerDialog(Activity, OnIntervallVonTimeSet,
                        Logic.CurrentVERORD.PlanDescriptor.IntervallVon.Value.Hours,
                        Logic.CurrentVERORD.PlanDescriptor.IntervallVon.Value.Minutes, true);
                    dlg.Show();
                }
                else
                {
                    TimePickerDialog dlg = new TimePickerDialog(Activity, OnIntervallVonTimeSet, 12, 0, true);
                    dlg.Show();
                }
            };
            // The value is stored as TimeSpan? and converted with ToDateTime before being
            // formatted as a time.
            SetupSetterBinding<TimeSpan?, EditText>(datepicktxt, Logic, $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.PlanDescriptor)}.{nameof(Logic.CurrentVERORD.PlanDescriptor.IntervallVon)}",
                (datum, et) => { et.Text = _dateTimeCnv.Convert(datum.ToDateTime(), "time", null); });

            // Interval end time follows the same pattern, also defaulting to 12:00.
            datepicktxt = FindViewById<EditText>(Resource.Id.txtIntervallBis);
            datepicktxt.Click += (sender, e) =>
            {
                if (Logic.CurrentVERORD.PlanDescriptor.IntervallBis.HasValue)
                {
                    TimePickerDialog dlg = new TimePickerDialog(Activity, OnIntervallBisTimeSet,
                        Logic.CurrentVERORD.PlanDescriptor.IntervallBis.Value.Hours,
                        Logic.CurrentVERORD.PlanDescriptor.IntervallBis.Value.Minutes, true);
                    dlg.Show();
                }
                else
                {
                    TimePickerDialog dlg = new TimePickerDialog(Activity, OnIntervallBisTimeSet, 12, 0, true);
                    dlg.Show();
                }
            };
            SetupSetterBinding<TimeSpan?, EditText>(datepicktxt, Logic, $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.PlanDescriptor)}.{nameof(Logic.CurrentVERORD.PlanDescriptor.IntervallBis)}",
                (datum, et) => { et.Text = _dateTimeCnv.Convert(datum.ToDateTime(), "time", null); });

            // The interval amount is bound as a nullable decimal. The exact-time switch writes a
            // flag on the plan descriptor.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtIntervallMenge), Logic,
                $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.PlanDescriptor)}.{nameof(Logic.CurrentVERORD.PlanDescriptor.IntervallMenge)}",
                _decimalCnv, "decimal?");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swIntervallZeitpunkt), Logic,
                $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.PlanDescriptor)}.{nameof(Logic.CurrentVERORD.PlanDescriptor.IntervallZeitPunkt)}");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtIntervallAlle), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.txtIntervallEinheit), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.txtIntervallZeitraum), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtIntervallVon), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtIntervallBis), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtIntervallMenge), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swIntervallZeitpunkt), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);

            // Each weekday switch writes its own boolean on the plan descriptor.
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swTabelleMo), Logic,
                $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.PlanDescriptor)}.{nameof(Logic.CurrentVERORD.PlanDescriptor.TabelleMo)}");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swTabelleDi), Logic,
                $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.PlanDescriptor)}.{nameof(Logic.CurrentVERORD.PlanDescriptor.TabelleDi)}");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swTabelleMi), Logic,
                $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.PlanDescriptor)}.{nameof(Logic.CurrentVERORD.PlanDescriptor.TabelleMi)}");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swTabelleDo), Logic,
                $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.PlanDescriptor)}.{nameof(Logic.CurrentVERORD.PlanDescriptor.TabelleDo)}");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swTabelleFr), Logic,
                $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.PlanDescriptor)}.{nameof(Logic.CurrentVERORD.PlanDescriptor.TabelleFr)}");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swTabelleSa), Logic,
                $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.PlanDescriptor)}.{nameof(Logic.CurrentVERORD.PlanDescriptor.TabelleSa)}");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swTabelleSo), Logic,
                $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.PlanDescriptor)}.{nameof(Logic.CurrentVERORD.PlanDescriptor.TabelleSo)}");
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swTabelleMo), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swTabelleDi), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swTabelleMi), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swTabelleDo), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swTabelleFr), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swTabelleSa), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swTabelleSo), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);

            // The today and add-custom-day buttons run logic commands. Their visibility is set in
            // OnTabSwitched and Logic_PropertyChanged, and they are enabled together with
            // SaveCommand.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.TodayBtn), Logic.TodayCommand);
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.TodayBtn), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);

            SetupButtonBinding(FindViewById<Button>(Resource.Id.AddCusomtPlanningBtn), Logic.AddCustomDayCommand);
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.AddCusomtPlanningBtn), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);

            // The report switch binds to PBOn on the logic itself, not on the record.
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swPflegeBericht), Logic, nameof(Logic.PBOn));
            // The event code spinner and the event remark bind to the business object of the
            // record's Pflegebericht.
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbPBEreignis), Logic.EreignisList, Logic,
                $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.Pflegebericht)}.{nameof(Logic.CurrentVERORD.Pflegebericht.BO)}.{nameof(Logic.CurrentVERORD.Pflegebericht.BO.EreignisCode)}");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtPBBemerkung), Logic, $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.Pflegebericht)}.{nameof(Logic.CurrentVERORD.Pflegebericht.BO)}.{nameof(Logic.CurrentVERORD.Pflegebericht.BO.EreignisBemerkung)}");
            // The Reiter type spinner stores the chosen id on the record's business object.
            SetupSpinnerReiterTypBinding(FindViewById<Spinner>(Resource.Id.cbReiterTyp), Logic.ReiterTypList, Logic, $"{nameof(Logic.CurrentVERORD)}.{nameof(Logic.CurrentVERORD.BO)}.{nameof(Logic.CurrentVERORD.BO.ReiterTypID)}");

            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swPflegeBericht), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            // The event spinner needs both PflegeberichtFS.Enabled and SaveCommand.Enabled. One
            // setter binding per source re-evaluates the AND whenever either source changes.
            // Example: saving is enabled but the report feature is disabled, so the spinner stays
            // disabled.
            SetupSetterBinding<bool, Spinner>(FindViewById<Spinner>(Resource.Id.cbPBEreignis), Logic, $"{nameof(Logic.PflegeberichtFS)}.{nameof(Logic.PflegeberichtFS.Enabled)}",
                (pfs, et) => { et.Enabled = pfs && Logic.SaveCommand.Enabled; });
            SetupSetterBinding<bool, Spinner>(FindViewById<Spinner>(Resource.Id.cbPBEreignis), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}",
                (se, et) => { et.Enabled = se && Logic.PflegeberichtFS.Enabled; });
            // The spinner and its label are hidden or shown by PBEreignisFS.Visible.
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.cbPBEreignis), Logic, nameof(Logic.PBEreignisFS) + "." + nameof(Logic.PBEreignisFS.Visible), false);
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblPBEreignis), Logic, nameof(Logic.PBEreignisFS) + "." + nameof(Logic.PBEreignisFS.Visible), false);

            // The remark box uses the same two-binding AND as the event spinner.
            SetupSetterBinding<bool, EditText>(FindViewById<EditText>(Resource.Id.txtPBBemerkung), Logic, $"{nameof(Logic.PflegeberichtFS)}.{nameof(Logic.PflegeberichtFS.Enabled)}",
                (pfs, et) => { et.Enabled = pfs && Logic.SaveCommand.Enabled; });
            SetupSetterBinding<bool, EditText>(FindViewById<EditText>(Resource.Id.txtPBBemerkung), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}",
                (se, et) => { et.Enabled = se && Logic.PflegeberichtFS.Enabled; });

            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbReiterTyp), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);

            // The subscription comes after every binding. A record that is already current at this
            // point raises no event merely because of the subscription.
            Logic.PropertyChanged += Logic_PropertyChanged;
        }

        /// <summary>
        /// Picker callbacks. Date handlers pass the picked date to the record. Time handlers build
        /// a TimeSpan with zero seconds, so a pick of 14:05 is stored as 14:05:00.
        /// </summary>
        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            Logic.CurrentVERORD.VerordnungDate = e.Date;
        }
        private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            Logic.CurrentVERORD.VerordnungTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }
        /// <summary>
        /// The start date and time handlers write the record's Von parts.
        /// </summary>
        private void OnVonDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            Logic.CurrentVERORD.VonDate = e.Date;
        }
        private void OnVonTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            Logic.CurrentVERORD.VonTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }
        /// <summary>
        /// The end handlers write the record's Bis parts; the click handlers above decide the
        /// picker's starting value when none is stored.
        /// </summary>
        private void OnBisDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            Logic.CurrentVERORD.BisDate = e.Date;
        }
        private void OnBisTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            Logic.CurrentVERORD.BisTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }
        /// <summary>
        /// The interval handlers write straight to the plan descriptor instead of the record
        /// wrapper.
        /// </summary>
        private void OnIntervallVonTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            Logic.CurrentVERORD.PlanDescriptor.IntervallVon = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }
        private void OnIntervallBisTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            Logic.CurrentVERORD.PlanDescriptor.IntervallBis = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }

        /// <summary>
        /// Renders one time-table row. Rows may be recycled, so each editable view first has its
        /// old bindings removed and is then bound to the new item. Otherwise a recycled row could
        /// keep writing to the item it showed before.
        /// </summary>
        private View RenderZTItem(PlaningTimeTableItem item, int position, IEnumerable<PlaningTimeTableItem> items, View convertView, ViewGroup parent)
        {
            View view = convertView;
            if (view == null)
            {
                view = Activity.LayoutInflater.Inflate(Resource.Layout.medikationedit_zt_item, null);
            }

            TextView schichtview = view.FindViewById<TextView>(Resource.Id.schichtText);
            // The shift name comes from the converter, with the two-letter UI language code passed
            // as its parameter.
            schichtview.Text = _schichtToStringCnv.Convert(item.SchichtID,null, System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            UICustMgr.CustomizeElement(this, schichtview, null, null, "VerordnungDialog", "cdotGrid1", "bezeichnung");
            

            var vonview = view.FindViewById<TextView>(Resource.Id.vonEdit);
            RemoveBindings(vonview);
            // Browser binding on the item's "Von". A click opens a time picker at the stored time,
            // or at the current time if none is stored. The picked time is handed to editordone,
            // and the display lambda formats it or clears the text when it is null.
            SetupBrowserBinding<TimeSpan?>(vonview, item, "Von", 
                (existingvalue, editordone) => {

                    // The listener callback receives three values; the second is used as the hour
                    // and the third as the minute, with seconds set to zero.
                    TimePickerDialog.ITimeSetListener tl = new NativeTimeSetListener((x, y, z) => { editordone(new TimeSpan(y, z, 0)); });

                    if (existingvalue.HasValue)
                    {
                        TimePickerDialog dlg = new TimePickerDialog(Activity, tl, existingvalue.Value.Hours, existingvalue.Value.Minutes, true);
                        dlg.Show();
                    }
                    else
                    {
                        DateTime ndt = DateTime.Now;
                        TimePickerDialog dlg = new TimePickerDialog(Activity, tl, ndt.Hour, ndt.Minute, true);
                        dlg.Show();
                    }
                },
            (View v, TimeSpan? datum) => {

                if (v is TextView)
                {
                    if (datum.HasValue)
                    {
                        ((TextView)v).Text = _dateTimeCnv.Convert(datum.ToDateTime(), "time", null);
                    } else
                    {
                        ((TextView)v).Text = null;
                    }
                }
            });

            // The row's inputs are editable only while saving is enabled, matching the form
            // fields.
            SetupViewEnabledBinding(vonview, Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            UICustMgr.CustomizeElement(this, vonview, null, null, "VerordnungDialog", "cdotGrid1", "zeit_von");

            var bisview = view.FindViewById<TextView>(Resource.Id.bisEdit);
            RemoveBindings(bisview);
            // The "Bis" cell uses the same picker and display logic as "Von".
            SetupBrowserBinding<TimeSpan?>(bisview, item, "Bis",
               (existingvalue, editordone) => {

                   TimePickerDialog.ITimeSetListener tl = new NativeTimeSetListener((x, y, z) => { editordone(new TimeSpan(y, z, 0)); });


                   if (existingvalue.HasValue)
                   {
                       TimePickerDialog dlg = new TimePickerDialog(Activity, tl, existingvalue.Value.Hours, existingvalue.Value.Minutes, true);
                       dlg.Show();
                   }
                   else
                   {
                       DateTime ndt = DateTime.Now;
                       TimePickerDialog dlg = new TimePickerDialog(Activity, tl, ndt.Hour, ndt.Minute, true);
                       dlg.Show();
                   }
               },
           (View v, TimeSpan? datum) => {

               if (v is TextView)
               {
                   if (datum.HasValue)
                   {
                       ((TextView)v).Text = _dateTimeCnv.Convert(datum.ToDateTime(), "time", null);
                   }
                   else
                   {
                       ((TextView)v).Text = null;
                   }
               }
           });
            SetupViewEnabledBinding(bisview, Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            UICustMgr.CustomizeElement(this, bisview, null, null, "VerordnungDialog", "cdotGrid1", "zeit_bis");

            // The amount is bound as a decimal through _decimalCnv and also gets a numeric value
            // browser.
            var mengeview = view.FindViewById<EditText>(Resource.Id.MengeEdit);
            RemoveBindings(mengeview);
            SetupEditTextBinding(mengeview, item, "Menge", _decimalCnv);
            SetupViewEnabledBinding(mengeview, Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            UICustMgr.CustomizeElement(this, mengeview, null, null, "VerordnungDialog", "cdotGrid1", "menge");
            SetupNumericValueBrowser(mengeview, 0, 20, 1, 2);

            // The exact-time switch binds to the item's "Zeitpunkt".
            var zeitptview = view.FindViewById<Switch>(Resource.Id.uhrZeitButton);
            RemoveBindings(zeitptview);
            SetupSwitchBinding(zeitptview, item, "Zeitpunkt");
            SetupViewEnabledBinding(zeitptview, Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            UICustMgr.CustomizeElement(this, zeitptview, null, null, "VerordnungDialog", "cdotGrid1", "zeitpkt");

            return view;
        }

        /// <summary>
        /// Renders one date group of the custom table: a header with the short date, a nested list
        /// of its entries, and an edit button that carries the group.
        /// </summary>
        private View RenderCustomHeaderItem(Tuple<DateTime, List<PlaningCustomTableItem>> item, int position, IEnumerable<Tuple<DateTime, List<PlaningCustomTableItem>>> items, View convertView, ViewGroup parent)
        {
            View view = convertView;
            if (view == null)
            {
                view = Activity.LayoutInflater.Inflate(Resource.Layout.medikationedit_cg_item, null);
            }

            var tvview = view.FindViewById<TextView>(Resource.Id.cgDateText);
            // ToShortDateString formats the date in the current culture.
            tvview.Text = item.Item1.ToShortDateString();

            var lvview = view.FindViewById<ListView>(Resource.Id.lvCustomEntries);
            RemoveBindings(lvview);
            // The nested list gets a fixed height of 20 dp per entry, converted to pixels.
            // Example: three entries give 60 dp.
            lvview.LayoutParameters.Height = (int)Misc.DpToPx(item.Item2.Count * 20);
            // The nested list is bound to a new ObservableCollection holding the group's entries.
            // The entry objects are shared, so their property changes show up in the nested rows,
            // but the group's own list is not the bound collection.
            SetupListViewBinding(lvview, new ObservableCollection<PlaningCustomTableItem>(item.Item2),
                        RenderCustomItem, Logic, "");

            // The column headings of the group row take their captions from keys under
            // "MedikationDialog".
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.schichtText), "MedikationEditView_CustomZeitraum", "Period", "MedikationDialog", "cdotGrid1", "bezeichnung");
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.vonEdit), "MedikationEditView_CustomVon", "From", "MedikationDialog", "cdotGrid1", "zeit_von");
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.bisEdit), "MedikationEditView_CustomBis", "To", "MedikationDialog", "cdotGrid1", "zeit_bis");
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.MengeEdit), "MedikationEditView_CustomMenge", "Amount", "MedikationDialog", "cdotGrid1", "menge");

            var editButt = view.FindViewById<Button>(Resource.Id.btCustomEdit);
            // The Tag carries the group, so the shared click handler knows which group was
            // clicked.
            editButt.Tag = new TagContent<Tuple<DateTime, List<PlaningCustomTableItem>>>(item);
            // Removing the handler before adding it keeps exactly one handler on a recycled row
            // that passes through here many times.
            editButt.Click -= CustomEdit_Click;
            editButt.Click += CustomEdit_Click;

            return view;
        }

        /// <summary>
        /// Reads the group from the button's Tag and opens the edit dialog for it.
        /// </summary>
        private void CustomEdit_Click(object sender, EventArgs e)
        {
            var btn = sender as View;
            if (btn == null)
            {
                return;
            }

            var itm = (btn.Tag as TagContent<Tuple<DateTime, List<PlaningCustomTableItem>>>).Content;

            CustomEditOpen(itm);
        }

        /// <summary>
        /// Stores the group and copies its entries (shift, start, end, amount), so dialog edits
        /// leave the record untouched until OK. As an async void method, its merge runs once the
        /// dialog closes, after the click handler has already returned.
        /// </summary>
        private async void CustomEditOpen(Tuple<DateTime, List<PlaningCustomTableItem>> itm)
        {
            _editedGroup = itm;

            var items = new List<PlaningCustomTableItem>();
            foreach (var im in itm.Item2)
            {
                items.Add(new PlaningCustomTableItem()
                {
                    SchichtID = im.SchichtID,
                    Von = im.Von,
                    Bis = im.Bis,
                    Menge = im.Menge
                });
            }

            // The dialog works on a CustomEditGroup that pairs the group's date with the copies.
            var tmpgroup = new CustomEditGroup()
            {
                Date = itm.Item1,
                Entries = items
            };

            var d = new PlaningCustomEntryDialog(Activity);
            var r = await d.ShowDialogAsync(tmpgroup);

            // Any result other than Ok discards the copies, and the record is left as it was.
            if (r.Result == DialogResultEnum.Ok)
            {
                // insert into original
                foreach (var i in Logic.CurrentVERORD.PlanDescriptor.CustomTabelle)
                {
                    // The merge walks the whole custom table, not only the edited date, and
                    // matches entries by shift id, using the first copy with that shift. Edited
                    // times therefore apply to every date that has the shift.
                    var im = tmpgroup.Entries.FirstOrDefault(x => x.SchichtID == i.SchichtID);
                    if (im != null)
                    {
                        // The new start keeps the item's own date with the edited time of day. The
                        // end is built on that same date.
                        i.Von = i.Von.Date.Add(im.VonTime);
                        i.Bis = i.Von.Date.Add(im.BisTime);
                        // An end before the start means the slot crosses midnight, so one day is
                        // added. Example: on the 5th, 22:00 to 06:00 gives a start of the 5th
                        // 22:00 and an end of the 6th 06:00.
                        if (i.Von > i.Bis)
                        {
                            i.Bis = i.Bis.Add(new TimeSpan(1, 0, 0, 0));
                        }
                        // The amount is copied only to items dated on the edited group's date;
                        // entries on other dates keep their amounts.
                        if (i.Von.Date == _editedGroup.Item1)
                        {
                            i.Menge = im.Menge;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renders a read-only entry row inside a group's nested list: shift name, start and end as
        /// local times, and amount. The clock image is hidden in these rows.
        /// </summary>
        private View RenderCustomItem(PlaningCustomTableItem item, int position, IEnumerable<PlaningCustomTableItem> items, View convertView, ViewGroup parent)
        {
            View view = convertView;
            if (view == null)
            {
                view = Activity.LayoutInflater.Inflate(Resource.Layout.medikationedit_ct_item, null);
            }

            TextView textview = view.FindViewById<TextView>(Resource.Id.schichtText);
            textview.Text = _schichtToStringCnv.Convert(item.SchichtID, null, System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            UICustMgr.CustomizeElement(this, textview, null, null, "MedikationDialog", "cdotGrid1", "bezeichnung");

            textview = view.FindViewById<TextView>(Resource.Id.vonEdit);
            RemoveBindings(textview);
            // The setter bindings show start and end through LocalDateTime and refresh the text
            // when the item's value changes.
            SetupSetterBinding<DateTimeOffset, TextView>(textview, item, "Von",
                (value, v) => { v.Text = _dateTimeCnv.Convert(value.LocalDateTime, "time", null); });
            UICustMgr.CustomizeElement(this, textview, null, null, "MedikationDialog", "cdotGrid1", "zeit_von");

            textview = view.FindViewById<TextView>(Resource.Id.bisEdit);
            RemoveBindings(textview);
            SetupSetterBinding<DateTimeOffset, TextView>(textview, item, "Bis", 
                (value, v) => { v.Text = _dateTimeCnv.Convert(value.LocalDateTime, "time", null); });
            UICustMgr.CustomizeElement(this, textview, null, null, "MedikationDialog", "cdotGrid1", "zeit_bis");

            textview = view.FindViewById<TextView>(Resource.Id.MengeEdit);
            RemoveBindings(textview);
            // The amount is shown with the decimal's own ToString in the current culture.
            SetupSetterBinding<decimal, TextView>(textview, item, "Menge", 
                (value, v) => { textview.Text = value.ToString(); });
            UICustMgr.CustomizeElement(this, textview, null, null, "MedikationDialog", "cdotGrid1", "menge");

            var img = view.FindViewById<ImageView>(Resource.Id.uhrZeitButton);
            img.Visibility = ViewStates.Gone;
            return view;
        }
    }
}
