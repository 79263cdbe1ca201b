/*
 * Stores the scheduler's appointment dependencies in a collection that can be bound to an external
 * data source through mappings, or kept unbound. Changes to the collection travel through its
 * events: the changing handlers ask the owning SchedulerDataStorage for permission, and the
 * changed handlers wire per-item handlers, push rows to or remove rows from the source object
 * manager, and report inserts, deletes and edits back to the storage. A change to the mappings
 * marks the data as stale, so the next read of Items reloads it first. Many members required by
 * the internal storage interfaces are empty or return fixed values, so batching, init and
 * per-object storage events do nothing here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Utils.Design;
using DevExpress.DalratraEditors;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Data;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Localization;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Services.Internal;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Internal.Implementations;
using DevExpress.PeldaTia.Services;
namespace DevExpress.PeldaTia {
	#region AppointmentDependencyDataStorage
	
	/// <summary>
	/// Shown in the property grid as an expandable object with its own type editor; the constructor
	/// hooks the collection and mapping events, so the instance reacts to changes as soon as it is
	/// built.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[Editor("DevExpress.PeldaTia.Design.DependencyDataStorageTypeEditor,DevExpress.PeldaTia.v22.1.Design", typeof(UITypeEditor))]
	public class AppointmentDependencyDataStorage : ItemDataStorage<AppointmentDependency>, IAppointmentDependencyStorage, IInternalAppointmentDependencyStorage {
		/// <summary>
		/// Owning scheduler storage; the permission requests and the insert, delete, change, clear,
		/// filter and reload notifications raised here all go to it.
		/// </summary>
		readonly SchedulerDataStorage storage;
		/// <summary>
		/// Outside the constructor, members reach this through the Items property, so that any
		/// pending mapping change triggers a reload first.
		/// </summary>
		readonly AppointmentDependencyCollection items;
		/// <summary>
		/// Helper backed by a handler that does nothing. IBatchUpdateable callers get a non-null
		/// helper, while BeginUpdate, EndUpdate and CancelUpdate stay empty.
		/// </summary>
		readonly BatchUpdateHelper dummyUpdateHelper;
		string dataMember = ""; 
		object dataSource;
		/// <summary>
		/// The Filter and FilterCriteria setters keep this and filterString in step.
		/// </summary>
		CriteriaOperator filterCriteria;
		string filterString = "";
		/// <summary>
		/// Built on first access from whichever mapping set matches UnboundMode at that moment,
		/// then cached.
		/// </summary>
		SchedulerFilterHelper filterHelper;
		/// <summary>
		/// Items is read here before Mappings exists. The getter does no reload because
		/// MappingsAreChanged still has its default of false. Changes to Mappings and to
		/// CustomFieldMappings both lead to OnMappingsChanged. The default factory can later be
		/// swapped through SetAppointmentDependencyFactory.
		/// </summary>
		public AppointmentDependencyDataStorage(SchedulerDataStorage storage) {
			this.storage = storage;
			this.items = new AppointmentDependencyItemCollection(storage);
			this.items.CollectionChanging += OnItemsCollectionChanging;
			this.items.CollectionChanged += OnItemsCollectionChanged;
			Items.ListChanged += OnItemsChanged;
			Items.BeforeClear += OnItemsBeforeClear;
			Items.AfterRemove += OnItemsAfterRemove;
			Mappings = new AppointmentDependencyMappingInfo2(this);
			Mappings.Changed += OnMappingsChanged;
			CustomFieldMappings = new AppointmentDependencyCustomFieldMappingCollection();
			CustomFieldMappings.CollectionChanged += OnMappingsChanged;
			dummyUpdateHelper = new BatchUpdateHelper(new DummyBatchUpdateHandler());
			AppointmentDependencyFactory = new AppointmentDependencyFactory2();
		}
		/// <summary>
		/// Goes through Items, so a pending mapping change reloads the data before the element is
		/// read.
		/// </summary>
		public AppointmentDependency this[int index] { get { return Items[index]; } }
		[
		Browsable(false) ]
		public AppointmentDependencyCollection Items {
			// Lazy reload: once OnMappingsChanged has set the flag, the next read of Items, Count
			// or the indexer calls ReloadData before the collection is returned.
			get {
				if (MappingsAreChanged)
					ReloadData();
				return items;
			}
		}
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		Description("Gets an object that specifies bindings established between persistent properties of the appointment dependencies maintained by the current storage and appropriate fields in the data source."),
		Category("Data")
		]
		public AppointmentDependencyMappingInfo Mappings { get; private set; }
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		Editor(typeof(DXCollectionEditorBase), typeof(UITypeEditor)),
		Description("Provides access to the collection of objects specifying how the custom properties of an appointment dependency map to the corresponding data fields."),
		Category("Data")
		]
		public AppointmentDependencyCustomFieldMappingCollection CustomFieldMappings { get; private set; }
		[
		DefaultValue(null),
		AttributeProvider(typeof(IListSource)),
		Description("Gets or sets the object used as the data source to store appointment dependencies."),
		DXCategory("Data")
		]
		public Object DataSource {
			get { return dataSource; }
			set {
				// Reference comparison for the object; assigning the same instance again sends no
				// notification to the source object manager.
				if (dataSource == value)
					return;
				dataSource = value;
				SourceObjectManager.NotifySourceChanged(true);
			}
		}
		[
		DefaultValue(""),
		Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design", typeof(UITypeEditor)),
		Description("Gets or sets the data source member which supplies data to the storage."),
		DXCategory("Data")
		]
		public string DataMember {
			get { return dataMember; }
			set {
				// Strings compare by value, so setting an equal member name does nothing.
				if (dataMember == value)
					return;
				dataMember = value;
				SourceObjectManager.NotifySourceChanged(true);
			}
		}
		[Browsable(false)]
		public SchedulerDataStorage Storage { get { return storage; } }
		[
		DefaultValue(true),
		Description("Gets or sets whether dependencies are automatically fetched from the data source when it is modified."),
		DXCategory("Behavior")
		]
		public bool AutoReload { get; set; } = true;
		[Browsable(false)]
		public int Count { get { return Items.Count; } }
		[
		DefaultValue(""),
		Description("Gets or set an expression used as a criteria to filter dependencies in the storage."),
		DXCategory("Data")
		]
		public string Filter {
			get { return filterString; }
			set {
				// Parsing comes before either field is assigned, so if Parse throws, Filter and
				// FilterCriteria keep their old values and the storage is not notified.
				if (filterString == value)
					return;
				this.filterCriteria = CriteriaOperator.Parse(value);
				this.filterString = value;
				Storage.OnAppointmentDependenciesLoaded();
			}
		}
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public CriteriaOperator FilterCriteria {
			get { return filterCriteria; }
			set {
				// Reference comparison: a distinct criteria object that is equal in content still
				// replaces the old one and notifies the storage. Setting null makes Filter return
				// an empty string.
				if (ReferenceEquals(filterCriteria, value))
					return;
				this.filterString = ReferenceEquals(value, null) ? string.Empty : value.ToString();
				this.filterCriteria = value;
				Storage.OnAppointmentDependenciesLoaded();
			}
		}
		[Browsable(false)]
		public bool IsDisposed { get; private set; }
		internal IAppointmentDependencyFactory AppointmentDependencyFactory { get; set; }
		internal bool MappingsAreChanged { get; set; }
		#region IPersistentObjectStorage<AppointmentDependency>
		/// <summary>
		/// Both update-lock flags are fixed at false, so callers never see this storage as locked.
		/// </summary>
		bool IPersistentObjectStorage<AppointmentDependency>.IsUpdateLocked { get { return false; } }
		bool IBatchUpdateable.IsUpdateLocked { get { return false; } }
		BatchUpdateHelper IBatchUpdateable.BatchUpdateHelper { get { return dummyUpdateHelper; } }
		/// <summary>
		/// The setter ignores the assigned value, so the interface can read the mappings but cannot
		/// replace them; the same holds for CustomFieldMappings.
		/// </summary>
		MappingInfoBase<AppointmentDependency> IPersistentObjectStorage<AppointmentDependency>.Mappings {
			get { return Mappings; }
			set { }
		}
		CustomFieldMappingCollectionBase<AppointmentDependency> IPersistentObjectStorage<AppointmentDependency>.CustomFieldMappings {
			get { return CustomFieldMappings; }
			set { }
		}
		NotificationCollection<AppointmentDependency> IPersistentObjectStorage<AppointmentDependency>.Items { get { return Items; } }
		#endregion
		#region IInternalAppointmentDependencyStorage Members
		IAppointmentDependencyFactory IInternalAppointmentDependencyStorage.DependencyFactory { get { return AppointmentDependencyFactory; } }
		/// <summary>
		/// Picks the mapping set that matches the current mode, the same choice the FilterHelper
		/// getter makes when it is first created.
		/// </summary>
		MappingCollection IInternalPersistentObjectStorage<AppointmentDependency>.ActualMappings {
			get {
				if (!UnboundMode)
					return SourceObjectManager.ActualMappings;
				else
					return SourceObjectManager.UnboundActualMappings;
			}
		}
		/// <summary>
		/// Both members return null, so callers through this interface get no unbound data keeper
		/// and no data manager.
		/// </summary>
		ISchedulerUnboundDataKeeper IInternalPersistentObjectStorage<AppointmentDependency>.UnboundDataKeeper { get { return null; } }
		DataManager<AppointmentDependency> IInternalPersistentObjectStorage<AppointmentDependency>.DataManager { get { return null; } }	
		ISchedulerStorageBase IInternalPersistentObjectStorage<AppointmentDependency>.Storage { get { return Storage; } }
		/// <summary>
		/// Raised by OnItemsCollectionChanged before an end of batch update is reported to the
		/// storage.
		/// </summary>
		event CollectionChangedEventHandler<AppointmentDependency> BeforeItemsChanged;
		SchedulerFilterHelper IInternalPersistentObjectStorage<AppointmentDependency>.FilterHelper {
			get { return filterHelper ?? (filterHelper = new DataStorageFilterHelper(UnboundMode ? SourceObjectManager.UnboundActualMappings : SourceObjectManager.ActualMappings)); }
		}
		bool IInternalPersistentObjectStorage<AppointmentDependency>.IsDisposed { get { return IsDisposed; } }
		bool IInternalPersistentObjectStorage<AppointmentDependency>.IsLoading { get { return false; } }
		event CollectionChangedEventHandler<AppointmentDependency> IInternalPersistentObjectStorage<AppointmentDependency>.BeforeItemsChanged {
			add { BeforeItemsChanged += value; }
			remove { BeforeItemsChanged -= value; }
		}
		/// <summary>
		/// These events have empty accessors: handlers added through the interfaces are dropped and
		/// never invoked.
		/// </summary>
		event EventHandler IInternalAppointmentDependencyStorage.UIChanged { add { } remove { } }
		event EventHandler IInternalPersistentObjectStorage<AppointmentDependency>.MappingsChanged { add { } remove { } }
		event EventHandler IInternalPersistentObjectStorage<AppointmentDependency>.FilterChanged { add { } remove { } }
		event CancelListChangedEventHandler IInternalPersistentObjectStorage<AppointmentDependency>.AutoReloading { add { } remove { } }
		event PersistentObjectStorageReloadEventHandler IInternalPersistentObjectStorage<AppointmentDependency>.Reload { add { } remove { } }
		event EventHandler IInternalPersistentObjectStorage<AppointmentDependency>.ObjectCollectionCleared { add { } remove { } }
		event EventHandler IInternalPersistentObjectStorage<AppointmentDependency>.ObjectCollectionLoaded { add { } remove { } }
		event PersistentObjectCancelEventHandler IInternalPersistentObjectStorage<AppointmentDependency>.ObjectInserting { add { } remove { } }
		event PersistentObjectEventHandler IInternalPersistentObjectStorage<AppointmentDependency>.ObjectInserted { add { } remove { } }
		event PersistentObjectCancelEventHandler IInternalPersistentObjectStorage<AppointmentDependency>.ObjectDeleting { add { } remove { } }
		event PersistentObjectEventHandler IInternalPersistentObjectStorage<AppointmentDependency>.ObjectDeleted { add { } remove { } }
		event PersistentObjectStateChangingEventHandler IInternalPersistentObjectStorage<AppointmentDependency>.InternalObjectChanging { add { } remove { } }
		event PersistentObjectCancelEventHandler IInternalPersistentObjectStorage<AppointmentDependency>.ObjectChanging { add { } remove { } }
		event PersistentObjectEventHandler IInternalPersistentObjectStorage<AppointmentDependency>.ObjectChanged { add { } remove { } }
		event EventHandler IInternalPersistentObjectStorage<AppointmentDependency>.BeforeDisposeAllObjects { add { } remove { } }
		ISchedulerStorageBase IPersistentObjectStorage<AppointmentDependency>.Storage { get { return Storage; } }
		#endregion
		/// <summary>
		/// Goes through Items, so OnItemsCollectionChanging can still cancel the insert. The index
		/// comes from the collection.
		/// </summary>
		public int Add(AppointmentDependency dependency) {
			return Items.Add(dependency);
		}
		/// <summary>
		/// Creates the dependency through the current factory, adds it, and returns the created
		/// object whatever index Add reports.
		/// </summary>
		public AppointmentDependency Add(object parentId, object dependentId) {
			AppointmentDependency dependency = CreateAppointmentDependency(parentId, dependentId);
			Add(dependency);
			return dependency;
		}
		public AppointmentDependency Add(object parentId, object dependentId, AppointmentDependencyType type) {
			AppointmentDependency dependency = CreateAppointmentDependency(parentId, dependentId, type);
			Add(dependency);
			return dependency;
		}
		/// <summary>
		/// dependencies must not be null, since Length is read first. Capacity is raised only up to
		/// the array length, not up to the count plus the length. For example, capacity 4 with 10
		/// new items becomes 10, while capacity 20 with 5 items stays 20.
		/// </summary>
		public void AddRange(AppointmentDependency[] dependencies) {
			Items.Capacity = Math.Max(Items.Capacity, dependencies.Length);
			Items.AddRange(dependencies);
		}
		/// <summary>
		/// Capacity is preset only when the sequence also implements non-generic ICollection, as
		/// arrays and List&lt;T&gt; do. Items are added one by one, so each one raises its own
		/// changing and changed events.
		/// </summary>
		public void AddRange(IEnumerable<AppointmentDependency> dependencies) {
			ICollection col = dependencies as ICollection;
			if (col != null)
				Items.Capacity = Math.Max(Items.Capacity, col.Count);
			foreach (AppointmentDependency dependency in dependencies) 
				Items.Add(dependency);
		}
		public void Remove(AppointmentDependency dependency) {
			Items.Remove(dependency);
		}
		public void Clear() {
			Items.Clear();
		}
		public AppointmentDependency CreateAppointmentDependency(object parentId, object dependentId) {
			return AppointmentDependencyFactory.CreateAppointmentDependency(parentId, dependentId);
		}
		public AppointmentDependency CreateAppointmentDependency(object parentId, object dependentId, AppointmentDependencyType type) {
			return AppointmentDependencyFactory.CreateAppointmentDependency(parentId, dependentId, type);
		}
		/// <summary>
		/// Public entry point that the Items getter calls when MappingsAreChanged is set; it only
		/// delegates to the base class.
		/// </summary>
		public override void ReloadData() {
			base.ReloadData();
		}
		/// <summary>
		/// Mapping handlers are detached before the items are cleared, so the clear triggers no
		/// further source notifications or storage loads. Clearing raises BeforeClear, which
		/// disposes every dependency, and only after that is IsDisposed set.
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
		/// <summary>
		/// Loading and saving delegate to the collection's XML reader and writer, which define the
		/// file format.
		/// </summary>
		public void LoadFromXml(string fileName) {
			Items.ReadXml(fileName);
		}
		public void LoadFromXml(Stream stream) {
			Items.ReadXml(stream);
		}
		public void SaveToXml(string fileName) {
			Items.WriteXml(fileName);
		}
		public void SaveToXml(Stream stream) {
			Items.WriteXml(stream);
		}
		/// <summary>
		/// Returns the source row bound to the dependency; it is null while no row is assigned,
		/// which is the case ProcessNewItem checks for.
		/// </summary>
		public object GetObjectRow(AppointmentDependency obj) {
			return obj.RowHandle;
		}
		/// <summary>
		/// Column names come from the data fields that the source object manager reports for the
		/// current source.
		/// </summary>
		public StringCollection GetColumnNames() {
			StringCollection columns = new StringCollection();
			columns.AddRange(SourceObjectManager.GetDataFields().Select(f => f.Name).ToArray());
			return columns;
		}
		/// <summary>
		/// In unbound mode there is no source row to read from, so no custom fields are created.
		/// </summary>
		internal void CreateCustomFields(AppointmentDependency dependency) {
			if (!UnboundMode)
				SourceObjectManager.CreateCustomFields(dependency);
		}
		internal override ISourceObjectManager<AppointmentDependency> CreateSourceObjectManager() {
			return new AppointmentDependencySourceObjectManager(this);
		}
		/// <summary>
		/// Affects only later calls to CreateAppointmentDependency; dependencies already in the
		/// collection keep what they were created with.
		/// </summary>
		void IAppointmentDependencyStorage.SetAppointmentDependencyFactory(IAppointmentDependencyFactory factory) {
			this.AppointmentDependencyFactory = factory;
		}
		void IPersistentObjectStorage<AppointmentDependency>.ValidateDataSource() {
		}
		void IPersistentObjectStorage<AppointmentDependency>.CreateCustomFields(AppointmentDependency obj) {
		}
		void IPersistentObjectStorage<AppointmentDependency>.AppendBaseMappings(MappingCollection target) {
		}
		void IBatchUpdateable.BeginUpdate() {
		}
		void IBatchUpdateable.EndUpdate() {
		}
		void IBatchUpdateable.CancelUpdate() {
		}
		/// <summary>
		/// Passes false to NotifySourceChanged, unlike the DataSource and DataMember setters, which
		/// pass true. It then queues a full storage load and sets the flag that makes the next
		/// Items read reload.
		/// </summary>
		void OnMappingsChanged(object sender, EventArgs e) {
			SourceObjectManager.NotifySourceChanged(false);
			Storage.EnqueueCompleteStorageLoad();
			if (MappingsAreChanged)
				return;
			MappingsAreChanged = true;
		}
		/// <summary>
		/// In batch mode, or while changing events are suppressed, no permission is asked.
		/// Otherwise an add or remove is cancelled when the storage handler returns false; for
		/// example, an Inserting handler returning false keeps the item out of the collection.
		/// Other actions are never cancelled here.
		/// </summary>
		void OnItemsCollectionChanging(object sender, CollectionChangingEventArgs<AppointmentDependency> e) {
			if (SourceObjectManager.BatchMode || SourceObjectManager.SuppressIngEvent)
				return;
			if (e.Action == CollectionChangedAction.Add)
				e.Cancel = !Storage.RaiseAppointmentDependencyInserting(e.Element);
			if (e.Action == CollectionChangedAction.Remove)
				e.Cancel = !Storage.RaiseAppointmentDependencyDeleting(e.Element);
		}
		/// <summary>
		/// Subscribers of BeforeItemsChanged see each collection change first. The end of a batch
		/// update is then reported to the storage as a clear of the collection.
		/// </summary>
		void OnItemsCollectionChanged(object sender, CollectionChangedEventArgs<AppointmentDependency> e) {
			if (BeforeItemsChanged != null)
				BeforeItemsChanged(sender, e);
			if (e.Action == CollectionChangedAction.EndBatchUpdate) {
				Storage.RaiseAppointmentDependencyCollectionCleared();
			}
		}
		/// <summary>
		/// The casts expect every element to be an AppointmentDependencyItem, and any other type
		/// throws InvalidCastException. In batch mode, inserts and deletes are still wired to the
		/// source, but the storage is not told about them one by one.
		/// </summary>
		void OnItemsChanged(object sender, ListChangedEventArgs e) {
			switch (e.ListChangedType) {
				case ListChangedType.ItemAdded:
					ItemListChangedEventArgs addE = e as ItemListChangedEventArgs;
					if (addE != null) {
						AppointmentDependencyItem dependency = (AppointmentDependencyItem)addE.NewItem;
						ProcessNewItem(dependency);
						if (!SourceObjectManager.BatchMode)
							Storage.OnAppointmentDependencyInserted(dependency);
					}
					break;
				case ListChangedType.ItemDeleted:
					ItemListChangedEventArgs removeE = e as ItemListChangedEventArgs;
					if (removeE != null) {
						AppointmentDependencyItem dependency = (AppointmentDependencyItem)removeE.OldItem;
						ProcessOldItem(dependency);
						if (!SourceObjectManager.BatchMode)
							Storage.OnAppointmentDependencyDeleted(dependency);
					}
					break;
				// An edit replaces one element with another: the old one is unhooked and its row
				// removed, then the new one is hooked and its row added, with no storage insert or
				// delete notice.
				case ListChangedType.ItemChanged:
					ItemListChangedEventArgs changedE = e as ItemListChangedEventArgs;
					if (changedE != null) {
						ProcessOldItem((AppointmentDependencyItem)changedE.OldItem);
						ProcessNewItem((AppointmentDependencyItem)changedE.NewItem);
					}
					break;
				case ListChangedType.Reset:
					ProcessReset();
					break;
			}
		}
		/// <summary>
		/// Hooks the item's events and sets its back-reference in both modes. In bound mode there
		/// are three cases: an item with no row gets one assigned and custom fields created; an
		/// item that already has a row keeps assigned false, so that row is added to the source;
		/// and when assignment fails, the current RowHandle is passed to AddToSource. Both adds go
		/// through CollectionChangedLocker with the Add action.
		/// </summary>
		void ProcessNewItem(AppointmentDependencyItem dependency) {
			SubscribeEvents(dependency);
			dependency.AppointmentDependencyStorage = this;
			if (!UnboundMode) {
				bool assigned = false;
				if (dependency.RowHandle == null) {
					assigned = SourceObjectManager.AssignSourceObject(dependency);
					CreateCustomFields(dependency);
				}
				if (!assigned)
					SourceObjectManager.CollectionChangedLocker.Lock((sourceObject) => SourceObjectManager.AddToSource(sourceObject), dependency.RowHandle, NotifyCollectionChangedAction.Add);
			}
		}
		/// <summary>
		/// Always unhooks the item's events, but removes a row from the source only in bound mode
		/// and only if the item has one.
		/// </summary>
		void ProcessOldItem(AppointmentDependencyItem dependency) {
			UnsubscribeEvents(dependency);
			if (!UnboundMode && dependency.RowHandle != null)
				SourceObjectManager.CollectionChangedLocker.Lock((sourceObject) => { SourceObjectManager.RemoveFromSource(sourceObject); }, dependency.RowHandle, NotifyCollectionChangedAction.Remove);
		}
		/// <summary>
		/// Runs every current item through ProcessNewItem, so a reset rebuilds handlers,
		/// back-references and source rows for the whole collection.
		/// </summary>
		void ProcessReset() {
			foreach(AppointmentDependencyItem dependency in Items) {
				ProcessNewItem(dependency);
			}
		}
		void SubscribeEvents(AppointmentDependencyItem dependency) {
			dependency.StateChanging += OnAppointmentDependencyStateChanging;
			dependency.PropertyChanged += OnAppointmentDependencyPropertyChanged;
		}
		void UnsubscribeEvents(AppointmentDependencyItem dependency) {
			dependency.StateChanging -= OnAppointmentDependencyStateChanging;
			dependency.PropertyChanged -= OnAppointmentDependencyPropertyChanged;
		}
		/// <summary>
		/// Only the Changed state asks for permission; other state transitions, and changes made
		/// while the suppress flag is set, go through uncancelled. A false result from the storage
		/// cancels the change.
		/// </summary>
		void OnAppointmentDependencyStateChanging(object sender, PersistentObjectStateChangingEventArgs e) {
			if (e.State != PersistentObjectState.Changed || SourceObjectManager.SuppressIngEvent)
				return;
			e.Cancel = !Storage.RaiseAppointmentDependencyChanging((AppointmentDependency)e.Object, e.PropertyName, e.OldValue, e.NewValue);
		}
		/// <summary>
		/// In bound mode the new value is written to the source row first. Then the property and
		/// dependency change notices are raised inside LockReset and PropertyLocker, keyed by the
		/// item and the property name.
		/// </summary>
		void OnAppointmentDependencyPropertyChanged(object sender, PropertyChangedEventArgs e) {
			AppointmentDependencyItem item = (AppointmentDependencyItem)sender;
			if (!UnboundMode)
				SourceObjectManager.SavePropertyValue(item, e.PropertyName);
			SourceObjectManager.LockReset( () => {
				SourceObjectManager.PropertyLocker.Lock((dependency, propertyName) => {
					Storage.RaiseItemPropertyChanged(dependency, e.PropertyName);
					Storage.OnAppointmentDependencyChanged(dependency);
				}, item, e.PropertyName, item, string.Empty);
				});
		}
		/// <summary>
		/// Each dependency is disposed just before a clear, and a removed one just after its
		/// removal (OnItemsAfterRemove), so an item that has left the collection is disposed.
		/// </summary>
		void OnItemsBeforeClear(object sender, EventArgs e) {
			Items.ForEach(res => res.Dispose());
		}
		void OnItemsAfterRemove(object sender, ItemListChangedEventArgs e) {
			((AppointmentDependency)e.OldItem).Dispose();
		}
		#region IInternalAppointmentDependencyStorage Members
		/// <summary>
		/// Lookups by the parent and dependent ids are answered by the collection.
		/// </summary>
		bool IInternalAppointmentDependencyStorage.Contains(object id1, object id2) {
			return Items.Contains(id1, id2);
		}
		AppointmentDependencyBaseCollection IInternalAppointmentDependencyStorage.GetAllDependenciesById(object id) {
			return Items.GetAllDependenciesById(id);
		}
		void IInternalPersistentObjectStorage<AppointmentDependency>.AppendMappings(MappingCollection target) {
		}
		void IInternalPersistentObjectStorage<AppointmentDependency>.AppendCustomMappings() {
		}
		void IInternalPersistentObjectStorage<AppointmentDependency>.AppendDefaultMappings(MappingCollection target) { 
		}
		void IInternalAppointmentDependencyStorage.AttachStorage(ISchedulerStorageBase storage) { }
		void IInternalPersistentObjectStorage<AppointmentDependency>.BeginInit() { }
		void IInternalPersistentObjectStorage<AppointmentDependency>.EndInit() { }
		void IInternalPersistentObjectStorage<AppointmentDependency>.CommitExistingObject(AppointmentDependency obj) { }
		void IInternalPersistentObjectStorage<AppointmentDependency>.CommitNewObject(AppointmentDependency obj) { }
		void IInternalPersistentObjectStorage<AppointmentDependency>.LoadObjects(bool keepNonPersistentInformation) {
		}
		/// <summary>
		/// Runs the handler at once, with no loading state around it; keepNonPersistentInformation
		/// is ignored.
		/// </summary>
		void IInternalPersistentObjectStorage<AppointmentDependency>.LoadObjectsCore(bool keepNonPersistentInformation, LoadObjectsCoreHandler handler) {
			handler();
		}
		void IInternalPersistentObjectStorage<AppointmentDependency>.RaiseReload(bool keepNonPersistentInformation) {
		}
		void IInternalPersistentObjectStorage<AppointmentDependency>.RollbackExistingObject(AppointmentDependency obj) { }
		void IInternalPersistentObjectStorage<AppointmentDependency>.ValidateDataSourceCore(StringCollection errors, DataFieldInfoCollection fields, MappingCollection mappings) {
		}
		#endregion
	}
	#endregion
}
