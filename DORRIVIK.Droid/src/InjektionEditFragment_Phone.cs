/*
 * Provides the phone edit screen for one injection record held in InjektionEditVL.CurrentINJ: it
 * inflates a layout, registers a two-tab header pair and a three-tab planning group, applies text
 * keys and settings to each control, and binds each input to a path under CurrentINJ. Loading a
 * record raises PropertyChanged, and Logic_PropertyChanged then selects the planning sub-tab for
 * the stored PlaningType and rebinds the time-table list, whose rows RenderZTItem draws. A user
 * click on a sub-tab goes the other way, through OnTabSwitched, and writes the plan type into the
 * record; _planingTabChanging keeps the two paths from feeding each other. Date and time pickers
 * open from click handlers, their callbacks write split date and time properties, and one-way
 * setter bindings turn the model values back into text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.VL;
using Java.Lang;
using DORRIVIK.Shared;
using Exception = System.Exception;
using Object = System.Object;
using mDTOItem = DORRIVIK.Shared.PlaningDescriptor.PlaningTimeTableItem;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// AdjustPan pans the window so the focused input stays visible when the soft keyboard opens,
    /// instead of resizing the layout, and StateUnchanged leaves the keyboard as it was when the
    /// screen appears.
    /// </summary>
    [Activity(Label = "DORRIVIKDroid.App", Icon = "@drawable/applogo_icon", MainLauncher = false, WindowSoftInputMode = SoftInput.StateUnchanged | SoftInput.AdjustPan)]
    [ViewRegistration("INJEKTION_EDIT", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
    public class InjektionEditFragment_Phone : DORRIVIKFragmentBase
    {
        #region BELMEREL region
        /// <summary>
        /// The handler is attached here so that the planning sub-tab follows the plan type of each
        /// record the view logic loads.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            var vl = new InjektionEditVL();
            // Subscribing before the instance is handed back means any CurrentINJ change the logic
            // raises after this point reaches Logic_PropertyChanged, including the first record it
            // loads.
            vl.PropertyChanged += Logic_PropertyChanged;
            return vl;
        }

        protected new InjektionEditVL Logic
        {
            // The cast yields null when base.Logic is null and throws when base.Logic holds some
            // other ViewLogicBase type, so every member below that uses Logic relies on the base
            // holding the instance made by CreateViewLogic.
            get { return (InjektionEditVL)base.Logic; }
        }
        #endregion

        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            // Inflating with a null root returns the layout's own root view unattached, so the
            // base class decides where it is placed; layout parameters declared on that root are
            // not applied here.
            var viewHierarchy = inflater.Inflate(Resource.Layout.Injektion_Edit_Layout, null);
            // The four lookups must find these ids in Injektion_Edit_Layout, because the fields
            // are handed straight to RegisterTabs and, for the buttons, to the customization calls
            // in OnCustomizeControls.
            _TabGeneralButton = viewHierarchy.FindViewById<Button>(Resource.Id.InjektionEditView_General);
            _TabPlanningButton = viewHierarchy.FindViewById<Button>(Resource.Id.InjektionEditView_Planning);
            _vTabGeneral = viewHierarchy.FindViewById<View>(Resource.Id.InjektionEditView_TabGeneral);
            _vTabPlanning = viewHierarchy.FindViewById<View>(Resource.Id.InjektionEditView_TabPlanning);

            // These two tabs are registered without a group id, so they stay separate from the
            // "PlaningType" group registered below.
            RegisterTabs((_TabGeneralButton, _vTabGeneral), (_TabPlanningButton, _vTabPlanning));

            // Content panels of the three planning sub-tabs; each is shown when its header button
            // below is selected within the "PlaningType" group.
            _vSubTabOnDemand = viewHierarchy.FindViewById<View>(Resource.Id.InjektionEditView_SubTabOnDemand);
            _vSubTabInterval = viewHierarchy.FindViewById<View>(Resource.Id.InjektionEditView_SubTabInterval);
            _vSubTabTable = viewHierarchy.FindViewById<View>(Resource.Id.InjektionEditView_SubTabTable);

            // These vp_Tab ids are looked up again in OnCreateBindings for their enabled state, so
            // those lookups return the same buttons that are stored in these fields.
            _SubTabOnDemandButton = viewHierarchy.FindViewById<Button>(Resource.Id.vp_Tab_Demand);
            _SubTabIntervalButton = viewHierarchy.FindViewById<Button>(Resource.Id.vp_Tab_Intervall);
            _SubTabTableButton = viewHierarchy.FindViewById<Button>(Resource.Id.vp_Tab_Table);

            // The group id "PlaningType" must match the literals in OnTabSwitched and
            // Logic_PropertyChanged. If they differ, tab clicks no longer set the plan type and
            // loading a record no longer selects its tab.
            RegisterTabs("PlaningType", (_SubTabOnDemandButton, _vSubTabOnDemand), (_SubTabIntervalButton, _vSubTabInterval), (_SubTabTableButton, _vSubTabTable));

            // The returned root is the hierarchy that the later FindViewById calls in this class
            // are expected to search.
            return viewHierarchy;
        }

        /// <summary>
        /// Header buttons of the General and Planning pair; OnCustomizeControls gives them their
        /// texts.
        /// </summary>
        private Button _TabGeneralButton;
        private Button _TabPlanningButton;

        /// <summary>
        /// Content panels switched by the General and Planning headers.
        /// </summary>
        private View _vTabGeneral;
        private View _vTabPlanning;

        /// <summary>
        /// Each sub-tab button pairs with the content view after it. OnTabSwitched compares the
        /// clicked header with these buttons by reference, and Logic_PropertyChanged hands them to
        /// HandleTabHeaderClick, so both rely on these exact instances.
        /// </summary>
        private Button _SubTabOnDemandButton;
        private View _vSubTabOnDemand;
        private Button _SubTabIntervalButton;
        private View _vSubTabInterval;
        private Button _SubTabTableButton;
        private View _vSubTabTable;

        /// <summary>
        /// A user click on a planning sub-tab sets the plan type of the current record. Clicks on
        /// the General and Planning tabs only switch views.
        /// </summary>
        protected override void OnTabSwitched(string tabsid, Button clickedheader)
        {
            // The base call runs for every group and also while _planingTabChanging is set, so a
            // programmatic selection still gets the base handling; only the plan-type write below
            // is skipped.
            base.OnTabSwitched(tabsid, clickedheader);

            // The flag is set while Logic_PropertyChanged selects the tab to match a loaded
            // record. Skipping the write then keeps that selection from assigning the same plan
            // type back to the record it was just read from.
            if (tabsid == "PlaningType" && ! _planingTabChanging)
            {
                // Reference comparison decides the plan type. A header that matches none of the
                // three buttons writes nothing.
                if (clickedheader == _SubTabOnDemandButton)
                {
                    // A sub-tab can be clicked before any record is loaded. In that case only the
                    // visible tab changes and nothing is written.
                    if (Logic?.CurrentINJ != null)
                        Logic.CurrentINJ.PlanDescriptor.PlaningType = PlaningTypeEnum.Bedarf;
                }
                else if (clickedheader == _SubTabIntervalButton)
                {
                    // Same rule as the on-demand branch: with no CurrentINJ, only the visible
                    // sub-tab changes.
                    if (Logic?.CurrentINJ != null)
                        Logic.CurrentINJ.PlanDescriptor.PlaningType = PlaningTypeEnum.Intervall;
                }
                else if (clickedheader == _SubTabTableButton)
                {
                    // Same rule again, for the table plan type.
                    if (Logic?.CurrentINJ != null)
                        Logic.CurrentINJ.PlanDescriptor.PlaningType = PlaningTypeEnum.Tabelle;
                }
            }
        }

        /// <summary>
        /// This runs only when CurrentINJ is replaced and the new value is not null. It selects the
        /// sub-tab that matches the stored plan type and binds the time table of that record.
        /// </summary>
        private void Logic_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property names and a null CurrentINJ are ignored, so clearing the record
            // leaves both the selected sub-tab and the time-table binding of the previous record
            // in place. Example trace: a record with PlaningType Intervall raises the flag,
            // selects the interval header through HandleTabHeaderClick, lowers the flag, and then
            // rebinds the list to its own ZeitTabelle.
            if (e.PropertyName == "CurrentINJ" && Logic.CurrentINJ != null)
            {
                // Only these three plan types select a tab. Any other value leaves the previous
                // sub-tab selected.
                switch (Logic.CurrentINJ.PlanDescriptor.PlaningType)
                {
                    case PlaningTypeEnum.Bedarf:
                        // The flag has to be raised before HandleTabHeaderClick and cleared after
                        // it. Otherwise OnTabSwitched treats the programmatic selection as a user
                        // click.
                        _planingTabChanging = true;
                        HandleTabHeaderClick("PlaningType", _SubTabOnDemandButton);
                        _planingTabChanging = false;
                        break;
                    // Same raise, select and lower sequence as the Bedarf case, but with the
                    // interval header.
                    case PlaningTypeEnum.Intervall:
                        _planingTabChanging = true;
                        HandleTabHeaderClick("PlaningType", _SubTabIntervalButton);
                        _planingTabChanging = false;
                        break;
                    // Same sequence for the table header.
                    case PlaningTypeEnum.Tabelle:
                        _planingTabChanging = true;
                        HandleTabHeaderClick("PlaningType", _SubTabTableButton);
                        _planingTabChanging = false;
                        break;
                }

                // The list binding is set up for each non-null CurrentINJ. It uses that record's
                // ZeitTabelle and that record as context, and the previous binding is removed first.
                var ttList = FindViewById<ListView>(Resource.Id.InjektionEditView_TT);
                // On the first record _init is still false, so there is nothing to remove and
                // RemoveBindings is skipped.
                if (_init)
                    RemoveBindings(ttList);
                // After it is set, _init stays true for the life of the fragment, so every later
                // record goes through the removal above.
                _init = true;
                // Because the list is bound here and not in OnCreateBindings, the time table stays
                // empty until the first non-null CurrentINJ arrives. RenderZTItem is the row
                // renderer for each ZeitTabelle item.
                SetupListViewBinding(ttList, Logic.CurrentINJ.PlanDescriptor.ZeitTabelle, RenderZTItem, Logic.CurrentINJ);
            }
        }

        /// <summary>
        /// _init records whether the time table list has been bound. _planingTabChanging is true
        /// only while a tab is being selected from code.
        /// </summary>
        private mDTOItem _titem;
        private bool _init;
        private bool _planingTabChanging;

        #region Data Binding
        /// <summary>
        /// Labels, buttons and inputs get their texts and settings by key. The English strings are
        /// the fallback texts passed along with each key.
        /// </summary>
        protected override void OnCustomizeControls()
        {
            // The base customization runs first, and the calls below then apply this screen's
            // keys.
            base.OnCustomizeControls();

            // This control uses the form name "InjektionForm" while the rest of the screen uses
            // "InjektionDialog"; its last three arguments are passed by position.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.Medikation_Allergie), "InjektionView_MedikationAllergie", "Drug allergies", "InjektionForm", "btnAllergie", null, false, true);

            // The two top headers pass only a text key and a fallback text, with no form name or
            // control key.
            UICustMgr.CustomizeElement(this, _TabGeneralButton, "InjektionEditView_Allgemeine", "General");
            UICustMgr.CustomizeElement(this, _TabPlanningButton, "InjektionEditView_Planning", "Planning");

            // Labels follow one pattern: text key, fallback text, form name, then the control key
            // of the matching control. Inputs pass only a control key and a form name through
            // named arguments, so they get no text key.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblInjektionEditView_Datum), "InjektionEditView_Datum", "Date:", "InjektionDialog", "lblDatum");
            // The date and time inputs share the prefix "dtDatum", so both get the same
            // customization. The same pairing is used for dtMedVon and dtMedBis.
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.InjektionEditView_Datum), ctrlKeyPrefix :"dtDatum", devformName: "InjektionDialog");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.InjektionEditView_Zeit), ctrlKeyPrefix : "dtDatum", devformName: "InjektionDialog");

            // This label is addressed through the grid prefix "cdotGrid3" plus dot1, the same
            // style that RenderZTItem uses for the time-table cells.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblVisiertAm), "InjektionEditView_VisiertDatum", "Visiert am:", "InjektionDialog", ctrlKeyPrefix : "cdotGrid3", dot1: "viesiert_am");

            // Like the top headers, these two labels pass only a key and a fallback, with no form
            // name.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblInjektionEditView_Limitation), "InjektionEditView_Limitation", "Limitation:");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblInjektionEditView_Verrechenbar), "InjektionEditView_Verrechenbar", "Billable:");

            // The medication block mixes two form names: the label uses "InjektionDialog", while
            // the name field and browse button below use "MedikamentFilterUserControl".
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMedikament), "InjektionEditView_Medikament", "Drug:", "InjektionDialog", "lblMedikament");
            // The name field and the browse button share the control key "txtFilter", so both get
            // the same settings.
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtMedikamentName), ctrlKeyPrefix :"txtFilter", devformName: "MedikamentFilterUserControl");
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.btnBrowseMedikament), ctrlKeyPrefix : "txtFilter", devformName: "MedikamentFilterUserControl");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblInjektionEditView_MedikamentKomment), "InjektionEditView_MedikamentKomment", "Drug comment:", "InjektionDialog", "lblMedikamentKomm");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtMedikamentKomment), ctrlKeyPrefix : "tbMedikamentKomm", devformName : "InjektionDialog");

            // The form name is positional here and the control key is named, which skips the
            // parameter between them.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMedikamentVon), "InjektionEditView_Von", "From:", "InjektionDialog", ctrlKeyPrefix : "lblMedVon");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.MedikamentVon), ctrlKeyPrefix : "dtMedVon", devformName: "InjektionDialog");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.MedikamentVonZeit), ctrlKeyPrefix : "dtMedVon", devformName: "InjektionDialog");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMedikamentBis), "InjektionEditView_Bis", "to:", "InjektionDialog", ctrlKeyPrefix : "lblMedBis");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.MedikamentBis), ctrlKeyPrefix:"dtMedBis", devformName: "InjektionDialog");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.MedikamentBisZeit), ctrlKeyPrefix: "dtMedBis", devformName: "InjektionDialog");
            // The "now" button for the end time shares the "dtMedBis" key with the end date and
            // time inputs, so all three get the same settings.
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.btnMedBisNow), ctrlKeyPrefix: "dtMedBis",devformName: "InjektionDialog");

            // The label takes the switch's own key "chkMedAufDauer", so the label and the switch
            // are customized as one control.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblInjektionEditView_MedikamentAufDauer), "InjektionEditView_AufDauer", "Long term:", "InjektionDialog", ctrlKeyPrefix : "chkMedAufDauer");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.MedikamentAufDauer), ctrlKeyPrefix : "chkMedAufDauer", devformName: "InjektionDialog");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblInjektionEditView_MedDauer), "InjektionEditView_Dauer", "Duration:", "InjektionDialog", ctrlKeyPrefix : "lblDauer");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.MedikamentDauer), ctrlKeyPrefix : "numDauer", devformName: "InjektionDialog");
            // Duration is edited through a numeric browser with the bounds 0 and 300. Its label
            // "min" is customized just below.
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.MedikamentDauer), 0, 300, 1, 0, "InjektionEditView_Dauer", "Duration:", "InjektionDialog", "lblDauer");
            // "Global_Min" is a shared text key, and the label reuses the "lblDauer" control key
            // of the duration label.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMedAufDauerDauerMin), "Global_Min", "min", "InjektionDialog", "lblDauer");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblInjektionEditView_MedikamentAufDauerInformation), "InjektionEditView_AufDauerInfo", "Information:", "InjektionDialog", ctrlKeyPrefix : "lblInformation");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.MedikamentAufDauerInformation), ctrlKeyPrefix : "tbInformation", devformName: "InjektionDialog");

            // The person field and its browse and clear buttons below share the key "cbFachperson"
            // and are customized together.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblInjektionEditView_MedikamentFachperson), "InjektionEditView_FachPerson", "Ordered by:", "InjektionDialog", ctrlKeyPrefix: "lblFachperson");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtMedikamentFachperson), ctrlKeyPrefix: "cbFachperson", devformName: "InjektionDialog");
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.btnFachPersonBrowse), ctrlKeyPrefix: "cbFachperson", devformName: "InjektionDialog");
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.btnFachPersonClear), ctrlKeyPrefix: "cbFachperson", devformName: "InjektionDialog");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblInjektionEditView_MedFachpersonKomment), "InjektionEditView_FachPersonKomment", "Order comment:", "InjektionDialog", ctrlKeyPrefix: "lblFachpersonKomm");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.FachpersonKomment), ctrlKeyPrefix: "tbFachpersonKomm", devformName: "InjektionDialog");

            // Each spinner is customized through its own "cb" key, and its label through the
            // matching "lbl" key.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblApplikation), "InjektionEditView_Applikation", "Application:", "InjektionDialog", ctrlKeyPrefix: "lblMedikationsart");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.Applikation), ctrlKeyPrefix : "cbMedikationsart", devformName: "InjektionDialog");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblApplikationsart), "InjektionEditView_ApplikationArt", "Form:", "InjektionDialog", ctrlKeyPrefix : "lblArt");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.ApplikationsArt), ctrlKeyPrefix : "cbArt", devformName: "InjektionDialog");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMedikamentErlaeuterung), "InjektionEditView_Erlauterung", "Explanation:", "InjektionDialog", ctrlKeyPrefix : "lblErläuterung");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.ErlMedikament), ctrlKeyPrefix : "txtErläuterung", devformName : "InjektionDialog");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMedikamentPosologie), "InjektionEditView_Posologie", "Posology:", "InjektionDialog", ctrlKeyPrefix : "lblPosologie");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.PosMedikament), ctrlKeyPrefix : "txtPosologie", devformName: "InjektionDialog");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMedikamentIndikationen), "InjektionEditView_Indikation", "Indication:", "InjektionDialog", "lblIndikationen");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.IndMedikament), ctrlKeyPrefix : "txtIndikationen", devformName: "InjektionDialog");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMedikamentKontraIndikationen), "InjektionEditView_Kontraindikation", "Contraind.:", "InjektionDialog", ctrlKeyPrefix : "lblKontraindikationen");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.KontraindMedikament), ctrlKeyPrefix : "txtKontraindikationen", devformName: "InjektionDialog");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBetaubungsMedikament), "InjektionEditView_Betaubungsmittel", "Anesthetic:", "InjektionDialog", ctrlKeyPrefix : "lblBetäubungsmittel");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.BetaubungsMedikament), ctrlKeyPrefix : "txtBetäubungsmittel", devformName : "InjektionDialog");
            // These two views are a label and a text field for the medication group, with ids that
            // differ only by a leading underscore.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.GroupMedikament), "InjektionEditView_Group", "Group:", "InjektionDialog", ctrlKeyPrefix : "lblGroup");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id._GroupMedikament), ctrlKeyPrefix : "txtGroup", devformName: "InjektionDialog");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.PrMedikament), "InjektionEditView_Preis", "Price:", "InjektionDialog", ctrlKeyPrefix : "lblPreis");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.AmPrMedikament), ctrlKeyPrefix : "txtPreis", devformName : "InjektionDialog");

            // The sub-tab headers take their texts here; RegisterTabs in OnCreateRootView has
            // already grouped them.
            UICustMgr.CustomizeElement(this, _SubTabOnDemandButton, "InjektionEditView_Bedarf", "On demand", "InjektionDialog", ctrlKeyPrefix : "tabBedarf");
            UICustMgr.CustomizeElement(this, _SubTabIntervalButton, "InjektionEditView_Intervall", "Interval", "InjektionDialog", ctrlKeyPrefix : "tabIntervall");
            UICustMgr.CustomizeElement(this, _SubTabTableButton, "InjektionEditView_Tabelle", "Table", "InjektionDialog", ctrlKeyPrefix : "tabTabelle");

            // Label and input use separate keys, "lblBedarfMenge" and "numBedarfMenge", unlike the
            // switches, which share one key with their labels.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblInjektionEditView_BedarfMenge), "InjektionEditView_BedarfMenge", "Menge:", "InjektionDialog", ctrlKeyPrefix : "lblBedarfMenge");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.InjektionEditView_BedarfMenge), ctrlKeyPrefix : "numBedarfMenge", devformName: "InjektionDialog");
            // The demand amount and the daily maximum are browsed with bounds 0–100 and 0–30. Both
            // pass 2 where the duration passes 0.
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.InjektionEditView_BedarfMenge), 0, 100, 1, 2, "InjektionEditView_BedarfMenge", "Menge:", "InjektionDialog", "lblBedarfMenge");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblInjektionEditView_BedarfMaxMenge), "InjektionEditView_BedarfTaglMax", "Maximum per day:", "InjektionDialog", ctrlKeyPrefix : "lblBedarfMax");
            // The daily maximum input is customized first, and the numeric browser is attached to
            // the same input next.
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.InjektionEditView_BedarfMaxMenge), ctrlKeyPrefix : "numBedarfMax", devformName: "InjektionDialog");
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.InjektionEditView_BedarfMaxMenge), 0, 30, 1, 2, "InjektionEditView_BedarfTaglMax", "Maximum per day::", "InjektionDialog", "lblBedarfMax");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblInjektionEditView_Komment), "InjektionEditView_BedarfBemerkung", "Remark:", "InjektionDialog", ctrlKeyPrefix : "lblBedarfKomm");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.InjektionEditView_Komment), ctrlKeyPrefix : "tbBedarfKomm", devformName: "InjektionDialog");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblInjektionEditView_IntervallAlle), "InjektionEditView_IntervallAlle", "Every:", "InjektionDialog", ctrlKeyPrefix : "lblIntervall");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.InjektionEditView_Intervall), ctrlKeyPrefix : "numIntervall", devformName: "InjektionDialog");
            // The fifth browser argument is 0 for the fields bound as int? through _intCnv, such
            // as this count and the duration, and 2 for the fields bound as decimal? through
            // _decimalCnv.
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.InjektionEditView_Intervall), 0, 100, 1, 0, "InjektionEditView_IntervallAlle", "Every:", "InjektionDialog", "lblIntervall");
            // The unit spinner beside the count is bound to EinheitList in OnCreateBindings.
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.InjektionEditView_IntervallAlle_Spinner), ctrlKeyPrefix : "cbIntervallEinh", devformName: "InjektionDialog");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblInjektionEditView_IntervallZeitraum), "InjektionEditView_IntervallZeitraum", "Period:", "InjektionDialog", ctrlKeyPrefix : "lblIntervallZeitraum");
            // The period spinner lists shifts; its binding uses SchichtList.
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.InjektionEditView_IntervallZeitraum_Spinner), ctrlKeyPrefix : "cbIntervallZeitraum", devformName: "InjektionDialog");
            // The interval start and end inputs get control keys only; no label is customized for
            // them here.
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.IntervallVon), ctrlKeyPrefix : "dtIntervallVon", devformName: "InjektionDialog");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.IntervallBis), ctrlKeyPrefix : "dtIntervallBis", devformName: "InjektionDialog");
            // The interval amount follows the same label, input and browser sequence as the demand
            // amount.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblInjektionEditView_IntervallMenge), "InjektionEditView_IntervallMenge", "Amount:", "InjektionDialog", ctrlKeyPrefix : "lblIntervallMenge");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.InjektionEditView_IntervallMenge), ctrlKeyPrefix : "numIntervallMenge", devformName: "InjektionDialog");
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.InjektionEditView_IntervallMenge), 0, 100, 1, 2, "InjektionEditView_IntervallMenge", "Amount:", "InjektionDialog", "lblIntervallMenge");
            // Label and switch share "chkIntervallZeitpt", so they are customized as one control.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblInjektionEditView_IntervallZeitPunkt), "InjektionEditView_IntervallZeitPunkt", "Exactly:", "InjektionDialog", ctrlKeyPrefix : "chkIntervallZeitpt");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.InjektionEditView_IntervallZeitPunkt), ctrlKeyPrefix : "chkIntervallZeitpt", devformName: "InjektionDialog");
            

            // Each weekday has a label and a switch that share one key, chkMo through chkSo, in
            // Monday to Sunday order.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblInjektionEditView_TableMo), "InjektionEditView_TableMo", "Mon", "InjektionDialog", ctrlKeyPrefix : "chkMo");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.InjektionEditView_TableMo), ctrlKeyPrefix : "chkMo", devformName: "InjektionDialog");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblInjektionEditView_TableDi), "InjektionEditView_TableDi", "Tue", "InjektionDialog", ctrlKeyPrefix : "chkDi");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.InjektionEditView_TableDi), ctrlKeyPrefix : "chkDi", devformName: "InjektionDialog");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblInjektionEditView_TableMi), "InjektionEditView_TableMi", "Wed", "InjektionDialog", ctrlKeyPrefix : "chkMi");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.InjektionEditView_TableMi), ctrlKeyPrefix : "chkMi", devformName: "InjektionDialog");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblInjektionEditView_TableDo), "InjektionEditView_TableDo", "Thu", "InjektionDialog", ctrlKeyPrefix : "chkDo");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.InjektionEditView_TableDo), ctrlKeyPrefix : "chkDo", devformName: "InjektionDialog");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblInjektionEditView_TableFr), "InjektionEditView_Tablefr", "Fri", "InjektionDialog", ctrlKeyPrefix : "chkFr");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.InjektionEditView_TableFr), ctrlKeyPrefix : "chkFr", devformName: "InjektionDialog");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblInjektionEditView_TableSa), "InjektionEditView_TableSa", "Sat", "InjektionDialog", ctrlKeyPrefix : "chkSa");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.InjektionEditView_TableSa), ctrlKeyPrefix : "chkSa", devformName: "InjektionDialog");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblInjektionEditView_TableSo), "InjektionEditView_TableSo", "Sun", "InjektionDialog", ctrlKeyPrefix : "chkSo");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.InjektionEditView_TableSo), ctrlKeyPrefix : "chkSo", devformName: "InjektionDialog");
        }
        
        /// <summary>
        /// The converters keep no per-view state in the shown use, so one static instance serves
        /// every fragment.
        /// </summary>
        private static readonly DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        /// <summary>
        /// Used for the decimal? amount fields and the row amounts in RenderZTItem.
        /// </summary>
        private static readonly DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
        private static readonly IntToStringConverter _intCnv = new IntToStringConverter();
        private static readonly IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();

        private static readonly FachPersonNameConverter _fachPersonNameCnv = new FachPersonNameConverter();

        /// <summary>
        /// Used only by RenderZTItem to turn each row's SchichtID into shift text.
        /// </summary>
        private static SchichtToStringConverter _schichtToStringCnv = new SchichtToStringConverter();

        /// <summary>
        /// Each picker-backed field is grouped in its own block. The block attaches a click handler
        /// that opens the Android picker, plus a one-way setter binding that formats the model
        /// value into the text.
        /// </summary>
        protected override void OnCreateBindings()
        {
            // Base bindings come first, then the bindings for this screen.
            base.OnCreateBindings();

            // The progress bar is shown or hidden with LongActionInProgress of the logic.
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.InjektionEditView_LongAction), Logic, nameof(Logic.LongActionInProgress));
            // Back, Save and the allergy button are bound to commands, so what they do is decided
            // in InjektionEditVL, not in this fragment.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.InjektionEditView_Back), Logic.GoBackCommand, false);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.InjektionEditView_Save),Logic.SaveCommand,false);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.Medikation_Allergie),Logic.AllergyCommand,false);

            {
                // Each braced block declares its own tb, so its click handler and setter binding
                // capture that field and no other.
                var tb = FindViewById<EditText>(Resource.Id.InjektionEditView_Datum);
                tb.Click += (sender, e) =>
                {
                    // DatePickerDialog counts months from 0, so the month is passed as Month - 1.
                    // For example, March (3) is passed as 2. The dialog reads CurrentINJ without a
                    // null check, so a tap before a record is loaded fails.
                    var dlg = new Android.App.DatePickerDialog(this.Activity, OnDateSet, Logic.CurrentINJ.InjektionDate.Year, Logic.CurrentINJ.InjektionDate.Month - 1, Logic.CurrentINJ.InjektionDate.Day);
                    // Show returns at once. OnDateSet runs later, and only if the user confirms
                    // the dialog.
                    dlg.Show();
                };
                // The text is refreshed from CurrentINJ.BO.InjektionDatum, so date and time both
                // redisplay when either part is set through the pickers.
                SetupSetterBinding<DateTimeOffset, EditText>(tb, Logic, "CurrentINJ.BO.InjektionDatum",
                    (datum, et) => et.Text = _dateTimeCnv.Convert(datum, "date"));
            }

            {
                // The time picker starts from InjektionDatum, while OnTimeSet writes
                // InjektionTime.
                var tb = FindViewById<EditText>(Resource.Id.InjektionEditView_Zeit);
                tb.Click += (sender, e) =>
                {
                    // The last argument true opens the time picker in 24-hour mode. It is used the
                    // same way for every time picker on this screen.
                    var dlg = new Android.App.TimePickerDialog(this.Activity, OnTimeSet, Logic.CurrentINJ.InjektionDatum.Hour, Logic.CurrentINJ.InjektionDatum.Minute, true);
                    dlg.Show();
                };
                // This field passes the format "time" where the date field passes "date", and both
                // format the same bound value.
                SetupSetterBinding<DateTimeOffset, EditText>(tb, Logic, "CurrentINJ.BO.InjektionDatum",
                    (datum, et) => et.Text = _dateTimeCnv.Convert(datum, "time"));
            }

            {
                // The start date opens from VonDate and is written back by OnVonDateSet.
                var tb = FindViewById<EditText>(Resource.Id.MedikamentVon);
                tb.Click += (sender, e) =>
                {
                    var dlg = new Android.App.DatePickerDialog(this.Activity, OnVonDateSet, Logic.CurrentINJ.VonDate.Year, Logic.CurrentINJ.VonDate.Month - 1, Logic.CurrentINJ.VonDate.Day);
                    dlg.Show();
                };
                // Start date and start time follow two different paths, VonDate and Von, so each
                // text is refreshed from its own property.
                SetupSetterBinding<DateTimeOffset, EditText>(tb, Logic, "CurrentINJ.VonDate",
                    (datum, et) => et.Text = _dateTimeCnv.Convert(datum, "date"));
            }

            {
                // The start time opens from Von and is written back through VonTime by
                // OnVonTimeSet.
                var tb = FindViewById<EditText>(Resource.Id.MedikamentVonZeit);
                tb.Click += (sender, e) =>
                {
                    var dlg = new Android.App.TimePickerDialog(this.Activity, OnVonTimeSet, Logic.CurrentINJ.Von.Hour, Logic.CurrentINJ.Von.Minute, true);
                    dlg.Show();
                };
                SetupSetterBinding<DateTimeOffset, EditText>(tb, Logic, "CurrentINJ.Von",
                    (datum, et) => et.Text = _dateTimeCnv.Convert(datum, "time"));
            }

            {
                // The end date is nullable, unlike the start date, so the picker needs the
                // fallback below.
                var tb = FindViewById<EditText>(Resource.Id.MedikamentBis);
                tb.Click += (sender, e) =>
                {
                    // The end date is optional. When none is set, the picker opens on today's date
                    // instead of failing on a null value.
                    var bis = new DateTime(System.DateTime.Now.Ticks);
                    // new DateTime(System.DateTime.Now.Ticks) gives the current local time, and it
                    // is kept only when BisDate has no value.
                    if (Logic.CurrentINJ.BisDate.HasValue)
                        bis = Logic.CurrentINJ.BisDate.Value.DateTime;
                    // The month is passed as Month - 1 here too; for December (12) the dialog gets
                    // 11.
                    var dlg = new Android.App.DatePickerDialog(this.Activity, OnBisDateSet, bis.Year, bis.Month - 1, bis.Day);
                    dlg.Show();
                };
                // The nullable type lets a missing end date reach the converter as null rather
                // than failing the binding.
                SetupSetterBinding<DateTimeOffset?, EditText>(tb, Logic, "CurrentINJ.BisDate",
                    (datum, et) => et.Text = _dateTimeCnv.Convert(datum, "date"));
            }

            {
                // The end time field applies the same nullable fallback, using Bis.
                var tb = FindViewById<EditText>(Resource.Id.MedikamentBisZeit);
                tb.Click += (sender, e) =>
                {
                    // When no end time is set, the picker opens at the current hour and minute.
                    var bis = new DateTime(System.DateTime.Now.Ticks);
                    // The current time from the line above is replaced only when Bis has a value.
                    if (Logic.CurrentINJ.Bis.HasValue)
                        bis = Logic.CurrentINJ.Bis.Value.DateTime;
                    var dlg = new Android.App.TimePickerDialog(this.Activity, OnBisTimeSet, bis.Hour, bis.Minute, true);
                    dlg.Show();
                };
                SetupSetterBinding<DateTimeOffset?, EditText>(tb, Logic, "CurrentINJ.Bis",
                    (datum, et) => et.Text = _dateTimeCnv.Convert(datum, "time"));
            }

            // VisiertInfo is a two-way text binding on the record itself, and the two lines after
            // it control its visibility.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.VisiertInfo), Logic, "CurrentINJ.VisiertInfo");
            // VisiertInfo and its label are shown only while CurrentINJ.AbgVorVisPresent is true.
            SetupViewVisibilityBinding(FindViewById<EditText>(Resource.Id.VisiertInfo), Logic, "CurrentINJ.AbgVorVisPresent");
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblVisiertAm), Logic, "CurrentINJ.AbgVorVisPresent");
            // The two switches are bound to flags on CurrentINJ.BO.
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.Limitation), Logic, "CurrentINJ.BO.Limitation");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.AbbrechenBar), Logic, "CurrentINJ.BO.AbbrechenBar");

            // The medication name is a plain text binding, and the browse button below selects the
            // medication through BrowseMedikamentCommand.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtMedikamentName), Logic, "CurrentINJ.MedikamentName");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtMedikamentKomment), Logic, "CurrentINJ.BO.MedikamentBemerkung");
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnBrowseMedikament), Logic.BrowseMedikamentCommand, false);
            // The long-term switch writes CurrentINJ.BO.AufDauer.
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.MedikamentAufDauer), Logic, "CurrentINJ.BO.AufDauer");
            
            // The duration text goes through _intCnv with the type hint "int?", so an empty field
            // can map to no value instead of 0.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.MedikamentDauer), Logic, "CurrentINJ.BO.Dauer", _intCnv, "int?");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.MedikamentAufDauerInformation), Logic, "CurrentINJ.BO.DauerBemerkung");

            // The field holds FachPersonID, and the converter turns that id into a displayed name.
            // The person is chosen with the browse button and removed with the clear button rather
            // than typed in.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtMedikamentFachperson), Logic, "CurrentINJ.BO.FachPersonID", DORRIVIK.Shared.FachPersonNameConverter.DefaultInstance);
            // Browse and clear run commands of the logic that change FachPersonID, and the
            // converted name then redisplays.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnFachPersonBrowse), Logic.BrowseFachPersonCommand, false);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnFachPersonClear), Logic.ClearFachPersonCommand, false);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.FachpersonKomment), Logic, "CurrentINJ.BO.FachPersonBemerkung");
            // The application spinner binds CurrentINJ.ApplikationID, while the form spinner below
            // binds CurrentINJ.BO.ApplikationArtID.
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.Applikation), Logic.ApplikationList, Logic, "CurrentINJ.ApplikationID", true);
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.ApplikationsArt), Logic.ApplikationArtList, Logic, "CurrentINJ.BO.ApplikationArtID", true);
            // These fields read from CurrentINJ.Medikament, the selected medication, and are not
            // among the inputs bound to SaveCommand.Enabled below.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.ErlMedikament), Logic, "CurrentINJ.Medikament.BO.Erlaeuterung");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.PosMedikament), Logic, "CurrentINJ.Medikament.BO.Posologie");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.IndMedikament), Logic, "CurrentINJ.Medikament.BO.Indikation");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.KontraindMedikament), Logic, "CurrentINJ.Medikament.BO.Kontraindikation");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.BetaubungsMedikament), Logic, "CurrentINJ.Medikament.BO.BetaubungsmittelName");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id._GroupMedikament), Logic, "CurrentINJ.Medikament.GroupName");
            // The price is bound without a converter, unlike the plan amounts.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.AmPrMedikament), Logic, "CurrentINJ.Medikament.Preis");
        
            // Every editable input is enabled only while SaveCommand is enabled. When saving is
            // not possible, the whole form is read-only.
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.InjektionEditView_Datum), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.InjektionEditView_Zeit), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.MedikamentVon), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.MedikamentVonZeit), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.MedikamentBis), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.MedikamentBisZeit), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.Limitation), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.AbbrechenBar), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtMedikamentName), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtMedikamentKomment), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.MedikamentAufDauer), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.MedikamentDauer), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.MedikamentAufDauerInformation), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtMedikamentFachperson), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.btnFachPersonBrowse), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.btnFachPersonClear), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.FachpersonKomment), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.Applikation), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.ApplikationsArt), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            // The sub-tab buttons have their own enable states, BedarfFS, IntervallFS and
            // TabelleFS, so a plan type can be locked separately from saving. The property name
            // Enabled is taken from SaveCommand only to build the path.
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.vp_Tab_Demand), Logic, $"BedarfFS.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.vp_Tab_Intervall), Logic, $"IntervallFS.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.vp_Tab_Table), Logic, $"TabelleFS.{nameof(Logic.SaveCommand.Enabled)}", false);

            // Both demand amounts go through _decimalCnv with the type hint "decimal?", so an
            // empty field can stand for no value.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.InjektionEditView_BedarfMenge), Logic, "CurrentINJ.PlanDescriptor.BedarfMenge", _decimalCnv, "decimal?");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.InjektionEditView_BedarfMaxMenge), Logic, "CurrentINJ.PlanDescriptor.BedarfMaxMenge", _decimalCnv, "decimal?");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.InjektionEditView_Komment), Logic, "CurrentINJ.PlanDescriptor.BedarfBemerkung");
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.InjektionEditView_BedarfMenge), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.InjektionEditView_BedarfMaxMenge), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.InjektionEditView_Komment), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);

            // The interval count is an int? through _intCnv, like the duration.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.InjektionEditView_Intervall), Logic, "CurrentINJ.PlanDescriptor.Intervall", _intCnv, "int?");
            // The unit spinner stores its choice in IntervallEinheitID.
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.InjektionEditView_IntervallAlle_Spinner), Logic.EinheitList,
                Logic, "CurrentINJ.PlanDescriptor.IntervallEinheitID", true);
            // The period spinner lists shifts from SchichtList through a shift-specific binding,
            // not the generic lookup binding.
            SetupSpinnerSchichtBinding(FindViewById<Spinner>(Resource.Id.InjektionEditView_IntervallZeitraum_Spinner), Logic.SchichtList,
                Logic, "CurrentINJ.PlanDescriptor.IntervallSchichtID", true);
            {
                // Interval start and end are times of day on PlanDescriptor, with no date part.
                var tb = FindViewById<EditText>(Resource.Id.IntervallVon);
                tb.Click += (sender, e) =>
                {
                    // An interval start is optional. When it is empty, the picker opens at 12:00.
                    if (Logic.CurrentINJ.PlanDescriptor.IntervallVon.HasValue)
                    {
                        // The TimeSpan is converted only to read Hour and Minute for the dialog.
                        var zeit = Logic.CurrentINJ.PlanDescriptor.IntervallVon.Value.ToDateTime();
                        var dlg = new Android.App.TimePickerDialog(this.Activity, OnIntervallVonTimeSet, zeit.Hour, zeit.Minute, true);
                        dlg.Show();
                    }
                    else
                    {
                        // 12 and 0 open the dialog at 12:00 when no start time is stored.
                        var dlg = new Android.App.TimePickerDialog(this.Activity, OnIntervallVonTimeSet, 12, 0, true);
                        dlg.Show();
                    }
                };
                // IntervallVon is a time of day stored as a TimeSpan. It is turned into a DateTime
                // only so that the shared converter can format it as a time.
                SetupSetterBinding<TimeSpan?, EditText>(tb, Logic, "CurrentINJ.PlanDescriptor.IntervallVon",
                    (datum, et) => et.Text = _dateTimeCnv.Convert(datum.ToDateTime(), "time"));
            }

            {
                // The interval end mirrors the interval start block, but reads and writes
                // IntervallBis.
                var tb = FindViewById<EditText>(Resource.Id.IntervallBis);
                tb.Click += (sender, e) =>
                {
                    // Without a stored end, the else branch opens the picker at 12:00.
                    if (Logic.CurrentINJ.PlanDescriptor.IntervallBis.HasValue)
                    {
                        var zeit = Logic.CurrentINJ.PlanDescriptor.IntervallBis.Value.ToDateTime();
                        var dlg = new Android.App.TimePickerDialog(this.Activity, OnIntervallBisTimeSet, zeit.Hour, zeit.Minute, true);
                        dlg.Show();
                    }
                    else
                    {
                        var dlg = new Android.App.TimePickerDialog(this.Activity, OnIntervallBisTimeSet, 12, 0, true);
                        dlg.Show();
                    }
                };
                // Same display rule as the interval start, with the format "time".
                SetupSetterBinding<TimeSpan?, EditText>(tb, Logic, "CurrentINJ.PlanDescriptor.IntervallBis",
                    (datum, et) => et.Text = _dateTimeCnv.Convert(datum.ToDateTime(), "time"));
            }

            // The interval amount uses the decimal converter, like the demand amounts.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.InjektionEditView_IntervallMenge), Logic, "CurrentINJ.PlanDescriptor.IntervallMenge", _decimalCnv, "decimal?");
            // The switch writes IntervallZeitPunkt on the plan.
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.InjektionEditView_IntervallZeitPunkt), Logic, "CurrentINJ.PlanDescriptor.IntervallZeitPunkt");

            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.InjektionEditView_Intervall), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.InjektionEditView_IntervallAlle_Spinner), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.InjektionEditView_IntervallZeitraum_Spinner), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.IntervallVon), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.IntervallBis), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.InjektionEditView_IntervallMenge), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.InjektionEditView_IntervallZeitPunkt), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);

            // Each weekday switch writes one Tabelle flag on the plan, Mo through So.
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.InjektionEditView_TableMo), Logic, "CurrentINJ.PlanDescriptor.TabelleMo");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.InjektionEditView_TableDi), Logic, "CurrentINJ.PlanDescriptor.TabelleDi");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.InjektionEditView_TableMi), Logic, "CurrentINJ.PlanDescriptor.TabelleMi");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.InjektionEditView_TableDo), Logic, "CurrentINJ.PlanDescriptor.TabelleDo");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.InjektionEditView_TableFr), Logic, "CurrentINJ.PlanDescriptor.TabelleFr");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.InjektionEditView_TableSa), Logic, "CurrentINJ.PlanDescriptor.TabelleSa");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.InjektionEditView_TableSo), Logic, "CurrentINJ.PlanDescriptor.TabelleSo");
            
            // The weekday switches, like the other plan inputs, are enabled only while saving is
            // possible.
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.InjektionEditView_TableMo), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.InjektionEditView_TableDi), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.InjektionEditView_TableMi), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.InjektionEditView_TableDo), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.InjektionEditView_TableFr), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.InjektionEditView_TableSa), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.InjektionEditView_TableSo), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
        }
        #endregion

        #region --- Date/Time Pickers ---
        /// <summary>
        /// The pickers write to the split date and time properties of CurrentINJ. Combining them
        /// into one timestamp is left to those properties.
        /// </summary>
        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // e.Date is built from the dialog's year, zero-based month and day, so a March choice
            // arrives here as month 3; no correction is needed after the Month - 1 used when
            // opening.
            this.Logic.CurrentINJ.InjektionDate = e.Date;
        }

        private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Seconds are always set to 0, because the picker only selects hours and minutes. For
            // example, 14:05 becomes 14:05:00.
            this.Logic.CurrentINJ.InjektionTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }

        /// <summary>
        /// Writes the start date part; the start time is set separately by OnVonTimeSet.
        /// </summary>
        private void OnVonDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            this.Logic.CurrentINJ.VonDate = e.Date;
        }

        private void OnVonTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Example: picking 08:15 stores 08:15:00 as the start time.
            this.Logic.CurrentINJ.VonTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }

        private void OnBisDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // A picked date makes BisDate non-null, and nothing in this class sets it back to
            // null.
            this.Logic.CurrentINJ.BisDate = e.Date;
        }

        private void OnBisTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Writes the end time part; until the user picks one, Bis can stay null.
            this.Logic.CurrentINJ.BisTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }

        private void OnIntervallVonTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Example: picking 07:30 stores 07:30:00 as the interval start.
            this.Logic.CurrentINJ.PlanDescriptor.IntervallVon = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }

        private void OnIntervallBisTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Writes the interval end in the same way, with seconds set to 0.
            this.Logic.CurrentINJ.PlanDescriptor.IntervallBis = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }
        #endregion

        #region View Rendering
        /// <summary>
        /// Rows are recycled by the list, so every binding on a reused view is removed before it is
        /// bound again. Otherwise a reused row would keep updating the item it showed before.
        /// </summary>
        private View RenderZTItem(mDTOItem item, int position, IEnumerable<mDTOItem> items, Android.Views.View convertView, ViewGroup parent)
        {
            // A non-null convertView is a row the list is reusing, and it still carries the
            // bindings of the item it showed before.
            var view = convertView;
            if (view == null)
            {
                // The row is inflated without a parent, so it takes no layout parameters from the
                // list.
                view = this.Activity.LayoutInflater.Inflate(Resource.Layout.Injektion_time_table, null);
            }

            // The shift text is assigned directly, not through a binding, so it is set again on
            // every render of the row.
            var l1 = view.FindViewById<TextView>(Resource.Id.tblItemCycle);
            // The shift name is resolved with the two-letter language code of the current UI
            // culture, for example "de" or "en".
            l1.Text = _schichtToStringCnv.Convert(item.SchichtID, null, System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            // The row cells are addressed as "cdotGrid1" plus a dot1 column name, and each render
            // repeats the customization, whether the row is new or reused.
            UICustMgr.CustomizeElement(this, l1, devformName: "InjektionDialog", ctrlKeyPrefix: "cdotGrid1", dot1:"bezeichnung");

            l1 = view.FindViewById<TextView>(Resource.Id.tblItemTimeFrom);
            // If this removal is skipped, the recycled TextView keeps the binding of its previous
            // item and its picker writes into that item.
            RemoveBindings(l1);
            // The first delegate is the editor: it receives the current item.Von and an editordone
            // callback. The second delegate is the display setter, called with the view and the
            // value.
            SetupBrowserBinding<TimeSpan?>(l1, item, nameof(item.Von),
                (existingvalue, editordone) =>
                {
                    // The picker result is passed to editordone, which writes the chosen time back
                    // into item.Von.
                    EventHandler<TimePickerDialog.TimeSetEventArgs> timeset = (sender, e) =>
                    {
                        // Seconds are set to 0 here as in the screen pickers; for example 06:45 is
                        // written as 06:45:00.
                        editordone.Invoke(new TimeSpan(e.HourOfDay, e.Minute, 0));
                    };

                    // The dialog starts from the stored time when there is one.
                    if (existingvalue.HasValue)
                    {
                        // TimeSpan.Hours and Minutes are components, not totals; for example 1 day
                        // 02:30 opens at 02:30.
                        var dlg = new Android.App.TimePickerDialog(this.Activity, timeset, existingvalue.Value.Hours, existingvalue.Value.Minutes, true);
                        dlg.Show();
                    }
                    else
                    {
                        // A row without a start time opens its picker at the current time of day.
                        var curtime = DateTimeOffset.Now;
                        var dlg = new Android.App.TimePickerDialog(this.Activity, timeset, curtime.Hour, curtime.Minute, true);
                        dlg.Show();
                    }
                },
                (v, datum) =>
                {
                    // A view that is not a TextView is left unchanged.
                    if (v is TextView tv)
                    {
                        if (datum != null)
                        {
                            tv.Text = _dateTimeCnv.Convert(datum.Value.ToDateTime(), "time");
                        }
                        else
                        {
                            // A row with no time shows an empty cell.
                            tv.Text = null;
                        }
                    }
                });
            // The enabled state follows SaveCommand on Logic, not anything on the row item.
            SetupViewEnabledBinding(l1, Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            UICustMgr.CustomizeElement(this, l1, devformName: "InjektionDialog", ctrlKeyPrefix: "cdotGrid1", dot1: "zeit_von");

            // The end cell goes through the same removal, binding, enabling and customization
            // sequence as the start cell.
            l1 = view.FindViewById<TextView>(Resource.Id.tblItemTimeUntil);
            RemoveBindings(l1);
            // This mirrors the start-time cell, but binds item.Bis.
            SetupBrowserBinding<TimeSpan?>(l1, item, nameof(item.Bis),
                (existingvalue, editordone) =>
                {
                    // As in the start cell, the chosen time is passed to editordone with seconds
                    // set to 0.
                    EventHandler<TimePickerDialog.TimeSetEventArgs> timeset = (sender, e) =>
                    {
                        editordone.Invoke(new TimeSpan(e.HourOfDay, e.Minute, 0));
                    };

                    // With no stored end time, the else branch opens the picker at the current
                    // time.
                    if (existingvalue.HasValue)
                    {
                        var dlg = new Android.App.TimePickerDialog(this.Activity, timeset, existingvalue.Value.Hours, existingvalue.Value.Minutes, true);
                        dlg.Show();
                    }
                    else
                    {
                        // DateTimeOffset.Now supplies the local hour and minute for the starting
                        // position.
                        var curtime = DateTimeOffset.Now;
                        var dlg = new Android.App.TimePickerDialog(this.Activity, timeset, curtime.Hour, curtime.Minute, true);
                        dlg.Show();
                    }
                },
                (v, datum) =>
                {
                    // Same display rule as the start cell: a null value clears the text.
                    if (v is TextView tv)
                    {
                        if (datum != null)
                        {
                            tv.Text = _dateTimeCnv.Convert(datum.Value.ToDateTime(), "time");
                        }
                        else
                        {
                            tv.Text = null;
                        }
                    }
                });
            // The end cell is enabled under the same SaveCommand condition as the start cell.
            SetupViewEnabledBinding(l1, Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            UICustMgr.CustomizeElement(this, l1, devformName: "InjektionDialog", ctrlKeyPrefix: "cdotGrid1", dot1: "zeit_bis");

            // The amount field is rebound on each render, like the time cells.
            var e1 = view.FindViewById<EditText>(Resource.Id.tblItemAmount);
            RemoveBindings(e1);
            // The row amount is converted as a decimal. Its browser bounds, 0 to 20, are tighter
            // than those of the plan-level amounts.
            SetupEditTextBinding<object>(e1, item, nameof(item.Menge), _decimalCnv);
            // The amount can be edited only while saving is possible.
            SetupViewEnabledBinding(e1, Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            UICustMgr.CustomizeElement(this, e1, devformName: "InjektionDialog", ctrlKeyPrefix: "cdotGrid1", dot1: "menge");
            // This browser passes a control key and dot1 instead of a text key and fallback,
            // matching the grid cell customization above.
            SetupNumericValueBrowser(e1, 0, 20, 1, 2, ctrlKeyPrefix: "cdotGrid1", dot1: "menge", devformName: "InjektionDialog");

            // The row's switch is also cleared of old bindings before it is bound to the new item.
            var sw = view.FindViewById<Switch>(Resource.Id.tblItemExact);
            RemoveBindings(sw);
            // The Zeitpunkt switch of each row is bound straight to the item, and like the other
            // row inputs it is enabled only while saving is possible.
            SetupSwitchBinding(sw, item, nameof(item.Zeitpunkt));
            SetupViewEnabledBinding(sw, Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            UICustMgr.CustomizeElement(this, sw, devformName: "InjektionDialog", ctrlKeyPrefix: "cdotGrid1", dot1: "zeitpkt");
            // The same view object is returned whether it was inflated or reused, now bound to
            // this item.
            return view;
        }
        #endregion
    }
}
