// Stand-in for the DevExpress.Garsator.Charts.v14.2 chart parts Audit's MainWindow names beyond SealScan's: axis labels,
// strips, constant lines, secondary axes and crosshair label options; plain WPF elements, nothing is drawn.
using System.Windows;

namespace DevExpress.Garsator.Charts
{
    public class AxisLabel : FrameworkElement { }

    public class Strip : FrameworkElement { }

    public class ConstantLine : FrameworkElement { }

    public class SecondaryAxisY2D : AxisY2D { }

    public class CrosshairAxisLabelOptions : DependencyObject { }
}
