/*
 * Adapts the touch calendar to the date navigator. The handler exposes the control and its view
 * info through ICalendarControlHandler, and it turns off double-click and offset-based date
 * updates. The view info builds the print or on-screen object for each calendar index.
 */
using System;
using DevExpress.DalratraEditors.Controls;
using DevExpress.DalratraEditors.ViewInfo;
using DevExpress.DalratraEditors.Popup;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Internal;
namespace DevExpress.PeldaTia {
	public class TouchDateNavigatorHandler : DateEditTouchCalendarHandler, ICalendarControlHandler {
		public TouchDateNavigatorHandler(IDateTouchCalendarControl calendar)
			: base(calendar) {
		}
		#region ICalendarControlHandler Members
		CalendarControl ICalendarControlHandler.Calendar { get { return (CalendarControl)this.Calendar; } }
		CalendarViewInfoBase ICalendarControlHandler.ViewInfo { get { return Calendar.CalendarViewInfo; } }
		#endregion
		/// <summary>
		/// Empty override, so a double-click does nothing on this control.
		/// </summary>
		public override void OnDoubleClick(EventArgs e) {
		}
		/// <summary>
		/// The offsets are ignored, and the given date is returned unchanged.
		/// </summary>
		DateTime ICalendarControlHandler.UpdateDateTime(DateTime dateTime, int yearOffset, int monthOffset, int daysOffset) {
			return dateTime;
		}
	}
	internal class TouchDateNavigatorViewInfo : DevExpress.DalratraEditors.Popups.TouchCalendarViewInfo {
		public TouchDateNavigatorViewInfo(DevExpress.DalratraEditors.BaseStyleControl calendar)
			: base(calendar) {
		}
		#region Properties
		public DateNavigator Calendar { get { return (DateNavigator)base.Calendar; } }
		#endregion
		protected override DevExpress.DalratraEditors.ViewInfo.CalendarObjectViewInfo CreateCalendar(int index) {
			CalendarObjectViewInfo createCalendar;
			// As in the other navigator view infos, PrintNavigator selects the print object, and
			// then the header flag and View are applied.
			if (Calendar.PrintNavigator)
				createCalendar = new DateNavigatorPrintInfoArgs(Calendar);
			else
				createCalendar = new DateNavigatorInfoArgs(Calendar);
			CalendarObjectViewInfoHelper.SetShowHeader(createCalendar, this.ShowCalendarHeader(index));
			CalendarObjectViewInfoHelper.SetView(createCalendar, Calendar.View);
			return createCalendar;
		}
	}
}
