/*
 * Day-view selection command that sets the selected interval and resource while selection painting
 * on the owning SchedulerControl is suspended. It brings an interval into view by running a
 * DayViewMoveToTimeCommand.
 */
using DevExpress.Utils.Commands;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia;
namespace DevExpress.PeldaTia.Commands {
	public class DayViewSetSelectionWinCommand : SetSelectionCommand {
		public DayViewSetSelectionWinCommand(ISchedulerCommandTarget target, TimeInterval interval, Resource resource)
			: base(target, interval, resource) {
		}
		protected internal override void ExecuteCore() {
			SchedulerControl scheduler = (SchedulerControl)InnerControl.Owner;
			scheduler.SuspendSelectionPaint();
			// The finally block resumes painting even if setting the selection throws, so suspend
			// and resume stay paired.
			try {
				PerformSetSelection(Interval, Resource);
			}
			finally {
				scheduler.ResumeSelectionPaint();
			}
		}
		protected internal override void EnsureIntervalVisible(TimeInterval interval) {
			DayViewMoveToTimeCommand command = new DayViewMoveToTimeCommand(InnerControl, interval);
			command.Execute();
		}
	}
}
