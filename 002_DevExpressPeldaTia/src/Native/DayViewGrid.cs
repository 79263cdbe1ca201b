using System;
using DevExpress.PeldaTia.Drawing;
namespace DevExpress.PeldaTia.Native {
	#region DayViewGrid
	/// <summary>
	/// The day view as a grid: a vertical drag moves the top row time by whole rows of the time
	/// scale, a horizontal one moves the first visible resource by fixed steps (which lays out
	/// anew only when the view is grouped by resource).
	/// </summary>
	public class DayViewGrid : ViewLogicalGrid {
		const int DefaultTapZoneSize = 2;
		readonly FixedStepScrollDeltaCalculator fixedStepDeltaCalculator = new FixedStepScrollDeltaCalculator(DefaultTapZoneSize);
		public DayViewGrid(DayView view)
			: base(view) {
		}
		protected DayView View { get { return (DayView)ViewBase; } }
		protected override ScrollDeltaInfo CalculateVerticalDelta(int physicalOffset) {
			ScrollDeltaInfo info = new ScrollDeltaInfo();
			int rowHeight = View.ViewInfo.RowHeight;
			info.LogicalDelta = -physicalOffset / rowHeight;
			info.PhysicalDelta = info.LogicalDelta * rowHeight;
			return info;
		}
		protected override ScrollDeltaInfo CalculateHorizontalDelta(int physicalOffset) {
			return fixedStepDeltaCalculator.CalculateDelta(physicalOffset);
		}
		/// <summary>The top row time moves by the rows; it stays within the view's visible time.</summary>
		protected override void ScrollAlongTime(int logicalDelta) {
			View.TopRowTime += TimeSpan.FromTicks(View.TimeScale.Ticks * logicalDelta);
		}
	}
	#endregion
}
