/*
 * Holds an appointment's view info together with its layout info as one pair whose references
 * never change after construction.
 */
using DevExpress.PeldaTia.Drawing;

namespace DevExpress.PeldaTia.Internal {
	internal class AppointmentViewInfoLayoutInfoPair {
		public AppointmentViewInfoLayoutInfoPair(AppointmentViewInfo viewInfo, AppointmentLayoutInfo layoutInfo) {
			this.ViewInfo = viewInfo;
			this.LayoutInfo = layoutInfo;
		}
		public AppointmentViewInfo ViewInfo { get; }
		public AppointmentLayoutInfo LayoutInfo { get; }
	}
}
