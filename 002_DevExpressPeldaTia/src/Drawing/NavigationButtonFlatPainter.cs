/*
 * Paints navigation button borders in the flat style as a two-tone frame. The top and left sides
 * are 2 pixels wide, with a dark outer line and a light inner line; the right and bottom sides are
 * 1 pixel of the dark color only. Each draw method builds its brushes from the button's border
 * color through CreateBorderBrushes.
 */
using System.Drawing;
using DevExpress.Utils;
using DevExpress.LookAndFeel;
using System.Drawing.Drawing2D;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia.Drawing {
	public class NavigationButtonFlatPainter : NavigationButtonPainter {
		public NavigationButtonFlatPainter(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		public override int GetLeftBorderWidth(BorderObjectViewInfo viewInfo) {
			return 2;
		}
		public override int GetRightBorderWidth(BorderObjectViewInfo viewInfo) {
			return 1;
		}
		public override int GetTopBorderWidth(BorderObjectViewInfo viewInfo) {
			return 2;
		}
		public override int GetBottomBorderWidth(BorderObjectViewInfo viewInfo) {
			return 1;
		}
		protected override void DrawTopBorder(DevExpress.Utils.Drawing.GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			BBrushes brushes = CreateBorderBrushes(cache, viewInfo);
			Rectangle r = RectUtils.GetTopSideRect(viewInfo.TopBorderBounds, 1);
			cache.FillRectangle(brushes.Dark, r);
			// Shifts the 1-pixel strip down so the light line lies just inside the dark one,
			// filling the second pixel of the 2-pixel top border.
			r.Y++;
			cache.FillRectangle(brushes.LightLight, r);
		}
		protected override void DrawBottomBorder(DevExpress.Utils.Drawing.GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			BBrushes brushes = CreateBorderBrushes(cache, viewInfo);
			Rectangle r = RectUtils.GetBottomSideRect(viewInfo.BottomBorderBounds, 1);
			cache.FillRectangle(brushes.Dark, r);
		}
		protected override void DrawLeftBorder(DevExpress.Utils.Drawing.GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			BBrushes brushes = CreateBorderBrushes(cache, viewInfo);
			Rectangle r = RectUtils.GetLeftSideRect(viewInfo.LeftBorderBounds, 1);
			cache.FillRectangle(brushes.Dark, r);
			r.X++;
			// Shrinks the light strip by one pixel at each end. For left bounds at Y=0 with height
			// 20, it spans Y=1 to Y=18 and stops short of the corners.
			r.Inflate(0, -1);
			cache.FillRectangle(brushes.LightLight, r);
		}
		protected override void DrawRightBorder(DevExpress.Utils.Drawing.GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			BBrushes brushes = CreateBorderBrushes(cache, viewInfo);
			Rectangle r = RectUtils.GetLeftSideRect(viewInfo.RightBorderBounds, 1);
			cache.FillRectangle(brushes.Dark, r);
		}
		protected virtual BBrushes CreateBorderBrushes(DevExpress.Utils.Drawing.GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			// The cast requires the view info to be a NavigationButton; any other type throws
			// InvalidCastException.
			NavigationButton button = (NavigationButton)viewInfo;
			return new BBrushes(cache, button.Appearance.BorderColor);
		}
	}
}
