using System.Collections.Generic;
using DevExpress.Utils;

namespace DevExpress.PeldaTia {
	#region SchedulerCollectionBase<T>
	/// <summary>
	/// A notifying collection of the scheduler's own objects: removals are offered with the index of
	/// the item, and IndexOf answers from a cache of the items' indexes, built on first use and
	/// dropped at each change (unless a collection turns the cache off).
	/// </summary>
	public class SchedulerCollectionBase<T> : NotificationCollection<T> {
		Dictionary<T, int> indexCache;
		public SchedulerCollectionBase(DXCollectionUniquenessProviderType uniquenessProviderType)
			: base(uniquenessProviderType) {
		}
		protected virtual bool IsIndexCacheEnabled { get { return true; } }
		public new int IndexOf(T item) {
			if (!IsIndexCacheEnabled || item == null)
				return base.IndexOf(item);
			if (indexCache == null) {
				indexCache = new Dictionary<T, int>();
				for (int i = Count - 1; i >= 0; i--)
					if (InnerList[i] != null)
						indexCache[InnerList[i]] = i;
			}
			int index;
			return indexCache.TryGetValue(item, out index) ? index : -1;
		}
		protected override bool OnRemove(T value) {
			return OnRemove(InnerList.IndexOf(value), value);
		}
		protected virtual bool OnRemove(int index, T value) {
			return base.OnRemove(value);
		}
		protected override void OnInsertComplete(int index, T value) {
			indexCache = null;
			base.OnInsertComplete(index, value);
		}
		protected override void OnRemoveComplete(int index, T value) {
			indexCache = null;
			base.OnRemoveComplete(index, value);
		}
		protected override void OnClearComplete() {
			indexCache = null;
			base.OnClearComplete();
		}
	}
	#endregion
}
