/*
 * Builds report documents for the designer and forwards each error raised during the build to the
 * designer client. CreateDocument sets up design services in the call context and clears the
 * client's preview and export error lists. It then subscribes to the report's AfterPrint event and
 * the error container's DataChanged event before running the base build. Normally the
 * subscriptions are undone when AfterPrint fires. If setup or the build throws, they are undone
 * right away and the exception is rethrown. The error container is expected only to grow, so any
 * collection change other than Add throws.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using DevExpress.DalratraPrinting;
using DevExpress.DalratraPrinting.Diagnostics;
using DevExpress.DalratraPrinting.Native;
using DevExpress.DalratraReports;
using DevExpress.DalratraReports.Design.Tool;
using DevExpress.DalratraReports.Design.Tool.Services;
using DevExpress.DalratraReports.Design.VSCore;
using DevExpress.DalratraReports.Design.VSCore.DataContracts;
using DevExpress.DalratraReports.Diagnostics;
using DevExpress.DalratraReports.Service.Native.Extensions;
using DevExpress.DalratraReports.Service.Native.Services;
using DevExpress.DalratraReports.Service.Native.Services.Factories;
using DevExpress.DalratraReports.Service.Native.Services.Transient;
using DevExpress.DalratraReports.UI;
using ReportDesignExternalTool.Extensions;

namespace ReportDesignExternalTool.ReportService {
    class DesignerDocumentBuilder : DocumentBuilder {
        readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Receives the preview and export error notifications.
        /// </summary>
        readonly IDesignerClient client;

        public DesignerDocumentBuilder(IDesignerClient client, IDocumentMediatorFactory documentMediatorFactory, IDocumentBuildFactory documentBuildFactory, IThreadFactoryService threadFactoryService, IPagesRequestProcessor pagesRequestProcessor, IExtensionsFactory extensionsFactory)
            : base(documentMediatorFactory, documentBuildFactory, threadFactoryService, pagesRequestProcessor, extensionsFactory) {
            this.client = client;
        }
        protected override void CreateDocument(DalratraReport report) {
            log.Info("CreateDocument");
            try {
                // Design services are attached before any subscription, and UnsubscribeReport
                // finalizes them with the same report and this builder.
                XRCallContextHelper.InitializeDesignServices(report, this);
                XRCallContextHelper.InitializeReportGenerationAndExport(report, report);
                ClearPreviewErrors();
                report.AfterPrint += OnReportAfterPrint;
                // The handler must be attached before base.CreateDocument so that errors added
                // during the build reach the client.
                report.GetService<IErrorContainer>().DataChanged += OnErrorDataChanged;
                base.CreateDocument(report);
            } catch (Exception e) {
                log.Warn("CreateDocument: Exception: '" + e.Message + "'");
                // AfterPrint may never fire after a failure, so the teardown runs here instead.
                // The bare throw keeps the original stack trace.
                UnsubscribeReport(report);
                throw;

            }
        }

        /// <summary>
        /// Each added item is forwarded separately, so an Add carrying two errors makes two client
        /// calls. Remove, Replace, Move and Reset throw InvalidOperationException.
        /// </summary>
        void OnErrorDataChanged(object sender, NotifyCollectionChangedEventArgs e) {
            switch (e.Action) {
                case NotifyCollectionChangedAction.Add:
                    List<ErrorData> errors = e.NewItems.Cast<ErrorData>().ToList();
                    errors.ForEach(AddPreviewError);
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Both lists are cleared at the start of a build, so the client only shows errors from the
        /// newest document.
        /// </summary>
        void ClearPreviewErrors() {
            log.Info("ClearPreviewErrors");
            client.ClearPreviewErrorsAsync();
            log.Info("ClearExportErrors");
            client.ClearExportErrorsAsync();
        }

        /// <summary>
        /// ControlErrorData is sent as control info. Any other record is treated as a script error,
        /// and its conversion throws ArgumentException if Data is not IScriptData.
        /// </summary>
        void AddPreviewError(ErrorData error) {
            if (error is ControlErrorData errorData) {
                ControlErrorDataInfo errorDataInfo = errorData.ToControlErrorInfo();
                log.Info("OnAddPreviewError: '" + errorDataInfo.ControlName + "'");
                client.AddPreviewErrorAsync(errorDataInfo);
            } else {
                ScriptErrorDataInfo errorDataInfo = error.ToScriptErrorInfo();
                log.Info($"OnAddPreviewError: scripts({errorDataInfo.Line}, {errorDataInfo.Column}'");
                client.AddPreviewErrorAsync(errorDataInfo);
            }
        }

        /// <summary>
        /// Page settings are applied to the report first, so the page data handed to the mediator
        /// reflects them before the base class sets the rest.
        /// </summary>
        protected override void SetDocumentData(DalratraReport report, IDocumentMediator mediator) {
            ((IReport)report).ApplyPageSettings(report.PrintingSystem.PageSettings);
            mediator.SetPageData(report.PrintingSystem.PageSettings.Data);
            base.SetDocumentData(report, mediator);
        }

        /// <summary>
        /// Reverses the setup done in CreateDocument. It detaches both handlers, finalizes design
        /// services and sets the "DXperience.Reporting" call-context slot to 0.
        /// </summary>
        void UnsubscribeReport(DalratraReport report) {
            report.GetService<IErrorContainer>().DataChanged -= OnErrorDataChanged;
            report.AfterPrint -= OnReportAfterPrint;
            XRCallContextHelper.FinalizeDesignServices(report, this);
            CallContextHelper.SetData("DXperience.Reporting", 0);
        }
        void OnReportAfterPrint(object sender, EventArgs e) {
            log.Info("OnReportAfterPrint");
            // The sender is taken as the report that raised AfterPrint, and that report is the one
            // unsubscribed.
            DalratraReport report = sender as DalratraReport;
            UnsubscribeReport(report);
        }

    }
}
