/*
 * Handles input for a date navigator drawn in the Vista calendar style. A
 * DateNavigatorCommonHandler built in the constructor takes over Today clicks and date changes
 * when its CanUse is true, and other cases fall back to the base Vista handler. Arrow clicks move
 * by one in the month grid and by the number of shown calendars elsewhere, mirrored for
 * right-to-left layout. Offsets are applied from the calendar's start date.
 */
using System;
using DevExpress.DalratraEditors.Calendar;
using DevExpress.DalratraEditors.Controls;
using DevExpress.DalratraEditors.ViewInfo;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.PeldaTia.Internal;
namespace DevExpress.PeldaTia {
	public class VistaDateNavigatorHandler : VistaCalendarControlHandler, ICalendarControlHandler {
		public VistaDateNavigatorHandler(CalendarControlBase calendar)
			: base(calendar) {
			DateNavigatorImplementation = new DateNavigatorCommonHandler(this);
		}
		#region Properties
		DateNavigator DateNavigator { get { return (DateNavigator)Calendar; } }
		DateNavigatorCommonHandler DateNavigatorImplementation { get; }
		#endregion
		#region ICalendarControlHandler Members
		CalendarControl ICalendarControlHandler.Calendar { get { return Calendar; } }
		CalendarViewInfoBase ICalendarControlHandler.ViewInfo { get { return this.ViewInfo; } }
		#endregion
		public override void OnDoubleClick(EventArgs e) {
		}
		protected override void OnTodayButtonClick(object sender, EventArgs e) {
			// The shared handler gets the Today click only in the month grid; other views keep the
			// base behavior.
			if (DateNavigatorImplementation.CanUse && Calendar.View == DateEditCalendarViewType.MonthInfo) {
				DateNavigatorImplementation.TodayButtonClick();
				return;
			}
			base.OnTodayButtonClick(sender, e);
		}
		protected override DateTime GetCalendarDateTime() {
			// When a scheduler is attached, its Start is used as the calendar's reference date
			// instead of the base value.
			SchedulerControl schedulerControl = DateNavigator.SchedulerControl;
			if (schedulerControl != null)
				return schedulerControl.Start;
			else
				return base.GetCalendarDateTime();
		}
		protected override bool CanUpdateSelectionWhenNavigating() {
			return Calendar.View == DateEditCalendarViewType.MonthInfo;
		}
		protected override DateTime UpdateDateTime(int yearOffset, int monthOffset, int daysOffset) {
			// Offsets are applied to Calendar.GetStartDate().
			return UpdateDateTime(Calendar.GetStartDate(), yearOffset, monthOffset, daysOffset);
		}
		protected override void ChangeSelectedDateCore(int yearOffset, int monthOffset, int daysOffset, bool updateLayout, bool forceChangeState, int direction) {
			if (DateNavigatorImplementation.CanUse) {
				if (Calendar.View == DateEditCalendarViewType.MonthInfo) {
					DateNavigatorImplementation.ChangeSelectedDateCore(yearOffset, monthOffset, daysOffset, updateLayout, forceChangeState, direction);
					return;
				}
				else {
					// Outside the month grid, the base navigation runs with
					// SuppressChangeSelectedDate forced on. The earlier value is put back
					// afterward rather than cleared, so an outer suppression survives.
					bool prevSuppressChangeSelectedDate = SuppressChangeSelectedDate;
					SuppressChangeSelectedDate = true;
					base.ChangeSelectedDateCore(yearOffset, monthOffset, daysOffset, updateLayout, forceChangeState, direction);
					SuppressChangeSelectedDate = prevSuppressChangeSelectedDate;
					return;
				}
			}
			base.ChangeSelectedDateCore(yearOffset, monthOffset, daysOffset, updateLayout, forceChangeState, direction);
		}
		protected override bool CanProcessCellClick(CalendarCellViewInfo cell) {
			if (cell == null)
				return false;
			// Clicks are ignored while a marquee selection is in progress.
			if (SelectionManager.IsMarqueeSelection)
				return false;
			return true;
		}
		protected override void OnForwardArrowClick(object sender, EventArgs e) {
			int step = GetArrowNavigationStep();
			OnArrowClick(IsRightToLeft ? -step : step, 0);
		}
		/// <summary>
		/// Example: with three calendars shown in a year view the step is 3, and in right-to-left
		/// layout the forward arrow passes -3.
		/// </summary>
		int GetArrowNavigationStep() {
			if (DateNavigator.View == DateEditCalendarViewType.MonthInfo)
				return 1;
			return CalendarsCount;
		}
		protected override void OnForwardArrow2Click(object sender, EventArgs e) {
			int step = GetArrowNavigationStep();
			OnArrowClick(0, IsRightToLeft ? -step : step);
		}
		protected override void OnBackwardArrowClick(object sender, EventArgs e) {
			int step = GetArrowNavigationStep();
			OnArrowClick(IsRightToLeft ? step : -step, 0);
		}
		protected override void OnBackwardArrow2Click(object sender, EventArgs e) {
			int step = GetArrowNavigationStep();
			OnArrowClick(0, IsRightToLeft ? step : -step);
		}
		/// <summary>
		/// Exposes the date-based overload to callers holding only the interface.
		/// </summary>
		DateTime ICalendarControlHandler.UpdateDateTime(DateTime dateTime, int yearOffset, int monthOffset, int daysOffset) {
			return UpdateDateTime(dateTime, yearOffset, monthOffset, daysOffset);
		}
	}
}
