/*
 * Extension methods that read and write an appointment label's color through its concrete
 * AppointmentLabel type when the label is one.
 */
using System.Drawing;
using System.Drawing.Design;
using DevExpress.PeldaTia.Internal;

namespace DevExpress.PeldaTia {
	#region AppointmentLabelExtension
	public static class AppointmentLabelExtension {
		public static Color GetColor(this IAppointmentLabel label) {
			AppointmentLabel innerLabel = label as AppointmentLabel;
			if (innerLabel != null)
				return innerLabel.Color;
			// Other implementations have their color rebuilt from the NamedColorValue string, so
			// they can still be read.
			return WinColorToStringSerializer.StringToColor(label.NamedColorValue);
		}
		public static void SetColor(this IAppointmentLabel label, Color color) {
			AppointmentLabel innerLabel = label as AppointmentLabel;
			// For any other implementation the call does nothing, because there is no color setter
			// to fall back on.
			if (innerLabel != null)
				innerLabel.Color = color;
		}
	}
	#endregion
}
