using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.Utils.Behaviors;
using DevExpress.Utils.DragDrop;
using Xunit;

namespace Tests.PeldaTia {
	public class KeyboardTests {
		// Presses the keys in the control as WinForms would: the form asks IsInputKey, then OnKeyDown runs.
		static bool Press(SchedulerControl scheduler, Keys keys) {
			bool isInputKey = (bool)typeof(Control).GetMethod("IsInputKey", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(scheduler, new object[] { keys });
			KeyEventArgs e = new KeyEventArgs(keys);
			typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(scheduler, new object[] { e });
			Assert.Equal(isInputKey, e.Handled);
			return e.Handled;
		}
		static void Mouse(SchedulerControl scheduler, string method, MouseButtons button, Point pt) {
			typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null)
				.Invoke(scheduler, new object[] { new MouseEventArgs(button, 1, pt.X, pt.Y, 0) });
		}
		static SchedulerControl CreateYearView(DateTime start) {
			return new SchedulerControl { Size = new Size(900, 600), DataStorage = SchedulerDataStorage.CreateWithoutTimers(), Start = start, FirstDayOfWeek = DayOfWeek.Monday, ActiveViewType = SchedulerViewType.Year };
		}
		// In the year view the arrows move the selected day (Up/Down a month, at the same place
		// in the month's weeks), Shift with an arrow grows or shrinks the selection from the day
		// it was started from.
		[Fact]
		public void ArrowKeysMoveAndExtendTheSelectedDayInTheYearView() {
			using (SchedulerControl scheduler = CreateYearView(new DateTime(2026, 3, 1))) {
				Assert.True(Press(scheduler, Keys.Right));
				Assert.Equal(new TimeInterval(new DateTime(2026, 3, 2), TimeSpan.FromDays(1)), scheduler.Selection.Interval);
				Press(scheduler, Keys.Right);
				Press(scheduler, Keys.Right | Keys.Shift);
				Press(scheduler, Keys.Right | Keys.Shift);
				Assert.Equal(new TimeInterval(new DateTime(2026, 3, 3), new DateTime(2026, 3, 6)), scheduler.Selection.Interval);
				Press(scheduler, Keys.Left | Keys.Shift);
				Assert.Equal(new TimeInterval(new DateTime(2026, 3, 3), new DateTime(2026, 3, 5)), scheduler.Selection.Interval);
				// 3 March is the ninth day of March's weeks (from Monday 23 February); April's start on
				// Monday 30 March, so Down selects 7 April.
				Press(scheduler, Keys.Left);
				Press(scheduler, Keys.Down);
				Assert.Equal(new TimeInterval(new DateTime(2026, 4, 7), TimeSpan.FromDays(1)), scheduler.Selection.Interval);
				Press(scheduler, Keys.Up);
				Assert.Equal(new TimeInterval(new DateTime(2026, 3, 3), TimeSpan.FromDays(1)), scheduler.Selection.Interval);
				Assert.Equal(new DateTime(2026, 3, 1), scheduler.Start);
			}
		}
		// Moving past the last month shown scrolls the year view on until the new day's month is
		// in it; a right-to-left control swaps Left and Right.
		[Fact]
		public void MovingPastTheLastMonthScrollsTheYearViewAndRightToLeftSwapsTheArrows() {
			using (SchedulerControl scheduler = CreateYearView(new DateTime(2026, 1, 1))) {
				scheduler.Selection.Interval = new TimeInterval(new DateTime(2026, 12, 31), TimeSpan.FromDays(1));
				Press(scheduler, Keys.Right);
				Assert.Equal(new TimeInterval(new DateTime(2027, 1, 1), TimeSpan.FromDays(1)), scheduler.Selection.Interval);
				Assert.Equal(new DateTime(2027, 1, 31), scheduler.YearView.InnerView.GetVisibleDays().Last().Start);
				Assert.Equal(new DateTime(2026, 2, 1), scheduler.YearView.InnerView.GetVisibleDays().First().Start);
				scheduler.RightToLeft = RightToLeft.Yes;
				Press(scheduler, Keys.Right);
				Assert.Equal(new TimeInterval(new DateTime(2026, 12, 31), TimeSpan.FromDays(1)), scheduler.Selection.Interval);
			}
		}
		// The arrows are bound in the ungrouped year view only; Tab selects the next appointment
		// in every view (Shift+Tab the one before), through the control's command factory, but
		// not while an appointment is dragged.
		[Fact]
		public void TabSelectsTheNextAppointmentInTheDayViewWhereTheArrowsAreNotBound() {
			DateTime day = new DateTime(2026, 3, 2);
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			Appointment first = storage.CreateAppointment(AppointmentType.Normal, day.AddHours(9), day.AddHours(10), "First");
			Appointment second = storage.CreateAppointment(AppointmentType.Normal, day.AddHours(11), day.AddHours(12), "Second");
			storage.Appointments.Add(second);
			storage.Appointments.Add(first);
			using (SchedulerControl scheduler = new SchedulerControl { Size = new Size(700, 900), DataStorage = storage, Start = day }) {
				scheduler.DayView.TopRowTime = TimeSpan.FromHours(8);
				scheduler.RefreshLayout();
				Assert.False(Press(scheduler, Keys.Right));
				Assert.Null(scheduler.Selection.Interval);
				Press(scheduler, Keys.Tab);
				Assert.Same(first, Assert.Single(scheduler.SelectedAppointments));
				Press(scheduler, Keys.Tab);
				Assert.Same(second, Assert.Single(scheduler.SelectedAppointments));
				Press(scheduler, Keys.Tab | Keys.Shift);
				Assert.Same(first, Assert.Single(scheduler.SelectedAppointments));
				// While an appointment is dragged with the mouse the drag state's keyboard handler takes
				// the keys: Tab does nothing until the drop.
				using (BehaviorManager behaviors = new BehaviorManager(null)) {
					behaviors.Attach<DragDropBehavior>(scheduler);
					AppointmentViewInfo box = scheduler.DayView.ViewInfo.CellContainers[0].AppointmentViewInfos.Single(a => a.Appointment == first);
					Point start = new Point(box.Bounds.Left + box.Bounds.Width / 2, box.Bounds.Top + box.Bounds.Height / 2);
					Mouse(scheduler, "OnMouseDown", MouseButtons.Left, start);
					Mouse(scheduler, "OnMouseMove", MouseButtons.Left, new Point(start.X, start.Y + 20));
					Assert.IsType<AppointmentInternalDragAndDropMouseHandlerState>(scheduler.MouseHandler.State);
					Assert.False(Press(scheduler, Keys.Tab));
					Assert.Same(first, Assert.Single(scheduler.SelectedAppointments));
					Mouse(scheduler, "OnMouseUp", MouseButtons.Left, new Point(start.X, start.Y + 20));
				}
				Assert.True(Press(scheduler, Keys.Tab));
				scheduler.ActiveViewType = SchedulerViewType.Year;
				scheduler.GroupType = SchedulerGroupType.Resource;
				Assert.False(Press(scheduler, Keys.Right));
			}
		}
	}
}
