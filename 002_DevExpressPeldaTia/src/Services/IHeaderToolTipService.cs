/*
 * Supplies tooltip text for day column, day-of-week, time scale and month headers; week cell
 * headers have no tooltip method here.
 */
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Printing;
namespace DevExpress.PeldaTia.Services {
	public interface IHeaderToolTipService {
		string GetDayColumnHeaderToolTip(DayHeader header);
		string GetDayOfWeekHeaderToolTip(DayOfWeekHeader header);
		string GetTimeScaleHeaderToolTip(TimeScaleHeader header);
		string GetMonthHeaderToolTip(MonthHeader monthHeader);
	}
}
