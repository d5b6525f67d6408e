/*
 * Runs the Android form that edits one medication record, held by MedikationEditVL as CurrentMED.
 * OnCreateRootView inflates the layout and registers two tab sets: three main pages, and four
 * planning sub-tabs keyed PlaningType. OnCustomizeControls then labels the controls through
 * UICustMgr. OnCreateBindings wires each field, picker and command to the view logic, selects the
 * sub-tab for the stored PlaningType and subscribes to PropertyChanged, and OnRemoveBindings
 * undoes that subscription. The _planingTabChanging flag, shared with OnTabSwitched, lets only
 * user clicks change the plan type. A custom-day group is edited as a copy in a dialog, and an OK
 * result is written back into CustomTabelle.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DORRIVIK.Droid
{
	/// <summary>
	/// The Activity attribute gives a label and an icon, keeps the class off the launcher, and asks
	/// for AdjustPan with StateUnchanged. An open keyboard then pans the window to keep the focused
	/// field in view instead of resizing it, and the keyboard keeps its current shown or hidden
	/// state. ViewRegistration ties the class to the key MEDIKATION_EDIT for both phone and tablet
	/// forms on Android.
	/// </summary>
	[Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
	[ViewRegistration("MEDIKATION_EDIT", DeviceFormEnum.Phone | DeviceFormEnum.Tablet, DevicePlatformEnum.Android)]
	public class MedikationEditFragment : EDKMFragmentBase
	{
		/// <summary>
		/// Header buttons of the three main pages. They are filled in OnCreateRootView and labelled
		/// in OnCustomizeControls, so any code that uses them must run after the root view has been
		/// created.
		/// </summary>
		Button _TabGeneralButton, _TabPlanningButton, _TabOptionsButton;

		/// <summary>
		/// Pages revealed by the main header buttons. Each is registered in a pair with its button,
		/// so the tab set knows which page a click should show.
		/// </summary>
		View _vTabGeneral, _vTabPlanning, _vTabOptions;

		/// <summary>
		/// Headers of the four planning sub-tabs. OnTabSwitched compares the clicked header with
		/// these fields by reference to choose a PlaningType, and SetupTabsAndPlaningGrids passes
		/// them to HandleTabHeaderClick. They must therefore be the same instances that were given
		/// to RegisterTabs.
		/// </summary>
		Button _SubTabOnDemandButton, _SubTabIntervalButton, _SubTabTableButton, _SubTabCustomButton;

		/// <summary>
		/// Pages of the four planning sub-tabs, in the same order as their header buttons: on
		/// demand, interval, table and custom.
		/// </summary>
		View _vSubTabOnDemand, _vSubTabInterval, _vSubTabTable, _vSubTabCustom;

		/// <summary>
		/// Set while the code itself selects a planning sub-tab. OnTabSwitched then only switches
		/// the view and does not write PlaningType back to the plan. Without it, showing a loaded
		/// record would write its PlaningType straight back.
		/// </summary>
		bool _planingTabChanging = false;

		/// <summary>
		/// The custom-day group currently open in the edit dialog. It stays set after the dialog
		/// closes.
		/// </summary>
		Tuple<DateTime, List<Shared.PlaningDescriptor.PlaningCustomTableItem>> _editedGroup;

		/// <summary>
		/// Creates the view logic for this form. The Logic property casts base.Logic back to
		/// MedikationEditVL, so both must name the same type, or every use of Logic would fail with
		/// an invalid cast.
		/// </summary>
		protected override Zendanix.Belmerel.Shared.ViewLogicBase CreateViewLogic()
		{
			return new Shared.VL.MedikationEditVL();
		}

		protected DORRIVIK.Shared.VL.MedikationEditVL Logic
		{
			get
			{
				// Casting a null reference yields null. Before a logic object exists this property
				// therefore returns null, and the Logic?. checks elsewhere rely on that.
				return (Shared.VL.MedikationEditVL)base.Logic;
			}
		}

		protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
		{
			// The layout is inflated with no parent, and container is not used. Every look-up
			// below searches this new root v and keeps the result in a field.
			View v = inflater.Inflate(Resource.Layout.Frag_MedikationEditForm, null);

			_TabGeneralButton = v.FindViewById<Button>(Resource.Id.MedikationEditView_TabButton_Allgemeine);
			_TabPlanningButton = v.FindViewById<Button>(Resource.Id.Medika__tabButton_Planning);
			_TabOptionsButton = v.FindViewById<Button>(Resource.Id.MedikationEditView_TabButton_Optionen);

			_vTabGeneral = v.FindViewById<View>(Resource.Id.MedikationEditView_tabAllgemeine);
			_vTabPlanning = v.FindViewById<View>(Resource.Id.MedikationEditView_tabPlanning);
			_vTabOptions = v.FindViewById<View>(Resource.Id.MedikationEditView_TabOptionen);
			
			// Each tuple pairs a header button with the page it reveals. This set is registered
			// without the PlaningType id, so its switches skip the plan update in OnTabSwitched.
			RegisterTabs((_TabGeneralButton, _vTabGeneral), (_TabPlanningButton, _vTabPlanning), (_TabOptionsButton, _vTabOptions));

			_vSubTabOnDemand = v.FindViewById<View>(Resource.Id.MedikationEditView_tabBedarf);
			_vSubTabInterval = v.FindViewById<View>(Resource.Id.Medika_tabIntervall);
			_vSubTabTable = v.FindViewById<View>(Resource.Id.Medika_tabTabelle);
			_vSubTabCustom = v.FindViewById<View>(Resource.Id.Medikatio_tabTaglich);

			_SubTabOnDemandButton = v.FindViewById<Button>(Resource.Id.MedikationEditView_TabButton_Bedarf);
			_SubTabIntervalButton = v.FindViewById<Button>(Resource.Id.MedikationEditView_TabButtonIntervall);
			_SubTabTableButton = v.FindViewById<Button>(Resource.Id.MedikationEditView_TabButtonTabelle);
			_SubTabCustomButton = v.FindViewById<Button>(Resource.Id.MedikationEditView_TabButtonTaglich);

			// OnTabSwitched tests for the id string PlaningType, and SetupTabsAndPlaningGrids
			// passes the same string to HandleTabHeaderClick. All three places must spell it the
			// same way, or the sub-tabs would change pages without touching the plan.
			RegisterTabs("PlaningType", (_SubTabOnDemandButton, _vSubTabOnDemand), (_SubTabIntervalButton, _vSubTabInterval), (_SubTabTableButton, _vSubTabTable), (_SubTabCustomButton, _vSubTabCustom));

			return v;
		}

		/// <summary>
		/// A sub-tab clicked by the user sets the plan's PlaningType. Only the Custom type shows
		/// the add-day and today buttons.
		/// </summary>
		protected override void OnTabSwitched(string tabsid, Button clickedheader)
		{
			// The base switch runs first for every tab set, so the page changes even when the plan
			// update below is skipped.
			base.OnTabSwitched(tabsid, clickedheader);

			// Main-tab switches and switches made by the code, while _planingTabChanging is set,
			// only change the visible tab.
			if (tabsid == "PlaningType" && !_planingTabChanging)
			{
				// A header that matches none of the four sub-tab buttons falls through every
				// branch and changes neither the plan nor the buttons.
				if (clickedheader == _SubTabOnDemandButton)
				{
					// When no record is loaded yet, the click still changes the page and the
					// button visibility, but nothing is written to a plan.
					if (Logic?.CurrentMED != null)
						Logic.CurrentMED.PlanDescriptor.PlaningType = Shared.PlaningTypeEnum.Bedarf;

					// The add-day and today buttons belong to the custom plan, so every other type
					// hides them. Gone also frees the space they take in the layout.
					FindViewById<Button>(Resource.Id.MedikationEditView_buttonAddCustomDay).Visibility = ViewStates.Gone;
					FindViewById<Button>(Resource.Id.MedikationEditView_buttonToday).Visibility = ViewStates.Gone;
				}
				else if (clickedheader == _SubTabIntervalButton)
				{
					// For example, clicking the Interval header on a loaded record stores
					// PlaningTypeEnum.Intervall in its PlanDescriptor and hides both custom
					// buttons.
					if (Logic?.CurrentMED != null)
						Logic.CurrentMED.PlanDescriptor.PlaningType = Shared.PlaningTypeEnum.Intervall;

					FindViewById<Button>(Resource.Id.MedikationEditView_buttonAddCustomDay).Visibility = ViewStates.Gone;
					FindViewById<Button>(Resource.Id.MedikationEditView_buttonToday).Visibility = ViewStates.Gone;
				}
				else if (clickedheader == _SubTabTableButton)
				{
					if (Logic?.CurrentMED != null)
						Logic.CurrentMED.PlanDescriptor.PlaningType = Shared.PlaningTypeEnum.Tabelle;

					FindViewById<Button>(Resource.Id.MedikationEditView_buttonAddCustomDay).Visibility = ViewStates.Gone;
					FindViewById<Button>(Resource.Id.MedikationEditView_buttonToday).Visibility = ViewStates.Gone;
				}
				else if (clickedheader == _SubTabCustomButton)
				{
					if (Logic?.CurrentMED != null)
						Logic.CurrentMED.PlanDescriptor.PlaningType = Shared.PlaningTypeEnum.Custom;

					// This is the only branch that shows both buttons, which matches the Custom
					// case in SetupTabsAndPlaningGrids.
					FindViewById<Button>(Resource.Id.MedikationEditView_buttonAddCustomDay).Visibility = ViewStates.Visible;
					FindViewById<Button>(Resource.Id.MedikationEditView_buttonToday).Visibility = ViewStates.Visible;
				}
			}
		}

		/// <summary>
		/// A new CurrentMED needs its sub-tab and list bindings built again, because the old ones
		/// point at the previous plan.
		/// </summary>
		private void Logic_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only the exact name CurrentMED triggers a rebuild; any other property name is
			// ignored.
			if (e.PropertyName == "CurrentMED")
				SetupTabsAndPlaningGrids();
		}

		/// <summary>
		/// Selects the sub-tab that matches the stored PlaningType and binds both planning lists to
		/// the current plan. It does nothing while CurrentMED or its PlanDescriptor is null.
		/// </summary>
		private void SetupTabsAndPlaningGrids()
		{
			// When CurrentMED or its PlanDescriptor is missing, neither the sub-tab nor the lists
			// are touched, so they keep whatever they showed for the previous record.
			if (Logic?.CurrentMED?.PlanDescriptor != null)
			{
				// There is no default branch. A PlaningType outside these four values selects no
				// sub-tab and leaves the buttons as they were, while the two lists below are still
				// bound.
				switch(Logic.CurrentMED.PlanDescriptor.PlaningType)
				{
					case Shared.PlaningTypeEnum.Bedarf:
						// The flag stops HandleTabHeaderClick from writing the same type back
						// through OnTabSwitched. It must be cleared again after the switch.
						_planingTabChanging = true;
						HandleTabHeaderClick("PlaningType", _SubTabOnDemandButton);
						// The buttons are set here directly because OnTabSwitched skips its whole
						// block, including the visibility lines, while the flag is set.
						FindViewById<Button>(Resource.Id.MedikationEditView_buttonAddCustomDay).Visibility = ViewStates.Gone;
						FindViewById<Button>(Resource.Id.MedikationEditView_buttonToday).Visibility = ViewStates.Gone;
						_planingTabChanging = false;
						break;
					case Shared.PlaningTypeEnum.Intervall:
						_planingTabChanging = true;
						HandleTabHeaderClick("PlaningType", _SubTabIntervalButton);
						FindViewById<Button>(Resource.Id.MedikationEditView_buttonAddCustomDay).Visibility = ViewStates.Gone;
						FindViewById<Button>(Resource.Id.MedikationEditView_buttonToday).Visibility = ViewStates.Gone;
						_planingTabChanging = false;
						break;
					case Shared.PlaningTypeEnum.Tabelle:
						_planingTabChanging = true;
						HandleTabHeaderClick("PlaningType", _SubTabTableButton);
						FindViewById<Button>(Resource.Id.MedikationEditView_buttonAddCustomDay).Visibility = ViewStates.Gone;
						FindViewById<Button>(Resource.Id.MedikationEditView_buttonToday).Visibility = ViewStates.Gone;
						_planingTabChanging = false;
						break;
					// Custom is the only type that shows the add-day and today buttons; the other
					// three cases hide both.
					case Shared.PlaningTypeEnum.Custom:
						_planingTabChanging = true;
						HandleTabHeaderClick("PlaningType", _SubTabCustomButton);
						FindViewById<Button>(Resource.Id.MedikationEditView_buttonAddCustomDay).Visibility = ViewStates.Visible;
						FindViewById<Button>(Resource.Id.MedikationEditView_buttonToday).Visibility = ViewStates.Visible;
						_planingTabChanging = false;
						break;
				}

				// Both lists are bound whatever the type, so switching sub-tabs later needs no
				// rebinding.
				SetupListViewBinding(FindViewById<ListView>(Resource.Id.MedikationEditView_planningTable), Logic.CurrentMED.PlanDescriptor.ZeitTabelle, RenderZTItem, Logic.CurrentMED);
				// The custom list shows CustomTabelleGrouped, with one row per date, while edits
				// are written to the flat CustomTabelle.
				SetupListViewBinding(FindViewById<ListView>(Resource.Id.MedikationEditView_planningCustom), Logic.CurrentMED.PlanDescriptor.CustomTabelleGrouped, RenderCustomHeaderItem, Logic.CurrentMED);				
			}
		}

		/// <summary>
		/// Shared by all instances of this form. It is called with the key date or with the key
		/// time, so one date-time value can fill the text of a date field or of a time field.
		/// </summary>
		private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();

		/// <summary>
		/// Turns the plan's decimal amounts into text and back. It is used with the type name
		/// decimal? for the on-demand and interval fields.
		/// </summary>
		private static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();

		/// <summary>
		/// Turns whole numbers, such as the duration and the interval count, into text and back. It
		/// is used with the type name int?.
		/// </summary>
		private static IntToStringConverter _intCnv = new IntToStringConverter();

		private static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();

		private static DORRIVIK.Shared.FachPersonNameConverter _fachPersonNameCnv = new DORRIVIK.Shared.FachPersonNameConverter();

		/// <summary>
		/// Turns a SchichtID into its display text. The rows pass the two-letter code of the
		/// current UI language, so the text follows the device language.
		/// </summary>
		private static DORRIVIK.Shared.SchichtToStringConverter _schichtToStringCnv = new DORRIVIK.Shared.SchichtToStringConverter();

		private static EqualityToVisibilityConverter _eqToVisibilityCnv = new EqualityToVisibilityConverter();

		/// <summary>
		/// Label views get a text key and a default text. Input views pass null for both and carry
		/// only the trailing form and control names. The header fields used here are set in
		/// OnCreateRootView, which must therefore have run first.
		/// </summary>
		protected override void OnCustomizeControls()
		{
			// The base customization runs first; everything below adds only this form's own
			// controls.
			base.OnCustomizeControls();

			// The allergy button is looked up as a TextView, which works because an Android Button
			// is a TextView.
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_buttonAllergie), "MedikationView_MedikationAllergie", "Drug allergies", "MedikationForm", "btnAllergie", null, false, true);

			UICustMgr.CustomizeElement(this, _TabGeneralButton, "MedikationEditView_Allgemeine", "General");
			UICustMgr.CustomizeElement(this, _TabPlanningButton, "MedikationEditView_Planning", "Planning");
			UICustMgr.CustomizeElement(this, _TabOptionsButton, "MedikationEditView_Optionen", "Options");

			// Only the text is set here. Whether the notice shows is bound to
			// CurrentMED.BO.Rejected in OnCreateBindings.
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_rejectedLabel), "Global_RecordConflict", "This record was rejected by server, because of data conflict. Check data and try to save again.");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_medikationDateLabel), "MedikationEditView_Datum", "Date:", "MedikationDialog", "lblDatum");
			// The date field and the time field below share the control name dtDatum, because both
			// show parts of the one value CurrentMED.BO.MedikationDatum.
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.MedikationEditView_medikationDate), null, null, "MedikationDialog", "dtDatum");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.MedikationEditView_medikationTime), null, null, "MedikationDialog", "dtDatum");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_medikationLimitationLabel), "MedikationEditView_Limitation", "Limitation:");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_medikationAbbrechenBarLabel), "MedikationEditView_Verrechenbar", "Billable:");
			// This label is shown only while CurrentMED.AbgVorVisPresent is true, through a
			// visibility binding in OnCreateBindings.
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_medikationVisiertDatumLabel), "MedikationEditView_VisiertDatum", "Visiert am:", "MedikationDialog", "cdotGrid3", "viesiert_am");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_datumLabel), "MedikationEditView_Medikament", "Drug:", "MedikationDialog", "lblMedikament");
			// The drug text field and the button beside it share the control name txtFilter. In
			// OnCreateBindings that button is bound to BrowseMedikamentCommand.
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.MedikationEditView_Medikament), null, null, "MedikamentFilterUserControl", "txtFilter");
			UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.MedikationEditView_clearMedikament), null, null, "MedikamentFilterUserControl", "txtFilter");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_zusatzBemerkungLabel), "MedikationEditView_MedikamentKomment", "Drug comment:", "MedikationDialog", "lblMedikamentKomm");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.MedikationEditView_zusatzBemerkung), null, null, "MedikationDialog", "tbMedikamentKomm");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_medikationVonDateLabel), "MedikationEditView_Von", "From:", "MedikationDialog", "lblMedVon");
			// The start date and start time fields share dtMedVon, as the end fields below share
			// dtMedBis. Each pair shows one value, once as a date and once as a time.
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.MedikationEditView_medikationVonDate), null, null, "MedikationDialog", "dtMedVon");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.MedikationEditView_medikationVonTime), null, null, "MedikationDialog", "dtMedVon");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_medikationBisDateLabel), "MedikationEditView_Bis", "to:", "MedikationDialog", "lblMedBis");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.MedikationEditView_medikationBisDate), null, null, "MedikationDialog", "dtMedBis");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.MedikationEditView_medikationBisTime), null, null, "MedikationDialog", "dtMedBis");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_aufDauerLabel), "MedikationEditView_AufDauer", "Long term:", "MedikationDialog", "chkMedAufDauer");
			UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.MedikationEditView_aufDauer), null, null, "MedikationDialog", "chkMedAufDauer");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_dauerLabel), "MedikationEditView_Dauer", "Duration:", "MedikationDialog", "lblDauer");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.MedikationEditView_dauer), null, null, "MedikationDialog", "numDauer");
			// Duration is a whole number from 0 to 300 in steps of 1, with 0 decimals. The caption
			// beside it gives the unit as minutes.
			SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.MedikationEditView_dauer), 0M, 300M, 1M, 0, "MedikationEditView_Dauer", "Duration:", "MedikationDialog", "lblDauer");
			// The unit caption reuses the duration's control name lblDauer, with its own key
			// Global_Min.
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_dauerText), "Global_Min", "min", "MedikationDialog", "lblDauer");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_aufDauerInfoLabel), "MedikationEditView_AufDauerInfo", "Information:", "MedikationDialog", "lblInformation");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.MedikationEditView_aufDauerInfo), null, null, "MedikationDialog", "tbInformation");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_fpLabel), "MedikationEditView_FachPerson", "Ordered by:", "MedikationDialog", "lblFachperson");
			// The orderer text field and its browse and clear buttons share the control name
			// cbFachperson.
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.MedikationEditView_fp), null, null, "MedikationDialog", "cbFachperson");
			UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.MedikationEditView_fpBrowse), null, null, "MedikationDialog", "cbFachperson");
			UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.MedikationEditView_fpClear), null, null, "MedikationDialog", "cbFachperson");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_fpKommentLabel), "MedikationEditView_FachPersonKomment", "Order comment:", "MedikationDialog", "lblFachpersonKomm");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.MedikationEditView_fpKomment), null, null, "MedikationDialog", "tbFachpersonKomm");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_applikationLabel), "MedikationEditView_Applikation", "Application:", "MedikationDialog", "lblApplikation");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.MedikationEditView_applikation), null, null, "MedikationDialog", "cbApplikation");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_richtInfoLabel), "MedikationEditView_RichtInfo", "Preparation:", "MedikationDialog", "cdotLabel6");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.MedikationEditView_richtinfo), null, null, "MedikationDialog", "_cbRichtinfo");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_medikationTypLabel), "MedikationEditView_MedikamentTyp", "Drug type:", "MedikationDialog", "lblMediTyp");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.MedikationEditView_medikationTyp), null, null, "MedikationDialog", "cbMediTyp");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_medikationArtLabel), "MedikationEditView_MedikationArt", "Drug form:", "MedikationDialog", "lblMedikationsart");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.MedikationEditView_medikationArt), null, null, "MedikationDialog", "cbMedikationsart");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_zusatzErlauterungLabel), "MedikationEditView_Erlauterung", "Explanation:", "MedikationDialog", "cdotLabel4");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.MedikationEditView_zusatzErlauterung), null, null, "MedikationDialog", "tbMedikamentErlauterung");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_forceLnLabel), "MedikationEditView_EintragLN", "Force Leistungsnachweis:", "MedikationDialog", "_visibleInPN");
			UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.MedikationEditView_ForceLNVisible), null, null, "MedikationDialog", "_visibleInPN");
			// The care-report switch and the event fields below are customized under the form name
			// EintragPflegeberichtUserControl rather than MedikationDialog.
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_pbEintragLabel), "MedikationEditView_EintragPB", "Entry in Pflegebericht:", "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
			UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.MedikationEditView_pbEintragSwitch), null, null, "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_ereignisLabel), "MedikationEditView_Ereignis", "Event:", "EintragPflegeberichtUserControl", "tbPflegebericht");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.MedikationEditView_ereigniss), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_ereignisKommentLabel), "MedikationEditView_EreignisKomment", "Event comment:", "EintragPflegeberichtUserControl", "tbPflegebericht");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.MedikationEditView_ereignisKomment), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_reitertypLabel), "MedikationEditView_ReiterTyp", "Reitertyp:", "MedikationDialog", "btnSaveReiterType");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.MedikationEditView_reitertypSpinner), null, null, "MedikationDialog", "btnSaveReiterType");

			// The four sub-tab headers are labelled through the fields set in OnCreateRootView, in
			// the order in which they were registered.
			UICustMgr.CustomizeElement(this, _SubTabOnDemandButton, "MedikationEditView_Bedarf", "On demand", "MedikationDialog", "tabBedarf");
			UICustMgr.CustomizeElement(this, _SubTabIntervalButton, "MedikationEditView_Intervall", "Interval", "MedikationDialog", "tabIntervall");
			UICustMgr.CustomizeElement(this, _SubTabTableButton, "MedikationEditView_Tabelle", "Table", "MedikationDialog", "tabTabelle");
			UICustMgr.CustomizeElement(this, _SubTabCustomButton, "MedikationEditView_Custom", "Custom", "MedikationDialog", "tabTaglich");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_onDemandMengeLabel), "MedikationEditView_BedarfMenge", "Menge:", "MedikationDialog", "lblBedarfMenge");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.MedikationEditView_onDemandMenge), null, null, "MedikationDialog", "numBedarfMenge");
			// The on-demand amount ranges from 0 to 100 in steps of 1, with 2 decimals.
			SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.MedikationEditView_onDemandMenge), 0M, 100M, 1M, 2, "MedikationEditView_BedarfMenge", "Menge:", "MedikationDialog", "lblBedarfMenge");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_taglichMaxLabel), "MedikationEditView_BedarfTaglMax", "Maximum per day:", "MedikationDialog", "lblBedarfMax");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.MedikationEditView_taglichMax), null, null, "MedikationDialog", "numBedarfMax");
			// The daily maximum ranges from 0 to 30, with 2 decimals.
			SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.MedikationEditView_taglichMax), 0M, 30M, 1M, 2, "MedikationEditView_BedarfTaglMax", "Maximum per day::", "MedikationDialog", "lblBedarfMax");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_bedarfBemerkungLabel), "MedikationEditView_BedarfBemerkung", "Remark:", "MedikationDialog", "lblBedarfKomm");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.MedikationEditView_bedarfBemerkung), null, null, "MedikationDialog", "tbBedarfKomm");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_InervallAlleLabel), "MedikationEditView_IntervallAlle", "Every:", "MedikationDialog", "lblIntervall");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.MedikationEditView_InervallAlle), null, null, "MedikationDialog", "numIntervall");
			// The interval count is a whole number from 0 to 100.
			SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.MedikationEditView_InervallAlle), 0M, 100M, 1M, 0, "MedikationEditView_IntervallAlle", "Every:", "MedikationDialog", "lblIntervall");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.MedikationEditView_IntervallEinheit), null, null, "MedikationDialog", "cbIntervallEinh");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_IntervallZeitraumLabel), "MedikationEditView_IntervallZeitraum", "Period:", "MedikationDialog", "lblIntervallZeitraum");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.MedikationEditView_IntervallZeitraum), null, null, "MedikationDialog", "cbIntervallZeitraum");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_IntervallVonLabel), "MedikationEditView_IntervallVon", "Von:", "MedikationDialog", "lblIntervallVon");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.MedikationEditView_IntervallVon), null, null, "MedikationDialog", "dtIntervallVon");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_IntervallBisLabel), "MedikationEditView_IntervallBis", "Bis:", "MedikationDialog", "lblIntervallBis");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.MedikationEditView_IntervallBis), null, null, "MedikationDialog", "dtIntervallBis");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_IntervallMengeLabel), "MedikationEditView_IntervallMenge", "Amount:", "MedikationDialog", "lblIntervallMenge");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.MedikationEditView_IntervallMenge), null, null, "MedikationDialog", "numIntervallMenge");
			// The interval amount ranges from 0 to 100 in steps of 1, with 2 decimals, the same
			// range as the on-demand amount.
			SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.MedikationEditView_IntervallMenge), 0M, 100M, 1M, 2, "MedikationEditView_IntervallMenge", "Amount:", "MedikationDialog", "lblIntervallMenge");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_IntervallZeitPunktLabel), "MedikationEditView_IntervallZeitPunkt", "Exactly:", "MedikationDialog", "chkIntervallZeitpt");
			UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.MedikationEditView_IntervallZeitpunkt), null, null, "MedikationDialog", "chkIntervallZeitpt");

			// The seven weekday labels and switches run from Monday to Sunday. Each label shares
			// its switch's control name, from chkMo to chkSo.
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_tableMoLabel), "MedikationEditView_TableMo", "Mon", "MedikationDialog", "chkMo");
			UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.MedikationEditView_tableMo), null, null, "MedikationDialog", "chkMo");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_tableDiLabel), "MedikationEditView_TableDi", "Tue", "MedikationDialog", "chkDi");
			UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.MedikationEditView_tableDi), null, null, "MedikationDialog", "chkDi");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_tableMiLabel), "MedikationEditView_TableMi", "Wed", "MedikationDialog", "chkMi");
			UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.MedikationEditView_tableMi), null, null, "MedikationDialog", "chkMi");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_tableDoLabel), "MedikationEditView_TableDo", "Thu", "MedikationDialog", "chkDo");
			UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.MedikationEditView_tableDo), null, null, "MedikationDialog", "chkDo");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_tableFrLabel), "MedikationEditView_Tablefr", "Fri", "MedikationDialog", "chkFr");
			UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.MedikationEditView_tableFr), null, null, "MedikationDialog", "chkFr");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_tableSaLabel), "MedikationEditView_TableSa", "Sat", "MedikationDialog", "chkSa");
			UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.MedikationEditView_tableSa), null, null, "MedikationDialog", "chkSa");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.MedikationEditView_tableSoLabel), "MedikationEditView_TableSo", "Sun", "MedikationDialog", "chkSo");
			UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.MedikationEditView_tableSo), null, null, "MedikationDialog", "chkSo");
		}

		/// <summary>
		/// Unhooks the handler that OnCreateBindings attached, so a rebuilt binding set does not
		/// add a second subscription.
		/// </summary>
		protected override void OnRemoveBindings()
		{
			// The base removal runs first. After it, the PropertyChanged handler is taken off by
			// hand.
			base.OnRemoveBindings();

			// In C#, removing a handler that was never added has no effect, so this also works
			// when no bindings were created. The null check only covers a missing logic object.
			if (Logic != null)
			{
				Logic.PropertyChanged -= Logic_PropertyChanged;
			}
		}

		/// <summary>
		/// Most edit controls are enabled only while SaveCommand is enabled, so a record that
		/// cannot be saved is shown read-only.
		/// </summary>
		protected override void OnCreateBindings()
		{
			// The code below uses Logic without null checks, so a logic object must exist by the
			// time the bindings are created.
			base.OnCreateBindings();

			// The wait bar is visible only while LongActionInProgress is true.
			SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.MedikationEditView_waitBar), Logic, "LongActionInProgress");

			SetupButtonBinding(FindViewById<Button>(Resource.Id.MedikationEditView_buttonCancel), Logic.GoBackCommand);
			// Besides running saves, SaveCommand provides the Enabled value that drives most of
			// the enabled bindings below. That one flag switches the form between editable and
			// read-only.
			SetupButtonBinding(FindViewById<Button>(Resource.Id.MedikationEditView_buttonSave), Logic.SaveCommand);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.MedikationEditView_buttonAllergie), Logic.AllergyCommand);
			// The conflict notice appears only for a record whose BO.Rejected is set.
			SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.MedikationEditView_rejectedLabel), Logic, "CurrentMED.BO.Rejected");

			var medikationDate = FindViewById<EditText>(Resource.Id.MedikationEditView_medikationDate);
			// Tapping the field opens a picker on the record's current MedikationDate instead of
			// letting the user type. The chosen day comes back through OnDateSet.
			medikationDate.Click += (sender, e) =>
			{
				// DatePickerDialog counts months from 0 while DateTime counts them from 1, so one
				// is taken off here. This applies to all the date pickers below.
				new DatePickerDialog(Activity, OnDateSet, Logic.CurrentMED.MedikationDate.Year, Logic.CurrentMED.MedikationDate.Month - 1, Logic.CurrentMED.MedikationDate.Day).Show();
			};
			// One-way binding: whenever BO.MedikationDatum changes, the field text is rebuilt from
			// it as a date. Nothing else in this form writes this field's text.
			SetupSetterBinding(medikationDate, Logic, "CurrentMED.BO.MedikationDatum", (DateTimeOffset datum, EditText et) => et.Text = _dateTimeCnv.Convert(datum, "date", null));

			var medikationTime = FindViewById<EditText>(Resource.Id.MedikationEditView_medikationTime);
			medikationTime.Click += (sender, e) =>
			{
				// The picker opens on the hours and minutes of MedikationTime, and the final true
				// selects 24-hour mode.
				new TimePickerDialog(Activity, OnTimeSet, Logic.CurrentMED.MedikationTime.Hours, Logic.CurrentMED.MedikationTime.Minutes, true).Show();
			};
			// Watches the same BO.MedikationDatum as the date field above, but renders only its
			// time part.
			SetupSetterBinding(medikationTime, Logic, "CurrentMED.BO.MedikationDatum", (DateTimeOffset datum, EditText et) => et.Text = _dateTimeCnv.Convert(datum, "time", null));

			var vonDate = FindViewById<EditText>(Resource.Id.MedikationEditView_medikationVonDate);
			vonDate.Click += (sender, e) =>
			{
				// The month offset works as for the medication date. For example, a VonDate in
				// March opens the picker at month index 2.
				new DatePickerDialog(Activity, OnVonDateSet, Logic.CurrentMED.VonDate.Year, Logic.CurrentMED.VonDate.Month - 1, Logic.CurrentMED.VonDate.Day).Show();
			};
			SetupSetterBinding(vonDate, Logic, "CurrentMED.BO.Von", (DateTimeOffset datum, EditText et) => et.Text = _dateTimeCnv.Convert(datum, "date", null));

			var vonTime = FindViewById<EditText>(Resource.Id.MedikationEditView_medikationVonTime);
			vonTime.Click += (sender, e) =>
			{
				// The start time picker reads Hour and Minute from Von, while the start date
				// picker above reads VonDate.
				new TimePickerDialog(Activity, OnVonTimeSet, Logic.CurrentMED.Von.Hour, Logic.CurrentMED.Von.Minute, true).Show();
			};
			SetupSetterBinding(vonTime, Logic, "CurrentMED.BO.Von", (DateTimeOffset datum, EditText et) => et.Text = _dateTimeCnv.Convert(datum, "time", null));

			var bisDate = FindViewById<EditText>(Resource.Id.MedikationEditView_medikationBisDate);
			bisDate.Click += (sender, e) =>
			{
				// When the record has no end date, the picker opens on today.
				var aktdate = new DateTime(DateTime.Now.Ticks);

				// Only a BisDate that has a value replaces the fallback of the current day.
				if (Logic.CurrentMED.BisDate.HasValue)
					aktdate = Logic.CurrentMED.BisDate.Value.DateTime;

				new DatePickerDialog(Activity, OnBisDateSet, aktdate.Year, aktdate.Month - 1, aktdate.Day).Show();
			};
			// The end value is nullable, so a record without an end passes null to the converter.
			SetupSetterBinding(bisDate, Logic, "CurrentMED.BO.Bis", (DateTimeOffset? datum, EditText et) => et.Text = _dateTimeCnv.Convert(datum, "date", null));

			var bisTime = FindViewById<EditText>(Resource.Id.MedikationEditView_medikationBisTime);
			bisTime.Click += (sender, e) =>
			{
				// new DateTime(DateTime.Now.Ticks) gives the current local wall time with Kind
				// Unspecified. Only its hour and minute are used here.
				var aktdate = new DateTime(DateTime.Now.Ticks);

				// The time picker checks Bis, while the date picker above checks BisDate. Both
				// fall back to the current time.
				if (Logic.CurrentMED.Bis.HasValue)
					aktdate = Logic.CurrentMED.Bis.Value.DateTime;

				new TimePickerDialog(Activity, OnBisTimeSet, aktdate.Hour, aktdate.Minute, true).Show();
			};
			// Renders the time part of the nullable BO.Bis, which is also the source of the end
			// date field above.
			SetupSetterBinding(bisTime, Logic, "CurrentMED.BO.Bis", (DateTimeOffset? datum, EditText et) => et.Text = _dateTimeCnv.Convert(datum, "time", null));

			// The visit info text is bound to CurrentMED.VisiertInfo. The field and its label are
			// shown only while CurrentMED.AbgVorVisPresent is true.
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_medikationVisiertInfo), Logic, "CurrentMED.VisiertInfo");
			SetupViewVisibilityBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_medikationVisiertInfo), Logic, "CurrentMED.AbgVorVisPresent");
			SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.MedikationEditView_medikationVisiertDatumLabel), Logic, "CurrentMED.AbgVorVisPresent");

			// These two switches are bound into the drug record CurrentMED.Medikament.BO, not into
			// the medication entry's own BO.
			SetupSwitchBinding(FindViewById<Switch>(Resource.Id.MedikationEditView_Limitation), Logic, "CurrentMED.Medikament.BO.Limitation");
			SetupSwitchBinding(FindViewById<Switch>(Resource.Id.MedikationEditView_AbbrechenBar), Logic, "CurrentMED.Medikament.BO.AbbrechenBar");

			// The drug name comes from CurrentMED.Medikament.BO.Bezeichnung. Its enabled state
			// follows SaveCommand further down.
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_Medikament), Logic, "CurrentMED.Medikament.BO.Bezeichnung");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_zusatzBemerkung), Logic, "CurrentMED.BO.MedikamentBemerkung");
			// The button next to the drug name runs BrowseMedikamentCommand.
			SetupButtonBinding(FindViewById<Button>(Resource.Id.MedikationEditView_clearMedikament), Logic.BrowseMedikamentCommand);

			SetupSwitchBinding(FindViewById<Switch>(Resource.Id.MedikationEditView_aufDauer), Logic, "CurrentMED.BO.AufDauer");
			// The duration is an int? converted by _intCnv. Its numeric browser was set up in
			// OnCustomizeControls with the range 0 to 300.
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_dauer), Logic, "CurrentMED.BO.Dauer", _intCnv, "int?");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_aufDauerInfo), Logic, "CurrentMED.BO.DauerBemerkung");

			// The field is bound to FachPersonID but shows it through
			// FachPersonNameConverter.DefaultInstance.
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_fp), Logic, "CurrentMED.BO.FachPersonID", DORRIVIK.Shared.FachPersonNameConverter.DefaultInstance, null);

			SetupButtonBinding(FindViewById<Button>(Resource.Id.MedikationEditView_fpBrowse), Logic.BrowseFachPersonCommand);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.MedikationEditView_fpClear), Logic.ClearFachPersonCommand);

			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_fpKomment), Logic, "CurrentMED.BO.FachPersonBemerkung");

			// Each spinner is filled from a list on Logic and bound to an ID property. The drug
			// type spinner is bound into the drug record; the others are bound into CurrentMED.BO.
			SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.MedikationEditView_applikation), Logic.ApplikationList, Logic, "CurrentMED.BO.ApplikationID", true);

			SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.MedikationEditView_richtinfo), Logic.RichtInfoList, Logic, "CurrentMED.BO.RichtInfoID", true);
			SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.MedikationEditView_medikationTyp), Logic.MedikamentTypList, Logic, "CurrentMED.Medikament.BO.MediTypID", true);
			SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.MedikationEditView_medikationArt), Logic.MedikamentArtList, Logic, "CurrentMED.BO.MedikationArtID", true);
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_zusatzErlauterung), Logic, "CurrentMED.BO.Erlaeuterung");

			// The date and time fields are included, and a disabled Android view does not respond
			// to taps, so a read-only record cannot open their pickers.
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_medikationDate), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_medikationTime), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_medikationVonDate), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_medikationVonTime), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_medikationBisDate), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_medikationBisTime), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_Medikament), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_zusatzBemerkung), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.MedikationEditView_aufDauer), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_dauer), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_aufDauerInfo), Logic, "SaveCommand.Enabled", false);

			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_fp), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.MedikationEditView_fpBrowse), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.MedikationEditView_fpClear), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_fpKomment), Logic, "SaveCommand.Enabled", false);

			// The preparation spinner follows SaveCommand like the other fields.
			SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.MedikationEditView_richtinfo), Logic, "SaveCommand.Enabled", false);
			// The drug type and drug form are always read-only here, whatever the save state is.
			FindViewById<Spinner>(Resource.Id.MedikationEditView_medikationArt).Enabled = false;
			FindViewById<Spinner>(Resource.Id.MedikationEditView_medikationTyp).Enabled = false;

			// Each planning sub-tab can be turned off on its own by the view logic.
			SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.MedikationEditView_TabButton_Bedarf), Logic, "BedarfFS.Enabled", false);
			// Each FS object's Enabled value is read from Logic. A disabled header cannot be
			// clicked, so the user cannot choose its PlaningType.
			SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.MedikationEditView_TabButtonIntervall), Logic, "IntervallFS.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.MedikationEditView_TabButtonTabelle), Logic, "TabelleFS.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.MedikationEditView_TabButtonTaglich), Logic, "CustomFS.Enabled", false);

			// The on-demand amount and the daily maximum are decimal? values on the
			// PlanDescriptor, converted by _decimalCnv.
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_onDemandMenge), Logic, "CurrentMED.PlanDescriptor.BedarfMenge", _decimalCnv, "decimal?");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_taglichMax), Logic, "CurrentMED.PlanDescriptor.BedarfMaxMenge", _decimalCnv, "decimal?");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_bedarfBemerkung), Logic, "CurrentMED.PlanDescriptor.BedarfBemerkung");

			// These three on-demand fields follow SaveCommand, as the general fields do.
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_onDemandMenge), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_taglichMax), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_bedarfBemerkung), Logic, "SaveCommand.Enabled", false);

			// The interval count is an int?, while the unit and the period below are lookups by
			// ID.
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_InervallAlle), Logic, "CurrentMED.PlanDescriptor.Intervall", _intCnv, "int?");
			SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.MedikationEditView_IntervallEinheit), Logic.EinheitList, Logic, "CurrentMED.PlanDescriptor.IntervallEinheitID", true);
			// The period spinner uses a separate shift binding, fed from SchichtList, for
			// IntervallSchichtID.
			SetupSpinnerSchichtBinding(FindViewById<Spinner>(Resource.Id.MedikationEditView_IntervallZeitraum), Logic.SchichtList, Logic, "CurrentMED.PlanDescriptor.IntervallSchichtID", true);
			var intervallVon = FindViewById<EditText>(Resource.Id.MedikationEditView_IntervallVon);
			intervallVon.Click += (sender, e) =>
			{
				// When no interval start time is set, the picker opens at 12:00.
				if (Logic.CurrentMED.PlanDescriptor.IntervallVon.HasValue)
					new TimePickerDialog(Activity, OnIntervallVonTimeSet, Logic.CurrentMED.PlanDescriptor.IntervallVon.Value.Hours, Logic.CurrentMED.PlanDescriptor.IntervallVon.Value.Minutes, true).Show();
				else
					new TimePickerDialog(Activity, OnIntervallVonTimeSet, 12, 0, true).Show();
			};
			// The nullable time goes through ToDateTime() before it is formatted with the time
			// key. The picker above writes the new value through OnIntervallVonTimeSet.
			SetupSetterBinding(intervallVon, Logic, "CurrentMED.PlanDescriptor.IntervallVon", (TimeSpan? datum, EditText et) => et.Text = _dateTimeCnv.Convert(datum.ToDateTime(), "time", null));
			var intervallBis = FindViewById<EditText>(Resource.Id.MedikationEditView_IntervallBis);
			intervallBis.Click += (sender, e) =>
			{
				if (Logic.CurrentMED.PlanDescriptor.IntervallBis.HasValue)
					new TimePickerDialog(Activity, OnIntervallBisTimeSet, Logic.CurrentMED.PlanDescriptor.IntervallBis.Value.Hours, Logic.CurrentMED.PlanDescriptor.IntervallBis.Value.Minutes, true).Show();
				else
					new TimePickerDialog(Activity, OnIntervallBisTimeSet, 12, 0, true).Show();
			};
			// The interval end is rendered the same way as the interval start.
			SetupSetterBinding(intervallBis, Logic, "CurrentMED.PlanDescriptor.IntervallBis", (TimeSpan? datum, EditText et) => et.Text = _dateTimeCnv.Convert(datum.ToDateTime(), "time", null));
			// The interval amount is a decimal?, in the 0 to 100 range set up in
			// OnCustomizeControls.
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_IntervallMenge), Logic, "CurrentMED.PlanDescriptor.IntervallMenge", _decimalCnv, "decimal?");
			SetupSwitchBinding(FindViewById<Switch>(Resource.Id.MedikationEditView_IntervallZeitpunkt), Logic, "CurrentMED.PlanDescriptor.IntervallZeitPunkt");
			// Every interval control follows SaveCommand.
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_InervallAlle), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.MedikationEditView_IntervallEinheit), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.MedikationEditView_IntervallZeitraum), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_IntervallVon), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_IntervallBis), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_IntervallMenge), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.MedikationEditView_IntervallZeitpunkt), Logic, "SaveCommand.Enabled", false);

			// Each weekday switch maps to one Tabelle flag on the PlanDescriptor, from Monday to
			// Sunday.
			SetupSwitchBinding(FindViewById<Switch>(Resource.Id.MedikationEditView_tableMo), Logic, "CurrentMED.PlanDescriptor.TabelleMo");
			SetupSwitchBinding(FindViewById<Switch>(Resource.Id.MedikationEditView_tableDi), Logic, "CurrentMED.PlanDescriptor.TabelleDi");
			SetupSwitchBinding(FindViewById<Switch>(Resource.Id.MedikationEditView_tableMi), Logic, "CurrentMED.PlanDescriptor.TabelleMi");
			SetupSwitchBinding(FindViewById<Switch>(Resource.Id.MedikationEditView_tableDo), Logic, "CurrentMED.PlanDescriptor.TabelleDo");
			SetupSwitchBinding(FindViewById<Switch>(Resource.Id.MedikationEditView_tableFr), Logic, "CurrentMED.PlanDescriptor.TabelleFr");
			SetupSwitchBinding(FindViewById<Switch>(Resource.Id.MedikationEditView_tableSa), Logic, "CurrentMED.PlanDescriptor.TabelleSa");
			SetupSwitchBinding(FindViewById<Switch>(Resource.Id.MedikationEditView_tableSo), Logic, "CurrentMED.PlanDescriptor.TabelleSo");
			// Every weekday switch follows SaveCommand.
			SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.MedikationEditView_tableMo), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.MedikationEditView_tableDi), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.MedikationEditView_tableMi), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.MedikationEditView_tableDo), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.MedikationEditView_tableFr), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.MedikationEditView_tableSa), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.MedikationEditView_tableSo), Logic, "SaveCommand.Enabled", false);

			// The today and add-day buttons run their commands. The sub-tab code sets their
			// visibility, while their enabled state follows SaveCommand.
			SetupButtonBinding(FindViewById<Button>(Resource.Id.MedikationEditView_buttonToday), Logic.TodayCommand);
			SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.MedikationEditView_buttonToday), Logic, "SaveCommand.Enabled", false);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.MedikationEditView_buttonAddCustomDay), Logic.AddCustomDayCommand);
			SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.MedikationEditView_buttonAddCustomDay), Logic, "SaveCommand.Enabled", false);

			// ForceLNVisible sits on CurrentMED, while PBOn below is a property of the logic
			// itself.
			SetupSwitchBinding(FindViewById<Switch>(Resource.Id.MedikationEditView_ForceLNVisible), Logic, "CurrentMED.ForceLNVisible");
			SetupSwitchBinding(FindViewById<Switch>(Resource.Id.MedikationEditView_pbEintragSwitch), Logic, "PBOn");

			// The event spinner and its comment are bound into CurrentMED.Pflegebericht.BO.
			SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.MedikationEditView_ereigniss), Logic.EreignisList, Logic, "CurrentMED.Pflegebericht.BO.EreignisCode", true);
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_ereignisKomment), Logic, "CurrentMED.Pflegebericht.BO.EreignisBemerkung");

			// The ReiterTyp spinner uses its own binding, fed from ReiterTypList, for
			// BO.ReiterTypID.
			SetupSpinnerReiterTypBinding(FindViewById<Spinner>(Resource.Id.MedikationEditView_reitertypSpinner), Logic.ReiterTypList, Logic, "CurrentMED.BO.ReiterTypID", true);

			SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.MedikationEditView_ForceLNVisible), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.MedikationEditView_pbEintragSwitch), Logic, "SaveCommand.Enabled", false);

			// The event spinner is enabled only when both the care-report section and SaveCommand
			// are enabled. One binding for each source keeps it right when either value changes,
			// and each reads the other's current value.
			SetupSetterBinding(FindViewById<Spinner>(Resource.Id.MedikationEditView_ereigniss), Logic, "PflegeberichtFS.Enabled", (bool pfs, Spinner et) => et.Enabled = pfs && Logic.SaveCommand.Enabled);
			SetupSetterBinding(FindViewById<Spinner>(Resource.Id.MedikationEditView_ereigniss), Logic, "SaveCommand.Enabled", (bool se, Spinner et) => et.Enabled = se && Logic.PflegeberichtFS.Enabled);
			// The event spinner and its label are hidden together while PBEreignisFS.Visible is
			// false.
			SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.MedikationEditView_ereigniss), Logic, "PBEreignisFS.Visible", false);
			SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.MedikationEditView_ereignisLabel), Logic, "PBEreignisFS.Visible", false);
			// Same two-source rule as the event spinner above.
			SetupSetterBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_ereignisKomment), Logic, "PflegeberichtFS.Enabled", (bool pfs, EditText et) => et.Enabled = pfs && Logic.SaveCommand.Enabled);
			SetupSetterBinding(FindViewById<EditText>(Resource.Id.MedikationEditView_ereignisKomment), Logic, "SaveCommand.Enabled", (bool se, EditText et) => et.Enabled = se && Logic.PflegeberichtFS.Enabled);

			// The ReiterTyp spinner follows SaveCommand.
			SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.MedikationEditView_reitertypSpinner), Logic, "SaveCommand.Enabled", false);

			// The initial sub-tab is selected under the flag, so it does not write PlaningType
			// back. This must run before the PropertyChanged subscription below.
			_planingTabChanging = true;
			SetupTabsAndPlaningGrids();
			_planingTabChanging = false;

			Logic.PropertyChanged += Logic_PropertyChanged;
		}

		/// <summary>
		/// e.Date is the picked day as a DateTime, already in DateTime's month numbering, so the
		/// month taken off when the picker opened is not added back here.
		/// </summary>
		private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
		{
			Logic.CurrentMED.MedikationDate = e.Date;
		}

		/// <summary>
		/// e.HourOfDay runs from 0 to 23, in line with the 24-hour picker.
		/// </summary>
		private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
		{
			// Seconds are always 0, because the picker only gives hours and minutes. This applies
			// to all the time setters below.
			Logic.CurrentMED.MedikationTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
		}

		/// <summary>
		/// Writes only the start date. The start time has its own setter, OnVonTimeSet.
		/// </summary>
		private void OnVonDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
		{
			Logic.CurrentMED.VonDate = e.Date;
		}

		private void OnVonTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
		{
			Logic.CurrentMED.VonTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
		}

		/// <summary>
		/// Writes only the end date. Once BisDate has a value, the next tap on the end date opens
		/// on it rather than on today.
		/// </summary>
		private void OnBisDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
		{
			Logic.CurrentMED.BisDate = e.Date;
		}

		/// <summary>
		/// Writes only the end time part. The end date keeps its own setter, OnBisDateSet.
		/// </summary>
		private void OnBisTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
		{
			Logic.CurrentMED.BisTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
		}

		/// <summary>
		/// Once IntervallVon has a value, the next tap opens at this time instead of the 12:00
		/// fallback. For example, picking 8:30 stores a TimeSpan of 08:30:00.
		/// </summary>
		private void OnIntervallVonTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
		{
			Logic.CurrentMED.PlanDescriptor.IntervallVon = new TimeSpan(e.HourOfDay, e.Minute, 0);
		}

		private void OnIntervallBisTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
		{
			// As for the interval start, a set IntervallBis replaces the 12:00 fallback on the
			// next tap.
			Logic.CurrentMED.PlanDescriptor.IntervallBis = new TimeSpan(e.HourOfDay, e.Minute, 0);
		}

		/// <summary>
		/// List rows are recycled, so the old bindings on each reused view are removed before the
		/// new item is bound. Without that, edits would reach items that have scrolled out of view.
		/// </summary>
		private View RenderZTItem(DORRIVIK.Shared.PlaningDescriptor.PlaningTimeTableItem item, int position, IEnumerable<DORRIVIK.Shared.PlaningDescriptor.PlaningTimeTableItem> items, View convertView, ViewGroup parent)
		{
			// A new row layout is inflated only when the list has none to recycle. Otherwise the
			// old view is reused and rebound below.
			if (convertView == null)
				convertView = Activity.LayoutInflater.Inflate(Resource.Layout.Frag_MedikationPlanningZeitTabelleItem, null);

			var schichtVW = convertView.FindViewById<TextView>(Resource.Id.MedikationPlanningZeitTabelleItem_schicht);
			// The shift text is assigned directly on every render, so a recycled row shows its
			// current item's shift without any binding to remove.
			schichtVW.Text = _schichtToStringCnv.Convert(item.SchichtID, null, System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
			UICustMgr.CustomizeElement(this, schichtVW, null, null, "MedikationDialog", "cdotGrid1", "bezeichnung");

			var von = convertView.FindViewById<TextView>(Resource.Id.MedikationPlanningZeitTabelleItem_von);
			RemoveBindings(von);
			// The first lambda receives the item's current Von and a completion callback. The
			// picker's set handler passes the picked hours and minutes, with zero seconds, to
			// editordone. The second lambda renders the value into the view.
			SetupBrowserBinding<TimeSpan?>(von, item, "Von", (existingvalue, editordone) =>
			{
				// An empty time opens the picker at the current time.
				if (existingvalue.HasValue)
					new TimePickerDialog(Activity, (sender, e) => editordone(new TimeSpan(e.HourOfDay, e.Minute, 0)), existingvalue.Value.Hours, existingvalue.Value.Minutes, true).Show();
				else
				{
					// The fallback uses the local current time of day.
					var aktdate = DateTime.Now;
					new TimePickerDialog(Activity, (sender, e) => editordone(new TimeSpan(e.HourOfDay, e.Minute, 0)), aktdate.Hour, aktdate.Minute, true).Show();
				}
			}, (v, datum) =>
			{
				// A view that is not a TextView is left unchanged, and a null time clears the
				// text.
				if (v is TextView)
				{
					if (datum.HasValue)
						((TextView)v).Text = _dateTimeCnv.Convert(datum.ToDateTime(), "time", null);
					else
						((TextView)v).Text = null;
				}
			});
			// The row cells follow SaveCommand like the form fields, so a read-only record shows a
			// read-only time table.
			SetupViewEnabledBinding(von, Logic , "SaveCommand.Enabled", false);
			UICustMgr.CustomizeElement(this, von, null, null, "MedikationDialog", "cdotGrid1", "zeit_von");
			
			var bis = convertView.FindViewById<TextView>(Resource.Id.MedikationPlanningZeitTabelleItemd_bis);
			RemoveBindings(bis);
			// Bis uses the same picker, fallback to the current time and rendering as Von.
			SetupBrowserBinding<TimeSpan?>(bis, item, "Bis", (existingvalue, editordone) =>
			{
				if (existingvalue.HasValue)
					new TimePickerDialog(Activity, (sender, e) => editordone(new TimeSpan(e.HourOfDay, e.Minute, 0)), existingvalue.Value.Hours, existingvalue.Value.Minutes, true).Show();
				else
				{
					var aktdate = DateTime.Now;
					new TimePickerDialog(Activity, (sender, e) => editordone(new TimeSpan(e.HourOfDay, e.Minute, 0)), aktdate.Hour, aktdate.Minute, true).Show();
				}
			}, (v, datum) =>
			{
				if (v is TextView)
				{
					if (datum.HasValue)
						((TextView)v).Text = _dateTimeCnv.Convert(datum.ToDateTime(), "time", null);
					else
						((TextView)v).Text = null;
				}
			});
			SetupViewEnabledBinding(bis, Logic, "SaveCommand.Enabled", false);
			UICustMgr.CustomizeElement(this, bis, null, null, "MedikationDialog", "cdotGrid1", "zeit_bis");

			var menge = convertView.FindViewById<EditText>(Resource.Id.MedikationPlanningZeitTabelleItem_Menge);
			RemoveBindings(menge);
			// The amount is bound to the item's Menge through _decimalCnv.
			SetupEditTextBinding(menge, item, "Menge", _decimalCnv, null);
			SetupViewEnabledBinding(menge, Logic, "SaveCommand.Enabled", false);
			UICustMgr.CustomizeElement(this, menge, null, null, "MedikationDialog", "cdotGrid1", "menge");

			// A time-table amount ranges from 0 to 20, with 2 decimals.
			SetupNumericValueBrowser(menge, 0M, 20M, 1M, 2, null, null, "MedikationDialog", "cdotGrid1", "menge");

			var zeitpkt = convertView.FindViewById<Switch>(Resource.Id.MedikationPlanningZeitTabelleItem_Zeitpunkt);
			RemoveBindings(zeitpkt);
			// The Zeitpunkt switch is bound to the item's own Zeitpunkt flag.
			SetupSwitchBinding(zeitpkt, item, "Zeitpunkt");
			SetupViewEnabledBinding(zeitpkt, Logic, "SaveCommand.Enabled", false);
			UICustMgr.CustomizeElement(this, zeitpkt, null, null, "MedikationDialog", "cdotGrid1", "zeitpkt");
			// The same view is returned whether it was inflated or recycled.
			return convertView;
		}

		/// <summary>
		/// Renders one date of the custom plan as a header with a nested read-only list of that
		/// date's slots.
		/// </summary>
		private View RenderCustomHeaderItem(Tuple<DateTime, List<DORRIVIK.Shared.PlaningDescriptor.PlaningCustomTableItem>> item, int position, IEnumerable<Tuple<DateTime, List<DORRIVIK.Shared.PlaningDescriptor.PlaningCustomTableItem>>> items, View convertView, ViewGroup parent)
		{
			if (convertView == null)
				convertView = Activity.LayoutInflater.Inflate(Resource.Layout.Frag_MedikationPlanningCustomHeaderItem, null);

			// ToShortDateString follows the current culture's short date pattern.
			convertView.FindViewById<TextView>(Resource.Id.MedikationPlanningCustomHeaderItem_datum).Text = item.Item1.ToShortDateString();

			// The nested list uses the same ID as the outer custom list. It is looked up inside
			// this row, so it finds the row's own list.
			var tbl = convertView.FindViewById<ListView>(Resource.Id.MedikationEditView_planningCustom);
			// Clears the bindings left by the group this recycled row showed before.
			RemoveBindings(tbl);
			// The nested list gets a fixed height of 20 dp per slot, so it needs no scrolling of
			// its own. For example, 3 slots give 60 dp, converted to pixels and rounded up.
			tbl.LayoutParameters.Height = (int)System.Math.Ceiling(Misc.DpToPx(20 * item.Item2.Count));
			// The ObservableCollection copies the group's list at render time, so slots added to
			// item.Item2 later appear only after the row renders again. The slot objects
			// themselves are shared, not copied.
			SetupListViewBinding(tbl, new ObservableCollection<DORRIVIK.Shared.PlaningDescriptor.PlaningCustomTableItem>(item.Item2), RenderCustomItem, Logic, "");

			// These four calls label the column headings inside the header row. The IDs are the
			// same ones the slot rows use for their cells.
			UICustMgr.CustomizeElement(this, convertView.FindViewById<TextView>(Resource.Id.MedikationPlanningZeitTabelleItem_schicht), "MedikationEditView_CustomZeitraum", "Period", "MedikationDialog", "cdotGrid1", "bezeichnung");
			UICustMgr.CustomizeElement(this, convertView.FindViewById<TextView>(Resource.Id.MedikationPlanningZeitTabelleItem_von), "MedikationEditView_CustomVon", "From", "MedikationDialog", "cdotGrid1", "zeit_von");
			UICustMgr.CustomizeElement(this, convertView.FindViewById<TextView>(Resource.Id.MedikationPlanningZeitTabelleItemd_bis), "MedikationEditView_CustomBis", "To", "MedikationDialog", "cdotGrid1", "zeit_bis");
			UICustMgr.CustomizeElement(this, convertView.FindViewById<TextView>(Resource.Id.MedikationPlanningZeitTabelleItem_Menge), "MedikationEditView_CustomMenge", "Amount", "MedikationDialog", "cdotGrid1", "menge");

			var editbtn = convertView.FindViewById<Button>(Resource.Id.CustomEdit);
			// The tag is replaced on every render, so a recycled button carries the group it now
			// shows.
			editbtn.Tag = new TagContent<Tuple<DateTime, List<Shared.PlaningDescriptor.PlaningCustomTableItem>>>(item);
			// Removing the handler before adding it keeps a recycled row from firing the click
			// twice. The tag holds the current item, so the handler reads the group from the tag
			// rather than from a closure.
			editbtn.Click -= CustomEdit_Click;
			editbtn.Click += CustomEdit_Click;

			return convertView;
		}

		/// <summary>
		/// Clicks from anything other than a View are ignored. The tag must have been set by
		/// RenderCustomHeaderItem.
		/// </summary>
		private void CustomEdit_Click(object sender, EventArgs e)
		{
			View vw = sender as View;
			if (vw == null)
				return;

			// The group is read from the button's tag, which RenderCustomHeaderItem set for this
			// row.
			Tuple<DateTime, List<Shared.PlaningDescriptor.PlaningCustomTableItem>> itm = (vw.Tag as TagContent<Tuple<DateTime, List<Shared.PlaningDescriptor.PlaningCustomTableItem>>>).Content;

			// CustomEditOpen is async void, so this handler returns while the dialog is still
			// open.
			CustomEditOpen(itm);
		}

        /// <summary>
        /// Opens the edit dialog for one custom-day group and, on OK, writes the edited times back
        /// into the flat CustomTabelle. The group's entries are copied first, so a cancelled dialog
        /// leaves the bound items unchanged.
        /// </summary>
        private async void CustomEditOpen(Tuple<DateTime, List<DORRIVIK.Shared.PlaningDescriptor.PlaningCustomTableItem>> itm)
		{
			// Kept in a field so the write-back below can compare each item's date with the group
			// that was opened.
			_editedGroup = itm;
			//make copy, create group
			var entries = new List<Shared.PlaningDescriptor.PlaningCustomTableItem>();
			// One fresh copy is made per slot, so a group with three slots yields three copies.
			// Only SchichtID, Von, Bis and Menge are carried over.
			foreach (var e in itm.Item2)
			{
				entries.Add(new Shared.PlaningDescriptor.PlaningCustomTableItem()
				{
					SchichtID = e.SchichtID,
					Von = e.Von,
					Bis = e.Bis,
					Menge = e.Menge
				});
			}
			// The dialog works on this copy only; the real items are touched only after the result
			// comes back as OK.
			var tmpgroup = new CustomEditGroup()
			{
				Date = itm.Item1,
				Entries = entries
			};

			// The dialog is built on the hosting activity.
			PlaningCustomEntryDialog ced = new PlaningCustomEntryDialog(Activity);

			// The method waits here until the dialog closes, after its caller has already
			// returned.
			var result = await ced.ShowDialogAsync(tmpgroup);
			// Any result other than OK drops the copy and changes nothing.
			if(result.Result == DialogResultEnum.Ok)
			{ 
				//updated group => update item in collection
				//get item in collection
				foreach (var newitm in Logic.CurrentMED.PlanDescriptor.CustomTabelle)
				{
					//get corresponding tmp item
					var copyitm = tmpgroup.Entries.FirstOrDefault(x => x.SchichtID == newitm.SchichtID);
					// Items whose shift has no entry in the edited group are left as they are.
					// When several copies share a SchichtID, FirstOrDefault uses only the first of
					// them.
					if (copyitm != null)
					{
						//set new values in item for DB
						newitm.Von = newitm.Von.Date + copyitm.VonTime;
						// The end is rebuilt on the start's date, not on its own. For example, a
						// slot from 22:00 to 06:00 next day, edited to 08:00 and 10:00, ends on
						// the start date at 10:00, and the check below adds no day.
						newitm.Bis = newitm.Von.Date + copyitm.BisTime;
						// Moving the from-time past the to-time on the same date means the slot
						// crosses midnight, so the to-time is pushed one day later. With from
						// 22:00 and to 06:00 on the same date, the to-time becomes 06:00 on the
						// next day.
						if (newitm.Von > newitm.Bis)
							newitm.Bis = newitm.Bis.Add(new TimeSpan(1, 0, 0, 0));
						//only set menge if same date as edited group
						if (newitm.Von.Date == _editedGroup.Item1)
						{
							// The amount is only written to items on the edited group's date.
							// Times, by contrast, are written to that shift on all days.
							newitm.Menge = copyitm.Menge;
						}
					}
				}
			}
		}

		/// <summary>
		/// Renders a slot of a custom day for display only. Editing goes through the header's edit
		/// button, so the per-row edit button is hidden.
		/// </summary>
		private View RenderCustomItem(DORRIVIK.Shared.PlaningDescriptor.PlaningCustomTableItem item, int position, IEnumerable<DORRIVIK.Shared.PlaningDescriptor.PlaningCustomTableItem> items, View convertView, ViewGroup parent)
		{
			// A new row is inflated only when no recycled row is given.
			if (convertView == null)
				convertView = Activity.LayoutInflater.Inflate(Resource.Layout.Frag_MedikationPlanningCustomTableItem, null);

			var schichtVW = convertView.FindViewById<TextView>(Resource.Id.MedikationPlanningZeitTabelleItem_schicht);
			// The shift text is set directly, as in the time-table rows.
			schichtVW.Text = _schichtToStringCnv.Convert(item.SchichtID, null, System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
			UICustMgr.CustomizeElement(this, schichtVW, null, null, "MedikationDialog", "cdotGrid1", "bezeichnung");

			var von = convertView.FindViewById<TextView>(Resource.Id.MedikationPlanningZeitTabelleItem_von);
			// Bindings of a recycled cell are removed before the new slot is bound.
			RemoveBindings(von);
			// One-way binding: the cell only displays Von and never writes it.
			SetupSetterBinding(von, item, "Von", (DateTimeOffset value, TextView v) =>
			{
				// Times are shown in the device's local time zone.
				v.Text = _dateTimeCnv.Convert(value.LocalDateTime, "time", null);
			});
			UICustMgr.CustomizeElement(this, von, null, null, "MedikationDialog", "cdotGrid1", "zeit_von");

			var bis = convertView.FindViewById<TextView>(Resource.Id.MedikationPlanningZeitTabelleItemd_bis);
			RemoveBindings(bis);
			SetupSetterBinding(bis, item, "Bis", (DateTimeOffset value, TextView v) =>
			{
				// Bis is rendered the same way as Von, in local time.
				v.Text = _dateTimeCnv.Convert(value.LocalDateTime, "time", null);
			});
			UICustMgr.CustomizeElement(this, bis, null, null, "MedikationDialog", "cdotGrid1", "zeit_bis");

			var menge = convertView.FindViewById<TextView>(Resource.Id.MedikationPlanningZeitTabelleItem_Menge);
			RemoveBindings(menge);
			SetupSetterBinding(menge, item, "Menge", (decimal value, TextView v) =>
			{
				// decimal.ToString uses the current culture's separator and keeps the stored
				// scale, so a Menge of 2.50 prints with two decimals.
				v.Text = value.ToString();
			});
			UICustMgr.CustomizeElement(this, menge, null, null, "MedikationDialog", "cdotGrid1", "menge");

			// The per-row edit button is hidden on every render, including recycled rows.
			convertView.FindViewById<ImageView>(Resource.Id.MedikationPlanningZeitTabelleItem_editBtn).Visibility = ViewStates.Gone;

			return convertView;
		}
	}
}
