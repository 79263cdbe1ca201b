using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using Xunit;

namespace Tests.PeldaTia {
	public class LayoutCalculatorTests {
		static readonly DateTime Day = new DateTime(2026, 3, 2);
		static void Host(SchedulerDataStorage storage, SchedulerViewType viewType, DateTime start, Action<SchedulerControl> check, Action<SchedulerControl> setUp = null) {
			using (Form form = new Form { ClientSize = new Size(840, 600) }) {
				SchedulerControl scheduler = new SchedulerControl { Dock = DockStyle.Fill, DataStorage = storage, Start = start, FirstDayOfWeek = DayOfWeek.Monday };
				if (setUp != null)
					setUp(scheduler);
				scheduler.ActiveViewType = viewType;
				form.Controls.Add(scheduler);
				form.Show();
				Application.DoEvents();
				scheduler.Refresh();
				check(scheduler);
			}
		}
		static Appointment Add(SchedulerDataStorage storage, string subject, string location, DateTime start, DateTime end) {
			Appointment appointment = storage.CreateAppointment(AppointmentType.Normal, start, end, subject);
			appointment.Location = location;
			storage.Appointments.Add(appointment);
			return appointment;
		}
		// The month view's boxes get their content from the week content calculator: the label's
		// colour, the subject and location as one text item within the box, the status as a strip
		// along the top of the box less its borders, and no border on the side where the
		// appointment goes on into the next week.
		[Fact]
		public void MonthViewBoxesGetTheirContentLaidOut() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			int labelIndex = storage.Labels.Items.Add(Color.Orange, "Audit");
			object labelId = storage.Labels.Items[labelIndex].Id;
			object statusId = storage.Statuses.Items[storage.Statuses.Items.Count - 1].Id;
			Appointment audit = Add(storage, "Door gap audit", "Bay 4", Day.AddDays(1).AddHours(9), Day.AddDays(1).AddHours(10));
			audit.LabelKey = labelId;
			audit.StatusKey = statusId;
			Add(storage, "Line trip", null, Day.AddDays(5), Day.AddDays(9));
			Host(storage, SchedulerViewType.Month, Day, scheduler => {
				SchedulerViewCellContainer week = scheduler.MonthView.ViewInfo.CellContainers[0];
				AppointmentViewInfo box = week.AppointmentViewInfos.Single(x => x.Appointment == audit);
				Assert.Equal(Color.Orange, box.Appearance.BackColor);
				ViewInfoTextItem text = box.Items.OfType<ViewInfoTextItem>().Single();
				Assert.Equal("Door gap audit (Bay 4)", text.Text);
				Assert.True(box.Bounds.Contains(box.InnerBounds));
				Assert.True(box.InnerBounds.Contains(text.Bounds));
				AppointmentViewInfoStatusItem status = box.StatusItems.Cast<AppointmentViewInfoStatusItem>().Single();
				Assert.Equal(storage.Statuses.Items.GetById(statusId), status.BackgroundViewInfo.Status);
				Assert.Equal(new Rectangle(box.InnerBounds.Left, box.InnerBounds.Top, box.InnerBounds.Width, status.Bounds.Height), status.Bounds);
				Assert.True(text.Bounds.Top >= status.Bounds.Bottom);

				AppointmentViewInfo trip = week.AppointmentViewInfos.Single(x => x.DisplayText == "Line trip");
				Assert.True(trip.LeftBorderBounds.Width > 0);
				Assert.Equal(0, trip.RightBorderBounds.Width);
				Assert.Equal(trip.Bounds.Right, trip.InnerBounds.Right);
			});
		}
		// The control's content events reach the timeline's content calculator: the text a handler
		// sets is the text the bar shows (on one line), and a handler of the customizing event sees
		// the laid-out bar and may change it.
		[Fact]
		public void ContentEventsChangeWhatTimelineBarsShow() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			Appointment audit = Add(storage, "Door gap audit", null, Day.AddHours(9), Day.AddHours(10));
			Host(storage, SchedulerViewType.Timeline, Day, scheduler => {
				AppointmentViewInfo bar = scheduler.TimelineView.ViewInfo.AppointmentViewInfos.Single(x => x.Appointment == audit);
				ViewInfoTextItem text = bar.Items.OfType<ViewInfoTextItem>().Single();
				Assert.Equal("09:00 Door gap audit", text.Text);
				Assert.Equal(WordWrap.NoWrap, text.Appearance.TextOptions.WordWrap);
				Assert.Equal(Color.Teal, bar.Appearance.BackColor);
			}, scheduler => {
				scheduler.InitAppointmentDisplayText += (sender, e) => e.Text = e.Appointment.Start.ToString("HH:mm") + " " + e.Text;
				scheduler.AppointmentViewInfoCustomizing += (sender, e) => {
					Assert.False(e.ViewInfo.InnerBounds.IsEmpty);
					e.ViewInfo.Appearance.BackColor = Color.Teal;
				};
			});
		}
		// The status of an appointment in the day view's all-day area is drawn on the status line
		// of the column over the time in sight it covers: one begun the day before runs from the
		// top of the line, open there, to its end time, closed there.
		[Fact]
		public void AllDayAppointmentStatusGoesOnTheColumnStatusLine() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			Appointment trip = Add(storage, "Line trip", null, Day.AddDays(-1).AddHours(8), Day.AddHours(12));
			trip.StatusKey = storage.Statuses.Items[storage.Statuses.Items.Count - 1].Id;
			using (SchedulerControl scheduler = new SchedulerControl { Size = new Size(700, 900), DataStorage = storage, Start = Day }) {
				scheduler.DayView.TopRowTime = TimeSpan.FromHours(8);
				scheduler.RefreshLayout();
				DayViewInfo viewInfo = (DayViewInfo)scheduler.DayView.ViewInfo;
				DayViewColumn column = (DayViewColumn)viewInfo.CellContainers[0];
				AppointmentStatusViewInfo status = viewInfo.AllDayAppointmentsStatuses.Single();
				Assert.Equal(storage.Statuses.Items.GetById(trip.StatusKey), status.Status);
				Assert.False(status.HasTopBorder);
				Assert.True(status.HasBottomBorder);
				Assert.Equal(column.StatusLineBounds.Top, status.Bounds.Top);
				int noon = column.Cells.First(c => c.Interval.Start == Day.AddHours(12)).Bounds.Top;
				Assert.InRange(status.Bounds.Bottom, noon - 1, noon + 1);
				Assert.True(column.StatusLineBounds.Contains(status.Bounds));
			}
		}
		// The day view's all-day boxes lie in the area's scroll container: they show where they were
		// laid out while the area fits them, and move up by as far as the area is scrolled once its
		// content is higher than it shows.
		[Fact]
		public void AllDayAreaBoxesMoveWithTheAreaScroll() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			Appointment trip = Add(storage, "Line trip", null, Day, Day.AddDays(1));
			Host(storage, SchedulerViewType.Day, Day, scheduler => {
				DayViewInfo viewInfo = (DayViewInfo)scheduler.DayView.ViewInfo;
				AllDayAreaScrollContainer area = viewInfo.AllDayAreaScrollContainer;
				Assert.Equal(viewInfo.AllDayAreaBounds, area.Bounds);
				AppointmentViewInfo box = viewInfo.AllDayAppointmentViewInfos.Single(x => x.Appointment == trip);
				Assert.IsType<AllDayAppointmentViewInfo>(box);
				Assert.Same(area, box.ScrollContainer);
				Assert.False(area.ScrollController.CanScroll);
				Assert.Equal(box.Bounds, box.GetVisualBounds());

				area.ScrollController.SetScrollRange(area.Bounds.Height * 3, area.Bounds.Height);
				Assert.True(area.ScrollController.CanScroll);
				area.ScrollController.ScrollDown();
				int offset = area.CalculateScrollOffset();
				Assert.True(offset > 0);
				Assert.Equal(new Rectangle(box.Bounds.X, box.Bounds.Y - offset, box.Bounds.Width, box.Bounds.Height), box.GetVisualBounds());
				area.ScrollController.ScrollUp();
				Assert.Equal(box.Bounds, box.GetVisualBounds());
			});
		}
		// The year view's cells calculators get its month painter; moving a month's top by the
		// header overlap (as a month under a resource header is) reads the overlap from the month
		// painter's header painter (0 here, so the bounds stay as they are).
		[Fact]
		public void YearViewCellsCalculatorReadsTheOverlapFromTheMonthsHeaderPainter() {
			using (SchedulerControl scheduler = new SchedulerControl { Size = new Size(900, 600), DataStorage = SchedulerDataStorage.CreateWithoutTimers(), ActiveViewType = SchedulerViewType.Year })
			using (Bitmap bitmap = new Bitmap(1, 1))
			using (Graphics graphics = Graphics.FromImage(bitmap))
			using (GraphicsCache cache = new GraphicsCache(graphics)) {
				SchedulerViewInfoBase viewInfo = scheduler.YearView.ViewInfo;
				object painter = typeof(SchedulerViewInfoBase).GetProperty("CellsLayoutPainter", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(viewInfo);
				SchedulerViewCellsLayoutCalculator calculator = new YearViewGroupByResourceStrategy().CreateCellsLayoutCalculator(cache, viewInfo, (ViewPainterBase)painter);
				object bounds = typeof(SchedulerViewCellsLayoutCalculator).GetMethod("AdjustWeekVerticallyUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(calculator, new object[] { 0, 20, 100, 200 });
				Assert.Equal(Rectangle.FromLTRB(0, 20, 100, 200), bounds);
			}
		}
	}
}
