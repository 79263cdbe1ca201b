/*
 * Part of the main ribbon window that turns saved session settings into control selections, shows
 * and hides dock panels, and runs session, door-location, download and shutdown work against the
 * connected devices. Most handlers follow the same pattern: lock the UI or a button, show a
 * progress or spinner indicator, call into mainViewModel and its Connect device list, then restore
 * the UI. Device commands go through mainViewModel.Connect.Select(device), with fixed delays
 * between steps so the hardware can keep up. Closing cancels the first close request, saves
 * layouts, settings and the database, ends sessions, disconnects devices and waits for them before
 * shutting the application down.
 */
using DevExpress.Garsator.Charts;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Ribbon;
using CalvoMex.EZAnything.Data;
using Audit.Data;
using Audit.Data.ViewModels;
using Audit.Reporting;
using MoreLinq;
using System.Data.Entity.Migrations;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Windows.Markup;
using System.Windows.Documents;
using System.Windows.Automation;
using System.Windows.Media.Animation;

using Microsoft.Win32;
using System.Windows.Media.TextFormatting;
using CalvoMex.EZAnything.Data.Models;
using DevExpress.Garsator.Docking;
using CalvoMex.EZAnything;
using DevExpress.Garsator.Core;
using System.Data.Entity;
using System.Data.Entity.Core.EntityClient;

