/*
 * Completes the timeline fixed-height appointment layout calculator for TimelineView. It exposes
 * the view through a cast of the view info and takes the view's base time scale as the layout
 * scale.
 */
#region Using Directives

using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Native;
#endregion

namespace DevExpress.PeldaTia.Drawing {
	#region TimelineViewAppointmentFixedHeightLayoutCalculator
	public class TimelineViewAppointmentFixedHeightLayoutCalculator : TimelineViewAppointmentFixedHeightLayoutCalculatorBase {
		public TimelineViewAppointmentFixedHeightLayoutCalculator(TimelineViewInfo viewInfo, AppointmentContentLayoutCalculator contentCalculator,
			GraphicsCache cache, AppointmentPainter painter)
			: base(viewInfo, contentCalculator, cache, painter) {
		}
		#region Properties
		/// <summary>
		/// The cast throws if the view info passed to the constructor is not a TimelineViewInfo.
		/// </summary>
		protected internal TimelineView View { get { return ((TimelineViewInfo)ViewInfo).View; } }
		#endregion
		protected internal override TimeScale CreateScale() {
			return View.GetBaseTimeScale();
		}
	}
	#endregion
}
