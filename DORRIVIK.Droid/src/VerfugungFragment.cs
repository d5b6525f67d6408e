/*
 * Shows one list of directive records and one filtered list of external documents, both read from
 * a VerfugungVL view-logic object that CreateViewLogic supplies. OnCreateRootView inflates the
 * screen. OnCustomizeControls applies customized captions. OnCreateBindings ties inputs, buttons,
 * progress and empty-list hints to logic properties and commands. Each list row is drawn by
 * RenderItem or RenderExtDokItem, which rebind a reused or new row view to its item. The Edit and
 * Delete buttons act on the first directive in the list, picked at click time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Mobile;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;

using BaseView = DORRIVIK.Droid.EDKMFragmentBase;

namespace DORRIVIK.Droid
{
	[Zendanix.Belmerel.Shared.ViewRegistration("VERFDOC", DeviceFormEnum.Phone | DeviceFormEnum.Tablet, DevicePlatformEnum.Android)]
	[Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged )]
	public class VerfugungFragment : BaseView
	{
		/// <summary>
		/// Static, so every fragment instance shares one date converter; the row renderers use it
		/// to format date properties for display.
		/// </summary>
		static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
		static SolidColorConverter _colorCnv  = new SolidColorConverter();
		static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();

		protected override ViewLogicBase CreateViewLogic() 
		{
			return new VerfugungVL();
		}

		/// <summary>
		/// Casts the base logic to VerfugungVL, so it relies on CreateViewLogic having returned
		/// that type; any other type would throw InvalidCastException on first access.
		/// </summary>
		protected VerfugungVL Logic
		{
			get
			{
				return (VerfugungVL)base.Logic;
			}
		}

		protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
		{
			// Inflated with a null parent, so layout parameters declared on the layout's root
			// element are not applied by the inflater.
			return inflater.Inflate(Resource.Layout.VerfugungView, null);
		}

		protected override void OnCustomizeControls() 
		{
			base.OnCustomizeControls();

			// Both empty-list hints use the same customization key and default text, so one
			// customization entry changes both.
			UICustMgr.CustomizeElement(this, FindViewById(Resource.Id.textNoData), "Global_NoData", "(no data available)");
			UICustMgr.CustomizeElement(this, FindViewById(Resource.Id.textNoData2), "Global_NoData", "(no data available)");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.textVerfuegung), "VerfugungView_Verfugung", "Verfügung");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.textDokumente), "VerfugungView_Dokumente", "Dokumente");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.textSearch), "Global_Search", "Search");
		}

		protected override void OnCreateBindings() 
		{
			base.OnCreateBindings();

			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtSearch), Logic, "FullTextSearch");
			SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.pbLong), Logic, "LongActionInProgress");

			SetupButtonBinding(FindViewById<Button>(Resource.Id.RefreshDocbutton), Logic.RefreshExDokCommand);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.RefreshVerfugungButton), Logic.RefreshVerfCommand);

			// The selected row is written back to CurrentVERFUGUNG; the document list below does
			// the same with CurrentEXTDOK.
			SetupListViewBinding(FindViewById<ListView>(Resource.Id.listVerfugung), Logic.VerfugungList, RenderItem, Logic, "CurrentVERFUGUNG", false);
			SetupListViewBinding(FindViewById<ListView>(Resource.Id.DokumentList), Logic.FilteredExtDokumentList, RenderExtDokItem, Logic, "CurrentEXTDOK", false);
			// The hint tracks the list's Count: with Count 0 it is Visible, with Count 3 it is
			// Gone, and it updates as the count changes.
			SetupSetterBinding(FindViewById<View>(Resource.Id.textNoData), Logic.VerfugungList, "Count", (System.Int32 value, View v) => v.Visibility = (value == 0) ? ViewStates.Visible : ViewStates.Gone);
			SetupSetterBinding(FindViewById<View>(Resource.Id.textNoData2), Logic.FilteredExtDokumentList, "Count", (System.Int32 value, View v) => v.Visibility = (value == 0) ? ViewStates.Visible : ViewStates.Gone);

			// Edit and Delete use plain click handlers rather than command bindings because the
			// target id is computed from the list at the moment of the click.
			FindViewById<Button>(Resource.Id.Editbutton).Click += Editbutton_Click;
			FindViewById<Button>(Resource.Id.Deletebutton).Click += Deletebutton_Click;
			
			var previewButton = FindViewById<Button>(Resource.Id.Previewbutton);
			SetupButtonBinding(previewButton, Logic.VerfPreviewCommand);
			// Preview is enabled only while HasContentInLocalDB is true; the button is looked up
			// again by the same id that was used on the line above.
			SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.Previewbutton), this.Logic, nameof(this.Logic.HasContentInLocalDB));
			// The enabled state follows the nested path DeleteCommand.Enabled, so the command
			// itself decides when Delete can be pressed.
			SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.Deletebutton), this.Logic, "DeleteCommand.Enabled");

			SetupButtonBinding(FindViewById<Button>(Resource.Id.btPlus), Logic.AddExDokCommand);
			// Like Delete, the add button's enabled state comes from its command's Enabled
			// property.
			SetupViewEnabledBinding(FindViewById<Button>(Resource.Id.btPlus), this.Logic, "AddExDokCommand.Enabled");
		}

		/// <summary>
		/// Targets only the first directive in the list. On an empty list Guid.Empty goes to
		/// CanExecute, and the command runs only if CanExecute accepts that id.
		/// </summary>
		private void Deletebutton_Click(object sender, EventArgs e) 
		{
			var id = Guid.Empty;
			if(Logic.VerfugungList.Count>0){
				id = Logic.VerfugungList.ElementAt(0).GlobalID;
			}
			if(Logic.DeleteCommand.CanExecute(id)) {
				Logic.DeleteCommand.Execute(id);
			}
		}

		/// <summary>
		/// Same id choice as Deletebutton_Click: first entry's GlobalID, or Guid.Empty when the
		/// list is empty, gated by CanExecute.
		/// </summary>
		private void Editbutton_Click(object sender, EventArgs e) 
		{
			var id = Guid.Empty;
			if(Logic.VerfugungList.Count>0){
				id = Logic.VerfugungList.ElementAt(0).GlobalID;
			}
			if(Logic.EditCommand.CanExecute(id)) {
				Logic.EditCommand.Execute(id);
			}
		}



		/// <summary>
		/// Reuses convertView when the list passes one, else inflates a new row. A reused row still
		/// carries bindings to the item it showed before, so each text view has them removed before
		/// it is bound to the new item. Otherwise changes on the old item would still write into
		/// this row.
		/// </summary>
		private View RenderItem(VerfugungBO item, int position, IEnumerable<VerfugungBO> items, View convertView, ViewGroup parent)
		{
			View v = convertView ?? Activity.LayoutInflater.Inflate(Resource.Layout.Verfuegung_List_Row, null);
		
			// Clicking the row runs OpenCommand with this item's GlobalID.
			SetupClickBinding(v, Logic.OpenCommand, item.GlobalID);
			
			TextView textView = v.FindViewById<TextView>(Resource.Id.tvVon);
			RemoveBindings(textView);
			// Paths starting with "BO." bind through the item's BO property; this date passes
			// through the shared converter.
			SetupTextViewBinding<object>(textView, item, "BO.Von", _dateTimeCnv);

			textView = v.FindViewById<TextView>(Resource.Id.tvCreatedBy);
			RemoveBindings(textView);
			SetupTextViewBinding(textView, item, nameof(item.CreatedBy));

			textView = v.FindViewById<TextView>(Resource.Id.tvToVon);
			RemoveBindings(textView);
			SetupTextViewBinding(textView, item, nameof(item.FromTo));
			// Ties the field to the customization entry of the matching control alias in
			// Verfuegung2Dialog and shows it read-only. The label on the next line takes its
			// caption from the same dialog.
			UICustMgr.CustomizeElement(this, textView, activeFormAlias: "Verfuegung2Dialog", ctrlAlias: "dtVon", readOnly: true);
			UICustMgr.CustomizeElement(this, v.FindViewById<TextView>(Resource.Id.lblToVon), "VerfugungView_FromTo", "Von - Bis:", "Verfuegung2Dialog", "lblVon");

			textView = v.FindViewById<TextView>(Resource.Id.tvReanimation);
			RemoveBindings(textView);
			SetupTextViewBinding(textView, item, nameof(item.ReanimationName)); 
			UICustMgr.CustomizeElement(this, textView, activeFormAlias: "Verfuegung2Dialog", ctrlAlias: "cbReanimation", readOnly: true);
			UICustMgr.CustomizeElement(this, v.FindViewById<TextView>(Resource.Id.lblReanimation), "VerfugungView_Reanimation", "Reanimation:", "Verfuegung2Dialog", "lblReanimation");

			textView = v.FindViewById<TextView>(Resource.Id.tvReanimationBemerkung);
			RemoveBindings(textView);
			// The remark fields bind straight to BO properties, while the name fields around them
			// bind to item-level properties.
			SetupTextViewBinding(textView, item, "BO.ReanimationBemerkung");
			UICustMgr.CustomizeElement(this, textView, activeFormAlias: "Verfuegung2Dialog", ctrlAlias: "tbReanimation", readOnly: true);
			UICustMgr.CustomizeElement(this, v.FindViewById<TextView>(Resource.Id.lblReanimationText), "VerfugungView_ReanimationBemerkung", "Reanimation Bemerkung:", "Verfuegung2Dialog", "tbReanimation");

			textView = v.FindViewById<TextView>(Resource.Id.tvIntensitaet);
			RemoveBindings(textView);
			SetupTextViewBinding(textView, item, nameof(item.IntensitatName)); 
			UICustMgr.CustomizeElement(this, textView, activeFormAlias: "Verfuegung2Dialog", ctrlAlias: "cbIntensitaet", readOnly: true);
			UICustMgr.CustomizeElement(this, v.FindViewById<TextView>(Resource.Id.lblIntensitaet), "VerfugungView_Intensitat", "Intensität Behandlung:", "Verfuegung2Dialog", "lblIntensitaet");

			textView = v.FindViewById<TextView>(Resource.Id.tvIntensitaetBemerkung);
			RemoveBindings(textView);
			SetupTextViewBinding(textView, item, "BO.IntensitatBemerkung");
			UICustMgr.CustomizeElement(this, textView, activeFormAlias: "Verfuegung2Dialog", ctrlAlias: "tbIntensitaet", readOnly: true);
			UICustMgr.CustomizeElement(this, v.FindViewById<TextView>(Resource.Id.lblIntensitaetBemerkung), "VerfugungView_IntensitatBemerkung", "Intensität Bemerkung:", "Verfuegung2Dialog", "tbIntensitaet");

			textView = v.FindViewById<TextView>(Resource.Id.tvVP);
			RemoveBindings(textView);
			SetupTextViewBinding(textView, item, nameof(item.VerfugungName));
			UICustMgr.CustomizeElement(this, textView, activeFormAlias: "Verfuegung2Dialog", ctrlAlias: "cbPatienten", readOnly: true);
			UICustMgr.CustomizeElement(this, v.FindViewById<TextView>(Resource.Id.lblVP), "VerfugungView_Patientverfugung", "Patientverfügung:", "Verfuegung2Dialog", "lblPatienten");

			textView = v.FindViewById<TextView>(Resource.Id.tvVPBem);
			RemoveBindings(textView);
			SetupTextViewBinding(textView, item, "BO.VerfugungBemerkung");
			UICustMgr.CustomizeElement(this, textView, activeFormAlias: "Verfuegung2Dialog", ctrlAlias: "tbPatienten", readOnly: true);
			UICustMgr.CustomizeElement(this, v.FindViewById<TextView>(Resource.Id.lblVPText), "VerfugungView_VerfugungBemerkung", "Patientverfügung Bemerkung:", "Verfuegung2Dialog", "tbPatienten");

			return v;
		}

		/// <summary>
		/// Same reuse-and-rebind pattern as RenderItem. Each row's download, edit and delete
		/// buttons carry this item's GlobalID as the command argument, so a recycled row acts on
		/// the document it currently shows.
		/// </summary>
		private View RenderExtDokItem(ExtDokumentBO item, int position, IEnumerable<ExtDokumentBO> items, View convertView, ViewGroup parent)
		{
			View v = convertView ?? Activity.LayoutInflater.Inflate(Resource.Layout.ext_document_list_row, null);
			
			RemoveBindings(v.FindViewById<Button>(Resource.Id.btnDownload));
			SetupButtonBinding<Guid>(v.FindViewById<Button>(Resource.Id.btnDownload), Logic.OpenExDokCommand, item.GlobalID);
			RemoveBindings(v.FindViewById<Button>(Resource.Id.Editbutton));
		    SetupButtonBinding<Guid>(v.FindViewById<Button>(Resource.Id.Editbutton), Logic.EditExDokCommand, item.GlobalID);
			RemoveBindings(v.FindViewById<Button>(Resource.Id.Deletebutton));
		    SetupButtonBinding<Guid>(v.FindViewById<Button>(Resource.Id.Deletebutton), Logic.DeleteExDokCommand, item.GlobalID);
			
			// Download is enabled from a logic-level flag, so it is the same for every row. Edit
			// and Delete follow per-item flags.
			SetupViewEnabledBinding(v.FindViewById<Button>(Resource.Id.btnDownload), this.Logic, nameof(Logic.HasContentInLocalDB));
			SetupViewEnabledBinding(v.FindViewById<Button>(Resource.Id.Editbutton), item, nameof(item.EditEnabled));
			SetupViewEnabledBinding(v.FindViewById<Button>(Resource.Id.Deletebutton), item, nameof(item.DeleteEnabled));
			
			// The open-from-server button is hidden in every row of this list.
			v.FindViewById<Button>(Resource.Id.btnOpenfromServer).Visibility = ViewStates.Gone;

			// Uses the GetColor overload that takes a theme, passing null for it.
			v.FindViewById<RelativeLayout>(Resource.Id.relativeLayout1).SetBackgroundColor(Resources.GetColor(Resource.Color.JustAlittleGray, null));
			v.FindViewById<RelativeLayout>(Resource.Id.relativeLayout2).SetBackgroundColor(Resources.GetColor(Resource.Color.JustAlittleGray, null));
			
			var textView = v.FindViewById<TextView>(Resource.Id.tvDatum);
			RemoveBindings(textView);
			SetupTextViewBinding<object>(textView, item, "BO.DokumentDatum", _dateTimeCnv);
			// Besides the binding, the text is set directly, so the row shows the date as soon as
			// it is rendered. The converter gets null as its second argument and the current UI
			// culture's two-letter language code as its third.
			textView.Text = _dateTimeCnv.Convert(item.BO.DokumentDatum, null, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);

			textView = v.FindViewById<TextView>(Resource.Id.tvCreatedBy);
			RemoveBindings(textView);
			SetupTextViewBinding(textView, item, "CreatedBy");
			// Same direct fill for the creator name after binding.
			textView.Text = item.CreatedBy;

			textView = v.FindViewById<TextView>(Resource.Id.tvToVon);
			RemoveBindings(textView);
			// The end date binds to the item's own BisDatum property, not to a BO path, and is
			// formatted by the date converter.
			SetupTextViewBinding<object>(textView, item, nameof(item.BisDatum), _dateTimeCnv);
			UICustMgr.CustomizeElement(this, textView, activeFormAlias:"DokumentDialog", ctrlAlias:"dteBis",        readOnly:true);
			UICustMgr.CustomizeElement(this, v.FindViewById<TextView>(Resource.Id.lblToVon), "VerfugungView_To", "Bis:", "DokumentDialog", "cdotLabel1");

			// Doktyp
			textView = v.FindViewById<TextView>(Resource.Id.tvDokTyp);
			RemoveBindings(textView);
			SetupTextViewBinding(textView, item, nameof(item.DokumentKategorieName));
			UICustMgr.CustomizeElement(this, textView, activeFormAlias:"DokumentDialog", ctrlAlias:"cbDokumentTyp", readOnly:true);
			UICustMgr.CustomizeElement(this, v.FindViewById<TextView>(Resource.Id.lblDokTyp), "VerfugungView_Doktyp", "Doktyp:", "DokumentDialog", "lblTerminkat");

			// Bemerkung
			textView = v.FindViewById<TextView>(Resource.Id.tvBemerkung);
			RemoveBindings(textView);
			// The remark field shows DokumentUrsprung from BO.
			SetupTextViewBinding(textView, item, "BO.DokumentUrsprung");
			UICustMgr.CustomizeElement(this, textView, activeFormAlias:"DokumentDialog", ctrlAlias:"tbBemerkung",   readOnly:true);
			UICustMgr.CustomizeElement(this, v.FindViewById<TextView>(Resource.Id.lblBemerkung), "VerfugungView_Bemerkung", "Bemerkung:", "DokumentDialog", "lblBemerkung");

			textView = v.FindViewById<TextView>(Resource.Id.Dokname);
			RemoveBindings(textView);
			SetupTextViewBinding(textView, item, "BO.DokumentName");
			UICustMgr.CustomizeElement(this, textView, activeFormAlias:"DokumentDialog", ctrlAlias:"tbDateiReferenz",   readOnly:true);
			UICustMgr.CustomizeElement(this, v.FindViewById<TextView>(Resource.Id.lblDokname), "VerfugungView_DokumentName", "Datei:", "DokumentDialog", "lblVorname");

			textView = v.FindViewById<TextView>(Resource.Id.tvCreatedBy2);
			RemoveBindings(textView);
			SetupTextViewBinding(textView, item, "CreatedBy");
			// Creator and creation date both use the grid alias cdotGrid1 with property ins_id in
			// VerfugungDokumenteForm, so one customization entry covers both fields and their
			// labels.
			UICustMgr.CustomizeElement(this, textView, activeFormAlias:"VerfugungDokumenteForm", ctrlAlias:"cdotGrid1", ctrlPropertyName:"ins_id", readOnly:true);
			UICustMgr.CustomizeElement(this, v.FindViewById<TextView>(Resource.Id.lblCreatedBy), "VerfugungView_CreatedBy", "Created by:", "VerfugungDokumenteForm", "cdotGrid1", "ins_id");

			textView = v.FindViewById<TextView>(Resource.Id.tvCreatedOn);
			RemoveBindings(textView);
			// The creation date binds through BO.CreatedOn and is formatted by the shared date
			// converter.
			SetupTextViewBinding<object>(textView, item, "BO.CreatedOn", _dateTimeCnv);
			UICustMgr.CustomizeElement(this, textView, activeFormAlias:"VerfugungDokumenteForm", ctrlAlias:"cdotGrid1", ctrlPropertyName:"ins_id", readOnly:true);
			UICustMgr.CustomizeElement(this, v.FindViewById<TextView>(Resource.Id.lblCreatedOn), "VerfugungView_CreatedOn", "Created on:", "VerfugungDokumenteForm", "cdotGrid1", "ins_id");

			return v;
		}
	}
}
