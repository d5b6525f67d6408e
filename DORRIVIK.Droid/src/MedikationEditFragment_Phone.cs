/*
 * Builds and binds the phone edit screen for one medication entry held by a MedikationEditVL.
 * OnCreateRootView inflates the layout and registers two tab groups: the three top-level tabs, and
 * the four planning sub-tabs under the group id "PlaningType". When the view logic reports a new
 * CurrentMED, Logic_PropertyChanged selects the sub-tab that matches the stored PlaningType, with
 * _planingTabChanging set so that OnTabSwitched doesn't write that type back, and it rebinds the
 * time-table and grouped custom-day lists; a user click on a sub-tab instead writes the new
 * PlaningType into the entry. OnCustomizeControls hands every control to UICustMgr,
 * OnCreateBindings wires fields, pickers and commands to property paths on the logic, and the
 * picker callbacks write the chosen date or time back into CurrentMED. Custom-day groups are
 * edited on copies in a dialog and merged back into the entry only when that dialog returns Ok.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Android;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;


namespace DORRIVIK.Droid
{
	/// <summary>
	/// The Activity attribute sets the label and icon and asks the window to pan rather than resize
	/// when the soft keyboard opens, leaving the keyboard state unchanged. The registration
	/// attribute below lists this class under the key "MEDIKATION_EDIT" for DeviceFormEnum.Phone on
	/// DevicePlatformEnum.Android.
	/// </summary>
	[Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = Android.Views.SoftInput.AdjustPan | Android.Views.SoftInput.StateUnchanged)]
	[ViewRegistrationAttribute("MEDIKATION_EDIT", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
	public class MedikationEditFragment_Phone : EDKMFragmentBase
	{
		/// <summary>
		/// Header buttons of the three top-level tabs, each paired with one of the content views
		/// below in OnCreateRootView.
		/// </summary>
		Button _TabGeneralButton;
		Button _TabPlanningButton;
		Button _TabOptionsButton;

		/// <summary>
		/// Content views of the top-level tabs, looked up by id in OnCreateRootView and shown or
		/// hidden through RegisterTabs.
		/// </summary>
		View _vTabGeneral;
		View _vTabPlanning;
		View _vTabOptions;

		/// <summary>
		/// Header buttons of the planning sub-tabs. OnTabSwitched compares the clicked header by
		/// reference against these four fields to choose the PlaningTypeEnum value, so each must
		/// hold the same instance that was registered.
		/// </summary>
		Button _SubTabOnDemandButton;
		Button _SubTabIntervalButton;
		Button _SubTabTableButton;
		Button _SubTabCustomButton;

		/// <summary>
		/// Content views of the planning sub-tabs, registered with the buttons above in the
		/// "PlaningType" group.
		/// </summary>
		View _vSubTabOnDemand;
		View _vSubTabInterval;
		View _vSubTabTable;
		View _vSubTabCustom;

		/// <summary>
		/// Stays false until the two list bindings have been created once, so the first CurrentMED
		/// skips RemoveBindings, since there is nothing to remove yet.
		/// </summary>
		bool _init = false;
		/// <summary>
		/// True only while Logic_PropertyChanged selects a sub-tab through code. OnTabSwitched
		/// checks it, so restoring the stored tab for a newly loaded entry never writes a
		/// PlaningType back into that entry.
		/// </summary>
		bool _planingTabChanging = false;
		/// <summary>
		/// The date group most recently opened by CustomEditOpen. Its date (Item1) decides which
		/// entries take the edited amount once the dialog closes with Ok.
		/// </summary>
		Tuple<DateTime, List<DORRIVIK.Shared.PlaningDescriptor.PlaningCustomTableItem>> _editedGroup;

		/// <summary>
		/// Subscribes to PropertyChanged before the logic is returned, so the first CurrentMED
		/// change already reaches Logic_PropertyChanged.
		/// </summary>
		protected override ViewLogicBase CreateViewLogic()
		{
			var vl = new MedikationEditVL();
			vl.PropertyChanged += Logic_PropertyChanged;
			return vl;
		}

		/// <summary>
		/// Hides the base property with a typed view of the same object; the cast matches the
		/// instance created in CreateViewLogic.
		/// </summary>
		protected new MedikationEditVL Logic
		{
			get => (MedikationEditVL)base.Logic;
		}

		/// <summary>
		/// The tab content views must be found here before RegisterTabs is called, because each
		/// header button is paired with its content view at registration.
		/// </summary>
		protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
		{
			View root = inflater.Inflate(Resource.Layout.medikation_edit_phone, null);

			_TabGeneralButton = root.FindViewById<Button>(Resource.Id.btnTAllgemeine);
			_TabPlanningButton = root.FindViewById<Button>(Resource.Id.btnTPlanung);
			_TabOptionsButton = root.FindViewById<Button>(Resource.Id.btnTOptionen);

			_vTabGeneral = root.FindViewById<View>(Resource.Id.svOptionen);
			_vTabPlanning = root.FindViewById<View>(Resource.Id.svPlanung);
			_vTabOptions = root.FindViewById<View>(Resource.Id.svOptionenVars);

			// Called without a group id, this forms the top-level tab group, kept apart from the
			// sub-tab group registered below.
			RegisterTabs((_TabGeneralButton, _vTabGeneral),
						 (_TabPlanningButton, _vTabPlanning),
						 (_TabOptionsButton, _vTabOptions));

			_vSubTabOnDemand = root.FindViewById<View>(Resource.Id.tabBedarf);
			_vSubTabInterval = root.FindViewById<View>(Resource.Id.tabIntervall);
			_vSubTabTable = root.FindViewById<View>(Resource.Id.tabTabelle);
			_vSubTabCustom = root.FindViewById<View>(Resource.Id.tabTaglich);

			_SubTabOnDemandButton = root.FindViewById<Button>(Resource.Id.btnTBedarf);
			_SubTabIntervalButton = root.FindViewById<Button>(Resource.Id.btnTIntervall);
			_SubTabTableButton = root.FindViewById<Button>(Resource.Id.btnTTabelle);
			_SubTabCustomButton = root.FindViewById<Button>(Resource.Id.btnTTaglich);

			// The "PlaningType" id names this group; OnTabSwitched and the HandleTabHeaderClick
			// calls in Logic_PropertyChanged use the same string, so all three places have to be
			// changed together.
			RegisterTabs("PlaningType", (_SubTabOnDemandButton, _vSubTabOnDemand),
										(_SubTabIntervalButton, _vSubTabInterval),
										(_SubTabTableButton, _vSubTabTable),
										(_SubTabCustomButton, _vSubTabCustom));

			return root;
		}

		/// <summary>
		/// Runs the base tab handling first. Then, for the PlaningType group only, it maps the
		/// clicked header to a PlaningTypeEnum, stores that in CurrentMED.PlanDescriptor and sets
		/// the visibility of the two custom-day add buttons.
		/// </summary>
		protected override void OnTabSwitched(string tabsid, Button clickedheader)
		{
			base.OnTabSwitched(tabsid, clickedheader);

			// Clicks in the top-level tab group only get the base handling.
			if (tabsid == "PlaningType")
			{
				// While Logic_PropertyChanged is restoring a stored tab, the whole block is
				// skipped; that handler then sets the add-button visibility itself. Only a real
				// user click changes the entry's PlaningType.
				if (!_planingTabChanging)
				{
					if (clickedheader == _SubTabOnDemandButton)
					{
						// Without a current entry the tab still switches and the buttons are still
						// hidden; only the write to the entry is left out.
						if (Logic?.CurrentMED != null)
						{
							Logic.CurrentMED.PlanDescriptor.PlaningType = PlaningTypeEnum.Bedarf;
						}
						// The two custom-day add buttons belong to the Custom sub-tab, so every
						// other branch hides them.
						FindViewById<Button>(Resource.Id.buttonAddCustomDay).Visibility = ViewStates.Gone;
						FindViewById<Button>(Resource.Id.btnAddToday).Visibility = ViewStates.Gone;
					}
					else if (clickedheader == _SubTabIntervalButton)
					{
						if (Logic?.CurrentMED != null)
						{
							Logic.CurrentMED.PlanDescriptor.PlaningType = PlaningTypeEnum.Intervall;
						}
						FindViewById<Button>(Resource.Id.buttonAddCustomDay).Visibility = ViewStates.Gone;
						FindViewById<Button>(Resource.Id.btnAddToday).Visibility = ViewStates.Gone;
					}
					else if (clickedheader == _SubTabTableButton)
					{
						if (Logic?.CurrentMED != null)
						{
							Logic.CurrentMED.PlanDescriptor.PlaningType = PlaningTypeEnum.Tabelle;
						}
						FindViewById<Button>(Resource.Id.buttonAddCustomDay).Visibility = ViewStates.Gone;
						FindViewById<Button>(Resource.Id.btnAddToday).Visibility = ViewStates.Gone;
					}
					else if (clickedheader == _SubTabCustomButton)
					{
						if (Logic?.CurrentMED != null)
						{
							// Only the Custom branch shows the add buttons. For example, when the
							// user taps the Custom header with an entry loaded, PlaningType
							// becomes PlaningTypeEnum.Custom and both buttons turn visible.
							Logic.CurrentMED.PlanDescriptor.PlaningType = PlaningTypeEnum.Custom;
						}
						FindViewById<Button>(Resource.Id.buttonAddCustomDay).Visibility = ViewStates.Visible;
						FindViewById<Button>(Resource.Id.btnAddToday).Visibility = ViewStates.Visible;
					}
				}
			}

		}

		/// <summary>
		/// Reacts only to a new CurrentMED. It selects the sub-tab for the stored PlaningType and
		/// binds the time-table and custom-day lists of that entry.
		/// </summary>
		private void Logic_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Every other property name is ignored, so the tab and the lists change only when the
			// whole entry is replaced.
			if (e.PropertyName == nameof(MedikationEditVL.CurrentMED))
			{
				// A null CurrentMED leaves the selected sub-tab and the existing list bindings as
				// they are.
				if (Logic.CurrentMED != null)
				{

					// The switch has no default branch, so a PlaningType outside these four
					// selects no tab and leaves the add buttons as they were.
					switch (Logic.CurrentMED.PlanDescriptor.PlaningType)
					{
						case PlaningTypeEnum.Bedarf:
							{
								// The flag wraps the programmatic header click so that
								// OnTabSwitched ignores it. For example, a loaded entry with
								// Tabelle sets the flag, clicks _SubTabTableButton, hides both add
								// buttons here and clears the flag again.
								_planingTabChanging = true;
								this.HandleTabHeaderClick("PlaningType", _SubTabOnDemandButton);
								FindViewById<Button>(Resource.Id.buttonAddCustomDay).Visibility = ViewStates.Gone;
								FindViewById<Button>(Resource.Id.btnAddToday).Visibility = ViewStates.Gone;
								_planingTabChanging = false;
							}
							break;
						case PlaningTypeEnum.Intervall:
							{
								_planingTabChanging = true;
								this.HandleTabHeaderClick("PlaningType", _SubTabIntervalButton);
								FindViewById<Button>(Resource.Id.buttonAddCustomDay).Visibility = ViewStates.Gone;
								FindViewById<Button>(Resource.Id.btnAddToday).Visibility = ViewStates.Gone;
								_planingTabChanging = false;
							}
							break;
						case PlaningTypeEnum.Tabelle:
							{
								_planingTabChanging = true;
								this.HandleTabHeaderClick("PlaningType", _SubTabTableButton);
								FindViewById<Button>(Resource.Id.buttonAddCustomDay).Visibility = ViewStates.Gone;
								FindViewById<Button>(Resource.Id.btnAddToday).Visibility = ViewStates.Gone;
								_planingTabChanging = false;
							}
							break;
						case PlaningTypeEnum.Custom:
							{
								_planingTabChanging = true;
								this.HandleTabHeaderClick("PlaningType", _SubTabCustomButton);
								FindViewById<Button>(Resource.Id.buttonAddCustomDay).Visibility = ViewStates.Visible;
								FindViewById<Button>(Resource.Id.btnAddToday).Visibility = ViewStates.Visible;
								_planingTabChanging = false;
							}
							break;
					}

					// The list bindings are created for each non-null CurrentMED, on that entry's
					// ZeitTabelle and CustomTabelleGrouped collections; the bindings of the previous
					// entry are removed first.
					if (_init)
					{
						// The old entry's collections are unbound from the two list views before
						// the new entry's collections are bound, so that rows stop following the
						// previous entry.
						RemoveBindings(FindViewById<ListView>(Resource.Id.lvTabelle_Items));
						RemoveBindings(FindViewById<ListView>(Resource.Id.lvCustomDaysGroup_Items));
					}
					// Set before the bindings are made, so any later CurrentMED change removes
					// them first.
					_init = true;
					// Binds the entry's ZeitTabelle collection, with one RenderZTItem row per
					// time-table item; the entry itself is passed as the last argument.
					SetupListViewBinding<DORRIVIK.Shared.PlaningDescriptor.PlaningTimeTableItem>(FindViewById<ListView>(Resource.Id.lvTabelle_Items),
																				 Logic.CurrentMED.PlanDescriptor.ZeitTabelle,
																				 RenderZTItem,
																				 Logic.CurrentMED);

					// Binds CustomTabelleGrouped, one RenderCustomHeaderItem row per date with
					// that date's custom items.
					SetupListViewBinding<Tuple<DateTime, List<DORRIVIK.Shared.PlaningDescriptor.PlaningCustomTableItem>>>(FindViewById<ListView>(Resource.Id.lvCustomDaysGroup_Items),
																				 Logic.CurrentMED.PlanDescriptor.CustomTabelleGrouped,
																				 RenderCustomHeaderItem,
																				 Logic.CurrentMED);
				}
			}
		}

		/// <summary>
		/// Each call hands one control to UICustMgr, mostly together with a text key, an English
		/// default text and the form and control names it is listed under. Input controls pass null
		/// for key and text and share the form and control names of their label, so a label and its
		/// field receive the same settings.
		/// </summary>
		protected override void OnCustomizeControls()
		{
			base.OnCustomizeControls();

			// This is the only call here that passes trailing positional arguments (null, false,
			// true) in place of named ones.
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.btnAllahergie), "MedikationView_MedikationAllergie", "Drug allergies",
				"MedikationForm", "btnAllergie", null, false, true);

			UICustMgr.CustomizeElement(this, _TabGeneralButton, "MedikationEditView_Allgemeine", "General");
			UICustMgr.CustomizeElement(this, _TabPlanningButton, "MedikationEditView_Planning", "Planning");
			UICustMgr.CustomizeElement(this, _TabOptionsButton, "MedikationEditView_Optionen", "Options");

			// The key comes from nameof(UITexts.Global_RecordConflict), so renaming that member
			// also changes the key that is looked up.
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblRejected), nameof(UITexts.Global_RecordConflict),
				"This record was rejected by server, because of data conflict. Check data and try to save again.");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMedDatum), "MedikationEditView_Datum", "Date:", formname: "MedikationDialog", controlname: "lblDatum");
			// The date and time parts of the medication date both use control name "dtDatum", so
			// they get the same settings.
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.txtMedikationDatum), null, null, formname: "MedikationDialog", controlname: "dtDatum");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.txtMedikationZeit), null, null, formname: "MedikationDialog", controlname: "dtDatum");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblLimitation), "MedikationEditView_Limitation", "Limitation:");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblVerrechenbar), "MedikationEditView_Verrechenbar", "Billable:");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblVisiertDatum), "MedikationEditView_VisiertDatum", "Visiert am:", formname: "MedikationDialog", controlname: "cdotGrid3", propname: "viesiert_am");


			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMedikamention), "MedikationEditView_Medikament", "Drug:", formname: "MedikationDialog", controlname: "lblMedikament");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.txtMedikament), null, null, formname: "MedikamentFilterUserControl", controlname: "txtFilter");
			UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.btnClearMedFilter), null, null, formname: "MedikamentFilterUserControl", controlname: "txtFilter");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMedikamentKomm), "MedikationEditView_MedikamentKomment", "Drug comment:", formname: "MedikationDialog", controlname: "lblMedikamentKomm");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tbMedikamentKomm), null, null, formname: "MedikationDialog", controlname: "tbMedikamentKomm");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMedVon), nameof(UITexts.MedikationEditView_Von), "From:", formname: "MedikationDialog", controlname: "lblMedVon");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.txtMedikationVonDatum), null, null, formname: "MedikationDialog", controlname: "dtMedVon");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.txtMedikationVonZeit), null, null, formname: "MedikationDialog", controlname: "dtMedVon");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMedBis), nameof(UITexts.MedikationEditView_Bis), "to:", formname: "MedikationDialog", controlname: "lblMedBis");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.txtMedikationBisDatum), null, null, formname: "MedikationDialog", controlname: "dtMedBis");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.txtMedikationBisZeit), null, null, formname: "MedikationDialog", controlname: "dtMedBis");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMedDauer), nameof(UITexts.MedikationEditView_AufDauer), "Long term:", formname: "MedikationDialog", controlname: "chkMedAufDauer");
			UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.cbMedAufDauer), null, null, formname: "MedikationDialog", controlname: "chkMedAufDauer");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMedDauerNumDauer), nameof(UITexts.MedikationEditView_Dauer), "Duration:", formname: "MedikationDialog", controlname: "lblDauer");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtDurationNum), null, null, formname: "MedikationDialog", controlname: "numDauer");
			// The numeric browser for the duration field is registered after its CustomizeElement
			// call, with the same key, default text and form and control names as the
			// lblMedDauerNumDauer label.
			SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.txtDurationNum), 0M, 300M, 1M, 0, nameof(UITexts.MedikationEditView_Dauer), "Duration:", formname: "MedikationDialog", controlname: "lblDauer");
			// The unit label shares control name "lblDauer" with the duration label and field
			// browser.
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMin), nameof(UITexts.Global_Min), "min", formname: "MedikationDialog", controlname: "lblDauer");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMedDauerInfo), nameof(UITexts.MedikationEditView_AufDauerInfo), "Information:", formname: "MedikationDialog", controlname: "lblInformation");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtMedDauerBemerkung), null, null, formname: "MedikationDialog", controlname: "tbInformation");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMedAnordPerson), "MedikationEditView_FachPerson", "Ordered by:", formname: "MedikationDialog", controlname: "lblFachperson");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtMedAnordPerson), null, null, formname: "MedikationDialog", controlname: "cbFachperson");
			UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.btnMedAnordPersonBrowse), null, null, formname: "MedikationDialog", controlname: "cbFachperson");
			UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.btnMedAnordPersonign), null, null, formname: "MedikationDialog", controlname: "cbFachperson");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMedAnordPersonKomm), "MedikationEditView_FachPersonKomment", "Order comment:", formname: "MedikationDialog", controlname: "lblFachpersonKomm");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtMedAnordPersonKomm), null, null, formname: "MedikationDialog", controlname: "tbFachpersonKomm");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMedApplikation), "MedikationEditView_Applikation", "Application:", formname: "MedikationDialog", controlname: "lblApplikation");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbMedApplikation), null, null, formname: "MedikationDialog", controlname: "cbApplikation");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMedRichtL), "MedikationEditView_RichtInfo", "Preparation:", formname: "MedikationDialog", controlname: "cdotLabel6");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.Richtlinien), null, null, formname: "MedikationDialog", controlname: "_cbRichtinfo");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.txt_Medikament), "MedikationEditView_MedikamentTyp", "Drug type:", formname: "MedikationDialog", controlname: "lblMediTyp");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.txt_EinnahmeMedigable), null, null, formname: "MedikationDialog", controlname: "cbMediTyp");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMedArt), "MedikationEditView_MedikationArt", "Drug form:", formname: "MedikationDialog", controlname: "lblMedikationsart");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.txt_ArtMedigable), null, null, formname: "MedikationDialog", controlname: "cbMedikationsart");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMedUmschreibung), "MedikationEditView_Erlauterung", "Explanation:", formname: "MedikationDialog", controlname: "cdotLabel4");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tbMedUmschreibung), null, null, formname: "MedikationDialog", controlname: "tbMedikamentErlauterung");

			// The label and its switch share control name "_visibleInPN".
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMedikamentEintrag), "MedikationEditView_EintragLN", "Force Leistungsnachweis:", formname: "MedikationDialog", controlname: "_visibleInPN");
			UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.cbMedikamentEintrag), null, null, formname: "MedikationDialog", controlname: "_visibleInPN");

			// EintragPflegebericht
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEp), "MedikationEditView_EintragPB", "Entry in Pflegebericht:", formname: "EintragPflegeberichtUserControl", controlname: "lblEintragPflegebericht");
			// The switch shares the control name of its label. The event spinner, the comment
			// field and both of their labels all share "tbPflegebericht".
			UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.ckCreatePB), null, null, formname: "EintragPflegeberichtUserControl", controlname: "lblEintragPflegebericht");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblPBerichtEreignis), "MedikationEditView_Ereignis", "Event:", formname: "EintragPflegeberichtUserControl", controlname: "tbPflegebericht");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.pbcbEreignis), null, null, formname: "EintragPflegeberichtUserControl", controlname: "tbPflegebericht");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblPBerichtBemerkung), "MedikationEditView_EreignisKomment", "Event comment:", formname: "EintragPflegeberichtUserControl", controlname: "tbPflegebericht");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbPBerichtBemerkung), null, null, formname: "EintragPflegeberichtUserControl", controlname: "tbPflegebericht");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblReiterTyp), "MedikationEditView_ReiterTyp", "Reitertyp:", formname: "MedikationDialog", controlname: "btnSaveReiterType");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.btnSaveReiterType), null, null, formname: "MedikationDialog", controlname: "btnSaveReiterType");

			// Planning

			// SubTabs
			UICustMgr.CustomizeElement(this, _SubTabOnDemandButton, "MedikationEditView_Bedarf", "On demand", formname: "MedikationDialog", controlname: "tabBedarf");
			UICustMgr.CustomizeElement(this, _SubTabIntervalButton, "MedikationEditView_Intervall", "Interval", formname: "MedikationDialog", controlname: "tabIntervall");
			UICustMgr.CustomizeElement(this, _SubTabTableButton, "MedikationEditView_Tabelle", "Table", formname: "MedikationDialog", controlname: "tabTabelle");
			UICustMgr.CustomizeElement(this, _SubTabCustomButton, "MedikationEditView_Custom", "Custom", formname: "MedikationDialog", controlname: "tabTaglich");

			// OnDemand
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBedarfRad), "MedikationEditView_BedarfMenge", "Menge:", formname: "MedikationDialog", controlname: "lblBedarfMenge");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtBedarfMenge), null, null, formname: "MedikationDialog", controlname: "numBedarfMenge");
			// The amount field gets its numeric browser right after its CustomizeElement call,
			// with the label's key and names.
			SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.txtBedarfMenge), 0M, 100M, 1.0M, 2, nameof(UITexts.MedikationEditView_BedarfMenge), "Menge:", formname: "MedikationDialog", controlname: "lblBedarfMenge");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBedarfHoled), "MedikationEditView_BedarfTaglMax", "Maximum per day:", formname: "MedikationDialog", controlname: "lblBedarfMax");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txt_BedarfHoled), null, null, formname: "MedikationDialog", controlname: "numBedarfMax");
			SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.txt_BedarfHoled), 0M, 30M, 1.0M, 2, nameof(UITexts.MedikationEditView_BedarfTaglMax), "Maximum per day::", formname: "MedikationDialog", controlname: "lblBedarfMax");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBedarfNotizen), "MedikationEditView_BedarfBemerkung", "Remark:", formname: "MedikationDialog", controlname: "lblBedarfKomm");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txt_BedarfNotizen), null, null, formname: "MedikationDialog", controlname: "tbBedarfKomm");


			// Interval
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblIntervallAlle), "MedikationEditView_IntervallAlle", "Every:", formname: "MedikationDialog", controlname: "lblIntervall");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txt_InterValW), null, null, formname: "MedikationDialog", controlname: "numIntervall");
			SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.txt_InterValW), 0M, 100M, 1.0M, 0, nameof(UITexts.MedikationEditView_IntervallAlle), "Every:", formname: "MedikationDialog", controlname: "lblIntervall");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbIntervall), null, null, formname: "MedikationDialog", controlname: "cbIntervallEinh");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblIntervallRaum), "MedikationEditView_IntervallZeitraum", "Period:", formname: "MedikationDialog", controlname: "lblIntervallZeitraum");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbIntervallRaum), null, null, formname: "MedikationDialog", controlname: "cbIntervallZeitraum");
			// txt_IntervallTo carries the settings of "dtIntervallVon" and txt_IntervallFrom those
			// of "dtIntervallBis". This matches OnCreateBindings, where txt_IntervallTo edits
			// IntervallVon and txt_IntervallFrom edits IntervallBis.
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txt_IntervallTo), null, null, formname: "MedikationDialog", controlname: "dtIntervallVon");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txt_IntervallFrom), null, null, formname: "MedikationDialog", controlname: "dtIntervallBis");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblIntervallMenge), "MedikationEditView_IntervallMenge", "Amount:", formname: "MedikationDialog", controlname: "lblIntervallMenge");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txt_IntervallMenge), null, null, formname: "MedikationDialog", controlname: "numIntervallMenge");
			SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.txt_IntervallMenge), 0M, 100M, 1M, 2, nameof(UITexts.MedikationEditView_IntervallMenge), "Amount:", formname: "MedikationDialog", controlname: "lblIntervallMenge");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblIntervallZeitpunkt), "MedikationEditView_IntervallZeitPunkt", "Exactly:", formname: "MedikationDialog", controlname: "chkIntervallZeitpt");
			UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.cbIntervallZeitpunkt), null, null, formname: "MedikationDialog", controlname: "chkIntervallZeitpt");

			// Table
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblTabLabelMo), "MedikationEditView_TableMo", "Mon", formname: "MedikationDialog", controlname: "chkMo");
			UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.cbTabMo), null, null, formname: "MedikationDialog", controlname: "chkMo");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblTabLabelDi), "MedikationEditView_TableDi", "Tue", formname: "MedikationDialog", controlname: "chkDi");
			UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.cbTabDi), null, null, formname: "MedikationDialog", controlname: "chkDi");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblTabLabelMi), "MedikationEditView_TableMi", "Wed", formname: "MedikationDialog", controlname: "chkMi");
			UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.cbTabMi), null, null, formname: "MedikationDialog", controlname: "chkMi");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblTabLabelDo), "MedikationEditView_TableDo", "Thu", formname: "MedikationDialog", controlname: "chkDo");
			UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.cbTabDo), null, null, formname: "MedikationDialog", controlname: "chkDo");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblTabLabelFr), "MedikationEditView_Tablefr", "Fri", formname: "MedikationDialog", controlname: "chkFr");
			UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.cbTabFr), null, null, formname: "MedikationDialog", controlname: "chkFr");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblTabLabelSa), "MedikationEditView_TableSa", "Sat", formname: "MedikationDialog", controlname: "chkSa");
			UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.cbTabSa), null, null, formname: "MedikationDialog", controlname: "chkSa");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblTabLabelSo), "MedikationEditView_TableSo", "Sun", formname: "MedikationDialog", controlname: "chkSo");
			UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.cbTabSo), null, null, formname: "MedikationDialog", controlname: "chkSo");

		}

		/// <summary>
		/// Most bindings are given as string property paths rooted at Logic, such as
		/// "CurrentMED.BO.Von", so a renamed property in the view logic breaks them without a
		/// compile error; only the paths written with nameof are checked.
		/// </summary>
		protected override void OnCreateBindings()
		{
			base.OnCreateBindings();

			// The progress bar is visible while LongActionInProgress is true on the logic.
			SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.pbLongActionPending), Logic, nameof(Logic.LongActionInProgress));

			SetupButtonBinding(FindViewById<Button>(Resource.Id.btnGoBack), Logic.GoBackCommand);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.btnSave), Logic.SaveCommand);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.btnAllahergie), Logic.AllergyCommand);

			// The conflict label appears only for an entry whose BO.Rejected is true.
			SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblRejected), Logic, "CurrentMED.BO.Rejected");

			// Datum
			var dateEdit = FindViewById<EditText>(Resource.Id.txtMedikationDatum);
			// The handler reads CurrentMED when the field is clicked, so it always opens on the
			// entry that is current at that moment. Android date pickers count months from 0, so a
			// MedikationDate in March (Month 3) opens the picker at month 2.
			dateEdit.Click += (o,e) => 
			{
				var picker = new DatePickerDialog(Activity,
							 OnDateSet,
							 Logic.CurrentMED.MedikationDate.Year,
							 Logic.CurrentMED.MedikationDate.Month - 1,
							 Logic.CurrentMED.MedikationDate.Day);
				picker.Show();
			};
			// Both this field and the time field below follow the same BO.MedikationDatum value,
			// one formatted with "date" and one with "time", so one change updates both.
			SetupSetterBinding<DateTimeOffset, EditText>(dateEdit, Logic, "CurrentMED.BO.MedikationDatum",
				(datum, et) => {
					et.Text = _dateTimeCnv.Convert(datum, "date");
			});
			// Zeit
			var zeitEdit = FindViewById<EditText>(Resource.Id.txtMedikationZeit);
			zeitEdit.Click += (o, e) =>
			{
				// The last argument, true, makes the picker use the 24-hour view.
				var picker = new TimePickerDialog(Activity,
							 OnTimeSet,
							 Logic.CurrentMED.MedikationTime.Hours,
							 Logic.CurrentMED.MedikationTime.Minutes,
							 true);
				picker.Show();
			};
			SetupSetterBinding<DateTimeOffset, EditText>(zeitEdit, Logic, "CurrentMED.BO.MedikationDatum",
				(datum, et) => {
					et.Text = _dateTimeCnv.Convert(datum, "time");
			});
			// VonDatum
			var vonDatumEdit = FindViewById<EditText>(Resource.Id.txtMedikationVonDatum);
			vonDatumEdit.Click += (o, e) =>
			{
				var picker = new DatePickerDialog(Activity,
							 OnVonDateSet,
							 Logic.CurrentMED.VonDate.Year,
							 Logic.CurrentMED.VonDate.Month - 1,
							 Logic.CurrentMED.VonDate.Day);
				picker.Show();
			};
			// The Von date and time fields follow BO.Von in the same way, with "date" and "time"
			// formatting.
			SetupSetterBinding<DateTimeOffset, EditText>(vonDatumEdit, Logic, "CurrentMED.BO.Von",
				(datum, et) => {
					et.Text = _dateTimeCnv.Convert(datum, "date");
			});
			// VonZeit
			var vonZeitEdit = FindViewById<EditText>(Resource.Id.txtMedikationVonZeit);
			vonZeitEdit.Click += (o, e) =>
			{
				var picker = new TimePickerDialog(Activity,
							 OnVonTimeSet,
							 Logic.CurrentMED.Von.Hour,
							 Logic.CurrentMED.Von.Minute,
							 true);
				picker.Show();
			};
			SetupSetterBinding<DateTimeOffset, EditText>(vonZeitEdit, Logic, "CurrentMED.BO.Von",
				(datum, et) =>
				{
					et.Text = _dateTimeCnv.Convert(datum, "time");
				});

			// BisDatum
			var bisDatumEdit = FindViewById<EditText>(Resource.Id.txtMedikationBisDatum);
			bisDatumEdit.Click += (o, e) =>
			{
				// When no end date is set, the picker opens on the current day; new
				// DateTime(ticks) gives a value of unspecified kind with the same clock time as
				// now.
				var dt = new DateTime(DateTime.Now.Ticks);
				if (Logic.CurrentMED.BisDate != null)
				{
					// The nullable end date is unwrapped, and its DateTime part supplies the clock
					// date without the offset.
					dt = ((DateTimeOffset)Logic.CurrentMED.BisDate).DateTime;
				}
				var picker = new DatePickerDialog(Activity,
							 OnBisDateSet,
							 dt.Year,
							 dt.Month - 1,
							 dt.Day);
				picker.Show();
			};
			// Bound as DateTimeOffset?, so the converter receives null while no end is set.
			SetupSetterBinding<DateTimeOffset?, EditText>(bisDatumEdit, Logic, "CurrentMED.BO.Bis",
				(datum, et) => {
					et.Text = _dateTimeCnv.Convert(datum, "date");
				});
			// BisZeit
			var bisZeitEdit = FindViewById<EditText>(Resource.Id.txtMedikationBisZeit);
			// Unlike the end date field, the end time picker reads Bis rather than BisDate and
			// falls back to the current time when it is null.
			bisZeitEdit.Click += (o, e) =>
			{
				var dt = new DateTime(DateTime.Now.Ticks);
				if (Logic.CurrentMED.Bis != null)
				{
					dt = ((DateTimeOffset)Logic.CurrentMED.Bis).DateTime;
				}

				var picker = new TimePickerDialog(Activity,
							 OnBisTimeSet,
							 dt.Hour,
							 dt.Minute,
							 true);
				picker.Show();
			};
			SetupSetterBinding<DateTimeOffset?, EditText>(bisZeitEdit, Logic, "CurrentMED.BO.Bis",
				(datum, et) =>
				{
					et.Text = _dateTimeCnv.Convert(datum, "time");
				});

			// The visa info field and its label are both visible only while AbgVorVisPresent is
			// true.
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtMedikationAnzERD), Logic, "CurrentMED.VisiertInfo");
			SetupViewVisibilityBinding(FindViewById<EditText>(Resource.Id.txtMedikationAnzERD), Logic, "CurrentMED.AbgVorVisPresent");
			SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblVisiertDatum), Logic, "CurrentMED.AbgVorVisPresent");

			SetupSwitchBinding(FindViewById<Switch>(Resource.Id.cbLimitation), Logic, "CurrentMED.Medikament.BO.Limitation");
			SetupSwitchBinding(FindViewById<Switch>(Resource.Id.cbVerrechenbar), Logic, "CurrentMED.Medikament.BO.AbbrechenBar");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtMedikament), Logic, "CurrentMED.Medikament.BO.Bezeichnung");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbMedikamentKomm), Logic, "CurrentMED.BO.MedikamentBemerkung");

			SetupButtonBinding(FindViewById<Button>(Resource.Id.btnClearMedFilter), Logic.BrowseMedikamentCommand);

			SetupSwitchBinding(FindViewById<Switch>(Resource.Id.cbMedAufDauer), Logic, "CurrentMED.BO.AufDauer");
			// The duration text passes through _intCnv with the "int?" parameter, so it goes in
			// and out as an optional whole number.
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtDurationNum), Logic, "CurrentMED.BO.Dauer", _intCnv, "int?");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtMedDauerBemerkung), Logic, "CurrentMED.BO.DauerBemerkung");

			// The stored value is FachPersonID; the field shows it through
			// FachPersonNameConverter.DefaultInstance. The browse and clear buttons below run the
			// logic's commands instead of parsing typed text.
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtMedAnordPerson), Logic, "CurrentMED.BO.FachPersonID", DORRIVIK.Shared.FachPersonNameConverter.DefaultInstance);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.btnMedAnordPersonBrowse), Logic.BrowseFachPersonCommand);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.btnMedAnordPersonign), Logic.ClearFachPersonCommand);
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtMedAnordPersonKomm), Logic, "CurrentMED.BO.FachPersonBemerkung");

			// Each spinner lists the items of a lookup collection from the logic and keeps the
			// selected ID in the path given.
			SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbMedApplikation), Logic.ApplikationList, Logic, "CurrentMED.BO.ApplikationID", true);
			SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.Richtlinien), Logic.RichtInfoList, Logic, "CurrentMED.BO.RichtInfoID", true);
			SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.txt_EinnahmeMedigable), Logic.MedikamentTypList, Logic, "CurrentMED.Medikament.BO.MediTypID", true);
			SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.txt_ArtMedigable), Logic.MedikamentArtList, Logic, "CurrentMED.BO.MedikationArtID", true);
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbMedUmschreibung), Logic, "CurrentMED.BO.Erlaeuterung");

			// Every editable control from here on is enabled only while SaveCommand.Enabled is
			// true, so when saving isn't possible the whole form turns read-only.
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtMedikationDatum), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtMedikationZeit), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtMedikationVonDatum), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtMedikationVonZeit), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtMedikationBisDatum), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtMedikationBisZeit), Logic, "SaveCommand.Enabled", false);

			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtMedikament), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbMedikamentKomm), Logic, "SaveCommand.Enabled", false);

			SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.cbMedAufDauer), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtDurationNum), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtMedDauerBemerkung), Logic, "SaveCommand.Enabled", false);

			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtMedAnordPerson), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.btnMedAnordPersonBrowse), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.btnMedAnordPersonign), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtMedAnordPersonKomm), Logic, "SaveCommand.Enabled", false);

			// These two spinners are turned off outright and have no enabled binding, so they stay
			// disabled whatever SaveCommand does.
			FindViewById<Spinner>(Resource.Id.txt_ArtMedigable).Enabled = false;
			FindViewById<Spinner>(Resource.Id.txt_EinnahmeMedigable).Enabled = false;

			// Planning
			SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.btnTBedarf), Logic, "BedarfFS.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.btnTIntervall), Logic, "IntervallFS.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.btnTTabelle), Logic, "TabelleFS.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.btnTTaglich), Logic, "CustomFS.Enabled", false);

			// OnDemand
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtBedarfMenge), Logic, "CurrentMED.PlanDescriptor.BedarfMenge", _decimalCnv, "decimal?");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txt_BedarfHoled), Logic, "CurrentMED.PlanDescriptor.BedarfMaxMenge", _decimalCnv, "decimal?");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txt_BedarfNotizen), Logic, "CurrentMED.PlanDescriptor.BedarfBemerkung");

			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtBedarfMenge), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txt_BedarfHoled), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txt_BedarfNotizen), Logic, "SaveCommand.Enabled", false);

			// IntervaL
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txt_InterValW), Logic, "CurrentMED.PlanDescriptor.Intervall", _intCnv, "int?");
			SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbIntervall), Logic.EinheitList, Logic, "CurrentMED.PlanDescriptor.IntervallEinheitID", true);
			SetupSpinnerSchichtBinding(FindViewById<Spinner>(Resource.Id.cbIntervallRaum), Logic.SchichtList, Logic, "CurrentMED.PlanDescriptor.IntervallSchichtID", true);

			// The txt_IntervallTo field edits IntervallVon. Its picker opens on the stored time
			// or, when none is set, on 12:00.
			var ivBis = FindViewById<EditText>(Resource.Id.txt_IntervallTo);
			ivBis.Click += (o, e) =>
			{
				if (Logic.CurrentMED.PlanDescriptor.IntervallVon.HasValue)
				{
					var picker = new TimePickerDialog(Activity,
								 OnIntervallVonTimeSet,
								 Logic.CurrentMED.PlanDescriptor.IntervallVon.Value.Hours,
								 Logic.CurrentMED.PlanDescriptor.IntervallVon.Value.Minutes,
								 true);
					picker.Show();
				}
				else
				{
					var picker = new TimePickerDialog(Activity,
								 OnIntervallVonTimeSet,
								 12, 0,
								 true);
					picker.Show();
				}
			};
			// The optional time is turned into a DateTime by ToDateTime and formatted with "time".
			SetupSetterBinding<TimeSpan?, EditText>(ivBis, Logic, "CurrentMED.PlanDescriptor.IntervallVon",
				(datum, et) =>
				{
					et.Text = _dateTimeCnv.Convert(datum.ToDateTime(), "time");
				});

			// The txt_IntervallFrom field edits IntervallBis, with the same 12:00 default when no
			// time is set.
			var ivAb = FindViewById<EditText>(Resource.Id.txt_IntervallFrom);
			ivAb.Click += (o, e) =>
			{
				if (Logic.CurrentMED.PlanDescriptor.IntervallBis.HasValue)
				{
					var picker = new TimePickerDialog(Activity,
								 OnIntervallBisTimeSet,
								 Logic.CurrentMED.PlanDescriptor.IntervallBis.Value.Hours,
								 Logic.CurrentMED.PlanDescriptor.IntervallBis.Value.Minutes,
								 true);
					picker.Show();
				}
				else
				{
					var picker = new TimePickerDialog(Activity,
								 OnIntervallBisTimeSet,
								 12, 0,
								 true);
					picker.Show();
				}
			};
			SetupSetterBinding<TimeSpan?, EditText>(ivAb, Logic, "CurrentMED.PlanDescriptor.IntervallBis",
				(datum, et) =>
				{
					et.Text = _dateTimeCnv.Convert(datum.ToDateTime(), "time");
				});

			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txt_IntervallMenge), Logic, "CurrentMED.PlanDescriptor.IntervallMenge", _decimalCnv, "decimal?");
			SetupSwitchBinding(FindViewById<Switch>(Resource.Id.cbIntervallZeitpunkt), Logic, "CurrentMED.PlanDescriptor.IntervallZeitPunkt");

			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txt_InterValW), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbIntervall), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbIntervallRaum), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txt_IntervallTo), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txt_IntervallFrom), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txt_IntervallMenge), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.cbIntervallZeitpunkt), Logic, "SaveCommand.Enabled", false);

			// Table
			SetupSwitchBinding(FindViewById<Switch>(Resource.Id.cbTabMo), Logic, "CurrentMED.PlanDescriptor.TabelleMo");
			SetupSwitchBinding(FindViewById<Switch>(Resource.Id.cbTabDi), Logic, "CurrentMED.PlanDescriptor.TabelleDi");
			SetupSwitchBinding(FindViewById<Switch>(Resource.Id.cbTabMi), Logic, "CurrentMED.PlanDescriptor.TabelleMi");
			SetupSwitchBinding(FindViewById<Switch>(Resource.Id.cbTabDo), Logic, "CurrentMED.PlanDescriptor.TabelleDo");
			SetupSwitchBinding(FindViewById<Switch>(Resource.Id.cbTabFr), Logic, "CurrentMED.PlanDescriptor.TabelleFr");
			SetupSwitchBinding(FindViewById<Switch>(Resource.Id.cbTabSa), Logic, "CurrentMED.PlanDescriptor.TabelleSa");
			SetupSwitchBinding(FindViewById<Switch>(Resource.Id.cbTabSo), Logic, "CurrentMED.PlanDescriptor.TabelleSo");

			SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.cbTabMo), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.cbTabDi), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.cbTabMi), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.cbTabDo), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.cbTabFr), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.cbTabSa), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.cbTabSo), Logic, "SaveCommand.Enabled", false);


			//Custom
			SetupButtonBinding(FindViewById<Button>(Resource.Id.btnAddToday), Logic.TodayCommand);
			SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.btnAddToday), Logic, "SaveCommand.Enabled", false);

			SetupButtonBinding(FindViewById<Button>(Resource.Id.buttonAddCustomDay), Logic.AddCustomDayCommand);
			SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.buttonAddCustomDay), Logic, "SaveCommand.Enabled", false);

			SetupSwitchBinding(FindViewById<Switch>(Resource.Id.cbMedikamentEintrag), Logic, "CurrentMED.ForceLNVisible");

			// PBOn is a property of the logic itself, not of CurrentMED.
			SetupSwitchBinding(FindViewById<Switch>(Resource.Id.ckCreatePB), Logic, "PBOn");
			SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.pbcbEreignis), Logic.EreignisList, Logic, "CurrentMED.Pflegebericht.BO.EreignisCode", true);
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbPBerichtBemerkung), Logic, "CurrentMED.Pflegebericht.BO.EreignisBemerkung");


			SetupSpinnerReiterTypBinding(FindViewById<Spinner>(Resource.Id.btnSaveReiterType), Logic.ReiterTypList, Logic, "CurrentMED.BO.ReiterTypID", true);

			SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.cbMedikamentEintrag), Logic, "SaveCommand.Enabled", false);

			SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.ckCreatePB), Logic, "SaveCommand.Enabled", false);

			// The event spinner and comment field are enabled only when both
			// PflegeberichtFS.Enabled and SaveCommand.Enabled are true. Each setter binding
			// listens to one of the two and reads the other when it fires. For example, with
			// PflegeberichtFS enabled and saving off the spinner stays disabled; when SaveCommand
			// becomes enabled, the second binding turns it on.
			SetupSetterBinding<bool, Spinner>(FindViewById<Spinner>(Resource.Id.pbcbEreignis), Logic, "PflegeberichtFS.Enabled", (pfs, et) =>
			{
				et.Enabled = pfs && Logic.SaveCommand.Enabled;
			});
			SetupSetterBinding<bool, Spinner>(FindViewById<Spinner>(Resource.Id.pbcbEreignis), Logic, "SaveCommand.Enabled", (se, et) =>
			{
				et.Enabled = se && Logic.PflegeberichtFS.Enabled;
			});
			// The visibility of the event spinner and its label follows PBEreignisFS.Visible on
			// its own, apart from their enabled state.
			SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.pbcbEreignis), Logic, "PBEreignisFS.Visible", false);
			SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblPBerichtEreignis), Logic, "PBEreignisFS.Visible", false);
			SetupSetterBinding<bool, EditText>(FindViewById<EditText>(Resource.Id.tbPBerichtBemerkung), Logic, "PflegeberichtFS.Enabled", (pfs, et) =>
			{
				et.Enabled = pfs && Logic.SaveCommand.Enabled;
			});
			SetupSetterBinding<bool, EditText>(FindViewById<EditText>(Resource.Id.tbPBerichtBemerkung), Logic, "SaveCommand.Enabled", (se, et) =>
			{
				et.Enabled = se && Logic.PflegeberichtFS.Enabled;
			});

			SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.btnSaveReiterType), Logic, "SaveCommand.Enabled", false);

		}

		/// <summary>
		/// The picked date is converted to DateTimeOffset and stored in MedikationDate; the date
		/// and time parts are set by separate callbacks.
		/// </summary>
		private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
		{
			Logic.CurrentMED.MedikationDate = (DateTimeOffset)e.Date;
		}

		private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
		{
			// Seconds are always set to 0, since the picker returns only hours and minutes.
			Logic.CurrentMED.MedikationTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
		}

		private void OnVonDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
		{
			Logic.CurrentMED.VonDate = (DateTimeOffset)e.Date;
		}

		private void OnVonTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
		{
			Logic.CurrentMED.VonTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
		}

		private void OnBisDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
		{
			Logic.CurrentMED.BisDate = (DateTimeOffset)e.Date;
		}

		private void OnBisTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
		{
			Logic.CurrentMED.BisTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
		}

		/// <summary>
		/// The interval start and end times are written into PlanDescriptor rather than into the
		/// entry's own fields.
		/// </summary>
		private void OnIntervallVonTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
		{
			Logic.CurrentMED.PlanDescriptor.IntervallVon = new TimeSpan(e.HourOfDay, e.Minute, 0);
		}

		private void OnIntervallBisTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
		{
			Logic.CurrentMED.PlanDescriptor.IntervallBis = new TimeSpan(e.HourOfDay, e.Minute, 0);
		}

		/// <summary>
		/// List rows are reused, so convertView may already be bound to an earlier item. For that
		/// reason each control has its bindings removed before it is bound to the current item, and
		/// only a missing view is inflated.
		/// </summary>
		private View RenderZTItem(DORRIVIK.Shared.PlaningDescriptor.PlaningTimeTableItem item, int position, IEnumerable<DORRIVIK.Shared.PlaningDescriptor.PlaningTimeTableItem> items, View convertView, ViewGroup parent)
		{
			View view = convertView;
			if (view == null)
			{
				view = Activity.LayoutInflater.Inflate(Resource.Layout.plan_time_table_item_phone, null);
			}

			var lbl = view.FindViewById<TextView>(Resource.Id.lblTabelleBezeichnung);
			// The SchichtID is shown through the converter, with the two-letter UI language code
			// as its culture argument.
			lbl.Text = _schichtToStringCnv.Convert(item.SchichtID, null, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);

			UICustMgr.CustomizeElement(this, lbl, null, null, "MedikationDialog", "cdotGrid1", "bezeichnung");

			var vonDT = view.FindViewById<TextView>(Resource.Id.txtTabelleMedikationVonZeit);
			RemoveBindings(vonDT);
			// The first lambda opens a 24-hour time picker on the stored time, or on the current
			// time when none is stored, and passes the chosen time to editordone. The second
			// lambda formats the value or clears the text when it is null.
			SetupBrowserBinding<TimeSpan?>(vonDT, item, nameof(item.Von),
				(existingvalue, editordone) =>
				{
					EventHandler<TimePickerDialog.TimeSetEventArgs> d = delegate (object sender, TimePickerDialog.TimeSetEventArgs e)
					{
						editordone(new TimeSpan(e.HourOfDay, e.Minute, 0));
					};

					if (existingvalue.HasValue)
					{
						var picker = new TimePickerDialog(Activity,
							   d,
							   existingvalue.Value.Hours,
							   existingvalue.Value.Minutes,
							   true);
						picker.Show();
					}
					else
					{
						var dt = DateTime.Now;
						var picker = new TimePickerDialog(Activity,
							   d,
							   dt.Hour,
							   dt.Minute,
							   true);
						picker.Show();
					}
				},
				(v, datum) =>
				{
					if (v is TextView tv)
					{
						if (datum != null)
						{
							tv.Text = _dateTimeCnv.Convert(datum.ToDateTime(), "time");
						}
						else
						{
							tv.Text = null;
						}
					}
				});
			// Row edits follow SaveCommand.Enabled like the form fields.
			SetupViewEnabledBinding(vonDT, Logic, "SaveCommand.Enabled", false);

			UICustMgr.CustomizeElement(this, vonDT, null, null, "MedikationDialog", "cdotGrid1", "zeit_von");

			var bisDT = view.FindViewById<TextView>(Resource.Id.txtTabelleMedikationBisZeit);
			RemoveBindings(bisDT);
			SetupBrowserBinding<TimeSpan?>(bisDT, item, nameof(item.Bis),
					(existingvalue, editordone) =>
					{
						EventHandler<TimePickerDialog.TimeSetEventArgs> d = delegate (object sender, TimePickerDialog.TimeSetEventArgs e)
						{
							editordone(new TimeSpan(e.HourOfDay, e.Minute, 0));
						};

						if (existingvalue != null)
						{
							var picker = new TimePickerDialog(Activity,
								   d,
								   existingvalue.Value.Hours,
								   existingvalue.Value.Minutes,
								   true);
							picker.Show();
						}
						else
						{
							var dt = DateTime.Now;
							var picker = new TimePickerDialog(Activity,
								   d,
								   dt.Hour,
								   dt.Minute,
								   true);
							picker.Show();
						}
					},
					(v, datum) =>
					{
						if (v is TextView tv)
						{
							if (datum != null)
							{
								tv.Text = _dateTimeCnv.Convert(datum.ToDateTime(), "time");
							}
							else
							{
								tv.Text = null;
							}
						}
					});
			SetupViewEnabledBinding(bisDT, Logic, "SaveCommand.Enabled", false);

			UICustMgr.CustomizeElement(this, bisDT, null, null, "MedikationDialog", "cdotGrid1", "zeit_bis");

			var menEdit = view.FindViewById<EditText>(Resource.Id.txtTabelleMedikationMenge);
			RemoveBindings(menEdit);
			// The amount is converted by _decimalCnv, and its numeric browser is set up under the
			// "menge" column name.
			SetupEditTextBinding<object>(menEdit, item, nameof(item.Menge), _decimalCnv);
			SetupViewEnabledBinding(menEdit, Logic, "SaveCommand.Enabled", false);
			UICustMgr.CustomizeElement(this, menEdit, null, null, "MedikationDialog", "cdotGrid1", "menge");
			SetupNumericValueBrowser(menEdit, 0M, 20M, 1.0M, 2, null, null, formname: "MedikationDialog", controlname: "cdotGrid1", propname: "menge");

			var zrSwitch = view.FindViewById<Switch>(Resource.Id.swZickelZeitPkt);
			RemoveBindings(zrSwitch);
			// The switch is bound to the item's Zeitpunkt flag.
			SetupSwitchBinding(zrSwitch, item, nameof(item.Zeitpunkt));
			SetupViewEnabledBinding(zrSwitch, Logic, "SaveCommand.Enabled", false);
			UICustMgr.CustomizeElement(this, zrSwitch, null, null, "MedikationDialog", "cdotGrid1", "zeitpkt");

			return view;
		}

		/// <summary>
		/// One row for each date group; the date is shown with ToShortDateString, which follows the
		/// current culture.
		/// </summary>
		private View RenderCustomHeaderItem(Tuple<DateTime, List<DORRIVIK.Shared.PlaningDescriptor.PlaningCustomTableItem>> item, int position, IEnumerable<Tuple<DateTime, List<DORRIVIK.Shared.PlaningDescriptor.PlaningCustomTableItem>>> items, View convertView, ViewGroup parent)
		{
			View view = convertView;
			if (view == null)
			{
				view = Activity.LayoutInflater.Inflate(Resource.Layout.plan_custom_header_item_phone, null);
			}

			view.FindViewById<TextView>(Resource.Id.txtPlanCustomDate).Text = item.Item1.ToShortDateString();

			ListView lv = view.FindViewById<ListView>(Resource.Id.lvCustomDaysGroup_Items);

			RemoveBindings(lv);
			// A list nested inside a list row needs a fixed height. The height comes from 16 per
			// entry passed through Misc.DpToPx and rounded up; for example, 3 entries pass 48.
			lv.LayoutParameters.Height = (int)Math.Ceiling(Misc.DpToPx(16 * item.Item2.Count));
			// The inner list binds a new ObservableCollection filled from Item2. That constructor
			// copies the elements, so later additions to Item2 show only when this row is rendered
			// again.
			SetupListViewBinding<DORRIVIK.Shared.PlaningDescriptor.PlaningCustomTableItem>(lv, new System.Collections.ObjectModel.ObservableCollection<DORRIVIK.Shared.PlaningDescriptor.PlaningCustomTableItem>(item.Item2), RenderCustomItem, Logic, "");

			// The header row's column labels get fixed texts from keys, unlike the item rows,
			// which show values.
			UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.lblTabelleBezeichnung), "MedikationEditView_CustomZeitraum", "Period",
				formname: "MedikationDialog", controlname: "cdotGrid1", propname: "bezeichnung");

			UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.txtTabelleMedikationVonZeit), "MedikationEditView_CustomVon", "From",
				formname: "MedikationDialog", controlname: "cdotGrid1", propname: "zeit_von");

			UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.txtTabelleMedikationBisZeit), "MedikationEditView_CustomBis", "To",
				formname: "MedikationDialog", controlname: "cdotGrid1", propname: "zeit_bis");

			UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.txtTabelleMedikationMenge), "MedikationEditView_CustomMenge", "Amount",
				formname: "MedikationDialog", controlname: "cdotGrid1", propname: "menge");

			// The Tag carries the group for CustomEdit_Click. The handler is detached before it is
			// attached, so a reused row never holds it twice.
			View edit = view.FindViewById<Button>(Resource.Id.btnPlaningCustomEntryEdit);
			edit.Tag = new TagContent<Tuple<DateTime, List<DORRIVIK.Shared.PlaningDescriptor.PlaningCustomTableItem>>>(item);
			edit.Click -= CustomEdit_Click;
			edit.Click += CustomEdit_Click;
			

			return view;
		}

		/// <summary>
		/// Takes the group from the clicked view's Tag and opens the editor; a sender that isn't a
		/// View is ignored.
		/// </summary>
		private void CustomEdit_Click(object sender, EventArgs e)
		{
			var v = sender as View;
			if (v == null)
				return;

			var t = v.Tag as TagContent<Tuple<DateTime, List<DORRIVIK.Shared.PlaningDescriptor.PlaningCustomTableItem>>>;
			var it = t.Content;

			CustomEditOpen(it);
		}

		/// <summary>
		/// Copies SchichtID, Von, Bis and Menge of each entry into new items, so the dialog edits
		/// copies; closing it without Ok leaves the entry unchanged. The method is async void, so
		/// the merge below runs later, when the dialog completes.
		/// </summary>
		private async void CustomEditOpen(Tuple<DateTime, List<DORRIVIK.Shared.PlaningDescriptor.PlaningCustomTableItem>> itm)
		{
			_editedGroup = itm;
			var cpy = new List<DORRIVIK.Shared.PlaningDescriptor.PlaningCustomTableItem>();
			foreach(var e in itm.Item2)
			{
				cpy.Add(new DORRIVIK.Shared.PlaningDescriptor.PlaningCustomTableItem() { SchichtID = e.SchichtID, Von = e.Von, Bis = e.Bis, Menge = e.Menge});
			}
			var tmpgroup = new CustomEditGroup() { Date = itm.Item1, Entries = cpy };

			bool ok = false;
			// Phone devices get PlaningCustomEntryDialog_Phone; other devices get
			// PlaningCustomEntryDialog. Both receive the same copied group.
			if (EDKMApplication.Current.IsPhoneDevice)
			{
				var d = new PlaningCustomEntryDialog_Phone(Activity);
				var r = await d.ShowDialogAsync(tmpgroup);
				if (r.Result == Zendanix.Belmerel.Shared.DialogResultEnum.Ok)
				{
					ok = true;
				}
			}
			else
			{
				var d = new PlaningCustomEntryDialog(Activity);
				var r = await d.ShowDialogAsync(tmpgroup);
				if (r.Result == Zendanix.Belmerel.Shared.DialogResultEnum.Ok)
				{
					ok = true;
				}
			}

			if (ok)
			{
				// On Ok the loop covers the whole CustomTabelle, not only the edited date. Each
				// item is matched to the first edited copy with the same SchichtID, so the edited
				// times apply to that SchichtID on every date, while items without a match stay
				// unchanged.
				foreach (var item in Logic.CurrentMED.PlanDescriptor.CustomTabelle)
				{
					var base1 = tmpgroup.Entries.FirstOrDefault(x => x.SchichtID == item.SchichtID);

					if (base1 != null)
					{
						// The start date is kept, the end takes the start date, and only the time
						// of day is replaced with the edited time.
						item.Von = item.Von.Date + base1.VonTime;
						item.Bis = item.Von.Date + base1.BisTime;
						// An end that falls before the start is moved to the next day. For
						// example, with the start at 22:00 on the 5th and an edited end of 06:00,
						// Bis is first the 5th at 06:00 and then becomes the 6th at 06:00.
						if (item.Von > item.Bis)
							item.Bis = item.Bis.Add(new TimeSpan(1, 0, 0, 0));

						// The edited amount is applied only to items whose start date equals the
						// date of the group that was opened.
						if (item.Von.Date == _editedGroup.Item1)
							item.Menge = base1.Menge;
					}
				}
			}
		}

		/// <summary>
		/// Custom item rows are display only: one-way setter bindings show the values, and no
		/// control here writes back to the item.
		/// </summary>
		private View RenderCustomItem(DORRIVIK.Shared.PlaningDescriptor.PlaningCustomTableItem item, int position, IEnumerable<DORRIVIK.Shared.PlaningDescriptor.PlaningCustomTableItem> items, View convertView, ViewGroup parent)
		{
			View view = convertView;
			if (view == null)
			{
				view = Activity.LayoutInflater.Inflate(Resource.Layout.plan_custom_item_phone, null);
			}

			var lbl = view.FindViewById<TextView>(Resource.Id.lblTabelleBezeichnung);
			lbl.Text = _schichtToStringCnv.Convert(item.SchichtID, null, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);

			UICustMgr.CustomizeElement(this, lbl, null, null, "MedikationDialog", "cdotGrid1", "bezeichnung");

			var vonDT = view.FindViewById<TextView>(Resource.Id.txtTabelleMedikationVonZeit);
			RemoveBindings(vonDT);
			SetupSetterBinding<DateTimeOffset, TextView>(vonDT, item, nameof(item.Von),
				(value, v) =>
				{
					// Both times are converted to the device's local time before they are
					// formatted.
					v.Text = _dateTimeCnv.Convert(value.LocalDateTime, "time");
				});

			UICustMgr.CustomizeElement(this, vonDT, null, null, "MedikationDialog", "cdotGrid1", "zeit_von");

			var bisDT = view.FindViewById<TextView>(Resource.Id.txtTabelleMedikationBisZeit);
			RemoveBindings(bisDT);
			SetupSetterBinding<DateTimeOffset, TextView>(bisDT, item, nameof(item.Bis),
				(value, v) =>
				{
					v.Text = _dateTimeCnv.Convert(value.LocalDateTime, "time");
				});

			UICustMgr.CustomizeElement(this, bisDT, null, null, "MedikationDialog", "cdotGrid1", "zeit_bis");

			var menEdit = view.FindViewById<TextView>(Resource.Id.txtTabelleMedikationMenge);
			RemoveBindings(menEdit);
			SetupSetterBinding<decimal, TextView>(menEdit, item, nameof(item.Menge),
				(value, v) =>
				{
					// The amount is shown with decimal.ToString, so it follows the current
					// culture.
					v.Text = value.ToString();
				});

			UICustMgr.CustomizeElement(this, menEdit, null, null, "MedikationDialog", "cdotGrid1", "menge");

			var ivZickelZeitPkt = view.FindViewById<ImageView>(Resource.Id.ivZickelZeitPkt);
			// The time-point marker is always hidden in custom rows.
			ivZickelZeitPkt.Visibility = ViewStates.Gone;

			return view;
		}

		/// <summary>
		/// The converters are static, so every instance of this fragment shares them.
		/// </summary>
		private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
		private static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
		private static IntToStringConverter _intCnv = new IntToStringConverter();
		private static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();
		private static DORRIVIK.Shared.FachPersonNameConverter _fachPersonNameCnv = new DORRIVIK.Shared.FachPersonNameConverter();
		private static DORRIVIK.Shared.SchichtToStringConverter _schichtToStringCnv = new SchichtToStringConverter();
		private static Zendanix.Belmerel.Android.EqualityToVisibilityConverter _eqToVisibilityCnv = new EqualityToVisibilityConverter();
	}
}
