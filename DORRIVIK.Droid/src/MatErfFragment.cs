/*
 * Shows a tablet list of material records for the view registered as "MATERIALERFASSUNG", with a
 * MatErfVL instance as its view logic. The overrides of EDKMFragmentBase inflate the layout, set
 * localized captions, and bind the refresh, add and external-document buttons, the search box and
 * the progress bar to that logic. The list shows the logic's filtered list and writes the tapped
 * item back as its current one. RenderItem fills each row and clears a recycled row's bindings
 * before binding it to the new item. An empty-state label is visible only while the filtered list
 * is empty.
 */
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Droid.PlatformHelpers;
using DORRIVIK.Localizations;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using System;
using System.ComponentModel;
using System.Collections.Generic;

namespace DORRIVIK.Droid
{
  [Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = Android.Views.SoftInput.StateUnchanged | Android.Views.SoftInput.AdjustPan)]
  [ViewRegistration("MATERIALERFASSUNG", DeviceFormEnum.Tablet, DevicePlatformEnum.Android)]
  public class MatErfFragment : EDKMFragmentBase
  {
    /// <summary>
    /// These converters are static, so every instance and every rendered row shares them instead of
    /// creating new ones per row.
    /// </summary>
    private readonly static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
    private readonly static SolidColorConverter _colorCnv = new SolidColorConverter();
    private readonly static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();
    protected override ViewLogicBase CreateViewLogic()
    {
      return new MatErfVL();
    }

    /// <summary>
    /// The cast holds because CreateViewLogic returns a MatErfVL; any other logic type would make
    /// this getter throw.
    /// </summary>
    protected new MatErfVL Logic
    {
      get { return (MatErfVL)base.Logic; }
    }

    protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
    {

      return inflater.Inflate(Resource.Layout.MatErfFragmentLayout, null);
    }

    protected override void OnCustomizeControls()
    {
      base.OnCustomizeControls();

      // Each call passes a customization key and an English fallback text, so the label still has
      // a caption when the key has no entry.
      UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.lblEmptyView), "Global_NoData", "(no data available)", null, null, null, false);
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblSearch), "Global_Search", "Search", null, null);
    }

    protected override void OnCreateBindings()
    {
      base.OnCreateBindings();

      // The progress bar is shown or hidden by the logic's LongActionInProgress property.
      SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.PB_InWork), Logic, "LongActionInProgress");

      SetupButtonBinding(FindViewById<Button>(Resource.Id.btnRefresh), Logic.RefreshCommand);
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtSearch), Logic, nameof(MatErfVL.FullTextSearch));
      SetupButtonBinding(FindViewById<Button>(Resource.Id.btnAdd), Logic.AddCommand);
      SetupButtonBinding(FindViewById<Button>(Resource.Id.btnExtDokumente), Logic.ExtDokumenteCommand);

      // Rows come from FilteredMatErfList and are built by RenderItem, and the chosen row is
      // written to CurrentME.
      SetupListViewBinding(FindViewById<ListView>(Resource.Id.matErfListView), Logic.FilteredMatErfList, RenderItem, Logic, nameof(MatErfVL.CurrentME));

      // The label follows the list's Count: 0 makes it Visible, and a count such as 3 makes it
      // Gone.
      SetupSetterBinding(FindViewById<View>(Resource.Id.lblEmptyView), Logic.FilteredMatErfList, nameof(Logic.FilteredMatErfList.Count), (value, v) => v.Visibility = value == 0 ? ViewStates.Visible : ViewStates.Gone);
    }

    #region List rendering

    private View RenderItem(MatErfBO item, int position, IEnumerable<MatErfBO> items, View convertView, ViewGroup parent)
    {
      // A recycled convertView is reused when one is passed; otherwise a new row layout is
      // inflated.
      View itemView = convertView ?? Activity.LayoutInflater.Inflate(Resource.Layout.MatErfFragmentItemLayout, null);

      // Clearing first keeps a recycled row from still firing OpenCommand with the GlobalID of the
      // item it showed before.
      RemoveBindings(itemView);

      SetupClickBinding(itemView, Logic.OpenCommand, item.GlobalID);

      RemoveBindings(itemView.FindViewById<RelativeLayout>(Resource.Id.header));
      // A null ReiterTyp gives a white header; otherwise the type's color is converted with the
      // "mild" option and the current UI language's two-letter code.
      SetupSetterBinding(itemView.FindViewById<RelativeLayout>(Resource.Id.header), item, nameof(MatErfBO.ReiterTyp), (reiter, ll) => {
        if (reiter == null)
          ll.SetBackgroundColor(Resources.GetColor(global::Android.Resource.Color.White, null));
        else ll.SetBackgroundColor((Color)_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
      });

      RemoveBindings(itemView.FindViewById<RelativeLayout>(Resource.Id.dokheader));
      // The document header uses the same color rule as the header above, so both strips match for
      // each row.
      SetupSetterBinding(itemView.FindViewById<RelativeLayout>(Resource.Id.dokheader), item, nameof(MatErfBO.ReiterTyp), (reiter, ll) => {
        if (reiter == null)
          ll.SetBackgroundColor(Resources.GetColor(global::Android.Resource.Color.White, null));
        else ll.SetBackgroundColor((Color)_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
      });

      var lcontrol = itemView.FindViewById<TextView>(Resource.Id.dtDatum);
      RemoveBindings(lcontrol);
      // The binding path resolves to BO.MatErfDatum and is formatted through the shared date
      // converter.
      SetupTextViewBinding(lcontrol, item, $"{nameof(MatErfBO.BO)}.{nameof(MatErfBO.MatErfDatum)}", _dateTimeCnv, null);

      lcontrol = itemView.FindViewById<TextView>(Resource.Id.lblPersonal);
      RemoveBindings(lcontrol);
      SetupTextViewBinding(lcontrol, item, nameof(MatErfBO.CreatedBy));

      RemoveBindings(itemView.FindViewById<Button>(Resource.Id.btnEdit));
      // Each row button passes the item's GlobalID, so a command acts on the row's own record.
      SetupButtonBinding(itemView.FindViewById<Button>(Resource.Id.btnEdit), Logic.EditCommand, item.GlobalID);
      RemoveBindings(itemView.FindViewById<Button>(Resource.Id.btnReiter));
      SetupButtonBinding(itemView.FindViewById<Button>(Resource.Id.btnReiter), Logic.ReiterCommand, item.GlobalID);
      RemoveBindings(itemView.FindViewById<Button>(Resource.Id.btnDelete));
      SetupButtonBinding(itemView.FindViewById<Button>(Resource.Id.btnDelete), Logic.DeleteCommand, item.GlobalID);

      // The RemoveBindings calls above already cleared these buttons, so the enabled bindings
      // follow only the current item's flags.
      SetupViewEnabledBinding(itemView.FindViewById<Button>(Resource.Id.btnEdit), item, nameof(MatErfBO.EditEnabled));
      SetupViewEnabledBinding(itemView.FindViewById<Button>(Resource.Id.btnReiter), item, nameof(MatErfBO.ReiterEnabled));
      SetupViewEnabledBinding(itemView.FindViewById<Button>(Resource.Id.btnDelete), item, nameof(MatErfBO.DeleteEnabled));

      lcontrol = itemView.FindViewById<TextView>(Resource.Id.tbMaterial);
      RemoveBindings(lcontrol);
      // The path Material.BO.Bezeichnung shows the material's description text.
      SetupTextViewBinding(lcontrol, item, $"{nameof(item.Material)}.{nameof(LeiKatBO.BO)}.{nameof(LeiKatDefBO.Bezeichnung)}");
      UICustMgr.CustomizeElement(this, lcontrol, null, null, "MaterialDialog", "dtDatum", null, true);

      UICustMgr.CustomizeElement(this, itemView.FindViewById<TextView>(Resource.Id.lblMaterial), "MatErfView_Material", "Material:", "MaterialDialog", "lblMaterial");

      // As with the other row controls, existing bindings are removed before this quantity setter
      // is attached, so on a recycled view the earlier item's binding is not kept alongside this
      // one.
      lcontrol = itemView.FindViewById<TextView>(Resource.Id.tbMenge);
      RemoveBindings(lcontrol);
      // A null quantity shows an empty text; a value such as 2.50 is shown through
      // decimal.ToString with the current culture, so "2.50" or "2,50".
      SetupSetterBinding(lcontrol, item, $"{nameof(item.BO)}.{nameof(item.BO.Menge)}", (decimal? menge, TextView tv) => {
        if (menge.HasValue) tv.Text = menge.ToString();
        else tv.Text = "";
      });
      UICustMgr.CustomizeElement(this, lcontrol, null, null, "MaterialDialog", "_neMenge", null, true);

      UICustMgr.CustomizeElement(this, itemView.FindViewById<TextView>(Resource.Id.lblMenge), "MatErfView_Menge", "Menge:", "MaterialDialog", "lblMenge");


      lcontrol = itemView.FindViewById<TextView>(Resource.Id.tbExDokBemerkung);
      // The remark is assigned once rather than bound, so the row shows the value it had when it
      // was rendered.
      lcontrol.Text = item.BO.Bemerkung;
      UICustMgr.CustomizeElement(this, lcontrol, null, null, "MaterialDialog", "tbBeschreibung", null, true);

      UICustMgr.CustomizeElement(this, itemView.FindViewById<TextView>(Resource.Id.lblbemerkungex), "MatErfView_Bemerkung", "Bemerkung:", "MaterialDialog", "cdotLabel3");

      return itemView;
    }

    #endregion
  }
}
