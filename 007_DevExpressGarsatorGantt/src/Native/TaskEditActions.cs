/*
 * Describes which interactive edits are enabled for a task: moving the start, changing duration or
 * progress, drawing links, link thumbs on either side and creating tasks. The private constructor
 * means instances come only from the factory methods.
 */
namespace DevExpress.Garsator.Gantt.Native {
    class TaskEditActions {
        public bool StartDate { get; set; }
        public bool Duration { get; set; }
        public bool Progress { get; set; }
        public bool NewConnection { get; set; }
        public ConnectorThumbKind Successors { get; set; }
        public ConnectorThumbKind Predecessors { get; set; }
        public bool NewTask { get; set; }

        /// <summary>
        /// NewConnection on its own does not count. Example: PredecessorsOnly(0) sets
        /// NewConnection, but Links is 0, so Something is false.
        /// </summary>
        public bool Something => Duration || Progress || StartDate || NewTask || Links != 0;

        /// <summary>
        /// Thumb kinds from both sides are combined by bitwise OR, so Links is nonzero whenever
        /// either side has one.
        /// </summary>
        public ConnectorThumbKind Links => Successors | Predecessors;

        TaskEditActions() {
        }

        public static TaskEditActions SuccessorsOnly(ConnectorThumbKind successors) {
            return new TaskEditActions() { Successors = successors };
        }

        public static TaskEditActions None() {
            return new TaskEditActions();
        }

        public static TaskEditActions ProgressOnly() {
            return new TaskEditActions() { Progress = true };
        }

        public static TaskEditActions StartDateOnly() {
            return new TaskEditActions() { StartDate = true };
        }

        public static TaskEditActions DurationOnly() {
            return new TaskEditActions() { Duration = true };
        }

        public static TaskEditActions PredecessorsOnly(ConnectorThumbKind predecessors) {
            // Predecessor thumbs and new-task creation also turn on NewConnection, while
            // SuccessorsOnly leaves it off.
            return new TaskEditActions() { Predecessors = predecessors, NewConnection = true };
        }

        public static TaskEditActions NewTaskOnly() {
            return new TaskEditActions() { NewTask = true, NewConnection = true };
        }

        public static TaskEditActions Task(bool startDate, bool duration, bool progress, bool successors) {
            // When successors is true, the thumbs at both ends are enabled.
            return new TaskEditActions() { StartDate = startDate, Duration = duration, Progress = progress, NewConnection = true, Successors = successors ? ConnectorThumbKind.Both : 0 };
        }
    }
}
