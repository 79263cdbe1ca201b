/*
 * A set and a dictionary that split their contents into numbered layers chosen by a caller's
 * function, one hash-based store per layer. Lookups, adds and removes touch only the item's own
 * layer, whole-collection views concatenate the layers from 0 upward, and DownUp or LevelsDownUp
 * walk them from the highest layer down. The layer function must give the same non-negative number
 * for an item for as long as it is stored, or lookups search the wrong layer.
 */
namespace DevExpress.Garsator.Gantt.Native {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using DevExpress.Mvvm.Native;

	sealed class LayeredHashSet<T> : ICollection<T> {
		readonly List<HashSet<T>> layers = new List<HashSet<T>>();
		readonly Func<T, int> getLayer;
		/// <summary>
		/// Grows the list until the index exists, so any query, even Contains, can create empty
		/// layers. With 2 layers and layer 4, toCreate is 4 - 1 = 3 and the list reaches 5 entries;
		/// a negative layer adds nothing and the indexer throws.
		/// </summary>
		HashSet<T> Layer(int layer) {
			var toCreate = layer - (layers.Count - 1);
			for (; toCreate > 0; toCreate--)
				layers.Add(new HashSet<T>());
			return layers[layer];
		}
		public LayeredHashSet(Func<T, int> getLayer) {
			this.getLayer = getLayer;
		}
		#region ICollection<T> Members
		public void Add(T item) {
			Layer(getLayer(item)).Add(item);
		}
		/// <summary>
		/// Drops every layer, not only their contents; Layer recreates them on demand.
		/// </summary>
		public void Clear() {
			layers.Clear();
		}
		public bool Contains(T item) {
			return Layer(getLayer(item)).Contains(item);
		}
		public void CopyTo(T[] array, int arrayIndex) {
			foreach (var item in this)
				array[arrayIndex++] = item;
		}
		int ICollection<T>.Count {
			// Sums the sizes of all layers on each call.
			get { return layers.Select(x => x.Count).Sum(); }
		}
		bool ICollection<T>.IsReadOnly {
			get { return false; }
		}
		public bool Remove(T key) {
			return Layer(getLayer(key)).Remove(key);
		}
		#endregion
		#region IEnumerable<T> Members
		public IEnumerator<T> GetEnumerator() {
			return layers.SelectMany(x => x).GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
		#endregion
		/// <summary>
		/// Highest layer first; order within a layer follows the HashSet.
		/// </summary>
		public IEnumerable<T> DownUp() {
			return layers.AsEnumerable().Reverse().SelectMany(x => x);
		}
	}
	sealed class LayeredDictionary<TKey, TValue> : IDictionary<TKey, TValue> {
		readonly List<Dictionary<TKey, TValue>> layers = new List<Dictionary<TKey, TValue>>();
		readonly Func<TKey, int> getLayer;
		Dictionary<TKey, TValue> Layer(int layer) {
			var toCreate = layer - (layers.Count - 1);
			for (; toCreate > 0; toCreate--)
				layers.Add(new Dictionary<TKey, TValue>());
			return layers[layer];
		}
		public LayeredDictionary(Func<TKey, int> getLayer) {
			this.getLayer = getLayer;
		}
		#region IDictionary<TKey,TValue> Members
		public TValue this[TKey key] {
			get { return Layer(getLayer(key))[key]; }
			set { Layer(getLayer(key))[key] = value; }
		}
		ICollection<TKey> IDictionary<TKey, TValue>.Keys {
			get { return Keys.ToReadOnlyCollection(); }
		}
		public IEnumerable<TKey> Keys {
			get { return layers.SelectMany(x => x.Keys); }
		}
		ICollection<TValue> IDictionary<TKey, TValue>.Values {
			get { return Values.ToReadOnlyCollection(); }
		}
		public IEnumerable<TValue> Values {
			get { return layers.SelectMany(x => x.Values); }
		}
		public void Add(TKey key, TValue value) {
			Layer(getLayer(key)).Add(key, value);
		}
		public bool ContainsKey(TKey key) {
			return Layer(getLayer(key)).ContainsKey(key);
		}
		public bool Remove(TKey key) {
			return Layer(getLayer(key)).Remove(key);
		}
		public bool TryGetValue(TKey key, out TValue value) {
			return Layer(getLayer(key)).TryGetValue(key, out value);
		}
		#endregion
		#region ICollection<KeyValuePair<TKey,TValue>> Members
		void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item) {
			Add(item.Key, item.Value);
		}
		public void Clear() {
			layers.Clear();
		}
		/// <summary>
		/// Matches both key and value, searching only the key's layer.
		/// </summary>
		public bool Contains(KeyValuePair<TKey, TValue> item) {
			return Layer(getLayer(item.Key)).Contains(item);
		}
		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) {
			foreach (var item in this)
				array[arrayIndex++] = item;
		}
		int ICollection<KeyValuePair<TKey, TValue>>.Count {
			get { return layers.Select(x => x.Count).Sum(); }
		}
		bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly {
			get { return false; }
		}
		/// <summary>
		/// Removes by key alone, so a pair whose value differs is still removed.
		/// </summary>
		bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item) {
			return Remove(item.Key);
		}
		#endregion
		#region IEnumerable<KeyValuePair<TKey,TValue>> Members
		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() {
			return layers.SelectMany(x => x).GetEnumerator();
		}
		#endregion
		#region IEnumerable Members
		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
		#endregion
		/// <summary>
		/// Yields each layer's dictionary object itself, highest layer first, so edits made through
		/// them bypass getLayer.
		/// </summary>
		public IEnumerable<IDictionary<TKey, TValue>> LevelsDownUp() {
			return layers.AsEnumerable().Reverse();
		}
	}
}
