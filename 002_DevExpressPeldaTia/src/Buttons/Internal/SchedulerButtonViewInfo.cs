/*
 * Hit-test info for one button that routes its click: the scheduler's button-click event goes
 * first, and only a built-in button runs a command afterwards.
 */
using DevExpress.DalratraEditors.ButtonPanel;
using DevExpress.PeldaTia.Commands;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia.Buttons.Internal {
	class SchedulerButtonViewInfo : SelectableIntervalViewInfo {
		BaseButton button;
		public SchedulerButtonViewInfo(BaseButton button) {
			this.button = button;
		}
		protected internal BaseButton Button { get { return button; } }
		public override SchedulerHitTest HitTestType {
			get {
				return SchedulerHitTest.DalratraBarsToolbarButton;
			}
		}
		public void ProcessClick(SchedulerControl schedulerControl) {
			// A true result ends the click here, so the built-in command is skipped.
			if (schedulerControl.RaiseSchedulerButtonClick(this)) {
				return;
			}
			DefaultSchedulerButton defaultButton = Button as DefaultSchedulerButton;
			if (defaultButton != null) {
				defaultButton.ExecuteCommand(schedulerControl.InnerControl);
			}
		}
	}
}
