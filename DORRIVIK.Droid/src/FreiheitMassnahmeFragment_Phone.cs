/*
 * Shows a phone-sized Android list of FreiheitMassnahmeVL entries, each an FMAdapter, with a
 * search box, refresh, add and external-documents buttons, a busy indicator and a "no data" label.
 * All of these are bound to the view logic, so clicks go through its commands and displayed values
 * follow its properties. RenderItem builds each master row and fills an inner ListView of detail
 * entries through RenderDetailItem. It also sizes that inner list so every detail row fits inside
 * the master row. Rows whose layout has a "more" button offer their two actions through a popup
 * action dialog handled by MoreButton_Click. Requests carrying FreiheitMassnahmeDetailArgs open a
 * detail dialog in OnViewActionRequested.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Android;
using System.Linq;
using System.ComponentModel;
using System.Diagnostics;

namespace DORRIVIK.Droid
{
	/// <summary>
	/// AdjustPan pans the window instead of resizing it when the soft keyboard opens, and
	/// StateUnchanged leaves the keyboard as it was when the screen appears.
	/// </summary>
	[Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = Android.Views.SoftInput.AdjustPan | Android.Views.SoftInput.StateUnchanged)]
    [ViewRegistration("FREIHEITMASS", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
	public class FreiheitMassnahmeFragment_Phone : EDKMFragmentBase
	{
		/// <summary>
		/// Converters are static, so every fragment instance and every row render reuses the same
		/// objects instead of allocating one per bound view.
		/// </summary>
		private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
		private static SolidColorConverter _colorCnv = new SolidColorConverter();
		private static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();

		/// <summary>
		/// The instance returned here becomes base.Logic, which the Logic property below casts back
		/// to FreiheitMassnahmeVL.
		/// </summary>
		protected override ViewLogicBase CreateViewLogic()
		{
            return new FreiheitMassnahmeVL();
		}

        protected FreiheitMassnahmeVL Logic
        {
            // The cast throws InvalidCastException if base.Logic ever holds a different
            // ViewLogicBase type, so CreateViewLogic must keep returning FreiheitMassnahmeVL.
            get { return (FreiheitMassnahmeVL)base.Logic; }
        }

		protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
		{
            // Inflating with a null root means layout_ attributes on the layout's root element are
            // not resolved against the container.
            return inflater.Inflate(Resource.Layout.freiheitmassnahmeview, null);
		}

		protected override void OnCustomizeControls()
		{
			base.OnCustomizeControls();

			// Each call passes a customization key plus a fallback text shown when no customized
			// text exists for that key.
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvFreiheitmassnahmeViewNodataAwFM), "Global_NoData", "(no data available)");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tvFreiheitmassnahmeViewSearch), "Global_Search", "Search");
		}

		protected override void OnCreateBindings()
		{
			base.OnCreateBindings();

			// The progress bar is shown or hidden as the LongActionInProgress property of the
			// logic changes.
			SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.progressBarFreiheitmassnahmeView),
				Logic, "LongActionInProgress");

			SetupButtonBinding(FindViewById<Button>(Resource.Id.btFreiheitmassnahmeViewRefresh),
				Logic.RefreshCommand);

			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtFreiheitmassnahmeViewSearchAwFM),
				Logic, "FullTextSearch");

			SetupButtonBinding(FindViewById<Button>(Resource.Id.btFreiheitmassnahmeViewAdd),
				Logic.AddCommand);

            SetupButtonBinding(FindViewById<Button>(Resource.Id.btStundAufklVerfahrenViewExtDokumenten), Logic.ExtDokumenteCommand);

			var list = FindViewById<ListView>(Resource.Id.listFreiheitmassnahmeView);
			// Each visible row is produced by RenderItem, and the selected row is tracked through
			// the logic's CurrentFM property.
			SetupListViewBinding<FreiheitMassnahmeVL.FMAdapter>(list, Logic.FilteredFreiheitMassnahmeList, RenderItem, Logic, "CurrentFM");

			// Track the Count of the list and update visibilty of the empty-list indicator
			SetupSetterBinding<int, View>(FindViewById<View>(Resource.Id.tvFreiheitmassnahmeViewNodataAwFM),
				Logic.FilteredFreiheitMassnahmeList,
				"Count",
				(value, v) => v.Visibility = value == 0 ? ViewStates.Visible : ViewStates.Gone);
		}

		/// <summary>
		/// List views recycle rows, so convertView may still carry bindings and visibility from
		/// another item. Each element therefore drops its old bindings before being rebound, or it
		/// would keep showing or acting on the previous item.
		/// </summary>
		private View RenderItem(FreiheitMassnahmeVL.FMAdapter item, int position, IEnumerable<FreiheitMassnahmeVL.FMAdapter> items, View convertView, ViewGroup parent)
		{
            if (convertView == null)
            {
                convertView = this.Activity.LayoutInflater.Inflate(Resource.Layout.freiheitmassnahme_masterrow, null);
            }

			// Clears the row-level bindings so the click binding below sends this item's GlobalID,
			// not that of the item the recycled view showed before.
			RemoveBindings(convertView);

			// Open
			SetupClickBinding(convertView, Logic.OpenCommand, item.Item.GlobalID);

			// Reiter
			var btn = convertView.FindViewById<Button>(Resource.Id.btFreiheitDetailReiter);
			// The bindings removed here include the enabled binding set further down, so each
			// render replaces both the click target and the enabled state.
			RemoveBindings(btn);
			SetupClickBinding(convertView.FindViewById<Button>(Resource.Id.btFreiheitDetailReiter), Logic.ReiterCommand, item.Item.GlobalID);

			// Delete
			btn = convertView.FindViewById<Button>(Resource.Id.btFreiheitmassnahmeMasterDelete);
			RemoveBindings(btn);
			SetupClickBinding(convertView.FindViewById<Button>(Resource.Id.btFreiheitmassnahmeMasterDelete), Logic.DeleteCommand, item.Item.GlobalID);

			SetupViewEnabledBinding(convertView.FindViewById<Button>(Resource.Id.btFreiheitDetailReiter), item, "ReiterEnabled");
			SetupViewEnabledBinding(convertView.FindViewById<Button>(Resource.Id.btFreiheitmassnahmeMasterDelete), item, "DeleteEnabled");

			// color setup
			RemoveBindings(convertView.FindViewById<RelativeLayout>(Resource.Id.FreiheitDetailBackgroundRightFM));
			// A row with no ReiterTyp gets the keinreiter color. Otherwise the ReiterTyp color is
			// converted with the "mild" variant and the two-letter UI language, for example "de".
			SetupSetterBinding<ReiterTypBO, RelativeLayout>(
				convertView.FindViewById<RelativeLayout>(Resource.Id.FreiheitDetailBackgroundRightFM),
				item.Item,
				"ReiterTyp",
				(reiter, ll) => {
				if (reiter == null) {
					ll.SetBackgroundColor(Resources.GetColor(Resource.Color.keinreiter, null));
					return;
				}
				ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName)); });

			RemoveBindings(convertView.FindViewById<RelativeLayout>(Resource.Id.FreiheitDetailBackgroundLeftFM));
			// Same color rule as the right background, applied to the left background view.
			SetupSetterBinding<ReiterTypBO, RelativeLayout>(
				convertView.FindViewById<RelativeLayout>(Resource.Id.FreiheitDetailBackgroundLeftFM),
				item.Item,
				"ReiterTyp",
				(reiter, ll) => {
				if (reiter == null) {
					ll.SetBackgroundColor(Resources.GetColor(Resource.Color.keinreiter, null));
					return;
				}
				ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName)); });
			
			var tv = convertView.FindViewById<TextView>(Resource.Id.lblFreiheitmassnahmeDetailVonUmBis);
			RemoveBindings(tv);
			// CreatedOn goes through the shared date/time converter, which is why the object-typed
			// overload is used.
			SetupTextViewBinding<object>(tv, item, "Item.BO.CreatedOn", _dateTimeCnv);

			tv = convertView.FindViewById<TextView>(Resource.Id.lblFreiheitmassnahmeDetailVonUmBisNutzer);
			RemoveBindings(tv);
			SetupTextViewBinding(tv, item, "CreatedBy");

			tv = convertView.FindViewById<TextView>(Resource.Id.lblFreiheitmassnahmeEintragCount);
			// The row's number label reuses the "WunddokuView_WundNr" key with "Nr:" as fallback.
			UICustMgr.CustomizeElement(this, tv, "WunddokuView_WundNr", "Nr:");

			tv = convertView.FindViewById<TextView>(Resource.Id.tbFreiheitmassnahmeEintragCount);
			// Only a number that exists is bound. Otherwise the text is cleared so a recycled row
			// does not show the number of a previous item, and the setter also ignores a null that
			// arrives later.
			if (item.Item.BO.Nr.HasValue)
			{
				RemoveBindings(tv);
				SetupSetterBinding<int?, TextView>(tv,
					item.Item.BO,
					"Nr",
					(nr, tvx) => { if (nr != null) tvx.Text = nr.Value.ToString(); });
			}	
			else
				tv.Text = string.Empty;
		
			// Which actions the row offers depends on the inflated layout. If it has a btMore
			// button, review and early stop are offered through a popup; otherwise the two
			// dedicated buttons are bound directly.
			var btnmore = convertView.FindViewById<Button>(Resource.Id.btMore);
			if (btnmore != null)
			{
				// Records which item this button belongs to, so MoreButton_Click can find it from
				// the sender.
				_moreButtonItems.Set(btnmore, item);
				// Removing the handler before adding it keeps exactly one subscription when a
				// recycled row is rendered again. Without this, each rerender would add another
				// handler and a tap would open the dialog several times.
				btnmore.Click -= MoreButton_Click; // precautiously 
				btnmore.Click += MoreButton_Click;
			}
			else
			{
				// vorzeitig absetzen
				btn = convertView.FindViewById<Button>(Resource.Id.btFreiheitmassnahmeMasterVorzeitigAbsetzen);
				// The customization uses key, fallback text, target group and control name, like
				// the other label calls in this file.
				UICustMgr.CustomizeElement(this, btn, "FreiheitMassnahmeView_VorzeitigAbsetzen", "Vorz. absetzen", "EinschrMassnForm", "_bt_Vorzeitig", null, true);
				RemoveBindings(btn);
				SetupClickBinding(btn, Logic.VorzeitigAbsetzenCommand, item.Item.GlobalID);

				// Überprüfung
				btn = convertView.FindViewById<Button>(Resource.Id.btFreiheitmassnahmeMasterUberprufung);
				UICustMgr.CustomizeElement(this, btn, "FreiheitMassnahmeView_Uberprufung", "Überprüfen", "EinschrMassnForm", "_btUeberprüfung", null, true);
				RemoveBindings(btn);
				SetupClickBinding(btn, Logic.UberprufungCommand, item.Item.GlobalID);

				// Enabled state follows the item's VorzeitigAbsetzenEnabled and UberprufungEnabled
				// properties, the same flags MoreButton_Click uses to enable its popup entries.
				SetupViewEnabledBinding(convertView.FindViewById<Button>(Resource.Id.btFreiheitmassnahmeMasterVorzeitigAbsetzen), item, "VorzeitigAbsetzenEnabled");
				SetupViewEnabledBinding(convertView.FindViewById<Button>(Resource.Id.btFreiheitmassnahmeMasterUberprufung), item, "UberprufungEnabled");
			}
			
			// Master Row

			// row#1 Von - Bis
			tv = convertView.FindViewById<TextView>(Resource.Id.tbFreiheitmassnahmeDetailDatumVonBisFM);
			RemoveBindings(tv);
			SetupTextViewBinding(tv, item, "Item.FromTo");
			// Value fields are customized by target group and control name only, with no text key,
			// since their text comes from the binding.
			UICustMgr.CustomizeElement(this, tv, targetGroup: "EinschrMassnCtr", controlName: "dtVon");
			UICustMgr.CustomizeElement(this, convertView.FindViewById<TextView>(Resource.Id.lblFreiheitmassnahmeDetailDatumVonBis), "FreiheitMassnahmeView_FromTo", "Von - Bis:", "EinschrMassnCtr", "lblVon");

			tv = convertView.FindViewById<TextView>(Resource.Id.tbFreiheitmassnahmeDetailGrundFM);
			RemoveBindings(tv);
			SetupTextViewBinding(tv, item, "Item.EinschrGrundName");
			UICustMgr.CustomizeElement(this, tv, targetGroup: "EinschrMassnCtr", controlName: "cbGrund");
			UICustMgr.CustomizeElement(this, convertView.FindViewById<TextView>(Resource.Id.lblFreiheitmassnahmeDetailGrund), "FreiheitMassnahmeView_EinschrGrund", "Einschränkungsgrund:", "EinschrMassnCtr", "lblGrund");

			// Row#2 Überprüfung
			tv = convertView.FindViewById<TextView>(Resource.Id.tbFreiheitmassnahmeUberprufung);
			RemoveBindings(tv);
			SetupTextViewBinding<object>(tv, item, "Item.UberprufungDatum", _dateTimeCnv);
			UICustMgr.CustomizeElement(this, tv, targetGroup: "EinschrMassnCtr", controlName: "_dtUberprufung");
			UICustMgr.CustomizeElement(this, convertView.FindViewById<TextView>(Resource.Id.lblFreiheitmassnahmeUberprufung), "FreiheitMassnahmeView_NachsteUberprufungDatum", "Nächste Überprüfung:", "EinschrMassnCtr", "cdotLabel13");
			
			// Row#3 Art
			tv = convertView.FindViewById<TextView>(Resource.Id.tbFreiheitmassnahmeDetailArtFM);
			RemoveBindings(tv);
			SetupTextViewBinding(tv, item, "Item.EinschrArtName");
			UICustMgr.CustomizeElement(this, tv, targetGroup: "EinschrMassnCtr", controlName: "cbArt");
			UICustMgr.CustomizeElement(this, convertView.FindViewById<TextView>(Resource.Id.lblFreiheitmassnahmeDetailArt), "FreiheitMassnahmeView_EinschrArt", "Einschränkungsart:", "EinschrMassnCtr", "lblKosten");

			// Row#4 Art-Kommentar - if available
			tv = convertView.FindViewById<TextView>(Resource.Id.tbFreiheitmassnahmeDetailArtKomm);
			RemoveBindings(tv);
			SetupTextViewBinding(tv, item, "Item.BO.EinschrArtBemerkung");
			UICustMgr.CustomizeElement(this, tv, targetGroup: "EinschrMassnCtr", controlName: "tbArtKomm");
			UICustMgr.CustomizeElement(this, convertView.FindViewById<TextView>(Resource.Id.lblFreiheitmassnahmeDetailArtKomm), "FreiheitMassnahmeView_EinschrArtBemerkung", "Kommentar zur Einschränkungsart:", "lblArtKomm", "lblAbwVon");

			// Computed once from VorzeitigAbgesetztDatumPresent and applied to all three
			// early-stop rows and their labels, so the rows appear or vanish together.
			ViewStates vstate = item.Item.VorzeitigAbgesetztDatumPresent ? ViewStates.Visible : ViewStates.Gone;

			// Row#5 vorzeitig abgesetzt am
			tv = convertView.FindViewById<TextView>(Resource.Id.tbFreiheitmassnahmeVorzeitigAbsetztDatum);
			RemoveBindings(tv);
			SetupTextViewBinding(tv, item, "Item.VorzeitigAbgesetztDatumText");
			// Visibility is set before customization, and the value fields pass
			// overrideVisibility: false while their labels use the default.
			tv.Visibility = vstate;
			UICustMgr.CustomizeElement(this, tv, targetGroup: "EinschrMassnForm", controlName: "_gridEinschrmassn", controlSubName: "vorzeitig_dte", overrideVisibility: false);

			tv = convertView.FindViewById<TextView>(Resource.Id.lblFreiheitmassnahmeVorzeitigAbsetztDatum);
			tv.Visibility = vstate;
			UICustMgr.CustomizeElement(this, tv, "FreiheitMassnahmeView_VorzeitigAbgesetztDatum", "Datum vorzeitig abg.:", "EinschrMassnForm", "_gridEinschrmassn", "vorzeitig_dte");

			// Row#6 vorzeitig abgesetzt Visum
			tv = convertView.FindViewById<TextView>(Resource.Id.tbFreiheitmassnahmeVorzeitigAbsetztVisum);
			RemoveBindings(tv);
			SetupTextViewBinding(tv, item, "Item.VorzeitigAbgesetztVisumName");
			tv.Visibility = vstate;
			UICustMgr.CustomizeElement(this, tv, targetGroup: "EinschrMassnForm", controlName: "_gridEinschrmassn", controlSubName: "vorzeitig_id", overrideVisibility: false);

			tv = convertView.FindViewById<TextView>(Resource.Id.lblFreiheitmassnahmeVorzeitigAbsetztVisum);
			tv.Visibility = vstate;
			UICustMgr.CustomizeElement(this, tv, "FreiheitMassnahmeView_VorzeitigAbgesetztVisum", "Vorzeitig abg. visum:", "EinschrMassnForm", "_gridEinschrmassn", "vorzeitig_id");

			// Row#7 vorzeitig abgesetzt Kommentar
			tv = convertView.FindViewById<TextView>(Resource.Id.tbFreiheitmassnahmeVorzeitigAbsetztBemerkung);
			RemoveBindings(tv);
			SetupTextViewBinding(tv, item, "Item.VorzeitigAbgesetztBemerkung");
			tv.Visibility = vstate;
			UICustMgr.CustomizeElement(this, tv, targetGroup: "EinschrMassnForm", controlName: "_gridEinschrmassn", controlSubName: "vorzeitig_bem", overrideVisibility: false);

			tv = convertView.FindViewById<TextView>(Resource.Id.lblFreiheitmassnahmeVorzeitigAbsetztBemerkung);
			tv.Visibility = vstate;
			UICustMgr.CustomizeElement(this, tv, "FreiheitMassnahmeView_VorzeitigAbgesetztBemerkung", "Vorzeitig abg. bemerkung:", "EinschrMassnForm", "_gridEinschrmassn", "vorzeitig_bem");

			// list of Detail
			var list = convertView.FindViewById<ListView>(Resource.Id.listFreiheitmassnahmeDetailItemFM);
            RemoveBindings(list);
			// The inner list shows this item's DetailEntries, each rendered by RenderDetailItem.
			SetupListViewBinding<FreiheitMassnahmeDetailBO>(list, item.Item.DetailEntries, RenderDetailItem, Logic);

			// Resize the list-view height so that all detail rows are shown inside the master row

			var detviewparamOrig = convertView.FindViewById<ListView>(Resource.Id.listFreiheitmassnahmeDetailItemFM).LayoutParameters;

			// Counts the optional text fields filled across all detail entries. These are the same
			// three fields RenderDetailItem hides when empty, and each filled one gets 20 dp of
			// extra height.
			var additionalitemcount = 0;
			if (item.Item.DetailEntries.Count > 0)
			{
				// Kalkulieren von allen Row
				foreach (var ditem in item.Item.DetailEntries)
				{
					if(!string.IsNullOrEmpty(ditem.BO.BeteiligtePersonen))
						additionalitemcount++;

					if(!string.IsNullOrEmpty(ditem.BO.WasGepruft))
						additionalitemcount++;

					if(!string.IsNullOrEmpty(ditem.BO.Entscheidung))
						additionalitemcount++;
				}

				// Inflate actual row to get measures - fixed DP values
				var baseLayout = this.Activity.LayoutInflater.Inflate(Resource.Layout.freiheitmassnahme_detailrow, null);

				// Discover height of the parent row to get move actual height.
				var bordersView = baseLayout.FindViewById<RelativeLayout>(Resource.Id.FreiheitDetailBackgroundRightFMRow);
				var baseViewParams = bordersView.LayoutParameters;
				// The border height in pixels is converted to dp and padded by 10 dp for spacing
				// per row.
				int totalheight = (int)Misc.PxToDp(baseViewParams.Height) + 10;

				// Let detail layout 20DP higher to provide spacing and make up for the additional entries
				detviewparamOrig.Height = (int)Misc.DpToPx(totalheight * item.Item.DetailEntries.Count + ( additionalitemcount * 20));
			}
			else
			{
				// With no detail entries, the inner list keeps a small 5 dp height.
				detviewparamOrig.Height = (int)Misc.DpToPx(5);
			}

			return convertView;
		}

		/// <summary>
		/// Renders one detail entry and follows the same recycle-then-rebind pattern as RenderItem.
		/// Each of the three optional text fields is first made visible, because a recycled view
		/// may have hidden it. The field and its header are hidden again if the bound text is
		/// empty.
		/// </summary>
		private View RenderDetailItem(FreiheitMassnahmeDetailBO item, int position, IEnumerable<FreiheitMassnahmeDetailBO> items, View convertView, ViewGroup parent)
		{
			if (convertView == null)
			{
				convertView = this.Activity.LayoutInflater.Inflate(Resource.Layout.freiheitmassnahme_detailrow, null);
			}

			var bordersView = convertView.FindViewById<RelativeLayout>(Resource.Id.FreiheitDetailBackgroundRightFMRow);
            RemoveBindings(bordersView);
            // Same color rule as the master row: keinreiter when there is no ReiterTyp, otherwise
            // the "mild" variant in the UI language.
            SetupSetterBinding<ReiterTypBO, RelativeLayout>(
				convertView.FindViewById<RelativeLayout>(Resource.Id.FreiheitDetailBackgroundRightFMRow), // Linke -> Rechte
				item,
				"ReiterTyp",
				(reiter, ll) => {
				if (reiter == null) {
					ll.SetBackgroundColor(Resources.GetColor(Resource.Color.keinreiter, null));
					return;
				}
				ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName)); });

			// Datum neue Zeile: UberPrufAm
			var tv = convertView.FindViewById<TextView>(Resource.Id.tbFreiheitmassnahmeUberprufung);
			RemoveBindings(tv);
			// Both dates on the detail row go through the shared date/time converter.
			SetupTextViewBinding(tv, item, "BO.UberprufungDatum", _dateTimeCnv);
			UICustMgr.CustomizeElement(this, tv, targetGroup: "EinschrMassnDetailDialog", controlName: "_dtUberPrufAm");
			UICustMgr.CustomizeElement(this, convertView.FindViewById<TextView>(Resource.Id.lblFreiheitmassnahmeUberprufung), "FreiheitMassnahmeView_UberprufungDatum", "Überprüfung am:", "EinschrMassnDetailDialog", "cdotLabel4");

			// Datum neue Zeile: Nächste Überprüfung
			tv = convertView.FindViewById<TextView>(Resource.Id.lblFreiheitmassnahmeDetailNachsteUberPruf);
			RemoveBindings(tv);
			SetupTextViewBinding(tv, item, "BO.NachsteUberprufungDatum", _dateTimeCnv);
			UICustMgr.CustomizeElement(this, tv, targetGroup: "EinschrMassnDetailDialog", controlName: "_nachsteUberPruf");
			UICustMgr.CustomizeElement(this, convertView.FindViewById<TextView>(Resource.Id.lblFreiheitmassnahmeDetailNachUberPrufAmHeader), "FreiheitMassnahmeView_NachsteUberprufungDatum", "Nächste Überprüfung:", "EinschrMassnDetailDialog", "cdotLabel3");

			// Reiter Zeiguer
			var btn = convertView.FindViewById<Button>(Resource.Id.btFreiheitDetailDetailReiter);
			RemoveBindings(btn);
			// The detail buttons pass the detail entry's GlobalID, not the master item's, to the
			// detail-specific commands.
			SetupClickBinding(btn, Logic.ReiterDetailCommand, item.GlobalID);

			// Delete Taste
			btn = convertView.FindViewById<Button>(Resource.Id.btFreiheitDetailDetailDelete);
			RemoveBindings(btn);
			SetupClickBinding(btn, Logic.DeleteDetailCommand, item.GlobalID);

			// load additional info data.
			tv = convertView.FindViewById<TextView>(Resource.Id.lblFreiheitmassnahmeDetailBeteiligtePersonen);
			RemoveBindings(tv);
			SetupTextViewBinding(tv, item, "BO.BeteiligtePersonen");
			// Visibility is reset to visible before the emptiness check so a view hidden for a
			// previous item can show again.
			tv.Visibility = ViewStates.Visible;
			convertView.FindViewById<TextView>(Resource.Id.lblFreiheitmassnahmeDetailBeteiligtePersonenHeader).Visibility = ViewStates.Visible;
			UICustMgr.CustomizeElement(this, tv, targetGroup: "EinschrMassnDetailDialog", controlName: "_beteiligte_txt");
			UICustMgr.CustomizeElement(this, convertView.FindViewById<TextView>(Resource.Id.lblFreiheitmassnahmeDetailBeteiligtePersonenHeader), "FreiheitMassnahmeView_BeteiligtePersonen", "Beteiligte Personen:", "EinschrMassnDetailDialog", "lblKosten");

			// The check reads tv.Text right after binding, so it depends on the binding writing
			// the current value at setup. Header and value are hidden together.
			if (tv.Text == "")
			{
				tv.Visibility = ViewStates.Gone;
				convertView.FindViewById<TextView>(Resource.Id.lblFreiheitmassnahmeDetailBeteiligtePersonenHeader).Visibility = ViewStates.Gone;
			}

			tv = convertView.FindViewById<TextView>(Resource.Id.lblFreiheitmassnahmeDetailWasGepruft);
			RemoveBindings(tv);
			SetupTextViewBinding(tv, item, "BO.WasGepruft");
			tv.Visibility = ViewStates.Visible;
			convertView.FindViewById<TextView>(Resource.Id.lblFreiheitmassnahmeDetailWasGepruftHeader).Visibility = ViewStates.Visible;
			UICustMgr.CustomizeElement(this, tv, targetGroup: "EinschrMassnDetailDialog", controlName: "_was_txt");
			UICustMgr.CustomizeElement(this, convertView.FindViewById<TextView>(Resource.Id.lblFreiheitmassnahmeDetailWasGepruftHeader), "FreiheitMassnahmeView_WasGepruft", "Was wurde geprüft:", "EinschrMassnDetailDialog", "cdotLabel1");

			// Same show-then-hide-if-empty rule for the "what was checked" text.
			if (tv.Text == "")
			{
				tv.Visibility = ViewStates.Gone;
				convertView.FindViewById<TextView>(Resource.Id.lblFreiheitmassnahmeDetailWasGepruftHeader).Visibility = ViewStates.Gone;
			}

			tv = convertView.FindViewById<TextView>(Resource.Id.lblFreiheitmassnahmeDetailEntscheidung);
			RemoveBindings(tv);
			SetupTextViewBinding(tv, item, "BO.Entscheidung");
			tv.Visibility = ViewStates.Visible;
			convertView.FindViewById<TextView>(Resource.Id.lblFreiheitmassnahmeDetailEntscheidungHeader).Visibility = ViewStates.Visible;
			UICustMgr.CustomizeElement(this, tv, targetGroup: "EinschrMassnDetailDialog", controlName: "_entscheidung_txt");
			UICustMgr.CustomizeElement(this, convertView.FindViewById<TextView>(Resource.Id.lblFreiheitmassnahmeDetailEntscheidungHeader), "FreiheitMassnahmeView_Entscheidung", "Entscheidung:", "EinschrMassnDetailDialog", "cdotLabel2");

			// Same rule for the decision text. Together the three checks match the counting in
			// RenderItem that adds 20 dp per filled field.
			if (tv.Text == "")
			{
				tv.Visibility = ViewStates.Gone;
				convertView.FindViewById<TextView>(Resource.Id.lblFreiheitmassnahmeDetailEntscheidungHeader).Visibility = ViewStates.Gone;
			}

			return convertView;
		}

		/// <summary>
		/// Custom View Events
		/// </summary>
		/// <param name="e"></param>
		/// <returns>Task</returns>
		protected override async System.Threading.Tasks.Task OnViewActionRequested(ViewRequestArgs e)
		{
			// The base implementation gets the first chance, and anything it marks handled is not
			// processed again here.
			await base.OnViewActionRequested(e);
			if (e.Handled)
				return;

			// Only FreiheitMassnahmeDetailArgs is handled here; other request types are left
			// unhandled for further handlers.
			if (e is FreiheitMassnahmeDetailArgs)
			{
				var args = e as FreiheitMassnahmeDetailArgs;

				var pf = new FreiheitMassnahmeDetailDialog_Phone(Activity);
				var result = await pf.ShowDialogAsync(args);
				// Choosen is set only on an Ok result. The request is marked handled whatever the
				// dialog returned, so cancelling still ends the request here.
				if (result.Result == DialogResultEnum.Ok)
					args.Choosen = true;

				e.Handled = true;
			}
		}

		/// <summary>
		/// Maps each row's "more" button to the adapter it was last rendered with, filled in
		/// RenderItem and read by MoreButton_Click.
		/// </summary>
		private Dictionary<Button, FreiheitMassnahmeVL.FMAdapter> _moreButtonItems = new Dictionary<Button, FreiheitMassnahmeVL.FMAdapter>();

		/// <summary>
		/// Looks up the tapped button's item, offers two actions with IDs 1 and 2 in a popup, and
		/// runs the matching command. Each entry is enabled from the item's own flags, and the
		/// command is executed only if its CanExecute also allows it.
		/// </summary>
		private async void MoreButton_Click(object sender, EventArgs e)
		{
			var btnarg = sender as Button;
			// Returns quietly when the sender is not a button or the button has no recorded item.
			if (btnarg == null)
				return;

			FreiheitMassnahmeVL.FMAdapter btnitm;
			if (!_moreButtonItems.TryGetValue(btnarg, out btnitm))
				return;

			var actions = new List<ActionDescriptor>() {
				new ActionDescriptor() { ID = 1, DisplayName = EDKMApplication.Current.GetStringTranslation("FreiheitMassnahmeView_Uberprufung", "Überprüfen"), IconName= string.Empty, Enabled=btnitm.UberprufungEnabled, Selected= false },
				new ActionDescriptor() { ID = 2, DisplayName = EDKMApplication.Current.GetStringTranslation("FreiheitMassnahmeView_VorzeitigAbsetzen", "Vorz. absetzen"), IconName= string.Empty, Enabled=btnitm.VorzeitigAbsetzenEnabled, Selected= false }
			};

			var dialog = new BrowseActionDialog_Phone(Activity);
			var result = await dialog.ShowDialogAsync(actions);
			if (result.Result == DialogResultEnum.Ok)
			{
				// The dialog reports the choice by marking an entry Selected. An Ok result with
				// nothing selected does nothing.
				var selected = result.Data.FirstOrDefault(x => x.Selected);
				if (selected == null)
					return;
				else
				{
					// The IDs match the descriptors built above: 1 runs the review command and 2
					// runs the early-stop command, both with the master item's GlobalID. Any other
					// ID is ignored.
					switch(selected.ID)
					{
						// Überprüfung
						case 1:
							if(Logic.UberprufungCommand.CanExecute(btnitm.Item.GlobalID))
								Logic.UberprufungCommand.Execute(btnitm.Item.GlobalID);
							break;

						// vorzeitig absetzen
						case 2:
							if(Logic.VorzeitigAbsetzenCommand.CanExecute(btnitm.Item.GlobalID))
								Logic.VorzeitigAbsetzenCommand.Execute(btnitm.Item.GlobalID);
							break;
					}
				}
			}
		}
	}
}
