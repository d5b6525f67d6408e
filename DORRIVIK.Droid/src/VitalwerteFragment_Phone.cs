/*
 * Drives the phone screen for vital-sign readings. It creates a VitalwerteVL as its logic,
 * inflates the vitalwerte layout, and binds a progress bar, command buttons, a search box, a
 * no-data hint and a list to that logic, mostly by property name. The list draws each entry
 * through RenderVWItem, which rebinds a recycled row to one adapter and shows a value, label,
 * trend icon and warning mark for each measurement whose Has flag is set. Separate
 * CollectionChanged handlers each rebuild one Syncfusion chart from a per-measurement list on the
 * logic, with the time axis fixed to the logic's time range. The per-measurement render methods
 * fill a single-reading row directly and attach a long-press popup that runs the logic's Open,
 * Edit and Reiter commands.
 */
using System.ComponentModel;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Content;
using System.Collections.ObjectModel;
using System;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.VL;
using Android.Content.Res;
using System.Collections;
using DORRIVIK.Shared.Utils;
using DORRIVIK.Shared;
using Zendanix.Belmerel.Android;
using Com.Syncfusion.Charts;
using System.Collections.Specialized;
using System.Collections.Generic;
using Android.Views.InputMethods;
using System.Globalization;
using Java.Util;
using Java.Lang;
using Boolean = System.Boolean;
using Xamarin.Essentials;
using Android.Net;
using Android.Graphics.Drawables;
using PR = Android.Resource;
using DA = Android.App;