namespace Audit
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : DXRibbonWindow
    {
        /// <summary>
        /// Copies App.SessionSettings into the settings controls; each switch maps an enum value to
        /// a fixed combobox position, and a value with no case leaves that combobox's current
        /// selection as it was.
        /// </summary>
        private void PopulateSettingsPanel()
        {
            // Speed Units
            ezspeedUnitsCombobox.SelectedIndex = (int)App.SessionSettings.SpeedUnits;

            // Energy Settings
            ezenergySpeedUnitsCombobox.SelectedItem = App.SessionSettings.EnergySpeedUnits;
            // These SelectedItem assignments are then overwritten by the index switches below
            // whenever the unit has a matching case.
            ezenergyForceUnitsCombobox.SelectedItem = App.SessionSettings.EnergyForceUnits;

            // Mode order in the combobox: Elastic 0, MultiMode 1, OpenStop 2, Rebounder 3, Unlatch
            // 4.
            switch(App.SessionSettings.EZEnergyMode)
            {
                case DeviceMode.Elastic:
                    ezenergyModeCombobox.SelectedIndex = 0;
                    break;
                case DeviceMode.MultiMode:
                    ezenergyModeCombobox.SelectedIndex = 1;
                    break;
                case DeviceMode.OpenStop:
                    ezenergyModeCombobox.SelectedIndex = 2;
                    break;
                case DeviceMode.Rebounder:
                    ezenergyModeCombobox.SelectedIndex = 3;
                    break;
                case DeviceMode.Unlatch:
                    ezenergyModeCombobox.SelectedIndex = 4;
                    break;




            }


            switch (App.SessionSettings.EnergyForceUnits)
            {
                case UnitsOfMeasurement.Lbs:
                    ezenergyForceUnitsCombobox.SelectedIndex = 0;
                    break;
                case UnitsOfMeasurement.Newton:
                    ezenergyForceUnitsCombobox.SelectedIndex = 1;
                    break;
                case UnitsOfMeasurement.Kilogram:
                    ezenergyForceUnitsCombobox.SelectedIndex = 2;
                    break;
            }

            switch (App.SessionSettings.EnergySpeedUnits)
            {
                case UnitsOfMeasurement.MilesPerHour:
                    ezenergySpeedUnitsCombobox.SelectedIndex = 0;
                    break;
                case UnitsOfMeasurement.KilometersPerHour:
                    ezenergySpeedUnitsCombobox.SelectedIndex = 1;
                    break;
                case UnitsOfMeasurement.MetersPerSecond:
                    ezenergySpeedUnitsCombobox.SelectedIndex = 2;
                    break;
                case UnitsOfMeasurement.FeetPerSecond:
                    ezenergySpeedUnitsCombobox.SelectedIndex = 3;
                    break;
            }


            // The editors take decimal values, so the stored base values are cast.
            ezenergyRadiusEditor.Value = (decimal)App.SessionSettings.EzEnergyRaBase;
            ezenergyMaxAngleEditor.Value = (decimal)App.SessionSettings.EzEnergyMaBase;
            ezEnergyMultimodeEditor.Value = (decimal)App.SessionSettings.EzEnergyMmAngleBase;

            if (App.SessionSettings.EZEnergyMode == DeviceMode.Unlatch)
                ezenergyModeCombobox.SelectedIndex = 4;

            // Pressure Units
            switch (App.SessionSettings.PressureUnits)
            {
                // Pressure combobox order: Kpa 0, Mpa 1, Psi 2, Bar 3.
                case UnitsOfMeasurement.Kpa:
                    ezpressureUnitsCombobox.SelectedIndex = 0;
                    break;
                case UnitsOfMeasurement.Mpa:
                    ezpressureUnitsCombobox.SelectedIndex = 1;
                    break;
                case UnitsOfMeasurement.Psi:
                    ezpressureUnitsCombobox.SelectedIndex = 2;
                    break;
                case UnitsOfMeasurement.Bar:
                    ezpressureUnitsCombobox.SelectedIndex = 3;
                    break;
            }
        }

        private void SetToggleButtonsCheckState()
        {
        }

        /// <summary>
        /// Set on the first Closing event so that the second Closing, raised by
        /// Application.Current.Shutdown at the end of the handler, returns early without cancelling
        /// and the window can close.
        /// </summary>
        private bool closeInProgress;

        private async void DXRibbonWindow_Closing(object sender, CancelEventArgs e)
        {
        

            // The first close is cancelled so the work below can finish; Shutdown at the end
            // closes the window.
            if (closeInProgress)
                return;
            closeInProgress = true;
            // Cancelling is required because the handler awaits; without it the window would close
            // before the disconnect and save work below had run.
            e.Cancel = true;

            SetToClose = true;
            alertTimer.Stop();


            // The window is disabled and a progress message shown so no other command can start
            // while devices are being shut down.
            progressControl.Visibility = System.Windows.Visibility.Visible;
            progressTextblock.Text = "Disconnecting... Please Wait";
            IsEnabled = false;

            // Save the Layouts 3x savior!!! :)
            var savior = new GridControlLayoutSavior();
            // Grid and dock layouts are written to their files before the devices are touched, so
            // the layout is kept even if the later steps stall.
            savior.SaveLayout(locationsGrid, locationGridLayoutPath);
            dockManager.SaveLayoutToXml(dockLayoutPath);
            savior.SaveLayout(measurementGrid, measurementGridLayoutPath);


            App.SessionSettings.SaveSettings();
#pragma warning disable 4014

            // loop through any session in action and end it
      await Application.Current.Dispatcher.Invoke(async () =>
{
    // Ending sessions and disconnecting run on a pool thread; active sessions are ended first,
    // then a 300 ms pause before every connected device is disconnected.
    await Task.Run(() =>
    {
      if (mainViewModel.Connect.Devices.Any(d => d.SessionActive))
        mainViewModel.Connect.Devices.Where(d => d.SessionActive).ForEach(d => mainViewModel.Connect.Select(d).EndSession());

      Thread.Sleep(300);
        
      // now loop through the devices and make sure we've closed connections
      foreach (var device in mainViewModel.Connect.DevicesConnected)
        mainViewModel.Connect.Select(device).DisconnectFromDevice(false);
    });
   }, DispatcherPriority.Send);

            AlertWindow.CloseAll();
           
            // The save is skipped when one is already running, so two saves do not overlap.
            if (!mainViewModel.SavingDatabase)
                mainViewModel.SaveDatabase(); // didn't want to await this cause then the window would close before db got saved
       
            App.MyProductChecker.StopContinuousCheck();  //stop checking for TF/NmFx

            // Polls every 100 ms and only shuts the application down once no device reports
            // Initialized; if a device never leaves that state, this loop keeps waiting.
            while(mainViewModel.Connect.Devices.Any(d => d.Status == InitializationStatus.Initialized))
            {
                await Task.Delay(100);
            }
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Keeps the ribbon toggle buttons in step when the user closes a panel with its own close
        /// button instead of the ribbon.
        /// </summary>
        private void dockManager_DockItemClosed(object sender, DevExpress.Garsator.Docking.Base.DockItemClosedEventArgs e)
        {
            UpdateToggleButtons();
        }

        /// <summary>
        /// Each toggle handler docks its panel when it is closed and closes it otherwise, then
        /// refreshes the ribbon buttons so their state matches the dock manager.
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

        /// <summary>
        /// Starts or ends a session on every connected device; the button is disabled for the whole
        /// run so a second click cannot start an overlapping toggle.
        /// </summary>
        private async void toggleSessionButton_ItemClick(object sender, DevExpress.Garsator.Bars.ItemClickEventArgs e)
        {
            toggleSessionButton.IsEnabled = false;

            if (mainViewModel.Connect.DevicesConnected.Count > 0)
            {
                EnableSpinnyGif(true);
                // The click has already flipped IsChecked, so ToggleSession receives the new
                // wanted state, while Content still shows the label from before the click.
                await Application.Current.Dispatcher.Invoke(() => mainViewModel.ToggleSession(toggleSessionButton.IsChecked.GetValueOrDefault(false)));

                // Content is read before it is updated on the line further down, so "Start
                // Session" here means the user asked to start.
                if (toggleSessionButton.Content.ToString() == "Start Session") // If Session is starting
                {
                    foreach(EZSimpleDevice device in mainViewModel.Connect.DevicesConnected)
                    {
                        // Devices are started one at a time with a one second gap; with three
                        // devices the start takes about three seconds before the label changes.
                        await Task.Delay(1000);
                        device.SessionActive = true;
                        Application.Current.Dispatcher.Invoke(() => mainViewModel.Connect.Select(device).StartSession());
                       
                    }

                    // Editing measurements is locked while a session runs and unlocked again when
                    // it ends.
                    BtnEditSelectedMeasurements.IsEnabled = false;

                 

                }

                else if (toggleSessionButton.Content.ToString() == "End Session") // If Session is ending
                {
                    // Only devices marked SessionActive are ended, and each flag is cleared before
                    // its EndSession call.
                    foreach (EZSimpleDevice device in mainViewModel.Connect.DevicesConnected.Where(m => m.SessionActive))
                    {
                        device.SessionActive = false;
                        Application.Current.Dispatcher.Invoke(() => mainViewModel.Connect.Select(device).EndSession());
                     
                    }

                    BtnEditSelectedMeasurements.IsEnabled = true;
                }

                // The label is derived from IsChecked, so after a start it reads "End Session" and
                // after an end "Start Session".
                toggleSessionButton.Content = toggleSessionButton.IsChecked.GetValueOrDefault(false) ? "End Session" : "Start Session";
                await Task.Delay(500);
                EnableSpinnyGif(false);
            }
            else
            {
                // With no device connected the button is forced back to its unchecked "Start
                // Session" state and a warning is shown instead.
                toggleSessionButton.Content = "Start Session";
                toggleSessionButton.IsChecked = false;
                SetStatusText(WarningColor, "One or more devices must be connected to do this");
            }

            toggleSessionButton.IsEnabled = true;
        }

        /// <summary>
        /// When a location is selected, each graph whose "show active door only" setting is on is
        /// filtered to that door; with no selection nothing happens.
        /// </summary>
        private void UpdateDoorMenuIcon()
        {
            if (mainViewModel.LocationViewModel.SelectedLocation == null)
            {
             
            }
            else
            {


              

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
        }

        /// <summary>
        /// The clicked menu item's text is the location name passed to CreateOrActivateLocation;
        /// all device work below runs only when that returns Success.
        /// </summary>
        private async void doorButton_ItemClick(object sender, DevExpress.Garsator.Bars.ItemClickEventArgs e)
        {
      

            var result = await mainViewModel.LocationViewModel.CreateOrActivateLocation(e.Item.Content.ToString(), "", "");

            if (result == Result.Success)
            {

              

                UpdateDoorMenuIcon();

                // inform connected devices the active location
              
              

                foreach (var device in mainViewModel.Connect.Devices.Where(m => m.Status == InitializationStatus.Initialized))
                {

                    // The active location's name picks the door value: for each corner, both the
                    // "Door" and "Window" names map to that corner's window value, "Trunk" and
                    // "Hood" map to their own values, and any other name keeps the LeftFrontDoor
                    // default.
                    DoorLocation doorLocation = DoorLocation.LeftFrontDoor;

                    if (mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Left Front Door" ||
                        mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Left Front Window")
                    {
                        doorLocation = DoorLocation.LeftFrontWindow;
                    }
                    else if (mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Left Rear Door" ||
                             mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Left Rear Window")
                    {
                        doorLocation = DoorLocation.LeftRearWindow;
                    }
                    else if (mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Right Front Door" ||
                             mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Right Front Window")
                    {
                        doorLocation = DoorLocation.RightFrontWindow;
                    }
                    else if (mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Right Rear Door" ||
                             mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Right Rear Window")
                    {
                        doorLocation = DoorLocation.RightRearWindow;
                    }
                    else if (mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Trunk")
                    {
                        doorLocation = DoorLocation.Trunk;
                    }
                    else if (mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Hood")
                    {
                        doorLocation = DoorLocation.Hood;
                    }

                    EnableSpinnyGif(true);

                    // Devices are handled one after another; each takes about four seconds because
                    // of the two delays, so three initialized devices take about twelve seconds.
                    mainViewModel.Connect.Select(device).DisplayDoors(doorLocation);

                    await Task.Delay(2000); // delay before activating door because we may have just displayed it and we need to give the panel time to refresh

                    mainViewModel.Connect.Select(device).ActivateDoor(doorLocation);

                    // the device's location is needed for when measurements are taken on the corresponding door
                    device.Location = mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault();

                    await Task.Delay(2000); // give the user a chance to see the LED panel for the door...
                    EnableSpinnyGif(false);
                }

                // The header shows the vehicle and name of the first active location, and the
                // image is chosen from that name.
                ActiveDoorVehicle.Text = mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Vehicle.Name.ToString();
                ActiveDoorLocation.Text = mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name.ToString();
                ActiveDoorImage.Source = FindRightImage(ActiveDoorLocation.Text);

                
                // The string in c selects which view handler runs again: "none", "all" or
                // "active"; any other value runs none of them.
                if (this.c == "none")
                    viewNoneButton_Click(sender, e);
                else if (this.c == "all")
                    viewAllButton_Click(sender, e);
                else if (this.c == "active")
                    viewActiveButton_Click(sender, e);
            
                CheckActiveDoorLocation();
            }
        }

        /// <summary>
        /// Downloads measurement data, then refreshes charts, curves, grid columns and the graph
        /// tab for the newest complete measurement; the window stays disabled until the end.
        /// </summary>
        private async Task DownloadData()

        {

            IsEnabled = false;

            Application.Current.Dispatcher.Invoke(() =>
            {
                progressControl.Visibility = System.Windows.Visibility.Visible;
                progressTextblock.Text = "Downloading... Please Wait";
                progressBarTextBlock.Text = "Downloading...";
            });

            // A fixed four second wait comes before the download starts.
            await Task.Delay(4000);
            // The 25-unit bottom margin makes room for the progress bar grid shown during the
            // download, and is removed once the download finishes.
            dockManager.Margin = new Thickness(0, 0, 0, 25);
            progressBarGrid.Visibility = Visibility.Visible;
            Console.WriteLine("download acquire id "+DateTime.Now);
            try
            {
            // A failed download is logged and not rethrown, so the steps below still run on
            // whatever measurements exist.
            await mainViewModel.DownloadData();
            }
            catch(Exception ex)
            {
                Logger.Log("download error. main.cs line 443",LogType.Error,ex);

            }
            dockManager.Margin = new Thickness(0, 0, 0, 0);
            Console.WriteLine("About to enter UPDATECHARTS()");
            // Last() needs at least one complete measurement, so an empty list ends the download
            // here.
            if (!mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Any())
            {
                progressBarGrid.Visibility = Visibility.Collapsed;
                progressControl.Visibility = System.Windows.Visibility.Collapsed;
                IsEnabled = true;
                return;
            }
            // Every step from here works on the newest complete measurement, taken as the last
            // item in the list.
            SetPressureSeriesNames(mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Last());

            UpdateCharts();
            ZoomOutInGraphs();

            

            abc = 0;

            // The curve is switched on only when the newest measurement actually has curve data.
            if (mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Last().HasCurveData)
                mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Last().ShowCurve = true;



            // Once the curves for the newest measurement are graphed, the continuation redraws the
            // charts through the dispatcher.
            await mainViewModel.CompleteMeasurementsViewModel.GraphCurvesAsync(
                mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Last().Id).ContinueWith(t => { Application.Current.Dispatcher.Invoke(UpdateCharts); });

            await Task.Run(() => HideorShowGraphFromMeasurements(false));

            // Column handling is skipped entirely when StaticColumns is true.
            if (StaticColumns == false)
            {
                // Columns are built only when neither curve column exists. Otherwise ShowCurve
                // exists; HasCurveData may not (the pressure case builds ShowCurve alone).
                if (!measurementGrid.Columns.Any(c => c.FieldName == "ShowCurve") && !measurementGrid.Columns.Any(c => c.FieldName == "HasCurveData"))
                {
                    await PopulateMeasurementColumns();
                }
                else
                {
                    // First throws if no ShowCurve column exists, so this branch relies on that
                    // column being present whenever HasCurveData is.
                    measurementGrid.Columns.First(c => c.FieldName == "ShowCurve").Visible = true;
                    var curveColumn = measurementGrid.Columns.FirstOrDefault(c => c.FieldName == "HasCurveData");
                    if (curveColumn != null) curveColumn.Visible = true;
                }
            }

            

            // Prefers the third graph tab and falls back to the fifth; the tab control must hold
            // at least three items, and five when the third is hidden.
            if (((DXTabItem)graphTabControl.Items[2]).Visibility == System.Windows.Visibility.Visible)
                graphTabControl.SelectedItem = graphTabControl.Items[2];
            else if (((DXTabItem)graphTabControl.Items[4]).Visibility == System.Windows.Visibility.Visible)
                graphTabControl.SelectedItem = graphTabControl.Items[4];



            progressBarGrid.Visibility = Visibility.Collapsed;
            // Hiding the overlay is queued at Background priority, so it runs after
            // higher-priority dispatcher work queued before it has been processed.
            Application.Current.Dispatcher.Invoke(() => progressControl.Visibility = System.Windows.Visibility.Collapsed, DispatcherPriority.Background);

            IsEnabled = true;
        }
    }
}
