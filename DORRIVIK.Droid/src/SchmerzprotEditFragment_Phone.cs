/*
 * Android phone screen for editing one pain protocol record held by SchmerzprotEditVL as
 * Logic.CurrentSCHMPROT. OnCreateRootView inflates a four-tab layout and caches the tab buttons,
 * which OnCustomizeControls later relabels, so the root view must exist before customizing.
 * OnCreateBindings then wires every input to a property path under CurrentSCHMPROT and ties each
 * input's Enabled state to SaveCommand.Enabled, so the form becomes read-only whenever saving is
 * off. A tap on the wound map converts the touch point into a fixed 370 by 500 coordinate grid on
 * the record, and GetWundMarginParams converts it back to pixels to place the marker. Date and
 * time pickers write their results back into the same record.
 */
#pragma warning disable CS1591

using Android.Content;
using Android.Views;
using Android.App;
using Android.OS;
using Android.Widget;
using Java.Lang;
using System;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Mobile;

using Zendanix.Belmerel.Android;
using AndroidX.Fragment.App;
using Xamarin.Essentials;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// AdjustPan shifts the window so the focused field stays visible above the soft keyboard
    /// without resizing the layout, and StateUnchanged keeps the keyboard as it was when the screen
    /// appears. The second attribute registers this view under the key "SCHMERZPROTOKOLL_EDIT" for
    /// the phone form on Android.
    /// </summary>
    [Activity(Label = "DORRIVIKDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = Android.Views.SoftInput.AdjustPan | Android.Views.SoftInput.StateUnchanged)]
    [ViewRegistration("SCHMERZPROTOKOLL_EDIT", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
    public class SchmerzprotEditFragment_Phone : DORRIVIKFragmentBase
    {
        /// <summary>
        /// Static, so every instance of this screen shares them. The date converter formats the
        /// date and time fields, the decimal converter handles VAS and ECPA, and the int-to-string
        /// converter shows the wound number.
        /// </summary>
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        private static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
        private static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();
        private static IntToStringConverter _intToStringCnv = new IntToStringConverter();

        /// <summary>
        /// Kept as fields because OnCustomizeControls relabels these buttons after OnCreateRootView
        /// has looked them up; each is paired with the content view of the same tab below.
        /// </summary>
        private Button _TabGeneralButton;
        private Button _TabWundMapButton;
        private Button _TabEnhancedButton;
        private Button _TabOptionsButton;

        private View _vTabGeneral;
        private View _vTabWundMap;
        private View _vTabEnhanced;
        private View _vTabOptions;



        /// <summary>
        /// The object returned here becomes base.Logic, which the Logic property below casts back
        /// to SchmerzprotEditVL.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new SchmerzprotEditVL();
        }

        /// <summary>
        /// Hides the base property with a typed one so the bindings can reach members such as
        /// CurrentSCHMPROT and SaveCommand directly; the cast fails if base.Logic is any other
        /// type.
        /// </summary>
        protected new SchmerzprotEditVL Logic
        {
            get { return (SchmerzprotEditVL)base.Logic; }
        }
        #region Layout

        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            // Inflated without a parent, so the root's own layout_ attributes are not applied
            // here.
            var root = inflater.Inflate(Resource.Layout.screen_schmerzprot_edit_phone, null);

            _TabGeneralButton = root.FindViewById<Button>(Resource.Id.tabGeneralButton);
            _TabWundMapButton = root.FindViewById<Button>(Resource.Id.tabWundMapButton);
            _TabEnhancedButton = root.FindViewById<Button>(Resource.Id.tabEnhancedButton);
            _TabOptionsButton = root.FindViewById<Button>(Resource.Id.tabOptionsButton);

            _vTabGeneral = root.FindViewById<View>(Resource.Id.vTabGeneral);
            _vTabWundMap = root.FindViewById<View>(Resource.Id.vTabWundMap);
            _vTabEnhanced = root.FindViewById<View>(Resource.Id.vTabEnhanced);
            _vTabOptions = root.FindViewById<View>(Resource.Id.vTabOptions);

            // Pairs each tab button with the view it shows; the four pairs are passed in the order
            // the tabs appear.
            RegisterTabs(
                (_TabGeneralButton, _vTabGeneral),
                (_TabWundMapButton, _vTabWundMap),
                (_TabEnhancedButton, _vTabEnhanced),
                (_TabOptionsButton, _vTabOptions)
            );

            //fügt der Wundmap ein Klick-Event hinzu
            root.FindViewById<LinearLayout>(Resource.Id.llWund).Touch += llWund_Touch;

            // The wound map's Touch handler has just been attached above, so taps are handled from
            // the first display on.
            return root;
        }

        //Touch-Event Wundfenster, die Position der Wunde wird ermittelt und gesetzt
        private void llWund_Touch(object sender, View.TouchEventArgs e)
        {
            // Taps only move the wound marker while saving is enabled; on a read-only record the
            // touch is ignored. The action type is not checked, so every touch event, including
            // moves, repositions the marker.
            if (Logic.SaveCommand.Enabled)
            {
                // Coordinates are in pixels relative to the wound map view.
                var x = e.Event.GetX();
                var y = e.Event.GetY();

                var llWundmap = FindViewById<LinearLayout>(Resource.Id.llWund);
                // Scales the pixel position to a fixed 370-wide grid using the width from the
                // layout parameters, not the measured width. Example: width 740, touch at x 370
                // gives 370 * 370 / 740 = 185; the cast truncates any fraction.
                Logic.CurrentSCHMPROT.BO.WundX = (int)(x * 370 / llWundmap.LayoutParameters.Width);
                // Same scaling against a 500-high grid. Example: height 1000, touch at y 250 gives
                // 250 * 500 / 1000 = 125.
                Logic.CurrentSCHMPROT.BO.WundY= (int)(y * 500 / llWundmap.LayoutParameters.Height);
               
                // The marker TextView is moved by converting the stored grid values back to
                // pixels, so its position goes through the same rounding as a reloaded record.
                var txt = FindViewById<TextView>(Resource.Id.function);
                txt.LayoutParameters = GetWundMarginParams(llWundmap, txt, Logic.CurrentSCHMPROT.BO.WundX.Value, Logic.CurrentSCHMPROT.BO.WundY.Value);
                // The marker may still be hidden because a record without coordinates sets it to
                // Gone in the binding below, so it is shown explicitly after the first tap.
                txt.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Labels pass a text key and fallback text plus a dialog and element name; input controls
        /// pass null for the text and only name their dialog element. Several controls share one
        /// element name, such as "dtDatum" for all four date and time fields, and are customized
        /// under that entry.
        /// </summary>
        protected override void OnCustomizeControls()
        {
            // Base customization runs first so the calls below can adjust its result.
            base.OnCustomizeControls();

            UICustMgr.CustomizeElement(
            this,
            FindViewById<TextView>(Resource.Id.tvSchmerzprotEditView_WundNr),
            "SchmerzprotEditView_WundNr", "Wund Nr.", null, null, null, false, false);

            // These four calls relabel the tab buttons cached in OnCreateRootView; they would get
            // null if that method had not run yet.
            UICustMgr.CustomizeElement(
            this,
            _TabGeneralButton,
            "SchmerzprotEditView_Allgemeine", "General", null, null, null, false, false);

            UICustMgr.CustomizeElement(
            this,
            _TabEnhancedButton,
            "SchmerzprotEditView_Enhanced", "Enhanced", null, null, null, false, false);

            UICustMgr.CustomizeElement(
            this,
            _TabWundMapButton,
            "SchmerzprotEditView_Wund", "Wund", null, null, null, false, false);

            UICustMgr.CustomizeElement(
            this,
            _TabOptionsButton,
            "SchmerzprotEditView_Optionen", "Options", null, null, null, false, false);


            UICustMgr.CustomizeElement(
            this,
            FindViewById<TextView>(Resource.Id.tvSchmerzprotEditView_Datum),
            "SchmerzprotEditView_Datum", "Date:", "SchmerzProtokollDialog", "lblDatum", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<EditText>(Resource.Id.dtDatum),
            null, null, "SchmerzProtokollDialog", "dtDatum", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<EditText>(Resource.Id.dtTime),
            null, null, "SchmerzProtokollDialog", "dtDatum", null, false, false);


            UICustMgr.CustomizeElement(
            this,
            FindViewById<TextView>(Resource.Id.tvSchmerzprotEditView_Bis),
            "SchmerzprotEditView_Bis", "Bis:", "SchmerzProtokollDialog", "lblDatum", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<EditText>(Resource.Id.dtBisDate),
            null, null, "SchmerzProtokollDialog", "dtDatum", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<EditText>(Resource.Id.dtBisTime),
            null, null, "SchmerzProtokollDialog", "dtDatum", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<TextView>(Resource.Id.tvSchmerzprotEditView_SchmerzenSeit),
            "SchmerzprotEditView_SchmerzenSeit", "Schmerzen seit:", "SchmerzProtokollDialog", "cdotLabel1", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<EditText>(Resource.Id.tbSchmerzenSeit),
            null, null, "SchmerzProtokollDialog", "dtValid", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<TextView>(Resource.Id.tvSchmerzprotEditView_Hauptschmerzen),
            "SchmerzprotEditView_Hauptschmerzen", "Hauptschmerzen:", "SchmerzProtokollDialog", "lblHerkunft", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<Spinner>(Resource.Id.spinhauptschmerz),
            null, null, "SchmerzProtokollDialog", "cbhauptschmerz", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<TextView>(Resource.Id.tvSchmerzprotEditView_HauptschmerzenKommentar),
            "SchmerzprotEditView_HauptschmerzenKommentar", "Beschreibung der Hauptschmerzen:", "SchmerzProtokollDialog", "lblKontaktKomm", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<EditText>(Resource.Id.tbKommentarHauptSchmerz),
            null, null, "SchmerzProtokollDialog", "tbhauptschmerz_bez", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<TextView>(Resource.Id.tvSchmerzprotEditView_Intensitat),
            "SchmerzprotEditView_Intensitat", "Intensitat:", "SchmerzProtokollDialog", "cdotLabel2", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<TextView>(Resource.Id.tvSchmerzprotEditView_VAS),
            "SchmerzprotEditView_VAS", "VAS Numerisch:", "SchmerzProtokollDialog", "lblVas", null, false, false);

            // Kept in a local because the same field is handed to both the customization and the
            // numeric value browser.
            var tbVAS = FindViewById<EditText>(Resource.Id.tbVAS);
            UICustMgr.CustomizeElement(
            this,
            tbVAS,
            null, null, "SchmerzProtokollDialog", "tbVas", null, false, false);
            // Gets the same 0, 500, 1, 1 arguments as the ECPA field below, so both numeric score
            // fields are set up alike.
            SetupNumericValueBrowser(tbVAS, 0, 500, 1, 1, "SchmerzprotEditView_VAS", 
            "VAS Numerisch:", 
            "SchmerzProtokollDialog", "lblVas", null, null);


            UICustMgr.CustomizeElement(
            this,
            FindViewById<TextView>(Resource.Id.tvSchmerzprotEditView_ECPA),
            "SchmerzprotEditView_ECPA", "ECPA:", "SchmerzProtokollDialog", "cdotLabel3", null, false, false);

            var tbEcpa = FindViewById<EditText>(Resource.Id.tbEcpa);
            UICustMgr.CustomizeElement(
            this,
            tbEcpa,
            null, null, "SchmerzProtokollDialog", "tbEcpa", null, false, false);
            // Mirrors the VAS setup, reusing the ECPA label's key and element name for the
            // browser.
            SetupNumericValueBrowser(tbEcpa, 0, 500, 1, 1, "SchmerzprotEditView_ECPA", 
            "ECPA:", 
            "SchmerzProtokollDialog", "cdotLabel3", null, null);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<TextView>(Resource.Id.tvSchmerzprotEditView_DauerSchmerz),
            "SchmerzprotEditView_DauerSchmerz", "EDauer des Schmerzesund wann tritt er auf:", "SchmerzProtokollDialog", "lblSchmerzdau", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<EditText>(Resource.Id.tbDauerDesSchmerzes),
            null, null, "SchmerzProtokollDialog", "tbSchmerzdau", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<TextView>(Resource.Id.tvSchmerzprotEditView_Schmerzausl),
            "SchmerzprotEditView_Schmerzausl", "Schmerzauslos. Fakt:", "SchmerzProtokollDialog", "cdotLabel9", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<Spinner>(Resource.Id.spinSchmerzauslos),
            null, null, "SchmerzProtokollDialog", "cbSchmerzaus", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<TextView>(Resource.Id.tvSchmerzprotEditView_SchmerzauslKomment),
            "SchmerzprotEditView_SchmerzauslKomment", "Kommentar zu Schmerzauslos. Fakt:", "SchmerzProtokollDialog", "lblSchmerzausKommentar", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<EditText>(Resource.Id.tbKommSchmerzauslos),
            null, null, "SchmerzProtokollDialog", "tbSchmerzausKommentar", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<TextView>(Resource.Id.tvSchmerzprotEditView_Schmerzlind),
            "SchmerzprotEditView_Schmerzlind", "Schmerzlind. Fakt:", "SchmerzProtokollDialog", "cdotLabel9", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<Spinner>(Resource.Id.spinLinderndeFaktoren),
            null, null, "SchmerzProtokollDialog", "tbSchmerzlinKommentar", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<TextView>(Resource.Id.tvSchmerzprotEditView_SchmerzlindKomment),
            "SchmerzprotEditView_SchmerzlindKomment", "Kommentar zu Schmerlind. Fakt:", "SchmerzProtokollDialog", "lblFragen", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<EditText>(Resource.Id.tbKommSchmerzlind),
            null, null, "SchmerzProtokollDialog", "tbSchmerzlinKommentar", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<TextView>(Resource.Id.cdotLabel6),
            "SchmerzprotEditView_Gastrointestinal", "Gastrointestinal", "SchmerzProtokollDialog", "cdotLabel6", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<TextView>(Resource.Id.ckNausea),
            "SchmerzprotEditView_Nausea", "Nausea", "SchmerzProtokollDialog", "ckNausea", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<Switch>(Resource.Id.swNausea),
            null, null, "SchmerzProtokollDialog", "ckNausea", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<TextView>(Resource.Id.ckEmesis),
            "SchmerzprotEditView_Emesis", "Emesis", "SchmerzProtokollDialog", "ckEmesis", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<Switch>(Resource.Id.swEmesis),
            null, null, "SchmerzProtokollDialog", "ckEmesis", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<TextView>(Resource.Id.ckKonstipation),
            "SchmerzprotEditView_Konstipation", "Konstipation", "SchmerzProtokollDialog", "ckKonstipation", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<Switch>(Resource.Id.swKonstipation),
            null, null, "SchmerzProtokollDialog", "ckKonstipation", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<TextView>(Resource.Id.cdotLabel7),
            "SchmerzprotEditView_Zentral", "Gastrointestinal", "SchmerzProtokollDialog", "cdotLabel7", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<TextView>(Resource.Id.ckBenommenheit),
            "SchmerzprotEditView_Benomenheit", "Benommenheit", "SchmerzProtokollDialog", "ckBenomm", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<Switch>(Resource.Id.swBenommenheit),
            null, null, "SchmerzProtokollDialog", "ckBenomm", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<TextView>(Resource.Id.ckHalluzinationen),
            "SchmerzprotEditView_Halluzinationen", "Halluzinationen", "SchmerzProtokollDialog", "ckHaluz", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<Switch>(Resource.Id.swHalluzinationen),
            null, null, "SchmerzProtokollDialog", "ckHaluz", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<TextView>(Resource.Id.cdotLabel8),
            "SchmerzprotEditView_Psychosozial", "Psychosozial", "SchmerzProtokollDialog", "ckHaluz", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<TextView>(Resource.Id.ctAngst),
            "SchmerzprotEditView_Angst", "Angst", "SchmerzProtokollDialog", "ckAngst", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<Switch>(Resource.Id.swAngst),
            null, null, "SchmerzProtokollDialog", "ckAngst", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<TextView>(Resource.Id.ckDepressionen),
            "SchmerzprotEditView_Depression", "Depression", "SchmerzProtokollDialog", "ckDepr", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<Switch>(Resource.Id.swDepressionen),
            null, null, "SchmerzProtokollDialog", "ckDepr", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<TextView>(Resource.Id.cdotLabel11),
            "SchmerzprotEditView_AndereSymptome", "Andere Symptome", "SchmerzProtokollDialog", "cdotLabel11", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<TextView>(Resource.Id.ckSchlafrig),
            "SchmerzprotEditView_Schlafrig", "Schlafrig", "SchmerzProtokollDialog", "ckSchlaf", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<Switch>(Resource.Id.swSchlafrig),
            null, null, "SchmerzProtokollDialog", "ckSchlaf", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<TextView>(Resource.Id.ckAktivitaet),
            "SchmerzprotEditView_Aktivitat", "Aktivität", "SchmerzProtokollDialog", "ckAktivitaet", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<Switch>(Resource.Id.swAktivitaet),
            null, null, "SchmerzProtokollDialog", "ckAktivitaet", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<TextView>(Resource.Id.cdotLabel4),
            "SchmerzprotEditView_BegleitKommentar", "Kommentar zu Begleiterscheinungen:", "SchmerzProtokollDialog", "cdotLabel4", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<EditText>(Resource.Id.tbBegleiterschKommentar),
            null, null, "SchmerzProtokollDialog", "tbBegleiterschkomentar", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<TextView>(Resource.Id.tvSchmerzprotEditView_Schmerzdurchbruche),
            "SchmerzprotEditView_Schmerzdurchbruche", "Schmerzdurchbrüche:", "SchmerzProtokollDialog", "lblSchmerzdurch", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<EditText>(Resource.Id.tbSchmerzdurchbruche),
            null, null, "SchmerzProtokollDialog", "tbSchmerzdurch", null, false, false);

            // The nursing-report entry controls are customized under a different dialog name than
            // the rest of the screen.
            UICustMgr.CustomizeElement(
            this,
            FindViewById<TextView>(Resource.Id.ckPBEintrag),
            "SchmerzprotEditView_EintragPB", "Entry in Pflegebericht:", "EintragPflegeberichtUserControl", "lblEintragPflegebericht", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<Switch>(Resource.Id.swPBEintrag),
            null, null, "EintragPflegeberichtUserControl", "lblEintragPflegebericht", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<TextView>(Resource.Id.ckEreignis1),
            "SchmerzprotEditView_Ereignis", "Event:", "EintragPflegeberichtUserControl", "tbPflegebericht", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<Spinner>(Resource.Id.spinEreignis),
            null, null, "EintragPflegeberichtUserControl", "tbPflegebericht", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<TextView>(Resource.Id.ckEreignis),
            "SchmerzprotEditView_EreignisKomment", "Event comment:", "EintragPflegeberichtUserControl", "tbPflegebericht", null, false, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<EditText>(Resource.Id.tbPflegebericht),
            null, null, "EintragPflegeberichtUserControl", "tbPflegebericht", null, false, false);


            // The only call in this method that passes true as the first of the two trailing
            // flags.
            UICustMgr.CustomizeElement(
            this,
            FindViewById<TextView>(Resource.Id.tvSchmerzprotEditView_ReiterTyp),
            "SchmerzprotEditView_ReiterTyp", "Reitertyp:", "SchmerzProtokollDialog", "btnSaveReiterType", null, true, false);

            UICustMgr.CustomizeElement(
            this,
            FindViewById<Spinner>(Resource.Id.spinReiterTyp),
            null, null, "SchmerzProtokollDialog", "btnSaveReiterType", null, false, false);
        }

        /// <summary>
        /// Base bindings are created first; every binding here reads property paths through Logic,
        /// so it must already be created.
        /// </summary>
        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            // The progress bar is shown while the view logic reports a long action in progress.
            SetupViewVisibilityBinding(
            FindViewById<ProgressBar>(Resource.Id.progressBar),
            Logic, "LongActionInProgress");

            // Back and save buttons follow their commands, so the save button's state reflects
            // SaveCommand.Enabled, which also locks the inputs below.
            SetupButtonBinding(
            FindViewById<Button>(Resource.Id.goback),
            Logic.GoBackCommand, false);

            SetupButtonBinding(
            FindViewById<Button>(Resource.Id.ctrEdit),
            Logic.SaveCommand, false);


            // The wound number is display-only and shown as text through the int-to-string
            // converter.
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.wundnr), Logic, "CurrentSCHMPROT.BO.WundNr", _intToStringCnv);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbSchmerzenSeit), Logic, "CurrentSCHMPROT.BO.SchmerzenSeit");
            // Lookup spinners take their choices from the logic's list and write the selected ID
            // to the record.
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.spinhauptschmerz), Logic.HauptschmerzList, Logic, "CurrentSCHMPROT.BO.HauptschmerzenID", true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbKommentarHauptSchmerz), Logic, "CurrentSCHMPROT.BO.HauptschmerzenBemerkung");
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.spinSchmerzauslos), Logic.SchmerzauslList, Logic, "CurrentSCHMPROT.BO.SchmerzauslID", true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbKommSchmerzauslos), Logic, "CurrentSCHMPROT.BO.SchmerzauslBemerkung");
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.spinLinderndeFaktoren), Logic.SchmerzlindList, Logic, "CurrentSCHMPROT.BO.SchmerzlindID", true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbKommSchmerzlind), Logic, "CurrentSCHMPROT.BO.SchmerzlindBemerkung");
            // VAS and ECPA are nullable decimals; the decimal converter turns the text into that
            // type and back.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbVAS), Logic, "CurrentSCHMPROT.BO.VAS", _decimalCnv, "decimal?");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbEcpa), Logic, "CurrentSCHMPROT.BO.ECPA", _decimalCnv, "decimal?");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbDauerDesSchmerzes), Logic, "CurrentSCHMPROT.BO.SchmerzDauerBemerkung");

            //Sperren
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbSchmerzenSeit), Logic, "SaveCommand.Enabled", false);
            // Like the field above, each input's Enabled state follows SaveCommand.Enabled, so
            // nothing can be edited while saving is off.
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.spinhauptschmerz), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbKommentarHauptSchmerz), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.spinSchmerzauslos), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbKommSchmerzauslos), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.spinLinderndeFaktoren), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbKommSchmerzlind), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbVAS), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbEcpa), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbDauerDesSchmerzes), Logic, "SaveCommand.Enabled", false);

            // The protocol date and time fields are locked the same way; their pickers open on
            // click.
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtDatum), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtTime), Logic, "SaveCommand.Enabled", false);

            //Allgemeine (Gastrosymptome)
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swNausea), Logic, "CurrentSCHMPROT.BO.IsNausea");
            // Each symptom switch maps to one boolean on the record.
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swEmesis), Logic, "CurrentSCHMPROT.BO.IsEmesis");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swKonstipation), Logic, "CurrentSCHMPROT.BO.IsKonstipation");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swBenommenheit), Logic, "CurrentSCHMPROT.BO.IsBenommenheit");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swHalluzinationen), Logic, "CurrentSCHMPROT.BO.IsHalluzinationen");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swAngst), Logic, "CurrentSCHMPROT.BO.IsAngst");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swDepressionen), Logic, "CurrentSCHMPROT.BO.IsDepression");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swSchlafrig), Logic, "CurrentSCHMPROT.BO.IsSchlafrig");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swAktivitaet), Logic, "CurrentSCHMPROT.BO.IsAktivitat");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbBegleiterschKommentar), Logic, "CurrentSCHMPROT.BO.BegleitErschKommentar");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbSchmerzdurchbruche), Logic, "CurrentSCHMPROT.BO.SchmerzdurchBruche");

            //Sperren
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swNausea), Logic, "SaveCommand.Enabled", false);
            // Locks every symptom switch and comment field together with the save command.
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swEmesis), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swKonstipation), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swBenommenheit), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swHalluzinationen), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swAngst), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swDepressionen), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swSchlafrig), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swAktivitaet), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbBegleiterschKommentar), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbSchmerzdurchbruche), Logic, "SaveCommand.Enabled", false);

            //Pflegebericht
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swPBEintrag), Logic, "PBOn");
            // The event code and comment live on the record's nested nursing report object, not on
            // the record itself.
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.spinEreignis), Logic.EreignisList, Logic, "CurrentSCHMPROT.Pflegebericht.BO.EreignisCode", true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbPflegebericht), Logic, "CurrentSCHMPROT.Pflegebericht.BO.EreignisBemerkung");

            // The tab type spinner uses its own binding helper rather than the lookup binding used
            // for the other spinners.
            SetupSpinnerReiterTypBinding(FindViewById<Spinner>(Resource.Id.spinReiterTyp), Logic.ReiterTypList, Logic, "CurrentSCHMPROT.BO.ReiterTypID", true);

            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swPBEintrag), Logic, "SaveCommand.Enabled", false);
            // Two bindings drive one Enabled state: each fires when one source changes and reads
            // the other, so the spinner is enabled only when both the report section and saving
            // are enabled. Example: saving on and report section off gives false; when the section
            // turns on, this handler sets true.
            SetupSetterBinding<bool, Spinner>(
                FindViewById<Spinner>(Resource.Id.spinEreignis), Logic, "PflegeberichtFS.Enabled", (pfs, et) => { et.Enabled = pfs && Logic.SaveCommand.Enabled; });
            // Without this second binding, turning saving off would leave the spinner enabled if
            // the report section was on.
            SetupSetterBinding<bool, Spinner>(
                FindViewById<Spinner>(Resource.Id.spinEreignis), Logic, "SaveCommand.Enabled", (se, et) => { et.Enabled = se && Logic.PflegeberichtFS.Enabled; });

            // The event spinner and its label are hidden together when the report event section is
            // not visible.
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.spinEreignis), Logic, "PBEreignisFS.Visible", false);
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.ckEreignis1), Logic, "PBEreignisFS.Visible", false);

            // Same two-source pattern as the event spinner: the comment field is enabled only when
            // both the report section and saving are enabled.
            SetupSetterBinding<bool, EditText>(
                FindViewById<EditText>(Resource.Id.tbPflegebericht), Logic, "PflegeberichtFS.Enabled", (pfs, et) => { et.Enabled = pfs && Logic.SaveCommand.Enabled; });
            SetupSetterBinding<bool, EditText>(
                FindViewById<EditText>(Resource.Id.tbPflegebericht), Logic, "SaveCommand.Enabled", (se, et) => { et.Enabled = se && Logic.PflegeberichtFS.Enabled; });

            // Locks the tab type spinner together with the save command.
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.spinReiterTyp), Logic, "SaveCommand.Enabled", false);

            // Android's DatePickerDialog counts months from 0, hence Month - 1; the picker starts
            // on the record's current date.
            FindViewById<EditText>(Resource.Id.dtDatum).Click += delegate
            {
                new DatePickerDialog(Activity, OnDateSet, Logic.CurrentSCHMPROT.SchmerzprotDate.Year, Logic.CurrentSCHMPROT.SchmerzprotDate.Month - 1, Logic.CurrentSCHMPROT.SchmerzprotDate.Day)
                .Show();
            };

            // Both the date field and the time field observe SchmerzprotDatum, formatted as "date"
            // and "time", so setting either part refreshes both texts.
            SetupSetterBinding<DateTimeOffset, EditText>(FindViewById<EditText>(Resource.Id.dtDatum), Logic, "CurrentSCHMPROT.BO.SchmerzprotDatum",
                (schmerzdatum, et) => {
                    et.Text = _dateTimeCnv.Convert(schmerzdatum, "date", null);
                });

            FindViewById<EditText>(Resource.Id.dtTime).Click += delegate
            {
                // The true argument opens the picker in 24-hour mode, starting at the record's
                // current hour and minute.
                new TimePickerDialog(Activity, OnTimeSet, Logic.CurrentSCHMPROT.SchmerzprotDatum.Hour, Logic.CurrentSCHMPROT.SchmerzprotDatum.Minute, true).Show();
            };

            SetupSetterBinding<DateTimeOffset, EditText>(FindViewById<EditText>(Resource.Id.dtTime), Logic, "CurrentSCHMPROT.BO.SchmerzprotDatum",
                (schmerzdatum, et) => {
                    et.Text = _dateTimeCnv.Convert(schmerzdatum, "time", null);
                });

            FindViewById<EditText>(Resource.Id.dtBisDate).Click += delegate
            {
                // Falls back to the current local time when the record has no validity end yet, so
                // the picker always has a starting value.
                DateTime gültigBis = new DateTime(DateTime.Now.Ticks);

                // DateTimeOffset.DateTime takes the clock time as stored and drops the offset.
                if(Logic.CurrentSCHMPROT.GultigBisDate.HasValue)
                    gültigBis = Logic.CurrentSCHMPROT.GultigBisDate.Value.DateTime;

                new DatePickerDialog(Activity, OnBisDateSet, gültigBis.Year, gültigBis.Month - 1, gültigBis.Day)
                .Show();
            };

            // GultigBis is nullable, so the converter also receives null for a record with no end
            // date.
            SetupSetterBinding<DateTimeOffset?, EditText>(FindViewById<EditText>(Resource.Id.dtBisDate), Logic, "CurrentSCHMPROT.BO.GultigBis",
                (datum, et) => {
                    et.Text = _dateTimeCnv.Convert(datum, "date", null);
                });

            FindViewById<EditText>(Resource.Id.dtBisTime).Click += delegate
            {
                DateTime gültigBis = new DateTime(DateTime.Now.Ticks);

                // The time picker reads GultigBisDatum, while the date picker above reads
                // GultigBisDate.
                if (Logic.CurrentSCHMPROT.GultigBisDatum.HasValue)
                    gültigBis = Logic.CurrentSCHMPROT.GultigBisDatum.Value.DateTime;

                // Opens in 24-hour mode like the protocol time picker.
                new TimePickerDialog(Activity, OnBisTimeSet, gültigBis.Hour, gültigBis.Minute, true).Show();
            };

            SetupSetterBinding<DateTimeOffset?, EditText>(FindViewById<EditText>(Resource.Id.dtBisTime), Logic, "CurrentSCHMPROT.BO.GultigBis",
                (datum, et) => {
                    et.Text = _dateTimeCnv.Convert(datum, "time", null);
                });

            // Looked up once and captured by the marker binding below, which reuses it on every
            // update.
            var llWundmap = FindViewById<LinearLayout>(Resource.Id.llWund);
            // Repositions the wound marker whenever CurrentSCHMPROT itself changes; the touch
            // handler positions the marker on its own.
            SetupSetterBinding<SchmerzprotBO, TextView>(FindViewById<TextView>(Resource.Id.function), Logic, "CurrentSCHMPROT",
                  (item, view) => {   //positioniert die Wundmarkierung
                      // For a null record the marker is left as it is.
                      if (item != null)
                      {
                          // Both coordinates are required; a record with only one of them hides
                          // the marker.
                          if (item.BO.WundX.HasValue && item.BO.WundY.HasValue)
                          {
                              view.LayoutParameters = GetWundMarginParams(llWundmap, view, item.BO.WundX.Value, item.BO.WundY.Value);
                              view.Visibility = ViewStates.Visible;
                          }
                          else
                              view.Visibility = ViewStates.Gone;

                          // The marker shows the wound number as its text.
                          view.Text = item.BO.WundNr.ToString();
                      }
                  });
        }

        /// <summary>
        /// Inverse of the touch scaling: converts grid values from the 370 by 500 grid to pixels
        /// and subtracts half the marker size to center it on the point. Example: map width 740, x
        /// 185 and marker width 40 give 740 * 185 / 370 - 40 / 2 = 370 - 20 = 350. Copying the
        /// marker's parameters keeps its width and height.
        /// </summary>
        private LinearLayout.LayoutParams GetWundMarginParams(LinearLayout llwundmap, TextView tv, int x, int y)
        {
            // berechnet die Position der Wundmarkierung
            var layoutParams = new LinearLayout.LayoutParams(tv.LayoutParameters);
            // Integer arithmetic; multiplying before dividing keeps the rounding loss to the final
            // division.
            layoutParams.LeftMargin = llwundmap.LayoutParameters.Width * x / 370 - tv.LayoutParameters.Width / 2;
            layoutParams.TopMargin = llwundmap.LayoutParameters.Height * y / 500 - tv.LayoutParameters.Height / 2;
            return layoutParams;
        }

        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // Writes only the picked day; the time of day is set separately by OnTimeSet.
            Logic.CurrentSCHMPROT.SchmerzprotDate = e.Date;
        }

        private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Seconds are always set to zero because the picker only offers hours and minutes.
            Logic.CurrentSCHMPROT.SchmerzprotTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }

        private void OnBisDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // Writes the picked end day; the end time is set separately by OnBisTimeSet.
            Logic.CurrentSCHMPROT.GultigBisDate = e.Date;
        }

        private void OnBisTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Same as OnTimeSet for the validity end: seconds are zeroed.
            Logic.CurrentSCHMPROT.GultigBisTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }
        #endregion
    }
}
