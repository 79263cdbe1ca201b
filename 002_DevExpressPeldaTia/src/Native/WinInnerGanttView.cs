/*
 * Fills a Gantt view's visible intervals with the timeline interval calculator, so Owner must be a
 * TimelineView or the cast throws.
 */
using DevExpress.PeldaTia;
using System;

namespace DevExpress.PeldaTia.Native {
	public class WinInnerGanttView : InnerGanttView {
		public WinInnerGanttView(IInnerSchedulerViewOwner owner, IGanttViewProperties properties)
			: base(owner, properties) {
		}
		protected internal override void PopulateVisibleIntervalsCore(DateTime date) {
			TimelineVisibleIntervalCalculator calculator = new TimelineVisibleIntervalCalculator((TimelineView)Owner, date);
			calculator.PopulateVisibleIntervals(InnerVisibleIntervals);
		}
	}
}
