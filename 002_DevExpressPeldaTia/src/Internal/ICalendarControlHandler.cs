/*
 * Exposes a calendar control and its view info. UpdateDateTime takes a date and separate offsets
 * for years, months and days, and returns a DateTime.
 */
using System;
using DevExpress.DalratraEditors.Calendar;
using DevExpress.PeldaTia.Drawing;
using DevExpress.DalratraEditors.Controls;

namespace DevExpress.PeldaTia.Internal {
	#region ICalendarControlHandler
	interface ICalendarControlHandler {
		CalendarControl Calendar { get; }
		CalendarViewInfoBase ViewInfo { get; }
		DateTime UpdateDateTime(DateTime dateTime, int yearOffset, int monthOffset, int daysOffset);
	}
	#endregion
}
