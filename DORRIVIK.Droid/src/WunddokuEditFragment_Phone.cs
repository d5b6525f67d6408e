/*
 * Drives the phone screen for editing one wound documentation entry held by WunddokuEditVL. It
 * inflates the layout, pairs five tab buttons with their panels, gives labels and inputs their
 * text and settings through UICustMgr, and binds each control to the logic through string property
 * paths rooted mostly at CurrentWD. Nearly every input is enabled only while SaveCommand.Enabled
 * is true, so the form is editable only while saving is possible. A tap on the wound map stores a
 * position in a fixed 369 by 500 space, and GetWundMarginParams turns it back into margins to
 * place the number marker. The photo tab renders WundPhoto rows whose bitmaps come from the shared
 * BinaryDataHelper or from Base64 thumbnail text, and only the row that is CurrentPhoto can zoom.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

using Android.Widget;

using Android.Runtime;
using Android.OS;


using Zendanix.Belmerel.Shared;
using Com.Jsibbold.Zoomage;
using Android.Content;
using Android.App;
using DORRIVIK.Localizations;
using DORRIVIK.Shared.VL;
using DORRIVIK.Shared;
using AndroidX.Fragment.App;
using Android.Views;
using DORRIVIK.Shared.Backend;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Registers the view under the key WUNDDOKU_EDIT for phones on Android. The Activity attribute
    /// sets AdjustPan, so the window pans instead of resizing when the soft keyboard opens, and
    /// StateUnchanged, so the keyboard keeps the visibility it had before.
    /// </summary>
    [ViewRegistration("WUNDDOKU_EDIT", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
    [Android.App.Activity(Label = "DORRIVIKDroid.App", Icon = "@drawable/applogo_icon", MainLauncher = false, WindowSoftInputMode = Android.Views.SoftInput.AdjustPan | Android.Views.SoftInput.StateUnchanged)]
    public class WunddokuEditFragment_Phone : DORRIVIKFragmentBase
    {
        // 5 Tabs

        Button _TabGeneralButton;
        Button _TabWundMapButton;
        Button _TabEnhancedButton;
        Button _TabPhotosButton;
        Button _TabOptionsButton;

        /// <summary>
        /// Content panels, one per tab button above. RegisterTabs receives each button together
        /// with its panel, so a tab's button and panel must be added or removed as a pair.
        /// </summary>
        View _vTabGeneral;
        View _vTabWundMap;
        View _vTabEnhanced;
        View _vTabPhotos;
        View _vTabOptions;
        View _stagePanel;

        /// <summary>
        /// These converters are static, so every instance of this fragment shares the same objects.
        /// _dateTimeCnv formats with a "date" or "time" mode, or with a language code in photo
        /// rows.
        /// </summary>
        static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
        static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();
        static IntToStringConverter _intToStringCnv = new IntToStringConverter();

        /// <summary>
        /// Supplies the view logic. The Logic property casts base.Logic to WunddokuEditVL, and that
        /// cast holds because this method creates that type.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new WunddokuEditVL();
        }

        /// <summary>
        /// Typed access to the base logic. Every binding and handler below reads its state through
        /// this property, such as CurrentWD, SaveCommand, the lookup lists and the photo state.
        /// </summary>
        protected WunddokuEditVL Logic
        {
            get { return (WunddokuEditVL)base.Logic; }
        }

        /// <summary>
        /// Inflates the phone layout without attaching it to container, because the fragment
        /// attaches the returned view itself. It then caches the tab buttons and panels for
        /// RegisterTabs and hooks the wound map's touch event.
        /// </summary>
        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            View v = inflater.Inflate(Resource.Layout.view_wunddoku_edit_phone, container, false);

            // The tab buttons are kept in fields because OnCustomizeControls later sets their
            // captions.
            _TabGeneralButton = v.FindViewById<Button>(Resource.Id._TabGeneralButton);
            _TabWundMapButton = v.FindViewById<Button>(Resource.Id._TabWundMapButton);
            _TabEnhancedButton = v.FindViewById<Button>(Resource.Id._TabEnhancedButton);
            _TabPhotosButton = v.FindViewById<Button>(Resource.Id._TabPhotosButton);
            _TabOptionsButton = v.FindViewById<Button>(Resource.Id._TabOptionsButton);

            _vTabGeneral = v.FindViewById(Resource.Id.vTabGeneral);
            _vTabWundMap = v.FindViewById(Resource.Id.vTabWundMap);
            _vTabEnhanced = v.FindViewById(Resource.Id.vTabEnhanced);
            _vTabPhotos = v.FindViewById(Resource.Id.vTabPhotos);
            _vTabOptions = v.FindViewById(Resource.Id.vTabOptions);
            _stagePanel = v.FindViewById<RelativeLayout>(Resource.Id.stagePanel);

            // Each tuple pairs a button with the panel it belongs to, starting with the General
            // tab.
            RegisterTabs((_TabGeneralButton, _vTabGeneral),
                         (_TabWundMapButton, _vTabWundMap),
                         (_TabEnhancedButton, _vTabEnhanced),
                         (_TabPhotosButton, _vTabPhotos),
                         (_TabOptionsButton, _vTabOptions));

            // The wound map gets a raw touch handler so that a tap position can be recorded. The
            // handler looks the same layout up again by id and does not use this local.
            LinearLayout llWund = v.FindViewById<LinearLayout>(Resource.Id.llWund);
            llWund.Touch += llWund_Touch;

            return v;
        }

        /// <summary>
        /// Records where the wound map was touched as a position in a fixed 369 by 500 space, so
        /// the stored value does not depend on the device's layout size. For example, a tap at x
        /// 184.5 on a map whose layout width is 738 gives 184.5 * 369 / 738 = 92.25, which
        /// truncates to 92.
        /// </summary>
        private void llWund_Touch(object sender, View.TouchEventArgs e)
        {
            // Positions change only for a new entry while saving is enabled. On an existing entry,
            // or while save is disabled, touches are ignored and the stored WundX and WundY stay
            // as they are.
            if (Logic.SaveCommand.Enabled && Logic.IsCreateNewMode)
            {
                // MotionEvent coordinates are in pixels relative to the touched view, not to the
                // screen.
                float x = e.Event.GetX();
                float y = e.Event.GetY();

                var llwundmap = FindViewById<LinearLayout>(Resource.Id.llWund);

                // Scaling uses LayoutParameters.Width, the width set on the layout, rather than a
                // measured width. The int cast truncates toward zero.
                Logic.CurrentWD.BO.WundX = (int)(x * 369f / llwundmap.LayoutParameters.Width);
                // Uses the same mapping vertically against 500. For example, a tap at y 300 on a
                // layout height of 1000 stores 300 * 500 / 1000 = 150.
                Logic.CurrentWD.BO.WundY = (int)(y * 500f / llwundmap.LayoutParameters.Height);
                var vw = FindViewById<TextView>(Resource.Id.vwWundnr);
                // Reads the values just written back from the entry and turns them into margins,
                // so the marker lands on the truncated stored position and not on the exact touch
                // point. The marker is then shown, because the CurrentWD binding hides it while no
                // position is stored.
                vw.LayoutParameters = GetWundMarginParams(llwundmap, vw, Logic.CurrentWD.BO.WundX.Value, Logic.CurrentWD.BO.WundY.Value);
                vw.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Applies text and settings to labels, tab buttons and inputs through UICustMgr. Label
        /// calls pass a key and a literal text. Input calls pass null for both and give only the
        /// trailing pair of names, and several controls share the same pair.
        /// </summary>
        protected override void OnCustomizeControls()
        {
            // The base customization runs first, so the calls for individual controls here come
            // after it.
            base.OnCustomizeControls();

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblWundNr), "WundEditView_WundNr", "Wund Nr.");

            // Tab buttons get their captions through the same call as labels, but with no trailing
            // names.
            UICustMgr.CustomizeElement(this, _TabGeneralButton, "WundEditView_Allgemeine", "General");
            UICustMgr.CustomizeElement(this, _TabWundMapButton, "WundEditView_Wund", "Wund");
            UICustMgr.CustomizeElement(this, _TabEnhancedButton, "WundEditView_Enhanced", "Enhanced");
            UICustMgr.CustomizeElement(this, _TabPhotosButton, "WundEditView_Photos", "Photos");
            UICustMgr.CustomizeElement(this, _TabOptionsButton, "WundEditView_Optionen", "Options");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblDatum), "WundEditView_Datum", "Datum:", "WundversorgungDialog", "lblDatum");
            // The date box and the time box both pass the trailing name dtDatum, so whatever
            // UICustMgr applies for that name applies to both. The valid-from pair below shares
            // dtValid in the same way.
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtDatum), null, null, "WundversorgungDialog", "dtDatum");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtWunddokuZeit), null, null, "WundversorgungDialog", "dtDatum");

            // The valid-from label is tied to cdotLabel1, while its "bis:" counterpart gets only a
            // key and text, with no trailing names.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel1), "WundEditView_GultigVon", "Gültig von:", "WundversorgungDialog", "cdotLabel1");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtGultigBis), null, null, "WundversorgungDialog", "dtValid");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.dtBisWunddokuZeit), null, null, "WundversorgungDialog", "dtValid");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBis), "WundEditView_GultigBis", "bis:");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel27), "WundEditView_Wundtyp", "Wundtyp:", "WundversorgungDialog", "cdotLabel27");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id._cbWundtyp), null, null, "WundversorgungDialog", "_cbWundtyp");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblHerkunft), "WundEditView_Herkunft", "Herkunft:", "WundversorgungDialog", "lblHerkunft");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbHerkunft), null, null, "WundversorgungDialog", "cbHerkunft");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblKontaktKomm), "WundEditView_LokalisationsBeschreibung", "Lokalisations beschreibung:", "WundversorgungDialog", "lblKontaktKomm");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbLokalization), null, null, "WundversorgungDialog", "tbLokalization");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblBezugsperson), "WundEditView_Klassifikation", "Klassifikation:", "WundversorgungDialog", "lblBezugsperson");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbKlassifikation), null, null, "WundversorgungDialog", "cbKlassifikation");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel2), "WundEditView_Flache", "Fläche:", "WundversorgungDialog", "cdotLabel2");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbFlaeche), null, null, "WundversorgungDialog", "tbFlaeche");
            // Adds a value browser to the area field with the numbers 0, 50, 0.1m and 1, and with
            // the same key and text as its label. The depth field below gets the identical setup.
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.tbFlaeche), 0, 50, 0.1m, 1, "WundEditView_Flache", "Fläche:", "WundversorgungDialog", "cdotLabel2");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbFlache), null, null, "WundversorgungDialog", "cbFlache");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbFlaeche_text), null, null, "WundversorgungDialog", "tbFlaeche_text");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel3), "WundEditView_Tiefe", "Tiefe:", "WundversorgungDialog", "cdotLabel3");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbTiefe), null, null, "WundversorgungDialog", "tbTiefe");
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.tbTiefe), 0, 50, 0.1m, 1, "WundEditView_Tiefe", "Tiefe:", "WundversorgungDialog", "cdotLabel3");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbTiefe), null, null, "WundversorgungDialog", "cbTiefe");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbTiefe_text), null, null, "WundversorgungDialog", "tbTiefe_text");

            // The switch labels use the switch's name as their trailing name instead of their own
            // id, so each label and its switch share one entry.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblTaschen), "WundEditView_Taschenbildung", "Taschenbildung:", "WundversorgungDialog", "ckTaschen");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.ckTaschen), null, null, "WundversorgungDialog", "ckTaschen");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblUnter), "WundEditView_Unterminierung", "Unterminierung:", "WundversorgungDialog", "ckUnter");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.ckUnter), null, null, "WundversorgungDialog", "ckUnter");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel4), "WundEditView_Nekrose", "Nekrose:", "WundversorgungDialog", "cdotLabel4");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbNekrose), null, null, "WundversorgungDialog", "cbNekrose");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel5), "WundEditView_Infektionszeichen", "Infektionszeichen:", "WundversorgungDialog", "cdotLabel5");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbInfektion), null, null, "WundversorgungDialog", "cbInfektion");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel6), "WundEditView_Exsudation", "Exsudation:", "WundversorgungDialog", "cdotLabel6");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbExsudation), null, null, "WundversorgungDialog", "cbExsudation");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel7), "WundEditView_Granulation", "Granulation:", "WundversorgungDialog", "cdotLabel7");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbGranulation), null, null, "WundversorgungDialog", "cbGranulation");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel8), "WundEditView_Epithelbildung", "Epithelbildung:", "WundversorgungDialog", "cdotLabel8");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbEpithel), null, null, "WundversorgungDialog", "cbEpithel");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel9), "WundEditView_Wundgeruch", "Wundgeruch:", "WundversorgungDialog", "cdotLabel9");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbGeruch), null, null, "WundversorgungDialog", "cbGeruch");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblFragen), "WundEditView_KommentarZumWundgeruch", "Kommentar zum Wundgeruch:", "WundversorgungDialog", "lblFragen");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbGeruchKommentar), null, null, "WundversorgungDialog", "tbGeruchKommentar");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel10), "WundEditView_Wundumgebung", "Wundumgebung:", "WundversorgungDialog", "cdotLabel10");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbUmgebung), null, null, "WundversorgungDialog", "cbUmgebung");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel11), "WundEditView_HinweiseZurWundpflege_Bemerkungen", "Hinweise zur Wundpflege/ Bemerkungen:", "WundversorgungDialog", "cdotLabel11");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbHinweise), null, null, "WundversorgungDialog", "tbHinweise");


            // I. Wundversorgung

            // 1.1 Wundreinigung
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel12), "WundEditView_Wundreinigung", "Wundreinigung:", "WundversorgungDialog", "cdotLabel12");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id._cbWVWundreinigung), null, null, "WundversorgungDialog", "_cbWVWundreinigung");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel13), "WundEditView_WundreinigungBemerkung", "Bemerkung:", "WundversorgungDialog", "cdotLabel13");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id._txtWundreinigungBem), null, null, "WundversorgungDialog", "_txtWundreinigungBem");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel20), "WundEditView_LokaleDesinfektion", "Lokale Desinfektion:", "WundversorgungDialog", "cdotLabel20");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id._cbWVLokaleDesinfektion), null, null, "WundversorgungDialog", "_cbWVLokaleDesinfektion");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel14), "WundEditView_LokaleDesinfektionBemerkung", "Bemerkung:", "WundversorgungDialog", "cdotLabel14");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id._txtLokaleDesinfektionBem), null, null, "WundversorgungDialog", "_txtLokaleDesinfektionBem");

            // 1.2 Wundauflagen

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel22), "WundEditView_Wundfuller", "Wundfüller:", "WundversorgungDialog", "cdotLabel22");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id._cbWVWundfuller), null, null, "WundversorgungDialog", "_cbWVWundfuller");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel15), "WundEditView_WundfullerBemerkung", "Bemerkung:", "WundversorgungDialog", "cdotLabel15");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id._txtWundfullerBem), null, null, "WundversorgungDialog", "_txtWundfullerBem");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel21), "WundEditView_Wundabdecker", "Wundabdecker:", "WundversorgungDialog", "cdotLabel21");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id._cbWVWundabdecker), null, null, "WundversorgungDialog", "_cbWVWundabdecker");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel16), "WundEditView_WundabdeckerBemerkung", "Bemerkung:", "WundversorgungDialog", "cdotLabel16");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id._txtWundabdeckerBem), null, null, "WundversorgungDialog", "_txtWundabdeckerBem");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel23), "WundEditView_Vakuumversiegelung", "Vakuumversiegelung:", "WundversorgungDialog", "cdotLabel23");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id._cbWVVakuumversiegelun), null, null, "WundversorgungDialog", "_cbWVVakuumversiegelun");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel17), "WundEditView_VakuumversiegelungBemerkung", "Bemerkung:", "WundversorgungDialog", "cdotLabel17");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id._txtVakuumversiegelun), null, null, "WundversorgungDialog", "_txtVakuumversiegelun");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel24), "WundEditView_Wundrandschutz", "Wundrandschutz:", "WundversorgungDialog", "cdotLabel24");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id._cbWVWundrandschutz), null, null, "WundversorgungDialog", "_cbWVWundrandschutz");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel18), "WundEditView_WundrandschutzBemerkung", "Bemerkung:", "WundversorgungDialog", "cdotLabel18");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id._txtWundrandschutzBem), null, null, "WundversorgungDialog", "_txtWundrandschutzBem");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel25), "WundEditView_EinbindenFixation", "Einbinden/Fixation:", "WundversorgungDialog", "cdotLabel25");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id._cbWVEinbinden), null, null, "WundversorgungDialog", "_cbWVEinbinden");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel19), "WundEditView_EinbindenFixationBemerkung", "Bemerkung:", "WundversorgungDialog", "cdotLabel19");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id._txtEinbindenBem), null, null, "WundversorgungDialog", "_txtEinbindenBem");

            // Both no-data labels use the shared Global_NoData key instead of a key of their own.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblNoWunddokuFound), "Global_NoData", "(no data available)");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblNoWundPhoto), "Global_NoData", "(no data available)");

            // The care-report controls use the group EintragPflegeberichtUserControl. The switch
            // shares the name lblEintragPflegebericht with its label, and the event spinner, the
            // comment box and their labels all share tbPflegebericht.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEintragPflegebericht), "WundEditView_EintragPB", "Entry in Pflegebericht:", "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.ckEintragPflegebericht), null, null, "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel32), "WundEditView_Ereignis", "Event:", "EintragPflegeberichtUserControl", "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbPBEreignis), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.cdotLabel33), "WundEditView_EreignisKomment", "Event comment:", "EintragPflegeberichtUserControl", "tbPflegebericht");
            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbPBEreignisKommentar), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht");

            // Only this call passes showCheckBox true and markAsReadOnly false. The spinner below
            // is tied to the same btnSaveReiterType name.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblReiterTyp), "WundEditView_ReiterTyp", "Reitertyp:", "WundversorgungDialog", "btnSaveReiterType", showCheckBox: true, markAsReadOnly: false);
            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbReiterTyp), null, null, "WundversorgungDialog", "btnSaveReiterType");
        }

        /// <summary>
        /// Binds controls to the logic through property paths written as strings, such as
        /// CurrentWD.BO.WundtypID. The compiler does not check these paths, so renaming a property
        /// in the logic or in the business object means changing the matching string by hand.
        /// SetupSetterBinding runs the given action with the path's current value so that a view
        /// can be updated in code.
        /// </summary>
        protected override void OnCreateBindings()
        {
            // The base bindings are set up before this fragment's bindings.
            base.OnCreateBindings();

            #region General

            // The progress bar is shown while LongActionInProgress is true.
            var prPBackground = FindViewById<ProgressBar>(Resource.Id.prPBackground);
            SetupViewVisibilityBinding(prPBackground, Logic, nameof(Logic.LongActionInProgress));

            // buttons
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnBack), Logic.GoBackCommand);
            // Each button is tied to a command. The same SaveCommand.Enabled value later controls
            // nearly every input on the wound and enhanced tabs.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnSave), Logic.SaveCommand);

            // wundnr
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.tvWundNr), Logic, "CurrentWD.BO.WundNr", cnv: _intToStringCnv);

            #endregion General

            #region Wund

            // The left and right buttons run the logic's LeftCommand and RightCommand.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btLeft), Logic.LeftCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btRight), Logic.RightCommand);

            // dtDatum
            var dtDatum = FindViewById<EditText>(Resource.Id.dtDatum);
            // Two text boxes show the single WunddokuDatum value, the first in date mode and the
            // second in time mode. Neither box gets a click handler here.
            SetupSetterBinding<DateTimeOffset, EditText>(dtDatum, Logic, "CurrentWD.BO.WunddokuDatum", (wunddatum, et) =>
            {
                et.Text = _dateTimeCnv.Convert(wunddatum, "date");
            });

            // The same WunddokuDatum value is shown again in the time box, using the converter's
            // time mode.
            dtDatum = FindViewById<EditText>(Resource.Id.dtWunddokuZeit);
            SetupSetterBinding<DateTimeOffset, EditText>(dtDatum, Logic, "CurrentWD.BO.WunddokuDatum", (wunddatum, et) =>
            {
                et.Text = _dateTimeCnv.Convert(wunddatum, "time");
            });

            // The dtGultigBis box shows and edits the valid-from value. Tapping it opens a date
            // picker, and OnVonDateSet stores the result as GultigVonDate.
            var dtGultigVon = FindViewById<EditText>(Resource.Id.dtGultigBis);
            dtGultigVon.Click += (sender, e) =>
            {
                // The picker starts at the current time unless a valid-from date is already set.
                // new DateTime(DateTime.Now.Ticks) gives the current local time with Kind
                // Unspecified.
                var time = new DateTime(DateTime.Now.Ticks);
                if (Logic.CurrentWD.GultigVonDate.HasValue)
                {
                    time = Logic.CurrentWD.GultigVonDate.Value.DateTime;
                }

                // DatePickerDialog counts months from zero, which is why Month - 1 is passed. For
                // example, 15 March opens the picker with the year, 2 and 15.
                new DatePickerDialog(Activity, OnVonDateSet, time.Year, time.Month - 1, time.Day).Show();
            };
            // Shows GultigVonDatum in date mode. A null value is passed to the converter as it is.
            SetupSetterBinding<DateTimeOffset?, EditText>(dtGultigVon, Logic, "CurrentWD.BO.GultigVonDatum", (wunddatum, et) =>
            {
                et.Text = _dateTimeCnv.Convert(wunddatum, "date");
            });

            // The valid-from time box reuses the variable. Tapping it opens a TimePickerDialog in
            // 24-hour view (the true argument), starting from GultigVonDatum or from now.
            // OnVonTimeSet then stores the chosen hour and minute.
            dtGultigVon = FindViewById<EditText>(Resource.Id.dtBisWunddokuZeit);
            dtGultigVon.Click += (sender, e) =>
            {
                var time = new DateTime(DateTime.Now.Ticks);
                if (Logic.CurrentWD.GultigVonDatum.HasValue)
                {
                    time = Logic.CurrentWD.GultigVonDatum.Value.DateTime;
                }

                new TimePickerDialog(Activity, OnVonTimeSet, time.Hour, time.Minute, true).Show();
            };
            // Both valid-from boxes read GultigVonDatum, one in date mode and one in time mode.
            SetupSetterBinding<DateTimeOffset?, EditText>(dtGultigVon, Logic, "CurrentWD.BO.GultigVonDatum", (wunddatum, et) =>
            {
                et.Text = _dateTimeCnv.Convert(wunddatum, "time");
            });

            // The valid-until value gets a date box and a time box bound to GultigBisDatum for
            // display only. No picker is attached to either box here.
            var dtGultigBis = FindViewById<EditText>(Resource.Id.dtGultigBisDatum);
            SetupSetterBinding<DateTimeOffset?, EditText>(dtGultigBis, Logic, "CurrentWD.BO.GultigBisDatum", (wunddatum, et) =>
            {
                et.Text = _dateTimeCnv.Convert(wunddatum, "date");
            });
            dtGultigBis = FindViewById<EditText>(Resource.Id.dtGultigBisZeit);
            SetupSetterBinding<DateTimeOffset?, EditText>(dtGultigBis, Logic, "CurrentWD.BO.GultigBisDatum", (wunddatum, et) =>
            {
                et.Text = _dateTimeCnv.Convert(wunddatum, "time");
            });

            // Fetched once for the marker binding below. Its action reads this layout's width and
            // height each time CurrentWD is pushed.
            var llwundmap = FindViewById<LinearLayout>(Resource.Id.llWund);
            // place vwWundnr without scaling
            SetupSetterBinding<WunddokuBO, TextView>(FindViewById<TextView>(Resource.Id.vwWundnr), Logic, "CurrentWD", (item, view) =>
            {
                // A null entry leaves the marker as it was: it is not moved, hidden or relabeled.
                if (item != null)
                {
                    // Both coordinates must be present. If only one is stored, the marker is
                    // hidden.
                    if (item.BO.WundX.HasValue && item.BO.WundY.HasValue)
                    {
                        view.LayoutParameters = GetWundMarginParams(llwundmap, view, item.BO.WundX.Value, item.BO.WundY.Value);
                        view.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        // With no stored position the marker is hidden. It becomes visible again
                        // when an entry with a stored position is shown or the map is touched.
                        view.Visibility = ViewStates.Gone;
                    }
                    // The marker text is the shown entry's wound number, and it is set whether or
                    // not the marker is visible.
                    view.Text = item.BO.WundNr.ToString();
                }
            });

            // spWundart
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id._cbWundtyp), Logic.WundtypList, Logic, "CurrentWD.BO.WundtypID");

            // spWundHerkunft
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbHerkunft), Logic.WundHerkunftList, Logic, "CurrentWD.BO.HerkunfttypID");

            // tboxLocalisation
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbLokalization), Logic, "CurrentWD.BO.LokalisationBemerkung");

            // spWundClassifikation
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbKlassifikation), Logic.WundKlassifikationList, Logic, "CurrentWD.BO.KlassifikationID");

            // tbFlaeche computable
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbFlaeche), Logic, "CurrentWD.BO.Flache", cnv: _decimalCnv, xamType: "decimal?");

            // cbFlaeche
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbFlache), Logic.WundFlacheEinheitList, Logic, "CurrentWD.BO.FlacheEinheitID");

            // tbFlaecheBemerkung
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbFlaeche_text), Logic, "CurrentWD.BO.FlacheBemerkung");

            // tbTiefe computable
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbTiefe), Logic, "CurrentWD.BO.Tiefe", cnv: _decimalCnv, xamType: "decimal?");

            // cbTiefe
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbTiefe), Logic.WundTiefeEinheitList, Logic, "CurrentWD.BO.TiefeEinheitID");

            // tbTiefeBemerkung
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbTiefe_text), Logic, "CurrentWD.BO.TiefeBemerkung");

            // ckTaschen
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.ckTaschen), Logic, "CurrentWD.BO.Tachenbildung");

            // ckUnter
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.ckUnter), Logic, "CurrentWD.BO.Unterminierung");

            // spNekrose
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbNekrose), Logic.WundNekroseList, Logic, "CurrentWD.BO.NekroseID");

            // spInfektion
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbInfektion), Logic.WundInfektZeichList, Logic, "CurrentWD.BO.InfektionzeichenID");

            // spExsudation
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbExsudation), Logic.WundExsudationList, Logic, "CurrentWD.BO.ExsudationID");

            // spGranulation
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbGranulation), Logic.WundGranulationList, Logic, "CurrentWD.BO.GranulationID");

            // spEpithel
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbEpithel), Logic.WundEpithelbildungList, Logic, "CurrentWD.BO.EpithelbildungID");

            // spGeruch
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbGeruch), Logic.WundGeruchList, Logic, "CurrentWD.BO.WundgeruchID");

            // tboxKommGeruch
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbGeruchKommentar), Logic, "CurrentWD.BO.WundgeruchBemerkung");

            // spUmgebung
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbUmgebung), Logic.WundUmgebungList, Logic, "CurrentWD.BO.WundumgebungID");

            // tboxHinweiseZurWpflege
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbHinweise), Logic, "CurrentWD.BO.WundpflegeBemerkung");


            // all the cbox are only enabled if a new doc has been added
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtDatum), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);
            // Each of these ties the field's Enabled state to SaveCommand.Enabled without
            // inversion, so the field becomes read-only as soon as saving is disabled. A newly
            // added input needs its own line here, otherwise it keeps its default enabled state.
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtWunddokuZeit), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtGultigBis), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.dtBisWunddokuZeit), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);

            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id._cbWundtyp), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbHerkunft), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbLokalization), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);

            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbKlassifikation), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);

            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbFlaeche), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbFlache), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbFlaeche_text), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);

            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbTiefe), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbTiefe), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbTiefe_text), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);

            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.ckEintragPflegebericht), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbNekrose), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbInfektion), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbExsudation), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbGranulation), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbEpithel), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbGeruch), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbGeruchKommentar), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbUmgebung), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbHinweise), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);

            #endregion Wund

            #region Enhanced

            // grWundreinigung: spWVWundreinigung
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id._cbWVWundreinigung), Logic.WundReinigungList, Logic, "CurrentWD.BO.WundreinigungID");

            // txtWundreinigungBem
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id._txtWundreinigungBem), Logic, "CurrentWD.BO.WundreinigungBemerkung");

            // spWVLokaleDesinfektion
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id._cbWVLokaleDesinfektion), Logic.WundLokDesinfList, Logic, "CurrentWD.BO.LokaleDesinfektionID");

            // txtLokaleDesinfektionBem
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id._txtLokaleDesinfektionBem), Logic, "CurrentWD.BO.LokaleDesinfektionBemerkung");

            // grWundauflagen: spWVWundfuller
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id._cbWVWundfuller), Logic.WundFullerList, Logic, "CurrentWD.BO.WundfullerID");

            // txtWundfullerBem
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id._txtWundfullerBem), Logic, "CurrentWD.BO.WundfullerBemerkung");


            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id._cbWVWundabdecker), Logic.WundAbdeckerList, Logic, "CurrentWD.BO.WundabdeckerID");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id._txtWundabdeckerBem), Logic, "CurrentWD.BO.WundabdeckerBemerkung");


            // grWundschutz: spWVVakuumversiegelun
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id._cbWVVakuumversiegelun), Logic.WundVakuumversiegelungList, Logic, "CurrentWD.BO.VakuumversiegelungID");

            // txtVakuumversiegelun
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id._txtVakuumversiegelun), Logic, "CurrentWD.BO.VakuumversiegelungBemerkung");

            // spWVWundrandschutz
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id._cbWVWundrandschutz), Logic.WundRandschutzList, Logic, "CurrentWD.BO.WundrandschutzID");



            // txtWundrandschutzBem
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id._txtWundrandschutzBem), Logic, "CurrentWD.BO.WundrandschutzBemerkung");


            // spWVEinbinden
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id._cbWVEinbinden), Logic.WundEinbindenList, Logic, "CurrentWD.BO.EinbindenID");

            // txtEinbindenBem
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id._txtEinbindenBem), Logic, "CurrentWD.BO.EinbindenBemerkung");

            // Inputs on the enhanced tab follow the same SaveCommand.Enabled rule as those on the
            // wound tab.
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id._cbWVWundreinigung), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id._txtWundreinigungBem), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id._cbWVLokaleDesinfektion), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id._txtLokaleDesinfektionBem), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id._cbWVWundfuller), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id._txtWundfullerBem), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id._cbWVWundabdecker), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id._txtWundabdeckerBem), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id._cbWVVakuumversiegelun), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id._txtVakuumversiegelun), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id._cbWVWundrandschutz), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id._txtWundrandschutzBem), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id._cbWVEinbinden), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id._txtEinbindenBem), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);

            #endregion Enhanced

            #region Photo

            // Lists FilteredWundPhotos, renders each row with RenderWundPhotoItem and keeps the
            // selected row in sync with CurrentPhoto. Passing false for dontScrollToSelection lets
            // the list scroll to the selected row.
            var llWundPhotos = FindViewById<ListView>(Resource.Id.llWundPhotos);
            SetupListViewBinding(llWundPhotos, Logic.FilteredWundPhotos, RenderWundPhotoItem, Logic, nameof(Logic.CurrentPhoto), dontScrollToSelection: false);

            var lvNoPhotosFound = FindViewById<TextView>(Resource.Id.lblNoWunddokuFound);
            // The label is Visible while NoPhotosFS.Visible is true. Otherwise it is Gone, so it
            // takes no space in the layout.
            SetupSetterBinding<bool, TextView>(lvNoPhotosFound, Logic, nameof(Logic.NoPhotosFS) + ".Visible", (nowundphotos, tv) =>
            {
                tv.Visibility = nowundphotos ? ViewStates.Visible : ViewStates.Gone;
            });

            // The photo buttons are not on the SaveCommand.Enabled list; each one binds only to
            // its own command.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnDeletePhoto), Logic.DeletePhotoCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnAddPhoto), Logic.AddPhotoCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnCapturePhoto), Logic.CapturePhotoCommand);

            #endregion Photo

            #region Pflegebericht

            // pb switch
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.ckEintragPflegebericht), Logic, "PBOn");

            // spPBEreignis
            SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.cbPBEreignis), Logic.EreignisList, Logic, "CurrentWD.Pflegebericht.BO.EreignisCode");

            //tbEreignisBemerkung
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbPBEreignisKommentar), Logic, "CurrentWD.Pflegebericht.BO.EreignisBemerkung");

            // cbReiterTyp
            SetupSpinnerReiterTypBinding(FindViewById<Spinner>(Resource.Id.cbReiterTyp), Logic.ReiterTypList, Logic, "CurrentWD.BO.ReiterTypID");

            // The care-report switch and the event spinner both follow SaveCommand.Enabled. The
            // spinner is also driven by the two setter bindings below.
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.ckEintragPflegebericht), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbPBEreignis), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);
            // semi-dependent
            SetupSetterBinding<bool, Spinner>(FindViewById<Spinner>(Resource.Id.cbPBEreignis), Logic, "PflegeberichtFS.Enabled", (enItem, sp) =>
            {
                // The event spinner is enabled only when both PflegeberichtFS.Enabled and
                // SaveCommand.Enabled are true. This binding reacts to the first flag and reads
                // the second one directly.
                sp.Enabled = enItem && Logic.SaveCommand.Enabled;
            });
            // Mirror binding that reacts to SaveCommand.Enabled and reads PflegeberichtFS.Enabled
            // directly. With only one of the two bindings, a change in the other flag would not
            // update the spinner. For example, care report enabled and save disabled gives true &&
            // false, so the spinner is disabled.
            SetupSetterBinding<bool, Spinner>(FindViewById<Spinner>(Resource.Id.cbPBEreignis), Logic, nameof(Logic.SaveCommand) + ".Enabled", (enItem, sp) =>
            {
                sp.Enabled = enItem && Logic.PflegeberichtFS.Enabled;
            });

            //cbPBEreignis
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.cbPBEreignis), Logic, "PBEreignisFS.Visible", invert: false);
            // The label and the spinner share PBEreignisFS.Visible, so they appear and hide
            // together.
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.cdotLabel32), Logic, "PBEreignisFS.Visible", invert: false);

            //tbPBEreignisKommentar
            SetupSetterBinding<bool, EditText>(FindViewById<EditText>(Resource.Id.tbPBEreignisKommentar), Logic, "PflegeberichtFS.Enabled", (enKomment, et) =>
            {
                // The comment box uses the same two-binding pattern as the event spinner. This
                // binding reacts to PflegeberichtFS.Enabled and reads SaveCommand.Enabled.
                et.Enabled = enKomment && Logic.SaveCommand.Enabled;
            });
            // Counterpart that reacts to SaveCommand.Enabled, so the comment box is enabled only
            // when both flags are true, whichever of them changes.
            SetupSetterBinding<bool, EditText>(FindViewById<EditText>(Resource.Id.tbPBEreignisKommentar), Logic, nameof(Logic.SaveCommand) + ".Enabled", (enKomment, et) =>
            {
                et.Enabled = enKomment && Logic.PflegeberichtFS.Enabled;
            });

            //cbReiterTyp
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbReiterTyp), Logic, nameof(Logic.SaveCommand) + ".Enabled", invert: false);

            #endregion Pflegebericht
        }

        /// <summary>
        /// Turns a stored position in the 369 by 500 space into margins that center tv on that
        /// point inside llwundmap, using the sizes from LayoutParameters. The integer math
        /// multiplies before it divides, which keeps precision. For example, map width 738, x 92
        /// and marker width 40 give 738 * 92 / 369 = 184, minus 20, so LeftMargin is 164.
        /// </summary>
        private Android.Widget.LinearLayout.LayoutParams GetWundMarginParams(LinearLayout llwundmap, TextView tv, int x, int y)
        {
            // Copies the marker's current layout params so that its size is kept and only the
            // margins change.
            LinearLayout.LayoutParams lp = new LinearLayout.LayoutParams(tv.LayoutParameters);
            lp.LeftMargin = (llwundmap.LayoutParameters.Width * x / 369) - (tv.LayoutParameters.Width / 2);
            // For example, map height 1000, y 150 and marker height 40 give 1000 * 150 / 500 =
            // 300, minus 20, so TopMargin is 280. A point at y 0 gives a margin of minus 20, half
            // the marker height.
            lp.TopMargin = (llwundmap.LayoutParameters.Height * y / 500) - (tv.LayoutParameters.Height / 2);

            return lp;
        }

        /// <summary>
        /// Stores a picked date as the entry's WunddokuDate. The cast from DateTime to
        /// DateTimeOffset uses the local offset unless the value's Kind is Utc.
        /// </summary>
        void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            Logic.CurrentWD.WunddokuDate = (DateTimeOffset)e.Date;
        }

        /// <summary>
        /// Stores a picked time as WunddokuTime with the seconds set to zero, so 14:05 becomes
        /// 14:05:00.
        /// </summary>
        void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            Logic.CurrentWD.WunddokuTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }

        /// <summary>
        /// Handler for the valid-from date picker opened from the dtGultigBis box. It writes
        /// GultigVonDate using the same DateTime to DateTimeOffset cast as OnDateSet.
        /// </summary>
        void OnVonDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            Logic.CurrentWD.GultigVonDate = (DateTimeOffset)e.Date;
        }

        /// <summary>
        /// Handler for the valid-from time picker. It writes GultigVonTime with zero seconds,
        /// separately from the date part.
        /// </summary>
        void OnVonTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            Logic.CurrentWD.GultigVonTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }

        /// <summary>
        /// Builds or refills one photo row. The ListView reuses rows, so anything tied to the item
        /// a row showed before is cleared before new bindings go on: the title and image bindings,
        /// and the button's click handler. The helper subscription made here is removed by the
        /// dispose action of the image's Self binding.
        /// </summary>
        private View RenderWundPhotoItem(WundPhotoBO item, int position, IEnumerable<WundPhotoBO> items, View convertView, ViewGroup parent)
        {
            // Reuses convertView when the list provides one; otherwise it inflates list_photo_item
            // with no parent.
            View view = convertView ?? Activity.LayoutInflater.Inflate(Resource.Layout.list_photo_item, null);

            // The creation date is formatted with a null mode and the two-letter language code of
            // the current UI culture.
            view.FindViewById<TextView>(Resource.Id.dtDatum).Text = _dateTimeCnv.Convert(item.BO.CreatedOn, null, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);

            // This is a plain assignment, not a binding, so it is rewritten every time the row is
            // rendered.
            view.FindViewById<TextView>(Resource.Id.tbAngelegtDurch).Text = item.CreatedBy;

            var tvTitle = view.FindViewById<TextView>(Resource.Id.etDescription);
            // Removes bindings left over from the row's previous item, then binds the title to the
            // new item's BO.Bezeichnung.
            RemoveBindings(tvTitle);
            SetupTextViewBinding(tvTitle, item, "BO.Bezeichnung");

            var btWunddescr = view.FindViewById<TextView>(Resource.Id.btnChangeDescription);
            // Removing the handler before adding it keeps a reused row at exactly one handler.
            // Removing a handler that is not attached does nothing.
            btWunddescr.Click -= EditDescriptionButton_Click;
            btWunddescr.Click += EditDescriptionButton_Click;
            // The description button is enabled only for items whose ID is below zero.
            btWunddescr.Enabled = item.ID < 0;

            var img = view.FindViewById<ZoomageView>(Resource.Id.img);
            // Removing the old bindings on a reused row also runs the old Self binding's dispose
            // action, which unsubscribes its updater.
            RemoveBindings(img); // needed as list item might reused with earlier bindings

            // created this single event handler and a local variable to unregister it,
            // since we need as well to unregister in the dispose action.
            EventHandler<(Guid, EnumBinaryDataType)> updater = (sender, e) =>
            {
                // Runs for every ItemUpdated event the helper raises, including those for other
                // rows, so it first checks that the event is about this row's photo.
                var itemlocal = item;

                // Returns early for another item or another binary data type. For example, an
                // update for a different photo's GlobalID leaves img untouched.
                if (e.Item1 != itemlocal.GlobalID || e.Item2 != EnumBinaryDataType.WundPhoto)
                {
                    return;
                }

                // Reloads the image from the helper with the same call the Self binding uses when
                // Content is empty.
                var bitmap = DORRIVIKApplication.Current.BinaryDataHelper.GetImageData((itemlocal.GlobalID, EnumBinaryDataType.WundPhoto), true) as Bitmap;

                if (bitmap != null)
                {
                    // Clears the drawable before setting the bitmap. With no bitmap, a
                    // ColorDrawable placeholder replaces the image instead.
                    img.SetImageDrawable(null);
                    img.SetImageBitmap(bitmap);
                }
                else
                {
                    img.SetImageDrawable(new ColorDrawable(new Color(0x00000000)));
                }
            };
            // A new subscription is made on every render. The matching unsubscription is the
            // dispose action passed as the last argument to the Self binding below.
            DORRIVIKApplication.Current.BinaryDataHelper.ItemUpdated += updater;

            // Binds the image to the item itself through the path Self. A null item clears the
            // image. An item with empty Content loads its bitmap from the helper. Otherwise
            // ThumbContent is decoded from Base64. Each failure path shows the ColorDrawable
            // placeholder instead of throwing.
            SetupSetterBinding<WundPhotoBO, ZoomageView>(img, item, "Self", (photo, imgview) =>
            {
                if (photo != null)
                {
                    Bitmap bitmap = null;

                    // When Content is empty, the bitmap comes from the helper and the action
                    // returns, so ThumbContent is never read.
                    if (string.IsNullOrEmpty(photo.Content))
                    {
                        bitmap = DORRIVIKApplication.Current.BinaryDataHelper.GetImageData((photo.GlobalID, EnumBinaryDataType.WundPhoto), true) as Bitmap;

                        if (bitmap != null)
                        {
                            imgview.SetImageDrawable(null);
                            imgview.SetImageBitmap(bitmap);
                            imgview.Invalidate();
                        }
                        else
                        {
                            imgview.SetImageDrawable(new ColorDrawable(new Color(0x00000000)));
                            imgview.Invalidate();
                        }

                        return;
                    }

                    // FromBase64String throws FormatException on bad Base64 text and
                    // ArgumentNullException on null. Both are caught here and become null, which
                    // leads to the placeholder.
                    byte[] bytes64 = null;
                    try
                    {
                        bytes64 = Convert.FromBase64String(photo.ThumbContent);
                    }
                    catch
                    {
                        bytes64 = null;
                    }
                    if (bytes64 != null)
                    {
                        try
                        {
                            using (bitmap = BitmapFactory.DecodeByteArray(bytes64, 0, bytes64.Length))
                            {
                                imgview.SetImageDrawable(null);
                                imgview.SetImageBitmap(bitmap);
                                imgview.Invalidate();
                            }

                            // https://stackoverflow.com/a/5132690
                            // sometimes this BitmapFactory.DecodeByteArray() decode will throw a "JNI error    input == NULL"
                            // to catch that exception a full collect was suggested
                            GC.Collect();
                        }
                        catch (Exception)
                        {
                            // Any exception thrown while decoding or setting the image falls back
                            // to the placeholder drawable.
                            imgview.SetImageDrawable(new ColorDrawable(new Color(0x00000000)));
                            imgview.Invalidate();
                        }
                    }
                    else
                    {
                        imgview.SetImageDrawable(new ColorDrawable(new Color(0x00000000)));
                        imgview.Invalidate();
                    }
                }
                else
                {
                    // A null item clears the image completely, unlike the failure paths, which
                    // show the placeholder drawable.
                    imgview.SetImageDrawable(null);
                }

            }, (() =>
            {
                // do this on destructing...
                DORRIVIKApplication.Current.BinaryDataHelper.ItemUpdated -= updater;
            }));

            // Lets only the row whose item is Logic.CurrentPhoto zoom and take focus. Every row's
            // zoom is reset when CurrentPhoto changes, so moving the selection away also undoes an
            // earlier zoom.
            SetupSetterBinding<WundPhotoBO, ZoomageView>(img, Logic, nameof(Logic.CurrentPhoto), (wundphoto, imgview) =>
            {
                if (wundphoto == item)
                {
                    // reset zoom
                    imgview.Reset();
                    imgview.Zoomable = true;
                    imgview.Focusable = true;
                }
                else
                {
                    // reset zoom
                    imgview.Reset();
                    imgview.Zoomable = false;
                    imgview.Focusable = false;
                }
            });

            return view;
        }

        /// <summary>
        /// Runs EditPhotoDescriptionCommand with a null parameter, and only when CanExecute allows
        /// it. The clicked row is not passed, so the photo the command acts on comes from the
        /// logic's own state.
        /// </summary>
        private void EditDescriptionButton_Click(Object sender, EventArgs e)
        {
            if (Logic.EditPhotoDescriptionCommand.CanExecute(null))
            {
                Logic.EditPhotoDescriptionCommand.Execute(null);
            }
        }

    }
}
