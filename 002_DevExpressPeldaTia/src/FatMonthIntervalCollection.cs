using System;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia {
	#region FatMonthIntervalCollection
	/// <summary>
	/// The year view's months, each as its "fat" span: the weeks of days from the first day of the
	/// week that holds the month's first day, so that days of the months around it fill its first
	/// and last weeks.
	/// </summary>
	public class FatMonthIntervalCollection : TimeIntervalCollection {
		readonly DayOfWeek firstDayOfWeek;
		public FatMonthIntervalCollection(DayOfWeek firstDayOfWeek) {
			this.firstDayOfWeek = firstDayOfWeek;
		}
		/// <summary>Where the fat span of the date's month starts.</summary>
		public DateTime RoundToStartForSelection(DateTime date) {
			return InnerWeekView.GetWeekStart(DateTimeHelper.GetBeginOfMonth(date), firstDayOfWeek);
		}
		/// <summary>Where the fat span of the date's month ends: after the week that holds its last day.</summary>
		public DateTime RoundToEndForSelection(DateTime date) {
			return InnerWeekView.GetWeekStart(DateTimeHelper.GetEndOfMonth(date), firstDayOfWeek).AddDays(7);
		}
	}
	#endregion
}
