/*
 * Provides the phone edit screen for one restriction record held in CurrentFM of a
 * FreiheitMassnahmeEditVL. OnCreateRootView inflates the layout and pairs three tab buttons with
 * their content panels. OnCustomizeControls then gives labels and inputs their translated texts
 * through UICustMgr, and OnCreateBindings ties each widget to a property path on the logic object.
 * Date and time fields open platform pickers whose callbacks write back into CurrentFM. The four
 * list fields open a multi-select dialog and store the chosen IDs as comma-joined strings, while
 * nearly every input follows SaveCommand.Enabled so the whole form turns read-only together.
 */
using System;
using Android.Widget;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using System.Linq;
using DORRIVIK.Shared.VL;
using DORRIVIK.Localizations;
using Android.OS;
using Android.Views;
using DORRIVIK.Droid.PlatformHelpers;
using Microsoft.AppCenter.Crashes;
using Android.App;
using AndroidX.Fragment.App;
using Android.Content;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// SoftInput.StateUnchanged keeps the keyboard as it was when the screen opens, and AdjustPan
    /// pans the window rather than resizing it, so a focused input near the bottom stays visible
    /// above the keyboard. The second attribute ties this class to the "FREIHEITMASS_EDIT" key for
    /// the phone form on Android.
    /// </summary>
    [Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.StateUnchanged | SoftInput.AdjustPan)]
    [ViewRegistration("FREIHEITMASS_EDIT", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
    public class FreiheitMassnahmeEditFragment_Phone : EDKMFragmentBase
    {
        /// <summary>
        /// Header buttons of the three tabs, each paired with one of the panels below; they are
        /// assigned in OnCreateRootView and read again in OnCustomizeControls for their captions.
        /// </summary>
        Button _TabGeneralButton;
        Button _TabEnhancedButton;
        Button _TabOptionsButton;
        /// <summary>
        /// Content panels of the tabs; only one of them is meant to be visible at a time, the
        /// others are set to Gone.
        /// </summary>
        private View _vTabGeneral;
        private View _vTabEnhanced;
        private View _vTabOptions;

        /// <summary>
        /// Supplies the logic object for this screen; the typed Logic property below depends on it
        /// being a FreiheitMassnahmeEditVL.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new FreiheitMassnahmeEditVL();
        }

        /// <summary>
        /// Typed view of the base class's logic; the cast throws InvalidCastException if the base
        /// ever holds a logic object of another type, so CreateViewLogic and this property must
        /// stay in step.
        /// </summary>
        protected FreiheitMassnahmeEditVL Logic => (FreiheitMassnahmeEditVL)base.Logic;

        /// <summary>
        /// Builds the view tree and collects the tab controls; everything later that looks up the
        /// tab fields relies on this having run first.
        /// </summary>
        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            // Inflated with a null parent, so the view is returned unattached and layout
            // parameters of the root element are not resolved against a container here.
            View result = inflater.Inflate(Resource.Layout.FreiheitMassnahmeEdit_Phone, (ViewGroup)null);

            _TabGeneralButton = result.FindViewById<Button>(Resource.Id.btnTabGeneral);
            _TabEnhancedButton = result.FindViewById<Button>(Resource.Id.btnTabEnhanced);
            _TabOptionsButton = result.FindViewById<Button>(Resource.Id.btnTabOptions);

            _vTabGeneral = result.FindViewById<View>(Resource.Id.tabGeneral);
            _vTabEnhanced = result.FindViewById<View>(Resource.Id.tabEnhanced);
            _vTabOptions = result.FindViewById<View>(Resource.Id.tabOptions);

            // Hands the three button/panel pairs to the base class, which takes over switching
            // between them from here on.
            RegisterTabs((_TabGeneralButton, _vTabGeneral), (_TabEnhancedButton, _vTabEnhanced), (_TabOptionsButton, _vTabOptions));
            return result;
        }

        /// <summary>
        /// Shows the panel that belongs to the pressed button and hides the other two. The selected
        /// button gets the tab_font color and the others tab_font_disabled. A sender that matches
        /// none of the three buttons changes nothing.
        /// </summary>
        private void TabButton_Click(object sender, EventArgs e)
        {
            // Each branch first checks that all three panels exist, because each one touches all
            // of them; if any lookup returned null, nothing changes and the previous tab stays
            // visible.
            if (sender == _TabGeneralButton)
            {
                // Show Part and hide others
                if (_vTabGeneral == null || _vTabEnhanced == null || _vTabOptions == null)
                    return;

                _vTabGeneral.Visibility = ViewStates.Visible;
                _TabGeneralButton.SetTextColor(Resources.GetColor(Resource.Color.tab_font, null));

                // Gone rather than Invisible, so the hidden panels take no space and the visible
                // one fills the area.
                _vTabEnhanced.Visibility = ViewStates.Gone;
                _TabEnhancedButton.SetTextColor(Resources.GetColor(Resource.Color.tab_font_disabled, null));

                _vTabOptions.Visibility = ViewStates.Gone;
                _TabOptionsButton.SetTextColor(Resources.GetColor(Resource.Color.tab_font_disabled, null));
            }
            else if (sender == _TabEnhancedButton)
            {
                // Show Part and hide others
                if (_vTabGeneral == null || _vTabEnhanced == null || _vTabOptions == null)
                    return;

                _vTabEnhanced.Visibility = ViewStates.Visible;
                _TabEnhancedButton.SetTextColor(Resources.GetColor(Resource.Color.tab_font, null));

                _vTabGeneral.Visibility = ViewStates.Gone;
                _TabGeneralButton.SetTextColor(Resources.GetColor(Resource.Color.tab_font_disabled, null));

                _vTabOptions.Visibility = ViewStates.Gone;
                _TabOptionsButton.SetTextColor(Resources.GetColor(Resource.Color.tab_font_disabled, null));
            }
            else if (sender == _TabOptionsButton)
            {
                // Show Part and hide others
                if (_vTabGeneral == null || _vTabEnhanced == null || _vTabOptions == null)
                    return;

                _vTabOptions.Visibility = ViewStates.Visible;
                _TabOptionsButton.SetTextColor(Resources.GetColor(Resource.Color.tab_font, null));

                _vTabGeneral.Visibility = ViewStates.Gone;
                _TabGeneralButton.SetTextColor(Resources.GetColor(Resource.Color.tab_font_disabled, null));

                _vTabEnhanced.Visibility = ViewStates.Gone;
                _TabEnhancedButton.SetTextColor(Resources.GetColor(Resource.Color.tab_font_disabled, null));
            }
        }

        /// <summary>
        /// Applies translated texts and customization to labels and inputs. It reads
        /// _TabGeneralButton and the other tab fields, so it depends on OnCreateRootView having
        /// assigned them.
        /// </summary>
        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            // Each call passes the fragment, the widget, a translation key and a fallback text,
            // and for most fields also a control name and an element name as the last two
            // arguments.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblNr), "FreiheitMassnahmeEditView_Nr", "Nr.");

            UICustMgr.CustomizeElement(this, _TabGeneralButton, "FreiheitMassnahmeEditView_Allgemeine", "General");
            UICustMgr.CustomizeElement(this, _TabEnhancedButton, "FreiheitMassnahmeEditView_Enhanced", "Enhanced");
            UICustMgr.CustomizeElement(this, _TabOptionsButton, "FreiheitMassnahmeEditView_Optionen", "Options");

            // General
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblVon), "FreiheitMassnahmeEditView_Von", "Von:", "EinschrMassnCtr", "lblVon");
            // Input widgets are passed with null key and null default text, so only the trailing
            // control and element names are supplied; the date and the time field of one value
            // share the same element name.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtVon), null, null, "EinschrMassnCtr", "dtVon");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtVonTime), null, null, "EinschrMassnCtr", "dtVon");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBis), "FreiheitMassnahmeEditView_Bis", "Bis:", "EinschrMassnCtr", "lblBis");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtBis), null, null, "EinschrMassnCtr", "dtBis");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtBisTime), null, null, "EinschrMassnCtr", "dtBis");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel13), "FreiheitMassnahmeEditView_UberprufungDatum", "Nächste Überprüfung:", "EinschrMassnCtr", "cdotLabel13");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtNaechstePruefung), null, null, "EinschrMassnCtr", "_dtUberprufung");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtNaechstePruefungTime), null, null, "EinschrMassnCtr", "_dtUberprufung");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblGrund), "FreiheitMassnahmeEditView_EinschrGrund", "Einschränkungsgrund:", "EinschrMassnCtr", "lblGrund");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbEinschrGrund), null, null, "EinschrMassnCtr", "cbGrund");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblGrundKomm), "FreiheitMassnahmeEditView_EinschrGrundBemerkung", "Kommentar zum Einschränkungsgrund:", "EinschrMassnCtr", "lblGrundKomm");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbEinschrGrundKommentar), null, null, "EinschrMassnCtr", "tbGrundKomm");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblInstitution), "FreiheitMassnahmeEditView_EinschrArt", "Einschränkungsart:", "EinschrMassnCtr", "lblKosten");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbEinschrArt), null, null, "EinschrMassnCtr", "cbArt");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblArtKomm), "FreiheitMassnahmeEditView_EinschrArtBemerkung", "Kommentar zur Einschränkungsart:", "EinschrMassnCtr", "lblArtKomm");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbEinschrArtKommentar), null, null, "EinschrMassnCtr", "tbArtKomm");

            // Repeats the customization of the restriction type label, spinner and comment from
            // the lines above with identical arguments.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblInstitution), "FreiheitMassnahmeEditView_EinschrArt", "Einschränkungsart:", "EinschrMassnCtr", "lblKosten");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbEinschrArt), null, null, "EinschrMassnCtr", "cbArt");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblArtKomm), "FreiheitMassnahmeEditView_EinschrArtBemerkung", "Kommentar zur Einschränkungsart:", "EinschrMassnCtr", "lblArtKomm");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbEinschrArtKommentar), null, null, "EinschrMassnCtr", "tbArtKomm");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEinwilligung), "FreiheitMassnahmeEditView_EinschrEinwill", "Einwilligung:", "EinschrMassnCtr", "lblEinwilligung");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbEinwilligung), null, null, "EinschrMassnCtr", "cbEinwilligung");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEinwilligungKomm), "FreiheitMassnahmeEditView_EinschrEinwillBemerkung", "Kommentar zur Einwilligung:", "EinschrMassnCtr", "lblEinwilligungKomm");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbEinwilligungKomm), null, null, "EinschrMassnCtr", "tbEinwilligungKomm");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblOrt), "FreiheitMassnahmeEditView_EinschrEinwillOrt", "Aufbewahrungsort Einwilligung:", "EinschrMassnCtr", "lblOrt");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbOrt), null, null, "EinschrMassnCtr", "cbOrt");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tbOrtKomm), "FreiheitMassnahmeEditView_EinschrEinwillOrtBemerkung", "Kommentar zum Aufbewahrungsort Einwilligung:", "EinschrMassnCtr", "tbOrtKomm");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbOrtKomment), null, null, "EinschrMassnCtr", "tbOrtKomm");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel3), "FreiheitMassnahmeEditView_Verhalten", "sicherheitsgefährdendes Verhalten:", "EinschrMassnCtr", "cdotLabel3");
            // The four list fields such as this one are EditTexts that open a selection dialog on
            // click; their element names refer to a checked combo box.
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txt_bsp_verhalten), null, null, "EinschrMassnCtr", "_checkedComboBox_Verhalten");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLkommentar), "FreiheitMassnahmeEditView_VerhaltenBemerkung", "Kommentar:", "EinschrMassnCtr", "cdotLabel3");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbKomment), null, null, "EinschrMassnCtr", "_tbVerhalten_kommentar");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel7), "FreiheitMassnahmeEditView_Ursache", "Ursachen:", "EinschrMassnCtr", "cdotLabel7");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txt_bsp_ursachen), null, null, "EinschrMassnCtr", "_checkedComboBox_Ursachen");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel8), "FreiheitMassnahmeEditView_UrsacheBemerkung", "Kommentar:", "EinschrMassnCtr", "cdotLabel8");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tb_ursachen_komment), null, null, "EinschrMassnCtr", "_tb_ursachen_kommentar");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel10), "FreiheitMassnahmeEditView_Alternative", "Prufüng Alternativen:", "EinschrMassnCtr", "cdotLabel10");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txt_bsp_prufung), null, null, "EinschrMassnCtr", "_checkedComboBox_Alternativen");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel9), "FreiheitMassnahmeEditView_AlternativeBemerkung", "Kommentar:", "EinschrMassnCtr", "cdotLabel9");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tb_prufung_komment), null, null, "EinschrMassnCtr", "_tb_prufung_kommentar");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel12), "FreiheitMassnahmeEditView_BeglMassnahme", "begleitende Massnahmem:", "EinschrMassnCtr", "cdotLabel12");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.txt_bsp_begmaßnahmen), null, null, "EinschrMassnCtr", "_checkedComboBox_Massnahmen");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel11), "FreiheitMassnahmeEditView_BeglMassnahmeBemerkung", "Kommentar:", "EinschrMassnCtr", "cdotLabel11");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tb_mass_komment), null, null, "EinschrMassnCtr", "_tb_mass_kommentar");

            // Enhanced
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblUnterschriften1), "FreiheitMassnahmeEditView_EinschrUnterschrift1", "Unterschrifte 1:", "EinschrMassnCtr", "_cbUnterschriften1");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbEinschrUnterschrift1), null, null, "EinschrMassnCtr", "_cbUnterschriften1");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdot1), "FreiheitMassnahmeEditView_EinschrUnterschrift1Name", "Name und Adresse:", "EinschrMassnCtr", "_name1");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tb1), null, null, "EinschrMassnCtr", "_name1");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblUnterschriften2), "FreiheitMassnahmeEditView_EinschrUnterschrift2", "Unterschrifte 2:", "EinschrMassnCtr", "_cbUnterschriften2");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbEinschrUnterschrift2), null, null, "EinschrMassnCtr", "_cbUnterschriften2");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdot2), "FreiheitMassnahmeEditView_EinschrUnterschrift2Name", "Name und Adresse:", "EinschrMassnCtr", "_name2");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tb2), null, null, "EinschrMassnCtr", "_name2");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblUnterschriften3), "FreiheitMassnahmeEditView_EinschrUnterschrift3", "Unterschrifte 3:", "EinschrMassnCtr", "_cbUnterschriften3");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbEinschrUnterschrift3), null, null, "EinschrMassnCtr", "_cbUnterschriften3");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdot3), "FreiheitMassnahmeEditView_EinschrUnterschrift1Name", "Name und Adresse:", "EinschrMassnCtr", "_name3");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tb3), null, null, "EinschrMassnCtr", "_name3");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblUnterschriften4), "FreiheitMassnahmeEditView_EinschrUnterschrift4", "Unterschrifte 4:", "EinschrMassnCtr", "_cbUnterschriften4");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbEinschrUnterschrift4), null, null, "EinschrMassnCtr", "_cbUnterschriften4");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdot4), "FreiheitMassnahmeEditView_EinschrUnterschrift1Name", "Name und Adresse:", "EinschrMassnCtr", "_name4");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tb4), null, null, "EinschrMassnCtr", "_name4");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblUnterschriften5), "FreiheitMassnahmeEditView_EinschrUnterschrift5", "Unterschrifte 5:", "EinschrMassnCtr", "_cbUnterschriften5");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbEinschrUnterschrift5), null, null, "EinschrMassnCtr", "_cbUnterschriften5");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdot5), "FreiheitMassnahmeEditView_EinschrUnterschrift1Name", "Name und Adresse:", "EinschrMassnCtr", "_name5");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tb5), null, null, "EinschrMassnCtr", "_name5");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblUnterschriften6), "FreiheitMassnahmeEditView_EinschrUnterschrift6", "Unterschrifte 6:", "EinschrMassnCtr", "_cbUnterschriften6");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbEinschrUnterschrift6), null, null, "EinschrMassnCtr", "_cbUnterschriften6");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdot6), "FreiheitMassnahmeEditView_EinschrUnterschrift6Name", "Name und Adresse:", "EinschrMassnCtr", "_name6");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tb6), null, null, "EinschrMassnCtr", "_name6");

            // The care report entry controls use the control name
            // "EintragPflegeberichtUserControl" instead of "EinschrMassnCtr".
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEintragPB), "FreiheitMassnahmeEditView_EintragPB", "Entry in Pflegebericht:", "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.swEintragPB), null, null, "EintragPflegeberichtUserControl", "lblEintragPflegebericht");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEreignis), "FreiheitMassnahmeEditView_Ereignis", "Event:", "EintragPflegeberichtUserControl", "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbEreignis), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEreignisKommentar), "FreiheitMassnahmeEditView_EreignisKomment", "Event comment:", "EintragPflegeberichtUserControl", "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbErg_Komment), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht");

            // Unlike the other calls, this one passes two more arguments, null and true, after the
            // element name.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblReiterTyp), "FreiheitMassnahmeEditView_ReiterTyp", "Reitertyp:", "EinschrMassnCtr", "btnSaveReiterType", null, true);
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.reiterTypSpinner), null, null, "EinschrMassnCtr", "btnSaveReiterType");
        }

        /// <summary>
        /// Connects widgets to the logic object through property path strings, and adds click
        /// handlers for the picker and selection fields. The paths are strings, so a renamed
        /// property on the logic side is not caught by the compiler.
        /// </summary>
        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            // The progress bar's visibility follows LongActionInProgress on the logic object.
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.activityIndicator), Logic, "LongActionInProgress");

            // Shows the record number through the shared int-to-string converter.
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.lblNrDetail), Logic, "CurrentFM.BO.Nr", _intCnv);

            // Basic Data
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnGoBack), Logic.GoBackCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnSave), Logic.SaveCommand);

            // Start date field: a click opens a date picker seeded with CurrentFM.VonDate, and the
            // chosen date comes back through OnDateSet.
            Android.Widget.EditText vonDateText = FindViewById<Android.Widget.EditText>(Resource.Id.dtVon);
            vonDateText.Click += (sender, e) =>
            {
                // Android's DatePickerDialog takes a zero-based month, hence the minus one: a
                // VonDate in March (Month 3) is passed as 2. VonDate is read without a HasValue
                // check, so the start date is always expected to have a value.
                var dialog = new DatePickerDialog(Activity, OnDateSet, Logic.CurrentFM.VonDate.Year, Logic.CurrentFM.VonDate.Month - 1, Logic.CurrentFM.VonDate.Day);
                dialog.Show();
            };
            // The text is refreshed from CurrentFM.BO.Von, while the picker callbacks write
            // CurrentFM.VonDate and VonTime. The field therefore shows a new choice once that
            // write is reflected in BO.Von.
            SetupSetterBinding<DateTimeOffset, EditText>(vonDateText, Logic, "CurrentFM.BO.Von",
               (datum, et) =>
               {
                   et.Text = _dateTimeCnv.Convert(datum, "date");
               });

            // Start time field: a click opens a 24-hour time picker (the last argument is true)
            // seeded with the hour and minute of CurrentFM.Von. The result comes back through
            // OnTimeSet.
            Android.Widget.EditText vonTimeText = FindViewById<Android.Widget.EditText>(Resource.Id.dtVonTime);
            vonTimeText.Click += (sender, e) =>
            {
                var timeDialog = new TimePickerDialog(Activity, OnTimeSet, Logic.CurrentFM.Von.Hour, Logic.CurrentFM.Von.Minute, true);
                timeDialog.Show();
            };
            // Binds the same BO.Von property as the date field above; the converter's "time"
            // parameter selects the time part, where "date" selected the date part.
            SetupSetterBinding<DateTimeOffset, EditText>(vonTimeText, Logic, "CurrentFM.BO.Von",
               (datum, et) =>
               {
                   et.Text = _dateTimeCnv.Convert(datum, "time");
               });

            // The end date is optional. With no BisDate the picker opens on today, taken from
            // DateTimeOffset.Now, and the record keeps no value until the user confirms a date.
            Android.Widget.EditText bisDateText = FindViewById<Android.Widget.EditText>(Resource.Id.dtBis);
            bisDateText.Click += (sender, e) =>
            {
                if (Logic.CurrentFM.BisDate.HasValue)
                {
                    // Same zero-based month conversion as for the start date.
                    var bisdialog = new DatePickerDialog(Activity, OnBisDateSet, Logic.CurrentFM.BisDate.Value.Year, Logic.CurrentFM.BisDate.Value.Month - 1, Logic.CurrentFM.BisDate.Value.Day);
                    bisdialog.Show();
                }
                else
                {
                    var heute = DateTimeOffset.Now;

                    var bisdialog = new DatePickerDialog(Activity, OnBisDateSet, heute.Year, heute.Month - 1, heute.Day);
                    bisdialog.Show();
                }
            };
            SetupSetterBinding<DateTimeOffset, EditText>(bisDateText, Logic, "CurrentFM.BO.Bis",
               (datum, et) =>
               {
                   et.Text = _dateTimeCnv.Convert(datum, "date");
               });

            // End time field, following the same pattern as the end date: seeded from
            // CurrentFM.Bis when set, otherwise from the current hour and minute.
            Android.Widget.EditText bisTimeText = FindViewById<Android.Widget.EditText>(Resource.Id.dtBisTime);
            bisTimeText.Click += (sender, e) =>
            {
                if (Logic.CurrentFM.Bis.HasValue)
                {
                    var bisTimeDialog = new TimePickerDialog(Activity, OnBisTimeSet, Logic.CurrentFM.Bis.Value.Hour, Logic.CurrentFM.Bis.Value.Minute, true);
                    bisTimeDialog.Show();
                }
                else
                {
                    var heute = DateTimeOffset.Now;

                    var bisTimeDialog = new TimePickerDialog(Activity, OnBisTimeSet, heute.Hour, heute.Minute, true);
                    bisTimeDialog.Show();

                }

            };

            SetupSetterBinding<DateTimeOffset, EditText>(bisTimeText, Logic, "CurrentFM.BO.Bis",
               (datum, et) =>
               {
                   et.Text = _dateTimeCnv.Convert(datum, "time");
               });

            // Next review date: seeded from UberprufungDate when it has a value, otherwise today,
            // and written back through OnUPDateSet.
            Android.Widget.EditText uberprufungDatePicker = FindViewById<Android.Widget.EditText>(Resource.Id.dtNaechstePruefung);
            uberprufungDatePicker.Click += (sender, e) =>
            {
                if (Logic.CurrentFM.UberprufungDate.HasValue)
                {
                    var datedialog = new DatePickerDialog(Activity, OnUPDateSet, Logic.CurrentFM.UberprufungDate.Value.Year, Logic.CurrentFM.UberprufungDate.Value.Month - 1, Logic.CurrentFM.UberprufungDate.Value.Day);
                    datedialog.Show();
                }
                else
                {
                    var heute = DateTimeOffset.Now;

                    var datedialog = new DatePickerDialog(Activity, OnUPDateSet, heute.Year, heute.Month - 1, heute.Day);
                    datedialog.Show();
                }

            };
            SetupSetterBinding<DateTimeOffset, EditText>(uberprufungDatePicker, Logic, "CurrentFM.BO.UberprufungDatum",
               (datum, et) =>
               {
                   et.Text = _dateTimeCnv.Convert(datum, "date");
               });

            Android.Widget.EditText uberprufungTimePicker = FindViewById<Android.Widget.EditText>(Resource.Id.dtNaechstePruefungTime);
            // Next review time: the check uses UberprufungDate while the seed hour and minute come
            // from UberprufungDatum; with no value the picker starts at the current time.
            uberprufungTimePicker.Click += (sender, e) =>
            {
                if (Logic.CurrentFM.UberprufungDate.HasValue)
                {
                    var timedialog = new TimePickerDialog(Activity, OnUPTimeSet, Logic.CurrentFM.UberprufungDatum.Value.Hour, Logic.CurrentFM.UberprufungDatum.Value.Minute, true);
                    timedialog.Show();
                }
                else
                {
                    var heute = DateTimeOffset.Now;

                    var timedialog = new TimePickerDialog(Activity, OnUPTimeSet, heute.Hour, heute.Minute, true);
                    timedialog.Show();
                }

            };
            SetupSetterBinding<DateTimeOffset, EditText>(uberprufungTimePicker, Logic, "CurrentFM.BO.UberprufungDatum",
               (datum, et) =>
               {
                   et.Text = _dateTimeCnv.Convert(datum, "time");
               });

            // Each lookup spinner lists the given logic list and binds the selected entry's ID to
            // a BO ID field; each one sits next to a free-text comment bound to the matching
            // Bemerkung field.
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbEinschrGrund), Logic.EmGrundList, Logic, "CurrentFM.BO.EinschrGrundID", true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbEinschrGrundKommentar), Logic, "CurrentFM.BO.EinschrGrundBemerkung");

            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbEinschrArt), Logic.EmArtList, Logic, "CurrentFM.BO.EinschrArtID", true);
            SetupEditTextBinding(FindViewById<Android.Widget.EditText>(Resource.Id.tbEinschrArtKommentar), Logic, "CurrentFM.BO.EinschrArtBemerkung");

            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbEinwilligung), Logic.EmEinwillList, Logic, "CurrentFM.BO.EinschrEinwillID", true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbEinwilligungKomm), Logic, "CurrentFM.BO.EinschrEinwillBemerkung");

            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbOrt), Logic.EmEinwillOrtList, Logic, "CurrentFM.BO.EinschrEinwillOrtID", true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbOrtKomment), Logic, "CurrentFM.BO.EinschrEinwillOrtBemerkung");

            // Behaviour field: its text shows the read-only summary CurrentFM.VerhaltenInfo, but
            // editing happens through Verhalten_Click, which replaces BO.VerhaltenIDs.
            Android.Widget.EditText txtbsp_Verhalten = FindViewById<Android.Widget.EditText>(Resource.Id.txt_bsp_verhalten);
            SetupEditTextBinding(txtbsp_Verhalten, Logic, "CurrentFM.VerhaltenInfo");
            txtbsp_Verhalten.Click += Verhalten_Click;
            // This overload binds to the SaveCommand object and its "Enabled" property directly;
            // the same field gets another binding through the "SaveCommand.Enabled" path further
            // down.
            SetupViewEnabledBinding(txtbsp_Verhalten, Logic.SaveCommand, "Enabled", false);

            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbKomment), Logic, "CurrentFM.BO.VerhaltenBemerkung");

            // Causes field, built the same way: summary text from UrsacheInfo, changed through
            // Ursachen_Click.
            Android.Widget.EditText txtbsp_ursachen = FindViewById<Android.Widget.EditText>(Resource.Id.txt_bsp_ursachen);
            SetupEditTextBinding(txtbsp_ursachen, Logic, "CurrentFM.UrsacheInfo");
            txtbsp_ursachen.Click += Ursachen_Click;
            SetupViewEnabledBinding(txtbsp_ursachen, Logic.SaveCommand, "Enabled", false);

            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tb_ursachen_komment), Logic, "CurrentFM.BO.UrsacheBemerkung");

            // Alternatives field, built the same way: summary text from AlternativeInfo, changed
            // through Alternativen_Click.
            Android.Widget.EditText txt_bsp_prufung = FindViewById<Android.Widget.EditText>(Resource.Id.txt_bsp_prufung);
            SetupEditTextBinding(txt_bsp_prufung, Logic, "CurrentFM.AlternativeInfo");
            txt_bsp_prufung.Click += Alternativen_Click;
            SetupViewEnabledBinding(txt_bsp_prufung, Logic.SaveCommand, "Enabled", false);

            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tb_prufung_komment), Logic, "CurrentFM.BO.AlternativeBemerkung");

            // Accompanying measures field, built the same way: summary text from
            // BeglMassnahmeInfo, changed through BeglMassnahmen_Click.
            Android.Widget.EditText txt_bsp_massnahmen = FindViewById<Android.Widget.EditText>(Resource.Id.txt_bsp_begmaßnahmen);
            SetupEditTextBinding(txt_bsp_massnahmen, Logic, "CurrentFM.BeglMassnahmeInfo");
            txt_bsp_massnahmen.Click += BeglMassnahmen_Click;
            SetupViewEnabledBinding(txt_bsp_massnahmen, Logic.SaveCommand, "Enabled", false);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tb_mass_komment), Logic, "CurrentFM.BO.BeglMassnahmeBemerkung");

            // Each input of the general tab is enabled only while SaveCommand is enabled, so when
            // saving is not allowed the whole tab is read-only, including the click targets that
            // open pickers and dialogs.
            SetupViewEnabledBinding(FindViewById<Android.Widget.EditText>(Resource.Id.dtVon), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Android.Widget.EditText>(Resource.Id.dtVonTime), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Android.Widget.EditText>(Resource.Id.dtBis), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Android.Widget.EditText>(Resource.Id.dtBisTime), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Android.Widget.EditText>(Resource.Id.dtNaechstePruefung), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Android.Widget.EditText>(Resource.Id.dtNaechstePruefungTime), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbEinschrGrund), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Android.Widget.EditText>(Resource.Id.tbEinschrGrundKommentar), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Android.Widget.Spinner>(Resource.Id.cbEinschrArt), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Android.Widget.EditText>(Resource.Id.tbEinschrArtKommentar), Logic, "SaveCommand.Enabled");

            SetupViewEnabledBinding(FindViewById<Android.Widget.Spinner>(Resource.Id.cbEinwilligung), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Android.Widget.EditText>(Resource.Id.tbEinwilligungKomm), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Android.Widget.Spinner>(Resource.Id.cbOrt), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Android.Widget.EditText>(Resource.Id.tbOrtKomment), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Android.Widget.EditText>(Resource.Id.txt_bsp_verhalten), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Android.Widget.EditText>(Resource.Id.tbKomment), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Android.Widget.EditText>(Resource.Id.txt_bsp_ursachen), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Android.Widget.EditText>(Resource.Id.tb_ursachen_komment), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Android.Widget.EditText>(Resource.Id.txt_bsp_prufung), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Android.Widget.EditText>(Resource.Id.tb_prufung_komment), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Android.Widget.EditText>(Resource.Id.txt_bsp_begmaßnahmen), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Android.Widget.EditText>(Resource.Id.tb_mass_komment), Logic, "SaveCommand.Enabled");

            // Enhanced
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbEinschrUnterschrift1), Logic.EmUnterschriftList, Logic, "CurrentFM.BO.EinschrUnterschrift1ID", true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tb1), Logic, "CurrentFM.BO.EinschrUnterschrift1Name");

            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbEinschrUnterschrift2), Logic.EmUnterschriftList, Logic, "CurrentFM.BO.EinschrUnterschrift2ID", true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tb2), Logic, "CurrentFM.BO.EinschrUnterschrift2Name");

            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbEinschrUnterschrift3), Logic.EmUnterschriftList, Logic, "CurrentFM.BO.EinschrUnterschrift3ID", true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tb3), Logic, "CurrentFM.BO.EinschrUnterschrift3Name");

            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbEinschrUnterschrift4), Logic.EmUnterschriftList, Logic, "CurrentFM.BO.EinschrUnterschrift4ID", true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tb4), Logic, "CurrentFM.BO.EinschrUnterschrift4Name");

            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbEinschrUnterschrift5), Logic.EmUnterschriftList, Logic, "CurrentFM.BO.EinschrUnterschrift5ID", true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tb5), Logic, "CurrentFM.BO.EinschrUnterschrift5Name");

            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbEinschrUnterschrift6), Logic.EmUnterschriftList, Logic, "CurrentFM.BO.EinschrUnterschrift6ID", true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tb6), Logic, "CurrentFM.BO.EinschrUnterschrift6Name");

            // The signature inputs follow SaveCommand.Enabled in the same way as the general tab.
            SetupViewEnabledBinding(FindViewById<Android.Widget.Spinner>(Resource.Id.cbEinschrUnterschrift1), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Android.Widget.EditText>(Resource.Id.tb1), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Android.Widget.Spinner>(Resource.Id.cbEinschrUnterschrift2), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Android.Widget.EditText>(Resource.Id.tb2), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Android.Widget.Spinner>(Resource.Id.cbEinschrUnterschrift3), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Android.Widget.EditText>(Resource.Id.tb3), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Android.Widget.Spinner>(Resource.Id.cbEinschrUnterschrift4), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Android.Widget.EditText>(Resource.Id.tb4), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Android.Widget.Spinner>(Resource.Id.cbEinschrUnterschrift5), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Android.Widget.EditText>(Resource.Id.tb5), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Android.Widget.Spinner>(Resource.Id.cbEinschrUnterschrift6), Logic, "SaveCommand.Enabled");
            SetupViewEnabledBinding(FindViewById<Android.Widget.EditText>(Resource.Id.tb6), Logic, "SaveCommand.Enabled");

            // The switch binds to PBOn on the logic object; the event spinner and comment below
            // bind into CurrentFM.Pflegebericht.BO.
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swEintragPB), Logic, "PBOn");
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbEreignis), Logic.EreignisList, Logic, "CurrentFM.Pflegebericht.BO.EreignisCode", true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbErg_Komment), Logic, "CurrentFM.Pflegebericht.BO.EreignisBemerkung");
            // The tab type spinner uses a dedicated binding helper rather than
            // SetupSpinnerLookUpBinding, over ReiterTypList and BO.ReiterTypID.
            SetupSpinnerReiterTypBinding(FindViewById<Spinner>(Resource.Id.reiterTypSpinner), Logic.ReiterTypList, Logic, "CurrentFM.BO.ReiterTypID", true);

            SetupViewEnabledBinding(FindViewById<Android.Widget.Switch>(Resource.Id.swEintragPB), Logic, "SaveCommand.Enabled");
            // The event spinner is enabled only when PflegeberichtFS.Enabled and
            // SaveCommand.Enabled are both true. Either property may change on its own, so there
            // is one binding per property, and each recomputes the result from both. For example,
            // when SaveCommand turns true while PflegeberichtFS is false, the second setter gives
            // true && false and the spinner stays disabled.
            SetupSetterBinding<bool, Spinner>(FindViewById<Android.Widget.Spinner>(Resource.Id.cbEreignis), Logic, "PflegeberichtFS.Enabled",
                (pfs, et) =>
                {
                    et.Enabled = pfs && Logic.SaveCommand.Enabled;
                });
            SetupSetterBinding<bool, Spinner>(FindViewById<Android.Widget.Spinner>(Resource.Id.cbEreignis), Logic, "SaveCommand.Enabled",
                (se, et) =>
                {
                    et.Enabled = se && Logic.PflegeberichtFS.Enabled;
                });
            // Visibility of the event spinner and its label is tracked separately from enabling,
            // through PBEreignisFS.Visible.
            SetupViewVisibilityBinding(FindViewById<Android.Widget.Spinner>(Resource.Id.cbEreignis), Logic, "PBEreignisFS.Visible");
            SetupViewVisibilityBinding(FindViewById<Android.Widget.TextView>(Resource.Id.lblEreignis), Logic, "PBEreignisFS.Visible");


            // The event comment uses the same two-binding AND rule as the event spinner.
            SetupSetterBinding<bool, EditText>(FindViewById<Android.Widget.EditText>(Resource.Id.tbErg_Komment), Logic, "PflegeberichtFS.Enabled",
                (pfs, et) =>
                {
                    et.Enabled = pfs && Logic.SaveCommand.Enabled;
                });
            SetupSetterBinding<bool, EditText>(FindViewById<Android.Widget.EditText>(Resource.Id.tbErg_Komment), Logic, "SaveCommand.Enabled",
                (se, et) =>
                {
                    et.Enabled = se && Logic.PflegeberichtFS.Enabled;
                });

            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.reiterTypSpinner), Logic, "SaveCommand.Enabled");

        }

        /// <summary>
        /// Opens the multi-select dialog for behaviours. Choices are the active entries of the
        /// EmVerhalt lookup cache, as (ID, Bezeichnung) pairs, and CurrentFM.VerhaltenIDs is
        /// preselected. On Ok the selected IDs are joined with commas into BO.VerhaltenIDs:
        /// selecting 3, 7 and 12 stores "3,7,12", and selecting none stores an empty string. Any
        /// other result leaves the stored IDs as they were.
        /// </summary>
        private async void Verhalten_Click(object sender, EventArgs e)
        {
            var args = new MultipleItemSelectionArgs(EDKMApplication.Current.GetStringTranslation("FreiheitMassnahmenEditView_Verhalten", "Verhalten"),
                EDKMApplication.Current.GetLookUpItemCache(LookUpTypeEnum.EmVerhalt).ActiveItems
                    .Select(x => new Tuple<int, string>(x.ID, x.BO.Bezeichnung)),
                    Logic.CurrentFM.VerhaltenIDs.ToList());

            // A new dialog is built on every click and awaited, so the assignment below runs only
            // after the user closes it.
            var dialog = new MultipleItemSelectionDialog_Phone(Activity);
            var result = await dialog.ShowDialogAsync(args);
            if (result.Result == DialogResultEnum.Ok)
            {
                Logic.CurrentFM.BO.VerhaltenIDs = string.Join(",", result.Data.SelectedItems);
            }
        }
        /// <summary>
        /// Same flow as Verhalten_Click, for causes from the EmUrsache lookup, writing
        /// BO.UrsacheIDs.
        /// </summary>
        private async void Ursachen_Click(object sender, EventArgs e)
        {
            var args = new MultipleItemSelectionArgs(EDKMApplication.Current.GetStringTranslation("FreiheitMassnahmenEditView_Ursache", "Ursachen"),
                EDKMApplication.Current.GetLookUpItemCache(LookUpTypeEnum.EmUrsache).ActiveItems
                .Select(x => new Tuple<int, string>(x.ID, x.BO.Bezeichnung)),
                    Logic.CurrentFM.UrsacheIDs.ToList());

            var dialog = new MultipleItemSelectionDialog_Phone(Activity);
            var result = await dialog.ShowDialogAsync(args);
            if (result.Result == DialogResultEnum.Ok)
            {
                Logic.CurrentFM.BO.UrsacheIDs = string.Join(",", result.Data.SelectedItems);
            }
        }

        /// <summary>
        /// Same flow, for alternatives from the EmAlternative lookup, writing BO.AlternativeIDs.
        /// </summary>
        private async void Alternativen_Click(object sender, EventArgs e)
        {
            var args = new MultipleItemSelectionArgs(EDKMApplication.Current.GetStringTranslation("FreiheitMassnahmenEditView_Alternative", "Alternativen"),
                EDKMApplication.Current.GetLookUpItemCache(LookUpTypeEnum.EmAlternative).ActiveItems
                .Select(x => new Tuple<int, string>(x.ID, x.BO.Bezeichnung)),
                    Logic.CurrentFM.AlternativeIDs.ToList());

            var dialog = new MultipleItemSelectionDialog_Phone(Activity);
            var result = await dialog.ShowDialogAsync(args);
            if (result.Result == DialogResultEnum.Ok)
            {
                Logic.CurrentFM.BO.AlternativeIDs = string.Join(",", result.Data.SelectedItems);
            }
        }

        /// <summary>
        /// Same flow, for accompanying measures from the EmBeglMassname lookup, writing
        /// BO.BeglMassnahmeIDs.
        /// </summary>
        private async void BeglMassnahmen_Click(object sender, EventArgs e)
        {
            var args = new MultipleItemSelectionArgs(EDKMApplication.Current.GetStringTranslation("FreiheitMassnahmenEditView_BeglMassnahmen", "Begleitende Massnahmen"),
                EDKMApplication.Current.GetLookUpItemCache(LookUpTypeEnum.EmBeglMassname).ActiveItems
                .Select(x => new Tuple<int, string>(x.ID, x.BO.Bezeichnung)),
                    Logic.CurrentFM.BeglMassnahmeIDs.ToList());

            var dialog = new MultipleItemSelectionDialog_Phone(Activity);
            var result = await dialog.ShowDialogAsync(args);
            if (result.Result == DialogResultEnum.Ok)
            {
                Logic.CurrentFM.BO.BeglMassnahmeIDs = string.Join(",", result.Data.SelectedItems);
            }
        }

        /// <summary>
        /// Picker callback for the start date. It sets only the date part through VonDate, so it
        /// works separately from the time picker.
        /// </summary>
        void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            Logic.CurrentFM.VonDate = e.Date;
        }

        /// <summary>
        /// Builds the start time from the picker's hour and minute with seconds set to zero, for
        /// example 14:30 becomes TimeSpan 14:30:00. It is stored through VonTime, separately from
        /// the date part.
        /// </summary>
        void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            Logic.CurrentFM.VonTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }

        /// <summary>
        /// Stores the chosen end date; after this BisDate has a value, so the next click seeds the
        /// picker from it instead of today.
        /// </summary>
        void OnBisDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            Logic.CurrentFM.BisDate = e.Date;
        }

        /// <summary>
        /// End time as a TimeSpan with zero seconds, stored through BisTime.
        /// </summary>
        void OnBisTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            Logic.CurrentFM.BisTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }

        /// <summary>
        /// Stores the chosen next review date through UberprufungDate.
        /// </summary>
        void OnUPDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            Logic.CurrentFM.UberprufungDate = e.Date;
        }

        /// <summary>
        /// Next review time as a TimeSpan with zero seconds, stored through UberprufungTime.
        /// </summary>
        void OnUPTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            Logic.CurrentFM.UberprufungTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }

        /// <summary>
        /// Converters are static, so one instance of each is shared by every instance of this
        /// fragment. _dateTimeCnv is called with "date" or "time" to pick which part of a
        /// DateTimeOffset to render.
        /// </summary>
        static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
        static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();
        /// <summary>
        /// Turns the record number into text for the lblNrDetail binding.
        /// </summary>
        static IntToStringConverter _intCnv = new IntToStringConverter();
    }
}
