/*
 * Splits a date range into consecutive timescale ticks. The public method validates its arguments
 * eagerly, then hands off to a lazy iterator that starts at the tick holding the range start and
 * steps tick by tick.
 */
using System.Collections.Generic;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
namespace DevExpress.Garsator.Gantt.Native {
	static class TimescaleCalculator
	{
		public static IEnumerable<DateTimeRange> CalculateTimescaleRanges(this GanttView view, TimescaleRuler timescale, DateTimeRange wholeRange)
		{
			if (timescale == null)
				throw new System.ArgumentNullException("timescale");
			if (!wholeRange.IsValid)
				throw new System.ArgumentException("wholeRange");
			if (wholeRange.IsEmpty)
				return EmptyArray<DateTimeRange>.Instance;
			return view.CalculateTicksImpl(timescale, wholeRange);
		}
		static IEnumerable<DateTimeRange> CalculateTicksImpl(this GanttView view, TimescaleRuler timescale, DateTimeRange wholeRange) {
			DateTimeRange currentRange = view.GetTimeRange(timescale, wholeRange.Start);
			// The second condition keeps a last tick that straddles the range end, so the range is
			// fully covered.
			while (currentRange.End <= wholeRange.End || currentRange.Contains(wholeRange.End, false)) {
				yield return currentRange;
				// No tick can follow one that ends at DateTime.MaxValue.
				if (currentRange.End == System.DateTime.MaxValue)
					yield break;
				currentRange = view.GetNextTimeRange(timescale, currentRange);
			}
		}
	}
}
