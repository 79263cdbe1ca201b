/*
 * Ties one appointment's view info to the scheduler's appointment context buttons and their
 * options, supplying the rectangles the base class uses for activation, layout and drawing. The
 * constructor registers this object on the view info, which is how ContextButtonsMouseHandler
 * finds it from a hit.
 */
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.UI;

namespace DevExpress.PeldaTia.Native {
	public class SupportContextItemAppointment : SupportContextItemObject {
		readonly AppointmentViewInfo appointmentViewInfo;
		protected override ObjectInfoArgs ObjectInfo { get { return appointmentViewInfo; } }
		protected override ContextItemCollection ContextItems { get { return Scheduler.AppointmentContextButtons; } }
		protected override SchedulerContextItemCollectionOptions Options { get { return Scheduler.OptionsAppointmentContextButtons; } }
		protected override Rectangle ActivationBounds { get { return appointmentViewInfo.GetVisualInnerBounds(); } }
		/// <summary>
		/// With KeepInView set and a scroll container present, the display area is clipped to the
		/// container's ClipBounds so the buttons are placed in the visible part. DrawBounds stays
		/// unclipped.
		/// </summary>
		protected override Rectangle DisplayBounds {
			get {
				Rectangle result = appointmentViewInfo.GetVisualBounds();
				SchedulerViewCellContainer scrollContainer = appointmentViewInfo.ScrollContainer;
				if(scrollContainer != null && Options.KeepInView)
					result.Intersect(scrollContainer.ClipBounds);
				return result;
			}
		}
		protected override Rectangle DrawBounds { get { return appointmentViewInfo.GetVisualBounds(); } }
		public SupportContextItemAppointment(SchedulerControl scheduler, AppointmentViewInfo appointmentViewInfo)
			: base(scheduler) {
			this.appointmentViewInfo = appointmentViewInfo;
			((ISchedulerSupportContextItems)this.appointmentViewInfo).SupportContextItemObject = this;
		}
	}
}
