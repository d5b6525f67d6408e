/*
 * Builds the phone screen for editing the record that the view logic exposes as CurrentSP. The
 * screen is split into four tabbed panes, and every control is wired to that record.
 * OnCreateRootView inflates the layout and registers each tab button with its pane.
 * OnCustomizeControls applies caption keys and per-control settings. OnCreateBindings connects
 * fields, spinners and switches to property paths on SturzProtokollEditVL, and ties their enabled
 * state to EditFS, ArztEditFS, PflegeberichtFS and SaveCommand. Date and time fields open Android
 * pickers whose handlers write back into CurrentSP, and OnNavigatedTo opens the Arzt pane when the
 * logic is in IsEditArztMode.
 */
using System;

using System.ComponentModel;
using System.Threading.Tasks;

using Android.App;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;

using AndroidX.Fragment.App;

using DORRIVIK.Shared.VL;


using Environment = Android.OS.Environment;
using Exception = System.Exception;
using Fragment = AndroidX.Fragment.App.Fragment;
using Path = System.IO.Path;
using Uri = Android.Net.Uri;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Registers this fragment under the view key STURZPROTOKOLL_EDIT for the phone form on
    /// Android, so a navigation request for that key on such a device resolves to this class.
    /// </summary>
    [ViewRegistration("STURZPROTOKOLL_EDIT", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
    [Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = Android.Views.SoftInput.AdjustPan | Android.Views.SoftInput.StateUnchanged)]
    public class SturzProtokollEditFragment_Phone : EDKMFragmentBase
    {
        /// <summary>
        /// Tab header buttons, each paired in RegisterTabs with the pane of the same suffix.
        /// _TabArztButton is read again by OnNavigatedTo, so it must be assigned before navigation
        /// completes.
        /// </summary>
        private Button _TabGeneralButton;
        private Button _TabEnhancedButton;
        private Button _TabArztButton;
        private Button _TabOptionsButton;

        /// <summary>
        /// Content panes controlled by the tab mechanism; they are only handed to RegisterTabs and
        /// not referenced anywhere else in this class.
        /// </summary>
        private View _vTabGeneral;
        private View _vTabEnhanced;
        private View _vTabArzt;
        private View _vTabOptions;

        /// <summary>
        /// Static, so one converter instance is shared by every instance of this fragment.
        /// _dateTimeCnv turns a single DateTimeOffset into either its date or its time text,
        /// depending on the "date" or "time" parameter passed with it.
        /// </summary>
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        private static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
        private static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();
        /// <summary>
        /// Used for the help-duration field, together with the "int?" type argument given in its
        /// edit-text binding.
        /// </summary>
        private static IntToStringConverter _intCnv = new IntToStringConverter();

        #region Properties


        /// <summary>
        /// Supplies the logic object that base.Logic later holds. The Logic property casts that
        /// object to SturzProtokollEditVL, so this factory must keep returning that type.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new SturzProtokollEditVL();
        }

        protected SturzProtokollEditVL Logic
        {
            get
            {
                // Hard cast rather than "as": if base.Logic ever held another type, every access
                // to Logic in bindings, pickers and navigation would throw InvalidCastException
                // instead of yielding null.
                return (SturzProtokollEditVL) base.Logic;
            }
        }


        #endregion
        #region Public Methods


        #endregion
        #region Protected Methods
        

        /// <summary>
        /// Inflates with a null parent, so no layout parameters from container are applied and the
        /// returned root is not attached to any parent here.
        /// </summary>
        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            View v = inflater.Inflate(Resource.Layout.SturzProtokollEditFragment_Phone, null);

            // The lookups resolve ids inside the freshly inflated root. A missing id yields null,
            // which would then reach RegisterTabs, OnCustomizeControls and OnNavigatedTo through
            // these fields.
            _TabGeneralButton = v.FindViewById<Button>(Resource.Id.gfProtokollEdit_TabGeneralButton);
            _TabEnhancedButton = v.FindViewById<Button>(Resource.Id.gfProtokollEdit_TabEnhancedButton);
            _TabArztButton = v.FindViewById<Button>(Resource.Id.gfProtokollEdit_TabArztButton);
            _TabOptionsButton = v.FindViewById<Button>(Resource.Id.gfProtokollEdit_TabOptionsButton);

            _vTabGeneral = v.FindViewById<View>(Resource.Id.gvProtokollEdit_TabGeneral);
            _vTabEnhanced = v.FindViewById<View>(Resource.Id.gvProtokollEdit_TabEnhanced);
            _vTabArzt = v.FindViewById<View>(Resource.Id.gvProtokollEdit_TabArzt);
            _vTabOptions = v.FindViewById<View>(Resource.Id.gvProtokollEdit_TabOptions);

            // Pairs each header button with the pane it controls; SetSelectedTab later addresses a
            // tab by its button, as OnNavigatedTo does with _TabArztButton. Changing a pane or
            // button here changes which content that call reveals.
            RegisterTabs(
                (_TabGeneralButton, _vTabGeneral),
                (_TabEnhancedButton, _vTabEnhanced),
                (_TabArztButton, _vTabArzt),
                (_TabOptionsButton, _vTabOptions));

            return v;
        }

        /// <summary>
        /// Each call passes the element, a resource key and a fallback caption, then a form key and
        /// a control key. Input controls pass null for key and caption because only their label
        /// carries text, so they are addressed purely by the form/control pair.
        /// </summary>
        protected override void OnCustomizeControls()
        {
            // Base customization runs before the per-control calls below, so these settings are
            // applied after whatever the base class sets.
            base.OnCustomizeControls();

            // Tab buttons pass only a caption key and fallback text, with no form or control key.
            UICustMgr.CustomizeElement(this, _TabGeneralButton, "SturzProtokollEditView_Allgemeine", "General");
            UICustMgr.CustomizeElement(this, _TabEnhancedButton, "SturzProtokollEditView_Enhanced", "Enhanced");
            UICustMgr.CustomizeElement(this, _TabArztButton, "SturzProtokollEditView_Arzt", "Vom Arzt ausfüllen");
            UICustMgr.CustomizeElement(this, _TabOptionsButton, "SturzProtokollEditView_Optionen", "Options");
            // The date label uses ControlKey.lblDatum. The separate date and time EditTexts below
            // both pass ControlKey.dtDatum, so one control setting covers the single value that is
            // shown as two fields.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtLabel), "SturzProtokollEditView_SturzProtokollDatum", "Datum:",
            FormKey.SturzDialogNew, ControlKey.lblDatum);
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtTextDate), null, null,
            FormKey.SturzDialogNew, ControlKey.dtDatum);
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtUhrzeit), null, null,
            FormKey.SturzDialogNew, ControlKey.dtDatum);
            // Same pattern for the fall time: label key lblSturzzeit, and both halves of the
            // date/time pair share dtSturzzeit.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtSturzzeitLabel), "SturzProtokollEditView_SturzZeitpunktDatum", "Zeitpunkt des Sturzes:",
            FormKey.SturzDialogNew, ControlKey.lblSturzzeit);
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtSturzzeitTextDate), null, null,
            FormKey.SturzDialogNew, ControlKey.dtSturzzeit);
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtSturzzeitUhrzeit), null, null,
            FormKey.SturzDialogNew, ControlKey.dtSturzzeit);
            // The duration label and its input use separate keys, lblDauer and tbDauer.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.stLabel), "SturzProtokollEditView_Dauer", "Dauer bis Hilfeleistung:",
            FormKey.SturzDialogNew, ControlKey.lblDauer);
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.stTbDauer), null, null,
            FormKey.SturzDialogNew, ControlKey.tbDauer);

            // Attaches a numeric value browser to the duration input, which OnCreateBindings also
            // binds to HilfeLeistungsDauer through _intCnv. Here the caption key and form/control
            // keys are the duration label's, not the input's tbDauer.
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.stTbDauer), 0, 300, 1, 0, "SturzProtokollEditView_Dauer", "Dauer bis Hilfeleistung:",
FormKey.SturzDialogNew, ControlKey.lblDauer);

            // Lookup fields from here on follow one shape: a label and a Spinner, then a remark
            // label and a text input. Each of the four elements has its own control key.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtSturzortLabel), "SturzProtokollEditView_SturzOrt", "Sturzort:",
            FormKey.SturzDialogNew, ControlKey.lblSturzOrt);
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbSturzOrt), null, null,
            FormKey.SturzDialogNew, ControlKey.cbSturzOrt);
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtSturzorbemLabel), "SturzProtokollEditView_SturzOrtBemerkung", "Sturzort Bemerkung:",
            FormKey.SturzDialogNew, ControlKey.lblSturzOrtKomm);
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtSturzorbemText), null, null,
            FormKey.SturzDialogNew, ControlKey.tbSturzOrtKomm);

            // The type label passes ControlKey.lblAusfuhrArt while its spinner and remark use the
            // cbSturzArt and tbSturzArtKomm keys; keys are used exactly as defined in ControlKey.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtSturzartLabel), "SturzProtokollEditView_SturzArt", "Sturzart:",
            FormKey.SturzDialogNew, ControlKey.lblAusfuhrArt);
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbSturzArt), null, null,
            FormKey.SturzDialogNew, ControlKey.cbSturzArt);
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtSturzartbemLabel), "SturzProtokollEditView_SturzArtBemerkung", "Sturzart Bemerkung:",
            FormKey.SturzDialogNew, ControlKey.lblSturzArtKomm);
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtSturzartbemText), null, null,
            FormKey.SturzDialogNew, ControlKey.tbSturzArtKomm);

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtSturzursacheLabel), "SturzProtokollEditView_SturzUrsache", "Sturzursache:",
            FormKey.SturzDialogNew, ControlKey.lblSturzUrs);
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbSturzUrsache), null, null,
            FormKey.SturzDialogNew, ControlKey.cbSturzUrs);
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtSturzursacheBemLabel), "SturzProtokollEditView_SturzUrsacheBemerkung", "Sturzursache Bemerkung:",
            FormKey.SturzDialogNew, ControlKey.lblSturzUrsKomm);
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtSturzursacheBemText), null, null,
            FormKey.SturzDialogNew, ControlKey.tbSturzUrsKomm);

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtVerletzungLabel), "SturzProtokollEditView_VerletzungArt", "Verletzungart:",
            FormKey.SturzDialogNew, ControlKey.lblVerletzart);
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbVerletzung), null, null,
            FormKey.SturzDialogNew, ControlKey.cbVerletzart);
            // The remark label for this field is keyed as ControlKey.cdotLabel1, not an
            // lbl-prefixed key.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtVerletzungBemLabel), "SturzProtokollEditView_VerletzungArtBemerkung", "Verletzungart Bemerkung:",
            FormKey.SturzDialogNew, ControlKey.cdotLabel1);
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtVerletzungBemText), null, null,
            FormKey.SturzDialogNew, ControlKey.tbVerletzart);
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtSturzbeschreibungLabel), "SturzProtokollEditView_SturzBeschreibung", "Sturzbeschreibung Gibt es Zeugen:",
            FormKey.SturzDialogNew, ControlKey.lblSturzb);
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtSturzbeschreibungText), null, null,
            FormKey.SturzDialogNew, ControlKey.tbSturzb);
            // Switch rows pass the same control key to the label and the switch; here both use
            // chkSturzhosen, so one setting addresses the pair.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtSturzHosenLabel), "SturzProtokollEditView_SturzHosen", "Sturzhosen getragen:",
            FormKey.SturzDialogNew, ControlKey.chkSturzhosen);
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.dtSturzHosenCB), null, null,
            FormKey.SturzDialogNew, ControlKey.chkSturzhosen);
            // Lookup spinners on the second pane use lbl/cb key pairs, except where noted below.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.stPflegeintensitaetLabel), "SturzProtokollEditView_PflegeIntensitat", "Intensität Pflege:",
            FormKey.SturzDialogNew, ControlKey.lblPflegeintens);
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbPflegeintervention), null, null,
            FormKey.SturzDialogNew, ControlKey.cbPflegeintens);
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.stBodenverhaeltnisLabel), "SturzProtokollEditView_BodenVerhaltnis", "Bodenverhältnisse:",
            FormKey.SturzDialogNew, ControlKey.lblBodenverh);
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbBodenverhaeltnis), null, null,
            FormKey.SturzDialogNew, ControlKey.cbBodenverh);
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtSchuhwerkLabel), "SturzProtokollEditView_Schuhwerk", "Getragenes Schuhwerk:",
            FormKey.SturzDialogNew, ControlKey.lblShuwerk);
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbSchuhwerk), null, null,
            FormKey.SturzDialogNew, ControlKey.cbShuwerk);
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtBettniveauLabel), "SturzProtokollEditView_BettNiveau", "Bettniveau:",
            FormKey.SturzDialogNew, ControlKey.lblBettniveau);
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbBettniveau), null, null,
            FormKey.SturzDialogNew, ControlKey.cbBettniveau);
            // cbSpitaleinweisung and cbSturzrisiko use the underscore-prefixed keys
            // _cbSpitaleinweisung and _cbSturzrisiko, while their labels use cdotLabel4 and
            // cdotLabel3.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtSpitaleinweisungLabel), "SturzProtokollEditView_SpitalEinweis", "Spitaleinweisung:",
            FormKey.SturzDialogNew, ControlKey.cdotLabel4);
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbSpitaleinweisung), null, null,
            FormKey.SturzDialogNew, ControlKey._cbSpitaleinweisung);
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtSturzrisikoLabel), "SturzProtokollEditView_Risiko", "Sturzrisiko:",
            FormKey.SturzDialogNew, ControlKey.cdotLabel3);
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbSturzrisiko), null, null,
            FormKey.SturzDialogNew, ControlKey._cbSturzrisiko);
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtBettgitterLabel), "SturzProtokollEditView_BettGitter", "Bettgitter:",
            FormKey.SturzDialogNew, ControlKey.lblBettgitter);
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbBettgitter), null, null,
            FormKey.SturzDialogNew, ControlKey.cbBettgitter);
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtRollaederLabel), "SturzProtokollEditView_RollenRader", "Rollen / Räder:",
            FormKey.SturzDialogNew, ControlKey.lblRollrae);
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbRollaeder), null, null,
            FormKey.SturzDialogNew, ControlKey.cbRollrae);
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtSturzfolgenLabel), "SturzProtokollEditView_SturzFolgen", "Sturzfolgen:",
            FormKey.SturzDialogNew, ControlKey.lblSturzfolg);
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbSturzfolgen), null, null,
            FormKey.SturzDialogNew, ControlKey.cbSturzfolg);
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtSturzfolgenBemerkungLabel), "SturzProtokollEditView_SturzFolgenBemerkung", "Sturzfolgen Bemerkung:",
            FormKey.SturzDialogNew, ControlKey.lblSturzfolgenkomm);
            // The remark inputs from here down are looked up as TextView. EditText derives from
            // TextView, so the lookup succeeds for the same ids that OnCreateBindings fetches as
            // EditText.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtSturzfolgenBemerkungText), null, null,
            FormKey.SturzDialogNew, ControlKey.tbSturzfolgenkomm);
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtRufglockeErreichbarLabel), "SturzProtokollEditView_RufGlockErreichbar", "Rufglocke erreichbar:",
            FormKey.SturzDialogNew, ControlKey.chkRufglockerr);
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.dtRufglockeErreichbarSwitch), null, null,
            FormKey.SturzDialogNew, ControlKey.chkRufglockerr);
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtLichtErreichtLabel), "SturzProtokollEditView_LichtErreichbar", "Licht war erreichbar:",
            FormKey.SturzDialogNew, ControlKey.chkLichterr);
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.dtLichtErreichtSwitch), null, null,
            FormKey.SturzDialogNew, ControlKey.chkLichterr);
            // Report switches each come with a comment label and comment text keyed separately
            // from the switch's shared chk key.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtArztberichtLabel), "SturzProtokollEditView_Arztbericht", "Bericht an Arzt:",
            FormKey.SturzDialogNew, ControlKey.chkArztBericht);
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.dtArztberichtSwitch), null, null,
            FormKey.SturzDialogNew, ControlKey.chkArztBericht);
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtArztberichtBemerkungLabel), "SturzProtokollEditView_ArztberichtBemerkung", "Kommentar:",
            FormKey.SturzDialogNew, ControlKey.lblArztKontaktKomm);
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtArztberichtBemerkungText), null, null,
            FormKey.SturzDialogNew, ControlKey.tbArztKontaktKomm);
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtAngehoerigenberichtLabel), "SturzProtokollEditView_Angehorigebericht", "Bericht an Angehörige:",
            FormKey.SturzDialogNew, ControlKey.chkBezPersonBericht);
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.dtAngehoerigenberichtSwitch), null, null,
            FormKey.SturzDialogNew, ControlKey.chkBezPersonBericht);
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtAngehoerigenberichtBemerkungLabel), "SturzProtokollEditView_AngehorigeBemerkung", "Kommentar:",
            FormKey.SturzDialogNew, ControlKey.lblBezPersKontaktKomm);
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtAngehoerigenberichtBemerkungText), null, null,
            FormKey.SturzDialogNew, ControlKey.tbBezPersKontaktKomm);
            // The hospital switch row reuses the Spitaleinweisung caption text used for
            // cbSpitaleinweisung above, but with its own resource key and the chkSpitalEinw
            // control key.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtSpitaleinweisungSwitchLabel), "SturzProtokollEditView_Spitaleinweisung", "Spitaleinweisung:",
            FormKey.SturzDialogNew, ControlKey.chkSpitalEinw);
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.dtSpitaleinweisungSwitch), null, null,
            FormKey.SturzDialogNew, ControlKey.chkSpitalEinw);
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtSpitaleinweisungBemerkungLabel), "SturzProtokollEditView_SpitaleinweisungBemerkung", "Kommentar  / Sonstiges:",
            FormKey.SturzDialogNew, ControlKey.lblSpitalEinwKomm);
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtSpitaleinweisungBemerkungText), null, null,
            FormKey.SturzDialogNew, ControlKey.tbSpitalEinwKomm);
            // The Arzt entry date label and both its date and time inputs follow the same pattern
            // as the protocol date; both inputs share ControlKey.dtArztDatum.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtArztEintragDatumLabel), "SturzProtokollEditView_ArztEintragDatum", "Arzt Eintragdatum:",
            FormKey.SturzDialogNew, ControlKey.lblArztDatum);
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.gtArztDatum), null, null,
            FormKey.SturzDialogNew, ControlKey.dtArztDatum);
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.gtArztUhrzeit), null, null,
            FormKey.SturzDialogNew, ControlKey.dtArztDatum);

            // Arzt-pane controls start here. The medication spinner and the diagnosis, X-ray and
            // reporting spinners each have a label key and a cb key; the comment fields have tb
            // keys.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtMedikamenteLabel), "SturzProtokollEditView_RisikoMedikament", "Risiko beeinflussende Medikamente:",
            FormKey.SturzDialogNew, ControlKey.lblRisikomedi);
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbMedikamente), null, null,
            FormKey.SturzDialogNew, ControlKey.cbRisikomedi);
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtMedikamenteBemerkungLabel), "SturzProtokollEditView_RisikoMedikamentBemerkung", "Kommentar Medikamente:",
            FormKey.SturzDialogNew, ControlKey.lblRisikomedikomm);

            // The medication comment input is fetched as EditText; OnCreateBindings binds it to
            // RisikoMedikamentBemerkung and gates it with ArztEditFS.
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtMedikamenteBemerkungText), null, null,
            FormKey.SturzDialogNew, ControlKey.tbRisikomedikomm);
            
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtDiagnoseLabel), "SturzProtokollEditView_ArztDiagnose", "Diagnose:",
            FormKey.SturzDialogNew, ControlKey.lblArztdiag);
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbDiagnose), null, null,
            FormKey.SturzDialogNew, ControlKey.cbArtzdiag);
            // The diagnosis remark label uses lblArztsturzfolgekomm while the input uses
            // tbArtzdiagkomm; both keys are used as defined.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtDiagnoseBemerkungLabel), "SturzProtokollEditView_ArztSturzFolgeBemerkung", "Kommentar Sturzfoldgen:",
            FormKey.SturzDialogNew, ControlKey.lblArztsturzfolgekomm);
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtDiagnoseBemerkungText), null, null,
            FormKey.SturzDialogNew, ControlKey.tbArtzdiagkomm);

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtRoentgenkontrolleLabel), "SturzProtokollEditView_SturzRoen", "Röntgenkontrolle:",
            FormKey.SturzDialogNew, ControlKey.lblRoentgen);
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbRoentgenkontrolle), null, null,
            FormKey.SturzDialogNew, ControlKey.cbRoentgen);

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtAusfuehrungLabel), "SturzProtokollEditView_SturzMarzt", "Spitalanweisung Meldung and Arzt:",
            FormKey.SturzDialogNew, ControlKey.lblMeldarzt);
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbAusfuehrung), null, null,
            FormKey.SturzDialogNew, ControlKey.cbMeldarzt);

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtIntensitaetLabel), "SturzProtokollEditView_SturzInten", "Intensität Arzt:",
            FormKey.SturzDialogNew, ControlKey.lblIntensitaet);
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbIntensitaet), null, null,
            FormKey.SturzDialogNew, ControlKey.cbIntensitaet);

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtManagementLabel), "SturzProtokollEditView_SturzMang", "Diagnose:",
            FormKey.SturzDialogNew, ControlKey.lblMeldange);
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbManagement), null, null,
            FormKey.SturzDialogNew, ControlKey.cbMeldange);
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtPDLLabel), "SturzProtokollEditView_SturzMpdl", "Diagnose:",
            FormKey.SturzDialogNew, ControlKey.lblMeldpdl);
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbPDL), null, null,
            FormKey.SturzDialogNew, ControlKey.cbMeldpdl);
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtWeitereMassnahmenLabel), "SturzProtokollEditView_ArztWeitereMassnahmen", "Wieterre Massnahmen:",
            FormKey.SturzDialogNew, ControlKey.lblWeitmass);
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtWeitereMassnahmenText), null, null,
            FormKey.SturzDialogNew, ControlKey.tbWeitmass);

            // The Pflegebericht controls pass plain string form and control keys instead of
            // FormKey/ControlKey values. The switch and its label share "lblEintragPflegebericht".
            // The event spinner, its label, the comment label and the comment input all share
            // "tbPflegebericht".
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.swEintragPflegeLabel), "SturzProtokollEditView_EintragPB", "Entry in Pflegebericht:", "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.swEintragPflegeCB), null, null, "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cbPflegeEntryLabel), "SturzProtokollEditView_Ereignis", "Event:", "EintragPflegeberichtUserControl", "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbPflegeEntry), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tbPflegeEntryLabel), "SturzProtokollEditView_EreignisKomment", "Event comment:", "EintragPflegeberichtUserControl", "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbPflegeEntryText), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht");

            // The chart-type label passes two further arguments after its control key. The cbChart
            // spinner below is keyed under FormKey.SturzForm and btnReiterSet rather than the
            // SturzDialogNew form used by everything else here.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.dtReiterTypLabel), "SturzProtokollEditView_ReiterTyp", "Reitertyp:", FormKey.SturzDialogNew, ControlKey.btnSaveReiterType, null, true);
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbChart), null, null, FormKey.SturzForm, ControlKey.btnReiterSet);
        }

        /// <summary>
        /// Bindings address the logic by property-path strings such as "CurrentSP.BO.SturzOrtID".
        /// Renaming a property on the logic or its BO therefore also requires updating the matching
        /// string here, since the compiler does not check them.
        /// </summary>
        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            // The progress bar's visibility follows LongActionInProgress on the logic.
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.gProgressBar_View), Logic, "LongActionInProgress");

            // Back and Save buttons are bound to commands on the logic. SaveCommand.Enabled is
            // also the path that gates the Pflegebericht switch, spinner, comment field and chart
            // spinner at the end of this method.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.BtnGoBackButton), Logic.GoBackCommand);

            SetupButtonBinding(FindViewById<Button>(Resource.Id.BtnSaveButton), Logic.SaveCommand);

            // The one SturzProtokollDatum value is displayed in two fields. The delegate formats
            // it with "date" here and with "time" for dtUhrzeit. Example: a value holding 5 March
            // 14:35 puts its date part here and 14:35 in the next field, each in the converter's
            // own format.
            SetupSetterBinding(
                FindViewById<EditText>(Resource.Id.dtTextDate), Logic, "CurrentSP.BO.SturzProtokollDatum",
                delegate (DateTimeOffset datum, EditText et) { et.Text = _dateTimeCnv.Convert(datum, "date"); });

            SetupSetterBinding(
                FindViewById<EditText>(Resource.Id.dtUhrzeit), Logic, "CurrentSP.BO.SturzProtokollDatum",
                delegate (DateTimeOffset datum, EditText et) { et.Text = _dateTimeCnv.Convert(datum, "time"); });

            // The local et is reused for each picker field. The Click handlers never read it, so
            // reassigning it below does not redirect the handlers attached earlier.
            EditText et = FindViewById<EditText>(Resource.Id.dtSturzzeitTextDate);

            // Opens a date picker seeded with the stored fall date, or today when none is set.
            // Android's DatePickerDialog counts months from 0, so Month - 1 converts: a stored
            // March (Month 3) opens the picker on index 2.
            et.Click += delegate (object sender, EventArgs e)
            {
                if (Logic.CurrentSP.SturzZeitpunktDatum.HasValue)
                {
                    new DatePickerDialog(Activity, OnZeitpunktDateSet,
                          Logic.CurrentSP.SturzZeitpunktDatum.Value.Year,
                          Logic.CurrentSP.SturzZeitpunktDatum.Value.Month - 1,
                          Logic.CurrentSP.SturzZeitpunktDatum.Value.Day).Show();
                }
                else
                {
                    // DateTimeOffset.Now, in the device's local offset, seeds the picker only when
                    // SturzZeitpunktDatum is null.
                    DateTimeOffset d = DateTimeOffset.Now;
                    new DatePickerDialog(Activity, OnZeitpunktDateSet,
                        d.Year, d.Month - 1, d.Day).Show();
                }
            };

            // The field text is driven by the BO property SturzZeitpunkt, not by the
            // SturzZeitpunktDatum value the picker reads. The delegate takes DateTimeOffset?, so a
            // null value also reaches the converter.
            SetupSetterBinding(
                et, Logic, "CurrentSP.BO.SturzZeitpunkt",
                delegate (DateTimeOffset? datum, EditText et) { et.Text = _dateTimeCnv.Convert(datum, "date"); });

            et = FindViewById<EditText>(Resource.Id.dtSturzzeitUhrzeit);

            // Time picker in 24-hour mode (the final true), seeded with the stored hour and minute
            // or with the current time. Unlike the date picker, no offset is needed because hours
            // and minutes are passed as they are.
            et.Click += delegate (object sender, EventArgs e)
            {
                if (Logic.CurrentSP.SturzZeitpunktDatum.HasValue)
                {
                    new TimePickerDialog(Activity, OnZeitpunktTimeSet,
                      Logic.CurrentSP.SturzZeitpunktDatum.Value.Hour,
                      Logic.CurrentSP.SturzZeitpunktDatum.Value.Minute,
                      true).Show();
                }
                else
                {
                    DateTimeOffset d = DateTimeOffset.Now;
                    new TimePickerDialog(Activity, OnZeitpunktTimeSet,
                        d.Hour, d.Minute,
                        true).Show();
                }
            };

            // Second view of the same SturzZeitpunkt value, formatted with "time" instead of
            // "date".
            SetupSetterBinding(
                et, Logic, "CurrentSP.BO.SturzZeitpunkt",
                delegate (DateTimeOffset? datum, EditText et) { et.Text = _dateTimeCnv.Convert(datum, "time"); });

            // The Arzt entry date uses the same picker pattern against ArztEintragDatum, writing
            // the chosen date back through OnArztEintragDateSet. A stored 12 July (Month 7) opens
            // the picker on month index 6.
            et = FindViewById<EditText>(Resource.Id.gtArztDatum);
            et.Click += delegate (object sender, EventArgs e)
            {
                if (Logic.CurrentSP.ArztEintragDatum.HasValue)
                {
                    new DatePickerDialog(Activity, OnArztEintragDateSet,
                          Logic.CurrentSP.ArztEintragDatum.Value.Year,
                          Logic.CurrentSP.ArztEintragDatum.Value.Month - 1,
                          Logic.CurrentSP.ArztEintragDatum.Value.Day).Show();
                }
                else
                {
                    DateTimeOffset d = DateTimeOffset.Now;
                    new DatePickerDialog(Activity, OnArztEintragDateSet,
                        d.Year, d.Month - 1, d.Day).Show();
                }
            };
            // Displays the date part of the BO ArztEintragDatum value in this field.
            SetupSetterBinding(
                et, Logic, "CurrentSP.BO.ArztEintragDatum",
                delegate (DateTimeOffset? datum, EditText et) { et.Text = _dateTimeCnv.Convert(datum, "date"); });

            et = FindViewById<EditText>(Resource.Id.gtArztUhrzeit);
            // Time half of the Arzt entry, seeded from ArztEintragDatum's hour and minute or the
            // current time, and answered by OnArztEintragTimeSet.
            et.Click += delegate (object sender, EventArgs e)
            {
                if (Logic.CurrentSP.ArztEintragDatum.HasValue)
                {
                    new TimePickerDialog(Activity, OnArztEintragTimeSet,
                      Logic.CurrentSP.ArztEintragDatum.Value.Hour,
                      Logic.CurrentSP.ArztEintragDatum.Value.Minute,
                      true).Show();
                }
                else
                {
                    DateTimeOffset d = DateTimeOffset.Now;
                    new TimePickerDialog(Activity, OnArztEintragTimeSet,
                        d.Hour, d.Minute,
                        true).Show();
                }
            };
            // Same ArztEintragDatum value, formatted with "time" for the time field.
            SetupSetterBinding(
                et, Logic, "CurrentSP.BO.ArztEintragDatum",
                delegate (DateTimeOffset? datum, EditText et) { et.Text = _dateTimeCnv.Convert(datum, "time"); });
            // The duration input binds to HilfeLeistungsDauer through _intCnv, with "int?" as the
            // extra argument. The numeric browser attached in OnCustomizeControls works on this
            // same field.
            SetupEditTextBinding(
                FindViewById<EditText>(Resource.Id.stTbDauer), Logic, "CurrentSP.BO.HilfeLeistungsDauer", _intCnv, "int?");

            // Each lookup spinner takes its items from a list on the logic, here SturzOrtList, and
            // binds to an ID property on CurrentSP.BO. Each is followed by its free-text remark,
            // bound to the matching Bemerkung property.
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbSturzOrt), Logic.SturzOrtList, Logic, "CurrentSP.BO.SturzOrtID", true);

            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.dtSturzorbemText), Logic, "CurrentSP.BO.SturzOrtBemerkung");

            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbSturzArt), Logic.SturzArtList, Logic, "CurrentSP.BO.SturzArtID", true);

            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.dtSturzartbemText), Logic, "CurrentSP.BO.SturzArtBemerkung");

            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbSturzUrsache), Logic.SturzUrsacheList, Logic, "CurrentSP.BO.SturzUrsacheID", true);

            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.dtSturzursacheBemText), Logic, "CurrentSP.BO.SturzUrsacheBemerkung");

            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbVerletzung), Logic.VerlArtList, Logic, "CurrentSP.BO.VerletzungArtID", true);

            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.dtVerletzungBemText), Logic, "CurrentSP.BO.VerletzungArtBemerkung");

            // Free-text description and the boolean SturzHosen switch complete the first pane's
            // data bindings.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.dtSturzbeschreibungText), Logic, "CurrentSP.BO.SturzBeschreibung");

            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.dtSturzHosenCB), Logic, "CurrentSP.BO.SturzHosen");

            // Every input of the first pane, including both protocol date fields, is enabled
            // through EditFS.Enabled, so one flag on the logic locks or unlocks the whole group at
            // once.
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtTextDate), Logic, "EditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtUhrzeit), Logic, "EditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtSturzzeitTextDate), Logic, "EditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtSturzzeitUhrzeit), Logic, "EditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.stTbDauer), Logic, "EditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbSturzOrt), Logic, "EditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtSturzorbemText), Logic, "EditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbSturzArt), Logic, "EditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtSturzartbemText), Logic, "EditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbSturzUrsache), Logic, "EditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtSturzursacheBemText), Logic, "EditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbVerletzung), Logic, "EditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtVerletzungBemText), Logic, "EditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtSturzbeschreibungText), Logic, "EditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.dtSturzHosenCB), Logic, "EditFS.Enabled", false);

            // Second block of lookup spinners, each fed by its own list on the logic and bound to
            // its own ID on CurrentSP.BO. Adding a spinner here also needs a matching enabled
            // binding below.
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbPflegeintervention), Logic.PflIntenList, Logic, "CurrentSP.BO.PflegeIntensitatID", true);
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbBodenverhaeltnis), Logic.BodenVList, Logic, "CurrentSP.BO.BodenVerhaltnisID", true);
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbSchuhwerk), Logic.SchuhWList, Logic, "CurrentSP.BO.SchuhwerkID", true);
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbBettniveau), Logic.BettNivList, Logic, "CurrentSP.BO.BettNiveauID", true);
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbSpitaleinweisung), Logic.SpitalWeisList, Logic, "CurrentSP.BO.SpitalEinweisID", true);
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbSturzrisiko), Logic.StRisikoList, Logic, "CurrentSP.BO.RisikoID", true);
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbBettgitter), Logic.BettGiList, Logic, "CurrentSP.BO.BettGitterID", true);
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbRollaeder), Logic.RollRaeList, Logic, "CurrentSP.BO.RollenRaderID", true);
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbSturzfolgen), Logic.SturzFolgList, Logic, "CurrentSP.BO.SturzFolgenID", true);

            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.dtSturzfolgenBemerkungText), Logic, "CurrentSP.BO.SturzFolgenBemerkung");

            // Switches bind booleans on the BO. The doctor-report, relatives-report and hospital
            // switches are each followed by the comment field bound to their Bemerkung property.
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.dtRufglockeErreichbarSwitch), Logic, "CurrentSP.BO.RufGlockErreichbar");

            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.dtLichtErreichtSwitch), Logic, "CurrentSP.BO.LichtErreichbar");

            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.dtArztberichtSwitch), Logic, "CurrentSP.BO.Arztbericht");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.dtArztberichtBemerkungText), Logic, "CurrentSP.BO.ArztberichtBemerkung");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.dtAngehoerigenberichtSwitch), Logic, "CurrentSP.BO.Angehorigebericht");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.dtAngehoerigenberichtBemerkungText), Logic, "CurrentSP.BO.AngehorigeBemerkung");

            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.dtSpitaleinweisungSwitch), Logic, "CurrentSP.BO.Spitaleinweisung");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.dtSpitaleinweisungBemerkungText), Logic, "CurrentSP.BO.SpitaleinweisungBemerkung");

            // The same EditFS.Enabled flag covers this second block, so both panes' record fields
            // share one editable state.
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbPflegeintervention), Logic, "EditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbBodenverhaeltnis), Logic, "EditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbSchuhwerk), Logic, "EditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbBettniveau), Logic, "EditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbSpitaleinweisung), Logic, "EditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbSturzrisiko), Logic, "EditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbBettgitter), Logic, "EditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbRollaeder), Logic, "EditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbSturzfolgen), Logic, "EditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtSturzfolgenBemerkungText), Logic, "EditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.dtRufglockeErreichbarSwitch), Logic, "EditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.dtLichtErreichtSwitch), Logic, "EditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.dtArztberichtSwitch), Logic, "EditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtArztberichtBemerkungText), Logic, "EditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.dtAngehoerigenberichtSwitch), Logic, "EditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtAngehoerigenberichtBemerkungText), Logic, "EditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.dtSpitaleinweisungSwitch), Logic, "EditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtSpitaleinweisungBemerkungText), Logic, "EditFS.Enabled", false);

            // The medication spinner uses SetupSpinnerLeiKatBinding instead of the lookup binding,
            // fed by MedikamentList, and stores its selection in RisikoMedikamentID. The browse
            // button beside it runs BrowseMedikamentCommand.
            SetupSpinnerLeiKatBinding(FindViewById<Spinner>(Resource.Id.cbMedikamente), Logic.MedikamentList, Logic, "CurrentSP.BO.RisikoMedikamentID", true);

            SetupClickBinding(FindViewById<Button>(Resource.Id.btnBrowseMedikament), Logic.BrowseMedikamentCommand);

            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.dtMedikamenteBemerkungText), Logic, "CurrentSP.BO.RisikoMedikamentBemerkung");

            // Arzt-pane spinners, each bound to its list and ID on CurrentSP.BO; diagnosis and
            // further-measures text go to ArztSturzFolgeBemerkung and ArztWeitereMassnahmen.
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbDiagnose), Logic.ArztDiagList, Logic, "CurrentSP.BO.ArztDiagnoseID", true);

            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.dtDiagnoseBemerkungText), Logic, "CurrentSP.BO.ArztSturzFolgeBemerkung");

            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbRoentgenkontrolle), Logic.SturzRoenList, Logic, "CurrentSP.BO.SturzRoenID", true);

            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbAusfuehrung), Logic.SturzMarztList, Logic, "CurrentSP.BO.SturzMarztID", true);

            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbIntensitaet), Logic.SturzIntenList, Logic, "CurrentSP.BO.SturzIntenID", true);

            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbManagement), Logic.SturzMangList, Logic, "CurrentSP.BO.SturzMangID", true);

            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbPDL), Logic.SturzMpdlList, Logic, "CurrentSP.BO.SturzMpdlID", true);

            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.dtWeitereMassnahmenText), Logic, "CurrentSP.BO.ArztWeitereMassnahmen");

            // Arzt-pane inputs, including the Arzt entry date and time, are enabled by
            // ArztEditFS.Enabled rather than EditFS. The two separate flags let the Arzt pane be
            // editable while the other panes are read-only, or the reverse.
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbMedikamente), Logic, "ArztEditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtMedikamenteBemerkungText), Logic, "ArztEditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbDiagnose), Logic, "ArztEditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtDiagnoseBemerkungText), Logic, "ArztEditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbRoentgenkontrolle), Logic, "ArztEditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbAusfuehrung), Logic, "ArztEditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbIntensitaet), Logic, "ArztEditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbManagement), Logic, "ArztEditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbPDL), Logic, "ArztEditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtWeitereMassnahmenText), Logic, "ArztEditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.gtArztDatum), Logic, "ArztEditFS.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.gtArztUhrzeit), Logic, "ArztEditFS.Enabled", false);

            // The switch toggles PBOn on the logic. The event spinner and comment write into
            // CurrentSP.Pflegebericht.BO, a nested record separate from CurrentSP.BO.
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swEintragPflegeCB), Logic, "PBOn");
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbPflegeEntry), Logic.EreignisList, Logic, "CurrentSP.Pflegebericht.BO.EreignisCode", true);
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbPflegeEntryText), Logic, "CurrentSP.Pflegebericht.BO.EreignisBemerkung");

            // The chart-type spinner uses its own binding helper with ReiterTypList and
            // ReiterTypID.
            SetupSpinnerReiterTypBinding(FindViewById<Spinner>(Resource.Id.cbChart), Logic.ReiterTypList, Logic, "CurrentSP.BO.ReiterTypID", true);

            // The Pflegebericht switch is enabled only while SaveCommand is enabled.
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swEintragPflegeCB), Logic, "SaveCommand.Enabled", false);
            // The event spinner's enabled state is the AND of PflegeberichtFS.Enabled and
            // SaveCommand.Enabled. Each of the two bindings watches one path and reads the other
            // flag from Logic at that moment. Example: PflegeberichtFS turns true while Save is
            // disabled, giving true && false = false; when Save later enables, the second binding
            // computes true && true = true.
            SetupSetterBinding(
                FindViewById<Spinner>(Resource.Id.cbPflegeEntry), Logic, "PflegeberichtFS.Enabled",
                delegate (bool pfs, Spinner et)
                {
                    et.Enabled = pfs && Logic.SaveCommand.Enabled;
                });
            // Mirror of the binding above, keyed on SaveCommand.Enabled. Without it, a change in
            // Save's state after PflegeberichtFS has settled would not update the spinner.
            SetupSetterBinding(
    FindViewById<Spinner>(Resource.Id.cbPflegeEntry), Logic, "SaveCommand.Enabled",
    delegate (bool se, Spinner et)
    {
        et.Enabled = se && Logic.PflegeberichtFS.Enabled;
    });
            // Visibility of the event spinner and its label follows PBEreignisFS.Visible,
            // independently of the enabled state set above.
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.cbPflegeEntry), Logic, "PBEreignisFS.Visible", false);
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.cbPflegeEntryLabel), Logic, "PBEreignisFS.Visible", false);
            // The comment field uses the same two-binding AND of PflegeberichtFS.Enabled and
            // SaveCommand.Enabled as the event spinner.
            SetupSetterBinding(
                FindViewById<EditText>(Resource.Id.tbPflegeEntryText), Logic, "PflegeberichtFS.Enabled",
                delegate (bool pfs, EditText et)
                {
                    et.Enabled = pfs && Logic.SaveCommand.Enabled;
                });
            // Mirror keyed on SaveCommand.Enabled, reading PflegeberichtFS.Enabled from Logic when
            // Save's state changes.
            SetupSetterBinding(
FindViewById<EditText>(Resource.Id.tbPflegeEntryText), Logic, "SaveCommand.Enabled",
delegate (bool se, EditText et)
{
    et.Enabled = se && Logic.PflegeberichtFS.Enabled;
});
            // The chart-type spinner is editable only while SaveCommand is enabled.
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbChart), Logic, "SaveCommand.Enabled", false);

        }

        /// <summary>
        /// Awaits the base navigation first, so the tab choice uses IsEditArztMode as it stands
        /// after that step. When the flag is set, the Arzt pane holding the ArztEditFS fields is
        /// selected.
        /// </summary>
        protected override async Task OnNavigatedTo(NavigationEventArgs e)
        {
            await base.OnNavigatedTo(e);

            if (Logic.IsEditArztMode)
            {
                SetSelectedTab(_TabArztButton);
            }
        }

        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            Logic.CurrentSP.SturzProtokollDate = (DateTimeOffset)e.Date;
        }

        private void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            Logic.CurrentSP.SturzProtokollTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }

        /// <summary>
        /// Picker callback for the fall date. e.Date is a DateTime that the cast converts to
        /// DateTimeOffset and stores as SturzZeitpunktDate; the time part is set separately by
        /// OnZeitpunktTimeSet.
        /// </summary>
        private void OnZeitpunktDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            Logic.CurrentSP.SturzZeitpunktDate = (DateTimeOffset)e.Date;
        }

        /// <summary>
        /// Builds a TimeSpan with seconds fixed at 0. Picking 14:35 stores 14:35:00 as
        /// SturzZeitpunktTime.
        /// </summary>
        private void OnZeitpunktTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            Logic.CurrentSP.SturzZeitpunktTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }

        /// <summary>
        /// Arzt entry counterpart of OnZeitpunktDateSet, called by the gtArztDatum picker; it
        /// converts the picked DateTime and stores it as ArztEintragDate.
        /// </summary>
        private void OnArztEintragDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            Logic.CurrentSP.ArztEintragDate = (DateTimeOffset)e.Date;
        }

        /// <summary>
        /// Stores the hour and minute from the gtArztUhrzeit picker as ArztEintragTime with seconds
        /// 0; for example, 08:05 becomes 08:05:00.
        /// </summary>
        private void OnArztEintragTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            Logic.CurrentSP.ArztEintragTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }
        #endregion
    }
}
