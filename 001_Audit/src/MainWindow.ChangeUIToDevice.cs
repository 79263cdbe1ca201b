/*
 * Reacts to change notices from the device connection object and mirrors device state into the
 * window. Each notice is matched by its property-name string, and any control work is marshalled
 * onto the WPF dispatcher. A door-closed notice closes the newest measurement's entries,
 * recalculates the active location, saves, and refreshes the charts and grids. Session and
 * initialization notices enable or disable the record, download and countdown controls depending
 * on the licence features and device types. The "ChangedByDevice" notices copy one setting from
 * the connected devices into the shared App.SessionSettings and then call a Set helper, which
 * reads the stored value back into the editors. The settings must therefore be written before the
 * helpers run.
 */
using DevExpress.Garsator.Editors;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Ribbon;
using DevExpress.DalratraPrinting;
using DevExpress.DalratraReports.UI;
using CalvoMex.DRM;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Utils;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Garsator.Charts;
using DevExpress.Garsator.Core;
using Point = System.Windows.Point;
using Button = System.Windows.Controls.Button;
using Application = System.Windows.Application;
using ListView = System.Windows.Controls.ListView;
using MessageBox = System.Windows.MessageBox;
using System.Windows.Threading;

namespace Audit
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : DXRibbonWindow
    {
        /// <summary>
        /// The handler may be raised off the UI thread, so every control access below goes through
        /// Application.Current.Dispatcher. Property names are exact, case-sensitive string matches.
        /// A name that matches no branch is only logged. The "Units", "Mode" and "DeviceAdded"
        /// branches change no control.
        /// </summary>
        private async void Connect_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every notice is written to the console before it is dispatched, including names that
            // no branch handles.
            Console.WriteLine(e.PropertyName);
            
            if (e.PropertyName == "DoorClosed")
            {
                // With no selected location, a door-closed notice is dropped entirely: nothing is
                // closed, saved or refreshed.
                if (mainViewModel.LocationViewModel.SelectedLocation == null) return;
                // This picks the first location flagged active, looked up before entering the UI
                // thread. It may be null, which is why the location updates below use
                // null-conditional calls.
                CalvoMex.EZAnything.Data.Models.Location activeLoc =
                    mainViewModel.LocationViewModel.LocationsAsList.FirstOrDefault(x =>
                        x.IsActive == true);
                // Invoke at Send priority runs the block synchronously on the UI thread, ahead of
                // other queued dispatcher work. The calling thread waits until all of the closing,
                // saving and refreshing below has finished.
                Application.Current.Dispatcher.Invoke((System.Action)(() =>
                {
                    List<CalvoMex.EZAnything.Data.Models.CompleteMeasurement> completeMeasurements = null;
                    try
                    {
                        // The collection is copied into a new list so that Last() works on a
                        // snapshot. If the copy throws, for example on a null source, the list
                        // stays null and the closing step is skipped, but the location updates and
                        // refreshes still run.
                        completeMeasurements = new List<CalvoMex.EZAnything.Data.Models.CompleteMeasurement>(mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements);
                    }
                    catch
                    {

                    }
                    if (completeMeasurements != null && completeMeasurements.Any())
                    {
                        try
                        {
                            // Only the last complete measurement in the snapshot has its
                            // measurements marked closed; earlier ones keep their IsClosed values.
                            // If Measurements is null, the foreach throws a
                            // NullReferenceException, which is caught so the rest of the block
                            // still runs.
                            var measurements = completeMeasurements.Last().Measurements;
                            foreach (CalvoMex.EZAnything.Data.Models.Measurement measurement in measurements)
                            {
                                measurement.IsClosed = true;
                            }
                        }
                        catch (System.NullReferenceException) { }
                    }
                    // When no location is active, all four location updates are skipped. The save
                    // and every refresh below still run.
                    activeLoc?.ZeroOutBoundProperties();
                    activeLoc?.UpdateLowestClosed();
                    activeLoc?.UpdateEnergyGapValue();
                    activeLoc?.UpdateSpeedGapValue();
                    // SaveDatabaseAsync is not awaited, so the chart and grid refreshes start
                    // without waiting for the save to complete.
                    mainViewModel.SaveDatabaseAsync();
                    // The chart series and lines are rebuilt first, then each chart control
                    // redraws and the two grids re-read their data. ShowWantedColumns runs last,
                    // after the grid refresh.
                    UpdateSpeedCharts();
                    UpdateSpeedChartLines();
                    UpdateEnergyChartLines();
                    ezSpeedChart.UpdateData();
                    ezenergyEnergyChart.UpdateData();
                    ezEnergyForceChart.UpdateData();
                    ezEnergySpeedChart.UpdateData();
                    this.measurementGrid.RefreshData();
                    this.locationsGrid.RefreshData();
                    ShowWantedColumns();
                }), DispatcherPriority.Send);
            }
            else if (e.PropertyName == "DeviceList")
            {
                // Awaiting BeginInvoke queues the rebinding at Send priority and resumes the
                // handler once it has run. Settings visibility and the pressure lines are
                // reapplied after the list is rebound, with the lines following the stored
                // PressureLinesVisible session value.
                await Application.Current.Dispatcher.BeginInvoke((System.Action)(() =>
                {
                    ezDevicesListView.ItemsSource = mainViewModel.Connect.Devices; // Rebind the UI to device list
                    ToggleSettingsVisibility();
                    TogglePressureLines(App.SessionSettings.PressureLinesVisible);
                }), DispatcherPriority.Send);
            }
            else if (e.PropertyName == "Units")
            {
                await Application.Current.Dispatcher.BeginInvoke((System.Action)(() =>
                {

                }), DispatcherPriority.Send);
            }
            else if (e.PropertyName == "Mode")
            {
            }
            else if (e.PropertyName == "DeviceAdded")
            {
            }
            else if (e.PropertyName == "Devices")
            {
                // For a "Devices" notice, only the device list is rebound; settings visibility and
                // the pressure lines are left alone, unlike the "DeviceList" branch.
                Application.Current.Dispatcher.Invoke(() => ezDevicesListView.ItemsSource = mainViewModel.Connect.Devices);
            }
            else if (e.PropertyName == "SessionActive")
            {
                // Record and download buttons are managed here only under the FREEMIUM licence
                // feature; any other licence falls to the else branch. SetStatusSessionButton runs
                // afterwards in both cases.
                if (listLicTypes.Contains(AuditFeature.FREEMIUM))
                {
                    // This query is lazy, so it is evaluated against the device list at the time
                    // of the foreach below.
                    var ezEnergyDevicesStillInSession = mainViewModel.Connect.Devices.Where(m => m.SessionActive);

                    foreach (var deviceStillInSession in ezEnergyDevicesStillInSession)
                    {
                        // Each session-active device of the four recording types (EZEnergy,
                        // EZPressure, Measurement, ForcePod) disables the record button. For
                        // example, one active EZEnergy device disables it once; two such devices
                        // disable it twice with the same result. Session-active devices of other
                        // types, such as EZSpeed, do not disable it in this loop.
                        if (deviceStillInSession.Type == DeviceType.EZEnergy
                             || (deviceStillInSession.Type == DeviceType.EZPressure)
                             || (deviceStillInSession.Type == DeviceType.Measurement)
                             || (deviceStillInSession.Type == DeviceType.ForcePod))
                        {
                            Application.Current.Dispatcher.Invoke(() => recordDataButton.IsEnabled = false);
                        }

                    }

                    // When none of the four recording types has an active session, the download
                    // button is disabled. No step in this handler ever enables the download
                    // button.
                    if (!mainViewModel.Connect.Devices.Where(m =>
                        m.Type == DeviceType.EZEnergy || m.Type == DeviceType.EZPressure || (m.Type == DeviceType.ForcePod) || (m.Type == DeviceType.Measurement)).Where(m => m.SessionActive).Any())
                    {
                        Application.Current.Dispatcher.Invoke(() => downloadDataButton.IsEnabled = false);
                    }

                    // Recording is re-enabled only when no device of any type is in a session and
                    // at least one initialized device of the four recording types exists. For
                    // example, an EZSpeed device still in session blocks re-enabling, even though
                    // EZSpeed is not one of the four recording types.
                    if (!mainViewModel.Connect.Devices.Where(m => m.SessionActive).Any() && mainViewModel.Connect.Devices.Where(m => m.Status == InitializationStatus.Initialized).Where(m =>
                        m.Type == DeviceType.EZEnergy || m.Type == DeviceType.EZPressure || (m.Type == DeviceType.Measurement) || (m.Type == DeviceType.ForcePod)).Any())
                    {
                        if (listLicTypes.Contains(AuditFeature.FREEMIUM))
                        {
                            Application.Current.Dispatcher.Invoke(() => recordDataButton.IsEnabled = true);
                        }

                    }

                }
                else
                {
                    // Without the FREEMIUM feature, every session change disables the download
                    // button and leaves the record button untouched.
                    Application.Current.Dispatcher.Invoke(() => downloadDataButton.IsEnabled = false);

                }
                SetStatusSessionButton();
            }
            else if (e.PropertyName == "DeviceUninitialized")
            {
                // The record button is disabled once no initialized device of the four recording
                // types remains. If at least one remains, the button keeps its current state.
                if (!mainViewModel.Connect.Devices.Where(m => m.Status == InitializationStatus.Initialized && (m.Type == DeviceType.EZEnergy || m.Type == DeviceType.EZPressure || (m.Type == DeviceType.Measurement) || (m.Type == DeviceType.ForcePod))).Any())
                    Application.Current.Dispatcher.Invoke(() => recordDataButton.IsEnabled = false);

                // The countdown window is closed only while the window is in manual mode and no
                // initialized device in Manual mode is left. If even one initialized Manual device
                // remains, the countdown stays open.
                if (!(mainViewModel.Connect.Devices.Where(m => m.Status == InitializationStatus.Initialized && m.Mode == DeviceMode.Manual).Any()) && IsManual)
                {
                    Application.Current.Dispatcher.Invoke((System.Action)(() => this.countdownWin.CloseFromMainViewModel()));
                }
            }
            else if (e.PropertyName == "DeviceUnitsChangedByDevice")
            {
                // Each remaining branch forwards one device-side setting change to its
                // ChangeUIToDevice_ method, which walks all connected devices.
                ChangeUIToDevice_Units();
            }
            else if (e.PropertyName == "DeviceModeChangedByDevice")
            {
                ChangeUIToDevice_Mode();
            }
            else if (e.PropertyName == "DeviceUTChangedByDevice")
            {
                ChangeUIToDevice_UT();
            }
            else if (e.PropertyName == "DeviceLTChangedByDevice")
            {
                ChangeUIToDevice_LT();
            }
            else if (e.PropertyName == "DeviceUWChangedByDevice")
            {
                ChangeUIToDevice_UW();
            }
            else if (e.PropertyName == "DeviceLWChangedByDevice")
            {
                ChangeUIToDevice_LW();
            }
            else if (e.PropertyName == "DeviceGTChangedByDevice")
            {
                ChangeUIToDevice_GT();
            }
            else if (e.PropertyName == "DeviceMAChangedByDevice")
            {
                ChangeUIToDevice_MA();
            }
            else if (e.PropertyName == "DeviceCRChangedByDevice")
            {
                ChangeUIToDevice_CR();
            }
            else if (e.PropertyName == "DeviceSAChangedByDevice")
            {
                ChangeUIToDevice_SA();
            }
        }

        /// <summary>
        /// Copies each connected device's units into the session setting for its device type, then
        /// refreshes the matching combo box. A value is written only when it differs from the
        /// stored one, so with several devices of the same type, each differing device overwrites
        /// the last. The device listed last in DevicesConnected therefore decides the final value.
        /// </summary>
        private void ChangeUIToDevice_Units()
        {
            foreach (var device in mainViewModel.Connect.DevicesConnected)
            {
                if (device.Type == DeviceType.EZEnergy)
                {
                    // EZEnergy units are sorted by value: the four speed units go to
                    // EnergySpeedUnits, and in_lb, LB and N go to EnergyForceUnits. Units in
                    // neither group are not stored by this step.
                    if (device.UnitsOfMeasurement == UnitsOfMeasurement_Legacy.m_s || device.UnitsOfMeasurement == UnitsOfMeasurement_Legacy.ft_s || device.UnitsOfMeasurement == UnitsOfMeasurement_Legacy.mm_s || device.UnitsOfMeasurement == UnitsOfMeasurement_Legacy.knm_s)
                    {
                        if(device.UnitsOfMeasurement != App.SessionSettings.EnergySpeedUnits)
                        {
                            App.SessionSettings.EnergySpeedUnits = device.UnitsOfMeasurement;

                            SetEnergySpeedUnitsComboBox();
                        }
                    }
                    else if (device.UnitsOfMeasurement == UnitsOfMeasurement_Legacy.in_lb || device.UnitsOfMeasurement == UnitsOfMeasurement_Legacy.LB || device.UnitsOfMeasurement == UnitsOfMeasurement_Legacy.N)
                    {
                        if (device.UnitsOfMeasurement != App.SessionSettings.EnergyForceUnits)
                        {
                            App.SessionSettings.EnergyForceUnits = device.UnitsOfMeasurement;

                            SetEnergyForceUnitsComboBox();
                        }
                    }

                    // The mode checks run after the unit grouping and store the units regardless
                    // of which group they belong to. For example, a device in Force mode reporting
                    // m_s first sets EnergySpeedUnits to m_s. Because EnergyForceUnits still
                    // differs, it then sets EnergyForceUnits to m_s as well.
                    // SetEnergyForceUnitsComboBox then matches no case and leaves its index
                    // unchanged.
                    if (device.Mode == DeviceMode.Speed)
                    {
                        if (device.UnitsOfMeasurement != App.SessionSettings.EnergySpeedUnits)
                        {
                            App.SessionSettings.EnergySpeedUnits = device.UnitsOfMeasurement;

                            SetEnergySpeedUnitsComboBox();
                        }
                    }
                    if (device.Mode == DeviceMode.Force)
                    {
                        if (device.UnitsOfMeasurement != App.SessionSettings.EnergyForceUnits)
                        {
                            App.SessionSettings.EnergyForceUnits = device.UnitsOfMeasurement;

                            SetEnergyForceUnitsComboBox();
                        }
                    }
                }
                else if (device.Type == DeviceType.EZSpeed)
                {
                    if (device.UnitsOfMeasurement != App.SessionSettings.SpeedUnits)
                    {
                        App.SessionSettings.SpeedUnits = device.UnitsOfMeasurement;

                        SetUnitsSpeedComboBox();                        
                    }
                }
                else if (device.Type == DeviceType.EZPressure)
                {
                    if (device.UnitsOfMeasurement != App.SessionSettings.PressureUnits)
                    {
                        App.SessionSettings.PressureUnits = device.UnitsOfMeasurement;

                        SetPressureUnitsComboBox();
                    }
                }
                else if (device.Type == DeviceType.ForcePod)
                {
                    // For ForcePod devices, only the session setting is updated; no combo box is
                    // refreshed for pinch-force units here.
                    if (device.UnitsOfMeasurement != App.SessionSettings.PinchForceUnits)
                    {
                        App.SessionSettings.PinchForceUnits = device.UnitsOfMeasurement;
                    }
                }
            }
        }

        /// <summary>
        /// Only EZEnergy devices are considered. Whenever a device's mode differs from the stored
        /// mode, the stored mode is overwritten and the mode combo box is refreshed.
        /// </summary>
        private void ChangeUIToDevice_Mode()
        {
            foreach (var device in mainViewModel.Connect.DevicesConnected)
            {
                if(device.Type == DeviceType.EZEnergy)
                {
                    if(device.Mode != App.SessionSettings.EZEnergyMode)
                    {
                        App.SessionSettings.EZEnergyMode = device.Mode;

                        SetEnergyModeEditor();

                    }
                }
                
            }
        }

        /// <summary>
        /// EZEnergy upper tolerances are stored exactly as reported. EZSpeed tolerances are stored
        /// twice: once converted to base units using the device's own units, and once raw as the
        /// Actual value shown in the editor.
        /// </summary>
        private void ChangeUIToDevice_UT()
        {
            foreach (var device in mainViewModel.Connect.DevicesConnected)
            {
                if (device.Type == DeviceType.EZEnergy)
                {
                    if (device.UpperTolerance != App.SessionSettings.EzEnergyUtBase)
                    {
                        App.SessionSettings.EzEnergyUtBase = device.UpperTolerance;

                        SetEnergyUTEditor();

                    }
                }
                else if (device.Type == DeviceType.EZSpeed)
                {
                    // The device's raw value is compared against the stored converted value. When
                    // the device's units are not the base units, the two usually differ, so the
                    // store and the editor refresh repeat on each notice.
                    if (device.UpperTolerance != App.SessionSettings.EzSpeedUtBase)
                    {
                        App.SessionSettings.EzSpeedUtBase = CalvoMex.EZAnything.Utils.Converter.ConvertLinearSpeedUnitsToBase(device.UpperTolerance, device.UnitsOfMeasurement);
                        // The unconverted value is kept separately because SetSpeedUTEditor shows
                        // ActualEzSpeedUpperTolerance, not the base value, in both the editor and
                        // the chart line.
                        App.SessionSettings.ActualEzSpeedUpperTolerance = device.UpperTolerance;

                        SetSpeedUTEditor();

                    }
                }
               
            }
        }

        /// <summary>
        /// This mirrors the upper-tolerance handling for the upper warning limit. EZEnergy values
        /// are stored raw; EZSpeed values are stored both converted to base units and as raw Actual
        /// values for display.
        /// </summary>
        private void ChangeUIToDevice_UW()
        {
            foreach (var device in mainViewModel.Connect.DevicesConnected)
            {
                if (device.Type == DeviceType.EZEnergy)
                {
                    if (device.UpperWarning != App.SessionSettings.EzEnergyUwBase)
                    {
                        App.SessionSettings.EzEnergyUwBase = device.UpperWarning;

                        SetEnergyUWEditor();

                    }
                }
                else if (device.Type == DeviceType.EZSpeed)
                {
                    if (device.UpperWarning != App.SessionSettings.EzSpeedUwBase)
                    {
                        // The conversion uses the device's current units, so the stored base value
                        // stays comparable even when devices report in different speed units.
                        App.SessionSettings.EzSpeedUwBase = CalvoMex.EZAnything.Utils.Converter.ConvertLinearSpeedUnitsToBase(device.UpperWarning, device.UnitsOfMeasurement);
                        App.SessionSettings.ActualEzSpeedUpperWarning = device.UpperWarning;

                        SetSpeedUWEditor();

                    }
                }
               
            }
        }

        /// <summary>
        /// This is the same pattern for the lower tolerance: EZEnergy values are stored as
        /// reported, and EZSpeed values are stored converted plus raw.
        /// </summary>
        private void ChangeUIToDevice_LT()
        {
            foreach (var device in mainViewModel.Connect.DevicesConnected)
            {
                if (device.Type == DeviceType.EZEnergy)
                {
                    if (device.LowerTolerance != App.SessionSettings.EzEnergyLtBase)
                    {
                        App.SessionSettings.EzEnergyLtBase = device.LowerTolerance;

                        SetEnergyLTEditor();

                    }
                }
                else if (device.Type == DeviceType.EZSpeed)
                {
                    if (device.LowerTolerance != App.SessionSettings.EzSpeedLtBase)
                    {
                        App.SessionSettings.EzSpeedLtBase = CalvoMex.EZAnything.Utils.Converter.ConvertLinearSpeedUnitsToBase(device.LowerTolerance, device.UnitsOfMeasurement);
                        App.SessionSettings.ActualEzSpeedLowerTolerance = device.LowerTolerance;

                        SetSpeedLTEditor();

                    }
                }
            }
        }

        /// <summary>
        /// This is the same pattern for the lower warning limit. Device types other than EZEnergy
        /// and EZSpeed are ignored.
        /// </summary>
        private void ChangeUIToDevice_LW()
        {
            foreach (var device in mainViewModel.Connect.DevicesConnected)
            {
                if (device.Type == DeviceType.EZEnergy)
                {
                    if (device.LowerWarning != App.SessionSettings.EzEnergyLwBase)
                    {
                        App.SessionSettings.EzEnergyLwBase = device.LowerWarning;

                        SetEnergyLWEditor();

                    }
                }
                else if (device.Type == DeviceType.EZSpeed)
                {
                    if (device.LowerWarning != App.SessionSettings.EzSpeedLwBase)
                    {
                        App.SessionSettings.EzSpeedLwBase = CalvoMex.EZAnything.Utils.Converter.ConvertLinearSpeedUnitsToBase(device.LowerWarning, device.UnitsOfMeasurement);
                        App.SessionSettings.ActualEzSpeedLowerWarning = device.LowerWarning;

                        SetSpeedLWEditor();

                    }
                }
            }
        }

        /// <summary>
        /// This copies each device's gap tolerance into the session setting. A positive value also
        /// switches gap mode back on for that device type. A value of zero or less is stored but
        /// leaves the gap-mode flag, checkbox and editor as they were.
        /// </summary>
        private void ChangeUIToDevice_GT()
        {
            foreach (var device in mainViewModel.Connect.DevicesConnected)
            {
                if (device.Type == DeviceType.EZEnergy)
                {
                    if (device.GapTolerance != App.SessionSettings.EzEnergyGtBase)
                    {
                        App.SessionSettings.EzEnergyGtBase = device.GapTolerance;

                        if (device.GapTolerance > 0)
                        {
                            // This runs through the dispatcher because it touches the checkbox and
                            // editor. The session flag is cleared in the same block so the stored
                            // setting and the controls agree.
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                App.SessionSettings.EzEnergyGapModeDisabled = false;
                                energyGapModeDisabledCheckbox.IsChecked = false;
                                ezenergyGapToleranceEditor.IsEnabled = true;
                            });
                        }

                        SetEnergyGTEditor();

                    }
                }
                else if (device.Type == DeviceType.EZSpeed)
                {
                    if (device.GapTolerance != App.SessionSettings.EzSpeedGtBase)
                    {
                        // EZSpeed gap tolerance follows the base-plus-Actual storage used for the
                        // other speed limits. The positivity test uses the raw device value.
                        App.SessionSettings.EzSpeedGtBase = CalvoMex.EZAnything.Utils.Converter.ConvertLinearSpeedUnitsToBase(device.GapTolerance, device.UnitsOfMeasurement);
                        App.SessionSettings.ActualEzSpeedGapTolerance = device.GapTolerance;

                        if (device.GapTolerance > 0)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                App.SessionSettings.EzSpeedGapModeDisabled = false;
                                speedGapModeDisabledCheckbox.IsChecked = false;
                                ezspeedGapToleranceEditor.IsEnabled = true;
                            });
                        }

                        SetSpeedGTEditor();
                    }
                }
            }
        }

        /// <summary>
        /// Only EZEnergy devices carry a max angle. A differing value is stored as-is and then
        /// pushed to its editor.
        /// </summary>
        private void ChangeUIToDevice_MA()
        {
            foreach (var device in mainViewModel.Connect.DevicesConnected)
            {
                if (device.Type == DeviceType.EZEnergy)
                {
                    if (device.MaxAngle != App.SessionSettings.EzEnergyMaBase)
                    {
                        App.SessionSettings.EzEnergyMaBase = device.MaxAngle;

                        SetEnergyMAEditor();

                    }
                }
            }
        }

        /// <summary>
        /// This copies RadiusofCurvature into EzEnergyRaBase for EZEnergy devices only, refreshing
        /// the editor only when the value changed.
        /// </summary>
        private void ChangeUIToDevice_CR()
        {
            foreach (var device in mainViewModel.Connect.DevicesConnected)
            {
                if (device.Type == DeviceType.EZEnergy)
                {
                    if (device.RadiusofCurvature != App.SessionSettings.EzEnergyRaBase)
                    {
                        App.SessionSettings.EzEnergyRaBase = device.RadiusofCurvature;

                        SetEnergyCREditor();

                    }
                }
            }
        }

        /// <summary>
        /// This copies AngleForSpeed into EzEnergyMmAngleBase for EZEnergy devices only, with the
        /// same differ-then-refresh rule as the other settings.
        /// </summary>
        private void ChangeUIToDevice_SA()
        {
            foreach (var device in mainViewModel.Connect.DevicesConnected)
            {
                if (device.Type == DeviceType.EZEnergy)
                {
                    if (device.AngleForSpeed != App.SessionSettings.EzEnergyMmAngleBase)
                    {
                        App.SessionSettings.EzEnergyMmAngleBase = device.AngleForSpeed;

                        SetEnergySAEditor();

                    }
                }
            }
        }

        /// <summary>
        /// Maps the stored speed units to a combo-box index and a title. The indices must match the
        /// order of the combo box items: mm/s is 0, m/s is 1 and ft/s is 2. Any other units value
        /// leaves both the title and the selection unchanged.
        /// </summary>
        private void SetUnitsSpeedComboBox()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                switch (App.SessionSettings.SpeedUnits)
                {
                    case CalvoMex.EZAnything.Data.UnitsOfMeasurement_Legacy.mm_s:
                        speedTitle.Content = "Speed (mm/s)";
                        ezspeedUnitsCombobox.SelectedIndex = 0;
                        break;
                    case CalvoMex.EZAnything.Data.UnitsOfMeasurement_Legacy.m_s:
                        speedTitle.Content = "Speed (m/s)";
                        ezspeedUnitsCombobox.SelectedIndex = 1;
                        break;
                    case CalvoMex.EZAnything.Data.UnitsOfMeasurement_Legacy.ft_s:
                        speedTitle.Content = "Speed (ft/s)";
                        ezspeedUnitsCombobox.SelectedIndex = 2;
                        break;
                }
            });
        }

        /// <summary>
        /// The stored EZEnergy mode selects one of five combo-box positions, from Measurement at 0
        /// to EnergyProfile at 4. Modes outside these five leave the selection as it was.
        /// </summary>
        private void SetEnergyModeEditor()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                switch (App.SessionSettings.EZEnergyMode)
                {
                    case CalvoMex.EZAnything.Data.DeviceMode.Measurement:
                        ezenergyModeCombobox.SelectedIndex = 0;

                        break;
                    case CalvoMex.EZAnything.Data.DeviceMode.Force:
                        ezenergyModeCombobox.SelectedIndex = 1;

                        break;
                    case CalvoMex.EZAnything.Data.DeviceMode.Speed:
                        ezenergyModeCombobox.SelectedIndex = 2;

                        break;
                    case CalvoMex.EZAnything.Data.DeviceMode.Energy:
                        ezenergyModeCombobox.SelectedIndex = 3;

                        break;
                    case CalvoMex.EZAnything.Data.DeviceMode.EnergyProfile:
                        ezenergyModeCombobox.SelectedIndex = 4;

                        break;
                }
            });
        }

        /// <summary>
        /// The energy speed combo box has four positions, including knm_s at 3. A stored force unit
        /// matches no case here and leaves the selection unchanged.
        /// </summary>
        private void SetEnergySpeedUnitsComboBox()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                switch (App.SessionSettings.EnergySpeedUnits)
                {
                    case CalvoMex.EZAnything.Data.UnitsOfMeasurement_Legacy.mm_s:
                        ezenergySpeedUnitsCombobox.SelectedIndex = 0;
                        break;
                    case CalvoMex.EZAnything.Data.UnitsOfMeasurement_Legacy.m_s:
                        ezenergySpeedUnitsCombobox.SelectedIndex = 1;
                        break;
                    case CalvoMex.EZAnything.Data.UnitsOfMeasurement_Legacy.ft_s:
                        ezenergySpeedUnitsCombobox.SelectedIndex = 2;
                        break;
                    case CalvoMex.EZAnything.Data.UnitsOfMeasurement_Legacy.knm_s:
                        ezenergySpeedUnitsCombobox.SelectedIndex = 3;
                        break;
                }
            });
        }

        /// <summary>
        /// The force combo box positions are in_lb at 0, LB at 1 and N at 2. Speed units stored
        /// here select nothing new.
        /// </summary>
        private void SetEnergyForceUnitsComboBox()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                switch (App.SessionSettings.EnergyForceUnits)
                {
                    case CalvoMex.EZAnything.Data.UnitsOfMeasurement_Legacy.in_lb:
                        ezenergyForceUnitsCombobox.SelectedIndex = 0;
                        break;
                    case CalvoMex.EZAnything.Data.UnitsOfMeasurement_Legacy.LB:
                        ezenergyForceUnitsCombobox.SelectedIndex = 1;
                        break;
                    case CalvoMex.EZAnything.Data.UnitsOfMeasurement_Legacy.N:
                        ezenergyForceUnitsCombobox.SelectedIndex = 2;
                        break;
                }
            });
        }

        /// <summary>
        /// Maps the stored pressure units to four combo-box positions. Any unit outside the four
        /// cases leaves the current selection unchanged.
        /// </summary>
        private void SetPressureUnitsComboBox()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                switch (App.SessionSettings.PressureUnits)
                {
                    case CalvoMex.EZAnything.Data.UnitsOfMeasurement_Legacy.CM_SEC:
                        ezpressureUnitsCombobox.SelectedIndex = 0;
                        break;
                    case CalvoMex.EZAnything.Data.UnitsOfMeasurement_Legacy.mb:
                        ezpressureUnitsCombobox.SelectedIndex = 1;
                        break;
                    case CalvoMex.EZAnything.Data.UnitsOfMeasurement_Legacy.Atm:
                        ezpressureUnitsCombobox.SelectedIndex = 2;
                        break;
                    case CalvoMex.EZAnything.Data.UnitsOfMeasurement_Legacy.Torr:
                        ezpressureUnitsCombobox.SelectedIndex = 3;
                        break;
                }
            });
        }

        /// <summary>
        /// The speed editors and chart lines show the Actual values in the device's own units. The
        /// base-unit copies are used only for the change comparisons above.
        /// </summary>
        private void SetSpeedUTEditor()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ezspeedUpperToleranceEditor.Text = App.SessionSettings.ActualEzSpeedUpperTolerance.ToString();

                upperToleranceSpeedLine.Value = App.SessionSettings.ActualEzSpeedUpperTolerance;
            });
        }

        private void SetSpeedLTEditor()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ezspeedLowerToleranceEditor.Text = App.SessionSettings.ActualEzSpeedLowerTolerance.ToString();

                lowerToleranceSpeedLine.Value = App.SessionSettings.ActualEzSpeedLowerTolerance;
            });
        }

        private void SetSpeedUWEditor()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ezspeedUpperWarningToleranceEditor.Text = App.SessionSettings.ActualEzSpeedUpperWarning.ToString();

                upperWarningSpeedLine.Value = App.SessionSettings.ActualEzSpeedUpperWarning;
            });
        }

        private void SetSpeedLWEditor()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ezspeedLowerWarningToleranceEditor.Text = App.SessionSettings.ActualEzSpeedLowerWarning.ToString();

                lowerWarningSpeedLine.Value = App.SessionSettings.ActualEzSpeedLowerWarning;
            });
        }

        /// <summary>
        /// Energy limits are stored unconverted, so their base values are shown directly in the
        /// editor and used as the chart-line position.
        /// </summary>
        private void SetEnergyUTEditor()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ezenergyUpperToleranceEditor.Text = App.SessionSettings.EzEnergyUtBase.ToString();

                upperToleranceEnergyLine.Value = App.SessionSettings.EzEnergyUtBase;
            });
        }

        private void SetEnergyUWEditor()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ezenergyUpperWarningToleranceEditor.Text = App.SessionSettings.EzEnergyUwBase.ToString();


                upperWarningEnergyLine.Value = App.SessionSettings.EzEnergyUwBase;
            });
        }

        private void SetEnergyLTEditor()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ezenergyLowerToleranceEditor.Text = App.SessionSettings.EzEnergyLtBase.ToString();

                // The editor text and the chart line are set from the same stored value within one
                // dispatcher call, so both always show the same lower tolerance.
                lowerTolerenceEnergyLine.Value = App.SessionSettings.EzEnergyLtBase;
            });
        }

        private void SetEnergyLWEditor()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ezenergyLowerWarningToleranceEditor.Text = App.SessionSettings.EzEnergyLwBase.ToString();

                // As with the other energy limits, the lower warning line and its editor are
                // updated together on the UI thread.
                lowerWarningEnergyLine.Value = App.SessionSettings.EzEnergyLwBase;
            });
        }

    }
}
