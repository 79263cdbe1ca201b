/*
 * Keeps the main window's settings editors, session controls and device list in step with the
 * shared session settings and the device connection layer. The Set… helpers copy values from
 * App.SessionSettings into combo boxes, text editors and check boxes through the UI dispatcher, so
 * they can be called from any thread. SetStatusSessionButton, SetStatusChangeLocationsButton and
 * ToggleSettingsVisibility enable, disable or hide controls based on session state, license
 * features and which device types are active. The ribbon item handlers add Wi-Fi devices, search
 * for Bluetooth devices and connect all listed devices. While they work they disable the device
 * controls, then send each ready device its tolerances, mode, units and door location before
 * re-enabling them.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Markup;
using System.Windows.Threading;
using DevExpress.Garsator.Grid;
using MahApps.Metro.Controls.Dialogs;


namespace Audit
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : DevExpress.Garsator.Ribbon.DXRibbonWindow, IComponentConnector, IStyleConnector
    {
        /// <summary>
        /// Selects the energy force unit in its combo box from the session setting, using the fixed
        /// item order Newtons, KiloNewtons, PoundForce. Dispatcher.Invoke runs the body on the UI
        /// thread and blocks the caller until it finishes. A unit not listed in the switch leaves
        /// the current selection unchanged.
        /// </summary>
        private void SetEnergyForceUnitsComboBox()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                switch (App.SessionSettings.EnergyForceUnits)
                {
                    case CalvoMex.EZAnything.Data.UnitsOfMeasurement.Newtons:
                        ezenergyForceUnitsCombobox.SelectedIndex = 0;
                        break;
                    case CalvoMex.EZAnything.Data.UnitsOfMeasurement.KiloNewtons:
                        ezenergyForceUnitsCombobox.SelectedIndex = 1;
                        break;
                    case CalvoMex.EZAnything.Data.UnitsOfMeasurement.PoundForce:
                        ezenergyForceUnitsCombobox.SelectedIndex = 2;
                        break;
                }
            });
        }

        /// <summary>
        /// Selects the pressure unit in its combo box, with item order Psi, InH20, Kpa, Mbar mapped
        /// to indexes 0 to 3. Any other unit leaves the selection as it was.
        /// </summary>
        private void SetPressureUnitsComboBox()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                switch (App.SessionSettings.PressureUnits)
                {
                    case CalvoMex.EZAnything.Data.UnitsOfMeasurement.Psi:
                        ezpressureUnitsCombobox.SelectedIndex = 0;
                        break;
                    case CalvoMex.EZAnything.Data.UnitsOfMeasurement.InH20:
                        ezpressureUnitsCombobox.SelectedIndex = 1;
                        break;
                    case CalvoMex.EZAnything.Data.UnitsOfMeasurement.Kpa:
                        ezpressureUnitsCombobox.SelectedIndex = 2;
                        break;
                    case CalvoMex.EZAnything.Data.UnitsOfMeasurement.Mbar:
                        ezpressureUnitsCombobox.SelectedIndex = 3;
                        break;
                }
            });
        }

        /// <summary>
        /// Shows the speed upper tolerance in its editor, formatted by Convert.ToString with the
        /// current culture, so a value of 2.5 shows with that culture's decimal separator.
        /// </summary>
        private void SetSpeedUTEditor()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ezspeedUpperToleranceEditor.Text = Convert.ToString(App.SessionSettings.ActualEzSpeedUpperTolerance);
            });
        }

        /// <summary>
        /// Shows the speed lower tolerance, formatted the same way as the upper tolerance editor.
        /// </summary>
        private void SetSpeedLTEditor()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ezspeedLowerToleranceEditor.Text = Convert.ToString(App.SessionSettings.ActualEzSpeedLowerTolerance);
            });
        }

        /// <summary>
        /// Shows the speed upper warning limit in its editor.
        /// </summary>
        private void SetSpeedUWEditor()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ezspeedUpperWarningToleranceEditor.Text = Convert.ToString(App.SessionSettings.ActualEzSpeedUpperWarning);
            });
        }

        /// <summary>
        /// Shows the speed lower warning limit in its editor.
        /// </summary>
        private void SetSpeedLWEditor()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ezspeedLowerWarningToleranceEditor.Text = Convert.ToString(App.SessionSettings.ActualEzSpeedLowerWarning);
            });
        }

        /// <summary>
        /// Shows the stored energy upper tolerance. It reads the Base value, which
        /// ConnectAllDevices also sends to energy devices without any unit conversion.
        /// </summary>
        private void SetEnergyUTEditor()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ezenergyUpperToleranceEditor.Text = Convert.ToString(App.SessionSettings.EzEnergyUtBase);
            });
        }

        /// <summary>
        /// Shows the stored energy upper warning limit.
        /// </summary>
        private void SetEnergyUWEditor()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ezenergyUpperWarningToleranceEditor.Text = Convert.ToString(App.SessionSettings.EzEnergyUwBase);
            });
        }

        /// <summary>
        /// Shows the stored energy lower tolerance.
        /// </summary>
        private void SetEnergyLTEditor()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ezenergyLowerToleranceEditor.Text = Convert.ToString(App.SessionSettings.EzEnergyLtBase);
            });
        }

        /// <summary>
        /// Shows the stored energy lower warning limit.
        /// </summary>
        private void SetEnergyLWEditor()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ezenergyLowerWarningToleranceEditor.Text = Convert.ToString(App.SessionSettings.EzEnergyLwBase);
            });
        }

        /// <summary>
        /// Mirrors the energy gap-mode-disabled setting into its check box. SetEnergyGTEditor reads
        /// this check box, so this method has to run before it for the editor's enabled state to
        /// match the setting.
        /// </summary>
        private void SetEnergyGTDisabled()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                energyGapModeDisabledCheckbox.IsChecked = App.SessionSettings.EzEnergyGapModeDisabled;
            });
        }

        /// <summary>
        /// Fills the energy gap tolerance editor and enables it only while gap mode is not
        /// disabled. The value comes from the check box, not from the setting directly.
        /// </summary>
        private void SetEnergyGTEditor()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ezenergyGapToleranceEditor.Text = Convert.ToString(App.SessionSettings.EzEnergyGtBase);
                // Negating a bool? keeps it nullable, so the cast requires the check box to hold
                // true or false. A null IsChecked would make the cast throw
                // InvalidOperationException.
                ezenergyGapToleranceEditor.IsEnabled = (bool)!energyGapModeDisabledCheckbox.IsChecked;
            });
        }

        /// <summary>
        /// Mirrors the speed gap-mode-disabled setting into its check box. SetSpeedGTEditor depends
        /// on this value, so this method should run first.
        /// </summary>
        private void SetSpeedGTDisabled()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                speedGapModeDisabledCheckbox.IsChecked = App.SessionSettings.EzSpeedGapModeDisabled;
            });
        }

        /// <summary>
        /// Fills the speed gap tolerance editor and locks it while speed gap mode is disabled. The
        /// same non-null rule for the check box applies here.
        /// </summary>
        private void SetSpeedGTEditor()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ezspeedGapToleranceEditor.Text = Convert.ToString(App.SessionSettings.EzSpeedGtBase);
                ezspeedGapToleranceEditor.IsEnabled = (bool)!speedGapModeDisabledCheckbox.IsChecked;
            });
        }

        /// <summary>
        /// Shows the energy maximum angle that ConnectAllDevices sends through SetMaxAngle.
        /// </summary>
        private void SetEnergyMAEditor()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ezenergyMaxAngleEditor.Text = Convert.ToString(App.SessionSettings.EzEnergyMaBase);
            });
        }

        /// <summary>
        /// Shows the energy radius value that ConnectAllDevices sends through SetRadiusofCurvature.
        /// </summary>
        private void SetEnergyCREditor()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ezenergyRadiusEditor.Text = Convert.ToString(App.SessionSettings.EzEnergyRaBase);
            });
        }

        /// <summary>
        /// Shows the multimode angle that ConnectAllDevices sends through SetAngleforSpeed.
        /// </summary>
        private void SetEnergySAEditor()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ezEnergyMultimodeEditor.Text = Convert.ToString(App.SessionSettings.EzEnergyMmAngleBase);
            });
        }
        /// <summary>
        /// Switches the session toggle and the editing controls between running and idle states.
        /// While any device reports an active session, settings, locations, vehicle and measurement
        /// management are locked so they cannot change mid-session.
        /// </summary>
        private void SetStatusSessionButton()
        {
            // The device list is read on the calling thread; only the control updates are
            // marshalled to the UI thread.
            if (mainViewModel.Connect.Devices.Any(m => m.SessionActive))
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    toggleSessionButton.IsChecked = true;
                    toggleSessionButton.Content = "End Session";
                    toggleSessionButton.IsEnabled = true;
                    mainSettingsGrid.IsEnabled = false;
                    locationsGrid.IsEnabled = false;
                    createVehicleButton.IsEnabled = false;
                    doorLocationMenu.IsEnabled = false;
                    BtnEditSelectedMeasurements.IsEnabled = false;
                    ManageVehicles.IsEnabled = false;
                    managemeasurmentsbtn.IsEnabled = false;
                });
            }
            else
            {
                // Idle state. The toggle shows "Start Session", and settings, locations and
                // management controls are unlocked. The toggle's IsEnabled is not set on this
                // path, so it keeps whatever value it had before.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    toggleSessionButton.IsChecked = false;
                    toggleSessionButton.Content = "Start Session";
                    BtnEditSelectedMeasurements.IsEnabled = true;
                    mainSettingsGrid.IsEnabled = true;
                    locationsGrid.IsEnabled = true; ;
                    ManageVehicles.IsEnabled = true;
                    managemeasurmentsbtn.IsEnabled = true;
                    // Vehicle creation and door location selection need the Station license
                    // feature. Without it those two controls keep their previous state, and the
                    // measurement edit button enabled just above is turned back off.
                    if (listLicTypes.Contains(CalvoMex.DRM.AuditFeature.Station))
                    {
                        createVehicleButton.IsEnabled = true;
                        doorLocationMenu.IsEnabled = true;
                    }
                    else
                    {
                        BtnEditSelectedMeasurements.IsEnabled = false;
                    }
                });
            }
        }

        /// <summary>
        /// Refreshes the door-location menu state whenever the device ribbon page becomes selected.
        /// Other pages need no refresh.
        /// </summary>
        private void RibbonControl_SelectionChanged(object sender, DevExpress.Garsator.Ribbon.RibbonPropertyChangedEventArgs e)
        {
            if (mainRibbonControl.SelectedPage == deviceRibbonPage)
                SetStatusChangeLocationsButton();
        }

        /// <summary>
        /// Enables the door-location menu only when the view model reports available vehicles and
        /// the license includes the Station feature. The control is set directly without the
        /// dispatcher, so callers must already be on the UI thread, as the ribbon handler is.
        /// </summary>
        private void SetStatusChangeLocationsButton()
        {
            bool vehicleCheck = mainViewModel.CheckAvailableVehicles();
            if(vehicleCheck == false)
            {
                doorLocationMenu.IsEnabled = false;
            } else
            {
                if (listLicTypes.Contains(CalvoMex.DRM.AuditFeature.Station))
                    doorLocationMenu.IsEnabled = true;
                else
                    doorLocationMenu.IsEnabled = false;
            }
        }

        /// <summary>
        /// Applies the show-active-devices-only setting to the three settings panels. When it is
        /// on, a panel stays visible only if at least one active device of its type exists. For
        /// example, with only an active pressure device, the speed and energy panels collapse. When
        /// it is off, all three panels are shown.
        /// </summary>
        private void ToggleSettingsVisibility()
        {
            bool visibility = App.SessionSettings.ShowActiveDevicesOnly;
            if (visibility)
            {
                ezspeedSettingsGrid.Visibility = mainViewModel.Connect.Devices.Any(d => d.Type == CalvoMex.EZAnything.Data.DeviceType.SpeedGap && d.IsActive) ? Visibility.Visible : Visibility.Collapsed;
                ezpressureSettingsGrid.Visibility = mainViewModel.Connect.Devices.Any(d => d.Type == CalvoMex.EZAnything.Data.DeviceType.Pressure && d.IsActive) ? Visibility.Visible : Visibility.Collapsed;
                ezenergySettingsGrid.Visibility = mainViewModel.Connect.Devices.Any(d => d.Type == CalvoMex.EZAnything.Data.DeviceType.EnergyReceiver && d.IsActive) ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                ezspeedSettingsGrid.Visibility = Visibility.Visible;
                ezpressureSettingsGrid.Visibility = Visibility.Visible;
                ezenergySettingsGrid.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Connects Wi-Fi devices by the IP addresses typed into a dialog. Without the Tap license
        /// feature, only one connected device is allowed, so the dialog is refused once any device
        /// shows "Connected".
        /// </summary>
        private async void addWifiDevice_ItemClick(object sender, DevExpress.Garsator.Bars.ItemClickEventArgs e)
        {
            var connecteddevices = mainViewModel.Connect.Devices.Where(x => x.ConnectionStatus == "Connected");
            if (connecteddevices.Count() >= 1 && !listLicTypes.Contains(CalvoMex.DRM.AuditFeature.Tap))
            {
                DevExpress.Garsator.Core.DXMessageBox.Show("Please check the software admin window for information regarding your license", "Device Limit Exceeded", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else{
                EnableSpinnyGifWithText(true, "Waiting On Wifi Device Window To Close");
                // The dialog splits the input into Values, one entry per comma-separated address.
                // For example, two addresses lead to two passes of the loop below.
                InputDialog inputBox = new InputDialog("Wi-Fi Connection", "Enter the IP address for each device (seperated by a comma):", "");

                inputBox.ShowDialog();
                try
                {
                    if (inputBox.Values.Any())
                    {
                        // The device controls stay disabled for the whole loop;
                        // refreshColsAndCtrls re-enables them afterwards on both the success and
                        // the exception path.
                        ToggleDeviceControls(false, "Connecting Devices... Please wait");
                        for (int i = 0; i < inputBox.Values.Count(); i++)
                        {
                            EnableSpinnyGifWithText(true, "Connecting Devices... Please wait");
                            // Each address is added as an unknown Wi-Fi device. A fixed 3-second
                            // pause follows before the list is checked, so each address costs at
                            // least 3 seconds.
                            mainViewModel.Connect.CreateAndConnectToUnknownDevice(inputBox.Values[i], CalvoMex.EZAnything.Data.ConnectionTypes.Wifi, false);
                            await System.Threading.Tasks.Task.Delay(3000);
                            // Devices still named "New Device" once initialization ends are
                            // treated as not identified and removed from the saved devices. The
                            // snapshot is taken with ToList, so removing devices does not disturb
                            // this loop.
                            var removethesedevices = mainViewModel.Connect.Devices.Where(x => x.Name == "New Device").ToList();
                            foreach (var device in removethesedevices)
                            {
                                // Polls every 2 seconds and only continues once the device's
                                // status is no longer Initializing.
                                while (device.Status == CalvoMex.EZAnything.Data.InitializationStatus.Initializing)
                                {
                                    await System.Threading.Tasks.Task.Delay(2000);
                                }
                                if (device.Name == "New Device")
                                {
                                    mainViewModel.Connect.SavedDevicesRemove(device);
                                }
                            }
                            // Rebinding ItemsSource after each pass makes the list view show the
                            // devices with placeholders removed.
                            ezDevicesListView.ItemsSource = mainViewModel.Connect.Devices;
                            EnableSpinnyGif(false);
                        }
                    }
                }
                catch
                {
                    SetStatusText(ErrorColor, "Not all devices were able to connect");
                    EnableSpinnyGifWithText(false, "");
                }

                refreshColsAndCtrls();
                EnableSpinnyGifWithText(false, "");
            }
           
        }

        /// <summary>
        /// Saves the database, flips the show-only-previously-connected setting and then runs a
        /// Bluetooth search. Each click alternates that setting between true and false before the
        /// search.
        /// </summary>
        private async void searchForDevicesButton_ItemClick(object sender, DevExpress.Garsator.Bars.ItemClickEventArgs e)
        {
            ToggleDeviceControls(false, "Finding Devices... Please wait");
            await mainViewModel.SaveDatabaseAsync();

            bool showPrevious = !App.SessionSettings.ShowOnlyPreviouslyConnectDevices;
            App.SessionSettings.ShowOnlyPreviouslyConnectDevices = showPrevious;

            // Any exception from the Bluetooth search is swallowed, so the list rebinding and
            // control refresh below always run.
            try
            {
                await mainViewModel.Connect.SearchForBluetoothDevices();
            }
            catch { }
            ezDevicesListView.ItemsSource = mainViewModel.Connect.Devices;
            refreshColsAndCtrls();
        }

        /// <summary>
        /// Re-enables the device controls and clears their busy text. It is the shared final step
        /// after adding or searching for devices.
        /// </summary>
        private async void refreshColsAndCtrls()
        {
            ToggleDeviceControls(true, "");
        }

        /// <summary>
        /// Starts ConnectAllDevices without awaiting it, so the handler returns at once while
        /// connection continues on the UI thread's async continuations.
        /// </summary>
        private async void connectAllDevicesButton_ItemClick(object sender, DevExpress.Garsator.Bars.ItemClickEventArgs e)
        {
            ConnectAllDevices();
        }

        /// <summary>
        /// Connects every listed device one at a time, then pushes the session settings for its
        /// type and the active door location. The session toggle stays disabled until all devices
        /// are done. With three devices, each one waits at least 2 seconds after its connect call,
        /// plus further 2-second polls, configuration pauses and door pauses.
        /// </summary>
        private async void ConnectAllDevices()
            {
            ToggleDeviceControls(false, "Connecting Devices... Please wait");
            toggleSessionButton.IsEnabled = false;

            foreach (CalvoMex.EZAnything.EZSimpleDevice d in mainViewModel.Connect.Devices)
            {
                // The connect call runs on the thread pool so the UI stays responsive. The fixed
                // 2-second wait gives the device time to leave its initial status before polling
                // starts.
                await Task.Run(() => mainViewModel.Connect.Select(d).ConnectToDevice());
                await Task.Delay(2000);
                // Keeps waiting while the device is connecting or connected but not yet
                // initialized. It stops as soon as the device becomes ready, fails initialization
                // or drops out of the connecting and connected states.
                while ((d.ConnectionStatus == "Connecting" || d.ConnectionStatus == "Connected") && (d.Status == CalvoMex.EZAnything.Data.InitializationStatus.Initializing || d.Status == CalvoMex.EZAnything.Data.InitializationStatus.None))
                {
                    await Task.Delay(2000);
                }
                // Speed devices get their settings only when Ready. Each limit is converted from
                // the user's speed units to the device base unit before it is sent.
                if (d.Type == CalvoMex.EZAnything.Data.DeviceType.SpeedGap && d.Status == CalvoMex.EZAnything.Data.InitializationStatus.Ready)
                {
                    double thisdouble = App.SessionSettings.ActualEzSpeedUpperTolerance;
                    if (thisdouble % 1 > 1)
                        thisdouble = Math.Truncate(thisdouble * 100) / 100;
                    thisdouble = Converters.UnitConverters.SpeedUnitsToBase(thisdouble, App.SessionSettings.SpeedUnits);    //Gets the speed in the base allowed by the devices for sending
                    mainViewModel.Connect.Select(d).SetUpperTolerance(thisdouble);

                    thisdouble = App.SessionSettings.ActualEzSpeedUpperWarning;
                    if (thisdouble % 1 > 1)
                        thisdouble = Math.Truncate(thisdouble * 100) / 100;

                    thisdouble = Converters.UnitConverters.SpeedUnitsToBase(thisdouble, App.SessionSettings.SpeedUnits);    //Gets the speed in the base allowed by the devices for sending
                    mainViewModel.Connect.Select(d).SetUpperWarning(thisdouble);

                    thisdouble = App.SessionSettings.ActualEzSpeedLowerTolerance;
                    if (thisdouble % 1 > 1)
                        thisdouble = Math.Truncate(thisdouble * 100) / 100;

                    thisdouble = Converters.UnitConverters.SpeedUnitsToBase(thisdouble, App.SessionSettings.SpeedUnits);    //Gets the speed in the base allowed by the devices for sending
                    mainViewModel.Connect.Select(d).SetLowerTolerance(thisdouble);

                    thisdouble = App.SessionSettings.ActualEzSpeedLowerWarning;
                    if (thisdouble % 1 > 1)
                        thisdouble = Math.Truncate(thisdouble * 100) / 100;

                    thisdouble = Converters.UnitConverters.SpeedUnitsToBase(thisdouble, App.SessionSettings.SpeedUnits);    //Gets the speed in the base allowed by the devices for sending
                    mainViewModel.Connect.Select(d).SetLowerWarning(thisdouble);


                    mainViewModel.Connect.Select(d).SetMode(App.SessionSettings.EZSpeedMode);

                    thisdouble = App.SessionSettings.ActualEzSpeedGapTolerance;
                    if (thisdouble % 1 > 1)
                        thisdouble = Math.Truncate(thisdouble * 100) / 100;

                    thisdouble = Converters.UnitConverters.SpeedUnitsToBase(thisdouble, App.SessionSettings.SpeedUnits);    //Gets the speed in the base allowed by the devices for sending

                    // With speed gap mode disabled, a gap tolerance of 0 is sent instead of the
                    // converted value.
                    if (!App.SessionSettings.EzSpeedGapModeDisabled)
                        mainViewModel.Connect.Select(d).SetGapTolerance(thisdouble);
                    else
                        mainViewModel.Connect.Select(d).SetGapTolerance(0);


                    // The combo box index is cast straight to the units enum. This relies on the
                    // combo box item order matching the enum's numeric values.
                    mainViewModel.Connect.Select(d).SetUnitsOfMeasurement((CalvoMex.EZAnything.Data.UnitsOfMeasurement)ezspeedUnitsCombobox.SelectedIndex);
                    // The setters come first, then SendTolerances and ConfigureDevice send the
                    // values. The 2-second pause gives the device time before the next step.
                    mainViewModel.Connect.Select(d).SendTolerances(true);
                    mainViewModel.Connect.Select(d).ConfigureDevice();
                    await Task.Delay(2000);
                }
                else if (d.Type == CalvoMex.EZAnything.Data.DeviceType.EnergyReceiver && d.Status == CalvoMex.EZAnything.Data.InitializationStatus.Ready)
                {
                    double thisdouble = App.SessionSettings.EzEnergyUtBase;
                    if (thisdouble % 1 > 1)
                        thisdouble = Math.Truncate(thisdouble * 100) / 100;
                    mainViewModel.Connect.Select(d).SetUpperTolerance(thisdouble);
                    thisdouble = App.SessionSettings.EzEnergyUwBase;
                    if (thisdouble % 1 > 1)
                        thisdouble = Math.Truncate(thisdouble * 100) / 100;
                    mainViewModel.Connect.Select(d).SetUpperWarning(thisdouble);
                    thisdouble = App.SessionSettings.EzEnergyLtBase;
                    if (thisdouble % 1 > 1)
                        thisdouble = Math.Truncate(thisdouble * 100) / 100;
                    mainViewModel.Connect.Select(d).SetLowerTolerance(thisdouble);
                    thisdouble = App.SessionSettings.EzEnergyLwBase;
                    if (thisdouble % 1 > 1)
                        thisdouble = Math.Truncate(thisdouble * 100) / 100;
                    mainViewModel.Connect.Select(d).SetLowerWarning(thisdouble);
                    // As for speed, a disabled gap mode sends 0 as the gap tolerance.
                    if (!App.SessionSettings.EzEnergyGapModeDisabled)
                        mainViewModel.Connect.Select(d).SetGapTolerance(App.SessionSettings.EzEnergyGtBase);
                    else
                        mainViewModel.Connect.Select(d).SetGapTolerance(0);

                    mainViewModel.Connect.Select(d).SetMaxAngle(App.SessionSettings.EzEnergyMaBase);
                    mainViewModel.Connect.Select(d).SetRadiusofCurvature(App.SessionSettings.EzEnergyRaBase);
                    mainViewModel.Connect.Select(d).SetAngleforSpeed(App.SessionSettings.EzEnergyMmAngleBase);
                    mainViewModel.Connect.Select(d).SetMode(App.SessionSettings.EZEnergyMode);
                    mainViewModel.Connect.Select(d).SetUnitsOfMeasurement(App.SessionSettings.EnergyUnits);
                    mainViewModel.Connect.Select(d).ConfigureDevice();
                    await Task.Delay(2000);
                }
                else if (d.Type == CalvoMex.EZAnything.Data.DeviceType.Pressure && d.Status == CalvoMex.EZAnything.Data.InitializationStatus.Ready)
                {
                    mainViewModel.Connect.Select(d).SetUnitsOfMeasurement(App.SessionSettings.PressureUnits);
                    mainViewModel.Connect.Select(d).SetMode(App.SessionSettings.EZPressureMode);
                    mainViewModel.Connect.Select(d).SendTolerances(true);
                    mainViewModel.Connect.Select(d).ConfigureDevice();
                    await Task.Delay(2000);
                }
                // Runs for every device, whatever its type or status, as long as some location is
                // active. The first active location is the one used.
                if (mainViewModel.LocationViewModel.Locations.Any(m => m.IsActive))
                {

                    // Only with the Station feature is the door shown and activated on the device.
                    // The location name chooses the door. For example, "Right Rear Window" maps to
                    // RightRear and "Trunk" maps to Trunk. Any name not in this list leaves the
                    // door value at 0.
                    if (listLicTypes.Contains(CalvoMex.DRM.AuditFeature.Station))
                    {
                        Console.WriteLine("set door");
                        CalvoMex.EZAnything.Data.DoorLocation olddoor = 0;
                        if (mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Left Front Door" || mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Left Front Window")
                            olddoor = CalvoMex.EZAnything.Data.DoorLocation.FrontDoor;
                        else if (mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Left Rear Door" || mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Left Rear Window")
                            olddoor = CalvoMex.EZAnything.Data.DoorLocation.BackDoor;
                        else if (mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Right Front Door" || mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Right Front Window")
                            olddoor = CalvoMex.EZAnything.Data.DoorLocation.RightFront;
                        else if (mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Right Rear Door" || mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Right Rear Window")
                            olddoor = CalvoMex.EZAnything.Data.DoorLocation.RightRear;
                        else if (mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Trunk")
                            olddoor = CalvoMex.EZAnything.Data.DoorLocation.Trunk;
                        // The door is displayed first and activated 3 seconds later, with a
                        // further 2-second pause before the next device.
                        mainViewModel.Connect.Select(d).DisplayDoors(olddoor);
                        await Task.Delay(3000);
                        mainViewModel.Connect.Select(d).ActivateDoor(olddoor);
                        await Task.Delay(2000);
                    }
                    // The active location is assigned to the device even without the Station
                    // feature.
                    d.Location = mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault();
                }
            }
            // After the last device, a one-second pause comes before the session toggle is
            // re-enabled. The door location, device controls and record state are then refreshed
            // from the new connection states.
            await Task.Delay(1000);
            toggleSessionButton.IsEnabled = true;
            CheckActiveDoorLocation();

            ToggleDeviceControls(true, "");
            ToggleRecordState();
           
        }
    }
}
