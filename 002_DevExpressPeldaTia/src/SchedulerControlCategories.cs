using System;
using System.ComponentModel;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia {
	#region SchedulerControl
	/// <summary>
	/// The resource categories of the control (groups of resources shown as tabs), kept in step
	/// with the storage's resources by the category controller; a change of them, as any change
	/// applied to the control, lays the view out again and repaints it.
	/// </summary>
	public partial class SchedulerControl {
		ResourceCategoryController resourceCategoryController;
		internal ResourceCategoryController ResourceCategoryController {
			get {
				if (resourceCategoryController == null)
					resourceCategoryController = new ResourceCategoryController(ApplyChanges) { DataStorage = DataStorage };
				return resourceCategoryController;
			}
		}
		[Browsable(false)]
		public ResourceCategoryCollection ResourceCategories { get { return ResourceCategoryController.ResourceCategories; } }
		/// <summary>Applies a change of the given kind (none for None): the active view is laid out again and repainted.</summary>
		public void ApplyChanges(SchedulerControlChangeType changeType) {
			if (changeType != SchedulerControlChangeType.None)
				innerControl.RaiseChanged();
		}
	}
	#endregion
	#region SchedulerViewBase
	public abstract partial class SchedulerViewBase {
		/// <summary>The command a click on a more button runs: the view goes to the day of viewStart (the day view scrolls to its time).</summary>
		protected internal virtual DevExpress.PeldaTia.Commands.NavigateMoreButtonWinCommand CreateNavigateMoreButtonCommand(TimeInterval interval, Resource resource, DateTime viewStart) {
			return new DevExpress.PeldaTia.Commands.NavigateMoreButtonWinCommand(Control, interval, resource, viewStart);
		}
		/// <summary>Whether appointments can be edited in place in the view.</summary>
		internal virtual bool IsSupportInplaceEditor { get { return true; } }
		/// <summary>The storage's visible resources, in order.</summary>
		public ResourceBaseCollection GetFilteredResources() {
			return FilteredResources;
		}
	}
	#endregion
	#region ResourceExtensions
	public static class ResourceExtensions {
		/// <summary>Whether the two resources stand for the same one: they have equal ids.</summary>
		public static bool MatchIds(this Resource resource, Resource other) {
			return other != null && Object.Equals(resource.Id, other.Id);
		}
	}
	#endregion
}
