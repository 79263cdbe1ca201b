/*
 * Fluent-style counterpart of the date navigator view info. Its day cells are
 * DateNavigatorFluentCalendarCellViewInfo instances that add a settable HotTrack flag. Holidays
 * follow the attached scheduler's work days when there is one. The protected CreateDayCell and the
 * explicit interface CreateDayCell share CreateDayCellCore, so both paths yield the same cell
 * type.
 */
using DevExpress.PeldaTia.Drawing.Internal;
namespace DevExpress.PeldaTia.Drawing {
	#region DateNavigatorFluentCalendarCellViewInfo
	public class DateNavigatorFluentCalendarCellViewInfo : DevExpress.DalratraEditors.Calendar.FluentCalendarCellViewInfo, IDateNavigatorCellInfo {
		public DateNavigatorFluentCalendarCellViewInfo(System.DateTime date, DevExpress.DalratraEditors.Calendar.CalendarObjectViewInfoBase calendar)
			: base(date, calendar) {
		}
		public bool HotTrack { get; set; }
	}
	#endregion
	#region FluentDateNavigatorObjectViewInfo
	public class FluentDateNavigatorObjectViewInfo : DevExpress.DalratraEditors.ViewInfo.FluentCalendarObjectViewInfo, IDateNavigatorObjectViewInfo {
		public FluentDateNavigatorObjectViewInfo(DevExpress.DalratraEditors.Controls.CalendarControlBase calendar)
			: base(calendar) {
		}
		/// <summary>
		/// This is a hard cast, so a calendar that is not a DateNavigator throws
		/// InvalidCastException the first time IsHolidayDate runs.
		/// </summary>
		DateNavigator DateNavigator { get { return (DateNavigator)Calendar; } }
		#region IDateNavigatorObjectViewInfo Members
		DateNavigatorBase IDateNavigatorObjectViewInfo.DateNavigator { get { return DateNavigator; } }
		#endregion
		/// <summary>
		/// A date counts as a holiday only when the scheduler's WorkDays rejects it. The fluent
		/// base rule applies when no scheduler or no WorkDays is present.
		/// </summary>
		protected override bool IsHolidayDate(DevExpress.DalratraEditors.Calendar.CalendarCellViewInfo cell) {
			SchedulerControl control = DateNavigator.SchedulerControl;
			if (control != null && control.WorkDays != null)
				return !control.WorkDays.IsWorkDay(cell.Date);
			return base.IsHolidayDate(cell);
		}
		protected override DevExpress.DalratraEditors.Calendar.CalendarCellViewInfo CreateDayCell(System.DateTime date) {
			return CreateDayCellCore(date);
		}
		DevExpress.DalratraEditors.Calendar.CalendarCellViewInfo CreateDayCellCore(System.DateTime date) {
			return new DateNavigatorFluentCalendarCellViewInfo(date, this);
		}
		#region IDateNavigatorObjectViewInfo Members
		void IDateNavigatorObjectViewInfo.SetView(DevExpress.DalratraEditors.Controls.DateEditCalendarViewType view) { View = view; }
		DevExpress.DalratraEditors.Calendar.CalendarCellViewInfo IDateNavigatorObjectViewInfo.CreateDayCell(System.DateTime date) { return CreateDayCellCore(date); }
		/// <summary>
		/// These explicit members pass the view, the header flag and the first-day offset through
		/// to the fluent base.
		/// </summary>
		int IDateNavigatorObjectViewInfo.GetFirstDayOffset(System.DateTime date) { return GetFirstDayOffset(date); }
		void IDateNavigatorObjectViewInfo.SetShowHeader(bool showHeader) {
			ShowHeader = showHeader;
		}
		#endregion
	}
	#endregion
}
