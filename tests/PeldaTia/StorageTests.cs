/*
 * Tests of the scheduler's data storage and of time intervals. Each storage is built with
 * CreateWithoutTimers, so reminder alerts come only from the explicit TriggerAlerts calls. The
 * binding tests set the appointment mappings from Appointment properties to column or property
 * names, assign a DataTable or a BindingList as DataSource, and check that edits flow both ways.
 * The other tests add appointments directly and watch the storage's events. TimeIntervalTests
 * checks the start, end, all-day and intersection rules of TimeInterval without a storage.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevExpress.PeldaTia;
using Xunit;

namespace Tests.PeldaTia {
	public class StorageTests {
		/// <summary>
		/// Shared by the binding tests: two appointments whose columns match the mapping names set
		/// below. Row 2 runs from 13:00 to 15:30, which is 150 minutes, for resource 20.
		/// </summary>
		static DataTable CreateAppointmentTable() {
			DataTable table = new DataTable("Appointments");
			table.Columns.Add("Id", typeof(int));
			table.Columns.Add("Subject", typeof(string));
			table.Columns.Add("Start", typeof(DateTime));
			table.Columns.Add("End", typeof(DateTime));
			table.Columns.Add("Room", typeof(int));
			table.Rows.Add(1, "Door gap audit", new DateTime(2026, 3, 2, 9, 0, 0), new DateTime(2026, 3, 2, 10, 0, 0), 10);
			table.Rows.Add(2, "Seal scan", new DateTime(2026, 3, 3, 13, 0, 0), new DateTime(2026, 3, 3, 15, 30, 0), 20);
			return table;
		}
		[Fact]
		public void StorageBindsAppointmentsFromADataTableAndWritesChangesBack() {
			DataTable table = CreateAppointmentTable();
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			// Each mapping ties an Appointment property to a column name; the Room column feeds
			// ResourceId.
			storage.Appointments.Mappings.AppointmentId = "Id";
			storage.Appointments.Mappings.Subject = "Subject";
			storage.Appointments.Mappings.Start = "Start";
			storage.Appointments.Mappings.End = "End";
			storage.Appointments.Mappings.ResourceId = "Room";
			storage.Appointments.DataSource = table;
			List<string> changed = new List<string>();
			// Collects the subjects of the appointments each AppointmentsChanged event reports, so
			// the test can check that one edit is reported exactly once.
			storage.AppointmentsChanged += (s, e) => changed.AddRange(e.Objects.Cast<Appointment>().Select(x => x.Subject));

			Assert.Equal(2, storage.Appointments.Count);
			// Equals(object, object) compares the Id values, so the lookup does not depend on
			// comparing references.
			Appointment scan = storage.Appointments.Items.Single(x => Equals(x.Id, 2));
			Assert.Equal("Seal scan", scan.Subject);
			// Duration is End minus Start: 15:30 minus 13:00 gives 150 minutes.
			Assert.Equal(TimeSpan.FromMinutes(150), scan.Duration);
			Assert.Equal(20, scan.ResourceId);
			// The query runs from the scan's midnight to the next one, which holds only the 13:00
			// scan; the audit lies on the day before.
			Assert.Single(storage.GetAppointments(new DateTime(2026, 3, 3), new DateTime(2026, 3, 4)));

			// The edit on the appointment is written to its bound row and reported once through
			// AppointmentsChanged.
			scan.Subject = "Seal scan, line 2";
			Assert.Equal("Seal scan, line 2", table.Rows[1]["Subject"]);
			Assert.Equal(new[] { "Seal scan, line 2" }, changed);

			// The other direction: an edit to the table row shows up in the appointment built from
			// that row.
			table.Rows[0]["Subject"] = "Door gap audit (moved)";
			Assert.Equal("Door gap audit (moved)", storage.Appointments.Items.Single(x => Equals(x.Id, 1)).Subject);
		}
		/// <summary>
		/// Row type for the list-binding test; its property names are the mapping targets, and it
		/// has no resource column.
		/// </summary>
		public class AuditRow {
			public int Id { get; set; }
			public string Subject { get; set; }
			public DateTime Start { get; set; }
			public DateTime End { get; set; }
		}
		[Fact]
		public void StorageBoundToAListAddsAndRemovesTheRowsOfItsAppointments() {
			DateTime day = new DateTime(2026, 3, 2);
			// BindingList reports additions through its list-change events, which lets the storage
			// see the row added after binding.
			System.ComponentModel.BindingList<AuditRow> rows = new System.ComponentModel.BindingList<AuditRow> {
				new AuditRow { Id = 1, Subject = "Door 1", Start = day.AddHours(8), End = day.AddHours(9) }
			};
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			storage.Appointments.Mappings.AppointmentId = "Id";
			storage.Appointments.Mappings.Subject = "Subject";
			storage.Appointments.Mappings.Start = "Start";
			storage.Appointments.Mappings.End = "End";
			storage.Appointments.DataSource = rows;

			// One row is added through the list, one appointment through the storage, and one is
			// removed through the storage; both sides must end with Door 2 followed by Door 3.
			rows.Add(new AuditRow { Id = 2, Subject = "Door 2", Start = day.AddHours(10), End = day.AddHours(11) });
			// Given a start and a one-hour duration, the new row's End works out to 14:00 plus 1
			// hour, which is 15:00, as the last assertion checks.
			storage.Appointments.Add(storage.CreateAppointment(AppointmentType.Normal, day.AddHours(14), TimeSpan.FromHours(1), "Door 3"));
			storage.Appointments.Remove(storage.Appointments.Items.Single(x => Equals(x.Id, 1)));

			Assert.Equal(new[] { "Door 2", "Door 3" }, rows.Select(x => x.Subject).ToArray());
			Assert.Equal(new[] { "Door 2", "Door 3" }, storage.Appointments.Items.Select(x => x.Subject).ToArray());
			Assert.Equal(day.AddHours(15), rows[1].End);
		}
		[Fact]
		public void ReminderOfAnAppointmentDueInThePastRaisesAnAlert() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			// Starting two hours ago, this appointment's reminder is already due; the other one,
			// two days ahead, is not.
			Appointment past = storage.CreateAppointment(AppointmentType.Normal, DateTime.Now.AddHours(-2), TimeSpan.FromHours(1), "Calibration overdue");
			past.HasReminder = true;
			storage.Appointments.Add(past);
			Appointment later = storage.CreateAppointment(AppointmentType.Normal, DateTime.Now.AddDays(2), TimeSpan.FromHours(1), "Next week");
			later.HasReminder = true;
			storage.Appointments.Add(later);
			List<Appointment> alerted = new List<Appointment>();
			storage.ReminderAlert += (s, e) => alerted.AddRange(e.AlertNotifications.Select(x => x.ActualAppointment));

			// Called twice, yet the assertion expects a single alert, so a reminder that has
			// alerted does not alert again.
			storage.TriggerAlerts();
			storage.TriggerAlerts();

			Assert.Equal(new[] { past }, alerted);
		}
		// An End change that an AppointmentChanging handler cancels leaves the old end, also where
		// the appointment takes another's start and end at once.
		[Fact]
		public void CancelledEndChangeKeepsTheOldEnd() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			DateTime day = new DateTime(2026, 3, 2);
			Appointment audit = storage.CreateAppointment(AppointmentType.Normal, day.AddHours(9), day.AddHours(10), "Door gap audit");
			storage.Appointments.Add(audit);
			// Cancels only changes to End, going by the property name the event arguments carry;
			// changes to Start go through.
			storage.AppointmentChanging += (s, e) => e.Cancel = ((AdvPersistentObjectCancelEventArgs)e).PropertyName == "End";

			// Assign takes the other appointment's start and end together, and only the End part
			// is vetoed.
			audit.Assign(storage.CreateAppointment(AppointmentType.Normal, day.AddHours(8), day.AddHours(11), "Door gap audit"));

			Assert.Equal(day.AddHours(8), audit.Start);
			Assert.Equal(day.AddHours(10), audit.End);
		}
		// Reminders an appointment takes from another (as an edit form hands its copy back) are
		// written to its row.
		[Fact]
		public void AssignedRemindersAreWrittenToTheBoundRow() {
			DataTable table = CreateAppointmentTable();
			// The added column holds the reminders as text; the test checks only that the
			// 30-minute lead time appears in it.
			table.Columns.Add("ReminderInfo", typeof(string));
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			storage.Appointments.Mappings.AppointmentId = "Id";
			storage.Appointments.Mappings.Start = "Start";
			storage.Appointments.Mappings.End = "End";
			storage.Appointments.Mappings.ReminderInfo = "ReminderInfo";
			storage.Appointments.DataSource = table;
			Appointment audit = storage.Appointments.Items.Single(x => Equals(x.Id, 1));
			// A copy that is not in the storage and is given a reminder, to be handed back through
			// Assign.
			Appointment copy = storage.CreateAppointment(AppointmentType.Normal, audit.Start, audit.End, audit.Subject);
			copy.HasReminder = true;
			copy.Reminder.TimeBeforeStart = TimeSpan.FromMinutes(30);

			audit.Assign(copy);

			Assert.Contains("00:30:00", table.Rows[0]["ReminderInfo"].ToString());
		}
		// A reminder the FilterReminderAlert handler turns away leaves the appointment's other
		// reminders to alert.
		[Fact]
		public void FilteredOutReminderLeavesTheOtherRemindersOfItsAppointment() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			Appointment past = storage.CreateAppointment(AppointmentType.Normal, DateTime.Now.AddHours(-2), TimeSpan.FromHours(1), "Calibration overdue");
			foreach (int minutes in new[] { 30, 15 }) {
				// Two reminders, 30 and 15 minutes before a start two hours in the past, so both
				// are due.
				Reminder reminder = past.CreateNewReminder();
				reminder.TimeBeforeStart = TimeSpan.FromMinutes(minutes);
				past.Reminders.Add(reminder);
			}
			// The handler is attached before the appointment is added, and it vetoes only the
			// 30-minute reminder.
			storage.FilterReminderAlert += (s, e) => e.Cancel = e.Reminder.TimeBeforeStart == TimeSpan.FromMinutes(30);
			storage.Appointments.Add(past);
			List<TimeSpan> alerted = new List<TimeSpan>();
			storage.ReminderAlert += (s, e) => alerted.AddRange(e.AlertNotifications.Select(x => x.Reminder.TimeBeforeStart));

			storage.TriggerAlerts();

			Assert.Equal(new[] { TimeSpan.FromMinutes(15) }, alerted);
		}
	}
	/// <summary>
	/// Rules of TimeInterval on its own, without a storage or a control.
	/// </summary>
	public class TimeIntervalTests {
		[Fact]
		public void IntervalRulesForStartEndAllDayAndIntersection() {
			DateTime day = new DateTime(2026, 3, 2);
			TimeInterval interval = new TimeInterval(day.AddHours(9), TimeSpan.FromHours(2));
			// Moving Start keeps the duration, so 10:00 plus 2 hours ends at 12:00.
			interval.Start = day.AddHours(10);
			Assert.Equal(day.AddHours(12), interval.End);
			// Setting all-day snaps the interval to the whole day, starting at midnight and
			// lasting one day; clearing the flag restores the 10:00 start.
			interval.AllDay = true;
			Assert.Equal(day, interval.Start);
			Assert.Equal(TimeSpan.FromDays(1), interval.Duration);
			interval.AllDay = false;
			Assert.Equal(day.AddHours(10), interval.Start);

			// This interval starts at 12:00, where the other one ends. Their intersection is the
			// zero-length point at 12:00, and the test that excludes bounds reports no overlap.
			TimeInterval touching = new TimeInterval(day.AddHours(12), day.AddHours(13));
			TimeInterval common = TimeInterval.Intersect(interval, touching);
			Assert.Equal(day.AddHours(12), common.Start);
			Assert.Equal(TimeSpan.Zero, common.Duration);
			Assert.False(interval.IntersectsWithExcludingBounds(touching));
			// An hour on the next day shares no time with the interval, and the intersection is
			// one that IsEmpty accepts.
			Assert.True(TimeInterval.IsEmpty(TimeInterval.Intersect(interval, new TimeInterval(day.AddDays(1), TimeSpan.FromHours(1)))));
		}
	}
}
