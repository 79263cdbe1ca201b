/*
 * Double dispatch for hit testing in the gantt area: each sealed acceptor is tied to one kind of
 * element and forwards it to the matching Visit method of a GanttViewHitTestVisitor. The grid's
 * hit-test code calls Accept with the generic visitor; the base class narrows it to the gantt
 * visitor, and each subclass picks the Visit method. Elements are cast with as, so an element of
 * another type reaches the visitor as null.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Garsator.Grid;

namespace DevExpress.Garsator.Gantt.Native {
    static class GanttViewHitTestVisibilityExtensions {
        /// <summary>
        /// Only the Visible value counts; every other GanttViewHitTestVisibility value is treated
        /// as not visible.
        /// </summary>
        public static bool IsVisible(this GanttViewHitTestVisibility visibility) { return visibility == GanttViewHitTestVisibility.Visible; }
    }

    public abstract class GanttViewHitTestAcceptorBase : GridViewHitTestAcceptorBase {
        /// <summary>
        /// Sealed, so every gantt acceptor goes through the single cast below. The cast goes
        /// through object and is a hard cast, so a visitor that is not a GanttViewHitTestVisitor
        /// throws InvalidCastException.
        /// </summary>
        public sealed override void Accept(FrameworkElement element, GridViewHitTestVisitorBase visitor) {
            AcceptGanttViewVisitor(element, (GanttViewHitTestVisitor)(object)visitor);
        }

        public abstract void AcceptGanttViewVisitor(FrameworkElement element, GanttViewHitTestVisitor visitor);
    }

    /// <summary> Test Task element. </summary>
    public sealed class GanttTaskHitTestAcceptor : GanttViewHitTestAcceptorBase {
        public override void AcceptGanttViewVisitor(FrameworkElement element, GanttViewHitTestVisitor visitor) { visitor.VisitTask(element as GanttItemControlBase); }
    }

    /// <summary> Test Connector element. </summary>
    public sealed class GanttConnectorHitTestAcceptor : GanttViewHitTestAcceptorBase {
        public override void AcceptGanttViewVisitor(FrameworkElement element, GanttViewHitTestVisitor visitor) { visitor.VisitConnector(element as GanttConnector); }
    }

    /// <summary> Test GanttView timescale element. </summary>
    public sealed class GanttTimescaleHitTestAcceptor : GanttViewHitTestAcceptorBase {
        public override void AcceptGanttViewVisitor(FrameworkElement element, GanttViewHitTestVisitor visitor) { visitor.VisitTimescale(element as TimescaleControl); }
    }

    /// <summary> Test Task content element. </summary>
    public sealed class GanttTaskContentHitTestAcceptor : GanttViewHitTestAcceptorBase {
        public override void AcceptGanttViewVisitor(FrameworkElement element, GanttViewHitTestVisitor visitor) { visitor.VisitTaskContent(element as ContentPresenter); }
    }

    /// <summary> Test Baseline element. </summary>
    public sealed class GanttBaselineHitTestAcceptor : GanttViewHitTestAcceptorBase {
        /// <summary>
        /// Baselines are matched by the IBaselineControl interface rather than by a concrete
        /// control type.
        /// </summary>
        public override void AcceptGanttViewVisitor(FrameworkElement element, GanttViewHitTestVisitor visitor) { visitor.VisitBaseline(element as IBaselineControl); }
    }

    /// <summary> Test StripLine element. </summary>
    public sealed class GanttStripLineHitTestAcceptor : GanttViewHitTestAcceptorBase {
        public override void AcceptGanttViewVisitor(FrameworkElement element, GanttViewHitTestVisitor visitor) { visitor.VisitStripLine(element as StripLineControl); }
    }

    /// <summary> Test Resource element. </summary>
    public sealed class GanttResourceHitTestAcceptor : GanttViewHitTestAcceptorBase {
        public override void AcceptGanttViewVisitor(FrameworkElement element, GanttViewHitTestVisitor visitor) { visitor.VisitResource(element as GanttResourceControl); }
    }
}
