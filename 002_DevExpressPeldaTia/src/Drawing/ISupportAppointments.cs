/*
 * Extends ISupportAppointmentsBase with what appointment drawing asks of its owner. This covers
 * the appearance, image sources (default images, SVG images and an image provider), the
 * more-button settings, the more-button minimum size and a more-button factory, and flags for
 * clipped images and clipped text. It also covers time zone conversion, a format string provider,
 * lookups of status and label color by an untyped id, and an HTML template context. Every member
 * here is a getter or a method, so nothing can be assigned through this interface.
 */
using DevExpress.Utils;
using System.Drawing;
using DevExpress.PeldaTia.Html;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Services;

namespace DevExpress.PeldaTia.Drawing {

	#region ISupportAppointments
	public interface ISupportAppointments : ISupportAppointmentsBase {
		object AppointmentImages { get; }
		Size CalculateMoreButtonMinSize();
		AppearanceObject AppointmentAppearance { get; }
		MoreButton CreateMoreButton();
		bool ShowMoreButtons { get; }
		bool ShowClippedImages { get; }
		bool ShowClippedText { get; }
		TimeZoneHelper TimeZoneHelper { get; }
		IAppointmentFormatStringService GetFormatStringProvider();
		IAppointmentStatus GetStatus(object statusId);
		Color GetLabelColor(object labelId);
		bool DrawMoreButtonsOverAppointments { get; }
		bool ShouldShowContainerScrollBar();
		SchedulerHtmlTemplateContext HtmlTemplateContext { get; }
		bool OverriddenAppointmentForeColor { get; }
		AppointmentImageProvider AppointmentImageProvider { get; }
		ImageCollection DefaultAppointmentImages { get; }
		SvgImageCollection DefaultAppointmentSvgImages { get; }
	}
	#endregion
}
