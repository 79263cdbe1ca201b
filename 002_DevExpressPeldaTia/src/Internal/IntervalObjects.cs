using System.Collections.Generic;
using System.Linq;
namespace DevExpress.PeldaTia {
	/// <summary>The resource that stands for "no resource": appointments without a resource go to it.</summary>
	public static class ResourceEmpty {
		public static Resource Resource { get { return DevExpress.PeldaTia.Internal.Implementations.ResourceBase.Empty; } }
		public static object Id { get { return EmptyResourceId.Id; } }
	}
	/// <summary>An interval of cells and whom it shows appointments for.</summary>
	public abstract class IntervalObject {
		protected IntervalObject(TimeInterval interval) {
			Interval = interval;
		}
		public TimeInterval Interval { get; private set; }
		/// <summary>Whom the interval shows appointments for: its resource or its resource category.</summary>
		public abstract object Object { get; }
		/// <summary>An interval of the given resource category, or else of the given resource (any resource when it is none).</summary>
		public static IntervalObject Create(TimeInterval interval, object someObject) {
			ResourceCategory category = someObject as ResourceCategory;
			if (category != null)
				return new DevExpress.PeldaTia.Internal.IntervalCategory(interval, category);
			return new DevExpress.PeldaTia.Internal.IntervalResource(interval, (someObject as Resource) ?? ResourceEmpty.Resource);
		}
		/// <summary>True when the interval shows appointments of every resource.</summary>
		public abstract bool IsEmptyResource();
		/// <summary>True when one of the ids is a resource the interval shows.</summary>
		public abstract bool Intersects(IList<object> resourceIds);
		/// <summary>Adds the ids of the resources the interval shows to the index.</summary>
		public abstract void Write(HashSet<object> index);
		/// <summary>Intervals are equal when they span the same time for the same resource or category.</summary>
		public override bool Equals(object obj) {
			IntervalObject other = obj as IntervalObject;
			if (other == null || other.GetType() != GetType())
				return false;
			return Interval.Start == other.Interval.Start && Interval.End == other.Interval.End && Equals(Object, other.Object);
		}
		public override int GetHashCode() {
			return Interval.Start.GetHashCode() ^ (Interval.End.GetHashCode() * 397) ^ (Object == null ? 0 : Object.GetHashCode());
		}
	}
}
namespace DevExpress.PeldaTia.Internal {
	/// <summary>An interval of cells of one resource.</summary>
	public class IntervalResource : IntervalObject {
		public IntervalResource(TimeInterval interval, Resource resource) : base(interval) {
			Resource = resource;
		}
		public Resource Resource { get; private set; }
		public override object Object { get { return Resource; } }
		public override void Write(HashSet<object> index) {
			index.Add(Resource == null ? EmptyResourceId.Id : Resource.Id);
		}
		public override bool IsEmptyResource() {
			return Resource == null || ReferenceEquals(Resource.Id, EmptyResourceId.Id);
		}
		public override bool Intersects(IList<object> resourceIds) {
			return resourceIds.Contains(EmptyResourceId.Id) || resourceIds.Contains(Resource.Id);
		}
	}
	/// <summary>An interval of cells of a resource category (a tab holding several resources).</summary>
	public class IntervalCategory : IntervalObject {
		public IntervalCategory(TimeInterval interval, IResourceCategory category) : base(interval) {
			Category = category;
		}
		public IResourceCategory Category { get; private set; }
		public override object Object { get { return Category; } }
		public override void Write(HashSet<object> index) {
			if (Category == null) {
				index.Add(EmptyResourceId.Id);
				return;
			}
			foreach (Resource resource in Category.Resources)
				index.Add(resource.Id);
		}
		public override bool IsEmptyResource() {
			return Category == null;
		}
		public override bool Intersects(IList<object> resourceIds) {
			return resourceIds.Contains(EmptyResourceId.Id) || Category.Resources.Any(r => resourceIds.Contains(r.Id));
		}
	}
}
