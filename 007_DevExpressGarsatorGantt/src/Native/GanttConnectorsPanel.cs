/*
 * Lays out connector elements by date: each child is measured with unlimited space and arranged at
 * its date-based location relative to FirstVisibleDate. The panel itself reports a zero desired
 * size. Pending connector routes are computed just before children are arranged. FirstVisibleDate
 * is shared with GanttView and re-arranges the panel whenever it changes.
 */
namespace DevExpress.Garsator.Gantt.Native {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using DevExpress.Mvvm.UI.Native;
    using DevExpress.Utils;
    using DevExpress.Garsator.Gantt;

    public class GanttConnectorsPanel : Panel {
        public static readonly DependencyProperty FirstVisibleDateProperty;
        static readonly Size infinitySize = new Size(Double.PositiveInfinity, Double.PositiveInfinity);
        static GanttConnectorsPanel() {
            DependencyPropertyRegistrator<GanttConnectorsPanel>.New()
                .AddOwner(ref FirstVisibleDateProperty, GanttView.FirstVisibleDateProperty, default(DateTime), FrameworkPropertyMetadataOptions.AffectsArrange);
        }
        public DateTime FirstVisibleDate {
            get { return (DateTime)GetValue(FirstVisibleDateProperty); }
            set { SetValue(FirstVisibleDateProperty, value); }
        }
        protected override Size MeasureOverride(Size availableSize) {
            foreach(UIElement element in InternalChildren)
                element.Measure(infinitySize);
            // A zero desired size keeps connectors from enlarging the containing layout.
            return new Size();
        }
        GanttConnectorItemsControl ItemsOwner {
            get { return System.Windows.Controls.ItemsControl.GetItemsOwner(this) as GanttConnectorItemsControl; }
        }
        protected override Size ArrangeOverride(Size finalSize) {
            // Without a view nothing is routed or arranged.
            if(this.View() != null) {
                // Routes are computed before arranging, since element locations depend on them.
                ItemsOwner?.RouteConnectors();
                foreach(GanttConnector element in InternalChildren)
                    element.Arrange(new Rect(DpiUtils.RoundToDpi(element.GetLocation(FirstVisibleDate)), element.DesiredSize));
            }
            return finalSize;
        }
    }
}
