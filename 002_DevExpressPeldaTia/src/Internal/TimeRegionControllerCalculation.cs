/*
 * Lays out time regions over the cells of one scheduler cell container and produces
 * TimeRegionViewInfo entries with first and last cell indexes. The base class filters regions by
 * resource and expands each into concrete intervals. It keeps the intervals that overlap the
 * container, rounds each overlap to what the view can show, and records the covering cells. Each
 * view subclass changes how intervals are expanded or rounded: whole days for month, week and
 * year, time-scale steps for the timeline, and aligned time of day for day columns.
 */
namespace DevExpress.PeldaTia.Internal {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using DevExpress.Utils.Extensions;
	using DevExpress.PeldaTia.Drawing;
	using DevExpress.PeldaTia.Native;


	abstract class TimeRegionCalculatorBase {
		public TimeRegionCalculatorBase(SchedulerViewCellContainer cellContainer, TimeZoneHelper timeZoneHelper) {
			this.CellContainer = cellContainer;
			this.TimeZoneHelper = timeZoneHelper;
		}

		protected SchedulerViewCellContainer CellContainer { get; }

		protected virtual TimeInterval CellContainerInterval {
			get { return this.CellContainer.Interval; }
		}

		protected TimeZoneHelper TimeZoneHelper { get; }

		/// <summary>
		/// Appends to timeRegionInfos without clearing it. A region applies when it lists no
		/// resources, when the container has the empty resource, or when it lists the container's
		/// resource. ColorIndex is 1 for editable regions and 0 otherwise. One region can add
		/// several entries, one per interval that lays out.
		/// </summary>
		public void CalculateTo(IList<TimeRegion> timeRegions, List<TimeRegionViewInfo> timeRegionInfos) {
			foreach (TimeRegion timeRegion in timeRegions) {
				if ((timeRegion.ResourceIds.Count <= 0 || this.CellContainer.Resource.Id == EmptyResourceId.Id || timeRegion.ResourceIds.Contains(this.CellContainer.Resource.Id))) {
					foreach (TimeInterval timeRegionInterval in this.CalculateIntervals(timeRegion)) {
						if (this.CellContainerInterval.IntersectsWithExcludingBounds(timeRegionInterval)) {
							TimeRegionViewInfo timeRegionInfo = new TimeRegionViewInfo(timeRegion);
							timeRegionInfo.ColorIndex = timeRegion.Editable ? 1 : 0;
							if (this.Layout(timeRegionInterval, timeRegionInfo)) {
								timeRegionInfos.Add(timeRegionInfo);
							}
						}
					}
				}
			}
		}

		protected virtual IEnumerable<TimeInterval> CalculateIntervals(TimeRegion timeRegion) {
			return TimeRegionIntervalsCalculator.Calculate(timeRegion, this.CellContainerInterval, this.TimeZoneHelper);
		}

		protected virtual bool Layout(TimeInterval timeRegionInterval, TimeRegionViewInfo timeRegionInfo) {
			// Clips to the container, rounds, then finds the covering cells by binary search. An
			// entry is kept only when both indexes are zero or more.
			TimeInterval intersection = this.CellContainerInterval.Intersect(timeRegionInterval);
			intersection = this.RoundInterval(intersection);
			if (TimeInterval.IsEmpty(intersection))
				return false;

			timeRegionInfo.FirstCellIndex = this.CellContainer.Cells.BinarySearchStartDate(intersection.Start);
			timeRegionInfo.LastCellIndex = this.CellContainer.Cells.BinarySearchEndDate(intersection.End);
			timeRegionInfo.Interval = intersection;
			return timeRegionInfo.FirstCellIndex >= 0 && timeRegionInfo.LastCellIndex >= 0;
		}

		/// <summary>
		/// Each view snaps the clipped interval to its own cell grid; an empty result makes Layout
		/// drop the entry.
		/// </summary>
		protected abstract TimeInterval RoundInterval(TimeInterval actualInterval);
	}

	class MonthViewTimeRegionCalculator : TimeRegionCalculatorBase {
		public MonthViewTimeRegionCalculator(SchedulerViewCellContainer cellContainer, TimeZoneHelper timeZoneHelper)
			: base(cellContainer, timeZoneHelper) {
		}

		/// <summary>
		/// When set, intervals are split with the splitOnSunday rule of
		/// TimeRegionIntervalsCalculator before layout.
		/// </summary>
		public bool CompressWeekEnd { get; set; }

		protected override IEnumerable<TimeInterval> CalculateIntervals(TimeRegion timeRegion) {
			return TimeRegionIntervalsCalculator.Calculate(timeRegion, this.CellContainerInterval, this.TimeZoneHelper, this.CompressWeekEnd);
		}

		/// <summary>
		/// Snaps outward to whole days, so 10:00 to 14:00 on one day becomes that day's midnight to
		/// the next midnight.
		/// </summary>
		protected override TimeInterval RoundInterval(TimeInterval interval) {
			TimeScale scale = new TimeScaleDay();
			return new TimeInterval(scale.Floor(interval.Start), scale.Ceil(interval.End));
		}
	}
	class WeekViewTimeRegionCalculator : TimeRegionCalculatorBase {
		public WeekViewTimeRegionCalculator(SchedulerViewCellContainer cellContainer, TimeZoneHelper timeZoneHelper)
			: base(cellContainer, timeZoneHelper) {
		}

