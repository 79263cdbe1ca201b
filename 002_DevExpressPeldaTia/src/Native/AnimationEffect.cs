/*
 * Paints one frame of a scheduler transition from bitmap snapshots taken before and after a
 * change. AnimationEffect exposes a single paint hook that takes a progress value.
 * SchedulerAnimationEffect keeps the control and both snapshot infos for subclasses. Its DrawImage
 * helpers pick the DirectX WIC path or plain GDI+ drawing from Control.UseDirectXPaintCore.
 */
namespace DevExpress.PeldaTia.Native {
    using DevExpress.Utils.Drawing;
    using System.Drawing;
    using System.Drawing.Imaging;
	using DevExpress.PeldaTia;

	#region AnimationEffect
	public abstract class AnimationEffect {
		/// <summary>
		/// Subclasses here treat t as progress, where 1 is the end state; for example,
		/// VerticalScrollEffect reaches its full delta at t = 1.
		/// </summary>
		public abstract void OnPaint(GraphicsCache cache, float t);
	}
	#endregion
	#region SchedulerAnimationEffect
	public abstract class SchedulerAnimationEffect : AnimationEffect {
		readonly SchedulerControl control;
        readonly SchedulerAnimationInfo prevAnimationInfo;
        readonly SchedulerAnimationInfo currentAnimationInfo;
        protected SchedulerAnimationEffect(SchedulerControl control, SchedulerAnimationInfo prevAnimationInfo, SchedulerAnimationInfo currentAnimationInfo) {
            this.control = control;
            this.prevAnimationInfo = prevAnimationInfo;
            this.currentAnimationInfo = currentAnimationInfo;
        }
        public SchedulerAnimationInfo PrevAnimationInfo { get { return prevAnimationInfo; } }
        public SchedulerAnimationInfo CurrentAnimationInfo { get { return currentAnimationInfo; } }
		public SchedulerControl Control { get { return control; } }
		/// <summary>
		/// Draws the whole snapshot at the origin. The DirectX path reads RenderBitmap and Size,
		/// and the GDI+ path reads Bitmap, so the info must hold the form that the active mode
		/// uses.
		/// </summary>
		protected void DrawImage(GraphicsCache cache, SchedulerControlBitmapInfo bitmapInfo) {
			if (Control.UseDirectXPaintCore)
				Control.DrawWicBitmap(bitmapInfo.RenderBitmap, bitmapInfo.Size, Point.Empty, null);
			else
				cache.Graphics.DrawImage(bitmapInfo.Bitmap, Point.Empty);
		}
		/// <summary>
		/// Copies the source region bounds to the destination point (left, top) without scaling;
		/// the DirectX destination rectangle reuses bounds.Size for that reason.
		/// </summary>
		protected void DrawImage(GraphicsCache cache, SchedulerControlBitmapInfo bitmapInfo, int left, int top, Rectangle bounds) {
			if (Control.UseDirectXPaintCore) {
				Point location = new Point(left, top);
				Control.DrawWicBitmap(bitmapInfo.RenderBitmap, new Rectangle(location, bounds.Size), bounds, null);
			}
			else
				cache.Graphics.DrawImage(bitmapInfo.Bitmap, left, top, bounds, GraphicsUnit.Pixel);
		}
	}
	#endregion
}
