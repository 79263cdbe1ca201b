/*
 * Extension helpers that compare lists, keep dictionaries of observable collections, classify
 * binding lists and diff two sequences by key. XorCollections does the diffing: it indexes the
 * first sequence by key, removes each match while walking the second, and returns what is left on
 * each side. UpdateCollectionWithVirtualization builds on it and reuses leftover items by
 * assigning new values into them instead of replacing them. The HashSet helper builds small sets
 * and skips null items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using DevExpress.Data.Helpers;
using DevExpress.Mvvm.Native;
using DevExpress.Garsator.Core;
namespace DevExpress.Garsator.Gantt.Native {
	internal static class CollectionUtils {
		/// <summary>
		/// Checks the counts first because Zip stops at the shorter list and would otherwise accept
		/// a prefix. For example, [1,2] against [1,2,3] returns false on the count alone.
		/// </summary>
		public static bool CollectionEquals<T>(this IList<T> col1, IList<T> col2) {
			var comparer = EqualityComparer<T>.Default;
			if(col1.Count == col2.Count)
				return col1.Zip(col2, (a,b) => comparer.Equals(a, b)).All(x => x);
			return false;
		}
		/// <summary>
		/// Removes one value from the bucket under key and drops the key once the bucket is empty,
		/// so removal leaves no empty buckets. Returns false when either the key or the value is
		/// absent.
		/// </summary>
		public static bool Remove<TKey, TValue>(this IDictionary<TKey, ObservableCollection<TValue>> dictionary, TKey key, TValue value) {
			ObservableCollection<TValue> val;
			if(!dictionary.TryGetValue(key, out val))
				return false;
			if(!val.Remove(value))
				return false;
			if(val.Count == 0)
				dictionary.Remove(key);
			return true;
		}
		/// <summary>
		/// Creates the bucket on first use. Duplicate values are kept, because ObservableCollection
		/// does not deduplicate.
		/// </summary>
		public static void Add<TKey, TValue>(this IDictionary<TKey, ObservableCollection<TValue>> dictionary, TKey key, TValue value) {
			ObservableCollection<TValue> val;
			if(!dictionary.TryGetValue(key, out val)) {
				val = new ObservableCollection<TValue>();
				dictionary.Add(key, val);
			}
			val.Add(value);
		}
		/// <summary>
		/// Returns the list as an IBindingList only when it reports change notifications, and null
		/// otherwise.
		/// </summary>
		public static IBindingList AsEnabledBindingList(this IList list) {
			var bindingList = list as IBindingList;
			if(bindingList == null || !bindingList.SupportsChangeNotification)
				return null;
			return bindingList;
		}
		/// <summary>
		/// Accepts enabled binding lists, but a BindingListAdapterBase passes only when its
		/// original data source implements INotifyCollectionChanged. An adapter over any other
		/// source yields null.
		/// </summary>
		public static IBindingList AsObservableBindingList(this IList list) {
			var bindingList = list.AsEnabledBindingList();
			if(bindingList == null)
				return null;
			var baseBindingList = bindingList as BindingListAdapterBase;
			if(baseBindingList == null)
				return bindingList;
			if(!(baseBindingList.OriginalDataSource is INotifyCollectionChanged))
				return null;
			return bindingList;
		}
		/// <summary>
		/// Rejects every BindingListAdapterBase, so only enabled lists that implement IBindingList
		/// themselves pass.
		/// </summary>
		public static IBindingList AsActualEnabledBindingList(this IList list) {
			var bindingList = list.AsEnabledBindingList();
			if(bindingList == null)
				return null;
			if(bindingList is BindingListAdapterBase)
				return null;
			return bindingList;
		}
		/// <summary>
		/// Same-type overload: both sides share one key selector and one result selector.
		/// </summary>
		public static void XorCollections<TElement, TKey, TResult>(IEnumerable<TElement> firstCollection, IEnumerable<TElement> secondCollection, Func<TElement, TKey> selectKey, out List<TResult> firstCollectionRest, out List<TResult> secondCollectionRest, Func<TElement, TResult> selectResult, Action<TElement, TElement> equalsAction = null) {
			XorCollections(firstCollection, secondCollection, selectKey, selectKey, out firstCollectionRest, out secondCollectionRest, selectResult, selectResult, equalsAction);
		}
		public static void XorCollections<TElement1, TElement2, TKey, TResult1, TResult2>(IEnumerable<TElement1> firstCollection, IEnumerable<TElement2> secondCollection, Func<TElement1, TKey> selectFirstKey, Func<TElement2, TKey> selectSecondKey, out List<TResult1> firstCollectionRest, out List<TResult2> secondCollectionRest, Func<TElement1, TResult1> selectFirstResult, Func<TElement2, TResult2> selectSecondResult, Action<TElement1, TElement2> equalsAction = null) {
			// ToDictionary throws on a duplicate key in the first collection. A key repeated in
			// the second collection matches only at its first occurrence, and its later
			// occurrences go to the second rest list.
			var firstSet = firstCollection.ToDictionary(selectFirstKey);
			var sndCollectionRest = new List<TResult2>();
			secondCollection.ForEach(x => {
				var key = selectSecondKey(x);
				TElement1 firstValue;
				if(firstSet.TryGetValue(key, out firstValue)) {
					firstSet.Remove(key);
					equalsAction?.Invoke(firstValue, x);
				}
				else
					sndCollectionRest.Add(selectSecondResult(x));
			});
			// The first rest list holds the first-side elements that no element of the second
			// collection matched.
			firstCollectionRest = firstSet.Values.Select(selectFirstResult).ToList();
			secondCollectionRest = sndCollectionRest;
		}
		public static void Fill<T>(this ObservableCollectionCore<T> collection, IEnumerable<T> items) {
			collection.BeginUpdate();
			collection.Clear();
			items.ForEach(x => collection.Add(x));
			collection.EndUpdate();
		}
		/// <summary>
		/// Keys are the elements themselves, so equal items get assign(old, new) during the diff.
		/// Leftover old and new items are then paired by position and assigned; surplus old items
		/// are removed and surplus new items appended. For example, 5 old leftovers and 3 new
		/// leftovers give 3 assignments and 2 removals.
		/// </summary>
		public static void UpdateCollectionWithVirtualization<TElement>(this IList<TElement> collection, IEnumerable<TElement> newCollection, Action<TElement, TElement> assign) {
			List<TElement> collectionRest, newCollectionRest;
			XorCollections(collection, newCollection, x => x, x => x, out collectionRest, out newCollectionRest, x => x, x => x, assign);
			if(collectionRest.Count == newCollectionRest.Count)
				for(int i = 0; i < collectionRest.Count; ++i) assign(collectionRest[i], newCollectionRest[i]);
			else {
				if(collectionRest.Count > newCollectionRest.Count) {
					for(int i = 0; i < newCollectionRest.Count; ++i) assign(collectionRest[i], newCollectionRest[i]);
					for(int i = newCollectionRest.Count; i < collectionRest.Count; ++i) collection.Remove(collectionRest[i]);
				}
				else
					if(collectionRest.Count < newCollectionRest.Count) {
					for(int i = 0; i < collectionRest.Count; ++i) assign(collectionRest[i], newCollectionRest[i]);
					for(int i = collectionRest.Count; i < newCollectionRest.Count; ++i) collection.Add(newCollectionRest[i]);
				}
			}
		}
	}
	/// <summary>
	/// Create(null) yields an empty set, and two equal items collapse into a single entry.
	/// </summary>
	internal static class HashSet {
		public static System.Collections.Generic.HashSet<T> Create<T>(T item) {
			var set = new System.Collections.Generic.HashSet<T>();
			if(item != null)
				set.Add(item);
			return set;
		}
		public static System.Collections.Generic.HashSet<T> Create<T>(T item1, T item2) {
			var set = new System.Collections.Generic.HashSet<T>();
			if(item1 != null)
				set.Add(item1);
			if(item2 != null)
				set.Add(item2);
			return set;
		}
	}
}
