/*
 * Moves keyboard focus forward from the scheduler by feeding a Tab key through its dialog-key
 * handling; the command is always enabled and visible and has no menu caption.
 */
using DevExpress.Utils.Commands;
using DevExpress.PeldaTia.Localization;

namespace DevExpress.PeldaTia.Commands {
	public class MoveFocusNextCommand : SchedulerCommand {
		public MoveFocusNextCommand(ISchedulerCommandTarget target) : base(target) { }
		public override SchedulerMenuItemId MenuId {
			get { return SchedulerMenuItemId.Custom; }	
	}
		public override SchedulerCommandId Id { get { return SchedulerCommandId.MoveFocusNext; } }
		public override SchedulerStringId MenuCaptionStringId { get { return SchedulerStringId.MenuCmd_None; } }
		public override SchedulerStringId DescriptionStringId { get { return SchedulerStringId.MenuCmd_None; } }
		SchedulerControl Scheduler { get { return InnerControl.Owner as SchedulerControl; } }
		public override void ForceExecute(ICommandUIState state) {
#region B301536
			// Passing Keys.Tab through ProcessDialogKeyInternal lets the scheduler's own
			// dialog-key processing pick the next focus target.
			Scheduler.ProcessDialogKeyInternal(System.Windows.Forms.Keys.Tab); 
#endregion
		}
		protected override void UpdateUIStateCore(ICommandUIState state) {
			state.Enabled = true;
			state.Visible = true;
		}
	}
}
