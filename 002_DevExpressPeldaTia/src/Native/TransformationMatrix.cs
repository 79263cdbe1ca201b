/*
 * An immutable 2D affine matrix held as a, b, c, d, e, f, which maps a point by x' = x*a + y*c + e
 * and y' = x*b + y*d + f. The static Translate, Scale, Rotate and Multiply methods never change
 * their input and always return a new matrix. The instance methods map points and rectangles,
 * rounding results to integers.
 */
using System;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Internal;
namespace DevExpress.PeldaTia.Native {
	#region TransformationMatrix
	public class TransformationMatrix {
		public static TransformationMatrix Translate(TransformationMatrix matrix, double translateX, double translateY) {
			// Translation only adds to e and f, so it is applied after the matrix's existing
			// mapping.
			return new TransformationMatrix(matrix.a, matrix.b, matrix.c, matrix.d, matrix.e + translateX, matrix.f + translateY);
		}
		public static TransformationMatrix Scale(TransformationMatrix matrix, double scaleX, double scaleY) {
			// The first column a, c, e is multiplied by scaleX and the second b, d, f by scaleY,
			// which scales after the existing mapping. For example, a pure translation of (5, 1)
			// scaled by (2, 3) becomes a translation of (10, 3).
			return new TransformationMatrix(matrix.a * scaleX, matrix.b * scaleY, matrix.c * scaleX, matrix.d * scaleY, matrix.e * scaleX, matrix.f * scaleY);
		}
		public static TransformationMatrix Multiply(TransformationMatrix matrix1, TransformationMatrix matrix2) {
			double a1 = matrix1.a;
			double b1 = matrix1.b;
			double c1 = matrix1.c;
			double d1 = matrix1.d;
			double e1 = matrix1.e;
			double f1 = matrix1.f;
			double a2 = matrix2.a;
			double b2 = matrix2.b;
			double c2 = matrix2.c;
			double d2 = matrix2.d;
			// In this row-vector form, matrix1 is applied first and matrix2 second. The
			// translation of matrix1 passes through the linear part of matrix2 before matrix2's
			// own e and f are added.
			return new TransformationMatrix(a1 * a2 + b1 * c2, a1 * b2 + b1 * d2,
				c1 * a2 + d1 * c2, c1 * b2 + d1 * d2,
				e1 * a2 + f1 * c2 + matrix2.e, e1 * b2 + f1 * d2 + matrix2.f);
		}
		public static TransformationMatrix Rotate(TransformationMatrix matrix, double degree) {
			// Dividing by 180/π converts degrees to radians. At 90 degrees, cos is 0 and sin is 1,
			// so point (1, 0) maps to (0, 1).
			double radian = degree / 57.29577951308232;
			double sin = Math.Sin(radian);
			double cos = Math.Cos(radian);
			return Multiply(matrix, new TransformationMatrix(cos, sin, -sin, cos, 0.0, 0.0));
		}
		readonly double a;
		readonly double b;
		readonly double c;
		readonly double d;
		readonly double e;
		readonly double f;
		public TransformationMatrix(double a, double b, double c, double d, double e, double f) {
			this.a = a;
			this.b = b;
			this.c = c;
			this.d = d;
			this.e = e;
			this.f = f;
		}
		/// <summary>
		/// Identity matrix: every point maps to itself.
		/// </summary>
		public TransformationMatrix() : this(1, 0, 0, 1, 0, 0) {
		}
		public Point Transform(int x, int y) {
			// Convert.ToInt32 rounds to the nearest integer and sends halves to the even one, so
			// 2.5 becomes 2 and 3.5 becomes 4.
			return new Point(Convert.ToInt32(x * a + y * c + e), Convert.ToInt32(x * b + y * d + f));
		}
		public Point Transform(Point point) {
			return Transform(point.X, point.Y);
		}
		public TransformationMatrix Clone() {
			return new TransformationMatrix(this.a, this.b, this.c, this.d, this.e, this.f);
		}
		internal bool Equals(TransformationMatrix matrix) {
			// Compares all six doubles exactly, so matrices that differ only by rounding compare
			// unequal.
			return matrix.a == this.a && matrix.b == this.b && matrix.c == this.c && matrix.d == this.d && matrix.e == this.e && matrix.f == this.f;
		}
		/// <summary>
		/// Overwrites each element of the caller's array in place instead of returning a new array.
		/// </summary>
		public void TransformPoints(Point[] points) {
			int count = points.Length;
			for (int i = 0; i < count; i++) {
				points[i] = Transform(points[i]);
			}
		}
		public Rectangle Transform(Rectangle rectangle) {
			// Only the top-left and bottom-right corners are mapped, and RectUtils.CreateRectangle
			// builds the result from those two points.
			Point pointLeftTop = Transform(rectangle.Left, rectangle.Top);
			Point pointRightBottom = Transform(rectangle.Right, rectangle.Bottom);
			return RectUtils.CreateRectangle(pointLeftTop, pointRightBottom);
		}
	}
	#endregion
}
