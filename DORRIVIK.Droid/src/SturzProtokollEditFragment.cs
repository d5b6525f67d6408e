using Android.App;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.VL;
using System;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// The registration attribute files this screen under the code STURZPROTOKOLL_EDIT for the
    /// phone, tablet and desktop forms and the Android, iOS and UWP platforms it lists.
    /// MainLauncher false keeps it out of the launcher, AdjustPan pans the window so the focused
    /// input stays visible when the soft keyboard opens instead of resizing the layout, and
    /// StateUnchanged leaves the keyboard in the state it had before.
    /// </summary>
    [Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = Android.Views.SoftInput.AdjustPan | Android.Views.SoftInput.StateUnchanged)]
    [ViewRegistration("STURZPROTOKOLL_EDIT", DeviceFormEnum.Phone | DeviceFormEnum.Tablet | DeviceFormEnum.Desktop, DevicePlatformEnum.Android | DevicePlatformEnum.iOS | DevicePlatformEnum.UWP)]
    public class SturzProtokollEditFragment : EDKMFragmentBase
    {
        /// <summary>
        /// The converters are static, so every instance of this screen shares one instance of each.
        /// </summary>
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        private static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
        private static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();
        /// <summary>
        /// Used for the duration field alone, where it is passed to the edit-text binding together
        /// with the type name "int?" that maps the field's text to the HilfeLeistungsDauer value.
        /// </summary>
        private static IntToStringConverter _intCnv = new IntToStringConverter();
        /// <summary>
        /// The four tab buttons are kept in fields because OnCustomizeControls sets their captions
        /// and OnNavigatedTo selects a tab through _TabArztButton; all four stay null until
        /// OnCreateRootView has run.
        /// </summary>
        private Button _TabGeneralButton;
        private Button _TabEnhancedButton;
        private Button _TabArztButton;
        private Button _TabOptionsButton;
        /// <summary>
        /// The panels are looked up once and handed to RegisterTabs together with their buttons;
        /// nothing else in this class reads these four fields.
        /// </summary>
        private View _vTabGeneral; // General
        private View _vTabEnhanced; // Enhanced
        private View _vTabArzt;  // Arzt
        private View _vTabOptions;

        #region Overrides 

        /// <summary>
        /// Each screen instance creates its own view logic, which the typed Logic property below
        /// casts back to its concrete type.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new SturzProtokollEditVL();
        }

        /// <summary>
        /// Every binding, command and picker callback in this class reaches its data through this
        /// property, for example Logic.CurrentSP.BO for the fall record fields,
        /// Logic.CurrentSP.Pflegebericht.BO for the care report, and Logic.EditFS or
        /// Logic.ArztEditFS for editing rights.
        /// </summary>
        protected DORRIVIK.Shared.VL.SturzProtokollEditVL Logic
        {
            // The cast assumes the base logic is the instance created above; any other logic type
            // would throw here.
            get { return (DORRIVIK.Shared.VL.SturzProtokollEditVL)base.Logic; }
        }

        /// <summary>
        /// Creates the view tree and assigns the tab fields that OnCustomizeControls and
        /// OnNavigatedTo use, so it has to run before both of them.
        /// </summary>
        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            // The view is inflated without a parent, so the layout's root layout parameters are
            // not applied against the container.
            Android.Views.View rootView = inflater.Inflate(Resource.Layout.SturzProtokollEdit, null);

            // FindViewById returns null for an id that the inflated layout does not contain, so
            // each of these eight lookups depends on the SturzProtokollEdit layout defining that
            // id; a null here would be handed on to RegisterTabs.
            _TabGeneralButton = rootView.FindViewById<Button>(Resource.Id._TabGeneralButton);
            _TabEnhancedButton = rootView.FindViewById<Button>(Resource.Id._TabEnhancedButton);
            _TabArztButton = rootView.FindViewById<Button>(Resource.Id._TabArztButton);
            _TabOptionsButton = rootView.FindViewById<Button>(Resource.Id._TabOptionsButton);
            _vTabGeneral = rootView.FindViewById<View>(Resource.Id.vTabGeneral);
            _vTabEnhanced = rootView.FindViewById<View>(Resource.Id.vTabEnhanced);
            _vTabArzt = rootView.FindViewById<View>(Resource.Id.vTabArzt);
            _vTabOptions = rootView.FindViewById<View>(Resource.Id.vTabOptions);

            // Each button is paired with the panel it shows. The order of the pairs is the order
            // of the tabs, and the button fields are used later to select a tab by code.
            RegisterTabs(
                (_TabGeneralButton, _vTabGeneral),
                (_TabEnhancedButton, _vTabEnhanced),
                (_TabArztButton, _vTabArzt),
                (_TabOptionsButton, _vTabOptions));

            return rootView;
        }

        /// <summary>
        /// Each call follows one pattern: this screen, the control, a text code with its default
        /// text, then a view code and an element code. Labels get a text code and a German or
        /// English default caption, while inputs pass null for both and are matched to their
        /// settings through the view and element codes alone.
        /// </summary>
        protected override void OnCustomizeControls()
        {
            // The base customisation runs first, and this screen's labels and fields are
            // customised after it.
            base.OnCustomizeControls();

            // The tab captions pass a text code and default text but no view or element code,
            // unlike the field calls that follow.
            UICustMgr.CustomizeElement(this, _TabGeneralButton, "SturzProtokollEditView_Allgemeine", "General");
            UICustMgr.CustomizeElement(this, _TabEnhancedButton, "SturzProtokollEditView_Enhanced", "Enhanced");
            UICustMgr.CustomizeElement(this, _TabArztButton, "SturzProtokollEditView_Arzt", "Vom Arzt ausfüllen");
            UICustMgr.CustomizeElement(this, _TabOptionsButton, "SturzProtokollEditView_Optionen", "Options");

            // Protocol date row: the label uses element code lblDatum, and the date and time
            // inputs below both use dtDatum; in OnCreateBindings those inputs are bound to
            // SturzProtokollDatum and locked through EditFS.
            UICustMgr.CustomizeElement(this,
                                 FindViewById<TextView>(Resource.Id.textView16),
                                 "SturzProtokollEditView_SturzProtokollDatum",
                                 "Datum:",
                                 "SturzDialogNew", "lblDatum");

            // Date and time fields for the same value are customised under the same element code,
            // so a setting for that element applies to both halves.
            UICustMgr.CustomizeElement(this,
                                       FindViewById<EditText>(Resource.Id.dtDate),
                                       null,
                                       null,
                                       "SturzDialogNew", "dtDatum");

            // Same element code as the date half above, so both halves receive the same
            // customisation.
            UICustMgr.CustomizeElement(this,
                                       FindViewById<EditText>(Resource.Id.dtTime),
                                       null,
                                       null,
                                       "SturzDialogNew", "dtDatum");

            // Time-of-fall row: its two inputs share dtSturzzeit, are bound to SturzZeitpunkt, and
            // open picker dialogs when tapped.
            UICustMgr.CustomizeElement(this,
                     FindViewById<TextView>(Resource.Id.textView20),
                     "SturzProtokollEditView_SturzZeitpunktDatum",
                     "Zeitpunkt des Sturzes:",
                     "SturzDialogNew", "lblSturzzeit");

            // Date and time of the fall share one element code, so both halves are customised
            // together.
            UICustMgr.CustomizeElement(this,
                                       FindViewById<EditText>(Resource.Id.dtZeitDate),
                                       null,
                                       null,
                                       "SturzDialogNew", "dtSturzzeit");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<EditText>(Resource.Id.dtZeitTime),
                                       null,
                                       null,
                                       "SturzDialogNew", "dtSturzzeit");

            // Duration row; its input is the one field in this class that also gets a numeric
            // value browser.
            UICustMgr.CustomizeElement(this,
                           FindViewById<TextView>(Resource.Id.textView21),
                           "SturzProtokollEditView_Dauer",
                           "Dauer bis Hilfeleistung:",
                           "SturzDialogNew", "lblDauer");

            // In OnCreateBindings the same field is bound to HilfeLeistungsDauer through _intCnv
            // and locked through EditFS.
            UICustMgr.CustomizeElement(this,
                                       FindViewById<EditText>(Resource.Id.tbDauer),
                                       null,
                                       null,
                                       "SturzDialogNew", "tbDauer");
            // The time until help arrived is limited to whole numbers from 0 to 300 in steps of 1,
            // with no decimals. The picker reuses the label's text code and group so its title
            // matches the field.
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.tbDauer),
                                     valueMin: 0,
                                     valueMax: 300,
                                     increment: 1,
                                     decimals: 0,
                                     codeForTitle: "SturzProtokollEditView_Dauer",
                                     defaultTitle: "Dauer bis Hilfeleistung:",
                                     viewCode: "SturzDialogNew", groupBoxCode: "lblDauer");

            // Location row: the spinner is filled from Logic.SturzOrtList and stores SturzOrtID,
            // and the remark field after it stores SturzOrtBemerkung.
            UICustMgr.CustomizeElement(this,
                           FindViewById<TextView>(Resource.Id.textView17),
                           "SturzProtokollEditView_SturzOrt",
                           "Sturzort:",
                           "SturzDialogNew", "lblSturzOrt");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<Spinner>(Resource.Id.cbSturzOrt),
                                       null,
                                       null,
                                       "SturzDialogNew", "cbSturzOrt");

            UICustMgr.CustomizeElement(this,
                           FindViewById<TextView>(Resource.Id.textView18),
                           "SturzProtokollEditView_SturzOrtBemerkung",
                           "Sturzort Bemerkung:",
                           "SturzDialogNew", "lblSturzOrtKomm");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<EditText>(Resource.Id.TBSturzOrtKomm),
                                       null,
                                       null,
                                       "SturzDialogNew", "tbSturzOrtKomm");

            // Fall type row: the spinner is filled from Logic.SturzArtList into SturzArtID, and
            // its remark field stores SturzArtBemerkung.
            UICustMgr.CustomizeElement(this,
                           FindViewById<TextView>(Resource.Id.textView9),
                           "SturzProtokollEditView_SturzArt",
                           "Sturzart:",
                           "SturzDialogNew", "lblAusfuhrArt");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<Spinner>(Resource.Id.cbSturzArt),
                                       null,
                                       null,
                                       "SturzDialogNew", "cbSturzArt");

            UICustMgr.CustomizeElement(this,
                           FindViewById<TextView>(Resource.Id.textView10),
                           "SturzProtokollEditView_SturzArtBemerkung",
                           "Sturzart Bemerkung:",
                           "SturzDialogNew", "lblSturzArtKomm");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<EditText>(Resource.Id.TBSturzArtKomm),
                                       null,
                                       null,
                                       "SturzDialogNew", "tbSturzArtKomm");

            // Cause row: the spinner is filled from Logic.SturzUrsacheList into SturzUrsacheID.
            UICustMgr.CustomizeElement(this,
                           FindViewById<TextView>(Resource.Id.textView19),
                           "SturzProtokollEditView_SturzUrsache",
                           "Sturzursache:",
                           "SturzDialogNew", "lblSturzUrs");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<Spinner>(Resource.Id.cbSturzUrs),
                                       null,
                                       null,
                                       "SturzDialogNew", "cbSturzUrs");

            // The cause remark label is found by the id lblSturzUrsKomm, while the input beside it
            // is TBSturzUrsKomm, bound to SturzUrsacheBemerkung.
            UICustMgr.CustomizeElement(this,
                           FindViewById<TextView>(Resource.Id.lblSturzUrsKomm),
                           "SturzProtokollEditView_SturzUrsacheBemerkung",
                           "Sturzursache Bemerkung:",
                           "SturzDialogNew", "lblSturzUrsKomm");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<EditText>(Resource.Id.TBSturzUrsKomm),
                                       null,
                                       null,
                                       "SturzDialogNew", "tbSturzUrsKomm");

            // Injury type row: the spinner is filled from Logic.VerlArtList into VerletzungArtID,
            // followed by its remark field bound to VerletzungArtBemerkung.
            UICustMgr.CustomizeElement(this,
                           FindViewById<TextView>(Resource.Id.lblVerletzart),
                           "SturzProtokollEditView_VerletzungArt",
                           "Verletzungart:",
                           "SturzDialogNew", "lblVerletzart");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<Spinner>(Resource.Id.cbVerletzart),
                                       null,
                                       null,
                                       "SturzDialogNew", "cbVerletzart");

            UICustMgr.CustomizeElement(this,
                           FindViewById<TextView>(Resource.Id.textView12),
                           "SturzProtokollEditView_VerletzungArtBemerkung",
                           "Verletzungart Bemerkung:",
                           "SturzDialogNew", "cdotLabel1");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<EditText>(Resource.Id.TBVerlArt),
                                       null,
                                       null,
                                       "SturzDialogNew", "tbVerletzart");

            // Description row; the TBSturzb input is bound to SturzBeschreibung and is the last
            // text field of the general tab.
            UICustMgr.CustomizeElement(this,
                           FindViewById<TextView>(Resource.Id.textView13),
                           "SturzProtokollEditView_SturzBeschreibung",
                           "Sturzbeschreibung Gibt es Zeugen:",
                           "SturzDialogNew", "lblSturzb");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<EditText>(Resource.Id.TBSturzb),
                                       null,
                                       null,
                                       "SturzDialogNew", "tbSturzb");

            // In switch rows the label and the switch use the same element code, here
            // chkSturzhosen, instead of separate label and input codes; the switch is bound to
            // SturzHosen.
            UICustMgr.CustomizeElement(this,
                           FindViewById<TextView>(Resource.Id.textView14),
                           "SturzProtokollEditView_SturzHosen",
                           "Sturzhosen getragen:",
                           "SturzDialogNew", "chkSturzhosen");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<Switch>(Resource.Id.swSturzhosen),
                                       null,
                                       null,
                                       "SturzDialogNew", "chkSturzhosen");

            // The enhanced-tab controls start here; each spinner in this block gets its own list
            // in OnCreateBindings, cbPflegeintens for example from PflIntenList into
            // PflegeIntensitatID.
            UICustMgr.CustomizeElement(this,
                           FindViewById<TextView>(Resource.Id.lblPflegeintens),
                           "SturzProtokollEditView_PflegeIntensitat",
                           "Intensität Pflege:",
                           "SturzDialogNew", "lblPflegeintens");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<Spinner>(Resource.Id.cbPflegeintens),
                                       null,
                                       null,
                                       "SturzDialogNew", "cbPflegeintens");

            // The floor, footwear, bed level, risk, bed rail, castors and consequences spinners
            // below follow one pattern: each is bound in OnCreateBindings to its own list on the
            // logic and one ID field on the record, and each is locked through EditFS.
            UICustMgr.CustomizeElement(this,
                           FindViewById<TextView>(Resource.Id.lblBodenverh),
                           "SturzProtokollEditView_BodenVerhaltnis",
                           "Bodenverhältnisse:",
                           "SturzDialogNew", "lblBodenverh");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<Spinner>(Resource.Id.cbBodenverh),
                                       null,
                                       null,
                                       "SturzDialogNew", "cbBodenverh");

            UICustMgr.CustomizeElement(this,
                           FindViewById<TextView>(Resource.Id.lblShuwerk),
                           "SturzProtokollEditView_Schuhwerk",
                           "Getragenes Schuhwerk:",
                           "SturzDialogNew", "lblShuwerk");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<Spinner>(Resource.Id.cbShuwerk),
                                       null,
                                       null,
                                       "SturzDialogNew", "cbShuwerk");

            UICustMgr.CustomizeElement(this,
                           FindViewById<TextView>(Resource.Id.lblBettniveau),
                           "SturzProtokollEditView_BettNiveau",
                           "Bettniveau:",
                           "SturzDialogNew", "lblBettniveau");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<Spinner>(Resource.Id.cbBettniveau),
                                       null,
                                       null,
                                       "SturzDialogNew", "cbBettniveau");

            // This spinner and the swSpitaleinweisung switch further down share the default
            // caption Spitaleinweisung, but they store different fields: the spinner writes
            // SpitalEinweisID and the switch writes Spitaleinweisung.
            UICustMgr.CustomizeElement(this,
                           FindViewById<TextView>(Resource.Id.cdotLabel4),
                           "SturzProtokollEditView_SpitalEinweis",
                           "Spitaleinweisung:",
                           "SturzDialogNew", "cdotLabel4");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<Spinner>(Resource.Id.cbSpitaleinweisung),
                                       null,
                                       null,
                                       "SturzDialogNew", "_cbSpitaleinweisung");

            UICustMgr.CustomizeElement(this,
                           FindViewById<TextView>(Resource.Id.cdotLabel3),
                           "SturzProtokollEditView_Risiko",
                           "Sturzrisiko:",
                           "SturzDialogNew", "cdotLabel3");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<Spinner>(Resource.Id.cbSturzrisiko),
                                       null,
                                       null,
                                       "SturzDialogNew", "_cbSturzrisiko");

            UICustMgr.CustomizeElement(this,
                           FindViewById<TextView>(Resource.Id.lblBettgitter),
                           "SturzProtokollEditView_BettGitter",
                           "Bettgitter:",
                           "SturzDialogNew", "lblBettgitter");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<Spinner>(Resource.Id.cbBettgitter),
                                       null,
                                       null,
                                       "SturzDialogNew", "cbBettgitter");

            UICustMgr.CustomizeElement(this,
                           FindViewById<TextView>(Resource.Id.lblRollrae),
                           "SturzProtokollEditView_RollenRader",
                           "Rollen / Räder:",
                           "SturzDialogNew", "lblRollrae");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<Spinner>(Resource.Id.cbRollrae),
                                       null,
                                       null,
                                       "SturzDialogNew", "cbRollrae");

            UICustMgr.CustomizeElement(this,
                           FindViewById<TextView>(Resource.Id.lblSturzfolg),
                           "SturzProtokollEditView_SturzFolgen",
                           "Sturzfolgen:",
                           "SturzDialogNew", "lblSturzfolg");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<Spinner>(Resource.Id.cbSturzfolg),
                                       null,
                                       null,
                                       "SturzDialogNew", "cbSturzfolg");

            UICustMgr.CustomizeElement(this,
                           FindViewById<TextView>(Resource.Id.lblSturzfolgenkomm),
                           "SturzProtokollEditView_SturzFolgenBemerkung",
                           "Sturzfolgen Bemerkung:",
                           "SturzDialogNew", "lblSturzfolgenkomm");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<TextView>(Resource.Id.TBSturzfolgenkomm),
                                       null,
                                       null,
                                       "SturzDialogNew", "tbSturzfolgenkomm");

            // Reachability rows for the call bell and the light: as in the other switch rows,
            // label and switch share one element code, and the switches are bound to
            // RufGlockErreichbar and LichtErreichbar.
            UICustMgr.CustomizeElement(this,
                           FindViewById<TextView>(Resource.Id.chkRufglockerr),
                           "SturzProtokollEditView_RufGlockErreichbar",
                           "Rufglocke erreichbar:",
                           "SturzDialogNew", "chkRufglockerr");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<Switch>(Resource.Id.swRufglockerr),
                                       null,
                                       null,
                                       "SturzDialogNew", "chkRufglockerr");

            UICustMgr.CustomizeElement(this,
                           FindViewById<TextView>(Resource.Id.chkLichterr),
                           "SturzProtokollEditView_LichtErreichbar",
                           "Licht war erreichbar:",
                           "SturzDialogNew", "chkLichterr");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<Switch>(Resource.Id.swLichterr),
                                       null,
                                       null,
                                       "SturzDialogNew", "chkLichterr");

            // Report-to-doctor row: the switch writes Arztbericht and the comment field below
            // writes ArztberichtBemerkung.
            UICustMgr.CustomizeElement(this,
                           FindViewById<TextView>(Resource.Id.textView24),
                           "SturzProtokollEditView_Arztbericht",
                           "Bericht an Arzt:",
                           "SturzDialogNew", "chkArztBericht");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<Switch>(Resource.Id.swArztbericht),
                                       null,
                                       null,
                                       "SturzDialogNew", "chkArztBericht");

            UICustMgr.CustomizeElement(this,
                           FindViewById<TextView>(Resource.Id.lblArztKontaktKomm),
                           "SturzProtokollEditView_ArztberichtBemerkung",
                           "Kommentar:",
                           "SturzDialogNew", "lblArztKontaktKomm");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<TextView>(Resource.Id.TBArztKontaktKomm),
                                       null,
                                       null,
                                       "SturzDialogNew", "tbArztKontaktKomm");

            // Report-to-relatives row, with the switch writing Angehorigebericht and the comment
            // field AngehorigeBemerkung.
            UICustMgr.CustomizeElement(this,
                           FindViewById<TextView>(Resource.Id.lblAngehorigebericht),
                           "SturzProtokollEditView_Angehorigebericht",
                           "Bericht an Angehörige:",
                           "SturzDialogNew", "chkBezPersonBericht");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<Switch>(Resource.Id.swAngehorigebericht),
                                       null,
                                       null,
                                       "SturzDialogNew", "chkBezPersonBericht");

            UICustMgr.CustomizeElement(this,
                           FindViewById<TextView>(Resource.Id.lblBezPersKontaktKomm),
                           "SturzProtokollEditView_AngehorigeBemerkung",
                           "Kommentar:",
                           "SturzDialogNew", "lblBezPersKontaktKomm");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<TextView>(Resource.Id.TBBezPersKontaktKomm),
                                       null,
                                       null,
                                       "SturzDialogNew", "tbBezPersKontaktKomm");

            // Hospital admission switch, bound to Spitaleinweisung; it is a separate field from
            // the SpitalEinweisID spinner customised earlier.
            UICustMgr.CustomizeElement(this,
                           FindViewById<TextView>(Resource.Id.textView25),
                           "SturzProtokollEditView_Spitaleinweisung",
                           "Spitaleinweisung:",
                           "SturzDialogNew", "chkSpitalEinw");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<Switch>(Resource.Id.swSpitaleinweisung),
                                       null,
                                       null,
                                       "SturzDialogNew", "chkSpitalEinw");

            UICustMgr.CustomizeElement(this,
                           FindViewById<TextView>(Resource.Id.lblBezPersKontaktKomm),
                           "SturzProtokollEditView_SpitaleinweisungBemerkung",
                           "Kommentar  / Sonstiges:",
                           "SturzDialogNew", "lblSpitalEinwKomm");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<TextView>(Resource.Id.TBBezPersKontaktKomm),
                                       null,
                                       null,
                                       "SturzDialogNew", "tbSpitalEinwKomm");

            // Doctor entry date row: the two inputs below share dtArztDatum, are bound to
            // ArztEintragDatum, open picker dialogs when tapped, and are enabled through
            // ArztEditFS.
            UICustMgr.CustomizeElement(this,
                           FindViewById<TextView>(Resource.Id.lblArztDatum),
                           "SturzProtokollEditView_ArztEintragDatum",
                           "Arzt Eintragdatum:",
                           "SturzDialogNew", "lblArztDatum");

            // Doctor entry date and time share one element code, so both halves are customised
            // together.
            UICustMgr.CustomizeElement(this,
                                       FindViewById<EditText>(Resource.Id.dtArztDate),
                                       null,
                                       null,
                                       "SturzDialogNew", "dtArztDatum");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<EditText>(Resource.Id.dtArztTime),
                                       null,
                                       null,
                                       "SturzDialogNew", "dtArztDatum");

            // The doctor-tab controls begin here: risk medication and its remark, diagnosis and
            // its remark, the x-ray and reporting spinners, then further measures.
            UICustMgr.CustomizeElement(this,
                           FindViewById<TextView>(Resource.Id.lblRisikomedi),
                           "SturzProtokollEditView_RisikoMedikament",
                           "Risiko beeinflussende Medikamente:",
                           "SturzDialogNew", "lblRisikomedi");

            // This spinner stores RisikoMedikamentID, and the remark field below it stores
            // RisikoMedikamentBemerkung.
            UICustMgr.CustomizeElement(this,
                                       FindViewById<Spinner>(Resource.Id.cbRisikomedi),
                                       null,
                                       null,
                                       "SturzDialogNew", "cbRisikomedi");

            UICustMgr.CustomizeElement(this,
                           FindViewById<TextView>(Resource.Id.lblRisikomedikomm),
                           "SturzProtokollEditView_RisikoMedikamentBemerkung",
                           "Kommentar Medikamente:",
                           "SturzDialogNew", "lblRisikomedikomm");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<EditText>(Resource.Id.edRisikomedikomm),
                                       null,
                                       null,
                                       "SturzDialogNew", "tbRisikomedikomm");

            // Diagnosis row: the spinner is filled from ArztDiagList into ArztDiagnoseID, and the
            // remark field after it is bound to ArztSturzFolgeBemerkung.
            UICustMgr.CustomizeElement(this,
                           FindViewById<TextView>(Resource.Id.lblArztdiag),
                           "SturzProtokollEditView_ArztDiagnose",
                           "Diagnose:",
                           "SturzDialogNew", "lblArztdiag");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<Spinner>(Resource.Id.cbArztdiag),
                                       null,
                                       null, "SturzDialogNew", "cbArtzdiag");

            UICustMgr.CustomizeElement(this,
                           FindViewById<TextView>(Resource.Id.textView50),
                           "SturzProtokollEditView_ArztSturzFolgeBemerkung",
                           "Kommentar Sturzfoldgen:",
                           "SturzDialogNew", "lblArztsturzfolgekomm");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<EditText>(Resource.Id.edArztdiagkomm),
                                       null,
                                       null,
                                       "SturzDialogNew", "tbArtzdiagkomm");

            // The x-ray and reporting spinners each map one list on the logic to one ID field:
            // SturzRoenList to SturzRoenID, SturzMarztList to SturzMarztID, SturzIntenList to
            // SturzIntenID, SturzMangList to SturzMangID and SturzMpdlList to SturzMpdlID.
            UICustMgr.CustomizeElement(this,
                                       FindViewById<TextView>(Resource.Id.textView33),
                                       "SturzProtokollEditView_SturzRoen",
                                       "Röntgenkontrolle:",
                                       "SturzDialogNew", "lblRoentgen");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<Spinner>(Resource.Id.cbRoentgen),
                                       null,
                                       null,
                                       "SturzDialogNew", "cbRoentgen");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<TextView>(Resource.Id.lblMeldarzt),
                                       "SturzProtokollEditView_SturzMarzt",
                                       "Spitalanweisung Meldung and Arzt:",
                                       "SturzDialogNew", "lblMeldarzt");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<Spinner>(Resource.Id.cbMeldarzt),
                                       null,
                                       null,
                                       "SturzDialogNew", "cbMeldarzt");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<TextView>(Resource.Id.lblIntensitaet),
                                       "SturzProtokollEditView_SturzInten",
                                       "Intensität Arzt:",
                                       "SturzDialogNew", "lblIntensitaet");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<Spinner>(Resource.Id.cbIntensitaet),
                                       null,
                                       null,
                                       "SturzDialogNew", "cbIntensitaet");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<TextView>(Resource.Id.lblMeldange),
                                       "SturzProtokollEditView_SturzMang",
                                       "Diagnose:",
                                       "SturzDialogNew", "lblMeldange");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<Spinner>(Resource.Id.cbMeldange),
                                       null,
                                       null,
                                       "SturzDialogNew", "cbMeldange");


            UICustMgr.CustomizeElement(this,
                                       FindViewById<TextView>(Resource.Id.lblMeldpdl),
                                       "SturzProtokollEditView_SturzMpdl",
                                       "Diagnose:",
                                       "SturzDialogNew", "lblMeldpdl");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<Spinner>(Resource.Id.cbMeldpdl),
                                       null,
                                       null,
                                       "SturzDialogNew", "cbMeldpdl");

            // Further measures text, bound to ArztWeitereMassnahmen and locked through ArztEditFS
            // like the other doctor fields.
            UICustMgr.CustomizeElement(this,
                                       FindViewById<TextView>(Resource.Id.lblWeitmass),
                                       "SturzProtokollEditView_ArztWeitereMassnahmen",
                                       "Weitere Massnahmen:",
                                       "SturzDialogNew", "lblWeitmass");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<EditText>(Resource.Id.edWeitmass),
                                       null,
                                       null,
                                       "SturzDialogNew", "tbWeitmass");

            // The options tab starts with the care-report label and switch, which share element
            // code lblEintragPflegebericht.
            UICustMgr.CustomizeElement(this,
                                       FindViewById<TextView>(Resource.Id.tvEintragPB),
                                       "SturzProtokollEditView_EintragPB",
                                       "Entry in Pflegebericht:",
                                       "EintragPflegeberichtUserControl", "lblEintragPflegebericht");

            // The care-report controls are customised under their own view code rather than the
            // fall dialog's, so their settings are shared with that control.
            UICustMgr.CustomizeElement(this,
                                       FindViewById<Switch>(Resource.Id.swEintragPB),
                                       null,
                                       null,
                                       "EintragPflegeberichtUserControl", "lblEintragPflegebericht");

            // The event label, event spinner, comment label and comment field below all use
            // element code tbPflegebericht under the same view code, so all four are customised
            // under one element.
            UICustMgr.CustomizeElement(this,
                                       FindViewById<TextView>(Resource.Id.lblPBEv),
                                       "SturzProtokollEditView_Ereignis",
                                       "Event:",
                                       "EintragPflegeberichtUserControl", "tbPflegebericht");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<Spinner>(Resource.Id.cbPBEv),
                                       null,
                                       null,
                                       "EintragPflegeberichtUserControl", "tbPflegebericht");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<TextView>(Resource.Id.lblPBEvKom),
                                       "SturzProtokollEditView_EreignisKomment",
                                       "Event comment:",
                                       "EintragPflegeberichtUserControl", "tbPflegebericht");

            UICustMgr.CustomizeElement(this,
                                       FindViewById<EditText>(Resource.Id.edPBEvKom),
                                       null,
                                       null,
                                       "EintragPflegeberichtUserControl", "tbPflegebericht");

            // The tab type label is marked as required and not read-only, which distinguishes it
            // from the other labels on this screen.
            UICustMgr.CustomizeElement(this,
                                       FindViewById<TextView>(Resource.Id.lblReiterTyp),
                                       "SturzProtokollEditView_ReiterTyp",
                                       "Reitertyp:",
                                       "SturzDialogNew", "btnSaveReiterType",
                                       isRequired: true,
                                       isReadOnly: false);

            // The tab type spinner is customised under a third view code, SturzForm, with element
            // code btnReiterSet, while its label above uses SturzDialogNew.
            UICustMgr.CustomizeElement(this,
                                       FindViewById<Spinner>(Resource.Id.cbBearbeitReiter),
                                       null, null, "SturzForm", "btnReiterSet");
        }

        /// <summary>
        /// Property paths are built from nameof pieces joined with dots, for example
        /// CurrentSP.BO.SturzOrtID, so the path strings follow the property names and a path to a
        /// property that does not exist fails to compile.
        /// </summary>
        protected override void OnCreateBindings()
        {
            // The base bindings are set up before this screen's own bindings.
            base.OnCreateBindings();

            // The progress bar is visible only while a long action is running.
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.progressBar1), Logic, nameof(Logic.LongActionInProgress));

            #region Buttons 
            // The false argument is passed on to the button binding for both the cancel and the
            // save button.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.cancelSchubBTN), Logic.GoBackCommand, false);
            // SaveCommand's enabled state is read again further down: the care-report switch, the
            // event spinner, the event comment and the tab type spinner all depend on it.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.speichernSchubBTN), Logic.SaveCommand, false);
            #endregion

            //SturzProtokollDate / SturzProtokollTime
            {
                EditText et = FindViewById<EditText>(Resource.Id.dtDate);
                // The date and time fields share one property. Each binding formats only its own
                // part ("date" or "time"), so changing the property updates both fields.
                SetupSetterBinding<DateTimeOffset, EditText>(et, Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.SturzProtokollDatum), (datum, et) =>
                {
                    et.Text = _dateTimeCnv.Convert(datum, "date");
                });
            }

            {
                // Unlike the time-of-fall and doctor-entry fields, no picker handler is attached
                // to dtDate or dtTime in this method, so these two display the protocol date and
                // are otherwise only enabled or disabled through EditFS.
                EditText et = FindViewById<EditText>(Resource.Id.dtTime);
                SetupSetterBinding<DateTimeOffset, EditText>(et, Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.SturzProtokollDatum), (datum, et) =>
                {
                    et.Text = _dateTimeCnv.Convert(datum, "time");
                });

            }

            //SturzZeitpunktDate / SturzZeitpunktTime
            {
                EditText et = FindViewById<EditText>(Resource.Id.dtZeitDate);
                // Tapping the field opens a date picker instead of typing. The binding below only
                // writes text from the model into the field.
                et.Click += OnZeitpunktDateClick;

                // The time of fall is nullable, unlike the protocol date above, so the converter
                // also receives null when no time of fall has been set yet.
                SetupSetterBinding<DateTimeOffset?, EditText>(et, Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.SturzZeitpunkt), (datum, et) =>
                {
                    et.Text = _dateTimeCnv.Convert(datum, "date");
                });
            }

            {
                EditText et = FindViewById<EditText>(Resource.Id.dtZeitTime);
                // Tapping the field opens the time picker for the time of fall.
                et.Click += OnZeitpunktTimeClick;

                SetupSetterBinding<DateTimeOffset?, EditText>(et, Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.SturzZeitpunkt), (datum, et) =>
                {
                    et.Text = _dateTimeCnv.Convert(datum, "time");
                });
            }
            {
                EditText et = FindViewById<EditText>(Resource.Id.dtArztDate);
                // Tapping the field opens the date picker for the doctor entry date.
                et.Click += OnArztEintragDateClick;

                // The doctor entry date is nullable and formatted the same way as the time of
                // fall.
                SetupSetterBinding<DateTimeOffset?, EditText>(et, Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.ArztEintragDatum), (datum, et) =>
                {
                    et.Text = _dateTimeCnv.Convert(datum, "date");
                });
            }

            {
                EditText et = FindViewById<EditText>(Resource.Id.dtArztTime);
                // Tapping the field opens the time picker for the doctor entry time.
                et.Click += OnArztEintragTimeClick;

                SetupSetterBinding<DateTimeOffset?, EditText>(et, Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.ArztEintragDatum), (datum, et) =>
                {
                    et.Text = _dateTimeCnv.Convert(datum, "time");
                });
            }

            #region General Tab Bindings 

            // Hilfe Ldauer
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbDauer), Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.HilfeLeistungsDauer), converter: _intCnv, converterType: "int?");

            // SturzOrtID
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbSturzOrt), Logic.SturzOrtList, Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.SturzOrtID));

            // SturzOrtBemerkung
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.TBSturzOrtKomm), Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.SturzOrtBemerkung));

            // SturzArtID
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbSturzArt), Logic.SturzArtList, Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.SturzArtID));

            // SturzArtBemerkung
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.TBSturzArtKomm), Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.SturzArtBemerkung));

            // SturzUrsachID
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbSturzUrs), Logic.SturzUrsacheList, Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.SturzUrsacheID));

            // SturzUrsachBemerkung
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.TBSturzUrsKomm), Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.SturzUrsacheBemerkung));

            // VerletzungArt
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbVerletzart), Logic.VerlArtList, Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.VerletzungArtID));

            // VerletzungArtBemerkung
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.TBVerlArt), Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.VerletzungArtBemerkung));

            // SturzBeschreibung
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.TBSturzb), Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.SturzBeschreibung));

            // SturzHosen
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swSturzhosen), Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.SturzHosen));

            // Form Enable / Disable 
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtDate), Logic, nameof(Logic.EditFS) + "." + nameof(Logic.EditFS.Enabled), false);
            // The general-tab fields are all locked by the same edit form status. The switches and
            // spinners are bound too, so that no input stays editable when rights are withheld.
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtTime), Logic, nameof(Logic.EditFS) + "." + nameof(Logic.EditFS.Enabled), false);
            // The time-of-fall inputs keep their click handlers while disabled; Android does not
            // deliver clicks to a disabled view, so locking them through EditFS also stops their
            // pickers from opening.
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtZeitDate), Logic, nameof(Logic.EditFS) + "." + nameof(Logic.EditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtZeitTime), Logic, nameof(Logic.EditFS) + "." + nameof(Logic.EditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbDauer), Logic, nameof(Logic.EditFS) + "." + nameof(Logic.EditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbSturzOrt), Logic, nameof(Logic.EditFS) + "." + nameof(Logic.EditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.TBSturzOrtKomm), Logic, nameof(Logic.EditFS) + "." + nameof(Logic.EditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbSturzArt), Logic, nameof(Logic.EditFS) + "." + nameof(Logic.EditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.TBSturzArtKomm), Logic, nameof(Logic.EditFS) + "." + nameof(Logic.EditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbSturzUrs), Logic, nameof(Logic.EditFS) + "." + nameof(Logic.EditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.TBSturzUrsKomm), Logic, nameof(Logic.EditFS) + "." + nameof(Logic.EditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbVerletzart), Logic, nameof(Logic.EditFS) + "." + nameof(Logic.EditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.TBVerlArt), Logic, nameof(Logic.EditFS) + "." + nameof(Logic.EditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.TBSturzb), Logic, nameof(Logic.EditFS) + "." + nameof(Logic.EditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swSturzhosen), Logic, nameof(Logic.EditFS) + "." + nameof(Logic.EditFS.Enabled), false);
            #endregion
            #region Enhanced Tab Bindings 
            // Pflege Intensitat
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbPflegeintens), Logic.PflIntenList, Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.PflegeIntensitatID));

            // Boden Verhaltnis
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbBodenverh), Logic.BodenVList, Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.BodenVerhaltnisID));

            // Schuh werk
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbShuwerk), Logic.SchuhWList, Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.SchuhwerkID));

            // Bett Niveau
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbBettniveau), Logic.BettNivList, Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.BettNiveauID));

            // Sputal weisung
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbSpitaleinweisung), Logic.SpitalWeisList, Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.SpitalEinweisID));

            // Sturz risiko
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbSturzrisiko), Logic.StRisikoList, Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.RisikoID));

            // Bett Gitter
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbBettgitter), Logic.BettGiList, Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.BettGitterID));

            // Rollenrader
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbRollrae), Logic.RollRaeList, Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.RollenRaderID));

            // Sturzfolgen
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbSturzfolg), Logic.SturzFolgList, Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.SturzFolgenID));

            // SturzFolgBemerkung
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.TBSturzfolgenkomm), Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.SturzFolgenBemerkung));

            // RufGlockErreichbar
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swRufglockerr), Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.RufGlockErreichbar));

            // LichtErreichbar
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swLichterr), Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.LichtErreichbar));

            //Arztbericht
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swArztbericht), Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.Arztbericht));

            //ArztberichtBemerkung 
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.TBArztKontaktKomm), Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.ArztberichtBemerkung));

            //Angehörige
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swAngehorigebericht), Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.Angehorigebericht));

            //AngehörigeBemerkung
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.TBBezPersKontaktKomm), Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.AngehorigeBemerkung));

            //Spitaleinweisung
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swSpitaleinweisung), Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.Spitaleinweisung));

            //SpitaleinweisungBemerkung
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.TBSpitalEinwKomm), Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.SpitaleinweisungBemerkung));

            // Form Enable / Disable 
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbPflegeintens), Logic, nameof(Logic.EditFS) + "." + nameof(Logic.EditFS.Enabled), false);
            // The enhanced-tab fields follow the same edit form status as the general tab.
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbBodenverh), Logic, nameof(Logic.EditFS) + "." + nameof(Logic.EditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbShuwerk), Logic, nameof(Logic.EditFS) + "." + nameof(Logic.EditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbBettniveau), Logic, nameof(Logic.EditFS) + "." + nameof(Logic.EditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbSpitaleinweisung), Logic, nameof(Logic.EditFS) + "." + nameof(Logic.EditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbSturzrisiko), Logic, nameof(Logic.EditFS) + "." + nameof(Logic.EditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbBettgitter), Logic, nameof(Logic.EditFS) + "." + nameof(Logic.EditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbRollrae), Logic, nameof(Logic.EditFS) + "." + nameof(Logic.EditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbSturzfolg), Logic, nameof(Logic.EditFS) + "." + nameof(Logic.EditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.TBSturzfolgenkomm), Logic, nameof(Logic.EditFS) + "." + nameof(Logic.EditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swRufglockerr), Logic, nameof(Logic.EditFS) + "." + nameof(Logic.EditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swLichterr), Logic, nameof(Logic.EditFS) + "." + nameof(Logic.EditFS.Enabled), false);
            // swArztbericht and its comment field TBArztKontaktKomm are locked through the nursing
            // status EditFS here, not ArztEditFS, even though they concern the report to the
            // doctor.
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swArztbericht), Logic, nameof(Logic.EditFS) + "." + nameof(Logic.EditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.TBArztKontaktKomm), Logic, nameof(Logic.EditFS) + "." + nameof(Logic.EditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swAngehorigebericht), Logic, nameof(Logic.EditFS) + "." + nameof(Logic.EditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.TBBezPersKontaktKomm), Logic, nameof(Logic.EditFS) + "." + nameof(Logic.EditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swSpitaleinweisung), Logic, nameof(Logic.EditFS) + "." + nameof(Logic.EditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.TBSpitalEinwKomm), Logic, nameof(Logic.EditFS) + "." + nameof(Logic.EditFS.Enabled), false);
            #endregion 

            #region ARZT Editor Bindings  
            {
                var cb = FindViewById<Spinner>(Resource.Id.cbRisikomedi);
                // The risk medication list uses a dedicated binding rather than the plain lookup
                // binding used by the other spinners; the button below can add to this list.
                SetupSpinnerLeiKatBinding(cb, Logic.MedikamentList, Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.RisikoMedikamentID));
            }

            {
                // This button gets a click binding to BrowseMedikamentCommand but no ArztEditFS
                // binding in this method, unlike the medication spinner next to it.
                var b = FindViewById<Button>(Resource.Id.btnAddMedikament);
                SetupClickBinding(b, Logic.BrowseMedikamentCommand);
            }

            // RisikoMedikamentBemerkung
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.edRisikomedikomm), Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.RisikoMedikamentBemerkung));

            {
                var cb = FindViewById<Spinner>(Resource.Id.cbArztdiag);
                SetupSpinnerLookUpBinding(cb, Logic.ArztDiagList, Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.ArztDiagnoseID));
            }

            // ArztSturzFolgeBemerkung            
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.edArztdiagkomm), Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.ArztSturzFolgeBemerkung));

            {
                var cb = FindViewById<Spinner>(Resource.Id.cbRoentgen);
                SetupSpinnerLookUpBinding(cb, Logic.SturzRoenList, Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.SturzRoenID));
            }

            {
                var cb = FindViewById<Spinner>(Resource.Id.cbMeldarzt);
                SetupSpinnerLookUpBinding(cb, Logic.SturzMarztList, Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.SturzMarztID));
            }

            {
                var cb = FindViewById<Spinner>(Resource.Id.cbIntensitaet);
                SetupSpinnerLookUpBinding(cb, Logic.SturzIntenList, Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.SturzIntenID));
            }

            {
                var cb = FindViewById<Spinner>(Resource.Id.cbMeldange);
                SetupSpinnerLookUpBinding(cb, Logic.SturzMangList, Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.SturzMangID));
            }

            {
                var cb = FindViewById<Spinner>(Resource.Id.cbMeldpdl);
                SetupSpinnerLookUpBinding(cb, Logic.SturzMpdlList, Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.SturzMpdlID));
            }


            // ArztWeitereMassnahmen
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.edWeitmass), Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.ArztWeitereMassnahmen));

            #region Form Enable / Disable 
            // The doctor's fields use a separate doctor form status, so they can be locked while
            // the nursing fields stay editable, or the other way round.
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbRisikomedi), Logic, nameof(Logic.ArztEditFS) + "." + nameof(Logic.ArztEditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edRisikomedikomm), Logic, nameof(Logic.ArztEditFS) + "." + nameof(Logic.ArztEditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbArztdiag), Logic, nameof(Logic.ArztEditFS) + "." + nameof(Logic.ArztEditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edArztdiagkomm), Logic, nameof(Logic.ArztEditFS) + "." + nameof(Logic.ArztEditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbRoentgen), Logic, nameof(Logic.ArztEditFS) + "." + nameof(Logic.ArztEditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbMeldarzt), Logic, nameof(Logic.ArztEditFS) + "." + nameof(Logic.ArztEditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbIntensitaet), Logic, nameof(Logic.ArztEditFS) + "." + nameof(Logic.ArztEditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbMeldange), Logic, nameof(Logic.ArztEditFS) + "." + nameof(Logic.ArztEditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbMeldpdl), Logic, nameof(Logic.ArztEditFS) + "." + nameof(Logic.ArztEditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.edWeitmass), Logic, nameof(Logic.ArztEditFS) + "." + nameof(Logic.ArztEditFS.Enabled), false);
            // The doctor entry date and time are locked together with the other doctor fields, not
            // with the nursing edit status.
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtArztDate), Logic, nameof(Logic.ArztEditFS) + "." + nameof(Logic.ArztEditFS.Enabled), false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtArztTime), Logic, nameof(Logic.ArztEditFS) + "." + nameof(Logic.ArztEditFS.Enabled), false);
            #endregion 

            #endregion 

            #region Options Tab Bindings 
            // The care-report switch is bound to a value on the logic itself, not to the fall
            // record, so it controls whether a report entry is made.
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swEintragPB), Logic, nameof(Logic.PBOn));
            // Ereignis
            {
                var cb = FindViewById<Spinner>(Resource.Id.cbPBEv);
                // The event and its comment are written to the care report attached to the current
                // record, not to the fall record itself.
                SetupSpinnerLookUpBinding(cb, Logic.EreignisList, Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.Pflegebericht) + "." + nameof(Logic.CurrentSP.Pflegebericht.BO) + "." + nameof(Logic.CurrentSP.Pflegebericht.BO.EreignisCode));
            }

            // Ereigniss Comment
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.edPBEvKom), Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.Pflegebericht) + "." + nameof(Logic.CurrentSP.Pflegebericht.BO) + "." + nameof(Logic.CurrentSP.Pflegebericht.BO.EreignisBemerkung));

            // ReiterTyp
            {
                var cb = FindViewById<Spinner>(Resource.Id.cbBearbeitReiter);
                // The tab type uses its own spinner binding and writes the choice to the fall
                // record.
                SetupSpinnerReiterTypBinding(cb, Logic.ReiterTypList, Logic, nameof(Logic.CurrentSP) + "." + nameof(Logic.CurrentSP.BO) + "." + nameof(Logic.CurrentSP.BO.ReiterTypID));
            }

            {
                // The care-report switch is enabled only while saving is possible, so the switch
                // cannot be changed when the record cannot be saved.
                SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swEintragPB), Logic, nameof(Logic.SaveCommand) + "." + nameof(Logic.SaveCommand.Enabled), false);
            }

            // PB FORM
            {
                // Worked case: with PflegeberichtFS.Enabled true and SaveCommand.Enabled false the
                // spinner is disabled; when saving becomes possible the second binding fires with
                // true and computes true && true, which enables it.
                Spinner cb = FindViewById<Spinner>(Resource.Id.cbPBEv);
                // The report-event spinner is enabled only when both the care-report form status
                // and the save command are enabled. Each of the two bindings reacts to one of the
                // two sources and reads the other directly, so the spinner is recomputed whichever
                // of them changes; dropping either binding would leave it stale when that source
                // changes.
                SetupSetterBinding<Boolean, Spinner>(cb, Logic, nameof(Logic.PflegeberichtFS) + "." + nameof(Logic.PflegeberichtFS.Enabled), (pfs, et) => { et.Enabled = pfs && Logic.SaveCommand.Enabled; });
                // Counterpart of the previous binding: fires when the save command's enabled state
                // changes and combines it with the current care-report form status.
                SetupSetterBinding<Boolean, Spinner>(cb, Logic, nameof(Logic.SaveCommand) + "." + nameof(Logic.SaveCommand.Enabled), (se, et) => { et.Enabled = se && Logic.PflegeberichtFS.Enabled; });
                // Visibility follows a separate form status from enabling, so the event spinner
                // can be hidden while its enabled state is still tracked.
                SetupViewVisibilityBinding(cb, Logic, nameof(Logic.PBEreignisFS) + "." + nameof(FormStatus.Visible), false);
            }

            {
                TextView et = FindViewById<TextView>(Resource.Id.lblPBEv);
                // The event label shares the spinner's visibility source so the label never shows
                // without its spinner.
                SetupViewVisibilityBinding(et, Logic, nameof(Logic.PBEreignisFS) + "." + nameof(FormStatus.Visible), false);
            }

            {
                // Example: if saving turns off while PflegeberichtFS.Enabled stays true, the
                // second binding receives false and computes false && true, disabling the field
                // without any involvement of the first binding.
                EditText et = FindViewById<EditText>(Resource.Id.edPBEvKom);
                // Same two-way pairing as for the report-event spinner: the comment field is
                // enabled only while both the care-report form status and the save command are
                // enabled, and each binding recomputes the result when its own source changes.
                SetupSetterBinding<Boolean, EditText>(et, Logic, nameof(Logic.PflegeberichtFS) + "." + nameof(Logic.PflegeberichtFS.Enabled), (pfs, et) => { et.Enabled = pfs && Logic.SaveCommand.Enabled; });
                // Counterpart for the comment field: fires on the save command's enabled state and
                // combines it with the current care-report form status.
                SetupSetterBinding<Boolean, EditText>(et, Logic, nameof(Logic.SaveCommand) + "." + nameof(Logic.SaveCommand.Enabled), (se, et) => { et.Enabled = se && Logic.PflegeberichtFS.Enabled; });
            }

            {
                Spinner cb = FindViewById<Spinner>(Resource.Id.cbBearbeitReiter);
                // The tab type spinner is likewise enabled only while saving is possible.
                SetupViewEnabledBinding(cb, Logic, nameof(Logic.SaveCommand) + "." + nameof(Logic.SaveCommand.Enabled), false);
            }
            #endregion 
        }

        protected async override System.Threading.Tasks.Task OnNavigatedTo(NavigationEventArgs e)
        {
            await base.OnNavigatedTo(e);
            // When opened in doctor edit mode, the screen jumps straight to the doctor tab. This
            // runs after the base navigation so that the selection is not overridden by the base
            // class's default tab.
            if (Logic.IsEditArztMode)
            {
                // The tab is chosen through its button, the same object that RegisterTabs paired
                // with the doctor panel; when the mode is off, this method sets no tab.
                SetSelectedTab(_TabArztButton);
            }
        }
        #endregion 
        #region Datepicker

        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // The picker's DateTime is cast to DateTimeOffset and written to the date part only;
            // the time part is set separately by the time picker.
            Logic.CurrentSP.SturzProtokollDate = (DateTimeOffset)e.Date;
        }

        private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Seconds are always set to zero, because the picker only yields hour and minute.
            Logic.CurrentSP.SturzProtokollTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }


        /// <summary>
        /// Callback of the date dialog opened by OnZeitpunktDateClick. The cast uses the .NET
        /// conversion from DateTime to DateTimeOffset, which gives a zero offset for a UTC value
        /// and the local offset for any other kind.
        /// </summary>
        private void OnZeitpunktDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // Only the date part of the time of fall is written here; the time part comes from the
            // time picker.
            Logic.CurrentSP.SturzZeitpunktDate = (DateTimeOffset)e.Date;
        }

        /// <summary>
        /// Callback of the time dialog from OnZeitpunktTimeClick; choosing 14:05, for example,
        /// stores a TimeSpan of 14:05:00.
        /// </summary>
        private void OnZeitpunktTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Only hour and minute are taken from the picker; seconds are always zero.
            Logic.CurrentSP.SturzZeitpunktTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }

        /// <summary>
        /// Callback of the date dialog opened by OnArztEintragDateClick, converting the picked
        /// DateTime the same way as for the time of fall.
        /// </summary>
        private void OnArztEintragDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // Only the date part of the doctor entry is written here; the time part comes from the
            // time picker.
            Logic.CurrentSP.ArztEintragDate = (DateTimeOffset)e.Date;
        }

        /// <summary>
        /// Callback of the time dialog from OnArztEintragTimeClick; a pick of 8:30 becomes
        /// 08:30:00.
        /// </summary>
        private void OnArztEintragTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Only hour and minute are taken from the picker; seconds are always zero.
            Logic.CurrentSP.ArztEintragTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }
        #endregion

        /// <summary>
        /// Shows a date dialog for the time of fall, starting from the stored value if there is one
        /// and from today otherwise; the dialog passes the confirmed date to OnZeitpunktDateSet.
        /// </summary>
        private void OnZeitpunktDateClick(object sender, EventArgs e)
        {
            // Year, Month and Day of a DateTimeOffset are read in that value's own offset, so the
            // dialog shows the stored calendar date without converting it to local time.
            if (Logic.CurrentSP.SturzZeitpunktDatum.HasValue)
            {
                // Android's date picker takes a zero-based month while DateTimeOffset.Month is
                // one-based, hence the minus one; for example, March (3) is passed as 2.
                DatePickerDialog dateDialog = new DatePickerDialog(Activity, OnZeitpunktDateSet, Logic.CurrentSP.SturzZeitpunktDatum.Value.Year, Logic.CurrentSP.SturzZeitpunktDatum.Value.Month - 1, Logic.CurrentSP.SturzZeitpunktDatum.Value.Day);
                // The dialog is shown without waiting; the new date arrives later through the
                // callback, and dismissing the dialog without confirming leaves the stored value
                // unchanged.
                dateDialog.Show();
            }
            else
            {
                // Example: on 31 December DateTimeOffset.Now gives month 12, so the dialog
                // receives month 11 with day 31; Now is local time, so today follows the device's
                // time zone.
                DateTimeOffset now = DateTimeOffset.Now;
                // With no stored time of fall the picker opens on today's date, again with the
                // month shifted to zero-based.
                DatePickerDialog dateDialog = new DatePickerDialog(Activity, OnZeitpunktDateSet, now.Year, now.Month - 1, now.Day);
                dateDialog.Show();
            }
        }

        /// <summary>
        /// Shows a 24-hour time dialog for the time of fall, seeded from the stored value or from
        /// the current time, with OnZeitpunktTimeSet receiving the result.
        /// </summary>
        private void OnZeitpunktTimeClick(object sender, EventArgs e)
        {
            // The same nullable value decides both the date and the time dialog, so when no time
            // of fall is stored, both start from the current moment.
            if (Logic.CurrentSP.SturzZeitpunktDatum.HasValue)
            {
                // The final true opens the picker in 24-hour format. Hour and minute come from the
                // stored time of fall, so an existing value is the starting point.
                TimePickerDialog timeDialog = new TimePickerDialog(Activity, OnZeitpunktTimeSet, Logic.CurrentSP.SturzZeitpunktDatum.Value.Hour, Logic.CurrentSP.SturzZeitpunktDatum.Value.Minute, true);
                timeDialog.Show();
            }
            else
            {
                // Example: opened at 21:47 local time, the dialog starts at hour 21 and minute 47,
                // shown in 24-hour form rather than as 9:47 PM.
                DateTimeOffset now = DateTimeOffset.Now;
                // With no stored value the time picker starts at the current local time.
                TimePickerDialog timeDialog = new TimePickerDialog(Activity, OnZeitpunktTimeSet, now.Hour, now.Minute, true);
                timeDialog.Show();
            }
        }

        /// <summary>
        /// Shows a date dialog for the doctor entry, built the same way as the time-of-fall dialog
        /// but reading ArztEintragDatum and reporting to OnArztEintragDateSet.
        /// </summary>
        private void OnArztEintragDateClick(object sender, EventArgs e)
        {
            // A stored doctor entry date seeds the dialog with its own year, month minus one and
            // day; for example, 15 June is passed as month 5, day 15.
            if (Logic.CurrentSP.ArztEintragDatum.HasValue)
            {
                // The month minus one converts to the picker's zero-based month, as with the time
                // of fall.
                DatePickerDialog dateDialog = new DatePickerDialog(Activity, OnArztEintragDateSet, Logic.CurrentSP.ArztEintragDatum.Value.Year, Logic.CurrentSP.ArztEintragDatum.Value.Month - 1, Logic.CurrentSP.ArztEintragDatum.Value.Day);
                dateDialog.Show();
            }
            else
            {
                DateTimeOffset now = DateTimeOffset.Now;
                // With no doctor entry date yet, the picker opens on today's date.
                DatePickerDialog dateDialog = new DatePickerDialog(Activity, OnArztEintragDateSet, now.Year, now.Month - 1, now.Day);
                dateDialog.Show();
            }
        }

        /// <summary>
        /// Shows a 24-hour time dialog for the doctor entry, reading ArztEintragDatum and reporting
        /// to OnArztEintragTimeSet.
        /// </summary>
        private void OnArztEintragTimeClick(object sender, EventArgs e)
        {
            // As with the time of fall, one nullable value seeds both the doctor date dialog and
            // the doctor time dialog, so with none stored each starts at the current moment.
            if (Logic.CurrentSP.ArztEintragDatum.HasValue)
            {
                // The doctor entry time picker starts from the stored value and opens in 24-hour
                // format.
                TimePickerDialog timeDialog = new TimePickerDialog(Activity, OnArztEintragTimeSet, Logic.CurrentSP.ArztEintragDatum.Value.Hour, Logic.CurrentSP.ArztEintragDatum.Value.Minute, true);
                timeDialog.Show();
            }
            else
            {
                DateTimeOffset now = DateTimeOffset.Now;
                // With no stored doctor entry time, the picker starts at the current time.
                TimePickerDialog timeDialog = new TimePickerDialog(Activity, OnArztEintragTimeSet, now.Hour, now.Minute, true);
                timeDialog.Show();
            }
        }
    }
}
