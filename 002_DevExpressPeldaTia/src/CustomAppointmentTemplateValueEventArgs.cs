/*
 * Defines the argument objects for three appointment HTML template events. One asks a handler for
 * the value of a named template field for an appointment, one exposes the built root element for
 * customizing, and one reports which template applies to an appointment. Every constructor is
 * internal, so only this assembly creates these objects. FieldValue is the one settable member,
 * the slot a handler fills in.
 */
using System;

namespace DevExpress.PeldaTia {
	using DevExpress.Utils.Html;

	#region CustomAppointmentTemplateValueEventArgs

	public class CustomAppointmentTemplateValueEventArgs : EventArgs {
		internal CustomAppointmentTemplateValueEventArgs(string fieldName, Appointment appointment) {
			FieldName = fieldName;
			this.Appointment = appointment;
		}

		public string FieldName { get; }
		public Appointment Appointment { get; }
		public object FieldValue { get; set; }
	}

	#endregion

	#region CustomizeAppointmentTemplateEventArgs

	public class CustomizeAppointmentTemplateEventArgs {
		internal CustomizeAppointmentTemplateEventArgs(DxHtmlRootElement htmlElement, Appointment appointment) {
			this.Appointment = appointment;
			HtmlElement = htmlElement;
		}

		public Appointment Appointment { get; }
		public DxHtmlRootElement HtmlElement { get; }
	}

	#endregion

	#region QueryAppointmentTemplateEventArgs

	public class QueryAppointmentTemplateEventArgs {
		internal QueryAppointmentTemplateEventArgs(Appointment appointment, HtmlTemplate template) {
			this.Appointment = appointment;
			Template = template;
		}

		public Appointment Appointment { get; }
		public HtmlTemplate Template { get; }
	}
	#endregion
}
