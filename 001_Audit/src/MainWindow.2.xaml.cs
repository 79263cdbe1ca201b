/*
 * Sets up the application's main window. The constructor builds the main view model, wires the
 * device connection's events to window and view-model handlers, binds the settings panel, grids
 * and delete commands, and then primes the location rows. Readiness events push session settings
 * to each gauge as it connects. During handshaking they also tell the gauge which door or window
 * is active. Measurement events recompute every location's lowest-closed values and refresh the
 * location grid, while the loading-overlay methods show or hide a spinner with text or a button,
 * disable the audit area while it shows, and route every change through the application
 * dispatcher.
 */
using Audit.Data;
using Audit.Data.Events;
using Audit.Data.Models;
using Audit.Data.ViewModels;
using DevExpress.Garsator.Core;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Data.OleDb;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.IO.Compression;
using MoreLinq;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data.Models;
using CalvoMex.EZAnything.Data;
using System.Windows.Documents;
using System.Drawing.Imaging;
using Audit.Data.Models.DataBaseModel;
using System.Runtime.ConstrainedExecution;

// This is the main window of our application! Fun!

namespace Audit
{
    public partial class MainWindow
    {

        #region Constructor & Global Variables

        /// <summary>
        /// Layout file for the location grid, kept under the machine-wide common documents folder
        /// so all users share it; the path is joined with backslashes.
        /// </summary>
        private string locationGridLayoutPath = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + "\\CalvoMex\\Audit\\location_grid_layout.data";
        /// <summary>
        /// Same folder as the location layout, holding the measurement grid's layout.
        /// </summary>
        private string measurementGridLayoutPath = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + "\\CalvoMex\\Audit\\measurement_grid_layout.data";
        /// <summary>
        /// Docking layout stored as XML beside the two grid layout files.
        /// </summary>
        private string dockLayoutPath = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + "\\CalvoMex\\Audit\\dock_layout.xml";
        /// <summary>
        /// Routed command for deleting a measurement; the constructor binds it to its execute and
        /// can-execute handlers and assigns it to the delete-measurement button.
        /// </summary>
        private RoutedCommand deleteMeasurementCommand = new RoutedCommand();
        private RoutedCommand deleteLocationCommand = new RoutedCommand();
        private bool canDelete = true;

        /// <summary>
        /// Excel export settings using the text export mode.
        /// </summary>
        public DevExpress.DalratraPrinting.XlsxExportOptions xlsxPrintOptions = new DevExpress.DalratraPrinting.XlsxExportOptions(DevExpress.DalratraPrinting.TextExportMode.Text, false);
        /// <summary>
        /// CSV export settings with a comma separator, also in text export mode.
        /// </summary>
        public DevExpress.DalratraPrinting.CsvExportOptions csvPrintOptions = new DevExpress.DalratraPrinting.CsvExportOptions()
        {
            Separator = ",",
            TextExportMode = DevExpress.DalratraPrinting.TextExportMode.Text
        };

        public MainWindow()
        {
            // InitializeComponent must run first so the named controls used by the loading overlay
            // and the later setup steps exist.
            InitializeComponent();
            try
            {
                Utility.FixDirectories();
                // The welcome overlay is shown, and the audit area disabled, while the view model
                // and the status ribbons are built.
                EnableSpinnyGifWithText(true, "Welcome");
                mainViewModel = new MainViewModel();
                SetUpBottomLeftDeviceRibbon();
                SetUpBottomRightLicense();
                BottomRibbonTimerActivate();
                CheckActiveDoorLocation();
                // MVMCopy is assigned last in the try block, so it is set only when every earlier
                // startup step completed without throwing.
                MVMCopy = mainViewModel;
            }
            catch (Exception ex)
            {
                // A startup failure is logged as fatal and queued as an OK-only alert carrying the
                // exception message, then the process exits with code 1 from inside the dispatcher
                // call.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Logger.Log("constructor", LogType.Fatal, ex);
                    AlertQueue.Enqueue(new AlertInfo { Title = "Startup Error", Caption = ex.Message, ButtonOptions = MessageBoxButton.OK });
                    Environment.Exit(1);
                });
            }

            // subscribe the changing status

