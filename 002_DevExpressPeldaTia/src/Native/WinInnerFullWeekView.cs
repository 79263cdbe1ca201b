/*
 * Adds per-pixel resource scrolling to the full week view, mirroring the day view wrapper. Here
 * the property and update method are internal instead of private. The manager is built on demand
 * from the owning FullWeekView and dropped when per-pixel scroll is off. Index changes flow
 * through SetFirstVisibleResourceIndexCore to both the base view and the manager.
 */
using DevExpress.Utils.Drawing;
using System;

namespace DevExpress.PeldaTia.Native {
	#region WinInnerFullWeekView
	public class WinInnerFullWeekView : InnerFullWeekView, IWinInnerSchedulerView {
		public WinInnerFullWeekView(IInnerSchedulerViewOwner owner, IFullWeekViewProperties properties)
			: base(owner, properties) {
		}
		/// <summary>
		/// The cast requires the owner to be a FullWeekView, or InvalidCastException is thrown.
		/// </summary>
		FullWeekView FullWeekView { get { return (FullWeekView)Owner; } }
		int IWinInnerSchedulerView.LastVisibleResourceIndex {
			get { return LastVisibleResourceIndex; }
			set { LastVisibleResourceIndex = value; }
		}
		internal int LastVisibleResourceIndex { get; set; }
		/// <summary>
		/// Stays null until first needed and whenever per-pixel scrolling is disabled.
		/// </summary>
		internal DevExpress.PeldaTia.Drawing.Internal.IResourceScrollManager ResourcePerPixelScrollManager { get; set; }
		DevExpress.PeldaTia.Drawing.Internal.IResourceScrollManager IWinInnerSchedulerView.ResourcePerPixelScrollManager {
			get { return ResourcePerPixelScrollManager; }
			set { ResourcePerPixelScrollManager = value; }
		}
		void IWinInnerSchedulerView.UpdateResourcePerPixelScrollManager() {
			UpdateResourcePerPixelScrollManager();
		}
		/// <summary>
		/// Rebuilds the manager each time it is called, so callers see the current scroll mode.
		/// </summary>
		internal void UpdateResourcePerPixelScrollManager() {
			if (!FullWeekView.IsPerPixelScroll()) {
				ResourcePerPixelScrollManager = null;
				return;
			}
			ResourcePerPixelScrollManager = DevExpress.PeldaTia.Drawing.Internal.ResourceScrollManagerFactory.Create(FullWeekView);
		}
		/// <summary>
		/// Tries to build a missing manager first; when the mode is off, the method does nothing.
		/// </summary>
		internal override void UpdateResourceScrollManagerVisibleIndexes() {
			if (ResourcePerPixelScrollManager == null)
				UpdateResourcePerPixelScrollManager();
			if (ResourcePerPixelScrollManager != null) {
				// The callback routes each reported index through the override below, keeping the
				// base index and the manager's own index equal.
				ResourcePerPixelScrollManager.UpdateVisibleResourceIndices(x => SetFirstVisibleResourceIndexCore(x));
			}
		}
		protected override bool IsSupportResourcePerPixelScrolling {
			get { return FullWeekView.IsPerPixelScroll(); }
		}
		/// <summary>
		/// The manager call is skipped when no manager exists.
		/// </summary>
		protected internal override void SetFirstVisibleResourceIndexCore(int value) {
			base.SetFirstVisibleResourceIndexCore(value);
			ResourcePerPixelScrollManager?.SetFirstVisibleResourceIndex(value);
		}
		/// <summary>
		/// Outside per-pixel mode the base value is used unchanged. Otherwise the result is the
		/// smaller of the manager's visible count and the resource count, so 2 resources with room
		/// for 5 gives 2.
		/// </summary>
		internal override int ActualResourcesPerPage {
			get {
				if (!FullWeekView.IsPerPixelScroll())
					return base.ActualResourcesPerPage;
				if (ResourcePerPixelScrollManager == null)
					UpdateResourcePerPixelScrollManager();

				// Prefers the owner's filtered category count and counts the filtered resources
				// only when the owner is null.
				var resourcesCount = Owner?.FilteredCategoryCount ?? FilteredResources.Count;
				var visibleCount = ResourcePerPixelScrollManager.VisibleResourceCount;
				return Math.Min(visibleCount, resourcesCount);
			}
		}
	}
	#endregion
}
