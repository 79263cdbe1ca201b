/*
 * Paints navigation button borders in the ultra-flat style by filling each side's bounds with the
 * border brush of the button's current appearance, one solid color per side. Widths are the base
 * painter's 1 pixel per side, so the frame is a thin single-color outline.
 */
using System.Drawing;
using DevExpress.Utils;
using DevExpress.LookAndFeel;
using System.Drawing.Drawing2D;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.Utils.Text;

namespace DevExpress.PeldaTia.Drawing {
	public class NavigationButtonUltraFlatPainter : NavigationButtonPainter {
		public NavigationButtonUltraFlatPainter(bool isRightToLeft) : base(isRightToLeft) {
		}
		#region Borders
		protected override void DrawLeftBorder(DevExpress.Utils.Drawing.GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			// The cast requires the view info to be a NavigationButton; a different type throws
			// InvalidCastException, and the same holds for the other three sides.
			AppearanceObject appearance = ((NavigationButton)viewInfo).Appearance;
			Brush brush = appearance.GetBorderBrush(cache);
			cache.FillRectangle(brush, viewInfo.LeftBorderBounds);
		}
		protected override void DrawTopBorder(DevExpress.Utils.Drawing.GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			AppearanceObject appearance = ((NavigationButton)viewInfo).Appearance;
			Brush brush = appearance.GetBorderBrush(cache);
			cache.FillRectangle(brush, viewInfo.TopBorderBounds);
		}
		protected override void DrawRightBorder(DevExpress.Utils.Drawing.GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			AppearanceObject appearance = ((NavigationButton)viewInfo).Appearance;
			Brush brush = appearance.GetBorderBrush(cache);
			cache.FillRectangle(brush, viewInfo.RightBorderBounds);
		}
		protected override void DrawBottomBorder(DevExpress.Utils.Drawing.GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			AppearanceObject appearance = ((NavigationButton)viewInfo).Appearance;
			Brush brush = appearance.GetBorderBrush(cache);
			cache.FillRectangle(brush, viewInfo.BottomBorderBounds);
		}
		#endregion
	}
}
