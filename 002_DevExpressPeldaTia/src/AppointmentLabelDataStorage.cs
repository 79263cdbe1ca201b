using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Native;
using DevExpress.DalratraEditors;
namespace DevExpress.PeldaTia {
	#region AppointmentLabelDataStorage
	[Editor("DevExpress.PeldaTia.Design.LabelDataStorageTypeEditor,DevExpress.PeldaTia.v22.1.Design", typeof(UITypeEditor))]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class AppointmentLabelDataStorage : ItemDataStorage<AppointmentLabel>, IPersistentObjectStorage<AppointmentLabel>, IBatchUpdateable, IDisposable {
		#region Fields
		readonly SchedulerDataStorage storage;
		readonly PersistentAppointmentLabelCollection items;
		readonly BatchUpdateHelper dummyUpdateHelper;
		object dataSource;
		string dataMember = String.Empty;
		#endregion
		public AppointmentLabelDataStorage(SchedulerDataStorage storage) {
			this.storage = storage;
			// The batch update helper does nothing, and the IBatchUpdateable members below are
			// empty. Batching of source changes is done by SourceObjectManager.BatchMode instead.
			this.dummyUpdateHelper = new BatchUpdateHelper(new DummyBatchUpdateHandler());
			// The collection starts from the default label set, so a new storage is never empty
			// until it is cleared.
			items = PersistentAppointmentLabelCollection.GetDefaultCollection();
			Items.BeforeClear += OnItemsBeforeClear;
			Items.ListChanged += OnItemsChanged;
			Items.AfterRemove += OnItemsAfterRemove;
			Mappings = new LabelMappingInfo(this);
			Mappings.Changed += OnMappingsChanged;
			CustomFieldMappings = new AppointmentLabelCustomFieldMappingCollection();
			CustomFieldMappings.CollectionChanged += OnMappingsChanged;
		}
		public AppointmentLabel this[int index] { get { return Items.GetByIndex(index); } }
		#region Properties
		[Browsable(false)]
		public PersistentAppointmentLabelCollection Items {
			get {
				// Reading Items while MappingsAreChanged is set reloads from the data source
				// first, so every member that goes through Items, such as Count, Add and the
				// indexer, sees data built with the current mappings. The flag is only ever set
				// here, in OnMappingsChanged.
				if (MappingsAreChanged)
					ReloadData();
				return items;
			}
		}
		[DefaultValue(null)]
		[AttributeProvider(typeof(IListSource))]
		[DXCategory("Data")]
		[Description("Gets or sets the source from which this AppointmentLabelDataStorage should retrieve Labels.")]
		public object DataSource {
			get { return dataSource; }
			set {
				// Assigning the same source again returns early and does not trigger a source
				// reload. Assigning a new one reloads with NotifySourceChanged(true).
				if (dataSource == value)
					return;
				dataSource = value;
				SourceObjectManager.NotifySourceChanged(true);
			}
		}
		[DefaultValue("")]
		[Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design", typeof(UITypeEditor))]
		[DXCategory("Data")]
		[Description("Gets or sets the data source field which supplies data to the storage object.")]
		public string DataMember {
			get { return dataMember; }
			set {
				// An unchanged member name is ignored, so rebinding happens only when the value
				// really changes.
				if (dataMember == value)
					return;
				dataMember = value;
				SourceObjectManager.NotifySourceChanged(true);
			}
		}
		[Browsable(false)]
		public int Count { get { return Items.Count; } }
		[Browsable(false)]
		public SchedulerDataStorage Storage { get { return storage; } }
		[Category("Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Gets an object that specifies how Label properties map to the data source fields.")]
		public LabelMappingInfo Mappings { get; private set; }
		[Category("Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Provides access to custom field mappings for Labels.")]
		public AppointmentLabelCustomFieldMappingCollection CustomFieldMappings { get; private set; }
		[DefaultValue(DXColorSavingType.Auto)]
		[DXCategory("Data")]
		[Description("Gets or sets the type of values stored in the data source field mapped to the LabelMappingInfo.Color property.")]
		public DXColorSavingType ColorSaving {
			get { return Mappings.ColorSaving; }
			set { Mappings.ColorSaving = value; }
		}
		[Browsable(false)]
		public bool IsDisposed { get; private set; }
		internal bool MappingsAreChanged { get; set; }
		#region IPersistentObjectStorage<AppointmentLabel> members
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DefaultValue("")]
		string IPersistentObjectStorage<AppointmentLabel>.Filter { get { return ""; } set { } }
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		CriteriaOperator IPersistentObjectStorage<AppointmentLabel>.FilterCriteria { get { return null; } set { } }
		MappingInfoBase<AppointmentLabel> IPersistentObjectStorage<AppointmentLabel>.Mappings { get { return Mappings; } set { } }
		CustomFieldMappingCollectionBase<AppointmentLabel> IPersistentObjectStorage<AppointmentLabel>.CustomFieldMappings { get { return CustomFieldMappings; } set { } }
		NotificationCollection<AppointmentLabel> IPersistentObjectStorage<AppointmentLabel>.Items { get { return Items; } }
		bool IPersistentObjectStorage<AppointmentLabel>.AutoReload { get; set; }
		ISchedulerStorageBase IPersistentObjectStorage<AppointmentLabel>.Storage { get { return Storage; } }
		bool IPersistentObjectStorage<AppointmentLabel>.IsUpdateLocked { get { return false; } }
		#endregion
		#region IBatchUpdateable
		bool IBatchUpdateable.IsUpdateLocked { get { return false; } }
		BatchUpdateHelper IBatchUpdateable.BatchUpdateHelper { get { return dummyUpdateHelper; } }
		#endregion
		#endregion
		#region RowHandle
		public object GetObjectRow(AppointmentLabel obj) {
			return obj.RowHandle;
		}
		#endregion
		#region AddLabel
		/// <summary>
		/// Adds the specified AppointmentLabel to the current data storage.
		/// </summary>
		/// <param name="label">An object representing a label to be added.</param>
		/// <returns>An integer identifying the Label's position in the data storage.</returns>
		public int Add(AppointmentLabel label) {
			return Items.Add(label);
		}
		/// <summary>
		/// Initializes and adds a new label to the data storage.
		/// </summary>
		/// <param name="displayName">A string value specifying the label's name.</param>
		/// <param name="menuCaption">A string value specifying the label's caption in the appointment label display format dialog.</param>
		/// <returns>A new AppointmentLabel object.</returns>
		public AppointmentLabel Add(string displayName, string menuCaption) {
			int index = Items.Add(displayName, menuCaption);
			// Items.Add returns a position, and the indexer turns that position into the label
			// that was just created.
			return Items[index];
		}
		/// <summary>
		/// Initializes and adds a new label to the data storage.
		/// </summary>
		/// <param name="colorId">A member of the <see cref="DevExpress.PeldaTia.SchedulerColorId"/> enumeration specifying the color of the label; used for displaying appointments with this label (via the AppointmentItem.LabelKey property) .</param>
		/// <param name="displayName">A string value specifying the label's name; used for displaying appointments with this label (via the 
		/// AppointmentItem.LabelKey property).</param>
		/// <param name="menuCaption">A string value specifying the label's caption in the appointment label display format dialog.</param>
		/// <returns>A new AppointmentLabel object.</returns>
		public AppointmentLabel Add(SchedulerColorId colorId, string displayName, string menuCaption) {
			int index = Items.Add(colorId, displayName, menuCaption);
			return Items[index];
		}
		/// <summary>
		/// Initializes and adds a new label to the data storage.
		/// </summary>
		/// <param name="color">A Color object specifying the label's color; used for displaying appointments with this label (via the AppointmentItem.LabelKey property).</param>
		/// <param name="displayName">A string value specifying the label's name; used for displaying appointments with this label (via the 
		/// AppointmentItem.LabelKey property).</param>
		/// <param name="menuCaption">A string value specifying the label's caption in the appointment label display format dialog.</param>
		/// <returns>A new AppointmentLabel object.</returns>
		public AppointmentLabel Add(Color color, string displayName, string menuCaption) {
			int index = Items.Add(color, displayName, menuCaption);
			return Items[index];
		}
		/// <summary>
		/// Adds the specified Labels to the current data storage.
		/// </summary>
		/// <param name="labels">A collection of AppointmentLabel objects to be added.</param>
		public void AddRange(IEnumerable<AppointmentLabel> labels) {
			ICollection collection = labels as ICollection;
			if (collection != null)
				Items.Capacity = Math.Max(Items.Capacity, collection.Count);
			foreach (AppointmentLabel label in labels)
				Add(label);
		}
		/// <summary>
		/// Removes the specified label from the data storage.
		/// </summary>
		/// <param name="label">An AppointmentLabel object which specifies the label to be deleted.</param>
		/// <returns><b>true</b> if the label was found and removed; otherwise <b>false</b>.</returns>
		public bool Remove(AppointmentLabel label) {
			return Items.Remove(label);
		}
		/// <summary>
		/// Determines whether the data storage contains the specified AppointmentLabel.
		/// </summary>
		/// <param name="label">An AppointmentLabel object representing the label to be found in the list of data storage labels.</param>
		/// <returns><b>true</b> if the item is found in the data storage; otherwise, <b>false</b>.</returns>
		public bool Contains(AppointmentLabel label) {
			return Items.Contains(label);
		}
		/// <summary>
		/// Clears the contents of the data storage.
		/// </summary>
		public void Clear() {
			Items.Clear();
		}
		public override void ReloadData() {
			base.ReloadData();
		}
		#endregion
		#region Dispose
		protected override void Dispose(bool disposing) {
			// The base is disposed first. Clear then disposes each label through the BeforeClear
			// handler before the storage is marked disposed.
			base.Dispose(disposing);
			if (disposing) {
				this.Clear();
				this.IsDisposed = true;
			}
		}
		#endregion
		#region GetColumnNames
		public StringCollection GetColumnNames() {
			StringCollection colNames = new StringCollection();
			// The names come from the fields of the current source object manager, so the list
			// reflects the bound source at the time of the call.
			colNames.AddRange(SourceObjectManager.GetDataFields().Select(f => f.Name).ToArray());
			return colNames;
		}
		#endregion
		#region CreateSourceObjectManager
		internal override ISourceObjectManager<AppointmentLabel> CreateSourceObjectManager() {
			return new AppointmentLabelSourceObjectManager(this);
		}
		#endregion
		#region OnMappingsChanged
		protected void OnMappingsChanged(object sender, EventArgs e) {
			// Passing false to NotifySourceChanged and then queuing a full storage load lets the
			// owning storage reload once, not once per mapping edit. The flag below makes the next
			// Items read reload as well.
			SourceObjectManager.NotifySourceChanged(false);
			Storage.EnqueueCompleteStorageLoad();
			if (MappingsAreChanged)
				return;
			MappingsAreChanged = true;
		}
		#endregion
		#region CreateCustomFields
		void CreateCustomFields(AppointmentLabel label) {
			if(!UnboundMode)
				SourceObjectManager.CreateCustomFields(label);
		}
		void IPersistentObjectStorage<AppointmentLabel>.CreateCustomFields(AppointmentLabel obj) {
			CreateCustomFields(obj);
		}
		#endregion
		#region Event Handlers
		void OnItemsChanged(object sender, ListChangedEventArgs e) {
			ItemListChangedEventArgs ev = e as ItemListChangedEventArgs;
			switch (e.ListChangedType) {
				case ListChangedType.ItemAdded:
					ev = e as ItemListChangedEventArgs;
					if(ev != null) {
						AppointmentLabel label = (AppointmentLabel)ev.NewItem;
						ProcessNewItem(label);
						// In batch mode the per-item notification to the owning storage is
						// skipped, which avoids one notification for each label during a bulk
						// load.
						if(!SourceObjectManager.BatchMode)
							Storage.OnLabelInserted();
					}
					break;
				case ListChangedType.ItemDeleted:
					ev = e as ItemListChangedEventArgs;
					if(ev != null) {
						AppointmentLabel label = (AppointmentLabel)ev.OldItem;
						ProcessOldItem(label);
						if(!SourceObjectManager.BatchMode)
							Storage.OnLabelDeleted();
					}
					break;
				case ListChangedType.ItemChanged:
					ev = e as ItemListChangedEventArgs;
					if(ev != null) {
						// A replaced item is handled as a removal followed by an addition, so the
						// old label is unsubscribed and detached from its source row before the
						// new one is bound.
						ProcessOldItem((AppointmentLabel)ev.OldItem);
						ProcessNewItem((AppointmentLabel)ev.NewItem);
					}
					break;
				// After a reset every current label is processed as if newly added. This
				// subscribes the labels again and binds those that have no row yet.
				case ListChangedType.Reset:
					ProcessReset();
					break;
			}
		}
		void OnItemsBeforeClear(object sender, EventArgs e) {
			// Clearing disposes every label before the list empties, because once the list is
			// empty the labels can no longer be reached through Items.
			Items.ForEach(label => label.Dispose());
		}
		void OnItemsAfterRemove(object sender, ItemListChangedEventArgs e) {
			((AppointmentLabel)e.OldItem).Dispose();
		}
		void ProcessNewItem(AppointmentLabel label) {
			SubscribeEvents(label);
			label.AppointmentLabelStorage = this;
			if(UnboundMode)
				return;
			bool assigned = false;
			// Only a label with no RowHandle gets a new source object and custom fields. A label
			// that already carries a row, for example one loaded from the source, keeps that row.
			if (label.RowHandle == null) {
				assigned = SourceObjectManager.AssignSourceObject(label);
				CreateCustomFields(label);
			}
			if (!assigned) {
				// A label whose RowHandle was already set, or one that AssignSourceObject could
				// not bind, has its row pushed to the source through the Add locker. This keeps
				// the storage's own collection-changed handling from adding the row a second time.
				SourceObjectManager.CollectionChangedLocker.Lock<object, object>(sourceObject => SourceObjectManager.AddToSource(sourceObject), label.RowHandle, NotifyCollectionChangedAction.Add);
			}
		}
		void ProcessOldItem(AppointmentLabel label) {
			UnsubscribeEvents(label);
			if (UnboundMode || label.RowHandle == null)
				return;
			// The source row is removed under the Remove locker, so the source's change
			// notification does not come back and remove the label again. A label without a
			// RowHandle has no row to remove.
			SourceObjectManager.CollectionChangedLocker.Lock<object>(sourceObject => SourceObjectManager.RemoveFromSource(sourceObject), label.RowHandle, NotifyCollectionChangedAction.Remove);
		}
		void ProcessReset() {
			foreach (AppointmentLabel label in Items) {
				ProcessNewItem(label);
			}
		}
		void SubscribeEvents(AppointmentLabel label) {
			label.PropertyChanged += new PropertyChangedEventHandler(OnLabelPropertyChanged);
		}
		void UnsubscribeEvents(AppointmentLabel label) {
			label.PropertyChanged -= new PropertyChangedEventHandler(OnLabelPropertyChanged);
		}
		void OnLabelPropertyChanged(object sender, PropertyChangedEventArgs e) {
			AppointmentLabel label = (AppointmentLabel)sender;
			// In unbound mode there is no source to write to, but the owning storage is still told
			// about the change below.
			if(!UnboundMode)
				SourceObjectManager.SavePropertyValue(label, e.PropertyName);
			// The property locker stops nested notifications for the same label and property from
			// raising the storage events again. The source value is saved before the lock, so it
			// is written on every change.
			SourceObjectManager.PropertyLocker.Lock<AppointmentLabel, string>((label2, propertyName) => {
				Storage.RaiseItemPropertyChanged(label2, e.PropertyName);
				Storage.OnLabelChanged();
			}, label, e.PropertyName, label, "");
		}
		#endregion
		#region IPersistentObjectStorage members
		void IPersistentObjectStorage<AppointmentLabel>.AppendBaseMappings(MappingCollection target) { }
		void IBatchUpdateable.BeginUpdate() { }
		void IBatchUpdateable.EndUpdate() { }
		void IBatchUpdateable.CancelUpdate() { }
		void IPersistentObjectStorage<AppointmentLabel>.ValidateDataSource() { }
		#endregion
	}
	#endregion
}
