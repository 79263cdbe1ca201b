/*
 * Caches resource collections under fixed sentinel keys, one static object per query kind,
 * compared by reference. The cache is bypassed whenever it is disabled or filtering via an event
 * is enabled: Get then returns null and Set does nothing.
 */
using System.Collections.Generic;

namespace DevExpress.PeldaTia.Internal.Implementations {
	internal class FilteredResourcesCache {
		static public readonly object GetVisibleResourcesFalse = new object();
		static public readonly object GetVisibleResourcesTrue = new object();
		static public readonly object GetFilteredResourcesFalse = new object();
		static public readonly object GetFilteredResourcesTree = new object();
		static public readonly object GetFilteredResourcesTrue = new object();
		static public readonly object GetVisibleFilteredResources = new object();
		bool enabled;
		bool filterViaEventEnabled;
		Dictionary<object, ResourceBaseCollection> cache;
		public FilteredResourcesCache() {
			enabled = true;
			cache = new Dictionary<object, ResourceBaseCollection>();
		}
		Dictionary<object, ResourceBaseCollection> Cache { get { return cache; } }
		public bool Enabled {
			get { return enabled; }
			// Changing either flag empties the cache, so entries stored under one setting are not
			// served after a switch.
			set {
				if (enabled == value)
					return;
				enabled = value;
				Clear();
			}
		}
		public bool FilterViaEventEnabled {
			get {
				return filterViaEventEnabled;
			}
			set {
				if (filterViaEventEnabled != value) {
					Clear();
					filterViaEventEnabled = value;
				}
			}
		}
		public void Clear() {
			Cache.Clear();
		}
		public ResourceBaseCollection Get(object key) {
			if (IsDisabled())
				return null;
			// Null means either a cache miss or a bypassed cache.
			ResourceBaseCollection result = null;
			Cache.TryGetValue(key, out result);
			return result;
		}
		public void Set(object key, ResourceBaseCollection value) {
			if (IsDisabled())
				return;
			DictionaryExt.Set(Cache, key, value);
		}
		bool IsDisabled() {
			return (!Enabled || FilterViaEventEnabled);
		}
	}
}
