/*
 * Keeps queued items in a List<T> and treats index 0 as the front. Front reads index 0 and
 * Contains uses a binary-search helper, so both assume the list is sorted by the comparer. The
 * collection constructor sorts up front, and Enqueue inserts through InsertOrdered with that same
 * comparer. A null comparer falls back to Comparer<T>.Default in each constructor.
 */
namespace CalvoMex.Collections
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Extensions;
    
    public class OptimisticPriorityQueue <T> : IReadOnlyCollection<T>
    {
        readonly IComparer<T> comparer;
        readonly List<T> list;


        public int Count
            => this.list.Count;

        public IComparer<T> Comparer
            => this.comparer;

        public T Front
            => this.list.FirstOrDefault();
        
        
        public OptimisticPriorityQueue ()
        {
            this.comparer = Comparer<T>.Default;
            this.list = new List<T>();
        }

        public OptimisticPriorityQueue (IComparer<T> comparer)
        {
            this.comparer = comparer ?? Comparer<T>.Default;
            this.list = new List<T>();
        }

        public OptimisticPriorityQueue (int capacity, IComparer<T> comparer)
        {
            this.comparer = comparer ?? Comparer<T>.Default;
            this.list = new List<T>(capacity);
        }

        public OptimisticPriorityQueue (IEnumerable<T> collection, IComparer<T> comparer)
        {
            this.comparer = comparer ?? Comparer<T>.Default;
            this.list = new List<T>(collection);
            
            // Sorting here sets up the order that Front and Contains rely on; List.Sort is
            // unstable, so items that compare equal may be reordered.
            this.list.Sort(this.comparer);
        }
        
        
        public void Enqueue (T item)
            => this.list.InsertOrdered(item, this.comparer);
        

        public void Dequeue (out T item)
        {
            // On an empty queue item is set to default(T), then RemoveAt(0) throws
            // ArgumentOutOfRangeException; otherwise removing index 0 shifts every remaining item
            // down by one.
            item = this.Front;
            this.list.RemoveAt(0);
        }
        

        public void Clear ()
        {
            this.list.Clear();
        }
        

        public bool Contains (T item)
            => this.list.BinaryContains(item, this.comparer);
        

        public void CopyTo (T[] array, int arrayIndex)
        {
            this.list.CopyTo(array, arrayIndex);
        }
        

        public IEnumerator<T> GetEnumerator ()
            => this.list.GetEnumerator();
        

        IEnumerator IEnumerable.GetEnumerator ()
            => this.GetEnumerator();
    }
}
