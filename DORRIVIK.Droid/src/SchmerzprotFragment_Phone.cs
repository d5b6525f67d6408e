/*
 * Lists the entries of FilteredSchmerzprotList from a SchmerzprotVL logic object in a phone
 * fragment. It also draws a round, numbered marker for each entry that has coordinates onto a
 * RelativeLayout map. OnCreateRootView inflates the layout, and OnCreateBindings wires buttons,
 * search text, the list and the no-data switch to the logic; OnRemoveBindings unhooks the
 * collection handler that OnCreateBindings adds. Rows are drawn by RenderSchPItem, which clears
 * and rebinds recycled views. Each row's More button is mapped to its item in a shared dictionary,
 * so MoreButton_Click can offer an action dialog and run the chosen command on that item.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Fragment.App;
using Android.Util;
using Android.Views;
using Android.Widget;

using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;

using DORRIVIK.Shared;
using DORRIVIK.Shared.Utils;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{
  [Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
  [ViewRegistration("SCHMERZPROTOKOLL", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
  public class SchmerzprotFragment_Phone : EDKMFragmentBase
  {
    /// <summary>
    /// The converters are static, so one instance serves every fragment of this class;
    /// RenderSchPItem uses the date converter for the date text and the colour converter for the
    /// two tab stripes.
    /// </summary>
    private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
    private static SolidColorConverter _colorCnv = new SolidColorConverter();
    private static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();
    private static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();


    /// <summary>
    /// Assigned in OnCreateRootView from the inflated layout.
    /// </summary>
    ListView _schmerzprot_List = null;
    ScrollView _scroll;





    /// <summary>
    /// The Logic property casts base.Logic to SchmerzprotVL, so that cast holds only when
    /// base.Logic is the object made here.
    /// </summary>
    protected override ViewLogicBase CreateViewLogic()
    {
      return new SchmerzprotVL();
    }

    protected SchmerzprotVL Logic
    {
      get
      {
        return (SchmerzprotVL)base.Logic;
      }
    }

    /// <summary>
    /// Redraws the whole map from the current filtered list on every change, whatever kind of
    /// change e describes, so no per-item marker bookkeeping is needed.
    /// </summary>
    private void SchmerzprotList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {

      var schmerzprotmap = FindViewById<RelativeLayout>(Resource.Id.schmerzprot_RelativeLayoutMap);
      // Clearing first keeps markers of removed or filtered-out entries from staying on the map.
      schmerzprotmap.RemoveAllViews();

      foreach(var item in Logic.FilteredSchmerzprotList)
      {
        // An entry needs both WundX and WundY to get a marker; if either is null it is only shown
        // in the list.
        if(item.Item.BO.WundX != null)
        {
          if(item.Item.BO.WundY != null)
          {

            var wundView = new TextView(Activity);
            wundView.SetWidth((int)Misc.DpToPx(40));
            wundView.SetHeight((int)Misc.DpToPx(40));
            wundView.Gravity = GravityFlags.Center;
            wundView.Text = item.Item.BO.WundNr.ToString();
            var param = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.WrapContent, RelativeLayout.LayoutParams.WrapContent);
            // Coordinates are scaled from a 370 by 500 grid to the map's layout size, then shifted
            // by half the 40 dp marker so the marker is centred on the point. For example, with a
            // width of 740 px, WundX 185 and DpToPx(40) returning 80, the margin is 740*185/370 -
            // 40 = 330. Multiplying before dividing keeps integer precision, and the width and
            // height parameters must hold pixel sizes for this to work.
            param.LeftMargin = (schmerzprotmap.LayoutParameters.Width * (int)item.Item.BO.WundX.Value) / 370 - (int)Misc.DpToPx(40) / 2;
            param.TopMargin = (schmerzprotmap.LayoutParameters.Height * (int)item.Item.BO.WundY.Value) / 500 - (int)Misc.DpToPx(40) / 2;
            wundView.LayoutParameters = param;
            wundView.SetTextSize(ComplexUnitType.Px, Resources.GetDimension(Resource.Dimension.Font5));
            wundView.SetTextColor(Resources.GetColor(Resource.Color.ColorWhite, null));
            wundView.SetBackgroundResource(Resource.Drawable.round);
            schmerzprotmap.AddView(wundView);
          }
        }
      }

    }

    protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
    {
      // The layout is inflated without a parent, so the layout_ attributes of its root element are
      // not applied from the XML.
      View rootView = inflater.Inflate(Resource.Layout.SchmerzprotLayout, null);

      _schmerzprot_List = rootView.FindViewById<ListView>(DORRIVIK.Droid.Resource.Id.schmerzprot_ListView);
      _scroll = rootView.FindViewById<ScrollView>(Resource.Id.cdErreger_tablewindow);

      return rootView;
    }

    private void _leftrightButton_Click(object sender, EventArgs e)
    {
      // Each call flips the panel between shown and hidden.
      Logic.PropertyPanelFS.Visible = !Logic.PropertyPanelFS.Visible;
    }

    protected override void OnCustomizeControls()
    {
      base.OnCustomizeControls();

      // Each element gets a translation key plus the fallback text used when no translation
      // exists.
      UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.schmerzprot_NoDataTextView), "Global_NoData", "(no data available)");
      UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.schmerzprot_SearchTextView), "Global_Search", "Search");
    }

    protected override void OnCreateBindings()
    {
      base.OnCreateBindings();

      SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.schmerzprot_LongActionProgressBar), Logic, "LongActionInProgress");

      SetupButtonBinding(FindViewById<Button>(Resource.Id.schmerzprot_RefreshButton), Logic.RefreshCommand);
      SetupEditTextBinding(FindViewById<EditText>(Resource.Id.schmerzprot_SearchEditText), Logic, "FullTextSearch");
      SetupButtonBinding(FindViewById<Button>(Resource.Id.schmerzprot_AddButton), Logic.AddCommand);
      SetupButtonBinding(FindViewById<Button>(Resource.Id.schmerzprot_ExtDokumenteButton), Logic.ExtDokumenteCommand);

      // Row views come from RenderSchPItem, and the tapped row is written back to the logic's
      // CurrentSCHMPROT property.
      SetupListViewBinding(FindViewById<ListView>(Resource.Id.schmerzprot_ListView), Logic.FilteredSchmerzprotList, RenderSchPItem, Logic, "CurrentSCHMPROT");
      // Subscribing does not draw any markers by itself; the map is filled only when the
      // collection raises CollectionChanged. OnRemoveBindings removes this handler, so the two
      // calls must stay paired or handlers stack up.
      Logic.FilteredSchmerzprotList.CollectionChanged += SchmerzprotList_CollectionChanged;

      SetupSetterBinding(FindViewById<View>(Resource.Id.schmerzprot_NoDataTextView), Logic.FilteredSchmerzprotList, "Count", (int value, View v) =>
      {
        // With a count of 0 the no-data text is shown and the map container is hidden; any other
        // count does the reverse.
        v.Visibility = value == 0 ? ViewStates.Visible : ViewStates.Gone;
        FindViewById<RelativeLayout>(Resource.Id.schmerzprot_MapContainer).Visibility = value == 0 ? ViewStates.Gone : ViewStates.Visible;
      });
    }

    protected override void OnRemoveBindings()
    {
      base.OnRemoveBindings();

      Logic.FilteredSchmerzprotList.CollectionChanged -= SchmerzprotList_CollectionChanged;
    }

    /// <summary>
    /// Maps each row's More button to the item that row shows, so MoreButton_Click, which only gets
    /// the button as sender, can find the item.
    /// </summary>
    private Dictionary<Button, SchmerzprotVL.SchmerzprotAdapter> _moreButtonItems =
  new Dictionary<Button, SchmerzprotVL.SchmerzprotAdapter>();

    /// <summary>
    /// convertView is reused when Android recycles a row, so each view has its old bindings removed
    /// before it is bound to the new item. Otherwise a recycled row would keep updating from the
    /// item it showed before.
    /// </summary>
    private View RenderSchPItem(SchmerzprotVL.SchmerzprotAdapter item, int position, IEnumerable<SchmerzprotVL.SchmerzprotAdapter> items, View convertView, ViewGroup parent)
    {
      var view = convertView;
      if(view == null)
        view = Activity.LayoutInflater.Inflate(Resource.Layout.SchmerzprotItem, null);

      RemoveBindings(view);
      SetupClickBinding(view, Logic.OpenCommand, item);

      RemoveBindings(view.FindViewById<RelativeLayout>(Resource.Id.schmerzprot_RelativeLayoutLeftColorCode));
      // Both colour stripes follow the item's ReiterTyp; with no ReiterTyp they fall back to
      // GradientColorMedium, otherwise the colour comes from the ReiterTyp's colour value.
      SetupSetterBinding(view.FindViewById<RelativeLayout>(Resource.Id.schmerzprot_RelativeLayoutLeftColorCode), item.Item, "ReiterTyp", (ReiterTypBO reiter, RelativeLayout ll) =>
      {
        if(reiter == null)
          ll.SetBackgroundColor(Resources.GetColor(Resource.Color.GradientColorMedium, null));
        else
          ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, null, System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
      });

      RemoveBindings(view.FindViewById<RelativeLayout>(Resource.Id.schmerzprot_RelativeLayoutRightColorCode));
      SetupSetterBinding(view.FindViewById<RelativeLayout>(Resource.Id.schmerzprot_RelativeLayoutRightColorCode), item.Item, "ReiterTyp", (ReiterTypBO reiter, RelativeLayout ll) =>
      {
        if(reiter == null)
          ll.SetBackgroundColor(Resources.GetColor(Resource.Color.GradientColorMedium, null));
        else
          ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, null, System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
      });


      var textView = view.FindViewById<TextView>(Resource.Id.schmerzprotItem_SchmerzprotDatumTextView);
      RemoveBindings(textView);
      SetupTextViewBinding(textView, item, "Item.BO.SchmerzprotDatum", _dateTimeCnv as IValueConverter<object, string>);

      textView = view.FindViewById<TextView>(Resource.Id.schmerzprotItem_CreatedTextView);
      RemoveBindings(textView);
      SetupTextViewBinding(textView, item, "Item.CreatedBy");

      textView = view.FindViewById<TextView>(Resource.Id.schmerzprotItem_WundNrTextView);
      // Like the other text views, earlier bindings are removed before this one is set up.
      RemoveBindings(textView);
      // A null WundNr shows as an empty text instead of a number.
      SetupSetterBinding(textView, item, "Item.BO.WundNr", (Int32? wund, TextView tv) =>
      {
        if(wund != null)
          tv.Text = wund.Value.ToString();
        else
        {
          tv.Text = "";
        }
      });

      UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.schmerzprotItem_WundNrLabel), "SchmerzprotView_WundNr", "Nr:");


      var moreButton = view.FindViewById<Button>(Resource.Id.schmerzprotItem_MoreButton);
      if(moreButton != null)
      {
        // Set replaces any earlier entry for a recycled button, so the button points to the item
        // it shows now. Removing the handler before adding it keeps exactly one Click handler per
        // button, however often the row is rebound.
        _moreButtonItems.Set(moreButton, item);
        moreButton.Click -= MoreButton_Click;
        moreButton.Click += MoreButton_Click;
      }

      RemoveBindings(view.FindViewById<Button>(Resource.Id.schmerzprotItem_ReiterButton));
      SetupButtonBinding(view.FindViewById<Button>(Resource.Id.schmerzprotItem_ReiterButton), Logic.ReiterCommand, item);

      RemoveBindings(view.FindViewById<Button>(Resource.Id.schmerzprotItem_DeleteButton));
      SetupButtonBinding(view.FindViewById<Button>(Resource.Id.schmerzprotItem_DeleteButton), Logic.DeleteCommand, item);

      // These come after the RemoveBindings calls for the same buttons above, so rebinding a
      // recycled row also clears the enabled binding of the row's previous item.
      SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.schmerzprotItem_ReiterButton), item, "ReiterEnabled");
      SetupViewEnabledBinding(view.FindViewById<Button>(Resource.Id.schmerzprotItem_DeleteButton), item, "DeleteEnabled");

      textView = view.FindViewById<TextView>(Resource.Id.schmerzprotItem_HauptschmerzTextView);
      RemoveBindings(textView);
      SetupTextViewBinding(textView, item, "Item.HauptschmerzenName");
      // Value fields are customized with tipUpdateRight set, while the labels below get a
      // translation key and fallback text instead.
      UICustMgr.CustomizeElement(this, textView, tipGroup: "SchmerzProtokollDialog", tipName: "cbhauptschmerz", tipUpdateRight: true);

      UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.schmerzprotItem_HauptschmerzLabel), "SchmerzprotView_Hauptschmerzen", "Hauptschmerzen:", tipGroup: "SchmerzProtokollDialog", tipName: "lblHerkunft");

      textView = view.FindViewById<TextView>(Resource.Id.schmerzprotItem_HauptschmerzBemerkungTextView);
      RemoveBindings(textView);
      SetupTextViewBinding(textView, item, "Item.BO.HauptschmerzenBemerkung");
      UICustMgr.CustomizeElement(this, textView, tipGroup: "SchmerzProtokollDialog", tipName: "tbhauptschmerz_bez", tipUpdateRight: true);

      UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.schmerzprotItem_HauptschmerzBemerkungLabel), "SchmerzprotView_Beschreibung", "Beschreibung:", tipGroup: "SchmerzProtokollDialog", tipName: "lblKontaktKomm");



      textView = view.FindViewById<TextView>(Resource.Id.schmerzprotItem_SchmerzbeginnDatumTextView);
      RemoveBindings(textView);
      SetupTextViewBinding(textView, item, "Item.BO.SchmerzenSeit");
      UICustMgr.CustomizeElement(this, textView, tipGroup: "SchmerzProtokollDialog", tipName: "dtValid", tipUpdateRight: true);

      UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.schmerzprotItem_SchmerzbeginnDatumLabel), "SchmerzprotView_Seit", "Seit:", tipGroup: "SchmerzProtokollDialog", tipName: "cdotLabel1");


      textView = view.FindViewById<TextView>(Resource.Id.schmerzprotItem_VonToDatumTextView);
      RemoveBindings(textView);
      SetupTextViewBinding(textView, item, "Item.FromTo");
      UICustMgr.CustomizeElement(this, textView, tipGroup: "SchmerzProtokollDialog", tipName: "dtDatum", tipUpdateRight: true);

      UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.schmerzprotItem_VonToDatumLabel), "SchmerzprotView_FromTo", "Von - Bis:", tipGroup: "SchmerzProtokollDialog", tipName: "lblDatum");

      return view;
    }

    /// <summary>
    /// async void lets the handler await the dialog; when it resumes, it works on the item found at
    /// click time, even if the row has been recycled since.
    /// </summary>
    private async void MoreButton_Click(object sender, EventArgs e)
    {

      if(!(sender is Button))
        return;

      SchmerzprotVL.SchmerzprotAdapter item;

      // Returns without action for a button that no row has registered.
      if(!_moreButtonItems.TryGetValue(sender as Button, out item))
        return;

      // The IDs are the keys the switch below dispatches on. Each Enabled flag is copied from the
      // item at the moment the dialog opens.
      var rows = new List<ActionDescriptor> {
                                                new ActionDescriptor
                                                {ID = 1, DisplayName = EDKMApplication.Current.GetStringTranslation("Global_Edit", "Edit"), IconName = string.Empty, Enabled = item.EditEnabled, Selected = false},
                                                new ActionDescriptor
                                                {ID = 2, DisplayName = EDKMApplication.Current.GetStringTranslation("SchmerzprotView_Abschliessen", "Abschliessen"), IconName = string.Empty, Enabled = item.AbschliessenEnabled, Selected = false},
                                                new ActionDescriptor
                                                {ID = 5, DisplayName = EDKMApplication.Current.GetStringTranslation("Global_Reiter", "Reiter"), IconName = string.Empty, Enabled = item.ReiterEnabled, Selected = false},
                                                new ActionDescriptor
                                                {ID = 6, DisplayName = EDKMApplication.Current.GetStringTranslation("Global_Delete", "Delete"), IconName = string.Empty, Enabled = item.DeleteEnabled, Selected = false}
                                              };

      var dlg = new BrowseActionDialog_Phone(Activity);
      var result = await dlg.ShowDialogAsync(rows);
      // Any result other than Ok leaves everything unchanged.
      if(result.Result == DialogResultEnum.Ok)
      {
        // Only the first selected action is acted on, and nothing happens if none is selected.
        var action = result.Data.FirstOrDefault(x => x.Selected);
        if(action != null)
        {
          switch(action.ID)
          {
            case 1:
              // Each case checks CanExecute first, so a command that has become unavailable while
              // the dialog was open is skipped without error.
              if(Logic.EditCommand.CanExecute(item))
                Logic.EditCommand.Execute(item);
              break;
            case 2:
              if(Logic.AbschliessenCommand.CanExecute(item))
                Logic.AbschliessenCommand.Execute(item);
              break;
            case 3:
              if(Logic.ReservemedikationCommand.CanExecute(null))
                Logic.ReservemedikationCommand.Execute(null);
              break;
            case 5:
              if(Logic.ReiterCommand.CanExecute(item))
                Logic.ReiterCommand.Execute(item);
              break;
            case 6:
              if(Logic.DeleteCommand.CanExecute(item))
                Logic.DeleteCommand.Execute(item);
              break;
          }
        }
      }
    }





  }
}
