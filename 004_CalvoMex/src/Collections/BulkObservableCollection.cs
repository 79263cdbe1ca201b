/*
 * An ObservableCollection that adds or removes many items while raising one set of notifications
 * instead of one per item. Both range methods change the inner Items list directly, which raises
 * nothing, and then raise Count and Item[] changes and a single collection-changed event. Clear is
 * routed through RemoveRange, so clearing reports the removed items instead of a Reset.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace CalvoMex.Collections
{
    public class BulkObservableCollection<T> : ObservableCollection<T>, IBulkCollection<T>
    {
         public BulkObservableCollection() { }
         public BulkObservableCollection(IEnumerable<T> collection) : base(collection) { }
         public BulkObservableCollection(List<T> list) : base(list) { }

        public void AddRange(IEnumerable<T> items)
        {
            // items is enumerated by Any, the loop and ToList, so a lazy sequence must yield the
            // same items each time.
            if(!items.Any()) return;
            var lastIndex = Count;
            foreach (var item in items) Items.Add(item);//Allow us to add individually so we can fire ojnly once rather than once per collection everytime we call base.Add(item)

            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));

            OnCollectionChanged(
                new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add,
                    items.ToList().AsReadOnly(),
                    lastIndex));
        }

        public void RemoveRange(IEnumerable<T> items)
        {
            if (!items.Any()) return;
            // A Remove event with its start index is raised when the removed items formed one
            // block; otherwise listeners get a Reset.
            var toRemove = items.ToList();
            var removed = new List<T>();
            var firstIndex = -1;
            var contiguous = true;

            foreach (var item in toRemove)
            {
                // Earlier removals shift later items down, so a block keeps showing up at
                // firstIndex: removing b then c from [a, b, c, d] finds both at 1 and raises
                // Remove at 1, while b then d finds d at 2 and gives a Reset.
                var index = Items.IndexOf(item);
                // Items not in the collection are skipped; for duplicates IndexOf removes the
                // first match.
                if (index < 0) continue;
                if (firstIndex < 0) firstIndex = index;
                else if (index != firstIndex) contiguous = false;
                Items.RemoveAt(index);
                removed.Add(item);
            }

            if (removed.Count == 0) return;

            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));

            OnCollectionChanged(contiguous
                ? new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removed.AsReadOnly(), firstIndex)
                : new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        protected override void ClearItems()
        {
            // Each item is removed from the front, so Clear raises one Remove at index 0; an empty
            // collection raises nothing.
            RemoveRange(Items.ToList());
        }
    }
}
