/*
 * Fills the session settings panel from App.SessionSettings, opens and closes the docking panels,
 * starts and ends device sessions, switches the active door, downloads data and shuts the window
 * down. Most methods work through the shared mainViewModel and its Connect object, which selects a
 * device before each device command. The progress controls and IsEnabled block input during long
 * work. Closing needs a set order: the first Closing is cancelled, layouts and settings are saved,
 * sessions are ended and devices disconnected, the database is saved, and the method waits until
 * no device reports Complete status before it calls Shutdown.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Audit.Data;
using Audit.Data.ViewModels;
using DevExpress.Garsator.Bars;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Ribbon;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using MoreLinq;

using CalvoMex.EZAnything.Data.Models;
using System.Threading;
using System.IO.Ports;
using DevExpress.DalratraPrinting.Native;
using DevExpress.Garsator.Editors;
using Color = System.Drawing.Color;
using CalvoMex;
using System.Windows.Threading;
using DevExpress.Garsator.Charts;

namespace Audit
{
    public partial class MainWindow : DXRibbonWindow
    {
        /// <summary>
        /// Runs on the dispatcher with a blocking Invoke, so it can be called from a worker thread.
        /// </summary>
        public void UpdateWindowTitle()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Update window title with app version number
                var version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                // The title is built in two steps, giving "Audit v. " followed by the four-part
                // assembly version.
                Title = "Audit ";
                Title += "v. " + version;
            });
        }
        /// <summary>
        /// Each combo box is set from App.SessionSettings. The speed units box is set by casting
        /// the enum to an index, so the enum order must match the box's item order.
        /// </summary>
        private void PopulateSettingsPanel()
        {
            //Populate SessionSettings panel
            ezspeedUnitsCombobox.SelectedIndex = (int)App.SessionSettings.SpeedUnits;
            // These SelectedItem assignments are overridden by the explicit index switches below
            // for every enum value those switches handle.
            ezenergySpeedUnitsCombobox.SelectedItem = App.SessionSettings.EnergySpeedUnits;
            ezenergyForceUnitsCombobox.SelectedItem = App.SessionSettings.EnergyForceUnits;

            // Fixed mapping from mode to index: KineticEnergy 0, Pulse 1, Peak 2, Multimode 3,
            // PerformancePulse 4; any other mode leaves the index unchanged.
            switch (App.SessionSettings.EZEnergyMode)
            {
                case DeviceMode.KineticEnergy:
                    ezenergyModeCombobox.SelectedIndex = 0;
                    break;
                case DeviceMode.Pulse:
                    ezenergyModeCombobox.SelectedIndex = 1;
                    break;
                case DeviceMode.Peak:
                    ezenergyModeCombobox.SelectedIndex = 2;
                    break;
                case DeviceMode.Multimode:
                    ezenergyModeCombobox.SelectedIndex = 3;
                    break;
                case DeviceMode.PerformancePulse:
                    ezenergyModeCombobox.SelectedIndex = 4;
                    break;
            }

            // Index order is Newtons 0, kg 1, lb 2. A value outside these three keeps whatever the
            // SelectedItem assignment above produced.
            switch (App.SessionSettings.EnergyForceUnits)
            {
                case UnitsOfMeasurement_Legacy.NewtonsForce:
                    ezenergyForceUnitsCombobox.SelectedIndex = 0;
                    break;
                case UnitsOfMeasurement_Legacy.KgForce:
                    ezenergyForceUnitsCombobox.SelectedIndex = 1;
                    break;
                case UnitsOfMeasurement_Legacy.LbForce:
                    ezenergyForceUnitsCombobox.SelectedIndex = 2;
                    break;
            }

            // Index order is MPH 0, KPH 1, MPS 2, FPS 3, which must match the item order in
            // ezenergySpeedUnitsCombobox.
            switch (App.SessionSettings.EnergySpeedUnits)
            {
                case UnitsOfMeasurement_Legacy.MPH:
                    ezenergySpeedUnitsCombobox.SelectedIndex = 0;
                    break;
                case UnitsOfMeasurement_Legacy.KPH:
                    ezenergySpeedUnitsCombobox.SelectedIndex = 1;
                    break;
                case UnitsOfMeasurement_Legacy.MPS:
                    ezenergySpeedUnitsCombobox.SelectedIndex = 2;
                    break;
                case UnitsOfMeasurement_Legacy.FPS:
                    ezenergySpeedUnitsCombobox.SelectedIndex = 3;
                    break;
            }

            //EZEnergy Multimode settings

            ezenergyRadiusEditor.Value = (decimal)App.SessionSettings.EzEnergyRaBase;
            // The stored values are cast to decimal because the editors' Value is decimal; a value
            // outside decimal's range would throw here.
            ezenergyMaxAngleEditor.Value = (decimal)App.SessionSettings.EzEnergyMaBase;
            ezEnergyMultimodeEditor.Value = (decimal)App.SessionSettings.EzEnergyMmAngleBase;

            //performance pulse
            if(App.SessionSettings.EZEnergyMode == DeviceMode.PerformancePulse) ezenergyModeCombobox.SelectedIndex = 4;
            //pressure and Next Gen settings

            switch (App.SessionSettings.PressureUnits)
            {
                // Index order is Psi 0, Bar 1, KPa 2, HPa 3; other units fall to the empty default
                // and leave the box as it is.
                case UnitsOfMeasurement_Legacy.Psi:
                    ezpressureUnitsCombobox.SelectedIndex = 0;
                    break;
                case UnitsOfMeasurement_Legacy.Bar:
                    ezpressureUnitsCombobox.SelectedIndex = 1;
                    break;
                case UnitsOfMeasurement_Legacy.KPa:
                    ezpressureUnitsCombobox.SelectedIndex = 2;
                    break;
                case UnitsOfMeasurement_Legacy.HPa:
                    ezpressureUnitsCombobox.SelectedIndex = 3;
                    break;
                default:
                    break;
            }

            switch (App.SessionSettings.NextGenGyroUnits)
            {
                // Index order is ThousthDps 0, Dps 1; any other unit leaves the selection
                // unchanged.
                case UnitsOfMeasurement_Legacy.ThousthDps:
                    nextGenGyroUnitsCombobox.SelectedIndex = 0;
                    break;
                case UnitsOfMeasurement_Legacy.Dps:
                    nextGenGyroUnitsCombobox.SelectedIndex = 1;
                    break;
                default:
                    break;
            }

            switch (App.SessionSettings.NextGenAccelUnits)
            {
                // Index order is Gs 0, m/s² 1; any other unit leaves the selection unchanged.
                case UnitsOfMeasurement_Legacy.Gs:
                    nextGenAccelUnitsCombobox.SelectedIndex = 0;
                    break;
                case UnitsOfMeasurement_Legacy.MetersPerSecondSquared:
                    nextGenAccelUnitsCombobox.SelectedIndex = 1;
                    break;
                default:
                    break;
            }

            switch (App.SessionSettings.PinchForceUnits)
            {
                // Uses the same Newtons, kg, lb order as the energy force box.
                case UnitsOfMeasurement_Legacy.NewtonsForce:
                    ezPinchUnitsCombobox.SelectedIndex = 0;
                    break;
                case UnitsOfMeasurement_Legacy.KgForce:
                    ezPinchUnitsCombobox.SelectedIndex = 1;
                    break;
                case UnitsOfMeasurement_Legacy.LbForce:
                    ezPinchUnitsCombobox.SelectedIndex = 2;
                    break;
            }
        }

        private void SetToggleButtonsCheckState()
        {
        }

        /// <summary>
        /// Set on the first Closing event and not reset in this file, so any later Closing returns
        /// at once.
        /// </summary>
        private bool closingHandled;

        /// <summary>
        /// The close is cancelled at first so the async save and disconnect work can finish. The
        /// app then ends through Application.Current.Shutdown rather than through this close
        /// request.
        /// </summary>
        private async void DXRibbonWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // If Closing is raised again, for example during the Shutdown call at the end, the
            // flag makes the handler return without cancelling.
            if (closingHandled) return;
            closingHandled = true;
            e.Cancel = true;
            SetToClose = true;
            // The alert timer is stopped first so no new alerts are raised while devices
            // disconnect.
            alertTimer.Stop();
            
                //We can't close the app, so we need to let the user know we're trying to close
                progressControl.Visibility = Visibility.Visible;
                progressTextblock.Text = "Disconnecting... Please Wait";
            // Disabling the window blocks input for the rest of the shutdown.
            IsEnabled = false; 

            // Grid and dock layouts and the settings are saved before any device work, so they are
            // kept even if disconnecting stalls.
            var gridControlLayoutSavior = new GridControlLayoutSavior();
            gridControlLayoutSavior.SaveLayout(locationsGrid, locationGridLayoutPath);
            dockManager.SaveLayoutToXml(dockLayoutPath);
            gridControlLayoutSavior.SaveLayout(measurementGrid, measurementGridLayoutPath); //49126 - Save Measurement Grid Layout
            App.SessionSettings.SaveSettings();
            // Invoke with an async lambda returns that lambda's Task, and the outer await waits on
            // it. The device calls run inside Task.Run, off the UI thread, and Send is the highest
            // dispatcher priority.
            await Application.Current.Dispatcher.Invoke(async () =>
            {
                await Task.Run(() =>
                {
                    // Only devices with an active session get EndSession; Select(d) picks the
                    // device before each command.
                    if (mainViewModel.Connect.Devices.Any(d => d.SessionActive))
                    {
                        mainViewModel.Connect.Devices.Where(d => d.SessionActive)
                            .ForEach(d => mainViewModel.Connect.Select(d).EndSession());
                    }
                    // A 300 ms pause separates ending the sessions from disconnecting the devices.
                    Thread.Sleep(300);
                    // Every connected device is disconnected in turn on the same worker thread.
                    foreach (var device in mainViewModel.Connect.DevicesConnected)
                    {

                        mainViewModel.Connect.Select(device).DisconnectFromDevice();


                    }
                });
            },System.Windows.Threading.DispatcherPriority.Send);
           
            
            AlertWindow.CloseAll();
            // SaveDatabase runs only if no save is already in progress, so a running save is not
            // started twice.
            if (!mainViewModel.SavingDatabase)
            {
                mainViewModel.SaveDatabase();
            }
            App.MyProductChecker.StopContinuousCheck();
            // Polls every 100 ms and continues only when no device still reports
            // InitializationStatus.Complete.
            while (mainViewModel.Connect.Devices.Any(d => d.Status == InitializationStatus.Complete))
            {
                await Task.Delay(100);
            };
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Runs when a dock panel is closed from its own UI, so the ribbon toggle buttons match the
        /// docks.
        /// </summary>
        private void dockManager_DockItemClosed(object sender, DevExpress.Garsator.Docking.Base.DockItemClosedEventArgs e)
        {
            UpdateToggleButtons();
        }

        /// <summary>
        /// Docks the panel if it is closed and closes it otherwise, then refreshes the toggle
        /// buttons. The four handlers below follow the same pattern for their own panels.
        /// </summary>
        private void ToggleActiveVehicleDock_ButtonClick(object sender, RoutedEventArgs e)
        {
            if (ActiveVehicleDock.IsClosed)
            {
                dockManager.DockController.Dock(ActiveVehicleDock);
            }
            else
            {
                dockManager.DockController.Close(ActiveVehicleDock);
            }
            UpdateToggleButtons();
        }

        private void ToggleDevicesButton_ButtonClick(object sender, RoutedEventArgs e)
        {
            if (ezDevicesDock.IsClosed)
            {
                dockManager.DockController.Dock(ezDevicesDock);
            }
            else
            {
                dockManager.DockController.Close(ezDevicesDock);
            }
            UpdateToggleButtons();
        }

        //vehiclesDock
        private void ToggleVehiclesButton_ButtonClick(object sender, RoutedEventArgs e)
        {
            if (vehiclesDock.IsClosed)
            {
                dockManager.DockController.Dock(vehiclesDock);
            }
            else
            {
                dockManager.DockController.Close(vehiclesDock);
            }
            UpdateToggleButtons();
        }

        //measurementsDock
        private void ToggleMeasurementsButton_ButtonClick(object sender, RoutedEventArgs e)
        {
            if (measurementsDock.IsClosed)
            {
                dockManager.DockController.Dock(measurementsDock);
            }
            else
            {
                dockManager.DockController.Close(measurementsDock);
            }
            UpdateToggleButtons();
        }

        private void ToggleGraphsButton_ButtonClick(object sender, RoutedEventArgs e)
        {
            if (graphDock.IsClosed)
            {
                dockManager.DockController.Dock(graphDock);
            }
            else
            {
                dockManager.DockController.Close(graphDock);
            }
            UpdateToggleButtons();
        }

        /// <summary>
        /// Does the same as ToggleActiveVehicleDock_ButtonClick on the same ActiveVehicleDock.
        /// </summary>
        private void ToggleActiveVehiclesButton_ButtonClick(object sender, RoutedEventArgs e)
        {
            if (ActiveVehicleDock.IsClosed)
            {
                dockManager.DockController.Dock(ActiveVehicleDock);
            }
            else
            {
                dockManager.DockController.Close(ActiveVehicleDock);
            }
            UpdateToggleButtons();
        }

        private async void toggleSessionButton_ItemClick(object sender, ItemClickEventArgs e)
        {

            // The button stays disabled until the end of the handler, so a second click cannot
            // start an overlapping toggle during the awaits.
            toggleSessionButton.IsEnabled = false;
            // Sessions are toggled only with at least one connected device; otherwise the else
            // branch resets the button and shows a warning.
            if (mainViewModel.Connect.DevicesConnected.Count() > 0)
            {
                EnableSpinnyGif(true);
                // The checked state is passed with null treated as false, and the result of
                // ToggleSession is awaited.
                await Application.Current.Dispatcher.Invoke(() => mainViewModel.ToggleSession(toggleSessionButton.IsChecked ?? false));
                // Content still shows the label from before this click, because it is updated only
                // further down. "Start Session" therefore means a session is being started now.
                if (toggleSessionButton.Content.ToString() == "Start Session")
                {
                    foreach (EZSimpleDevice devices in mainViewModel.Connect.DevicesConnected)
                    {
                        // Waits 1 s before each device, so starting three devices takes at least 3
                        // s. The flag is set before StartSession is sent.
                        await Task.Delay(1000);
                        devices.SessionActive = true;
                        Application.Current.Dispatcher.Invoke(() => mainViewModel.Connect.Select(devices).StartSession());
                    }
                    // Editing selected measurements stays disabled while a session runs and is
                    // enabled again when it ends.
                    BtnEditSelectedMeasurements.IsEnabled = false;
                }
                else if (toggleSessionButton.Content.ToString() == "End Session")
                {
                    // Only devices marked SessionActive are ended, and each flag is cleared before
                    // EndSession is sent.
                    foreach (EZSimpleDevice devices in mainViewModel.Connect.DevicesConnected.Where(m => m.SessionActive))
                    {
                        devices.SessionActive = false;
                        Application.Current.Dispatcher.Invoke(() => mainViewModel.Connect.Select(devices).EndSession());
                    }
                    BtnEditSelectedMeasurements.IsEnabled = true;
                }

                // Sets the label from the checked state, so a checked button reads "End Session".
                toggleSessionButton.Content = toggleSessionButton.IsChecked ?? false ? "End Session" : "Start Session";
                await Task.Delay(500);
                EnableSpinnyGif(false);
            }
            else
            {
                // With no device connected, the button is returned to its idle, unchecked state.
                toggleSessionButton.Content = "Start Session";
                toggleSessionButton.IsChecked = false;
                SetStatusText(WarningColor, "One or more devices must be connected to do this");
            }

            toggleSessionButton.IsEnabled = true;
        }

        /// <summary>
        /// Returns when no location is selected. Otherwise it reapplies the active-door filter to
        /// each graph whose "show active door only" setting is on.
        /// </summary>
        private void UpdateDoorMenuIcon()
        {
            if (mainViewModel.LocationViewModel.SelectedLocation is null)
            {
                return;
            }

            if (App.SessionSettings.ShowActiveDoorOnlyInGraph)
            {
                FilterSpeedGraph(true);
            }

            if (App.SessionSettings.ShowActiveDoorOnlyInEnergyGraph)
            {
                FilterEnergyGraph(true);
            }
            
            if (App.SessionSettings.ShowActiveDoorOnlyInEnergyForceGraph)
            {
                FilterEnergyForceGraph(true);
            }

            if (App.SessionSettings.ShowActiveDoorOnlyInEnergySpeedGraph)
            {
                FilterEnergySpeedGraph(true);
            }
        }

        /// <summary>
        /// The clicked item's content is used as the location name, and ActiveDoorVehicle's current
        /// text as the vehicle.
        /// </summary>
        private async void doorButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            var result = await mainViewModel.LocationViewModel.CreateOrActivateLocation(e.Item.Content.ToString(), ActiveDoorVehicle.Text);

     
            // The device and label updates run only when the location was created or activated.
            if (result == Result.Success)
            {
                UpdateDoorMenuIcon();
                // Each device with Complete status is handled one after another, and each takes at
                // least 4 s because of the two 2 s delays.
                foreach (var device in mainViewModel.Connect.Devices.Where(m => m.Status == InitializationStatus.Complete))
                {
                    // LeftFront is used when no location is active; otherwise the active
                    // location's name is converted to a DoorLocation.
                    var currentDoor = DoorLocation.LeftFront;
                    if (!(mainViewModel.LocationViewModel.Locations.FirstOrDefault(m => m.IsActive) is null)) currentDoor = mainViewModel.LocationViewModel.ConvertStringToLocation(mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name);
                    EnableSpinnyGif(true);
                    // DisplayDoors is sent first, then ActivateDoor 2 s later.
                    mainViewModel.Connect.Select(device).DisplayDoors(currentDoor);
                    await Task.Delay(2000);
                    mainViewModel.Connect.Select(device).ActivateDoor(currentDoor);
                    // The device is tied to the active location, which is null if none is active.
                    device.Location = mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault();
                    await Task.Delay(2000); //this delay was here because we have to let the door be activated by the power meter before we let anyone record measurements
                    EnableSpinnyGif(false);
                }
                // These lines require an active location with a vehicle after a successful result;
                // FirstOrDefault returning null would throw here.
                ActiveDoorVehicle.Text = mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Vehicle.Name.ToString();
                ActiveDoorLocation.Text = mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name.ToString();
                // The door image is chosen from the location name just written to
                // ActiveDoorLocation.
                ActiveDoorImage.Source = FindRightImage(ActiveDoorLocation.Text);
                // The field viewMode holds the last chosen graph view ("none", "all" or "active"), and
                // the matching view is applied again after the door changes.
                if (viewMode == "none") viewNoneButton_Click(sender, e);
                else if (viewMode == "all") viewAllButton_Click(sender, e);
                else if (viewMode == "active") viewActiveButton_Click(sender, e);
                // Runs after the labels are updated, so it sees the new active door.
                CheckActiveDoorLocation();

            }
        }

        /// <summary>
        /// Disables the window and shows the progress overlay, waits 4 s, awaits the view model
        /// download, then refreshes the graphs and measurement columns and restores the UI.
        /// </summary>
        private async Task DownloadData()
        {        
            IsEnabled = false;

            // The overlay text is set through a blocking dispatcher Invoke before the 4 s wait
            // starts.
            Application.Current.Dispatcher.Invoke(() =>
            {
                progressControl.Visibility = Visibility.Visible;
                progressTextblock.Text = "Downloading... Please Wait";
                progressBarTextBlock.Text = "Downloading...";


            });
            await Task.Delay(4000);
            // A 25 unit bottom margin is set on the dock manager while progressBarGrid is shown,
            // and reset to zero after the download.
            dockManager.Margin = new Thickness(0,0,0,25);

            progressBarGrid.Visibility = Visibility.Visible;
            Console.WriteLine("download acquire id " + DateTime.Now.ToString());
            // Download exceptions are logged and not rethrown, so the UI below is still restored
            // after a failure.
            try
            {
                await mainViewModel.DownloadData();
            }
            catch (Exception e)
            {
                Logger.Log("download error. main.cs line 443", LogType.Error, e);
            }
            dockManager.Margin = new Thickness(0, 0, 0, 0);
            Console.WriteLine("About to enter UPDATECHARTS()");
            //this is actually some jenky ass code, we have to load all the charts curves in before we can make the charts zoomed in
            //else when you click on a graph before completely refreshing it bad things happen

            ZoomOutInGraphs();
            // The lines below call Last(), so they run only when CompleteMeasurements is not empty
            // after the download.
            abc = 0;
            if (mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Any())
            {
                // Only the most recent measurement gets ShowCurve, and only if it has curve data.
                if (mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Last().HasCurveData) mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Last().ShowCurve = true;
                // Curves are loaded for the last measurement's Id, and the continuation sends
                // UpdateCharts back to the UI thread.
                await mainViewModel.CompleteMeasurementsViewModel.GraphCurvesAsync(mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Last().Id).ContinueWith(t =>
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        UpdateCharts();
                    });
                });
            }
            // Runs whether or not any measurements were downloaded.
            UpdateAllCurveSeries();

            // HideorShowGraphFromMeasurements(false) runs on a thread-pool thread.
            await Task.Run(() => HideorShowGraphFromMeasurements(false));

            // When StaticColumns is false and neither curve column exists, the columns are built.
            // Otherwise ShowCurve is made visible, and HasCurveData too if it exists.
            if (!StaticColumns)
            {
                if (!measurementGrid.Columns.Any(c => c.FieldName == "ShowCurve") && !measurementGrid.Columns.Any(c => c.FieldName == "HasCurveData"))
                {
                    await PopulateMeasurementColumns();
                } else
                {
                    // First requires a ShowCurve column here. If only HasCurveData exists, this
                    // line throws.
                    measurementGrid.Columns.First(c => c.FieldName == "ShowCurve").Visible = true;
                    var curveColumn = measurementGrid.Columns.FirstOrDefault(c => c.FieldName == "HasCurveData");
                    if (curveColumn != null) curveColumn.Visible = true;
                }
            }
            // Selects tab 2 if it is visible, otherwise tab 4; graphTabControl needs at least five
            // items.
            if (graphTabControl.Items[2].Visibility == System.Windows.Visibility.Visible) graphTabControl.SelectedItem = graphTabControl.Items[2];
            else if (graphTabControl.Items[4].Visibility == System.Windows.Visibility.Visible) graphTabControl.SelectedItem = graphTabControl.Items[4];
            
            progressBarGrid.Visibility = Visibility.Collapsed;
            // The overlay is collapsed at Background priority, after higher-priority dispatcher
            // work queued before it.
            Application.Current.Dispatcher.Invoke((() => progressControl.Visibility = Visibility.Collapsed ), DispatcherPriority.Background);
            // Re-enables the window disabled at the start of the download.
            IsEnabled = true;
        }
    }
}
