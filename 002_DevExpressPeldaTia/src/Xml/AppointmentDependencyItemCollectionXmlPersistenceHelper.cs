/*
 * Appointment dependency XML loading for data storage. The helper's CreateLoader hook returns a
 * loader whose LoadDependencies passes the storage's item collection to the base core routine.
 */
using System.Xml;
using DevExpress.Utils.Serializing;
using DevExpress.Xml;
using DevExpress.PeldaTia.Data;
namespace DevExpress.PeldaTia.Xml {
    public class AppointmentDependencyCollectionDataStorageXmlPersistenceHelper : AppointmentDependencyCollectionXmlPersistenceHelper {
	    public AppointmentDependencyCollectionDataStorageXmlPersistenceHelper(IAppointmentDependencyStorage storage)
            : base(storage) {
	    }
        /// <summary>
        /// Called by the base helper in place of its default loader, and receives the same provider
        /// and storage.
        /// </summary>
        protected override AppointmentDependencyCollectionLoader CreateLoader(IAppointmentDependencyLoaderProvider provider) {
            return new AppointmentDependencyItemCollectionLoader(provider, Storage);
        }
    }
    public class AppointmentDependencyItemCollectionLoader : AppointmentDependencyCollectionLoader {
        public AppointmentDependencyItemCollectionLoader(IAppointmentDependencyLoaderProvider provider, IAppointmentDependencyStorage storage)
            : base(provider, storage) {
        }
        /// <summary>
        /// Loads into the storage's own Items collection rather than a separate list.
        /// </summary>
        public override void LoadDependencies() {
            LoadAppointmentDependenciesCore(Storage.Items);
        }
    }
}
