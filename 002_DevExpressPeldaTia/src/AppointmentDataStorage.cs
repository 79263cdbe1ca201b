/*
 * Keeps the appointment collection in step with the appointment tree, the occurrence cache, the
 * reminders controller and, outside unbound mode, the data-source rows behind each item. The Items
 * collection raises collection, list and before-clear events, and this class handles them. Added
 * items are linked to this storage, subscribed to, placed in the tree and given source rows.
 * Removed items are unwired, and a Reset rebuilds the tree from every item. Each subscribed item's
 * PropertyChanging and PropertyChanged handlers work as a pair: the first takes tree-affecting
 * items out of the tree, and the second writes values to the source, puts them back and notifies
 * the owning SchedulerDataStorage. A mapping change sets MappingsAreChanged, so the next read of
 * Items or Tree reloads first.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.ComponentModel.Design;
using System.Drawing.Design;
using DevExpress.Utils;
using DevExpress.DalratraEditors;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Xml;
using System.Collections.Generic;
using DevExpress.Data.Filtering;
using System.Collections.Specialized;
using System.Collections;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Internal.Implementations;
using DevExpress.PeldaTia.Data;
using System.Linq;
using System.Threading;
namespace DevExpress.PeldaTia {
	#region AppointmentDataStorage
	[
	Editor("DevExpress.PeldaTia.Design.AppointmentDataStorageTypeEditor," + AssemblyInfo.SRAssemblySchedulerDesign, typeof(UITypeEditor)),
	TypeConverter(typeof(ExpandableObjectConverter))
	]
	public class AppointmentDataStorage : Internal.ItemDataStorage<Appointment>, IAppointmentStorage, IInternalAppointmentStorage, IInternalPersistentObjectStorage<Appointment> {
		#region Static
		/// <summary>
		/// Property names whose change can move an appointment within the tree. IsTreeProperty
		/// folds any name that starts with "RecurrenceInfo" into that single entry, so nested
		/// recurrence property names match as well.
		/// </summary>
		static readonly HashSet<string> treeProperties = new HashSet<string>() { "Start", "End", "AllDay", "Duration", "RecurrenceInfo" };
		#endregion

		readonly SchedulerDataStorage storage;
		readonly AppointmentCollection items;
		/// <summary>
		/// Returned by IBatchUpdateable.BatchUpdateHelper. It wraps a DummyBatchUpdateHandler, and
		/// the IBatchUpdateable BeginUpdate, EndUpdate and CancelUpdate members of this class have
		/// empty bodies.
		/// </summary>
		readonly BatchUpdateHelper dummyUpdateHelper;
		object dataSource;
		string dataMember = "";
		/// <summary>
		/// Created on the first read of IInternalPersistentObjectStorage.FilterHelper and then
		/// kept. The mapping set chosen at that moment, unbound or bound, stays in use afterwards.
		/// </summary>
		DataStorageFilterHelper filterHelper;
		/// <summary>
		/// filterCriteria and filterString are always assigned together by the Filter and
		/// FilterCriteria setters, so each one describes the other.
		/// </summary>
		CriteriaOperator filterCriteria;
		string filterString = "";
		bool resourceSharing;
		readonly Internal.AppointmentTreeController tree;
		/// <summary>
		/// previousType and deletedPattern are filled by ProcessTypeChanging and read, then reset
		/// to null, by ProcessTypeChanged. They hold a single pending Type change, so the changing
		/// and changed notifications for Type must arrive in pairs.
		/// </summary>
		AppointmentType? previousType;
		Appointment deletedPattern;
		/// <summary>
		/// Each PropertyChanged handling is bracketed with Begin and End on this tracker.
		/// Afterwards it reports whether the original occurrence interval of the item, or of its
		/// pattern, should be written to the source.
		/// </summary>
		readonly Internal.AppointmentPropertyDeferredCommitState.Tracker DeferredCommitTracker = new Internal.AppointmentPropertyDeferredCommitState.Tracker();

		/// <summary>
		/// Mappings is created before CommitIdToDataSource is set, because that property has no
		/// field of its own and forwards to Mappings. The items collection, factory and tree all
		/// receive the owning SchedulerDataStorage through the Storage property, which reads the
		/// field assigned on the first line.
		/// </summary>
		public AppointmentDataStorage(SchedulerDataStorage storage) {
			this.storage = storage;
			this.items = new AppointmentItemCollection(Storage);
			this.items.CollectionChanging += OnItemsCollectionChanging;
			this.items.CollectionChanged += OnItemsCollectionChanged;
			this.items.ListChanged += OnItemsListChanged;
			this.items.BeforeClear += OnItemsBeforeClear;
			this.items.AfterRemove += OnItemsAfterRemove;
			this.Mappings = new AppointmentMappingInfo2(this);
			this.CommitIdToDataSource = true;
			Mappings.Changed += OnMappingsChanged;
			this.CustomFieldMappings = new AppointmentCustomFieldMappingCollection();
			this.CustomFieldMappings.CollectionChanged += OnMappingsChanged;
			this.dummyUpdateHelper = new DevExpress.Utils.BatchUpdateHelper(new DummyBatchUpdateHandler());
			this.AppointmentFactory = new AppointmentFactory2(Storage);
			this.tree = new Internal.AppointmentTreeController(Storage);
			this.OccurrenceCache = new Internal.OccurrenceCache();
			this.OccurrenceCache.OccurrenceAdded += OnOccurrenceAddedToCache;
			this.OccurrenceCache.OccurrenceRemoved += OnOccurrenceRemovedFromCache;
			this.MappingsAreChanged = false;
			this.AutoReload = true;
			this.resourceSharing = false;
		}
		/// <summary>
		/// Reads through Items, so a pending mapping change reloads the data before the index is
		/// applied.
		/// </summary>
		public Appointment this[int index] { get { return Items[index]; } }
		#region Mappings
		[
		Category("Data"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		Description("Gets an object that specifies how appointment properties map to the data source fields.")
		]
		public AppointmentMappingInfo Mappings { get; private set; }
		#endregion
		#region CustomFieldMappings
		[
		Category("Data"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		Description("Provides access to the collection of objects, representing mappings of the appointments’ custom properties to appropriate data fields."),
		Editor(typeof(DevExpress.Utils.Design.DXCollectionEditorBase), typeof(UITypeEditor))
		]
		public AppointmentCustomFieldMappingCollection CustomFieldMappings { get; private set; }
		#endregion
		#region ResourceSharing
		/// <summary>
		/// Gets or sets a value indicating whether an appointment could be shared between multiple resources.
		/// </summary>
		/// <value>
		/// If ‘true’, an appointment could be shared between multiple resources.
		/// </value>
		[
		DXCategory(CategoryName.Behavior),
		Description("Gets or sets a value indicating whether an appointment could be shared between multiple resources."),
		DefaultValue(false),
		]
		public bool ResourceSharing {
			get { return resourceSharing; }
			// An equal value returns early. A real change tells the source object manager that the
			// source changed and passes true, as DataSource and DataMember also do.
			// OnMappingsChanged passes false instead.
			set {
				if (resourceSharing == value)
					return;
				resourceSharing = value;
				SourceObjectManager.NotifySourceChanged(true);
			}
		}
		#endregion
		#region SupportsRecurrence
		[
		Browsable(false)
		]
		public bool SupportsRecurrence {
			// In bound mode both the RecurrenceInfo and Type mappings must be non-empty. For
			// example, if RecurrenceInfo is mapped but Type is left empty, this property is false.
			get { return UnboundMode || (!string.IsNullOrEmpty(Mappings.RecurrenceInfo) && !string.IsNullOrEmpty(Mappings.Type)); }
		}
		#endregion
		#region SupportsReminders
		[Browsable(false)]
		public bool SupportsReminders {
			// In bound mode only the ReminderInfo mapping is needed.
			get { return UnboundMode || !string.IsNullOrEmpty(Mappings.ReminderInfo); }
		}
		#endregion
		#region DataSource
		/// <summary>
		/// Gets or sets the object used as the data source to store appointments for this AppointmentDataStorage.
		/// </summary>
		/// <value>
		/// An object that represents a data source for an appointment.
		/// </value>
		[
		DefaultValue(null),
		AttributeProvider(typeof(IListSource)),
		Description("Gets or sets the object used as the data source to store appointments for this AppointmentDataStorage."),
		DXCategory(CategoryName.Data)
		]
		public object DataSource {
			get { return dataSource; }
			set {
				// This is object ==, which compares references. Assigning a different instance
				// that holds equal data still counts as a change and notifies the manager.
				if (value == dataSource) return;
				dataSource = value;
				SourceObjectManager.NotifySourceChanged(true);
			}
		}
		#endregion
		#region DataMember
		[
		DefaultValue(""),
		Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design", typeof(UITypeEditor)),
		Description("Gets or sets the data source member which supplies data to the storage object."),
		DXCategory(CategoryName.Data)
		]
		public string DataMember {
			get { return dataMember; }
			set {
				if (dataMember == value) return;
				dataMember = value;
				SourceObjectManager.NotifySourceChanged(true);
			}
		}
		#endregion
		#region AutoReload
		[
		DefaultValue(true),
		Description("Gets or sets whether persistent object data is automatically fetched from the data source when it is modified.")
		,
		DXCategory(CategoryName.Behavior)
		]
		public bool AutoReload { get; set; }
		#endregion
		[Browsable(false)]
		public int Count { get { return Items.Count; } }
		[Browsable(false)]
		public SchedulerDataStorage Storage { get { return storage; } }
		[Browsable(false)]
		public AppointmentCollection Items { get { if (MappingsAreChanged) ReloadData(); return items; } }
		#region Filter
		[
		DefaultValue(""),
		Description("Gets or set an expression used as a criteria to filter appointments in the storage."),
		DXCategory(CategoryName.Data)
		]
		public string Filter {
			get { return filterString; }
			set {
				if (filterString == value)
					return;
				// The value is parsed before either field is assigned. If CriteriaOperator.Parse
				// throws, both filterString and filterCriteria keep their old values and no load
				// notification runs.
				filterCriteria = CriteriaOperator.Parse(value);
				filterString = value;
				Storage.OnAppointmentsLoaded();
			}
		}
		#endregion
		#region FilterCriteria
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CriteriaOperator FilterCriteria {
			get { return filterCriteria; }
			set {
				// This is a reference check, so a separate but equal criteria object still updates
				// the fields. A null criteria sets filterString to "".
				if (ReferenceEquals(filterCriteria, value))
					return;
				filterCriteria = value;
				filterString = ReferenceEquals(filterCriteria, null) ? "" : filterCriteria.ToString();
				Storage.OnAppointmentsLoaded();
			}
		}
		#endregion
		#region IsDisposed
		[Browsable(false)]
		public bool IsDisposed { get; private set; }
		#endregion
		#region Labels
		[
		Description("Provides access to labels associated with this appointment storage."),
		Category("Appearance"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		Editor(typeof(DevExpress.Utils.Design.DXCollectionEditorBase), typeof(UITypeEditor)),
		NotifyParentProperty(true), AutoFormatDisable
		]
		public PersistentAppointmentLabelCollection Labels { get { return Storage.Labels.Items; } }
		#endregion
		#region Statuses
		[Browsable(false)]
		public PersistentAppointmentStatusCollection Statuses { get { return Storage.Statuses.Items; } }
		#endregion
		#region CommitIdToDataSource
		[
		Description(""),
		DefaultValue(true),
		Category("Behavior"),
		NotifyParentProperty(true), AutoFormatDisable
		]
		public bool CommitIdToDataSource { get { return Mappings.CommitIdToDataSource; } set { Mappings.CommitIdToDataSource = value; } }
		#endregion
		/// <summary>
		/// A hard cast. It relies on CreateSourceObjectManager returning an
		/// AppointmentSourceObjectManager.
		/// </summary>
		internal AppointmentSourceObjectManager AppointmentSourceObjectManager { get { return (AppointmentSourceObjectManager)SourceObjectManager; } }
		internal IAppointmentFactory AppointmentFactory { get; set; }
		internal bool MappingsAreChanged { get; set; }
		/// <summary>
		/// Unlike Items, a pending mapping change here runs SourceObjectManager.LoadObjects rather
		/// than ReloadData, before the tree is handed out.
		/// </summary>
		internal Internal.AppointmentTreeController Tree {
			get {
				if (MappingsAreChanged)
					SourceObjectManager.LoadObjects();
				return tree;
			}
		}
		internal Internal.OccurrenceCache OccurrenceCache { get; set; }

		#region IAppointmentStorage implementation
		#region IAppointmentStorage.CommitIdToDataSource
		bool IAppointmentStorage.CommitIdToDataSource { get { return CommitIdToDataSource; } set { CommitIdToDataSource = value; } }
		#endregion
		#region IAppointmentStorage.Labels
		IAppointmentLabelStorage IAppointmentStorageBase.Labels { get { return Storage.Labels.Items; } }
		#endregion
		#region IAppointmentStorage.Statuses
		IAppointmentStatusStorage IAppointmentStorageBase.Statuses { get { return Storage.Statuses.Items; } }
		#endregion
		/// <summary>
		/// The setters ignore the value. Mappings and CustomFieldMappings can only be assigned
		/// inside this class.
		/// </summary>
		MappingInfoBase<Appointment> IPersistentObjectStorage<Appointment>.Mappings { get { return Mappings; } set { } }
		CustomFieldMappingCollectionBase<Appointment> IPersistentObjectStorage<Appointment>.CustomFieldMappings { get { return CustomFieldMappings; } set { } }
		DevExpress.Utils.NotificationCollection<Appointment> IPersistentObjectStorage<Appointment>.Items { get { return Items; } }
		/// <summary>
		/// Both IsUpdateLocked members always report false.
		/// </summary>
		bool IPersistentObjectStorage<Appointment>.IsUpdateLocked { get { return false; } }
		#endregion
		#region IBatchUpdateable implementation
		bool IBatchUpdateable.IsUpdateLocked { get { return false; } }
		/// <summary>
		/// Calls made through this helper reach DummyBatchUpdateHandler.
		/// </summary>
		DevExpress.Utils.BatchUpdateHelper IBatchUpdateable.BatchUpdateHelper { get { return dummyUpdateHelper; } }
		#endregion
		#region IInternalAppointmentStorage implementation
		IAppointmentFactory IInternalAppointmentStorage.AppointmentFactory { get { return AppointmentFactory; } }
		event EventHandler IInternalAppointmentStorage.UIChanged { add { } remove { } }
		event AppointmentsTransactionEventHandler IInternalAppointmentStorage.AppointmentsTransactionCompleted { add { } remove { } }
		#endregion
		#region IInternalPersistentObjectStorage<Appointment> implementation
		/// <summary>
		/// Chooses UnboundActualMappings in unbound mode and ActualMappings otherwise. The choice
		/// is made again on every read, unlike FilterHelper.
		/// </summary>
		MappingCollection IInternalPersistentObjectStorage<Appointment>.ActualMappings { get { return UnboundMode ? SourceObjectManager.UnboundActualMappings : SourceObjectManager.ActualMappings; } }
		ISchedulerUnboundDataKeeper IInternalPersistentObjectStorage<Appointment>.UnboundDataKeeper { get { return null; } }
		DataManager<Appointment> IInternalPersistentObjectStorage<Appointment>.DataManager { get { return null; } }
		ISchedulerStorageBase IInternalPersistentObjectStorage<Appointment>.Storage { get { return Storage; } }
		/// <summary>
		/// The ?? assignment builds the helper on the first call and returns the same instance from
		/// then on.
		/// </summary>
		SchedulerFilterHelper IInternalPersistentObjectStorage<Appointment>.FilterHelper { get { return filterHelper ?? (filterHelper = new DataStorageFilterHelper(UnboundMode ? SourceObjectManager.UnboundActualMappings : SourceObjectManager.ActualMappings)); } }
		/// <summary>
		/// Backing delegate for the explicit BeforeItemsChanged event. OnItemsCollectionChanged
		/// invokes it on every collection change.
		/// </summary>
		event DevExpress.Utils.CollectionChangedEventHandler<Appointment> BeforeItemsChanged;
		event DevExpress.Utils.CollectionChangedEventHandler<Appointment> IInternalPersistentObjectStorage<Appointment>.BeforeItemsChanged { add { BeforeItemsChanged += value; } remove { BeforeItemsChanged -= value; } }
		event EventHandler IInternalPersistentObjectStorage<Appointment>.MappingsChanged { add { } remove { } }
		event EventHandler IInternalPersistentObjectStorage<Appointment>.FilterChanged { add { } remove { } }
		event CancelListChangedEventHandler IInternalPersistentObjectStorage<Appointment>.AutoReloading { add { } remove { } }
		/// <summary>
		/// Reload subscriptions are passed on to the AppointmentSourceObjectManager, so handlers
		/// attached through the interface are raised by that manager.
		/// </summary>
		event PersistentObjectStorageReloadEventHandler IInternalPersistentObjectStorage<Appointment>.Reload { add { AppointmentSourceObjectManager.Reload += value; } remove { AppointmentSourceObjectManager.Reload -= value; } }
		event EventHandler IInternalPersistentObjectStorage<Appointment>.ObjectCollectionCleared { add { } remove { } }
		event EventHandler IInternalPersistentObjectStorage<Appointment>.ObjectCollectionLoaded { add { } remove { } }
		event PersistentObjectCancelEventHandler IInternalPersistentObjectStorage<Appointment>.ObjectInserting { add { } remove { } }
		event PersistentObjectEventHandler IInternalPersistentObjectStorage<Appointment>.ObjectInserted { add { } remove { } }
		event PersistentObjectCancelEventHandler IInternalPersistentObjectStorage<Appointment>.ObjectDeleting { add { } remove { } }
		event PersistentObjectEventHandler IInternalPersistentObjectStorage<Appointment>.ObjectDeleted { add { } remove { } }
		event PersistentObjectStateChangingEventHandler IInternalPersistentObjectStorage<Appointment>.InternalObjectChanging { add { } remove { } }
		event PersistentObjectCancelEventHandler IInternalPersistentObjectStorage<Appointment>.ObjectChanging { add { } remove { } }
		event PersistentObjectEventHandler IInternalPersistentObjectStorage<Appointment>.ObjectChanged { add { } remove { } }
		event EventHandler IInternalPersistentObjectStorage<Appointment>.BeforeDisposeAllObjects { add { } remove { } }
		bool IInternalPersistentObjectStorage<Appointment>.IsLoading { get { return false; } }
		#endregion
		ISchedulerStorage IAppointmentStorage.Storage { get { return Storage; } }
		ISchedulerStorageBase IPersistentObjectStorage<Appointment>.Storage { get { return Storage; } }

		#region Public methods
		/// <summary>
		/// Goes through Items, so OnItemsCollectionChanging can cancel the add when
		/// Storage.RaiseAppointmentInserting returns false. The value returned is whatever
		/// Items.Add returns.
		/// </summary>
		public int Add(Appointment appointment) {
			return Items.Add(appointment);
		}
		/// <summary>
		/// Each of these overloads creates the appointment, adds it and returns it. The result of
		/// Add is not checked, so the new object is returned even when the insert was refused.
		/// </summary>
		public Appointment Add(AppointmentType type, DateTime start, DateTime end) {
			Appointment apt = CreateAppointment(type, start, end);
			Add(apt);
			return apt;
		}
		public Appointment Add(AppointmentType type, DateTime start, TimeSpan duration) {
			Appointment apt = CreateAppointment(type, start, duration);
			Add(apt);
			return apt;
		}
		public Appointment Add(AppointmentType type, DateTime start, DateTime end, string subject) {
			Appointment apt = CreateAppointment(type, start, end, subject);
			Add(apt);
			return apt;
		}
		public Appointment Add(AppointmentType type, DateTime start, TimeSpan duration, string subject) {
			Appointment apt = CreateAppointment(type, start, duration, subject);
			Add(apt);
			return apt;
		}
		/// <summary>
		/// Adds a series of appointments to the collection.
		/// </summary>
		/// <param name="appointments">An array of objects that implement the Appointment interface.</param>
		public void AddRange(Appointment[] appointments) {
			// Capacity is raised only to the array length, not to Count plus length. With Capacity
			// 10 and 4 new items it stays 10. With Capacity 2 and 5 items it becomes 5.
			Items.Capacity = Math.Max(Items.Capacity, appointments.Length);
			Items.AddRange(appointments);
		}
		/// <summary>
		/// Adds the specified appointments to the collection.
		/// </summary>
		/// <param name="appointments">The collection of appointments to be added.</param>
		public void AddRange(IEnumerable<Appointment> appointments) {
			// Only an ICollection exposes its count ahead of time. Any other sequence is
			// enumerated once, and each item goes through Items.Add and its events separately.
			ICollection collection = appointments as ICollection;
			if (collection != null)
				Items.Capacity = Math.Max(Items.Capacity, collection.Count);
			foreach (Appointment appointment in appointments)
				Items.Add(appointment);
		}
		public void Remove(Appointment apt) {
			Items.Remove(apt);
		}
		public void Clear() {
			Items.Clear();
		}
		public bool Contains(Appointment apt) {
			return Items.Contains(apt);
		}
		#region CreateAppointment(AppointmentType type)
		/// <summary>
		/// Creates a new appointment based on the specified type.
		/// </summary>
		/// <param name="type">The type of the appointment.</param>
		/// <returns>A new appointment.</returns>
		public Appointment CreateAppointment(AppointmentType type) {
			return AppointmentFactory.CreateAppointment(type);
		}
		#endregion
		#region CreateAppointment(AppointmentType type, DateTime start, DateTime end)
		/// <summary>
		/// Creates a new appointment based on the specified type, start and end time.
		/// </summary>
		/// <param name="type">The type of the appointment.</param>
		/// <param name="start">The appointment start date and time.</param>
		/// <param name="end">The appointment end date and time.</param>
		/// <returns>A new appointment.</returns>
		public Appointment CreateAppointment(AppointmentType type, DateTime start, DateTime end) {
			// These shorter overloads pass a null subject, so the new appointment's Subject is
			// null.
			return CreateAppointment(type, start, end, null);
		}
		#endregion
		#region CreateAppointment(AppointmentType type, DateTime start, TimeSpan duration)
		/// <summary>
		/// Creates a new appointment based on the specified type, start and duration.
		/// </summary>
		/// <param name="type">The type of the appointment.</param>
		/// <param name="start">The appointment start date and time.</param>
		/// <param name="duration">The appointment duration.</param>
		/// <returns>A new appointment.</returns>
		public Appointment CreateAppointment(AppointmentType type, DateTime start, TimeSpan duration) {
			return CreateAppointment(type, start, duration, null);
		}
		#endregion
		#region CreateAppointment(AppointmentType type, DateTime start, DateTime end, string subject)
		/// <summary>
		/// Creates a new appointment based on the specified type, start/end times and subject values.
		/// </summary>
		/// <param name="type">The type of the appointment.</param>
		/// <param name="start">The appointment start date and time.</param>
		/// <param name="end">The appointment end date and time.</param>
		/// <param name="subject">The appointment subject.</param>
		/// <returns>A new appointment.</returns>
		public Appointment CreateAppointment(AppointmentType type, DateTime start, DateTime end, string subject) {
			// Start is assigned before End. For a Pattern, the recurrence start is copied from
			// apt.Start after that assignment, so it matches the start the appointment actually
			// stored.
			Appointment apt = AppointmentFactory.CreateAppointment(type);
			apt.Start = start;
			apt.End = end;
			apt.Subject = subject;
			if (apt.Type == AppointmentType.Pattern)
				apt.RecurrenceInfo.Start = apt.Start;
			return apt;
		}
		#endregion
		#region CreateAppointment(AppointmentType type, DateTime start, TimeSpan duration, string subject)
		/// <summary>
		/// Creates a new appointment based on the specified type, start/duration times and subject values.
		/// </summary>
		/// <param name="type">The type of the appointment.</param>
		/// <param name="start">The appointment start date and time.</param>
		/// <param name="duration">The appointment duration.</param>
		/// <param name="subject">The appointment subject.</param>
		/// <returns>A new appointment.</returns>
		public Appointment CreateAppointment(AppointmentType type, DateTime start, TimeSpan duration, string subject) {
			Appointment apt = AppointmentFactory.CreateAppointment(type);
			apt.Start = start;
			// Duration is assigned after Start, so any end the appointment derives from it is
			// measured from the new start.
			apt.Duration = duration;
			apt.Subject = subject;
			if (apt.Type == AppointmentType.Pattern)
				apt.RecurrenceInfo.Start = apt.Start;
			return apt;
		}
		#endregion
		/// <summary>
		/// The base class disposes first. The mapping handlers are then detached so later mapping
		/// edits no longer reach this storage. Items.Clear fires BeforeClear, which clears
		/// reminders and disposes every item, and only after that is IsDisposed set.
		/// </summary>
		protected override void Dispose(bool disposing) {
			base.Dispose(disposing);
			if (disposing) {
				Mappings.Changed -= OnMappingsChanged;
				CustomFieldMappings.CollectionChanged -= OnMappingsChanged;
				Items.Clear();
				IsDisposed = true;
			}
		}
		#region GetAppointmentById
		/// <summary>
		/// Returns an appointment with the specified Id.
		/// </summary>
		/// <param name="id">The ID of the appointment to find.</param>
		/// <returns>The appointment with the specified Id.</returns>
		public Appointment GetAppointmentById(object id) {
			return Items.GetAppointmentById(id);
		}
		#endregion

		#region LoadFromXml
		#region LoadFromXml(Stream stream)
		/// <summary>
		/// Loads appointments and their attributes from XML stream.
		/// </summary>
		/// <param name="stream">An internal stream that contains XML-formatted data (appointments along with their properties).</param>
		public void LoadFromXml(Stream stream) {
			// After reading, the storage runs OnAppointmentsLoaded before it raises the
			// collection-loaded event.
			Items.ReadXml(stream);
			Storage.OnAppointmentsLoaded();
			storage.RaiseAppointmentCollectionLoaded();
		}
		#endregion
		#region LoadFromXml(string fileName)
		/// <summary>
		/// Loads appointments and their attributes from XML file.
		/// </summary>
		/// <param name="fileName">A string that specifies  the XML file (that contains appointments along with their properties)  path.</param>
		public void LoadFromXml(string fileName) {
			Items.ReadXml(fileName);
		}
		#endregion
		#endregion
		#region SaveToXml
		#region SaveToXml(Stream stream)
		/// <summary>
		/// Stores appointments and their attributes in XML stream.
		/// </summary>
		/// <param name="stream">An internal stream to write data to.</param>
		public void SaveToXml(Stream stream) {
			Items.WriteXml(stream);
		}
		#endregion
		#region SaveToXml(string fileName)
		/// <summary>
		/// Stores appointments and their attributes in XML file.
		/// </summary>
		/// <param name="fileName">A string that specifies the XML file path.</param>
		public void SaveToXml(string fileName) {
			Items.WriteXml(fileName);
		}
		#endregion
		#endregion
		#region ISupportsCalculatorData Members
		public object GetObjectRow(Appointment obj) {
			// Returns the source row handle kept on the appointment. This is null when no source
			// row was assigned.
			return obj.RowHandle;
		}
		public StringCollection GetColumnNames() {
			StringCollection list = new StringCollection();
			// The names are taken from the source object manager's data fields, in the order that
			// manager yields them.
			list.AddRange(SourceObjectManager.GetDataFields().Select(f => f.Name).ToArray());
			return list;
		}
		#endregion
		public bool IsNewAppointment(Appointment appointment) {
			return Items.IsNewAppointment(appointment);
		}
		public override void ReloadData() {
			base.ReloadData();
		}
		internal void ClearOccurrenceCache() {
			OccurrenceCache.Clear();
		}
		/// <summary>
		/// The tree query receives the occurrence cache. The test filter?.IsEmpty == false skips
		/// filtering both for a null filter and for an empty one. Sorting uses the default comparer
		/// for this storage, and OrderBy is stable, so items that compare equal keep their tree
		/// order. The query is lazy and only runs in the final foreach. The result collection has
		/// no uniqueness check, so every item the query yields is kept.
		/// </summary>
		internal AppointmentBaseCollection GetAppointments(TimeInterval interval, string timeZoneId, IPredicate<Appointment> filter, bool sortResult = true) {
			IEnumerable<Appointment> items = Tree.GetAppointments(interval, timeZoneId, true, OccurrenceCache);
			if (filter?.IsEmpty == false)
				items = items.Where(apt => filter.Calculate(apt));
			if (sortResult) {
				var comparer = AppointmentItemComparerProvider.CreateDefaultAppointmentComparer(this);
				items = items.OrderBy<Appointment, Appointment>(apt => apt, comparer);
			}
			AppointmentBaseCollection result = new AppointmentBaseCollection(DXCollectionUniquenessProviderType.None);
			foreach (Appointment apt in items)
				result.Add(apt);
			return result;
		}

		/// <summary>
		/// Returns a deferred sequence, so nothing is sorted until the caller enumerates it. With a
		/// filter, once the token is cancelled the Where predicate rejects every later item instead
		/// of throwing, and a cancelled call yields a shorter list that is still sorted. Without a
		/// filter, only the tree query receives the token.
		/// </summary>
		internal IEnumerable<Appointment> GetAppointmentsForLayoutContext(TimeInterval interval, string timeZoneId, AppointmentResourcesMatchFilter filter, AppointmentBaseComparer comparer, CancellationToken token = default(CancellationToken)) {
			if (filter == null)
				return Tree.GetAppointments(interval, timeZoneId, true, OccurrenceCache, token).OrderBy(apt => apt, comparer);
			else
				return Tree.GetAppointments(interval, timeZoneId, true, OccurrenceCache, token).Where(apt => !token.IsCancellationRequested && filter.MatchAppointmentResourceIds(apt)).OrderBy(apt => apt, comparer);
		}
		/// <summary>
		/// The nearest-appointment and date queries all read Tree, so a pending mapping change
		/// loads objects before the query.
		/// </summary>
		internal Dictionary<object, Appointment> GetNearestEarlierThanEndAppointments(TimeInterval searchInterval, string timeZoneId, AppointmentResourcesMatchFilter filter, CancellationToken token) {
			return Tree.GetNearestEarlierThanEndAppointments(searchInterval, timeZoneId, filter, token);
		}
		internal Dictionary<object, Appointment> GetNearestLaterThanStartAppointments(TimeInterval searchInterval, string timeZoneId, AppointmentResourcesMatchFilter filter, CancellationToken token) {
			return Tree.GetNearestLaterThanStartAppointments(searchInterval, timeZoneId, filter, token);
		}
		internal IList<DateTime> GetAppointmentDates(TimeInterval interval, string timeZoneId, AppointmentResourcesMatchFilter filter) {
			return Tree.GetAppointmentDates(interval, timeZoneId, filter);
		}
		internal void CreateCustomFields(Appointment apt) {
			// Custom fields come from the data source, so unbound appointments get none.
			if (!UnboundMode)
				SourceObjectManager.CreateCustomFields(apt);
		}
		internal void SetDefaultLabelAndStatusProperties(Appointment apt) {
			// Only null keys are filled, each from the first entry. For example, with LabelKey
			// null and three labels, LabelKey becomes Labels[0].Id, while a StatusKey that is
			// already set stays as it is. If the collections are empty, both keys stay null.
			if (apt.LabelKey == null && Labels.Count > 0)
				apt.LabelKey = Labels[0].Id;
			if (apt.StatusKey == null && Statuses.Count > 0)
				apt.StatusKey = Statuses[0].Id;
		}
		internal override ISourceObjectManager<Appointment> CreateSourceObjectManager() { return new Internal.AppointmentSourceObjectManager(this); }


		/// <summary>
		/// The source notification and the queued storage load run on every mapping change. The
		/// flag is set and OnAppointmentsLoaded is called only when the flag was clear, so later
		/// changes before a reload skip those two steps.
		/// </summary>
		protected void OnMappingsChanged(object sender, EventArgs e) {
			SourceObjectManager.NotifySourceChanged(false);
			storage.EnqueueCompleteStorageLoad();
			if (MappingsAreChanged)
				return;
			MappingsAreChanged = true;
			Storage.OnAppointmentsLoaded();
		}
		#region Items
		void OnItemsCollectionChanging(object sender, CollectionChangingEventArgs<Appointment> e) {
			// In batch mode, or while the -ing events are suppressed, no one is asked and nothing
			// is cancelled. Add consults RaiseAppointmentInserting and Remove consults
			// RaiseAppointmentDeleting, and a false answer cancels the change. All other actions
			// pass through unchanged.
			if (SourceObjectManager.BatchMode || this.SourceObjectManager.SuppressIngEvent)
				return;
			if (e.Action == CollectionChangedAction.Add)
				e.Cancel = !Storage.RaiseAppointmentInserting(e.Element);
			if (e.Action == CollectionChangedAction.Remove)
				e.Cancel = !Storage.RaiseAppointmentDeleting(e.Element);
		}
		void OnItemsCollectionChanged(object sender, CollectionChangedEventArgs<Appointment> e) {
			// Subscribers see every change first. A Clear then also raises the storage's
			// collection-cleared notification.
			if (BeforeItemsChanged != null)
				BeforeItemsChanged(sender, e);
			if (e.Action == CollectionChangedAction.Clear)
				Storage.RaiseAppointmentCollectionCleared();
		}
		void OnItemsListChanged(object sender, ListChangedEventArgs e) {
			AppointmentItem apt;
			ItemListChangedEventArgs args = e as Internal.ItemListChangedEventArgs;
			// Only ItemListChangedEventArgs carry the old and new items. For ItemAdded,
			// ItemDeleted and ItemChanged, any other argument type makes the handler return
			// without doing anything.
			switch (e.ListChangedType) {
				case ListChangedType.ItemAdded:
					if (args == null)
						return;
					apt = (AppointmentItem)args.NewItem;
					// Wiring runs between BeginUpdate and CancelUpdate on the item. Edits made
					// during ProcessNewItem, such as the default label and status or the time-zone
					// engine, are therefore closed with CancelUpdate rather than EndUpdate.
					apt.BeginUpdate();
					try {
						ProcessNewItem(apt);
					} finally {
						apt.CancelUpdate();
					}
					// The insert notification is skipped in batch mode and for items that are not
					// yet ready. ProcessTypeChanged raises it later for an occurrence it marks as
					// ready.
					if (SourceObjectManager.BatchMode || !((IInternalPersistentObject)apt).IsReady)
						return;
					// Storage notifications raised from item events are wrapped in
					// SourceObjectManager.LockReset.
					SourceObjectManager.LockReset(() => Storage.OnAppointmentInserted(apt));
					break;
				case ListChangedType.ItemMoved:
					break;
				case ListChangedType.ItemDeleted:
					args = e as Internal.ItemListChangedEventArgs;
					if (args == null)
						return;
					apt = (AppointmentItem)args.OldItem;
					// Unwiring always happens. Batch mode only suppresses the deleted
					// notification.
					ProcessOldItem(apt);
					if (SourceObjectManager.BatchMode)
						return;
					SourceObjectManager.LockReset(() => Storage.OnAppointmentDeleted(apt));
					break;
				case ListChangedType.ItemChanged:
					args = e as Internal.ItemListChangedEventArgs;
					if (args == null)
						return;
					// The old item is fully unwired before the new one is wired. Its tree entry,
					// reminders and source row are released before the replacement adds its own.
					ProcessOldItem((AppointmentItem)args.OldItem);
					ProcessNewItem((AppointmentItem)args.NewItem);
					break;
				case ListChangedType.Reset:
					ProcessReset();
					break;
			}
		}

		/// <summary>
		/// An InvalidAppointment is only linked to this storage. Outside unbound mode,
		/// non-occurrences decide whether to push a row with useInitial. An item without a row
		/// handle takes the result of AssignSourceObject. An item with a handle that is a
		/// persistent object and IsReady gets useInitial false, so AddToSource runs. A persistent
		/// object that is not ready, or any non-persistent object, gets useInitial true and adds
		/// nothing.
		/// </summary>
		void ProcessNewItem(AppointmentItem apt) {
			apt.AddedToItems = true;
			apt.AppointmentStorage = this;
			if (apt is InvalidAppointment)
				return;
			SetDefaultLabelAndStatusProperties(apt);
			SubscribeEvents(apt);
			apt.TimeZoneEngine = Storage.TimeZoneEngine;
			if (apt.Type == AppointmentType.Pattern)
				apt.RecurrenceChain.RegisterOccurrenceCache(OccurrenceCache);
			if (apt.IsBase)
				Tree.Add(apt);
			// For an exception, its pattern is what gets added to the tree.
			if (apt.IsException)
				Tree.Add(apt.Pattern);
			if (!UnboundMode && apt.Type != AppointmentType.Occurrence) {
				bool useInitial = false;
				if (apt.RowHandle == null) {
					useInitial = SourceObjectManager.AssignSourceObject(apt);
					CreateCustomFields(apt);
				} else
					useInitial = apt is IInternalPersistentObject ? !((IInternalPersistentObject)apt).IsReady : true;
				// AddToSource runs under CollectionChangedLocker with the Add action, and its
				// return value replaces the item's RowHandle.
				if (!useInitial)
					SourceObjectManager.CollectionChangedLocker.Lock<AppointmentItem>(appointment => appointment.RowHandle = SourceObjectManager.AddToSource(appointment.RowHandle), apt, System.Collections.Specialized.NotifyCollectionChangedAction.Add);
			}
			Storage.RemindersController.AddAppointment(apt);
		}
		void ProcessOldItem(AppointmentItem apt) {
			// Reminders are removed before any branch. Every removed item leaves the reminders
			// controller, including occurrences, which return early below.
			Storage.RemindersController.RemoveAppointment(apt);
			apt.AddedToItems = false;
			// Occurrences take this short path. They lose their handlers, and outside unbound mode
			// their source row is removed under the locker. RowHandle is cleared as well unless
			// SchedulerCompatibility.StoreDataSourceObjectsInOccurrences is set.
			if (apt.Type == AppointmentType.Occurrence) {
				UnsubscribeEvents(apt);
				if (!UnboundMode && apt.RowHandle != null) {
					SourceObjectManager.CollectionChangedLocker.Lock<object>(delegate(object sourceObject) {
						SourceObjectManager.RemoveFromSource(sourceObject);
						if (!SchedulerCompatibility.StoreDataSourceObjectsInOccurrences)
							apt.RowHandle = null;
					}, apt.RowHandle, System.Collections.Specialized.NotifyCollectionChangedAction.Remove);
				}
				return;
			}
			// Base items leave the tree and lose their handlers, and their source row is removed.
			// Here RowHandle is left on the object.
			if (apt.IsBase) {
				Tree.Remove(apt);
				UnsubscribeEvents(apt);
				if (!UnboundMode && apt.RowHandle != null) {
					SourceObjectManager.CollectionChangedLocker.Lock<object>(delegate(object sourceObject) {
						SourceObjectManager.RemoveFromSource(sourceObject);
					}, apt.RowHandle, System.Collections.Specialized.NotifyCollectionChangedAction.Remove);
				}
			}
			// The pattern's exceptions are cleared silently, without going through the per-item
			// events.
			if (apt.Type == AppointmentType.Pattern)
				((RecurrenceChain2)apt.RecurrenceChain).ClearExceptionsSilently();
			// The pattern's chain deletes a changed occurrence. The same object is then added back
			// to Items, inside BeginUpdate and EndUpdate. Handlers are detached before Add so that
			// ProcessNewItem's SubscribeEvents leaves a single subscription.
			if (apt.Type == AppointmentType.ChangedOccurrence && apt.RecurrencePattern != null) {
				apt.BeginUpdate();
				try {
					apt.Pattern.RecurrenceChain.DeleteOccurrence(apt);
					UnsubscribeEvents(apt);
					Items.Add(apt);
				} finally {
					apt.EndUpdate();
				}
			} else if (apt.Type == AppointmentType.DeletedOccurrence && apt.RecurrencePattern != null) {
				apt.Pattern.RecurrenceChain.DeleteOccurrence(apt);
				if (!UnboundMode && apt.RowHandle != null) {
					SourceObjectManager.CollectionChangedLocker.Lock<object>(delegate(object sourceObject) {
						SourceObjectManager.RemoveFromSource(sourceObject);
					}, apt.RowHandle, System.Collections.Specialized.NotifyCollectionChangedAction.Remove);
				}
			}
		}
		/// <summary>
		/// The tree is emptied first, then every item is wired again through ProcessNewItem, and a
		/// single loaded notification follows.
		/// </summary>
		void ProcessReset() {
			Tree.ClearAll();
			foreach (AppointmentItem apt in Items) {
				ProcessNewItem(apt);
			}
			Storage.OnAppointmentsLoaded();
		}
		/// <summary>
		/// Occurrences and deleted occurrences are not disposed after removal. Every other item
		/// type is.
		/// </summary>
		void OnItemsAfterRemove(object sender, Internal.ItemListChangedEventArgs e) {
			Appointment apt = (Appointment)e.OldItem;
			if (apt.Type != AppointmentType.Occurrence && apt.Type != AppointmentType.DeletedOccurrence)
				apt.Dispose();
		}
		/// <summary>
		/// Storage and the reminders controller are null-checked. Every item is then disposed,
		/// occurrences included, which differs from OnItemsAfterRemove.
		/// </summary>
		void OnItemsBeforeClear(object sender, EventArgs e) {
			Storage?.RemindersController?.Clear();
			Items.ForEach(apt => apt.Dispose());
		}
		#endregion
		#region Appointment properties
		void SubscribeEvents(AppointmentItem apt) {
			apt.PropertyChanging += OnAppointmentPropertyChanging;
			apt.PropertyChanged += OnAppointmentPropertyChanged;
		}
		void UnsubscribeEvents(AppointmentItem apt) {
			apt.PropertyChanging -= OnAppointmentPropertyChanging;
			apt.PropertyChanged -= OnAppointmentPropertyChanged;
		}
		/// <summary>
		/// Examples: "RecurrenceInfo.Start" is reduced to "RecurrenceInfo" and returns true.
		/// "Duration" returns true. "Subject" returns false.
		/// </summary>
		bool IsTreeProperty(string propertyName) {
			string key = propertyName;
			if (key.StartsWith("RecurrenceInfo"))
				key = "RecurrenceInfo";
			return treeProperties.Contains(key);
		}
		/// <summary>
		/// A refused change is cancelled before any tree edit, so the tree is untouched. A Type
		/// change goes to ProcessTypeChanging. For the other tree properties, the item itself (if
		/// it is base) or its pattern (if it is an occurrence) is removed before the value changes.
		/// OnAppointmentPropertyChanged adds it back afterwards, so the tree never keeps an entry
		/// placed by stale values.
		/// </summary>
		void OnAppointmentPropertyChanging(object sender, PropertyChangingEventArgs e) {
			AppointmentItem apt = (AppointmentItem)sender;
			AdvPropertyChangingEventArgs args = e as AdvPropertyChangingEventArgs;
			if (args != null && args.ShouldRaiseEvent && !this.SourceObjectManager.SuppressIngEvent) {
				if (!Storage.RaiseAppointmentChanging(apt, args.PropertyName, args.OldValue, args.NewValue)) {
					args.Cancel = true;
					return;
				}
			}
			if (e.PropertyName == "Type")
				ProcessTypeChanging(apt);
			else {
				if (IsTreeProperty(e.PropertyName)) {
					if (apt.IsBase)
						Tree.Remove(apt);
					if (apt.IsOccurrence && apt.Pattern != null)
						Tree.Remove(apt.Pattern);
				}
			}
		}

		void OnAppointmentPropertyChanged(object sender, PropertyChangedEventArgs e) {
			// While occurrence source objects are being created, property changes are ignored
			// completely: no tracking, source writes, tree edits or notifications take place.
			if (AppointmentSourceObjectManager.OccurrenceSourceObjectCreating)
				return;
			AppointmentItem apt = (AppointmentItem)sender;
			var state = DeferredCommitTracker.Begin(apt);
			if (!UnboundMode) {
				// A RecurrencePattern or RecurrenceIndex change writes RecurrenceInfo, then the
				// property itself. A Duration change writes "End" instead of "Duration".
				if ((e.PropertyName == "RecurrencePattern") || (e.PropertyName == "RecurrenceIndex"))
					SourceObjectManager.SavePropertyValue(apt, "RecurrenceInfo");
				if (e.PropertyName == "Duration")
					SourceObjectManager.SavePropertyValue(apt, "End");
				else
					SourceObjectManager.SavePropertyValue(apt, e.PropertyName);
				if (e.PropertyName == "RecurrenceInfo")
					state.CommitOriginalInterval();
			}
			// Reminder alert times are recomputed from the new Start.
			if (e.PropertyName == "Start")
				apt.Reminders.ForEach(x => x.UpdateAlertInfo());
			if (e.PropertyName == "Type") {
				ProcessTypeChanged(apt);
				state.CommitOriginalInterval();
			} else {
				if (IsTreeProperty(e.PropertyName)) {
					if (apt.IsBase)
						Tree.Add(apt);
					if (apt.IsOccurrence && apt.Pattern != null)
						Tree.Add(apt.Pattern);
				}
			}
			// Any property change on a pattern drops the cached occurrences stored under its
			// RecurrenceInfoId.
			if (apt.Type == AppointmentType.Pattern)
				OccurrenceCache.RemoveOccurrences(apt.RecurrenceInfoId);
			// Editing any property other than Type on a plain occurrence turns it into a
			// ChangedOccurrence through SetType(..., false).
			if (apt.Type == AppointmentType.Occurrence)
				if (e.PropertyName != "Type")
					apt.SetType(AppointmentType.ChangedOccurrence, false);
			if (e.PropertyName == "Start" || e.PropertyName == "End" || e.PropertyName == "Duration")
				state.CommitOriginalInterval();
			// For an exception, the pattern's query time is reset. In bound mode, the pattern's
			// original interval is also marked for commit.
			if (apt.IsException && apt.Pattern != null) {
				apt.Pattern.ResetQueryTime();
				if (!UnboundMode)
					state.CommitPatternOriginalInterval();
			}
			// The tracker is ended before the commit flags are read. Those flags decide which
			// original intervals are saved.
			DeferredCommitTracker.End(apt);
			if (state.CanCommitOriginalInterval)
				SaveOriginalInterval(apt);
			if (state.CanCommitPatternOriginalInterval)
				SaveOriginalInterval(apt.RecurrencePattern);
			this.SourceObjectManager.LockReset(() => {
				storage.RaiseItemPropertyChanged(apt, e.PropertyName);
				Storage.OnAppointmentChanged(apt, new List<string>() { e.PropertyName });
			});
			// The owning storage's Items re-hashes the item, so lookups by the new Id find it.
			if (e.PropertyName == "Id")
				storage.Appointments.Items.UpdateIdHash(apt);
			storage.RemindersController.UpdateAppointment(apt);
		}

		/// <summary>
		/// Nothing is saved while resets are locked, for a null item (for example a missing
		/// RecurrencePattern), or for a plain occurrence. Otherwise both original-occurrence fields
		/// are written.
		/// </summary>
		void SaveOriginalInterval(Appointment apt) {
			if (SourceObjectManager.IsResetLock || apt == null || apt.Type == AppointmentType.Occurrence  )
				return;
			SourceObjectManager.SavePropertyValue(apt, "OriginalOccurrenceStart");
			SourceObjectManager.SavePropertyValue(apt, "OriginalOccurrenceEnd");
		}

		/// <summary>
		/// The item is removed from the tree while its old type still applies. An exception also
		/// remembers and removes its pattern. The old type is stored, and a pattern's exceptions
		/// are cleared silently before the type changes.
		/// </summary>
		void ProcessTypeChanging(AppointmentItem apt) {
			if (apt.IsBase)
				Tree.Remove(apt);
			if (apt.IsException) {
				deletedPattern = apt.RecurrencePattern;
				Tree.Remove(apt.RecurrencePattern);
			}
			previousType = apt.Type;
			if (apt.Type == AppointmentType.Pattern)
				((RecurrenceChain2)apt.RecurrenceChain).ClearExceptionsSilently();
		}

		/// <summary>
		/// This relies on the state saved by ProcessTypeChanging. Items are re-added to the tree
		/// under their new type. An item leaving an exception type puts back its RecurrencePattern,
		/// or the remembered deletedPattern if it became base. A Normal item turned into a Pattern
		/// rebuilds its reminders from its own collection.
		/// </summary>
		void ProcessTypeChanged(AppointmentItem apt) {
			if (apt.IsBase)
				Tree.Add(apt);
			if (apt.IsException && apt.RecurrencePattern != null)
				Tree.Add(apt.RecurrencePattern);
			if (apt.Type == AppointmentType.Occurrence && previousType.HasValue && previousType.Value.IsException())
				Tree.Add(apt.RecurrencePattern);
			if (apt.IsBase && previousType.HasValue && previousType.Value.IsException() && deletedPattern != null)
				Tree.Add(deletedPattern);
			if (apt.Type == AppointmentType.Pattern && previousType == AppointmentType.Normal)
				apt.CreateRemindersFromCollection(apt.Reminders, true, false);
			// An item leaving Occurrence leaves the occurrence cache, copies its pattern's
			// reminders and saves them to the source. It then joins Items if it is ready.
			// Otherwise it is marked ready and the inserted notification is raised directly.
			if (previousType.HasValue && previousType.Value == AppointmentType.Occurrence) {
				OccurrenceCache.RemoveOccurrence(apt);
				if (apt.Pattern != null)
					apt.CreateRemindersFromCollection(apt.Pattern.Reminders, true, false);
				if (!UnboundMode)
					SourceObjectManager.SavePropertyValue(apt, "Reminders");
				if (((IInternalPersistentObject)apt).IsReady)
					Items.Add(apt);
				else {
					((IInternalPersistentObject)apt).IsReady = true;
					SourceObjectManager.LockReset(() => Storage.OnAppointmentInserted(apt));
				}
			}
			// An item becoming an Occurrence moves out of Items and into the occurrence cache.
			if (apt.Type == AppointmentType.Occurrence) {
				Items.Remove(apt);
				OccurrenceCache.AddOccurrence(apt);
			}
			// In bound mode, base items save RecurrenceInfo. A new Pattern registers the
			// occurrence cache and, in bound mode, is added to the manager's pattern load cache.
			if (apt.IsBase) {
				if (!UnboundMode)
					SourceObjectManager.SavePropertyValue(apt, "RecurrenceInfo");
				if (apt.Type == AppointmentType.Pattern) {
					apt.RecurrenceChain.RegisterOccurrenceCache(OccurrenceCache);
					if (!UnboundMode)
						AppointmentSourceObjectManager.AddPatternToLoadCache(apt);
				}
			}
			// Clearing both fields gets the next Type change ready to record fresh state.
			deletedPattern = null;
			previousType = null;
		}

		#endregion
		#region OccurrenceCache handlers
		/// <summary>
		/// A cached occurrence is linked to this storage and subscribed to, like an item in Items.
		/// In bound mode, if AssignSourceObject returns true, the row it refers to is removed from
		/// the source under the locker with the Remove action.
		/// </summary>
		void OnOccurrenceAddedToCache(object sender, Internal.OccurrenceCacheEventArgs e) {
			AppointmentItem apt = (AppointmentItem)e.Occurrence;
			apt.AppointmentStorage = this;
			SubscribeEvents(apt);
			if (!UnboundMode) {
				bool useInitial = this.SourceObjectManager.AssignSourceObject(apt);
				if (useInitial)
					this.SourceObjectManager.CollectionChangedLocker.Lock<AppointmentItem>(a => this.SourceObjectManager.RemoveFromSource(a.RowHandle), apt, NotifyCollectionChangedAction.Remove);
			}
		}
		/// <summary>
		/// This undoes the subscription made in OnOccurrenceAddedToCache.
		/// </summary>
		void OnOccurrenceRemovedFromCache(object sender, Internal.OccurrenceCacheEventArgs e) {
			UnsubscribeEvents((AppointmentItem)e.Occurrence);
		}
		#endregion
		#endregion
		#region IInternalPersistentObjectStorage
		void IPersistentObjectStorage<Appointment>.AppendBaseMappings(MappingCollection target) {
		}
		/// <summary>
		/// These IBatchUpdateable members have empty bodies, so calls through that interface do
		/// nothing.
		/// </summary>
		void IBatchUpdateable.BeginUpdate() {
		}
		void IBatchUpdateable.CancelUpdate() {
		}
		void IBatchUpdateable.EndUpdate() {
		}
		void IPersistentObjectStorage<Appointment>.CreateCustomFields(Appointment apt) {
			CreateCustomFields(apt);
		}
		void IAppointmentStorageBase.SetAppointmentFactory(IAppointmentFactory factory) {
			AppointmentFactory = factory;
		}
		void IPersistentObjectStorage<Appointment>.ValidateDataSource() {
		}
		bool IInternalAppointmentStorage.RaiseLoadException(Exception exception) {
			return RaiseLoadException(exception);
		}
		/// <summary>
		/// Both overloads return a new, empty collection on every call.
		/// </summary>
		AppointmentBaseCollection IInternalAppointmentStorage.GetAppointmentsExpandingPatterns(TimeInterval interval) {
			return new AppointmentBaseCollection();
		}
		AppointmentBaseCollection IInternalAppointmentStorage.GetAppointmentsExpandingPatterns(TimeInterval interval, bool recurringOnly) {
			return new AppointmentBaseCollection();
		}
		void IInternalAppointmentStorage.AttachStorage(ISchedulerStorageBase storage) {
		}
		void IInternalPersistentObjectStorage<Appointment>.LoadObjects(bool keepNonPersistentInformation) {
		}
		/// <summary>
		/// The handler is called directly, with no loading wrapper around it.
		/// </summary>
		void IInternalPersistentObjectStorage<Appointment>.LoadObjectsCore(bool keepNonPersistentInformation, LoadObjectsCoreHandler handler) {
			handler();
		}
		void IInternalPersistentObjectStorage<Appointment>.CommitExistingObject(Appointment obj) {
		}
		void IInternalPersistentObjectStorage<Appointment>.CommitNewObject(Appointment obj) {
		}
		void IInternalPersistentObjectStorage<Appointment>.RollbackExistingObject(Appointment obj) {
		}
		void IInternalPersistentObjectStorage<Appointment>.AppendDefaultMappings(MappingCollection target) {
		}
		void IInternalPersistentObjectStorage<Appointment>.AppendMappings(MappingCollection target) {
		}
		void IInternalPersistentObjectStorage<Appointment>.AppendCustomMappings() {
		}
		void IInternalPersistentObjectStorage<Appointment>.ValidateDataSourceCore(StringCollection errors, DataFieldInfoCollection fields, MappingCollection mappings) {
		}
		void IInternalPersistentObjectStorage<Appointment>.BeginInit() {
		}
		void IInternalPersistentObjectStorage<Appointment>.EndInit() {
		}
		void IInternalPersistentObjectStorage<Appointment>.RaiseReload(bool keepNonPersistentInformation) {
			// Rebuilds the tree from Items. Reading Items and Tree can first reload or load
			// objects if a mapping change is pending.
			Tree.LoadAppointments(Items);
		}
		#endregion
	}
	#endregion
}