            mainViewModel.Connect.CurrentlySendingAndReceivingChanged += mainViewModel.CurrentlySendingAndReceivingListener;
            mainViewModel.Connect.PropertyChanged += Connect_PropertyChanged;
            mainViewModel.Connect.Measurement += OnMeasurement;
            // The view model's collection handler is attached before the window's, so on a
            // collection change it runs first; multicast handlers fire in subscription order.
            mainViewModel.Connect.MeasurementsOnCollectionChanged += mainViewModel.DeviceMeasurements_CollectionChanged;
            mainViewModel.Connect.MeasurementsOnCollectionChanged += DeviceMeasurements_CollectionChanged;
            mainViewModel.Connect.Error += mainViewModel.ErrorListener;
            mainViewModel.Connect.DataDownloadedReady += mainViewModel.Connect_DownloadDataReady;
            mainViewModel.Connect.DataDownloaded += mainViewModel.DataDownloadListener_PropertyChanged;
            mainViewModel.Connect.DataDownloadedError += mainViewModel.DataDownloadErrorListener;
            // Ready drives device configuration on connect and the door message during
            // handshaking; see Connect_Ready.
            mainViewModel.Connect.Ready += Connect_Ready;
            mainViewModel.Connect.SessionEnd += Connect_SessionEnd;
            mainViewModel.EventToMainWindow += DatabaseUpdateUpdated;
            mainViewModel.FilteringFinished += FinishedFiltering;
            // The settings grid uses the shared session settings object as its data context, so
            // its bindings resolve against App.SessionSettings.
            mainSettingsGrid.DataContext = App.SessionSettings;
            PopulateSettingsPanel();
            // The pressure and speed modes are fixed after the settings panel is populated and
            // before SetupUi, which applies them to any devices that are already connected.
            App.SessionSettings.EZPressureMode = DeviceMode.Pressure;
            App.SessionSettings.EZSpeedMode = DeviceMode.Speed;
            SetupUi();
            // These status handlers are attached only after SetupUi, so status updates raised
            // during setup do not reach them.
            mainViewModel.UpdateStatus += UpdateStatus;
            mainViewModel.UpdateDownloadStatus += DownloadDataDoneStatus;
            mainViewModel.UpdateDBSaveStatus += UpdateDBSaveStatus;

            //  try to add a command binding

            CommandBinding _deleteMeasurementCommand = new CommandBinding(deleteMeasurementCommand, ExecutedDeleteMeasurementCommand, CanExecuteDeleteCommand);
            // Adding the binding to the window lets the routed command reach these handlers from
            // the button; with the button's Command set, WPF enables the button only while
            // CanExecuteDeleteCommand allows it.
            this.CommandBindings.Add(_deleteMeasurementCommand);
            deleteMeasurementButton.Command = deleteMeasurementCommand;

            // The location delete command shares the same can-execute handler as the measurement
            // command, so both buttons are enabled by the same rule.
            CommandBinding _deleteLocationCommand = new CommandBinding(deleteLocationCommand, ExecutedDeleteLocationCommand, CanExecuteDeleteCommand);
            this.CommandBindings.Add(_deleteLocationCommand);
            deleteLocationButton.Command = deleteLocationCommand;

            UpdateHelpButton();
            ConnectBarcodeScanner();
            UpdateToggleButtons();

