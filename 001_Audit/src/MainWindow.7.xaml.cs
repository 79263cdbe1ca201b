/*
 * Keeps the main window in step with device and measurement events. It filters the three energy
 * graphs, switches the device-connection controls between busy and idle, and copies settings that
 * devices report into App.SessionSettings and the matching editors. Connect_PropertyChanged is the
 * hub: it branches on the PropertyName string, handles door-closed, session and device-state
 * changes itself, and hands each "…ChangedByDevice" name to a ChangeUIToDevice_* method. Each
 * ChangeUIToDevice_* method walks the connected devices, compares one device value with its
 * session setting, and only when they differ writes the setting and calls a setter that refreshes
 * the control. The setters shown here marshal their control writes through
 * Application.Current.Dispatcher.Invoke, so they can be reached from a non-UI thread;
 * mainViewModel and App.SessionSettings are the state shared throughout.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Audit.Converters;
using CalvoMex.EZAnything;
using System.Windows;
using System.Collections.Specialized;
using System.Windows.Controls;
using Microsoft.Win32;
using MoreLinq;
using DevExpress.Garsator.Charts;
using System.Drawing.Printing;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using System.Windows.Media.Animation;
using DevExpress.Data;
using System.Data;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Editors.Settings;
using CalvoMex.DRM;
using Audit.Data.ViewModels;
using DevExpress.Garsator.Charts.Native;
using System.Windows.Threading;
using AxisTitle = DevExpress.Garsator.Charts.AxisTitle;
using Point = System.Windows.Point;

namespace Audit
{
    /// <summary>
    /// MainWindow class
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Unhooks CurrentEnergyGraphData_CollectionChanged before filtering and rehooks it
        /// afterwards. The handler therefore ends up on whichever collection CurrentEnergyGraphData
        /// holds after the filter runs, and is attached to it once. Both casts need the property to
        /// hold an ObservableCollection&lt;Measurement&gt;; any other type makes them throw.
        /// </summary>
        private void FilterEnergyGraph(bool active)
        {
            ((ObservableCollection<Measurement>)mainViewModel.CompleteMeasurementsViewModel.CurrentEnergyGraphData).CollectionChanged -=
                CurrentEnergyGraphData_CollectionChanged;
            mainViewModel.CompleteMeasurementsViewModel.FilterEnergyGraphMeasurements(active);
            // Resets the axis option to index 1; EzEnergyEnergyAxisOption is later set to the same
            // 1, so the combo box and the session setting agree after every filter.
            ezenergyEnergyAxisOptionComboBox.SelectedIndex = 1;
            // The chart data and its lines are refreshed before DataSource is reassigned below.
            ezenergyEnergyChart.UpdateData();
            UpdateEnergyChartLines();
            // Binds the chart to the property value read after filtering, so it shows the filtered
            // collection.
            ezenergyEnergyChart.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentEnergyGraphData;
            ((ObservableCollection<Measurement>)mainViewModel.CompleteMeasurementsViewModel.CurrentEnergyGraphData).CollectionChanged +=
               CurrentEnergyGraphData_CollectionChanged;
            // Persists the filter choice so the session remembers whether only the active door is
            // shown.
            App.SessionSettings.ShowActiveDoorOnlyInEnergyGraph = active;
            App.SessionSettings.EzEnergyEnergyAxisOption = 1;
        }
        /// <summary>
        /// Does the same as FilterEnergyGraph for the energy-speed chart: filter, reset the axis
        /// option to index 1, refresh, rebind and persist. No collection-changed handler is moved
        /// here.
        /// </summary>
        private void FilterEnergySpeedGraph(bool active)
        {
            mainViewModel.CompleteMeasurementsViewModel.FilterEnergySpeedGraphMeasurements(active);
            ezEnergySpeedAxisOptionComboBox.SelectedIndex = 1;
            ezEnergySpeedChart.UpdateData();
            ezEnergySpeedChart.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergySpeedGraphData;
            App.SessionSettings.ShowActiveDoorOnlyInEnergySpeedGraph = active;
            App.SessionSettings.EZEnergySpeedAxisOption = 1;
        }
        /// <summary>
        /// Force-chart counterpart of FilterEnergySpeedGraph, with the same order of steps and the
        /// same forced axis option of 1.
        /// </summary>
        private void FilterEnergyForceGraph(bool active)
        {
            mainViewModel.CompleteMeasurementsViewModel.FilterEnergyForceGraphMeasurements(active);
            ezEnergyForceAxisOptionComboBox.SelectedIndex = 1;
            ezEnergyForceChart.UpdateData();
            ezEnergyForceChart.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergyForceGraphData;
            App.SessionSettings.ShowActiveDoorOnlyInEnergyForceGraph = active;
            App.SessionSettings.EZEnergyForceAxisOption = 1;
        }
        /// <summary>
        /// A state of true means idle and usable; false means busy. Example:
        /// ToggleDeviceControls(false, "Connecting") shifts the device list down 35 units, shows
        /// the progress bar and the message, and disables the list and the connection ribbon group.
        /// ToggleDeviceControls(true) reverses all of that and clears the message text.
        /// </summary>
        private void ToggleDeviceControls(bool state, string message = "")
        {
            ezDevicesListView.Margin = state ? new Thickness(0, 0, 0, 35) : new Thickness(0, 35, 0, 35);
            connectionProgressBar.Visibility = state ? Visibility.Collapsed : Visibility.Visible;
            // The spinner follows the busy state only while PermaSplashScreen is false; otherwise
            // it is left as it is.
            if (!PermaSplashScreen)
                this.EnableSpinnyGif(!state);
            connectionMessageTextBlock.Visibility = state ? Visibility.Collapsed : Visibility.Visible;
            // The message is written in both states, but it is visible only when state is false.
            connectionMessageTextBlock.Text = message;
            ezDevicesListView.IsEnabled = state;
            connectionRibbonGroup.IsEnabled = state;
        }
        private void DataReadyToDownload(object sender, PropertyChangedEventArgs e)
        {

        }
        /// <summary>
        /// Reacts only to Add actions, with a status text and a grid refresh; every other action
        /// changes nothing.
        /// </summary>
        private void DeviceMeasurements_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Each added item triggers its own status update and grid refresh, so a batch of
                // adds refreshes the grid once per notification.
                SetStatusText(PositiveColor, "Measurement Received");
                measurementGrid.RefreshData();
            }
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
            }
        }
        /// <summary>
        /// Routes connection notifications by exact PropertyName string match; names not matched
        /// below are only logged. Because the method is async void, the awaited branches return to
        /// the event source at their first await.
        /// </summary>
        private async void Connect_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
                // Every notification is logged before branching, including names no branch
                // handles.
                Console.WriteLine(e.PropertyName);
                if (e.PropertyName == "DoorClosed")
                {
                    
                    // Door-closed processing needs a selected location; without one, nothing below
                    // runs, not even the chart and grid refresh.
                    if (mainViewModel.LocationViewModel.SelectedLocation == null) return;
                    List<Location> activelocs = new List<Location>();
                    try
                    {
                        List<Location> locations = null;
                        try
                        {
                            // Works on a copy of Locations. If copying throws, locations stays
                            // null, activelocs stays empty, and no location is updated.
                            locations = new List<Location>(mainViewModel.LocationViewModel.Locations);
                        }
                        catch { }
                        if (locations != null && locations.Any(m => m.IsActive))
                            activelocs = locations.Where(x => x.IsActive).ToList();
                        
                    }
                    catch { }
                    // For each active location, UpdateLowestClosed must run first so the display
                    // copies are built from fresh values. Speed values are formatted with the
                    // session speed units; energy is copied with a plain ToString.
                    foreach (var l in activelocs)
                    {
                        l.UpdateLowestClosed();
                        l.LowestClosedSpeedCopy = FormatLocationsMeasurements(l.LowestClosedSpeed, App.SessionSettings.SpeedUnits);
                        l.SpeedGapValueCopy = FormatLocationsMeasurements(l.SpeedGapValue, App.SessionSettings.SpeedUnits);
                        l.LowestClosedEnergyCopy = l.LowestClosedEnergy.ToString();
                    }
                    
                        // Invoke with DispatcherPriority.Send runs the block on the UI thread at
                        // the highest priority, and this handler blocks until it finishes.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            var s = new List<CompleteMeasurement>();

                            try
                            {
                                // Snapshot of the complete measurements; if copying throws, s
                                // stays the empty list and the marking step is skipped.
                                s = new List<CompleteMeasurement>(mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements);
                            }
                            catch { }
                            if (s != null && s.Any())
                            {
                                try
                                {
                                    // Only the measurements of the last complete measurement are
                                    // marked closed. A null Measurements list raises
                                    // NullReferenceException, which is caught, and the save and
                                    // refresh still run.
                                    var lastlist = s.Last().Measurements;
                                    foreach (Measurement m in lastlist)
                                    {
                                        m.IsClosed = true;
                                    }
                                }

                                catch (NullReferenceException)
                                {
                                }
                            }

                            // SaveDatabaseAsync is not awaited, so the chart and grid refresh
                            // below go ahead without waiting for the save to finish.
                            mainViewModel.SaveDatabaseAsync();

                            // Chart lines are recomputed before each chart's UpdateData, so the
                            // refreshed data draws against the new lines.
                            UpdateSpeedChartLines();
                            UpdateEnergyChartLines();
                            ezSpeedChart.UpdateData();
                            ezenergyEnergyChart.UpdateData();
                            ezEnergyForceChart.UpdateData();
                            ezEnergySpeedChart.UpdateData();
                            

                            measurementGrid.RefreshData();
                            locationsGrid.RefreshData();
                        }, DispatcherPriority.Send);

                    // Columns are enumerated on the calling thread, and each column's check is
                    // dispatched separately. The ClosedStatus column becomes visible once any door
                    // has closed; no other column is changed.
                    foreach (GridColumn col in measurementGrid.Columns)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                if (col.FieldName == "ClosedStatus")
                                {
                                    col.Visible = true;
                                }
                            });
                        }

                }
                else if (e.PropertyName == "DeviceList")
                {
                    // Awaits the dispatcher operation and then rebinds the device list. It also
                    // reapplies settings visibility and the pressure-line visibility stored in the
                    // session.
                    await Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        ezDevicesListView.ItemsSource = mainViewModel.Connect.Devices;
                        ToggleSettingsVisibility();
                        TogglePressureLines(App.SessionSettings.PressureLinesVisible);

                    }), DispatcherPriority.Send);
                }
                else if (e.PropertyName == "Mode")
                {
                }
                else if (e.PropertyName == "Units")
                {
                    await Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                    }), DispatcherPriority.Send);
                }
                else if (e.PropertyName == "DeviceAdded")
                {


                }
                else if (e.PropertyName == "Devices")
                    Application.Current.Dispatcher.Invoke(() =>
                        ezDevicesListView.ItemsSource = mainViewModel.Connect.Devices);
                else if (e.PropertyName == "SessionActive")
                {
                    // With the Gemini feature licensed, recording is disabled while any
                    // session-active device is GEMINIGraphing or GEMINIReadings, and download is
                    // disabled when none of those has an active session. Recording is re-enabled
                    // only when no device at all is session-active and an initialized device of
                    // those types exists. Example: one initialized GEMINIGraphing device that ends
                    // its session leads to record enabled and download disabled.
                    if(listLicTypes.Contains(AuditFeature.Gemini))
                    {
                        foreach (EZSimpleDevice d in mainViewModel.Connect.Devices.Where(m => m.SessionActive))
                        {
                            if (d.Type == DeviceType.GEMINIGraphing || d.Type == DeviceType.GEMINIReadings)
                            {
                                Application.Current.Dispatcher.Invoke(() => recordDataButton.IsEnabled = false);
                            }
                        }
                        if (!mainViewModel.Connect.Devices.Where(m => m.Type == DeviceType.GEMINIGraphing || m.Type == DeviceType.GEMINIReadings).Any(m => m.SessionActive))
                        {
                            Application.Current.Dispatcher.Invoke(() => downloadDataButton.IsEnabled = false);

                        }
                        if (!mainViewModel.Connect.Devices.Any(m => m.SessionActive) && mainViewModel.Connect.Devices.Where(m => m.Status == InitializationStatus.Initialized).Any(m => m.Type == DeviceType.GEMINIGraphing || m.Type == DeviceType.GEMINIReadings))
                        {
                            if (listLicTypes.Contains(AuditFeature.Gemini))
                                Application.Current.Dispatcher.Invoke(() => recordDataButton.IsEnabled = true);
                        }
                    }
                    else
                    {
                        // Without the Gemini feature, download is always disabled on a session
                        // change, and recording is not touched.
                        Application.Current.Dispatcher.Invoke(() => downloadDataButton.IsEnabled = false);
                    }
                    
                    // Runs after either licence branch, so the session button reflects the latest
                    // device state.
                    this.SetStatusSessionButton();
                }
                else if (e.PropertyName == "DeviceUninitialized")
                {
                    // Recording is disabled once no initialized GEMINIGraphing or GEMINIReadings
                    // device remains.
                    if (!mainViewModel.Connect.Devices.Any(m => m.Status == InitializationStatus.Initialized &&
                                                               (m.Type == DeviceType.GEMINIGraphing ||
                                                                m.Type == DeviceType.GEMINIReadings)))
                        Application.Current.Dispatcher.Invoke(() => recordDataButton.IsEnabled = false);
                    // While IsManual is set, the countdown window is closed once no initialized
                    // device in Manual mode remains.
                    if (!mainViewModel.Connect.Devices.Any(m => m.Status == InitializationStatus.Initialized &&
                                                               m.Mode == DeviceMode.Manual) && IsManual)
                    {
                        Application.Current.Dispatcher.Invoke(() => countdownWin.CloseFromMainViewModel());
                    }
                }
                else if (e.PropertyName == "DeviceUnitsChangedByDevice")
                {
                    // Each ChangeUIToDevice_* call below runs synchronously on the handler's
                    // thread; only their control writes are dispatched.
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
        /// Copies each connected device's units into the session setting for its type, refreshing
        /// the matching combo box only on a change. When several devices of one type are connected,
        /// the last one visited wins. Types other than GEMINIGraphing, Speed and Pressure are
        /// ignored.
        /// </summary>
        private void ChangeUIToDevice_Units()
        {
            foreach (EZSimpleDevice d in mainViewModel.Connect.DevicesConnected)
            {
                //Don't update the UI if nothing has changed
                if (d.Type == DeviceType.GEMINIGraphing)
                {
                    // Speed-like units (mms, ms, FTs, Joules) go to EnergySpeedUnits, and
                    // force-like units (lbs, Newtons, kgf) go to EnergyForceUnits. Any other unit
                    // falls through both cases.
                    switch (d.UnitsOfMeasurement)
                    {
                        case UnitsOfMeasurement.mms:
                        case UnitsOfMeasurement.ms:
                        case UnitsOfMeasurement.FTs:
                        case UnitsOfMeasurement.Joules:
                            if (d.UnitsOfMeasurement != App.SessionSettings.EnergySpeedUnits)
                            {
                                App.SessionSettings.EnergySpeedUnits = d.UnitsOfMeasurement;
                                SetEnergySpeedUnitsComboBox();
                            }
                            break;
                        case UnitsOfMeasurement.lbs:
                        case UnitsOfMeasurement.Newtons:
                        case UnitsOfMeasurement.kgf:
                            if (d.UnitsOfMeasurement != App.SessionSettings.EnergyForceUnits)
                            {
                                App.SessionSettings.EnergyForceUnits = d.UnitsOfMeasurement;
                                SetEnergyForceUnitsComboBox();
                            }
                            break;
                    }

                    // The mode checks copy the units again regardless of the group the switch
                    // chose. A device in SpeedToEnergy mode reporting Newtons therefore sets both
                    // EnergyForceUnits and EnergySpeedUnits to Newtons.
                    if (d.Mode == DeviceMode.SpeedToEnergy)
                    {
                        if (d.UnitsOfMeasurement != App.SessionSettings.EnergySpeedUnits)
                        {
                            App.SessionSettings.EnergySpeedUnits = d.UnitsOfMeasurement;
                            SetEnergySpeedUnitsComboBox();
                        }
                    }

                    if (d.Mode == DeviceMode.ForceToEnergy)
                    {
                        if (d.UnitsOfMeasurement != App.SessionSettings.EnergyForceUnits)
                        {
                            App.SessionSettings.EnergyForceUnits = d.UnitsOfMeasurement;
                            SetEnergyForceUnitsComboBox();
                        }
                    }

                }
                else if (d.Type == DeviceType.Speed)
                {
                    // Speed devices drive the main speed units, and SetUnitsSpeedComboBox also
                    // rewrites the speed title.
                    if (d.UnitsOfMeasurement != App.SessionSettings.SpeedUnits)
                    {
                        App.SessionSettings.SpeedUnits = d.UnitsOfMeasurement;
                        SetUnitsSpeedComboBox();

                    }
                }
                else if (d.Type == DeviceType.Pressure)
                {
                    if (d.UnitsOfMeasurement != App.SessionSettings.PressureUnits)
                    {
                        App.SessionSettings.PressureUnits = d.UnitsOfMeasurement;
                        SetPressureUnitsComboBox();
                    }
                }
                else
                {
                }
            }
        }
        /// <summary>
        /// Only GEMINIGraphing devices affect EZEnergyMode; the mode editor is refreshed only when
        /// the mode differs.
        /// </summary>
        private void ChangeUIToDevice_Mode()
        {
            foreach (EZSimpleDevice d in mainViewModel.Connect.DevicesConnected)
            {
                if (d.Type == DeviceType.GEMINIGraphing)
                {
                    if (d.Mode != App.SessionSettings.EZEnergyMode)
                    {
                        App.SessionSettings.EZEnergyMode = d.Mode;
                        SetEnergyModeEditor();
                    }
                }
            }
        }
        /// <summary>
        /// For GEMINIGraphing devices, UpperTolerance is stored unchanged in EzEnergyUtBase. For
        /// Speed devices, it is stored converted by SpeedUnitsToBase from the device's units, and
        /// the raw value is kept in ActualEzSpeedUpperTolerance. Pressure and other device types
        /// are passed over.
        /// </summary>
        private void ChangeUIToDevice_UT()
        {
            foreach (EZSimpleDevice d in mainViewModel.Connect.DevicesConnected)
            {
                //Don't update the UI if nothing has changed
                if (d.Type == DeviceType.GEMINIGraphing)
                {
                    if (d.UpperTolerance != App.SessionSettings.EzEnergyUtBase)
                    {
                        App.SessionSettings.EzEnergyUtBase = d.UpperTolerance;
                        SetEnergyUTEditor();
                    }
                }
                else if (d.Type == DeviceType.Speed)
                {
                    if (d.UpperTolerance != App.SessionSettings.EzSpeedUtBase)
                    {
                        App.SessionSettings.EzSpeedUtBase = UnitConverters.SpeedUnitsToBase(d.UpperTolerance, d.UnitsOfMeasurement);
                        App.SessionSettings.ActualEzSpeedUpperTolerance = d.UpperTolerance;
                        SetSpeedUTEditor();
                    }
                }
                else if (d.Type == DeviceType.Pressure)
                {
                    continue;
                }
                else
                {
                }
            }
        }
        /// <summary>
        /// Same pattern as ChangeUIToDevice_UT for UpperWarning: the energy value is stored as
        /// reported, and the speed value is converted to base with the raw figure kept in
        /// ActualEzSpeedUpperWarning.
        /// </summary>
        private void ChangeUIToDevice_UW()
        {
            foreach (EZSimpleDevice d in mainViewModel.Connect.DevicesConnected)
            {
                //Don't update the UI if nothing has changed
                if (d.Type == DeviceType.GEMINIGraphing)
                {
                    if (d.UpperWarning != App.SessionSettings.EzEnergyUwBase)
                    {
                        App.SessionSettings.EzEnergyUwBase = d.UpperWarning;
                        SetEnergyUWEditor();
                    }
                }
                else if (d.Type == DeviceType.Speed)
                {
                    if (d.UpperWarning != App.SessionSettings.EzSpeedUwBase)
                    {
                        App.SessionSettings.EzSpeedUwBase = UnitConverters.SpeedUnitsToBase(d.UpperWarning, d.UnitsOfMeasurement);
                        App.SessionSettings.ActualEzSpeedUpperWarning = d.UpperWarning;
                        SetSpeedUWEditor();
                    }
                }
                else if (d.Type == DeviceType.Pressure)
                {
                    continue;
                }
                else
                {
                }
            }
        }
        /// <summary>
        /// Same pattern for LowerTolerance. Pressure devices reach the empty else branch and are
        /// ignored.
        /// </summary>
        private void ChangeUIToDevice_LT()
        {
            foreach (EZSimpleDevice d in mainViewModel.Connect.DevicesConnected)
            {
                //Don't update the UI if nothing has changed
                if (d.Type == DeviceType.GEMINIGraphing)
                {
                    if (d.LowerTolerance != App.SessionSettings.EzEnergyLtBase)
                    {
                        App.SessionSettings.EzEnergyLtBase = d.LowerTolerance;
                        SetEnergyLTEditor();
                    }
                }
                else if (d.Type == DeviceType.Speed)
                {
                    if (d.LowerTolerance != App.SessionSettings.EzSpeedLtBase)
                    {
                        App.SessionSettings.EzSpeedLtBase = UnitConverters.SpeedUnitsToBase(d.LowerTolerance, d.UnitsOfMeasurement);
                        App.SessionSettings.ActualEzSpeedLowerTolerance = d.LowerTolerance;
                        SetSpeedLTEditor();
                    }
                }
                else
                {
                }
            }
        }
        /// <summary>
        /// Same pattern for LowerWarning: the energy value is copied directly, and the speed value
        /// is stored converted in EzSpeedLwBase and raw in ActualEzSpeedLowerWarning.
        /// </summary>
        private void ChangeUIToDevice_LW()
        {
            foreach (EZSimpleDevice d in mainViewModel.Connect.DevicesConnected)
            {
                //Don't update the UI if nothing has changed
                if (d.Type == DeviceType.GEMINIGraphing)
                {
                    if (d.LowerWarning != App.SessionSettings.EzEnergyLwBase)
                    {
                        App.SessionSettings.EzEnergyLwBase = d.LowerWarning;
                        SetEnergyLWEditor();
                    }
                }
                else if (d.Type == DeviceType.Speed)
                {
                    if (d.LowerWarning != App.SessionSettings.EzSpeedLwBase)
                    {
                        App.SessionSettings.EzSpeedLwBase = UnitConverters.SpeedUnitsToBase(d.LowerWarning, d.UnitsOfMeasurement);
                        App.SessionSettings.ActualEzSpeedLowerWarning = d.LowerWarning;
                        SetSpeedLWEditor();
                    }
                }
                else
                {
                }
            }
        }
        /// <summary>
        /// Besides storing the new gap tolerance, a value above zero turns gap mode back on through
        /// the dispatcher: it clears the disabled flag, unchecks the checkbox and enables the
        /// editor. A value of zero or below leaves the gap-mode state as it was.
        /// </summary>
        private void ChangeUIToDevice_GT()
        {
            foreach (EZSimpleDevice d in mainViewModel.Connect.DevicesConnected)
            {
                //Don't update the UI if nothing has changed
                if (d.Type == DeviceType.GEMINIGraphing)
                {
                    if (d.GapTolerance != App.SessionSettings.EzEnergyGtBase)
                    {
                        App.SessionSettings.EzEnergyGtBase = d.GapTolerance;
                        // Example: a device reporting 3 when the stored value is 0 stores 3,
                        // re-enables gap mode, then refreshes the editor. A device reporting 0
                        // stores 0 and only refreshes the editor.
                        if (d.GapTolerance > 0)
                        {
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
                else if (d.Type == DeviceType.Speed)
                {
                    //No necessary conversion for GT
                    if (d.GapTolerance != App.SessionSettings.EzSpeedGtBase)
                    {
                        // The speed gap tolerance is not unit-converted, so the base and actual
                        // settings receive the same raw value.
                        App.SessionSettings.EzSpeedGtBase = d.GapTolerance;
                        App.SessionSettings.ActualEzSpeedGapTolerance = d.GapTolerance;
                        if (d.GapTolerance > 0)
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
                else
                {
                }
            }
        }
        /// <summary>
        /// Only GEMINIGraphing devices supply MaxAngle, which is copied into EzEnergyMaBase.
        /// </summary>
        private void ChangeUIToDevice_MA()
        {
            foreach (EZSimpleDevice d in mainViewModel.Connect.DevicesConnected)
            {
                //Don't update the UI if nothing has changed
                if (d.Type == DeviceType.GEMINIGraphing)
                {
                    if (d.MaxAngle != App.SessionSettings.EzEnergyMaBase)
                    {
                        App.SessionSettings.EzEnergyMaBase = d.MaxAngle;
                        SetEnergyMAEditor();
                    }
                }
                else
                {
                }
            }
        }
        /// <summary>
        /// RadiusofCurvature from GEMINIGraphing devices is stored in EzEnergyRaBase, and the
        /// editor is refreshed only when the value differs.
        /// </summary>
        private void ChangeUIToDevice_CR()
        {
            foreach (EZSimpleDevice d in mainViewModel.Connect.DevicesConnected)
            {
                //Don't update the UI if nothing has changed
                if (d.Type == DeviceType.GEMINIGraphing)
                {
                    if (d.RadiusofCurvature != App.SessionSettings.EzEnergyRaBase)
                    {
                        App.SessionSettings.EzEnergyRaBase = d.RadiusofCurvature;
                        SetEnergyCREditor();
                    }
                }
                else
                {
                }
            }
        }
        /// <summary>
        /// AngleForSpeed from GEMINIGraphing devices is stored in EzEnergyMmAngleBase; other device
        /// types are ignored.
        /// </summary>
        private void ChangeUIToDevice_SA()
        {
            foreach (EZSimpleDevice d in mainViewModel.Connect.DevicesConnected)
            {
                //Don't update the UI if nothing has changed
                if (d.Type == DeviceType.GEMINIGraphing)
                {
                    if (d.AngleForSpeed != App.SessionSettings.EzEnergyMmAngleBase)
                    {
                        App.SessionSettings.EzEnergyMmAngleBase = d.AngleForSpeed;
                        SetEnergySAEditor();
                    }
                }
                else
                {
                }
            }
        }
        /// <summary>
        /// Maps the session speed units to combo box index 0, 1 or 2 and sets the chart title to
        /// match. Any other unit value leaves both unchanged. The whole block is dispatched, so a
        /// non-UI caller blocks until it is applied.
        /// </summary>
        private void SetUnitsSpeedComboBox()
        {
            Application.Current.Dispatcher.Invoke(
                () =>
                {
                    switch (App.SessionSettings.SpeedUnits)
                    {
                        case UnitsOfMeasurement.mms:
                            speedTitle.Content = "Speed (mm/s)";
                            ezspeedUnitsCombobox.SelectedIndex = 0;
                            break;
                        case UnitsOfMeasurement.ms:
                            speedTitle.Content = "Speed (m/s)";
                            ezspeedUnitsCombobox.SelectedIndex = 1;
                            break;
                        case UnitsOfMeasurement.FTs:
                            speedTitle.Content = "Speed (ft/s)";
                            ezspeedUnitsCombobox.SelectedIndex = 2;
                            break;
                    }
                });
        }
        /// <summary>
        /// Maps EZEnergyMode to combo box indexes 0 to 4 in the order Avg, ForceToEnergy,
        /// SpeedToEnergy, Continuous, ManualEnergy. Any other mode leaves the selection unchanged.
        /// </summary>
        private void SetEnergyModeEditor()
        {
            Application.Current.Dispatcher.Invoke(
                () =>
                {
                    switch (App.SessionSettings.EZEnergyMode)
                    {
                        case DeviceMode.Avg:
                            ezenergyModeCombobox.SelectedIndex = 0;
                            break;
                        case DeviceMode.ForceToEnergy:
                            ezenergyModeCombobox.SelectedIndex = 1;
                            break;
                        case DeviceMode.SpeedToEnergy:
                            ezenergyModeCombobox.SelectedIndex = 2;
                            break;
                        case DeviceMode.Continuous:
                            ezenergyModeCombobox.SelectedIndex = 3;
                            break;
                        case DeviceMode.ManualEnergy:
                            ezenergyModeCombobox.SelectedIndex = 4;
                            break;
                    }
                });
        }
        /// <summary>
        /// Unlike the main speed combo box, this one also offers Joules at index 3. Units outside
        /// the four cases leave the selection as it was.
        /// </summary>
        private void SetEnergySpeedUnitsComboBox()
        {
            Application.Current.Dispatcher.Invoke(
                () =>
                {
                    switch (App.SessionSettings.EnergySpeedUnits)
                    {
                        case UnitsOfMeasurement.mms:
                            ezenergySpeedUnitsCombobox.SelectedIndex = 0;
                            break;
                        case UnitsOfMeasurement.ms:
                            ezenergySpeedUnitsCombobox.SelectedIndex = 1;
                            break;
                        case UnitsOfMeasurement.FTs:
                            ezenergySpeedUnitsCombobox.SelectedIndex = 2;
                            break;
                        case UnitsOfMeasurement.Joules:
                            ezenergySpeedUnitsCombobox.SelectedIndex = 3;
                            break;
                        default:
                            break;
                    }
                });
        }
    }
}
