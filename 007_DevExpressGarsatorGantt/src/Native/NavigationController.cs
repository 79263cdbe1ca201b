/*
 * Keeps a Gantt chart's horizontal navigation consistent: the whole scrollable date range, the
 * chart's pixel offset and its first visible date. Data range changes, scroll-bar moves, width
 * changes, zoom and fit requests all lead into SynchronizeRange. It rebuilds the whole range from
 * data, side margins and extensions, resizes the chart extent, then realigns offset and date.
 * While the controller writes offset or date, updateLocker is held, so the view's change callbacks
 * routed through DoRangeUpdateAction are skipped. rangeMinExtension and rangeMaxExtension are
 * pixel extensions that let scrolling run past the data, and the scroll methods grow or fold them
 * back.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Garsator.Core;
using System;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace DevExpress.Garsator.Gantt.Native {
	internal class NavigationController {
		/// <summary>
		/// ZoomIn divides Zoom by this and ZoomOut multiplies by it, so a 60-minute zoom becomes 40
		/// minutes on ZoomIn, before ZoomRange limits it.
		/// </summary>
		const double zoomStep = 1.5;
		readonly GanttView view;
		readonly Locker updateLocker = new Locker(), editLocker = new Locker();
		/// <summary>
		/// False when the whole range could not be built from data; navigation is then disabled and
		/// first visible dates pass through uncoerced.
		/// </summary>
		bool isValidRange;
		/// <summary>
		/// Set when FirstVisibleDate changes from outside; while true the FirstVisibleDate setter
		/// below does nothing, so recalculation cannot overwrite that date until a scroll, zoom or
		/// offset change clears the flag.
		/// </summary>
		bool isUserDefinedFirstVisibleDate;
		DateTimeRange dataRange;
		/// <summary>
		/// Stands in for an invalid DataRange while a new task is edited, so the chart still has a
		/// range to scroll.
		/// </summary>
		DateTimeRange newTaskRange;
		/// <summary>
		/// Measured in screen pixels and turned into time through Scale only when the whole range
		/// is built.
		/// </summary>
		double rangeMinExtension, rangeMaxExtension;

		/// <summary>
		/// Extent minus viewport width; negative when the chart is narrower than the view, which is
		/// why CalculateChartOffset clamps the maximum at 0.
		/// </summary>
		double ScrollBarMax { get { return view.ChartExtent - view.ChartWidth; } }
		internal DateTimeRange VisibleRange { get { return new DateTimeRange(FirstVisibleDate, view.LastVisibleDate()); } }
		TimeSpan Scale { get { return view.TimescaleController.Scale; } }
		public bool CanPerformNavigation { get { return isValidRange; } }

		/// <summary>
		/// An invalid range collapses to a zero-length range at the current first visible date.
		/// </summary>
		void SetWholeRange(DateTimeRange newRange) {
			isValidRange = newRange.IsValid;
			ActualWholeRange = isValidRange ? newRange : new DateTimeRange(FirstVisibleDate, FirstVisibleDate);
		}
		public DateTimeRange ActualWholeRange { get; private set; }

		public NavigationController(GanttView view) {
			this.view = view;
		}

		public void Initialize() {
			SetWholeRange(DateTimeRangeExtensions.InvalidRange);
			ResetNewTaskRange();
			view.UpdateDurationCalculator();
			view.TimescaleController.UpdateTimescales();
			view.UpdateDurations();
		}

		void DoRangeUpdateAction(Action updateAction) {
			updateLocker.DoIfNotLocked(updateAction);
		}
		void ResetUserDefinedFirstVisibleDate() {
			isUserDefinedFirstVisibleDate = false;
		}
		public void FirstVisibleDateChanged() {
			DoRangeUpdateAction(() => {
				isUserDefinedFirstVisibleDate = true;
				updateLocker.DoLockedAction(() => SetChartOffsetByDate(FirstVisibleDate));
				UpdateMarkedTimeIntervals();
			});
		}
		/// <summary>
		/// Coercion applies only outside the controller's own writes; the date is clamped between
		/// the whole range start and the date ScrollBarMax pixels later, then pulled back from the
		/// calendar end.
		/// </summary>
		public DateTime CoerceFirstVisibleDate(DateTime firstVisibleDate) {
			if(!isValidRange || updateLocker.IsLocked) return firstVisibleDate;
			DateTime lastDate = view.AddScreenOffset(ActualWholeRange.Start, ScrollBarMax);
			return CoerceFirstVisibleDateCore(firstVisibleDate.Max(ActualWholeRange.Start).Min(lastDate));
		}
		/// <summary>
		/// A null zoom point zooms around the chart centre, using the previous scale to find the
		/// date under it.
		/// </summary>
		public void ZoomChanged(TimeSpan previousScale) {
			DoRangeUpdateAction(() => UpdateScale(null, previousScale));
		}
		public void ScrollModeChanged() {
			SynchronizeRange(VisibleRangeUpdateMode.FirstVisibleDatePriority);
			UpdateMarkedTimeIntervals();
		}
		public void ScrollMarginChanged() {
			SynchronizeRange(VisibleRangeUpdateMode.ScrollBarPriority);
			UpdateMarkedTimeIntervals();
		}
		public void ChartOffsetChanged() {
			DoRangeUpdateAction(() => {
				ResetUserDefinedFirstVisibleDate();
				FirstVisibleDate = CalculateFirstVisibleDate(VisibleRangeUpdateMode.ScrollBarPriority);
				UpdateMarkedTimeIntervals();
			});
		}
		public void ChartWidthChanged() {
			DoRangeUpdateAction(() => {
				// Page mode keeps the first visible date; Content mode keeps the scroll-bar
				// position.
				SynchronizeRange(view.ScrollMode.Match(() => VisibleRangeUpdateMode.FirstVisibleDatePriority, () => VisibleRangeUpdateMode.ScrollBarPriority));
				UpdateMarkedTimeIntervals();
			});
		}
		/// <summary>
		/// Timescales are updated first so the start date and the new whole range use the new
		/// scale; the start date is computed before SynchronizeRange so a callback that sets
		/// extensions changes that range. Cleared caches force a full duration rebuild, otherwise a
		/// cheaper refresh runs.
		/// </summary>
		void UpdateScale(Func<DateTime> calculateStartDate, VisibleRangeUpdateMode visibleRangeUpdateMode) {
			ResetUserDefinedFirstVisibleDate();
			bool cachesCleared = view.TimescaleController.UpdateTimescales();
			DateTime newDate = calculateStartDate();
			SynchronizeRange(visibleRangeUpdateMode);
			ChartOffset = CalculateChartOffset(newDate);
			if(cachesCleared)
				view.UpdateDurations();
			else {
				view.TimescaleController.RefreshTimescales();
				view.RefreshLogicalToDisplay();
				view.TimescaleController.UpdateMarkedTimeIntervals();
			}
		}
		/// <summary>
		/// With an 800-pixel chart and no zoom point, x is 400: the date at 400 pixels under the
		/// old scale is found, and the new first date is 400 pixels before it at the new scale, so
		/// that date stays under the point.
		/// </summary>
		void UpdateScale(Point? zoomPoint, TimeSpan previousZoom) {
			double zoomPointX = zoomPoint.HasValue ? zoomPoint.Value.X : view.ChartWidth * 0.5;
			DateTime zoomDate = view.AddScreenOffset(FirstVisibleDate, zoomPointX, previousZoom);
			UpdateScale(() => view.AddScreenOffset(zoomDate, -zoomPointX), VisibleRangeUpdateMode.ScrollBarPriority);
		}
		TimeSpan CalculateScrollOffset() {
			return Scale.MultiplyExact(view.ScrollMargin);
		}
		/// <summary>
		/// Page mode leaves a chart width minus the scroll margin on each side; Content mode
		/// centres short data, e.g. 800 px at one minute per pixel with 200 minutes of data gives
		/// 300 minutes each side. Both are at least the scroll margin in time.
		/// </summary>
		TimeSpan CalculateSideMargin(DateTimeRange dataRange) {
			return view.ScrollMode.Match(
				() => Scale.MultiplyExact(view.ChartWidth - view.ScrollMargin),
				() => Scale.MultiplyExact(view.ChartWidth).Subtract(GetRangeDuration(dataRange)).MultiplyExact(0.5)
			).Max(CalculateScrollOffset());
		}
		/// <summary>
		/// ScrollBarPriority derives the date from the offset; the other mode keeps the current
		/// date but not before the whole range start.
		/// </summary>
		DateTime CalculateFirstVisibleDate(VisibleRangeUpdateMode updateMode) {
			switch(updateMode) {
				case VisibleRangeUpdateMode.ScrollBarPriority:
					return view.AddScreenOffset(ActualWholeRange.Start, ChartOffset);
				default:
					return ActualWholeRange.Start.Max(FirstVisibleDate);
			}
		}
		/// <summary>
		/// The result stays within 0 and max(0, ScrollBarMax).
		/// </summary>
		double CalculateChartOffset(DateTime firstVisibleDate) {
			double offset = view.DateTimeToScreen(CoerceFirstVisibleDateCore(firstVisibleDate), ActualWholeRange);
			double maxOffset = Math.Max(0, ScrollBarMax);
			return Math.Min(maxOffset, Math.Max(0, offset));
		}
		/// <summary>
		/// When the margined range reaches the calendar's start or end, it is rebuilt from that
		/// edge with at least one chart width of duration.
		/// </summary>
		DateTimeRange ApplySideMargin(DateTimeRange range) {
			DateTimeRange marginedRange = view.EnlargeRange(range, CalculateSideMargin(range)).Correct();
			var minDuration = Scale.MultiplyExact(view.ChartWidth).Max(view.Duration(marginedRange.Start, marginedRange.End));
			if(view.IsStartOfCalendar(marginedRange.Start, 1d))
				return new DateTimeRange(marginedRange.Start, view.AddDuration(marginedRange.Start, minDuration));
			if(view.IsEndOfCalendar(marginedRange.End, 1d))
				return new DateTimeRange(view.AddDuration(marginedRange.End, -minDuration), marginedRange.End);
			return marginedRange;
		}
		/// <summary>
		/// Data (or new-task) range plus side margins plus pixel extensions converted to time; an
		/// invalid range is returned unchanged.
		/// </summary>
		DateTimeRange CalculateWholeRange() {
			DateTimeRange range = ActualDataRange;
			if(range.IsValid) {
				range = ApplySideMargin(range);
				range = view.EnlargeRange(range, Scale.MultiplyExact(rangeMinExtension), Scale.MultiplyExact(rangeMaxExtension)).Correct();
			}
			return range;
		}
		void SynchronizeVisibleRange(VisibleRangeUpdateMode visibleRangeUpdateMode) {
			DateTime firstVisibleDate = CalculateFirstVisibleDate(visibleRangeUpdateMode);
			SetChartOffsetByDate(firstVisibleDate);
			FirstVisibleDate = firstVisibleDate;
		}
		/// <summary>
		/// Order matters: the extent depends on the new whole range, and ScrollBarMax on the
		/// extent, before offset and date are realigned.
		/// </summary>
		void SynchronizeRange(VisibleRangeUpdateMode visibleRangeUpdateMode) {
			updateLocker.DoLockedAction(() => {
				SetWholeRange(CalculateWholeRange());
				view.UpdateChartExtent(CalculateGanttAreaWidth());
				SynchronizeVisibleRange(visibleRangeUpdateMode);
				view.UpdateGanttRowsOffset();
			});
		}
		double CalculateGanttAreaWidth() {
			// Pixels equal duration divided by time per pixel.
			return GetRangeDuration(ActualWholeRange).Divide(Scale);
		}
		/// <summary>
		/// An explicit print range sets the width; otherwise the data width plus the print scroll
		/// margin on both sides.
		/// </summary>
		public double CalculateGanttAreaPrintWidth() {
			return view.PrintDateRange.Return(x => GetRangeDuration(x.Value).Divide(Scale), () => GetRangeDuration(ActualDataRange).Divide(Scale) + view.ActualPrintGanttAreaScrollMargin * 2);
		}
		public DateTime CalculateGanttAreaPrintFirstVisibleDate() {
			return view.PrintDateRange.Return(x => x.Value.Start, () => view.AddScreenOffset(ActualDataRange.Start, -view.ActualPrintGanttAreaScrollMargin).Correct());
		}
		TimeSpan GetRangeDuration(DateTimeRange range) {
			return view.Duration(range.Start, range.End);
		}
		/// <summary>
		/// The view's offset is written under the lock so ChartOffsetChanged is skipped, then the
		/// first visible date is derived from the new offset.
		/// </summary>
		double ChartOffset {
			get { return view.ChartOffset; }
			set {
				if(value == ChartOffset) return;
				updateLocker.DoLockedAction(() => view.UpdateChartOffset(value));
				FirstVisibleDate = CalculateFirstVisibleDate(VisibleRangeUpdateMode.ScrollBarPriority);
			}
		}
		void SetChartOffsetByDate(DateTime date) {
			view.UpdateChartOffset(CalculateChartOffset(date));
		}
		/// <summary>
		/// If the date one chart width later is the calendar end, the first date moves back so a
		/// full chart width still fits.
		/// </summary>
		DateTime CoerceFirstVisibleDateCore(DateTime firstVisibleDate) {
			firstVisibleDate = firstVisibleDate.Correct();
			DateTime lastVisibleDate = view.AddScreenOffset(firstVisibleDate, view.ChartWidth).Correct();
			if(view.IsEndOfCalendar(lastVisibleDate, 1d))
				return firstVisibleDate.Min(view.AddScreenOffset(lastVisibleDate, -view.ChartWidth).Correct());
			return firstVisibleDate;
		}
		/// <summary>
		/// The coerced value is written with SetCurrentValue under the lock, so
		/// CoerceFirstVisibleDate and FirstVisibleDateChanged pass it through.
		/// </summary>
		DateTime FirstVisibleDate {
			get { return view.FirstVisibleDate; }
			set {
				if(isUserDefinedFirstVisibleDate) return;
				var firstVisibleDate = CoerceFirstVisibleDateCore(value);
				updateLocker.DoLockedAction(() =>
					view.SetCurrentValue(GanttView.FirstVisibleDateProperty, firstVisibleDate));
			}
		}
		/// <summary>
		/// The lock makes ZoomChanged, raised by setting view.Zoom, do nothing, so the zoom is
		/// applied once.
		/// </summary>
		public void Zoom(double zoomFactor, Point? zoomPoint) {
			updateLocker.DoLockedAction(() => {
				var previousZoom = view.Zoom;
				view.Zoom = view.ZoomRange.LimitTimeSpan(view.Zoom.MultiplyExact(zoomFactor));
				UpdateScale(zoomPoint, previousZoom);
			});
		}
		public void ZoomIn(Point? zoomPoint) {
			Zoom(1 / zoomStep, zoomPoint);
		}
		public void ZoomOut(Point? zoomPoint) {
			Zoom(zoomStep, zoomPoint);
		}
		/// <summary>
		/// Extensions are cleared so the bare data range is fitted; the margin is rounded and kept
		/// within 0 and half the width minus one, e.g. width 300 and margin 200 give 149.
		/// </summary>
		public void FitDataToWidth(double margin) {
			if(!isValidRange || view.ChartWidth < 1) return;
			updateLocker.DoLockedAction(() => {
				ResetRangeExtensions();
				RangeFitCalculator.Calculate(view, getStartDate => UpdateScale(getStartDate, VisibleRangeUpdateMode.ScrollBarPriority), DataRange, Math.Round(Math.Max(0, Math.Min(margin, view.ChartWidth / 2 - 1))));
			});
		}
		/// <summary>
		/// Endpoints may come in either order. The callback sets the fitted start, then sizes
		/// extensions so the whole range covers the requested range, or the visible range if the
		/// start moved off it.
		/// </summary>
		public void FitRangeToWidth(DateTime rangeStart, DateTime rangeEnd) {
			if(view.ChartWidth < 1) return;
			updateLocker.DoLockedAction(() => {
				var range = new DateTimeRange(rangeStart.Min(rangeEnd).Correct(), rangeStart.Max(rangeEnd).Correct());
				RangeFitCalculator.Calculate(view, getStartDate => {
					UpdateScale(() => {
						FirstVisibleDate = getStartDate();
						UpdateRangeExtensions(true, () => view.Duration(FirstVisibleDate, range.Start) == TimeSpan.Zero ? range : VisibleRange);
						return FirstVisibleDate;
					}, VisibleRangeUpdateMode.FirstVisibleDatePriority);
				}, range, 0);
			});
		}
		/// <summary>
		/// Page mode puts the data start one scroll margin from the left edge; Content mode starts
		/// one side margin before the data.
		/// </summary>
		DateTime CalculateInitialDate() {
			if(!isValidRange) return ActualWholeRange.Start;
			return view.AddDuration(ActualDataRange.Start, view.ScrollMode.Match(() => CalculateScrollOffset(), () => CalculateSideMargin(ActualDataRange)).Negate());
		}
		public void ResetRange() {
			DataRange = DateTimeRangeExtensions.InvalidRange;
			SetWholeRange(DataRange);
		}
		public void BeginEdit() {
			editLocker.Lock();
		}
		public void EndEdit() {
			editLocker.Unlock();
		}
		public DateTimeRange DataRange {
			get { return dataRange; }
			set {
				if(dataRange != value) {
					dataRange = value;
					DataRangeChanged();
				}
			}
		}
		DateTimeRange ActualDataRange { get { return DataRange.IsValid ? DataRange : newTaskRange; } }
		void ResetNewTaskRange() {
			newTaskRange = DateTimeRangeExtensions.InvalidRange;
		}
		/// <summary>
		/// Extensions are recomputed only during an edit, to keep the current visible range inside
		/// the new whole range.
		/// </summary>
		void DataRangeChanged() {
			if(DataRange.IsValid && newTaskRange.IsValid) ResetNewTaskRange();
			UpdateRangeExtensions(editLocker.IsLocked, () => VisibleRange);
			DateTime previousFirstVisibleDate = FirstVisibleDate;
			// Captures validity before SynchronizeRange changes the field.
			bool isValidRange = this.isValidRange;
			SynchronizeRange(isValidRange ? VisibleRangeUpdateMode.FirstVisibleDatePriority : VisibleRangeUpdateMode.ScrollBarPriority);
			// If the previous date fell outside the new range and no extension holds it, the
			// user-defined flag is cleared so the setter below can move it.
			if(this.isValidRange && !ActualWholeRange.Contains(previousFirstVisibleDate) && rangeMinExtension == 0 && rangeMaxExtension == 0)
				ResetUserDefinedFirstVisibleDate();
			if(!isValidRange || !ActualWholeRange.Contains(previousFirstVisibleDate)) {
				FirstVisibleDate = CalculateInitialDate();
				updateLocker.DoLockedAction(() => SetChartOffsetByDate(FirstVisibleDate));
				UpdateMarkedTimeIntervals();
			}
		}
		/// <summary>
		/// Measures in pixels how far the range to fit sticks out past each end, e.g. 30 px before
		/// the whole start gives rangeMinExtension 30.
		/// </summary>
		void UpdateRangeExtensions(bool shouldRecalculate, Func<DateTimeRange> getRangeToFit) {
			ResetRangeExtensions();
			if(!shouldRecalculate) return;
			DateTimeRange wholeRange = CalculateWholeRange();
			if(!wholeRange.IsValid) return;
			DateTimeRange visibleRange = getRangeToFit();
			if(visibleRange.Start < wholeRange.Start) rangeMinExtension = view.DateTimeToScreenOffset(wholeRange.Start, visibleRange.Start);
			if(visibleRange.End > wholeRange.End) rangeMaxExtension = view.DateTimeToScreenOffset(visibleRange.End, wholeRange.End);
		}
		void ResetRangeExtensions() {
			rangeMinExtension = rangeMaxExtension = 0;
		}
		void UpdateMarkedTimeIntervals() {
			view.ProcessNavigation();
			view.TimescaleController.UpdateMarkedTimeIntervals();
		}

		/// <summary>
		/// Negative values become 0, and the range is resynchronized only on change.
		/// </summary>
		void SetRangeExtension(ref double field, double value) {
			value = Math.Max(0, value);
			if(field != value) {
				field = value;
				SynchronizeRange(VisibleRangeUpdateMode.ScrollBarPriority);
			}
		}
		void SetRangeMinExtension(double value) { SetRangeExtension(ref rangeMinExtension, value); }
		void SetRangeMaxExtension(double value) { SetRangeExtension(ref rangeMaxExtension, value); }
		void ExtendRangeMinimum(double extent) { SetRangeMinExtension(rangeMinExtension + extent); }
		void ExtendRangeMaximum(double extent) { SetRangeMaxExtension(rangeMaxExtension + extent); }
		/// <summary>
		/// At the end of a drag the left extension folds back: extension 50 at offset 20 leaves
		/// extension 30 at offset 0, while offset 80 leaves offset 30 and no extension. The right
		/// extension is trimmed by the part not reached.
		/// </summary>
		public void OnScroll(ScrollEventType eventType) {
			if(eventType == ScrollEventType.EndScroll) {
				double offset = ChartOffset;
				if(rangeMinExtension != 0) {
					if(rangeMinExtension >= offset) {
						ScrollRight(offset);
					} else {
						ChartOffset = offset - rangeMinExtension;
						SetRangeMinExtension(0);
					}
				}
				if(rangeMaxExtension != 0) {
					if(offset >= ScrollBarMax - rangeMaxExtension) {
						ScrollLeft(ScrollBarMax - offset);
					} else {
						SetRangeMaxExtension(0);
					}
				}
			}
		}
		/// <summary>
		/// With no data, the visible range becomes the temporary range.
		/// </summary>
		public void BeforeNewTaskEditStart() {
			if(!isValidRange) {
				newTaskRange = VisibleRange;
				SynchronizeRange(VisibleRangeUpdateMode.FirstVisibleDatePriority);
			}
		}
		/// <summary>
		/// Restores the first visible date to the temporary range start and drops that range and
		/// the right extension.
		/// </summary>
		public void CancelNewTaskEdit() {
			if(!DataRange.IsValid && newTaskRange.IsValid) {
				rangeMaxExtension = 0;
				FirstVisibleDate = newTaskRange.Start;
				ResetNewTaskRange();
				SynchronizeRange(VisibleRangeUpdateMode.FirstVisibleDatePriority);
				UpdateMarkedTimeIntervals();
			}
		}

		/// <summary>
		/// Returns whether any extension was cleared.
		/// </summary>
		public bool ResetRangeExtension() {
			if(rangeMaxExtension == 0 && rangeMinExtension == 0)
				return false;
			ResetRangeExtensions();
			SynchronizeRange(VisibleRangeUpdateMode.ScrollBarPriority);
			UpdateMarkedTimeIntervals();
			return true;
		}
		/// <summary>
		/// The sign picks the direction; zero does nothing.
		/// </summary>
		public void Scroll(double scrollStep) {
			if(scrollStep < 0) ScrollLeft(-scrollStep);
			else if(scrollStep > 0) ScrollRight(scrollStep);
		}
		/// <summary>
		/// Steps are pixels. A left extension is consumed first with the offset held at 0; at the
		/// right end the rest goes to the right extension, e.g. step 40 with a left extension of 10
		/// adds 30.
		/// </summary>
		public void ScrollRight(double step) {
			ResetUserDefinedFirstVisibleDate();
			if(ChartOffset < ScrollBarMax) {
				if(rangeMinExtension != 0) {
					ExtendRangeMinimum(-step);
					ChartOffset = 0;
				} else {
					ChartOffset = Math.Min(ScrollBarMax, ChartOffset + step);
				}
			} else {
				double scrolledStep = rangeMinExtension;
				SetRangeMinExtension(0);
				ExtendRangeMaximum(step - scrolledStep);
				ChartOffset = ScrollBarMax;
			}
			UpdateMarkedTimeIntervals();
		}
		/// <summary>
		/// Mirrors ScrollRight; at the left edge the offset stays 0 because the new room appears
		/// before it.
		/// </summary>
		public void ScrollLeft(double step) {
			ResetUserDefinedFirstVisibleDate();
			if(ChartOffset > 0) {
				if(rangeMaxExtension != 0) {
					ExtendRangeMaximum(-step);
					ChartOffset = ScrollBarMax;
				} else {
					ChartOffset = Math.Max(0, ChartOffset - step);
				}
			} else {
				double scrolledStep = rangeMaxExtension;
				SetRangeMaxExtension(0);
				ExtendRangeMinimum(step - scrolledStep);
			}
			UpdateMarkedTimeIntervals();
		}
		enum VisibleRangeUpdateMode { ScrollBarPriority, FirstVisibleDatePriority}
	}

}
