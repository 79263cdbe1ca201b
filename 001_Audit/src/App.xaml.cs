/*
 * Sets up the Audit WPF application: at startup it hooks a process-wide unhandled-exception
 * handler, creates the shared product checker and shows the main window. When an exception reaches
 * that handler, it is logged, a crash bundle is built on disk and, unless the process is
 * terminating, the error is shown in a message box. The bundle collects today's log files, the
 * exception text and a screenshot in a temporary folder, then zips that folder into an Exceptions
 * folder. Static fields expose the data folder, session settings and checker to the rest of the
 * program.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Aladdin.HASP;
using Audit.Data;
using DevExpress.Garsator.Core;
using CalvoMex;
using CalvoMex.Data;
using CalvoMex.DRM;
using Path = System.IO.Path;

namespace Audit
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        #region Fields

        private static Hasp hasp = null;
        public static ProductChecker MyProductChecker;
        /// <summary>
        /// Path.Combine gets a single already-concatenated string here, so the result is the common
        /// documents folder plus the literal subpath, ending in a backslash.
        /// </summary>
        public static readonly string DataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + "\\CalvoMex\\Audit\\");

        /// <summary>
        /// One shared instance for the whole process; callers read and change it through
        /// App.SessionSettings.
        /// </summary>
        public static SessionSettings SessionSettings = new SessionSettings();
        
        #endregion

        #region Methods

        protected override void OnStartup(StartupEventArgs e)
        {
            // Registered before base.OnStartup so failures raised while the base startup runs and
            // the window is built also reach the handler.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;
            base.OnStartup(e);
            MyProductChecker = new ProductChecker(Product.Audit, 0);
            // MainWindow builds its view in code (no MainWindow.xaml), so it is started here rather than by StartupUri.
            new MainWindow().Show();
        }

        private void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            CalvoMex.Debugging.Logger.Log("CurrentDomainOnUnhandledException", CalvoMex.Debugging.LogType.Error, (Exception)e.ExceptionObject);
            this.ExceptionLog((Exception)e.ExceptionObject);
            Console.WriteLine(((Exception)e.ExceptionObject).ToString());

            // Invoke blocks the thread that raised the exception until the UI thread has shown and
            // closed the box.
            Current.Dispatcher.Invoke(() =>
            {
                try
                {
                    // A terminating exception gets no box; logging and the crash bundle above have
                    // already run.
                    if (e.IsTerminating) return;
                    DXMessageBox.Show(Current.MainWindow, e.ExceptionObject.ToString(), "Audit Application Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                catch (Exception) { }
            });
        }
        /// <summary>
        /// Builds one crash bundle; each file step has its own try, so a missing log file or a
        /// failed copy does not stop the later steps.
        /// </summary>
        private void ExceptionLog(Exception exception)
        {

            string SavePath = Settings.AppFullPath + "\\Logging\\";
            // If the folder already exists, its files are deleted so the zip holds only this
            // crash's files.
            if (!Directory.Exists(SavePath + "\\TempException\\"))
            {
                Directory.CreateDirectory(SavePath + "\\TempException\\");
            }
            else
            {
                try { Array.ForEach(Directory.GetFiles(SavePath + "\\TempException\\"), File.Delete); } catch (Exception) { }
            }


            // Source names use only today's date, so only today's log is copied; the copies get a
            // date-and-time prefix.
            string sourceFilePath = Path.Combine(Settings.AppFullPath, "Logging\\" + DateTime.Now.ToString("yyyy-MM-dd") + " EZAnythingLog.CSV");
            string destinationFilePath = Path.Combine(Settings.AppFullPath, "Logging\\TempException\\" + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss") + " EZAnythingLog.CSV");
            try
            {
                File.Copy(sourceFilePath, destinationFilePath, true);
            }
            catch (Exception) { }

            string sourceFilePathConsole = Path.Combine(Settings.AppFullPath, "Logging\\" + DateTime.Now.ToString("yyyy-MM-dd") + " EZAnythingConsole.txt");
            string destinationFilePathConsole = Path.Combine(Settings.AppFullPath, "Logging\\TempException\\" + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss") + " EZAnythingConsole.txt");
            try
            {
                File.Copy(sourceFilePathConsole, destinationFilePathConsole, true);
            }
            catch (Exception) { }

            string sourceFilePathPLSConsole = Path.Combine(Settings.AppFullPath, "Logging\\" + DateTime.Now.ToString("yyyy-MM-dd") + " PLSConsole.txt");
            string destinationFilePathPLSConsole = Path.Combine(Settings.AppFullPath, "Logging\\TempException\\" + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss") + " PLSConsole.txt");
            try
            {
                File.Copy(sourceFilePathPLSConsole, destinationFilePathPLSConsole, true);
            }
            catch (Exception) { }




            string destinationFilePathException = Path.Combine(Settings.AppFullPath, "Logging\\TempException\\" + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss") + " Exception.txt");

            // The header holds the current time and the executing assembly version, each framed by
            // line breaks.
            string appMessage = string.Format("{0}@{1} v{2} {3}", Environment.NewLine, DateTime.Now, System.Reflection.Assembly.GetExecutingAssembly().GetName().Version, Environment.NewLine);
            // A null exception leaves the info text empty, and a missing inner exception writes
            // "No Inner Exception".
            appMessage += string.Format("Exception Info: {0}", ((exception != null) ? exception.ToString() : null)) + Environment.NewLine + string.Format("Inner Exception: {0}", (exception?.InnerException?.ToString() ?? "No Inner Exception")) + Environment.NewLine;


            try { File.AppendAllText(destinationFilePathException, appMessage); } catch (Exception) { };

            // The capture covers only the primary screen, at its full bounds, in 32-bit ARGB.
            System.Drawing.Bitmap fullScreenshot = new System.Drawing.Bitmap(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width, System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            System.Drawing.Graphics screenCapture = System.Drawing.Graphics.FromImage(fullScreenshot);
            screenCapture.CopyFromScreen(System.Windows.Forms.Screen.PrimaryScreen.Bounds.X, System.Windows.Forms.Screen.PrimaryScreen.Bounds.Y, 0, 0, System.Windows.Forms.Screen.PrimaryScreen.Bounds.Size,
                System.Drawing.CopyPixelOperation.SourceCopy);
            string screenPath = Path.Combine(Settings.AppFullPath, "Logging\\TempException\\" + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss") + " Screenshot.png");
            try
            {
                fullScreenshot.Save(screenPath, System.Drawing.Imaging.ImageFormat.Png);
            }
            catch (Exception) { }

            string TempZipPath = Path.Combine(Settings.AppFullPath, "Logging\\TempException\\");

            string destinationFilePathZipLog = Path.Combine(Settings.AppFullPath, "Logging\\Exceptions\\" + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss") + " Exception.Zip");

            try
            {
                if (!Directory.Exists(SavePath + "\\Exceptions\\")) { Directory.CreateDirectory(SavePath + "\\Exceptions\\"); }

                // Zips everything gathered in TempException into a timestamped archive under
                // Logging\Exceptions.
                System.IO.Compression.ZipFile.CreateFromDirectory(TempZipPath, destinationFilePathZipLog);
            }
            catch (Exception) { }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // The checker call and clearing of the field are skipped when a debugger is attached.
            if (!Debugger.IsAttached)
            {
                MyProductChecker.StartContinuousCheck();
                MyProductChecker = null;
            }
            base.OnExit(e);
        }

        #endregion

        // UpdateApplicationThemeName
        private void OnAppStartup_UpdateThemeName(object sender, StartupEventArgs e) {
            // Has the Startup event signature and only asks the DevExpress helper to update the
            // application theme name.
            ApplicationThemeHelper.UpdateApplicationThemeName();
        }

    }
}
