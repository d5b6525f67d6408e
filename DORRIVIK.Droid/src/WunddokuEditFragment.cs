/*
 * Lets a user view and edit one wound documentation record, which WunddokuEditVL exposes as
 * CurrentWD, across five tabbed panels. OnCreateRootView inflates the layout, caches the tab
 * buttons and panels, pairs them for tab switching and hooks up the body-map tap handler.
 * OnCustomizeControls and OnCreateBindings then work on views from that layout, so it must have
 * produced them first. Taps on the body map are stored in a fixed 370 by 500 map space and
 * converted back to pixel margins whenever the marker is drawn. Photos appear in a list and a
 * zoomable preview, and both redraw when BinaryDataHelper reports new image data.
 */
using System;
using Android.Content;
using Android.Widget;
using Zendanix.Belmerel.Shared;
using Android.Views;
using Android.Graphics;
using Android.Graphics.Drawables;
using System.Collections.Generic;
using AndroidX.Fragment.App;
using Android.Runtime;
using Android.App;
using DORRIVIK.Localizations;
using DORRIVIK.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.VL;
using DORRIVIK.Droid.PlatformHelpers;

namespace DORRIVIK.Droid
{
	/// <summary>
	/// Screen for one wound documentation entry. Every input field is enabled only while
	/// SaveCommand is enabled, so when saving is not permitted the screen is read-only.
	/// </summary>
	[Activity(Label = "DORRIVIKDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon",
		WindowSoftInputMode = SoftInput.StateUnchanged | SoftInput.AdjustPan)]
    [ViewRegistration("WUNDDOKU_EDIT", DeviceFormEnum.Phone | DeviceFormEnum.Tablet | DeviceFormEnum.Desktop, DevicePlatformEnum.Android)]
	public class WunddokuEditFragment : DORRIVIKFragmentBase
	{
        /// <summary>
        /// The five tab buttons are kept so that RegisterTabs can pair each one with its panel and
        /// OnCustomizeControls can give each one a localized caption. Both uses rely on
        /// OnCreateRootView having filled these fields first.
        /// </summary>
        Button _TabGeneralButton;
        Button _TabWundMapButton;
        Button _TabEnhancedButton;
        Button _TabPhotosButton;
        Button _TabOptionsButton;
        /// <summary>
        /// Content panels, one for each tab button above and in the same order. Each panel is shown
        /// by the button it is paired with in the RegisterTabs call.
        /// </summary>
        View _vTabGeneral;
        View _vTabWundMap;
        View _vTabEnhanced;
        View _vTabPhotos;
        View _vTabOptions;
        View _stagePanel;

		/// <summary>
		/// The base class builds the view logic through this factory. The Logic property below
		/// depends on it returning a WunddokuEditVL.
		/// </summary>
		protected override ViewLogicBase CreateViewLogic()
		{
			return new WunddokuEditVL();
		}

		/// <summary>
		/// This cast only succeeds because CreateViewLogic always creates a WunddokuEditVL.
		/// </summary>
		protected WunddokuEditVL Logic
		{
			get
			{
				return (WunddokuEditVL)base.Logic;
			}
		}

		/// <summary>
		/// Inflates the screen and looks up the views that later methods keep in fields. It also
		/// wires tab switching and the body-map tap before handing the root view back to the base
		/// class.
		/// </summary>
		protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            // The layout is inflated without a parent, so its root layout params come from the
            // base class, not from the container.
            View view = inflater.Inflate(Resource.Layout.wunddokuedit_view, null);

            // These lookups go through the view that was just inflated, because that is the view
            // being built. Later methods call the fragment's own FindViewById instead.
            _TabGeneralButton = view.FindViewById<Button>(Resource.Id.TabGeneralButton);
            _TabWundMapButton = view.FindViewById<Button>(Resource.Id.TabWundMapButton);
            _TabEnhancedButton = view.FindViewById<Button>(Resource.Id.TabEnhancedButton);
            _TabPhotosButton = view.FindViewById<Button>(Resource.Id.TabPhotosButton);
            _TabOptionsButton = view.FindViewById<Button>(Resource.Id.TabOptionsButton);
            _vTabGeneral = view.FindViewById<View>(Resource.Id.vTabGeneral);
            _vTabWundMap = view.FindViewById<View>(Resource.Id.vTabWundMap);
            _vTabEnhanced = view.FindViewById<View>(Resource.Id.vTabEnhanced);
            _vTabPhotos = view.FindViewById<View>(Resource.Id.vTabPhotos);
            _vTabOptions = view.FindViewById<View>(Resource.Id.vTabOptions);
            _stagePanel = view.FindViewById<RelativeLayout>(Resource.Id.stagePanel);

            // Each button is paired with the panel it shows. Keep the pairs matched when adding or
            // reordering tabs.
            RegisterTabs(
                (_TabGeneralButton, _vTabGeneral),
                (_TabWundMapButton, _vTabWundMap),
                (_TabEnhancedButton, _vTabEnhanced),
                (_TabPhotosButton, _vTabPhotos),
                (_TabOptionsButton, _vTabOptions)
            );

            // The touch handler and OnCreateBindings look up this same llWund layout again, so its
            // fixed pixel size drives both the tap mapping and the marker placement.
            var wundmap = view.FindViewById<LinearLayout>(Resource.Id.llWund);
            // Tapping the body map places the wound marker. The handler ignores taps unless the
            // entry is new and can be saved.
            wundmap.Touch += llWund_Touch;
            return view;
		}

