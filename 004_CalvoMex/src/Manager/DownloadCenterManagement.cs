using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;

namespace CalvoMex.Manager
{
    public static class DownloadCenterManagement
    {
        private static readonly string DOWNLOAD_DIRECTORY = "DownloadCenterDownload";
        private static readonly string BASE_DOWNLOAD_PATH = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), DOWNLOAD_DIRECTORY);
        
        private static readonly string FILE_NAME = "DownloadCenter_Installer.exe";
        private static readonly string DLC_DOWNLOAD_FILE_PATH = System.IO.Path.Combine(BASE_DOWNLOAD_PATH, FILE_NAME)  ;
       
        private static readonly string DLC_INSTALL_PATH_FILE = @"C:\Users\Public\Documents\CalvoMex\Updater\DownloadCenter\DownloadCenter.ini";
        [DllImport("User32.dll")]
        static extern bool SetForegroundWindow(IntPtr handle);
        [DllImport("User32.dll")]
        static extern bool ShowWindow(IntPtr handle, int nCmdShow);
        [DllImport("User32.dll")]
        static extern bool IsIconic(IntPtr handle);
        private const int SW_RESTORE = 9;

        public static string IsDLCInstalled()
        {
            string exePath = string.Empty;
            if (System.IO.File.Exists(DLC_INSTALL_PATH_FILE))
            {
                string[] iniContent = System.IO.File.ReadAllLines(DLC_INSTALL_PATH_FILE);
                string iniValue = iniContent[1].Substring(iniContent[1].IndexOf('=') + 1);
                string tryPath = iniValue + @"\DownloadCenter.exe";
                if (System.IO.File.Exists(tryPath))
                     exePath = tryPath ;
            }
            return exePath;
        }
        /// <summary>
        /// Launch the Download Center while passing inthe corresponding software name and location
        /// </summary>
        /// <param name="installPath"></param>
        /// <param name="startingAppProcess"></param>
        /// <returns></returns>
        public static bool LaunchDownloadCenter(string installPath, System.Diagnostics.Process startingAppProcess)
        {
            return LaunchDownloadCenter(installPath, startingAppProcess.ProcessName, startingAppProcess.MainModule.FileName);
        }
        /// <summary>
        /// Launch Downlad Center to Update 
        /// </summary>
        /// <param name="installPath"></param>
        /// <returns></returns>
        public static bool LaunchDownloadCenter(string installPath)
        {
            return LaunchDownloadCenter(installPath, null, null);
        }
        /// <summary>
        /// Provides parameters for which software needs to be updated.
        /// </summary>
        /// <param name="installPath"></param>
        /// <param name="productName"></param>
        /// <param name="exePath"></param>
        /// <returns></returns>
        public static bool LaunchDownloadCenter(string installPath, string productName, string exePath = null)
        {
            bool succeed = false;
            System.Diagnostics.Process[] process = System.Diagnostics.Process.GetProcessesByName("DownloadCenter");
            if (process.Length == 0)
            {
                System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
                startInfo.FileName = installPath;
                startInfo.Arguments = GetLaunchArguments(productName, exePath);

                System.Diagnostics.Process.Start(startInfo);
                succeed = true;
            }
            return succeed;
        }

        private static string GetLaunchArguments(string productName = null, string exePath = null)
        {
            List<string> arguments = new List<string>();
            if (!string.IsNullOrWhiteSpace(productName))
                arguments.Add("/n " + QuoteArgument(productName));
            if (!string.IsNullOrWhiteSpace(exePath))
                arguments.Add("/p " + QuoteArgument(exePath));
            return string.Join(" ", arguments);
        }

        private static string QuoteArgument(string value)
        {
            return "\"" + value.Replace("\"", "\\\"") + "\"";
        }

        /// <summary>
        /// Trigger Download installer download 
        /// </summary>
        /// <returns></returns>
        public static bool Download()
        {
            WebClient wc = new WebClient();

            Uri fileToDownload = new Uri(@"https://updates.example/intdocs/SoftwareUpdates/LatestDLC/LatestDLC.exe");

            System.IO.Directory.CreateDirectory(BASE_DOWNLOAD_PATH);
            try
            {
                wc.DownloadFileAsync(fileToDownload, DLC_DOWNLOAD_FILE_PATH);
                wc.DownloadProgressChanged += new DownloadProgressChangedEventHandler(wc_DownloadProgressChanged);
                wc.DownloadFileCompleted += new AsyncCompletedEventHandler(wc_DownloadFileCompleted);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message.ToString());
                return false;
            }

            return true;
        }

        private static void wc_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // When the download progress is changed, display the progress.
            OnDownloadChaned(sender, e);
        }

        private static void wc_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // When the download is completed, display the message
            OnDownloadFinished(sender, e);
        }
        /// <summary>
        /// When the installer is downloaded, launch the installer
        /// </summary>
        /// <returns></returns>
        public static System.Diagnostics.Process RunInstaller()
        {
            if (System.IO.File.Exists(DLC_DOWNLOAD_FILE_PATH))
            {
                try
                {
                    return System.Diagnostics.Process.Start(DLC_DOWNLOAD_FILE_PATH);

                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                }
            }
            return null;
        }
        /// <summary>
        /// Check if Download Center is running
        /// </summary>
        /// <returns></returns>
        public static bool DownloadCenterIsRunning()
        {
            bool isRunning = false;
            try
            {
                System.Diagnostics.Process[] allProcess = System.Diagnostics.Process.GetProcesses();
                List<System.Diagnostics.Process> processList = allProcess.ToList();
                var process = processList.FirstOrDefault(x => x.ProcessName == "DownloadCenter");
                if (process != null)
                    isRunning = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            return isRunning;
        }
        /// <summary>
        /// Focus Download Center
        /// </summary>
        public static void BringDLCForward()
        {
            try
            {
                System.Diagnostics.Process[] allProcess = System.Diagnostics.Process.GetProcesses();
                List<System.Diagnostics.Process> processList = allProcess.ToList();
                var process = processList.FirstOrDefault(x => x.ProcessName == "DownloadCenter");
                if (process != null)
                {
                    IntPtr targetHandle = process.MainWindowHandle;
                    if (IsIconic(targetHandle))
                        ShowWindow(targetHandle, SW_RESTORE) ;
                    SetForegroundWindow(targetHandle);
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }


        // Raised when the asynchronous download completes
        public static event EventHandler<AsyncCompletedEventArgs> DownloadFinished;
        public static void OnDownloadFinished(object sender, AsyncCompletedEventArgs e)
        {
            // Make a temporary copy of the event to avoid possibility of
            // a race condition if the last subscriber unsubscribes
            // immediately after the null check and before the event is raised.
            EventHandler<AsyncCompletedEventArgs> handler = DownloadFinished;

            // Event will be null if there are no subscribers 
            if (handler != null)
                handler(sender, e);
        }
        // Raised when the download progress changes
        public static event EventHandler<DownloadProgressChangedEventArgs> DownloadChanged;
        public static void OnDownloadChaned(object sender, DownloadProgressChangedEventArgs e)
        {
            // Make a temporary copy of the event to avoid possibility of
            // a race condition if the last subscriber unsubscribes
            // immediately after the null check and before the event is raised.
            EventHandler<DownloadProgressChangedEventArgs> handler = DownloadChanged;

            // Event will be null if there are no subscribers 
            if (handler != null)
                handler(sender, e);
        }
        // Declare the event To close the Progress Window
        public static event System.EventHandler<EventArgs> CloseDownloadWindow;
        public static void OnCloseDownloadWindow(object sender, EventArgs e)
        {
            // Make a temporary copy of the event to avoid possibility of
            // a race condition if the last subscriber unsubscribes
            // immediately after the null check and before the event is raised.
            EventHandler<EventArgs> handler = CloseDownloadWindow;

            // Event will be null if there are no subscribers 
            if (handler != null)
            {
                handler(sender, e);
            }
        }
    }
}
