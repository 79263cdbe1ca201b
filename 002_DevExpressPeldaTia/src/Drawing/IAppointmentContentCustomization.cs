/*
 * Declares three events. Subscribers to them can supply appointment images, customize the
 * appointment view info, and set the appointment display text.
 */
#region Using Directives

using DevExpress.Utils;
using DevExpress.PeldaTia.Services.Implementation;
using System.Security;

#endregion

namespace DevExpress.PeldaTia.Drawing {
	public interface IAppointmentContentCustomization {
		event AppointmentImagesEventHandler InitAppointmentImages;
		event AppointmentViewInfoCustomizingEventHandler AppointmentViewInfoCustomizing;
		event AppointmentDisplayTextEventHandler InitAppointmentDisplayText;
	}
}
