/*
 * Day-view column painter that adds nothing to the base column painter's behaviour.
 */
namespace DevExpress.PeldaTia.Drawing {
	#region DayViewColumnUltraFlatPainter
	public class DayViewColumnUltraFlatPainter : DayViewColumnPainter {
		public DayViewColumnUltraFlatPainter(bool isRightToLeft)
			: base(isRightToLeft) {
		}
	}
	#endregion
}
