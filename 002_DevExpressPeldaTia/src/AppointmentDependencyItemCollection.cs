/*
 * Two collection types that differ from their base collections only in the XML converter they
 * build. Each keeps the base constructors, and its CreateXmlConverter override binds a
 * StorageXmlConverter to the matching sub-storage of the owning storage. Dependencies use
 * Storage.AppointmentDependencies and appointments use Storage.Appointments, and each pairs it
 * with a persistence helper over that same sub-storage.
 */
using System.ComponentModel;
using System.Security.Permissions;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.PeldaTia;
using DevExpress.Utils.Serializing;
using DevExpress.PeldaTia.Xml;
namespace DevExpress.PeldaTia {
	#region AppointmentDependencyItemCollection
	public class AppointmentDependencyItemCollection : AppointmentDependencyCollection {
		[EditorBrowsable(EditorBrowsableState.Never)]
		public AppointmentDependencyItemCollection()
			: base() {
		}
		public AppointmentDependencyItemCollection(ISchedulerStorageBase storage)
			: base(storage) {
		}
		/// <summary>
		/// Passes the uniqueness provider type straight to the base collection; it is internal, so
		/// only code in this assembly can choose it.
		/// </summary>
		internal AppointmentDependencyItemCollection(DXCollectionUniquenessProviderType uniquenessProviderType)
			: base(uniquenessProviderType) {
		}
		#region Serialization
		protected internal override StorageXmlConverter<AppointmentDependency> CreateXmlConverter() {
			// The converter reads through the collection's Storage property, so the collection
			// must be attached to a storage before serialization, or this line throws.
			IAppointmentDependencyStorage storage = Storage.AppointmentDependencies;
			return new StorageXmlConverter<AppointmentDependency>(storage, new AppointmentDependencyCollectionDataStorageXmlPersistenceHelper(storage));
		}
		#endregion
	}
	#endregion
	#region AppointmentItemCollection
	public class AppointmentItemCollection : AppointmentCollection {
		[EditorBrowsable(EditorBrowsableState.Never)]
		public AppointmentItemCollection()
			: base() {
		}
		public AppointmentItemCollection(ISchedulerStorageBase storage)
			: base(storage) {
		}
		#region Serialization
		protected internal override StorageXmlConverter<Appointment> CreateXmlConverter() {
			// Same pattern as the dependency collection, but the converter and its helper share
			// the appointment storage.
			IAppointmentStorageBase storage = Storage.Appointments;
			return new StorageXmlConverter<Appointment>(storage, new AppointmentCollectionDataStorageXmlPersistenceHelper(storage));
		}
		#endregion
	}
	#endregion
}
