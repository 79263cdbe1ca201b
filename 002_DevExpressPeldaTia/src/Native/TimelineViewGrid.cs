/*
 * Turns a pixel scroll offset in a timeline view into a logical step and a matching pixel step.
 * The base grid never scrolls vertically and scrolls horizontally by whole base-scale cells. The
 * group-by-date variant also scrolls vertically, in fixed steps with a tap zone of 2.
 */
#region Using Directives
using System.Drawing.Drawing2D;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
#endregion

namespace DevExpress.PeldaTia.Native {
	#region TimelineViewGrid
	public class TimelineViewGrid : ViewLogicalGrid {
		const int DefaultTapZoneSize = 2;
		public TimelineViewGrid(TimelineView view)
			: base(view) {
			FixedStepDeltaCalculator = new FixedStepScrollDeltaCalculator(DefaultTapZoneSize);
		}
		#region Properties
		protected TimelineView View { get { return (TimelineView)ViewBase; } }
		protected FixedStepScrollDeltaCalculator FixedStepDeltaCalculator { get; private set; }
		#endregion
		protected override ScrollDeltaInfo CalculateVerticalDelta(int physicalOffset) {
			return new ScrollDeltaInfo();
		}
		protected override ScrollDeltaInfo CalculateHorizontalDelta(int physicalOffset) {
			ScrollDeltaInfo info = new ScrollDeltaInfo();
			int baseScaleWidth = View.ViewInfo.BaseScale.Width;
			// The negated offset is integer-divided, truncating toward zero. Example: offset 250
			// and width 100 give -2, and PhysicalDelta becomes -200, snapping the scroll to whole
			// cells.
			info.LogicalDelta = -physicalOffset / baseScaleWidth;
			info.PhysicalDelta = info.LogicalDelta * baseScaleWidth;
			return info;
		}
	}
	#endregion
	public class TimelineViewGroupByDateGrid : TimelineViewGrid {
		public TimelineViewGroupByDateGrid(TimelineView view) : base(view) { }
		/// <summary>
		/// This replaces the base grid's zero vertical delta with fixed-step scrolling.
		/// </summary>
		protected override ScrollDeltaInfo CalculateVerticalDelta(int physicalOffset) {
			return FixedStepDeltaCalculator.CalculateDelta(physicalOffset);
		}
	}
}
