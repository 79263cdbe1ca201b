/*
 * Lays resources out as a tree, with each parent directly followed by its descendants in
 * depth-first order, then hides those under a collapsed ancestor. While doing so it records on
 * each ResourceBase how many resources lie below it. The file also holds the resource filter and
 * its predicates: an empty one that keeps everything, a composite, one that tests a criteria
 * expression through the storage, and one that asks the storage's FilterResource event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.PeldaTia.Exchange;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia {
	#region ResourceHierarchyHelper
	/// <summary>Orders resources as a tree (each parent followed by its children) and hides the children of collapsed parents.</summary>
	public class ResourceHierarchyHelper {
		/// <summary>
		/// A resource is a root when it has no ParentId or its ParentId matches no resource's Id.
		/// For example, A(1), B(2, parent 1) and C(3, parent 9) give the roots A and C and the
		/// result A, B, C. Resources whose parent links only loop among themselves are reached from
		/// no root and are left out.
		/// </summary>
		public ResourceBaseCollection GetSortedResourcesTree(ResourceBaseCollection resources, SchedulerDataStorage storage) {
			ResourceBaseCollection result = new ResourceBaseCollection(Utils.DXCollectionUniquenessProviderType.None);
			HashSet<object> ids = new HashSet<object>(resources.Where(x => x.Id != null).Select(x => x.Id));
			foreach (Resource root in resources.Where(x => x.ParentId == null || !ids.Contains(x.ParentId)))
				AddWithChildren(root, resources, result, new HashSet<Resource>());
			return result;
		}
		void AddWithChildren(Resource resource, ResourceBaseCollection resources, ResourceBaseCollection result, HashSet<Resource> visited) {
			// The visited set ends the recursion when the parent links form a cycle.
			if (!visited.Add(resource))
				return;
			result.Add(resource);
			// Children are found by scanning the whole input on every call, so siblings keep their
			// input order. Object.Equals compares boxed Ids by value.
			foreach (Resource child in resources.Where(x => x.ParentId != null && Object.Equals(x.ParentId, resource.Id)))
				AddWithChildren(child, resources, result, visited);
		}
		/// <summary>Keeps a resource only when all its ancestors are expanded.</summary>
		public ResourceBaseCollection GetExpandedResources(ResourceBaseCollection sortedResources) {
			// For a duplicate Id, the first resource in sorted order is kept.
			Dictionary<object, Resource> byId = new Dictionary<object, Resource>();
			foreach (Resource resource in sortedResources)
				if (resource.Id != null && !byId.ContainsKey(resource.Id))
					byId[resource.Id] = resource;
			// Counts are taken over all sorted resources, so a collapsed parent still counts its
			// hidden descendants.
			CountChildResources(sortedResources, byId);
			ResourceBaseCollection result = new ResourceBaseCollection(Utils.DXCollectionUniquenessProviderType.None);
			foreach (Resource resource in sortedResources) {
				bool visible = true;
				Resource parent;
				object parentId = resource.ParentId;
				// The walk goes up the ancestors and is capped at byId.Count steps, so a cycle of
				// parent Ids still ends. With A > B > C and B collapsed, C is hidden while A and B
				// stay visible.
				for (int depth = 0; parentId != null && byId.TryGetValue(parentId, out parent) && depth < byId.Count; depth++) {
					if (!parent.IsExpanded) {
						visible = false;
						break;
					}
					parentId = parent.ParentId;
				}
				if (visible)
					result.Add(resource);
			}
			return result;
		}
		/// <summary>Counts for each resource the resources below it (each resource counts once for every ancestor it has).</summary>
		static void CountChildResources(ResourceBaseCollection sortedResources, Dictionary<object, Resource> byId) {
			Dictionary<Resource, int> counts = new Dictionary<Resource, int>();
			foreach (Resource resource in sortedResources) {
				Resource parent;
				object parentId = resource.ParentId;
				// Each resource adds one to every ancestor, so A > B > C gives A 2, B 1 and C 0.
				for (int depth = 0; parentId != null && byId.TryGetValue(parentId, out parent) && depth < byId.Count; depth++) {
					int count;
					counts.TryGetValue(parent, out count);
					counts[parent] = count + 1;
					parentId = parent.ParentId;
				}
			}
			foreach (Resource resource in sortedResources) {
				// Only ResourceBase instances can store the count; other resources are skipped.
				Internal.Implementations.ResourceBase resourceBase = resource as Internal.Implementations.ResourceBase;
				if (resourceBase == null)
					continue;
				int count;
				// A resource with no descendants is absent from counts and gets 0.
				counts.TryGetValue(resource, out count);
				resourceBase.AllChildResourcesCount = count;
			}
		}
	}
	#endregion
	#region Resource predicates and filter
	public class ResourceFilter : ObjectsFilter<Resource, ResourceBaseCollection> {
		public ResourceFilter(IPredicate<Resource> predicate) : base(predicate) { }
	}
	public class EmptyResourceFilterPredicate : PredicateBase<Resource> {
		public override bool IsEmpty { get { return true; } }
		/// <summary>
		/// Returning true for every resource means this predicate keeps everything.
		/// </summary>
		public override bool Calculate(Resource obj) { return true; }
	}
	public class CompositeResourcePredicate : CompositePredicate<Resource> { }
	/// <summary>Keeps the resources that match a filter expression over the resource mappings.</summary>
	public class FilterResourcePredicate : PredicateBase<Resource> {
		readonly ResourceDataStorage storage;
		readonly CriteriaOperator criteria;
		public FilterResourcePredicate(ResourceDataStorage storage, CriteriaOperator criteria) : this(storage, criteria, true) { }
		public FilterResourcePredicate(ResourceDataStorage storage, CriteriaOperator criteria, bool mainFilter) {
			this.storage = storage;
			this.criteria = criteria;
		}
		public override bool Calculate(Resource obj) {
			// The test goes through the storage's FilterHelper, which is reached by casting the
			// storage to IInternalPersistentObjectStorage<Resource>.
			return ((IInternalPersistentObjectStorage<Resource>)storage).FilterHelper.Fits(obj, criteria);
		}
	}
	/// <summary>Keeps the resources the storage's FilterResource handlers do not cancel.</summary>
	public class FilterResourceViaStorageEventPredicate : PredicateBase<Resource> {
		readonly SchedulerDataStorage storage;
		public FilterResourceViaStorageEventPredicate(SchedulerDataStorage storage) {
			this.storage = storage;
		}
		public override bool Calculate(Resource obj) {
			// The resource is kept exactly when RaiseFilterResource returns true.
			return storage.RaiseFilterResource(obj);
		}
	}
	#endregion
}
