/*
 * Turns the preliminary layout's cell containers into plain intervals and resource or category
 * intervals. It also cuts an appointment's time into steps that a derived class sizes, keeping
 * only the steps inside the visible time.
 */
namespace DevExpress.PeldaTia.Internal {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using DevExpress.Utils;
	using DevExpress.PeldaTia.Drawing;
	using DevExpress.PeldaTia.Native;


	public abstract class IntervalLayoutContextBase : LayoutContextBase {
		/// <summary>
		/// Gives the first step for the visible interval; the snapping loop then moves its start
		/// forward by its own duration.
		/// </summary>
		protected abstract TimeInterval CalculateStepInterval(TimeInterval viewInterval);

		protected IntervalLayoutContextBase(SchedulerViewBase view) : base(view) { }

		protected override IEnumerable<IntervalObject> GetViewBasedIntervalResources() {
			foreach(SchedulerViewCellContainer column in ViewInfo.PreliminaryLayoutResult.CellContainers) {
				if(column.ResourceCategory != null)
					yield return new IntervalCategory(column.Interval, column.ResourceCategory);
				else
					yield return new IntervalResource(column.Interval, column.Resource);
			}
		}

		protected override IEnumerable<TimeIntervalWrapper> GetViewBasedIntervals() {
			// Filled in full before the first yield, so an interval shared by several resource
			// columns comes out once.
			HashSet<TimeIntervalWrapper> result = new HashSet<TimeIntervalWrapper>();
			foreach(SchedulerViewCellContainer column in ViewInfo.PreliminaryLayoutResult.CellContainers)
				result.Add(new TimeIntervalWrapper(column.Interval));

			foreach(TimeIntervalWrapper res in result)
				yield return res;
		}

		protected override IEnumerable<TimeInterval> SnapAppointmentIntervalToViewBasedBounds(TimeInterval interval) {
			var viewInterval = GetViewActualVisibleTime();
			if(!interval.IntersectsWithExcludingBoundsEx(viewInterval))
				yield break;

			TimeInterval step = CalculateStepInterval(viewInterval);
			while(step.End <= viewInterval.End) {
				if(step.IntersectsWithExcludingBoundsEx(interval)
					&& step.IntersectsWithExcludingBoundsEx(viewInterval))
					yield return step.Clone(false);
				// Stops once the appointment ends inside this step, so later steps are never
				// tried.
				if(interval.End <= step.End)
					yield break;

				step.Start = step.Start.Add(step.Duration);
			}
		}
	}
}
