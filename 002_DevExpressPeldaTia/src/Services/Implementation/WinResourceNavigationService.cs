/*
 * Scrolls the active view so that a resource found by id comes into view. An id that resolves to
 * ResourceBase.Empty, or a resource already fully visible, returns with no change. Otherwise the
 * resource's index in the filtered list becomes the first visible resource, inside BeginUpdate and
 * EndUpdate calls whose finally block always closes the update.
 */
#region Using Directives
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.PeldaTia.Filtering;
using DevExpress.PeldaTia.Internal.Implementations;
using DevExpress.PeldaTia.Native;
using System;
#endregion

namespace DevExpress.PeldaTia.Services.Implementation {
	#region WinResourceNavigationService
	class WinResourceNavigationService : ResourceNavigationService {
		public WinResourceNavigationService(InnerSchedulerControl control)
			: base(control) {
		}
		SchedulerControl Scheduler { get { return (SchedulerControl)this.Control.Owner; } }
		public override void GoToResourceById(object resourceId) {
			InnerSchedulerViewBase innerView = this.Control.ActiveView;
			Resource resource = innerView.FilteredResources.GetResourceById(resourceId);
			if (ReferenceEquals(resource, ResourceBase.Empty))
				return;
			SchedulerViewBase view = (SchedulerViewBase)innerView.Owner;
			if (view.ViewInfo.IsEntireResourceVisible(resource))
				return;
			Scheduler.BeginUpdate();
			try {
				int index = innerView.FilteredResources.IndexOf(resource);
				IResourceScrollManager scrollManager = GetScrollManager(view);
				// Only timeline views supply a scroll manager; when the view's first visible index
				// already equals the target, the manager's index and the resource scroll bar are
				// set here, before the index is assigned below for every view type.
				if (scrollManager != null && view.FirstVisibleResourceIndex == index) {
					scrollManager.SetFirstVisibleResourceIndex(index);
					Scheduler.UpdateResourceScrollBarValue();
				}
				innerView.FirstVisibleResourceIndex = index;
				// The mask applies every change kind except AppointmentDisplaySelect.
				Scheduler.ApplyChanges(SchedulerControlChangeType.All & ~SchedulerControlChangeType.AppointmentDisplaySelect);
			} finally {
				Scheduler.EndUpdate();
			}
		}
		IResourceScrollManager GetScrollManager(SchedulerViewBase scheduler) {
			TimelineView timelineView = scheduler as TimelineView;
			// The null-conditional chain returns null for non-timeline views or when ViewInfo is
			// null.
			return timelineView?.ViewInfo?.ResourcePerPixelScrollManager;
		}
	}
	#endregion
}
