/*
 * Changes how the final layout is recalculated while the scheduler is resized in async mode.
 * Outside that case, with instant layout updates on resize, or in the Timeline view, the base
 * calculation runs as usual. Otherwise appointment calculation is suppressed during it, and an
 * AppointmentViewInfosCalculated change is queued to run afterward.
 */
using System;
using System.Collections.Generic;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia.Internal {
	public class WinSchedulerControlChangeManager : SchedulerControlChangeManager {
		public WinSchedulerControlChangeManager(SchedulerControl scheduler, List<SchedulerControlChangeType> changeTypes, ChangeActions actions)
			: base(changeTypes, actions) {
			Scheduler = scheduler;
		}
		SchedulerControl Scheduler { get; set; }
		protected internal override ChangeActions RecalcFinalLayout() {
			if (!IsResizing || !Scheduler.GetActualUseAsyncMode() || Scheduler.OptionsBehavior.InstantLayoutUpdateOnResize) {
				return base.RecalcFinalLayout();
			}
			else {
				if (IsResizing && Scheduler.GetActualUseAsyncMode() && Scheduler.ActiveViewType == SchedulerViewType.Timeline)
					return base.RecalcFinalLayout();
				// The finally restores the flag even if the base call throws.
				Scheduler.ActiveView.SuppressCalculateAppointments = true;
				try {
					ChangeActions actions = base.RecalcFinalLayout();
					Scheduler.ActionQueue.EnqueueAction(new Action(ForceApplyChangesBoundsChanged));
					return actions;
				} finally {
					Scheduler.ActiveView.SuppressCalculateAppointments = false;
				}
			}
		}
		void ForceApplyChangesBoundsChanged() {
			Scheduler.ApplyChanges(SchedulerControlChangeType.AppointmentViewInfosCalculated);
		}
	}
}
