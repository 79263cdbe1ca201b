using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.DalratraEditors.Calendar;
using DevExpress.PeldaTia;
using Xunit;

namespace Tests.PeldaTia {
	public class DateNavigatorTests {
		static readonly DateTime Day = new DateTime(2026, 3, 2);
		// The navigator as a form uses it, with the mouse pressed and released on its cells and arrows.
		class MouseNavigator : DateNavigator {
			public CalendarCellViewInfo Cell(DateTime date) {
				EnsureLayout();
				return CalendarViewInfo.Calendars.SelectMany(c => c.DayCells).First(c => c.Date == date && c.Active);
			}
			public void Drag(DateTime from, DateTime to) {
				Point start = Center(Cell(from).Bounds), end = Center(Cell(to).Bounds);
				OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, start.X, start.Y, 0));
				OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, end.X, end.Y, 0));
				OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, end.X, end.Y, 0));
			}
			public void ClickForwardArrow() {
				EnsureLayout();
				Point arrow = Center(CalendarViewInfo.Calendars.Last().Header.ForwardArrowBounds);
				OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, arrow.X, arrow.Y, 0));
				OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, arrow.X, arrow.Y, 0));
			}
			static Point Center(Rectangle bounds) {
				return new Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
			}
		}
		static DateTime[] Selected(DateNavigator navigator) {
			return navigator.SelectedRanges.SelectMany(r => Enumerable.Range(0, (int)(r.EndDate - r.StartDate).TotalDays).Select(i => r.StartDate.AddDays(i))).ToArray();
		}
		static bool IsBold(MouseNavigator navigator, DateTime date) {
			navigator.Refresh();
			return navigator.Cell(date).Appearance.GetFont().Bold;
		}
		// A form hosts a scheduler and a navigator bound to it: the navigator selects the scheduler's
		// days and shows the days that hold appointments in bold; picking a day, or dragging over
		// days, moves the scheduler there; in the week view the navigator selects the whole week.
		[Fact]
		public void NavigatorBoundToTheSchedulerSelectsItsDaysAndPickingDaysMovesIt() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			storage.Appointments.Add(storage.CreateAppointment(AppointmentType.Normal, Day.AddDays(3).AddHours(9), Day.AddDays(3).AddHours(10), "Door gap audit"));
			using (Form form = new Form { ClientSize = new Size(900, 500) }) {
				SchedulerControl scheduler = new SchedulerControl { Dock = DockStyle.Fill, DataStorage = storage, Start = Day };
				MouseNavigator navigator = new MouseNavigator { Dock = DockStyle.Left, Width = 250 };
				form.Controls.Add(scheduler);
				form.Controls.Add(navigator);
				navigator.SchedulerControl = scheduler;
				form.Show();
				Application.DoEvents();

				Assert.Equal(new[] { Day }, Selected(navigator));
				Assert.True(IsBold(navigator, Day.AddDays(3)));
				Assert.False(IsBold(navigator, Day.AddDays(4)));

				navigator.Drag(Day.AddDays(8), Day.AddDays(8));
				Assert.Equal(Day.AddDays(8), scheduler.Start);
				Assert.Equal(new[] { Day.AddDays(8) }, Selected(navigator));

				navigator.Drag(Day.AddDays(10), Day.AddDays(12));
				Assert.Equal(Day.AddDays(10), scheduler.Start);
				Assert.Equal(3, scheduler.DayView.DayCount);
				Assert.Equal(new[] { Day.AddDays(10), Day.AddDays(11), Day.AddDays(12) }, Selected(navigator));

				storage.Appointments.Add(storage.CreateAppointment(AppointmentType.Normal, Day.AddDays(4).AddHours(22), Day.AddDays(5).AddHours(2), "Night scan"));
				Assert.True(IsBold(navigator, Day.AddDays(4)));
				Assert.True(IsBold(navigator, Day.AddDays(5)));

				scheduler.ActiveViewType = SchedulerViewType.Week;
				navigator.Drag(Day.AddDays(16), Day.AddDays(16));
				Assert.Equal(scheduler.WeekView.GetVisibleIntervals().Select(i => i.Start).ToArray(), Selected(navigator));
				Assert.Contains(Day.AddDays(16), Selected(navigator));
				Assert.Equal(7, Selected(navigator).Length);
			}
		}
		// The arrows scroll the months shown, and move the scheduler along only in the MoveSelection
		// mode (or when its days would leave the navigator); a selection dragged over more than a
		// week is widened to whole weeks.
		[Fact]
		public void ArrowsMoveTheSchedulerOnlyWhenMovingTheSelectionAndLongDragsTakeWholeWeeks() {
			DateTime lastOfMarch = new DateTime(2026, 3, 31);
			using (Form form = new Form { ClientSize = new Size(300, 300) }) {
				SchedulerControl scheduler = new SchedulerControl { Dock = DockStyle.Fill, Start = lastOfMarch, FirstDayOfWeek = DayOfWeek.Monday };
				MouseNavigator navigator = new MouseNavigator { Dock = DockStyle.Left, Width = 250 };
				form.Controls.Add(scheduler);
				form.Controls.Add(navigator);
				navigator.SchedulerControl = scheduler;
				form.Show();
				Application.DoEvents();

				navigator.ClickForwardArrow();
				Assert.Equal(new DateTime(2026, 4, 1), navigator.StartDate);
				Assert.Equal(lastOfMarch, scheduler.Start);

				navigator.NavigationMode = DateNavigationMode.MoveSelection;
				navigator.ClickForwardArrow();
				Assert.Equal(new DateTime(2026, 4, 30), scheduler.Start);
				Assert.Equal(new DateTime(2026, 4, 1), navigator.StartDate);

				navigator.Drag(new DateTime(2026, 4, 8), new DateTime(2026, 4, 16));
				Assert.Equal(new DateTime(2026, 4, 6), scheduler.Start);
				Assert.Equal(14, scheduler.DayView.DayCount);
			}
		}
	}
}
