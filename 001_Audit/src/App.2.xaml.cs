/*
 * Startup and shutdown hooks for the WPF application, plus a crash-report routine. OnStartup
 * subscribes CurrentDomainOnUnhandledException to the AppDomain and then creates the shared
 * ProductChecker, which OnExit uses again when no debugger is attached. When an unhandled
 * exception arrives, the handler logs it and calls ExceptionLog. ExceptionLog copies the day's log
 * files, writes the exception text and takes a primary-screen screenshot into
 * Logging\TempException, then zips that folder into Logging\Exceptions. Finally the handler shows
 * the error on the UI thread if the process will keep running, and static fields expose the data
 * folder, checker and session settings app-wide.
 */
namespace Audit
{
    using System;
    using System.Diagnostics;
    using System.Drawing.Imaging;
    using System.IO;
    using System.IO.Compression;
    using Aladdin.HASP;
    using DevExpress.Garsator.Core;
    using CalvoMex.DRM;
    using CalvoMex.Data;
    using CalvoMex.Debugging;
    using System.Windows;
    using System.Drawing;
    using System.Windows.Forms;
    using Brush = System.Drawing.Brush;
    using Color = System.Windows.Media.Color;
    using FontFamily = System.Windows.Media.FontFamily;
    using Point = System.Drawing.Point;
    using Size = System.Windows.Size;





    /// <summary>
    /// App.xaml Logic
    /// </summary>
    public partial class App
    {
        /// <summary>
        /// Startup Event for The App
        /// </summary>
        /// <param name="e"></param>
        protected override void OnStartup(StartupEventArgs e)
        {
            // Subscribing before base.OnStartup means exceptions from Startup event handlers,
            // which base.OnStartup raises, already reach the crash handler.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;
            base.OnStartup(e);
            // MyProductChecker is static and stays set until OnExit clears it.
            MyProductChecker = new ProductChecker(CalvoMex.DRM.Product.Audit, 0L);
        }
        /// <summary>
        /// Catch For All Unhandled Exceptions Across The Whole App
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var ex = (Exception)e.ExceptionObject;
            Logger.Log("CurrentDomainOnUnhandledException", LogType.Fatal, (Exception)e.ExceptionObject);
            // ExceptionLog runs synchronously on the throwing thread, so the crash bundle is
            // written before the message box below is raised.
            ExceptionLog(ex);
            Console.WriteLine(e.ExceptionObject);


