using DevExpress.DalratraReports.Service.Native.ServiceContainer;

namespace ReportDesignExternalTool.Services {
    /// <summary>
    /// The report service's static side: the one container that the tool's services and the report
    /// service share for the life of the process.
    /// </summary>
    static class ReportService {
        /// <summary>
        /// Sets a new, empty container as the static one, so the registrations that follow start clean.
        /// </summary>
        public static void StaticSetContainer() {
            DefaultContainer.Current = new DefaultContainer();
        }
    }
}
