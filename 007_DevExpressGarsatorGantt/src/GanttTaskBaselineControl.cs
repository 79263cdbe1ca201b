/*
 * Baseline controls for tasks, summary tasks and milestones. The abstract base installs a
 * GanttBaselineHitTestAcceptor, and the task and summary baseline classes only override the
 * default style key. The milestone baseline derives from GanttMilestoneControl, so with single
 * inheritance it cannot share that base. It therefore repeats the baseline acceptor override,
 * which replaces the task acceptor it would inherit, and implements IBaselineControl itself.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Garsator.Gantt.Native;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Utils;

namespace DevExpress.Garsator.Gantt {
    public abstract class GanttTaskBaselineControlBase : GanttItemControlBase, IBaselineControl {
        static GanttTaskBaselineControlBase() {
            DependencyPropertyRegistrator<GanttTaskBaselineControlBase>.New()
                .OverrideMetadata(GridViewHitInfoBase.HitTestAcceptorProperty, new GanttBaselineHitTestAcceptor())
                ;
        }
    }

    public class GanttTaskBaselineControl : GanttTaskBaselineControlBase {
        static GanttTaskBaselineControl() {
            DependencyPropertyRegistrator<GanttTaskBaselineControl>.New()
                .OverrideDefaultStyleKey()
                ;
        }
    }

    public class GanttSummaryTaskBaselineControl : GanttTaskBaselineControlBase {
        static GanttSummaryTaskBaselineControl() {
            DependencyPropertyRegistrator<GanttSummaryTaskBaselineControl>.New()
                .OverrideDefaultStyleKey()
                ;
        }
    }

    public class GanttMilestoneBaselineControl : GanttMilestoneControl, IBaselineControl {
        static GanttMilestoneBaselineControl() {
            DependencyPropertyRegistrator<GanttMilestoneBaselineControl>.New()
                .OverrideMetadata(GridViewHitInfoBase.HitTestAcceptorProperty, new GanttBaselineHitTestAcceptor())
                .OverrideDefaultStyleKey()
                ;
        }
    }
}
