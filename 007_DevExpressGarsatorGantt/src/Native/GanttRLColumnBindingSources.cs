/*
 * Lists the Task, Resource and AllocationPercentage binding sources as one array.
 */
namespace DevExpress.Garsator.Gantt.Native {
    static class GanttRLColumnBindingSources {
        public static readonly GanttRLColumnBindingSource[] All = {
            GanttRLColumnBindingSource.Task, GanttRLColumnBindingSource.Resource, GanttRLColumnBindingSource.AllocationPercentage
        };
    }
}
