/*
 * Exposes the appointment view info associated with a scheduler brick.
 */
using DevExpress.PeldaTia.Drawing;
namespace DevExpress.PeldaTia.Printing.Native {
	public interface ISchedulerBrick {
		AppointmentViewInfo ViewInfo { get; }
	}
}
