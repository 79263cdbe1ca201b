using System;
using System.Linq;
using DevExpress.DalratraGrid;
using DevExpress.DalratraGrid.Columns;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Internal;
using Xunit;

namespace Tests.PeldaTia {
	public class AgendaViewTests {
		// The agenda view hosts a grid in the control while it is the active view: a scheduler
		// grid view showing time, subject and resource columns, its rows grouped by date; another
		// view taking over removes and disposes the grid.
		[Fact]
		public void TheAgendaHostsItsGridOfDaysWhileActive() {
			using (SchedulerControl scheduler = new SchedulerControl { DataStorage = SchedulerDataStorage.CreateWithoutTimers(), Start = new DateTime(2026, 3, 2) }) {
				scheduler.ActiveViewType = SchedulerViewType.Agenda;
				AgendaViewInfo viewInfo = (AgendaViewInfo)scheduler.ActiveView.ViewInfo;
				GridControl grid = viewInfo.GridControl;
				Assert.Contains(grid, scheduler.Controls.Cast<object>());
				SchedulerGridView gridView = Assert.IsType<SchedulerGridView>(grid.MainView);
				Assert.Same(scheduler, gridView.Scheduler);
				Assert.Equal(new[] { "Time", "Subject", "ResourceText" },
					gridView.Columns.Where(c => c.Visible && c.GroupIndex < 0).OrderBy(c => c.VisibleIndex).Select(c => c.FieldName));
				Assert.Equal("Date", gridView.Columns.Single(c => c.GroupIndex >= 0).FieldName);

				scheduler.ActiveViewType = SchedulerViewType.Day;
				Assert.DoesNotContain(grid, scheduler.Controls.Cast<object>());
				Assert.True(grid.IsDisposed);
			}
		}
	}
}
