/*
 * Exposes a set as a read-only observable list. A dictionary maps each item to its index in the
 * wrapped ObservableCollection, which gives dictionary-speed Contains and Remove. The collection's
 * change and property events are raised again with this set as sender. Adding a duplicate returns
 * false and changes nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using DevExpress.Mvvm.Native;
namespace DevExpress.Garsator.Gantt.Native {
    public sealed class ObservableHashSet<T> : ReadOnlyCollection<T>, INotifyCollectionChanged, INotifyPropertyChanged {
        ObservableCollection<T> Items => (ObservableCollection<T>)base.Items;
        readonly Dictionary<T, int> map = new Dictionary<T, int>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        private PropertyChangedEventHandler propertyChanged;

        public ObservableHashSet() : base(new ObservableCollection<T>()) {
            Items.CollectionChanged += (_, e) => CollectionChanged.Do(x => x(this, e));
            ((INotifyPropertyChanged)Items).PropertyChanged += (_, e) => propertyChanged.Do(x => x(this, e));
        }
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged {
            add { propertyChanged += value; }
            remove { propertyChanged -= value; }
        }

        public bool Contains(T key) => map.ContainsKey(key);

        public bool Add(T key) {
            if(map.ContainsKey(key))
                return false;
            map.Add(key, Items.Count);
            Items.Add(key);
            return true;
        }
        /// <summary>
        /// The removed item is moved to the end with two Moves and then dropped, so the order of
        /// the other items changes. Example: removing b from [a,b,c,d] gives [a,d,b,c], then
        /// [a,d,c,b], sets map[d]=1, and ends as [a,d,c].
        /// </summary>
        public bool Remove(T key) {
            if(!map.TryGetValue(key, out var index))
                return false;
            if(index != Items.Count - 1) {
                Items.Move(Items.Count - 1, index);
                Items.Move(index + 1, Items.Count - 1);
                map[Items[index]] = index;
            }
            map.Remove(key);
            Items.RemoveAt(Items.Count - 1);
            return true;
        }
        public void Clear() {
            map.Clear();
            Items.Clear();
        }
    }
}
