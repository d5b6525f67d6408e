/*
 * Shows a searchable list of BezugsPersonBO records on Android for the BEZUGSPERSONEN view key,
 * using the BezugsPersonVL built in CreateViewLogic as the source of data and commands.
 * OnCreateRootView supplies the layout, OnCustomizeControls sets the search and no-data captions,
 * and OnCreateBindings ties the progress bar, refresh, add and document buttons, search box, list
 * and no-data label to that logic. Each row is drawn by RenderItem, which reuses recycled rows and
 * rebinds their open, edit and delete actions and text fields to the current item's GlobalID and
 * properties.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORRIVIK.Droid
{
	[Android.App.Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
	[Zendanix.Belmerel.Shared.ViewRegistration("BEZUGSPERSONEN", Zendanix.Belmerel.Shared.DeviceFormEnum.All, Zendanix.Belmerel.Shared.DevicePlatformEnum.Android)]
	public class BezugsPersonFragment : EDKMFragmentBase
	{
		private static Zendanix.Belmerel.Shared.DateTimeConverter _dateTimeCnv = new Zendanix.Belmerel.Shared.DateTimeConverter();
		private static Zendanix.Belmerel.Android.SolidColorConverter _colorCnv = new Zendanix.Belmerel.Android.SolidColorConverter();
		private static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();
		protected override Zendanix.Belmerel.Shared.ViewLogicBase CreateViewLogic()
		{
			return new BezugsPersonVL();
		}

		/// <summary>
		/// Narrows base.Logic to BezugsPersonVL; the cast only succeeds while base.Logic is the
		/// object returned by CreateViewLogic, so the two must change together.
		/// </summary>
		protected BezugsPersonVL Logic
		{
			get { return (BezugsPersonVL)base.Logic; }
		}

		protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
		{
			// With a null parent, the layout_ attributes on the layout's root element are not
			// resolved against the container here.
			return inflater.Inflate(Resource.Layout.BezugsPersonFragment, null);
		}
		protected override void OnCustomizeControls()
		{
			base.OnCustomizeControls();
			UICustMgr.CustomizeElement(this, base.FindViewById<View>(Resource.Id.bezugsPersonFragment_labelNodatafound), "Global_NoData", "(no data available)");
			UICustMgr.CustomizeElement(this, base.FindViewById<TextView>(Resource.Id.bezugsPersonFragment_labelSearch), "Global_Search", "Search:");
		}

		protected override void OnCreateBindings()
		{
			base.OnCreateBindings();
			// The spinner's visibility follows LongActionInProgress on the logic, so it shows
			// while the logic reports a long-running action.
			SetupViewVisibilityBinding(base.FindViewById<ProgressBar>(Resource.Id.bezugsPersonFragment_progressbar), Logic, "LongActionInProgress"); // No converter for CircularProgress (default conv probably works anyway)
			SetupButtonBinding(base.FindViewById<Button>(Resource.Id.bezugsPersonFragment_buttonRefresh), Logic.RefreshCommand);
			// The search box is tied to FullTextSearch on the logic, and the list bound below is
			// FilteredBezugsPersonList rather than an unfiltered list.
			SetupEditTextBinding(base.FindViewById<EditText>(Resource.Id.bezugsPersonFragment_editTextFilterBYNAME), Logic, "FullTextSearch");
			SetupButtonBinding(base.FindViewById<Button>(Resource.Id.bezugsPersonFragment_buttonAdd), Logic.AddCommand);
			SetupButtonBinding(base.FindViewById<Button>(Resource.Id.bezugsPersonFragment_btnExtDokumente), Logic.ExtDokumenteCommand);
			// Rows come from FilteredBezugsPersonList and are drawn by RenderItem. The logic
			// object and the CurrentBEZPERS name are passed the same way the property bindings
			// above pass theirs, which ties the list to that property.
			SetupListViewBinding<BezugsPersonBO>(base.FindViewById<ListView>(Resource.Id.bezugsPersonFragment_list), Logic.FilteredBezugsPersonList, RenderItem, Logic, "CurrentBEZPERS");
// Watches Count of the filtered list. A count of 0 shows the no-data label, and any other count,
// for example 3, hides it with Gone so it takes no room in the layout.
SetupSetterBinding<int, View>(this.FindViewById<View>(Resource.Id.bezugsPersonFragment_labelNodatafound), Logic.FilteredBezugsPersonList, "Count", (value, v) => { v.Visibility = value == 0 ? ViewStates.Visible : ViewStates.Gone; }, null);
		}
		/// <summary>
		/// Row renderer called by the list binding. convertView is either a recycled row from an
		/// earlier item or null, and the returned view is what the list shows at position.
		/// </summary>
		private View RenderItem(BezugsPersonBO item, int position, IEnumerable<BezugsPersonBO> items, View convertView, ViewGroup parent)
		{
			// Reuse views from list if available
			var view = convertView;
			if (view == null)
			{
				view = this.Activity.LayoutInflater.Inflate(Resource.Layout.BezugsPersonListItem, null);
			}
			// Remove existing bindings attached to the view
			this.RemoveBindings(view);
			// The RemoveBindings call before each Setup call matters because a recycled row would
			// otherwise still be tied to the GlobalID or properties of the item it showed before.
			SetupClickBinding<Guid>(view, Logic.OpenCommand, item.GlobalID);
			// Remove existing bindings attached to the edit button
			this.RemoveBindings(view.FindViewById<Button>(Resource.Id.bezugsPersonListItem_btnEdit));
			SetupClickBinding<Guid>(view.FindViewById<Button>(Resource.Id.bezugsPersonListItem_btnEdit), Logic.EditCommand, item.GlobalID);
			// Remove existing bindings attached to the delete button
			this.RemoveBindings(view.FindViewById<Button>(Resource.Id.bezugsPersonListItem_xbtnDelete));
			// Attach both the command and the command's parameter
			SetupButtonBinding<Guid>(view.FindViewById<Button>(Resource.Id.bezugsPersonListItem_xbtnDelete), Logic.DeleteCommand, item.GlobalID);
			TextView textView;
			textView = view.FindViewById<TextView>(Resource.Id.bezugsPersonListItem_lblText0);
			this.RemoveBindings(textView);
			// Text bindings target the item, not the logic, so each row shows the properties of
			// the BezugsPersonBO it was rendered for.
			this.SetupTextViewBinding(textView, item, "FullName");
			textView = view.FindViewById<TextView>(Resource.Id.bezugsPersonListItem_lblText1);
			this.RemoveBindings(textView);
			this.SetupTextViewBinding(textView, item, "CreatedInfo");
			// Value fields get a null key and null default text plus form and control names and
			// true. Their captions, on the following line, get a key, a default text and form and
			// control names.
			UICustMgr.CustomizeElement(this, textView, null, null, "BezugspersonenForm", "cdotGrid1", "ins_dte",true);
			UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.bezugsPersonListItem_labelCreated), "Global_Created", "Created:", "BezugspersonenForm", "cdotGrid1", "ins_dte");
			textView = view.FindViewById<TextView>(Resource.Id.bezugsPersonListItem_lblText);
			this.RemoveBindings(textView);
			this.SetupTextViewBinding(textView, item, "AngehorigeRolleName");
			UICustMgr.CustomizeElement(this, textView, null, null, "BezugspersonenDialog", "cbRolle",null,true);
			UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.bezugsPersonListItem_labelRolle), "BezugsPersonView_Rolle", "Rolle:", "BezugspersonenDialog", "cdotLabel6");
			textView = view.FindViewById<TextView>(Resource.Id.bezugsPersonListItem_lblText2);
			this.RemoveBindings(textView);
			this.SetupTextViewBinding(textView, item, "BezugName");
			UICustMgr.CustomizeElement(this, textView, null, null, "BezugspersonenDialog", "cbFunktion",null,true);
			UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.bezugsPersonListItem_labelFunktion), "BezugsPersonView_Funktion", "Funktion:", "BezugspersonenDialog", "lblFunktion");
			textView = view.FindViewById<TextView>(Resource.Id.bezugsPersonListItem_lblText3);
			this.RemoveBindings(textView);
			// The dotted path reads Mobiltelefon from the item's BO property instead of from the
			// item itself.
			this.SetupTextViewBinding(textView, item, "BO.Mobiltelefon");
			UICustMgr.CustomizeElement(this, textView, null, null, "BezugspersonenDialog", "tbHandy",null,true);
			UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.bezugsPersonListItem_labelHandy), "BezugsPersonView_Mobiltelefon", "Mobiltelefon:", "BezugspersonenDialog", "lblHandy");
			textView = view.FindViewById<TextView>(Resource.Id.bezugsPersonListItem_lblText8);
			this.RemoveBindings(textView);
			this.SetupTextViewBinding(textView, item, "AbwFromTo");
			UICustMgr.CustomizeElement(this, textView, null, null, "BezugspersonenDialog", "dtAbwesendVon",null,true);
			UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.bezugsPersonListItem_labelAbwVon), "BezugsPersonView_Abwesend", "Abwesend:", "BezugspersonenDialog", "lblAbwVon");
			textView = view.FindViewById<TextView>(Resource.Id.bezugsPersonListItem_lblText7);
			this.RemoveBindings(textView);
			this.SetupTextViewBinding(textView, item, "PrimaryPersonName");
			UICustMgr.CustomizeElement(this, textView, null, null, "BezugspersonenDialog", "chkPrimaer",null,true);
			UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.bezugsPersonListItem_labelPrimaer), "BezugsPersonView_PrimaryPerson", "Primärbezugsperson:", "BezugspersonenDialog", "chkPrimaer");
			return view;
		}
	}
}
