// Stand-in for DevExpress.DalratraReports' report service (outside code, not served): it builds,
// prints and exports documents of the stand-in report through the builder, exporter and thread
// factory found in the service container, keeping each document, print and export by id.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.DalratraPrinting;
using DevExpress.DalratraReports.Diagnostics;
using DevExpress.DalratraReports.Service.Native.ServiceContainer;
using DevExpress.DalratraReports.Service.Native.Services;
using DevExpress.DalratraReports.Service.Native.Services.Factories;
using DevExpress.DalratraReports.Service.Native.Services.Transient;
using DevExpress.DalratraReports.UI;
using DevExpress.DocumentServices.ServiceModel.DataContracts;
using TaskStatus = DevExpress.DocumentServices.ServiceModel.DataContracts.TaskStatus;

namespace DevExpress.DalratraReports.Services {
    /// <summary>
    /// ReportService gets its report from TryCustomProcessInstanceIdentity, which returns false and
    /// so makes GetReport throw unless a subclass overrides it, then sets parameter values by name
    /// and builds the document on the thread factory service found in DefaultContainer.Current, or
    /// on a new ThreadFactoryService when none is registered. Builds are kept by document id, and
    /// prints and exports are kept as byte tasks by their own ids. Reading pages, printing or
    /// exporting before a build has completed throws InvalidOperationException. Exports go through
    /// IDocumentExporter, as text with pages separated by form feeds or as HTML.
    /// </summary>
    public class ReportProviderContext { }
    public interface IReportProvider {
        DalratraReport GetReport(string id, ReportProviderContext context);
    }
    public interface IReportFactory {
        DalratraReport Create(string typeName);
    }
    /// <summary>Creates a report of the class the name gives; null for a class that is not a report.</summary>
    public class ReportFactory : IReportFactory {
        public DalratraReport Create(string typeName) {
            var type = Type.GetType(typeName, false);
            return type != null && typeof(DalratraReport).IsAssignableFrom(type) ? (DalratraReport)Activator.CreateInstance(type) : null;
        }
    }
    /// <summary>Reads a report layout from a file named by the id.</summary>
    public class DefaultReportProvider : IReportProvider {
        public DalratraReport GetReport(string id, ReportProviderContext context) {
            if(!File.Exists(id))
                throw new FileNotFoundException("Report layout not found.", id);
            var report = new DalratraReport();
            using(var stream = File.OpenRead(id))
                report.LoadLayout(stream);
            return report;
        }
    }
}

namespace DevExpress.DalratraReports.Service.Native {
    public class StubConfigurationSettings : IConfigurationSettings {
        public int DocumentStoreLifetimeMinutes => 60;
    }
}

namespace DevExpress.DalratraReports.Service.Native.Extensions {
    public static class CallContextHelper {
        public static void SetData(string name, object value) => CallContext.LogicalSetData(name, value);
    }

    /// <summary>Gives a report or printing system its design-time error container for one build or export.</summary>
    public static class XRCallContextHelper {
        public static void InitializeDesignServices(object target, object owner) {
            if(target is DalratraReport report && report.GetService<DevExpress.DalratraPrinting.Diagnostics.IErrorContainer>() == null)
                report.AddService(typeof(DevExpress.DalratraPrinting.Diagnostics.IErrorContainer), new ErrorContainer());
            if(target is PrintingSystemBase ps && ps.GetService<DevExpress.DalratraPrinting.Diagnostics.IErrorContainer>() == null)
                ps.AddService(typeof(DevExpress.DalratraPrinting.Diagnostics.IErrorContainer), new ErrorContainer());
        }
        public static void FinalizeDesignServices(object target, object owner) {
            if(target is DalratraReport report)
                report.RemoveService(typeof(DevExpress.DalratraPrinting.Diagnostics.IErrorContainer));
        }
        public static void InitializeReportGenerationAndExport(object report, object owner) => CallContextHelper.SetData("DXperience.Reporting", 1);
        public static void InitializeReportExport(object printingSystem, object owner) => CallContextHelper.SetData("DXperience.Reporting", 1);
    }
}

namespace DevExpress.DalratraReports.Service.Native.Services.Factories {
    public interface IDocumentMediatorFactory {
        IDocumentMediator Create();
    }
    public class DocumentMediatorFactory : IDocumentMediatorFactory {
        public IDocumentMediator Create() => new DocumentMediator();
    }
    public interface IDocumentBuildFactory { }
    public interface IPagesRequestProcessor { }
    public interface IExtensionsFactory { }
    public interface IExportFactory { }
}

