/*
 * Item collections for scheduler storages. PersistentObjectCollection keeps a dictionary from item
 * id to item next to the list and updates it in the insert, remove and clear hooks. It turns those
 * hooks into ListChanged notifications that carry the affected items. The appointment, resource
 * and dependency collections add id-based queries on top. Ids come from GetItemId, so only items
 * that are IPersistentObject with a non-null id enter the index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using DevExpress.Utils;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Xml;
namespace DevExpress.PeldaTia.Internal {
	/// <summary>A list change that carries the items: the added one, the removed one, or both for a replacement.</summary>
	public class ItemListChangedEventArgs : ListChangedEventArgs {
		/// <summary>
		/// newItem is null for a deletion and oldItem is null for an addition; a replacement passes
		/// both.
		/// </summary>
		public ItemListChangedEventArgs(ListChangedType listChangedType, int index, object newItem, object oldItem) : base(listChangedType, index) {
			NewItem = newItem;
			OldItem = oldItem;
		}
		public object NewItem { get; private set; }
		public object OldItem { get; private set; }
	}
}
namespace DevExpress.PeldaTia {
	#region PersistentObjectCollection
	/// <summary>
	/// The items of one storage. Besides the collection events it reports each added, removed or
	/// replaced item through ListChanged (an ItemListChangedEventArgs), a clear through BeforeClear
	/// and Reset, and keeps an id index for lookups. XML persistence goes through CreateXmlConverter.
	/// </summary>
	public abstract class PersistentObjectCollection<T> : NotificationCollection<T> {
		/// <summary>
		/// Works only as a cache. An entry can point to an item that has left the list or whose id
		/// has changed, so GetById checks each hit with Contains and UpdateIdHash re-keys an item.
		/// </summary>
		readonly Dictionary<object, T> idHash = new Dictionary<object, T>();
		protected PersistentObjectCollection() : base(DXCollectionUniquenessProviderType.MaximizePerformance) { }
		protected PersistentObjectCollection(DXCollectionUniquenessProviderType uniquenessProviderType) : base(uniquenessProviderType) { }
		protected PersistentObjectCollection(ISchedulerStorageBase storage) : this() {
			Storage = storage;
		}
		public ISchedulerStorageBase Storage { get; private set; }
		public event ListChangedEventHandler ListChanged;
		public event EventHandler BeforeClear;
		public event EventHandler<ItemListChangedEventArgs> AfterRemove;
		/// <summary>
		/// An item that is not an IPersistentObject yields a null id and is never indexed.
		/// </summary>
		protected virtual object GetItemId(T item) {
			IPersistentObject obj = item as IPersistentObject;
			return obj == null ? null : obj.Id;
		}
		public T GetById(object id) {
			T result;
			// The Contains check discards stale hits. For example, after SetItemValue replaces an
			// item whose id was 3 with an item whose id is 4, the old item still sits under key 3.
			// A lookup of 3 then misses here and falls through to the search.
			if (id != null && idHash.TryGetValue(id, out result) && Contains(result))
				return result;
			// The linear search uses Object.Equals. A null id therefore matches the first item
			// whose GetItemId is null.
			return Find(x => Object.Equals(GetItemId(x), id));
		}
		public T GetByIndex(int index) {
			// An out-of-range index gives default(T), which is null for reference types, instead
			// of throwing.
			return index >= 0 && index < Count ? this[index] : default(T);
		}
		public void UpdateIdHash(T item) {
			// The pairs are copied first because removing from a Dictionary while enumerating it
			// throws.
			foreach (KeyValuePair<object, T> pair in new List<KeyValuePair<object, T>>(idHash))
				if (ReferenceEquals(pair.Value, item))
					idHash.Remove(pair.Key);
			// For example, an item indexed under 5 whose id is now 7: the loop drops key 5 and the
			// next lines add key 7.
			object id = GetItemId(item);
			if (id != null)
				idHash[id] = item;
		}
		/// <summary>Replaces the item at index without the per-item changing check.</summary>
		public void SetItemValue(int index, T item) {
			// Writes InnerList directly and so bypasses the insert and remove hooks. The old
			// item's index entry is left in place (GetById filters it out), and a single
			// ItemChanged event reports both items.
			T old = InnerList[index];
			InnerList[index] = item;
			UpdateIdHash(item);
			RaiseListChanged(new ItemListChangedEventArgs(ListChangedType.ItemChanged, index, item, old));
		}
		protected override void OnInsertComplete(int index, T value) {
			object id = GetItemId(value);
			// Indexing happens before the base hook and before ListChanged, so listeners can
			// already find the new item by id. A later item with the same id overwrites the entry.
			if (id != null)
				idHash[id] = value;
			base.OnInsertComplete(index, value);
			RaiseListChanged(new ItemListChangedEventArgs(ListChangedType.ItemAdded, index, value, null));
		}
		protected override void OnRemoveComplete(int index, T value) {
			object id = GetItemId(value);
			// Removes the key of the removed item's id, even if that key now points to a different
			// item with the same id.
			if (id != null)
				idHash.Remove(id);
			base.OnRemoveComplete(index, value);
			ItemListChangedEventArgs e = new ItemListChangedEventArgs(ListChangedType.ItemDeleted, index, null, value);
			// ListChanged is raised before AfterRemove, and both receive the same argument object.
			RaiseListChanged(e);
			if (AfterRemove != null)
				AfterRemove(this, e);
		}
		protected override bool OnClear() {
			if (!base.OnClear())
				return false;
			// BeforeClear is raised only when the base hook allows the clear, and it happens while
			// the items are still present.
			if (BeforeClear != null)
				BeforeClear(this, EventArgs.Empty);
			return true;
		}
		protected override void OnClearComplete() {
			// The index is emptied before the Reset event, so listeners never see lookups of items
			// that were cleared.
			idHash.Clear();
			base.OnClearComplete();
			RaiseListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
		}
		void RaiseListChanged(ListChangedEventArgs e) {
			if (ListChanged != null)
				ListChanged(this, e);
		}
		/// <summary>The XML form of the items; collections without one refuse.</summary>
		protected internal virtual StorageXmlConverter<T> CreateXmlConverter() {
			return new StorageXmlConverter<T>(Storage, null);
		}
		public void ReadXml(string fileName) {
			// Opens the file read-only while letting others read it, and the using block disposes
			// the stream even if reading throws.
			using (Stream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
				ReadXml(stream);
		}
		public void ReadXml(Stream stream) {
			CreateXmlConverter().ReadXml(stream);
		}
		public void WriteXml(string fileName) {
			// FileMode.Create overwrites an existing file.
			using (Stream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read))
				WriteXml(stream);
		}
		public void WriteXml(Stream stream) {
			CreateXmlConverter().WriteXml(stream);
		}
	}
	#endregion
	public abstract class AppointmentCollection : AppointmentBaseCollection {
		protected AppointmentCollection() { }
		protected AppointmentCollection(ISchedulerStorageBase storage) : base(storage) { }
		public Appointment GetAppointmentById(object id) {
			return GetById(id);
		}
		/// <summary>An appointment not yet given an id, or not in this collection, counts as new.</summary>
		public bool IsNewAppointment(Appointment appointment) {
			// Short-circuits, so an appointment with a null id never reaches Contains. An
			// appointment that has an id but is not in this collection also counts as new.
			return appointment.Id == null || !Contains(appointment);
		}
	}
	public class ResourceCollection : ResourceBaseCollection {
		public ResourceCollection() { }
		public ResourceCollection(ISchedulerStorageBase storage) : base(storage) { }
		/// <summary>The resource with the id, or the empty resource.</summary>
		public new Resource GetResourceById(object id) {
			// The new modifier hides the base method. A caller holding this object as a
			// ResourceBaseCollection reaches the base version, not this Empty fallback.
			return GetById(id) ?? DevExpress.PeldaTia.Internal.Implementations.ResourceBase.Empty;
		}
	}
	public class AppointmentDependencyCollection : AppointmentDependencyBaseCollection {
		public AppointmentDependencyCollection() { }
		public AppointmentDependencyCollection(ISchedulerStorageBase storage) : base(storage) { }
		public AppointmentDependencyCollection(DXCollectionUniquenessProviderType uniquenessProviderType) : base(uniquenessProviderType) { }
		public bool Contains(object parentId, object dependentId) {
			// The pair is ordered: a dependency stored with parent b and dependent a does not
			// match (a, b).
			return FindIndex(x => Object.Equals(x.ParentId, parentId) && Object.Equals(x.DependentId, dependentId)) >= 0;
		}
		public AppointmentDependencyBaseCollection GetAllDependenciesById(object id) {
			// Builds a new collection on each call. A dependency whose parent and dependent are
			// both id is added only once.
			AppointmentDependencyBaseCollection result = new AppointmentDependencyBaseCollection();
			foreach (AppointmentDependency dependency in this)
				if (Object.Equals(dependency.ParentId, id) || Object.Equals(dependency.DependentId, id))
					result.Add(dependency);
			return result;
		}
	}
}
