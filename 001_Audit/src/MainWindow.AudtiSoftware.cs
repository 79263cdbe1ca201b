/*
 * Connects or disconnects the measurement device the user double-clicks in the main window's
 * device list, then pushes the session's tolerances, mode, units and door location to it. A
 * connection limit based on the license status and the licensed feature list (listLicTypes) is
 * checked first. Every device command goes through mainViewModel.Connect.Select(device). Instead
 * of waiting for callbacks, the handler polls the device's Status and ConnectionStatus between
 * fixed delays. Controls are disabled while it works and are restored on most exit paths, and the
 * record and download buttons are recomputed from the state of all devices.
 */
using DevExpress.Garsator.Core;
using System;
using System.Windows;
using System.Linq;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using Audit.Data.Models;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Media;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.ServiceProcess;
using Audit.DataAccess;
using Audit.DataAccess.Models;
using Audit.Data.DataAccess;
using Audit.Classes;
using System.Xml.Linq;
using Audit.Converters;
using Audit.Controls;
using Audit.DataAccess.Repositories;
using CalvoMex.DRM;

namespace Audit
{
    public partial class MainWindow : DXRibbonWindow
    {
        #region Events
        /// <summary>
        /// Disconnects the selected device if it is connected and fully initialized, and otherwise
        /// tries to connect and configure it. It is async void, so the UI stays responsive during
        /// the delays and polling loops but nothing can await its completion.
        /// </summary>
        private async void DoubleClickEzDevice(object sender, MouseButtonEventArgs e)
        {
            #region Limit 1 Device
            {
                // Counts the devices whose status string is "Connected". The same field is
                // incremented and decremented later in this method, and the connect-path checks
                // rely on it.
                numConnectedDevices = mainViewModel.Connect.Devices.Where(x => x.ConnectionStatus == "Connected").Count();
                // Defaults to CommunicationError, so when App.MyProductChecker is null the code
                // takes the restricted branch below.
                EzKey.EzKeyStatus keyStatus = EzKey.EzKeyStatus.CommunicationError;
                if(App.MyProductChecker != null)
                    keyStatus = App.MyProductChecker.CheckProductLicense();
                // For these statuses, a single-product key or a license failure, more than one
                // connected device blocks the action. For example, with ServerError and two
                // connected devices, the message is shown and the method returns before any
                // control is disabled.
                if (keyStatus == EzKey.EzKeyStatus.EzSpeedOnly || keyStatus == EzKey.EzKeyStatus.EzPressureOnly || keyStatus == EzKey.EzKeyStatus.EzEnergyOnly || keyStatus == EzKey.EzKeyStatus.TdkBlockDeviceNotFound || keyStatus == EzKey.EzKeyStatus.ServerError || keyStatus == EzKey.EzKeyStatus.CommunicationError)
                {
                    if (numConnectedDevices > 1)
                    {
                        Application.Current.Dispatcher.Invoke(() => { DXMessageBox.Show("Please check the software admin window for information regarding your license"); });
                        return;
                    }
                }
            }
            #endregion
            #region Check Device Selection Change
            // SelectedValue is null when nothing is selected. The null checks further down rely on
            // that.
            EZSimpleDevice device = (EZSimpleDevice)ezDevicesListView.SelectedValue;
            // The selected index is cast directly to ConnectionTypes, so the combo box items must
            // be listed in the same order as the enum values.
            ConnectionTypes type = (ConnectionTypes)connectionTypeComboBox.SelectedIndex;
            toggleSessionButton.IsEnabled = false;
            if (device != null)
            {
                // Picks the wait message from the current state: a connected device is about to be
                // disconnected, anything else is about to be connected.
                ToggleDeviceControls(false, device.ConnectionStatus == "Connected" ? "Disconnecting Device... Please wait" : "Connecting Device... Please wait");
                ezDevicesListView.IsEnabled = false;
            }
            if (mainViewModel.Connect.Devices.Any())
            {
                #region Change the IP Address
                // A right-click lets the user replace the stored IP address. Accepting a value
                // also sets BluetoothAddress to 0.
                if (e.RightButton == MouseButtonState.Pressed && device != null)
                {
                    InputDialog inputBox = new InputDialog("Wifi Connection", "Enter the IP address for the device:", device.IpAddress);
                    inputBox.ShowDialog();
                    // If the dialog returns no values, an error alert is queued and the controls
                    // disabled above are restored before returning, so the list does not stay
                    // locked.
                    if (inputBox.Values.Any())
                    {
                        device.IpAddress = inputBox.Values[0];
                        device.BluetoothAddress = 0;
                    }
                    else
                    {
                        AlertQueue.Enqueue(new AlertInfo() { Title = "Error", Caption = "No value entered.", ButtonOptions = MessageBoxButton.OK });
                        ezDevicesListView.IsEnabled = true;
                        toggleSessionButton.IsEnabled = true;
                        CheckActiveDoorLocation();
                        EnableSpinnyGif(false);
                        ToggleDeviceControls(true, "");
                        return;
                    }
                }
                #endregion
                // A right-click with no selection ends here, and toggleSessionButton stays
                // disabled.
                if (device == null) return;
                #region WI-FI Connection
                // The IP prompt appears only for Wi-Fi, a disconnected device and an empty stored
                // address. A device that already has an IP connects without a prompt.
                if (string.IsNullOrEmpty(device.IpAddress) && type == ConnectionTypes.WIFI && device.ConnectionStatus == "Disconnected")
                {
                    InputDialog inputBox = new InputDialog("Wi-Fi Connection", "Enter the IP address for the device:", "");
                    inputBox.ShowDialog();
                    if (inputBox.Values.Any())
                    {
                        device.IpAddress = inputBox.Values[0];
                        device.BluetoothAddress = 0;
                    }
                    else
                    {
                        AlertQueue.Enqueue(new AlertInfo() { Title = "Error", Caption = "No value entered.", ButtonOptions = MessageBoxButton.OK });
                        ezDevicesListView.IsEnabled = true;
                        toggleSessionButton.IsEnabled = true;
                        CheckActiveDoorLocation();
                        EnableSpinnyGif(false);
                        ToggleDeviceControls(true, "");
                        return;
                    }
                }
                #endregion
            }
            #endregion
            if (device == null) return;
            #region Disconnect from Device
            // The disconnect path needs both "Connected" and Complete. A device that is connected
            // but still initializing falls through to the connect path instead.
            if (device.ConnectionStatus == "Connected" && device.Status == InitializationStatus.Complete)
            {
                device.SessionActive = false;
                // The session is ended before disconnecting. The 500 ms pause lets the session
                // flags settle before the session and location buttons are recomputed from them.
                mainViewModel.Connect.Select(device).EndSession();
                await Task.Delay(500);
                SetStatusSessionButton();
                SetStatusChangeLocationsButton();
                // Downloading is disabled once no pressure or energy device has an active session.
                if(!mainViewModel.Connect.Devices.Any(m => (m.Type == DeviceType.Pressure || m.Type == DeviceType.Energy) && m.SessionActive))
                    Application.Current.Dispatcher.Invoke(() => downloadDataButton.IsEnabled = false);
                // The disconnect runs on a thread-pool task so the UI thread is not blocked while
                // it completes.
                await Task.Run(() => mainViewModel.Connect.Select(device).DisconnectFromDevice(false));
                numConnectedDevices--;
                // The status is reset so ToggleRecordState no longer counts this device as
                // initialized.
                device.Status = InitializationStatus.Not_Initiated;
                // Checks every 100 ms and keeps looping until the status string reads
                // "Disconnected".
                while (device.ConnectionStatus != "Disconnected")
                {
                    await Task.Delay(100);
                }
                ToggleDeviceControls(true, "");
                ToggleRecordState();
                ezDevicesListView.IsEnabled = true;
                toggleSessionButton.IsEnabled = true;
                CheckActiveDoorLocation();
                return;
            }
            #endregion
            #region Connect to device
            // Connecting is allowed when no device is counted as connected, or when the license
            // includes the EzDeps feature.
            if (numConnectedDevices < 1 || listLicTypes.Contains(CalvoMex.DRM.AuditFeature.EzDeps))
            {
                Console.WriteLine(@"initialize");
                device.Status = InitializationStatus.Initializing;
                await Task.Run(() => mainViewModel.Connect.Select(device).ConnectToDevice());
                // Waits a fixed 5 seconds, then re-checks every 3 seconds while the device still
                // reports Initializing, showing the spinner text each time.
                await Task.Delay(5000);
                while (device.Status == InitializationStatus.Initializing)
                {
                    EnableSpinnyGifWithText(true, "Initializing");
                    await Task.Delay(3000);
                }
            }
            else
            {
                if(!listLicTypes.Contains(CalvoMex.DRM.AuditFeature.EzDeps))
                {
                    // The count is compared with the live device list. If no device currently
                    // reports "Connected", the count is decremented and the connection goes ahead.
                    // For example, a count of 1 with zero connected devices drops to 0 and the
                    // connect proceeds.
                    if (numConnectedDevices >= 1 && !mainViewModel.Connect.Devices.Any(x => x.ConnectionStatus == "Connected"))
                    {
                        numConnectedDevices--;
                        Console.WriteLine(@"initialize");
                        device.Status = InitializationStatus.Initializing;
                        await Task.Run(() => mainViewModel.Connect.Select(device).ConnectToDevice());
                        await Task.Delay(5000);
                        while (device.Status == InitializationStatus.Initializing)
                        {
                            EnableSpinnyGifWithText(true, "Initializing");
                            await Task.Delay(3000);
                        }
                    }
                    else
                    {
                        // In this case the device's Status is left unchanged, so the Complete
                        // check below fails and only the spinner is turned off.
                        DXMessageBox.Show("Your license only allows 1 device connected at a time,  Please disconnect your current device to connect to this one.", "License Warning", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                }
            }

            // Configuration only happens once initialization has completed. Otherwise only the
            // spinner is stopped.
            if (device.Status == InitializationStatus.Complete)
            {
                numConnectedDevices++;
                #region Move Settings Panel of Device Type to Top
                // Removing the panel first is required because a WPF element can only appear once
                // in a Children collection. Inserting at index 1 puts it directly after the first
                // child. Any exception is caught and logged, so the reordering never stops
                // configuration.
                try
                {
                    switch (device.Type)
                    {
                        case DeviceType.Energy:
                            mainSettingsGrid.Children.Remove(ezenergySettingsGrid);
                            mainSettingsGrid.Children.Insert(1, ezenergySettingsGrid);
                            break;
                        case DeviceType.EzSpeed:
                            mainSettingsGrid.Children.Remove(ezspeedSettingsGrid);
                            mainSettingsGrid.Children.Insert(1, ezspeedSettingsGrid);
                            break;
                        case DeviceType.Pressure:
                            mainSettingsGrid.Children.Remove(ezpressureSettingsGrid);
                            mainSettingsGrid.Children.Insert(1, ezpressureSettingsGrid);
                            break;
                    }
                }
                catch (Exception) { Console.WriteLine(@"Error Occurred"); }
                #endregion
                Console.WriteLine(@"configure device");
                #region Setup EZ Speed Device
                if (device.Type == DeviceType.EzSpeed)
                {
                    // Each EzSpeed tolerance is converted and rounded for the device's units
                    // before it is sent. See ConvertandRoundTolerance for the rules per unit.
                    double temp = ConvertandRoundTolerance(device, App.SessionSettings.ActualEzSpeedUpperTolerance);
                    mainViewModel.Connect.Select(device).SetUpperTolerance(temp);
                    temp = ConvertandRoundTolerance(device, App.SessionSettings.ActualEzSpeedUpperWarning);
                    mainViewModel.Connect.Select(device).SetUpperWarning(temp);
                    temp = ConvertandRoundTolerance(device, App.SessionSettings.ActualEzSpeedLowerWarning);
                    mainViewModel.Connect.Select(device).SetLowerWarning(temp);
                    temp = ConvertandRoundTolerance(device, App.SessionSettings.ActualEzSpeedLowerTolerance);
                    mainViewModel.Connect.Select(device).SetLowerTolerance(temp);
                    mainViewModel.Connect.Select(device).SetMode(App.SessionSettings.EZSpeedMode);
                    // When gap mode is disabled, a gap tolerance of 0 is sent instead of the
                    // configured value.
                    if(!App.SessionSettings.EzSpeedGapModeDisabled)
                    {
                        temp = ConvertandRoundTolerance(device, App.SessionSettings.ActualEzSpeedGapTolerance);
                        mainViewModel.Connect.Select(device).SetGapTolerance(temp);
                    }
                    else
                    {
                        mainViewModel.Connect.Select(device).SetGapTolerance(0);
                    }
                    // The units come from the EzSpeed units combo box index, so its item order
                    // must match UnitsOfMeasurement.
                    mainViewModel.Connect.Select(device).SetUnitsOfMeasurement((UnitsOfMeasurement)ezspeedUnitsCombobox.SelectedIndex);

                    // There is a 2-second pause after the setters, before the tolerances are sent
                    // and the device is configured.
                    await Task.Delay(2000);
                    mainViewModel.Connect.Select(device).SendTolerances(true);
                    mainViewModel.Connect.Select(device).ConfigureDevice();
                }
                else if (device.Type == DeviceType.Energy)
                {
                    // Energy tolerances are sent as stored in the session settings, with no
                    // conversion or rounding.
                    mainViewModel.Connect.Select(device).SetUpperTolerance(App.SessionSettings.EzEnergyUtBase);
                    mainViewModel.Connect.Select(device).SetUpperWarning(App.SessionSettings.EzEnergyUwBase);
                    mainViewModel.Connect.Select(device).SetLowerWarning(App.SessionSettings.EzEnergyLwBase);
                    mainViewModel.Connect.Select(device).SetLowerTolerance(App.SessionSettings.EzEnergyLtBase);
                    if(!App.SessionSettings.EzEnergyGapModeDisabled)
                        mainViewModel.Connect.Select(device).SetGapTolerance(App.SessionSettings.EzEnergyGtBase);
                    else
                        mainViewModel.Connect.Select(device).SetGapTolerance(0);

                    mainViewModel.Connect.Select(device).SetMode(App.SessionSettings.EZEnergyMode);
                    mainViewModel.Connect.Select(device).SetUnitsOfMeasurement(App.SessionSettings.EnergyUnits);

                    mainViewModel.Connect.Select(device).SetMaxAngle(App.SessionSettings.EzEnergyMaBase);
                    mainViewModel.Connect.Select(device).SetAngleforSpeed(App.SessionSettings.EzEnergyMmAngleBase);
                    mainViewModel.Connect.Select(device).SetRadiusofCurvature(App.SessionSettings.EzEnergyRaBase);
                    mainViewModel.Connect.Select(device).SendTolerances(true);
                    mainViewModel.Connect.Select(device).ConfigureDevice();
                    // For energy devices the 2-second pause comes after ConfigureDevice, before
                    // the door setup.
                    await Task.Delay(2000);
                }
                else if (device.Type == DeviceType.Pressure)
                {
                    // A pressure device is reconfigured only when its units or mode differ from
                    // the session settings. For example, if the units already match and only the
                    // mode differs, one setter runs and ConfigureDevice is still called once.
                    bool configure = false;
                    if (device.UnitsOfMeasurement != App.SessionSettings.PressureUnits)
                    {
                        mainViewModel.Connect.Select(device).SetUnitsOfMeasurement(App.SessionSettings.PressureUnits);
                        configure = true;
                    }
                    if (device.Mode != App.SessionSettings.EZPressureMode)
                    {
                        mainViewModel.Connect.Select(device).SetMode(App.SessionSettings.EZPressureMode);
                        configure = true;
                    }
                    if(configure)
                    {
                        await Task.Delay(2000);
                        mainViewModel.Connect.Select(device).ConfigureDevice();
                    }
                }
                #endregion
                #region Setup Door Options
                // Door setup only runs when some location is marked active. The first active
                // location is used throughout.
                if (mainViewModel.LocationViewModel.Locations.Any(m => m.IsActive))
                {
                    if (listLicTypes.Contains(CalvoMex.DRM.AuditFeature.DoorTesting))
                    {
                        Console.WriteLine(@"set door");
                        // LeftFrontDoor stays as the default when the active location name matches
                        // none of the strings below. Both the door and window names map to the
                        // window value, and "Trunk" maps to BLR.
                        DoorLocation c = DoorLocation.LeftFrontDoor;
                        if (mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Left Front Door" || mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Left Front Window") c = DoorLocation.LeftFrontWindow;
                        else if (mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Left Rear Door" || mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Left Rear Window") c = DoorLocation.LeftRearWindow;
                        else if (mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Right Front Door" || mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Right Front Window") c = DoorLocation.RightFrontWindow;
                        else if (mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Right Rear Door" || mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Right Rear Window") c = DoorLocation.RightRearWindow;
                        else if (mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Trunk") c = DoorLocation.BLR;
                        // The doors are displayed first and the chosen door is activated 3 seconds
                        // later, followed by another 2-second pause.
                        mainViewModel.Connect.Select(device).DisplayDoors(c);
                        await Task.Delay(3000);
                        mainViewModel.Connect.Select(device).ActivateDoor(c);
                        await Task.Delay(2000);
                    }
                    // The location is assigned even when the license lacks DoorTesting. Only the
                    // device door commands depend on that feature.
                    device.Location = mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault();
                }
                #endregion
            }
            else EnableSpinnyGif(false);
            #endregion
            #region Device Initialization
            // The session button is re-enabled unless some device is running an active session in
            // SPC_Live mode.
            if (!mainViewModel.Connect.Devices.Any(m => m.Mode == DeviceMode.SPC_Live && m.SessionActive)) toggleSessionButton.IsEnabled = true;
            CheckActiveDoorLocation();
            ToggleDeviceControls(true, "");
            ToggleRecordState();
            // Downloading requires an active pressure or energy session and the EzSpeedDownload
            // feature. Otherwise the button is disabled.
            if (mainViewModel.Connect.Devices.Any(m => (m.Type == DeviceType.Pressure || m.Type == DeviceType.Energy) && m.SessionActive) && listLicTypes.Contains(CalvoMex.DRM.AuditFeature.EzSpeedDownload)) Application.Current.Dispatcher.Invoke(() => downloadDataButton.IsEnabled = true);
            else Application.Current.Dispatcher.Invoke(() => downloadDataButton.IsEnabled = false);
            ezDevicesListView.IsEnabled = true;
            // A 1-second pause comes before refreshing the list, so status changes made during
            // connection show up in the rows.
            await Task.Delay(1000);
            ezDevicesListView.Items.Refresh();
            canDelete = true;
            #endregion
        }
        /// <summary>
        /// Prepares an EzSpeed tolerance in the device's units. For meters or feet per second, it
        /// converts from App.SessionSettings.SpeedUnits with UnitConverters.SpeedUnitsToBase and
        /// rounds to a whole number, away from zero, so 12.5 becomes 13. For inches per second it
        /// rounds to 3 decimals, so 1.23456 becomes 1.235. For any other unit it truncates to 2
        /// decimals: 3.14159 becomes 314.159, then 314, then 3.14. Negative values give a negative
        /// val % 1, so they skip the truncation unchanged, and whole numbers are returned as they
        /// are.
        /// </summary>
        public double ConvertandRoundTolerance(EZSimpleDevice device, double val)
        {
            if(device.UnitsOfMeasurement == UnitsOfMeasurement.MetersPerSecond || device.UnitsOfMeasurement == UnitsOfMeasurement.FeetPerSecond)
            {
                val = val = UnitConverters.SpeedUnitsToBase(val, App.SessionSettings.SpeedUnits);
                val = Math.Round(val, 0, MidpointRounding.AwayFromZero);
            } 
            else if(device.UnitsOfMeasurement == UnitsOfMeasurement.InchesPerSecond)
            {
                val = Math.Round(val, 3, MidpointRounding.AwayFromZero);
            }
            else
            {
                if(val % 1 > 0) val = Math.Truncate(val *100) / 100;
            }
            return val;
        }
        /// <summary>
        /// Enables recording when some initialized pressure or energy device exists and the
        /// EzSpeedDownload feature is licensed. While any session is active the button is left in
        /// its current state rather than changed. Without an eligible device or the feature, it is
        /// disabled.
        /// </summary>
        private void ToggleRecordState()
        {
            #region If device is capable of recording data
            if (mainViewModel.Connect.Devices.Any(m => m.Status == InitializationStatus.Complete && (m.Type == DeviceType.Pressure || m.Type == DeviceType.Energy)) && listLicTypes.Contains(CalvoMex.DRM.AuditFeature.EzSpeedDownload))
            {
                if(!mainViewModel.Connect.Devices.Any(m => m.SessionActive))
                    recordDataButton.IsEnabled = true;
            }
            else
            {
                recordDataButton.IsEnabled = false;
            }
            #endregion
        }
        /// <summary>
        /// Stores the selected index as the enabled connection type in the session settings. The
        /// combo box items must be in ConnectionTypes enum order.
        /// </summary>
        private void connectionTypeComboBox_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            App.SessionSettings.EnabledConnectionTypes = (ConnectionTypes)connectionTypeComboBox.SelectedIndex;
        }
        #endregion
    }
}
