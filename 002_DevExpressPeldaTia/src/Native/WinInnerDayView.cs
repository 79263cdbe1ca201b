/*
 * Adds per-pixel resource scrolling to the day view. While the owning DayView reports per-pixel
 * scroll, it builds a resource scroll manager on demand and keeps that manager's first visible
 * index in step with the base view. It also caps resources per page by the manager's visible
 * count. The interface members only forward to the private ones.
 */
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Drawing.Internal;
using System;

namespace DevExpress.PeldaTia.Native {
	#region WinInnerDayView
	public class WinInnerDayView : InnerDayView, IWinInnerSchedulerView {
		public WinInnerDayView(IInnerSchedulerViewOwner owner, IDayViewProperties properties)
			: base(owner, properties) {
		}
		/// <summary>
		/// The cast assumes the owner is a DayView; any other owner throws InvalidCastException.
		/// </summary>
		DayView DayView { get { return (DayView)Owner; } }
		int IWinInnerSchedulerView.LastVisibleResourceIndex {
			get { return LastVisibleResourceIndex; }
			set { LastVisibleResourceIndex = value; }
		}
		int LastVisibleResourceIndex { get; set; }
		IResourceScrollManager IWinInnerSchedulerView.ResourcePerPixelScrollManager {
			get { return ResourcePerPixelScrollManager; }
			set { ResourcePerPixelScrollManager = value; }
		}
		IResourceScrollManager ResourcePerPixelScrollManager { get; set; }

		void IWinInnerSchedulerView.UpdateResourcePerPixelScrollManager() {
			UpdateResourcePerPixelScrollManager();
		}

		/// <summary>
		/// Builds a new manager on every call and clears it when per-pixel scrolling is off, so a
		/// mode change is picked up the next time this runs.
		/// </summary>
		void UpdateResourcePerPixelScrollManager() {
			if (!DayView.IsPerPixelScroll()) {
				ResourcePerPixelScrollManager = null;
				return;
			}
			ResourcePerPixelScrollManager = ResourceScrollManagerFactory.Create(DayView);
		}

		/// <summary>
		/// Creates the manager on demand; if per-pixel scrolling is off it stays null and no
		/// indexes are touched.
		/// </summary>
		internal override void UpdateResourceScrollManagerVisibleIndexes() {
			if (ResourcePerPixelScrollManager == null)
				UpdateResourcePerPixelScrollManager();
			if (ResourcePerPixelScrollManager != null) {
				// The manager reports a first index through the callback, which goes back through
				// SetFirstVisibleResourceIndexCore so the base view and the manager both receive
				// it.
				ResourcePerPixelScrollManager.UpdateVisibleResourceIndices(x => SetFirstVisibleResourceIndexCore(x));
			}
		}

		protected override bool IsSupportResourcePerPixelScrolling {
			get { return DayView.IsPerPixelScroll(); }
		}

		/// <summary>
		/// Updates the base first, then the manager; the null-conditional call makes this a plain
		/// base update when no manager exists.
		/// </summary>
		protected internal override void SetFirstVisibleResourceIndexCore(int value) {
			base.SetFirstVisibleResourceIndexCore(value);
			ResourcePerPixelScrollManager?.SetFirstVisibleResourceIndex(value);
		}
		/// <summary>
		/// For example, 10 resources with 4 visible in the manager gives 4 per page, while 3
		/// resources with 4 visible gives 3.
		/// </summary>
		internal override int ActualResourcesPerPage {
			get {
				if (!DayView.IsPerPixelScroll())
					return base.ActualResourcesPerPage;
				if (ResourcePerPixelScrollManager == null)
					UpdateResourcePerPixelScrollManager();
				// The owner's filtered category count wins when the owner is present; otherwise
				// the filtered resource list is counted.
				var resourcesCount = Owner?.FilteredCategoryCount ?? FilteredResources.Count;
				var visibleCount = ResourcePerPixelScrollManager.VisibleResourceCount;
				return Math.Min(visibleCount, resourcesCount);
			}
		}
	}
	#endregion
}
