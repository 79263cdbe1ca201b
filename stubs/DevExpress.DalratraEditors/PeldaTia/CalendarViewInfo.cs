// Stand-in for DevExpress.DalratraEditors (outside assembly): the calendar control's layout. The
// view info fits as many months as the client area holds (rows and columns of calendars, a today
// button under them); each calendar lays out its header, the day names and six weeks of day
// cells, and gives each cell its state (active, selected, today, holiday, special) and appearance.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using DevExpress.Utils;
using DevExpress.DalratraEditors.Calendar;
using DevExpress.DalratraEditors.Controls;
using DevExpress.DalratraEditors.ViewInfo;
namespace DevExpress.DalratraEditors.Controls {
	/// <summary>A day cell's state and appearance, handed to the calendar's cell style provider to adjust.</summary>
	public class CalendarCellStyle {
		public CalendarCellStyle(DevExpress.DalratraEditors.Calendar.CalendarCellViewInfo cell, DevExpress.DalratraEditors.Calendar.CalendarPaintStyle paintStyle) {
			Date = cell.Date;
			Active = cell.Active;
			Holiday = cell.Holiday;
			IsSpecial = cell.IsSpecial;
			Selected = cell.Selected;
			Today = cell.Today;
			Appearance = cell.Appearance;
			PaintStyle = paintStyle;
		}
		public DateTime Date { get; private set; }
		public bool Active { get; private set; }
		public bool Holiday { get; private set; }
		public bool IsSpecial { get; private set; }
		public bool Selected { get; private set; }
		public bool Today { get; private set; }
		public AppearanceObject Appearance { get; set; }
		public DevExpress.DalratraEditors.Calendar.CalendarPaintStyle PaintStyle { get; private set; }
	}
	/// <summary>Adjusts the appearance of each day cell.</summary>
	public interface ICalendarCellStyleProvider {
		void UpdateAppearance(CalendarCellStyle cell);
	}
	/// <summary>The layout of a calendar control: its calendars (one per month shown), its header and today button.</summary>
	public class CalendarViewInfoBase : DevExpress.DalratraEditors.ViewInfo.BaseStyleControlViewInfo {
		readonly CalendarCollection calendars = new CalendarCollection();
		readonly CalendarPaintStyle paintStyle = new CalendarPaintStyle();
		CalendarHeaderViewInfoBase header;
		public CalendarViewInfoBase(CalendarControlBase owner) : base(owner) {
		}
		public CalendarControlBase Calendar { get { return (CalendarControlBase)OwnerControl; } }
		public CalendarCollection Calendars { get { return calendars; } }
		public CalendarPaintStyle PaintStyle { get { return paintStyle; } }
		public CalendarHeaderViewInfoBase Header { get { return header ?? (header = CreateHeaderInfo()); } }
		public int ActualRowCount { get; private set; }
		public int ActualColumnCount { get; private set; }
		public Size CellSize { get; private set; }
		public Rectangle TodayButtonBounds { get; private set; }
		public bool IsReady { get; private set; }
		public DateTime LayoutStartDate { get; private set; }
		public DateEditCalendarViewType LayoutView { get; private set; }
		/// <summary>Whether the calendars' headers show the arrows that scroll the months.</summary>
		protected virtual bool AutoShowScrollButtons { get { return true; } }
		public bool ShowScrollButtons { get { return AutoShowScrollButtons; } }
		protected virtual CalendarObjectViewInfo CreateCalendar(int index) {
			return new CalendarObjectViewInfo(Calendar);
		}
		protected virtual CalendarHeaderViewInfoBase CreateHeaderInfo() {
			return new CalendarHeaderViewInfoBase(this);
		}
		/// <summary>Whether the calendar at index shows its header (all do).</summary>
		public virtual bool ShowCalendarHeader(int index) {
			return true;
		}
		/// <summary>The date one calendar on: a month in the month view, a year, a decade or a century in the others.</summary>
		public DateTime IncrementDate(DateTime date) {
			switch (Calendar.View) {
				case DateEditCalendarViewType.YearInfo:
					return date.AddYears(1);
				case DateEditCalendarViewType.YearsInfo:
					return date.AddYears(10);
				case DateEditCalendarViewType.YearsGroupInfo:
					return date.AddYears(100);
				default:
					return date.AddMonths(1);
			}
		}
		/// <summary>Called before the view changes.</summary>
		protected internal virtual void OnStateChanging(DateEditCalendarViewType prevView, DateEditCalendarViewType currView, bool shouldUpdateLayout) {
		}
		/// <summary>Called after the view changed; lays the calendars out again when asked.</summary>
		protected internal virtual void OnStateChanged(DateEditCalendarViewType prevView, DateEditCalendarViewType currView, bool shouldUpdateLayout) {
			if (shouldUpdateLayout)
				IsReady = false;
		}
		/// <summary>Called when a month is picked from the year view: the edit date becomes it.</summary>
		protected internal virtual void UpdateSelectionOnMonthListEditChanged(DateTime newDate) {
			Calendar.DateTime = newDate;
		}
		Size CalcCellSize() {
			int height = PaintStyle.DayCellAppearance.GetFont().Height;
			return new Size(height * 2 + 4, height + 6);
		}
		/// <summary>The size of one calendar and the today button.</summary>
		public Size CalcBestSize() {
			Size cell = CalcCellSize();
			return new Size(cell.Width * 7 + 2, cell.Height * 8 + (Calendar.ShowTodayButton ? cell.Height + 4 : 0) + 2);
		}
		protected override void CalcRects() {
			base.CalcRects();
			CellSize = CalcCellSize();
			Size calendarSize = new Size(CellSize.Width * 7, CellSize.Height * 8);
			int todayHeight = Calendar.ShowTodayButton ? CellSize.Height + 4 : 0;
			Rectangle content = ContentRect;
			ActualColumnCount = Math.Max(1, content.Width / calendarSize.Width);
			ActualRowCount = Math.Max(1, (content.Height - todayHeight) / calendarSize.Height);
			Calendars.Clear();
			DateTime date = Calendar.StartDate;
			int left = content.X + Math.Max(0, (content.Width - ActualColumnCount * calendarSize.Width) / 2);
			for (int row = 0; row < ActualRowCount; row++)
				for (int column = 0; column < ActualColumnCount; column++) {
					int index = row * ActualColumnCount + column;
					CalendarObjectViewInfo calendar = CreateCalendar(index);
					calendar.CurrentDate = date;
					calendar.View = Calendar.View;
					int x = Calendar.IsRightToLeft ? left + (ActualColumnCount - 1 - column) * calendarSize.Width : left + column * calendarSize.Width;
					calendar.CalcViewInfo(new Rectangle(x, content.Y + row * calendarSize.Height, calendarSize.Width, calendarSize.Height), CellSize, index == 0, index == ActualRowCount * ActualColumnCount - 1);
					Calendars.Add(calendar);
					date = IncrementDate(date);
				}
			TodayButtonBounds = Calendar.ShowTodayButton ? new Rectangle(left, content.Y + ActualRowCount * calendarSize.Height + 2, ActualColumnCount * calendarSize.Width, CellSize.Height) : Rectangle.Empty;
			LayoutStartDate = Calendar.StartDate;
			LayoutView = Calendar.View;
			IsReady = true;
		}
		/// <summary>What is at the point: a day cell, a header arrow, a header, the today button or nothing.</summary>
		public CalendarHitInfo CalcHitInfo(Point point) {
			CalendarHitInfo result = new CalendarHitInfo(point);
			if (TodayButtonBounds.Contains(point)) {
				result.HitTest = CalendarHitInfoType.TodayButton;
				return result;
			}
			foreach (CalendarObjectViewInfoBase calendar in Calendars) {
				if (!calendar.Bounds.Contains(point))
					continue;
				if (calendar.Header.BackArrowBounds.Contains(point))
					result.HitTest = CalendarHitInfoType.LeftArrow;
				else if (calendar.Header.ForwardArrowBounds.Contains(point))
					result.HitTest = CalendarHitInfoType.RightArrow;
				else if (calendar.Header.Bounds.Contains(point))
					result.HitTest = CalendarHitInfoType.Header;
				else
					foreach (CalendarCellViewInfo cell in calendar.DayCells)
						if (cell.Bounds.Contains(point)) {
							result.HitTest = CalendarHitInfoType.Cell;
							result.Cell = cell;
							break;
						}
				break;
			}
			return result;
		}
	}
	/// <summary>The plain calendar's layout.</summary>
	public class CalendarViewInfo : CalendarViewInfoBase {
		public CalendarViewInfo(CalendarControlBase owner) : base(owner) {
		}
	}
	public class ClassicNewCalendarViewInfo : CalendarViewInfo {
		public ClassicNewCalendarViewInfo(CalendarControlBase owner) : base(owner) {
		}
	}
	public class VistaCalendarViewInfo : CalendarViewInfo {
		public VistaCalendarViewInfo(CalendarControlBase owner) : base(owner) {
		}
	}
	public class FluentCalendarViewInfo : CalendarViewInfo {
		public FluentCalendarViewInfo(CalendarControlBase owner) : base(owner) {
		}
	}
}
namespace DevExpress.DalratraEditors.Calendar {
	/// <summary>The appearances of a calendar's parts.</summary>
	public class CalendarPaintStyle {
		public CalendarPaintStyle() {
			HeaderAppearance = new AppearanceObject { ForeColor = SystemColors.ControlText, BackColor = SystemColors.Control };
			HeaderAppearance.TextOptions.HAlignment = HorzAlignment.Center;
			HeaderAppearance.TextOptions.VAlignment = VertAlignment.Center;
			WeekDayAppearance = new AppearanceObject(HeaderAppearance) { ForeColor = SystemColors.GrayText, BackColor = SystemColors.Window };
			DayCellAppearance = new AppearanceObject { ForeColor = SystemColors.WindowText, BackColor = SystemColors.Window };
			DayCellAppearance.TextOptions.HAlignment = HorzAlignment.Center;
			DayCellAppearance.TextOptions.VAlignment = VertAlignment.Center;
			DayCellInactiveAppearance = new AppearanceObject(DayCellAppearance) { ForeColor = SystemColors.GrayText };
			DayCellSelectedAppearance = new AppearanceObject(DayCellAppearance) { ForeColor = SystemColors.HighlightText, BackColor = SystemColors.Highlight };
			DayCellTodayAppearance = new AppearanceObject(DayCellAppearance) { BorderColor = Color.Red };
			HolidayCellAppearance = new AppearanceObject(DayCellAppearance) { ForeColor = Color.Red };
			DayCellSpecialAppearance = new AppearanceObject(DayCellAppearance) { Font = new Font(DayCellAppearance.GetFont(), FontStyle.Bold) };
		}
		public AppearanceObject HeaderAppearance { get; private set; }
		public AppearanceObject WeekDayAppearance { get; private set; }
		public AppearanceObject DayCellAppearance { get; private set; }
		public AppearanceObject DayCellInactiveAppearance { get; private set; }
		public AppearanceObject DayCellSelectedAppearance { get; private set; }
		public AppearanceObject DayCellTodayAppearance { get; private set; }
		public AppearanceObject HolidayCellAppearance { get; private set; }
		public AppearanceObject DayCellSpecialAppearance { get; private set; }
	}
	/// <summary>The calendars of a calendar control, in the order they are shown.</summary>
	public class CalendarCollection : Collection<CalendarObjectViewInfoBase> {
	}
	/// <summary>The header of one calendar: its caption and its arrows.</summary>
	public class CalendarHeaderInfo {
		public Rectangle Bounds { get; set; }
		public Rectangle ContentBounds { get; set; }
		public Rectangle BackArrowBounds { get; set; }
		public Rectangle ForwardArrowBounds { get; set; }
		public string Caption { get; set; }
	}
	/// <summary>The header of the whole calendar control: its caption.</summary>
	public class CalendarHeaderViewInfoBase {
		public CalendarHeaderViewInfoBase(CalendarViewInfoBase viewInfo) {
			ViewInfo = viewInfo;
		}
		public CalendarViewInfoBase ViewInfo { get; private set; }
		public DevExpress.DalratraEditors.Controls.CalendarControlBase Calendar { get { return ViewInfo.Calendar; } }
		/// <summary>The date the caption tells of: the first calendar's.</summary>
		protected virtual DateTime DateTime { get { return Calendar.StartDate; } }
		protected virtual string GetMonthCaption() {
			if (Calendar.View == DateEditCalendarViewType.MonthInfo)
				return DateTime.ToString("Y", Calendar.DateFormat);
			return DateTime.ToString("yyyy", Calendar.DateFormat);
		}
		public string Caption { get { return GetMonthCaption(); } }
	}
	public class FluentCalendarHeaderViewInfo : CalendarHeaderViewInfoBase {
		public FluentCalendarHeaderViewInfo(CalendarViewInfoBase viewInfo) : base(viewInfo) {
		}
	}
	/// <summary>What a point of a calendar is over.</summary>
	public enum CalendarHitInfoType { None, Cell, Header, LeftArrow, RightArrow, TodayButton }
	public class CalendarHitInfo {
		public CalendarHitInfo(Point hitPoint) {
			HitPoint = hitPoint;
		}
		public Point HitPoint { get; private set; }
		public CalendarHitInfoType HitTest { get; set; }
		public CalendarCellViewInfo Cell { get; set; }
	}
	/// <summary>One day cell of a calendar: its date, bounds, state and appearance.</summary>
	public class CalendarCellViewInfo {
		public CalendarCellViewInfo(DateTime date, CalendarObjectViewInfoBase viewInfo) {
			Date = date;
			ViewInfo = viewInfo;
			Appearance = new AppearanceObject();
		}
		public DateTime Date { get; set; }
		public CalendarObjectViewInfoBase ViewInfo { get; private set; }
		public Rectangle Bounds { get; set; }
		public string Text { get; set; }
		public AppearanceObject Appearance { get; set; }
		public bool Active { get; set; }
		public bool Selected { get; set; }
		public bool Today { get; set; }
		public bool Holiday { get; set; }
		public bool IsSpecial { get; set; }
	}
	public class FluentCalendarCellViewInfo : CalendarCellViewInfo {
		public FluentCalendarCellViewInfo(DateTime date, CalendarObjectViewInfoBase viewInfo) : base(date, viewInfo) {
		}
	}
	/// <summary>One calendar (a month in the month view): its header, day names and day cells.</summary>
	public abstract class CalendarObjectViewInfoBase {
		readonly List<CalendarCellViewInfo> dayCells = new List<CalendarCellViewInfo>();
		readonly CalendarHeaderInfo header = new CalendarHeaderInfo();
		protected CalendarObjectViewInfoBase(DevExpress.DalratraEditors.Controls.CalendarControlBase calendar) {
			Calendar = calendar;
			ShowHeader = true;
		}
		public DevExpress.DalratraEditors.Controls.CalendarControlBase Calendar { get; private set; }
		public CalendarViewInfoBase CalendarInfo { get { return Calendar.CalendarViewInfo; } }
		/// <summary>The first day of the month this calendar shows.</summary>
		public DateTime CurrentDate { get; set; }
		public DateEditCalendarViewType View { get; set; }
		public bool ShowHeader { get; set; }
		public Rectangle Bounds { get; private set; }
		public CalendarHeaderInfo Header { get { return header; } }
		public List<CalendarCellViewInfo> DayCells { get { return dayCells; } }
		/// <summary>The day names and where each is drawn.</summary>
		public List<KeyValuePair<string, Rectangle>> DayNames { get; } = new List<KeyValuePair<string, Rectangle>>();
		public DateTimeFormatInfo DateFormat { get { return Calendar.DateFormat; } }
		public DateTime MinValue { get { return Calendar.MinValue; } }
		protected virtual CalendarCellViewInfo CreateDayCell(DateTime date) {
			return new CalendarCellViewInfo(date, this);
		}
		protected virtual bool IsHolidayDate(CalendarCellViewInfo cell) {
			return cell.Date.DayOfWeek == DayOfWeek.Saturday || cell.Date.DayOfWeek == DayOfWeek.Sunday;
		}
		/// <summary>A day of the month shown; the days of the months around it are inactive.</summary>
		protected virtual bool IsDateActive(CalendarCellViewInfo cell) {
			return cell.Date.Year == CurrentDate.Year && cell.Date.Month == CurrentDate.Month;
		}
		protected virtual bool IsDateSelected(CalendarCellViewInfo cell) {
			DateRange day = new DateRange(cell.Date);
			foreach (DateRange range in Calendar.SelectedRanges)
				if (range.Contains(day))
					return true;
			return false;
		}
		protected virtual bool IsToday(CalendarCellViewInfo cell) {
			return cell.Date == DateTime.Today;
		}
		/// <summary>The first day shown for the month of editDate: the first day of the week that holds the month's first day.</summary>
		public virtual DateTime GetFirstVisibleDate(DateTime editDate) {
			DateTime firstDayOfMonth = new DateTime(editDate.Year, editDate.Month, 1);
			int offset = GetFirstDayOffset(firstDayOfMonth);
			if (firstDayOfMonth.Ticks < TimeSpan.TicksPerDay * offset)
				return DateTime.MinValue;
			return firstDayOfMonth.AddDays(-offset);
		}
		protected virtual bool CanAddDate(DateTime date) {
			return IsInsideMinMaxRange(date);
		}
		protected virtual bool IsInsideMinMaxRange(DateTime date) {
			return date >= Calendar.MinValue.Date && date <= Calendar.MaxValue;
		}
		/// <summary>The column of the date's day in a week that starts on the calendar's first day of week.</summary>
		protected internal int GetFirstDayOffset(DateTime date) {
			return ((int)date.DayOfWeek - (int)Calendar.FirstDayOfWeek + 7) % 7;
		}
		/// <summary>Lays the calendar out in bounds: the header (with the back arrow on the first calendar and the forward arrow on the last), the day names, six weeks of days.</summary>
		public virtual void CalcViewInfo(Rectangle bounds, Size cellSize, bool first, bool last) {
			Bounds = bounds;
			int y = bounds.Y;
			Header.Caption = CurrentDate.ToString("Y", DateFormat);
			if (ShowHeader) {
				Header.Bounds = new Rectangle(bounds.X, y, bounds.Width, cellSize.Height);
				bool arrows = CalendarInfo.ShowScrollButtons;
				Rectangle back = arrows && first ? new Rectangle(bounds.X, y, cellSize.Width, cellSize.Height) : Rectangle.Empty;
				Rectangle forward = arrows && last ? new Rectangle(bounds.Right - cellSize.Width, y, cellSize.Width, cellSize.Height) : Rectangle.Empty;
				Header.BackArrowBounds = Calendar.IsRightToLeft ? forward : back;
				Header.ForwardArrowBounds = Calendar.IsRightToLeft ? back : forward;
				Header.ContentBounds = Rectangle.Inflate(Header.Bounds, -cellSize.Width, 0);
				if (first)
					Header.Caption = CalendarInfo.Header.Caption;
			}
			else
				Header.Bounds = Header.ContentBounds = Header.BackArrowBounds = Header.ForwardArrowBounds = Rectangle.Empty;
			y += cellSize.Height;
			DayNames.Clear();
			for (int i = 0; i < 7; i++) {
				DayOfWeek day = (DayOfWeek)(((int)Calendar.FirstDayOfWeek + i) % 7);
				DayNames.Add(new KeyValuePair<string, Rectangle>(DateFormat.GetShortestDayName(day), GetCellBounds(bounds, cellSize, y, i)));
			}
			y += cellSize.Height;
			DayCells.Clear();
			DateTime firstDate = GetFirstVisibleDate(CurrentDate);
			for (int i = 0; i < 42; i++) {
				if (firstDate.Ticks + TimeSpan.TicksPerDay * i > DateTime.MaxValue.Ticks)
					break;
				DateTime date = firstDate.AddDays(i);
				if (!CanAddDate(date))
					continue;
				CalendarCellViewInfo cell = CreateDayCell(date);
				cell.Bounds = GetCellBounds(bounds, cellSize, y + i / 7 * cellSize.Height, i % 7);
				cell.Text = date.Day.ToString(DateFormat);
				UpdateCellState(cell);
				DayCells.Add(cell);
			}
		}
		Rectangle GetCellBounds(Rectangle bounds, Size cellSize, int y, int column) {
			if (Calendar.IsRightToLeft)
				column = 6 - column;
			return new Rectangle(bounds.X + column * cellSize.Width, y, cellSize.Width, cellSize.Height);
		}
		/// <summary>Gives the cell its state and, under its own settings (a bold special day...), the appearance of that state.</summary>
		void UpdateCellState(CalendarCellViewInfo cell) {
			CalendarPaintStyle style = CalendarInfo.PaintStyle;
			cell.Active = IsDateActive(cell);
			cell.Selected = IsDateSelected(cell);
			cell.Today = IsToday(cell);
			cell.Holiday = IsHolidayDate(cell);
			cell.IsSpecial = Calendar.SpecialDateProvider != null && Calendar.SpecialDateProvider.IsSpecialDate(cell.Date, View);
			AppearanceObject stateAppearance = style.DayCellAppearance;
			if (cell.Selected)
				stateAppearance = style.DayCellSelectedAppearance;
			else if (!cell.Active)
				stateAppearance = style.DayCellInactiveAppearance;
			else if (cell.Today)
				stateAppearance = style.DayCellTodayAppearance;
			cell.Appearance.ParentAppearance = stateAppearance;
			if (Calendar.CellStyleProvider != null) {
				CalendarCellStyle cellStyle = new CalendarCellStyle(cell, style);
				Calendar.CellStyleProvider.UpdateAppearance(cellStyle);
				cell.Appearance = cellStyle.Appearance;
			}
			else {
				if (cell.Holiday && cell.Active && !cell.Selected && Calendar.HighlightHolidays)
					cell.Appearance.ForeColor = style.HolidayCellAppearance.GetForeColor();
				if (cell.IsSpecial)
					cell.Appearance.Font = style.DayCellSpecialAppearance.GetFont();
			}
		}
	}
}
namespace DevExpress.DalratraEditors.ViewInfo {
	/// <summary>One calendar of a calendar control (see CalendarObjectViewInfoBase).</summary>
	public class CalendarObjectViewInfo : CalendarObjectViewInfoBase {
		public CalendarObjectViewInfo(DevExpress.DalratraEditors.Controls.CalendarControlBase calendar) : base(calendar) {
		}
	}
	public class ClassicNewCalendarObjectViewInfo : CalendarObjectViewInfo {
		public ClassicNewCalendarObjectViewInfo(DevExpress.DalratraEditors.Controls.CalendarControlBase calendar) : base(calendar) {
		}
	}
	public class FluentCalendarObjectViewInfo : CalendarObjectViewInfo {
		public FluentCalendarObjectViewInfo(DevExpress.DalratraEditors.Controls.CalendarControlBase calendar) : base(calendar) {
		}
	}
}
