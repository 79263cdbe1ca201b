// Stand-in for DevExpress.DalratraEditors (outside assembly): the calendar control the date
// navigator is built on, its views and its cells.
using System;
using System.Windows.Forms;
namespace DevExpress.DalratraEditors.Controls {
	/// <summary>What a calendar shows: the days of a month, the months of a year, the years of a decade or the decades of a century.</summary>
	public enum DateEditCalendarViewType { MonthInfo, YearInfo, YearsInfo, YearsGroupInfo }
	/// <summary>A month calendar control.</summary>
	public class CalendarControl : Control {
	}
}
namespace DevExpress.DalratraEditors.Calendar {
	/// <summary>One cell of a calendar: a day, a month or a year.</summary>
	public class CalendarCellViewInfo {
		public CalendarCellViewInfo(DateTime date) {
			Date = date;
		}
		public DateTime Date { get; set; }
	}
}
