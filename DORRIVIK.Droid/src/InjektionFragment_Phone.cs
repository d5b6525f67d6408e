/*
 * Shows a filterable list of injection entries on a phone-sized Android screen, driven by an
 * InjektionVL view logic that holds the list, the current selection, the filter flags and the
 * commands. OnCreateRootView inflates the layout and wires three filter buttons that only flip
 * flags on that logic, and OnCreateBindings then binds the progress bar, search box, command
 * buttons, list and button colours to it. Each row is filled by RenderGridItem, which reuses
 * recycled row views, binds the shared fields and shows at most one of three sub-panels by
 * planning type, filled by RenderBedarf, RenderIntervall or RenderZeitTabelle. A row's more button
 * opens an action dialog whose chosen id is mapped to a logic command, run only when its
 * CanExecute allows. Order-detail requests raised by the logic are answered with a dialog in
 * OnViewActionRequested.
 */
using Android.App;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;
using Android.Views;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Android.Widget;
using System.ComponentModel;
using System.Collections;
using Android.Content.Res;
using System;
using System.Linq;
using System.Threading.Tasks;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using DORRIVIK.Shared.Utils;

namespace DORRIVIK.Droid
{
    [Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
    [ViewRegistration("INJEKTION", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
    public class InjektionFragment_Phone : DORRIVIK.Droid.EDKMFragmentBase
    {
        /// <summary>
        /// Filter toggle buttons. OnCreateRootView looks them up and subscribes their click
        /// handlers, and OnCreateBindings later sets their text colour from the matching flag on
        /// the logic.
        /// </summary>
        private Button _onDemandButton;
        private Button _onIntervalButton;
        private Button _onTimeTableButton;
        /// <summary>
        /// Holds the same list view that OnCreateBindings looks up again by id and binds to the
        /// filtered list.
        /// </summary>
        private ListView _timeTable_List;

        /// <summary>
        /// Supplies the view logic the base class keeps in base.Logic. The Logic property below
        /// hard-casts it back, so this must return an InjektionVL or every Logic access throws
        /// InvalidCastException.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new InjektionVL();
        }

        /// <summary>
        /// Hides the base Logic property with a typed view of the same object, so the handlers and
        /// bindings here can reach the injection-specific commands and properties without casting
        /// each time.
        /// </summary>
        protected new InjektionVL Logic
        {
            get { return (InjektionVL)base.Logic; }
        }

        /// <summary>
        /// Inflates the phone layout and subscribes the three filter buttons. OnCustomizeControls
        /// and OnCreateBindings read the button fields set here, so they depend on this method
        /// having run first.
        /// </summary>
        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            View root = inflater.Inflate(Resource.Layout.fragment_injektion_phone, null);

            _onDemandButton = root.FindViewById<Button>(Resource.Id.injektion_ondemand_button);
            _onDemandButton.Click += _onDemandButton_Click;

            _onIntervalButton = root.FindViewById<Button>(Resource.Id.injektion_interval_button);
            _onIntervalButton.Click += _onIntervalButton_Click;

            _onTimeTableButton = root.FindViewById<Button>(Resource.Id.injektion_timetable_button);
            _onTimeTableButton.Click += _onTimeTableButton_Click;

            _timeTable_List = root.FindViewById<ListView>(Resource.Id.injektion_grid);
            return root;
        }
        
        /// <summary>
        /// Offers the action menu for the logic's current selection instead of a specific row. It
        /// returns early when the sender is not a Button or nothing is selected. This list has five
        /// entries with no Order action, while MoreButton_Click builds six.
        /// </summary>
        private async void _moreButtonMain_Click(object sender, EventArgs e)
        {
            Button btn = sender as Button;

            if (btn == null)
                return;

            if (Logic.CurrentINJ == null)
                return;

            // The selection is captured before the dialog is awaited, so the chosen command acts
            // on the entry that was current when the menu opened, even if CurrentINJ changes while
            // the dialog is up.
            InjektionVL.InjAdapter item = Logic.CurrentINJ;

            // Each entry's Enabled flag comes from the adapter, so the dialog can grey out actions
            // that are not allowed. The IDs are what the switch below matches after the dialog
            // returns, and Selected starts false so the dialog's choice is the only selected
            // entry.
            List<ActionDescriptor> actions = new List<ActionDescriptor>()
            {
                new ActionDescriptor(){ID = 1, DisplayName = (EDKMApplication.Current as EDKMApplication).GetStringTranslation("Global_Edit", "Edit"), IconName = string.Empty, Enabled = Logic.CurrentINJ.EditEnabled, Selected = false},
                new ActionDescriptor(){ID = 2, DisplayName = (EDKMApplication.Current as EDKMApplication).GetStringTranslation("InjektionView_Absetzen", "Absetzen"), IconName = string.Empty, Enabled = Logic.CurrentINJ.AbsetzenEnabled, Selected = false},
                new ActionDescriptor(){ID = 4, DisplayName = (EDKMApplication.Current as EDKMApplication).GetStringTranslation("InjektionView_Visieren", "Visieren"), IconName = string.Empty, Enabled = Logic.CurrentINJ.VisierenEnabled, Selected = false},
                new ActionDescriptor(){ID = 5, DisplayName = (EDKMApplication.Current as EDKMApplication).GetStringTranslation("Global_Reiter", "Reiter"), IconName = string.Empty, Enabled = Logic.CurrentINJ.ReiterEnabled, Selected = false},
                new ActionDescriptor(){ID = 6, DisplayName = (EDKMApplication.Current as EDKMApplication).GetStringTranslation("Global_Delete", "Delete"), IconName = string.Empty, Enabled = Logic.CurrentINJ.DeleteEnabled, Selected = false},
            };

            BrowseActionDialog d = new BrowseActionDialog(this.Activity);
            // Execution resumes here only after the dialog closes. The dialog hands back the
            // action list, and its result tells whether the user confirmed.
            DialogData<List<ActionDescriptor>> dad = await d.ShowDialogAsync(actions);

            if (dad.Result == DialogResultEnum.Ok)
            {
                // Only the first selected entry counts. When none is selected, nothing runs.
                ActionDescriptor chosenAction = dad.Data.FirstOrDefault(x => x.Selected);

                if (chosenAction == null)
                    return;

                // Each ID maps to one logic command, which is still checked with CanExecute before
                // Execute. An ID with no case, such as 3, falls through and does nothing.
                switch (chosenAction.ID)
                {
                    case 1:
                        if (Logic.EditCommand.CanExecute(item))
                            Logic.EditCommand.Execute(item);
                        return;
                    case 2:
                        if (Logic.AbsetzenCommand.CanExecute(item))
                            Logic.AbsetzenCommand.Execute(item);
                        return;
                    case 4:
                        if (Logic.VisierenCommand.CanExecute(item))
                            Logic.VisierenCommand.Execute(item);
                        return;
                    case 5:
                        if (Logic.ReiterCommand.CanExecute(item))
                            Logic.ReiterCommand.Execute(item);
                        return;
                    case 6:
                        if (Logic.DeleteCommand.CanExecute(item))
                            Logic.DeleteCommand.Execute(item);
                        return;
                    case 7:
                        if (Logic.OrderCommand.CanExecute(item))
                            Logic.OrderCommand.Execute(item);

                        return;
                }
            }
        }

        /// <summary>
        /// Opens the current selection through the logic's OpenCommand. It does nothing when there
        /// is no selection or the command refuses it.
        /// </summary>
        private void _openButton_Click(object sender, EventArgs e)
        {
            if (Logic.CurrentINJ != null && Logic.OpenCommand.CanExecute(Logic.CurrentINJ))
                Logic.OpenCommand.Execute(Logic.CurrentINJ);
        }

        /// <summary>
        /// Only flips the flag on the logic. The button's colour follows through the setter binding
        /// made in OnCreateBindings.
        /// </summary>
        private void _onTimeTableButton_Click(object sender, System.EventArgs e)
        {
            Logic.TimeTableOn = !Logic.TimeTableOn;
        }

        private void _onIntervalButton_Click(object sender, System.EventArgs e)
        {
            Logic.IntervalOn = !Logic.IntervalOn;
        }

        private void _onDemandButton_Click(object sender, System.EventArgs e)
        {
            Logic.OnDemandOn = !Logic.OnDemandOn;
        }

        /// <summary>
        /// Calls the base first, then applies customized or translated texts. Each call passes a
        /// lookup key and the fallback text that is shown when no customization exists.
        /// </summary>
        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            // The no-data text is looked up by id here, and its visibility is bound to the list
            // count in OnCreateBindings.
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.injektion_nodata_textview), "Global_NoData", "(no data available)");

