using System.Drawing;
namespace DevExpress.PeldaTia.Native {
	public static class ColorHelper {
		/// <summary>The brightness of color from 0 (black) to 255 (white), weighted as the eye sees it.</summary>
		public static int ToGrayscale(ref Color color) {
			return (color.R * 299 + color.G * 587 + color.B * 114) / 1000;
		}
		public static Color Invert(ref Color color) {
			return Color.FromArgb(color.A, 255 - color.R, 255 - color.G, 255 - color.B);
		}
	}
}
