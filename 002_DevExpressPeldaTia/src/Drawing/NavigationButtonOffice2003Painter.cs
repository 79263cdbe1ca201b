/*
 * Paints navigation button borders in the Office 2003 style as solid fills, filling each side's
 * bounds with the border brush of the button's current appearance. Border widths are the base
 * painter's 1 pixel per side.
 */
using System.Drawing;
using DevExpress.Utils;
using DevExpress.LookAndFeel;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia.Drawing {
	public class NavigationButtonOffice2003Painter : NavigationButtonPainter {
		public NavigationButtonOffice2003Painter(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		protected override void DrawLeftBorder(DevExpress.Utils.Drawing.GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			// The cast requires the view info to be a NavigationButton, and the same holds for all
			// four sides. The brush reflects the appearance that UpdateAppearance combined before
			// drawing.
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
	}
}
