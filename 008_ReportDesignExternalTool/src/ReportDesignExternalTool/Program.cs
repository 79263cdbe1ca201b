/*
 * Starts the external report designer tool as a console process. The constructor reads the "-l"
 * (log path) and "-p" (pipe name) arguments, registers a handler for unhandled exceptions and
 * initializes logging. Run then starts a named-pipe server under that pipe name. Main blocks on
 * Run until the server finishes. Unhandled exceptions are appended to UnhandledErrors.log, in a
 * per-pipe subfolder when a pipe name was given.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using DevExpress.DalratraReports.Design;
using DevExpress.DalratraReports.Design.Tool.Services;
using DevExpress.DalratraReports.Design.VSCore;
using DevExpress.DalratraReports.Security;

namespace ReportDesignExternalTool {
    public class Program
    {
        public static void Main(string[] args)
        {
            new Program(DxLibNotFound(), args).Run().Wait();
        }

        /// <summary>
        /// Treats a negative OpenConnectionTimeout as the signal that the libraries are missing;
        /// the constructor only logs this and startup continues.
        /// </summary>
        public static bool DxLibNotFound()
        {
            return ExternalDesignerToolLauncher.OpenConnectionTimeout < 0;
        }
        /// <summary>
        /// Builds the path of the Bin and Standard folders under the root directory that
        /// SystemHelper returns.
        /// </summary>
        public static string DXLibsPath
        {
            get{
                string devExpressRootDirectory = SystemHelper.GetDevExpressRootDirectory();
                return Path.Combine(devExpressRootDirectory, "Bin", "Standard");
            }
        }

        string CurrentLogPath;
        string PipeName;
        ILog log;

        [DllImport("kernel32.dll", EntryPoint = "AllocConsole")]
        static extern bool AllocConsole();

        public Program(bool withoutProjectDXAssemblies, string[] args) {

            // Registered first, so failures during console or logger setup still reach
            // UnhandledErrors.log.
            AppDomain.CurrentDomain.UnhandledException += AppExcetionHandler;

            DebugConsole();

            CurrentLogPath = GetStartupArgValue("-l", args);
            PipeName = GetStartupArgValue("-p", args);

            // The log field is set only here, so this branch always runs once per Program
            // instance.
            if (log == null)
            {
                LogManager.InitializeLogger(CurrentLogPath);
                log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
            }

            if(withoutProjectDXAssemblies)
                log.Error("DevExpress assemblies of version '22.1.8.0' were not found in the project's output. Please rebuild the project.");
        }

        public async Task Run() {
            try
            {
                log.Info("DX Version: 22.1.8.0");
                log.Info("Arg: -l = '" + CurrentLogPath + "'");
                log.Info("Arg: -p = '" + PipeName + "'");

                // Sets the process-wide script permission manager before the server starts
                // handling requests.
                ScriptPermissionManager.GlobalInstance = new ScriptPermissionManager(ExecutionMode.Unrestricted);
                // Without "-p", no server is started; only an error is logged, and the process
                // then exits.
                if (!String.IsNullOrWhiteSpace(PipeName))
                {
                    ReportDesignExternalTool.Services.ServerToolService server = new ReportDesignExternalTool.Services.ServerToolService();
                    await server.RunServerAsync(new ServerOptions() { PipeName = PipeName });
                    log.Info("Done!");
                }else
                    log.Error("NO ARG '-p'!!!");
            } catch (Exception ex) {
                log.Error($"Exception: {ex}");
                Console.WriteLine($"Exception: {ex}");
            }
        }

        private void DebugConsole()
        {
            // A file named DEBUG_CONSOLE in the current directory makes the process open a console
            // window.
            if(File.Exists("DEBUG_CONSOLE"))
                AllocConsole();
        }

        public static string LogFolderPath = ExternalDesignerToolHelper.GetLogRootDirectory();

        public void AppExcetionHandler(object sender, UnhandledExceptionEventArgs e)
        {
            if (e == null)
                return;
            if (File.Exists("DEBUG_CONSOLE"))
                Console.WriteLine($"FATAL ERROR: '{e?.ExceptionObject}'");
            log?.Error($"FATAL ERROR: '{e?.ExceptionObject}'");
            try
            {
                string logFilePath = "";
                // For example, pipe name "p1" gives LogFolderPath\p1\UnhandledErrors.log; with no
                // pipe name, the file sits directly in LogFolderPath.
                if (string.IsNullOrWhiteSpace(PipeName))
                    logFilePath = Path.Combine(LogFolderPath, "UnhandledErrors.log");
                else
                    logFilePath = Path.Combine(LogFolderPath, PipeName, "UnhandledErrors.log");
                if (!Directory.Exists(Path.GetDirectoryName(logFilePath)))
                    Directory.CreateDirectory(Path.GetDirectoryName(logFilePath));
                string dateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss,fff");
                File.AppendAllText(logFilePath, dateTime + ": ------------------- '" + PipeName + "' ----------------------\n");
                File.AppendAllText(logFilePath, $"{dateTime}: e.IsTerminating = '{e?.IsTerminating}'\n");
                File.AppendAllText(logFilePath, $"{dateTime}: e.ExceptionObject = '{e?.ExceptionObject}'\n");
                File.AppendAllText(logFilePath, dateTime + ": -----------------------------------------\n");
            }
            catch (Exception ex) {
                log?.Error($"FATAL ERROR_AppExcetionHandler: {ex}");
                log?.Error($"FATAL ERROR: {e?.ExceptionObject}");
            }
        }

        /// <summary>
        /// Returns the argument right after the first case-insensitive match of argName, even if
        /// that argument is itself a flag. For example, {"-P","pipe1"} gives "pipe1" for "-p", and
        /// {"-l","-p","x"} gives "-p" for "-l". It returns null when the name is missing or is the
        /// last argument.
        /// </summary>
        static string GetStartupArgValue(string argName, string[] args)
        {
            if (args == null || args.Length < 1)
                return null;
            bool canRead = false;
            for (int i = 0; i < args.Length; i++)
            {
                if (canRead)
                    return args[i];
                canRead = String.Equals(args[i], argName, StringComparison.InvariantCultureIgnoreCase);
            }
            return null;
        }
    }

    class ServerOptions
    {
        public string PipeName { get; set; }
    }
}
