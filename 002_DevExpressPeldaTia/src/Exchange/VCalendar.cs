/*
 * Converts between the storage and vCalendar 1.0 text. VCalendarExporter writes each top-level
 * appointment as a VEVENT through CalendarText, and VCalendarRule turns a pattern's RecurrenceInfo
 * into a version 1 RRULE. VCalendarImporter parses the stream with CalendarText.Parse, creates one
 * appointment per VEVENT and reads the RRULE back through VCalendarRule. It hands EXDATE values to
 * iCalendarImporter.AddException, which makes them deleted occurrences; changed occurrences are
 * not exported in this format.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using DevExpress.PeldaTia.Exchange;
namespace DevExpress.PeldaTia.VCalendar {
	#region VCalendarExporter
	/// <summary>
	/// Writes the storage's appointments as a vCalendar 1.0 document: one VEVENT each, a pattern with
	/// its version 1 RRULE (D, W, MD, YM with #count or an end date) and EXDATE (deleted occurrences),
	/// a reminder as an AALARM at its alert time.
	/// </summary>
	public class VCalendarExporter : AppointmentExporter {
		public VCalendarExporter(SchedulerDataStorage storage) : base(storage) { }
		public override void Export(Stream stream) {
			// UTF-8 without a byte order mark; the writer is flushed at the end, not disposed, so
			// the caller's stream stays open.
			StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false), 1024, true);
			CalendarText.WriteLine(writer, "BEGIN:VCALENDAR");
			CalendarText.WriteLine(writer, "VERSION:1.0");
			CalendarText.WriteLine(writer, "PRODID:-//DevExpress.PeldaTia//Scheduler//EN");
			// Loops over a snapshot of the items. Exceptions are skipped: deleted ones appear as
			// EXDATE of their pattern, changed ones are not written.
			foreach (Appointment apt in Storage.Appointments.Items.ToArray()) {
				if (apt.IsException || apt is InvalidAppointment)
					continue;
				CalendarText.WriteLine(writer, "BEGIN:VEVENT");
				// Times carry no Z, so ParseDateTime reads them back as local time unchanged.
				CalendarText.WriteLine(writer, "DTSTART:" + CalendarText.FormatDateTime(apt.Start));
				CalendarText.WriteLine(writer, "DTEND:" + CalendarText.FormatDateTime(apt.End));
				// X-ALLDAY is a private property that the importer reads back.
				if (apt.AllDay)
					CalendarText.WriteLine(writer, "X-ALLDAY:1");
				if (!String.IsNullOrEmpty(apt.Subject))
					CalendarText.WriteLine(writer, "SUMMARY:" + CalendarText.EscapeText(apt.Subject));
				if (!String.IsNullOrEmpty(apt.Location))
					CalendarText.WriteLine(writer, "LOCATION:" + CalendarText.EscapeText(apt.Location));
				if (!String.IsNullOrEmpty(apt.Description))
					CalendarText.WriteLine(writer, "DESCRIPTION:" + CalendarText.EscapeText(apt.Description));
				if (apt.Type == AppointmentType.Pattern) {
					CalendarText.WriteLine(writer, "RRULE:" + VCalendarRule.ToRRule((RecurrenceInfo)apt.RecurrenceInfo));
					OccurrenceCalculator calculator = OccurrenceCalculator.CreateInstance(apt.RecurrenceInfo);
					// Each deleted occurrence is written as the start its recurrence index has in
					// the pattern, all on one EXDATE line joined by ';'.
					string[] deleted = apt.GetExceptions().Where(x => x.Type == AppointmentType.DeletedOccurrence).Select(x => CalendarText.FormatDateTime(calculator.CalcOccurrenceStartByIndex(x.RecurrenceIndex))).ToArray();
					if (deleted.Length > 0)
						CalendarText.WriteLine(writer, "EXDATE:" + String.Join(";", deleted));
				}
				// AALARM holds the absolute alert time: a 15-minute reminder on an appointment
				// starting at 10:00 gives 09:45.
				foreach (Reminder reminder in apt.Reminders)
					CalendarText.WriteLine(writer, "AALARM:" + CalendarText.FormatDateTime(apt.Start - reminder.TimeBeforeStart));
				CalendarText.WriteLine(writer, "END:VEVENT");
			}
			CalendarText.WriteLine(writer, "END:VCALENDAR");
			writer.Flush();
		}
	}
	#endregion
	#region VCalendarImporter
	/// <summary>Adds the VEVENTs of a vCalendar 1.0 document to the storage (patterns from RRULE, reminders from AALARM).</summary>
	public class VCalendarImporter : AppointmentImporter {
		public VCalendarImporter(SchedulerDataStorage storage) : base(storage) { }
		public override void Import(Stream stream) {
			CalendarComponent root = CalendarText.Parse(stream);
			// Only VEVENTs directly inside a VCALENDAR block are read.
			foreach (CalendarComponent vevent in root.Components.Where(x => x.Name == "VCALENDAR").SelectMany(x => x.Components).Where(x => x.Name == "VEVENT")) {
				// Without recurrence support the RRULE is ignored, the event becomes a normal
				// appointment and its EXDATEs are skipped.
				bool recurring = vevent["RRULE"] != null && Storage.SupportsRecurrence;
				Appointment apt = Storage.CreateAppointment(recurring ? AppointmentType.Pattern : AppointmentType.Normal);
				DateTime start = CalendarText.ParseDateTime(vevent["DTSTART"].Value);
				apt.AllDay = vevent["X-ALLDAY"] != null && vevent["X-ALLDAY"].Value.Trim() == "1";
				apt.Start = start;
				// Without DTEND the appointment has zero length.
				apt.End = vevent["DTEND"] != null ? CalendarText.ParseDateTime(vevent["DTEND"].Value) : start;
				apt.Subject = CalendarText.UnescapeText(vevent["SUMMARY"] == null ? null : vevent["SUMMARY"].Value);
				apt.Location = CalendarText.UnescapeText(vevent["LOCATION"] == null ? null : vevent["LOCATION"].Value);
				apt.Description = CalendarText.UnescapeText(vevent["DESCRIPTION"] == null ? null : vevent["DESCRIPTION"].Value);
				if (recurring)
					VCalendarRule.FromRRule((RecurrenceInfo)apt.RecurrenceInfo, vevent["RRULE"].Value, start);
				foreach (CalendarProperty alarm in vevent.All("AALARM")) {
					// The first ';'-separated field is the alert time; TimeBeforeStart is start
					// minus it, undoing the export.
					string time = alarm.Value.Split(';')[0];
					if (time.Length == 0)
						continue;
					Reminder reminder = apt.CreateNewReminder();
					reminder.TimeBeforeStart = start - CalendarText.ParseDateTime(time);
					apt.Reminders.Add(reminder);
				}
				Storage.Appointments.Add(apt);
				// The pattern is already in the storage when its EXDATE values, split on ';' or
				// ',', become deleted occurrences.
				if (recurring)
					foreach (CalendarProperty exdate in vevent.All("EXDATE"))
						foreach (string value in exdate.Value.Split(';', ','))
							if (value.Trim().Length > 0)
								DevExpress.PeldaTia.iCalendar.iCalendarImporter.AddException(Storage, apt, CalendarText.ParseDateTime(value), AppointmentType.DeletedOccurrence, null);
			}
		}
	}
	#endregion
	#region VCalendarRule
	/// <summary>RecurrenceInfo to and from a vCalendar 1.0 RRULE such as "W2 MO WE #10".</summary>
	public static class VCalendarRule {
		static readonly string[] dayCodes = { "SU", "MO", "TU", "WE", "TH", "FR", "SA" };
		public static string ToRRule(RecurrenceInfo info) {
			StringBuilder sb = new StringBuilder();
			// A periodicity below 1 is written as 1.
			string interval = Math.Max(1, info.Periodicity).ToString(CultureInfo.InvariantCulture);
			switch (info.Type) {
				case RecurrenceType.Minutely: sb.Append("M").Append(interval); break;
				case RecurrenceType.Hourly: sb.Append("H").Append(interval); break;
				case RecurrenceType.Daily: sb.Append("D").Append(interval); break;
				case RecurrenceType.Weekly:
					sb.Append("W").Append(interval);
					// Bit i of WeekDays maps to dayCodes[i], Sunday first. Example: every 2 weeks
					// on Monday and Wednesday, 10 occurrences, gives W2 MO WE #10.
					for (int i = 0; i < 7; i++)
						if ((info.WeekDays & (WeekDays)(1 << i)) != 0)
							sb.Append(' ').Append(dayCodes[i]);
					break;
				case RecurrenceType.Monthly: sb.Append("MD").Append(interval).Append(' ').Append(info.DayNumber); break;
				case RecurrenceType.Yearly: sb.Append("YM").Append(interval).Append(' ').Append(info.Month); break;
			}
			// An end date is written as the last second of that day; FromRRule keeps only the
			// date, so it round-trips. #0 means no end.
			if (info.Range == RecurrenceRange.OccurrenceCount)
				sb.Append(" #").Append(info.OccurrenceCount.ToString(CultureInfo.InvariantCulture));
			else if (info.Range == RecurrenceRange.EndByDate)
				sb.Append(' ').Append(CalendarText.FormatDateTime(info.End.Date.AddDays(1).AddSeconds(-1)));
			else
				sb.Append(" #0");
			return sb.ToString();
		}
		public static void FromRRule(RecurrenceInfo info, string rrule, DateTime start) {
			// Trace for W2 MO WE #10: head W2 gives letters W and periodicity 2, MO and WE set the
			// week days, #10 sets a count of 10.
			string[] parts = rrule.Trim().ToUpperInvariant().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			string head = parts[0];
			string letters = new string(head.TakeWhile(Char.IsLetter).ToArray());
			// Day number, month and weekday start out from the start date and change only for
			// tokens in the rule.
			info.Start = start;
			info.Periodicity = Math.Max(1, Int32.Parse(head.Substring(letters.Length), CultureInfo.InvariantCulture));
			info.DayNumber = start.Day;
			info.Month = start.Month;
			info.WeekDays = RecurrenceInfo.DayOfWeekToWeekDay(start.DayOfWeek);
			// Unknown letters, D among them, give Daily; MP and YD are read as Monthly and Yearly.
			info.Type = letters == "M" ? RecurrenceType.Minutely : letters == "H" ? RecurrenceType.Hourly : letters == "W" ? RecurrenceType.Weekly
				: letters == "MD" || letters == "MP" ? RecurrenceType.Monthly : letters == "YM" || letters == "YD" ? RecurrenceType.Yearly : RecurrenceType.Daily;
			WeekDays days = 0;
			info.Range = RecurrenceRange.NoEndDate;
			foreach (string part in parts.Skip(1)) {
				int dayIndex = Array.IndexOf(dayCodes, part);
				int number;
				if (dayIndex >= 0)
					days |= (WeekDays)(1 << dayIndex);
				else if (part.StartsWith("#")) {
					// A count of 0 or less leaves the range without end.
					int count = Int32.Parse(part.Substring(1), CultureInfo.InvariantCulture);
					if (count > 0) {
						info.Range = RecurrenceRange.OccurrenceCount;
						info.OccurrenceCount = count;
					}
				}
				else if (part.Length >= 8 && Char.IsDigit(part[0]) && part.Contains("T")) {
					// A token of 8 or more chars that starts with a digit and contains T is the
					// end; only its date is kept.
					info.Range = RecurrenceRange.EndByDate;
					info.End = CalendarText.ParseDateTime(part).Date;
				}
				else if (Int32.TryParse(part, NumberStyles.Integer, CultureInfo.InvariantCulture, out number)) {
					// A plain number is the day for Monthly or the month for Yearly, and is
					// ignored otherwise.
					if (info.Type == RecurrenceType.Monthly)
						info.DayNumber = number;
					else if (info.Type == RecurrenceType.Yearly)
						info.Month = number;
				}
			}
			// Days from the rule replace the start's weekday only when at least one was given.
			if (days != 0)
				info.WeekDays = days;
		}
	}
	#endregion
}
