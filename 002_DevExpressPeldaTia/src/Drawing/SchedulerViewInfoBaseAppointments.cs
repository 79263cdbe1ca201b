using System;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.PeldaTia.Html;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Services;
namespace DevExpress.PeldaTia.Drawing {
	#region ISupportAppointmentsBase
	/// <summary>What appointment layout needs of a view info whatever it draws: whether layout may run on other threads, and how appointments are ordered.</summary>
	public interface ISupportAppointmentsBase {
		SchedulerAsyncMode UseAsyncMode { get; }
		AppointmentComparerProvider AppointmentComparerProvider { get; }
	}
	#endregion
	#region SchedulerViewInfoBase
	/// <summary>
	/// A view info as its appointments' calculators see it: appearances and more buttons of the
	/// view, labels and statuses of the control's storage, the control's HTML template context.
	/// The control lays out on its own thread, sets no appointment images of its own (the default
	/// ones are used) and no format-string service.
	/// </summary>
	public abstract partial class SchedulerViewInfoBase : ISupportAppointments {
		AppointmentComparerProvider appointmentComparerProvider;
		public SchedulerAsyncMode UseAsyncMode { get { return SchedulerAsyncMode.Sync; } }
		AppointmentComparerProvider ISupportAppointmentsBase.AppointmentComparerProvider {
			get {
				if (appointmentComparerProvider == null) {
					SchedulerDataStorage storage = View.Control.DataStorage;
					appointmentComparerProvider = new AppointmentItemComparerProvider(View.Control.Site, storage == null ? null : storage.Appointments);
				}
				return appointmentComparerProvider;
			}
		}
		object ISupportAppointments.AppointmentImages { get { return null; } }
		public Size CalculateMoreButtonMinSize() {
			return Size.Empty;
		}
		AppearanceObject ISupportAppointments.AppointmentAppearance { get { return PaintAppearance.Appointment; } }
		public MoreButton CreateMoreButton() {
			return new MoreButton(PaintAppearance.MoreButton, PaintAppearance.MoreButtonHovered);
		}
		bool ISupportAppointments.ShowMoreButtons { get { return View.ShowMoreButtons; } }
		bool ISupportAppointments.ShowClippedImages { get { return false; } }
		bool ISupportAppointments.ShowClippedText { get { return true; } }
		IAppointmentFormatStringService ISupportAppointments.GetFormatStringProvider() {
			return View.Control.GetService<IAppointmentFormatStringService>();
		}
		IAppointmentStatus ISupportAppointments.GetStatus(object statusId) {
			SchedulerDataStorage storage = View.Control.DataStorage;
			return storage == null ? null : storage.Statuses.Items.GetById(statusId);
		}
		Color ISupportAppointments.GetLabelColor(object labelId) {
			SchedulerDataStorage storage = View.Control.DataStorage;
			return storage == null ? Color.Empty : storage.GetLabelColor(labelId);
		}
		bool ISupportAppointments.DrawMoreButtonsOverAppointments { get { return false; } }
		public bool ShouldShowContainerScrollBar() {
			return false;
		}
		SchedulerHtmlTemplateContext ISupportAppointments.HtmlTemplateContext { get { return View.Control.HtmlTemplateContext; } }
		bool ISupportAppointments.OverriddenAppointmentForeColor { get { return false; } }
		AppointmentImageProvider ISupportAppointments.AppointmentImageProvider { get { return new AppointmentImageProvider(null, null); } }
		ImageCollection ISupportAppointments.DefaultAppointmentImages { get { return null; } }
		SvgImageCollection ISupportAppointments.DefaultAppointmentSvgImages { get { return null; } }
	}
	#endregion
}
namespace DevExpress.PeldaTia.Services {
	#region IAppointmentFormatStringService
	/// <summary>Format strings an application supplies for appointment times, as a control service.</summary>
	public interface IAppointmentFormatStringService {
	}
	#endregion
}
namespace DevExpress.PeldaTia.Services {
	#region ITimeRulerFormatStringService
	/// <summary>Format strings an application supplies for the time ruler's captions, as a control service.</summary>
	public interface ITimeRulerFormatStringService {
	}
	#endregion
}
