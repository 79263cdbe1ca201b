// Stand-in for DevExpress.DalratraEditors (outside assembly): the touch calendar of the date
// editor's pop-up: the calendar control a touch handler works on, and the touch layout (the
// calendar's plain layout here).
using DevExpress.DalratraEditors.Calendar;
using DevExpress.DalratraEditors.Controls;
namespace DevExpress.DalratraEditors.Popup {
	/// <summary>A calendar control used by touch.</summary>
	public interface IDateTouchCalendarControl {
		CalendarViewInfoBase CalendarViewInfo { get; }
	}
	/// <summary>The handler of a touch calendar: the calendar's mouse handling, on the touch control.</summary>
	public class DateEditTouchCalendarHandler : CalendarControlHandler {
		public DateEditTouchCalendarHandler(IDateTouchCalendarControl calendar) : base((CalendarControlBase)calendar) {
		}
		public new IDateTouchCalendarControl Calendar { get { return (IDateTouchCalendarControl)base.Calendar; } }
	}
}
namespace DevExpress.DalratraEditors.Popups {
	/// <summary>The layout of a touch calendar.</summary>
	public class TouchCalendarViewInfo : CalendarViewInfo {
		public TouchCalendarViewInfo(BaseStyleControl calendar) : base((CalendarControlBase)calendar) {
		}
	}
}
