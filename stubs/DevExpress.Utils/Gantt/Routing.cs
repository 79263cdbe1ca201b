// Stand-in for DevExpress.Utils.Routing (outside assembly, not served): the A* node and the priority queue the
// Gantt connector router searches with.
using System;
using System.Collections.Generic;

namespace DevExpress.Utils.Routing {
    /// <summary>
    /// One search node: G is the cost from the start, H the estimate to the goal, F their sum.
    /// </summary>
    public class AStarNode<T> {
        public AStarNode(T position, double h) {
            Position = position;
            H = h;
        }
        public T Position { get; }
        public double G { get; private set; }
        public double H { get; }
        public double F => G + H;
        public AStarNode<T> Parent { get; private set; }
        public void UpdateParent(AStarNode<T> parent, double g) {
            Parent = parent;
            G = g;
        }
        /// <summary>
        /// The positions from the start node to this one.
        /// </summary>
        public IEnumerable<T> GetPath() {
            var path = new List<T>();
            for(var node = this; node != null; node = node.Parent) path.Add(node.Position);
            path.Reverse();
            return path;
        }
    }
    /// <summary>
    /// A priority queue of first-in-first-out queues, keyed by a value taken from each item when it is enqueued.
    /// </summary>
    public class SortedDictionaryOfQueues<TKey, TValue> {
        readonly Func<TValue, TKey> getKey;
        readonly SortedDictionary<TKey, LinkedList<TValue>> queues = new SortedDictionary<TKey, LinkedList<TValue>>();
        readonly Dictionary<TValue, TKey> keys = new Dictionary<TValue, TKey>();
        public SortedDictionaryOfQueues(Func<TValue, TKey> getKey) {
            this.getKey = getKey;
        }
        public int Count => keys.Count;
        public void Enqueue(TValue value) {
            var key = getKey(value);
            LinkedList<TValue> queue;
            if(!queues.TryGetValue(key, out queue)) queues.Add(key, queue = new LinkedList<TValue>());
            queue.AddLast(value);
            keys[value] = key;
        }
        public TValue DequeueMin() {
            using(var enumerator = queues.GetEnumerator()) {
                if(!enumerator.MoveNext()) throw new InvalidOperationException("The queue is empty.");
                var pair = enumerator.Current;
                var value = pair.Value.First.Value;
                pair.Value.RemoveFirst();
                if(pair.Value.Count == 0) queues.Remove(pair.Key);
                keys.Remove(value);
                return value;
            }
        }
        /// <summary>
        /// Removes the item under the key it was enqueued with, even if its key has changed since.
        /// </summary>
        public bool Remove(TValue value) {
            TKey key;
            if(!keys.TryGetValue(value, out key)) return false;
            var queue = queues[key];
            queue.Remove(value);
            if(queue.Count == 0) queues.Remove(key);
            keys.Remove(value);
            return true;
        }
    }
}
