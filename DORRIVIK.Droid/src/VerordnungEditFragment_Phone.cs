/*
 * Drives a phone screen that edits one VERORD held by a VerordnungEditVL view logic, split into
 * three main tabs and four scheduling sub-tabs. CreateViewLogic builds the logic and hooks its
 * PropertyChanged, so each newly assigned CurrentVERORD selects the sub-tab for its PlaningType
 * and, the first time, binds the time table and custom-plan lists. OnCustomizeControls labels and
 * sets up the controls, and OnCreateBindings ties them to CurrentVERORD paths, with most inputs
 * enabled only while SaveCommand is enabled. Date and time pickers write separate date and time
 * parts back through handler methods. The custom plan is edited on copies in a dialog, then merged
 * into CustomTabelle by SchichtID.
 */
using System;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using System.Linq;
using System.Collections.Generic;
using Zendanix.Belmerel.Shared;
using System.ComponentModel;
using Zendanix.Belmerel.Android;
using AndroidX.Fragment.App;
using System.Globalization;
using Android.Graphics;
using Java.Lang;
using static DORRIVIK.Shared.PlaningDescriptor;
// Names below are written PlaningDescriptor.PlaningDescriptor.X, as if the class stood in a namespace of its own name.
using PlaningDescriptor = DORRIVIK.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using System.Collections.ObjectModel;
using static Android.App.TimePickerDialog;

namespace DORRIVIK.Droid
{
	/// <summary>
	/// When the soft keyboard opens, the window pans instead of resizing, and the keyboard's
	/// visibility is left as it was when the screen appears. ViewRegistration links this class to
	/// the key VERORDNUNG_EDIT for the phone form on Android.
	/// </summary>
	[Activity(Label = "EDKMDroid.App",
            MainLauncher = false,
            Icon = "@drawable/applogo_icon",
            WindowSoftInputMode = global::Android.Views.SoftInput.AdjustPan | global::Android.Views.SoftInput.StateUnchanged)]
    [ViewRegistration("VERORDNUNG_EDIT", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
    public class VerordnungEditFragment_Phone : EDKMFragmentBase
    {
        #region localization and format stuff

        /// <summary>
        /// The converters are static, so one instance of each is shared by every instance of this
        /// fragment and by all the row renderers below.
        /// </summary>
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        private static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
        private static IntToStringConverter _intCnv = new IntToStringConverter();
        private static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();
        private static FachPersonNameConverter _fachPersonNameCnv = new FachPersonNameConverter();
        private static SchichtToStringConverter _schichtToStringCnv = new SchichtToStringConverter();

        #endregion

        #region View Logic

        /// <summary>
        /// Subscribes to the view logic's PropertyChanged so that a newly loaded VERORD resyncs the
        /// planning sub-tab.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            // The handler is attached right after construction and before the logic is returned.
            // Every later CurrentVERORD change raised through PropertyChanged therefore reaches
            // Logic_PropertyChanged, including the first record the logic loads.
            var result = new VerordnungEditVL();
            result.PropertyChanged += Logic_PropertyChanged;
            return result;
        }

        /// <summary>
        /// Narrows the base Logic to VerordnungEditVL. This cast is only valid because
        /// CreateViewLogic always creates that type.
        /// </summary>
        protected new VerordnungEditVL Logic
        {
            // Calls that need the ViewLogicBase type, such as the spinner bindings and the row
            // enabled bindings, reach this same object through base.Logic. Only the static type
            // differs.
            get { return (VerordnungEditVL)base.Logic; }
        }

        #endregion

        #region layout and controls

        /// <summary>
        /// Header buttons of the three main tabs. RegisterTabs pairs each one with the panel in the
        /// same position below.
        /// </summary>
        private Button _TabGeneralButton;
        private Button _TabPlanningButton;
        private Button _TabOptionsButton;

        /// <summary>
        /// Panels shown by the main tabs, in the same order as the buttons above.
        /// </summary>
        private View _vTabGeneral;
        private View _vTabPlanning;
        private View _vTabOptions;

        /// <summary>
        /// Header buttons of the scheduling sub-tabs. OnTabSwitched and Logic_PropertyChanged
        /// compare against these references to tell the four plan types apart, so they must hold
        /// the same instances that were registered.
        /// </summary>
        private Button _SubTabOnDemandButton;
        private Button _SubTabIntervalButton;
        private Button _SubTabTableButton;
        private Button _SubTabCustomButton;

        /// <summary>
        /// Panels of the scheduling sub-tabs, registered with the buttons above under the group id
        /// PlaningType.
        /// </summary>
        private View _vSubTabOnDemand;
        private View _vSubTabInterval;
        private View _vSubTabTable;
        private View _vSubTabCustom;

        /// <summary>
        /// Becomes true when the first non-null CurrentVERORD arrives, and nothing in this class
        /// resets it, so the two list bindings are created at most once per fragment instance.
        /// </summary>
        private bool _init = false;

        /// <summary>
        /// Inflates the layout with no parent and registers two tab groups. The unnamed group holds
        /// the main tabs. The "PlaningType" group holds the scheduling sub-tabs, and OnTabSwitched
        /// recognises that group by its id.
        /// </summary>
        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            // Inflating with a null root means no parent is available to apply the layout root's
            // own layout parameters.
            View rootView = inflater.Inflate(Resource.Layout.VerordnungEditView_Phone, null);

            // The controls are looked up once and kept in fields, because RegisterTabs,
            // OnTabSwitched, Logic_PropertyChanged and OnCustomizeControls all need the same
            // button references.
            this._TabGeneralButton = rootView.FindViewById<Button>(Resource.Id.btnTabAuftragAllgemein);
            this._TabPlanningButton = rootView.FindViewById<Button>(Resource.Id.btnTabAuftragTerminplanung);
            this._TabOptionsButton = rootView.FindViewById<Button>(Resource.Id.btnTabPflegebericht);

            this._vTabGeneral= rootView.FindViewById<View>(Resource.Id.vAuftragAllgemein);
            this._vTabPlanning = rootView.FindViewById<View>(Resource.Id.vAuftragTerminplanung);
            this._vTabOptions = rootView.FindViewById<View>(Resource.Id.vTabOption);

            // Each pair is a header button and the panel it shows. This call passes no group id,
            // unlike the sub-tab call below.
            this.RegisterTabs(
                (this._TabGeneralButton, this._vTabGeneral),
                (this._TabPlanningButton, this._vTabPlanning),
                (this._TabOptionsButton, this._vTabOptions)
                );

            // The Custom sub-tab is wired to the Taeglich ids. The same ids also appear in
            // OnCustomizeControls and in the bindings of the Today and Add Day buttons.
            this._vSubTabOnDemand = rootView.FindViewById<View>(Resource.Id.vAuftragTerminplanungBedarf);
            this._vSubTabInterval = rootView.FindViewById<View>(Resource.Id.vAuftragTerminplanungIntervall);
            this._vSubTabTable = rootView.FindViewById<View>(Resource.Id.vAuftragTerminplanungTabelle);
            this._vSubTabCustom = rootView.FindViewById<View>(Resource.Id.vAuftragTerminplanungTaeglich);

            this._SubTabOnDemandButton = rootView.FindViewById<Button>(Resource.Id.btnTabAuftragTerminplanungBedarf);
            this._SubTabIntervalButton = rootView.FindViewById<Button>(Resource.Id.btnTabAuftragTerminplanungIntervall);
            this._SubTabTableButton = rootView.FindViewById<Button>(Resource.Id.btnTabAuftragTerminplanungTabelle);
            this._SubTabCustomButton = rootView.FindViewById<Button>(Resource.Id.btnTabAuftragTerminplanungTaeglich);

            // The group id must match the literal PlaningType that OnTabSwitched checks and that
            // Logic_PropertyChanged passes to HandleTabHeaderClick. A differently spelled id would
            // make both code paths skip this group.
            this.RegisterTabs("PlaningType",
                    (this._SubTabOnDemandButton, this._vSubTabOnDemand),
                    (this._SubTabIntervalButton, this._vSubTabInterval),
                    (this._SubTabTableButton, this._vSubTabTable),
                    (this._SubTabCustomButton, this._vSubTabCustom)
                    );
            // The returned root holds every control that later FindViewById calls in this class
            // look up.
            return rootView;
        }

        /// <summary>
        /// Set while the sub-tab header is changed from code, so OnTabSwitched does not write
        /// PlaningType back into the plan descriptor during that change.
        /// </summary>
        private bool _planingTabChanging = false;

        /// <summary>
        /// Receives the group id and the header button for a switch in either tab group. Only the
        /// PlaningType group has extra handling here.
        /// </summary>
        protected override void OnTabSwitched(string tabsid, Button clickedheader)
        {
            // The base call runs for every tab group, whether or not the flag is set. Only the
            // code below depends on the flag.
            base.OnTabSwitched(tabsid, clickedheader);
            // When the user clicks a sub-tab, the plan descriptor's PlaningType changes to the
            // type for that tab. When the same switch comes from Logic_PropertyChanged, the flag
            // above blocks this write.
            if (tabsid == "PlaningType" && !_planingTabChanging)
            {
                // The clicked header is matched by reference against the four stored sub-tab
                // buttons. A header in this group that matches none of them changes nothing
                // further.
                if (clickedheader == this._SubTabOnDemandButton)
                {
                    // CurrentVERORD can still be null when a header is clicked. The button
                    // visibility below is still updated in that case.
                    if (this.Logic?.CurrentVERORD != null)
                    {
                        this.Logic.CurrentVERORD.PlanDescriptor.PlaningType = PlaningTypeEnum.Bedarf;
                    }

                    // Each visibility change looks the button up again by id instead of keeping it
                    // in a field. The same two ids are toggled in every branch here and in
                    // Logic_PropertyChanged.
                    this.FindViewById<Button>(Resource.Id.btnTaeglicheAnordnungHeute).Visibility = ViewStates.Gone;
                    this.FindViewById<Button>(Resource.Id.btnTaeglicheAnordnungAddDay).Visibility = ViewStates.Gone;
                }
                else if (clickedheader == this._SubTabIntervalButton)
                {
                    if (this.Logic?.CurrentVERORD != null)
                    {
                        // This is the only place in this class where PlaningType is written. Each
                        // branch stores the enum value for its own tab.
                        this.Logic.CurrentVERORD.PlanDescriptor.PlaningType = PlaningTypeEnum.Intervall;
                    }

                    this.FindViewById<Button>(Resource.Id.btnTaeglicheAnordnungHeute).Visibility = ViewStates.Gone;
                    this.FindViewById<Button>(Resource.Id.btnTaeglicheAnordnungAddDay).Visibility = ViewStates.Gone;

                }
                else if (clickedheader == this._SubTabTableButton)
                {
                    if (this.Logic?.CurrentVERORD != null)
                    {
                        this.Logic.CurrentVERORD.PlanDescriptor.PlaningType = PlaningTypeEnum.Tabelle;
                    }

                    this.FindViewById<Button>(Resource.Id.btnTaeglicheAnordnungHeute).Visibility = ViewStates.Gone;
                    this.FindViewById<Button>(Resource.Id.btnTaeglicheAnordnungAddDay).Visibility = ViewStates.Gone;

                }
                else if (clickedheader == this._SubTabCustomButton)
                {
                    if (this.Logic?.CurrentVERORD != null)
                    {
                        this.Logic.CurrentVERORD.PlanDescriptor.PlaningType = PlaningTypeEnum.Custom;
                    }

                    // The Today and Add Day buttons are shown only for the Custom type. Every
                    // other branch hides them.
                    this.FindViewById<Button>(Resource.Id.btnTaeglicheAnordnungHeute).Visibility = ViewStates.Visible;
                    this.FindViewById<Button>(Resource.Id.btnTaeglicheAnordnungAddDay).Visibility = ViewStates.Visible;
                }

            }
        }
        #endregion

        #region UI --> Logic

        /// <summary>
        /// Reacts only when CurrentVERORD itself is replaced and the new value is not null. Changes
        /// to nested properties do not reach this method.
        /// </summary>
        private void Logic_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The name is compared as an exact string. A PropertyChanged raised with a null or
            // empty name, which by convention means that all properties changed, does not trigger
            // this block.
            if (e.PropertyName == $"{nameof(VerordnungEditVL.CurrentVERORD)}" &&
                Logic.CurrentVERORD != null)
            {
                // planing type
                {
                    // Selects the sub-tab that matches the loaded PlaningType. The flag is raised
                    // around HandleTabHeaderClick so that this selection is not written back as a
                    // user choice. A PlaningType outside these four cases leaves the tabs
                    // unchanged.
                    switch (Logic.CurrentVERORD.PlanDescriptor.PlaningType)
                    {
                        // Each case mirrors the branch for the same type in OnTabSwitched, but it
                        // selects the header from code instead of reacting to a click.
                        case PlaningTypeEnum.Bedarf:
                            this._planingTabChanging = true;
                            this.HandleTabHeaderClick("PlaningType", this._SubTabOnDemandButton);

                            // The visibility is set here too, because while the flag is raised
                            // OnTabSwitched skips its whole PlaningType block, including its own
                            // visibility lines.
                            this.FindViewById<Button>(Resource.Id.btnTaeglicheAnordnungHeute).Visibility = ViewStates.Gone;
                            this.FindViewById<Button>(Resource.Id.btnTaeglicheAnordnungAddDay).Visibility = ViewStates.Gone;

                            // Lowering the flag right after the header switch lets later user
                            // clicks write PlaningType again.
                            this._planingTabChanging = false;
                            break;

                        case PlaningTypeEnum.Intervall:
                            this._planingTabChanging = true;
                            this.HandleTabHeaderClick("PlaningType", this._SubTabIntervalButton);

                            this.FindViewById<Button>(Resource.Id.btnTaeglicheAnordnungHeute).Visibility = ViewStates.Gone;
                            this.FindViewById<Button>(Resource.Id.btnTaeglicheAnordnungAddDay).Visibility = ViewStates.Gone;

                            this._planingTabChanging = false;
                            break;

                        case PlaningTypeEnum.Tabelle:
                            this._planingTabChanging = true;
                            this.HandleTabHeaderClick("PlaningType", this._SubTabTableButton);

                            this.FindViewById<Button>(Resource.Id.btnTaeglicheAnordnungHeute).Visibility = ViewStates.Gone;
                            this.FindViewById<Button>(Resource.Id.btnTaeglicheAnordnungAddDay).Visibility = ViewStates.Gone;

                            this._planingTabChanging = false;
                            break;

                        case PlaningTypeEnum.Custom:
                            this._planingTabChanging = true;
                            this.HandleTabHeaderClick("PlaningType", this._SubTabCustomButton);

                            // As in OnTabSwitched, the Custom case is the only one that shows
                            // Today and Add Day.
                            this.FindViewById<Button>(Resource.Id.btnTaeglicheAnordnungHeute).Visibility = ViewStates.Visible;
                            this.FindViewById<Button>(Resource.Id.btnTaeglicheAnordnungAddDay).Visibility = ViewStates.Visible;

                            this._planingTabChanging = false;
                            break;
                    }
                }


                // The list bindings are created once, from the first non-null CurrentVERORD. The
                // ZeitTabelle and CustomTabelleGrouped collections of a VERORD assigned later are
                // not rebound here.
                if (!this._init)
                {
                    // The flag is set before the bindings are made. If a CurrentVERORD change were
                    // raised while they are being created, the nested call would find _init
                    // already true and would not start a second setup.
                    this._init = true;

                    // RenderZTItem draws each ZeitTabelle row and binds the row's controls
                    // directly to its PlaningTimeTableItem, not to a path under the view logic.
                    this.SetupListViewBinding<PlaningTimeTableItem>(
                        this.FindViewById<ListView>(Resource.Id.lvZeitTabelle),
                        Logic.CurrentVERORD.PlanDescriptor.ZeitTabelle,
                        RenderZTItem,
                        Logic.CurrentVERORD,
                        null);

                    // Each element is one date with its entries. RenderCustomHeaderItem draws the
                    // date and a nested list of those entries.
                    this.SetupListViewBinding<Tuple<DateTime, List<PlaningCustomTableItem>>>(
                        this.FindViewById<ListView>(Resource.Id.lstTaeglicheAnordnung),
                        Logic.CurrentVERORD.PlanDescriptor.CustomTabelleGrouped,
                        RenderCustomHeaderItem,
                        Logic.CurrentVERORD,
                        null);
                }
            }
        }
        #endregion

