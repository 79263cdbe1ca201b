/*
 * Handles a click on a row of the locations grid. It makes the clicked location the single active
 * and viewed entry, marks its vehicle active, and saves the database. It then pushes the session's
 * tolerance, unit and mode settings to every connected device and, when the Doors feature is
 * licensed, shows and activates the matching door on each device. If flags still disagree, it
 * reconciles them between the working copy of the locations and the ExpLocations list. Finally, on
 * the UI thread, it refreshes the active-door banner, the view mode, the grid and the window
 * title.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Garsator.Ribbon;
using System.Windows.Forms;
using Audit.Data.ViewModels;
using Audit.Services.DbServices;
using CalvoMex.EZAnything.Data;
using System.Windows.Threading;
using System.Linq;
using Application = System.Windows.Application;
using ContextMenu = System.Windows.Controls.ContextMenu;
using MenuItem = System.Windows.Controls.MenuItem;
using MessageBox = System.Windows.MessageBox;
using Audit.ViewModels;
using CalvoMex.DRM;
using CalvoMex.EZAnything.Data.Models;
using System.Threading.Tasks;

namespace Audit
{
    /// <summary>
    /// Logique d'interaction pour MainWindow.xaml
    /// </summary>
    public partial class MainWindow : DXRibbonWindow
    {

        #region Methods

        /// <summary>
        /// r is the clicked row's location, sender and e are passed on to the view-button handlers,
        /// and index is the grid row that gets focus again at the end.
        /// </summary>
        private async Task gridRowUpdate(Location r, object sender, RoutedEventArgs e, int index)
        {
            // The selection is replaced by a fresh ExpLocation wrapping r before any flags are
            // cleared, so the new selection starts from r's own state.
            mainViewModel.LocationViewModel.SelectedLocation = new ExpLocation(r);
            ObservableCollection<Location> checklocs = new();

            // The copy is a separate collection holding the same Location objects. Removing
            // entries from it leaves the view model's Locations untouched, while flag changes on
            // its items still reach the shared objects.
            try { checklocs = new ObservableCollection<Location>(this.mainViewModel.LocationViewModel.Locations); } catch (Exception exp) { }
            int i = 0;
            // Indices of locations without a vehicle are gathered first, then removed from the
            // highest down. For indices 1 and 3, removing 3 first keeps index 1 pointing at the
            // right item. After this, every item in checklocs has a non-null Vehicle.
            List<int> loctoremove = new();
            foreach (var l in checklocs)
            {
                if (l.Vehicle is null)
                {
                    loctoremove.Add(i);
                }
                i++;
            }
            loctoremove.Reverse();
            foreach (var l in loctoremove)
            {
                checklocs.RemoveAt(l);
            }


            // Clears the active and viewed flags on each remaining location and its vehicle, so
            // only the clicked one ends up active.
            foreach (var l in checklocs.Where(l => l.IsActive))
            {
                l.IsActive = false;
                l.Vehicle.IsActive = false;
                l.IsViewed = false;
            }

            // Applies the same reset to the ExpLocations list shown alongside the grid.
            foreach (var l in this.mainViewModel.LocationViewModel.ExpLocations.Where(l => l.IsActive))
            {
                l.IsActive = false;
                l.Vehicle.IsActive = false;
                l.IsViewed = false;
            }
            if (mainViewModel.LocationViewModel.SelectedLocation != null)
            {
                if (mainViewModel.LocationViewModel.SelectedLocation.Vehicle != null)
                {
                    if (!mainViewModel.LocationViewModel.SelectedLocation.Vehicle.IsActive)
                    {
                        mainViewModel.LocationViewModel.SelectedLocation.Vehicle.IsActive = true;
                    }
                    Console.WriteLine("No Vehicle found");
                }
                mainViewModel.LocationViewModel.SelectedLocation.IsActive = true;
                mainViewModel.LocationViewModel.SelectedLocation.IsViewed = true;

                // Looks up the same location by Id in the working copy, so its flags match the
                // selected ExpLocation's flags.
                var loc = checklocs.Where(x => x.Id == mainViewModel.LocationViewModel.SelectedLocation.Id).FirstOrDefault();
                if (loc is not null)
                {
                    loc.IsActive = true;
                    loc.IsViewed = true;
                }
                // The vehicle to activate is chosen in order. First comes the ExpVehicles entry
                // whose Id matches the selected location's vehicle. Failing that, if loc was
                // found, comes the ExpVehicles entry for loc's vehicle, or else a new ExpVehicle
                // wrapping it. FirstOrDefault can yield null, which is why the null check follows.
                ExpVehicle selectedveh = new();
                if (mainViewModel.LocationViewModel.ExpVehicles != null && mainViewModel.LocationViewModel.ExpVehicles.Count > 0 && mainViewModel.LocationViewModel.SelectedLocation.Vehicle is not null)
                {
                    selectedveh = mainViewModel.LocationViewModel.ExpVehicles.Where(x => x.Id == mainViewModel.LocationViewModel.SelectedLocation.Vehicle.Id).FirstOrDefault();
                }
                else if (loc is not null)
                {
                    if (mainViewModel.LocationViewModel.ExpVehicles != null && mainViewModel.LocationViewModel.ExpVehicles.Count > 0 && mainViewModel.LocationViewModel.ExpVehicles.Any(x => x.Id == loc.Vehicle.Id))
                        selectedveh = mainViewModel.LocationViewModel.ExpVehicles.Where(x => x.Id == loc.Vehicle.Id).FirstOrDefault();

                    else
                        selectedveh = new ExpVehicle(loc.Vehicle);
                }
                if (selectedveh is not null)
                {
                    selectedveh.IsActive = true;
                }
                Console.WriteLine("no location found");
            }
            var alllocs = checklocs.Where(x => x.IsActive);
            var allexplocs = mainViewModel.LocationViewModel.ExpLocations.Where(x => x.IsActive);
            // Dispatcher.Invoke runs SaveDatabase on the UI thread and waits for it, so the new
            // flags are stored before the devices are configured.
            Application.Current.Dispatcher.Invoke(() => mainViewModel.SaveDatabase());
            var alllocs2 = checklocs.Where(x => x.IsViewed);
            var allexplocs2 = mainViewModel.LocationViewModel.ExpLocations.Where(x => x.IsViewed);


            // Only devices whose status is Connected receive settings. Each one is configured
            // according to its DeviceType.
            var devs = mainViewModel.Connect.Devices.Where(m => m.Status == InitializationStatus.Connected);
            foreach (var d in devs)
            {
                if (d.Type == DeviceType.EZSpeed)
                {
                    double ezspeedut = App.SessionSettings.ActualEzSpeedUpperTolerance;
                    if (ezspeedut % 1 > 1) ezspeedut = Math.Truncate(ezspeedut * 100) / 100;
                    // Each EZSpeed limit is converted from the session's display units to base
                    // units before it is sent to the device.
                    ezspeedut = Converters.UnitConverters.ConvertEZSpeedUnitsToBase(ezspeedut);
                    mainViewModel.Connect.Select(d).SetUpperTolerance(ezspeedut);

                    double ezspeeduw = App.SessionSettings.ActualEzSpeedUpperWarning;
                    if (ezspeeduw % 1 > 1) ezspeeduw = Math.Truncate(ezspeeduw * 100) / 100;
                    ezspeeduw = Converters.UnitConverters.ConvertEZSpeedUnitsToBase(ezspeeduw);
                    mainViewModel.Connect.Select(d).SetUpperWarning(ezspeeduw);

                    double ezspeedlw = App.SessionSettings.ActualEzSpeedLowerWarning;
                    if (ezspeedlw % 1 > 1) ezspeedlw = Math.Truncate(ezspeedlw * 100) / 100;
                    ezspeedlw = Converters.UnitConverters.ConvertEZSpeedUnitsToBase(ezspeedlw);
                    mainViewModel.Connect.Select(d).SetLowerWarning(ezspeedlw);

                    double ezspeedlt = App.SessionSettings.ActualEzSpeedLowerTolerance;
                    if (ezspeedlt % 1 > 1) ezspeedlt = Math.Truncate(ezspeedlt * 100) / 100;
                    ezspeedlt = Converters.UnitConverters.ConvertEZSpeedUnitsToBase(ezspeedlt);
                    mainViewModel.Connect.Select(d).SetLowerTolerance(ezspeedlt);

                    double ezspeedgt = App.SessionSettings.ActualEzSpeedGapTolerance;
                    if (ezspeedgt % 1 > 1) ezspeedgt = Math.Truncate(ezspeedgt * 100) / 100;
                    ezspeedgt = Converters.UnitConverters.ConvertEZSpeedUnitsToBase(ezspeedgt);
                    // When gap mode is disabled, the device gets a gap tolerance of 0 instead of
                    // the configured value.
                    if (App.SessionSettings.EzSpeedGapModeDisabled == false) mainViewModel.Connect.Select(d).SetGapTolerance(ezspeedgt);
                    else mainViewModel.Connect.Select(d).SetGapTolerance(0);

                }
                else if (d.Type == DeviceType.EZEnergy)
                {
                    // The EZEnergy limits are taken from the settings' Base properties and passed
                    // on without conversion.
                    mainViewModel.Connect.Select(d).SetUpperTolerance(App.SessionSettings.EzEnergyUtBase);
                    mainViewModel.Connect.Select(d).SetUpperWarning(App.SessionSettings.EzEnergyUwBase);
                    mainViewModel.Connect.Select(d).SetLowerWarning(App.SessionSettings.EzEnergyLwBase);
                    mainViewModel.Connect.Select(d).SetLowerTolerance(App.SessionSettings.EzEnergyLtBase);
                    if (App.SessionSettings.EzEnergyGapModeDisabled == false) mainViewModel.Connect.Select(d).SetGapTolerance(App.SessionSettings.EzEnergyGtBase);
                    else mainViewModel.Connect.Select(d).SetGapTolerance(0);
                }
                else if (d.Type == DeviceType.EZPressure)
                {
                    // EZPressure receives both units and mode. HPEZPressure and NextGen receive
                    // nothing here, and EZPinch receives only its force units.
                    mainViewModel.Connect.Select(d).SetUnitsOfMeasurement(App.SessionSettings.PressureUnits);
                    mainViewModel.Connect.Select(d).SetMode(App.SessionSettings.EZPressureMode);
                }
                else if (d.Type == DeviceType.HPEZPressure || d.Type == DeviceType.NextGen) { }
                else if (d.Type == DeviceType.EZPinch)
                {
                    mainViewModel.Connect.Select(d).SetUnitsOfMeasurement(App.SessionSettings.PinchForceUnits);
                }


                // Door handling runs for each connected device, but only when a location is
                // selected and AuditFeature.Doors is in listLicTypes.
                if (mainViewModel.LocationViewModel.SelectedLocation != null && listLicTypes.Contains(AuditFeature.Doors))
                {
                    //door locations
                    DoorLocation doorLoc = DoorLocation.None;

                    // The selected location's name is mapped to a DoorLocation value, which both
                    // device calls below use.
                    doorLoc = mainViewModel.LocationViewModel.ConvertStringToLocation(mainViewModel.LocationViewModel.SelectedLocation.Name);

                    // Each device call runs on the thread pool and is awaited in turn, so
                    // DisplayDoors finishes before ActivateDoor starts.
                    await Task.Run(() =>
                    {
                        mainViewModel.Connect.Select(d).DisplayDoors(doorLoc);
                    }
                    );

                    await Task.Run(() =>
                    {
                        mainViewModel.Connect.Select(d).ActivateDoor(doorLoc);
                    }
                    );

                    // The device is tied to the first active entry of the view model's Locations,
                    // not of the working copy.
                    d.Location = mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault();
                }
            }


            // Handles the case where no location is active in either list even though one is
            // selected. The first copy whose name, vehicle VIN and door all match the selection is
            // activated again.
            if (!checklocs.Any(x => x.IsActive) && !mainViewModel.LocationViewModel.ExpLocations.Any(x => x.IsActive) && mainViewModel.LocationViewModel.SelectedLocation != null)
            {
                //no active loc or exp found, then checking the id, name, device id with the selected location
                if (checklocs.Any(l => l.Name == mainViewModel.LocationViewModel.SelectedLocation.Name && l.Vehicle.Vin == mainViewModel.LocationViewModel.SelectedLocation.Vehicle.Vin && mainViewModel.LocationViewModel.SelectedLocation.Door == l.Door))
                {
                    checklocs.Where(l => l.Name == mainViewModel.LocationViewModel.SelectedLocation.Name && l.Vehicle.Vin == mainViewModel.LocationViewModel.SelectedLocation.Vehicle.Vin && mainViewModel.LocationViewModel.SelectedLocation.Door == l.Door).First().IsActive = true; // activate location if it is not actived
                }
            }
            else if (!checklocs.Any(x => x.IsActive) && mainViewModel.LocationViewModel.ExpLocations.Any(x => x.IsActive))
            {
                var exploc = mainViewModel.LocationViewModel.ExpLocations.Where(x => x.IsActive).FirstOrDefault();
                foreach (var l in checklocs)
                {
                    if (l.Name == exploc.Name && l.Id == exploc.Id)
                    {
                        l.IsActive = true; // activate location if it is not actived
                    }
                }
            }


            var alllocs3 = checklocs.Where(x => x.IsActive);
            var allexplocs3 = mainViewModel.LocationViewModel.ExpLocations.Where(x => x.IsActive);

            // The first active location whose vehicle is not active loses its active flag; any
            // later ones keep theirs.
            var locactive = checklocs.Where(x => x.IsActive && x.Vehicle.IsActive == false).FirstOrDefault();
            if (locactive != null)
            {
                locactive.IsActive = false;
            }


            // The remaining UI updates are queued on the dispatcher. Awaiting the operation holds
            // this method until the queued delegate has run.
            await Application.Current.Dispatcher.BeginInvoke(new System.Action(async () =>
            {
                try
                {
                    // The banner shows the vehicle name and location name of the first active
                    // location, plus an image picked from that name. If no location is active, the
                    // exception is caught and the banner is left as it was.
                    ActiveDoorVehicle.Text = checklocs.Where(m => m.IsActive).FirstOrDefault().Vehicle.Name.ToString();
                    ActiveDoorLocation.Text = checklocs.Where(m => m.IsActive).FirstOrDefault().Name.ToString();
                    ActiveDoorImage.Source = FindRightImage(ActiveDoorLocation.Text);
                }
                catch (NullReferenceException ex) { }

                CheckActiveDoorLocation();
                // This string comparison chooses between the none, all and active view handlers.
                // Any other value hides the graph and, unless StaticColumns is set, shows the
                // wanted columns.
                if (c == "none")
                    viewNoneButton_Click(sender, e);
                else if (c == "all")
                    viewAllButton_Click(sender, e);

                else if (c == "active")
                    viewActiveButton_Click(sender, e);
                else
                {

                    HideorShowGraphFromMeasurements(false);

                    if (StaticColumns == false)
                    {
                        ShowWantedColumns();
                    }
                }


                // After the refresh, focus returns to the clicked row index. The database is saved
                // a second time to store the flag changes made after the first save.
                locationsGrid.RefreshData();
                UpdateWindowTitle();
                locationTableView.MoveFocusedRow(index: index);
                mainViewModel.SaveDatabase();
            }));
        }
        #endregion Methods
        #region Innerclasses
        /// <summary>
        /// Enum GraphControlTab
        /// </summary>
        private enum GraphControlTab
        {
            /// <summary>
            /// Default is declared first, so it is the enum's zero value and the result of
            /// default(GraphControlTab).
            /// </summary>
            Default,
            EZSpeedPoints,
            EZPressureCurve,
            EZEnergyPoints,
            EZEnergyCurve,
            EZEnergySpeedPoints,
            EZEnergyForcePoint,
            NextGenCurve,
            EZPinchPoints,
            EZPinchForceCurve,
            EZKineticPoints
        };
        #endregion Innerclasses
    }
}
