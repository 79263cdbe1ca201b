/*
 * Reuses the month-view intermediate appointment calculation for the Day view: the constructor
 * forwards every setting unchanged, and only the positions calculator is replaced.
 */
namespace DevExpress.PeldaTia.Drawing {
	using DevExpress.PeldaTia;
	using System.Threading;
	#region DayViewAppointmentIntermediateViewInfosCalculator
	class DayViewAppointmentIntermediateViewInfosCalculator : MonthViewIntermediateViewInfosCalculator {
		public DayViewAppointmentIntermediateViewInfosCalculator(AppointmentSnapToCellsMode snapToCells, double appointmentMinHeight, double cellHeight, AppointmentIntermediateLayoutCalculatorCore calculator, CancellationToken token) : base(snapToCells, appointmentMinHeight, cellHeight, calculator, token) {
		}
		/// <summary>
		/// The base class calls this factory hook, so this is where Day view positioning takes over
		/// from the month-view logic.
		/// </summary>
		protected override MonthViewAppointmentPositionsCalculator CreateAppointmentIndexesCalculator() {
			return new DayViewAppointmentPositionsCalculator();
		}
	}
	#endregion
}
