/*
 * Picks the culture for dates from WindowsFormsSettings. It returns CurrentCulture when the
 * setting asks for it, and CurrentUICulture for every other setting value.
 */
using DevExpress.PeldaTia.Native;
using System.Globalization;
using DevExpress.DalratraEditors;

namespace DevExpress.PeldaTia.Internal {
	#region WinPreferredDateTimeCultureProvider
	internal class WinPreferredDateTimeCultureProvider : IPreferredDateTimeCultureProvider {
		#region IPreferredDateTimeCultureProvider Members
		public CultureInfo CultureInfo { 
			get {
				if (WindowsFormsSettings.PreferredDateTimeCulture == DateTimeCulture.CurrentCulture)
					return CultureInfo.CurrentCulture;
				return CultureInfo.CurrentUICulture;
			} 
		}
		#endregion
	}
	#endregion
}
