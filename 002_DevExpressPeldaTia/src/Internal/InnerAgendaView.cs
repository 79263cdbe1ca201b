using System;
using System.Collections.Generic;
using System.Linq;
namespace DevExpress.PeldaTia {
	#region InnerAgendaView
	/// <summary>The agenda's logic: DayCount days from the start date, kept in the view's properties.</summary>
	public class InnerAgendaView : InnerSchedulerViewBase {
		public InnerAgendaView(IInnerSchedulerViewOwner owner, IAgendaViewProperties properties) : base(owner, properties) {
		}
		public override SchedulerViewType Type { get { return SchedulerViewType.Agenda; } }
		public new IAgendaViewProperties Properties { get { return (IAgendaViewProperties)base.Properties; } }
		public int DayCount { get { return Properties.DayCount; } set { Properties.DayCount = value; } }
		public override List<TimeInterval> GetVisibleDays() {
			return Enumerable.Range(0, DayCount).Select(i => new TimeInterval(Control.Start.AddDays(i), TimeSpan.FromDays(1))).ToList();
		}
	}
	#endregion
	#region AgendaViewDateTimeScrollController
	/// <summary>The agenda's grid scrolls by itself, so its date-time scroll bar moves the start date only.</summary>
	public class AgendaViewDateTimeScrollController : ViewDateTimeScrollController {
		public AgendaViewDateTimeScrollController(AgendaView view) : base(view) {
		}
	}
	#endregion
}
