/*
 * Shows an Android list screen driven by a BwFachpersonVL view-logic object, with refresh, add and
 * external-documents buttons. A progress bar follows the logic's long-action flag, and an
 * empty-list label shows when the list has no entries. Each list row is built or recycled in
 * RenderItem and bound to its item's name, relation name and remark. Each row's click, edit and
 * delete actions pass that item's GlobalID to the matching logic command.
 */
using Android.App;
using Android.OS;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content;
using System;
using Zendanix.Belmerel.Android;
using DORRIVIK.Shared;
using AndroidX.Fragment.App;
using Zendanix.Belmerel.Shared;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{
	[ViewRegistration("FACHPERS")]
	[Activity(
		Label = "DORRIVIKDroid.App",
		MainLauncher = false,
		Icon = "@drawable/applogo_icon",
		WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
	public class BwFachpersonFragment : DORRIVIKFragmentBase
	{
		static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
		static SolidColorConverter _colorCnv = new SolidColorConverter();
		static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();

		protected override ViewLogicBase CreateViewLogic()
		{
			return new BwFachpersonVL();
		}

		/// <summary>
		/// The cast succeeds only while CreateViewLogic keeps returning a BwFachpersonVL, since
		/// base.Logic holds whatever that method created.
		/// </summary>
		protected BwFachpersonVL Logic => (BwFachpersonVL)base.Logic;

		protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
		{
			return inflater.Inflate(Resource.Layout.BwFachpersonLayout, null);
		}

		protected override void OnCustomizeControls()
		{
			base.OnCustomizeControls();

			// Applies UI customization under the key "Global_NoData", with "(no data available)"
			// as the fallback text for the empty-list label.
			this.UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.LoadingCommunicationLabel), "Global_NoData", "(no data available)", p_isTag: false);
		}

		protected override void OnCreateBindings()
		{
			base.OnCreateBindings();

			// The progress bar is shown or hidden as LongActionInProgress changes on the logic
			// object.
			this.SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.loadingProgressBar), (INotifyPropertyChanged)Logic, nameof(Logic.LongActionInProgress));
			this.SetupButtonBinding(FindViewById<Button>(Resource.Id.RefreshButton), Logic.RefreshCommand);
			this.SetupButtonBinding(FindViewById<Button>(Resource.Id.AddButton), Logic.AddCommand, false);
			this.SetupButtonBinding(FindViewById<Button>(Resource.Id.ExtDokumenteBtn), Logic.ExtDokumenteCommand, false);

			// Each entry is drawn through RenderItem, and the selected row is kept in sync with
			// CurrentBWFACHPERSON.
			this.SetupListViewBinding(FindViewById<ListView>(Resource.Id.BwFachpersonListView), Logic.BwFachpersonList,
				RenderItem, (INotifyPropertyChanged)Logic, nameof(Logic.CurrentBWFACHPERSON));

			// Watches the list's Count: with 0 entries the label is Visible, and with 3 entries it
			// is Gone.
			this.SetupSetterBinding(FindViewById<View>(Resource.Id.LoadingCommunicationLabel), (INotifyPropertyChanged)Logic.BwFachpersonList, nameof(Logic.BwFachpersonList.Count), (int value, View v) =>
			{
				v.Visibility = value == 0 ? ViewStates.Visible : ViewStates.Gone;
			}, null);
		}

		View RenderItem(BwFachpersonBO item, int position, IEnumerable<BwFachpersonBO> items, View convertView, ViewGroup parent)
		{
			// Android hands back recycled rows in convertView, so a reused row still carries the
			// bindings of the item it showed before.
			var row = convertView ?? Activity.LayoutInflater.Inflate(Resource.Layout.BwFachpersonItemLayout, null);
			// Clearing old bindings first stops a recycled row from still firing commands or
			// showing values for its previous item.
			RemoveBindings(row);

			// Tapping the row sends this item's GlobalID to OpenCommand.
			this.SetupClickBinding(row, this.Logic.OpenCommand, item.GlobalID);

			var textView = row.FindViewById<TextView>(Resource.Id.Name);
			RemoveBindings(textView);
			this.SetupTextViewBinding(textView, item, nameof(BwFachpersonBO.FachPersonName));
			RemoveBindings(row.FindViewById<Button>(Resource.Id.EditButton));
			this.SetupButtonBinding(row.FindViewById<Button>(Resource.Id.EditButton), this.Logic.EditCommand, item.GlobalID);
			RemoveBindings(row.FindViewById<Button>(Resource.Id.DeleteButton));
			this.SetupButtonBinding(row.FindViewById<Button>(Resource.Id.DeleteButton), this.Logic.DeleteCommand, item.GlobalID);
			// Edit and Delete are enabled per item from EditEnabled and DeleteEnabled, after their
			// command bindings were reset above.
			this.SetupViewEnabledBinding(row.FindViewById<Button>(Resource.Id.EditButton), item, nameof(BwFachpersonBO.EditEnabled));
			this.SetupViewEnabledBinding(row.FindViewById<Button>(Resource.Id.DeleteButton), item, nameof(BwFachpersonBO.DeleteEnabled));

			textView = row.FindViewById<TextView>(Resource.Id.BwFachpersonFachpBezug);
			RemoveBindings(textView);
			this.SetupTextViewBinding(textView, item, nameof(BwFachpersonBO.FachpBezugName));
			UICustMgr.CustomizeElement(this, textView, null, null, "BewohnerFachpersonenDialog", "cbFunktion", p_isTag: true);

			UICustMgr.CustomizeElement(this, row.FindViewById<TextView>(Resource.Id.FachpBezugLabel), "BwFachpersonView_FachpBezug", "Verhältnis / Funktion:", "BewohnerFachpersonenDialog", "lblFunktion");

			textView = row.FindViewById<TextView>(Resource.Id.BwFachpersonBO_Bemerkung);
			RemoveBindings(textView);
			// Binds through the nested path "BO.Bemerkung" on the item rather than a direct
			// property name.
			this.SetupTextViewBinding(textView, item, "BO.Bemerkung");
			UICustMgr.CustomizeElement(this, textView, null, null, "BewohnerFachpersonenDialog", "tbBemerkung", p_isTag: true);

			// Label texts come from customization keys, with the German defaults used when no
			// customized text exists.
			UICustMgr.CustomizeElement(this, row.FindViewById<TextView>(Resource.Id.BemerkungLabel), "BwFachpersonView_Bemerkung", "Bemerkung:", "BewohnerFachpersonenDialog", "lblBemerkung");
			return row;
		}
	}
}
