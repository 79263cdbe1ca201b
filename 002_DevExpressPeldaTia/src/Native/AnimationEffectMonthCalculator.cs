/*
 * Chooses the transition between two Month view states. A layout change gets a whole-control
 * cross-fade. Any other change falls back to the week view calculation.
 */
namespace DevExpress.PeldaTia.Native {
    using DevExpress.Utils;
    using DevExpress.Utils.Drawing;
    using DevExpress.PeldaTia;

    #region AnimationEffectMonthCalculator
    public class AnimationEffectMonthCalculator : AnimationEffectWeekViewCalculator {
		public override bool CanCalculate(SchedulerAnimationInfo prevAnimationInfo, SchedulerAnimationInfo currentAnimationInfo) {
			if (prevAnimationInfo.ViewType != currentAnimationInfo.ViewType)
				return false;
			return currentAnimationInfo.ViewType == SchedulerViewType.Month;
		}
		public override AnimationEffect CalculateEffect(SchedulerControl control, SchedulerAnimationInfo prevAnimationInfo, SchedulerAnimationInfo currentAnimationInfo) {
			// When the active view allows scroll animation, this calculator yields no effect at
			// all, not even the fade.
			if (control.ActiveView.GetAllowScrollAnimation())
				return null;
			// These casts rely on CanCalculate having matched Month for both infos; any other info
			// type throws InvalidCastException.
			MonthViewAnimationInfo prevMonthViewAnimationInfo = (MonthViewAnimationInfo) prevAnimationInfo;
			MonthViewAnimationInfo currentMonthViewAnimationInfo = (MonthViewAnimationInfo) currentAnimationInfo;
			// Either change alters the grid of week rows or day columns, so the two snapshots are
			// faded as whole images instead of being handed to the base calculation.
			bool weekCountChanged = prevMonthViewAnimationInfo.WeekCount != currentMonthViewAnimationInfo.WeekCount;
			bool compressWeekendChanged = prevMonthViewAnimationInfo.CompressWeekend != currentMonthViewAnimationInfo.CompressWeekend;
			if (weekCountChanged || compressWeekendChanged)
				return new FadeEffect(control, prevAnimationInfo, currentAnimationInfo);
			// The base result is returned as is, and null still means no effect.
			AnimationEffect effect = base.CalculateEffect(control, prevAnimationInfo, currentAnimationInfo);
			if (effect != null)
				return effect;
			return null;
		}
	}
	#endregion
}
