/*
 * Shows a searchable list of records held by an ArztBefundVL view logic and wires each row to that
 * logic's commands. The base fragment obtains the logic from CreateViewLogic, and every binding
 * here reads it through the Logic property. OnCreateBindings ties the progress bar, refresh,
 * search text, footer buttons and list to logic properties and commands. RenderItem then builds or
 * reuses each row and binds its fields, colours and buttons to one ArztBefundBO, passing that
 * item's GlobalID to the row commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Timers;
using Android.App;
using Android.Runtime;
using Android.Content;
using Android.Content.Res;
using Android.Net;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using AndroidX.AppCompat.App;

using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Android;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using Newtonsoft.Json.Linq;

namespace DORRIVIK.Droid
{
	[Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateHidden)]
	[ViewRegistration("ARZTDIAG", DeviceFormEnum.All, DevicePlatformEnum.All)]
	public class ArztBefundFragment : EDKMFragmentBase
	{
		/// <summary>
		/// Static, so one instance of each converter serves every row of every instance of this
		/// fragment.
		/// </summary>
		private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
		private static SolidColorConverter _colorCnv = new SolidColorConverter();
		private static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();


		public ArztBefundFragment()
		{
		}
		protected override ViewLogicBase CreateViewLogic()
		{
			return new ArztBefundVL();
		}
		/// <summary>
		/// The cast holds because CreateViewLogic returns an ArztBefundVL; any other logic type
		/// would make this getter throw InvalidCastException.
		/// </summary>
		protected ArztBefundVL Logic
		{
			get
			{
				return (ArztBefundVL)base.Logic;
			}
		}

		protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
		{
			// Inflated with no parent, so the layout's root layout_* attributes are not resolved
			// against the container.
			View view = inflater.Inflate(Resource.Layout.ArztBefundView, null);

			return view;
		}

		protected override void OnCustomizeControls()
		{
			base.OnCustomizeControls();
			UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.tvNoDataAvailable), "Global_NoData", "(no data available)");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.ArztBefundViewTvFulltextsearch), "Global_Search", "Search");
		}

		protected override void OnCreateBindings()
		{
			base.OnCreateBindings();
			SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.ProgressBar), Logic, "LongActionInProgress");
			SetupButtonBinding(FindViewById<Button>(Resource.Id.ArztBefundViewBtnRefresh), Logic.RefreshCommand);
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.ArztBefundViewEdtFulltextsearch), Logic, "FullTextSearch");
			SetupButtonBinding(FindViewById<Button>(Resource.Id.FooterAddBtn), Logic.AddCommand);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.FooterExtDokBtn), Logic.ExtDokumenteCommand);

			// Rows come from RenderItem over the logic's filtered list, and the list's current
			// item is tied to the logic's CurrentARZTBEFUND property.
			SetupListViewBinding<ArztBefundBO>(FindViewById<ListView>(Resource.Id.ArztBefundViewLstDiagnosen), Logic.FilteredArztBefundList, RenderItem, Logic, "CurrentARZTBEFUND", runBindingForEachRenderedItem: false);
			SetupSetterBinding<int, View>(FindViewById<View>(Resource.Id.tvNoDataAvailable), Logic.FilteredArztBefundList, "Count",
					(value, v) =>
					{
						// Count drives the empty notice: for example, a search that filters every
						// entry out gives 0 and shows it, while 3 entries hide it with Gone so it
						// takes no space.
						v.Visibility = (value == 0) ? ViewStates.Visible : ViewStates.Gone;
					}
				);
			}

		private View RenderItem(DORRIVIK.Shared.ArztBefundBO item, int position, IEnumerable<DORRIVIK.Shared.ArztBefundBO> items, View convertView, ViewGroup parent)
		{
			// ListView hands back recycled rows through convertView, so a fresh row is inflated
			// only when there is none to reuse.
			View v = convertView ??
				Activity.LayoutInflater.Inflate(Resource.Layout.ArztBefundRowView, null);
			// A reused row still carries the previous item's bindings; without clearing them, a
			// tap could send the old item's GlobalID and its fields would keep following the old
			// item.
			RemoveBindings(v);

			SetupClickBinding(v, Logic.OpenCommand, item.GlobalID);

			RemoveBindings(v.FindViewById<RelativeLayout>(Resource.Id.CVEvaluationView_ReiterColorBar));
			// Both colour areas use the same ReiterTyp colour. A null ReiterTyp sets transparent
			// explicitly so a recycled row does not keep the previous item's colour.
			SetupSetterBinding(v.FindViewById<RelativeLayout>(Resource.Id.CVEvaluationView_ReiterColorBar), item, "ReiterTyp",
				(ReiterTypBO reiter, RelativeLayout ll) =>
				{
					if (reiter == null)
						ll.SetBackgroundColor(Resources.GetColor(Resource.Color.transparent, null));
					else
						ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
				}
			);

			RemoveBindings(v.FindViewById<RelativeLayout>(Resource.Id.rlReiterTyp));
			SetupSetterBinding(v.FindViewById<RelativeLayout>(Resource.Id.rlReiterTyp), item, "ReiterTyp",
				(ReiterTypBO reiter, RelativeLayout ll) =>
				{
					if (reiter == null)
						ll.SetBackgroundColor(Resources.GetColor(Resource.Color.transparent, null));
					else
						ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
				}
			);

			TextView tv = v.FindViewById<TextView>(Resource.Id.ArztBefundViewItemLblDATUM);
			RemoveBindings(tv);
			SetupTextViewBinding(tv, item, "BO.ArztBefundDatum", _dateTimeCnv);

			tv = v.FindViewById<TextView>(Resource.Id.tvArztBefundBenutzer);
			RemoveBindings(tv);
			SetupTextViewBinding(tv, item, "CreatedBy");

			RemoveBindings(v.FindViewById<Button>(Resource.Id.ArztBefundViewBtnEdit));
			// Each row button sends this item's GlobalID as the command parameter, so the logic
			// knows which record to edit, retag or delete.
			SetupButtonBinding(v.FindViewById<Button>(Resource.Id.ArztBefundViewBtnEdit), Logic.EditCommand, item.GlobalID);

			RemoveBindings(v.FindViewById<Button>(Resource.Id.ArztBefundViewBtnReiter));
			SetupButtonBinding(v.FindViewById<Button>(Resource.Id.ArztBefundViewBtnReiter), Logic.ReiterCommand, item.GlobalID);

			RemoveBindings(v.FindViewById<Button>(Resource.Id.ArztBefundViewBtnDelete));
			SetupButtonBinding(v.FindViewById<Button>(Resource.Id.ArztBefundViewBtnDelete), Logic.DeleteCommand, item.GlobalID);

			// These enabled bindings need no separate RemoveBindings because the calls just above
			// already cleared the same buttons.
			SetupViewEnabledBinding(v.FindViewById<Button>(Resource.Id.ArztBefundViewBtnEdit), item, "EditEnabled");
			SetupViewEnabledBinding(v.FindViewById<Button>(Resource.Id.ArztBefundViewBtnReiter), item, "ReiterEnabled");
			SetupViewEnabledBinding(v.FindViewById<Button>(Resource.Id.ArztBefundViewBtnDelete), item, "DeleteEnabled");

			tv = v.FindViewById<TextView>(Resource.Id.tvArztBefundFachperson);
			RemoveBindings(tv);
			SetupTextViewBinding(tv, item, "FachPersonName");
			// The value view gets no text key of its own and is customised through its dialog
			// field, while the label below gets a text key and a default caption.
			UICustMgr.CustomizeElement(this, tv, null, null, "ArztDiagDialog", "cbFachperson", null, true);
			UICustMgr.CustomizeElement(this, v.FindViewById<TextView>(Resource.Id.tvArztBefundFachpersonLabel), "ArztBefundView_Arzt", "Arzt:", "ArztDiagDialog", "lblFachperson");

			tv = v.FindViewById<TextView>(Resource.Id.tvArztBefundAbgesetztDatum);
			RemoveBindings(tv);
			// The explicit object type argument lets the date converter format AbgesetztDatum the
			// same way as the row date.
			SetupTextViewBinding<object>(tv, item, "AbgesetztDatum", _dateTimeCnv);
			UICustMgr.CustomizeElement(this, tv, null, null, "ArztDiagForm", "cdotGrid1", "abgesetzt_id", true);
			UICustMgr.CustomizeElement(this, v.FindViewById<TextView>(Resource.Id.tvArztBefundAbgesetztDatumLabel), "ArztBefundView_AbgesetztDatum", "Abgesetzt Datum:", "ArztDiagForm", "cdotGrid1", "abgesetzt_id");

			tv = v.FindViewById<TextView>(Resource.Id.tvArztBefundBefund);
			RemoveBindings(tv);
			SetupTextViewBinding(tv, item, "BefundName");
			UICustMgr.CustomizeElement(this, tv, null, null, "ArztDiagDialog", "cbBefund", null, true);
			UICustMgr.CustomizeElement(this, v.FindViewById<TextView>(Resource.Id.tvArztBefundBefundLabel), "ArztBefundView_Befund", "Befund:", "ArztDiagDialog", "lblBefund");
			tv = v.FindViewById<TextView>(Resource.Id.tvArztBefundBefundKom);
			RemoveBindings(tv);
			SetupTextViewBinding(tv, item, "BO.BefundBemerkung");
			UICustMgr.CustomizeElement(this, tv, null, null, "ArztDiagDialog", "tbBefundKomm", null, true);
			UICustMgr.CustomizeElement(this, v.FindViewById<TextView>(Resource.Id.tvArztBefundBefundKomLabel), "ArztBefundView_BefundBemerkung", "Kommentar zum Befund:", "ArztDiagDialog", "lblBefundKomm");

			return v;
		}

	}
}
