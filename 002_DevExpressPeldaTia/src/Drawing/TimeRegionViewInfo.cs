/*
 * Holds layout data for one time region: its color index, first and last cell indexes and bounds
 * that move with the vertical scroll offset.
 */
using System.Drawing;

namespace DevExpress.PeldaTia.Drawing {
	#region TimeRegionViewInfo
	public class TimeRegionViewInfo : BorderObjectViewInfo {
		public TimeRegionViewInfo(TimeRegion region) {
			this.TimeRegion = region;
		}
		public override SchedulerHitTest HitTestType { get { return SchedulerHitTest.Undefined; } }
		/// <summary>
		/// Shifted up by ScrollOffset: OriginalBounds.Y = 300 with offset 120 gives Y = 180.
		/// </summary>
		public override Rectangle ScrollBounds {
			get {
				return new Rectangle(OriginalBounds.X, OriginalBounds.Y - ScrollOffset, OriginalBounds.Width, OriginalBounds.Height);
			}
		}
		/// <summary>
		/// The setter stores unscrolled bounds while the getter returns scrolled ones, so a value
		/// read back differs by ScrollOffset.
		/// </summary>
		public override Rectangle Bounds {
			get { return ScrollBounds; }
			set { OriginalBounds = value; }
		}
		internal TimeRegion TimeRegion { get; private set; }
		internal int ColorIndex { get; set; }
		internal int FirstCellIndex { get; set; }
		internal int LastCellIndex { get; set; }
	}
	#endregion
}
