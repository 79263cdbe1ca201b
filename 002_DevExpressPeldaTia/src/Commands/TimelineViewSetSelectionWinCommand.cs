/*
 * Timeline variant of the selection command that keeps the current dates when the new selection
 * start is already on screen.
 */
using System;
using DevExpress.Utils;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia.Commands {
	public class TimelineViewSetSelectionWinCommand : SetSelectionCommand {
		public TimelineViewSetSelectionWinCommand(ISchedulerCommandTarget target, TimeInterval interval, Resource resource)
			: base(target, interval, resource) {
		}
		internal protected override bool ShouldChangeDate(TimeInterval interval) {
			InnerSchedulerViewBase innerView=InnerControl.ActiveView;
			TimeIntervalCollection visibleIntervals = innerView.InnerVisibleIntervals;
			if(visibleIntervals.Contains(new TimeInterval(interval.Start, TimeSpan.Zero)))
				return false;
			// Also keeps the dates when the start lies strictly between the first visible start
			// and the last visible end, such as in a gap between visible intervals.
			if(visibleIntervals.Count > 0 && visibleIntervals[0].Start < interval.Start && visibleIntervals[visibleIntervals.Count - 1].End > interval.Start)
				return false;
			return base.ShouldChangeDate(interval);
		}
	}
}
