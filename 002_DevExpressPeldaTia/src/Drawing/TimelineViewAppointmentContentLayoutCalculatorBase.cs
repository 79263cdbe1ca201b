/*
 * Base class for timeline appointment content calculators. Its one change to the horizontal
 * calculator is the helper it creates: a TimelineAppointmentContentLayoutCalculatorHelper built
 * from the view info, status display type and format provider.
 */
using DevExpress.Utils.Text;
using DevExpress.Utils.Drawing;
using DevExpress.Utils;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Localization;
namespace DevExpress.PeldaTia.Drawing {
	#region TimelineViewAppointmentContentLayoutCalculatorBase
	public abstract class TimelineViewAppointmentContentLayoutCalculatorBase : HorizontalAppointmentContentLayoutCalculator {
		protected TimelineViewAppointmentContentLayoutCalculatorBase(ISupportAppointments viewInfo, AppointmentPainter painter)
			: base(viewInfo, painter) {
		}
		protected internal override AppointmentContentCalculatorHelper CreateContentLayoutCalculatorHelper() {
			return new TimelineAppointmentContentLayoutCalculatorHelper(ViewInfo, StatusDisplayType, FormatProvider);
		}
	}
	#endregion
}
