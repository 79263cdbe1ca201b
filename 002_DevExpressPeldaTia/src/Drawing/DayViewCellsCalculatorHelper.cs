using System;

namespace DevExpress.PeldaTia.Drawing {
	#region DayViewCellsCalculatorHelper
	/// <summary>What the day view's cells are laid out with.</summary>
	public static class DayViewCellsCalculatorHelper {
		/// <summary>
		/// The span of the day with its ends moved out to whole rows of the scale (from midnight);
		/// in visible-time snap mode the rows start at the span's own start, so it is kept as it is.
		/// </summary>
		public static TimeOfDayInterval CreateAlignedVisibleTime(TimeOfDayInterval visibleTime, TimeSpan scale, bool visibleTimeSnapMode) {
			if (visibleTimeSnapMode || scale <= TimeSpan.Zero)
				return visibleTime;
			TimeSpan start = TimeSpan.FromTicks(visibleTime.Start.Ticks / scale.Ticks * scale.Ticks);
			TimeSpan end = TimeSpan.FromTicks((visibleTime.End.Ticks + scale.Ticks - 1) / scale.Ticks * scale.Ticks);
			return new TimeOfDayInterval(start, end);
		}
	}
	#endregion
}
