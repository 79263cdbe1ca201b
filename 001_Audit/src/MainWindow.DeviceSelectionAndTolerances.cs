/*
 * Connects or disconnects the device double-clicked in the device list, and keeps the speed and
 * energy tolerance editors, chart lines and session settings in step with each other. A
 * double-click first counts connected devices and checks the product license. It may ask for a
 * Wi-Fi IP address, then either ends the session and disconnects, or prepares and initializes the
 * device while a repeating timer can force a disconnect. The shared state is numConnectedDevices,
 * the device list in mainViewModel.Connect and App.SessionSettings. A speed-unit change pushes the
 * units to EZSpeed devices, relabels the chart and finally calls SetToleranceValues to reload
 * every editor. SetToleranceValues detaches the energy editors' change handlers while it writes
 * values, so only user edits go through the clamping helpers and back into the settings.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using ClosedXML.Excel;
using DevExpress.Mvvm;
using DevExpress.DalratraPrinting.Native;
using CalvoMex.DRM;
using static CalvoMex.DRM.EzKey;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using Audit;
using Audit.Converters;
using DevExpress.Garsator.Bars;
using DevExpress.Garsator.Charts;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Editors;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Ribbon;
using MoreLinq;
using System.Data.SqlServerCe;
using System.Data.SqlClient;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Data;
using EF6 = System.Data.Entity;
using System.Windows.Documents;
using System.ComponentModel;

namespace Audit
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>

    public partial class MainWindow : DXRibbonWindow
    {
        /// <summary>
        /// Each path that leaves early, or finishes a disconnect, first re-enables what it
        /// disabled. Connect attempts always end in DoDeviceConnectedTasks, whether initialization
        /// succeeded or not.
        /// </summary>
        private async void DoubleClickEzDevice(object sender, MouseButtonEventArgs e)
        {
            // The counter is rebuilt from live connection statuses on every double-click. This
            // resets any drift left by the increments and decrements made later in this handler.
            numConnectedDevices =
                mainViewModel.Connect.Devices.Where(x =>
                    x.ConnectionStatus == ConnectionStatuses.Connected).Count();

            // When App.MyProductChecker is null the status stays NotChecked, which the check below
            // treats like a failed license.
            EzKey.EzKeyStatus keyStatus = EzKey.EzKeyStatus.NotChecked;
            if (App.MyProductChecker != null)
                keyStatus = App.MyProductChecker.CheckProductLicense();
            // The license block needs a failing status and more than one connected device. With
            // zero or one connected, a failing status does not stop the connect or disconnect
            // here.
            if ((keyStatus == EzKey.EzKeyStatus.InCorrectUserName ||
                keyStatus == EzKey.EzKeyStatus.ExpirationDateDoesntMatch ||
                keyStatus == EzKey.EzKeyStatus.InCorrectProduct ||
                keyStatus == EzKey.EzKeyStatus.KeyNotMatchingReInstallingApp ||
                keyStatus == EzKey.EzKeyStatus.NotActivated ||
                keyStatus == EzKey.EzKeyStatus.NotChecked) && numConnectedDevices > 1)
            {

                // This return happens before any control is disabled, so nothing has to be
                // re-enabled.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    DXMessageBox.Show("Please check the software admin window for information regarding your license");
                }));

                return;
            }

            // SelectedValue is null when no row is selected. The connection type is cast from
            // SelectedIndex, so the combo box items must follow the ConnectionTypes enum order.
            EZSimpleDevice device = (EZSimpleDevice)ezDevicesListView.SelectedValue;
            ConnectionTypes type = (ConnectionTypes)connectionTypeComboBox.SelectedIndex;
            toggleSessionButton.IsEnabled = false;

            if (device != null)
            {
                // The wait message depends on whether this click will disconnect (device currently
                // Connected) or connect.
                ToggleDeviceControls(false, device.ConnectionStatus == ConnectionStatuses.Connected
                    ? "Disconnecting Device... Please wait"
                    : "Connecting Device... Please wait");
                ezDevicesListView.IsEnabled = false;
            }


            if (mainViewModel.Connect.Devices.Any())
            {
                // Holding the right button during the double-click lets the user replace a stored
                // Wi-Fi address. The dialog is prefilled with the current one.
                if (e.RightButton == MouseButtonState.Pressed && device != null)
                {
                    var inputBox = new InputDialog(
                        "Wifi Connection",
                        "Enter the IP address for the device:", device.IpAddress);

                    inputBox.ShowDialog();

                    // Only the first dialog value is used as the new IP address, and the Bluetooth
                    // address is set to 0 with it.
                    if (inputBox.Values.Any())
                    {
                        device.IpAddress = inputBox.Values[0];
                        device.BluetoothAddress = 0;
                    }
                    else
                    {
                        // An empty dialog result aborts the click: an alert is queued, the list,
                        // buttons and controls are restored and the spinner is stopped.
                        AlertQueue.Enqueue(new AlertInfo { Title = "Error", Caption = "No value entered.", ButtonOptions = MessageBoxButton.OK });
                        ToggleDeviceControls(true, "");
                        ezDevicesListView.IsEnabled = true;
                        toggleSessionButton.IsEnabled = true;
                        CheckActiveDoorLocation();
                        EnableSpinnyGif(false);
                        return;
                    }
                }

                // A null device can only reach this point through the dialog-free path, so there
                // is nothing to connect.
                if (device == null)
                {
                    return;
                }

                // The automatic address prompt appears only when Wi-Fi is the chosen type, no IP
                // is stored and the device is not connected.
                if (string.IsNullOrEmpty(device.IpAddress) && type == ConnectionTypes.Wifi &&
                 device.ConnectionStatus == ConnectionStatuses.NotConnected)
                {
                    var inputBox = new InputDialog(
                        "Wi-Fi Connection",
                        "Enter the IP address for the device:", "");

                    inputBox.ShowDialog();

                    if (inputBox.Values.Any())
                    {
                        device.IpAddress = inputBox.Values[0];
                        device.BluetoothAddress = 0;
                    }
                    else
                    {
                        // As in the right-click branch, the list, the session button and the
                        // device controls are enabled again before returning.
                        AlertQueue.Enqueue(new AlertInfo { Title = "Error", Caption = "No value entered.", ButtonOptions = MessageBoxButton.OK });
                        ToggleDeviceControls(true, "");
                        ezDevicesListView.IsEnabled = true;
                        toggleSessionButton.IsEnabled = true;
                        CheckActiveDoorLocation();
                        EnableSpinnyGif(false);
                        return;
                    }
                }
            }
            if (device == null)
            {
                return;
            }

            // Disconnecting needs both Connected and Initialized. A device that is connected but
            // not yet initialized falls through to the connect path instead.
            if (device.ConnectionStatus == ConnectionStatuses.Connected && device.Status == InitializationStatus.Initialized)
            {
                // The session is ended before the disconnect. A 500 ms pause comes before the
                // session and location buttons are refreshed.
                device.SessionActive = false;
                mainViewModel.Connect.Select(device).EndSession();
                await Task.Delay(500);
                SetStatusSessionButton();
                SetStatusChangeLocationsButton();

                // The download button turns off once no X300 or AllCal device has an active
                // session left.
                if (!mainViewModel.Connect.Devices.Any(m => (m.Type == DeviceType.X300 || m.Type == DeviceType.AllCal)
                  && m.SessionActive))
                    Application.Current.Dispatcher.Invoke(() => downloadDataButton.IsEnabled = false);

                // DisconnectFromDevice runs on a worker thread so the await does not block the
                // window.
                await Task.Run(() => mainViewModel.Connect.Select(device).DisconnectFromDevice());
                numConnectedDevices--;

                device.Status = InitializationStatus.Uninitialized;
                // The status is polled every 100 ms with no time limit. The controls stay disabled
                // until the device reports NotConnected.
                while (device.ConnectionStatus != ConnectionStatuses.NotConnected)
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

            // Connecting goes ahead when no device is connected or the license includes
            // MultipleDevice. For example, one connected device without that feature goes to the
            // else branch.
            if (numConnectedDevices < 1 || listLicTypes.Contains(AuditFeature.MultipleDevice))
            {
                Console.WriteLine("initialize");

                device.Status = InitializationStatus.Initializing;

                // Preparation runs on a worker thread, followed by a fixed 5 s wait before the
                // timeout timer starts.
                await Task.Run(() => mainViewModel.Connect.Select(device).PrepareDeviceToConnect());

                await Task.Delay(5000);

                // A System.Timers.Timer repeats by default. While the device stays Initializing,
                // ConnectionTimeout_Elapsed runs every 10 s on a thread-pool thread until Stop is
                // called.
                System.Timers.Timer tTime = new System.Timers.Timer();
                tTime.Interval = 10000;
                tTime.Elapsed += ConnectionTimeout_Elapsed;
                tTime.Start();

                // The spinner text is refreshed every 3 s until something else moves the status
                // out of Initializing.
                while (device.Status == InitializationStatus.Initializing)
                {
                    EnableSpinnyGifWithText(true, "Initializing");
                    await Task.Delay(3000);
                }
                tTime.Stop();
            }
            else
            {
                if (!listLicTypes.Contains(AuditFeature.MultipleDevice))
                {
                    // Covers a counter that says a device is connected while no device reports
                    // Connected. The counter is decremented and the connection then proceeds
                    // exactly as in the first branch.
                    if (numConnectedDevices >= 1 && !mainViewModel.Connect.Devices.Any(x => x.ConnectionStatus == ConnectionStatuses.Connected))
                    {
                        numConnectedDevices--;

                        Console.WriteLine("initialize");

                        device.Status = InitializationStatus.Initializing;

                        await Task.Run(() => mainViewModel.Connect.Select(device).PrepareDeviceToConnect());

                        await Task.Delay(5000);

                        System.Timers.Timer tTime = new System.Timers.Timer();
                        tTime.Interval = 10000;
                        tTime.Elapsed += ConnectionTimeout_Elapsed;
                        tTime.Start();

                        while (device.Status == InitializationStatus.Initializing)
                        {
                            EnableSpinnyGifWithText(true, "Initializing");
                            await Task.Delay(3000);
                        }
                        tTime.Stop();
                    }
                    else
                    {
                        // After this warning the device status is unchanged, so the code below
                        // just stops the spinner and still runs DoDeviceConnectedTasks.
                        DXMessageBox.Show("Your license only allows 1 device connected at a time,  Please disconnect your current device to connect to this one.", "License Warning", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                }
            }

            // Only a device that reached Initialized is counted and passed to
            // InitializeConnectedDevice.
            if (device.Status == InitializationStatus.Initialized)
            {
                numConnectedDevices++;
                await InitializeConnectedDevice(device);
            }
            else
            {
                EnableSpinnyGif(false);
            }

            // Runs after every connect attempt, including one refused by the license or one that
            // failed to initialize.
            await DoDeviceConnectedTasks();
        }

        /// <summary>
        /// The timeout callback passes every device still Initializing to Select as a sequence,
        /// disconnects it and hides the spinner text.
        /// </summary>
        public void ConnectionTimeout_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            var device = mainViewModel.Connect.Devices.Where(x => x.Status == InitializationStatus.Initializing);
            mainViewModel.Connect.Select(device).DisconnectFromDevice();
            EnableSpinnyGifWithText(false, "");
        }

        /// <summary>
        /// Converts units (m/s to mm/s) and rounds
        /// </summary>
        /// <param name="device">EZ Device</param>
        /// <param name="val">Value</param>
        /// <returns>converted value</returns>
        public double ConvertandRoundTolerance(EZSimpleDevice device, double val)
        {
            // EZSpeed values in m_per_s or in_per_s go through
            // UnitConverters.ConvertEZSpeedUnitsToBase and are rounded to a whole number away from
            // zero, so 2.5 becomes 3. mm_per_s values are rounded to 3 decimals, and any other
            // unit is cut to 2 decimals. AllCal and X300 values are also cut to 2 decimals, and
            // every other device type is returned unchanged.
            switch (device.Type)
            {

                case DeviceType.EZSpeed:
                    // The m_per_s and in_per_s branch is the only one that converts units; the
                    // others only change precision.
                    if (device.UnitsOfMeasurement == UnitsOfMeasurement_Legacy.m_per_s ||
                        device.UnitsOfMeasurement == UnitsOfMeasurement_Legacy.in_per_s)
                    {
                        val = UnitConverters.ConvertEZSpeedUnitsToBase(val);
                        val = Math.Round(val, 0, MidpointRounding.AwayFromZero);
                    }
                    else if (device.UnitsOfMeasurement == UnitsOfMeasurement_Legacy.mm_per_s)
                    {
                        val = Math.Round(val, 3, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        // Force the precision to 2
                        if ((val % 1) > 0)
                            val = Math.Truncate(val * 100) / 100;
                    }
                    return val;

                case DeviceType.AllCal:
                // Truncation only applies when val % 1 is positive. For example, 1.2345 becomes
                // 123.45, then 123, then 1.23. A negative value such as -1.2345 has a negative
                // remainder and passes through unchanged.
                case DeviceType.X300:
                    {
                        // Force the precision to 2
                        if ((val % 1) > 0)
                            val = Math.Truncate(val * 100) / 100;
                    }

                    return val;

                default:
                    return val;
            }
        }

        private void ToggleRecordState()
        {
            // Recording needs an initialized X300, AllCal, EZSpeedBluetooth or
            // TouchScreenPadBluetooth device and the RecordData license feature.
            if (mainViewModel.Connect.Devices.Any(m => m.Status == InitializationStatus.Initialized &&
                (m.Type == DeviceType.X300 || m.Type == DeviceType.AllCal || m.Type == DeviceType.EZSpeedBluetooth || m.Type == DeviceType.TouchScreenPadBluetooth))
                && listLicTypes.Contains(AuditFeature.RecordData))
            {
                // If such a device exists but any session is active, the button keeps its current
                // state rather than being disabled.
                if (!mainViewModel.Connect.Devices.Any(m => m.SessionActive))
                    recordDataButton.IsEnabled = true;
            }

            else
            {
                recordDataButton.IsEnabled = false;
            }
        }

        private void connectionTypeComboBox_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // The selected index is cast straight to ConnectionTypes and stored in the session
            // settings.
            App.SessionSettings.EnabledConnectionTypes = (ConnectionTypes)connectionTypeComboBox.SelectedIndex;
        }


        private void SetToleranceValues()
        {
            // Speed editors are loaded from the Actual* settings, while the energy editors below
            // are loaded from the *Base settings.
            ezspeedUpperToleranceEditor.Value = (decimal)App.SessionSettings.ActualEzSpeedUpperTolerance;
            ezspeedLowerToleranceEditor.Value = (decimal)App.SessionSettings.ActualEzSpeedLowerTolerance;
            ezspeedUpperWarningToleranceEditor.Value = (decimal)App.SessionSettings.ActualEzSpeedUpperWarning;
            ezspeedLowerWarningToleranceEditor.Value = (decimal)App.SessionSettings.ActualEzSpeedLowerWarning;
            ezspeedGapToleranceEditor.Value = (decimal)App.SessionSettings.ActualEzSpeedGapTolerance;
            speedGapModeDisabledCheckbox.IsChecked = App.SessionSettings.EzSpeedGapModeDisabled;
            ezspeedGapToleranceEditor.IsEnabled = !App.SessionSettings.EzSpeedGapModeDisabled;

            // Only visible editors that hold 0 are affected by ZeroCheckEditors.
            ZeroCheckEditors(ezspeedUpperToleranceEditor);
            ZeroCheckEditors(ezspeedLowerToleranceEditor);
            ZeroCheckEditors(ezspeedUpperWarningToleranceEditor);
            ZeroCheckEditors(ezspeedLowerWarningToleranceEditor);
            ZeroCheckEditors(ezspeedGapToleranceEditor);

            // For in_per_s and m_per_s the editor text is rewritten with the value rounded to 3
            // decimals. For mm_per_s the text is left to the editor's own display.
            if (App.SessionSettings.SpeedUnits == UnitsOfMeasurement_Legacy.in_per_s)
            {
                ezspeedUpperToleranceEditor.Text = Math.Round(ezspeedUpperToleranceEditor.Value, 3).ToString();
                ezspeedUpperWarningToleranceEditor.Text = Math.Round(ezspeedUpperWarningToleranceEditor.Value, 3).ToString();
                ezspeedLowerWarningToleranceEditor.Text = Math.Round(ezspeedLowerWarningToleranceEditor.Value, 3).ToString();
                ezspeedLowerToleranceEditor.Text = Math.Round(ezspeedLowerToleranceEditor.Value, 3).ToString();
                ezspeedGapToleranceEditor.Text = Math.Round(ezspeedGapToleranceEditor.Value, 3).ToString();
            }
            else if (App.SessionSettings.SpeedUnits == UnitsOfMeasurement_Legacy.m_per_s)
            {
                ezspeedUpperToleranceEditor.Text = Math.Round(ezspeedUpperToleranceEditor.Value, 3).ToString();
                ezspeedUpperWarningToleranceEditor.Text = Math.Round(ezspeedUpperWarningToleranceEditor.Value, 3).ToString();
                ezspeedLowerWarningToleranceEditor.Text = Math.Round(ezspeedLowerWarningToleranceEditor.Value, 3).ToString();
                ezspeedLowerToleranceEditor.Text = Math.Round(ezspeedLowerToleranceEditor.Value, 3).ToString();
                ezspeedGapToleranceEditor.Text = Math.Round(ezspeedGapToleranceEditor.Value, 3).ToString();
            }


            // Chart lines are read back from the editors after the zero check and text rewrite.
            // The gap value reaches the chart through UpdateSpeedChartLines at the end.
            upperToleranceSpeedLine.Value = (double)ezspeedUpperToleranceEditor.Value;
            upperWarningSpeedLine.Value = (double)ezspeedUpperWarningToleranceEditor.Value;
            lowerWarningSpeedLine.Value = (double)ezspeedLowerWarningToleranceEditor.Value;
            lowerToleranceSpeedLine.Value = (double)ezspeedLowerToleranceEditor.Value;

            // With these handlers detached, the programmatic writes below do not run
            // HandleUpperToleranceInput or HandleLowerToleranceInput and rewrite the energy base
            // settings. The max angle editor's handler is not detached here.
            ezenergyUpperToleranceEditor.EditValueChanged -= ezenergyUpperToleranceEditor_EditValueChanged;
            ezenergyLowerToleranceEditor.EditValueChanged -= ezenergyLowerToleranceEditor_EditValueChanged;
            ezenergyUpperWarningToleranceEditor.EditValueChanged -= ezenergyUpperWarningToleranceEditor_EditValueChanged;
            ezenergyLowerWarningToleranceEditor.EditValueChanged -= ezenergyLowerWarningToleranceEditor_EditValueChanged;
            ezenergyGapToleranceEditor.EditValueChanged -= ezenergyGapToleranceEditor_EditValueChanged;

            ezenergyUpperToleranceEditor.Value = (decimal)App.SessionSettings.EzEnergyUtBase;
            ezenergyLowerToleranceEditor.Value = (decimal)App.SessionSettings.EzEnergyLtBase;
            ezenergyUpperWarningToleranceEditor.Value = (decimal)App.SessionSettings.EzEnergyUwBase;
            ezenergyLowerWarningToleranceEditor.Value = (decimal)App.SessionSettings.EzEnergyLwBase;
            ezenergyMaxAngleEditor.Value = (decimal)App.SessionSettings.EzEnergyMaBase;
            ezenergyGapToleranceEditor.Value = (decimal)App.SessionSettings.EzEnergyGtBase;
            energyGapModeDisabledCheckbox.IsChecked = App.SessionSettings.EzEnergyGapModeDisabled;
            ezenergyGapToleranceEditor.IsEnabled = !App.SessionSettings.EzEnergyGapModeDisabled;


            upperToleranceEnergyLine.Value = (double)ezenergyUpperToleranceEditor.Value;
            upperWarningEnergyLine.Value = (double)ezenergyUpperWarningToleranceEditor.Value;
            lowerWarningEnergyLine.Value = (double)ezenergyLowerWarningToleranceEditor.Value;
            lowerTolerenceEnergyLine.Value = (double)ezenergyLowerToleranceEditor.Value;
            maxAngleEnergyLine.Value = (double)ezenergyMaxAngleEditor.Value;

            // The handlers are attached again only after every energy value and line has been set.
            ezenergyUpperToleranceEditor.EditValueChanged += ezenergyUpperToleranceEditor_EditValueChanged;
            ezenergyLowerToleranceEditor.EditValueChanged += ezenergyLowerToleranceEditor_EditValueChanged;
            ezenergyUpperWarningToleranceEditor.EditValueChanged += ezenergyUpperWarningToleranceEditor_EditValueChanged;
            ezenergyLowerWarningToleranceEditor.EditValueChanged += ezenergyLowerWarningToleranceEditor_EditValueChanged;
            ezenergyGapToleranceEditor.EditValueChanged += ezenergyGapToleranceEditor_EditValueChanged;

            // Both charts are redrawn last, once all editors hold their new values.
            UpdateSpeedChartLines();
            UpdateEnergyChartLines();
        }

        /// <summary>
        /// A visible editor holding 0 is set to 1 and then back to 0. It therefore sees two value
        /// changes and ends at 0, where writing 0 alone would change nothing. Any EditValueChanged
        /// handler attached to it runs twice.
        /// </summary>
        private void ZeroCheckEditors(SpinEdit editor)
        {
            if (editor.IsVisible)
            {

                if (editor.Value == 0M)
                {
                    editor.Value = 1M;
                    editor.Value = 0M;
                }
            }
        }

        /// <summary>
        /// A gap edit only redraws the speed chart lines; no session setting is written here.
        /// </summary>
        private void ezspeedGapToleranceEditor_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            UpdateSpeedChartLines();
        }

        private async void ezspeedUnitsCombobox_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // Index 0 maps to mm_per_s and index 1 to m_per_s. Index 2 stores in_per_s while the
            // title reads "ft/s". Any other index leaves the units unchanged, but the rest of the
            // handler still runs.
            switch (ezspeedUnitsCombobox.SelectedIndex)
            {
                case 0:
                    speedTitle.Content = "Speed (mm/s)";
                    App.SessionSettings.SpeedUnits = UnitsOfMeasurement_Legacy.mm_per_s;
                    break;
                case 1:
                    speedTitle.Content = "Speed (m/s)";
                    App.SessionSettings.SpeedUnits = UnitsOfMeasurement_Legacy.m_per_s;
                    break;
                case 2:
                    speedTitle.Content = "Speed (ft/s)";
                    App.SessionSettings.SpeedUnits = UnitsOfMeasurement_Legacy.in_per_s;
                    break;
            }

            // Set device units
            foreach (var device in mainViewModel.Connect.Devices.Where(m => m.Type == DeviceType.EZSpeed))
            {
                // Units and mode are sent to every EZSpeed device whatever its status. Only
                // initialized ones are reconfigured, each followed by a 1 s wait, so the loop
                // takes about one second per initialized device.
                mainViewModel.Connect.Select(device).SetUnitsOfMeasurement(App.SessionSettings.SpeedUnits);
                mainViewModel.Connect.Select(device).SetMode(App.SessionSettings.EZSpeedMode);

                if (device.Status == InitializationStatus.Initialized)
                {
                    EnableSpinnyGif(true);
                    mainViewModel.Connect.Select(device).ReConfigureDevice();
                    await Task.Delay(1000);
                    EnableSpinnyGif(false);
                    Console.WriteLine(device.Name);
                }
            }

            // Convert measurements
            foreach (var meas in mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData)
            {
                // Every point in the current speed graph data is tagged with the new unit.
                meas.Unit = App.SessionSettings.SpeedUnits;
            }

            // Set crosshair label
            if (App.SessionSettings.SpeedUnits == UnitsOfMeasurement_Legacy.mm_per_s)
            {
                // In mm_per_s the crosshair shows whole numbers (F0); other units show 3 decimals
                // (F3). These match the formats in ezspeedToleranceEditor_CustomDisplayText.
                assumedclosedpointseries.CrosshairLabelPattern = "{S}: {V:F0} " + Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits);
                closepointseries.CrosshairLabelPattern = "{S}: {V:F0} " + Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits);
                lowestclosedpointseries.CrosshairLabelPattern = "{S}: {V:F0} " + Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits);
                unclosedpointseries.CrosshairLabelPattern = "{S}: {V:F0} " + Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits);
            }
            else
            {
                assumedclosedpointseries.CrosshairLabelPattern = "{S}: {V:F3} " + Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits);
                closepointseries.CrosshairLabelPattern = "{S}: {V:F3} " + Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits);
                lowestclosedpointseries.CrosshairLabelPattern = "{S}: {V:F3} " + Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits);
                unclosedpointseries.CrosshairLabelPattern = "{S}: {V:F3} " + Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits);
            }

            foreach (var l in mainViewModel.LocationViewModel.Locations)
            {
                // Each location's derived values are cleared and recomputed so the grids show
                // values for the new units.
                l.ZeroOutBoundProperties();
                l.UpdateLowestClosed();
                l.UpdateEnergyGapValue();
                l.UpdateSpeedGapValue();
            }

            SetFocusedElementCB();

            ezSpeedChart.UpdateData();
            measurementGrid.RefreshData();

            locationsGrid.RefreshData();

            // Runs last, so the tolerance editors and chart lines pick up the new units after the
            // grids and chart are refreshed.
            SetToleranceValues();
        }

        private void ezspeedToleranceEditor_CustomDisplayText(object sender, DevExpress.Garsator.Editors.CustomDisplayTextEventArgs e)
        {

            // EditValue is converted to decimal, so a null value becomes 0.
            decimal decValue = Convert.ToDecimal(e.EditValue);
            decValue = decValue * 100 / 100;

            // mm_per_s uses the "n0" format, giving group separators and no decimals. m_per_s and
            // in_per_s show 3 decimals, and in_per_s is rounded to 3 decimals first. The unit text
            // starts with a space and the format adds one more, so 1234 in mm_per_s shows as
            // "1,234  mm/s" in a culture that groups with commas.
            switch (App.SessionSettings.SpeedUnits)
            {
                case UnitsOfMeasurement_Legacy.mm_per_s:
                    e.DisplayText = string.Format("{0:n0} {1}", decValue, " mm/s");
                    break;
                case UnitsOfMeasurement_Legacy.m_per_s:
                    e.DisplayText = string.Format("{0:n3} {1}", decValue, " m/s");
                    break;
                case UnitsOfMeasurement_Legacy.in_per_s:
                    e.DisplayText = string.Format("{0:n3} {1}", Math.Round(decValue, 3), " ft/s");
                    break;
            }

            // Marking the event handled makes the editor use this text. For a unit outside the
            // three cases, DisplayText is left as the editor set it.
            e.Handled = true;
        }

        private void ezenergyUpperToleranceEditor_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // The typed text is switched to the current culture's decimal separator before
            // parsing. For example, in a culture using "," the text "1.5" becomes "1,5" and parses
            // as 1.5.
            string newText = Convert.ToString(e.NewValue);
            if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
            {
                if (newText.Contains('.'))
                    newText = newText.Replace('.', ',');
            }
            else
            {
                if (newText.Contains(","))
                    newText = newText.Replace(',', '.');
            }

            double val = 0;
            try
            {
                val = Convert.ToDouble(newText);
            }
            catch (Exception)
            {
            }

            // All four base settings are copied so HandleUpperToleranceInput can adjust any of
            // them together with the new value. Its results are then written back to the editor
            // and the settings.
            double ut = App.SessionSettings.EzEnergyUtBase;
            double uw = App.SessionSettings.EzEnergyUwBase;
            double lw = App.SessionSettings.EzEnergyLwBase;
            double lt = App.SessionSettings.EzEnergyLtBase;

            HandleUpperToleranceInput(ref val, ref ut, ref uw, ref lw, ref lt);

            ezenergyUpperToleranceEditor.Value = (decimal)val;
            App.SessionSettings.EzEnergyUtBase = ut;
            App.SessionSettings.EzEnergyUwBase = uw;
            App.SessionSettings.EzEnergyLwBase = lw;
            App.SessionSettings.EzEnergyLtBase = lt;

            // Only the upper tolerance line is redrawn here. Changes the helper makes to the other
            // settings reach the chart when SetToleranceValues next runs.
            upperToleranceEnergyLine.Value = (double)ezenergyUpperToleranceEditor.Value;
            ezenergyUpperToleranceEditor.IsEnabled = false;
            ezenergyUpperToleranceEditor.IsEnabled = true;

        }

        private void ezenergyLowerToleranceEditor_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // Parses the typed value the same way as the upper-tolerance handler, with 0 for text
            // that cannot be parsed.
            string newText = Convert.ToString(e.NewValue);
            if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
            {
                if (newText.Contains('.'))
                    newText = newText.Replace('.', ',');
            }
            else
            {
                if (newText.Contains(","))
                    newText = newText.Replace(',', '.');
            }

            double val = 0;
            try
            {
                val = Convert.ToDouble(newText);
            }
            catch (Exception)
            {
            }

            double ut = App.SessionSettings.EzEnergyUtBase;
            double uw = App.SessionSettings.EzEnergyUwBase;
            double lw = App.SessionSettings.EzEnergyLwBase;
            double lt = App.SessionSettings.EzEnergyLtBase;

            // HandleLowerToleranceInput receives the new value and all four base settings by
            // reference. Whatever it leaves in them becomes the editor value and the stored
            // settings.
            HandleLowerToleranceInput(ref val, ref ut, ref uw, ref lw, ref lt);

            ezenergyLowerToleranceEditor.Value = (decimal)val;
            App.SessionSettings.EzEnergyUtBase = ut;
            App.SessionSettings.EzEnergyUwBase = uw;
            App.SessionSettings.EzEnergyLwBase = lw;
            App.SessionSettings.EzEnergyLtBase = lt;

            // Only the lower tolerance line is updated here; the other energy lines keep their
            // previous values until SetToleranceValues runs.
            lowerTolerenceEnergyLine.Value = (double)ezenergyLowerToleranceEditor.Value;
        }
    }
}
