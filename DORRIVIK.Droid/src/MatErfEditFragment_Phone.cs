/*
 * Android phone screen for editing one material entry. It shows two tabs, labels and inputs
 * according to UI customization rules, and binds those controls to a MatErfEditVL view logic
 * object. OnCreateRootView inflates the layout and keeps the tab buttons and panels in fields.
 * OnCustomizeControls and OnCreateBindings then look up the remaining controls by resource id and
 * wire their captions, commands and values to Logic. Date and time are picked in dialogs whose
 * callbacks write MatErfDate and MatErfTime on the current entry, and the text fields show the
 * entry's MatErfDatum.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Mobile;
using Zendanix.Belmerel.Android;

using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{
	/// <summary>
	/// Registers the class under the view key MATERIALERFASSUNG_EDIT for the phone form on Android.
	/// AdjustPan pans the window to keep the focused field visible when the keyboard opens, instead
	/// of resizing the layout.
	/// </summary>
	[Activity(Label = "EDKMDroid.App", Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
	[ViewRegistration("MATERIALERFASSUNG_EDIT", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
	public class MatErfEditFragment_Phone : EDKMFragmentBase
		{
		/// <summary>
		/// Tab buttons and their content panels. They are assigned in OnCreateRootView and reused
		/// in OnCustomizeControls for the tab captions.
		/// </summary>
		private Button _TabGeneralButton;
		private Button _TabOptionsButton;
		private View _vTabGeneral;
		private View _vTabOptions;

		/// <summary>
		/// Static, so one converter of each kind is shared by every instance of this fragment.
		/// </summary>
		private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
		private static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
		private static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();
		private static IntToStringConverter _intCnv = new IntToStringConverter();

		/// <summary>
		/// The Logic property below casts to MatErfEditVL, so that cast only holds while this
		/// method returns that type.
		/// </summary>
		protected override ViewLogicBase CreateViewLogic()
		{
			return new MatErfEditVL();
		}

		/// <summary>
		/// Typed view of base.Logic; the cast throws if the base holds logic of another type.
		/// </summary>
		protected MatErfEditVL Logic { get { return (MatErfEditVL)base.Logic; } }

		protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
		{
			// With a null parent, the inflater ignores the layout parameters declared on the
			// layout's root element.
			View view = inflater.Inflate(Resource.Layout._458_MatErf_Edit, null);
			_TabGeneralButton = view.FindViewById<Button>(Resource.Id.TabGeneralButton);
			_TabOptionsButton = view.FindViewById<Button>(Resource.Id.TabOptionsButton);

			_vTabGeneral = view.FindViewById<View>(Resource.Id.vTabGeneral);
			_vTabOptions = view.FindViewById<View>(Resource.Id.vTabOptions);

			// Each tuple pairs a button with the panel it shows; swapping tuple members would
			// attach a button to the wrong panel.
			RegisterTabs(
				(_TabGeneralButton, _vTabGeneral),
				(_TabOptionsButton, _vTabOptions));

			return view;
		}

		protected override void OnCustomizeControls()
		{
			base.OnCustomizeControls();
			// Calls that pass a key and fallback text set a caption. Calls with null key and text
			// only pass the group name and control name that follow.
			UICustMgr.CustomizeElement(this, _TabGeneralButton, "MatErfEditView_Allgemeine", "General");
			UICustMgr.CustomizeElement(this, _TabOptionsButton, "MatErfEditView_Optionen", "Options");

#region UC MaterialDialog
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMatErfDatum), "MatErfEditView_MatErfDatum", "Datum:", "MaterialDialog", "cdotLabel2", null, false, false);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtMatErfDate), null, null, "MaterialDialog", "_ccDatum", null, false, false);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtMErfTime), null, null, "MaterialDialog", "_ccDatum", null, false, false);

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblLKat), "MatErfEditView_Kategorie", "Kategorie:", "MaterialDialog", "lblKategorie", null, false, false);
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbLKat), null, null, "MaterialDialog", "_cbLeistungskategorie", null, false, false);

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMErfBezeichnung), "MatErfEditView_Material", "Material:", "MaterialDialog", "lblMaterial", null, false, false);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtMErfBezeichnung), null, null, "MaterialDialog", "_cbMaterial", null, false, false);
			UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.btnSearchMat), null, null, "MaterialDialog", "_cbMaterial", null, false, false);

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMErfAnsatz), "MatErfEditView_Ansatz", "Ansatz:", "MaterialDialog", "lblAnsatz", null, false, false);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtMErfAnsatz), null, null, "MaterialDialog", "txtAnsatz", null, false, false);

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMErfNummer), "MatErfEditView_Nummer", "Nummer:", "MaterialDialog", "lblNummer", null, false, false);
		
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMErfEinheit), "MatErfEditView_Einheit", "Einheit:", "MaterialDialog", "lblEinheit", null, false, false);

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMErfMigelCode), "MatErfEditView_MigelCode", "Migel - Code:", "MaterialDialog", "lblMigelCode", null, false, false);

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblMErfMenge), "MatErfEditView_Menge", "Menge:", "MaterialDialog", "lblMenge", null, false, false);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txtMErfMenge), null, null, "MaterialDialog", "_neMenge", null, false, false);
			// The quantity field gets the numeric settings 0, 300, 1 and 2, and reuses the Menge
			// label's key, caption, group and control name.
			SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.txtMErfMenge), decimal.Zero, 300m, 1m, 2, "MatErfEditView_Menge", "Menge:", "MaterialDialog", "lblMenge", null);

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lbl_MErfBemerkung), "MatErfEditView_Bemerkung", "Bemerkung:", "MaterialDialog", "cdotLabel3", null, false, false);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txt_bemerkung_matErf), null, null, "MaterialDialog", "tbBeschreibung", null, false, false);


			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.txt_EintragPB), "MatErfEditView_EintragPB", "Entry in Pflegebericht:", "EintragPflegeberichtUserControl", "lblEintragPflegebericht", null, false, false);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.txt_pflegebericht_header), "MatErfEditView_Ereignis", "Event:", "EintragPflegeberichtUserControl", "tbPflegebericht", null, false, false);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lbl_pb_bemerkung), "MatErfEditView_EreignisKomment", "Event comment:", "EintragPflegeberichtUserControl", "tbPflegebericht", null, false, false);

			// This is the only call here that passes true for the first trailing flag.
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lbl_header_reiterType), "MatErfEditView_ReiterTyp", "Reitertyp:", "MaterialDialog", "btnSaveReiterType", null, true, false);
			UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.swPflegeberichtEintragMat), null, null, "EintragPflegeberichtUserControl", "lblEintragPflegebericht", null, false, false);
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.spPflegeberichtEragnis), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht", null, false, false);
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.spr_ReiterType), null, null, "MaterialDialog", "btnSaveReiterType", null, false, false);
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.et_PflegeberichtFS), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht", null, false, false);

#endregion UC MaterialDialog

		}

		protected override void OnCreateBindings()
		{
			base.OnCreateBindings();
			// The progress bar is visible while Logic reports LongActionInProgress.
			SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.viewLoadProgress), Logic, "LongActionInProgress");
			SetupButtonBinding(FindViewById<Button>(Resource.Id.btnBack), Logic.GoBackCommand);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.SaveButton), Logic.SaveCommand);

			#region  UC MaterialDialog

			// The converter is captured in a local, and the setter lambdas below use it to format
			// the same DateTimeOffset as "date" or "time".
			var cv = _dateTimeCnv;
			var editDate = FindViewById<EditText>(Resource.Id.txtMatErfDate);
			// The date picker is seeded from CurrentME.MatErfDate. The month is decremented
			// because DatePickerDialog takes zero-based months, so March (3) is passed as 2.
			editDate.Click += delegate {

				var dlg = new DatePickerDialog(this.Activity, OnDateSet, Logic.CurrentME.MatErfDate.Year, Logic.CurrentME.MatErfDate.Month - 1, Logic.CurrentME.MatErfDate.Day);
				dlg.Show();
                };
			// The date and time fields both bind to CurrentME.BO.MatErfDatum, so any change to
			// that value rewrites both texts.
			SetupSetterBinding<DateTimeOffset, EditText>(editDate, Logic, "CurrentME.BO.MatErfDatum", (datum, et) => {
				et.Text = cv.Convert(datum, "date", null);
				});

			var editTime = FindViewById<EditText>(Resource.Id.txtMErfTime);
			editTime.Click += delegate {

				// The time picker starts at the hour and minute of BO.MatErfDatum and runs in
				// 24-hour mode (true).
				var dlg = new TimePickerDialog(this.Activity, OnTimeSet, Logic.CurrentME.BO.MatErfDatum.Hour, Logic.CurrentME.BO.MatErfDatum.Minute, true);
				dlg.Show();
                };
			SetupSetterBinding<DateTimeOffset, EditText>(editTime, Logic, "CurrentME.BO.MatErfDatum", (datum, et) => {
				et.Text = cv.Convert(datum, "time", null);
				});
			// Two-way binding of the quantity through the decimal converter, with "decimal?" as
			// its conversion parameter.
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtMErfMenge), Logic, "CurrentME.BO.Menge", _decimalCnv, "decimal?");

			// The category spinner offers Logic.KategorieList and binds the selection to
			// CurrentKategorieID.
			SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbLKat), Logic.KategorieList, Logic, "CurrentKategorieID", true);
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtMErfBezeichnung), Logic, "CurrentME.Material.BO.Bezeichnung");
			SetupButtonBinding(FindViewById<Button>(Resource.Id.btnSearchMat), Logic.BrowseMaterialCommand);
			// The four setters on CurrentME.Material fill display-only fields. Each clears its
			// field when the material is null, so values from a previous material don't linger.
			SetupSetterBinding<LeiKatBO, EditText>(FindViewById<EditText>(Resource.Id.txtMErfAnsatz), Logic, "CurrentME.Material", (l, et) => {
				if (l != null)
					et.Text = l.BO.Ansatz.HasValue ? l.BO.Ansatz.Value.ToString() : string.Empty;
				else
					et.Text = string.Empty;
				});
			SetupSetterBinding<LeiKatBO, EditText>(FindViewById<EditText>(Resource.Id.txtMErfNummer), Logic, "CurrentME.Material", (l, et) => {
				if (l != null)
					et.Text = l.BO.Nummer;
				else
					et.Text = string.Empty;
				});
			SetupSetterBinding<LeiKatBO, EditText>(FindViewById<EditText>(Resource.Id.txtMErfEinheit), Logic, "CurrentME.Material", (l, et) => {
				// The unit ID is resolved against the cached LeistungsEinheit lookup items. If no
				// item has that ID, the ?. operator yields null and the field gets null text.
				if (l != null)
					et.Text = l.BO.Einheit.HasValue ? EDKMApplication.Current.GetLookUpItemCache(LookUpTypeEnum.LeistungsEinheit).FirstOrDefault(x => x.ID == l.BO.Einheit.Value)?.BO.Bezeichnung : string.Empty;
				else
					et.Text = string.Empty;
				});
			SetupSetterBinding<LeiKatBO, EditText>(FindViewById<EditText>(Resource.Id.txtMErfMigelCode), Logic, "CurrentME.Material", (l, et) => {
				if (l != null)
					et.Text = l.BO.MiguelCode;
				else
					et.Text = string.Empty;
				});

			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txt_bemerkung_matErf), Logic, "CurrentME.BO.Bemerkung");
			// Date, time, quantity and remark are enabled only while SaveCommand is enabled.
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtMatErfDate), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtMErfTime), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtMErfMenge), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txt_bemerkung_matErf), Logic, "SaveCommand.Enabled", false);
						 
			// The switch toggles PBOn. The event spinner and free-text field below edit the
			// current entry's Pflegebericht.
			SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swPflegeberichtEintragMat), Logic, "PBOn");
			SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.spPflegeberichtEragnis), Logic.EreignisList, Logic, "CurrentME.Pflegebericht.BO.EreignisCode", true);
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.et_PflegeberichtFS), Logic, "CurrentME.Pflegebericht.BO.EreignisBemerkung");
			// The rider type spinner lists Logic.ReiterTypList and binds the selection to
			// CurrentME.BO.ReiterTypID.
			SetupSpinnerReiterTypBinding(FindViewById<Spinner>(Resource.Id.spr_ReiterType), Logic.ReiterTypList, Logic, "CurrentME.BO.ReiterTypID", true);

			SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swPflegeberichtEintragMat), Logic, "SaveCommand.Enabled", false);
			// The event spinner needs both PflegeberichtFS.Enabled and SaveCommand.Enabled. Each
			// binding fires only for its own property and reads the other one from Logic, so with
			// Save enabled but PflegeberichtFS disabled the spinner stays disabled.
			SetupSetterBinding<bool, Spinner>(FindViewById<Spinner>(Resource.Id.spPflegeberichtEragnis), Logic, "PflegeberichtFS.Enabled", (pfs, et) => {
				et.Enabled = pfs && Logic.SaveCommand.Enabled;
				});
			SetupSetterBinding<bool, Spinner>(FindViewById<Spinner>(Resource.Id.spPflegeberichtEragnis), Logic, "SaveCommand.Enabled", (se, et) => {
				et.Enabled = se && Logic.PflegeberichtFS.Enabled;
				});

			// The event spinner and its header are shown or hidden together by
			// PBEreignisFS.Visible.
			SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.spPflegeberichtEragnis), Logic, "PBEreignisFS.Visible", false);
			SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.txt_pflegebericht_header), Logic, "PBEreignisFS.Visible", false);

			// Same two-binding pattern as the event spinner, applied to the care report free-text
			// field.
			SetupSetterBinding<bool, EditText>(FindViewById<EditText>(Resource.Id.et_PflegeberichtFS), Logic, "PflegeberichtFS.Enabled", (pfs, et) => {
				et.Enabled = pfs && Logic.SaveCommand.Enabled;
				});
			SetupSetterBinding<bool, EditText>(FindViewById<EditText>(Resource.Id.et_PflegeberichtFS), Logic, "SaveCommand.Enabled", (se, et) => {
				et.Enabled = se && Logic.PflegeberichtFS.Enabled;
				});
			// The rider type spinner follows SaveCommand.Enabled alone, unlike the care report
			// controls.
			SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.spr_ReiterType), Logic, "SaveCommand.Enabled", false);

			#endregion
		}

		/// <summary>
		/// Callback of the date picker; it writes the chosen date to MatErfDate on the current
		/// entry.
		/// </summary>
		private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
		{
			// e.Date carries the chosen day and is written unchanged to the entry's MatErfDate.
			Logic.CurrentME.MatErfDate = e.Date;
		}

		/// <summary>
		/// Callback of the time picker; it writes only the time of day to MatErfTime on the current
		/// entry.
		/// </summary>
		private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
		{
			// Seconds are always set to zero, so choosing 14:05 stores 14:05:00.
			Logic.CurrentME.MatErfTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
		}

	}
}
