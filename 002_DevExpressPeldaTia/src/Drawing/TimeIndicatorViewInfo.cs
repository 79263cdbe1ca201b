/*
 * Container view info for time-indicator items, whose hit tests report
 * SchedulerHitTest.TimeIndicator.
 */
#pragma warning disable 56611
namespace DevExpress.PeldaTia.Drawing {
	#region TimeIndicatorViewInfo
	public class TimeIndicatorViewInfo : ViewInfoItemContainer {
		public TimeIndicatorViewInfo()
			: base() {
		}
		public override SchedulerHitTest HitTestType { get { return SchedulerHitTest.TimeIndicator; } }
	}
	#endregion
}
