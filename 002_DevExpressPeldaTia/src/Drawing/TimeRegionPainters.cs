/*
 * Draws time regions: a background filled with the brush for the region's color index, plus
 * borders, clipped to the client bounds and passed through an optional custom-draw event.
 * SimpleTimeRegionPainter overrides every border method with an empty body, so it paints only the
 * background.
 */
#region Using directives

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Native;
using DevExpress.LookAndFeel;
using DevExpress.Utils.Drawing;
using DevExpress.Skins;
#endregion
namespace DevExpress.PeldaTia.Drawing {
	#region TimeRegionPainter (abstract class)
	abstract class TimeRegionPainter : BorderObjectPainter {
		protected TimeRegionPainter(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		/// <summary>
		/// When no brush cache is passed, a temporary one is created and disposed in the finally
		/// block; a cache supplied by the caller is not disposed.
		/// </summary>
		public void Draw(GraphicsCache cache, TimeRegionViewInfo timeRegion, Rectangle clientBounds, TimeRegionBrushCache brushCache, ISupportCustomDraw customDrawProvider) {
			TimeRegionBrushCache brushCacheWrapper = null;
			if (brushCache == null)
				brushCache = brushCacheWrapper = new TimeRegionBrushCache();
			// Default drawing is wrapped in a delegate so a custom-draw handler can invoke it
			// itself.
			DefaultDrawDelegate drawDefault = new DefaultDrawDelegate(() => {
				DrawBackground(cache, timeRegion, brushCache);
				DrawBorders(cache, timeRegion);
			});
			try {
				// The clip, clientBounds intersected with the current bounds, covers both custom
				// and default drawing and is restored when the block ends.
				using (new IntersectClipper(cache, clientBounds)) {
					// Default drawing runs when there is no provider or the handler did not set
					// Handled.
					bool isDrawn = RaiseCustomDraw(timeRegion, customDrawProvider, drawDefault, cache);
					if (isDrawn)
						drawDefault();
				}
			}
			finally {
				if (brushCacheWrapper != null)
					brushCacheWrapper.Dispose();
			}
		}
		void DrawBackground(GraphicsCache cache, TimeRegionViewInfo timeRegion, TimeRegionBrushCache brushCache) {
			Brush background = brushCache.GetBrush(timeRegion.ColorIndex);
			cache.FillRectangle(background, timeRegion.ScrollBounds);
		}
		/// <summary>
		/// The cache is attached to the view info only for the duration of the event and cleared in
		/// finally, even if the handler throws.
		/// </summary>
		bool RaiseCustomDraw(TimeRegionViewInfo timeRegion, ISupportCustomDraw customDrawProvider, DefaultDrawDelegate drawDefault, GraphicsCache cache) {
			if (customDrawProvider == null)
				return true;
			timeRegion.Cache = cache;
			try {
				CustomDrawTimeRegionEventArgs args = new CustomDrawTimeRegionEventArgs(timeRegion, timeRegion.ScrollBounds, drawDefault);
				customDrawProvider.RaiseCustomDrawTimeRegion(args);
				return !args.Handled;
			}
			finally {
				timeRegion.Cache = null;
			}
		}
	}
	#endregion
	class SimpleTimeRegionPainter : TimeRegionPainter {
		public SimpleTimeRegionPainter(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		protected override void DrawBottomBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
		}
		protected override void DrawLeftBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
		}
		protected override void DrawRightBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
		}
		protected override void DrawTopBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
		}
	}
}
