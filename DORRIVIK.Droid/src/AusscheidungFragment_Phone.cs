/*
 * Phone list screen for Ausscheidung records. It creates an AusscheidungVL as its view logic,
 * inflates the layout and sets the text of two static labels. It then binds the progress bar,
 * search box, toolbar buttons and list to that logic. Each list row is filled by RenderAussPItem,
 * which reuses a recycled row view, clears its old bindings and binds it to the current item, so
 * no row keeps reacting to an earlier item. The empty-list placeholder is shown or hidden
 * according to the filtered list's Count.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Mobile;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using System;
using System.Collections.Generic;
using System.Text;
using AndroidX.Fragment.App;

namespace DORRIVIK.Droid
{
	[Activity(Label = "EDKMDroid.App", Icon = "@drawable/applogo_icon", MainLauncher = false, WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
	[ViewRegistrationAttribute("AUSSCHEIDUNG",DeviceFormEnum.Phone,DevicePlatformEnum.Android)]
	public class AusscheidungFragment_Phone : EDKMFragmentBase
	{
		/// <summary>
		/// The three converters are static, so they are created once and shared by every fragment
		/// instance and every rendered row.
		/// </summary>
		private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
		private static SolidColorConverter _colorCnv = new SolidColorConverter();
		private static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();

		protected override ViewLogicBase CreateViewLogic()
		{
			return new AusscheidungVL();
		}

		/// <summary>
		/// The cast only holds because CreateViewLogic returns an AusscheidungVL; the two must be
		/// changed together.
		/// </summary>
		protected AusscheidungVL Logic
		{
			get
			{
				return (AusscheidungVL)base.Logic;
			}
		}

		protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
		{
			return inflater.Inflate(Resource.Layout.AusscheidungFragment_Phone, null);
		}

		protected override void OnCustomizeControls()
		{
			base.OnCustomizeControls();
			// Each static label gets a customization key and a default text; the later arguments
			// stay null or false for these screen-level labels.
			UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.EmptyList), "Global_NoData", "(no data available)", null, null, null,
				false, false);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblSearch), "Global_Search", "Search", null, null, null,
				false, false);
		}
		protected override void OnCreateBindings()
		{
			base.OnCreateBindings();
			this.SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.WaiterProgress), Logic, "LongActionInProgress");
			this.SetupButtonBinding(FindViewById<Button>(Resource.Id.RefreshCommand), Logic.RefreshCommand);
			this.SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbSearch), Logic, "FullTextSearch");
			this.SetupButtonBinding(FindViewById<Button>(Resource.Id.AddCommand), Logic.AddCommand);
			this.SetupButtonBinding(FindViewById<Button>(Resource.Id.DocMgrCommand), Logic.ExtDokumenteCommand);
			// Rows are produced by RenderAussPItem from FilteredAusscheidungList, and the selected
			// row is written back to the logic's CurrentAUSSCH property.
			this.SetupListViewBinding(FindViewById<Android.Widget.ListView>(Resource.Id.AusscheidungList), Logic.FilteredAusscheidungList, RenderAussPItem, Logic, "CurrentAUSSCH");
			// The placeholder follows the list's Count: a Count of 0 makes it Visible, and a Count
			// of 3 makes it Gone.
			this.SetupSetterBinding<int, View>(FindViewById<View>(Resource.Id.EmptyList), Logic.FilteredAusscheidungList, "Count",(Value, v) => { v.Visibility = Value == 0 ? ViewStates.Visible : ViewStates.Gone; },null);
		}
		private Android.Views.View RenderAussPItem(AusscheidungBO item, int position, IEnumerable<AusscheidungBO> items, Android.Views.View convertView, ViewGroup parent)
		{
			// Android passes back a row that has scrolled off screen as convertView, so a row is
			// inflated only when there is none to reuse.
			View v = convertView;
			if (v == null)
			{
				v = ((Activity)this.Activity).LayoutInflater.Inflate(Resource.Layout.AusscheidungListItem_Phone, null);
			}
			// This clears the recycled row's own bindings before the click is bound to this item's
			// GlobalID. Without it, tapping the row could also fire OpenCommand for the item it
			// showed before.
			RemoveBindings(v);
			SetupClickBinding(v, Logic.OpenCommand, item.GlobalID);
			// Child views are cleared one by one before each gets its own binding, for the same
			// recycling reason.
			RemoveBindings(v.FindViewById<RelativeLayout>(Resource.Id.StateColor1));
			// Both colour stripes follow the item's ReiterTyp. A null ReiterTyp paints them
			// transparent; otherwise its colour is converted with the "mild" variant and the
			// current UI language.
			this.SetupSetterBinding<ReiterTypBO, RelativeLayout>(v.FindViewById<RelativeLayout>(Resource.Id.StateColor1), item, "ReiterTyp", (ReiterTyp, ll) =>
			{
				if (ReiterTyp == null)
				{
					ll.SetBackgroundColor(Resources.GetColor(Resource.Color.transparent));
				}
				else
				{
					ll.SetBackgroundColor(_colorCnv.Convert(ReiterTyp.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
				}
			}, null);
			RemoveBindings(v.FindViewById<RelativeLayout>(Resource.Id.StateColor2));
			this.SetupSetterBinding<ReiterTypBO, RelativeLayout>(v.FindViewById<RelativeLayout>(Resource.Id.StateColor2), item, "ReiterTyp", (ReiterTyp, ll) =>
			{
				if (ReiterTyp == null)
				{
					ll.SetBackgroundColor(Resources.GetColor(Resource.Color.transparent));
				}
				else
				{
					ll.SetBackgroundColor(_colorCnv.Convert(ReiterTyp.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
				}
			}, null);

			TextView label = v.FindViewById<TextView>(Resource.Id.ADatumLabel);
			RemoveBindings(label);
			// The date is shown through the shared _dateTimeCnv.
			this.SetupTextViewBinding(label, item, "BO.AusscheidungDatum", _dateTimeCnv);
			label = v.FindViewById<TextView>(Resource.Id.Name);
			RemoveBindings(label);
			this.SetupTextViewBinding(label, item, "CreatedBy");
			RemoveBindings(v.FindViewById<Button>(Resource.Id.EditCommand));
			this.SetupButtonBinding(v.FindViewById<Button>(Resource.Id.EditCommand), Logic.EditCommand, item.GlobalID);
			RemoveBindings(v.FindViewById<Button>(Resource.Id.ReiterCommand));
			this.SetupButtonBinding(v.FindViewById<Button>(Resource.Id.ReiterCommand), Logic.ReiterCommand, item.GlobalID);
			RemoveBindings(v.FindViewById<Button>(Resource.Id.DeleteCommand));
			this.SetupButtonBinding(v.FindViewById<Button>(Resource.Id.DeleteCommand), Logic.DeleteCommand, item.GlobalID);
			// The enabled bindings come after the RemoveBindings calls on the same buttons above;
			// if they came before, they would be cleared again.
			this.SetupViewEnabledBinding(v.FindViewById<Button>(Resource.Id.EditCommand), item, "EditEnabled");
			this.SetupViewEnabledBinding(v.FindViewById<Button>(Resource.Id.DeleteCommand), item, "DeleteEnabled");
			this.SetupViewEnabledBinding(v.FindViewById<Button>(Resource.Id.ReiterCommand), item, "ReiterEnabled");
			label = v.FindViewById<TextView>(Resource.Id.Ausscheidungsart);
			RemoveBindings(label);
			this.SetupTextViewBinding(label, item, "AusscheidungartName");
			// Value labels get dialog and control names with the flag set to true, while their
			// caption labels get a key and default text with the flag set to false.
			UICustMgr.CustomizeElement(this, label, null, null, "AusscheidungDialog", "cbArt", null, true, false);
			UICustMgr.CustomizeElement(this, v.FindViewById<TextView>(Resource.Id.lblArt), "AusscheidungView_Ausscheidungsart", "Ausscheidungsart:", "AusscheidungDialog", "lblArt", null, false, false);
			label = v.FindViewById<TextView>(Resource.Id.AusscheidungsartBemerkung);
			RemoveBindings(label);
			this.SetupTextViewBinding(label, item, "BO.AusscheidungartBemerkung");
			UICustMgr.CustomizeElement(this, label, null, null, "AusscheidungDialog", "tbArtKomm", null, true, false);
			UICustMgr.CustomizeElement(this, v.FindViewById<TextView>(Resource.Id.lblArtKomm), "AusscheidungView_AusscheidungsartBemerkung", "Kommentar zur Ausscheidungsart:", "AusscheidungDialog", "lblArtKomm", null, false, false);
			label = v.FindViewById<TextView>(Resource.Id.AusscheidungsBemerkung);
			RemoveBindings(label);
			this.SetupTextViewBinding(label, item, "AusscheidungBemerkungName");
			UICustMgr.CustomizeElement(this, label, null, null, "AusscheidungDialog", "cbBemerkung", null, true, false);
			UICustMgr.CustomizeElement(this, v.FindViewById<TextView>(Resource.Id.lblBemerkung), "AusscheidungView_Ausscheidungsbemerkung", "Bemerkung:", "AusscheidungDialog", "lblBemerkung", null, false, false);
			label = v.FindViewById<TextView>(Resource.Id.AusscheidungBemerkungBemerkung);
			RemoveBindings(label);
			this.SetupTextViewBinding(label, item, "BO.AusscheidungBemerkung");
			UICustMgr.CustomizeElement(this, label, null, null, "AusscheidungDialog", "tbBemerkungKomm", null, true, false);
			UICustMgr.CustomizeElement(this, v.FindViewById<TextView>(Resource.Id.lblBemerkungKomm), "AusscheidungView_AusscheidungsBemerkungBemerkung", "Kommentar zur Bemerkung:", "AusscheidungDialog", "lblBemerkungKomm", null, false, false);
			return v;
		}
	}
}
