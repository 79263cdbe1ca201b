/*
 * Counts, per appointment, how many Begin calls are still open and records whether commits of the
 * original or pattern-original interval were requested. Either commit flag reads true only when
 * the count is zero or less. Tracker shares one state per appointment: Begin increments its count
 * and End decrements it, dropping the entry at zero, so a later Begin starts with cleared flags.
 */
using DevExpress.PeldaTia.Internal;
using System;
using System.Collections.Generic;
namespace DevExpress.PeldaTia.Internal
{
	class AppointmentPropertyDeferredCommitState
	{
		int Count { get; set; }
		bool canCommitOriginalInterval;
		bool canCommitPatternOriginalInterval;
		public bool CanCommitOriginalInterval => CanApplyChanges && canCommitOriginalInterval;
		public bool CanCommitPatternOriginalInterval => CanApplyChanges && canCommitPatternOriginalInterval;
		bool CanApplyChanges => Count <= 0;
		public void CommitPatternOriginalInterval() => canCommitPatternOriginalInterval = true;
		public void CommitOriginalInterval() => canCommitOriginalInterval = true;
		public class Tracker
		{
			readonly Dictionary<Appointment, AppointmentPropertyDeferredCommitState> states = new Dictionary<Appointment, AppointmentPropertyDeferredCommitState>();
			public AppointmentPropertyDeferredCommitState Begin(Appointment apt)
			{
				var state = states.GetOrAdd(apt, () => new AppointmentPropertyDeferredCommitState());
				state.Count++;
				return state;
			}
			public void End(Appointment apt)
			{
				// End without a matching Begin creates a state, takes its count to -1 and removes
				// it at once.
				var state = states.GetOrAdd(apt, () => new AppointmentPropertyDeferredCommitState());
				state.Count--;
				if (state.Count <= 0)
					states.Remove(apt);
			}
		}
	}
}
