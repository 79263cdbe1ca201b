using System;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Commands;
using DevExpress.PeldaTia.Services;
using Xunit;

namespace Tests.PeldaTia {
	public class CommandServiceTests {
		static void Run(SchedulerControl scheduler, SchedulerCommandId id) {
			SchedulerCommand command = scheduler.GetService<ISchedulerCommandFactoryService>().CreateCommand(id);
			Assert.Equal(id, command.Id);
			command.Execute();
		}
		// The navigation bar's commands, made by the control's command factory by id, move the
		// work week shown forward and back a whole week (from a Friday too) and go to today.
		[Fact]
		public void FactoryCommandsNavigateTheWorkWeekAndGoToToday() {
			using (SchedulerControl scheduler = new SchedulerControl { DataStorage = SchedulerDataStorage.CreateWithoutTimers(), FirstDayOfWeek = DayOfWeek.Monday }) {
				scheduler.ActiveViewType = SchedulerViewType.WorkWeek;
				scheduler.Start = new DateTime(2026, 3, 6);
				Run(scheduler, SchedulerCommandId.NavigateViewForward);
				Assert.Equal(new TimeInterval(new DateTime(2026, 3, 9), new DateTime(2026, 3, 14)), scheduler.InnerControl.ActiveView.GetVisibleInterval());
				Run(scheduler, SchedulerCommandId.NavigateViewBackward);
				Run(scheduler, SchedulerCommandId.NavigateViewBackward);
				Assert.Equal(new TimeInterval(new DateTime(2026, 2, 23), new DateTime(2026, 2, 28)), scheduler.InnerControl.ActiveView.GetVisibleInterval());
				Run(scheduler, SchedulerCommandId.GotoToday);
				Assert.Equal(DateTime.Today, scheduler.Start);
			}
		}
	}
}
