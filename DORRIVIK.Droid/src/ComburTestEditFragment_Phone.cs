/*
 * Presents a phone-sized, two-tab form for editing a Combur test record and keeps every control in
 * step with a ComburTestEditVL view-logic object. The base class gets that logic from
 * CreateViewLogic. OnCreateRootView inflates the layout, stores the tab buttons and panels, and
 * pairs them. OnCustomizeControls then applies per-element texts and hides the urine-type row for
 * older server APIs. OnCreateBindings ties each control to a property path on Logic.CurrentCT,
 * mostly under its BO. The date and time pickers write back through OnDateSet and OnTimeSet, and
 * RenderCBLookupItem draws each cell of the ten result grids.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.App;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Shared;
using ICommand = Zendanix.Belmerel.Shared.IBelmerelCommand;
using Android.Content;
using DORRIVIK.Shared;
using System.Collections.Generic;
using Zendanix.Belmerel.Android;
using DORRIVIK.Shared.VL;
using Android.Graphics;

namespace DORRIVIK.Droid
{
	/// <summary>
	/// The view is registered under the key "COMBURTEST_EDIT" for the phone form factor on Android.
	/// AdjustPan makes the window pan instead of resize when the soft keyboard opens, so the long
	/// form keeps its layout. StateUnchanged leaves the keyboard in whatever state it was already
	/// in.
	/// </summary>
	[Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.StateUnchanged | SoftInput.AdjustPan)]
	[ViewRegistration("COMBURTEST_EDIT", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
	public class ComburTestEditFragment_Phone : EDKMFragmentBase
	{
		/// <summary>
		/// These converters are static, so every instance of this fragment shares them.
		/// _dateTimeCnv formats one DateTimeOffset two ways, and the "date" or "time" parameter
		/// chooses which part is shown.
		/// </summary>
		static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
		static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
		static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();
		static IntToStringConverter _intCnv = new IntToStringConverter();
		static FachPersonNameConverter _fachPersonNameCnv = new FachPersonNameConverter();
		static UserNameConverter _userNameCnv = new UserNameConverter();

		/// <summary>
		/// The tab buttons and panels below stay null until OnCreateRootView assigns them.
		/// OnCustomizeControls reads the buttons, so it must run after the root view exists.
		/// </summary>
		Button _TabGeneralButton;
		Button _TabOptionsButton;
		View _vTabGeneral;
		View _vTabOptions;

		/// <summary>
		/// The base class owns the object returned here and exposes it as base.Logic. Every binding
		/// below reads from that one object.
		/// </summary>
		protected override ViewLogicBase CreateViewLogic()
		{
			return new ComburTestEditVL();
		}

		/// <summary>
		/// This is a typed shortcut over base.Logic. The cast holds only while base.Logic is the
		/// ComburTestEditVL created above; any other object makes it throw InvalidCastException.
		/// </summary>
		protected ComburTestEditVL Logic { get { return (ComburTestEditVL)base.Logic; } }

		protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
		{
			// The layout is inflated without a parent, so its root's layout_* attributes are not
			// resolved against the container.
			var rootView =  inflater.Inflate(Resource.Layout.fragment_comburtestedit_phone, null);

			// These four lookups must run before RegisterTabs, because the tuples capture the
			// current field values; a null here would be paired as it is.
			_TabGeneralButton = rootView.FindViewById<Button>(Resource.Id._TabGeneralButton);
			_TabOptionsButton = rootView.FindViewById<Button>(Resource.Id._TabOptionsButton);
			_vTabGeneral = rootView.FindViewById<View>(Resource.Id._vTabGeneral);
			_vTabOptions = rootView.FindViewById<View>(Resource.Id._vTabOptions);

			// Each tuple pairs a tab button with the panel it belongs to: General with
			// _vTabGeneral and Options with _vTabOptions. Swapping the order inside a tuple would
			// attach a button to the wrong panel.
			RegisterTabs((_TabGeneralButton, _vTabGeneral),
								   (_TabOptionsButton, _vTabOptions));

			return rootView;
		}

		protected override void OnCustomizeControls()
		{
			// The base customizations run first, so the per-element calls below apply after them.
			base.OnCustomizeControls();

			// Each call passes a text key and a fallback text, then a dialog name and a control
			// name. The tab buttons pass only the key and the fallback.
			UICustMgr.CustomizeElement(this, _TabGeneralButton, "ComburTestEditView_Allgemeine", "General");
			UICustMgr.CustomizeElement(this, _TabOptionsButton, "ComburTestEditView_Optionen", "Options");

			// Labels pass a text key and a default caption. Input controls pass null for both, so
			// they get only the settings stored under the dialog and control name.
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblDatum), "ComburTestEditView_Datum", "Datum:", "ComburtestDialogNew", "cdotLabel10");
			// The date and the time box share the control name "_datumEreignis", so both follow
			// the same stored settings.
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbComburTestDate), null, null, "ComburtestDialogNew", "_datumEreignis");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbComburTestTime), null, null, "ComburtestDialogNew", "_datumEreignis");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblFachperson), "ComburTestEditView_Fachperson", "Fachperson:", "ComburtestDialogNew", "lblFachperson");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.cbFachperson), null, null, "ComburtestDialogNew", "cbFachperson");
			// The browse and clear buttons reuse "cbFachperson", so they follow the same settings
			// as the person field they act on.
			UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.btnFachpersonBrowse), null, null, "ComburtestDialogNew", "cbFachperson");
			UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.btnFachpersonClear), null, null, "ComburtestDialogNew", "cbFachperson");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMitarbeiter), "ComburTestEditView_Mitarbeiter", "Mitarbeiter:", "ComburtestDialogNew", "lblMitarbeiter");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbMitarbeiter), null, null, "ComburtestDialogNew", "cbMitarbeiter"); 
			// The urine-type row is customized only when the account's MaxApiVersion is at least
			// V12. Otherwise its label and spinner are set to Gone, so the row takes no space. Its
			// binding in OnCreateBindings is still set up either way.
			if (EDKMApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V12)
			{
				UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblUrinTyp), "ComburTestEditView_UrinTyp", "Ureatype:", "ComburtestDialogNew", "lblUrinTyp");
				UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbUrinTyp), null, null, "ComburtestDialogNew", "cbUrintyp"); 				
			} else
			{
				FindViewById<TextView>(Resource.Id.lblUrinTyp).Visibility = ViewStates.Gone;
				FindViewById<Spinner>(Resource.Id.cbUrinTyp).Visibility = ViewStates.Gone;
			}
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBemerkung), "ComburTestEditView_Bemerkung", "Bemerkung:", "ComburtestDialogNew", "lblBemerkung");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbBemerkung), null, null, "ComburtestDialogNew", "tbBemerkung");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblLC), "ComburTestEditView_LC", "LC:", "ComburtestDialogNew", "lblLC");
			// Each result grid reuses its label's control name, so the grid and its caption are
			// customized together. For example, cbLC and lblLC both use "lblLC".
			UICustMgr.CustomizeElement(this, FindViewById<GridView>(Resource.Id.cbLC), null, null, "ComburtestDialogNew", "lblLC");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblNitrit), "ComburTestEditView_Nitrit", "Nitrit:", "ComburtestDialogNew", "lblNitrit");
			UICustMgr.CustomizeElement(this, FindViewById<GridView>(Resource.Id.cbNitrit), null, null, "ComburtestDialogNew", "lblNitrit");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblPH), "ComburTestEditView_PH", "pH:", "ComburtestDialogNew", "lblPh");
			UICustMgr.CustomizeElement(this, FindViewById<GridView>(Resource.Id.cbPH), null, null, "ComburtestDialogNew", "lblPh");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEiweiss), "ComburTestEditView_Eiweiss", "Eiweiss:", "ComburtestDialogNew", "lblEiweiss");
			UICustMgr.CustomizeElement(this, FindViewById<GridView>(Resource.Id.cbEiweiss), null, null, "ComburtestDialogNew", "lblEiweiss");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblGlucose), "ComburTestEditView_Glucose", "Glucose:", "ComburtestDialogNew", "lblGlucose");
			UICustMgr.CustomizeElement(this, FindViewById<GridView>(Resource.Id.cbGlucose), null, null, "ComburtestDialogNew", "lblGlucose");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblKeton), "ComburTestEditView_Keton", "Keton:", "ComburtestDialogNew", "lblKeton");
			UICustMgr.CustomizeElement(this, FindViewById<GridView>(Resource.Id.cbKeton), null, null, "ComburtestDialogNew", "lblKeton");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblUrobilinogen), "ComburTestEditView_Urobilinogen", "Urobilinogen:", "ComburtestDialogNew", "lblUrobilinogen");
			UICustMgr.CustomizeElement(this, FindViewById<GridView>(Resource.Id.cbUrobilinogen), null, null, "ComburtestDialogNew", "lblUrobilinogen");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBilirubin), "ComburTestEditView_Bilirubin", "Bilirubin:", "ComburtestDialogNew", "lblBilirubin");
			UICustMgr.CustomizeElement(this, FindViewById<GridView>(Resource.Id.cbBilirubin), null, null, "ComburtestDialogNew", "lblBilirubin");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBlut), "ComburTestEditView_Blut", "Blut:", "ComburtestDialogNew", "lblBlut");
			UICustMgr.CustomizeElement(this, FindViewById<GridView>(Resource.Id.cbBlut), null, null, "ComburtestDialogNew", "lblBlut");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblHaemaglobin), "ComburTestEditView_Haemoglobin", "Haemoglobin:", "ComburtestDialogNew", "lblHaemoglobin");
			UICustMgr.CustomizeElement(this, FindViewById<GridView>(Resource.Id.cbHaemaglobin), null, null, "ComburtestDialogNew", "lblHaemoglobin");
			// The care-report section uses the "EintragPflegeberichtUserControl" dialog name
			// instead of "ComburtestDialogNew".
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvEintragPB), "ComburTestEditView_EintragPB", "Entry in Pflegebericht:", "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEreignis), "ComburTestEditView_Ereignis", "Event:", "EintragPflegeberichtUserControl", "tbPflegebericht");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEreignisKomment), "ComburTestEditView_EreignisKomment", "Event comment:", "EintragPflegeberichtUserControl", "tbPflegebericht");
			// Unlike the other calls, this one passes two extra arguments, null and true, after
			// the dialog and control names.
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblReiterTypGroup), "ComburTestEditView_ReiterTyp", "Reitertyp:", "ComburtestDialogNew", "btnSaveReiterType", null, true);
			// The switch, the event spinner and the comment box reuse names already given to the
			// care-report captions above.
			UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.swEintragPflegebericht), null, null, "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.sppflegebericht), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht");
			// The tab-type spinner shares "btnSaveReiterType" with its caption on the line above.
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbReiterTyp), null, null, "ComburtestDialogNew", "btnSaveReiterType");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbpflegebericht), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht");


		}

		protected override void OnCreateBindings()
		{
			// Bindings are created after the controls exist and after customization. The base
			// bindings are set up before these.
			base.OnCreateBindings();
			// The progress bar's visibility follows LongActionInProgress on the view logic, so it
			// shows only while that flag is set.
			SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.Sync_LongActionInProgress), Logic, nameof(ViewLogicBase.LongActionInProgress));
			// The back and save buttons are tied to commands on the logic. Clicks run those
			// commands, and their Enabled state can drive other bindings below.
			SetupButtonBinding(FindViewById<Button>(Resource.Id.btnBack), Logic.GoBackCommand);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.btnSave), Logic.SaveCommand);
			// Tapping the date box opens a picker instead of taking typed text.
			var et1 = FindViewById<EditText>(Resource.Id.tbComburTestDate);
			et1.Click += (s, e) =>
			{
				// DatePickerDialog counts months from zero, while ComburTestDatum counts them from
				// one. That is why one is subtracted: March (3) opens the picker on index 2. The
				// date is read through CurrentCT here, but the time picker below reads it through
				// CurrentCT.BO.
				var dateListener = new DatePickerDialog(Activity, OnDateSet, Logic.CurrentCT.ComburTestDatum.Year, Logic.CurrentCT.ComburTestDatum.Month - 1, Logic.CurrentCT.ComburTestDatum.Day);
				dateListener.Show();
			};
			// The date box shows only the date part of CurrentCT.BO.ComburTestDatum. It is
			// rewritten whenever that value changes, including after OnDateSet stores a new date.
			SetupSetterBinding(et1, Logic, nameof(ComburTestEditVL.CurrentCT) + ".BO." + nameof(ComburTestDefBO.ComburTestDatum), (DateTimeOffset datum, EditText et) => et.Text = _dateTimeCnv.Convert(datum, "date"));
			// The et1 variable is reused for the time box. The click handler above has already
			// captured what it needs, so rebinding the variable does not affect it.
			et1 = FindViewById<EditText>(Resource.Id.tbComburTestTime);
			et1.Click += (s, e) =>
			{
				// The last argument, true, opens the picker in 24-hour mode. The picker starts at
				// the stored hour and minute.
				var timeListener = new TimePickerDialog(Activity, OnTimeSet, Logic.CurrentCT.BO.ComburTestDatum.Hour, Logic.CurrentCT.BO.ComburTestDatum.Minute, true);
				timeListener.Show();
			};
			// The time box shows the time part of the same ComburTestDatum, so the date and time
			// boxes always render one stored value.
			SetupSetterBinding(et1, Logic, nameof(ComburTestEditVL.CurrentCT) + ".BO." + nameof(ComburTestDefBO.ComburTestDatum), (DateTimeOffset datum, EditText et) => et.Text = _dateTimeCnv.Convert(datum, "time"));
			// The person box holds FachPersonID and shows it through
			// FachPersonNameConverter.DefaultInstance, not through the static converter field.
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.cbFachperson), Logic, nameof(ComburTestEditVL.CurrentCT) + ".BO." +  nameof(ComburTestDefBO.FachPersonID), FachPersonNameConverter.DefaultInstance);
			// The person field is changed through the browse and clear commands on the logic.
			SetupButtonBinding(FindViewById<Button>(Resource.Id.btnFachpersonBrowse), Logic.BrowseFachPersonCommand);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.btnFachpersonClear), Logic.ClearFachPersonCommand);
			// The employee spinner is filled from Logic.UserList and stores the chosen user in
			// MitarbeiterID.
			SetupSpinnerUserBinding(FindViewById<Spinner>(Resource.Id.cbMitarbeiter), Logic.UserList, Logic, nameof(ComburTestEditVL.CurrentCT) + ".BO." +  nameof(ComburTestDefBO.MitarbeiterID), true);
			// This binding is created whatever the API version, including when the spinner was
			// hidden in OnCustomizeControls.
			SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbUrinTyp), Logic.CBUrinTypList, Logic, nameof(ComburTestEditVL.CurrentCT) + ".BO." +  nameof(ComburTestDefBO.UrinTypID), true);
			// The remark box binds straight to Bemerkung, with no converter.
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbBemerkung), Logic, nameof(ComburTestEditVL.CurrentCT) + ".BO." +  nameof(ComburTestDefBO.Bemerkung));
			// Each result grid gets its own lookup list, draws cells with RenderCBLookupItem, and
			// stores the chosen item's ID in one ID property of the BO. The selector x => x.ID
			// turns a selected LookUpItemBO into the value written there. For example, choosing an
			// item with ID 7 in cbLC sets LcID to 7.
			var gv = FindViewById<GridView>(Resource.Id.cbLC);
			SetupGridViewBinding(gv, Logic.CBLcList,
				RenderCBLookupItem, Logic, nameof(ComburTestEditVL.CurrentCT) + ".BO." +  nameof(ComburTestDefBO.LcID), x => x.ID);


			// The same pattern repeats for each analyte grid. Only the list and the target
			// property change.
			gv = FindViewById<GridView>(Resource.Id.cbNitrit);
			SetupGridViewBinding(gv, Logic.CBNitritList,
				RenderCBLookupItem, Logic, nameof(ComburTestEditVL.CurrentCT) + ".BO." +  nameof(ComburTestDefBO.NitritID), x => x.ID);
			gv = FindViewById<GridView>(Resource.Id.cbPH);
			SetupGridViewBinding(gv, Logic.CBPHList,
				RenderCBLookupItem, Logic, nameof(ComburTestEditVL.CurrentCT) + ".BO." +  nameof(ComburTestDefBO.PHID), x => x.ID);
			gv = FindViewById<GridView>(Resource.Id.cbEiweiss);
			SetupGridViewBinding(gv, Logic.CBEiweissList,
				RenderCBLookupItem, Logic, nameof(ComburTestEditVL.CurrentCT) + ".BO." +  nameof(ComburTestDefBO.EiweissID), x => x.ID);
			gv = FindViewById<GridView>(Resource.Id.cbGlucose);
			SetupGridViewBinding(gv, Logic.CBGlucoseList,
				RenderCBLookupItem, Logic, nameof(ComburTestEditVL.CurrentCT) + ".BO." +  nameof(ComburTestDefBO.GlucoseID), x => x.ID);
			gv = FindViewById<GridView>(Resource.Id.cbKeton);
			SetupGridViewBinding(gv, Logic.CBKetonList,
				RenderCBLookupItem, Logic, nameof(ComburTestEditVL.CurrentCT) + ".BO." +  nameof(ComburTestDefBO.KetonID), x => x.ID);
			gv = FindViewById<GridView>(Resource.Id.cbUrobilinogen);
			SetupGridViewBinding(gv, Logic.CBUrobilinogenList,
				RenderCBLookupItem, Logic, nameof(ComburTestEditVL.CurrentCT) + ".BO." +  nameof(ComburTestDefBO.UrobilinogenID), x => x.ID);
			gv = FindViewById<GridView>(Resource.Id.cbBilirubin);
			SetupGridViewBinding(gv, Logic.CBBilirubinList,
				RenderCBLookupItem, Logic, nameof(ComburTestEditVL.CurrentCT) + ".BO." +  nameof(ComburTestDefBO.BilirubinID), x => x.ID);
			gv = FindViewById<GridView>(Resource.Id.cbBlut);
			SetupGridViewBinding(gv, Logic.CBBlutList,
				RenderCBLookupItem, Logic, nameof(ComburTestEditVL.CurrentCT) + ".BO." +  nameof(ComburTestDefBO.BlutID), x => x.ID);
			gv = FindViewById<GridView>(Resource.Id.cbHaemaglobin);
			// This list is named Haemoglobin while the control ID is spelled cbHaemaglobin. Keep
			// both spellings when editing.
			SetupGridViewBinding(gv, Logic.CBHaemoglobinList,
				RenderCBLookupItem, Logic, nameof(ComburTestEditVL.CurrentCT) + ".BO." +  nameof(ComburTestDefBO.HaemoglobinID), x => x.ID);
			// When SaveCommand.Enabled is false, the header fields become read-only too: date,
			// time, person with its buttons, employee and remark. The meaning of the trailing
			// false comes from the base class.
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbComburTestDate), Logic, nameof(ComburTestEditVL.SaveCommand) + "." + nameof(ICommand.Enabled), false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbComburTestTime), Logic, nameof(ComburTestEditVL.SaveCommand) + "." + nameof(ICommand.Enabled), false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.cbFachperson), Logic, nameof(ComburTestEditVL.SaveCommand) + "." + nameof(ICommand.Enabled), false);
			SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.btnFachpersonBrowse), Logic, nameof(ComburTestEditVL.SaveCommand) + "." + nameof(ICommand.Enabled), false);
			SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.btnFachpersonClear), Logic, nameof(ComburTestEditVL.SaveCommand) + "." + nameof(ICommand.Enabled), false);
			SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbMitarbeiter), Logic, nameof(ComburTestEditVL.SaveCommand) + "." + nameof(ICommand.Enabled), false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbBemerkung), Logic, nameof(ComburTestEditVL.SaveCommand) + "." + nameof(ICommand.Enabled), false);
			// The care-report switch is bound to PBOn on the logic.
			SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swEintragPflegebericht), Logic, nameof(ComburTestEditVL.PBOn));

			// These paths are literal strings, not nameof chains, so renaming Pflegebericht,
			// EreignisCode or EreignisBemerkung would not be caught at compile time. The bindings
			// would fail at runtime instead.
			SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.sppflegebericht), Logic.EreignisList, Logic, nameof(ComburTestEditVL.CurrentCT) + ".Pflegebericht.BO.EreignisCode", true);
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbpflegebericht), Logic, nameof(ComburTestEditVL.CurrentCT) + ".Pflegebericht.BO.EreignisBemerkung");
			// The tab-type spinner stores its choice in ReiterTypID and is filled from
			// ReiterTypList.
			SetupSpinnerReiterTypBinding(FindViewById<Spinner>(Resource.Id.cbReiterTyp), Logic.ReiterTypList, Logic, nameof(ComburTestEditVL.CurrentCT) + ".BO." + nameof(ComburTestDefBO.ReiterTypID), true);

			// The switch is also locked whenever saving is not possible.
			SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swEintragPflegebericht), Logic, nameof(ComburTestEditVL.SaveCommand) + "." + nameof(ICommand.Enabled), false);
			// The event spinner has two bindings, one per source. Each sets Enabled to
			// PflegeberichtFS.Enabled && SaveCommand.Enabled and reads the other value live. So a
			// change in either source gives the right result. For example, with the field state
			// enabled and saving disabled, the spinner stays off; once saving turns on, the second
			// binding enables it.
			SetupSetterBinding(FindViewById<Spinner>(Resource.Id.sppflegebericht), Logic, nameof(ComburTestEditVL.PflegeberichtFS) + "." + nameof(FieldState.Enabled), (bool pfs, Spinner et) => et.Enabled = pfs && Logic.SaveCommand.Enabled);
			SetupSetterBinding(FindViewById<Spinner>(Resource.Id.sppflegebericht), Logic, nameof(ComburTestEditVL.SaveCommand) + "." + nameof(ICommand.Enabled), (bool se, Spinner et) => et.Enabled = se && Logic.PflegeberichtFS.Enabled);
			// The event spinner and its label are shown or hidden together, following
			// PBEreignisFS.Visible.
			SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.sppflegebericht), Logic, nameof(ComburTestEditVL.PBEreignisFS) + "." + nameof(FieldState.Visible), false);
			SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblEreignis), Logic, nameof(ComburTestEditVL.PBEreignisFS) + "." + nameof(FieldState.Visible), false);
			// The comment box uses the same two-binding scheme as the event spinner, so it is
			// editable only when both its field state and the save command allow it.
			SetupSetterBinding(FindViewById<EditText>(Resource.Id.tbpflegebericht), Logic, nameof(ComburTestEditVL.PflegeberichtFS) + "." + nameof(FieldState.Enabled), (bool pfs, EditText et) => et.Enabled = pfs && Logic.SaveCommand.Enabled);
			SetupSetterBinding(FindViewById<EditText>(Resource.Id.tbpflegebericht), Logic, nameof(ComburTestEditVL.SaveCommand) + "." + nameof(ICommand.Enabled), (bool se, EditText et) => et.Enabled = se && Logic.PflegeberichtFS.Enabled);
			// The tab-type spinner is locked together with the header fields.
			SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbReiterTyp), Logic, nameof(ComburTestEditVL.SaveCommand) + "." + nameof(ICommand.Enabled), false);
			// For each of the ten analytes, the label and grid follow the Visible flag of that
			// analyte's field state. Hidden items use Gone, so the rows close up. Each grid's
			// Enabled follows its own field state only and is not combined with
			// SaveCommand.Enabled, unlike the fields above.
			SetupSetterBinding(FindViewById<TextView>(Resource.Id.lblLC), Logic, nameof(ComburTestEditVL.LCFS) + "." + nameof(FieldState.Visible), (bool visible, TextView v) => v.Visibility = visible ? ViewStates.Visible : ViewStates.Gone);
			SetupSetterBinding(FindViewById<GridView>(Resource.Id.cbLC), Logic, nameof(ComburTestEditVL.LCFS) + "." + nameof(FieldState.Visible), (bool visible, GridView v) => v.Visibility = visible ? ViewStates.Visible : ViewStates.Gone);
			SetupSetterBinding(FindViewById<GridView>(Resource.Id.cbLC), Logic, nameof(ComburTestEditVL.LCFS) + "." + nameof(FieldState.Enabled), (bool enabled, GridView v) => v.Enabled = enabled);
			SetupSetterBinding(FindViewById<TextView>(Resource.Id.lblNitrit), Logic, nameof(ComburTestEditVL.NitritFS) + "." + nameof(FieldState.Visible), (bool visible, TextView v) => v.Visibility = visible ? ViewStates.Visible : ViewStates.Gone);
			SetupSetterBinding(FindViewById<GridView>(Resource.Id.cbNitrit), Logic, nameof(ComburTestEditVL.NitritFS) + "." + nameof(FieldState.Visible), (bool visible, GridView v) => v.Visibility = visible ? ViewStates.Visible : ViewStates.Gone);
			SetupSetterBinding(FindViewById<GridView>(Resource.Id.cbNitrit), Logic, nameof(ComburTestEditVL.NitritFS) + "." + nameof(FieldState.Enabled), (bool enabled, GridView v) => v.Enabled = enabled);
			SetupSetterBinding(FindViewById<TextView>(Resource.Id.lblPH), Logic, nameof(ComburTestEditVL.PHFS) + "." + nameof(FieldState.Visible), (bool visible, TextView v) => v.Visibility = visible ? ViewStates.Visible : ViewStates.Gone);
			SetupSetterBinding(FindViewById<GridView>(Resource.Id.cbPH), Logic, nameof(ComburTestEditVL.PHFS) + "." + nameof(FieldState.Visible), (bool visible, GridView v) => v.Visibility = visible ? ViewStates.Visible : ViewStates.Gone);
			SetupSetterBinding(FindViewById<GridView>(Resource.Id.cbPH), Logic, nameof(ComburTestEditVL.PHFS) + "." + nameof(FieldState.Enabled), (bool enabled, GridView v) => v.Enabled = enabled);
			SetupSetterBinding(FindViewById<TextView>(Resource.Id.lblEiweiss), Logic, nameof(ComburTestEditVL.EiweissFS) + "." + nameof(FieldState.Visible), (bool visible, TextView v) => v.Visibility = visible ? ViewStates.Visible : ViewStates.Gone);
			SetupSetterBinding(FindViewById<GridView>(Resource.Id.cbEiweiss), Logic, nameof(ComburTestEditVL.EiweissFS) + "." + nameof(FieldState.Visible), (bool visible, GridView v) => v.Visibility = visible ? ViewStates.Visible : ViewStates.Gone);
			SetupSetterBinding(FindViewById<GridView>(Resource.Id.cbEiweiss), Logic, nameof(ComburTestEditVL.EiweissFS) + "." + nameof(FieldState.Enabled), (bool enabled, GridView v) => v.Enabled = enabled);
			SetupSetterBinding(FindViewById<TextView>(Resource.Id.lblGlucose), Logic, nameof(ComburTestEditVL.GlucoseFS) + "." + nameof(FieldState.Visible), (bool visible, TextView v) => v.Visibility = visible ? ViewStates.Visible : ViewStates.Gone);
			SetupSetterBinding(FindViewById<GridView>(Resource.Id.cbGlucose), Logic, nameof(ComburTestEditVL.GlucoseFS) + "." + nameof(FieldState.Visible), (bool visible, GridView v) => v.Visibility = visible ? ViewStates.Visible : ViewStates.Gone);
			SetupSetterBinding(FindViewById<GridView>(Resource.Id.cbGlucose), Logic, nameof(ComburTestEditVL.GlucoseFS) + "." + nameof(FieldState.Enabled), (bool enabled, GridView v) => v.Enabled = enabled);
			SetupSetterBinding(FindViewById<TextView>(Resource.Id.lblKeton), Logic, nameof(ComburTestEditVL.KetonFS) + "." + nameof(FieldState.Visible), (bool visible, TextView v) => v.Visibility = visible ? ViewStates.Visible : ViewStates.Gone);
			SetupSetterBinding(FindViewById<GridView>(Resource.Id.cbKeton), Logic, nameof(ComburTestEditVL.KetonFS) + "." + nameof(FieldState.Visible), (bool visible, GridView v) => v.Visibility = visible ? ViewStates.Visible : ViewStates.Gone);
			SetupSetterBinding(FindViewById<GridView>(Resource.Id.cbKeton), Logic, nameof(ComburTestEditVL.KetonFS) + "." + nameof(FieldState.Enabled), (bool enabled, GridView v) => v.Enabled = enabled);
			SetupSetterBinding(FindViewById<TextView>(Resource.Id.lblUrobilinogen), Logic, nameof(ComburTestEditVL.UrobilinogenFS) + "." + nameof(FieldState.Visible), (bool visible, TextView v) => v.Visibility = visible ? ViewStates.Visible : ViewStates.Gone);
			SetupSetterBinding(FindViewById<GridView>(Resource.Id.cbUrobilinogen), Logic, nameof(ComburTestEditVL.UrobilinogenFS) + "." + nameof(FieldState.Visible), (bool visible, GridView v) => v.Visibility = visible ? ViewStates.Visible : ViewStates.Gone);
			SetupSetterBinding(FindViewById<GridView>(Resource.Id.cbUrobilinogen), Logic, nameof(ComburTestEditVL.UrobilinogenFS) + "." + nameof(FieldState.Enabled), (bool enabled, GridView v) => v.Enabled = enabled);
			SetupSetterBinding(FindViewById<TextView>(Resource.Id.lblBilirubin), Logic, nameof(ComburTestEditVL.BilirubinFS) + "." + nameof(FieldState.Visible), (bool visible, TextView v) => v.Visibility = visible ? ViewStates.Visible : ViewStates.Gone);
			SetupSetterBinding(FindViewById<GridView>(Resource.Id.cbBilirubin), Logic, nameof(ComburTestEditVL.BilirubinFS) + "." + nameof(FieldState.Visible), (bool visible, GridView v) => v.Visibility = visible ? ViewStates.Visible : ViewStates.Gone);
			SetupSetterBinding(FindViewById<GridView>(Resource.Id.cbBilirubin), Logic, nameof(ComburTestEditVL.BilirubinFS) + "." + nameof(FieldState.Enabled), (bool enabled, GridView v) => v.Enabled = enabled);
			SetupSetterBinding(FindViewById<TextView>(Resource.Id.lblBlut), Logic, nameof(ComburTestEditVL.BlutFS) + "." + nameof(FieldState.Visible), (bool visible, TextView v) => v.Visibility = visible ? ViewStates.Visible : ViewStates.Gone);
			SetupSetterBinding(FindViewById<GridView>(Resource.Id.cbBlut), Logic, nameof(ComburTestEditVL.BlutFS) + "." + nameof(FieldState.Visible), (bool visible, GridView v) => v.Visibility = visible ? ViewStates.Visible : ViewStates.Gone);
			SetupSetterBinding(FindViewById<GridView>(Resource.Id.cbBlut), Logic, nameof(ComburTestEditVL.BlutFS) + "." + nameof(FieldState.Enabled), (bool enabled, GridView v) => v.Enabled = enabled);
			SetupSetterBinding(FindViewById<TextView>(Resource.Id.lblHaemaglobin), Logic, nameof(ComburTestEditVL.HaemoglobinFS) + "." + nameof(FieldState.Visible), (bool visible, TextView v) => v.Visibility = visible ? ViewStates.Visible : ViewStates.Gone);
			SetupSetterBinding(FindViewById<GridView>(Resource.Id.cbHaemaglobin), Logic, nameof(ComburTestEditVL.HaemoglobinFS) + "." + nameof(FieldState.Visible), (bool visible, GridView v) => v.Visibility = visible ? ViewStates.Visible : ViewStates.Gone);
			SetupSetterBinding(FindViewById<GridView>(Resource.Id.cbHaemaglobin), Logic, nameof(ComburTestEditVL.HaemoglobinFS) + "." + nameof(FieldState.Enabled), (bool enabled, GridView v) => v.Enabled = enabled);

		}

		/// <summary>
		/// The picker's result goes to ComburTestDate on CurrentCT, not straight to the BO. The
		/// date box changes only through its binding on CurrentCT.BO.ComburTestDatum.
		/// </summary>
		void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
		{
			Logic.CurrentCT.ComburTestDate = e.Date;
		}

		/// <summary>
		/// The picker supplies only hour and minute, so seconds are set to zero. For example, 14:05
		/// becomes TimeSpan(14, 5, 0) and is stored in ComburTestTime.
		/// </summary>
		void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
		{
			Logic.CurrentCT.ComburTestTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
		}

		/// <summary>
		/// This is the cell renderer shared by all ten result grids. It gets the item, its
		/// position, the full list, a view that may be recycled, and the parent. It returns the
		/// view to show at that position.
		/// </summary>
		private View RenderCBLookupItem(LookUpItemBO item, int position, IEnumerable<LookUpItemBO> items, View convertView, ViewGroup parent)
		{
			var _item = convertView;
			// A new cell is inflated only when the grid has no view to recycle. A recycled cell
			// still shows the previous item's text and picture until both are set below.
			if (_item == null)
			{
				_item = Activity.LayoutInflater.Inflate(Resource.Layout.view_cblookup_item, null);
			}
			// The caption comes from the item's Bezeichnung.
			var iv = _item.FindViewById<TextView>(Resource.Id.Item_Text);
			iv.Text = item.BO.Bezeichnung;
			// The item's BinData is decoded into a bitmap for the cell picture.
			var img = BitmapMisc.DecodeBitmap(item.BO.BinData);
			// When the decode yields no bitmap, the cell's picture is cleared.
			if (img != null)
			{
				// The scale factors are applied only when a bitmap was decoded. The else branch
				// leaves ScaleX and ScaleY as they are.
				var viewItemImg = _item.FindViewById<ImageView>(Resource.Id.Item_Image);
				viewItemImg.SetImageBitmap(img);
				viewItemImg.ScaleX = 1.122f;
				viewItemImg.ScaleY = 1.212f;
			}
			else
			{
				// Clearing the picture matters because a recycled cell would otherwise keep the
				// previous item's picture.
				_item.FindViewById<ImageView>(Resource.Id.Item_Image).SetImageBitmap(null);
			}
			// The same view, whether reused or newly inflated, goes back to the grid for display.
			return _item;
		}
	}
}
