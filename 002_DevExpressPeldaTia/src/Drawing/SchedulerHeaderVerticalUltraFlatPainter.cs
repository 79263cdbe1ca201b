/*
 * Adds only a constructor, so vertical headers keep the ultra-flat one-pixel borders.
 */
#region Using Directives

#endregion
namespace DevExpress.PeldaTia.Drawing {
	public class SchedulerHeaderVerticalUltraFlatPainter : SchedulerHeaderUltraFlatPainter {
		public SchedulerHeaderVerticalUltraFlatPainter(bool isRightToLeft)
			: base(isRightToLeft) {
		}
	}
}
