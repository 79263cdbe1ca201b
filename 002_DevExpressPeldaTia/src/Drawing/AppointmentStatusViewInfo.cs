/*
 * Describes how an appointment's status strip is drawn and hit-tested: it holds the status, its
 * border colour and a brush taken from the status on demand.
 */
using System.Drawing;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Native;
using DevExpress.Utils;

namespace DevExpress.PeldaTia.Drawing {
	public class AppointmentStatusViewInfo : BorderObjectViewInfo {
		Brush brush;
		readonly IAppointmentStatus status;
		Color borderColor;
		public AppointmentStatusViewInfo(IAppointmentStatus status, Color borderColor)
		{
			Guard.ArgumentNotNull(status, "status");
			this.status = status;
			this.borderColor = borderColor;
		}
		/// <summary>
		/// Reads the status and the border colour from the given view info once, at construction;
		/// later changes there are not followed.
		/// </summary>
		public AppointmentStatusViewInfo(AppointmentViewInfo viewInfo) {
			Guard.ArgumentNotNull(viewInfo, "viewInfo");
			this.status = viewInfo.Status;
			this.borderColor = viewInfo.Appearance.GetBorderColor();
		}
		/// <summary>
		/// The Brush property caches the status brush on first read, while GetBrush returns the
		/// status brush without caching it; a brush set through either setter takes precedence in
		/// both.
		/// </summary>
		public Brush Brush { get { if (brush == null) brush = Status.GetBrush(); return brush; } set { brush = value; } }
		public IAppointmentStatus Status { get { return status; } }
		public Color BorderColor { get { return borderColor; } set { borderColor = value; } }
		public override SchedulerHitTest HitTestType { get { return SchedulerHitTest.AppointmentStatus; } }
		internal Color ActualColor { get; set; }
		internal bool IsVerticalStatus { get; set; }
		protected internal Brush GetBrush() {
			if (brush != null)
				return brush;
			return Status.GetBrush();
		}
		protected internal virtual void SetBrush(Brush brush) {
			this.brush = brush;
		}
	}
}
