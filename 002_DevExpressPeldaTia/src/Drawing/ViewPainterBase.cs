/*
 * Base of the view painters. The right-to-left flag is fixed at construction, and from it the
 * rotation angle for vertical header captions and the coordinate converter. Every skin element
 * info it returns carries that same direction. Static helpers shift a cache's drawing origin and
 * paint into a new 32-bit ARGB bitmap.
 */
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Drawing.Helpers;
using DevExpress.Utils.DPI;
using DevExpress.PeldaTia.Native;
using DevExpress.Skins;
using DevExpress.LookAndFeel;
using System;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using DevExpress.PeldaTia;
using System.Linq;
using System.Drawing.Imaging;
namespace DevExpress.PeldaTia.Drawing {
	public abstract class ViewPainterBase {
		readonly bool isRightToLeft;
		readonly int verticalHeaderCaptionRotatedAngle;
		readonly SchedulerCoordConverter coordConverter;
		ScaleHelper scaleDPI;
		public static void TranslateTransform(GraphicsCache cache, int dx, int dy) {
			// The matrix is reset first, so dx and dy are measured from the untransformed origin
			// rather than added to an earlier translation. The clipper's maximum bounds are then
			// moved by the same offset.
			cache.ResetMatrix();
			cache.Paint.TranslateTransform(cache.Graphics, dx, dy, MatrixOrder.Prepend);
			IntersectClipper.OffsetMaximumBounds(cache, dx, dy);
		}
		internal static Bitmap DrawToBitmap(Size bitmapSize, Rectangle availableBounds, Utils.DPI.ScaleHelper scaleDPI, Action<GraphicsCache> paint) {
			int width = bitmapSize.Width;
			int height = bitmapSize.Height;
			// Only the extremes int.MaxValue and int.MinValue are replaced by 1, in each dimension
			// separately; for example, a size of (int.MaxValue, 20) yields a 1×20 bitmap. Other
			// sizes pass through unchanged.
			if(width == int.MaxValue || width == int.MinValue)
				width = 1;
			if(height == int.MaxValue || height == int.MinValue)
				height = 1;
			Bitmap backBitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
			// The Graphics and the cache are disposed as soon as paint returns, while the bitmap
			// itself is returned to the caller, who then owns it.
			using(Graphics gr = Graphics.FromImage(backBitmap)) {
				using(GraphicsCache cache = new GraphicsCache(gr, scaleDPI)) {
					paint(cache);
				}
			}
			return backBitmap;
		}
		protected ViewPainterBase(bool isRightToLeft) {
			this.isRightToLeft = isRightToLeft;
			// Captions of vertical headers are turned 90 degrees in right-to-left layouts and 270
			// degrees otherwise.
			this.verticalHeaderCaptionRotatedAngle = isRightToLeft ? 90 : 270;
			this.coordConverter = SchedulerCoordConverter.CreateCoordConverter(isRightToLeft);
		}
		internal bool IsRightToLeft { get { return isRightToLeft; } }
		internal SchedulerCoordConverter CoordConverter { get { return coordConverter; } }
		/// <summary>
		/// Falls back to ScaleHelper.NoScale while no scale has been set or after it is set to
		/// null.
		/// </summary>
		internal ScaleHelper ScaleDPI { get { return scaleDPI != null ? scaleDPI : ScaleHelper.NoScale; } set { scaleDPI = value; } }
		protected int VerticalHeaderCaptionRotatedAngle { get { return verticalHeaderCaptionRotatedAngle; } }
		public virtual void Initialize() {
		}
		#region GetSkinElementInfo
		protected internal SkinElementInfo GetSkinElementInfo(UserLookAndFeel lookAndFeel, string skinElementName, Rectangle bounds) {
			SkinElementInfo elementInfo = SkinPainterHelper.UpdateObjectInfoArgs(lookAndFeel, skinElementName, bounds);
			// When the helper finds nothing, null is returned as is and no direction is set.
			if(elementInfo == null)
				return null;
			elementInfo.RightToLeft = isRightToLeft;
			return elementInfo;
		}
		protected internal SkinElementInfo GetSkinElementInfo(UserLookAndFeel lookAndFeel, string skinElementName, string reserveSkinElementName, Rectangle bounds) {
			// The reserve name is looked up only when the first name yields no element. Unlike the
			// overloads that go through UpdateObjectInfoArgs, this one always creates and returns
			// an info object.
			SkinElement skinElement = GetSkinElement(lookAndFeel, skinElementName);
			if(skinElement == null)
				skinElement = GetSkinElement(lookAndFeel, reserveSkinElementName);
			SkinElementInfo elementInfo = new SkinElementInfo(skinElement, bounds);
			elementInfo.RightToLeft = isRightToLeft;
			return elementInfo;
		}
		protected internal SkinElementInfo GetSkinElementInfo(UserLookAndFeel lookAndFeel, string skinElementName, Rectangle bounds, Color color) {
			SkinElementInfo elementInfo = SkinPainterHelper.UpdateObjectInfoArgs(lookAndFeel, skinElementName, bounds, color);
			if(elementInfo == null)
				return null;
			elementInfo.RightToLeft = isRightToLeft;
			return elementInfo;
		}
		protected internal SkinElement GetSkinElement(UserLookAndFeel lookAndFeel, string skinElementName) {
			return SkinPainterHelper.GetSkinElement(lookAndFeel, skinElementName);
		}
		protected SkinElementInfo GetSkinElementInfo(SkinElement skinElement, Rectangle bounds) {
			SkinElementInfo result = new SkinElementInfo(skinElement, bounds);
			result.RightToLeft = IsRightToLeft;
			return result;
		}
		/// <summary>
		/// This overload and the next one pass Rectangle.Empty as the bounds, for callers that need
		/// only the element's settings and not its placement.
		/// </summary>
		protected internal SkinElementInfo GetSkinElementInfo(UserLookAndFeel lookAndFeel, string skinElementName) {
			return GetSkinElementInfo(lookAndFeel, skinElementName, Rectangle.Empty);
		}
		protected internal SkinElementInfo GetSkinElementInfo(UserLookAndFeel lookAndFeel, string skinElementName, string reserveSkinElementName) {
			return GetSkinElementInfo(lookAndFeel, skinElementName, reserveSkinElementName, Rectangle.Empty);
		}
		protected SkinPaddingEdges GetSkinContentPaddings(UserLookAndFeel lookAndFeel, string skinElementName, Utils.DPI.ScaleHelper scaleDpi) {
			SkinPaddingEdges edges = SkinPainterHelper.GetSkinPaddings(lookAndFeel, skinElementName, scaleDpi);
			// The skin's paddings are mirrored for right-to-left layouts through GetRightToLeft; a
			// null from the helper stays null.
			return edges != null ? edges.GetRightToLeft(isRightToLeft) : null;
		}
		#endregion
	}
}
