/*
 * Supplies caption text for scheduler headers: day columns, days of week and months in full and
 * abbreviated forms, time scales, and horizontal and vertical week cells.
 */
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Printing;
namespace DevExpress.PeldaTia.Services {
	public interface IHeaderCaptionService {
		string GetDayColumnHeaderCaption(DayHeader header);
		string GetDayOfWeekAbbreviatedHeaderCaption(DayOfWeekHeader header);
		string GetDayOfWeekHeaderCaption(DayOfWeekHeader header);
		/// <summary>
		/// Horizontal week cells get both a main caption and an additional caption.
		/// </summary>
		string GetHorizontalWeekCellAdditionalHeaderCaption(SchedulerHeader header);
		string GetHorizontalWeekCellHeaderCaption(SchedulerHeader header);
		string GetMonthAbbreviatedHeaderCaption(MonthHeader monthHeader);
		string GetMonthHeaderCaption(MonthHeader monthHeader);
		string GetTimeScaleHeaderCaption(TimeScaleHeader header);
		string GetVerticalWeekCellHeaderCaption(SchedulerHeader header);
	}
}
