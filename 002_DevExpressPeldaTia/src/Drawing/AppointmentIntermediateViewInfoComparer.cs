/*
 * Adapts an AppointmentBaseComparer to order AppointmentIntermediateViewInfo items; the comparison
 * itself is inherited from the core comparer.
 */
using DevExpress.PeldaTia;

namespace DevExpress.PeldaTia.Drawing {
	public class AppointmentIntermediateViewInfoComparer : AppointmentIntermediateViewInfoCoreComparer<AppointmentIntermediateViewInfo> {
		public AppointmentIntermediateViewInfoComparer(AppointmentBaseComparer aptComparer)
			: base(aptComparer) { }
	}
}
