/*
 * Temporarily narrows a GraphicsCache's clip and its ClipInfo.MaximumBounds for the lifetime of a
 * using block, then puts both back on Dispose. The constructor records the current maximum bounds
 * and then computes a new clip according to the options. SetNewClip applies that clip, keeps the
 * previous clip state and marks that something changed. Dispose restores the saved clip and bounds
 * only when that mark is set, so the optimized path that leaves the clip alone has nothing to
 * undo.
 */
using System;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;

namespace DevExpress.PeldaTia.Drawing {
	public class IntersectClipper : IDisposable {
		GraphicsCache cache;
		GraphicsClipState oldClipping;
		Rectangle oldMaxBounds;
		bool clipChanged;
		/// <summary>
		/// Shifts the bounds by the negated offsets: with offsets (10, 5), bounds at (100, 100)
		/// move to (90, 95). This uses no instance state.
		/// </summary>
		internal static void OffsetMaximumBounds(GraphicsCache cache, int offsetX, int offsetY) {
			Rectangle newMaximumBounds = cache.ClipInfo.MaximumBounds;
			newMaximumBounds.Offset(-offsetX, -offsetY);
			cache.ClipInfo.MaximumBounds = newMaximumBounds;
		}
		public IntersectClipper(GraphicsCache cache, Rectangle clipBounds)
			: this(cache, clipBounds, clipBounds, IntersectClipperOptions.ApplyCurrentClip) {
		}
		public IntersectClipper(GraphicsCache cache, Rectangle clipBounds, IntersectClipperOptions options)
			: this(cache, clipBounds, clipBounds, options) {
		}
		public IntersectClipper(GraphicsCache cache, Rectangle clipBounds, Rectangle drawingBounds, IntersectClipperOptions options) {
			Guard.ArgumentNotNull(cache, "cache");
			this.cache = cache;
			GraphicsClip graphicsClip = cache.ClipInfo;
			// Captured before any change, so the intersections below and the restore in Dispose
			// both use the bounds in force when the clipper was created.
			this.oldMaxBounds = graphicsClip.MaximumBounds;
			if (options == IntersectClipperOptions.ApplyCurrentClipOptimizePerformance)
				CalculateNewClipOptimalPerformance(cache, clipBounds, drawingBounds);
			else
				CalculateNewClip(clipBounds, options, graphicsClip);
		}
		public void Dispose() {
			Dispose(true);
		}
		/// <summary>
		/// MaximumBounds is set before SaveAndSetClip, and clipChanged tells Dispose there is saved
		/// state to restore.
		/// </summary>
		protected internal virtual void SetNewClip(GraphicsClip clipInfo, Rectangle newClip) {
			clipInfo.MaximumBounds = newClip;
			this.oldClipping = clipInfo.SaveAndSetClip(newClip);
			this.clipChanged = true;
		}
		protected virtual void Dispose(bool disposing) {
			if (disposing && this.clipChanged) {
				GraphicsClip clipInfo = cache.ClipInfo;
				clipInfo.RestoreClipRelease(oldClipping);
				clipInfo.MaximumBounds = oldMaxBounds;
			}
		}
		/// <summary>
		/// With ApplyCurrentClip the new clip is the intersection with the saved bounds: saved
		/// (0,0,100,100) and clip (50,50,100,100) give (50,50,50,50). SkipCurrentClip uses
		/// clipBounds as given.
		/// </summary>
		void CalculateNewClip(Rectangle clipBounds, IntersectClipperOptions options, GraphicsClip clipInfo) {
			Rectangle newClip = Rectangle.Empty;
			if (options == IntersectClipperOptions.ApplyCurrentClip)
				newClip = Rectangle.Intersect(oldMaxBounds, clipBounds);
			if (options == IntersectClipperOptions.SkipCurrentClip)
				newClip = clipBounds;
			SetNewClip(clipInfo, newClip);
		}
		/// <summary>
		/// When clipBounds is narrower or shorter than drawingBounds, it clips to clipBounds within
		/// the current bounds. Otherwise it clips to drawingBounds only if they reach outside the
		/// current bounds. If they lie fully inside, the clip is not changed.
		/// </summary>
		void CalculateNewClipOptimalPerformance(GraphicsCache cache, Rectangle clipBounds, Rectangle drawingBounds) {
			if (clipBounds.Width < drawingBounds.Width || clipBounds.Height < drawingBounds.Height) {
				Rectangle newClip = Rectangle.Intersect(oldMaxBounds, clipBounds);
				SetNewClip(cache.ClipInfo, newClip);
				return;
			}
			if (!oldMaxBounds.Contains(drawingBounds)) {
				Rectangle newClip = Rectangle.Intersect(oldMaxBounds, drawingBounds);
				SetNewClip(cache.ClipInfo, newClip);
			}
		}
	}
}
