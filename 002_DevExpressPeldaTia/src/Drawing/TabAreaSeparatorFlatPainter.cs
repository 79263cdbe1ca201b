/*
 * Flat header painter for the tab area separator that removes the left and right content padding
 * by returning 0 for both.
 */
namespace DevExpress.PeldaTia.Drawing {
	using DevExpress.Utils.Drawing;

	public class TabAreaSeparatorFlatPainter : SchedulerHeaderFlatPainter {
		public TabAreaSeparatorFlatPainter(bool isRightToLeft) : base(isRightToLeft) { }
		public override int GetContentLeftPadding(SchedulerHeader header) { return 0; }
		public override int GetContentRightPadding(SchedulerHeader header) { return 0; }
	}
}
