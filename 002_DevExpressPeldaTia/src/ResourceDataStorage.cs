/*
 * Keeps the scheduler's resources in a ResourceCollection and keeps that collection in step with
 * an optional bound data source, the owning SchedulerDataStorage and a cache of filtered views.
 * Changes to the collection arrive as collection and list events. The handlers push added or
 * removed rows to the source object manager, attach or detach per-item handlers, clear the cache
 * and pass notifications to the owning storage, which can cancel inserts, deletes and
 * modifications. Filtered and visible views are built on demand from the two filter criteria and
 * any storage-level filter subscription, then held in FilteredResourcesCache until a change clears
 * it. Many interface members do nothing, or return null, false or an inert helper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Collections.Specialized;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Utils;
using DevExpress.Utils.Design;
using DevExpress.DalratraEditors;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Data;
using DevExpress.PeldaTia.Internal.Implementations;
#pragma warning disable 1591
namespace DevExpress.PeldaTia {
	/// <summary>
	/// Resource storage that answers both the public storage interface and the internal one.
	/// Members that only satisfy those interfaces are mostly empty, so callers relying on batch
	/// updates, commit or rollback, or the per-object events get no effect from this type.
	/// </summary>
	[Editor("DevExpress.PeldaTia.Design.ResourceDataStorageTypeEditor,DevExpress.PeldaTia.v22.1.Design", typeof(UITypeEditor)), TypeConverter(typeof(ExpandableObjectConverter))]
	public class ResourceDataStorage : ItemDataStorage<Resource>, IResourceStorage, IInternalResourceStorage {
		/// <summary>
		/// Owning scheduler storage. Most changes here are reported to it, and its Raise*ing
		/// methods decide whether an insert, delete or modification goes ahead.
		/// </summary>
		readonly SchedulerDataStorage storage;
		readonly ResourceCollection items;
		/// <summary>
		/// Helper returned through IBatchUpdateable. It wraps a dummy handler, and the BeginUpdate,
		/// EndUpdate and CancelUpdate members below are empty.
		/// </summary>
		readonly BatchUpdateHelper dummyUpdateHelper;
		object dataSource = null;
		string dataMember = "";
		string filterString = "";
		/// <summary>
		/// Parsed form of filterString. The Filter and FilterCriteria setters each update both
		/// fields, so the pair always describes the same expression.
		/// </summary>
		CriteriaOperator filterCriteria = null;
		/// <summary>
		/// Second criteria, applied only when a caller asks for the resource-tree filter. It is
		/// paired with resourceTreeFilterString in the same way as the main filter.
		/// </summary>
		CriteriaOperator resourceTreeFilterCriteria = null;
		string resourceTreeFilterString;
		readonly ResourcesTreeColumnInfos resourcesTreeSortedColumns;
		/// <summary>
		/// Watches resourcesTreeSortedColumns. A change clears the view cache and tells the storage
		/// that the sort order changed.
		/// </summary>
		NotificationCollectionChangedListener<ResourcesTreeColumnInfo> sortedColumnsListener;
		/// <summary>
		/// Built lazily by the FilterHelper accessor and reset to null by ReloadData, so the next
		/// access rebuilds it from the mappings current at that time.
		/// </summary>
		SchedulerFilterHelper filterHelper; 
		/// <summary>
		/// Holds the views computed by the Get* methods below, keyed per view and per filter flag.
		/// Almost every change handler clears it.
		/// </summary>
		FilteredResourcesCache FilteredResourcesCache { get; } = new FilteredResourcesCache();
		/// <summary>
		/// The collection is created and wired up first, because the mapping objects are
		/// constructed with this instance and later handlers read Items. AutoReload is switched on
		/// last.
		/// </summary>
		public ResourceDataStorage(SchedulerDataStorage storage)
			: base() {
			this.storage = storage;
			this.items = new ResourceCollection(storage);
			this.items.CollectionChanging += OnItemsCollectionChanging;
			this.items.CollectionChanged += OnItemsCollectionChanged;
			this.items.ListChanged += OnItemsChanged;
			this.items.BeforeClear += OnItemsBeforeClear;
			this.items.AfterRemove += OnItemsAfterRemove;
			// Both properties hold the same ResourceMappingInfo2 instance. The typed internal
			// reference gives access to ColorSavingType.
			this.Mappings = this.MappingsInternal = new ResourceMappingInfo2(this);
			Mappings.Changed += OnMappingsChanged;
			this.CustomFieldMappings = new ResourceCustomFieldMappingCollection();
			CustomFieldMappings.CollectionChanged += OnMappingsChanged;
			this.dummyUpdateHelper = new BatchUpdateHelper(new DummyBatchUpdateHandler());
			this.ResourceFactory = new ResourceFactory2(this);
			resourcesTreeSortedColumns = new ResourcesTreeColumnInfos();
			sortedColumnsListener = new NotificationCollectionChangedListener<ResourcesTreeColumnInfo>(resourcesTreeSortedColumns);
			sortedColumnsListener.Changed += SortedColumnsListenerChanged;
			AutoReload = true;
		}
		/// <summary>
		/// Reads through Items rather than the field, so an index access can trigger ReloadData
		/// while MappingsAreChanged is set.
		/// </summary>
		public Resource this[int index] { get { return Items[index]; } }
		#region Properties
		[Category("Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Gets an object that allows the persistent properties of the resources maintained by the current storage to be bound to appropriate fields in the data source.")]
		public ResourceMappingInfo Mappings { get; private set; }
		[Category("Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor(typeof(DXCollectionEditorBase), typeof(UITypeEditor))]
		[Description("Provides access to the collection of objects, representing mappings of the resources’ custom properties to appropriate data fields.")]
		public ResourceCustomFieldMappingCollection CustomFieldMappings { get; private set; }
		[Browsable(false)]
		public ResourceCollection Items {
			get {
				// Pending mapping changes are applied lazily. Any read of Items reloads the data
				// first, so callers never see rows built with outdated mappings.
				if (MappingsAreChanged)
					ReloadData();
				return items;
			}
		}
		[DefaultValue(DXColorSavingType.Auto), Description("Gets or sets a type of format to store the color information."), DalratraEditors.DXCategory("Behavior")]
		public DXColorSavingType ColorSaving {
			// The value is stored on the mapping object rather than in a field here, so it travels
			// with the mappings.
			get { return MappingsInternal.ColorSavingType; }
			set { MappingsInternal.ColorSavingType = value; }
		}
		[DefaultValue(null), AttributeProvider(typeof(IListSource)), Description("Gets or sets the object used as the data source to store resources."), DalratraEditors.DXCategory("Data")]
		public object DataSource {
			get { return dataSource; }
			set {
				// Assigning the same instance again does nothing. A different value tells the
				// source object manager that the source changed, passing true. DataMember below
				// follows the same rule.
				if (dataSource != value) {
					dataSource = value;
					SourceObjectManager.NotifySourceChanged(true);
				}
			}
		}
		[DefaultValue(""), Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design", typeof(UITypeEditor)), Description("Gets or sets the data source member which supplies data to the storage."), DalratraEditors.DXCategory("Data")]
		public string DataMember {
			get { return dataMember; }
			set {
				if (dataMember != value) {
					dataMember = value;
					SourceObjectManager.NotifySourceChanged(true);
				}
			}
		}
		[Browsable(false)]
		public SchedulerDataStorage Storage { get { return storage; } }
		[DefaultValue(true), Description("Gets or sets whether resources are automatically fetched from the data source when it is modified."), DalratraEditors.DXCategory("Behavior")]
		public bool AutoReload { get; set; }
		[Browsable(false)]
		public int  Count { get { return Items.Count; } }
		[DefaultValue(""), Description("Gets or set an expression used as a criteria to filter resources in the storage."), DalratraEditors.DXCategory("Data")]
		public string Filter {
			get { return filterString; }
			// An equal string returns early. Otherwise the cache is cleared and the string is
			// parsed. filterString is set only after Parse returns, so the string and the criteria
			// stay paired. The storage is then notified with false, meaning the main filter and
			// not the tree filter.
			set {
				if (filterString == value)
					return;
				FilteredResourcesCache.Clear();
				filterCriteria = CriteriaOperator.Parse(value);
				filterString = value;
				Storage.OnResourcesLoaded(false);
			}
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CriteriaOperator FilterCriteria {
			get { return filterCriteria; }
			// A null criteria stores an empty Filter string. Any other criteria stores its
			// ToString text, so reading Filter afterwards shows the expression in text form.
			set {
				if (filterCriteria == value)
					return;
				FilteredResourcesCache.Clear();
				filterString = Object.ReferenceEquals(value, null) ? "" : value.ToString();
				filterCriteria = value;
				Storage.OnResourcesLoaded(false);
			}
		}
		[Browsable(false)]
		public bool IsDisposed { get; private set; }
		#endregion
		/// <summary>
		/// Turns caching of the filtered views on or off. The flag itself is kept inside
		/// FilteredResourcesCache.
		/// </summary>
		internal bool EnableCache {
			get { return FilteredResourcesCache.Enabled; }
			set { FilteredResourcesCache.Enabled = value; }
		}
		internal ResourceMappingInfo2 MappingsInternal { get; private set; }
		internal IResourceFactory ResourceFactory { get; set; }
		/// <summary>
		/// Set by OnMappingsChanged. While it is true, reading Items reloads the data.
		/// </summary>
		internal bool MappingsAreChanged { get; set; }
		internal string ResourcesTreeFilter {
			get { return resourceTreeFilterString; }
			// Mirrors Filter, but it drives resourceTreeFilterCriteria and notifies the storage
			// with true.
			set {
				if (resourceTreeFilterString == value)
					return;
				FilteredResourcesCache.Clear();
				resourceTreeFilterCriteria = CriteriaOperator.Parse(value);
				resourceTreeFilterString = value;
				Storage.OnResourcesLoaded(true);
			}
		}
		internal CriteriaOperator ResourceTreeFilterCriteria {
			get { return resourceTreeFilterCriteria; }
			set {
				if (resourceTreeFilterCriteria == value)
					return;
				FilteredResourcesCache.Clear();
				resourceTreeFilterString = Object.ReferenceEquals(value, null) ? "" : value.ToString();
				resourceTreeFilterCriteria = value;
				Storage.OnResourcesLoaded(true);
			}
		}
		/// <summary>
		/// Explicit interface setters are empty, so assignments made through the interface are
		/// silently dropped.
		/// </summary>
		MappingInfoBase<Resource> IPersistentObjectStorage<Resource>.Mappings { get { return Mappings; } set { } }
		CustomFieldMappingCollectionBase<Resource> IPersistentObjectStorage<Resource>.CustomFieldMappings { get { return CustomFieldMappings; } set { } }
		NotificationCollection<Resource> IPersistentObjectStorage<Resource>.Items { get { return Items; } }
		/// <summary>
		/// Converts between the two color-saving enums in both directions using the
		/// ConvertColorSaving overloads near the end of the class.
		/// </summary>
		ColorSavingType IResourceStorageBase.ColorSaving { get { return ConvertColorSaving(ColorSaving); } set { ColorSaving = ConvertColorSaving(value); } }
		ISchedulerStorageBase IPersistentObjectStorage<Resource>.Storage { get { return this.Storage; } }
		ISchedulerStorageBase IInternalPersistentObjectStorage<Resource>.Storage { get { return this.Storage; } }
		/// <summary>
		/// This storage never reports itself as update-locked, whichever interface is used to ask.
		/// </summary>
		bool IPersistentObjectStorage<Resource>.IsUpdateLocked { get { return false; } }
		bool IBatchUpdateable.IsUpdateLocked { get { return false; } }
		BatchUpdateHelper IBatchUpdateable.BatchUpdateHelper { get { return dummyUpdateHelper; } }
		ResourcesTreeColumnInfos IInternalResourceStorage.ResourcesTreeSortedColumns { get { return resourcesTreeSortedColumns; } }
		string IInternalResourceStorage.ResourcesTreeFilter { get { return ResourcesTreeFilter; } set { ResourcesTreeFilter = value; } }
		IResourceFactory IInternalResourceStorage.ResourceFactory { get { return ResourceFactory; } }
		/// <summary>
		/// Unbound mode reads the unbound mapping set and bound mode reads the regular one. The
		/// FilterHelper accessor below makes the same choice.
		/// </summary>
		MappingCollection IInternalPersistentObjectStorage<Resource>.ActualMappings { get { return UnboundMode ? SourceObjectManager.UnboundActualMappings : SourceObjectManager.ActualMappings; } }
		/// <summary>
		/// Built only on first access and then reused, even if UnboundMode changes, until
		/// ReloadData clears the field.
		/// </summary>
		SchedulerFilterHelper IInternalPersistentObjectStorage<Resource>.FilterHelper { get { return filterHelper ?? (filterHelper = new DataStorageFilterHelper(UnboundMode ? SourceObjectManager.UnboundActualMappings : SourceObjectManager.ActualMappings)); } }
		ISchedulerUnboundDataKeeper IInternalPersistentObjectStorage<Resource>.UnboundDataKeeper { get { return null; } }
		DataManager<Resource> IInternalPersistentObjectStorage<Resource>.DataManager { get { return null; } }
		bool IInternalPersistentObjectStorage<Resource>.IsLoading { get { return false; } }
		/// <summary>
		/// Private backing event for the interface event below. It is raised from
		/// OnItemsCollectionChanged before the cache is cleared.
		/// </summary>
		event CollectionChangedEventHandler<Resource> BeforeItemsChanged;
		event CollectionChangedEventHandler<Resource> IInternalPersistentObjectStorage<Resource>.BeforeItemsChanged {
			add { BeforeItemsChanged += value; }
			remove { BeforeItemsChanged -= value; }
		}
		/// <summary>
		/// These event accessors are empty. Subscriptions are discarded and the events are never
		/// raised, so listeners must use the owning storage's notifications instead.
		/// </summary>
		event PersistentObjectEventHandler IInternalResourceStorage.ResourceVisibilityChanged { add { } remove { } }
		event EventHandler IInternalResourceStorage.SortedColumnsChanged { add { } remove { } }
		event EventHandler IInternalPersistentObjectStorage<Resource>.MappingsChanged { add { } remove { } }
		event EventHandler IInternalPersistentObjectStorage<Resource>.FilterChanged { add { } remove { } }
		event CancelListChangedEventHandler IInternalPersistentObjectStorage<Resource>.AutoReloading { add { } remove { } }
		event PersistentObjectStorageReloadEventHandler IInternalPersistentObjectStorage<Resource>.Reload { add { } remove { } }
		event EventHandler IInternalPersistentObjectStorage<Resource>.ObjectCollectionCleared { add { } remove { } }
		event EventHandler IInternalPersistentObjectStorage<Resource>.ObjectCollectionLoaded { add { } remove { } }
		event PersistentObjectCancelEventHandler IInternalPersistentObjectStorage<Resource>.ObjectInserting { add { } remove { } }
		event PersistentObjectEventHandler IInternalPersistentObjectStorage<Resource>.ObjectInserted { add { } remove { } }
		event PersistentObjectCancelEventHandler IInternalPersistentObjectStorage<Resource>.ObjectDeleting { add { } remove { } }
		event PersistentObjectEventHandler IInternalPersistentObjectStorage<Resource>.ObjectDeleted { add { } remove { } }
		event PersistentObjectStateChangingEventHandler IInternalPersistentObjectStorage<Resource>.InternalObjectChanging { add { } remove { } }
		event PersistentObjectCancelEventHandler IInternalPersistentObjectStorage<Resource>.ObjectChanging { add { } remove { } }
		event PersistentObjectEventHandler IInternalPersistentObjectStorage<Resource>.ObjectChanged { add { } remove { } }
		event EventHandler IInternalPersistentObjectStorage<Resource>.BeforeDisposeAllObjects { add { } remove { } }
		#region Public Methods
		/// <summary>
		/// Returns the index reported by Items.Add. The insertion runs through the
		/// CollectionChanging handler, so the storage's inserting event can cancel it.
		/// </summary>
		public int Add(Resource resource) {
			return Items.Add(resource);
		}
		/// <summary>
		/// Builds the resource through ResourceFactory, then adds it, and returns the created
		/// object rather than an index.
		/// </summary>
		public Resource Add(object id) {
			Resource res = CreateResource(id);
			Add(res);
			return res;
		}
		public Resource Add(object id, string caption) {
			Resource res = CreateResource(id, caption);
			Add(res);
			return res;
		}
		public Resource Add(object id, string caption, Color color) {
			Resource res = CreateResource(id, caption, color);
			Add(res);
			return res;
		}
		public void AddRange(Resource[] resources) {
			// Capacity only ever grows here, to at least the array length. A null array throws at
			// resources.Length before anything is added.
			Items.Capacity = Math.Max(Items.Capacity, resources.Length);
			Items.AddRange(resources);
		}
		public void AddRange(IEnumerable<Resource> resources) {
			// Capacity is pre-sized only when the sequence is an ICollection, since only then is
			// its count known up front. Every element goes through Items.Add one at a time,
			// raising its own events.
			ICollection sourceCollection = resources as ICollection;
			if (sourceCollection != null)
				Items.Capacity = Math.Max(Items.Capacity, sourceCollection.Count);
			foreach (Resource resource in resources) {
				Items.Add(resource);
			}
		}
		public void Clear() {
			Items.Clear();
		}
		public bool Contains(Resource resource) {
			return Items.Contains(resource);
		}
		public void Remove(Resource resource) {
			Items.Remove(resource);
		}
		protected override void Dispose(bool disposing) {
			// The base is disposed first. Handlers are then detached before Items.Clear, whose
			// BeforeClear handler disposes every resource. IsDisposed is set only after all of
			// that has finished.
			base.Dispose(disposing);
			if (disposing) {
				this.Mappings.Changed -= OnMappingsChanged;
				this.CustomFieldMappings.CollectionChanged -= OnMappingsChanged;
				sortedColumnsListener.Changed -= SortedColumnsListenerChanged;
				Items.Clear();
				IsDisposed = true;
			}
		}
		public Resource CreateResource(object id) {
			// The factory result is cast to ResourceItem. A factory that returns another Resource
			// type makes this throw InvalidCastException. The new resource is not added to the
			// storage.
			ResourceItem resource = (ResourceItem)ResourceFactory.CreateResource();
			resource.SetId(id);
			return resource;
		}
		public Resource CreateResource(object id, string caption) {
			ResourceItem resource = (ResourceItem)ResourceFactory.CreateResource();
			resource.SetId(id);
			resource.Caption = caption;
			return resource;
		}
		public Resource CreateResource(object id, string caption, Color color) {
			ResourceItem resource = (ResourceItem)ResourceFactory.CreateResource();
			resource.SetId(id);
			resource.Caption = caption;
			resource.Color = color;
			return resource;
		}
		public Resource GetResourceById(object resourceId) {
			return Items.GetResourceById(resourceId);
		}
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
		public override void ReloadData() {
			// Clearing the helper first makes the next FilterHelper access build it from the
			// reloaded mappings.
			filterHelper = null;
			base.ReloadData();
		}
		#endregion
		public object GetObjectRow(Resource obj) {
			// Returns the data-source row object bound to the resource, which is null until one is
			// assigned.
			return obj.RowHandle;
		}
		public StringCollection GetColumnNames() {
			StringCollection columnNames = new StringCollection();
			// Column names come from the data fields the source object manager reports, in the
			// order it gives them.
			columnNames.AddRange(SourceObjectManager.GetDataFields().Select(f => f.Name).ToArray());
			return columnNames;
		}
		internal ResourceBaseCollection GetVisibleFilteredResources() {
			// A null result from the cache means nothing is stored for this view. The view is then
			// rebuilt as: sort into tree order, keep expanded resources, apply both filters, and
			// drop hidden resources.
			ResourceBaseCollection res = FilteredResourcesCache.Get(FilteredResourcesCache.GetVisibleFilteredResources);
			if (res != null)
				return res;
			ResourceBaseCollection sortedResources = new ResourceHierarchyHelper().GetSortedResourcesTree(Items, Storage);
			ResourceBaseCollection expandedResources = new ResourceHierarchyHelper().GetExpandedResources(sortedResources);
			res = FilterAndRemoveHiddenResources(expandedResources, true);
			FilteredResourcesCache.Set(FilteredResourcesCache.GetVisibleFilteredResources, res);
			return res;
		}
		internal ResourceBaseCollection GetVisibleResources(bool useResourcesTreeFilter) {
			// Each flag value has its own cache key, so views with and without the tree filter are
			// cached separately.
			object key = useResourcesTreeFilter ? FilteredResourcesCache.GetVisibleResourcesTrue : FilteredResourcesCache.GetVisibleResourcesFalse;
			ResourceBaseCollection res = FilteredResourcesCache.Get(key);
			if (res != null)
				return res;
			res = FilterAndRemoveHiddenResources(Items, useResourcesTreeFilter);
			FilteredResourcesCache.Set(key, res);
			return res;
		}
		internal ResourceBaseCollection GetFilteredResources(bool useResourcesTreeFilter) {
			object key = useResourcesTreeFilter ? FilteredResourcesCache.GetFilteredResourcesTrue : FilteredResourcesCache.GetFilteredResourcesFalse;
			ResourceBaseCollection res = FilteredResourcesCache.Get(key);
			if (res != null)
				return res;
			// This view applies the filters but keeps hidden resources. With no filter at all it
			// is a copy of every item.
			IPredicate<Resource> filterPredicate = CreateResourceExternalFilterCore(useResourcesTreeFilter);
			if (filterPredicate is EmptyResourceFilterPredicate)
				res = new ResourceBaseCollection(Items);
			else {
				ResourceFilter resourceFilter = new ResourceFilter(filterPredicate);
				resourceFilter.Process(Items);
				res = new ResourceBaseCollection(resourceFilter.DestinationCollection);
			}
			FilteredResourcesCache.Set(key, res);
			return res;
		}
		internal ResourceBaseCollection GetFilteredResourcesTree() {
			ResourceBaseCollection res = FilteredResourcesCache.Get(FilteredResourcesCache.GetFilteredResourcesTree);
			if (res != null)
				return res;
			// Filters with the main filter first, then applies the tree filter and drops hidden
			// resources, and finally sorts into tree order. Expansion state is not applied here.
			ResourceBaseCollection filteredResources = GetFilteredResources(false);
			ResourceBaseCollection visibleResources = FilterAndRemoveHiddenResources(filteredResources, true);
			res = new ResourceHierarchyHelper().GetSortedResourcesTree(visibleResources, Storage);
			FilteredResourcesCache.Set(FilteredResourcesCache.GetFilteredResourcesTree, res);
			return res;
		}
		/// <summary>
		/// Order is kept. For example, 5 resources of which 3 pass the predicate and 1 of those is
		/// hidden give a result of 2. The capacity is set to the filtered count, which is an upper
		/// bound.
		/// </summary>
		internal ResourceBaseCollection FilterAndRemoveHiddenResources(ResourceBaseCollection resources, bool useResourcesTreeFilter) {
			IPredicate<Resource> filterPredicate = CreateResourceExternalFilterCore(useResourcesTreeFilter);
			IList<Resource> filteredResources;
			if (!(filterPredicate is EmptyResourceFilterPredicate)) {
				ResourceFilter resourceFilter = new ResourceFilter(filterPredicate);
				resourceFilter.Process(resources);
				filteredResources = resourceFilter.DestinationCollection;
			}
			else
				filteredResources = resources;
			// Created without a uniqueness provider, so adding does not check for duplicates.
			ResourceBaseCollection res = new ResourceBaseCollection(DXCollectionUniquenessProviderType.None);
			res.Capacity = filteredResources.Count;
			for (int i = 0; i < filteredResources.Count; i++) {
				if (filteredResources[i].Visible)
					res.Add(filteredResources[i]);
			}
			return res;
		}
		IPredicate<Resource> CreateResourceExternalFilterCore(bool useResourcesTreeFilter) {
			// Collects up to three predicates: the main filter, the tree filter when requested,
			// and the storage's filter event when it has subscribers. None gives the empty
			// predicate, which callers test for to skip filtering. One is returned unwrapped. Two
			// or three are combined in a composite.
			CompositeResourcePredicate result = new CompositeResourcePredicate();
			if (!ReferenceEquals(FilterCriteria, null))
				result.Items.Add(new FilterResourcePredicate(this, FilterCriteria));
			if (useResourcesTreeFilter && !ReferenceEquals(ResourceTreeFilterCriteria, null))
				result.Items.Add(new FilterResourcePredicate(this, ResourceTreeFilterCriteria, false));
			// A null Storage counts as having no subscription.
			if (Storage?.HasFilterResourceSubscription() ?? false)
				result.Items.Add(new FilterResourceViaStorageEventPredicate(Storage));
			if (result.Items.Count == 0)
				return new EmptyResourceFilterPredicate();
			if (result.Items.Count == 1)
				return result.Items[0];
			return result;
		}
		internal void AfterLoadObjects() {
			// In batch mode the per-item notifications were suppressed, so a single loaded
			// notification covers them. The collection-loaded event is raised next, and the cache
			// is cleared last.
			if (SourceObjectManager.BatchMode)
				Storage.OnResourcesLoaded(false);
			Storage.RaiseResourceCollectionLoaded();
			FilteredResourcesCache.Clear();
		}
		internal void CreateCustomFields(Resource res) {
			// Custom fields exist only when bound to a source, so unbound mode skips them.
			if (!UnboundMode)
				SourceObjectManager.CreateCustomFields(res);
		}
		#region ItemDataStorage
		internal override ISourceObjectManager<Resource> CreateSourceObjectManager() {
			return new ResourceSourceObjectManager(this);
		}
		#endregion
		#region events
		internal void OnFilterEventChanged(bool eventEnabled) {
			FilteredResourcesCache.FilterViaEventEnabled = eventEnabled;
		}
		void OnMappingsChanged(object sender, EventArgs e) {
			// Every mapping change notifies the source and queues a full storage load. Clearing
			// the cache, setting the flag and notifying the storage happen only on the first
			// change until MappingsAreChanged is reset.
			SourceObjectManager.NotifySourceChanged(false);
			Storage.EnqueueCompleteStorageLoad(); 
			if (MappingsAreChanged)
				return;
			FilteredResourcesCache.Clear();
			MappingsAreChanged = true;
			Storage.OnResourcesLoaded(false);
		}
		void OnItemsCollectionChanging(object sender, CollectionChangingEventArgs<Resource> e) {
			// In batch mode, or while the source suppresses its -ing events, changes pass without
			// asking the storage. Otherwise Cancel is the inverse of the storage's answer for adds
			// and removes.
			if (SourceObjectManager.BatchMode || SourceObjectManager.SuppressIngEvent)
				return;
			if (e.Action == CollectionChangedAction.Add)
				e.Cancel = !Storage.RaiseResourceInserting(e.Element);
			if (e.Action == CollectionChangedAction.Remove)
				e.Cancel = !Storage.RaiseResourceDeleting(e.Element);
		}
		void OnItemsCollectionChanged(object sender, CollectionChangedEventArgs<Resource> e) {
			// Subscribers to BeforeItemsChanged run before the cache is cleared. A Clear action is
			// also reported to the storage as a collection clear.
			BeforeItemsChanged?.Invoke(sender, e);
			FilteredResourcesCache.Clear();
			if (e.Action == CollectionChangedAction.Clear)
				Storage.RaiseResourceCollectionCleared();
		}
		void OnItemsChanged(object sender, ListChangedEventArgs e) {
			ItemListChangedEventArgs ea = e as ItemListChangedEventArgs;
			// Any list change clears the cache. Added and deleted items are bound to or unbound
			// from the source even in batch mode; only the storage notifications are suppressed in
			// batch mode.
			FilteredResourcesCache.Clear();
			switch (e.ListChangedType) {
				case ListChangedType.ItemAdded:
					if (ea == null)
						break;
					ResourceItem newRes = (ResourceItem)ea.NewItem;
					ProcessNewItem(newRes);
					if (!SourceObjectManager.BatchMode)
						Storage.OnResourceInserted(newRes);
					break;
				case ListChangedType.ItemDeleted:
					ea = e as ItemListChangedEventArgs;
					if (ea == null)
						break;
					ResourceItem oldRes = (ResourceItem)ea.OldItem;
					ProcessOldItem(oldRes);
					if (!SourceObjectManager.BatchMode)
						Storage.OnResourceDeleted(oldRes);
					break;
				case ListChangedType.ItemChanged:
					ea = e as ItemListChangedEventArgs;
					if (ea == null)
						break;
					// A replaced item has its old instance detached from the source first and its
					// new instance attached second.
					ProcessOldItem((ResourceItem)ea.OldItem);
					ProcessNewItem((ResourceItem)ea.NewItem);
					break;
				case ListChangedType.Reset:
					// A reset re-processes every item currently in Items.
					ProcessReset();
					break;
			}
		}
		/// <summary>
		/// Every new item gets handlers and a back-reference to this storage. When bound and the
		/// item has no row yet, a source row is assigned and custom fields are created. If no
		/// assignment happened, either because the row already existed or because assignment
		/// returned false, the row is added to the source through CollectionChangedLocker.
		/// </summary>
		void ProcessNewItem(ResourceItem res) {
			SubscribeEvents(res);
			res.ResourceStorage = this;
			if (!UnboundMode) {
				bool assigned = false;
				if(res.RowHandle == null) {
					assigned = SourceObjectManager.AssignSourceObject(res);
					CreateCustomFields(res);
				}
				if(!assigned) {
					SourceObjectManager.CollectionChangedLocker.Lock<object, object>(
						sourceObject => SourceObjectManager.AddToSource(sourceObject), 
						res.RowHandle, 
						NotifyCollectionChangedAction.Add);
				}
			}
		}
		/// <summary>
		/// Handlers are always detached. The row is removed from the source only in bound mode and
		/// only when the item has one.
		/// </summary>
		void ProcessOldItem(ResourceItem res) {
			UnsubscribeEvents(res);
			if (!UnboundMode && res.RowHandle != null) {
				SourceObjectManager.CollectionChangedLocker.Lock<object>(sourceObject => {
					SourceObjectManager.RemoveFromSource(sourceObject);
				}, res.RowHandle, NotifyCollectionChangedAction.Remove);
			}
		}
		void ProcessReset() {
			// A reset re-processes every item as new, so each one is subscribed again. Handlers
			// are detached first so items subscribed before the reset carry them only once.
			foreach (ResourceItem resource in Items) {
				UnsubscribeEvents(resource);
				ProcessNewItem(resource);
			}
		}
		/// <summary>
		/// Must attach the same three handlers that UnsubscribeEvents removes. If the lists drift
		/// apart, handlers are left behind or stacked up.
		/// </summary>
		void SubscribeEvents(ResourceItem res) {
			res.StateChanging += OnResourceStateChanging;
			res.PropertyChanged += OnResourcePropertyChanged;
			res.ExpandedChanged += OnExpandedChanged;
		}
		void UnsubscribeEvents(ResourceItem res) {
			res.StateChanging -= OnResourceStateChanging;
			res.PropertyChanged -= OnResourcePropertyChanged;
			res.ExpandedChanged -= OnExpandedChanged;
		}
		void OnExpandedChanged(object sender, EventArgs e) {
			// Expansion changes what the tree views contain, so the cached views are discarded.
			FilteredResourcesCache.Clear();
		}
		void OnResourceStateChanging(object sender, PersistentObjectStateChangingEventArgs e) {
			// Only modifications are sent to the storage for approval, and not while the source
			// suppresses its -ing events. Cancel is the inverse of the storage's answer.
			if (e.State != PersistentObjectState.Modified || SourceObjectManager.SuppressIngEvent)
				return;
			e.Cancel = !Storage.RaiseResourceChanging(e.Object as Resource, e.PropertyName, e.OldValue, e.NewValue);
		}
		void OnResourcePropertyChanged(object sender, PropertyChangedEventArgs e) {
			// The cache is cleared and, in bound mode, the value is written back to the source row
			// before the storage hears of the change. A change to "Visible" is reported as a
			// visibility change; any other property is reported as a general resource change.
			FilteredResourcesCache.Clear();
			ResourceItem res = (ResourceItem)sender;
			if (!UnboundMode)
				SourceObjectManager.SavePropertyValue(res, e.PropertyName);
			SourceObjectManager.PropertyLocker.Lock<ResourceItem, string>(
				(resource, propertyName) => {
				  Storage.RaiseItemPropertyChanged(resource, e.PropertyName);
				  if (propertyName == "Visible")
					  Storage.OnResourceVisibilityChanged(resource);
				  else
					  Storage.OnResourceChanged(resource);
				}, res, e.PropertyName, res, String.Empty);
		}
		void OnItemsBeforeClear(object sender, EventArgs e) {
			// Every resource is disposed before the collection empties, while they can still be
			// enumerated.
			Items.ForEach(delegate(Resource res) {
				res.Dispose();
			});
		}
		/// <summary>
		/// A removed resource is disposed right after removal, so it cannot be reused after Remove.
		/// </summary>
		void OnItemsAfterRemove(object sender, ItemListChangedEventArgs e) {
			((ResourceItem)e.OldItem).Dispose();
		}
		void SortedColumnsListenerChanged(object sender, EventArgs e) {
			// Returns early without a storage, so the cache is not cleared in that case.
			if (Storage == null)
				return;
			FilteredResourcesCache.Clear();
			Storage.OnResourceSortedColumnsChanged();
		}
		#endregion
		/// <summary>
		/// Maps Default to ArgbColor, Native to OleColor and String to ColorInstance. Any other
		/// value throws NotSupportedException.
		/// </summary>
		DXColorSavingType ConvertColorSaving(ColorSavingType value) {
			switch (value) {
				case ColorSavingType.Default:
					return DXColorSavingType.ArgbColor;
				case ColorSavingType.Native:
					return DXColorSavingType.OleColor;
				case ColorSavingType.String:
					return DXColorSavingType.ColorInstance;
			}
			throw new NotSupportedException();
		}
		/// <summary>
		/// The mapping is many-to-one. Auto and ArgbColor both give Default, so setting Default
		/// through the interface turns Auto into ArgbColor. ColorString gives String, which
		/// converts back as ColorInstance.
		/// </summary>
		ColorSavingType ConvertColorSaving(DXColorSavingType value) {
			switch (value) {
				case DXColorSavingType.Auto:
				case DXColorSavingType.ArgbColor:
					return ColorSavingType.Default;
				case DXColorSavingType.OleColor:
					return ColorSavingType.Native;
				case DXColorSavingType.ColorInstance:
				case DXColorSavingType.ColorString:
					return ColorSavingType.String;
			}
			throw new NotSupportedException();
		}
		#region IPersistentObjectStorage<Resource>.CreateCustomFields
		void IPersistentObjectStorage<Resource>.CreateCustomFields(Resource obj) {
			CreateCustomFields(obj);
		}
		#endregion
		#region IResourceStorageBase.SetResourceFactory
		void IResourceStorageBase.SetResourceFactory(IResourceFactory factory) {
			ResourceFactory = factory;
		}
		#endregion
		#region IPersistentObjectStorage<Resource>.AppendBaseMappings
		/// <summary>
		/// The four mapping-append members add nothing, so the mappings come only from Mappings and
		/// CustomFieldMappings.
		/// </summary>
		void IPersistentObjectStorage<Resource>.AppendBaseMappings(MappingCollection target) {
			return;  
		}
		#endregion
		#region IInternalPersistentObjectStorage<Resource>.AppendCustomMappings
		void IInternalPersistentObjectStorage<Resource>.AppendCustomMappings() {
			return;
		}
		#endregion
		#region IInternalPersistentObjectStorage<Resource>.AppendDefaultMappings
		void IInternalPersistentObjectStorage<Resource>.AppendDefaultMappings(MappingCollection target) {
			return;
		}
		#endregion
		#region IInternalPersistentObjectStorage<Resource>.AppendMappings
		void IInternalPersistentObjectStorage<Resource>.AppendMappings(MappingCollection target) {
			return;
		}
		#endregion
		#region IInternalResourceStorage.AttachStorage
		void IInternalResourceStorage.AttachStorage(ISchedulerStorageBase storage) {
			return;
		}
		#endregion
		#region IBatchUpdateable.BeginUpdate
		/// <summary>
		/// Batch update calls are empty. They neither defer nor group notifications.
		/// </summary>
		void IBatchUpdateable.BeginUpdate() {
		}
		#endregion
		#region IBatchUpdateable.EndUpdate
		void IBatchUpdateable.EndUpdate() {
		}
		#endregion
		#region IBatchUpdateable.CancelUpdate
		void IBatchUpdateable.CancelUpdate() {
		}
		#endregion
		#region IInternalPersistentObjectStorage<Resource>.CommitExistingObject
		/// <summary>
		/// Commit, rollback, init and load members below are empty. Changes are written to the
		/// source at once by the property and list handlers.
		/// </summary>
		void IInternalPersistentObjectStorage<Resource>.CommitExistingObject(Resource obj) {
		}
		#endregion
		#region IInternalPersistentObjectStorage<Resource>.CommitNewObject
		void IInternalPersistentObjectStorage<Resource>.CommitNewObject(Resource obj) {
		}
		#endregion
		#region IInternalPersistentObjectStorage<Resource>.RollbackExistingObject
		void IInternalPersistentObjectStorage<Resource>.RollbackExistingObject(Resource obj) {
		}
		#endregion
		#region IInternalPersistentObjectStorage<Resource>.BeginInit
		void IInternalPersistentObjectStorage<Resource>.BeginInit() {
		}
		#endregion
		#region IInternalPersistentObjectStorage<Resource>.EndInit
		void IInternalPersistentObjectStorage<Resource>.EndInit() {
		}
		#endregion
		#region IInternalPersistentObjectStorage<Resource>.LoadObjects
		void IInternalPersistentObjectStorage<Resource>.LoadObjects(bool keepNonPersistentInformation) {
		}
		#endregion
		#region IInternalPersistentObjectStorage<Resource>.LoadObjectsCore
		void IInternalPersistentObjectStorage<Resource>.LoadObjectsCore(bool keepNonPersistentInformation, LoadObjectsCoreHandler handler) {
			// The handler is called directly, with no locking or notification around it.
			handler();
		}
		#endregion
		#region IInternalPersistentObjectStorage<Resource>.RaiseReload
		void IInternalPersistentObjectStorage<Resource>.RaiseReload(bool keepNonPersistentInformation) {
		}
		#endregion
		#region IPersistentObjectStorage<Resource>.ValidateDataSource
		/// <summary>
		/// Both validation members are empty and report no errors.
		/// </summary>
		void IPersistentObjectStorage<Resource>.ValidateDataSource() {
		}
		#endregion
		#region IInternalPersistentObjectStorage<Resource>.ValidateDataSourceCore
		void IInternalPersistentObjectStorage<Resource>.ValidateDataSourceCore(StringCollection errors, DataFieldInfoCollection fields, MappingCollection mappings) {
		}
		#endregion
	}
}
#pragma warning restore 1591