        #region UI-Controls --> Logic

        protected override void OnCustomizeControls()
        {
   			// The base customization runs first, then each control of this layout. Labels pass a
   			// resource key and a fallback text. Inputs pass null for both and name only a dialog
   			// and an element, often the same pair as the label beside them.
   			base.OnCustomizeControls();
 
			//R.Layout.VerordnungEditView_Phone
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMedikamentAllergien), "VerordnungView_MedikationAllergie", "Drug allergies", "VerordnungForm", "btnAllergie", null, false, true);
			// The three main tab headers name no dialog or element, unlike the controls that
			// follow.
			UICustMgr.CustomizeElement(this, this._TabGeneralButton, "VerordnungEditView_Allgemeine", "General", null, null, null);
			UICustMgr.CustomizeElement(this, this._TabPlanningButton, "VerordnungEditView_Planning", "Planning", null, null, null);
			UICustMgr.CustomizeElement(this, this._TabOptionsButton, "VerordnungEditView_Optionen", "Options", null, null, null);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblSaveDatum), "VerordnungEditView_Datum", "Date:", "VerordnungDialog", "lblDatum", null);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.customEditTextClickable1), null, null, "VerordnungDialog", "dtDatum", null);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.customEditTextClickable2), null, null, "VerordnungDialog", "dtDatum", null);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblVISIERTAM), "VerordnungEditView_VisiertDatum", "Visiert am:", "VerordnungDialog", "cdotGrid3", "viesiert_am");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblOrderValue), "VerordnungEditView_Verordnung", "Verordnung:", "VerordnungDialog", "lblAnordnung", null);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.customEditTextClickable3), null, null, "VerordnungDialog", "cbAnordnung", null);
			// The browse button shares cbAnordnung with the text field it sits beside.
			UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.customEditTextClickable3Btn), null, null, "VerordnungDialog", "cbAnordnung", null);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblOrderRemValue), "VerordnungEditView_VerordnungKomment", "Verordnung comment:", "VerordnungDialog", "lblAnordnungKomm", null);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtOrderRemValue), null, null, "VerordnungDialog", "tbAnordnungKomm", null);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.VERORDNUNGVON_lbl), "VerordnungEditView_Von", "From:", "VerordnungDialog", "lblMedVon", null);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.customEditTextClickable4), null, null, "VerordnungDialog", "dtMedVon", null);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.customEditTextClickable5), null, null, "VerordnungDialog", "dtMedVon", null);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.VERORDNUNGBIS_lbl), "VerordnungEditView_Bis", "to:", "VerordnungDialog", "lblMedBis", null);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.customEditTextClickable6), null, null, "VerordnungDialog", "dtDatum", null);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.customEditTextClickable7), null, null, "VerordnungDialog", "dtDatum", null);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.chkMedAufDauerLbl), "VerordnungEditView_AufDauer", "Long term:", "VerordnungDialog", "chkMedAufDauer", null);
			UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.Switch>(Resource.Id.chkMedAufDauerValue), null, null, "VerordnungDialog", "chkMedAufDauer", null);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblVerordDuration), "VerordnungEditView_Dauer", "Duration:", "VerordnungDialog", "lblDauer", null);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtVerordDuration), null, null, "VerordnungDialog", "numDauer", null);
			// The duration field and its button share numDauer. The value browser set up next uses
			// the label's key and fallback text.
			UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.txtVerordDurationButton), null, null, "VerordnungDialog", "numDauer", null);
			// The range is 0 to 300 in steps of 1 with no decimals. This browser feeds the int?
			// binding on Dauer.
			SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.txtVerordDuration), 0, 300, 1, 0, "VerordnungEditView_Dauer", "Duration:", "VerordnungDialog", "lblDauer");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblVERORDNUNGAUFDAUERINFORMATION), "VerordnungEditView_AufDauerInfo", "Information:", "VerordnungDialog", "lblInformation", null);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtVERORDNUNGAUFDAUERINFORMATIONValue), null, null, "VerordnungDialog", "tbInformation", null);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblOrderedBy), "VerordnungEditView_FachPerson", "Ordered by:", "VerordnungDialog", "lblFachperson", null);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.customEditTextClickable8), null, null, "VerordnungDialog", "cbFachperson", null);
			UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.customEditTextClickable8Btn), null, null, "VerordnungDialog", "cbFachperson", null);
			// The browse and clear buttons of the Fachperson field use the field's element name,
			// cbFachperson.
			UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.customEditTextClearBtn), null, null, "VerordnungDialog", "cbFachperson", null);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblOrderedByComment), "VerordnungEditView_FachPersonKomment", "Order comment:", "VerordnungDialog", "lblFachpersonKomm", null);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtOrderedByComment), null, null, "VerordnungDialog", "tbFachpersonKomm", null);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblNarrative), "VerordnungEditView_Erlauterung", "Explanation:", "VerordnungDialog", "lblErläuterung", null);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtNarrative), null, null, "VerordnungDialog", "txtErläuterung", null);
			// The four sub-tab headers are customized through the fields that OnCreateRootView
			// stored.
			UICustMgr.CustomizeElement(this, this._SubTabOnDemandButton, "VerordnungEditView_Bedarf", "On demand", "VerordnungDialog", "tabBedarf", null);
			UICustMgr.CustomizeElement(this, this._SubTabIntervalButton, "VerordnungEditView_Intervall", "Interval", "VerordnungDialog", "tabIntervall", null);
			UICustMgr.CustomizeElement(this, this._SubTabTableButton, "VerordnungEditView_Tabelle", "Table", "VerordnungDialog", "tabTabelle", null);
			UICustMgr.CustomizeElement(this, this._SubTabCustomButton, "VerordnungEditView_Custom", "Custom", "VerordnungDialog", "tabTaglich", null);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblAmountDemandOnly), "VerordnungEditView_BedarfMenge", "Menge:", "VerordnungDialog", "lblBedarfMenge", null);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtAmountDemandOnly), null, null, "VerordnungDialog", "numBedarfMenge", null);
			// Amounts allow 2 decimals. This matches the decimal? bindings on BedarfMenge and the
			// other amount fields.
			SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.txtAmountDemandOnly), 0, 100, 1, 2, "VerordnungEditView_BedarfMenge", "Menge:", "VerordnungDialog", "lblBedarfMenge");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMaxAmountDemandOnly), "VerordnungEditView_BedarfTaglMax", "Maximum per day:", "VerordnungDialog", "lblBedarfMax", null);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtMaxAmountDemandOnly), null, null, "VerordnungDialog", "numBedarfMax", null);
			// The per-day maximum runs from 0 to 30 in steps of 1, with 2 decimals, matching the
			// decimal? binding on BedarfMaxMenge.
			SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.txtMaxAmountDemandOnly), 0, 30, 1, 2, "VerordnungEditView_BedarfTaglMax", "Maximum per day::", "VerordnungDialog", "lblBedarfMax");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblRemarkDemandOnly), "VerordnungEditView_BedarfBemerkung", "Remark:", "VerordnungDialog", "lblBedarfKomm", null);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtRemarkDemandOnly), null, null, "VerordnungDialog", "tbBedarfKomm", null);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblWithIntervalFromTo), "VerordnungEditView_IntervallAlle", "Every:", "VerordnungDialog", "lblIntervall", null);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtWithIntervalFromTo), null, null, "VerordnungDialog", "numIntervall", null);
			// The interval count runs from 0 to 100 with no decimals, which fits the int? binding
			// on Intervall.
			SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.txtWithIntervalFromTo), 0, 100, 1, 0, "VerordnungEditView_IntervallAlle", "Every:", "VerordnungDialog", "lblIntervall");
			UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.Spinner>(Resource.Id.txtWithIntervalFromToEinh), null, null, "VerordnungDialog", "cbIntervallEinh", null);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblWithIntervalValueAt), "VerordnungEditView_IntervallZeitraum", "Period:", "VerordnungDialog", "lblIntervallZeitraum", null);
			UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.Spinner>(Resource.Id.txtWithIntervalValueAt), null, null, "VerordnungDialog", "cbIntervallZeitraum", null);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.customEditTextClickable9), null, null, "VerordnungDialog", "dtIntervallVon", null);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.customEditTextClickable10), null, null, "VerordnungDialog", "dtIntervallBis", null);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblWithIntervalAmount), "VerordnungEditView_IntervallMenge", "Amount:", "VerordnungDialog", "lblIntervallMenge", null);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtWithIntervalAmount), null, null, "VerordnungDialog", "numIntervallMenge", null);
			// The interval amount runs from 0 to 100 in steps of 1, with 2 decimals, matching the
			// decimal? binding on IntervallMenge.
			SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.txtWithIntervalAmount), 0, 100, 1, 2, "VerordnungEditView_IntervallMenge", "Amount:", "VerordnungDialog", "lblIntervallMenge");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblWithIntervalValueTime), "VerordnungEditView_IntervallZeitPunkt", "Exactly:", "VerordnungDialog", "chkIntervallZeitpt", null);
			UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.Switch>(Resource.Id.chkIntervallForTime), null, null, "VerordnungDialog", "chkIntervallZeitpt", null);
			// Each weekday has a label and a switch that share one element name, from chkMo for
			// Monday through chkSo for Sunday.
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.chkWithTableMondayValue), "VerordnungEditView_TableMo", "Mon", "VerordnungDialog", "chkMo", null);
			UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.Switch>(Resource.Id.chkWithTableMonday), null, null, "VerordnungDialog", "chkMo", null);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.chkWithTableTuesdayValue), "VerordnungEditView_TableDi", "Tue", "VerordnungDialog", "chkDi", null);
			UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.Switch>(Resource.Id.chkWithTableTuesday), null, null, "VerordnungDialog", "chkDi", null);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.chkWithTableWednesdayValue), "VerordnungEditView_TableMi", "Wed", "VerordnungDialog", "chkMi", null);
			UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.Switch>(Resource.Id.chkWithTableWednesday), null, null, "VerordnungDialog", "chkMi", null);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.chkWithTableThursdayValue), "VerordnungEditView_TableDo", "Thu", "VerordnungDialog", "chkDo", null);
			UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.Switch>(Resource.Id.chkWithTableThursday), null, null, "VerordnungDialog", "chkDo", null);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.chkWithTableFridayValue), "VerordnungEditView_TableFr", "Fri", "VerordnungDialog", "chkFr", null);
			UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.Switch>(Resource.Id.chkWithTableFriday), null, null, "VerordnungDialog", "chkFr", null);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.chkWithTableSaturdayValue), "VerordnungEditView_TableSa", "Sat", "VerordnungDialog", "chkSa", null);
			UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.Switch>(Resource.Id.chkWithTableSaturday), null, null, "VerordnungDialog", "chkSa", null);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.chkWithTableSundayValue), "VerordnungEditView_TableSo", "Sun", "VerordnungDialog", "chkSo", null);
			UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.Switch>(Resource.Id.chkWithTableSunday), null, null, "VerordnungDialog", "chkSo", null);
			// The Pflegebericht controls are grouped under their own dialog name,
			// EintragPflegeberichtUserControl. The event label, the event spinner, the comment
			// label and the comment field all use the element tbPflegebericht.
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEintragPflegebericht), "VerordnungEditView_EintragPB", "Entry in Pflegebericht:", "EintragPflegeberichtUserControl", "lblEintragPflegebericht", null);
			UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.Switch>(Resource.Id.swtEintragPflegebericht), null, null, "EintragPflegeberichtUserControl", "lblEintragPflegebericht", null);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEvent), "VerordnungEditView_Ereignis", "Event:", "EintragPflegeberichtUserControl", "tbPflegebericht", null);
			UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.Spinner>(Resource.Id.cmbEventDescription), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht", null);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEventComment), "VerordnungEditView_EreignisKomment", "Event comment:", "EintragPflegeberichtUserControl", "tbPflegebericht", null);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtEventComment), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht", null);
			// The ReiterTyp label and spinner are both customized under btnSaveReiterType.
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblReiterTyp), "VerordnungEditView_ReiterTyp", "Reitertyp:", "VerordnungDialog", "btnSaveReiterType", null);
			UICustMgr.CustomizeElement(this, FindViewById<global::Android.Widget.Spinner>(Resource.Id.cmbReiterTyp), null, null, "VerordnungDialog", "btnSaveReiterType", null);
		}

        protected override void OnCreateBindings()
        {
            // Bindings are created after the base class's own. Each section below sets up its
            // value bindings together with the enabled and visibility bindings for the same
            // controls.
            base.OnCreateBindings();

            // The progress bar's visibility follows LongActionInProgress on the view logic itself,
            // not on CurrentVERORD.
            this.SetupViewVisibilityBinding(
                this.FindViewById<ProgressBar>(Resource.Id.pgBar),
                this.Logic,
                nameof(VerordnungEditVL.LongActionInProgress));

            // Cancel and Save run commands of the view logic. SaveCommand.Enabled is also the
            // source that enables most inputs further down.
            this.SetupButtonBinding(
                this.FindViewById<Button>(Resource.Id.btnCancelEdit),
                Logic.GoBackCommand);

            this.SetupButtonBinding(
                this.FindViewById<Button>(Resource.Id.btnSaveVERORDNUNG),
                Logic.SaveCommand);

            // The allergy control is found as a Button here and bound to AllergyCommand.
            this.SetupButtonBinding(
                this.FindViewById<Button>(Resource.Id.lblMedikamentAllergien),
                Logic.AllergyCommand);

            #region Visum

            {
                // The picker reads CurrentVERORD when the field is clicked, not when the binding
                // is set up, so it opens on the record that is loaded at that moment.
                EditText et = this.FindViewById<EditText>(Resource.Id.customEditTextClickable1);
                et.Click += delegate
                {
                    // Android's DatePickerDialog numbers months from 0, while .NET numbers them
                    // from 1, hence Month - 1. For example, May (5) is passed as 4.
                    DatePickerDialog dlg = new DatePickerDialog(this.Activity, DateDate_OnDateSet,
                        Logic.CurrentVERORD.VerordnungDate.Year,
                        Logic.CurrentVERORD.VerordnungDate.Month - 1,
                        Logic.CurrentVERORD.VerordnungDate.Day);
                    // Show returns at once. DateDate_OnDateSet runs later, and only if the user
                    // confirms a date.
                    dlg.Show();
                };
                // The date field and the time field below both display the same VerordnungDatum
                // value, one as "date" and one as "time". Their pickers write the date part and
                // the time part separately.
                this.SetupSetterBinding<DateTimeOffset, EditText>(et,
                        this.Logic,
                        $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.BO)}.{nameof(VerordnungDefBO.VerordnungDatum)}",
                        (datum, et) =>
                        {
                            et.Text = _dateTimeCnv.Convert(datum, "date", null);
                        },
                        null);
            }

            {
                EditText et = this.FindViewById<EditText>(Resource.Id.customEditTextClickable2);
                et.Click += delegate
                {
                    // The last argument, true, opens the picker in 24-hour mode. It starts at the
                    // hour and minute of VerordnungDatum and writes back through
                    // DateTime_OnTimeSet.
                    TimePickerDialog dlg = new TimePickerDialog(this.Activity, DateTime_OnTimeSet,
                        Logic.CurrentVERORD.VerordnungDatum.Hour,
                        Logic.CurrentVERORD.VerordnungDatum.Minute,
                        true);
                    dlg.Show();
                };
                this.SetupSetterBinding<DateTimeOffset, EditText>(et,
                       this.Logic,
                       $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.BO)}.{nameof(VerordnungDefBO.VerordnungDatum)}",
                       (datum, et) =>
                       {
                           et.Text = _dateTimeCnv.Convert(datum, "time", null);
                       },
                       null);
            }
            #endregion

            #region Verordnung von

            {
                EditText et = this.FindViewById<EditText>(Resource.Id.customEditTextClickable4);
                et.Click += delegate
                {
                    // Von follows the same pattern as the Visum date. The picker starts from
                    // VonDate, and DateVon_OnDateSet writes the chosen day back into VonDate.
                    DatePickerDialog dlg = new DatePickerDialog(this.Activity, DateVon_OnDateSet,
                    Logic.CurrentVERORD.VonDate.Year,
                    Logic.CurrentVERORD.VonDate.Month - 1,
                    Logic.CurrentVERORD.VonDate.Day);
                    dlg.Show();
                };
                this.SetupSetterBinding<DateTimeOffset, EditText>(et,
                        this.Logic,
                        $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.BO)}.{nameof(VerordnungDefBO.Von)}",
                        (datum, et) =>
                        {
                            et.Text = _dateTimeCnv.Convert(datum, "date", null);
                        },
                        null);
            }

            {
                EditText et = this.FindViewById<EditText>(Resource.Id.customEditTextClickable5);
                et.Click += delegate
                {
                    // The time picker for Von starts at Von's hour and minute and writes through
                    // DateTimeVon_OnTimeSet into VonTime.
                    TimePickerDialog dlg = new TimePickerDialog(this.Activity, DateTimeVon_OnTimeSet,
                        Logic.CurrentVERORD.Von.Hour,
                        Logic.CurrentVERORD.Von.Minute,
                        true);
                    dlg.Show();
                };
                this.SetupSetterBinding<DateTimeOffset, EditText>(et,
                       this.Logic,
                       $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.BO)}.{nameof(VerordnungDefBO.Von)}",
                       (datum, et) =>
                       {
                           et.Text = _dateTimeCnv.Convert(datum, "time", null);
                       },
                       null);
            }
            #endregion

            #region Verordnung bis

            {
                EditText et = this.FindViewById<EditText>(Resource.Id.customEditTextClickable6);
                et.Click += delegate
                {
                    // If Bis is not set yet, the picker starts at the current date. Bis stays null
                    // until the user confirms the dialog.
                    DateTime d = new DateTime(DateTime.Now.Ticks);
                    if (Logic.CurrentVERORD.BisDate.HasValue)
                    {
                        // DateTimeOffset.DateTime takes the stored clock date and time as they
                        // are, without converting them to local time.
                        d = Logic.CurrentVERORD.BisDate.Value.DateTime;
                    }
                    DatePickerDialog dlg = new DatePickerDialog(this.Activity, DateDateBis_OnDateSet,
                        d.Year,
                        d.Month - 1,
                        d.Day);
                    dlg.Show();
                };
                // Bis is nullable, so this binding uses DateTimeOffset? rather than DateTimeOffset
                // as in Von.
                this.SetupSetterBinding<DateTimeOffset?, EditText>(et,
                        this.Logic,
                        $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.BO)}.{nameof(VerordnungDefBO.Bis)}",
                        (datum, et) =>
                        {
                            et.Text = _dateTimeCnv.Convert(datum, "date", null);
                        },
                        null);
            }

            {
                EditText et = this.FindViewById<EditText>(Resource.Id.customEditTextClickable7);
                et.Click += delegate
                {
                    // This check reads Bis. With no value, the picker opens at the current hour
                    // and minute.
                    DateTime d = new DateTime(DateTime.Now.Ticks);
                    if (Logic.CurrentVERORD.Bis.HasValue)
                    {
                        d = Logic.CurrentVERORD.Bis.Value.DateTime;
                    }
                    // The chosen time goes to BisTime through DateTimeContinueUntil_OnTimeSet.
                    // Dismissing the dialog raises no time-set callback, so Bis stays as it was.
                    TimePickerDialog dlg = new TimePickerDialog(this.Activity, DateTimeContinueUntil_OnTimeSet,
                        d.Hour,
                        d.Minute,
                        true);
                    dlg.Show();
                };
                this.SetupSetterBinding<DateTimeOffset?, EditText>(et,
                       this.Logic,
                       $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.BO)}.{nameof(VerordnungDefBO.Bis)}",
                       (datum, et) =>
                       {
                           et.Text = _dateTimeCnv.Convert(datum, "time", null);
                       },
                       null);
            }

            #endregion

            #region Hinweis

            {
                EditText et = this.FindViewById<EditText>(Resource.Id.customEditTextClickable3);
                // VerordnungName is a property of VERORD itself, not of its BO, unlike most fields
                // in this section.
                this.SetupEditTextBinding(et,
                      Logic,
                      $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.VerordnungName)}");
            }

            {
                EditText et = this.FindViewById<EditText>(Resource.Id.txtOrderRemValue);
                // VerordnungBemerkung is plain text on the BO and needs no converter.
                this.SetupEditTextBinding(et,
                      Logic,
                      $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.BO)}.{nameof(VerordnungDefBO.VerordnungBemerkung)}");
            }

            {
                Button btn = this.FindViewById<Button>(Resource.Id.customEditTextClickable3Btn);
                // The browse button runs BrowseMedikamentCommand. It has no value binding of its
                // own.
                this.SetupButtonBinding(btn, Logic.BrowseMedikamentCommand);
            }

            {
                // VisiertInfo is shown in an edit field. Its visibility, and the visibility of its
                // label, depend on AbgVorVisPresent.
                EditText et = this.FindViewById<EditText>(Resource.Id.txtVISIERTAMValue);
                this.SetupEditTextBinding(et,
                      Logic,
                      $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.VisiertInfo)}");
            }

            {
                View ctrl = FindViewById<View>(Resource.Id.txtVISIERTAMValue);
                // The label and the value are bound to the same flag, so they appear and disappear
                // together.
                this.SetupViewVisibilityBinding(ctrl,
                    Logic,
                    $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.AbgVorVisPresent)}");
            }

            {
                View ctrl = FindViewById<View>(Resource.Id.lblVISIERTAM);
                this.SetupViewVisibilityBinding(ctrl,
                    Logic,
                    $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.AbgVorVisPresent)}");
            }

            {
                global::Android.Widget.Switch swt = FindViewById<global::Android.Widget.Switch>(Resource.Id.chkMedAufDauerValue);
                // The long-term switch is bound to AufDauer on the BO.
                this.SetupSwitchBinding(swt,
                        Logic,
                        $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.BO)}.{nameof(VerordnungDefBO.AufDauer)}");
            }

            #region Dauer

            {
                // The generic argument object and the type text int? go with _intCnv. The amount
                // fields below use the same form with decimal? and _decimalCnv.
                this.SetupEditTextBinding<object>(
                       this.FindViewById<EditText>(Resource.Id.txtVerordDuration),
                       Logic,
                       $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.BO)}.{nameof(VerordnungDefBO.Dauer)}",
                       _intCnv,
                       "int?");
            }

            {
                // DauerBemerkung is plain text and needs no converter.
                this.SetupEditTextBinding(
                      this.FindViewById<EditText>(Resource.Id.txtVERORDNUNGAUFDAUERINFORMATIONValue),
                      Logic,
                      $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.BO)}.{nameof(VerordnungDefBO.DauerBemerkung)}");
            }
            #endregion

            #region Fachperson
            {
                {
                    // The field holds FachPersonID and shows it through FachPersonNameConverter.
                    // The browse and clear buttons next to it change the value through their
                    // commands.
                    this.SetupEditTextBinding(
                        this.FindViewById<EditText>(Resource.Id.customEditTextClickable8),
                        Logic,
                        $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.BO)}.{nameof(VerordnungDefBO.FachPersonID)}",
                        FachPersonNameConverter.DefaultInstance);
                };
                {
                    this.SetupButtonBinding(
                        this.FindViewById<Button>(Resource.Id.customEditTextClickable8Btn),
                        Logic.BrowseFachPersonCommand);
                };
                {
                    this.SetupButtonBinding(
                        this.FindViewById<Button>(Resource.Id.customEditTextClearBtn),
                        Logic.ClearFachPersonCommand);
                };
                {
                    // FachPersonBemerkung is plain text on the BO.
                    this.SetupEditTextBinding(
                        this.FindViewById<EditText>(Resource.Id.txtOrderedByComment),
                        Logic,
                        $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.BO)}.{nameof(VerordnungDefBO.FachPersonBemerkung)}");
                }

                {
                    // Erlaeuterung is reached through VERORD.Verordnung, a LeiKat record, and that
                    // record's BO. This text therefore belongs to that record, not to
                    // VerordnungDefBO.
                    this.SetupEditTextBinding(
                        this.FindViewById<EditText>(Resource.Id.txtNarrative),
                        Logic,
                        $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.Verordnung)}.{nameof(LeiKatBO.BO)}.{nameof(LeiKatDefBO.Erlaeuterung)}");
                }
            }
            #endregion

            #endregion

            #region Planung

            #region Planung on Demand

            {
                // These four bindings use paths relative to the view logic, without CurrentVERORD,
                // so they rely on the logic exposing BedarfFS, IntervallFS, TabelleFS and CustomFS
                // properties of its own.
                this.SetupViewEnabledBinding(
                    this.FindViewById<Button>(Resource.Id.btnTabAuftragTerminplanungBedarf),
                    Logic,
                    $"{nameof(VerordnungEditVL.BedarfFS)}.{nameof(EDKMFunctionState.Enabled)}",
                    false);

                // Each sub-tab header has its own function state, so the view logic can enable
                // plan types one by one, independently of SaveCommand.
                this.SetupViewEnabledBinding(
                    this.FindViewById<Button>(Resource.Id.btnTabAuftragTerminplanungIntervall),
                    Logic,
                    $"{nameof(VerordnungEditVL.IntervallFS)}.{nameof(EDKMFunctionState.Enabled)}",
                    false);

                this.SetupViewEnabledBinding(
                    this.FindViewById<Button>(Resource.Id.btnTabAuftragTerminplanungTabelle),
                    Logic,
                    $"{nameof(VerordnungEditVL.TabelleFS)}.{nameof(EDKMFunctionState.Enabled)}",
                    false);

                this.SetupViewEnabledBinding(
                    this.FindViewById<Button>(Resource.Id.btnTabAuftragTerminplanungTaeglich),
                    Logic,
                    $"{nameof(VerordnungEditVL.CustomFS)}.{nameof(EDKMFunctionState.Enabled)}",
                    false);

                // From here on, every input is tied to SaveCommand.Enabled. When saving is not
                // allowed, the whole form is read-only.
                this.SetupViewEnabledBinding(
                    this.FindViewById<EditText>(Resource.Id.customEditTextClickable1),
                    Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    false);

                this.SetupViewEnabledBinding(
                    this.FindViewById<EditText>(Resource.Id.customEditTextClickable2),
                    Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    false);

                this.SetupViewEnabledBinding(
                    this.FindViewById<EditText>(Resource.Id.customEditTextClickable4),
                    Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    false);

                this.SetupViewEnabledBinding(
                    this.FindViewById<EditText>(Resource.Id.customEditTextClickable5),
                    Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    false);

                this.SetupViewEnabledBinding(
                    this.FindViewById<EditText>(Resource.Id.customEditTextClickable6),
                    Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    false);

                this.SetupViewEnabledBinding(
                    this.FindViewById<EditText>(Resource.Id.customEditTextClickable7),
                    Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    false);

                this.SetupViewEnabledBinding(
                    this.FindViewById<EditText>(Resource.Id.customEditTextClickable3),
                    Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    false);

                this.SetupViewEnabledBinding(
                    this.FindViewById<EditText>(Resource.Id.txtOrderRemValue),
                    Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    false);

                // The long-term switch, the duration field with its info field, and the Fachperson
                // controls below all follow the same SaveCommand rule as the date fields.
                this.SetupViewEnabledBinding(
                    this.FindViewById<global::Android.Widget.Switch>(Resource.Id.chkMedAufDauerValue),
                    Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    false);

                this.SetupViewEnabledBinding(
                    this.FindViewById<EditText>(Resource.Id.txtVerordDuration),
                    Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    false);

                this.SetupViewEnabledBinding(
                    this.FindViewById<EditText>(Resource.Id.txtVERORDNUNGAUFDAUERINFORMATIONValue),
                    Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    false);

                this.SetupViewEnabledBinding(
                    this.FindViewById<EditText>(Resource.Id.customEditTextClickable8),
                    Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    false);

                this.SetupViewEnabledBinding(
                    this.FindViewById<Button>(Resource.Id.customEditTextClickable8Btn),
                    Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    false);

                this.SetupViewEnabledBinding(
                    this.FindViewById<Button>(Resource.Id.customEditTextClearBtn),
                    Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    false);

                this.SetupViewEnabledBinding(
                    this.FindViewById<EditText>(Resource.Id.txtOrderedByComment),
                    Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    false);

                // BedarfMenge and BedarfMaxMenge are bound as decimal? through the shared
                // _decimalCnv, the same way the interval amount is bound further down.
                this.SetupEditTextBinding<object>(
                    this.FindViewById<EditText>(Resource.Id.txtAmountDemandOnly),
                    Logic,
                    $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.PlanDescriptor)}.{nameof(PlaningDescriptor.PlaningDescriptor.BedarfMenge)}",
                    _decimalCnv,
                    "decimal?");

                this.SetupEditTextBinding<object>(
                    this.FindViewById<EditText>(Resource.Id.txtMaxAmountDemandOnly),
                    Logic,
                    $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.PlanDescriptor)}.{nameof(PlaningDescriptor.PlaningDescriptor.BedarfMaxMenge)}",
                    _decimalCnv,
                    "decimal?");

                // BedarfBemerkung is plain text and needs no converter.
                this.SetupEditTextBinding(
                    this.FindViewById<EditText>(Resource.Id.txtRemarkDemandOnly),
                    Logic,
                    $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.PlanDescriptor)}.{nameof(PlaningDescriptor.PlaningDescriptor.BedarfBemerkung)}");

                // The on-demand inputs also become read-only while SaveCommand is disabled.
                this.SetupViewEnabledBinding(
                    this.FindViewById<EditText>(Resource.Id.txtAmountDemandOnly),
                    Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    false);

                this.SetupViewEnabledBinding(
                    this.FindViewById<EditText>(Resource.Id.txtMaxAmountDemandOnly),
                    Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    false);

                this.SetupViewEnabledBinding(
                    this.FindViewById<EditText>(Resource.Id.txtRemarkDemandOnly),
                    Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    false);
            }
            #endregion

            #region Planung Intervall

            {
                // Intervall is an int? and is bound the same way as Dauer.
                this.SetupEditTextBinding<object>(
                     this.FindViewById<EditText>(Resource.Id.txtWithIntervalFromTo),
                     Logic,
                     $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.PlanDescriptor)}.{nameof(PlaningDescriptor.PlaningDescriptor.Intervall)}",
                     _intCnv,
                     "int?");

                // The spinner gets base.Logic as its source and Logic.EinheitList as its items.
                // Both are the same object, seen through different types. The selection is bound
                // to IntervallEinheitID.
                this.SetupSpinnerLookUpBinding(
                    this.FindViewById<Spinner>(Resource.Id.txtWithIntervalFromToEinh),
                    Logic.EinheitList,
                    base.Logic,
                    $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.PlanDescriptor)}.{nameof(PlaningDescriptor.PlaningDescriptor.IntervallEinheitID)}");

                // The Schicht spinner uses its own binding helper. It takes its items from
                // SchichtList and is bound to IntervallSchichtID.
                this.SetupSpinnerSchichtBinding(
                    this.FindViewById<Spinner>(Resource.Id.txtWithIntervalValueAt),
                    Logic.SchichtList,
                    base.Logic,
                    $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.PlanDescriptor)}.{nameof(PlaningDescriptor.PlaningDescriptor.IntervallSchichtID)}");

                {
                    EditText et = this.FindViewById<EditText>(Resource.Id.customEditTextClickable9);
                    et.Click += delegate
                    {
                        // Without a stored IntervallVon, the picker starts at 12:00. The value is
                        // set only when the user confirms.
                        if (Logic.CurrentVERORD.PlanDescriptor.IntervallVon != null)
                        {
                            // TimeSpan.Hours is the hour component, 0 to 23. A stored value of one
                            // day or more therefore adds no days to the picker's starting hour.
                            TimePickerDialog dlg = new TimePickerDialog(this.Activity, DateIntervalFrom_OnTimeSet,
                                 Logic.CurrentVERORD.PlanDescriptor.IntervallVon.Value.Hours,
                                Logic.CurrentVERORD.PlanDescriptor.IntervallVon.Value.Minutes,
                                true);
                            dlg.Show();
                        }
                        else
                        {
                            // 12 and 0 give the noon default when no IntervallVon is stored.
                            TimePickerDialog dlg = new TimePickerDialog(this.Activity, DateIntervalFrom_OnTimeSet,
                                12,
                                0,
                               true);
                            dlg.Show();
                        }

                    };
                    // The text is refreshed from IntervallVon through this setter.
                    // DateIntervalFrom_OnTimeSet is what writes a new value.
                    this.SetupSetterBinding<TimeSpan?, EditText>(et,
                            this.Logic,
                            $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.PlanDescriptor)}.{nameof(PlaningDescriptor.PlaningDescriptor.IntervallVon)}",
                            (datum, et) =>
                            {
                                // The TimeSpan? is turned into a DateTime only so that the shared
                                // converter can format it as a time.
                                et.Text = _dateTimeCnv.Convert(datum.ToDateTime(), "time", null);
                            },
                            null);
                }

                {
                    // IntervallBis follows the same rules as IntervallVon, including the 12:00
                    // default and the 24-hour picker.
                    EditText et = this.FindViewById<EditText>(Resource.Id.customEditTextClickable10);
                    et.Click += delegate
                    {
                        if (Logic.CurrentVERORD.PlanDescriptor.IntervallBis != null)
                        {
                            TimePickerDialog dlg = new TimePickerDialog(this.Activity, DateIntervalUntil_OnTimeSet,
                                Logic.CurrentVERORD.PlanDescriptor.IntervallBis.Value.Hours,
                                Logic.CurrentVERORD.PlanDescriptor.IntervallBis.Value.Minutes,
                                true);
                            dlg.Show();
                        }
                        else
                        {
                            TimePickerDialog dlg = new TimePickerDialog(this.Activity, DateIntervalUntil_OnTimeSet,
                                12,
                                0,
                                true);
                            dlg.Show();
                        }
                    };
                    this.SetupSetterBinding<TimeSpan?, EditText>(et,
                           this.Logic,
                           $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.PlanDescriptor)}.{nameof(PlaningDescriptor.PlaningDescriptor.IntervallBis)}",
                           (datum, et) =>
                           {
                               et.Text = _dateTimeCnv.Convert(datum.ToDateTime(), "time", null);
                           },
                           null);
                }

                // IntervallMenge is a decimal? and goes through _decimalCnv like the on-demand
                // amounts.
                this.SetupEditTextBinding<object>(
                     this.FindViewById<EditText>(Resource.Id.txtWithIntervalAmount),
                     Logic,
                     $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.PlanDescriptor)}.{nameof(PlaningDescriptor.PlaningDescriptor.IntervallMenge)}",
                     _decimalCnv,
                     "decimal?");

                // IntervallZeitPunkt is bound to the switch labelled "Exactly".
                this.SetupSwitchBinding(
                    this.FindViewById<global::Android.Widget.Switch>(Resource.Id.chkIntervallForTime),
                    Logic,
                    $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.PlanDescriptor)}.{nameof(PlaningDescriptor.PlaningDescriptor.IntervallZeitPunkt)}");

                // Every interval input, including both spinners and both time fields, is read-only
                // while SaveCommand is disabled.
                this.SetupViewEnabledBinding(
                       this.FindViewById<EditText>(Resource.Id.txtWithIntervalFromTo),
                       Logic,
                       $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                       false);

                this.SetupViewEnabledBinding(
                    this.FindViewById<Spinner>(Resource.Id.txtWithIntervalFromToEinh),
                    Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    false);

                this.SetupViewEnabledBinding(
                   this.FindViewById<Spinner>(Resource.Id.txtWithIntervalValueAt),
                   Logic,
                   $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                   false);

                this.SetupViewEnabledBinding(
                    this.FindViewById<EditText>(Resource.Id.customEditTextClickable9),
                    Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    false);

                this.SetupViewEnabledBinding(
                    this.FindViewById<EditText>(Resource.Id.customEditTextClickable10),
                    Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    false);

                this.SetupViewEnabledBinding(
                    this.FindViewById<EditText>(Resource.Id.txtWithIntervalAmount),
                    Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    false);

                this.SetupViewEnabledBinding(
                    this.FindViewById<global::Android.Widget.Switch>(Resource.Id.chkIntervallForTime),
                    Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    false);
            }
            #endregion

            #region Planung Table

            {
                // There is one switch per weekday, from Monday bound to TabelleMo through Sunday
                // bound to TabelleSo.
                this.SetupSwitchBinding(
                    this.FindViewById<global::Android.Widget.Switch>(Resource.Id.chkWithTableMonday),
                    Logic,
                    $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.PlanDescriptor)}.{nameof(PlaningDescriptor.PlaningDescriptor.TabelleMo)}");

                this.SetupSwitchBinding(
                    this.FindViewById<global::Android.Widget.Switch>(Resource.Id.chkWithTableTuesday),
                    Logic,
                    $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.PlanDescriptor)}.{nameof(PlaningDescriptor.PlaningDescriptor.TabelleDi)}");

                this.SetupSwitchBinding(
                    this.FindViewById<global::Android.Widget.Switch>(Resource.Id.chkWithTableWednesday),
                    Logic,
                    $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.PlanDescriptor)}.{nameof(PlaningDescriptor.PlaningDescriptor.TabelleMi)}");

                this.SetupSwitchBinding(
                    this.FindViewById<global::Android.Widget.Switch>(Resource.Id.chkWithTableThursday),
                    Logic,
                    $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.PlanDescriptor)}.{nameof(PlaningDescriptor.PlaningDescriptor.TabelleDo)}");

                this.SetupSwitchBinding(
                    this.FindViewById<global::Android.Widget.Switch>(Resource.Id.chkWithTableFriday),
                    Logic,
                    $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.PlanDescriptor)}.{nameof(PlaningDescriptor.PlaningDescriptor.TabelleFr)}");

                this.SetupSwitchBinding(
                    this.FindViewById<global::Android.Widget.Switch>(Resource.Id.chkWithTableSaturday),
                    Logic,
                    $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.PlanDescriptor)}.{nameof(PlaningDescriptor.PlaningDescriptor.TabelleSa)}");

                this.SetupSwitchBinding(
                    this.FindViewById<global::Android.Widget.Switch>(Resource.Id.chkWithTableSunday),
                    Logic,
                    $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.PlanDescriptor)}.{nameof(PlaningDescriptor.PlaningDescriptor.TabelleSo)}");

                // Each weekday switch is read-only while SaveCommand is disabled.
                this.SetupViewEnabledBinding(
                    this.FindViewById<global::Android.Widget.Switch>(Resource.Id.chkWithTableMonday),
                    Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    false);

                this.SetupViewEnabledBinding(
                    this.FindViewById<global::Android.Widget.Switch>(Resource.Id.chkWithTableTuesday),
                    Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    false);

                this.SetupViewEnabledBinding(
                    this.FindViewById<global::Android.Widget.Switch>(Resource.Id.chkWithTableWednesday),
                    Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    false);

                this.SetupViewEnabledBinding(
                    this.FindViewById<global::Android.Widget.Switch>(Resource.Id.chkWithTableThursday),
                    Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    false);

                this.SetupViewEnabledBinding(
                    this.FindViewById<global::Android.Widget.Switch>(Resource.Id.chkWithTableFriday),
                    Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    false);

                this.SetupViewEnabledBinding(
                    this.FindViewById<global::Android.Widget.Switch>(Resource.Id.chkWithTableSaturday),
                    Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    false);

                this.SetupViewEnabledBinding(
                    this.FindViewById<global::Android.Widget.Switch>(Resource.Id.chkWithTableSunday),
                    Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    false);
            }
            #endregion

            #region Planung Täglich

            {
                // Today and Add Day run commands. Their visibility is set in code by plan type,
                // while their enabled state follows SaveCommand.
                this.SetupButtonBinding(
                    this.FindViewById<global::Android.Widget.Button>(Resource.Id.btnTaeglicheAnordnungHeute),
                    Logic.TodayCommand);

                this.SetupViewEnabledBinding(
                    this.FindViewById<global::Android.Widget.Button>(Resource.Id.btnTaeglicheAnordnungHeute),
                    Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    false);

                this.SetupButtonBinding(
                    this.FindViewById<global::Android.Widget.Button>(Resource.Id.btnTaeglicheAnordnungAddDay),
                    Logic.AddCustomDayCommand);

                this.SetupViewEnabledBinding(
                    this.FindViewById<global::Android.Widget.Button>(Resource.Id.btnTaeglicheAnordnungAddDay),
                    Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    false);
            }
            #endregion

            #region Pflegebericht
            {
                // PBOn is bound directly on the view logic rather than on CurrentVERORD, so the
                // switch keeps its state when CurrentVERORD is replaced.
                this.SetupSwitchBinding(
                     this.FindViewById<global::Android.Widget.Switch>(Resource.Id.swtEintragPflegebericht),
                     Logic,
                     $"{nameof(VerordnungEditVL.PBOn)}");


                // The event spinner binds EreignisCode on the BO of the VERORD's Pflegebericht and
                // takes its items from EreignisList.
                this.SetupSpinnerLookUpBinding(
                    this.FindViewById<Spinner>(Resource.Id.cmbEventDescription),
                    Logic.EreignisList,
                    base.Logic,
                    $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.Pflegebericht)}.{nameof(PflegeberichtBO.BO)}.{nameof(PflegeberichtDefBO.EreignisCode)}");

                // EreignisBemerkung sits on the same Pflegebericht BO as the event code.
                this.SetupEditTextBinding(
                    this.FindViewById<EditText>(Resource.Id.txtEventComment),
                    Logic,
                    $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.Pflegebericht)}.{nameof(PflegeberichtBO.BO)}.{nameof(PflegeberichtDefBO.EreignisBemerkung)}");

                // ReiterTypID is on VerordnungDefBO, not on the Pflegebericht, even though it
                // appears in this section.
                this.SetupSpinnerReiterTypBinding(
                    this.FindViewById<Spinner>(Resource.Id.cmbReiterTyp),
                    Logic.ReiterTypList,
                    base.Logic,
                    $"{nameof(VerordnungEditVL.CurrentVERORD)}.{nameof(VERORD.BO)}.{nameof(VerordnungDefBO.ReiterTypID)}");

                // The Pflegebericht switch depends only on SaveCommand.Enabled, unlike the event
                // controls below.
                this.SetupViewEnabledBinding(
                    this.FindViewById<global::Android.Widget.Switch>(Resource.Id.swtEintragPflegebericht),
                    Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    false);

                // The event spinner is enabled only while both PflegeberichtFS.Enabled and
                // SaveCommand.Enabled are true. There is one binding for each of the two sources,
                // and each one reads the other's current value, so a change to either source
                // updates the spinner.
                this.SetupSetterBinding<bool, Spinner>(
                    this.FindViewById<Spinner>(Resource.Id.cmbEventDescription),
                    this.Logic,
                    $"{nameof(VerordnungEditVL.PflegeberichtFS)}.{nameof(EDKMFunctionState.Enabled)}",
                    (pfs, et) =>
                    {
                        // For example, with PflegeberichtFS.Enabled false and SaveCommand.Enabled
                        // true, the result is false and the spinner is disabled.
                        et.Enabled = pfs && Logic.SaveCommand.Enabled;
                    }
                    );

                this.SetupSetterBinding<bool, Spinner>(
                    this.FindViewById<Spinner>(Resource.Id.cmbEventDescription),
                    this.Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    (se, et) =>
                    {
                        // In the reverse case, SaveCommand becoming enabled re-enables the spinner
                        // only if PflegeberichtFS.Enabled is already true.
                        et.Enabled = se && Logic.PflegeberichtFS.Enabled;
                    }
                    );

                // Visibility is a separate rule. PBEreignisFS.Visible hides the spinner and its
                // label together, whatever their enabled state is.
                this.SetupViewVisibilityBinding(
                    this.FindViewById<Spinner>(Resource.Id.cmbEventDescription),
                    Logic,
                    $"{nameof(VerordnungEditVL.PBEreignisFS)}.{nameof(EDKMFunctionState.Visible)}", false);

                this.SetupViewVisibilityBinding(
                          this.FindViewById<TextView>(Resource.Id.lblEvent),
                          Logic,
                          $"{nameof(VerordnungEditVL.PBEreignisFS)}.{nameof(EDKMFunctionState.Visible)}", false);

                // The event comment uses the same two-source rule as the event spinner above.
                this.SetupSetterBinding<bool, EditText>(
                    this.FindViewById<EditText>(Resource.Id.txtEventComment),
                    this.Logic,
                    $"{nameof(VerordnungEditVL.PflegeberichtFS)}.{nameof(EDKMFunctionState.Enabled)}",
                    (pfs, et) =>
                    {
                        et.Enabled = pfs && Logic.SaveCommand.Enabled;
                    }
                    );

                this.SetupSetterBinding<bool, EditText>(
                    this.FindViewById<EditText>(Resource.Id.txtEventComment),
                    this.Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    (se, et) =>
                    {
                        // Both setters write the same Enabled property, so whichever source
                        // changed last recomputes the full condition.
                        et.Enabled = se && Logic.PflegeberichtFS.Enabled;
                    });

                // The ReiterTyp spinner depends only on SaveCommand.Enabled.
                this.SetupViewEnabledBinding(
                    this.FindViewById<Spinner>(Resource.Id.cmbReiterTyp),
                    Logic,
                    $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                    false);
            }
            #endregion

            #endregion
        }

        #endregion

        #region UI handler

        /// <summary>
        /// The date and time handlers each set only their own part, VerordnungDate or
        /// VerordnungTime. How the two parts are combined depends on the VERORD class.
        /// </summary>
        private void DateDate_OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // Runs only when the user confirms the date picker opened by the Visum date field.
            Logic.CurrentVERORD.VerordnungDate = (DateTime)e.Date;
        }

        /// <summary>
        /// Seconds are always set to zero, because the picker only offers hours and minutes.
        /// </summary>
        private void DateTime_OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // For example, choosing 14:30 stores a TimeSpan of 14:30:00.
            Logic.CurrentVERORD.VerordnungTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }

        /// <summary>
        /// The Von counterpart of DateDate_OnDateSet, wired to the Von date field.
        /// </summary>
        private void DateVon_OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            Logic.CurrentVERORD.VonDate = (DateTime)e.Date;
        }

        /// <summary>
        /// Stores the chosen hour and minute as VonTime, with seconds set to zero.
        /// </summary>
        private void DateTimeVon_OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            Logic.CurrentVERORD.VonTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }

        /// <summary>
        /// Wired to the Bis date field. It writes BisDate on the current VERORD.
        /// </summary>
        private void DateDateBis_OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            Logic.CurrentVERORD.BisDate = (DateTime)e.Date;
        }

        /// <summary>
        /// Wired to the Bis time field. It writes BisTime with seconds set to zero.
        /// </summary>
        private void DateTimeContinueUntil_OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            Logic.CurrentVERORD.BisTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }

        /// <summary>
        /// Writes IntervallVon directly on the plan descriptor. For example, choosing 06:15 gives a
        /// TimeSpan of 6 hours and 15 minutes.
        /// </summary>
        private void DateIntervalFrom_OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            Logic.CurrentVERORD.PlanDescriptor.IntervallVon = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }

        /// <summary>
        /// The same as above for IntervallBis, wired to the second interval time field.
        /// </summary>
        private void DateIntervalUntil_OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            Logic.CurrentVERORD.PlanDescriptor.IntervallBis = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }

        /// <summary>
        /// Renders one row of the time table. The row view can be recycled, so each control's old
        /// bindings are removed before it is rebound to this item. Without that, a recycled row
        /// would also write to the item it showed before.
        /// </summary>
        private View RenderZTItem(
            PlaningTimeTableItem item,
            int position,
            IEnumerable<PlaningTimeTableItem> items,
            View convertView,
            ViewGroup parent)
        {
            // A recycled row view from the list is reused when the list supplies one. Otherwise a
            // new one is inflated.
            View itempanel = convertView;
            if (itempanel == null)
            {
                // The row is inflated with no parent, like the root view.
                itempanel = this.Activity.LayoutInflater.Inflate(Resource.Layout.VERORD_ItemDetailCDOTGrid, null);
            }

            TextView tv = null;

            tv = itempanel.FindViewById<TextView>(Resource.Id.gridRowBezeich);
            // The shift name is set directly on every render, with the two-letter UI language, for
            // example en, passed as the converter's culture argument. Plain text needs no binding
            // cleanup.
            tv.Text = _schichtToStringCnv.Convert(item.SchichtID, null, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            this.UICustMgr.CustomizeElement(this, tv, null, null, "VerordnungDialog", "cdotGrid1", "bezeichnung");

            tv = itempanel.FindViewById<TextView>(Resource.Id.gridRowVon);
            this.RemoveBindings(tv);
            // The browser binding takes two callbacks. The first opens an editor on the current
            // value and reports the result through editordone. The second paints a value into the
            // view.
            this.SetupBrowserBinding<TimeSpan?>(
                tv,
                item,
                nameof(item.Von),
                (existingvalue, editordone) =>
                {
                    // This local handler hides the method of the same name within the lambda and
                    // hands editordone a TimeSpan without seconds. For example, 7:05 in the picker
                    // gives 07:05:00.
                    EventHandler<TimeSetEventArgs> DateTime_OnTimeSet = (sender, e) =>
                    {
                        editordone(new TimeSpan(e.HourOfDay, e.Minute, 0));
                    };
                    if (existingvalue != null)
                    {
                        TimePickerDialog dlg = new TimePickerDialog(this.Activity, DateTime_OnTimeSet,
                            existingvalue.Value.Hours,
                            existingvalue.Value.Minutes,
                            true);
                        dlg.Show();
                    }
                    else
                    {
                        // With no stored time, the picker starts at the current time. Bis below
                        // follows the same rule.
                        var defu = DateTime.Now;
                        TimePickerDialog dlg = new TimePickerDialog(this.Activity, DateTime_OnTimeSet,
                            defu.Hour,
                            defu.Minute,
                            true);
                        dlg.Show();
                    }
                },
                (v, datum) =>
                {
                    if (v is TextView tv)
                    {
                        if (datum != null)
                        {
                            tv.Text = _dateTimeCnv.Convert(datum.ToDateTime(), "time", null);
                        }
                        else
                        {
                            // default(string) is null, which clears the text when the item has no
                            // time.
                            tv.Text = default(string);
                        }
                    }
                }

                );
            // Every editable cell of the row follows SaveCommand.Enabled, just like the form
            // inputs.
            this.SetupViewEnabledBinding(
                tv,
                base.Logic,
                $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                false);
            this.UICustMgr.CustomizeElement(this, tv, null, null, "VerordnungDialog", "cdotGrid1", "zeit_von");

            tv = itempanel.FindViewById<TextView>(Resource.Id.gridRowBis);
            this.RemoveBindings(tv);
            // Bis repeats the Von setup, bound to item.Bis and using the same current-time
            // default.
            this.SetupBrowserBinding<TimeSpan?>(
                tv,
                item,
                nameof(item.Bis),
                (existingvalue, editordone) =>
                {
                    EventHandler<TimeSetEventArgs> DateTime_OnTimeSet = (sender, e) =>
                    {
                        editordone(new TimeSpan(e.HourOfDay, e.Minute, 0));
                    };
                    if (existingvalue != null)
                    {
                        TimePickerDialog dlg = new TimePickerDialog(this.Activity, DateTime_OnTimeSet,
                            existingvalue.Value.Hours,
                            existingvalue.Value.Minutes,
                            true);
                        dlg.Show();
                    }
                    else
                    {
                        var defu = DateTime.Now;
                        TimePickerDialog dlg = new TimePickerDialog(this.Activity, DateTime_OnTimeSet,
                            defu.Hour,
                            defu.Minute,
                            true);
                        dlg.Show();
                    }
                },
                (v, datum) =>
                {
                    if (v is TextView tv)
                    {
                        if (datum != null)
                        {
                            tv.Text = _dateTimeCnv.Convert(datum.ToDateTime(), "time", null);
                        }
                        else
                        {
                            tv.Text = default(string);
                        }
                    }
                }
                );
            this.SetupViewEnabledBinding(
                tv,
                base.Logic,
                $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                false);
            this.UICustMgr.CustomizeElement(this, tv, null, null, "VerordnungDialog", "cdotGrid1", "zeit_bis");

            // The amount is bound through _decimalCnv without a type text, unlike the amount
            // fields of the form.
            EditText et = itempanel.FindViewById<EditText>(Resource.Id.gridRowAmount);
            this.RemoveBindings(et);
            this.SetupEditTextBinding<object>(
                et,
                item,
                $"{nameof(item.Menge)}",
                _decimalCnv);
            this.SetupViewEnabledBinding(
                et,
                base.Logic,
                $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                false);
            this.UICustMgr.CustomizeElement(this, et, null, null, "VerordnungDialog", "cdotGrid1", "menge");

            // A row amount ranges from 0 to 20 in steps of 1, with 2 decimals.
            SetupNumericValueBrowser(et, 0, 20, 1, 2, null, null, "VerordnungDialog", "cdotGrid1", "menge");

            // The Zeitpunkt switch is rebound to this row's item after its old bindings have been
            // removed.
            global::Android.Widget.Switch swt = itempanel.FindViewById<global::Android.Widget.Switch>(Resource.Id.gridRowZeitpointModus);
            this.RemoveBindings(swt);
            this.SetupSwitchBinding(
                swt,
                item,
                $"{nameof(item.Zeitpunkt)}");
            this.SetupViewEnabledBinding(
                swt,
                base.Logic,
                $"{nameof(VerordnungEditVL.SaveCommand)}.{nameof(EDKMCommand.Enabled)}",
                false);
            this.UICustMgr.CustomizeElement(this, swt, null, null, "VerordnungDialog", "cdotGrid1", "zeitpkt");

            return itempanel;
        }


        /// <summary>
        /// Renders one day of the custom plan. The nested list shows that day's entries as a copy
        /// in an ObservableCollection, so changes made through the edit dialog only appear after
        /// this row is rendered again.
        /// </summary>
        private View RenderCustomHeaderItem(Tuple<DateTime, List<PlaningCustomTableItem>> item,
            int position,
            IEnumerable<Tuple<DateTime, List<PlaningCustomTableItem>>> items,
            View convertView,
            ViewGroup parent)
        {
            View itempanel = convertView;
            if (itempanel == null)
            {
                itempanel = this.Activity.LayoutInflater.Inflate(Resource.Layout.VERORD_ItemEditDayHeader, null);
            }

            // ToShortDateString uses the current culture, so the day label follows the device's
            // date format.
            var dummy = item.Item1.ToShortDateString();
            TextView tv = itempanel.FindViewById<TextView>(Resource.Id.gridRowDay);
            tv.Text = dummy;

            ListView lv = itempanel.FindViewById<ListView>(Resource.Id.lstTaeglicheAnordnung);
            // The nested list's old bindings are dropped before it is rebound, which matters when
            // the row is recycled for another day.
            RemoveBindings(lv);
            // The nested list gets a fixed height of 20 dp per entry, because a ListView inside a
            // ListView does not size itself to its content. For example, 3 entries give 60 dp.
            lv.LayoutParameters.Height = (int)Zendanix.Belmerel.Android.Misc.DpToPx(20 * item.Item2.Count);
            // base.Logic and an empty path are passed where the outer lists pass CurrentVERORD and
            // null. RenderCustomItem draws each entry.
            this.SetupListViewBinding<PlaningCustomTableItem>(
                lv,
                new ObservableCollection<PlaningCustomTableItem>(item.Item2),
                RenderCustomItem,
                base.Logic,
                string.Empty);

            // The column headers use MedikationDialog keys, the same dialog name the entry rows
            // use.
            this.UICustMgr.CustomizeElement(this, itempanel.FindViewById<TextView>(Resource.Id.gridRowBezeich), "MedikationEditView_CustomZeitraum", "Period", "MedikationDialog", "cdotGrid1", "bezeichnung");
            this.UICustMgr.CustomizeElement(this, itempanel.FindViewById<TextView>(Resource.Id.gridRowVon), "MedikationEditView_CustomVon", "From", "MedikationDialog", "cdotGrid1", "zeit_von");
            this.UICustMgr.CustomizeElement(this, itempanel.FindViewById<TextView>(Resource.Id.gridRowBis), "MedikationEditView_CustomBis", "To", "MedikationDialog", "cdotGrid1", "zeit_bis");
            this.UICustMgr.CustomizeElement(this, itempanel.FindViewById<TextView>(Resource.Id.gridRowAmount), "MedikationEditView_CustomMenge", "Amount", "MedikationDialog", "cdotGrid1", "menge");

            Button editentry = itempanel.FindViewById<Button>(Resource.Id.btnEditMema);
            // The Tag is replaced on every render, so the button of a recycled row carries the
            // group it shows now.
            editentry.Tag = new TagContent<Tuple<DateTime, List<PlaningCustomTableItem>>>(item);
            // The handler is removed before it is added, so a recycled row never holds the handler
            // twice. The button's Tag carries the current group.
            editentry.Click -= CustomEdit_Click;
            editentry.Click += CustomEdit_Click;

            return itempanel;
        }

        /// <summary>
        /// A single shared handler serves the edit button of every day row.
        /// </summary>
        private void CustomEdit_Click(object sender, EventArgs e)
        {
            // The handler only works with a View sender whose Tag is the group set by
            // RenderCustomHeaderItem.
            if (!(sender is View v))
            {
                return;
            }
            // The group is read back from the Tag that RenderCustomHeaderItem set.
            Tuple<DateTime, List<PlaningCustomTableItem>> itm = (v.Tag
                as TagContent<Tuple<DateTime, List<PlaningCustomTableItem>>>).Content;
            // CustomEditOpen is async void, so this handler returns as soon as that method reaches
            // its first await.
            this.CustomEditOpen(itm);
        }

        /// <summary>
        /// Holds the group that was opened last. Each CustomEditOpen call overwrites it.
        /// </summary>
        private Tuple<DateTime, List<PlaningCustomTableItem>> _editedGroup;

        /// <summary>
        /// Opens the edit dialog for one day and merges a confirmed result into CustomTabelle.
        /// </summary>
        private async void CustomEditOpen(Tuple<DateTime, List<PlaningCustomTableItem>> itm)
        {
            // The group is stored in a field because the matching after the await compares against
            // its date.
            _editedGroup = itm;
            // The dialog works on copies, so Cancel leaves the shown items unchanged. Only the
            // fields listed here are carried over into the copy.
            List<PlaningCustomTableItem> tmp = new List<PlaningCustomTableItem>();
            // One copy is made per entry of the group, in the same order.
            foreach (PlaningCustomTableItem p in itm.Item2)
            {
                tmp.Add(new PlaningCustomTableItem
                {
                    SchichtID = p.SchichtID,
                    Von = p.Von,
                    Bis = p.Bis,
                    Menge = p.Menge
                });
            }
            // The dialog receives the group's date and the copied entries, and it edits those
            // copies.
            var g = new CustomEditGroup
            {
                Date = itm.Item1,
                Entries = tmp
            };

            bool ok = false;
            // Phone and non-phone devices use different dialog classes. Both set ok only when the
            // result is Ok.
            if (EDKMApplication.Current.IsPhoneDevice)
           {
                PlaningCustomEntryDialog_Phone d = new PlaningCustomEntryDialog_Phone(this.Activity);
                // The await keeps the UI running while the dialog is open. The merge below runs
                // only after the dialog closes.
                var r = await d.ShowDialogAsync(g);
                if (r.Result == DialogResultEnum.Ok)
                {
                   ok = true;
                }
            }
            else
            {
                PlaningCustomEntryDialog d = new PlaningCustomEntryDialog(this.Activity);
                var r = await d.ShowDialogAsync(g);
                if (r.Result == DialogResultEnum.Ok)
                {
                    ok = true;
                }
            }

            // Any result other than Ok leaves ok false, so CustomTabelle is not touched.
            if (ok)
            {
                // Applies the dialog result back to the live CustomTabelle, not to the group
                // tuple, because the dialog edited copies. Entries are matched by SchichtID only,
                // so one edit changes that shift's times on every day in the table. If several
                // entries in the dialog share a SchichtID, FirstOrDefault takes the first one.
                foreach (PlaningCustomTableItem pti in Logic.CurrentVERORD.PlanDescriptor.CustomTabelle)
                {
                    // For example, if the dialog holds entries for shift ids 1 and 2, a table
                    // entry for shift 3 finds no match and stays as it was.
                    var tmpPti = g.Entries.FirstOrDefault(x => x.SchichtID == pti.SchichtID);
                    if (tmpPti != null)
                    {
                        // Keeps each entry's own start date, puts the end on that date and
                        // replaces only the time of day. For example, Von of 03.05 08:00 with a new
                        // VonTime of 09:30 becomes 03.05 09:30.
                        pti.Von = pti.Von.Date + tmpPti.VonTime;
                        // Bis is placed on Von's date, which the line above has already updated.
                        pti.Bis = pti.Von.Date + tmpPti.BisTime;
                        // A Bis earlier than Von means the period crosses midnight, so Bis moves
                        // to the next day. For example, Von 22:00 and Bis 06:00 on the same date
                        // become 22:00 and 06:00 on the following day.
                        if (pti.Von > pti.Bis)
                        {
                            // Adding one day turns 22:00 to 06:00 into a span of eight hours.
                            pti.Bis = pti.Bis.Add(new TimeSpan(1, 0, 0, 0));
                        }
                        // Only the amount is limited to the day that was edited. The times above
                        // are applied to that shift on every day.
                        if (pti.Von.Date == _editedGroup.Item1)
                        {
                            // Menge is copied from the matched dialog entry.
                            pti.Menge = tmpPti.Menge;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// These entry rows are display only. Von, Bis and Menge are one-way setter bindings, and
        /// the delete icon is hidden. Changes go through the day's edit dialog instead.
        /// </summary>
        private View RenderCustomItem(PlaningCustomTableItem item, int position,
            IEnumerable<PlaningCustomTableItem> items,
            View convertView,
            ViewGroup parent)
        {
            View itempanel = convertView;
            if (itempanel == null)
            {
                itempanel = this.Activity.LayoutInflater.Inflate(Resource.Layout.VERORD_ItemEditCustomPlan, null);
            }

            TextView textview = null;

            // The shift name is plain text, set on every render.
            textview = itempanel.FindViewById<TextView>(Resource.Id.gridRowBezeich);
            textview.Text = _schichtToStringCnv.Convert(item.SchichtID, null, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            this.UICustMgr.CustomizeElement(this, textview, null, null, "MedikationDialog", "cdotGrid1", "bezeichnung");

            textview = itempanel.FindViewById<TextView>(Resource.Id.gridRowVon);
            // Old bindings are removed first, as in RenderZTItem, so a recycled row does not keep
            // showing the values of a previous entry.
            this.RemoveBindings(textview);
            this.SetupSetterBinding<DateTimeOffset, TextView>(
                textview,
                item,
                nameof(item.Von),
                (value, v) =>
                {
                    // Von and Bis are shown in local time, taken from the DateTimeOffset.
                    v.Text = _dateTimeCnv.Convert(value.LocalDateTime, "time", null);
                },
                null);
            this.UICustMgr.CustomizeElement(this, textview, null, null, "MedikationDialog", "cdotGrid1", "zeit_von");

            textview = itempanel.FindViewById<TextView>(Resource.Id.gridRowBis);
            this.RemoveBindings(textview);
            this.SetupSetterBinding<DateTimeOffset, TextView>(
                textview,
                item,
                nameof(item.Bis),
                (value, v) =>
                {
                    v.Text = _dateTimeCnv.Convert(value.LocalDateTime, "time", null);
                },
                null);
            this.UICustMgr.CustomizeElement(this, textview, null, null, "MedikationDialog", "cdotGrid1", "zeit_bis");

            textview = itempanel.FindViewById<TextView>(Resource.Id.gridRowAmount);
            this.RemoveBindings(textview);
            this.SetupSetterBinding<decimal, TextView>(
                textview,
                item,
                nameof(item.Menge),
                (value, v) =>
                {
                    // decimal.ToString uses the current culture and keeps the value's scale, so
                    // 1.50 shows as 1,50 under a culture that uses a comma separator.
                    v.Text = value.ToString();
                },
                null);
            this.UICustMgr.CustomizeElement(this, textview, null, null, "MedikationDialog", "cdotGrid1", "menge");


            ImageView imgdel = itempanel.FindViewById<ImageView>(Resource.Id.gridRowDel);
            // The delete icon is hidden again on every render, which also covers rows recycled
            // from another list.
            imgdel.Visibility = ViewStates.Gone;

            return itempanel;
        }
        #endregion


    
    }
}
