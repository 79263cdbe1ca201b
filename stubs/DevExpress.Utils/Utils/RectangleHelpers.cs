// Stand-ins for DevExpress.Utils rectangle helpers (outside assembly): strips cut from a side of a rectangle, padding inflation, centring.
using System.Drawing;
using System.Windows.Forms;
namespace DevExpress.Utils {
	public static class RectangleCutExtensions {
		/// <summary>The rectangle less a strip of the width at its left.</summary>
		public static Rectangle CutFromLeft(this Rectangle bounds, int width) {
			return Rectangle.FromLTRB(bounds.Left + width, bounds.Top, bounds.Right, bounds.Bottom);
		}
		/// <summary>The rectangle less a strip of the width at its right.</summary>
		public static Rectangle CutFromRight(this Rectangle bounds, int width) {
			return Rectangle.FromLTRB(bounds.Left, bounds.Top, bounds.Right - width, bounds.Bottom);
		}
	}
}
namespace DevExpress.Utils.Text.Internal {
	public static class RectangleHelper {
		/// <summary>The rectangle grown outward by the padding on each side.</summary>
		public static Rectangle Inflate(Rectangle bounds, Padding padding) {
			return Rectangle.FromLTRB(bounds.Left - padding.Left, bounds.Top - padding.Top, bounds.Right + padding.Right, bounds.Bottom + padding.Bottom);
		}
		/// <summary>A rectangle of the size centred in bounds.</summary>
		public static Rectangle GetCenterBounds(Rectangle bounds, Size size) {
			return new Rectangle(bounds.Left + (bounds.Width - size.Width) / 2, bounds.Top + (bounds.Height - size.Height) / 2, size.Width, size.Height);
		}
	}
}
namespace DevExpress.Utils.Drawing {
	public static class RectangleSideExtensions {
		/// <summary>The strip of the width along the rectangle's left side.</summary>
		public static Rectangle GetLeftSideRect(this Rectangle bounds, int width) { return new Rectangle(bounds.Left, bounds.Top, width, bounds.Height); }
		public static Rectangle GetRightSideRect(this Rectangle bounds, int width) { return new Rectangle(bounds.Right - width, bounds.Top, width, bounds.Height); }
		public static Rectangle GetTopSideRect(this Rectangle bounds, int height) { return new Rectangle(bounds.Left, bounds.Top, bounds.Width, height); }
		public static Rectangle GetBottomSideRect(this Rectangle bounds, int height) { return new Rectangle(bounds.Left, bounds.Bottom - height, bounds.Width, height); }
	}
	public static partial class ImageColorizer {
		/// <summary>A colour matrix that turns the base colour into the given colour (scaling each channel by their ratio).</summary>
		public static System.Drawing.Imaging.ColorMatrix GetReplaceColorMatrix(Color baseColor, Color color) {
			System.Drawing.Imaging.ColorMatrix matrix = new System.Drawing.Imaging.ColorMatrix();
			matrix.Matrix00 = baseColor.R == 0 ? 1 : color.R / (float)baseColor.R;
			matrix.Matrix11 = baseColor.G == 0 ? 1 : color.G / (float)baseColor.G;
			matrix.Matrix22 = baseColor.B == 0 ? 1 : color.B / (float)baseColor.B;
			return matrix;
		}
	}
}
