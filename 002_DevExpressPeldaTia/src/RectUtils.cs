/*
 * Each helper returns a new Rectangle and leaves its argument unchanged, because Rectangle is a
 * struct passed by value. The Expand methods are the matching Cut methods with the amount negated.
 * No helper clamps its result to the input bounds.
 */
using System;
using System.Drawing;

namespace DevExpress.PeldaTia {
	#region RectUtils
	/// <summary>
	/// Rectangle arithmetic of the layout calculators and painters: strips cut from a side, sides
	/// of a given thickness, growing to a side, and even splits into rows or columns.
	/// </summary>
	public static class RectUtils {
		/// <summary>
		/// right and bottom are edge coordinates, not sizes: (2, 3, 10, 8) gives width 8 and height
		/// 5.
		/// </summary>
		public static Rectangle CreateRectangle(int left, int top, int right, int bottom) {
			return Rectangle.FromLTRB(left, top, right, bottom);
		}
		public static Rectangle CreateRectangle(Point leftTop, Point rightBottom) {
			return Rectangle.FromLTRB(leftTop.X, leftTop.Y, rightBottom.X, rightBottom.Y);
		}
		/// <summary>
		/// The width is not clamped. Cutting 15 from a rectangle spanning X 0 to 10 gives Left 15
		/// and Right 10, which is a width of -5.
		/// </summary>
		public static Rectangle CutFromLeft(Rectangle bounds, int width) {
			return Rectangle.FromLTRB(bounds.Left + width, bounds.Top, bounds.Right, bounds.Bottom);
		}
		public static Rectangle CutFromRight(Rectangle bounds, int width) {
			return Rectangle.FromLTRB(bounds.Left, bounds.Top, bounds.Right - width, bounds.Bottom);
		}
		public static Rectangle CutFromTop(Rectangle bounds, int height) {
			return Rectangle.FromLTRB(bounds.Left, bounds.Top + height, bounds.Right, bounds.Bottom);
		}
		public static Rectangle CutFromBottom(Rectangle bounds, int height) {
			return Rectangle.FromLTRB(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom - height);
		}
		/// <summary>
		/// The Left edge moves by -width: X 10 and width 20, expanded by 5, become X 5 and width
		/// 25.
		/// </summary>
		public static Rectangle ExpandToLeft(Rectangle bounds, int width) {
			return CutFromLeft(bounds, -width);
		}
		public static Rectangle ExpandToRight(Rectangle bounds, int width) {
			return CutFromRight(bounds, -width);
		}
		public static Rectangle ExpandToTop(Rectangle bounds, int height) {
			return CutFromTop(bounds, -height);
		}
		public static Rectangle ExpandToBottom(Rectangle bounds, int height) {
			return CutFromBottom(bounds, -height);
		}
		/// <summary>
		/// The strip keeps the requested thickness even when it is larger than bounds.
		/// </summary>
		public static Rectangle GetLeftSideRect(Rectangle bounds, int width) {
			return new Rectangle(bounds.Left, bounds.Top, width, bounds.Height);
		}
		public static Rectangle GetRightSideRect(Rectangle bounds, int width) {
			return new Rectangle(bounds.Right - width, bounds.Top, width, bounds.Height);
		}
		public static Rectangle GetTopSideRect(Rectangle bounds, int height) {
			return new Rectangle(bounds.Left, bounds.Top, bounds.Width, height);
		}
		public static Rectangle GetBottomSideRect(Rectangle bounds, int height) {
			return new Rectangle(bounds.Left, bounds.Bottom - height, bounds.Width, height);
		}
		/// <summary>
		/// Integer division rounds halves down for positive sizes: Left 0 and width 5 give X 2.
		/// </summary>
		public static Point CalcMiddleCenterPoint(Rectangle bounds) {
			return new Point(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
		}
		/// <summary>The union, where an empty rectangle adds nothing.</summary>
		public static Rectangle UnionNonEmpty(Rectangle first, Rectangle second) {
			// IsEmpty holds only when X, Y, Width and Height are all zero. A zero-width rectangle
			// away from the origin is not empty, so it still joins the union.
			if (first.IsEmpty)
				return second;
			if (second.IsEmpty)
				return first;
			return Rectangle.Union(first, second);
		}
		/// <summary>Columns of even width (the last takes the remainder), right to left when asked.</summary>
		public static Rectangle[] SplitHorizontally(Rectangle bounds, int count, bool rightToLeft) {
			// Each edge is Left + Width * i / count, computed in long so the product cannot
			// overflow int. Width 10 split into 3 gives edges 0, 3, 6, 10, so the widths are 3, 3
			// and 4. A count of 0 returns an empty array.
			Rectangle[] result = new Rectangle[count];
			for (int i = 0; i < count; i++) {
				int left = bounds.Left + (int)((long)bounds.Width * i / count);
				int right = bounds.Left + (int)((long)bounds.Width * (i + 1) / count);
				// With rightToLeft, the leftmost column is stored last: for count 3, i = 0 goes to
				// index 2.
				result[rightToLeft ? count - 1 - i : i] = Rectangle.FromLTRB(left, bounds.Top, right, bounds.Bottom);
			}
			return result;
		}
		/// <summary>Rows of even height, top to bottom.</summary>
		public static Rectangle[] SplitVertically(Rectangle bounds, int count) {
			// Uses the same edge formula as SplitHorizontally, so height 11 in 3 rows gives
			// heights 3, 4 and 4.
			Rectangle[] result = new Rectangle[count];
			for (int i = 0; i < count; i++) {
				int top = bounds.Top + (int)((long)bounds.Height * i / count);
				int bottom = bounds.Top + (int)((long)bounds.Height * (i + 1) / count);
				result[i] = Rectangle.FromLTRB(bounds.Left, top, bounds.Right, bottom);
			}
			return result;
		}
	}
	#endregion
}
