/*
 * Shows a scrollable list of care report entries (PflegeberichtBO) and wires each one to commands
 * and properties of a PflegeberichtVL view logic. CreateViewLogic supplies that logic, and the
 * Logic property reads it back. OnCreateBindings connects the progress bar, the refresh, add and
 * external-document buttons, the full-text search box and the list. RenderPBItem builds or reuses
 * a row for each entry. Each reused row first has its earlier bindings removed and is then bound
 * to the current item, so it never keeps reacting to the entry it showed before. The three
 * converters are static and shared by every instance and every row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Localizations;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{
  /// <summary>
  /// AdjustPan moves the window instead of resizing it when the soft keyboard opens, and
  /// StateUnchanged leaves the keyboard's visibility as it was.
  /// </summary>
  [Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan|SoftInput.StateUnchanged)]
  [ViewRegistration("PFLEGEBERICHT", DeviceFormEnum.All, DevicePlatformEnum.Android)]
  public class PflegeberichtFragment : EDKMFragmentBase
  {
    /// <summary>
    /// Builds a new PflegeberichtVL each time it is called; the Logic property below depends on
    /// base.Logic being of this type.
    /// </summary>
    protected override ViewLogicBase CreateViewLogic()
    {
      return new PflegeberichtVL();
    }

    protected PflegeberichtVL Logic
    {
      // The cast throws InvalidCastException if base.Logic holds any other view logic type.
      get { return (PflegeberichtVL)base.Logic; }
    }

    protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
    {
      // The layout is inflated without a parent, so layout_ attributes on its root element are not
      // applied by the inflater.
      return inflater.Inflate(Resource.Layout.PflegeberichtView, null);
    }

    /// <summary>
    /// These converters are shared by all fragments and rows, so they must not carry per-row state.
    /// </summary>
    static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
    static SolidColorConverter _colorCnv = new SolidColorConverter();
    static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();

    protected override void OnCustomizeControls()
    {
      base.OnCustomizeControls();

      // Label "No data"
      UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.lblNoData), "Global_NoData", "(no data available)");
      // Same pattern as the label above: a customization key plus the text used when no customized
      // text exists.
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.btnSearchByString), "Global_Search", "Search");
    }

    protected override void OnCreateBindings()
    {
      base.OnCreateBindings();

      // Progress bar shall be displayed, when a long action is in progress.
      SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.progressBar), Logic, "LongActionInProgress");

      // Refresh shall force a reload of data from the server.
      SetupButtonBinding(FindViewById<Button>(Resource.Id.btnRefresh), Logic.RefreshCommand, false);

      // Kf_CommentDlg_003
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.txtFullTextSearch), Logic, "FullTextSearch");

      // Kf_PflegeberichtView_006
      SetupButtonBinding(FindViewById<Button>(Resource.Id.btnAdd), Logic.AddCommand, false);

      // Kf_PflegeberichtView_007
      SetupButtonBinding(FindViewById<Button>(Resource.Id.btnExtDocuments), Logic.ExtDokumenteCommand, false);

      // The rows come from FilteredPflegeberichtList and are drawn by RenderPBItem, and the
      // selected row is kept in sync with the logic's CurrentPB property.
      SetupListViewBinding(FindViewById<ListView>(Resource.Id.lstPflegeberichte), Logic.FilteredPflegeberichtList, RenderPBItem, Logic, "CurrentPB");

      // Setup empty list view
      SetupSetterBinding(FindViewById<View>(Resource.Id.lblNoData), Logic.FilteredPflegeberichtList, "Count",
        (value, v) =>
        {
          // Because the binding follows the list's Count, the label appears and disappears as the
          // filter changes: a Count of 0 shows "no data", and a Count of 3 hides it.
          v.Visibility = value == 0 ? ViewStates.Visible : ViewStates.Gone;
        });
    }

    /// <summary>
    /// Returns a list row bound to item, reusing convertView when the list hands one back. Every
    /// element that gets a binding first has its old bindings removed. Without this, a recycled row
    /// would still update from, and send commands for, the entry it showed before.
    /// </summary>
    private View RenderPBItem(DORRIVIK.Shared.PflegeberichtBO item, int position, IEnumerable<DORRIVIK.Shared.PflegeberichtBO> items, View convertView, ViewGroup parent)
    {
      View view = convertView;
      if (view == null)
      {
        // A new row is inflated only when there is no recycled view to reuse.
        view = Activity.LayoutInflater.Inflate(Resource.Layout.PflegeberichtListItem, null);
      }

      // This clears the root view's click binding, so tapping a recycled row opens this item's
      // GlobalID and not the GlobalID of the previous item.
      RemoveBindings(view);

      // Click on list item opens the entry
      SetupClickBinding(view, Logic.OpenCommand, item.GlobalID);

      // The top and bottom strips both follow ReiterTyp. A null value gives the transparent colour
      // resource, and any other value converts reiter.BO.Color, passing the UI language's
      // two-letter code as the culture argument.
      RemoveBindings(view.FindViewById<RelativeLayout>(Resource.Id.rlReiterTypOben));
      SetupSetterBinding(
        view.FindViewById<RelativeLayout>(Resource.Id.rlReiterTypOben),
        item,
        "ReiterTyp",
        (reiter, ll) => 
        {
          // GetColor is called with a null theme, so the colour comes straight from the resource.
          if (reiter == null) ll.SetBackgroundColor(this.Resources.GetColor(DORRIVIK.Droid.Resource.Color.reitertypeinstransparent, null));
          else ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, null, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
        });

      RemoveBindings(view.FindViewById<RelativeLayout>(Resource.Id.rlReiterTypUnten));
      SetupSetterBinding(
        view.FindViewById<RelativeLayout>(Resource.Id.rlReiterTypUnten),
        item,
        "ReiterTyp",
        (reiter, ll) =>
        {
          if (reiter == null) ll.SetBackgroundColor(this.Resources.GetColor(DORRIVIK.Droid.Resource.Color.reitertypeinstransparent, null));
          else ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, null, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
        });

      var t = view.FindViewById<TextView>(Resource.Id.lblTime);
      RemoveBindings(t);
      // The event date in BO.EreignisDatum2 is shown through the shared DateTimeConverter.
      SetupTextViewBinding(t, item, "BO.EreignisDatum2", _dateTimeCnv);

      t = view.FindViewById<TextView>(Resource.Id.lblPB_CreatedBy);
      RemoveBindings(t);
      SetupTextViewBinding(t, item, "CreatedBy");

      // Setup buttons...
      {
        RemoveBindings(view.FindViewById<Button>(Resource.Id.btnEdit));
        // Every row button passes this item's GlobalID as its command parameter. The last flag is
        // true for edit, tab type and delete, and false for detail.
        SetupButtonBinding(view.FindViewById<Button>(Resource.Id.btnEdit), Logic.EditCommand, item.GlobalID, true);

        RemoveBindings(view.FindViewById<Button>(Resource.Id.btnReiterTyp));
        SetupButtonBinding(view.FindViewById<Button>(Resource.Id.btnReiterTyp), Logic.ReiterCommand, item.GlobalID, true);

        RemoveBindings(view.FindViewById<Button>(Resource.Id.btnDelete));
        SetupButtonBinding(view.FindViewById<Button>(Resource.Id.btnDelete), Logic.DeleteCommand, item.GlobalID, true);

        RemoveBindings(view.FindViewById<Button>(Resource.Id.btnDetail));
        SetupButtonBinding(view.FindViewById<Button>(Resource.Id.btnDetail), Logic.DetailCommand, item.GlobalID, false);
      }

      // Reactions on property changes
      SetupViewEnabledBinding(view.FindViewById(Resource.Id.btnEdit), item, "EditEnabled", false);
      // These enabled-state bindings are set up after the RemoveBindings calls on the same buttons
      // above. If they came before those calls, they would be wiped again for this item.
      SetupViewEnabledBinding(view.FindViewById(Resource.Id.btnReiterTyp), item, "ReiterEnabled", false);
      SetupViewEnabledBinding(view.FindViewById(Resource.Id.btnDelete), item, "DeleteEnabled", false);

      // Bind to ViewModel
      t = view.FindViewById<TextView>(Resource.Id.lblPB_Ereignis);
      RemoveBindings(t);
      SetupTextViewBinding(t, item, "EreignisName");
      // Customized text cells pass no key or fallback of their own, only the dialog name and the
      // control name.
      UICustMgr.CustomizeElement(this, t, null, null, "PflegeberichtReserveMedDialog", "cbEreignis");

      UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.ClabelPB_Ereignis),
        "PflegeberichtView_Ereignis", "Event:",
        "PflegeberichtReserveMedDialog", "lblEreignis");

      t = view.FindViewById<TextView>(Resource.Id.lblPB_EreignisKomment);
      RemoveBindings(t);
      SetupTextViewBinding(t, item, "BO.EreignisBemerkung");
      UICustMgr.CustomizeElement(this, t, null, null, "PflegeberichtReserveMedDialog", "tbEreignisKomm");

      UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.ClabelPB_EreignisKomment),
        "PflegeberichtView_EreignisKomment", "Event comment:",
        "PflegeberichtReserveMedDialog", "lblEreignisKomm");

      t = view.FindViewById<TextView>(Resource.Id.lblPB_Aktion);
      RemoveBindings(t);
      SetupTextViewBinding(t, item, "AktionName");
      UICustMgr.CustomizeElement(this, t, null, null, "PflegeberichtReserveMedDialog", "cbAktion");

      UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.ClabelPB_Aktion),
        "PflegeberichtView_Aktion", "Action:",
        "PflegeberichtReserveMedDialog", "lblAktion");

      t = view.FindViewById<TextView>(Resource.Id.lblPB_AktionKomment);
      RemoveBindings(t);
      SetupTextViewBinding(t, item, "BO.AktionBemerkung");
      UICustMgr.CustomizeElement(this, t, null, null, "PflegeberichtReserveMedDialog", "tbAktionKomm");

      UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.ClabelPB_AktionKomment),
        "PflegeberichtView_AktionKomment", "Action comment:",
        "PflegeberichtReserveMedDialog", "lblAktionKomm");

      t = view.FindViewById<TextView>(Resource.Id.lblPB_Besonderes);
      RemoveBindings(t);
      SetupTextViewBinding(t, item, "BesondName");
      UICustMgr.CustomizeElement(this, t, null, null, "PflegeberichtReserveMedDialog", "cbBesond");

      UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.clabelPB_Besonderes),
        "PflegeberichtView_Besonderes", "Specials:",
        "PflegeberichtReserveMedDialog", "lblBesond");

      t = view.FindViewById<TextView>(Resource.Id.lblPB_SpecComment);
      RemoveBindings(t);
      SetupTextViewBinding(t, item, "BO.BesondBemerkung");
      UICustMgr.CustomizeElement(this, t, null, null, "PflegeberichtReserveMedDialog", "cbBesond");

      UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.ClabelPB_SpecComment),
        "PflegeberichtView_BesonderesKomment", "Specials comment:",
        "PflegeberichtReserveMedDialog", "lblBesondKomm");

      // Massnahme
      t = view.FindViewById<TextView>(Resource.Id.lblPB_Massnahme);
      RemoveBindings(t);
      SetupTextViewBinding(t, item, "MassnahmeName");
      UICustMgr.CustomizeElement(this, t, null, null, "PflegeberichtReserveMedDialog", "cbPflegemassnahme");
      // Visibility is set directly from MassnahmeAndMedikationPresent, not through a binding, so
      // it reflects the flag at render time. Both Visible and Gone are assigned explicitly,
      // because a recycled row may still carry the state of an entry that had the other value.
      t.Visibility = item.MassnahmeAndMedikationPresent ? ViewStates.Visible : ViewStates.Gone;

      t = view.FindViewById<TextView>(Resource.Id.cdotLabelPB_Massnahme);
      t.Visibility = item.MassnahmeAndMedikationPresent ? ViewStates.Visible : ViewStates.Gone;
      UICustMgr.CustomizeElement(this, t,
        "PflegeberichtView_Massnahme", "Massnahme:",
        "PflegeberichtReserveMedDialog", "label1");

      // Duration
      t = view.FindViewById<TextView>(Resource.Id.lblPB_MassnahmeDauer);
      // Like the other text cells, the duration cell drops the bindings of a recycled view's
      // earlier item before it is bound again.
      RemoveBindings(t);
      // A null duration gives empty text. Other values use decimal.ToString with the current
      // culture, so 15.5 shows as "15,5" under a German culture and "15.5" under English.
      SetupSetterBinding<decimal?>(t, item, "BO.MassnahmenDauer", (val, tv) =>
      {
        if (val.HasValue) tv.Text = val.Value.ToString();
        else tv.Text = "";
      });
      UICustMgr.CustomizeElement(this, t, null, null, "PflegeberichtReserveMedDialog", "numMassnahme");
      t.Visibility = item.MassnahmeAndMedikationPresent ? ViewStates.Visible : ViewStates.Gone;

      t = view.FindViewById<TextView>(Resource.Id.labelPB_MassnahmeDauerEH);
      UICustMgr.CustomizeElement(this, t,
        "PflegeberichtView_MassnahmeMins", "mins:");
      t.Visibility = item.MassnahmeAndMedikationPresent ? ViewStates.Visible : ViewStates.Gone;

      t = view.FindViewById<TextView>(Resource.Id.clabelPB_MassnahmeDauer);
      t.Visibility = item.MassnahmeAndMedikationPresent ? ViewStates.Visible : ViewStates.Gone;
      UICustMgr.CustomizeElement(this, t,
        "PflegeberichtView_MassnahmeDauer", "Duration:",
        "PflegeberichtReserveMedDialog", "label2");

      // The two status icons are looked up once and set together in every branch, so a recycled
      // row never shows both icons or a stale one.
      var ivErledigt = view.FindViewById<ImageView>(Resource.Id.imgMassnahmeErledigt);
      var ivNichtErledigt = view.FindViewById<ImageView>(Resource.Id.imgMassnahmeNichtErledigt);
      if (item.MassnahmeAndMedikationPresent)
      {
        // An entry counts as done only when MassnahmenErledigt has a value other than 0. For
        // example, 1 shows the done icon, while 0 or null shows the not-done icon.
        if (item.BO.MassnahmenErledigt.HasValue && item.BO.MassnahmenErledigt.Value != 0)
        {
          ivErledigt.Visibility = ViewStates.Visible;
          ivNichtErledigt.Visibility = ViewStates.Gone;
        }
        else
        {
          ivErledigt.Visibility = ViewStates.Gone;
          ivNichtErledigt.Visibility = ViewStates.Visible;
        }
      }
      else
      {
        // When there is no measure/medication section, both icons are hidden, whatever
        // MassnahmenErledigt holds.
        ivErledigt.Visibility = ViewStates.Gone;
        ivNichtErledigt.Visibility = ViewStates.Gone;
      }

      t = view.FindViewById<TextView>(Resource.Id.lblPB_MassnahmeBem);
      RemoveBindings(t);
      SetupTextViewBinding(t, item, "BO.MassnahmenBemerkung");
      UICustMgr.CustomizeElement(this, t, null, null, "PflegeberichtReserveMedDialog", "tbMassnahme");
      t.Visibility = item.MassnahmeAndMedikationPresent ? ViewStates.Visible : ViewStates.Gone;

      t = view.FindViewById<TextView>(Resource.Id.cdotlabelPB_MassnahmeBem);
      t.Visibility = item.MassnahmeAndMedikationPresent ? ViewStates.Visible : ViewStates.Gone;
      UICustMgr.CustomizeElement(this, t,
        "PflegeberichtView_MassnahmeKomment", "Massnahme comment:",
        "PflegeberichtReserveMedDialog", "cdotLabel1");
      
      // Medikation
      t = view.FindViewById<TextView>(Resource.Id.lblPB_Medikament);
      RemoveBindings(t);
      SetupTextViewBinding(t, item, "MedikamentName");
      UICustMgr.CustomizeElement(this, t, null, null, "PflegeberichtReserveMedDialog", "cbMedikament");
      t.Visibility = item.MassnahmeAndMedikationPresent ? ViewStates.Visible : ViewStates.Gone;

      t = view.FindViewById<TextView>(Resource.Id.lblPB_MedikamentName);
      t.Visibility = item.MassnahmeAndMedikationPresent ? ViewStates.Visible : ViewStates.Gone;
      UICustMgr.CustomizeElement(this, t,
        "PflegeberichtView_Medikament", "Drug:",
        "PflegeberichtReserveMedDialog", "lblMedikament");

      // Amount
      t = view.FindViewById<TextView>(Resource.Id.lblPB_MedikamentMenge);
      // The amount cell is bound to BO.MedikamentDauer and, like the duration cell, drops earlier
      // bindings on a recycled view before it is bound again.
      RemoveBindings(t);
      // Like the duration cell, a null amount gives empty text and any other value is formatted
      // with the current culture.
      SetupSetterBinding<decimal?>(t, item, "BO.MedikamentDauer", (val, tv) =>
      {
        if (val.HasValue) tv.Text = val.Value.ToString();
        else tv.Text = "";
      });
      UICustMgr.CustomizeElement(this, t, null, null, "PflegeberichtReserveMedDialog", "numMedikament");
      t.Visibility = item.MassnahmeAndMedikationPresent ? ViewStates.Visible : ViewStates.Gone;

      t = view.FindViewById<TextView>(Resource.Id.clabelPB_MedikamentMenge);
      t.Visibility = item.MassnahmeAndMedikationPresent ? ViewStates.Visible : ViewStates.Gone;
      UICustMgr.CustomizeElement(this, t,
        "PflegeberichtView_MedikamentMenge", "Amount:",
        "PflegeberichtReserveMedDialog", "cdotLabel3");

      t = view.FindViewById<TextView>(Resource.Id.lblPB_MedikamentBem);
      RemoveBindings(t);
      SetupTextViewBinding(t, item, "BO.MedikamentBemerkung");
      UICustMgr.CustomizeElement(this, t, null, null, "PflegeberichtReserveMedDialog", "tbMedikamentBem");
      t.Visibility = item.MassnahmeAndMedikationPresent ? ViewStates.Visible : ViewStates.Gone;

      t = view.FindViewById<TextView>(Resource.Id.clabelPB_MedikamentBem);
      // The medication labels follow the same MassnahmeAndMedikationPresent flag as the measure
      // cells, so the whole section shows or hides as one block.
      t.Visibility = item.MassnahmeAndMedikationPresent ? ViewStates.Visible : ViewStates.Gone;
      UICustMgr.CustomizeElement(this, t,
        "PflegeberichtView_MedikamentKomment", "Drug comment:",
        "PflegeberichtReserveMedDialog", "lblMedikamentKomm");

      // The returned view is the recycled or newly inflated row, now bound only to this item.
      return view;
    }
  }
}