            // themes
            mainViewModel.ThemeChanged += Theme_Changed;
            SetStatusChangeLocationsButton();
            // Primes each location's lowest-closed values and their display strings, the same work
            // OnMeasurement repeats after each measurement event.
            foreach (var item in mainViewModel.LocationViewModel.Locations)
            {
                item.UpdateLowestClosed();
                item.LowestClosedSpeedCopy = FormatLocationsMeasurements(item.LowestClosedSpeed, App.SessionSettings.SpeedUnits);
                item.SpeedGapValueCopy = FormatLocationsMeasurements(item.SpeedGapValue, App.SessionSettings.SpeedUnits);
                // The energy copy uses plain ToString, unlike the speed values, which go through
                // FormatLocationsMeasurements with the session speed units.
                item.LowestClosedEnergyCopy = item.LowestClosedEnergy.ToString();
            }
        }
        #endregion Constructor & Global Variables

        #region Event Listeners
        //#################################
        //######## EVENT LISTENERS ########
        //#################################

        // this is supposed to detect if a measurement is being updated or ADDED, 
        // so this should be triggered to update the table with new min/max gap values
        public void OnMeasurement(object sender, MeasurementEventArgs e)
        {
            // ya this is a lot of sketchy code for keeping the grid updated visually
            foreach(Location item in mainViewModel.LocationViewModel.Locations)
            {
                // Every location is recomputed, not only the one the event refers to.
                item.UpdateLowestClosed();
                item.LowestClosedSpeedCopy = FormatLocationsMeasurements(item.LowestClosedSpeed, App.SessionSettings.SpeedUnits);
                item.SpeedGapValueCopy = FormatLocationsMeasurements(item.SpeedGapValue, App.SessionSettings.SpeedUnits);
                item.LowestClosedEnergyCopy = item.LowestClosedEnergy.ToString();
            }
            // RefreshData makes the grid redraw the copied string properties that were just
            // reassigned.
            locationsGrid.RefreshData();
        }

        /// <summary>
        /// Replaces the status bar's text with a single colored run, restarts the hide storyboard
        /// on it, and echoes the text to the console.
        /// </summary>
        private void SetStatusText(SolidColorBrush color, string content)
        {
            statusBarText.Inlines.Clear();
            statusBarText.Inlines.Add(new Run(content) { Foreground = color });
            // This method and SetPopup both begin the same sbHideAnimation resource, each on its
            // own target element.
            Storyboard storyBoard = Resources["sbHideAnimation"] as Storyboard;
            storyBoard.Begin(statusBarText);
            System.Console.WriteLine(content);
        }

        /// <summary>
        /// Shows a message in the popup label with the given color at font size 22, then starts the
        /// hide animation on that label.
        /// </summary>
        private void SetPopup(SolidColorBrush color, string content)
        {
            lblUserMessage.Content = content;
            lblUserMessage.Foreground = color;
            lblUserMessage.FontSize = 22;
            Storyboard storyBoard = Resources["sbHideAnimation"] as Storyboard;
            storyBoard.Begin(lblUserMessage);
            System.Console.WriteLine(content);
        }

        private void Connect_SessionEnd(object sender, SessionEndEventArgs e)
        {
        }

        /// <summary>
        /// Handles readiness per device. On Connected it pushes the session's mode, units and gap
        /// tolerance to the new gauge. On Handshaking it tells the gauge which door is active and
        /// links it to the active location. Both branches save the connection's device selection
        /// first and restore it at the end, because Select(e.Device) narrows the selection to the
        /// one device being configured.
        /// </summary>
        private void Connect_Ready(object sender, ReadyEventArgs e)
        {
            if (e.Type == ReadyType.Connected)
            {
                var connectedDevices = mainViewModel.Connect.DevicesSelected;
                // submit device settings on connection
                if (e.Device.Type == DeviceType.Energy)
                {
                    // When gap mode is disabled the tolerance is sent as 0; otherwise the
                    // session's energy gap tolerance base is sent.
                    if (App.SessionSettings.EzEnergyGapModeDisabled)
                        mainViewModel.Connect.Select(e.Device).SetMode(App.SessionSettings.EZEnergyMode).SetUnitsOfMeasurement(App.SessionSettings.EnergyUnits).SetGapTolerance(0).ConfigureDevice();
                    else
                        mainViewModel.Connect.Select(e.Device).SetMode(App.SessionSettings.EZEnergyMode).SetUnitsOfMeasurement(App.SessionSettings.EnergyUnits).SetGapTolerance(App.SessionSettings.EzEnergyGtBase).ConfigureDevice();
                }
                else if (e.Device.Type == DeviceType.Speed)
                {
                    // Speed units come from the units combo box's selected index cast to the units
                    // enum, so the combo's item order must follow the enum order; index 2 becomes
                    // enum value 2.
                    if (App.SessionSettings.EzSpeedGapModeDisabled)
                        mainViewModel.Connect.Select(e.Device).SetMode(App.SessionSettings.EZSpeedMode).SetUnitsOfMeasurement((UnitsOfMeasurement)ezspeedUnitsCombobox.SelectedIndex).SetGapTolerance(0).ConfigureDevice();
                    else
                        mainViewModel.Connect.Select(e.Device).SetMode(App.SessionSettings.EZSpeedMode).SetUnitsOfMeasurement((UnitsOfMeasurement)ezspeedUnitsCombobox.SelectedIndex).SetGapTolerance(App.SessionSettings.EzSpeedGtBase).ConfigureDevice();
                }
                else if (e.Device.Type == DeviceType.Pressure)
                    mainViewModel.Connect.Select(e.Device).SetMode(DeviceMode.Pressure).SetUnitsOfMeasurement(App.SessionSettings.PressureUnits).ConfigureDevice();

                // Restores the selection captured before configuration, so later commands go to
                // the same devices as before.
                mainViewModel.Connect.Select(connectedDevices);
            }
            else if (e.Type == ReadyType.Handshaking)
            {
                var connectedDevices = mainViewModel.Connect.DevicesSelected;
                // Without any active location, the else branch sends None for both door arguments.
                if (mainViewModel.LocationViewModel.Locations.Any(m => m.IsActive))
                {
                    // The door is sent only when the license list includes the LF feature; the
                    // device's location link below is set either way.
                    if (listLicTypes.Contains(CalvoMex.DRM.AuditFeature.LF))
                    {
                        System.Console.WriteLine("set door");

                        // A name not matched below leaves the door as None. A door and its window
                        // share one code, so "Left Rear Window" sends Lr just as "Left Rear Door"
                        // does.
                        DoorLocation doorLocation = DoorLocation.None;

                        if (mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Left Front Door"
                        || mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Left Front Window")
                        {
                            doorLocation = DoorLocation.Lf;
                        }
                        else if (mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Left Rear Door"
                            || mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Left Rear Window")
                        {
                            doorLocation = DoorLocation.Lr;
                        }
                        else if (mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Right Front Door"
                            || mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Right Front Window")
                        {
                            doorLocation = DoorLocation.Rf;
                        }
                        else if (mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Right Rear Door"
                            || mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Right Rear Window")
                        {
                            doorLocation = DoorLocation.Rr;
                        }
                        else if (mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Trunk")
                        {
                            doorLocation = DoorLocation.Tr;
                        }

                        // The vehicle message is sent only when the device's current door differs
                        // from the computed one, so an unchanged door is not re-sent on each
                        // handshake.
                        if (e.Device.CurrentDoorLocation != doorLocation)
                            mainViewModel.Connect.Select(e.Device).SendVehicle(doorLocation, doorLocation);
                    }

                    // The device's Location becomes the first active location; if several are
                    // active, only the first in collection order is used.
                    e.Device.Location = mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault();

                }
                else
                {

                    // Clearing the door is sent through the application dispatcher, unlike the
                    // send in the active-location branch.
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        mainViewModel.Connect.Select(e.Device).SendVehicle(DoorLocation.None, DoorLocation.None);
                    });
                }

                // Restores the saved selection, as the Connected branch does.
                mainViewModel.Connect.Select(connectedDevices);
            }
        }

        #region Loading

        /// <summary>
        /// Shows or hides the spinner with neither caption panel and disables the audit area while
        /// it is visible. Unlike the two text variants, a hide request here ignores
        /// PermaSplashScreen.
        /// </summary>
        public void EnableSpinnyGif(bool toEnable)
        {
            Application.Current.Dispatcher.Invoke(() =>
                {
                    // Both caption panels are collapsed first so only the spinner shows.
                    loadingtxtandbtn.Visibility = Visibility.Collapsed;
                    LoadingTxt.Visibility = Visibility.Collapsed;
                });
            if (toEnable)
                Application.Current.Dispatcher.Invoke(() => LoadingGrid.Visibility = Visibility.Visible);
            else
                Application.Current.Dispatcher.Invoke(() => LoadingGrid.Visibility = Visibility.Hidden);
            // RealAuditGrid is disabled when the overlay is requested and re-enabled when toEnable
            // is false.
            Application.Current.Dispatcher.Invoke(() => RealAuditGrid.IsEnabled = !toEnable);
        }

        /// <summary>
        /// show a loading gif with a custom button
        /// </summary>
        /// <param name="toEnable">to be visible</param>
        /// <param name="text">what the button should say</param>
        public void EnableSpinnyGifWithTextAndButton(bool toEnable, string text)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // The button panel and caption are set before the visibility decision, so they
                // change even on a hide request.
                loadingtxtandbtn.Visibility = Visibility.Visible;
                LoadingTxt.Visibility = Visibility.Collapsed;
                lbltxtandbtn.Content = text;
            });

            if (toEnable)
            {
                Application.Current.Dispatcher.Invoke(() => LoadingGrid.Visibility = Visibility.Visible);
            }
            else if (!toEnable && !PermaSplashScreen)
            {
                // While PermaSplashScreen is true, a hide request leaves the overlay up, yet the
                // next step still re-enables the audit area.
                Application.Current.Dispatcher.Invoke(() => LoadingGrid.Visibility = Visibility.Hidden);
            }
            Application.Current.Dispatcher.Invoke(() => RealAuditGrid.IsEnabled = !toEnable);
        }

        /// <summary>
        /// loading gif with only text
        /// </summary>
        /// <param name="toEnable">to show the gif</param>
        /// <param name="text">the text to display above the gif</param>
        public void EnableSpinnyGifWithText(bool toEnable, string text)
        {
            // The caption update runs at Send priority, the dispatcher's highest, so it goes ahead
            // of other pending dispatcher work; the constructor calls this with "Welcome".
            Application.Current.Dispatcher.Invoke(() =>
            {
                LoadingTxt.Visibility = Visibility.Visible;
                loadingtxtandbtn.Visibility = Visibility.Collapsed;
                lbljusttxt.Content = text;
            }, System.Windows.Threading.DispatcherPriority.Send);

            if (toEnable)
            {
                Application.Current.Dispatcher.Invoke(() => LoadingGrid.Visibility = Visibility.Visible);
            }
            else if (!toEnable && !PermaSplashScreen)
            {
                // Same PermaSplashScreen rule as the button variant.
                Application.Current.Dispatcher.Invoke(() => LoadingGrid.Visibility = Visibility.Hidden);
            }
            Application.Current.Dispatcher.Invoke(() => RealAuditGrid.IsEnabled = !toEnable);
        }
        #endregion Loading

        #endregion Event Listeners

        #region UI Setup

        /// <summary>
        /// Binds the grids and device list to the view model, resets view flags, stamps location
        /// dates and configures devices that are already connected before saved devices are loaded.
        /// It expects mainViewModel and the session speed and pressure modes to be set, which the
        /// constructor does first.
        /// </summary>
        private void SetupUi()
        {
            // as soon as the database is loaded, we set this to false so if people have a database with all of the locations,
            // they don't have to do the situation with checking and unchecking things 

            foreach (var item in mainViewModel.LocationViewModel.Locations.Where(l => l.IsViewed && !l.IsActive))
            {
                // Only locations that are viewed but not active are cleared; an active location
                // keeps IsViewed.
                item.IsViewed = false;
            }
            foreach (var item in mainViewModel.LocationViewModel.Locations)
            {
                // Locations with no measurements keep their TimeStamp; otherwise it becomes the
                // short date of the newest measurement, so measurements on two dates give the
                // later date.
                if (item.Measurements.Any())
                    item.TimeStamp = item.Measurements.MaxBy(m => m.TimeStamp).TimeStamp.ToShortDateString();
            }


            // FirstOrDefault passes null when no location is active.
            mainViewModel.CompleteMeasurementsViewModel.InitializeMeasurements(mainViewModel.LocationViewModel.Locations.FirstOrDefault(l => l.IsActive));
            locationsGrid.ItemsSource = mainViewModel.LocationViewModel.Locations;
            measurementGrid.ItemsSource = mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements;
            // Items is cleared before ItemsSource is assigned at the end of this method, since WPF
            // rejects direct changes to Items while an ItemsSource is in use.
            ezDevicesListView.Items.Clear();
            // Subscribed after the measurement grid has been given the same collection.
            mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.CollectionChanged += FilteredMeasurements_CollectionChanged;
            connectionTypeComboBox.SelectedIndex = App.SessionSettings.ConnectionType;

            mainViewModel.CompleteMeasurementsViewModel.PropertyChanged += CompleteMeasurementsViewModel_PropertyChanged;

            // Curves start hidden for every complete measurement.
            mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.ForEach(cm => cm.ShowCurve = false);

            // The session's moving-average value is cast to decimal for the editor.
            averageForceSpeedEditor.Value = (decimal)App.SessionSettings.MovingAverageForceSpeed;

            mainRibbonControl.AllowMinimizeRibbon = true;
            UpdateDoorMenuIcon();
            SetToleranceValues();

            // Only devices connected at this point are configured here; devices that connect later
            // are configured in Connect_Ready.
            foreach (CalvoMex.EZAnything.EZSimpleDevice e in mainViewModel.Connect.DevicesConnected)
            {
                if (e.Type == CalvoMex.EZAnything.Data.DeviceType.Speed)
                {
                    mainViewModel.Connect.Select(e).SetMode(App.SessionSettings.EZSpeedMode);
                    // Speed units again come from the combo box index, so its item order must
                    // follow the units enum.
                    mainViewModel.Connect.Select(e).SetUnitsOfMeasurement((CalvoMex.EZAnything.Data.UnitsOfMeasurement)ezspeedUnitsCombobox.SelectedIndex);
                }
                else if (e.Type == CalvoMex.EZAnything.Data.DeviceType.Energy)
                {
                    // Units are set before the mode branch because the branch reads
                    // e.UnitsOfMeasurement back to choose the mode.
                    mainViewModel.Connect.Select(e).SetUnitsOfMeasurement(App.SessionSettings.EnergyUnits);
                    // The energy gauge's mode follows its units. FtLbf, InLbf and InOz use the
                    // session energy mode; KgF uses Standard; N uses Advanced; GmF, OzF and LbF use
                    // Measure. Any other unit leaves the mode unchanged.
                    if (e.UnitsOfMeasurement == CalvoMex.EZAnything.Data.UnitsOfMeasurement.FtLbf || e.UnitsOfMeasurement == CalvoMex.EZAnything.Data.UnitsOfMeasurement.InLbf || e.UnitsOfMeasurement == CalvoMex.EZAnything.Data.UnitsOfMeasurement.InOz)
                    {
                        mainViewModel.Connect.Select(e).SetMode(App.SessionSettings.EZEnergyMode);
                        continue;
                    }
                    else
                    {
                        if (e.UnitsOfMeasurement == CalvoMex.EZAnything.Data.UnitsOfMeasurement.KgF)
                        {
                            mainViewModel.Connect.Select(e).SetMode(CalvoMex.EZAnything.Data.DeviceMode.Standard);
                            continue;
                        }
                        else
                        {
                            if (e.UnitsOfMeasurement == CalvoMex.EZAnything.Data.UnitsOfMeasurement.N)
                            {
                                mainViewModel.Connect.Select(e).SetMode(CalvoMex.EZAnything.Data.DeviceMode.Advanced);
                                continue;
                            }
                            else
                            {
                                if (e.UnitsOfMeasurement == CalvoMex.EZAnything.Data.UnitsOfMeasurement.GmF || e.UnitsOfMeasurement == CalvoMex.EZAnything.Data.UnitsOfMeasurement.OzF || e.UnitsOfMeasurement == CalvoMex.EZAnything.Data.UnitsOfMeasurement.LbF)
                                    mainViewModel.Connect.Select(e).SetMode(CalvoMex.EZAnything.Data.DeviceMode.Measure);
                            }
                        }
                    }
                }
                else if (e.Type == CalvoMex.EZAnything.Data.DeviceType.Pressure)
                {
                    mainViewModel.Connect.Select(e).SetMode(App.SessionSettings.EZPressureMode);
                    mainViewModel.Connect.Select(e).SetUnitsOfMeasurement(App.SessionSettings.PressureUnits);
                }
            }

            SetupChart();
            UpdateToggleButtons();
            // Saved devices load from the shared documents folder only after the connected ones
            // are configured. The list view is then bound to the connection's device collection.
            mainViewModel.Connect.SavedDevicesLoad("C:\\Users\\Public\\Documents\\CalvoMex\\Audit\\");
            ezDevicesListView.ItemsSource = mainViewModel.Connect.Devices;
        }

        /// <summary>
        /// Reacts only to SelectedLocation. It queues UpdateDoorMenuIcon with BeginInvoke rather
        /// than calling it inline, so the icon update runs on the UI thread after this handler
        /// returns, whichever thread raised the change.
        /// </summary>
        private void LocationViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedLocation")
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(UpdateDoorMenuIcon));
            }
        }

        // for checking insertion in door diagram
        public bool firstTry = true;
        public bool continueCheckingHasp = true;
        public bool startup = true;
        private bool windowLoaded = false;



        #endregion UI Setup
    }
}
