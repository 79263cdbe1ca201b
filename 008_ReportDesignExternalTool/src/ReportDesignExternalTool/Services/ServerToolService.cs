/*
 * Runs the external designer side. RunServerAsync connects to the pipe named in the options,
 * starts a heartbeat, and registers the services the report designer resolves. It then waits on a
 * task that never completes. Terminate, called when a heartbeat ping fails, stops the timer,
 * disposes the service container and kills the current process. The heartbeat timer is static, so
 * every instance shares it.
 */
using DevExpress.Data.Entity;
using DevExpress.DataAccess.Json;
using DevExpress.DataAccess.MongoDB;
using DevExpress.DataAccess.Wizard.Services;
using DevExpress.DalratraReports.Design.Tool;
using DevExpress.DalratraReports.Design.Tool.ReportService;
using DevExpress.DalratraReports.Design.Tool.Services;
using DevExpress.DalratraReports.Design.VSCore;
using DevExpress.DalratraReports.Service;
using DevExpress.DalratraReports.Service.Native.ServiceContainer;
using ReportDesignExternalTool.Communication;
using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Reflection;
using System.Threading.Tasks;
using System.Timers;

namespace ReportDesignExternalTool.Services {
    class ServerToolService : IDisposable {
        private readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        IDesignerClient client;
        static Timer heartbeat;
        ServiceContainer serviceContainer = new ServiceContainer();

        public ServerToolService() { }

        /// <summary>
        /// Must run after client is assigned in RunServerAsync, since it registers that client and
        /// then asks it for the project output directory. The AssemblyResolveService goes into the
        /// local serviceContainer, which TypeInfoCollector receives as its service provider.
        /// Operation-context services are created per resolve, while the settings provider is
        /// shared.
        /// </summary>
        async Task InitializeServices() {
            ReportService.StaticSetContainer();

            DefaultContainer.Current.RegisterInstance(client);

            var projectOutputDirectory = await client.GetProjectOutputDirectoryAsync();
            var assemblyResolveService = new AssemblyResolveService(projectOutputDirectory);
            serviceContainer.AddService(typeof(AssemblyResolveService), assemblyResolveService);

            var typeInfoCollector = new TypeInfoCollector(serviceContainer);
            DefaultContainer.Current.RegisterInstance(typeInfoCollector);

            var connectionProviderService = new RemoteConnectionProviderService();
            DefaultContainer.Current.RegisterInstance<IConnectionProviderService>(connectionProviderService);
            DefaultContainer.Current.RegisterInstance<IJsonDataConnectionProviderService>(connectionProviderService);
            DefaultContainer.Current.RegisterInstance<IConnectionStringsProvider>(connectionProviderService);
            DefaultContainer.Current.RegisterInstance<IMongoDBConnectionProviderService>(connectionProviderService);

            DefaultContainer.Current.RegisterType<DevExpress.DalratraReports.Service.Native.Services.IOperationContextService, DesignerOperationContextService>(ContainerRegistrationKind.Transient);
            DefaultContainer.Current.RegisterType<DevExpress.DalratraReports.Service.Native.Services.IConfigurationSettingsProvider, StubConfigurationSettingsProvider>(ContainerRegistrationKind.Shared);
        }

        public async Task RunServerAsync(ServerOptions options) {
            DesignerServerImplementation serverImplementation = new DesignerServerImplementation();
            log.Info("Start Designer Client with id: '" + options.PipeName + "'");
            // The server implementation is given the connected client only after GetClientAsync
            // returns.
            client = await DevExpress.DalratraReports.Design.VSCore.Communication.CommunicationManager.GetClientAsync(options.PipeName, serverImplementation);
            serverImplementation.VSReportDesigner = client;
            log.Info("Connected");

            RunHeartbeat();
            await InitializeServices();

            var tcs = new TaskCompletionSource<bool>();
            await tcs.Task; // wait forever
        }

        private void RunHeartbeat() {
            // Fires every 5000 ms and keeps repeating, because AutoReset is true.
            heartbeat = new Timer(5000);
            heartbeat.Elapsed += PingServerAsync;
            heartbeat.AutoReset = true;
            heartbeat.Enabled = true;
        }

        private void StopHeartbeat() {
            if(heartbeat != null) {
                heartbeat.Enabled = false;
                heartbeat = null;
            }
        }

        /// <summary>
        /// Runs on a timer thread. A false ping result or any exception ends the process through
        /// Terminate. An exception is also logged and then rethrown.
        /// </summary>
        private async void PingServerAsync(object sender, ElapsedEventArgs e) {
            try {
                var alive = await client.PingAsync();
                if(!alive) {
                    Terminate();
                }
            }
            catch(Exception ex) {
                log.Error($"PingServer: {ex}");
                Terminate();
                throw;
            }
        }

        void KillMySelf() {
            try {
                var proc = Process.GetCurrentProcess();
                proc.Kill();
            }
            catch {

            }
        }

        /// <summary>
        /// The timer is stopped first so no further pings fire. Next, the container disposes the
        /// services it holds, including the AssemblyResolveService, which then unhooks its handler.
        /// Only then is the process killed.
        /// </summary>
        public void Terminate() {
            log.Info("Terminate!");
            StopHeartbeat();
            DisposeServices();
            KillMySelf();
        }

        /// <summary>
        /// The container is set to null after the first call, so later Dispose or Terminate calls
        /// do nothing here.
        /// </summary>
        public void DisposeServices() {
            if(serviceContainer != null) {
                serviceContainer.Dispose();
                serviceContainer = null;
            }
        }

        public void Dispose() {
            StopHeartbeat();
            DisposeServices();
        }
    }
}
