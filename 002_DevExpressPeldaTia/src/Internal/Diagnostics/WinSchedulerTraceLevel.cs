using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;

namespace DevExpress.PeldaTia.Internal.Diagnostics {
	[GeneratedCode("Suppress FxCop check", "")]
	public class WinSchedulerTraceLevel : SchedulerTraceLevel {
		public const int GanttViewLayout = 8;
		public const int LayoutCalculation = 16;
	}
}
