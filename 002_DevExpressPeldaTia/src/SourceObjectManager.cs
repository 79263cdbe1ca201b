/*
 * Keeps a storage's list of persistent items in step with an external data source, in both
 * directions. ProcessChangedProperties picks a data helper for the storage's DataSource and
 * DataMember, decides readiness, builds the actual mappings and points the event wrapper at the
 * helper's enumerable source. LoadObjects then builds one item per source object. Change
 * notifications from the source reach OnSourceCollectionChanged and become item adds, removes,
 * moves, replaces or a full reload, followed by the Reload event. Item edits flow back through
 * SavePropertyValue, which first creates and adds a source object when the item has none. Work in
 * each direction runs inside CollectionChangedLocker or PropertyLocker calls keyed by the actions
 * or properties involved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Collections.Specialized;
using DevExpress.PeldaTia.Native;
using System.Collections;
using DevExpress.PeldaTia.Internal;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DevExpress.Data.Helpers;
namespace DevExpress.PeldaTia {
	#region SourceObjectManager<TItem, TItemStorage, TMappings, TCustomFieldMappings, TDataHelper>

	/// <summary>
	/// Base for managers that bind one kind of persistent item to a data source. Subclasses supply
	/// the mappings, the item factory, the data helpers for each kind of source and the way an item
	/// is placed into the storage's list.
	/// </summary>
	abstract class SourceObjectManager<TItem, TItemStorage, TMappings, TCustomFieldMappings, TDataHelper> : ISourceObjectManager<TItem> 
		where TItem : IPersistentObject 
		where TItemStorage : IPersistentObjectStorage<TItem> 
		where TMappings : MappingInfoBase<TItem> 
		where TCustomFieldMappings: CustomFieldMappingCollectionBase<TItem>
		where TDataHelper : DevExpress.PeldaTia.Internal.IDataHelper<TItem> {
			#region Fields
		bool isReady;
		/// <summary>
		/// Backing field for UnboundActualMappings. The only assignment is its lazy creation in
		/// that getter.
		/// </summary>
		DevExpress.PeldaTia.Internal.ActualMappingCollection unboundActualMapping;
		/// <summary>
		/// A single shared context. Activate reuses this instance, so a new activation overwrites
		/// any earlier one.
		/// </summary>
		SourceObjectInsertionContext insertionContext = new SourceObjectInsertionContext();
		/// <summary>
		/// While this lock is held, Reset notifications from the source do not trigger
		/// ProcessReset.
		/// </summary>
		SchedulerLocker resetLocker = new SchedulerLocker();
			#endregion
		/// <summary>
		/// The wrapper is subscribed here before any source is set. ProcessChangedProperties later
		/// attaches the real enumerable source.
		/// </summary>
		protected SourceObjectManager(TItemStorage itemStorage) {
			this.PropertyLocker = new PropertyNameLocker();
			this.ItemStorage = itemStorage;
			this.EventWrapper = new CollectionEventWrapper();
			this.EventWrapper.CollectionChanged += OnSourceCollectionChanged;
			this.CollectionChangedLocker = new CollectionChangedLocker();
			this.BatchMode = false;
		}
		#region Properties
		/// <summary>
		/// Only the change to false has a side effect: ClearManager drops the mappings and detaches
		/// the source. The items themselves are cleared separately by ProcessChangedProperties.
		/// </summary>
		public bool IsReady {
			get { return isReady; }
			set {
				if (isReady == value)
					return;
				isReady = value;
				if (!IsReady)
					ClearManager();
			}
		}
		public DevExpress.PeldaTia.Internal.CollectionChangedLocker CollectionChangedLocker { get; set; }
		public PropertyNameLocker PropertyLocker { get; set; }
		public DevExpress.PeldaTia.Internal.ActualMappingCollection ActualMappings { get; set; }
		/// <summary>
		/// Built on first read from GetUnboundActualMappings plus every custom field mapping, then
		/// cached.
		/// </summary>
		public DevExpress.PeldaTia.Internal.ActualMappingCollection UnboundActualMappings { get { return unboundActualMapping ?? (unboundActualMapping = CreateUnboundActualMappings()); } }
		public bool BatchMode { get; set; }
		/// <summary>
		/// Set to true for the duration of each Process*Item handler, so other code can tell a
		/// source-driven change from a user edit.
		/// </summary>
		public bool SuppressIngEvent { get; set; }
		protected TItemStorage ItemStorage { get; set; }
		protected TDataHelper DataHelper { get; private set; }
		protected Type SourceObjectType { get; set; }
		protected SourceObjectInsertionContext InsertionContext { get { return insertionContext; } }
		CollectionEventWrapper EventWrapper { get; set; }
		#endregion
		#region Abstract members
		public abstract TMappings Mappings { get; }
		public abstract TCustomFieldMappings CustomFieldMappings { get; }
		internal abstract bool MappingsAreChanged { get; }
		protected abstract object OriginalSource { get; }
		protected abstract String IdMappingName { get; }
		protected abstract DevExpress.PeldaTia.Internal.ActualMappingCollection GetUnboundActualMappings();
		protected abstract MappingBase CreateMappingCore(string name);
		protected abstract TItem CreateObjectItem();
		protected abstract TDataHelper CreateDataHelper(DataTable dataTable);
		protected abstract TDataHelper CreateDataHelper(IEnumerable enumerable);
		protected abstract TDataHelper CreateDataHelper(BindingSource source, string	dataMember);
		protected abstract TDataHelper CreateDataHelper(ITypedList typedList);
		protected abstract void PutItemToCollection(int index, TItem item, bool replace);
		protected abstract void AddActualMappings();
		protected abstract object RaiseCreateSourceObject(TItem item);
		#endregion
		/// <summary>
		/// Raised after every source notification, and after a reload requested through
		/// NotifySourceChanged.
		/// </summary>
		internal event PersistentObjectStorageReloadEventHandler Reload;
		#region Methods
		/// <summary>
		/// Rebuilds the whole item list from the source. It needs IsReady, which in turn means a
		/// data helper exists. BeforeLoadObjects can veto the reload.
		/// </summary>
		public void LoadObjects() {
			if (!IsReady)
				return;
			if (!BeforeLoadObjects())
				return;
			ClearItems();
			// Capacity only grows. For example, a capacity of 4 with a count of 10 becomes 10,
			// while a capacity of 20 stays 20.
			if (DataHelper.SupportsCount)
				ItemStorage.Items.Capacity = Math.Max(ItemStorage.Items.Capacity, DataHelper.Count);
			// Incremented once per source object, so the item at position i corresponds to the
			// source object at position i.
			int idx = 0;
			foreach (object obj in DataHelper.EnumerableSource) {
				CollectionChangedLocker.Lock<object, int>(delegate(object sourceObject, int i) {
					LoadObjectCore(sourceObject, i, false);
				}, obj, idx++, NotifyCollectionChangedAction.Add);
			}
			AfterLoadObjects();
		}
		protected virtual bool BeforeLoadObjects() {
			return true;
		}
		protected virtual void AfterLoadObjects() {
		}
		/// <summary>
		/// Every new item gets its custom fields before any mapping fills it.
		/// </summary>
		protected internal TItem CreateObjectItemCore() {
			TItem item = CreateObjectItem();
			CreateCustomFields(item);
			return item;
		}
		/// <summary>
		/// An index of -1 means "not in the source", and such a call is ignored.
		/// </summary>
		public void LoadObject(object sourceObject, int index) {
			if (!IsReady || sourceObject == null || index == -1) return;
			CollectionChangedLocker.Lock<object, int>(delegate(object obj, int idx) {
				LoadObjectCore(obj, idx, false);
			}, sourceObject, index, NotifyCollectionChangedAction.Add);
		}
		protected virtual DevExpress.PeldaTia.Internal.ActualMappingCollection CreateActualMappingsCore() {
			return new DevExpress.PeldaTia.Internal.ActualMappingCollection();
		}
		/// <summary>
		/// If filling the item fails and RaiseLoadException reports the error as handled, the item
		/// is still added, with whatever values were filled before the failure. RowHandle keeps the
		/// source object itself, which later reads and writes use.
		/// </summary>
		protected virtual void LoadObjectCore(object sourceObject, int index, bool replace) {
			TItem item = CreateObjectItemCore();
			try {
				ActualMappings.FillPersistentObject(item, sourceObject);
			} catch (Exception ex) {
				if (!RaiseLoadException(ex))
					throw ex;
			}
			((IInternalPersistentObject)item).ActualMappings = ActualMappings;
			item.RowHandle = sourceObject;
			PutItemToCollection(index, item, replace);
		}
		/// <summary>
		/// When the data helper considers the old and new source objects equal, the existing item
		/// is kept and only its row handle is swapped. Otherwise a new item replaces it at the same
		/// index.
		/// </summary>
		public void ReplaceObject(object sourceObject, int index) {
			if (!IsReady || sourceObject == null || index == -1) return;
			CollectionChangedLocker.Lock<object, int>(delegate(object obj, int idx) {
				TItem item = ItemStorage.Items[idx];
				if (!DataHelper.AreSourceObjectsEquals(item.RowHandle, sourceObject))
					LoadObjectCore(obj, idx, true);
				else
					item.RowHandle = sourceObject;
			}, sourceObject, index, new NotifyCollectionChangedAction[] { NotifyCollectionChangedAction.Replace, NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Remove });
		}
		public void RemoveObject(int oldIndex) {
			CollectionChangedLocker.Lock<int>(delegate(int index) {
				ItemStorage.Items.RemoveAt(index);
			}, oldIndex, NotifyCollectionChangedAction.Remove);
		}
		/// <summary>
		/// The source object is read before removal, because the item is gone afterwards. A new
		/// item is then built from it at the new index.
		/// </summary>
		public void MoveObject(int oldIndex, int newIndex) {
			object id = ItemStorage.Items[oldIndex].RowHandle;
			RemoveObject(oldIndex);
			LoadObject(id, newIndex);
		}
		/// <summary>
		/// The source object must exist before a value can be written into it, so it is created
		/// first when missing. The mapping is found by item property name, and the lock is keyed on
		/// the item and the mapped source member.
		/// </summary>
		public void SavePropertyValue(TItem item, string itemPropertyName) {
			if (item == null || string.IsNullOrEmpty(itemPropertyName)) return;
			if (!IsReady) return;
			try {
				EnsureSourceObjectCreated(item, itemPropertyName);
				MappingBase m = ActualMappings.GetByItemPropertyName(itemPropertyName);
				if (m != null)
					PropertyLocker.Lock<TItem, MappingBase>(delegate(TItem i, MappingBase mapping) {
						DataHelper.SavePropertyValue(i, mapping);
					}, item, m, item, m.Member);
			} catch (Exception e) {
				if (!RaiseLoadException(e))
					throw e;
			}
		}
		/// <summary>
		/// The reverse of SavePropertyValue: the mapping is found by source member name, and that
		/// value is copied into the item. Unmapped members are ignored.
		/// </summary>
		public void LoadPropertyValue(TItem item, string sourceObjectPropertyName) {
			if (!IsReady)
				return;
			try {
				MappingBase m = ActualMappings.GetByMember(sourceObjectPropertyName);
				if (m != null)
					PropertyLocker.Lock<TItem, MappingBase>(delegate(TItem i, MappingBase mapping) {
						DataHelper.LoadPropertyValue(i, mapping);
					}, item, m, item, sourceObjectPropertyName);
			} catch (Exception e) {
				if (!RaiseLoadException(e))
					throw e;
			}
		}
		/// <summary>
		/// Refills every mapped property from the item's row handle. The lock is keyed on the item
		/// with an empty property name.
		/// </summary>
		public void LoadAllProperties(TItem item) {
			if (!IsReady) return;
			try {
				PropertyLocker.Lock<TItem>(delegate(TItem i) {
					ActualMappings.FillPersistentObject(i, i.RowHandle);
				}, item, item, string.Empty);
			} catch (Exception e) {
				if (!RaiseLoadException(e))
					throw e;
			}
		}
		/// <summary>
		/// Always rebuilds the helper and mappings. Items are reloaded and Reload is raised only
		/// when reload is true.
		/// </summary>
		public void NotifySourceChanged(bool reload) {
			ProcessChangedProperties();
			if (reload) {
				ProcessReset();
				RaiseReload();
			}
		}
		/// <summary>
		/// Reads the identifier through the mapping registered under the subclass's IdMappingName.
		/// </summary>
		public object GetSourceObjectId(object sourceObject) {
			if (!IsReady)
				return null;
			return DataHelper.GetSourceObjectId(sourceObject, ActualMappings[IdMappingName]);
		}
		/// <summary>
		/// Returns false only when the read failed and the storage's load-exception handler
		/// reported the error as handled. An unhandled error is rethrown as ActualMappingException.
		/// </summary>
		public bool GetSourceObjectPropertyValue(IPersistentObject item, object sourceObject, string propertyName, out object propertyValue) {
			propertyValue = null;
			try {
				propertyValue = DataHelper.GetSourceObjectPropertyValue(sourceObject, propertyName);
			} catch (Exception e) {
				ThrowExceptionIfNeeded(e, propertyName);
				return false;
			}
			return true;
		}
		public void SetSourceObjectPropertyValue(object sourceObject, string propertyName, object value) {
			try {
				DataHelper.SetSourceObjectPropertyValue(sourceObject, propertyName, value);
			} catch (Exception e) {
				ThrowExceptionIfNeeded(e, propertyName);
			}
		}
		/// <summary>
		/// Adds a field only for names not yet present, so repeated calls create no duplicates. It
		/// also routes each custom mapping's load errors to the storage.
		/// </summary>
		public void CreateCustomFields(TItem item) {
			if (!IsReady || CustomFieldMappings == null) return;
			foreach (MappingBase m in CustomFieldMappings) {
				m.RaiseLoadException = RaiseLoadException;
				CustomField f = item.CustomFields.GetFieldByName(m.Name);
				if (f == null)
					item.CustomFields.Add(new CustomField() { Name = m.Name });
			}
		}
		/// <summary>
		/// The result is the addNew flag from the data helper. A source object supplied through
		/// RaiseCreateSourceObject leaves it false, so EndEdit is skipped for that object.
		/// </summary>
		public bool AssignSourceObject(TItem item) {
			if (!IsReady)
				return false;
			return CollectionChangedLocker.Lock<TItem, bool>(delegate (TItem i) {
				bool addNew = false;
				object newSourceObject = CreateSourceObject(item, out addNew);
				if (newSourceObject != null) {
					ActualMappings.FillDataObject(newSourceObject, item);
					if (addNew)
						DataHelper.EndEdit(newSourceObject);
					item.RowHandle = newSourceObject;
				}
				return addNew;
			}, item, NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Remove);
		}
		/// <summary>
		/// If adding raised no collection event, an Add at Count - 1 is emulated so the item list
		/// still learns of the object. This happens only when the helper supports Count.
		/// </summary>
		public object AddToSource(object sourceObject) {
			if (sourceObject == null)
				return null;
			object resultObject = sourceObject;
			if (!IsReady)
				return resultObject; ;
			EventWrapper.CollectionEventRaised = false;
			resultObject = DataHelper.AddToSource(sourceObject);
			if (!EventWrapper.CollectionEventRaised) {
				if (DataHelper.SupportsCount)
					EventWrapper.EmulateCollectionChangedEvent(NotifyCollectionChangedAction.Add, resultObject, DataHelper.Count - 1);
			}
			return resultObject;
		}
		/// <summary>
		/// Same as AddToSource, but the emulated Add uses the requested index.
		/// </summary>
		public object InsertToSource(object sourceObject, int index) {
			if (sourceObject == null)
				return null;
			object resultObject = sourceObject;
			if (!IsReady)
				return sourceObject; ;
			EventWrapper.CollectionEventRaised = false;
			resultObject = DataHelper.InsertToSource(sourceObject, index);
			if (!EventWrapper.CollectionEventRaised) {
				if (DataHelper.SupportsCount)
					EventWrapper.EmulateCollectionChangedEvent(NotifyCollectionChangedAction.Add, resultObject, index);
			}
			return resultObject;
		}
		/// <summary>
		/// A returned index of -1 means the object was not found, and nothing is emulated. The
		/// emulated Remove carries a placeholder object, because only its index is used.
		/// </summary>
		public void RemoveFromSource(object sourceObject) {
			if (sourceObject == null)
				return;
			if (!IsReady)
				return;
			EventWrapper.CollectionEventRaised = false;
			int oldIndex = DataHelper.RemoveFromSource(sourceObject);
			if (!EventWrapper.CollectionEventRaised && oldIndex != -1)
				EventWrapper.EmulateCollectionChangedEvent(NotifyCollectionChangedAction.Remove, new object(), oldIndex);
		}
		public DataFieldInfoCollection GetDataFields() {
			return DataHelper.GetDataFields(SourceObjectType);
		}
		#endregion
		#region ResetLock
		public bool IsResetLock { get { return resetLocker.IsLocked; } }
		/// <summary>
		/// Runs the action with the reset lock held, so source resets during it do not reload
		/// items. Errors go to the storage's load-exception handler.
		/// </summary>
		public void LockReset(Action action) {
			resetLocker.DoLockedAction(() => { 
				try {
					action();
				} catch (Exception e) {
					if (!RaiseLoadException(e))
						throw e;
				}
			});
		}
		#endregion
		/// <summary>
		/// When the mappings have changed, every notification is treated as Reset, which forces a
		/// full reload. Reload is raised even when a locked reset was skipped.
		/// </summary>
		protected virtual void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			NotifyCollectionChangedAction action = MappingsAreChanged ? NotifyCollectionChangedAction.Reset : e.Action;
			switch (action) {
				case NotifyCollectionChangedAction.Add:
					ProcessNewItem(e);
					break;
				case NotifyCollectionChangedAction.Remove:
					ProcessOldItem(e);
					break;
				case NotifyCollectionChangedAction.Move:
					ProcessMoveItem(e);
					break;
				case NotifyCollectionChangedAction.Replace:
					ProcessReplaceItem(e);
					break;
				case NotifyCollectionChangedAction.Reset:
					if (!resetLocker.IsLocked)
						ProcessReset();
					break;
			}
			RaiseReload();
		}
		/// <summary>
		/// Returns true only if every mapped name is locked for this item. Names without a mapping
		/// or member are skipped, so an empty list yields true, while a null list yields false.
		/// </summary>
		internal bool IsPropertiesLocked(TItem item, IEnumerable<string> itemPropertyNames) {
			if (itemPropertyNames == null || ActualMappings == null)
				return false;
			foreach (string itemPropertyName in itemPropertyNames) {
				MappingBase m = ActualMappings.GetByItemPropertyName(itemPropertyName);
				string propertyName = (m == null) ? null : m.Member;
				if (!string.IsNullOrEmpty(propertyName))
					if (!PropertyLocker.IsPropertyLocked(item, propertyName))
						return false;
			}
			return true;
		}
		/// <summary>
		/// Without an active insertion context, a new item is built for the added source object.
		/// With one, the added object belongs to the item being saved, and that item is bound to it
		/// instead.
		/// </summary>
		protected void ProcessNewItem(NotifyCollectionChangedEventArgs e) {
			SuppressIngEvent = true;
			try {
				if (!InsertionContext.IsActive) {
					LoadObject(e.NewItems[0], e.NewStartingIndex);
				} else {
					IInternalPersistentObject item = InsertionContext.Item as IInternalPersistentObject;
					// Clearing IsReady marks the pending item as bound, so a second Add during the
					// same activation is ignored.
					if (!item.IsReady)
						return;
					item.IsReady = false;
					if (InsertionContext.ShouldFillObject)
						ActualMappings.FillDataObject(e.NewItems[0], InsertionContext.Item);
					((IInternalPersistentObject)InsertionContext.Item).ActualMappings = ActualMappings;
					InsertionContext.Item.RowHandle = e.NewItems[0];
					if (InsertionContext.ShouldFillObject)
						DataHelper.EndEdit(e.NewItems[0]);
					PutItemToCollection(e.NewStartingIndex, InsertionContext.Item, false);
				}
			} catch (Exception e1) {
				if (!RaiseLoadException(e1))
					throw e1;
			} finally {
				SuppressIngEvent = false;
			}
		}
		/// <summary>
		/// Source removals map to removals at the same index in the item list.
		/// </summary>
		protected void ProcessOldItem(NotifyCollectionChangedEventArgs e) {
			SuppressIngEvent = true;
			try {
				RemoveObject(e.OldStartingIndex);
			} catch (Exception _e) {
				throw _e;
			} finally {
				SuppressIngEvent = false;
			}
		}
		/// <summary>
		/// Takes the first new item of a Replace notification and hands it to ReplaceObject at the
		/// new starting index.
		/// </summary>
		protected void ProcessReplaceItem(NotifyCollectionChangedEventArgs e) {
			SuppressIngEvent = true;
			try {
				ReplaceObject(e.NewItems[0], e.NewStartingIndex);
			} catch (Exception _e) {
				throw _e;
			} finally {
				SuppressIngEvent = false;
			}
		}
		/// <summary>
		/// Applies a source move by removing the item at the old index and rebuilding it at the new
		/// index through MoveObject.
		/// </summary>
		protected void ProcessMoveItem(NotifyCollectionChangedEventArgs e) {
			SuppressIngEvent = true;
			try {
				MoveObject(e.OldStartingIndex, e.NewStartingIndex);
			} catch(Exception _e) {
				throw _e;
			} finally {
				SuppressIngEvent = false;
			}
		}
		/// <summary>
		/// BatchMode is true only while the full reload runs, and is reset even when the reload
		/// throws.
		/// </summary>
		protected void ProcessReset() {
			BatchMode = true;
			try {
				LoadObjects();
			} catch (Exception _e) {
				throw _e;
			} finally {
				BatchMode = false;
			}
		}
		/// <summary>
		/// The old helper is disposed before a new one is chosen from the storage's DataSource and
		/// DataMember. Items are cleared only on a change from ready to not ready. Mappings and the
		/// event source are rebuilt whenever the result is ready.
		/// </summary>
		protected void ProcessChangedProperties() {
			bool oldIsReady = IsReady;
			if (DataHelper != null) {
				DataHelper.Dispose();
				DataHelper = default(TDataHelper);
			}
			if (OriginalSource != null) {
				DataHelper = GetDataSourceDataHelper(ItemStorage.DataSource, ItemStorage.DataMember);
				SourceObjectType = GetSourceObjectType(DataHelper.EnumerableSource);
			}
			IsReady = OriginalSource != null && DataHelper.EnumerableSource != null && Mappings.CheckRequiredMappings();
			if (oldIsReady && !IsReady)
				ClearItems();
			if (IsReady) {
				CreateActualMappings();
				EventWrapper.SetSource(DataHelper.EnumerableSource);
			}
		}
		/// <summary>
		/// Returns null for a null source. Otherwise it asks GetSourceObjectTypeCore for the row
		/// type of the helper's enumerable source.
		/// </summary>
		protected Type GetSourceObjectType(object source) {
			if (source == null)
				return null;
			return GetSourceObjectTypeCore(source);
		}
		/// <summary>
		/// Arrays give their element type. Otherwise the list's row type is used. For
		/// DevExpress.Xpo collections without one, ObjectClassInfo.ClassType is read by reflection,
		/// and a BindingSource is searched again through its inner DataSource.
		/// </summary>
		Type GetSourceObjectTypeCore(object source) {
			if (source == null)
				return null;
			Type sourceType = ListDataControllerHelper.GetListType(source);
			if (sourceType.IsArray)
				return sourceType.GetElementType();
			bool isReadOnly = false;
			Type rowType = ListDataControllerHelper.GetRowType(sourceType, out isReadOnly);
			if (rowType == null && source.GetType().FullName.StartsWith("DevExpress.Xpo")) {
				object objectClassInfo = ReflectionUtils.GetPropertyValue(source, "ObjectClassInfo");
				if (objectClassInfo != null)
					return (Type)ReflectionUtils.GetPropertyValue(objectClassInfo, "ClassType");
			}
			if (rowType == null && source is BindingSource)
				return GetSourceObjectTypeCore(((BindingSource)source).DataSource);
			return rowType;
		}
		/// <summary>
		/// Builds a fresh collection each time and hooks the source read and write delegates. The
		/// subclass's standard mappings go first, then the custom field mappings keyed by their
		/// Name.
		/// </summary>
		protected void CreateActualMappings() {
			ActualMappings = CreateActualMappingsCore();
			ActualMappings.GetSourceObjectPropertyValueAction = GetSourceObjectPropertyValue;
			ActualMappings.SetSourceObjectPropertyValueAction = SetSourceObjectPropertyValue;
			AddActualMappings();
			foreach (MappingBase mapping in CustomFieldMappings)
				AddMapping(ActualMappings, mapping);
		}
		/// <summary>
		/// An empty field name leaves the property unmapped.
		/// </summary>
		protected void AddMapping(DevExpress.PeldaTia.Internal.ActualMappingCollection mappings, string propertyName, string fieldName, ISchedulerMappingConverter converter, MappingConversionBehavior conversionBehavior) {
			if (string.IsNullOrEmpty(fieldName)) return;
			MappingBase mapping = CreateMapping(propertyName, fieldName, converter, conversionBehavior);
			mappings.AddByItemPropertyName(propertyName, mapping);
		}
		/// <summary>
		/// Registers one mapping instance under two item property names.
		/// </summary>
		protected void AddMapping(DevExpress.PeldaTia.Internal.ActualMappingCollection mappings, string propertyName, string alternatePropertyName, string fieldName, ISchedulerMappingConverter converter, MappingConversionBehavior conversionBehavior) {
			if (string.IsNullOrEmpty(fieldName)) return;
			MappingBase mapping = CreateMapping(propertyName, fieldName, converter, conversionBehavior);
			mappings.AddByItemPropertyName(propertyName, mapping);
			mappings.AddByItemPropertyName(alternatePropertyName, mapping);
		}
		/// <summary>
		/// Adds an existing mapping keyed by its own Name. A null mapping is ignored.
		/// </summary>
		protected void AddMapping(DevExpress.PeldaTia.Internal.ActualMappingCollection mappings, MappingBase mapping) {
			if (mapping == null) return;
			mappings.AddByItemPropertyName(mapping.Name, mapping);
		}
		/// <summary>
		/// An unbound mapping uses the property name as its member and performs no conversion.
		/// </summary>
		protected void AddUnboundMapping(DevExpress.PeldaTia.Internal.ActualMappingCollection mappings, string propertyName) {
			MappingBase mapping = CreateMapping(propertyName, propertyName, null, MappingConversionBehavior.NoConversion);
			mappings.AddByItemPropertyName(propertyName, mapping);
		}
		/// <summary>
		/// Same as the single-name form, but the one mapping is also registered under the alternate
		/// property name.
		/// </summary>
		protected void AddUnboundMapping(DevExpress.PeldaTia.Internal.ActualMappingCollection mappings, string propertyName, string alternatePropertyName) {
			MappingBase mapping = CreateMapping(propertyName, propertyName, null, MappingConversionBehavior.NoConversion);
			mappings.AddByItemPropertyName(propertyName, mapping);
			mappings.AddByItemPropertyName(alternatePropertyName, mapping);
		}
		/// <summary>
		/// Every mapping created here reports load errors through the storage's handler.
		/// </summary>
		MappingBase CreateMapping(string propertyName, String fieldName, ISchedulerMappingConverter converter, MappingConversionBehavior conversionBehavior) {
			MappingBase mapping = CreateMappingCore(propertyName);
			mapping.Name = propertyName;
			mapping.Member = fieldName;
			mapping.Converter = converter;
			mapping.ConverterBehaviour = conversionBehavior;
			mapping.RaiseLoadException = RaiseLoadException;
			return mapping;
		}
		/// <summary>
		/// Order matters. A Type gives an empty List of that type; then come BindingSource,
		/// DataTable, DataSet, IListSource (unwrapped), ITypedList and IEnumerable; last,
		/// DataMember is read as a property by reflection. For a DataSet with two tables and an
		/// empty DataMember, the table passed on is null.
		/// </summary>
		TDataHelper GetDataSourceDataHelper(object dataSource, string dataMember) {
			object ds = dataSource;
			Type dataType = ds as Type;
			if (dataType != null) {
				Type listType = typeof(List<>).MakeGenericType(dataType);
				return CreateDataHelper(Activator.CreateInstance(listType) as IEnumerable);
			}
			BindingSource bindingSource = ds as BindingSource;
			if (bindingSource != null) {
				return CreateDataHelper(bindingSource, dataMember);
			}
			DataTable dataTable = ds as DataTable;
			if (dataTable != null)
				return CreateDataHelper(dataTable);
			DataSet dataSet = ds as DataSet;
			if (dataSet != null) {
				DataTable table = string.IsNullOrEmpty(dataMember) ?
					(dataSet.Tables.Count == 1 ? dataSet.Tables[0] : null) :
					dataSet.Tables[dataMember];
				return CreateDataHelper(table);
			}
			IListSource lsource = ds as IListSource;
			if (lsource != null)
				ds = lsource.GetList();
			ITypedList typedList = ds as ITypedList;
			if (typedList != null) {
				return CreateDataHelper(typedList);
			}
			IEnumerable enumerable = ds as IEnumerable;
			if (enumerable != null)
				return CreateDataHelper(enumerable);
			if (!string.IsNullOrEmpty(dataMember))
				try {
					enumerable = ReflectionUtils.GetPropertyValue(ds, dataMember) as IEnumerable;
					if (enumerable != null)
						return CreateDataHelper(enumerable);
				} catch {
				}
			return default(TDataHelper);
		}
		/// <summary>
		/// Empties the storage's item list. LoadObjects calls it before reloading, and
		/// ProcessChangedProperties calls it when readiness is lost.
		/// </summary>
		protected virtual void ClearItems() {
			ItemStorage.Items.Clear();
		}
		protected virtual bool ShouldCreateSourceObject(TItem item) {
			return true;
		}
		protected void ClearManager() {
			if (ActualMappings != null)
				ActualMappings.Clear();
			this.EventWrapper.SetSource(null);
			this.SourceObjectType = null;
		}
		/// <summary>
		/// A non-null object from RaiseCreateSourceObject takes precedence, with addNew left false.
		/// Otherwise the data helper creates one for SourceObjectType.
		/// </summary>
		object CreateSourceObject(TItem item, out bool addNew) {
			addNew = false;
			if (!IsReady)
				return null;
			if (!ShouldCreateSourceObject(item))
				return null;
			object result = RaiseCreateSourceObject(item);
			if (result != null)
				return result;
			return DataHelper.CreateSourceObject(item, SourceObjectType, out addNew);
		}
		void RaiseReload() {
			if (Reload != null)
				Reload(this, new PersistentObjectStorageReloadEventArgs(true));
		}
		public bool OccurrenceSourceObjectCreating { get { return insertionContext.IsActive; } }
		/// <summary>
		/// Nothing is done when the item already has a row handle or the compatibility flag is set.
		/// While the object is being created, the context is active with filling on, so an Add
		/// raised by the helper lets ProcessNewItem fill and bind the item.
		/// </summary>
		void EnsureSourceObjectCreated(TItem item, string itemPropertyName) {
			if (item.RowHandle != null)
				return;
			if (SchedulerCompatibility.StoreDataSourceObjectsInOccurrences)
				return;
			CollectionChangedLocker.Lock<TItem>(delegate(TItem i) {
				bool addNew = false;
				object newSourceObject = null;
				using (this.InsertionContext.Activate(item, true)) {
					newSourceObject = CreateSourceObject(item, out addNew);
				}
				// Reached only when creation did not bind the item. Here it is filled, EndEdit is
				// called, and it is added with filling off, so the resulting Add only binds it.
				if (item.RowHandle == null) {
					using (this.InsertionContext.Activate(item, false)) {
						ActualMappings.FillDataObject(newSourceObject, item);
						DataHelper.EndEdit(newSourceObject);
						// EndEdit may already have raised the Add that bound the item, and in that
						// case it is not added a second time.
						if (item.RowHandle == null)
							AddToSource(newSourceObject);
					}
				}
			}, item, NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Remove);
		}
		DevExpress.PeldaTia.Internal.ActualMappingCollection CreateUnboundActualMappings() {
			DevExpress.PeldaTia.Internal.ActualMappingCollection result = GetUnboundActualMappings();
			foreach (MappingBase mapping in CustomFieldMappings)
				AddMapping(result, mapping);
			return result;
		}
		/// <summary>
		/// Activate returns this instance as IDisposable, so a using block deactivates it at the
		/// end of the scope.
		/// </summary>
		protected class SourceObjectInsertionContext : IDisposable {
			public TItem Item { get; private set; }
			public bool ShouldFillObject { get; private set; }
			public bool IsActive { get; private set; }
			public IDisposable Activate(TItem item, bool shouldFillObject) {
				Item = item;
				ShouldFillObject = shouldFillObject;
				IsActive = true;
				return this;
			}
			public void Deactivate() {
				Item = default(TItem);
				IsActive = false;
				ShouldFillObject = false;
			}
			void IDisposable.Dispose() {
				Deactivate();
			}
		}
		/// <summary>
		/// Wraps the error with the property name. It is rethrown unless the storage handles it.
		/// </summary>
		void ThrowExceptionIfNeeded(Exception e, string propertyName) {
			ActualMappingException ex = new ActualMappingException(propertyName, e);
			if (!RaiseLoadException(ex))
				throw ex;
		}
		/// <summary>
		/// Only an ItemDataStorage can handle load errors. For any other storage this returns
		/// false, so callers rethrow.
		/// </summary>
		bool RaiseLoadException(Exception e) {
			ItemDataStorage<TItem> storage = (object)ItemStorage as ItemDataStorage<TItem>;
			if (storage == null)
				return false;
			return storage.RaiseLoadException(e);
		}
	}
	#endregion
}
