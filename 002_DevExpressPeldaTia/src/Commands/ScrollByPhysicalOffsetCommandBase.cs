/*
 * Base for commands that scroll the active view by a pixel offset: callers set PhysicalOffset and
 * StartPoint, and subclasses do the scrolling in ForceExecute and record the amount actually
 * scrolled in ScrolledOffset.
 */
using DevExpress.Utils.Commands;
using System.Drawing;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Localization;
namespace DevExpress.PeldaTia.Commands {
	public abstract class ScrollByPhysicalOffsetCommandBase : SchedulerCommand {
		protected ScrollByPhysicalOffsetCommandBase(ISchedulerCommandTarget target)
			: base(target) {
		}
		public override SchedulerMenuItemId MenuId { get { return (SchedulerMenuItemId)(-1); } }
		public override SchedulerStringId DescriptionStringId { get { return SchedulerStringId.ScrollUpByHalfVisibleIntervalCount; } }
		public override SchedulerStringId MenuCaptionStringId { get { return SchedulerStringId.ScrollUpByHalfVisibleIntervalCount; } }
		public int PhysicalOffset { get; set; }
		public int ScrolledOffset { get; set; }
		internal Point StartPoint { get; set; }
		/// <summary>
		/// This base version does nothing, so ScrolledOffset keeps its earlier value unless a
		/// subclass overrides the method.
		/// </summary>
		public override void ForceExecute(ICommandUIState state) {
		}
		protected override void UpdateUIStateCore(ICommandUIState state) {
			state.Visible = true;
			state.Enabled = true;
		}
	}
}
