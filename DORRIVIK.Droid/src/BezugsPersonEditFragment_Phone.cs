/*
 * Runs the phone edit screen for the record held in Logic.CurrentBEZPERS, with BezugsPersonEditVL
 * as its view logic. The screen is split into two tabs, General and Enhanced, each a button paired
 * with a content view. OnCustomizeControls hands each label, input and switch to UICustMgr under
 * screen, dialog and control keys. OnCreateBindings binds each input by string path to
 * CurrentBEZPERS.BO and ties most inputs' enabled state to SaveCommand.Enabled. The four absence
 * date and time fields open Android pickers. The picker callbacks write date and time parts back
 * to CurrentBEZPERS, and setter bindings on BO.AbwVon and BO.AbwBis fill the fields' text.
 */
using DORRIVIK.Shared.VL;
using System;
using System.ComponentModel;

namespace DORRIVIK.Droid
{
	using Android.App;
	using Android.Content;
	using Android.OS;
	using Android.Runtime;
	using Android.Views;
	using Android.Widget;
	using Zendanix.Belmerel.Shared;
	using AndroidX.Fragment.App;
	using DORRIVIK.Shared;

	/// <summary>
	/// AdjustPan makes the window pan, not resize, when the soft keyboard opens, so the focused
	/// field stays in view. StateUnchanged leaves the keyboard's visibility as it was. The
	/// ViewRegistration below ties this class to the view key BEZUGSPERSONEN_EDIT for phones on
	/// Android.
	/// </summary>
	[Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = (SoftInput.AdjustPan | SoftInput.StateUnchanged))]
	[ViewRegistration("BEZUGSPERSONEN_EDIT", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
	public class BezugsPersonEditFragment_Phone : EDKMFragmentBase
	{
		/// <summary>
		/// Static, so every instance shares it. It formats the absence DateTimeOffset values for
		/// the four picker fields. The second argument, "date" or "time", picks which part is
		/// shown.
		/// </summary>
		static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
		static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
		static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();
		static IntToStringConverter _intCnv = new IntToStringConverter();

		/// <summary>
		/// Must return a BezugsPersonEditVL, because the Logic property below casts base.Logic to
		/// exactly that type.
		/// </summary>
		protected override ViewLogicBase CreateViewLogic()
		{
			return new BezugsPersonEditVL();
		}

		/// <summary>
		/// Typed access to the view logic used by every binding and picker handler here. If
		/// CreateViewLogic ever returned another type, this cast would throw InvalidCastException,
		/// so the two must change together.
		/// </summary>
		protected DORRIVIK.Shared.VL.BezugsPersonEditVL Logic => (DORRIVIK.Shared.VL.BezugsPersonEditVL)base.Logic;

		/// <summary>
		/// Tab buttons and their content views, assigned in OnCreateRootView. They are kept in
		/// fields because RegisterTabs needs them as pairs and OnCustomizeControls uses the two
		/// buttons again.
		/// </summary>
		private Button _TabGeneralButton;
		private Button _TabEnhancedButton;
		private View _vTabGeneral;
		private View _vTabEnhanced;

		/// <summary>
		/// Inflates the phone layout with no parent. The layout_* attributes of the layout's root
		/// element are then not resolved against the container, and the returned view becomes the
		/// fragment's root.
		/// </summary>
		protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
		{
			View addBezPersView = inflater.Inflate(DORRIVIK.Droid.Resource.Layout.BezPersAddFragment_Phone, null);

			// The tab buttons and content views are looked up on the freshly inflated view
			// directly, before it is returned as the root.
			_TabGeneralButton = addBezPersView.FindViewById<Button>(DORRIVIK.Droid.Resource.Id.TabGeneralButton);
			_TabEnhancedButton = addBezPersView.FindViewById<Button>(DORRIVIK.Droid.Resource.Id.TabEnhancedButton);
			_vTabGeneral = addBezPersView.FindViewById<View>(DORRIVIK.Droid.Resource.Id.vTabGeneral);
			_vTabEnhanced = addBezPersView.FindViewById<View>(DORRIVIK.Droid.Resource.Id.vTabEnhanced);

			// Pairs each tab button with its content view, General first and Enhanced second.
			RegisterTabs((_TabGeneralButton, _vTabGeneral), (_TabEnhancedButton, _vTabEnhanced));

			return addBezPersView;
		}

		/// <summary>
		/// Calls the base customization first, then passes each control to UICustMgr. Each call
		/// names the dialog BezugspersonenDialog and a control key; labels also carry a screen key
		/// and a default text.
		/// </summary>
		protected override void OnCustomizeControls()
		{
			base.OnCustomizeControls();

			// The two tab buttons get only a screen key and a default label, with no dialog or
			// control key.
			UICustMgr.CustomizeElement(this, _TabGeneralButton, screen: "BezugsPersonEditView_Allgemeine", label: "General");
			UICustMgr.CustomizeElement(this, _TabEnhancedButton, screen: "BezugsPersonEditView_Enhanced", label: "Enhanced");

			// Each label carries its screen key, default text, dialog and control key. The input
			// that follows it passes only the dialog and its own control name.
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(DORRIVIK.Droid.Resource.Id.lblFunktion), screen: "BezugsPersonEditView_Funktion", label: "Funktion:", dialog: "BezugspersonenDialog", control: "lblFunktion");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(DORRIVIK.Droid.Resource.Id.cbFunktion), dialog: "BezugspersonenDialog", control: "cbFunktion");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(DORRIVIK.Droid.Resource.Id.cdotLabel6), screen: "BezugsPersonEditView_Rolle", label: "Rolle:", dialog: "BezugspersonenDialog", control: "cdotLabel6");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(DORRIVIK.Droid.Resource.Id.cbRolle), dialog: "BezugspersonenDialog", control: "cbRolle");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(DORRIVIK.Droid.Resource.Id.lblAnrede), screen: "BezugsPersonEditView_Andrede", label: "Andrede:", dialog: "BezugspersonenDialog", control: "lblAnrede");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(DORRIVIK.Droid.Resource.Id.cbAnrede), dialog: "BezugspersonenDialog", control: "cbAnrede");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(DORRIVIK.Droid.Resource.Id.lblName), screen: "BezugsPersonEditView_Name", label: "Name:", dialog: "BezugspersonenDialog", control: "lblName");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbName), dialog: "BezugspersonenDialog", control: "tbName");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(DORRIVIK.Droid.Resource.Id.lblVorname), screen: "BezugsPersonEditView_Vorname", label: "Vorname:", dialog: "BezugspersonenDialog", control: "lblVorname");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbVorname), dialog: "BezugspersonenDialog", control: "tbVorname");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(DORRIVIK.Droid.Resource.Id.lblTelPriv), screen: "BezugsPersonEditView_TelefonPrivat", label: "Telefon privat:", dialog: "BezugspersonenDialog", control: "lblTelPriv");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbTelPriv), dialog: "BezugspersonenDialog", control: "tbTelPriv");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(DORRIVIK.Droid.Resource.Id.lblTelDienstl), screen: "BezugsPersonEditView_TelefonDienstlich", label: "Telefon dienstlich:", dialog: "BezugspersonenDialog", control: "lblTelDienstl");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbTelDienstl), dialog: "BezugspersonenDialog", control: "tbTelDienstl");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(DORRIVIK.Droid.Resource.Id.lblFax), screen: "BezugsPersonEditView_Fax", label: "Fax:", dialog: "BezugspersonenDialog", control: "lblFax");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbFax), dialog: "BezugspersonenDialog", control: "tbFax");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(DORRIVIK.Droid.Resource.Id.lblHandy), screen: "BezugsPersonEditView_Mobiltelefon", label: "Mobiltelefon:", dialog: "BezugspersonenDialog", control: "lblHandy");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbHandy), dialog: "BezugspersonenDialog", control: "tbHandy");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(DORRIVIK.Droid.Resource.Id.lblEmail), screen: "BezugsPersonEditView_Email", label: "Email:", dialog: "BezugspersonenDialog", control: "lblEmail");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbEmail), dialog: "BezugspersonenDialog", control: "tbEmail");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(DORRIVIK.Droid.Resource.Id.lblPrimaer), screen: "BezugsPersonEditView_PrimaryPerson", label: "Primärbezugsperson:", dialog: "BezugspersonenDialog", control: "chkPrimaer");
			UICustMgr.CustomizeElement(this, FindViewById<Switch>(DORRIVIK.Droid.Resource.Id.chkPrimaer), dialog: "BezugspersonenDialog", control: "chkPrimaer");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(DORRIVIK.Droid.Resource.Id.lblStrasse), screen: "BezugsPersonEditView_Strasse", label: "Strasse:", dialog: "BezugspersonenDialog", control: "lblStrasse");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbStrasse), dialog: "BezugspersonenDialog", control: "tbStrasse");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(DORRIVIK.Droid.Resource.Id.lblPLZ), screen: "BezugsPersonEditView_PLZ", label: "PLZ:", dialog: "BezugspersonenDialog", control: "lblPLZ");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbPLZ), dialog: "BezugspersonenDialog", control: "tbPLZ");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(DORRIVIK.Droid.Resource.Id.lblOrt), screen: "BezugsPersonEditView_Ort", label: "Ort:", dialog: "BezugspersonenDialog", control: "lblOrt");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbOrt), dialog: "BezugspersonenDialog", control: "tbOrt");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(DORRIVIK.Droid.Resource.Id.lblBemerkung), screen: "BezugsPersonEditView_Bemerkung", label: "Bemerkung:", dialog: "BezugspersonenDialog", control: "lblBemerkung");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbBemerkung), dialog: "BezugspersonenDialog", control: "tbBemerkung");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(DORRIVIK.Droid.Resource.Id.groupBox2), screen: "BezugsPersonEditView_Benachrichtigung", label: "Benachrichtigung bei", dialog: "BezugspersonenDialog", control: "groupBox2");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(DORRIVIK.Droid.Resource.Id.cdotLabel2), screen: "BezugsPersonEditView_Tag", label: "Tag", dialog: "BezugspersonenDialog", control: "cdotLabel2");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(DORRIVIK.Droid.Resource.Id.cdotLabel3), screen: "BezugsPersonEditView_Nacht", label: "Nacht", dialog: "BezugspersonenDialog", control: "cdotLabel3");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(DORRIVIK.Droid.Resource.Id.cdotLabel5), screen: "BezugsPersonEditView_Verschlechterung", label: "Verschlechterung", dialog: "BezugspersonenDialog", control: "cdotLabel5");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(DORRIVIK.Droid.Resource.Id.cdotLabel4), screen: "BezugsPersonEditView_Sterben", label: "Sterben", dialog: "BezugspersonenDialog", control: "cdotLabel4");
			// The four notification switches have no key of their own. They reuse the control keys
			// cdotLabel5 and cdotLabel4 of the labels customized just above, so each pair is
			// customized under the same key as its label.
			UICustMgr.CustomizeElement(this, FindViewById<Switch>(DORRIVIK.Droid.Resource.Id.chkTagVer), dialog: "BezugspersonenDialog", control: "cdotLabel5");
			UICustMgr.CustomizeElement(this, FindViewById<Switch>(DORRIVIK.Droid.Resource.Id.chkNachtVer), dialog: "BezugspersonenDialog", control: "cdotLabel5");
			UICustMgr.CustomizeElement(this, FindViewById<Switch>(DORRIVIK.Droid.Resource.Id.chkTagStel), dialog: "BezugspersonenDialog", control: "cdotLabel4");
			UICustMgr.CustomizeElement(this, FindViewById<Switch>(DORRIVIK.Droid.Resource.Id.chkNachtStel), dialog: "BezugspersonenDialog", control: "cdotLabel4");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(DORRIVIK.Droid.Resource.Id.lblFunktion1), screen: "BezugsPersonEditView_Funktion1", label: "Funktion 1:", dialog: "BezugspersonenDialog", control: "lblFunktion1");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbFunktion1), dialog: "BezugspersonenDialog", control: "tbFunktion1");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(DORRIVIK.Droid.Resource.Id.lblFunktion2), screen: "BezugsPersonEditView_Funktion2", label: "Funktion 2:", dialog: "BezugspersonenDialog", control: "lblFunktion2");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbFunktion2), dialog: "BezugspersonenDialog", control: "tbFunktion2");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(DORRIVIK.Droid.Resource.Id.lblFunktion3), screen: "BezugsPersonEditView_Funktion3", label: "Funktion 3:", dialog: "BezugspersonenDialog", control: "lblFunktion3");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbFunktion3), dialog: "BezugspersonenDialog", control: "tbFunktion3");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(DORRIVIK.Droid.Resource.Id.lblFunktion4), screen: "BezugsPersonEditView_Funktion4", label: "Funktion 4:", dialog: "BezugspersonenDialog", control: "lblFunktion4");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbFunktion4), dialog: "BezugspersonenDialog", control: "tbFunktion4");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(DORRIVIK.Droid.Resource.Id.lblFunktion5), screen: "BezugsPersonEditView_Funktion5", label: "Funktion 5:", dialog: "BezugspersonenDialog", control: "lblFunktion5");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbFunktion5), dialog: "BezugspersonenDialog", control: "tbFunktion5");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(DORRIVIK.Droid.Resource.Id.lblAbwVon), screen: "BezugsPersonEditView_AbwVon", label: "Abwesend von:", dialog: "BezugspersonenDialog", control: "lblAbwVon");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.dtAbwesendVon), dialog: "BezugspersonenDialog", control: "dtAbwesendVon");
			// The time field reuses the control key dtAbwesendVon of its date field, so the start
			// date and start time share one customization key. tbAbwBisZeit does the same with
			// dtAbwesendBis.
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbAbwVonZeit), dialog: "BezugspersonenDialog", control: "dtAbwesendVon");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(DORRIVIK.Droid.Resource.Id.cdotLabel1), screen: "BezugsPersonEditView_AbwBis", label: "Abwesend bis:", dialog: "BezugspersonenDialog", control: "cdotLabel1");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.dtAbwesendBis), dialog: "BezugspersonenDialog", control: "dtAbwesendBis");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbAbwBisZeit), dialog: "BezugspersonenDialog", control: "dtAbwesendBis");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(DORRIVIK.Droid.Resource.Id.lblBemerkungAmw), screen: "BezugsPersonEditView_AbwBemerkung", label: "Bemerkung Abwesenheit:", dialog: "BezugspersonenDialog", control: "lblBemerkungAmw");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbBemerkungAbw), dialog: "BezugspersonenDialog", control: "tbBemerkungAbw");
		}

		/// <summary>
		/// Calls the base bindings first, then wires this screen's controls to Logic. Every
		/// property path is a string resolved at run time, except LongActionInProgress, which uses
		/// nameof. A renamed property under CurrentBEZPERS.BO or on Logic is therefore not caught
		/// by the compiler.
		/// </summary>
		protected override void OnCreateBindings()
		{
			base.OnCreateBindings();

			// -- needed
			SetupViewVisibilityBinding(FindViewById<ProgressBar>(DORRIVIK.Droid.Resource.Id.pb), Logic, nameof(Logic.LongActionInProgress));

			// Cancel and Save buttons run the view logic's GoBackCommand and SaveCommand.
			SetupButtonBinding(FindViewById<Button>(DORRIVIK.Droid.Resource.Id.btnCancel), Logic.GoBackCommand);
			SetupButtonBinding(FindViewById<Button>(DORRIVIK.Droid.Resource.Id.btnSave), Logic.SaveCommand);

			// Each spinner is filled from its lookup list on Logic and bound to an ID property
			// path of CurrentBEZPERS.BO: function, role and salutation.
			SetupSpinnerLookUpBinding(FindViewById<Spinner>(DORRIVIK.Droid.Resource.Id.cbFunktion), Logic.BewohnerBezugList, Logic, "CurrentBEZPERS.BO.BezugID");
			SetupSpinnerLookUpBinding(FindViewById<Spinner>(DORRIVIK.Droid.Resource.Id.cbRolle), Logic.AngehorigeRolleList, Logic, "CurrentBEZPERS.BO.AngehorigeRolleID");
			SetupSpinnerLookUpBinding(FindViewById<Spinner>(DORRIVIK.Droid.Resource.Id.cbAnrede), Logic.AnredeList, Logic, "CurrentBEZPERS.BO.AnredeID");

			// Text inputs bind to business-object properties by path, one field per property.
			SetupEditTextBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbName), Logic, "CurrentBEZPERS.BO.Name");
			SetupEditTextBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbVorname), Logic, "CurrentBEZPERS.BO.Vorname");
			SetupEditTextBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbTelPriv), Logic, "CurrentBEZPERS.BO.TelefonPrivat");
			SetupEditTextBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbTelDienstl), Logic, "CurrentBEZPERS.BO.TelefonDienstlich");
			SetupEditTextBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbFax), Logic, "CurrentBEZPERS.BO.Fax");
			SetupEditTextBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbHandy), Logic, "CurrentBEZPERS.BO.Mobiltelefon");
			SetupEditTextBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbEmail), Logic, "CurrentBEZPERS.BO.Email");
			// This switch binds the primary-person flag. Four more switches below bind the day and
			// night notification flags.
			SetupSwitchBinding(FindViewById<Switch>(DORRIVIK.Droid.Resource.Id.chkPrimaer), Logic, "CurrentBEZPERS.BO.PrimaryPerson");
			SetupEditTextBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbStrasse), Logic, "CurrentBEZPERS.BO.Strasse");
			SetupEditTextBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbPLZ), Logic, "CurrentBEZPERS.BO.PLZ");
			SetupEditTextBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbOrt), Logic, "CurrentBEZPERS.BO.Ort");
			SetupEditTextBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbBemerkung), Logic, "CurrentBEZPERS.BO.Bemerkung");
			SetupSwitchBinding(FindViewById<Switch>(DORRIVIK.Droid.Resource.Id.chkTagVer), Logic, "CurrentBEZPERS.BO.Notif_Verschlechterung_Tag");
			SetupSwitchBinding(FindViewById<Switch>(DORRIVIK.Droid.Resource.Id.chkNachtVer), Logic, "CurrentBEZPERS.BO.Notif_Verschlechterung_Nacht");
			SetupSwitchBinding(FindViewById<Switch>(DORRIVIK.Droid.Resource.Id.chkTagStel), Logic, "CurrentBEZPERS.BO.Notif_Sterben_Tag");
			SetupSwitchBinding(FindViewById<Switch>(DORRIVIK.Droid.Resource.Id.chkNachtStel), Logic, "CurrentBEZPERS.BO.Notif_Sterben_Nacht");

			// -- nice-to-have: Disable controls in LongAction or while saving
			SetupViewEnabledBinding(FindViewById<Spinner>(DORRIVIK.Droid.Resource.Id.cbFunktion), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<Spinner>(DORRIVIK.Droid.Resource.Id.cbRolle), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<Spinner>(DORRIVIK.Droid.Resource.Id.cbAnrede), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbName), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbVorname), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbTelPriv), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbTelDienstl), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbFax), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbHandy), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbEmail), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<Switch>(DORRIVIK.Droid.Resource.Id.chkPrimaer), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbStrasse), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbPLZ), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbOrt), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbBemerkung), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<Switch>(DORRIVIK.Droid.Resource.Id.chkTagVer), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<Switch>(DORRIVIK.Droid.Resource.Id.chkNachtVer), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<Switch>(DORRIVIK.Droid.Resource.Id.chkTagStel), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<Switch>(DORRIVIK.Droid.Resource.Id.chkNachtStel), Logic, "SaveCommand.Enabled");

			// Function fields 1 to 5 and the absence remark get the same kind of text binding as
			// the fields above.
			SetupEditTextBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbFunktion1), Logic, "CurrentBEZPERS.BO.Funktion1");
			SetupEditTextBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbFunktion2), Logic, "CurrentBEZPERS.BO.Funktion2");
			SetupEditTextBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbFunktion3), Logic, "CurrentBEZPERS.BO.Funktion3");
			SetupEditTextBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbFunktion4), Logic, "CurrentBEZPERS.BO.Funktion4");
			SetupEditTextBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbFunktion5), Logic, "CurrentBEZPERS.BO.Funktion5");
			SetupEditTextBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbBemerkungAbw), Logic, "CurrentBEZPERS.BO.AbwBemerkung");

			// The enabled bindings also cover the four absence date and time fields. Those fields
			// get no text binding here; their text comes only from the setter bindings further
			// down.
			SetupViewEnabledBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbFunktion1), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbFunktion2), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbFunktion3), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbFunktion4), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbFunktion5), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbBemerkungAbw), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.dtAbwesendVon), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbAbwVonZeit), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.dtAbwesendBis), Logic, "SaveCommand.Enabled");
			SetupViewEnabledBinding(FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbAbwBisZeit), Logic, "SaveCommand.Enabled");

			//Abwesend von
			{
				// Absence start date: tapping the field opens a date picker preset to the stored
				// AbwVonDate, or to today when none is set.
				var vonBtn = FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.dtAbwesendVon);
				vonBtn.Click += delegate
				{
					DateTime vd = DateTime.Now.Date;
					if (Logic.CurrentBEZPERS.AbwVonDate.HasValue)
						vd = Logic.CurrentBEZPERS.AbwVonDate.Value.Date;
					// DatePickerDialog counts months from 0, so Month - 1 is required: March
					// (Month 3) is passed as 2. Without the subtraction the picker would open one
					// month late.
					new DatePickerDialog(Activity, OnDateSet, vd.Year, vd.Month - 1, vd.Day).Show();
				};
				// The lambda receives the BO.AbwVon value and writes it into the field formatted
				// as a date. OnDateSet never sets this text itself; it only updates
				// CurrentBEZPERS.
				SetupSetterBinding(vonBtn, Logic, "CurrentBEZPERS.BO.AbwVon", (DateTimeOffset? datum, EditText et) =>
				{
					et.Text = _dateTimeCnv.Convert(datum, "date");
				});
			}
			//Abwesend von Zeit
			{
				// Absence start time: the picker opens at the stored AbwVonTime or, if none is
				// set, at the current time of day, in 24-hour mode.
				var vonBtn = FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbAbwVonZeit);
				vonBtn.Click += delegate
				{
					var dt = DateTime.Now.TimeOfDay;
					if (Logic.CurrentBEZPERS.AbwVonTime.HasValue)
						dt = Logic.CurrentBEZPERS.AbwVonTime.Value;
					// Only hours and minutes are passed, so any seconds in the stored time are not
					// shown in the picker.
					new TimePickerDialog(Activity, OnTimeSet, dt.Hours, dt.Minutes, true).Show();
				};
				// Bound to the same BO.AbwVon path as the date field but formatted as "time", so
				// the two fields show the date and time parts of one value.
				SetupSetterBinding(vonBtn, Logic, "CurrentBEZPERS.BO.AbwVon", (DateTimeOffset? datum, EditText et) =>
				{
					et.Text = _dateTimeCnv.Convert(datum, "time");
				});
			}

			//Abwesend bis
			{
				// Absence end date: same pattern as the start date, but it reads AbwBisDate and
				// reports the pick to OnBisDateSet.
				var bisBtn = FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.dtAbwesendBis);
				bisBtn.Click += delegate
				{
					DateTime bis = DateTime.Now.Date;
					if (Logic.CurrentBEZPERS.AbwBisDate.HasValue)
						bis = Logic.CurrentBEZPERS.AbwBisDate.Value.Date;
					// The month is again shifted to 0-based for the picker, so December (12) is
					// passed as 11.
					new DatePickerDialog(Activity, OnBisDateSet, bis.Year, bis.Month - 1, bis.Day).Show();
				};
				// Fills the end-date field from BO.AbwBis formatted as a date.
				SetupSetterBinding(bisBtn, Logic, "CurrentBEZPERS.BO.AbwBis", (DateTimeOffset? datum, EditText et) =>
				{
					et.Text = _dateTimeCnv.Convert(datum, "date");
				});
			}
			//Abwesend bis Zeit
			{
				// Absence end time: it reads AbwBisTime, reports the pick to OnBisTimeSet and
				// shares BO.AbwBis with the end-date field.
				var vonBtn = FindViewById<EditText>(DORRIVIK.Droid.Resource.Id.tbAbwBisZeit);
				vonBtn.Click += delegate
				{
					var dt = DateTime.Now.TimeOfDay;
					if (Logic.CurrentBEZPERS.AbwBisTime.HasValue)
						dt = Logic.CurrentBEZPERS.AbwBisTime.Value;
					// The picker falls back to the current time of day when no end time is stored,
					// and shows 24-hour format.
					new TimePickerDialog(Activity, OnBisTimeSet, dt.Hours, dt.Minutes, true).Show();
				};
				// Formats BO.AbwBis as a time for this field, mirroring the start-time binding.
				SetupSetterBinding(vonBtn, Logic, "CurrentBEZPERS.BO.AbwBis", (DateTimeOffset? datum, EditText et) =>
				{
					et.Text = _dateTimeCnv.Convert(datum, "time");
				});
			}
		}

		/// <summary>
		/// Sets only the date part of the absence start. The time part is set separately by
		/// OnTimeSet, so the two pickers can be used in either order.
		/// </summary>
		private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
		{
			Logic.CurrentBEZPERS.AbwVonDate = e.Date;
		}

		/// <summary>
		/// Builds the start time with seconds fixed at 0: a pick of 14:35 becomes the TimeSpan
		/// 14:35:00 in AbwVonTime.
		/// </summary>
		private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
		{
			Logic.CurrentBEZPERS.AbwVonTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
		}

		/// <summary>
		/// End-date counterpart of OnDateSet; it writes the picked date to AbwBisDate.
		/// </summary>
		private void OnBisDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
		{
			Logic.CurrentBEZPERS.AbwBisDate = e.Date;
		}

		/// <summary>
		/// End-time counterpart of OnTimeSet: a pick of 7:05 becomes the TimeSpan 07:05:00 in
		/// AbwBisTime.
		/// </summary>
		private void OnBisTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
		{
			Logic.CurrentBEZPERS.AbwBisTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
		}
	}
}
