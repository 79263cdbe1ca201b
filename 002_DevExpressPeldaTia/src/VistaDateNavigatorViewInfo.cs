/*
 * Supplies the Vista calendar layout for a date navigator. CreateCalendar builds the print or
 * on-screen object for each calendar index. Scroll buttons appear automatically only in
 * ScrollCalendar navigation mode. After view switches, OnStateChanged resyncs the selection and
 * rebuilds appointment markings through DateNavigator.Controller, and the interface members route
 * state notifications to these protected hooks.
 */
using DevExpress.DalratraEditors.Controls;
using DevExpress.DalratraEditors.ViewInfo;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Internal;
namespace DevExpress.PeldaTia {
	public class VistaDateNavigatorViewInfo : VistaCalendarViewInfo, IDateNavigatorViewInfo {
		public VistaDateNavigatorViewInfo(CalendarControlBase owner)
			: base(owner) {
		}
		#region Properties
		DateNavigator DateNavigator { get { return (DateNavigator)base.Calendar; } }
		/// <summary>
		/// Any other NavigationMode turns automatic scroll buttons off.
		/// </summary>
		protected override bool AutoShowScrollButtons { get { return DateNavigator.NavigationMode == DateNavigationMode.ScrollCalendar; } }
		#endregion
		protected override CalendarObjectViewInfo CreateCalendar(int index) {
			CalendarObjectViewInfo createCalendar;
			if (DateNavigator.PrintNavigator)
				createCalendar = new DateNavigatorPrintInfoArgs(DateNavigator);
			else
				createCalendar = new DateNavigatorInfoArgs(DateNavigator);
			CalendarObjectViewInfoHelper.SetShowHeader(createCalendar, this.ShowCalendarHeader(index));
			CalendarObjectViewInfoHelper.SetView(createCalendar, Calendar.View);
			return createCalendar;
		}
		protected override void OnStateChanged(DateEditCalendarViewType prevView, DateEditCalendarViewType currView, bool shouldUpdateLayout) {
			base.OnStateChanged(prevView, currView, shouldUpdateLayout);
			// The handler's SelectedDate is re-applied as the selection only when a controller
			// exists and the view goes from the year list back to the month grid.
			if (DateNavigator.Controller != null && prevView == DateEditCalendarViewType.YearInfo && currView == DateEditCalendarViewType.MonthInfo)
				DateNavigator.Controller.SyncSelectionWithSelectedDate(DateNavigator.DateNavigatorHandler.SelectedDate);
			// The appointment map is rebuilt only on a requested layout update with the month grid
			// current.
			if (shouldUpdateLayout)
				if (DateNavigator.Controller != null && currView == DateEditCalendarViewType.MonthInfo)
					DateNavigator.Controller.UpdateAppointmentDatesMap();
		}
		#region IDateNavigatorViewInfo Members
		void IDateNavigatorViewInfo.OnStateChanged(DateEditCalendarViewType prevView, DateEditCalendarViewType currView) {
			// Passes false, so no map rebuild follows from this route.
			OnStateChanged(prevView, currView, false);
		}
		void IDateNavigatorViewInfo.OnStateChanging(DateEditCalendarViewType prevView, DateEditCalendarViewType currView) {
			OnStateChanging(prevView, currView, true);
		}
		#endregion
	}
}
