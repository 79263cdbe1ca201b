/*
 * Lays out one row of month-grid day cells for a resource and interval, on behalf of an
 * ISupportWeekCells view info. CalcPreliminaryLayout runs first: on its first call it creates one
 * cell per date, applies the final appearance and measures each header, and on every call it
 * clears and re-derives cell borders. PreCalculateOptimalCellsHeaders can then measure headers at
 * their natural width and report overflow. CalcLayout takes cell rectangles from the subclass and
 * sizes each header, optionally borrowing an optimal cell's font delta and padding, before laying
 * out cell content and borders. Subclasses supply the cell rectangles, the header alternation
 * rule, skin caching and border rules.
 */
#region Using Directives

using System;
using System.Drawing;
using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.Utils;
using DevExpress.PeldaTia.Services.Implementation;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Printing;

#endregion

namespace DevExpress.PeldaTia.Drawing {
	public abstract class SingleMonthViewInfo : SchedulerViewCellContainer {
		ISupportWeekCells viewInfo;
		protected internal abstract bool CalculateCellHeaderAlternate(DateTime date);
		/// <summary>
		/// A null viewInfo or resource is rejected through Exceptions.ThrowArgumentException before
		/// any field is set.
		/// </summary>
		protected SingleMonthViewInfo(ISupportWeekCells viewInfo, Resource resource, TimeInterval interval, SchedulerColorSchema colorSchema)
			: base(colorSchema) {
			if (viewInfo == null)
				Exceptions.ThrowArgumentException("viewInfo", viewInfo);
			if (resource == null)
				Exceptions.ThrowArgumentException("resource", resource);
			this.viewInfo = viewInfo;
			this.IsCalculated = false;
			this.Resource = resource;
			Interval = interval;
		}
		internal bool HeaderWasOptimized { get; set; }
		/// <summary>
		/// After base initialization, the header mirrors the cell's interval, resource and
		/// category, and its Alternate flag comes from the subclass rule for the cell's start date.
		/// </summary>
		protected internal override void InitializeCell(SchedulerViewCellBase cell, TimeInterval interval) {
			base.InitializeCell(cell, interval);
			SingleMonthCellBase monthCell = (SingleMonthCellBase)cell;
			monthCell.Header.Alternate = CalculateCellHeaderAlternate(monthCell.Interval.Start.Date);
			monthCell.Header.Interval = interval;
			monthCell.Header.Resource = Resource;
			monthCell.Header.ResourceCategory = ResourceCategory;
		}
		public ISupportWeekCells ViewInfo { get { return viewInfo; } }
		internal void SetViewInfo(ISupportWeekCells viewInfo) {
			this.viewInfo = viewInfo;
		}
		public virtual void CalcLayout(DateTime[] weekDates, Rectangle[] anchorBounds, GraphicsCache cache, SchedulerHeaderPainter painter,
			YearSingleMonthCell optimalCell, YearSingleMonthCell optimalCellAlternate) {
			var cellRects = CalcCellRectangles(weekDates, anchorBounds, painter);
			CalcLayoutCore(weekDates, cellRects, cache, painter, optimalCell, optimalCellAlternate);
		}
		/// <summary>
		/// Rectangles are assigned to cells by index, so cellRects must not be longer than Cells.
		/// Headers are laid out before cell content because YearSingleMonthCell.CalcLayout reads
		/// the header height.
		/// </summary>
		internal virtual void CalcLayoutCore(DateTime[] weekDates, Rectangle[] cellRects, GraphicsCache cache, SchedulerHeaderPainter painter,
			YearSingleMonthCell optimalCell, YearSingleMonthCell optimalCellAlternate) {
			for (int i = 0; i < cellRects.Length; i++)
				Cells[i].Bounds = cellRects[i];
			CalculateCellsHeaders(cache, painter, optimalCell, optimalCellAlternate);
			CalcCellsLayout(painter);
		}
		protected internal abstract Rectangle[] CalcCellRectangles(DateTime[] dates, Rectangle[] anchorBounds, SchedulerHeaderPainter painter);
		/// <summary>
		/// Measures every header with AutoSizeWidth on, after undoing any earlier optimization,
		/// then turns auto width off again. Returns true when some header needs at least its full
		/// rectangle width, for example a 30-pixel rectangle against a 32-pixel or an exactly
		/// 30-pixel measured header.
		/// </summary>
		internal bool PreCalculateOptimalCellsHeaders(
			GraphicsCache cache, SchedulerHeaderPainter painter, Rectangle[] cellRects
		) {
			for (int i = 0; i < cellRects.Length; i++)
				Cells[i].Bounds = cellRects[i];
			int cellsCount = Cells.Count;
			int verticalOverlap = painter.VerticalOverlap;
			bool hasHeaderWithExtraWidth = false;
			for (int i = 0; i < cellsCount; i++) {
				YearSingleMonthCell cell = (YearSingleMonthCell)Cells[i];
				Rectangle rect = cell.CalculateInitialHeaderBounds(verticalOverlap);
				YearViewCellHeader header = (YearViewCellHeader)cell.Header;
				header.Bounds = rect;
				header.ShouldHaveTopBorder = cell.ShouldHaveTopBorder;
				cell.ResetOptimizedTextHeaderSize();
				header.AutoSizeWidth = true;
				header.CalcPreliminaryLayoutCore(cache, cell.HeaderPreliminaryResult);
				header.AutoSizeWidth = false;
				SchedulerHeaderPreliminaryLayoutResult preliminary = cell.HeaderPreliminaryResult;
				if (rect.Width <= preliminary.Size.Width)
					hasHeaderWithExtraWidth = true;
			}
			return hasHeaderWithExtraWidth;
		}
		/// <summary>
		/// For each cell, the optimal cell that matches its header's Alternate flag supplies a font
		/// size delta and padding. The optimal cell itself, and every cell once HeaderWasOptimized
		/// is set, keep their own measurement. Header height comes from the preliminary result, and
		/// the width from the initial bounds.
		/// </summary>
		protected virtual void CalculateCellsHeaders(
			GraphicsCache cache, SchedulerHeaderPainter painter,
			YearSingleMonthCell optimalCell, YearSingleMonthCell optimalCellAlternate
		) {
			bool rightToLeft = painter.IsRightToLeft;
			int cellsCount = Cells.Count;
			int verticalOverlap = painter.VerticalOverlap;
			for(int i = 0; i < cellsCount; i++) {
				YearSingleMonthCell cell = (YearSingleMonthCell)Cells[i];
				Rectangle rect = cell.CalculateInitialHeaderBounds(verticalOverlap);
				YearViewCellHeader header = (YearViewCellHeader)cell.Header;
				SchedulerHeaderPreliminaryLayoutResult prelinimary = cell.HeaderPreliminaryResult;
				YearSingleMonthCell currentOptimalCell = header.Alternate ? optimalCellAlternate : optimalCell;
				if (currentOptimalCell != null && cell != currentOptimalCell && !HeaderWasOptimized) {
					cell.OptimizeTextHeaderSize(currentOptimalCell.Header.CaptionAppearance.FontSizeDelta, currentOptimalCell.HeaderPreliminaryResult);
					header.CalcPreliminaryLayoutCore(cache, prelinimary);
				}
				rect.Height = prelinimary.Size.Height;
				header.Bounds = rect;
				header.CalcLayout(cache, prelinimary);
				// Caption, tooltip, right-to-left flag and skin info are set only while
				// HeaderWasOptimized is false.
				if (!HeaderWasOptimized) {
					cell.SetHeaderCaption(viewInfo.GetCaptionFormatProvider(), cache);
					cell.SetHeaderToolTip();
					cell.InitializeRightToLeft(rightToLeft);
					CacheHeaderSkinElementInfo(header, painter);
				}
			}
		}
		protected internal abstract void CacheHeaderSkinElementInfo(SchedulerHeader header, SchedulerHeaderPainter painter);
		protected internal virtual void CalcCellsLayout(SchedulerHeaderPainter painter) {
			int count = Cells.Count;
			for(int i = 0; i < count; i++) {
				YearSingleMonthCell cell = (YearSingleMonthCell)Cells[i];
				CalcCellLayoutCore(cell, painter);
			}
		}
		/// <summary>
		/// The view info decides per cell whether the header caption is hidden.
		/// </summary>
		protected internal virtual void CalcCellLayoutCore(YearSingleMonthCell cell, SchedulerHeaderPainter painter) {
			bool hideCellCaption = ViewInfo.ShouldHideCellContent(cell);
			cell.CalcLayout(hideCellCaption, painter);
		}
		protected Color OutOfScopeDaysBackColor { get; set; }
		/// <summary>
		/// Cells are created only while the collection is empty, so final appearance, captions and
		/// header measurements are computed once. Borders are cleared and rebuilt on every call
		/// from that call's group-separator flags.
		/// </summary>
		public void CalcPreliminaryLayout(DateTime[] monthDates, GraphicsCache cache, SingleMonthPainter containerPainter, bool groupSeparatorBeforeWeek, bool groupSeparatorAfterWeek) {
			SchedulerHeaderPainter painter = containerPainter.HeaderPainter;
			bool finalAppearanceNotCalculated = false;
			if (Cells.Count == 0) {
				// The out-of-scope back color is read before any cell is created.
				OutOfScopeDaysBackColor = containerPainter.GetOutOfScopeDaysBackColor(ColorSchema);
				CreateCells(monthDates);
				finalAppearanceNotCalculated = true;
			}
			if (finalAppearanceNotCalculated)
				CalculateFinalAppearance(viewInfo.PaintAppearance, ColorSchema);
			ResetCellsBorderBounds();
			InitializeCellsBorders(groupSeparatorBeforeWeek, groupSeparatorAfterWeek);
			if (finalAppearanceNotCalculated) {
				foreach (YearSingleMonthCell cell in Cells) {
					cell.SetHeaderCaption(viewInfo.GetCaptionFormatProvider(), cache);
					cell.HeaderPreliminaryResult = cell.Header.CalculateHeaderPreliminaryLayout(cache, painter);
				}
			}
		}
		/// <summary>
		/// Month of the date halfway through the interval, using whole days and integer division.
		/// Example: 29 March to 5 April spans 7 days, giving an offset of 3 and a midpoint of 1
		/// April, so the result is 4.
		/// </summary>
		protected int MainMonth {
			get {
				int weekOffset = (Interval.End - Interval.Start).Days/2;
				DateTime midWeekDate = Interval.Start + new TimeSpan(weekOffset, 0, 0, 0);
				return midWeekDate.Month;
			}
		}
		/// <summary>
		/// Each date becomes a one-day cell, and IntervalResources gets a matching entry in the
		/// same order, keyed by category when the cell has one and by resource otherwise.
		/// </summary>
		protected virtual void CreateCells(DateTime[] monthDates) {
			int count = monthDates.Length;
			for (int i = 0; i < count; i++) {
				TimeInterval cellInterval = new TimeInterval(monthDates[i], DateTimeHelper.DaySpan);
				SchedulerViewCellBase cell = CreateCell(cellInterval);
				Cells.Add(cell);
				if (cell.ResourceCategory != null)
					IntervalResources.Add(new IntervalCategory(cell.Interval, cell.ResourceCategory));
				else
					IntervalResources.Add(new IntervalResource(cell.Interval, cell.Resource));
			}
		}
		/// <summary>
		/// Clears all four border rectangles so that borders from a previous layout do not survive
		/// on sides that are no longer enabled.
		/// </summary>
		void ResetCellsBorderBounds() {
			for (int i = 0; i < Cells.Count; i++) {
				SingleMonthCellBase cell = (SingleMonthCellBase)Cells[i];
				cell.RightBorderBounds = cell.LeftBorderBounds = cell.TopBorderBounds = cell.BottomBorderBounds = Rectangle.Empty;
			}
		}
		protected internal virtual void InitializeCellsBorders(bool groupSeparatorBeforeWeek, bool groupSeparatorAfterWeek) {
			int count = Cells.Count;
			for(int i = 0; i < count; i++) {
				SingleMonthCellBase cell = (SingleMonthCellBase)Cells[i];
				InitializeCellBorders(cell, groupSeparatorBeforeWeek, groupSeparatorAfterWeek);
			}
		}
		protected internal abstract void InitializeCellBorders(SingleMonthCellBase cell, bool groupSeparatorBeforeWeek, bool groupSeparatorAfterWeek);
	}
}