        /// <summary>
        /// Stores the tap position in a fixed 370 x 500 map space rather than in pixels, so the
        /// stored coordinates do not depend on screen size.
        /// </summary>
        void llWund_Touch(object sender, View.TouchEventArgs e)
        {
            // A wound's position can only be set while creating a new entry. Existing entries keep
            // their stored position even when other fields are editable.
            if (Logic.SaveCommand.Enabled && Logic.IsCreateNewMode)
            {
                // GetX and GetY are relative to llWund, the view this handler is attached to, and
                // the marker's margins are measured inside that same layout. The handler never
                // checks e.Event.Action, so every touch event that reaches it moves the marker,
                // not only the first one.
                float x = e.Event.GetX();
                float y = e.Event.GetY();
                // The handler looks the layout up by id instead of using sender, which is the same
                // llWund view because this handler is attached only to that layout.
                LinearLayout llwundmap = FindViewById<LinearLayout>(Resource.Id.llWund);
                // Converts pixels to map units, and the (int) cast truncates the result. For
                // example, on a map 740 px wide, a tap at x = 370 px gives 370 * 370 / 740 = 185.
                // The math needs LayoutParameters.Width and Height to be fixed positive pixel
                // sizes. MATCH_PARENT or WRAP_CONTENT would give negative values here.
                Logic.CurrentWD.BO.WundX = (int)(x * 370f / llwundmap.LayoutParameters.Width);
                // The height scale works the same way. On a map 1000 px high, a tap at y = 250 px
                // gives 250 * 500 / 1000 = 125.
                Logic.CurrentWD.BO.WundY = (int)(y * 500f / llwundmap.LayoutParameters.Height);
                // lblWundNumber is the marker label drawn on the map. It is separate from
                // tvWundNumber in the header, which shows the number through a binding.
                TextView wundtv = FindViewById<TextView>(Resource.Id.lblWundNumber);
                // Moves the wound-number label onto the tap point and makes it visible. The
                // CurrentWD binding may have hidden it (Gone) while no position was stored.
                wundtv.LayoutParameters = GetWundMarginParams(llwundmap, wundtv,
                    Logic.CurrentWD.BO.WundX.Value, Logic.CurrentWD.BO.WundY.Value);
                wundtv.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// This is the reverse of the touch mapping. It turns 370 x 500 map coordinates back into
        /// pixel margins and centres the label on the point.
        /// </summary>
        Android.Widget.LinearLayout.LayoutParams GetWundMarginParams(LinearLayout llwundmap, TextView tv, int x, int y)
        {
            // The new params copy the label's own params, so only the margins change and the width
            // and height are kept.
            var parms = new Android.Widget.LinearLayout.LayoutParams(tv.LayoutParameters);
            // The multiplication comes before the integer division so precision is not lost. For
            // example, with a map 740 px wide, x = 185 and a label 40 px wide: 740 * 185 / 370 -
            // 20 = 350 px.
            parms.LeftMargin = llwundmap.LayoutParameters.Width * x / 370 - tv.LayoutParameters.Width / 2;
            // Example: with a map 1000 px high, y = 125 and a label 30 px high: 1000 * 125 / 500 -
            // 15 = 235 px.
            parms.TopMargin = llwundmap.LayoutParameters.Height * y / 500 - tv.LayoutParameters.Height / 2;
            // Truncation happens in both directions, so a redrawn marker can sit a little off the
            // original tap. On a map 740 px wide, each map unit is 2 px. A tap at x = 371 px
            // stores 371 * 370 / 740 = 185.5, which truncates to 185, and is redrawn at 740 * 185
            // / 370 = 370 px, one pixel to the left.
            return parms;
        }

        /// <summary>
        /// Gives each label and tab button a localization key and a fallback text, and gives most
        /// controls a dialog name and a control name as the last string arguments. A label and the
        /// input it describes usually share the same dialog name. Some pairs share the control name
        /// too, such as ckTaschen and ckUnter. Every control except the tab buttons is looked up by
        /// id again here; the tab buttons come from the fields that OnCreateRootView filled.
        /// </summary>
        protected override void OnCustomizeControls()
		{
			// The base customization runs before this screen's own calls.
			base.OnCustomizeControls();
			
            // The wound number label passes no dialog or control name, the same as the tab
            // buttons, the valid-until label and the two no-data labels.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblWundNr), 
				"WundEditView_WundNr",
				"Wund Nr.", null, null, null);

            UICustMgr.CustomizeElement(this, _TabGeneralButton,
                "WundEditView_Allgemeine",
                "General", null, null, null);

            UICustMgr.CustomizeElement(this, _TabWundMapButton,
                "WundEditView_Wund",
                "Wund", null, null, null);

            UICustMgr.CustomizeElement(this, _TabEnhancedButton,
                "WundEditView_Enhanced",
                "Enhanced", null, null, null);

            UICustMgr.CustomizeElement(this, _TabPhotosButton,
                "WundEditView_Photos",
                "Photos", null, null, null);

            UICustMgr.CustomizeElement(this, _TabOptionsButton,
                "WundEditView_Optionen",
                "Options", null, null, null);

            // The date and time inputs below share the control name dtDatum. This matches
            // OnCreateBindings, where both are bound to the single WunddokuDatum value.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblDatum),
				"WundEditView_Datum",  
				"Datum:", "WundversorgungDialog", "lblDatum");

			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbDatePicker),
				null,  
				null, "WundversorgungDialog", "dtDatum");

            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbTimePicker),
                null,
                null, "WundversorgungDialog", "dtDatum");

            // Valid-from follows the same pattern: both of its inputs share dtValid, and both are
            // bound to GultigVonDatum.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblGultigVon),
                "WundEditView_GultigVon",
                "Gültig von:", "WundversorgungDialog", "cdotLabel1");

            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbDatePickerGultigVon),
                null,
                null, "WundversorgungDialog", "dtValid");

            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbTimePickerGultigVon),
                null,
                null, "WundversorgungDialog", "dtValid");

            // The valid-until label has no dialog or control name, and its two input fields are
            // never passed to CustomizeElement.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblGultigBis),
                "WundEditView_GultigBis",
                "bis:", null, null, null);

            // From here on, each lookup field has a label with a key and fallback text, followed
            // by its Spinner with a null key and text and its own control name.
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblWundtyp),
				"WundEditView_Wundtyp", 
				"Wundtyp:", "WundversorgungDialog", "cdotLabel27");

			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbWundtyp),
				null,  
				null, "WundversorgungDialog", "_cbWundtyp");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblHerkunft),
				"WundEditView_Herkunft", 
				"Herkunft:", "WundversorgungDialog", "lblHerkunft");

			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbHerkunft),
				null,  
				null, "WundversorgungDialog", "cbHerkunft");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblLokalisationBemerkung),
				"WundEditView_LokalisationsBeschreibung", 
				"Lokalisations beschreibung:", "WundversorgungDialog", "lblKontaktKomm");

			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbLokalisationBemerkung),
				null,  
				null, "WundversorgungDialog", "tbLokalization");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblKlassifikation),
				"WundEditView_Klassifikation",
				"Klassifikation:", "WundversorgungDialog", "lblBezugsperson");

			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbKlassifikation),
				null,  
				null, "WundversorgungDialog", "cbKlassifikation");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblFlache),
				"WundEditView_Flache", 
				"Fläche:", "WundversorgungDialog", "cdotLabel2");

            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbFlache),
				null,  
				null, "WundversorgungDialog", "tbFlaeche");
            // Limits the area value to 0 to 50 in steps of 0.1. The label key and text repeat
            // those of lblFlache.
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.tbFlache), 0M, 50M, 0.1M, 1,
                "WundEditView_Flache",
                "Fläche:", "WundversorgungDialog", "cdotLabel2", null, null);

            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbFlacheEinheit),
				null,  
				null, "WundversorgungDialog", "cbFlache");

			// Each measurement has a free-text remark field next to its value and its unit
			// spinner, and each remark field has its own control name.
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbFlacheBem),
				null,  
				null, "WundversorgungDialog", "tbFlaeche_text");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblTiefe),
				"WundEditView_Tiefe", 
				"Tiefe:", "WundversorgungDialog", "cdotLabel3");

            UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbTiefe),
				null,  
				null, "WundversorgungDialog", "tbTiefe");
            // Depth uses the same 0 to 50 range and 0.1 step as area.
            SetupNumericValueBrowser(FindViewById<EditText>(Resource.Id.tbTiefe), 0M, 50M, 0.1M, 1,
                "WundEditView_Tiefe",
                "Tiefe:", "WundversorgungDialog", "cdotLabel3", null, null);

            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbTiefeEinheit),
				null,  
				null, "WundversorgungDialog", "cbTiefe");

			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbTiefeBem),
				null,  
				null, "WundversorgungDialog", "tbTiefe_text");

			// The label and the switch share ckTaschen as their control name. The Unterminierung
			// pair below does the same with ckUnter.
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblTaschenbildung),
				"WundEditView_Taschenbildung", 
				"Taschenbildung:", "WundversorgungDialog", "ckTaschen");

            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.swTaschenbildung),
				null,  
				null, "WundversorgungDialog", "ckTaschen");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblUnterminierung),
				"WundEditView_Unterminierung", 
				"Unterminierung:", "WundversorgungDialog", "ckUnter");

            UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.swUnterminierung),
				null,  
				null, "WundversorgungDialog", "ckUnter");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblNekrose),
				"WundEditView_Nekrose", 
				"Nekrose:", "WundversorgungDialog", "cdotLabel4");

			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbNekrose),
				null,  
				null, "WundversorgungDialog", "cbNekrose");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblInfektionszeichen),
				"WundEditView_Infektionszeichen", 
				"Infektionszeichen:", "WundversorgungDialog", "cdotLabel5");

			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbInfektionszeichen),
				null,  
				null, "WundversorgungDialog", "cbInfektion");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblExsudation),
				"WundEditView_Exsudation", 
				"Exsudation:", "WundversorgungDialog", "cdotLabel6");

			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbExsudation),
				null,  
				null, "WundversorgungDialog", "cbExsudation");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblGranulation),
				"WundEditView_Granulation", 
				"Granulation:", "WundversorgungDialog", "cdotLabel7");

            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbGranulation),
                null,
                null, "WundversorgungDialog", "cbGranulation");

            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEpithelbildung),
				"WundEditView_Epithelbildung", 
				"Epithelbildung:", "WundversorgungDialog", "cdotLabel8");

			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbEpithelbildung),
				null,  
				null, "WundversorgungDialog", "cbEpithel");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblGeruch),
				"WundEditView_Wundgeruch", 
				"Wundgeruch:", "WundversorgungDialog", "cdotLabel9");

			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbGeruch),
				null,  
				null, "WundversorgungDialog", "cbGeruch");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblGeruchBemerkung),
				"WundEditView_KommentarZumWundgeruch", 
				"Kommentar zum Wundgeruch:", "WundversorgungDialog", "lblFragen");

			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbGeruchKommentar),
				null,  
				null, "WundversorgungDialog", "tbGeruchKommentar");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblWundumgebung),
				"WundEditView_Wundumgebung", 
				"Wundgeruch:", "WundversorgungDialog", "cdotLabel10");

			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbUmgebung),
				null,  
				null, "WundversorgungDialog", "cbUmgebung");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblPflegehinweise),
				"WundEditView_HinweiseZurWundpflege_Bemerkungen", 
				"Hinweise zur Wundpflege/ Bemerkungen:", "WundversorgungDialog", "cdotLabel11");

			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbHinweise),
				null,  
				null, "WundversorgungDialog", "tbHinweise");

			// The treatment section starts here. Each item has a label, a spinner, a "Bemerkung:"
			// label and a remark field. All the remark labels share that fallback text but use
			// different keys, so each one can be localized on its own.
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblWundreinigung),
				"WundEditView_Wundreinigung", 
				"Wundreinigung:", "WundversorgungDialog", "cdotLabel12");

			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbWundreinigung),
				null,  
				null, "WundversorgungDialog", "_cbWVWundreinigung");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblWundreinigungBemerkung),
				"WundEditView_WundreinigungBemerkung",
				"Bemerkung:", "WundversorgungDialog", "cdotLabel13");

			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbWundreinigungBem),
				null,  
				null, "WundversorgungDialog", "_txtWundreinigungBem");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblLokaleDesinfektion),
				"WundEditView_LokaleDesinfektion",
				"Lokale Desinfektion:", "WundversorgungDialog", "cdotLabel20");

			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbLokaleDesinfektion),
				null,  
				null, "WundversorgungDialog", "_cbWVLokaleDesinfektion");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblLokaleDesinfektionBemerkung),
				"WundEditView_LokaleDesinfektionBemerkung",
				"Bemerkung:", "WundversorgungDialog", "cdotLabel14");

			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbLokaleDesinfektionBem),
				null,  
				null, "WundversorgungDialog", "_txtLokaleDesinfektionBem");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblWundfuller),
				"WundEditView_Wundfuller",
				"Wundfüller:", "WundversorgungDialog", "cdotLabel22");

			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbWundfuller),
				null,  
				null, "WundversorgungDialog", "_cbWVWundfuller");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblWundfullerBemerkung),
				"WundEditView_WundfullerBemerkung",
				"Bemerkung:", "WundversorgungDialog", "cdotLabel15");

			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbWundfullerBem),
				null,  
				null, "WundversorgungDialog", "_txtWundfullerBem");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblWundabdecker),
				"WundEditView_Wundabdecker",
				"Wundabdecker:", "WundversorgungDialog", "cdotLabel21");

			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbWundabdecker),
				null,  
				null, "WundversorgungDialog", "_cbWVWundabdecker");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblWundabdeckerBemerkung),
				"WundEditView_WundabdeckerBemerkung",
				"Bemerkung:", "WundversorgungDialog", "cdotLabel16");

			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbWundabdeckerBem),
				null,  
				null, "WundversorgungDialog", "_txtWundabdeckerBem");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblVakuumversiegelung),
				"WundEditView_Vakuumversiegelung",
				"Vakuumversiegelung:", "WundversorgungDialog", "cdotLabel23");

            UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbVakuumversiegelung),
				null,  
				null, "WundversorgungDialog", "_cbWVVakuumversiegelun");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblVakuumversiegelungBemerkung),
				"WundEditView_VakuumversiegelungBemerkung",
				"Bemerkung:", "WundversorgungDialog", "cdotLabel17");

			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbVakuumversiegelunBem),
				null,  
				null, "WundversorgungDialog", "_txtVakuumversiegelun");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblWundrandschutz),
				"WundEditView_Wundrandschutz",
				"Wundrandschutz:", "WundversorgungDialog", "cdotLabel24");

			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbWundrandschutz),
				null,  
				null, "WundversorgungDialog", "_cbWVWundrandschutz");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblWundrandschutzBemerkung),
				"WundEditView_WundrandschutzBemerkung",
				"Bemerkung:", "WundversorgungDialog", "cdotLabel18");

			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbWundrandschutzBem),
				null,  
				null, "WundversorgungDialog", "_txtWundrandschutzBem");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEinbinden),
				"WundEditView_EinbindenFixation",
				"Einbinden/Fixation:", "WundversorgungDialog", "cdotLabel25");

			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbEinbinden),
				null,  
				null, "WundversorgungDialog", "_cbWVEinbinden");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEinbindenBemerkung),
				"WundEditView_EinbindenFixationBemerkung",
				"Bemerkung:", "WundversorgungDialog", "cdotLabel19");

			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbEinbindenBem),
				null,  
				null, "WundversorgungDialog", "_txtEinbindenBem");

			// Both no-data labels are looked up under the single Global_NoData key.
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblNoPhotosMap),
				"Global_NoData",
				"(no data available)", null, null, null);

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblNoPhotosTab),
				"Global_NoData",
				"(no data available)", null, null, null);

			// The care-report controls use EintragPflegeberichtUserControl as their dialog name
			// instead of WundversorgungDialog. The event label, the event spinner, the comment
			// label and the comment field all use the control name tbPflegebericht.
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEintragPB),
				"WundEditView_EintragPB",
				"Entry in Pflegebericht:", "EintragPflegeberichtUserControl", "lblEintragPflegebericht");

			UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.swEintragPF),
				null,  
				null, "EintragPflegeberichtUserControl", "lblEintragPflegebericht");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEreignis),
				"WundEditView_Ereignis", 
				"Event:", "EintragPflegeberichtUserControl", "tbPflegebericht");

			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbEintragsEreignis),
				null,  
				null, "EintragPflegeberichtUserControl", "tbPflegebericht");

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblEreigniskommentar),
				"WundEditView_EreignisKomment",
				"Event comment:", "EintragPflegeberichtUserControl", "tbPflegebericht");

			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.tbPflegebericht),
				null,  
				null, "EintragPflegeberichtUserControl", "tbPflegebericht");

			// The Reitertyp label and spinner both use the name btnSaveReiterType. The label call
			// is the only one in this method that passes further arguments after the control name.
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblReiterTyp),
				"WundEditView_ReiterTyp",
				"Reitertyp:", "WundversorgungDialog", "btnSaveReiterType", null, true, false);

			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.cbReiterTyp),
				null,  
				null, "WundversorgungDialog", "btnSaveReiterType");			
		}
        /// <summary>
        /// These converters are stateless and shared by every instance of the fragment.
        /// </summary>
        readonly static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        /// <summary>
        /// Converter used by the area and depth edit bindings. Those are the only two edit bindings
        /// in this screen that take a converter.
        /// </summary>
        readonly static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
        readonly static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();
                /// <summary>
                /// Formats the integer WundNr for the header text view tvWundNumber.
                /// </summary>
                readonly static IntToStringConverter _intToStringCnv = new IntToStringConverter();

        /// <summary>
        /// Binds every control to the view logic, mostly through dotted property paths rooted at
        /// Logic, such as CurrentWD.BO.WundtypID. The paths are plain strings, so the compiler does
        /// not catch a renamed property; in this method only the progress-bar binding uses nameof.
        /// For each block, the value bindings come first and the enabled bindings follow, then the
        /// photo bindings, and last the care-report bindings.
        /// </summary>
        protected override void OnCreateBindings()
		{
			// The base bindings are set up before this screen's own bindings.
			base.OnCreateBindings();
            // The progress indicator is visible only while the logic reports a long-running
            // action.
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.waitUC), Logic, nameof(Logic.LongActionInProgress));
            // Back and save are bound to commands on the logic. SaveCommand.Enabled is also the
            // property that most of the enabled bindings below watch.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.bBack), Logic.GoBackCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnSave), Logic.SaveCommand);
            // The header number goes through the int-to-string converter. The text of the map
            // label is set directly in the CurrentWD setter further down.
            SetupTextViewBinding(FindViewById<TextView>(Resource.Id.tvWundNumber), Logic, "CurrentWD.BO.WundNr", _intToStringCnv);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnPrevious), Logic.LeftCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnNext), Logic.RightCommand);

            // The local dtDatum is reused for each of the six date and time fields below. Each
            // binding receives the view the variable held at the moment of the call, so
            // reassigning the variable later does not redirect earlier bindings.
            var dtDatum = FindViewById<EditText>(Resource.Id.tbDatePicker);
            // The date field and the time field both bind to WunddokuDatum. Each one formats a
            // different part of the same value.
            SetupSetterBinding<DateTimeOffset, EditText>(dtDatum, Logic, "CurrentWD.BO.WunddokuDatum",
                (wunddatum, et) => et.Text = _dateTimeCnv.Convert(wunddatum, "date"));

            dtDatum = FindViewById<EditText>(Resource.Id.tbTimePicker);
            SetupSetterBinding<DateTimeOffset, EditText>(dtDatum, Logic, "CurrentWD.BO.WunddokuDatum",
                (wunddatum, et) => et.Text = _dateTimeCnv.Convert(wunddatum, "time"));

            // The valid-from date field both opens a picker on tap and shows the stored value
            // through the setter binding that follows the handler.
            dtDatum = FindViewById<EditText>(Resource.Id.tbDatePickerGultigVon);
            // Opens a date picker on tap, starting from the stored valid-from date, or from today
            // when none is set.
            dtDatum.Click += (object sender, EventArgs e) =>
            {
                // The stored value is read each time the field is tapped, not once when the
                // handler is attached.
                DateTime dt = new DateTime(DateTime.Now.Ticks);
                if (Logic.CurrentWD.GultigVonDate.HasValue)
                {
                    // The DateTime of a DateTimeOffset keeps the stored clock time and drops the
                    // offset, so the picker starts on the date as it was stored, not converted to
                    // local time.
                    dt = Logic.CurrentWD.GultigVonDate.Value.DateTime;
                }
                // Android's DatePickerDialog counts months from 0, so .NET's 1-based month is
                // reduced by one. The handler receives the picked date back through e.Date.
                DatePickerDialog dialog = new DatePickerDialog(Activity, OnVonDateSet, dt.Year, dt.Month - 1, dt.Day);
                // OnVonDateSet runs only when the user confirms a date. Cancelling the dialog
                // leaves the stored value unchanged.
                dialog.Show();
            };
            SetupSetterBinding<DateTimeOffset?, EditText>(dtDatum, Logic, "CurrentWD.BO.GultigVonDatum",
                (wunddatum, et) => et.Text = _dateTimeCnv.Convert(wunddatum, "date"));

            dtDatum = FindViewById<EditText>(Resource.Id.tbTimePickerGultigVon);
            // Opens a 24-hour time picker, starting from the stored valid-from value, or from the
            // current time when none is set.
            dtDatum.Click += (object sender, EventArgs e) =>
            {
                DateTime dt = new DateTime(DateTime.Now.Ticks);
                if (Logic.CurrentWD.GultigVonDatum.HasValue)
                {
                    // As with the date picker, DateTime gives the stored clock time, so Hour and
                    // Minute are not shifted into local time.
                    dt = Logic.CurrentWD.GultigVonDatum.Value.DateTime;
                }
                TimePickerDialog dialog = new TimePickerDialog(Activity, OnVonTimeSet, dt.Hour, dt.Minute, true);
                // OnVonTimeSet writes the hour and minute back only when the user confirms.
                dialog.Show();
            };
            SetupSetterBinding<DateTimeOffset?, EditText>(dtDatum, Logic, "CurrentWD.BO.GultigVonDatum",
                (wunddatum, et) => et.Text = _dateTimeCnv.Convert(wunddatum, "time"));

            // The valid-until fields are only bound for display. They get no picker and no enabled
            // binding here.
            dtDatum = FindViewById<EditText>(Resource.Id.tbDatePickerGultigBis);
            SetupSetterBinding<DateTimeOffset?, EditText>(dtDatum, Logic, "CurrentWD.BO.GultigBisDatum",
                (wunddatum, et) => et.Text = _dateTimeCnv.Convert(wunddatum, "date"));

            dtDatum = FindViewById<EditText>(Resource.Id.tbTimePickerGultigBis);
            SetupSetterBinding<DateTimeOffset?, EditText>(dtDatum, Logic, "CurrentWD.BO.GultigBisDatum",
                (wunddatum, et) => et.Text = _dateTimeCnv.Convert(wunddatum, "time"));

            // Both views are looked up once here and captured by the setter below, so every re-run
            // of the setter reuses them.
            var wundmap = FindViewById<LinearLayout>(Resource.Id.llWund);
            var tvWund = FindViewById<TextView>(Resource.Id.lblWundNumber);
            // Re-runs whenever CurrentWD changes, for example when paging with the previous and
            // next buttons. It positions the marker, or hides it if the wound has no stored
            // coordinates. Nothing changes when CurrentWD is null.
            SetupSetterBinding<WunddokuBO, TextView>(tvWund, Logic, "CurrentWD", (item, view) =>
            {
                if (item != null)
                {
                    if (item.BO.WundX.HasValue && item.BO.WundY.HasValue)
                    {
                        // Both coordinates must be present. A wound with only X or only Y is
                        // treated as having no position.
                        view.LayoutParameters = GetWundMarginParams(wundmap, view, item.BO.WundX.Value, item.BO.WundY.Value);
                        view.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        view.Visibility = ViewStates.Gone;
                    }
                    // The number text is set even while the marker is hidden. It is therefore
                    // already correct when a tap on a new entry makes the label visible.
                    view.Text = item.BO.WundNr.ToString();
                }
            });

            // Each lookup spinner takes its items from a list on Logic and is bound to the
            // matching ID property on CurrentWD.BO.
            var cbWundtyp = FindViewById<Spinner>(Resource.Id.cbWundtyp);
            // With addnull, the spinner offers an empty entry, so each lookup field can be left
            // unset.
            SetupSpinnerLookUpBinding(cbWundtyp, Logic.WundtypList, Logic, "CurrentWD.BO.WundtypID", addnull: true);

            var cbWundHerkunft = FindViewById<Spinner>(Resource.Id.cbHerkunft);
            SetupSpinnerLookUpBinding(cbWundHerkunft, Logic.WundHerkunftList, Logic, "CurrentWD.BO.HerkunfttypID", addnull: true);

            // Free-text fields are bound directly to their CurrentWD.BO properties, without a
            // converter.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbLokalisationBemerkung), 
                Logic, "CurrentWD.BO.LokalisationBemerkung");
            
            var cbWundKlassifikation = FindViewById<Spinner>(Resource.Id.cbKlassifikation);
            SetupSpinnerLookUpBinding(cbWundKlassifikation, Logic.WundKlassifikationList, Logic, "CurrentWD.BO.KlassifikationID", addnull: true);

            // The "decimal?" argument goes together with the decimal converter. tbTiefe below uses
            // the same pair.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbFlache), Logic, "CurrentWD.BO.Flache", _decimalCnv, "decimal?");

            // Area and depth each have their own unit lookup, FlacheEinheitID and TiefeEinheitID,
            // and each unit spinner is filled from its own list.
            var cbWundFlaecheEinheitTyp = FindViewById<Spinner>(Resource.Id.cbFlacheEinheit);
            SetupSpinnerLookUpBinding(cbWundFlaecheEinheitTyp, Logic.WundFlacheEinheitList, Logic, "CurrentWD.BO.FlacheEinheitID", addnull: true);

            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbFlacheBem), Logic, "CurrentWD.BO.FlacheBemerkung");

            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbTiefe), Logic, "CurrentWD.BO.Tiefe", _decimalCnv, "decimal?" );

            var cbWundTiefeEinheitTyp = FindViewById<Spinner>(Resource.Id.cbTiefeEinheit);
            SetupSpinnerLookUpBinding(cbWundTiefeEinheitTyp, Logic.WundTiefeEinheitList, Logic, "CurrentWD.BO.TiefeEinheitID", addnull: true);

            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbTiefeBem), Logic, "CurrentWD.BO.TiefeBemerkung");

            // The path must match the property name exactly as written, Tachenbildung, because it
            // is only a string.
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swTaschenbildung), Logic, "CurrentWD.BO.Tachenbildung");
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swUnterminierung), Logic, "CurrentWD.BO.Unterminierung");

            var cbNekroseTyp = FindViewById<Spinner>(Resource.Id.cbNekrose);
            SetupSpinnerLookUpBinding(cbNekroseTyp, Logic.WundNekroseList, Logic, "CurrentWD.BO.NekroseID", addnull: true);

            var cbIfSiZeTyp = FindViewById<Spinner>(Resource.Id.cbInfektionszeichen);
            SetupSpinnerLookUpBinding(cbIfSiZeTyp, Logic.WundInfektZeichList, Logic, "CurrentWD.BO.InfektionzeichenID", addnull: true);

            var cbExsudationTyp = FindViewById<Spinner>(Resource.Id.cbExsudation);
            SetupSpinnerLookUpBinding(cbExsudationTyp, Logic.WundExsudationList, Logic, "CurrentWD.BO.ExsudationID", addnull: true);

            var cbGranulationTyp = FindViewById<Spinner>(Resource.Id.cbGranulation);
            SetupSpinnerLookUpBinding(cbGranulationTyp, Logic.WundGranulationList, Logic, "CurrentWD.BO.GranulationID", addnull: true);

            var cbEpithelTyp = FindViewById<Spinner>(Resource.Id.cbEpithelbildung);
            SetupSpinnerLookUpBinding(cbEpithelTyp, Logic.WundEpithelbildungList, Logic, "CurrentWD.BO.EpithelbildungID", addnull: true);

            var cbGeruchTyp = FindViewById<Spinner>(Resource.Id.cbGeruch);
            SetupSpinnerLookUpBinding(cbGeruchTyp, Logic.WundGeruchList, Logic, "CurrentWD.BO.WundgeruchID", addnull: true);

            // WundgeruchBemerkung holds the remark that belongs to the Wundgeruch spinner bound
            // just above.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbGeruchKommentar), Logic, "CurrentWD.BO.WundgeruchBemerkung");

            var cbUmgebungTyp = FindViewById<Spinner>(Resource.Id.cbUmgebung);
            SetupSpinnerLookUpBinding(cbUmgebungTyp, Logic.WundUmgebungList, Logic, "CurrentWD.BO.WundumgebungID", addnull: true);

            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbHinweise), Logic, "CurrentWD.BO.WundpflegeBemerkung");

            // The enabled bindings below switch editing off for each field whenever saving is not
            // permitted.
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbDatePicker), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbTimePicker), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbDatePickerGultigVon), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbTimePickerGultigVon), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbWundtyp), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbHerkunft), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbLokalisationBemerkung), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbKlassifikation), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbFlache), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbFlacheEinheit), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbFlacheBem), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbTiefe), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbTiefeEinheit), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbTiefeBem), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swEintragPF), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbNekrose), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbInfektionszeichen), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbExsudation), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbGranulation), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbEpithelbildung), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbGeruch), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbGeruchKommentar), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbUmgebung), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbHinweise), Logic, "SaveCommand.Enabled", false);

            // The treatment section repeats the same pattern: first the value bindings for each
            // spinner and remark field, then one enabled binding per control on
            // SaveCommand.Enabled.
            var cbWundreinigungTyp = FindViewById<Spinner>(Resource.Id.cbWundreinigung);
            SetupSpinnerLookUpBinding(cbWundreinigungTyp, Logic.WundReinigungList, Logic, "CurrentWD.BO.WundreinigungID", addnull: true);

            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbWundreinigungBem), Logic, "CurrentWD.BO.WundreinigungBemerkung");

            var cbWundLokaleDesinfektionTyp = FindViewById<Spinner>(Resource.Id.cbLokaleDesinfektion);
            SetupSpinnerLookUpBinding(cbWundLokaleDesinfektionTyp, Logic.WundLokDesinfList, Logic, "CurrentWD.BO.LokaleDesinfektionID", addnull: true);

            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbLokaleDesinfektionBem), Logic, "CurrentWD.BO.LokaleDesinfektionBemerkung");

            var cbWundfullerTyp = FindViewById<Spinner>(Resource.Id.cbWundfuller);
            SetupSpinnerLookUpBinding(cbWundfullerTyp, Logic.WundFullerList, Logic, "CurrentWD.BO.WundfullerID", addnull: true);

            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbWundfullerBem), Logic, "CurrentWD.BO.WundfullerBemerkung");

            var cbWundabdeckerTyp = FindViewById<Spinner>(Resource.Id.cbWundabdecker);
            SetupSpinnerLookUpBinding(cbWundabdeckerTyp, Logic.WundAbdeckerList, Logic, "CurrentWD.BO.WundabdeckerID", addnull: true);

            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbWundabdeckerBem), Logic, "CurrentWD.BO.WundabdeckerBemerkung");

            var cbWundVakuumversiegelungTyp = FindViewById<Spinner>(Resource.Id.cbVakuumversiegelung);
            SetupSpinnerLookUpBinding(cbWundVakuumversiegelungTyp, Logic.WundVakuumversiegelungList, Logic, "CurrentWD.BO.VakuumversiegelungID", addnull: true);

            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbVakuumversiegelunBem), Logic, "CurrentWD.BO.VakuumversiegelungBemerkung");

            var cbWundrandschutzTyp = FindViewById<Spinner>(Resource.Id.cbWundrandschutz);
            SetupSpinnerLookUpBinding(cbWundrandschutzTyp, Logic.WundRandschutzList, Logic, "CurrentWD.BO.WundrandschutzID", addnull: true);

            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbWundrandschutzBem), Logic, "CurrentWD.BO.WundrandschutzBemerkung");

            var cbWundEinbindenTyp = FindViewById<Spinner>(Resource.Id.cbEinbinden);
            SetupSpinnerLookUpBinding(cbWundEinbindenTyp, Logic.WundEinbindenList, Logic, "CurrentWD.BO.EinbindenID", addnull: true);

            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbEinbindenBem), Logic, "CurrentWD.BO.EinbindenBemerkung");

            // These enabled bindings cover the treatment controls bound just above. A new
            // treatment field needs both a value binding and an entry here to stay locked when
            // saving is not allowed.
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbWundreinigung), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbWundreinigungBem), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbLokaleDesinfektion), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbLokaleDesinfektionBem), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbWundfuller), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbWundfullerBem), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbWundabdecker), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbWundabdeckerBem), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbVakuumversiegelung), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbVakuumversiegelunBem), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbWundrandschutz), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbWundrandschutzBem), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbEinbinden), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.tbEinbindenBem), Logic, "SaveCommand.Enabled", false);

            // Rows come from FilteredWundPhotos and are built by RenderWundPhotoItem. The last
            // argument names CurrentPhoto, which the preview image, the photo date fields and the
            // description fields below all read.
            SetupListViewBinding(FindViewById<ListView>(Resource.Id.lvWundphotos), Logic.FilteredWundPhotos,
                RenderWundPhotoItem, Logic, "CurrentPhoto");

            var nopictxt = FindViewById<TextView>(Resource.Id.lblNoPhotosMap);
            // Both "no photos" labels, on the map tab and on the photo tab, follow the same flag.
            SetupSetterBinding(nopictxt, Logic, "NoPhotosFS.Visible", (bool nowundphotos, TextView tv) =>
            {
                // Gone is used rather than Invisible, so the label takes up no space while photos
                // exist.
                tv.Visibility = nowundphotos ? ViewStates.Visible : ViewStates.Gone;
            });
            nopictxt = FindViewById<TextView>(Resource.Id.lblNoPhotosTab);
            SetupSetterBinding(nopictxt, Logic, "NoPhotosFS.Visible", (bool nowundphotos, TextView tv) =>
            {
                tv.Visibility = nowundphotos ? ViewStates.Visible : ViewStates.Gone;
            });

            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnDeletePhoto), Logic.DeletePhotoCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnPictureChoose), Logic.AddPhotoCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnTakePicture), Logic.CapturePhotoCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.btnPictureDescription), Logic.EditPhotoDescriptionCommand);

            // The photo date field is bound to CreatedOnDate and the photo time field to
            // CreatedOn. Both use the shared converter, with "date" and "time" respectively.
            var tvPhotoDate = FindViewById<EditText>(Resource.Id.tbDatePickerPhoto);
            SetupSetterBinding<DateTimeOffset, EditText>(tvPhotoDate, Logic, "CurrentPhoto.CreatedOnDate",
                (wunddatum, et) => et.Text = _dateTimeCnv.Convert(wunddatum, "date"));

            tvPhotoDate = FindViewById<EditText>(Resource.Id.tbTimePickerPhoto);
            SetupSetterBinding<DateTimeOffset, EditText>(tvPhotoDate, Logic, "CurrentPhoto.CreatedOn",
                (wunddatum, et) => et.Text = _dateTimeCnv.Convert(wunddatum, "time"));

            // The description and author fields go through CurrentPhoto, like the photo date
            // fields above.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbPhotoDescription), Logic, "CurrentPhoto.BO.Bezeichnung");
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbPhotodone), Logic, "CurrentPhoto.CreatedBy");

            // iv is captured by the ItemUpdated handler below, and it is also the view that the
            // setter binding receives as imgview.
            var iv = FindViewById<Com.Jsibbold.Zoomage.ZoomageView>(Resource.Id.ivSelectedPhoto);
            // Clears any earlier binding on the image view first, so repeated binding does not
            // stack several setters on it.
            RemoveBindings(iv);
            // Thumbnails can arrive after the photo is selected. This handler redraws the preview
            // when the thumbnail for the currently selected photo is updated, and ignores every
            // other object and data type.
            var updater = new EventHandler<(Guid, EnumBinaryDataType)>((object sender, (Guid objectid, EnumBinaryDataType bintype) e) =>
            {
                // Logic is checked for null because this handler is attached to the
                // application-wide ItemUpdated event and can run whenever that event fires while
                // the subscription lasts.
                if (e.bintype == EnumBinaryDataType.BewohnerPhoto && Logic != null)
                {
                    var item = Logic.CurrentPhoto;
                    // Updates for any photo other than the one in the preview are ignored, so
                    // thumbnails loading for the list do not change the preview.
                    if (item != null && e.objectid == item.GlobalID)
                    {
                        // The preview passes false here and in the setter below, while the list
                        // rows pass true for the same photo id.
                        var imgData = DORRIVIKApplication.Current.BinaryDataHelper.GetImageData(
                            (item.GlobalID, EnumBinaryDataType.BewohnerPhoto), false);
                        // If GetImageData returns null or something other than a Bitmap, the as
                        // cast gives null and the transparent placeholder is shown.
                        var bitmap = imgData as Bitmap;
                        if (bitmap != null)
                        {
                            // The old drawable is cleared before the new bitmap is set. The
                            // explicit GC.Collect then helps free the previous bitmap's memory.
                            iv.SetImageDrawable(null);
                            iv.SetImageBitmap(bitmap);
                            iv.Invalidate();
                            GC.Collect();
                        }
                        else
                        {
                            // A fully transparent drawable stands in when no image data is
                            // available.
                            iv.SetImageDrawable(new ColorDrawable(new Color(0, 0, 0, 0)));
                            iv.Invalidate();
                        }
                    }
                }
            });
            // The subscription is removed by the cleanup lambda passed to the binding below.
            // Without that, the handler would keep the view alive and keep firing after the
            // binding is removed.
            DORRIVIKApplication.Current.BinaryDataHelper.ItemUpdated += updater;
            // The setter chooses an image source in this order. With no photo, it clears the view.
            // With a photo whose Content is empty, it loads the image from BinaryDataHelper.
            // Otherwise it decodes Content as Base64.
            SetupSetterBinding<WundPhotoBO, Com.Jsibbold.Zoomage.ZoomageView>(iv, Logic, "CurrentPhoto", (WundPhotoBO photo, Com.Jsibbold.Zoomage.ZoomageView imgview) =>
            {
                // Clearing to null leaves the preview empty. That differs from the transparent
                // placeholder, which is used when a photo exists but has no usable image.
                if (photo == null)
                {
                    imgview.SetImageDrawable(null);
                    imgview.Invalidate();
                }
                else if (string.IsNullOrEmpty(photo.Content))
                {
                    // If the image data is not loaded yet, the placeholder stays until the
                    // ItemUpdated handler above redraws the preview for this photo.
                    var imgData = DORRIVIKApplication.Current.BinaryDataHelper.GetImageData(
                        (photo.GlobalID, EnumBinaryDataType.BewohnerPhoto), false);
                    var bitmap = imgData as Bitmap;
                    if (bitmap != null)
                    {
                        imgview.SetImageDrawable(null);
                        imgview.SetImageBitmap(bitmap);
                        imgview.Invalidate();
                        GC.Collect();
                    }
                    else
                    {
                        imgview.SetImageDrawable(new ColorDrawable(new Color(0, 0, 0, 0)));
                        imgview.Invalidate();
                    }
                }
                else
                {
                    // Content holds the inline Base64 image. It is decoded again on every run of
                    // the setter.
                    byte[] imgBytes = null;
                    try
                    {
                        // Invalid Base64 is caught and treated as having no image, so the preview
                        // shows the transparent placeholder instead of throwing.
                        imgBytes = Convert.FromBase64String(photo.Content);
                    }
                    catch { imgBytes = null; }

                    // A null value here means the Base64 decode failed.
                    if (imgBytes != null)
                    {
                        try
                        {
                            // A decode failure also falls back to the transparent placeholder.
                            var bitmap = BitmapFactory.DecodeByteArray(imgBytes, 0, imgBytes.Length);
                            imgview.SetImageDrawable(null);
                            imgview.SetImageBitmap(bitmap);
                            imgview.Invalidate();
                            GC.Collect();
                        }
                        catch (Exception)
                        {
                            imgview.SetImageDrawable(new ColorDrawable(new Color(0, 0, 0, 0)));
                            imgview.Invalidate();
                        }
                    }
                    else
                    {
                        imgview.SetImageDrawable(new ColorDrawable(new Color(0, 0, 0, 0)));
                        imgview.Invalidate();
                    }
                }
            }, () => DORRIVIKApplication.Current.BinaryDataHelper.ItemUpdated -= updater);

            // PBOn controls whether a care-report entry is created together with the wound entry.
            SetupSwitchBinding(FindViewById<Switch>(Resource.Id.swEintragPF), Logic, "PBOn");
            var cbPBTyp = FindViewById<Spinner>(Resource.Id.cbEintragsEreignis);
            {
                // The event spinner is bound to a path through CurrentWD.Pflegebericht rather than
                // CurrentWD.BO, and so is the comment field below.
                SetupSpinnerLookUpBinding(cbPBTyp, Logic.EreignisList, Logic, "CurrentWD.Pflegebericht.BO.EreignisCode", addnull: true);
            }
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbPflegebericht), Logic, "CurrentWD.Pflegebericht.BO.EreignisBemerkung");

            var cbWundReiterTyp = FindViewById<Spinner>(Resource.Id.cbReiterTyp);
            // The Reitertyp spinner uses its own binding helper, SetupSpinnerReiterTypBinding,
            // instead of the generic lookup binding.
            SetupSpinnerReiterTypBinding(cbWundReiterTyp, Logic.ReiterTypList, Logic, "CurrentWD.BO.ReiterTypID", addnull: true);

            // This binding disables the care-report switch whenever saving is not allowed, so PBOn
            // cannot be changed while the screen is read-only.
            SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.swEintragPF), Logic, "SaveCommand.Enabled", false);
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbEintragsEreignis), Logic, "SaveCommand.Enabled", false);
            // The event spinner and the comment field are enabled only when both the care-report
            // flag and saving are enabled. Two bindings watch the two properties, so that a change
            // to either one recalculates the state.
            SetupSetterBinding(FindViewById<Spinner>(Resource.Id.cbEintragsEreignis), Logic, "PflegeberichtFS.Enabled",
                (bool pfs, Spinner et) =>
                {
                    // For example, with PflegeberichtFS.Enabled true and SaveCommand.Enabled
                    // false, this gives false. The spinner becomes enabled only once the second
                    // binding sees SaveCommand.Enabled turn true as well.
                    et.Enabled = pfs && Logic.SaveCommand.Enabled;
                });
            SetupSetterBinding(FindViewById<Spinner>(Resource.Id.cbEintragsEreignis), Logic, "SaveCommand.Enabled",
                (bool se, Spinner et) =>
                {
                    et.Enabled = se && Logic.PflegeberichtFS.Enabled;
                });
            // The event spinner and its label are hidden together, based on PBEreignisFS.
            SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.cbEintragsEreignis), Logic, "PBEreignisFS.Visible", false);
            SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.lblEreignis), Logic, "PBEreignisFS.Visible", false);
            SetupSetterBinding(FindViewById<EditText>(Resource.Id.tbPflegebericht), Logic, "PflegeberichtFS.Enabled",
                (bool pfs, EditText et) =>
                {
                    // Same rule as the event spinner: the comment field is enabled only when
                    // PflegeberichtFS.Enabled and SaveCommand.Enabled are both true.
                    et.Enabled = pfs && Logic.SaveCommand.Enabled;
                });
            SetupSetterBinding(FindViewById<EditText>(Resource.Id.tbPflegebericht), Logic, "SaveCommand.Enabled",
                (bool se, EditText et) =>
                {
                    et.Enabled = se && Logic.PflegeberichtFS.Enabled;
                });
            // The Reitertyp spinner is disabled like the other inputs whenever saving is not
            // allowed.
            SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.cbReiterTyp), Logic, "SaveCommand.Enabled", false);
        }

        void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // Only the date part is taken from the picker. The time is set separately through
            // WunddokuTime.
            Logic.CurrentWD.WunddokuDate = (DateTimeOffset)e.Date;
        }

        void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Seconds are always set to zero, because the picker only offers hours and minutes.
            Logic.CurrentWD.WunddokuTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }

        /// <summary>
        /// Receives the date chosen in the picker that opens from tbDatePickerGultigVon. e.Date is
        /// converted to DateTimeOffset and stored in GultigVonDate; OnVonTimeSet supplies the time
        /// separately.
        /// </summary>
        void OnVonDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            Logic.CurrentWD.GultigVonDate = (DateTimeOffset)e.Date;
        }

        /// <summary>
        /// Receives the hour and minute from the picker that opens from tbTimePickerGultigVon.
        /// </summary>
        void OnVonTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Seconds are always set to zero, because the picker only offers hours and minutes.
            Logic.CurrentWD.GultigVonTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
        }

        /// <summary>
        /// Builds one row of the photo list. Android may pass in a recycled row, so every binding
        /// on it is replaced rather than added to.
        /// </summary>
        View RenderWundPhotoItem(WundPhotoBO item, int position, IEnumerable<WundPhotoBO> items, View convertView, ViewGroup parent)
        {
            // convertView is non-null when Android recycles a row that has scrolled out of view.
            // In that case only the row's contents are bound again.
            View view = convertView;
            if (view == null)
            {
                // A new row is inflated only when Android has no row to recycle.
                view = Activity.LayoutInflater.Inflate(Resource.Layout.wundphotoitem_userctrl, null);
            }

            {
                // The row layout has its own view with the id tbDatePicker. Looking it up on the
                // row finds that view, not the date field of the main screen.
                var dt = view.FindViewById<TextView>(Resource.Id.tbDatePicker);
                // The creation time is formatted for the current UI language.
                dt.Text = _dateTimeCnv.Convert(((EDKMBOBase)(item.BO)).CreatedOn, null,
                    System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);

                // Each row's thumbnail is drawn from the item passed to this call, not from
                // CurrentPhoto.
                var img = view.FindViewById<ImageView>(Resource.Id.ivPhotoThumb);
                // A recycled row still carries the binding for the photo it showed before. That
                // binding is removed before the row is bound to this item.
                RemoveBindings(img);
                // Redraws this row's thumbnail once the binary data for this item's thumbnail
                // arrives.
                var updater = new EventHandler<(Guid, EnumBinaryDataType)>((object sender, (Guid objectid, EnumBinaryDataType bintype) e) =>
                {
                    // The handler compares against the photo this row was bound to in this call,
                    // which it captured from item.
                    var itemlocal = item;
                    if (e.objectid == itemlocal.GlobalID && e.bintype == EnumBinaryDataType.BewohnerPhoto)
                    {
                        var imgData = DORRIVIKApplication.Current.BinaryDataHelper.GetImageData(
                            (itemlocal.GlobalID, EnumBinaryDataType.BewohnerPhoto), true);
                        var bitmap = imgData as Bitmap;
                        // A missing or non-Bitmap result shows the transparent placeholder, as in
                        // the preview.
                        if (bitmap != null)
                        {
                            img.SetImageDrawable(null);
                            img.SetImageBitmap(bitmap);
                            img.Invalidate();
                        }
                        else
                        {
                            img.SetImageDrawable(new ColorDrawable(new Color(0, 0, 0, 0)));
                            img.Invalidate();
                        }
                    }
                });
                // As with the preview image, the cleanup lambda passed to the binding removes this
                // subscription when the row is rebound or released.
                DORRIVIKApplication.Current.BinaryDataHelper.ItemUpdated += updater;
                // Binding to Self makes the thumbnail redraw whenever the photo object reports
                // itself as changed.
                SetupSetterBinding<WundPhotoBO, ImageView>(img, item, nameof(item.Self), (WundPhotoBO photo, ImageView imgview) =>
                {
                    if (photo == null)
                    {
                        imgview.SetImageDrawable(null);
                    }
                    else if (string.IsNullOrEmpty(photo.Content))
                    {
                        // Rows choose their image source by the same Content test as the preview.
                        // Empty Content loads from BinaryDataHelper; otherwise the row decodes
                        // ThumbContent, whereas the preview decodes Content.
                        var imgData = DORRIVIKApplication.Current.BinaryDataHelper.GetImageData(
                            (photo.GlobalID, EnumBinaryDataType.BewohnerPhoto), true);
                        var bitmap = imgData as Bitmap;
                        if (bitmap != null)
                        {
                            imgview.SetImageDrawable(null);
                            imgview.SetImageBitmap(bitmap);
                            imgview.Invalidate();
                        }
                        else
                        {
                            imgview.SetImageDrawable(new ColorDrawable(new Color(0, 0, 0, 0)));
                            imgview.Invalidate();
                        }
                    }
                    else
                    {
                        byte[] imgBytes = null;
                        try
                        {
                            imgBytes = Convert.FromBase64String(photo.ThumbContent);
                        }
                        catch { imgBytes = null; }

                        if (imgBytes != null)
                        {
                            try
                            {
                                // The decoded bitmap is only used inside this using block. The
                                // view is expected to keep its own reference after SetImageBitmap.
                                using (var bitmap0 = BitmapFactory.DecodeByteArray(imgBytes, 0, imgBytes.Length))
                                {
                                    imgview.SetImageDrawable(null);
                                    imgview.SetImageBitmap(bitmap0);
                                    imgview.Invalidate();
                                }
                                GC.Collect();
                            }
                            catch (Exception)
                            {
                                imgview.SetImageDrawable(new ColorDrawable(new Color(0, 0, 0, 0)));
                                imgview.Invalidate();
                            }
                        }
                        else
                        {
                            imgview.SetImageDrawable(new ColorDrawable(new Color(0, 0, 0, 0)));
                            imgview.Invalidate();
                        }
                    }
                }, () => DORRIVIKApplication.Current.BinaryDataHelper.ItemUpdated -= updater);
            }

            // The same row view, new or recycled, is returned with its thumbnail binding replaced
            // for this item.
            return view;
        }
	}
}
