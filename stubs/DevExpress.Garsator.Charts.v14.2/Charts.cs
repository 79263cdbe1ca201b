// Stand-in for the DevExpress.Garsator.Charts chart types (not served here): plain WPF elements with
// the members SealScan's MainWindow.xaml and its code-behind use; nothing is drawn.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/charts", "DevExpress.Garsator.Charts")]

namespace DevExpress.Garsator.Charts
{
    [ContentProperty("Diagram")]
    public class ChartControl : Control
    {
        public XYDiagram2D Diagram { get; set; }
        public Legend Legend { get; set; }
    }

    public class Legend : FrameworkElement { }

    [ContentProperty("Series")]
    public class XYDiagram2D : FrameworkElement
    {
        public AxisX2D AxisX { get; set; }
        public AxisY2D AxisY { get; set; }
        public Collection<Series> Series { get; } = new Collection<Series>();
    }

    public class AxisX2D : FrameworkElement
    {
        public AxisTitle Title { get; set; }
    }

    public class AxisY2D : FrameworkElement
    {
        public AxisTitle Title { get; set; }
    }

    public class AxisTitle : ContentControl { }

    public abstract class Series : FrameworkElement
    {
        public string DisplayName { get; set; }
        public bool ShowInLegend { get; set; } = true;
        public bool Visible { get; set; } = true;
        public object DataSource { get; set; }
        public string ArgumentDataMember { get; set; }
        public string ValueDataMember { get; set; }
    }

    public class PointSeries2D : Series { }

    public class LineSeries2D : Series { }
}
