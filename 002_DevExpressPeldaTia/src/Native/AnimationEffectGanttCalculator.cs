/*
 * Applies the timeline transition logic to the Gantt view, but produces no effect when the visible
 * resource index changes.
 */
namespace DevExpress.PeldaTia.Native {
	using DevExpress.Utils.Drawing;

    #region AnimationEffectGanttCalculator
    public class AnimationEffectGanttCalculator : AnimationEffectTimelineCalculator {
		/// <summary>
		/// Matches only when both snapshots are Gantt, so a switch to or from Gantt is left to
		/// other calculators.
		/// </summary>
		public override bool CanCalculate(SchedulerAnimationInfo prevAnimationInfo, SchedulerAnimationInfo currentAnimationInfo) {
			if (prevAnimationInfo.ViewType != currentAnimationInfo.ViewType)
				return false;
			return currentAnimationInfo.ViewType == SchedulerViewType.Gantt;
		}
		/// <summary>
		/// A null result means no effect is built for resource scrolling in Gantt.
		/// </summary>
		protected override AnimationEffect CalculateVisibleResourceIndexChangeAnimationEffect(SchedulerControl control, TimelineViewAnimationInfo previousInfo, TimelineViewAnimationInfo currentInfo, int direction) {
			return null;
		}
	}
	#endregion
}
