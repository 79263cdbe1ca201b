/*
 * Extends IInternalSchedulerStorageBase with bool-returning raise methods for preparing
 * appointment and resource filter columns, a settable ForceFetch flag, and a method that clears
 * the occurrence cache.
 */
using DevExpress.PeldaTia.Internal;

namespace DevExpress.PeldaTia.Internal {
	#region IInternalSchedulerStorage
	public interface IInternalSchedulerStorage : IInternalSchedulerStorageBase {
		bool RaisePrepareAppointmentFilterColumn(DalratraEditors.Filtering.FilterColumn filterColumn);
		bool RaisePrepareResourceFilterColumn(DalratraEditors.Filtering.FilterColumn filterColumn);
		bool ForceFetch { get; set; }
		void ClearOccurrenceCache();
	}
	#endregion
}
