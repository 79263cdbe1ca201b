/*
 * Base scheduler button; each instance builds its own view info pointing back at itself, while
 * ButtonsPanel stays null until the builder sets it.
 */
using DevExpress.DalratraEditors.ButtonPanel;
using DevExpress.PeldaTia.Buttons.Internal;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia.Buttons {
	public class SchedulerButton : BaseButton {
		public SchedulerButton() {
			ButtonInfo = CreateButtonInfo();
		}
		internal SchedulerButtonViewInfo ButtonInfo { get; set; }
		internal IButtonsPanel ButtonsPanel { get; set; }
		SchedulerButtonViewInfo CreateButtonInfo() {
			return new SchedulerButtonViewInfo(this);
		}
	}
}
