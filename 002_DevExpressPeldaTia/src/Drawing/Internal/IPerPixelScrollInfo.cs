/*
 * Handles per-pixel scrolling. It converts points to and from scroll coordinates, reports the
 * current offset point and checks a scroll bar against the scroll state.
 */
using DevExpress.Utils;

namespace DevExpress.PeldaTia.Drawing.Internal {
	interface IPerPixelScrollInfo {
		void EnsureScrollBarValid(DevExpress.DalratraEditors.ScrollBarBase scrollBar);
		System.Drawing.Point PointToScrollPoint(System.Drawing.Point point);
		System.Drawing.Point PointFromScrollPoint(System.Drawing.Point point);
		System.Drawing.Point GetOffsetPoint();
	}
}
