// Stand-in for DevExpress.Utils (outside assembly): list collections with optional uniqueness and
// cancellable change notifications, as the scheduler model uses them.
using System;
using System.Collections;
using System.Collections.Generic;
namespace DevExpress.Utils {
	public enum DXCollectionUniquenessProviderType { None, MinimizeMemoryUsage, MaximizePerformance, InnerList, UniqueReferences, ByReference, PerReferenceUniqueness }
	public enum CollectionChangedAction { Add, Remove, Replace, Move, Reset, Refresh, Clear, EndBatchUpdate, Changed }
	public class CollectionChangedEventArgs<T> : EventArgs {
		public CollectionChangedEventArgs(CollectionChangedAction action, T element) {
			Action = action;
			Element = element;
		}
		public CollectionChangedAction Action { get; private set; }
		public T Element { get; private set; }
	}
	public class CollectionChangingEventArgs<T> : CollectionChangedEventArgs<T> {
		public CollectionChangingEventArgs(CollectionChangedAction action, T element) : base(action, element) { }
		public bool Cancel { get; set; }
	}
	public delegate void CollectionChangedEventHandler<T>(object sender, CollectionChangedEventArgs<T> e);
	public delegate void CollectionChangingEventHandler<T>(object sender, CollectionChangingEventArgs<T> e);

	/// <summary>A list that refuses duplicates unless its uniqueness type is None.</summary>
	public class DXCollectionBase<T> : IList<T>, IList {
		readonly List<T> innerList = new List<T>();
		public DXCollectionBase() : this(DXCollectionUniquenessProviderType.None) { }
		public DXCollectionBase(DXCollectionUniquenessProviderType uniquenessProviderType) {
			UniquenessProviderType = uniquenessProviderType;
		}
		public DXCollectionUniquenessProviderType UniquenessProviderType { get; set; }
		protected internal List<T> InnerList { get { return innerList; } }
		public int Count { get { return innerList.Count; } }
		public int Capacity { get { return innerList.Capacity; } set { innerList.Capacity = value; } }
		bool ICollection<T>.IsReadOnly { get { return false; } }
		public virtual T this[int index] {
			get { return innerList[index]; }
			set {
				T old = innerList[index];
				if (!OnRemove(old) || !OnInsert(index, value))
					return;
				innerList[index] = value;
				OnRemoveComplete(index, old);
				OnInsertComplete(index, value);
			}
		}
		/// <summary>
		/// Every uniqueness type other than None behaves the same in this stub. Add and Insert find
		/// duplicates with a linear List.Contains scan, so each check costs time in proportion to
		/// Count. In DevExpress, MaximizePerformance checks uniqueness through a hash lookup
		/// instead.
		/// </summary>
		bool IsUnique { get { return UniquenessProviderType != DXCollectionUniquenessProviderType.None; } }
		public virtual int Add(T item) {
			int index = innerList.Count;
			if (IsUnique && innerList.Contains(item))
				return -1;
			if (!OnInsert(index, item))
				return -1;
			innerList.Add(item);
			OnInsertComplete(index, item);
			return index;
		}
		void ICollection<T>.Add(T item) { Add(item); }
		public virtual void AddRange(IEnumerable collection) {
			List<T> items = new List<T>();
			foreach (T item in collection)
				items.Add(item);
			foreach (T item in items)
				Add(item);
		}
		public virtual void Insert(int index, T item) {
			if (IsUnique && innerList.Contains(item))
				return;
			if (!OnInsert(index, item))
				return;
			innerList.Insert(index, item);
			OnInsertComplete(index, item);
		}
		public virtual bool Remove(T item) {
			int index = innerList.IndexOf(item);
			if (index < 0)
				return false;
			return RemoveAtCore(index);
		}
		public void RemoveAt(int index) { RemoveAtCore(index); }
		protected virtual bool RemoveAtCore(int index) {
			T item = innerList[index];
			if (!OnRemove(item))
				return false;
			innerList.RemoveAt(index);
			OnRemoveComplete(index, item);
			return true;
		}
		public virtual void Clear() {
			if (!OnClear())
				return;
			innerList.Clear();
			OnClearComplete();
		}
		public bool Contains(T item) { return innerList.Contains(item); }
		public int IndexOf(T item) { return innerList.IndexOf(item); }
		public void CopyTo(T[] array, int arrayIndex) { innerList.CopyTo(array, arrayIndex); }
		public T[] ToArray() { return innerList.ToArray(); }
		public void Sort(IComparer<T> comparer) { innerList.Sort(comparer); }
		public void ForEach(Action<T> action) { innerList.ForEach(action); }
		public T Find(Predicate<T> match) { return innerList.Find(match); }
		public int FindIndex(Predicate<T> match) { return innerList.FindIndex(match); }
		public List<T> FindAll(Predicate<T> match) { return innerList.FindAll(match); }
		public IEnumerator<T> GetEnumerator() { return innerList.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return innerList.GetEnumerator(); }
		protected virtual bool OnInsert(int index, T value) { return true; }
		protected virtual void OnInsertComplete(int index, T value) { }
		protected virtual bool OnRemove(T value) { return true; }
		protected virtual void OnRemoveComplete(int index, T value) { }
		protected virtual bool OnClear() { return true; }
		protected virtual void OnClearComplete() { }
		#region IList
		object IList.this[int index] { get { return this[index]; } set { this[index] = (T)value; } }
		bool IList.IsFixedSize { get { return false; } }
		bool IList.IsReadOnly { get { return false; } }
		int IList.Add(object value) { return Add((T)value); }
		bool IList.Contains(object value) { return value is T && Contains((T)value); }
		int IList.IndexOf(object value) { return value is T ? IndexOf((T)value) : -1; }
		void IList.Insert(int index, object value) { Insert(index, (T)value); }
		void IList.Remove(object value) { if (value is T) Remove((T)value); }
		bool ICollection.IsSynchronized { get { return false; } }
		object ICollection.SyncRoot { get { return this; } }
		void ICollection.CopyTo(Array array, int index) { ((ICollection)innerList).CopyTo(array, index); }
		#endregion
	}
	public class DXCollection<T> : DXCollectionBase<T> {
		public DXCollection() { }
		public DXCollection(DXCollectionUniquenessProviderType uniquenessProviderType) : base(uniquenessProviderType) { }
		public DXCollection(IEnumerable<T> collection) : this(DXCollectionUniquenessProviderType.None) {
			AddRange(collection);
		}
		/// <summary>Puts value at index, replacing what is there.</summary>
		protected void SetItem(int index, T value) { this[index] = value; }
	}

