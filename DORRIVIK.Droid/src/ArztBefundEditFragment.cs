/*
 * Builds the Android edit screen for one ArztBefund record: it inflates a two-tab layout, applies
 * text and access customization to each control through UICustMgr, and binds the controls to
 * properties of the ArztBefundEditVL instance made by CreateViewLogic. OnCreateRootView fills the
 * fields that OnCustomizeControls and OnCreateBindings read, so it has to have run before them.
 * Edits flow through the bindings into CurrentARZTBEFUND and its BO, and property changes on the
 * logic refresh text, enabled state and visibility. The date and time pickers write back through
 * OnDateSet and OnTimeSet, and when IsReadOnlyMode holds, the Notiz content is shown as a PDF.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using AndroidX.AppCompat.App;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.VL;
using DORRIVIK.Shared;
using Android.Graphics;
using Java.Util;
using Newtonsoft.Json;
using AndroidX.Fragment.App;
using Syncfusion.SfDataGrid;

namespace DORRIVIK.Droid
{
	/// <summary>
	/// Registered both as an Android activity and, through ViewRegistration, under the key
	/// "ARZTDIAG_EDIT" for phone, desktop and tablet forms on all platforms. AdjustPan keeps the
	/// soft keyboard from resizing the layout.
	/// </summary>
	[Activity(Label = "EDKMDroid.App",
		MainLauncher = false,
		Icon = "@drawable/applogo_icon",
		WindowSoftInputMode = SoftInput.StateUnchanged | SoftInput.AdjustPan)]
	[ViewRegistration("ARZTDIAG_EDIT", DeviceFormEnum.Phone | DeviceFormEnum.Desktop | DeviceFormEnum.Tablet, DevicePlatformEnum.All)]
	public class ArztBefundEditFragment : EDKMFragmentBase
	{
		/// <summary>
		/// Static, so one converter instance is shared by every instance of this fragment. It
		/// formats the same DateTimeOffset once as a date and once as a time for the two text
		/// fields.
		/// </summary>
		static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
		/// <summary>
		/// Shared converter between the decimal? MMS value and its text field.
		/// </summary>
		static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
		/// <summary>
		/// Tab buttons and their content panes, kept as fields because RegisterTabs and
		/// OnCustomizeControls both need them.
		/// </summary>
		Button _TabGeneralButton;
		Button _TabOptionsButton;
		View _vTabGeneral;
		View _vTabOptions;
		/// <summary>
		/// Cached because OnCreateBindings uses these two controls twice: once for the value
		/// binding and once for the enabled binding.
		/// </summary>
		EditText _diag_editext;
		Spinner _unterdiag_spinner;


		/// <summary>
		/// The base class works with the returned logic object, and Logic casts it back to its
		/// concrete type. The cast only holds as long as this factory returns an ArztBefundEditVL.
		/// </summary>
		protected override ViewLogicBase CreateViewLogic() => new ArztBefundEditVL();
		protected ArztBefundEditVL Logic => (ArztBefundEditVL)base.Logic;


		/// <summary>
		/// Inflates the layout without a parent, so no layout parameters from the container are
		/// applied. It looks up only the controls that are stored in fields; all other controls are
		/// found later with FindViewById.
		/// </summary>
		protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
		{
			// you might use container is you wanted to block any exisiting controls in the container passed in
			View view = inflater.Inflate(Resource.Layout.ArztBefundEditView, null);

			// Tab controller
			_TabGeneralButton = view.FindViewById<Button>(Resource.Id.TabGeneralButton);
			_TabOptionsButton = view.FindViewById<Button>(Resource.Id.TabOptionsButton);
			_vTabGeneral = view.FindViewById<View>(Resource.Id.vTabGeneral);
			_vTabOptions = view.FindViewById<View>(Resource.Id.vTabOptions);
			// Each tuple pairs a button with the pane it shows, so the button order must match the
			// pane order: General first, then Options.
			RegisterTabs((_TabGeneralButton, _vTabGeneral), (_TabOptionsButton, _vTabOptions));
			_diag_editext = view.FindViewById<EditText>(Resource.Id.diagtext);
			_unterdiag_spinner = view.FindViewById<Spinner>(Resource.Id.unterdiagspinner);
			return view;
		}

		/// <summary>
		/// Runs the base customization first. Then it hands each control to UICustMgr with a text
		/// resource key, a default text, and a dialog name plus element name. Controls that share
		/// an element name, such as the date and time fields under "dtDatum" or the three
		/// Fachperson controls under "cbFachperson", are customized as one unit. Input controls
		/// pass null key and text, because their label carries the caption.
		/// </summary>
		protected override void OnCustomizeControls()
		{
			base.OnCustomizeControls();
			UICustMgr.CustomizeElement(this, _TabGeneralButton, "ArztBefundEditView_Allgemeine", "General");
			UICustMgr.CustomizeElement(this, _TabOptionsButton, "ArztBefundEditView_Optionen", "Options");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.txt_date), "ArztBefundEditView_ArztBefundDatum", "Datum:", "ArztDiagDialog", "lblDatum");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.datum_etxt), null, null, "ArztDiagDialog", "dtDatum");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.timetxt), null, null, "ArztDiagDialog", "dtDatum");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblfachperson), "ArztBefundEditView_Arzt", "Arzt:", "ArztDiagDialog", "lblFachperson");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.fachpersontxt), null, null, "ArztDiagDialog", "cbFachperson");
			UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.fachpersonbrowsebtn), null, null, "ArztDiagDialog", "cbFachperson");
			UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.fachpersonsetclearbtn), null, null, "ArztDiagDialog", "cbFachperson");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.edteintritt_lbl), "ArztBefundEditView_Eintritt", "Eintritt:", "ArztDiagDialog", "chkEintritt");
			UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.edteintritt_sw), null, null, "ArztDiagDialog", "chkEintritt");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.edrelevant_lbl), "ArztBefundEditView_Relevant", "Relevant:", "ArztDiagDialog", "chkRelevant");
			UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.edrelevant_sw), null, null, "ArztDiagDialog", "chkRelevant");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.kontakt_lbl), "ArztBefundEditView_ArztKontakt", "Kontakt:", "ArztDiagDialog", "lblKontakt");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.kontakt_dd), null, null, "ArztDiagDialog", "cbKontakt");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.kontaktkomm_lbl), "ArztBefundEditView_ArztKontaktBemerkung", "Kommentar zum Kontakt:", "ArztDiagDialog", "lblKontaktKomm");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.kontaktkomm_et), null, null, "ArztDiagDialog", "tbKontaktKomm");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.behandlung_lbl), "ArztBefundEditView_Behandlung", "Behandlung:", "ArztDiagDialog", "lblBehandlung");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.behandlung_dd), null, null, "ArztDiagDialog", "cbBehandlung");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.besondkomm_lbl), "ArztBefundEditView_BehandlungBemerkung", "Kommentar zur Behandlung:", "ArztDiagDialog", "lblBesondKomm");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.behandlungkomm_et), null, null, "ArztDiagDialog", "tbBehandlungKomm");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.mms_lbl), "ArztBefundEditView_MMS", "MMS:", "ArztDiagDialog", "lblmms");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.mmstxt), null, null, "ArztDiagDialog", "cNumericEditMMS");
			// Attaches a numeric value browser to the MMS field with the values 0, 300, 1 and 0,
			// reusing the "lblmms" element for its caption. The field is also customized above, so
			// both calls act on the same EditText.
			SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.mmstxt), 0, 300, 1, 0, "ArztBefundEditView_MMS", "Dauer:", "ArztDiagDialog", "lblmms", null, null);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.befundkat_lbl), "ArztBefundEditView_Befund", "Befund:", "ArztDiagDialog", "lblBefund");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.befundkat_dd), null, null, "ArztDiagDialog", "cbBefund");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.befundkomm_lbl), "ArztBefundEditView_BefundBemerkung", "Kommentar zum Befund:", "ArztDiagDialog", "lblBefundKomm");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.befundkomm_et), null, null, "ArztDiagDialog", "tbBefundKomm");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lbl_diag), "ArztBefundEditView_DiagnoseKategorie", "Diagnose:", "ArztDiagDialog", "lblDiagnose");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.diagtext), null, null, "ArztDiagDialog", "cbDiagnose");
			// The select and remove buttons share the "cbDiagnose" element with the text field and
			// additionally pass autoenable: true.
			UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.selectdiagbtn), null, null, "ArztDiagDialog", "cbDiagnose", autoenable: true);
			UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.removediagbtn), null, null, "ArztDiagDialog", "cbDiagnose", autoenable: true);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.diagkommlbl), "ArztBefundEditView_DiagnoseKategorieBemerkung", "Kommentar zur Diagnose:", "ArztDiagDialog", "lblBefundKomm");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.diagbemerktext), null, null, "ArztDiagDialog", "tbBefundKomm");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lbl_unterdiag), "ArztBefundEditView_UnterDiagnoseKategorie", "Unterdiagnose:", "ArztDiagDialog", "lblUnterdiagnose");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.unterdiagspinner), null, null, "ArztDiagDialog", "cbUnterdiagnose");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lbl_unterdiagkomm), "ArztBefundEditView_UnterdiagnoseKategorieBemerkung", "Kommentar zur Unterdiagnose:", "ArztDiagDialog", "lblUnterdiagnoseKomm");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.unterdiagbemerktext), null, null, "ArztDiagDialog", "tbUnterdiagnoseKomm");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.ereignis_lbl), "ArztBefundEditView_EintragPB", "Entry in Pflegebericht:", "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lbl_ereignis), "ArztBefundEditView_Ereignis", "Event:", "EintragPflegeberichtUserControl", "tbPflegebericht");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lbl_ereigniskomm), "ArztBefundEditView_EreignisKomment", "Event comment:", "EintragPflegeberichtUserControl", "tbPflegebericht");
			// Reitertyp label and spinner both map to the "btnSaveReiterType" element; only the
			// label passes autoenable.
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lbl_reitertyp), "ArztBefundEditView_ReiterTyp", "Reitertyp:", "ArztDiagDialog", "btnSaveReiterType", autoenable: true);
			UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.ereignis_sw), null, null, "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.ereignis_dd), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.reitertyp_dd), null, null, "ArztDiagDialog", "btnSaveReiterType");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.ereignistxt), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht");
		}

		/// <summary>
		/// Wires the logic to the views. The first group binds values in both directions to paths
		/// under CurrentARZTBEFUND. The second group ties each input's enabled state to
		/// SaveCommand.Enabled, so the form is editable only while saving is possible. The last
		/// group handles the Pflegebericht entry, whose controls depend on two conditions at once.
		/// Binding paths are plain strings, so renaming a property on the logic or BO breaks the
		/// binding without a compile error.
		/// </summary>
		protected override void OnCreateBindings()
		{
			base.OnCreateBindings();
			SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.LongActionProgress), Logic, nameof(Logic.LongActionInProgress));
			SetupButtonBinding(FindViewById<Button>(Resource.Id.gobackbtn), Logic.GoBackCommand);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.saveformbtn), Logic.SaveCommand);
			{
				var edtext = FindViewById<EditText>(Resource.Id.datum_etxt);
				// Android's DatePickerDialog counts months from zero, hence Month - 1: a record in
				// March (3) opens the picker at month index 2. The initial value comes from
				// ArztBefundDate on CurrentARZTBEFUND, and the picker result goes to OnDateSet.
				edtext.Click += (sender, e) => new Android.App.DatePickerDialog(Activity, OnDateSet, Logic.CurrentARZTBEFUND.ArztBefundDate.Year, Logic.CurrentARZTBEFUND.ArztBefundDate.Month - 1, Logic.CurrentARZTBEFUND.ArztBefundDate.Day).Show();
				// Both the date field and the time field watch the same BO.ArztBefundDatum path. A
				// single change refreshes both fields, one formatted with "date" and the other
				// with "time".
				SetupSetterBinding<DateTimeOffset, EditText>(edtext, Logic, "CurrentARZTBEFUND.BO.ArztBefundDatum", (DateTimeOffset datum, EditText et) => et.Text = _dateTimeCnv.Convert(datum, "date", null));
			}
			{
				var edtext = FindViewById<EditText>(Resource.Id.timetxt);
				// The last argument opens the picker in 24-hour mode. Hour and minute are read
				// from BO.ArztBefundDatum, while the date picker reads ArztBefundDate.
				edtext.Click += (sender, e) => new Android.App.TimePickerDialog(Activity, OnTimeSet, Logic.CurrentARZTBEFUND.BO.ArztBefundDatum.Hour, Logic.CurrentARZTBEFUND.BO.ArztBefundDatum.Minute, true).Show();
				SetupSetterBinding<DateTimeOffset, EditText>(edtext, Logic, "CurrentARZTBEFUND.BO.ArztBefundDatum", (DateTimeOffset datum, EditText et) => et.Text = _dateTimeCnv.Convert(datum, "time", null));
			}
			// The field holds FachPersonID, and FachPersonNameConverter converts between it and
			// the text shown. Browse and clear go through the two commands below rather than
			// through typing.
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.fachpersontxt), Logic, "CurrentARZTBEFUND.BO.FachPersonID", FachPersonNameConverter.DefaultInstance);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.fachpersonbrowsebtn), Logic.BrowseFachPersonCommand);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.fachpersonsetclearbtn), Logic.ClearFachPersonCommand);
			SetupSwitchBinding(FindViewById<Switch>(Resource.Id.edteintritt_sw), Logic, "CurrentARZTBEFUND.BO.Eintritt");
			SetupSwitchBinding(FindViewById<Switch>(Resource.Id.edrelevant_sw), Logic, "CurrentARZTBEFUND.BO.Relevant");
			SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.kontakt_dd), Logic.ArztKontaktList, Logic, "CurrentARZTBEFUND.BO.ArztKontaktID", true);
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.kontaktkomm_et), Logic, "CurrentARZTBEFUND.BO.ArztKontaktBemerkung");
			SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.behandlung_dd), Logic.BehandlungList, Logic, "CurrentARZTBEFUND.BO.BehandlungID", true);
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.behandlungkomm_et), Logic, "CurrentARZTBEFUND.BO.BehandlungBemerkung");
			// The type hint "decimal?" lets the converter treat an empty field as a nullable value
			// rather than a number.
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.mmstxt), Logic, "CurrentARZTBEFUND.BO.MMS", _decimalCnv, "decimal?");
			SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.befundkat_dd), Logic.BefundList, Logic, "CurrentARZTBEFUND.BO.BefundID", true);
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.befundkomm_et), Logic, "CurrentARZTBEFUND.BO.BefundBemerkung");
			// Bound to DiagnoseKategorieName on CurrentARZTBEFUND itself, not on BO. Here the
			// value is changed through the browse and clear commands below.
			SetupEditTextBinding(_diag_editext, Logic, "CurrentARZTBEFUND.DiagnoseKategorieName");
			SetupClickBinding(FindViewById<Button>(Resource.Id.selectdiagbtn), Logic.BrowseDiagKatCommand);
			SetupClickBinding(FindViewById<Button>(Resource.Id.removediagbtn), Logic.ClearDiagKatCommand);
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.diagbemerktext), Logic, "CurrentARZTBEFUND.BO.DiagnoseKategorieBemerkung");
			// The Unterdiagnose spinner uses its own binding helper with UnterDiagnoseKatList as
			// its source, unlike the generic lookup spinners above.
			SetupSpinnerDiagnoseKatBinding(_unterdiag_spinner, Logic.UnterDiagnoseKatList, Logic, "CurrentARZTBEFUND.BO.UnterDiagnoseKategorieID", true);
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.unterdiagbemerktext), Logic, "CurrentARZTBEFUND.BO.UnterDiagnoseKategorieBemerkung");
			// This label and the PDF viewer are shown only when IsReadOnlyMode is true.
			SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblrtf), Logic, "IsReadOnlyMode");
			var pdfviewer = FindViewById<Syncfusion.SfPdfViewer.Android.SfPdfViewer>(Resource.Id.pdfViewerControl1);

            // Viewer setup runs once before the content binding: no toolbar, continuous page
            // scrolling, and zoom limited to 20 to 500 percent.
            pdfviewer.Toolbar.Enabled = false;
			pdfviewer.PageViewMode = Syncfusion.SfPdfViewer.Android.PageViewMode.Continuous;

			pdfviewer.MinimumZoomPercentage = 20F;
		    
			pdfviewer.MaximumZoomPercentage = 500F;
			// Renders the Notiz text as a PDF. On null or empty text, nothing is done, so whatever
			// document was loaded before stays in the viewer. Otherwise the zoom is reset to 100,
			// RtfPdfHelper converts the text to a stream, and the stream is loaded only if it is
			// not null. The using block disposes the stream after LoadDocument returns. Finally
			// the viewer is made visible and zoomed to 80 percent.
			SetupSetterBinding(pdfviewer, this.Logic, "CurrentARZTBEFUND.BO.Notiz", (String rtfcontent, Syncfusion.SfPdfViewer.Android.SfPdfViewer pdfViewer) =>
			{
				if (!string.IsNullOrEmpty(rtfcontent))
				{
					try
					{
                        pdfviewer.ZoomPercentage = 100;
						using (var fs = RtfPdfHelper.RtfToPdfStream(rtfcontent))
						{
							if (fs != null)
								pdfViewer.LoadDocument(fs);
						}
						pdfviewer.Visibility = ViewStates.Visible;
                        pdfviewer.ZoomPercentage = 80;
                    }
					catch (Exception et)
					{
						EDKMApplication.Current.LogMessage("Unable to display PDF " + GetType().Name);
						EDKMApplication.Current.LogException(et);
					}
				}
			});
			SetupViewVisibilityBinding(pdfviewer, Logic, "IsReadOnlyMode");
			// The last argument false is passed to every enabled and visibility binding in this
			// group. Each listed control follows SaveCommand.Enabled.
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.datum_etxt), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.timetxt), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.edteintritt_sw), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.edrelevant_sw), Logic, "SaveCommand.Enabled", false); SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.fachpersontxt), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.fachpersonbrowsebtn), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.fachpersonsetclearbtn), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.kontakt_dd), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.kontaktkomm_et), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.behandlung_dd), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.behandlungkomm_et), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.mmstxt), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.befundkat_dd), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.befundkomm_et), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(_diag_editext, Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.diagbemerktext), Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(_unterdiag_spinner, Logic, "SaveCommand.Enabled", false);
			SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.unterdiagbemerktext), Logic, "SaveCommand.Enabled", false);
			// The switch writes PBOn on the logic, not a BO field.
			SetupSwitchBinding(FindViewById<Switch>(Resource.Id.ereignis_sw), Logic, "PBOn");
			SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.ereignis_dd), Logic.EreignisList, Logic, "CurrentARZTBEFUND.Pflegebericht.BO.EreignisCode", true);
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.ereignistxt), Logic, "CurrentARZTBEFUND.Pflegebericht.BO.EreignisBemerkung");
			SetupSpinnerReiterTypBinding(FindViewById<Spinner>(Resource.Id.reitertyp_dd), Logic.ReiterTypList, Logic, "CurrentARZTBEFUND.BO.ReiterTypID", true);
			SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.ereignis_sw), Logic, "SaveCommand.Enabled", false);
			// The Ereignis spinner and text need both PflegeberichtFS.Enabled and
			// SaveCommand.Enabled. Each control gets one setter per property, and each setter
			// reads the other property directly, so a change to either one re-evaluates the
			// result. Example: PflegeberichtFS.Enabled is true and saving is off, so the control
			// is disabled; when SaveCommand.Enabled turns true, the second setter yields true &&
			// true and enables it.
			SetupSetterBinding(FindViewById<Spinner>(Resource.Id.ereignis_dd), Logic, "PflegeberichtFS.Enabled", (bool pfs, Spinner et) => et.Enabled = pfs && Logic.SaveCommand.Enabled);
			SetupSetterBinding(FindViewById<Spinner>(Resource.Id.ereignis_dd), Logic, "SaveCommand.Enabled", (bool se, Spinner et) => et.Enabled = se && Logic.PflegeberichtFS.Enabled);
			// The spinner and its label are shown or hidden together by PBEreignisFS.Visible. The
			// Ereignis text field is not bound to it.
			SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.ereignis_dd), Logic, "PBEreignisFS.Visible", false);
			SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lbl_ereignis), Logic, "PBEreignisFS.Visible", false);
			SetupSetterBinding(FindViewById<EditText>(Resource.Id.ereignistxt), Logic, "PflegeberichtFS.Enabled", (bool pfs, EditText et) => et.Enabled = pfs && Logic.SaveCommand.Enabled);
			SetupSetterBinding(FindViewById<EditText>(Resource.Id.ereignistxt), Logic, "SaveCommand.Enabled", (bool se, EditText et) => et.Enabled = se && Logic.PflegeberichtFS.Enabled);
			SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.reitertyp_dd), Logic, "SaveCommand.Enabled", false);
		}
		/// <summary>
		/// Writes the picked date to ArztBefundDate on CurrentARZTBEFUND. The text fields only
		/// refresh once BO.ArztBefundDatum reports a change.
		/// </summary>
		void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
		{
			Logic.CurrentARZTBEFUND.ArztBefundDate = e.Date;
		}

		/// <summary>
		/// Builds the time of day from the picker's hour and minute, with seconds set to 0. For
		/// example, 14 and 5 give 14:05:00, which is written to ArztBefundTime.
		/// </summary>
		void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
		{
			Logic.CurrentARZTBEFUND.ArztBefundTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
		}

	}

}
