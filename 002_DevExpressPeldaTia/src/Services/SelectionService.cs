/*
 * Changes the control's selected interval and resource by building a SetSelectionCommand and
 * executing it at once. A subclass can supply a different command through the virtual factory
 * method.
 */
namespace DevExpress.PeldaTia.Services {
	/// <summary>Selects cells of the control through the set-selection command it creates.</summary>
	public class SelectionService {
		readonly InnerSchedulerControl control;
		public SelectionService(InnerSchedulerControl control) {
			this.control = control;
		}
		public InnerSchedulerControl Control { get { return control; } }
		public void SetSelection(TimeInterval interval, Resource resource) {
			CreateSetSelectionCommand(interval, resource).Execute();
		}
		/// <summary>
		/// Runs on every SetSelection, so each call executes a newly created command.
		/// </summary>
		protected internal virtual SetSelectionCommand CreateSetSelectionCommand(TimeInterval interval, Resource resource) {
			return new SetSelectionCommand(control, interval, resource);
		}
	}
}
