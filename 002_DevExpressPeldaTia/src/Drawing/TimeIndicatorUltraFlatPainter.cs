/*
 * Ultra-flat time-indicator painter that reports a fixed one-pixel left and top border for any
 * view info and inherits all drawing from TimeIndicatorPainter.
 */
namespace DevExpress.PeldaTia.Drawing {
	#region TimeIndicatorUltraFlatPainter
	public class TimeIndicatorUltraFlatPainter : TimeIndicatorPainter {
		public TimeIndicatorUltraFlatPainter(bool isRightToLeft) : base(isRightToLeft) { }
		public override int GetLeftBorderWidth(BorderObjectViewInfo viewInfo) {
			return 1;
		}
		public override int GetTopBorderWidth(BorderObjectViewInfo viewInfo) {
			return 1;
		}
	}
	#endregion
}
