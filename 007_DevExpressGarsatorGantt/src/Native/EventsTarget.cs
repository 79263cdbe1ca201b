/*
 * A transparent, hit-testable surface that turns its mouse enter and leave into the bubbling
 * InternalMouseEnterLeave event, which EventsSubscribe forwards to a real target. The connector
 * variant takes its hit area from the connector's own drawing.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace DevExpress.Garsator.Gantt.Native {
    public class EventsTarget : FrameworkElement {
        internal static readonly RoutedEvent InternalMouseEnterLeaveEvent = EventManager.RegisterRoutedEvent(
            "InternalMouseEnterLeave", RoutingStrategy.Bubble, typeof(GanttInternalMouseEventHandler), typeof(EventsTarget));
        internal event GanttInternalMouseEventHandler InternalMouseEnterLeave {
            add { AddHandler(InternalMouseEnterLeaveEvent, value); }
            remove { RemoveHandler(InternalMouseEnterLeaveEvent, value); }
        }
        protected override void OnMouseEnter(MouseEventArgs e) {
            base.OnMouseEnter(e);
            // The original args travel along as SourceArgs so the forwarding handler can rebuild
            // the enter or leave event.
            RaiseEvent(new GanttInternalMouseEventArgs(InternalMouseEnterLeaveEvent, this, e));
        }
        protected override void OnMouseLeave(MouseEventArgs e) {
            base.OnMouseLeave(e);
            RaiseEvent(new GanttInternalMouseEventArgs(InternalMouseEnterLeaveEvent, this, e));
        }
        protected override void OnRender(DrawingContext drawingContext) {
            base.OnRender(drawingContext);
            // Filling the full render size with a transparent brush makes the whole area receive
            // mouse input.
            drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(new Point(), RenderSize));
        }
    }

    public class ConnectorEventsTarget : EventsTarget {
        readonly GanttConnector connector;
        internal ConnectorEventsTarget(GanttConnector connector) {
            this.connector = connector;
        }
        protected override void OnRender(DrawingContext drawingContext) {
            // The connector's shape is drawn at zero opacity, so only that shape, not its bounding
            // box, is hit-testable.
            drawingContext.PushOpacity(0);
            connector.RenderCore(drawingContext);
            drawingContext.Pop();
        }
    }
}
