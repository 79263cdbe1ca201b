using DevExpress.Utils;
using System.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	#region AppointmentDefaultAppearancesHelper
	/// <summary>
	/// The default appearance of appointments, the same in every paint style: window text on the
	/// window colour (a label colours the box when it has one), aligned as the view needs.
	/// </summary>
	public sealed class AppointmentDefaultAppearancesHelper {
		AppointmentDefaultAppearancesHelper() {
		}
		public static AppearanceDefaultInfo CreateAppointmentAppearance(VertAlignment vAlign) {
			return new AppearanceDefaultInfo("Appointment",
				new AppearanceDefault(SystemColors.WindowText, SystemColors.Window, SystemColors.WindowFrame, SystemColors.Window, HorzAlignment.Default, vAlign));
		}
	}
	#endregion
}
