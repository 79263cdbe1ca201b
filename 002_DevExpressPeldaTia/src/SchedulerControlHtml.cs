using System;
using System.ComponentModel;
using DevExpress.PeldaTia.Html;
using DevExpress.PeldaTia.Internal;
using DevExpress.Utils.DPI;
namespace DevExpress.PeldaTia {
	#region SchedulerControl
	/// <summary>
	/// HTML templates of appointments: the template of each appointment can be replaced
	/// (QueryAppointmentTemplate) and its element customized (CustomizeAppointmentTemplate); the
	/// fields a template binds are read from the appointment unless CustomAppointmentTemplateValue
	/// supplies a value; images come from HtmlImages.
	/// </summary>
	public partial class SchedulerControl {
		HtmlElementController htmlElementController;
		SchedulerHtmlTemplateContext htmlTemplateContext;
		/// <summary>The images templates show by id (an ImageCollection or ImageList).</summary>
		[DefaultValue(null)]
		public object HtmlImages { get; set; }
		public event QueryAppointmentTemplateEventHandler QueryAppointmentTemplate;
		public event EventHandler<CustomizeAppointmentTemplateEventArgs> CustomizeAppointmentTemplate;
		public event EventHandler<CustomAppointmentTemplateValueEventArgs> CustomAppointmentTemplateValue;
		internal HtmlElementController HtmlElementController {
			get { return htmlElementController ?? (htmlElementController = new HtmlElementController(this)); }
		}
		internal SchedulerHtmlTemplateContext HtmlTemplateContext {
			get { return htmlTemplateContext ?? (htmlTemplateContext = new SchedulerHtmlTemplateContext(this)); }
		}
		internal ScaleHelper ScaleHelper { get { return ScaleHelper.DefaultDpiScale; } }
		internal ScaleHelper ScaleDPI { get { return ScaleHelper; } }
		internal void RaiseQueryAppointmentTempate(QueryAppointmentTemplateEventArgs e) {
			if (QueryAppointmentTemplate != null)
				QueryAppointmentTemplate(this, e);
		}
		internal void RaiseCustomizeAppointmentTemplate(CustomizeAppointmentTemplateEventArgs e) {
			if (CustomizeAppointmentTemplate != null)
				CustomizeAppointmentTemplate(this, e);
		}
		/// <summary>The value a handler gives for a template field of the appointment; null when none does.</summary>
		internal object GetHtmlFieldValue(string fieldName, Appointment appointment) {
			if (CustomAppointmentTemplateValue == null)
				return null;
			CustomAppointmentTemplateValueEventArgs e = new CustomAppointmentTemplateValueEventArgs(fieldName, appointment);
			CustomAppointmentTemplateValue(this, e);
			return e.FieldValue;
		}
	}
	#endregion
}
