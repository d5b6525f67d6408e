/*
 * A phone-form Android screen for editing one ArztBefund record, with a General tab and an Options
 * tab that the user switches between. Its state lives in an ArztBefundEditVL view-logic object,
 * and nearly every widget is bound to a property path under CurrentARZTBEFUND through the base
 * class's Setup* helpers. OnCreateRootView inflates the layout and caches the tab views plus two
 * widgets. OnCustomizeControls applies captions and per-control settings. OnCreateBindings reads
 * the cached fields, so it depends on the root view having been created first. It wires values,
 * commands, visibility and enabled state, and renders the record's RTF note as a PDF. The date and
 * time pickers write their results back through the OnDateSet and OnTimeSet callbacks.
 */
using System;
using System.IO;
using Android.App;
using Zendanix.Belmerel.Shared;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using Syncfusion.SfPdfViewer.Android;


namespace DORRIVIK.Droid
{

    /// <summary>
    /// Besides the activity metadata, ViewRegistration ties this class to the ARZTDIAG_EDIT key for
    /// the phone form factor on Android.
    /// </summary>
    [Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.StateUnchanged | SoftInput.AdjustPan)]
    [ViewRegistration("ARZTDIAG_EDIT", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
    public class ArztBefundEditFragment_Phone : EDKMFragmentBase
    {
        /// <summary>
        /// Shared by every instance of this fragment, because these fields are static. Both binding
        /// lambdas for tbDate and tbTime use it to format the one date-time value as either a date
        /// or a time.
        /// </summary>
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        /// <summary>
        /// Converts between the nullable decimal MMS value and the text shown in tbMMS. It is
        /// static, so all instances of the fragment share it.
        /// </summary>
        private static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();

        /// <summary>
        /// The two tab buttons and their content views are kept as fields so they can be paired in
        /// RegisterTabs.
        /// </summary>
        private Button _TabGeneralButton;
        private Button _TabOptionsButton;

        private View _vTabGeneral;
        private View _vTabOptions;

        /// <summary>
        /// Cached here rather than looked up again because the diagnosis text field and the
        /// sub-diagnosis spinner are each used twice in OnCreateBindings: once for the value
        /// binding and once for the enabled binding.
        /// </summary>
        private EditText _diag_editext;
        private Spinner _unterdiag_spinner;

        /// <summary>
        /// The base class keeps the object returned here as its logic. The Logic property below
        /// casts it back, so the two must stay in sync.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new ArztBefundEditVL();
        }

        /// <summary>
        /// Typed view of base.Logic. The cast succeeds only because CreateViewLogic returns an
        /// ArztBefundEditVL. Returning any other type there would make every access throw
        /// InvalidCastException.
        /// </summary>
        protected ArztBefundEditVL Logic
        {
            get { return (ArztBefundEditVL)base.Logic; }
        }


        protected override View OnCreateRootView(LayoutInflater inflater, Android.Views.ViewGroup container)
        {
            // Inflated with no parent, so the view is returned unattached and the caller receives
            // it as the fragment's root.
            var v_scr = inflater.Inflate(Resource.Layout.fragment_arztbefundedit_phone, null);

            _TabGeneralButton = v_scr.FindViewById<Button>(Resource.Id.tab_general_button);
            _TabOptionsButton = v_scr.FindViewById<Button>(Resource.Id.tab_options_button);
            _vTabGeneral = v_scr.FindViewById<View>(Resource.Id.tab_general_content);
            _vTabOptions = v_scr.FindViewById<View>(Resource.Id.tab_options_content);

            // Each button is paired with the content view it shows, in the order General first and
            // Options second.
            RegisterTabs((_TabGeneralButton, _vTabGeneral), (_TabOptionsButton, _vTabOptions));

            // These lookups must run before OnCreateBindings, which uses the two fields directly
            // instead of calling FindViewById.
            _diag_editext = (EditText)v_scr.FindViewById(Resource.Id.tbDiagnose);
            _unterdiag_spinner = (Spinner)v_scr.FindViewById(Resource.Id.cbUnterdiagnose);

            return v_scr;
        }

        protected override void OnCustomizeControls()
        {
            // The base customization runs first, so the calls below apply on top of whatever it
            // sets.
            base.OnCustomizeControls();
            // Labels get a text key and a fallback caption. Input controls pass null for both and
            // carry only the trailing name pair, which they often share with their label. For
            // example, tbDate and tbTime both use "dtDatum".
            UICustMgr.CustomizeElement(this, _TabGeneralButton, "ArztBefundEditView_Allgemeine", "General");
            UICustMgr.CustomizeElement(this, _TabOptionsButton, "ArztBefundEditView_Optionen", "Options");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblDatum), "ArztBefundEditView_ArztBefundDatum", "Datum:", "ArztDiagDialog", "lblDatum");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbDate), null, null, "ArztDiagDialog", "dtDatum");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbTime), null, null, "ArztDiagDialog", "dtDatum");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblFachperson), "ArztBefundEditView_Arzt", "Arzt:", "ArztDiagDialog", "lblFachperson");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbFachperson), null, null, "ArztDiagDialog", "cbFachperson");
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.btnBrowseFachperson), null, null, "ArztDiagDialog", "cbFachperson");
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.btnClearFachperson), null, null, "ArztDiagDialog", "cbFachperson");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEintritt), "ArztBefundEditView_Eintritt", "Eintritt:", "ArztDiagDialog", "chkEintritt");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.chkEintritt), null, null, "ArztDiagDialog", "chkEintritt");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblRelevant), "ArztBefundEditView_Relevant", "Relevant:", "ArztDiagDialog", "chkRelevant");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.chkRelevant), null, null, "ArztDiagDialog", "chkRelevant");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblKontakt), "ArztBefundEditView_ArztKontakt", "Kontakt:", "ArztDiagDialog", "lblKontakt");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbKontakt), null, null, "ArztDiagDialog", "cbKontakt");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblKontaktKomm), "ArztBefundEditView_ArztKontaktBemerkung", "Kommentar zum Kontakt:", "ArztDiagDialog", "lblKontaktKomm");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbKontaktKomm), null, null, "ArztDiagDialog", "tbKontaktKomm");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBehandlung), "ArztBefundEditView_Behandlung", "Behandlung:", "ArztDiagDialog", "lblBehandlung");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbBehandlung), null, null, "ArztDiagDialog", "cbBehandlung");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBesondKomm), "ArztBefundEditView_BehandlungBemerkung", "Kommentar zur Behandlung:", "ArztDiagDialog", "lblBesondKomm");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbBehandlungKomm), null, null, "ArztDiagDialog", "tbBehandlungKomm");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblmms), "ArztBefundEditView_MMS", "MMS:", "ArztDiagDialog", "lblmms");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbMMS), null, null, "ArztDiagDialog", "cNumericEditMMS");
            // Attaches a numeric value browser to the MMS field. Its caption key matches the MMS
            // label, but the fallback text passed here is "Dauer:" rather than "MMS:".
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.tbMMS), 0, 300, 1, 0,
                "ArztBefundEditView_MMS", "Dauer:",
                "ArztDiagDialog", "lblmms");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBefund), "ArztBefundEditView_Befund", "Befund:", "ArztDiagDialog", "lblBefund");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbBefund), null, null, "ArztDiagDialog", "cbBefund");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBefundKomm), "ArztBefundEditView_BefundBemerkung", "Kommentar zum Befund:", "ArztDiagDialog", "lblBefundKomm");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbBefundKomm), null, null, "ArztDiagDialog", "tbBefundKomm");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblDiagnose), "ArztBefundEditView_DiagnoseKategorie", "Diagnose:", "ArztDiagDialog", "lblDiagnose");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbDiagnose), null, null, "ArztDiagDialog", "cbDiagnose");
            // The diagnosis browse and clear buttons, and the Reitertyp label below, are the only
            // calls that pass the extra true argument.
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.btnBrowseDiag), null, null, "ArztDiagDialog", "cbDiagnose", true);
            UICustMgr.CustomizeElement(this, FindViewById<Button>(Resource.Id.btnClearDiag), null, null, "ArztDiagDialog", "cbDiagnose", true);
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblDiagnoseKomm), "ArztBefundEditView_DiagnoseKategorieBemerkung", "Kommentar zur Diagnose:", "ArztDiagDialog", "lblBefundKomm");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbBefundKomm2), null, null, "ArztDiagDialog", "tbBefundKomm");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblUnterdiagnose), "ArztBefundEditView_UnterDiagnoseKategorie", "Unterdiagnose:", "ArztDiagDialog", "lblUnterdiagnose");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbUnterdiagnose), null, null, "ArztDiagDialog", "cbUnterdiagnose");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblUnterdiagnoseKomm), "ArztBefundEditView_UnterdiagnoseKategorieBemerkung", "Kommentar zur Unterdiagnose:", "ArztDiagDialog", "lblUnterdiagnoseKomm");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbUnterdiagnoseKomm), null, null, "ArztDiagDialog", "tbUnterdiagnoseKomm");

            // From here on, the Pflegebericht-entry controls use the
            // "EintragPflegeberichtUserControl" name pair, except the Reitertyp controls, which
            // stay on "ArztDiagDialog".
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEintragPflegebericht), "ArztBefundEditView_EintragPB", "Entry in Pflegebericht:", "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEreignis), "ArztBefundEditView_Ereignis", "Event:", "EintragPflegeberichtUserControl", "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBerichtBemerkungPbFe), "ArztBefundEditView_EreignisKomment", "Event comment:", "EintragPflegeberichtUserControl", "tbPflegebericht");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblReiterTyp), "ArztBefundEditView_ReiterTyp", "Reitertyp:", "ArztDiagDialog", "btnSaveReiterType", true);

            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.chkEintragPb), null, null, "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbEreignis), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbSaveReiterType), null, null, "ArztDiagDialog", "btnSaveReiterType");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbBerichtBemerkungPbFe), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht");
        }




        protected override void OnCreateBindings()
        {
            // The base bindings are set up before this screen's own bindings are added.
            base.OnCreateBindings();

            // The progress bar is shown or hidden by the logic's LongActionInProgress flag.
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.progressBarLongAction), Logic, nameof(Logic.LongActionInProgress));
            SetupButtonBinding(FindViewById<Button>(Resource.Id.buttonBack), Logic.GoBackCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.buttonSave), Logic.SaveCommand);

            EditText dt = FindViewById<EditText>(Resource.Id.tbDate);
            // Android's DatePickerDialog counts months from 0 while .NET counts from 1, hence
            // Month - 1. A date in March (Month 3) opens the picker at index 2. The initial value
            // comes from ArztBefundDate.
            dt.Click += (sender, e) =>
            {
                new DatePickerDialog(Activity, OnDateSet, this.Logic.CurrentARZTBEFUND.ArztBefundDate.Year, this.Logic.CurrentARZTBEFUND.ArztBefundDate.Month - 1, this.Logic.CurrentARZTBEFUND.ArztBefundDate.Day).Show();
            };
            // The date and time fields are both bound to the same BO.ArztBefundDatum property.
            // Only the converter parameter ("date" or "time") decides which part each field shows,
            // so changing either half refreshes both fields.
            SetupSetterBinding(dt, Logic, "CurrentARZTBEFUND.BO.ArztBefundDatum", (DateTimeOffset datum, EditText et) => { et.Text = _dateTimeCnv.Convert(datum, "date"); });
            dt = FindViewById<EditText>(Resource.Id.tbTime);
            dt.Click += (sender, e) =>
            {
                // The time picker is seeded from BO.ArztBefundDatum, not from ArztBefundDate as
                // the date picker is. The true argument selects 24-hour display.
                new TimePickerDialog(Activity, OnTimeSet, this.Logic.CurrentARZTBEFUND.BO.ArztBefundDatum.Hour, this.Logic.CurrentARZTBEFUND.BO.ArztBefundDatum.Minute, true).Show();
            };
            SetupSetterBinding(dt, Logic, "CurrentARZTBEFUND.BO.ArztBefundDatum", (DateTimeOffset datum, EditText et) => { et.Text = _dateTimeCnv.Convert(datum, "time"); });


            // The field shows a person's name, but the bound value is FachPersonID;
            // FachPersonNameConverter maps between them. The browse and clear buttons below change
            // the ID through commands rather than by typing.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbFachperson), Logic, "CurrentARZTBEFUND.BO.FachPersonID", FachPersonNameConverter.DefaultInstance);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnBrowseFachperson), Logic.BrowseFachPersonCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnClearFachperson), Logic.ClearFachPersonCommand);

            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.chkEintritt), Logic, "CurrentARZTBEFUND.BO.Eintritt");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.chkRelevant), Logic, "CurrentARZTBEFUND.BO.Relevant");

            // Each lookup spinner binds the selected item of its list (here ArztKontaktList) to an
            // ID property on the record's BO.
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbKontakt), Logic.ArztKontaktList, Logic, "CurrentARZTBEFUND.BO.ArztKontaktID", true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbKontaktKomm), Logic, "CurrentARZTBEFUND.BO.ArztKontaktBemerkung");

            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbBehandlung), Logic.BehandlungList, Logic, "CurrentARZTBEFUND.BO.BehandlungID", true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbBehandlungKomm), Logic, "CurrentARZTBEFUND.BO.BehandlungBemerkung");

            // The "decimal?" argument tells the helper that the bound MMS property is a nullable
            // decimal. _decimalCnv handles the text conversion.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbMMS), Logic, "CurrentARZTBEFUND.BO.MMS", _decimalCnv, "decimal?");

            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbBefund), Logic.BefundList, Logic, "CurrentARZTBEFUND.BO.BefundID", true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbBefundKomm), Logic, "CurrentARZTBEFUND.BO.BefundBemerkung");

            // Unlike the other text fields, this one binds to DiagnoseKategorieName on the record
            // itself, not on BO. The browse and clear buttons use SetupClickBinding where other
            // buttons use SetupButtonBinding.
            SetupEditTextBinding(_diag_editext, Logic, "CurrentARZTBEFUND.DiagnoseKategorieName");
            SetupClickBinding(FindViewById<Button>(Resource.Id.btnBrowseDiag), Logic.BrowseDiagKatCommand);
            SetupClickBinding(FindViewById<Button>(Resource.Id.btnClearDiag), Logic.ClearDiagKatCommand);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbBefundKomm2), Logic, "CurrentARZTBEFUND.BO.DiagnoseKategorieBemerkung");

            // The sub-diagnosis spinner uses its own helper, SetupSpinnerDiagnoseKatBinding, fed
            // by UnterDiagnoseKatList, instead of the generic lookup binding.
            SetupSpinnerDiagnoseKatBinding(_unterdiag_spinner, Logic.UnterDiagnoseKatList, Logic, "CurrentARZTBEFUND.BO.UnterDiagnoseKategorieID", true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbUnterdiagnoseKomm), Logic, "CurrentARZTBEFUND.BO.UnterDiagnoseKategorieBemerkung");

            // The default note is shown or hidden according to IsReadOnlyMode.
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.tv_default_note), Logic, nameof(Logic.IsReadOnlyMode));

            var pdfviewer = FindViewById<SfPdfViewer>(Resource.Id.pdfviewer);
            // The toolbar is turned off, pages scroll continuously, and zoom is limited to the
            // range 20 to 500 percent.
            pdfviewer.Toolbar.Enabled = false;
            pdfviewer.PageViewMode = PageViewMode.Continuous;
            pdfviewer.MinimumZoomPercentage = 20;
            pdfviewer.MaximumZoomPercentage = 500;
            SetupSetterBinding(pdfviewer, Logic,
                "CurrentARZTBEFUND.BO.Notiz",
                (string rtfcontent, SfPdfViewer pdfViewer) =>
                {
                    // An empty or null Notiz does nothing, so any document loaded earlier stays in
                    // the viewer.
                    if (!string.IsNullOrEmpty(rtfcontent))
                    {
                        try
                        {
                            // Zoom is reset to 100 before loading and set to 80 afterwards. The
                            // viewer is made visible only when the conversion and load do not
                            // throw.
                            pdfviewer.ZoomPercentage = 100;
                            // The RTF is converted to a PDF stream that the using block disposes
                            // once LoadDocument returns. A null stream is skipped, but the viewer
                            // is still made visible and zoomed.
                            using (Stream pdfstream = RtfPdfHelper.RtfToPdfStream(rtfcontent))
                            {
                                if (pdfstream != null)
                                {
                                    pdfViewer.LoadDocument(pdfstream);
                                }
                            }
                            pdfviewer.Visibility = ViewStates.Visible;
                            pdfviewer.ZoomPercentage = 80;
                        }
                        catch (Exception e)
                        {
                            // Conversion or load failures are logged and swallowed, so a bad note
                            // leaves the viewer unchanged instead of breaking the binding.
                            EDKMApplication.Current.LogMessage($"Unable to display PDF {GetType().Name}");
                            EDKMApplication.Current.LogException(e);
                        }
                    }
                }
            );
            // Visibility is also bound to IsReadOnlyMode, so this binding and the Visible
            // assignment in the note setter above both control the viewer's visibility.
            SetupViewVisibilityBinding(pdfviewer, Logic, nameof(Logic.IsReadOnlyMode));

            // Every editable control's Enabled state follows SaveCommand.Enabled. When saving is
            // not allowed, the whole form becomes read-only, with no per-field rules.
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbDate), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbTime), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbFachperson), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.btnBrowseFachperson), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.btnClearFachperson), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.chkEintritt), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.chkRelevant), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbKontakt), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbKontaktKomm), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbBehandlung), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbBehandlungKomm), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbMMS), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbBefund), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbBefundKomm), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(_diag_editext, Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbBefundKomm2), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(_unterdiag_spinner, Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbUnterdiagnoseKomm), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            // The switch binds to PBOn. The Ereignis paths below are built with nameof so that
            // renaming a logic property breaks the build instead of silently breaking the binding.
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.chkEintragPb), Logic, nameof(Logic.PBOn));
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbEreignis), Logic.EreignisList, Logic, $"{nameof(Logic.CurrentARZTBEFUND)}.{nameof(Logic.CurrentARZTBEFUND.Pflegebericht)}.{nameof(Logic.CurrentARZTBEFUND.Pflegebericht.BO)}.{nameof(Logic.CurrentARZTBEFUND.Pflegebericht.BO.EreignisCode)}", true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbBerichtBemerkungPbFe), Logic, $"{nameof(Logic.CurrentARZTBEFUND)}.{nameof(Logic.CurrentARZTBEFUND.Pflegebericht)}.{nameof(Logic.CurrentARZTBEFUND.Pflegebericht.BO)}.{nameof(Logic.CurrentARZTBEFUND.Pflegebericht.BO.EreignisBemerkung)}");
            // The Reitertyp spinner writes BO.ReiterTypID and uses its own helper, fed by
            // ReiterTypList.
            SetupSpinnerReiterTypBinding(FindViewById<Spinner>(Resource.Id.cbSaveReiterType), Logic.ReiterTypList, Logic, $"{nameof(Logic.CurrentARZTBEFUND)}.{nameof(Logic.CurrentARZTBEFUND.BO)}.{nameof(Logic.CurrentARZTBEFUND.BO.ReiterTypID)}", true);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.chkEintragPb), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
            // cbEreignis has two setter bindings, one per source flag. Each recomputes the AND of
            // both flags, so whichever one changes, the result reflects both. For example, if
            // PflegeberichtFS.Enabled is true and SaveCommand.Enabled is false, the spinner is
            // disabled.
            SetupSetterBinding(FindViewById<Spinner>(Resource.Id.cbEreignis), Logic, $"{nameof(Logic.PflegeberichtFS)}.{nameof(Logic.PflegeberichtFS.Enabled)}", (bool pfs, Spinner et) => et.Enabled = pfs && Logic.SaveCommand.Enabled);
            SetupSetterBinding(FindViewById<Spinner>(Resource.Id.cbEreignis), Logic, $"{ nameof(Logic.SaveCommand) }.{nameof(Logic.SaveCommand.Enabled)}", (bool se, Spinner et) => et.Enabled = se && Logic.PflegeberichtFS.Enabled);
            // The Ereignis spinner and its label are shown or hidden together by
            // PBEreignisFS.Visible.
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.cbEreignis), Logic, nameof(Logic.PBEreignisFS) + ".Visible", false);
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblEreignis), Logic, nameof(Logic.PBEreignisFS) + ".Visible", false);
            // Same two-binding pattern as cbEreignis: the comment field is enabled only while both
            // PflegeberichtFS and SaveCommand are enabled.
            SetupSetterBinding(FindViewById<EditText>(Resource.Id.tbBerichtBemerkungPbFe), Logic, $"{nameof(Logic.PflegeberichtFS)}.{nameof(Logic.PflegeberichtFS.Enabled)}", (bool pfs, EditText et) => et.Enabled = pfs && Logic.SaveCommand.Enabled);
            SetupSetterBinding(FindViewById<EditText>(Resource.Id.tbBerichtBemerkungPbFe), Logic, $"{ nameof(Logic.SaveCommand) }.{nameof(Logic.SaveCommand.Enabled)}", (bool se, EditText et) => et.Enabled = se && Logic.PflegeberichtFS.Enabled);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbSaveReiterType), Logic, $"{nameof(Logic.SaveCommand)}.{nameof(Logic.SaveCommand.Enabled)}", false);
        }

        /// <summary>
        /// Callback for the DatePickerDialog opened from tbDate. It replaces ArztBefundDate with
        /// the picked date, and the record is left to combine it with the time.
        /// </summary>
        void OnDateSet(Object sender, DatePickerDialog.DateSetEventArgs e)
        {
            this.Logic.CurrentARZTBEFUND.ArztBefundDate = e.Date;
        }

        /// <summary>
        /// Callback for the TimePickerDialog opened from tbTime. It stores the hour and minute as
        /// ArztBefundTime with seconds fixed at 0. For example, picking 14:05 stores TimeSpan(14,
        /// 5, 0).
        /// </summary>
        void OnTimeSet(Object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            this.Logic.CurrentARZTBEFUND.ArztBefundTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }
    }

}
