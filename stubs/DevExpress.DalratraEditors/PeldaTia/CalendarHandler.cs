// Stand-in for DevExpress.DalratraEditors (outside assembly): the calendar control's mouse
// handling. The handler hit-tests the calendar's layout: the header arrows scroll the months, the
// today button picks today, a day cell goes to the selection manager, which selects the day (or
// the days dragged over) and, on mouse up, commits the pick and scrolls the calendar to it.
using System;
using System.Windows.Forms;
using DevExpress.DalratraEditors.Controls;
namespace DevExpress.DalratraEditors.Calendar {
	public class CalendarControlHandler {
		readonly CalendarControlBase calendar;
		public CalendarControlHandler(CalendarControlBase calendar) {
			this.calendar = calendar;
		}
		public CalendarControl Calendar { get { return (CalendarControl)calendar; } }
		public CalendarViewInfoBase ViewInfo { get { return Calendar.CalendarViewInfo; } }
		public CalendarSelectionManager SelectionManager { get { return Calendar.SelectionManager; } }
		public DateEditCalendarViewType View { get { return Calendar.View; } }
		public DateTime SelectedDate { get { return Calendar.DateTime; } }
		public bool IsRightToLeft { get { return Calendar.IsRightToLeft; } }
		public int CalendarsCount { get { return Math.Max(1, ViewInfo.Calendars.Count); } }
		/// <summary>While set, moving through the calendar leaves the edit date where it is.</summary>
		protected bool SuppressChangeSelectedDate { get; set; }
		/// <summary>Whether picking a day of a month around the ones shown scrolls the calendar to it.</summary>
		protected virtual bool EnableAutoScroll { get { return true; } }
		/// <summary>The months one arrow click moves by.</summary>
		protected virtual int MonthDelta { get { return 1; } }
		public virtual void OnMouseDown(MouseEventArgs e) {
			if (e.Button != MouseButtons.Left)
				return;
			CalendarHitInfo hitInfo = ViewInfo.CalcHitInfo(e.Location);
			switch (hitInfo.HitTest) {
				case CalendarHitInfoType.LeftArrow:
					OnBackwardArrowClick(this, EventArgs.Empty);
					break;
				case CalendarHitInfoType.RightArrow:
					OnForwardArrowClick(this, EventArgs.Empty);
					break;
				case CalendarHitInfoType.TodayButton:
					OnTodayButtonClick(this, EventArgs.Empty);
					break;
				case CalendarHitInfoType.Cell:
					if (CanProcessCellClick(hitInfo.Cell))
						SelectionManager.OnMouseDown(hitInfo);
					break;
			}
		}
		public virtual void OnMouseMove(MouseEventArgs e) {
			if (e.Button == MouseButtons.Left)
				SelectionManager.OnMouseMove(ViewInfo.CalcHitInfo(e.Location));
		}
		public virtual void OnMouseUp(MouseEventArgs e) {
			if (e.Button != MouseButtons.Left)
				return;
			CalendarHitInfo hitInfo = ViewInfo.CalcHitInfo(e.Location);
			if (SelectionManager.OnMouseUp(hitInfo) && hitInfo.Cell != null && SelectionManager.CanScrollOnMouseUp(hitInfo.HitTest))
				ScrollToDate(hitInfo.Cell.Date);
		}
		public virtual void OnDoubleClick(EventArgs e) {
		}
		/// <summary>Picks today: the edit date, the selection and the months shown.</summary>
		protected virtual void OnTodayButtonClick(object sender, EventArgs e) {
			SelectionManager.Clear();
			Calendar.SelectedRanges.Add(new DateRange(DateTime.Today));
			Calendar.SetEditDate(DateTime.Today, true);
			Calendar.StartDate = DateTime.Today;
			Calendar.RaiseSelectionChanged();
			Calendar.RaiseDateTimeCommit();
		}
		protected virtual bool CanProcessCellClick(CalendarCellViewInfo cell) {
			return cell != null;
		}
		/// <summary>The calendar's reference date (the edit date).</summary>
		protected virtual DateTime GetCalendarDateTime() {
			return Calendar.DateTime;
		}
		/// <summary>Whether moving through the calendar also moves the edit date.</summary>
		protected virtual bool CanUpdateSelectionWhenNavigating() {
			return true;
		}
		/// <summary>Scrolls the months shown so that the date's month is among them.</summary>
		protected void ScrollToDate(DateTime date) {
			if (!EnableAutoScroll)
				return;
			DateTime month = new DateTime(date.Year, date.Month, 1);
			DateTime end = Calendar.StartDate.AddMonths(CalendarsCount);
			if (month < Calendar.StartDate)
				Calendar.StartDate = month;
			else if (month >= end)
				Calendar.StartDate = Calendar.StartDate.AddMonths((month.Year - end.Year) * 12 + month.Month - end.Month + 1);
		}
		protected virtual void OnForwardArrowClick(object sender, EventArgs e) {
			OnArrowClick(IsRightToLeft ? -1 : 1, 0);
		}
		protected virtual void OnBackwardArrowClick(object sender, EventArgs e) {
			OnArrowClick(IsRightToLeft ? 1 : -1, 0);
		}
		protected virtual void OnForwardArrow2Click(object sender, EventArgs e) {
			OnArrowClick(0, IsRightToLeft ? -1 : 1);
		}
		protected virtual void OnBackwardArrow2Click(object sender, EventArgs e) {
			OnArrowClick(0, IsRightToLeft ? 1 : -1);
		}
		/// <summary>Moves by dir months (times the month step) and dir2 years.</summary>
		protected void OnArrowClick(int dir, int dir2) {
			NavigateNextView(dir, dir2);
		}
		protected virtual void NavigateNextView(int dir, int dir2) {
			ChangeSelectedDate(dir2, dir * MonthDelta, 0, false);
		}
		public void ChangeSelectedDate(int yearOffset, int monthOffset, int daysOffset, bool updateLayout) {
			int direction = Math.Sign(yearOffset * 366 + monthOffset * 31 + daysOffset);
			ChangeSelectedDateCore(yearOffset, monthOffset, daysOffset, updateLayout, false, direction);
		}
		/// <summary>Moves the months shown by the offsets, and the edit date with them unless that is suppressed.</summary>
		protected virtual void ChangeSelectedDateCore(int yearOffset, int monthOffset, int daysOffset, bool updateLayout, bool forceChangeState, int direction) {
			Calendar.StartDate = UpdateDateTime(Calendar.StartDate, yearOffset, monthOffset, daysOffset);
			if (!SuppressChangeSelectedDate && CanUpdateSelectionWhenNavigating())
				Calendar.DateTime = UpdateDateTime(yearOffset, monthOffset, daysOffset);
			if (updateLayout || forceChangeState)
				Calendar.RefreshCells();
		}
		/// <summary>The reference date moved by the offsets.</summary>
		protected virtual DateTime UpdateDateTime(int yearOffset, int monthOffset, int daysOffset) {
			return UpdateDateTime(GetCalendarDateTime(), yearOffset, monthOffset, daysOffset);
		}
		/// <summary>The date moved by the years, then the months, then the days; kept within the calendar's range.</summary>
		protected DateTime UpdateDateTime(DateTime dateTime, int yearOffset, int monthOffset, int daysOffset) {
			try {
				dateTime = dateTime.AddYears(yearOffset).AddMonths(monthOffset).AddDays(daysOffset);
			}
			catch (ArgumentOutOfRangeException) {
				return yearOffset + monthOffset + daysOffset < 0 ? Calendar.MinValue : Calendar.MaxValue;
			}
			if (dateTime < Calendar.MinValue)
				return Calendar.MinValue;
			if (dateTime > Calendar.MaxValue)
				return Calendar.MaxValue;
			return dateTime;
		}
	}
	public class FluentCalendarControlHandler : CalendarControlHandler {
		public FluentCalendarControlHandler(CalendarControlBase calendar) : base(calendar) {
		}
	}
	public class VistaCalendarControlHandler : CalendarControlHandler {
		public VistaCalendarControlHandler(CalendarControlBase calendar) : base(calendar) {
		}
	}
}
namespace DevExpress.DalratraEditors.Controls {
	/// <summary>Turns presses and drags over day cells into the calendar's selected ranges.</summary>
	public class CalendarSelectionManager {
		public CalendarSelectionManager(CalendarControlBase calendar) {
			Calendar = calendar;
		}
		public CalendarControlBase Calendar { get; private set; }
		protected DateRangeCollection Selection { get { return Calendar.SelectedRanges; } }
		/// <summary>Where the mouse went down (null while it is up).</summary>
		protected DevExpress.DalratraEditors.Calendar.CalendarHitInfo DownInfo { get; private set; }
		/// <summary>Whether the mouse is dragged over more than one day.</summary>
		public bool IsMarqueeSelection { get; private set; }
		public virtual void Clear() {
			Selection.Clear();
			DownInfo = null;
			IsMarqueeSelection = false;
		}
		/// <summary>Sets the edit date to the day pressed.</summary>
		protected virtual void ProcessDayNumberClick(DevExpress.DalratraEditors.Calendar.CalendarCellViewInfo cell, Action<DateTime, bool> setEditDateHandler) {
			setEditDateHandler(cell.Date, false);
		}
		/// <summary>Whether the calendar scrolls to the day picked when the mouse goes up.</summary>
		protected virtual bool CanScrollCalendarOnMouseUp(DevExpress.DalratraEditors.Calendar.CalendarHitInfoType hitInfoType) {
			return hitInfoType == DevExpress.DalratraEditors.Calendar.CalendarHitInfoType.Cell;
		}
		internal bool CanScrollOnMouseUp(DevExpress.DalratraEditors.Calendar.CalendarHitInfoType hitInfoType) {
			return CanScrollCalendarOnMouseUp(hitInfoType);
		}
		/// <summary>Makes the selection meet the calendar's selection mode (one day in the single mode).</summary>
		protected virtual void ApplySelectionRestrictions() {
			if (Calendar.SelectionMode != CalendarSelectionMode.Single || Selection.Count == 0)
				return;
			DateTime start = Calendar.SelectionStart;
			Selection.Clear();
			Selection.Add(new DateRange(start));
		}
		protected virtual DateTime AdjustSelectionStart(DateTime start, DateTime end) {
			return start;
		}
		protected virtual DateTime AdjustSelectionEnd(DateTime start, DateTime end) {
			return end;
		}
		public void OnMouseDown(DevExpress.DalratraEditors.Calendar.CalendarHitInfo hitInfo) {
			Clear();
			DownInfo = hitInfo;
			ProcessDayNumberClick(hitInfo.Cell, Calendar.SetEditDate);
			SelectRange(hitInfo.Cell.Date, hitInfo.Cell.Date);
		}
		public void OnMouseMove(DevExpress.DalratraEditors.Calendar.CalendarHitInfo hitInfo) {
			if (DownInfo == null || hitInfo.Cell == null || Calendar.SelectionMode == CalendarSelectionMode.Single)
				return;
			if (hitInfo.Cell.Date == DownInfo.Cell.Date && !IsMarqueeSelection)
				return;
			IsMarqueeSelection = true;
			SelectRange(DownInfo.Cell.Date, hitInfo.Cell.Date);
		}
		/// <summary>Ends a press: applies the restrictions, reports the selection and commits the pick; false when no press was going on.</summary>
		public bool OnMouseUp(DevExpress.DalratraEditors.Calendar.CalendarHitInfo hitInfo) {
			if (DownInfo == null)
				return false;
			ApplySelectionRestrictions();
			DownInfo = null;
			IsMarqueeSelection = false;
			Calendar.RaiseSelectionChanged();
			Calendar.RaiseDateTimeCommit();
			return true;
		}
		/// <summary>Selects the days from one day to another (in either order), as adjusted.</summary>
		void SelectRange(DateTime from, DateTime to) {
			DateTime start = from < to ? from : to;
			DateTime end = (from < to ? to : from).AddDays(1);
			DateTime adjustedStart = AdjustSelectionStart(start, end);
			DateTime adjustedEnd = AdjustSelectionEnd(start, end);
			Selection.Clear();
			Selection.Add(new DateRange(adjustedStart, adjustedEnd));
			Calendar.Invalidate();
		}
	}
}
