using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using Xunit;

namespace Tests.PeldaTia {
	public class NavigationButtonTests {
		static readonly DateTime Day = new DateTime(2026, 3, 2);
		static void Mouse(SchedulerControl scheduler, string method, Point pt) {
			typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null)
				.Invoke(scheduler, new object[] { new MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 0) });
		}
		// A form hosts the day view grouped by one resource, whose only appointment is a week later.
		static Appointment Add(SchedulerDataStorage storage, DateTime start, object resourceId) {
			Appointment appointment = storage.CreateAppointment(AppointmentType.Normal, start, start.AddHours(1), "Seal check");
			appointment.ResourceId = resourceId;
			storage.Appointments.Add(appointment);
			return appointment;
		}
		static void Host(Action<SchedulerControl, Appointment> check) {
			Host(storage => { }, check);
		}
		static void Host(Action<SchedulerDataStorage> setUp, Action<SchedulerControl, Appointment> check) {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			storage.Resources.Add(1, "Gauge 1");
			Appointment appointment = Add(storage, Day.AddDays(7).AddHours(14), 1);
			setUp(storage);
			using (Form form = new Form { ClientSize = new Size(700, 700) }) {
				SchedulerControl scheduler = new SchedulerControl { Dock = DockStyle.Fill, DataStorage = storage, Start = Day, GroupType = SchedulerGroupType.Resource };
				form.Controls.Add(scheduler);
				form.Show();
				Application.DoEvents();
				scheduler.Refresh();
				check(scheduler, appointment);
			}
		}
		// With no appointment in sight, the day view shows only the next button (none lies before),
		// at its right edge; clicking it shows the appointment's day, where the buttons go away.
		[Fact]
		public void NextButtonGoesToTheResourcesNextAppointment() {
			Host((scheduler, appointment) => {
				scheduler.RefreshLayout();
				DayViewInfo viewInfo = scheduler.DayView.ViewInfo;
				NavigationButton button = Assert.Single(viewInfo.NavigationButtons);
				Assert.IsType<NavigationButtonNext>(button);
				Assert.True(button.Enabled);
				Assert.Equal(appointment.Start, button.Interval.Start);
				Assert.Equal(viewInfo.CellContainers[0].Bounds.Right, button.Bounds.Right);
				Point center = new Point(button.Bounds.Left + button.Bounds.Width / 2, button.Bounds.Top + button.Bounds.Height / 2);
				Mouse(scheduler, "OnMouseDown", center);
				Mouse(scheduler, "OnMouseUp", center);
				Assert.Equal(appointment.Start.Date, scheduler.Start.Date);
				Assert.Equal(TimeSpan.FromHours(14), scheduler.DayView.TopRowTime);
				scheduler.RefreshLayout();
				Assert.Contains(scheduler.DayView.ViewInfo.AppointmentViewInfos, x => x.Appointment == appointment);
				Assert.Empty(scheduler.DayView.ViewInfo.NavigationButtons);
			});
		}
		// Always shows both buttons whatever is in sight, the one with no appointment before
		// disabled; a click a handler handles goes nowhere; Never shows none.
		[Fact]
		public void VisibilitySettingDecidesWhichButtonsShow() {
			Host((scheduler, appointment) => {
				scheduler.DayView.NavigationButtonVisibility = NavigationButtonVisibility.Always;
				scheduler.Start = appointment.Start.Date;
				scheduler.RefreshLayout();
				NavigationButton[] buttons = scheduler.DayView.ViewInfo.NavigationButtons.ToArray();
				Assert.Equal(2, buttons.Length);
				Assert.False(buttons.OfType<NavigationButtonPrev>().Single().Enabled);
				Assert.False(buttons.OfType<NavigationButtonNext>().Single().Enabled);
				scheduler.Start = Day;
				scheduler.RefreshLayout();
				NavigationButton next = scheduler.DayView.ViewInfo.NavigationButtons.OfType<NavigationButtonNext>().Single();
				Assert.True(next.Enabled);
				scheduler.NavigationButtonClick += (sender, e) => e.Handled = true;
				Point center = new Point(next.Bounds.Left + next.Bounds.Width / 2, next.Bounds.Top + next.Bounds.Height / 2);
				Mouse(scheduler, "OnMouseDown", center);
				Mouse(scheduler, "OnMouseUp", center);
				Assert.Equal(Day, scheduler.Start);
				scheduler.DayView.NavigationButtonVisibility = NavigationButtonVisibility.Never;
				scheduler.RefreshLayout();
				Assert.Empty(scheduler.DayView.ViewInfo.NavigationButtons);
			});
		}
			// Grouped by resource, a resource gets its buttons only while none of its own appointments is
		// in sight: the second gauge, busy today, gets none (though it has a later one); the first gets its next button at the
		// right edge of its own column, and its previous one where an earlier appointment of its lies.
		[Fact]
		public void EachResourceGetsButtonsOnlyWhileItsAppointmentsAreOutOfSight() {
			Host(storage => {
				storage.Resources.Add(2, "Gauge 2");
				Add(storage, Day.AddHours(9), 2);
				Add(storage, Day.AddDays(2).AddHours(9), 2);
				Add(storage, Day.AddDays(-3).AddHours(10), 1);
			}, (scheduler, appointment) => {
				scheduler.RefreshLayout();
				DayViewInfo viewInfo = scheduler.DayView.ViewInfo;
				Rectangle firstColumn = viewInfo.CellContainers.Single(c => Equals(c.Resource.Id, 1)).Bounds;
				Assert.All(viewInfo.NavigationButtons, x => Assert.Equal(1, x.Resource.Id));
				NavigationButton next = viewInfo.NavigationButtons.OfType<NavigationButtonNext>().Single();
				NavigationButton prev = viewInfo.NavigationButtons.OfType<NavigationButtonPrev>().Single();
				Assert.Equal(firstColumn.Right, next.Bounds.Right);
				Assert.Equal(firstColumn.Left, prev.Bounds.Left);
				Assert.Equal(Day.AddDays(-3).AddHours(10), prev.Interval.Start);
				Assert.Equal(appointment.Start, next.Interval.Start);
			});
		}
			// The timeline lays its rows out itself: its buttons stand at the right edge of the resource's row.
		[Fact]
		public void TimelineShowsTheButtonsAtItsResourceRow() {
			Host(storage => storage.Resources.Add(2, "Gauge 2"), (scheduler, appointment) => {
				scheduler.ActiveViewType = SchedulerViewType.Timeline;
				scheduler.Start = Day.AddDays(-20);
				scheduler.RefreshLayout();
				SchedulerViewInfoBase viewInfo = scheduler.TimelineView.ViewInfo;
				NavigationButton next = Assert.Single(viewInfo.NavigationButtons);
				Rectangle row = viewInfo.CellContainers.Single(c => Equals(c.Resource.Id, 1)).Bounds;
				Assert.Equal(row.Right, next.Bounds.Right);
				Assert.InRange(next.Bounds.Top, row.Top, row.Bottom - next.Bounds.Height);
				Assert.Equal(appointment.Start, next.Interval.Start);
			});
		}
	}
}
