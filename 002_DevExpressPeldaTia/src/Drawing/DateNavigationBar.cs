/*
 * Works out, for each resource, whether the scheduler shows previous/next appointment navigation
 * buttons and which appointment intervals they jump to. CalculatePreliminary builds one pair per
 * resource from the criteria calculator with an empty appointment list, carrying over visibility
 * and intervals from an earlier result when one is given. Calculate then uses the visible layout
 * appointments to compute target pairs and writes visibility and intervals back into those
 * preliminary pairs in place, returning the same collection. Cancellation stops the update early
 * and returns the preliminary collection as it stands.
 */
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Localization;
using DevExpress.PeldaTia.Native;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace DevExpress.PeldaTia.Drawing {
	public class WinNavigationButtonCalculator : NavigationButtonCalculator {
		/// <summary>
		/// The base receives the inner control and its active view, while the given view info's
		/// View supplies layout appointments and grouping below.
		/// </summary>
		public WinNavigationButtonCalculator(SchedulerControl control, SchedulerViewInfoBase viewInfo) : base(control.InnerControl, control.InnerControl.ActiveView) {
			this.Control = control;
			this.ViewInfo = viewInfo;
		}
		protected internal SchedulerControl Control { get; }
		protected internal SchedulerViewInfoBase ViewInfo { get; }
		internal PrevNextAppointmentIntervalPairCollection CalculatePreliminary(PrevNextAppointmentIntervalPairCollection prevResult) {
			if (!CanShowNavigationButtons())
				return null;
			NavigationButtonsDataCriteriaCalculator criteriaCalculator = CreateCriteriaCalculator();
			ResourcePredicatePairCollection pairs = criteriaCalculator.Calculate(View.VisibleResources, View.FilteredResources, new AppointmentBaseCollection(), NavigationButtonVisibility.Always);
			PrevNextAppointmentIntervalPairCollection preliminaryResult = new PrevNextAppointmentIntervalPairCollection();
			foreach (ResourceAppointmentsPredicatePair pair in pairs) {
				// Pairs are matched by resource; with no earlier result or no match, intervals
				// start null and visibility is true only when the mode is Always.
				var prevPair = prevResult?.Find(x => x.Resource == pair.Resource);
				PrevNextAppointmentIntervalPair preliminaryPair = new PrevNextAppointmentIntervalPair(pair.Resource, prevPair?.PrevAppointmentInterval, prevPair?.NextAppointmentInterval) {
					PrevVisible = prevPair?.PrevVisible ?? CalculateActualNavigationButtonVisibility() == NavigationButtonVisibility.Always,
					NextVisible = prevPair?.NextVisible ?? CalculateActualNavigationButtonVisibility() == NavigationButtonVisibility.Always
				};
				preliminaryResult.Add(preliminaryPair);
			}
			return preliminaryResult;
		}
		public override PrevNextAppointmentIntervalPairCollection Calculate(PrevNextAppointmentIntervalPairCollection preliminaryResult, System.Threading.CancellationToken token) {
			if (!CanShowNavigationButtons())
				return preliminaryResult;
			AppointmentBaseCollection visibleAppointments = GetVisibleAppointments();
			NavigationButtonsDataCriteriaCalculator criteriaCalculator = CreateCriteriaCalculator();
			NavigationButtonVisibility navigationButtonVisibility = CalculateActualNavigationButtonVisibility();
			ResourcePredicatePairCollection pairs = criteriaCalculator.Calculate(View.VisibleResources, View.FilteredResources, visibleAppointments, navigationButtonVisibility);
			PrevNextAppointmentIntervalPairCollection targetPairs;
			// With no criteria pairs, every preliminary pair is hidden whatever the visibility
			// mode.
			if (pairs.Count <= 0) {
				foreach (PrevNextAppointmentIntervalPair pair in preliminaryResult) {
					if (token.IsCancellationRequested)
						break;
					pair.PrevVisible = false;
					pair.NextVisible = false;
				}
				return preliminaryResult;
			}
			targetPairs = CalculatePairs(pairs, token);
			// Cancellation during CalculatePairs leaves the preliminary pairs untouched.
			if (token.IsCancellationRequested)
				return preliminaryResult;
			foreach (PrevNextAppointmentIntervalPair pair in preliminaryResult) {
				if (token.IsCancellationRequested)
					return preliminaryResult;
				var otherPair = targetPairs?.Find(x => x.Resource == pair.Resource);
				// Never hides both buttons and Always shows both; any other mode shows a button
				// only if a matched target interval exists, e.g. a prev interval and null next
				// gives Prev shown, Next hidden.
				NavigationButtonVisibility navigationButtonVisibilityCurrent = CalculateActualNavigationButtonVisibility();
				if (navigationButtonVisibilityCurrent == NavigationButtonVisibility.Never) {
					pair.PrevVisible = false;
					pair.NextVisible = false;
				}
				else if (navigationButtonVisibilityCurrent == NavigationButtonVisibility.Always) {
					pair.PrevVisible = true;
					pair.NextVisible = true;
				}
				else {
					pair.PrevVisible = otherPair?.PrevAppointmentInterval != null;
					pair.NextVisible = otherPair?.NextAppointmentInterval != null;
				}
				// Intervals are overwritten in every mode and become null when no target pair
				// matches the resource.
				pair.NextAppointmentInterval = otherPair?.NextAppointmentInterval;
				pair.PrevAppointmentInterval = otherPair?.PrevAppointmentInterval;
			}
			return preliminaryResult;
		}
		protected internal override bool CanShowNavigationButtons() {
			if (base.CanShowNavigationButtons()) return true;
			return false;
		}
		protected internal override AppointmentBaseCollection GetVisibleAppointments() {
			// All layout appointments are filtered through the control's appointment change helper
			// before use.
			return Control.AppointmentChangeHelper.GetActualVisibleAppointments(ViewInfo.View.LayoutContext.GetAllAppointments());
		}
		protected internal override bool UseGroupByNoneCriteriaCalculator() {
			SchedulerViewBase view = ViewInfo.View;
			// The group-by-none criteria calculator is chosen only when the view's actual grouping
			// is None.
			return view.ActualGroupType == SchedulerGroupType.None;
		}
		protected override int GetAppointmentsCount() {
			SchedulerViewBase view = ViewInfo.View;
			// Counts every layout appointment, without the change-helper filtering that
			// GetVisibleAppointments applies.
			return view.LayoutContext.GetAllAppointments().Count;
		}
	}
}
