using System.Drawing;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	#region AppointmentSkinPainter
	/// <summary>
	/// Appointment painter of a skinned look and feel: sizes come from the skin's appointment
	/// elements, and the text colour can be adjusted to the skinned background.
	/// </summary>
	public class AppointmentSkinPainter : AppointmentPainter {
		readonly UserLookAndFeel lookAndFeel;
		public AppointmentSkinPainter(bool isRightToLeft, UserLookAndFeel lookAndFeel)
			: base(isRightToLeft) {
			this.lookAndFeel = lookAndFeel;
		}
		public UserLookAndFeel LookAndFeel { get { return lookAndFeel; } }
		/// <summary>The view info whose appointments are drawn: its coloured skin element cache.</summary>
		internal DevExpress.PeldaTia.Drawing.Internal.ISupportAppointmentsInternal SupportAppointmentsInternal { get; set; }
		/// <summary>The size of one image of the skin element; empty where the skin has no such element or image.</summary>
		protected internal Size CalculateObjectMinSize(string skinElementName) {
			SkinElement element = GetSkinElement(LookAndFeel, skinElementName);
			if (element == null || element.Image == null)
				return Size.Empty;
			return element.Image.ImagePartSize;
		}
		/// <summary>Whether the skin asks for appointment texts to be recoloured to stand out from the background.</summary>
		protected internal virtual bool GetAdjustForeColor() {
			return SkinPainterHelper.GetSkinBooleanProperty(LookAndFeel, SchedulerSkins.OptCanAdjustAppointmentForeColor);
		}
		public override bool CanAdjustForeColor { get { return GetAdjustForeColor(); } }
		/// <summary>Sets the appearance's fore colour to one readable on the skin element's background, once per view info.</summary>
		protected internal virtual void AdjustAppointmentForeColor(AppointmentViewInfo viewInfo, SkinElementInfo info, GraphicsCache cache) {
			viewInfo.Appearance.ForeColor = SkinPainterHelper.CalculateForeColor(info, viewInfo.Appearance.GetForeColor());
			viewInfo.IsAdjustedForeColor = true;
		}
	}
	#endregion
}
