/*
 * Declares the storage contract the inner scheduler control works against: the appointment,
 * resource and dependency stores, mode flags, factories for new items, and column-level value
 * access for persistent objects.
 */
using System;
namespace DevExpress.PeldaTia {
	/// <summary>What every scheduler storage offers its appointments and clients.</summary>
	public interface ISchedulerStorageBase {
		IAppointmentStorageBase Appointments { get; }
		IResourceStorageBase Resources { get; }
		IAppointmentDependencyStorage AppointmentDependencies { get; }
		bool ResourceSharing { get; }
		bool RemindersEnabled { get; }
		bool UnboundMode { get; }
		bool IsUpdateLocked { get; }
		/// <summary>
		/// InnerSchedulerControl calls this with an interval already converted from client time,
		/// passing itself as the caller.
		/// </summary>
		AppointmentBaseCollection GetAppointmentsCore(TimeInterval interval, object callerObject);
		void SetAppointmentFactory(IAppointmentFactory factory);
		void SetResourceFactory(IResourceFactory factory);
		void SetAppointmentDependencyFactory(IAppointmentDependencyFactory factory);
		object GetObjectValue(IPersistentObject obj, string columnName);
		void SetObjectValue(IPersistentObject obj, string columnName, object val);
	}
}
