/*
 * Extends ISchedulerStorageBase with typed storages for appointments and resources, a label color
 * lookup and a way to assign an appointment id. It also declares events for reloaded resources and
 * for preparing appointment and resource filter columns.
 */
#region Using Directives

using System.Drawing;

using DevExpress.DalratraEditors.Filtering;
using DevExpress.PeldaTia.Native;
using DevExpress.Utils;
#endregion

namespace DevExpress.PeldaTia {
	using System.ComponentModel.Design;
	using System.Drawing.Design;
	using System.Windows.Forms.Design;
	using DevExpress.Utils.Design;
	using DevExpress.Utils.Controls;
	using DevExpress.PeldaTia.Native;
	using DevExpress.PeldaTia.Services;
	using DevExpress.PeldaTia.Design;
	using DevExpress.PeldaTia.Internal;
	using DevExpress.DalratraEditors.Controls;

	#region SchedulerIDataStorage
	public interface ISchedulerStorage : ISchedulerStorageBase {
		IAppointmentStorage Appointments { get; }
		IResourceStorage Resources { get; }
		/// <summary>Raised when the resources have been loaded from the data source anew.</summary>
		event System.EventHandler ResourceCollectionLoaded;
		/// <summary>
		/// Assigns the given id to the appointment. The id is typed as object, so any key type can
		/// be passed.
		/// </summary>
		void SetAppointmentId(Appointment apt, object id);
		Color GetLabelColor(object labelId);
		/// <summary>
		/// The appointment and resource filter events share one handler type, so a single method
		/// can handle both.
		/// </summary>
		event PrepareFilterColumnEventHandler PrepareAppointmentFilterColumn;
		event PrepareFilterColumnEventHandler PrepareResourceFilterColumn;
	}
	#endregion
}
