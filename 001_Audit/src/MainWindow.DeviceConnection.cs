/*
 * Keeps the device ribbon controls and settings editors in step with the session settings and the
 * connected devices, and drives how devices get connected. The Wi-Fi and connect-all paths first
 * disable the device controls. Each device that initializes is then passed to
 * InitializeConnectedDevice, which pushes the session's units, tolerances, modes and active door
 * location to it. DoDeviceConnectedTasks then re-enables the controls and refreshes the device
 * list. App.SessionSettings, mainViewModel.Connect.Devices and listLicTypes are shared by every
 * method here, and the small setters marshal onto the UI dispatcher so they can be called from
 * background threads.
 */
using DevExpress.Garsator.Bars;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Editors;
using DevExpress.Garsator.Grid;
using CalvoMex.DRM;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Garsator.Ribbon;
using Audit.Data;
using Audit.Data.ViewModels;
using Audit.Data.Models;
using Audit.Data.Constants;
using MahApps.Metro.Controls;

namespace Audit
{
    public partial class MainWindow : DXRibbonWindow
    {
        /// <summary>
        /// Copies the session's energy gap-mode-disabled flag onto its checkbox; Dispatcher.Invoke
        /// blocks the caller until the UI thread has applied it.
        /// </summary>
        private void SetEnergyGTDisabled()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                energyGapModeDisabledCheckbox.IsChecked = App.SessionSettings.EzEnergyGapModeDisabled;
            });
        }

        private void SetEnergyGTEditor()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ezenergyGapToleranceEditor.Text = App.SessionSettings.EzEnergyGtBase.ToString();
                // The tolerance editor is enabled only while the checkbox is unchecked, so
                // SetEnergyGTDisabled should run first. This relies on IsChecked holding true or
                // false, because .Value on a null result throws InvalidOperationException.
                ezenergyGapToleranceEditor.IsEnabled = (!energyGapModeDisabledCheckbox.IsChecked).Value;
            });
        }

        /// <summary>
        /// Speed counterpart of SetEnergyGTDisabled; SetSpeedGTEditor reads the checkbox this sets.
        /// </summary>
        private void SetSpeedGTDisabled()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                speedGapModeDisabledCheckbox.IsChecked = App.SessionSettings.EzSpeedGapModeDisabled;
            });
        }

        private void SetSpeedGTEditor()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ezspeedGapToleranceEditor.Text = App.SessionSettings.EzSpeedGtBase.ToString();
                // Same rule as the energy editor: enabled only when the speed checkbox is
                // unchecked, and IsChecked must not be null.
                ezspeedGapToleranceEditor.IsEnabled = (!speedGapModeDisabledCheckbox.IsChecked).Value;
            });
        }

        /// <summary>
        /// Shows the session's base max-angle value as text, formatted with ToString under the
        /// current culture.
        /// </summary>
        private void SetEnergyMAEditor()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ezenergyMaxAngleEditor.Text = App.SessionSettings.EzEnergyMaBase.ToString();
            });
        }

        private void SetEnergyCREditor()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ezenergyRadiusEditor.Text = App.SessionSettings.EzEnergyRaBase.ToString();
            });
        }

        private void SetEnergySAEditor()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ezEnergyMultimodeEditor.Text = App.SessionSettings.EzEnergyMmAngleBase.ToString();
            });
        }

        /// <summary>
        /// If any device has an active session, the setup controls are locked and the button offers
        /// to end it; otherwise they are unlocked and it offers to start one.
        /// </summary>
        private void SetStatusSessionButton()
        {
            if (mainViewModel.Connect.Devices.Any(m => m.SessionActive == true))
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
                Application.Current.Dispatcher.Invoke(() =>
                {
                    toggleSessionButton.IsChecked = false;
                    toggleSessionButton.Content = "Start Session";
                    BtnEditSelectedMeasurements.IsEnabled = true;
                    mainSettingsGrid.IsEnabled = true;
                    locationsGrid.IsEnabled = true;
                    ManageVehicles.IsEnabled = true;
                    managemeasurmentsbtn.IsEnabled = true;
                    // Vehicle creation and the door menu are re-enabled only with the Locations
                    // license. Without it, the edit-measurements button set to true above is
                    // turned back off, while createVehicleButton and doorLocationMenu keep
                    // whatever state they already had.
                    if (listLicTypes.Contains(AuditFeature.Locations))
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

        private void RibbonControl_SelectionChanged(object sender, RibbonPropertyChangedEventArgs e)
        {
            // Refreshes the door menu only when the device page becomes the selected ribbon page.
            if (mainRibbonControl.SelectedPage == deviceRibbonPage)
                SetStatusChangeLocationsButton();
        }

        private void SetStatusChangeLocationsButton()
        {
            // The door menu needs both an available vehicle and the Locations license. Unlike the
            // setters above this runs on the caller's thread, which is the UI thread when called
            // from the ribbon event.
            var canCreateVehicle = mainViewModel.CheckAvailableVehicles();
            if (!canCreateVehicle)
            {
                doorLocationMenu.IsEnabled = false;

            }
            else
            {
                if (listLicTypes.Contains(AuditFeature.Locations))
                    doorLocationMenu.IsEnabled = true;
                else
                    doorLocationMenu.IsEnabled = false;
            }
        }

        private void ToggleSettingsVisibility()
        {
            // With ShowActiveDevicesOnly set, each settings panel is visible only if at least one
            // active device of its type exists. For example, a single active EZSpeed shows only
            // the speed panel and collapses the other four; with the flag off, all five panels are
            // shown.
            var _toggleVisibility = App.SessionSettings.ShowActiveDevicesOnly;

            if (_toggleVisibility)
            {
                ezspeedSettingsGrid.Visibility = mainViewModel.Connect.Devices.Any(d => d.Type == DeviceType.EZSpeed && d.IsActive) ? Visibility.Visible : Visibility.Collapsed;
                ezpressureSettingsGrid.Visibility = mainViewModel.Connect.Devices.Any(d => d.Type == DeviceType.EZPressure && d.IsActive) ? Visibility.Visible : Visibility.Collapsed;
                ezenergySettingsGrid.Visibility = mainViewModel.Connect.Devices.Any(d => d.Type == DeviceType.EZEnergy && d.IsActive) ? Visibility.Visible : Visibility.Collapsed;
                nextGenSettingsGrid.Visibility = mainViewModel.Connect.Devices.Any(d => d.Type == DeviceType.PulseMeterNG100 && d.IsActive) ? Visibility.Visible : Visibility.Collapsed;
                ezpinchSettingsGrid.Visibility = mainViewModel.Connect.Devices.Any(d => d.Type == DeviceType.StrainGauge && d.IsActive) ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                ezspeedSettingsGrid.Visibility = Visibility.Visible;
                ezpressureSettingsGrid.Visibility = Visibility.Visible;
                ezenergySettingsGrid.Visibility = Visibility.Visible;
                nextGenSettingsGrid.Visibility = Visibility.Visible;
                ezpinchSettingsGrid.Visibility = Visibility.Visible;
            }
        }

        private async void addWifiDevice_ItemClick(object sender, ItemClickEventArgs e)
        {
            var connecteddevices = mainViewModel.Connect.Devices.Where(x => x.ConnectionStatus == ConnectionStatuses.Connected);
            // Example: one device already connected and no TwoDevices license gives a count of 1,
            // so the message box appears and no dialog opens.
            if (connecteddevices.Count() >= 1 && !listLicTypes.Contains(AuditFeature.TwoDevices))
            {
                DXMessageBox.Show("Please check the software admin window for information regarding your license", "Device Limit Exceeded", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            EnableSpinnyGifWithText(true, "Waiting On Wifi Device Window To Close");
            // ShowDialog is modal, so the code below runs only after the dialog closes; each entry
            // in Values is then connected in turn.
            var inputBox = new InputDialog("Wi-Fi Connection", "Enter the IP address for each device (seperated by a comma):", "");
            inputBox.ShowDialog();

            try
            {
                if (inputBox.Values.Any())
                {
                    ToggleDeviceControls(false, "Connecting Devices... Please wait");
                    for (int i = 0; i < inputBox.Values.Count(); i++)
                    {
                        EnableSpinnyGifWithText(true, "Connecting Devices... Please wait");
                        // The device is created under the placeholder name and given 3 seconds
                        // before the list is checked for devices still carrying that name.
                        mainViewModel.Connect.CreateAndConnectToUnknownDevice(inputBox.Values[i], ConnectionTypes.Wifi, false);

                        await Task.Delay(3000);

                        // ToList takes a snapshot, so removing a device inside the loop does not
                        // change the sequence being enumerated.
                        var removethesedevices = mainViewModel.Connect.Devices.Where(x => x.Name == "New Device").ToList();

                        foreach (var rdevice in removethesedevices)
                        {
                            // Polls every 2 seconds until this device's initialization is no
                            // longer Working; the loop has no timeout.
                            while (rdevice.Status == InitializationStatus.Working)
                            {
                                await Task.Delay(2000);
                            }

                            // The name is checked again after waiting, because a device that
                            // identified itself during initialization no longer has the
                            // placeholder name. Placeholder devices are removed from the saved
                            // list; renamed ones are configured and followed by the
                            // post-connection tasks.
                            if (rdevice.Name == "New Device")
                            {
                                mainViewModel.Connect.SavedDevicesRemove(rdevice);
                            }
                            else
                            {
                                await InitializeConnectedDevice(rdevice);
                                await DoDeviceConnectedTasks();
                            }
                        }
                        // Rebinds the list after each address so newly identified devices appear
                        // before the next address is tried.
                        ezDevicesListView.ItemsSource = mainViewModel.Connect.Devices;

                        EnableSpinnyGif(false);
                    }
                }
            }
            catch
            {
                // An exception from any address ends the loop, so later addresses are not
                // attempted; the controls are still restored after the catch.
                SetStatusText(ErrorColor, "Not all devices were able to connect");
                EnableSpinnyGifWithText(false, "");
            }
            // Runs whether or not an exception occurred, so the device controls disabled at the
            // start come back on.
            refreshColsAndCtrls();
            EnableSpinnyGifWithText(false, "");
        }
        private async void searchForDevicesButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            ToggleDeviceControls(false, "Finding Devices... Please wait");

            // The database is saved before searching so pending changes are written before the
            // device list is rebuilt.
            await mainViewModel.SaveDatabaseAsync();

            // Each click inverts this setting, so successive searches alternate between the two
            // values.
            App.SessionSettings.ShowOnlyPreviouslyConnectDevices = !App.SessionSettings.ShowOnlyPreviouslyConnectDevices;

            try
            {
                // Search errors are ignored so that the list rebind and control re-enable below
                // still happen.
                await mainViewModel.Connect.SearchForBluetoothDevices();
            }
            catch { }
            ezDevicesListView.ItemsSource = mainViewModel.Connect.Devices;
            refreshColsAndCtrls();
        }

        /// <summary>
        /// Contains no await, so it completes synchronously even though it is declared async void.
        /// </summary>
        private async void refreshColsAndCtrls()
        {
            ToggleDeviceControls(true, "");
        }

        private async void connectAllDevicesButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            // ConnectAllDevices is async void, so this handler returns at its first await and
            // exceptions are not observed here.
            ConnectAllDevices();
        }

        /// <summary>
        /// Moves the device type's settings group to index 1 of the settings grid. Remove comes
        /// before Insert so the element never has two positions. If the grid has no other child
        /// left after Remove, Insert(1) throws, and the catch only logs it and continues with
        /// configuration.
        /// </summary>
        private async Task InitializeConnectedDevice(EZSimpleDevice device)
        {
            try
            {
                switch (device.Type)
                {
                    case DeviceType.EZEnergy:
                        mainSettingsGrid.Children.Remove(ezenergySettingsGrid);
                        mainSettingsGrid.Children.Insert(1, ezenergySettingsGrid);
                        break;
                    case DeviceType.EZSpeed:
                        mainSettingsGrid.Children.Remove(ezspeedSettingsGrid);
                        mainSettingsGrid.Children.Insert(1, ezspeedSettingsGrid);
                        break;
                    case DeviceType.EZPressure:
                        mainSettingsGrid.Children.Remove(ezpressureSettingsGrid);
                        mainSettingsGrid.Children.Insert(1, ezpressureSettingsGrid);
                        break;
                }
            }
            catch (Exception)
            {
                Console.WriteLine(string.Format("Error Occurred - Couldn't bring {0}'s settings group to the top of the list.", device.Type.ToString()));
            }
            Console.WriteLine("configure device");
            // Speed tolerances pass through ConvertandRoundTolerance using this device before
            // being set, whereas the energy branch uses the base values directly.
            // SendAllSpeedSettings is called only after every value has been set.
            if (device.Type == DeviceType.EZSpeed)
            {
                mainViewModel.Connect.Select(device).SetUnitsOfMeasurement(App.SessionSettings.SpeedUnits);
                double temp = ConvertandRoundTolerance(device, App.SessionSettings.ActualEzSpeedUpperTolerance);
                mainViewModel.Connect.Select(device).SetUpperTolerance(temp);
                temp = ConvertandRoundTolerance(device, App.SessionSettings.ActualEzSpeedUpperWarning);
                mainViewModel.Connect.Select(device).SetUpperWarning(temp);
                temp = ConvertandRoundTolerance(device, App.SessionSettings.ActualEzSpeedLowerWarning);
                mainViewModel.Connect.Select(device).SetLowerWarning(temp);
                temp = ConvertandRoundTolerance(device, App.SessionSettings.ActualEzSpeedLowerTolerance);
                mainViewModel.Connect.Select(device).SetLowerTolerance(temp);
                mainViewModel.Connect.Select(device).SetMode(App.SessionSettings.EZSpeedMode);
                // When gap mode is disabled the gap tolerance is sent as 0 instead of the
                // configured value.
                if (!App.SessionSettings.EzSpeedGapModeDisabled)
                {
                    temp = ConvertandRoundTolerance(device, App.SessionSettings.ActualEzSpeedGapTolerance);
                    mainViewModel.Connect.Select(device).SetGapTolerance(temp);
                }
                else
                {
                    mainViewModel.Connect.Select(device).SetGapTolerance(0);
                }
                mainViewModel.Connect.Select(device).SendAllSpeedSettings();
                await Task.Delay(2000);
            }
            else if (device.Type == DeviceType.EZEnergy)
            {
                mainViewModel.Connect.Select(device).SetUnitsOfMeasurement(App.SessionSettings.EnergyUnits);
                mainViewModel.Connect.Select(device).SetUpperTolerance(App.SessionSettings.EzEnergyUtBase);
                mainViewModel.Connect.Select(device).SetUpperWarning(App.SessionSettings.EzEnergyUwBase);
                mainViewModel.Connect.Select(device).SetLowerWarning(App.SessionSettings.EzEnergyLwBase);
                mainViewModel.Connect.Select(device).SetLowerTolerance(App.SessionSettings.EzEnergyLtBase);
                mainViewModel.Connect.Select(device).SetMode(App.SessionSettings.EZEnergyMode);

                if (!App.SessionSettings.EzEnergyGapModeDisabled)
                    mainViewModel.Connect.Select(device).SetGapTolerance(App.SessionSettings.EzEnergyGtBase);
                else
                    mainViewModel.Connect.Select(device).SetGapTolerance(0);

                mainViewModel.Connect.Select(device).SetMaxAngle(App.SessionSettings.EzEnergyMaBase);

                mainViewModel.Connect.Select(device).SetAngleforSpeed(App.SessionSettings.EzEnergyMmAngleBase);

                mainViewModel.Connect.Select(device).SetRadiusofCurvature(App.SessionSettings.EzEnergyRaBase);

                // The multi-unit speed and force settings are sent before SendAllEnergySettings;
                // the 2-second delay that follows gives the device time before the door commands.
                mainViewModel.Connect.Select(device).SendMultiUnits(App.SessionSettings.EnergySpeedUnits, App.SessionSettings.EnergyForceUnits);
                mainViewModel.Connect.Select(device).SendAllEnergySettings();
                await Task.Delay(2000);
            }
            else if (device.Type == DeviceType.EZPressure)
            {
                mainViewModel.Connect.Select(device).SetUnitsOfMeasurement(App.SessionSettings.PressureUnits);
                mainViewModel.Connect.Select(device).SetMode(App.SessionSettings.EZPressureMode);
                mainViewModel.Connect.Select(device).SendAllPressureSettings();
                await Task.Delay(1000);
            }
            else if (device.Type == DeviceType.PulseMeterNG100)
            {
                // PulseMeterNG100 and StrainGauge devices are configured only after a Successful
                // initialization, with no session values passed.
                if (device.Status == InitializationStatus.Successful)
                {
                    mainViewModel.Connect.Select(device).InitialConfigureDevice();
                    await Task.Delay(2000);
                }
            }
            else if (device.Type == DeviceType.StrainGauge)
            {
                if (device.Status == InitializationStatus.Successful)
                {
                    mainViewModel.Connect.Select(device).InitialConfigureDevice();
                    await Task.Delay(2000);
                }
            }
            // Uses the first active location. The device is told to display it, then after 3
            // seconds to activate it, but only with the Locations license. The location is
            // recorded on the device model even without the license.
            if (mainViewModel.LocationViewModel.Locations.Any(m => m.IsActive == true))
            {
                if (listLicTypes.Contains(AuditFeature.Locations))
                {
                    Console.WriteLine("set door");
                    var door = DoorLocation.Mocket;
                    door = mainViewModel.LocationViewModel.ConvertStringToLocation(mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive == true).FirstOrDefault().Name);
                    mainViewModel.Connect.Select(device).DisplayDoors(door);
                    await Task.Delay(3000);
                    mainViewModel.Connect.Select(device).ActivateDoor(door);
                    await Task.Delay(2000);
                }
                device.Location = mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive == true).FirstOrDefault();
            }
        }

        /// <summary>
        /// Runs after a connection pass. The session button is enabled unless some device is
        /// reviewing with an active session. Download is enabled only when an energy or pressure
        /// device has an active session and the LOLEditPluginEnabled feature is licensed.
        /// </summary>
        private async Task DoDeviceConnectedTasks()
        {
            if (!mainViewModel.Connect.Devices.Any(m => m.Mode == DeviceMode.Reviewing && m.SessionActive == true))
                toggleSessionButton.IsEnabled = true;
            CheckActiveDoorLocation();
            ToggleDeviceControls(true, "");
            ToggleRecordState();
            if (mainViewModel.Connect.Devices.Any(m => (m.Type == DeviceType.EZEnergy || m.Type == DeviceType.EZPressure) && m.SessionActive == true) && listLicTypes.Contains(AuditFeature.LOLEditPluginEnabled))
                Application.Current.Dispatcher.Invoke(() => downloadDataButton.IsEnabled = true);
            else
                Application.Current.Dispatcher.Invoke(() => downloadDataButton.IsEnabled = false);
            // Set directly rather than through the dispatcher, so this method expects to be
            // running on the UI thread.
            ezDevicesListView.IsEnabled = true;
            // Waits a second so device status changes can land before the list items are redrawn;
            // canDelete is set only after that.
            await Task.Delay(1000);
            ezDevicesListView.Items.Refresh();
            canDelete = true;
        }

        /// <summary>
        /// Connects saved devices one at a time, in list order. The session button stays disabled
        /// until DoDeviceConnectedTasks decides whether to re-enable it.
        /// </summary>
        private async void ConnectAllDevices()
        {
            ToggleDeviceControls(false, "Connecting Devices... Please wait");
            toggleSessionButton.IsEnabled = false;

            foreach (var device in mainViewModel.Connect.Devices)
            {
                // PrepareDeviceToConnect runs on a thread-pool thread, and the loop awaits it
                // before waiting 2 more seconds.
                await Task.Run(() => mainViewModel.Connect.Select(device).PrepareDeviceToConnect());
                await Task.Delay(2000);

                // Waits while the device is Searching or Connected and its initialization is
                // Working or NotStarted. Example: Connected and Working keeps polling; Connected
                // and Successful exits and configures the device. Any other connection status
                // exits and leaves it unconfigured unless initialization already succeeded.
                while ((device.ConnectionStatus == ConnectionStatuses.Searching || device.ConnectionStatus == ConnectionStatuses.Connected) && (device.Status == InitializationStatus.Working || device.Status == InitializationStatus.NotStarted))
                {
                    await Task.Delay(2000);
                }

                if (device.Status == InitializationStatus.Successful)
                {
                    await InitializeConnectedDevice(device);
                }
            }
            await Task.Delay(1000);

            // The post-connection tasks run once, after every device has been attempted.
            await DoDeviceConnectedTasks();
        }

    }
}
