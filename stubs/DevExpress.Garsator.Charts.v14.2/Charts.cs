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
    public partial class ChartControl : Control
    {
        public XYDiagram2D Diagram { get; set; }
        public Legend Legend { get; set; }
    }

    public partial class Legend : FrameworkElement { }

    [ContentProperty("Series")]
    public partial class XYDiagram2D : FrameworkElement
    {
        public AxisX2D AxisX { get; set; }
        public AxisY2D AxisY { get; set; }
        public SeriesCollection Series { get; } = new SeriesCollection();
    }

    public partial class AxisX2D : Axis2D
    {
        public AxisTitle Title { get; set; }
    }

    public partial class AxisY2D : Axis2D
    {
        public AxisTitle Title { get; set; }
    }

    public class AxisTitle : ContentControl { }

    public abstract partial class Series : FrameworkElement
    {
        public string DisplayName { get; set; }
        public bool ShowInLegend { get; set; } = true;
        public bool Visible { get; set; } = true;
        public object DataSource { get; set; }
        public string ArgumentDataMember { get; set; }
        public string ValueDataMember { get; set; }
    }

    public partial class PointSeries2D : Series { }

    public partial class LineSeries2D : Series { }
}
