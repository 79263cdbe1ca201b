/*
 * Slides the previous and current snapshots vertically inside ScrollBounds by ScrollDelta pixels.
 * The sign of the delta sets the direction. The full previous image can optionally be painted
 * underneath first.
 */
namespace DevExpress.PeldaTia.Native {
    using System.Drawing;
    using System.Drawing.Imaging;
    using DevExpress.Utils.Drawing;
	using DevExpress.PeldaTia;

	#region VerticalScrollEffect
	public class VerticalScrollEffect : SchedulerAnimationEffect {
		Rectangle scrollBounds;
		int scrollDelta;
		bool paintBackground = true;
		public VerticalScrollEffect(SchedulerControl control, SchedulerAnimationInfo prevAnimationInfo, SchedulerAnimationInfo currentAnimationInfo)
			: base(control, prevAnimationInfo, currentAnimationInfo) {
		}
		#region Properties
		public bool PaintBackground { get { return paintBackground; } set { paintBackground = value; } }
		public Rectangle ScrollBounds { get { return scrollBounds; } set { scrollBounds = value; } }
		public int ScrollDelta { get { return scrollDelta; } set { scrollDelta = value; } }
		/// <summary>
		/// A negative delta makes new content enter from the bottom while the old content moves up;
		/// a positive delta does the reverse.
		/// </summary>
		bool RightToLeft { get { return ScrollDelta < 0; } }
		#endregion
		public override void OnPaint(GraphicsCache cache, float t) {
			int deltaY = System.Math.Abs(ScrollDelta);
			float A = -deltaY;
			float B = deltaY - A;
			// With d = |delta|, A = -d and B = 2d give an ease-out offset 2d·t − d·t². For d =
			// 100, t = 0.5 gives 100 − 25 = 75, and t = 1 gives 100.
			int newHeight = (int)System.Math.Round(B * t + A * t * t);
			// Repaints the whole previous frame so that areas outside ScrollBounds still show
			// content.
			if (PaintBackground)
				DrawImage(cache, PrevAnimationInfo.BitmapInfo);
			// The old image is drawn from rows shifted down by newHeight at the top, so it appears
			// to move up. The new strip is taken from Bottom − d and placed at the bottom, growing
			// upward.
			if (RightToLeft) {
				Rectangle prevImageBounds = scrollBounds;
				prevImageBounds.Height -= newHeight;
				prevImageBounds.Y += newHeight;
				DrawImage(cache, PrevAnimationInfo.BitmapInfo, scrollBounds.Left, scrollBounds.Top, prevImageBounds);
				Rectangle imageBounds = scrollBounds;
				imageBounds.Height = newHeight;
				imageBounds.Y = scrollBounds.Bottom - deltaY;
				DrawImage(cache, CurrentAnimationInfo.BitmapInfo, scrollBounds.Left, scrollBounds.Bottom - newHeight, imageBounds);
			} else {
				Rectangle prevImageBounds = scrollBounds;
				prevImageBounds.Height -= newHeight;
				DrawImage(cache, PrevAnimationInfo.BitmapInfo, scrollBounds.Left, scrollBounds.Top + newHeight, prevImageBounds);
				Rectangle imageBounds = scrollBounds;
				imageBounds.Height = newHeight;
				// The source starts at Top + d − newHeight, so the strip grows downward from the
				// top and ends at t = 1 as rows Top to Top + d of the current image.
				imageBounds.Y = scrollBounds.Top + deltaY - newHeight;
				DrawImage(cache, CurrentAnimationInfo.BitmapInfo, scrollBounds.Left, scrollBounds.Top, imageBounds);
			}
		}
	}
	#endregion
}
