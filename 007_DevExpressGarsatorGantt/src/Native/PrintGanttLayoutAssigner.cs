/*
 * A Gantt print layout assigner that reports unbounded maximum available width, exposed as one
 * shared static instance.
 */
using System;
using DevExpress.Garsator.Grid;
namespace DevExpress.Garsator.Gantt.Native {
	sealed class PrintGanttLayoutAssigner : PrintLayoutAssigner {
		public static readonly PrintGanttLayoutAssigner PrintGanttPrinting = new PrintGanttLayoutAssigner();
		public override double GetMaxAvailableWidth(DataViewBase view) {
			return Double.PositiveInfinity;
		}
	}
}
