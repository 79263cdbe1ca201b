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
		/// <summary>Whether a drag is running over the control; its frames are then drawn from the picture.</summary>
		public bool IsDragging { get; private set; }
		/// <summary>The picture is taken at the first frame the drag paints.</summary>
		public void StartDragging() {
			if (IsDragging)
				return;
			DisposeBackground();
			IsDragging = true;
		}
		/// <summary>Drops the picture; the next paint draws the whole view again.</summary>
		public void StopDragging() {
			IsDragging = false;
			DisposeBackground();
			control.Invalidate();
		}
		/// <summary>
		/// Takes the picture at the first frame, and again when it no longer fits the control (it
		/// was resized); the view is drawn as when no drag runs while the picture is taken.
		/// </summary>
		public void PrepareFramePainting() {
			if (background != null && background.Size == control.ClientSize)
				return;
			DisposeBackground();
			IsDragging = false;
			try {
				background = CreateBackground();
			}
			finally {
				IsDragging = true;
			}
		}
		/// <summary>Draws the picture everywhere but where the appointments of the frame lie.</summary>
		public void DrawAnimationFrame(GraphicsCache cache) {
			if (background == null)
				return;
			SchedulerViewInfoBase viewInfo = control.ActiveView.ViewInfo;
			DayViewInfo dayViewInfo = viewInfo as DayViewInfo;
			using (Region region = new Region(new Rectangle(Point.Empty, background.Size))) {
				foreach (AppointmentViewInfo appointment in viewInfo.AppointmentViewInfos)
					region.Exclude(appointment.Bounds);
				if (dayViewInfo != null)
					foreach (AppointmentViewInfo appointment in dayViewInfo.AllDayAppointmentViewInfos)
						region.Exclude(appointment.Bounds);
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
