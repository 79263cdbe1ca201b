/*
 * Maps coordinates for left-to-right or right-to-left layout. The factory picks either an identity
 * converter or a mirroring one. The shared helpers route points, point and rectangle arrays, and
 * item layouts through the two abstract Transform overloads, so a subclass defines only those.
 */
using System.Drawing;
using DevExpress.PeldaTia.Drawing;
namespace DevExpress.PeldaTia.Native {
	#region SchedulerCoordConverter
	public abstract class SchedulerCoordConverter {
		public abstract Point Transform(Rectangle ownerBounds, int x, int y);
		public abstract Rectangle Transform(Rectangle ownerBounds, Rectangle rectangle);
		public static SchedulerCoordConverter CreateCoordConverter(bool isRightToLeft) {
			if (isRightToLeft)
				return new SchedulerCoordConverterToRTL();
			else
				return new SchedulerCoordConverterToLTR();
		}
		public ViewInfoItemLayout Transform(ViewInfoItemLayout itemLayout, Rectangle availableBounds) {
			// Both item bounds and available bounds are mirrored within availableBounds, and the
			// clipping flag is carried over unchanged.
			Rectangle itemBounds = Transform(availableBounds, itemLayout.ItemBounds);
			Rectangle layoutAvailableBounds = Transform(availableBounds, itemLayout.AvailableBounds);
			return new ViewInfoItemLayout(itemBounds, layoutAvailableBounds, itemLayout.WasClipped);
		}
		public Point Transform(Rectangle ownerBounds, Point point) {
			return Transform(ownerBounds, point.X, point.Y);
		}
		/// <summary>
		/// Each element is replaced in place, so the caller's array holds the result and nothing is
		/// returned.
		/// </summary>
		public void TransformPoints(Rectangle ownerBounds, Point[] points) {
			int count = points.Length;
			for (int i = 0; i < count; i++)
				points[i] = Transform(ownerBounds, points[i]);
		}
		public void TransformRectangles(Rectangle ownerBounds, Rectangle[] rectangles) {
			int count = rectangles.Length;
			for (int i = 0; i < count; i++)
				rectangles[i] = Transform(ownerBounds, rectangles[i]);
		}
	}
	#endregion
	#region SchedulerCoordConverterToLTR
	public class SchedulerCoordConverterToLTR : SchedulerCoordConverter {
		public override Point Transform(Rectangle ownerBounds, int x, int y) {
			// The identity case returns coordinates unchanged, ignoring the owner bounds.
			return new Point(x, y);
		}
		public override Rectangle Transform(Rectangle ownerBounds, Rectangle rectangle) {
			return rectangle;
		}
	}
	#endregion
	#region SchedulerCoordConverterToRTL
	public class SchedulerCoordConverterToRTL : SchedulerCoordConverter {
		static int CalculateSize(Rectangle ownerBounds) {
			// Positions are reflected about Left plus Right. With owner Left 10 and Right 110, x
			// 20 maps to 100.
			return ownerBounds.Right + ownerBounds.Left;
		}
		public override Point Transform(Rectangle ownerBounds, int x, int y) {
			return new Point(CalculateSize(ownerBounds) - x, y);
		}
		public override Rectangle Transform(Rectangle ownerBounds, Rectangle rectangle) {
			// Only X changes. A rectangle at X 20 with width 30 in owner 10..110 moves to X 70,
			// spanning 70..100, the same distance from the right edge as it had from the left.
			// Applying it twice restores the original, and since Rectangle is a struct the
			// caller's value is untouched.
			rectangle.X = CalculateSize(ownerBounds) - rectangle.Right;
			return rectangle;
		}
	}
	#endregion
}
