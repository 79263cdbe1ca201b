/*
 * Extends the base expand command for the WinForms scheduler: after the base runs, and only when
 * the active view is a timeline using per-pixel scrolling with a resource scroll manager present,
 * it resyncs the resource scroll bar and applies the change.
 */
using DevExpress.Utils;
using DevExpress.Utils.Commands;
using DevExpress.PeldaTia.Drawing.Internal;

namespace DevExpress.PeldaTia.Commands {
	public class ExpandResourceWinCommand : ExpandResourceCommand {
		public ExpandResourceWinCommand(ISchedulerCommandTarget target) : base(target) {}
		public override void ForceExecute(ICommandUIState state) {
			base.ForceExecute(state);
			var scheduler = Control?.Owner as SchedulerControl;
			var view = scheduler?.ActiveView as TimelineView;
			if(view == null || !view.IsPerPixelScroll())
				return;
			IResourceScrollManager prevResourceManager = view.ViewInfo?.ResourcePerPixelScrollManager;
			if(prevResourceManager == null)
				return;
			scheduler.BeginUpdate();
			try {
				scheduler.UpdateResourceScrollBarValue();
				scheduler.ApplyChanges(ChangeType);
			} finally {
				scheduler.EndUpdate();
			}
		}
	}
}
