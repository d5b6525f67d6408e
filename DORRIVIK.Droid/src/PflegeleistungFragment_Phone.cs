/*
 * Shows a filterable list of planned care services on the phone. OnCreateRootView wires three
 * filter buttons that flip flags on PflegeleistungVL, and OnCreateBindings links the search text,
 * refresh, add, progress bar, list selection and no-data hint to that logic. RenderGridItem
 * renders each row, reusing a recycled row only when its Tag matches the plan type, then hands off
 * to RenderBedarf, RenderIntervall or RenderZeitTabelle for that type's columns. Every cell
 * binding is removed before it is set again, so a recycled row stops following its former item.
 * Column headers are customized per row after the cells are bound.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Runtime;
using AndroidX.Fragment.App;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using DORRIVIK.Droid;
using static DORRIVIK.Shared.VL.MedikationVL;
using static DORRIVIK.Shared.VL.PflegeleistungVL;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Registered under LEISTUNGSPLANUNG for the phone form only. Pan mode keeps the focused input
    /// in view while the keyboard is up, and the keyboard keeps the state it had when the screen
    /// opened.
    /// </summary>
    [Activity(Label = "EDKMDroid.App", Icon = "@drawable/applogo_icon", MainLauncher = false, WindowSoftInputMode = Android.Views.SoftInput.AdjustPan | Android.Views.SoftInput.StateUnchanged)]
    [ViewRegistration("LEISTUNGSPLANUNG", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
    public class PflegeleistungFragment_Phone : EDKMFragmentBase
    {
        /// <summary>
        /// The converters hold no per-screen data here and are shared by all instances of this
        /// fragment.
        /// </summary>
        private static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();
        /// <summary>
        /// _dateTimeCnv formats the interval start and end times in RenderIntervall, always with
        /// the "time" argument.
        /// </summary>
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        /// <summary>
        /// _colorCnv turns a tab type's stored colour into its "mild" shade for both tab strips of
        /// a row, with the current UI language passed as the third argument.
        /// </summary>
        private static SolidColorConverter _colorCnv = new SolidColorConverter();
        private static ConflictedColorConverter _conflictedcolorCnv = new ConflictedColorConverter();
        private static DecimalToStringConverter _decToStringCnv = new DecimalToStringConverter();
        private static SchichtToStringConverter _schichtToStringCnv = new SchichtToStringConverter();
        /// <summary>
        /// _removeLinebreaksCnv is shared by the row description and the on-demand occasion remark,
        /// and _einheitToStringCnv by the interval unit cell.
        /// </summary>
        private static RemoveLinebreaksConverter _removeLinebreaksCnv = new RemoveLinebreaksConverter();
        private static EinheitToStringConverter _einheitToStringCnv = new EinheitToStringConverter();
        /// <summary>
        /// The three filter buttons are kept in fields so the click handlers, the customization and
        /// the text colour bindings all reach the same instances. They are filled in
        /// OnCreateRootView, so the later steps that use them rely on that method having run first.
        /// </summary>
        private Button _onDemandButton;
        private Button _onIntervalButton;
        private Button _onTimeTableButton;
        /// <summary>
        /// Creates a PflegeleistungVL instance that is populated into the
        /// logic-property when 'EnsureLogicIsConnected' is called.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            // A fresh view logic is created for each fragment instance. The Logic property below
            // casts to this type, so any override must also return a PflegeleistungVL.
            return new PflegeleistungVL();
        }

        /// <summary>
        /// Returns the ViewLogic already cast to the correct type.
        /// </summary>
        protected PflegeleistungVL Logic
        {
            // Throws an InvalidCastException if the base logic is of another type.
            get { return (PflegeleistungVL)base.Logic; }
        }





        /// <summary>
        /// The layout is inflated without a parent, and the caller attaches the returned root. The
        /// filter buttons are kept in fields because both the bindings and the customization use
        /// them.
        /// </summary>
        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {


            var rootView = inflater.Inflate(Resource.Layout.pflegeleistung_list, null);

            // The buttons are looked up on the freshly inflated root, and each click handler is
            // attached once for that root.
            _onDemandButton = rootView.FindViewById<Button>(Resource.Id.OnDemandButton);
            // The filter buttons use plain click handlers instead of a command binding, so their
            // enabled state is not tied to any command's CanExecute.
            _onDemandButton.Click += _onDemandButton_Click;

            _onIntervalButton = rootView.FindViewById<Button>(Resource.Id.OnIntervalButton);
            _onIntervalButton.Click += _onIntervalButton_Click;

            _onTimeTableButton = rootView.FindViewById<Button>(Resource.Id.OnTimeTableButton);
            _onTimeTableButton.Click += _onTimeTableButton_Click;

            return rootView;
        }

        /// <summary>
        /// Each handler is a plain toggle, so two clicks on the same button restore the flag to its
        /// starting value, for example TimeTableOn true becomes false and then true again.
        /// </summary>
        private void _onTimeTableButton_Click(object sender, EventArgs e)
        {
            // Each filter button only flips its flag on the logic. Refiltering the list and
            // updating the button text colour happen through the bindings set up in
            // OnCreateBindings.
            Logic.TimeTableOn = !Logic.TimeTableOn;
        }

        private void _onIntervalButton_Click(object sender, EventArgs e)
        {
            Logic.IntervalOn = !Logic.IntervalOn;
        }

        private void _onDemandButton_Click(object sender, EventArgs e)
        {
            Logic.OnDemandOn = !Logic.OnDemandOn;
        }

        /// <summary>
        /// Allows customizing of controls based on values from the
        /// centralized ViewLogic class.
        /// </summary>
        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            // Default captions apply when customization supplies no text for the key.
            UICustMgr.CustomizeElement(this, this.FindViewById<View>(Resource.Id.noData),
                    controlKey: "Global_NoData",
                    captionVal: "(no data available)");

            // The three filter buttons use PflegeleistungView_ keys, while the no-data hint and
            // the search label use the shared Global_ keys.
            UICustMgr.CustomizeElement(this, _onDemandButton,
                controlKey: "PflegeleistungView_FilterOnDemand",
                captionVal: "On demand");

            UICustMgr.CustomizeElement(this, _onIntervalButton,
                controlKey: "PflegeleistungView_FilterInterval",
                captionVal: "Interval");

            UICustMgr.CustomizeElement(this, _onTimeTableButton,
                controlKey: "PflegeleistungView_FilterTimeTable",
                captionVal: "Time table");

            // tvSearch gets the shared Global_Search caption with "Search" as its default text.
            UICustMgr.CustomizeElement(this, this.FindViewById<TextView>(Resource.Id.tvSearch),
                controlKey: "Global_Search",
                captionVal: "Search");
        }

        /// <summary>
        /// Allows to setup bindings between logic's properties and visual controls.
        /// </summary>
        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            // The progress bar is shown while LongActionInProgress is true.
            SetupViewVisibilityBinding(this.FindViewById<ProgressBar>(Resource.Id.progressBar),
                withPropertyLogic: Logic, propertyLogicName: "LongActionInProgress");

            // Refresh and add go through SetupButtonBinding, so these buttons run the logic's
            // RefreshCommand and AddCommand, unlike the filter buttons, which use local handlers.
            SetupButtonBinding(this.FindViewById<Button>(Resource.Id.btnRefresh),
                commandLogic: this.Logic.RefreshCommand);

            // Typing into the search field updates FullTextSearch on the logic.
            SetupEditTextBinding(this.FindViewById<EditText>(Resource.Id.fullTextSearch),
                withPropertyLogic: this.Logic, propertyLogicName: "FullTextSearch");

            SetupButtonBinding(this.FindViewById<Button>(Resource.Id.btnAddMed),
                commandLogic: Logic.AddCommand);

            // The list shows FilteredPflegeleistungList, so search text and the filter flags
            // decide which rows appear. The selected row is written back to CurrentPL.
            SetupListViewBinding(
                     this.FindViewById<ListView>(Resource.Id.pflegeleistungenList),
                     range: this.Logic.FilteredPflegeleistungList,
                     renderer: this.RenderGridItem,
                     withPropertyLogic: this.Logic,
                     propertyLogicName: "CurrentPL");

            // The text colour follows the flag and is reapplied whenever the logic raises a change
            // for IntervalOn.
            SetupSetterBinding(_onIntervalButton, Logic, "IntervalOn", (intervallon, v) =>
            {
                if (intervallon)
                {
                    _onIntervalButton.SetTextColor(this.Resources.GetColor(Resource.Color.dot_dark_screen6));
                }
                else
                {
                    _onIntervalButton.SetTextColor(this.Resources.GetColor(Resource.Color.dot_dark_screen6));
                }
            });

            // This setter is bound to TimeTableOn, so each toggle made by _onTimeTableButton_Click
            // runs it again and reapplies the text colour.
            SetupSetterBinding(_onTimeTableButton, Logic, "TimeTableOn", (timetableon, v) =>
                {
                    if (timetableon)
                    {
                        _onTimeTableButton.SetTextColor(this.Resources.GetColor(Resource.Color.dot_dark_screen6));
                    }
                    else
                    {
                        _onTimeTableButton.SetTextColor(this.Resources.GetColor(Resource.Color.dot_dark_screen6));
                    }
                });

            // Bound to OnDemandOn in the same way, so _onDemandButton_Click triggers it on every
            // toggle.
            SetupSetterBinding(_onDemandButton, Logic, "OnDemandOn", (ondemandon, v) =>
            {
                if (ondemandon)
                {
                    _onDemandButton.SetTextColor(this.Resources.GetColor(Resource.Color.dot_dark_screen6));
                }
                else
                {
                    _onDemandButton.SetTextColor(this.Resources.GetColor(Resource.Color.dot_dark_screen6));
                }
            });

            // The "no data" hint is visible exactly when the filtered list has zero entries and
            // hidden again as soon as it has any.
            SetupSetterBinding(
             this.FindViewById<View>(Resource.Id.noData),
             Logic.FilteredPflegeleistungList,
             "Count",
             (value, v) =>
             {
                 // The binding source is the FilteredPflegeleistungList instance taken at bind
                 // time, so the hint follows Count changes on that object. For example, Count 0
                 // shows the hint and Count 3 hides it.
                 v.Visibility = value == 0 ? ViewStates.Visible : ViewStates.Gone;
             });
        }

        /// <summary>
        /// Binds one list row. The adapter passes a recycled row in convertView, so every binding
        /// below is removed before it is set up again; otherwise the row would keep updating from
        /// the item it showed before.
        /// </summary>
        private View RenderGridItem(PflegeleistungVL.PflegeleistungAdapter item, int position, IEnumerable<PflegeleistungVL.PflegeleistungAdapter> items, View convertView, ViewGroup parent)
        {
            // convertView is null for a row the list has not created yet and holds a previously
            // shown row otherwise.
            View view = convertView;
            // A recycled row is taken only for a plan of the kind it showed: each kind fills its own
            // cells, so the cells of another kind would keep the previous plan's values.
            if (view == null || view.Tag?.ToString() != item.Item.BO.PlaningType.ToString())
            {
                // The cast to Activity gives access to its LayoutInflater. A newly inflated row
                // starts without bindings, so the RemoveBindings calls below have nothing to clear
                // on it.
                view = ((Activity)this.Activity).LayoutInflater.Inflate(Resource.Layout.pflegeleistungen_listitem, null);
                // The Tag stores the plan type as text, which the reuse check compares with the
                // type of the next item that asks for this row.
                view.Tag = item.Item.BO.PlaningType.ToString();
            }
            // Tapping the row runs OpenCommand with this row's adapter item as the parameter.
            SetupClickBinding(view, commandLogic: this.Logic.OpenCommand, parameter: item);

            // Both tab strips are bound to the same Item.ReiterTyp. A null tab type falls back to
            // the dot_dark_screen1 colour, and any other value uses the "mild" shade of its
            // BO.Color for the current UI language.
            RemoveBindings(view.FindViewById<RelativeLayout>(Resource.Id.reiterTyp1));

            // The path Item.ReiterTyp is followed from this row's adapter item, so a later change
            // of the tab type recolours the strip without the row being rendered again.
            SetupSetterBinding(view.FindViewById<RelativeLayout>(Resource.Id.reiterTyp1), withPropertyLogic: item, propertyLogicName: "Item.ReiterTyp",
                               (reiter, ll) =>
                               {
                                   if (reiter == null)
                                   {
                                       // A row whose item has no tab type gets the fixed
                                       // dot_dark_screen1 colour, which also overwrites any colour
                                       // left from the recycled row's former item.
                                       ll.SetBackgroundColor(Resources.GetColor(Resource.Color.dot_dark_screen1));
                                   }
                                   else
                                   {
                                       // The colour comes from reiter.BO.Color through _colorCnv
                                       // with the "mild" parameter and the two-letter UI language,
                                       // for example "de" on a device set to German.
                                       ll.SetBackgroundColor(PflegeleistungFragment_Phone._colorCnv.Convert((reiter.BO.Color), "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
                                   }
                               });

            // The second strip gets an identical binding, so both strips show the same colour for
            // the same tab type.
            RemoveBindings(view.FindViewById<RelativeLayout>(Resource.Id.reiterTyp2));

            SetupSetterBinding(view.FindViewById<RelativeLayout>(Resource.Id.reiterTyp2), withPropertyLogic: item, propertyLogicName: "Item.ReiterTyp",
                               (reiter, ll) =>
                               {
                                   if (reiter == null)
                                   {
                                       ll.SetBackgroundColor(Resources.GetColor(Resource.Color.dot_dark_screen1));
                                   }
                                   else
                                   {
                                       ll.SetBackgroundColor(PflegeleistungFragment_Phone._colorCnv.Convert((reiter.BO.Color), "mild", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
                                   }
                               });

            // Not every row layout has this button, so it is looked up and disabled only when it
            // is present.
            var btEdit = view.FindViewById<Button>(Resource.Id.btEdit);
            if (btEdit != null)
                btEdit.Enabled = false;


            // Period and service name are plain text bindings on this row's item.
            var tv = view.FindViewById<TextView>(Resource.Id.zeitraum);
            // RemoveBindings runs before each setup. For example, a cell that showed row 2 and now
            // shows row 9 drops row 2's binding here, so later changes to row 2 no longer reach
            // it.
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "Item.FromTo");

            tv = view.FindViewById<TextView>(Resource.Id.txtname);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "Item.MassnahmeName");

            View tableIcon = view.FindViewById<View>(Resource.Id.table);
            View intervalIcon = view.FindViewById<View>(Resource.Id.interval);
            View onDemandIcon = view.FindViewById<View>(Resource.Id.ondemand);
            // All three planning icons start hidden because a recycled row may still show the icon
            // of its previous item. The switch then makes at most one visible again.
            tableIcon.Visibility = ViewStates.Gone;
            intervalIcon.Visibility = ViewStates.Gone;
            onDemandIcon.Visibility = ViewStates.Gone;


            tv = view.FindViewById<TextView>(Resource.Id.txtdesc);
            RemoveBindings(tv);
            // Line breaks are removed so a multi-line description fits the single row.
            SetupTextViewBinding(tv, item, "Item.BO.Beschreibung", _removeLinebreaksCnv);

            // A planning type outside these three cases leaves every icon hidden and skips the
            // type-specific columns.
            switch (item.Item.BO.PlaningType)
            {

                // PlaningType is stored as an int, so each enum case is cast to int to match it.
                case (int)PlaningTypeEnum.Bedarf:
                    onDemandIcon.Visibility = ViewStates.Visible;
                    // RenderBedarf receives this row, so its inflate branch is skipped and it
                    // binds into the cells of the row the list will show.
                    RenderBedarf(view, item);
                    break;

                case (int)PlaningTypeEnum.Intervall:
                    intervalIcon.Visibility = ViewStates.Visible;
                    // The interval columns are bound the same way, into this row.
                    RenderIntervall(view, item);
                    break;

                case (int)PlaningTypeEnum.Tabelle:
                    tableIcon.Visibility = ViewStates.Visible;
                    // The timetable renderer also customizes the per-row header cells after
                    // binding the cells.
                    RenderZeitTabelle(view, item);
                    break;
            }


            // The returned row is the one the list shows, either the recycled convertView or a
            // newly inflated one.
            return view;
        }

        /// <summary>
        /// Fills the weekly timetable columns of a row. When called from RenderGridItem, view1 is
        /// the row itself, so the ids are looked up in the list-item layout and the inflate branch
        /// does not run.
        /// </summary>
        private void RenderZeitTabelle(View view1, PflegeleistungAdapter item)
        {
            View view = view1;
            if (view == null)
                view = ((Activity)this.Activity).LayoutInflater.Inflate(Resource.Layout.pflegeleistungen_listitem_zeittabelle, null);


            // The six quantity cells Mo1 to Mo6 bind to Menge1 to Menge6 of the adapter item, and
            // each one goes through the same show-or-hide step.
            var tv = view.FindViewById<TextView>(Resource.Id.txtpflegeTab_Mo1);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "Menge1");

            // A quantity cell is hidden when its caption is empty, and its surrounding layout
            // takes the same visibility so the column closes up fully. Each row uses its own
            // item's captions.
            if (string.IsNullOrEmpty(item.Menge1Caption))
                tv.Visibility = ViewStates.Gone;
            else
                tv.Visibility = ViewStates.Visible;

            // For example, an empty Menge1Caption leaves both the cell and capmenge1Layout Gone,
            // while a caption such as "mg" shows both.
            view.FindViewById<RelativeLayout>(Resource.Id.capmenge1Layout).Visibility = tv.Visibility;

            tv = view.FindViewById<TextView>(Resource.Id.txtpflegeTab_Mo2);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "Menge2");

            // Unlike the text, the visibility is set once per render and is not bound, so a
            // caption change on the item shows only after the row is drawn again.
            if (string.IsNullOrEmpty(item.Menge2Caption))
                tv.Visibility = ViewStates.Gone;
            else
                tv.Visibility = ViewStates.Visible;

            view.FindViewById<RelativeLayout>(Resource.Id.capmenge2Layout).Visibility = tv.Visibility;

            tv = view.FindViewById<TextView>(Resource.Id.txtpflegeTab_Mo3);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "Menge3");

            if (string.IsNullOrEmpty(item.Menge3Caption))
                tv.Visibility = ViewStates.Gone;
            else
                tv.Visibility = ViewStates.Visible;

            view.FindViewById<RelativeLayout>(Resource.Id.capmenge3Layout).Visibility = tv.Visibility;

            tv = view.FindViewById<TextView>(Resource.Id.txtpflegeTab_Mo4);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "Menge4");

            if (string.IsNullOrEmpty(item.Menge4Caption))
                tv.Visibility = ViewStates.Gone;
            else
                tv.Visibility = ViewStates.Visible;

            view.FindViewById<RelativeLayout>(Resource.Id.capmenge4Layout).Visibility = tv.Visibility;

            tv = view.FindViewById<TextView>(Resource.Id.txtpflegeTab_Mo5);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "Menge5");

            if (string.IsNullOrEmpty(item.Menge5Caption))
                tv.Visibility = ViewStates.Gone;
            else
                tv.Visibility = ViewStates.Visible;

            view.FindViewById<RelativeLayout>(Resource.Id.capmenge5Layout).Visibility = tv.Visibility;

            tv = view.FindViewById<TextView>(Resource.Id.txtpflegeTab_Mo6);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "Menge6");

            if (string.IsNullOrEmpty(item.Menge6Caption))
                tv.Visibility = ViewStates.Gone;
            else
                tv.Visibility = ViewStates.Visible;

            view.FindViewById<RelativeLayout>(Resource.Id.capmenge6Layout).Visibility = tv.Visibility;

            // The view ids do not follow the weekday of the property they show. txtpflegeTab_do
            // shows Tuesday, _so Thursday, _sa Friday, _do1 Saturday and _mo1 Sunday. The header
            // ids in RenderZeitTabelleHeader use the same order.
            RemoveBindings(view.FindViewById<TextView>(Resource.Id.txtpflegeTab_mo));
            // The day bindings start at the adapter item with the path
            // Item.PlanDescriptor.TabelleMo. The value fields in RenderIntervall and RenderBedarf
            // instead bind to the descriptor object directly.
            SetupSetterBinding(view.FindViewById<TextView>(Resource.Id.txtpflegeTab_mo), withPropertyLogic: item, propertyLogicName: "Item.PlanDescriptor.TabelleMo", (day, tv1) =>
            {
                // A checked day shows "x". Both false and null leave the cell empty.
                if (day == true)
                    tv1.Text = "x";
                else
                    tv1.Text = "";
            });

            RemoveBindings(view.FindViewById<TextView>(Resource.Id.txtpflegeTab_do));
            SetupSetterBinding(view.FindViewById<TextView>(Resource.Id.txtpflegeTab_do), withPropertyLogic: item, propertyLogicName: "Item.PlanDescriptor.TabelleDi", (day, tv1) =>
            {
                if (day == true)
                    tv1.Text = "x";
                else
                    tv1.Text = "";
            });

            RemoveBindings(view.FindViewById<TextView>(Resource.Id.txtpflegeTab_mi));
            SetupSetterBinding(view.FindViewById<TextView>(Resource.Id.txtpflegeTab_mi), withPropertyLogic: item, propertyLogicName: "Item.PlanDescriptor.TabelleMi", (day, tv1) =>
            {
                if (day == true)
                    tv1.Text = "x";
                else
                    tv1.Text = "";
            });

            RemoveBindings(view.FindViewById<TextView>(Resource.Id.txtpflegeTab_so));
            // txtpflegeTab_so follows TabelleDo, so Thursday's mark appears in the cell whose id
            // ends in so.
            SetupSetterBinding(view.FindViewById<TextView>(Resource.Id.txtpflegeTab_so), withPropertyLogic: item, propertyLogicName: "Item.PlanDescriptor.TabelleDo", (day, tv1) =>
            {
                if (day == true)
                    tv1.Text = "x";
                else
                    tv1.Text = "";
            });

            RemoveBindings(view.FindViewById<TextView>(Resource.Id.txtpflegeTab_sa));
            SetupSetterBinding(view.FindViewById<TextView>(Resource.Id.txtpflegeTab_sa), withPropertyLogic: item, propertyLogicName: "Item.PlanDescriptor.TabelleFr", (day, tv1) =>
            {
                if (day == true)
                    tv1.Text = "x";
                else
                    tv1.Text = "";
            });

            RemoveBindings(view.FindViewById<TextView>(Resource.Id.txtpflegeTab_do1));
            SetupSetterBinding(view.FindViewById<TextView>(Resource.Id.txtpflegeTab_do1), withPropertyLogic: item, propertyLogicName: "Item.PlanDescriptor.TabelleSa", (day, tv1) =>
            {
                if (day == true)
                    tv1.Text = "x";
                else
                    tv1.Text = "";
            });

            RemoveBindings(view.FindViewById<TextView>(Resource.Id.txtpflegeTab_mo1));
            SetupSetterBinding(view.FindViewById<TextView>(Resource.Id.txtpflegeTab_mo1), withPropertyLogic: item, propertyLogicName: "Item.PlanDescriptor.TabelleSo", (day, tv1) =>
            {
                if (day == true)
                    tv1.Text = "x";
                else
                    tv1.Text = "";
            });
            // Headers are customized once per row render, because each row layout carries its own
            // header cells.
            RenderZeitTabelleHeader(view, item);
        }

        /// <summary>
        /// The header captions come from the screen-wide Logic. The cells come from each item.
        /// Header and cell columns line up only while both report the same captions as empty or
        /// set.
        /// </summary>
        private void RenderZeitTabelleHeader(View view, PflegeleistungVL.PflegeleistungAdapter item)
        {
            // The six header captions are read from Logic, not from item, so every row shows the
            // same header text.
            var tv = view.FindViewById<TextView>(Resource.Id.pflegeTab_Menge1);

            // The text is set before customizing, so a customization caption can replace it.
            // Visibility is decided afterwards from the Logic caption alone.
            tv.Text = Logic.Menge1Caption;

            // Each quantity header uses area tab1_menge to tab6_menge in the cdotGrid3 set,
            // matching its column number. No controlKey or default caption is passed.
            UICustMgr.CustomizeElement(this,
                    tv,
                    entity: "MedikationForm",
                    app: "cdotGrid3",
                    area: "tab1_menge",
                    isCaptionIndicator: true);


            if (string.IsNullOrEmpty(Logic.Menge1Caption))
                tv.Visibility = ViewStates.Gone;
            else
                tv.Visibility = ViewStates.Visible;

            // headermenge1Layout takes the header's visibility, just as capmenge1Layout takes the
            // cell's visibility in RenderZeitTabelle.
            view.FindViewById<RelativeLayout>(Resource.Id.headermenge1Layout).Visibility = tv.Visibility;



            tv = view.FindViewById<TextView>(Resource.Id.pflegeTab_Menge2);

            tv.Text = Logic.Menge2Caption;

            UICustMgr.CustomizeElement(this,
                    tv,
                    entity: "MedikationForm",
                    app: "cdotGrid3",
                    area: "tab2_menge",
                    isCaptionIndicator: true);

            if (string.IsNullOrEmpty(Logic.Menge2Caption))
                tv.Visibility = ViewStates.Gone;
            else
                tv.Visibility = ViewStates.Visible;

            view.FindViewById<RelativeLayout>(Resource.Id.headermenge2Layout).Visibility = tv.Visibility;


            tv = view.FindViewById<TextView>(Resource.Id.pflegeTab_Menge3);

            tv.Text = Logic.Menge3Caption;

            UICustMgr.CustomizeElement(this,
                    tv,
                    entity: "MedikationForm",
                    app: "cdotGrid3",
                    area: "tab3_menge",
                    isCaptionIndicator: true);

            if (string.IsNullOrEmpty(Logic.Menge3Caption))
                tv.Visibility = ViewStates.Gone;
            else
                tv.Visibility = ViewStates.Visible;

            view.FindViewById<RelativeLayout>(Resource.Id.headermenge3Layout).Visibility = tv.Visibility;


            tv = view.FindViewById<TextView>(Resource.Id.pflegeTab_Menge4);

            tv.Text = Logic.Menge4Caption;

            UICustMgr.CustomizeElement(this,
                    tv,
                    entity: "MedikationForm",
                    app: "cdotGrid3",
                    area: "tab4_menge",
                    isCaptionIndicator: true);

            if (string.IsNullOrEmpty(Logic.Menge4Caption))
                tv.Visibility = ViewStates.Gone;
            else
                tv.Visibility = ViewStates.Visible;

            view.FindViewById<RelativeLayout>(Resource.Id.headermenge4Layout).Visibility = tv.Visibility;


            tv = view.FindViewById<TextView>(Resource.Id.pflegeTab_Menge5);

            tv.Text = Logic.Menge5Caption;

            UICustMgr.CustomizeElement(this,
                    tv,
                    entity: "MedikationForm",
                    app: "cdotGrid3",
                    area: "tab5_menge",
                    isCaptionIndicator: true);

            if (string.IsNullOrEmpty(Logic.Menge5Caption))
                tv.Visibility = ViewStates.Gone;
            else
                tv.Visibility = ViewStates.Visible;

            view.FindViewById<RelativeLayout>(Resource.Id.headermenge5Layout).Visibility = tv.Visibility;

            tv = view.FindViewById<TextView>(Resource.Id.pflegeTab_Menge6);

            tv.Text = Logic.Menge6Caption;

            UICustMgr.CustomizeElement(this,
                    tv,
                    entity: "MedikationForm",
                    app: "cdotGrid3",
                    area: "tab6_menge",
                    isCaptionIndicator: true);

            if (string.IsNullOrEmpty(Logic.Menge6Caption))
                tv.Visibility = ViewStates.Gone;
            else
                tv.Visibility = ViewStates.Visible;

            view.FindViewById<RelativeLayout>(Resource.Id.headermenge6Layout).Visibility = tv.Visibility;

            // The weekday headers get fixed defaults Mo to So. Their ids follow the same shifted
            // order as the cell ids, so header_txtpflegeTab_do carries Di.
            UICustMgr.CustomizeElement(this,
                     view.FindViewById<TextView>(Resource.Id.header_txtpflegeTab_mo),
                     controlKey: "MedikationView_MonColumn",
                     captionVal: "Mo",
                     entity: "MedikationForm",
                     app: "cdotGrid3",
                     area: "mo");

            UICustMgr.CustomizeElement(this,
                     view.FindViewById<TextView>(Resource.Id.header_txtpflegeTab_do),
                     controlKey: "MedikationView_DieColumn",
                     captionVal: "Di",
                     entity: "MedikationForm",
                     app: "cdotGrid3",
                     area: "di");

            UICustMgr.CustomizeElement(this,
                     view.FindViewById<TextView>(Resource.Id.header_txtpflegeTab_mi),
                     controlKey: "MedikationView_MitColumn",
                     captionVal: "Mi",
                     entity: "MedikationForm",
                     app: "cdotGrid3",
                     area: "mi");


            // header_txtpflegeTab_so carries Do and area do, and lines up with the cell that shows
            // TabelleDo.
            UICustMgr.CustomizeElement(this,
                    view.FindViewById<TextView>(Resource.Id.header_txtpflegeTab_so),
                    controlKey: "MedikationView_DonColumn",
                    captionVal: "Do",
                    entity: "MedikationForm",
                    app: "cdotGrid3",
                    area: "do");

            UICustMgr.CustomizeElement(this,
                     view.FindViewById<TextView>(Resource.Id.header_txtpflegeTab_sa),
                     controlKey: "MedikationView_FreColumn",
                     captionVal: "Fr",
                     entity: "MedikationForm",
                     app: "cdotGrid3",
                     area: "fr");

            UICustMgr.CustomizeElement(this,
                    view.FindViewById<TextView>(Resource.Id.header_txtpflegeTab_do1),
                    controlKey: "MedikationView_SamColumn",
                    captionVal: "Sa",
                    entity: "MedikationForm",
                    app: "cdotGrid3",
                    area: "sa");


            // header_txtpflegeTab_mo1 carries So, the last of the seven columns, above the cell
            // bound to TabelleSo.
            UICustMgr.CustomizeElement(this,
                    view.FindViewById<TextView>(Resource.Id.header_txtpflegeTab_mo1),
                    controlKey: "MedikationView_SonColumn",
                    captionVal: "So",
                    entity: "MedikationForm",
                    app: "cdotGrid3",
                    area: "so");

        }

        /// <summary>
        /// Fills the interval columns: count, unit, from, to and quantity. The inflate branch runs
        /// only when no view is given.
        /// </summary>
        private View RenderIntervall(View view1, PflegeleistungVL.PflegeleistungAdapter item)
        {
            View view = view1;
            if (view == null)
                view = ((Activity)this.Activity).LayoutInflater.Inflate(Resource.Layout.pflegeleistungen_listitem_intervall, null);

            // The interval count is written with ToString, for example a value of 3 shows as "3".
            var tv = view.FindViewById<TextView>(Resource.Id.txtintervall_Intervall);
            RemoveBindings(tv);
            // This binding watches the PlanDescriptor object that exists at bind time, not the
            // Item.PlanDescriptor path. A null interval shows an empty cell instead of text.
            SetupSetterBinding(tv, withPropertyLogic: item.Item.PlanDescriptor, propertyLogicName: "Intervall",
                (nr, tv1) =>
                {
                    if (nr.HasValue)
                        tv1.Text = nr.Value.ToString();
                    else
                        tv1.Text = "";
                });


            tv = view.FindViewById<TextView>(Resource.Id.txtintervall_einheit);
            RemoveBindings(tv);
            // The unit id is turned into its display text by the shared unit converter.
            SetupTextViewBinding(tv, withPropertyLogic: item, "Item.PlanDescriptor.IntervallEinheitID", _einheitToStringCnv);


            // Start and end are time spans. Only Hours and Minutes are copied into a DateTime on a
            // fixed day and then formatted with "time", so seconds and whole days are dropped. For
            // example, 1.06:30:15 is shown as 06:30.
            tv = view.FindViewById<TextView>(Resource.Id.txtintervall_von);
            RemoveBindings(tv);
            SetupSetterBinding(tv, withPropertyLogic: item.Item.PlanDescriptor, propertyLogicName: "IntervallVon",
                (iv, tv1) =>
                {
                    if (iv.HasValue )
                        tv1.Text = PflegeleistungFragment_Phone._dateTimeCnv.Convert(new DateTime(2000, 01, 01, iv.Value.Hours, iv.Value.Minutes, 0), "time", null);
                    else
                        tv1.Text = "";
                });


            // The end time uses the same conversion as the start, so a span past midnight shows
            // only its hour and minute.
            tv = view.FindViewById<TextView>(Resource.Id.txtintervall_bis);
            RemoveBindings(tv);
            SetupSetterBinding(tv, withPropertyLogic: item.Item.PlanDescriptor, propertyLogicName: "IntervallBis",
                (iv, tv1) =>
                {
                    if (iv.HasValue)
                        tv1.Text = PflegeleistungFragment_Phone._dateTimeCnv.Convert(new DateTime(2000, 01, 01, iv.Value.Hours, iv.Value.Minutes, 0), "time", null);
                    else
                        tv1.Text = "";
                });


            // The interval quantity also renders as an empty cell when it is null.
            tv = view.FindViewById<TextView>(Resource.Id.txtintervall_menge);
            RemoveBindings(tv);
            SetupSetterBinding(tv, withPropertyLogic: item.Item.PlanDescriptor, propertyLogicName: "IntervallMenge",
               (nr, tv1) =>
               {
                   if (nr.HasValue)
                       tv1.Text = nr.Value.ToString();
                   else
                       tv1.Text = "";
               });

            // Interval headers come from the cdotGrid2 customization set.
            RenderIntervallHeader(item, view);

            return view;
        }

        private void RenderIntervallHeader(PflegeleistungVL.PflegeleistungAdapter item, View view)
        {
            // Every interval header passes a controlKey and a default caption, unlike the quantity
            // headers in RenderZeitTabelleHeader, which take their text from Logic.
            UICustMgr.CustomizeElement(this,
                     view.FindViewById<TextView>(Resource.Id.header_txtintervall_Intervall),
                     controlKey: "MedikationView_IntervallColumn",
                     captionVal: "Intervall",
                     entity: "MedikationForm",
                     app: "cdotGrid2",
                     area: "intervall");

            // The unit header's area intervall_einh_id pairs with the IntervallEinheitID value
            // shown in the unit cell.
            UICustMgr.CustomizeElement(this,
                     view.FindViewById<TextView>(Resource.Id.header_txtintervall_einheit),
                     controlKey: "MedikationView_EinheitColumn",
                     captionVal: "Einheit",
                     entity: "MedikationForm",
                     app: "cdotGrid2",
                     area: "intervall_einh_id");

            UICustMgr.CustomizeElement(this,
                    view.FindViewById<TextView>(Resource.Id.header_txtintervall_von),
                    controlKey: "MedikationView_VonColumn",
                    captionVal: "Von",
                    entity: "MedikationForm",
                    app: "cdotGrid2",
                    area: "intervall_zeitvon");

            UICustMgr.CustomizeElement(this,
                     view.FindViewById<TextView>(Resource.Id.header_txtintervall_bis),
                     controlKey: "MedikationView_BisColumn",
                     captionVal: "Bis",
                     entity: "MedikationForm",
                     app: "cdotGrid2",
                     area: "intervall_zeitbis");

            UICustMgr.CustomizeElement(this,
                     view.FindViewById<TextView>(Resource.Id.header_txtintervall_menge),
                     controlKey: "MedikationView_MengeColumn",
                     captionVal: "Menge",
                     entity: "MedikationForm",
                     app: "cdotGrid2",
                     area: "intervall_menge");
        }

        /// <summary>
        /// Fills the on-demand columns: quantity, occasion remark and daily maximum. Null
        /// quantities show as empty cells.
        /// </summary>
        private View RenderBedarf(View view1, PflegeleistungVL.PflegeleistungAdapter item)
        {
            View view = view1;
            if (view == null)
                view = ((Activity)this.Activity).LayoutInflater.Inflate(Resource.Layout.pflegeleistungen_listitem_bedarf, null);


            // BedarfMenge binds to the descriptor object taken at bind time, as the interval
            // values do, while the remark below binds through the item path.
            var tv = view.FindViewById<TextView>(Resource.Id.txtbedarf_menge);
            RemoveBindings(tv);
            SetupSetterBinding(tv, withPropertyLogic: item.Item.PlanDescriptor, propertyLogicName: "BedarfMenge",
                               (nr, tv1) =>
                               {
                                   if (nr.HasValue)
                                       tv1.Text = nr.Value.ToString();
                                   else
                                       tv1.Text = "";
                               });


            tv = view.FindViewById<TextView>(Resource.Id.txtbedarf_bemerk);
            RemoveBindings(tv);
            // Line breaks are removed from the occasion remark so it stays on one line in the
            // cell.
            SetupTextViewBinding(tv, withPropertyLogic: item, propertyLogicName: "Item.PlanDescriptor.BedarfBemerkung", _removeLinebreaksCnv);


            tv = view.FindViewById<TextView>(Resource.Id.txtbedarf_max);
            RemoveBindings(tv);
            SetupSetterBinding(tv, withPropertyLogic: item.Item.PlanDescriptor, propertyLogicName: "BedarfMaxMenge",
                               (nr, tv1) =>
                               {
                                   if (nr.HasValue)
                                       tv1.Text = nr.Value.ToString();
                                   else
                                       tv1.Text = "";
                               });

            // On-demand headers come from the cdotGrid1 customization set.
            RenderBedarfHeader(item, view);

            return view;
        }

        private void RenderBedarfHeader(PflegeleistungVL.PflegeleistungAdapter item, View view)
        {
            // The on-demand quantity header shares the MedikationView_MengeColumn key with the
            // interval quantity header but uses its own area, bedarf_menge, in the cdotGrid1 set.
            UICustMgr.CustomizeElement(this,
                     view.FindViewById<TextView>(Resource.Id.header_txtbedarf_menge),
                     controlKey: "MedikationView_MengeColumn",
                     captionVal: "Menge",
                     entity: "MedikationForm",
                     app: "cdotGrid1",
                     area: "bedarf_menge");


            UICustMgr.CustomizeElement(this,
                     view.FindViewById<TextView>(Resource.Id.header_txtbedarf_bemerk),
                     controlKey: "MedikationView_MengeBedarfsfall",
                     captionVal: "Bedarfsfall",
                     entity: "MedikationForm",
                     app: "cdotGrid1",
                     area: "bedarf_bemerk");

            // The daily maximum header uses an InjektionView_ key with the default caption "Tägl.
            // max.".
            UICustMgr.CustomizeElement(this,
                     view.FindViewById<TextView>(Resource.Id.header_txtbedarf_max),
                     controlKey: "InjektionView_MengeTaglichMax",
                     captionVal: "Tägl. max.",
                     entity: "MedikationForm",
                     app: "cdotGrid1",
                     area: "bedarf_max");
        }



        /// <summary>
        /// Fills a timetable-style row for a custom plan. The six quantity cells are bound and
        /// shown according to the item's captions, and all seven day cells and their headers are
        /// set to empty text.
        /// </summary>
        private View RenderCustom(View view1, PflegeleistungVL.PflegeleistungAdapter item)
        {
            View view = view1;
            // With no row given, the timetable list-item layout is inflated, so the same ids exist
            // here as in RenderZeitTabelle.
            if (view == null)
                view = ((Activity)this.Activity).LayoutInflater.Inflate(Resource.Layout.pflegeleistungen_listitem_zeittabelle, null);

            var tv = view.FindViewById<TextView>(Resource.Id.txtpflegeTab_Mo1);
            RemoveBindings(tv);
            // Each quantity cell drops its old binding and then follows Menge1 to Menge6 of this
            // item, the same as in the timetable renderer.
            SetupTextViewBinding(tv, item, "Menge1");
            if (string.IsNullOrEmpty(item.Menge1Caption))
                tv.Visibility = ViewStates.Gone;
            else
                tv.Visibility = ViewStates.Visible;

            view.FindViewById<RelativeLayout>(Resource.Id.headermenge1Layout).Visibility = tv.Visibility;


            tv = view.FindViewById<TextView>(Resource.Id.txtpflegeTab_Mo2);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "Menge2");
            if (string.IsNullOrEmpty(item.Menge2Caption))
                tv.Visibility = ViewStates.Gone;
            else
                tv.Visibility = ViewStates.Visible;

            view.FindViewById<RelativeLayout>(Resource.Id.headermenge2Layout).Visibility = tv.Visibility;


            tv = view.FindViewById<TextView>(Resource.Id.txtpflegeTab_Mo3);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "Menge3");
            if (string.IsNullOrEmpty(item.Menge3Caption))
                tv.Visibility = ViewStates.Gone;
            else
                tv.Visibility = ViewStates.Visible;

            view.FindViewById<RelativeLayout>(Resource.Id.headermenge3Layout).Visibility = tv.Visibility;


            tv = view.FindViewById<TextView>(Resource.Id.txtpflegeTab_Mo4);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "Menge4");
            if (string.IsNullOrEmpty(item.Menge4Caption))
                tv.Visibility = ViewStates.Gone;
            else
                tv.Visibility = ViewStates.Visible;

            view.FindViewById<RelativeLayout>(Resource.Id.headermenge4Layout).Visibility = tv.Visibility;


            tv = view.FindViewById<TextView>(Resource.Id.txtpflegeTab_Mo5);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "Menge5");
            if (string.IsNullOrEmpty(item.Menge5Caption))
                tv.Visibility = ViewStates.Gone;
            else
                tv.Visibility = ViewStates.Visible;

            view.FindViewById<RelativeLayout>(Resource.Id.headermenge5Layout).Visibility = tv.Visibility;


            tv = view.FindViewById<TextView>(Resource.Id.txtpflegeTab_Mo6);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "Menge6");
            if (string.IsNullOrEmpty(item.Menge6Caption))
                tv.Visibility = ViewStates.Gone;
            else
                tv.Visibility = ViewStates.Visible;



            // Custom plans show no weekday marks, so each day cell and each day header is set to
            // an empty string.
            tv = view.FindViewById<TextView>(Resource.Id.txtpflegeTab_mo);
            tv.Text = "";

            tv = view.FindViewById<TextView>(Resource.Id.header_txtpflegeTab_mo);

            tv.Text = "";

            tv = view.FindViewById<TextView>(Resource.Id.txtpflegeTab_do);
            tv.Text = "";

            tv = view.FindViewById<TextView>(Resource.Id.header_txtpflegeTab_do);
            tv.Text = "";

            tv = view.FindViewById<TextView>(Resource.Id.txtpflegeTab_mi);
            tv.Text = "";

            tv = view.FindViewById<TextView>(Resource.Id.header_txtpflegeTab_mi);
            tv.Text = "";

            tv = view.FindViewById<TextView>(Resource.Id.txtpflegeTab_so);

            tv.Text = "";

            tv = view.FindViewById<TextView>(Resource.Id.header_txtpflegeTab_so);

            tv.Text = "";

            tv = view.FindViewById<TextView>(Resource.Id.txtpflegeTab_sa);

            tv.Text = "";

            tv = view.FindViewById<TextView>(Resource.Id.header_txtpflegeTab_sa);

            tv.Text = "";

            tv = view.FindViewById<TextView>(Resource.Id.txtpflegeTab_do1);

            tv.Text = "";

            tv = view.FindViewById<TextView>(Resource.Id.header_txtpflegeTab_do1);

            tv.Text = "";

            tv = view.FindViewById<TextView>(Resource.Id.txtpflegeTab_mo1);

            tv.Text = "";

            tv = view.FindViewById<TextView>(Resource.Id.header_txtpflegeTab_mo1);

            tv.Text = "";
            // Headers are filled after the cells, from the _cdotGridNewType customization set.
            RenderCustomHeader(item, view);

            return view;
        }

        /// <summary>
        /// Writes the six quantity header captions from Logic and customizes them under
        /// _cdotGridNewType, with areas tab1_menge to tab6_menge.
        /// </summary>
        private View RenderCustomHeader(PflegeleistungVL.PflegeleistungAdapter item, View view)
        {
            var tv = view.FindViewById<TextView>(Resource.Id.pflegeTab_Menge1);

            tv.Text = Logic.Menge1Caption;

            UICustMgr.CustomizeElement(this,
                    tv,
                    entity: "MedikationForm",
                    app: "_cdotGridNewType",
                    area: "tab1_menge",
                    isCaptionIndicator: true);

            if (string.IsNullOrEmpty(Logic.Menge2Caption))
                tv.Visibility = ViewStates.Gone;
            else
                tv.Visibility = ViewStates.Visible;

            view.FindViewById<RelativeLayout>(Resource.Id.headermenge1Layout).Visibility = tv.Visibility;


            tv = view.FindViewById<TextView>(Resource.Id.pflegeTab_Menge2);

            tv.Text = Logic.Menge2Caption;

            UICustMgr.CustomizeElement(this,
                    tv,
                    entity: "MedikationForm",
                    app: "_cdotGridNewType",
                    area: "tab2_menge",
                    isCaptionIndicator: true);

            if (string.IsNullOrEmpty(Logic.Menge2Caption))
                tv.Visibility = ViewStates.Gone;
            else
                tv.Visibility = ViewStates.Visible;

            view.FindViewById<RelativeLayout>(Resource.Id.headermenge2Layout).Visibility = tv.Visibility;

            tv = view.FindViewById<TextView>(Resource.Id.pflegeTab_Menge3);

            tv.Text = Logic.Menge3Caption;

            UICustMgr.CustomizeElement(this,
                    tv,
                    entity: "MedikationForm",
                    app: "_cdotGridNewType",
                    area: "tab3_menge",
                    isCaptionIndicator: true);

            view.FindViewById<RelativeLayout>(Resource.Id.headermenge3Layout).Visibility = tv.Visibility;

            tv = view.FindViewById<TextView>(Resource.Id.pflegeTab_Menge4);

            tv.Text = Logic.Menge4Caption;

            UICustMgr.CustomizeElement(this,
                    tv,
                    entity: "MedikationForm",
                    app: "_cdotGridNewType",
                    area: "tab4_menge",
                    isCaptionIndicator: true);

            view.FindViewById<RelativeLayout>(Resource.Id.headermenge4Layout).Visibility = tv.Visibility;

            tv = view.FindViewById<TextView>(Resource.Id.pflegeTab_Menge5);

            tv.Text = Logic.Menge5Caption;

            UICustMgr.CustomizeElement(this,
                    tv,
                    entity: "MedikationForm",
                    app: "_cdotGridNewType",
                    area: "tab5_menge",
                    isCaptionIndicator: true);

            view.FindViewById<RelativeLayout>(Resource.Id.headermenge5Layout).Visibility = tv.Visibility;

            tv = view.FindViewById<TextView>(Resource.Id.pflegeTab_Menge6);

            tv.Text = Logic.Menge6Caption;

            UICustMgr.CustomizeElement(this,
                    tv,
                    entity: "MedikationForm",
                    app: "_cdotGridNewType",
                    area: "tab6_menge",
                    isCaptionIndicator: true);


            return view;
        }

        #region Implementation
        //Dictionary of all Buttons and their corresponding list items
        private Dictionary<Button, PflegeleistungVL.PflegeleistungAdapter> _moreButtonItems
            = new Dictionary<Button, PflegeleistungAdapter>();


        private async void MoreButton_Click(object sender, EventArgs e)
        {
            var b = sender as Button;
            if (b == null)
                return;
        }



        #endregion



    }
}
