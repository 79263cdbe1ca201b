/*
 * Coalesces repeated requests so at most one call of the action is queued on the dispatcher at
 * DataBind priority; the flag clears after the action runs, letting the next request queue again.
 */
using System;
using System.Windows.Threading;
namespace DevExpress.Garsator.Gantt.Native {
	class DispatcherAction {
		bool execute;
		readonly Action action;
		readonly Func<Dispatcher> getDispatcher;
		public DispatcherAction(Action action, Func<Dispatcher> getDispatcher) {
			this.action = action;
			this.getDispatcher = getDispatcher;
		}
		public void EnqueueAction() {
			if (execute)
				return;
			execute = true;
			getDispatcher().BeginInvoke(new Action(() => {
				action();
				execute = false;
			}), DispatcherPriority.DataBind);
		}
	}
}
