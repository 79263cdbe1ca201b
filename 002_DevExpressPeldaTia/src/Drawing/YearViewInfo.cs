/*
 * Lays out and paints the year view on top of the month-view layout, adding a collection of month
 * headers beside the day-of-week headers. Final layout runs in a fixed order. Headers come first,
 * then cells in the area the headers leave. Stale appointments and more-buttons are then cleared,
 * followed by navigation buttons, appointments and time-region areas. Hit testing tries the base
 * layout before the month headers. Auto-scroll hot zones are picked by right-to-left mode. The
 * preliminary layout result keeps the worst-cell measurements that are carried over between
 * layouts, and it disposes the week and month header collections it owns.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.ComponentModel.Design;
using DevExpress.Utils.Drawing;
using DevExpress.DalratraPrinting;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Printing;
using DevExpress.Utils;

namespace DevExpress.PeldaTia.Drawing {
	#region YearViewInfo
	public class YearViewInfo : MonthViewInfo {
		#region Fields
		/// <summary>
		/// GetCellBounds reads these headers' widths, and hit testing searches them after the base
		/// layout.
		/// </summary>
		SchedulerHeaderCollection monthHeaders = new SchedulerHeaderCollection();
		#endregion
		public YearViewInfo(MonthView view)
			: base(view) {
		}

		#region Properties

		public SchedulerHeaderCollection MonthHeaders { get { return monthHeaders; } }
		#region View
		/// <summary>
		/// Throws InvalidCastException if the base view is not a YearView.
		/// </summary>
		public new YearView View { get { return (YearView)base.View; } }
		#endregion
		#region PaintAppearance
		public new YearViewAppearance PaintAppearance { get { return (YearViewAppearance)base.PaintAppearance; } }
		#endregion
		#region MonthCount
		public int MonthCount { get { return View.MonthCount; } }
		#endregion
		internal new YearViewPreliminaryLayoutResult PreliminaryLayoutResult { get { return (YearViewPreliminaryLayoutResult)base.PreliminaryLayoutResult; } }
		#endregion

		#region Methods
		/// <summary>
		/// Builds a new appearance on each call. The caption colours come from the month-specific
		/// properties, while the caption lines and selection are shared with GetWeekAppearance.
		/// </summary>
		public virtual BaseHeaderAppearance GetMonthAppearance() {
			BaseHeaderAppearance appearance = new BaseHeaderAppearance();
			appearance.HeaderCaption.Assign(PaintAppearance.MonthHeaderCaption);
			appearance.HeaderCaptionLine.Assign(PaintAppearance.HeaderCaptionLine);
			appearance.AlternateHeaderCaption.Assign(PaintAppearance.MonthAlternateHeaderCaption);
			appearance.AlternateHeaderCaptionLine.Assign(PaintAppearance.AlternateHeaderCaptionLine);
			appearance.Selection.Assign(PaintAppearance.Selection);
			return appearance;
		}
		public virtual BaseHeaderAppearance GetWeekAppearance() {
			BaseHeaderAppearance appearance = new BaseHeaderAppearance();
			appearance.HeaderCaption.Assign(PaintAppearance.WeekHeaderCaption);
			appearance.HeaderCaptionLine.Assign(PaintAppearance.HeaderCaptionLine);
			appearance.AlternateHeaderCaption.Assign(PaintAppearance.WeekAlternateHeaderCaption);
			appearance.AlternateHeaderCaptionLine.Assign(PaintAppearance.AlternateHeaderCaptionLine);
			appearance.Selection.Assign(PaintAppearance.Selection);
			return appearance;
		}
		internal DateTime[] GetMonthDates(TimeInterval interval) {
			return DateTimeHelper.GetDates(interval);
		}
		internal YearHorizontalMonthViewInfo CreateResourceMonth(Resource resource, TimeInterval interval, SchedulerColorSchema colorSchema) {
			return new YearHorizontalMonthViewInfo(this, resource, interval, colorSchema);
		}
		internal YearHorizontalMonthViewInfo CreateResourceMonth(ResourceCategory resourceCategory, TimeInterval interval, SchedulerColorSchema colorSchema) {
			return new YearHorizontalMonthViewInfo(this, resourceCategory, interval, colorSchema);
		}
		/// <summary>
		/// The base fields are copied first; the old result must be a
		/// YearViewPreliminaryLayoutResult, or the cast throws.
		/// </summary>
		internal override void CopyPreliminaryResult(ViewInfoBasePreliminaryLayoutResult oldPreliminaryResult) {
			base.CopyPreliminaryResult(oldPreliminaryResult);
			YearViewPreliminaryLayoutResult result = (YearViewPreliminaryLayoutResult)oldPreliminaryResult;
			PreliminaryLayoutResult.WorstCell = result.WorstCell;
			PreliminaryLayoutResult.WorstCellAlternate = result.WorstCellAlternate;
			PreliminaryLayoutResult.WorstCellBounds = result.WorstCellBounds;
		}
		protected internal override ViewInfoBasePreliminaryLayoutResult CreatePreliminaryLayoutResult() {
			return new YearViewPreliminaryLayoutResult();
		}
		/// <summary>
		/// A null cache raises an argument exception. Zero-width or zero-height bounds skip every
		/// step, so the previous layout stays in place.
		/// </summary>
		protected internal override void CalcFinalLayoutCore(GraphicsCache cache) {
			if (cache == null)
				Exceptions.ThrowArgumentException("cache", cache);
			if (Bounds.Width > 0 && Bounds.Height > 0) {
				// Extends the area upward by the painter's overlap, so headers start above Bounds.
				Rectangle bounds = RectUtils.ExpandToTop(Bounds, Painter.ViewAreaOverlap);
				ExecuteHeadersLayoutCalculator(cache, bounds);
				// This must follow the header step, because GetCellBounds measures the headers
				// that step has just placed.
				ExecuteCellsLayoutCalculator(cache, GetCellBounds(bounds));
				// Clearing runs before appointment layout, and it affects only cells not yet
				// calculated.
				ClearCellContainerAppointments();
				ClearCellContainerMoreButtons();
				ExecuteNavigationButtonsLayoutCalculator(cache);
				ExecuteAppointmentLayoutCalculator(cache);
				ExecuteAreasFinalLayout();
			}
		}
		/// <summary>
		/// Month headers are searched only when the base layout reports no hit.
		/// </summary>
		protected internal override SchedulerHitInfo CalculateLayoutHitInfo(Point pt) {
			SchedulerHitInfo hitInfo = base.CalculateLayoutHitInfo(pt);
			if (hitInfo.HitTest != DevExpress.PeldaTia.SchedulerHitTest.None) 
				return hitInfo;
			return CalculateHeaderCollectionHitInfo(pt, monthHeaders);
		}
		protected internal override AutoScrollerHotZoneCollection PopulateHotZones() {
			WinFormsSchedulerMouseHandler mouseHandler = View.Control.MouseHandler;
			AutoScrollerHotZoneCollection result = new AutoScrollerHotZoneCollection();
			// Each branch adds the same four zones, using the mirrored classes in right-to-left
			// mode.
			if (this.Painter.IsRightToLeft) {
				result.Add(new SchedulerYearViewGroupByDateScrollResourceForwardHotZoneRTL(mouseHandler));
				result.Add(new SchedulerYearViewGroupByDateScrollResourceBackwardHotZoneRTL(mouseHandler));
				result.Add(new SchedulerYearViewGroupByResourceBackwardHotZoneRTL(mouseHandler));
				result.Add(new SchedulerYearViewGroupByResourceForwardHotZoneRTL(mouseHandler));
			} else {
				result.Add(new SchedulerYearViewGroupByDateScrollResourceForwardHotZone(mouseHandler));
				result.Add(new SchedulerYearViewGroupByDateScrollResourceBackwardHotZone(mouseHandler));
				result.Add(new SchedulerYearViewGroupByResourceBackwardHotZone(mouseHandler));
				result.Add(new SchedulerYearViewGroupByResourceForwardHotZone(mouseHandler));
			}
			return result;
		}
		protected internal override void ExecuteAppointmentLayoutCalculatorCore(GraphicsCache cache) {
			AppointmentFinalLayoutCalculator calculator = CreateAppointmentFinalLayoutCalculator(cache);
			calculator.CalculateLayout();
		}
		/// <summary>
		/// Example: with week-day header heights 20 and 22 and month header widths 40 and 35, it
		/// cuts 22 pixels from the top and 40 from the left (from the right in right-to-left mode).
		/// With empty collections both cuts are 0 and the bounds are unchanged.
		/// </summary>
		protected Rectangle GetCellBounds(Rectangle bounds) {
			Rectangle result = bounds;
			int maxWeekHeaderHeight = 0;
			for (int i = 0; i < WeekDaysHeaders.Count; i++)
				maxWeekHeaderHeight = Math.Max(maxWeekHeaderHeight, WeekDaysHeaders[i].Bounds.Height);
			int monthHeaderWidth = 0;
			for (int i = 0; i < monthHeaders.Count; i++)
				monthHeaderWidth = Math.Max(monthHeaderWidth, monthHeaders[i].Bounds.Width);
			result = RectUtils.CutFromTop(result, maxWeekHeaderHeight);
			if (Painter.IsRightToLeft)
				result = RectUtils.CutFromRight(result, monthHeaderWidth);
			else
				result = RectUtils.CutFromLeft(result, monthHeaderWidth);
			return result;
		}
		protected override void ClearCellContainerAppointments() {
			// Cells already calculated keep their appointments; a container that is not a
			// SingleMonthViewInfo makes the foreach cast throw.
			foreach (SingleMonthViewInfo cell in PreliminaryLayoutResult.CellContainers) {
				if (!cell.IsCalculated)
					cell.AppointmentViewInfos.Clear();
			}
		}
		protected override void ClearCellContainerMoreButtons() {
			foreach (SingleMonthViewInfo cell in PreliminaryLayoutResult.CellContainers) {
				if (!cell.IsCalculated)
					cell.MoreButtons.Clear();
			}
		}
		protected override void CalculateAreaLayout(SchedulerViewCellContainer cellContainer) {
			// The container must be a YearHorizontalMonthViewInfo. Weekends are not compressed,
			// and the old regions are cleared first so repeated layouts do not add duplicates.
			YearViewTimeRegionCalculator calculator = new YearViewTimeRegionCalculator((YearHorizontalMonthViewInfo)cellContainer, View.Control.TimeZoneHelper);
			calculator.CompressWeekEnd = false;
			cellContainer.TimeRegions.Clear();
			calculator.CalculateTo(View.Control.TimeRegions, cellContainer.TimeRegions);
		}
		protected override void CalculateAppointmentsPreliminaryLayout(GraphicsCache cache) {
			AppointmentPreliminaryLayoutCalculator calculator = CreateAppointmentPreliminaryLayoutCalculator();
			// Appends to the collection without clearing it first.
			PreliminaryLayoutResult.AppointmentLayoutInfoCollections.AddRange(calculator.CalculatePreliminaryLayout());
		}
		AppointmentPreliminaryLayoutCalculator CreateAppointmentPreliminaryLayoutCalculator() {
			// AppointmentAutoHeight also decides the final calculator in
			// CreateAppointmentFinalLayoutCalculator, so the preliminary and final passes use
			// matching calculators.
			if (AppointmentAutoHeight)
				return new YearViewAppointmentAutoHeightPreliminaryLayoutCalculator(this);
			return new YearViewAppointmentPreliminaryLayoutCalculator(this);
		}
		AppointmentFinalLayoutCalculator CreateAppointmentFinalLayoutCalculator(GraphicsCache cache) {
			if (AppointmentAutoHeight)
				return new YearViewAppointmentAutoHeightFinalLayoutCalculator(this, cache);
			return new YearViewAppointmentFinalLayoutCalculator(this, cache);
		}

		/// <summary>Paints the month and day-of-week headers and the corners, and each day's number in its cell's header, as the month view paints its own.</summary>
		public override void Paint(GraphicsCache cache) {
			// The base view paints first, so the headers and day numbers are drawn over its
			// output.
			base.Paint(cache);
			foreach (SchedulerHeader header in MonthHeaders.Concat(WeekDaysHeaders).Concat(Corners))
				PaintHeader(cache, header, header.CaptionAppearance);
			foreach (SchedulerViewCellContainer month in CellContainers)
				foreach (YearSingleMonthCell cell in month.Cells.OfType<YearSingleMonthCell>())
					DrawText(cache, cell.Header.Caption, PaintAppearance.HeaderCaption, cell.HeaderBounds, StringAlignment.Far);
		}
		/// <summary>
		/// Left empty, so the week-day headers are not disposed through this call.
		/// </summary>
		protected internal override void DisposeWeekDaysHeaders() {
			//No Implementation for Year View
		}
		#endregion
	}
	#endregion
	#region YearViewPreliminaryLayoutResult
	/// <summary>
	/// Holds the year view's preliminary layout data: the worst-cell measurements and the week and
	/// month header collections.
	/// </summary>
	public class YearViewPreliminaryLayoutResult : WeekViewPreliminaryLayoutResult {
		#region Fields
		SchedulerHeaderCollection weekHeaders = new SchedulerHeaderCollection();
		SchedulerHeaderCollection monthHeaders = new SchedulerHeaderCollection();
		#endregion
		#region Properties
		/// <summary>
		/// CopyPreliminaryResult carries these three values into the next layout result.
		/// </summary>
		internal YearSingleMonthCell WorstCell { get; set; }
		internal YearSingleMonthCell WorstCellAlternate { get; set; }
		internal Rectangle WorstCellBounds { get; set; }
		#endregion
		protected override void Dispose(bool disposing) {
			base.Dispose(disposing);
			// Each header is disposed and the collection emptied, so a second Dispose finds
			// nothing left to dispose.
			if (disposing) {
				weekHeaders.ForEach(x => x.Dispose());
				weekHeaders.Clear();
				monthHeaders.ForEach(x => x.Dispose());
				monthHeaders.Clear();
			}
		}
		public SchedulerHeaderCollection WeekHeaders { get { return weekHeaders; } }
		public SchedulerHeaderCollection MonthHeaders { get { return monthHeaders; } }
	}
	 #endregion
}
