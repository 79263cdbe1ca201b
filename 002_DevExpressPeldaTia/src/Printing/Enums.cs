/*
 * Declares the printing option enums: applied areas, day arrangement, page layout, period, preview
 * form, section, resource selection, print style and view part.
 */
namespace DevExpress.PeldaTia.Printing {
	/// <summary>
	/// Values are distinct powers of two, so they combine; All is the OR of all six, which is 63.
	/// </summary>
	internal enum ApplyToFlags {
		AllDayArea = 1,
		Appointment = 2,
		AppointmentStatus = 4,
		Header = 8,
		TimeRuler = 16,
		Cells = 32,
		All = AllDayArea | Appointment | AppointmentStatus | Header | TimeRuler | Cells
	}
	public enum ArrangeDaysKind {
		TopToBottom,
		LeftToRight,
	}
	public enum PageLayout {
		OnePage,
		TwoPage
	}
	public enum PeriodKind {
		Day,
		Week,
		Month
	}
	public enum PrintPreviewFormKind {
		Ribbon,
		Bars
	}
	public enum PrintStyleSectionKind {
		DailyCalendar,
		WeeklyCalendar,
		MonthlyCalendar,
	}
	public enum ResourcesKind {
		All,
		Visible,
		OnScreen
	}
	public enum SchedulerPrintStyleKind {
		Daily,
		Weekly,
		Monthly,
		TriFold,
		CalendarDetails,
		Memo,
		/// <summary>
		/// Default is listed last, so its numeric value is 6.
		/// </summary>
		Default,
	}
	public enum ViewPart {
		Left,
		Right,
		Both
	}
}
