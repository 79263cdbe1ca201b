/*
 * Shared navigation logic for the date navigator handlers. It reaches the DateNavigator and its
 * view info through the handler passed in. The today button is sent to the attached scheduler.
 * Year, month and day offsets move the start date, and the scheduler's visible intervals are
 * shifted when needed. The view info is refreshed whenever the start date actually moved.
 */
using System;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.DalratraEditors.Controls;

namespace DevExpress.PeldaTia {
	class DateNavigatorCommonHandler {
		public DateNavigatorCommonHandler(ICalendarControlHandler handler) {
			this.CalendarHandler = handler;
		}
		public bool CanUse { get { return DateNavigator.SchedulerControl != null; } }
		/// <summary>
		/// When no navigator is available, auto-scroll defaults to on.
		/// </summary>
		public bool AutoScroll { get { return DateNavigator == null || DateNavigator.AutoScroll; } }
		ICalendarControlHandler CalendarHandler { get; set; }
		DateNavigator DateNavigator { get { return (DateNavigator)CalendarHandler.Calendar; } }
		CalendarViewInfo ViewInfo { get { return (CalendarViewInfo)CalendarHandler.ViewInfo; } }
		public void TodayButtonClick() {
			DateNavigator.SchedulerControl.GoToToday();
			DateNavigator.RaiseTodayClick();
		}
		public void ChangeSelectedDateCore(int yearOffset, int monthOffset, int daysOffset, bool updateLayout, bool forceChangeState, int direction) {
			// The start date is captured before any change so the end of the method can tell
			// whether a refresh is needed.
			DateTime oldStartDate = DateNavigator.GetStartDate();
			if (DateNavigator.NavigationMode == DateNavigationMode.MoveSelection)
				DateNavigator.Controller.ShiftVisibleIntervals(yearOffset, monthOffset, daysOffset);
			else {
				DateNavigator.StartDate = CalendarHandler.UpdateDateTime(DateNavigator.GetStartDate(), yearOffset, monthOffset, daysOffset);
				DateTime currentEndDate = DateNavigator.SelectionEnd.AddDays(-1);
				DateTime selectionStart = DateNavigator.SelectionStart;
				DateTime visibleStart = DateNavigator.GetFirstVisibleDate();
				DateTime visibleEnd = DateNavigator.GetLastVisibleDate();
				// SelectionEnd is exclusive, so one day is subtracted to get the last selected
				// day. An end day equal to the last visible date also counts as out of view, as
				// does a start before the first visible date.
				bool needShiftVisibleTimeIntervals = currentEndDate < visibleStart || currentEndDate >= visibleEnd;
				needShiftVisibleTimeIntervals |= selectionStart < visibleStart;
				if (needShiftVisibleTimeIntervals)
					DateNavigator.Controller.ShiftVisibleIntervals(yearOffset, monthOffset, daysOffset);
			}
			// Raising changing and then changed with the same view on both sides makes the view
			// info rebuild for the new start date without switching views. Nothing is raised if
			// the date did not move.
			if (oldStartDate != DateNavigator.GetStartDate()) {
				IDateNavigatorViewInfo dateNavigatorViewInfo = (IDateNavigatorViewInfo)(object)ViewInfo;
				dateNavigatorViewInfo.OnStateChanging(DateNavigator.View, DateNavigator.View);
				dateNavigatorViewInfo.OnStateChanged(DateNavigator.View, DateNavigator.View);
			}
		}
	}
}