namespace DevExpress.DalratraReports.Service.Native.Services.Transient {
    public interface IDocumentMediator {
        object PageData { get; }
        List<string> Pages { get; }
        PrintingSystemBase PrintingSystem { get; set; }
        void SetPageData(object pageData);
    }
    public class DocumentMediator : IDocumentMediator {
        public object PageData { get; private set; }
        public List<string> Pages { get; } = new List<string>();
        public PrintingSystemBase PrintingSystem { get; set; }
        public void SetPageData(object pageData) { PageData = pageData; }
    }
    public interface IExportMediator {
        Stream Stream { get; }
    }
    public class ExportMediator : IExportMediator {
        public Stream Stream { get; } = new MemoryStream();
    }
}

namespace DevExpress.DalratraReports.Service.Native.Services {
    public interface IConfigurationSettings {
        int DocumentStoreLifetimeMinutes { get; }
    }
    public interface IConfigurationSettingsProvider {
        IConfigurationSettings ConfigurationSettings { get; }
    }
    public interface IOperationContextService {
        Version ClientVersion { get; }
    }

    public interface IThreadFactoryService {
        Task StartNew(Action action);
    }
    /// <summary>Runs each action on its own thread under the principal its state carries.</summary>
    public class ThreadFactoryService : IThreadFactoryService {
        public class ThreadState {
            public ThreadState(Action action, WindowsIdentity identity, IPrincipal principal, TaskCompletionSource<object> completion, object parentState) {
                Action = action;
                Principal = principal;
                Completion = completion;
            }
            public Action Action { get; }
            public IPrincipal Principal { get; }
            public TaskCompletionSource<object> Completion { get; }
        }
        protected virtual ThreadState CreateThreadState(Action action) =>
            new ThreadState(action, null, Thread.CurrentPrincipal, new TaskCompletionSource<object>(), CreateParentThreadStateObject());
        protected object CreateParentThreadStateObject() => CallContext.LogicalGetData("DXperience.Reporting");
        public Task StartNew(Action action) {
            var state = CreateThreadState(action);
            var thread = new Thread(() => {
                Thread.CurrentPrincipal = state.Principal;
                try {
                    state.Action();
                    state.Completion.SetResult(null);
                } catch(Exception e) {
                    state.Completion.SetException(e);
                }
            }) { IsBackground = true };
            thread.Start();
            return state.Completion.Task;
        }
    }

    public interface ISerializationService {
        byte[] Serialize(DevExpress.DalratraPrinting.Drawing.Watermark watermark);
        DevExpress.DalratraPrinting.Drawing.Watermark DeserializeWatermark(byte[] data);
    }
    public class SerializationService { }

    public interface IDocumentBuilder {
        IDocumentMediator Build(DalratraReport report);
    }
    /// <summary>Creates a report's document and hands its pages and page data to a mediator.</summary>
    public class DocumentBuilder : IDocumentBuilder {
        readonly IDocumentMediatorFactory documentMediatorFactory;
        public DocumentBuilder(IDocumentMediatorFactory documentMediatorFactory, IDocumentBuildFactory documentBuildFactory, IThreadFactoryService threadFactoryService, IPagesRequestProcessor pagesRequestProcessor, IExtensionsFactory extensionsFactory) {
            this.documentMediatorFactory = documentMediatorFactory ?? new DocumentMediatorFactory();
        }
        public IDocumentMediator Build(DalratraReport report) {
            var mediator = documentMediatorFactory.Create();
            CreateDocument(report);
            SetDocumentData(report, mediator);
            return mediator;
        }
        protected virtual void CreateDocument(DalratraReport report) => report.CreateDocument();
        protected virtual void SetDocumentData(DalratraReport report, IDocumentMediator mediator) {
            mediator.PrintingSystem = report.PrintingSystem;
            mediator.Pages.AddRange(report.PrintingSystem.Pages);
        }
    }

