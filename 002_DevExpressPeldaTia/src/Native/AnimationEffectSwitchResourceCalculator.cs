/*
 * Requests a simple fade whenever the grouping differs between the two snapshots.
 */
namespace DevExpress.PeldaTia.Native {
	using DevExpress.PeldaTia;

	#region AnimationEffectSwitchResourceCalculator
	public class AnimationEffectSwitchResourceCalculator : AnimationEffectSimpleFadeEffectCalculatorBase {
		/// <summary>
		/// Agenda-to-Agenda pairs are excluded even when GroupType changes. Every other pair,
		/// including a view switch, qualifies as soon as GroupType differs.
		/// </summary>
		public override bool CanCalculate(SchedulerAnimationInfo prevAnimationInfo, SchedulerAnimationInfo currentAnimationInfo) {
			if (currentAnimationInfo.ViewType == prevAnimationInfo.ViewType && prevAnimationInfo.ViewType == SchedulerViewType.Agenda)
				return false;
			return prevAnimationInfo.GroupType != currentAnimationInfo.GroupType;
		}
	}
	#endregion
}
