#if !SL
using System.Drawing;
using DevExpress.PeldaTia.Drawing;
namespace DevExpress.PeldaTia.Accessibility {
	public class ViewAccessibleObject : BaseViewAccessibleObject {
		public ViewAccessibleObject(SchedulerControlAccessibleObject parent, SchedulerViewBase viewBase)
			: base(parent, viewBase) {
		}
		public override Rectangle OffsetAccessibleClientBounds(Rectangle appointmentClientBounds) {
			return appointmentClientBounds;
		}
	}
}
#endif
