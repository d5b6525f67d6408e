/*
 * Shows a searchable, filterable list of planned items held by the view logic, with three toggle
 * buttons that flip filter flags on that logic and a progress bar, refresh and add buttons bound
 * to it. OnCreateRootView inflates the layout and wires the toggles, OnCustomizeControls sets
 * localized label texts, and OnCreateBindings connects the widgets to the logic and hands each
 * list row to RenderItem. RenderItem fills a recycled or new row cell and, for table-type plans,
 * binds a nested list whose rows come from RenderZTItem. Rows share the static converters and the
 * fragment's Logic instance.
 */
using Android.OS;

using DORRIVIK.Shared.VL;

using Android.App;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Shared;

using System;
using System.Collections.Generic;
using System.Linq;
using DORRIVIK.Shared;
using System.Threading;
using Zendanix.Belmerel.Android;

namespace DORRIVIK.Droid
{
    [Activity(Label = @"DORRIVIKDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = Android.Views.SoftInput.AdjustPan | Android.Views.SoftInput.StateUnchanged)]
    [ViewRegistration("LEISTUNGSPLANUNG", DeviceFormEnum.All, DevicePlatformEnum.All)]
    public class PflegeleistungFragment : DORRIVIKFragmentBase
    {
        /// <summary>
        /// Maps a row's right-hand button to the adapter item last rendered into that row, filled
        /// in RenderItem when the cell layout contains that button.
        /// </summary>
        Dictionary<Button, PflegeleistungVL.PflegeleistungAdapter> _moreButtonItems = new Dictionary<Button, PflegeleistungVL.PflegeleistungAdapter>();

        private Button _onDemandButton;
        private Button _onIntervalButton;
        private Button _onTimeTableButton;

        /// <summary>
        /// Supplies the concrete logic object; the Logic property below relies on this being a
        /// PflegeleistungVL, or its cast would throw.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            return new PflegeleistungVL();
        }

        protected new PflegeleistungVL Logic { get { return (PflegeleistungVL)base.Logic; } }
        /// <summary>
        /// The three filter buttons are stored in fields so the click handlers and
        /// OnCustomizeControls can reach them after inflation.
        /// </summary>
        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_pflegeleistung, null);

            _onDemandButton = view.FindViewById<Button>(Resource.Id.onDemand);
            _onDemandButton.Click += _onDemandButton_Click;

            _onIntervalButton = view.FindViewById<Button>(Resource.Id.onInterval);
            _onIntervalButton.Click += _onIntervalButton_Click;

            _onTimeTableButton = view.FindViewById<Button>(Resource.Id.onTimeTable);
            _onTimeTableButton.Click += _onTimeTableButton_Click;

            return view;
        }

        /// <summary>
        /// Each toggle handler inverts its flag on Logic first and then colours the button from the
        /// new value: active colour when on, form background when off.
        /// </summary>
        private void _onTimeTableButton_Click(object sender, EventArgs e)
        {
            Logic.TimeTableOn = !Logic.TimeTableOn;
            if (Logic.TimeTableOn)
            {
                _onTimeTableButton.SetBackgroundColor(Resources.GetColor(Resource.Color.paradigmaButtonActiveBackground, null));
            }
            else
            {
                _onTimeTableButton.SetBackgroundColor(Resources.GetColor(Resource.Color.formBackground, null));
            }
        }

        /// <summary>
        /// Same toggle pattern as the time-table button, applied to the interval flag.
        /// </summary>
        private void _onIntervalButton_Click(object sender, EventArgs e)
        {
            Logic.IntervalOn = !Logic.IntervalOn;
            if (Logic.IntervalOn)
            {
                _onIntervalButton.SetBackgroundColor(Resources.GetColor(Resource.Color.paradigmaButtonActiveBackground, null));
            }
            else
            {
                _onIntervalButton.SetBackgroundColor(Resources.GetColor(Resource.Color.formBackground, null));
            }
        }

        /// <summary>
        /// Same toggle pattern, applied to the on-demand flag.
        /// </summary>
        private void _onDemandButton_Click(object sender, EventArgs e)
        {
            Logic.OnDemandOn = !Logic.OnDemandOn;
            if (Logic.OnDemandOn)
            {
                _onDemandButton.SetBackgroundColor(Resources.GetColor(Resource.Color.paradigmaButtonActiveBackground, null));
            }
            else
            {
                _onDemandButton.SetBackgroundColor(Resources.GetColor(Resource.Color.formBackground, null));
            }
        }

