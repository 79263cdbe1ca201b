/*
 * Contracts of the scheduler's data layer. They cover typed storages of appointments, resources
 * and dependencies, bound to a data source through mappings; each storage has a public interface
 * and an Internal one with its events and loading methods. Alongside these are the factories that
 * create items, small service interfaces for storages and their clients, and event argument types.
 * The scheduler storage's internal contract answers interval and filter queries and relays item
 * changes as events of its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Utils;
using DevExpress.PeldaTia.Exchange;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia {
	#region Item storages
	/// <summary>A storage of one kind of persistent item, bound to a data source through mappings.</summary>
	public interface IPersistentObjectStorage<T> : IBatchUpdateable where T : IPersistentObject {
		bool AutoReload { get; set; }
		object DataSource { get; set; }
		string DataMember { get; set; }
		CustomFieldMappingCollectionBase<T> CustomFieldMappings { get; set; }
		/// <summary>
		/// The filter can be given as a string or as a CriteriaOperator from the DevExpress
		/// filtering library.
		/// </summary>
		string Filter { get; set; }
		CriteriaOperator FilterCriteria { get; set; }
		/// <summary>
		/// The new modifier hides the IsUpdateLocked member inherited from IBatchUpdateable, so a
		/// call through this interface binds to this declaration.
		/// </summary>
		new bool IsUpdateLocked { get; }
		/// <summary>
		/// Declared as NotificationCollection&lt;T&gt;. The appointment and dependency storages
		/// redeclare Items with narrower collection types.
		/// </summary>
		NotificationCollection<T> Items { get; }
		MappingInfoBase<T> Mappings { get; set; }
		ISchedulerStorageBase Storage { get; }
		void AppendBaseMappings(MappingCollection target);
		void CreateCustomFields(T obj);
		void ValidateDataSource();
	}
	/// <summary>
	/// Shares the IPersistentObject constraint of the public storage and gathers the events and
	/// load, commit and rollback steps of a storage.
	/// </summary>
	public interface IInternalPersistentObjectStorage<T> where T : IPersistentObject {
		MappingCollection ActualMappings { get; }
		DataManager<T> DataManager { get; }
		SchedulerFilterHelper FilterHelper { get; }
		bool IsDisposed { get; }
		bool IsLoading { get; }
		ISchedulerStorageBase Storage { get; }
		ISchedulerUnboundDataKeeper UnboundDataKeeper { get; }
		/// <summary>
		/// The arguments derive from CancelEventArgs, so a handler can set Cancel; the list change
		/// that prompted the event comes with its old and new indexes.
		/// </summary>
		event CancelListChangedEventHandler AutoReloading;
		event EventHandler BeforeDisposeAllObjects;
		event CollectionChangedEventHandler<T> BeforeItemsChanged;
		event EventHandler FilterChanged;
		/// <summary>
		/// Each -ing event in this list that takes cancel arguments is raised before the change and
		/// lets a handler set Cancel. The matching -ed events take plain arguments.
		/// </summary>
		event PersistentObjectStateChangingEventHandler InternalObjectChanging;
		event EventHandler MappingsChanged;
		event PersistentObjectEventHandler ObjectChanged;
		event PersistentObjectCancelEventHandler ObjectChanging;
		event EventHandler ObjectCollectionCleared;
		event EventHandler ObjectCollectionLoaded;
		event PersistentObjectEventHandler ObjectDeleted;
		event PersistentObjectCancelEventHandler ObjectDeleting;
		event PersistentObjectEventHandler ObjectInserted;
		event PersistentObjectCancelEventHandler ObjectInserting;
		/// <summary>
		/// Its arguments carry only the keepNonPersistentInformation flag, which has the same type
		/// as the flag taken by LoadObjects and RaiseReload.
		/// </summary>
		event PersistentObjectStorageReloadEventHandler Reload;
		void AppendCustomMappings();
		void AppendDefaultMappings(MappingCollection target);
		void AppendMappings(MappingCollection target);
		void BeginInit();
		void EndInit();
		/// <summary>
		/// Committing is split into separate calls for new and existing objects; only existing ones
		/// have a rollback.
		/// </summary>
		void CommitExistingObject(T obj);
		void CommitNewObject(T obj);
		void RollbackExistingObject(T obj);
		void LoadObjects(bool keepNonPersistentInformation);
		/// <summary>
		/// This variant takes a LoadObjectsCoreHandler in addition to the flag.
		/// </summary>
		void LoadObjectsCore(bool keepNonPersistentInformation, LoadObjectsCoreHandler handler);
		void RaiseReload(bool keepNonPersistentInformation);
		/// <summary>
		/// Takes a StringCollection for its errors and receives the fields and mappings to check.
		/// </summary>
		void ValidateDataSourceCore(StringCollection errors, DataFieldInfoCollection fields, MappingCollection mappings);
	}
	public interface IAppointmentStorageBase : IPersistentObjectStorage<Appointment> {
		/// <summary>
		/// Hides the base Items with the AppointmentCollection type, which adds GetAppointmentById
		/// and IsNewAppointment.
		/// </summary>
		new AppointmentCollection Items { get; }
		IAppointmentLabelStorage Labels { get; }
		IAppointmentStatusStorage Statuses { get; }
		void SetAppointmentFactory(IAppointmentFactory factory);
	}
	public interface IAppointmentStorage : IAppointmentStorageBase {
		bool CommitIdToDataSource { get; set; }
		/// <summary>
		/// Narrows the inherited Storage property to ISchedulerStorage.
		/// </summary>
		new ISchedulerStorage Storage { get; }
	}
	public interface IInternalAppointmentStorage {
		IAppointmentFactory AppointmentFactory { get; }
		event AppointmentsTransactionEventHandler AppointmentsTransactionCompleted;
		event EventHandler UIChanged;
		void AttachStorage(ISchedulerStorageBase storage);
		AppointmentBaseCollection GetAppointmentsExpandingPatterns(TimeInterval interval);
		/// <summary>
		/// Same as the overload above, plus a recurringOnly flag.
		/// </summary>
		AppointmentBaseCollection GetAppointmentsExpandingPatterns(TimeInterval interval, bool recurringOnly);
		bool RaiseLoadException(Exception exception);
	}
	public interface IResourceStorageBase : IPersistentObjectStorage<Resource> {
		ColorSavingType ColorSaving { get; set; }
		/// <summary>
		/// Installs the factory that this storage exposes internally as ResourceFactory.
		/// </summary>
		void SetResourceFactory(IResourceFactory factory);
	}
	public interface IResourceStorage : IResourceStorageBase {
		/// <summary>
		/// Compare ResourceCollection.GetResourceById, which returns ResourceBase.Empty rather than
		/// null for an unknown id.
		/// </summary>
		Resource GetResourceById(object resourceId);
	}
	public interface IInternalResourceStorage : IInternalPersistentObjectStorage<Resource> {
		IResourceFactory ResourceFactory { get; }
		string ResourcesTreeFilter { get; set; }
		ResourcesTreeColumnInfos ResourcesTreeSortedColumns { get; }
		event PersistentObjectEventHandler ResourceVisibilityChanged;
		event EventHandler SortedColumnsChanged;
		void AttachStorage(ISchedulerStorageBase storage);
	}
	public interface IAppointmentDependencyStorage : IPersistentObjectStorage<AppointmentDependency> {
		/// <summary>
		/// AppointmentDependencyCollection supplies Contains(parentId, dependentId) and
		/// GetAllDependenciesById, which have the same shapes as the two query methods of the
		/// internal dependency storage.
		/// </summary>
		new AppointmentDependencyCollection Items { get; }
		void SetAppointmentDependencyFactory(IAppointmentDependencyFactory factory);
	}
	public interface IInternalAppointmentDependencyStorage : IInternalPersistentObjectStorage<AppointmentDependency> {
		IAppointmentDependencyFactory DependencyFactory { get; }
		event EventHandler UIChanged;
		void AttachStorage(ISchedulerStorageBase storage);
		/// <summary>
		/// Has the shape of AppointmentDependencyCollection.Contains, where the pair is ordered
		/// parent first, then dependent.
		/// </summary>
		bool Contains(object id1, object id2);
		AppointmentDependencyBaseCollection GetAllDependenciesById(object id);
	}
	/// <summary>
	/// Add returns an int and Remove returns a bool, as in the familiar list and collection
	/// interfaces.
	/// </summary>
	public interface IStorageCollection<T> : IEnumerable<T> {
		int Add(T item);
		T GetById(object id);
		T GetByIndex(int index);
		int IndexOf(T item);
		bool Remove(T item);
	}
	public interface IAppointmentStatusStorage : IStorageCollection<IAppointmentStatus> {
		/// <summary>
		/// Three overloads: without an id, with an id, and with an id plus a menu caption.
		/// </summary>
		IAppointmentStatus CreateNewStatus(string displayName);
		IAppointmentStatus CreateNewStatus(object id, string displayName);
		IAppointmentStatus CreateNewStatus(object id, string displayName, string menuCaption);
		/// <summary>
		/// Looks up a status by its AppointmentStatusType instead of by id.
		/// </summary>
		IAppointmentStatus GetByType(AppointmentStatusType type);
	}
	public interface IAppointmentLabelStorage : IStorageCollection<IAppointmentLabel> {
	}
	#endregion
	#region Factories
	public interface IAppointmentFactory {
		/// <summary>
		/// The storages receive this factory through SetAppointmentFactory, and AppointmentType
		/// selects the kind of appointment to create.
		/// </summary>
		Appointment CreateAppointment(AppointmentType type);
	}
	public interface IResourceFactory {
		Resource CreateResource();
	}
	public interface IAppointmentDependencyFactory {
		AppointmentDependency CreateAppointmentDependency(object parentId, object dependentId);
		/// <summary>
		/// Same as the overload above, plus an explicit dependency type.
		/// </summary>
		AppointmentDependency CreateAppointmentDependency(object parentId, object dependentId, AppointmentDependencyType type);
	}
	#endregion
	#region Storage services
	public interface ISupportReminders {
		void TriggerAlerts();
		/// <summary>
		/// This overload takes the current time as an argument instead of leaving it to the
		/// implementation.
		/// </summary>
		void TriggerAlerts(DateTime currentTime);
	}
	/// <summary>A storage that converts times through its time zone engine (TimeZoneEngine comes with the storage contract).</summary>
	public interface ISupportTimeZoneEngine : IInternalSchedulerStorageBase {
		/// <summary>
		/// Extends IInternalSchedulerStorageBase, which declares TimeZoneEngine; this property adds
		/// a default time zone for appointments.
		/// </summary>
		TimeZoneInfo DefaultAppointmentTimeZone { get; set; }
	}
	public interface IForceSyncModeClient {
		/// <summary>
		/// Reports the mode that SetForceSyncMode and ResetForceSyncMode switch on and off.
		/// </summary>
		bool ForceSync { get; }
		void ResetForceSyncMode();
		void SetForceSyncMode();
	}
	/// <summary>Holds the values of unbound (not mapped) fields between reloads.</summary>
	public interface ISchedulerUnboundDataKeeper {
	}
	/// <summary>A control that shows a storage's data.</summary>
	public interface IStorageVisualClient {
		/// <summary>How many of the client's open batch updates another client of the storage opened.</summary>
		int SecondaryActiveBatchUpdateCount { get; set; }
	}
	public interface IFilteredComponentsProvider {
		/// <summary>
		/// Returns a non-generic ICollection, so callers cast the elements.
		/// </summary>
		ICollection GetFilteredComponents();
	}
	public interface IDisposeState {
		bool IsDisposed { get; }
	}
	#endregion
	#region Events
	/// <summary>
	/// Adds the list change type and the old and new indexes to CancelEventArgs; Cancel starts as
	/// false.
	/// </summary>
	public class CancelListChangedEventArgs : CancelEventArgs {
		public CancelListChangedEventArgs(ListChangedType listChangedType, int newIndex, int oldIndex) {
			ListChangedType = listChangedType;
			NewIndex = newIndex;
			OldIndex = oldIndex;
		}
		public int OldIndex { get; private set; }
		public ListChangedType ListChangedType { get; private set; }
		public int NewIndex { get; private set; }
	}
	public delegate void CancelListChangedEventHandler(object sender, CancelListChangedEventArgs e);
	public class PersistentObjectStorageReloadEventArgs : EventArgs {
		public PersistentObjectStorageReloadEventArgs(bool keepNonPersistentInformation) {
			KeepNonPersistentInformation = keepNonPersistentInformation;
		}
		/// <summary>
		/// Set once in the constructor and read-only afterwards.
		/// </summary>
		public bool KeepNonPersistentInformation { get; private set; }
	}
	public delegate void PersistentObjectStorageReloadEventHandler(object sender, PersistentObjectStorageReloadEventArgs e);
	/// <summary>
	/// Takes plain EventArgs, so a handler learns nothing beyond the sender.
	/// </summary>
	public delegate void AppointmentsTransactionEventHandler(object sender, EventArgs e);
	#endregion
	#region IInternalSchedulerStorageBase
	public interface IInternalSchedulerStorageBase {
		bool AppointmentCacheEnabled { get; set; }
		SchedulerStorageDeferredChanges DeferredChanges { get; }
		bool DesignModeProtected { get; }
		bool IsFetchHandled { get; }
		bool IsFilterAppointmentHandled { get; }
		/// <summary>
		/// Settable, unlike most flags in this contract.
		/// </summary>
		bool Reloaded { get; set; }
		ReminderEngine RemindersEngine { get; }
		/// <summary>
		/// Settable; ISupportTimeZoneEngine reaches the engine through this member.
		/// </summary>
		TimeZoneEngine TimeZoneEngine { get; set; }
		bool UnboundMode { get; }
		event EventHandler AfterFetchAppointments;
		event PropertyChangingEventHandler AppointmentPropertyChanging;
		event EventHandler BeforeDispose;
		event EventHandler BeforeInternalAppointmentCollectionDispose;
		event EventHandler InternalAppointmentCollectionCleared;
		event EventHandler InternalAppointmentCollectionLoaded;
		event EventHandler InternalAppointmentMappingsChanged;
		event EventHandler InternalAppointmentUIObjectsChanged;
		/// <summary>
		/// The Internal*Changed, Deleted and Inserted events use the plural handler type, matching
		/// the Raise* methods below that take whole collections.
		/// </summary>
		event PersistentObjectsEventHandler InternalAppointmentsChanged;
		event PersistentObjectsEventHandler InternalAppointmentsDeleted;
		event PersistentObjectsEventHandler InternalAppointmentsInserted;
		event EventHandler InternalDeferredNotifications;
		event PersistentObjectsEventHandler InternalDependenciesChanged;
		event PersistentObjectsEventHandler InternalDependenciesDeleted;
		event PersistentObjectsEventHandler InternalDependenciesInserted;
		event EventHandler InternalDependencyCollectionCleared;
		event EventHandler InternalDependencyCollectionLoaded;
		event EventHandler InternalDependencyMappingsChanged;
		event EventHandler InternalDependencyUIObjectsChanged;
		event ReminderEventHandler InternalReminderAlert;
		event EventHandler InternalResourceCollectionCleared;
		event EventHandler InternalResourceCollectionLoaded;
		event EventHandler InternalResourceMappingsChanged;
		event EventHandler InternalResourceSortedColumnsChange;
		event EventHandler InternalResourceVisibilityChanged;
		event PersistentObjectsEventHandler InternalResourcesChanged;
		event PersistentObjectsEventHandler InternalResourcesDeleted;
		event PersistentObjectsEventHandler InternalResourcesInserted;
		event EventHandler UpdateUI;
		void AfterAppointmentsLoaded();
		int CalcTotalAppointmentCountForExchange();
		IPredicate<Appointment> CreateAppointmentExternalFilter();
		IPredicate<Appointment> CreateAppointmentExternalFilterPredicate();
		IPredicate<OccurrenceInfo> CreateOccurrenceInfoExternalFilter();
		void FetchAppointments(TimeInterval interval, object callerObject);
		AppointmentDependencyBaseCollection FilterDependencies(AppointmentDependencyBaseCollection aptDependencies);
		/// <summary>
		/// Takes a CancellationToken so the caller can stop the search; findPrevApt chooses the
		/// search direction. The result is keyed by object.
		/// </summary>
		Dictionary<object, Appointment> FindNearestAppointmentInterval(TimeInterval searchInterval, string timeZoneId, AppointmentResourcesMatchFilter filter, bool findPrevApt, CancellationToken token);
		IList<DateTime> GetAppointmentDates(TimeInterval interval, object callerObject, AppointmentResourcesMatchFilter filter);
		/// <summary>
		/// sortResult lets a caller skip sorting when the order does not matter.
		/// </summary>
		AppointmentBaseCollection GetAppointments(TimeInterval interval, object callerObject, AppointmentResourcesMatchFilter filter, bool sortResult);
		/// <summary>
		/// A HashSet, so a client control appears at most once.
		/// </summary>
		HashSet<IStorageVisualClient> GetClientControls();
		AppointmentDependencyBaseCollection GetFilteredDependencies(TimeInterval interval, object callerObject);
		/// <summary>
		/// useResourcesTreeFilter chooses whether the resources tree filter applies;
		/// GetVisibleResources takes the same flag.
		/// </summary>
		ResourceBaseCollection GetFilteredResources(bool useResourcesTreeFilter);
		ResourceBaseCollection GetFilteredResourcesTree();
		AppointmentBaseCollection GetNonFilteredAppointments(TimeInterval interval, object callerObject);
		ResourceBaseCollection GetNonFilteredResourcesCore();
		AppointmentBaseCollection GetNonRecurringAppointments();
		ResourceBaseCollection GetVisibleFilteredResources();
		ResourceBaseCollection GetVisibleResources(bool useResourcesTreeFilter);
		bool IsDependencyIntersectsInterval(AppointmentDependency dependency, TimeInterval interval);
		bool IsDependencyValid(AppointmentDependency dependency);
		/// <summary>
		/// The On* methods have the sender-and-arguments shape of event handlers, matching the
		/// cancelable and auto-reload events of the item storages.
		/// </summary>
		void OnAppointmentChanging(object sender, PersistentObjectCancelEventArgs e);
		void OnAppointmentDeleting(object sender, PersistentObjectCancelEventArgs e);
		void OnAppointmentInserting(object sender, PersistentObjectCancelEventArgs e);
		void OnAppointmentPropertyChanging(object sender, PropertyChangingEventArgs e);
		void OnAppointmentsAutoReloading(object sender, CancelListChangedEventArgs e);
		void OnObjectBeforeChildDeleted(object sender, EventArgs e);
		void OnRemindersAlerted(object sender, ReminderEventArgs e);
		void OnResourceChanging(object sender, PersistentObjectCancelEventArgs e);
		void OnResourceDeleting(object sender, PersistentObjectCancelEventArgs e);
		void OnResourceInserting(object sender, PersistentObjectCancelEventArgs e);
		void OnResourcesAutoReloading(object sender, CancelListChangedEventArgs e);
		void RaiseAfterFetchAppointments();
		void RaiseAppointmentCollectionCleared();
		void RaiseAppointmentCollectionLoaded();
		void RaiseAppointmentsChanged(AppointmentBaseCollection appointments);
		void RaiseAppointmentsDeleted(AppointmentBaseCollection appointments);
		void RaiseAppointmentsInserted(AppointmentBaseCollection appointments);
		/// <summary>
		/// Each RaiseFilter* and RaiseFetchAppointments returns a bool to the caller.
		/// </summary>
		bool RaiseFetchAppointments(TimeInterval interval);
		bool RaiseFilterAppointment(Appointment apt);
		bool RaiseFilterDependency(AppointmentDependency dependency);
		bool RaiseFilterResource(Resource resource);
		void RaiseInternalResourceVisibilityChanged();
		void RaiseResourceCollectionCleared();
		void RaiseResourceCollectionLoaded();
		void RaiseResourcesChanged(ResourceBaseCollection resources);
		void RaiseResourcesDeleted(ResourceBaseCollection resources);
		void RaiseResourcesInserted(ResourceBaseCollection resources);
		void RecreateReminderTimer();
		/// <summary>
		/// Takes an InnerSchedulerControl, while GetClientControls returns IStorageVisualClient;
		/// UnregisterClientControl is the matching removal.
		/// </summary>
		void RegisterClientControl(InnerSchedulerControl innerControl);
		void SetAppointmentStorage(IAppointmentStorageBase appointmentStorage);
		void SetResourceStorage(IResourceStorageBase resourceStorage);
		void UnregisterClientControl(InnerSchedulerControl innerControl);
	}
	#endregion
}
