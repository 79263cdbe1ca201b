/*
 * Places appointments into rows, filling the first free one. Each row is a list of intervals in
 * busyIntervals. A new appointment goes into the first row whose last interval ends by its start;
 * otherwise a new row is opened, unless the row count already exceeds maxIndex.
 * CalculatePreliminaryAppointmentIndexes is called once per appointment of a group.
 * CalculateFinalAppointmentsIndexes then writes the group's highest row index onto a range of view
 * infos.
 */
using System;
using System.Collections.Generic;
using System.Threading;
namespace DevExpress.PeldaTia.Drawing {
	#region MonthViewAppointmentPositionsCalculator
	class MonthViewAppointmentPositionsCalculator {
		/// <summary>
		/// Rows keyed 0, 1, 2… in the order they are opened. Each list holds the intervals placed
		/// in that row, and only its last entry takes part in the overlap test.
		/// </summary>
		readonly Dictionary<int, IList<TimeInterval>> busyIntervals;
		public MonthViewAppointmentPositionsCalculator() {
			this.busyIntervals = new Dictionary<int, IList<TimeInterval>>();
		}
		protected Dictionary<int, IList<TimeInterval>> BusyIntervals { get { return busyIntervals; } }
		public void CalculatePreliminaryAppointmentIndexes(AppointmentIntermediateViewInfo viewInfo, int maxIndex, CancellationToken token) {
			viewInfo.FirstIndexPosition = FindFirstIndexPosition(viewInfo, maxIndex, token);
		}
		public virtual void CalculateFinalAppointmentsIndexes(AppointmentIntermediateViewInfoCollection viewInfos, int start, int end) {
			// Read after the group's preliminary calls, so it reflects every row the group opened;
			// three rows give 2.
			int maxIndex = BusyIntervals.Count - 1;
			for (int i = start; i < end; i++) {
				AppointmentIntermediateViewInfo viewInfo = viewInfos[i];
				viewInfo.LastIndexPosition = viewInfo.FirstIndexPosition;
				viewInfo.MaxIndexInGroup = maxIndex;
			}
		}
		/// <summary>
		/// Returns the chosen row, or the current row count when nothing was placed (cancellation,
		/// or no free row once the rows number more than maxIndex).
		/// </summary>
		int FindFirstIndexPosition(AppointmentIntermediateViewInfo viewInfo, int maxIndex, CancellationToken token) {
			TimeInterval interval = viewInfo.Interval;
			DateTime start = interval.Start;
			DateTime end = interval.End;
			int intervalsCount = BusyIntervals.Count;
			for (int i = 0; i < intervalsCount; i++) {
				// Returns the row count without recording the interval.
				if (token.IsCancellationRequested)
					return intervalsCount;
				IList<TimeInterval> intervals = BusyIntervals[i];
				TimeInterval comparable = intervals[intervals.Count - 1];
				DateTime currentEnd = comparable.End;
				// Say a row's last interval ends at 10:00. 10:00–11:00 fits and stretches that
				// interval to 11:00; 10:30–11:00 fits as a new entry. A zero-length 10:00–10:00
				// does not fit and moves on to the next row.
				if (start >= currentEnd && !(start == currentEnd && start == end)) {
					if (start > currentEnd)
						intervals.Add(new TimeInterval(start, end));
					else
						comparable.End = end;
					return i;
				}
			}
			// With maxIndex 2, rows 0 to 2 may exist. Here a fourth unplaced appointment gets 3
			// and no row is opened; with only two rows it would have opened row 2.
			if (intervalsCount > maxIndex)
				return intervalsCount;
			IList<TimeInterval> intervalCollection = new List<TimeInterval>();
			intervalCollection.Add(new TimeInterval(start, end));
			BusyIntervals.Add(intervalsCount, intervalCollection);
			return intervalsCount;
		}
	}
	#endregion
}
