/*
 * Header for the fluent date navigator. Outside month view it shows a year, or a range of years,
 * taken from the navigator's start date.
 */
#region Using Directives

using System;
using System.Globalization;
using System.Drawing.Text;
using DevExpress.DalratraEditors.Controls;
using DevExpress.DalratraEditors.ViewInfo;
using DevExpress.Utils;
using DevExpress.DalratraEditors;
using DevExpress.DalratraEditors.Calendar;

#endregion

namespace DevExpress.PeldaTia {
	public class FluentDateNavigatorHeaderViewInfo : FluentCalendarHeaderViewInfo {
		public FluentDateNavigatorHeaderViewInfo(CalendarViewInfoBase viewInfo) : base(viewInfo) { }
		FluentDateNavigatorViewInfo DateNavigatorViewInfo { get { return (FluentDateNavigatorViewInfo)ViewInfo; } }
		protected override DateTime DateTime { get { return Calendar.StartDate; } }
		protected override string GetMonthCaption() {
			if (Calendar.View != DateEditCalendarViewType.MonthInfo) {
				DateTime startDate = Calendar.StartDate;
				DateTime endDate = DateNavigatorViewInfo.CalcEndDate();
				// The end date is exclusive, so one tick is removed before formatting. A start in
				// 2020 and an end of 1 Jan 2030 give "2020 - 2029". A difference of one year or
				// less shows only the start year.
				if (endDate.Year - startDate.Year > 1)
					return string.Format("{0:yyyy} - {1:yyyy}", startDate, endDate.AddTicks(-1));
				else
					return DateTime.ToString("yyyy", ViewInfo.Calendar.DateFormat);
			}
			return base.GetMonthCaption();
		}
	}
}
