/*
 * Shows a list of pain-protocol records for one screen, with two view modes (a list and an
 * overview), a detail panel for the selected record, and numbered red circle markers placed on a
 * layout from each record's WundX/WundY values. OnCreateRootView inflates the layout and wires the
 * buttons. OnCustomizeControls applies translation keys to labels. OnCreateBindings connects views
 * to SchmerzprotVL properties and commands, and it relies on the button fields that
 * OnCreateRootView has already assigned. The shared state is Logic.CurrentSCHMPROT: selecting a
 * row in any bound list sets it, and the detail fields, the Open button and the "more" menu all
 * read it. The row renderers rebind recycled row views per item.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.App;
using AndroidX.Fragment.App;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;
using ZXing.Mobile;
using Android.Content;
using Android.Views.InputMethods;
using Android.Graphics;
using Android.Content.Res;
using Android.Content.PM;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using static Android.Resource;
using System.Collections.Generic;

namespace DORRIVIK.Droid
{
	/// <summary>
	/// The ViewRegistration attribute registers this class under the key "SCHMERZPROTOKOLL" for all
	/// device forms on the Android platform.
	/// </summary>
	[Activity (Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged), ViewRegistration("SCHMERZPROTOKOLL", DeviceFormEnum.All, DevicePlatformEnum.Android)]
	public class SchmerzprotFragment : EDKMFragmentBase
	{
		/// <summary>
		/// The mode toggle buttons. They are kept as fields because OnCreateBindings later binds
		/// their background colour to OverviewOn and ListviewOn.
		/// </summary>
		private Button _overviewButton, _listviewButton;
		/// <summary>
		/// Both side buttons share one click handler that flips PropertyPanelFS.Visible, so either
		/// button opens or closes the property panel.
		/// </summary>
		private Button _leftButton, _rightButton;
		/// <summary>
		/// The "more" button opens the action menu for the current record, and the open button runs
		/// OpenCommand on it.
		/// </summary>
		private Button _moreButtonMain, _openButton;

		/// <summary>
		/// Creates the SchmerzprotVL instance. The cast in the Logic property relies on base.Logic
		/// holding the object returned here.
		/// </summary>
		protected override ViewLogicBase CreateViewLogic()
		{
			var logic = new SchmerzprotVL();

			return logic;
		}

		/// <summary>
		/// Hides the base Logic property with a typed view, so the fragment can reach SchmerzprotVL
		/// members such as the commands and filtered lists without casting at each use.
		/// </summary>
		protected new SchmerzprotVL Logic
		{
			get { return (SchmerzprotVL)base.Logic; }
		}

		/// <summary>
		/// Rebuilds all markers whenever the filtered list changes. Each record with both WundX and
		/// WundY set gets a 40dp circle showing its WundNr, positioned inside the llWund layout.
		/// </summary>
		private void SchmerzprotList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
			var lay = FindViewById<RelativeLayout>(Resource.Id.llWund);
			// Clears the old markers first, so records that were filtered out lose their circle
			// and records that remain are not drawn twice.
			lay.RemoveAllViews();

			foreach(var schp in Logic.FilteredSchmerzprotList)
            {
				// Both coordinates must be non-null. A record with only one of them set gets no
				// marker.
				if (schp.Item.BO.WundX != null)
				{
					if(schp.Item.BO.WundY != null)
                    {
						var wundCir = new TextView(Activity);
						wundCir.SetWidth((int)Misc.DpToPx(40));
						wundCir.SetHeight((int)Misc.DpToPx(40));
						wundCir.Gravity = GravityFlags.Center;
						wundCir.Text = schp.Item.BO.WundNr.ToString();
						var lp = new RelativeLayout.LayoutParams(-2, -2);
						// Scales WundX from a 370-unit range to the layout's declared width, then
						// subtracts half the circle size to centre it. For example, with width 740
						// and WundX 185 the product is 136900, /370 gives 370, and if 40dp is 80px
						// it is minus 40, so 330. The multiplication comes before the integer
						// division so precision is kept.
						lp.LeftMargin = ( lay.LayoutParameters.Width * schp.Item.BO.WundX.Value / 370 ) - ( (int)Misc.DpToPx(40) / 2);
						// The same centring for the vertical position, with WundY scaled from a
						// 500-unit range to the layout's declared height.
						lp.TopMargin = (lay.LayoutParameters.Height * schp.Item.BO.WundY.Value / 500) - ((int)Misc.DpToPx(40) / 2);
						wundCir.LayoutParameters = lp;
						wundCir.SetTextSize(Android.Util.ComplexUnitType.Px, Resources.GetDimension(Resource.Dimension.medium_text));
						wundCir.SetTextColor(Resources.GetColor(Resource.Color.app_red, null));
						wundCir.SetBackgroundResource(Resource.Drawable.redcircle);
						lay.AddView(wundCir);
					}
				}
			}
        }
		/// <summary>
		/// Inflates the layout with a null parent and wires every toolbar button to its handler.
		/// The fields assigned here must exist before OnCreateBindings uses _overviewButton and
		/// _listviewButton.
		/// </summary>
		protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
		{
			var root = inflater.Inflate(Resource.Layout.Schmerzprotokoll, null);
			_overviewButton = root.FindViewById<Button>(Resource.Id.overviewButton);
			_overviewButton.Click += _overviewButton_Click;
			_listviewButton = root.FindViewById<Button>(Resource.Id.listviewButton);
			_listviewButton.Click += _listviewButton_Click;
			_leftButton = root.FindViewById<Button>(Resource.Id.leftButton);
			_leftButton.Click += _leftrightButton_Click;
			_rightButton = root.FindViewById<Button>(Resource.Id.rightButton);
			_rightButton.Click += _leftrightButton_Click;
			_moreButtonMain = root.FindViewById<Button>(Resource.Id.moreButtonMain);
			_moreButtonMain.Click += _moreButtonMain_Click;
			_openButton = root.FindViewById<Button>(Resource.Id.openButton);
			_openButton.Click += _openButton_Click;
			return root;
		}

		/// <summary>
		/// Opens the selected record. It does nothing when no record is current or when OpenCommand
		/// refuses it through CanExecute.
		/// </summary>
		private void _openButton_Click(object sender, EventArgs e)
		{
			if(Logic.CurrentSCHMPROT != null)
            {
				if (Logic.OpenCommand.CanExecute(Logic.CurrentSCHMPROT))
				{
					Logic.OpenCommand.Execute(Logic.CurrentSCHMPROT);
				}
			}
        }

		/// <summary>
		/// Toggles the panel. The visibility bindings on leftButton, rightButton and
		/// rlOverview_Schmerzprot then update from PropertyPanelFS.Visible.
		/// </summary>
		private void _leftrightButton_Click(object sender, EventArgs e)
		{
			Logic.PropertyPanelFS.Visible = !Logic.PropertyPanelFS.Visible;
		}

		/// <summary>
		/// Only sets ListviewOn to true. Clearing the other mode, if that happens, is left to
		/// SchmerzprotVL.
		/// </summary>
		private void _listviewButton_Click(object sender, EventArgs e)
		{
			Logic.ListviewOn = true;
		}

		/// <summary>
		/// Only sets OverviewOn to true, in the same way as the list button above.
		/// </summary>
		private void _overviewButton_Click(object sender, EventArgs e)
		{
			Logic.OverviewOn = true;
		}

		/// <summary>
		/// Applies UI customisation to the static labels and value controls. Label calls pass a
		/// translation key with fallback text plus a dialog name and control name. Value controls
		/// pass null for the key and text and only name the dialog control.
		/// </summary>
		protected override void OnCustomizeControls()
		{
			base.OnCustomizeControls();

			// The empty-list placeholder gets the "no data" text. Its visibility is driven in
			// OnCreateBindings by the filtered list's Count.
			var searchView = FindViewById<View>(Resource.Id.rlListmode_search);
			UICustMgr.CustomizeElement(this, searchView,
				"Global_NoData", "(no data available)");

			var itemText = FindViewById<TextView>(Resource.Id.tbPatienten_Search);
			UICustMgr.CustomizeElement(this, itemText,
				"Global_Search", "Search");

			var tbFromToLbl = FindViewById<View>(Resource.Id.lblFromTo);
			UICustMgr.CustomizeElement(this, tbFromToLbl,
				"SchmerzprotView_FromTo", "From / To:", "SchmerzProtokollDialog", "lblDatum");
			var tbFromTo = FindViewById<View>(Resource.Id.ctFromTo);
			UICustMgr.CustomizeElement(this, tbFromTo,
				null, null, "SchmerzProtokollDialog", "dtDatum");

			var tbSeitLbl= FindViewById<View>(Resource.Id.lblSchmerzenSeit);
			UICustMgr.CustomizeElement(this, tbSeitLbl,
				"SchmerzprotEditView_SchmerzenSeit", "Schmerzen seit:", "SchmerzProtokollDialog", "cdotLabel1");
			var tbSeit= FindViewById<View>(Resource.Id.ctSchmerzenSeit);
			UICustMgr.CustomizeElement(this, tbSeit,
				null, null, "SchmerzProtokollDialog", "dtValid");

			var tbHauptschmerLbl = FindViewById<View>(Resource.Id.lblHauptschmerzen);
			UICustMgr.CustomizeElement(this, tbHauptschmerLbl,
				"SchmerzprotEditView_Hauptschmerzen", "Hauptschmerzen:", "SchmerzProtokollDialog", "lblHerkunft");
			var tbHauptschmerz = FindViewById<View>(Resource.Id.ctHauptschmerzen);
			UICustMgr.CustomizeElement(this, tbHauptschmerz,
				null, null, "SchmerzProtokollDialog", "cbhauptschmerz");
			var tbHauptschmerzKommLbl = FindViewById<View>(Resource.Id.lblHauptschmerzenKommentar);
			UICustMgr.CustomizeElement(this, tbHauptschmerzKommLbl,
				"SchmerzprotEditView_HauptschmerzenKommentar", "Beschreibung der Hauptschmerzen:", "SchmerzProtokollDialog", "lblKontaktKomm");
			var tbHauptschmerzKomm = FindViewById<View>(Resource.Id.tvHauptschmerzenKommentar);
			UICustMgr.CustomizeElement(this, tbHauptschmerzKomm,
				null, null, "SchmerzProtokollDialog", "tbhauptschmerz_bez");

			var tbVASLbl= FindViewById<View>(Resource.Id.tvSchmerzprotEditView_VAS);
			UICustMgr.CustomizeElement(this, tbVASLbl,
				"SchmerzprotEditView_VAS", "VAS Numerisch:", "SchmerzProtokollDialog", "lblVas");
			var tbVAS= FindViewById<View>(Resource.Id.ctVAS);
			UICustMgr.CustomizeElement(this, tbVAS,
				null, null, "SchmerzProtokollDialog", "tbVas");

			var tbECPALbl= FindViewById<View>(Resource.Id.tvSchmerzprotEditView_ECPA);
			UICustMgr.CustomizeElement(this, tbECPALbl,
				"SchmerzprotEditView_ECPA", "ECPA:", "SchmerzProtokollDialog", "cdotLabel3");
			var tbECPA= FindViewById<View>(Resource.Id.ctECPA);
			UICustMgr.CustomizeElement(this, tbECPA,
				null, null, "SchmerzProtokollDialog", "tbEcpa");

			var tbDauerSchmerzzLbl= FindViewById<View>(Resource.Id.lblDauer);
			UICustMgr.CustomizeElement(this, tbDauerSchmerzzLbl,
				"SchmerzprotEditView_DauerSchmerz", "EDauer des Schmerzesund wann tritt er auf:", "SchmerzProtokollDialog", "lblSchmerzdau");
			var tbDauerSchmerzz= FindViewById<View>(Resource.Id.tvDauerSchmerzz);
			UICustMgr.CustomizeElement(this, tbDauerSchmerzz,
				null, null, "SchmerzProtokollDialog", "tbSchmerzdau");

			var tbAuslLbl = FindViewById<View>(Resource.Id.lblSchmerzausl);
			UICustMgr.CustomizeElement(this, tbAuslLbl,
				"SchmerzprotEditView_Schmerzausl", "Schmerzauslos. Fakt:", "SchmerzProtokollDialog", "cdotLabel9");
			var tbAusl = FindViewById<View>(Resource.Id.ctSchmerzausl);
			UICustMgr.CustomizeElement(this, tbAusl,
				null, null, "SchmerzProtokollDialog", "cbSchmerzaus");

			var tbAuslKommLbl = FindViewById<View>(Resource.Id.lblSchmerzauslKomment);
			UICustMgr.CustomizeElement(this, tbAuslKommLbl,
				"SchmerzprotEditView_SchmerzauslKomment", "Kommentar zu Schmerzauslos. Fakt:", "SchmerzProtokollDialog", "lblSchmerzausKommentar");
			var tbAuslKomm = FindViewById<View>(Resource.Id.tvSchmerzauslKomment);
			UICustMgr.CustomizeElement(this, tbAuslKomm,
				null, null, "SchmerzProtokollDialog", "tbSchmerzausKommentar");


			// This label uses the same control name, cdotLabel9, as the Schmerzausl label above.
			var tbLindLbl = FindViewById<View>(Resource.Id.lblSchmerzlind);
			UICustMgr.CustomizeElement(this, tbLindLbl,
				"SchmerzprotEditView_Schmerzlind", "Schmerzlind. Fakt:", "SchmerzProtokollDialog", "cdotLabel9");
			var tbLind = FindViewById<View>(Resource.Id.ctSchmerzlind);
			UICustMgr.CustomizeElement(this, tbLind,
				null, null, "SchmerzProtokollDialog", "cbSchmerzlin");

			var tbLindKommLbl = FindViewById<View>(Resource.Id.lblSchmerzlindKomment);
			UICustMgr.CustomizeElement(this, tbLindKommLbl,
				"SchmerzprotEditView_SchmerzlindKomment", "Kommentar zu Schmerlind. Fakt:", "SchmerzProtokollDialog", "lblFragen");
			var tbLindKomm = FindViewById<View>(Resource.Id.tvSchmerzlindKomment);
			UICustMgr.CustomizeElement(this, tbLindKomm,
				null, null, "SchmerzProtokollDialog", "tbSchmerzlinKommentar");

			// For the checkbox-like fields from here on, the label and the value view both name
			// the same dialog control, for example ckNausea.
			var tbNauseaLbl = FindViewById<View>(Resource.Id.lblNausea);
			UICustMgr.CustomizeElement(this, tbNauseaLbl,
				"SchmerzprotEditView_Nausea", "Nausea:", "SchmerzProtokollDialog", "ckNausea");
			var tbNausea = FindViewById<View>(Resource.Id.ctNausea);
			UICustMgr.CustomizeElement(this, tbNausea,
				null, null, "SchmerzProtokollDialog", "ckNausea");

			var tbEmesisLbl = FindViewById<View>(Resource.Id.lblEmesis);
			UICustMgr.CustomizeElement(this, tbEmesisLbl,
				"SchmerzprotEditView_Emesis", "Emesis:", "SchmerzProtokollDialog", "ckEmesis");
			var tbEmesis = FindViewById<View>(Resource.Id.ctEmesis);
			UICustMgr.CustomizeElement(this, tbEmesis,
				null, null, "SchmerzProtokollDialog", "ckEmesis");

			var tbKonstLbl = FindViewById<View>(Resource.Id.lblKonstipation);
			UICustMgr.CustomizeElement(this, tbKonstLbl,
				"SchmerzprotEditView_Konstipation", "Konstipation:", "SchmerzProtokollDialog", "ckKonstipation");
			var tbKonst = FindViewById<View>(Resource.Id.ctKonstipation);
			UICustMgr.CustomizeElement(this, tbKonst,
				null, null, "SchmerzProtokollDialog", "ckKonstipation");

			var tbBenoLbl = FindViewById<View>(Resource.Id.lblBenommenheit);
			UICustMgr.CustomizeElement(this, tbBenoLbl,
				"SchmerzprotEditView_Benomenheit", "Benommenheit:", "SchmerzProtokollDialog", "ckBenomm");
			var tbBeno = FindViewById<View>(Resource.Id.ctBenommenheit);
			UICustMgr.CustomizeElement(this, tbBeno,
				null, null, "SchmerzProtokollDialog", "ckBenomm");

			var tbHalluLbl = FindViewById<View>(Resource.Id.lblHalluzinationen);
			UICustMgr.CustomizeElement(this, tbHalluLbl,
				"SchmerzprotEditView_Halluzinationen", "Halluzinationen:", "SchmerzProtokollDialog", "ckHaluz");
			var tbHallu = FindViewById<View>(Resource.Id.ctHalluzinationen);
			UICustMgr.CustomizeElement(this, tbHallu,
				null, null, "SchmerzProtokollDialog", "ckHaluz");

			var tbAngstLbl = FindViewById<View>(Resource.Id.lblAngst);
			UICustMgr.CustomizeElement(this, tbAngstLbl,
				"SchmerzprotEditView_Angst", "Angst:", "SchmerzProtokollDialog", "ckAngst");
			var tbAngst = FindViewById<View>(Resource.Id.ctAngst);
			UICustMgr.CustomizeElement(this, tbAngst,
				null, null, "SchmerzProtokollDialog", "ckAngst");

			var tbDeprLbl = FindViewById<View>(Resource.Id.lblDepression);
			UICustMgr.CustomizeElement(this, tbDeprLbl,
				"SchmerzprotEditView_Depression", "Depression:", "SchmerzProtokollDialog", "ckDepr");
			var tbDepr = FindViewById<View>(Resource.Id.ctDepression);
			UICustMgr.CustomizeElement(this, tbDepr,
				null, null, "SchmerzProtokollDialog", "ckDepr");

			var tbSchlafLbl = FindViewById<View>(Resource.Id.lblSchlafrig);
			UICustMgr.CustomizeElement(this, tbSchlafLbl,
				"SchmerzprotEditView_Schlafrig", "Schlafrig:", "SchmerzProtokollDialog", "ckSchlaf");
			var tbSchlaf = FindViewById<View>(Resource.Id.ctSchlafrig);
			UICustMgr.CustomizeElement(this, tbSchlaf,
				null, null, "SchmerzProtokollDialog", "ckSchlaf");

			var tbAktLbl = FindViewById<View>(Resource.Id.lblAktivitaet);
			UICustMgr.CustomizeElement(this, tbAktLbl,
				"SchmerzprotEditView_Aktivitat", "Aktivität:", "SchmerzProtokollDialog", "ckAktivitaet");
			var tbAkt = FindViewById<View>(Resource.Id.ctAktivitaet);
			UICustMgr.CustomizeElement(this, tbAkt,
				null, null, "SchmerzProtokollDialog", "ckAktivitaet");

			var tbBeglKommLbl = FindViewById<View>(Resource.Id.lblBegleitiererschKommentar);
			UICustMgr.CustomizeElement(this, tbBeglKommLbl,
				"SchmerzprotEditView_BegleitKommentar", "Kommentar zu Begleiterscheinungen:", "SchmerzProtokollDialog", "cdotLabel4");
			var tbBeglKomm = FindViewById<View>(Resource.Id.tvBegleitKommentar);
			UICustMgr.CustomizeElement(this, tbBeglKomm,
				null, null, "SchmerzProtokollDialog", "tbBegleiterschkomentar");

			var tbDurchLbl = FindViewById<View>(Resource.Id.lblSchmerzdurchbruche);
			UICustMgr.CustomizeElement(this, tbDurchLbl,
				"SchmerzprotEditView_Schmerzdurchbruche", "Schmerzdurchbrüche:", "SchmerzProtokollDialog", "lblSchmerzdurch");
			var tbDurch = FindViewById<View>(Resource.Id.tvSchmerzdurchbruche);
			UICustMgr.CustomizeElement(this, tbDurch,
				null, null, "SchmerzProtokollDialog", "tbSchmerzdurch");

		}

		/// <summary>
		/// Binds everything that depends on Logic: the progress indicator, search text, commands,
		/// mode toggles, the three record lists, the detail fields of CurrentSCHMPROT, the marker
		/// rebuild and the empty-list placeholder.
		/// </summary>
		protected override void OnCreateBindings()
		{
			base.OnCreateBindings();

			// The progress bar is visible while LongActionInProgress is set on the logic object.
			SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.progressBar), Logic, "LongActionInProgress");

			SetupButtonBinding(FindViewById<Button>(Resource.Id.refresh_button), Logic.RefreshCommand);

			// The search box is bound to FullTextSearch, and the lists bound below show the
			// filtered results.
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.etSearch), Logic, "FullTextSearch");

			SetupButtonBinding(FindViewById<Button>(Resource.Id.btnAdd), Logic.AddCommand);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.btnExtDok), Logic.ExtDokumenteCommand);

			// Colours a mode button with toggleselect when its flag is true and with the clear
			// colour otherwise. The identical lambda below does the same for the list button.
			var setOverView = new Action<bool, Button>((value, btn) =>
			{
				if (value == true)
				{
					btn.SetBackgroundColor(this.Resources.GetColor(Resource.Color.toggleselect, null));
				}
				else
				{
					btn.SetBackgroundColor(this.Resources.GetColor(Resource.Color.clear, null));
				}
			});
			// Binds OverviewOn to the overview button's background, so the active mode stays
			// highlighted after a click.
			SetupSetterBinding(_overviewButton, Logic, "OverviewOn", setOverView);

			var setListView = new Action<bool, Button>((value, btn) =>
			{
				if (value == true)
				{
					btn.SetBackgroundColor(this.Resources.GetColor(Resource.Color.toggleselect, null));
				}
				else
				{
					btn.SetBackgroundColor(this.Resources.GetColor(Resource.Color.clear, null));
				}
			});
			SetupSetterBinding(_listviewButton, Logic, "ListviewOn", setListView);

			// The main list shows FilteredSchmerzprotList and writes the tapped row into
			// CurrentSCHMPROT.
			SetupListViewBinding(FindViewById<ListView>(Resource.Id.listSchmerzprot),
				Logic.FilteredSchmerzprotList, RenderSchPItem, Logic, "CurrentSCHMPROT");

			// The layout variant decides the split. If rlListRight exists, the overview shows
			// separate right and left lists. Otherwise the single left list shows the whole
			// filtered list. Every list selects into the same CurrentSCHMPROT.
			if (FindViewById<ListView>(Resource.Id.rlListRight) != null)
			{
				SetupListViewBinding(FindViewById<ListView>(Resource.Id.rlListRight),
				Logic.RightSchmerzprotList, RenderWundOverviewItem, Logic, "CurrentSCHMPROT");

				SetupListViewBinding(FindViewById<ListView>(Resource.Id.rlListLeft),
				Logic.LeftSchmerzprotList, RenderWundOverviewItem, Logic, "CurrentSCHMPROT");
			}
			else
            {
				SetupListViewBinding(FindViewById<ListView>(Resource.Id.rlListLeft),
				Logic.FilteredSchmerzprotList, RenderWundOverviewItem, Logic, "CurrentSCHMPROT");
			}

			// Switches between the list and the overview container through the two mode flags.
			SetupViewVisibilityBinding(FindViewById<ListView>(Resource.Id.listSchmerzprot), Logic, "ListviewOn");

			SetupViewVisibilityBinding(FindViewById<View>(Resource.Id.rlOverview), Logic, "OverviewOn");

			// Both side buttons and the property grid follow PropertyPanelFS.Visible. The trailing
			// true argument here differs from the rightButton binding on the next line.
			SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.leftButton), Logic.PropertyPanelFS, "Visible", true);
			SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.rightButton), Logic.PropertyPanelFS, "Visible");
			SetupViewVisibilityBinding(FindViewById<GridLayout>(Resource.Id.rlOverview_Schmerzprot), Logic.PropertyPanelFS, "Visible");

			// The open button, the more button and the bottom bar are bound to OverviewOn with an
			// explicit false argument.
			SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.openButton), Logic, "OverviewOn", false);
			SetupViewVisibilityBinding(FindViewById<Button>(Resource.Id.moreButtonMain), Logic, "OverviewOn", false);
			SetupViewVisibilityBinding(FindViewById<RelativeLayout>(Resource.Id.rlLayoutBottom), Logic, "OverviewOn", false);

			// The open button's enabled state follows the nested path CurrentSCHMPROT.OpenEnabled,
			// so it updates when the selection changes.
			SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.openButton), Logic, "CurrentSCHMPROT.OpenEnabled", false);

			// Each detail field binds through CurrentSCHMPROT, so choosing another record in any
			// list refreshes the whole panel. Fields named ...Name come from the item wrapper, and
			// fields under BO come from the stored record.
			SetupTextViewBinding(FindViewById<TextView>(Resource.Id.ctFromTo), Logic, "CurrentSCHMPROT.Item.FromTo");
			SetupTextViewBinding(FindViewById<TextView>(Resource.Id.ctSchmerzenSeit), Logic, "CurrentSCHMPROT.Item.BO.SchmerzenSeit");
			SetupTextViewBinding(FindViewById<TextView>(Resource.Id.ctHauptschmerzen), Logic, "CurrentSCHMPROT.Item.HauptschmerzenName");
			SetupTextViewBinding(FindViewById<TextView>(Resource.Id.tvHauptschmerzenKommentar), Logic, "CurrentSCHMPROT.Item.BO.HauptschmerzenBemerkung");
			// VAS and ECPA are decimal values and are shown through the shared decimal converter,
			// with "decimal?" given as the type argument.
			SetupTextViewBinding(FindViewById<TextView>(Resource.Id.ctVAS), Logic, "CurrentSCHMPROT.Item.BO.VAS", _decimalCnv, "decimal?");
			SetupTextViewBinding(FindViewById<TextView>(Resource.Id.ctECPA), Logic, "CurrentSCHMPROT.Item.BO.ECPA", _decimalCnv, "decimal?");
			SetupTextViewBinding(FindViewById<TextView>(Resource.Id.tvDauerSchmerzz), Logic, "CurrentSCHMPROT.Item.BO.SchmerzDauerBemerkung");
			SetupTextViewBinding(FindViewById<TextView>(Resource.Id.ctSchmerzausl), Logic, "CurrentSCHMPROT.Item.SchmerzauslName");
			SetupTextViewBinding(FindViewById<TextView>(Resource.Id.tvSchmerzauslKomment), Logic, "CurrentSCHMPROT.Item.BO.SchmerzauslBemerkung");
			SetupTextViewBinding(FindViewById<TextView>(Resource.Id.ctSchmerzlind), Logic, "CurrentSCHMPROT.Item.SchmerzlindName");
			SetupTextViewBinding(FindViewById<TextView>(Resource.Id.tvSchmerzlindKomment), Logic, "CurrentSCHMPROT.Item.BO.SchmerzlindBemerkung");
			SetupTextViewBinding(FindViewById<TextView>(Resource.Id.ctNausea), Logic, "CurrentSCHMPROT.Item.NauseaName");
			SetupTextViewBinding(FindViewById<TextView>(Resource.Id.ctEmesis), Logic, "CurrentSCHMPROT.Item.EmesisName");
			SetupTextViewBinding(FindViewById<TextView>(Resource.Id.ctKonstipation), Logic, "CurrentSCHMPROT.Item.KonstipationName");
			SetupTextViewBinding(FindViewById<TextView>(Resource.Id.ctBenommenheit), Logic, "CurrentSCHMPROT.Item.BenommenheitName");
			SetupTextViewBinding(FindViewById<TextView>(Resource.Id.ctHalluzinationen), Logic, "CurrentSCHMPROT.Item.HalluzinationenName");
			SetupTextViewBinding(FindViewById<TextView>(Resource.Id.ctAngst), Logic, "CurrentSCHMPROT.Item.AngstName");
			SetupTextViewBinding(FindViewById<TextView>(Resource.Id.ctDepression), Logic, "CurrentSCHMPROT.Item.DepressionName");
			SetupTextViewBinding(FindViewById<TextView>(Resource.Id.ctSchlafrig), Logic, "CurrentSCHMPROT.Item.SchlafrigName");
			SetupTextViewBinding(FindViewById<TextView>(Resource.Id.ctAktivitaet), Logic, "CurrentSCHMPROT.Item.AktivitatName");
			SetupTextViewBinding(FindViewById<TextView>(Resource.Id.tvBegleitKommentar), Logic, "CurrentSCHMPROT.Item.BO.BegleitErschKommentar");
			SetupTextViewBinding(FindViewById<TextView>(Resource.Id.tvSchmerzdurchbruche), Logic, "CurrentSCHMPROT.Item.BO.SchmerzdurchBruche");

			// Subscribes the marker rebuild. Markers are drawn only when the collection raises
			// CollectionChanged, since nothing in this method draws them directly.
			// OnRemoveBindings detaches the handler again.
			Logic.FilteredSchmerzprotList.CollectionChanged += SchmerzprotList_CollectionChanged;

			// Receives the list count. With 0, for example after a search with no match, it shows
			// the placeholder and hides the list_Schmerzprot_Row header. With 3 it hides the
			// placeholder and shows the header.
			var setSchmerzListEmptyView = new Action<int, View>((value, v) =>
			{
				if (value == 0)
				{
					v.Visibility = ViewStates.Visible;
					FindViewById<RelativeLayout>(Resource.Id.list_Schmerzprot_Row).Visibility = ViewStates.Gone;
				}
				else
				{
					v.Visibility = ViewStates.Gone;
					FindViewById<RelativeLayout>(Resource.Id.list_Schmerzprot_Row).Visibility = ViewStates.Visible;
				}
			});
			SetupSetterBinding(FindViewById<View>(Resource.Id.rlListmode_search), Logic.FilteredSchmerzprotList, "Count", setSchmerzListEmptyView);

		}

		/// <summary>
		/// Undoes the CollectionChanged subscription made in OnCreateBindings, so the handler does
		/// not stay attached to the logic's list after the bindings are removed.
		/// </summary>
		protected override void OnRemoveBindings()
		{
			base.OnRemoveBindings();

			Logic.FilteredSchmerzprotList.CollectionChanged -= SchmerzprotList_CollectionChanged;
		}

		/// <summary>
		/// Renders one row of the main list. A recycled convertView is reused, and its old bindings
		/// are removed before new ones are set, so the row does not stay tied to the item it showed
		/// before.
		/// </summary>
		private View RenderSchPItem(SchmerzprotVL.SchmerzprotAdapter item, int position, IEnumerable<SchmerzprotVL.SchmerzprotAdapter> items, View convertView, ViewGroup parent)
		{
			var view = convertView;
			if (view == null)
				view = Activity.LayoutInflater.Inflate(Resource.Layout.SchmerzprotRow, null);
			//schmerzprot row
			RemoveBindings(view);
			// Tapping anywhere on the row runs OpenCommand with this row's item.
			SetupClickBinding(view, Logic.OpenCommand, item);

			RemoveBindings(view.FindViewById<RelativeLayout>(Resource.Id.rlReiterColorTop));
			// The top stripe takes its colour from the item's ReiterTyp. With no ReiterTyp it is
			// cleared, otherwise the stored colour is converted with the UI culture's two-letter
			// language name.
			SetupSetterBinding(view.FindViewById<RelativeLayout>(Resource.Id.rlReiterColorTop), item.Item, "ReiterTyp", new Action<ReiterTypBO, RelativeLayout>((reiter, ll) => {
				if (reiter == null)
				{
					ll.SetBackgroundColor(this.Resources.GetColor(Resource.Color.clear, null));
					return;
				}

				ll.SetBackgroundColor((Android.Graphics.Color)_colorCnv.Convert(reiter.BO.Color, null, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
			}));


			RemoveBindings(view.FindViewById<RelativeLayout>(Resource.Id.rlReiterColorBottom));
			// Same colouring for the bottom stripe, so both stripes always show the same ReiterTyp
			// colour.
			SetupSetterBinding(view.FindViewById<RelativeLayout>(Resource.Id.rlReiterColorBottom), item.Item, "ReiterTyp", new Action<ReiterTypBO, RelativeLayout>((reiter, ll) => {
				if (reiter == null)
				{
					ll.SetBackgroundColor(this.Resources.GetColor(Resource.Color.clear, null));
					return;
				}

				ll.SetBackgroundColor((Android.Graphics.Color)_colorCnv.Convert(reiter.BO.Color, null, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
			}));


			var ctDatum = view.FindViewById<TextView>(Resource.Id.ctSchmerzprotDatum);
			RemoveBindings(ctDatum);
			SetupTextViewBinding(ctDatum, item, "Item.BO.SchmerzprotDatum", _dateTimeCnv);

			var ctBemerkung = view.FindViewById<TextView>(Resource.Id.ctCreatedBy);
			RemoveBindings(ctBemerkung);
			SetupTextViewBinding(ctBemerkung, item, "Item.CreatedBy");

			var tbWund = view.FindViewById<TextView>(Resource.Id.ctWundNr);
			RemoveBindings(tbWund);
			// Shows WundNr as text, or an empty string when the record has no number, so a
			// recycled row never keeps the previous item's number.
			SetupSetterBinding(tbWund, item, "Item.BO.WundNr", new Action<int?, TextView>((wund, tv) =>
			{
				if (wund != null)
				{
					tv.Text = wund.ToString();
				}
				else
				{
					tv.Text = "";
				}
			}));

			var tbWundLbl = view.FindViewById<TextView>(Resource.Id.lblWundNr);
			UICustMgr.CustomizeElement(this, tbWundLbl,
				"SchmerzprotView_WundNr", "Nr:");


			// Each row has its own edit, Reiter and delete buttons. Each is bound to its command
			// with this row's item as the parameter.
			var edit = view.FindViewById<Button>(Resource.Id.btnEdit);
			RemoveBindings(edit);
			SetupButtonBinding(edit, Logic.EditCommand, item, false);

			var reiter = view.FindViewById<Button>(Resource.Id.btnReiter);
			RemoveBindings(reiter);
			SetupButtonBinding(reiter, Logic.ReiterCommand, item, false);

			var delete = view.FindViewById<Button>(Resource.Id.btnDelete);
			RemoveBindings(delete);
			SetupButtonBinding(delete, Logic.DeleteCommand, item, false);

			// The row buttons' enabled states follow the per-item flags EditEnabled, ReiterEnabled
			// and DeleteEnabled.
			SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.btnEdit), item, "EditEnabled", false);
			SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.btnReiter), item, "ReiterEnabled", false);
			SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.btnDelete), item, "DeleteEnabled", false);

			var tbHauptschmerz = view.FindViewById<TextView>(Resource.Id.ctHauptschmerzen);
			RemoveBindings(tbHauptschmerz);
			SetupTextViewBinding(tbHauptschmerz, item, "Item.HauptschmerzenName");
			// The same dialog control names as the detail panel are applied to the row fields,
			// with two further arguments, null and true.
			UICustMgr.CustomizeElement(this, tbHauptschmerz,
				null, null, "SchmerzProtokollDialog", "cbhauptschmerz", null, true);

			var tbHauptschmerzLbl = view.FindViewById<TextView>(Resource.Id.lblHauptschmerzen);
			UICustMgr.CustomizeElement(this, tbHauptschmerzLbl,
				"SchmerzprotView_Hauptschmerzen", "Hauptschmerzen:", "SchmerzProtokollDialog", "lblHerkunft");

			var tbHauptschmerzKomm = view.FindViewById<TextView>(Resource.Id.tvHauptschmerzenKommentar);
			RemoveBindings(tbHauptschmerzKomm);
			SetupTextViewBinding(tbHauptschmerzKomm, item, "Item.BO.HauptschmerzenBemerkung");
			UICustMgr.CustomizeElement(this, tbHauptschmerzKomm,
				null, null, "SchmerzProtokollDialog", "tbhauptschmerz_bez", null, true);

			var tbHauptschmerzKommLbl = view.FindViewById<TextView>(Resource.Id.lblHauptschmerzenKommentar);
			UICustMgr.CustomizeElement(this, tbHauptschmerzKommLbl,
				"SchmerzprotView_Beschreibung", "Beschreibung:", "SchmerzProtokollDialog", "lblKontaktKomm");

			var tbSeit = view.FindViewById<TextView>(Resource.Id.ctSchmerzenSeit);
			RemoveBindings(tbSeit);
			SetupTextViewBinding(tbSeit, item, "Item.BO.SchmerzenSeit");
			UICustMgr.CustomizeElement(this, tbSeit,
				null, null, "SchmerzProtokollDialog", "dtValid", null, true);

			var tbSeitLbl = view.FindViewById<TextView>(Resource.Id.lblSchmerzenSeit);
			UICustMgr.CustomizeElement(this, tbSeitLbl,
				"SchmerzprotView_Seit", "Seit:", "SchmerzProtokollDialog", "cdotLabel1");

			var tbFromTo = view.FindViewById<TextView>(Resource.Id.ctFromTo);
			RemoveBindings(tbFromTo);
			SetupTextViewBinding(tbFromTo, item, "Item.FromTo");
			UICustMgr.CustomizeElement(this, tbFromTo,
				null, null, "SchmerzProtokollDialog", "dtDatum", null, true);

			var tbFromToLbl = view.FindViewById<TextView>(Resource.Id.lblFromTo);
			UICustMgr.CustomizeElement(this, tbFromToLbl,
				"SchmerzprotView_FromTo", "Von - Bis:", "SchmerzProtokollDialog", "lblDatum");

			return view;
		}
		/// <summary>
		/// Renders one row of the overview side lists from the WundDocOverviewRow layout. It shows
		/// the ReiterTyp stripe, WundNr, the start of pain, the main pain and the date.
		/// </summary>
		private View RenderWundOverviewItem(SchmerzprotVL.SchmerzprotAdapter item, int position, IEnumerable<SchmerzprotVL.SchmerzprotAdapter> items, View convertView, ViewGroup parent)
		{
			var view = convertView;
			if (view == null)
				view = Activity.LayoutInflater.Inflate(Resource.Layout.WundDocOverviewRow, null);

			//wound-overview
			RemoveBindings(view.FindViewById<RelativeLayout>(Resource.Id.rlReiterColorTop));
			// Same stripe colouring as in RenderSchPItem: clear when no ReiterTyp is set,
			// otherwise the converted stored colour.
			SetupSetterBinding(view.FindViewById<RelativeLayout>(Resource.Id.rlReiterColorTop), item.Item, "ReiterTyp", new Action<ReiterTypBO, RelativeLayout>((reiter, ll) => {
				if (reiter == null)
				{
					ll.SetBackgroundColor(this.Resources.GetColor(Resource.Color.clear, null));
					return;
				}

				ll.SetBackgroundColor((Android.Graphics.Color)_colorCnv.Convert(reiter.BO.Color, null, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
			}));

			var tbWund = view.FindViewById<TextView>(Resource.Id.ctWundNr);
			// Shows the number, or an empty text when WundNr is null.
			SetupSetterBinding(tbWund, item, "Item.BO.WundNr", new Action<int?, TextView>((wund, tv) =>
			{
				if (wund != null)
				{
					tv.Text = wund.ToString();
				}
				else
				{
					tv.Text = "";
				}
			}));

			var tbSeit = view.FindViewById<TextView>(Resource.Id.ctSchmerzenSeit);
			RemoveBindings(tbSeit);
			SetupTextViewBinding(tbSeit, item, "Item.BO.SchmerzenSeit");
			UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.lblSchmerzenSeit),
				"SchmerzprotEditView_SchmerzenSeit", "Schmerzen seit:");

			var tbHauptschmerz = view.FindViewById<TextView>(Resource.Id.ctHauptschmerz);
			RemoveBindings(tbHauptschmerz);
			SetupTextViewBinding(tbHauptschmerz, item, "Item.HauptschmerzenName");
			UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.lblHauptschmerz),
				"SchmerzprotEditView_Hauptschmerzen", "Hauptschmerzen.:");

			var tbDatum = view.FindViewById<TextView>(Resource.Id.ctDatum);
			RemoveBindings(tbDatum);
			// The date here binds Item.SchmerzprotDatum, while the main list binds
			// Item.BO.SchmerzprotDatum. Both use the shared date converter.
			SetupTextViewBinding(tbDatum, item, "Item.SchmerzprotDatum", _dateTimeCnv);
			UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.lblDatum),
				"SchmerzprotEditView_Datum", "Datum:");

			return view;
		}

		/// <summary>
		/// Shows a menu of actions for the current record and runs the chosen one. It is async void
		/// because it awaits the dialog inside an event handler.
		/// </summary>
		private async void _moreButtonMain_Click(object sender, EventArgs e)
		{
			// Ignores calls from anything other than a Button.
			if (!(sender is Button))
				return;

			var curItem = Logic.CurrentSCHMPROT;

			// Without a selected record there is nothing to act on, so no dialog is shown.
			if (curItem == null)
				return;

			var item = Logic.CurrentSCHMPROT;

			// Builds the menu entries with IDs 1, 2, 5 and 6. Each entry's enabled state is copied
			// from the current record's flags at the moment the dialog opens, and each label falls
			// back to the given English or German text when no translation exists.
			var actList = new List<ActionDescriptor>
			{
				new ActionDescriptor { ID = 1, DisplayName = (EDKMApplication.Current as BelmerelApplicationBase).GetStringTranslation("Global_Edit", "Edit"), IconName = "", Enabled = Logic.CurrentSCHMPROT.EditEnabled, Selected = false },
				new ActionDescriptor { ID = 2, DisplayName = (EDKMApplication.Current as BelmerelApplicationBase).GetStringTranslation("SchmerzprotView_Abschliessen", "Abschliessen"), IconName = "", Enabled = Logic.CurrentSCHMPROT.AbschliessenEnabled, Selected = false },
				new ActionDescriptor { ID = 5, DisplayName = (EDKMApplication.Current as BelmerelApplicationBase).GetStringTranslation("Global_Reiter", "Reiter"), IconName = "", Enabled = Logic.CurrentSCHMPROT.ReiterEnabled, Selected = false },
				new ActionDescriptor { ID = 6, DisplayName = (EDKMApplication.Current as BelmerelApplicationBase).GetStringTranslation("Global_Delete", "Delete"), IconName = "", Enabled = Logic.CurrentSCHMPROT.DeleteEnabled, Selected = false }
			};

			var rv = new BrowseActionDialog(Activity);
			// Waits for the user. Only the Ok result is handled, and cancelling does nothing.
			var request = await rv.ShowDialogAsync(actList);
			if (request.Result == DialogResultEnum.Ok)
			{
				// Takes the first entry marked Selected. If none is marked, the method returns
				// without running anything.
				var action = request.Data.FirstOrDefault(x => x.Selected == true);
				if (action == null)
					return;

				// Maps the selected ID to its command. Each command is checked with CanExecute
				// before Execute, so a disabled action is skipped silently.
				switch (action.ID)
				{
					case 1:
						{
							if (Logic.EditCommand.CanExecute(item))
							{
								Logic.EditCommand.Execute(item);
							}
						}
						break;
					case 2:
						{
							if (Logic.AbschliessenCommand.CanExecute(item))
							{
								Logic.AbschliessenCommand.Execute(item);
							}
						}
						break;
					case 3:
						{
							if (Logic.ReservemedikationCommand.CanExecute(null))
							{
								Logic.ReservemedikationCommand.Execute(null);
							}
						}
						break;
					case 5:
						{
							if (Logic.ReiterCommand.CanExecute(item))
							{
								Logic.ReiterCommand.Execute(item);
							}
						}
						break;
					case 6:
						{
							if (Logic.DeleteCommand.CanExecute(item))
							{
								Logic.DeleteCommand.Execute(item);
							}
						}
						break;
				}
			}
		}

		/// <summary>
		/// Static converters shared by every instance of the fragment and by all row renderers.
		/// </summary>
		private static Zendanix.Belmerel.Shared.DateTimeConverter _dateTimeCnv = new Zendanix.Belmerel.Shared.DateTimeConverter();
		private static Zendanix.Belmerel.Android.SolidColorConverter _colorCnv = new Zendanix.Belmerel.Android.SolidColorConverter();
		private static DORRIVIK.Shared.UpdateRightConverter _updateRightCnv = new DORRIVIK.Shared.UpdateRightConverter();
		private static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
	}
}
