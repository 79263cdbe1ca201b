/*
 * Keeps a collection of resource categories in step with a scheduler storage and reports changes
 * through the handler passed to the constructor. Any content or collection change of the
 * categories invokes the handler with the ResourceCategories change type. This is suppressed while
 * the collection is updating or the locker is held. When the assigned storage raises
 * ResourceCollectionLoaded, every category reloads its resources from that storage under the lock,
 * so the reload does not call the handler itself.
 */
using System;
using System.Linq;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia.Internal
{
	class ResourceCategoryController
	{
		SchedulerLocker ApplyChangesLocker { get; set; } = new SchedulerLocker();
		ISchedulerStorage dataStorage;
		public ResourceCategoryController(Action<SchedulerControlChangeType> applyChangeHandler)
		{
			ApplyChangeHandler = applyChangeHandler;
			ResourceCategories = new ResourceCategoryCollection();
			ResourceCategories.ContentChanged += OnResourceCategoriesChanged;
			ResourceCategories.CollectionChanged += OnResourceCategoriesCollectionChanged;
		}
		public ResourceCategoryCollection ResourceCategories { get; private set; }
		public ISchedulerStorage DataStorage
		{
			get { return dataStorage; }
			set
			{
				// Assigning the same storage again returns early, so its event handler is not
				// attached twice.
				if (value == dataStorage)
					return;
				UnsubscribeResourceStorageEvents(dataStorage);
				dataStorage = value;
				SubscribeResourceStorageEvents(dataStorage);
			}
		}
		Action<SchedulerControlChangeType> ApplyChangeHandler { get; }
		public void SetActiveResource(object groupId, Resource resource)
		{
			ResourceCategory category = GetResourceCategoryById(groupId);
			if (category != null)
				category.SelectedResource = resource;
		}
		/// <summary>
		/// Returns null if no category has the id or if the category is empty after removal.
		/// Otherwise it returns the category's selected resource as it stands after removal.
		/// </summary>
		public Resource RemoveResource(object groupId, Resource resource)
		{
			ResourceCategory category = GetResourceCategoryById(groupId);
			if (category == null)
				return null;
			category.RemoveIfExists(resource);
			if (category.Resources.Count == 0)
				return null;
			return category.SelectedResource;
		}
		public void RemoveCategoryIfEmpty(object groupId)
		{
			ResourceCategory category = GetResourceCategoryById(groupId);
			if (category == null || category.Resources.Count > 0)
				return;
			ResourceCategories.Remove(category);
		}
		/// <summary>
		/// Returns null without adding anything when no category has the id.
		/// </summary>
		public Resource AddResource(object groupId, Resource resource)
		{
			ResourceCategory category = GetResourceCategoryById(groupId);
			if (category == null)
				return null;
			category.Resources.Add(resource);
			return category.SelectedResource;
		}
		public ResourceCategory GetResourceCategoryById(object groupId)
		{
			// Ids are compared by value, so boxed ids with equal values match.
			return ResourceCategories.FirstOrDefault(x => object.Equals(x.Id, groupId));
		}
		/// <summary>
		/// Resources are matched by MatchIds, and the first category containing a match is
		/// returned.
		/// </summary>
		public ResourceCategory GetResourceCategoryByResource(Resource resource)
		{
			if (resource == null)
				return null;
			foreach (ResourceCategory category in ResourceCategories)
			{
				if (category.Resources.Any(x => x.MatchIds(resource)))
					return category;
			}
			return null;
		}
		void OnResourceCategoriesCollectionChanged(object sender, Utils.CollectionChangedEventArgs<ResourceCategory> e)
		{
			ApplyChangesCore();
		}
		void UnsubscribeResourceStorageEvents(ISchedulerStorage storage)
		{
			if (storage == null)
				return;
			storage.ResourceCollectionLoaded -= OnResourceCollectionLoaded;
		}
		void SubscribeResourceStorageEvents(ISchedulerStorage storage)
		{
			if (storage == null)
				return;
			storage.ResourceCollectionLoaded += OnResourceCollectionLoaded;
		}
		/// <summary>
		/// The handler stays attached only to the current storage, so DataStorage is the storage
		/// whose collection was loaded.
		/// </summary>
		void OnResourceCollectionLoaded(object sender, EventArgs e)
		{
			using (ApplyChangesLocker.Lock())
			{
				RefreshResourceCategories();
			}
		}
		void RefreshResourceCategories()
		{
			ApplyChangesLocker.DoLockedAction(()=> {
				ResourceCategories.ForEach((category) => {
					category.ReloadResources(DataStorage.Resources);
				});
			});
		}
		void OnResourceCategoriesChanged(object sender, EventArgs e)
		{
			ApplyChangesCore();
		}
		/// <summary>
		/// A change made during BeginUpdate-style batching or under the lock is dropped here, not
		/// queued.
		/// </summary>
		void ApplyChangesCore()
		{
			if (ResourceCategories.IsUpdating)
				return;
			ApplyChangesLocker.DoIfNotLocked(() => {
				ApplyChangeHandler?.Invoke(SchedulerControlChangeType.ResourceCategories);
			});
		}
	}
}
