/*
 * Preliminary layout result for the agenda view that adds a list of agenda appointment view infos,
 * created empty and returned by reference for callers to fill.
 */
using System.Collections.Generic;
using DevExpress.PeldaTia;
namespace DevExpress.PeldaTia.Drawing {
	public class AgendaViewPreliminaryLayoutResult : ViewInfoBasePreliminaryLayoutResult {
		List<AgendaAppointmentViewInfo> agendaAppointmentViewInfos;
		public AgendaViewPreliminaryLayoutResult()
			: base() {
			this.agendaAppointmentViewInfos = new List<AgendaAppointmentViewInfo>();
		}
		public List<AgendaAppointmentViewInfo> AgendaAppointmentViewInfos { get { return agendaAppointmentViewInfos; } }
	}
}
