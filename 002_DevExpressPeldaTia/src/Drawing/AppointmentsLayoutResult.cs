using DevExpress.PeldaTia.Internal.Commands;

namespace DevExpress.PeldaTia.Internal.Commands {
	#region IAppointmentsLayoutResult
	/// <summary>What a pass of the appointment layout calculators gives: the boxes and the more buttons it made.</summary>
	public interface IAppointmentsLayoutResult {
		DevExpress.PeldaTia.Drawing.AppointmentViewInfoCollection AppointmentViewInfos { get; }
		DevExpress.PeldaTia.Drawing.MoreButtonCollection MoreButtons { get; }
		void Merge(IAppointmentsLayoutResult baseLayoutResult);
		void Clear();
	}
	#endregion
}
namespace DevExpress.PeldaTia.Drawing {
	#region AppointmentsLayoutResult
	/// <summary>The boxes and more buttons a layout pass made; a result merged in adds its own to them.</summary>
	public class AppointmentsLayoutResult : IAppointmentsLayoutResult {
		readonly AppointmentViewInfoCollection appointmentViewInfos = new AppointmentViewInfoCollection();
		readonly MoreButtonCollection moreButtons = new MoreButtonCollection();
		public AppointmentViewInfoCollection AppointmentViewInfos { get { return appointmentViewInfos; } }
		public MoreButtonCollection MoreButtons { get { return moreButtons; } }
		public virtual void Merge(IAppointmentsLayoutResult baseLayoutResult) {
			AppointmentViewInfos.AddRange(baseLayoutResult.AppointmentViewInfos);
			MoreButtons.AddRange(baseLayoutResult.MoreButtons);
		}
		public virtual void Clear() {
			AppointmentViewInfos.Clear();
			MoreButtons.Clear();
		}
	}
	#endregion
}
