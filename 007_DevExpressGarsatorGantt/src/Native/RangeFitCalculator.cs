/*
 * Fits a date range into the chart width by setting the timescale and then scrolling so the range
 * starts one margin from the left edge. Calculate creates a one-shot instance. FitRange applies
 * the fit up to three times and checks after each pass whether both ends of the range land exactly
 * one margin inside the visible edges. If no pass succeeds, it applies the fit once more without
 * checking. Durations are measured in both working and calendar time, and the scale keeps its
 * current value when the range is too short to measure.
 */
using System;
using DevExpress.Mvvm;
namespace DevExpress.Garsator.Gantt.Native {
	internal class RangeFitCalculator {
		readonly GanttView view;
		readonly Action<Func<DateTime>> updateScale;
		readonly double margin;
		public static void Calculate(GanttView view, Action<Func<DateTime>> updateScale, DateTimeRange range, double margin) {
			new RangeFitCalculator(view, updateScale, margin).FitRange(range);
		}
		double ChartWidth { get { return view.ChartWidth; } }
		TimeSpan Scale { get { return view.TimescaleController.Scale; } set { view.TimescaleController.Scale = value; } }
		RangeFitCalculator(GanttView view, Action<Func<DateTime>> updateScale, double margin) {
			this.view = view;
			this.updateScale = updateScale;
			this.margin = margin;
		}
		void FitRange(DateTimeRange range) {
			if(TryFitRange(range))
				return;
			if(TryFitRange(range))
				return;
			if(TryFitRange(range))
				return;
			else
				FitRangeCore(range);
		}
		class Duration {
			public static Duration FromRange(DateTimeRange range, double chartWidth, GanttView view) {
				return FromRange(range.Start, range.End, chartWidth, view);
			}
			/// <summary>
			/// A duration with fewer ticks than the chart has width units would scale to under one
			/// tick per unit, so it counts as zero. For example, a width of 800 and a 500-tick
			/// range normalize to zero.
			/// </summary>
			static TimeSpan Normalize(TimeSpan duration, double chartWidth) {
				if(duration.Ticks < (long)chartWidth)
					return TimeSpan.Zero;
				else
					return duration;
			}
			public static Duration FromRange(DateTime start, DateTime end, double chartWidth, GanttView view) {
				return new Duration(Normalize(view.Duration(start, end), chartWidth), Normalize(end - start, chartWidth));
			}
			public TimeSpan WorkingDuration { get; private set; }
			public TimeSpan CalendarDuration { get; private set; }
			Duration(TimeSpan workingDuration, TimeSpan calendarDuration) {
				this.WorkingDuration = workingDuration;
				this.CalendarDuration = calendarDuration;
			}
			/// <summary>
			/// Prefers the working duration and falls back to the calendar duration when the
			/// working one is zero. When the calendar duration is zero, fallback is used.
			/// </summary>
			public TResult Return<TResult>(Func<TimeSpan, TResult> getDuration, Func<TResult> fallback) {
				if(CalendarDuration == TimeSpan.Zero)
					return fallback();
				if(WorkingDuration == TimeSpan.Zero)
					return getDuration(CalendarDuration);
				return getDuration(WorkingDuration);
			}
			public bool IsAnyZero {
				get { return CalendarDuration == TimeSpan.Zero || WorkingDuration == TimeSpan.Zero; }
			}
		}
		/// <summary>
		/// Used when the range touches the start or end of the calendar. The scale comes from the
		/// span between the extreme date and the other end of the range, spread over ChartWidth
		/// minus margin. If the range itself is unmeasurable, that span is spread over half the
		/// chart instead, and an unmeasurable span keeps the current Scale.
		/// </summary>
		TimeSpan CalculateExtremeScale(DateTime start, DateTime end, Duration rangeDuration, double margin) {
			double screenLength = ChartWidth - margin;
			var durationFromExtreme = Duration.FromRange(start, end, screenLength, view);
			return rangeDuration.Return(_ => durationFromExtreme.Return(x => x.MultiplyExact(1 / screenLength), () => Scale),
										() => durationFromExtreme.Return(x => x.MultiplyExact(1 / (ChartWidth / 2)), () => Scale));
		}
		TimeSpan GetScale(DateTimeRange range, Duration rangeDuration, double desiredMargin, double actualMargin) {
			if(view.IsStartOfCalendar(range.Start, actualMargin))
				return CalculateExtremeScale(DateTimeExtensions.MinSupportedDate, range.End, rangeDuration, desiredMargin);
			if(view.IsEndOfCalendar(range.End, actualMargin))
				return CalculateExtremeScale(range.Start, DateTimeExtensions.MaxSupportedDate, rangeDuration, desiredMargin);
			// The normal case divides the duration by the width left after both margins. With
			// ChartWidth 1000, margins of 50 and 50 and a working duration of 9 days, the scale is
			// 9 days / 900 = 14.4 minutes per unit.
			return rangeDuration.Return(x => x.MultiplyExact(1 / (ChartWidth - desiredMargin - actualMargin)), () => Scale);
		}
		void FitRangeCore(DateTimeRange range) {
			var duration = Duration.FromRange(range, this.ChartWidth - 2 * this.margin, view);
			// A range with any unmeasurable duration starts at the chart's center instead of one
			// margin from the left edge.
			double actualMargin = duration.IsAnyZero ?  (ChartWidth / 2) : margin;
			this.Scale = GetScale(range, duration, this.margin, actualMargin);
			// updateScale receives a callback that computes the new first visible date: the range
			// start moved left by the actual margin in screen units.
			updateScale(() => view.AddScreenOffset(range.Start, -actualMargin));
		}
		bool EqualsOnScreen(DateTime start, DateTime end) {
			// Rounds the on-screen distance between the two dates and requires it to equal margin
			// exactly.
			return Math.Round(view.DateTimeToScreenOffset(start, end)) == margin;
		}
		bool TryFitRange(DateTimeRange range) {
			FitRangeCore(range);
			return EqualsOnScreen(range.Start, view.FirstVisibleDate) && EqualsOnScreen(view.LastVisibleDate(), range.End);
		}
	}
}
