// Stands in for DevExpress.Utils (outside assembly): the colour-matrix helpers of ImageColorizer that the
// scheduler's appointment band and status strips use (grayscale, tint to a colour, matrix product), and the
// right-edge rectangle extension. Plain System.Drawing arithmetic.
using System.Drawing;
namespace DevExpress.Utils.Drawing {
	public static partial class ImageColorizer {
		/// <summary>A 5x5 matrix that turns a colour into its luma gray (0.3 R + 0.59 G + 0.11 B), alpha kept.</summary>
		public static float[][] GetGrayscaleMatrix() {
			return new float[][] {
				new float[] { 0.3f, 0.3f, 0.3f, 0, 0 },
				new float[] { 0.59f, 0.59f, 0.59f, 0, 0 },
				new float[] { 0.11f, 0.11f, 0.11f, 0, 0 },
				new float[] { 0, 0, 0, 1, 0 },
				new float[] { 0, 0, 0, 0, 1 }
			};
		}
		/// <summary>
		/// A 5x5 matrix for a gray input: the gray level contrastFactor becomes the colour scaled by
		/// contrastBalance, darker and lighter grays scale in proportion; alpha kept.
		/// </summary>
		public static float[][] GetReplaceColorMatrix(Color color, float contrastFactor, float contrastBalance) {
			float scale = contrastFactor > 0 ? contrastBalance / contrastFactor : contrastBalance;
			return new float[][] {
				new float[] { color.R / 255f * scale, color.G / 255f * scale, color.B / 255f * scale, 0, 0 },
				new float[] { 0, 0, 0, 0, 0 },
				new float[] { 0, 0, 0, 0, 0 },
				new float[] { 0, 0, 0, 1, 0 },
				new float[] { 0, 0, 0, 0, 1 }
			};
		}
		/// <summary>The product a x b: applying the result is applying a, then b.</summary>
		public static float[][] MultiplyMatrices(float[][] a, float[][] b) {
			int size = a.Length;
			float[][] result = new float[size][];
			for (int i = 0; i < size; i++) {
				result[i] = new float[size];
				for (int j = 0; j < size; j++) {
					float sum = 0;
					for (int k = 0; k < size; k++)
						sum += a[i][k] * b[k][j];
					result[i][j] = sum;
				}
			}
			return result;
		}
	}
}
namespace DevExpress.Utils.Extensions {
	public static class RectangleEdgeExtensions {
		/// <summary>The part of the rectangle, width wide, at its right edge.</summary>
		public static Rectangle RightBoundRect(this Rectangle bounds, int width) {
			return new Rectangle(bounds.Right - width, bounds.Y, width, bounds.Height);
		}
	}
}
