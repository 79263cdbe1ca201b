using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Commands;
using DevExpress.PeldaTia.Drawing;
using Xunit;

namespace Tests.PeldaTia {
	public class MonthYearViewTests {
		static readonly DateTime Day = new DateTime(2026, 3, 2);
		static void Host(SchedulerViewType viewType, Action<SchedulerControl> check) {
			using (Form form = new Form { ClientSize = new Size(840, 600) }) {
				SchedulerControl scheduler = new SchedulerControl { Dock = DockStyle.Fill, DataStorage = SchedulerDataStorage.CreateWithoutTimers(), Start = Day, FirstDayOfWeek = DayOfWeek.Monday };
				scheduler.ActiveViewType = viewType;
				form.Controls.Add(scheduler);
				form.Show();
				Application.DoEvents();
				scheduler.Refresh();
				check(scheduler);
			}
		}
		// Dragging the day view up by two and a half rows moves its top row two rows of the time
		// scale on and hands back the pixels of those two rows; dragging down past the start of
		// the visible time stops there.
		[Fact]
		public void VerticalDragOnTheDayViewScrollsByWholeRows() {
			Host(SchedulerViewType.Day, scheduler => {
				scheduler.DayView.TopRowTime = TimeSpan.FromHours(8);
				scheduler.RefreshLayout();
				int row = ((DayViewInfo)scheduler.DayView.ViewInfo).RowHeight;
				ScrollVerticallyByPhysicalOffsetCommand command = new ScrollVerticallyByPhysicalOffsetCommand(scheduler) { PhysicalOffset = -(2 * row + row / 2) };
				command.Execute();
				Assert.Equal(TimeSpan.FromHours(8) + TimeSpan.FromTicks(2 * scheduler.DayView.TimeScale.Ticks), scheduler.DayView.TopRowTime);
				Assert.Equal(2 * row, command.ScrolledOffset);
				new ScrollVerticallyByPhysicalOffsetCommand(scheduler) { PhysicalOffset = 1000 * row }.Execute();
				Assert.Equal(scheduler.DayView.VisibleTime.Start, scheduler.DayView.TopRowTime);
			});
		}
		// The timeline's rows are Timeline containers whose cells are shaded as work time only
		// within the view's work time on a work day.
		[Fact]
		public void TimelineRowsShadeTheWorkTimeOfWorkDays() {
			Host(SchedulerViewType.Timeline, scheduler => {
				foreach (TimeScale scale in scheduler.TimelineView.Scales)
					scale.Enabled = scale is TimeScaleHour;
				scheduler.RefreshLayout();
				Timeline row = Assert.IsType<Timeline>(Assert.Single(scheduler.TimelineView.ViewInfo.CellContainers));
				TimeCell[] cells = row.Cells.Cast<TimeCell>().ToArray();
				Assert.Equal(Day.AddHours(9), cells[9].Interval.Start);
				Assert.Equal(new[] { false, true, true }, new[] { cells[7], cells[8], cells[9] }.Select(c => c.IsWorkTime));
				scheduler.Start = Day.AddDays(5);
				scheduler.RefreshLayout();
				Assert.DoesNotContain(scheduler.TimelineView.ViewInfo.CellContainers[0].Cells.Cast<TimeCell>(), c => c.IsWorkTime);
			});
		}
		// Grouped by resource, the month view gives each resource its five week rows under its own
		// header and its own day-of-week headers, in the resource's colours; the first row of each
		// resource starts with the month's name.
		[Fact]
		public void MonthViewGroupedByResourceLaysEachResourcesWeeksUnderItsHeaders() {
			Host(SchedulerViewType.Month, scheduler => {
				scheduler.DataStorage.Resources.Add(1, "Gauge bench");
				scheduler.DataStorage.Resources.Add(2, "Seal line");
				scheduler.GroupType = SchedulerGroupType.Resource;
				scheduler.RefreshLayout();
				WeekViewInfo viewInfo = Assert.IsType<MonthViewInfo>(scheduler.MonthView.ViewInfo);
				Assert.Equal(10, viewInfo.CellContainers.Count);
				for (int r = 0; r < 2; r++) {
					SchedulerHeader resourceHeader = viewInfo.ResourceHeaders[r];
					SchedulerHeaderCollection dayHeaders = viewInfo.GetResourceWeekDaysHeaders(resourceHeader.Resource);
					foreach (SchedulerViewCellContainer week in viewInfo.CellContainers.Where(c => c.Resource == resourceHeader.Resource)) {
						Assert.Equal(Enumerable.Range(0, 7).Select(d => dayHeaders[d].Bounds.Left), week.Cells.Select(c => c.Bounds.Left));
						Assert.True(week.Bounds.Top >= dayHeaders[0].Bounds.Bottom && week.Bounds.Left == resourceHeader.Bounds.Left && week.Bounds.Right == resourceHeader.Bounds.Right);
						Assert.Same(scheduler.GetResourceColorSchema(r), week.Cells[3].ColorSchema);
					}
				}
				SingleWeekCellBase first = (SingleWeekCellBase)viewInfo.CellContainers.First(c => c.Resource.Id.Equals(2)).Cells[0];
				Assert.Equal(Day.ToString("MMM d", scheduler.Culture), first.Header.Caption);
			});
		}
		// Grouped by resource, the timeline takes its headers and rows from its strategy's
		// calculators: a header beside each resource's row, the time scale headers above them, and
		// an appointment of the second resource laid in that resource's row only.
		[Fact]
		public void TimelineGroupedByResourceLaysARowBesideEachResourceHeader() {
			Host(SchedulerViewType.Timeline, scheduler => {
				scheduler.DataStorage.Resources.Add(1, "Gauge bench");
				scheduler.DataStorage.Resources.Add(2, "Seal line");
				Appointment appointment = scheduler.DataStorage.CreateAppointment(AppointmentType.Normal, Day.AddHours(1), Day.AddHours(30), "Seal test");
				appointment.ResourceId = 2;
				scheduler.DataStorage.Appointments.Add(appointment);
				scheduler.GroupType = SchedulerGroupType.Resource;
				scheduler.RefreshLayout();
				TimelineViewInfo viewInfo = scheduler.TimelineView.ViewInfo;
				Assert.Equal(new[] { "Gauge bench", "Seal line" }, viewInfo.ResourceHeaders.Select(h => h.Caption));
				int scaleBottom = viewInfo.DateHeaders.Max(h => h.Bounds.Bottom);
				for (int r = 0; r < 2; r++) {
					SchedulerHeader header = Assert.IsType<VerticalResourceHeader>(viewInfo.ResourceHeaders[r]);
					SchedulerViewCellContainer row = viewInfo.CellContainers[r];
					Assert.Same(header.Resource, row.Resource);
					Assert.Equal(new[] { header.Bounds.Right, header.Bounds.Top, header.Bounds.Bottom }, new[] { row.Bounds.Left, row.Bounds.Top, row.Bounds.Bottom });
					Assert.True(header.Bounds.Top >= scaleBottom);
				}
				Assert.Empty(viewInfo.CellContainers[0].AppointmentViewInfos);
				Assert.Same(appointment, Assert.Single(viewInfo.CellContainers[1].AppointmentViewInfos).Appointment);
			});
		}
		// The timeline's selection bar lies under the time scale headers, a cell under each header
		// of the cells' scale; the cells the selection overlaps are shown selected, and hiding the
		// bar gives its height back to the rows.
		[Fact]
		public void TimelineSelectionBarShowsTheSelectedCells() {
			Host(SchedulerViewType.Timeline, scheduler => {
				foreach (TimeScale scale in scheduler.TimelineView.Scales)
					scale.Enabled = scale is TimeScaleHour;
				scheduler.RefreshLayout();
				TimelineViewInfo viewInfo = scheduler.TimelineView.ViewInfo;
				SchedulerViewCellContainer row = Assert.Single(viewInfo.CellContainers);
				Assert.Equal(viewInfo.DateHeaders.Select(h => h.Bounds.Left), viewInfo.SelectionBar.Cells.Select(c => c.Bounds.Left));
				Assert.True(viewInfo.SelectionBar.Bounds.Top >= viewInfo.DateHeaders[0].Bounds.Bottom && row.Bounds.Top >= viewInfo.SelectionBar.Bounds.Bottom);
				new SetSelectionCommand(scheduler, new TimeInterval(Day.AddHours(9.5), Day.AddHours(11)), scheduler.Selection.Resource).Execute();
				scheduler.Refresh();
				Assert.Equal(new[] { 9, 10 }, viewInfo.SelectionBar.Cells.Where(c => c.Selected).Select(c => c.Interval.Start.Hour));
				int rowTop = row.Bounds.Top;
				scheduler.TimelineView.SelectionBar.Visible = false;
				scheduler.RefreshLayout();
				Assert.Null(scheduler.TimelineView.ViewInfo.SelectionBar);
				Assert.True(scheduler.TimelineView.ViewInfo.CellContainers[0].Bounds.Top < rowTop);
			});
		}
		// Grouped by date, the month view puts each resource's week rows one resource under
		// another, beside the resource's header at the left and under one row of day-of-week
		// headers; the week view gives each resource a row of its seven days the same way. An
		// appointment goes only into its resource's cells.
		[Fact]
		public void WeekAndMonthViewsGroupedByDateStackTheResourcesWeeksBesideTheirHeaders() {
			Host(SchedulerViewType.Month, scheduler => {
				scheduler.DataStorage.Resources.Add(1, "Gauge bench");
				scheduler.DataStorage.Resources.Add(2, "Seal line");
				Appointment appointment = scheduler.DataStorage.CreateAppointment(AppointmentType.Normal, Day.AddHours(9), Day.AddHours(10), "Seal test");
				appointment.ResourceId = 2;
				scheduler.DataStorage.Appointments.Add(appointment);
				scheduler.GroupType = SchedulerGroupType.Date;
				scheduler.RefreshLayout();
				WeekViewInfo viewInfo = Assert.IsType<MonthViewInfo>(scheduler.MonthView.ViewInfo);
				Assert.Equal(10, viewInfo.CellContainers.Count);
				Assert.Equal(7, viewInfo.WeekDaysHeaders.Count);
				for (int r = 0; r < 2; r++) {
					SchedulerHeader header = Assert.IsType<VerticalResourceHeader>(viewInfo.ResourceHeaders[r]);
					foreach (SchedulerViewCellContainer week in viewInfo.CellContainers.Where(c => c.Resource == header.Resource)) {
						Assert.Equal(viewInfo.WeekDaysHeaders.Select(h => h.Bounds.Left), week.Cells.Select(c => c.Bounds.Left));
						Assert.True(week.Bounds.Left >= header.Bounds.Right && week.Bounds.Top >= header.Bounds.Top && week.Bounds.Bottom <= header.Bounds.Bottom);
					}
				}
				Assert.Equal(new object[] { 2 }, viewInfo.CellContainers.Where(c => c.AppointmentViewInfos.Count > 0).Select(c => c.Resource.Id));
				scheduler.ActiveViewType = SchedulerViewType.Week;
				scheduler.RefreshLayout();
				WeekViewInfo weekViewInfo = (WeekViewInfo)scheduler.WeekView.ViewInfo;
				Assert.Equal(2, weekViewInfo.CellContainers.Count);
				foreach (SchedulerViewCellContainer week in weekViewInfo.CellContainers) {
					Assert.Equal(Enumerable.Range(0, 7).Select(d => week.Bounds.Top), week.Cells.Select(c => c.Bounds.Top));
					Assert.True(week.Cells[0].Bounds.Left >= weekViewInfo.ResourceHeaders.First(h => h.Resource == week.Resource).Bounds.Right);
				}
			});
		}
		// Grouped by resource, the work-week view stands each resource's header over the headers
		// of its five work days, the day headers in a row under the resource headers.
		[Fact]
		public void WorkWeekViewGroupedByResourcePutsEachResourceHeaderOverItsWorkDays() {
			Host(SchedulerViewType.WorkWeek, scheduler => {
				scheduler.DataStorage.Resources.Add(1, "Gauge bench");
				scheduler.DataStorage.Resources.Add(2, "Seal line");
				scheduler.GroupType = SchedulerGroupType.Resource;
				scheduler.RefreshLayout();
				SchedulerViewInfoBase viewInfo = scheduler.WorkWeekView.ViewInfo;
				Assert.Equal(2, viewInfo.ResourceHeaders.Count);
				Assert.Equal(10, viewInfo.DateHeaders.Count);
				foreach (SchedulerHeader resourceHeader in viewInfo.ResourceHeaders) {
					SchedulerHeader[] days = viewInfo.DateHeaders.Where(h => h.Resource == resourceHeader.Resource).ToArray();
					Assert.Equal(Enumerable.Range(0, 5).Select(d => Day.AddDays(d)), days.Select(h => h.Interval.Start));
					Assert.Equal(new[] { resourceHeader.Bounds.Left, resourceHeader.Bounds.Right }, new[] { days[0].Bounds.Left, days[4].Bounds.Right });
					Assert.True(days.All(h => h.Bounds.Top == resourceHeader.Bounds.Bottom));
				}
			});
		}
		// Grouped by resource with resource categories, the month view gives each category the
		// weeks under one header captioned with its resources, or, shown as tabs, under a tab area
		// holding a tab per resource of the category (standing for its selected resource) over
		// the category's day-of-week headers; a category's weeks show its resources' appointments.
		[Fact]
		public void MonthViewGroupedByResourceShowsResourceCategoriesAsHeadersOrTabs() {
			Host(SchedulerViewType.Month, scheduler => {
				Resource bench = scheduler.DataStorage.Resources.Add(1, "Gauge bench");
				Resource seal = scheduler.DataStorage.Resources.Add(2, "Seal line");
				Resource arm = scheduler.DataStorage.Resources.Add(3, "Arm");
				Appointment appointment = scheduler.DataStorage.CreateAppointment(AppointmentType.Normal, Day.AddDays(1).AddHours(9), Day.AddDays(1).AddHours(10), "Seal test");
				appointment.ResourceId = 2;
				scheduler.DataStorage.Appointments.Add(appointment);
				ResourceCategory benches = new ResourceCategory(new[] { bench, seal });
				scheduler.ResourceCategories.Add(benches);
				scheduler.ResourceCategories.Add(new ResourceCategory(new[] { arm }));
				scheduler.GroupType = SchedulerGroupType.Resource;
				scheduler.RefreshLayout();
				WeekViewInfo viewInfo = scheduler.MonthView.ViewInfo;
				Assert.Equal(new[] { "Gauge bench, Seal line", "Arm" }, viewInfo.ResourceHeaders.Select(h => h.Caption));
				Assert.Equal(10, viewInfo.CellContainers.Count);
				Assert.Same(benches, Assert.Single(viewInfo.CellContainers, c => c.AppointmentViewInfos.Count > 0).ResourceCategory);
				scheduler.OptionsView.ResourceCategories.ResourceDisplayStyle = ResourceDisplayStyle.Tabs;
				scheduler.RefreshLayout();
				viewInfo = scheduler.MonthView.ViewInfo;
				TabArea[] areas = viewInfo.ResourceHeaders.Cast<TabArea>().ToArray();
				Assert.Equal(new[] { "Gauge bench", "Seal line", "Arm" }, areas.SelectMany(a => a.HeaderTabs).Select(t => t.Caption));
				Assert.Equal(new[] { bench, arm }, areas.Select(a => a.Resource));
				Assert.Equal(14, viewInfo.DateHeaders.Count);
				for (int i = 0; i < 2; i++) {
					Rectangle area = areas[i].Bounds;
					Assert.True(viewInfo.DateHeaders.Skip(7 * i).Take(7).All(h => h.Bounds.Top >= area.Top && h.Bounds.Left >= area.Left && h.Bounds.Right <= area.Right));
					Assert.All(viewInfo.CellContainers.Skip(5 * i).Take(5), week => Assert.True(week.Bounds.Left >= area.Left && week.Bounds.Right <= area.Right && week.Bounds.Top >= viewInfo.DateHeaders[7 * i].Bounds.Bottom));
				}
				Assert.Same(benches, Assert.Single(viewInfo.CellContainers, c => c.AppointmentViewInfos.Count > 0).ResourceCategory);
			});
		}
		// A category shown as tabs keeps the tab of its selected resource in sight, however far
		// down its many resources that one stands.
		[Fact]
		public void TabAreaShowsTheSelectedResourceOfAManyResourceCategory() {
			Host(SchedulerViewType.Month, scheduler => {
				Resource[] gauges = Enumerable.Range(1, 150).Select(i => scheduler.DataStorage.Resources.Add(i, "Gauge " + i)).ToArray();
				ResourceCategory category = new ResourceCategory(gauges);
				category.SelectedResource = gauges[149];
				scheduler.ResourceCategories.Add(category);
				scheduler.GroupType = SchedulerGroupType.Resource;
				scheduler.OptionsView.ResourceCategories.ResourceDisplayStyle = ResourceDisplayStyle.Tabs;
				scheduler.RefreshLayout();
				TabArea area = (TabArea)scheduler.MonthView.ViewInfo.ResourceHeaders.Single();
				Assert.InRange(area.HeaderTabs[149].Bounds.Width, 1, area.Bounds.Width - 1);
			});
		}
		// A resource with an image shows it in its header beside the caption, the two centred
		// together in the header's content; a resource without one shows its caption alone.
		[Fact]
		public void ResourceHeaderShowsTheResourcesImageBesideItsCaption() {
			Host(SchedulerViewType.Day, scheduler => {
				using (Bitmap image = new Bitmap(16, 16)) {
					scheduler.DataStorage.Resources.Add(1, "Gauge bench").Image = image;
					scheduler.DataStorage.Resources.Add(2, "Seal line");
					scheduler.GroupType = SchedulerGroupType.Resource;
					scheduler.RefreshLayout();
					SchedulerHeader withImage = scheduler.DayView.ViewInfo.ResourceHeaders[0];
					Assert.Equal(new Size(16, 16), withImage.ImageBounds.Size);
					Assert.True(withImage.ContentBounds.Contains(withImage.ImageBounds) && withImage.ContentBounds.Contains(withImage.TextBounds));
					Assert.True(withImage.ImageBounds.Right < withImage.TextBounds.Left);
					Assert.InRange((withImage.ImageBounds.Left - withImage.ContentBounds.Left) - (withImage.ContentBounds.Right - withImage.TextBounds.Right), -1, 1);
					SchedulerHeader withoutImage = scheduler.DayView.ViewInfo.ResourceHeaders[1];
					Assert.Equal(withoutImage.ContentBounds, withoutImage.TextBounds);
				}
			});
		}
		// The year view is among the control's views: made the active one, it lays out a row a
		// month (MonthCount of them) from the start month, each six weeks from the first day of
		// the week that holds the month's first day, under a month header of its own and the
		// shared day-of-week headers; an appointment added shows in the row of its month only.
		[Fact]
		public void YearViewHostedInTheControlLaysOutItsMonths() {
			Host(SchedulerViewType.Year, scheduler => {
				scheduler.YearView.MonthCount = 3;
				scheduler.DataStorage.Appointments.Add(scheduler.DataStorage.CreateAppointment(AppointmentType.Normal, new DateTime(2026, 4, 16, 9, 0, 0), new DateTime(2026, 4, 16, 10, 0, 0), "Audit"));
				scheduler.RefreshLayout();
				Assert.Same(scheduler.YearView, scheduler.ActiveView);
				YearViewInfo viewInfo = Assert.IsType<YearViewInfo>(scheduler.YearView.ViewInfo);
				YearHorizontalMonthViewInfo[] months = viewInfo.CellContainers.OfType<YearHorizontalMonthViewInfo>().ToArray();
				Assert.Equal(new[] { new DateTime(2026, 2, 23), new DateTime(2026, 3, 30), new DateTime(2026, 4, 27) }, months.Select(m => m.Interval.Start));
				Assert.All(months, m => Assert.Equal(TimeSpan.FromDays(42), m.Interval.Duration));
				Assert.True(months[0].Bounds.Bottom <= months[1].Bounds.Top && months[1].Bounds.Bottom <= months[2].Bounds.Top);
				Assert.Equal(3, viewInfo.MonthHeaders.Count);
				Assert.Equal(42, viewInfo.WeekDaysHeaders.Count);
				Assert.Equal(new[] { 0, 1, 0 }, months.Select(m => m.AppointmentViewInfos.Count));
			});
		}
		// Grouped by resource, the year view is laid out ungrouped and shows a resource's
		// appointment in its month, with no more button where nothing is hidden; its picture shows
		// the month's name beside its row, the day-of-week letters over the columns and each day's
		// number in its cell.
		[Fact]
		public void YearViewGroupedByResourceShowsItsAppointmentsMonthNamesAndDayNumbers() {
			Host(SchedulerViewType.Year, scheduler => {
				scheduler.DataStorage.Resources.Add(1, "Gauge bench");
				scheduler.DataStorage.Resources.Add(2, "Seal line");
				Appointment appointment = scheduler.DataStorage.CreateAppointment(AppointmentType.Normal, new DateTime(2026, 4, 16, 9, 0, 0), new DateTime(2026, 4, 16, 10, 0, 0), "Audit");
				appointment.ResourceId = 2;
				scheduler.DataStorage.Appointments.Add(appointment);
				scheduler.YearView.MonthCount = 3;
				scheduler.GroupType = SchedulerGroupType.Resource;
				scheduler.RefreshLayout();
				YearViewInfo viewInfo = (YearViewInfo)scheduler.YearView.ViewInfo;
				Assert.Equal(new[] { 0, 1, 0 }, viewInfo.CellContainers.Select(m => m.AppointmentViewInfos.Count));
				Assert.Empty(viewInfo.MoreButtons);
				YearSingleMonthCell firstOfApril = viewInfo.CellContainers[1].Cells.OfType<YearSingleMonthCell>().Single(c => c.Date == new DateTime(2026, 4, 1));
				Assert.Equal(new[] { "Apr", "1" }, new[] { viewInfo.MonthHeaders[1].Caption, firstOfApril.Header.Caption });
				using (Bitmap bitmap = new Bitmap(scheduler.Width, scheduler.Height)) {
					scheduler.DrawToBitmap(bitmap, new Rectangle(Point.Empty, scheduler.Size));
					foreach (Rectangle r in new[] { viewInfo.MonthHeaders[1].Bounds, viewInfo.WeekDaysHeaders[0].Bounds, firstOfApril.HeaderBounds })
						Assert.Contains(Enumerable.Range(r.Left, r.Width), x => Enumerable.Range(r.Top, r.Height).Any(y => bitmap.GetPixel(x, y).GetBrightness() < 0.3f));
				}
			});
		}
	}
}
