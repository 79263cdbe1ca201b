/*
 * Holds appointment statuses and keeps them in step with an optional bound data source through the
 * base class's SourceObjectManager. Item-list events drive ProcessNewItem and ProcessOldItem,
 * which hook each status's PropertyChanged and, unless in unbound mode, add or remove its source
 * row. Changes to Mappings or CustomFieldMappings notify the source manager, queue a storage
 * reload and set MappingsAreChanged, which makes the Items getter load objects from the source.
 * The batch-update and filter members of the implemented interfaces do nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using DevExpress.Data.Filtering;
using System.Collections.Specialized;
using System.Security.Permissions;
using DevExpress.PeldaTia.Internal;
using DevExpress.DalratraEditors;
using DevExpress.Utils;
namespace DevExpress.PeldaTia {
	#region AppointmentStatusDataStorage
	[
	TypeConverter(typeof(ExpandableObjectConverter)),
	Editor("DevExpress.PeldaTia.Design.StatusDataStorageTypeEditor,DevExpress.PeldaTia.v22.1.Design", typeof(System.Drawing.Design.UITypeEditor))
	]
	public class AppointmentStatusDataStorage : ItemDataStorage<AppointmentStatus>, IPersistentObjectStorage<AppointmentStatus>, IBatchUpdateable {
		readonly SchedulerDataStorage storage;
		readonly PersistentAppointmentStatusCollection items;
		/// <summary>
		/// Returned by IBatchUpdateable.BatchUpdateHelper; it wraps a dummy handler, and the
		/// BeginUpdate, EndUpdate and CancelUpdate members below are empty.
		/// </summary>
		readonly BatchUpdateHelper dummyUpdateHelper;
		object dataSource;
		string dataMember = "";
		#region AppointmentStatusDataStorage
		public AppointmentStatusDataStorage(SchedulerDataStorage storage) : base() {
			this.storage = storage;
			dummyUpdateHelper = new BatchUpdateHelper(new DummyBatchUpdateHandler());
			// The list handlers are attached only after this collection is built, so statuses it
			// already holds do not pass through ProcessNewItem until a Reset is raised.
			this.items = PersistentAppointmentStatusCollection.GetDefaultCollection();
			// This goes through the Items getter, but MappingsAreChanged is still false here, so
			// no source load is started during construction.
			Items.ListChanged += OnItemsChanged;
			Items.BeforeClear += OnItemsBeforeClear;
			Items.AfterRemove += OnItemsAfterRemove;
			// Both mapping objects route their change events to OnMappingsChanged.
			Mappings = new StatusMappingInfo(this);
			Mappings.Changed += OnMappingsChanged;
			CustomFieldMappings = new AppointmentStatusCustomFieldMappingCollection();
			CustomFieldMappings.CollectionChanged += OnMappingsChanged;
		}
		#endregion
		/// <summary>
		/// Reads through Items, so a pending reload after a mapping change runs before the lookup.
		/// </summary>
		public AppointmentStatus this[int index] { get { return Items.GetByIndex(index); } }
		#region Properties
		[Browsable(false)]
		public PersistentAppointmentStatusCollection Items { 
			get {
				// Every read of Items, including Count and the Add overloads, loads objects from
				// the source while this flag is set.
				if (MappingsAreChanged)
					SourceObjectManager.LoadObjects();
				return this.items; 
			} 
		}
		#region DataSource
		[AttributeProvider(typeof(System.ComponentModel.IListSource))]
		[DXCategory("Data")]
		[DefaultValue(null)]
		[Description("Gets or sets the source from which this AppointmentStatusDataStorage should retrieve Statuses.")]
		public object DataSource { 
			get { return dataSource; }
			set {
				// Object reference comparison: reassigning the same instance does nothing, while
				// any other value notifies the source manager with true.
				if (dataSource == value)
					return;
				dataSource = value;
				SourceObjectManager.NotifySourceChanged(true);
			}
		}
		#endregion
		#region DataMember
		[DefaultValue("")]
		[DXCategory("Data")]
		[Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design", typeof(System.Drawing.Design.UITypeEditor))]
		[Description("Gets or sets the data source field which supplies data to the storage object.")]
		public string DataMember {
			get { return dataMember; }
			set {
				if (dataMember == value)
					return;
				dataMember = value;
				SourceObjectManager.NotifySourceChanged(true);
			}
		}
		#endregion
		[Browsable(false)]
		public int Count { get { return Items.Count; } }
		[Browsable(false)]
		public SchedulerDataStorage Storage { get { return storage; } }
		[Category("Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Gets an object that specifies how Status properties map to the data source fields.")]
		public StatusMappingInfo Mappings { get; private set; }
		[Category("Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Provides access to custom field mappings for Statuses.")]
		public AppointmentStatusCustomFieldMappingCollection CustomFieldMappings { get; private set; }
		#region BrushSaving
		[DXCategory("Data")]
		[DefaultValue(BrushSavingType.Auto)]
		[Description("Gets or sets the type of values stored in the data source field mapped to the StatusMappingInfo.Brush property.")]
		public BrushSavingType BrushSaving {
			// Has no field of its own; the value lives on Mappings.
			get { return Mappings.BrushSaving; }
			set { Mappings.BrushSaving = value; }
		}
		#endregion
		[Browsable(false)]
		public bool IsDisposed { get; private set; }
		#endregion
		internal bool MappingsAreChanged { get; set; }
		#region IPersistentObjectStorage Members
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DefaultValue("")]
		string IPersistentObjectStorage<AppointmentStatus>.Filter { get { return ""; } set { } }
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		CriteriaOperator IPersistentObjectStorage<AppointmentStatus>.FilterCriteria { get { return null; } set { } }
		MappingInfoBase<AppointmentStatus> IPersistentObjectStorage<AppointmentStatus>.Mappings { get { return Mappings; } set { } }
		CustomFieldMappingCollectionBase<AppointmentStatus> IPersistentObjectStorage<AppointmentStatus>.CustomFieldMappings { get { return CustomFieldMappings; } set { } }
		NotificationCollection<AppointmentStatus> IPersistentObjectStorage<AppointmentStatus>.Items { get { return Items; } }
		bool IPersistentObjectStorage<AppointmentStatus>.AutoReload { get; set; }
		ISchedulerStorageBase IPersistentObjectStorage<AppointmentStatus>.Storage { get { return Storage; } }
		/// <summary>
		/// Updates are never reported as locked, through either interface.
		/// </summary>
		bool IPersistentObjectStorage<AppointmentStatus>.IsUpdateLocked { get { return false; } }
		#endregion
		#region IBatchUpdateable Members
		bool IBatchUpdateable.IsUpdateLocked { get { return false; } }
		BatchUpdateHelper IBatchUpdateable.BatchUpdateHelper { get { return dummyUpdateHelper; } }
		#endregion
		public int Add(AppointmentStatus status) {
			return Items.Add(status);
		}
		public AppointmentStatus Add(string displayName, string menuCaption) {
			// Items.Add returns the new item's index, which is then read back. For example, with
			// three statuses present the new one gets index 3, and Items[3] is returned.
			int statusNumber = Items.Add(displayName, menuCaption);
			return Items[statusNumber];
		}
		public AppointmentStatus Add(Color color, string displayName, string menuCaption) {
			int statusNumber = Items.Add(color, displayName, menuCaption);
			return Items[statusNumber];
		}
		public AppointmentStatus Add(Brush brush, string displayName, string menuCaption) {
			// A brush-based status is always added as AppointmentStatusType.Custom.
			int statusNumber = Items.Add(AppointmentStatusType.Custom, displayName, menuCaption, brush);
			return Items[statusNumber];
		}
		public void AddRange(IEnumerable<AppointmentStatus> statuses) {
			System.Collections.ICollection list = statuses as System.Collections.ICollection;
			// Capacity only grows. With capacity 4 and a list of 10, it becomes 10, while a list
			// of 2 leaves it at 4. Plain enumerables skip this step.
			if (list != null)
				Items.Capacity = System.Math.Max(Items.Capacity, list.Count);
			// Each status goes through Add, so each raises its own ItemAdded event and storage
			// notification.
			foreach (AppointmentStatus status in statuses)
				Add(status);
		}
		public bool Remove(AppointmentStatus status) { 
			return Items.Remove(status);
		}
		public bool Contains(AppointmentStatus status) { 
			return Items.Contains(status);
		}
		public void Clear() {
			Items.Clear();
		}
		protected override void Dispose(bool disposing) {
			// The base class disposes first. Only an explicit dispose clears the items, and the
			// clear disposes every status through OnItemsBeforeClear.
			base.Dispose(disposing);
			if (!disposing)
				return;
			Clear();
			IsDisposed = true;
		}
		public object GetObjectRow(AppointmentStatus obj) {
			// The row handle is the status's object in the bound source, and it stays null until
			// one is assigned.
			return obj.RowHandle;
		}
		public StringCollection GetColumnNames() {
			StringCollection names = new StringCollection();
			names.AddRange(SourceObjectManager.GetDataFields().Select(f => f.Name).ToArray());
			return names;
		}
		public override void ReloadData() {
			base.ReloadData();
		}
		internal override ISourceObjectManager<AppointmentStatus> CreateSourceObjectManager() {
			return new AppointmentStatusSourceObjectManager(this);
		}
		protected void OnMappingsChanged(object sender, EventArgs e) {
			// Notifies with false, while DataSource and DataMember changes notify with true. The
			// storage reload is queued on every mapping change, while the flag is only ever set
			// here, never cleared.
			this.SourceObjectManager.NotifySourceChanged(false);
			Storage.EnqueueCompleteStorageLoad();
			if (MappingsAreChanged)
				return;
			MappingsAreChanged = true;
		}
		#region IPersistentObjectStorage<AppointmentStatus> Members
		void IPersistentObjectStorage<AppointmentStatus>.CreateCustomFields(AppointmentStatus obj) {
			CreateCustomFields(obj);
		}
		#endregion
		void CreateCustomFields(AppointmentStatus status) {
			// Custom fields are only created when the storage is bound to a source.
			if (!UnboundMode)
				SourceObjectManager.CreateCustomFields(status);
		}
		#region Event handlers
		void OnItemsChanged(object sender, ListChangedEventArgs e) {
			ItemListChangedEventArgs args = e as ItemListChangedEventArgs;
			switch (e.ListChangedType) {
				case ListChangedType.ItemAdded:
					// ItemAdded processes the new item first, then tells the storage unless the
					// source manager is in batch mode.
					if (args != null) {
						AppointmentStatus status = (AppointmentStatus)args.NewItem;
						ProcessNewItem(status);
						if (!this.SourceObjectManager.BatchMode)
							Storage.OnStatusInserted();
					}
					break;
				case ListChangedType.ItemDeleted:
					args = e as ItemListChangedEventArgs;
					if (args != null) {
						AppointmentStatus status = (AppointmentStatus)args.OldItem;
						ProcessOldItem(status);
						if (!this.SourceObjectManager.BatchMode)
							Storage.OnStatusDeleted();
					}
					break;
				case ListChangedType.ItemChanged:
					args = e as ItemListChangedEventArgs;
					// A replaced item is handled as a removal of the old item plus an addition of
					// the new one, without the storage insert or delete notifications.
					if (args != null) {
						ProcessOldItem((AppointmentStatus)args.OldItem);
						ProcessNewItem((AppointmentStatus)args.NewItem);
					}
					break;
				case ListChangedType.Reset:
					// Reset runs ProcessNewItem again for every current item.
					ProcessReset();
					break;
				default:
					break;
			}
		}
		void OnItemsBeforeClear(object sender, EventArgs e) {
			// Every status is disposed before the list empties. OnItemsAfterRemove does the same
			// for single removals, so Remove and Clear dispose the statuses they take out.
			Items.ForEach(status => { status.Dispose(); });
		}
		void OnItemsAfterRemove(object sender, ItemListChangedEventArgs e) {
			((AppointmentStatus)e.OldItem).Dispose();
		}
		void ProcessNewItem(AppointmentStatus status) {
			SubscribeEvents(status);
			status.AppointmentStatusStorage = this;
			if (UnboundMode)
				return;
			// If the status has no row, AssignSourceObject creates or finds one and reports
			// whether it is new. Custom fields are then created. A status that already had a row,
			// or whose row was not newly created, is added to the source under the collection
			// locker with the Add action.
			bool rowHandleIsNull = status.RowHandle == null;
			bool rowHandleIsNewlyCreated = false;
			if (rowHandleIsNull) {
				rowHandleIsNewlyCreated = SourceObjectManager.AssignSourceObject(status);
				CreateCustomFields(status);
			}
			if(!rowHandleIsNewlyCreated)
				SourceObjectManager.CollectionChangedLocker.Lock<object, object>(sourceObject => SourceObjectManager.AddToSource(sourceObject), status.RowHandle, NotifyCollectionChangedAction.Add);
		}
		void ProcessOldItem(AppointmentStatus status) {
			UnsubscribeEvents(status);
			if (UnboundMode)
				return;
			// Only a status that has a source row is removed from the source, under the same
			// locker used for adds.
			if (status.RowHandle != null) {
				SourceObjectManager.CollectionChangedLocker.Lock<object>(sourceObject => { SourceObjectManager.RemoveFromSource(sourceObject); }, status.RowHandle, NotifyCollectionChangedAction.Remove);
			}
		}
		void ProcessReset() {
			foreach (AppointmentStatus status in Items) {
				ProcessNewItem(status);
			}
		}
		#region Item Subscribers
		void SubscribeEvents(AppointmentStatus status) {
			status.PropertyChanged += OnStatusPropertyChanged;
		}
		void UnsubscribeEvents(AppointmentStatus status) {
			status.PropertyChanged -= OnStatusPropertyChanged;
		}
		#endregion
		void OnStatusPropertyChanged(object sender, PropertyChangedEventArgs e) {
			AppointmentStatus status = (AppointmentStatus)sender;
			// The changed property is written to the source row first, when bound. The storage is
			// then told of the change under the property locker, keyed by the status and property
			// name.
			if (!UnboundMode)
				SourceObjectManager.SavePropertyValue(status, e.PropertyName);
			this.SourceObjectManager.PropertyLocker.Lock<AppointmentStatus, string>(
				(sr, propertyName) => {
					Storage.RaiseItemPropertyChanged(sr, e.PropertyName);
					Storage.OnStatusChanged();
				},
				status,
				e.PropertyName,
				status,
				"");
		}
		#endregion
		#region IPersistentObjectStorage<AppointmentStatus> Members
		/// <summary>
		/// This and the IBatchUpdateable and ValidateDataSource members below are intentionally
		/// empty.
		/// </summary>
		void IPersistentObjectStorage<AppointmentStatus>.AppendBaseMappings(MappingCollection target) {
		}
		#endregion
		#region IBatchUpdateable Members
		void IBatchUpdateable.BeginUpdate() {
		}
		void IBatchUpdateable.EndUpdate() {
		}
		void IBatchUpdateable.CancelUpdate() {
		}
		#endregion
		void IPersistentObjectStorage<AppointmentStatus>.ValidateDataSource() {
		}
	}
	#endregion
}
