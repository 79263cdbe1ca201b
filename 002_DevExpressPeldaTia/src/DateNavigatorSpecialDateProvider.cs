/*
 * Marks a calendar date as special when the navigator is bound to a scheduler control,
 * BoldAppointmentDates is on, and the controller's appointment date map has that date. The
 * scheduler check comes first, so without one the map is never read.
 */
using DevExpress.DalratraEditors.Controls;
using DevExpress.Utils;
using System;
using DevExpress.DalratraEditors.Controls;
namespace DevExpress.PeldaTia {
	public class DateNavigatorSpecialDateProvider : ICalendarSpecialDateProvider {
		DateNavigator dateNavigator;
		public DateNavigatorSpecialDateProvider(DateNavigator calendar) {
			this.dateNavigator = calendar;
		}
		#region ICalendarSpecialDateProvider Members
		public bool IsSpecialDate(DateTime date, DevExpress.DalratraEditors.Controls.DateEditCalendarViewType view) {
			return dateNavigator.SchedulerControl != null && dateNavigator.BoldAppointmentDates && 
				dateNavigator.Controller.AppointmentDatesMap.ContainsKey(date);
		}
		#endregion
	}
}
