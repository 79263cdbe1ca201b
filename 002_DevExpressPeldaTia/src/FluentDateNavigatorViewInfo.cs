/*
 * Fluent view info for the DateNavigator. It builds print or screen calendar objects, supplies the
 * header that shows year ranges, and computes where the visible range ends. It also keeps the
 * scheduler controller in step when the view returns to month view. Through
 * IDateNavigatorViewInfo, DateNavigatorCommonHandler can trigger a state refresh.
 */
#region Using Directives

using System;
using System.Drawing.Drawing2D;
using DevExpress.Utils;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Drawing;
using DevExpress.DalratraEditors;
using DevExpress.DalratraEditors.Controls;
using DevExpress.DalratraEditors.ViewInfo;
using System.Windows.Forms;
using DevExpress.DalratraEditors.Calendar;
using DevExpress.PeldaTia.Internal;
using System.Globalization;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.Skins;
using DevExpress.LookAndFeel;

#endregion
namespace DevExpress.PeldaTia {
	public class FluentDateNavigatorViewInfo : FluentCalendarViewInfo, IDateNavigatorViewInfo {
		public FluentDateNavigatorViewInfo(CalendarControlBase owner)
			: base(owner) {
		}
		DateNavigator DateNavigator { get { return (DateNavigator)Calendar; } }
		/// <summary>
		/// The start date is advanced by one IncrementDate step per visible cell. For example, 3
		/// rows by 4 columns gives 12 steps. The result is the exclusive end of the visible range.
		/// </summary>
		internal DateTime CalcEndDate() {
			int cellCount = this.ActualRowCount * this.ActualColumnCount;
			DateTime result = Calendar.StartDate;
			for (int i = 0; i < cellCount; i++)
				result = IncrementDate(result);
			return result;
		}
		protected override CalendarObjectViewInfo CreateCalendar(int index) {
			CalendarObjectViewInfo result;
			// A print navigator gets print view info; otherwise a fluent screen object is created.
			// Either one then gets its header visibility and current view.
			if (DateNavigator.PrintNavigator)
				result = new DateNavigatorPrintInfoArgs(DateNavigator);
			else
				result = new FluentDateNavigatorObjectViewInfo(Calendar);
			CalendarObjectViewInfoHelper.SetShowHeader(result, ShowCalendarHeader(index));
			CalendarObjectViewInfoHelper.SetView(result, Calendar.View);
			return result;
		}
		protected override void OnStateChanged(DateEditCalendarViewType prevView, DateEditCalendarViewType currView, bool shouldUpdateLayout) {
			base.OnStateChanged(prevView, currView, shouldUpdateLayout);
			// Going back from year view to month view restores the scheduler selection from the
			// handler's selected date.
			if (prevView == DateEditCalendarViewType.YearInfo && currView == DateEditCalendarViewType.MonthInfo && DateNavigator.Controller != null)
				DateNavigator.Controller.SyncSelectionWithSelectedDate(DateNavigator.DateNavigatorHandler.SelectedDate);
			// The appointment dates map is rebuilt only in month view, and only when a layout
			// update was requested.
			if (shouldUpdateLayout && DateNavigator.Controller != null && currView == DateEditCalendarViewType.MonthInfo)
				DateNavigator.Controller.UpdateAppointmentDatesMap();
		}
		protected override CalendarHeaderViewInfoBase CreateHeaderInfo() {
			return new FluentDateNavigatorHeaderViewInfo(this);
		}
		#region IDateNavigatorViewInfo Members
		void IDateNavigatorViewInfo.OnStateChanged(DateEditCalendarViewType prevView, DateEditCalendarViewType currView) {
			// Calls from the common handler pass false, so they do not rebuild the appointment
			// dates map.
			OnStateChanged(prevView, currView, false);
		}
		void IDateNavigatorViewInfo.OnStateChanging(DateEditCalendarViewType prevView, DateEditCalendarViewType currView) {
			OnStateChanging(prevView, currView, true);
		}
		#endregion
	}
}
