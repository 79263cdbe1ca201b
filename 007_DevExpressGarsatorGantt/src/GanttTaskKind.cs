/*
 * Names three task kinds: ordinary task, summary and milestone, with Task as the default.
 */
namespace DevExpress.Garsator.Gantt {
    public enum GanttTaskKind {
        Task,
        Summary,
        Milestone,
    }
}
