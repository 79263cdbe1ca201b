/*
 * Agenda-view version of the select-next-appointment command. It ignores the visible appointment
 * list it is given and lets the agenda view's layout info choose the next appointment.
 */
using DevExpress.Utils.Commands;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Commands;
namespace DevExpress.PeldaTia.Commands {
	public class AgendaViewSelectNextAppointmentCommand : SelectNextAppointmentCommand {
		public AgendaViewSelectNextAppointmentCommand(ISchedulerCommandTarget control) : base(control) { }
		public override SchedulerCommandId Id { get { return SchedulerCommandId.AgendaViewSelectNextAppointment; } }
		protected internal override IAppointmentView CalculateNewSelectedAppointmentViewInfo(System.Collections.Generic.IList<IAppointmentView> visibleAppointmentViews) {
			// Throws InvalidCastException if the agenda view's ViewInfo is not an AgendaViewInfo.
			return ((AgendaViewInfo)SchedulerControl.AgendaView.ViewInfo).SelectNextAppointmentViewInfo();
		}
	}
}
