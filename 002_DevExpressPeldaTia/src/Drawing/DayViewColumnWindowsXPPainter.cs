/*
 * Day-view column painter that adds nothing to the base column painter's behaviour.
 */
namespace DevExpress.PeldaTia.Drawing {
	#region DayViewColumnWindowsXPPainter
	public class DayViewColumnWindowsXPPainter : DayViewColumnPainter {
		public DayViewColumnWindowsXPPainter(bool isRightToLeft)
			: base(isRightToLeft) {
		}
	}
	#endregion
}
