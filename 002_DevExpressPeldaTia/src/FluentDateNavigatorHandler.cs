/*
 * Fluent-style calendar handler for the DateNavigator. In month view with a scheduler attached,
 * navigation and the today button go to DateNavigatorCommonHandler, as in the classic handler. In
 * year, years and years-group views, the base calendar logic runs instead, with selection updates
 * suppressed. Paging is scaled so one step skips all visible cells of the current view.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using DevExpress.DalratraEditors.Controls;
using DevExpress.DalratraEditors.Calendar;
using DevExpress.Utils;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Internal;

#endregion
namespace DevExpress.PeldaTia {
	public class FluentDateNavigatorHandler : FluentCalendarControlHandler, ICalendarControlHandler {
		public FluentDateNavigatorHandler(CalendarControlBase calendar) : base(calendar) {
			this.DateNavigatorImplementation = new DateNavigatorCommonHandler(this);
		}
		protected override bool EnableAutoScroll { get { return DateNavigatorImplementation.AutoScroll; } }
		/// <summary>
		/// The amount paged per step depends on the current view and the number of calendars; see
		/// CalcMonthToNavigateCount.
		/// </summary>
		protected override int MonthDelta { get { return CalcMonthToNavigateCount(ViewInfo.Calendars); } }
		DateNavigator DateNavigator { get { return (DateNavigator)Calendar; } }
		DateNavigatorCommonHandler DateNavigatorImplementation { get; set; }
		public override void OnDoubleClick(EventArgs e) { }
		/// <summary>
		/// In month view, dir2 is passed as the year offset next to the scaled month offset. Other
		/// views page by months only.
		/// </summary>
		protected override void NavigateNextView(int dir, int dir2) {
			dir = CalcMonthToNavigateCount(ViewInfo.Calendars) * dir;
			if (View == DateEditCalendarViewType.MonthInfo)
				ChangeSelectedDate(dir2, dir, 0, false);
			else
				ChangeSelectedDate(0, dir, 0, false);
		}
		protected override void OnTodayButtonClick(object sender, EventArgs e) {
			// Outside month view, the base handler deals with the today button even when a
			// scheduler is attached.
			if (DateNavigatorImplementation.CanUse && Calendar.View == DateEditCalendarViewType.MonthInfo) {
				DateNavigatorImplementation.TodayButtonClick();
				return;
			}
			base.OnTodayButtonClick(sender, e);
		}
		protected override DateTime GetCalendarDateTime() {
			// With a scheduler attached, the calendar follows the scheduler's start rather than
			// its own date.
			SchedulerControl scheduler = DateNavigator.SchedulerControl;
			if (scheduler != null)
				return scheduler.Start;
			return base.GetCalendarDateTime();
		}
		protected override bool CanUpdateSelectionWhenNavigating() { return Calendar.View == DateEditCalendarViewType.MonthInfo; }
		/// <summary>
		/// Offsets are applied to the calendar's start date, not to the selected date.
		/// </summary>
		protected override DateTime UpdateDateTime(int yearOffset, int monthOffset, int daysOffset) {
			return base.UpdateDateTime(Calendar.GetStartDate(), yearOffset, monthOffset, daysOffset);
		}
		protected override void ChangeSelectedDateCore(int yearOffset, int monthOffset, int daysOffset, bool updateLayout, bool forceChangeState, int direction) {
			if (DateNavigatorImplementation.CanUse) {
				if (Calendar.View == DateEditCalendarViewType.MonthInfo)
					DateNavigatorImplementation.ChangeSelectedDateCore(yearOffset, monthOffset, daysOffset, updateLayout, forceChangeState, direction);
				else {
					// The flag is saved and restored so that paging through year-level views does
					// not change the selected date, and any outer suppression stays in force.
					bool save = SuppressChangeSelectedDate;
					SuppressChangeSelectedDate = true;
					base.ChangeSelectedDateCore(yearOffset, monthOffset, daysOffset, updateLayout, forceChangeState, direction);
					SuppressChangeSelectedDate = save;
				}
			} else
				base.ChangeSelectedDateCore(yearOffset, monthOffset, daysOffset, updateLayout, forceChangeState, direction);
		}
		protected override bool CanProcessCellClick(CalendarCellViewInfo cell) {
			if (cell == null)
				return false;
			if (SelectionManager.IsMarqueeSelection)
				return false;
			return true;
		}
		#region Helpers
		/// <summary>
		/// The result is in months. Month view keeps 1. For example, a year view whose first
		/// calendar has 12 cells, shown in 2 calendars, gives 24. The years view multiplies by 12,
		/// and the years-group view by 120.
		/// </summary>
		int CalcMonthToNavigateCount(CalendarCollection calendars) {
			int monthDelta = 1;
			switch (Calendar.View) {
				case DateEditCalendarViewType.YearInfo:
					monthDelta = calendars[0].DayCells.Count * calendars.Count;
					break;
				case DateEditCalendarViewType.YearsInfo:
					monthDelta = calendars[0].DayCells.Count * 12 * calendars.Count;
					break;
				case DateEditCalendarViewType.YearsGroupInfo:
					monthDelta = calendars[0].DayCells.Count * 12 * 10 * calendars.Count;
					break;
			}
			return monthDelta;
		}
		#endregion
		#region ICalendarControlHandler Members
		DateTime ICalendarControlHandler.UpdateDateTime(DateTime dateTime, int yearOffset, int monthOffset, int daysOffset) {
			return base.UpdateDateTime(dateTime, yearOffset, monthOffset, daysOffset);
		}
		DevExpress.DalratraEditors.Controls.CalendarControl ICalendarControlHandler.Calendar { get { return this.Calendar; } }
		DevExpress.DalratraEditors.Controls.CalendarViewInfoBase ICalendarControlHandler.ViewInfo { get { return this.ViewInfo; } }
		#endregion
	}
}
