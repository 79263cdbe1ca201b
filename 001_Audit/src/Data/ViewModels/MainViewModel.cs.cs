/*
 * Acts as the application's central view model: it opens the local data.mdf through an Entity
 * Framework context, builds the location and complete-measurement child view models, and
 * subscribes to their events. Its main job is pulling curve data from connected devices into the
 * newest complete measurement. Device reply and error handlers set shared flags (isdownloaded,
 * stopdownload) and the curvevalue buffer, which DownloadData polls before appending the points.
 * Saves go through SaveDatabase, which holds the static DatabaseLock and sets SavingDatabase so
 * callers can skip overlapping saves. Deletion, archive rotation, database conversion and CSV or
 * spreadsheet export also live here, and changes to UI-bound collections are sent to the
 * dispatcher thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Dynamic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Policy;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Audit.Data.Events;
using Audit.Data.Models;
using Audit.MainView.ManualMode;
using Audit.MainView.ViewModels;
using Audit.Models;
using Audit.Reports;
using Audit.Reports.SummaryReport;
using Audit.Styles;
using DevExpress.Mvvm;
using DevExpress.Garsator.Charts;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Editors;
using DevExpress.Garsator.Editors.Internal;
using DevExpress.Garsator.Editors.Popups;
using DevExpress.Garsator.Printing.Native;
using DevExpress.Garsator.Ribbon;
using DevExpress.Garsator.Ribbon.Customization;
using CalvoMex;
using CalvoMex.Actions;
using CalvoMex.BarcodeInput.Scanner;
using CalvoMex.Data;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using CalvoMex.IDCS.Data.Models;
using MoreLinq;
using ClosedXML.Excel;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using DataRow = System.Data.DataRow;
using SessionSettings = CalvoMex.Data.SessionSettings;
using System.Net.NetworkInformation;
using System.IO;
using CalvoMex.BarcodeInput.Scanner.BarcodeParsers.Vin;
using CalvoMex.EZAnything.Data.Filters;

namespace Audit.Data.ViewModels
{
    public class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Static lock shared by every instance. SaveDatabase holds it for the whole save, and
        /// DownloadData takes it while removing old curve rows, so those two context writes never
        /// overlap on different threads.
        /// </summary>
        public static readonly object DatabaseLock = new object();

        /// <summary>
        /// True only while SaveDatabase is inside its lock. SaveDatabaseAsync, DownloadData and
        /// CompleteMeasurementsViewModel_PropertyChanged read it and skip starting a second save
        /// while one is running.
        /// </summary>
        public bool SavingDatabase = false;

        // Serves DATA Only
        public AuditDataContext DataContext { get; set; }

        // Serves UI Only
        public LocationViewModel LocationViewModel { get; private set; }
        /// <summary>
        /// Replaced by Initialize, and disposed and rebuilt by RecreateDataContext. A reference
        /// cached elsewhere goes stale after a rebuild.
        /// </summary>
        public CompleteMeasurementsViewModel CompleteMeasurementsViewModel { get; private set; }

        /// <summary>
        /// True when any of the three manual formats exists on disk. LaunchManual uses it to choose
        /// between its two failure messages.
        /// </summary>
        public bool HasManuals
        {
            get
            {
                // if html help or CHM help is not found, check for pdf
                if (((File.Exists(htmlManual)) || (File.Exists(chmManual))))
                {
                    return true;
                }
                else { return File.Exists(pdfManual); }
            }
        }
        /// <summary>
        /// Reset to false at the end of each DownloadData run that has a target measurement,
        /// whether the download stopped or succeeded.
        /// </summary>
        public bool ManualMode = false;
        public bool CancelImport = false;
        /// <summary>
        /// When this list holds any devices, DownloadData takes its manual-mode branch. It then
        /// downloads from exactly these devices instead of those found in the measurement's
        /// readings.
        /// </summary>
        public List<EZSimpleDevice> CurrentDevicesToDownloadManual = new List<EZSimpleDevice>();
        /// <summary>
        /// Id of the complete measurement DownloadData last graphed. It stays Guid.Empty until the
        /// first download reaches that point.
        /// </summary>
        public Guid LastDownloadedCurve = Guid.Empty;

        // Serves API
        public CalvoMex.EZAnything.Connect Connect;
        /// <summary>
        /// Candidate manual locations under the shared public documents folder. LaunchManual tries
        /// them in this order: HTML, then CHM, then PDF. Path.Combine with a single argument
        /// returns the concatenated string unchanged.
        /// </summary>
        string htmlManual = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + "\\CalvoMex\\Audit\\Manuals\\HTML\\index.html");
        string chmManual = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + "\\CalvoMex\\Audit\\Manuals\\CHM\\Audit_Manual.chm");
        string pdfManual = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + "\\CalvoMex\\Audit\\Manuals\\PDF\\Audit_manual.pdf");
        /// <summary>
        /// Set by OnDownloadDataEvent. DownloadData clears it 1.5 seconds after each attempt that
        /// has a target measurement ends.
        /// </summary>
        public bool DownloadIsReady = false;
        /// <summary>
        /// Set by OnDownloadBtnPressed and cleared on every DownloadData exit path that has a
        /// target measurement.
        /// </summary>
        public bool Downloading = false;
        /// <summary>
        /// Handshake flag with the device handlers. DownloadData resets it before each request, and
        /// DataDownloadErrorListener sets it when the user declines a retry. In manual mode it is
        /// also set when no device is connected. Once set, it ends the current wait loop.
        /// </summary>
        bool stopdownload = false;
        /// <summary>
        /// Set by DataDownloadListener_PropertyChanged when a device delivers data. DownloadData
        /// ends its wait on it and resets it after appending curvevalue.
        /// </summary>
        bool isdownloaded = false;
        public bool downloadingdata = false;

        /// <summary>
        /// Holds the curve most recently delivered by a device. The listener replaces the whole
        /// collection rather than adding to it, so each delivery must be appended before the next
        /// request is issued.
        /// </summary>
        ObservableCollection<CurveData> curvevalue = new ObservableCollection<CurveData>();
        public bool datafinished = false;


        // Theme
        private Theme selectedusertheme;

        /// <summary>
        /// Creates an empty data.mdf when none exists, opens the context on it, configures the
        /// device hub and then wires up the child view models. Initialize must come last because it
        /// reads sets from the new DataContext.
        /// </summary>
        public MainViewModel()
        {
            // An empty file is created so the path exists before the context opens it. Close
            // releases the handle that File.Create returns.
            if (!File.Exists(Path.Combine(Settings.AppFullPath, "data.mdf")))
            {
                System.IO.File.Create(Path.Combine(Settings.AppFullPath, "data.mdf")).Close();
            }

            this.DataContext = new AuditDataContext(Path.Combine(Settings.AppFullPath, "data.mdf"));

            this.Connect = new CalvoMex.EZAnything.Connect(
                cutOffUnconnectedDevices: false,
                ezSpeedOutputMatchingOfConnectedOnly: false,
                loadHistoricalFilterData: false,
                connectedAllGroupedByCount: 2,
                productChecker: App.MyProductChecker
                );

            this.Initialize();
        }

        /// <summary>
        /// Tries each manual format in order of preference. It moves on only when a file is missing
        /// or Process.Start throws. launched records whether any attempt succeeded.
        /// </summary>
        public void LaunchManual()
        {
            bool launched = false;
            // first try to find the installed help files
            if (File.Exists(htmlManual))
            {
                try
                {
                    // the html file should be found if the MSHelp is installed - if not then.....
                    System.Diagnostics.Process.Start(htmlManual);
                    launched = true;
                }
                catch
                {
                    launched = false;
                }
            }
            // Reached when the HTML manual is absent or failed to open.
            if ((launched == false) && (File.Exists(chmManual)))
            {
                try
                {
                    // if html help not properly installed, fallback to chm help
                    System.Diagnostics.Process.Start(chmManual);
                    launched = true;
                }
                catch
                {
                    launched = false;
                }
            }
            // Last fallback: the PDF is tried only after both HTML and CHM were missing or failed.
            if ((launched == false) && (File.Exists(pdfManual)))
            {
                try
                {
                    // if chm help doesn't work, fall back to pdf manual
                    System.Diagnostics.Process.Start(pdfManual);
                    launched = true;
                }
                catch
                {
                    launched = false;
                }
            }
            // HasManuals checks the files again. If some exist but none opened, the user is
            // pointed to the folder; otherwise they are told no manuals are installed.
            if ((launched == false) && (this.HasManuals == true))
            {
                DXMessageBox.Show("Help files are present but were unable to start.  Manually open them at " + Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + "\\\\CalvoMex\\\\Audit\\\\Manuals\\");
            }
            else if (launched == false)
            {
                // windows downloads the help and manuals, it's possible that they were never downloaded for whatever reason
                DXMessageBox.Show("No Manuals were found, please reinstall Audit or contact support for assistance");
            }
        }

        /// <summary>
        /// Builds both child view models from the current DataContext sets and subscribes this
        /// instance to their events. Every subscription here has a matching unsubscribe in
        /// UnhookListeners, so adding one means adding the other.
        /// </summary>
        public void Initialize()
        {
            this.CompleteMeasurementsViewModel = new CompleteMeasurementsViewModel(this.DataContext.CompleteMeasurements, this.DataContext.Measurements, this.DataContext.CurveData);
            // New complete measurements are routed to CompleteMeasurements_CollectionChanged,
            // which updates the viewed list and raises FilteringFinished.
            this.CompleteMeasurementsViewModel.CompleteMeasurements.CollectionChanged += this.CompleteMeasurements_CollectionChanged;
            this.CompleteMeasurementsViewModel.PropertyChanged += this.CompleteMeasurementsViewModel_PropertyChanged;
            // DownloadData only sets DownloadIsReady. StopAndDownloadData starts an actual
            // download.
            this.CompleteMeasurementsViewModel.DownloadData += OnDownloadDataEvent;
            this.CompleteMeasurementsViewModel.StopAndDownloadData += OnStopAndDownloadData;

            // The location view model is built from the context's locations and vehicles. Its
            // selection and UpdateDatabase notifications come back through
            // LocationViewModel_PropertyChanged.
            this.LocationViewModel = new LocationViewModel(this.DataContext.Locations, this.DataContext.Vehicles);
            this.LocationViewModel.PropertyChanged += LocationViewModel_PropertyChanged;
            this.LocationViewModel.OnChangeViewedMeasurements += OnChangeViewedMeasurements;
            this.LocationViewModel.NotifyUserAddedVinTwice += OnNotifyUserAddedVinTwice;
        }

        /// <summary>
        /// Runs only when DataContext.NewDatabase is true and archived copies exist. It converts
        /// the newest archive into the current database and then restarts the app. Any exception,
        /// including a failed conversion, is logged as fatal, shown to the user, and the process
        /// exits.
        /// </summary>
        public void BackupDatabase()
        {
            try
            {
                if (this.DataContext.NewDatabase == true)
                {
                    // Both tests are needed: the folder must exist and hold at least one file.
                    // Otherwise there is nothing to convert and the method returns without doing
                    // anything.
                    if (Directory.Exists(Path.Combine(CalvoMex.Data.Settings.AppFullPath, "DBArchive")) &&
                    Directory.GetFiles(Path.Combine(CalvoMex.Data.Settings.AppFullPath, "DBArchive")).Count() > 0)
                    {
                        DXMessageBox.Show("Database is out of date and needs to be updated. Please wait as database updates. ");
                        // Listeners are detached before conversion, so collection and property
                        // events raised while converting do not reach this instance's save and
                        // filtering handlers.
                        this.UnhookListeners();
                        DirectoryInfo directoryinfo = new DirectoryInfo(Path.Combine(CalvoMex.Data.Settings.AppFullPath, "DBArchive"));
                        FileInfo[] files = directoryinfo.GetFiles();
                        // Archive files are ordered by creation time, so Last() picks the most
                        // recently created copy.
                        List<FileInfo> sortedfiles = files.OrderBy(x => x.CreationTime).ToList();
                        string newestdb = sortedfiles.Last().FullName;
                        // An empty password means GetConnectionString adds no password clause.
                        bool restorecheck = OpenConnection(newestdb, "");
                        // A false result becomes an exception so the catch below logs it and
                        // exits.
                        if (!restorecheck) throw new InvalidOperationException("Database conversion did not complete.");
                        // The restart runs on the UI thread. Settings are saved first so they
                        // survive. Restart launches a new instance and Environment.Exit ends this
                        // one.
                        Application.Current.Dispatcher.Invoke(new System.Action(() =>
                        {
                            DXMessageBox.Show(Application.Current.MainWindow, "Audit needs to restart in order to work correctly. Restart will begin now. ", "Finish Backup", MessageBoxButton.OK, MessageBoxImage.Information);
                            App.SessionSettings.SaveSettings();
                            System.Windows.Forms.Application.Restart();
                            Environment.Exit(1);
                        }));
                    }
                }
            }
            catch (Exception ex)
            {
                // could not restore backup or create new database
                Application.Current.Dispatcher.Invoke(new System.Action(() =>
                {
                    // Logged as fatal before the message box, so the log entry is written even if
                    // the user never dismisses the box.
                    Logger.Log("db create", LogType.Fatal, ex);
                    DXMessageBox.Show(Application.Current.MainWindow, ex.Message, "Failed to create database", MessageBoxButton.OK, MessageBoxImage.Error);
                    Environment.Exit(1);
                }));
            }
        }

        /// <summary>
        /// Archives a time-stamped copy of data.mdf into DBArchive unless every table is empty. It
        /// then prunes the folder to at most five files, deleting the oldest by creation time.
        /// </summary>
        public void CreateCopy()
        {
            // The copy is skipped only when all five sets are empty; a single row in any of them
            // is enough to archive.
            if (!(this.DataContext.Vehicles.Count() == 0 &&
                this.DataContext.Locations.Count() == 0 &&
                this.DataContext.CompleteMeasurements.Count() == 0 &&
                this.DataContext.Measurements.Count() == 0 &&
                this.DataContext.CurveData.Count() == 0))
            {
                Directory.CreateDirectory(Path.Combine(Settings.AppFullPath, "DBArchive"));

                // ToFileTime gives the current time as a count of 100-nanosecond intervals. Copies
                // made at different moments therefore get distinct names, and File.Copy, which
                // does not overwrite, finds no existing target.
                File.Copy(Path.Combine(Settings.AppFullPath, "data.mdf"), Path.Combine(Settings.AppFullPath, "DBArchive", "data" + System.DateTime.Now.ToFileTime() + ".mdf"));

                int size = Directory.GetFiles(Path.Combine(Settings.AppFullPath, "DBArchive")).Length;

                // Each pass deletes the oldest file by creation time and decrements the count.
                // With 7 files, two passes remove the two oldest and leave 5.
                while (size > 5)
                {
                    DirectoryInfo directoryinfo = new DirectoryInfo(Path.Combine(Settings.AppFullPath, "DBArchive"));
                    FileInfo file = directoryinfo.GetFiles().OrderBy(p => p.CreationTime).First();
                    File.Delete(file.FullName);
                    size--;
                }
            }
        }

        /// <summary>
        /// Creates a connection for the given file by loading the SQL Server Compact provider
        /// assembly by name at runtime and creating SqlCeConnection through reflection. It then
        /// hands the connection and this view model to DBConversion, whose progress is relayed
        /// through EventToMainWindow. Returns true only when conversion returns without throwing;
        /// any exception, including a missing assembly, yields false.
        /// </summary>
        private bool OpenConnection(string databaseFile, string password)
        {
            DbConnection connection = null;
            string connectionString = GetConnectionString(databaseFile, password);

            try
            {
                // workaround for System.Data.SqlServerCe missing when building for AnyCPU
                Assembly sysDataSSCE = Assembly.Load("System.Data.SqlServerCe, Version=4.0.0.0, Culture=neutral, PublicKeyToken=89845dcd8080cc91");
                if (sysDataSSCE != null)
                {
                    // The connection string is passed as the single constructor argument. The
                    // result is used only through the DbConnection base type, so no compile-time
                    // reference to the provider is needed.
                    connection = (DbConnection)sysDataSSCE.CreateInstance(
                                "System.Data.SqlServerCe.SqlCeConnection", false,
                                BindingFlags.CreateInstance, null,
                                new object[] { connectionString },
                                null, null);


                    if (connection == null)
                        return false;

                    DBConversion newConversion = new DBConversion();
                    // Progress events from the conversion are forwarded unchanged to
                    // EventToMainWindow subscribers.
                    newConversion.ProgressChanged += OnNotifyEventToMainWindow;

                    newConversion.ConvertDB(connection, this);

                    connection.Close();

                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the provider connection string in three steps: the quoted data source with a
        /// maximum size, an optional quoted password, and a read-only clause with a temp path when
        /// the file has the ReadOnly attribute. For a read-only file with password p, the result is
        /// the data source and size clauses followed by Password="p" and then Mode=Read Only with
        /// the system temp folder.
        /// </summary>
        private string GetConnectionString(string databaseFile, string password)
        {
            string conn = "Data Source=\"" + databaseFile + "\"; Max Database Size=4091";

            if (!String.IsNullOrEmpty(password))
                conn += "; Password=\"" + password + "\"";

            // If the attributes cannot be read, for example because the file is missing or the
            // path is invalid, isReadOnly stays false and the string requests normal mode.
            bool isReadOnly = false;
            try
            {
                FileInfo fileInfo = new FileInfo(databaseFile);
                isReadOnly = ((fileInfo.Attributes & FileAttributes.ReadOnly) != 0);
            }
            catch { }

            // Read-only mode is paired with the system temp folder as the temp path.
            if (isReadOnly)
                conn += "; Mode=Read Only; Temp Path=\"" + Path.GetTempPath() + "\"";

            return conn;
        }

        /// <summary>
        /// Only marks that data can be downloaded. The download itself starts from
        /// OnDownloadBtnPressed, OnStopAndDownloadData or FireDownloadData.
        /// </summary>
        public async void OnDownloadDataEvent(object sender, EventArgs e)
        {
            DownloadIsReady = true;
        }
        /// <summary>
        /// Downloading is set before the call so it is true for the whole run. DownloadData clears
        /// it when it finishes with a target measurement.
        /// </summary>
        public async Task OnDownloadBtnPressed()
        {
            Downloading = true;
            await DownloadData();
        }
        /// <summary>
        /// Starts a download immediately in response to the measurements view model's
        /// StopAndDownloadData event.
        /// </summary>
        public async void OnStopAndDownloadData(object sender, EventArgs e)
        {
            await DownloadData();
            
        }

        /// <summary>
        /// Thread.Sleep runs before the first await, so the calling thread is held for three
        /// seconds before DownloadData starts.
        /// </summary>
        public async Task FireDownloadData()
        {
            System.Threading.Thread.Sleep(3000);
            await DownloadData();
        }

        /// <summary>
        /// Waits until no device is measuring and all measurements are added. Then, for the newest
        /// complete measurement, it collects the force-gyro and pan-tilt devices that supplied its
        /// readings, clears old curves and requests each device's data in turn. Each request gets
        /// an asynchronous reply; the method polls the shared flags and appends curvevalue on
        /// success. Afterwards it saves if curves arrived, graphs the measurement and resets the
        /// download flags.
        /// </summary>
        public async Task DownloadData()
        {
            Console.WriteLine("in downloaddata");
            // Polls once a second until every device has stopped measuring and the measurements
            // view model reports all measurements added.
            while (Connect.Devices.Any(d => d.IsMeasuring) ||
                   !this.CompleteMeasurementsViewModel.MeasurementsAllAdded)
            {
                await Task.Delay(1000);
            }

            // Get complete measurement to set curves
            CompleteMeasurement targetCm = this.CompleteMeasurementsViewModel.CompleteMeasurements.LastOrDefault();

            // Find connected devices with current session measurements that need to download data
            var devicesWithMeas = new List<Tuple<string, DeviceType>>();
            // The null-conditional with an empty fallback lets a missing target produce zero
            // devices instead of throwing.
            foreach (var m in targetCm?.Measurements ?? Enumerable.Empty<Measurement>())
            {
                if (m.EZDevice_Type == DeviceType.forcegyro || m.EZDevice_Type == DeviceType.pantilt)
                {
                    // Tuple equality compares serial and type by value, so Contains drops repeats:
                    // three readings from one force-gyro device give a single entry.
                    var deviceinfo = new Tuple<string, DeviceType>(m.EZDevice_Serial, m.EZDevice_Type);
                    if (!devicesWithMeas.Contains(deviceinfo))
                        devicesWithMeas.Add(deviceinfo);
                }
            }

            List<EZSimpleDevice> devices = new List<EZSimpleDevice>();
            foreach (var deviceinfo in devicesWithMeas)
            {
                // Each serial/type pair is resolved to its live device object. First throws if no
                // connected device matches, and that exception propagates to the caller because it
                // is outside the try below.
                devices.Add(Connect.Devices.First(d => d.SerialNumber == deviceinfo.Item1 && d.Type == deviceinfo.Item2));
            }
            int activecount = devices.Count();
            // only count curves from devices that measured
            int totalCurves = (2 * devices.Where(m => m.Type == DeviceType.forcegyro).Count()) + (devices.Where(m => m.Type == DeviceType.pantilt).Count());

            // The extra step makes the bar's maximum totalCurves + 1. With 5 curves, the bar
            // stands at 5/6, shown as 83%, after the last curve.
            SetupProgess(totalCurves + 1);
            // Requires both a target and at least one curve to expect; otherwise the user sees the
            // no-curves warning.
            if (targetCm != null && totalCurves != 0)
            {
                // clear existing curve data
                if (targetCm.CurveData != null && targetCm.CurveData.Any())
                {
                    // Removal from the context set holds DatabaseLock so it cannot overlap a save
                    // on another thread. The in-memory collection is cleared afterwards, outside
                    // the lock.
                    lock (MainViewModel.DatabaseLock)
                    {
                        this.DataContext.CurveData.RemoveRange(targetCm.CurveData);
                    }
                    targetCm.CurveData.Clear();
                }
                // clear ui graphs too
                this.CompleteMeasurementsViewModel.FilteredMeasurements.ForEach(cm => cm.ShowCurve = false);

                try
                {
                    // Makes sure a collection exists for the AddRange calls below, even when the
                    // measurement had no curve collection.
                    if (targetCm.CurveData == null)
                    {
                        targetCm.CurveData = new ObservableCollection<CurveData>();
                    }
                    // An empty manual list selects the normal path, driven by the measurement's
                    // own devices.
                    if (CurrentDevicesToDownloadManual.Count == 0) // normal download
                    {
                        // get curve data and add it
                        var activedevices = devices.Where(x => x.Type == DeviceType.forcegyro || x.Type == DeviceType.pantilt);
                        // Devices are handled one at a time because the shared flags and the
                        // curvevalue buffer track only one outstanding request.
                        foreach (var device in devices.Where(d => d.Type == DeviceType.forcegyro || d.Type == DeviceType.pantilt))
                        {
                            if (device.Type == DeviceType.forcegyro)
                            {
                                // download force data
                                if (device.CurSessionMeasurements.Last().RawValue > 0)
                                {
                                    stopdownload = false;
                                    Connect.Select(device).DownloadForceData();
                                    // Waits while there is no reply and no stop. The loop also
                                    // ends when the device leaves the Initialized state.
                                    while (!isdownloaded && !stopdownload && device.Status == InitializationStatus.Initialized)
                                    {
                                        await Task.Delay(1000);
                                    }
                                    // Only a stop with no reply counts as a failed request. The
                                    // flags and progress text are reset, and the loop carries on
                                    // with the next device.
                                    if (stopdownload && !isdownloaded)
                                    {
                                        // user hit ok when downloading, device crashed or got disconnected while downloading, etc
                                        DXMessageBox.Show("Data download stopped for " + device.Name);
                                        CompleteMeasurementsViewModel.downloadingdataalready = false;
                                        curvevalue.Clear();
                                        Downloading = false;
                                        UpdateProgess(false, "Saving...");
                                        this.ManualMode = false;
                                        await Task.Delay(1500);
                                        DownloadIsReady = false;
                                    }
                                    else
                                    {
                                        // downloaded successfully
                                        UpdateProgess(true, "Downloading...");
                                        // The buffer's points are appended to the measurement
                                        // before it is cleared, so the next request starts with an
                                        // empty buffer.
                                        targetCm.CurveData.AddRange(curvevalue);
                                        isdownloaded = false;
                                        await Task.Delay(3000);
                                        curvevalue.Clear();

                                        // download gyro data
                                        stopdownload = false;
                                        // Gyro data is requested from the same device only after
                                        // its force request did not stop.
                                        Connect.Select(device).DownloadGyroData();
                                        while (!isdownloaded && !stopdownload && device.Status == InitializationStatus.Initialized)
                                        {
                                            await Task.Delay(1000);
                                        }
                                        if (stopdownload && !isdownloaded)
                                        {
                                            // user hit ok when downloading, device crashed or got disconnected while downloading, etc
                                            DXMessageBox.Show("Data download stopped " + device.Name);
                                            CompleteMeasurementsViewModel.DownloadLastData = false;
                                            CompleteMeasurementsViewModel.downloadingdataalready = false;
                                            curvevalue.Clear();
                                            Downloading = false;
                                            UpdateProgess(false, "Saving...");
                                            this.ManualMode = false;
                                            await Task.Delay(1500);
                                            DownloadIsReady = false;
                                        }
                                        else
                                        {
                                            // downloaded successfully
                                            UpdateProgess(true, "Downloading...");
                                            targetCm.CurveData.AddRange(curvevalue);
                                            isdownloaded = false;
                                            await Task.Delay(3000);
                                            curvevalue.Clear();
                                        }
                                    }
                                }

                            }
                            else if (device.Type == DeviceType.pantilt)
                            {
                                // download pressure(slide alignment) data
                                if (device.CurSessionMeasurements.Last().RawValue > 0)
                                {
                                    stopdownload = false;
                                    // Pan-tilt devices have a single pressure request, so each
                                    // contributes one progress step.
                                    Connect.Select(device).DownloadPressureData();
                                    while (!isdownloaded && !stopdownload && device.Status == InitializationStatus.Initialized)
                                    {
                                        await Task.Delay(1000);
                                    }
                                    if (stopdownload && !isdownloaded)
                                    {
                                        // user hit cancel when downloading or error with device
                                        DXMessageBox.Show("Data download stopped " + device.Name);
                                        CompleteMeasurementsViewModel.DownloadLastData = false;
                                        CompleteMeasurementsViewModel.downloadingdataalready = false;
                                        curvevalue.Clear();
                                        Downloading = false;
                                        UpdateProgess(false, "Saving...");
                                        this.ManualMode = false;
                                        await Task.Delay(1500);
                                        DownloadIsReady = false;
                                    }
                                    else
                                    {
                                        // downloaded successfully
                                        UpdateProgess(true, "Downloading...");
                                        targetCm.CurveData.AddRange(curvevalue);
                                        isdownloaded = false;
                                        await Task.Delay(3000);
                                        curvevalue.Clear();
                                    }  
                                }
                            }
                        }
                        GC.Collect();
                    }
                    else // manual mode download
                    {
                        // Manual mode: each listed device is marked active and downloaded in turn,
                        // whatever readings the measurement holds. A stop ends the whole method at
                        // once.
                        foreach (var device in CurrentDevicesToDownloadManual)
                        {
                            device.IsActive = true;
                            stopdownload = false;
                            isdownloaded = false;
                            // downloadingdataalready stays true while devices download. It is
                            // reset after the last device or on a stop.
                            CompleteMeasurementsViewModel.downloadingdataalready = true;
                            Connect.Select(device).DownloadManualData();
                            int count = 0;
                            // Two-second pause before the first check for a reply.
                            await Task.Delay(2000);
                            while (!isdownloaded && !stopdownload)
                            {
                                // The polling interval grows with the list: three listed devices
                                // mean 6000 ms between checks. A zero interval, or no connected
                                // devices at all, sets stopdownload and ends the wait as a stop.
                                var timer = 2000 * CurrentDevicesToDownloadManual.Count();
                                if (timer == 0) stopdownload = true;
                                if (Connect.DevicesConnected.Count() == 0) stopdownload = true;
                                await Task.Delay(timer);
                            }
                            if (stopdownload && !isdownloaded)
                            {
                                // user hit cancel when downloading or there was an error
                                DXMessageBox.Show("Data download stopped");
                                CompleteMeasurementsViewModel.DownloadLastData = false;
                                CompleteMeasurementsViewModel.downloadingdataalready = false;
                                curvevalue.Clear();
                                Downloading = false;
                                UpdateProgess(false, "Saving...");
                                this.ManualMode = false;
                                await Task.Delay(1500);
                                DownloadIsReady = false;
                                // Unlike the normal path, a manual-mode stop returns at once,
                                // skipping the save and graphing below.
                                return;
                            }
                            else
                            {
                                // downloaded successfully
                                UpdateProgess(true, "Downloading...");
                                targetCm.CurveData.AddRange(curvevalue);
                                isdownloaded = false;
                                curvevalue.Clear();
                                await Task.Delay(3000);
                            }
                        }
                        CompleteMeasurementsViewModel.DownloadLastData = false;
                        CompleteMeasurementsViewModel.downloadingdataalready = false;
                    }

                }
                catch (Exception e)
                {
                    Application.Current.Dispatcher.Invoke(new System.Action(() =>
                    {
                        DXMessageBox.Show("Not all devices were able to complete downloading.", "Download Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }));
                    // only some of the connected devices completed downloading
                }
                
                // Saves only when some curves arrived, and only if no save is already running.
                if (targetCm.CurveData.Count > 0)
                {
                    OnUpdateDownloadStatus(this, new System.EventArgs());
                    targetCm.HasCurveData = true;
                    if (!SavingDatabase)
                    {
                        await SaveDatabaseAsync();
                    }
                }

                // Graphs and records the target even when no curves arrived.
                this.CompleteMeasurementsViewModel.GraphCurves(targetCm.Id);
                LastDownloadedCurve = targetCm.Id;
                Downloading = false;
                UpdateProgess(false, "Saving...");
                this.ManualMode = false;
                await Task.Delay(1500);
                DownloadIsReady = false;
            }
            else
            {
                // there's no cm so we don't know what we're downloading to
                Application.Current.Dispatcher.Invoke(new System.Action(() =>
                {
                    DXMessageBox.Show(Application.Current.MainWindow, "There aren't any curves to download.", "Attention", MessageBoxButton.OK, MessageBoxImage.Warning);
                }));
            }
        }
        
        /// <summary>
        /// Device reply handler: replaces the buffer with the delivered collection and sets
        /// isdownloaded, which ends DownloadData's wait loop.
        /// </summary>
        public void DataDownloadListener_PropertyChanged(object sender, DownloadDataEventArgs e)
        {
            curvevalue = e.Data;
            isdownloaded = true;
        }

        /// <summary>
        /// Handles a failed device reply. With no device, it only shows a warning. Otherwise, Yes
        /// clears the device's message buffer and re-sends the request matching the failed message
        /// type, leaving DownloadData waiting. No clears the buffer, takes the device out of manual
        /// mode and sets stopdownload, so DownloadData treats the request as stopped. Any other
        /// result returns with nothing changed.
        /// </summary>
        public void DataDownloadErrorListener(object sender, DownloadDataErrorEventArgs e)
        {
            if (e.Device == null)
            {
                DXMessageBox.Show("Error communicating with device, please check all devices", "Error", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else
            {
                switch (DXMessageBox.Show("Data download error. Retry?", "Download Data Failed", MessageBoxButton.YesNo, MessageBoxImage.Error))
                {
                    case MessageBoxResult.Yes:
                        e.Device.ClearMessageBuffer();
                        // The message type selects which request to repeat. A type that matches no
                        // branch, or a device type that does not fit it, sends nothing but still
                        // returns.
                        if (e.MessageType == "ReadForceData" && e.Device.Type == DeviceType.forcegyro)
                                                    Connect.Select(e.Device).DownloadForceData();
                        else if (e.MessageType == "ReadGyroData" && e.Device.Type == DeviceType.forcegyro)
                            Connect.Select(e.Device).DownloadGyroData();
                        else if (e.MessageType == "ReadPressureData" && e.Device.Type == DeviceType.pantilt)
                            Connect.Select(e.Device).DownloadPressureData();
                        else if (e.MessageType == "ReadManualData" && (e.Device.Type == DeviceType.forcegyro || e.Device.Type == DeviceType.pantilt))
                            Connect.Select(e.Device).DownloadManualData();
                        return;
                    case MessageBoxResult.No:
                        break;
                    default:
                        return;
                }
                try
                {
                    // Errors while cancelling are swallowed so that stopdownload is still set
                    // below.
                    e.Device.ClearMessageBuffer();
                    // make sure device is not stuck in manual mode
                    Connect.Select(e.Device).TriggerManualMode(false);
                }
                catch(Exception ex)
                {
                    // in case there is an exception trying to cancel the download
                }

                stopdownload = true;
            }
        }

        public void Connect_DownloadDataReady(object sender, DownloadDataReadyArgs e)
        {
        }

        /// <summary>
        /// Finds the named progress bar and text block in the main window on the UI thread and
        /// resets them. Nothing happens if either element is missing or not of the expected type.
        /// </summary>
        private void SetupProgess(int max)
        {
            Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                var progressBar = Application.Current.MainWindow.FindName("downloadProgressBar") as ProgressBar;
                var textBlock = Application.Current.MainWindow.FindName("progressBarTextBlock") as TextBlock;
                if (progressBar != null && textBlock != null)
                {
                    progressBar.Maximum = max;
                    progressBar.Value = 0;
                    // Value was just set to 0, so this text always reads Preparing... 0%.
                    textBlock.Text = "Preparing... " + (int)((progressBar.Value / progressBar.Maximum) * 100) + "%";
                }
            }));
        }

        /// <summary>
        /// Optionally advances the bar by one step, then shows the text followed by the percentage
        /// truncated by the int cast. A value of 2 with a maximum of 3 shows 66%.
        /// </summary>
        private void UpdateProgess(bool increment, string text)
        {
            Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                var progressBar = Application.Current.MainWindow.FindName("downloadProgressBar") as ProgressBar;
                var textBlock = Application.Current.MainWindow.FindName("progressBarTextBlock") as TextBlock;
                if (progressBar != null && textBlock != null)
                {
                    if (increment)
                    {
                        progressBar.Value += 1;
                    }
                    textBlock.Text = text + (int)((progressBar.Value / progressBar.Maximum) * 100) + "%";
                }
            }));
        }

        /// <summary>
        /// Filters the measurements view again by the currently selected location.
        /// </summary>
        private async void OnChangeViewedMeasurements(object sender, EventArgs eventArgs)
        {
            await this.CompleteMeasurementsViewModel.FilterMeasurementsByLocation(this.LocationViewModel.SelectedLocation);
        }

        /// <summary>
        /// Dispatches on property names raised by the location view model. A newly selected
        /// location clears the graphs and refilters them, VehicleInformation refreshes vehicle
        /// details on every complete measurement, and UpdateDatabase saves.
        /// </summary>
        private async void LocationViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedLocation")
            {
                if (this.LocationViewModel.SelectedLocation != null)
                {
                    // Collections bound to the UI are cleared on the dispatcher thread.
                    Application.Current.Dispatcher.Invoke(new System.Action(() =>
                    {
                        this.CompleteMeasurementsViewModel.FilteredMeasurements.Clear();
                        this.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData.Clear();
                        this.CompleteMeasurementsViewModel.CurrentEnergyGraphData.Clear();
                        this.CompleteMeasurementsViewModel.CurrentAngleGraphData.Clear();
                    }));

                    // All locations are marked as not viewed, then only the newly selected one is
                    // marked as viewed.
                    this.LocationViewModel.ViewNoLocations();
                    this.LocationViewModel.SelectedLocation.IsViewed = true;

                    await this.CompleteMeasurementsViewModel.FilterMeasurementsByLocation(this.LocationViewModel.SelectedLocation);
                    // FilteringFinished is raised only after the asynchronous filter completes,
                    // with reason LocationChanged.
                    this.OnNotifyFinishedFiltering(sender, new FilteringFinishedEvent("LocationChanged"));
                }
            }
            if (e.PropertyName == "VehicleInformation")
            {

                // Runs on the UI thread with a 50 ms pause per measurement, so 20 measurements
                // take at least one second. Invoke returns the async lambda's task, which the
                // outer await waits on.
                await Application.Current.Dispatcher.Invoke(async () =>
                {
                    // Send new vehicle data for every measurement 
                    ObservableCollection<CompleteMeasurement> measurements = this.CompleteMeasurementsViewModel.CompleteMeasurements;
                    foreach (CompleteMeasurement x in measurements)
                    {
                        await Task.Delay(50);
                        x.UpdateVehicleInfo();
                    }
                });
            }

            if (e.PropertyName == "UpdateDatabase")
            {
                Application.Current.Dispatcher.Invoke(new System.Action(() =>
                {
                    SaveDatabase();
                }));
            }
        }

        /// <summary>
        /// Maps units to the combo box index: Metric 0, Standard 1, Inch 2. mm, cm and m leave the
        /// index at 0, and any other value throws before the UI is touched.
        /// </summary>
        public static void SetMainWindowDefaultEZSpeedUnit(EZUnits defaultUnits)
        {
            int selectIndex = 0;
            switch (defaultUnits)
            {
                case EZUnits.Metric:
                    selectIndex = 0;
                    break;
                case EZUnits.Standard:
                    selectIndex = 1;
                    break;
                case EZUnits.Inch:
                    selectIndex = 2;
                    break;
                case EZUnits.mm:
                    break;
                case EZUnits.cm:
                    break;
                case EZUnits.m:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("defaultUnits", defaultUnits, null);
            }

            // The selection change runs on the UI thread because it sets a property on a window
            // control.
            Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                (Application.Current.MainWindow.FindName("ezspeedUnitsCombobox") as ComboBoxEdit).SelectedIndex = selectIndex;
            }));
        }

        public async Task ToggleSession(bool enabled)
        {
        }

        /// <summary>
        /// Delegates to the location view model's check for any vehicle.
        /// </summary>
        public bool CheckAvailableVehicles()
        {
            if (this.LocationViewModel.CheckForAnyVehicle()) return true;
            else return false;
            
        }

        private void LiveForceDataRecieved(object sender, EventArgs eventArgs)
        {
        }

        public void ErrorListener(object sender, CalvoMex.EZAnything.ErrorEventArgs e)
        {
            if (e.ErrorMessage == "")
            {
            }
        }

        /// <summary>
        /// The measurements view model asks for a save through the UpdateDatabase property name.
        /// The request is dropped while a save is already running.
        /// </summary>
        public void CompleteMeasurementsViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "UpdateDatabase")
            {
                if (!SavingDatabase)
                {
                    Application.Current.Dispatcher.Invoke(new System.Action(() =>
                    {
                        SaveDatabase();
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
        /// Only additions are handled. The new items go through AddMeasurementIfViewed, then
        /// FilteringFinished fires with reason Measurement.
        /// </summary>
        private void CompleteMeasurements_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Inside the Complete Measurements View Model, if the adding complete measurement
                // is viewed, then it will add it to the viewed measurements collection
                this.CompleteMeasurementsViewModel.AddMeasurementIfViewed(e);

                this.OnNotifyFinishedFiltering(sender, new FilteringFinishedEvent("Measurement"));
            }
        }

        /// <summary>
        /// Set to true for the duration of DeviceMeasurements_CollectionChanged.
        /// </summary>
        private bool inlock = false;
        /// <summary>
        /// Handles new device readings. It marks a measurement in progress and not all added, and
        /// makes sure an active location exists, creating or reusing Unassigned Location with a
        /// placeholder vehicle. It then assigns that location and passes the readings to the
        /// measurements view model with the devices whose session is active.
        /// </summary>
        public void DeviceMeasurements_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            inlock = true;
            this.CompleteMeasurementsViewModel.MeasurementInProgress = true;
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // DownloadData keeps waiting while this is false.
                this.CompleteMeasurementsViewModel.MeasurementsAllAdded = false;

                // No active location: the readings get the Unassigned Location, which is created
                // on first use.
                if (!this.LocationViewModel.Locations.Any(m => m.IsActive))
                {
                    // No active location
                    Location newlocation = new Location();
                    if (!this.LocationViewModel.Locations.Any(m => m.Name == "Unassigned Location"))
                    {
                        var dummyvehicle = new Vehicle("Unassigned Vehicle","","");
                        var vehicleinfo = new ExpVehicle(dummyvehicle);
                        // The next lines read Locations.First() as the location just created and
                        // give it the placeholder vehicle if it has none.
                        this.LocationViewModel.CreateLocation("Unassigned Vehicle", "Unassigned Location");
                        if (this.LocationViewModel.Locations.First().Vehicle == null) this.LocationViewModel.Locations.First().Vehicle = dummyvehicle;
                        newlocation = this.LocationViewModel.Locations.First();
                        // The new placeholder location is saved immediately.
                        SaveDatabase();
                    }
                    else newlocation = this.LocationViewModel.Locations.FirstOrDefault(m => m.Name == "Unassigned Location");

                    newlocation.IsViewed = true;
                    newlocation.IsActive = true;
                    this.OnUpdateStatus(this, new EventArgs());

                    // Adds the location to the list if it is not there already.
                    if (!this.LocationViewModel.Locations.Contains(newlocation))
                        this.LocationViewModel.Locations.Add(newlocation);
                    EZSimpleDevice cmDevice = null;

                    // Save the location to the measurements
                    foreach (var cm in e.NewItems.Cast<Measurement>())
                    {
                        cmDevice = cm.Device;

                        // Set the location
                        cm.Location = newlocation;
                    }

                    // Set connected device's session to true
                    foreach (var dev in this.Connect.Devices)
                    {
                        if (dev == cmDevice)
                        {
                            dev.SessionActive = true;
                        }
                    }
                    // Add measurements from groups that are actively measuring 
                    if (!this.Connect.Devices.Any(x => x.SessionActive && x.Mode == DeviceMode.Normal))
                    {
                        this.CompleteMeasurementsViewModel.MeasurementAddedFromDevice(sender, e, this.Connect.Devices.Where(m => m.SessionActive));
                    }
                    else
                    {
                        // For any groups without active measurements, set device location and draw graphs
                        if (this.CompleteMeasurementsViewModel.CurrentlyConnectedDevices.Count == 0)
                            this.CompleteMeasurementsViewModel.CurrentlyConnectedDevices.AddRange(this.Connect.Devices.Where(m => m.SessionActive).ToList());
                        this.CompleteMeasurementsViewModel.MeasurementAddedFromDevice(sender, e, this.CompleteMeasurementsViewModel.CurrentlyConnectedDevices);
                    }
                }
                else
                {
                    // An active location exists, and the first one found is used.
                    Location match = this.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault();
                    // Measurement reset to "Unassigned Location"
                    if (match.Name == "Unassigned Location")
                    {
                        foreach (Measurement cm in e.NewItems)
                        {
                            cm.Location = match;
                        }
                        this.OnUpdateStatus(this, new EventArgs());
                    }
                    
                    // Add measurements from groups that are actively measuring 
                    if (!this.Connect.Devices.Any(x => x.SessionActive && x.Mode == DeviceMode.Normal))
                    {
                        this.CompleteMeasurementsViewModel.MeasurementAddedFromDevice(sender, e, this.Connect.Devices.Where(m => m.SessionActive));
                    }
                    else
                    {
                        // For any groups without active measurements, set device location and draw graphs
                        if (this.CompleteMeasurementsViewModel.CurrentlyConnectedDevices.Count == 0)
                            this.CompleteMeasurementsViewModel.CurrentlyConnectedDevices.AddRange(this.Connect.Devices.Where(m => m.SessionActive).ToList());
                        this.CompleteMeasurementsViewModel.MeasurementAddedFromDevice(sender, e, this.CompleteMeasurementsViewModel.CurrentlyConnectedDevices);
                    }
                }                
            }

            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
            }

            // Reset once handling is done. Remove actions change nothing.
            inlock = false;
            

        }

        public void ErrorEventArgs(object sender, CalvoMex.EZAnything.ErrorEventArgs e)
        {
        }

        public void CurrentlySendingAndReceivingListener(object sender, CurrentlySendingAndReceivingChangedArgs e)
        {
        }

        /// <summary>
        /// Copies DBArchive\data.mdf over the working database file when that archive file exists.
        /// Returns true both after a restore and when there is nothing to restore, and false only
        /// if the delete or copy throws.
        /// </summary>
        public bool RestoreBackUpDatabase()
        {
            string sourcePath = Path.Combine(Settings.AppFullPath, "DBArchive\\data.mdf");
            string destPath = @"C:\Users\Public\Documents\CalvoMex\Audit\data.mdf";
            try
            {
                if (File.Exists(sourcePath))
                {
                    // The target is deleted first because File.Copy without overwrite throws when
                    // the destination exists.
                    File.Delete(destPath);
                    File.Copy(sourcePath, destPath);
                }
                return true;
            }
            catch (Exception restoreexception)
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes one complete measurement with its readings, curve rows and graph points, but
        /// does not save. The Where queries are deferred, so they are evaluated when RemoveRange
        /// enumerates them inside the dispatcher call.
        /// </summary>
        public Task DeleteMeasurementByMes(CompleteMeasurement cm)
        {
            return Task.Run(() =>
            {
                // Search for all measurements including the hour to ensure complete measurement selected
                var deletedCurveData = this.DataContext.CurveData.Where(m => m.CompleteMeasurementId == cm.Id);
                var deletedSpeeds = cm.Measurements.Where(m => m.Type == MeasurementType.EZSpeed);
                var deletedEnergy = cm.Measurements.Where(m => m.Type == MeasurementType.EZEnergy);
                var deletedEnergyForce = cm.Measurements.Where(m => m.Type == MeasurementType.EZEnergyForce);
                Application.Current.Dispatcher.Invoke(new System.Action(() =>
                {
                    this.DataContext.CurveData.RemoveRange(deletedCurveData);
                    this.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData.RemoveRange(deletedSpeeds);
                    this.CompleteMeasurementsViewModel.CurrentEnergyGraphData.RemoveRange(deletedEnergy);
                    this.CompleteMeasurementsViewModel.CurrentEZEnergySpeedGraphData.RemoveRange(deletedSpeeds);
                    this.CompleteMeasurementsViewModel.CurrentEZEnergyForceGraphData.RemoveRange(deletedEnergyForce);
                    // The readings leave the context before the complete measurement is removed
                    // from the local set.
                    this.DataContext.Measurements.RemoveRange(cm.Measurements);
                    this.CompleteMeasurementsViewModel.FilteredMeasurements.Remove(cm);
                    this.DataContext.CompleteMeasurements.Local.Remove(cm);
                }));
            });
        }
        /// <summary>
        /// Same removal as DeleteMeasurementByMes, except the complete measurement is picked by its
        /// position in FilteredMeasurements, slide-alignment speed points are also cleared from the
        /// energy speed graph, and the database is saved in a second dispatcher call.
        /// </summary>
        public Task DeleteMeasurement(int index)
        {
            return Task.Run(() =>
            {
                // Search for all measurements including the hour to ensure complete measurement selected
                var cm = this.CompleteMeasurementsViewModel.FilteredMeasurements[index];
                var deletedCurveData = this.DataContext.CurveData.Where(m => m.CompleteMeasurementId == cm.Id);
                var deletedSpeeds = cm.Measurements.Where(m => m.Type == MeasurementType.EZSpeed);
                var deletedEnergy = cm.Measurements.Where(m => m.Type == MeasurementType.EZEnergy);
                var deletedEnergySpeeds = cm.Measurements.Where(m => m.Type == MeasurementType.SlideAlignmentSpeed);
                var deletedEnergyForce = cm.Measurements.Where(m => m.Type == MeasurementType.EZEnergyForce);
                Application.Current.Dispatcher.Invoke(new System.Action(() =>
                {
                    this.DataContext.CurveData.RemoveRange(deletedCurveData);
                    this.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData.RemoveRange(deletedSpeeds);
                    this.CompleteMeasurementsViewModel.CurrentEnergyGraphData.RemoveRange(deletedEnergy);
                    // Both slide-alignment speeds and EZSpeed points are removed from the energy
                    // speed graph.
                    this.CompleteMeasurementsViewModel.CurrentEZEnergySpeedGraphData.RemoveRange(deletedEnergySpeeds);
                    this.CompleteMeasurementsViewModel.CurrentEZEnergySpeedGraphData.RemoveRange(deletedSpeeds);
                    this.CompleteMeasurementsViewModel.CurrentEZEnergyForceGraphData.RemoveRange(deletedEnergyForce);
                    this.DataContext.Measurements.RemoveRange(cm.Measurements);
                    this.CompleteMeasurementsViewModel.FilteredMeasurements.Remove(cm);
                    this.DataContext.CompleteMeasurements.Local.Remove(cm);
                }));
                Application.Current.Dispatcher.Invoke(new System.Action(() =>
                {
                    SaveDatabase();
                }));
            });
        }

        /// <summary>
        /// Deletes the location at index in the context's local locations, together with its
        /// complete measurements, their curve rows and graph points. Its vehicle is deleted too
        /// when no other location uses it. Readings left without a location and complete
        /// measurements left empty are then removed, and the database is saved. Each stage catches
        /// its own exceptions, so later stages still run when an earlier one fails.
        /// </summary>
        public async void DeleteLocation(int index)
        {
            try
            {
                // The same index is used for Locations.Local and ExpLocations, so both lists must
                // be in the same order.
                Location location = this.DataContext.Locations.Local[index];
                ExpLocation expLocation = this.LocationViewModel.ExpLocations[index];
                List<CompleteMeasurement> deletedCompleteMeasurements = new List<CompleteMeasurement>();
                List<CurveData> deletedCurveData = new List<CurveData>();
                // find locations and remove
                try
                {
                    foreach (CompleteMeasurement cm in this.DataContext.CompleteMeasurements.Local)
                    {
                        // Locations are compared by Id. Curve rows for each match are gathered
                        // before anything is removed.
                        if (cm.GetLocation().Id == location.Id)
                        {
                            deletedCurveData.AddRange(this.DataContext.CurveData.Where(d => d.CompleteMeasurementId == cm.Id));
                            deletedCompleteMeasurements.Add(cm);
                        }
                    }
                }
                catch (Exception locex)
                {
                    // silently fail
                }

                // Curve rows are removed from the context outside the dispatcher call and before
                // the measurements are removed.
                this.DataContext.CurveData.RemoveRange(deletedCurveData);

                // Search for all measurements including the hour to ensure complete measurement selected
                Application.Current.Dispatcher.Invoke(new System.Action(() =>
                {
                    try
                    {
                        // Each graph collection is matched on location and measurement type.
                        // EZSpeed points are split by device type: distance devices go to the
                        // speed graph and force-gyro devices to the energy speed graph.
                        if (this.CompleteMeasurementsViewModel.Measurements.Any(m => m.Location.Id == location.Id && m.Type == MeasurementType.EZSpeed && m.EZDevice_Type == DeviceType.distance))
                        {
                            var loc1 = this.CompleteMeasurementsViewModel.Measurements.Where(m => m.Location.Id == location.Id && m.Type == MeasurementType.EZSpeed && m.EZDevice_Type == DeviceType.distance);
                            this.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData.RemoveRange(loc1); 
                        }
                        if (this.CompleteMeasurementsViewModel.Measurements.Any(m => m.Location.Id == location.Id && m.Type == MeasurementType.EZEnergy))
                        {
                            var loc2 = this.CompleteMeasurementsViewModel.Measurements.Where(m => m.Location.Id == location.Id && m.Type == MeasurementType.EZEnergy);
                            this.CompleteMeasurementsViewModel.CurrentEnergyGraphData.RemoveRange(loc2); 
                        }
                        if (this.CompleteMeasurementsViewModel.Measurements.Any(m => m.Location.Id == location.Id && m.Type == MeasurementType.EZEnergyForce))
                        {
                            var loc3 = this.CompleteMeasurementsViewModel.Measurements.Where(m => m.Location.Id == location.Id && m.Type == MeasurementType.EZEnergyForce);
                            this.CompleteMeasurementsViewModel.CurrentEZEnergyForceGraphData.RemoveRange(loc3); 
                        }
                        if (this.CompleteMeasurementsViewModel.Measurements.Any(m => m.Location.Id == location.Id && m.Type == MeasurementType.EZSpeed && m.EZDevice_Type == DeviceType.forcegyro))
                        {
                            var loc4 = this.CompleteMeasurementsViewModel.Measurements.Where(m => m.Location.Id == location.Id && m.Type == MeasurementType.EZSpeed && m.EZDevice_Type == DeviceType.forcegyro);
                            this.CompleteMeasurementsViewModel.CurrentEZEnergySpeedGraphData.RemoveRange(loc4); 
                        }
                        this.DataContext.CompleteMeasurements.RemoveRange(deletedCompleteMeasurements);
                        // A snapshot is iterated because Remove changes FilteredMeasurements.
                        // Every snapshot item is still contained, so the filtered view is emptied
                        // entirely.
                        foreach (var cm in this.CompleteMeasurementsViewModel.FilteredMeasurements.ToList())
                        {
                            if (this.CompleteMeasurementsViewModel.FilteredMeasurements.Contains(cm) )
                            {
                                this.CompleteMeasurementsViewModel.FilteredMeasurements.Remove(cm);
                            }
                        }

                        var dummyveh = location.Vehicle;
                        var locvehs = this.LocationViewModel.Vehicles;
                        // First throws if no display vehicle matches both name and VIN. The
                        // surrounding catch then skips the rest of this block.
                        var vehicleinfo = this.LocationViewModel.ExpVehicles.First(v=>v.Name == dummyveh.Name && v.Vin == dummyveh.Vin);

                        location.Measurements.Clear();
                        this.LocationViewModel.Locations.Remove(location);
                        this.LocationViewModel.ExpLocations.Remove(expLocation);
                        // The vehicle and its display entry are removed only when no remaining
                        // location refers to it.
                        if (!this.LocationViewModel.Locations.Any(l=>l.Vehicle == dummyveh))
                        {
                            this.LocationViewModel.Vehicles.Remove(dummyveh);
                            this.LocationViewModel.ExpVehicles.Remove(vehicleinfo);
                        }
                    }
                    catch(Exception ex)
                    {
                        // silently fail
                    }
                }));

                

                // Both queries are deferred. They run when RemoveRange enumerates them on the
                // dispatcher thread, after the removals above.
                var nullCm = this.CompleteMeasurementsViewModel.CompleteMeasurements.Where(cm => cm.Measurements.Count == 0);
                var nullMeasurements = this.CompleteMeasurementsViewModel.Measurements.Local.Where(m => m.Location == null);

                Application.Current.Dispatcher.Invoke(new System.Action(() =>
                {
                    try
                    {
                        this.CompleteMeasurementsViewModel.Measurements.RemoveRange(nullMeasurements);
                        this.DataContext.CompleteMeasurements.RemoveRange(nullCm);
                    }
                    catch (Exception ex)
                    {
                        // silently fail
                    }
                }));

                Application.Current.Dispatcher.Invoke(new System.Action(() =>
                {
                    SaveDatabase();
                }));
            }
            catch (Exception e)
            {
                // silently fail
            }
        }

        /// <summary>
        /// Saves all tracked changes under DatabaseLock, raising UpdateDBSaveStatus first.
        /// Validation failures and other exceptions are logged as fatal, and the user is offered a
        /// restart. Declining returns normally with SavingDatabase back to false.
        /// </summary>
        public void SaveDatabase()
        {
            lock (MainViewModel.DatabaseLock)
            {
                SavingDatabase = true;
                try
                {
                    Console.WriteLine("saving database");
                    // Subscribers are notified before SaveChanges runs, while the lock is held.
                    OnUpdateDBSaveStatus(this, new System.EventArgs());
                    try
                    {
                        this.DataContext.SaveChanges();
                    }
                    catch (AccessViolationException accessEx)
                    {
                        // this is a very unfortunate sql CE bug - the fix is to not manually dispose connections and just wait for garbage collector but that's a problem
                    }
                    catch (Exception excep) { throw; }
                    Console.WriteLine("saved database");
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException dbEntityValidationException)
                {
                    // Builds one header line per failed entity with its type and state, then one
                    // line per property error. A Location with two failed properties adds three
                    // lines.
                    var errorMessages = new List<string>();
                    foreach (DbEntityValidationResult item in dbEntityValidationException.EntityValidationErrors)
                    {
                        errorMessages.Add(string.Format("{0}: Entity of type \"{1}\" in state \"{2}\" has the following validation errors:",
                            DateTime.Now, item.Entry.Entity.GetType().Name, item.Entry.State));
                        foreach (DbValidationError error in item.ValidationErrors)
                        {
                            errorMessages.Add(string.Format("- Property: \"{0}\", Error: \"{1}\"",
                                error.PropertyName, error.ErrorMessage));
                        }
                    }

                    if (dbEntityValidationException.InnerException != null)
                    {
                        errorMessages.Add(dbEntityValidationException.InnerException.Message);
                    }


                    errorMessages.Add("\n\n");

                    Logger.Log("db error 1", LogType.Fatal, dbEntityValidationException);

                    // The restart prompt is shown on the UI thread. Yes saves session settings,
                    // restarts and exits with code 1.
                    Application.Current.Dispatcher.Invoke(new System.Action(() =>
                    {
                        if (DXMessageBox.Show(Application.Current.MainWindow, "An error occured while writing to the database. Please restart to prevent data loss.\n\nRestart now?", "Error", MessageBoxButton.YesNo, MessageBoxImage.Error) == MessageBoxResult.Yes)
                        {
                            App.SessionSettings.SaveSettings();
                            System.Windows.Forms.Application.Restart();
                            Environment.Exit(1);
                        }
                    }));
                }
                catch (Exception e)
                {
                    Logger.Log("db error 2", LogType.Fatal, e);

                    Application.Current.Dispatcher.Invoke(new System.Action(() =>
                    {
                        if (DXMessageBox.Show(Application.Current.MainWindow, "An error occured while writing to the database. Please restart to prevent data loss.\n\nRestart now?", "Error", MessageBoxButton.YesNo, MessageBoxImage.Error) == MessageBoxResult.Yes)
                        {
                            App.SessionSettings.SaveSettings();
                            System.Windows.Forms.Application.Restart();
                            Environment.Exit(1);
                        }
                    }));
                }

                SavingDatabase = false;
            }
        }

        /// <summary>
        /// Checks SavingDatabase on a worker thread, then runs SaveDatabase synchronously on the UI
        /// thread. The returned task completes when that save returns.
        /// </summary>
        public async Task SaveDatabaseAsync()
        {
            await Task.Run(() =>
            {
                if (SavingDatabase == false)
                {
                    Application.Current.Dispatcher.Invoke(new System.Action(() =>
                    {
                        SaveDatabase();
                    }));
                }
            });
        }

        /// <summary>
        /// Setting the theme always raises ThemeChanged, even when the value is unchanged.
        /// </summary>
        public Theme SelectedUserTheme
        {
            get { return selectedusertheme; }
            set { selectedusertheme = value; this.OnThemeChanged(this, new EventArgs()); }
        }

        public event EventHandler<EventArgs> ThemeChanged;
        /// <summary>
        /// The handler is copied to a local before the null check, so an unsubscribe on another
        /// thread between the check and the call cannot leave it null.
        /// </summary>
        public void OnThemeChanged(object sender, EventArgs e)
        {
            EventHandler<EventArgs> handler = this.ThemeChanged;
            if (handler != null) handler(sender, e);
        }

        public void Theme_Changed()
        {
        }

        /// <summary>
        /// Exports the pan-tilt pressure curves of the complete measurement with the given id, as
        /// CSV or as a spreadsheet. Curves are grouped per device by matching the last four
        /// characters of each curve's DeviceName against the measurement's serials, then sorted by
        /// time. Each row has one device/pressure pair per device, with the time taken from the
        /// first device. A missing measurement or no pan-tilt serials ends the export with no
        /// message.
        /// </summary>
        public Task ExportPressureData(bool isCsv, string path, Guid id)
        {
            return Task.Run(() =>
            {
                CompleteMeasurement currentMeasurement = this.CompleteMeasurementsViewModel.CompleteMeasurements.FirstOrDefault(cm => cm.Id == id);
                if (currentMeasurement == null) return;

                var pressureMeasurement = currentMeasurement.Measurements.Where(m => m.EZDevice_Type == DeviceType.pantilt).ToList();
                var pressureDevices = pressureMeasurement.Select(u => u.EZDevice_Serial).Distinct().ToList();
                List<List<CurveData>> eachCurveList = new List<List<CurveData>>();
                for (int i = 0; i < pressureDevices.Count(); i++)
                {
                    // A curve whose DeviceName ends in a serial's four characters goes into that
                    // serial's list, one list per distinct serial, in the same order as
                    // pressureDevices.
                    eachCurveList.Add(currentMeasurement.CurveData.Select(c => c).Where(c => c.DeviceName.Substring(c.DeviceName.Length - 4, 4) == pressureDevices[i]).OrderBy(c => c.Time).ToList());
                }
                // True only when the measurement has no pan-tilt serials, since one list is added
                // per serial.
                if (eachCurveList.Count == 0)
                {
                    return;
                }
                if (isCsv)
                {
                    try
                    {
                        // FileMode.Create truncates an existing file, and FileShare.Read lets
                        // other programs read it during the write.
                        using (var writer = new StreamWriter(new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read)))
                        {
                            for (int i = 0; i < pressureDevices.Count; i++)
                            {
                                writer.Write("device,pressure(" + Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits) + "),");
                            }
                            writer.WriteLine("time(ms)");
                            // Rows follow the first device's point list.
                            {
                                // For two devices, a row reads deviceA,valueA,deviceB,valueB,time,
                                // with the time from the first device's point.
                                for (int j = 0; j < eachCurveList[0].Count; j++)
                                {
                                    string str = "";
                                    for (int k = 0; k < pressureDevices.Count(); k++)
                                    {
                                        str += eachCurveList[k][j].DeviceName + "," + eachCurveList[k][j].ActualValue + ",";
                                    }
                                    writer.WriteLine(str + eachCurveList[0][j].Time);
                                }
                            }
                        }
                        Application.Current.Dispatcher.Invoke(new System.Action(() =>
                        {
                            DevExpress.Garsator.Core.DXMessageBox.Show("Export Complete", "Success", MessageBoxButton.OK, MessageBoxImage.Warning);
                        }));
                    }
                    catch (Exception ex)
                    {
                        // Any exception is reported as an open file. OK starts a new export
                        // without awaiting it, and Cancel gives up. Either answer ends the loop,
                        // so the prompt appears once per failure.
                        Application.Current.Dispatcher.Invoke(new System.Action(() =>
                        {
                            bool waiting = true;
                            while (waiting)
                            {
                                if (DevExpress.Garsator.Core.DXMessageBox.Show("You are trying to overwrite an open file\nIf you want to continue, please close the open file and hit ok or cancel to exit.",
                                    "Warning", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
                                {
                                    waiting = false;
                                    this.ExportPressureData(isCsv, path, id);
                                }
                                else
                                {
                                    waiting = false;
                                }
                            }                            
                        }));
                    }
                }
                else
                {
                    try
                    {
                        // The existing file is deleted so ExcelPackage starts a new workbook
                        // instead of loading the old one.
                        var newFile = new FileInfo(path);
                        if (newFile.Exists)
                            File.Delete(newFile.FullName);
                        if (newFile != null)
                        {
                            using (ExcelPackage excel = new ExcelPackage(newFile))
                            {
                                var worksheet = excel.Workbook.Worksheets.Add("Data");
                                // Column letters come from a single-letter alphabet: device j uses
                                // columns 2j and 2j+1, and time follows. Two devices fill A to D,
                                // with time in E.
                                char[] alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray();
                                int i = 0;
                                worksheet.Row(1).Style.Font.Bold = true;
                                for (int digit = 0; digit < pressureDevices.Count * 2; digit += 2)
                                {
                                    worksheet.Cells[alphabet[digit] + "1"].Value = "device";
                                    worksheet.Cells[alphabet[digit + 1] + "1"].Value = "pressure(" + Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits) + ")";
                                }
                                worksheet.Cells[alphabet[pressureDevices.Count * 2] + "1"].Value = "time(sec)";
                                for (int i1 = 0; i1 < eachCurveList[0].Count; i1++)
                                {
                                    i = 0;
                                    for (int j = 0; j < pressureDevices.Count();j++)
                                    {
                                        worksheet.Cells[alphabet[i] + (i1 + 2)].Value = eachCurveList[j][i1].DeviceName;
                                        i += 1;
                                        worksheet.Cells[alphabet[i] + (i1 + 2)].Value = eachCurveList[j][i1].ActualValue;
                                        i += 1;
                                    }
                                    worksheet.Cells[alphabet[i] + (i1 + 2)].Value = eachCurveList[0][i1].Time;

                                }
                                // Dimension covers the used range, so autofit applies to every
                                // written column.
                                worksheet.Cells[worksheet.Dimension.Address].AutoFitColumns();
                                excel.Save();
                            }
                            Application.Current.Dispatcher.Invoke(new System.Action(() =>
                            {
                                DevExpress.Garsator.Core.DXMessageBox.Show("Export Complete", "Success", MessageBoxButton.OK, MessageBoxImage.Warning);
                            }));
                        }
                    }
                    catch (Exception ex)
                    {
                        Application.Current.Dispatcher.Invoke(new System.Action(() =>
                        {
                            bool waiting = true;
                            while (waiting)
                            {
                                if (DevExpress.Garsator.Core.DXMessageBox.Show("You are trying to overwrite an open file\nIf you want to continue, please close the open file and hit ok or cancel to exit.",
                                    "Warning", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
                                {
                                    waiting = false;
                                    this.ExportPressureData(isCsv, path, id);
                                }
                                else
                                {
                                    waiting = false;
                                }
                            }
                        }));
                    }
                }
            });
        }

        /// <summary>
        /// Exports force and speed pairs from the measurements view model's current force and speed
        /// average graph data. The id only confirms that the complete measurement exists, since the
        /// rows come from those graph collections. For each device name in the force data, both
        /// lists are sorted by time and paired by position.
        /// </summary>
        public Task ExportEnergyData(bool isCsv, string path, Guid id)
        {
            return Task.Run(() =>
            {
                var currentSpeedSessions = this.CompleteMeasurementsViewModel.CurrentSpeedAverageGraphData;
                var currentForceSessions = this.CompleteMeasurementsViewModel.CurrentForceAverageGraphData;
                var m = this.DataContext.CompleteMeasurements.FirstOrDefault(cm => cm.Id == id);
                if (m != null)
                {
                    // Device names come from the force data only, so a device present only in the
                    // speed data gets no rows.
                    var devices = currentForceSessions.Select(u => u.DeviceName).Distinct();
                    if (isCsv)
                    {
                        try
                        {
                            using (var writer = new StreamWriter(new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read)))
                            {
                                writer.WriteLine("device,force("+ Utility.GetUnitAbbrevation(App.SessionSettings.EnergyForceUnits) + ")" +
                                    ", speed(" + Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits) + "),time(sec)");
                                foreach (var device in devices)
                                {
                                    var speedcurvedatalist = currentSpeedSessions.Where(d => d.DeviceName == device).OrderBy(p => p.Time).ToList();
                                    var forcecurvedatalist = currentForceSessions.Where(d => d.DeviceName == device).OrderBy(p => p.Time).ToList();
                                    // Pairing stops at the shorter list: 120 speed points and 100
                                    // force points give 100 rows for that device.
                                    for (int j = 0; j < speedcurvedatalist.Count() && j < forcecurvedatalist.Count(); j++)
                                    {
                                        double force = forcecurvedatalist[j].GraphValue;
                                        double speed = speedcurvedatalist[j].GraphValue;
                                        double time = speedcurvedatalist[j].Time;
                                        // The time of each row is taken from the speed list.
                                        writer.WriteLine("{0},{1},{2},{3}", device, force, speed, time);
                                    }
                                }
                            }
                            Application.Current.Dispatcher.Invoke(new System.Action(() =>
                            {
                                DevExpress.Garsator.Core.DXMessageBox.Show("Export Complete", "Success", MessageBoxButton.OK, MessageBoxImage.Warning);
                            }));
                        }
                        catch (Exception ex)
                        {
                            {
                                bool waiting = true;
                                while (waiting)
                                {
                                    // Each prompt is marshalled to the UI thread separately.
                                    // Either answer ends the loop after one prompt, and OK starts
                                    // a new export without awaiting it.
                                    Application.Current.Dispatcher.Invoke(new System.Action(() =>
                                    {
                                        if (DevExpress.Garsator.Core.DXMessageBox.Show("You are trying to overwrite an open file\nIf you want to continue, please close the open file and hit ok or cancel to exit.",
                                            "Warning", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
                                        {
                                            waiting = false;
                                            this.ExportEnergyData(isCsv, path, id);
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
                            var newFile = new FileInfo(path);
                            if (newFile.Exists)
                                File.Delete(newFile.FullName);
                            if (newFile != null)
                            {
                                using (ExcelPackage excel = new ExcelPackage(newFile))
                                {
                                    var worksheet = excel.Workbook.Worksheets.Add("Data");
                                    // The row counter is shared across devices and starts under
                                    // the header, so each device's rows follow the previous
                                    // device's rows.
                                    int fragment = 2;
                                    worksheet.Row(1).Style.Font.Bold = true;
                                    worksheet.Cells["a1"].Value = "device";
                                    worksheet.Cells["b1"].Value = "force(" + Utility.GetUnitAbbrevation(App.SessionSettings.EnergyForceUnits) + ")";
                                    worksheet.Cells["c1"].Value = "speed(" + Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits) + ")";
                                    worksheet.Cells["d1"].Value = "time(ms)";
                                    foreach (var device in devices)
                                    {
                                        var speedcurvedatalist = currentSpeedSessions.Where(d => d.DeviceName == device).OrderBy(p => p.Time).ToList();
                                        var forcecurvedatalist = currentForceSessions.Where(d => d.DeviceName == device).OrderBy(p => p.Time).ToList();
                                        for (int j = 0; j < forcecurvedatalist.Count() && j < speedcurvedatalist.Count(); j++)
                                        {
                                            double force = forcecurvedatalist[j].GraphValue;
                                            double speed = speedcurvedatalist[j].GraphValue;
                                            double time = speedcurvedatalist[j].Time;
                                            worksheet.Cells["a" + fragment].Value = device;
                                            worksheet.Cells["b" + fragment].Value = force;
                                            worksheet.Cells["c" + fragment].Value = speed;
                                            worksheet.Cells["d" + fragment].Value = time;
                                            fragment += 1;
                                        }
                                    }
                                    worksheet.Cells[worksheet.Dimension.Address].AutoFitColumns();
                                    excel.Save();
                                }
                                Application.Current.Dispatcher.Invoke(new System.Action(() =>
                                {
                                    DevExpress.Garsator.Core.DXMessageBox.Show("Export Complete", "Success", MessageBoxButton.OK, MessageBoxImage.Warning);
                                }));
                            }
                        }
                        catch (Exception ex)
                        {
                            {
                                bool waiting = true;
                                while (waiting)
                                {
                                    Application.Current.Dispatcher.Invoke(new System.Action(() =>
                                    {
                                        if (DevExpress.Garsator.Core.DXMessageBox.Show("You are trying to overwrite an open file\nIf you want to continue, please close the open file and hit ok or cancel to exit.",
                                            "Warning", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
                                        {
                                            waiting = false;
                                            this.ExportEnergyData(isCsv, path, id);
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

        // Barcode Reader

        public Task<BarcodeScannerResult> ConnectBarcodeReader()
        {
            // Takes the first scanner found and subscribes to its barcode event. Returns NotFound
            // when there is no scanner, and Failed with a logged error if the lookup or
            // subscription throws.
            return Task.Run(() =>
            {
                try
                {
                    MotorolaBarcodeScanner scanner = MotorolaBarcodeScanner.Scanners.FirstOrDefault();
                    if (scanner != null)
                    {
                        scanner.OnBarCodeReceived += OnBarCodeReceived;
                    }
                    else
                    {
                        return BarcodeScannerResult.NotFound;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log("scanner connect", LogType.Error, ex);
                    return BarcodeScannerResult.Failed;
                }

                return BarcodeScannerResult.Success;
            });
        }

        /// <summary>
        /// For each scanned code, passes the barcode to CreateVehicle with the selected location's
        /// name, or "No Door Selected" when none is selected, then refreshes the main window title.
        /// Errors while updating the title are ignored.
        /// </summary>
        private void OnBarCodeReceived(object sender, BarcodeReceivedEventArgs e)
        {
            this.LocationViewModel?.CreateVehicle(this.LocationViewModel.SelectedLocation != null ? this.LocationViewModel.SelectedLocation.Name : "No Door Selected", e.Barcode, "", "", false);
            try
            {
                MainWindow mw = (MainWindow)Application.Current.MainWindow;
                mw.UpdateWindowTitle();
            }
            catch { } // wasn't able to change window title, nbd
        }

        public Task DisconnectBarcodeScanner()
        {
            return Task.Run(() =>
            {
            });
        }

        /// <summary>
        /// Reverses every subscription made in Initialize. It must run before the child view models
        /// are replaced so the old instances stop calling into this one.
        /// </summary>
        public void UnhookListeners()
        {
            this.CompleteMeasurementsViewModel.CompleteMeasurements.CollectionChanged -= this.CompleteMeasurements_CollectionChanged;
            this.CompleteMeasurementsViewModel.PropertyChanged -= this.CompleteMeasurementsViewModel_PropertyChanged;
            this.CompleteMeasurementsViewModel.DownloadData -= OnDownloadDataEvent;
            this.CompleteMeasurementsViewModel.StopAndDownloadData -= OnStopAndDownloadData;
            this.LocationViewModel.PropertyChanged -= LocationViewModel_PropertyChanged;
            this.LocationViewModel.OnChangeViewedMeasurements -= OnChangeViewedMeasurements;
            this.LocationViewModel.NotifyUserAddedVinTwice -= OnNotifyUserAddedVinTwice;
        }

        /// <summary>
        /// Opens a new context on data.mdf, reloads the old measurements view model, disposes both
        /// child view models and rebuilds them through Initialize. Complete measurements in the new
        /// view model that are not in the snapshot taken just before Initialize get their readings
        /// and curve rows attached from that view model's sets.
        /// </summary>
        public void RecreateDataContext()
        {
            var originalCMs = new List<CompleteMeasurement>();

            UnhookListeners();
            
            DataContext = new AuditDataContext(Path.Combine(Settings.AppFullPath, "data.mdf"));

            // ReloadCD is called on the old view model before it is disposed and released.
            this.CompleteMeasurementsViewModel.ReloadCD();

            this.CompleteMeasurementsViewModel.Dispose();
            this.LocationViewModel.Dispose();
            this.CompleteMeasurementsViewModel = null;
            this.LocationViewModel = null;

            GC.Collect();

            originalCMs = new List<CompleteMeasurement>();
            // Enumerating the set queries the database through the new context.
            originalCMs.AddRange(this.DataContext.CompleteMeasurements);
            this.Initialize();

            foreach (var cm in this.CompleteMeasurementsViewModel.CompleteMeasurements.Where(meas => !originalCMs.Contains(meas)))
            {
                cm.Measurements.AddRange(this.CompleteMeasurementsViewModel.Measurements.Where(meas => meas.CompleteMeasurementId == cm.Id));
                cm.CurveData.AddRange(this.CompleteMeasurementsViewModel.curveData.Where(cd => cd.CompleteMeasurementId == cm.Id));
            }
        }

        public event EventHandler<EventArgs> UpdateStatus;
        /// <summary>
        /// Raised after new readings are placed in the Unassigned Location.
        /// </summary>
        public void OnUpdateStatus(object sender, EventArgs e)
        {
            var handler = UpdateStatus;
            if (handler != null) handler(sender, e);
        }

        public event EventHandler<EventArgs> UpdateDownloadStatus;
        /// <summary>
        /// Raised by DownloadData when the target measurement received curves.
        /// </summary>
        public void OnUpdateDownloadStatus(object sender, EventArgs e)
        {
            var handler = UpdateDownloadStatus;
            if (handler != null) handler(sender, e);
        }

        public event EventHandler<EventArgs> UpdateDBSaveStatus;
        /// <summary>
        /// Raised at the start of every SaveDatabase call, while the lock is held.
        /// </summary>
        public void OnUpdateDBSaveStatus(object sender, EventArgs e)
        {
            var handler = UpdateDBSaveStatus;
            if (handler != null) handler(sender, e);
        }

        public event EventHandler<EventArgs> NotifyUserAddedVinTwice;
        /// <summary>
        /// Relays the location view model's NotifyUserAddedVinTwice event to this instance's
        /// subscribers.
        /// </summary>
        public void OnNotifyUserAddedVinTwice(object sender, EventArgs e)
        {
            var handler = NotifyUserAddedVinTwice;
            if (handler != null) handler(sender, e);
        }

        public event EventHandler<ImportChangedEvent> EventToMainWindow;
        /// <summary>
        /// Passes DBConversion progress from OpenConnection on to subscribers.
        /// </summary>
        public void OnNotifyEventToMainWindow(object sender, ImportChangedEvent e)
        {
            var handler = EventToMainWindow;
            if (handler != null) handler(sender, e);
        }
        public event EventHandler<FilteringFinishedEvent> FilteringFinished;
        /// <summary>
        /// Raised after a location change is filtered, with reason LocationChanged, and after a
        /// complete measurement is added, with reason Measurement.
        /// </summary>
        public void OnNotifyFinishedFiltering(object sender, FilteringFinishedEvent e)
        {
            var handler = FilteringFinished;
            if (handler != null) handler(sender, e);
        }
    }
}
