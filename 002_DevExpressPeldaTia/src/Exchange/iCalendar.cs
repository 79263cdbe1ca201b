/*
 * Converts between the storage and iCalendar text. The exporter writes each top-level appointment
 * through WriteEvent and, for a pattern, each changed occurrence as a further VEVENT sharing the
 * pattern's UID with its original start as RECURRENCE-ID. RecurrenceRuleText turns RecurrenceInfo
 * into RRULE text and back. The importer first builds plain appointments and patterns, then
 * attaches changed occurrences to patterns by UID. AddException finds an occurrence's recurrence
 * index by walking the pattern's starts; the vCalendar importer uses it too.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using DevExpress.PeldaTia.Exchange;
namespace DevExpress.PeldaTia.iCalendar {
	#region iCalendarExporter
	/// <summary>
	/// Writes the storage's appointments as an iCalendar (RFC 5545) document: one VEVENT each, a
	/// pattern with its RRULE and EXDATEs (deleted occurrences), each changed occurrence as a VEVENT
	/// with the pattern's UID and a RECURRENCE-ID, and each reminder as a VALARM.
	/// </summary>
	public class iCalendarExporter : AppointmentExporter {
		/// <summary>
		/// Keeps each appointment's UID, so a pattern and its changed occurrences share one even
		/// when it is a new Guid; the map lives with the exporter, so repeated exports reuse the
		/// UIDs.
		/// </summary>
		readonly Dictionary<Appointment, string> uids = new Dictionary<Appointment, string>();
		public iCalendarExporter(SchedulerDataStorage storage) : base(storage) { }
		public override void Export(Stream stream) {
			StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false), 1024, true);
			CalendarText.WriteLine(writer, "BEGIN:VCALENDAR");
			CalendarText.WriteLine(writer, "VERSION:2.0");
			CalendarText.WriteLine(writer, "PRODID:-//DevExpress.PeldaTia//Scheduler//EN");
			foreach (Appointment apt in Storage.Appointments.Items.ToArray()) {
				if (apt.IsException || apt is InvalidAppointment)
					continue;
				WriteEvent(writer, apt, GetUid(apt), null);
				// Deleted occurrences were written inside the pattern's VEVENT as EXDATE; only
				// changed ones follow as VEVENTs of their own.
				if (apt.Type != AppointmentType.Pattern)
					continue;
				// The RECURRENCE-ID passed below is the start the occurrence has by its recurrence
				// index, not its changed start.
				OccurrenceCalculator calculator = OccurrenceCalculator.CreateInstance(apt.RecurrenceInfo);
				foreach (Appointment exception in apt.GetExceptions())
					if (exception.Type == AppointmentType.ChangedOccurrence)
						WriteEvent(writer, exception, GetUid(apt), calculator.CalcOccurrenceStartByIndex(exception.RecurrenceIndex));
			}
			CalendarText.WriteLine(writer, "END:VCALENDAR");
			writer.Flush();
		}
		string GetUid(Appointment apt) {
			string uid;
			// Id becomes text in the invariant culture; an appointment without Id gets a new Guid.
			if (!uids.TryGetValue(apt, out uid))
				uids[apt] = uid = apt.Id != null ? Convert.ToString(apt.Id, CultureInfo.InvariantCulture) : Guid.NewGuid().ToString();
			return uid;
		}
		void WriteEvent(TextWriter writer, Appointment apt, string uid, DateTime? recurrenceId) {
			CalendarText.WriteLine(writer, "BEGIN:VEVENT");
			CalendarText.WriteLine(writer, "UID:" + CalendarText.EscapeText(uid));
			// DTSTAMP is the export time in UTC; DTSTART and DTEND are local time without Z, or
			// plain dates for all-day appointments.
			CalendarText.WriteLine(writer, "DTSTAMP:" + CalendarText.FormatDateTime(DateTime.UtcNow) + "Z");
			if (apt.AllDay) {
				CalendarText.WriteLine(writer, "DTSTART;VALUE=DATE:" + CalendarText.FormatDate(apt.Start));
				CalendarText.WriteLine(writer, "DTEND;VALUE=DATE:" + CalendarText.FormatDate(apt.End));
			}
			else {
				CalendarText.WriteLine(writer, "DTSTART:" + CalendarText.FormatDateTime(apt.Start));
				CalendarText.WriteLine(writer, "DTEND:" + CalendarText.FormatDateTime(apt.End));
			}
			// For a changed occurrence apt is the exception, so its own AllDay picks the date or
			// date-time form.
			if (recurrenceId.HasValue)
				CalendarText.WriteLine(writer, "RECURRENCE-ID" + (apt.AllDay ? ";VALUE=DATE:" + CalendarText.FormatDate(recurrenceId.Value) : ":" + CalendarText.FormatDateTime(recurrenceId.Value)));
			if (!String.IsNullOrEmpty(apt.Subject))
				CalendarText.WriteLine(writer, "SUMMARY:" + CalendarText.EscapeText(apt.Subject));
			if (!String.IsNullOrEmpty(apt.Location))
				CalendarText.WriteLine(writer, "LOCATION:" + CalendarText.EscapeText(apt.Location));
			if (!String.IsNullOrEmpty(apt.Description))
				CalendarText.WriteLine(writer, "DESCRIPTION:" + CalendarText.EscapeText(apt.Description));
			if (apt.Type == AppointmentType.Pattern) {
				CalendarText.WriteLine(writer, "RRULE:" + RecurrenceRuleText.ToRRule((RecurrenceInfo)apt.RecurrenceInfo));
				// Each deleted occurrence gets its own EXDATE line, in the same form as DTSTART.
				foreach (Appointment exception in apt.GetExceptions())
					if (exception.Type == AppointmentType.DeletedOccurrence) {
						DateTime start = OccurrenceCalculator.CreateInstance(apt.RecurrenceInfo).CalcOccurrenceStartByIndex(exception.RecurrenceIndex);
						CalendarText.WriteLine(writer, "EXDATE" + (apt.AllDay ? ";VALUE=DATE:" + CalendarText.FormatDate(start) : ":" + CalendarText.FormatDateTime(start)));
					}
			}
			foreach (Reminder reminder in apt.Reminders) {
				CalendarText.WriteLine(writer, "BEGIN:VALARM");
				CalendarText.WriteLine(writer, "ACTION:DISPLAY");
				// A null subject gives the text Reminder; an empty one stays empty.
				CalendarText.WriteLine(writer, "DESCRIPTION:" + CalendarText.EscapeText(apt.Subject ?? "Reminder"));
				// The trigger is the negated lead time: a 15-minute reminder gives TRIGGER:-PT15M.
				CalendarText.WriteLine(writer, "TRIGGER:" + CalendarText.FormatDuration(-reminder.TimeBeforeStart));
				CalendarText.WriteLine(writer, "END:VALARM");
			}
			CalendarText.WriteLine(writer, "END:VEVENT");
		}
	}
	#endregion
	#region iCalendarImporter
	/// <summary>
	/// Adds the VEVENTs of an iCalendar document to the storage: plain events as appointments, events
	/// with an RRULE as patterns (EXDATEs become deleted occurrences), events with a RECURRENCE-ID as
	/// changed occurrences of the pattern with the same UID, VALARM triggers as reminders.
	/// </summary>
	public class iCalendarImporter : AppointmentImporter {
		public iCalendarImporter(SchedulerDataStorage storage) : base(storage) { }
		public override void Import(Stream stream) {
			CalendarComponent root = CalendarText.Parse(stream);
			List<CalendarComponent> events = root.Components.Where(x => x.Name == "VCALENDAR").SelectMany(x => x.Components).Where(x => x.Name == "VEVENT").ToList();
			Dictionary<string, Appointment> patterns = new Dictionary<string, Appointment>();
			// First pass skips RECURRENCE-ID events, so every pattern exists before the second
			// pass looks it up, whatever the order in the file.
			foreach (CalendarComponent vevent in events.Where(x => x["RECURRENCE-ID"] == null)) {
				// Without recurrence support the RRULE is ignored and the event becomes a normal
				// appointment.
				bool recurring = vevent["RRULE"] != null && Storage.SupportsRecurrence;
				Appointment apt = Storage.CreateAppointment(recurring ? AppointmentType.Pattern : AppointmentType.Normal);
				Fill(apt, vevent);
				if (recurring) {
					RecurrenceRuleText.FromRRule((RecurrenceInfo)apt.RecurrenceInfo, vevent["RRULE"].Value, apt.Start);
					CalendarProperty uid = vevent["UID"];
					// Only patterns are registered by UID; a later pattern with the same UID
					// replaces the earlier one.
					if (uid != null)
						patterns[CalendarText.UnescapeText(uid.Value)] = apt;
				}
				Storage.Appointments.Add(apt);
				// EXDATE values are split on ',' and read by their length, not by a VALUE
				// parameter.
				if (recurring)
					foreach (CalendarProperty exdate in vevent.All("EXDATE"))
						foreach (string value in exdate.Value.Split(','))
							AddException(Storage, apt, CalendarText.ParseDateTime(value), AppointmentType.DeletedOccurrence, null);
			}
			foreach (CalendarComponent vevent in events.Where(x => x["RECURRENCE-ID"] != null)) {
				CalendarProperty uid = vevent["UID"];
				Appointment pattern;
				// An occurrence whose UID matches no imported pattern is dropped.
				if (uid == null || !patterns.TryGetValue(CalendarText.UnescapeText(uid.Value), out pattern))
					continue;
				AddException(Storage, pattern, CalendarText.ParseDateTime(vevent["RECURRENCE-ID"].Value), AppointmentType.ChangedOccurrence, vevent);
			}
		}
		/// <summary>Makes the occurrence of pattern that starts at originalStart an exception of the given type; nothing when there is none.</summary>
		internal static void AddException(SchedulerDataStorage storage, Appointment pattern, DateTime originalStart, AppointmentType type, CalendarComponent vevent) {
			// Counts starts until one equals originalStart, or shares its date for an all-day
			// pattern; the walk stops at the first start past it. Example: daily at 09:00 with
			// originalStart on the third day at 09:00 gives index 2. No match adds nothing.
			int index = 0;
			bool found = false;
			foreach (DateTime start in OccurrenceCalculator.CreateInstance(pattern.RecurrenceInfo).EnumerateStarts()) {
				if (start == originalStart || (pattern.AllDay && start.Date == originalStart.Date)) {
					found = true;
					break;
				}
				if (start > originalStart)
					break;
				index++;
			}
			if (!found)
				return;
			// A changed occurrence takes times, texts and reminders from its own VEVENT; a deleted
			// one (vevent null) is added as created.
			Appointment exception = pattern.CreateException(type, index);
			if (vevent != null)
				Fill(exception, vevent);
			storage.Appointments.Add(exception);
		}
		static void Fill(Appointment apt, CalendarComponent vevent) {
			CalendarProperty dtStart = vevent["DTSTART"];
			CalendarProperty dtEnd = vevent["DTEND"];
			CalendarProperty duration = vevent["DURATION"];
			// All-day is decided by DTSTART alone: VALUE=DATE or an 8-character value.
			bool allDay = CalendarText.IsDateOnly(dtStart);
			DateTime start = CalendarText.ParseDateTime(dtStart.Value);
			// End comes from DTEND, else start plus DURATION, else one day for an all-day event
			// and zero length otherwise.
			DateTime end = dtEnd != null ? CalendarText.ParseDateTime(dtEnd.Value) : start + (duration != null ? CalendarText.ParseDuration(duration.Value) : (allDay ? TimeSpan.FromDays(1) : TimeSpan.Zero));
			apt.AllDay = allDay;
			apt.Start = start;
			apt.End = end;
			apt.Subject = CalendarText.UnescapeText(vevent["SUMMARY"] == null ? null : vevent["SUMMARY"].Value);
			apt.Location = CalendarText.UnescapeText(vevent["LOCATION"] == null ? null : vevent["LOCATION"].Value);
			apt.Description = CalendarText.UnescapeText(vevent["DESCRIPTION"] == null ? null : vevent["DESCRIPTION"].Value);
			foreach (CalendarComponent alarm in vevent.Components.Where(x => x.Name == "VALARM")) {
				CalendarProperty trigger = alarm["TRIGGER"];
				// Absolute DATE-TIME triggers are skipped; only relative durations become
				// reminders.
				if (trigger == null || String.Equals(trigger.GetParameter("VALUE"), "DATE-TIME", StringComparison.OrdinalIgnoreCase))
					continue;
				Reminder reminder = apt.CreateNewReminder();
				// -PT15M gives a 15-minute reminder; a positive trigger gives a negative lead
				// time.
				reminder.TimeBeforeStart = -CalendarText.ParseDuration(trigger.Value);
				apt.Reminders.Add(reminder);
			}
		}
	}
	#endregion
	#region RecurrenceRuleText
	/// <summary>RecurrenceInfo to and from an RFC 5545 RRULE value.</summary>
	public static class RecurrenceRuleText {
		static readonly string[] dayCodes = { "SU", "MO", "TU", "WE", "TH", "FR", "SA" };
		public static string ToRRule(RecurrenceInfo info) {
			// Example: every 2 weeks on Monday and Friday, 5 occurrences, gives
			// FREQ=WEEKLY;INTERVAL=2;BYDAY=MO,FR;COUNT=5.
			StringBuilder sb = new StringBuilder("FREQ=");
			switch (info.Type) {
				case RecurrenceType.Minutely: sb.Append("MINUTELY"); break;
				case RecurrenceType.Hourly: sb.Append("HOURLY"); break;
				case RecurrenceType.Daily: sb.Append("DAILY"); break;
				case RecurrenceType.Weekly: sb.Append("WEEKLY"); break;
				case RecurrenceType.Monthly: sb.Append("MONTHLY"); break;
				case RecurrenceType.Yearly: sb.Append("YEARLY"); break;
			}
			// INTERVAL is left out for a periodicity of 1 or less.
			if (info.Periodicity > 1)
				sb.Append(";INTERVAL=").Append(info.Periodicity.ToString(CultureInfo.InvariantCulture));
			if (info.Type == RecurrenceType.Weekly) {
				List<string> days = new List<string>();
				for (int i = 0; i < 7; i++)
					if ((info.WeekDays & (WeekDays)(1 << i)) != 0)
						days.Add(dayCodes[i]);
				sb.Append(";BYDAY=").Append(String.Join(",", days));
			}
			// Monthly and yearly rules carry the day number; yearly also the month.
			if (info.Type == RecurrenceType.Monthly || info.Type == RecurrenceType.Yearly)
				sb.Append(";BYMONTHDAY=").Append(info.DayNumber.ToString(CultureInfo.InvariantCulture));
			if (info.Type == RecurrenceType.Yearly)
				sb.Append(";BYMONTH=").Append(info.Month.ToString(CultureInfo.InvariantCulture));
			// UNTIL is written as a plain date; FromRRule keeps only the date anyway.
			if (info.Range == RecurrenceRange.OccurrenceCount)
				sb.Append(";COUNT=").Append(info.OccurrenceCount.ToString(CultureInfo.InvariantCulture));
			else if (info.Range == RecurrenceRange.EndByDate)
				sb.Append(";UNTIL=").Append(CalendarText.FormatDate(info.End));
			return sb.ToString();
		}
		public static void FromRRule(RecurrenceInfo info, string rrule, DateTime start) {
			// Range, periodicity, day, month and weekday are reset from the start first, then
			// overridden by the parts present; Type changes only when FREQ is present.
			info.Start = start;
			info.Range = RecurrenceRange.NoEndDate;
			info.Periodicity = 1;
			info.DayNumber = start.Day;
			info.Month = start.Month;
			info.WeekDays = RecurrenceInfo.DayOfWeekToWeekDay(start.DayOfWeek);
			foreach (string part in rrule.Split(';')) {
				int eq = part.IndexOf('=');
				if (eq < 0)
					continue;
				string name = part.Substring(0, eq).ToUpperInvariant();
				string value = part.Substring(eq + 1).ToUpperInvariant();
				switch (name) {
					case "FREQ":
						// An unknown frequency gives Daily.
						info.Type = value == "MINUTELY" ? RecurrenceType.Minutely : value == "HOURLY" ? RecurrenceType.Hourly : value == "WEEKLY" ? RecurrenceType.Weekly
							: value == "MONTHLY" ? RecurrenceType.Monthly : value == "YEARLY" ? RecurrenceType.Yearly : RecurrenceType.Daily;
						break;
					case "INTERVAL":
						info.Periodicity = Int32.Parse(value, CultureInfo.InvariantCulture);
						break;
					case "COUNT":
						info.Range = RecurrenceRange.OccurrenceCount;
						info.OccurrenceCount = Int32.Parse(value, CultureInfo.InvariantCulture);
						break;
					case "UNTIL":
						info.Range = RecurrenceRange.EndByDate;
						info.End = CalendarText.ParseDateTime(value).Date;
						break;
					case "BYDAY":
						WeekDays days = 0;
						foreach (string day in value.Split(',')) {
							// Only the last two letters of each entry count, so an ordinal such as
							// 2MO or -1FR reads as MO or FR.
							int index = Array.IndexOf(dayCodes, day.Trim().Length >= 2 ? day.Trim().Substring(day.Trim().Length - 2) : day);
							if (index >= 0)
								days |= (WeekDays)(1 << index);
						}
						if (days != 0)
							info.WeekDays = days;
						break;
					case "BYMONTHDAY":
						// Only the first value of the list is kept.
						info.DayNumber = Int32.Parse(value.Split(',')[0], CultureInfo.InvariantCulture);
						break;
					case "BYMONTH":
						info.Month = Int32.Parse(value.Split(',')[0], CultureInfo.InvariantCulture);
						break;
				}
			}
		}
	}
	#endregion
}
