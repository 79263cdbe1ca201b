using System;
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing;
namespace DevExpress.PeldaTia.Native {
	#region SchedulerDraggingAnimator
	/// <summary>
	/// Repaints the control cheaply while appointments are dragged over it. At the first frame of a
	/// drag the view is drawn once, without its appointments, into a picture; every later frame
	/// draws only the appointments where they now stand and that picture around them, so cells and
	/// headers are not drawn again at each move of the mouse.
	/// </summary>
	public class SchedulerDraggingAnimator : IDisposable {
		readonly SchedulerControl control;
		Bitmap background;
		public SchedulerDraggingAnimator(SchedulerControl control) {
			this.control = control;
		}
		/// <summary>Whether a drag is running over the control.</summary>
		public bool IsDragging { get; private set; }
		/// <summary>Whether the frames of the running drag are drawn from the picture.</summary>
		internal bool HasBackground { get { return IsDragging && background != null; } }
		public void StartDragging() {
			if (IsDragging)
				return;
			DisposeBackground();
			background = CreateBackground();
			IsDragging = true;
		}
		/// <summary>Drops the picture; the next paint draws the whole view again.</summary>
		public void StopDragging() {
			IsDragging = false;
			DisposeBackground();
			control.Invalidate();
		}
		/// <summary>A picture that no longer fits the control (it was resized) is taken again.</summary>
		public void PrepareFramePainting() {
			if (background != null && background.Size == control.ClientSize)
				return;
			DisposeBackground();
			IsDragging = false;
			background = CreateBackground();
			IsDragging = true;
		}
		/// <summary>Draws the picture everywhere but where the appointments of the frame lie.</summary>
		public void DrawAnimationFrame(GraphicsCache cache) {
			if (background == null)
				return;
			using (Region region = new Region(new Rectangle(Point.Empty, background.Size))) {
				foreach (AppointmentViewInfo viewInfo in control.ActiveView.ViewInfo.AppointmentViewInfos)
					region.Exclude(viewInfo.Bounds);
				Region oldClip = cache.Graphics.Clip;
				cache.Graphics.Clip = region;
				cache.Graphics.DrawImageUnscaled(background, Point.Empty);
				cache.Graphics.Clip = oldClip;
			}
		}
		Bitmap CreateBackground() {
			Size size = control.ClientSize;
			if (size.Width <= 0 || size.Height <= 0)
				return null;
			SchedulerViewBase view = control.ActiveView;
			Bitmap result = new Bitmap(size.Width, size.Height);
			bool suppress = view.SuppressDrawAppointments;
			view.SuppressDrawAppointments = true;
			try {
				using (Graphics graphics = Graphics.FromImage(result))
				using (GraphicsCache cache = new GraphicsCache(graphics)) {
					cache.FillRectangle(SystemColors.Window, new Rectangle(Point.Empty, size));
					view.ViewInfo.Paint(cache);
				}
			}
			finally {
				view.SuppressDrawAppointments = suppress;
			}
			return result;
		}
		void DisposeBackground() {
			if (background != null)
				background.Dispose();
			background = null;
		}
		public void Dispose() {
			DisposeBackground();
		}
	}
	#endregion
}
