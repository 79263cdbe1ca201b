/*
 * Carries the appointment dependency for a dependency form event, along with the command source
 * and a read-only flag. These sit on top of the form-result properties inherited from
 * ShowFormEventArgs.
 */
using DevExpress.Utils.Commands;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia {
	using System.Windows.Forms;
	public class AppointmentDependencyFormEventArgs : ShowFormEventArgs {
		AppointmentDependency dep;
		bool readOnly;
		CommandSourceType commandSourceType;
		/// <summary>
		/// The public constructor uses CommandSourceType.Unknown and leaves the form editable.
		/// </summary>
		public AppointmentDependencyFormEventArgs(AppointmentDependency dependency)
			: this(dependency, CommandSourceType.Unknown, false) {
		}
		protected internal AppointmentDependencyFormEventArgs(AppointmentDependency dep, CommandSourceType commandSourceType, bool readOnly) {
			// A null dependency goes to Exceptions.ThrowArgumentException before any field is set.
			if (dep == null)
				Exceptions.ThrowArgumentException("dep", dep);
			this.dep = dep;
			this.commandSourceType = commandSourceType;
			this.readOnly = readOnly;
		}
		public AppointmentDependency AppointmentDependency {
			get {
				return dep;
			}
		}
		public CommandSourceType CommandSourceType {
			get {
				return commandSourceType;
			}
		}
		public bool ReadOnly { get { return readOnly; } }
	}
}
