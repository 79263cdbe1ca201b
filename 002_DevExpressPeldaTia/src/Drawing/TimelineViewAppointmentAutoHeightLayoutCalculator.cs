/*
 * Completes the timeline auto-height appointment layout calculator for TimelineView. It reaches
 * the view through its view info and uses the view's base time scale as the scale for layout.
 */
#region Using Directives

using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Native;
#endregion

namespace DevExpress.PeldaTia.Drawing {
	public class TimelineViewAppointmentAutoHeightLayoutCalculator : TimelineViewAppointmentAutoHeightLayoutCalculatorBase {
		public TimelineViewAppointmentAutoHeightLayoutCalculator(TimelineViewInfo viewInfo, AppointmentContentLayoutCalculator contentCalculator,
			GraphicsCache cache, AppointmentPainter painter)
			: base(viewInfo, contentCalculator, cache, painter) {
		}
		#region Properties
		/// <summary>
		/// This casts ViewInfo, so the view info given to the constructor must be a
		/// TimelineViewInfo.
		/// </summary>
		TimelineView View { get { return ((TimelineViewInfo)ViewInfo).View; } }
		#endregion
		protected internal override TimeScale CreateScale() {
			return View.GetBaseTimeScale();
		}
	}	
}
