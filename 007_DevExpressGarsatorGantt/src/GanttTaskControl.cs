/*
 * Concrete task bar control. It inherits its properties and hit-test acceptor from
 * GanttTaskControlBase and only overrides its default style key.
 */
using System.Windows.Controls;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Garsator.Gantt.Native;
using DevExpress.Garsator.Utils;

namespace DevExpress.Garsator.Gantt {
    public class GanttTaskControl : GanttTaskControlBase {
        static GanttTaskControl() {
            DependencyPropertyRegistrator<GanttTaskControl>.New()
                .OverrideDefaultStyleKey()
                ;
        }
    }
}
