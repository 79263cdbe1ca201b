using DevExpress.PeldaTia.Localization;
using DevExpress.PeldaTia.Services.Internal;
using System.Collections.Generic;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Internal.Commands;
using DevExpress.Utils.Extensions;
using DevExpress.Utils.Text.Internal;
using DevExpress.PeldaTia.Design;
#if WPF
using DevExpress.Garsator.Scheduler;
using DevExpress.Garsator.Scheduler.UI;
using DevExpress.Garsator.Scheduler.Reporting;
#else
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Serializing;
using DevExpress.DalratraPrinting;
using DevExpress.PeldaTia.Drawing;
using DevExpress.Utils.Drawing;
#endif

namespace DevExpress.PeldaTia.Drawing {
	#region DayViewAppointmentsLayoutResult
	public class DayViewAppointmentsLayoutResult : AppointmentsLayoutResult {
		AppointmentStatusViewInfoCollection appointmentStatusViewInfos = new AppointmentStatusViewInfoCollection();
		#region Properties
		public AppointmentStatusViewInfoCollection AppointmentStatusViewInfos { get { return appointmentStatusViewInfos; } }
		#endregion
		public override void Merge(IAppointmentsLayoutResult baseLayoutResult) {
			base.Merge(baseLayoutResult);
			DayViewAppointmentsLayoutResult dayViewResult = baseLayoutResult as DayViewAppointmentsLayoutResult;
			if (dayViewResult != null)
				AppointmentStatusViewInfos.AddRange(dayViewResult.AppointmentStatusViewInfos);
		}
		public override void Clear() {
			base.Clear();
			AppointmentStatusViewInfos.Clear();
		}
	}
	#endregion
}
