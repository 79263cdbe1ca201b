using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.DalratraEditors;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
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
	}
}
