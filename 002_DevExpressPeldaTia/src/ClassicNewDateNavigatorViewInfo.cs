/*
 * Supplies the classic-new calendar layout for a date navigator and keeps its controller in step
 * when the calendar switches views. CreateCalendar builds the object for each calendar index. The
 * state-change and month-list hooks call DateNavigator.Controller to resync the selection and
 * refresh appointment markings. The interface members give code that holds only
 * IDateNavigatorViewInfo access to the protected state-change logic.
 */
using System;
using DevExpress.DalratraEditors.Controls;
using DevExpress.DalratraEditors.ViewInfo;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Internal;
namespace DevExpress.PeldaTia {
	public class ClassicNewDateNavigatorViewInfo : ClassicNewCalendarViewInfo, IDateNavigatorViewInfo {
		public ClassicNewDateNavigatorViewInfo(CalendarControlBase owner)
			: base(owner) {
		}
		#region Properties
		DateNavigator DateNavigator { get { return (DateNavigator)base.Calendar; } }
		#endregion
		/// <summary>
		/// PrintNavigator selects the print object; either kind then gets this index's header flag
		/// and the control's current View.
		/// </summary>
		protected override CalendarObjectViewInfo CreateCalendar(int index) {
			CalendarObjectViewInfo createCalendar;
			if (DateNavigator.PrintNavigator)
				createCalendar = new DateNavigatorPrintInfoArgs(DateNavigator);
			else
				createCalendar = new ClassicNewDateNavigatorObjectViewInfo(this.Calendar);
			CalendarObjectViewInfoHelper.SetShowHeader(createCalendar, this.ShowCalendarHeader(index));
			CalendarObjectViewInfoHelper.SetView(createCalendar, Calendar.View);
			return createCalendar;
		}
		protected override void OnStateChanged(DateEditCalendarViewType prevView, DateEditCalendarViewType currView, bool shouldUpdateLayout) {
			base.OnStateChanged(prevView, currView, shouldUpdateLayout);
			// Going from the year list back to the month grid re-applies the handler's
			// SelectedDate as the selection.
			if (prevView == DateEditCalendarViewType.YearInfo && currView == DateEditCalendarViewType.MonthInfo)
				DateNavigator.Controller.SyncSelectionWithSelectedDate(DateNavigator.DateNavigatorHandler.SelectedDate);
			// The appointment map is rebuilt only when a layout update was asked for and the month
			// grid is current.
			if (shouldUpdateLayout)
				if (DateNavigator.Controller != null && currView == DateEditCalendarViewType.MonthInfo)
					DateNavigator.Controller.UpdateAppointmentDatesMap();
		}
		protected override void UpdateSelectionOnMonthListEditChanged(DateTime newDate) {
			// StartDate is set before the selection sync, so the sync already sees the new start.
			this.DateNavigator.Controller.Owner.StartDate = DateTimeHelper.GetBeginOfMonth(newDate);
			DateNavigator.Controller.SyncSelectionWithSelectedDate(newDate);
		}
		#region IDateNavigatorViewInfo Members
		void IDateNavigatorViewInfo.OnStateChanged(DateEditCalendarViewType prevView, DateEditCalendarViewType currView) {
			// Passes false for shouldUpdateLayout, so changes reported this way never rebuild the
			// appointment map.
			OnStateChanged(prevView, currView, false);
		}
		void IDateNavigatorViewInfo.OnStateChanging(DateEditCalendarViewType prevView, DateEditCalendarViewType currView) {
			OnStateChanging(prevView, currView, true);
		}
		#endregion
	}
}
