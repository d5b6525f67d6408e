/*
 * Shows a phone-sized list screen for Gesprache items and connects its controls to a GespracheVL
 * logic object. CreateViewLogic supplies that object, and the Logic property reads it back as a
 * GespracheVL for the binding code. OnCreateBindings ties the progress bar, search box, buttons
 * and list to properties and commands on the logic. RenderItem builds or reuses each list row,
 * clears that row's old bindings and binds it to the current item. The static converters are
 * shared by every instance and every row.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Content.Res;
using Android.Runtime;

using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;

namespace DORRIVIK.Droid
{
	/// <summary>
	/// AdjustPan pans the window instead of resizing it when the soft keyboard opens, and
	/// StateUnchanged leaves the keyboard's visibility as it was.
	/// </summary>
	[Activity (Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode=SoftInput.AdjustPan | SoftInput.StateUnchanged)]
	[ViewRegistration("GESPRACHE", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
	public class GespracheFragment_Phone : EDKMFragmentBase
	{
		protected override Zendanix.Belmerel.Shared.ViewLogicBase CreateViewLogic()
		{
			return new DORRIVIK.Shared.VL.GespracheVL();
		}

		/// <summary>
		/// The cast throws an InvalidCastException if the base logic is not a GespracheVL, so it
		/// depends on CreateViewLogic having returned that type.
		/// </summary>
		protected DORRIVIK.Shared.VL.GespracheVL Logic { get { return (DORRIVIK.Shared.VL.GespracheVL)base.Logic; } }

		protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
		{
			// A null root means the container is not used, so the layout's own root is returned
			// without attaching it to a parent.
			return inflater.Inflate(Resource.Layout.GespracheView,null);
		}
		protected override void OnCustomizeControls()
		{
			base.OnCustomizeControls();

			// The no-data hint and the search label get their texts from customization keys, with
			// the given defaults.
			UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.lblHint1), 
				"Global_NoData", "(no data available)",null,null,null,false,false);
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblSearchFulltext),
				"Global_Search", "Search",
				null, null, null, false, false);
		}

		/// <summary>
		/// These converters are static, so one instance serves every fragment and every row.
		/// </summary>
		static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
		static SolidColorConverter _colorCnv = new SolidColorConverter();
		static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();

		protected override void OnCreateBindings()
		{
			base.OnCreateBindings();

			// The progress bar's visibility follows the LongActionInProgress property on the
			// logic.
			SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.compProgressAction), Logic, "LongActionInProgress");
			SetupButtonBinding(FindViewById<Button>(Resource.Id.btnLoad), Logic.RefreshCommand);
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbSearchFulltext), Logic, "FullTextSearch");
			SetupButtonBinding(FindViewById<Button>(Resource.Id.btnAdd), Logic.AddCommand);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.btnExtFiles), Logic.ExtDokumenteCommand);
			// The list shows FilteredGespracheList, builds its rows with RenderItem and keeps the
			// chosen row in step with CurrentGESP.
			SetupListViewBinding<GespracheBO>(FindViewById<ListView>(Resource.Id.compGesprList), 
				Logic.FilteredGespracheList, RenderItem, Logic, "CurrentGESP");

			// The hint follows the filtered list's Count: with 0 items it is Visible, and with 3
			// items it is Gone.
			SetupSetterBinding(FindViewById<View>(Resource.Id.lblHint1), Logic.FilteredGespracheList, "Count",
				(int value, View v) => v.Visibility = value == 0 ? ViewStates.Visible : ViewStates.Gone);			

		}

		/// <summary>
		/// Called for each visible position, where convertView is either null or a recycled row
		/// that was last shown for a different item.
		/// </summary>
		private View RenderItem(GespracheBO item, int position, IEnumerable<GespracheBO> items, View convertView, ViewGroup parent)
		{
			View v = convertView;
			// A new row is inflated only when there is no recycled view to reuse.
			if (v == null)
			{
				v = Activity.LayoutInflater.Inflate(Resource.Layout.cmp_GespracheItem, null);
			}

			// A recycled row still holds bindings to its previous item, so they are removed first;
			// otherwise a click could run OpenCommand with the old GlobalID.
			RemoveBindings(v);
			SetupClickBinding(v, Logic.OpenCommand, item.GlobalID);

			RemoveBindings(v.FindViewById<RelativeLayout>(Resource.Id.comp_ReiterColor));
			// The color strip uses edkmBlue when ReiterTyp is null; otherwise it converts the tab
			// type's color with the "mild" variant and the UI language.
			SetupSetterBinding<ReiterTypBO, RelativeLayout>(v.FindViewById<RelativeLayout>(Resource.Id.comp_ReiterColor), 
				item, "ReiterTyp", (reiter,ll) =>
			{
					if (reiter == null)
						ll.SetBackgroundColor(Resources.GetColor(Resource.Color.edkmBlue, null));
					else
						ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild",
							Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
			});

			// The second strip repeats the same color rule, so both edges of the row always show
			// the same color.
			RemoveBindings(v.FindViewById<RelativeLayout>(Resource.Id.comp_ReiterColor2));
			SetupSetterBinding<ReiterTypBO, RelativeLayout>(v.FindViewById<RelativeLayout>(Resource.Id.comp_ReiterColor2), 
				item, "ReiterTyp", (reiter,ll) =>
			{
					if (reiter == null)
						ll.SetBackgroundColor(Resources.GetColor(Resource.Color.edkmBlue, null));
					else
						ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild",
							Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
			});

			TextView tvDate = v.FindViewById<TextView>(Resource.Id.comp_Datum);
			RemoveBindings(tvDate);
			// The date text passes through the shared DateTimeConverter.
			SetupTextViewBinding(tvDate, item, "BO.GespracheDatum", _dateTimeCnv);


			TextView tvSupp = v.FindViewById<TextView>(Resource.Id.comp_Betreuer);
			RemoveBindings(tvSupp);
			SetupTextViewBinding(tvSupp, item, "CreatedBy");

			RemoveBindings(v.FindViewById<Button>(Resource.Id.comp_Edit));
			SetupButtonBinding(v.FindViewById<Button>(Resource.Id.comp_Edit), Logic.EditCommand, item.GlobalID);
			RemoveBindings(v.FindViewById<Button>(Resource.Id.comp_Reiter));
			SetupButtonBinding(v.FindViewById<Button>(Resource.Id.comp_Reiter), Logic.ReiterCommand, item.GlobalID);
			RemoveBindings(v.FindViewById<Button>(Resource.Id.comp_Delete));
			SetupButtonBinding(v.FindViewById<Button>(Resource.Id.comp_Delete), Logic.DeleteCommand, item.GlobalID);

			// These enabled-state bindings share the buttons cleared above, so reusing a row drops
			// the old item's enabled state before the new one is added.
			SetupViewEnabledBinding(v.FindViewById<Button>(Resource.Id.comp_Edit), item, "EditEnabled");
			SetupViewEnabledBinding(v.FindViewById<Button>(Resource.Id.comp_Reiter), item, "ReiterEnabled");
			SetupViewEnabledBinding(v.FindViewById<Button>(Resource.Id.comp_Delete), item, "DeleteEnabled");

			TextView tvThemaName = v.FindViewById<TextView>(Resource.Id.comp_Thema);
			RemoveBindings(tvThemaName);
			SetupTextViewBinding(tvThemaName, item, "ThemaName");
			// Value fields pass no key or default text, only the dialog and control names, with
			// the first flag set to true; label fields below also pass a key and a default text,
			// with that flag set to false.
			UICustMgr.CustomizeElement(this, tvThemaName, null,null,
				"GespracheDialog", "_cbThema", null, true, false);
			UICustMgr.CustomizeElement(this, v.FindViewById<TextView>(Resource.Id.comp_ThemaLabel),
				"GespracheView_Thema", "Thema:",
				"GespracheDialog", "lblThema", null, false, false);


			TextView tvEischName = v.FindViewById<TextView>(Resource.Id.comp_Einschaetzung);
			RemoveBindings(tvEischName);
			SetupTextViewBinding(tvEischName, item, "EinschatzungName");
			UICustMgr.CustomizeElement(this, tvEischName, null, null,
				"GespracheDialog", "_cbEinschatzung", null, true, false);
			UICustMgr.CustomizeElement(this, v.FindViewById<TextView>(Resource.Id.comp_EinschaetzungLabel),
				"GespracheView_Einschatzung", "Einschätzung:",
				"GespracheDialog", "lblEinschatzung", null, false, false);

			TextView tvThemaBem = v.FindViewById<TextView>(Resource.Id.comp_ThemaBemerkung);
			RemoveBindings(tvThemaBem);
			SetupTextViewBinding(tvThemaBem, item, "BO.ThemaBemerkung");
			UICustMgr.CustomizeElement(this, tvThemaBem, null, null,
				"GespracheDialog", "_tbBemerkungThema", null, true, false);
			UICustMgr.CustomizeElement(this, v.FindViewById<TextView>(Resource.Id.comp_lblBemerkungThema),
				"GespracheView_BemerkungThema", "Bemerkung Thema:",
				"GespracheDialog", "lblBemekung", null, false, false);

			TextView tvLaenge = v.FindViewById<TextView>(Resource.Id.comp_Laenge);
			RemoveBindings(tvLaenge);
			// Dauer is a nullable int: 45 is shown as "45", and null clears the text to "".
			SetupSetterBinding<int?, TextView>(tvLaenge, item, "BO.Dauer",
				(dauer, tv) =>
			{
					if (dauer.HasValue)
						tv.Text = dauer.Value.ToString();
					else
						tv.Text = "";
			});
			UICustMgr.CustomizeElement(this, tvLaenge, null, null,
				"GespracheDialog", "_numDauerGes", null, true, false);
			UICustMgr.CustomizeElement(this, v.FindViewById<TextView>(Resource.Id.comp_DauerLabel),
				"GespracheView_Dauer", "Dauer:",
				"GespracheDialog", "cdotLabel7", null, false, false);

			TextView tvTN = v.FindViewById<TextView>(Resource.Id.comp_Teilnehmende);
			RemoveBindings(tvTN);
			SetupTextViewBinding(tvTN, item, "BO.Teilnehmende");
			UICustMgr.CustomizeElement(this, tvTN, null, null,
				"GespracheDialog","_txtTeilnehmende", null, true, false);
			UICustMgr.CustomizeElement(this, v.FindViewById<TextView>(Resource.Id.comp_TeilnehmendeLabel),
				"GespracheView_Teilnehmende", "Teilnehmende:",
				"GespracheDialog", "cdotLabel6", null, false, false);

			
			// The same view object that came in as convertView is returned when one was given, now
			// bound to this item.
			return v;
		}

	}   
}
