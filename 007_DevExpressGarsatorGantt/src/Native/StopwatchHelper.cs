/*
 * Empty timing hooks. Because of [Conditional("STOPWATCH")], calls to them are compiled away
 * unless that symbol is defined.
 */
using System.Diagnostics;
namespace DevExpress.Garsator.Gantt.Native {
	public static class StopwatchHelper {
		[Conditional("STOPWATCH")]
		public static void Start() {
		}
		[Conditional("STOPWATCH")]
		public static void Stop(string message = null) {
		}
	}
}
