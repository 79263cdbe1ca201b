// Stand-in for DevExpress.Utils.Text StringPainter/StringInfo (outside assembly): a text measured in an appearance within bounds, drawn with System.Drawing.
using System;
using System.Drawing;
using DevExpress.Utils.Drawing;
namespace DevExpress.Utils.Text {
	/// <summary>A text laid out in an appearance: the bounds it was given and the bounds it takes.</summary>
	public class StringInfoBase {
		public Rectangle Bounds { get; set; }
	}
	public class StringInfo : StringInfoBase {
		public string Text { get; set; }
		public Rectangle OriginalBounds { get; set; }
		public Font Font { get; set; }
		public Color ForeColor { get; set; }
		public StringFormat Format { get; set; }
		public void UpdateAppearanceColors(AppearanceObject appearance) {
			ForeColor = appearance.GetForeColor();
		}
	}
	public class StringPainter {
		public static readonly StringPainter Default = new StringPainter();
		/// <summary>The text measured in the appearance within bounds (its width, when it wraps).</summary>
		public StringInfo Calculate(GraphicsCache cache, AppearanceObject appearance, string text, Rectangle bounds) {
			StringInfo info = new StringInfo { Text = text ?? String.Empty, OriginalBounds = bounds, Font = appearance.GetFont(), Format = appearance.GetStringFormat() };
			info.UpdateAppearanceColors(appearance);
			Size size = appearance.CalcTextSizeInt(cache, info.Text, bounds.Width);
			info.Bounds = new Rectangle(bounds.Location, new Size(Math.Min(size.Width, Math.Max(bounds.Width, 0)), Math.Min(size.Height, Math.Max(bounds.Height, 0))));
			return info;
		}
		/// <summary>The text measured in the appearance, wrapped at maxWidth.</summary>
		public StringInfo Calculate(GraphicsCache cache, AppearanceObject appearance, string text, int maxWidth) {
			Size size = appearance.CalcTextSizeInt(cache, text, maxWidth == int.MaxValue ? 0 : maxWidth);
			StringInfo info = new StringInfo { Text = text ?? String.Empty, Font = appearance.GetFont(), Format = appearance.GetStringFormat(), Bounds = new Rectangle(Point.Empty, size) };
			info.OriginalBounds = info.Bounds;
			info.UpdateAppearanceColors(appearance);
			return info;
		}
		public void DrawString(GraphicsCache cache, StringInfo info) {
			if (info == null || String.IsNullOrEmpty(info.Text))
				return;
			Color color = info.ForeColor.IsEmpty ? SystemColors.ControlText : info.ForeColor;
			cache.DrawString(info.Text, info.Font, cache.GetSolidBrush(color), info.OriginalBounds, info.Format);
		}
		public void DrawString(GraphicsCache cache, AppearanceObject appearance, string text, Rectangle bounds) {
			appearance.DrawString(cache, text, bounds);
		}
	}
}
namespace DevExpress.Skins {
	/// <summary>The border of a skin element: the widths of its thin lines and the colour of each side.</summary>
	public class SkinBorder {
		public SkinPaddingEdges Thin { get; set; } = new SkinPaddingEdges();
		public bool HasThin { get { return Thin != null && (Thin.Width > 0 || Thin.Height > 0); } }
		public Color Left { get; set; }
		public Color Top { get; set; }
		public Color Right { get; set; }
		public Color Bottom { get; set; }
		public Color GetBottom() { return Bottom; }
	}
}
namespace DevExpress.Utils.Text {
	public static class MathUtils {
		/// <summary>The size as wide as the wider and as high as the higher of the two.</summary>
		public static Size Max(Size a, Size b) {
			return new Size(Math.Max(a.Width, b.Width), Math.Max(a.Height, b.Height));
		}
	}
}
