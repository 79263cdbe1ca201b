// Stand-in for DevExpress.Utils (outside assembly): text laid out from calculation arguments (HTML
// markup is measured and drawn as its plain text), a throwaway graphics for measuring, and SVG images
// drawn as their outline (no SVG renderer here).
using System;
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Svg;
namespace DevExpress.Utils.Text {
	public class StringCalculateArgs {
		public StringCalculateArgs(GraphicsCache cache, AppearanceObject appearance, string text, Rectangle bounds, object context) {
			Cache = cache;
			Appearance = appearance;
			Text = text ?? string.Empty;
			Bounds = bounds;
		}
		public GraphicsCache Cache { get; private set; }
		public AppearanceObject Appearance { get; private set; }
		public string Text { get; private set; }
		public Rectangle Bounds { get; private set; }
		public bool AllowPartiallyVisibleRows { get; set; }
		public bool RoundTextHeight { get; set; }
	}
	public static class StringPainterCalculateArgsExtensions {
		/// <summary>The text of the args measured in their appearance within their bounds.</summary>
		public static StringInfo Calculate(this StringPainter painter, StringCalculateArgs args) {
			return painter.Calculate(args.Cache, args.Appearance, args.Text, args.Bounds);
		}
	}
}
namespace DevExpress.Utils.Drawing {
	/// <summary>A graphics to measure with when none is being painted on.</summary>
	public class GraphicsInfo {
		Bitmap bitmap;
		Graphics graphics;
		public GraphicsCache Cache { get; private set; }
		/// <summary>The graphics measured on while one is added; null otherwise.</summary>
		public Graphics Graphics { get { return Cache != null ? Cache.Graphics : null; } }
		public void AddGraphics(Graphics g, DevExpress.Utils.DPI.ScaleHelper scaleDPI) {
			if (g == null) {
				bitmap = new Bitmap(1, 1);
				g = graphics = Graphics.FromImage(bitmap);
			}
			Cache = new GraphicsCache(g, scaleDPI);
		}
		public void ReleaseGraphics() {
			Cache = null;
			if (graphics != null)
				graphics.Dispose();
			if (bitmap != null)
				bitmap.Dispose();
			graphics = null;
			bitmap = null;
		}
	}
	public static class SvgImageGraphicsCacheExtensions {
		/// <summary>Without an SVG renderer the image shows as its outline.</summary>
		public static void DrawSvgImage(this GraphicsCache cache, SvgImage image, Rectangle bounds, SvgPalette palette) {
			if (image == null || bounds.Width <= 0 || bounds.Height <= 0)
				return;
			cache.Graphics.DrawRectangle(SystemPens.ControlDark, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
		}
	}
}
