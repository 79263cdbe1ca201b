/*
 * Picks the comparer that orders appointments during layout, for the ordinary views and for the
 * week view. A comparer returned by GetExternalAppointmentComparer takes priority and is wrapped.
 * Otherwise the comparer breaks ties by each item's position in the storage's Items collection,
 * using the storage the provider got at construction.
 */
using System;
using System.Collections.Generic;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia;
using System.ComponentModel.Design;
namespace DevExpress.PeldaTia.Internal {
    #region AppointmentItemComparerProvider
    internal class AppointmentItemComparerProvider : AppointmentComparerProvider {
        AppointmentDataStorage storage;
        public AppointmentItemComparerProvider(IServiceProvider provider, AppointmentDataStorage aptStorage)
            : base(provider) {
            this.storage = aptStorage;
        }
        /// <summary>
        /// Ignores any external comparer and always returns the comparer based on storage position.
        /// </summary>
        public static AppointmentBaseComparer CreateDefaultAppointmentComparer(AppointmentDataStorage storage) {
            return new AppointmentItemTimeIntervalComparer(storage);
        }
        public override AppointmentBaseComparer CreateAppointmentComparer() {
            // A non-null external comparer wins, so storage order is used only when none is
            // supplied.
            IComparer<Appointment> externalComparer = GetExternalAppointmentComparer();
            if (externalComparer != null)
                return new ExternalAppointmentTimeIntervalComparer(externalComparer);
            return new AppointmentItemTimeIntervalComparer(storage);
        }
        public override AppointmentBaseComparer CreateWeekViewAppointmentComparer() {
            IComparer<Appointment> externalComparer = GetExternalAppointmentComparer();
            if (externalComparer != null)
                return new ExternalWeekViewAppointmentComparer(externalComparer);
            return new WeekViewAppointmentItemComparer(storage);
        }
    }
    #endregion
    #region AppointmentItemTimeIntervalComparer
    class AppointmentItemTimeIntervalComparer : AppointmentTimeIntervalComparer {
        AppointmentDataStorage storage;
        public AppointmentItemTimeIntervalComparer(AppointmentDataStorage storage) {
            this.storage = storage;
        }
        /// <summary>
        /// When both arguments are AppointmentItem instances, they are ordered by their indexes in
        /// storage.Items. For example, items at indexes 2 and 5 compare as 2 against 5. A null on
        /// either side goes to the base comparison. A non-null appointment of another type makes
        /// the direct cast throw InvalidCastException.
        /// </summary>
        protected internal override int CompareAppointmentHandles(Appointment aptX, Appointment aptY) {
            Implementations.AppointmentItem itemX = (Implementations.AppointmentItem)aptX;
            Implementations.AppointmentItem itemY = (Implementations.AppointmentItem)aptY;
            if (itemX != null && itemY != null) {
                int x = storage.Items.IndexOf(itemX);
                int y = storage.Items.IndexOf(itemY);
                return CompareHandlersAsInt(x, y);
            }
            return base.CompareAppointmentHandles(aptX, aptY);
        }
    }
    #endregion
}
