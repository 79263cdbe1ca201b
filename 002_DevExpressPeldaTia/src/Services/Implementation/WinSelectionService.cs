/*
 * A selection service built on the control's inner control that hands the creation of
 * set-selection commands to the currently active view.
 */
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia.Services.Implementation {
	public class WinSelectionService : SelectionService {
		SchedulerControl schedulerControl;
		public WinSelectionService(SchedulerControl control) : base(control.InnerControl) {
			this.schedulerControl = control;
		}
		public SchedulerControl SchedulerControl { get { return schedulerControl; } }
		protected internal override SetSelectionCommand CreateSetSelectionCommand(TimeInterval interval, Resource resource) {
			// ActiveView is read at call time, so the command that is created matches whichever
			// view is active when the selection is set.
			return schedulerControl.ActiveView.CreateSetSelectionCommand(schedulerControl.InnerControl, interval,  resource);
		}
	}
}