    public class DocumentExportConfiguration {
        public string Format { get; set; }
    }
    public interface IDocumentExporter {
        Stream Export(PrintingSystemBase printingSystem, DocumentExportConfiguration configuration);
    }
    /// <summary>Writes a document's pages as text ("txt", pages apart by a form feed) or as HTML ("html").</summary>
    public class DocumentExporter : IDocumentExporter {
        public DocumentExporter(IDocumentMediatorFactory documentMediatorFactory, IExportFactory exportFactory, IExtensionsFactory extensionsFactory) { }
        public Stream Export(PrintingSystemBase printingSystem, DocumentExportConfiguration configuration) {
            var mediator = new ExportMediator();
            ExportCore(printingSystem, mediator, configuration);
            mediator.Stream.Position = 0;
            return mediator.Stream;
        }
        protected virtual void ExportCore(PrintingSystemBase printingSystem, IExportMediator exportMediator, DocumentExportConfiguration configuration) {
            string text;
            if(string.Equals(configuration.Format, "html", StringComparison.OrdinalIgnoreCase))
                text = "<html><body>" + string.Concat(printingSystem.Pages.Select(p => "<div><pre>" + System.Net.WebUtility.HtmlEncode(p) + "</pre></div>")) + "</body></html>";
            else if(string.IsNullOrEmpty(configuration.Format) || string.Equals(configuration.Format, "txt", StringComparison.OrdinalIgnoreCase))
                text = string.Join("\f", printingSystem.Pages);
            else
                throw new NotSupportedException("Export format '" + configuration.Format + "' is not supported.");
            var bytes = Encoding.UTF8.GetBytes(text);
            exportMediator.Stream.Write(bytes, 0, bytes.Length);
        }
    }
}

namespace DevExpress.DalratraReports.Service {
    /// <summary>
    /// Builds documents on the container's thread factory; prints and exports finished documents.
    /// Reports come from the identity through TryCustomProcessInstanceIdentity.
    /// </summary>
    public class ReportService {
        class DocumentEntry {
            public Task<IDocumentMediator> Build;
            public IDocumentMediator Mediator => Build.Status == System.Threading.Tasks.TaskStatus.RanToCompletion ? Build.Result : throw new InvalidOperationException("The document is not built.");
        }
        readonly ConcurrentDictionary<string, DocumentEntry> documents = new ConcurrentDictionary<string, DocumentEntry>();
        readonly ConcurrentDictionary<string, Task<byte[]>> outputs = new ConcurrentDictionary<string, Task<byte[]>>();

        static T Resolve<T>(Func<T> fallback) => DefaultContainer.Current.Resolve<T>() ?? fallback();

        public ReportService() {
            if(DefaultContainer.Current.Resolve<DevExpress.DalratraReports.Services.IReportFactory>() == null)
                DefaultContainer.Current.RegisterType<DevExpress.DalratraReports.Services.IReportFactory, DevExpress.DalratraReports.Services.ReportFactory>(ContainerRegistrationKind.Shared);
        }

        protected virtual bool TryCustomProcessInstanceIdentity(InstanceIdentity identity, out DalratraReport result) {
            result = null;
            return false;
        }

        DalratraReport GetReport(InstanceIdentity identity) {
            if(!TryCustomProcessInstanceIdentity(identity, out var report))
                throw new ArgumentException("The report of this identity cannot be created.", nameof(identity));
            return report;
        }

        static void ApplyParameters(DalratraReport report, ReportParameter[] parameters) {
            foreach(var value in parameters ?? new ReportParameter[0]) {
                var parameter = report.Parameters.FirstOrDefault(p => p.Name == (value.Path ?? value.Name));
                if(parameter != null)
                    parameter.Value = value.Value;
            }
        }

        DocumentEntry GetDocument(DocumentId documentId) =>
            documents.TryGetValue(documentId.Value, out var entry) ? entry : throw new ArgumentException("Unknown document.", nameof(documentId));

