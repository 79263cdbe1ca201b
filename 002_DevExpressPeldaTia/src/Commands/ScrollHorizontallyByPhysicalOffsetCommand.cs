/*
 * Scrolls the active scheduler view horizontally by a pixel offset. The static Execute gets the
 * command from the command factory service, sets its offset and start point, runs it and returns
 * the scrolled amount; ForceExecute does the scrolling on a logical grid anchored at that point.
 */
using DevExpress.Utils.Commands;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Services;
using DevExpress.PeldaTia;
namespace DevExpress.PeldaTia.Commands {
	public class ScrollHorizontallyByPhysicalOffsetCommand : ScrollByPhysicalOffsetCommandBase {
		internal static int Execute(SchedulerControl scheduler, int physicalOffset, System.Drawing.Point startPoint) {
			ISchedulerCommandFactoryService cf = scheduler.GetService<ISchedulerCommandFactoryService>();
			ScrollByPhysicalOffsetCommandBase command =
				cf != null ? cf.CreateCommand(SchedulerCommandId.ScrollHorizontallyByPhysicalOffset) as ScrollByPhysicalOffsetCommandBase : null;
			// Returns 0 when there is no factory service or when it yields no command of this base
			// type.
			if (command == null)
				return 0;
			command.PhysicalOffset = physicalOffset;
			command.StartPoint = startPoint;
			command.Execute();
			return command.ScrolledOffset;
		}
		public ScrollHorizontallyByPhysicalOffsetCommand(ISchedulerCommandTarget target)
			: base(target) {
		}
		public override void ForceExecute(ICommandUIState state) {
			SchedulerControl scheduler = (SchedulerControl)Control.Owner;
			ViewLogicalGrid grid = ViewLogicalGrid.Create(scheduler.ActiveView);
			// When no grid exists for the active view, nothing scrolls and ScrolledOffset stays
			// unchanged.
			if (grid == null)
				return;
			grid.Initialize(StartPoint);
			ScrolledOffset = grid.ScrollHorizontal(PhysicalOffset);
		}
	}
}
