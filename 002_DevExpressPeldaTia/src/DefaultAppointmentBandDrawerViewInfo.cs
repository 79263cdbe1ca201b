/*
 * Lays out the default appointment band. The subject text sits beside the status band, inside the
 * skin content padding, and is centered vertically; the two border rectangles take the skin's
 * minimum widths at the band's left and right edges. The casts require the painter to be a
 * DefaultAppointmentBandDrawerPainter.
 */
using System.Drawing;
using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Extensions;
using DevExpress.Utils.Text;
using System;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia {
	public class DefaultAppointmentBandDrawerViewInfo : AppointmentBandDrawerViewInfoBase {
		public DefaultAppointmentBandDrawerViewInfo(AppointmentBandDrawerBase owner, AppointmentViewInfo appointmentViewInfo, DefaultAppointmentBandDrawerPainter painter)
			: base(owner, appointmentViewInfo, painter) {
		}
		/// <summary>
		/// An empty or null subject gets an empty rectangle. HTML text is measured against the band
		/// width minus the padding width; plain text is measured against that width minus the
		/// status band width as well.
		/// </summary>
		protected override Rectangle CalcSubjectBounds(GraphicsCache cache, AppointmentBandDrawArgs drawArgs) {
			if (String.IsNullOrEmpty(drawArgs.Subject))
				return Rectangle.Empty;
			int minHeight;
			SkinPaddingEdges padding = Painter.ContentPadding;
			if (drawArgs.AllowHtmlText) {
				StringInfoBase stringInfo = StringPainter.Default.Calculate(cache, drawArgs.SubjectAppearance, drawArgs.Subject, this.Bounds.Width - padding.Width);
				minHeight = stringInfo.Bounds.Height;
			}
			else {
				minHeight = drawArgs.SubjectAppearance.CalcTextSize(cache, drawArgs.Subject, this.Bounds.Width - padding.Width - StatusBandRect.Width).ToSize().Height;
			}
			// Without auto height, the text height is capped at the band height minus the vertical
			// padding.
			int height = drawArgs.SubjectAutoHeight ? minHeight : Math.Min(minHeight, this.Bounds.Height - padding.Height);
			Rectangle result = this.Bounds;
			// For example, with Bounds X=0 and W=100, a status band 4 wide and padding L=2, R=3:
			// left-to-right gives X=6 and W=93, while right-to-left gives X=3 and W=94.
			result.X += DrawArgs.RightToLeft ? padding.Right : StatusBandRect.Width + padding.Left;
			result.Width -= DrawArgs.RightToLeft ? StatusBandRect.Width + padding.Left : StatusBandRect.Width + padding.Right;
			result.Height = height;
			int bandHeight = drawArgs.SubjectAutoHeight ? CalculateBandAutoHeight(minHeight, this.Bounds.Height) : this.Bounds.Height;
			// Centers the text vertically; for example, a band height of 20 with a text height of
			// 14 moves Y down by 3.
			result.Y += (bandHeight - height) / 2;
			return result;
		}
		protected override Rectangle CalcLeftBorderBounds(GraphicsCache cache) {
			Size minSize = ((DefaultAppointmentBandDrawerPainter)Painter).GetAppointmentLeftBorderMinBounds(cache).Size;
			return this.Bounds.WithWidth(minSize.Width);
		}
		protected override Rectangle CalcRightBorderBounds(GraphicsCache cache) {
			Size minSize = ((DefaultAppointmentBandDrawerPainter)Painter).GetAppointmentRightBorderMinBounds(cache).Size;
			return this.Bounds.RightBoundRect(minSize.Width);
		}
	}
}