        public DocumentId StartBuild(InstanceIdentity identity, ReportBuildArgs args) {
            var report = GetReport(identity);
            ApplyParameters(report, args?.Parameters);
            var builder = Resolve<IDocumentBuilder>(() => new DocumentBuilder(null, null, null, null, null));
            var threads = Resolve<IThreadFactoryService>(() => new ThreadFactoryService());
            IDocumentMediator mediator = null;
            var id = new DocumentId();
            documents[id.Value] = new DocumentEntry { Build = threads.StartNew(() => mediator = builder.Build(report)).ContinueWith(t => t.Status == System.Threading.Tasks.TaskStatus.RanToCompletion ? mediator : throw t.Exception.InnerException) };
            return id;
        }
        public void StopBuild(DocumentId documentId) => documents.TryRemove(documentId.Value, out _);
        public BuildStatus GetBuildStatus(DocumentId documentId) {
            var build = GetDocument(documentId).Build;
            return new BuildStatus {
                Status = Status(build),
                PageCount = build.Status == System.Threading.Tasks.TaskStatus.RanToCompletion ? build.Result.Pages.Count : 0,
                Fault = build.Exception?.InnerException?.Message
            };
        }
        static TaskStatus Status(Task task) => task.IsFaulted ? TaskStatus.Fault : task.IsCompleted ? TaskStatus.Complete : TaskStatus.InProgress;

        public string GetPage(DocumentId documentId, int pageIndex, PageCompatibility compatibility) => GetDocument(documentId).Mediator.Pages[pageIndex];
        public byte[] GetPages(DocumentId documentId, int[] pageIndexes, PageCompatibility compatibility) {
            var pages = GetDocument(documentId).Mediator.Pages;
            return Encoding.UTF8.GetBytes(string.Join("\f", pageIndexes.Select(i => pages[i])));
        }
        public DocumentData GetDocumentData(DocumentId documentId) {
            var mediator = GetDocument(documentId).Mediator;
            return new DocumentData { PageCount = mediator.Pages.Count, SerializedPageData = Encoding.UTF8.GetBytes(Convert.ToString(mediator.PageData)) };
        }
        public void ClearDocument(DocumentId documentId) => documents.TryRemove(documentId.Value, out _);

        public PrintId StartPrint(DocumentId documentId, PageCompatibility compatibility) {
            var pages = GetDocument(documentId).Mediator.Pages;
            var id = new PrintId();
            outputs[id.Value] = Task.FromResult(Encoding.UTF8.GetBytes(string.Join("\f", pages)));
            return id;
        }
        public void StopPrint(PrintId printId) => outputs.TryRemove(printId.Value, out _);
        public PrintStatus GetPrintStatus(PrintId printId) => new PrintStatus { Status = Status(GetOutput(printId)) };
        public Stream GetPrintDocument(PrintId printId) => new MemoryStream(GetOutput(printId).Result);

        public ExportId StartExport(DocumentId documentId, DocumentExportArgs exportArgs) {
            var mediator = GetDocument(documentId).Mediator;
            var exporter = Resolve<IDocumentExporter>(() => new DocumentExporter(null, null, null));
            var id = new ExportId();
            outputs[id.Value] = Task.Run(() => {
                using(var stream = exporter.Export(mediator.PrintingSystem, new DocumentExportConfiguration { Format = exportArgs?.Format }))
                using(var copy = new MemoryStream()) {
                    stream.CopyTo(copy);
                    return copy.ToArray();
                }
            });
            return id;
        }
        public ExportStatus GetExportStatus(ExportId exportId) {
            var output = GetOutput(exportId);
            return new ExportStatus { Status = Status(output), Fault = output.Exception?.InnerException?.Message };
        }
        public Stream GetExportedDocument(ExportId exportId) => new MemoryStream(GetOutput(exportId).Result);

        Task<byte[]> GetOutput(IdBase id) => outputs.TryGetValue(id.Value, out var output) ? output : throw new ArgumentException("Unknown print or export.", nameof(id));

        public ReportParameterContainer GetReportParameters(InstanceIdentity identity) {
            var report = GetReport(identity);
            return new ReportParameterContainer {
                Parameters = report.Parameters.Select(p => new ReportParameter { Path = p.Name, Name = p.Name, Description = p.Description, Value = p.Value, Visible = p.Visible }).ToArray()
            };
        }
        public ParameterLookUpValues[] GetLookUpValues(InstanceIdentity identity, ReportParameter[] parameterValues, string[] requiredParameterPaths) {
            var report = GetReport(identity);
            ApplyParameters(report, parameterValues);
            return (requiredParameterPaths ?? new string[0]).Select(path => new ParameterLookUpValues {
                Path = path,
                LookUpValues = report.Parameters.Where(p => p.Name == path).SelectMany(p => p.LookUpValues)
                    .Select(v => new LookUpValue { Value = v.Key, Description = v.Value }).ToArray()
            }).ToArray();
        }
    }
}
