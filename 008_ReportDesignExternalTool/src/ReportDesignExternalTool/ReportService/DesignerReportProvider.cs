/*
 * Resolves a report from a string id. A null, empty or whitespace id gives null. Otherwise
 * DefaultReportProvider is tried first. If that throws FileNotFoundException, the id is passed to
 * an IReportFactory resolved from the default container. Any other exception from the default
 * provider propagates.
 */
using System.IO;
using System.Reflection;
using DevExpress.DalratraReports.Design.Tool.Services;
using DevExpress.DalratraReports.Service.Native.ServiceContainer;
using DevExpress.DalratraReports.Service.Native.Services.Factories;
using DevExpress.DalratraReports.Services;
using DevExpress.DalratraReports.UI;

namespace ReportDesignExternalTool.ReportService {
    public class DesignerReportProvider : IReportProvider {
        readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// One DefaultReportProvider is kept per instance and asked before the factory.
        /// </summary>
        readonly DefaultReportProvider defaultprovider = new DefaultReportProvider();

        public DesignerReportProvider() {
        }

        public DalratraReport GetReport(string id, ReportProviderContext context) {
            log.Info("GetReport: id = '" + id + "'");
            if (string.IsNullOrWhiteSpace(id))
                return null;
            try {
                var report = defaultprovider.GetReport(id, context);
                log.Info("GetReport: resolved by DefaultReportProvider.");
                return report;
            }
            catch (FileNotFoundException) {
            }
            log.Info("GetReport: try to resolve using IReportFactory.");
            var reportFactory = DefaultContainer.Current.Resolve<IReportFactory>();
            return reportFactory.Create(id);
        }
    }
}