		/// <summary>
		/// Replaces the region's intervals with the full intervals of the cells they overlap.
		/// Touching only at a boundary does not count, and the break adds each cell at most once
		/// even when several intervals overlap it.
		/// </summary>
		protected override IEnumerable<TimeInterval> CalculateIntervals(TimeRegion timeRegion) {
			List<TimeInterval> result = new List<TimeInterval>();
			var intervals = TimeRegionIntervalsCalculator.Calculate(timeRegion, this.CellContainerInterval, this.TimeZoneHelper).ToList();

			foreach (ITimeCell cell in this.CellContainer.Cells) {
				foreach (TimeInterval interval in intervals) {
					if (interval.IntersectsWithExcludingBounds(cell.Interval)) {
						result.Add(cell.Interval);
						break;
					}
				}
			}

			return result;
		}

		protected override TimeInterval RoundInterval(TimeInterval interval) {
			TimeScale scale = new TimeScaleDay();
			return new TimeInterval(scale.Floor(interval.Start), scale.Ceil(interval.End));
		}
	}
	class YearViewTimeRegionCalculator : MonthViewTimeRegionCalculator {
		/// <summary>
		/// Without out-of-scope days, intervals are clipped to the month that holds the middle of
		/// the container interval. The clip runs from that month's first day to one day after the
		/// value GetEndOfMonth returns.
		/// </summary>
		public YearViewTimeRegionCalculator(YearHorizontalMonthViewInfo cellContainer, TimeZoneHelper timeZoneHelper)
			: base(cellContainer, timeZoneHelper) {
			if (cellContainer.CanShowOutOfScopeDays)
				this.Interval = cellContainer.Interval;
			else {
				DateTime middle = DateTimeHelper.CalcMiddleOfInterval(cellContainer.Interval);
				this.Interval = new TimeInterval(DateTimeHelper.GetBeginOfMonth(middle), DateTimeHelper.GetEndOfMonth(middle).AddDays(1));
			}
		}
		TimeInterval Interval { get; set; }

		protected override IEnumerable<TimeInterval> CalculateIntervals(TimeRegion timeRegion) {
			return TimeRegionIntervalsCalculator
				.Calculate(timeRegion, this.CellContainerInterval, this.TimeZoneHelper, this.CompressWeekEnd)
				.Select(x => x.Intersect(this.Interval))
				.Where(x => x.Duration.Ticks > 0);
		}
	}
	class TimelineViewTimeRegionCalculator : TimeRegionCalculatorBase {
		public TimelineViewTimeRegionCalculator(SchedulerViewCellContainer cellContainer, TimeZoneHelper timeZoneHelper)
			: base(cellContainer, timeZoneHelper) {
		}
		public TimeScale TimeScale { get; set; }

		protected override IEnumerable<TimeInterval> CalculateIntervals(TimeRegion timeRegion) {
			return TimeRegionIntervalsCalculator.Calculate(timeRegion, this.CellContainerInterval, this.TimeZoneHelper);
		}

		/// <summary>
		/// Floors the start and ceils the end to the time scale. While the tick after the start is
		/// hidden, the start moves forward one unit, and while the tick before the end is hidden,
		/// the end moves back. If nothing visible remains, start reaches or passes end and Empty is
		/// returned, so no entry is made.
		/// </summary>
		protected override TimeInterval RoundInterval(TimeInterval interval) {
			DateTime start = this.TimeScale.Floor(interval.Start);
			while (!this.TimeScale.IsDateVisible(start.AddTicks(1L)))
				start = this.TimeScale.Ceil(start.AddTicks(1L));

			DateTime end = this.TimeScale.Ceil(interval.End);
			while (!this.TimeScale.IsDateVisible(end.AddTicks(-1L)))
				end = this.TimeScale.Floor(end.AddTicks(-1L));

			if (start >= end)
				return TimeInterval.Empty;
			return new TimeInterval(start, end);
		}
	}

	class DayViewTimeRegionCalculator : TimeRegionCalculatorBase {
		public DayViewTimeRegionCalculator(SchedulerViewCellContainer cellContainer, TimeZoneHelper timeZoneHelper)
			: base(cellContainer, timeZoneHelper) {
		}

		public TimeSpan TimeScale { get; set; }
		public bool VisibleTimeSnapMode { get; set; }

		protected override TimeInterval CellContainerInterval {
			// Day columns use ActualInterval, so the container must be a DayViewColumn for this
			// cast.
			get { return ((DayViewColumn)this.CellContainer).ActualInterval; }
		}

		protected override TimeInterval RoundInterval(TimeInterval actualInterval) {
			// Aligns the time of day to the TimeScale step, following VisibleTimeSnapMode, and
			// places the result back on the start's date.
			TimeOfDayInterval result = DayViewCellsCalculatorHelper.CreateAlignedVisibleTime(actualInterval.ToTimeOfDayInterval(), this.TimeScale, this.VisibleTimeSnapMode);
			return actualInterval = result.ToTimeInterval(actualInterval.Start.Date);
		}
	}


}
