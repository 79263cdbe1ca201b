/*
 * Whenever the switch's Value changes, SwitchSetting is recomputed by parsing that value against
 * the WinSchedulerTraceLevel constants.
 */
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;

namespace DevExpress.PeldaTia.Internal.Diagnostics {
	public class WinSchedulerTraceSwitch : SchedulerTraceSwitch {
		protected override void OnValueChanged() {
			SwitchSetting = ConstMemberConverter.Parse<WinSchedulerTraceLevel>(Value);
		}
	}
}
