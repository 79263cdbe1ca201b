/*
 * Supplies tooltip text for day, day-of-week, time-scale and month headers, but every method
 * ignores its header argument and returns string.Empty, so no header gets tooltip text from this
 * class.
 */
namespace DevExpress.PeldaTia.Services.Implementation {
	using DevExpress.PeldaTia;
    using DevExpress.PeldaTia.Drawing;
    using DevExpress.PeldaTia.Services;
    using DevExpress.PeldaTia.Printing;
	public class HeaderToolTipService : IHeaderToolTipService {
		public string GetDayColumnHeaderToolTip(DayHeader header) {
			return string.Empty;
		}
		public string GetDayOfWeekHeaderToolTip(DayOfWeekHeader header) {
			return string.Empty;
		}
		public string GetTimeScaleHeaderToolTip(TimeScaleHeader header) {
			return string.Empty;
		}
		public string GetMonthHeaderToolTip(MonthHeader monthHeader) {
			return string.Empty;
		}
	}
}
