using System.Drawing;
using System.Linq;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Internal.Implementations;
namespace DevExpress.PeldaTia.Services {
	/// <summary>Brings a resource into the view.</summary>
	public interface IResourceNavigationService {
		void GoToResourceById(object resourceId);
	}
}
namespace DevExpress.PeldaTia.Filtering {
	using DevExpress.PeldaTia.Services;
	/// <summary>
	/// Brings a resource into the active view: the filtered resource of the id becomes the first
	/// one shown (nothing happens for an id the view does not show).
	/// </summary>
	public class ResourceNavigationService : IResourceNavigationService {
		public ResourceNavigationService(InnerSchedulerControl control) {
			Control = control;
		}
		public InnerSchedulerControl Control { get; private set; }
		public virtual void GoToResourceById(object resourceId) {
			InnerSchedulerViewBase innerView = Control.ActiveView;
			Resource resource = innerView.FilteredResources.GetResourceById(resourceId);
			if (resource == null || ReferenceEquals(resource, ResourceBase.Empty))
				return;
			innerView.FirstVisibleResourceIndex = innerView.FilteredResources.IndexOf(resource);
		}
	}
}
namespace DevExpress.PeldaTia.Drawing {
	public abstract partial class SchedulerViewInfoBase {
		/// <summary>Whether the view shows the whole of the resource: one of its headers lies within the view's bounds.</summary>
		public bool IsEntireResourceVisible(Resource resource) {
			return ResourceHeaders.Cast<SchedulerHeader>().Any(h => h.Resource != null && h.Resource.MatchIds(resource) && Bounds.Contains(h.Bounds));
		}
	}
}
