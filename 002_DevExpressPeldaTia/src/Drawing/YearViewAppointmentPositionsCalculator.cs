/*
 * Declares an internal class for year-view appointment positions that has no members.
 */
namespace DevExpress.PeldaTia.Drawing {
	using DevExpress.PeldaTia.Native;
	#region YearViewAppointmentPositionsCalculator
	class YearViewAppointmentPositionsCalculator {
	}
	#endregion
}
