/*
 * Supplies the appointments that a layout context arranges. It converts the client interval to
 * storage time, builds a resource match filter and the context's comparer, then queries the
 * control's data storage. The query used depends on whether DataStorage is a SchedulerStorage or a
 * SchedulerDataStorage, and only the second receives a cancellation token. With no storage, an
 * empty collection is returned. Of the other virtual hooks, only ClearOccurrenceCache acts here.
 */
using System.Collections.Generic;
using System.Threading;
using DevExpress.Utils;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia.Internal {
    #region LayoutContextDataHelper
    public class LayoutContextDataHelper {
        private readonly LayoutContextBase layoutContext;
        public LayoutContextDataHelper(LayoutContextBase layoutContext) {
            this.layoutContext = layoutContext;
        }
        protected LayoutContextBase LayoutContext { get { return layoutContext; } }
        /// <summary>
        /// The filter is built from the visibleResources passed in. The token reaches only the
        /// SchedulerDataStorage query.
        /// </summary>
        public virtual IEnumerable<Appointment> GetAppointments(TimeInterval clientInterval, ResourceBaseCollection visibleResources, CancellationToken token) {
            if (LayoutContext.Control.DataStorage == null)
                return new AppointmentBaseCollection();
            AppointmentResourcesMatchFilter appointmentResourcesFilter = LayoutContext.Control.InnerControl.CreateAppointmentResourcesMatchFilter(visibleResources);
            // The storage is queried in its own time, so the client interval is converted first.
            TimeInterval serverInterval = LayoutContext.Control.TimeZoneHelper.FromClientTime(clientInterval);
            AppointmentBaseComparer comparer = LayoutContext.CreateAppointmentComparer();
            // SchedulerStorage is tested first, so its query is taken whenever DataStorage is of
            // that type.
            SchedulerStorage storage = LayoutContext.Control.DataStorage as SchedulerStorage;
            if (storage != null)
                return storage.GetAppointmentsForLayoutContext(serverInterval, LayoutContext.Control, appointmentResourcesFilter, comparer);
            SchedulerDataStorage dataStorage = LayoutContext.Control.DataStorage;
            if (dataStorage != null)
                return dataStorage.GetAppointmentsForLayoutContext(serverInterval, LayoutContext.Control, appointmentResourcesFilter, comparer, token);
            return new AppointmentBaseCollection();
        }
        /// <summary>
        /// The filter here comes from the view's VisibleResources. The SchedulerDataStorage query
        /// gets a new CancellationToken, which is never canceled, so this overload cannot be
        /// stopped early.
        /// </summary>
        public virtual IEnumerable<Appointment> GetAppointments(TimeInterval clientInterval, HashSet<IntervalResource> intervalResources) {
            if (LayoutContext.Control.DataStorage == null)
                return new AppointmentBaseCollection();
            AppointmentResourcesMatchFilter appointmentResourcesFilter = LayoutContext.Control.InnerControl.CreateAppointmentResourcesMatchFilter(LayoutContext.View.VisibleResources);
            TimeInterval serverInterval = LayoutContext.Control.TimeZoneHelper.FromClientTime(clientInterval);
            AppointmentBaseComparer comparer = LayoutContext.CreateAppointmentComparer();
            SchedulerStorage storage = LayoutContext.Control.DataStorage as SchedulerStorage;
            if (storage != null)
                return storage.GetAppointmentsForLayoutContext(serverInterval, LayoutContext.Control, appointmentResourcesFilter, comparer);
            SchedulerDataStorage dataStorage = LayoutContext.Control.DataStorage;
            if (dataStorage != null)
                return dataStorage.GetAppointmentsForLayoutContext(serverInterval, LayoutContext.Control, appointmentResourcesFilter, comparer, new CancellationToken());
            return new AppointmentBaseCollection();
        }
        /// <summary>
        /// These hooks do nothing here, and subclasses may override them.
        /// </summary>
        public virtual void SynchronizeStorageAppointments() { }
        public virtual void DisposeAppointments(AppointmentBaseCollection appointments) { }
        public virtual void CancelAppointmentQuery(TimeInterval interval) { }

        /// <summary>
        /// Without a data storage there is no cache to clear.
        /// </summary>
        public virtual void ClearOccurrenceCache() {
            IInternalSchedulerStorage storage = LayoutContext.Control.DataStorage;
            if (storage == null)
                return;
            storage.ClearOccurrenceCache();
        }
    }
    #endregion
}