namespace DORRIVIK.Droid
{
    /// <summary>
    /// The soft keyboard setting pans the window instead of resizing it, so the search box stays
    /// visible without the list and charts being squeezed.
    /// </summary>
    [Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.StateUnchanged | SoftInput.AdjustPan)]
    [ViewRegistration("VITALWERTE", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
    public class VitalwerteFragment_Phone : DORRIVIK.Droid.EDKMFragmentBase
    {

        /// <summary>
        /// These converters are shared by every item rendered, so they must not hold per-item
        /// state.
        /// </summary>
        static Zendanix.Belmerel.Shared.DateTimeConverter _dateTimeCnv = new Zendanix.Belmerel.Shared.DateTimeConverter();
        /// <summary>
        /// Turns a tab type's stored colour into an Android colour for the colour bars. Every call
        /// in this class passes null as the second argument and the current UI culture's two-letter
        /// language code as the third.
        /// </summary>
        static Zendanix.Belmerel.Android.SolidColorConverter _colorCnv = new Zendanix.Belmerel.Android.SolidColorConverter();
        static DORRIVIK.Shared.UpdateRightConverter _updateRightCnv = new DORRIVIK.Shared.UpdateRightConverter();

        private Android.Widget.Button _overviewButton;
        private Android.Widget.Button _listviewButton;
        /// <summary>
        /// One chart per measurement type. Each is rebuilt in full by the CollectionChanged handler
        /// for the matching logic list; for example, temp_chart is rebuilt by
        /// TemperaturVitalwerteList_CollectionChanged and blutdruck_chart by
        /// BlutDruckVitalwerteList_CollectionChanged.
        /// </summary>
        private Com.Syncfusion.Charts.SfChart pulse_chart;
        private Com.Syncfusion.Charts.SfChart temp_chart;
        private Com.Syncfusion.Charts.SfChart blutdruck_chart;
        private Com.Syncfusion.Charts.SfChart blutzucker_chart;
        private Com.Syncfusion.Charts.SfChart gewicht_chart;
        private Com.Syncfusion.Charts.SfChart bmi_chart;
        private Com.Syncfusion.Charts.SfChart grosse_chart;
        private Com.Syncfusion.Charts.SfChart atemfreq_chart;
        private Com.Syncfusion.Charts.SfChart o2_chart;
        private Com.Syncfusion.Charts.SfChart kniehohe_chart;
        private Com.Syncfusion.Charts.SfChart quickwert_chart;
        private Com.Syncfusion.Charts.SfChart custom_chart;
        /// <summary>
        /// One button per chart. The handler named after each button flips the matching On flag on
        /// the logic; for example, bMIButton matches BMIButton_Click and BMIOn.
        /// </summary>
        private Android.Widget.Button pulseButton;
        private Android.Widget.Button temperaturButton;
        private Android.Widget.Button blutdruckButton;
        private Android.Widget.Button blutzuckerButton;
        private Android.Widget.Button gewichtButton;
        private Android.Widget.Button bMIButton;
        private Android.Widget.Button grosseButton;
        private Android.Widget.Button atemfreqButton;
        private Android.Widget.Button o2Button;
        private Android.Widget.Button kniehoheButton;
        private Android.Widget.Button quickwertButton;
        private Android.Widget.Button customButton;

        /// <summary>
        /// Each fragment gets its own VitalwerteVL; all commands, lists and toggle flags below come
        /// from it.
        /// </summary>
        protected override ViewLogicBase CreateViewLogic()
        {
            // A new logic object is created on each call. The Logic property below casts
            // base.Logic back to this type.
            return new DORRIVIK.Shared.VL.VitalwerteVL();
        }

        /// <summary>
        /// Specialized version of ViewLogic to avoid casts everywhere.
        /// </summary>
        protected DORRIVIK.Shared.VL.VitalwerteVL Logic
        {
            // The cast only holds because CreateViewLogic returns a VitalwerteVL; change both
            // together.
            get { return (DORRIVIK.Shared.VL.VitalwerteVL)base.Logic; }
        }

        /// <summary>
        /// Instantiate the root view for the fragment.
        /// </summary>
        protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
        {
            // The layout is inflated without a parent, so the root's layout attributes are not
            // resolved against a container here, and the container argument goes unused.
            return inflater.Inflate(Resource.Layout.vitalwerte, null);
        }

        
        /// <summary>
        /// Each chart button flips its flag on the logic; pressing twice returns to the previous
        /// state.
        /// </summary>
        private void CustomButton_Click(object sender, EventArgs e)
        {
            // The new value is computed from the logic's current flag and not from any state on
            // the button. If the logic changes CustomOn by other means, the next press still
            // inverts whatever value it holds at that moment.
            Logic.CustomOn = !Logic.CustomOn;
        }

        private void QuickwertButton_Click(object sender, EventArgs e)
        {
            Logic.QuickwertOn = !Logic.QuickwertOn;
        }

        private void KniehoheButton_Click(object sender, EventArgs e)
        {
            Logic.KniehoheOn = !Logic.KniehoheOn;
        }

        private void O2Button_Click(object sender, EventArgs e)
        {
            Logic.O2On = !Logic.O2On;
        }

        private void AtemfreqButton_Click(object sender, EventArgs e)
        {
            Logic.AtemfreqOn = !Logic.AtemfreqOn;
        }

        private void GrosseButton_Click(object sender, EventArgs e)
        {
            Logic.GrosseOn = !Logic.GrosseOn;
        }

        private void BMIButton_Click(object sender, EventArgs e)
        {
            Logic.BMIOn = !Logic.BMIOn;
        }

        private void GewichtButton_Click(object sender, EventArgs e)
        {
            Logic.GewichtOn = !Logic.GewichtOn;
        }

        private void BlutzuckerButton_Click(object sender, EventArgs e)
        {
            // The logic flag is spelled BlutZuckerOn, with a capital Z. It matches the
            // BlutZuckerVitalwerteList handler name but not the blutzucker_chart field, so search
            // for both spellings when renaming.
            Logic.BlutZuckerOn = !Logic.BlutZuckerOn;
        }

        private void BlutdruckButton_Click(object sender, EventArgs e)
        {
            // BlutDruckOn uses the same capital-D spelling as BlutDruckVitalwerteList, while the
            // chart and button fields use blutdruck.
            Logic.BlutDruckOn = !Logic.BlutDruckOn;
        }
        private void TemperaturButton_Click(object sender, EventArgs e)
        {
            Logic.TemperaturOn = !Logic.TemperaturOn;
        }
        private void PulseButton_Click(object sender, EventArgs e)
        {
            // The flag is PulsOn, while the button and chart fields use the spelling pulse; keep
            // both in mind when searching.
            Logic.PulsOn = !Logic.PulsOn;
        }

        /// <summary>
        /// Unlike the chart toggles, these two only ever set their flag to true, so pressing again
        /// does not switch back.
        /// </summary>
        private void _listviewButton_Click(object sender, EventArgs e)
        {
            // Nothing in this fragment sets ListviewOn or OverviewOn back to false. Whether the
            // two views exclude each other is therefore decided on the logic side.
            Logic.ListviewOn = true;
        }

        private void _overviewButton_Click(object sender, EventArgs e)
        {
            Logic.OverviewOn = true;
        }

        /// <summary>
        /// Perform any control customizations not covered by the localization and customization functions.
        /// </summary>
        protected override void OnCustomizeControls()
        {
            // The base customizations run first, so the two calls below are applied on top of
            // whatever the base class sets for these elements.
            base.OnCustomizeControls();

            // Each element is customized by a key together with a default text, the same
            // key-plus-default pattern that GetStringTranslation uses in the chart handlers.
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.noData), "Global_NoData", "(no data available)");
            UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.tb_search), "Global_Search", "Search:");
        }
        
        /// <summary>
        /// Bind Fragment to ViewLogic.
        /// </summary>
        protected override void OnCreateBindings()
        {
            // The base bindings are created first. Every binding below refers to commands and
            // properties of the VitalwerteVL returned by Logic.
            base.OnCreateBindings();

            // The progress bar is shown only while LongActionInProgress is true.
            SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.progressBar1), Logic, "LongActionInProgress");

            // Refresh, add and external-document buttons run their commands without a parameter.
            SetupButtonBinding(FindViewById<Button>(Resource.Id.refreshButton), Logic.RefreshCommand, false);

            SetupButtonBinding(FindViewById<Button>(Resource.Id.newButton), Logic.AddCommand, false);

            SetupButtonBinding(FindViewById<Button>(Resource.Id.extDokButton), Logic.ExtDokumenteCommand, false);

            // The search box is bound to FullTextSearch by name. The string must match the
            // property on VitalwerteVL exactly, because a misspelt path is not caught when
            // compiling.
            SetupEditTextBinding(FindViewById<EditText>(Resource.Id.tb_search), Logic, "FullTextSearch");

           
            // The list shows FilteredVitalwerteList, and the selected row is written back to
            // CurrentVW.
            SetupListViewBinding<VitalwerteVL.VWAdapter>(FindViewById<ListView>(Resource.Id.listView1),
                Logic.FilteredVitalwerteList, RenderVWItem,
                Logic, "CurrentVW");

            // This watches the unfiltered VitalwerteList, so the no-data hint appears only when
            // there are no entries at all. A search that matches nothing leaves the hint hidden.
            SetupSetterBinding<int, View>(FindViewById<View>(Resource.Id.noData),
                 Logic.VitalwerteList, "Count", (value, v) => v.Visibility = value == 0 ? ViewStates.Visible : ViewStates.Gone);

        }

        

        

        public override void OnDetach()
        {
            base.OnDetach();
        }



        /// <summary>
        /// Rebuilds the whole chart from the list on every change instead of applying the single
        /// change. Each entry must have a MessungDatum and a Customwert, because .Value on an empty
        /// nullable throws InvalidOperationException.
        /// </summary>
        private void CustomVitalwerteList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A fresh collection is filled completely before it is handed to the series, so the
            // chart gets its data in one piece rather than point by point.
            ObservableCollection<Com.Syncfusion.Charts.ChartDataPoint> pulseBound = new ObservableCollection<ChartDataPoint>();
            // The loop reads Logic.CustomVitalwerteList and ignores sender and e. An add, a remove
            // or a reset all end in the same full rebuild.
            foreach (VitalwerteVL.VWAdapter item in Logic.CustomVitalwerteList)
            {
                // Java months are zero-based, hence Month - 1; for example, 15 March becomes month
                // index 2. The time of day is dropped, so readings from the same day share one x
                // position.
                Date d = new Date(item.Item.BO.MessungDatum.Value.Year - 1900, item.Item.BO.MessungDatum.Value.Month - 1, item.Item.BO.MessungDatum.Value.Day);
                // The loop runs before Series.Clear. If an entry lacks MessungDatum or Customwert,
                // the exception is thrown here and the chart keeps the series it showed before.
                pulseBound.Add(new ChartDataPoint(d, item.Item.BO.Customwert.Value));
            }
            // The old series is removed first so that a refresh does not draw the points twice.
            custom_chart.Series.Clear();
            // A scatter series draws each reading as a separate marker without joining lines.
            // Because dates are reduced to whole days, several readings from one day stack
            // vertically at the same x position.
            ScatterSeries scatter2 = new ScatterSeries();
            // Every chart in this class uses the Natural palette, so markers and candles share one
            // colour scheme.
            scatter2.ColorModel.ColorPalette = ChartColorPalette.Natural;
            scatter2.ItemsSource = pulseBound;
            // Each marker carries its value as a label, so the number can be read without tapping.
            scatter2.DataMarker.ShowLabel = true;
            // Every scatter chart here uses a marker size of 15 by 15. The candle chart sets no
            // size.
            scatter2.ScatterHeight = 15;
            scatter2.ScatterWidth = 15;
            // The title is fetched by key each time the list changes, not once when the chart is
            // created. The second argument is the default text passed with the key.
            custom_chart.Title.Text = DORRIVIK.Droid.EDKMApplication.Current.GetStringTranslation("VitalwerteEditView_Reserve", "Reserve");
            // Zooming works on both axes, and a double tap zooms as well.
            ChartZoomPanBehavior zoomPanBehaviorPulse = new ChartZoomPanBehavior();
            zoomPanBehaviorPulse.ZoomMode = ZoomMode.Xy;
            zoomPanBehaviorPulse.ZoomingEnabled = true;
            zoomPanBehaviorPulse.DoubleTapEnabled = true;
            custom_chart.Behaviors.Add(zoomPanBehaviorPulse);
            // The x range comes from the logic's TimeRangeMin and TimeRangeMax and not from the
            // data, so points outside that range are not visible.
            this.custom_chart.PrimaryAxis = new DateTimeAxis
            {
                IntervalType = DateTimeIntervalType.Months,
                RangePadding = DateTimeRangePadding.Auto,
                Minimum = new Date(Logic.TimeRangeMin.Year - 1900, Logic.TimeRangeMin.Month - 1, Logic.TimeRangeMin.Day),
                Maximum = new Date(Logic.TimeRangeMax.Year - 1900, Logic.TimeRangeMax.Month - 1, Logic.TimeRangeMax.Day),
            };
            // The y ticks are 5 units apart. Unlike most charts here, no RangePadding is set on
            // this axis, so the library's default padding applies.
            custom_chart.SecondaryAxis = new NumericalAxis { Interval = 5 };
            // An empty title leaves the value axis unlabelled, as on the BMI chart.
            custom_chart.SecondaryAxis.Title.Text = "";
            // The series is added only after both axes are set, the same order that every chart
            // handler in this class follows.
            custom_chart.Series.Add(scatter2);
        }

        /// <summary>
        /// Same rebuild as the other charts. Every entry must have a MessungDatum and a Quickwert.
        /// </summary>
        private void QuickwertVitalwerteList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // This is the same build as the Reserve chart: the collection is filled first, and the
            // chart is cleared only afterwards.
            ObservableCollection<Com.Syncfusion.Charts.ChartDataPoint> pulseBound = new ObservableCollection<ChartDataPoint>();
            foreach (VitalwerteVL.VWAdapter item in Logic.QuickwertVitalwerteList)
            {
                Date d = new Date(item.Item.BO.MessungDatum.Value.Year - 1900, item.Item.BO.MessungDatum.Value.Month - 1, item.Item.BO.MessungDatum.Value.Day);
                // Quickwert.Value becomes the y value. A null Quickwert throws
                // InvalidOperationException before the old series is cleared, so the chart keeps
                // its previous points.
                pulseBound.Add(new ChartDataPoint(d, item.Item.BO.Quickwert.Value));
            }
            quickwert_chart.Series.Clear();
            ScatterSeries scatter2 = new ScatterSeries();
            scatter2.ColorModel.ColorPalette = ChartColorPalette.Natural;
            scatter2.ItemsSource = pulseBound;
            scatter2.DataMarker.ShowLabel = true;
            scatter2.ScatterHeight = 15;
            scatter2.ScatterWidth = 15;
            quickwert_chart.Title.Text = DORRIVIK.Droid.EDKMApplication.Current.GetStringTranslation("VitalwerteEditView_Quickwert", "Quickwert");
            ChartZoomPanBehavior zoomPanBehaviorPulse = new ChartZoomPanBehavior();
            zoomPanBehaviorPulse.ZoomMode = ZoomMode.Xy;
            zoomPanBehaviorPulse.ZoomingEnabled = true;
            zoomPanBehaviorPulse.DoubleTapEnabled = true;
            quickwert_chart.Behaviors.Add(zoomPanBehaviorPulse);
            this.quickwert_chart.PrimaryAxis = new DateTimeAxis
            {
                IntervalType = DateTimeIntervalType.Months,
                RangePadding = DateTimeRangePadding.Auto,
                Minimum = new Date(Logic.TimeRangeMin.Year - 1900, Logic.TimeRangeMin.Month - 1, Logic.TimeRangeMin.Day),
                Maximum = new Date(Logic.TimeRangeMax.Year - 1900, Logic.TimeRangeMax.Month - 1, Logic.TimeRangeMax.Day),
            };
            // Round padding widens the y range to whole intervals. With Interval 5, values from 62
            // to 88 are shown on an axis running from 60 to 90.
            quickwert_chart.SecondaryAxis = new NumericalAxis { Interval = 5, RangePadding = NumericalPadding.Round };
            // Value-axis titles in this class are literals and are never translated; only the
            // chart titles go through GetStringTranslation.
            quickwert_chart.SecondaryAxis.Title.Text = "%";
            quickwert_chart.Series.Add(scatter2);
        }

        /// <summary>
        /// Same rebuild as the other charts. Every entry must have a MessungDatum and a Kniehohe.
        /// </summary>
        private void KniehoheVitalwerteList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Rebuilt from KniehoheVitalwerteList on every change, in the same order as the other
            // scatter charts.
            ObservableCollection<Com.Syncfusion.Charts.ChartDataPoint> pulseBound = new ObservableCollection<ChartDataPoint>();
            foreach (VitalwerteVL.VWAdapter item in Logic.KniehoheVitalwerteList)
            {
                Date d = new Date(item.Item.BO.MessungDatum.Value.Year - 1900, item.Item.BO.MessungDatum.Value.Month - 1, item.Item.BO.MessungDatum.Value.Day);
                // Kniehohe.Value is the y value. A missing Kniehohe throws before the chart is
                // touched.
                pulseBound.Add(new ChartDataPoint(d, item.Item.BO.Kniehohe.Value));
            }
            kniehohe_chart.Series.Clear();
            ScatterSeries scatter2 = new ScatterSeries();
            scatter2.ColorModel.ColorPalette = ChartColorPalette.Natural;
            scatter2.ItemsSource = pulseBound;
            scatter2.DataMarker.ShowLabel = true;
            scatter2.ScatterHeight = 15;
            scatter2.ScatterWidth = 15;
            kniehohe_chart.Title.Text = DORRIVIK.Droid.EDKMApplication.Current.GetStringTranslation("VitalwerteEditView_Kniehoehe", "Kniehohe");
            ChartZoomPanBehavior zoomPanBehaviorPulse = new ChartZoomPanBehavior();
            zoomPanBehaviorPulse.ZoomMode = ZoomMode.Xy;
            zoomPanBehaviorPulse.ZoomingEnabled = true;
            zoomPanBehaviorPulse.DoubleTapEnabled = true;
            kniehohe_chart.Behaviors.Add(zoomPanBehaviorPulse);
            this.kniehohe_chart.PrimaryAxis = new DateTimeAxis
            {
                IntervalType = DateTimeIntervalType.Months,
                RangePadding = DateTimeRangePadding.Auto,
                Minimum = new Date(Logic.TimeRangeMin.Year - 1900, Logic.TimeRangeMin.Month - 1, Logic.TimeRangeMin.Day),
                Maximum = new Date(Logic.TimeRangeMax.Year - 1900, Logic.TimeRangeMax.Month - 1, Logic.TimeRangeMax.Day),
            };
            // Ticks are 5 units apart with Round padding. For example, a value of 52 sits between
            // the 50 and 55 ticks, and the axis is widened to the nearest multiples of 5.
            kniehohe_chart.SecondaryAxis = new NumericalAxis { Interval = 5, RangePadding = NumericalPadding.Round };
            kniehohe_chart.SecondaryAxis.Title.Text = "cm";
            kniehohe_chart.Series.Add(scatter2);
        }

        /// <summary>
        /// Same rebuild as the other charts. Every entry must have a MessungDatum and an O2 value.
        /// </summary>
        private void O2VitalwerteList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ObservableCollection<Com.Syncfusion.Charts.ChartDataPoint> pulseBound = new ObservableCollection<ChartDataPoint>();
            foreach (VitalwerteVL.VWAdapter item in Logic.O2VitalwerteList)
            {
                Date d = new Date(item.Item.BO.MessungDatum.Value.Year - 1900, item.Item.BO.MessungDatum.Value.Month - 1, item.Item.BO.MessungDatum.Value.Day);
                // O2.Value is read without a check, so every entry in O2VitalwerteList must carry
                // an O2 value.
                pulseBound.Add(new ChartDataPoint(d, item.Item.BO.O2.Value));
            }
            o2_chart.Series.Clear();
            ScatterSeries scatter2 = new ScatterSeries();
            scatter2.ColorModel.ColorPalette = ChartColorPalette.Natural;
            scatter2.ItemsSource = pulseBound;
            scatter2.DataMarker.ShowLabel = true;
            scatter2.ScatterHeight = 15;
            scatter2.ScatterWidth = 15;
            o2_chart.Title.Text = DORRIVIK.Droid.EDKMApplication.Current.GetStringTranslation("VitalwerteEditView_Sauerstoffsattigung", "Sauerstoffsattigung");
            ChartZoomPanBehavior zoomPanBehaviorPulse = new ChartZoomPanBehavior();
            zoomPanBehaviorPulse.ZoomMode = ZoomMode.Xy;
            zoomPanBehaviorPulse.ZoomingEnabled = true;
            zoomPanBehaviorPulse.DoubleTapEnabled = true;
            o2_chart.Behaviors.Add(zoomPanBehaviorPulse);
            this.o2_chart.PrimaryAxis = new DateTimeAxis
            {
                IntervalType = DateTimeIntervalType.Months,
                RangePadding = DateTimeRangePadding.Auto,
                Minimum = new Date(Logic.TimeRangeMin.Year - 1900, Logic.TimeRangeMin.Month - 1, Logic.TimeRangeMin.Day),
                Maximum = new Date(Logic.TimeRangeMax.Year - 1900, Logic.TimeRangeMax.Month - 1, Logic.TimeRangeMax.Day),
            };
            // Uses the same 5-unit step and Round padding as Quickwert. The axis title is the
            // literal O2.
            o2_chart.SecondaryAxis = new NumericalAxis { Interval = 5, RangePadding = NumericalPadding.Round };
            o2_chart.SecondaryAxis.Title.Text = "O2";
            o2_chart.Series.Add(scatter2);
        }

        /// <summary>
        /// Same rebuild as the other charts. Every entry must have a MessungDatum and an AtemFreq.
        /// </summary>
        private void AtemfreqVitalwerteList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ObservableCollection<Com.Syncfusion.Charts.ChartDataPoint> pulseBound = new ObservableCollection<ChartDataPoint>();
            foreach (VitalwerteVL.VWAdapter item in Logic.AtemfreqVitalwerteList)
            {
                Date d = new Date(item.Item.BO.MessungDatum.Value.Year - 1900, item.Item.BO.MessungDatum.Value.Month - 1, item.Item.BO.MessungDatum.Value.Day);
                // AtemFreq.Value is read without a check, so a missing breathing rate throws
                // before the chart is cleared.
                pulseBound.Add(new ChartDataPoint(d, item.Item.BO.AtemFreq.Value));
            }
            atemfreq_chart.Series.Clear();
            ScatterSeries scatter2 = new ScatterSeries();
            scatter2.ColorModel.ColorPalette = ChartColorPalette.Natural;
            scatter2.ItemsSource = pulseBound;
            scatter2.DataMarker.ShowLabel = true;
            scatter2.ScatterHeight = 15;
            scatter2.ScatterWidth = 15;
            atemfreq_chart.Title.Text = DORRIVIK.Droid.EDKMApplication.Current.GetStringTranslation("VitalwerteEditView_Atemfrequenz", "Atemfrequenz");
            ChartZoomPanBehavior zoomPanBehaviorPulse = new ChartZoomPanBehavior();
            zoomPanBehaviorPulse.ZoomMode = ZoomMode.Xy;
            zoomPanBehaviorPulse.ZoomingEnabled = true;
            zoomPanBehaviorPulse.DoubleTapEnabled = true;
            atemfreq_chart.Behaviors.Add(zoomPanBehaviorPulse);
            this.atemfreq_chart.PrimaryAxis = new DateTimeAxis
            {
                IntervalType = DateTimeIntervalType.Months,
                RangePadding = DateTimeRangePadding.Auto,
                Minimum = new Date(Logic.TimeRangeMin.Year - 1900, Logic.TimeRangeMin.Month - 1, Logic.TimeRangeMin.Day),
                Maximum = new Date(Logic.TimeRangeMax.Year - 1900, Logic.TimeRangeMax.Month - 1, Logic.TimeRangeMax.Day),
            };
            // Ticks are 5 apart with Round padding. For example, rates from 14 to 22 are shown on
            // an axis from 10 to 25.
            atemfreq_chart.SecondaryAxis = new NumericalAxis { Interval = 5, RangePadding = NumericalPadding.Round };
            atemfreq_chart.SecondaryAxis.Title.Text = "1/min";
            atemfreq_chart.Series.Add(scatter2);
        }

        /// <summary>
        /// Same rebuild as the other charts. Every entry must have a MessungDatum and a Grosse.
        /// </summary>
        private void GrosseVitalwerteList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ObservableCollection<Com.Syncfusion.Charts.ChartDataPoint> pulseBound = new ObservableCollection<ChartDataPoint>();
            foreach (VitalwerteVL.VWAdapter item in Logic.GrosseVitalwerteList)
            {
                Date d = new Date(item.Item.BO.MessungDatum.Value.Year - 1900, item.Item.BO.MessungDatum.Value.Month - 1, item.Item.BO.MessungDatum.Value.Day);
                // Grosse.Value is plotted unchanged. A missing Grosse throws here, before
                // Series.Clear.
                pulseBound.Add(new ChartDataPoint(d, item.Item.BO.Grosse.Value));
            }
            grosse_chart.Series.Clear();
            ScatterSeries scatter2 = new ScatterSeries();
            scatter2.ColorModel.ColorPalette = ChartColorPalette.Natural;
            scatter2.ItemsSource = pulseBound;
            scatter2.DataMarker.ShowLabel = true;
            scatter2.ScatterHeight = 15;
            scatter2.ScatterWidth = 15;
            grosse_chart.Title.Text = DORRIVIK.Droid.EDKMApplication.Current.GetStringTranslation("VitalwerteEditView_Grosse", "Height");
            ChartZoomPanBehavior zoomPanBehaviorPulse = new ChartZoomPanBehavior();
            zoomPanBehaviorPulse.ZoomMode = ZoomMode.Xy;
            zoomPanBehaviorPulse.ZoomingEnabled = true;
            zoomPanBehaviorPulse.DoubleTapEnabled = true;
            grosse_chart.Behaviors.Add(zoomPanBehaviorPulse);
            this.grosse_chart.PrimaryAxis = new DateTimeAxis
            {
                IntervalType = DateTimeIntervalType.Months,
                RangePadding = DateTimeRangePadding.Auto,
                Minimum = new Date(Logic.TimeRangeMin.Year - 1900, Logic.TimeRangeMin.Month - 1, Logic.TimeRangeMin.Day),
                Maximum = new Date(Logic.TimeRangeMax.Year - 1900, Logic.TimeRangeMax.Month - 1, Logic.TimeRangeMax.Day),
            };
            // Height is charted in metres, so a step of 0.1 gives ticks like 1.6, 1.7, 1.8.
            grosse_chart.SecondaryAxis = new NumericalAxis { Interval = 0.1, RangePadding = NumericalPadding.Round };
            // The axis title is the literal m, matching the 0.1 step above.
            grosse_chart.SecondaryAxis.Title.Text = "m";
            grosse_chart.Series.Add(scatter2);
        }

        /// <summary>
        /// The BMI value comes from the adapter (item.BMI) and not from the stored record. Every
        /// entry must have a non-null BMI.
        /// </summary>
        private void BMIVitalwerteList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ObservableCollection<Com.Syncfusion.Charts.ChartDataPoint> pulseBound = new ObservableCollection<ChartDataPoint>();
            foreach (VitalwerteVL.VWAdapter item in Logic.BMIVitalwerteList)
            {
                Date d = new Date(item.Item.BO.MessungDatum.Value.Year - 1900, item.Item.BO.MessungDatum.Value.Month - 1, item.Item.BO.MessungDatum.Value.Day);
                // The y value is item.BMI on the adapter. For this chart the list entry's stored
                // record is read only for the date.
                pulseBound.Add(new ChartDataPoint(d, item.BMI.Value));
            }
            bmi_chart.Series.Clear();
            ScatterSeries scatter2 = new ScatterSeries();
            scatter2.ColorModel.ColorPalette = ChartColorPalette.Natural;
            scatter2.ItemsSource = pulseBound;
            scatter2.DataMarker.ShowLabel = true;
            scatter2.ScatterHeight = 15;
            scatter2.ScatterWidth = 15;
            bmi_chart.Title.Text = DORRIVIK.Droid.EDKMApplication.Current.GetStringTranslation("VitalwerteView_BMI2", "BMI");
            ChartZoomPanBehavior zoomPanBehaviorPulse = new ChartZoomPanBehavior();
            zoomPanBehaviorPulse.ZoomMode = ZoomMode.Xy;
            zoomPanBehaviorPulse.ZoomingEnabled = true;
            zoomPanBehaviorPulse.DoubleTapEnabled = true;
            bmi_chart.Behaviors.Add(zoomPanBehaviorPulse);
            this.bmi_chart.PrimaryAxis = new DateTimeAxis
            {
                IntervalType = DateTimeIntervalType.Months,
                RangePadding = DateTimeRangePadding.Auto,
                Minimum = new Date(Logic.TimeRangeMin.Year - 1900, Logic.TimeRangeMin.Month - 1, Logic.TimeRangeMin.Day),
                Maximum = new Date(Logic.TimeRangeMax.Year - 1900, Logic.TimeRangeMax.Month - 1, Logic.TimeRangeMax.Day),
            };
            // Ticks are 5 apart, for example 20, 25 and 30, and Round padding widens the range to
            // those multiples.
            bmi_chart.SecondaryAxis = new NumericalAxis { Interval = 5, RangePadding = NumericalPadding.Round };
            bmi_chart.SecondaryAxis.Title.Text = "";
            bmi_chart.Series.Add(scatter2);
        }

        /// <summary>
        /// Same rebuild as the other charts. Every entry must have a MessungDatum and a Gewicht.
        /// </summary>
        private void GewichtVitalwerteList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ObservableCollection<Com.Syncfusion.Charts.ChartDataPoint> pulseBound = new ObservableCollection<ChartDataPoint>();
            foreach (VitalwerteVL.VWAdapter item in Logic.GewichtVitalwerteList)
            {
                Date d = new Date(item.Item.BO.MessungDatum.Value.Year - 1900, item.Item.BO.MessungDatum.Value.Month - 1, item.Item.BO.MessungDatum.Value.Day);
                // Gewicht.Value is read without a check, so every entry in GewichtVitalwerteList
                // must carry a weight.
                pulseBound.Add(new ChartDataPoint(d, item.Item.BO.Gewicht.Value));
            }
            gewicht_chart.Series.Clear();
            ScatterSeries scatter2 = new ScatterSeries();
            scatter2.ColorModel.ColorPalette = ChartColorPalette.Natural;
            scatter2.ItemsSource = pulseBound;
            scatter2.DataMarker.ShowLabel = true;
            scatter2.ScatterHeight = 15;
            scatter2.ScatterWidth = 15;
            gewicht_chart.Title.Text = DORRIVIK.Droid.EDKMApplication.Current.GetStringTranslation("VitalwerteEditView_Gewicht", "Weight");
            ChartZoomPanBehavior zoomPanBehaviorPulse = new ChartZoomPanBehavior();
            zoomPanBehaviorPulse.ZoomMode = ZoomMode.Xy;
            zoomPanBehaviorPulse.ZoomingEnabled = true;
            zoomPanBehaviorPulse.DoubleTapEnabled = true;
            gewicht_chart.Behaviors.Add(zoomPanBehaviorPulse);
            // From this chart on, the time axis uses DateTimeRangePadding.None, while the Reserve
            // through BMI charts use Auto. Both kinds set Minimum and Maximum from the same
            // TimeRangeMin and TimeRangeMax, so copy the padding deliberately when aligning
            // charts.
            this.gewicht_chart.PrimaryAxis = new DateTimeAxis
            {
                IntervalType = DateTimeIntervalType.Months,
                RangePadding = DateTimeRangePadding.None,
                Minimum = new Date(Logic.TimeRangeMin.Year - 1900, Logic.TimeRangeMin.Month - 1, Logic.TimeRangeMin.Day),
                Maximum = new Date(Logic.TimeRangeMax.Year - 1900, Logic.TimeRangeMax.Month - 1, Logic.TimeRangeMax.Day),
            };
            // Weight ticks are 5 apart with the default y padding, and the axis is titled Kg.
            gewicht_chart.SecondaryAxis = new NumericalAxis { Interval = 5 };
            gewicht_chart.SecondaryAxis.Title.Text = "Kg";
            gewicht_chart.Series.Add(scatter2);
        }

        /// <summary>
        /// Same rebuild as the other charts. Every entry must have a MessungDatum and a Blutzucker.
        /// </summary>
        private void BlutZuckerVitalwerteList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ObservableCollection<Com.Syncfusion.Charts.ChartDataPoint> pulseBound = new ObservableCollection<ChartDataPoint>();
            foreach (VitalwerteVL.VWAdapter item in Logic.BlutZuckerVitalwerteList)
            {
                Date d = new Date(item.Item.BO.MessungDatum.Value.Year - 1900, item.Item.BO.MessungDatum.Value.Month - 1, item.Item.BO.MessungDatum.Value.Day);
                // Blutzucker.Value is read without a check, so a missing value throws before the
                // old series is cleared.
                pulseBound.Add(new ChartDataPoint(d, item.Item.BO.Blutzucker.Value));
            }
            blutzucker_chart.Series.Clear();
            ScatterSeries scatter2 = new ScatterSeries();
            scatter2.ColorModel.ColorPalette = ChartColorPalette.Natural;
            scatter2.ItemsSource = pulseBound;
            scatter2.DataMarker.ShowLabel = true;
            scatter2.ScatterHeight = 15;
            scatter2.ScatterWidth = 15;
            blutzucker_chart.Title.Text = DORRIVIK.Droid.EDKMApplication.Current.GetStringTranslation("VitalwerteEditView_Blutzucker", "Bloodsugar");
            ChartZoomPanBehavior zoomPanBehaviorPulse = new ChartZoomPanBehavior();
            zoomPanBehaviorPulse.ZoomMode = ZoomMode.Xy;
            zoomPanBehaviorPulse.ZoomingEnabled = true;
            zoomPanBehaviorPulse.DoubleTapEnabled = true;
            blutzucker_chart.Behaviors.Add(zoomPanBehaviorPulse);
            this.blutzucker_chart.PrimaryAxis = new DateTimeAxis
            {
                IntervalType = DateTimeIntervalType.Months,
                RangePadding = DateTimeRangePadding.None,
                Minimum = new Date(Logic.TimeRangeMin.Year - 1900, Logic.TimeRangeMin.Month - 1, Logic.TimeRangeMin.Day),
                Maximum = new Date(Logic.TimeRangeMax.Year - 1900, Logic.TimeRangeMax.Month - 1, Logic.TimeRangeMax.Day),
            };
            // A 2-unit step gives ticks such as 4, 6 and 8. No RangePadding is set, so the library
            // default applies.
            blutzucker_chart.SecondaryAxis = new NumericalAxis { Interval = 2 };
            blutzucker_chart.SecondaryAxis.Title.Text = "mmol/l";
            blutzucker_chart.Series.Add(scatter2);
        }

        /// <summary>
        /// Blood pressure is drawn as candles and needs both a systolic and a diastolic value for
        /// every entry.
        /// </summary>
        private void BlutDruckVitalwerteList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ObservableCollection<Com.Syncfusion.Charts.ChartDataPoint> pulseBound = new ObservableCollection<ChartDataPoint>();
            foreach (VitalwerteVL.VWAdapter item in Logic.BlutDruckVitalwerteList)
            {
                Date d = new Date(item.Item.BO.MessungDatum.Value.Year - 1900, item.Item.BO.MessungDatum.Value.Month - 1, item.Item.BO.MessungDatum.Value.Day);
                // High and open take the systolic value, and low and close take the diastolic
                // value, so each candle spans the pair. For example, 130/80 draws a bar from 80 to
                // 130.
                ChartDataPoint d0 = new ChartDataPoint(d, item.Item.BO.BlutdruckSys.Value, item.Item.BO.BlutdruckSys.Value, item.Item.BO.BlutdruckDia.Value, item.Item.BO.BlutdruckDia.Value);
                // The x value is the same whole-day date as in the scatter charts, so two readings
                // on one day draw candles at the same position. BlutdruckSys and BlutdruckDia are
                // both read with .Value, so an entry holding only one of them throws.
                pulseBound.Add(d0);
            }
            blutdruck_chart.Series.Clear();
            // The variable is named scatter2 but holds a candle series. No marker size is set,
            // unlike the scatter charts.
            CandleSeries scatter2 = new CandleSeries();
            scatter2.ColorModel.ColorPalette = ChartColorPalette.Natural;
            scatter2.ItemsSource = pulseBound;
            // Value labels are enabled, as on the scatter charts.
            scatter2.DataMarker.ShowLabel = true;
            blutdruck_chart.Title.Text = DORRIVIK.Droid.EDKMApplication.Current.GetStringTranslation("VitalwerteEditView_Blutdruck", "Blutdruck");
            ChartZoomPanBehavior zoomPanBehaviorPulse = new ChartZoomPanBehavior();
            zoomPanBehaviorPulse.ZoomMode = ZoomMode.Xy;
            zoomPanBehaviorPulse.ZoomingEnabled = true;
            zoomPanBehaviorPulse.DoubleTapEnabled = true;
            blutdruck_chart.Behaviors.Add(zoomPanBehaviorPulse);
            this.blutdruck_chart.PrimaryAxis = new DateTimeAxis
            {
                IntervalType = DateTimeIntervalType.Months,
                RangePadding = DateTimeRangePadding.None,
                Minimum = new Date(Logic.TimeRangeMin.Year - 1900, Logic.TimeRangeMin.Month - 1, Logic.TimeRangeMin.Day),
                Maximum = new Date(Logic.TimeRangeMax.Year - 1900, Logic.TimeRangeMax.Month - 1, Logic.TimeRangeMax.Day),
            };
            // The y axis is fixed to 50..200 mmHg in steps of 10, which gives 16 labels. Readings
            // outside that range fall off the chart.
            blutdruck_chart.SecondaryAxis = new NumericalAxis { Interval = 10, RangePadding = NumericalPadding.Round, Minimum=50, Maximum=200 };
            // The axis is titled mmHg, a literal like every other value-axis title here.
            blutdruck_chart.SecondaryAxis.Title.Text = "mmHg";
            blutdruck_chart.Series.Add(scatter2);
        }

        /// <summary>
        /// Same rebuild as the other charts. Every entry must have a MessungDatum and a Temperatur.
        /// </summary>
        private void TemperaturVitalwerteList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ObservableCollection<Com.Syncfusion.Charts.ChartDataPoint> pulseBound = new ObservableCollection<ChartDataPoint>();
            foreach (VitalwerteVL.VWAdapter item in Logic.TemperaturVitalwerteList)
            {
                Date d = new Date(item.Item.BO.MessungDatum.Value.Year - 1900, item.Item.BO.MessungDatum.Value.Month - 1, item.Item.BO.MessungDatum.Value.Day);
                // Temperatur.Value is read without a check, so every entry must carry a
                // temperature.
                pulseBound.Add(new ChartDataPoint(d, item.Item.BO.Temperatur.Value));
            }
            temp_chart.Series.Clear();
            ScatterSeries scatter2 = new ScatterSeries();
            scatter2.ColorModel.ColorPalette = ChartColorPalette.Natural;
            scatter2.ItemsSource = pulseBound;
            scatter2.DataMarker.ShowLabel = true;
            scatter2.ScatterHeight = 15;
            scatter2.ScatterWidth = 15;
            temp_chart.Title.Text = DORRIVIK.Droid.EDKMApplication.Current.GetStringTranslation("VitalwerteEditView_Temperatur", "Temperature");
            ChartZoomPanBehavior zoomPanBehaviorPulse = new ChartZoomPanBehavior();
            zoomPanBehaviorPulse.ZoomMode = ZoomMode.Xy;
            zoomPanBehaviorPulse.ZoomingEnabled = true;
            zoomPanBehaviorPulse.DoubleTapEnabled = true;
            temp_chart.Behaviors.Add(zoomPanBehaviorPulse);
            this.temp_chart.PrimaryAxis = new DateTimeAxis
            {
                IntervalType = DateTimeIntervalType.Months,
                RangePadding = DateTimeRangePadding.None,
                Minimum = new Date(Logic.TimeRangeMin.Year - 1900, Logic.TimeRangeMin.Month - 1, Logic.TimeRangeMin.Day),
                Maximum = new Date(Logic.TimeRangeMax.Year - 1900, Logic.TimeRangeMax.Month - 1, Logic.TimeRangeMax.Day),
            };
            // Ticks are 10 apart with Auto padding. For example, readings between 36 and 39 all
            // fall between the 30 and 40 ticks.
            temp_chart.SecondaryAxis = new NumericalAxis { Interval = 10, RangePadding = NumericalPadding.Auto };
            temp_chart.SecondaryAxis.Title.Text = "˚C";
            temp_chart.Series.Add(scatter2);
        }

        /// <summary>
        /// Pulse goes through ConvertPulseDataSource, which skips entries without a pulse value,
        /// unlike the other charts.
        /// </summary>
        private void PulsVitalwerteList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The point list is built by a separate method. This is the only chart handler in this
            // class that filters entries before charting them.
            ObservableCollection<ChartDataPoint> pulseBound = ConvertPulseDataSource(Logic.PulsVitalwerteList);
            pulse_chart.Series.Clear();
            ScatterSeries scatter2 = new ScatterSeries();
            scatter2.ColorModel.ColorPalette = ChartColorPalette.Natural;
            scatter2.ItemsSource = pulseBound;
            scatter2.DataMarker.ShowLabel = true;
            scatter2.ScatterHeight = 15;
            scatter2.ScatterWidth = 15;
            pulse_chart.Title.Text = DORRIVIK.Droid.EDKMApplication.Current.GetStringTranslation("VitalwerteEditView_Puls", "PulseXX");
            ChartZoomPanBehavior zoomPanBehaviorPulse = new ChartZoomPanBehavior();
            zoomPanBehaviorPulse.ZoomMode = ZoomMode.Xy;
            zoomPanBehaviorPulse.ZoomingEnabled = true;
            zoomPanBehaviorPulse.DoubleTapEnabled = true;
            pulse_chart.Behaviors.Add(zoomPanBehaviorPulse);
            this.pulse_chart.PrimaryAxis = new DateTimeAxis
            {
                IntervalType = DateTimeIntervalType.Months,
                RangePadding = DateTimeRangePadding.None,
                Minimum = new Date(Logic.TimeRangeMin.Year - 1900, Logic.TimeRangeMin.Month - 1, Logic.TimeRangeMin.Day),
                Maximum = new Date(Logic.TimeRangeMax.Year - 1900, Logic.TimeRangeMax.Month - 1, Logic.TimeRangeMax.Day),
            };
            // Ticks are 10 apart, for example 60, 70 and 80, with Auto padding on the value axis.
            pulse_chart.SecondaryAxis = new NumericalAxis { Interval = 10, RangePadding = NumericalPadding.Auto };
            pulse_chart.SecondaryAxis.Title.Text = "1/min";
            pulse_chart.Series.Add(scatter2);
        }

        /// <summary>
        /// Renders one overview row. convertView may be a recycled row, so old bindings are removed
        /// before new ones are added.
        /// </summary>
        private Android.Views.View RenderVWItem(VitalwerteVL.VWAdapter item, int position, IEnumerable<VitalwerteVL.VWAdapter> items, Android.Views.View convertView, Android.Views.ViewGroup parent)
        {
            // A null convertView means there is no row to recycle, so a new one is inflated.
            // Otherwise the recycled row is unbound and rebound below.
            if (convertView == null)
            {
                // The row is inflated from overview_item with a null root.
                convertView = Activity.LayoutInflater.Inflate(Resource.Layout.overview_item, null);
            }

            // Tapping the row opens the record identified by the stored record's GlobalID.
            SetupClickBinding(convertView, Logic.OpenCommand, item.Item.BO.GlobalID);

            // Ereignis Details
            RemoveBindings(convertView.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.colorRect));
            // The left colour bar follows Item.ReiterTyp. With no tab type it gets the transparent
            // colour resource; otherwise the tab type's stored colour is converted.
            SetupSetterBinding<DORRIVIK.Shared.ReiterTypBO, Android.Widget.RelativeLayout>(convertView.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.colorRect), item, "Item.ReiterTyp",
                (reiter, ll) =>
                {
                    if (reiter == null)
                    {
                        ll.SetBackgroundColor(Resources.GetColor(Resource.Color.transp, null));
                    }
                    else
                    {
                        // The colour is converted with the current UI language, as the converter
                        // expects.
                        ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, null, System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
                    }
                });
           
            // The right colour bar gets the same binding as the left one, so both edges of the row
            // show the same tab colour.
            RemoveBindings(convertView.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.colorRectright));
            SetupSetterBinding<DORRIVIK.Shared.ReiterTypBO, Android.Widget.RelativeLayout>(convertView.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.colorRectright), item, "Item.ReiterTyp",
                (reiter, ll) =>
                    {
                        if (reiter == null)
                        {
                            ll.SetBackgroundColor(Resources.GetColor(Resource.Color.transp, null));
                        }
                        else
                        {
                            ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, null, System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
                        }
                    });

            TextView tv = convertView.FindViewById<TextView>(Resource.Id.datetime);
            // The row may be reused for another item, so the old binding must go; otherwise the
            // text would follow the previous item.
            RemoveBindings(tv);
            // The top line shows VitalwerteDatum through the shared converter with no parameter.
            // The detail section further down shows MessungDatum, which is a separate property.
            SetupTextViewBinding(tv, item, "Item.BO.VitalwerteDatum", _dateTimeCnv);
            tv = convertView.FindViewById<TextView>(Resource.Id.documented_by);
            RemoveBindings(tv);
            // The author line is bound to Item.CreatedBy as plain text, without a converter.
            SetupTextViewBinding(tv, item, "Item.CreatedBy");
            // Edit, tag and delete pass the item's GlobalID as the command parameter.
            SetupButtonBinding(convertView.FindViewById<Button>(Resource.Id.editButton), Logic.EditCommand, item.Item.GlobalID, false);
            
            // The row click above passes Item.BO.GlobalID, a different path from the Item.GlobalID
            // used by the edit, tag and delete buttons, so the commands do not all read the same
            // property.
            SetupButtonBinding(convertView.FindViewById<Button>(Resource.Id.reiterButton), Logic.ReiterCommand, item.Item.GlobalID, false);

            SetupButtonBinding(convertView.FindViewById<Button>(Resource.Id.deleteButton), Logic.DeleteCommand, item.Item.GlobalID, false);
            

            // Flowsheet Eintrag Details
            tv = convertView.FindViewById<TextView>(Resource.Id.textProbebnahmedatum);
            RemoveBindings(tv);
            // MessungDatum goes through the same shared converter as the top date, so both dates
            // are formatted alike.
            SetupTextViewBinding(tv, item, "Item.BO.MessungDatum", _dateTimeCnv);
            // This applies the dialog's customisation to the measurement date field.
            UICustMgr.CustomizeElement(this, tv, null, null, "VitalwerteDialog", "_datumEreignis", null, true);

            // The measurement-date label takes its text from the key VitalwerteView_MessungDatum
            // and its customization from the control cdotLabel10 of VitalwerteDialog. This label
            // has no binding to remove.
            UICustMgr.CustomizeElement(this, convertView.FindViewById<TextView>(Resource.Id.textViewMessungDatum), "VitalwerteView_MessungDatum", "Date of measure:", "VitalwerteDialog", "cdotLabel10");

            //Puls Vitalwerte
            tv = convertView.FindViewById<TextView>(Resource.Id.textViewPuls);
            // Unbinding must come before both bindings below. Without it, a recycled row would
            // keep following the previous item's HasPuls and PulsText.
            RemoveBindings(tv);

            // Each measurement shows its value, label, trend icon and warning mark only while the
            // matching Has flag is true.
            SetupViewVisibilityBinding(tv, item, "Item.HasPuls");
            // The value text is Item.PulsText, a string prepared on the item; the row applies no
            // number formatting of its own.
            SetupTextViewBinding(tv, item, "Item.PulsText");

            tv = convertView.FindViewById<TextView>(Resource.Id.textViewPulsLbl);
            RemoveBindings(tv);
            // The label shares the HasPuls visibility, so it disappears together with its value.
            SetupViewVisibilityBinding(tv, item, "Item.HasPuls");
            // The label's text comes from the key VitalwerteView_Puls with the default Pulse:, and
            // lblBezeichnung names the VitalwerteDialog control whose customization it takes.
            UICustMgr.CustomizeElement(this, tv, "VitalwerteView_Puls", "Pulse:", "VitalwerteDialog", "lblBezeichnung");

            ImageView iv = convertView.FindViewById<ImageView>(Resource.Id.imagePuls);
            RemoveBindings(iv);
            // The trend icon is hidden whenever HasPuls is false, whatever PulsTrend holds.
            SetupViewVisibilityBinding(iv, item, "Item.HasPuls");
            // A null trend shows no icon; see GetTrendIcon.
            SetupSetterBinding<Int32?, ImageView>(iv, item, "PulsTrend", (trend, iv) => iv.SetImageDrawable(GetTrendIcon(trend)));

            tv = convertView.FindViewById<TextView>(Resource.Id.textViewPulsWarning);
            RemoveBindings(tv);
            // Visibility and text are bound separately. HasPuls decides whether the mark can be
            // seen, and PulsWarning decides whether it is "!" or empty; for example, HasPuls true
            // with an empty warning gives a visible but blank view.
            SetupViewVisibilityBinding(tv, item, "Item.HasPuls");
            // The warning string must not be null. Any non-empty text shows a single "!", and the
            // full text is not shown here.
            SetupSetterBinding<string, TextView>(tv, item, "PulsWarning", (val, v) => v.Text = val.Length > 0 ? "!" : "");

            //Temperatur Vitalwerte
            tv = convertView.FindViewById<TextView>(Resource.Id.textViewTemp);
            // This is the same four-view pattern as pulse, driven by Item.HasTemperatur.
            RemoveBindings(tv);
            SetupViewVisibilityBinding(tv, item, "Item.HasTemperatur");
            SetupTextViewBinding(tv, item, "Item.TemperaturText");
            

            tv = convertView.FindViewById<TextView>(Resource.Id.textViewTempLbl);
            RemoveBindings(tv);
            SetupViewVisibilityBinding(tv, item, "Item.HasTemperatur");
            // The label key is VitalwerteView_Temperatur, and the customization comes from lblTemp
            // in VitalwerteDialog.
            UICustMgr.CustomizeElement(this, tv, "VitalwerteView_Temperatur", "Temperature:", "VitalwerteDialog", "lblTemp");

            iv = convertView.FindViewById<ImageView>(Resource.Id.imageTemperatur);
            RemoveBindings(iv);
            SetupViewVisibilityBinding(iv, item, "Item.HasTemperatur");
            SetupSetterBinding<Int32?, ImageView>(iv, item, "TemperaturTrend", (trend, iv) => iv.SetImageDrawable(GetTrendIcon(trend)));

            tv = convertView.FindViewById<TextView>(Resource.Id.textViewTempWarning);
            RemoveBindings(tv);
            SetupViewVisibilityBinding(tv, item, "Item.HasTemperatur");
            SetupSetterBinding<string, TextView>(tv, item, "TemperaturWarning", (val, v) => v.Text = val.Length > 0 ? "!" : "");
          

            //Blutdruck Vitalwerte
            tv = convertView.FindViewById<TextView>(Resource.Id.textViewDruck);
            RemoveBindings(tv);
            SetupViewVisibilityBinding(tv, item, "Item.HasBlutdruck");
            // BlutdruckText is shown as a single string; this row does not combine the systolic
            // and diastolic values itself.
            SetupTextViewBinding(tv, item, "Item.BlutdruckText");
            

            tv = convertView.FindViewById<TextView>(Resource.Id.textViewDruckSysLbl);
            RemoveBindings(tv);
            SetupViewVisibilityBinding(tv, item, "Item.HasBlutdruck");
            // The label uses the view id textViewDruckSysLbl and the control lblDruckSys. This row
            // has no separate diastolic label.
            UICustMgr.CustomizeElement(this, tv, "VitalwerteView_Blutdruck", "Blutdruck:", "VitalwerteDialog", "lblDruckSys");

            iv = convertView.FindViewById<ImageView>(Resource.Id.imageBD);
            RemoveBindings(iv);
            SetupViewVisibilityBinding(iv, item, "Item.HasBlutdruck");
            SetupSetterBinding<Int32?, ImageView>(iv, item, "BlutdruckTrend", (trend, iv) => iv.SetImageDrawable(GetTrendIcon(trend)));
           
            tv = convertView.FindViewById<TextView>(Resource.Id.textViewBlutdruckWarning);
            RemoveBindings(tv);
            SetupViewVisibilityBinding(tv, item, "Item.HasBlutdruck");
            SetupSetterBinding<string, TextView>(tv, item, "BlutdruckWarning", (val, v) => v.Text = val.Length > 0 ? "!" : "");
            

            //Blutzucker Vitalwerte
            tv = convertView.FindViewById<TextView>(Resource.Id.textViewZucker);
            RemoveBindings(tv);
            SetupViewVisibilityBinding(tv, item, "Item.HasBlutzucker");
            SetupTextViewBinding(tv, item, "Item.BlutzuckerText");
            

            tv = convertView.FindViewById<TextView>(Resource.Id.textViewZuckerLbl);
            RemoveBindings(tv);
            SetupViewVisibilityBinding(tv, item, "Item.HasBlutzucker");
            UICustMgr.CustomizeElement(this, tv, "VitalwerteView_Blutzucker", "Blutzucker:", "VitalwerteDialog", "lblZucker");

            iv = convertView.FindViewById<ImageView>(Resource.Id.imageZucker);
            RemoveBindings(iv);
            SetupViewVisibilityBinding(iv, item, "Item.HasBlutzucker");
            SetupSetterBinding<Int32?, ImageView>(iv, item, "BlutzuckerTrend", (trend, iv) => iv.SetImageDrawable(GetTrendIcon(trend)));
           
            // The warning id is spelled textViewBlutzuckWarning, unlike the other blood-sugar ids,
            // and must keep that spelling to match the layout.
            tv = convertView.FindViewById<TextView>(Resource.Id.textViewBlutzuckWarning);
            RemoveBindings(tv);
            SetupViewVisibilityBinding(tv, item, "Item.HasBlutzucker");
            SetupSetterBinding<string, TextView>(tv, item, "BlutzuckerWarning", (val, v) => v.Text = val.Length > 0 ? "!" : "");

           
            //Gewicht Vitalwerte
            tv = convertView.FindViewById<TextView>(Resource.Id.textViewGewicht);
            RemoveBindings(tv);
            SetupViewVisibilityBinding(tv, item, "Item.HasGewicht");
            // This is the same four-view pattern, driven by Item.HasGewicht and Item.GewichtText.
            SetupTextViewBinding(tv, item, "Item.GewichtText");
            

            tv = convertView.FindViewById<TextView>(Resource.Id.textViewGewichtLbl);
            RemoveBindings(tv);
            SetupViewVisibilityBinding(tv, item, "Item.HasGewicht");
            UICustMgr.CustomizeElement(this, tv, "VitalwerteView_Gewicht", "Gewicht:", "VitalwerteDialog", "lblGewicht");

            iv = convertView.FindViewById<ImageView>(Resource.Id.imageGewicht);
            RemoveBindings(iv);
            SetupViewVisibilityBinding(iv, item, "Item.HasGewicht");
            SetupSetterBinding<Int32?, ImageView>(iv, item, "GewichtTrend", (trend, iv) => iv.SetImageDrawable(GetTrendIcon(trend)));

            tv = convertView.FindViewById<TextView>(Resource.Id.textViewGewichtWarning);
            RemoveBindings(tv);
            SetupViewVisibilityBinding(tv, item, "Item.HasGewicht");
            SetupSetterBinding<string, TextView>(tv, item, "GewichtWarning", (val, v) => v.Text = val.Length > 0 ? "!" : "");
           

            //BMI Vitalwerte
            tv = convertView.FindViewById<TextView>(Resource.Id.textViewBMI);
            RemoveBindings(tv);
            // BMI bindings use adapter-level paths (HasBMI, BMIText) and not Item.*, because the
            // value is derived in the adapter.
            SetupViewVisibilityBinding(tv, item, "HasBMI");
            SetupTextViewBinding(tv, item, "BMIText");
            

            tv = convertView.FindViewById<TextView>(Resource.Id.textViewBMILbl);
            RemoveBindings(tv);
            // HasBMI on the adapter governs all four BMI views, while weight and height use flags
            // on Item.
            SetupViewVisibilityBinding(tv, item, "HasBMI");
            UICustMgr.CustomizeElement(this, tv, "VitalwerteView_BMI", "BMI:", "VitalwerteDialog", "cdotLabel2");

            iv = convertView.FindViewById<ImageView>(Resource.Id.imageBMI);
            RemoveBindings(iv);
            SetupViewVisibilityBinding(iv, item, "HasBMI");
            // BMITrend is read from the adapter like the other trends, so a null trend clears the
            // image through GetTrendIcon.
            SetupSetterBinding<Int32?, ImageView>(iv, item, "BMITrend", (trend, iv) => iv.SetImageDrawable(GetTrendIcon(trend)));

            tv = convertView.FindViewById<TextView>(Resource.Id.textViewBMIWarning);
            RemoveBindings(tv);
            SetupViewVisibilityBinding(tv, item, "HasBMI");
            SetupSetterBinding<string, TextView>(tv, item, "BMIWarning", (val, v) => v.Text = val.Length > 0 ? "!" : "");
            

            //Groesse Vitalwerte
            tv = convertView.FindViewById<TextView>(Resource.Id.textViewGroesse);
            // The layout ids here are spelled Groesse, while the item properties are spelled
            // Grosse; both spellings must stay as they are.
            RemoveBindings(tv);
            SetupViewVisibilityBinding(tv, item, "Item.HasGrosse");
            SetupTextViewBinding(tv, item, "Item.GrosseText");
           

            tv = convertView.FindViewById<TextView>(Resource.Id.textViewGroesseLbl);
            RemoveBindings(tv);
            SetupViewVisibilityBinding(tv, item, "Item.HasGrosse");
            UICustMgr.CustomizeElement(this, tv, "VitalwerteView_Grosse", "Grosse:", "VitalwerteDialog", "lblGroesse");

            iv = convertView.FindViewById<ImageView>(Resource.Id.imageGroesse);
            RemoveBindings(iv);
            SetupViewVisibilityBinding(iv, item, "Item.HasGrosse");
            SetupSetterBinding<Int32?, ImageView>(iv, item, "GrosseTrend", (trend, iv) => iv.SetImageDrawable(GetTrendIcon(trend)));

            tv = convertView.FindViewById<TextView>(Resource.Id.textViewGroesseWarning);
            RemoveBindings(tv);
            SetupViewVisibilityBinding(tv, item, "Item.HasGrosse");
            SetupSetterBinding<string, TextView>(tv, item, "GrosseWarning", (val, v) => v.Text = val.Length > 0 ? "!" : "");
           

            //Atem Vitalwerte
            tv = convertView.FindViewById<TextView>(Resource.Id.textViewAtem);
            RemoveBindings(tv);
            // The item properties use the short name Atem (HasAtem, AtemText), while the chart
            // side uses Atemfreq.
            SetupViewVisibilityBinding(tv, item, "Item.HasAtem");
            SetupTextViewBinding(tv, item, "Item.AtemText");
            

            tv = convertView.FindViewById<TextView>(Resource.Id.textViewAtemLbl);
            RemoveBindings(tv);
            SetupViewVisibilityBinding(tv, item, "Item.HasAtem");
            UICustMgr.CustomizeElement(this, tv, "VitalwerteView_Atem", "Atemfrequenz:", "VitalwerteDialog", "lblFrequenz");

            iv = convertView.FindViewById<ImageView>(Resource.Id.imageAtem);
            RemoveBindings(iv);
            SetupViewVisibilityBinding(iv, item, "Item.HasAtem");
            SetupSetterBinding<Int32?, ImageView>(iv, item, "AtemTrend", (trend, iv) => iv.SetImageDrawable(GetTrendIcon(trend)));

            tv = convertView.FindViewById<TextView>(Resource.Id.textViewAtemWarning);
            RemoveBindings(tv);
            SetupViewVisibilityBinding(tv, item, "Item.HasAtem");
            SetupSetterBinding<string, TextView>(tv, item, "AtemWarning", (val, v) => v.Text = val.Length > 0 ? "!" : "");
           

            //O2 Vitalwerte
            tv = convertView.FindViewById<TextView>(Resource.Id.textViewO2);
            RemoveBindings(tv);
            SetupViewVisibilityBinding(tv, item, "Item.HasO2");
            // This is the same pattern, driven by Item.HasO2 and Item.O2Text.
            SetupTextViewBinding(tv, item, "Item.O2Text");
            

            tv = convertView.FindViewById<TextView>(Resource.Id.textViewO2Lbl);
            RemoveBindings(tv);
            SetupViewVisibilityBinding(tv, item, "Item.HasO2");
            UICustMgr.CustomizeElement(this, tv, "VitalwerteView_O2", "Sauerstoffsättigung:", "VitalwerteDialog", "lblSauerstoff");

            iv = convertView.FindViewById<ImageView>(Resource.Id.imageO2);
            RemoveBindings(iv);
            SetupViewVisibilityBinding(iv, item, "Item.HasO2");
            SetupSetterBinding<Int32?, ImageView>(iv, item, "O2Trend", (trend, iv) => iv.SetImageDrawable(GetTrendIcon(trend)));

            tv = convertView.FindViewById<TextView>(Resource.Id.textViewO2Warning);
            RemoveBindings(tv);
            SetupViewVisibilityBinding(tv, item, "Item.HasO2");
            SetupSetterBinding<string, TextView>(tv, item, "O2Warning", (val, v) => v.Text = val.Length > 0 ? "!" : "");
           

            //Kniehoehe Vitalwerte
            tv = convertView.FindViewById<TextView>(Resource.Id.textViewKniehohe);
            RemoveBindings(tv);
            SetupViewVisibilityBinding(tv, item, "Item.HasKniehohe");
            // This is the same pattern, driven by Item.HasKniehohe and Item.KniehoheText.
            SetupTextViewBinding(tv, item, "Item.KniehoheText");
            

            tv = convertView.FindViewById<TextView>(Resource.Id.textViewKniehoheLbl);
            RemoveBindings(tv);
            SetupViewVisibilityBinding(tv, item, "Item.HasKniehohe");
            UICustMgr.CustomizeElement(this, tv, "VitalwerteView_Kniehohe", "Kniehöhe:", "VitalwerteDialog", "lblKniehohe");

            iv = convertView.FindViewById<ImageView>(Resource.Id.imageKniehohe);
            RemoveBindings(iv);
            SetupViewVisibilityBinding(iv, item, "Item.HasKniehohe");
            SetupSetterBinding<Int32?, ImageView>(iv, item, "KniehoheTrend", (trend, iv) => iv.SetImageDrawable(GetTrendIcon(trend)));

            tv = convertView.FindViewById<TextView>(Resource.Id.textViewKniehoheWarning);
            RemoveBindings(tv);
            SetupViewVisibilityBinding(tv, item, "Item.HasKniehohe");
            SetupSetterBinding<string, TextView>(tv, item, "KniehoheWarning", (val, v) => v.Text = val.Length > 0 ? "!" : "");
           

            //Quickwert Vitalwerte
            tv = convertView.FindViewById<TextView>(Resource.Id.textViewQuickwert);
            RemoveBindings(tv);
            // This is the same pattern, driven by Item.HasQuickwert and Item.QuickwertText.
            SetupViewVisibilityBinding(tv, item, "Item.HasQuickwert");
            SetupTextViewBinding(tv, item, "Item.QuickwertText");
           

            tv = convertView.FindViewById<TextView>(Resource.Id.textViewQuickwertLbl);
            RemoveBindings(tv);
            SetupViewVisibilityBinding(tv, item, "Item.HasQuickwert");
            UICustMgr.CustomizeElement(this, tv, "VitalwerteView_Quickwert", "Quickwert:", "VitalwerteDialog", "lblQuickwert");

            iv = convertView.FindViewById<ImageView>(Resource.Id.imageQuickwert);
            RemoveBindings(iv);
            SetupViewVisibilityBinding(iv, item, "Item.HasQuickwert");
            SetupSetterBinding<Int32?, ImageView>(iv, item, "QuickwertTrend", (trend, iv) => iv.SetImageDrawable(GetTrendIcon(trend)));

            tv = convertView.FindViewById<TextView>(Resource.Id.textViewQuickwertWarning);
            RemoveBindings(tv);
            SetupViewVisibilityBinding(tv, item, "Item.HasQuickwert");
            SetupSetterBinding<string, TextView>(tv, item, "QuickwertWarning", (val, v) => v.Text = val.Length > 0 ? "!" : "");
          

            //Custom Vitalwerte
            tv = convertView.FindViewById<TextView>(Resource.Id.textViewCustom);
            RemoveBindings(tv);
            // The Has flag is Item.HasCustomwert while the text is Item.CustomText. The label key
            // VitalwerteView_Custom defaults to Reserve:, the same default text as the custom
            // chart's title.
            SetupViewVisibilityBinding(tv, item, "Item.HasCustomwert");
            SetupTextViewBinding(tv, item, "Item.CustomText");
            

            tv = convertView.FindViewById<TextView>(Resource.Id.textViewCustomLbl);
            RemoveBindings(tv);
            SetupViewVisibilityBinding(tv, item, "Item.HasCustomwert");
            UICustMgr.CustomizeElement(this, tv, "VitalwerteView_Custom", "Reserve:", "VitalwerteDialog", "lblReserve");

            iv = convertView.FindViewById<ImageView>(Resource.Id.imageCustom);
            RemoveBindings(iv);
            SetupViewVisibilityBinding(iv, item, "Item.HasCustomwert");
            SetupSetterBinding<Int32?, ImageView>(iv, item, "CustomTrend", (trend, iv) => iv.SetImageDrawable(GetTrendIcon(trend)));


            tv = convertView.FindViewById<TextView>(Resource.Id.textViewCustomWarning);
            RemoveBindings(tv);
            SetupViewVisibilityBinding(tv, item, "Item.HasCustomwert");
            SetupSetterBinding<string, TextView>(tv, item, "CustomWarning", (val, v) => v.Text = val.Length > 0 ? "!" : "");
            

            // The same view object is returned whether it was reused or newly inflated.
            return convertView;
        }

        /// <summary>
        /// Maps the sign of the trend to an icon: 3 gives caret_up, -2 gives caret_down, 0 gives
        /// equals, and null gives no drawable, which clears the image.
        /// </summary>
        private Drawable GetTrendIcon(Int32? trend)
        {
            // Starting from null lets a null trend fall straight through to the return without
            // loading any resource.
            Drawable result = null;
            if (trend != null)
            {
                // Only the sign is tested. For example, a trend of 1 and a trend of 40 both give
                // the up caret.
                if (trend.Value > 0)
                {
                    result = Resources.GetDrawable(Resource.Drawable.caret_up);
                }
                else if (trend.Value < 0)
                {
                    result = Resources.GetDrawable(Resource.Drawable.caret_down);
                }
                else
                {
                    // Zero is the only value that reaches the equals icon.
                    result = Resources.GetDrawable(Resource.Drawable.equals);
                }
            }
            return result;
        }
        /// <summary>
        /// Builds the pulse points, skipping entries whose Puls is null, so an empty or all-null
        /// list gives an empty series rather than an exception. MessungDatum must still be set.
        /// </summary>
        private ObservableCollection<ChartDataPoint> ConvertPulseDataSource(CollectionView<VitalwerteVL.VWAdapter> colview)
        {
            // A new collection is made on each call, so each build of the pulse chart gets its own
            // source.
            ObservableCollection<ChartDataPoint> result = new ObservableCollection<ChartDataPoint>();

            // The filter checks Puls only. For example, entries with Puls 72, null and 80 yield
            // two points, but an entry with a pulse and no MessungDatum still throws below.
            foreach (VitalwerteVL.VWAdapter item in colview.Where(x => x.Item.BO.Puls != null))
            {
                Date d = new Date(item.Item.BO.MessungDatum.Value.Year - 1900, item.Item.BO.MessungDatum.Value.Month - 1, item.Item.BO.MessungDatum.Value.Day);
                // Puls.Value is safe here because the filter above has already dropped the null
                // pulses.
                result.Add(new ChartDataPoint(d, item.Item.BO.Puls.Value));
            }

            return result;
        }

        /// <summary>
        /// Detail row for one pulse reading: colour bar, long-press menu, date and time, two text
        /// lines, the warning text and the author.
        /// </summary>
        private View RenderPulseItem(VitalwerteVL.VWAdapter item, int position, IEnumerable<VitalwerteVL.VWAdapter> items, View convertView, ViewGroup parent)
        {
            // convertView is copied to view, so a single variable holds either the recycled row or
            // the newly inflated one.
            View view = convertView;

            if (view == null)
            {
                // Every detail renderer in this class inflates vitalwerteTest_item and fills the
                // same view ids.
                view = Activity.LayoutInflater.Inflate(Resource.Layout.vitalwerteTest_item, null);
            }

            // Only the left colour bar is bound here; unlike the overview row, no colorRectright
            // binding is made.
            RemoveBindings(view.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.colorRect));
            SetupSetterBinding<DORRIVIK.Shared.ReiterTypBO, Android.Widget.RelativeLayout>(view.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.colorRect), item, "Item.ReiterTyp",
                (reiter, ll) =>
                {
                    if (reiter == null)
                    {
                        ll.SetBackgroundColor(Resources.GetColor(Resource.Color.transp, null));
                    }
                    else
                    {
                        ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, null, System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
                    }
                });
            // A long press opens the details, edit and tag menu for this row's item.
            view.Tag = new TagContent<VitalwerteVL.VWAdapter>(item);
            // Removing before adding keeps exactly one handler on a reused row. Removing a handler
            // that is not attached does nothing, so the same pair also works for a new row.
            view.LongClick -= DetailItem_LongClick;
            view.LongClick += DetailItem_LongClick;

            // A short tap opens the record through OpenCommand with BO.GlobalID, while the
            // long-press menu passes Item.GlobalID to the same command.
            SetupClickBinding(view, Logic.OpenCommand, item.Item.BO.GlobalID);

            // The same VitalwerteDatum is formatted twice, once as a date and once as a time, in
            // the current UI language.
            view.FindViewById<TextView>(Resource.Id.datum).Text = _dateTimeCnv.Convert(item.Item.BO.VitalwerteDatum, "date", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            // CultureInfo.CurrentUICulture is the same culture as the thread's CurrentUICulture
            // used for the colour bar, so both lookups give the same language code.
            view.FindViewById<TextView>(Resource.Id.time).Text = _dateTimeCnv.Convert(item.Item.BO.VitalwerteDatum, "time", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);

            // The two reading lines are set directly and not bound, so a later change to the item
            // shows only when the row is rendered again.
            view.FindViewById<TextView>(Resource.Id.longreading).Text = item.Item.PulsText2;
            view.FindViewById<TextView>(Resource.Id.longreading2).Text = item.Item.PulsText3;
            // Unlike the overview row, this shows the full warning text rather than "!".
            view.FindViewById<TextView>(Resource.Id.trend_warning).Text = item.PulsWarning;

            // The author is set as plain text, as in the overview row's binding.
            view.FindViewById<TextView>(Resource.Id.documented_by).Text = item.Item.CreatedBy;

            return view;
        }

        /// <summary>
        /// The long press on a detail row. The row's Tag holds the item it shows now, so a reused
        /// row opens the menu once, for its current item.
        /// </summary>
        private void DetailItem_LongClick(object sender, View.LongClickEventArgs e)
        {
            // sender is the row view whose LongClick event the render method subscribed to.
            View view = (View)sender;
            // A new PopupMenu anchored to the row is built on every long press, so no menu state
            // carries over between presses.
            Android.Widget.PopupMenu menu = new Android.Widget.PopupMenu(Activity, view);
            // Tag must be the TagContent set by a render method. Any other Tag makes the as-cast
            // null, and reading Content then throws NullReferenceException.
            ShowPopupMenu(menu, (view.Tag as TagContent<VitalwerteVL.VWAdapter>).Content);
            menu.Show();
        }

        /// <summary>
        /// Inflates the popup, sets translated titles and routes each entry to its command with the
        /// item's GlobalID.
        /// </summary>
        private void ShowPopupMenu(Android.Widget.PopupMenu menu, VitalwerteVL.VWAdapter vwa)
        {
            // The menu resource must contain the three ids looked up below. FindItem returns null
            // for a missing id, and SetTitle would then throw.
            menu.Inflate(Resource.Menu.vitalwerte_popup);
            // The titles are translated each time the menu is built, with the English text passed
            // alongside each key as the default.
            menu.Menu.FindItem(Resource.Id.action_popup_details).SetTitle(EDKMApplication.Current.GetStringTranslation("VitalwerteView_Details", "Details"));
            menu.Menu.FindItem(Resource.Id.action_popup_edit).SetTitle(EDKMApplication.Current.GetStringTranslation("VitalwerteView_Edit", "Edit"));
            menu.Menu.FindItem(Resource.Id.action_popup_reiter).SetTitle(EDKMApplication.Current.GetStringTranslation("VitalwerteView_Reiter", "Set/Clear Reiter"));

            // The lambda captures vwa, so the chosen action applies to the long-pressed item even
            // if the row is rebound while the menu is open. The menu is new each time, so this
            // handler is attached once per menu.
            menu.MenuItemClick += (s, a) =>
            {
                // Ids not listed here fall out of the switch and do nothing.
                switch (a.Item.ItemId)
                {
                    case (Resource.Id.action_popup_details):
                        // Each command runs only when CanExecute allows it, so disabled actions do
                        // nothing silently.
                        if(Logic.OpenCommand.CanExecute(vwa.Item.GlobalID))
                        {
                            Logic.OpenCommand.Execute(vwa.Item.GlobalID);
                        }
                        break;
                    case(Resource.Id.action_popup_edit):
                        // Edit checks and runs EditCommand with the same Item.GlobalID as the
                        // details entry.
                        if (Logic.EditCommand.CanExecute(vwa.Item.GlobalID))
                        {
                            Logic.EditCommand.Execute(vwa.Item.GlobalID);
                        }
                        break;
                    case (Resource.Id.action_popup_reiter):
                        // The tag entry goes to ReiterCommand under the same CanExecute rule.
                        if (Logic.ReiterCommand.CanExecute(vwa.Item.GlobalID))
                        {
                            Logic.ReiterCommand.Execute(vwa.Item.GlobalID);
                        }
                        break;
                }
            };
        }

        /// <summary>
        /// Detail row for temperature; the layout and behaviour match the pulse row.
        /// </summary>
        private View RenderTempItem(VitalwerteVL.VWAdapter item, int position, IEnumerable<VitalwerteVL.VWAdapter> items, View convertView, ViewGroup parent)
        {
            View view = convertView;

            if (view == null)
            {
                view = Activity.LayoutInflater.Inflate(Resource.Layout.vitalwerteTest_item, null);
            }

            RemoveBindings(view.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.colorRect));
            SetupSetterBinding<DORRIVIK.Shared.ReiterTypBO, Android.Widget.RelativeLayout>(view.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.colorRect), item, "Item.ReiterTyp",
                (reiter, ll) =>
                {
                    if (reiter == null)
                    {
                        ll.SetBackgroundColor(Resources.GetColor(Resource.Color.transp, null));
                    }
                    else
                    {
                        ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, null, System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
                    }
                });
            view.Tag = new TagContent<VitalwerteVL.VWAdapter>(item);
            view.LongClick -= DetailItem_LongClick;
            view.LongClick += DetailItem_LongClick;

            SetupClickBinding(view, Logic.OpenCommand, item.Item.BO.GlobalID);

            view.FindViewById<TextView>(Resource.Id.datum).Text = _dateTimeCnv.Convert(item.Item.BO.VitalwerteDatum, "date", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            view.FindViewById<TextView>(Resource.Id.time).Text = _dateTimeCnv.Convert(item.Item.BO.VitalwerteDatum, "time", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);

            // Temperature fills both lines from TemperaturText2 and TemperaturText3 on Item, while
            // the warning comes from the adapter.
            view.FindViewById<TextView>(Resource.Id.longreading).Text = item.Item.TemperaturText2;
            view.FindViewById<TextView>(Resource.Id.longreading2).Text = item.Item.TemperaturText3;
            view.FindViewById<TextView>(Resource.Id.trend_warning).Text = item.TemperaturWarning;

            view.FindViewById<TextView>(Resource.Id.documented_by).Text = item.Item.CreatedBy;

            return view;
        }

        /// <summary>
        /// Detail row for blood pressure; the layout and behaviour match the pulse row.
        /// </summary>
        private View RenderBlutDruckItem(VitalwerteVL.VWAdapter item, int position, IEnumerable<VitalwerteVL.VWAdapter> items, View convertView, ViewGroup parent)
        {
            View view = convertView;

            if (view == null)
            {
                view = Activity.LayoutInflater.Inflate(Resource.Layout.vitalwerteTest_item, null);
            }

            RemoveBindings(view.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.colorRect));
            SetupSetterBinding<DORRIVIK.Shared.ReiterTypBO, Android.Widget.RelativeLayout>(view.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.colorRect), item, "Item.ReiterTyp",
                (reiter, ll) =>
                {
                    if (reiter == null)
                    {
                        ll.SetBackgroundColor(Resources.GetColor(Resource.Color.transp, null));
                    }
                    else
                    {
                        ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, null, System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
                    }
                });
            view.Tag = new TagContent<VitalwerteVL.VWAdapter>(item);
            view.LongClick -= DetailItem_LongClick;
            view.LongClick += DetailItem_LongClick;

            SetupClickBinding(view, Logic.OpenCommand, item.Item.BO.GlobalID);

            view.FindViewById<TextView>(Resource.Id.datum).Text = _dateTimeCnv.Convert(item.Item.BO.VitalwerteDatum, "date", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            view.FindViewById<TextView>(Resource.Id.time).Text = _dateTimeCnv.Convert(item.Item.BO.VitalwerteDatum, "time", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);

            // Blood pressure shows BlutdruckText2 and BlutdruckText3, and the warning is read from
            // the adapter's BlutdruckWarning.
            view.FindViewById<TextView>(Resource.Id.longreading).Text = item.Item.BlutdruckText2;
            view.FindViewById<TextView>(Resource.Id.longreading2).Text = item.Item.BlutdruckText3;
            view.FindViewById<TextView>(Resource.Id.trend_warning).Text = item.BlutdruckWarning;

            view.FindViewById<TextView>(Resource.Id.documented_by).Text = item.Item.CreatedBy;

            return view;
        }

        /// <summary>
        /// Detail row for blood sugar; the layout and behaviour match the pulse row.
        /// </summary>
        private View RenderBlutZuckerItem(VitalwerteVL.VWAdapter item, int position, IEnumerable<VitalwerteVL.VWAdapter> items, View convertView, ViewGroup parent)
        {
            View view = convertView;

            if (view == null)
            {
                view = Activity.LayoutInflater.Inflate(Resource.Layout.vitalwerteTest_item, null);
            }

            RemoveBindings(view.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.colorRect));
            SetupSetterBinding<DORRIVIK.Shared.ReiterTypBO, Android.Widget.RelativeLayout>(view.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.colorRect), item, "Item.ReiterTyp",
                (reiter, ll) =>
                {
                    if (reiter == null)
                    {
                        ll.SetBackgroundColor(Resources.GetColor(Resource.Color.transp, null));
                    }
                    else
                    {
                        ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, null, System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
                    }
                });
            view.Tag = new TagContent<VitalwerteVL.VWAdapter>(item);
            view.LongClick -= DetailItem_LongClick;
            view.LongClick += DetailItem_LongClick;

            SetupClickBinding(view, Logic.OpenCommand, item.Item.BO.GlobalID);

            view.FindViewById<TextView>(Resource.Id.datum).Text = _dateTimeCnv.Convert(item.Item.BO.VitalwerteDatum, "date", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            view.FindViewById<TextView>(Resource.Id.time).Text = _dateTimeCnv.Convert(item.Item.BO.VitalwerteDatum, "time", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);

            // Blood sugar uses BlutzuckerText2 and BlutzuckerText3 on Item, in the same pattern as
            // pulse.
            view.FindViewById<TextView>(Resource.Id.longreading).Text = item.Item.BlutzuckerText2;
            view.FindViewById<TextView>(Resource.Id.longreading2).Text = item.Item.BlutzuckerText3;
            view.FindViewById<TextView>(Resource.Id.trend_warning).Text = item.BlutzuckerWarning;

            view.FindViewById<TextView>(Resource.Id.documented_by).Text = item.Item.CreatedBy;

            return view;
        }

        /// <summary>
        /// Detail row for weight; the layout and behaviour match the pulse row.
        /// </summary>
        private View RenderGewichtItem(VitalwerteVL.VWAdapter item, int position, IEnumerable<VitalwerteVL.VWAdapter> items, View convertView, ViewGroup parent)
        {
            View view = convertView;

            if (view == null)
            {
                view = Activity.LayoutInflater.Inflate(Resource.Layout.vitalwerteTest_item, null);
            }

            RemoveBindings(view.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.colorRect));
            SetupSetterBinding<DORRIVIK.Shared.ReiterTypBO, Android.Widget.RelativeLayout>(view.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.colorRect), item, "Item.ReiterTyp",
                (reiter, ll) =>
                {
                    if (reiter == null)
                    {
                        ll.SetBackgroundColor(Resources.GetColor(Resource.Color.transp, null));
                    }
                    else
                    {
                        ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, null, System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
                    }
                });
            view.Tag = new TagContent<VitalwerteVL.VWAdapter>(item);
            view.LongClick -= DetailItem_LongClick;
            view.LongClick += DetailItem_LongClick;

            SetupClickBinding(view, Logic.OpenCommand, item.Item.BO.GlobalID);

            view.FindViewById<TextView>(Resource.Id.datum).Text = _dateTimeCnv.Convert(item.Item.BO.VitalwerteDatum, "date", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            view.FindViewById<TextView>(Resource.Id.time).Text = _dateTimeCnv.Convert(item.Item.BO.VitalwerteDatum, "time", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);

            // Weight uses GewichtText2 and GewichtText3 on Item for the two lines.
            view.FindViewById<TextView>(Resource.Id.longreading).Text = item.Item.GewichtText2;
            view.FindViewById<TextView>(Resource.Id.longreading2).Text = item.Item.GewichtText3;
            view.FindViewById<TextView>(Resource.Id.trend_warning).Text = item.GewichtWarning;

            view.FindViewById<TextView>(Resource.Id.documented_by).Text = item.Item.CreatedBy;

            return view;
        }

        /// <summary>
        /// Detail row for BMI. It fills only the first text line, and longreading2 keeps whatever
        /// the layout or a reused row held.
        /// </summary>
        private View RenderBMIItem(VitalwerteVL.VWAdapter item, int position, IEnumerable<VitalwerteVL.VWAdapter> items, View convertView, ViewGroup parent)
        {
            View view = convertView;

            if (view == null)
            {
                view = Activity.LayoutInflater.Inflate(Resource.Layout.vitalwerteTest_item, null);
            }

            RemoveBindings(view.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.colorRect));
            SetupSetterBinding<DORRIVIK.Shared.ReiterTypBO, Android.Widget.RelativeLayout>(view.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.colorRect), item, "Item.ReiterTyp",
                (reiter, ll) =>
                {
                    if (reiter == null)
                    {
                        ll.SetBackgroundColor(Resources.GetColor(Resource.Color.transp, null));
                    }
                    else
                    {
                        ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, null, System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
                    }
                });
            view.Tag = new TagContent<VitalwerteVL.VWAdapter>(item);
            view.LongClick -= DetailItem_LongClick;
            view.LongClick += DetailItem_LongClick;

            SetupClickBinding(view, Logic.OpenCommand, item.Item.BO.GlobalID);

            view.FindViewById<TextView>(Resource.Id.datum).Text = _dateTimeCnv.Convert(item.Item.BO.VitalwerteDatum, "date", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            view.FindViewById<TextView>(Resource.Id.time).Text = _dateTimeCnv.Convert(item.Item.BO.VitalwerteDatum, "time", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);

            // BMIText is the same adapter text that the overview row binds, so both rows show an
            // identical BMI string.
            view.FindViewById<TextView>(Resource.Id.longreading).Text = item.BMIText;
            view.FindViewById<TextView>(Resource.Id.trend_warning).Text = item.BMIWarning;

            view.FindViewById<TextView>(Resource.Id.documented_by).Text = item.Item.CreatedBy;

            return view;
        }

        /// <summary>
        /// Detail row for height. Only the first text line is set, as with BMI.
        /// </summary>
        private View RenderGrosseItem(VitalwerteVL.VWAdapter item, int position, IEnumerable<VitalwerteVL.VWAdapter> items, View convertView, ViewGroup parent)
        {
            View view = convertView;

            if (view == null)
            {
                view = Activity.LayoutInflater.Inflate(Resource.Layout.vitalwerteTest_item, null);
            }

            RemoveBindings(view.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.colorRect));
            SetupSetterBinding<DORRIVIK.Shared.ReiterTypBO, Android.Widget.RelativeLayout>(view.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.colorRect), item, "Item.ReiterTyp",
                (reiter, ll) =>
                {
                    if (reiter == null)
                    {
                        ll.SetBackgroundColor(Resources.GetColor(Resource.Color.transp, null));
                    }
                    else
                    {
                        ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, null, System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
                    }
                });
            view.Tag = new TagContent<VitalwerteVL.VWAdapter>(item);
            view.LongClick -= DetailItem_LongClick;
            view.LongClick += DetailItem_LongClick;

            SetupClickBinding(view, Logic.OpenCommand, item.Item.BO.GlobalID);

            view.FindViewById<TextView>(Resource.Id.datum).Text = _dateTimeCnv.Convert(item.Item.BO.VitalwerteDatum, "date", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            view.FindViewById<TextView>(Resource.Id.time).Text = _dateTimeCnv.Convert(item.Item.BO.VitalwerteDatum, "time", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);

            view.FindViewById<TextView>(Resource.Id.longreading).Text = item.Item.GrosseText2;
            // GrosseWarning is read from the adapter like the other warnings; a null value simply
            // leaves the field empty.
            view.FindViewById<TextView>(Resource.Id.trend_warning).Text = item.GrosseWarning;

            view.FindViewById<TextView>(Resource.Id.documented_by).Text = item.Item.CreatedBy;

            return view;
        }

        /// <summary>
        /// Detail row for breathing rate; the layout and behaviour match the pulse row.
        /// </summary>
        private View RenderAtemfreqItem(VitalwerteVL.VWAdapter item, int position, IEnumerable<VitalwerteVL.VWAdapter> items, View convertView, ViewGroup parent)
        {
            View view = convertView;

            if (view == null)
            {
                view = Activity.LayoutInflater.Inflate(Resource.Layout.vitalwerteTest_item, null);
            }

            RemoveBindings(view.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.colorRect));
            SetupSetterBinding<DORRIVIK.Shared.ReiterTypBO, Android.Widget.RelativeLayout>(view.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.colorRect), item, "Item.ReiterTyp",
                (reiter, ll) =>
                {
                    if (reiter == null)
                    {
                        ll.SetBackgroundColor(Resources.GetColor(Resource.Color.transp, null));
                    }
                    else
                    {
                        ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, null, System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
                    }
                });
            view.Tag = new TagContent<VitalwerteVL.VWAdapter>(item);
            view.LongClick -= DetailItem_LongClick;
            view.LongClick += DetailItem_LongClick;

            SetupClickBinding(view, Logic.OpenCommand, item.Item.BO.GlobalID);

            view.FindViewById<TextView>(Resource.Id.datum).Text = _dateTimeCnv.Convert(item.Item.BO.VitalwerteDatum, "date", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            view.FindViewById<TextView>(Resource.Id.time).Text = _dateTimeCnv.Convert(item.Item.BO.VitalwerteDatum, "time", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);

            // The text properties use the Atem prefix, not Atemfreq, just as in the overview row.
            view.FindViewById<TextView>(Resource.Id.longreading).Text = item.Item.AtemText2;
            view.FindViewById<TextView>(Resource.Id.longreading2).Text = item.Item.AtemText3;
            view.FindViewById<TextView>(Resource.Id.trend_warning).Text = item.AtemWarning;

            view.FindViewById<TextView>(Resource.Id.documented_by).Text = item.Item.CreatedBy;

            return view;
        }

        /// <summary>
        /// Detail row for oxygen; the layout and behaviour match the pulse row.
        /// </summary>
        private View RenderO2Item(VitalwerteVL.VWAdapter item, int position, IEnumerable<VitalwerteVL.VWAdapter> items, View convertView, ViewGroup parent)
        {
            View view = convertView;

            if (view == null)
            {
                view = Activity.LayoutInflater.Inflate(Resource.Layout.vitalwerteTest_item, null);
            }

            RemoveBindings(view.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.colorRect));
            SetupSetterBinding<DORRIVIK.Shared.ReiterTypBO, Android.Widget.RelativeLayout>(view.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.colorRect), item, "Item.ReiterTyp",
                (reiter, ll) =>
                {
                    if (reiter == null)
                    {
                        ll.SetBackgroundColor(Resources.GetColor(Resource.Color.transp, null));
                    }
                    else
                    {
                        ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, null, System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
                    }
                });
            view.Tag = new TagContent<VitalwerteVL.VWAdapter>(item);
            view.LongClick -= DetailItem_LongClick;
            view.LongClick += DetailItem_LongClick;

            SetupClickBinding(view, Logic.OpenCommand, item.Item.BO.GlobalID);

            view.FindViewById<TextView>(Resource.Id.datum).Text = _dateTimeCnv.Convert(item.Item.BO.VitalwerteDatum, "date", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            view.FindViewById<TextView>(Resource.Id.time).Text = _dateTimeCnv.Convert(item.Item.BO.VitalwerteDatum, "time", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);

            // Oxygen uses O2Text2 and O2Text3 on Item, with the warning taken from the adapter.
            view.FindViewById<TextView>(Resource.Id.longreading).Text = item.Item.O2Text2;
            view.FindViewById<TextView>(Resource.Id.longreading2).Text = item.Item.O2Text3;
            view.FindViewById<TextView>(Resource.Id.trend_warning).Text = item.O2Warning;

            view.FindViewById<TextView>(Resource.Id.documented_by).Text = item.Item.CreatedBy;

            return view;
        }

        /// <summary>
        /// Detail row for Kniehohe; the layout and behaviour match the pulse row.
        /// </summary>
        private View RenderKniehoheItem(VitalwerteVL.VWAdapter item, int position, IEnumerable<VitalwerteVL.VWAdapter> items, View convertView, ViewGroup parent)
        {
            View view = convertView;

            if (view == null)
            {
                view = Activity.LayoutInflater.Inflate(Resource.Layout.vitalwerteTest_item, null);
            }

            RemoveBindings(view.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.colorRect));
            SetupSetterBinding<DORRIVIK.Shared.ReiterTypBO, Android.Widget.RelativeLayout>(view.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.colorRect), item, "Item.ReiterTyp",
                (reiter, ll) =>
                {
                    if (reiter == null)
                    {
                        ll.SetBackgroundColor(Resources.GetColor(Resource.Color.transp, null));
                    }
                    else
                    {
                        ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, null, System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
                    }
                });
            view.Tag = new TagContent<VitalwerteVL.VWAdapter>(item);
            view.LongClick -= DetailItem_LongClick;
            view.LongClick += DetailItem_LongClick;

            SetupClickBinding(view, Logic.OpenCommand, item.Item.BO.GlobalID);

            view.FindViewById<TextView>(Resource.Id.datum).Text = _dateTimeCnv.Convert(item.Item.BO.VitalwerteDatum, "date", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            view.FindViewById<TextView>(Resource.Id.time).Text = _dateTimeCnv.Convert(item.Item.BO.VitalwerteDatum, "time", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);

            // Kniehohe uses KniehoheText2 and KniehoheText3 on Item.
            view.FindViewById<TextView>(Resource.Id.longreading).Text = item.Item.KniehoheText2;
            view.FindViewById<TextView>(Resource.Id.longreading2).Text = item.Item.KniehoheText3;
            view.FindViewById<TextView>(Resource.Id.trend_warning).Text = item.KniehoheWarning;

            view.FindViewById<TextView>(Resource.Id.documented_by).Text = item.Item.CreatedBy;

            return view;
        }

        /// <summary>
        /// Detail row for Quickwert; the layout and behaviour match the pulse row.
        /// </summary>
        private View RenderQuickwertItem(VitalwerteVL.VWAdapter item, int position, IEnumerable<VitalwerteVL.VWAdapter> items, View convertView, ViewGroup parent)
        {
            View view = convertView;

            if (view == null)
            {
                view = Activity.LayoutInflater.Inflate(Resource.Layout.vitalwerteTest_item, null);
            }

            RemoveBindings(view.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.colorRect));
            SetupSetterBinding<DORRIVIK.Shared.ReiterTypBO, Android.Widget.RelativeLayout>(view.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.colorRect), item, "Item.ReiterTyp",
                (reiter, ll) =>
                {
                    if (reiter == null)
                    {
                        ll.SetBackgroundColor(Resources.GetColor(Resource.Color.transp, null));
                    }
                    else
                    {
                        ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, null, System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
                    }
                });
            view.Tag = new TagContent<VitalwerteVL.VWAdapter>(item);
            view.LongClick -= DetailItem_LongClick;
            view.LongClick += DetailItem_LongClick;

            SetupClickBinding(view, Logic.OpenCommand, item.Item.BO.GlobalID);

            view.FindViewById<TextView>(Resource.Id.datum).Text = _dateTimeCnv.Convert(item.Item.BO.VitalwerteDatum, "date", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            view.FindViewById<TextView>(Resource.Id.time).Text = _dateTimeCnv.Convert(item.Item.BO.VitalwerteDatum, "time", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);

            // Quickwert uses QuickwertText2 and QuickwertText3 on Item.
            view.FindViewById<TextView>(Resource.Id.longreading).Text = item.Item.QuickwertText2;
            view.FindViewById<TextView>(Resource.Id.longreading2).Text = item.Item.QuickwertText3;
            view.FindViewById<TextView>(Resource.Id.trend_warning).Text = item.QuickwertWarning;

            view.FindViewById<TextView>(Resource.Id.documented_by).Text = item.Item.CreatedBy;

            return view;
        }

        /// <summary>
        /// Detail row for the custom value; the layout and behaviour match the pulse row.
        /// </summary>
        private View RenderCustomItem(VitalwerteVL.VWAdapter item, int position, IEnumerable<VitalwerteVL.VWAdapter> items, View convertView, ViewGroup parent)
        {
            View view = convertView;

            if (view == null)
            {
                view = Activity.LayoutInflater.Inflate(Resource.Layout.vitalwerteTest_item, null);
            }

            RemoveBindings(view.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.colorRect));
            SetupSetterBinding<DORRIVIK.Shared.ReiterTypBO, Android.Widget.RelativeLayout>(view.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.colorRect), item, "Item.ReiterTyp",
                (reiter, ll) =>
                {
                    if (reiter == null)
                    {
                        ll.SetBackgroundColor(Resources.GetColor(Resource.Color.transp, null));
                    }
                    else
                    {
                        ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, null, System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
                    }
                });
            view.Tag = new TagContent<VitalwerteVL.VWAdapter>(item);
            view.LongClick -= DetailItem_LongClick;
            view.LongClick += DetailItem_LongClick;

            SetupClickBinding(view, Logic.OpenCommand, item.Item.BO.GlobalID);

            view.FindViewById<TextView>(Resource.Id.datum).Text = _dateTimeCnv.Convert(item.Item.BO.VitalwerteDatum, "date", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            view.FindViewById<TextView>(Resource.Id.time).Text = _dateTimeCnv.Convert(item.Item.BO.VitalwerteDatum, "time", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);

            // The custom row uses CustomText2 and CustomText3 and the adapter's CustomWarning,
            // while the overview row's visibility uses Item.HasCustomwert.
            view.FindViewById<TextView>(Resource.Id.longreading).Text = item.Item.CustomText2;
            view.FindViewById<TextView>(Resource.Id.longreading2).Text = item.Item.CustomText3;
            view.FindViewById<TextView>(Resource.Id.trend_warning).Text = item.CustomWarning;

            view.FindViewById<TextView>(Resource.Id.documented_by).Text = item.Item.CreatedBy;

            return view;
        }
    }
}
