/*
 * Mouse state entered while a scheduler button is pressed. On release it runs the button's click
 * only if the hit under the cursor is still that same button. It then always returns the handler
 * to its default state, so releasing away from the button cancels the click. Start and Finish
 * defer to the base state.
 */
#region Using Directives

using System.Windows.Forms;
using DevExpress.Portable.Input;
using DevExpress.Utils;
using DevExpress.DalratraEditors.ButtonPanel;
using DevExpress.PeldaTia.Buttons.Internal;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.PeldaTia.Native;

#endregion

namespace DevExpress.PeldaTia.Internal {
	class SchedulerButtonMouseHandlerState : SchedulerMouseHandlerState {
		public SchedulerButtonMouseHandlerState(SchedulerMouseHandler mouseHandler, SchedulerButtonViewInfo buttonInfo)
			: base(mouseHandler) {
			this.PressedButtonInfo = buttonInfo;
		}
		SchedulerControl SchedulerControl { get { return (SchedulerControl)Control.Owner; } }

		SchedulerButtonViewInfo PressedButtonInfo { get; set; }
		public override void OnMouseUp(PortableMouseEventArgs e) {
			base.OnMouseUp(e);
			if(MouseHandler.CurrentHitInfo.ViewInfo == PressedButtonInfo) {
				PressedButtonInfo.ProcessClick(SchedulerControl);
			}
			MouseHandler.SwitchToDefaultState();
		}
		public override void Start() {
			base.Start();
		}
		public override void Finish() {
			base.Finish();
		}
	}
}
