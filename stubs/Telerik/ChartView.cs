// Stand-in for Telerik UI for WPF's chart, a renderer: it holds what the XAML sets and draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Telerik.Charting;

namespace Telerik.Windows.Controls.ChartView
{
    public class RadCartesianChart : Control
    {
        public LinearAxis? HorizontalAxis { get; set; }
        public LinearAxis? VerticalAxis { get; set; }
        public List<ScatterLineSeries> Series { get; } = new();
        public List<ChartTrackBallBehavior> Behaviors { get; } = new();
    }

    public class LinearAxis
    {
    }

    public class ScatterLineSeries : FrameworkElement
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(ScatterLineSeries));

        public IEnumerable? ItemsSource
        {
            get => (IEnumerable?)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public string? DisplayName { get; set; }
        public string? XValueBinding { get; set; }
        public string? YValueBinding { get; set; }
    }

    public class ChartTrackBallBehavior
    {
        /// <summary>
        /// Nothing in this stub raises TrackInfoUpdated, so its handlers never run. Telerik's
        /// trackball behavior raises it as the pointer moves over the chart.
        /// </summary>
        public event EventHandler<TrackBallInfoEventArgs>? TrackInfoUpdated;
    }

    public class TrackBallInfoEventArgs : EventArgs
    {
        public ChartDataContext Context { get; } = new();
    }

    public class ChartDataContext
    {
        public List<DataPointInfo> DataPointInfos { get; } = new();
    }

    public class DataPointInfo
    {
        public ScatterLineSeries? Series { get; set; }
        public DataPoint? DataPoint { get; set; }
    }
}

namespace Telerik.Charting
{
    public class DataPoint
    {
    }

    public class ScatterDataPoint : DataPoint
    {
        public double XValue { get; set; }
        public double? YValue { get; set; }
    }
}
