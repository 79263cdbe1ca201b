// Stand-in for the DevExpress.Garsator.Charts.v14.2 chart parts Audit's MainWindow names beyond SealScan's: axis labels,
// strips, constant lines, secondary axes and crosshair label options; plain WPF elements, nothing is drawn.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Garsator.Charts
{
    public class AxisLabel : FrameworkElement { }

    public class AxisLabelItem : ContentControl { }

    public class Strip : FrameworkElement
    {
        public bool Visible { get; set; } = true;
        public object MinLimit { get; set; }
        public object MaxLimit { get; set; }
    }


    public class SecondaryAxisY2D : AxisY2D { }

    public class CrosshairAxisLabelOptions : DependencyObject
    {
        public string Pattern { get; set; }
    }
}

namespace DevExpress.Garsator.Charts
{
    /// <summary>An axis range as a zoom or scroll leaves it.</summary>
    public class AxisRange
    {
        public AxisRange(double min, double max) { Min = min; Max = max; }
        public double Min { get; }
        public double Max { get; }
    }

    public enum XYDiagram2DZoomEventType { ZoomIn, ZoomOut, Undo, Cancel }

    public enum XYDiagram2DScrollEventType { Scroll, Cancel }

    public class XYDiagram2DZoomEventArgs : RoutedEventArgs
    {
        public XYDiagram2DZoomEventType Type { get; set; }
        public AxisRange OldXRange { get; set; }
        public AxisRange OldYRange { get; set; }
    }

    public class XYDiagram2DScrollEventArgs : RoutedEventArgs
    {
        public XYDiagram2DScrollEventType Type { get; set; }
        public AxisRange OldXRange { get; set; }
        public AxisRange OldYRange { get; set; }
    }

    public partial class XYDiagram2D
    {
        /// <summary>
        /// Nothing here raises Zoom or Scroll, so their handlers never run. The library raises them
        /// when the user zooms or scrolls the diagram.
        /// </summary>
        public event System.EventHandler<XYDiagram2DZoomEventArgs> Zoom;
        public event System.EventHandler<XYDiagram2DScrollEventArgs> Scroll;
    }

    public class DrawOptions
    {
        public System.Windows.Media.Color Color { get; set; }
    }

    public class CustomDrawSeriesEventArgs : RoutedEventArgs
    {
        public Series Series { get; set; }
        public DrawOptions DrawOptions { get; } = new DrawOptions();
    }

    public partial class ChartControl
    {
        /// <summary>
        /// CustomDrawSeries is never raised here, so a colour a handler writes into DrawOptions has
        /// no effect. The library raises it for each series as the chart draws it.
        /// </summary>
        public event System.EventHandler<CustomDrawSeriesEventArgs> CustomDrawSeries;
    }
}

namespace DevExpress.Garsator.Charts
{
    public class SeriesCollection : Collection<Series>
    {
        public void AddRange(System.Collections.Generic.IEnumerable<Series> series) { foreach (var s in series) Add(s); }
    }

    public enum ScaleType { Auto, Numerical, DateTime, Qualitative }

    public enum HorizontalPosition { LeftOutside, Left, Center, Right, RightOutside }

    public enum ConstantLineTitleAlignment { Near, Far }

    public enum DataFilterCondition { Equal, NotEqual, GreaterThan, GreaterThanOrEqual, LessThan, LessThanOrEqual }

    /// <summary>Keeps a series to the data rows whose column compares as the condition says.</summary>
    public class DataFilter
    {
        public DataFilter() { }
        public DataFilter(string columnName, string dataTypeName, DataFilterCondition condition, object value) { ColumnName = columnName; DataTypeName = dataTypeName; Condition = condition; Value = value; }
        public string ColumnName { get; set; }
        public string DataTypeName { get; set; }
        public DataFilterCondition Condition { get; set; }
        public object Value { get; set; }
    }

    public class DataFilterCollection : Collection<DataFilter> { }

    public abstract partial class Series
    {
        public DataFilterCollection DataFilters { get; } = new DataFilterCollection();
        public string CrosshairLabelPattern { get; set; }
        public ScaleType ArgumentScaleType { get; set; }
    }

    public partial class LineSeries2D
    {
        public int MarkerSize { get; set; }
    }

    public partial class PointSeries2D
    {
        public int MarkerSize { get; set; }
    }

    public class TitleBase : ContentControl { }

