/*
 * Builds the Android edit screen for one record held by FreiheitMassnahmeEditVL, whose CurrentFM
 * object supplies every bound value. OnCreateRootView inflates the layout and registers three tab
 * buttons with their panels. OnCustomizeControls passes each label and input to UICustMgr, and
 * OnCreateBindings ties views to string property paths on the logic object. Date and time fields
 * open the platform pickers, whose callbacks write a date part or a time part back onto CurrentFM.
 * Four multi-select fields open MultipleItemSelectionDialog and store the chosen IDs on
 * CurrentFM.BO as a comma-separated string, and input views are tied to SaveCommand.Enabled
 * through enabled bindings.
 */
using System;
using System.Linq;
using AndroidX.Fragment.App;
using Android.App;
using Android.Views;
using Android.Widget;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using Zendanix.Belmerel.Shared;
using DecimalToStringConverter = Zendanix.Belmerel.Shared.DecimalToStringConverter;
using IntToBoolConverter = Zendanix.Belmerel.Shared.IntToBoolConverter;
using IntToStringConverter = Zendanix.Belmerel.Shared.IntToStringConverter;

namespace DORRIVIK.Droid
{


	/// <summary>
	/// ViewRegistration files the fragment under the key FREIHEITMASS_EDIT for every device form
	/// and platform. In the Activity attribute, the Android soft-input flags AdjustPan and
	/// StateUnchanged mean the window is panned rather than resized when the keyboard opens, and
	/// the keyboard keeps its current shown or hidden state.
	/// </summary>
	[Activity(Label = "DORRIVIKDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
	[ViewRegistration("FREIHEITMASS_EDIT", DeviceFormEnum.All, DevicePlatformEnum.All)]
	public class FreiheitMassnahmeEditFragment : DORRIVIKFragmentBase
	{
		/// <summary>
		/// Tab buttons are looked up once in OnCreateRootView and kept in fields, so
		/// OnCustomizeControls can relabel them later; they stay null until the root view has been
		/// inflated.
		/// </summary>
		private Button _TabGeneralButton;
		private Button _TabEnhancedButton;
		private Button _TabOptionsButton;
		
		/// <summary>
		/// Panel views, one per tab, handed to RegisterTabs in the same order as the buttons:
		/// General, Enhanced, Options.
		/// </summary>
		private View _vTabGeneral;
		private View _vTabEnhanced;
		private View _vTabOptions;
		
		/// <summary>
		/// The Logic property below casts base.Logic to FreiheitMassnahmeEditVL, so whatever this
		/// returns must be of that type or the cast throws InvalidCastException at the first
		/// access.
		/// </summary>
		protected override ViewLogicBase CreateViewLogic()
		{
			return new FreiheitMassnahmeEditVL();
		}
		
		/// <summary>
		/// Typed access to the logic object, so bindings and handlers can reach CurrentFM, the
		/// lookup lists and the commands without a cast at every use.
		/// </summary>
		protected FreiheitMassnahmeEditVL Logic
		{
			get
			{
				return (FreiheitMassnahmeEditVL)base.Logic;
			}
		}
		
		/// <summary>
		/// Inflating with a null root means layout_ attributes on the layout's top element are not
		/// resolved against container, and the returned view is not yet attached to any parent.
		/// </summary>
		protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
		{
			var	rootView = inflater.Inflate(Resource.Layout.FreiheitMassnahmeEditUC, null);


			// Find child views for data bindings
			
			_TabGeneralButton = rootView.FindViewById<Button>(Resource.Id.TabGeneral);
			// The three ids are resolved on rootView itself, since the fragment's view is not in
			// place while this method runs.
			_TabEnhancedButton = rootView.FindViewById<Button>(Resource.Id.TabEnhanced);
			_TabOptionsButton = rootView.FindViewById<Button>(Resource.Id.TabOptions);
			
			// Each panel id matches its button id with a leading v, for example TabGeneral and
			// vTabGeneral.
			_vTabGeneral = rootView.FindViewById<View>(Resource.Id.vTabGeneral);
			_vTabEnhanced = rootView.FindViewById<View>(Resource.Id.vTabEnhanced);
			_vTabOptions = rootView.FindViewById<View>(Resource.Id.vTabOptions);
			
			
			// Each tuple keeps a button and its panel together. Adding a tab means adding a button
			// field, a panel field, both lookups and one more tuple here, with the pair kept in
			// the same tuple.
			RegisterTabs(
				(_TabGeneralButton, _vTabGeneral),
				(_TabEnhancedButton, _vTabEnhanced),
				(_TabOptionsButton, _vTabOptions)
			);

			// The tab fields stay set after this returns, so later overrides can use them without
			// looking them up again.
			return rootView;
		
		}
		
		/// <summary>
		/// Base customization runs first, then each view goes to UICustMgr.CustomizeElement. Labels
		/// pass a translation key and a default text. Input views pass null for both and give only
		/// a group name, EinschrMassnCtr or EintragPflegeberichtUserControl, plus an element name.
		/// </summary>
		protected override void OnCustomizeControls()
		{
			// Keeping the base call first lets the calls below act on whatever the base
			// customization has already set.
			base.OnCustomizeControls();

			// The number label and the three tab buttons pass only a key and a default text, with
			// no group or element name after them.
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.FreiheitMassnahmeEditView_txtID), "FreiheitMassnahmeEditView_Nr", "Nr.");
			UICustMgr.CustomizeElement(this, _TabGeneralButton, "FreiheitMassnahmeEditView_Allgemeine", "General");
			UICustMgr.CustomizeElement(this, _TabEnhancedButton, "FreiheitMassnahmeEditView_Enhanced", "Enhanced");
			UICustMgr.CustomizeElement(this, _TabOptionsButton, "FreiheitMassnahmeEditView_Optionen", "Options");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idEinschrMassnCtr_lblVon), "FreiheitMassnahmeEditView_Von", "Von:", "EinschrMassnCtr", "lblVon");
			// A date field and its _t time field pass the same element name, here dtVon, so both
			// halves of one value are customized under one entry.
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.idEinschrMassnCtr_dtVon), null, null, "EinschrMassnCtr", "dtVon");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.idEinschrMassnCtr_dtVon_t), null, null, "EinschrMassnCtr", "dtVon");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idEinschrMassnCtr_lblBis), "FreiheitMassnahmeEditView_Bis", "Bis:", "EinschrMassnCtr", "lblBis");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.idEinschrMassnCtr_dtBis), null, null, "EinschrMassnCtr", "dtBis");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.idEinschrMassnCtr_dtBis_t), null, null, "EinschrMassnCtr", "dtBis");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idEinschrMassnCtr_cdotLabel13), "FreiheitMassnahmeEditView_UberprufungDatum", "Nächste Überprüfung:", "EinschrMassnCtr", "cdotLabel13");
			// Both review fields use the element name _dtUberprufung, the same way the Von and Bis
			// pairs share dtVon and dtBis.
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.idEinschrMassnCtr_dtUberprufung), null, null, "EinschrMassnCtr", "_dtUberprufung");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.idEinschrMassnCtr_dtUberprufung_t), null, null, "EinschrMassnCtr", "_dtUberprufung");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idEinschrMassnCtr_lblGrund), "FreiheitMassnahmeEditView_EinschrGrund", "Einschränkungsgrund:", "EinschrMassnCtr", "lblGrund");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.idEinschrMassnCtr_cbGrund), null, null, "EinschrMassnCtr", "cbGrund");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idEinschrMassnCtr_lblGrundKomm), "FreiheitMassnahmeEditView_EinschrGrundBemerkung", "Kommentar zum Einschränkungsgrund:", "EinschrMassnCtr", "lblGrundKomm");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.idEinschrMassnCtr_tbGrundKomm), null, null, "EinschrMassnCtr", "tbGrundKomm");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idEinschrMassnCtr_lblKosten), "FreiheitMassnahmeEditView_EinschrArt", "Einschränkungsart:", "EinschrMassnCtr", "lblKosten");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.idEinschrMassnCtr_cbArt), null, null, "EinschrMassnCtr", "cbArt");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idEinschrMassnCtr_lblArtKomm), "FreiheitMassnahmeEditView_EinschrArtBemerkung", "Kommentar zur Einschränkungsart:", "EinschrMassnCtr", "lblArtKomm");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.idEinschrMassnCtr_tbArtKomm), null, null, "EinschrMassnCtr", "tbArtKomm");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idEinschrMassnCtr_lblKosten), "FreiheitMassnahmeEditView_EinschrArt", "Einschränkungsart:", "EinschrMassnCtr", "lblKosten");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.idEinschrMassnCtr_cbArt), null, null, "EinschrMassnCtr", "cbArt");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idEinschrMassnCtr_lblArtKomm), "FreiheitMassnahmeEditView_EinschrArtBemerkung", "Kommentar zur Einschränkungsart:", "EinschrMassnCtr", "lblArtKomm");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.idEinschrMassnCtr_tbArtKomm), null, null, "EinschrMassnCtr", "tbArtKomm");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idEinschrMassnCtr_lblEinwilligung), "FreiheitMassnahmeEditView_EinschrEinwill", "Einwilligung:", "EinschrMassnCtr", "lblEinwilligung");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.idEinschrMassnCtr_cbEinwilligung), null, null, "EinschrMassnCtr", "cbEinwilligung");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idEinschrMassnCtr_lblEinwilligungKomm), "FreiheitMassnahmeEditView_EinschrEinwillBemerkung", "Kommentar zur Einwilligung:", "EinschrMassnCtr", "lblEinwilligungKomm");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.idEinschrMassnCtr_tbEinwilligungKomm), null, null, "EinschrMassnCtr", "tbEinwilligungKomm");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idEinschrMassnCtr_lblOrt), "FreiheitMassnahmeEditView_EinschrEinwillOrt", "Aufbewahrungsort Einwilligung:", "EinschrMassnCtr", "lblOrt");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.idEinschrMassnCtr_cbOrt), null, null, "EinschrMassnCtr", "cbOrt");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idEinschrMassnCtr_lblOrtKomm), "FreiheitMassnahmeEditView_EinschrEinwillOrtBemerkung", "Kommentar zum Aufbewahrungsort Einwilligung:", "EinschrMassnCtr", "tbOrtKomm");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.idEinschrMassnCtr_tbOrtKomm), null, null, "EinschrMassnCtr", "tbOrtKomm");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idEinschrMassnCtr_cdotLabel3), "FreiheitMassnahmeEditView_Verhalten", "sicherheitsgefährdendes Verhalten:", "EinschrMassnCtr", "cdotLabel3");
			// The multi-select EditTexts are customized like plain inputs; their click handlers
			// are attached later in OnCreateBindings.
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__checkedComboBox_Verhalten), null, null, "EinschrMassnCtr", "_checkedComboBox_Verhalten");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idEinschrMassnCtr_cdotLabel5), "FreiheitMassnahmeEditView_VerhaltenBemerkung", "Kommentar:", "EinschrMassnCtr", "cdotLabel3");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__tbVerhalten_kommentar), null, null, "EinschrMassnCtr", "_tbVerhalten_kommentar");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idEinschrMassnCtr_cdotLabel7), "FreiheitMassnahmeEditView_Ursache", "Ursachen:", "EinschrMassnCtr", "cdotLabel7");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__checkedComboBox_Ursachen), null, null, "EinschrMassnCtr", "_checkedComboBox_Ursachen");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idEinschrMassnCtr_cdotLabel8), "FreiheitMassnahmeEditView_UrsacheBemerkung", "Kommentar:", "EinschrMassnCtr", "cdotLabel8");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__tb_ursachen_kommentar), null, null, "EinschrMassnCtr", "_tb_ursachen_kommentar");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idEinschrMassnCtr_cdotLabel10), "FreiheitMassnahmeEditView_Alternative", "Prufüng Alternativen:", "EinschrMassnCtr", "cdotLabel10");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__checkedComboBox_Alternativen), null, null, "EinschrMassnCtr", "_checkedComboBox_Alternativen");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idEinschrMassnCtr_cdotLabel9), "FreiheitMassnahmeEditView_AlternativeBemerkung", "Kommentar:", "EinschrMassnCtr", "cdotLabel9");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__tb_prufung_kommentar), null, null, "EinschrMassnCtr", "_tb_prufung_kommentar");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idEinschrMassnCtr_cdotLabel12), "FreiheitMassnahmeEditView_BeglMassnahme", "begleitende Massnahmem:", "EinschrMassnCtr", "cdotLabel12");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__checkedComboBox_Massnahmen), null, null, "EinschrMassnCtr", "_checkedComboBox_Massnahmen");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idEinschrMassnCtr_cdotLabel11), "FreiheitMassnahmeEditView_BeglMassnahmeBemerkung", "Kommentar:", "EinschrMassnCtr", "cdotLabel11");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__tb_mass_kommentar), null, null, "EinschrMassnCtr", "_tb_mass_kommentar");
			// The six signature rows follow one pattern: a label and a spinner under
			// _cbUnterschriftenN, then a name label and an EditText under _nameN.
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idEinschrMassnCtr_lblUnterschrift1), "FreiheitMassnahmeEditView_EinschrUnterschrift1", "Unterschrifte 1:", "EinschrMassnCtr", "_cbUnterschriften1");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.idEinschrMassnCtr__cbUnterschriften1), null, null, "EinschrMassnCtr", "_cbUnterschriften1");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idEinschrMassnCtr_lbl2322Name), "FreiheitMassnahmeEditView_EinschrUnterschrift1Name", "Name und Adresse:", "EinschrMassnCtr", "_name1");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__name1), null, null, "EinschrMassnCtr", "_name1");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idEinschrMassnCtr_lblUnterschrift2), "FreiheitMassnahmeEditView_EinschrUnterschrift2", "Unterschrifte 2:", "EinschrMassnCtr", "_cbUnterschriften2");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.idEinschrMassnCtr__cbUnterschriften2), null, null, "EinschrMassnCtr", "_cbUnterschriften2");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idEinschrMassnCtr_lbl2323Name), "FreiheitMassnahmeEditView_EinschrUnterschrift2Name", "Name und Adresse:", "EinschrMassnCtr", "_name2");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__name2), null, null, "EinschrMassnCtr", "_name2");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idEinschrMassnCtr_lblUnterschrift3), "FreiheitMassnahmeEditView_EinschrUnterschrift3", "Unterschrifte 3:", "EinschrMassnCtr", "_cbUnterschriften3");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.idEinschrMassnCtr__cbUnterschriften3), null, null, "EinschrMassnCtr", "_cbUnterschriften3");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idEinschrMassnCtr_lbl2324Name), "FreiheitMassnahmeEditView_EinschrUnterschrift1Name", "Name und Adresse:", "EinschrMassnCtr", "_name3");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__name3), null, null, "EinschrMassnCtr", "_name3");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idEinschrMassnCtr_lblUnterschrift4), "FreiheitMassnahmeEditView_EinschrUnterschrift4", "Unterschrifte 4:", "EinschrMassnCtr", "_cbUnterschriften4");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.idEinschrMassnCtr__cbUnterschriften4), null, null, "EinschrMassnCtr", "_cbUnterschriften4");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idEinschrMassnCtr_lbl2325Name), "FreiheitMassnahmeEditView_EinschrUnterschrift1Name", "Name und Adresse:", "EinschrMassnCtr", "_name4");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__name4), null, null, "EinschrMassnCtr", "_name4");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idEinschrMassnCtr_lblUnterschrift5), "FreiheitMassnahmeEditView_EinschrUnterschrift5", "Unterschrifte 5:", "EinschrMassnCtr", "_cbUnterschriften5");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.idEinschrMassnCtr__cbUnterschriften5), null, null, "EinschrMassnCtr", "_cbUnterschriften5");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idEinschrMassnCtr_lbl2326Name), "FreiheitMassnahmeEditView_EinschrUnterschrift1Name", "Name und Adresse:", "EinschrMassnCtr", "_name5");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__name5), null, null, "EinschrMassnCtr", "_name5");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idEinschrMassnCtr_lblUnterschrift6), "FreiheitMassnahmeEditView_EinschrUnterschrift6", "Unterschrifte 6:", "EinschrMassnCtr", "_cbUnterschriften6");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.idEinschrMassnCtr__cbUnterschriften6), null, null, "EinschrMassnCtr", "_cbUnterschriften6");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idEinschrMassnCtr_lbl2327Name), "FreiheitMassnahmeEditView_EinschrUnterschrift6Name", "Name und Adresse:", "EinschrMassnCtr", "_name6");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__name6), null, null, "EinschrMassnCtr", "_name6");
			// The Pflegebericht section uses the group EintragPflegeberichtUserControl instead of
			// EinschrMassnCtr. The label and the switch share the element name
			// lblEintragPflegebericht.
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idFreiheitMassnahmeEditUC_lblEintragPflegebericht), "FreiheitMassnahmeEditView_EintragPB", "Entry in Pflegebericht:", "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
			UICustMgr.CustomizeElement(this, FindViewById<Switch>(Resource.Id.idFreiheitMassnahmeEditUC_sEintragPflegebericht), null, null, "EintragPflegeberichtUserControl", "lblEintragPflegebericht");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idFreiheitMassnahmeEditUC_txtEreignis), "FreiheitMassnahmeEditView_Ereignis", "Event:", "EintragPflegeberichtUserControl", "tbPflegebericht");
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.idFreiheitMassnahmeEditUC_cbEreignis), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.idFreiheitMassnahmeEditUC_txtEreignisKomment), "FreiheitMassnahmeEditView_EreignisKomment", "Event comment:", "EintragPflegeberichtUserControl", "tbPflegebericht");
			UICustMgr.CustomizeElement(this, FindViewById<EditText>(Resource.Id.idFreiheitMassnahmeEditUC_tbPflegebericht), null, null, "EintragPflegeberichtUserControl", "tbPflegebericht");
			// Only this call passes two more arguments, null and true, after the element name. The
			// ReiterTyp spinner on the next line shares the element name btnSaveReiterType without
			// them.
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.FreiheitMassnahmeEditUC_lblReiterTyp), "FreiheitMassnahmeEditView_ReiterTyp", "Reitertyp:", "EinschrMassnCtr", "btnSaveReiterType", null, true);
			UICustMgr.CustomizeElement(this, FindViewById<Spinner>(Resource.Id.idFreiheitMassnahmeEditUC_cbReiterType), null, null, "EinschrMassnCtr", "btnSaveReiterType");
		}
		
		/// <summary>
		/// Ties views to property paths on Logic after the base bindings are set up. Paths are
		/// plain strings such as CurrentFM.BO.Von, which the compiler does not check, so renaming a
		/// property on the logic side means updating the matching string here by hand.
		/// </summary>
		protected override void OnCreateBindings()
		{
			base.OnCreateBindings();

			// The progress bar's visibility follows LongActionInProgress. The record number is an
			// integer, so it goes through the static IntToStringConverter before it reaches the
			// TextView.
			SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.idEinschrMassnCtr_ProgressBar), Logic, "LongActionInProgress");
			SetupTextViewBinding(FindViewById<TextView>(Resource.Id.FreiheitMassnahmeEditView_txtID), Logic, "CurrentFM.BO.Nr", _intCnv);
			// Back and Save bind straight to the logic's commands. The SaveCommand.Enabled flag
			// also drives the enabled state of the input fields further down.
			SetupButtonBinding(FindViewById<Button>(Resource.Id.FreiheitMassnahmeEditView_btnBack), Logic.GoBackCommand, false);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.FreiheitMassnahmeEditView_btnSave), Logic.SaveCommand, false);

			// Von is split over two EditTexts, one for the date and one for the time, and both
			// bind to CurrentFM.BO.Von. Clicking either opens a platform picker, and its callback
			// writes VonDate or VonTime on CurrentFM rather than any text; the text comes only
			// from the setter bindings.
			var dtVon = FindViewById<EditText>(Resource.Id.idEinschrMassnCtr_dtVon);
			dtVon.Click += (sender, e) => {
				// DatePickerDialog counts months from zero, so Month - 1 is passed. A VonDate in
				// March has Month 3 and opens the picker on index 2. VonDate is read with no null
				// check, since .Year is taken from it directly.
				new DatePickerDialog(Activity, OnDateSet, Logic.CurrentFM.VonDate.Year, Logic.CurrentFM.VonDate.Month - 1, Logic.CurrentFM.VonDate.Day).Show();
			};
			// The setter receives the bound DateTimeOffset and writes it through the shared
			// DateTimeConverter with the parameter "date". The time field below reads the same
			// value with "time".
			SetupSetterBinding(dtVon, Logic, "CurrentFM.BO.Von", (DateTimeOffset datum, EditText et) => {
				et.Text = _dateTimeCnv.Convert(datum, "date");
			});

		    // Reassigning the local is harmless: the click handler above does not capture dtVon,
		    // and the earlier binding already holds the date EditText.
		    dtVon = FindViewById<EditText>(Resource.Id.idEinschrMassnCtr_dtVon_t);
			dtVon.Click += (sender, e) => {
				// The final true opens the picker in 24-hour mode, starting from the hour and
				// minute of CurrentFM.Von.
				new TimePickerDialog(Activity, OnTimeSet, Logic.CurrentFM.Von.Hour, Logic.CurrentFM.Von.Minute, true).Show();
			};
			SetupSetterBinding(dtVon, Logic, "CurrentFM.BO.Von", (DateTimeOffset datum, EditText et) => {
				et.Text = _dateTimeCnv.Convert(datum, "time");
			});

		    // Bis may be empty. BisDate is nullable, so the picker opens on the stored date when
		    // one exists and on today otherwise.
		    var bc = FindViewById<EditText>(Resource.Id.idEinschrMassnCtr_dtBis);
			bc.Click += (sender, e) => {
				if(Logic.CurrentFM.BisDate != null) 
				{
					// BisDate.Value is reached only inside the null check, and the month index is
					// again Month - 1 for the zero-based picker.
					new DatePickerDialog(Activity, OnBisDateSet, Logic.CurrentFM.BisDate.Value.Year, Logic.CurrentFM.BisDate.Value.Month - 1, Logic.CurrentFM.BisDate.Value.Day).Show();
				}
				else 
				{
					// An empty Bis starts the picker on the current date. OnBisDateSet runs only
					// when the user confirms, so opening and cancelling the dialog leaves BisDate
					// null.
					var d = DateTimeOffset.Now;
					new DatePickerDialog(Activity, OnBisDateSet, d.Year, d.Month - 1, d.Day).Show();
				}
			};

			SetupSetterBinding(bc, Logic, "CurrentFM.BO.Bis", (DateTimeOffset datum, EditText et) => {
				et.Text = _dateTimeCnv.Convert(datum, "date");
			});

		    // Time half of Bis, with the same null handling as the date half. With Bis empty at
		    // 14:05, the picker opens at 14:05, and confirming calls OnBisTimeSet.
		    var bc_t = FindViewById<EditText>(Resource.Id.idEinschrMassnCtr_dtBis_t);
			bc_t.Click += (sender, e) => {
				if (Logic.CurrentFM.Bis != null)
				{
					new TimePickerDialog(Activity, OnBisTimeSet, Logic.CurrentFM.Bis.Value.Hour, Logic.CurrentFM.Bis.Value.Minute, true).Show();
				}
				else 
				{
					var d = DateTimeOffset.Now;
					new TimePickerDialog(Activity, OnBisTimeSet, d.Hour, d.Minute, true).Show();
				}
			};

			// Both Bis fields bind to CurrentFM.BO.Bis and differ only in the "date" or "time"
			// format parameter.
			SetupSetterBinding(bc_t, Logic, "CurrentFM.BO.Bis", (DateTimeOffset datum, EditText et) => {
				et.Text = _dateTimeCnv.Convert(datum, "time");
			});


		    // The next review date follows the Bis pattern. The nullable UberprufungDate decides
		    // whether the picker opens on the stored date or on today.
		    var dtUp = FindViewById<EditText>(Resource.Id.idEinschrMassnCtr_dtUberprufung);
		    dtUp.Click += (sender, e) => {
		        if(Logic.CurrentFM.UberprufungDate != null)
			    {
				    new DatePickerDialog(Activity, OnUPDateSet, Logic.CurrentFM.UberprufungDate.Value.Year, Logic.CurrentFM.UberprufungDate.Value.Month - 1, Logic.CurrentFM.UberprufungDate.Value.Day).Show();
			    }
			    else
			    {
				    var d = DateTimeOffset.Now;
				    new DatePickerDialog(Activity, OnUPDateSet, d.Year, d.Month - 1, d.Day).Show();
			    }
		    };

		    // Both review fields bind to CurrentFM.BO.UberprufungDatum, formatted as "date" here
		    // and as "time" below.
		    SetupSetterBinding(dtUp, Logic, "CurrentFM.BO.UberprufungDatum", (DateTimeOffset datum, EditText et) => {
			    et.Text = _dateTimeCnv.Convert(datum, "date");
		    });

		    // Time half of the review date. When the review date is empty, the picker opens on the
		    // current hour and minute, in 24-hour mode.
		    var dt_Up = FindViewById<EditText>(Resource.Id.idEinschrMassnCtr_dtUberprufung_t);
		    dt_Up.Click += (sender, e) => {
			    if (Logic.CurrentFM.UberprufungDate != null)
			    {
				    new TimePickerDialog(Activity, OnUPTimeSet, Logic.CurrentFM.UberprufungDatum.Value.Hour, Logic.CurrentFM.UberprufungDatum.Value.Minute, true).Show();
			    }
			    else
			    {
				    var d = DateTimeOffset.Now;
				    new TimePickerDialog(Activity, OnUPTimeSet, d.Hour, d.Minute, true).Show();
			    }
		    };

		    SetupSetterBinding(dt_Up, Logic, "CurrentFM.BO.UberprufungDatum", (DateTimeOffset datum, EditText et) => {
			    et.Text = _dateTimeCnv.Convert(datum, "time");
		    });

		    // Each lookup spinner takes its items from a list on the logic object and binds the
		    // selected ID to the matching ...ID property. The EditText beside it binds the
		    // free-text ...Bemerkung property.
		    SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.idEinschrMassnCtr_cbGrund), Logic.EmGrundList, Logic, "CurrentFM.BO.EinschrGrundID");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr_tbGrundKomm), Logic, "CurrentFM.BO.EinschrGrundBemerkung");
			
			SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.idEinschrMassnCtr_cbArt), Logic.EmArtList, Logic, "CurrentFM.BO.EinschrArtID");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr_tbArtKomm), Logic, "CurrentFM.BO.EinschrArtBemerkung");
			
			SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.idEinschrMassnCtr_cbEinwilligung), Logic.EmEinwillList, Logic, "CurrentFM.BO.EinschrEinwillID");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr_tbEinwilligungKomm), Logic, "CurrentFM.BO.EinschrEinwillBemerkung");
			
			SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.idEinschrMassnCtr_cbOrt),Logic.EmEinwillOrtList, Logic, "CurrentFM.BO.EinschrEinwillOrtID");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr_tbOrtKomm), Logic, "CurrentFM.BO.EinschrEinwillOrtBemerkung");
			
			// The four multi-select fields are EditTexts that show CurrentFM.VerhaltenInfo and its
			// siblings. Their click handlers write comma-separated IDs to CurrentFM.BO and never
			// set the text themselves.
			var tb = FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__checkedComboBox_Verhalten);
			SetupEditTextBinding(tb, Logic, "CurrentFM.VerhaltenInfo");
			tb.Click += Verhalten_Click; 
			// The enabled state follows SaveCommand's own Enabled property. Android does not
			// deliver clicks to a disabled view, so the selection dialog cannot be opened while
			// saving is disabled.
			SetupViewEnabledBinding(tb, Logic.SaveCommand, "Enabled");

			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__tbVerhalten_kommentar), Logic, "CurrentFM.BO.VerhaltenBemerkung");

			// Same pattern for Ursachen: the text shows UrsacheInfo, the click opens the dialog,
			// and the enabled state follows SaveCommand.
			tb = FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__checkedComboBox_Ursachen);
			SetupEditTextBinding(tb, Logic, "CurrentFM.UrsacheInfo");
			tb.Click += Ursachen_Click;
		    SetupViewEnabledBinding(tb, Logic.SaveCommand, "Enabled");

			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__tb_ursachen_kommentar), Logic, "CurrentFM.BO.UrsacheBemerkung");
			
			// Same pattern for Alternativen, with AlternativeInfo as the shown text.
			tb = FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__checkedComboBox_Alternativen);
			SetupEditTextBinding(tb, Logic, "CurrentFM.AlternativeInfo");
			tb.Click += Alternativen_Click;
			SetupViewEnabledBinding(tb, Logic.SaveCommand, "Enabled");

			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__tb_prufung_kommentar), Logic, "CurrentFM.BO.AlternativeBemerkung");

		    // Same pattern for the BeglMassnahme field, with BeglMassnahmeInfo as the shown text.
		    tb = FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__checkedComboBox_Massnahmen);
		    SetupEditTextBinding(tb, Logic, "CurrentFM.BeglMassnahmeInfo");
		    tb.Click += BeglMassnahmen_Click;
		    SetupViewEnabledBinding(tb, Logic.SaveCommand, "Enabled");

		    SetupEditTextBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__tb_mass_kommentar), Logic, "CurrentFM.BO.BeglMassnahmeBemerkung");

		    // All date, lookup, multi-select and comment inputs follow SaveCommand.Enabled, so
		    // every one of them is disabled whenever the logic disables saving.
		    SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr_dtVon), Logic, "SaveCommand.Enabled");
		    SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr_dtVon_t), Logic, "SaveCommand.Enabled");
		    SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr_dtBis), Logic, "SaveCommand.Enabled");
		    SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr_dtBis_t), Logic, "SaveCommand.Enabled");
		    SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr_dtUberprufung), Logic, "SaveCommand.Enabled");
		    SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr_dtUberprufung_t), Logic, "SaveCommand.Enabled");
		    SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.idEinschrMassnCtr_cbGrund), Logic, "SaveCommand.Enabled");
		    SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr_tbGrundKomm), Logic, "SaveCommand.Enabled");
		    SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.idEinschrMassnCtr_cbArt), Logic, "SaveCommand.Enabled");
		    SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr_tbArtKomm), Logic, "SaveCommand.Enabled");
		    SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.idEinschrMassnCtr_cbEinwilligung), Logic, "SaveCommand.Enabled");
		    SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr_tbEinwilligungKomm), Logic, "SaveCommand.Enabled");
		    SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.idEinschrMassnCtr_cbOrt), Logic, "SaveCommand.Enabled");
		    SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr_tbOrtKomm), Logic, "SaveCommand.Enabled");
		    SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__checkedComboBox_Verhalten), Logic, "SaveCommand.Enabled");
		    SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__tbVerhalten_kommentar), Logic, "SaveCommand.Enabled");
		    SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__checkedComboBox_Ursachen), Logic, "SaveCommand.Enabled");
		    SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__tb_ursachen_kommentar), Logic, "SaveCommand.Enabled");
		    SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__checkedComboBox_Alternativen), Logic, "SaveCommand.Enabled");
		    SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__tb_prufung_kommentar), Logic, "SaveCommand.Enabled");
		    SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__checkedComboBox_Massnahmen), Logic, "SaveCommand.Enabled");
		    SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__tb_mass_kommentar), Logic, "SaveCommand.Enabled");

		    // All six signature spinners share EmUnterschriftList. Each stores its selection in
		    // its own EinschrUnterschriftNID and pairs with a free-text EinschrUnterschriftNName
		    // field.
		    SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.idEinschrMassnCtr__cbUnterschriften1), Logic.EmUnterschriftList, Logic, "CurrentFM.BO.EinschrUnterschrift1ID");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__name1), Logic, "CurrentFM.BO.EinschrUnterschrift1Name");
			
			SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.idEinschrMassnCtr__cbUnterschriften2), Logic.EmUnterschriftList, Logic, "CurrentFM.BO.EinschrUnterschrift2ID");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__name2), Logic, "CurrentFM.BO.EinschrUnterschrift2Name");
			
			SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.idEinschrMassnCtr__cbUnterschriften3), Logic.EmUnterschriftList, Logic, "CurrentFM.BO.EinschrUnterschrift3ID");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__name3), Logic, "CurrentFM.BO.EinschrUnterschrift3Name");
			
			SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.idEinschrMassnCtr__cbUnterschriften4), Logic.EmUnterschriftList, Logic, "CurrentFM.BO.EinschrUnterschrift4ID");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__name4), Logic, "CurrentFM.BO.EinschrUnterschrift4Name");
			
			SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.idEinschrMassnCtr__cbUnterschriften5), Logic.EmUnterschriftList, Logic, "CurrentFM.BO.EinschrUnterschrift5ID");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__name5), Logic, "CurrentFM.BO.EinschrUnterschrift5Name");
			
			SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.idEinschrMassnCtr__cbUnterschriften6), Logic.EmUnterschriftList, Logic, "CurrentFM.BO.EinschrUnterschrift6ID");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__name6), Logic, "CurrentFM.BO.EinschrUnterschrift6Name");

		    // The signature spinners and name fields get the same SaveCommand.Enabled binding as
		    // the other inputs.
		    SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.idEinschrMassnCtr__cbUnterschriften1), Logic, "SaveCommand.Enabled");
		    SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__name1), Logic, "SaveCommand.Enabled");
		    SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.idEinschrMassnCtr__cbUnterschriften2), Logic, "SaveCommand.Enabled");
		    SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__name2), Logic, "SaveCommand.Enabled");
		    SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.idEinschrMassnCtr__cbUnterschriften3), Logic, "SaveCommand.Enabled");
		    SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__name3), Logic, "SaveCommand.Enabled");
		    SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.idEinschrMassnCtr__cbUnterschriften4), Logic, "SaveCommand.Enabled");
		    SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__name4), Logic, "SaveCommand.Enabled");
		    SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.idEinschrMassnCtr__cbUnterschriften5), Logic, "SaveCommand.Enabled");
		    SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__name5), Logic, "SaveCommand.Enabled");
		    SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.idEinschrMassnCtr__cbUnterschriften6), Logic, "SaveCommand.Enabled");
		    SetupViewEnabledBinding(FindViewById<EditText>(Resource.Id.idEinschrMassnCtr__name6), Logic, "SaveCommand.Enabled");

		    // The Pflegebericht switch binds to PBOn on the logic object. The event spinner and
		    // the comment bind into CurrentFM.Pflegebericht.BO, not CurrentFM.BO. ReiterTyp uses
		    // its own helper, SetupSpinnerReiterTypBinding, over ReiterTypList.
		    SetupSwitchBinding(FindViewById<Switch>(Resource.Id.idFreiheitMassnahmeEditUC_sEintragPflegebericht), Logic, "PBOn");
		    SetupSpinnerLookUpBinding(FindViewById<Spinner>(Resource.Id.idFreiheitMassnahmeEditUC_cbEreignis), Logic.EreignisList, Logic, "CurrentFM.Pflegebericht.BO.EreignisCode");
		    SetupEditTextBinding(FindViewById<EditText>(Resource.Id.idFreiheitMassnahmeEditUC_tbPflegebericht), Logic, "CurrentFM.Pflegebericht.BO.EreignisBemerkung");
		    SetupSpinnerReiterTypBinding(FindViewById<Spinner>(Resource.Id.idFreiheitMassnahmeEditUC_cbReiterType), Logic.ReiterTypList, Logic, "CurrentFM.BO.ReiterTypID");
		    SetupViewEnabledBinding(FindViewById<Switch>(Resource.Id.idFreiheitMassnahmeEditUC_sEintragPflegebericht), Logic, "SaveCommand.Enabled");

		    // The event spinner depends on two flags, so it gets one setter binding per source,
		    // and each lambda reads the other flag at call time. Whichever flag changes, the
		    // spinner ends up with the AND of both: with PflegeberichtFS.Enabled true and
		    // SaveCommand.Enabled false, it is disabled.
		    SetupSetterBinding(FindViewById<Spinner>(Resource.Id.idFreiheitMassnahmeEditUC_cbEreignis), Logic, "PflegeberichtFS.Enabled",
			    (bool pfs, Spinner et) => {
				    et.Enabled = pfs && Logic.SaveCommand.Enabled;
				});

			// This is the counterpart for SaveCommand.Enabled. Without it, a change of the save
			// flag alone would not update the spinner.
			SetupSetterBinding(FindViewById<Spinner>(Resource.Id.idFreiheitMassnahmeEditUC_cbEreignis), Logic, "SaveCommand.Enabled",
				(bool se, Spinner et) => {
					et.Enabled = se && Logic.PflegeberichtFS.Enabled;
				});

			// The event spinner and its label are both shown or hidden by PBEreignisFS.Visible, so
			// they appear and disappear together.
			SetupViewVisibilityBinding(FindViewById<Spinner>(Resource.Id.idFreiheitMassnahmeEditUC_cbEreignis), Logic, "PBEreignisFS.Visible", false);
			SetupViewVisibilityBinding(FindViewById<TextView>(Resource.Id.idFreiheitMassnahmeEditUC_txtEreignis), Logic, "PBEreignisFS.Visible", false);

		    // The Pflegebericht comment uses the same two-binding AND as the event spinner: it is
		    // enabled only while PflegeberichtFS.Enabled and SaveCommand.Enabled are both true.
		    SetupSetterBinding(FindViewById<EditText>(Resource.Id.idFreiheitMassnahmeEditUC_tbPflegebericht), Logic, "PflegeberichtFS.Enabled",
			    (bool pfs, EditText et) => {
				    et.Enabled = pfs && Logic.SaveCommand.Enabled;
				});

			SetupSetterBinding(FindViewById<EditText>(Resource.Id.idFreiheitMassnahmeEditUC_tbPflegebericht), Logic, "SaveCommand.Enabled",
				(bool se, EditText et) => {
					et.Enabled = se && Logic.PflegeberichtFS.Enabled;
				});

		    // The ReiterTyp spinner follows SaveCommand.Enabled directly, without the
		    // Pflegebericht condition.
		    SetupViewEnabledBinding(FindViewById<Spinner>(Resource.Id.idFreiheitMassnahmeEditUC_cbReiterType), Logic, "SaveCommand.Enabled");
		}
		
		
		/// <summary>
		/// The converters are static, so every instance of this fragment shares one of each.
		/// _dateTimeCnv formats the Von, Bis and review fields, and _intCnv formats the record
		/// number.
		/// </summary>
		static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
		static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
		static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();
		static IntToStringConverter _intCnv = new IntToStringConverter();
		
		/// <summary>
		/// Opens the multi-select dialog for Verhalten. The title comes from GetStringTranslation
		/// with a default text. The items are the active entries of the EmVerhalt lookup cache as
		/// (ID, Bezeichnung) tuples, and the current IDs are the preselection. The handler awaits
		/// the dialog, so the UI thread is free while it is open.
		/// </summary>
		async void Verhalten_Click(object sender, EventArgs e)
		{
			var args = new MultipleItemSelectionArgs(
				DORRIVIKApplication.Current.GetStringTranslation("FreiheitMassnahmenEditView_Verhalten", "Verhalten"),
				DORRIVIKApplication.Current.GetLookUpItemCache(LookUpTypeEnum.EmVerhalt).ActiveItems
					.Select(x => new Tuple<int, String>(x.ID, x.BO.Bezeichnung)),
				Logic.CurrentFM.VerhaltenIDs.ToList());
			
			// A new dialog is built on each click, so no selection state is carried between clicks
			// apart from what CurrentFM holds.
			var dialog = new MultipleItemSelectionDialog(Activity);
			var result = await dialog.ShowDialogAsync(args);

			// Only Ok writes back; any other result leaves the stored IDs unchanged. The selection
			// replaces the old value as a whole, so picking IDs 3, 7 and 12 stores "3,7,12".
			if (result.Result == DialogResultEnum.Ok)
			{
				Logic.CurrentFM.BO.VerhaltenIDs = String.Join(",", result.Data.SelectedItems);
			}
		}

		/// <summary>
		/// Same flow as Verhalten_Click, over the EmUrsache lookup, with UrsacheIDs as both the
		/// preselection and the target.
		/// </summary>
		async void Ursachen_Click(object sender, EventArgs e)
		{
			var args = new MultipleItemSelectionArgs(
				DORRIVIKApplication.Current.GetStringTranslation("FreiheitMassnahmenEditView_Ursache", "Ursachen"),
				DORRIVIKApplication.Current.GetLookUpItemCache(LookUpTypeEnum.EmUrsache).ActiveItems
					.Select(x => new Tuple<int, String>(x.ID, x.BO.Bezeichnung)),
				Logic.CurrentFM.UrsacheIDs.ToList());
			
			var dialog = new MultipleItemSelectionDialog(Activity);
			var result = await dialog.ShowDialogAsync(args);

			// Confirming overwrites CurrentFM.BO.UrsacheIDs with the joined selection and does not
			// merge it with the earlier list.
			if (result.Result == DialogResultEnum.Ok)
			{
				Logic.CurrentFM.BO.UrsacheIDs = String.Join(",", result.Data.SelectedItems);
			}
		}

		/// <summary>
		/// Same flow as Verhalten_Click, over the EmAlternative lookup, writing AlternativeIDs.
		/// </summary>
		async void Alternativen_Click(object sender, EventArgs e)
		{
			var args = new MultipleItemSelectionArgs(
				DORRIVIKApplication.Current.GetStringTranslation("FreiheitMassnahmenEditView_Alternative", "Alternativen"),
				DORRIVIKApplication.Current.GetLookUpItemCache(LookUpTypeEnum.EmAlternative).ActiveItems
					.Select(x => new Tuple<int, String>(x.ID, x.BO.Bezeichnung)),
				Logic.CurrentFM.AlternativeIDs.ToList());
			
			var dialog = new MultipleItemSelectionDialog(Activity);
			var result = await dialog.ShowDialogAsync(args);

			if (result.Result == DialogResultEnum.Ok)
			{
				Logic.CurrentFM.BO.AlternativeIDs = String.Join(",", result.Data.SelectedItems);
			}
		}

		/// <summary>
		/// Same flow as Verhalten_Click, over the EmBeglMassname lookup, writing BeglMassnahmeIDs.
		/// </summary>
		async void BeglMassnahmen_Click(object sender, EventArgs e)
		{
			var args = new MultipleItemSelectionArgs(
				DORRIVIKApplication.Current.GetStringTranslation("FreiheitMassnahmenEditView_BeglMassnahmen", "Begleitende Massnahmen"),
				DORRIVIKApplication.Current.GetLookUpItemCache(LookUpTypeEnum.EmBeglMassname).ActiveItems
					.Select(x => new Tuple<int, String>(x.ID, x.BO.Bezeichnung)),
				Logic.CurrentFM.BeglMassnahmeIDs.ToList());
			
			var dialog = new MultipleItemSelectionDialog(Activity);
			var result = await dialog.ShowDialogAsync(args);

			if (result.Result == DialogResultEnum.Ok)
			{
				Logic.CurrentFM.BO.BeglMassnahmeIDs = String.Join(",", result.Data.SelectedItems);
			}
		}

		/// <summary>
		/// Picker callbacks run only when the user confirms a dialog. Each one sets a single half,
		/// either the date or the time, on CurrentFM, and the EditTexts show whatever the bindings
		/// on CurrentFM.BO report afterwards.
		/// </summary>
		void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
		{
			// e.Date is already a DateTime, so unlike the dialog constructor no month adjustment
			// is made here.
			Logic.CurrentFM.VonDate = e.Date;
		}

		void OnTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
		{
			// Seconds are always zero: picking 9:30 gives TimeSpan 09:30:00.
			Logic.CurrentFM.VonTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
		}
		
		void OnBisDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
		{
			// Setting BisDate here is how an empty Bis gets its first date part.
			Logic.CurrentFM.BisDate = e.Date;
		}

		void OnBisTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
		{
			// The Bis time half is built the same way, with hour, minute and zero seconds.
			Logic.CurrentFM.BisTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
		}

		void OnUPDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
		{
			// The review date part goes to UberprufungDate, the nullable property that the click
			// handlers test before opening a picker.
			Logic.CurrentFM.UberprufungDate = e.Date;
		}

		void OnUPTimeSet(object sender, TimePickerDialog.TimeSetEventArgs e)
		{
			// The review time part goes to UberprufungTime, also with zero seconds, so picking
			// 16:45 gives 16:45:00.
			Logic.CurrentFM.UberprufungTime = new TimeSpan(e.HourOfDay, e.Minute, 0);
		}

		
	}
	
	
	
}
