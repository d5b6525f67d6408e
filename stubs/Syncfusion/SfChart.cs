// Stand-in for Syncfusion's SfChart for Xamarin.Android (Com.Syncfusion.Charts): a view that holds its title, axes, series and
// behaviours as the app sets them; series resolve their points from ItemsSource through the binding paths.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Widget;

namespace Com.Syncfusion.Charts
{
    /// <summary>
    /// SfChart here is only a FrameLayout with no child views, so it stores its title, axes, series
    /// and behaviours but draws nothing. Syncfusion's SfChart renders the chart from them.
    /// </summary>
    public enum ChartColorPalette { Natural, Custom }
    public enum ZoomMode { X, Y, Xy }
    public enum NumericalPadding { Auto, Round, Normal, Additional, None }
    public enum DateTimeRangePadding { Auto, None, Round, Additional }
    public enum DateTimeIntervalType { Auto, Milliseconds, Seconds, Minutes, Hours, Days, Months, Years }
    public enum AxisElementPosition { Inside, Outside }

    public class SfChart : FrameLayout
    {
        public SfChart(Context context) : base(context)
        {
        }

        public ChartTitle Title { get; } = new ChartTitle();
        public ChartAxis PrimaryAxis { get; set; }
        public ChartAxis SecondaryAxis { get; set; }
        public ObservableCollection<ChartSeries> Series { get; } = new ObservableCollection<ChartSeries>();
        public ObservableCollection<ChartBehavior> Behaviors { get; } = new ObservableCollection<ChartBehavior>();
    }

    public class ChartTitle
    {
        public string Text { get; set; }
        public Color TextColor { get; private set; }

        public void SetTextColor(Color color)
        {
            TextColor = color;
        }
    }

    public class ChartAxisTitle
    {
        public string Text { get; set; }
        public Color TextColor { get; set; }
        public float TextSize { get; set; }
    }

    public class ChartAxisLabelStyle
    {
        public Color TextColor { get; set; }
        public float TextSize { get; set; }
        public string LabelFormat { get; set; }
    }

    public abstract class ChartAxis
    {
        public ChartAxisTitle Title { get; } = new ChartAxisTitle();
        public ChartAxisLabelStyle LabelStyle { get; } = new ChartAxisLabelStyle();
        public AxisElementPosition TickPosition { get; set; }
    }

    public class NumericalAxis : ChartAxis
    {
        public double? Interval { get; set; }
        public double? Minimum { get; set; }
        public double? Maximum { get; set; }
        public NumericalPadding RangePadding { get; set; }
    }

    public class DateTimeAxis : ChartAxis
    {
        public DateTimeIntervalType IntervalType { get; set; }
        public Java.Util.Date Minimum { get; set; }
        public Java.Util.Date Maximum { get; set; }
        public DateTimeRangePadding RangePadding { get; set; }
    }

    /// <summary>
    /// One point: an x value with a y value, or with open/high/low/close for range and candle series.
    /// </summary>
    public class ChartDataPoint
    {
        public ChartDataPoint(object xValue, object yValue)
        {
            XValue = xValue;
            YValue = yValue;
        }

        public ChartDataPoint(object xValue, double open, double high, double low, double close)
        {
            XValue = xValue;
            Open = open;
            High = high;
            Low = low;
            Close = close;
        }

        public object XValue { get; set; }
        public object YValue { get; set; }
        public double Open { get; set; }
        public double High { get; set; }
        public double Low { get; set; }
        public double Close { get; set; }
    }

    public class ChartColorModel
    {
        public ChartColorPalette ColorPalette { get; set; }
        public IList<Color> CustomColors { get; set; } = new List<Color>();
    }

    public class ChartDataMarkerLabelStyle
    {
        public Color TextColor { get; set; }
        public Color BackgroundColor { get; set; }
    }

    public class ChartDataMarker
    {
        public bool ShowLabel { get; set; }
        public ChartDataMarkerLabelStyle LabelStyle { get; } = new ChartDataMarkerLabelStyle();
    }

    public abstract class ChartSeries
    {
        public object ItemsSource { get; set; }
        public string XBindingPath { get; set; }
        public string YBindingPath { get; set; }
        public ChartColorModel ColorModel { get; } = new ChartColorModel();
        public ChartDataMarker DataMarker { get; } = new ChartDataMarker();

        /// <summary>
        /// The value at a property path of an item; ChartDataPoint items without paths give their own values.
        /// </summary>
        protected static object GetValue(object item, string path)
        {
            if (item == null || string.IsNullOrEmpty(path))
                return null;
            foreach (var name in path.Split('.'))
            {
                if (item == null)
                    return null;
                var property = item.GetType().GetProperty(name);
                if (property == null)
                    return null;
                item = property.GetValue(item);
            }
            return item;
        }

        protected IEnumerable<object> Items => (ItemsSource as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>();

        /// <summary>
        /// The x and y values of the points the series draws.
        /// </summary>
        public virtual IEnumerable<(object X, object Y)> Points =>
            Items.Select(x => (GetValue(x, XBindingPath ?? nameof(ChartDataPoint.XValue)), GetValue(x, YBindingPath ?? nameof(ChartDataPoint.YValue))));
    }

    public class ScatterSeries : ChartSeries
    {
        public double ScatterHeight { get; set; }
        public double ScatterWidth { get; set; }
    }

    public class RangeColumnSeries : ChartSeries
    {
        public string Low { get; set; }
        public string High { get; set; }

        public override IEnumerable<(object X, object Y)> Points =>
            Items.Select(x => (GetValue(x, XBindingPath ?? nameof(ChartDataPoint.XValue)),
                (object)(GetValue(x, Low ?? nameof(ChartDataPoint.Low)), GetValue(x, High ?? nameof(ChartDataPoint.High)))));
    }

    public class CandleSeries : ChartSeries
    {
        public override IEnumerable<(object X, object Y)> Points =>
            Items.Select(x => (GetValue(x, XBindingPath ?? nameof(ChartDataPoint.XValue)),
                (object)(GetValue(x, nameof(ChartDataPoint.Open)), GetValue(x, nameof(ChartDataPoint.High)), GetValue(x, nameof(ChartDataPoint.Low)), GetValue(x, nameof(ChartDataPoint.Close)))));
    }

    public abstract class ChartBehavior
    {
    }

    public class ChartZoomPanBehavior : ChartBehavior
    {
        public ZoomMode ZoomMode { get; set; }
        public bool ZoomingEnabled { get; set; }
        public bool DoubleTapEnabled { get; set; }
    }
}
