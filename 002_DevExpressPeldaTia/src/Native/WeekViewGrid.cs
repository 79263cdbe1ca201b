/*
 * Maps pixel scroll offsets in a week view to scroll deltas. Vertical scrolling always uses a
 * fixed-step calculator with a tap zone of 2. Horizontal scrolling is off in the base grid and
 * switched on, also in fixed steps, by the group-by-resource grid. The group-by-date grid derives
 * from the group-by-resource grid, so it scrolls in fixed steps on both axes.
 */
#region Using Directives
using System.Drawing.Drawing2D;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
#endregion

namespace DevExpress.PeldaTia.Native {
	#region WeekViewGrid
	public class WeekViewGrid : ViewLogicalGrid {
		const int DefaultTapZoneSize = 2;
		public WeekViewGrid(WeekView view)
			: base(view) {
			FixedStepDeltaCalculator = new FixedStepScrollDeltaCalculator(DefaultTapZoneSize);
		}
		#region Properties
		protected WeekView View { get { return (WeekView)ViewBase; } }
		protected FixedStepScrollDeltaCalculator FixedStepDeltaCalculator { get; private set; }
		#endregion
		protected override ScrollDeltaInfo CalculateVerticalDelta(int physicalOffset) {
			return FixedStepDeltaCalculator.CalculateDelta(physicalOffset);
		}
		protected override ScrollDeltaInfo CalculateHorizontalDelta(int physicalOffset) {
			return new ScrollDeltaInfo();
		}
	}
	#endregion
	/// <summary>
	/// Adds no behaviour and takes the horizontal fixed-step scrolling from its base class.
	/// </summary>
	public class WeekViewGroupByDateGrid : WeekViewGroupByResourceGrid {
		public WeekViewGroupByDateGrid(WeekView view) : base(view) { }
	}
	public class WeekViewGroupByResourceGrid : WeekViewGrid {
		public WeekViewGroupByResourceGrid(WeekView view) : base(view) { }
		protected override ScrollDeltaInfo CalculateHorizontalDelta(int physicalOffset) {
			return FixedStepDeltaCalculator.CalculateDelta(physicalOffset);
		}
	}
}
