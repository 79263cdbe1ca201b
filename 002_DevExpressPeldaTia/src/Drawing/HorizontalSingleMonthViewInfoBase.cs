/*
 * Lays out one month of the year view as a horizontal strip of one-day cells. Each cell takes its
 * horizontal span from anchor bounds and its vertical span from the month's own bounds.
 * Construction captures today's date in the client time zone, which is used to choose the
 * alternate header style. Each cell gets work days, weekend highlighting and out-of-scope-day
 * settings from the view. After the cells are built, one interval entry covering the calendar
 * month is recorded against the resource category or, when there is none, against the resource.
 */
using System;
using System.Drawing;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Native;
using System.Collections.Generic;
namespace DevExpress.PeldaTia.Drawing {
	#region HorizontalSingleMonthViewInfoBase
	public abstract class HorizontalSingleMonthViewInfoBase : SingleMonthViewInfo{
		protected HorizontalSingleMonthViewInfoBase(ISupportWeekCells viewInfo, Resource resource, TimeInterval interval, SchedulerColorSchema colorSchema)
			: base(viewInfo, resource, interval, colorSchema) {
		}
	}
	#endregion
	#region YearHorizontalMonthViewInfo
	public class YearHorizontalMonthViewInfo : HorizontalSingleMonthViewInfoBase {
		DateTime today;
		public YearHorizontalMonthViewInfo(ISupportWeekCells viewInfo, Resource resource, TimeInterval interval, SchedulerColorSchema colorSchema)
			: base(viewInfo, resource, interval, colorSchema) {
			Initialize();
		}
		public YearHorizontalMonthViewInfo(ISupportWeekCells viewInfo, ResourceCategory resourceCategory, TimeInterval interval, SchedulerColorSchema colorSchema)
			: base(viewInfo, resourceCategory.SelectedResource, interval, colorSchema) {
			ResourceCategory = resourceCategory;
			Initialize();
		}
		#region Properties
		public YearViewInfo ViewInfo { get { return (YearViewInfo)base.ViewInfo; } }
		/// <summary>
		/// Default resolves to false, so out-of-scope days are shown only when the view sets True.
		/// </summary>
		internal bool CanShowOutOfScopeDays {
			get {
				switch (ViewInfo.View.ShowOutOfScopeDays) {
					case DevExpress.Utils.DefaultBoolean.True: return true;
					case DevExpress.Utils.DefaultBoolean.False: return false;
					case DevExpress.Utils.DefaultBoolean.Default:
					default:
						return false;
				}
			}
		}
		#endregion
		#region CreateCellInstance
		protected internal override SchedulerViewCellBase CreateCellInstance() {
			return new YearSingleMonthCell(ViewInfo.PaintAppearance.SingleWeekCellHeaderAppearance, MainMonth, ViewInfo.EnhancedBorderCalculation);
		}
		#endregion
		#region CacheHeaderSkinElementInfo
		/// <summary>
		/// This override is left empty, so no header skin element info is cached for these cells.
		/// </summary>
		protected internal override void CacheHeaderSkinElementInfo(SchedulerHeader header, SchedulerHeaderPainter painter) {
		}
		#endregion
		#region CalcCellRectangles
		/// <summary>
		/// Produces one rectangle per anchor. Each keeps Bounds' Y and Height and takes X and Width
		/// from its anchor; dates and painter are not read. With Bounds at Y 40, height 18, and an
		/// anchor at X 100, width 25, the cell is 100,40,25x18.
		/// </summary>
		protected internal override Rectangle[] CalcCellRectangles(DateTime[] dates, Rectangle[] anchorBounds, SchedulerHeaderPainter painter) {
			List<Rectangle> rectangles = new List<Rectangle>();
			for (int i = 0; i < anchorBounds.Length; i++) {
				Rectangle rect = Bounds;
				rect.X = anchorBounds[i].Left;
				rect.Width = anchorBounds[i].Width;
				rectangles.Add(rect);
			}
			return rectangles.ToArray();
		}
		#endregion
		#region InitializeCellBorders
		/// <summary>
		/// Only the leading edge gets a border, on both the cell and its header: left in
		/// left-to-right layout, right in right-to-left. The bottom border follows the month's
		/// HasBottomBorder.
		/// </summary>
		protected internal override void InitializeCellBorders(SingleMonthCellBase cell, bool groupSeparatorBeforeWeek, bool groupSeparatorAfterWeek) {
			cell.HasBottomBorder = HasBottomBorder;
			if (ViewInfo.View.Control.IsRightToLeft) {
				cell.HasRightBorder = true;
				cell.Header.HasRightBorder = true;
			} else {
				cell.HasLeftBorder = true;
				cell.Header.HasLeftBorder = true;
			}
		}
		#endregion
		#region CalculateCellHeaderAlternate
		protected internal override bool CalculateCellHeaderAlternate(DateTime date) {
			if (!ViewInfo.View.HeaderAlternateEnabled)
				return false;
			// This is exact DateTime equality, and today holds only a date part, so a cell date
			// that carries a time never matches.
			return date == today;
		}
		#endregion
		#region Today
		protected internal DateTime Today { get { return today; } set { today = value; } }
		#endregion
		void Initialize() {
			TimeZoneHelper tzHelper = ViewInfo.View.Control.InnerControl.TimeZoneHelper;
			// The current local time is converted to the client time zone before the date is
			// taken, so near midnight this date can differ from the machine's local date.
			today = TimeZoneEngineBase.ConvertTime(DateTimeHelper.Now, TimeZoneEngine.Local, tzHelper.ClientTimeZone).Date;
		}
		#region InitializeCell
		protected internal override void InitializeCell(SchedulerViewCellBase cell, TimeInterval interval) {
			base.InitializeCell(cell, interval);
			YearSingleMonthCell yearCell = (YearSingleMonthCell)cell;
			yearCell.WorkDays = ViewInfo.View.Control.WorkDays.GetWeekDays();
			yearCell.HighlightWeekends = CanHighlightWeekends;
			yearCell.ShowOutOfScopeDays = CanShowOutOfScopeDays;
			yearCell.OutOfScopeDaysBackColor = OutOfScopeDaysBackColor;
		}
		/// <summary>
		/// Unlike CanShowOutOfScopeDays, Default resolves to true here, so weekends are highlighted
		/// unless the view sets False.
		/// </summary>
		bool CanHighlightWeekends {
			get {
				switch (ViewInfo.View.HighlightWeekends) {
					case DevExpress.Utils.DefaultBoolean.True: return true;
					case DevExpress.Utils.DefaultBoolean.False: return false;
					case DevExpress.Utils.DefaultBoolean.Default:
					default:
						return true;
				}
			}
		}
		#endregion
		#region CreateCells
		protected override void CreateCells(DateTime[] monthDates) {
			int count = monthDates.Length;
			for (int i = 0; i < count; i++) {
				// Each cell covers exactly one day, starting at its date.
				TimeInterval interval = new TimeInterval(monthDates[i], DateTimeHelper.DaySpan);
				SchedulerViewCellBase cell = CreateCell(interval);
				Cells.Add(cell);
			}
			// The middle date falls inside the main month even when the strip starts or ends in
			// neighbouring months. For example, 42 dates from 26 February in a non-leap year put
			// 19 March at index 21, so the interval runs from 1 March to 1 April. An empty array
			// throws at this index.
			DateTime baseTime = monthDates[count / 2];
			TimeInterval categoryInterval = new TimeInterval(DateTimeHelper.GetBeginOfMonth(baseTime), DateTimeHelper.GetBeginOfMonth(baseTime.AddMonths(1)));
			if (ResourceCategory != null)
				IntervalResources.Add(new DevExpress.PeldaTia.Internal.IntervalCategory(categoryInterval, ResourceCategory));
			else
				IntervalResources.Add(new DevExpress.PeldaTia.Internal.IntervalResource(categoryInterval, Resource));
		}
		#endregion
	}
	#endregion
}
