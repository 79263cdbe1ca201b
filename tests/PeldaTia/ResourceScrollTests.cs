using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.DalratraEditors;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
using Xunit;

namespace Tests.PeldaTia {
	public class ResourceScrollTests {
		static readonly DateTime Day = new DateTime(2026, 3, 2);
		// A form hosts the control on ten resources, grouped by resource in the timeline view.
		static void HostTimeline(Action<TimelineView> setUp, Action<SchedulerControl> check) {
			SchedulerDataStorage storage = SchedulerDataStorage.CreateWithoutTimers();
			for (int i = 0; i < 10; i++)
				storage.Resources.Add(i, "Gauge " + i);
			using (Form form = new Form { ClientSize = new Size(840, 600) }) {
				SchedulerControl scheduler = new SchedulerControl { Dock = DockStyle.Fill, DataStorage = storage, Start = Day, GroupType = SchedulerGroupType.Resource };
				scheduler.ActiveViewType = SchedulerViewType.Timeline;
				setUp(scheduler.TimelineView);
				form.Controls.Add(scheduler);
				form.Show();
				Application.DoEvents();
				scheduler.Refresh();
				check(scheduler);
			}
		}
		static object[] RowResourceIds(SchedulerControl scheduler) {
			return scheduler.TimelineView.ViewInfo.CellContainers.Select(c => c.Resource.Id).ToArray();
		}
		// Rows of a set height scroll by pixels: the navigator's scroll bar runs over all rows'
		// height, and scrolling it 250 pixels down puts the third resource first, half scrolled
		// out of sight (drawn and hit 50 pixels up), with the rows that fit below it laid out
		// ResourceHeight apart; a repaint keeps the position.
		[Fact]
		public void TimelineRowsOfSetHeightScrollByPixels() {
			HostTimeline(view => view.ResourceHeight = 100, scheduler => {
				ScrollBarBase scrollBar = scheduler.ResourceNavigator.NavigatorControl.ScrollBar;
				Assert.True(scheduler.ResourceNavigator.Visible);
				Assert.Equal(999, scrollBar.Maximum);
				Assert.Equal(0, scrollBar.Value);
				Assert.Equal(0, RowResourceIds(scheduler)[0]);

				scrollBar.Value = 250;
				Assert.Equal(2, scheduler.TimelineView.FirstVisibleResourceIndex);
				object[] rows = RowResourceIds(scheduler);
				Assert.Equal(new object[] { 2, 3, 4, 5 }, rows.Take(4));
				SchedulerViewCellContainerCollection containers = scheduler.TimelineView.ViewInfo.CellContainers;
				Assert.Equal(100, containers[1].Bounds.Top - containers[0].Bounds.Top);
				Assert.Equal(250, scrollBar.Value);
				// The rows are drawn 50 pixels up: 60 pixels under the first row's top lies the
				// fourth resource's row, and 40 pixels under it still the third's.
				Rectangle first = containers[0].Bounds;
				Assert.Equal(3, scheduler.TimelineView.ViewInfo.CalcHitInfo(new Point(first.Left + 5, first.Top + 60), true).ViewInfo.Resource.Id);
				Assert.Equal(2, scheduler.TimelineView.ViewInfo.CalcHitInfo(new Point(first.Left + 5, first.Top + 40), true).ViewInfo.Resource.Id);

				scheduler.Refresh();
				Assert.Equal(2, RowResourceIds(scheduler)[0]);
				Assert.Equal(250, scrollBar.Value);
			});
		}
		// Rows that share the view's height scroll a resource at a time: the scroll bar counts
		// resources, a page is ResourcesPerPage of them, and it cannot scroll past the last page.
		[Fact]
		public void TimelineRowsSharingTheHeightScrollByResource() {
			HostTimeline(view => view.ResourcesPerPage = 3, scheduler => {
				ScrollBarBase scrollBar = scheduler.ResourceNavigator.NavigatorControl.ScrollBar;
				Assert.Equal(9, scrollBar.Maximum);
				Assert.Equal(3, scrollBar.LargeChange);
				scrollBar.Value = 4;
				scheduler.Refresh();
				Assert.Equal(new object[] { 4, 5, 6 }, RowResourceIds(scheduler));
				scrollBar.Value = 9;
				scheduler.Refresh();
				Assert.Equal(new object[] { 7, 8, 9 }, RowResourceIds(scheduler));
			});
		}
		// The timeline's resource hot zone scrolls on every third call, forcing the query only
		// while it scrolls: the flag has its old value again afterwards.
		[Fact]
		public void TimelineResourceHotZoneGivesTheForcedQueryItsOldValueBack() {
			HostTimeline(view => view.ResourcesPerPage = 3, scheduler => {
				SchedulerTimelineViewScrollResourceForwardHotZone zone = new SchedulerTimelineViewScrollResourceForwardHotZone(scheduler.MouseHandler);
				for (int i = 0; i < 3; i++)
					zone.PerformAutoScroll();
				Assert.Equal(1, scheduler.TimelineView.FirstVisibleResourceIndex);
				Assert.False(scheduler.InnerControl.ForceQueryAppointments);
			});
		}
	}
}
