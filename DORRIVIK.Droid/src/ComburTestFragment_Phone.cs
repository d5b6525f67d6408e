/*
 * Shows a phone screen with a searchable list of Combur test records, backed by a ComburTestVL
 * view logic object. CreateViewLogic supplies that object, and the Logic property casts it back.
 * OnCreateRootView inflates the screen layout. OnCustomizeControls applies customizable texts.
 * OnCreateBindings wires the progress indicator, toolbar buttons, search field, list and
 * empty-data placeholder to the logic's properties and commands. The list binding calls RenderItem
 * for every row. RenderItem reuses or inflates a row view, drops its old bindings, and binds it to
 * one ComburTestBO: colour strips, date, creator, action buttons, person fields, an optional urine
 * type and ten test-parameter blocks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Mobile;
using Zendanix.Belmerel.Shared;
using AndroidX.Fragment.App;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using Microsoft.AppCenter.Crashes;

namespace DORRIVIK.Droid
{
  /// <summary>
  /// Registers this fragment under the view key "COMBURTEST" for phone-sized Android devices; the
  /// Activity attribute has MainLauncher false, so it is not the app's launch entry, and the soft
  /// keyboard pans the window instead of resizing it.
  /// </summary>
  [ViewRegistration("COMBURTEST", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
  [Android.App.Activity(Label = "DORRIVIKDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.StateUnchanged | SoftInput.AdjustPan)]
  public class ComburTestFragment_Phone : DORRIVIKFragmentBase
  {
    /// <summary>
    /// Shared by all instances and all rows; used only to format the record date in RenderItem.
    /// </summary>
    private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
    /// <summary>
    /// Used by both colour strips to turn the tab type's colour into a displayable colour, with the
    /// "mild" variant and the current UI culture's two-letter language code.
    /// </summary>
    private static SolidColorConverter _colorCnv = new SolidColorConverter();
    private static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();

    /// <summary>
    /// The returned object becomes base.Logic; it must stay a ComburTestVL, because the Logic
    /// property below casts it to that type.
    /// </summary>
    protected override ViewLogicBase CreateViewLogic()
    {
      return new ComburTestVL();
    }

    /// <summary>
    /// Typed access to the view logic; the cast throws InvalidCastException if CreateViewLogic is
    /// changed to return another type.
    /// </summary>
    protected ComburTestVL Logic { get { return (ComburTestVL)base.Logic; } }

    protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
    {
      // Inflates with a null root, so the Android inflater ignores the layout_* attributes of the
      // layout's top element when creating the view.
      return inflater.Inflate(Resource.Layout.ComburTestFragment_Phone_Layout, null);
    }

    protected override void OnCustomizeControls()
    {
      // Runs the base customization first, then overrides the empty-data placeholder and search
      // label with customizable texts, falling back to the given defaults.
      base.OnCustomizeControls();
            
      UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.v_norecords), "Global_NoData", "(no data available)");
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.tv_sbar_label), "Global_Search", "Search");
    }

    protected override void OnCreateBindings()
    {
      // Base bindings are set up before the screen-specific ones below.
      base.OnCreateBindings();
      
      // The progress bar is shown or hidden by the logic's LongActionInProgress flag.
      SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.piv_longactionpi), Logic, "LongActionInProgress");
      //Events etc. are bound down here
      SetupButtonBinding(FindViewById<Button>(Resource.Id.b_tl_refresh), Logic.RefreshCommand);
      // Ties the search field to the logic's FullTextSearch property; the list below shows
      // FilteredComburTestList rather than an unfiltered list.
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.et_sbar_filter), Logic, "FullTextSearch");
      
      // Add and external-documents buttons invoke their commands without a parameter, unlike the
      // per-row buttons in RenderItem.
      SetupButtonBinding(FindViewById<Button>(Resource.Id.bAdd), Logic.AddCommand);
      SetupButtonBinding(FindViewById<Button>(Resource.Id.b_ni_extdokumente), Logic.ExtDokumenteCommand);
      
      // The list shows FilteredComburTestList, builds each row with RenderItem, and keeps the
      // selected record in the logic's CurrentCT property.
      SetupListViewBinding<ComburTestBO>(FindViewById<ListView>(Resource.Id.comburtestlist), Logic.FilteredComburTestList,
        RenderItem, Logic, "CurrentCT");
      // Watches the filtered list's Count: with 0 records the placeholder is Visible, and with
      // e.g. 3 records it is Gone.
      SetupSetterBinding<int, View>(FindViewById<View>(Resource.Id.v_norecords),
        Logic.FilteredComburTestList, "Count", (value, v) =>
        {
          v.Visibility = value == 0 ? ViewStates.Visible : ViewStates.Gone;
        });
    }

    /// <summary>
    /// Called by the list binding for each visible row. It must fully rebind a recycled view,
    /// because convertView may still show and be bound to another record.
    /// </summary>
    private View RenderItem(ComburTestBO item, int position, IEnumerable<ComburTestBO> items, View convertView, ViewGroup parent)
    {
      // Reuses the recycled row when the list offers one; otherwise inflates a new row from
      // COMBURTEST_Row_Layout.
      View view = convertView ?? ((Android.App.Activity)Activity).LayoutInflater.Inflate(Resource.Layout.COMBURTEST_Row_Layout, null);

      // Clears bindings left on the row root before attaching the click, so a tap opens this
      // item's GlobalID and not a previous item's.
      RemoveBindings(view);
      SetupClickBinding(view, Logic.OpenCommand, item.GlobalID);

      //Render Item
      RemoveBindings(view.FindViewById<RelativeLayout>(Resource.Id.ln_tl_colorstrip));
      // Colour strip for the record's ReiterTyp: with no tab type it uses the canccel_black colour
      // resource, otherwise the converted tab colour; the setter runs again when ReiterTyp
      // changes.
      SetupSetterBinding<ReiterTypBO, RelativeLayout>(view.FindViewById<RelativeLayout>(Resource.Id.ln_tl_colorstrip), item, "ReiterTyp",
        (ReiterTypBO reiter, RelativeLayout ll) =>
        {
          if (reiter == null)
          {
            ll.SetBackgroundColor(Resources.GetColor(Resource.Color.canccel_black, null));
          }
          else
          {
            ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
          }
        });
      // Second strip, coloured by the same rule, so both strips always show the same colour for a
      // record.
      RemoveBindings(view.FindViewById<RelativeLayout>(Resource.Id.ln_notestrip));
      SetupSetterBinding<ReiterTypBO, RelativeLayout>(view.FindViewById<RelativeLayout>(Resource.Id.ln_notestrip), item, "ReiterTyp",
        (ReiterTypBO reiter, RelativeLayout ll) =>
        {
          if (reiter == null)
          {
            ll.SetBackgroundColor(Resources.GetColor(Resource.Color.canccel_black, null));
          }
          else
          {
            ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
          }
        });

      // The variable tv is reused for several TextViews; each one is cleared with RemoveBindings
      // before it is bound to the current item.
      TextView tv = view.FindViewById<TextView>(Resource.Id.tvdate);
      RemoveBindings(tv);
      // Shows BO.ComburTestDatum formatted through the shared date converter.
      SetupTextViewBinding(tv, item, "BO.ComburTestDatum", _dateTimeCnv);

      tv = view.FindViewById<TextView>(Resource.Id.tv_benutzer);
      RemoveBindings(tv);
      SetupTextViewBinding(tv, item, "CreatedBy");

      // Edit, tab and delete buttons each pass the row's GlobalID as the command parameter, so the
      // logic knows which record was chosen.
      Button bu = view.FindViewById<Button>(Resource.Id.save_button);
      RemoveBindings(bu);
      SetupButtonBinding(bu, Logic.EditCommand, item.GlobalID);
      bu = view.FindViewById<Button>(Resource.Id.reiter_button);
      RemoveBindings(bu);
      SetupButtonBinding(bu, Logic.ReiterCommand, item.GlobalID);
      bu = view.FindViewById<Button>(Resource.Id.b_deletecomburtest);
      RemoveBindings(bu);
      SetupButtonBinding(bu, Logic.DeleteCommand, item.GlobalID);

      // Enabled states come from the item's EditEnabled, ReiterEnabled and DeleteEnabled flags.
      // These bindings must stay after the RemoveBindings calls above, or they would be removed
      // again on the same buttons.
      SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.save_button), item, "EditEnabled");
      SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.reiter_button), item, "ReiterEnabled");
      SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.b_deletecomburtest), item, "DeleteEnabled");

      tv = view.FindViewById<TextView>(Resource.Id.tv_fachperson);
      RemoveBindings(tv);
      SetupTextViewBinding(tv, item, "FachPersonName");
      // Customization keyed by the "ComburtestDialogNew" dialog and the field name, with the field
      // marked as required.
      UICustMgr.CustomizeElement(this, tv, dialogName: "ComburtestDialogNew", vl: "cbFachperson", required: true);
      
      // Label of the professional field, with a customizable text and the default "Fachperson:".
      UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.tv_sbar_fachperson_admin), "ComburTestView_Fachperson", "Fachperson:", dialogName: "ComburtestDialogNew", vl: "lblFachperson");

      // Employee name field, following the same bind-then-customize pattern as the professional
      // field.
      tv = view.FindViewById<TextView>(Resource.Id.tv_mitarbeiter);
      RemoveBindings(tv);
      SetupTextViewBinding(tv, item, "MitarbeiterName");
      UICustMgr.CustomizeElement(this, tv, dialogName: "ComburtestDialogNew", vl: "cbMitarbeiter", required: true);
      
      UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.tv_sbar_mitarbeiter_admin), "ComburTestView_Mitarbeiter", "Mitarbeiter:", dialogName: "ComburtestDialogNew", vl: "lblMitarbeiter");

      // The urine type field and its label are filled only when the current account's
      // MaxApiVersion is at least V12; for lower versions both views are set to Gone.
      if (DORRIVIKApplicationSource.Application.CurrentAccount.BO.MaxApiVersion >= (int)ApiVersionEnum.V12)
      {
        tv = view.FindViewById<TextView>(Resource.Id.tv_urintyp);
        RemoveBindings(tv);
        SetupTextViewBinding(tv, item, "UrinTypName");
        UICustMgr.CustomizeElement(this, tv, dialogName: "ComburtestDialogNew", vl: "cbUrinTyp", required: true);

        UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.tv_sbar_urintyp_admin), "ComburTestView_UrinTyp", "Ureatype:", dialogName: "ComburtestDialogNew", vl: "lblUrinTyp");
      }
      else
      {
        view.FindViewById<TextView>(Resource.Id.tv_urintyp).Visibility = ViewStates.Gone;
        view.FindViewById<TextView>(Resource.Id.tv_sbar_urintyp_admin).Visibility = ViewStates.Gone;
      }

      // Remark text from BO.Bemerkung, customized under the same dialog with its label below.
      tv = view.FindViewById<TextView>(Resource.Id.tv_bemerkung);
      RemoveBindings(tv);
      SetupTextViewBinding(tv, item, "BO.Bemerkung");
      UICustMgr.CustomizeElement(this, tv, dialogName: "ComburtestDialogNew", vl: "tbBemerkung", required: true);

      UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.tv_sbar_bemerkung_admin), "ComburTestView_Bemerkung", "Bemerkung:", dialogName: "ComburtestDialogNew", vl: "lblBemerkung");

      // First of ten parameter blocks (LC, Nitrit, pH, Eiweiss, Glucose, Keton, Urobilinogen,
      // Bilirubin, Blut, Haemoglobin). Each has a label, a container, a swatch image and a value
      // text, handled in the same order.
      TextView lc = view.FindViewById<TextView>(Resource.Id.sbar_lc);
      RelativeLayout rllc = view.FindViewById<RelativeLayout>(Resource.Id.rl_lc);
      ImageView imglc = view.FindViewById<ImageView>(Resource.Id.iv_lc);
      TextView lcval = view.FindViewById<TextView>(Resource.Id.valuelc);

      // The label and its container are customized under the same "lblLC" key, so both follow the
      // same customization.
      UICustMgr.CustomizeElement(this, lc, "ComburTestView_LC", "LC:", dialogName: "ComburtestDialogNew", vl: "lblLC");
      UICustMgr.CustomizeElement(this, rllc, dialogName: "ComburtestDialogNew", vl: "lblLC");

      // The container copies the label's visibility, so the whole block is hidden when the record
      // has no LC result.
      lc.Visibility = item.HasLC ? ViewStates.Visible : ViewStates.Gone;
      rllc.Visibility = lc.Visibility;

      RemoveBindings(imglc);
      RemoveBindings(lcval);
      // Decodes the selected LC item's BinData string into a bitmap and stretches it by 1.122
      // horizontally and 1.212 vertically; the setter runs again when that path's value changes.
      SetupSetterBinding<string, ImageView>(imglc, item, "LCItem.BO.BinData",
        (stringdata, img) =>
        {
          img.SetImageBitmap(BitmapMisc.DecodeBitmap(stringdata));
          img.ScaleX = 1.122f;
          img.ScaleY = 1.212f;
        });

      // Shows the stored LC value next to the swatch.
      SetupTextViewBinding(lcval, item, "BO.Lc");

      // Nitrit block, driven by HasNitrit, NitritItem.BO.BinData and BO.Nitrit.
      TextView nit = view.FindViewById<TextView>(Resource.Id.sbar_nitrit);
      RelativeLayout rlnit = view.FindViewById<RelativeLayout>(Resource.Id.rl_nitrit);
      ImageView imgnit = view.FindViewById<ImageView>(Resource.Id.iv_nitrit);
      TextView nitval = view.FindViewById<TextView>(Resource.Id.valuenitrit);

      UICustMgr.CustomizeElement(this, nit, "ComburTestView_Nitrit", "Nitrit:", dialogName: "ComburtestDialogNew", vl: "lblNitrit");
      UICustMgr.CustomizeElement(this, rlnit, dialogName: "ComburtestDialogNew", vl: "lblNitrit");

      // Container visibility follows the label, as in the LC block.
      nit.Visibility = item.HasNitrit ? ViewStates.Visible : ViewStates.Gone;
      rlnit.Visibility = nit.Visibility;
      RemoveBindings(imgnit);
      RemoveBindings(nitval);
      SetupSetterBinding<string, ImageView>(imgnit, item, "NitritItem.BO.BinData",
        (stringdata, img) =>
        {
          img.SetImageBitmap(BitmapMisc.DecodeBitmap(stringdata));
          img.ScaleX = 1.122f;
          img.ScaleY = 1.212f;
        });
      SetupTextViewBinding(nitval, item, "BO.Nitrit");

      // pH block; its container id is rl_pH, unlike the lower-case ids of the other blocks.
      TextView ph = view.FindViewById<TextView>(Resource.Id.sbar_ph);
      RelativeLayout rlph = view.FindViewById<RelativeLayout>(Resource.Id.rl_pH);
      ImageView imgph = view.FindViewById<ImageView>(Resource.Id.iv_ph);
      TextView phval = view.FindViewById<TextView>(Resource.Id.valueph);

      UICustMgr.CustomizeElement(this, ph, "ComburTestView_PH", "pH:", dialogName: "ComburtestDialogNew", vl: "lblPh");
      UICustMgr.CustomizeElement(this, rlph, dialogName: "ComburtestDialogNew", vl: "lblPh");

      ph.Visibility = item.HasPH ? ViewStates.Visible : ViewStates.Gone;
      rlph.Visibility = ph.Visibility;
      RemoveBindings(imgph);
      RemoveBindings(phval);
      // Same decoding and scaling as the other swatches, using PHItem.BO.BinData.
      SetupSetterBinding<string, ImageView>(imgph, item, "PHItem.BO.BinData",
        (stringdata, img) =>
        {
          img.SetImageBitmap(BitmapMisc.DecodeBitmap(stringdata));
          img.ScaleX = 1.122f;
          img.ScaleY = 1.212f;
        });
      SetupTextViewBinding(phval, item, "BO.PH");

      // Eiweiss block, driven by HasEiweiss and bound to EiweissItem.BO.BinData and BO.Eiweiss.
      TextView ei = view.FindViewById<TextView>(Resource.Id.sbar_eiweiss);
      RelativeLayout rlei = view.FindViewById<RelativeLayout>(Resource.Id.rl_eiweiss);
      ImageView imgei = view.FindViewById<ImageView>(Resource.Id.iv_eiweiss);
      TextView eival = view.FindViewById<TextView>(Resource.Id.valueeiweiss);

      UICustMgr.CustomizeElement(this, ei, "ComburTestView_Eiweiss", "Eiweiss:", dialogName: "ComburtestDialogNew", vl: "lblEiweiss");
      UICustMgr.CustomizeElement(this, rlei, dialogName: "ComburtestDialogNew", vl: "lblEiweiss");

      ei.Visibility = item.HasEiweiss ? ViewStates.Visible : ViewStates.Gone;
      rlei.Visibility = ei.Visibility;
      RemoveBindings(imgei);
      RemoveBindings(eival);
      SetupSetterBinding<string, ImageView>(imgei, item, "EiweissItem.BO.BinData",
        (stringdata, img) =>
        {
          img.SetImageBitmap(BitmapMisc.DecodeBitmap(stringdata));
          img.ScaleX = 1.122f;
          img.ScaleY = 1.212f;
        });
      SetupTextViewBinding(eival, item, "BO.Eiweiss");

      // Glucose block, driven by HasGlucose and bound to GlucoseItem.BO.BinData and BO.Glucose.
      TextView glu = view.FindViewById<TextView>(Resource.Id.sbar_glucose);
      RelativeLayout rlglu = view.FindViewById<RelativeLayout>(Resource.Id.rl_glucose);
      ImageView imgglu = view.FindViewById<ImageView>(Resource.Id.iv_glucose);
      TextView gluval = view.FindViewById<TextView>(Resource.Id.valueglucose);

      UICustMgr.CustomizeElement(this, glu, "ComburTestView_Glucose", "Glucose:", dialogName: "ComburtestDialogNew", vl: "lblGlucose");
      UICustMgr.CustomizeElement(this, rlglu, dialogName: "ComburtestDialogNew", vl: "lblGlucose");

      glu.Visibility = item.HasGlucose ? ViewStates.Visible : ViewStates.Gone;
      rlglu.Visibility = glu.Visibility;
      RemoveBindings(imgglu);
      RemoveBindings(gluval);
      SetupSetterBinding<string, ImageView>(imgglu, item, "GlucoseItem.BO.BinData",
        (stringdata, img) =>
        {
          img.SetImageBitmap(BitmapMisc.DecodeBitmap(stringdata));
          img.ScaleX = 1.122f;
          img.ScaleY = 1.212f;
        });
      SetupTextViewBinding(gluval, item, "BO.Glucose");

      // Keton block, driven by HasKeton and bound to KetonItem.BO.BinData and BO.Keton.
      TextView ket = view.FindViewById<TextView>(Resource.Id.sbar_keton);
      RelativeLayout rlket = view.FindViewById<RelativeLayout>(Resource.Id.rl_keton);
      ImageView imgket = view.FindViewById<ImageView>(Resource.Id.iv_keton);
      TextView ketval = view.FindViewById<TextView>(Resource.Id.valueketon);

      UICustMgr.CustomizeElement(this, ket, "ComburTestView_Keton", "Keton:", dialogName: "ComburtestDialogNew", vl: "lblKeton");
      UICustMgr.CustomizeElement(this, rlket, dialogName: "ComburtestDialogNew", vl: "lblKeton");

      ket.Visibility = item.HasKeton ? ViewStates.Visible : ViewStates.Gone;
      rlket.Visibility = ket.Visibility;
      RemoveBindings(imgket);
      RemoveBindings(ketval);
      SetupSetterBinding<string, ImageView>(imgket, item, "KetonItem.BO.BinData",
        (stringdata, img) =>
        {
          img.SetImageBitmap(BitmapMisc.DecodeBitmap(stringdata));
          img.ScaleX = 1.122f;
          img.ScaleY = 1.212f;
        });
      SetupTextViewBinding(ketval, item, "BO.Keton");

      // Urobilinogen block, driven by HasUrobilinogen and bound to UrobilinogenItem.BO.BinData and
      // BO.Urobilinogen.
      TextView uro = view.FindViewById<TextView>(Resource.Id.sbar_urobilinogen);
      RelativeLayout rluro = view.FindViewById<RelativeLayout>(Resource.Id.rl_urobilinogen);
      ImageView imguro = view.FindViewById<ImageView>(Resource.Id.iv_urobilinogen);
      TextView uroval = view.FindViewById<TextView>(Resource.Id.valueurobilinogen);

      UICustMgr.CustomizeElement(this, uro, "ComburTestView_Urobilinogen", "Urobilinogen:", dialogName: "ComburtestDialogNew", vl: "lblUrobilinogen");
      UICustMgr.CustomizeElement(this, rluro, dialogName: "ComburtestDialogNew", vl: "lblUrobilinogen");

      uro.Visibility = item.HasUrobilinogen ? ViewStates.Visible : ViewStates.Gone;
      rluro.Visibility = uro.Visibility;
      RemoveBindings(imguro);
      RemoveBindings(uroval);
      SetupSetterBinding<string, ImageView>(imguro, item, "UrobilinogenItem.BO.BinData",
        (stringdata, img) =>
        {
          img.SetImageBitmap(BitmapMisc.DecodeBitmap(stringdata));
          img.ScaleX = 1.122f;
          img.ScaleY = 1.212f;
        });
      SetupTextViewBinding(uroval, item, "BO.Urobilinogen");

      // Bilirubin block, driven by HasBilirubin and bound to BilirubinItem.BO.BinData and
      // BO.Bilirubin.
      TextView bil = view.FindViewById<TextView>(Resource.Id.sbar_bilirubin);
      RelativeLayout rlbil = view.FindViewById<RelativeLayout>(Resource.Id.rl_bilirubin);
      ImageView imgbil = view.FindViewById<ImageView>(Resource.Id.iv_bilirubin);
      TextView bilval = view.FindViewById<TextView>(Resource.Id.valuebilirubin);

      UICustMgr.CustomizeElement(this, bil, "ComburTestView_Bilirubin", "Bilirubin:", dialogName: "ComburtestDialogNew", vl: "lblBilirubin");
      UICustMgr.CustomizeElement(this, rlbil, dialogName: "ComburtestDialogNew", vl: "lblBilirubin");

      bil.Visibility = item.HasBilirubin ? ViewStates.Visible : ViewStates.Gone;
      rlbil.Visibility = bil.Visibility;
      RemoveBindings(imgbil);
      RemoveBindings(bilval);
      SetupSetterBinding<string, ImageView>(imgbil, item, "BilirubinItem.BO.BinData",
        (stringdata, img) =>
        {
          img.SetImageBitmap(BitmapMisc.DecodeBitmap(stringdata));
          img.ScaleX = 1.122f;
          img.ScaleY = 1.212f;
        });
      SetupTextViewBinding(bilval, item, "BO.Bilirubin");

      // Blut block, driven by HasBlut and bound to BlutItem.BO.BinData and BO.Blut.
      TextView blut = view.FindViewById<TextView>(Resource.Id.sbar_blut);
      RelativeLayout rlblut = view.FindViewById<RelativeLayout>(Resource.Id.rl_blut);
      ImageView imgblut = view.FindViewById<ImageView>(Resource.Id.iv_blut);
      TextView blutval = view.FindViewById<TextView>(Resource.Id.valueblut);

      UICustMgr.CustomizeElement(this, blut, "ComburTestView_Blut", "Blut:", dialogName: "ComburtestDialogNew", vl: "lblBlut");
      UICustMgr.CustomizeElement(this, rlblut, dialogName: "ComburtestDialogNew", vl: "lblBlut");

      blut.Visibility = item.HasBlut ? ViewStates.Visible : ViewStates.Gone;
      rlblut.Visibility = blut.Visibility;
      RemoveBindings(imgblut);
      RemoveBindings(blutval);
      SetupSetterBinding<string, ImageView>(imgblut, item, "BlutItem.BO.BinData",
        (stringdata, img) =>
        {
          img.SetImageBitmap(BitmapMisc.DecodeBitmap(stringdata));
          img.ScaleX = 1.122f;
          img.ScaleY = 1.212f;
        });
      SetupTextViewBinding(blutval, item, "BO.Blut");

      // Haemoglobin block, last of the ten, driven by HasHaemoglobin and bound to
      // HaemoglobinItem.BO.BinData and BO.Haemoglobin.
      TextView hb = view.FindViewById<TextView>(Resource.Id.sbar_haemoglobin);
      RelativeLayout rlhb = view.FindViewById<RelativeLayout>(Resource.Id.rl_haemoglobin);
      ImageView imghb = view.FindViewById<ImageView>(Resource.Id.iv_haemoglobin);
      TextView hbval = view.FindViewById<TextView>(Resource.Id.valuehaemoglobin);

      UICustMgr.CustomizeElement(this, hb, "ComburTestView_Haemoglobin", "Haemoglobin:", dialogName: "ComburtestDialogNew", vl: "lblHaemoglobin");
      UICustMgr.CustomizeElement(this, rlhb, dialogName: "ComburtestDialogNew", vl: "lblHaemoglobin");

      // As in every block, the visibility flags are read once per render and are not bindings, so
      // they change only when the row is rendered again.
      hb.Visibility = item.HasHaemoglobin ? ViewStates.Visible : ViewStates.Gone;
      rlhb.Visibility = hb.Visibility;
      RemoveBindings(imghb);
      RemoveBindings(hbval);
      SetupSetterBinding<string, ImageView>(imghb, item, "HaemoglobinItem.BO.BinData",
        (stringdata, img) =>
        {
          img.SetImageBitmap(BitmapMisc.DecodeBitmap(stringdata));
          img.ScaleX = 1.122f;
          img.ScaleY = 1.212f;
        });
      SetupTextViewBinding(hbval, item, "BO.Haemoglobin");


      // Returns the rebound row, either the recycled convertView or the newly inflated view, for
      // the list to display.
      return view;
    }
  }
}
