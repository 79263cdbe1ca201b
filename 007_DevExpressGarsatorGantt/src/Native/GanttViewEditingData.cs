using System.Collections.Generic;

namespace DevExpress.Garsator.Gantt.Native {
	/// <summary>
	/// The nodes whose dates are to be scheduled. With All, both lists are null and every task is
	/// scheduled; with Lists, the nodes are collected as requests arrive.
	/// </summary>
	sealed class ScheduleActionData {
		public static ScheduleActionData All => new ScheduleActionData(null, null);
		public static ScheduleActionData Lists() => new ScheduleActionData(new HashSet<GanttNode>(), new HashSet<GanttNode>());
		ScheduleActionData(HashSet<GanttNode> nodesToSchedule, HashSet<GanttNode> nodesToScheduleDependentNodes) {
			NodesToSchedule = nodesToSchedule;
			NodesToScheduleDependentNodes = nodesToScheduleDependentNodes;
		}
		public bool ScheduleAll => NodesToSchedule == null;
		/// <summary>Nodes whose own dates are scheduled from their predecessors.</summary>
		public HashSet<GanttNode> NodesToSchedule { get; }
		/// <summary>Nodes whose successors are scheduled.</summary>
		public HashSet<GanttNode> NodesToScheduleDependentNodes { get; }
	}
	/// <summary>
	/// One postponed delete-and-schedule request: the nodes to delete, then what to schedule.
	/// </summary>
	sealed class DeleteAndScheduleActionData {
		public DeleteAndScheduleActionData(ScheduleActionData scheduleData, HashSet<GanttNode> nodesToDelete) {
			ScheduleData = scheduleData;
			NodesToDelete = nodesToDelete;
		}
		public ScheduleActionData ScheduleData { get; }
		public HashSet<GanttNode> NodesToDelete { get; }
	}
}
