/*
 * Cross-fades the whole control from the previous snapshot to the current one.
 */
namespace DevExpress.PeldaTia.Native {
    using System.Drawing;
    using DevExpress.Utils.Drawing;
	using DevExpress.PeldaTia;

	#region FadeEffect
	public class FadeEffect : SchedulerAnimationEffect {
		public FadeEffect(SchedulerControl control, SchedulerAnimationInfo prevAnimationInfo, SchedulerAnimationInfo currentAnimationInfo)
			: base(control, prevAnimationInfo, currentAnimationInfo) {
		}
		#region Properties
		/// <summary>
		/// Spans the full client size from the origin, so each snapshot is drawn unshifted.
		/// </summary>
		Rectangle FadeBounds { get { return new Rectangle(Point.Empty, Control.Size); } }
		#endregion
		/// <summary>
		/// Order matters: the previous image is drawn at factor 1.0 first, and the current image is
		/// laid over it with factor t, so the blend moves toward the current image as t grows.
		/// </summary>
		public override void OnPaint(GraphicsCache cache, float t) {
			AnimationDrawHelper.DrawImageWithTransparency(cache, PrevAnimationInfo.BitmapInfo, 1.0f, FadeBounds.Left, FadeBounds.Top, FadeBounds, Control);
			AnimationDrawHelper.DrawImageWithTransparency(cache, CurrentAnimationInfo.BitmapInfo, t, FadeBounds.Left, FadeBounds.Top, FadeBounds, Control);
		}
	}
	#endregion
}
