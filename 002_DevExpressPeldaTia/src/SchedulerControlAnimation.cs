using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using DevExpress.Utils.DirectXPaint;
using DevExpress.PeldaTia.Animation.Internal;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia {
	public partial class SchedulerControl {
		ISchedulerAnimationManager animationManager;
		/// <summary>Animates the control's changes as it paints (see SchedulerAnimationManager).</summary>
		[System.ComponentModel.Browsable(false)]
		public ISchedulerAnimationManager AnimationManager {
			get {
				if (animationManager == null)
					animationManager = new SchedulerAnimationManager(this);
				return animationManager;
			}
		}
		/// <summary>Whether the control paints through DirectX (it does where it has a DirectX provider).</summary>
		internal bool UseDirectXPaintCore { get { return DirectXProvider != null; } }
		/// <summary>Draws a render bitmap of the given size at the location, through the DirectX paint.</summary>
		internal void DrawWicBitmap(ID2D1Bitmap bitmap, Size size, Point location, ColorMatrix matrix) {
			DrawWicBitmap(bitmap, new Rectangle(location, size), new Rectangle(Point.Empty, size), matrix);
		}
		/// <summary>Draws the source part of a render bitmap into the destination, through the DirectX paint.</summary>
		internal void DrawWicBitmap(ID2D1Bitmap bitmap, Rectangle destination, Rectangle source, ColorMatrix matrix) {
			DirectXProvider.DirectXPaint.DrawBitmapInternal(bitmap, source.Size, destination, source, matrix, InterpolationMode.Default);
		}
		void DisposeAnimationManager() {
			if (animationManager != null)
				animationManager.Dispose();
			animationManager = null;
		}
	}
	public abstract partial class SchedulerViewBase {
		/// <summary>The state of the view the animation effects compare, with the picture given.</summary>
		protected internal virtual SchedulerAnimationInfo CreateAnimationInfo(SchedulerControlBitmapInfo bitmapInfo) {
			return new SchedulerAnimationInfo(this, bitmapInfo);
		}
		/// <summary>Whether date changes scroll with the scrolling animator (not in the build: none does; the effects animate them).</summary>
		protected internal virtual bool GetAllowScrollAnimation() {
			return false;
		}
	}
	public partial class TimelineView {
		protected internal override SchedulerAnimationInfo CreateAnimationInfo(SchedulerControlBitmapInfo bitmapInfo) {
			return new TimelineViewAnimationInfo(this, bitmapInfo);
		}
	}
}
