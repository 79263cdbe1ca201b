/*
 * Keeps a set of resource categories in which every resource belongs to at most one category. When
 * a category is inserted, or a resource is added to a member category, the same resource is
 * removed from the other categories, and any category left with no resources is removed from the
 * collection. Each member's ResourceAdded and PropertyChanged events are subscribed while it
 * belongs here. Property changes are passed on as ContentChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia {
	public class ResourceCategoryCollection : SchedulerCollectionBase<ResourceCategory> {
		/// <summary>
		/// Held while resources are moved between categories; IsUpdating reports it.
		/// </summary>
		SchedulerLocker UpdateLocker { get; } = new SchedulerLocker();
		internal ResourceCategoryCollection() : base(Utils.DXCollectionUniquenessProviderType.InnerList) { }
		internal bool IsUpdating => UpdateLocker.IsLocked;
		/// <summary>
		/// With the cache off, IndexOf always searches the list itself.
		/// </summary>
		protected override bool IsIndexCacheEnabled => false;
		internal event EventHandler ContentChanged;
		/// <summary>
		/// Unsubscribing first means a removed category's events no longer reach this collection.
		/// </summary>
		protected override bool OnRemove(int index, ResourceCategory value) {
			UnsubscribeGroup(value);
			return base.OnRemove(index, value);
		}
		protected override bool OnInsert(int index, ResourceCategory value) {
			// A category with no resources is answered false, before any event is subscribed.
			if (value.Resources.Count == 0)
				return false;
			using (UpdateLocker.Lock()) {
				foreach (Resource resource in value.Resources) {
					// For example, if A holds only r1 and a new category holds r1 and r2, A loses
					// r1, is left empty and is removed.
					EnsureResourceUniqueForAllGroups(value, resource);
				}
			}
			SubscribeGroup(value);
			return base.OnInsert(index, value);
		}
		protected override bool OnClear() {
			ForEach(x => UnsubscribeGroup(x));
			return base.OnClear();
		}
		void SubscribeGroup(ResourceCategory category) {
			category.ResourceAdded += OnGroupResourceAdded;
			INotifyPropertyChanged notifier = category;
			if (notifier != null)
				notifier.PropertyChanged += OnResourceCategoryPropertyChanged;
		}
		void OnResourceCategoryPropertyChanged(object sender, PropertyChangedEventArgs e) {
			if (IsUpdateLocked)
				return;
			var resCat = (ResourceCategory)sender;
			// The locker is held only while the sending category is itself updating, so listeners
			// can read IsUpdating during ContentChanged.
			using (resCat.IsUpdating ? UpdateLocker.Lock() : null) {
				ContentChanged(this, e);
			}
		}
		void UnsubscribeGroup(ResourceCategory category) {
			category.ResourceAdded -= OnGroupResourceAdded;
			INotifyPropertyChanged notifier = category;
			if (notifier != null)
				notifier.PropertyChanged -= OnResourceCategoryPropertyChanged;
		}
		void OnGroupResourceAdded(object sender, Internal.ResourceAddedToCategoryEventArgs e) {
			EnsureResourceUniqueForAllGroups(((ResourceCategory)sender), e.Resource);
		}
		void EnsureResourceUniqueForAllGroups(ResourceCategory senderGroup, Resource newResource) {
			using (senderGroup.IsUpdating ? UpdateLocker.Lock() : null) {
				var emptyGroups = new List<ResourceCategory>();
				foreach (ResourceCategory category in this) {
					if (senderGroup == category)
						continue;
					category.RemoveIfExists(newResource);
					if (category.Resources.Count == 0)
						emptyGroups.Add(category);
				}
				// Empty categories are removed after the loop, so this collection is not changed
				// while it is being enumerated.
				emptyGroups.ForEach(x => Remove(x));
			}
		}
	}
}
