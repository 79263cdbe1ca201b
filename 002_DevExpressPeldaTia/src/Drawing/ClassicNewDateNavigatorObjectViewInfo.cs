/*
 * Supplies the date navigator's calendar view infos, day cells, painters and printer for the
 * classic-new style, the info-args style and printing. The view infos build
 * DateNavigatorDayNumberCellInfo day cells. When the owning DateNavigator has a SchedulerControl
 * with WorkDays, they treat the scheduler's non-work days as holidays; otherwise the editor's own
 * holiday rule applies. Explicit IDateNavigatorObjectViewInfo members let code holding only the
 * interface set the view and header and create day cells. The print variant turns off interactive
 * styling and keeps only days of the current month. The object painter draws a hot-track frame on
 * top of the usual day cell.
 */
#region Using Directives
using DevExpress.DalratraEditors.Controls;
using DevExpress.DalratraEditors.ViewInfo;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.PeldaTia.Native;
using DevExpress.DalratraEditors.Calendar;
using DevExpress.PeldaTia;
#endregion
namespace DevExpress.PeldaTia.Drawing {
	#region ClassicNewDateNavigatorObjectViewInfo
	public class ClassicNewDateNavigatorObjectViewInfo : ClassicNewCalendarObjectViewInfo, IDateNavigatorObjectViewInfo {
		#region Ctors
		public ClassicNewDateNavigatorObjectViewInfo(CalendarControlBase calendar)
			: base(calendar) {
		}
		#endregion
		#region Properties
		/// <summary>
		/// This is a hard cast, so it throws InvalidCastException if the calendar given to the
		/// constructor is not a DateNavigator. IsHolidayDate depends on it.
		/// </summary>
		DateNavigator DateNavigator { get { return (DateNavigator)Calendar; } }
		#endregion
		#region IDateNavigatorObjectViewInfo Members
		DateNavigatorBase IDateNavigatorObjectViewInfo.DateNavigator { get { return DateNavigator; } }
		#endregion
		/// <summary>
		/// Scheduler work days take priority: a date is a holiday only when the scheduler's
		/// WorkDays says it is not a work day. The base rule applies when no scheduler is attached
		/// or WorkDays is null.
		/// </summary>
		protected override bool IsHolidayDate(CalendarCellViewInfo cell) {
			SchedulerControl control = DateNavigator.SchedulerControl;
			if (control != null && control.WorkDays != null)
				return !control.WorkDays.IsWorkDay(cell.Date);
			return base.IsHolidayDate(cell);
		}
		/// <summary>
		/// Both this override and the explicit interface CreateDayCell go through
		/// CreateDayCellCore. Cells built during layout and cells requested through the interface
		/// are therefore the same type, one that carries HotTrack.
		/// </summary>
		protected override CalendarCellViewInfo CreateDayCell(System.DateTime date) {
			return CreateDayCellCore(date);
		}
		CalendarCellViewInfo CreateDayCellCore(System.DateTime date) {
			return new DateNavigatorDayNumberCellInfo(date, this);
		}
		#region IDateNavigatorObjectViewInfo Members
		/// <summary>
		/// These explicit members expose the View and ShowHeader setters and GetFirstDayOffset to
		/// code that holds only the interface.
		/// </summary>
		void IDateNavigatorObjectViewInfo.SetView(DateEditCalendarViewType view) { View = view; }
		DevExpress.DalratraEditors.Calendar.CalendarCellViewInfo IDateNavigatorObjectViewInfo.CreateDayCell(System.DateTime date) { return CreateDayCellCore(date); }
		int IDateNavigatorObjectViewInfo.GetFirstDayOffset(System.DateTime date) { return GetFirstDayOffset(date); }
		void IDateNavigatorObjectViewInfo.SetShowHeader(bool showHeader) {
			ShowHeader = showHeader;
		}
		#endregion
	}
	#endregion
	#region DateNavigatorBaseInfoArgs
	public abstract class DateNavigatorBaseInfoArgs : DevExpress.DalratraEditors.ViewInfo.CalendarObjectViewInfo, IDateNavigatorObjectViewInfo {
		protected DateNavigatorBaseInfoArgs(DevExpress.DalratraEditors.Controls.CalendarControl calendar)
			: base(calendar) {
		}
		#region IDateNavigatorObjectViewInfo Members
		/// <summary>
		/// Casts to DateNavigatorBase rather than DateNavigator, so this cast accepts any navigator
		/// derived from DateNavigatorBase.
		/// </summary>
		DateNavigatorBase IDateNavigatorObjectViewInfo.DateNavigator { get { return (DateNavigatorBase)base.Calendar; } }
		#endregion
		protected override DevExpress.DalratraEditors.Calendar.CalendarCellViewInfo CreateDayCell(System.DateTime date) {
			return CreateDayCellCore(date);
		}
		DevExpress.DalratraEditors.Calendar.CalendarCellViewInfo CreateDayCellCore(System.DateTime date) {
			return new DateNavigatorDayNumberCellInfo(date, this);
		}
		#region IDateNavigatorObjectViewInfo Members
		void IDateNavigatorObjectViewInfo.SetView(DevExpress.DalratraEditors.Controls.DateEditCalendarViewType view) { View = view; }
		DevExpress.DalratraEditors.Calendar.CalendarCellViewInfo IDateNavigatorObjectViewInfo.CreateDayCell(System.DateTime date) { return CreateDayCellCore(date); }
		int IDateNavigatorObjectViewInfo.GetFirstDayOffset(System.DateTime date) { return GetFirstDayOffset(date); }
		void IDateNavigatorObjectViewInfo.SetShowHeader(bool showHeader) {
			ShowHeader = showHeader;
		}
		#endregion
	}
	#endregion
	#region DateNavigatorBoldedInfoArgs
	public class DateNavigatorBoldedInfoArgs : DateNavigatorInfoArgs {
		public DateNavigatorBoldedInfoArgs(DateNavigator control)
			: base(control) {
		}
		/// <summary>
		/// Only the protected override changes here. The interface CreateDayCell, implemented in
		/// DateNavigatorBaseInfoArgs, still returns a plain DateNavigatorDayNumberCellInfo.
		/// </summary>
		protected override DevExpress.DalratraEditors.Calendar.CalendarCellViewInfo CreateDayCell(System.DateTime date) {
			return DateNavigatorObjectViewInfoHelper.CreateBoldedCell(this, date);
		}
	}
	#endregion
	#region DateNavigatorDayNumberCellInfo
	public class DateNavigatorDayNumberCellInfo : CalendarCellViewInfo, IDateNavigatorCellInfo {
		public DateNavigatorDayNumberCellInfo(System.DateTime date, DevExpress.DalratraEditors.ViewInfo.CalendarObjectViewInfo viewInfo)
			: base(date, viewInfo) {
		}
		#region Obsolete 14.1
		[System.Obsolete("Use the Appearance.FontStyleDelta property instead."), System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public bool Bold {
			// Reads true only when the delta is exactly Bold, so a delta of Bold combined with
			// Italic reads as false. Setting false writes Regular.
			get { return Appearance.FontStyleDelta == System.Drawing.FontStyle.Bold; }
			set { Appearance.FontStyleDelta = value ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular; }
		}
		#endregion
		#region IDateNavigatorCellInfo Members
		/// <summary>
		/// DateNavigatorObjectPainter.DrawDayCell reads this flag to decide whether to draw the
		/// hot-track frame.
		/// </summary>
		public bool HotTrack { get; set; }
		#endregion
	}
	#endregion
	#region DateNavigatorInfoArgs
	public class DateNavigatorInfoArgs : DateNavigatorBaseInfoArgs {
		public DateNavigatorInfoArgs(DateNavigator control)
			: base(control) {
		}
		DateNavigator DateNavigator { get { return (DateNavigator)Calendar; } }
		/// <summary>
		/// Same rule as the classic-new view info: scheduler work days decide first, and the base
		/// rule applies when there is no scheduler or no WorkDays.
		/// </summary>
		protected override bool IsHolidayDate(DevExpress.DalratraEditors.Calendar.CalendarCellViewInfo cell) {
			SchedulerControl control = DateNavigator.SchedulerControl;
			if (control != null && control.WorkDays != null)
				return !control.WorkDays.IsWorkDay(cell.Date);
			return base.IsHolidayDate(cell);
		}
	}
	#endregion
	#region DateNavigatorPrintInfoArgs
	public class DateNavigatorPrintInfoArgs : DateNavigatorBoldedInfoArgs {
		public DateNavigatorPrintInfoArgs(DateNavigator control)
			: base(control) {
		}
		/// <summary>
		/// Every date is drawn as active, and selection, today and holiday styling are all
		/// suppressed, so printed output shows none of this state.
		/// </summary>
		protected override bool IsDateActive(DevExpress.DalratraEditors.Calendar.CalendarCellViewInfo cell) { return true; }
		protected override bool IsDateSelected(DevExpress.DalratraEditors.Calendar.CalendarCellViewInfo cell) { return false; }
		protected override bool IsHolidayDate(DevExpress.DalratraEditors.Calendar.CalendarCellViewInfo cell) { return false; }
		protected override bool IsToday(DevExpress.DalratraEditors.Calendar.CalendarCellViewInfo cell) { return false; }
		public override System.DateTime GetFirstVisibleDate(System.DateTime editDate) {
			return DateNavigatorObjectViewInfoHelper.CalculateFirstVisibleDate(this, editDate);
		}
		/// <summary>
		/// Keeps the base checks, then drops days from neighbouring months. With CurrentDate in
		/// March, 28 February and 1 April are refused, while 1 March passes.
		/// </summary>
		protected override bool CanAddDate(System.DateTime date) {
			if (!base.CanAddDate(date))
				return false;
			return date.Month == CurrentDate.Month;
		}
		/// <summary>
		/// Min/max limits are ignored, so no day of the current month is cut off by them.
		/// </summary>
		protected override bool IsInsideMinMaxRange(System.DateTime date) {
			return true;
		}
	}
	#endregion
}
namespace DevExpress.PeldaTia.Drawing {
	#region DateNavigatorPainterBase
	public class DateNavigatorPainterBase : DevExpress.DalratraEditors.Drawing.CalendarPainter {
		protected override DevExpress.DalratraEditors.Calendar.CalendarObjectPainterBase GetCalendarPainter() {
			return new DateNavigatorObjectPainter();
		}
	}
	#endregion
}
namespace DevExpress.PeldaTia.Drawing {
	#region DateNavigatorPainter
	public class DateNavigatorPainter : DateNavigatorPainterBase {
	}
	#endregion
}
namespace DevExpress.PeldaTia.Drawing {
	#region DateNavigatorPrinter
	public class DateNavigatorPrinter : DateNavigatorPrinterBase {
		public DateNavigatorPrinter(DateNavigator control)
			: base(control) {
		}
	}
	#endregion
}
namespace DevExpress.PeldaTia.Drawing {
	#region DateNavigatorPrinterBase
	public class DateNavigatorPrinterBase : DevExpress.DalratraEditors.Calendar.CalendarObjectPainterBase {
		public DateNavigatorPrinterBase(DateNavigatorBase control) {
		}
		/// <summary>
		/// Draws only CurrentDate's month-and-year text, formatted with the "Y" pattern of the view
		/// info's DateFormat, into the header content bounds. The base header drawing is not
		/// called.
		/// </summary>
		protected override void DrawHeader(DevExpress.DalratraEditors.Calendar.CalendarControlObjectInfoArgs info) {
			DevExpress.DalratraEditors.ViewInfo.CalendarObjectViewInfo viewInfo = (DevExpress.DalratraEditors.ViewInfo.CalendarObjectViewInfo)info.ViewInfo;
			viewInfo.CalendarInfo.PaintStyle.HeaderAppearance.DrawString(info.Cache, viewInfo.CurrentDate.ToString("Y", viewInfo.DateFormat), viewInfo.Header.ContentBounds);
		}
	}
	#endregion
}
namespace DevExpress.PeldaTia.Drawing {
	#region DateNavigatorObjectPainter
	public class DateNavigatorObjectPainter : DevExpress.DalratraEditors.Drawing.CalendarObjectPainter {
		protected override void DrawDayCell(DevExpress.DalratraEditors.Calendar.CalendarCellObjectInfoArgs e) {
			// The base cell is painted first so that the hot-track frame lands on top of it.
			base.DrawDayCell(e);
			DateNavigatorDayNumberCellInfo cell = e.ViewInfo as DateNavigatorDayNumberCellInfo;
			if ((cell != null) && cell.HotTrack) {
				DrawCellHotTrack(e.Cache, cell);
			}
		}
		/// <summary>
		/// Draws two nested rectangles one pixel apart with the cell's fore-colour pen, giving a
		/// two-pixel frame. For bounds 10,10,30x20, the second rectangle is 11,11,28x18.
		/// </summary>
		protected void DrawCellHotTrack(DevExpress.Utils.Drawing.GraphicsCache cache, DevExpress.DalratraEditors.Calendar.CalendarCellViewInfo c) {
			System.Drawing.Rectangle rect = c.Bounds;
			System.Drawing.Pen pen = c.Appearance.GetForePen(cache);
			cache.DrawRectangle(pen, rect);
			rect.Inflate(-1, -1);
			cache.DrawRectangle(pen, rect);
		}
	}
	#endregion
}
