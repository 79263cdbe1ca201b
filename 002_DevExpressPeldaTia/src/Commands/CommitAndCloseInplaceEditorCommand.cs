/*
 * Menu command that commits the scheduler's open in-place editor by calling the edit controller's
 * OnCommitChanges. It is always shown, but enabled only while the ISchedulerStateService reports
 * an opened in-place editor.
 */
using DevExpress.Utils.Commands;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Services;
using DevExpress.PeldaTia.Localization;
namespace DevExpress.PeldaTia.Commands {
	public class CommitAndCloseInplaceEditorCommand : SchedulerMenuItemWinSimpleCommand {
		public CommitAndCloseInplaceEditorCommand(ISchedulerCommandTarget control)
			: base(control) {
		}
		public override SchedulerStringId DescriptionStringId { get { return SchedulerStringId.Menu_EnterButtonStandard; } }
		public override SchedulerStringId MenuCaptionStringId { get { return SchedulerStringId.Menu_EnterButtonStandard; } }
		/// <summary>
		/// MenuId is the value -1 cast to SchedulerMenuItemId rather than a named member.
		/// </summary>
		public override SchedulerMenuItemId MenuId { get { return (SchedulerMenuItemId)(-1); } }
		protected internal override void ExecuteCore() {
			SchedulerControl.InplaceEditController.OnCommitChanges();
		}
		protected override void UpdateUIStateCore(ICommandUIState state) {
			ISchedulerStateService stateService = (ISchedulerStateService)SchedulerControl.GetService(typeof(ISchedulerStateService));
			// A missing state service is treated as no open editor, so the command stays disabled.
			bool isInplaceEditorOpened = (stateService != null) ? stateService.IsInplaceEditorOpened : false;
			state.Visible = true;
			state.Enabled = isInplaceEditorOpened;
		}
	}
}
