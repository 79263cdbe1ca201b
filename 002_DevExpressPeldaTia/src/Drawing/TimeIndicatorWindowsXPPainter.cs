/*
 * Windows XP-style indicator painter that overrides only the top border width, fixing it at one
 * pixel, and inherits everything else.
 */
namespace DevExpress.PeldaTia.Drawing {
	#region TimeIndicatorWindowsXPPainter
	public class TimeIndicatorWindowsXPPainter : TimeIndicatorPainter {
		public TimeIndicatorWindowsXPPainter(bool isRightToLeft) : base(isRightToLeft) { }
		public override int GetTopBorderWidth(BorderObjectViewInfo viewInfo) {
			return 1;
		}
	}
	#endregion
}
