/*
 * Paints scheduler header borders and the scroll separator in a flat two-tone style derived from
 * the header caption's back color. Each draw method builds BBrushes from that color and fills
 * one-pixel strips: a Dark strip on the outer edge and a LightLight strip beside it. This matches
 * the reported widths: 2 pixels on the left, top and right, and 1 at the bottom, where only the
 * dark strip is drawn.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.PeldaTia.Native;
using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	#region SchedulerHeaderFlatPainter
	public class SchedulerHeaderFlatPainter : SchedulerHeaderPainter {
		/// <summary>
		/// Matches the two one-pixel strips that DrawSeparator paints.
		/// </summary>
		public override int HeaderSeparatorWidth { get { return 2; } }
		public SchedulerHeaderFlatPainter(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		public override int GetLeftBorderWidth(BorderObjectViewInfo viewInfo) {
			return 2;
		}
		public override int GetRightBorderWidth(BorderObjectViewInfo viewInfo) {
			return 2;
		}
		public override int GetTopBorderWidth(BorderObjectViewInfo viewInfo) {
			return 2;
		}
		public override int GetBottomBorderWidth(BorderObjectViewInfo viewInfo) {
			return 1;
		}
		/// <summary>
		/// The cast means every border call must receive a SchedulerHeader; the dark and light
		/// shades both derive from the caption back color.
		/// </summary>
		protected virtual BBrushes CreateBorderBrushes(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			SchedulerHeader header = (SchedulerHeader) viewInfo;
			return new BBrushes(cache, header.Appearance.HeaderCaption.BackColor);
		}
		protected override void DrawSeparator(GraphicsCache cache, SchedulerHeader header) {
			// The whole separator area is filled with the caption background first, so the two
			// strips sit on it.
			header.Appearance.HeaderCaption.FillRectangle(cache, header.ScrollFullSeparatorBounds);
			BBrushes brushes = CreateBorderBrushes(cache, header);
			Rectangle separator = header.ScrollSeparatorBounds;
			separator.Width = 1;
			cache.FillRectangle(brushes.Dark, separator);
			separator.X++;
			cache.FillRectangle(brushes.LightLight, separator);
		}
		protected override void DrawTopBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			BBrushes brushes = CreateBorderBrushes(cache, viewInfo);
			// The dark strip is the top row; after Y++ the light strip lies directly beneath it.
			Rectangle r = RectUtils.GetTopSideRect(viewInfo.TopBorderBounds, 1);
			cache.FillRectangle(brushes.Dark, r);
			r.Y++;
			cache.FillRectangle(brushes.LightLight, r);
		}
		protected override void DrawBottomBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			BBrushes brushes = CreateBorderBrushes(cache, viewInfo);
			Rectangle r = RectUtils.GetBottomSideRect(viewInfo.BottomBorderBounds, 1);
			cache.FillRectangle(brushes.Dark, r);
		}
		protected override void DrawLeftBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			BBrushes brushes = CreateBorderBrushes(cache, viewInfo);
			Rectangle r = RectUtils.GetLeftSideRect(viewInfo.LeftBorderBounds, 1);
			cache.FillRectangle(brushes.Dark, r);
			r.X++;
			// Inflate(0, -1) trims one pixel from the top and bottom, so the light strip stops
			// short of the corners. Example: Y=10, height 20 becomes Y=11, height 18.
			r.Inflate(0, -1);
			cache.FillRectangle(brushes.LightLight, r);
		}
		protected override void DrawRightBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			BBrushes brushes = CreateBorderBrushes(cache, viewInfo);
			// GetLeftSideRect on the right border bounds picks that border's first column, where
			// the trimmed light strip goes. X++ and Inflate(0, 1) then restore full height for the
			// dark outer strip; for a border at X=100, light is at 100 and dark at 101.
			Rectangle r = RectUtils.GetLeftSideRect(viewInfo.RightBorderBounds, 1);
			r.Inflate(0, -1);
			cache.FillRectangle(brushes.LightLight, r);
			r.X ++;
			r.Inflate(0, 1);
			cache.FillRectangle(brushes.Dark, r);
		}
	}
	#endregion
}
