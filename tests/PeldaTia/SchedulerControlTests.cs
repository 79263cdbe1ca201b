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
		static Appointment Add(SchedulerDataStorage storage, string subject, double fromHour, double toHour, object resourceId) {
			Appointment appointment = storage.CreateAppointment(AppointmentType.Normal, Day.AddHours(fromHour), Day.AddHours(toHour), subject);
			appointment.ResourceId = resourceId;
			storage.Appointments.Add(appointment);
			return appointment;
		}
		// A form hosts the control bound to a storage; the day view, grouped by resource, lays out
		// each resource's appointments by time and follows changes made in the storage.
		[Fact]
		public void FormHostsTheSchedulerAndTheDayViewLaysOutTheStoragesAppointments() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			storage.Resources.Add(1, "Gauge bench");
			storage.Resources.Add(2, "Seal line");
			Appointment audit = Add(storage, "Door gap audit", 1, 2, 1);
			Add(storage, "Calibration", 1.5, 3, 1);
			Appointment scan = Add(storage, "Seal scan", 4, 5, 2);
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
				Assert.Equal(viewInfo.RowHeight * 2, auditBox.Height);
				Assert.Equal(auditBox.Top + viewInfo.RowHeight, calibrationBox.Top);
				Rectangle scanBox = line.AppointmentViewInfos.Single().Bounds;
				Assert.True(scanBox.Left >= line.Bounds.Left && scanBox.Top == auditBox.Top + viewInfo.RowHeight * 6);
				MoreButton more = line.MoreButtons.Single();
				Assert.False(more.IsUp);
				Assert.Equal(Day.AddHours(22), more.Interval.Start);

				scan.Start = Day.AddHours(6);
				scan.End = Day.AddHours(7);
				audit.Delete();
				scheduler.Refresh();
				viewInfo = (DayViewInfo)scheduler.ActiveView.ViewInfo;
				Assert.Equal("Calibration", viewInfo.CellContainers[0].AppointmentViewInfos.Single().DisplayText);
				Assert.Equal(auditBox.Top + viewInfo.RowHeight * 10, viewInfo.CellContainers[1].AppointmentViewInfos.Single().Bounds.Top);
			}
		}
	}
}
