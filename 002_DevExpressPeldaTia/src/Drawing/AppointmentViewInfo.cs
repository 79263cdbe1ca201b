using System;
using System.Drawing;
using DevExpress.Utils;
namespace DevExpress.PeldaTia.Drawing {
	#region IAppointmentView
	/// <summary>An appointment as a view shows it: over which client-time interval.</summary>
	public interface IAppointmentView {
		Appointment Appointment { get; }
		TimeInterval Interval { get; set; }
	}
	#endregion
	#region AppointmentViewInfo
	/// <summary>
	/// The drawn box of one appointment: its client-time interval, resource and bounds, the
	/// appearance it is painted with and the items (text, images) laid out inside it.
	/// </summary>
	public partial class AppointmentViewInfo : ViewInfoItemContainer, IAppointmentView, IAppointmentViewInfo {
		AppearanceObject appearance = new AppearanceObject();
		public AppointmentViewInfo(Appointment appointment) : this(appointment, null) {
		}
		public AppointmentViewInfo(Appointment appointment, TimeZoneHelper timeZoneHelper) {
			Appointment = appointment;
			TimeZoneHelper = timeZoneHelper;
			TimeInterval storageInterval = ((IInternalAppointment)appointment).CreateInterval();
			Interval = timeZoneHelper != null ? timeZoneHelper.ToClientTime(storageInterval, true) : storageInterval;
			appointmentInterval = Interval.Clone();
		}
		readonly TimeInterval appointmentInterval;
		public Appointment Appointment { get; private set; }
		public TimeZoneHelper TimeZoneHelper { get; private set; }
		public override SchedulerHitTest HitTestType { get { return SchedulerHitTest.AppointmentContent; } }
		public string DisplayText { get { return Appointment.Subject ?? string.Empty; } }
		/// <summary>The item that shows DisplayText inside the box, once laid out; null before.</summary>
		public ViewInfoTextItem DisplayTextItem { get; set; }
		public AppearanceObject Appearance { get { return appearance; } set { appearance = value; } }
		/// <summary>The appointment's own interval, in client time; Interval is the part of it the box shows.</summary>
		public TimeInterval AppointmentInterval { get { return appointmentInterval; } }
		/// <summary>Whether the shown interval spans a day or more (such appointments go to the all-day area).</summary>
		protected internal virtual bool LongerThanADay { get { return Interval.Duration >= TimeSpan.FromDays(1); } }
		/// <summary>Whether long appointments are painted apart from those within a day.</summary>
		public bool HighlightLongAppointments { get; set; }
		/// <summary>Whether the appearance's fore colour was already adjusted to the skinned background.</summary>
		public bool IsAdjustedForeColor { get; set; }
		/// <summary>The box less its borders: where the items are laid out.</summary>
		public Rectangle InnerBounds { get; set; }
		/// <summary>The container whose cells the box was laid out over.</summary>
		public SchedulerViewCellContainer ScrollContainer { get; set; }
		/// <summary>The box where it is drawn on the control.</summary>
		public Rectangle GetVisualBounds() {
			return ConvertToVisualBounds(Bounds);
		}
		/// <summary>Where bounds laid out in the box's container show on the control: where they are, unless the container scrolls.</summary>
		public virtual Rectangle ConvertToVisualBounds(Rectangle bounds) {
			return bounds;
		}
		/// <summary>The box measured from the top of its container's content: as laid out where the container lays its boxes out relative to itself.</summary>
		public Rectangle GetBoundsInContainer() {
			if (ScrollContainer == null || ScrollContainer.AppointmentLayoutMode == AppointmentLayoutMode.Relative)
				return Bounds;
			Rectangle result = Bounds;
			result.Offset(0, -ScrollContainer.ContentBounds.Y);
			return result;
		}
		/// <summary>The box less its borders, where it is drawn on the control.</summary>
		public Rectangle GetVisualInnerBounds() {
			return InnerBounds;
		}
		/// <summary>The HTML template element the box is drawn with, when the view uses one.</summary>
		internal DevExpress.Utils.Html.DxHtmlRootElement HtmlElement { get; set; }
		/// <summary>The box less its borders and the painter's content paddings.</summary>
		public Rectangle CalcContentBounds(AppointmentPainter painter) {
			Rectangle bounds = Bounds;
			int left = bounds.Left + LeftBorderBounds.Width + painter.GetLeftContentPadding(this);
			int top = bounds.Top + TopBorderBounds.Height + painter.GetTopContentPadding(this);
			int right = bounds.Right - RightBorderBounds.Width - painter.GetRightContentPadding(this);
			int bottom = bounds.Bottom - BottomBorderBounds.Height - painter.GetBottomContentPadding(this);
			return Rectangle.FromLTRB(left, top, Math.Max(left, right), Math.Max(top, bottom));
		}
		protected internal override bool RaiseCustomDrawEvent(DevExpress.Utils.Drawing.GraphicsCache cache, ISupportCustomDraw customDrawProvider, DefaultDrawDelegate defaultDrawDelegate) {
			if (customDrawProvider == null)
				return false;
			Cache = cache;
			try {
				CustomDrawObjectEventArgs e = new CustomDrawObjectEventArgs(this, Bounds, defaultDrawDelegate);
				customDrawProvider.RaiseCustomDrawAppointment(e);
				return e.Handled;
			}
			finally {
				Cache = null;
			}
		}
		protected override void Dispose(bool disposing) {
			try {
				if (disposing && appearance != null) {
					appearance.Dispose();
					appearance = null;
				}
			}
			finally {
				base.Dispose(disposing);
			}
		}
	}
	#endregion
}
