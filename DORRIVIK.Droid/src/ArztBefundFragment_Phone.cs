/*
 * Shows a phone-layout list of ArztBefund records, with a full-text search field, refresh, add and
 * external-documents buttons, a progress bar and a no-data label. The fragment supplies an
 * ArztBefundVL as its view logic and inflates the root layout. It then customizes label texts and
 * binds controls to that logic's properties and commands through binding helpers of the base
 * class. RenderItem builds each list row, reusing recycled row views. It re-binds them to the
 * row's item and passes the item's GlobalID to the open, edit, reiter and delete commands.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using Android.App;
using Android.Views;
using Android.Content;
using Android.OS;
using AndroidX.Fragment.App;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Android;
using DORRIVIK.Shared.VL;
using DORRIVIK.Shared;

namespace DORRIVIK.Droid {

  /// <summary>
  /// Registers this view under the "ARZTDIAG" key for the phone form on the Android platform.
  /// </summary>
  [Activity(Label="EDKMDroid.App", MainLauncher=false, Icon="@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
  [Zendanix.Belmerel.Shared.ViewRegistration("ARZTDIAG", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
  public class ArztBefundFragment_Phone : EDKMFragmentBase  {

    /// <summary>
    /// Static, so one converter instance is shared by every fragment instance and every rendered
    /// row.
    /// </summary>
    private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
    private static Zendanix.Belmerel.Android.SolidColorConverter _colorCnv = new Zendanix.Belmerel.Android.SolidColorConverter();
    private static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();

    protected override ViewLogicBase CreateViewLogic()
    {
      return new ArztBefundVL();
    } // CreateViewLogic

    /// <summary>
    /// The cast holds because CreateViewLogic returns an ArztBefundVL; any other logic type in
    /// base.Logic would throw InvalidCastException here.
    /// </summary>
    protected ArztBefundVL Logic { get { return (ArztBefundVL)base.Logic; } }

    protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
    {
      // Inflating with a null root attaches nothing to a parent here, and Android then ignores the
      // root element's layout_ attributes.
      return inflater.Inflate(Resource.Layout.ArztBefund_Phone, null);
    } // OnCreateRootView

    protected override void OnCustomizeControls()
    {
      base.OnCustomizeControls();
      // The last argument is the fallback text shown when the customization key yields nothing
      // else.
      DORRIVIK.Droid.UICustMgr.CustomizeElement(this, this.FindViewById<View>(Resource.Id.ArztBefund_Phone_ListView_NoDataLabel), "Global_NoData", "(no data available)");
      DORRIVIK.Droid.UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.ArztBefund_Phone_Fulltextsearch_Label), "Global_Search", "Search");
    } // OnCustomizeControls

    protected override void OnCreateBindings()
    {
      base.OnCreateBindings();
      // The progress bar is visible while LongActionInProgress is set on the logic.
      this.SetupViewVisibilityBinding(this.FindViewById<ProgressBar>(Resource.Id.ArztBefund_Phone_Progress), Logic, nameof(Logic.LongActionInProgress));
      this.SetupButtonBinding(this.FindViewById<Button>(Resource.Id.ArztBefund_Phone_Refresh_Btn), ((DORRIVIK.Shared.VL.EDKMViewLogicBase)Logic).RefreshCommand);
      this.SetupEditTextBinding(this.FindViewById<EditText>(Resource.Id.ArztBefund_Phone_Fulltextsearch_Field), Logic, nameof(Logic.FullTextSearch));
      this.SetupButtonBinding(this.FindViewById<Button>(Resource.Id.ArztBefund_Phone_AddBtn), Logic.AddCommand);
      this.SetupButtonBinding(this.FindViewById<Button>(Resource.Id.ArztBefund_Phone_ExtDocButton), ((DORRIVIK.Shared.VL.EDKMViewLogicBase)Logic).ExtDokumenteCommand);
      // Rows come from FilteredArztBefundList via RenderItem, and the selected row is bound to
      // CurrentARZTBEFUND.
      this.SetupListViewBinding<ArztBefundBO>(this.FindViewById<ListView>(Resource.Id.ArztBefund_Phone_ListView), Logic.FilteredArztBefundList, RenderItem, Logic, nameof(Logic.CurrentARZTBEFUND));
      // The label follows the filtered count: a search that leaves 0 records gives Visible, while
      // 3 records give Gone.
      this.SetupSetterBinding<int, View>(this.FindViewById<View>(Resource.Id.ArztBefund_Phone_ListView_NoDataLabel), Logic.FilteredArztBefundList, nameof(Logic.FilteredArztBefundList.Count), (value, v) => v.Visibility = value == 0 ? ViewStates.Visible : ViewStates.Gone);
    } // OnCreateBindings

    private View RenderItem(ArztBefundBO item, int position, IEnumerable<ArztBefundBO> items, View convertView, ViewGroup parent)
    {
      // A recycled row view is reused as is; only when the list offers none is a new row inflated.
      View _layout = ((convertView != null) ? convertView : ((Activity)this.Activity).LayoutInflater.Inflate(Resource.Layout.ArztBefund_Phone_List, null));
      // Bindings are cleared before new ones are set up. Otherwise a recycled row would still
      // react to the item it showed before and run commands for the wrong record.
      this.RemoveBindings(_layout);
      this.SetupClickBinding(_layout, Logic.OpenCommand, item.GlobalID);
      this.RemoveBindings(_layout.FindViewById<View>(Resource.Id.eDoInvListItemReitButton));
      // The tab button's background follows the item's ReiterTyp. With no type it uses GrayLight;
      // otherwise the type's color is converted with the "mild" parameter and the UI culture's
      // two-letter language name.
      this.SetupSetterBinding<ReiterTypBO, RelativeLayout>(_layout.FindViewById<RelativeLayout>(Resource.Id.eDoInvListItemReitButton), item, nameof(ArztBefundBO.ReiterTyp), (reiter, ll) => {
        if (reiter == null) {
          ll.SetBackgroundColor(this.Resources.GetColor(Resource.Color.GrayLight, null));
        } else ll.SetBackgroundColor((Android.Graphics.Color)_colorCnv.Convert(reiter.BO.Color, "mild", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
      },null);
      this.RemoveBindings(_layout.FindViewById<View>(Resource.Id.eDoInvListItemReitTextural));
      // Same color rule as the tab button, so both areas of the row show the same tab color.
      this.SetupSetterBinding<ReiterTypBO, RelativeLayout>(_layout.FindViewById<RelativeLayout>(Resource.Id.eDoInvListItemReitTextural), item, nameof(ArztBefundBO.ReiterTyp), (reiter, ll) => {
        if (reiter == null) {
          ll.SetBackgroundColor(this.Resources.GetColor(Resource.Color.GrayLight, null));
        } else ll.SetBackgroundColor((Android.Graphics.Color)_colorCnv.Convert(reiter.BO.Color, "mild", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
      },null);

      // lblDate is reused below for every text field of the row, not only for dates.
      TextView lblDate = _layout.FindViewById<TextView>(Resource.Id.ArztBefund_Phone_List_Date);
      this.RemoveBindings(lblDate);
      // The path string binds the nested BO.ArztBefundDatum property and formats it with the
      // shared date converter.
      this.SetupTextViewBinding(lblDate, item, "BO.ArztBefundDatum", _dateTimeCnv);

      lblDate = _layout.FindViewById<TextView>(Resource.Id.ArztBefund_Phone_List_CreatedBy);
      this.RemoveBindings(lblDate);
      this.SetupTextViewBinding(lblDate, item, nameof(item.CreatedBy));

      this.RemoveBindings(_layout.FindViewById<Button>(Resource.Id.ArztBefund_Phone_List_EditBefundBtn));
      this.SetupButtonBinding(_layout.FindViewById<Button>(Resource.Id.ArztBefund_Phone_List_EditBefundBtn), Logic.EditCommand, item.GlobalID);
      this.RemoveBindings(_layout.FindViewById<Button>(Resource.Id.ArztBefund_Phone_List_ReiterBtn));
      this.SetupButtonBinding(_layout.FindViewById<Button>(Resource.Id.ArztBefund_Phone_List_ReiterBtn), Logic.ReiterCommand, item.GlobalID);
      this.RemoveBindings(_layout.FindViewById<Button>(Resource.Id.ArztBefund_Phone_List_DeleteBtn));
      this.SetupButtonBinding(_layout.FindViewById<Button>(Resource.Id.ArztBefund_Phone_List_DeleteBtn), Logic.DeleteCommand, item.GlobalID);

      // These enabled bindings come after the RemoveBindings calls on the same buttons, so those
      // calls do not clear them.
      this.SetupViewEnabledBinding(_layout.FindViewById<Button>(Resource.Id.ArztBefund_Phone_List_EditBefundBtn), item, nameof(ArztBefundBO.EditEnabled));
      this.SetupViewEnabledBinding(_layout.FindViewById<Button>(Resource.Id.ArztBefund_Phone_List_ReiterBtn), item, nameof(ArztBefundBO.ReiterEnabled));
      this.SetupViewEnabledBinding(_layout.FindViewById<Button>(Resource.Id.ArztBefund_Phone_List_DeleteBtn), item, nameof(ArztBefundBO.DeleteEnabled));

      lblDate = _layout.FindViewById<TextView>(Resource.Id.ArztBefund_Phone_List_FachpersonVal);
      this.RemoveBindings(lblDate);
      this.SetupTextViewBinding(lblDate, item, nameof(item.FachPersonName));
      // The value field gets no text key or fallback, only the dialog and control names and the
      // trailing flag. The label beside it also gets a key and the fallback "Arzt:".
      DORRIVIK.Droid.UICustMgr.CustomizeElement(this, lblDate, null, null, "ArztDiagDialog", "cbFachperson", null, true);
      DORRIVIK.Droid.UICustMgr.CustomizeElement(this, _layout.FindViewById<TextView>(Resource.Id.ArztBefund_Phone_List_FachpersonLbl), "ArztBefundView_Arzt", "Arzt:", "ArztDiagDialog", "lblFachperson");

      lblDate = _layout.FindViewById<TextView>(Resource.Id.ArztBefund_Phone_List_AbgesetztDatumVal);
      this.RemoveBindings(lblDate);
      this.SetupTextViewBinding(lblDate, item, nameof(item.AbgesetztDatum), _dateTimeCnv);
      // This field is matched on a grid column ("cdotGrid1", "abgesetzt_id") of the form, not on a
      // dialog control.
      DORRIVIK.Droid.UICustMgr.CustomizeElement(this, lblDate, null, null, "ArztDiagForm", "cdotGrid1", "abgesetzt_id", true);
      DORRIVIK.Droid.UICustMgr.CustomizeElement(this, _layout.FindViewById<TextView>(Resource.Id.ArztBefund_Phone_List_AbgesetztDatumLbl), "ArztBefundView_AbgesetztDatum", "Abgesetzt Datum:", "ArztDiagForm", "cdotGrid1", "abgesetzt_id");

      lblDate = _layout.FindViewById<TextView>(Resource.Id.ArztBefund_Phone_List_BefundVal);
      this.RemoveBindings(lblDate);
      this.SetupTextViewBinding(lblDate, item, nameof(item.BefundName));
      DORRIVIK.Droid.UICustMgr.CustomizeElement(this, lblDate, null, null, "ArztDiagDialog", "cbBefund", null, true);
      DORRIVIK.Droid.UICustMgr.CustomizeElement(this, _layout.FindViewById<TextView>(Resource.Id.ArztBefund_Phone_List_BefundLbl), "ArztBefundView_Befund", "Befund:", "ArztDiagDialog", "lblBefund");

      lblDate = _layout.FindViewById<TextView>(Resource.Id.ArztBefund_Phone_List_UntersuchungVal);
      this.RemoveBindings(lblDate);
      // Despite the Untersuchung view ids, this field shows the record's BO.BefundBemerkung text.
      this.SetupTextViewBinding(lblDate, item, "BO.BefundBemerkung");
      DORRIVIK.Droid.UICustMgr.CustomizeElement(this, lblDate, null, null, "ArztDiagDialog", "tbBefundKomm", null, true);
      DORRIVIK.Droid.UICustMgr.CustomizeElement(this, _layout.FindViewById<TextView>(Resource.Id.ArztBefund_Phone_List_UntersuchungLbl), "ArztBefundView_BefundBemerkung", "Kommentar zum Befund:", "ArztDiagDialog", "lblBefundKomm");

      // The bound row is handed back to the list to show, and later possibly passed in again as
      // convertView.
      return _layout;
    } // RenderItem

  } // ArztBefundFragment_Phone

}
