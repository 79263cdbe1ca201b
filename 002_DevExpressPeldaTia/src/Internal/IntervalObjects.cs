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
		/// <summary>True when the interval shows appointments of every resource.</summary>
		public abstract bool IsEmptyResource();
		/// <summary>True when one of the ids is a resource the interval shows.</summary>
		public abstract bool Intersects(IList<object> resourceIds);
	}
}
namespace DevExpress.PeldaTia.Internal {
	/// <summary>An interval of cells of one resource.</summary>
	public class IntervalResource : IntervalObject {
		public IntervalResource(TimeInterval interval, Resource resource) : base(interval) {
			Resource = resource;
		}
		public Resource Resource { get; private set; }
		public override bool IsEmptyResource() {
			return Resource == null || ReferenceEquals(Resource.Id, EmptyResourceId.Id);
		}
		public override bool Intersects(IList<object> resourceIds) {
			return resourceIds.Contains(EmptyResourceId.Id) || resourceIds.Contains(Resource.Id);
		}
	}
	/// <summary>An interval of cells of a resource category (a tab holding several resources).</summary>
	public class IntervalCategory : IntervalObject {
		public IntervalCategory(TimeInterval interval, ResourceCategory category) : base(interval) {
			Category = category;
		}
		public ResourceCategory Category { get; private set; }
		public override bool IsEmptyResource() {
			return Category == null;
		}
		public override bool Intersects(IList<object> resourceIds) {
			return resourceIds.Contains(EmptyResourceId.Id) || Category.Resources.Any(r => resourceIds.Contains(r.Id));
		}
	}
}
