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
	}
}