    public class ConstantLineTitle : TitleBase
    {
        public ConstantLineTitleAlignment Alignment { get; set; }
        public bool ShowBelowLine { get; set; }
    }

    public class ConstantLine : FrameworkElement
    {
        public ConstantLine() { }
        public ConstantLine(object value, string legendText) { Value = value; LegendText = legendText; }
        public object Value { get; set; }
        public string LegendText { get; set; }
        public bool Visible { get; set; } = true;
        public double FontSize { get; set; } = 12;
        public ConstantLineTitle Title { get; set; } = new ConstantLineTitle();
    }

    public class ConstantLineCollection : Collection<ConstantLine> { }

    /// <summary>The visible part of an axis: automatic, or held between a minimum and a maximum.</summary>
    public class Range
    {
        public object MinValue { get; set; }
        public object MaxValue { get; set; }
        public bool Auto => MinValue == null && MaxValue == null;
        public void SetMinMaxValues(object min, object max) { MinValue = min; MaxValue = max; }
        public void SetAuto() { MinValue = null; MaxValue = null; }
        /// <summary>
        /// When no minimum or maximum is set, as after SetAuto, these give 0. The library reports
        /// the actual limits of the visible range even when the range is automatic.
        /// </summary>
        public double ActualMinValueInternal => MinValue == null ? 0 : System.Convert.ToDouble(MinValue);
        public double ActualMaxValueInternal => MaxValue == null ? 0 : System.Convert.ToDouble(MaxValue);
    }

    public abstract class Axis2D : FrameworkElement
    {
        public Range ActualVisualRange { get; } = new Range();
        /// <summary>
        /// VisualRange returns the very object ActualVisualRange holds, so setting limits on one
        /// changes the other. In the library VisualRange is a separate range that stays unset until
        /// assigned.
        /// </summary>
        public Range VisualRange => ActualVisualRange;
        public ConstantLineCollection ConstantLinesInFront { get; } = new ConstantLineCollection();
        public ConstantLineCollection ConstantLinesBehind { get; } = new ConstantLineCollection();
        public Collection<Strip> Strips { get; } = new Collection<Strip>();
        public CrosshairAxisLabelOptions CrosshairAxisLabelOptions { get; set; }
    }

    public partial class XYDiagram2D
    {
        /// <summary>
        /// One static table holds the series-to-axis pairs for every diagram, and entries are never
        /// removed. The library keeps SeriesAxisY as an attached property on each series.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<Series, SecondaryAxisY2D> seriesAxesY = new System.Collections.Generic.Dictionary<Series, SecondaryAxisY2D>();

        public AxisX2D ActualAxisX => AxisX ?? (AxisX = new AxisX2D());
        public AxisY2D ActualAxisY => AxisY ?? (AxisY = new AxisY2D());
        public bool EnableAxisXNavigation { get; set; }
        public bool EnableAxisYNavigation { get; set; }
        public Collection<SecondaryAxisY2D> SecondaryAxesY { get; } = new Collection<SecondaryAxisY2D>();

        public static void SetSeriesAxisY(Series series, SecondaryAxisY2D axis) => seriesAxesY[series] = axis;
        public static SecondaryAxisY2D GetSeriesAxisY(Series series) => seriesAxesY.TryGetValue(series, out var axis) ? axis : null;
    }

    public partial class Legend
    {
        public event System.Windows.Input.MouseButtonEventHandler MouseDoubleClick;
        public HorizontalPosition HorizontalPosition { get; set; } = HorizontalPosition.RightOutside;
    }

    public partial class ChartControl
    {
        public object DataSource { get; set; }

        /// <summary>Reads the data source again; the stand-in draws nothing, so there is nothing to redraw.</summary>
        public void UpdateData() { }

        /// <summary>Writes the chart as it is laid out as a PNG image.</summary>
        public void ExportToImage(System.IO.Stream stream, DevExpress.DalratraPrinting.ImageExportOptions options)
        {
            // The options argument is ignored: the output is always PNG at 96 dpi, sized to the
            // laid-out chart and at least 1 by 1 pixel. A chart not yet laid out therefore gives a
            // 1x1 image. The library takes the format and resolution from the options.
            var size = new Size(System.Math.Max(1, ActualWidth), System.Math.Max(1, ActualHeight));
            var bitmap = new System.Windows.Media.Imaging.RenderTargetBitmap((int)size.Width, (int)size.Height, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
            bitmap.Render(this);
            var encoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
            encoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(bitmap));
            encoder.Save(stream);
        }
    }
}
