/*
 * Declares internal binding-source enums for predecessor-link columns, resource columns and
 * resource-link columns, each numbered from zero.
 */
using DevExpress.Garsator.Gantt;

namespace DevExpress.Garsator.Gantt.Native {
    internal enum GanttPLColumnBindingSource {
        Task,
        PredecessorTask,
        LinkType,
        Lag
    }
    internal enum GanttRColumnBindingSource {
        Name,
        Key,
        Color
    }
    internal enum GanttRLColumnBindingSource {
        Task,
        Resource,
        AllocationPercentage,
    }
}
