#if !SL
using System.Drawing;
using DevExpress.Utils;
using DevExpress.PeldaTia.Drawing;
namespace DevExpress.PeldaTia.Accessibility {
	public class AgendaViewAccessibleObject : BaseViewAccessibleObject {
		public AgendaViewAccessibleObject(SchedulerControlAccessibleObject parent, AgendaView viewBase)
			: base(parent, viewBase) {
		}
		public override Rectangle OffsetAccessibleClientBounds(Rectangle appointmentClientBounds) {
			SchedulerViewInfoBase viewInfo = View.ViewInfo;
			if (viewInfo == null)
				return appointmentClientBounds;
			appointmentClientBounds.Offset(viewInfo.Bounds.Location);
			return appointmentClientBounds;
		}
	}
}
#endif
