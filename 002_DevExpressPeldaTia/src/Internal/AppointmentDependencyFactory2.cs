/*
 * Builds appointment dependency items from a parent id and a dependent id, with an optional
 * dependency type. Both overloads explicitly set RowHandle to null on the new item before
 * returning it.
 */
namespace DevExpress.PeldaTia.Internal {
    #region AppointmentDependencyFactory2
    class AppointmentDependencyFactory2 : IAppointmentDependencyFactory {
        #region IAppointmentDependencyFactory
        public AppointmentDependency CreateAppointmentDependency(object parentId, object dependentId) {
            Implementations.AppointmentDependencyItem item = new Implementations.AppointmentDependencyItem(parentId, dependentId);
            // Both overloads clear RowHandle the same way, so a new dependency always starts with
            // a null row handle, whichever constructor is used.
            item.RowHandle = null;
            return item;
        }
        public AppointmentDependency CreateAppointmentDependency(object parentId, object dependentId, AppointmentDependencyType type) {
            Implementations.AppointmentDependencyItem item = new Implementations.AppointmentDependencyItem(parentId, dependentId, type);
            item.RowHandle = null;
            return item;
        }
        #endregion
    }
    #endregion
}
