/*
 * Round-trip tests for appointment storage: each builds appointments in a storage without timers,
 * writes them out as iCalendar (through a temp file), vCalendar or XML (through a memory stream),
 * reads them into a fresh storage, and checks subjects, times, reminders and which occurrences of
 * a series remain. The vCalendar and XML tests share one monthly series built by
 * CreateMonthlySeries.
 */
using System;
using System.IO;
using System.Linq;
using DevExpress.PeldaTia;
using Xunit;

namespace Tests.PeldaTia {
	public class ExchangeTests {
		[Fact]
		public void ICalendarExportThenImportKeepsAppointmentsRecurrenceAndReminders() {
			SchedulerDataStorage source = SchedulerDataStorage.CreateWithoutTimers();
			DateTime day = new DateTime(2026, 3, 2);
			// The semicolon and comma are characters iCalendar escapes in text values, so the
			// subject check shows they come back unchanged.
			Appointment meeting = source.CreateAppointment(AppointmentType.Normal, day.AddHours(9), day.AddHours(10), "Review; gauges, doors");
			meeting.Location = "Line 3";
			meeting.HasReminder = true;
			meeting.Reminder.TimeBeforeStart = TimeSpan.FromMinutes(30);
			source.Appointments.Add(meeting);
			Appointment daily = source.CreateAppointment(AppointmentType.Pattern, day.AddHours(7), TimeSpan.FromMinutes(15), "Calibration");
			RecurrenceInfo rule = (RecurrenceInfo)daily.RecurrenceInfo;
			rule.Type = RecurrenceType.Daily;
			rule.Range = RecurrenceRange.OccurrenceCount;
			rule.OccurrenceCount = 5;
			source.Appointments.Add(daily);
			// Daily from 2 March for five occurrences gives days 2 to 6; deleting occurrence index
			// 2 removes 4 March, hence the expected days 2, 3, 5, 6.
			daily.CreateException(AppointmentType.DeletedOccurrence, 2);
			source.Appointments.Add(daily.FindException(2));

			SchedulerDataStorage target = SchedulerDataStorage.CreateWithoutTimers();
			string path = Path.GetTempFileName();
			// The finally block deletes the temp file even when export or import throws.
			try {
				source.ExportToICalendar(path);
				target.ImportFromICalendar(path);
			}
			finally {
				File.Delete(path);
			}

			// The series and its deleted occurrence are not Normal, so only the meeting matches.
			Appointment copy = target.Appointments.Items.Single(x => x.Type == AppointmentType.Normal);
			Assert.Equal("Review; gauges, doors", copy.Subject);
			Assert.Equal("Line 3", copy.Location);
			Assert.Equal(day.AddHours(9), copy.Start);
			Assert.Equal(day.AddHours(10), copy.End);
			Assert.Equal(TimeSpan.FromMinutes(30), copy.Reminder.TimeBeforeStart);
			AppointmentBaseCollection week = target.GetAppointments(day, day.AddDays(7));
			Assert.Equal(new[] { 2, 3, 5, 6 }, week.Where(x => x.Subject == "Calibration").Select(x => x.Start.Day).OrderBy(x => x).ToArray());
		}
			static SchedulerDataStorage CreateMonthlySeries(out DateTime day) {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			day = new DateTime(2026, 3, 2);
			Appointment monthly = storage.CreateAppointment(AppointmentType.Pattern, day.AddHours(7), TimeSpan.FromMinutes(15), "Gauge check");
			RecurrenceInfo rule = (RecurrenceInfo)monthly.RecurrenceInfo;
			rule.Type = RecurrenceType.Monthly;
			// Day 2 of each month until 30 June gives March to June; the exception at index 1
			// removes April, leaving months 3, 5 and 6.
			rule.DayNumber = 2;
			rule.Range = RecurrenceRange.EndByDate;
			rule.End = new DateTime(2026, 6, 30);
			// No reminder time is set here; the vCalendar test still expects 15 minutes on every
			// occurrence after the round trip.
			monthly.HasReminder = true;
			storage.Appointments.Add(monthly);
			storage.Appointments.Add(monthly.CreateException(AppointmentType.DeletedOccurrence, 1));
			return storage;
		}
		[Fact]
		public void VCalendarExportThenImportKeepsTheSeriesItsDeletedOccurrenceAndReminder() {
			DateTime day;
			SchedulerDataStorage source = CreateMonthlySeries(out day);
			SchedulerDataStorage target = SchedulerDataStorage.CreateWithoutTimers();
			using (MemoryStream stream = new MemoryStream()) {
				source.ExportToVCalendar(stream);
				// Rewinds the stream so the import reads what the export just wrote.
				stream.Position = 0;
				target.ImportFromVCalendar(stream);
			}
			// Six months from 2 March covers the whole series, which ends in June.
			AppointmentBaseCollection half = target.GetAppointments(day, day.AddMonths(6));
			Assert.Equal(new[] { 3, 5, 6 }, half.Select(x => x.Start.Month).OrderBy(x => x).ToArray());
			Assert.All(half, x => Assert.Equal(TimeSpan.FromMinutes(15), x.Reminder.TimeBeforeStart));
		}
		[Fact]
		public void XmlSaveThenLoadKeepsTheSeriesAndItsDeletedOccurrence() {
			DateTime day;
			SchedulerDataStorage source = CreateMonthlySeries(out day);
			SchedulerDataStorage target = SchedulerDataStorage.CreateWithoutTimers();
			using (MemoryStream stream = new MemoryStream()) {
				source.Appointments.SaveToXml(stream);
				stream.Position = 0;
				target.Appointments.LoadFromXml(stream);
			}
			Assert.Equal(new[] { 3, 5, 6 }, target.GetAppointments(day, day.AddMonths(6)).Select(x => x.Start.Month).OrderBy(x => x).ToArray());
		}
	}
}
