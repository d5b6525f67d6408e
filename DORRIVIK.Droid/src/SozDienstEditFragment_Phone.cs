/*
 * Phone-layout Android screen for viewing and editing the single record held in CurrentSOZD of a
 * SozDienstEditVL. OnCreateRootView inflates the layout and pairs the two tab buttons with their
 * panels. OnCustomizeControls attaches captions and customization mappings to labels and editors.
 * OnCreateBindings connects each control to a property path on the logic object. The date and time
 * pickers write their results back through OnDateSet and OnTimeSet. Most editors are enabled only
 * while SaveCommand.Enabled is true, and the care-report fields also require
 * PflegeberichtFS.Enabled.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using ZXing;
using Android.App;
using Android.Provider;

using Zendanix.Belmerel.Shared;

using DORRIVIK.Shared.VL;
using Syncfusion.SfPdfViewer.Android;
using DORRIVIK.Shared;


namespace DORRIVIK.Droid
{
    /// <summary>
    /// Registered for the view key SOZDIENST_EDIT on phone-sized Android devices. AdjustPan pans
    /// the window to keep the focused field visible when the soft keyboard opens, rather than
    /// resizing the layout.
    /// </summary>
    [Activity(Label = "EDKMDroid.App"
        , MainLauncher = false
        , Icon = "@drawable/applogo_icon"
        , WindowSoftInputMode = (SoftInput.AdjustPan | SoftInput.StateUnchanged))]
    [ViewRegistration("SOZDIENST_EDIT", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
    public class SozDienstEditFragment_Phone : EDKMFragmentBase
    {
        #region logic/constructor

        /// <summary>
        /// The Logic property casts base.Logic back to SozDienstEditVL, so that cast holds only
        /// while the base keeps the object returned here.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new SozDienstEditVL();
        }

        protected SozDienstEditVL Logic
        {
            get { return (SozDienstEditVL)base.Logic; }
        }

        #endregion

        #region Controls

        /// <summary>
        /// Tab buttons and panels are kept as fields because OnCustomizeControls still needs the
        /// buttons after the root view is built.
        /// </summary>
        private Button _TabGeneralButton;

        private Button _TabOptionsButton;

        private View _vTabGeneral;

        private View _vTabOptions;
        #endregion

        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            // No parent is passed, so the inflater does not apply the layout_ attributes of the
            // layout root.
            View view = inflater.Inflate(Resource.Layout.sozdienstedit_phone, null);

            _TabGeneralButton = view.FindViewById<Button>(Resource.Id.btnTabGeneral);
            _TabOptionsButton = view.FindViewById<Button>(Resource.Id.btnTabOptions);

            _vTabGeneral = view.FindViewById<View>(Resource.Id.vTabGeneral);
            _vTabOptions = view.FindViewById<View>(Resource.Id.vTabOptions);

            // Each tuple pairs a tab button with the panel it shows.
            RegisterTabs(
                (_TabGeneralButton, _vTabGeneral),
                (_TabOptionsButton, _vTabOptions)
                );

            return view;
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            // Label calls pass a customization key and a default caption. Editor calls pass null
            // for both and supply only the dialog object and mapping name, usually the same ones
            // as their label.
            UICustMgr.CustomizeElement(this, _TabGeneralButton,
            "SozDienstEditView_Allgemeine",
            "General",
            null, null, null, false, false);

            UICustMgr.CustomizeElement(this, _TabOptionsButton,
            "SozDienstEditView_Optionen",
            "Options",
            null, null, null, false, false);

            //Controls added for Localization.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblSozDienstDate),
            "SozDienstEditView_SozDienstDatum",
            "Datum:",
            "SozialdienstDialog",
            "lblDatum",
            null, false, false);

            // tbDate and tbTime share the mapping dtDatum because both edit parts of the same
            // DateTimeOffset.
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbDate),
            null, null,
            "SozialdienstDialog",
            "dtDatum",
            null, false, false);

            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbTime),
            null, null,
            "SozialdienstDialog",
            "dtDatum",
            null, false, false);

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblDauer),
            "SozDienstEditView_Dauer",
            "Dauer:",
            "SozialdienstDialog",
            "lblDauerWert",
            null, false, false);

            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.numDauer),
            null, null,
            "SozialdienstDialog",
            "numDauerWert",
            null, false, false);

            // Limits Dauer to whole numbers from 0 to 300 in steps of 1. The browser reuses the
            // label's key, caption and mapping for its own title.
            this.SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.numDauer),
            minVal: 0,
            maxVal: 300,
            valueINC: 1,
            numDecPlaces: 0, 
            viewId: "SozDienstEditView_Dauer",
            viewDefaultTitle: "Dauer:",
            viewDialogObject: "SozialdienstDialog",
            mappingNameButton: "lblDauerWert",
            mappingNameField: null,
            mappingNameReadOnly: null);

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEreignis),
            "SozDienstEditView_SozDienst",
            "Betreuung:",
            "SozialdienstDialog",
            "lblEreignis",
            null, false, false);

            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbEreignis),
            null, null,
            "SozialdienstDialog",
            "cbEreignis",
            null, false, false);

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBemerkung),
                "SozDienstEditView_Bemerkung",
                "Bemerkung:",
                "SozialdienstDialog",
                "lblBemerkung",
                null, false, false);

            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbBemerkung),
            null, null,
            "SozialdienstDialog",
            "_tbBemerkung",
            null, false, false);


            UICustMgr.CustomizeElement(this,
                FindViewById<TextView>(Resource.Id.lblEreignisKomm),
                "SozDienstEditView_SozDienstBemerkung",
                "Teilnehmende:",
                "SozialdienstDialog",
                "lblEreignisKomm",
                null, false, false);

            // The PDF viewer shares the lblEreignisKomm mapping with its label, and the two are
            // shown or hidden together in OnCreateBindings.
            UICustMgr.CustomizeElement(this,
                FindViewById<SfPdfViewer>(Resource.Id.pvRTF),
                null, null,
                "SozialdienstDialog",
                "lblEreignisKomm",
                null, false, false);

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEintragPflegebericht),
                "SozDienstEditView_EintragPB",
                "Entry in Pflegebericht:",
                "EintragPflegeberichtUserControl",
                "lblEintragPflegebericht",
                null, false, false);

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblPflegeEreignis),
                "SozDienstEditView_Ereignis",
                "Event:",
                "EintragPflegeberichtUserControl",
                "tbPflegebericht",
                null, false, false);

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblPflegeEreignisKomm),
                "SozDienstEditView_EreignisKomment",
                "Event comment:",
                "EintragPflegeberichtUserControl",
                "tbPflegebericht",
                null, false, false);

            // Only this call passes true for the first of the two trailing flags.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblReiterTyp),
                "SozDienstEditView_ReiterTyp",
                "Reitertyp:",
                "SozialdienstDialog",
                "btnSaveReiterType",
                null, true, false);

            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.swEintragPflegebericht),
            null, null,
            "EintragPflegeberichtUserControl",
            "lblEintragPflegebericht",
            null, false, false);

            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbPflegeEreignis),
            null, null,
            "EintragPflegeberichtUserControl",
            "tbPflegebericht",
            null, false, false);

            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbReiterTyp),
            null, null,
            "SozialdienstDialog",
            "btnSaveReiterType",
            null, false, false);

            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbPflegeEreignisKomm),
            null, null,
            "EintragPflegeberichtUserControl",
            "tbPflegebericht",
            null, false, false
                );
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            // The progress bar is visible only while LongActionInProgress is true.
            this.SetupViewVisibilityBinding(
                FindViewById<ProgressBar>(Resource.Id.pbLongActionInprogress),
                Logic,
                "LongActionInProgress"
            );

            this.SetupButtonBinding(
                FindViewById<Button>(Resource.Id.btnBack),
                Logic.GoBackCommand);

            this.SetupButtonBinding(
                FindViewById<Button>(Resource.Id.btnSave),
                    Logic.SaveCommand);

            EditText tbDate = FindViewById<EditText>(Resource.Id.tbDate);
            // The dialog is built on each click, so it opens on the current value. Android's
            // DatePickerDialog counts months from 0 while DateTime counts from 1, so March (3) is
            // passed as 2.
            tbDate.Click += delegate
            {
                DatePickerDialog dlg = new DatePickerDialog(
                                                Activity as Android.App.Activity,
                                                OnDateSet,
                                                Logic.CurrentSOZD.SozDienstDate.Year,
                                                Logic.CurrentSOZD.SozDienstDate.Month - 1,
                                                Logic.CurrentSOZD.SozDienstDate.Day
                                            );
                dlg.Show();
            };
            // tbDate and tbTime bind to the same SozDienstDatum path and differ only in the
            // converter parameter ("date" or "time"). A change to either part therefore reformats
            // both texts.
            this.SetupSetterBinding<DateTimeOffset, EditText>(tbDate,
                    Logic, "CurrentSOZD.BO.SozDienstDatum",
                    (datum, et) => et.Text = _dateTimeCnv.Convert(datum, "date", null));

            EditText tbTime = FindViewById<EditText>(Resource.Id.tbTime);
            tbTime.Click += delegate
            {
                // The final true selects the 24-hour view. The dialog is seeded from
                // BO.SozDienstDatum, while the date dialog reads CurrentSOZD.SozDienstDate.
                TimePickerDialog dlg = new TimePickerDialog(
                                                Activity,
                                                OnTimeSet,
                                                Logic.CurrentSOZD.BO.SozDienstDatum.Hour,
                                                Logic.CurrentSOZD.BO.SozDienstDatum.Minute,
                                                true
                                            );
                dlg.Show();
            };
            this.SetupSetterBinding<DateTimeOffset, EditText>(tbTime,
                    Logic, "CurrentSOZD.BO.SozDienstDatum",
                    (datum, et) => et.Text = _dateTimeCnv.Convert(datum, "time", null));


            // Dauer passes through _intCnv with the parameter "int?". Its input range comes from
            // the numeric browser set up in OnCustomizeControls.
            this.SetupEditTextBinding<object>(FindViewById<EditText>(Resource.Id.numDauer), 
                Logic, "CurrentSOZD.BO.Dauer", _intCnv, "int?");

            // Fills the spinner from SozDienstList and binds the selection to SozDienstID.
            this.SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbEreignis),
                    Logic.SozDienstList, Logic, 
                    "CurrentSOZD.BO.SozDienstID", true);


            this.SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbBemerkung),
                    Logic, "CurrentSOZD.BO.Bemerkung");

            // The comment label and the PDF viewer below share the IsReadOnlyMode visibility
            // binding.
            this.SetupViewVisibilityBinding(
                    FindViewById<TextView>(Resource.Id.lblEreignisKomm),
                    Logic, "IsReadOnlyMode");

            SfPdfViewer pdfViewer = FindViewById<SfPdfViewer>(Resource.Id.pvRTF);
            // The toolbar is turned off and pages are shown one at a time, so the viewer only
            // displays the document.
            pdfViewer.Toolbar.Enabled = false;
            pdfViewer.PageViewMode = Syncfusion.SfPdfViewer.Android.PageViewMode.PageByPage;

            this.SetupSetterBinding<string, SfPdfViewer>(pdfViewer,
                Logic, "CurrentSOZD.BO.SozDienstBemerkung",
                (rtfcontent, pdfViewer) =>
                {
                    // Null or empty RTF loads nothing and leaves any earlier document in the
                    // viewer. A null stream from the converter is skipped as well. The using block
                    // disposes the stream when it ends.
                    if (!string.IsNullOrEmpty(rtfcontent))
                    {
                        using (System.IO.Stream memstr = RtfPdfHelper.RtfToPdfStream(rtfcontent))
                        {
                            if (memstr != null)
                                pdfViewer.LoadDocument(memstr);
                        }
                    }
                });

            this.SetupViewVisibilityBinding(pdfViewer,
                Logic, "IsReadOnlyMode");


            // Each editor below is enabled only while the save command is enabled.
            this.SetupViewEnabledBinding(
                FindViewById<EditText>(Resource.Id.tbDate),
                Logic, "SaveCommand.Enabled");

            this.SetupViewEnabledBinding(
                FindViewById<EditText>(Resource.Id.tbTime),
                Logic, "SaveCommand.Enabled");

            this.SetupViewEnabledBinding(
                FindViewById<EditText>(Resource.Id.numDauer),
                Logic, "SaveCommand.Enabled");

            this.SetupViewEnabledBinding(
                FindViewById<Spinner>(Resource.Id.cbEreignis),
                Logic, "SaveCommand.Enabled");

            this.SetupViewEnabledBinding(
                    FindViewById<EditText>(Resource.Id.tbBemerkung),
                    Logic, "SaveCommand.Enabled");

            // The switch that turns the care-report entry on or off is bound to PBOn.
            this.SetupSwitchBinding(
            FindViewById<Switch>(Resource.Id.swEintragPflegebericht),
                    Logic, "PBOn");


            // Binds the care-report event selection to EreignisCode on the nested Pflegebericht
            // business object.
            this.SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbPflegeEreignis),
                    Logic.EreignisList, Logic,
                    "CurrentSOZD.Pflegebericht.BO.EreignisCode", 
                    true);

            this.SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbPflegeEreignisKomm),
                    Logic,
                    "CurrentSOZD.Pflegebericht.BO.EreignisBemerkung");


            // ReiterTyp uses its own spinner helper with ReiterTypList as the source.
            this.SetupSpinnerReiterTypBinding(FindViewById<Spinner>(Resource.Id.cbReiterTyp),
                    Logic.ReiterTypList, Logic,
                    "CurrentSOZD.BO.ReiterTypID",
                    true);

            this.SetupViewEnabledBinding(
                FindViewById<Switch>(Resource.Id.swEintragPflegebericht),
                    Logic, "SaveCommand.Enabled");

            // These two bindings together keep the spinner enabled only while both
            // PflegeberichtFS.Enabled and SaveCommand.Enabled are true. Each binding reads the
            // other flag live when its own flag changes, so whichever changed last computes the
            // AND. Example: save enabled but PflegeberichtFS disabled gives false.
            this.SetupSetterBinding<bool, Spinner>(FindViewById<Spinner>(Resource.Id.cbPflegeEreignis),
                   Logic, "PflegeberichtFS.Enabled", (pfs, et) => et.Enabled = pfs && Logic.SaveCommand.Enabled);

            this.SetupSetterBinding<bool, Spinner>(FindViewById<Spinner>(Resource.Id.cbPflegeEreignis),
                   Logic, "SaveCommand.Enabled", (se, et) => et.Enabled = se && Logic.PflegeberichtFS.Enabled);

            // The spinner and its label follow PBEreignisFS.Visible. The extra false argument is
            // passed unchanged to the helper.
            this.SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.cbPflegeEreignis),
                    Logic, "PBEreignisFS.Visible", false);

            this.SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblPflegeEreignis),
                    Logic, "PBEreignisFS.Visible", false);


            // Same paired AND as for cbPflegeEreignis: the comment field is editable only when
            // both flags are true.
            this.SetupSetterBinding<bool, EditText>(FindViewById<EditText>(Resource.Id.tbPflegeEreignisKomm),
                   Logic, "PflegeberichtFS.Enabled", (pfs, et) => et.Enabled = pfs && Logic.SaveCommand.Enabled);

            this.SetupSetterBinding<bool, EditText>(FindViewById<EditText>(Resource.Id.tbPflegeEreignisKomm),
                   Logic, "SaveCommand.Enabled", (se, et) => et.Enabled = se && Logic.PflegeberichtFS.Enabled);

            this.SetupViewEnabledBinding(
                FindViewById<Spinner>(Resource.Id.cbReiterTyp),
                    Logic, "SaveCommand.Enabled");
        }

        void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // Only the date part is written here. The time of day is written separately through
            // SozDienstTime in OnTimeSet.
            Logic.CurrentSOZD.SozDienstDate = e.Date;
        }

        void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Seconds are always set to 0. Example: picking 14:05 stores 14:05:00.
            Logic.CurrentSOZD.SozDienstTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }

        #region Converters

        /// <summary>
        /// Converters are static, so one instance is shared by every instance of this fragment.
        /// </summary>
        private static Zendanix.Belmerel.Shared.DateTimeConverter _dateTimeCnv = new Zendanix.Belmerel.Shared.DateTimeConverter();

        private static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();

        private static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();

        /// <summary>
        /// Used for the Dauer field together with the "int?" parameter.
        /// </summary>
        private static IntToStringConverter _intCnv = new IntToStringConverter();

        #endregion
    }
}
