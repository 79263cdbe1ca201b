/*
 * Maps each status mask skin element name to its calculator. A top-mask calculator and a left-mask
 * calculator are created up front with the same look and feel and direction, and a lookup by any
 * other name raises an internal exception.
 */
namespace DevExpress.PeldaTia.Drawing  
{
	#region using
	using System.Collections;
	using DevExpress.Skins;
	using DevExpress.LookAndFeel;
	using DevExpress.Data;
	using DevExpress.Utils;
	using DevExpress.Utils.Drawing;
	using DevExpress.PeldaTia.Native;
	#endregion
	#region AppointmentStatusImageCalculatorFactory
	public class AppointmentStatusImageCalculatorFactory {
		readonly Hashtable calculatorsTable = new Hashtable();
		public AppointmentStatusImageCalculatorFactory(UserLookAndFeel lookAndFeel, bool IsRightToLeft) {
			calculatorsTable[SchedulerSkins.SkinAppointmentStatusTopMask] = new AppointmentStatusAtTopImageCalculator(lookAndFeel, SchedulerSkins.SkinAppointmentStatusTopMask, IsRightToLeft);
			calculatorsTable[SchedulerSkins.SkinAppointmentStatusLeftMask] = new AppointmentStatusAtLeftImageCalculator(lookAndFeel, SchedulerSkins.SkinAppointmentStatusLeftMask, IsRightToLeft);
		}
		public AppointmentStatusImageCalculator GetStatusImageCalculator(string maskSkinElementName) {
			// Hashtable returns null for a missing key, which triggers the exception below.
			AppointmentStatusImageCalculator result = (AppointmentStatusImageCalculator)calculatorsTable[maskSkinElementName];
			if (result == null)
				Exceptions.ThrowInternalException();
			return result;
		}
	}
	#endregion
}
