using System.Collections.Generic;
using DevExpress.PeldaTia.Drawing;
namespace DevExpress.PeldaTia.Commands {
	/// <summary>In the agenda view, the previous appointment is the one in the row above the focused one of the agenda's grid.</summary>
	public class AgendaViewSelectPrevAppointment : SelectPrevAppointmentCommand {
		public AgendaViewSelectPrevAppointment(ISchedulerCommandTarget control) : base(control) { }
		public override SchedulerCommandId Id { get { return SchedulerCommandId.AgendaViewSelectPrevAppointment; } }
		protected internal override IAppointmentView CalculateNewSelectedAppointmentViewInfo(IList<IAppointmentView> visibleAppointmentViews) {
			return ((AgendaViewInfo)SchedulerControl.AgendaView.ViewInfo).SelectPrevAppointmentViewInfo();
		}
	}
	/// <summary>Shows the agenda's next interval: the days that follow the ones listed.</summary>
	public class AgendaViewMoveNextInterval : NavigateViewForwardCommand {
		public AgendaViewMoveNextInterval(ISchedulerCommandTarget target) : base(target) { }
		public override SchedulerCommandId Id { get { return SchedulerCommandId.AgendaViewMoveNextInterval; } }
	}
	/// <summary>Shows the agenda's previous interval: the days that come before the ones listed.</summary>
	public class AgendaViewMovePrevInterval : NavigateViewBackwardCommand {
		public AgendaViewMovePrevInterval(ISchedulerCommandTarget target) : base(target) { }
		public override SchedulerCommandId Id { get { return SchedulerCommandId.AgendaViewMovePrevInterval; } }
	}
}
