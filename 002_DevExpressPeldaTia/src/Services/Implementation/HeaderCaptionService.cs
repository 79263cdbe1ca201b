/*
 * Implements IHeaderCaptionService with nine methods, one per header kind: day column, day of week
 * (full and abbreviated), horizontal week cell and its additional caption, vertical week cell,
 * month (full and abbreviated), and time scale. Each returns string.Empty whatever header it is
 * given. No method reads its argument, so a null header is returned empty too.
 */
namespace DevExpress.PeldaTia.Services.Implementation {
	using DevExpress.PeldaTia;
	using DevExpress.PeldaTia.Drawing;
	using DevExpress.PeldaTia.Services;
	using DevExpress.PeldaTia.Printing;
	/// <summary>
	/// The default caption service: an empty format for every header kind, so each header takes its
	/// view's own caption.
	/// </summary>
	public class HeaderCaptionService : IHeaderCaptionService {
		public string GetDayColumnHeaderCaption(DayHeader header) {
			return string.Empty;
		}
		public string GetDayOfWeekAbbreviatedHeaderCaption(DayOfWeekHeader header) {
			return string.Empty;
		}
		public string GetDayOfWeekHeaderCaption(DayOfWeekHeader header) {
			return string.Empty;
		}
		/// <summary>
		/// The additional caption is a separate call from the main one below, and both return
		/// empty.
		/// </summary>
		public string GetHorizontalWeekCellAdditionalHeaderCaption(SchedulerHeader header) {
			return string.Empty;
		}
		public string GetHorizontalWeekCellHeaderCaption(SchedulerHeader header) {
			return string.Empty;
		}
		public string GetMonthAbbreviatedHeaderCaption(MonthHeader monthHeader) {
			return string.Empty;
		}
		public string GetMonthHeaderCaption(MonthHeader monthHeader) {
			return string.Empty;
		}
		public string GetTimeScaleHeaderCaption(TimeScaleHeader header) {
			return string.Empty;
		}
		public string GetVerticalWeekCellHeaderCaption(SchedulerHeader header) {
			return string.Empty;
		}
	}
}
