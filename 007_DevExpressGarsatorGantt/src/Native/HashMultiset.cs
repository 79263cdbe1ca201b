/*
 * Multiset backed by a dictionary from item to occurrence count. Add increments the count, and
 * Remove decrements it and drops the key at zero, so Contains means "at least one copy". Count
 * sums every count on each call. Enumeration repeats each key by its count in dictionary order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.Garsator.Gantt.Native {
	sealed class HashMultiset<T> : ICollection<T> {
		readonly Dictionary<T, int> data;
		/// <summary>
		/// Uses the given dictionary itself as storage, so changes through either reference are
		/// shared.
		/// </summary>
		public HashMultiset(Dictionary<T, int> data) {
			this.data = data;
		}
		public HashMultiset(IEqualityComparer<T> comparer = null) {
			data = new Dictionary<T, int>(comparer);
		}
		public HashMultiset(IEnumerable<T> enumerable, IEqualityComparer<T> comparer = null) {
			// Equal items under the comparer are grouped into a single key with their count.
			data = enumerable.GroupBy(x => x, comparer).ToDictionary(x => x.Key, x => x.Count(), comparer);
		}
		public int Count { get { return  data.Values.Sum(); } }
		public bool IsReadOnly { get { return false; } }
		public void Add(T item) {
			var current = 0;
			if(data.TryGetValue(item, out current))
				data[item] = current + 1;
			else data.Add(item, 1);
		}
		public void Clear() {
			data.Clear();
		}
		public bool Contains(T item) {
			return data.ContainsKey(item);
		}
		public void CopyTo(T[] array, int arrayIndex) {
			foreach(var item in this) {
				array[arrayIndex++] = item;
			}
		}
		public bool Remove(T item) {
			var count = 0;
			if(!data.TryGetValue(item, out count)) return false;
			if(count == 1)
				data.Remove(item);
			else data[item] = count - 1;
			return true;
		}
		public IEnumerator<T> GetEnumerator() {
			foreach(var item in data)
				for(var i = item.Value - 1; i >= 0; i--)
					yield return item.Key;
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
