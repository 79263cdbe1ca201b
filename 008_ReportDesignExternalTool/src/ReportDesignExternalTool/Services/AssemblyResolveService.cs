/*
 * Loads assemblies the runtime cannot find by looking for a matching DLL in the project output
 * directory passed to the constructor. The constructor hooks OnAssemblyResolve into the current
 * AppDomain and Dispose unhooks it, so the lookup is active for the lifetime of the instance.
 * ResolveAssembly can also be called directly, and the handler calls it too.
 */
using DevExpress.DalratraReports.Design.Tool;
using DevExpress.DalratraReports.Design.Tool.Services;
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ReportDesignExternalTool.Services {
    public class AssemblyResolveService : IDisposable {
        private string watchedDirectory;
        private readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public AssemblyResolveService(string projectOutputDirectory) {
            log.Info("AssemblyResolveService(" + projectOutputDirectory + ")");
            this.watchedDirectory = projectOutputDirectory;
            SubscribeAssemblyResolve();
        }
        private void SubscribeAssemblyResolve() {
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
        }
        private void UnsubscribeAssemblyResolve() {
            AppDomain.CurrentDomain.AssemblyResolve -= OnAssemblyResolve;
        }
        /// <summary>
        /// Unhooks itself while the lookup runs, so any resolve request raised during the load does
        /// not re-enter this handler. The finally block re-hooks it even when resolution throws.
        /// </summary>
        Assembly OnAssemblyResolve(object sender, ResolveEventArgs args) {
            UnsubscribeAssemblyResolve();
            log.Info("OnAssemblyResolve: args.Name=" + args.Name);
            try {
                return ResolveAssembly(args.Name);
            }
            finally {
                SubscribeAssemblyResolve();
            }
        }

        public Assembly ResolveAssembly(string name) {
            try {
                if(!Directory.Exists(watchedDirectory)) {
                    return null;
                }
                AssemblyName assemblyName = new AssemblyName(name);
                string assemblyFile = Directory.EnumerateFiles(watchedDirectory)
                    .FirstOrDefault(x => String.Equals(Path.GetFileName(x), assemblyName.Name + ".dll", StringComparison.InvariantCultureIgnoreCase));
                log.Info("OnAssemblyResolve: found DLL: '" + assemblyFile + "'");
                if(String.IsNullOrWhiteSpace(assemblyFile)) {
                    return null;
                }
                Assembly assembly = Assembly.LoadFrom(Path.GetFullPath(assemblyFile));
                log.Info("ResolveAssembly: Loaded assembly: '" + assembly.FullName + "'");
                return assembly;
            }
            catch(Exception ex) {
                // Any failure, such as a malformed name or a load error, is logged and becomes a
                // null result, the same answer as a missing directory or file.
                log.Warn($"ResolveAssembly exception: '{ex}'");
            }
            return null;
        }

        public void Dispose() {
            UnsubscribeAssemblyResolve();
        }
    }
}
