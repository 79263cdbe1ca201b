/*
 * Presents a live, read-only view of a source list whose items are converted by a mapping
 * function. It re-raises the source's change notifications with converted items. Reads,
 * enumeration and copies pass items through mapItem on every access. Contains and IndexOf convert
 * the probe back with mapItemBack and search the source. The source must implement
 * INotifyCollectionChanged, and after forwarding each change the wrapper runs the optional
 * onChange callback. Assign swaps the source and, when anyone listens, first replays the
 * difference between the old and new contents as ordinary change events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
namespace DevExpress.Garsator.Gantt.Native {
    /// <summary>
    /// Every mutating member of both list interfaces throws NotSupportedException, so contents
    /// change only through the source list or Assign.
    /// </summary>
    public sealed class WrappingReadOnlyObservableCollection<T, TSource> : IList<T>, IList, INotifyCollectionChanged {
        /// <summary>
        /// Converts a source item to the exposed item and is called on every read, so results are
        /// not cached.
        /// </summary>
        readonly Func<TSource, T> mapItem;
        /// <summary>
        /// Inverse of mapItem, used only for lookups; Contains and IndexOf find an item only if
        /// this yields an element the source list considers equal.
        /// </summary>
        readonly Func<T, TSource> mapItemBack;
        /// <summary>
        /// The list currently wrapped; Assign replaces it, and during a replay it briefly points at
        /// a private copy.
        /// </summary>
        IList<TSource> sourceCollection;
        /// <summary>
        /// Optional callback run after each forwarded change; it may be null.
        /// </summary>
        readonly Action onChange;
        /// <summary>
        /// The subscription happens before the mappers are stored, but no handler runs until the
        /// source raises a change, after the constructor has finished.
        /// </summary>
        internal WrappingReadOnlyObservableCollection(IList<TSource> sourceCollection, Func<TSource, T> mapItem, Func<T, TSource> mapItemBack, Action onChange = null) {
            this.SetSourceCollection(sourceCollection);
            this.mapItem = mapItem;
            this.mapItemBack = mapItemBack;
            this.onChange = onChange;
        }
        /// <summary>
        /// Subscribes without detaching from the previous list, so callers detach themselves:
        /// Assign before the call, PerformAssignNotifications at its end. A list that does not
        /// implement INotifyCollectionChanged makes the cast throw InvalidCastException.
        /// </summary>
        void SetSourceCollection(IList<TSource> value) {
            this.sourceCollection = value;
            ((INotifyCollectionChanged)this.sourceCollection).CollectionChanged += new NotifyCollectionChangedEventHandler(this.SourceCollectionChanged);
        }
        /// <summary>
        /// Turns a private ObservableCollection copy of the old contents into the new contents step
        /// by step, and each step raises an event that SourceCollectionChanged forwards in mapped
        /// form. Neither the old list nor the new list is modified. For example, old [a, b, c] and
        /// new [x, y] give Replace at 0 and 1, then Remove at 2. Old [a] and new [x, y, z] give
        /// Replace at 0, then Add at 1 and at 2.
        /// </summary>
        void PerformAssignNotifications(IList<TSource> newCollection) {
            IList<TSource> oldCollection = this.sourceCollection;
            // The copy becomes the wrapped list, so a listener that reads this wrapper inside its
            // handler sees the intermediate state.
            this.SetSourceCollection(new ObservableCollection<TSource>(oldCollection));
            // Emptying a non-empty list goes out as one Reset, since ObservableCollection.Clear
            // raises Reset rather than a Remove per item.
            if(newCollection.Count == 0 && oldCollection.Count > 0) {
                this.sourceCollection.Clear();
            } else {
                // Overlapping positions are overwritten in place, and ObservableCollection raises
                // Replace for each one, even when the item is the same.
                for(int i = 0; i < Math.Min(oldCollection.Count, newCollection.Count); i++) {
                    this.sourceCollection[i] = newCollection[i];
                }
                // Surplus items are removed from the highest index down, so each removal hits the
                // current last element and every reported index is valid at the time it is raised.
                if(oldCollection.Count > newCollection.Count)
                    for(int i = oldCollection.Count - 1; i >= newCollection.Count; i--) {
                        this.sourceCollection.RemoveAt(i);
                    }
                else if(oldCollection.Count < newCollection.Count)
                    for(int i = oldCollection.Count; i < newCollection.Count; i++) {
                        this.sourceCollection.Add(newCollection[i]);
                    }
            }
            ((INotifyCollectionChanged)this.sourceCollection).CollectionChanged -= new NotifyCollectionChangedEventHandler(this.SourceCollectionChanged);
        }
        /// <summary>
        /// Replaces the wrapped list. It detaches from the current one, replays the difference only
        /// when there are subscribers, and then attaches to newCollection, which must also
        /// implement INotifyCollectionChanged. With no subscribers nothing is raised, and onChange
        /// is not called for the swap.
        /// </summary>
        internal void Assign(IList<TSource> newCollection) {
            ((INotifyCollectionChanged)this.sourceCollection).CollectionChanged -= new NotifyCollectionChangedEventHandler(this.SourceCollectionChanged);
            if(collectionChanged != null)
                PerformAssignNotifications(newCollection);
            this.SetSourceCollection(newCollection);
        }
        /// <summary>
        /// Forwards a source change, giving listeners the converted arguments before onChange runs.
        /// </summary>
        void SourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            this.collectionChanged?.Invoke(this, this.ConvertArgs(e));
            this.onChange?.Invoke();
        }
        /// <summary>
        /// Rebuilds the arguments with items passed through mapItem and indices copied unchanged.
        /// Move reports the moved items with the new index, then the old one. Replace takes its
        /// index from OldStartingIndex, and Reset carries no items. Any other action throws.
        /// </summary>
        NotifyCollectionChangedEventArgs ConvertArgs(NotifyCollectionChangedEventArgs sourceArgs) {
            switch (sourceArgs.Action) {
                case NotifyCollectionChangedAction.Add:
                    return new NotifyCollectionChangedEventArgs(
                        NotifyCollectionChangedAction.Add,
                        ConvertItems(sourceArgs.NewItems),
                        sourceArgs.NewStartingIndex);
                case NotifyCollectionChangedAction.Remove:
                    return new NotifyCollectionChangedEventArgs(
                        NotifyCollectionChangedAction.Remove,
                        ConvertItems(sourceArgs.OldItems),
                        sourceArgs.OldStartingIndex);
                case NotifyCollectionChangedAction.Move:
                    return new NotifyCollectionChangedEventArgs(
                        NotifyCollectionChangedAction.Move,
                        ConvertItems(sourceArgs.NewItems),
                        sourceArgs.NewStartingIndex,
                        sourceArgs.OldStartingIndex);
                case NotifyCollectionChangedAction.Replace:
                    return new NotifyCollectionChangedEventArgs(
                        NotifyCollectionChangedAction.Replace,
                        ConvertItems(sourceArgs.NewItems),
                        ConvertItems(sourceArgs.OldItems),
                        sourceArgs.OldStartingIndex);
                case NotifyCollectionChangedAction.Reset:
                    return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
                default:
                    throw new Exception(string.Format("Unknown {0} member.", "NotifyCollectionChangedAction"));
            }
        }
        /// <summary>
        /// A null item list stays null. Otherwise each item is cast to TSource, which throws for an
        /// item of another type, and the mapped items are collected into a List.
        /// </summary>
        IList ConvertItems(IList items) => items == null ? null : items.Cast<TSource>().Select(mapItem).ToList();
        #region INotifyCollectionChanged Members

        /// <summary>
        /// Private backing event; the INotifyCollectionChanged event forwards add and remove to it,
        /// and Assign checks it for null to decide whether to replay.
        /// </summary>
        event NotifyCollectionChangedEventHandler collectionChanged;
        event NotifyCollectionChangedEventHandler INotifyCollectionChanged.CollectionChanged {
            add { this.collectionChanged += value; }
            remove { this.collectionChanged -= value; }
        }

        #endregion
        #region IList Members

        bool IList.IsReadOnly { get { return true; } }
        bool ICollection<T>.IsReadOnly { get { return true; } }
        int ICollection<T>.Count { get { return this.sourceCollection.Count; } }

        int ICollection.Count { get { return this.sourceCollection.Count; } }
        /// <summary>
        /// Not fixed-size, because the count follows the source list even though callers cannot add
        /// or remove through this wrapper.
        /// </summary>
        bool IList.IsFixedSize { get { return false; } }

        object ICollection.SyncRoot { get { return null; } }

        bool ICollection.IsSynchronized { get { return false; } }

        /// <summary>
        /// Maps the source item on every read, while writing throws.
        /// </summary>
        object IList.this[int index] {
            get { return mapItem(this.sourceCollection[index]); }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Any value that is not a T, null included, gives false without calling mapItemBack.
        /// </summary>
        bool IList.Contains(object value) {
            return value is T && sourceCollection.Contains(mapItemBack((T)value));
        }

        /// <summary>
        /// Any value that is not a T, null included, gives -1.
        /// </summary>
        int IList.IndexOf(object value) {
            if(value is T)
                return this.sourceCollection.IndexOf(mapItemBack((T)value));
            return -1;
        }

        T IList<T>.this[int index] {
            get { return mapItem(this.sourceCollection[index]); }
            set { throw new NotSupportedException(); }
        }

        bool ICollection<T>.Contains(T item) {
            return this.sourceCollection.Contains(mapItemBack(item));
        }

        /// <summary>
        /// Materializes a mapped List first, then lets List&lt;T&gt;.CopyTo check bounds and copy.
        /// </summary>
        void ICollection<T>.CopyTo(T[] array, int arrayIndex) {
            sourceCollection.Select(mapItem).ToList().CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Non-generic variant that copies the mapped list into an untyped array through
        /// ICollection.CopyTo.
        /// </summary>
        void ICollection.CopyTo(Array array, int index) {
            ((ICollection)this.sourceCollection.Select(mapItem).ToList()).CopyTo(array, index);
        }

        /// <summary>
        /// Both enumerators wrap the source's own enumerator, so iteration walks the source list
        /// directly and maps items as they are read.
        /// </summary>
        IEnumerator<T> IEnumerable<T>.GetEnumerator() {
            return new MappingEnumerator(this.sourceCollection, mapItem);
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return new MappingEnumerator(this.sourceCollection, mapItem);
        }

        int IList<T>.IndexOf(T item) {
            return this.sourceCollection.IndexOf(mapItemBack(item));
        }

        void IList<T>.Insert(int index, T item) {
            throw new NotSupportedException();
        }

        bool ICollection<T>.Remove(T item) {
            throw new NotSupportedException();
        }

        void IList<T>.RemoveAt(int index) {
            throw new NotSupportedException();
        }

        void ICollection<T>.Add(T item) {
            throw new NotSupportedException();
        }

        void ICollection<T>.Clear() {
            throw new NotSupportedException();
        }

        int IList.Add(object value) {
            throw new NotSupportedException();
        }

        void IList.Clear() {
            throw new NotSupportedException();
        }
        void IList.Insert(int index, object value) {
            throw new NotSupportedException();
        }

        void IList.Remove(object value) {
            throw new NotSupportedException();
        }

        void IList.RemoveAt(int index) {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Adapts the source enumerator: MoveNext, Reset and Dispose pass through, and Current maps
        /// the source's current item each time it is read.
        /// </summary>
        private class MappingEnumerator : IEnumerator<T> {
            readonly Func<TSource, T> mapItem;
            readonly IEnumerator<TSource> enumerator;
            public MappingEnumerator(IList<TSource> sourceCollection, Func<TSource, T> mapItem) {
                this.enumerator = sourceCollection.GetEnumerator();
                this.mapItem = mapItem;
            }
            #region IEnumerator Members

            T IEnumerator<T>.Current => mapItem(this.enumerator.Current);
            object IEnumerator.Current => mapItem(this.enumerator.Current);

            void IDisposable.Dispose() {
                this.enumerator.Dispose();
            }

            bool IEnumerator.MoveNext() {
                return this.enumerator.MoveNext();
            }

            void IEnumerator.Reset() {
                this.enumerator.Reset();
            }

            #endregion
        }
        #endregion
    }
}
