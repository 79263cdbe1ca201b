/*
 * Adds only a constructor; every metric and drawing step comes from
 * SchedulerHeaderWindowsXPPainter.
 */
#region Using Directives

using DevExpress.PeldaTia.Native;
#endregion
namespace DevExpress.PeldaTia.Drawing {
	public class SchedulerHeaderVerticalWindowsXPPainter : SchedulerHeaderWindowsXPPainter {
		public SchedulerHeaderVerticalWindowsXPPainter(bool isRightToLeft)
			: base(isRightToLeft) {
		}
	}
}
