/*
 * Central view model of the audit application. It owns the Entity Framework data context, builds
 * the location and measurement child view models over it, and turns their events into database
 * saves, curve downloads from connected devices, deletions and file exports. Device events feed
 * DeviceMeasurements_CollectionChanged, which places new measurements in a location and hands them
 * on. The download listeners set flags that the polling loops in DownloadData wait on.
 * SaveDatabase is serialized through the static DatabaseLock and the SavingDatabase flag, and most
 * UI work goes through the WPF dispatcher. Initialize subscribes to child view model events and
 * UnhookListeners removes the same set, so the two have to stay paired.
 */
#region

using System.Runtime.InteropServices;
using System.Collections.Generic;
using System;
using System.Collections.Specialized;
using System.Linq;
using DevExpress.Mvvm;
using System.Threading.Tasks;
using System.Threading;
using System.Data;
using System.Data.Entity;
using System.Data.SqlServerCe;
using System.IO;
using System.Windows;
using System.ComponentModel;
using System.Data.Common;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using System.Data.Entity.Validation;
using MoreLinq;
using DevExpress.Garsator.Core;
using OfficeOpenXml;
using System.Windows.Controls;
using CalvoMex.BarcodeInput.Scanner;
using DevExpress.Garsator.Editors;
using CalvoMex.Data;
using Audit.Data.Events;
using System.Diagnostics;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using Color = System.Windows.Media.Color;
using Point = System.Windows.Point;
using Application = System.Windows.Application;
using ProgressBar = System.Windows.Controls.ProgressBar;
using ErrorEventArgs = CalvoMex.EZAnything.ErrorEventArgs;

#endregion

namespace Audit.Data.ViewModels {
    public class MainViewModel : ViewModelBase {
        /// <summary>
        /// Static, so every instance shares the same lock object. SaveDatabase holds it for the
        /// whole save, and DownloadData holds it while removing old curve rows from the context, so
        /// those two operations cannot interleave through this lock.
        /// </summary>
        public static readonly object DatabaseLock = new object();

        /// <summary>
        /// True only while SaveDatabase is running. DownloadData, SaveDatabaseAsync and
        /// CompleteMeasurementsViewModel_PropertyChanged read it to skip a save request that
        /// arrives during a save. It is a plain field and raises no property change.
        /// </summary>
        public bool SavingDatabase=false;
        
        /// <summary>
        /// Replaced by RecreateDataContext. The child view models take their sets from this context
        /// when Initialize runs, so a new context only takes effect in them after Initialize is
        /// called again.
        /// </summary>
        public AuditDataContext DataContext { get; set; }
        public LocationViewModel LocationViewModel { get; private set; }

        public CompleteMeasurementsViewModel CompleteMeasurementsViewModel { get; private set; }

        /// <summary>
        /// Device connection hub. DownloadData matches measurement serials and types against its
        /// Devices list, and every download command goes through Select(d) to reach one device.
        /// </summary>
        public Connect Connect;

        /// <summary>
        /// Created anew on each ConnectBarcodeReader call, which subscribes OnBarcodeScanned to its
        /// scanned event before initiating its scanners.
        /// </summary>
        public ToughBookManager ToughScannerManager;

        /// <summary>
        /// Win32 ShellExecuteA, the ANSI variant. LaunchManual does not read the returned value and
        /// counts the call as successful unless it throws.
        /// </summary>
        [DllImport("Shell32.dll")]
        public static extern int ShellExecuteA(IntPtr hwnd,string lpOperation, string lpFile, string lpParameters,string lpDirecotry, int nShowCmd);

        /// <summary>
        /// True when at least one of the three manual files exists. After every launch attempt in
        /// LaunchManual has failed, this picks between the "present but unable to start" and the
        /// "not found" warning.
        /// </summary>
        public bool HasManuals
        {
            get
            {
                return File.Exists(this.htmlManual) || File.Exists(this.chmManual) || File.Exists(this.pdfManual);
            }
        }

        /// <summary>
        /// Cleared on every exit of DownloadData that reaches its cleanup, including each stop
        /// branch. Nothing in this class sets it to true.
        /// </summary>
        public bool ManualMode = false;
        public bool CancelImport = false;

        /// <summary>
        /// When non-empty, DownloadData takes the manual path: these exact devices are asked for
        /// manual data, instead of the per-type downloads over devices that produced measurements.
        /// DownloadData does not clear this list, so it stays in force for later downloads until a
        /// caller empties it.
        /// </summary>
        public List<EZSimpleDevice> CurrentDevicesToDownloadManual= new List<EZSimpleDevice>();

        /// <summary>
        /// Set by DownloadData to the Id of the complete measurement whose curves it most recently
        /// stored.
        /// </summary>
        public Guid LastDownloadedCurve = new Guid();
        
