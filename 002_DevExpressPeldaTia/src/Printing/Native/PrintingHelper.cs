using System.Drawing;
namespace DevExpress.PeldaTia.Printing.Native {
	/// <summary>Geometry the printing bricks share.</summary>
	public static class PrintingHelper {
		/// <summary>The smallest rectangle that holds all the points (empty for none).</summary>
		public static RectangleF GetPointBounds(Point[] points) {
			if (points == null || points.Length == 0)
				return RectangleF.Empty;
			int left = points[0].X, top = points[0].Y, right = left, bottom = top;
			foreach (Point point in points) {
				left = System.Math.Min(left, point.X);
				top = System.Math.Min(top, point.Y);
				right = System.Math.Max(right, point.X);
				bottom = System.Math.Max(bottom, point.Y);
			}
			return RectangleF.FromLTRB(left, top, right, bottom);
		}
	}
}
