/*
 * Sets up the main window once it loads and keeps it in step with the USB license. On load it
 * backs up or copies the database, starts the license checker, collects the enabled features into
 * listLicTypes and ezaLicTypes, and then picks one of two setups. LoadAuditCore runs when none of
 * Recorder, Viewer or Measurements is licensed, and SetUiPrivileges runs otherwise. OnKeyChanged
 * reacts to later license changes by disconnecting or reconnecting devices through the shared
 * connectedInPast list. The other methods repaint the ribbon toggle icons, rebuild the default
 * dock layout and make the "Unassigned Door" location the active one.
 */
using DevExpress.Garsator.Bars;
using DevExpress.Garsator.Ribbon;
using CalvoMex.DRM;
using static CalvoMex.DRM.EzKey;
using CalvoMex.EZAnything.Data;
using MoreLinq;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Audit
{
    public partial class MainWindow : DXRibbonWindow 
    {
        /// <summary>
        /// Runs through Application.Current.Dispatcher.Invoke, so it can be called from any thread.
        /// Each ribbon toggle shows its coloured icon while its dock panel is open and its grey
        /// icon once that panel is closed.
        /// </summary>
        private void UpdateToggleButtons()
        {
            Application.Current.Dispatcher.Invoke(() => {
                if (!ezDevicesDock.IsClosed)
                {
                    ToggleDevicesViewButton.LargeGlyph = new BitmapImage(new Uri("pack://application:,,,/Resources/Devices_Green.png"));
                }
                else
                {
                    ToggleDevicesViewButton.LargeGlyph = new BitmapImage(new Uri("pack://application:,,,/Resources/Devices_grey.png"));
                }
                if (!vehiclesDock.IsClosed)
                {
                    ToggleVehiclesViewButton.LargeGlyph = new BitmapImage(new Uri("pack://application:,,,/Resources/carbutton.png"));
                }
                else
                {
                    ToggleVehiclesViewButton.LargeGlyph = new BitmapImage(new Uri("pack://application:,,,/Resources/carbutton_grey.png"));
                }
                if (!measurementsDock.IsClosed)
                {
                    ToggleMeasurementsViewButton.LargeGlyph = new BitmapImage(new Uri("pack://application:,,,/Resources/data_green.png"));
                }
                else
                {
                    ToggleMeasurementsViewButton.LargeGlyph = new BitmapImage(new Uri("pack://application:,,,/Resources/data_grey.png"));
                }
                if (!graphDock.IsClosed)
                {
                    ToggleGraphsViewButton.LargeGlyph = new BitmapImage(new Uri("pack://application:,,,/Resources/graphs_green.png"));
                }
                else
                {
                    ToggleGraphsViewButton.LargeGlyph = new BitmapImage(new Uri("pack://application:,,,/Resources/graphs_grey.png"));
                }
                if (!ActiveVehicleDock.IsClosed)
                {
                    ToggleActiveVehicleViewButton.LargeGlyph = new BitmapImage(new Uri("pack://application:,,,/Resources/ActiveVehicle.png"));
                }
                else
                {
                    ToggleActiveVehicleViewButton.LargeGlyph = new BitmapImage(new Uri("pack://application:,,,/Resources/ActiveVehicle_grey.png"));
                }
            });
            
        }

        /// <summary>
        /// Unlike UpdateToggleButtons, this has no dispatcher call, so it must be called on the UI
        /// thread. The button is enabled and green only when the view model reports manuals;
        /// otherwise it is disabled and grey.
        /// </summary>
        private void UpdateHelpButton()
        {
            if (mainViewModel.HasManuals)
            {
                HelpButton.IsEnabled = true;
                HelpButton.LargeGlyph = new BitmapImage(new Uri("pack://application:,,,/Resources/Help_Green.png"));
            }
            else
            {
                HelpButton.IsEnabled = false;
                HelpButton.LargeGlyph = new BitmapImage(new Uri("pack://application:,,,/Resources/Help_Gray.png"));
            }
        }

        private void LaunchManual_Click(object sender, ItemClickEventArgs e)
        {
            mainViewModel.LaunchManual();
        }

        /// <summary>
        /// Restores the default look of both grids and rebuilds the dock tree from scratch. Any
        /// exception along the way is swallowed, so a partly reset layout is possible.
        /// </summary>
        private void ResetLayout()
        {
            try
            {
                // clear grouping and show all columns in both grids
                measurementGrid.ClearGrouping();
                // Turns every column back on, including any the user hid. ShowWantedColumns later
                // in this method narrows them down again.
                measurementGrid.Columns.ForEach(c => c.Visible = true);

                locationsGrid.ClearGrouping();
                locationsGrid.Columns.ForEach(c => c.Visible = true);


                // bring back IsSelected column to be first
                locationsGrid.Columns.First(c => c.FieldName == "IsSelected").VisibleIndex = 1;
                measurementGrid.Columns.First(c => c.FieldName == "IsSelected").VisibleIndex = 1;

                // Closing all five panels first gives the Dock calls below a known starting state,
                // whatever the user had rearranged before.
                dockManager.DockController.Close(ezDevicesDock);
                dockManager.DockController.Close(vehiclesDock);
                dockManager.DockController.Close(ActiveVehicleDock);
                dockManager.DockController.Close(measurementsDock);
                dockManager.DockController.Close(graphDock);

                // Order matters here, because each Dock call places a panel next to one already
                // docked. The devices panel goes first, then graphs to its right and vehicles to
                // their right. The active-vehicle panel then goes above vehicles and measurements
                // below it. Moving a line above the panel it targets would dock against a closed
                // panel.
                dockManager.DockController.Dock(ezDevicesDock);
                dockManager.DockController.Dock(graphDock, ezDevicesDock, DevExpress.Garsator.Layout.Core.DockType.Right);
                dockManager.DockController.Dock(vehiclesDock, graphDock, DevExpress.Garsator.Layout.Core.DockType.Right);
                dockManager.DockController.Dock(ActiveVehicleDock, vehiclesDock, DevExpress.Garsator.Layout.Core.DockType.Top);
                dockManager.DockController.Dock(measurementsDock, vehiclesDock, DevExpress.Garsator.Layout.Core.DockType.Bottom);

                HideorShowGraphFromMeasurements(false);

                ShowWantedColumns();

                // Called last, so the icons match the panels that the layout above reopened.
                UpdateToggleButtons();
            }
            catch
            {
                //If used without audit core
            }
        }



        private void setDefaultLayoutButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            ResetLayout();
        }

        /// <summary>
        /// An async void event handler, so WPF does not wait for it. LoadAuditCore and
        /// SetUiPrivileges are also async void, so the timer start and UpdateToggleButtons below
        /// run as soon as either hits its first await.
        /// </summary>
        private async void mainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (mainViewModel.DataContext.NewDatabase)
            {
                // Send priority makes the loading overlay visible before the backup below starts
                // on this thread.
                Application.Current.Dispatcher.Invoke(() => LoadingGrid.Visibility = Visibility.Visible, DispatcherPriority.Send);
                Application.Current.Dispatcher.Invoke(() =>
                {
                    LoadingTxt.Visibility = Visibility.Visible;
                    loadingtxtandbtn.Visibility = Visibility.Collapsed;
                }, DispatcherPriority.Send);
                mainViewModel.BackupDatabase();
            }
            else
            {
                // For an existing database, a copy is made instead of a backup.
                mainViewModel.CreateCopy();
            }

            // Unsubscribes DatabaseUpdateUpdated so it no longer receives view-model events once
            // the window has loaded.
            mainViewModel.EventToMainWindow -= DatabaseUpdateUpdated;
            windowLoaded = true;
            // Resets the stored software type to 0. OnKeyChanged later reads this value as the
            // "before" state when deciding whether to show the missing-key alert.
            App.SessionSettings.SoftwareType = 0;
            App.MyProductChecker.CheckKeyAtStart();
            App.MyProductChecker.OnKeyChanged += OnKeyChanged;
            App.MyProductChecker.StartContinuousCheck();
            // The checker reports features as ints. They are cast to enum values and added only
            // once, so a feature reported twice still appears a single time.
            listLicTypes.Clear();
            ezaLicTypes.Clear();
            foreach (int lic in App.MyProductChecker.EnabledEZAFeatures)
            {
                var ezaLicType = (EZAnythingFeature)lic;
                if (!ezaLicTypes.Contains(ezaLicType)) ezaLicTypes.Add((EZAnythingFeature)ezaLicType); 
            }
            foreach (int lic in App.MyProductChecker.EnabledFeatures)
            {
                var licType = (AuditFeature)lic;
                if (!listLicTypes.Contains(licType)) listLicTypes.Add((AuditFeature)licType); 
            }
            UpdateWindowTitle();
            SetUpBottomRightLicense();
            // An empty list, or one without Recorder, Viewer or Measurements, falls back to the
            // core setup. For example, features {Viewer} lead to SetUiPrivileges, while {} or a
            // list holding only other features lead to LoadAuditCore.
            if (!listLicTypes.Any() || (!listLicTypes.Contains(AuditFeature.Recorder) && !listLicTypes.Contains(AuditFeature.Viewer) && !listLicTypes.Contains(AuditFeature.Measurements))) LoadAuditCore();
            else SetUiPrivileges();
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so CheckAlerts runs
            // about every 1000 ms off the UI thread.
            alertTimer = new System.Timers.Timer(1000);
            alertTimer.Elapsed += CheckAlerts;
            alertTimer.Start();
            UpdateToggleButtons();
        }

        /// <summary>
        /// Handler for license changes raised by the continuous check. It only acts when
        /// CheckProductLicense returns none of the listed failure statuses and the status is
        /// non-zero. SetUpBottomRightLicense runs in every case.
        /// </summary>
        private void OnKeyChanged(object sender, LicenseChangedEventArgs e)
        {
            AuditFeature oldSoftwareType = App.SessionSettings.SoftwareType;
            productStatus = App.MyProductChecker.CheckProductLicense();

            if (productStatus != EzKeyStatus.ZoomKeyNotFound && productStatus != EzKeyStatus.ZoomLicNotFound && productStatus != EzKeyStatus.ZoomLicExpired &&
    productStatus != EzKeyStatus.ZoomLicInvalid && productStatus != EzKeyStatus.DemoMaxTimesUsed && (int)productStatus != 0)

            {

                // If the new feature set has none of the three main features, the list is cut down
                // to the single value 0. The UI code below reads that value as "no key".
                if (!e.NewFeatures.Contains((int)CalvoMex.DRM.AuditFeature.Recorder) && !e.NewFeatures.Contains((int)CalvoMex.DRM.AuditFeature.Viewer) && !e.NewFeatures.Contains((int)CalvoMex.DRM.AuditFeature.Measurements))
                {
                    listLicTypes.Clear();
                    listLicTypes.Add((AuditFeature)0);
                }
                Dispatcher.Invoke(() => {

                    UpdateWindowTitle();
                    if (!listLicTypes.Contains(AuditFeature.Recorder))
                    {
                        // Disconnects devices one at a time until only one is left. Each one is
                        // stored in connectedInPast so it can be reconnected once Recorder
                        // returns. With three devices connected, two are disconnected and one
                        // stays.
                        while (mainViewModel.Connect.DevicesConnected.Count() > 1)
                        {
                            var dev = mainViewModel.Connect.DevicesConnected.First();
                            mainViewModel.Connect.Select(dev).DisconnectFromDevice(false);
                            connectedInPast.Add(dev);
                        }
                        // The alert is queued only when the list holds 0 and the stored software
                        // type was not 0 before this change.
                        if (listLicTypes.Contains(0) && oldSoftwareType != 0)
                        {
                            AlertQueue.Enqueue(new AlertInfo { Title = "License Error", Caption = "USB license key is no longer detected. Some features will be disabled until the key is plugged in again.", ButtonOptions = MessageBoxButton.OK });
                        }
                    }
                    else
                    {
                        // Device controls stay disabled until the background task below has
                        // prepared every device that was disconnected earlier. The task then
                        // re-enables them through the dispatcher.
                        ToggleDeviceControls(false, "Connecting Devices... Please wait");

                        Task.Run(() =>
                        {
                            connectedInPast.ForEach(dev =>
                            {
                                mainViewModel.Connect.Select(dev).PrepareDeviceToConnect();
                            });
                            // The list is cleared after reconnecting, so a later key loss starts
                            // from an empty list.
                            connectedInPast.Clear();
                            Dispatcher.Invoke(() => {
                                ToggleDeviceControls(true, "");
                            });
                        });
                    }
                });
            }
            SetUpBottomRightLicense();


        }

        /// <summary>
        /// Accepts the six listed speed units and takes no further action. Any other value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void SetDefaultEZSpeedUnit(EZUnits defaultUnits)
        {
            switch (defaultUnits)
            {
                case EZUnits.MicronsPerSecond:
                    break;
                case EZUnits.MillimetersPerSecond:
                    break;
                case EZUnits.InchesPerSecond:
                    break;
                case EZUnits.MillimetersPerMinute:
                    break;
                case EZUnits.InchesPerMinute:
                    break;
                case EZUnits.MillimetersPerHour:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(defaultUnits), defaultUnits, null);
            }
        }

        /// <summary>
        /// Enables or disables ribbon controls one feature at a time, so several features can
        /// combine. The Measurements branch needs at least one location before it touches the
        /// active-door header.
        /// </summary>
        private async void SetUiPrivileges()
        {

            // allow/prevent users from accessing the controls for the measurement file import

            if (listLicTypes.Contains(AuditFeature.Measurements))
            {
                // scan/cal buttons
                barcodeReaderButton.IsEnabled = createVehicleButton.IsEnabled = VehicleSelection.IsEnabled = BtnEditSelectedMeasurements.IsEnabled = ToggleVehiclesViewButton.IsEnabled = true;

                // vehicle markers
                if (mainViewModel.LocationViewModel.Locations.Any())
                {
                    // Makes sure exactly one location is known to be active before the
                    // FirstOrDefault calls below. Without this, they could return null and the
                    // .Name access would throw.
                    if (!mainViewModel.LocationViewModel.Locations.Any(m => m.IsActive))
                    {
                        mainViewModel.LocationViewModel.Locations.First().IsActive = true;
                    }
                    var activeName = mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name;
                    var activeLocation = mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault();
                    activeLocation.IsViewed = true;
                    foreach (var viewLoc in mainViewModel.LocationViewModel.Locations.Where(loc => loc.IsViewed))
                    {
                        // Awaited one location at a time, so measurements are filtered in the
                        // order the locations are listed.
                        await mainViewModel.CompleteMeasurementsViewModel.FilterMeasurementsByLocation(viewLoc);
                    }

                    ActiveDoorVehicle.Text = mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Vehicle.Name.ToString();
                    ActiveDoorLocation.Text = activeName.ToString();
                    ActiveDoorImage.Source = FindRightImage(activeName);


                    HideorShowGraphFromMeasurements(false);
                    if (!StaticColumns)
                    {
                        ShowWantedColumns();
                    }
                }
            }
            else
            {
                // Without the Measurements feature, the window falls back to the unassigned door
                // and view-active mode, and scan/create/edit controls are disabled.
                await CreateUnassignedDoor();
                viewActiveButton_Click(new object(), new RoutedEventArgs());
                barcodeReaderButton.IsEnabled = createVehicleButton.IsEnabled = BtnEditSelectedMeasurements.IsEnabled = false;
            }

            if (listLicTypes.Contains(AuditFeature.Viewer))
            {
                exportCurrnetGraphCsvButton.IsEnabled = exportCurrnetGraphExcelButton.IsEnabled = energyCurveGraphTab.IsEnabled =
                pressureCurveGraphTab.IsEnabled = true;
            }
            else
            {
                // Without Viewer, download and record are also disabled, even if Recorder is
                // licensed. The Recorder check below only controls connectAllDevicesButton.
                downloadDataButton.IsEnabled = recordDataButton.IsEnabled = exportCurrnetGraphCsvButton.IsEnabled = exportCurrnetGraphExcelButton.IsEnabled = false;
            }

            if (listLicTypes.Contains(AuditFeature.Recorder))
            {
                connectAllDevicesButton.IsEnabled = true;
            }
            else
            {
                connectAllDevicesButton.IsEnabled = false;
            }
            UpdateToggleButtons();
            CheckActiveDoorLocation();
            // The spinner is hidden only when populating is false after 500 ms, and then only
            // after a further 1000 ms. If population is still running, the spinner is left for
            // other code to hide.
            await Task.Delay(500);
            if (!populating)
            {
                await Task.Delay(1000);
                EnableSpinnyGif(false);
            }
            // The saved layout is loaded last here, whereas LoadAuditCore loads it first.
            LoadLayout();

        }

        /// <summary>
        /// Core mode: device setup, viewing, exports and settings are enabled. Connect-all,
        /// barcode, vehicle creation, download, record and measurement editing stay disabled.
        /// </summary>
        private async void LoadAuditCore()
        {
            LoadLayout();
            devicesSettingsTab.IsEnabled = searchForDevicesButton.IsEnabled = addWifiDeviceButton.IsEnabled = removeselected.IsEnabled = true;
            connectAllDevicesButton.IsEnabled = barcodeReaderButton.IsEnabled = false;
            createVehicleButton.IsEnabled = downloadDataButton.IsEnabled = recordDataButton.IsEnabled = false;
            toggleSessionButton.IsEnabled = true;
            exportVehiclesButton.IsEnabled = exportMeasurementsButton.IsEnabled = exportCurrentGraphPngButton.IsEnabled = exportCurrnetGraphCsvButton.IsEnabled = exportCurrnetGraphExcelButton.IsEnabled = true; ;

            BtnEditSelectedMeasurements.IsEnabled = false;

            VehicleSelection.IsEnabled = ManageVehicles.IsEnabled = true;
            MeasurementSelection.IsEnabled = managemeasurmentsbtn.IsEnabled = ToggleAutoUpdateMeasurementsButton.IsEnabled = true;
            ToggleshowActiveOnlyButton.IsEnabled = viewNoneButton.IsEnabled = viewAllButton.IsEnabled = ToggleDevicesViewButton.IsEnabled = ToggleMeasurementsViewButton.IsEnabled = ToggleGraphsViewButton.IsEnabled = setDefaultLayoutButton.IsEnabled = true;
            ToggleActiveVehicleViewButton.IsEnabled = true;
            softwareButton.IsEnabled = generalGrid.IsEnabled = energyCurveGraphTab.IsEnabled = pressureCurveGraphTab.IsEnabled = ezpressureSettingsGrid.IsEnabled = ezenergySettingsGrid.IsEnabled = ezspeedSettingsGrid.IsEnabled = true;
            await CreateUnassignedDoor();
            viewActiveButton_Click(new object(), new RoutedEventArgs());
            // Unchecks the barcode reader in case it was left on, since the button is disabled
            // above.
            if (barcodeReaderButton.IsChecked == true) barcodeReaderButton.IsChecked = false;
            await Task.Delay(500);
            if (!populating)
            {
                await Task.Delay(1000);
                EnableSpinnyGif(false);
            }

        }

        /// <summary>
        /// Creates the placeholder vehicle only when no location belongs to a vehicle named
        /// "Unassigned Vehicle". Every location is then updated: any named "Unassigned Door"
        /// becomes active and viewed, and all others are cleared. If several locations share that
        /// name, all of them end up active.
        /// </summary>
        async Task CreateUnassignedDoor()
        {
            if (!mainViewModel.LocationViewModel.Locations.Any(l => l.Vehicle.Name == "Unassigned Vehicle"))
            {
                await mainViewModel.LocationViewModel.CreateVehicle("Unassigned Door", "", "Unassigned Vehicle", "", true, false);
            }

            foreach (var l in mainViewModel.LocationViewModel.Locations)
            {
                if (l.Name == "Unassigned Door")
                {
                    l.IsActive = true;
                    l.IsViewed = true;
                }
                else
                {
                    l.IsViewed = false;
                    l.IsActive = false;
                }
            }

            // The header texts are set directly rather than read from a location, and the image is
            // looked up from the location text.
            ActiveDoorVehicle.Text = "Unassigned Vehicle";
            ActiveDoorLocation.Text = "Unassigned Door";
            ActiveDoorImage.Source = FindRightImage(ActiveDoorLocation.Text);
        }
    }
}
