/*
 * Keeps a KeyedCollection and an ObservableCollection in step: every insert, remove, replace or
 * clear goes first through the keyed base and then to the same index of Observable. Both lists
 * therefore hold the same items in the same order.
 */
using System.Collections.ObjectModel;

namespace CalvoMex.Collections
{
    /// <summary>
    /// A keyed collection that mirrors its items, in order, into an observable collection for
    /// binding.
    /// </summary>
    public abstract class KeyedCollectionWithObservable<TKey, TItem> : KeyedCollection<TKey, TItem>
    {
        public ObservableCollection<TItem> Observable { get; } = new ObservableCollection<TItem>();

        protected override void InsertItem(int index, TItem item)
        {
            // The base runs first, so an item with a duplicate key throws before Observable is
            // touched, and the two lists never drift apart.
            base.InsertItem(index, item);
            Observable.Insert(index, item);
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            Observable.RemoveAt(index);
        }

        protected override void SetItem(int index, TItem item)
        {
            base.SetItem(index, item);
            Observable[index] = item;
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            Observable.Clear();
        }
    }
}
