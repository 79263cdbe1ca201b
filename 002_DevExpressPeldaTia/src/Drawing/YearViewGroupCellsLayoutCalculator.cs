/*
 * Lays out a scheduler's year view. One calculator builds a month container for each visible
 * interval and positions that month's cells, while a family of header calculators builds and
 * positions the month headers, week-day headers and corner. Cell layout runs in two steps.
 * CalculatePreliminaryLayout creates the months and publishes them in the view info's
 * PreliminaryLayoutResult. CalcMonthsLayout then reads them back by index, sets their bounds and
 * finishes them, using "worst cell" templates that are measured once and cached. The group-by-none
 * header calculator fills the same PreliminaryLayoutResult with headers, measures and positions
 * them, and copies them into the view info's live collections, which the Clear methods must empty
 * beforehand.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using DevExpress.PeldaTia;
using System.ComponentModel;
using DevExpress.PeldaTia.Internal.Implementations;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.Utils.Text;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Services;
using DevExpress.PeldaTia.Printing;
using DevExpress.Utils.Serializing;
namespace DevExpress.PeldaTia.Drawing {
	#region YearViewGroupCellsLayoutCalculator (abstract class)
	/// <summary>
	/// Base for year-view cell layout. Subclasses decide where month number i is placed
	/// (CalcMonthBounds), which headers anchor its columns (GetHeadersByMonthNumber), and how a
	/// month container is created; this class runs the create, preliminary and final passes.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class YearViewGroupCellsLayoutCalculator : SchedulerYearBasedViewCellsLayoutCalculator { 
		#region Fields
		#endregion
		protected YearViewGroupCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter)
			: base(cache, viewInfo, painter) {
		}
		#region Properties
		protected abstract ResourceBaseCollection VisibleResources { get; }
		#endregion
		#region CalculatePreliminaryLayout
		/// <summary>
		/// Months must exist before their preliminary layout runs. CellContainers is cleared before
		/// AddRange so it holds only this run's months, in interval order, and CalcMonthsLayout
		/// relies on container index i being month number i.
		/// </summary>
		protected internal override void CalculatePreliminaryLayout() {
			CreateMonths();
			CalcMonthsPreliminaryLayout();
			ViewInfo.PreliminaryLayoutResult.CellContainers.Clear();
			ViewInfo.PreliminaryLayoutResult.CellContainers.AddRange(Months);
		}
		#endregion
		/// <summary>
		/// For each visible interval, reuses the container that the lookup finds for the empty
		/// resource and interval, rebinding it to the current ViewInfo; otherwise it creates one
		/// with color schema index 0 and assigns the interval. For 12 intervals, months 0 to 11 are
		/// appended in that order, and only month 11 is flagged as last.
		/// </summary>
		public override void CreateMonths() {
			TimeIntervalCollection visibleIntervals = ViewInfo.VisibleIntervals;
			int count = visibleIntervals.Count;
			for (int i = 0; i < count; i++) {
				TimeInterval interval = visibleIntervals[i];
				// The lookup result is cast directly, so a container of any type other than
				// SingleMonthViewInfo throws here rather than being skipped.
				SingleMonthViewInfo month = (SingleMonthViewInfo)GetCellContainerByResourceAndInterval(ResourceEmpty.Resource, null, interval);
				if (month == null) {
					month = CreateMonth(ResourceEmpty.Resource, GetColorSchema(ResourceEmpty.Resource, 0));
					month.Interval = interval;
				}
				else
					month.SetViewInfo(ViewInfo);
				InitializeContainerBorders(month, i == count - 1);
				Months.Add(month);
			}
		}
		/// <summary>
		/// Pass one gives each month its bounds and pre-calculates its optimal headers, except
		/// where the previous run's result can be kept. If any month reports an optimal layout and
		/// the cached worst cells were built for different bounds, both worst cells are rebuilt and
		/// cached. Pass two lays out every month using those worst cells and marks it optimized, so
		/// the next call can skip pass-one work for months whose size has not changed.
		/// </summary>
		public override void CalcMonthsLayout(Rectangle bounds) {
			// Month 0's anchors must not be empty, because the last anchor's width is read
			// unguarded below.
			Rectangle[] anchorsBounds = GetAnchorBounds(GetHeadersByMonthNumber(0));
			bool optimal = false;
			// The worst-cell rectangle takes month 0's location and height and the width of its
			// last anchor column. For example, month 0 at (10,40) sized 700x30 with a last anchor
			// 100 wide gives (10,40,100,30).
			Rectangle worstCellBounds = CalcMonthBounds(bounds, 0);
			worstCellBounds = new Rectangle(worstCellBounds.Location, new Size(anchorsBounds[anchorsBounds.Length - 1].Width, worstCellBounds.Height));
			// The cached WorstCellBounds acts as a cache key: equality means the stored worst
			// cells were measured for exactly this rectangle and can be reused.
			bool prelimCalcedByDefaultStrategy = ViewInfo.PreliminaryLayoutResult.WorstCellBounds == worstCellBounds;
			for (int i = 0; i < ViewInfo.PreliminaryLayoutResult.CellContainers.Count; i++) {
				SingleMonthViewInfo month = (SingleMonthViewInfo)ViewInfo.PreliminaryLayoutResult.CellContainers[i];
				Rectangle monthBounds = CalcMonthBounds(bounds, i);
				// Pass-one work is skipped only when the month was finished by a previous run, the
				// worst-cell cache still matches and the size is unchanged. A pure move still
				// skips, because pass two sets the bounds again anyway.
				if (month.HeaderWasOptimized && prelimCalcedByDefaultStrategy) {
					if (monthBounds.Size == month.Bounds.Size)
						continue;
				}
				month.HeaderWasOptimized = false;
				month.Bounds = monthBounds;
				// The results are OR-ed together, so a single month returning true is enough to
				// request new worst cells.
				optimal |= month.PreCalculateOptimalCellsHeaders(Cache, ContainerPainter.HeaderPainter, GetAnchorBounds(GetHeadersByMonthNumber(i)));
			}
			// Nothing is rebuilt when the cache already matches, even if months reported optimal,
			// so WorstCell and WorstCellAlternate keep their earlier values.
			if (optimal && !prelimCalcedByDefaultStrategy) {
				YearSingleMonthCell worstCell = CalculateWorstCell(worstCellBounds, false);
				YearSingleMonthCell worstCellAlt = CalculateWorstCell(worstCellBounds, true);
				ViewInfo.PreliminaryLayoutResult.WorstCellBounds = worstCellBounds;
				ViewInfo.PreliminaryLayoutResult.WorstCell = worstCell;
				ViewInfo.PreliminaryLayoutResult.WorstCellAlternate = worstCellAlt;
			}
			// Every month goes through this final pass, including those skipped above. Bounds are
			// recomputed from the same inputs so that each month ends with its current rectangle.
			for (int i = 0; i < ViewInfo.PreliminaryLayoutResult.CellContainers.Count; i++) {
				YearViewPreliminaryLayoutResult preliminaryResult = ViewInfo.PreliminaryLayoutResult;
				SingleMonthViewInfo month = ViewInfo.PreliminaryLayoutResult.CellContainers[i] as SingleMonthViewInfo;
				month.Bounds = CalcMonthBounds(bounds, i);
				month.CalcLayout(ViewInfo.GetMonthDates(month.Interval), GetAnchorBounds(GetHeadersByMonthNumber(i)), Cache, ContainerPainter.HeaderPainter, preliminaryResult.WorstCell, preliminaryResult.WorstCellAlternate);
				// Setting this flag is what lets the next CalcMonthsLayout call take the skip
				// branch in pass one.
				month.HeaderWasOptimized = true;
			}
		}
		/// <summary>
		/// Builds a detached template cell from the first container's CreateCellInstance, so at
		/// least one container must exist. The cell is sized to lineBounds, given a fixed caption
		/// and borders on both sides, and its header is measured by a fit-into-size calculator. The
		/// same template then serves every month's CalcLayout, and alternate selects the header
		/// variant that is measured.
		/// </summary>
		YearSingleMonthCell CalculateWorstCell(Rectangle lineBounds, bool alternate) {
			YearSingleMonthCell cell = (YearSingleMonthCell)ViewInfo.PreliminaryLayoutResult.CellContainers[0].CreateCellInstance();
			cell.Bounds = lineBounds;
			int headerVerticalOverlap = ContainerPainter.HeaderPainter.VerticalOverlap;
			// Header bounds, caption and the alternate flag are all assigned before the header's
			// preliminary layout is requested, and that result is what the fit-into-size
			// calculator below works from.
			cell.Header.Bounds = cell.CalculateInitialHeaderBounds(headerVerticalOverlap);
			cell.Header.Caption = "33";
			cell.Header.Alternate = alternate;
			cell.HeaderPreliminaryResult = cell.Header.CalculateHeaderPreliminaryLayout(Cache, ContainerPainter.HeaderPainter);
			cell.HasLeftBorder = true;
			cell.HasRightBorder = true;
			cell.CalcBorderBounds(ContainerPainter.HeaderPainter);
			FitIntoSizeSchedulerHeaderCalculator headerCalculator = new FitIntoSizeSchedulerHeaderCalculator((YearViewCellHeader)cell.Header, cell.HeaderPreliminaryResult);
			headerCalculator.CalcPreliminaryLayout(Cache);
			return cell;
		}
		/// <summary>
		/// Thin wrapper: month creation for a resource is delegated to the view info.
		/// </summary>
		protected internal YearHorizontalMonthViewInfo CreateHorizontalResourceMonth(Resource resource, TimeInterval interval, SchedulerColorSchema colorSchema) {
			return ViewInfo.CreateResourceMonth(resource, interval, colorSchema);
		}
		/// <summary>
		/// Same as the resource overload, but delegates to the resource-category overload of
		/// CreateResourceMonth.
		/// </summary>
		protected internal YearHorizontalMonthViewInfo CreateHorizontalResourceMonth(ResourceCategory resourceCategory, TimeInterval interval, SchedulerColorSchema colorSchema) {
			return ViewInfo.CreateResourceMonth(resourceCategory, interval, colorSchema);
		}
		/// <summary>
		/// Borders are reset first, so only the borders set here are turned on: a left border
		/// always, and a bottom border on every container except the last one.
		/// </summary>
		protected internal virtual void InitializeContainerBorders(SchedulerViewCellContainer container, bool isLast) {
			ResetContainerBorders(container);
			container.HasLeftBorder = true;
			container.HasBottomBorder = isLast ? false : true;
		}
		/// <summary>
		/// Tells each month whether it has a predecessor (i &gt; 0) and a successor (i &lt; Count -
		/// 1). With 3 months the flags are (false,true), (true,true), (true,false); a single month
		/// gets (false,false).
		/// </summary>
		protected void CalcMonthsPreliminaryLayout() {
			for (int i = 0; i < Months.Count; i++) {
				Months[i].CalcPreliminaryLayout(ViewInfo.GetMonthDates(Months[i].Interval), Cache, ContainerPainter, i > 0, i < Months.Count - 1);
			}
		}
		/// <summary>
		/// monthNumber is the index into PreliminaryLayoutResult.CellContainers, matching the order
		/// in which CreateMonths added the months.
		/// </summary>
		protected abstract Rectangle CalcMonthBounds(Rectangle bounds, int monthNumber);
		protected abstract SchedulerHeaderCollection GetHeadersByMonthNumber(int monthNumber);
		/// <summary>
		/// The category form forwards to the resource form using the category's SelectedResource.
		/// </summary>
		protected virtual SingleMonthViewInfo CreateMonth(ResourceCategory resourceCategory, SchedulerColorSchema colorSchema) {
			return CreateMonth(resourceCategory.SelectedResource, colorSchema);
		}
		protected abstract SingleMonthViewInfo CreateMonth(Resource resource, SchedulerColorSchema colorSchema);
	}
	#endregion
	#region YearViewGroupByDateCategoryHeadersLayoutCalculator
	class YearViewGroupByDateCategoryHeadersLayoutCalculator : YearViewGroupByDateHeadersLayoutCalculator {
		public YearViewGroupByDateCategoryHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter)
			: base(cache, viewInfo, painter) {
		}
	}
	#endregion
	#region YearViewGroupByDateHeadersLayoutCalculator
	/// <summary>
	/// Gives both header levels their own empty collections, created once in the constructor and
	/// kept for the life of the instance.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class YearViewGroupByDateHeadersLayoutCalculator : YearViewGroupHeadersLayoutCalculator {
		#region Fields
		#endregion
		public YearViewGroupByDateHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter)
			: base(cache, viewInfo, painter) {
			SubLevelHeaders = new SchedulerHeaderCollection();
			TopLevelHeaders = new SchedulerHeaderCollection();
		}
		#region Properties
		protected override SchedulerHeaderCollection SubLevelHeaders { get; }
		protected override SchedulerHeaderCollection TopLevelHeaders { get; }
		#endregion
	}
	#endregion
	#region YearViewGroupByNoneHeadersLayoutCalculator
	/// <summary>
	/// With no grouping, the top level is the shared month-header list and the sub level is the
	/// shared resource-header list, both held by the view info's PreliminaryLayoutResult rather
	/// than by this instance. Week-day headers are an additional row that this class creates and
	/// lays out itself.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class YearViewGroupByNoneHeadersLayoutCalculator : YearViewGroupHeadersLayoutCalculator {
		public YearViewGroupByNoneHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter)
			: base(cache, viewInfo, painter) {
			// Both caption calculators are built once, at construction, from the control's
			// services. Later changes to those services are not picked up by this instance.
			this.monthHeaderCaptionCalculator = CreateMonthHeaderCaptionCalculator();
			this.dayOfWeekHeaderCaptionCalculator = CreateDayOfWeekHeaderCaptionCalculator();
		}
		protected override SchedulerHeaderCollection TopLevelHeaders { get { return ViewInfo.PreliminaryLayoutResult.MonthHeaders; } }
		protected override SchedulerHeaderCollection SubLevelHeaders { get { return ViewInfo.PreliminaryLayoutResult.ResourceHeaders; } }
		YearBasedViewHeaderCaptionCalculator MonthHeaderCaptionCalculator { get { return monthHeaderCaptionCalculator; } }
		YearBasedViewHeaderCaptionCalculator DayOfWeekHeaderCaptionCalculator { get { return this.dayOfWeekHeaderCaptionCalculator; } }
		SchedulerHeaderCollection WeekHeaders { get { return ViewInfo.PreliminaryLayoutResult.WeekHeaders; } }
		SchedulerHeaderCollection MonthHeaders { get { return ViewInfo.PreliminaryLayoutResult.MonthHeaders; } }
		/// <summary>
		/// Works in two rounds. It first sizes the month column and the week-day row from the
		/// existing preliminary headers and positions the month headers beside that row, on the
		/// left, or on the right when IsRightToLeft. It then lays out the week-day headers in an
		/// area derived from bounds and monthAreaWidth. Their actual height replaces the estimate,
		/// and the month headers are laid out again so that both agree before the corner is placed.
		/// </summary>
		public override void CalcLayout(Rectangle bounds) {
			int weekDaysHeight = CalculateHeadersHeight(WeekHeaders, TopLevelHeadersPainter);
			int monthAreaWidth = CalculateHeadersWidth(MonthHeaders, SubLevelHeadersPainter);
			Rectangle monthHeadersBounds = RectUtils.CutFromTop(bounds, weekDaysHeight);
			if (IsRightToLeft)
				monthHeadersBounds = RectUtils.GetRightSideRect(monthHeadersBounds, monthAreaWidth);
			else
				monthHeadersBounds = RectUtils.GetLeftSideRect(monthHeadersBounds, monthAreaWidth);
			CalculateMonthHeadersBounds(monthHeadersBounds, false);
			Rectangle leftUpper = Rectangle.Empty;
			if (IsRightToLeft)
				leftUpper = RectUtils.CutFromRight(bounds, monthAreaWidth);
			else
				leftUpper = RectUtils.CutFromLeft(bounds, monthAreaWidth);
			leftUpper = RectUtils.GetTopSideRect(leftUpper, monthAreaWidth);
			weekDaysHeight = CalculateWeekHeadersBounds(leftUpper, false);
			// Second placement of the month headers, now using the height that
			// CalculateWeekHeadersBounds actually produced instead of the first estimate.
			monthHeadersBounds = RectUtils.CutFromTop(bounds, weekDaysHeight);
			if (IsRightToLeft)
				monthHeadersBounds = RectUtils.GetRightSideRect(monthHeadersBounds, monthAreaWidth);
			else
				monthHeadersBounds = RectUtils.GetLeftSideRect(monthHeadersBounds, monthAreaWidth);
			CalculateMonthHeadersBounds(monthHeadersBounds, false);
			SchedulerHeaderCollection corners = ViewInfo.PreliminaryLayoutResult.Corners;
			PerformUpperCornerLayout(corners, bounds.Location, monthHeadersBounds);
			// AddRange appends, so ClearViewInfoHeadersLayout must run before this call, or the
			// month and week-day headers would appear twice.
			ViewInfo.MonthHeaders.AddRange(ViewInfo.PreliminaryLayoutResult.MonthHeaders);
			ViewInfo.WeekDaysHeaders.AddRange(ViewInfo.PreliminaryLayoutResult.WeekHeaders);
			ViewInfo.Corners.AddRange(corners);
		}
		/// <summary>
		/// With no grouping there are no sub-level headers.
		/// </summary>
		protected internal override SchedulerHeaderCollection CreateSubLevelHeaders() {
			return new SchedulerHeaderCollection();
		}
		YearBasedViewHeaderCaptionCalculator monthHeaderCaptionCalculator;
		YearBasedViewHeaderCaptionCalculator dayOfWeekHeaderCaptionCalculator;
		/// <summary>
		/// Top-level headers are month headers for the empty resource and no category.
		/// </summary>
		protected internal override SchedulerHeaderCollection CreateTopLevelHeaders() {
			return CreateMonthHeaders(ResourceBase.Empty, null);
		}
		/// <summary>
		/// Week-day headers are created after the base preliminary layout. CreateWeekHeaders itself
		/// stores them in PreliminaryLayoutResult.WeekHeaders.
		/// </summary>
		protected internal override void CalculatePreliminaryLayout() {
			base.CalculatePreliminaryLayout();
			CreateWeekHeaders(ResourceBase.Empty, null);
		}
		/// <summary>
		/// Besides the base clearing, week-day headers are disposed and then emptied, so a later
		/// CalculatePreliminaryLayout starts from an empty list.
		/// </summary>
		protected internal override void ClearPreliminaryHeadersLayout() {
			base.ClearPreliminaryHeadersLayout();
			YearViewPreliminaryLayoutResult res = ViewInfo.PreliminaryLayoutResult;
			res.WeekHeaders.ForEach(delegate (SchedulerHeader x) { x.Dispose(); });
			res.WeekHeaders.Clear();
		}
		/// <summary>
		/// The month list is only emptied here, while the week-day headers are disposed before
		/// their list is cleared.
		/// </summary>
		protected internal override void ClearViewInfoHeadersLayout() {
			base.ClearViewInfoHeadersLayout();
			ViewInfo.MonthHeaders.Clear();
			ViewInfo.WeekDaysHeaders.ForEach(delegate (SchedulerHeader x) { x.Dispose(); });
			ViewInfo.WeekDaysHeaders.Clear();
		}
		/// <summary>
		/// Header height in this mode is the height of the week-day row.
		/// </summary>
		protected override int CalculateHeadersHeight() {
			return CalculateHeadersHeight(WeekHeaders, TopLevelHeadersPainter);
		}
		/// <summary>
		/// Creates one header per day of the first visible interval, so at least one interval must
		/// exist. Days wrap from FirstDayOfWeek: with Monday (1) first and 7 days, i = 6 gives (6 +
		/// 1) % 7 = 0, which is Sunday. Every header gets a left border, and the last one loses its
		/// right border when EnhancedBorderCalculation is on.
		/// </summary>
		SchedulerHeaderCollection CreateWeekHeaders(Resource resource, ResourceCategory resourceCategory) {
			SchedulerHeaderCollection res = new SchedulerHeaderCollection();
			int weekLen = ViewInfo.VisibleIntervals[0].Duration.Days;
			for (int i = 0; i < weekLen; i++) {
				YearViewDayOfWeekHeader header = new YearViewDayOfWeekHeader(ViewInfo.GetWeekAppearance(), (DayOfWeek)((i + (int)ViewInfo.FirstDayOfWeek) % 7));
				header.HasLeftBorder = true;
				res.Add(header);
			}
			if (res.Count > 0 && ViewInfo.EnhancedBorderCalculation)
				res[weekLen - 1].HasRightBorder = false;
			ViewInfo.PreliminaryLayoutResult.WeekHeaders.AddRange(res);
			CalculateFullHeadersCaptions(res, DayOfWeekHeaderCaptionCalculator);
			return res;
		}
		/// <summary>
		/// Creates one month header per visible interval. An interval that starts on the 1st names
		/// its own month; otherwise the header names the following month, so a start of 15 March
		/// gives 1 April and month 4. The last header gets no left border, and full captions are
		/// set before any measurement.
		/// </summary>
		SchedulerHeaderCollection CreateMonthHeaders(Resource resource, ResourceCategory resourceCategory) {
			SchedulerHeaderCollection res = new SchedulerHeaderCollection();
			System.Globalization.DateTimeFormatInfo formatInfo = new System.Globalization.DateTimeFormatInfo();
			TimeIntervalCollection visibleIntervals = ViewInfo.VisibleIntervals;
			int count = visibleIntervals.Count;
			for (int i = 0; i < count; i++) {
				TimeInterval interval = visibleIntervals[i];
				DateTime date = interval.Start;
				if (date.Day != 1)
					date = new DateTime(date.Year, date.Month, 1).AddMonths(1);
				MonthHeader header = new MonthHeader(ViewInfo.GetMonthAppearance(), date.Month) {
					AutoSizeWidth = true,
					Resource = resource,
					ResourceCategory = resourceCategory,
					HasLeftBorder = i == count - 1 ? false : true,
					Interval = interval,
					ForceAbbreviatedCaption = true
				};
				res.Add(header);
			}
			CalculateFullHeadersCaptions(res, MonthHeaderCaptionCalculator);
			return res;
		}
		/// <summary>
		/// Returns the week-day row height from the final layout, which CalcLayout uses to re-place
		/// the month headers.
		/// </summary>
		int CalculateWeekHeadersBounds(Rectangle bounds, bool groupSeparatorBeforeHeaders) {
			SchedulerHeaderCollection headers = ViewInfo.PreliminaryLayoutResult.WeekHeaders;
			CalculateInitialHeadersBounds(headers, bounds);
			CalculateInitialHeadersAnchorBounds(headers, groupSeparatorBeforeHeaders, false);
			return CalculateWeekDayHeadersLayout(headers);
		}
		/// <summary>
		/// Month headers are stacked along the vertical axis of bounds rather than across it.
		/// </summary>
		void CalculateMonthHeadersBounds(Rectangle bounds, bool groupSeparatorBeforeHeaders) {
			SchedulerHeaderCollection headers = ViewInfo.PreliminaryLayoutResult.MonthHeaders;
			CalculateInitialVerticalHeadersBounds(headers, bounds);
			CalculateInitialHeadersAnchorBounds(headers, groupSeparatorBeforeHeaders, false);
			CalculateMonthHeadersLayout(headers);
		}
		/// <summary>
		/// Order matters: the headers are measured first, captions are then chosen from those
		/// measurements and abbreviated if needed, and the final layout follows.
		/// </summary>
		void CalculateMonthHeadersLayout(SchedulerHeaderCollection headers) {
			SchedulerHeaderPreliminaryLayoutResultCollection headerPreliminaryResults = CalculateHeadersPreliminaryLayout(headers, TopLevelHeadersPainter);
			CalculateHeadersCaptions(headers, headerPreliminaryResults, MonthHeaderCaptionCalculator);
			int monthHeaderHeight = CalculateHeadersHeight(headerPreliminaryResults);
			CalcFinalLayout(headers, headerPreliminaryResults);
		}
		/// <summary>
		/// Defaults: no group separators, zero separator width, separator height equal to the area
		/// height, and no anchor widths, which selects the even split.
		/// </summary>
		void CalculateInitialVerticalHeadersBounds(SchedulerHeaderCollection headers, Rectangle bounds) {
			CalculateInitialVerticalHeadersBounds(headers, bounds, new SchedulerHeaderCollection(), 0, bounds.Height);
		}
		void CalculateInitialVerticalHeadersBounds(SchedulerHeaderCollection headers, Rectangle bounds, SchedulerHeaderCollection groupSeparators, int groupSeparatorWidth, int groupSeparatorHeight) {
			CalculateInitialVerticalHeadersBounds(headers, bounds, groupSeparators, groupSeparatorWidth, groupSeparatorHeight, new int[0]);
		}
		/// <summary>
		/// An empty header list leaves bounds untouched. Otherwise the rectangles are assigned,
		/// widths are adjusted for the separator width and the separators are placed.
		/// </summary>
		void CalculateInitialVerticalHeadersBounds(SchedulerHeaderCollection headers, Rectangle bounds, SchedulerHeaderCollection groupSeparators, int groupSeparatorWidth, int groupSeparatorHeight, int[] headerAnchorsWidth) {
			int count = headers.Count;
			if (count <= 0)
				return;
			Rectangle[] rectangles = CalculateInitialVerticalHeadersRectangles(bounds, headers, groupSeparatorWidth, headerAnchorsWidth);
			SetInitialHeadersBounds(headers, rectangles);
			AdjustHeadersWidth(headers, groupSeparatorWidth);
			CalculateInitialGroupSeparatorsBounds(headers, groupSeparators, groupSeparatorWidth, groupSeparatorHeight);
		}
		/// <summary>
		/// Without anchor widths the area is split by header count; with them the widths are
		/// adjusted first and then drive the rectangles.
		/// </summary>
		Rectangle[] CalculateInitialVerticalHeadersRectangles(Rectangle bounds, SchedulerHeaderCollection headers, int groupSeparatorWidth, int[] headerAnchorsWidth) {
			if (headerAnchorsWidth.Length == 0)
				return CalculateInitialVerticalHeadersEqualRectangles(bounds, headers, groupSeparatorWidth);
			AdjustHeadersWidth(headerAnchorsWidth, true, false);
			return CalculateInitialHeadersRectanglesCore(bounds, groupSeparatorWidth, headerAnchorsWidth);
		}
		/// <summary>
		/// The area, widened by the separator width, is converted into the converter's initial
		/// coordinates, split into headers.Count rectangles there, and converted back. This keeps
		/// the split direction independent of how the view is oriented.
		/// </summary>
		Rectangle[] CalculateInitialVerticalHeadersEqualRectangles(Rectangle bounds, SchedulerHeaderCollection headers, int groupSeparatorWidth) {
			SchedulerCoordConverter converter = CoordConverter;
			Rectangle areaInInitialCoords = converter.Transform(bounds, RectUtils.ExpandToRight(bounds, groupSeparatorWidth));
			Rectangle[] rects = RectUtils.SplitVertically(areaInInitialCoords, headers.Count);
			converter.TransformRectangles(areaInInitialCoords, rects);
			return rects;
		}
		/// <summary>
		/// Full captions are set first so that measurement sees the full text. Captions are
		/// abbreviated only if that text does not fit, each content area is padded, and every
		/// header gets the same height, which is returned.
		/// </summary>
		int CalculateWeekDayHeadersLayout(SchedulerHeaderCollection headers) {
			CalculateFullHeadersCaptions(headers, DayOfWeekHeaderCaptionCalculator);
			SchedulerHeaderPreliminaryLayoutResultCollection headerPreliminaryResults = CalculateHeadersPreliminaryLayout(headers, TopLevelHeadersPainter);
			CalculateHeadersCaptions(headers, headerPreliminaryResults, DayOfWeekHeaderCaptionCalculator);
			CalculateOptimalWeekDayHeadersLayout(headers, headerPreliminaryResults);
			int weekDaysHeaderHeight = CalculateHeadersHeight(headerPreliminaryResults);
			AssignHeadersHeight(headers, weekDaysHeaderHeight);
			CalcFinalLayout(headers, headerPreliminaryResults);
			return weekDaysHeaderHeight;
		}
		/// <summary>
		/// Sets content padding to 1 on both sides of every week-day header.
		/// </summary>
		void CalculateOptimalWeekDayHeadersLayout(SchedulerHeaderCollection headers, SchedulerHeaderPreliminaryLayoutResultCollection preliminaryResults) {
			int count = headers.Count;
			for (int i = 0; i < count; i++) {
				preliminaryResults[i].ContentLeftPadding = 1;
				preliminaryResults[i].ContentRightPadding = 1;
			}
		}
		/// <summary>
		/// The tooltip decision is made from the full-caption measurement, before captions may be
		/// replaced by their abbreviated form.
		/// </summary>
		void CalculateHeadersCaptions(SchedulerHeaderCollection headers, SchedulerHeaderPreliminaryLayoutResultCollection preliminaryResults, YearBasedViewHeaderCaptionCalculator headerCaptionCalculator) {
			CalculateShouldShowToolTip(headers, preliminaryResults, headerCaptionCalculator);
			if (ShouldUseAbbreviatedCaptions(headers, preliminaryResults))
				CalculateAbbreviatedHeadersCaptions(headers, headerCaptionCalculator);
			CalculateHeadersToolTips(headers, headerCaptionCalculator);
		}
		void CalculateAbbreviatedHeadersCaptions(SchedulerHeaderCollection headers, YearBasedViewHeaderCaptionCalculator headerCaptionCalculator) {
			int count = headers.Count;
			for (int i = 0; i < count; i++)
				headerCaptionCalculator.CalculateAbbreviatedHeaderCaption((SchedulerNoWrappedHeader)headers[i]);
		}
		void CalculateHeadersToolTips(SchedulerHeaderCollection headers, YearBasedViewHeaderCaptionCalculator headerCaptionCalculator) {
			int count = headers.Count;
			for (int i = 0; i < count; i++)
				headerCaptionCalculator.CalculateHeaderToolTip((SchedulerNoWrappedHeader)headers[i]);
		}
		void CalculateShouldShowToolTip(SchedulerHeaderCollection headers, SchedulerHeaderPreliminaryLayoutResultCollection preliminaryResults, YearBasedViewHeaderCaptionCalculator headerCaptionCalculator) {
			int count = headers.Count;
			for (int i = 0; i < count; i++)
				headerCaptionCalculator.CalculateShouldShowToolTip((SchedulerNoWrappedHeader)headers[i], Cache.Graphics, preliminaryResults[i].TextSize);
		}
		void CalculateFullHeadersCaptions(SchedulerHeaderCollection headers, YearBasedViewHeaderCaptionCalculator headerCaptionCalculator) {
			int count = headers.Count;
			for (int i = 0; i < count; i++)
				headerCaptionCalculator.CalculateFullHeaderCaption((SchedulerNoWrappedHeader)headers[i]);
		}
		/// <summary>
		/// Sums, over all headers, the larger of the measured text width and the caption's
		/// unconstrained width, and compares that with the sum of the measured widths. The total
		/// can exceed the measured sum only if some caption is wider than its measured width. For
		/// example, measured widths 40 and 50 with caption widths 45 and 50 give 95 &gt; 90, so
		/// captions are abbreviated.
		/// </summary>
		bool ShouldUseAbbreviatedCaptions(SchedulerHeaderCollection headers, SchedulerHeaderPreliminaryLayoutResultCollection preliminaryResults) {
			int headerNeededWidth = 0;
			int headerCalculatedWidth = 0;
			int count = headers.Count;
			for (int i = 0; i < count; i++) {
				SchedulerHeader header = headers[i];
				int calculatedHeaderCaptionWidth = preliminaryResults[i].TextSize.Width;
				headerNeededWidth += Math.Max(calculatedHeaderCaptionWidth, CalculateHeaderCaptionWidth(header));
				headerCalculatedWidth += calculatedHeaderCaptionWidth;
			}
			return headerNeededWidth > headerCalculatedWidth;
		}
		/// <summary>
		/// int.MaxValue is passed as the width limit, so the result is the caption's width when
		/// nothing constrains it.
		/// </summary>
		int CalculateHeaderCaptionWidth(SchedulerHeader header) {
			StringInfo info = StringPainter.Default.Calculate(Cache, header.CaptionAppearance, header.Caption, int.MaxValue);
			return info.Bounds.Width;
		}
		/// <summary>
		/// The control's caption and tooltip services are used when registered; otherwise the
		/// default implementations take their place, so neither service passed on is null.
		/// </summary>
		YearBasedViewHeaderCaptionCalculator CreateMonthHeaderCaptionCalculator() {
			IHeaderCaptionService headerCaptionService = (IHeaderCaptionService)View.Control.GetService(typeof(IHeaderCaptionService));
			IHeaderToolTipService headerToolTipService = (IHeaderToolTipService)View.Control.GetService(typeof(IHeaderToolTipService));
			if (headerCaptionService == null)
				headerCaptionService = new DevExpress.PeldaTia.Services.Implementation.HeaderCaptionService();
			if (headerToolTipService == null)
				headerToolTipService = new DevExpress.PeldaTia.Services.Implementation.HeaderToolTipService();
			DevExpress.PeldaTia.Services.Internal.HeaderCaptionFormatProviderBase regularFormatProvider = new DevExpress.PeldaTia.Services.Internal.HeaderCaptionFormatProvider(headerCaptionService);
			return new MonthHeaderFixedFormatCaptionCalculator(regularFormatProvider, headerToolTipService);
		}
		/// <summary>
		/// Same service lookup and fallback as for month headers, but producing the day-of-week
		/// caption calculator.
		/// </summary>
		YearBasedViewHeaderCaptionCalculator CreateDayOfWeekHeaderCaptionCalculator() {
			IHeaderCaptionService headerCaptionService = (IHeaderCaptionService)View.Control.GetService(typeof(IHeaderCaptionService));
			IHeaderToolTipService headerToolTipService = (IHeaderToolTipService)View.Control.GetService(typeof(IHeaderToolTipService));
			if (headerCaptionService == null)
				headerCaptionService = new DevExpress.PeldaTia.Services.Implementation.HeaderCaptionService();
			if (headerToolTipService == null)
				headerToolTipService = new DevExpress.PeldaTia.Services.Implementation.HeaderToolTipService();
			DevExpress.PeldaTia.Services.Internal.HeaderCaptionFormatProviderBase regularFormatProvider = new DevExpress.PeldaTia.Services.Internal.HeaderCaptionFormatProvider(headerCaptionService);
			return new DayOfWeekHeaderFixedFormatCaptionCalculator(regularFormatProvider, headerToolTipService);
		}
	}
	#endregion
	#region YearViewGroupByResourceCategoryHeadersLayoutCalculator
	class YearViewGroupByResourceCategoryHeadersLayoutCalculator : YearViewGroupByResourceHeadersLayoutCalculator {
		public YearViewGroupByResourceCategoryHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter)
			: base(cache, viewInfo, painter) {
		}
	}
	#endregion
	#region YearViewGroupByResourceHeadersLayoutCalculator
	/// <summary>
	/// Gives both header levels their own empty collections, created once in the constructor.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class YearViewGroupByResourceHeadersLayoutCalculator : YearViewGroupHeadersLayoutCalculator {
		public YearViewGroupByResourceHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter)
			: base(cache, viewInfo, painter) {
			SubLevelHeaders = new SchedulerHeaderCollection();
			TopLevelHeaders = new SchedulerHeaderCollection();
		}
		protected override SchedulerHeaderCollection SubLevelHeaders { get; }
		protected override SchedulerHeaderCollection TopLevelHeaders { get; }
	}
	#endregion
	#region YearViewGroupByResourceTabAreasLayoutCalculator
	/// <summary>
	/// Keeps a separate painter for tab areas alongside the header painter passed to the base
	/// class, and gives each instance its own empty header collections.
	/// </summary>
	class YearViewGroupByResourceTabAreasLayoutCalculator : YearViewGroupHeadersLayoutCalculator {
		#region Fields
		SchedulerHeaderPainter tabAreaPainter;
		#endregion
		public YearViewGroupByResourceTabAreasLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter, SchedulerHeaderPainter tabAreaPainter)
			: base(cache, viewInfo, painter) {
			this.tabAreaPainter = tabAreaPainter;
			SubLevelHeaders = new SchedulerHeaderCollection();
			TopLevelHeaders = new SchedulerHeaderCollection();
		}
		protected override SchedulerHeaderCollection SubLevelHeaders { get; }
		protected override SchedulerHeaderCollection TopLevelHeaders { get; }
	}
	#endregion
	#region YearViewGroupHeadersLayoutCalculator (abstract class)
	/// <summary>
	/// Shared base for year-view header calculators. ViewInfo is re-typed as YearViewInfo by a
	/// cast, and the corner set always holds exactly one upper-left corner.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class YearViewGroupHeadersLayoutCalculator : VerticalHeadersSupportedLayoutCalculator {
		protected YearViewGroupHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter)
			: base(cache, viewInfo, painter) {
		}
		protected internal YearViewInfo ViewInfo { get { return (YearViewInfo)base.ViewInfo; } }
		protected override SchedulerHeaderCollection CreateCorners() {
			SchedulerHeaderCollection res = new SchedulerHeaderCollection();
			res.Add(CreateUpperLeftCorner());
			return res;
		}
		/// <summary>
		/// Clears the preliminary corners so that UpdatePreliminaryHeadersLayout, which appends,
		/// does not duplicate them.
		/// </summary>
		protected internal override void ClearPreliminaryHeadersLayout() {
			base.ClearPreliminaryHeadersLayout();
			ViewInfo.PreliminaryLayoutResult.Corners.Clear();
		}
		/// <summary>
		/// Copies the view info's current corners into the preliminary result so that both refer to
		/// the same corner headers.
		/// </summary>
		protected internal override void UpdatePreliminaryHeadersLayout() {
			base.UpdatePreliminaryHeadersLayout();
			ViewInfo.PreliminaryLayoutResult.Corners.AddRange(ViewInfo.Corners);
		}
	}
	#endregion
}
