/*
 * Keeps track of which single interval view info is hot-tracked on a scheduler control.
 * UpdateHotTrack walks a chain of hit infos to pick a candidate, clears the flag on the previous
 * item, sets it on the new one, and each change repaints that item in the active view.
 */
using System.Drawing;
using DevExpress.PeldaTia.Drawing;

namespace DevExpress.PeldaTia.Native {
	public class SchedulerHotTrackController {
		SchedulerControl control;
		SelectableIntervalViewInfo hotTrack;
		public SchedulerHotTrackController(SchedulerControl control) {
			DevExpress.Utils.Guard.ArgumentNotNull(control, "control");
			this.control = control;
		}
		public virtual void UpdateHotTrack(ISchedulerHitInfo hitInfo) {
			SelectableIntervalViewInfo newHot = null;
			// Follows NextHitInfo until it finds a view info that allows hot tracking. The walk
			// ends at the end of the chain or at a HitTest of None, so newHot can be left holding
			// an item that does not allow it; SetCurrentHotTrack then clears HotTrack.
			do {
				newHot = (SelectableIntervalViewInfo)hitInfo.ViewInfo;
				if (newHot != null && newHot.AllowHotTrack)
					break;
				hitInfo = hitInfo.NextHitInfo;
			} while (hitInfo != null && hitInfo.HitTest != SchedulerHitTest.None);

			if (newHot == null)
				return;
			ResetCurrentHotTrack(newHot);
			SetCurrentHotTrack(newHot);
		}
		protected internal virtual void ResetCurrentHotTrack(ISelectableIntervalViewInfo viewInfo) {
			if (HotTrack == null)
				return;
			if (HotTrack == viewInfo)
				return;
			UpdateHotTracked(false);
		}
		protected internal virtual void SetCurrentHotTrack(SelectableIntervalViewInfo viewInfo) {
			if (HotTrack == viewInfo)
				return;

			if (viewInfo != null && viewInfo.AllowHotTrack) {
				this.hotTrack = viewInfo;
				UpdateHotTracked(true);
			}
			else 
				hotTrack = null;
		}
		protected internal virtual void UpdateHotTracked(bool val) {
			HotTrack.HotTrackedInternal = val;
			if (Control.ActiveView != null) {
				// Repaints the item's scroll bounds when the view info supplies them, and the
				// item's own Bounds otherwise.
				Rectangle invalidationBounds = Control.ActiveView.ViewInfo?.GetItemScrollBounds(HotTrack) ?? HotTrack.Bounds;
				Control.ActiveView.Invalidate(invalidationBounds);
			}
		}
		public SelectableIntervalViewInfo HotTrack { get { return hotTrack; } }
		public SchedulerControl Control { get { return control; } }
	}

}
