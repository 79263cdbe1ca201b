/*
 * Holds parsed HTML document trees keyed by integer. Each thread gets its own cache per sync
 * object, and a cache evicts first-in, first-out once it holds 64 entries.
 */
using System;
using System.Collections.Generic;
using DevExpress.Utils.Html;
using DevExpress.Utils.Html.Dom;
namespace DevExpress.PeldaTia.Internal {
    class DxHtmlElementCache {
        /// <summary>
        /// ThreadStatic gives each thread its own registry, so a cache is only reached from the
        /// thread that created it.
        /// </summary>
        [ThreadStatic]
        static Dictionary<int, DxHtmlElementCache> globalCacheList;
        readonly Dictionary<int, DxHtmlDocumentRootNode> cache;
        readonly Queue<int> keysQ;
        readonly int maxCount;
        static Dictionary<int, DxHtmlElementCache> GlobalCacheList {
            get {
                if (globalCacheList == null)
                    globalCacheList = new Dictionary<int, DxHtmlElementCache>();
                return globalCacheList;
            }
        }
        public static DxHtmlElementCache GetThreadSafeCache(object syncObject) {
            // The registry is keyed by the sync object's hash code, so objects with equal hash
            // codes share a cache.
            int key = syncObject.GetHashCode();
            DxHtmlElementCache result;
            if (GlobalCacheList.TryGetValue(key, out result))
                return result;
            result = new DxHtmlElementCache();
            GlobalCacheList.Add(key, result);
            return result;
        }
        DxHtmlElementCache(): this(64) { 
        }
        DxHtmlElementCache(int maxCount) {
            this.maxCount = Math.Max(1, maxCount);
            cache = new Dictionary<int, DxHtmlDocumentRootNode>();
            keysQ = new Queue<int>(this.maxCount);
        }
        public void Add(int key, DxHtmlDocumentRootNode element) {
            if (cache.Count == maxCount) {
                int removedKey = keysQ.Dequeue();
                cache.Remove(removedKey);
            }
            // Replacing an existing key does not enqueue it again, so the key keeps its first
            // eviction turn. For example, after adding A and B and then replacing A, A is still
            // evicted before B.
            if (!cache.ContainsKey(key))
                keysQ.Enqueue(key);
            cache[key] = element;
        }
        public DxHtmlDocumentRootNode Get(int key) {
            DxHtmlDocumentRootNode value = null;
            cache.TryGetValue(key, out value);
            return value;
        }
    }
}
