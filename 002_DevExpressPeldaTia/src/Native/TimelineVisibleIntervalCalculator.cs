/*
 * Fills a time-scale interval collection with the intervals a timeline view shows, starting from
 * the collection's scale floor of a given date. Without view info, it adds one zero-length
 * interval at that floor. With view info, TimeScaleLevelsCalculator produces as many base-level
 * intervals as the preliminary layout counts as visible.
 */
using System;
using DevExpress.Utils;
using DevExpress.PeldaTia.Drawing;
namespace DevExpress.PeldaTia.Native {
	public class TimelineVisibleIntervalCalculator {
		public TimelineVisibleIntervalCalculator(TimelineView view, DateTime startDate) {
			Guard.ArgumentNotNull(view, "view");
			View = view;
			StartDate = startDate;
		}
		TimelineView View { get; set; }
		DateTime StartDate { get; set; }
		public void PopulateVisibleIntervals(TimeScaleIntervalCollection visibleInterval) {
			TimeScale visibleIntervalScale = visibleInterval.Scale;
			int visibleCount = 1;
			DateTime baseFloor = visibleIntervalScale.Floor(StartDate);
			// This fallback stays in use when the view has no ViewInfo yet: one zero-length
			// interval at the floored start, with visibleCount left at 1.
			TimeIntervalCollection baseLevelIntervals = new TimeIntervalCollection() { new TimeInterval(baseFloor, TimeSpan.Zero) };
			TimelineViewInfo viewInfo = View.ViewInfo;
			if (viewInfo != null) {
				visibleCount = viewInfo.PreliminaryLayoutResult.VisibleIntervalsCount;
				TimeScaleLevelsCalculator visibleIntervalsCalculator = new TimeScaleLevelsCalculator();
				baseLevelIntervals = visibleIntervalsCalculator.CalculateBaseLevelIntervals(View.Scales, View.ActualScales, baseFloor, visibleCount);
			}
			// Each result interval is added through Clone(false) rather than by reference.
			for (int i = 0; i < baseLevelIntervals.Count; i++)
				visibleInterval.Add(baseLevelIntervals[i].Clone(false));
		}
	}
}
