// Stand-in for DevExpress.DalratraEditors (outside assembly): the calendar control the date
// navigator is built on. A plain WinForms control: its view info lays out one month per
// calendar (as many months as fit), its painter draws them with System.Drawing, and its handler
// and selection manager turn mouse clicks and drags into the selected date and date ranges.
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.DalratraEditors.Calendar;
using DevExpress.DalratraEditors.Drawing;
namespace DevExpress.DalratraEditors.Controls {
	/// <summary>What a calendar shows: the days of a month, the months of a year, the years of a decade or the decades of a century.</summary>
	public enum DateEditCalendarViewType { MonthInfo, YearInfo, YearsInfo, YearsGroupInfo }
	/// <summary>Whether one day or ranges of days can be selected.</summary>
	public enum CalendarSelectionMode { Single, Multiple }
	/// <summary>The look of a calendar: which view info, handler and painter it is made of.</summary>
	public enum CalendarView { Default, Classic, ClassicNew, Vista, Fluent, TouchUI }
	/// <summary>Tells a calendar which dates are special (drawn in the special font).</summary>
	public interface ICalendarSpecialDateProvider {
		bool IsSpecialDate(DateTime date, DateEditCalendarViewType view);
	}
	/// <summary>A month calendar control: the months from StartDate, the edit date and the selected date ranges.</summary>
	public class CalendarControlBase : BaseStyleControl, IDateRangeCollectionOwner {
		DateTime dateTime = DateTime.Today;
		DateTime startDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
		DateEditCalendarViewType view;
		CalendarView calendarView;
		DateRangeCollection selectedRanges;
		CalendarViewInfoBase calendarViewInfo;
		CalendarPainter calendarPainter;
		CalendarControlHandler handler;
		CalendarSelectionManager selectionManager;
		bool showTodayButton = true;
		public CalendarControlBase() {
			MinValue = DateTime.MinValue;
			MaxValue = DateTime.MaxValue;
			FirstDayOfWeek = DateFormat.FirstDayOfWeek;
			HighlightHolidays = true;
			SelectionMode = CalendarSelectionMode.Multiple;
		}
		/// <summary>The edit date (the date picked last); the calendar turns to its month where it shows another.</summary>
		public DateTime DateTime {
			get { return dateTime; }
			set {
				if (dateTime == value)
					return;
				dateTime = value;
				if (value < StartDate || value >= GetEndDate())
					StartDate = value;
				Invalidate();
				if (DateTimeChanged != null)
					DateTimeChanged(this, EventArgs.Empty);
			}
		}
		/// <summary>The first day of the first month shown.</summary>
		public DateTime StartDate {
			get { return startDate; }
			set {
				DateTime month = new DateTime(value.Year, value.Month, 1);
				if (startDate == month)
					return;
				startDate = month;
				Invalidate();
			}
		}
		public DateEditCalendarViewType View {
			get { return view; }
			set {
				if (view == value)
					return;
				DateEditCalendarViewType prevView = view;
				CalendarViewInfo.OnStateChanging(prevView, value, true);
				view = value;
				CalendarViewInfo.OnStateChanged(prevView, value, true);
				Invalidate();
			}
		}
		/// <summary>The look: changing it makes the view info, handler and painter anew.</summary>
		public CalendarView CalendarView {
			get { return calendarView; }
			set {
				if (calendarView == value)
					return;
				calendarView = value;
				calendarViewInfo = null;
				calendarPainter = null;
				handler = null;
				Invalidate();
			}
		}
		public DateRangeCollection SelectedRanges { get { return selectedRanges ?? (selectedRanges = CreateSelectedRanges()); } }
		/// <summary>The first selected day (the edit date when nothing is selected).</summary>
		public DateTime SelectionStart {
			get {
				if (SelectedRanges.Count == 0)
					return DateTime.Date;
				DateTime result = DateTime.MaxValue;
				foreach (DateRange range in SelectedRanges)
					if (range.StartDate < result)
						result = range.StartDate;
				return result;
			}
		}
		/// <summary>The end of the selection: the day after the last selected day.</summary>
		public DateTime SelectionEnd {
			get {
				if (SelectedRanges.Count == 0)
					return DateTime.Date.AddDays(1);
				DateTime result = DateTime.MinValue;
				foreach (DateRange range in SelectedRanges)
					if (range.EndDate > result)
						result = range.EndDate;
				return result;
			}
		}
		public bool ShowTodayButton { get { return showTodayButton; } set { showTodayButton = value; Invalidate(); } }
		public CalendarSelectionMode SelectionMode { get; set; }
		/// <summary>Whether the days off are drawn in the holiday colour.</summary>
		public bool HighlightHolidays { get; set; }
		public DayOfWeek FirstDayOfWeek { get; set; }
		public DateTime MinValue { get; set; }
		public DateTime MaxValue { get; set; }
		public ICalendarSpecialDateProvider SpecialDateProvider { get; set; }
		public ICalendarCellStyleProvider CellStyleProvider { get; set; }
		public DateTimeFormatInfo DateFormat { get { return CultureInfo.CurrentCulture.DateTimeFormat; } }
		public bool IsRightToLeft { get { return RightToLeft == RightToLeft.Yes; } }
		public CalendarViewInfoBase CalendarViewInfo { get { return calendarViewInfo ?? (calendarViewInfo = CreateCalendarViewInfo()); } }
		public CalendarControlHandler Handler { get { return handler ?? (handler = CreateHandler()); } }
		public CalendarSelectionManager SelectionManager { get { return selectionManager ?? (selectionManager = CreateSelectionManager()); } }
		protected CalendarPainter CalendarPainter { get { return calendarPainter ?? (calendarPainter = CreateCalendarPainter()); } }
		/// <summary>Raised when the edit date changes.</summary>
		public event EventHandler DateTimeChanged;
		/// <summary>Raised when a day is clicked (picked for good).</summary>
		public event EventHandler DateTimeCommit;
		/// <summary>Raised when the selected ranges change by the mouse.</summary>
		public event EventHandler SelectionChanged;
		public DateTime GetStartDate() {
			return StartDate;
		}
		/// <summary>The day after the last month shown.</summary>
		public DateTime GetEndDate() {
			EnsureLayout();
			return StartDate.AddMonths(Math.Max(1, CalendarViewInfo.Calendars.Count));
		}
		/// <summary>The first day cell shown (a day of the month before the first one, as the weeks fall).</summary>
		public DateTime GetFirstVisibleDate() {
			EnsureLayout();
			CalendarCollection calendars = CalendarViewInfo.Calendars;
			if (calendars.Count == 0 || calendars[0].DayCells.Count == 0)
				return StartDate;
			return calendars[0].DayCells[0].Date;
		}
		/// <summary>The last day cell shown.</summary>
		public DateTime GetLastVisibleDate() {
			EnsureLayout();
			CalendarCollection calendars = CalendarViewInfo.Calendars;
			if (calendars.Count == 0 || calendars[calendars.Count - 1].DayCells.Count == 0)
				return StartDate.AddMonths(1).AddDays(-1);
			CalendarObjectViewInfoBase last = calendars[calendars.Count - 1];
			return last.DayCells[last.DayCells.Count - 1].Date;
		}
		/// <summary>Lays the calendar out in its client area now (mouse handling and queries need the cells).</summary>
		public void EnsureLayout() {
			if (CalendarViewInfo.IsReady && CalendarViewInfo.Bounds == ClientRectangle && CalendarViewInfo.LayoutStartDate == StartDate && CalendarViewInfo.LayoutView == View)
				return;
			CalendarViewInfo.CalcViewInfo(null, ClientRectangle);
		}
		/// <summary>Lays the calendar out again, so the cells show the current selection and special dates.</summary>
		public void RefreshCells() {
			CalendarViewInfo.CalcViewInfo(null, ClientRectangle);
			Invalidate();
		}
		protected virtual DateRangeCollection CreateSelectedRanges() {
			return new DateRangeCollection(this);
		}
		protected virtual CalendarViewInfoBase CreateCalendarViewInfo() {
			return new CalendarViewInfo(this);
		}
		protected virtual CalendarPainter CreateCalendarPainter() {
			return new CalendarPainter();
		}
		protected virtual CalendarControlHandler CreateHandler() {
			return new CalendarControlHandler(this);
		}
		protected virtual CalendarSelectionManager CreateSelectionManager() {
			return new CalendarSelectionManager(this);
		}
		/// <summary>Sets the edit date from a picked day; outside the month view, picking drills down to the next view.</summary>
		protected internal virtual void SetEditDate(DateTime date, bool keepView) {
			DateTime = date;
			if (!keepView && View != DateEditCalendarViewType.MonthInfo)
				View = View - 1;
		}
		protected internal void RaiseDateTimeCommit() {
			if (DateTimeCommit != null)
				DateTimeCommit(this, EventArgs.Empty);
		}
		protected internal void RaiseSelectionChanged() {
			Invalidate();
			if (SelectionChanged != null)
				SelectionChanged(this, EventArgs.Empty);
		}
		public override Size GetPreferredSize(Size proposedSize) {
			return CalendarViewInfo.CalcBestSize();
		}
		protected override void OnPaint(PaintEventArgs e) {
			using (GraphicsCache cache = new GraphicsCache(e.Graphics)) {
				CalendarViewInfo.CalcViewInfo(e.Graphics, ClientRectangle);
				CalendarPainter.Draw(new ControlGraphicsInfoArgs(CalendarViewInfo, cache, ClientRectangle));
			}
		}
		protected override void OnMouseDown(MouseEventArgs e) {
			base.OnMouseDown(e);
			EnsureLayout();
			Handler.OnMouseDown(e);
		}
		protected override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove(e);
			EnsureLayout();
			Handler.OnMouseMove(e);
		}
		protected override void OnMouseUp(MouseEventArgs e) {
			base.OnMouseUp(e);
			EnsureLayout();
			Handler.OnMouseUp(e);
		}
		protected override void OnDoubleClick(EventArgs e) {
			base.OnDoubleClick(e);
			Handler.OnDoubleClick(e);
		}
	}
	/// <summary>A month calendar control.</summary>
	public class CalendarControl : CalendarControlBase {
	}
}
