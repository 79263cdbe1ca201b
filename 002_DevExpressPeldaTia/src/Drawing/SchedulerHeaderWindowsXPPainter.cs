/*
 * Paints scheduler headers with the Windows XP theme "header" class. The background state is 3
 * when the header is selected and selection is not hidden; otherwise it is 2 for alternate headers
 * and 1 for the rest. Borders are not drawn, the caption line has zero width, and the content
 * bottom padding is 4 pixels.
 */
namespace DevExpress.PeldaTia.Drawing {
	#region SchedulerHeaderWindowsXPPainter
	public class SchedulerHeaderWindowsXPPainter : SchedulerHeaderPainter {
		/// <summary>
		/// One argument object per painter instance, reused and overwritten on each background
		/// draw.
		/// </summary>
		DevExpress.Utils.WXPaint.WXPPainterArgs drawArgs = new DevExpress.Utils.WXPaint.WXPPainterArgs("header", 1, 0);
		public SchedulerHeaderWindowsXPPainter(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		DevExpress.Utils.WXPaint.WXPPainterArgs DrawArgs { get { return drawArgs; } }
		protected internal override void DrawBackground(DevExpress.Utils.Drawing.GraphicsCache cache, SchedulerHeader header) {
			DrawArgs.Bounds = header.ScrollBounds;
			DrawArgs.ThemeHandle = System.IntPtr.Zero;
			if (header.Selected && !this.HideSelection)
				DrawArgs.StateId = 3;
			else
				DrawArgs.StateId = header.Alternate ? 2 : 1;
			// Bounds are saved and restored in finally, so the shared arguments keep the header's
			// scroll bounds after DrawTheme even if it throws.
			System.Drawing.Rectangle r = DrawArgs.Bounds;
			try {
				DevExpress.Utils.WXPaint.WXPPainter.Default.DrawTheme(DrawArgs, cache.Graphics, null);
			}
			finally {
				DrawArgs.Bounds = r;
			}
		}
		protected override void DrawLeftBorder(DevExpress.Utils.Drawing.GraphicsCache cache, BorderObjectViewInfo viewInfo) {
		}
		protected override void DrawTopBorder(DevExpress.Utils.Drawing.GraphicsCache cache, BorderObjectViewInfo viewInfo) {
		}
		protected override void DrawRightBorder(DevExpress.Utils.Drawing.GraphicsCache cache, BorderObjectViewInfo viewInfo) {
		}
		protected override void DrawBottomBorder(DevExpress.Utils.Drawing.GraphicsCache cache, BorderObjectViewInfo viewInfo) {
		}
		public override int CaptionLineWidth { get { return 0; } }
		public override int GetContentBottomPadding(SchedulerHeader header) {
			return 4;
		}
	}
	#endregion
}
