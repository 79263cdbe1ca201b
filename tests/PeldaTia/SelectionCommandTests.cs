using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Commands;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Services.Implementation;
using Xunit;

namespace Tests.PeldaTia {
	public class SelectionCommandTests {
		// On a hosted control, select-next moves the selection to the appointment that follows in
		// time, whatever the order they were added in; at the last one it stays.
		[Fact]
		public void SelectNextAppointmentMovesToTheNextInTimeAndStaysAtTheLast() {
			DateTime day = new DateTime(2026, 3, 2);
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			Appointment late = storage.CreateAppointment(AppointmentType.Normal, day.AddHours(14), day.AddHours(15), "Late");
			Appointment early = storage.CreateAppointment(AppointmentType.Normal, day.AddHours(9), day.AddHours(10), "Early");
			Appointment middle = storage.CreateAppointment(AppointmentType.Normal, day.AddHours(11), day.AddHours(12), "Middle");
			storage.Appointments.Add(late);
			storage.Appointments.Add(early);
			storage.Appointments.Add(middle);
			using (Form form = new Form { ClientSize = new Size(700, 900) }) {
				SchedulerControl scheduler = new SchedulerControl { Dock = DockStyle.Fill, DataStorage = storage, Start = day };
				form.Controls.Add(scheduler);
				form.Show();
				scheduler.DayView.TopRowTime = TimeSpan.FromHours(8);
				scheduler.RefreshLayout();
				Application.DoEvents();
				scheduler.AppointmentSelectionController.SelectSingleAppointment(early);

				new SelectNextAppointmentCommand(scheduler).Execute();
				Assert.Same(middle, Assert.Single(scheduler.SelectedAppointments));
				new SelectNextAppointmentCommand(scheduler).Execute();
				Assert.Same(late, Assert.Single(scheduler.SelectedAppointments));
				new SelectNextAppointmentCommand(scheduler).Execute();
				Assert.Same(late, Assert.Single(scheduler.SelectedAppointments));
			}
		}
			// Dragging the week view up by a little more than one step (two inches) scrolls it one
		// week on; the pixels of that whole step are handed back, the rest dropped.
		[Fact]
		public void VerticalDragOnTheWeekViewScrollsByWholeWeeks() {
			DateTime day = new DateTime(2026, 3, 2);
			using (Form form = new Form { ClientSize = new Size(700, 600) }) {
				SchedulerControl scheduler = new SchedulerControl { Dock = DockStyle.Fill, DataStorage = SchedulerDataStorage.CreateWithoutTimers(), Start = day };
				form.Controls.Add(scheduler);
				form.Show();
				scheduler.ActiveViewType = SchedulerViewType.Week;
				int step;
				using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
					step = (int)graphics.DpiX * 2;
				ScrollVerticallyByPhysicalOffsetCommand command = new ScrollVerticallyByPhysicalOffsetCommand(scheduler) { PhysicalOffset = -(step + step / 2) };
				command.Execute();
				Assert.Equal(day.AddDays(7), scheduler.Start);
				Assert.Equal(step, command.ScrolledOffset);
			}
		}
			// Selecting (through the selection service, which asks the active view for its command)
		// evening cells of a day the day view does not show moves the view to that day,
		// sets the selection and scrolls the rows down just far enough to show the cells.
		[Fact]
		public void DayViewSetSelectionMovesToTheDayAndScrollsTheCellsIntoSight() {
			DateTime day = new DateTime(2026, 3, 2);
			using (Form form = new Form { ClientSize = new Size(500, 300) }) {
				SchedulerControl scheduler = new SchedulerControl { Dock = DockStyle.Fill, DataStorage = SchedulerDataStorage.CreateWithoutTimers(), Start = day };
				form.Controls.Add(scheduler);
				form.Show();
				scheduler.DayView.TopRowTime = TimeSpan.FromHours(8);
				TimeInterval evening = new TimeInterval(day.AddDays(2).AddHours(21), TimeSpan.FromMinutes(30));
				new WinSelectionService(scheduler).SetSelection(evening, null);
				Assert.Equal(day.AddDays(2), scheduler.Start);
				Assert.Same(evening, scheduler.Selection.Interval);
				scheduler.RefreshLayout();
				DayViewInfo viewInfo = (DayViewInfo)scheduler.DayView.ViewInfo;
				Assert.True(viewInfo.FirstVisibleTime > TimeSpan.FromHours(8));
				Assert.Equal(TimeSpan.FromHours(21.5), viewInfo.LastVisibleTime);
			}
		}
	}
}
