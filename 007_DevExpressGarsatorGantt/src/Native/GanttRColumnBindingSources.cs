/*
 * Lists the Name, Key and Color binding sources as one array.
 */
namespace DevExpress.Garsator.Gantt.Native {
    static class GanttRColumnBindingSources {
        public static readonly GanttRColumnBindingSource[] All = {
            GanttRColumnBindingSource.Name, GanttRColumnBindingSource.Key, GanttRColumnBindingSource.Color
        };
    }
}
