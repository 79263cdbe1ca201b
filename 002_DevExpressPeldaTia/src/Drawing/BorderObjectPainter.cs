/*
 * Base painter for view infos that have four separately sized borders and an optional highlight
 * for today's date. Subclasses supply the four side drawing methods and the per-side widths. View
 * infos call the width getters when they compute their border rectangles, and DrawBorders later
 * paints each rectangle that has positive thickness. The today highlight has a background fill and
 * four border strips, whose rectangles the scheduler view info computes with this painter.
 */
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Native;
using System.Drawing;
using DevExpress.Utils.Paint;
using DevExpress.Skins;
namespace DevExpress.PeldaTia.Drawing {
	public abstract class BorderObjectPainter : ViewPainterBase {
		protected BorderObjectPainter(bool isRightToLeft) : base(isRightToLeft) { }
		/// <summary>
		/// Top and bottom are skipped unless their height is positive, and left and right unless
		/// their width is positive, so a zero width from the getters below suppresses that side.
		/// </summary>
		public virtual void DrawBorders(DevExpress.Utils.Drawing.GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			if (viewInfo.TopBorderBounds.Height > 0)
				DrawTopBorder(cache, viewInfo);
			if (viewInfo.BottomBorderBounds.Height > 0)
				DrawBottomBorder(cache, viewInfo);
			if (viewInfo.LeftBorderBounds.Width > 0)
				DrawLeftBorder(cache, viewInfo);
			if (viewInfo.RightBorderBounds.Width > 0)
				DrawRightBorder(cache, viewInfo);
		}
		protected abstract void DrawLeftBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo);
		protected abstract void DrawTopBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo);
		protected abstract void DrawRightBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo);
		protected abstract void DrawBottomBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo);
		/// <summary>
		/// Every width defaults to zero. The No variants give the thickness used when the view
		/// info's matching Has flag is false.
		/// </summary>
		public virtual int GetLeftBorderWidth(BorderObjectViewInfo viewInfo) { return 0; }
		public virtual int GetNoLeftBorderWidth(BorderObjectViewInfo viewInfo) { return 0; }
		public virtual int GetRightBorderWidth(BorderObjectViewInfo viewInfo) { return 0; }
		public virtual int GetNoRightBorderWidth(BorderObjectViewInfo viewInfo) { return 0; }
		public virtual int GetTopBorderWidth(BorderObjectViewInfo viewInfo) { return 0; }
		public virtual int GetNoTopBorderWidth(BorderObjectViewInfo viewInfo) { return 0; }
		public virtual int GetBottomBorderWidth(BorderObjectViewInfo viewInfo) { return 0; }
		public virtual int GetNoBottomBorderWidth(BorderObjectViewInfo viewInfo) { return 0; }
		/// <summary>
		/// Sums each axis, using the Has flags to pick between the two getters. For example, a left
		/// width of 1 with no right border and a no-right width of 0 gives a total width of 1.
		/// </summary>
		protected internal virtual System.Drawing.Size CalculateTotalBorderSize(BorderObjectViewInfo border) {
			int leftSize = border.HasLeftBorder ? GetLeftBorderWidth(border) : GetNoLeftBorderWidth(border);
			int rightSize = border.HasRightBorder ? GetRightBorderWidth(border) : GetNoRightBorderWidth(border);
			int topSize = border.HasTopBorder ? GetTopBorderWidth(border) : GetNoTopBorderWidth(border);
			int bottomSize = border.HasBottomBorder ? GetBottomBorderWidth(border) : GetNoBottomBorderWidth(border);
			return new System.Drawing.Size(leftSize + rightSize, topSize + bottomSize);
		}
		/// <summary>
		/// Subclasses return false to skip filling one side of the today highlight.
		/// </summary>
		protected virtual bool SupportLeftHighlightTodayBorder { get { return true; } }
		protected virtual bool SupportTopHighlightTodayBorder { get { return true; } }
		protected virtual bool SupportRightHighlightTodayBorder { get { return true; } }
		protected virtual bool SupportBottomHighlightTodayBorder { get { return true; } }
		/// <summary>
		/// Does nothing unless the cell's CanHighlightToday flag is set.
		/// </summary>
		protected internal virtual void DrawHighlightTodayAdornerBorderCore(GraphicsCache cache, SchedulerViewInfoBase viewInfo, BorderObjectViewInfo cell) {
			if (!cell.CanHighlightToday) return;
			var inflateVal = ScaleDPI.ScaleHorizontal(1);
			// Narrows the clip by one scaled pixel on each side and moves it up by the same
			// amount. With a scale of 1, clip (10,20,100,50) becomes (11,19,98,50).
			Rectangle clip = Rectangle.Inflate(cell.HighlightTodayClipBounds, -inflateVal, 0);
			clip.Offset(0, -inflateVal);
			// The clip is restored in finally, so a throw from a side drawer does not leave it
			// applied.
			DevExpress.Utils.Drawing.GraphicsClipState clipState = cache.SaveAndSetClip(clip, true);
			try {
				// Each strip's rectangle comes from the scheduler view info, which is given this
				// painter. All strips use the cell's border color.
				DrawHighlightTodayLeftBorder(cache, cell, viewInfo.CalcHighlightTodayLeftBorderBounds(cell, this));
				DrawHighlightTodayTopBorder(cache, cell, viewInfo.CalcHighlightTodayTopBorderBounds(cell, this));
				DrawHighlightTodayRightBorder(cache, cell, viewInfo.CalcHighlightTodayRightBorderBounds(cell, this));
				DrawHighlightTodayBottomBorder(cache, cell, viewInfo.CalcHighlightTodayBottomBorderBounds(cell, this));
			} finally {
				cache.RestoreClipRelease(clipState);
			}
		}
		protected internal void DrawHighlightTodayLeftBorder(DevExpress.Utils.Drawing.GraphicsCache cache, BorderObjectViewInfo cell, Rectangle borderBounds) {
			Brush brush = cache.GetSolidBrush(cell.TodayHighlightBorderColor);
			if (SupportLeftHighlightTodayBorder)
				cache.FillRectangle(brush, borderBounds);
		}
		protected internal void DrawHighlightTodayTopBorder(DevExpress.Utils.Drawing.GraphicsCache cache, BorderObjectViewInfo cell, Rectangle borderBounds) {
			Brush brush = cache.GetSolidBrush(cell.TodayHighlightBorderColor);
			if (SupportTopHighlightTodayBorder)
				cache.FillRectangle(brush, borderBounds);
		}
		protected internal void DrawHighlightTodayRightBorder(DevExpress.Utils.Drawing.GraphicsCache cache, BorderObjectViewInfo cell, Rectangle borderBounds) {
			Brush brush = cache.GetSolidBrush(cell.TodayHighlightBorderColor);
			if (SupportRightHighlightTodayBorder)
				cache.FillRectangle(brush, borderBounds);
		}
		protected internal void DrawHighlightTodayBottomBorder(DevExpress.Utils.Drawing.GraphicsCache cache, BorderObjectViewInfo cell, Rectangle borderBounds) {
			Brush brush = cache.GetSolidBrush(cell.TodayHighlightBorderColor);
			if (SupportBottomHighlightTodayBorder)
				cache.FillRectangle(brush, borderBounds);
		}
		/// <summary>
		/// Fills the whole cell with the today color only when the cell may highlight today and
		/// both overridable permissions allow it. excludeRect, empty by default, is cut out of the
		/// clip so that area is not filled.
		/// </summary>
		protected internal virtual void DrawCellAdornerBackgroundCore(GraphicsCache cache, BorderObjectViewInfo cell, System.Drawing.Rectangle excludeRect = default(System.Drawing.Rectangle)) {
			if (cell.CanHighlightToday && cell.AllowDrawHighlightTodayBackground && cell.AllowDrawBackgroundBelowHighlightToday) {
				DevExpress.Utils.Drawing.GraphicsClipState clipState = cache.SaveAndSetClip(cell.Bounds, true);
				try {
					cache.ClipInfo.ExcludeClip(excludeRect);
					cache.FillRectangle(cell.TodayHighlightColor, cell.Bounds);
				} finally {
					cache.RestoreClipRelease(clipState);
				}
			}
		}
	}
}
