/*
 * Renders a brush into a width-by-height bitmap with a one-pixel black frame, either from a
 * UserInterfaceObjectWin's Brush or from a brush passed directly. A null brush leaves the interior
 * unfilled, so only the frame is drawn. The caller owns the returned Bitmap, while the Graphics is
 * released by the using block.
 */
using System.Drawing;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia {
	#region UserInterfaceObjectWinHelper
	public static class UserInterfaceObjectWinHelper {
		public static System.Drawing.Bitmap CreateBitmap(UserInterfaceObjectWin uiObject, int width, int height) {
			return CreateBitmap(uiObject.Brush, width, height);
		}
		internal static System.Drawing.Bitmap CreateBitmap(System.Drawing.Brush brush, int width, int height) {
			System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, width, height);
			System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(rect.Width, rect.Height);
			using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap)) {
				if (brush != null)
					graphics.FillRectangle(brush, rect);
				graphics.FillRectangle(Brushes.Black, RectUtils.GetTopSideRect(rect, 1));
				graphics.FillRectangle(Brushes.Black, RectUtils.GetLeftSideRect(rect, 1));
				graphics.FillRectangle(Brushes.Black, RectUtils.GetRightSideRect(rect, 1));
				graphics.FillRectangle(Brushes.Black, RectUtils.GetBottomSideRect(rect, 1));
			}
			return bitmap;
		}
	}
	#endregion
}
