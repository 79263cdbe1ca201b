using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using Xunit;

namespace Tests.PeldaTia {
	public class MonthTimelineViewTests {
		static readonly DateTime Day = new DateTime(2026, 3, 2);
		internal static Appointment Add(SchedulerDataStorage storage, string subject, DateTime start, DateTime end, object resourceId = null) {
			Appointment appointment = storage.CreateAppointment(AppointmentType.Normal, start, end, subject);
			if (resourceId != null)
				appointment.ResourceId = resourceId;
			storage.Appointments.Add(appointment);
			return appointment;
		}
		static SchedulerDataStorage StorageWithResources() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			storage.Resources.Add(1, "Gauge bench");
			storage.Resources.Add(2, "Seal line");
			return storage;
		}
		// A form hosts the control on the storage, switched to the view, and lays it out.
		static void Host(SchedulerDataStorage storage, SchedulerViewType viewType, DateTime start, SchedulerGroupType groupType, Action<SchedulerControl> check) {
			using (Form form = new Form { ClientSize = new Size(840, 600) }) {
				SchedulerControl scheduler = new SchedulerControl { Dock = DockStyle.Fill, DataStorage = storage, Start = start, FirstDayOfWeek = DayOfWeek.Monday, GroupType = groupType };
				scheduler.ActiveViewType = viewType;
				form.Controls.Add(scheduler);
				form.Show();
				Application.DoEvents();
				scheduler.Refresh();
				check(scheduler);
			}
		}
		// The subjects of the container's appointment boxes that lie over the cell.
		static string[] Held(SchedulerViewCellContainer container, int cellIndex) {
			Rectangle cell = container.Cells[cellIndex].Bounds;
			return container.AppointmentViewInfos.Where(a => a.Bounds.IntersectsWith(cell)).Select(a => a.DisplayText).ToArray();
		}
		static IEnumerable<DateTime> Days(DateTime from, int count) {
			return Enumerable.Range(0, count).Select(i => from.AddDays(i));
		}
		// The month view shows five weeks from the start date's week, one row of day cells each;
		// appointments lie across the days they cover, broken at the week's end, and a day with
		// more appointments than lines gets a more button leading to its day; with boxes grown to
		// their content, a larger minimum appointment height leaves fewer lines.
		[Fact]
		public void MonthViewPlacesAppointmentsInTheirDayCells() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			Add(storage, "Door gap audit", Day.AddDays(1).AddHours(9), Day.AddDays(1).AddHours(10));
			Add(storage, "Plant visit", Day.AddDays(3), Day.AddDays(6));
			Add(storage, "Line trip", Day.AddDays(5).AddHours(10), Day.AddDays(8).AddHours(12));
			for (int i = 0; i < 8; i++)
				Add(storage, "Check " + i, Day.AddDays(10).AddHours(8 + i), Day.AddDays(10).AddHours(9 + i));
			Host(storage, SchedulerViewType.Month, Day.AddDays(2), SchedulerGroupType.None, scheduler => {
				Assert.Same(scheduler.MonthView, scheduler.ActiveView);
				SchedulerViewCellContainerCollection weeks = scheduler.MonthView.ViewInfo.CellContainers;
				Assert.Equal(Days(Day, 7).Select(d => d.DayOfWeek), scheduler.MonthView.ViewInfo.DateHeaders.Cast<DayOfWeekHeader>().Select(h => h.DayOfWeek));
				Assert.Equal(Enumerable.Range(0, 5).Select(w => Day.AddDays(7 * w)), weeks.Select(w => w.Interval.Start));
				Assert.Equal(Days(Day, 7).Select(d => new TimeInterval(d, TimeSpan.FromDays(1))), weeks[0].Cells.Select(c => c.Interval));
				Assert.Equal(new[] { "Door gap audit" }, Held(weeks[0], 1));
				Assert.Equal(new[] { "Plant visit" }, Held(weeks[0], 3));
				Assert.Equal(new[] { "Plant visit", "Line trip" }, Held(weeks[0], 5));
				Assert.Equal(new[] { "Line trip" }, Held(weeks[0], 6));
				Assert.Equal(new[] { "Line trip" }, Held(weeks[1], 0));
				Assert.Equal(new[] { "Line trip" }, Held(weeks[1], 1));
				Assert.Empty(Held(weeks[1], 2));
				string[] checks = Held(weeks[1], 3);
				Assert.InRange(checks.Length, 1, 7);
				Assert.Equal(Enumerable.Range(0, checks.Length).Select(i => "Check " + i), checks);
				MoreButton more = weeks[1].AllMoreButtons.Single();
				Assert.True(weeks[1].Cells[3].Bounds.Contains(more.Bounds));
				Assert.Equal(Day.AddDays(10), more.Interval.Start);

				int boxHeight = weeks[1].AppointmentViewInfos.First(a => a.DisplayText == "Check 0").Bounds.Height;
				scheduler.MonthView.AppointmentDisplayOptions.AppointmentAutoHeight = true;
				scheduler.MonthView.AppointmentDisplayOptions.AppointmentMinHeight = 2 * boxHeight;
				scheduler.RefreshLayout();
				Assert.Equal(checks.Length / 2, Held(scheduler.MonthView.ViewInfo.CellContainers[1], 3).Length);
			});
		}
		// The week view, grouped by resource, shows the start date's week per resource side by side,
		// its days in two columns (the last two sharing a slot); an appointment of no resource shows
		// in each resource's week.
		[Fact]
		public void WeekViewGroupedByResourcePlacesAppointmentsInTheirResourcesDays() {
			SchedulerDataStorage storage = StorageWithResources();
			Add(storage, "Door gap audit", Day.AddDays(1).AddHours(9), Day.AddDays(1).AddHours(10), 1);
			Add(storage, "Seal scan", Day.AddDays(4).AddHours(14), Day.AddDays(4).AddHours(15), 2);
			Add(storage, "Shift briefing", Day.AddHours(8), Day.AddHours(9));
			Host(storage, SchedulerViewType.Week, Day.AddDays(3), SchedulerGroupType.Resource, scheduler => {
				WeekViewInfo viewInfo = scheduler.WeekView.ViewInfo;
				Assert.Equal(new[] { "Gauge bench", "Seal line" }, viewInfo.ResourceHeaders.Select(h => h.Caption));
				SchedulerViewCellContainer bench = viewInfo.CellContainers[0], line = viewInfo.CellContainers[1];
				Assert.Equal(2, viewInfo.CellContainers.Count);
				Assert.Equal(Days(Day, 7), line.Cells.Select(c => c.Interval.Start));
				Assert.Equal(new object[] { 1, 2 }, new[] { bench.Cells[0].Resource.Id, line.Cells[6].Resource.Id });
				Assert.True(bench.Bounds.Right <= line.Bounds.Left);
				Rectangle monday = line.Cells[0].Bounds, thursday = line.Cells[3].Bounds, saturday = line.Cells[5].Bounds, sunday = line.Cells[6].Bounds;
				Assert.True(monday.Right <= thursday.Left && monday.Top == thursday.Top, "Thursday heads the second column");
				Assert.True(saturday.Left == sunday.Left && saturday.Bottom == sunday.Top && sunday.Height * 2 <= monday.Height + 1, "the weekend days share one slot");
				Assert.Equal(new[] { "Shift briefing" }, Held(bench, 0));
				Assert.Equal(new[] { "Door gap audit" }, Held(bench, 1));
				Assert.Empty(Held(bench, 4));
				Assert.Equal(new[] { "Shift briefing" }, Held(line, 0));
				Assert.Empty(Held(line, 1));
				Assert.Equal(new[] { "Seal scan" }, Held(line, 4));
			});
		}
		// The full-week view starts disabled and cannot be switched to until enabled; it lays the
		// seven days of the start date's week out as day columns.
		[Fact]
		public void FullWeekViewOnceEnabledShowsTheWholeStartWeek() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			Add(storage, "Weekend scan", Day.AddDays(5).AddHours(9), Day.AddDays(5).AddHours(10));
			Host(storage, SchedulerViewType.Day, Day.AddDays(2), SchedulerGroupType.None, scheduler => {
				Assert.Throws<InvalidOperationException>(() => scheduler.ActiveViewType = SchedulerViewType.FullWeek);
				scheduler.FullWeekView.Enabled = true;
				scheduler.ActiveViewType = SchedulerViewType.FullWeek;
				scheduler.RefreshLayout();
				SchedulerViewInfoBase viewInfo = scheduler.FullWeekView.ViewInfo;
				Assert.IsType<FullWeekViewInfo>(viewInfo);
				Assert.Equal(Days(Day, 7), viewInfo.CellContainers.Select(c => c.Interval.Start));
				Assert.Equal(new[] { 0, 0, 0, 0, 0, 1, 0 }, viewInfo.CellContainers.Select(c => c.AppointmentViewInfos.Count));
			});
		}
		// The timeline shows as many day cells as fit from the start date, a row per resource, and
		// draws an appointment from its start to its end; overlapping ones take the next line.
		[Fact]
		public void TimelineViewLaysAppointmentsAlongTheDayCellsOfTheirResource() {
			SchedulerDataStorage storage = StorageWithResources();
			Add(storage, "Plant visit", Day.AddDays(1), Day.AddDays(3), 1);
			Add(storage, "Door gap audit", Day.AddDays(1).AddHours(12), Day.AddDays(2), 1);
			Add(storage, "Seal scan", Day.AddDays(5), Day.AddDays(6), 2);
			Host(storage, SchedulerViewType.Timeline, Day, SchedulerGroupType.Resource, scheduler => {
				TimelineViewInfo viewInfo = scheduler.TimelineView.ViewInfo;
				int count = (scheduler.ClientSize.Width - TimelineViewInfo.ResourceHeaderWidth) / scheduler.TimelineView.ActualScales.Single().Width;
				Assert.Equal(new[] { "Gauge bench", "Seal line" }, viewInfo.ResourceHeaders.Select(h => h.Caption));
				SchedulerViewCellContainer bench = viewInfo.CellContainers[0], line = viewInfo.CellContainers[1];
				Assert.Equal(Days(Day, count), bench.Cells.Select(c => c.Interval.Start));
				Assert.Equal(new TimeInterval(Day, TimeSpan.FromDays(count)), line.Interval);
				Assert.Equal(new[] { "Plant visit", "Door gap audit" }, Held(bench, 1));
				Assert.Equal(new[] { "Plant visit" }, Held(bench, 2));
				Assert.Empty(Held(bench, 3));
				Rectangle visit = bench.AppointmentViewInfos[0].Bounds, audit = bench.AppointmentViewInfos[1].Bounds;
				AppointmentPainter painter = viewInfo.Painter.AppointmentPainter;
				Assert.Equal(bench.Cells[1].Bounds.Left + painter.LeftPadding, visit.Left);
				Assert.Equal(bench.Cells[2].Bounds.Right - painter.RightPadding, visit.Right);
				Assert.Equal(new[] { visit.Left, bench.Cells[1].Bounds.Right - painter.RightPadding }, new[] { audit.Left, audit.Right });
				Assert.True(audit.Top >= visit.Bottom, "an overlapping appointment takes the next line");
				Assert.Equal(new[] { "Seal scan" }, Held(line, 5));
				Assert.Single(line.AppointmentViewInfos);
			});
		}
		// Once the day scale is turned off for a work-day one, the timeline is laid out again with
		// only the work-day headers, and its cells pass over the weekend: an appointment across it
		// runs from the middle of its Thursday to the middle of its Monday (it covers three cells,
		// so it does not snap to them), one wholly in the weekend is not shown.
		[Fact]
		public void TimelineViewOnAWorkDayScalePassesOverTheWeekend() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			Add(storage, "Line trip", Day.AddDays(3).AddHours(12), Day.AddDays(7).AddHours(12));
			Add(storage, "Weekend scan", Day.AddDays(5).AddHours(9), Day.AddDays(5).AddHours(10));
			Host(storage, SchedulerViewType.Timeline, Day, SchedulerGroupType.None, scheduler => {
				scheduler.TimelineView.Scales.Add(new TimeScaleWorkDay(scheduler));
				scheduler.RefreshLayout();
				scheduler.TimelineView.Scales.Single(s => s.GetType() == typeof(TimeScaleDay)).Enabled = false;
				scheduler.RefreshLayout();
				Assert.All(scheduler.TimelineView.ViewInfo.DateHeaders, h => Assert.IsType<TimeScaleWorkDay>(((TimeScaleHeader)h).Scale));
				SchedulerViewCellContainer row = scheduler.TimelineView.ViewInfo.CellContainers.Single();
				Assert.Equal(new[] { 2, 3, 4, 5, 6, 9, 10 }, row.Cells.Take(7).Select(c => c.Interval.Start.Day));
				Assert.Equal(new[] { "Line trip" }, row.AppointmentViewInfos.Select(a => a.DisplayText));
				Rectangle trip = row.AppointmentViewInfos[0].Bounds;
				Assert.Equal(row.Cells[3].Bounds.Left + (int)Math.Round(row.Cells[3].Bounds.Width / 2.0), trip.Left);
				Assert.Equal(row.Cells[5].Bounds.Left + (int)Math.Round(row.Cells[5].Bounds.Width / 2.0), trip.Right);
			});
		}
		// The Gantt view lays out as the timeline and joins the boxes of a dependency's parent and
		// dependent appointments with a connector from and to the sides its type names.
		[Fact]
		public void GanttViewConnectsDependentAppointments() {
			SchedulerDataStorage storage = StorageWithResources();
			Appointment calibration = Add(storage, "Calibration", Day.AddDays(1), Day.AddDays(2), 1);
			Appointment scan = Add(storage, "Seal scan", Day.AddDays(3), Day.AddDays(5), 2);
			storage.SetAppointmentId(calibration, 10);
			storage.SetAppointmentId(scan, 11);
			storage.AppointmentDependencies.Add(10, 11);
			storage.AppointmentDependencies.Add(10, 11, AppointmentDependencyType.StartToStart);
			Host(storage, SchedulerViewType.Gantt, Day, SchedulerGroupType.Resource, scheduler => {
				GanttViewInfo viewInfo = scheduler.GanttView.ViewInfo;
				Assert.Equal(new[] { "Calibration" }, Held(viewInfo.CellContainers[0], 1));
				Assert.Equal(new[] { "Seal scan" }, Held(viewInfo.CellContainers[1], 4));
				Assert.Equal(2, viewInfo.DependencyViewInfos.Count);
				DependencyViewInfo finishToStart = viewInfo.DependencyViewInfos[0], startToStart = viewInfo.DependencyViewInfos[1];
				Rectangle from = finishToStart.Parent.Bounds, to = finishToStart.Dependent.Bounds;
				Assert.Same(calibration, finishToStart.Parent.Appointment);
				Assert.Equal(new Point(from.Right, from.Top + from.Height / 2), finishToStart.Points.First());
				Assert.Equal(new Point(to.Left, to.Top + to.Height / 2), finishToStart.Points.Last());
				Assert.Equal(new Point(from.Left, from.Top + from.Height / 2), startToStart.Points.First());
				Assert.Equal(new Point(to.Left, to.Top + to.Height / 2), startToStart.Points.Last());
				Assert.True(startToStart.Points[1].X < from.Left, "a start-to-start connector runs outside both starts");
			});
		}
	}
}
