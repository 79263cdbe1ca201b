/*
 * Hosts the report service for the designer tool and builds reports from layouts it is sent. The
 * static constructor registers the thread factory. Each instance constructor registers the
 * document builder, exporter, report provider and serialization service in the default container.
 * The public ...ByReportLayout members forward to the base service.
 * TryCustomProcessInstanceIdentity turns a ReportLayoutIdentity into a report: it creates an
 * instance from the type name, loads the layout bytes into it, and attaches container services to
 * the report and its data sources.
 */
using DevExpress.Data.Entity;
using DevExpress.DataAccess;
using DevExpress.DataAccess.Json;
using DevExpress.DataAccess.Wizard.Services;
using DevExpress.DocumentServices.ServiceModel.DataContracts;
using DevExpress.DocumentServices.ServiceModel.DataContracts.Native;
using DevExpress.Utils;
using DevExpress.DalratraPrinting.Native;
using DevExpress.DalratraReports;
using DevExpress.DalratraReports.Design.Tool.Services;
using DevExpress.DalratraReports.Design.VSCore;
using DevExpress.DalratraReports.Service.Native.ServiceContainer;
using DevExpress.DalratraReports.Service.Native.Services;
using DevExpress.DalratraReports.Service.Native.Services.Factories;
using DevExpress.DalratraReports.Service.Native.Services.Transient;
using DevExpress.DalratraReports.Services;
using DevExpress.DalratraReports.UI;
using System;
using System.ComponentModel.Design;
using System.IO;
using System.Reflection;

namespace ReportDesignExternalTool.ReportService {
    class DesignerReportService : DevExpress.DalratraReports.Service.ReportService, IReportServiceEx {
        readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// A static constructor runs once per application domain, before the first instance is
        /// created.
        /// </summary>
        static DesignerReportService() {
            DefaultContainer.Current.RegisterType<IThreadFactoryService, DesignerThreadFactoryService>();
        }
        public DesignerReportService() {
            // As singletons, one builder and one exporter, each holding its client, serve every
            // request. The report provider is transient, so each resolve gets a new one.
            DefaultContainer.Current.RegisterType<IDocumentBuilder, DesignerDocumentBuilder>(ContainerRegistrationKind.Singleton);
            DefaultContainer.Current.RegisterType<IDocumentExporter, DesignerDocumentExporter>(ContainerRegistrationKind.Singleton);
            DefaultContainer.Current.RegisterType<IReportProvider, DesignerReportProvider>(ContainerRegistrationKind.Transient);
            DefaultContainer.Current.RegisterType<ISerializationService, DesignerSerializationService>();
        }
        public DocumentId StartBuildByReportLayout(ReportLayoutIdentity identity, ReportBuildArgs args) {
            return base.StartBuild(identity, args);
        }

        public ReportParameterContainer GetReportParametersByReportLayout(ReportLayoutIdentity identity) {
            return base.GetReportParameters(identity);
        }

        public ParameterLookUpValues[] GetLookUpValuesByReportLayout(ReportLayoutIdentity identity, ReportParameter[] parameterValues, string[] requiredParameterPaths) {
            return base.GetLookUpValues(identity, parameterValues, requiredParameterPaths);
        }

        /// <summary>
        /// Copies the whole exported stream into memory and returns its bytes. The outer using
        /// disposes the source stream after the copy.
        /// </summary>
        public byte[] GetExportedDocumentAsBytes(ExportId exportId){
            Stream documentStream = GetExportedDocument(exportId);
            using (documentStream) {
                using (var memoryStream = new MemoryStream()) {
                    documentStream.CopyTo(memoryStream);
                    return memoryStream.ToArray();
                }
            }
        }

        /// <summary>
        /// An empty or null TypeName returns false without trying to create a report. Any exception
        /// during creation, layout loading or service setup is swallowed, and the method returns
        /// false with a null result.
        /// </summary>
        protected override bool TryCustomProcessInstanceIdentity(InstanceIdentity identity, out DalratraReport result) {
            result = null;
            var layout = Guard.ArgumentMatchType<ReportLayoutIdentity>(identity, "identity");
            if (string.IsNullOrEmpty(layout.TypeName)) {
                return false;
            }
            try {
                result = ResolveReport(layout);
                // The layout is loaded into the instance created from the type name. The stream
                // only wraps the layout byte array.
                using(var stream = new MemoryStream(layout.ReportLayout)) {
                    result.LoadLayout(stream);
                }
                AddServicesToReport(result);
                return true;
            }
            catch {
                result = null;
                return false;
            }
        }
        /// <summary>
        /// Never returns null: a null result or an exception from the factory both fall back to a
        /// plain DalratraReport.
        /// </summary>
        DalratraReport ResolveReport(ReportLayoutIdentity indentity) {
            var factory = DefaultContainer.Current.Resolve<IReportFactory>();
            log.Info("ResolveReport: Type Name - '" + indentity.TypeName + "'");
            try {
                return factory.Create(indentity.TypeName) ?? new DalratraReport();
            } catch(Exception e) {
                log.Warn($"{nameof(ResolveReport)}: Exception: {e}");
            }
            log.Info("ResolveReport: Fallback to the default DalratraReport instance.");
            return new DalratraReport();
        }

        /// <summary>
        /// The report gets each service that resolves to a non-null value. XPObjectSource data
        /// sources only get the connection strings provider. Every other data source has each of
        /// the five services replaced with the container's instance.
        /// </summary>
        void AddServicesToReport(DalratraReport report) {
            AddServiceToReport<IConnectionProviderService>(report);
            AddServiceToReport<IJsonDataConnectionProviderService>(report);
            AddServiceToReport<DevExpress.DataAccess.MongoDB.IMongoDBConnectionProviderService>(report);
            AddServiceToReport<IReportProvider>(report);
            AddServiceToReport<IConnectionStringsProvider>(report);
            foreach(var dataSource in report.GetDataSources<DataComponentBase>(false)) {
                if(dataSource is DevExpress.Xpo.XPObjectSource) {
                    ((DevExpress.Xpo.XPObjectSource)dataSource).ConnectionStringsProvider
                        = DefaultContainer.Current.Resolve<IConnectionStringsProvider>();
                    continue;
                }
                AddOrReplaceService<IConnectionProviderService>(dataSource);
                AddOrReplaceService<IJsonDataConnectionProviderService>(dataSource);
                AddOrReplaceService<DevExpress.DataAccess.MongoDB.IMongoDBConnectionProviderService>(dataSource);
                AddOrReplaceService<IReportProvider>(dataSource);
                AddOrReplaceService<IConnectionStringsProvider>(dataSource);
            }
        }
        /// <summary>
        /// Adds nothing when the container resolves null for T.
        /// </summary>
        void AddServiceToReport<T>(IServiceContainer report) {
            var service = DefaultContainer.Current.Resolve<T>();
            if(service != null) {
                report.AddService(service);
            }
        }
        /// <summary>
        /// An existing T registration is removed first, so the container ends up holding the
        /// resolved instance. Nothing changes when the resolve gives null.
        /// </summary>
        void AddOrReplaceService<T>(IServiceContainer container) {
            var service = DefaultContainer.Current.Resolve<T>();
            if (service != null) {
                if (container.GetService(typeof(T)) != null) {
                    container.RemoveService<T>();
                }
                container.AddService(service);
            }
        }

    }
}
