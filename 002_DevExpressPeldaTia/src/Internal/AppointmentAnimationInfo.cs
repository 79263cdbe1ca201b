/*
 * Fades a grouped appointment by writing each animation frame value into its view info's
 * Transparency and signals completion on the last frame.
 */
using System.Drawing.Drawing2D;
using DevExpress.Utils.Drawing.Animation;
using DevExpress.PeldaTia.Drawing.Internal;
namespace DevExpress.PeldaTia.Internal {
    public class AppointmentAnimationInfo : FloatAnimationInfo {
        public AppointmentAnimationInfo(ISupportDalratraAnimation obj, object animationId, int ms, float start, float end, bool useSpline)
            : base(obj, animationId, ms, start, end, useSpline) {
        }
        public AppointmentAnimationInfo(ISupportDalratraAnimation obj, object animationId, int ms, float start, float end)
            : base(obj, animationId, ms, start, end) {
        }
        protected override void FrameStepCore(float k) {
            base.FrameStepCore(k);
            // The animation id is itself the view info being animated.
            GroupAppointmentViewInfo info = (AnimationId as GroupAppointmentViewInfo);
            info.Transparency = k;
            // AnimationComplete runs only when the frame value equals End exactly.
            if (k == End)
                info.AnimationComplete();
        }
        protected override void Invalidate() {
            base.Invalidate();
            // Also repaints the owning control so the new transparency becomes visible.
            base.AnimatedObject.OwnerControl.Invalidate();
        }
    }
}
