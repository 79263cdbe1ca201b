/*
 * Holds a group of resources under a caption, with one selected resource that is kept among them.
 * Every change to the resource list runs through OnResourcesCollectionChanged, which, under the
 * update lock, tries to reselect the first resource when the selection is gone and raises
 * ResourceAdded for new resources. It then announces Resources through PropertyChanged. The Id is
 * the category itself unless the internal constructor supplies one, so a clone made by Clone
 * shares its source's Id. ReloadResources swaps each resource for the storage's resource of the
 * same id, with IsUpdating true throughout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia {
	public class ResourceCategory : INotifyPropertyChanged, IResourceCategory {
		internal static IEqualityComparer<ResourceCategory> IdEqualityComparer { get; } = new Internal.ResourceCategoryEqualityComparerById();
		private Resource active;
		private string caption;
		SchedulerLocker UpdateLocker { get; } = new SchedulerLocker();
		internal ResourceCategory(object id) : this() {
			this.Id = id;
		}
		public ResourceCategory() {
			ResourceBaseCollection resources = new ResourceBaseCollection();
			SubscribeResources(resources);
			Resources = resources;
			// With no id given, the category is its own id, so two categories built this way never
			// share an id.
			this.Id = this;
		}
		/// <summary>
		/// Each Add passes through the collection change handler, so the first resource given
		/// becomes SelectedResource.
		/// </summary>
		public ResourceCategory(IEnumerable<Resource> resources) : this() {
			foreach (var resource in resources) {
				Resources.Add(resource);
			}
		}
		public IList<Resource> Resources { get; private set; }
		public Resource SelectedResource {
			get { return active; }
			set {
				if (SelectedResource == value)
					return;
				// A value not in Resources is ignored rather than rejected with an error; this
				// includes null unless the list holds null.
				if (!Resources.Contains(value))
					return;
				active = value;
				RaisePropertyChanged("SelectedResource");
			}
		}
		public string Caption {
			get { return caption; }
			set {
				if (Caption == value)
					return;
				caption = value;
				RaisePropertyChanged("Caption");
			}
		}
		internal event EventHandler<Internal.ResourceAddedToCategoryEventArgs> ResourceAdded;
		internal object Id { get; private set; }
		internal bool IsUpdating => UpdateLocker.IsLocked;
		internal bool IsReadOnly { get; set; }
		object IResourceCategory.Id => Id;
		internal event PropertyChangedEventHandler PropertyChanged;
		event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged {
			add { PropertyChanged += value; }
			remove { PropertyChanged -= value; }
		}
		internal void RemoveIfExists(Resource resource) {
			int index = Resources.IndexOf(resource);
			if (index < 0)
				return;
			Resources.RemoveAt(index);
		}
		internal Resource GetResourceById(object id) {
			// The id must not be null, because Equals is called on it; the first match wins.
			return Resources.FirstOrDefault(r => id.Equals(r.Id));
		}
		internal bool Intersect(ResourceIdCollection ids) {
			return Resources.Any(r => ids.Contains(r.Id));
		}
		/// <summary>
		/// Resources missing from availableResources are dropped. The selection is copied only when
		/// something remains, and the setter refuses it if the selected resource was not kept.
		/// Example: with A and B held, B selected and only A available, the clone holds A, refuses
		/// B, and keeps A, which the add handler selected.
		/// </summary>
		internal ResourceCategory Clone(ResourceBaseCollection availableResources) {
			var result = new ResourceCategory(this.Id);
			result.Caption = this.Caption;
			foreach (Resource resource in Resources) {
				if (availableResources.Contains(resource))
					result.Resources.Add(resource);
			}
			if (result.Resources.Count > 0) {
				result.SelectedResource = this.SelectedResource;
			}
			return result;
		}
		internal void ReloadResources(IResourceStorage storage) {
			using (UpdateLocker.Lock()) {
				IList<object> ids = new List<object>();
				foreach (Resource resource in Resources) {
					// Resources with a null id are skipped and so are not re-added after the
					// clear.
					if (object.ReferenceEquals(resource.Id, null))
						continue;
					ids.Add(resource.Id);
				}
				// The clear and each Add run through OnResourcesCollectionChanged inside this
				// lock.
				Resources.Clear();
				foreach (object id in ids) {
					Resources.Add(storage.GetResourceById(id));
				}
			}
		}
		void RaisePropertyChanged(string propertyName) {
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
		void SubscribeResources(ResourceBaseCollection resources) {
			resources.CollectionChanged += OnResourcesCollectionChanged;
		}
		void OnResourcesCollectionChanged(object sender, DevExpress.Utils.CollectionChangedEventArgs<Resource> e) {
			using (UpdateLocker.Lock()) {
				if (SelectedResource == null || !Resources.Contains(SelectedResource))
					SelectedResource = Resources.FirstOrDefault();
				if (e.Action == Utils.CollectionChangedAction.Add)
					RaiseResourceAdded(e.Element);
				// A reset announces every resource still held as newly added.
				if (e.Action == Utils.CollectionChangedAction.Reset)
					foreach (var item in Resources) {
						RaiseResourceAdded(item);
					}
			}
			// Raised after the lock is released, so handlers see IsUpdating as false.
			RaisePropertyChanged("Resources");
		}
		bool IResourceCategory.Intersect(ResourceIdCollection ids) {
			return Intersect(ids);
		}
		Resource IResourceCategory.GetResourceById(object id) {
			return GetResourceById(id);
		}
		void RaiseResourceAdded(Resource resource) {
			ResourceAdded?.Invoke(this, new Internal.ResourceAddedToCategoryEventArgs(resource));
		}
	}
}
namespace DevExpress.PeldaTia {
	#region IResourceCategory
	/// <summary>A group of resources shown as one: its id, and lookups among its resources.</summary>
	public interface IResourceCategory {
		object Id { get; }
		IList<Resource> Resources { get; }
		bool Intersect(ResourceIdCollection ids);
		Resource GetResourceById(object id);
	}
	#endregion
	#region ResourceIdCollection
	/// <summary>Resource ids, each held once.</summary>
	public class ResourceIdCollection : DevExpress.Utils.NotificationCollection<object> {
	}
	#endregion
}
