/*
 * Shows the phone layout of a searchable, refreshable list of SozDienstBO items held by a
 * SozDienstVL logic object, with refresh, add and list buttons and a progress bar bound to that
 * logic. Screen-level controls are bound once in OnCreateBindings. Each row is built in
 * RenderItem, which is called back by the list binding. Every row-level command receives the
 * item's GlobalID, so the logic acts on that item rather than on the current selection.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{
	[Activity(Label = "EDKMDroid.App",
		MainLauncher = false,
		Icon = "@drawable/applogo_icon",
		WindowSoftInputMode = SoftInput.StateUnchanged | SoftInput.AdjustPan)]

	[Zendanix.Belmerel.Shared.ViewRegistration("SOZDIENST", Zendanix.Belmerel.Shared.DeviceFormEnum.Phone, Zendanix.Belmerel.Shared.DevicePlatformEnum.Android)]
    public class SozDienstFragment_Phone : EDKMFragmentBase
	{
        /// <summary>
        /// The Logic property casts base.Logic to SozDienstVL, so this must keep returning that
        /// type or every Logic access throws InvalidCastException.
        /// </summary>
        protected override Zendanix.Belmerel.Shared.ViewLogicBase CreateViewLogic()
		{
            return new SozDienstVL();
        }

        protected SozDienstVL Logic { get { return (SozDienstVL)base.Logic; } }

		protected override Android.Views.View OnCreateRootView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container)
		{
			// With a null parent the inflater ignores the layout_* attributes on the layout's root
			// element.
			return inflater.Inflate(Resource.Layout.SozDienstListPhone, null);
		}

		protected override void OnCustomizeControls()
		{
			// The base customization runs first, then the no-data and search labels get their own
			// customization keys with fallback text.
			base.OnCustomizeControls();

			UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.TextViewNoData), "Global_NoData", "(no data available)");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.TextViewSearch), "Global_Search", "Search");
		}

		/// <summary>
		/// These converters are static, so every instance of this view and every row render reuses
		/// one converter each instead of allocating per row.
		/// </summary>
		static Zendanix.Belmerel.Shared.DateTimeConverter _dateTimeCnv = new Zendanix.Belmerel.Shared.DateTimeConverter();
		static Zendanix.Belmerel.Android.SolidColorConverter _colorCnv = new Zendanix.Belmerel.Android.SolidColorConverter();
		static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();

		protected override void OnCreateBindings()
		{
			base.OnCreateBindings();

			// The progress bar is shown or hidden by the logic's LongActionInProgress property.
			SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.LongActionProgressBar), Logic, "LongActionInProgress");

			SetupButtonBinding(FindViewById<Button>(Resource.Id.ButtonRefresh), Logic.RefreshCommand);
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.fsTextBox), Logic, "FullTextSearch");

			SetupButtonBinding(FindViewById<Button>(Resource.Id.buttonAdd), Logic.AddCommand);

			SetupButtonBinding(FindViewById<Button>(Resource.Id.ButtonList), Logic.ExtDokumenteCommand);
			// Rows are produced by RenderItem, and the selected row is written to
			// CurrentSOZDIENST; nameof keeps that property name in step with the logic class.
			SetupListViewBinding(FindViewById<ListView>(Resource.Id.listview), Logic.FilteredSozDienstList, RenderItem, Logic, nameof(Logic.CurrentSOZDIENST));

			// The no-data label follows the filtered list's Count: a search that leaves 0 items
			// shows it, and 3 items hide it with Gone, which also frees its space.
			SetupSetterBinding(FindViewById<View>(Resource.Id.TextViewNoData), Logic.FilteredSozDienstList, "Count", (int value, View v) =>
			{
				v.Visibility = value == 0 ? ViewStates.Visible : ViewStates.Gone;
			});
		}

		/// <summary>
		/// convertView may be a recycled row still bound to another item, so each control's
		/// bindings are removed before new ones are set.
		/// </summary>
		private Android.Views.View RenderItem(SozDienstBO item, int position, IEnumerable<SozDienstBO> items, Android.Views.View convertView, Android.Views.ViewGroup parent)
		{
			var rootView = convertView;
			if (rootView == null)
			{
				// A new row layout is inflated only when there is no recycled view to reuse.
				rootView = Activity.LayoutInflater.Inflate(Resource.Layout.SozDienstListItemPhone, null);
			}

			RemoveBindings(rootView);
			// Tapping anywhere on the row runs OpenCommand for this item's GlobalID.
			SetupClickBinding(rootView, Logic.OpenCommand, item.GlobalID);

			RemoveBindings(rootView.FindViewById<RelativeLayout>(Resource.Id.relativeLayoutSozDienst));
			// With no ReiterTyp the row uses the SolidColorForeground resource. Otherwise its
			// BO.Color is converted with "mild" and the UI culture's two-letter language code.
			SetupSetterBinding(rootView.FindViewById<RelativeLayout>(Resource.Id.relativeLayoutSozDienst), item, "ReiterTyp", (ReiterTypBO reiter, RelativeLayout ll) =>
			{
				if (reiter == null)
				{
					ll.SetBackgroundColor(Resources.GetColor(Resource.Color.SolidColorForeground));
				}
				else
				{
					ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
				}
			});

			// The reiter background binding for the avatar layout is set up after this line, so
			// any earlier binding left on the avatar view by a recycled row is removed first.
			RemoveBindings(rootView.FindViewById<RelativeLayout>(Resource.Id.relativeLayoutSozDienstAvatar));
			SetupSetterBinding(rootView.FindViewById<RelativeLayout>(Resource.Id.relativeLayoutSozDienstAvatar), item, "ReiterTyp", (ReiterTypBO reiter, RelativeLayout ll) =>
			{
				if (reiter == null)
				{
					ll.SetBackgroundColor(Resources.GetColor(Resource.Color.SolidColorForeground));
				}
				else
				{
					ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
				}
			});

			var cntl = rootView.FindViewById<TextView>(Resource.Id.TextViewSzBearbeitungsdatum);
			RemoveBindings(cntl);
			// The date text is formatted through the shared DateTimeConverter.
			SetupTextViewBinding(cntl, item, "BO.SozDienstDatum", _dateTimeCnv);

			cntl = rootView.FindViewById<TextView>(Resource.Id.textViewSzUSER);
			RemoveBindings(cntl);
			SetupTextViewBinding(cntl, item, "CreatedBy");

			RemoveBindings(rootView.FindViewById<Button>(Resource.Id.BtnEditit));
			// Edit, Reiter and Delete each get their command with this item's GlobalID. Their
			// enabled-state bindings follow all three removals, so no later RemoveBindings in this
			// method clears them.
			SetupButtonBinding(rootView.FindViewById<Button>(Resource.Id.BtnEditit), Logic.EditCommand, item.GlobalID);
			RemoveBindings(rootView.FindViewById<Button>(Resource.Id.BtnReiter));
			SetupButtonBinding(rootView.FindViewById<Button>(Resource.Id.BtnReiter), Logic.ReiterCommand, item.GlobalID);
			RemoveBindings(rootView.FindViewById<Button>(Resource.Id.BtnDelit));
			SetupButtonBinding(rootView.FindViewById<Button>(Resource.Id.BtnDelit), Logic.DeleteCommand, item.GlobalID);
			// Each button is enabled by its own flag on the item (EditEnabled, ReiterEnabled,
			// DeleteEnabled), independent of the command binding.
			SetupViewEnabledBinding(rootView.FindViewById<Button>(Resource.Id.BtnEditit), item, "EditEnabled");
			SetupViewEnabledBinding(rootView.FindViewById<Button>(Resource.Id.BtnReiter), item, "ReiterEnabled");
			SetupViewEnabledBinding(rootView.FindViewById<Button>(Resource.Id.BtnDelit), item, "DeleteEnabled");

			cntl = rootView.FindViewById<TextView>(Resource.Id.TextViewSzFromTo);
			RemoveBindings(cntl);
			SetupTextViewBinding(cntl, item, nameof(item.FromTo));
			// The value control is customized with null key and text but a dialog and field name.
			// Its label gets a key, fallback text and the matching dialog label name.
			UICustMgr.CustomizeElement(this, cntl, null, null, "SozialdienstDialog", "dtDatum");
			UICustMgr.CustomizeElement(this, rootView.FindViewById<TextView>(Resource.Id.labelTextViewSzFromTo), "SozDienstView_FromTo", "From / To:", "SozialdienstDialog", "lblDatum");

			cntl = rootView.FindViewById<TextView>(Resource.Id.textViewSzDauerWert);
			RemoveBindings(cntl);
			// A null Dauer shows an empty string rather than "0", and a value such as 45 shows
			// "45".
			SetupSetterBinding(cntl, item, "BO.Dauer", (int? dauer, TextView tv) =>
			{
				if (dauer.HasValue)
				{
					tv.Text = dauer.Value.ToString();
				}
				else
				{
					tv.Text = "";
				}
			});
			UICustMgr.CustomizeElement(this, cntl, null, null, "SozialdienstDialog", "numDauerWert");
			UICustMgr.CustomizeElement(this, rootView.FindViewById<TextView>(Resource.Id.labelTextViewSzDauerWert), "SozDienstView_Dauer", "Dauer / Wert:", "SozialdienstDialog", "lblDauerWert");

			cntl = rootView.FindViewById<TextView>(Resource.Id.textViewSzBetreung);
			RemoveBindings(cntl);
			// The care-type text comes from the item's SozDienstName rather than a BO field.
			SetupTextViewBinding(cntl, item, nameof(item.SozDienstName));
			UICustMgr.CustomizeElement(this, cntl, null, null, "SozialdienstDialog", "cbEreignis");
			UICustMgr.CustomizeElement(this, rootView.FindViewById<TextView>(Resource.Id.labelTextViewSzBetreung), "SozDienstView_SozDienst", "Betreuung:", "SozialdienstDialog", "lblEreignis");

			cntl = rootView.FindViewById<TextView>(Resource.Id.textViewSzBemerkung);
			RemoveBindings(cntl);
			SetupTextViewBinding(cntl, item, "BO.Bemerkung");
			UICustMgr.CustomizeElement(this, cntl, null, null, "SozialdienstDialog", "_tbBemerkung");
			UICustMgr.CustomizeElement(this, rootView.FindViewById<TextView>(Resource.Id.labelTextViewSzBemerkung), "SozDienstView_Bemerkung", "Bemerkung:", "SozialdienstDialog", "lblBemerkung");

			// The row returned here is either the recycled view or the freshly inflated one, now
			// bound to this item.
			return rootView;
		}
	}
}
