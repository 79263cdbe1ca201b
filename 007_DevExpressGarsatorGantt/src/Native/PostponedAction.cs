/*
 * Runs an action immediately, or, while shouldPostpone returns true, stores only the latest
 * argument so that DoIfPostponed can run it later exactly once.
 */
using System;
using DevExpress.Mvvm.Native;

namespace DevExpress.Garsator.Gantt.Native {
	sealed class PostponedAction<T> {
		readonly Action<T> action;
		readonly Func<bool> shouldPostpone;
		Option<T> postponed;
		
		public PostponedAction(Func<T> defaultData, Action<T> action, Func<bool> shouldPostpone) {
			this.action = action;
			this.shouldPostpone = shouldPostpone;
			this.defaultData = defaultData;
		}

		public void DoOrPostpone(Func<T, T> parameter) {
			// While postponing, the function overload builds on the pending argument, or on
			// defaultData if none is pending, so successive changes accumulate.
			if(shouldPostpone()) postponed = parameter(postponed.GetValueOrDefault(defaultData)).AsOption();
			else action(parameter(defaultData()));
		}
		public void DoOrPostpone(T parameter) {
			if(shouldPostpone()) postponed = parameter.AsOption();
			else action(parameter);
		}
		Func<T> defaultData;
		public void DoIfPostponed() {
			postponed.DoIfHasValue(parameter => {
				// Clears the pending value before running the action, so a postponement requested
				// during the action is kept for the next call.
				postponed = Option<T>.Empty;
				action(parameter);
			});
		}
	}
}
