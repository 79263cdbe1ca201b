/*
 * Appointment XML loading for data-storage-backed storage. The persistence helper overrides two
 * factory hooks. It builds an item provider that reads one appointment per XML node index, and a
 * loader that sorts the appointments into the storage's items. The loader turns on the storage's
 * source-object batch mode for the whole load and gives each load a fresh recurrence cache.
 * Exception appointments get extra placement in the result collection.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using DevExpress.Utils.Serializing;
using DevExpress.Xml;
using System.Data.Common;
using DevExpress.PeldaTia.Data;
namespace DevExpress.PeldaTia.Xml {
    public class AppointmentCollectionDataStorageXmlPersistenceHelper : AppointmentCollectionXmlPersistenceHelper {
        public AppointmentCollectionDataStorageXmlPersistenceHelper(IAppointmentStorageBase storage)
            : base(storage) {
        }
        protected override AppointmentLoaderXmlProvider CreateProvider(DXXmlNodeCollection nodes) {
            return new AppointmentItemLoaderXmlProvider(nodes);
        }
        protected override AppointmentCollectionLoaderRecurrence CreateLoader(IAppointmentLoaderProvider provider) {
            return new AppointmentItemCollectionLoaderRecurrence(provider, Storage);
        }
    }
    public class AppointmentItemLoaderXmlProvider : AppointmentLoaderXmlProvider {
        public AppointmentItemLoaderXmlProvider(DXXmlNodeCollection items)
            : base(items) {
        }
        public override Appointment LoadAppointment(IAppointmentStorageBase storage, int objectIndex) {
            // A null node at this index gives null instead of an appointment.
            XmlNode aptNode = this.Items[objectIndex];
            if (aptNode == null)
                return null;
            return AppointmentXmlPersistenceHelper.ObjectFromXml(storage, aptNode);
        }
    }
    public class AppointmentItemCollectionLoaderRecurrence : AppointmentCollectionLoaderRecurrence {
        public AppointmentItemCollectionLoaderRecurrence(IAppointmentLoaderProvider provider, IAppointmentStorageBase storage)
            : base(provider, storage) {
        }
        public override void LoadAppointments() {
            AppointmentCollection manager = Storage.Items;
            // Assumes the storage is an AppointmentDataStorage; any other storage makes this cast
            // throw.
            AppointmentDataStorage appointmentDataStorage = (AppointmentDataStorage)Storage;
            // The finally block turns batch mode off again even if loading throws, so the storage
            // is never left in batch mode.
            try {
                appointmentDataStorage.SourceObjectManager.BatchMode = true;
                LoadAndSortOutAppointments(manager, new Dictionary<object, RecurrentAppointmentInfo>());
            } finally {
                appointmentDataStorage.SourceObjectManager.BatchMode = false;
            }
        }
        protected override void SortOutAppointment(Appointment apt, AppointmentBaseCollection resultAppointments, Dictionary<object, RecurrentAppointmentInfo> recurrentAptCache, int sourceIndex, bool replace) {
            // The base handling always runs first. Occurrences stop there, while non-occurrence
            // exceptions are then also put into the results at sourceIndex, honouring replace.
            base.SortOutAppointment(apt, resultAppointments, recurrentAptCache, sourceIndex, replace);
            if (apt.Type == AppointmentType.Occurrence)
                return;
            if (apt.IsException)
                PutAppointmentToCollection(apt, resultAppointments, sourceIndex, replace);
        }		
    }
}
