using System;
using System.IO;
using System.Reflection;

namespace Tests.Audit
{
    /// <summary>
    /// Audit's tests run in an application domain of their own: there the WPF stand-ins of MonoWpfTypes are
    /// installed, so the rest of the test run keeps a process where WPF is simply absent. A test names a static
    /// method of its class; a failure comes back as an exception with the failure's text. The tests share the
    /// domain's |DataDirectory| and migration flags, so they run one at a time (one xunit collection).
    /// </summary>
    internal sealed class AuditDomain : MarshalByRefObject
    {
        private static readonly object gate = new object();
        private static AuditDomain runner;

        public static void Run(Type type, string method)
        {
            lock (gate)
            {
                if (runner == null)
                {
                    var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile };
                    var domain = AppDomain.CreateDomain("Audit tests", null, setup);
                    runner = (AuditDomain)domain.CreateInstanceAndUnwrap(typeof(AuditDomain).Assembly.FullName, typeof(AuditDomain).FullName);
                }
                runner.Invoke(type.AssemblyQualifiedName, method);
            }
        }

        public void Invoke(string type, string method)
        {
            MonoWpfTypes.Install(typeof(global::Audit.Data.AuditDataContext).Assembly);
            try
            {
                Type.GetType(type, true).GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, null);
            }
            catch (TargetInvocationException e)
            {
                throw new Exception(e.InnerException.ToString());
            }
            finally
            {
                foreach (var folder in folders)
                    try { Directory.Delete(folder, true); } catch (IOException) { }
                folders.Clear();
            }
        }

        private static readonly System.Collections.Generic.List<string> folders = new System.Collections.Generic.List<string>();

        /// <summary>A new, empty folder under the temp folder; the database file in it is data.mdf, as Audit names it.</summary>
        public static string NewDatabaseFile()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "AuditTests", Guid.NewGuid().ToString("N"))).FullName;
            folders.Add(folder);
            return Path.Combine(folder, "data.mdf");
        }
    }
}
