/*
 * Produces the HTML element used to draw an appointment. It raises the scheduler's template query
 * event, then parses the resulting template once per distinct hash code into the per-thread cache
 * tied to the scheduler. It wraps the cached tree in a fresh root element and raises the customize
 * event on it. It also forwards designer change notifications through the component change service
 * of the scheduler's site.
 */
using System.ComponentModel.Design;
using DevExpress.Utils.Html;
using DevExpress.Utils.Html.Dom;
namespace DevExpress.PeldaTia.Internal {
    class HtmlElementController {
        IComponentChangeService componentChangeService;
        public HtmlElementController(SchedulerControl scheduler) {
            Scheduler = scheduler;
        }
        SchedulerControl Scheduler { get; }
        public DxHtmlRootElement GetHtmlElement(Appointment appointment, SchedulerHtmlTemplateItem template) {
            HtmlTemplate htmlTemplate = new HtmlTemplate(template.Template, template.Styles);
            QueryAppointmentTemplateEventArgs args = new QueryAppointmentTemplateEventArgs(appointment, htmlTemplate);
            Scheduler.RaiseQueryAppointmentTempate(args);
            // This check runs after the query event, so handler changes to the template are seen.
            // An empty template yields null.
            if (htmlTemplate.IsEmpty)
                return null;
            int key = htmlTemplate.GetHashCode();
            DxHtmlElementCache cache = DxHtmlElementCache.GetThreadSafeCache(Scheduler);
            DxHtmlDocumentRootNode rootNode = cache.Get(key);
            if (rootNode == null) {
                rootNode = DxHtmlParser.Default.Parse(htmlTemplate.Template, CssParser.Default.Parse(htmlTemplate.Styles));
                cache.Add(key, rootNode);
            }
            // Each call gets a new root element over the shared parsed tree, so each customize
            // event works on its own element.
            DxHtmlRootElement result = new DxHtmlRootElement(rootNode, null);
            Scheduler.RaiseCustomizeAppointmentTemplate(new CustomizeAppointmentTemplateEventArgs(result, appointment));
            return result;
        }
        protected internal IComponentChangeService ComponentChangeService {
            get {
                // A null result is not stored, so the lookup repeats on every access until the
                // scheduler's site offers the service.
                if (componentChangeService == null)
                    componentChangeService = GetIComponentChangeService();
                return componentChangeService;
            }
        }
        internal void FireChanging() {
            // Without a site or service, the notification is skipped.
            if (ComponentChangeService == null) return;
            ComponentChangeService.OnComponentChanging(this, null);
        }
        internal void FireChanged() {
            if (ComponentChangeService == null) return;
            ComponentChangeService.OnComponentChanged(this, null, null, null);
        }
        IComponentChangeService GetIComponentChangeService() {
            if (Scheduler?.Site == null) return null;
            return Scheduler.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
        }
    }
}
