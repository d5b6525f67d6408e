/*
 * Shows a patient's injection orders in one Android screen and forwards every user action to an
 * InjektionVL view-logic object. OnCreateRootView inflates the layout and stores the buttons that
 * the later setup methods and click handlers use, so it has to run before OnCustomizeControls and
 * OnCreateBindings. OnCustomizeControls sets captions through UICustMgr. OnCreateBindings ties
 * view visibility, colours and texts to properties of Logic, and binds each ListView to a render
 * callback. Each render callback strips the old bindings from a recycled row before binding it to
 * the new item. Logic.CurrentINJ, which the list bindings set, is the item the open and more
 * buttons act on, while per-row more buttons find their item through _moreButtonItems.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

using AndroidX.Fragment.App;
using AndroidX.AppCompat.App;

using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Mobile;

using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using static DORRIVIK.Shared.VL.InjektionVL;
using System.Threading.Tasks;
using Android.Content.PM;
using Android.App;
using Android.Content;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Registers the class with the Android manifest as a non-launcher entry with the given label
    /// and icon. AdjustPan makes the window pan to keep a focused input visible instead of
    /// resizing, and StateUnchanged leaves the soft keyboard as it was. The ViewRegistration
    /// attribute below declares the key "INJEKTION" together with the device forms and platforms it
    /// is registered for.
    /// </summary>
    [Activity(Label = "DORRIVIKDroid.App", Icon = "@drawable/applogo_icon", MainLauncher = false, WindowSoftInputMode = Android.Views.SoftInput.AdjustPan | Android.Views.SoftInput.StateUnchanged)]
	[ViewRegistration("INJEKTION", DeviceFormEnum.Phone | DeviceFormEnum.Tablet | DeviceFormEnum.Desktop, DevicePlatformEnum.Android | DevicePlatformEnum.iOS | DevicePlatformEnum.UWP)]
	public class InjektionFragment : DORRIVIKFragmentBase
	{
        #region Control Variables
        /// <summary>
        /// Filter toggles: each click flips the matching flag on Logic. The setter bindings in
        /// OnCreateBindings then recolour the button and show or hide its section.
        /// </summary>
        private Button _onDemandButton;
		private Button _onIntervalButton;
		private Button _onTimeTableButton;
		/// <summary>
		/// The overview and list-view buttons only ever set their flag to true. A repeated tap
		/// leaves it on, and nothing in this class turns either flag off.
		/// </summary>
		private Button _overviewButton;
		private Button _listviewButton;

		/// <summary>
		/// Both arrow buttons share one handler that flips PropertyPanelFS.Visible. Which of the
		/// two is visible at any time follows from the visibility bindings on that same property.
		/// </summary>
		private Button _leftButton;
		private Button _rightButton;
		/// <summary>
		/// The main more button and the open button work on Logic.CurrentINJ rather than on a row,
		/// and do nothing while no item is current.
		/// </summary>
		private Button _moreButtonMain;
		private Button _openButton;

		private ListView _interval_List;
		private ListView _timeTable_List;
		private ListView _onDemand_List;
		#endregion

		#region Logic Binding

		// The ViewLogic class, supporting the view
		protected override ViewLogicBase CreateViewLogic() => new InjektionVL();

		// Will be filled / retrieved / cast from DataContext
		protected InjektionVL Logic => base.Logic as InjektionVL;

		// Observable collections for the bindings (e.g. for the ListView items)
		private ObservableCollection<InjAdapter> _ztHeaderList = new ObservableCollection<InjAdapter>();
		/// <summary>
		/// Maps each per-row more button to the adapter last rendered into its row. RenderInjItem
		/// writes the entry on every render of a row that has such a button, so a recycled button
		/// is re-pointed at its new item. MoreButton_Click reads the entry to find which item was
		/// tapped.
		/// </summary>
		private Dictionary<Button, InjAdapter> _moreButtonItems = new Dictionary<Button, InjAdapter>();

		// Static converter singleton instances
		static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();
		/// <summary>
		/// Shared by every instance because they are static. RenderZTItem uses this one with the
		/// "time" parameter to format the von and bis times of timetable entries.
		/// </summary>
		static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
		//Converters
		static SolidColorConverter _colorCnv = new SolidColorConverter();
		static ConflictedColorConverter _conflictedcolorCnv = new ConflictedColorConverter();
		/// <summary>
		/// Turns the timetable entry's Menge into display text in RenderZTItem.
		/// </summary>
		static DecimalToStringConverter _decToStringCnv = new DecimalToStringConverter();
		/// <summary>
		/// Turns the timetable entry's SchichtID into display text in RenderZTItem.
		/// </summary>
		static SchichtToStringConverter _schichtToStringCnv = new SchichtToStringConverter();
		/// <summary>
		/// Applied to the medication remark in the time-table, interval and on-demand grid rows,
		/// which show the remark on a single line.
		/// </summary>
		static RemoveLinebreaksConverter _removeLinebreaksCnv = new RemoveLinebreaksConverter();
		static EinheitToStringConverter _einheitToStringCnv = new EinheitToStringConverter();
		#endregion


		///
		/// Here we create the new view with the data attached. Do your control adding and setup in here.
		/// 
		protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
		{
			// Hook up android view
			var view = inflater.Inflate(Resource.Layout.fragment_injektionview, null);

			//Buttons 
			_onDemandButton = view.FindViewById<Button>(Resource.Id.onDemandButton);
			// Each handler is attached once to the view inflated here. The fields keep these
			// references for OnCustomizeControls, OnCreateBindings and the click handlers.
			_onDemandButton.Click += _onDemandButton_Click;

			_onIntervalButton = view.FindViewById<Button>(Resource.Id.onIntervalButton);
			_onIntervalButton.Click += _onIntervalButton_Click;

			_onTimeTableButton = view.FindViewById<Button>(Resource.Id.onTimeTableButton);
			_onTimeTableButton.Click += _onTimeTableButton_Click;

			_overviewButton = view.FindViewById<Button>(Resource.Id.overviewButton);
			_overviewButton.Click += _overviewButton_Click;

			_listviewButton = view.FindViewById<Button>(Resource.Id.listviewButton);
			_listviewButton.Click += _listviewButton_Click;

			_leftButton = view.FindViewById<Button>(Resource.Id.left_button);
			// The left and right arrows use the same handler on purpose, because the action is a
			// toggle of the property panel.
			_leftButton.Click += _leftrightButton_Click;

			_rightButton = view.FindViewById<Button>(Resource.Id.right_button);
			_rightButton.Click += _leftrightButton_Click;

			_moreButtonMain = view.FindViewById<Button>(Resource.Id.more_button);
			_moreButtonMain.Click += _moreButtonMain_Click;

			_openButton = view.FindViewById<Button>(Resource.Id.openButton);
			_openButton.Click += _openButton_Click;

			//Lists
			_interval_List = view.FindViewById<ListView>(Resource.Id.gridIntervalList);
			_timeTable_List = view.FindViewById<ListView>(Resource.Id.gridZeitTabList);
			_onDemand_List = view.FindViewById<ListView>(Resource.Id.gridOnDemandList);


			// This root view is what the base class and the FindViewById calls in the later setup
			// methods search.
			return view;
		}

        /// <summary>
        /// Offers the six item actions for the current item in a chooser dialog and runs the chosen
        /// one. It works the same way as MoreButton_Click but takes its item from Logic.CurrentINJ
        /// instead of a row.
        /// </summary>
        private async void _moreButtonMain_Click(object sender, EventArgs e)
        {
			// The handler is only wired to a Button, so any other sender ends the call at once.
			if ((sender as Button) == null) return;

			// With no selected item there is nothing to act on, and no dialog is shown.
			if (Logic.CurrentINJ == null)
				return;

			// The item is captured before the dialog is awaited. The chosen command therefore runs
			// on the item that was current at the tap, even if CurrentINJ changes while the dialog
			// is open.
			InjAdapter inj = Logic.CurrentINJ;


			// Each descriptor's Enabled comes from the matching flag of the item. The IDs 1, 2, 4,
			// 5, 6 and 7 are exactly the cases the switch below dispatches on, so a new action
			// needs a new descriptor and a new case with the same ID.
			List<ActionDescriptor> actionDescrList = new List<ActionDescriptor>
				{
					new ActionDescriptor
					{
						ID = 1,
						DisplayName = DORRIVIKApplication.Current.GetStringTranslation("Global_Edit", "Edit"),
						IconName = string.Empty,
						Enabled = Logic.CurrentINJ.EditEnabled,
						Selected = false
					},
					new ActionDescriptor
					{
						ID = 2,
						DisplayName = DORRIVIKApplication.Current.GetStringTranslation("MedikationView_Absetzen", "Absetzen"),
						IconName = string.Empty,
						Enabled = Logic.CurrentINJ.AbsetzenEnabled,
						Selected = false
					},
					new ActionDescriptor
					{
						ID = 4,
						DisplayName = DORRIVIKApplication.Current.GetStringTranslation("MedikationView_Visieren", "Visieren"),
						IconName = string.Empty,
						Enabled = Logic.CurrentINJ.VisierenEnabled,
						Selected = false
					},

					new ActionDescriptor
					{
						ID = 5,
						DisplayName = DORRIVIKApplication.Current.GetStringTranslation("Global_Reiter", "Reiter"),
						IconName = string.Empty,
						Enabled = Logic.CurrentINJ.ReiterEnabled,
						Selected = false
					},
					new ActionDescriptor
					{
						ID = 6,
						DisplayName = DORRIVIKApplication.Current.GetStringTranslation("Global_Delete", "Delete"),
						IconName = string.Empty,
						Enabled = Logic.CurrentINJ.DeleteEnabled,
						Selected = false
					},
					new ActionDescriptor
					{
						ID = 7,
						DisplayName = DORRIVIKApplication.Current.GetStringTranslation("MedikationView_Bestellen", "Order"),
						IconName = string.Empty,
						Enabled = Logic.CurrentINJ.OrderEnabled,
						Selected = false
					}

				};

			// The dialog is built on the hosting Activity, which must be attached when the button
			// is tapped.
			BrowseActionDialog dlg = new BrowseActionDialog(this.Activity);

			// The handler is async void, so the rest of this method runs after the dialog closes.
			// Any exception thrown after the await is not returned to the click event.
			var chosenAction = await dlg.ShowDialogAsync(actionDescrList);
			if (chosenAction.Result == DialogResultEnum.Ok)
			{
				// The chooser returns the descriptor list with the picked entry marked Selected.
				// If no entry is marked, nothing runs.
				var act = chosenAction.Data.FirstOrDefault(x => x.Selected);
				if (act == null)
					return;

				// Every case asks CanExecute again before Execute, because the Enabled flag shown
				// in the dialog may be out of date by the time the user picks.
				switch (act.ID)
				{
					case 1:
						if (Logic.EditCommand.CanExecute(inj))
							Logic.EditCommand.Execute(inj);
						break;
					case 2:
						if (Logic.AbsetzenCommand.CanExecute(inj))
							Logic.AbsetzenCommand.Execute(inj);
						break;
					case 4:
						if (Logic.VisierenCommand.CanExecute(inj))
							Logic.VisierenCommand.Execute(inj);
						break;
					case 5:
						if (Logic.ReiterCommand.CanExecute(inj))
							Logic.ReiterCommand.Execute(inj);
						break;
					case 6:
						if (Logic.DeleteCommand.CanExecute(inj))
							Logic.DeleteCommand.Execute(inj);
						break;
					case 7:
						if (Logic.OrderCommand.CanExecute(inj))
							Logic.OrderCommand.Execute(inj);
						break;

				}
			}
			return;
		}

		/// <summary>
		/// Opens the current item through OpenCommand, but only when an item is selected and the
		/// command allows it.
		/// </summary>
		private void _openButton_Click(object sender, EventArgs e)
        {
			if (Logic.CurrentINJ == null) return;

			if (Logic.OpenCommand.CanExecute(Logic.CurrentINJ))
				Logic.OpenCommand.Execute(Logic.CurrentINJ);
		}

		/// <summary>
		/// Flips the property panel. The arrow buttons and the panel parts watch
		/// PropertyPanelFS.Visible and show or hide themselves.
		/// </summary>
		private void _leftrightButton_Click(object sender, EventArgs e) => Logic.PropertyPanelFS.Visible = !Logic.PropertyPanelFS.Visible;

		/// <summary>
		/// Switches to the plain list. Its visibility binding is the medikantenList binding on
		/// ListviewOn.
		/// </summary>
		private void _listviewButton_Click(object sender, EventArgs e) => Logic.ListviewOn = true;

		/// <summary>
		/// Switches to the overview. Several views are bound to OverviewOn, among them second_lin,
		/// the open and more buttons, and rloWeitere.
		/// </summary>
		private void _overviewButton_Click(object sender, EventArgs e) => Logic.OverviewOn = true;

		/// <summary>
		/// Each filter click flips one flag. Header text, header list and grid list of that section
		/// are all bound to the same flag and appear or disappear together.
		/// </summary>
		private void _onTimeTableButton_Click(object sender, EventArgs e) => Logic.TimeTableOn = !Logic.TimeTableOn;

		private void _onIntervalButton_Click(object sender, EventArgs e) => Logic.IntervalOn = !Logic.IntervalOn;

		private void _onDemandButton_Click(object sender, EventArgs e) => Logic.OnDemandOn = !Logic.OnDemandOn;


		/// <summary>
		/// Customize your controls against the customization framework
		/// </summary>
		protected override void OnCustomizeControls()
		{
			// The base customization runs first. The element-specific captions below are applied
			// after it.
			base.OnCustomizeControls();

			// The allergy label is also a button. OnCreateBindings binds it to AllergyCommand, so
			// this call only sets its caption and customization options.
			this.UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.allergies_label), "InjektionView_MedikationAllergie", "Drug allergies", "InjektionForm", "btnAllergie", null, false, true);
			// Starts hidden. Afterwards a setter binding on the filtered list's Count shows it
			// only when that count is 0.
			this.UICustMgr.CustomizeElement(this, this.FindViewById<View>(Resource.Id.noData_Tv), "Global_NoData", "(no data available)", initiallyVisible: false);

			// Captions for the three filter toggles whose colours OnCreateBindings binds to
			// IntervalOn, TimeTableOn and OnDemandOn.
			this.UICustMgr.CustomizeElement(this, this._onDemandButton, "InjektionView_FilterOnDemand", "On demand");
			this.UICustMgr.CustomizeElement(this, this._onIntervalButton, "InjektionView_FilterInterval", "Interval");
			this.UICustMgr.CustomizeElement(this, this._onTimeTableButton, "InjektionView_FilterTimeTable", "Time table");

			// The search field is customized here and bound to FullTextSearch in OnCreateBindings.
			this.UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.ButtonSearchText), "Global_Search", "Search");
			

			// Section titles for the three grids. Their visibility is bound to the matching filter
			// flag.
			this.UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.zeittabelleText), "InjektionView_ZeittabelleHeader", "Zeittabelle");
			this.UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.intervallText), "InjektionView_IntervallHeader", "Intervall");
			this.UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.bedarfText), "InjektionView_BedarfHeader", "Bedarf");
			// The property panel is set up as label and value pairs. Each label gets a default
			// caption, and each value view is customized separately.
			this.UICustMgr.CustomizeElement(this, this.FindViewById<View>(Resource.Id.medikamentLabel), "InjektionView_Medikament", "Medikament:", "InjektionDialog", "lblMedikament");
			// Value views pass no caption and isBinded: true. Their text comes from the CurrentINJ
			// text bindings in OnCreateBindings, not from the customization.
			this.UICustMgr.CustomizeElement(this, this.FindViewById<View>(Resource.Id.medikamentTextView), null, null, "MedikamentFilterUserControl", "txtFilter", isBinded: true);

			// Named-argument form of the same call. It gives the comment label its caption and the
			// form and control names used for customization.
			this.UICustMgr.CustomizeElement(this,
			   this.FindViewById<View>(Resource.Id.medikamentkommLabel),
			   defaultCaption: "InjektionView_MedikamentKomment",
			   defaultValue: "Medikament comment:",
			   customizingForm: "InjektionDialog",
			   customizingUserControl: "lblMedikamentKomm");

			// Bound value for the medication remark shown in the property panel.
			this.UICustMgr.CustomizeElement(this, this.FindViewById<View>(Resource.Id.medikamentkommEditText), null, null, "InjektionDialog", "tbMedikamentKomm", isBinded: true);

			// Label and bound value for the ordering professional.
			this.UICustMgr.CustomizeElement(this,
			    this.FindViewById<View>(Resource.Id.bestelltdurchLabel),
			    defaultCaption: "InjektionView_FachPerson",
			     defaultValue: "Ordered by:",
			    customizingForm: "InjektionDialog",
			    customizingUserControl: "lblFachperson");

			// Displays FachPersonName of the current item, despite being a spinner id.
			this.UICustMgr.CustomizeElement(this, this.FindViewById<View>(Resource.Id.bestelltdurchSpinner), null, null, "InjektionDialog", "cbFachperson", isBinded: true);

			// Label and bound value for the from and to period of the current item.
			this.UICustMgr.CustomizeElement(this,
			   this.FindViewById<View>(Resource.Id.vonbisLabel),
			   defaultCaption: "InjektionView_InjektionVonBis"
			   ,defaultValue: "From/to:"
			   ,
			   customizingForm: "InjektionDialog",
			   customizingUserControl: "lblMedVon");

			// Displays the FromTo text of the current item.
			this.UICustMgr.CustomizeElement(this, this.FindViewById<View>(Resource.Id.vonbisTextView), null, null, "InjektionDialog", "dtMedVon", isBinded: true);

			// The created label also passes a customizing member, "ins_id", after the form and
			// control names.
			this.UICustMgr.CustomizeElement(this,
			  this.FindViewById<View>(Resource.Id.erfasstLabel),
			  defaultCaption: "InjektionView_Created",
			   defaultValue: "Created:"
			   ,
			  customizingForm: "InjektionForm",
			  customizingUserControl: "cdotGrid3",
			  customizingMember: "ins_id");

			// Positional form of the created-value call. The last argument, true, sits where the
			// named calls pass isBinded.
			this.UICustMgr.CustomizeElement(this, this.FindViewById<View>(Resource.Id.erfasstTextView), null, null, "InjektionForm", "cdotGrid3", "ins_id", true);

			// Label and bound value for the application type.
			this.UICustMgr.CustomizeElement(this,
			  this.FindViewById<View>(Resource.Id.artLabel),
			  defaultCaption: "InjektionView_Art",
			   defaultValue: "Art:"
			    ,
			  customizingForm: "InjektionDialog",
			  customizingUserControl: "lblArt");

			// Shows ApplikationArtName of the current item.
			this.UICustMgr.CustomizeElement(this, this.FindViewById<View>(Resource.Id.artSpinner), null, null, "InjektionDialog", "cbArt", isBinded: true);

			// Label for the application, with InjektionDialog and lblMedikationsart as its
			// customization target.
			this.UICustMgr.CustomizeElement(this,
			  this.FindViewById<View>(Resource.Id.datenerfasstLabel),
			  defaultCaption: "InjektionView_Applikation"
			  ,
			  defaultValue: "Applikation:",
			  customizingForm: "InjektionDialog",
			  customizingUserControl: "lblMedikationsart");

			// Shows ApplikationName of the current item.
			this.UICustMgr.CustomizeElement(this, this.FindViewById<View>(Resource.Id.datenerfasstSpinner), null, null, "InjektionDialog", "cbMedikationsart", isBinded: true);

			// Label and bound value for the remark of the ordering professional.
			this.UICustMgr.CustomizeElement(this,
			  this.FindViewById<View>(Resource.Id.bestelltdurchkommLabel),
			  defaultCaption: "InjektionView_FachPersonBemerkung",
			  defaultValue: "Fachperson Kommentar:"
			    ,
			  customizingForm: "InjektionDialog",
			  customizingUserControl: "lblFachpersonKomm");

			// Shows FachPersonBemerkung of the current item.
			this.UICustMgr.CustomizeElement(this, this.FindViewById<View>(Resource.Id.bestelltdurchkommEditText), null, null, "InjektionDialog", "tbFachpersonKomm", isBinded: true);
		}

		/// <summary>
		/// Create your component bindings. Execute any action you need to be done after OnCustomizeControls occoured.
		/// </summary>
		protected override void OnCreateBindings()
		{
			// Base bindings are set up first, then the header row is added and the bindings of
			// this view follow.
			base.OnCreateBindings();
			// Adds the one dummy row that feeds the three header lists. Each call to this method
			// adds another row, so every header list would then show its captions twice.
			LoadGridHeaders();
			// The progress bar is visible only while LongActionInProgress is true.
			this.SetupViewVisibilityBinding(this.FindViewById<ProgressBar>(Resource.Id.in_pgBar), Logic, "LongActionInProgress");

			// Setup binding for Button, the source is the Logic.RefreshCommand. Setup this button. autoEnabled:false
			this.SetupButtonBinding(FindViewById<Button>(Resource.Id.Refresh_btn), Logic.RefreshCommand, autoEnabled: false);

			// The allergy caption is a Button whose clicks run AllergyCommand.
			this.SetupButtonBinding(this.FindViewById<Button>(Resource.Id.allergies_label), this.Logic.AllergyCommand, autoEnabled: false);

			// Setup binding for EditText control which sets and gets FullTextSearch property
			this.SetupEditTextBinding(this.FindViewById<EditText>(Resource.Id.ButtonSearchText), Logic, "FullTextSearch");

			// Setup binding for the 'External Dokumente' button
			this.SetupButtonBinding(this.FindViewById<Button>(Resource.Id.ExtDoc_btn), Logic.ExtDokumenteCommand, autoEnabled: false);

			// Control the visibility of the openbutton according to the viewmode (Touristen)
			this.SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.openButton), Logic, "CurrentINJ.OpenEnabled", autoEnabled: false);

			// Control visibility of buttons, dependent on OverviewOn property
			this.SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.openButton), Logic, "OverviewOn", autoEnabled: false);
			// The more button and the rloWeitere panel, like the open button above, are shown only
			// while OverviewOn is true.
			this.SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.more_button), Logic, "OverviewOn", autoEnabled: false);
			// rloWeitere follows OverviewOn in the same way.
			this.SetupViewVisibilityBinding(FindViewById<RelativeLayout>(Resource.Id.rloWeitere), Logic, "OverviewOn", autoEnabled: false);

			// Highlights the overview button with the selection colour while OverviewOn is true
			// and makes it transparent otherwise. The list-view button below works the same way on
			// ListviewOn.
			this.SetupSetterBinding(this._overviewButton, Logic, "OverviewOn", (bool value, Button btn) =>
			{
				if (value)
					btn.SetBackgroundColor(Resources.GetColor(Resource.Color.gridselectionbackground_or, null));
				else
				{
					btn.SetBackgroundColor(Resources.GetColor(Resource.Color.transparent, null));
				}
			});

			// Same highlight rule as the overview button, driven by ListviewOn.
			this.SetupSetterBinding(this._listviewButton, Logic, "ListviewOn", (bool value, Button btn) =>
			{
				if (value)
					btn.SetBackgroundColor(Resources.GetColor(Resource.Color.gridselectionbackground_or, null));
				else
				{
					btn.SetBackgroundColor(Resources.GetColor(Resource.Color.transparent, null));
				}
			});

			// The filter toggles use the same two colours. These lambdas change the button field
			// directly rather than the passed view, which is that same button.
			this.SetupSetterBinding(this._onIntervalButton, Logic, "IntervalOn", (bool intervallon, Button v) =>
			{
				if (intervallon)
					_onIntervalButton.SetBackgroundColor(Resources.GetColor(Resource.Color.gridselectionbackground_or, null));
				else
					_onIntervalButton.SetBackgroundColor(Resources.GetColor(Resource.Color.transparent, null));
			});

			// Highlight for the time-table filter, driven by TimeTableOn.
			this.SetupSetterBinding(this._onTimeTableButton, Logic, "TimeTableOn", (bool timetableon, Button v) =>
			{
				if (timetableon)
					_onTimeTableButton.SetBackgroundColor(Resources.GetColor(Resource.Color.gridselectionbackground_or, null));
				else
					_onTimeTableButton.SetBackgroundColor(Resources.GetColor(Resource.Color.transparent, null));
			});

			// Highlight for the on-demand filter, driven by OnDemandOn.
			this.SetupSetterBinding(this._onDemandButton, Logic, "OnDemandOn", (bool ondemandon, Button v) =>
			{
				if (ondemandon)
					_onDemandButton.SetBackgroundColor(Resources.GetColor(Resource.Color.gridselectionbackground_or, null));
				else
					_onDemandButton.SetBackgroundColor(Resources.GetColor(Resource.Color.transparent, null));
			});

			// The add button runs AddCommand.
			this.SetupButtonBinding(this.FindViewById<Button>(Resource.Id.add_button), Logic.AddCommand, false);


			// Setup binding of ListView for Medikant-list
			this.SetupListViewBinding(this.FindViewById<ListView>(Resource.Id.medikantenList), Logic.FilteredInjektionList,
					 RenderInjItem,  // Create and/or fill and return your rendered item related view
					 Logic, "CurrentINJ"); // automatically set property CurrentINJ



			// Setup binding of ListView for the time table header
			this.SetupListViewBinding(this.FindViewById<ListView>(Resource.Id.ztHeaderList), this._ztHeaderList,
					 RenderGridZeitTabHeaderItem);  // Create and/or fill and return your rendered item related view

			// Setup binding of ListView for the time table list
			this.SetupListViewBinding(this.FindViewById<ListView>(Resource.Id.gridZeitTabList), Logic.ZeittabelleInjektionList,
					 RenderGridZeitTabItem,  // Create and/or fill and return your rendered item related view
					 Logic, "CurrentINJ",
				hideOnEmpty: true); // automatically set property CurrentINJ


			// Setup binding of ListView for the interval header
			this.SetupListViewBinding(this.FindViewById<ListView>(Resource.Id.intervalHeaderList), _ztHeaderList,
					 RenderGridIntervallHeaderItem);  // Create and/or fill and return your rendered item related view

			// Setup binding of ListView for the interval list
			this.SetupListViewBinding(this.FindViewById<ListView>(Resource.Id.gridIntervalList), Logic.IntervalInjektionList,
					  RenderGridIntervallItem,  // Create and/or fill and return your rendered item related view
					  Logic, "CurrentINJ",
				hideOnEmpty: true); // automatically set property CurrentINJ






			// Setup binding of ListView for the on-demand header
			this.SetupListViewBinding(this.FindViewById<ListView>(Resource.Id.bedarfHeaderList), _ztHeaderList,
					 RenderGridBedarfHeaderItem);  // Create and/or fill and return your rendered item related view

			// Setup binding of ListView for the on-demand list
			this.SetupListViewBinding(this.FindViewById<ListView>(Resource.Id.gridOnDemandList), Logic.BedarfInjektionList,
					 RenderGridBedarfItem,  // Create and/or fill and return your rendered item related view
					 Logic, "CurrentINJ",
				hideOnEmpty: true); // automatically set property CurrentINJ


			// Each section shows its title, its header list with the dummy row, and its data grid
			// only while its filter flag is on. The grids are also bound with hideOnEmpty, so an
			// empty section hides its grid even when the flag is on.
			this.SetupViewVisibilityBinding(this.FindViewById<TextView>(Resource.Id.intervallText), Logic, nameof(Logic.IntervalOn));
			this.SetupViewVisibilityBinding(this.FindViewById<ListView>(Resource.Id.intervalHeaderList), Logic, nameof(Logic.IntervalOn));
			this.SetupViewVisibilityBinding(this.FindViewById<ListView>(Resource.Id.gridIntervalList), Logic, nameof(Logic.IntervalOn));

			// Time-table section: title, header and grid follow TimeTableOn.
			this.SetupViewVisibilityBinding(this.FindViewById<TextView>(Resource.Id.zeittabelleText), Logic, nameof(Logic.TimeTableOn));
			this.SetupViewVisibilityBinding(this.FindViewById<ListView>(Resource.Id.ztHeaderList), Logic, nameof(Logic.TimeTableOn));
			this.SetupViewVisibilityBinding(this.FindViewById<ListView>(Resource.Id.gridZeitTabList), Logic, nameof(Logic.TimeTableOn));

			// On-demand section: title, header and grid follow OnDemandOn.
			this.SetupViewVisibilityBinding(this.FindViewById<TextView>(Resource.Id.bedarfText), Logic, nameof(Logic.OnDemandOn));
			this.SetupViewVisibilityBinding(this.FindViewById<ListView>(Resource.Id.bedarfHeaderList), Logic, nameof(Logic.OnDemandOn));
			this.SetupViewVisibilityBinding(this.FindViewById<ListView>(Resource.Id.gridOnDemandList), Logic, nameof(Logic.OnDemandOn));

			// The full medication list follows ListviewOn, and the second_lin container follows
			// OverviewOn. The two modes are controlled by separate flags.
			this.SetupViewVisibilityBinding(this.FindViewById<ListView>(Resource.Id.medikantenList), Logic, nameof(Logic.ListviewOn));
			this.SetupViewVisibilityBinding(this.FindViewById<View>(Resource.Id.second_lin), Logic, nameof(Logic.OverviewOn));

			// Panel Logic: Hook up the arrowleft button with the right-side property panel
			this.SetupViewVisibilityBinding(this.FindViewById<Button>(Resource.Id.left_button), Logic.PropertyPanelFS, nameof(Logic.PropertyPanelFS.Visible), autoEnabled: true);

			// Panel Logic: Hook up the arrow-right button with the right-side property panel, with the property "Visible" - but on the oposite state as configured in the xml (onlyWhenTrue: false)
			this.SetupViewVisibilityBinding(this.FindViewById<Button>(Resource.Id.right_button), Logic.PropertyPanelFS, nameof(Logic.PropertyPanelFS.Visible));


			// Panel Logic: Hook up the property panel , with the property "Visible" - but on the oposite state as configured in the xml (onlyWhenTrue: false)
			this.SetupViewVisibilityBinding(this.FindViewById<GridLayout>(Resource.Id.right_second_lin), Logic.PropertyPanelFS, nameof(Logic.PropertyPanelFS.Visible));
			// The left arrow and this panel part are bound with autoEnabled: true. The right arrow
			// and the right_second_lin grid use the default of that argument.
			this.SetupViewVisibilityBinding(this.FindViewById<RelativeLayout>(Resource.Id.right_first_lin), Logic.PropertyPanelFS, nameof(Logic.PropertyPanelFS.Visible), autoEnabled: true);


			// Bind Labels and texts to texts and captions comming from Logic.CurrentINJ


			this.SetupTextViewBinding(FindViewById<TextView>(Resource.Id.medikamentTextView), Logic, "CurrentINJ.Item.MedikamentName");
			// Remark of the current medication.
			this.SetupTextViewBinding(FindViewById<TextView>(Resource.Id.medikamentkommEditText), Logic, "CurrentINJ.Item.MedikamentBemerkung");
			// Ordering professional of the current item.
			this.SetupTextViewBinding(FindViewById<TextView>(Resource.Id.bestelltdurchSpinner), Logic, "CurrentINJ.Item.FachPersonName");
			// Remark of the ordering professional.
			this.SetupTextViewBinding(FindViewById<TextView>(Resource.Id.bestelltdurchkommEditText), Logic, "CurrentINJ.Item.FachPersonBemerkung");
			// From and to text of the current item.
			this.SetupTextViewBinding(FindViewById<TextView>(Resource.Id.vonbisTextView), Logic, "CurrentINJ.Item.FromTo");
			// Application type name of the current item.
			this.SetupTextViewBinding(FindViewById<TextView>(Resource.Id.artSpinner), Logic, "CurrentINJ.Item.ApplikationArtName");
			// Application name of the current item.
			this.SetupTextViewBinding(FindViewById<TextView>(Resource.Id.datenerfasstSpinner), Logic, "CurrentINJ.Item.ApplikationName");

			//Hideing no data available - Textview:

			this.SetupSetterBinding(this.FindViewById<View>(Resource.Id.noData_Tv), this.Logic.FilteredInjektionList, "Count", (int value, View v) => { v.Visibility = value == 0 ? ViewStates.Visible : ViewStates.Gone; });

		}

		//Render grid list:
		private Android.Views.View RenderInjItem(InjAdapter item, int position, IEnumerable<InjAdapter> items, Android.Views.View convertView, Android.Views.ViewGroup parent)
		{




			// Inflate reusable item layout from xml
			var itemView =
				convertView ?? Activity.LayoutInflater.Inflate(Resource.Layout.item_medi, null);


			// Clicking the list-item sets the current Medikament
			RemoveBindings(itemView);
			// ListView hands back recycled rows, so every bound view in this method is cleared
			// with RemoveBindings before it is bound to the new item. A row tap runs OpenCommand
			// with this row's item as the parameter.
			this.SetupClickBinding(itemView, Logic.OpenCommand, item);


			//Hintergrund färbung anhand Reiter
			RemoveBindings(itemView.FindViewById<RelativeLayout>(Resource.Id.leftRelative));
			// Colours the left strip from the item's ReiterTyp: transparent when it is null,
			// otherwise the tab colour converted with no parameter and the UI language code. The
			// grid rows pass "mild" instead.
			SetupSetterBinding(itemView.FindViewById<RelativeLayout>(Resource.Id.leftRelative), item.Item, "ReiterTyp",
				(ReiterTypBO reiter, RelativeLayout ll) =>
				{
					if (reiter == null)
						ll.SetBackgroundColor(Resources.GetColor(Resource.Color.transparent, null));
					else
						ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, null, System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
				});

			// The right strip gets the same colouring as the left.
			RemoveBindings(itemView.FindViewById<RelativeLayout>(Resource.Id.rightRelative));
			SetupSetterBinding(itemView.FindViewById<RelativeLayout>(Resource.Id.rightRelative), item.Item, "ReiterTyp",
				(ReiterTypBO reiter, RelativeLayout ll) =>
				{
					if (reiter == null)
						ll.SetBackgroundColor(Resources.GetColor(Resource.Color.transparent, null));
					else
						ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, null, System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
				});

			// Depending on the row layout there is either one more button or six separate action
			// buttons. The more button routes its actions through the chooser dialog, and the
			// other branch binds each button to its own command.
			Button mb = itemView.FindViewById<Button>(Resource.Id.more_button);
			if (mb != null)
			{
				// Records which item this button now stands for, replacing the item of any earlier
				// row the view was recycled from.
				_moreButtonItems.Set(mb, item);


				// Removing first means a recycled button never holds two subscriptions and so
				// never opens the dialog twice. Removing a handler that is not attached has no
				// effect.
				mb.Click -= MoreButton_Click;
				mb.Click += MoreButton_Click;
			}
			else
            {

				//Edit - Button Command Binding
				RemoveBindings(itemView.FindViewById<Button>(Resource.Id.editButton));
				// Each action button passes this row's item as the command parameter. It is
				// cleared first so a recycled button does not still act on its previous item.
				SetupButtonBinding(itemView.FindViewById<Button>(Resource.Id.editButton), Logic.EditCommand, item, autoEnabled: false);

				//Absetzen - Button Command Binding
				RemoveBindings(itemView.FindViewById<Button>(Resource.Id.absetzenButton));
				// Absetzen button for this row's item.
				SetupButtonBinding(itemView.FindViewById<Button>(Resource.Id.absetzenButton), Logic.AbsetzenCommand, item, autoEnabled: false);

				//Visieren - Button Command Binding
				RemoveBindings(itemView.FindViewById<Button>(Resource.Id.visierenButton));
				// Visieren button for this row's item.
				SetupButtonBinding(itemView.FindViewById<Button>(Resource.Id.visierenButton), Logic.VisierenCommand, item, autoEnabled: false);

				//Reiter - Button Command Binding
				RemoveBindings(itemView.FindViewById<Button>(Resource.Id.reiterButton));
				// Reiter button for this row's item.
				SetupButtonBinding(itemView.FindViewById<Button>(Resource.Id.reiterButton), Logic.ReiterCommand, item, autoEnabled: false);

				//Delete - Button Command Binding
				RemoveBindings(itemView.FindViewById<Button>(Resource.Id.deleteButton));
				// Delete button for this row's item.
				SetupButtonBinding(itemView.FindViewById<Button>(Resource.Id.deleteButton), Logic.DeleteCommand, item, autoEnabled: false);

				//Order - Button Command Binding
				RemoveBindings(itemView.FindViewById<Button>(Resource.Id.orderButton));
				// Order button for this row's item.
				SetupButtonBinding(itemView.FindViewById<Button>(Resource.Id.orderButton), Logic.OrderCommand, item, autoEnabled: false);

				//Visibility setter
				SetupViewEnabledBinding(itemView.FindViewById<Button>(Resource.Id.editButton), item, nameof(item.EditEnabled), false);
				// Enabled states come from the item's own flags, with the same flag names the
				// chooser dialog uses for Enabled.
				SetupViewEnabledBinding(itemView.FindViewById<Button>(Resource.Id.absetzenButton), item, nameof(item.AbsetzenEnabled), false);
				SetupViewEnabledBinding(itemView.FindViewById<Button>(Resource.Id.visierenButton), item, nameof(item.VisierenEnabled), false);
				SetupViewEnabledBinding(itemView.FindViewById<Button>(Resource.Id.reiterButton), item, nameof(item.ReiterEnabled), false);
				SetupViewEnabledBinding(itemView.FindViewById<Button>(Resource.Id.deleteButton), item, nameof(item.DeleteEnabled), false);
				SetupViewEnabledBinding(itemView.FindViewById<Button>(Resource.Id.orderButton), item, nameof(item.OrderEnabled), false);

				//customize:

				this.UICustMgr.CustomizeElement(this, itemView.FindViewById<Button>(Resource.Id.absetzenButton), "InjektionView_Absetzen", "Absetzen", "InjektionForm", "btnAbsetzen", "", false, true);
				// Caption and customization for the Visieren button. The Order button below has no
				// customizing form or control.
				this.UICustMgr.CustomizeElement(this, itemView.FindViewById<Button>(Resource.Id.visierenButton), "InjektionView_Visieren", "Visieren", "InjektionForm", "_btVisieren", "", false, true);
				this.UICustMgr.CustomizeElement(this, itemView.FindViewById<Button>(Resource.Id.orderButton), "InjektionView_Order", "Order", null, null, null, false, true);
			}

			// Each detail follows the same steps: find the view, clear its old binding, bind it to
			// a path under the row's item, then customize the value view and its label.
			TextView tex = itemView.FindViewById<TextView>(Resource.Id.medikamentTextView);
			RemoveBindings(tex);
			SetupTextViewBinding(tex, item, "Item.MedikamentName");

			tex = itemView.FindViewById<TextView>(Resource.Id.visTextView1);
			RemoveBindings(tex);
			// The application type text of this row.
			SetupTextViewBinding(tex, item, "Item.ApplicationArtName");
			// Customizes the bound value, then the label beside it.
			this.UICustMgr.CustomizeElement(this, tex, null, null, "InjektionDialog", "cbArt", isBinded: true);
			this.UICustMgr.CustomizeElement(this,
					itemView.FindViewById<TextView>(Resource.Id.visTextView),
					defaultCaption: "InjektionView_ApplikationArt",
					defaultValue: "Art:",
				customizingForm: "InjektionDialog",
				customizingUserControl: "lblArt");



			// Medication remark of this row.
			tex = itemView.FindViewById<TextView>(Resource.Id.medikamentkommEditText);
			RemoveBindings(tex);
			SetupTextViewBinding(tex, item, "Item.MedikamentBemerkung");
			// The bound value is customized with isBinded: true.
			this.UICustMgr.CustomizeElement(this, tex, null, null, "InjektionDialog", "tbMedikamentKomm", isBinded: true);
			// Label for the medication remark.
			this.UICustMgr.CustomizeElement(this,
				itemView.FindViewById<TextView>(Resource.Id.medikamentkommLabel),
				defaultCaption: "InjektionView_MedikamentKomment",
				defaultValue: "Medikament comment:",
				customizingForm: "InjektionDialog",
				customizingUserControl: "lblMedikamentKomm");



			// Ordering professional of this row.
			tex = itemView.FindViewById<TextView>(Resource.Id.bestelltdurchSpinner);
			RemoveBindings(tex);
			SetupTextViewBinding(tex, item, "Item.FachPersonName");
			this.UICustMgr.CustomizeElement(this, tex, null, null, "InjektionDialog", "cbFachperson", isBinded: true);
			this.UICustMgr.CustomizeElement(this,
				itemView.FindViewById<TextView>(Resource.Id.bestelltdurchLabel),
				defaultCaption: "InjektionView_FachPerson",
				defaultValue: "Ordered by:",
				customizingForm: "InjektionDialog",
				customizingUserControl: "lblFachperson");



			// Remark of the ordering professional for this row.
			tex = itemView.FindViewById<TextView>(Resource.Id.bestelltdurchkommEditText);
			RemoveBindings(tex);
			SetupTextViewBinding(tex, item, "Item.FachPersonBemerkung");
			this.UICustMgr.CustomizeElement(this, tex, null, null, "InjektionDialog", "tbFachpersonKomm", isBinded: true);
			this.UICustMgr.CustomizeElement(this,
				itemView.FindViewById<TextView>(Resource.Id.bestelltdurchkommLabel),
				defaultCaption: "InjektionView_FachPersonKomment",
				defaultValue: "Order comment:",
				customizingForm: "InjektionDialog",
				customizingUserControl: "lblFachpersonKomm");




			// From and to text of this row.
			tex = itemView.FindViewById<TextView>(Resource.Id.vonbisTextView);
			RemoveBindings(tex);
			SetupTextViewBinding(tex, item, "Item.FromTo");
			this.UICustMgr.CustomizeElement(this, tex, null, null, "InjektionDialog", "dtMedVon", isBinded: true);
			this.UICustMgr.CustomizeElement(this,
				itemView.FindViewById<TextView>(Resource.Id.vonbisLabel),
				defaultCaption: "InjektionView_InjektionVonBis",
				defaultValue: "From/to:",
				customizingForm: "InjektionDialog",
				customizingUserControl: "lblMedVon");




			// Application name of this row.
			tex = itemView.FindViewById<TextView>(Resource.Id.visTextView2);
			RemoveBindings(tex);
			SetupTextViewBinding(tex, item, "Item.ApplikationName");
			this.UICustMgr.CustomizeElement(this, tex, null, null, "InjektionDialog", "cbMedikationsart", isBinded: true);
			this.UICustMgr.CustomizeElement(this,
				itemView.FindViewById<TextView>(Resource.Id.visTextView22),
				defaultCaption: "InjektionView_Applikation",
				defaultValue: "Application:",
				customizingForm: "InjektionDialog",
				customizingUserControl: "lblMedikationsart");



			// Creation info of this row, customized with the InjektionForm grid member "ins_id".
			tex = itemView.FindViewById<TextView>(Resource.Id.erfasstTextView);
			RemoveBindings(tex);
			SetupTextViewBinding(tex, item, "Item.CreatedInfo");
			this.UICustMgr.CustomizeElement(this, tex, null, null, "InjektionForm", "cdotGrid3", "ins_id", true);
			this.UICustMgr.CustomizeElement(this,
				itemView.FindViewById<TextView>(Resource.Id.erfasstLabel),
				defaultCaption: "InjektionView_Created",
				defaultValue: "Created:",
				customizingForm: "InjektionForm",
				customizingUserControl: "cdotGrid3",
				customizingMember: "ins_id");


			//abgesetztpanel ausblenden wenn nicht gesetzt.

			ViewStates viststate = (item.Item.AbgVorVisPresent) ? ViewStates.Visible : ViewStates.Gone;

			// Visibility is set once per render from AbgVorVisPresent and is not bound. It is only
			// updated when the row is rendered again.
			tex = itemView.FindViewById<TextView>(Resource.Id.absetztTextView);
			RemoveBindings(tex);
			SetupTextViewBinding(tex, item, "Item.AbgesetztInfo");
			tex.Visibility = viststate;

			// The label follows the same visibility as its value.
			tex = itemView.FindViewById<TextView>(Resource.Id.absetztLabel);
			this.UICustMgr.CustomizeElement(this, tex, "InjektionView_AbgesetztDatum", "Datum abgesetzt:", "InjektionForm", "cdotGrid3", "abgesetztdte");
			tex.Visibility = viststate;




			// The visiert pair uses the same flag as the abgesetzt pair, so both pairs appear or
			// hide together.
			viststate = (item.Item.AbgVorVisPresent) ? ViewStates.Visible : ViewStates.Gone;


			// Visiert info of this row.
			tex = itemView.FindViewById<TextView>(Resource.Id.visiertTextView);
			RemoveBindings(tex);
			SetupTextViewBinding(tex, item, "Item.VisiertInfo");
			tex.Visibility = viststate;

			// Label for the visiert date, hidden together with its value.
			tex = itemView.FindViewById<TextView>(Resource.Id.visiertLabel);
			this.UICustMgr.CustomizeElement(this, tex, "InjektionView_VisiertDatum", "Visiert am:", "InjektionForm", "cdotGrid3", "viesiert_am");
			tex.Visibility = viststate;

			//Dosierung.
			tex = itemView.FindViewById<TextView>(Resource.Id.dosierungTextView);
			// tex still refers to the dosage view here. It is blanked so a recycled row keeps no
			// old dosage, and only the three planning types in the switch below rebind it. Any
			// other type leaves it empty.
			tex.Text = "";
			this.UICustMgr.CustomizeElement(this,
				itemView.FindViewById<TextView>(Resource.Id.dosierungLabel),
				defaultCaption: "InjektionView_Dosierung",
				defaultValue: "Dosage:");




			// The nested timetable and its header panel start hidden with no adapter, so a
			// recycled row never shows another item's table. Only the Tabelle case turns them back
			// on.
			var tableList = itemView.FindViewById<ListView>(Resource.Id.table_list);
			tableList.Adapter = null;
			tableList.Visibility = ViewStates.Gone;
			var zCharakterPanel = itemView.FindViewById<RelativeLayout>(Resource.Id.rloInjZeitTabHeader);
			zCharakterPanel.Visibility = ViewStates.Gone;
			// Column captions of the nested timetable header, all customized under
			// VerordnungDialog and cdotGrid1.
			this.UICustMgr.CustomizeElement(this,
				itemView.FindViewById<TextView>(Resource.Id.zCharaktertext),
				"InjektionView_PlanTypTabelleDescription_Zeitraum",
				"Zeitraum",
				"VerordnungDialog",
				"cdotGrid1",
				"bezeichnung", false, true);

			// Caption of the From column.
			this.UICustMgr.CustomizeElement(this,
				itemView.FindViewById<TextView>(Resource.Id.vonText),
				"InjektionView_PlanTypTabelleDescription_Von",
				"From",
				"VerordnungDialog",
				"cdotGrid1",
				"zeit_von", false, true);

			// Caption of the To column.
			this.UICustMgr.CustomizeElement(this,
				itemView.FindViewById<TextView>(Resource.Id.bisText),
				"InjektionView_PlanTypTabelleDescription_Bis",
				"To",
				"VerordnungDialog",
				"cdotGrid1",
				"zeit_bis", false, true);

			// Caption of the Amount column.
			this.UICustMgr.CustomizeElement(this,
				itemView.FindViewById<TextView>(Resource.Id.TimetableList_menge),
				"InjektionView_PlanTypTabelleDescription_Menge",
				"Amount",
				"VerordnungDialog",
				"cdotGrid1",
				"menge", false, true);

			// Caption of the Exactly column.
			this.UICustMgr.CustomizeElement(this,
				itemView.FindViewById<TextView>(Resource.Id.anzahlnachText),
				"InjektionView_PlanTypTabelleDescription_ZeitPkt",
				"Exactly",
				"VerordnungDialog",
				"cdotGrid1",
				"zeitpkt", false, true);

			//dosierung überschreiben:

			// it's a ztmedication so lööoad the list adapter values and set the table text.
			switch (item.Item.BO.PlaningType)
			{
				// Cases compare the integer PlaningType with the enum values cast to int. Each
				// case binds the dosage text to the description for that type.
				case (int)PlaningTypeEnum.Bedarf:
					RemoveBindings(tex);
					SetupTextViewBinding(tex, item, "Item.BedarfDescription");
					break;
				// Interval planning uses IntervallDescription.
				case (int)PlaningTypeEnum.Intervall:
					RemoveBindings(tex);
					SetupTextViewBinding(tex, item, "Item.IntervallDescription");
					break;
				// Table planning also shows the nested table and its header.
				case (int)PlaningTypeEnum.Tabelle:
					RemoveBindings(tex);
					SetupTextViewBinding(tex, item, "Item.TabelleDescription");
					zCharakterPanel.Visibility = ViewStates.Visible;

					tableList.Visibility = ViewStates.Visible;
					// Sets the height explicitly from the entry count at 20 dp each. Three entries
					// give DpToPx(60).
					tableList.LayoutParameters.Height = (int)Misc.DpToPx(20 * item.Item.PlanDescriptor.ZeitTabelle.Count);
					// Clears the old binding before binding this item's ZeitTabelle rows through
					// RenderZTItem.
					RemoveBindings(tableList);
					SetupListViewBinding(tableList, item.Item.PlanDescriptor.ZeitTabelle,
					 RenderZTItem,  // Create and/or fill and return your rendered item related view
					 Logic, "");
					break;
			}

			// Returns the recycled or newly inflated row.
			return itemView;
		}

		/// <summary>
		/// Same chooser as the main more button, but the item comes from the dictionary entry of
		/// the tapped row's button instead of Logic.CurrentINJ.
		/// </summary>
		private async void MoreButton_Click(object sender, EventArgs e)
		{
			// Other senders are ignored.
			if ((sender as Button) == null) return;

			  // If the button has no entry, TryGetValue leaves inj null and nothing happens.
			  _moreButtonItems.TryGetValue((sender as Button), out InjAdapter inj);
			if (inj == null)
				return;

			// The descriptors and IDs match those of the main more button and the switch below.
			List<ActionDescriptor> actionDescrList = new List<ActionDescriptor>
				{
					new ActionDescriptor
					{
						ID = 1,
						DisplayName = DORRIVIKApplication.Current.GetStringTranslation("Global_Edit", "Edit"),
						IconName = string.Empty,
						Enabled = inj.EditEnabled,
						Selected = false
					},
					new ActionDescriptor
					{
						ID = 2,
						DisplayName = DORRIVIKApplication.Current.GetStringTranslation("MedikationView_Absetzen", "Absetzen"),
						IconName = string.Empty,
						Enabled = inj.AbsetzenEnabled,
						Selected = false
					},
					new ActionDescriptor
					{
						ID = 4,
						DisplayName = DORRIVIKApplication.Current.GetStringTranslation("MedikationView_Visieren", "Visieren"),
						IconName = string.Empty,
						Enabled = inj.VisierenEnabled,
						Selected = false
					},

					new ActionDescriptor
					{
						ID = 5,
						DisplayName = DORRIVIKApplication.Current.GetStringTranslation("Global_Reiter", "Reiter"),
						IconName = string.Empty,
						Enabled = inj.ReiterEnabled,
						Selected = false
					},
					new ActionDescriptor
					{
						ID = 6,
						DisplayName = DORRIVIKApplication.Current.GetStringTranslation("Global_Delete", "Delete"),
						IconName = string.Empty,
						Enabled = inj.DeleteEnabled,
						Selected = false
					},
					new ActionDescriptor
					{
						ID = 7,
						DisplayName = DORRIVIKApplication.Current.GetStringTranslation("MedikationView_Bestellen", "Order"),
						IconName = string.Empty,
						Enabled = inj.OrderEnabled,
						Selected = false
					}

				};

			// Built on the hosting Activity.
			BrowseActionDialog dlg = new BrowseActionDialog(this.Activity);

			// Async void, like the main handler. The item found before the await is the one the
			// chosen command gets.
			var chosenAction = await dlg.ShowDialogAsync(actionDescrList);
			if (chosenAction.Result == DialogResultEnum.Ok)
			{
				// If nothing is marked Selected, no command runs.
				var act = chosenAction.Data.FirstOrDefault(x => x.Selected);
				if (act == null)
					return;

				// Each case runs its command only if CanExecute still allows it.
				switch (act.ID)
				{
					case 1:
						if (Logic.EditCommand.CanExecute(inj))
							Logic.EditCommand.Execute(inj);
						break;
					case 2:
						if (Logic.AbsetzenCommand.CanExecute(inj))
							Logic.AbsetzenCommand.Execute(inj);
						break;
					case 4:
						if (Logic.VisierenCommand.CanExecute(inj))
							Logic.VisierenCommand.Execute(inj);
						break;
					case 5:
						if (Logic.ReiterCommand.CanExecute(inj))
							Logic.ReiterCommand.Execute(inj);
						break;
					case 6:
						if (Logic.DeleteCommand.CanExecute(inj))
							Logic.DeleteCommand.Execute(inj);
						break;
					case 7:
						if (Logic.OrderCommand.CanExecute(inj))
							Logic.OrderCommand.Execute(inj);
						break;

				}
			}
			return;
		}
        /// <summary>
        /// Renders one row of the nested timetable of a Tabelle item. It clears and rebinds each
        /// cell on recycled views, in the same way as the other renderers.
        /// </summary>
        private Android.Views.View RenderZTItem(PlaningDescriptor.PlaningTimeTableItem item, int position, IEnumerable<PlaningDescriptor.PlaningTimeTableItem> items, Android.Views.View convertView, Android.Views.ViewGroup parent)
        {
			View cellview = convertView;

			// Inflate reusable item layout from xml
			if (cellview == null)
			{ cellview = Activity.LayoutInflater.Inflate(Resource.Layout.item_zt_tabelle, null); }

			TextView tex = cellview.FindViewById<TextView>(Resource.Id.zCharaktertext);
			RemoveBindings(tex);
			// The converter parameter is the text "null", which is passed on unchanged.
			SetupTextViewBinding(tex, item, nameof(item.SchichtID), _schichtToStringCnv, "null");
			this.UICustMgr.CustomizeElement(this, tex, customizingForm: "InjektionDialog", customizingUserControl: "cdotGrid1", customizingMember: "bezeichnung");

			tex = cellview.FindViewById<TextView>(Resource.Id.vonText);
			RemoveBindings(tex);
			// A TimeSpan is placed into a fixed date only so the "time" formatter can print it.
			// Hours and Minutes are the components, so 7:30 becomes 07:30 on that date and a span
			// over a day drops the days.
			SetupSetterBinding(tex, item, nameof(item.Von), (TimeSpan von, TextView tv) =>
			{
				tv.Text = _dateTimeCnv.Convert(new DateTime(2000, 1, 1, von.Hours, item.Von.Minutes, 0), "time", null);
			});
			this.UICustMgr.CustomizeElement(this, tex, customizingForm: "InjektionDialog", customizingUserControl: "cdotGrid1", customizingMember: "zeit_von");

			tex = cellview.FindViewById<TextView>(Resource.Id.bisText);
			RemoveBindings(tex);
			// Bis is formatted the same way, entirely from the bis value.
			SetupSetterBinding(tex, item, nameof(item.Bis), (TimeSpan bis, TextView tv) =>
			{
				tv.Text = _dateTimeCnv.Convert(new DateTime(2000, 1, 1, bis.Hours, bis.Minutes, 0), "time", null);
			});
			this.UICustMgr.CustomizeElement(this, tex, customizingForm: "InjektionDialog", customizingUserControl: "cdotGrid1", customizingMember: "zeit_bis");

			tex = cellview.FindViewById<TextView>(Resource.Id.TimetableList_menge);
			RemoveBindings(tex);
			// Menge goes through the decimal converter with a null parameter.
			SetupTextViewBinding(tex, item, nameof(item.Menge), _decToStringCnv, null);
			this.UICustMgr.CustomizeElement(this, tex, customizingForm: "InjektionDialog", customizingUserControl: "cdotGrid1", customizingMember: "menge");

			ImageView imagev = cellview.FindViewById<ImageView>(Resource.Id.anzahlnachEdit);
			// The exact-time marker is set from Zeitpunkt once per render and is not bound.
			imagev.Visibility = item.Zeitpunkt ? ViewStates.Visible : ViewStates.Gone;
			this.UICustMgr.CustomizeElement(this, imagev, customizingForm: "InjektionDialog", customizingUserControl: "cdotGrid1", customizingMember: "zeitpkt");

			// Returns the filled timetable row.
			return cellview;
		}
        /// <summary>
        /// Renders one item row of the time-table grid from the item_injektion_b_z layout, the same
        /// layout its header row uses.
        /// </summary>
        private Android.Views.View RenderGridZeitTabItem(InjAdapter item, int position, IEnumerable<InjAdapter> items, Android.Views.View convertView, Android.Views.ViewGroup parent)
		{
			View cellview = convertView;

			// Inflate reusable item layout from xml
			if (cellview == null)
			{ cellview = Activity.LayoutInflater.Inflate(Resource.Layout.item_injektion_b_z, null); }



			RemoveBindings(cellview.FindViewById<RelativeLayout>(Resource.Id.leftRelative));
			// This binding uses the path "Item.ReiterTyp" on the adapter and the "mild" parameter,
			// unlike RenderInjItem, which binds on item.Item with no parameter.
			SetupSetterBinding(cellview.FindViewById<RelativeLayout>(Resource.Id.leftRelative), item, "Item.ReiterTyp",
				(ReiterTypBO reiter, RelativeLayout ll) =>
				{
					if (reiter == null)
						ll.SetBackgroundColor(Resources.GetColor(Resource.Color.transparent, null));
					else
						ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
				});

			TextView tex = cellview.FindViewById<TextView>(Resource.Id.vonbisTextView);
			RemoveBindings(tex);
			// From and to text of the grid row.
			SetupTextViewBinding(tex, item, "Item.FromTo2");


			tex = cellview.FindViewById<TextView>(Resource.Id.TimetableList_medikament);
			RemoveBindings(tex);
			SetupTextViewBinding(tex, item, "Item.MedikamentInfo");

			tex = cellview.FindViewById<TextView>(Resource.Id.TimetableList_fachpers);
			RemoveBindings(tex);
			SetupTextViewBinding(tex, item, "Item.FachPersonName");


			tex = cellview.FindViewById<TextView>(Resource.Id.TimetableList_menge);
			RemoveBindings(tex);
			// Binds the adapter's own Menge. It is hidden when Menge1Caption is null or empty, and
			// this is decided once per render.
			SetupTextViewBinding(tex, item, "Menge");

			if (string.IsNullOrEmpty(item.Menge1Caption))
				tex.Visibility = ViewStates.Gone;
			else
				tex.Visibility = ViewStates.Visible;



			RemoveBindings(cellview.FindViewById<View>(Resource.Id.tableDescription));
			// The binding is removed through a View lookup and added through a TextView lookup of
			// the same id.
			SetupTextViewBinding(cellview.FindViewById<TextView>(Resource.Id.tableDescription), item, "Item.TabelleDescription2");


			tex = cellview.FindViewById<TextView>(Resource.Id.medikamentkommEditText);
			RemoveBindings(tex);
			// The remark is passed through the line-break converter.
			SetupTextViewBinding(tex, item, "Item.MedikamentBemerkung", _removeLinebreaksCnv);


			// Returns the filled grid row.
			return cellview;
		}
		/// <summary>
		/// Fills the same layout as the time-table rows with column captions instead of data. The
		/// dummy item passed in is not read.
		/// </summary>
		private Android.Views.View RenderGridZeitTabHeaderItem(InjAdapter item, int position, IEnumerable<InjAdapter> items, Android.Views.View convertView, Android.Views.ViewGroup parent)
		{
			View cellview = convertView;

			// Inflate reusable item layout from xml
			if (cellview == null)
			{ cellview = Activity.LayoutInflater.Inflate(Resource.Layout.item_injektion_b_z, null); }


			// Clears the row background so the header does not look like a data row.
			cellview.FindViewById<RelativeLayout>(Resource.Id.rloInjektionZeitTab).SetBackgroundColor(Resources.GetColor(Resource.Color.transparent, null));

			// Column captions are customized under InjektionForm and cdotGrid3. The interval
			// header uses cdotGrid2 and the on-demand header uses cdotGrid1.
			this.UICustMgr.CustomizeElement(this,
				cellview.FindViewById<TextView>(Resource.Id.vonbisTextView),
				defaultCaption: "InjektionView_VonBisColumn",
				defaultValue: "From-to",
				customizingForm: "InjektionForm",
				customizingUserControl: "cdotGrid3",
				customizingMember: "med_von");

			this.UICustMgr.CustomizeElement(this,
				cellview.FindViewById<TextView>(Resource.Id.TimetableList_medikament),
				defaultCaption: "InjektionView_MedikamentColumn",
				defaultValue: "Medikament",
				customizingForm: "InjektionForm",
				customizingUserControl: "cdotGrid3",
				customizingMember: "medikamentid");

			this.UICustMgr.CustomizeElement(this,
				cellview.FindViewById<TextView>(Resource.Id.TimetableList_fachpers),
				defaultCaption: "InjektionView_FachpersonColumn",
				defaultValue: "Fachperson",
				customizingForm: "InjektionForm",
				customizingUserControl: "cdotGrid3",
				customizingMember: "fachpersid");

			// The amount caption is read from Logic.MengeCaption when the header is rendered and
			// is not bound afterwards.
			cellview.FindViewById<TextView>(Resource.Id.TimetableList_menge).Text = Logic.MengeCaption;

			// The description column of this header uses a translated caption.
			cellview.FindViewById<TextView>(Resource.Id.tableDescription).Text = DORRIVIKApplication.Current.GetStringTranslation("InjektionView_Wochenschema", "Wochenschema");

			// Caption of the remark column.
			this.UICustMgr.CustomizeElement(this,
				cellview.FindViewById<TextView>(Resource.Id.medikamentkommEditText),
				defaultCaption: "InjektionView_MedikamentCommentColumn",
				defaultValue: "Bemerkung",
				customizingForm: "InjektionForm",
				customizingUserControl: "cdotGrid3",
				customizingMember: "medi_bemerk");


			// Returns the header row.
			return cellview;
		}

		


		/// <summary>
		/// Renders one interval row from item_injektion_erf, the same layout its header uses.
		/// </summary>
		private Android.Views.View RenderGridIntervallItem(InjAdapter item, int position, IEnumerable<InjAdapter> items, Android.Views.View convertView, Android.Views.ViewGroup parent)
		{
			View cellview = convertView;

			// Inflate reusable item layout from xml
			if (cellview == null)
			{ cellview = Activity.LayoutInflater.Inflate(Resource.Layout.item_injektion_erf, null); }


			RemoveBindings(cellview.FindViewById<RelativeLayout>(Resource.Id.leftRelative));
			// Tab colour with the "mild" parameter, as in the other grid rows.
			SetupSetterBinding(cellview.FindViewById<RelativeLayout>(Resource.Id.leftRelative), item, "Item.ReiterTyp",
				(ReiterTypBO reiter, RelativeLayout ll) =>
				{
					if (reiter == null)
						ll.SetBackgroundColor(Resources.GetColor(Resource.Color.transparent, null));
					else
						ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
				});

			TextView tex = cellview.FindViewById<TextView>(Resource.Id.vonbisTextView);
			RemoveBindings(tex);
			// From and to text of the interval row.
			SetupTextViewBinding(tex, item, "Item.FromTo2");


			tex = cellview.FindViewById<TextView>(Resource.Id.TimetableList_medikament);
			RemoveBindings(tex);
			// Medication info of the interval row.
			SetupTextViewBinding(tex, item, "Item.MedikamentInfo");

			tex = cellview.FindViewById<TextView>(Resource.Id.TimetableList_fachpers);
			RemoveBindings(tex);
			// Ordering professional of the interval row.
			SetupTextViewBinding(tex, item, "Item.FachPersonName");

			tex = cellview.FindViewById<TextView>(Resource.Id.tableDescription);
			RemoveBindings(tex);
			// The interval text goes into the description column, bound on the inner item, and is
			// left-aligned.
			SetupTextViewBinding(tex, item.Item, "IntervallDescription");
			tex.Gravity = GravityFlags.Left;



			tex = cellview.FindViewById<TextView>(Resource.Id.medikamentkommEditText);
			RemoveBindings(tex);
			// The remark is passed through the line-break converter.
			SetupTextViewBinding(tex, item, "Item.MedikamentBemerkung", _removeLinebreaksCnv);


			return cellview;
		}
		/// <summary>
		/// Caption-only header for the interval grid, customized under cdotGrid2.
		/// </summary>
		private Android.Views.View RenderGridIntervallHeaderItem(InjAdapter item, int position, IEnumerable<InjAdapter> items, Android.Views.View convertView, Android.Views.ViewGroup parent)
		{
			View cellview = convertView;

			// Inflate reusable item layout from xml
			if (cellview == null)
			{ cellview = Activity.LayoutInflater.Inflate(Resource.Layout.item_injektion_erf, null); }


			// Clears the header row background.
			cellview.FindViewById<RelativeLayout>(Resource.Id.rloInjektionZeitTab).SetBackgroundColor(Resources.GetColor(Resource.Color.transparent, null));

			this.UICustMgr.CustomizeElement(this,
				cellview.FindViewById<TextView>(Resource.Id.vonbisTextView),
				defaultCaption: "InjektionView_VonBisColumn",
				defaultValue: "From-to",
				customizingForm: "InjektionForm",
				customizingUserControl: "cdotGrid2",
				customizingMember: "med_von");

			this.UICustMgr.CustomizeElement(this,
				cellview.FindViewById<TextView>(Resource.Id.TimetableList_medikament),
				defaultCaption: "InjektionView_MedikamentColumn",
				defaultValue: "Medikament",
				customizingForm: "InjektionForm",
				customizingUserControl: "cdotGrid2",
				customizingMember: "medikamentid");

			this.UICustMgr.CustomizeElement(this,
				cellview.FindViewById<TextView>(Resource.Id.TimetableList_fachpers),
				defaultCaption: "InjektionView_FachpersonColumn",
				defaultValue: "Fachperson",
				customizingForm: "InjektionForm",
				customizingUserControl: "cdotGrid2",
				customizingMember: "fachpersid");

			// The description column shows a translated interval caption.
			cellview.FindViewById<TextView>(Resource.Id.tableDescription).Text = DORRIVIKApplication.Current.GetStringTranslation("InjektionView_IntervallColumn", "Intervall");

			this.UICustMgr.CustomizeElement(this,
				cellview.FindViewById<TextView>(Resource.Id.medikamentkommEditText),
				defaultCaption: "InjektionView_MedikamentCommentColumn",
				defaultValue: "Bemerkung",
				customizingForm: "InjektionForm",
				customizingUserControl: "cdotGrid2",
				customizingMember: "medi_bemerk");


			// Returns the interval header row.
			return cellview;
		}
		/// <summary>
		/// Renders one on-demand row from item_injektion_b.
		/// </summary>
		private Android.Views.View RenderGridBedarfItem(InjAdapter item, int position, IEnumerable<InjAdapter> items, Android.Views.View convertView, Android.Views.ViewGroup parent)
		{
			View cellview = convertView;

			// Inflate reusable item layout from xml
			if (cellview == null)
			{ cellview = Activity.LayoutInflater.Inflate(Resource.Layout.item_injektion_b, null); }


			RemoveBindings(cellview.FindViewById<RelativeLayout>(Resource.Id.leftRelative));
			// Tab colour with the "mild" parameter.
			SetupSetterBinding(cellview.FindViewById<RelativeLayout>(Resource.Id.leftRelative), item, "Item.ReiterTyp",
				(ReiterTypBO reiter, RelativeLayout ll) =>
				{
					if (reiter == null)
						ll.SetBackgroundColor(Resources.GetColor(Resource.Color.transparent, null));
					else
						ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
				});

			TextView tex = cellview.FindViewById<TextView>(Resource.Id.vonbisTextView);
			RemoveBindings(tex);
			// From and to text of the on-demand row.
			SetupTextViewBinding(tex, item, "Item.FromTo2");


			tex = cellview.FindViewById<TextView>(Resource.Id.TimetableList_medikament);
			RemoveBindings(tex);
			// Medication info of the on-demand row.
			SetupTextViewBinding(tex, item, "Item.MedikamentInfo");

			tex = cellview.FindViewById<TextView>(Resource.Id.TimetableList_fachpers);
			RemoveBindings(tex);
			// Ordering professional of the on-demand row.
			SetupTextViewBinding(tex, item, "Item.FachPersonName");

			tex = cellview.FindViewById<TextView>(Resource.Id.TimetableList_menge);
			RemoveBindings(tex);
			// The amount column of this layout shows BedarfDescription2 of the inner item,
			// left-aligned.
			SetupTextViewBinding(tex, item.Item, "BedarfDescription2");
			tex.Gravity = GravityFlags.Left;

			tex = cellview.FindViewById<TextView>(Resource.Id.medikamentkommEditText);
			RemoveBindings(tex);
			// The remark is passed through the line-break converter.
			SetupTextViewBinding(tex, item, "Item.MedikamentBemerkung", _removeLinebreaksCnv);


			// Returns the on-demand row.
			return cellview;
		}
		/// <summary>
		/// Caption-only header for the on-demand grid, customized under cdotGrid1.
		/// </summary>
		private Android.Views.View RenderGridBedarfHeaderItem(InjAdapter item, int position, IEnumerable<InjAdapter> items, Android.Views.View convertView, Android.Views.ViewGroup parent)
		{
			View cellview = convertView;

			// Inflate reusable item layout from xml
			if (cellview == null)
			{ cellview = Activity.LayoutInflater.Inflate(Resource.Layout.item_injektion_b, null); }


			// Clears the header row background.
			cellview.FindViewById<RelativeLayout>(Resource.Id.rloInjektionZeitTab).SetBackgroundColor(Resources.GetColor(Resource.Color.transparent, null));

			this.UICustMgr.CustomizeElement(this,
				cellview.FindViewById<TextView>(Resource.Id.vonbisTextView),
				defaultCaption: "InjektionView_VonBisColumn",
				defaultValue: "From-to",
				customizingForm: "InjektionForm",
				customizingUserControl: "cdotGrid1",
				customizingMember: "med_von");

			this.UICustMgr.CustomizeElement(this,
				cellview.FindViewById<TextView>(Resource.Id.TimetableList_medikament),
				defaultCaption: "InjektionView_MedikamentColumn",
				defaultValue: "Medikament",
				customizingForm: "InjektionForm",
				customizingUserControl: "cdotGrid1",
				customizingMember: "medikamentid");

			this.UICustMgr.CustomizeElement(this,
				cellview.FindViewById<TextView>(Resource.Id.TimetableList_fachpers),
				defaultCaption: "InjektionView_FachpersonColumn",
				defaultValue: "Fachperson",
				customizingForm: "InjektionForm",
				customizingUserControl: "cdotGrid1",
				customizingMember: "fachpersid");

			// Amount column caption comes from a translation instead of Logic.MengeCaption.
			cellview.FindViewById<TextView>(Resource.Id.TimetableList_menge).Text = DORRIVIKApplication.Current.GetStringTranslation("InjektionView_MengeColumn", "Menge");


			this.UICustMgr.CustomizeElement(this,
				cellview.FindViewById<TextView>(Resource.Id.medikamentkommEditText),
				defaultCaption: "InjektionView_MedikamentCommentColumn",
				defaultValue: "Bemerkung",
				customizingForm: "InjektionForm",
				customizingUserControl: "cdotGrid1",
				customizingMember: "medi_bemerk");


			// Returns the on-demand header row.
			return cellview;
		}


		

        /// <summary>
        /// The three header lists need one row to draw their captions. This adds one adapter built
        /// from empty definitions to the shared _ztHeaderList.
        /// </summary>
        private void LoadGridHeaders()
        {
			// The empty definition and entry lists only exist so an InjAdapter can be built. The
			// header renderers do not read this item.
			InjAdapter header = new InjAdapter(new InjektionBO(new InjektionDefBO(), new List<InjektionTimeEntryDefBO>(), new List<InjektionCustomEntryDefBO>()));
			_ztHeaderList.Add(header);
		}

		/// <summary>
		/// Please implement the actions you signalized to the container
		/// </summary>
		/// <param name="e"></param>
		protected override async Task OnViewActionRequested(ViewRequestArgs e)
		{
			// do always call base.
			await base.OnViewActionRequested(e);

			// exit if base handled it.
			if (e.Handled) return;

			// Handles an order-detail request that the base class left unhandled. Chosen is set
			// only when the dialog closes with Ok, and the request is marked handled whether or
			// not the user confirmed.
			if (e is BrowseBestellungDetailArgs bbda)
			{
				// The dialog is built on the hosting Activity and gets the request arguments.
				BrowseBestellungDetailDialog dlg = new BrowseBestellungDetailDialog(this.Activity);
				// Waits for the dialog to close.
				var d = await dlg.ShowDialogAsync(bbda);
				if (d.Result == DialogResultEnum.Ok)
					bbda.Chosen = true;

				e.Handled = true;
			}
		}
	}
}
