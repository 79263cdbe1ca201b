/*
 * Acts as a designer-placeable component that owns five sub-storages (appointments, resources,
 * labels, statuses and dependencies) and connects them to the controls that read scheduling data.
 * The sub-storages call back into the internal On... methods when items change. Those methods
 * raise the public events, then route an internal notification through ActionQueue: via Batch when
 * forceSync is set, via EnqueueAction otherwise. Reads such as GetAppointments resolve a time zone
 * for the caller and an optional predicate built from the Filter string and the FilterAppointment
 * event. A smart-fetch check remembers the last fetched interval to decide whether
 * FetchAppointments is raised again, and reminder alerts from RemindersController reach both
 * public and internal handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using DevExpress.Utils;
using DevExpress.Utils.Design;
using DevExpress.Utils.Serializing;
using DevExpress.DalratraEditors.Filtering;
using DevExpress.PeldaTia.Exchange;
using DevExpress.PeldaTia.iCalendar;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Outlook;
using DevExpress.PeldaTia.VCalendar;
namespace DevExpress.PeldaTia {
	[
	DXToolboxItem(true),
	ToolboxTabName("DX.22.1: Scheduling"),
	ToolboxBitmap(typeof(SchedulerDataStorage), "Bitmaps256.SchedulerStorage.bmp"),
	Designer("DevExpress.PeldaTia.Design.SchedulerDataStorageDesigner," + "DevExpress.PeldaTia.v22.1.Design", typeof(IDesigner)),
	]
	public class SchedulerDataStorage : Component, ISchedulerStorage, ISchedulerStorageBase, IBatchUpdateable, ISupportReminders, ISupportTimeZoneEngine, IDisposable, IDisposeState, IInternalSchedulerStorage, IInternalSchedulerStorageBase, IFilteredComponentsProvider, ISupportInitialize, IForceSyncModeClient {
		#region Fields
		/// <summary>
		/// Sub-storages created in the constructor. Each is given this instance so it can call back
		/// the internal On... notification methods further down. Dispose disposes all five and then
		/// sets them to null.
		/// </summary>
		private AppointmentDataStorage appointmentStorage;
		private ResourceDataStorage resourceStorage;
		private AppointmentLabelDataStorage labelStorage;
		private AppointmentStatusDataStorage statusStorage;
		private AppointmentDependencyDataStorage dependencyStorage;
		/// <summary>
		/// Handed out through IBatchUpdateable.BatchUpdateHelper. It wraps a
		/// DummyBatchUpdateHandler, which matches the empty IBatchUpdateable methods at the end of
		/// the class.
		/// </summary>
		readonly BatchUpdateHelper dummyUpdateHelper;
		/// <summary>
		/// Held locked while FetchAppointments handlers run (see RaiseFetchAppointments).
		/// OnResourceChanged and OnResourceInserted skip the internal resource-loaded notification
		/// while it is locked. As a result, resources that a fetch handler adds or edits do not
		/// queue that notification from inside the handler.
		/// </summary>
		readonly SchedulerLocker changeResourceNotificationLocker = new SchedulerLocker();
		/// <summary>
		/// Holds the appointments whose AppointmentsInserted event is being raised at the moment.
		/// OnAppointmentChanged consults it to decide whether a change that arrives during that
		/// event is reported publicly.
		/// </summary>
		HashSet<Appointment> appointmentInsertingInProgress = new HashSet<Appointment>();
		/// <summary>
		/// Inner controls registered through RegisterClientControl. Dispose sets this to null, and
		/// UnregisterClientControl checks for that.
		/// </summary>
		HashSet<IStorageVisualClient> clientControls;
		/// <summary>
		/// The id last stored by the TimeZoneId setter, or null when none was set or the lookup
		/// failed. ShouldSerializeTimeZoneId reads it, while the TimeZoneId getter reports the
		/// engine's operation zone instead.
		/// </summary>
		string timeZoneId = null;
		/// <summary>
		/// Copy of the interval that CanFetchAppointments last let through. It stays null until the
		/// first check with smart fetch on, and that first check returns true.
		/// </summary>
		TimeInterval lastFetchInterval = null; 
		/// <summary>
		/// When true, EnqueueOrRunAction passes notifications to ActionQueue.Batch instead of
		/// EnqueueAction. The timer-less constructor sets it, and the IForceSyncModeClient members
		/// toggle it.
		/// </summary>
		bool forceSync;
		/// <summary>
		/// Backing delegate for the FilterResource event. It is explicit so that subscriptions can
		/// tell the resource storage whether any filter handler is attached, and so that
		/// RaiseFilterResource can invoke it.
		/// </summary>
		PersistentObjectCancelEventHandler filterResource;
		#endregion
		/// <summary>
		/// Creates the storage with reminder timers enabled.
		/// </summary>
		public SchedulerDataStorage()
			: this(true) {
		}
		/// <summary>
		/// The appointment storage must exist before RemindersController, which receives it.
		/// RemindersController in turn must exist before SubscribeRemindersControllerEvents, the
		/// EnableReminders setter and RemindersCheckInterval, because all three read it.
		/// </summary>
		internal SchedulerDataStorage(bool enableTimers) {
			appointmentStorage = new AppointmentDataStorage(this);
			RemindersController = new RemindersController(appointmentStorage, enableTimers);
			// Without timers the storage starts in forced-sync mode, so EnqueueOrRunAction uses
			// ActionQueue.Batch from the start.
			if (!enableTimers)
				forceSync = true;
			resourceStorage = new ResourceDataStorage(this);
			labelStorage = new AppointmentLabelDataStorage(this);
			statusStorage = new AppointmentStatusDataStorage(this);
			dependencyStorage = new AppointmentDependencyDataStorage(this);
			ActionQueue = new ActionQueue();
			TimeZoneEngine = new TimeZoneEngine();
			dummyUpdateHelper = new BatchUpdateHelper(new DummyBatchUpdateHandler());
			clientControls = new HashSet<IStorageVisualClient>();
			// The subscription happens here directly. The EnableReminders setter below returns
			// without subscribing when the controller already reports the requested value.
			SubscribeRemindersControllerEvents();
			EnableReminders = true;
			EnableSmartFetch = true;
			FetchOnVisibleResourcesChanged = true;
			EnableTimeZones = true;
			RemindersCheckInterval = RemindersController.DefaultCheckInterval;
		}
		/// <summary>
		/// Registers the new storage in the given designer container. A null container is skipped,
		/// and the storage is still built with timers on.
		/// </summary>
		public SchedulerDataStorage(IContainer components)
			: this() {
			if (components != null)
				components.Add(this);
		}
		/// <summary>
		/// Factory for a storage whose reminders controller is built with timers off and whose
		/// notifications start in forced-sync mode.
		/// </summary>
		public static SchedulerDataStorage CreateWithoutTimers() {
			return new SchedulerDataStorage(false);
		}
		#region Events
		#region AppointmentsEvents
		/// <summary>
		/// The ...ing events are cancelable. Their Raise methods return false when a handler sets
		/// Cancel and true when no handler is attached. The plural ...ed events carry a one-item
		/// collection built by the On... methods below.
		/// </summary>
		public event PersistentObjectCancelEventHandler AppointmentInserting;
		public event PersistentObjectsEventHandler AppointmentsInserted;
		public event PersistentObjectCancelEventHandler AppointmentChanging;
		public event PersistentObjectsEventHandler AppointmentsChanged;
		public event PersistentObjectCancelEventHandler AppointmentDeleting;
		public event PersistentObjectsEventHandler AppointmentsDeleted;
		/// <summary>
		/// The AutoReloading events are raised with ListChangedType.Reset and both indices at -1. A
		/// handler that sets Cancel makes the Raise method return false.
		/// </summary>
		public event CancelListChangedEventHandler AppointmentCollectionAutoReloading;
		public event EventHandler AppointmentCollectionLoaded;
		public event EventHandler AppointmentCollectionCleared;
		#endregion
		#region ResourcesEvents
		public event PersistentObjectCancelEventHandler ResourceInserting;
		public event PersistentObjectsEventHandler ResourcesInserted;
		public event PersistentObjectCancelEventHandler ResourceChanging;
		public event PersistentObjectsEventHandler ResourcesChanged;
		public event PersistentObjectCancelEventHandler ResourceDeleting;
		public event PersistentObjectsEventHandler ResourcesDeleted;
		public event CancelListChangedEventHandler ResourceCollectionAutoReloading;
		public event EventHandler ResourceCollectionLoaded;
		public event EventHandler ResourceCollectionCleared;
		#endregion
		#region AppointmentDependenciesEvents
		public event PersistentObjectCancelEventHandler AppointmentDependencyInserting;
		public event PersistentObjectsEventHandler AppointmentDependenciesInserted;
		public event PersistentObjectCancelEventHandler AppointmentDependencyChanging;
		public event PersistentObjectsEventHandler AppointmentDependenciesChanged;
		public event PersistentObjectCancelEventHandler AppointmentDependencyDeleting;
		public event PersistentObjectsEventHandler AppointmentDependenciesDeleted;
		public event CancelListChangedEventHandler AppointmentDependencyCollectionAutoReloading;
		public event EventHandler AppointmentDependencyCollectionLoaded;
		public event EventHandler AppointmentDependencyCollectionCleared;
		#endregion
		/// <summary>
		/// Raised only from RaiseFetchAppointments and only when CanFetchAppointments agrees.
		/// CanFetchAppointments returns false while this event has no handlers.
		/// </summary>
		public event FetchAppointmentsEventHandler FetchAppointments;
		/// <summary>
		/// Attaching any handler makes CreateAppointmentExternalFilterPredicate build a predicate
		/// instead of returning null, so every appointment read is then filtered.
		/// </summary>
		public event PersistentObjectCancelEventHandler FilterAppointment;
		/// <summary>
		/// Every add reports true to the resource storage. A remove reports false only once the
		/// last handler is gone, so removing one of two handlers leaves the storage told that
		/// filtering is on.
		/// </summary>
		public event PersistentObjectCancelEventHandler FilterResource {
			add {
				filterResource += value;
				Resources.OnFilterEventChanged(true);
			}
			remove {
				filterResource -= value;
				if (filterResource == null)
					Resources.OnFilterEventChanged(false);
			}
		}
		/// <summary>
		/// When handled, CreateAppointmentDependencyExternalFilter adds an event-based predicate
		/// for it.
		/// </summary>
		public event PersistentObjectCancelEventHandler FilterDependency;
		/// <summary>
		/// Raised both from the protected RaiseFilterReminderAlert(Reminder) and from the reminders
		/// controller's FilterReminder event through OnFilterReminder.
		/// </summary>
		public event EventHandler<ReminderCancelEventArgs> FilterReminderAlert;
		public event ReminderEventHandler ReminderAlert;
		public event PrepareFilterColumnEventHandler PrepareAppointmentFilterColumn;
		public event PrepareFilterColumnEventHandler PrepareResourceFilterColumn;
		/// <summary>
		/// RaiseCreateSourceObject returns whatever a handler stores in SourceObject, or null when
		/// nobody handles it.
		/// </summary>
		public event EventHandler<CreateSourceObjectEventArgs> CreateSourceObject;
		/// <summary>
		/// Raised with the changed item, not the storage, as sender.
		/// </summary>
		public event PropertyChangedEventHandler ItemPropertyChanged;
		/// <summary>
		/// Internal notifications for inner controls, exposed through the explicit
		/// IInternalSchedulerStorageBase accessors below. Most of them are raised through
		/// EnqueueOrRunAction rather than directly.
		/// </summary>
		internal event EventHandler InternalAppointmentCollectionLoaded;
		internal event EventHandler InternalResourceCollectionLoaded;
		internal event EventHandler InternalResourceVisibilityChanged;
		internal event EventHandler InternalResourceSortedColumnsChanged;
		internal event EventHandler InternalDependencyCollectionLoaded;
		/// <summary>
		/// Raised at the start of Dispose(true), while the sub-storages are still alive.
		/// </summary>
		internal event EventHandler BeforeDispose;
		protected internal event ReminderEventHandler InternalReminderAlert;
		/// <summary>
		/// Raised by RaiseAppointmentPropertyChanging, with the appointment as sender, only after
		/// no public AppointmentChanging handler has cancelled.
		/// </summary>
		private event PropertyChangingEventHandler InternalAppointmentPropertyChanging;
		#endregion
		/// <summary>
		/// Interface events that this storage never raises get empty accessors, so subscribing to
		/// them is accepted and the handler is dropped. The accessors with bodies forward to the
		/// internal events declared above.
		/// </summary>
		event EventHandler IInternalSchedulerStorageBase.AfterFetchAppointments { add { } remove { } }
		event EventHandler IInternalSchedulerStorageBase.BeforeInternalAppointmentCollectionDispose { add { } remove { } }
		event EventHandler IInternalSchedulerStorageBase.InternalAppointmentCollectionCleared { add { } remove { } }
		event EventHandler IInternalSchedulerStorageBase.InternalAppointmentCollectionLoaded {
			add { InternalAppointmentCollectionLoaded += value; }
			remove { InternalAppointmentCollectionLoaded -= value; }
		}
		event PersistentObjectsEventHandler IInternalSchedulerStorageBase.InternalAppointmentsInserted { add { } remove { } }
		event PersistentObjectsEventHandler IInternalSchedulerStorageBase.InternalAppointmentsChanged { add { } remove { } }
		event PersistentObjectsEventHandler IInternalSchedulerStorageBase.InternalAppointmentsDeleted { add { } remove { } }
		event EventHandler IInternalSchedulerStorageBase.InternalResourceCollectionLoaded {
			add { InternalResourceCollectionLoaded += value; }
			remove { InternalResourceCollectionLoaded -= value; }
		}
		event EventHandler IInternalSchedulerStorageBase.InternalResourceCollectionCleared { add { } remove { } }
		event PersistentObjectsEventHandler IInternalSchedulerStorageBase.InternalResourcesInserted { add { } remove { } }
		event PersistentObjectsEventHandler IInternalSchedulerStorageBase.InternalResourcesChanged { add { } remove { } }
		event PersistentObjectsEventHandler IInternalSchedulerStorageBase.InternalResourcesDeleted { add { } remove { } }
		event EventHandler IInternalSchedulerStorageBase.InternalResourceVisibilityChanged {
			add { InternalResourceVisibilityChanged += value; }
			remove { InternalResourceVisibilityChanged -= value; }
		}
		event EventHandler IInternalSchedulerStorageBase.InternalDependencyCollectionLoaded {
			add { InternalDependencyCollectionLoaded += value; }
			remove { InternalDependencyCollectionLoaded -= value; }
		}
		event EventHandler IInternalSchedulerStorageBase.InternalDependencyCollectionCleared { add { } remove { } }
		event PersistentObjectsEventHandler IInternalSchedulerStorageBase.InternalDependenciesInserted { add { } remove { } }
		event PersistentObjectsEventHandler IInternalSchedulerStorageBase.InternalDependenciesChanged { add { } remove { } }
		event PersistentObjectsEventHandler IInternalSchedulerStorageBase.InternalDependenciesDeleted { add { } remove { } }
		event EventHandler IInternalSchedulerStorageBase.InternalAppointmentMappingsChanged { add { } remove { } }
		event EventHandler IInternalSchedulerStorageBase.InternalAppointmentUIObjectsChanged { add { } remove { } }
		event EventHandler IInternalSchedulerStorageBase.InternalResourceMappingsChanged { add { } remove { } }
		event EventHandler IInternalSchedulerStorageBase.InternalResourceSortedColumnsChange {
			add { InternalResourceSortedColumnsChanged += value; }
			remove { InternalResourceSortedColumnsChanged -= value; }
		}
		event EventHandler IInternalSchedulerStorageBase.InternalDependencyMappingsChanged { add { } remove { } }
		event EventHandler IInternalSchedulerStorageBase.InternalDependencyUIObjectsChanged { add { } remove { } }
		event EventHandler IInternalSchedulerStorageBase.InternalDeferredNotifications { add { } remove { } }
		event EventHandler IInternalSchedulerStorageBase.BeforeDispose {
			add { BeforeDispose += value; }
			remove { BeforeDispose -= value; }
		}
		event EventHandler IInternalSchedulerStorageBase.UpdateUI { add { } remove { } }
		event ReminderEventHandler IInternalSchedulerStorageBase.InternalReminderAlert {
			add { InternalReminderAlert += value; }
			remove { InternalReminderAlert -= value; }
		}
		event PropertyChangingEventHandler IInternalSchedulerStorageBase.AppointmentPropertyChanging {
			add { InternalAppointmentPropertyChanging += value; }
			remove { InternalAppointmentPropertyChanging -= value; }
		}
		#region Public methods
		/// <summary>
		/// Reduces the collection to its single Interval property before querying, so the result
		/// follows that one interval.
		/// </summary>
		public AppointmentBaseCollection GetAppointments(TimeIntervalCollection intervals) {
			return GetAppointments(intervals.Interval);
		}
		public AppointmentBaseCollection GetAppointments(DateTime start, DateTime end) {
			return GetAppointments(new TimeInterval(start, end));
		}
		/// <summary>
		/// Passes this as the caller. DetermineTimeZoneId therefore resolves to the storage's own
		/// TimeZoneId, and the external filter is applied.
		/// </summary>
		public AppointmentBaseCollection GetAppointments(TimeInterval interval) {
			return GetAppointmentsCore(interval, this);
		}
		/// <summary>
		/// The CreateAppointment overloads delegate to the appointment storage, which owns the
		/// appointment type and factory.
		/// </summary>
		public Appointment CreateAppointment(AppointmentType type) {
			return Appointments.CreateAppointment(type);
		}
		public Appointment CreateAppointment(AppointmentType type, DateTime start, DateTime end) {
			return Appointments.CreateAppointment(type, start, end);
		}
		public Appointment CreateAppointment(AppointmentType type, DateTime start, TimeSpan duration) {
			return Appointments.CreateAppointment(type, start, duration);
		}
		public Appointment CreateAppointment(AppointmentType type, DateTime start, DateTime end, string subject) {
			return Appointments.CreateAppointment(type, start, end, subject);
		}
		public Appointment CreateAppointment(AppointmentType type, DateTime start, TimeSpan duration, string subject) {
			return Appointments.CreateAppointment(type, start, duration, subject);
		}
		/// <summary>
		/// Resource and dependency creation likewise go to the sub-storage that owns the item type
		/// and its factory.
		/// </summary>
		public Resource CreateResource(object resourceId) {
			return Resources.CreateResource(resourceId);
		}
		public Resource CreateResource(object resourceId, string resourceCaption) {
			return Resources.CreateResource(resourceId, resourceCaption);
		}
		public AppointmentDependency CreateAppointmentDependency(object parentId, object dependentId) {
			return AppointmentDependencies.CreateAppointmentDependency(parentId, dependentId);
		}
		public AppointmentDependency CreateAppointmentDependency(object parentId, object dependentId, AppointmentDependencyType type) {
			return AppointmentDependencies.CreateAppointmentDependency(parentId, dependentId, type);
		}
		/// <summary>
		/// Each call returns a new exporter, synchronizer or importer bound to this storage.
		/// </summary>
		public AppointmentExporter CreateOutlookExporter() {
			return new OutlookExport(this);
		}
		public AppointmentExportSynchronizer CreateOutlookExportSynchronizer() {
			return new OutlookExportSynchronizer(this);
		}
		public AppointmentImporter CreateOutlookImporter() {
			return new OutlookImport(this);
		}
		public AppointmentImportSynchronizer CreateOutlookImportSynchronizer() {
			return new OutlookImportSynchronizer(this);
		}
		/// <summary>
		/// Always throws NotSupportedException.
		/// </summary>
		public Reminder CreateReminder(Appointment appointment) {
			throw new NotSupportedException();
		}
		/// <summary>
		/// FileMode.Create creates the file or overwrites an existing one. Other readers may open
		/// it during the write, and the using block closes the stream even when the export throws.
		/// </summary>
		public void ExportToICalendar(string path) {
			using (Stream stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read)) {
				ExportToICalendar(stream);
			}
		}
		/// <summary>
		/// Exports to a stream the caller owns; this method does not close it.
		/// </summary>
		public void ExportToICalendar(Stream stream) {
			iCalendarExporter exporter = new iCalendarExporter(this);
			if (exporter != null)
				exporter.Export(stream);
		}
		/// <summary>
		/// The exporter writes into a MemoryStream that is disposed as soon as Export returns and
		/// is not read back here.
		/// </summary>
		public void ExportToOutlook() {
			AppointmentExporter exporter = CreateOutlookExporter();
			if (exporter != null) {
				using (MemoryStream stream = new MemoryStream()) {
					exporter.Export(stream);
				}
			}
		}
		/// <summary>
		/// Same file handling as ExportToICalendar, with the vCalendar exporter.
		/// </summary>
		public void ExportToVCalendar(string path) {
			using (Stream stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read)) {
				ExportToVCalendar(stream);
			}
		}
		public void ExportToVCalendar(Stream stream) {
			VCalendarExporter exporter = new VCalendarExporter(this);
			if (exporter != null)
				exporter.Export(stream);
		}
		/// <summary>
		/// FileMode.Open throws when the file does not exist. FileShare.Read lets other readers
		/// open it at the same time.
		/// </summary>
		public void ImportFromICalendar(string path) {
			using (Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
				ImportFromICalendar(stream);
			}
		}
		public void ImportFromICalendar(Stream stream) {
			iCalendarImporter importer = new iCalendarImporter(this);
			if (importer != null)
				importer.Import(stream);
		}
		/// <summary>
		/// As in ExportToOutlook, the MemoryStream given to Import starts empty and is disposed
		/// right after the call.
		/// </summary>
		public void ImportFromOutlook() {
			AppointmentImporter importer = CreateOutlookImporter();
			if (importer != null) {
				using (MemoryStream stream = new MemoryStream()) {
					importer.Import(stream);
				}
			}
		}
		public void ImportFromVCalendar(string path) {
			using (Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
				ImportFromVCalendar(stream);
			}
		}
		public void ImportFromVCalendar(Stream stream) {
			VCalendarImporter importer = new VCalendarImporter(this);
			if (importer != null)
				importer.Import(stream);
		}
		/// <summary>
		/// Sets ForeignIdFieldName from the caller's field name before Synchronize runs. This one
		/// pushes storage appointments outward, the export direction.
		/// </summary>
		public void SynchronizeOutlookWithStorage(string outlookEntryIdFieldName) {
			AppointmentExportSynchronizer synchronizer = CreateOutlookExportSynchronizer();
			if (synchronizer != null) {
				synchronizer.ForeignIdFieldName = outlookEntryIdFieldName;
				synchronizer.Synchronize();
			}
		}
		/// <summary>
		/// Import direction: the synchronizer built by CreateOutlookImportSynchronizer gets the
		/// same field name before Synchronize runs.
		/// </summary>
		public void SynchronizeStorageWithOutlook(string outlookEntryIdFieldName) {
			AppointmentImportSynchronizer synchronizer = CreateOutlookImportSynchronizer();
			if (synchronizer != null)	{
				synchronizer.ForeignIdFieldName = outlookEntryIdFieldName;
				synchronizer.Synchronize();
			}
		}
		/// <summary>
		/// Looks the label up by id in Labels.Items and returns its Color.
		/// </summary>
		public Color GetLabelColor(object labelId) {
			AppointmentLabel label = Labels.Items.GetById(labelId);
			return label.Color;
		}
		/// <summary>
		/// Returns the row handle that the persistent object itself carries.
		/// </summary>
		public object GetObjectRow(IPersistentObject obj) {
			return obj.RowHandle;
		}	
		/// <summary>
		/// Tests the object against each of the five persistent types in turn and forwards to the
		/// owning sub-storage. An object of any other type yields null rather than an error.
		/// </summary>
		public object GetObjectValue(IPersistentObject obj, string columnName) {
			Appointment apt = obj as Appointment;
			if (apt != null)
				return Appointments.GetObjectValue(apt, columnName);
			Resource res = obj as Resource;
			if (res != null)
				return Resources.GetObjectValue(res, columnName);
			AppointmentLabel label = obj as AppointmentLabel;
			if (label != null)
				return Labels.GetObjectValue(label, columnName);
			AppointmentStatus status = obj as AppointmentStatus;
			if (status != null)
				return Statuses.GetObjectValue(status, columnName);
			AppointmentDependency dependency = obj as AppointmentDependency;
			if (dependency != null)
				return AppointmentDependencies.GetObjectValue(dependency, columnName);
			return null;
		}
		/// <summary>
		/// Same dispatch as GetObjectValue. An object of any other type is ignored silently.
		/// </summary>
		public void SetObjectValue(IPersistentObject obj, string columnName, object val) {
			Appointment apt = obj as Appointment;
			if (apt != null) {
				Appointments.SetObjectValue(apt, columnName, val);
				return;
			}
			Resource res = obj as Resource;
			if (res != null) {
				Resources.SetObjectValue(res, columnName, val); return;
			}
			AppointmentLabel label = obj as AppointmentLabel;
			if (label != null) {
				Labels.SetObjectValue(label, columnName, val); return;
			}
			AppointmentStatus status = obj as AppointmentStatus;
			if (status != null) {
				Statuses.SetObjectValue(status, columnName, val); return;
			}
			AppointmentDependency dependency = obj as AppointmentDependency;
			if (dependency != null) {
				AppointmentDependencies.SetObjectValue(dependency, columnName, val); return;
			}
		}
		/// <summary>
		/// Forwards to the resource storage's own lookup by id.
		/// </summary>
		public Resource GetResourceById(object resourceId) {
			return Resources.GetResourceById(resourceId);
		}
		/// <summary>
		/// Sets ForceFetch so that the next CanFetchAppointments call raises FetchAppointments even
		/// inside the last fetched interval. It then reloads statuses, labels, resources,
		/// appointments and dependencies in that order.
		/// </summary>
		public void RefreshData() {
			ForceFetch = true;
			Statuses.ReloadData();
			Labels.ReloadData();
			Resources.ReloadData();
			Appointments.ReloadData();
			AppointmentDependencies.ReloadData();
		}
		/// <summary>
		/// Goes through the appointment's explicit IIdProvider implementation.
		/// </summary>
		public void SetAppointmentId(Appointment apt, object id) {
			((IIdProvider)apt).SetId(id);
		}
		/// <summary>
		/// Calls the explicit ISupportReminders implementation, which does nothing once Dispose has
		/// cleared RemindersController.
		/// </summary>
		public void TriggerAlerts() {
			((ISupportReminders)this).TriggerAlerts();
		}
		#endregion
		[
		Category("Data"),
		Description("Gets a storage object that contains appointments."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public AppointmentDataStorage Appointments { get { return appointmentStorage; } }
		[
		Category("Data"),
		Description("Gets the object which manages resources for appointments."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public ResourceDataStorage Resources { get { return resourceStorage; } }
		[
		Category("Data"),
		Description("Gets a storage object that contains appointment labels."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public AppointmentLabelDataStorage Labels { get { return labelStorage; } }
		[
		Category("Data"),
		Description("Gets a storage object that contains appointment statuses."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public AppointmentStatusDataStorage Statuses { get { return statusStorage; } }
		[
		Category("Data"),
		Description("Gets a storage object which manages dependencies between appointments."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public AppointmentDependencyDataStorage AppointmentDependencies { get { return dependencyStorage; } }
		/// <summary>
		/// Stored on the appointment mappings. Assigning the current value returns early, so the
		/// mappings only see real changes.
		/// </summary>
		[
		DefaultValue(DateTimeSavingMode.DateTimeAsLocalTime),
		Category("Behavior"),
		Description("Gets or sets in what time zone to store the appointment dates.")
		]
		public DateTimeSavingMode DateTimeSavingMode {
			get { return Appointments.Mappings.DateTimeSavingMode; }
			set {
				if (Appointments.Mappings.DateTimeSavingMode == value)
					return;
				Appointments.Mappings.DateTimeSavingMode = value;
			}
		}
		[Browsable(false)]
		public bool SupportsRecurrence { get { return Appointments.SupportsRecurrence; } }
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		EditorBrowsable(EditorBrowsableState.Never)
		]
		public bool CacheResources {
			get { return Resources.EnableCache; }
			set { Resources.EnableCache = value; }
		}
		[Browsable(false)]
		public bool SupportsReminders { get { return Appointments.SupportsReminders; } }
		[
		Category("Behavior"),
		DefaultValue(true),
		Description("Gets or sets whether the Reminder availability for appointments is enabled.")
		]
		public bool EnableReminders {
			get { return RemindersController.Enabled; }
			set {
				if (EnableReminders == value)
					return;
				if (value)
					SubscribeRemindersControllerEvents();
				else
					UnsubscribeRemindersControllerEvents();
				RemindersController.Enabled = value;
			}
		}
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public bool RemindersEnabled { get { return EnableReminders && SupportsReminders; } }
		[
		Category("Behavior"),
		DefaultValue(true),
		Description("Gets or sets whether certain internal criteria for raising the SchedulerDataStorage.FetchAppointments event are applied to reduce the number of data requests.")
		]
		public bool EnableSmartFetch { get; set; }
		[
		Category("Behavior"),
		DefaultValue(true),
		Description("Gets or sets whether to raise the FetchAppointments event when the EnableSmartFetch property is switched on and visible resources are changed.")
		]
		public bool FetchOnVisibleResourcesChanged { get; set; }
		[
		Category("Behavior"),
		DefaultValue(RemindersController.DefaultCheckInterval),
		Description("Gets or sets the time interval a reminder’s alert time should be checked (in milliseconds).")
		]
		public int RemindersCheckInterval { get { return RemindersController.CheckInterval; } set { RemindersController.CheckInterval = value; } }
		[
		Category("Behavior"),
		DefaultValue(DstBehaviorType.None),
		Description("Gets or sets the reminder’s behavior if the reminder alert falls within the interval that actually doesn’t exist because of the Daylight Saving Time shift.")
		]
		public DstBehaviorType ReminderDstBehaviorType { get; set; }
		[
		Category("Behavior"),
		DefaultValue(true),
		Description("Gets or sets whether the scheduler saves the appointment time zone information.")
		]
		public bool EnableTimeZones { get; set; }
		[
		Category("Behavior"),
		Description("Gets or sets the time zone in which the SchedulerDataStorage operates."),
		TypeConverter(typeof(DevExpress.PeldaTia.Design.TimeZoneIdStringTypeConverter)),
		DalratraSerializableProperty,
		Localizable(false)
		]
		public string TimeZoneId {
			get { return TimeZoneEngine.OperationTimeZone.Id; }
			set {
				if (value == timeZoneId)
					return;
				TimeZoneInfo timeZone;
				try {
					timeZone = TimeZoneEngine.FindSystemTimeZoneById(value);
				} catch {
					value = null;
					timeZone = TimeZoneEngine.Local;
				}
				timeZoneId = value;
				((ISupportTimeZoneEngine)this).TimeZoneEngine.OperationTimeZone = timeZone;
				RefreshData();
			}
		}
		/// <summary>
		/// The designer serializes the property only when an id was explicitly stored.
		/// </summary>
		bool ShouldSerializeTimeZoneId() {
			return !string.IsNullOrEmpty(timeZoneId);
		}
		/// <summary>
		/// Assigning null leaves timeZoneId null on both setter paths, whether or not the lookup of
		/// null succeeds. When timeZoneId is already null the setter returns at once.
		/// </summary>
		void ResetTimeZoneId() {
			TimeZoneId = null;
		}
		#region IInternalSchedulerStorage
		/// <summary>
		/// Queue through which internal notifications and fetch calls run. Dispose disposes it
		/// first among the owned helpers.
		/// </summary>
		internal ActionQueue ActionQueue { get; private set; }
		internal TimeZoneEngine TimeZoneEngine { get; private set; }
		internal RemindersController RemindersController { get; private set; }
		/// <summary>
		/// One-shot flag: RefreshData sets it and CanFetchAppointments clears it the next time it
		/// lets a fetch through.
		/// </summary>
		protected internal bool ForceFetch { get; set; } = false;
		#endregion
		#region ISchedulerStorage
		#region Properties
		IAppointmentStorage ISchedulerStorage.Appointments { get { return Appointments; } }
		IAppointmentStorageBase ISchedulerStorageBase.Appointments { get { return Appointments; } }
		IResourceStorage ISchedulerStorage.Resources { get { return Resources; } }
		IResourceStorageBase ISchedulerStorageBase.Resources { get { return Resources; } }
		IAppointmentDependencyStorage ISchedulerStorageBase.AppointmentDependencies { get { return AppointmentDependencies; } }
		/// <summary>
		/// Resource sharing is decided by the appointment storage's ResourceSharing setting.
		/// </summary>
		bool ISchedulerStorageBase.ResourceSharing { get { return Appointments.ResourceSharing; } }
		bool ISchedulerStorageBase.RemindersEnabled { get { return SupportsReminders && EnableReminders; } }
		/// <summary>
		/// Counts as unbound only when appointments, labels and statuses are all unbound. Resources
		/// and dependencies are not considered.
		/// </summary>
		bool ISchedulerStorageBase.UnboundMode { get { return Appointments.UnboundMode && Labels.UnboundMode && Statuses.UnboundMode; } }
		/// <summary>
		/// Always false, in line with the empty IBatchUpdateable methods.
		/// </summary>
		bool ISchedulerStorageBase.IsUpdateLocked { get { return false; } }
		#region IInternalSchedulerStorage
		bool IInternalSchedulerStorageBase.UnboundMode { get { return Appointments.UnboundMode && Labels.UnboundMode && Statuses.UnboundMode; } }
		bool IInternalSchedulerStorage.ForceFetch { get { return ForceFetch; } set { ForceFetch = value; } }
		#endregion
		#endregion
		#endregion
		#region IBatchUpdateable Members
		bool IBatchUpdateable.IsUpdateLocked { get { return false; } }
		BatchUpdateHelper IBatchUpdateable.BatchUpdateHelper { get { return dummyUpdateHelper; } }
		#endregion
		#region ISupportTimeZoneEngine Members
		TimeZoneInfo ISupportTimeZoneEngine.DefaultAppointmentTimeZone {
			get { return TimeZoneEngine.DefaultAppointmentTimeZone; }
			set { TimeZoneEngine.DefaultAppointmentTimeZone = value; }
		}
		/// <summary>
		/// Replaces the engine object. Assigning the engine already in use returns without change.
		/// </summary>
		TimeZoneEngine IInternalSchedulerStorageBase.TimeZoneEngine {
			get { return TimeZoneEngine; }
			set {
				if (TimeZoneEngine == value)
					return;
				TimeZoneEngine = value;
			}
		}
		/// <summary>
		/// DeferredChanges is not available and throws. RemindersEngine is always null, and the
		/// appointment cache flag reads false with its setter ignored.
		/// </summary>
		SchedulerStorageDeferredChanges IInternalSchedulerStorageBase.DeferredChanges { get { throw new NotSupportedException(); } }
		bool IInternalSchedulerStorageBase.DesignModeProtected { get { return DesignMode || DesignTimeTools.IsDesignMode; } }
		ReminderEngine IInternalSchedulerStorageBase.RemindersEngine { get { return null; } }
		bool IInternalSchedulerStorageBase.AppointmentCacheEnabled { get { return false; } set { } }
		bool IInternalSchedulerStorageBase.Reloaded { get; set; }
		/// <summary>
		/// These report whether any FilterAppointment or FetchAppointments handler is attached.
		/// </summary>
		bool IInternalSchedulerStorageBase.IsFilterAppointmentHandled { get { return FilterAppointment != null; } }
		bool IInternalSchedulerStorageBase.IsFetchHandled { get { return FetchAppointments != null; } }
		#endregion
		/// <summary>
		/// Exposes the flag that EnqueueOrRunAction reads.
		/// </summary>
		bool IForceSyncModeClient.ForceSync { get { return forceSync; } }
		#region IDisposeState Members
		[Browsable(false)]
		public bool IsDisposed { get; private set; }
		#endregion
		#region Protected methods
		protected internal virtual void RaiseAppointmentCollectionCleared() {
			if (AppointmentCollectionCleared != null)
				AppointmentCollectionCleared(this, EventArgs.Empty);
		}
		protected internal virtual void RaiseAppointmentCollectionLoaded() {
			if (AppointmentCollectionLoaded != null)
				AppointmentCollectionLoaded(this, EventArgs.Empty);
		}
		/// <summary>
		/// Public handlers may cancel. Only when none cancels does the internal property-changing
		/// event fire, so internal listeners never see a change that a public handler rejected.
		/// Returns true when the change may proceed, including when nobody listens.
		/// </summary>
		protected internal virtual bool RaiseAppointmentChanging(Appointment apt, string propertyName, object oldValue, object newValue) {
			bool result = true;
			if (AppointmentChanging != null) {
				AdvPersistentObjectCancelEventArgs args = new AdvPersistentObjectCancelEventArgs(apt, propertyName, oldValue, newValue);
				AppointmentChanging(this, args);
				result = !args.Cancel;
			}
			if (result)
				RaiseAppointmentPropertyChanging(apt, propertyName, oldValue, newValue);
			return result;
		}
		/// <summary>
		/// Sender is the appointment itself, not the storage.
		/// </summary>
		void RaiseAppointmentPropertyChanging(Appointment apt, string propertyName, object oldValue, object newValue) {
			if (InternalAppointmentPropertyChanging == null)
				return;
			InternalAppointmentPropertyChanging(apt, new AdvPropertyChangingEventArgs(propertyName, oldValue, newValue));
		}
		/// <summary>
		/// Nothing is raised while the appointment source-object manager is in batch mode.
		/// Otherwise the event runs inside LockResetFromSource, while both source-object managers
		/// hold their reset lock.
		/// </summary>
		protected internal virtual void RaiseAppointmentsChanged(AppointmentBaseCollection appointments) {
			if (Appointments.AppointmentSourceObjectManager.BatchMode) return;
			LockResetFromSource(() => { if(AppointmentsChanged != null) AppointmentsChanged(this, new PersistentObjectsEventArgs(appointments)); });
		}
		/// <summary>
		/// Returns true, allowing the delete, when no handler is attached or none sets Cancel.
		/// </summary>
		protected internal virtual bool RaiseAppointmentDeleting(Appointment apt) {
			if (AppointmentDeleting == null) return true;
			PersistentObjectCancelEventArgs args = new PersistentObjectCancelEventArgs(apt);
			AppointmentDeleting(this, args);
			return !args.Cancel;
		}
		/// <summary>
		/// Deleted and inserted notifications also run under both reset locks, but unlike
		/// AppointmentsChanged they are raised even in batch mode.
		/// </summary>
		protected internal virtual void RaiseAppointmentsDeleted(AppointmentBaseCollection appointments) {
			LockResetFromSource(() => { if(AppointmentsDeleted != null) AppointmentsDeleted(this, new PersistentObjectsEventArgs(appointments)); });
		}
		protected internal virtual bool RaiseAppointmentInserting(Appointment apt) {
			if (AppointmentInserting == null) return true;
			PersistentObjectCancelEventArgs args = new PersistentObjectCancelEventArgs(apt);
			AppointmentInserting(this, args);
			return !args.Cancel;
		}
		protected internal virtual void RaiseAppointmentsInserted(AppointmentBaseCollection appointments) {
			LockResetFromSource(() => { if(AppointmentsInserted != null) AppointmentsInserted(this, new PersistentObjectsEventArgs(appointments)); });
		}
		/// <summary>
		/// A handler that sets Cancel makes this return false, letting it veto the automatic reload
		/// of the appointment collection.
		/// </summary>
		protected internal virtual bool RaiseAppointmentCollectionAutoReloading() {
			if (AppointmentCollectionAutoReloading == null)
				return true;
			CancelListChangedEventArgs args = new CancelListChangedEventArgs(ListChangedType.Reset, -1, -1);
			AppointmentCollectionAutoReloading(this, args);
			return !args.Cancel;
		}
		/// <summary>
		/// Passes the handler call and the interval to ActionQueue.Batch. It holds
		/// changeResourceNotificationLocker during the call, so resources inserted or changed by
		/// handlers do not queue internal resource notifications. Always returns true, whether or
		/// not a handler ran.
		/// </summary>
		protected internal virtual bool RaiseFetchAppointments(TimeInterval interval) {
			if (FetchAppointments != null) {
				ActionQueue.Batch((TimeInterval ti) => {
					changeResourceNotificationLocker.DoLockedAction(() => FetchAppointments(this, new FetchAppointmentsEventArgs(ti)));
				}, interval);
			}
			return true;
		}
		protected internal virtual bool RaiseFilterAppointment(Appointment apt) {
			if (FilterAppointment == null) return true;
			PersistentObjectCancelEventArgs args = new PersistentObjectCancelEventArgs(apt);
			FilterAppointment(this, args);
			return !args.Cancel;
		}
		protected internal virtual bool RaiseFilterDependency(AppointmentDependency dependency) {
			if (FilterDependency == null)
				return true;
			PersistentObjectCancelEventArgs args = new PersistentObjectCancelEventArgs(dependency);
			FilterDependency(this, args);
			return !args.Cancel;
		}
		/// <summary>
		/// Checks and invokes the backing delegate directly, since the FilterResource event has
		/// custom accessors.
		/// </summary>
		protected internal virtual bool RaiseFilterResource(Resource resource) {
			if (!HasFilterResourceSubscription())
				return true;
			PersistentObjectCancelEventArgs args = new PersistentObjectCancelEventArgs(resource);
			filterResource(this, args);
			return !args.Cancel;
		}
		internal bool HasFilterResourceSubscription() {
			return filterResource != null;
		}
		/// <summary>
		/// Builds its own args from the reminder. The private overload further down takes
		/// ready-made args and serves the controller's FilterReminder subscription.
		/// </summary>
		protected internal virtual bool RaiseFilterReminderAlert(Reminder reminder) {
			if (FilterReminderAlert == null)
				return true;
			var args = new ReminderCancelEventArgs(reminder);
			FilterReminderAlert(this, args);
			return !args.Cancel;
		}
		/// <summary>
		/// Returns false when a handler cancels the filter column; true when none is attached.
		/// </summary>
		protected internal virtual bool RaisePrepareAppointmentFilterColumn(FilterColumn filterColumn) {
			if (PrepareAppointmentFilterColumn == null)
				return true;
			PrepareFilterColumnEventArgs args = new PrepareFilterColumnEventArgs(filterColumn);
			PrepareAppointmentFilterColumn(this, args);
			return !args.Cancel;
		}
		protected internal virtual bool RaisePrepareResourceFilterColumn(FilterColumn filterColumn) {
			if (PrepareResourceFilterColumn == null)
				return true;
			PrepareFilterColumnEventArgs args = new PrepareFilterColumnEventArgs(filterColumn);
			PrepareResourceFilterColumn(this, args);
			return !args.Cancel;
		}
		protected internal virtual bool RaiseResourceCollectionAutoReloading() {
			if (ResourceCollectionAutoReloading == null)
				return true;
			CancelListChangedEventArgs args = new CancelListChangedEventArgs(ListChangedType.Reset, -1, -1);
			ResourceCollectionAutoReloading(this, args);
			return !args.Cancel;
		}
		protected internal virtual void RaiseResourceCollectionCleared() {
			if (ResourceCollectionCleared != null)
				ResourceCollectionCleared(this, EventArgs.Empty);
		}
		protected internal virtual void RaiseResourceCollectionLoaded() {
			if (ResourceCollectionLoaded != null)
				ResourceCollectionLoaded(this, EventArgs.Empty);
		}
		/// <summary>
		/// Unlike RaiseAppointmentChanging, this raises no internal property-changing event after
		/// the public one.
		/// </summary>
		protected internal virtual bool RaiseResourceChanging(Resource res, string propertyName, object oldValue, object newValue) {
			if (ResourceChanging == null)
				return true;
			AdvPersistentObjectCancelEventArgs args = new AdvPersistentObjectCancelEventArgs(res, propertyName, oldValue, newValue);
			ResourceChanging(this, args);
			return !args.Cancel;
		}
		/// <summary>
		/// Resource notifications are raised directly, without the reset locks used for
		/// appointments.
		/// </summary>
		protected internal virtual void RaiseResourcesChanged(ResourceBaseCollection resources) {
			if (ResourcesChanged != null)
				ResourcesChanged(this, new PersistentObjectsEventArgs(resources));
		}
		protected internal virtual bool RaiseResourceDeleting(Resource res) {
			if (ResourceDeleting == null)
				return true;
			PersistentObjectCancelEventArgs args = new PersistentObjectCancelEventArgs(res);
			ResourceDeleting(this, args);
			return !args.Cancel;
		}
		protected internal virtual void RaiseResourcesDeleted(ResourceBaseCollection resources) {
			if (ResourcesDeleted != null)
				ResourcesDeleted(this, new PersistentObjectsEventArgs(resources));
		}
		protected internal virtual bool RaiseResourceInserting(Resource res) {
			if (ResourceInserting == null)
				return true;
			PersistentObjectCancelEventArgs args = new PersistentObjectCancelEventArgs(res);
			ResourceInserting(this, args);
			return !args.Cancel;
		}
		protected internal virtual void RaiseResourcesInserted(ResourceBaseCollection resources) {
			PersistentObjectsEventArgs args = new PersistentObjectsEventArgs(resources);
			if (ResourcesInserted != null)
				ResourcesInserted(this, args);
		}
		protected internal virtual bool RaiseAppointmentDependencyInserting(AppointmentDependency dependency) {
			if (AppointmentDependencyInserting == null)
				return true;
			PersistentObjectCancelEventArgs args = new PersistentObjectCancelEventArgs(dependency);
			AppointmentDependencyInserting(this, args);
			return !args.Cancel;
		}
		protected internal virtual void RaiseAppointmentDependenciesInserted(AppointmentDependencyBaseCollection dependencies) {
			if (AppointmentDependenciesInserted != null)
				AppointmentDependenciesInserted(this, new PersistentObjectsEventArgs(dependencies));
		}
		protected internal virtual bool RaiseAppointmentDependencyChanging(AppointmentDependency dependency, string propertyName, object oldValue, object newValue) {
			if (AppointmentDependencyChanging == null)
				return true;
			AdvPersistentObjectCancelEventArgs args = new AdvPersistentObjectCancelEventArgs(dependency, propertyName, oldValue, newValue);
			AppointmentDependencyChanging(this, args);
			return !args.Cancel;
		}
		protected internal virtual void RaiseAppointmentDependenciesChanged(AppointmentDependencyBaseCollection dependencies) {
			if (AppointmentDependenciesChanged != null)
				AppointmentDependenciesChanged(this, new PersistentObjectsEventArgs(dependencies));
		}
		protected internal virtual bool RaiseAppointmentDependencyDeleting(AppointmentDependency dependency) {
			if (AppointmentDependencyDeleting == null)
				return true;
			PersistentObjectCancelEventArgs args = new PersistentObjectCancelEventArgs(dependency);
			AppointmentDependencyDeleting(this, args);
			return !args.Cancel;
		}
		protected internal virtual void RaiseAppointmentDependenciesDeleted(AppointmentDependencyBaseCollection dependencies) {
			if (AppointmentDependenciesDeleted != null)
				AppointmentDependenciesDeleted(this, new PersistentObjectsEventArgs(dependencies));
		}
		protected internal virtual bool RaiseAppointmentDependencyCollectionAutoReloading() {
			if (AppointmentDependencyCollectionAutoReloading == null)
				return true;
			CancelListChangedEventArgs args = new CancelListChangedEventArgs(ListChangedType.Reset, -1, -1);
			AppointmentDependencyCollectionAutoReloading(this, args);
			return !args.Cancel;
		}
		protected internal virtual void RaiseAppointmentDependencyCollectionLoaded() {
			if (AppointmentDependencyCollectionLoaded != null)
				AppointmentDependencyCollectionLoaded(this, EventArgs.Empty);
		}
		protected internal virtual void RaiseAppointmentDependencyCollectionCleared() {
			if (AppointmentDependencyCollectionCleared != null)
				AppointmentDependencyCollectionCleared(this, EventArgs.Empty);
		}
		/// <summary>
		/// Wraps the notification collection into fresh ReminderEventArgs. The private overload
		/// below forwards existing args instead.
		/// </summary>
		protected internal virtual void RaiseReminderAlert(ReminderAlertNotificationCollection alertNotifications) {
			if (ReminderAlert != null)
				ReminderAlert(this, new ReminderEventArgs(alertNotifications));
		}
		/// <summary>
		/// Returns null when no handler is attached or the handler leaves SourceObject unset.
		/// </summary>
		protected internal virtual object RaiseCreateSourceObject(IPersistentObject obj) {
			if (CreateSourceObject == null)
				return null;
			CreateSourceObjectEventArgs args = new CreateSourceObjectEventArgs(obj);
			CreateSourceObject(this, args);
			return args.SourceObject;
		}
		/// <summary>
		/// Uses the item as sender, matching the ItemPropertyChanged declaration.
		/// </summary>
		protected internal virtual void RaiseItemPropertyChanged(IPersistentObject item, string propertyName) {
			if (ItemPropertyChanged != null)
				ItemPropertyChanged(item, new PropertyChangedEventArgs(propertyName));
		}
		#endregion
		/// <summary>
		/// Only a disposing call tears anything down, but the finally block marks the storage
		/// disposed and calls the base class on every path. BeforeDispose runs first, while
		/// listeners can still reach live sub-storages. The action queue is disposed next, then the
		/// reminder controller is unsubscribed before its own disposal, then each sub-storage. The
		/// fields are nulled afterwards, so members that check for null (TriggerAlerts,
		/// RecreateReminderTimer, UnregisterClientControl) then do nothing.
		/// </summary>
		protected override void Dispose(bool disposing) {
			try {
				if (!disposing)
					return;
				if (this.BeforeDispose != null)
					BeforeDispose(this, EventArgs.Empty);
				ActionQueue.Dispose();
				if (RemindersController != null) {
					UnsubscribeRemindersControllerEvents();
					RemindersController.Dispose();
				}
				if (appointmentStorage != null)
					appointmentStorage.Dispose();
				if (resourceStorage != null)
					resourceStorage.Dispose();
				if (dependencyStorage != null)
					dependencyStorage.Dispose();
				if (statusStorage != null)
					statusStorage.Dispose();
				if (labelStorage != null)
					labelStorage.Dispose();
				appointmentStorage = null;
				resourceStorage = null;
				dependencyStorage = null;
				statusStorage = null;
				labelStorage = null;
				clientControls = null;
				RemindersController = null;
			} finally {
				this.IsDisposed = true;
				base.Dispose(disposing);
			}
		}
		/// <summary>
		/// Combines the caller's time zone with the external filter predicate, which is null when
		/// no filter is set, and passes true as the final flag.
		/// </summary>
		protected AppointmentBaseCollection GetAppointmentsCore(TimeInterval interval, object callerObject) {
			return Appointments.GetAppointments(interval, DetermineTimeZoneId(callerObject), CreateAppointmentExternalFilterPredicate(), true);
		}
		/// <summary>
		/// Nests the locks with the resource manager outside and the appointment manager inside, so
		/// the action runs while both are held and both are released when it returns.
		/// </summary>
		void LockResetFromSource(Action action) {
			Resources.SourceObjectManager.LockReset(() => Appointments.SourceObjectManager.LockReset(() => action()));
		}
		/// <summary>
		/// Most internal notifications pass through here. The exceptions are the sorted-columns
		/// change, forced resource loads and the interface call that raises the visibility change
		/// directly.
		/// </summary>
		void EnqueueOrRunAction(Action action) {
			if (forceSync)
				ActionQueue.Batch(action);
			else
				ActionQueue.EnqueueAction(action);
		}
		void RaiseInternalAppointmentCollectionLoaded() {
			if (InternalAppointmentCollectionLoaded != null)
				InternalAppointmentCollectionLoaded(this, EventArgs.Empty);
		}
		void RaiseInternalResourceCollectionLoaded() {
			if (InternalResourceCollectionLoaded != null) {
				InternalResourceCollectionLoaded(this, EventArgs.Empty);
			}
		}
		void RaiseInternalResourceSortedColumnsChanged() {
			if (InternalResourceSortedColumnsChanged != null)
				InternalResourceSortedColumnsChanged(this, EventArgs.Empty);
		}
		void RaiseInternalResourceVisibilityChanged() {
			if (InternalResourceVisibilityChanged != null)
				InternalResourceVisibilityChanged(this, EventArgs.Empty);
		}
		void RaiseInternalDependencyCollectionLoaded() {
			if (InternalDependencyCollectionLoaded != null)
				InternalDependencyCollectionLoaded(this, EventArgs.Empty);
		}
		/// <summary>
		/// Resolution order: a caller that implements ITimeZoneHost supplies its own zone; the
		/// storage itself uses its TimeZoneId getter; any other caller, including null, gets the
		/// engine's local zone. Example: a host view set to a different zone reads appointment
		/// times in that zone, not in the storage's operation zone.
		/// </summary>
		string DetermineTimeZoneId(object callerObject) {
			ITimeZoneHost timeZoneHost = callerObject as ITimeZoneHost;
			if (timeZoneHost != null)
				return timeZoneHost.TimeZone.Id;
			if (callerObject == this)
				return TimeZoneId;
			return TimeZoneEngine.Local.Id;
		}
		/// <summary>
		/// Collects up to two predicates: one for a non-empty Filter string and one for the
		/// FilterAppointment event. Zero yields EmptyAppointmentPredicate, exactly one is returned
		/// unwrapped, and two stay in the composite. Example: a Filter string with no handler
		/// returns the FilterAppointmentPredicate by itself.
		/// </summary>
		IPredicate<Appointment> CreateAppointmentExternalFilterCore() {
			CompositeAppointmentPredicate compositePredicate = new CompositeAppointmentPredicate();
			if (!string.IsNullOrEmpty(Appointments.Filter))
				compositePredicate.Items.Add(new FilterAppointmentPredicate(Appointments));
			if (FilterAppointment != null)
				compositePredicate.Items.Add(new FilterAppointmentViaStorageEventPredicate(this));
			if (compositePredicate.Items.Count == 0)
				return new EmptyAppointmentPredicate();
			if (compositePredicate.Items.Count == 1)
				return compositePredicate.Items[0];
			return compositePredicate;
		}
		void IInternalSchedulerStorageBase.AfterAppointmentsLoaded() {
		}
		/// <summary>
		/// Returns null when there is neither a Filter string nor a FilterAppointment handler, so
		/// callers can skip filtering. Otherwise it builds the predicate through
		/// CreateAppointmentExternalFilterCore.
		/// </summary>
		IPredicate<Appointment> CreateAppointmentExternalFilterPredicate() {
			return (string.IsNullOrEmpty(Appointments.Filter) && FilterAppointment == null) ? null : CreateAppointmentExternalFilterCore();
		}
		/// <summary>
		/// Unlike the predicate variant this never returns null. An EmptyAppointmentPredicate
		/// stands for "no filter".
		/// </summary>
		IPredicate<Appointment> IInternalSchedulerStorageBase.CreateAppointmentExternalFilter() {
			return CreateAppointmentExternalFilterCore();
		}
		IPredicate<Appointment> IInternalSchedulerStorageBase.CreateAppointmentExternalFilterPredicate() {
			return CreateAppointmentExternalFilterPredicate();
		}
		/// <summary>
		/// An empty appointment filter maps to the empty occurrence predicate. Any other filter is
		/// wrapped, so occurrences are tested against the appointment predicate.
		/// </summary>
		IPredicate<OccurrenceInfo> IInternalSchedulerStorageBase.CreateOccurrenceInfoExternalFilter() {
			IPredicate<Appointment> aptPredicate = CreateAppointmentExternalFilterCore();
			if (aptPredicate is EmptyAppointmentPredicate)
				return new EmptyOccurrenceInfoPredicate();
			return new FilterOccurrenceInfoPredicate(aptPredicate);
		}
		/// <summary>
		/// Mirrors CreateAppointmentExternalFilterCore for dependencies, with the same 0, 1 or 2
		/// outcomes.
		/// </summary>
		IPredicate<AppointmentDependency> CreateAppointmentDependencyExternalFilter() {
			CompositeAppointmentDependencyPredicate compositePredicate = new CompositeAppointmentDependencyPredicate();
			if (!string.IsNullOrEmpty(AppointmentDependencies.Filter))
				compositePredicate.Items.Add(new FilterAppointmentDependencyPredicate(AppointmentDependencies));
			if (FilterDependency != null)
				compositePredicate.Items.Add(new FilterAppointmentDependencyViaStorageEventPredicate(this));
			if (compositePredicate.Items.Count == 0)
				return new EmptyAppointmentDependencyFilterPredicate();
			if (compositePredicate.Items.Count == 1)
				return compositePredicate.Items[0];
			return compositePredicate;
		}
		/// <summary>
		/// Goes through the smart-fetch check rather than raising the event directly.
		/// </summary>
		void IInternalSchedulerStorageBase.FetchAppointments(TimeInterval interval, object callerObject) {
			RaiseFetchAppointmentsCore(interval, callerObject);
		}
		ResourceBaseCollection IInternalSchedulerStorageBase.GetVisibleFilteredResources() {
			return Resources.GetVisibleFilteredResources();
		}
		/// <summary>
		/// Always returns a new collection with no uniqueness checks, pre-sized to the input count.
		/// With no filter every input dependency is copied unchanged; otherwise only the ones the
		/// filter keeps are copied.
		/// </summary>
		AppointmentDependencyBaseCollection IInternalSchedulerStorageBase.FilterDependencies(AppointmentDependencyBaseCollection aptDependencies) {
			AppointmentDependencyCollection filteredDependencies = new AppointmentDependencyCollection(DXCollectionUniquenessProviderType.None);
			filteredDependencies.Capacity = aptDependencies.Count;
			IPredicate<AppointmentDependency> predicate = CreateAppointmentDependencyExternalFilter();
			if (predicate is EmptyAppointmentDependencyFilterPredicate) {
				filteredDependencies.AddRange(aptDependencies);
				return filteredDependencies;
			}
			AppointmentDependencyFilter filter = new AppointmentDependencyFilter(predicate);
			filter.Process(aptDependencies);
			filteredDependencies.AddRange(filter.DestinationCollection);
			return filteredDependencies;
		}
		/// <summary>
		/// Returns null when the filter names no resources. Otherwise findPrevApt picks between the
		/// earlier-than-end search and the later-than-start search, and the token is passed through
		/// to either search.
		/// </summary>
		Dictionary<object, Appointment> IInternalSchedulerStorageBase.FindNearestAppointmentInterval(TimeInterval searchInterval, string timeZoneId, AppointmentResourcesMatchFilter filter, bool findPrevApt, CancellationToken token) {
			if (filter.Resources == null || filter.Resources.Count == 0) {
				return null;
			}
			if (!findPrevApt)
				return Appointments.GetNearestLaterThanStartAppointments(searchInterval, timeZoneId, filter, token);
			else
				return Appointments.GetNearestEarlierThanEndAppointments(searchInterval, timeZoneId, filter, token);
		}
		/// <summary>
		/// May raise FetchAppointments first, so handlers can load data before the dates are
		/// collected. A null zone id yields an empty DateCollection.
		/// </summary>
		IList<DateTime> IInternalSchedulerStorageBase.GetAppointmentDates(TimeInterval interval, object callerObject, AppointmentResourcesMatchFilter filter) {
			RaiseFetchAppointmentsCore(interval, callerObject);
			string timeZoneId;
			timeZoneId = DetermineTimeZoneId(callerObject);
			if (timeZoneId == null)
				return new DateCollection();
			return Appointments.GetAppointmentDates(interval, timeZoneId, filter);
		}
		void RaiseFetchAppointmentsCore(TimeInterval interval, object callerObject) {
			if (CanFetchAppointments(interval, callerObject))
				RaiseFetchAppointments(interval);
		}
		/// <summary>
		/// No handler means no fetch, and with smart fetch off every call fetches. Otherwise the
		/// first call, or one after ForceFetch, fetches, clears ForceFetch and stores a copy of the
		/// interval. Later, a request that the stored interval does not both intersect and contain
		/// fetches and becomes the stored interval. Example: stored days 1 to 7; a request for days
		/// 3 to 5 fetches only if visible resources changed, and leaves the stored interval as it
		/// is. A request for days 5 to 10 fetches and replaces it.
		/// </summary>
		bool CanFetchAppointments(TimeInterval interval, object callerObject) {
			if (FetchAppointments == null)
				return false;
			ISmartFetchOptions options = null;
			ISupportsSmartFetch supportsOptions = callerObject as ISupportsSmartFetch;
			if (supportsOptions != null)
				options = supportsOptions.Options;
			if (!EnableSmartFetch)
				return true;
			if (ForceFetch || lastFetchInterval == null) {
				ForceFetch = false;
				lastFetchInterval = interval.Clone(false);
				return true;
			}
			if (!lastFetchInterval.IntersectsWithExcludingBoundsEx(interval) || !lastFetchInterval.Contains(interval)) {
				lastFetchInterval = interval.Clone(false);
				return true;
			}
			// The visible-resources path fetches without updating lastFetchInterval.
			if (FetchOnVisibleResourcesChanged && options != null && options.VisibleResourcesChanged) return true;
			return false;
		}
		AppointmentBaseCollection ISchedulerStorageBase.GetAppointmentsCore(TimeInterval interval, object callerObject) {
			return GetAppointmentsCore(interval, callerObject);
		}
		/// <summary>
		/// Returns a new empty list on each call.
		/// </summary>
		ICollection IFilteredComponentsProvider.GetFilteredComponents() {
			return new List<IFilteredComponent>();
		}
		AppointmentDependencyBaseCollection IInternalSchedulerStorageBase.GetFilteredDependencies(TimeInterval interval, object callerObject) {
			throw new NotSupportedException();
		}
		ResourceBaseCollection IInternalSchedulerStorageBase.GetFilteredResources(bool useResourcesTreeFilter) {
			return Resources.GetFilteredResources(useResourcesTreeFilter);
		}
		ResourceBaseCollection IInternalSchedulerStorageBase.GetFilteredResourcesTree() {
			return Resources.GetFilteredResourcesTree();
		}
		/// <summary>
		/// Skips the external filter by passing null but still resolves the caller's time zone.
		/// </summary>
		AppointmentBaseCollection IInternalSchedulerStorageBase.GetNonFilteredAppointments(TimeInterval interval, object callerObject) {
			return Appointments.GetAppointments(interval, DetermineTimeZoneId(callerObject), null, true);
		}
		ResourceBaseCollection IInternalSchedulerStorageBase.GetNonFilteredResourcesCore() {
			throw new NotSupportedException();
		}
		/// <summary>
		/// Keeps the items whose Type is Normal, dropping every other appointment type, then
		/// applies the external filter to them.
		/// </summary>
		AppointmentBaseCollection IInternalSchedulerStorageBase.GetNonRecurringAppointments() {
			AppointmentBaseCollection nonRecurrentOnes = new AppointmentBaseCollection(DXCollectionUniquenessProviderType.None);
			nonRecurrentOnes.Capacity = Appointments.Count;
			foreach (Appointment apt in Appointments.Items.Where(apt => apt.Type == AppointmentType.Normal))
				nonRecurrentOnes.Add(apt);
			return FilterAppointments(nonRecurrentOnes);
		}
		ResourceBaseCollection IInternalSchedulerStorageBase.GetVisibleResources(bool useResourcesTreeFilter) {
			return Resources.GetVisibleResources(useResourcesTreeFilter);
		}
		/// <summary>
		/// Both ends must exist and pass the external filter. The dependency's span runs from the
		/// earlier start to the later end and is tested against the interval. Example: a parent
		/// from 9 to 10 and a dependent from 11 to 12 give a span from 9 to 12.
		/// </summary>
		bool IInternalSchedulerStorageBase.IsDependencyIntersectsInterval(AppointmentDependency dependency, TimeInterval interval) {
			Appointment parent = Appointments.GetAppointmentById(dependency.ParentId);
			Appointment dependent = Appointments.GetAppointmentById(dependency.DependentId);
			if (!CheckDependencyAppointmentsVisibility(parent, dependent))
				return false;
			TimeInterval dependencyInterval = GetDependencyTimeInterval(parent, dependent);
			return dependencyInterval.IntersectsWithExcludingBounds(interval);
		}
		TimeInterval GetDependencyTimeInterval(Appointment parent, Appointment dependent) {
			DateTime start = DevExpress.Utils.Algorithms.Min(parent.Start, dependent.Start);
			DateTime end = DevExpress.Utils.Algorithms.Max(parent.End, dependent.End);
			return new TimeInterval(start, end);
		}
		/// <summary>
		/// Filters a two-item collection built from both appointments. The count stays 2 only when
		/// the filter removed neither.
		/// </summary>
		bool CheckDependencyAppointmentsVisibility(Appointment parent, Appointment dependent) {
			if (parent == null || dependent == null)
				return false;
			AppointmentBaseCollection apts = new AppointmentBaseCollection();
			apts.Add(parent);
			apts.Add(dependent);
			apts = FilterAppointments(apts);
			return apts.Count == 2;
		}
		/// <summary>
		/// Returns the input collection itself when there is no filter. Otherwise it returns a new
		/// collection holding the survivors.
		/// </summary>
		AppointmentBaseCollection FilterAppointments(AppointmentBaseCollection appointments) {
			IPredicate<Appointment> predicate = CreateAppointmentExternalFilterPredicate();
			if (predicate == null)
				return appointments;
			AppointmentsFilter filter = new AppointmentsFilter(predicate);
			filter.Process(appointments);
			AppointmentBaseCollection filteredAppointments = new AppointmentBaseCollection(DXCollectionUniquenessProviderType.None);
			filteredAppointments.Capacity = filter.DestinationCollection.Count;
			filteredAppointments.AddRange(filter.DestinationCollection);
			return filteredAppointments;
		}
		/// <summary>
		/// Forwards the controller's args unchanged, so public handlers can mark notifications
		/// Handled or Ignore before the inner event is raised.
		/// </summary>
		void RaiseReminderAlert(ReminderEventArgs e) {
			if (ReminderAlert != null)
				ReminderAlert(this, e);
		}
		/// <summary>
		/// Walks backwards so that RemoveAt does not shift notifications not yet visited. It
		/// removes those marked both Handled and Ignore and raises the internal event only if any
		/// remain. The removal happens in the same args the public handlers received. Example: with
		/// notifications A, B and C where B is handled and ignored, inner listeners get A and C.
		/// </summary>
		private void RaiseNotIgnoredInnerReminderAlert(ReminderEventArgs e) {
			int count = e.AlertNotifications.Count;
			for (int i = count - 1; i >= 0; i--) {
				ReminderAlertNotification notification = e.AlertNotifications[i];
				if (notification.Handled && notification.Ignore) {
					e.AlertNotifications.RemoveAt(i);
				}
			}
			if (e.AlertNotifications.Count > 0 && InternalReminderAlert != null)
				InternalReminderAlert(this, e);
		}
		/// <summary>
		/// Each subscription is mirrored in UnsubscribeRemindersControllerEvents. Removing a newly
		/// created delegate works because delegates for the same method and target compare equal.
		/// </summary>
		void SubscribeRemindersControllerEvents() {
			RemindersController.ReminderAlert += new ReminderEventHandler(OnRemindersAlerted);
			RemindersController.FilterReminder += new EventHandler<ReminderCancelEventArgs>(OnFilterReminder);
		}
		void UnsubscribeRemindersControllerEvents() {
			RemindersController.ReminderAlert -= new ReminderEventHandler(OnRemindersAlerted);
			RemindersController.FilterReminder -= new EventHandler<ReminderCancelEventArgs>(OnFilterReminder);
		}
		/// <summary>
		/// Routes to the private overload, which reuses the controller's args so a handler's Cancel
		/// reaches the controller.
		/// </summary>
		void OnFilterReminder(object sender, ReminderCancelEventArgs e) {
			RaiseFilterReminderAlert(e);
		}
		void RaiseFilterReminderAlert(ReminderCancelEventArgs ea) {
			if (FilterReminderAlert == null) return;
			FilterReminderAlert(this, ea);
		}
		/// <summary>
		/// A dependency counts as valid as long as both ids are present; the appointments they name
		/// are not looked up.
		/// </summary>
		bool IInternalSchedulerStorageBase.IsDependencyValid(AppointmentDependency dependency) {
			return dependency.ParentId != null && dependency.DependentId != null;
		}
		void IInternalSchedulerStorageBase.OnAppointmentChanging(object sender, PersistentObjectCancelEventArgs e) {
		}
		void IInternalSchedulerStorageBase.OnAppointmentDeleting(object sender, PersistentObjectCancelEventArgs e) {
		}
		void IInternalSchedulerStorageBase.OnAppointmentInserting(object sender, PersistentObjectCancelEventArgs e) {
		}
		void IInternalSchedulerStorageBase.OnAppointmentPropertyChanging(object sender, PropertyChangingEventArgs e) {
		}
		void IInternalSchedulerStorageBase.OnAppointmentsAutoReloading(object sender, CancelListChangedEventArgs e) {
		}
		void IInternalSchedulerStorageBase.OnObjectBeforeChildDeleted(object sender, EventArgs e) {
		}
		void IInternalSchedulerStorageBase.OnRemindersAlerted(object sender, ReminderEventArgs e) {
			OnRemindersAlerted(sender, e);
		}
		/// <summary>
		/// Public handlers run first, and their Handled and Ignore marks then decide what inner
		/// controls receive.
		/// </summary>
		void OnRemindersAlerted(object sender, ReminderEventArgs e) {
			RaiseReminderAlert(e);
			RaiseNotIgnoredInnerReminderAlert(e);
		}
		void IInternalSchedulerStorageBase.OnResourceChanging(object sender, PersistentObjectCancelEventArgs e) {
		}
		void IInternalSchedulerStorageBase.OnResourceDeleting(object sender, PersistentObjectCancelEventArgs e) {
		}
		void IInternalSchedulerStorageBase.OnResourceInserting(object sender, PersistentObjectCancelEventArgs e) {
		}
		void IInternalSchedulerStorageBase.OnResourcesAutoReloading(object sender, CancelListChangedEventArgs e) {
		}
		void IInternalSchedulerStorageBase.RaiseAppointmentCollectionCleared() {
			RaiseAppointmentCollectionCleared();
		}
		void IInternalSchedulerStorageBase.RaiseAppointmentCollectionLoaded() {
			RaiseAppointmentCollectionLoaded();
		}
		void IInternalSchedulerStorageBase.RaiseAppointmentsChanged(AppointmentBaseCollection appointments) {
			RaiseAppointmentsChanged(appointments);
		}
		void IInternalSchedulerStorageBase.RaiseAppointmentsDeleted(AppointmentBaseCollection appointments) {
			RaiseAppointmentsDeleted(appointments);
		}
		void IInternalSchedulerStorageBase.RaiseAppointmentsInserted(AppointmentBaseCollection appointments) {
			RaiseAppointmentsInserted(appointments);
		}
		bool IInternalSchedulerStorageBase.RaiseFetchAppointments(TimeInterval interval) {
			return false;
		}
		bool IInternalSchedulerStorageBase.RaiseFilterAppointment(Appointment apt) {
			return RaiseFilterAppointment(apt);
		}
		bool IInternalSchedulerStorageBase.RaiseFilterDependency(AppointmentDependency dependency) {
			return RaiseFilterDependency(dependency);
		}
		bool IInternalSchedulerStorageBase.RaiseFilterResource(Resource resource) {
			return RaiseFilterResource(resource);
		}
		/// <summary>
		/// Resolves the caller's zone and passes the resource match filter and sort flag straight
		/// to the appointment storage.
		/// </summary>
		AppointmentBaseCollection IInternalSchedulerStorageBase.GetAppointments(TimeInterval interval, object callerObject, AppointmentResourcesMatchFilter filter, bool sortResult) {
			return Appointments.GetAppointments(interval, DetermineTimeZoneId(callerObject), filter, sortResult);
		}
		bool IInternalSchedulerStorage.RaisePrepareAppointmentFilterColumn(FilterColumn filterColumn) {
			return RaisePrepareAppointmentFilterColumn(filterColumn);
		}
		bool IInternalSchedulerStorage.RaisePrepareResourceFilterColumn(FilterColumn filterColumn) {
			return RaisePrepareResourceFilterColumn(filterColumn);
		}
		void IInternalSchedulerStorageBase.RaiseResourceCollectionCleared() {
			RaiseResourceCollectionCleared();
		}
		void IInternalSchedulerStorageBase.RaiseResourceCollectionLoaded() {
			RaiseResourceCollectionLoaded();
		}
		void IInternalSchedulerStorageBase.RaiseResourcesChanged(ResourceBaseCollection resources) {
			RaiseResourcesChanged(resources);
		}
		void IInternalSchedulerStorageBase.RaiseResourcesDeleted(ResourceBaseCollection resources) {
			RaiseResourcesDeleted(resources);
		}
		void IInternalSchedulerStorageBase.RaiseResourcesInserted(ResourceBaseCollection resources) {
			RaiseResourcesInserted(resources);
		}
		/// <summary>
		/// Always throws NotSupportedException.
		/// </summary>
		void IInternalSchedulerStorageBase.RaiseAfterFetchAppointments() {
			throw new NotSupportedException();
		}
		void IInternalSchedulerStorageBase.RaiseInternalResourceVisibilityChanged() {
			RaiseInternalResourceVisibilityChanged();
		}
		/// <summary>
		/// The factory setters replace the factory on the owning sub-storage.
		/// </summary>
		void ISchedulerStorageBase.SetAppointmentFactory(IAppointmentFactory appointmentFactory) {
			Appointments.AppointmentFactory = appointmentFactory;
		}
		void ISchedulerStorageBase.SetResourceFactory(IResourceFactory resourceFactory) {
			Resources.ResourceFactory = resourceFactory;
		}
		void ISchedulerStorageBase.SetAppointmentDependencyFactory(IAppointmentDependencyFactory appointmentDependencyFactory) {
			AppointmentDependencies.AppointmentDependencyFactory = appointmentDependencyFactory;
		}
		void IInternalSchedulerStorageBase.SetAppointmentStorage(IAppointmentStorageBase appointmentStorage) { }
		void IInternalSchedulerStorageBase.SetResourceStorage(IResourceStorageBase resourceStorage) { }
		/// <summary>
		/// Does nothing once Dispose has cleared RemindersController.
		/// </summary>
		void ISupportReminders.TriggerAlerts() {
			if (RemindersController == null)
				return;
			RemindersController.TriggerAlerts();
		}
		/// <summary>
		/// Returns the live set, not a copy, and returns null after Dispose.
		/// </summary>
		HashSet<IStorageVisualClient> IInternalSchedulerStorageBase.GetClientControls() {
			return clientControls;
		}
		void IInternalSchedulerStorageBase.RegisterClientControl(InnerSchedulerControl innerControl) {
			clientControls.Add(innerControl);
		}
		void IInternalSchedulerStorageBase.UnregisterClientControl(InnerSchedulerControl innerControl) {
			if (clientControls == null)
				return;
			clientControls.Remove(innerControl);
		}
		/// <summary>
		/// Asks the controller to rebuild its timer, and does nothing after Dispose.
		/// </summary>
		void IInternalSchedulerStorageBase.RecreateReminderTimer() {
			if (RemindersController != null)
				RemindersController.RecreateTimer();
		}
		/// <summary>
		/// Checks alerts against a supplied time instead of the current one, and does nothing after
		/// Dispose.
		/// </summary>
		void ISupportReminders.TriggerAlerts(DateTime currentTime) {
			if (RemindersController != null)
				RemindersController.TriggerAlerts(currentTime);
		}
		/// <summary>
		/// Switches EnqueueOrRunAction to ActionQueue.Batch until ResetForceSyncMode clears the
		/// flag again.
		/// </summary>
		void IForceSyncModeClient.SetForceSyncMode() {
			forceSync = true;
		}
		void IForceSyncModeClient.ResetForceSyncMode() {
			forceSync = false;
		}
		void IInternalSchedulerStorage.ClearOccurrenceCache() {
			Appointments.ClearOccurrenceCache();
		}
		#region ISupportInitialize
		public void BeginInit() { }
		public void EndInit() { }
		#endregion
		#region IBatchUpdateable members
		/// <summary>Opens a batch of changes; the storage reports each change at once all the same.</summary>
		public void BeginUpdate() { ((IBatchUpdateable)this).BeginUpdate(); }
		public void EndUpdate() { ((IBatchUpdateable)this).EndUpdate(); }
		void IBatchUpdateable.BeginUpdate() { }
		void IBatchUpdateable.EndUpdate() { }
		void IBatchUpdateable.CancelUpdate() { }
		#endregion
		/// <summary>
		/// Counts every item in Appointments.Items, with no filtering applied.
		/// </summary>
		int IInternalSchedulerStorageBase.CalcTotalAppointmentCountForExchange() {
			return Appointments.Items.Count;
		}
		/// <summary>
		/// Resolves the caller's zone and forwards the filter, comparer and cancellation token to
		/// the appointment storage.
		/// </summary>
		internal IEnumerable<Appointment> GetAppointmentsForLayoutContext(TimeInterval interval, object callerObject, AppointmentResourcesMatchFilter filter, AppointmentBaseComparer comparer, CancellationToken token = default(CancellationToken)) {
			return Appointments.GetAppointmentsForLayoutContext(interval, DetermineTimeZoneId(callerObject), filter, comparer, token);
		}
		/// <summary>
		/// Nothing happens while the appointment itself is update-locked. A change that arrives
		/// while the appointment's own AppointmentsInserted event is running is reported publicly
		/// only if the source-object manager does not treat the changed properties as locked. In
		/// every case that gets past the first check, the internal collection notification is still
		/// queued.
		/// </summary>
		internal void OnAppointmentChanged(Appointment apt, IEnumerable<string> itemPropertyNames) {
			if (apt.IsUpdateLocked) return;
			bool needToLockNotification = appointmentInsertingInProgress.Contains(apt) && appointmentStorage.AppointmentSourceObjectManager.IsPropertiesLocked(apt, itemPropertyNames);
			if (!needToLockNotification) {
				AppointmentBaseCollection appointments = new AppointmentBaseCollection(DXCollectionUniquenessProviderType.None);
				appointments.Add(apt);
				RaiseAppointmentsChanged(appointments);
			}
			EnqueueOrRunAction(RaiseInternalAppointmentCollectionLoaded);
		}
		/// <summary>
		/// Marks the appointment as in progress for the duration of AppointmentsInserted. The
		/// finally block removes the mark even when a handler throws; the exception then
		/// propagates, and the internal notification below is not queued.
		/// </summary>
		internal void OnAppointmentInserted(Appointment apt) {
			appointmentInsertingInProgress.Add(apt);
			try {
				AppointmentBaseCollection appointments = new AppointmentBaseCollection(DXCollectionUniquenessProviderType.None);
				appointments.Add(apt);
				RaiseAppointmentsInserted(appointments);
			} finally {
				appointmentInsertingInProgress.Remove(apt);
			}
			EnqueueOrRunAction(RaiseInternalAppointmentCollectionLoaded);
		}
		/// <summary>
		/// Deletions are reported publicly under the reset locks, then queue the internal
		/// collection notification.
		/// </summary>
		internal void OnAppointmentDeleted(Appointment apt) {
			AppointmentBaseCollection appointments = new AppointmentBaseCollection(DXCollectionUniquenessProviderType.None);
			appointments.Add(apt);
			RaiseAppointmentsDeleted(appointments);
			EnqueueOrRunAction(RaiseInternalAppointmentCollectionLoaded);
		}
		internal void OnAppointmentsLoaded() {
			EnqueueOrRunAction(RaiseInternalAppointmentCollectionLoaded);
		}
		/// <summary>
		/// Raised directly, bypassing the action queue.
		/// </summary>
		internal void OnResourceSortedColumnsChanged() {
			RaiseInternalResourceSortedColumnsChanged();
		}
		/// <summary>
		/// Public ResourcesChanged always fires. The internal notification is skipped while a
		/// FetchAppointments handler runs under changeResourceNotificationLocker.
		/// </summary>
		internal void OnResourceChanged(Resource res) {
			ResourceBaseCollection resources = new ResourceBaseCollection(DXCollectionUniquenessProviderType.None);
			resources.Add(res);
			RaiseResourcesChanged(resources);
			changeResourceNotificationLocker.DoIfNotLocked(() => {
				EnqueueOrRunAction(RaiseInternalResourceCollectionLoaded);
			});
		}
		internal void OnResourceInserted(Resource res) {
			ResourceBaseCollection resources = new ResourceBaseCollection(DXCollectionUniquenessProviderType.None);
			resources.Add(res);
			RaiseResourcesInserted(resources);
			changeResourceNotificationLocker.DoIfNotLocked(() => {
				EnqueueOrRunAction(RaiseInternalResourceCollectionLoaded);
			});
		}
		/// <summary>
		/// Unlike change and insert, deletion is not guarded by changeResourceNotificationLocker.
		/// </summary>
		internal void OnResourceDeleted(Resource res) {
			ResourceBaseCollection resources = new ResourceBaseCollection(DXCollectionUniquenessProviderType.None);
			resources.Add(res);
			RaiseResourcesDeleted(resources);
			EnqueueOrRunAction(RaiseInternalResourceCollectionLoaded);
		}
		/// <summary>
		/// A visibility change is reported publicly as an ordinary resource change, and internally
		/// through the separate visibility notification.
		/// </summary>
		internal void OnResourceVisibilityChanged(Resource res) {
			ResourceBaseCollection resources = new ResourceBaseCollection(DXCollectionUniquenessProviderType.None);
			resources.Add(res);
			RaiseResourcesChanged(resources);
			EnqueueOrRunAction(RaiseInternalResourceVisibilityChanged);
		}
		/// <summary>
		/// A forced load raises the internal notification at once instead of going through the
		/// queue.
		/// </summary>
		internal void OnResourcesLoaded(bool shouldForceAction = false) {
			if (shouldForceAction)
				RaiseInternalResourceCollectionLoaded();
			else
				EnqueueOrRunAction(RaiseInternalResourceCollectionLoaded);
		}
		/// <summary>
		/// Label and status changes notify internal listeners through the appointment collection
		/// notification; there is no separate label or status event here.
		/// </summary>
		internal void OnLabelChanged() {
			EnqueueOrRunAction(RaiseInternalAppointmentCollectionLoaded);
		}
		internal void OnLabelInserted() {
			EnqueueOrRunAction(RaiseInternalAppointmentCollectionLoaded);
		}
		internal void OnLabelDeleted() {
			EnqueueOrRunAction(RaiseInternalAppointmentCollectionLoaded);
		}
		internal void OnLabelsLoaded() {
			EnqueueOrRunAction(RaiseInternalAppointmentCollectionLoaded);
		}
		internal void OnStatusChanged() {
			EnqueueOrRunAction(RaiseInternalAppointmentCollectionLoaded);
		}
		internal void OnStatusInserted() {
			EnqueueOrRunAction(RaiseInternalAppointmentCollectionLoaded);
		}
		internal void OnStatusDeleted() {
			EnqueueOrRunAction(RaiseInternalAppointmentCollectionLoaded);
		}
		internal void OnStatusesLoaded() {
			EnqueueOrRunAction(RaiseInternalAppointmentCollectionLoaded);
		}
		/// <summary>
		/// Dependency changes queue the internal dependency notification after the public event.
		/// </summary>
		internal void OnAppointmentDependencyChanged(AppointmentDependency dependency) {
			AppointmentDependencyBaseCollection dependencies = new AppointmentDependencyBaseCollection(DXCollectionUniquenessProviderType.None);
			dependencies.Add(dependency);
			RaiseAppointmentDependenciesChanged(dependencies);
			EnqueueOrRunAction(RaiseInternalDependencyCollectionLoaded);
		}
		internal void OnAppointmentDependencyInserted(AppointmentDependency dependency) {
			AppointmentDependencyBaseCollection dependencies = new AppointmentDependencyBaseCollection(DXCollectionUniquenessProviderType.None);
			dependencies.Add(dependency);
			RaiseAppointmentDependenciesInserted(dependencies);
			EnqueueOrRunAction(RaiseInternalDependencyCollectionLoaded);
		}
		internal void OnAppointmentDependencyDeleted(AppointmentDependency dependency) {
			AppointmentDependencyBaseCollection dependencies = new AppointmentDependencyBaseCollection(DXCollectionUniquenessProviderType.None);
			dependencies.Add(dependency);
			RaiseAppointmentDependenciesDeleted(dependencies);
			EnqueueOrRunAction(RaiseInternalDependencyCollectionLoaded);
		}
		internal void OnAppointmentDependenciesLoaded() {
			EnqueueOrRunAction(RaiseInternalDependencyCollectionLoaded);
		}
		/// <summary>
		/// Queued with EnqueueFirstAction rather than EnqueueAction.
		/// </summary>
		internal void EnqueueCompleteStorageLoad() {
			ActionQueue.EnqueueFirstAction(CompleteStorageLoad);
		}
		/// <summary>
		/// Reloads only the storages whose mappings changed, in the order labels, appointments,
		/// resources. Statuses and dependencies are not checked here.
		/// </summary>
		void CompleteStorageLoad() {
			if (Labels.MappingsAreChanged)
				Labels.ReloadData();
			if (Appointments.MappingsAreChanged)
				Appointments.ReloadData();
			if (Resources.MappingsAreChanged)
				Resources.ReloadData();
		}
	}
}
