/*
 * Draws vertical header borders as 1-pixel lines in two tones, using the dark and light-light
 * brushes from CreateBorderBrushes. DrawBorders paints a side only when its bounds extend along
 * it: width for the top and bottom, height for the left and right. Some sides pair a dark line
 * with a light one offset by a pixel, giving a raised edge.
 */
#region Using Directives

using System.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.Utils.Drawing;
#endregion
namespace DevExpress.PeldaTia.Drawing {
	public class SchedulerHeaderVerticalFlatPainter : SchedulerHeaderFlatPainter {
		public SchedulerHeaderVerticalFlatPainter(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		public override void DrawBorders(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			if (viewInfo.TopBorderBounds.Width > 0)
				DrawTopBorder(cache, viewInfo);
			if (viewInfo.BottomBorderBounds.Width > 0)
				DrawBottomBorder(cache, viewInfo);
			if (viewInfo.LeftBorderBounds.Height > 0)
				DrawLeftBorder(cache, viewInfo);
			if (viewInfo.RightBorderBounds.Height > 0)
				DrawRightBorder(cache, viewInfo);
		}
		/// <summary>
		/// A 1-pixel slice from the left of the top border is dark; the same slice moved one pixel
		/// right is light.
		/// </summary>
		protected override void DrawTopBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			BBrushes brushes = CreateBorderBrushes(cache, viewInfo);
			Rectangle rectToDraw = viewInfo.TopBorderBounds.GetLeftSideRect(1);
			cache.FillRectangle(brushes.Dark, rectToDraw);
			rectToDraw.X = rectToDraw.X + 1;
			cache.FillRectangle(brushes.LightLight, rectToDraw);
		}
		protected override void DrawBottomBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			BBrushes brushes = CreateBorderBrushes(cache, viewInfo);
			Rectangle rectToDraw = viewInfo.BottomBorderBounds.GetRightSideRect(1);
			cache.FillRectangle(brushes.Dark, rectToDraw);
		}
		/// <summary>
		/// The top 1-pixel strip is dark. The light strip sits one pixel lower and loses a pixel on
		/// each side: a width of 3 becomes 1.
		/// </summary>
		protected override void DrawLeftBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			BBrushes brushes = CreateBorderBrushes(cache, viewInfo);
			Rectangle rectToDraw = viewInfo.LeftBorderBounds.GetTopSideRect(1);
			cache.FillRectangle(brushes.Dark, rectToDraw);
			rectToDraw.Y = rectToDraw.Y + 1;
			rectToDraw.Inflate(-1, 0);
			cache.FillRectangle(brushes.LightLight, rectToDraw);
		}
		/// <summary>
		/// The light strip is drawn first, narrowed by a pixel each side. The dark strip is one
		/// pixel lower and has full width again.
		/// </summary>
		protected override void DrawRightBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			BBrushes brushes = CreateBorderBrushes(cache, viewInfo);
			Rectangle rectToDraw = viewInfo.RightBorderBounds.GetTopSideRect(1);
			rectToDraw.Inflate(-1, 0);
			cache.FillRectangle(brushes.LightLight, rectToDraw);
			rectToDraw.Y = rectToDraw.Y + 1;
			rectToDraw.Inflate(1, 0);
			cache.FillRectangle(brushes.Dark, rectToDraw);
		}
	}
}