        /// <summary>
        /// The three manual paths sit under the shared public Documents folder. Path.Combine
        /// receives one already-concatenated string, so the separators come from the literals
        /// themselves.
        /// </summary>
        private string htmlManual = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + "\\CalvoMex\\Audit\\Manuals\\HTML\\index.html");
        private string chmManual = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + "\\CalvoMex\\Audit\\Manuals\\CHM\\Audit_Manual.chm");
        private string pdfManual = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + "\\CalvoMex\\Audit\\Manuals\\PDF\\Audit_manual.pdf");

        /// <summary>
        /// Set by OnDownloadDataEvent, and cleared 1.5 s after each DownloadData finish or stop.
        /// DownloadData only clears it and never reads it.
        /// </summary>
        public bool DownloadIsReady=false;
        /// <summary>
        /// Set by OnDownloadBtnPressed before a download starts. Cleared by each stop branch and by
        /// the final cleanup of DownloadData.
        /// </summary>
        public bool Downloading = false;

        /// <summary>
        /// These two flags form the handshake between DownloadData and the listeners. DownloadData
        /// clears both before each device command and then polls them.
        /// DataDownloadListener_PropertyChanged sets isdownloaded when data arrives, and
        /// DataDownloadErrorListener sets stopdownload when the user declines a retry. Because they
        /// are single shared fields, only one device download at a time can be tracked.
        /// </summary>
        private bool stopdownload=false;
        private bool isdownloaded=false;

        public bool downloadingdata = false;
        /// <summary>
        /// Holds the latest batch delivered by DataDownloadListener_PropertyChanged, which swaps in
        /// the event's collection object. DownloadData appends its items to the target's CurveData
        /// and then calls Clear on that same object before the next device.
        /// </summary>
        ObservableCollection<CurveData> curvevalue = new ObservableCollection<CurveData>();

        public bool datafinished = false;

        /// <summary>
        /// The database file is data.mdf under Settings.AppFullPath. Initialize has to run after
        /// DataContext is assigned, because it builds the child view models from the context's
        /// sets.
        /// </summary>
        public MainViewModel()
        {
          
            DataContext = new AuditDataContext(Path.Combine(Settings.AppFullPath, "data.mdf"));

            Connect = new Connect(masterChecker: App.MyProductChecker);

            Initialize();
        }

        /// <summary>
        /// Tries the manual formats in the order HTML, CHM, PDF and stops at the first one that
        /// launches. manualopened carries success from stage to stage, so a later format is
        /// attempted only when every earlier one was missing or failed to start.
        /// </summary>
        public void LaunchManual()
        {
            bool manualopened = false;

            if (File.Exists(this.htmlManual))
            {
                try
                {
                    try
                    {
                        // Start edge to handle opening HTML manual
                        ShellExecuteA(IntPtr.Zero, "open", "shell:Appsfolder\\Microsoft.MicrosoftEdge_8wekyb3d8bbwe!MicrosoftEdge", this.htmlManual, null, 10);
                        manualopened = true;
                    }
                    catch (Exception)
                    {
                        manualopened = false;
                    }

                    // Reached with manualopened still false only when ShellExecuteA threw.
                    // Process.Start then opens the HTML file with whatever program the shell
                    // associates with it.
                    if (!manualopened)
                    {
                        // If directly trying to launch edge results in error, start as new process
                        Process.Start(this.htmlManual);
                        manualopened = true;
                    }
                }
                catch (Exception)
                {
                    // If Process.Start throws as well, the HTML stage is abandoned and the CHM
                    // stage below gets its turn.
                    manualopened = false;
                }
                

            }


            if (!manualopened && File.Exists(this.chmManual))
            {
                try
                {
                    Process.Start(this.chmManual);
                    manualopened = true;
                }
                catch
                {
                    manualopened = false;
                }
            }


            if (!manualopened && File.Exists(this.pdfManual))
            {
                try
                {
                    Process.Start(this.pdfManual);
                    manualopened = true;

                }
                catch
                {
                    manualopened = false;
                }
            }

            // Both warnings appear only after all three stages failed. HasManuals re-checks the
            // files, so a manual that exists but would not open gets a different message from a
            // manual that is absent. The folder shown is built from the public Documents folder.
            if (!manualopened && this.HasManuals)
            {
                DevExpress.Garsator.Core.DXMessageBox.Show("Help files are present but were unable to start. \n\n Manually open them at " + Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + "\\" +
                                                      "\\CalvoMex\\\\Audit\\\\Manuals\\", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else if (!manualopened)
            {
                DevExpress.Garsator.Core.DXMessageBox.Show("Manuals are not found. \n\n Please re-install Audit or contact support@vendor.example for assistance", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Creates both child view models over the current DataContext sets and subscribes this
        /// instance to their events. Each handler added here has to be removed in UnhookListeners.
        /// RecreateDataContext unhooks, disposes the old view models and calls this again, so an
        /// unmatched subscription would leave the disposed objects calling back into this instance.
        /// </summary>
        public void Initialize()
        {
            this.CompleteMeasurementsViewModel = new CompleteMeasurementsViewModel(DataContext.CompleteMeasurements, DataContext.Measurements, DataContext.CurveData);
            this.CompleteMeasurementsViewModel.CompleteMeasurements.CollectionChanged += CompleteMeasurements_CollectionChanged;
            this.CompleteMeasurementsViewModel.PropertyChanged += CompleteMeasurementsViewModel_PropertyChanged;
            this.CompleteMeasurementsViewModel.DownloadData += OnDownloadDataEvent;
            this.CompleteMeasurementsViewModel.StopAndDownloadData += OnStopAndDownloadData;

            this.LocationViewModel = new LocationViewModel(DataContext.Locations, DataContext.Vehicles);
            this.LocationViewModel.PropertyChanged += this.LocationViewModel_PropertyChanged;
            this.LocationViewModel.OnChangeViewedMeasurements += this.OnChangeViewedMeasurements;
            this.LocationViewModel.NotifyUserAddedVinTwice += this.OnNotifyUserAddedVinTwice;
        }

        /// <summary>
        /// Does its work only when the context reports NewDatabase and the DBArchive folder holds
        /// at least one file. In that case the newest archive, by creation time, is converted into
        /// the current database through OpenConnection, and the application restarts. Any failure,
        /// including OpenConnection returning false, ends in a fatal log entry and an exit with
        /// code 1.
        /// </summary>
        public void BackupDatabase()
        {
            try
            {
                if (DataContext.NewDatabase)
                {
                    if(Directory.Exists(Path.Combine(Settings.AppFullPath, "DBArchive")) && Directory.GetFiles(Path.Combine(Settings.AppFullPath, "DBArchive")).Count() > 0)
                    {
                        DevExpress.Garsator.Core.DXMessageBox.Show("Database is out of date and needs to be updated. Please wait as database updates. ", "Update Notification", MessageBoxButton.OK, MessageBoxImage.Information);
                        // Listeners come off before the conversion, so UpdateDatabase
                        // notifications raised while the archive is being converted do not reach
                        // SaveDatabase through the child view models.
                        UnhookListeners();
                        var directory = new DirectoryInfo(Path.Combine(Settings.AppFullPath, "DBArchive"));
                        // Sorted oldest to newest by creation time, so Last() is the most recent
                        // archive. The file count checked above guarantees the list is not empty.
                        var archiveFiles = (from f in directory.GetFiles()
                                      orderby f.CreationTime
                                      select f).ToList();
                        string backupFileName = archiveFiles.Last().FullName;

                        // The empty password makes GetConnectionString leave out the Password
                        // clause.
                        bool restoreStarted = OpenConnection(backupFileName, "");
                        if (!restoreStarted) throw new InvalidOperationException("Database conversion did not complete.");

                        // Let user know app needs to restart for fully backup, and avoid calls to database if savechanges is enabled.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            DevExpress.Garsator.Core.DXMessageBox.Show(Application.Current.MainWindow, "Audit needs to restart in order to work correctly. Restart will begin now. ", "Finish Backup", MessageBoxButton.OK, MessageBoxImage.Information);



                            App.SessionSettings.SaveSettings();
                            System.Windows.Forms.Application.Restart();
                            Environment.Exit(1);

                        });
                    }

                }
            }
            catch (Exception ex)
            {
                // Every failure in the block ends the same way: a fatal log entry, an error box
                // showing the exception text on the UI thread, and exit code 1.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Logger.Log("db create", LogType.Fatal, ex);
                    DevExpress.Garsator.Core.DXMessageBox.Show(Application.Current.MainWindow, ex.Message, "Failed to create database", MessageBoxButton.OK, MessageBoxImage.Error);
                    Environment.Exit(1);
                });
            }
        }

        /// <summary>
        /// Archives data.mdf only when at least one of the five sets has rows. The copy is named
        /// from DateTime.Now.ToFileTime(), which counts time in 100-ns units. The archive is then
        /// trimmed to five files by deleting the oldest by creation time, one file per pass.
        /// Example: with 7 files after the copy, two passes delete the two oldest and leave 5.
        /// </summary>
        public void CreateCopy()
        {
            // Each Count() runs a count query against its set, and the || chain stops at the first
            // non-empty one.
            if (DataContext.Vehicles.Count() != 0 || DataContext.Locations.Count() != 0 ||
              DataContext.CompleteMeasurements.Count() != 0 || DataContext.Measurements.Count() != 0 || DataContext.CurveData.Count() != 0)
            {
                Directory.CreateDirectory(Path.Combine(Settings.AppFullPath, "DBArchive"));
                // File.Copy without overwrite throws IOException if a file with this name already
                // exists. There is no catch here, so that exception reaches the caller of
                // CreateCopy.
                File.Copy(Path.Combine(Settings.AppFullPath, "data.mdf"), Path.Combine(Settings.AppFullPath, "DBArchive", "data" + DateTime.Now.ToFileTime().ToString() + ".mdf"));

                var numFiles = Directory.GetFiles(Path.Combine(Settings.AppFullPath, "DBArchive")).Length;

                // The directory is read again on each pass, so First() sees the files left after
                // the previous delete. numFiles is decremented rather than recounted.
                while (numFiles > 5)
                {
                    var directory = new DirectoryInfo(Path.Combine(Settings.AppFullPath, "DBArchive"));
                    var oldestArchive = (from f in directory.GetFiles()
                                  orderby f.CreationTime
                                  select f).First();

                    File.Delete(oldestArchive.FullName);
                    numFiles--;
                }
            }
        }

        /// <summary>
        /// Loads the SQL Server Compact 4.0 provider by name through reflection, creates an
        /// SqlCeConnection typed as DbConnection, and passes it with this view model to
        /// DBConversion.ConvertDB. The conversion's progress events are forwarded to
        /// EventToMainWindow. Returns true only when ConvertDB returns normally. A null connection
        /// instance or any exception gives false.
        /// </summary>
        private bool OpenConnection(string databaseFile, string password)
        {
            DbConnection newConnection = null;
            string connString = GetConnectionString(databaseFile, password);
            try
            {
                
                Assembly sqlCEAssembly = Assembly.Load("System.Data.SqlServerCe, Version=4.0.0.0, Culture=neutral, PublicKeyToken=89845dcd8080cc91");

                // Assembly.Load throws, rather than returning null, when the assembly cannot be
                // found. That case lands in the catch and the method returns false.
                if (sqlCEAssembly != null)
                {
                    // CreateInstance picks the constructor that takes the single connection
                    // string. The as cast yields null for an object that is not a DbConnection,
                    // and the next line turns that into false.
                    newConnection = sqlCEAssembly.CreateInstance("System.Data.SqlServerCe.SqlCeConnection", false, BindingFlags.CreateInstance, null, new object[] { connString }, null, null) as DbConnection;

                    if (newConnection == null) { return false; }
                    
                    var dbconversion = new DBConversion();
                    dbconversion.ProgressChanged += OnNotifyEventToMainWindow;
                    dbconversion.ConvertDB(newConnection, this);
                    newConnection.Close();

                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Builds a SQL CE connection string with a 4091 MB size limit, an optional quoted
        /// password, and read-only mode when the file carries the ReadOnly attribute. Example: for
        /// a.sdf, no password and a read-only file, the result is Data Source="a.sdf"; Max Database
        /// Size=4091; Mode=Read Only; Temp Path="&lt;user temp folder&gt;".
        /// </summary>
        private string GetConnectionString(string databaseFile, string password)
        {
            string connString = "Data Source=\"" + databaseFile + "\"; Max Database Size=4091";
            if (!String.IsNullOrEmpty(password)) connString = connString + "; Password=\"" + password + "\"";
            // if the file's read-only flag is set, then open connection in read-only mode
            bool readOnly = false;
            try
            {
                FileInfo info = new System.IO.FileInfo(databaseFile);
                // Any failure reading the attributes, such as a missing file, is swallowed and
                // leaves readOnly false, so the connection string requests read-write access.
                readOnly = (info.Attributes & System.IO.FileAttributes.ReadOnly) != 0;
            }
            catch { }
            // In read-only mode SQL CE cannot write scratch data into the database file, so the
            // user temp folder is supplied as its temp path.
            if (readOnly) connString = connString + "; Mode=Read Only; Temp Path=\"" + System.IO.Path.GetTempPath() + "\"";
            return connString;
        }

        /// <summary>
        /// Only raises DownloadIsReady and does not start a download. It is marked async but
        /// contains no await, so it runs synchronously.
        /// </summary>
        public async void OnDownloadDataEvent(object sender, EventArgs e)
        {
            DownloadIsReady = true;
        }

        /// <summary>
        /// Sets Downloading before the download starts. The returned task completes only when
        /// DownloadData has finished or returned early.
        /// </summary>
        public async Task OnDownloadBtnPressed()
        {
            this.Downloading = true;
            await this.DownloadData();
        }
        /// <summary>
        /// Starts DownloadData at once. Unlike OnDownloadBtnPressed, it does not set Downloading
        /// first.
        /// </summary>
        public async void OnStopAndDownloadData(object sender, EventArgs e)
        {
            await DownloadData();
        }

        /// <summary>
        /// Thread.Sleep blocks the calling thread for 3 s before the download begins, unlike the
        /// Task.Delay waits used inside DownloadData.
        /// </summary>
        public async Task FireDownloadData()
        {
            Thread.Sleep(3000);
            await this.DownloadData();
        }
        /// <summary>
        /// Downloads curve data for the newest complete measurement. It waits until no device is
        /// measuring and all measurements are added. It then collects the distinct serial/type
        /// pairs of that measurement's EZSpeed, EZPressure, NextGen and ThirdGen measurements, maps
        /// them to connected devices, and drops the old curves. For each device it issues the
        /// type's download command and polls the flags set by the listeners. Batches go into
        /// targetCm.CurveData, which is saved and graphed at the end.
        /// </summary>
        public async Task DownloadData()
        {

            Console.WriteLine("in downloaddata");

            // Polls once a second with no timeout. A device that keeps IsMeasuring true, or
            // MeasurementsAllAdded staying false, keeps the method waiting here.
            while (Connect.Devices.Any(d => d.IsMeasuring) || !this.CompleteMeasurementsViewModel.MeasurementsAllAdded)
            {
                await Task.Delay(1000);
            }


            // LastOrDefault takes the newest entry. On an empty collection targetCm is null, no
            // devices are found, and the method ends with the "no curves" message.
            var targetCm = this.CompleteMeasurementsViewModel.CompleteMeasurements.LastOrDefault();


            var devicesWithMeas = new List<Tuple<string, DeviceType>>();

            // The ?? fallback lets a null target or a null Measurements list pass through with no
            // devices collected.
            foreach (Measurement m in targetCm?.Measurements ?? Enumerable.Empty<Measurement>())
            {
                if (m.EZDevice_Type == DeviceType.EZSpeed || m.EZDevice_Type == DeviceType.EZPressure || m.EZDevice_Type == DeviceType.NextGen
                    || m.EZDevice_Type == DeviceType.ThirdGen)
                {
                    var deviceinfo = new Tuple<string, DeviceType>(m.EZDevice_Serial, m.EZDevice_Type);
                    // Tuple compares by value, so Contains drops repeated serial/type pairs. Each
                    // device appears once even when it produced several measurements.
                    if (!devicesWithMeas.Contains(deviceinfo)) devicesWithMeas.Add(deviceinfo);
                }
            }

            var devices = new List<EZSimpleDevice>();

            foreach (Tuple<string, DeviceType> deviceinfo in devicesWithMeas)
            {
                // First throws InvalidOperationException when a measured device is no longer in
                // Connect.Devices. This line sits outside the try below, so that exception leaves
                // DownloadData.
                devices.Add(Connect.Devices.First(d => d.SerialNumber == deviceinfo.Item1 && d.Type == deviceinfo.Item2));
            }


            // Counts progress steps: NextGen counts twice because it downloads force data and then
            // gyro data, and each other type counts once. Example: 1 NextGen, 2 EZSpeed and 1
            // ThirdGen give 2 + 2 + 0 + 1 = 5, and the bar maximum is set to 6.
            int totalCurves = 2 * devices.Where(m => m.Type == DeviceType.NextGen).Count() + devices.Where(m => m.Type == DeviceType.EZSpeed).Count() + devices.Where(m => m.Type == DeviceType.EZPressure).Count()
                                                                    + devices.Where(m => m.Type == DeviceType.ThirdGen).Count();
            SetupProgess(totalCurves + 1);
            // Needs both a target and at least one downloadable device. Otherwise only the "no
            // curves" message is shown, and none of the download flags change.
            if (targetCm != null && totalCurves != 0)
            {
                if (targetCm.CurveData != null)
                {
                    if (targetCm.CurveData.Any())
                    {
                        // Old curve rows are removed from the context under DatabaseLock, so the
                        // removal cannot interleave with SaveDatabase. The in-memory collection is
                        // then emptied, so the new download replaces the old curves instead of
                        // appending to them.
                        lock (DatabaseLock)
                        {
                            DataContext.CurveData.RemoveRange(targetCm.CurveData);
                        }
                        targetCm.CurveData.Clear();
                    }
                    
                }
                // Hides the curves of every filtered measurement before new data arrives.
                this.CompleteMeasurementsViewModel.FilteredMeasurements.ForEach(cm => cm.ShowCurve = false);

                try
                {
                    if (targetCm.CurveData == null)
                    {
                        targetCm.CurveData = new ObservableCollection<CurveData>();
                    }


                    // An empty manual list selects the automatic path, in which each device that
                    // contributed a measurement is downloaded by its type. A non-empty list
                    // selects the manual path in the else branch.
                    if (this.CurrentDevicesToDownloadManual.Count == 0)
                    {

                        foreach (EZSimpleDevice d in devices.Where(d => d.Type == DeviceType.NextGen || d.Type == DeviceType.EZSpeed || d.Type == DeviceType.EZPressure || d.Type == DeviceType.ThirdGen))
                        {
                            if (d.Type == DeviceType.NextGen)
                            {
                                // A NextGen device is downloaded only when its last session
                                // reading is above zero. Otherwise no command is sent and no
                                // progress step is taken for it. Last() on an empty list throws
                                // and lands in the catch near the end, which shows the "not all
                                // devices" error.
                                if (d.CurSessionMeasurements.Last().RawValue > 0)
                                {
                                    // Both flags are reset before the command, so a completion or
                                    // stop left over from the previous device cannot end this wait
                                    // early.
                                    this.stopdownload = false;
                                    this.isdownloaded = false;
                                    Connect.Select(d).DownloadForceData();

                                    // Waits in 1 s steps until data arrives, the user stops, or
                                    // the device status leaves Initializing. In that last case
                                    // neither flag is set, so the success branch runs with
                                    // whatever curvevalue holds.
                                    while (!this.isdownloaded && !this.stopdownload && d.Status == InitializationStatus.Initializing)
                                    {
                                        await Task.Delay(1000);
                                    }

                                    // On a stop, the flags are reset, progress shows Saving, and
                                    // DownloadIsReady drops 1.5 s later. This branch has no
                                    // return, unlike the EZSpeed and ThirdGen branches, so the
                                    // loop moves on to the next device and the final save and
                                    // graph steps still run. The gyro download for this device is
                                    // skipped.
                                    if (this.stopdownload && !this.isdownloaded)
                                    {
                                        DevExpress.Garsator.Core.DXMessageBox.Show("Data download stopped for " + d.Name);
                                        this.CompleteMeasurementsViewModel.downloadingdataalready = false;
                                        this.curvevalue.Clear();
                                        this.Downloading = false;
                                        this.UpdateProgess(false, "Saving...");

                                        this.ManualMode = false;
                                        await Task.Delay(1500);
                                        this.DownloadIsReady = false;
                                    }
                                    else
                                    {
                                        // Success: one progress step, then the force batch is
                                        // appended to the target's curves.
                                        this.UpdateProgess(true, "Downloading...");
                                        this.curvevalue.ForEach(x => targetCm.CurveData.Add(x));

                                        this.isdownloaded = false;

                                        // A 3 s pause between the force download and the gyro
                                        // download of the same device, before the batch is cleared
                                        // and the next command is sent.
                                        await Task.Delay(3000);


                                        this.curvevalue.Clear();

                                        this.stopdownload = false;
                                        this.isdownloaded = false;
                                        // Gyro data is the NextGen device's second curve, which is
                                        // why it counts twice in totalCurves. It is requested only
                                        // after the force download ended without a stop.
                                        Connect.Select(d).DownloadGyroData();

                                        while (!this.isdownloaded && !this.stopdownload && d.Status == InitializationStatus.Initializing)
                                        {
                                            await Task.Delay(1000);
                                        }

                                        if (this.stopdownload && !this.isdownloaded)
                                        {
                                            DevExpress.Garsator.Core.DXMessageBox.Show("Data download stopped " + d.Name);

                                            this.CompleteMeasurementsViewModel.DownloadLastData = false;
                                            this.CompleteMeasurementsViewModel.downloadingdataalready = false;
                                            this.curvevalue.Clear();
                                            this.Downloading = false;
                                            this.UpdateProgess(false, "Saving...");

                                            this.ManualMode = false;
                                            await Task.Delay(1500);
                                            this.DownloadIsReady = false;
                                        }
                                        else
                                        {
                                            this.UpdateProgess(true, "Downloading...");
                                            this.curvevalue.ForEach(x => targetCm.CurveData.Add(x));

                                            this.isdownloaded = false;

                                            await Task.Delay(3000);

                                            this.curvevalue.Clear();
                                        }
                                    }

                                }
                            }
                            else if (d.Type == DeviceType.EZSpeed)
                            {
                                // Skipped only when the last reading is exactly 0.00. A negative
                                // reading still downloads, whereas the NextGen and EZPressure
                                // checks require a value above zero.
                                if (!(d.CurSessionMeasurements.Last().RawValue == 0.00))
                                {
                                    this.stopdownload = false;
                                    this.isdownloaded = false;
                                    Connect.Select(d).Download6DInertialData();

                                    while (!this.isdownloaded && !this.stopdownload && d.Status == InitializationStatus.Initializing)
                                    {
                                        await Task.Delay(1000);
                                    }

                                    // A stop here returns from DownloadData at once. Later devices
                                    // are not downloaded, and the final save, GraphCurves and
                                    // cleanup after the loop do not run. The ThirdGen branch below
                                    // behaves the same way.
                                    if (this.stopdownload && !this.isdownloaded)
                                    {
                                        DevExpress.Garsator.Core.DXMessageBox.Show("Data download stopped");

                                        this.CompleteMeasurementsViewModel.downloadingdataalready = false;
                                        this.curvevalue.Clear();
                                        this.Downloading = false;
                                        this.UpdateProgess(false, "Saving...");

                                        this.ManualMode = false;
                                        await Task.Delay(1500);
                                        this.DownloadIsReady = false;
                                        return;
                                    }

                                    this.UpdateProgess(true, "Downloading...");
                                    this.curvevalue.ForEach(x => targetCm.CurveData.Add(x));

                                    this.isdownloaded = false;

                                    await Task.Delay(3000);

                                    this.curvevalue.Clear();

                                }


                            }
                            else if (d.Type == DeviceType.ThirdGen)
                            {
                                if (!(d.CurSessionMeasurements.Last().RawValue == 0.00))
                                {

                                    this.stopdownload = false;
                                    this.isdownloaded = false;
                                    Connect.Select(d).Download3DForceData();

                                    while (!this.isdownloaded && !this.stopdownload && d.Status == InitializationStatus.Initializing)
                                    {
                                        await Task.Delay(1000);
                                    }

                                    if (this.stopdownload && !this.isdownloaded)
                                    {
                                        DevExpress.Garsator.Core.DXMessageBox.Show("Data download stopped");

                                        this.CompleteMeasurementsViewModel.DownloadLastData = false;
                                        this.CompleteMeasurementsViewModel.downloadingdataalready = false;
                                        this.curvevalue.Clear();
                                        this.Downloading = false;
                                        this.UpdateProgess(false, "Saving...");

                                        this.ManualMode = false;
                                        await Task.Delay(1500);
                                        this.DownloadIsReady = false;
                                        return;
                                    }

                                    this.UpdateProgess(true, "Downloading...");
                                    this.curvevalue.ForEach(x => targetCm.CurveData.Add(x));

                                    this.isdownloaded = false;

                                    await Task.Delay(3000);


                                    this.curvevalue.Clear();

                                }


                            }
                            else if (d.Type == DeviceType.EZPressure)
                            {

                                // Same pattern as the NextGen force step: a stop shows the message
                                // and resets the flags, and the loop then continues with the next
                                // device.
                                if (d.CurSessionMeasurements.Last().RawValue > 0)
                                {
                                    this.stopdownload = false;
                                    this.isdownloaded = false;
                                    Connect.Select(d).DownloadPressureData();

                                    while (!this.isdownloaded && !this.stopdownload && d.Status == InitializationStatus.Initializing)
                                    {
                                        await Task.Delay(1000);
                                    }

                                    if (this.stopdownload && !this.isdownloaded)
                                    {
                                        DevExpress.Garsator.Core.DXMessageBox.Show("Data download stopped " + d.Name);

                                        this.CompleteMeasurementsViewModel.DownloadLastData = false;
                                        this.CompleteMeasurementsViewModel.downloadingdataalready = false;
                                        this.curvevalue.Clear();
                                        this.Downloading = false;
                                        this.UpdateProgess(false, "Saving...");

                                        this.ManualMode = false;
                                        await Task.Delay(1500);
                                        this.DownloadIsReady = false;
                                    }
                                    else
                                    {
                                        this.UpdateProgess(true, "Downloading...");
                                        this.curvevalue.ForEach(x => targetCm.CurveData.Add(x));

                                        this.isdownloaded = false;

                                        await Task.Delay(3000);


                                        this.curvevalue.Clear();
                                    }
                                }

                            }

                        }

                        // Forces a garbage collection after the automatic path only, once every
                        // device batch has been copied and cleared.
                        GC.Collect();
                    }
                    else
                    {

                        // Manual path: each listed device is marked active and asked for its
                        // manual data, whatever its type or last reading. downloadingdataalready
                        // on the measurements view model stays true during each device's download
                        // and is cleared on a stop or after the whole list.
                        foreach (EZSimpleDevice d in this.CurrentDevicesToDownloadManual)
                        {
                            d.IsActive = true;

                            this.stopdownload = false;
                            this.isdownloaded = false;
                            this.CompleteMeasurementsViewModel.downloadingdataalready = true;
                            Connect.Select(d).DownloadManualData();

                            // A fixed 2 s wait before polling begins, so the first check of
                            // isdownloaded comes no earlier than 2 s after the command.
                            await Task.Delay(2000);

                            while (!this.isdownloaded && !this.stopdownload)
                            {
                                // The poll interval grows with the list at 2000 ms per listed
                                // device, so 3 devices poll every 6 s. If the list has been
                                // emptied while waiting, the interval is 0 and the download counts
                                // as stopped.
                                int pollInterval = 2000 * this.CurrentDevicesToDownloadManual.Count();


                                if (pollInterval == 0) this.stopdownload = true;


                                // Losing every connected device also ends the wait as a stop.
                                // Unlike the automatic path, this loop does not check the device's
                                // own status.
                                if (Connect.DevicesConnected.Count() == 0) this.stopdownload = true;

                                await Task.Delay(pollInterval);
                            }

                            if (this.stopdownload && !this.isdownloaded)
                            {
                                DevExpress.Garsator.Core.DXMessageBox.Show("Data download stopped");
                                this.CompleteMeasurementsViewModel.DownloadLastData = false;
                                this.CompleteMeasurementsViewModel.downloadingdataalready = false;
                                this.curvevalue.Clear();
                                this.Downloading = false;
                                this.UpdateProgess(false, "Saving...");

                                this.ManualMode = false;
                                await Task.Delay(1500);
                                this.DownloadIsReady = false;

                                return;
                            }
                            this.UpdateProgess(true, "Downloading...");

                            // A ThirdGen batch is read as X, Y, Z triples. CalculateMagnitude
                            // writes the largest vector length into the target's last measurement,
                            // and the device is given that value to display.
                            if (d.Type == DeviceType.ThirdGen)
                            {

                                Double max = CalculateMagnitude(this.curvevalue, targetCm.Measurements.Last());
                                d.SetDisplayValueone(max);
                            }


                            this.curvevalue.ForEach(x => targetCm.CurveData.Add(x));

                            this.isdownloaded = false;

                            this.curvevalue.Clear();


                            //Added delay so data is not corrupted between downloads from different devices.
                            await Task.Delay(3000);

                        }

                        // Cleared only after every listed device finished without a stop. A stop
                        // has already cleared these flags before returning.
                        this.CompleteMeasurementsViewModel.DownloadLastData = false;
                        this.CompleteMeasurementsViewModel.downloadingdataalready = false;
                    }

                }
                catch (Exception )
                {
                    Application.Current.Dispatcher.Invoke(delegate
                    {
                        DevExpress.Garsator.Core.DXMessageBox.Show("Not all devices were able to complete downloading.", "Download Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    });

                }
                // Only a target that ended up with curves raises UpdateDownloadStatus, is flagged
                // HasCurveData, is remembered in LastDownloadedCurve and is saved. The save is
                // skipped when one is already running.
                if (targetCm.CurveData.Count > 0)
                {
                    this.OnUpdateDownloadStatus(this, new EventArgs());
                    targetCm.HasCurveData = true;
                    LastDownloadedCurve = targetCm.Id;
                    if (this.SavingDatabase==false)
                    {
                        await this.SaveDatabaseAsync();
                    }
                    
                }
                // Graphing and cleanup run whether or not any curves arrived. DownloadIsReady
                // drops last, 1.5 s after the progress text switches to Saving.
                this.CompleteMeasurementsViewModel.GraphCurves(targetCm.Id);
                this.Downloading = false;
                this.UpdateProgess(false, "Saving...");

                this.ManualMode = false;
                await Task.Delay(1500);
                this.DownloadIsReady = false;
            }

            else
            {
                // Shown on the UI thread when there is no target or no downloadable device. No
                // flags are reset in this case.
                Application.Current.Dispatcher.Invoke(delegate
                {
                    DevExpress.Garsator.Core.DXMessageBox.Show(Application.Current.MainWindow, "There aren't any curves to download.", "Attention", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                });
            }
        }

        /// <summary>
        /// Reads the list as consecutive X, Y, Z triples, returns the largest Euclidean length and
        /// also writes it to attachedmeas.RawValue. Example: values 3, 4, 0, 1, 2, 2 give lengths 5
        /// and 3, so 5 is stored and returned. An empty list makes Max() throw, and a count that is
        /// not a multiple of three overruns the index. Both cases return 0 without touching the
        /// measurement.
        /// </summary>
        public double CalculateMagnitude(ObservableCollection<CurveData> curvedata, Measurement attachedmeas)
        {
            try
            {
                var magnitudes = new List<Double>();

                for (int i = 0; i < curvedata.Count(); i += 3)
                {
                    var x = curvedata[i].RawValue;
                    var y = curvedata[i + 1].RawValue;
                    var z = curvedata[i + 2].RawValue;

                    magnitudes.Add(Math.Sqrt(Math.Pow(x, 2) + Math.Pow(y, 2) + Math.Pow(z, 2)));
                }

                Double max = magnitudes.Max();
                attachedmeas.RawValue = max;
                return max;
            }
            catch (Exception)
            {

                return 0;
            }
        }

        /// <summary>
        /// Completes the wait in DownloadData. curvevalue is assigned before isdownloaded is
        /// raised, which is the order the polling loop relies on when it reads the batch after
        /// seeing the flag.
        /// </summary>
        public void DataDownloadListener_PropertyChanged(object sender, DownloadDataEventArgs e)
        {
            this.curvevalue = e.Data;
            this.isdownloaded = true;
        }

        /// <summary>
        /// With no device in the event, only a general warning appears and the download keeps
        /// waiting. Otherwise Yes clears the device buffer and reissues the command named by
        /// MessageType when the device type supports it. No clears the buffer, turns the device's
        /// manual mode off and sets stopdownload, which ends the polling loop in DownloadData as a
        /// stop.
        /// </summary>
        public void DataDownloadErrorListener(object sender, DownloadDataErrorEventArgs e)
        {
            if (e.Device == null)
            {
                DevExpress.Garsator.Core.DXMessageBox.Show("Error communicating with device, please check all devices", "Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            switch (DevExpress.Garsator.Core.DXMessageBox.Show("Data download error. Retry?", "Download Data Failed", MessageBoxButton.YesNo, MessageBoxImage.Error))
            {
                case MessageBoxResult.Yes:
                    {
                        e.Device.ClearMessageBuffer();

                        // ReadForceData is reissued for both NextGen and ThirdGen devices. A
                        // MessageType and device type pair that matches none of these cases sends
                        // nothing, and the wait continues until one of its other exit conditions
                        // is met.
                        if (e.MessageType == "ReadForceData" && (e.Device.Type == DeviceType.NextGen || e.Device.Type == DeviceType.ThirdGen))
                            this.Connect.Select(e.Device).DownloadForceData();
                        else if (e.MessageType == "ReadGyroData" && (e.Device.Type == DeviceType.NextGen))
                            this.Connect.Select(e.Device).DownloadGyroData();
                        else if (e.MessageType == "ReadPressureData" && (e.Device.Type == DeviceType.EZPressure))
                            this.Connect.Select(e.Device).DownloadPressureData();
                        else if (e.MessageType == "ReadManualData" && (e.Device.Type == DeviceType.NextGen || e.Device.Type == DeviceType.EZSpeed || e.Device.Type == DeviceType.EZPressure || e.Device.Type == DeviceType.ThirdGen))
                        {
                            this.Connect.Select(e.Device).DownloadManualData();
                        }

                        break;
                    }
                case MessageBoxResult.No:

                    // Failures in the device calls are ignored, so stopdownload is set after a No
                    // in every case.
                    try
                    {
                        e.Device.ClearMessageBuffer();
                        this.Connect.Select(e.Device).TriggerManualMode(false);
                    }
                    catch (Exception ) { }


                    this.stopdownload = true;
                    break;
                default:
                    break;
            }
        }

        public void Connect_DownloadDataReady(object sender, DownloadDataReadyArgs e)
        {
        }


        /// <summary>
        /// Looks up the bar and its label by name on the main window, on the UI thread. If either
        /// element is missing, nothing changes. Value is reset to 0, so the text always reads
        /// "Preparing... 0%".
        /// </summary>
        private void SetupProgess(int max)
        {
            Application.Current.Dispatcher.Invoke(delegate
            {
                var prog = (ProgressBar)Application.Current.MainWindow.FindName("downloadProgressBar");
                var progtxt = (TextBlock)Application.Current.MainWindow.FindName("progressBarTextBlock");

                if (prog != null && progtxt != null)
                {
                    prog.Maximum = max;
                    prog.Value = 0;
                    progtxt.Text = "Preparing... " + ((int)((prog.Value / prog.Maximum) * 100)).ToString() + "%";
                }

            });
        }

        /// <summary>
        /// Optionally advances the bar by one, then shows the label followed by the percentage,
        /// truncated to a whole number by the int cast. Example: value 2 of maximum 6 shows
        /// "Downloading...33%".
        /// </summary>
        private void UpdateProgess(bool increment, string text)
        {
            Application.Current.Dispatcher.Invoke(delegate
            {
                var prog = (ProgressBar)Application.Current.MainWindow.FindName("downloadProgressBar");
                var progtxt = (TextBlock)Application.Current.MainWindow.FindName("progressBarTextBlock");

                if (prog != null && progtxt != null)
                {
                    if (increment)
                    {
                        prog.Value = prog.Value + 1;
                    }


                    progtxt.Text = text + ((int)((prog.Value / prog.Maximum) * 100)).ToString() + "%";
                }

            });
        }
        /// <summary>
        /// Refilters the measurement list for the location currently selected in the location view
        /// model.
        /// </summary>
        private async void OnChangeViewedMeasurements(object sender, EventArgs eventArgs)
        {
            await this.CompleteMeasurementsViewModel.FilterMeasurementsByLocation(this.LocationViewModel.SelectedLocation);
        }

        /// <summary>
        /// Reacts to three property names. SelectedLocation clears the filtered list and four graph
        /// collections on the UI thread, calls ViewNoLocations(true), marks the new location
        /// viewed, refilters, and raises FilteringFinished with "LocationChanged".
        /// VehicleInformation refreshes vehicle info on every complete measurement. UpdateDatabase
        /// saves directly, without the SavingDatabase check that the measurements handler applies.
        /// </summary>
        private async void LocationViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "SelectedLocation")
            {
                if(this.LocationViewModel.SelectedLocation != null)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        this.CompleteMeasurementsViewModel.FilteredMeasurements.Clear();
                        this.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData.Clear();
                        this.CompleteMeasurementsViewModel.CurrentEnergyGraphData.Clear();
                        this.CompleteMeasurementsViewModel.CurrentAngleGraphData.Clear();
                        this.CompleteMeasurementsViewModel.CurrentEZPinchForceGraphData.Clear();
                    }));

                    this.LocationViewModel.ViewNoLocations(true);
                    this.LocationViewModel.SelectedLocation.IsViewed = true;
                    await this.CompleteMeasurementsViewModel.FilterMeasurementsByLocation(this.LocationViewModel.SelectedLocation);
                    this.OnNotifyFinishedFiltering(sender, new FilteringFinishedEvent("LocationChanged"));
                }
            }
            else if (e.PropertyName == "VehicleInformation")
            {
                // Invoke with an async lambda returns the lambda's Task once it reaches its first
                // await, and that Task is awaited here. The 50 ms delay before each
                // UpdateVehicleInfo gives the UI thread back between measurements.
                await Application.Current.Dispatcher.Invoke(async () =>
                {
                    var measurements = this.CompleteMeasurementsViewModel.CompleteMeasurements;
                    foreach (CompleteMeasurement x in measurements)
                    {
                        await Task.Delay(50);
                        x.UpdateVehicleInfo();
                    }
                });

            }
            else if (e.PropertyName == "UpdateDatabase")
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    this.SaveDatabase();
                }));
            }
        }

        /// <summary>
        /// Maps the unit to a combo box index: 0 for m/s, 1 for ft/s, 2 for mph. The three
        /// acceleration units also map to 0. Any other unit throws ArgumentOutOfRangeException
        /// before the UI is touched. The combo box is found by name on the main window, and a
        /// missing element gives a NullReferenceException inside the dispatcher call.
        /// </summary>
        public static void SetMainWindowDefaultEZSpeedUnit(EZUnits defaultUnits)
        {
            int selectIndex = 0;

            switch (defaultUnits)
            {
                case EZUnits.Meters_Per_Second:
                    selectIndex = 0; break;
                case EZUnits.Feet_Per_Second:
                    selectIndex = 1; break;
                case EZUnits.Miles_Per_Hour:
                    selectIndex = 2; break;
                case EZUnits.Meters_Per_Square_Second:
                case EZUnits.Feet_Per_Square_Second:
                case EZUnits.Acceleration_Due_To_Gravity:
                    // G-Force unit should be handled by the device, not the GUI so set to the default MPS for the Gui
                    selectIndex = 0; break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(defaultUnits), defaultUnits, null);
            }

            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                var unitsComboBox = ((ComboBoxEdit)Application.Current.MainWindow.FindName("ezspeedUnitsCombobox"));
                unitsComboBox.SelectedIndex = selectIndex;
            }));
        }

        public async Task ToggleSession(bool enabled)
        {
        }

        public bool CheckAvailableVehicles()
        {
            if(this.LocationViewModel.CheckForAnyVehicle()) return true;
            return false;
        }

        private void LiveForceDataRecieved(object sender, EventArgs eventArgs)
        {
        }

        public void ErrorListener(object sender, ErrorEventArgs e)
        {
            if (e.ErrorMessage == "")
            {
            }
        }

        /// <summary>
        /// Responds only to UpdateDatabase, and skips it while SavingDatabase shows a save is
        /// running. Invoke runs the save on the UI thread and blocks the caller until it has
        /// finished.
        /// </summary>
        public void CompleteMeasurementsViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "UpdateDatabase")
            {
                if(this.SavingDatabase==false)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        this.SaveDatabase();
                    }));
                }
            }
        }

        public void EnergySpeedGraphData_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        public void EnergyForceGraphData_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        private void EZDevices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Only additions are handled: the change goes to AddMeasurementIfViewed, then
        /// FilteringFinished is raised with "Measurement". Removals, moves and resets are ignored.
        /// </summary>
        private void CompleteMeasurements_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                this.CompleteMeasurementsViewModel.AddMeasurementIfViewed(e);
                this.OnNotifyFinishedFiltering(sender, new FilteringFinishedEvent("Measurement"));
            }
        }

        private bool inlock = false;

        /// <summary>
        /// Handles measurements added by a device. When no location is active, the measurements go
        /// to "Unassigned Location", which is created with "Unassigned Vehicle" and saved the first
        /// time it is needed. When a location is active, they are reassigned only if that location
        /// is the unassigned one. In both cases they then go to MeasurementAddedFromDevice along
        /// with the session's devices.
        /// </summary>
        public void DeviceMeasurements_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.inlock = true;
            this.CompleteMeasurementsViewModel.MeasurementInProgress = true;
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Cleared here so that DownloadData keeps waiting until the measurements view
                // model reports the batch fully added.
                this.CompleteMeasurementsViewModel.MeasurementsAllAdded = false;
                if (!this.LocationViewModel.Locations.Any(m => m.IsActive))
                {
                    Location unassignedLocation = new Location();
                    if (!this.LocationViewModel.Locations.Any(m => m.Name == "Unassigned Location"))
                    {
                        Vehicle unassignedVehicle = new Vehicle("Unassigned Vehicle", "", "");
                        ExpVehicle expUnassignedVehicle = new ExpVehicle(unassignedVehicle);
                        // The location used afterwards is Locations.First(), which receives
                        // unassignedVehicle if it has no vehicle. The save that follows stores the
                        // newly created location.
                        this.LocationViewModel.CreateLocation("Unassigned Vehicle", "Unassigned Location");
                        if (this.LocationViewModel.Locations.First().Vehicle == null)
                            this.LocationViewModel.Locations.First().Vehicle = unassignedVehicle;
                        unassignedLocation = this.LocationViewModel.Locations.First();
                        this.SaveDatabase();
                    }
                    else
                        unassignedLocation = this.LocationViewModel.Locations.FirstOrDefault(m => m.Name == "Unassigned Location");

                    unassignedLocation.IsViewed = true;
                    unassignedLocation.IsActive = true;
                    this.OnUpdateStatus(this, new EventArgs());

                    this.LocationViewModel.Locations.Add(unassignedLocation);

                    EZSimpleDevice theSimpleDevice = null;
                    // Every new measurement is placed in the unassigned location. Only the device
                    // of the last new item is kept, and the reference comparison below marks that
                    // one device as session-active.
                    foreach (Measurement newMes in e.NewItems)
                    {
                        theSimpleDevice = newMes.Device;
                        newMes.Location = unassignedLocation;
                    }
                    

                    foreach(var d in Connect.Devices)
                    {
                        if (d == theSimpleDevice)
                        {
                            d.SessionActive = true;
                        }
                    }

                    // With no session device in Debug mode, the live list of session devices is
                    // passed. Otherwise CurrentlyConnectedDevices is filled once, while it is
                    // empty, and reused afterwards, so devices that join the session later are not
                    // added to it.
                    if (!this.Connect.Devices.Any(x => x.SessionActive && x.Mode == DeviceMode.Debug))
                    {
                        this.CompleteMeasurementsViewModel.MeasurementAddedFromDevice(sender, e, this.Connect.Devices.Where(m => m.SessionActive));
                    }
                    else
                    {
                        if (this.CompleteMeasurementsViewModel.CurrentlyConnectedDevices.Count==0)
                            this.CompleteMeasurementsViewModel.CurrentlyConnectedDevices.AddRange(this.Connect.Devices.Where(m => m.SessionActive).ToList());
                        this.CompleteMeasurementsViewModel.MeasurementAddedFromDevice(sender, e, this.CompleteMeasurementsViewModel.CurrentlyConnectedDevices);
                    }
                }
                else
                {
                    // Non-null here, because this branch runs only when some location in the same
                    // collection is active.
                    Location currentActiveLocation = this.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault();

                    // Measurements are reassigned only when the active location is the unassigned
                    // one. For any other active location, their Location is left unchanged.
                    if (currentActiveLocation.Name == "Unassigned Location") {
                        foreach (Measurement newMes in e.NewItems)
                        {
                            newMes.Location = currentActiveLocation;
                        }
                        this.OnUpdateStatus(this, new EventArgs());
                    }

                    if (!this.Connect.Devices.Any(x => x.SessionActive && x.Mode == DeviceMode.Debug))
                        this.CompleteMeasurementsViewModel.MeasurementAddedFromDevice(sender, e, this.Connect.Devices.Where(m => m.SessionActive));
                    else
                    {
                        if (this.CompleteMeasurementsViewModel.CurrentlyConnectedDevices.Count == 0)
                            this.CompleteMeasurementsViewModel.CurrentlyConnectedDevices.AddRange(this.Connect.Devices.Where(m => m.SessionActive).ToList());
                        this.CompleteMeasurementsViewModel.MeasurementAddedFromDevice(sender, e, this.CompleteMeasurementsViewModel.CurrentlyConnectedDevices);
                    }
                }
            }

            if(e.Action == NotifyCollectionChangedAction.Remove)
            {

            }
            this.inlock = false;
        }

        public void ErrorEventArgs(object sender, ErrorEventArgs e)
        {
        }
        
        public void CurrentlySendingAndReceivingListener(object sender, CurrentlySendingAndReceivingChangedArgs e)
        {
        }


        /// <summary>
        /// Copies DBArchive\data.mdf over the database file in the public Documents folder when
        /// that backup exists. Returns true also when there is no backup and nothing was copied.
        /// Returns false only when the delete or the copy throws; if the copy is what failed, the
        /// target has already been deleted.
        /// </summary>
        public bool RestoreBackUpDatabase()
        {
            var backupFilePath = Path.Combine(Settings.AppFullPath, @"DBArchive\data.mdf");
            var targetDatabasePath = @"C:\Users\Public\Documents\CalvoMex\Audit\data.mdf";
            try
            {
                if(File.Exists(backupFilePath))
                {
                    File.Delete(targetDatabasePath);
                    File.Copy(backupFilePath, targetDatabasePath);
                }
                return true;
            }
            catch (Exception )
            {

                return false;
            }
        }
        
        /// <summary>
        /// Builds the removal queries on a pool thread, then removes curves, graph points,
        /// measurements and the complete measurement on the UI thread. The Where queries are
        /// deferred, so they run inside the dispatcher call when RemoveRange enumerates them. Curve
        /// rows are found in the database set by CompleteMeasurementId. Nothing is saved here, so
        /// the removals stay pending in the context until the next SaveDatabase.
        /// </summary>
        public Task DeleteMeasurementByMes(CompleteMeasurement cm)
        {
            return Task.Run(() =>
            {
                var deletedCurveData = DataContext.CurveData.Where(m => m.CompleteMeasurementId == cm.Id);
                var deletedSpeeds = cm.Measurements.Where(m => m.Type == MeasurementType.EZSpeed);
                var deletedEnergy = cm.Measurements.Where(m => m.Type == MeasurementType.EZEnergy);
                // EZEnergyPerForce points are split by device type: NextGen points leave the
                // energy-force graph, and ThirdGen points leave the pinch-force graph.
                var deletedEnergyForce = cm.Measurements.Where(m => m.Type == MeasurementType.EZEnergyPerForce && m.EZDevice_Type == DeviceType.NextGen);
                var deletedPinch = cm.Measurements.Where(m => m.Type == MeasurementType.EZEnergyPerForce && m.EZDevice_Type == DeviceType.ThirdGen);

                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    this.DataContext.CurveData.RemoveRange(deletedCurveData);
                    this.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData.RemoveRange(deletedSpeeds);
                    this.CompleteMeasurementsViewModel.CurrentEnergyGraphData.RemoveRange(deletedEnergy);

                    this.CompleteMeasurementsViewModel.CurrentEZEnergySpeedGraphData.RemoveRange(deletedSpeeds);
                    this.CompleteMeasurementsViewModel.CurrentEZEnergyForceGraphData.RemoveRange(deletedEnergyForce);
                    this.CompleteMeasurementsViewModel.CurrentEZPinchForceGraphData.RemoveRange(deletedPinch);


                    
                    this.DataContext.Measurements.RemoveRange(cm.Measurements);
                    this.CompleteMeasurementsViewModel.FilteredMeasurements.Remove(cm);
                    // Removing from Local marks the entity as deleted in the context, just as
                    // DbSet.Remove does.
                    this.DataContext.CompleteMeasurements.Local.Remove(cm);
               

                }));
            });
        }

        /// <summary>
        /// Performs the same removal as DeleteMeasurementByMes, but picks the complete measurement
        /// by its position in FilteredMeasurements, also clears EZEnergyPerSpeed points, and saves
        /// afterwards. An index outside the list throws from the indexer inside Task.Run, and the
        /// awaited task passes that exception to the caller.
        /// </summary>
        public async Task DeleteMeasurement(int index)
        {
            await Task.Run(() =>
            {
                var cm = this.CompleteMeasurementsViewModel.FilteredMeasurements[index];
                var deletedCurveData = DataContext.CurveData.Where(m => m.CompleteMeasurementId == cm.Id);
                var deletedSpeeds = cm.Measurements.Where(m => m.Type == MeasurementType.EZSpeed);
                var deletedEnergy = cm.Measurements.Where(m => m.Type == MeasurementType.EZEnergy);
                var deletedEnergySpeeds = cm.Measurements.Where(m => m.Type == MeasurementType.EZEnergyPerSpeed);
                var deletedEnergyForce = cm.Measurements.Where(m => m.Type == MeasurementType.EZEnergyPerForce && m.EZDevice_Type == DeviceType.NextGen);
                var deletedPinchForce = cm.Measurements.Where(m => m.Type == MeasurementType.EZEnergyPerForce && m.EZDevice_Type == DeviceType.ThirdGen);
                


                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    this.DataContext.CurveData.RemoveRange(deletedCurveData);
                    this.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData.RemoveRange(deletedSpeeds);
                    this.CompleteMeasurementsViewModel.CurrentEnergyGraphData.RemoveRange(deletedEnergy);
                    this.CompleteMeasurementsViewModel.CurrentEZEnergySpeedGraphData.RemoveRange(deletedEnergySpeeds);
                    // Both EZSpeed and EZEnergyPerSpeed points are removed from the energy-speed
                    // graph.
                    this.CompleteMeasurementsViewModel.CurrentEZEnergySpeedGraphData.RemoveRange(deletedSpeeds);
                    this.CompleteMeasurementsViewModel.CurrentEZEnergyForceGraphData.RemoveRange(deletedEnergyForce);
                    this.CompleteMeasurementsViewModel.CurrentEZPinchForceGraphData.RemoveRange(deletedPinchForce);

                    this.DataContext.Measurements.RemoveRange(cm.Measurements);
                    this.CompleteMeasurementsViewModel.FilteredMeasurements.Remove(cm);
                    this.DataContext.CompleteMeasurements.Local.Remove(cm);
                }));

                // A separate Invoke, so the save starts only after the removals above have
                // finished on the UI thread.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    this.SaveDatabase();
                }));
            });
        }
        /// <summary>
        /// Deletes the location at index together with its complete measurements, their curve rows
        /// and their graph points. It drops the vehicle when no other location uses it, removes
        /// orphaned measurements and empty complete measurements, and saves. The same index is used
        /// for DataContext.Locations.Local and LocationViewModel.ExpLocations, so both lists must
        /// keep the same order. Failures are swallowed at every level, and as async void it cannot
        /// be awaited.
        /// </summary>
        public async void DeleteLocation(int index)
        {
            try
            {
                var location = DataContext.Locations.Local[index];
                var expLocation = this.LocationViewModel.ExpLocations[index];
                var deletedCompleteMeasurements = new List<CompleteMeasurement>();
                var deletedCurveData = new List<CurveData>();
                // An exception during the scan stops collecting, but the method continues with
                // whatever was gathered up to that point.
                try
                {
                    foreach (CompleteMeasurement cm in DataContext.CompleteMeasurements.Local)
                    {
                        // Every complete measurement found for this location is collected.
                        if (cm.GetLocation().Id == location.Id)
                        {
                            deletedCurveData.AddRange(DataContext.CurveData.Where(d => d.CompleteMeasurementId == cm.Id));
                            deletedCompleteMeasurements.Add(cm);
                        }
                    }
                }
                catch (Exception e)
                {
                }

                this.DataContext.CurveData.RemoveRange(deletedCurveData);

                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        // Graph points are removed per type for this location. For EZSpeed,
                        // legacy-device points leave the speed graph and NextGen points leave the
                        // energy-speed graph.
                        if (this.CompleteMeasurementsViewModel.Measurements.Any(m => m.Location.Id == location.Id && m.Type == MeasurementType.EZSpeed && m.EZDevice_Type == DeviceType.EZSpeedLegacy))
                        {
                            var currentEZSpeed = this.CompleteMeasurementsViewModel.Measurements.Where(m => m.Location.Id == location.Id && m.Type == MeasurementType.EZSpeed && m.EZDevice_Type == DeviceType.EZSpeedLegacy);
                            this.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData.RemoveRange(currentEZSpeed);
                        }
                        if (this.CompleteMeasurementsViewModel.Measurements.Any(m => m.Location.Id == location.Id && m.Type == MeasurementType.EZEnergy))
                        {
                            var currentEnergy = this.CompleteMeasurementsViewModel.Measurements.Where(m => m.Location.Id == location.Id && m.Type == MeasurementType.EZEnergy);
                            this.CompleteMeasurementsViewModel.CurrentEnergyGraphData.RemoveRange(currentEnergy);
                        }

                        if (this.CompleteMeasurementsViewModel.Measurements.Any(m => m.Location.Id == location.Id && m.Type == MeasurementType.EZEnergyPerForce && m.EZDevice_Type == DeviceType.NextGen))
                        {
                            var currentEZForceEnergy = this.CompleteMeasurementsViewModel.Measurements.Where(m => m.Location.Id == location.Id && m.Type == MeasurementType.EZEnergyPerForce);
                            this.CompleteMeasurementsViewModel.CurrentEZEnergyForceGraphData.RemoveRange(currentEZForceEnergy);
                        }
                        if (this.CompleteMeasurementsViewModel.Measurements.Any(m => m.Location.Id == location.Id && m.Type == MeasurementType.EZEnergyPerForce && m.EZDevice_Type == DeviceType.ThirdGen))
                        {
                            var currentEZPinchForce = this.CompleteMeasurementsViewModel.Measurements.Where(m => m.Location.Id == location.Id && m.Type == MeasurementType.EZEnergyPerForce && m.EZDevice_Type == DeviceType.ThirdGen);
                            this.CompleteMeasurementsViewModel.CurrentEZPinchForceGraphData.RemoveRange(currentEZPinchForce);
                        }
                        if (this.CompleteMeasurementsViewModel.Measurements.Any(m => m.Location.Id == location.Id && m.Type == MeasurementType.EZSpeed && m.EZDevice_Type == DeviceType.NextGen))
                        {
                            var currentEZSpeedEnergy = this.CompleteMeasurementsViewModel.Measurements.Where(m => m.Location.Id == location.Id && m.Type == MeasurementType.EZSpeed && m.EZDevice_Type == DeviceType.NextGen);
                            this.CompleteMeasurementsViewModel.CurrentEZEnergySpeedGraphData.RemoveRange(currentEZSpeedEnergy);
                        }

                        this.DataContext.CompleteMeasurements.RemoveRange(deletedCompleteMeasurements);

                        // Iterates over a ToList copy so that Remove can change the live
                        // collection during the loop. Every entry is removed, so the filtered view
                        // ends up empty, not only the entries of this location.
                        foreach (var cm in this.CompleteMeasurementsViewModel.FilteredMeasurements.ToList())
                        {
                            if (this.CompleteMeasurementsViewModel.FilteredMeasurements.Contains(cm))
                            {
                                this.CompleteMeasurementsViewModel.FilteredMeasurements.Remove(cm);
                            }
                        }


                        var vehicle = location.Vehicle;
                        // Matched by name and VIN. If nothing matches, First throws, and the rest
                        // of this block, including the location removal, is skipped without
                        // notice.
                        var targetExp = this.LocationViewModel.ExpVehicles.First(v => v.Name == vehicle.Name && v.Vin == vehicle.Vin);

                        location.Measurements.Clear();
                        this.LocationViewModel.Locations.Remove(location);
                        this.LocationViewModel.ExpLocations.Remove(expLocation);

                        // The vehicle is removed only when no remaining location refers to that
                        // same vehicle object.
                        if (!this.LocationViewModel.Locations.Any(l => l.Vehicle == vehicle))
                        {
                            this.LocationViewModel.Vehicles.Remove(vehicle);
                            this.LocationViewModel.ExpVehicles.Remove(targetExp);
                        }
                    }
                    catch (Exception )
                    {
                    }
                }));

                // Deferred queries that run inside the next dispatcher call, after the removals
                // above. They therefore see measurements left without a location and complete
                // measurements left with no measurements.
                var nullCm = this.CompleteMeasurementsViewModel.CompleteMeasurements.Where(cm => cm.Measurements.Count == 0);
                var nullMeasurements = this.CompleteMeasurementsViewModel.Measurements.Local.Where(m => m.Location == null);
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        this.CompleteMeasurementsViewModel.Measurements.RemoveRange(nullMeasurements);
                        this.DataContext.CompleteMeasurements.RemoveRange(nullCm);
                    }
                    catch (Exception)
                    {

                    }
                }));

                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    this.SaveDatabase();
                }));
            }
            catch (Exception e)
            {
            }
        }


        /// <summary>
        /// Holds DatabaseLock for the whole save and keeps SavingDatabase true meanwhile.
        /// UpdateDBSaveStatus is raised before SaveChanges. A validation failure and any other
        /// exception are each logged as fatal, and the user is offered a restart. An
        /// AccessViolationException is swallowed, and the save then counts as done.
        /// </summary>
        public void SaveDatabase()
        {
            lock (DatabaseLock)
            {
                this.SavingDatabase = true;
                try
                {
                    Console.WriteLine("saving database");
                    OnUpdateDBSaveStatus(this, new EventArgs());
                    try
                    {
                        // Exceptions from SaveChanges, but for an access violation, go on to the outer
                        // handlers.
                        DataContext.SaveChanges();
                    }
                    catch (AccessViolationException)
                    {

                    }
                    
                    Console.WriteLine("saved database");
                }
                catch (DbEntityValidationException ex)
                {
                    var exceptionLog = new List<string>();
                    foreach (DbEntityValidationResult error in ex.EntityValidationErrors)
                    {
                        exceptionLog.Add($"{DateTime.Now}: Entity of type \"{error.Entry.Entity.GetType().Name}\" in state \"{error.Entry.State}\" has the following validation errors:");
                        foreach (DbValidationError err in error.ValidationErrors)
                        {
                            exceptionLog.Add($"- Property: \"{err.PropertyName}\", Error: \"{err.ErrorMessage}\"");
                        }
                    }
                    if (ex.InnerException != null)
                    {
                        exceptionLog.Add(ex.InnerException.Message);
                    }

                    exceptionLog.Add("\n\n");

                    Logger.Log("db error 1", LogType.Fatal, ex);
                    // The prompt runs on the UI thread while DatabaseLock is still held. Yes saves
                    // the settings, restarts and exits with code 1, so the lines after it never
                    // run.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        if (DevExpress.Garsator.Core.DXMessageBox.Show(Application.Current.MainWindow, "An error occured while writing to the database. Please restart to prevent data loss.\n\nRestart now?", "Error", MessageBoxButton.YesNo, MessageBoxImage.Error) == MessageBoxResult.Yes)
                        {
                            App.SessionSettings.SaveSettings();
                            System.Windows.Forms.Application.Restart();
                            Environment.Exit(1);
                        }
                    }));
                }
                catch (Exception ex)
                {
                    Logger.Log("db error 2", LogType.Fatal, ex);
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        if (DevExpress.Garsator.Core.DXMessageBox.Show(Application.Current.MainWindow, "An error occured while writing to the database. Please restart to prevent data loss.\n\nRestart now?", "Error", MessageBoxButton.YesNo, MessageBoxImage.Error) == MessageBoxResult.Yes)
                        {
                            App.SessionSettings.SaveSettings();
                            System.Windows.Forms.Application.Restart();
                            Environment.Exit(1);
                        }
                    }));
                }
                // Reset after both handlers, so a declined restart still clears the flag and later
                // saves can proceed. A Yes answer exits before reaching this line.
                this.SavingDatabase = false;
            }
        }


        /// <summary>
        /// Checks SavingDatabase on a pool thread, then runs SaveDatabase synchronously on the UI
        /// thread. The returned task completes when that save returns.
        /// </summary>
        public Task SaveDatabaseAsync()
        {
            return Task.Run(() =>
            {
                if (this.SavingDatabase==false)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        this.SaveDatabase();
                    }));
                }
            });
        }
        private Theme selectedusertheme;

        /// <summary>
        /// Assigning a value always raises ThemeChanged, even when the same theme is assigned
        /// again.
        /// </summary>
        public Theme SelectedUserTheme
        {
            get
            {
                return this.selectedusertheme;
            }
            set
            {
                this.selectedusertheme = value;
                this.OnThemeChanged(this, new EventArgs());
            }
        }
        public event EventHandler<EventArgs> ThemeChanged;
        public void OnThemeChanged(object sender, EventArgs e)
        {
            // The delegate is copied to a local first, so an unsubscribe on another thread between
            // the null check and the call cannot leave a null to invoke. The other raisers in this
            // class follow the same pattern.
            var handler = ThemeChanged;
            if (handler != null)
            {
                handler(sender, e);
            }
        }
        public void Theme_Changed()
        {
        }

        /// <summary>
        /// Writes the EZPressure curves of the complete measurement with this id to CSV, or to an
        /// .xlsx sheet. Each row holds the sample at that index for every pressure device as a name
        /// and pressure pair, plus the first device's sample time. An unknown id, or a measurement
        /// with no pressure measurements, writes no file and shows no message.
        /// </summary>
        public Task ExportPressureData(bool isCsv, string path, Guid id)
        {
            return Task.Run(() =>
            {
                var cm = this.CompleteMeasurementsViewModel.CompleteMeasurements.FirstOrDefault(m => m.Id == id);

                if (cm != null)
                {
                    var pressureMeasurements = cm.Measurements.Where(c => c.EZDevice_Type == DeviceType.EZPressure).ToList();
                    List<string> pressureDevices = pressureMeasurements.Select(u => u.EZDevice_Serial).Distinct().ToList();
                    var rawValueCurves = new List<List<CurveData>>();
                    for (int i = 0; i < pressureMeasurements.Count; i++)
                    {
                        // A curve is matched to a device by comparing the last four characters of
                        // DeviceName with the measurement serial, and is ordered by time. A
                        // DeviceName shorter than four characters throws outside any try and
                        // faults the returned task.
                        rawValueCurves.Add(cm.CurveData.Select(c => c).Where(c => c.DeviceName.Substring(c.DeviceName.Length - 4, 4) == pressureDevices[i]).OrderBy(c => c.Time).ToList());
                    }
                    if (rawValueCurves.Count == 0)
                    {
                        return;
                    }
                    if (isCsv)
                    {
                        try
                        {
                            // FileMode.Create truncates an existing file, and FileShare.Read lets
                            // other readers open it during the write. A file locked by another
                            // program makes this constructor throw, which leads to the retry
                            // prompt.
                            using (var w = new StreamWriter(new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read)))
                            {
                                for (int d = 0; d < pressureDevices.Count; d++)
                                {
                                    w.Write("Device,Pressure (" + Utility.GetUnitFull(App.SessionSettings.PressureUnits) + "),");
                                }

                                w.WriteLine("Time (Second)");

                                for (int d = 0; d < rawValueCurves.Count; d++)
                                {
                                    for (int curWrite = 0; curWrite < rawValueCurves[d].Count; curWrite++)
                                    {
                                        var line = "";
                                        for (int z = 0; z < pressureDevices.Count(); z++)
                                        {
                                            line += rawValueCurves[z][curWrite].DeviceName + "," + rawValueCurves[z][curWrite].ActualValue.ToString() + ",";
                                        }
                                        w.WriteLine(line + rawValueCurves[0][curWrite].Time.ToString());
                                    }
                                }

                            }
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                DevExpress.Garsator.Core.DXMessageBox.Show("Export Complete", "Success", MessageBoxButton.OK, MessageBoxImage.Warning);

                            }));
                        }
                        catch (Exception)
                        {
                            // Any failure, not only a locked file, shows this prompt. OK starts a
                            // new export task that is not awaited, so the task returned by this
                            // call does not wait for the retry.
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                bool waiting = true;
                                while (waiting)
                                {
                                    if (DevExpress.Garsator.Core.DXMessageBox.Show("You are trying to overwrite an open file\nIf you want to continue, please close the open file and hit ok or cancel to exit.", "Warning", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
                                    {
                                        waiting = false;
                                        this.ExportPressureData(isCsv, path, id);
                                        return;
                                    }
                                    else
                                    {
                                        waiting = false;
                                        return;
                                    }
                                }
                            }));
                        }
                    }
                    else
                    {
                        try
                        {
                            // An existing file is deleted first, because ExcelPackage opened on an
                            // existing FileInfo loads that workbook instead of starting an empty
                            // one.
                            var file = new FileInfo(path);
                            if (file.Exists)
                            {
                                System.IO.File.Delete(file.FullName);
                            }
                            using (var package = new ExcelPackage(file))
                            {
                                var sheet = package.Workbook.Worksheets.Add("Data");

                                // Columns come from a single A–Z array, and each device uses two.
                                // Example with two devices: the header pass writes A Device, B
                                // Pressure, C Time, then C Device, D Pressure, E Time, leaving A–D
                                // as two pairs and E as time. Up to twelve devices fit. With
                                // thirteen, the index passes Z and the throw lands in the catch.
                                char[] characters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray();
                                int curAlpha = 0;

                                #region Changed Header Code
                                for (int e = 0; e < pressureDevices.Count * 2; e += 2)
                                {
                                    sheet.Cells[characters[e] + 1.ToString()].Value = "Device";
                                    sheet.Cells[characters[e + 1] + 1.ToString()].Value = "Pressure (" + Utility.GetUnitFull(App.SessionSettings.PressureUnits) + ")";
                                    sheet.Cells[characters[e + 2] + 1.ToString()].Value = "Time (Second)";
                                }
                                // The row count comes from the first device's curve, so every
                                // other device's curve needs at least that many samples.
                                for (int k = 0; k < rawValueCurves[0].Count; k++)
                                {
                                    curAlpha = 0;
                                    for (int c = 0; c < pressureDevices.Count(); c++)
                                    {
                                        sheet.Cells[characters[curAlpha] + (k + 2).ToString()].Value = rawValueCurves[c][k].DeviceName;
                                        curAlpha++;
                                        sheet.Cells[characters[curAlpha] + (k + 2).ToString()].Value = rawValueCurves[c][k].ActualValue;
                                        curAlpha++;
                                    }
                                    sheet.Cells[characters[curAlpha] + (k + 2).ToString()].Value = rawValueCurves[0][k].Time;
                                }

                                #endregion Changed Header Code

                                sheet.Cells[sheet.Dimension.Address].AutoFitColumns();
                                package.Save();
                            }
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                DevExpress.Garsator.Core.DXMessageBox.Show("Export Complete", "Success", MessageBoxButton.OK, MessageBoxImage.Warning);

                            }));
                        }
                        catch (Exception)
                        {
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                bool waiting = true;
                                while (waiting)
                                {
                                    if (DevExpress.Garsator.Core.DXMessageBox.Show("You are trying to overwrite an open file\nIf you want to continue, please close the open file and hit ok or cancel to exit.", "Warning", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
                                    {
                                        waiting = false;
                                        this.ExportPressureData(isCsv, path, id);
                                        return;
                                    }
                                    else
                                    {
                                        waiting = false;
                                        return;
                                    }
                                }
                            }));
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Exports the NextGen gyro and accelerometer curves currently loaded for graphing in the
        /// measurements view model. The id only confirms that the complete measurement exists and
        /// does not select the data. For each device name among the gyro-X points, the six axis
        /// curves are ordered by time and written row by row, with the gyro-X sample time as the
        /// row time.
        /// </summary>
        public Task ExportNextGenData(bool isCsv, string path, Guid id)
        {
            return Task.Run(() =>
            {
                IEnumerable<CurveData> GyroXGraphData = this.CompleteMeasurementsViewModel.CurrentNextGenGraphData.Where(cd => cd.Type == CurveType.GyroRawX);
                IEnumerable<CurveData> GyroYGraphData = this.CompleteMeasurementsViewModel.CurrentNextGenGraphData.Where(cd => cd.Type == CurveType.GyroRawY);
                IEnumerable<CurveData> GyroZGraphData = this.CompleteMeasurementsViewModel.CurrentNextGenGraphData.Where(cd => cd.Type == CurveType.GyroRawZ);
                IEnumerable<CurveData> AccelXGraphData = this.CompleteMeasurementsViewModel.CurrentNextGenGraphData.Where(cd => cd.Type == CurveType.AccelRawX);
                IEnumerable<CurveData> AccelYGraphData = this.CompleteMeasurementsViewModel.CurrentNextGenGraphData.Where(cd => cd.Type == CurveType.AccelRawY);
                IEnumerable<CurveData> AccelZGraphData = this.CompleteMeasurementsViewModel.CurrentNextGenGraphData.Where(cd => cd.Type == CurveType.AccelRawZ);

                if (DataContext.CompleteMeasurements.FirstOrDefault(cm => cm.Id == id) != null)
                {
                    IEnumerable<String> deviceNames = GyroXGraphData.Select(u => u.DeviceName).Distinct();
                    if (isCsv)
                    {
                        try
                        {

                            using (var w = new StreamWriter(new System.IO.FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read)))
                            {
                                string header = "Device,";
                                header += "Gyro-X (" + Utility.GetUnitFull(App.SessionSettings.NextGenGyroUnits) + "),";
                                header += "Gyro-Y (" + Utility.GetUnitFull(App.SessionSettings.NextGenGyroUnits) + "),";
                                header += "Gyro-Z (" + Utility.GetUnitFull(App.SessionSettings.NextGenGyroUnits) + "),";
                                header += "Accel-X (" + Utility.GetUnitFull(App.SessionSettings.NextGenGyroUnits) + "),";
                                header += "Accel-Y (" + Utility.GetUnitFull(App.SessionSettings.NextGenGyroUnits) + "),";
                                header += "Accel-Z (" + Utility.GetUnitFull(App.SessionSettings.NextGenGyroUnits) + "),";
                                header += "Time (Second)";

                                w.WriteLine(header);

                                foreach (var device in deviceNames)
                                {
                                    var GxCurve = GyroXGraphData.Where(d => d.DeviceName == device).OrderBy(p => p.Time).ToList();
                                    var GyCurve = GyroYGraphData.Where(d => d.DeviceName == device).OrderBy(p => p.Time).ToList();
                                    var GzCurve = GyroZGraphData.Where(d => d.DeviceName == device).OrderBy(p => p.Time).ToList();
                                    var AxCurve = AccelXGraphData.Where(d => d.DeviceName == device).OrderBy(p => p.Time).ToList();
                                    var AyCurve = AccelYGraphData.Where(d => d.DeviceName == device).OrderBy(p => p.Time).ToList();
                                    var AzCurve = AccelZGraphData.Where(d => d.DeviceName == device).OrderBy(p => p.Time).ToList();

                                    // Taking the minimum of the six counts keeps the index within
                                    // every curve. For example, counts 500, 500, 500, 498, 500,
                                    // 500 write 498 rows and drop the last samples of the longer
                                    // curves.
                                    for (int curWrite = 0; curWrite < new[] { GxCurve.Count, GyCurve.Count, GzCurve.Count, AxCurve.Count, AyCurve.Count, AzCurve.Count }.Min(); curWrite++)
                                    {
                                        var gx = GxCurve[curWrite].GraphValue;
                                        var gy = GyCurve[curWrite].GraphValue;
                                        var gz = GzCurve[curWrite].GraphValue;
                                        var ax = AxCurve[curWrite].GraphValue;
                                        var ay = AyCurve[curWrite].GraphValue;
                                        var az = AzCurve[curWrite].GraphValue;
                                        var time = GxCurve[curWrite].Time;



                                        w.WriteLine("{0},{1},{2},{3},{4},{5},{6},{7}", device, gx, gy, gz, ax, ay, az, time);
                                    }
                                }



                            }
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                DevExpress.Garsator.Core.DXMessageBox.Show("Export Complete", "Success", MessageBoxButton.OK, MessageBoxImage.Warning);

                            }));

                        }
                        catch (Exception)
                        {
                            {
                                // The loop body runs once, because both answers set waiting to
                                // false inside the synchronous Invoke. OK launches a new export
                                // that is not awaited.
                                var waiting = true;
                                while (waiting)
                                {
                                    Application.Current.Dispatcher.Invoke(new Action(() =>
                                    {
                                        if (DevExpress.Garsator.Core.DXMessageBox.Show("You are trying to overwrite an open file\nIf you want to continue, please close the open file and hit ok or cancel to exit.", "Warning", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
                                        {
                                            waiting = false;
                                            this.ExportNextGenData(isCsv, path, id);
                                        }
                                        else
                                        {
                                            waiting = false;
                                        }
                                    }));
                                }

                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            FileInfo file = new FileInfo(path);
                            if (file.Exists) System.IO.File.Delete(file.FullName);
                            if (file != null)
                            {
                                using (ExcelPackage package = new ExcelPackage(file))
                                {
                                    ExcelWorksheet worksheet = package.Workbook.Worksheets.Add("Data");
                                    // Spreadsheet row counter starting under the header. It is
                                    // shared across devices, so each device's rows follow the
                                    // previous device's.
                                    int iterator = 2;

                                    worksheet.Cells["a1"].Value = "Device";
                                    worksheet.Cells["b1"].Value = "Gyro-X (" + Utility.GetUnitFull(App.SessionSettings.NextGenGyroUnits) + ")";
                                    worksheet.Cells["c1"].Value = "Gyro-Y (" + Utility.GetUnitFull(App.SessionSettings.NextGenGyroUnits) + ")";
                                    worksheet.Cells["d1"].Value = "Gyro-Z (" + Utility.GetUnitFull(App.SessionSettings.NextGenGyroUnits) + ")";
                                    worksheet.Cells["e1"].Value = "Accel-X (" + Utility.GetUnitFull(App.SessionSettings.NextGenGyroUnits) + ")";
                                    worksheet.Cells["f1"].Value = "Accel-Y (" + Utility.GetUnitFull(App.SessionSettings.NextGenGyroUnits) + ")";
                                    worksheet.Cells["g1"].Value = "Accel-Z (" + Utility.GetUnitFull(App.SessionSettings.NextGenGyroUnits) + ")";
                                    worksheet.Cells["h1"].Value = "Time (Second)";

                                    foreach (var device in deviceNames)
                                    {
                                        var GxCurve = GyroXGraphData.Where(d => d.DeviceName == device).OrderBy(p => p.Time).ToList();
                                        var GyCurve = GyroYGraphData.Where(d => d.DeviceName == device).OrderBy(p => p.Time).ToList();
                                        var GzCurve = GyroZGraphData.Where(d => d.DeviceName == device).OrderBy(p => p.Time).ToList();
                                        var AxCurve = AccelXGraphData.Where(d => d.DeviceName == device).OrderBy(p => p.Time).ToList();
                                        var AyCurve = AccelYGraphData.Where(d => d.DeviceName == device).OrderBy(p => p.Time).ToList();
                                        var AzCurve = AccelZGraphData.Where(d => d.DeviceName == device).OrderBy(p => p.Time).ToList();

                                        for (int curWrite = 0; curWrite < new[] { GxCurve.Count, GyCurve.Count, GzCurve.Count, AxCurve.Count, AyCurve.Count, AzCurve.Count }.Min(); curWrite++)
                                        {
                                            var gx = GxCurve[curWrite].GraphValue;
                                            var gy = GyCurve[curWrite].GraphValue;
                                            var gz = GzCurve[curWrite].GraphValue;
                                            var ax = AxCurve[curWrite].GraphValue;
                                            var ay = AyCurve[curWrite].GraphValue;
                                            var az = AzCurve[curWrite].GraphValue;
                                            var time = GxCurve[curWrite].Time;

                                            worksheet.Cells["a" + iterator.ToString()].Value = device;
                                            worksheet.Cells["b" + iterator.ToString()].Value = gx;
                                            worksheet.Cells["c" + iterator.ToString()].Value = gy;
                                            worksheet.Cells["d" + iterator.ToString()].Value = gz;
                                            worksheet.Cells["e" + iterator.ToString()].Value = ax;
                                            worksheet.Cells["f" + iterator.ToString()].Value = ay;
                                            worksheet.Cells["g" + iterator.ToString()].Value = az;
                                            worksheet.Cells["h" + iterator.ToString()].Value = time;
                                            iterator++;
                                        }
                                    }
                                    worksheet.Cells[worksheet.Dimension.Address].AutoFitColumns();
                                    package.Save();
                                }
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    DevExpress.Garsator.Core.DXMessageBox.Show("Export Complete", "Success", MessageBoxButton.OK, MessageBoxImage.Warning);

                                }));
                            }
                        }
                        catch (Exception)
                        {
                            {
                                var waiting = true;
                                while (waiting)
                                {
                                    Application.Current.Dispatcher.Invoke(new Action(() =>
                                    {
                                        if (DevExpress.Garsator.Core.DXMessageBox.Show("You are trying to overwrite an open file\nIf you want to continue, please close the open file and hit ok or cancel to exit.", "Warning", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
                                        {
                                            waiting = false;
                                            this.ExportNextGenData(isCsv, path, id);
                                        }
                                        else
                                        {
                                            waiting = false;
                                        }
                                    }));
                                }

                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Follows the NextGen export for ThirdGen force X, Y and Z points from
        /// CurrentEZPinchGraphData, one row per sample with the X sample's time. The id again only
        /// confirms that the complete measurement exists.
        /// </summary>
        public Task ExportPinchData(bool isCsv, string path, Guid id)
        {
            return Task.Run(() =>
            {
                IEnumerable<CurveData> XGraphData = this.CompleteMeasurementsViewModel.CurrentEZPinchGraphData.Where(cd => cd.Type == CurveType.ForceRawX);
                IEnumerable<CurveData> YGraphData = this.CompleteMeasurementsViewModel.CurrentEZPinchGraphData.Where(cd => cd.Type == CurveType.ForceRawY);
                IEnumerable<CurveData> ZGraphData = this.CompleteMeasurementsViewModel.CurrentEZPinchGraphData.Where(cd => cd.Type == CurveType.ForceRawZ);

                if (DataContext.CompleteMeasurements.FirstOrDefault(cm => cm.Id == id) != null)
                {
                    IEnumerable<String> deviceNames = XGraphData.Select(u => u.DeviceName).Distinct();
                    if (isCsv)
                    {
                        try
                        {

                            using (var w = new StreamWriter(new System.IO.FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read)))
                            {
                                // The CSV carries the force unit as its own first line and uses
                                // bare FX, FY, FZ column names. The .xlsx branch puts the unit
                                // into each axis header instead.
                                w.WriteLine("Force (" + Utility.GetUnitFull(App.SessionSettings.PinchForceUnits) + ")");
                                w.WriteLine("Device,FX,FY,FZ,Time (Second)");
                                foreach (var device in deviceNames)
                                {
                                    var sxCurve = XGraphData.Where(d => d.DeviceName == device).OrderBy(p => p.Time).ToList();
                                    var syCurve = YGraphData.Where(d => d.DeviceName == device).OrderBy(p => p.Time).ToList();
                                    var szCurve = ZGraphData.Where(d => d.DeviceName == device).OrderBy(p => p.Time).ToList();


                                    for (int curWrite = 0; curWrite < sxCurve.Count || curWrite < syCurve.Count || curWrite < szCurve.Count; curWrite++)
                                    {
                                        var sx = sxCurve[curWrite].GraphValue;
                                        var sy = syCurve[curWrite].GraphValue;
                                        var sz = szCurve[curWrite].GraphValue;


                                        var time = sxCurve[curWrite].Time;



                                        w.WriteLine("{0},{1},{2},{3},{4}", device, sx, sy, sz, time);
                                    }
                                }



                            }
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                DevExpress.Garsator.Core.DXMessageBox.Show("Export Complete", "Success", MessageBoxButton.OK, MessageBoxImage.Warning);

                            }));

                        }
                        catch (Exception)
                        {
                            {
                                var waiting = true;
                                while (waiting)
                                {
                                    Application.Current.Dispatcher.Invoke(new Action(() =>
                                    {
                                        if (DevExpress.Garsator.Core.DXMessageBox.Show("You are trying to overwrite an open file\nIf you want to continue, please close the open file and hit ok or cancel to exit.", "Warning", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
                                        {
                                            waiting = false;
                                            ExportPinchData(isCsv, path, id);
                                        }
                                        else
                                        {
                                            waiting = false;
                                        }
                                    }));
                                }

                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            FileInfo file = new FileInfo(path);
                            if (file.Exists) System.IO.File.Delete(file.FullName);
                            if (file != null)
                            {
                                using (ExcelPackage package = new ExcelPackage(file))
                                {
                                    ExcelWorksheet worksheet = package.Workbook.Worksheets.Add("Data");
                                    int iterator = 2;

                                    worksheet.Cells["a1"].Value = "Device";
                                    worksheet.Cells["b1"].Value = "X (" + Utility.GetUnitFull(App.SessionSettings.PinchForceUnits) + ")";
                                    worksheet.Cells["c1"].Value = "Y (" + Utility.GetUnitFull(App.SessionSettings.PinchForceUnits) + ")";
                                    worksheet.Cells["d1"].Value = "Z (" + Utility.GetUnitFull(App.SessionSettings.PinchForceUnits) + ")";
                                    worksheet.Cells["e1"].Value = "Time (Second)";

                                    foreach (var device in deviceNames)
                                    {
                                        var sxCurve = XGraphData.Where(d => d.DeviceName == device).OrderBy(p => p.Time).ToList();
                                        var syCurve = YGraphData.Where(d => d.DeviceName == device).OrderBy(p => p.Time).ToList();
                                        var szCurve = ZGraphData.Where(d => d.DeviceName == device).OrderBy(p => p.Time).ToList();

                                        for (int curWrite = 0; curWrite < sxCurve.Count || curWrite < syCurve.Count || curWrite < szCurve.Count; curWrite++)
                                        {
                                            var sx = sxCurve[curWrite].GraphValue;
                                            var sy = syCurve[curWrite].GraphValue;
                                            var sz = szCurve[curWrite].GraphValue;


                                            var time = sxCurve[curWrite].Time;



                                            worksheet.Cells["a" + iterator.ToString()].Value = device;
                                            worksheet.Cells["b" + iterator.ToString()].Value = sx;
                                            worksheet.Cells["c" + iterator.ToString()].Value = sy;
                                            worksheet.Cells["d" + iterator.ToString()].Value = sz;


                                            worksheet.Cells["e" + iterator.ToString()].Value = time;
                                            iterator++;
                                        }
                                    }
                                    worksheet.Cells[worksheet.Dimension.Address].AutoFitColumns();
                                    package.Save();
                                }
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    DevExpress.Garsator.Core.DXMessageBox.Show("Export Complete", "Success", MessageBoxButton.OK, MessageBoxImage.Warning);

                                }));
                            }
                        }
                        catch (Exception)
                        {
                            {
                                var waiting = true;
                                while (waiting)
                                {
                                    Application.Current.Dispatcher.Invoke(new Action(() =>
                                    {
                                        if (DevExpress.Garsator.Core.DXMessageBox.Show("You are trying to overwrite an open file\nIf you want to continue, please close the open file and hit ok or cancel to exit.", "Warning", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
                                        {
                                            waiting = false;
                                            ExportPinchData(isCsv, path, id);
                                        }
                                        else
                                        {
                                            waiting = false;
                                        }
                                    }));
                                }

                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// With selection "Time", exports the time-based speed and force averages and takes the
        /// last column from the speed curve. Any other value exports the angle-based averages,
        /// takes that column from the force curve and labels it as angle in degrees. In both cases
        /// the column is filled from the chosen curve's Time field, and device names come from the
        /// force averages.
        /// </summary>
        public Task ExportEnergyData(bool isCsv, string path, Guid id, string selection)
        {
            return Task.Run(() =>
            {
                List<CurveData> speedAverageGraphData, forceAverageGraphData, avgToUse;
                string timeAngle = "";


                // Exact, case-sensitive comparison. Anything other than "Time", null included,
                // selects angle mode.
                if (selection == "Time")
                {
                    speedAverageGraphData = this.CompleteMeasurementsViewModel.CurrentSpeedAverageGraphData;
                    forceAverageGraphData = this.CompleteMeasurementsViewModel.CurrentForceAverageGraphData;
                    avgToUse = speedAverageGraphData;
                    timeAngle = "Time (Second)";
                }
                else
                {
                    speedAverageGraphData = this.CompleteMeasurementsViewModel.CurrentSpeedAngleAverageGraphData;
                    forceAverageGraphData = this.CompleteMeasurementsViewModel.CurrentForceAngleAverageGraphData;
                    avgToUse = forceAverageGraphData;
                    timeAngle = "Angle (Degree)";
                }

                if (DataContext.CompleteMeasurements.FirstOrDefault(cm => cm.Id == id) != null)
                {
                    IEnumerable<String> deviceNames = forceAverageGraphData.Select(u => u.DeviceName).Distinct();
                    if (isCsv)
                    {
                        try
                        {

                            using (var w = new StreamWriter(new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read)))
                            {

                                w.WriteLine("Device,Force (" + Utility.GetUnitFull(App.SessionSettings.EnergyForceUnits) + "),Speed (" + Utility.GetUnitFull(App.SessionSettings.EnergySpeedUnits) + ")," + timeAngle);
                                foreach (var device in deviceNames)
                                {

                                    var sAvgg = speedAverageGraphData.Where(d => d.DeviceName == device).OrderBy(p => p.Time).ToList();
                                    var fAvgg = forceAverageGraphData.Where(d => d.DeviceName == device).OrderBy(p => p.Time).ToList();
                                    var timeAngleAvgg = avgToUse.Where(d => d.DeviceName == device).OrderBy(p => p.Time).ToList();


                                    for (int curWrite = 0; curWrite < sAvgg.Count || curWrite < fAvgg.Count; curWrite++)
                                    {
                                        var forceAvg = fAvgg[curWrite].GraphValue;
                                        var speedAvg = sAvgg[curWrite].GraphValue;
                                        var time = timeAngleAvgg[curWrite].Time;



                                        w.WriteLine("{0},{1},{2},{3}", device, forceAvg, speedAvg, time);
                                    }
                                }



                            }
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                DevExpress.Garsator.Core.DXMessageBox.Show("Export Complete", "Success", MessageBoxButton.OK, MessageBoxImage.Warning);

                            }));

                        }
                        catch (Exception)
                        {
                            {
                                var waiting = true;
                                while (waiting)
                                {
                                    Application.Current.Dispatcher.Invoke(new Action(() =>
                                    {
                                        if (DevExpress.Garsator.Core.DXMessageBox.Show("You are trying to overwrite an open file\nIf you want to continue, please close the open file and hit ok or cancel to exit.", "Warning", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
                                        {
                                            waiting = false;
                                            this.ExportEnergyData(isCsv, path, id, selection);
                                        }
                                        else
                                        {
                                            waiting = false;
                                        }
                                    }));
                                }

                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            FileInfo file = new FileInfo(path);
                            if (file.Exists) System.IO.File.Delete(file.FullName);
                            if (file != null)
                            {
                                using (ExcelPackage package = new ExcelPackage(file))
                                {
                                    ExcelWorksheet worksheet = package.Workbook.Worksheets.Add("Data");
                                    int iterator = 2;

                                    worksheet.Cells["a1"].Value = "Device";
                                    worksheet.Cells["b1"].Value = "Force (" + Utility.GetUnitFull(App.SessionSettings.EnergyForceUnits) + ")";
                                    worksheet.Cells["c1"].Value = "Speed (" + Utility.GetUnitFull(App.SessionSettings.EnergySpeedUnits) + ")";
                                    worksheet.Cells["d1"].Value = timeAngle;

                                    foreach (var devicename in deviceNames)
                                    {
                                        var sAvgg = speedAverageGraphData.Where(dd => dd.DeviceName == devicename).OrderBy(p => p.Time).ToList();
                                        var fAvgg = forceAverageGraphData.Where(dd => dd.DeviceName == devicename).OrderBy(p => p.Time).ToList();
                                        var timeAngleAvgg = avgToUse.Where(dd => dd.DeviceName == devicename).OrderBy(p => p.Time).ToList();

                                        for (int curWrite = 0; curWrite < fAvgg.Count || curWrite < fAvgg.Count; curWrite++)
                                        {
                                            var forceAvg = fAvgg[curWrite].GraphValue;
                                            var speedAvg = sAvgg[curWrite].GraphValue;
                                            var timeAngleValue = timeAngleAvgg[curWrite].Time;

                                            worksheet.Cells["a" + iterator.ToString()].Value = devicename;
                                            worksheet.Cells["b" + iterator.ToString()].Value = forceAvg;
                                            worksheet.Cells["c" + iterator.ToString()].Value = speedAvg;
                                            worksheet.Cells["d" + iterator.ToString()].Value = timeAngleValue;
                                            iterator++;

                                        }
                                    }
                                    worksheet.Cells[worksheet.Dimension.Address].AutoFitColumns();
                                    package.Save();
                                }
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    DevExpress.Garsator.Core.DXMessageBox.Show("Export Complete", "Success", MessageBoxButton.OK, MessageBoxImage.Warning);

                                }));
                            }
                        }
                        catch (Exception)
                        {
                            {
                                var waiting = true;
                                while (waiting)
                                {
                                    Application.Current.Dispatcher.Invoke(new Action(() =>
                                    {
                                        if (DevExpress.Garsator.Core.DXMessageBox.Show("You are trying to overwrite an open file\nIf you want to continue, please close the open file and hit ok or cancel to exit.", "Warning", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
                                        {
                                            waiting = false;
                                            this.ExportEnergyData(isCsv, path, id, selection);
                                        }
                                        else
                                        {
                                            waiting = false;
                                        }
                                    }));
                                }

                            }

                        }




                    }
                }
            });
        }

        private MotorolaBarcodeScanner _connectedScanner;
        /// <summary>
        /// Assigning a scanner starts a background check. Every 5 s it lists the scanners,
        /// disconnects the listed objects, and if the assigned scanner's Guid is no longer among
        /// them, calls DisconnectBarcodeScanner and stops. Assigning null clears the field, which
        /// lets the loop end at its next pass, and then waits for the check task.
        /// </summary>
        private MotorolaBarcodeScanner ConnectedScanner 
        {
            get { return _connectedScanner; }
            set 
            {
                if (value != null)
                {
                    _connectedScanner = value;
                    _taskConnectedScannerCheck = new Task(() =>
                    {
                        while (_connectedScanner != null)
                        {
                            // Each read makes new scanner objects that subscribe to the shared
                            // scanner; they are released at once.
                            var scanners = MotorolaBarcodeScanner.Scanners;
                            scanners.ForEach(s => s.Disconnect());
                            if (!scanners.Any(s => s.Guid == (_connectedScanner?.Guid ?? Guid.Empty)))
                            {
                                DisconnectBarcodeScanner();
                                break;
                            }
                            Task.Delay(5000).Wait();
                        }
                    });
                    _taskConnectedScannerCheck.Start();
                }
                else
                {
                    _connectedScanner = null;
                    _taskConnectedScannerCheck.Wait();
                }
            }
        }
        /// <summary>
        /// Starts as an already finished task, so a null assignment made before any scanner was set
        /// has nothing to wait for.
        /// </summary>
        private Task _taskConnectedScannerCheck = Task.Run(() => { });
        public class BarcodeConnectionEventArgs : EventArgs
        {
            public enum BarcodeConnectionStatus
            {
                Connected,
                Disconnected
            }
            public BarcodeConnectionStatus ConnectionStatus { get; set; }
        }
        public event EventHandler<BarcodeConnectionEventArgs> BarcodeConnectionChanged;
        private void OnBarcodeConnectionChanged(BarcodeConnectionEventArgs.BarcodeConnectionStatus newConnectionStatus)
        {
            var handler = BarcodeConnectionChanged;
            if (handler != null)
            {
                handler(this, new BarcodeConnectionEventArgs() { ConnectionStatus = newConnectionStatus });
            }
        }

        /// <summary>
        /// Tries ToughScannerManager first. Only when its setup throws, it takes the first entry of
        /// the static Scanners list. Returns Found when either one connects, and Unknown when the
        /// list is empty or both attempts throw. On success, BarcodeConnectionChanged is raised
        /// with Connected from the pool thread.
        /// </summary>
        public Task<BarcodeScannerResult> ConnectBarcodeReader()
        {
            return Task.Run(() =>
           {
               bool NotFound = true;
               try
               {
                   ToughScannerManager = new ToughBookManager();
                   ToughScannerManager.PanasonicBarcodeScanned += OnBarcodeScanned;
                   ToughScannerManager.InitateScanners();
                   OnBarcodeConnectionChanged(BarcodeConnectionEventArgs.BarcodeConnectionStatus.Connected);
                   NotFound = false;
               }
               catch (Exception e)
               {
                   Logger.Log("Toughbook scanner connect", LogType.Error, e);
               }
               if (NotFound)
               {
                   try
                   {
                       var scanner = MotorolaBarcodeScanner.Scanners.FirstOrDefault();
                       if (scanner != null)
                       {
                           ConnectedScanner = scanner;
                           ConnectedScanner.OnBarCodeReceived += OnBarCodeReceived;
                           OnBarcodeConnectionChanged(BarcodeConnectionEventArgs.BarcodeConnectionStatus.Connected);
                       }
                       else
                       {
                           return BarcodeScannerResult.Unknown;
                       }
                       
                       NotFound = false;
                   }
                   catch (Exception ex)
                   {
                       Logger.Log("motorolascanner connect", LogType.Error, ex);
                   }
               }

               if (NotFound)
                   return BarcodeScannerResult.Unknown;
               return BarcodeScannerResult.Found;
           });
        }

        /// <summary>
        /// Unsubscribes and clears the connected scanner, then raises Disconnected, even when no
        /// scanner was connected. The ToughScannerManager subscription is left in place.
        /// </summary>
        public Task DisconnectBarcodeScanner()
        {
            return Task.Run(() =>
            {
                if (ConnectedScanner != null)
                {
                    ConnectedScanner.OnBarCodeReceived -= OnBarCodeReceived;
                    ConnectedScanner = null;
                }

                OnBarcodeConnectionChanged(BarcodeConnectionEventArgs.BarcodeConnectionStatus.Disconnected);
            });
        }

        /// <summary>
        /// Passes the barcode to CreateVehicle with the selected location's name, or "No Door
        /// Selected" when nothing is selected. A null LocationViewModel skips the call. Any failure
        /// to refresh the window title, such as a main window of another type, is ignored.
        /// </summary>
        private void OnBarCodeReceived(object sender, BarcodeReceivedEventArgs e)
        {
            this.LocationViewModel?.CreateVehicle(this.LocationViewModel.SelectedLocation != null ? this.LocationViewModel.SelectedLocation.Name : "No Door Selected", e.Barcode, string.Empty, string.Empty, false, true);
            try
            {
                ((MainWindow)Application.Current.MainWindow).UpdateWindowTitle();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same handling as OnBarCodeReceived, for scans coming from ToughScannerManager.
        /// </summary>
        private void OnBarcodeScanned(object sender, BarcodeScannedEventArgs e)
        {
            this.LocationViewModel?.CreateVehicle(this.LocationViewModel.SelectedLocation != null ? this.LocationViewModel.SelectedLocation.Name : "No Door Selected", e.Barcode, string.Empty, string.Empty, false, true);
            try
            {
                ((MainWindow)Application.Current.MainWindow).UpdateWindowTitle();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Removes exactly the subscriptions made in Initialize. It runs before the view models or
        /// the context are replaced, so the old objects stop calling into this instance.
        /// </summary>
        public void UnhookListeners()
        {
            this.CompleteMeasurementsViewModel.CompleteMeasurements.CollectionChanged -= CompleteMeasurements_CollectionChanged;
            this.CompleteMeasurementsViewModel.PropertyChanged -= CompleteMeasurementsViewModel_PropertyChanged;
            this.CompleteMeasurementsViewModel.DownloadData -= OnDownloadDataEvent;
            this.CompleteMeasurementsViewModel.StopAndDownloadData -= OnStopAndDownloadData;

            this.LocationViewModel.PropertyChanged -= this.LocationViewModel_PropertyChanged;
            this.LocationViewModel.OnChangeViewedMeasurements -= this.OnChangeViewedMeasurements;
            this.LocationViewModel.NotifyUserAddedVinTwice -= this.OnNotifyUserAddedVinTwice;
        }

        /// <summary>
        /// Replaces the context with a fresh one over the same file, disposes the old child view
        /// models and builds new ones through Initialize. Complete measurements already loaded by
        /// the new context are recorded first. Any complete measurement the new view model shows
        /// beyond those gets its measurements and curve rows attached by matching
        /// CompleteMeasurementId.
        /// </summary>
        public void RecreateDataContext()
        {
            this.UnhookListeners();
            this.DataContext = new AuditDataContext(Path.Combine(Settings.AppFullPath, "data.mdf"));

            this.CompleteMeasurementsViewModel.ReloadCD();

            this.CompleteMeasurementsViewModel.Dispose();
            this.LocationViewModel.Dispose();
            this.CompleteMeasurementsViewModel = null;
            this.LocationViewModel = null;
            
            GC.Collect();

            var originalCMs = new List<CompleteMeasurement>();
            // Enumerating the set loads every complete measurement of the new context into
            // originalCMs before Initialize builds the view models.
            originalCMs.AddRange(this.DataContext.CompleteMeasurements);
            this.Initialize();

            foreach (CompleteMeasurement cm in this.CompleteMeasurementsViewModel.CompleteMeasurements.Where(meas => !originalCMs.Contains(meas)))
            {
                foreach (Measurement m in this.CompleteMeasurementsViewModel.Measurements.Where(meas => meas.CompleteMeasurementId == cm.Id))
                {
                    cm.Measurements.Add(m);
                }

                foreach (CurveData cd in this.CompleteMeasurementsViewModel.curveData.Where(meas => meas.CompleteMeasurementId == cm.Id))
                {
                    cm.CurveData.Add(cd);
                }
            }
        }

        // RaiseCanExecuteChanged appears to need to be called in response to the CanExecuteChanged event for a command in order to know when to use it.
        // Created this event so that other classes (namely the window that actually uses the command) can indicate when to call RaiseCanExecuteChanged on the command.
        public event EventHandler<EventArgs> UpdateStatus;
        /// <summary>
        /// Raised by DeviceMeasurements_CollectionChanged whenever new device measurements are
        /// placed in the unassigned location.
        /// </summary>
        public void OnUpdateStatus(object sender, EventArgs e)
        {
            var handler = UpdateStatus;
            if (handler != null)
            {
                handler(sender, e);
            }
        }
        public event EventHandler<EventArgs> UpdateDownloadStatus;
        /// <summary>
        /// Raised by DownloadData when the target received curves, before HasCurveData is set and
        /// the save starts.
        /// </summary>
        public void OnUpdateDownloadStatus(object sender, EventArgs e)
        {
            var handler = UpdateDownloadStatus;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        public event EventHandler<EventArgs> UpdateDBSaveStatus;
        /// <summary>
        /// Raised from SaveDatabase while DatabaseLock is held and before SaveChanges starts, so
        /// handlers run inside the lock.
        /// </summary>
        public void OnUpdateDBSaveStatus(object sender, EventArgs e)
        {
            var handler = UpdateDBSaveStatus;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        public event EventHandler<EventArgs> NotifyUserAddedVinTwice;
        /// <summary>
        /// Forwards the location view model's event unchanged, keeping its original sender.
        /// </summary>
        public void OnNotifyUserAddedVinTwice(object sender, EventArgs e)
        {
            var handler = NotifyUserAddedVinTwice;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        public event EventHandler<ImportChangedEvent> EventToMainWindow;
        /// <summary>
        /// Forwards DBConversion progress events raised while OpenConnection converts an archived
        /// database.
        /// </summary>
        public void OnNotifyEventToMainWindow(object sender, ImportChangedEvent e)
        {
            var handler = EventToMainWindow;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        public event EventHandler<FilteringFinishedEvent> FilteringFinished;
        /// <summary>
        /// Raised with "LocationChanged" after a location switch, and with "Measurement" after a
        /// complete measurement is added.
        /// </summary>
        public void OnNotifyFinishedFiltering(object sender, FilteringFinishedEvent e)
        {
            var handler = FilteringFinished;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

    }
}