            UICustMgr.CustomizeElement(this, _onDemandButton, "InjektionView_FilterOnDemand", "On demand");
            UICustMgr.CustomizeElement(this, _onIntervalButton, "InjektionView_FilterInterval", "Interval");
            UICustMgr.CustomizeElement(this, _onTimeTableButton, "InjektionView_FilterTimeTable", "Time table");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.injektion_search_textview), "Global_Search", "Search");
        }

        /// <summary>
        /// Binds the view to the logic after the base bindings are set up. It uses the button
        /// fields filled in OnCreateRootView, so it depends on that method having run first.
        /// </summary>
        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();
            // The progress bar's visibility follows the logic's LongActionInProgress property.
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.injektion_progressbar), Logic, "LongActionInProgress");

            SetupButtonBinding(FindViewById<Button>(Resource.Id.injektion_refresh_button), Logic.RefreshCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.injektion_allergie_button), Logic.AllergyCommand);
            // The search box is bound to FullTextSearch, and the three filter flags act on the
            // same list that is bound below.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.injektion_search_editText), Logic, "FullTextSearch");
            SetupButtonBinding(FindViewById<Button>(Resource.Id.injektion_add_button), Logic.AddCommand);
            SetupButtonBinding(FindViewById<Button>(Resource.Id.injektion_externedokumente_button), Logic.ExtDokumenteCommand);

            // The list shows FilteredInjektionList, each row is built by RenderGridItem, and the
            // row selection is bound to CurrentINJ. The menu handler and the open handler both
            // read that selection.
            SetupListViewBinding(FindViewById<ListView>(Resource.Id.injektion_grid), Logic.FilteredInjektionList, RenderGridItem, Logic, "CurrentINJ");

            // Colours the interval button's text Blue while IntervalOn is true and White while it
            // is false. The two bindings below do the same for the time-table and on-demand
            // buttons.
            SetupSetterBinding<bool, Button>(_onIntervalButton, Logic, "IntervalOn", (intervallon, v) =>
            {
                if (intervallon)
                    _onIntervalButton.SetTextColor(this.Resources.GetColor(Resource.Color.Blue, null));
                else
                    _onIntervalButton.SetTextColor(this.Resources.GetColor(Resource.Color.White, null));
            }, null);

            SetupSetterBinding<bool, Button>(_onTimeTableButton, Logic, "TimeTableOn", (timetableon, v) =>
            {
                if (timetableon)
                    _onTimeTableButton.SetTextColor(this.Resources.GetColor(Resource.Color.Blue, null));
                else
                    _onTimeTableButton.SetTextColor(this.Resources.GetColor(Resource.Color.White, null));
            }, null);

            SetupSetterBinding<bool, Button>(_onDemandButton, Logic, "OnDemandOn", (ondemandon, v) =>
            {
                if (ondemandon)
                    _onDemandButton.SetTextColor(this.Resources.GetColor(Resource.Color.Blue, null));
                else
                    _onDemandButton.SetTextColor(this.Resources.GetColor(Resource.Color.White, null));
            }, null);

            // Shows the no-data text only while the filtered list is empty. For example, a Count
            // of 0 makes it Visible, and a Count of 3 makes it Gone.
            SetupSetterBinding<int, View>(FindViewById<View>(Resource.Id.injektion_nodata_textview),
                Logic.FilteredInjektionList, "Count", (value, v) => { v.Visibility = (value == 0) ? ViewStates.Visible : ViewStates.Gone; });
        }
        
        /// <summary>
        /// Builds or refreshes one list row for an item. The ListView may pass a recycled
        /// convertView that still shows an earlier item, so every bound control first has its old
        /// bindings removed and every panel's visibility is reset.
        /// </summary>
        private View RenderGridItem(InjektionVL.InjAdapter item, int position, IEnumerable<InjektionVL.InjAdapter> items, View convertView, ViewGroup parent)
        {
            View view = convertView;

            // A layout is inflated only when there is no recycled view to reuse.
            if (view == null)
            {
                view = this.Activity.LayoutInflater.Inflate(Resource.Layout.fragment_injektion_phone_item, null);
            }

            // A click anywhere on the row opens the item through OpenCommand.
            SetupClickBinding(view, Logic.OpenCommand, item);

            // Removes the bindings left on a recycled row first, so the colour stripe does not
            // keep following the item it showed before.
            RemoveBindings(view.FindViewById<RelativeLayout>(Resource.Id.injektionspalte1));
            // Colours the first column from the item's ReiterTyp. When ReiterTyp is null the
            // column is grey; otherwise its colour goes through the colour converter with the
            // "mild" option and the current UI language's two-letter code.
            SetupSetterBinding<ReiterTypBO, RelativeLayout>(view.FindViewById<RelativeLayout>(Resource.Id.injektionspalte1), item, "Item.ReiterTyp", (reiter, ll) =>
            {
                if (reiter == null)
                {
                    ll.SetBackgroundColor(this.Resources.GetColor(Resource.Color.Grey, null));
                    return;
                }

                ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
            });

            // The second column gets the same colour rule as the first.
            RemoveBindings(view.FindViewById<RelativeLayout>(Resource.Id.injektionspalte2));
            SetupSetterBinding<ReiterTypBO, RelativeLayout>(view.FindViewById<RelativeLayout>(Resource.Id.injektionspalte2), item, "Item.ReiterTyp", (reiter, ll) =>
            {
                if (reiter == null)
                {
                    ll.SetBackgroundColor(this.Resources.GetColor(Resource.Color.Grey, null));
                    return;
                }

                ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
            });

            // Some row layouts may have no more button, so the lookup can return null and the
            // wiring below is skipped.
            Button moreButton = view.FindViewById<Button>(Resource.Id.more_button);

            if (moreButton != null)
            {
                // Records which item this button's row now shows, because the shared
                // MoreButton_Click handler has only the sender to tell rows apart.
                _moreButtonItems.Set(moreButton, item);
                // Unsubscribing before subscribing keeps exactly one handler on a recycled button.
                // Without the removal, each reuse would add another subscription, and one tap
                // would open several dialogs.
                moreButton.Click -= MoreButton_Click;
                moreButton.Click += MoreButton_Click;
            }

            TextView tv = view.FindViewById<TextView>(Resource.Id.injektion_fromTo);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "Item.FromTo2");

            tv = view.FindViewById<TextView>(Resource.Id.injektion_info);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "Item.MedikamentInfo");

            string tmpMedBem = item.Item.MedikamentBemerkung;
            tv = view.FindViewById<TextView>(Resource.Id.injektion_bemerkung);
            RemoveBindings(tv);
            // The remark passes through a converter that strips its line breaks before it is
            // shown.
            SetupTextViewBinding(tv, item, "Item.MedikamentBemerkung", _removeLinebreaksCnv);

            View tabellenView = view.FindViewById<View>(Resource.Id.injektion_tabelle_view);
            View bedarfsView = view.FindViewById<View>(Resource.Id.injektion_bedarf_view);
            View intervallView = view.FindViewById<View>(Resource.Id.injektion_intervall_view);

            // All three plan panels are hidden first, because a recycled row may still show the
            // panel of a different planning type.
            tabellenView.Visibility = ViewStates.Gone;
            bedarfsView.Visibility = ViewStates.Gone;
            intervallView.Visibility = ViewStates.Gone;

            // PlaningType 1 shows the on-demand panel, 2 the interval panel and 3 the time-table
            // panel. Any other value leaves all three panels hidden.
            switch (item.Item.BO.PlaningType)
            {
                case 1: // Bedarfs-Injektion
                    bedarfsView.Visibility = ViewStates.Visible;
                    RenderBedarf(view, item);
                    break;
                case 2: // Intervall Injektion
                    intervallView.Visibility = ViewStates.Visible;
                    RenderIntervall(view, item);
                    break;
                case 3: // Zeittabellen-Injektion
                    tabellenView.Visibility = ViewStates.Visible;
                    RenderZeitTabelle(view, item);
                    break;
            }

            return view;
        }

        /// <summary>
        /// Fills the time-table panel inside the row view: six quantity cells bound to Menge1
        /// through Menge6, seven weekday cells and then the headings. RenderGridItem always passes
        /// its non-null row view.
        /// </summary>
        private void RenderZeitTabelle(View view1, InjektionVL.InjAdapter item)
        {
            View view = view1;

            if (view == null)
            {
                view = this.Activity.LayoutInflater.Inflate(Resource.Layout.fragment_injektion_phone_zeittabelle, null);
            }

            // Quantity cell 1 is shown only when the item's Menge1Caption is non-empty. The five
            // cells that follow repeat this with their own caption.
            TextView menge = view.FindViewById<TextView>(Resource.Id.tag1menge);
            RemoveBindings(menge);
            SetupTextViewBinding(menge, item, "Menge1");

            if (string.IsNullOrEmpty(item.Menge1Caption))
                menge.Visibility = ViewStates.Gone;
            else
                menge.Visibility = ViewStates.Visible;

            // The cell's container copies the cell's visibility, so a column with no caption
            // collapses completely. For example, an empty Menge3Caption hides both tag3menge and
            // zeittabelle_3menge.
            view.FindViewById<RelativeLayout>(Resource.Id.zeittabelle_1menge).Visibility = menge.Visibility;

            menge = view.FindViewById<TextView>(Resource.Id.tag2menge);
            RemoveBindings(menge);
            SetupTextViewBinding(menge, item, "Menge2");

            if (string.IsNullOrEmpty(item.Menge2Caption))
                menge.Visibility = ViewStates.Gone;
            else
                menge.Visibility = ViewStates.Visible;

            view.FindViewById<RelativeLayout>(Resource.Id.zeittabelle_2menge).Visibility = menge.Visibility;

            menge = view.FindViewById<TextView>(Resource.Id.tag3menge);
            RemoveBindings(menge);
            SetupTextViewBinding(menge, item, "Menge3");

            if (string.IsNullOrEmpty(item.Menge3Caption))
                menge.Visibility = ViewStates.Gone;
            else
                menge.Visibility = ViewStates.Visible;

            view.FindViewById<RelativeLayout>(Resource.Id.zeittabelle_3menge).Visibility = menge.Visibility;

            menge = view.FindViewById<TextView>(Resource.Id.tag4menge);
            RemoveBindings(menge);
            SetupTextViewBinding(menge, item, "Menge4");

            if (string.IsNullOrEmpty(item.Menge4Caption))
                menge.Visibility = ViewStates.Gone;
            else
                menge.Visibility = ViewStates.Visible;

            view.FindViewById<RelativeLayout>(Resource.Id.zeittabelle_4menge).Visibility = menge.Visibility;

            menge = view.FindViewById<TextView>(Resource.Id.tag5menge);
            RemoveBindings(menge);
            SetupTextViewBinding(menge, item, "Menge5");

            if (string.IsNullOrEmpty(item.Menge5Caption))
                menge.Visibility = ViewStates.Gone;
            else
                menge.Visibility = ViewStates.Visible;

            view.FindViewById<RelativeLayout>(Resource.Id.zeittabelle_5menge).Visibility = menge.Visibility;

            menge = view.FindViewById<TextView>(Resource.Id.tag6menge);
            RemoveBindings(menge);
            SetupTextViewBinding(menge, item, "Menge6");

            if (string.IsNullOrEmpty(item.Menge6Caption))
                menge.Visibility = ViewStates.Gone;
            else
                menge.Visibility = ViewStates.Visible;

            view.FindViewById<RelativeLayout>(Resource.Id.zeittabelle_6menge).Visibility = menge.Visibility;

            // The weekday cells run from Mo through So, each bound to a nullable flag on the plan
            // descriptor. A value of true shows "x", while false and null both leave the cell
            // empty; for example, TabelleMi true marks only the Mi column.
            RemoveBindings(view.FindViewById<View>(Resource.Id.zeittabelle1));
            SetupSetterBinding<bool?, TextView>(view.FindViewById<TextView>(Resource.Id.zeittabelle1), item, "Item.PlanDescriptor.TabelleMo", (day, tv) =>
            {
                if (day == true)
                    tv.Text = "x";
                else
                    tv.Text = "";
            });

            RemoveBindings(view.FindViewById<View>(Resource.Id.zeittabelle2));
            SetupSetterBinding<bool?, TextView>(view.FindViewById<TextView>(Resource.Id.zeittabelle2), item, "Item.PlanDescriptor.TabelleDi", (day, tv) =>
            {
                if (day == true)
                    tv.Text = "x";
                else
                    tv.Text = "";
            });

            RemoveBindings(view.FindViewById<View>(Resource.Id.zeittabelle3));
            SetupSetterBinding<bool?, TextView>(view.FindViewById<TextView>(Resource.Id.zeittabelle3), item, "Item.PlanDescriptor.TabelleMi", (day, tv) =>
            {
                if (day == true)
                    tv.Text = "x";
                else
                    tv.Text = "";
            });

            RemoveBindings(view.FindViewById<View>(Resource.Id.zeittabelle4));
            SetupSetterBinding<bool?, TextView>(view.FindViewById<TextView>(Resource.Id.zeittabelle4), item, "Item.PlanDescriptor.TabelleDo", (day, tv) =>
            {
                if (day == true)
                    tv.Text = "x";
                else
                    tv.Text = "";
            });

            RemoveBindings(view.FindViewById<View>(Resource.Id.zeittabelle5));
            SetupSetterBinding<bool?, TextView>(view.FindViewById<TextView>(Resource.Id.zeittabelle5), item, "Item.PlanDescriptor.TabelleFr", (day, tv) =>
            {
                if (day == true)
                    tv.Text = "x";
                else
                    tv.Text = "";
            });

            RemoveBindings(view.FindViewById<View>(Resource.Id.zeittabelle6));
            SetupSetterBinding<bool?, TextView>(view.FindViewById<TextView>(Resource.Id.zeittabelle6), item, "Item.PlanDescriptor.TabelleSa", (day, tv) =>
            {
                if (day == true)
                    tv.Text = "x";
                else
                    tv.Text = "";
            });

            RemoveBindings(view.FindViewById<View>(Resource.Id.zeittabelle7));
            SetupSetterBinding<bool?, TextView>(view.FindViewById<TextView>(Resource.Id.zeittabelle7), item, "Item.PlanDescriptor.TabelleSo", (day, tv) =>
            {
                if (day == true)
                    tv.Text = "x";
                else
                    tv.Text = "";
            });

            // The headings are filled again on every row render, so each row carries its own
            // heading cells.
            RenderZeitTabelleHeader(view, item);
        }

        /// <summary>
        /// Fills the time-table headings in the row. The quantity captions come from the logic's
        /// view-wide Menge1Caption to Menge6Caption, while the cells use the item's own captions.
        /// Each heading is then passed to the customization manager with form, grid and control ids
        /// and skipIfAlreadySet.
        /// </summary>
        private void RenderZeitTabelleHeader(View view, InjektionVL.InjAdapter item)
        {
            TextView menge = view.FindViewById<TextView>(Resource.Id.tag1menge_header);
            menge.Text = Logic.Menge1Caption;
            UICustMgr.CustomizeElement(this, menge, f_id: "InjektionForm", grd_id: "cdotGrid3", ctrl_id: "tab1_menge", skipIfAlreadySet: true);

            // A heading and its container are hidden when the logic's caption is empty. This uses
            // the same rule as the cells, but it is driven by the logic's caption instead of the
            // item's.
            if (string.IsNullOrEmpty(Logic.Menge1Caption))
                menge.Visibility = ViewStates.Gone;
            else
                menge.Visibility = ViewStates.Visible;

            view.FindViewById<RelativeLayout>(Resource.Id.zeittabelle_1menge_header).Visibility = menge.Visibility;

            menge = view.FindViewById<TextView>(Resource.Id.tag2menge_header);
            menge.Text = Logic.Menge2Caption;
            UICustMgr.CustomizeElement(this, menge, f_id: "InjektionForm", grd_id: "cdotGrid3", ctrl_id: "tab2_menge", skipIfAlreadySet: true);

            if (string.IsNullOrEmpty(Logic.Menge2Caption))
                menge.Visibility = ViewStates.Gone;
            else
                menge.Visibility = ViewStates.Visible;

            view.FindViewById<RelativeLayout>(Resource.Id.zeittabelle_2menge_header).Visibility = menge.Visibility;

            menge = view.FindViewById<TextView>(Resource.Id.tag3menge_header);
            menge.Text = Logic.Menge3Caption;
            UICustMgr.CustomizeElement(this, menge, f_id: "InjektionForm", grd_id: "cdotGrid3", ctrl_id: "tab3_menge", skipIfAlreadySet: true);

            if (string.IsNullOrEmpty(Logic.Menge3Caption))
                menge.Visibility = ViewStates.Gone;
            else
                menge.Visibility = ViewStates.Visible;

            view.FindViewById<RelativeLayout>(Resource.Id.zeittabelle_3menge_header).Visibility = menge.Visibility;

            menge = view.FindViewById<TextView>(Resource.Id.tag4menge_header);
            menge.Text = Logic.Menge4Caption;
            UICustMgr.CustomizeElement(this, menge, f_id: "InjektionForm", grd_id: "cdotGrid3", ctrl_id: "tab4_menge", skipIfAlreadySet: true);

            if (string.IsNullOrEmpty(Logic.Menge4Caption))
                menge.Visibility = ViewStates.Gone;
            else
                menge.Visibility = ViewStates.Visible;

            view.FindViewById<RelativeLayout>(Resource.Id.zeittabelle_4menge_header).Visibility = menge.Visibility;

            menge = view.FindViewById<TextView>(Resource.Id.tag5menge_header);
            menge.Text = Logic.Menge5Caption;
            UICustMgr.CustomizeElement(this, menge, f_id: "InjektionForm", grd_id: "cdotGrid3", ctrl_id: "tab5_menge", skipIfAlreadySet: true);

            if (string.IsNullOrEmpty(Logic.Menge5Caption))
                menge.Visibility = ViewStates.Gone;
            else
                menge.Visibility = ViewStates.Visible;

            view.FindViewById<RelativeLayout>(Resource.Id.zeittabelle_5menge_header).Visibility = menge.Visibility;

            menge = view.FindViewById<TextView>(Resource.Id.tag6menge_header);
            menge.Text = Logic.Menge6Caption;
            UICustMgr.CustomizeElement(this, menge, f_id: "InjektionForm", grd_id: "cdotGrid3", ctrl_id: "tab6_menge", skipIfAlreadySet: true);

            if (string.IsNullOrEmpty(Logic.Menge6Caption))
                menge.Visibility = ViewStates.Gone;
            else
                menge.Visibility = ViewStates.Visible;

            view.FindViewById<RelativeLayout>(Resource.Id.zeittabelle_6menge_header).Visibility = menge.Visibility;

            // The weekday headings use their translation keys and short fallbacks, Mo through So,
            // under the same form and grid ids.
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.zeittabelle1_header), "InjektionView_MonColumn", "Mo", f_id: "InjektionForm", grd_id: "cdotGrid3", ctrl_id: "mo");
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.zeittabelle2_header), "InjektionView_DieColumn", "Di", f_id: "InjektionForm", grd_id: "cdotGrid3", ctrl_id: "di");
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.zeittabelle3_header), "InjektionView_MitColumn", "Mi", f_id: "InjektionForm", grd_id: "cdotGrid3", ctrl_id: "mi");
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.zeittabelle4_header), "InjektionView_DonColumn", "Do", f_id: "InjektionForm", grd_id: "cdotGrid3", ctrl_id: "do");
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.zeittabelle5_header), "InjektionView_FreColumn", "Fr", f_id: "InjektionForm", grd_id: "cdotGrid3", ctrl_id: "fr");
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.zeittabelle6_header), "InjektionView_SamColumn", "Sa", f_id: "InjektionForm", grd_id: "cdotGrid3", ctrl_id: "sa");
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.zeittabelle7_header), "InjektionView_SonColumn", "So", f_id: "InjektionForm", grd_id: "cdotGrid3", ctrl_id: "so");
        }

        /// <summary>
        /// Fills the interval panel. Unlike most bindings in the row, these bind directly to
        /// item.Item.PlanDescriptor with plain property names. RenderGridItem ignores the returned
        /// view.
        /// </summary>
        private View RenderIntervall(View view1, InjektionVL.InjAdapter item)
        {
            View view = view1;

            if (view == null)
            {
                view = this.Activity.LayoutInflater.Inflate(Resource.Layout.fragment_injektion_phone_intervall, null);
            }

            TextView tv = view.FindViewById<TextView>(Resource.Id.intervall);
            RemoveBindings(tv);
            // A null interval count shows empty, and any other value shows its plain ToString.
            SetupSetterBinding<int?, TextView>(tv, item.Item.PlanDescriptor, "Intervall", (nr, t) =>
            {
                if (nr.HasValue)
                    t.Text = nr.Value.ToString();
                else
                    t.Text = "";
            });

            tv = view.FindViewById<TextView>(Resource.Id.einheit);
            RemoveBindings(tv);
            // The unit id is turned into display text by the unit converter.
            SetupTextViewBinding(tv, item, "Item.PlanDescriptor.IntervallEinheitID", _einheitToStringCnv);

            tv = view.FindViewById<TextView>(Resource.Id.intervall_von);
            RemoveBindings(tv);
            // The time span is placed on a fixed date so the date-time converter's "time" format
            // can render it. Only Hours and Minutes are kept, so 07:45:30 shows as 07:45, and a
            // span of 1.02:00 shows as 02:00 because the Days part is dropped.
            SetupSetterBinding<TimeSpan?, TextView>(tv, item.Item.PlanDescriptor, "IntervallVon", (iv, t) =>
            {
                if (iv.HasValue)
                    t.Text = _dateTimeCnv.Convert(new DateTime(2000, 1, 1, iv.Value.Hours, iv.Value.Minutes, 0), "time", null);
                else
                    t.Text = "";
            });
            tv = view.FindViewById<TextView>(Resource.Id.intervall_bis);
            RemoveBindings(tv);
            // The end time uses the same conversion as the start time.
            SetupSetterBinding<TimeSpan?, TextView>(tv, item.Item.PlanDescriptor, "IntervallBis", (iv, t) =>
            {
                if (iv.HasValue)
                    t.Text = _dateTimeCnv.Convert(new DateTime(2000, 1, 1, iv.Value.Hours, iv.Value.Minutes, 0), "time", null);
                else
                    t.Text = "";
            });

            tv = view.FindViewById<TextView>(Resource.Id.intervall_menge);
            RemoveBindings(tv);
            // Decimal ToString with no arguments uses the current culture and keeps trailing
            // zeros. For example, 2.50 shows as "2,50" under a German culture.
            SetupSetterBinding<decimal?, TextView>(tv, item.Item.PlanDescriptor, "IntervallMenge", (nr, t) =>
            {
                if (nr.HasValue)
                    t.Text = nr.Value.ToString();
                else
                    t.Text = "";
            });

            // The headings are applied to the same view that was just filled.
            RenderIntervallHeader(item, view);

            return view;
        }

        /// <summary>
        /// Applies translation keys and fallbacks to the five interval headings under grid id
        /// "cdotGrid2".
        /// </summary>
        private void RenderIntervallHeader(InjektionVL.InjAdapter item, View view)
        {
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.intervall_header), "InjektionView_IntervallColumn", "Intervall", f_id: "InjektionForm", grd_id: "cdotGrid2", ctrl_id: "intervall");
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.einheit_header), "InjektionView_EinheitColumn", "Einheit", f_id: "InjektionForm", grd_id: "cdotGrid2", ctrl_id: "intervall_einh_id");
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.intervall_von_header), "InjektionView_VonColumn", "Von", f_id: "InjektionForm", grd_id: "cdotGrid2", ctrl_id: "intervall_zeitvon");
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.intervall_bis_header), "InjektionView_BisColumn", "Bis", f_id: "InjektionForm", grd_id: "cdotGrid2", ctrl_id: "intervall_zeitbis");
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.intervall_menge_header), "InjektionView_MengeColumn", "Menge", f_id: "InjektionForm", grd_id: "cdotGrid2", ctrl_id: "intervall_menge");
        }

        /// <summary>
        /// Fills the on-demand panel with the quantity, the on-demand remark and the daily maximum,
        /// all bound to the item's plan descriptor.
        /// </summary>
        private View RenderBedarf(View view1, InjektionVL.InjAdapter item)
        {
            View view = view1;

            if (view == null)
            {
                view = this.Activity.LayoutInflater.Inflate(Resource.Layout.fragment_injektion_phone_bedarf, null);
            }

            TextView tv = view.FindViewById<TextView>(Resource.Id.menge);
            RemoveBindings(tv);
            // A null quantity shows empty, and any other value is formatted with the current
            // culture.
            SetupSetterBinding<decimal?, TextView>(tv, item.Item.PlanDescriptor, "BedarfMenge", (nr, t) =>
            {
                if (nr.HasValue)
                    t.Text = nr.Value.ToString();
                else
                    t.Text = "";
            });

            tv = view.FindViewById<TextView>(Resource.Id.bedarfemerkung);
            RemoveBindings(tv);
            // The on-demand remark is shown on one line, with its line breaks removed by the
            // converter.
            SetupTextViewBinding(tv, item, "Item.PlanDescriptor.BedarfBemerkung", _removeLinebreaksCnv);

            tv = view.FindViewById<TextView>(Resource.Id.menge_maxtaeglich);
            RemoveBindings(tv);
            // The daily maximum uses the same null-to-empty rule as the quantity.
            SetupSetterBinding<decimal?, TextView>(tv, item.Item.PlanDescriptor, "BedarfMaxMenge", (nr, t) =>
            {
                if (nr.HasValue)
                    t.Text = nr.Value.ToString();
                else
                    t.Text = "";
            });

            RenderBedarfHeader(item, view);

            return view;
        }

        /// <summary>
        /// Applies translation keys and fallbacks to the three on-demand headings under grid id
        /// "cdotGrid1".
        /// </summary>
        private void RenderBedarfHeader(InjektionVL.InjAdapter item, View view)
        {
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.injektion_bedarf_menge), "InjektionView_MengeColumn", "Menge", f_id: "InjektionForm", grd_id: "cdotGrid1", ctrl_id: "bedarf_menge");
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.injektion_bedarf_bemerkung), "InjektionView_MengeBedarfsfall", "Bedarfsfall", f_id: "InjektionForm", grd_id: "cdotGrid1", ctrl_id: "bedarf_bemerk");
            UICustMgr.CustomizeElement(this, view.FindViewById<TextView>(Resource.Id.injektion_bedarf_maxtaeglich), "InjektionView_MengeTaglichMax", "Tägl. max.", f_id: "InjektionForm", grd_id: "cdotGrid1", ctrl_id: "bedarf_max");
        }

        /// <summary>
        /// The converters are static, so one instance of each serves every instance of this
        /// fragment and every row.
        /// </summary>
        private static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        private static SolidColorConverter _colorCnv = new SolidColorConverter();
        private static DecimalToStringConverter _decToStringCnv = new DecimalToStringConverter();
        private static SchichtToStringConverter _schichtToStringCnv = new SchichtToStringConverter();
        private static RemoveLinebreaksConverter _removeLinebreaksCnv = new RemoveLinebreaksConverter();
        private static EinheitToStringConverter _einheitToStringCnv = new EinheitToStringConverter();

        private ObservableCollection<InjektionVL.InjAdapter> _ztHeaderList = new ObservableCollection<InjektionVL.InjAdapter>();
        
        /// <summary>
        /// Maps each row's more button to the item its row last showed. RenderGridItem fills it and
        /// MoreButton_Click reads it.
        /// </summary>
        private Dictionary<Button, InjektionVL.InjAdapter> _moreButtonItems = new Dictionary<Button, InjektionVL.InjAdapter>();

        /// <summary>
        /// Opens the action menu for the row whose more button was tapped. Unlike
        /// _moreButtonMain_Click, it uses the phone dialog and adds Order as ID 7.
        /// </summary>
        private async void MoreButton_Click(object sender, EventArgs e)
        {
            Button btn = sender as Button;

            if (btn == null)
                return;

            InjektionVL.InjAdapter item;

            // A button that has no recorded item is ignored.
            if (!_moreButtonItems.TryGetValue(sender as Button, out item))
                return;

            List<ActionDescriptor> actions = new List<ActionDescriptor>()
            {
                new ActionDescriptor(){ID = 1, DisplayName = (EDKMApplication.Current as EDKMApplication).GetStringTranslation("Global_Edit", "Edit"), IconName = string.Empty, Enabled = item.EditEnabled, Selected = false},
                new ActionDescriptor(){ID = 2, DisplayName = (EDKMApplication.Current as EDKMApplication).GetStringTranslation("InjektionView_Absetzen", "Absetzen"), IconName = string.Empty, Enabled = item.AbsetzenEnabled, Selected = false},
                new ActionDescriptor(){ID = 4, DisplayName = (EDKMApplication.Current as EDKMApplication).GetStringTranslation("InjektionView_Visieren", "Visieren"), IconName = string.Empty, Enabled = item.VisierenEnabled, Selected = false},
                new ActionDescriptor(){ID = 5, DisplayName = (EDKMApplication.Current as EDKMApplication).GetStringTranslation("Global_Reiter", "Reiter"), IconName = string.Empty, Enabled = item.ReiterEnabled, Selected = false},
                new ActionDescriptor(){ID = 6, DisplayName = (EDKMApplication.Current as EDKMApplication).GetStringTranslation("Global_Delete", "Delete"), IconName = string.Empty, Enabled = item.DeleteEnabled, Selected = false},
                new ActionDescriptor(){ID = 7, DisplayName = (EDKMApplication.Current as EDKMApplication).GetStringTranslation("MedikationView_Bestellen", "Order"), IconName = string.Empty, Enabled = item.OrderEnabled, Selected = false},
            };

            BrowseActionDialog_Phone d = new BrowseActionDialog_Phone(this.Activity);
            DialogData<List<ActionDescriptor>> dad = await d.ShowDialogAsync(actions);

            if (dad.Result == DialogResultEnum.Ok)
            {
                // Only the first entry the dialog marked as selected is used. When none is marked,
                // nothing runs.
                ActionDescriptor chosenAction = dad.Data.FirstOrDefault(x => x.Selected);

                if (chosenAction == null)
                    return;

                // This uses the same ID-to-command mapping as the other menu, with CanExecute
                // checked before each Execute.
                switch (chosenAction.ID)
                {
                    case 1:
                        if (Logic.EditCommand.CanExecute(item))
                            Logic.EditCommand.Execute(item);
                        return;
                    case 2:
                        if (Logic.AbsetzenCommand.CanExecute(item))
                            Logic.AbsetzenCommand.Execute(item);
                        return;
                    case 4:
                        if (Logic.VisierenCommand.CanExecute(item))
                            Logic.VisierenCommand.Execute(item);
                        return;
                    case 5:
                        if (Logic.ReiterCommand.CanExecute(item))
                            Logic.ReiterCommand.Execute(item);
                        return;
                    case 6:
                        if (Logic.DeleteCommand.CanExecute(item))
                            Logic.DeleteCommand.Execute(item);
                        return;
                    case 7:
                        if (Logic.OrderCommand.CanExecute(item))
                            Logic.OrderCommand.Execute(item);

                        return;
                }
            }
        }

        /// <summary>
        /// Handles view requests from the logic after the base class has had its chance. A request
        /// the base marked as handled is left alone.
        /// </summary>
        protected override async Task OnViewActionRequested(ViewRequestArgs e)
        {
            await base.OnViewActionRequested(e);

            if (e.Handled)
                return;

            // Only order-detail requests are handled here, and any other request type passes
            // through unhandled.
            BrowseBestellungDetailArgs bbda = e as BrowseBestellungDetailArgs;

            if (bbda != null)
            {
                BrowseBestellungDetailDialog_Phone d = new BrowseBestellungDetailDialog_Phone(this.Activity);
                DialogData<BrowseBestellungDetailArgs> dd = await d.ShowDialogAsync(bbda);

                // Chosen is set only when the user confirms with OK. The request is still marked
                // handled on cancel, so no later handler acts on it.
                if (dd.Result == DialogResultEnum.Ok)
                    bbda.Chosen = true;

                e.Handled = true;
            }
        }
    }
}
