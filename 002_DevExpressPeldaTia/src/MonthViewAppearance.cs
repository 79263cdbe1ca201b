/*
 * Month view appearance adds no members and uses the week view's appearance settings as they are.
 */
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.PeldaTia.Localization;
using DevExpress.PeldaTia.Drawing;
#pragma warning disable 1591
namespace DevExpress.PeldaTia {
	#region MonthViewAppearance
	public class MonthViewAppearance : WeekViewAppearance {
	}
	#endregion
}
