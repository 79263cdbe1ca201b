/*
 * Exports documents for the designer and forwards errors raised during export to the designer
 * client. ExportCore sets up design services and export state for the printing system. It clears
 * only the client's export error list and attaches a DataChanged handler to the printing system's
 * error container. Then it runs the base export. A finally block detaches the handler, finalizes
 * design services and resets the call-context slot, whether the export succeeds or throws. Each
 * added error is sent as a generic ErrorDataInfo.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using DevExpress.DalratraPrinting.Diagnostics;
using DevExpress.DalratraPrinting.Native;
using DevExpress.DalratraReports.Design.Tool;
using DevExpress.DalratraReports.Design.Tool.Services;
using DevExpress.DalratraReports.Design.VSCore;
using DevExpress.DalratraReports.Design.VSCore.DataContracts;
using DevExpress.DalratraReports.Diagnostics;
using DevExpress.DalratraReports.Service.Native.Extensions;
using DevExpress.DalratraReports.Service.Native.Services.Factories;
using DevExpress.DalratraReports.Service.Native.Services.Transient;
using DevExpress.DalratraReports.UI;
using ReportDesignExternalTool.Extensions;
using DevExpress.DalratraPrinting;
using DevExpress.DalratraReports.Service.Native.Services;
using System.ComponentModel.Design;

namespace ReportDesignExternalTool.ReportService {
    class DesignerDocumentExporter : DocumentExporter {
        readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        readonly IDesignerClient client;

        public DesignerDocumentExporter(IDesignerClient client, IDocumentMediatorFactory documentMediatorFactory, IExportFactory exportFactory, IExtensionsFactory extensionsFactory)
            : base(documentMediatorFactory, exportFactory, extensionsFactory) {
            this.client = client;
        }

        /// <summary>
        /// The printing system acts both as the service owner and as the export target. The same
        /// instance is passed to the finalize call below.
        /// </summary>
        protected override void ExportCore(PrintingSystemBase printingSystem, IExportMediator exportMediator, DocumentExportConfiguration configuration) {
            XRCallContextHelper.InitializeDesignServices(printingSystem, this);
            XRCallContextHelper.InitializeReportExport(printingSystem, printingSystem);
            ClearExportErrors();
            // This handler is attached after the list is cleared, so errors from a previous export
            // are gone before new ones arrive.
            IErrorContainer errorContainer = printingSystem.GetService<IErrorContainer>();
            errorContainer.DataChanged += OnErrorDataChanged;
            try {
                base.ExportCore(printingSystem, exportMediator, configuration);
            }
            finally {
                errorContainer.DataChanged -= OnErrorDataChanged;
                XRCallContextHelper.FinalizeDesignServices(printingSystem, this);
                CallContextHelper.SetData("DXperience.Reporting", 0);
            }
        }
        /// <summary>
        /// Only Add is handled, with one client call per new error. Any other action throws
        /// InvalidOperationException.
        /// </summary>
        void OnErrorDataChanged(object sender, NotifyCollectionChangedEventArgs e) {
            switch(e.Action) {
                case NotifyCollectionChangedAction.Add:
                    List<ErrorData> errors = e.NewItems.Cast<ErrorData>().ToList();
                    errors.ForEach(AddExportError);
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }
        void ClearExportErrors() {
            log.Info("ClearExportErrors");
            client.ClearExportErrorsAsync();
        }
        /// <summary>
        /// Export errors carry no script location or control name, so the generic conversion is
        /// used for every record.
        /// </summary>
        void AddExportError(ErrorData error) {
            var errorDataInfo = error.ToErrorInfo();
            log.Info("OnAddExportError");
            client.AddExportErrorAsync(errorDataInfo);
        }
    }
}
