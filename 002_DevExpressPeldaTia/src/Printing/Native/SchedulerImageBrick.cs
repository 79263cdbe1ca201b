/*
 * An image brick that keeps the appointment view info it was created for and exposes it read-only
 * through the scheduler brick interface.
 */
using DevExpress.DalratraPrinting;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using DevExpress.Utils;

namespace DevExpress.PeldaTia.Printing.Native {
	public class SchedulerImageBrick : ImageBrick, ISchedulerBrick {
		public SchedulerImageBrick(AppointmentViewInfo viewInfo) {
			this.ViewInfo = viewInfo;
		}
		#region ISchedulerBrick Members
		public AppointmentViewInfo ViewInfo { get; private set; }
		#endregion
	}
}
