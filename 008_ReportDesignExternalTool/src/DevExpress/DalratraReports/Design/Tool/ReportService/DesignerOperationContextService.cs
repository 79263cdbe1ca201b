/*
 * Reports a fixed client version string to whatever asks the operation context for it.
 */
using System;
using DevExpress.DalratraReports.Security;
using DevExpress.DalratraReports.Service.Native.Services;

namespace DevExpress.DalratraReports.Design.Tool.ReportService{
    class DesignerOperationContextService : IOperationContextService {
        public Version ClientVersion {
            get => new Version("22.1.8.0");
        }
    }
}
