/*
 * Tests that host a SchedulerControl bound to a SchedulerDataStorage built without timers and
 * check the layout its views compute: resource columns, appointment boxes, more buttons and hit
 * testing in the day view; following edits to the storage; time zone conversion; recurring and
 * all-day appointments; and the work week view. Each test fills the storage through the Add helper
 * or directly, configures the control, then calls Refresh or RefreshLayout before reading
 * ViewInfo, since the view info is read only after that call.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using Xunit;

namespace Tests.PeldaTia {
	public class SchedulerControlTests {
		static readonly DateTime Day = new DateTime(2026, 3, 2);
		/// <summary>
		/// Times are offsets from Day in hours, so a fractional value such as 1.5 starts the
		/// appointment at 01:30; a null resourceId skips the assignment and leaves the
		/// appointment's own default resource.
		/// </summary>
		static Appointment Add(SchedulerDataStorage storage, string subject, double fromHour, double toHour, object resourceId) {
			Appointment appointment = storage.CreateAppointment(AppointmentType.Normal, Day.AddHours(fromHour), Day.AddHours(toHour), subject);
			if (resourceId != null)
				appointment.ResourceId = resourceId;
			storage.Appointments.Add(appointment);
			return appointment;
		}
		// A form hosts the control bound to a storage; the day view, grouped by resource, lays out
		// each resource's appointments by time and follows changes made in the storage (an
		// appointment added is announced once, AppointmentsInserted, and laid out).
		[Fact]
		public void FormHostsTheSchedulerAndTheDayViewLaysOutTheStoragesAppointments() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			storage.Resources.Add(1, "Gauge bench");
			storage.Resources.Add(2, "Seal line");
			Appointment audit = Add(storage, "Door gap audit", 1, 2, 1);
			Add(storage, "Calibration", 1.5, 3, 1);
			Appointment scan = Add(storage, "Seal scan", 4, 5, 2);
			// At 22:00 this appointment lies below the rows in sight, so the second column gets a
			// more button pointing down to it rather than a box.
			Add(storage, "Night shift", 22, 23, 2);
			using (Form form = new Form { ClientSize = new Size(800, 600) }) {
				SchedulerControl scheduler = new SchedulerControl { Dock = DockStyle.Fill, DataStorage = storage, Start = Day, GroupType = SchedulerGroupType.Resource };
				form.Controls.Add(scheduler);
				form.Show();
				Application.DoEvents();
				scheduler.Refresh();

				DayViewInfo viewInfo = (DayViewInfo)scheduler.ActiveView.ViewInfo;
				Assert.Equal(new[] { "Gauge bench", "Seal line" }, viewInfo.ResourceHeaders.Select(h => h.Caption));
				Assert.Equal(2, viewInfo.CellContainers.Count);
				SchedulerViewCellContainer bench = viewInfo.CellContainers[0], line = viewInfo.CellContainers[1];
				Assert.Equal(new[] { "Door gap audit", "Calibration" }, bench.AppointmentViewInfos.Select(a => a.DisplayText));
				Rectangle auditBox = bench.AppointmentViewInfos[0].Bounds, calibrationBox = bench.AppointmentViewInfos[1].Bounds;
				Assert.True(auditBox.Right <= calibrationBox.Left, "overlapping appointments share the column side by side");
				// Cells are 30-minute rows counted from midnight, so 01:00 opens cell 2 and 02:00
				// closes cell 3.
				Assert.Equal(bench.Cells[2].Bounds.Top, auditBox.Top);
				Assert.Equal(bench.Cells[3].ContentBounds.Bottom, auditBox.Bottom);
				// Calibration starts at 01:30, one 30-minute row below the audit's top.
				Assert.Equal(auditBox.Top + viewInfo.RowHeight, calibrationBox.Top);
				Rectangle scanBox = line.AppointmentViewInfos.Single().Bounds;
				// The scan at 04:00 lies three hours, or six rows, below the audit's 01:00.
				Assert.True(scanBox.Left >= line.Bounds.Left && scanBox.Top == auditBox.Top + viewInfo.RowHeight * 6);
				MoreButton more = line.AllMoreButtons.Single();
				Assert.False(more.IsUp);
				Assert.Equal(Day.AddHours(22), more.Interval.Start);

				SchedulerHitInfo hit = scheduler.ActiveView.CalcHitInfo(new Point(scanBox.Left + 2, scanBox.Top + 2), false);
				Assert.Equal(SchedulerHitTest.AppointmentContent, hit.HitTest);
				Assert.Same(scan, ((AppointmentViewInfo)hit.ViewInfo).Appointment);
				// Walks from the appointment hit down to the time cell beneath it, which carries
				// the 30-minute interval and the resource.
				SchedulerHitInfo cell = hit.FindFirstLayoutHitInfo();
				Assert.Equal(SchedulerHitTest.Cell, cell.HitTest);
				Assert.Equal(new TimeInterval(Day.AddHours(4), TimeSpan.FromMinutes(30)), cell.ViewInfo.Interval);
				Assert.Equal(2, cell.ViewInfo.Resource.Id);
				Assert.Equal(SchedulerHitTest.ResourceHeader, scheduler.ActiveView.CalcHitInfo(new Point(line.Bounds.Left + 5, 3), false).HitTest);

				scan.Start = Day.AddHours(6);
				scan.End = Day.AddHours(7);
				audit.Delete();
				scheduler.Refresh();
				viewInfo = (DayViewInfo)scheduler.ActiveView.ViewInfo;
				Assert.Equal("Calibration", viewInfo.CellContainers[0].AppointmentViewInfos.Single().DisplayText);
				// The scan, moved to 06:00, now lies five hours, or ten rows, below the deleted
				// audit's old top.
				Assert.Equal(auditBox.Top + viewInfo.RowHeight * 10, viewInfo.CellContainers[1].AppointmentViewInfos.Single().Bounds.Top);

				int inserted = 0;
				// Subscribed only now, so the earlier additions are not counted and exactly one
				// insert is expected.
				storage.AppointmentsInserted += (sender, e) => inserted++;
				Add(storage, "Seal check", 12, 13, 1);
				scheduler.Refresh();
				Assert.Equal(new[] { "Calibration", "Seal check" }, scheduler.ActiveView.ViewInfo.CellContainers[0].AppointmentViewInfos.Select(a => a.DisplayText));
				Assert.Equal(1, inserted);
			}
		}
		// The view shows storage times in the control's time zone, expands a daily rule into one
		// occurrence per visible day, and lays all-day appointments across the all-day area.
		[Fact]
		public void DayViewShowsClientTimesOccurrencesAndAllDayAppointments() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			storage.TimeZoneId = "UTC";
			Appointment daily = storage.CreateAppointment(AppointmentType.Pattern, Day.AddHours(7), TimeSpan.FromHours(1), "Calibration");
			RecurrenceInfo rule = (RecurrenceInfo)daily.RecurrenceInfo;
			rule.Type = RecurrenceType.Daily;
			rule.Range = RecurrenceRange.OccurrenceCount;
			rule.OccurrenceCount = 2;
			storage.Appointments.Add(daily);
			Appointment trip = storage.CreateAppointment(AppointmentType.Normal, Day, TimeSpan.FromDays(2), "Plant visit");
			trip.AllDay = true;
			storage.Appointments.Add(trip);
			using (SchedulerControl scheduler = new SchedulerControl { Size = new Size(700, 900), DataStorage = storage, Start = Day }) {
				// Storage times are UTC and the client zone is UTC+2, so the 07:00 occurrences
				// show at 09:00.
				scheduler.InnerControl.ClientTimeZone = TimeZoneInfo.CreateCustomTimeZone("UTC+2", TimeSpan.FromHours(2), "UTC+2", "UTC+2");
				scheduler.DayView.DayCount = 3;
				// A top row time of 06:45 falls inside the 06:30 row, which becomes the first
				// visible time.
				scheduler.DayView.TopRowTime = TimeSpan.FromMinutes(6 * 60 + 45);
				scheduler.RefreshLayout();

				DayViewInfo viewInfo = (DayViewInfo)scheduler.DayView.ViewInfo;
				Assert.Equal(TimeSpan.FromHours(6.5), viewInfo.FirstVisibleTime);
				// The rule stops after two occurrences, so of three visible days only the first
				// two get a box.
				Assert.Equal(new[] { 1, 1, 0 }, viewInfo.CellContainers.Select(c => c.AppointmentViewInfos.Count));
				AppointmentViewInfo first = viewInfo.CellContainers[0].AppointmentViewInfos[0];
				Assert.Equal(Day.AddHours(9), first.Interval.Start);
				// 09:00 is two and a half hours, five rows, below the 06:30 top.
				Assert.Equal(viewInfo.CellContainers[0].Bounds.Top + viewInfo.RowHeight * 5, first.Bounds.Top);
				Rectangle tripBox = viewInfo.AllDayAppointmentViewInfos.Single().Bounds;
				// The two-day all-day appointment reaches into the second day's column but ends
				// before the third's.
				Assert.True(tripBox.Left < viewInfo.CellContainers[0].Bounds.Right && tripBox.Right > viewInfo.CellContainers[1].Bounds.Left && tripBox.Right <= viewInfo.CellContainers[2].Bounds.Left);
			}
		}
		// Switching the active view to the work week lays out the work days of the start date's week.
		[Fact]
		public void WorkWeekViewShowsTheWorkDaysOfTheStartWeek() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			// Day plus 72 hours puts the appointment on the fourth day of the week at 09:00.
			Add(storage, "Seal scan", 24 * 3 + 9, 24 * 3 + 10, null);
			// With Monday as the first day, a start two days after Day still yields a week that
			// begins at Day.
			using (SchedulerControl scheduler = new SchedulerControl { Size = new Size(900, 700), DataStorage = storage, Start = Day.AddDays(2), FirstDayOfWeek = DayOfWeek.Monday }) {
				scheduler.ActiveViewType = SchedulerViewType.WorkWeek;
				scheduler.RefreshLayout();

				SchedulerViewInfoBase viewInfo = scheduler.ActiveView.ViewInfo;
				Assert.Same(scheduler.WorkWeekView, scheduler.ActiveView);
				Assert.Equal(Enumerable.Range(0, 5).Select(i => Day.AddDays(i)), viewInfo.CellContainers.Select(c => c.Interval.Start));
				Assert.Equal(new[] { 0, 0, 0, 1, 0 }, viewInfo.CellContainers.Select(c => c.AppointmentViewInfos.Count));
			}
		}
	}
}
