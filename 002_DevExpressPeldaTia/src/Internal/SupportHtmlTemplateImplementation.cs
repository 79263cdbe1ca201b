/*
 * Answers an HTML template's data requests for one appointment view. Display values and images are
 * asked first from the scheduler's template context, then read by reflection from the appointment
 * view info. Plain values come from reflection only, and value lookups that fail or return null
 * become empty strings.
 */
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using DevExpress.Utils.Html;
using DevExpress.Utils.Html.Dom;
using DevExpress.PeldaTia.Html;
namespace DevExpress.PeldaTia.Internal {
    class SupportHtmlTemplateImplementation : IDxHtmlClient {
        public SupportHtmlTemplateImplementation(AppointmentViewInfo appointmentViewInfo, ISupportAppointments context) {
            AppointmentViewInfo = appointmentViewInfo;
            // Only the supplied object's HtmlTemplateContext is kept.
            Context = context.HtmlTemplateContext;
        }
        public AppointmentViewInfo AppointmentViewInfo { get; }
        public SchedulerHtmlTemplateContext Context { get; }
        string IDxHtmlClient.GetDisplayValue(string fieldName, DxHtmlElementBase element) {
            string result = Context.GetDisplayValue(fieldName, AppointmentViewInfo.Appointment);
            if (result != null)
                return result;
            try {
                object value = ReflectionUtils.GetPropertyValueForHtml(AppointmentViewInfo, fieldName);
                return (value != null) ? value.ToString() : string.Empty;
            } catch {
                return string.Empty;
            }
        }
        object IDxHtmlClient.GetValue(string fieldName, DxHtmlElementBase element) {
            try {
                object value = ReflectionUtils.GetPropertyValueForHtml(AppointmentViewInfo, fieldName);
                // Returns the value's string form, not the object itself.
                return (value != null) ? value.ToString() : string.Empty;
            } catch {
                return string.Empty;
            }
        }
        object IDxHtmlClient.GetImage(string imageId, bool field, DxHtmlElementBase element) {
            object result = Context.GetImage(imageId, AppointmentViewInfo.Appointment, field);
            // Reflection is tried only for field-bound images. A named image the context cannot
            // supply stays null.
            if (result == null && field)
                return ReflectionUtils.GetPropertyValueForHtml(AppointmentViewInfo, imageId);
            return result;
        }
        DxHtmlRootElement IDxHtmlClient.Element {
            get { return AppointmentViewInfo.HtmlElement; }
        }
    }
}
