/*
 * Paints scheduler navigation buttons with the XP theme's tab part, with no borders. The theme is
 * drawn into an off-screen bitmap whose width and height are swapped, the bitmap is turned a
 * quarter turn, and the result is copied to the button's location. All four border widths are zero
 * and the border draws do nothing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.WXPaint;

namespace DevExpress.PeldaTia.Drawing {
	#region NavigationButtonWindowsXPPainter
	public class NavigationButtonWindowsXPPainter : NavigationButtonPainter {
		/// <summary>
		/// The same args object is reused for every button, and DrawBackground overwrites its
		/// Bounds and StateId before each render.
		/// </summary>
		WXPPainterArgs drawArgs = new WXPPainterArgs("tab", 1, 1);
		protected WXPPainterArgs DrawArgs { get { return drawArgs; } }
		public NavigationButtonWindowsXPPainter(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		public override int GetLeftBorderWidth(BorderObjectViewInfo viewInfo) {
			return 0;
		}
		public override int GetRightBorderWidth(BorderObjectViewInfo viewInfo) {
			return 0;
		}
		public override int GetTopBorderWidth(BorderObjectViewInfo viewInfo) {
			return 0;
		}
		public override int GetBottomBorderWidth(BorderObjectViewInfo viewInfo) {
			return 0;
		}
		protected override void DrawBackground(GraphicsCache cache, NavigationButton button) {
			DrawArgs.Bounds = new Rectangle(0, 0, button.Bounds.Height, button.Bounds.Width);
			DrawArgs.ThemeHandle = IntPtr.Zero;
			// Enabled buttons get state 2 when hot-tracked and 1 otherwise; disabled buttons get
			// 4.
			if (button.Enabled)
				DrawArgs.StateId = button.HotTracked ? 2 : 1;
			else
				DrawArgs.StateId = 4;
			Rectangle oldBounds = DrawArgs.Bounds;
			try {
				using (Bitmap bitmap = CreateBackgroundBitmap(button)) {
					// Next buttons turn 270 degrees and the others 90, so the Height×Width bitmap
					// becomes Width×Height. For example, a 60-wide, 20-high button renders as
					// 20×60 and is turned back to 60×20.
					RotateFlipType flipType = button is NavigationButtonNext ? RotateFlipType.Rotate270FlipNone : RotateFlipType.Rotate90FlipNone;
					bitmap.RotateFlip(flipType);
					cache.DrawImage(bitmap, button.Bounds.Location);
				}
			}
			finally {
				DrawArgs.Bounds = oldBounds;
			}
		}
		/// <summary>
		/// The caller owns and disposes the returned bitmap. DrawArgs.Bounds must already match its
		/// swapped size, because the theme is drawn into those bounds.
		/// </summary>
		protected internal virtual Bitmap CreateBackgroundBitmap(NavigationButton button) {
			Bitmap result = new Bitmap(button.Bounds.Height, button.Bounds.Width);
			using (Graphics g = Graphics.FromImage(result)) {
				WXPPainter.Default.DrawTheme(DrawArgs, g, null);
			}
			return result;
		}
		protected override void DrawLeftBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
		}
		protected override void DrawTopBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
		}
		protected override void DrawRightBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
		}
		protected override void DrawBottomBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
		}
	}
	#endregion
}
