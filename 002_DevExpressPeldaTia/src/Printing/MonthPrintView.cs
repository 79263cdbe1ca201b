using DevExpress.PeldaTia.Internal;
namespace DevExpress.PeldaTia.Printing {
	#region MonthPrintView
	/// <summary>
	/// The month view a page is printed from: its layout context lays each week's appointments
	/// only over the cells whose content the view info shows (MonthPrintViewLayoutContext).
	/// </summary>
	public class MonthPrintView : MonthView {
		public MonthPrintView(SchedulerControl control) : base(control) {
		}
		protected override LayoutContextBase CreateLayoutContext() {
			return new MonthPrintViewLayoutContext(this);
		}
	}
	#endregion
}
