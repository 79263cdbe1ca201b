/*
 * Supplies the standard calendar layout for a date navigator. CreateCalendar builds the print or
 * on-screen object for each calendar index. After view changes that request a layout update,
 * OnStateChanged has the controller rebuild its appointment map. The interface members expose
 * these protected hooks to IDateNavigatorViewInfo callers.
 */
using DevExpress.DalratraEditors.Controls;
using DevExpress.DalratraEditors.ViewInfo;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Internal;
namespace DevExpress.PeldaTia {
	public class DateNavigatorViewInfo : CalendarViewInfo, IDateNavigatorViewInfo {
		public DateNavigatorViewInfo(CalendarControlBase owner)
			: base(owner) {
		}
		#region Properties
		public DateNavigator Calendar { get { return (DateNavigator)base.Calendar; } }
		#endregion
		protected override CalendarObjectViewInfo CreateCalendar(int index) {
			CalendarObjectViewInfo createCalendar;
			if (Calendar.PrintNavigator)
				createCalendar = new DateNavigatorPrintInfoArgs(Calendar);
			else
				createCalendar = new DateNavigatorInfoArgs(Calendar);
			CalendarObjectViewInfoHelper.SetShowHeader(createCalendar, this.ShowCalendarHeader(index));
			CalendarObjectViewInfoHelper.SetView(createCalendar, Calendar.View);
			return createCalendar;
		}
		protected override void OnStateChanged(DateEditCalendarViewType prevView, DateEditCalendarViewType currView, bool shouldUpdateLayout) {
			base.OnStateChanged(prevView, currView, shouldUpdateLayout);
			// Unlike the classic-new and Vista variants, this refresh does not depend on which
			// view is current; it is skipped while no controller is attached.
			if (shouldUpdateLayout)
				if (Calendar.Controller != null)
					Calendar.Controller.UpdateAppointmentDatesMap();
		}
		#region IDateNavigatorViewInfo Members
		void IDateNavigatorViewInfo.OnStateChanged(DateEditCalendarViewType prevView, DateEditCalendarViewType currView) {
			// Passes false, so this route never triggers the appointment map refresh.
			OnStateChanged(prevView, currView, false);
		}
		void IDateNavigatorViewInfo.OnStateChanging(DateEditCalendarViewType prevView, DateEditCalendarViewType currView) {
			OnStateChanging(prevView, currView, true);
		}
		#endregion
	}
}