            // Unhandled exceptions can come from any thread; Dispatcher.Invoke runs the message
            // box on the UI thread that owns MainWindow and blocks until that work finishes.
            Current.Dispatcher.Invoke(() =>
            {
                try
                {
                    // When the runtime reports IsTerminating the process is ending, so no box is
                    // shown.
                    if (!e.IsTerminating)
                        //shows error message to user
                        DXMessageBox.Show(Current.MainWindow, (e.ExceptionObject).ToString(), "Audit Application Error",
                            MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch (Exception ex2)
                {

                }
            });

        }

        /// <summary>
        /// Captures Log Data And Save It To File to send off to team later on
        /// </summary>
        /// <param name="exception"></param>
        private void ExceptionLog(Exception exception)
        {
            // Base folder for the crash bundle: TempException collects the files of one report and
            // Exceptions keeps the finished zips.
            var path = (Settings.AppFullPath + @"\Logging\" );
            // A missing folder is simply created; an existing one is emptied first so the zip made
            // at the end holds this report's files.
            if (!Directory.Exists(path + "\\TempException\\") )
            {
                Directory.CreateDirectory(path + "\\TempException\\");
            }
            else 
            {
                try
                {
                    // clean up temp folder or all the screengrabs add up
                    Array.ForEach(Directory.GetFiles(path + "\\TempException\\"), File.Delete);
                }
                catch (Exception e)
                {}
            }
            
            // Today's log is named by date alone, while the copy gets a date and time stamp;
            // overwrite is set, and a missing source only raises the ignored exception so the
            // remaining steps still run.
            var ezaLog = Path.Combine(CalvoMex.Data.Settings.AppFullPath, $"Logging\\{DateTime.Now:yyyy-MM-dd}" + " EZAnythingLog.CSV");
            var ezaLogTemp =
                Path.Combine(CalvoMex.Data.Settings.AppFullPath, $"Logging\\TempException\\{DateTime.Now:yyyy-MM-dd HH-mm-ss}"  + " EZAnythingLog.CSV");
            try
            {
                File.Copy(ezaLog, ezaLogTemp, true);
            }
            catch (Exception e)
            {
            }

            // Same copy pattern for the console text log.
            var ezaConsole = Path.Combine(CalvoMex.Data.Settings.AppFullPath, $"Logging\\{DateTime.Now:yyyy-MM-dd}" + " EZAnythingConsole.txt");
            var ezaConsoleLogTemp =
                Path.Combine(CalvoMex.Data.Settings.AppFullPath, $"Logging\\TempException\\{DateTime.Now:yyyy-MM-dd HH-mm-ss}"  + " EZAnythingConsole.txt");
            try
            {
                File.Copy(ezaConsole, ezaConsoleLogTemp, true);
            }
            catch (Exception e)
            {
            }

            var plsConsole = Path.Combine(CalvoMex.Data.Settings.AppFullPath, $"Logging\\{DateTime.Now:yyyy-MM-dd}" + " PLSConsole.txt");
            var plsConsoleLogTemp =
                Path.Combine(CalvoMex.Data.Settings.AppFullPath, $"Logging\\TempException\\{DateTime.Now:yyyy-MM-dd HH-mm-ss}" + " PLSConsole.txt");
            try
            {
                File.Copy(plsConsole, plsConsoleLogTemp, true);
            }
            catch (Exception e)
            {
            }

            // Exception.txt gets a timestamp, the executing assembly version, and both the
            // exception and inner exception text; a null inner exception gives "No Inner
            // Exception".
            var exceptionFile = Path.Combine(CalvoMex.Data.Settings.AppFullPath, "Logging\\TempException\\" + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss") + " " + "Exception.txt");
            var txt = $"{Environment.NewLine}@{DateTime.Now} v{System.Reflection.Assembly.GetExecutingAssembly().GetName().Version} {Environment.NewLine}";
            txt += "Exception Info: " + exception + Environment.NewLine + "Inner Exception: " + (exception?.InnerException?.ToString() ?? "No Inner Exception") + Environment.NewLine;
            try
            {
                File.AppendAllText(exceptionFile, txt);
            }
            catch (Exception e)
            {
            }



            // Captures only the primary screen at its full pixel size, copying from its desktop
            // origin (X, Y) to the bitmap's top-left corner.
            var screenCapture = new System.Drawing.Bitmap(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width,
                System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height, PixelFormat.Format32bppArgb);
            var captureGraphics = Graphics.FromImage(screenCapture);
            captureGraphics.CopyFromScreen(System.Windows.Forms.Screen.PrimaryScreen.Bounds.X, System.Windows.Forms.Screen.PrimaryScreen.Bounds.Y,0,0,System.Windows.Forms.Screen.PrimaryScreen.Bounds.Size,CopyPixelOperation.SourceCopy);
            var screenshotFile = Path.Combine(CalvoMex.Data.Settings.AppFullPath, "Logging\\TempException\\" + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss") + " " + "Screenshot.png");
            try
            {
                // A failed save loses only the screenshot; the zip step still runs.
                screenCapture.Save(screenshotFile, ImageFormat.Png);
            }
            catch (Exception e)
            {
            }




            //creates zip file of all these files
            var folderToZip = Path.Combine(CalvoMex.Data.Settings.AppFullPath, "Logging\\TempException\\");
            // Placing the archive in the sibling Exceptions folder keeps it out of the folder
            // being zipped.
            var zipFile = Path.Combine(CalvoMex.Data.Settings.AppFullPath, "Logging\\Exceptions\\" + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss") + " " + "Exception.Zip");

            try
            {
                // The Exceptions folder must exist before CreateFromDirectory writes the archive
                // there; any failure, such as an existing zip of the same name, is ignored.
                if (!Directory.Exists(path + "\\Exceptions\\") )
                {
                    Directory.CreateDirectory(path + "\\Exceptions\\");
                }
                ZipFile.CreateFromDirectory(folderToZip, zipFile);
            }
            catch (Exception e)
            { }
        }
        protected override void OnExit(ExitEventArgs e)
        {
            // With a debugger attached the checker is neither called nor cleared.
            if (!Debugger.IsAttached)
            {
                MyProductChecker.StartContinuousCheck();
                MyProductChecker = null;
            }

            base.OnExit(e);
        }
        private static Hasp hasp = null;
        /// <summary>
        /// Same folder that Utility.FixDirectories creates, with a trailing separator so file names
        /// can be appended.
        /// </summary>
        public static readonly string DataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), @"CalvoMex\Audit\");
        public static CalvoMex.DRM.ProductChecker MyProductChecker;
        /// <summary>
        /// One instance shared through the static field for the lifetime of the app domain.
        /// </summary>
        public static Audit.Data.SessionSettings SessionSettings = new Audit.Data.SessionSettings();

        /// <summary>
        /// Startup handler that refreshes the application theme name through DevExpress's
        /// ApplicationThemeHelper.
        /// </summary>
        private void OnAppStartup_UpdateThemeName(object sender, StartupEventArgs e)
        {
            ApplicationThemeHelper.UpdateApplicationThemeName();
        }
    }
}
