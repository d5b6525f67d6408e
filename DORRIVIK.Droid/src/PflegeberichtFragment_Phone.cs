/*
 * Shows a list of PflegeberichtVL report items on a phone, one row per PflegeberichtBO, and ties
 * each control to the view logic through the data-binding helpers of EDKMFragmentBase. The
 * overrides act as hooks for the base class: CreateViewLogic supplies the logic object,
 * OnCreateRootView the layout, OnCustomizeControls the customisable texts, and OnCreateBindings
 * the bindings for the toolbar, the search box and the list. The list binding calls RenderPBItem
 * for every row. That method reuses a recycled row view, drops the bindings it held, and binds the
 * row to the new item's commands (keyed by GlobalID), text fields and enabled flags. It also shows
 * or hides the measure and drug fields according to MassnahmeAndMedikationPresent.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using AndroidX.Fragment.App;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Android;
using DORRIVIK.Droid.PlatformHelpers;
using DORRIVIK.Shared.VL;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using Android.Views;
using DORRIVIK.Shared;
using Fragment = AndroidX.Fragment.App.Fragment;
using Android.Content.Res;



using Android.Graphics;
using Android.Provider;

namespace DORRIVIK.Droid
{
  /// <summary>
  /// Registered under the key "PFLEGEBERICHT" for phone devices on Android. The soft-input flags
  /// leave the keyboard state as it is and pan the window instead of resizing it when the keyboard
  /// opens.
  /// </summary>
  [Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon"
    , WindowSoftInputMode = SoftInput.StateUnchanged | SoftInput.AdjustPan)]
  [ViewRegistration("PFLEGEBERICHT", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
  public class PflegeberichtFragment_Phone : EDKMFragmentBase
  {
    /// <summary>
    /// Static converters shared by every instance and every row. The date converter formats the
    /// event date, and the colour converter turns a tab type's colour into the row background.
    /// </summary>
    private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
    private static SolidColorConverter _colorCnv = new SolidColorConverter();
    private static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();
    /// <summary>
    /// The Logic property below casts base.Logic to PflegeberichtVL, so returning any other type
    /// here would make that cast throw.
    /// </summary>
    protected override Zendanix.Belmerel.Shared.ViewLogicBase CreateViewLogic()
    {
      return new PflegeberichtVL();
    }

    protected PflegeberichtVL Logic
    {
      get { return (PflegeberichtVL)base.Logic; }
    }

    /// <summary>
    /// Inflated with a null root, so the layout_ parameters on the XML root element are not
    /// resolved against a parent.
    /// </summary>
    protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
    {
      return inflater.Inflate(Resource.Layout.Pflegeberichte_Phone, null);
    }

    protected override void OnCustomizeControls()
    {
      // The base customisation runs first, then the two fragment-level texts get their customised
      // captions, falling back to the given English defaults.
      base.OnCustomizeControls();

      UICustMgr.CustomizeElement(this,
                                 FindViewById(Resource.Id.txtNoData),
                                 UICust.Global_NoData,
                                 defaultText: "(no data available)");

      UICustMgr.CustomizeElement(this,
                                 FindViewById<TextView>(Resource.Id.lblSearch),
                                 UICust.Global_Search,
                                 defaultText: "Search");
    }

    protected override void OnCreateBindings()
    {
      base.OnCreateBindings();

      // The progress bar follows LongActionInProgress on the logic, so it is shown only while a
      // long action runs.
      SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.pb_Editor_Animation), Logic, "LongActionInProgress");

      SetupButtonBinding(FindViewById<Button>(Resource.Id.btn_Refresh), Logic.RefreshCommand);

      // The search box is tied to FullTextSearch, which the logic can use to narrow
      // FilteredPflegeberichtList.
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.edtSearch), Logic, "FullTextSearch");

      SetupButtonBinding(FindViewById<Button>(Resource.Id.btn_PFB_Add), Logic.AddCommand);
      SetupButtonBinding(FindViewById<Button>(Resource.Id.btn_ExtDok), Logic.ExtDokumenteCommand);

      // Rows come from FilteredPflegeberichtList and each is built by RenderPBItem. The selected
      // row is written to the logic's CurrentPB property.
      SetupListViewBinding<PflegeberichtBO>(FindViewById<ListView>(Resource.Id.lv_PFBs),
                                  Logic.FilteredPflegeberichtList,
                                  RenderPBItem,
                                  Logic,
                                  "CurrentPB");

      // Watches the filtered list's Count. For example, a count of 0 shows the "no data" text and
      // a count of 3 hides it, so the placeholder and the list never appear together for a
      // non-empty list.
      SetupSetterBinding<int, View>(FindViewById<View>(Resource.Id.txtNoData),
                                    Logic.FilteredPflegeberichtList,
                                    "Count",
                                    (int value, View v) => { v.Visibility = (value == 0 ? ViewStates.Visible : ViewStates.Gone); });
    }

    /// <summary>
    /// Row factory for the list binding. It receives the item, its position, the whole sequence and
    /// a possibly recycled convertView, and returns the view to display. Each binding below is tied
    /// to this item, so every child view is cleared before it is bound again.
    /// </summary>
    private View RenderPBItem(PflegeberichtBO item, int position, IEnumerable<PflegeberichtBO> items, View convertView, ViewGroup parent)
    {
      View v = convertView;
      // A fresh row is inflated only when there is no recycled view to reuse, again with a null
      // root.
      if (v == null)
      {
        v = Activity.LayoutInflater.Inflate(Resource.Layout.PflegeberichtItem_Phone, null);
      }
      // Clears the row's own bindings before the click binding is added. Without this, a recycled
      // row could keep the OpenCommand binding for the GlobalID of the item it showed before.
      RemoveBindings(v);

      // Events binden

      SetupClickBinding<Guid>(v,
        Logic.OpenCommand, item.GlobalID);

      // Both header strips (rl_PersonenDM and rl_PersonenSN) get the same colour rule from
      // ReiterTyp. A null tab type falls back to the light background colour resource. Otherwise
      // reiter.BO.Color is converted, with the current UI culture's two-letter language name as
      // the last argument.
      RemoveBindings(v.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.rl_PersonenDM));
      SetupSetterBinding<ReiterTypBO, Android.Widget.RelativeLayout>(v.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.rl_PersonenDM),
        item,
        "ReiterTyp",
        (reiter, ll) => 
        {
            if (reiter == null)
            {
                ll.SetBackgroundColor(Resources.GetColor(Resource.Color.backgroundColorLight, null));
            }
            else
            {
                ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, null, System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
            }

        });

      // Same rule as the strip above, applied to the second strip so both change colour together
      // whenever ReiterTyp changes on the item.
      RemoveBindings(v.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.rl_PersonenSN));
      SetupSetterBinding<ReiterTypBO, Android.Widget.RelativeLayout>(v.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.rl_PersonenSN),
        item,
        "ReiterTyp",
        (reiter, ll) =>
        {
            if (reiter == null)
            {
                ll.SetBackgroundColor(Resources.GetColor(Resource.Color.backgroundColorLight, null));
            }
            else
            {
                ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, null, System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
            }
        });

      RemoveBindings(v.FindViewById<TextView>(Resource.Id.txtEreignisDatum));
      // The event date is bound through the nested path BO.EreignisDatum2 and formatted by the
      // shared date converter.
      SetupTextViewBinding<object>(v.FindViewById<TextView>(Resource.Id.txtEreignisDatum),
        item,
        "BO.EreignisDatum2", _dateTimeCnv);

      RemoveBindings(v.FindViewById<TextView>(Resource.Id.txtCreatedBy));
      SetupTextViewBinding(v.FindViewById<TextView>(Resource.Id.txtCreatedBy),
        item,
        "CreatedBy");

      // Events binden
      RemoveBindings(v.FindViewById<Button>(Resource.Id.btn_editPflegebericht));
      // The edit, tab and delete buttons each pass the item's GlobalID as the command parameter
      // together with the extra true flag. The details button below is bound without that flag.
      SetupButtonBinding(v.FindViewById<Button>(Resource.Id.btn_editPflegebericht),
        Logic.EditCommand, item.GlobalID, true);

      RemoveBindings(v.FindViewById<Button>(Resource.Id.btn_PersReiter));
      SetupButtonBinding(v.FindViewById<Button>(Resource.Id.btn_PersReiter),
        Logic.ReiterCommand, item.GlobalID, true);

      RemoveBindings(v.FindViewById<Button>(Resource.Id.btn_todoDelete));
      SetupButtonBinding(v.FindViewById<Button>(Resource.Id.btn_todoDelete),
        Logic.DeleteCommand, item.GlobalID, true);

      RemoveBindings(v.FindViewById<Button>(Resource.Id.btn_PflegeberichtDetails));
      SetupButtonBinding(v.FindViewById<Button>(Resource.Id.btn_PflegeberichtDetails),
        Logic.DetailCommand, item.GlobalID);

      // The enabled state of the three action buttons follows the item's EditEnabled,
      // ReiterEnabled and DeleteEnabled. These bindings are added after the RemoveBindings calls
      // on the same buttons above, so a RemoveBindings call placed after this point would undo
      // them.
      SetupViewEnabledBinding(v.FindViewById<Button>(Resource.Id.btn_editPflegebericht),
        item,
        "EditEnabled");

      SetupViewEnabledBinding(v.FindViewById<Button>(Resource.Id.btn_PersReiter),
        item,
        "ReiterEnabled");

      SetupViewEnabledBinding(v.FindViewById<Button>(Resource.Id.btn_todoDelete),
        item,
        "DeleteEnabled");

      // Ereignis

      TextView tempView = v.FindViewById<TextView>(Resource.Id.tbEreignis);
      RemoveBindings(tempView);
      SetupTextViewBinding(
        tempView,
        item,
        "EreignisName");
      // The read-only text views are customised as mandatory under the control name of the
      // matching input in the dialog.
      UICustMgr.CustomizeElement(this,
                                tempView,
                                dialogName: "PflegeberichtReserveMedDialog",
                                controlName: "cbEreignis",
                                mandatory: true);

      UICustMgr.CustomizeElement(this,
                                 v.FindViewById<TextView>(Resource.Id.lblEv),
                                 UICust.PflegeberichtView_Ereignis,
                                 defaultText: "Event:",
                                 dialogName: "PflegeberichtReserveMedDialog",
                                 controlName: "lblEreignis");

      // Ereignis-Kommentar

      tempView = v.FindViewById<TextView>(Resource.Id.tbEvCom);
      RemoveBindings(tempView);
      // The event comment is read through the nested BO path, unlike the event name, which comes
      // from a property on the item itself.
      SetupTextViewBinding(
        tempView,
        item,
        "BO.EreignisBemerkung");
      UICustMgr.CustomizeElement(this,
                          tempView,
                          dialogName: "PflegeberichtReserveMedDialog",
                          controlName: "tbEreignisKomm",
                          mandatory: true);

      UICustMgr.CustomizeElement(this,
                                  v.FindViewById<TextView>(Resource.Id.lblEvCom),
                                  UICust.PflegeberichtView_EreignisKomment,
                                  defaultText: "Event comment:",
                                  dialogName: "PflegeberichtReserveMedDialog",
                                  controlName: "lblEreignisKomm");

      // Aktion

      tempView = v.FindViewById<TextView>(Resource.Id.tbAktion);
      RemoveBindings(tempView);
      // The action name and action comment follow the same pattern as the event pair above.
      SetupTextViewBinding(
        tempView,
        item,
        "AktionName");
      UICustMgr.CustomizeElement(this,
                          tempView,
                          dialogName: "PflegeberichtReserveMedDialog",
                          controlName: "cbAktion",
                          mandatory: true);

      UICustMgr.CustomizeElement(this,
                                  v.FindViewById<TextView>(Resource.Id.lblAktion),
                                  UICust.PflegeberichtView_Aktion,
                                  defaultText: "Action:",
                                  dialogName: "PflegeberichtReserveMedDialog",
                                  controlName: "lblAktion");

      // Aktions-Kommentar

      tempView = v.FindViewById<TextView>(Resource.Id.tbAkt);
      RemoveBindings(tempView);
      SetupTextViewBinding(
        tempView,
        item,
        "BO.AktionBemerkung");
      UICustMgr.CustomizeElement(this,
                          tempView,
                          dialogName: "PflegeberichtReserveMedDialog",
                          controlName: "tbAktionKomm",
                          mandatory: true);

      UICustMgr.CustomizeElement(this,
                                  v.FindViewById<TextView>(Resource.Id.lblAkt),
                                  UICust.PflegeberichtView_AktionKomment,
                                  defaultText: "Action comment:",
                                  dialogName: "PflegeberichtReserveMedDialog",
                                  controlName: "lblAktionKomm");

      // Besonderes

      tempView = v.FindViewById<TextView>(Resource.Id.tbBesonderes);
      RemoveBindings(tempView);
      // The special-case name and its comment come next. Both text views carry the same dialog
      // control name.
      SetupTextViewBinding(
        tempView,
        item,
        "BesondName");
      UICustMgr.CustomizeElement(this,
                          tempView,
                          dialogName: "PflegeberichtReserveMedDialog",
                          controlName: "cbBesond",
                          mandatory: true);

      UICustMgr.CustomizeElement(this,
                                  v.FindViewById<TextView>(Resource.Id.lblBesond),
                                  UICust.PflegeberichtView_Besonderes,
                                  defaultText: "Specials:",
                                  dialogName: "PflegeberichtReserveMedDialog",
                                  controlName: "lblBesond");

      // Besonderes-Kommentar

      tempView = v.FindViewById<TextView>(Resource.Id.tbBeso);
      RemoveBindings(tempView);
      SetupTextViewBinding(
        tempView,
        item,
        "BO.BesondBemerkung");
      UICustMgr.CustomizeElement(this,
                          tempView,
                          dialogName: "PflegeberichtReserveMedDialog",
                          controlName: "cbBesond",
                          mandatory: true);

      UICustMgr.CustomizeElement(this,
                                  v.FindViewById<TextView>(Resource.Id.lblBeso),
                                  UICust.PflegeberichtView_BesonderesKomment,
                                   defaultText: "Specials comment:",
                                   dialogName: "PflegeberichtReserveMedDialog",
                                   controlName: "lblBesondKomm");


      // Maßnahme
      tempView = v.FindViewById<TextView>(Resource.Id.tbMassnahme);
      RemoveBindings(tempView);
      // Everything in the measure and drug block is shown only when MassnahmeAndMedikationPresent
      // is true.
      SetupTextViewBinding(
        tempView,
        item,
        "MassnahmeName");
      UICustMgr.CustomizeElement(this,
                          tempView,
                          dialogName: "PflegeberichtReserveMedDialog",
                          controlName: "cbPflegemassnahme",
                          mandatory: true);

      // Visibility is set explicitly in both cases (Visible or Gone) for every row. A recycled row
      // would otherwise keep the visibility it had for its previous item.
      tempView.Visibility = (item.MassnahmeAndMedikationPresent) ? ViewStates.Visible : ViewStates.Gone;

      tempView = v.FindViewById<TextView>(Resource.Id.lblMassnahme);
      tempView.Visibility = (item.MassnahmeAndMedikationPresent) ? ViewStates.Visible : ViewStates.Gone;
      UICustMgr.CustomizeElement(this,
                                 tempView,
                                 UICust.PflegeberichtView_Massnahme,
                                 defaultText: "Massnahme:",
                                 dialogName: "PflegeberichtReserveMedDialog",
                                 controlName: "label1");

      // Like the neighbouring text views, this one is cleared with RemoveBindings before
      // binding, so on a recycled row the setter binding of the earlier item is detached.
      tempView = v.FindViewById<TextView>(Resource.Id.tbMassDauer);
      RemoveBindings(tempView);
      // The nullable duration is written as text by a setter. A null value gives an empty string,
      // and a value such as 2.5 is formatted with the current culture, for example "2.5" or "2,5".
      SetupSetterBinding<decimal?, TextView>(
        tempView,
        item,
        "BO.MassnahmenDauer",
        (val, tv) =>
        {
          if (val.HasValue)
          {
            tv.Text = val.Value.ToString();
          }
          else
          {
            tv.Text = "";
          }
        });

      UICustMgr.CustomizeElement(this,
                                  tempView,
                                  dialogName: "PflegeberichtReserveMedDialog",
                                  controlName: "numMassnahme",
                                  mandatory: true);

      tempView.Visibility = (item.MassnahmeAndMedikationPresent) ? ViewStates.Visible : ViewStates.Gone;

      // The minutes label is customised only by its UICust key and default text, without a dialog
      // or control name.
      tempView = v.FindViewById<TextView>(Resource.Id.lblMins);
      UICustMgr.CustomizeElement(this,
                                 tempView,
                                 UICust.PflegeberichtView_MassnahmeMins,
                                 defaultText: "mins:");

      tempView.Visibility = (item.MassnahmeAndMedikationPresent) ? ViewStates.Visible : ViewStates.Gone;

      tempView = v.FindViewById<TextView>(Resource.Id.lblMassnahmeDauer);
      tempView.Visibility = (item.MassnahmeAndMedikationPresent) ? ViewStates.Visible : ViewStates.Gone;
      UICustMgr.CustomizeElement(this,
                                 tempView,
                                 UICust.PflegeberichtView_MassnahmeDauer,
                                 defaultText: "Duration:",
                                 dialogName: "PflegeberichtReserveMedDialog",
                                 controlName: "label2");

      // Picks which of the two status images to show. With the block present, a MassnahmenErledigt
      // value of 1 shows imageView41, while 0 or null shows imageView42. With the block absent,
      // both images are hidden.
      if (item.MassnahmeAndMedikationPresent)
      {
        if (item.BO.MassnahmenErledigt.HasValue)
        {
          if (item.BO.MassnahmenErledigt.Value != 0)
          {
            v.FindViewById<ImageView>(Resource.Id.imageView41).Visibility = ViewStates.Visible;
            v.FindViewById<ImageView>(Resource.Id.imageView42).Visibility = ViewStates.Gone;
          }
          else
          {
            v.FindViewById<ImageView>(Resource.Id.imageView41).Visibility = ViewStates.Gone;
            v.FindViewById<ImageView>(Resource.Id.imageView42).Visibility = ViewStates.Visible;
          }
        }
        else
        {
          v.FindViewById<ImageView>(Resource.Id.imageView41).Visibility = ViewStates.Gone;
          v.FindViewById<ImageView>(Resource.Id.imageView42).Visibility = ViewStates.Visible;
        }
      }
      else
      {
        v.FindViewById<ImageView>(Resource.Id.imageView41).Visibility = ViewStates.Gone;
        v.FindViewById<ImageView>(Resource.Id.imageView42).Visibility = ViewStates.Gone;
      }

      tempView = v.FindViewById<TextView>(Resource.Id.tbMasKomm);
      RemoveBindings(tempView);
      // The measure comment is bound through BO.MassnahmenBemerkung and hidden together with the
      // rest of the measure block.
      SetupTextViewBinding(
        tempView,
        item,
        "BO.MassnahmenBemerkung");
      UICustMgr.CustomizeElement(this,
                                  tempView,
                                  dialogName: "PflegeberichtReserveMedDialog",
                                  controlName: "tbMassnahme",
                                  mandatory: true);

      tempView.Visibility = (item.MassnahmeAndMedikationPresent) ? ViewStates.Visible : ViewStates.Gone;

      tempView = v.FindViewById<TextView>(Resource.Id.lblMassComment);
      tempView.Visibility = (item.MassnahmeAndMedikationPresent) ? ViewStates.Visible : ViewStates.Gone;
      UICustMgr.CustomizeElement(this,
                                 tempView,
                                 UICust.PflegeberichtView_MassnahmeKomment,
                                 defaultText: "Massnahme comment:",
                                  dialogName: "PflegeberichtReserveMedDialog",
                                  controlName: "cdotLabel1");

      // Medikament
      tempView = v.FindViewById<TextView>(Resource.Id.tbMedikament);
      RemoveBindings(tempView);
      // The drug fields repeat the measure pattern: name, numeric value and comment, each hidden
      // when MassnahmeAndMedikationPresent is false.
      SetupTextViewBinding(
        tempView,
        item,
        "MedikamentName");
      UICustMgr.CustomizeElement(this,
                          tempView,
                          dialogName: "PflegeberichtReserveMedDialog",
                          controlName: "cbMedikament",
                          mandatory: true);

      tempView.Visibility = (item.MassnahmeAndMedikationPresent) ? ViewStates.Visible : ViewStates.Gone;

      tempView = v.FindViewById<TextView>(Resource.Id.lblMedikament);
      tempView.Visibility = (item.MassnahmeAndMedikationPresent) ? ViewStates.Visible : ViewStates.Gone;
      UICustMgr.CustomizeElement(this,
                                 tempView,
                                 UICust.PflegeberichtView_Medikament,
                                 defaultText: "Drug:",
                                 dialogName: "PflegeberichtReserveMedDialog",
                                 controlName: "lblMedikament");

      // Bound to BO.MedikamentDauer although the label calls it an amount; as with the measure
      // duration, the view is unbound before the new setter binding is added.
      tempView = v.FindViewById<TextView>(Resource.Id.tbMedikamentMenge);
      RemoveBindings(tempView);
      SetupSetterBinding<decimal?, TextView>(
        tempView,
        item,
        "BO.MedikamentDauer",
        (val, tv) =>
        {
          if (val.HasValue)
          {
            tv.Text = val.Value.ToString();
          }
          else
          {
            tv.Text = "";
          }
        });

      UICustMgr.CustomizeElement(this,
                                  tempView,
                                  dialogName: "PflegeberichtReserveMedDialog",
                                  controlName: "numMedikament",
                                  mandatory: true);

      tempView.Visibility = (item.MassnahmeAndMedikationPresent) ? ViewStates.Visible : ViewStates.Gone;

      tempView = v.FindViewById<TextView>(Resource.Id.lblMedikamentMenge);
      tempView.Visibility = (item.MassnahmeAndMedikationPresent) ? ViewStates.Visible : ViewStates.Gone;
      UICustMgr.CustomizeElement(this,
                                  tempView,
                                  UICust.PflegeberichtView_MedikamentMenge,
                                  defaultText: "Amount:",
                                  dialogName: "PflegeberichtReserveMedDialog",
                                  controlName: "cdotLabel3");

      tempView = v.FindViewById<TextView>(Resource.Id.tbMedikamentBemerkung);
      RemoveBindings(tempView);
      // The drug comment and its label close the drug block and follow the same visibility rule.
      SetupTextViewBinding(
        tempView,
        item,
        "BO.MedikamentBemerkung");
      UICustMgr.CustomizeElement(this,
                                  tempView,
                                 dialogName: "PflegeberichtReserveMedDialog",
                                 controlName: "tbMedikamentBem",
                                 mandatory: true);

      tempView.Visibility = (item.MassnahmeAndMedikationPresent) ? ViewStates.Visible : ViewStates.Gone;

      tempView = v.FindViewById<TextView>(Resource.Id.lblMedikamentBemerkung);
      tempView.Visibility = (item.MassnahmeAndMedikationPresent) ? ViewStates.Visible : ViewStates.Gone;
      UICustMgr.CustomizeElement(this,
                                  tempView,
                                  UICust.PflegeberichtView_MedikamentKomment,
                                  defaultText: "Drug comment:",
                                    dialogName: "PflegeberichtReserveMedDialog",
                                    controlName: "lblMedikamentKomm");

      // The finished row is returned to the list binding, whether it was newly inflated or
      // recycled.
      return v;
    }
  }
}
