/*
 * Shows a searchable list of records from its view-logic object and draws each row through
 * bindings. CreateViewLogic creates the logic object, and the Logic property casts it back to its
 * concrete type. OnCreateBindings wires the spinner, the refresh, add and info buttons, the search
 * text and the list to that logic. The list binding calls RenderItem for each row and may hand it
 * a recycled view, so RenderItem clears the old bindings on each view before it binds the current
 * item. Each row command gets the item's GlobalID, so the shared commands in Logic know which
 * record to act on.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.VL;
using Zendanix.Belmerel.Android;
using Android.Graphics;
using DORRIVIK.Shared;
using AndroidColor = Android.Graphics.Color;

namespace DORRIVIK.Droid
{
	[Android.App.Activity(Label = "DORRIVIKDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.StateUnchanged | SoftInput.AdjustPan)]
	[ViewRegistration("ANFALLSLEIDEN", DeviceFormEnum.Tablet | DeviceFormEnum.Phone, DevicePlatformEnum.Android | DevicePlatformEnum.UWP)]
	public class AnfallsLeidenFragment : DORRIVIKFragmentBase
	{
		/// <summary>
		/// These converters are static, so every instance and every row shares them and drawing
		/// many rows creates no new converter objects.
		/// </summary>
		private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
		private static SolidColorConverter _colorCnv = new SolidColorConverter();
		private static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();

		protected override ViewLogicBase CreateViewLogic()
		{
			return new AnfallsLeidenVL();
		}

		/// <summary>
		/// This is a direct cast, so it throws InvalidCastException if base.Logic is not an
		/// AnfallsLeidenVL; it must match what CreateViewLogic returns.
		/// </summary>
		protected AnfallsLeidenVL Logic => (AnfallsLeidenVL)base.Logic;

		protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
		{
			// With a null parent, the root's XML layout parameters are not resolved against
			// container.
			return inflater.Inflate(Resource.Layout.AnfallsLeidenView, null);
		}

		protected override void OnCustomizeControls()
		{
			base.OnCustomizeControls();

			UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.NoDataText), ControlID: "Global_NoData", defaultText: "(no data available)");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.ufskSearchlabel), ControlID: "Global_Search", defaultText: "Search");
		}

		protected override void OnCreateBindings()
		{
			base.OnCreateBindings();

			SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.progress_spinner), Logic, "LongActionInProgress");
			SetupButtonBinding(FindViewById<Button>(Resource.Id.typDialogRefreshButton), Logic.RefreshCommand);
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.FullTextSearch), Logic, "FullTextSearch");
			SetupButtonBinding(FindViewById<Button>(Resource.Id.AddAnfall), Logic.AddCommand);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.anfallsLeidenInfoBtn), Logic.ExtDokumenteCommand);

			SetupListViewBinding(FindViewById<ListView>(Resource.Id.AnfallsLeidenList), Logic.FilteredAnfallsLeidenList, RenderItem, Logic, "CurrentGESP");
			// The no-data text follows the filtered list's Count. For example, a search that
			// matches nothing gives Count 0 and shows the text; any count above 0 sets Gone, so
			// the text takes no space.
			SetupSetterBinding<int, View>(FindViewById<View>(Resource.Id.NoDataText), Logic.FilteredAnfallsLeidenList, "Count", (value, v) => { v.Visibility = value == 0 ? ViewStates.Visible : ViewStates.Gone; });
		}

		View RenderItem(AnfallsLeidenBO item, int position, IEnumerable<AnfallsLeidenBO> items, View convertView, ViewGroup parent)
		{
			// Android recycles row views. A new row is inflated only when convertView is null,
			// that is, when no reusable row is available.
			if(convertView == null)
			{
				convertView = ((Android.App.Activity)Activity).LayoutInflater.Inflate(Resource.Layout.AnfallsLeidenRow, null);
			}
			// A recycled row still carries the bindings of the item it showed before, so each
			// bound view is cleared before new bindings are added. Without this, changes or clicks
			// for the earlier item would still reach this row.
			RemoveBindings(convertView);

			SetupClickBinding(convertView, Logic.OpenCommand, item.GlobalID);

			RemoveBindings(convertView.FindViewById<RelativeLayout>(Resource.Id.AnfallsleidenRowBackground));
			// Both background layouts get the same colour from the item's ReiterTyp. With no
			// ReiterTyp they use the darkened empty-line colour; otherwise they use the type's
			// colour converted in its "mild" variant for the current UI two-letter language code.
			SetupSetterBinding<ReiterTypBO, RelativeLayout>(convertView.FindViewById<RelativeLayout>(Resource.Id.AnfallsleidenRowBackground), item, "ReiterTyp", (reiter, ll) =>
																														 {
																															 if(reiter == null)
																																	ll.SetBackgroundColor(this.Resources.GetColor(Resource.Color.EmptyLine_Darkened, null));
																															 else
																																	ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
																														 });
			RemoveBindings(convertView.FindViewById<RelativeLayout>(Resource.Id.AnfallsleidenRowBackground2));
			SetupSetterBinding<ReiterTypBO, RelativeLayout>(convertView.FindViewById<RelativeLayout>(Resource.Id.AnfallsleidenRowBackground2), item, "ReiterTyp", (reiter, ll) =>
																														 {
																															 if (reiter == null)
																																 ll.SetBackgroundColor(this.Resources.GetColor(Resource.Color.EmptyLine_Darkened, null));
																															 else
																																 ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
																														 });

			var tv = convertView.FindViewById<TextView>(Resource.Id.AnfallsDatumField);
			RemoveBindings(tv);
			// The dotted path reads the AnfallsDatum property of the item's BO, and the shared
			// converter formats it.
			SetupTextViewBinding(tv, item, "BO.AnfallsDatum", cnv: _dateTimeCnv); 

			tv = convertView.FindViewById<TextView>(Resource.Id.AnlegerField);
			RemoveBindings(tv);
			SetupTextViewBinding(tv, item, "CreatedBy");

			var btn = convertView.FindViewById<Button>(Resource.Id.EditAnfallRow);
			RemoveBindings(btn);
			// The GlobalID passed as the command parameter tells the shared EditCommand which
			// record this row stands for; the ReiterCommand and DeleteCommand buttons below do the
			// same.
			SetupButtonBinding(btn, Logic.EditCommand, item.GlobalID);

			btn = convertView.FindViewById<Button>(Resource.Id.btnReiter);
			RemoveBindings(btn);
			SetupButtonBinding(btn, Logic.ReiterCommand, item.GlobalID);

			btn = convertView.FindViewById<Button>(Resource.Id.DeleteAnfallRow);
			RemoveBindings(btn);
			SetupButtonBinding(btn, Logic.DeleteCommand, item.GlobalID);

			// Each row button's enabled state follows its own flag on the item, so the three
			// buttons can be enabled or disabled independently.
			SetupViewEnabledBinding(convertView.FindViewById<Button>(Resource.Id.EditAnfallRow), item, "EditEnabled");
			SetupViewEnabledBinding(convertView.FindViewById<Button>(Resource.Id.btnReiter), item, "ReiterEnabled");
			SetupViewEnabledBinding(convertView.FindViewById<Button>(Resource.Id.DeleteAnfallRow), item, "DeleteEnabled");

			tv = convertView.FindViewById<TextView>(Resource.Id.EreignisDatumField);
			RemoveBindings(tv);
			SetupTextViewBinding(tv, item, "BO.EreignisDatum", cnv: _dateTimeCnv);
			// The value field is registered for property changes and string formatting. The label
			// beside it is customized through its own control ID, with a fixed default text.
			UICustMgr.CustomizeElement(this, tv, ControlID: "AnfallsleidenDialog", Element2: "_datumEreignis", regAsPropertyChange: true, regAsStringFormat: true);
			UICustMgr.CustomizeElement(this, convertView.FindViewById<TextView>(Resource.Id.EreignisDatumLabel), "AnfallsLeidenView_EreignisDatum", defaultText: "Ereignis Datum:", ScreenID: "AnfallsleidenDialog", Element: "cdotLabel1", regAsPropertyChange: false);

			tv = convertView.FindViewById<TextView>(Resource.Id.OrtField);
			RemoveBindings(tv);
			SetupTextViewBinding(tv, item, "BO.Ort");
			UICustMgr.CustomizeElement(this, tv, ControlID: "AnfallsleidenDialog", Element2: "tbAnfallsOrt", regAsPropertyChange: true, regAsStringFormat: true);
			UICustMgr.CustomizeElement(this, convertView.FindViewById<TextView>(Resource.Id.OrtLabel), "AnfallsLeidenView_Anfallsort", defaultText: "Anfallsort:", ScreenID: "AnfallsleidenDialog", Element: "lblAnfallsOrt", regAsPropertyChange: false);

			tv = convertView.FindViewById<TextView>(Resource.Id.AnfallstypField);
			RemoveBindings(tv);
			SetupTextViewBinding(tv, item, "AnfallsArtName");
			UICustMgr.CustomizeElement(this, tv, ControlID: "AnfallsleidenDialog", Element2: "cbAnfallsArt", regAsPropertyChange: true, regAsStringFormat: true);
			UICustMgr.CustomizeElement(this, convertView.FindViewById<TextView>(Resource.Id.AnfallstypLabel), "AnfallsLeidenView_Anfallsart", defaultText: "Anfallsart:", ScreenID: "AnfallsleidenDialog", Element: "lblAnfallsArt", regAsPropertyChange: false);

			// The view is returned whether it was reused or newly inflated, so the list can
			// recycle it for later rows.
			return convertView;
		}
	}
}
