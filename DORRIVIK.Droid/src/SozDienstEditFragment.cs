/*
 * An Android edit screen for one social-service entry, shown as two tabs, with every control bound
 * to a SozDienstEditVL logic object through property-path strings. OnCreateRootView inflates the
 * layout and stores the tab buttons and panels, which OnCustomizeControls then reads, so the root
 * view must exist first. OnCustomizeControls applies customised captions and settings keyed by
 * dialog and control name. OnCreateBindings wires values, visibility and enabled state to the
 * logic. Date and time pickers write back through OnDateSet and OnTimeSet. A rich-text comment is
 * converted to PDF and shown in a PDF viewer.
 */
using System;
using System.ComponentModel;
using System.IO;
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

using Android.App;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using Syncfusion.SfPdfViewer.Android;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Registers the fragment under the view key SOZDIENST_EDIT for every device form and platform.
    /// </summary>
    [ViewRegistration("SOZDIENST_EDIT", DeviceFormEnum.All, DevicePlatformEnum.All)]
    [Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
    public class SozDienstEditFragment : EDKMFragmentBase
    {
        #region converters
        
        /// <summary>
        /// The converters are static, so one instance of each is shared by every fragment of this
        /// type; the date converter is used with a "date" or "time" parameter to format the two
        /// halves of the same timestamp.
        /// </summary>
        static DateTimeConverter _dateTimeCnv = new DateTimeConverter();

        static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();

        static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();

        /// <summary>
        /// Converts the nullable int duration to text and back for the duration field.
        /// </summary>
        static IntToStringConverter _intCnv = new IntToStringConverter();
        #endregion
        #region fields

        /// <summary>
        /// Tab buttons and the panels they switch between are paired in RegisterTabs.
        /// </summary>
        Button _TabGeneralButton;

        private Button _TabOptionsButton;

        private View _vTabGeneral;

        private View _vTabOptions;
        #endregion

        /// <summary>
        /// Logic casts base.Logic to SozDienstEditVL, and that cast holds only because this factory
        /// returns that type.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new SozDienstEditVL();
        }
        
        #region properties
        protected SozDienstEditVL Logic
        {
            get
            {
                return (SozDienstEditVL)base.Logic;
            }
        }
        #endregion

        #region methods

        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            // Inflated without a parent, so the returned root is not attached here.
            View res = inflater.Inflate(Resource.Layout.SozDienstEditPage, null);

            _TabGeneralButton = res.FindViewById<Button> (Resource.Id.tab1btn);
            _TabOptionsButton = res.FindViewById<Button> (Resource.Id.tab2btn);
            _vTabGeneral = res.FindViewById<View>(Resource.Id.tab);
            _vTabOptions = res.FindViewById<View>(Resource.Id.tab2);

            // Each tuple pairs a tab button with the panel it shows: general first, options
            // second.
            RegisterTabs(new (Button, View)[] { (_TabGeneralButton, _vTabGeneral), (_TabOptionsButton, _vTabOptions) });

            return res;
        }

        /// <summary>
        /// Calls that carry a text key pass a default caption used alongside it; control-only calls
        /// pass null for both and are addressed just by dialog and control name.
        /// </summary>
        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            // specializing Pre-customized elements ...
            
            // tabs
            UICustMgr.CustomizeElement((Fragment)this, _TabGeneralButton, "SozDienstEditView_Allgemeine", "General");
            UICustMgr.CustomizeElement((Fragment)this, _TabOptionsButton, "SozDienstEditView_Optionen", "Options");

            // Datum              
            // label
            UICustMgr.CustomizeElement((Fragment)this, FindViewById<TextView>(Resource.Id.lbldatum), "SozDienstEditView_SozDienstDatum", "Datum:", "SozialdienstDialog", "lblDatum");
            // textbox
            UICustMgr.CustomizeElement((Fragment)this, FindViewById<EditText>(Resource.Id.txtdate), null, null, "SozialdienstDialog", "dtDatum");
            // Date and time fields share the control name dtDatum, so both receive the same
            // customisation.
            UICustMgr.CustomizeElement((Fragment)this, FindViewById<EditText>(Resource.Id.txttime), null, null, "SozialdienstDialog", "dtDatum");
            
            // Dauer
            // label
            UICustMgr.CustomizeElement((Fragment)this, FindViewById<TextView>(Resource.Id.lblDauer), "SozDienstEditView_Dauer", "Dauer:", "SozialdienstDialog", "lblDauerWert");
            UICustMgr.CustomizeElement((Fragment)this, FindViewById<EditText>(Resource.Id.tbDauer), null, null, "SozialdienstDialog", "numDauerWert");
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.tbDauer), 0, 300, 1, 0, "SozDienstEditView_Dauer", "Dauer:", "SozialdienstDialog", "lblDauerWert");

            // Event
            UICustMgr.CustomizeElement((Fragment)this, FindViewById<TextView>(Resource.Id.lblEvent), "SozDienstEditView_SozDienst", "Betreuung:", "SozialdienstDialog", "lblEreignis");
            UICustMgr.CustomizeElement((Fragment)this, FindViewById<Spinner>(Resource.Id.cbEreignis), null, null, "SozialdienstDialog", "cbEreignis");

            // Bemerkung
            UICustMgr.CustomizeElement((Fragment)this, FindViewById<TextView>(Resource.Id.comment), "SozDienstEditView_Bemerkung", "Bemerkung:", "SozialdienstDialog", "lblBemerkung");
            UICustMgr.CustomizeElement((Fragment)this, FindViewById<EditText>(Resource.Id.commentTB), null, null, "SozialdienstDialog", "_tbBemerkung");

            // Sozialdienstkommentar
            UICustMgr.CustomizeElement((Fragment)this, FindViewById<TextView>(Resource.Id.lblEreignisBemerkung), "SozDienstEditView_SozDienstBemerkung", "Teilnehmende:", "SozialdienstDialog", "lblEreignisKomm");
            // The PDF viewer is customised under the same control name as the participants label
            // above it.
            UICustMgr.CustomizeElement((Fragment)this, FindViewById<SfPdfViewer>(Resource.Id.commentdetails), null, null, "SozialdienstDialog", "lblEreignisKomm");

            // PflegebrichtEintrag
            UICustMgr.CustomizeElement((Fragment)this, FindViewById<TextView>(Resource.Id.tbPflegeeintrag), "SozDienstEditView_EintragPB", "Entry in Pflegebericht:", "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
            UICustMgr.CustomizeElement((Fragment)this, FindViewById<TextView>(Resource.Id.pbDetailsLabel), "SozDienstEditView_Ereignis", "Event:", "EintragPflegeberichtUserControl", "tbPflegebericht");
            UICustMgr.CustomizeElement((Fragment)this, FindViewById<TextView>(Resource.Id.pbDetailsEreignisBemerkungLabel), "SozDienstEditView_EreignisKomment", "Event comment:", "EintragPflegeberichtUserControl", "tbPflegebericht");

            // Reitertyp
            UICustMgr.CustomizeElement((Fragment)this, FindViewById<TextView>(Resource.Id.lblReiterTyp), "SozDienstEditView_ReiterTyp", "Reitertyp:", "SozialdienstDialog", "btnSaveReiterType",null,true);
            

            UICustMgr.CustomizeElement((Fragment)this, FindViewById<Switch>(Resource.Id.swPflegeberichteintrag), null, null, "EintragPflegeberichtUserControl", "lblEintragPflegebericht");

            UICustMgr.CustomizeElement((Fragment)this, FindViewById<Spinner>(Resource.Id.pbEreignis), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht");

            UICustMgr.CustomizeElement((Fragment)this, FindViewById<Spinner>(Resource.Id.cbReiterTyp), null, null, "SozialdienstDialog", "btnSaveReiterType");

            UICustMgr.CustomizeElement((Fragment)this, FindViewById<EditText>(Resource.Id.tbPflegeberichtBem), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht");
        }

        /// <summary>
        /// Binding paths are strings resolved against Logic, so renaming a property there silently
        /// breaks the matching path here.
        /// </summary>
        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();
            //Progressbar
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.doActionProgressBar), Logic, "LongActionInProgress");
            // back btn
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnBack), Logic.GoBackCommand, false);
            // save or delete btn
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnSongSaveOrDelete), Logic.SaveCommand, false);

            //**** DATE *** // date and time textboxes only clickable when edit mode active
            var dtETDat = FindViewById<EditText>(Resource.Id.txtdate);
            // Android's date picker counts months from zero, so the month is lowered by one; March
            // (3) is passed as 2.
            dtETDat.Click += (sender, e) =>
                new DatePickerDialog(this.Activity, OnDateSet, Logic.CurrentSOZD.SozDienstDate.Year,
                    Logic.CurrentSOZD.SozDienstDate.Month - 1, Logic.CurrentSOZD.SozDienstDate.Day).Show();
            // A one-way setter: whenever BO.SozDienstDatum changes, the field text is rewritten
            // from it in date format, so the field shows the stored value rather than typed text.
            SetupSetterBinding(dtETDat, Logic, "CurrentSOZD.BO.SozDienstDatum",
                (DateTimeOffset datum, EditText et) => { et.Text = _dateTimeCnv.Convert(datum, "date", null); }
            );

            var dtETTime = FindViewById<EditText>(Resource.Id.txttime);
            // The final true selects the 24-hour clock. The picker's start values are taken from
            // BO.SozDienstDatum, whereas the date picker reads SozDienstDate.
            dtETTime.Click += (sender, e) =>
                new TimePickerDialog(this.Activity, OnTimeSet, Logic.CurrentSOZD.BO.SozDienstDatum.Hour,
                    Logic.CurrentSOZD.BO.SozDienstDatum.Minute, true).Show();
            SetupSetterBinding(dtETTime, Logic, "CurrentSOZD.BO.SozDienstDatum",
                (DateTimeOffset datum, EditText et) => { et.Text = _dateTimeCnv.Convert(datum, "time", null); }
            );

            // **** Dauer *** //
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbDauer), Logic,
                "CurrentSOZD.BO.Dauer", _intCnv, "int?");

            //*** DOKU_TYP **** //
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbEreignis), Logic.SozDienstList, Logic, "CurrentSOZD.BO.SozDienstID");
            
            // Comment
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.commentTB), Logic, "CurrentSOZD.BO" +
                                                                                       ".Bemerkung");

            // Detailansicht Pflegekommentar
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblEreignisBemerkung), Logic, "IsReadOnlyMode");
            // Continuous page mode with zoom limited to 20–500 percent is set once, before the
            // content binding first fires.
            var pdfviewer = FindViewById<SfPdfViewer>(Resource.Id.commentdetails);
            pdfviewer.PageViewMode = PageViewMode.Continuous;
            pdfviewer.MinimumZoomPercentage = 20;
            pdfviewer.MaximumZoomPercentage = 500;
            SetupSetterBinding(pdfviewer, Logic, "CurrentSOZD.BO" +
                                                 ".SozDienstBemerkung", (string rtfcontent, SfPdfViewer pdfViewer) =>
            {
                // Empty or null content loads nothing, so the viewer keeps whatever it showed
                // before.
                if (!string.IsNullOrEmpty(rtfcontent))
                {

                    try
                    {
                        // Zoom is reset to 100 before loading and set to 80 after the document is
                        // in.
                        pdfviewer.ZoomPercentage = 100;
                        // The using block disposes the PDF stream once LoadDocument returns. A
                        // null stream skips loading, but the viewer is still made visible below.
                        using (System.IO.Stream stream  = RtfPdfHelper.RtfToPdfStream(rtfcontent))
                        {    
                            if (stream != null)
                            {
                                pdfViewer.LoadDocument(stream);
                            }
                        }
                        
                        pdfviewer.Visibility = ViewStates.Visible;
                        pdfviewer.ZoomPercentage = 80;
                    }
                    catch (Exception e)
                    {
                        // Conversion or loading failures are logged with the fragment's type name
                        // and swallowed, leaving the screen usable.
                        EDKMApplication.Current.LogMessage("Unable to display PDF " + GetType().Name);
                        EDKMApplication.Current.LogException(e);
                    }
                }
            
            }, null);
            // Like its label, the viewer's visibility is tied to IsReadOnlyMode.
            SetupViewVisibilityBinding(pdfviewer, Logic, "IsReadOnlyMode"); 

            // Restriction for Edit-/Delete-mode
            // ****** Datum ***** //
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txtdate), Logic, "SaveCommand.Enabled", false); 
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.txttime), Logic, "SaveCommand.Enabled", false); 
                        
            // ****** Dauer ***** //
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbDauer), Logic, "SaveCommand.Enabled", false); 
                        
            // ****** BEREICH ***** //
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbEreignis), Logic, "SaveCommand.Enabled", false);
                        
            // ****** Bemerkung ***** //
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.commentTB), Logic, "SaveCommand.Enabled", false); 
            
            // ******* Pflegebericht ***** //

            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swPflegeberichteintrag), Logic, "PBOn");
            // The care-report event, its comment and the tab type bind into nested paths under
            // CurrentSOZD.
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.pbEreignis), Logic.EreignisList, Logic, "CurrentSOZD.Pflegebericht.BO.EreignisCode");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbPflegeberichtBem), Logic, "CurrentSOZD.Pflegebericht.BO.EreignisBemerkung");
            SetupSpinnerReiterTypBinding(FindViewById<Spinner>(Resource.Id.cbReiterTyp), Logic.ReiterTypList, Logic, "CurrentSOZD.BO.ReiterTypID");

            // The care-report switch follows SaveCommand.Enabled like the other edit controls.
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swPflegeberichteintrag), Logic, "SaveCommand.Enabled", false); 
                        
            // Two setters on one spinner because the enabled state depends on two properties and
            // must be recomputed when either changes. Both compute PflegeberichtFS.Enabled &&
            // SaveCommand.Enabled; with save enabled but PflegeberichtFS disabled, the spinner
            // stays disabled.
            SetupSetterBinding(FindViewById<Spinner>(Resource.Id.pbEreignis), Logic, "PflegeberichtFS.Enabled", (bool pfs, Spinner et) => { et.Enabled = pfs && Logic.SaveCommand.Enabled;});
            SetupSetterBinding(FindViewById<Spinner>(Resource.Id.pbEreignis), Logic, "SaveCommand.Enabled", (bool se, Spinner et) => { et.Enabled = se && Logic.PflegeberichtFS.Enabled;});
            
            // The event spinner and its label share PBEreignisFS.Visible, so they appear and
            // disappear together.
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.pbEreignis), Logic, "PBEreignisFS.Visible", false);
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.pbDetailsLabel), Logic, "PBEreignisFS.Visible", false);
            
            // The same two-setter pattern as the event spinner, applied to the care-report comment
            // field.
            SetupSetterBinding(FindViewById<EditText>(Resource.Id.tbPflegeberichtBem), Logic, "PflegeberichtFS.Enabled", (bool pfs, EditText et) => {et.Enabled = pfs && Logic.SaveCommand.Enabled; });
            SetupSetterBinding(FindViewById<EditText>(Resource.Id.tbPflegeberichtBem), Logic, "SaveCommand.Enabled", (bool se, EditText et) => {et.Enabled = se && Logic.PflegeberichtFS.Enabled; });
            
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbReiterTyp), Logic, "SaveCommand.Enabled", false); 
        }
        
        /// <summary>
        /// e.Date already holds the picked day as a DateTime, so the zero-based month adjustment
        /// from the picker is not repeated here.
        /// </summary>
        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            Logic.CurrentSOZD.SozDienstDate = e.Date;
        }

        /// <summary>
        /// Only hour and minute are taken and seconds are zeroed; choosing 14:05 stores a TimeSpan
        /// of 14:05:00.
        /// </summary>
        private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            Logic.CurrentSOZD.SozDienstTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }
        #endregion
    }
}
