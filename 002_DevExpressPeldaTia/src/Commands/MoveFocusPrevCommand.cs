/*
 * Moves keyboard focus backward from the scheduler by feeding Shift+Tab through its dialog-key
 * handling; the command is always enabled and visible and has no menu caption.
 */
using DevExpress.Utils.Commands;
using DevExpress.PeldaTia.Localization;

namespace DevExpress.PeldaTia.Commands {
	public class MoveFocusPrevCommand : SchedulerCommand {
		public MoveFocusPrevCommand(ISchedulerCommandTarget target) : base(target) { }
		public override SchedulerMenuItemId MenuId {
			get { return SchedulerMenuItemId.Custom; }	
	}
		public override SchedulerCommandId Id { get { return SchedulerCommandId.MoveFocusPrev; } }
		public override SchedulerStringId MenuCaptionStringId { get { return SchedulerStringId.MenuCmd_None; } }
		public override SchedulerStringId DescriptionStringId { get { return SchedulerStringId.MenuCmd_None; } }
		SchedulerControl Scheduler { get { return InnerControl.Owner as SchedulerControl; } }
		public override void ForceExecute(ICommandUIState state) {
#region B301536
			Scheduler.ProcessDialogKeyInternal(System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Tab);
			System.Windows.Forms.Control control = FindFocusedControl(System.Windows.Forms.Form.ActiveForm);
#endregion
		}
		/// <summary>
		/// Descends from the given control through nested containers via ActiveControl until it
		/// reaches one that is not a container, e.g. form, then user control, then text box yields
		/// the text box; a null start or a container with no active control yields null.
		/// </summary>
		static System.Windows.Forms.Control FindFocusedControl(System.Windows.Forms.Control control) {
			System.Windows.Forms.IContainerControl container = control as System.Windows.Forms.IContainerControl;
			while(container != null) {
				control = container.ActiveControl;
				container = control as System.Windows.Forms.IContainerControl;
			}
			return control;
		}
		protected override void UpdateUIStateCore(ICommandUIState state) {
			state.Enabled = true;
			state.Visible = true;
		}
	}
}
