/*
 * Builds the phone list screen of external documents. A search box writes into FullTextSearch, and
 * the list shows FilteredExtDokumentList, with the tapped row becoming CurrentEXTDOK. A
 * placeholder view appears only while that list is empty. RenderItem fills each row and binds its
 * Open, Edit, Absetzen and Delete buttons to commands of ExtDokumentVL, passing the row document's
 * GlobalID. Each button's enabled state follows a flag of that document.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Mobile;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Droid;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{
	/// <summary>
	/// Registered under the key EXTDOC for phone-form Android devices; AdjustPan keeps the search
	/// field visible above the soft keyboard.
	/// </summary>
	[Activity(Label = "EDKMDroid.App", Icon = "@drawable/applogo_icon", MainLauncher=false, WindowSoftInputMode= Android.Views.SoftInput.AdjustPan | Android.Views.SoftInput.StateUnchanged)]
	[ViewRegistration("EXTDOC", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
	public class ExtDokumentFragment_Phone : EDKMFragmentBase
	{
    
		#region (CreateViewLogic) CreateViewLogic
		protected override ViewLogicBase CreateViewLogic()
		{
		
        return new ExtDokumentVL();
    
	}
		#endregion
		
 
 
  protected new ExtDokumentVL Logic {
	get
	{
	  
	  // Throws InvalidCastException if base.Logic is not an ExtDokumentVL; CreateViewLogic
	  // supplies one.
	  return (ExtDokumentVL) (object)base.Logic;
    
	}
	
  }
		#region (CreateConvertersForPropRefs) CreateConvertersForPropRefs
    /// <summary>
    /// Static converters shared by every instance; only the date converter is used by the row
    /// bindings below.
    /// </summary>
    private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
    private static SolidColorConverter _colorCnv = new SolidColorConverter();
		private static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();
		#endregion
		#region (CreateView) CreateView
		/// <summary>
		/// create the actually bound view (derived from DroidFragmenBE)
		/// </summary>
		/// <param name="inflater"></param>
		/// <param name="container"></param>
		/// <returns></returns>
		protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
		{
			// A null root returns the view unattached and drops the layout_ attributes of the
			// layout's root element.
			return inflater.Inflate(Resource.Layout.ExtDokumentFragment_Phone, null);
		}
		#endregion
		#region (CreateBindings) CreateBindings

		/// <summary>
		/// customize all UI controls
		/// </summary>
    protected override void OnCustomizeControls()
    {
      base.OnCustomizeControls();
      
    // The no-data view and the search label get their captions from text keys, with the given
    // fallbacks.
    UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.dataGridView1), "Global_NoData", "(no data available)", null, null, null, false, false);
    UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.textView6), "Global_Search", "Search", null, null, null, false, false);
    }

    protected override void OnCreateBindings()
    {
      base.OnCreateBindings();
      

        SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.ctlLongActionOverlay), Logic, "LongActionInProgress");
        SetupEditTextBinding(FindViewById<EditText>(Resource.Id.editText1), Logic, "FullTextSearch");
        SetupButtonBinding(FindViewById<Button>(Resource.Id.btnNew), Logic.AddCommand);
        SetupButtonBinding(FindViewById<Button>(Resource.Id.btnBack), Logic.GoBackCommand);
        // Rows are drawn by RenderItem, and the selected row's document is written to
        // CurrentEXTDOK.
        SetupListViewBinding<ExtDokumentBO>(FindViewById<ListView>(Resource.Id.listView), Logic.FilteredExtDokumentList, RenderItem, Logic, "CurrentEXTDOK");
        // Bound to the list's Count: with 0 entries the placeholder is Visible, and with 3 entries
        // after filtering it is Gone.
        SetupSetterBinding(FindViewById<View>(Resource.Id.dataGridView1), Logic.FilteredExtDokumentList, "Count", (int value, View v) => v.Visibility = (value == 0 ? ViewStates.Visible : ViewStates.Gone));
    }
    
    private View RenderItem(ExtDokumentBO item, int position, IEnumerable<ExtDokumentBO> items, View convertView, ViewGroup parent)
    {
      // A recycled row is reused when one is passed in, so every binding on it may still point at
      // the document it showed before.
      View ret = convertView ?? Activity.LayoutInflater.Inflate(Resource.Layout.ListViewItem_ExtDokument, null);
      
      // Removing the old binding first keeps a reused row from keeping the previous document's
      // command binding next to the new one.
      RemoveBindings(ret.FindViewById<Button>(Resource.Id.btnOpen));
      SetupButtonBinding(ret.FindViewById<Button>(Resource.Id.btnOpen), Logic.OpenCommand, item.GlobalID);
      
      RemoveBindings(ret.FindViewById<Button>(Resource.Id.btnEdit));
      SetupButtonBinding(ret.FindViewById<Button>(Resource.Id.btnEdit), Logic.EditCommand, item.GlobalID);
      
      RemoveBindings(ret.FindViewById<Button>(Resource.Id.btnAbsetzen));
      SetupButtonBinding(ret.FindViewById<Button>(Resource.Id.btnAbsetzen), Logic.AbsetzenCommand, item.GlobalID);

      UICustMgr.CustomizeElement(this, ret.FindViewById<Button>(Resource.Id.btnAbsetzen), "ExtDokumentView_Absetzen", "Absetzen", "ExtDokumenteForm", "btnAbsetzen");

      RemoveBindings(ret.FindViewById<Button>(Resource.Id.btnDelete));
      SetupButtonBinding(ret.FindViewById<Button>(Resource.Id.btnDelete), Logic.DeleteCommand, item.GlobalID);
      
      // Each button follows a flag of the row's document: Open, whether its file is on the device.
      SetupViewEnabledBinding(ret.FindViewById<Button>(Resource.Id.btnOpen), item, "HasContentInLocalDB");
      SetupViewEnabledBinding(ret.FindViewById<Button>(Resource.Id.btnAbsetzen), item, "AbsetzenEnabled");
      SetupViewEnabledBinding(ret.FindViewById<Button>(Resource.Id.btnEdit), item, "EditEnabled");
      SetupViewEnabledBinding(ret.FindViewById<Button>(Resource.Id.btnDelete), item, "DeleteEnabled");
      
      // Set on every render, so reused rows always get the same grey background.
      ret.FindViewById<RelativeLayout>(Resource.Id.rlLeft).SetBackgroundColor(Resources.GetColor(Resource.Color.lightgrey, null));
      ret.FindViewById<RelativeLayout>(Resource.Id.rlRight).SetBackgroundColor(Resources.GetColor(Resource.Color.lightgrey, null));
      
      
      var ctlDOKUMENT_DATUM_11 = ret.FindViewById<TextView>(Resource.Id.lblVon);
      RemoveBindings(ctlDOKUMENT_DATUM_11);
      // DokumentDatum is shown through the date converter without a parameter, unlike the edit
      // screen, which asks for "date" or "time".
      SetupTextViewBinding(ctlDOKUMENT_DATUM_11, item, "BO.DokumentDatum", _dateTimeCnv);
      
      var ctlCreatedBy41 = ret.FindViewById<TextView>(Resource.Id.label2);
      RemoveBindings(ctlCreatedBy41);
      SetupTextViewBinding(ctlCreatedBy41, item, "CreatedBy");
      
      var ctlDokumentENDE_41 = ret.FindViewById<TextView>(Resource.Id.lblBis);
      RemoveBindings(ctlDokumentENDE_41);
      SetupTextViewBinding(ctlDokumentENDE_41, item, "BisDatum", _dateTimeCnv);
      // The value field and its caption below pass the same cdotGrid1 and dteBis names, so they
      // are customized as one pair; the same pattern follows for the file name and the category.
      UICustMgr.CustomizeElement(this, ctlDokumentENDE_41, null, null, "DokumenteForm", "cdotGrid1", "dteBis", true);
      UICustMgr.CustomizeElement(this, ret.FindViewById<TextView>(Resource.Id.cdotCaption7), "ExtDokumentView_To", "Bis:", "DokumentDialog", "cdotGrid1", "dteBis");
      
      var ctlDOKUMENT_NAMEref51 = ret.FindViewById<TextView>(Resource.Id.textView16);
      RemoveBindings(ctlDOKUMENT_NAMEref51);
      SetupTextViewBinding(ctlDOKUMENT_NAMEref51, item, "BO.DokumentName");
      UICustMgr.CustomizeElement(this, ret.FindViewById<TextView>(Resource.Id.textView16), null, null, "DokumenteForm", "cdotGrid1", "dokumentname", true);
      UICustMgr.CustomizeElement(this, ret.FindViewById<TextView>(Resource.Id.textView15), "ExtDokumentView_DokumentName", "Datei:", "DokumentDialog", "cdotGrid1", "dokumentname");
			
      var ctlKATEGORIE_IDref81 = ret.FindViewById<TextView>(Resource.Id.textView14);
      RemoveBindings(ctlKATEGORIE_IDref81);
      SetupTextViewBinding(ctlKATEGORIE_IDref81, item, "DokumentKategorieName");
      UICustMgr.CustomizeElement(this, ret.FindViewById<TextView>(Resource.Id.textView14), null, null, "DokumenteForm", "cdotGrid1", "kategorie_id", true);
      UICustMgr.CustomizeElement(this, ret.FindViewById<TextView>(Resource.Id.textView13), "ExtDokumentView_Doktyp", "Doktyp:", "DokumentDialog", "cdotGrid1", "kategorie_id"); 
      // The same view object is returned whether it was reused or newly inflated.
      return ret;
      
    }
		#endregion
	}
}