        /// <summary>
        /// Replaces the default English texts with customized ones looked up by key; the second
        /// string is the fallback text.
        /// </summary>
        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            UICustMgr.CustomizeElement(this, FindViewById(Resource.Id.noDataLabel), "Global_NoData", "(no data available)");
            UICustMgr.CustomizeElement(this, _onDemandButton, "PflegeleistungView_FilterOnDemand", "On demand");
            UICustMgr.CustomizeElement(this, _onIntervalButton, "PflegeleistungView_FilterInterval", "Interval");
            UICustMgr.CustomizeElement(this, _onTimeTableButton, "PflegeleistungView_FilterTimeTable", "Time table");
            UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.eTSearch_search_text_label), "Global_Search", "Search");

        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            // The progress bar's visibility follows Logic.LongActionInProgress.
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.progressBar_Pflegeleistung), Logic, nameof(Logic.LongActionInProgress));

            SetupButtonBinding(FindViewById<Button>(Resource.Id.pfleg_refresh), Logic.RefreshCommand);

            // Typing in the search box writes into Logic.FullTextSearch.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.eTSearch_search_text), Logic, nameof(Logic.FullTextSearch));

            SetupButtonBinding(FindViewById<Button>(Resource.Id.pfleg_add), Logic.AddCommand);

            // The row list is bound to the filtered list, rendered through RenderItem, with the
            // chosen row written to Logic.CurrentPL.
            SetupListViewBinding<PflegeleistungVL.PflegeleistungAdapter>(FindViewById<ListView>(Resource.Id.pflegeleistung_table), Logic.FilteredPflegeleistungList, RenderItem, Logic, nameof(Logic.CurrentPL));
            // Watches the list's Count: for example, a count of 0 shows the "no data" label, while
            // 3 hides it with Gone so it takes no space.
            SetupSetterBinding<int, View>(FindViewById<View>(Resource.Id.noDataLabel), Logic.FilteredPflegeleistungList, "Count", (value, v) => v.Visibility = value == 0 ? ViewStates.Visible : ViewStates.Gone);
        }

        /// <summary>
        /// Converters are static, so every instance of this fragment and every row share the same
        /// objects.
        /// </summary>
        private static DORRIVIK.Shared.UpdateRightConverter _updateRightCnv = new DORRIVIK.Shared.UpdateRightConverter();
        private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
        private static SolidColorConverter _colorCnv = new SolidColorConverter();
        private static DecimalToStringConverter _decToStringCnv = new DecimalToStringConverter();
        private static SchichtToStringConverter _schichtToStringCnv = new SchichtToStringConverter();


        /// <summary>
        /// Builds one row: reuses convertView when Android supplies a recycled cell and inflates
        /// cell_pflege only when it is null. Because cells are reused, each widget's old bindings
        /// are removed before new ones are set, and every optional part is reset to hidden before
        /// the planning type decides what to show.
        /// </summary>
        private View RenderItem(PflegeleistungVL.PflegeleistungAdapter item, int position, IEnumerable<PflegeleistungVL.PflegeleistungAdapter> items, View convertView, ViewGroup parent)
        {
            View rootView = convertView;
            if (rootView == null)
            {
                rootView = Activity.LayoutInflater.Inflate(Resource.Layout.cell_pflege, null);
            }

            RemoveBindings(rootView);


            // A tap on the whole row runs OpenCommand with this row's item.
            SetupClickBinding(rootView, Logic.OpenCommand, item);

            RemoveBindings(rootView.FindViewById(Resource.Id.reiter_typ_border));
            // Both border views take the colour of the item's ReiterTyp; with no ReiterTyp they
            // fall back to the form background. The colour is converted with the current UI
            // culture's two-letter language code.
            SetupSetterBinding<ReiterTypBO, RelativeLayout>(rootView.FindViewById<RelativeLayout>(Resource.Id.reiter_typ_border), item.Item, "ReiterTyp", (reiter, ll) =>
            {
                if (reiter == null)
                    ll.SetBackgroundColor(Resources.GetColor(Resource.Color.formBackground, null));
                else
                    ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, null, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
            });

            RemoveBindings(rootView.FindViewById(Resource.Id.reiter_typ_border2));
            SetupSetterBinding<ReiterTypBO, RelativeLayout>(rootView.FindViewById<RelativeLayout>(Resource.Id.reiter_typ_border2), item.Item, "ReiterTyp", (reiter, ll) =>
            {
                if (reiter == null)
                    ll.SetBackgroundColor(Resources.GetColor(Resource.Color.formBackground, null));
                else
                    ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, null, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
            });

            var rightButton = rootView.FindViewById<Button>(Resource.Id.rightbutton);
            // A cell with a right button gets the single click handler plus the button-to-item
            // entry. Otherwise its individual action buttons get enabled-state bindings from the
            // item's flags.
            if (rightButton != null)
            {
                _moreButtonItems.Set<Button,PflegeleistungVL.PflegeleistungAdapter>(rightButton, item);
                // Removing the handler before adding it keeps exactly one subscription when the
                // same button is bound again for another item.
                rightButton.Click -= MoreButton_Click;
                rightButton.Click += MoreButton_Click;
            }
            else
            {
                SetupViewEnabledBinding(rootView.FindViewById<Button>(Resource.Id.pleistung_editieren), item, nameof(item.EditEnabled));
                SetupViewEnabledBinding(rootView.FindViewById<Button>(Resource.Id.abschliessen), item, nameof(item.AbsetzenEnabled));
                SetupViewEnabledBinding(rootView.FindViewById<Button>(Resource.Id.vorzeitigabschliessen), item, nameof(item.VorzeitigAbsetzenEnabled));

                SetupViewEnabledBinding(rootView.FindViewById<Button>(Resource.Id.reiter_typ_editieren), item, nameof(item.ReiterEnabled));
                SetupViewEnabledBinding(rootView.FindViewById<Button>(Resource.Id.pleistung_loeschen_button), item, nameof(item.DeleteEnabled));

            }

            var tv = rootView.FindViewById<TextView>(Resource.Id.maname_in_liste);
            RemoveBindings(tv);
            // The name is bound into two text views, here and in maname_in_liste2 below.
            SetupTextViewBinding(tv, item, "Item.MassnahmeName");

            tv = rootView.FindViewById<TextView>(Resource.Id.dtDatum_in_liste);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "Item.FromTo");
            UICustMgr.CustomizeElement(this, tv, null, null, "PflegeprofilNeuDialog", "lblDatum", null, true);

            UICustMgr.CustomizeElement(this, rootView.FindViewById<TextView>(Resource.Id.dtDatum_in_liste_label), "PflegeleistungView_VonBis", "From/to:", "PflegeprofilNeuDialog", "dtDatum");



            tv = rootView.FindViewById<TextView>(Resource.Id.maname_in_liste2);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "Item.MassnahmeName");
            UICustMgr.CustomizeElement(this, tv, null, null, "PflegeprofilNeuDialog", "cbPflegemassnahme", null, true);

            UICustMgr.CustomizeElement(this, rootView.FindViewById<TextView>(Resource.Id.maname_in_liste_label), "PflegeleistungView_Massnahme", "Massnahme:", "PflegeprofilNeuDialog", "lblPflegemassnahme");


            tv = rootView.FindViewById<TextView>(Resource.Id.bemerkung_in_liste);
            RemoveBindings(tv);
            SetupTextViewBinding(tv, item, "Item.BO.Beschreibung");
            UICustMgr.CustomizeElement(this, tv, null, null, "PflegeprofilNeuDialog", "tbBeschreibung", null, true);

            UICustMgr.CustomizeElement(this, rootView.FindViewById<TextView>(Resource.Id.bemerkung_in_liste_label), "PflegeleistungView_MassnahmeBemerkung", "Beschreibung:", "PflegeprofilNeuDialog", "tabPageMassnahme");

            tv = rootView.FindViewById<TextView>(Resource.Id.dosierung_in_liste);
            // The dosage text starts empty; only the planning-type cases below bind it to a
            // description.
            tv.Text = "";

            UICustMgr.CustomizeElement(this, rootView.FindViewById<TextView>(Resource.Id.dosierung_in_liste_label), "PflegeleistungView_Dosierung", "Dosage:");


            // The nested time-table list and its box are hidden and the adapter is cleared on
            // every render, so a recycled cell from a table-type row does not keep its rows. Only
            // the Tabelle case makes them visible again.
            ListView zt_list = rootView.FindViewById<ListView>(Resource.Id.ztable);
            zt_list.Adapter = null;
            zt_list.Visibility = ViewStates.Gone;

            var zt_layout = rootView.FindViewById<RelativeLayout>(Resource.Id.ztable_box);
            zt_layout.Visibility = ViewStates.Gone;

            // Header labels for the nested table's columns are customized here, passing gone: true
            // to the customization call.
            UICustMgr.CustomizeElement(this, rootView.FindViewById<TextView>(Resource.Id.z_in_liste), "PflegeleistungView_PlanTypTabelleDescription_Zeitraum", "Zeitraum", "PflegeprofilNeuDialog", "cdotGrid1", "bezeichnung", gone: true);
            UICustMgr.CustomizeElement(this, rootView.FindViewById<TextView>(Resource.Id.v_in_liste), "PflegeleistungView_PlanTypTabelleDescription_Von", "From", "PflegeprofilNeuDialog", "cdotGrid1", "zeit_von", gone:true);
            UICustMgr.CustomizeElement(this, rootView.FindViewById<TextView>(Resource.Id.b_in_liste), "PflegeleistungView_PlanTypTabelleDescription_Bis", "To", "PflegeprofilNeuDialog", "cdotGrid1", "zeit_bis", gone:true);
            UICustMgr.CustomizeElement(this, rootView.FindViewById<TextView>(Resource.Id.m_in_liste), "PflegeleistungView_PlanTypTabelleDescription_Menge", "Amount", "PflegeprofilNeuDialog", "cdotGrid1", "menge", gone:true);
            UICustMgr.CustomizeElement(this, rootView.FindViewById<TextView>(Resource.Id.zp_label), "PflegeleistungView_PlanTypTabelleDescription_ZeitPkt", "Exactly", "PflegeprofilNeuDialog", "cdotGrid1", "zeitpkt", gone: true);

            // PlaningType is an int, so each case compares it against the enum value cast to int.
            switch (item.Item.BO.PlaningType)
            {
                case (int)PlaningTypeEnum.Bedarf:

                    RemoveBindings(tv);
                    SetupTextViewBinding(tv, item, "Item.BedarfDescription");
                    break;
                case (int)PlaningTypeEnum.Intervall:

                    RemoveBindings(tv);
                    SetupTextViewBinding(tv, item, "Item.IntervallDescription");

                    break;
                case (int)PlaningTypeEnum.Tabelle:

                    RemoveBindings(tv);
                    SetupTextViewBinding(tv, item, "Item.TabelleDescription");

                    zt_layout.Visibility = ViewStates.Visible;
                    zt_list.Visibility = ViewStates.Visible;
                    // Sizes the nested list to fit every row at 20 dp per entry, converted to
                    // pixels; for example 3 entries gives DpToPx(60).
                    zt_list.LayoutParameters.Height = (int)Zendanix.Belmerel.Android.Misc.DpToPx(20 * item.Item.PlanDescriptor.ZeitTabelle.Count);

                    RemoveBindings(zt_list);
                    // Binds the nested list to the item's time table with RenderZTItem, passing an
                    // empty property name for the selection target.
                    SetupListViewBinding<PlaningDescriptor.PlaningTimeTableItem>(zt_list, item.Item.PlanDescriptor.ZeitTabelle, RenderZTItem, Logic, "");
                    break;
            }

            return rootView;
        }

        /// <summary>
        /// Renders one time-table row, reusing convertView when given and otherwise inflating
        /// ztable_cell.
        /// </summary>
        private View RenderZTItem(PlaningDescriptor.PlaningTimeTableItem item, int position, IEnumerable<PlaningDescriptor.PlaningTimeTableItem> items, View convertView, ViewGroup parent)
        {
            View rootView = convertView;
            if (rootView == null)
            {
                rootView = Activity.LayoutInflater.Inflate(Resource.Layout.ztable_cell, null);
            }
            var tv = rootView.FindViewById<TextView>(Resource.Id.z_in_liste);
            RemoveBindings(tv);
            // The shift ID is shown through the shift converter, with "null" as the converter
            // parameter.
            SetupTextViewBinding(tv, item, nameof(item.SchichtID), _schichtToStringCnv, "null");

            tv = rootView.FindViewById<TextView>(Resource.Id.v_in_liste);
            // The TimeSpan is placed on a fixed date so the DateTime converter in "time" mode can
            // format it; for example 07:30 becomes 2000-01-01 07:30 and displays only the time.
            // Hours and Minutes are the 0–23 and 0–59 components, so any whole days in the span
            // are dropped.
            SetupSetterBinding<TimeSpan, TextView>(tv, item, nameof(item.Von), (von, view) => view.Text = _dateTimeCnv.Convert(new DateTime(2000, 1, 1, von.Hours, item.Von.Minutes, 0), "time", null));

            tv = rootView.FindViewById<TextView>(Resource.Id.b_in_liste);
            // Same conversion for the end time.
            SetupSetterBinding<TimeSpan, TextView>(tv, item, nameof(item.Bis), (bis, view) => view.Text = _dateTimeCnv.Convert(new DateTime(2000, 1, 1, bis.Hours, bis.Minutes, 0), "time", null));


            tv = rootView.FindViewById<TextView>(Resource.Id.m_in_liste);
            RemoveBindings(tv);
            // The amount is shown through the decimal-to-string converter.
            SetupTextViewBinding(tv, item, nameof(item.Menge), _decToStringCnv);


            
            var cbZP = rootView.FindViewById<ImageView>(Resource.Id.isZP_in_liste);
            // The marker icon appears only for entries flagged as Zeitpunkt and is otherwise Gone.
            cbZP.Visibility = item.Zeitpunkt ? ViewStates.Visible : ViewStates.Gone;

            return rootView;
        }

        async void MoreButton_Click(object sender, EventArgs e)
        {
            // The clicked view is cast with as, so anything that is not a Button gives null.
            var button = sender as Button;

        }
    }
}
