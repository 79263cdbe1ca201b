/*
 * Scrolls the active scheduler view vertically by a pixel offset. The static Execute creates the
 * command through the factory service, passes it the offset and start point, runs it and reports
 * how far it scrolled; ForceExecute does the work on a logical grid of the active view.
 */
using DevExpress.Utils.Commands;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Services;
using DevExpress.PeldaTia;
namespace DevExpress.PeldaTia.Commands {
	public class ScrollVerticallyByPhysicalOffsetCommand : ScrollByPhysicalOffsetCommandBase {
		internal static int Execute(SchedulerControl scheduler, int physicalOffset, System.Drawing.Point startPoint) {
			ISchedulerCommandFactoryService cf = scheduler.GetService<ISchedulerCommandFactoryService>();
			ScrollByPhysicalOffsetCommandBase command =
				cf != null ? cf.CreateCommand(SchedulerCommandId.ScrollVerticallyByPhysicalOffset) as ScrollByPhysicalOffsetCommandBase : null;
			// Yields 0 if the factory service is absent or the created command is not a
			// ScrollByPhysicalOffsetCommandBase.
			if (command == null)
				return 0;
			command.PhysicalOffset = physicalOffset;
			command.StartPoint = startPoint;
			command.Execute();
			return command.ScrolledOffset;
		}
		public ScrollVerticallyByPhysicalOffsetCommand(ISchedulerCommandTarget target)
			: base(target) {
		}
		public override void ForceExecute(ICommandUIState state) {
			SchedulerControl scheduler = (SchedulerControl)Control.Owner;
			ViewLogicalGrid grid = ViewLogicalGrid.Create(scheduler.ActiveView);
			if (grid == null)
				return;
			// The grid is anchored at the start point before scrolling, and the amount it reports
			// becomes ScrolledOffset.
			grid.Initialize(StartPoint);
			ScrolledOffset = grid.ScrollVertical(PhysicalOffset);
		}
	}
}
