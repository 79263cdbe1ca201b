/*
 * Extension helpers for IDictionary that read a value or fall back to a default, and
 * fetch-or-insert so a value is stored only on first request.
 */
using System;
using System.Collections.Generic;
namespace DevExpress.PeldaTia.Internal {
	/// <summary>Dictionary look-ups that return a default instead of throwing (also for no dictionary or no key), and add on demand.</summary>
	public static class DictionaryExt {
		public static TValue Get<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key) where TValue : class {
			TValue result;
			// A null dictionary or null key gives null instead of an exception.
			if (dictionary == null || key == null)
				return null;
			return dictionary.TryGetValue(key, out result) ? result : null;
		}
		/// <summary>
		/// Unlike the overload above, this one has no null checks and works for value types too.
		/// </summary>
		public static TValue Get<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue) {
			TValue result;
			return dictionary.TryGetValue(key, out result) ? result : defaultValue;
		}
		/// <summary>
		/// create runs only when the key is missing, so an existing value is never replaced.
		/// </summary>
		public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<TValue> create) {
			TValue result;
			if (!dictionary.TryGetValue(key, out result)) {
				result = create();
				dictionary[key] = result;
			}
			return result;
		}
		/// <summary>
		/// When the key already exists, the given value is discarded and the stored one is
		/// returned.
		/// </summary>
		public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value) {
			TValue result;
			if (!dictionary.TryGetValue(key, out result)) {
				result = value;
				dictionary[key] = result;
			}
			return result;
		}
		public static void Set<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value) {
			dictionary[key] = value;
		}
	}
}
