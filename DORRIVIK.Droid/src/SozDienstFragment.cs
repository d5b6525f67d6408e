/*
 * Shows a searchable list of SozDienstBO records from SozDienstVL and lets the user open, edit,
 * tag, delete and add them. CreateViewLogic supplies the logic object, OnCreateRootView inflates
 * the layout, and OnCreateBindings binds the progress bar, buttons, search box, list and no-data
 * view to that logic. The list calls RenderItem for every visible row. RenderItem reuses recycled
 * row views, clears their old bindings and binds each field to the current item. Each row command
 * receives the item's GlobalID, and the selected row is written back to Logic.CurrentSOZDIENST.
 */
using System.Collections.Generic;
using System.Threading;

using Android.App;
using Android.Views;
using Android.Widget;

using AndroidX.Fragment.App;

using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;

using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{
  [Activity(Label = "EDKMDroid.App", Icon = "@drawable/applogo_icon", MainLauncher = false, WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
  [ViewRegistration("SOZDIENST", DeviceFormEnum.Phone | DeviceFormEnum.Tablet, DevicePlatformEnum.Android)]
  public class SozDienstFragment : EDKMFragmentBase
  {
    /// <summary>
    /// Static converters are shared by all instances: the date converter formats the row date and
    /// the color converter turns a tab color into an Android color.
    /// </summary>
    private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
    private static SolidColorConverter _colorCnv = new SolidColorConverter();
    private static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();

    protected override ViewLogicBase CreateViewLogic()
    {
      return new SozDienstVL();
    }

    /// <summary>
    /// This cast holds because CreateViewLogic always creates a SozDienstVL.
    /// </summary>
    protected SozDienstVL Logic => (SozDienstVL)base.Logic;

    protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
    {
      return inflater.Inflate(Resource.Layout.SozDienstFragment, null);
    }

    protected override void OnCustomizeControls()
    {
      base.OnCustomizeControls();
      // Each call passes a text key and the default text for that element.
      base.UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.viewNoData), "Global_NoData", "(no data available)");
      base.UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.lblSearch), "Global_Search", "Search");
    }

    protected override void OnCreateBindings()
    {
      base.OnCreateBindings();

      SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.pbLongActionInProgress), Logic, nameof(Logic.LongActionInProgress));
      SetupButtonBinding(FindViewById<Button>(Resource.Id.btnRefresh), Logic.RefreshCommand);
      // Search text is two-way bound to FullTextSearch; the logic filters FilteredSozDienstList
      // from it.
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tbSearch), Logic, nameof(Logic.FullTextSearch));

      // Add / External Documents commands
      SetupButtonBinding(FindViewById<Button>(Resource.Id.btnAdd), Logic.AddCommand);
      SetupButtonBinding(FindViewById<Button>(Resource.Id.btnExtDocs), Logic.ExtDokumenteCommand);

      // Rows come from the filtered collection and are built by RenderItem; a tapped row becomes
      // CurrentSOZDIENST.
      SetupListViewBinding(FindViewById<ListView>(Resource.Id.lvSozDienste), Logic.FilteredSozDienstList, RenderItem, Logic, nameof(Logic.CurrentSOZDIENST));

      // The no-data view tracks the filtered count: a search that matches nothing gives 0 and
      // shows it, while 3 matches hide it with Gone.
      SetupSetterBinding(FindViewById<View>(Resource.Id.viewNoData), Logic.FilteredSozDienstList, nameof(Logic.FilteredSozDienstList.Count),
        (int value, View v) => v.Visibility = value == 0 ? ViewStates.Visible : ViewStates.Gone);
    }

    private View RenderItem(SozDienstBO item, int position, IEnumerable<SozDienstBO> items, View convertView, ViewGroup parent)
    {
      var view = convertView;
      // The list passes back an earlier row view as convertView, so inflation only happens for the
      // first rows on screen.
      if (view == null)
        view = Activity.LayoutInflater.Inflate(Resource.Layout.SozDienstListItem, null);

      RemoveBindings(view); // remove any existing bindings for the view as it is being reused

      // A tap on the whole row runs OpenCommand with the item's GlobalID as its parameter.
      SetupClickBinding(view, Logic.OpenCommand, item.GlobalID);

      // Reiter color
      RemoveBindings(view.FindViewById<RelativeLayout>(Resource.Id.llReiterTop));
      // The top and bottom tab stripes use the same rule: a null ReiterTyp falls back to the
      // defaultreiter resource color, otherwise the tab color is converted with "mild" and the UI
      // language's two-letter code.
      SetupSetterBinding(view.FindViewById<RelativeLayout>(Resource.Id.llReiterTop), item, nameof(item.ReiterTyp),
        (ReiterTypBO reiter, RelativeLayout ll) =>
        {
          if (reiter == null)
            ll.SetBackgroundColor(Resources.GetColor(Resource.Color.defaultreiter, null));
          else
            ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
        });

      RemoveBindings(view.FindViewById<RelativeLayout>(Resource.Id.llReiterBottom));
      SetupSetterBinding(view.FindViewById<RelativeLayout>(Resource.Id.llReiterBottom), item, nameof(item.ReiterTyp),
        (ReiterTypBO reiter, RelativeLayout ll) =>
        {
          if (reiter == null)
            ll.SetBackgroundColor(Resources.GetColor(Resource.Color.defaultreiter, null));
          else
            ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
        });

      // Date
      var tv = view.FindViewById<TextView>(Resource.Id.tbDate);
      // Every child is unbound before rebinding, so a recycled row does not keep a binding to the
      // previous item's property.
      RemoveBindings(tv);
      // The path "BO.SozDienstDatum" is built from nameof parts joined with '.', so renaming a
      // property keeps the path in step.
      SetupTextViewBinding(tv, item, nameof(item.BO) + '.' + nameof(item.BO.SozDienstDatum), _dateTimeCnv);

      // Created By
      tv = view.FindViewById<TextView>(Resource.Id.tbCreatedBy);
      RemoveBindings(tv);
      SetupTextViewBinding(tv, item, nameof(item.CreatedBy));

      // Buttons
      RemoveBindings(view.FindViewById<Button>(Resource.Id.btnEdit));
      SetupButtonBinding(view.FindViewById<Button>(Resource.Id.btnEdit), Logic.EditCommand, item.GlobalID);
      RemoveBindings(view.FindViewById<Button>(Resource.Id.btnReiter));
      SetupButtonBinding(view.FindViewById<Button>(Resource.Id.btnReiter), Logic.ReiterCommand, item.GlobalID);
      RemoveBindings(view.FindViewById<Button>(Resource.Id.btnDelete));
      SetupButtonBinding(view.FindViewById<Button>(Resource.Id.btnDelete), Logic.DeleteCommand, item.GlobalID);
      // Edit, tab and delete are enabled per item through its EditEnabled, ReiterEnabled and
      // DeleteEnabled flags.
      SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.btnEdit), item, nameof(item.EditEnabled));
      SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.btnReiter), item, nameof(item.ReiterEnabled));
      SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.btnDelete), item, nameof(item.DeleteEnabled));

      // From To
      tv = view.FindViewById<TextView>(Resource.Id.tbFromTo);
      RemoveBindings(tv);
      SetupTextViewBinding(tv, item, nameof(item.FromTo));
      // The value field gets only the SozialdienstDialog control pair and no text key; the label
      // below also gets a key and a default text.
      UICustMgr.CustomizeElement(this, tv, null, null, "SozialdienstDialog", "dtDatum", null, true);
      UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.lblFromTo), "SozDienstView_FromTo", "From / To:", "SozialdienstDialog", "lblDatum");

      // Dauer
      tv = view.FindViewById<TextView>(Resource.Id.tbDauer);
      RemoveBindings(tv);
      // A null Dauer shows an empty field instead of text; 45 shows "45".
      SetupSetterBinding(tv, item, nameof(item.BO) + '.' + nameof(item.BO.Dauer), (int? dauer, TextView tvDauer) =>
      {
        if (dauer.HasValue)
          tvDauer.Text = dauer.Value.ToString();
        else
          tvDauer.Text = "";
      });
      UICustMgr.CustomizeElement(this, tv, null, null, "SozialdienstDialog", "numDauerWert", null, true);
      UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.lblDauer), "SozDienstView_Dauer", "Dauer / Wert:", "SozialdienstDialog", "lblDauerWert");

      // SozDienst
      tv = view.FindViewById<TextView>(Resource.Id.tbSozDienstName);
      RemoveBindings(tv);
      SetupTextViewBinding(tv, item, nameof(item.SozDienstName));
      UICustMgr.CustomizeElement(this, tv, null, null, "SozialdienstDialog", "cbEreignis", null, true);
      UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.lblEreignis), "SozDienstView_SozDienst", "Betreuung:", "SozialdienstDialog", "lblEreignis");

      // Bemerkung
      tv = view.FindViewById<TextView>(Resource.Id.tbBemerkung);
      RemoveBindings(tv);
      SetupTextViewBinding(tv, item, nameof(item.BO) + '.' + nameof(item.BO.Bemerkung));
      UICustMgr.CustomizeElement(this, tv, null, null, "SozialdienstDialog", "_tbBemerkung", null, true);
      UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.lblBemerkung), "SozDienstView_Bemerkung", "Bemerkung:", "SozialdienstDialog", "lblBemerkung");

      return view;
    }
  }
}