	/// <summary>
	/// A collection that asks before each change (CollectionChanging, cancellable) and reports after it
	/// (CollectionChanged). Inside BeginUpdate/EndUpdate single changes are not reported; EndUpdate
	/// reports one EndBatchUpdate, CancelUpdate reports nothing.
	/// </summary>
	public class NotificationCollection<T> : DXCollection<T>, IBatchUpdateable, IBatchUpdateHandler {
		readonly BatchUpdateHelper batchUpdateHelper;
		bool changedInBatch;
		public NotificationCollection() : this(DXCollectionUniquenessProviderType.MaximizePerformance) { }
		public NotificationCollection(DXCollectionUniquenessProviderType uniquenessProviderType) : base(uniquenessProviderType) {
			batchUpdateHelper = new BatchUpdateHelper(this);
		}
		public event CollectionChangingEventHandler<T> CollectionChanging;
		public event CollectionChangedEventHandler<T> CollectionChanged;
		public BatchUpdateHelper BatchUpdateHelper { get { return batchUpdateHelper; } }
		public bool IsUpdateLocked { get { return batchUpdateHelper.IsUpdateLocked; } }
		public void BeginUpdate() { batchUpdateHelper.BeginUpdate(); }
		public void EndUpdate() { batchUpdateHelper.EndUpdate(); }
		public void CancelUpdate() { batchUpdateHelper.CancelUpdate(); }
		protected override bool OnInsert(int index, T value) { return RaiseChanging(CollectionChangedAction.Add, value); }
		protected override void OnInsertComplete(int index, T value) { RaiseChanged(CollectionChangedAction.Add, value); }
		protected override bool OnRemove(T value) { return RaiseChanging(CollectionChangedAction.Remove, value); }
		protected override void OnRemoveComplete(int index, T value) { RaiseChanged(CollectionChangedAction.Remove, value); }
		protected override bool OnClear() { return Count == 0 || RaiseChanging(CollectionChangedAction.Clear, default(T)); }
		protected override void OnClearComplete() { RaiseChanged(CollectionChangedAction.Clear, default(T)); }
		protected virtual bool RaiseChanging(CollectionChangedAction action, T element) {
			if (IsUpdateLocked || CollectionChanging == null)
				return true;
			CollectionChangingEventArgs<T> e = new CollectionChangingEventArgs<T>(action, element);
			CollectionChanging(this, e);
			return !e.Cancel;
		}
		protected virtual void RaiseChanged(CollectionChangedAction action, T element) {
			if (IsUpdateLocked) {
				changedInBatch = true;
				return;
			}
			OnCollectionChanged(new CollectionChangedEventArgs<T>(action, element));
		}
		protected virtual void OnCollectionChanged(CollectionChangedEventArgs<T> e) {
			if (CollectionChanged != null)
				CollectionChanged(this, e);
		}
		void IBatchUpdateHandler.OnFirstBeginUpdate() { changedInBatch = false; }
		void IBatchUpdateHandler.OnBeginUpdate() { }
		void IBatchUpdateHandler.OnEndUpdate() { }
		void IBatchUpdateHandler.OnLastEndUpdate() {
			if (!changedInBatch)
				return;
			changedInBatch = false;
			if (RaiseChanging(CollectionChangedAction.EndBatchUpdate, default(T)))
				OnCollectionChanged(new CollectionChangedEventArgs<T>(CollectionChangedAction.EndBatchUpdate, default(T)));
		}
		void IBatchUpdateHandler.OnCancelUpdate() { }
		void IBatchUpdateHandler.OnLastCancelUpdate() { changedInBatch = false; }
	}
}
