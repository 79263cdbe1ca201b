/*
 * Milestone item control. Its static constructor installs the same GanttTaskHitTestAcceptor type
 * that GanttTaskControlBase uses and overrides the default style key.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Garsator.Gantt.Native;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Utils;

namespace DevExpress.Garsator.Gantt {
    public class GanttMilestoneControl : GanttItemControlBase {
        static GanttMilestoneControl() {
            DependencyPropertyRegistrator<GanttMilestoneControl>.New()
                .OverrideMetadata(GridViewHitInfoBase.HitTestAcceptorProperty, new GanttTaskHitTestAcceptor())
                .OverrideDefaultStyleKey()
                ;
        }
    }
}
