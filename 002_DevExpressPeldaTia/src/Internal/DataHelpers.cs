/*
 * Adapts scheduler data sources of several shapes (plain enumerables, ITypedList lists and
 * WinForms BindingSource objects) to IDataHelper, so persistent items can be loaded from, saved
 * to, created in, added to and removed from the underlying list. The enumerable helper resolves
 * each member per object, first through ICustomTypeDescriptor and then by reflection. The typed
 * list helper uses the list's item property descriptors. The binding source helper inspects its
 * DataSource and DataMember and builds an inner helper for the list they denote, forwarding most
 * calls to it. It rebuilds that helper when the source or member changes and tells the source
 * object manager. Small subclasses bind these generic helpers to Resource, AppointmentStatus and
 * AppointmentLabel items and supply the factory methods that pick the inner helper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.PeldaTia.Internal.Native;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Services.Internal;
using IEnumerableExtensions = DevExpress.PeldaTia.Native.IEnumerableExtensions;
namespace DevExpress.PeldaTia.Internal {
	using DevExpress.PeldaTia.Localization;
	using DevExpress.PeldaTia.Services;
	#region IEnumerable
	/// <summary>
	/// Works against any IEnumerable. Each property access first tries the object's
	/// ICustomTypeDescriptor and falls back to ReflectionUtils only when the object is not a
	/// descriptor.
	/// </summary>
	abstract class EnumerableDataHelper : IDataHelper<IPersistentObject> {
		IEnumerable enumerable;
		/// <summary>
		/// Cache of the property set of the last descriptor-backed object touched. It is refetched
		/// whenever a different descriptor instance is used, compared by reference, so repeated
		/// access to one row calls GetProperties only once.
		/// </summary>
		PropertyDescriptorCollection lastCustomProperties;
		ICustomTypeDescriptor lastCustomPropertyOwner;
		protected EnumerableDataHelper(IEnumerable source) {
			enumerable = source;
		}
		public ActualMappingCollection ActualMappings { get; set; }
		public IEnumerable EnumerableSource { get { return enumerable; } }
		/// <summary>
		/// True only for sources implementing ICollection. Count reports -1 otherwise, so callers
		/// should check SupportsCount before using Count as a size.
		/// </summary>
		public bool SupportsCount { get { return enumerable is ICollection; } }
		public int Count { get { return SupportsCount ? ((ICollection)enumerable).Count : -1; } }
		public virtual void EndEdit(object sourceObject) {
		}
		public bool AreSourceObjectsEquals(object item1, object item2) {
			return Object.Equals(item1, item2);
		}
		/// <summary>
		/// The mapping's row context is the persistent item while its value is read from it. That
		/// value is then written into the source object held in item.RowHandle. The finally block
		/// clears the context even when the setter throws. A null mapping makes this a no-op.
		/// </summary>
		public void SavePropertyValue(IPersistentObject item, MappingBase mapping) {
			if (mapping == null)
				return;
			mapping.SetRowDataContext(item);
			try {
				object value = mapping.GetValue(item);
				if (!SaveViaCustomTypeDescriptor(item.RowHandle, mapping.Member, value))
					SaveViaReflection(item.RowHandle, mapping.Member, value);
			}
			finally {
				mapping.ClearRowDataContext();
			}
		}
		/// <summary>
		/// The reverse of SavePropertyValue: the row context is the source object (RowHandle),
		/// because the value is read from it and then handed to mapping.SetValue for the item.
		/// </summary>
		public void LoadPropertyValue(IPersistentObject item, MappingBase mapping) {
			if (mapping == null)
				return;
			mapping.SetRowDataContext(item.RowHandle);
			try {
				object value;
				if (!LoadViaCustomTypeDescriptor(item.RowHandle, mapping.Member, out value))
					value = LoadViaReflection(item.RowHandle, mapping.Member);
				mapping.SetValue(item, value);
			}
			finally {
				mapping.ClearRowDataContext();
			}
		}
		/// <summary>
		/// Returns null both for missing input (a null object or an empty name) and for a property
		/// whose value is null, so callers cannot tell these cases apart.
		/// </summary>
		public object GetSourceObjectPropertyValue(object sourceObject, string propertyName) {
			if (sourceObject == null || String.IsNullOrEmpty(propertyName))
				return null;
			object result;
			if (!LoadViaCustomTypeDescriptor(sourceObject, propertyName, out result))
				result = LoadViaReflection(sourceObject, propertyName);
			return result;
		}
		/// <summary>
		/// Reads mapping.Member straight from the given source object, not from a RowHandle, with
		/// the mapping's row context set to that object for the duration of the read.
		/// </summary>
		public object GetSourceObjectId(object sourceObject, MappingBase mapping) {
			if (mapping == null || sourceObject == null)
				return null;
			mapping.SetRowDataContext(sourceObject);
			try {
				object result;
				if (!LoadViaCustomTypeDescriptor(sourceObject, mapping.Member, out result))
					result = LoadViaReflection(sourceObject, mapping.Member);
				return result;
			}
			finally {
				mapping.ClearRowDataContext();
			}
		}
		public void SetSourceObjectPropertyValue(object sourceObject, string propertyName, object value) {
			if (sourceObject == null || String.IsNullOrEmpty(propertyName))
				return;
			if (!SaveViaCustomTypeDescriptor(sourceObject, propertyName, value))
				SaveViaReflection(sourceObject, propertyName, value);
		}
		/// <summary>
		/// When the source is an IBindingList that allows new rows, AddNew both creates the object
		/// and appends it, so addNew is true. Otherwise an instance is built by reflection and
		/// addNew stays false, meaning the caller must still add it to the source.
		/// </summary>
		public virtual object CreateSourceObject(IPersistentObject item, Type sourceObjectType, out bool addNew) {
			addNew = false;
			IBindingList bindingList = EnumerableSource as IBindingList;
			if (bindingList != null && bindingList.AllowNew) {
				addNew = true;
				object result = bindingList.AddNew();
				(bindingList as ICancelAddNew)?.EndNew(bindingList.IndexOf(result));
				return result;
			}
			// Any construction failure, such as a missing parameterless constructor, is swallowed
			// and reported as null.
			try { return ReflectionUtils.CreateInstance(sourceObjectType); }
			catch { return null; }
		}
		/// <summary>
		/// When AsListOrDefault yields null, nothing is added, yet the object is still returned as
		/// if it had been.
		/// </summary>
		public virtual object AddToSource(object sourceObject) {
			IList iList = EnumerableSource.AsListOrDefault();
			if (iList != null)
				iList.Add(sourceObject);
			return sourceObject;
		}
		public virtual object InsertToSource(object sourceObject, int index) {
			IList iList = EnumerableSource.AsListOrDefault();
			if (iList != null)
				iList.Insert(index, sourceObject);
			return sourceObject;
		}
		/// <summary>
		/// Returns the index the object occupied before removal, or -1 when it is absent or the
		/// source is not a list. Example: for [a, b, c], removing b returns 1 and leaves [a, c].
		/// </summary>
		public virtual int RemoveFromSource(object sourceObject) {
			IList iList = EnumerableSource.AsListOrDefault();
			if (iList != null) {
				int result = iList.IndexOf(sourceObject);
				if (result != -1)
					iList.RemoveAt(result);
				return result;  
			}
			return -1;
		}
		/// <summary>
		/// Takes the schema from the first item in the source. On an empty source it tries to
		/// construct a sourceObjectType instance and ignores any failure. A descriptor-backed item
		/// contributes its descriptor properties. Otherwise the public properties of
		/// sourceObjectType are used, not those of the sampled item's runtime type. With no item at
		/// all, an empty collection is returned.
		/// </summary>
		public DataFieldInfoCollection GetDataFields(Type sourceObjectType) {
			object sourceItem = null;
			IEnumerator e = EnumerableSource.GetEnumerator();
			if (e.MoveNext())
				sourceItem = e.Current;
			else {
				try {
					sourceItem = ReflectionUtils.CreateInstance(sourceObjectType);
				}
				catch { } 
			}
			DataFieldInfoCollection dataFields = new DataFieldInfoCollection();
			if (sourceItem == null)
				return dataFields;
			ICustomTypeDescriptor customTypeDescriptor = sourceItem as ICustomTypeDescriptor;
			if (customTypeDescriptor != null) {
				PropertyDescriptorCollection properties = customTypeDescriptor.GetProperties();
				foreach (PropertyDescriptor property in properties)
					dataFields.Add(new DataFieldInfo(property.Name, property.PropertyType));
			} else {
				PropertyInfo[] properties = sourceObjectType.GetProperties();
				foreach (PropertyInfo property in properties)
					dataFields.Add(new DataFieldInfo(property.Name, property.PropertyType));
			}
			return dataFields;
		}
		/// <summary>
		/// Drops references only; the source collection itself is not disposed.
		/// </summary>
		public void Dispose() {
			enumerable = null;
			lastCustomProperties = null;
			lastCustomPropertyOwner = null;
		}
		#region Custom Type Descriptors
		/// <summary>
		/// Returns false when obj is not a descriptor, so the caller falls back to reflection. The
		/// named property is looked up in the cached set and its descriptor is used without a null
		/// check, so the name is expected to exist there.
		/// </summary>
		bool SaveViaCustomTypeDescriptor(object obj, string propertyName, object value) {
			if (obj == null)
				return false;
			ICustomTypeDescriptor customTypeDescriptor = obj as ICustomTypeDescriptor;
			if (customTypeDescriptor == null)
				return false;
			if (customTypeDescriptor != lastCustomPropertyOwner) {
				lastCustomPropertyOwner = customTypeDescriptor;
				lastCustomProperties = customTypeDescriptor.GetProperties();
			}
			lastCustomProperties[propertyName].SetValue(obj, value);
			return true;
		}
		void SaveViaReflection(object obj, string propertyName, object value) {
			if (obj == null)
				return;
			ReflectionUtils.SetPropertyValue(obj, propertyName, value);
		}
		/// <summary>
		/// A null obj fails the cast and returns false, leaving result null. The cache is shared
		/// with SaveViaCustomTypeDescriptor, so alternating loads and saves on one row reuse a
		/// single property set.
		/// </summary>
		bool LoadViaCustomTypeDescriptor(object obj, string propertyName, out object result) {
			result = null;
			ICustomTypeDescriptor customTypeDescriptor = obj as ICustomTypeDescriptor;
			if (customTypeDescriptor == null)
				return false;
			if (customTypeDescriptor != lastCustomPropertyOwner) {
				lastCustomPropertyOwner = customTypeDescriptor;
				lastCustomProperties = customTypeDescriptor.GetProperties();
			}
			result = lastCustomProperties[propertyName].GetValue(obj);
			return true;
		}
		object LoadViaReflection(object obj, string propertyName) {
			return ReflectionUtils.GetPropertyValue(obj, propertyName);
		}
		#endregion
	}
	#endregion
	#region TypedList
	/// <summary>
	/// Reads and writes fields only through the typed list's item property descriptors, captured
	/// at construction and fetched again while that set is empty.
	/// </summary>
	abstract class TypedListDataHelper : IDataHelper<IPersistentObject> {
		IEnumerable enumerable;
		/// <summary>
		/// Null when the helper was built without a typed list; EnsureCustomProperties reads it
		/// before checking typedList.
		/// </summary>
		PropertyDescriptorCollection customProperties;
		ITypedList typedList;
		protected TypedListDataHelper(ITypedList typedList) {
			this.typedList = typedList;
			// Null when the typed list is not enumerable, in which case EnumerableSource is null
			// and the list operations below do nothing or return -1.
			enumerable = typedList as IEnumerable;
			if (typedList != null)
				customProperties = typedList.GetItemProperties(null);
		}
		public IEnumerable EnumerableSource { get { return enumerable; } }
		public bool SupportsCount { get { return enumerable is ICollection; } }
		public int Count { get { return SupportsCount ? ((ICollection)enumerable).Count : -1; } }
		public bool AreSourceObjectsEquals(object item1, object item2) {
			return Object.Equals(item1, item2);
		}
		public virtual void EndEdit(object sourceObject) {
		}
		/// <summary>
		/// Unlike the enumerable helper, no EndNew follows AddNew here, and the method is not
		/// virtual.
		/// </summary>
		public object CreateSourceObject(IPersistentObject item, Type sourceObjectType, out bool addNew) {
			addNew = false;
			IBindingList bindingList = EnumerableSource as IBindingList;
			if (bindingList != null && bindingList.AllowNew) {
				addNew = true;
				return bindingList.AddNew();
			}
			try { return ReflectionUtils.CreateInstance(sourceObjectType); }
			catch { return null; }
		}
		/// <summary>
		/// Looks up the descriptor named by mapping.Member in the typed list's item properties and
		/// writes the mapped value into item.RowHandle, with the item as row context.
		/// </summary>
		public void SavePropertyValue(IPersistentObject item, MappingBase mapping) {
			if (mapping == null)
				return;
			EnsureCustomProperties();
			mapping.SetRowDataContext(item);
			try {
				customProperties[mapping.Member].SetValue(item.RowHandle, mapping.GetValue(item));
			}
			finally {
				mapping.ClearRowDataContext();
			}
		}
		public void LoadPropertyValue(IPersistentObject item, MappingBase mapping) {
			if (mapping == null)
				return;
			EnsureCustomProperties();
			mapping.SetRowDataContext(item.RowHandle);
			try {
				mapping.SetValue(item, customProperties[mapping.Member].GetValue(item.RowHandle));
			}
			finally {
				mapping.ClearRowDataContext();
			}
		}
		/// <summary>
		/// Reads the id member directly from sourceObject via the typed list descriptor rather than
		/// from a RowHandle.
		/// </summary>
		public object GetSourceObjectId(object sourceObject, MappingBase mapping) {
			if (mapping == null || sourceObject == null)
				return null;
			EnsureCustomProperties();
			mapping.SetRowDataContext(sourceObject);
			try {
				return customProperties[mapping.Member].GetValue(sourceObject);
			}
			finally {
				mapping.ClearRowDataContext();
			}
		}
		public object GetSourceObjectPropertyValue(object sourceObject, string propertyName) {
			if (sourceObject == null || String.IsNullOrEmpty(propertyName))
				return null;
			EnsureCustomProperties();
			return customProperties[propertyName].GetValue(sourceObject);
		}
		public void SetSourceObjectPropertyValue(object sourceObject, string propertyName, object value) {
			if (sourceObject == null || String.IsNullOrEmpty(propertyName))
				return;
			EnsureCustomProperties();
			customProperties[propertyName].SetValue(sourceObject, value);
		}
		public virtual object AddToSource(object sourceObject) {
			IList iList = EnumerableSource.AsListOrDefault();
			if (iList != null)
				iList.Add(sourceObject);
			return sourceObject;
		}
		public virtual object InsertToSource(object sourceObject, int index) {
			IList iList = EnumerableSource.AsListOrDefault();
			if (iList != null)
				iList.Insert(index, sourceObject);
			return sourceObject;
		}
		public virtual int RemoveFromSource(object sourceObject) {
			IList iList = EnumerableSource.AsListOrDefault();
			if (iList != null) {
				int result = iList.IndexOf(sourceObject);
				if (result != -1)
					iList.RemoveAt(result);
				return result;  
			}
			return -1;
		}
		/// <summary>
		/// The schema comes entirely from the typed list's descriptors; sourceObjectType is
		/// ignored. Capacity is preset to the descriptor count to avoid regrowth.
		/// </summary>
		public DataFieldInfoCollection GetDataFields(Type sourceObjectType) {
			DataFieldInfoCollection dataFields = new DataFieldInfoCollection();
			EnsureCustomProperties();
			dataFields.Capacity = customProperties.Count;
			foreach (PropertyDescriptor property in customProperties) {
				dataFields.Add(new DataFieldInfo(property.Name, property.PropertyType));
			}
			return dataFields;
		}
		public void Dispose() {
			enumerable = null;
			customProperties = null;
		}
		/// <summary>
		/// Refetches only while the cached set is empty, so a list that reported no properties at
		/// construction is queried again on each use until it reports some. A non-empty set is
		/// never refreshed.
		/// </summary>
		void EnsureCustomProperties() {
			if (customProperties.Count == 0 && typedList != null)
				customProperties = typedList.GetItemProperties(null);
		}
	}
	#endregion
	#region BindingSource
	/// <summary>
	/// EnumerableSource is the BindingSource itself, but property reads and writes go to an inner
	/// helper built for the list that DataSource and DataMember denote. Without an inner helper,
	/// list edits go straight to the BindingSource, property writes do nothing and property reads
	/// return null.
	/// </summary>
	abstract class BindingSourceDataHelper<T> : IDataHelper<T> where T : IPersistentObject {
		readonly ISourceObjectManager<T> sourceObjectManager;
		BindingSource source;
		IDataHelper<T> innerDataHelper;
		string dataMember;
		/// <summary>
		/// The BindingSource's own DataMember wins over the dataMember argument. Example: if
		/// source.DataMember is "Orders" and the argument is "Items", "Orders" is used; an empty
		/// source member falls back to "Items". The event subscriptions made here are removed only
		/// by Dispose.
		/// </summary>
		protected BindingSourceDataHelper(BindingSource source, string dataMember, ISourceObjectManager<T> sourceObjectManager) {
			this.source = source;
			this.sourceObjectManager = sourceObjectManager;
			this.dataMember = dataMember;
			if (source.DataSource != null) {
				string actualDataMember = String.IsNullOrEmpty(source.DataMember) ? dataMember : source.DataMember;
				innerDataHelper = GetInnerDataHelper(source.DataSource, actualDataMember);
			}
			source.DataSourceChanged += OnDataSourceChanged;
			source.DataMemberChanged += OnDataMemberChanged;
		}
		#region IDataHelper implementation
		public IEnumerable EnumerableSource { get { return source; } }
		public bool SupportsCount { get { return true; } }
		public int Count { get { return source.Count; } }
		public virtual void EndEdit(object sourceObject) {
			if (innerDataHelper != null)
				innerDataHelper.EndEdit(sourceObject);
		}
		public virtual bool AreSourceObjectsEquals(object item1, object item2) {
			if (innerDataHelper == null)
				return Object.Equals(item1, item2);
			else
				return innerDataHelper.AreSourceObjectsEquals(item1, item2);
		}
		public object AddToSource(object sourceObject) {
			if (innerDataHelper != null)
				return innerDataHelper.AddToSource(sourceObject);
			source.Add(sourceObject);
			return sourceObject;
		}
		/// <summary>
		/// Without an inner helper, only BindingSource.AddNew is tried. If new rows are not
		/// allowed, null is returned with addNew false; there is no reflection fallback, and
		/// sourceObjectType is unused.
		/// </summary>
		public object CreateSourceObject(T item, Type sourceObjectType, out bool addNew) {
			if (innerDataHelper != null)
				return innerDataHelper.CreateSourceObject(item, sourceObjectType, out addNew);
			addNew = false;
			if (source.AllowNew) {
				addNew = true;
				return source.AddNew();
			}
			return null;
		}
		public object GetSourceObjectId(object sourceObject, MappingBase mapping) {
			if (innerDataHelper == null)
				return null;
			return innerDataHelper.GetSourceObjectId(sourceObject, mapping);
		}
		public object GetSourceObjectPropertyValue(object sourceObject, string propertyName) {
			if (innerDataHelper == null)
				return null;
			return innerDataHelper.GetSourceObjectPropertyValue(sourceObject, propertyName);
		}
		public object InsertToSource(object sourceObject, int index) {
			if (innerDataHelper != null)
				return innerDataHelper.InsertToSource(sourceObject, index);
			source.Insert(index, sourceObject);
			return sourceObject;
		}
		/// <summary>
		/// Mirrors the enumerable helper's contract: the removed index is returned, or -1 when the
		/// object is not found.
		/// </summary>
		public int RemoveFromSource(object sourceObject) {
			if (innerDataHelper != null)
				return innerDataHelper.RemoveFromSource(sourceObject);
			int result = source.IndexOf(sourceObject);
			if (result != -1)
				source.RemoveAt(result);  
			return result;
		}
		public void SavePropertyValue(T item, MappingBase mapping) {
			if (innerDataHelper != null)
				innerDataHelper.SavePropertyValue(item, mapping);
		}
		public void LoadPropertyValue(T item, MappingBase mapping) {
			if (innerDataHelper != null)
				innerDataHelper.LoadPropertyValue(item, mapping);
		}
		public void SetSourceObjectPropertyValue(object sourceObject, string propertyName, object value) {
			if (innerDataHelper != null)
				innerDataHelper.SetSourceObjectPropertyValue(sourceObject, propertyName, value);
		}
		/// <summary>
		/// Always uses the BindingSource's item properties, whether or not an inner helper exists;
		/// sourceObjectType is ignored.
		/// </summary>
		public DataFieldInfoCollection GetDataFields(Type sourceObjectType) {
			DataFieldInfoCollection dataFields = new DataFieldInfoCollection();
			PropertyDescriptorCollection properties = source.GetItemProperties(null);
			foreach (PropertyDescriptor property in properties)
				dataFields.Add(new DataFieldInfo(property.Name, property.PropertyType));
			return dataFields;
		}
		#endregion
#pragma warning disable DX0024
		/// <summary>
		/// Disposes the inner helper and detaches both handlers. Nulling source makes a second call
		/// skip the unsubscription.
		/// </summary>
		public void Dispose() {
			if (innerDataHelper != null)
				innerDataHelper.Dispose();
			if (source != null) {
				source.DataSourceChanged -= OnDataSourceChanged;
				source.DataMemberChanged -= OnDataMemberChanged;
				source = null;
			}
		}
#pragma warning restore DX0024
		/// <summary>
		/// Clearing DataSource to null keeps the previous inner helper. Otherwise the helper is
		/// rebuilt with the same member precedence as the constructor, and the manager is notified
		/// with true.
		/// </summary>
		void OnDataSourceChanged(object sender, EventArgs e) {
			if (source.DataSource == null)
				return;
			string actualDataMember = String.IsNullOrEmpty(source.DataMember) ? dataMember : source.DataMember;
			innerDataHelper = GetInnerDataHelper(source.DataSource, actualDataMember);
			if (EnumerableSource != null)
				sourceObjectManager.NotifySourceChanged(true);
		}
		/// <summary>
		/// Unlike OnDataSourceChanged, the BindingSource's DataMember is used as is, without
		/// falling back to the constructor's dataMember, so an emptied member resolves the
		/// DataSource itself.
		/// </summary>
		void OnDataMemberChanged(object sender, EventArgs e) {
			if (source.DataSource == null)
				return;
			innerDataHelper = GetInnerDataHelper(source.DataSource, source.DataMember);
			if (EnumerableSource != null)
				sourceObjectManager.NotifySourceChanged(true);
		}
		/// <summary>
		/// Tries the source kinds in order: a design-time Type, a nested BindingSource, a
		/// DataTable, a DataSet, an IListSource (unwrapped and then re-tested), an ITypedList and
		/// finally a plain IEnumerable. It returns null when none applies.
		/// </summary>
		IDataHelper<T> GetInnerDataHelper(object dataSource, string dataMember) {
			object result = dataSource;
			Type type = result as Type;
			if (type != null) {
				// For a Type source, the member names a property whose type becomes the element or
				// list type. When no property by that name exists, type becomes null, both
				// branches below are skipped, and resolution continues with the Type object
				// itself.
				if (!String.IsNullOrEmpty(dataMember)) {
					PropertyDescriptor descriptor = TypeDescriptor.GetProperties(type).Find(dataMember, false);
					type = descriptor != null ? descriptor.PropertyType : null;
				}
				// An enumerable type is instantiated as the list itself. Any other type is wrapped
				// in a new empty List<type>, so the helper still has a typed list to work on.
				if (typeof(IEnumerable).IsAssignableFrom(type))
					return CreateEnumerableDataHelper(Activator.CreateInstance(type) as IList);
				if (type != null)
					return CreateEnumerableDataHelper(Activator.CreateInstance(typeof(List<>).MakeGenericType(type)) as IList);
			}
			BindingSource innerBindingSource = result as BindingSource;
			if (innerBindingSource != null)
				return CreateBindingSourceDataHelper(innerBindingSource, dataMember, sourceObjectManager);  
			DataTable dt = result as DataTable;
			if (dt != null)
				return CreateDataTableDataHelper(dt);
			DataSet ds = result as DataSet;
			if (ds != null) {
				DataTable targetTable;
				// Without a member, only a single-table DataSet resolves. Example: a set with two
				// tables and no member passes a null table to CreateDataTableDataHelper.
				if (String.IsNullOrEmpty(dataMember))
					targetTable = ds.Tables.Count == 1 ? ds.Tables[0] : null;
				else
					targetTable = ds.Tables[dataMember];
				return CreateDataTableDataHelper(targetTable);
			}
			IListSource listSource = result as IListSource;
			if (listSource != null)
				result = GetListFromListSource(listSource, dataMember);
			ITypedList typedList = result as ITypedList;
			if (typedList != null)
				return CreateTypedListDataHelper(typedList);
			IEnumerable enumerable = result as IEnumerable;
			// A non-empty member replaces the source with that member's value, even when the
			// source is itself enumerable. A missing member or a non-enumerable value leads to the
			// null result.
			if (!String.IsNullOrEmpty(dataMember)) {
				PropertyDescriptor descriptor = TypeDescriptor.GetProperties(result).Find(dataMember, false);
				enumerable = (descriptor != null ? descriptor.GetValue(result) : null) as IEnumerable;
			}
			if (enumerable != null)
				return CreateEnumerableDataHelper(enumerable);
			return null;
		}
		/// <summary>
		/// For list sources that hold several lists, returns the child whose GetListName(null)
		/// equals dataMember. Example: children named "A" and "B" with member "B" yield the second
		/// child. The outer list is returned when there is no match or when a child is not an
		/// ITypedList.
		/// </summary>
		object GetListFromListSource(IListSource listSource, string dataMember) {
			IList list = listSource.GetList();
			if (!listSource.ContainsListCollection) return list;
			foreach (object commonList in list) {
				ITypedList commonTypedList = commonList as ITypedList;
				if (commonTypedList == null) return list;
				if (commonTypedList.GetListName(null) == dataMember) {
					return commonList;
				}
			}
			return list;
		}
		/// <summary>
		/// Factory hooks that let each item family pick its concrete helpers; GetInnerDataHelper
		/// calls one of them for every source it resolves.
		/// </summary>
		protected abstract IDataHelper<T> CreateEnumerableDataHelper(IEnumerable source);
		protected abstract IDataHelper<T> CreateDataTableDataHelper(DataTable dataTable);
		protected abstract IDataHelper<T> CreateTypedListDataHelper(ITypedList typedList);
		protected abstract IDataHelper<T> CreateBindingSourceDataHelper(BindingSource bindingSource, string dataMember, ISourceObjectManager<T> sourceObjectManager);
	}
	#endregion
	#region Resource
	/// <summary>
	/// Adds Resource-typed overloads required by IResourceDataHelper, each forwarding to the
	/// IPersistentObject-based base method.
	/// </summary>
	class ResourceDataTableDataHelper : DataTableDataHelper, IResourceDataHelper {
		public ResourceDataTableDataHelper(DataTable dt) : base(dt) { }
		public object CreateSourceObject(Resource item, Type sourceObjectType, out bool addNew) {
			return base.CreateSourceObject(item, sourceObjectType, out addNew);
		}
		public void SavePropertyValue(Resource item, MappingBase mapping) {
			base.SavePropertyValue(item, mapping);
		}
		public void LoadPropertyValue(Resource item, MappingBase mapping) {
			base.LoadPropertyValue(item, mapping);
		}
	}
	/// <summary>
	/// The same Resource-typed forwarding over the enumerable helper.
	/// </summary>
	class ResourceEnumerableDataHelper : EnumerableDataHelper, IResourceDataHelper {
		public ResourceEnumerableDataHelper(IEnumerable source)
			: base(source) {
		}
		public object CreateSourceObject(Resource item, Type sourceObjectType, out bool addNew) {
			return base.CreateSourceObject(item, sourceObjectType, out addNew);
		}
		public void SavePropertyValue(Resource item, MappingBase mapping) {
			base.SavePropertyValue(item, mapping);
		}
		public void LoadPropertyValue(Resource item, MappingBase mapping) {
			base.LoadPropertyValue(item, mapping);
		}
	}
	/// <summary>
	/// The same Resource-typed forwarding over the typed list helper.
	/// </summary>
	class ResourceTypedListDataHelper : TypedListDataHelper, IResourceDataHelper {
		public ResourceTypedListDataHelper(ITypedList typedList) : base(typedList) { }
		public object CreateSourceObject(Resource item, Type sourceObjectType, out bool addNew) {
			return base.CreateSourceObject(item, sourceObjectType, out addNew);
		}
		public void SavePropertyValue(Resource item, MappingBase mapping) {
			base.SavePropertyValue(item, mapping);
		}
		public void LoadPropertyValue(Resource item, MappingBase mapping) {
			base.LoadPropertyValue(item, mapping);
		}
	}
	/// <summary>
	/// Supplies Resource-specific inner helpers for whatever the BindingSource resolves to.
	/// </summary>
	class ResourceBindingSourceDataHelper : BindingSourceDataHelper<Resource>, IResourceDataHelper {
		public ResourceBindingSourceDataHelper(BindingSource source, string dataMember, ISourceObjectManager<Resource> sourceObjectManager)
			: base(source, dataMember, sourceObjectManager) {
		}
		/// <summary>
		/// A nested BindingSource gets another helper of this family that shares the same source
		/// object manager, so its change notifications reach the same manager.
		/// </summary>
		protected override IDataHelper<Resource> CreateBindingSourceDataHelper(BindingSource bindingSource, string dataMember, ISourceObjectManager<Resource> sourceObjectManager) {
			return new ResourceBindingSourceDataHelper(bindingSource, dataMember, sourceObjectManager);
		}
		protected override IDataHelper<Resource> CreateDataTableDataHelper(DataTable dataTable) {
			return new ResourceDataTableDataHelper(dataTable);
		}
		protected override IDataHelper<Resource> CreateEnumerableDataHelper(IEnumerable source) {
			return new ResourceEnumerableDataHelper(source);
		}
		protected override IDataHelper<Resource> CreateTypedListDataHelper(ITypedList typedList) {
			return new ResourceTypedListDataHelper(typedList);
		}
	}
	#endregion
	#region AppointmentStatus
	/// <summary>
	/// Adds AppointmentStatus-typed overloads for IAppointmentStatusDataHelper, forwarding to the
	/// DataTable helper.
	/// </summary>
	class AppointmentStatusDataTableDataHelper : DataTableDataHelper, IAppointmentStatusDataHelper {
		public AppointmentStatusDataTableDataHelper(DataTable dt) : base(dt) { }
		public object CreateSourceObject(AppointmentStatus item, Type sourceObjectType, out bool addNew) {
			return base.CreateSourceObject(item, sourceObjectType, out addNew);
		}
		public void SavePropertyValue(AppointmentStatus item, MappingBase mapping) {
			base.SavePropertyValue(item, mapping);
		}
		public void LoadPropertyValue(AppointmentStatus item, MappingBase mapping) {
			base.LoadPropertyValue(item, mapping);
		}
	}
	/// <summary>
	/// The same AppointmentStatus-typed forwarding over the enumerable helper.
	/// </summary>
	class AppointmentStatusEnumerableDataHelper : EnumerableDataHelper, IAppointmentStatusDataHelper {
		public AppointmentStatusEnumerableDataHelper(IEnumerable source) : base(source) { }
		public object CreateSourceObject(AppointmentStatus item, Type sourceObjectType, out bool addNew) {
			return base.CreateSourceObject(item, sourceObjectType, out addNew);
		}
		public void SavePropertyValue(AppointmentStatus item, MappingBase mapping) {
			base.SavePropertyValue(item, mapping);
		}
		public void LoadPropertyValue(AppointmentStatus item, MappingBase mapping) {
			base.LoadPropertyValue(item, mapping);
		}
	}
	/// <summary>
	/// The same AppointmentStatus-typed forwarding over the typed list helper.
	/// </summary>
	class AppointmentStatusTypedListDataHelper : TypedListDataHelper, IAppointmentStatusDataHelper {
		public AppointmentStatusTypedListDataHelper(ITypedList typedList) : base(typedList) { }
		public object CreateSourceObject(AppointmentStatus item, Type sourceObjectType, out bool addNew) {
			return base.CreateSourceObject(item, sourceObjectType, out addNew);
		}
		public void SavePropertyValue(AppointmentStatus item, MappingBase mapping) {
			base.SavePropertyValue(item, mapping);
		}
		public void LoadPropertyValue(AppointmentStatus item, MappingBase mapping) {
			base.LoadPropertyValue(item, mapping);
		}
	}
	/// <summary>
	/// Supplies AppointmentStatus-specific inner helpers; a nested BindingSource shares this
	/// helper's source object manager.
	/// </summary>
	class AppointmentStatusBindingSourceDataHelper : BindingSourceDataHelper<AppointmentStatus>, IAppointmentStatusDataHelper {
		public AppointmentStatusBindingSourceDataHelper(BindingSource source, string dataMember, ISourceObjectManager<AppointmentStatus> sourceObjectManager)
			: base(source, dataMember, sourceObjectManager) {
		}
		protected override IDataHelper<AppointmentStatus> CreateBindingSourceDataHelper(BindingSource bindingSource, string dataMember, ISourceObjectManager<AppointmentStatus> sourceObjectManager) {
			return new AppointmentStatusBindingSourceDataHelper(bindingSource, dataMember, sourceObjectManager);
		}
		protected override IDataHelper<AppointmentStatus> CreateDataTableDataHelper(DataTable dataTable) {
			return new AppointmentStatusDataTableDataHelper(dataTable);
		}
		protected override IDataHelper<AppointmentStatus> CreateEnumerableDataHelper(IEnumerable source) {
			return new AppointmentStatusEnumerableDataHelper(source);
		}
		protected override IDataHelper<AppointmentStatus> CreateTypedListDataHelper(ITypedList typedList) {
			return new AppointmentStatusTypedListDataHelper(typedList);
		}
	}
	#endregion
	#region AppointmentLabel
	/// <summary>
	/// Adds AppointmentLabel-typed overloads for IAppointmentLabelDataHelper, forwarding to the
	/// DataTable helper.
	/// </summary>
	class AppointmentLabelDataTableDataHelper : DataTableDataHelper, IAppointmentLabelDataHelper {
		public AppointmentLabelDataTableDataHelper(DataTable dt) : base(dt) { }
		public object CreateSourceObject(AppointmentLabel item, Type sourceObjectType, out bool addNew) {
			return base.CreateSourceObject(item, sourceObjectType, out addNew);
		}
		public void SavePropertyValue(AppointmentLabel item, MappingBase mapping) {
			base.SavePropertyValue(item, mapping);
		}
		public void LoadPropertyValue(AppointmentLabel item, MappingBase mapping) {
			base.LoadPropertyValue(item, mapping);
		}
	}
	#endregion
}
