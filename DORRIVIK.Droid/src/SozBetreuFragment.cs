/*
 * Shows a list of SozBetreuBO entries from SozBetreuVL view logic and binds its screen controls to
 * that logic. The fragment creates the logic and inflates its layout. It then sets label texts and
 * binds the progress bar, refresh, search, add and document buttons, and the list view. The list
 * view is bound to FilteredSozBetreuList, and the selected row is tied to CurrentSOZBETREU.
 * RenderItem fills each row, reusing recycled views and passing the item's GlobalID to the row
 * commands.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;
using AndroidX.Fragment.App;
using DORRIVIK.Shared.VL;
using DORRIVIK.Shared;
using Zendanix.Belmerel.Mobile;
using System.Threading;

namespace DORRIVIK.Droid 
{
	[Activity (Label = "EDKMDroid.App", MainLauncher = false,
		Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
	[ViewRegistration("SOZBETREU", DeviceFormEnum.Phone | DeviceFormEnum.Tablet, DevicePlatformEnum.Android)]
	public class SozBetreuFragment : EDKMFragmentBase
	{

		protected override ViewLogicBase CreateViewLogic() => new SozBetreuVL();

		/// <summary>
		/// Casts base.Logic to SozBetreuVL; if it ever held another type, every Logic access in
		/// this class would throw InvalidCastException.
		/// </summary>
		protected SozBetreuVL Logic => (SozBetreuVL)base.Logic;

		/// <summary>
		/// The converters are static, so all fragment instances and all rows share one instance of
		/// each rather than creating one per row.
		/// </summary>
		static DateTimeConverter _dateTimeCnv = new DateTimeConverter();

		static SolidColorConverter _colorCnv = new SolidColorConverter();

		static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();

		/// <summary>
		/// Inflating with a null parent means the root's layout_ attributes are not resolved
		/// against the container.
		/// </summary>
		protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container) =>
			inflater.Inflate(Resource.Layout.SozBetreuView, null);

		protected override void OnCustomizeControls()
		{
			base.OnCustomizeControls();

			// Each call passes a customization key plus the default text shown for the element.
			UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.lblNoData), "Global_NoData", "(no data available)");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblSearch), "Global_Search", "Search");
		}

		protected override void OnCreateBindings()
		{
			base.OnCreateBindings();

			SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.pbLongActionProgress), Logic, nameof(Logic.LongActionInProgress));
			SetupButtonBinding(FindViewById<Button>(Resource.Id.btnRefresh), Logic.RefreshCommand);
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.edFullTextSearch), Logic, nameof(Logic.FullTextSearch));
			SetupButtonBinding(FindViewById<Button>(Resource.Id.addButton), Logic.AddCommand);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.openDocButton), Logic.ExtDokumenteCommand);

			// Rows come from RenderItem, and the list selection is kept in sync with
			// Logic.CurrentSOZBETREU.
			SetupListViewBinding(FindViewById<ListView>(Resource.Id.currentSozBetreuList), Logic.FilteredSozBetreuList, RenderItem, Logic, nameof(Logic.CurrentSOZBETREU));
			SetupSetterBinding(FindViewById<View>(Resource.Id.lblNoData), Logic.FilteredSozBetreuList, nameof(Logic.FilteredSozBetreuList.Count), (value, v) =>
			{
				// The empty-state label follows the filtered count: 0 shows it, and 3 hides it
				// with Gone so it takes no layout space.
				v.Visibility = value == 0 ? ViewStates.Visible : ViewStates.Gone;
			});

		}

		View RenderItem(SozBetreuBO item, int position, System.Collections.Generic.IEnumerable<SozBetreuBO> items, View convertView, ViewGroup parent)
		{
			View view = convertView;

			// A row is inflated only when the list has no recycled view to hand over.
			if (view == null)
				view = Activity.LayoutInflater.Inflate(Resource.Layout.CurrentSozBetreuItemView, null);

			// A recycled row still carries the previous item's bindings, so they are cleared
			// before the click is bound to this item's GlobalID.
			RemoveBindings(view);

			SetupClickBinding(view, Logic.OpenCommand, item.GlobalID);

			RemoveBindings(view.FindViewById<RelativeLayout>(Resource.Id.rlVisualReiter2));
			// Both colour bands follow the same ReiterTyp property. A null type falls back to the
			// DefaultBackground resource.
			SetupSetterBinding(view.FindViewById<RelativeLayout>(Resource.Id.rlVisualReiter2), item, nameof(SozBetreuBO.ReiterTyp),
				delegate (ReiterTypBO reiter, RelativeLayout ll)
				{

					if (reiter == null)
					{
						ll.SetBackgroundColor(Resources.GetColor(Resource.Color.DefaultBackground, null));
					}
					else
					{
						// The converter receives the "mild" argument and the current UI language
						// code, and its result is cast to an Android colour.
						ll.SetBackgroundColor((Android.Graphics.Color)_colorCnv.Convert(reiter.BO.Color, "mild", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
					}

				});

			RemoveBindings(view.FindViewById<RelativeLayout>(Resource.Id.rlVisualReiter));
			SetupSetterBinding(view.FindViewById<RelativeLayout>(Resource.Id.rlVisualReiter), item, nameof(SozBetreuBO.ReiterTyp),
				delegate (ReiterTypBO reiter, RelativeLayout ll)
				{

					if (reiter == null)
					{
						ll.SetBackgroundColor(Resources.GetColor(Resource.Color.DefaultBackground, null));
					}
					else
					{
						ll.SetBackgroundColor((Android.Graphics.Color)_colorCnv.Convert(reiter.BO.Color, "mild", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
					}

				});

			var tv = view.FindViewById<TextView>(Resource.Id.lblCreatedAt);
			// These RemoveBindings calls target the text view being bound next, not the whole row
			// view.
			RemoveBindings(tv);
			// A string path is used here instead of nameof, so a renamed BO property is not caught
			// at compile time.
			SetupTextViewBinding(tv, item, "BO.SozBetreuDatum", _dateTimeCnv);

			tv = view.FindViewById<TextView>(Resource.Id.lblCreatedBy);
			RemoveBindings(tv);
			SetupTextViewBinding(tv, item, nameof(item.CreatedBy));

			// Each button's old bindings are removed before its command is bound with this row's
			// GlobalID.
			RemoveBindings(view.FindViewById<Button>(Resource.Id.editButton));
			SetupButtonBinding(view.FindViewById<Button>(Resource.Id.editButton), Logic.EditCommand, item.GlobalID);

			RemoveBindings(view.FindViewById<Button>(Resource.Id.addReiterButton));
			SetupButtonBinding(view.FindViewById<Button>(Resource.Id.addReiterButton), Logic.ReiterCommand, item.GlobalID);

			RemoveBindings(view.FindViewById<Button>(Resource.Id.deleteButton));
			SetupButtonBinding(view.FindViewById<Button>(Resource.Id.deleteButton), Logic.DeleteCommand, item.GlobalID);

			// The enabled bindings are added after the removals above, so those removals cannot
			// drop them. If they were moved before the removals, they would be lost.
			SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.editButton), item, nameof(SozBetreuBO.EditEnabled));
			SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.addReiterButton), item, nameof(SozBetreuBO.ReiterEnabled));
			SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.deleteButton), item, nameof(SozBetreuBO.DeleteEnabled));

			tv = view.FindViewById<TextView>(Resource.Id.txtReiter);
			RemoveBindings(tv);
			SetupTextViewBinding(tv, item, nameof(item.SozBetreuName));
			UICustMgr.CustomizeElement(this, tv, null, null, "SozialbetrDialog", "cbEreignis", null, true);

			UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.lblReiter), "SozBetreuView_Betreuung", "Betreuung:", "SozialbetrDialog", "lblEreignis", null);

			tv = view.FindViewById<TextView>(Resource.Id.txtBemerkung);
			RemoveBindings(tv);
			// The comment text is read through the nested "BO.SozBetreuBemerkung" path, not
			// through a property on the item itself.
			SetupTextViewBinding(tv, item, "BO.SozBetreuBemerkung");
			UICustMgr.CustomizeElement(this, tv, null, null, "SozialbetrDialog", "tbEreignisKomm", null, true);

			UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.lblBemerkung), "SozBetreuView_SozBetreuBemerkung", "Kommentar zur Bemerkung:", "SozialbetrDialog", "lblEreignisKomm", null);

			tv = view.FindViewById<TextView>(Resource.Id.txtDauerWert);
			RemoveBindings(tv);
			SetupSetterBinding(tv, item, "BO.Dauer", delegate (int? dauer, TextView etv)
				{
					// A null Dauer is written as an empty string, so a recycled row never keeps
					// the previous item's value. For example, 45 shows "45" and null shows
					// nothing.
					if (dauer != null)
						etv.Text = dauer.Value.ToString();
					else
						etv.Text = "";
				});
			UICustMgr.CustomizeElement(this, tv, null, null, "SozialbetrDialog", "numDauerWert", null, true);
					
			UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.lblDauerWert), "SozBetreuView_Dauer", "Dauer / Wert:", "SozialbetrDialog", "lblDauerWert", null);
			// The same view is returned whether it was recycled or newly inflated, now bound to
			// the current item.
			return view;
		}
	}
}
