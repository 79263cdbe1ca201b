/*
 * Declares the preview controls used when editing tasks, summary tasks, progress and milestones.
 * The generic base takes the concrete control as its type argument. Its static constructor
 * therefore runs once for each concrete type and overrides that type's default style key, so each
 * control looks up a style keyed to itself. The five concrete classes add no members of their own.
 */
namespace DevExpress.Garsator.Gantt {
    using System.Windows;
    using System.Windows.Controls;
    using DevExpress.Data;
    using DevExpress.Garsator.Grid;
    using DevExpress.Data.Filtering;
    using DevExpress.Data.Helpers;
    using DevExpress.Garsator.Grid.Native;
    using DevExpress.Utils.Serializing;
    using DevExpress.Garsator.Utils;
    using DevExpress.Garsator.Core;

    public abstract class TaskPreviewControlBase : System.Windows.Controls.Control {
        /// <summary>
        /// The non-generic base gives every preview control a common type that does not depend on
        /// the generic argument.
        /// </summary>
        protected TaskPreviewControlBase() { }
    }
    public abstract class TaskPreviewControlBase<TControl> : TaskPreviewControlBase where TControl : TaskPreviewControlBase<TControl> {
        /// <summary>
        /// C# runs a static constructor once for each closed generic type, so this registration
        /// happens separately for every TControl.
        /// </summary>
        static TaskPreviewControlBase() {
            DevExpress.Mvvm.UI.Native.DependencyPropertyRegistrator<TControl>.New()
                .OverrideDefaultStyleKey();
        }
        protected TaskPreviewControlBase() { }
    }
    public class GanttTaskEditPreviewControl : TaskPreviewControlBase<GanttTaskEditPreviewControl> {
    }
    public class GanttSummaryTaskEditPreviewControl : TaskPreviewControlBase<GanttSummaryTaskEditPreviewControl> {
    }
    public class GanttTaskProgressEditPreviewControl : TaskPreviewControlBase<GanttTaskProgressEditPreviewControl> {
    }
    public class GanttSummaryTaskProgressEditPreviewControl : TaskPreviewControlBase<GanttSummaryTaskProgressEditPreviewControl> {
    }
    public class GanttMilestoneEditPreviewControl : TaskPreviewControlBase<GanttMilestoneEditPreviewControl> {
    }
}
