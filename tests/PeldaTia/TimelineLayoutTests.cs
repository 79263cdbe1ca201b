using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using Xunit;

namespace Tests.PeldaTia {
	// The timeline's appointments laid out by its preliminary and final calculators, in a hosted
	// control: lines and more buttons, stretched lines, and rows that grow to their appointments.
	public class TimelineLayoutTests {
		static readonly DateTime Day = new DateTime(2026, 3, 2);
		static void Add(SchedulerDataStorage storage, string subject, DateTime start, DateTime end, object resourceId = null) {
			MonthTimelineViewTests.Add(storage, subject, start, end, resourceId);
		}
		static void HostTimeline(SchedulerDataStorage storage, int height, SchedulerGroupType groupType, Action<TimelineView> setUp, Action<SchedulerControl> check) {
			using (Form form = new Form { ClientSize = new Size(840, height) }) {
				SchedulerControl scheduler = new SchedulerControl { Dock = DockStyle.Fill, DataStorage = storage, Start = Day, GroupType = groupType };
				scheduler.ActiveViewType = SchedulerViewType.Timeline;
				setUp(scheduler.TimelineView);
				form.Controls.Add(scheduler);
				form.Show();
				Application.DoEvents();
				scheduler.RefreshLayout();
				check(scheduler);
			}
		}
		// More overlapping appointments than a row has lines for: the ones that fit take a line
		// each, one under another, the rest are left out, and the day they lie in gets a more
		// button leading to its first hidden appointment; a day without appointments gets none.
		[Fact]
		public void AFullRowHidesWhatDoesNotFitBehindAMoreButton() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			for (int i = 0; i < 12; i++)
				Add(storage, "Check " + i, Day.AddDays(1).AddHours(8 + i), Day.AddDays(1).AddHours(9 + i));
			HostTimeline(storage, 200, SchedulerGroupType.None, view => { }, scheduler => {
				SchedulerViewCellContainer row = scheduler.TimelineView.ViewInfo.CellContainers.Single();
				int shown = row.AppointmentViewInfos.Count;
				Assert.InRange(shown, 1, 11);
				Rectangle[] boxes = row.AppointmentViewInfos.Select(a => a.Bounds).OrderBy(b => b.Top).ToArray();
				for (int i = 1; i < boxes.Length; i++)
					Assert.True(boxes[i].Top >= boxes[i - 1].Bottom, "each appointment takes a line of its own");
				Assert.All(boxes, b => Assert.True(b.Bottom <= row.Cells[1].Bounds.Bottom));
				MoreButton[] buttons = row.AllMoreButtons.Where(b => b != null && b != MoreButton.Empty).ToArray();
				MoreButton button = Assert.Single(buttons);
				Assert.True(row.Cells[1].Bounds.Contains(button.Bounds), "the button lies in the appointments' day");
				Assert.Equal(Day.AddDays(1), button.Interval.Start.Date);
			});
		}
		// Stretched appointments share the row's height among their lines: two that overlap each
		// take about half of it, where unstretched they keep one line's height.
		[Fact]
		public void StretchedAppointmentsShareTheRowHeight() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			Add(storage, "Plant visit", Day.AddDays(1), Day.AddDays(3));
			Add(storage, "Door gap audit", Day.AddDays(2), Day.AddDays(4));
			int plainHeight = 0;
			HostTimeline(storage, 400, SchedulerGroupType.None, view => { }, scheduler => {
				plainHeight = scheduler.TimelineView.ViewInfo.CellContainers.Single().AppointmentViewInfos[0].Bounds.Height;
			});
			HostTimeline(storage, 400, SchedulerGroupType.None, view => view.AppointmentDisplayOptions.StretchAppointments = true, scheduler => {
				SchedulerViewCellContainer row = scheduler.TimelineView.ViewInfo.CellContainers.Single();
				Rectangle first = row.AppointmentViewInfos[0].Bounds, second = row.AppointmentViewInfos[1].Bounds;
				int half = row.Cells[0].ContentBounds.Height / 2;
				Assert.True(plainHeight < half / 2, "an unstretched line is much lower than half the row");
				Assert.InRange(first.Height, half - 10, half);
				Assert.InRange(second.Height, half - 10, half);
				Assert.True(second.Top >= first.Bottom);
			});
		}
		// With auto-height cells, each resource's row is as high as the lines its appointments
		// take: the bench's four overlapping appointments make its row taller than the line's
		// single one, each row's header follows it, and every appointment shows.
		[Fact]
		public void AutoHeightRowsGrowToTheirAppointments() {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			storage.Resources.Add(1, "Gauge bench");
			storage.Resources.Add(2, "Seal line");
			for (int i = 0; i < 4; i++)
				Add(storage, "Check " + i, Day.AddDays(1).AddHours(8 + i), Day.AddDays(1).AddHours(12), 1);
			Add(storage, "Seal scan", Day.AddDays(2), Day.AddDays(3), 2);
			HostTimeline(storage, 600, SchedulerGroupType.Resource, view => view.CellsAutoHeightOptions.AutoHeightMode = SchedulerCellAutoHeightMode.Limited, scheduler => {
				TimelineViewInfo viewInfo = scheduler.TimelineView.ViewInfo;
				SchedulerViewCellContainer bench = viewInfo.CellContainers[0], line = viewInfo.CellContainers[1];
				Assert.Equal(4, bench.AppointmentViewInfos.Count);
				Assert.Single(line.AppointmentViewInfos);
				int lineHeight = line.AppointmentViewInfos[0].Bounds.Height;
				Assert.True(bench.Bounds.Height >= 4 * lineHeight && bench.Bounds.Height > 3 * line.Bounds.Height, "the bench's row holds its four lines");
				Assert.True(line.Bounds.Height < 3 * lineHeight, "the line's row holds its one line");
				Assert.True(line.Bounds.Top >= bench.Bounds.Bottom && line.Bounds.Bottom < 300, "the rows stack from the top");
				Assert.Equal(new[] { bench.Bounds.Height, line.Bounds.Height }, viewInfo.ResourceHeaders.Take(2).Select(h => h.Bounds.Height));
				Assert.All(bench.AppointmentViewInfos, a => Assert.True(bench.Bounds.Contains(a.Bounds)));
			});
		}
	}
}
