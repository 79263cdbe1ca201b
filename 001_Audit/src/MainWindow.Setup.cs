/*
 * Builds the main audit window and wires it to the device connection held by the view model. The
 * constructor first sets the layout file paths, delete commands and export options, then builds
 * the view model and startup UI behind a loading overlay. Any exception during that step is
 * logged, queued as an alert and ends the process. After that it subscribes window and view-model
 * handlers to the connection's events and forces three session settings. SetupUi then binds the
 * grids and configures each connected device by type. The remaining methods update per-location
 * values on measurements and drive the status text, popup and overlay through the dispatcher.
 */
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using MoreLinq;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Audit.Data;
using Audit.Data.ViewModels;

namespace Audit
{
    public partial class MainWindow
    {
        /// <summary>
        /// MainWindow Constructor
        /// </summary>
        public MainWindow()
        {
            // The readonly layout paths, delete commands and export options are set here, before
            // anything reads them.
            locationGridLayoutPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDocuments) + "\\CalvoMex\\Audit\\location_grid_layout.data";
            measurementGridLayoutPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDocuments) + "\\CalvoMex\\Audit\\measurement_grid_layout.data";
            dockLayoutPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDocuments) + "\\CalvoMex\\Audit\\dock_layout.xml";
            deleteMeasurementCommand = new RoutedCommand();
            deleteLocationCommand = new RoutedCommand();
            xlsxPrintOptions = new DevExpress.DalratraPrinting.XlsxExportOptions(DevExpress.DalratraPrinting.TextExportMode.Text, false);
            csvPrintOptions = new DevExpress.DalratraPrinting.CsvExportOptions() { Separator = ",", TextExportMode = DevExpress.DalratraPrinting.TextExportMode.Text };
            // Must run before the try block, because the overlay call and the setup methods touch
            // named elements such as LoadingGrid and RealAuditGrid.
            InitializeComponent();
            try
            {
                Utility.FixDirectories();
                EnableSpinnyGifWithText( true, "Welcome" );

                // Everything after this in the constructor dereferences mainViewModel and its
                // Connect object.
                mainViewModel = new MainViewModel();
                SetUpBottomLeftDeviceRibbon();
                SetUpBottomRightLicense();
                BottomRibbonTimerActivate();
                CheckActiveDoorLocation();
                MVMCopy = mainViewModel;
            }
            catch ( Exception generalEx )
            {
                // On any startup failure this logs a fatal entry, queues an alert and calls
                // Environment.Exit(1), which does not return, so the event subscriptions below are
                // never reached.
                Application.Current.Dispatcher.Invoke( () =>
                {
                    Logger.Log( "constructor", LogType.Fatal, generalEx );

                    AlertQueue.Enqueue( new()
                    {
                        Title = "Startup Error",
                        Caption = generalEx.Message,
                        ButtonOptions = MessageBoxButton.OK
                    } );
                    Environment.Exit( 1 );
                } );
            }
            // The view model's collection-changed handler is added before the window's own, so
            // with a standard multicast event it is invoked first.
            mainViewModel.Connect.CurrentlySendingAndReceivingChanged += mainViewModel.CurrentlySendingAndReceivingListener;
            mainViewModel.Connect.PropertyChanged += Connect_PropertyChanged;

            mainViewModel.Connect.Measurement += OnMeasurement;
            mainViewModel.Connect.MeasurementsOnCollectionChanged += mainViewModel.DeviceMeasurements_CollectionChanged;
            mainViewModel.Connect.MeasurementsOnCollectionChanged += DeviceMeasurements_CollectionChanged;
            mainViewModel.Connect.Error += mainViewModel.ErrorListener;

            mainViewModel.Connect.DataDownloadedReady += mainViewModel.Connect_DownloadDataReady;
            mainViewModel.Connect.DataDownloaded += mainViewModel.DataDownloadListener_PropertyChanged;
            mainViewModel.Connect.DataDownloadedError += mainViewModel.DataDownloadErrorListener;
            mainViewModel.Connect.Ready += Connect_Ready;
            mainViewModel.Connect.SessionEnd += Connect_SessionEnd;
            mainViewModel.Connect.Disconnected += Connect_Disconnected;
            mainViewModel.EventToMainWindow += DatabaseUpdateUpdated;
            mainViewModel.FilteringFinished += FinishedFiltering!;

            //Settings Bindings
            mainSettingsGrid.DataContext = App.SessionSettings;
            //Ui Sets Necessary Settings
            PopulateSettingsPanel();
            // Set after PopulateSettingsPanel and before SetupUi, so these fixed values override
            // whatever the panel loaded. SetupUi then applies PressureContinuous and LegacySpeed
            // to connected devices.
            App.SessionSettings.EZPressureMode = DeviceMode.PressureContinuous;
            App.SessionSettings.EZSpeedMode = DeviceMode.LegacySpeed;
            App.SessionSettings.PinchForceUnits = UnitsOfMeasurement_Legacy.lb;

            //ui initialization
            SetupUi();
            // These status handlers are attached only after SetupUi, so the window does not
            // receive updates raised during SetupUi.
            mainViewModel.UpdateStatus += UpdateStatus!;
            mainViewModel.UpdateDownloadStatus += DownloadDataDoneStatus!;
            mainViewModel.UpdateDBSaveStatus += UpdateDBSaveStatus!;
            mainViewModel.BarcodeConnectionChanged += MainViewModel_BarcodeConnectionChanged;
            //Program Keyboard Shortcuts
            var deleteMeasurementCommandBinding = new CommandBinding( deleteMeasurementCommand, ExecutedDeleteMeasurementCommand, CanExecuteDeleteCommand );
            CommandBindings.Add( deleteMeasurementCommandBinding );
            deleteMeasurementButton.Command = deleteMeasurementCommand;

            var deleteLocationCommandBinding = new CommandBinding( deleteLocationCommand, ExecutedDeleteLocationCommand, CanExecuteDeleteCommand );
            CommandBindings.Add( deleteLocationCommandBinding );
            deleteLocationButton.Command = deleteLocationCommand;

            //Program Help Buttons
            UpdateHelpButton();

            #region Connect The Barcode Scanner
            // Runs after BarcodeConnectionChanged is subscribed, so the window sees the connection
            // result.
            ConnectBarcodeScanner();
            #endregion
            UpdateToggleButtons();
            
            mainViewModel.ThemeChanged += Theme_Changed;
            SetStatusChangeLocationsButton();
            // Recomputes each location's derived values once at startup, using the same three
            // updates that OnMeasurement applies to the active location.
            foreach ( var loc in mainViewModel.LocationViewModel.Locations )
            {
                loc.UpdateLowestClosed();
                loc.UpdateEnergyGapValue();
                loc.UpdateSpeedGapValue();
            }
        }


        /// <summary>
        /// Acts on the first active location only. Bound properties are zeroed before
        /// lowest-closed, energy gap and speed gap are recomputed. With no active location the
        /// null-conditional calls are skipped, but the grid is still refreshed and the columns
        /// re-evaluated.
        /// </summary>
        public void OnMeasurement( object? sender, MeasurementEventArgs e )
        {
            var loc = mainViewModel.LocationViewModel.Locations.FirstOrDefault( loc => loc.IsActive );
            loc?.ZeroOutBoundProperties();
            loc?.UpdateLowestClosed();
            loc?.UpdateEnergyGapValue();
            loc?.UpdateSpeedGapValue();
            locationsGrid.RefreshData();
            ShowWantedColumns();
        }
        
        /// <summary>
        /// Replaces any previous status with a single coloured run, restarts the shared
        /// "sbHideAnimation" storyboard on the status text, and echoes the message to the console.
        /// </summary>
        void SetStatusText( SolidColorBrush color, string content )
        {
            statusBarText.Inlines.Clear();
            var run = new Run( content ) { Foreground = color };
            statusBarText.Inlines.Add( run );
            var hideAnimation = Resources[ "sbHideAnimation" ] as Storyboard;
            ( hideAnimation ).Begin( statusBarText );

            Console.WriteLine( content );
        }

        /// <summary>
        /// Same pattern as SetStatusText, but on the popup label at a fixed font size of 22.
        /// </summary>
        void SetPopup( SolidColorBrush color, string content )
        {

            lblUserMessage.Content = content;
            lblUserMessage.Foreground = color;
            lblUserMessage.FontSize = 22;
            var hideAnimation = Resources[ "sbHideAnimation" ] as Storyboard;
            ( hideAnimation ).Begin( lblUserMessage );

            Console.WriteLine( content );
        }

        private void Connect_SessionEnd( object? sender, SessionEndEventArgs e )
        {
        }

        /// <summary>
        /// DeviceConnected needs no action here. On ConnectionSelected the current DevicesSelected
        /// collection is passed back to Select, re-selecting the same devices.
        /// </summary>
        private void Connect_Ready( object? sender, ReadyEventArgs e )
        {
            if ( e.Type == ReadyType.DeviceConnected )
            {

            }
            else if ( e.Type == ReadyType.ConnectionSelected )
            {
                ObservableCollection<EZSimpleDevice> _previouslySelected = mainViewModel.Connect.DevicesSelected;
                mainViewModel.Connect.Select( _previouslySelected );
            }
        } // event handler 

        private void Connect_Disconnected( object? sender, DisconnectedEventArgs e )
        {
        }


        /// <summary>
        /// Shows or hides the loading overlay and disables the main grid while it is shown.
        /// </summary>
        /// <param name="toEnable">True to show the overlay.</param>
        public void EnableSpinnyGif( bool toEnable )
        {
            // Each UI change goes through Dispatcher.Invoke, which runs synchronously on the UI
            // thread, so this can be called from background threads. Unlike the two text variants,
            // it hides the overlay without consulting PermaSplashScreen.
            Application.Current.Dispatcher.Invoke( () =>
            {
                loadingtxtandbtn.Visibility = Visibility.Collapsed;
                LoadingTxt.Visibility = Visibility.Collapsed;
            } );

            if ( toEnable )
                Application.Current.Dispatcher.Invoke( () => LoadingGrid.Visibility = Visibility.Visible );
            else
                Application.Current.Dispatcher.Invoke( () => LoadingGrid.Visibility = Visibility.Hidden );

            Application.Current.Dispatcher.Invoke( () => RealAuditGrid.IsEnabled = !toEnable );
        }

        /// <summary>
        /// Shows the button panel and hides the plain-text one. When hiding with PermaSplashScreen
        /// set, the overlay stays visible while RealAuditGrid is still re-enabled. For example,
        /// toEnable false with PermaSplashScreen true leaves LoadingGrid visible and sets IsEnabled
        /// true.
        /// </summary>
        public void EnableSpinnyGifWithTextAndButton( bool toEnable, string text )
        {
            Application.Current.Dispatcher.Invoke( () =>
            {
                loadingtxtandbtn.Visibility = Visibility.Visible;
                LoadingTxt.Visibility = Visibility.Collapsed;
                lbltxtandbtn.Content = text;
            } );

            if ( toEnable )
            {
                Application.Current.Dispatcher.Invoke( () => LoadingGrid.Visibility = Visibility.Visible );
            }
            else if ( !toEnable && !PermaSplashScreen )
                Application.Current.Dispatcher.Invoke( () => LoadingGrid.Visibility = Visibility.Hidden );

            Application.Current.Dispatcher.Invoke( () => RealAuditGrid.IsEnabled = !toEnable );
        }

        public void EnableSpinnyGifWithText( bool toEnable, string text )
        {
            // Send is the highest dispatcher priority, so the text update runs ahead of other
            // queued work. The constructor relies on this for its "Welcome" message.
            Application.Current.Dispatcher.Invoke( () =>
            {
                LoadingTxt.Visibility = Visibility.Visible;
                loadingtxtandbtn.Visibility = Visibility.Collapsed;
                lbljusttxt.Content = text;
            }, DispatcherPriority.Send );

            if ( toEnable )
                Application.Current.Dispatcher.Invoke( () => LoadingGrid.Visibility = Visibility.Visible );
            else if ( !toEnable && !PermaSplashScreen )
                Application.Current.Dispatcher.Invoke( () => LoadingGrid.Visibility = Visibility.Hidden );

            Application.Current.Dispatcher.Invoke( () => RealAuditGrid.IsEnabled = !toEnable );
        }

        private void SetupUi()
        {

            // Clears IsViewed on every location that is viewed but inactive, so only an active
            // location can stay marked as viewed.
            foreach ( var loc in mainViewModel.LocationViewModel.Locations.Where( l => l.IsViewed == true && l.IsActive == false ) )
            {
                loc.IsViewed = false;
            }

            //Calculate measurement timestamps
            foreach ( var loc in mainViewModel.LocationViewModel.Locations )
            {
                // MoreLinq's MaxBy yields every measurement sharing the newest timestamp, and
                // First() picks one of them. Locations without measurements keep their existing
                // TimeStamp.
                if ( loc.Measurements.Any() )
                    loc.TimeStamp = loc.Measurements.MaxBy( m => m.TimeStamp ).First().TimeStamp.ToShortDateString();

            }

            // Receives null when no location is active.
            mainViewModel.CompleteMeasurementsViewModel.InitializeMeasurements(
                mainViewModel.LocationViewModel.Locations.FirstOrDefault( l => l.IsActive ) );
            locationsGrid.ItemsSource = mainViewModel.LocationViewModel.Locations;
            measurementGrid.ItemsSource = mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements;
            // WPF throws if ItemsSource is set while Items still holds entries, so the list is
            // emptied before its source is assigned at the end of SetupUi.
            ezDevicesListView.Items.Clear();
            mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.CollectionChanged +=
                FilteredMeasurements_CollectionChanged;

            connectionTypeComboBox.SelectedIndex = App.SessionSettings.ConnectionType;
            mainViewModel.CompleteMeasurementsViewModel.PropertyChanged +=
                CompleteMeasurementsViewModel_PropertyChanged;

            // MoreLinq's ForEach hides the curve of every measurement at startup.
            mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.ForEach( cm => cm.ShowCurve = false );

            averageForceSpeedEditor.Value = App.SessionSettings.MovingAverageForceSpeed;
            averagePinchEditor.Value = App.SessionSettings.MovingAveragePinch;

            mainRibbonControl.AllowMinimizeRibbon = true;
            UpdateDoorMenuIcon();
            SetToleranceValues();

            // The configuration depends on device type. Speed devices take their units from the
            // combo box index cast to the enum, so the combo order must match the enum order.
            // Energy devices get the session units first; their mode is then chosen from
            // device.UnitsOfMeasurement as read after that call. Thickness and SpeedAndFeed
            // devices are left unchanged.
            foreach ( EZSimpleDevice device in mainViewModel.Connect.DevicesConnected )
            {
                if ( device.Type == DeviceType.LegacySpeed )
                {
                    mainViewModel.Connect.Select( device ).SetMode( App.SessionSettings.EZSpeedMode );
                    mainViewModel.Connect.Select( device ).SetUnitsOfMeasurement( ( UnitsOfMeasurement_Legacy ) ezspeedUnitsCombobox.SelectedIndex );
                }
                else if ( device.Type == DeviceType.AllEnergyDevices )
                {
                    mainViewModel.Connect.Select( device ).SetUnitsOfMeasurement( App.SessionSettings.EnergyUnits );
                    // Foot-pound, joule and ES01 units take the session speed mode, which the
                    // constructor forces to LegacySpeed. Units not listed in any branch leave the
                    // device's mode untouched.
                    if ( device.UnitsOfMeasurement == UnitsOfMeasurement_Legacy.FootPound
                        || device.UnitsOfMeasurement == UnitsOfMeasurement_Legacy.Joule
                        || device.UnitsOfMeasurement == UnitsOfMeasurement_Legacy.Model_ES01 )
                    {
                        mainViewModel.Connect.Select( device ).SetMode( App.SessionSettings.EZSpeedMode );

                    }
                    else if ( device.UnitsOfMeasurement == UnitsOfMeasurement_Legacy.ForcePPPThickness )
                    {
                        mainViewModel.Connect.Select( device ).SetMode( DeviceMode.LegacyThickness );
                    }
                    else if ( device.UnitsOfMeasurement == UnitsOfMeasurement_Legacy.ForcePPPFeed )
                    {
                        mainViewModel.Connect.Select( device ).SetMode( DeviceMode.LegacyFeed );
                    }
                    else if ( device.UnitsOfMeasurement == UnitsOfMeasurement_Legacy.mVoltage
                        || device.UnitsOfMeasurement == UnitsOfMeasurement_Legacy.ForcePeak
                        || device.UnitsOfMeasurement == UnitsOfMeasurement_Legacy.VoltageOffset
                    )
                    {
                        mainViewModel.Connect.Select( device ).SetMode( DeviceMode.EnergyCombined );
                    }
                }
                else if ( device.Type == DeviceType.LegacyPressure )
                {
                    mainViewModel.Connect.Select( device ).SetMode( App.SessionSettings.EZPressureMode );
                    mainViewModel.Connect.Select( device ).SetUnitsOfMeasurement( App.SessionSettings.PressureUnits );
                }
                else if ( device.Type == DeviceType.LegacyThickness )
                {
                } else if ( device.Type == DeviceType.SpeedAndFeed )
                {
                }
            }
            // The constructor calls UpdateToggleButtons again after the barcode scanner is
            // connected.
            SetupChart();
            UpdateToggleButtons();

            // Saved devices are loaded before the device list is bound, so the list shows them
            // from the start.
            mainViewModel.Connect.SavedDevicesLoad( @"C:\Users\Public\Documents\CalvoMex\Audit\");
            ezDevicesListView.ItemsSource = mainViewModel.Connect.Devices;
        }

        /// <summary>
        /// Reacts only to SelectedLocation changes. BeginInvoke queues the icon update on the UI
        /// thread without waiting, so the handler can be raised from any thread.
        /// </summary>
        private void LocationViewModel_PropertyChanged( object? sender, PropertyChangedEventArgs e )
        {
            if ( e.PropertyName is nameof( LocationViewModel.SelectedLocation ) )
            {
                Application.Current.Dispatcher.BeginInvoke( new Action( UpdateDoorMenuIcon ) );
            }
        }
    }
}
