/*
 * Marks one location and its vehicle as the active, viewed selection and applies that choice to
 * the data, the connected devices and the window. Active flags are first cleared in a filtered
 * copy of the location list and in the ExpLocation list, then set on the new selection, and the
 * database is saved. Each available device is then sent its tolerance, warning or pressure
 * settings from the session settings, and door-capable setups are told which door to show and
 * activate. Last, the active flag in the copy is reconciled, and the UI thread updates the
 * active-door labels and image, applies the view mode held in c, refreshes the grid, moves the
 * focused row to index and saves again.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using DevExpress.Data.Filtering;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Editors;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Ribbon;
using CalvoMex;
using CalvoMex.DRM;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using Audit.Data;
using Audit.Data.ViewModels;
using Audit.Converters;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Garsator.Editors.Settings;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using System.Windows.Threading;
using System.Windows.Forms;
using System.Windows.Media.Effects;
using DevExpress.Data;
using DevExpress.Garsator.Docking;
using DevExpress.Garsator.Docking.HitInfo;
using DevExpress.Garsator.Grid.LookUp;
using DevExpress.Garsator.Grid.TreeList;
using TextBlock = System.Windows.Controls.TextBlock;


namespace Audit
{
    public partial class MainWindow : DXRibbonWindow
    {
        
        /// <summary>
        /// The sender and e arguments are passed on unchanged to the view button handlers, and
        /// index is the grid row that gets focus at the end.
        /// </summary>
        public async Task UpdateVehicleAndLocationHighlights(Location location, object sender, RoutedEventArgs e, int index)
        {
            // A new ExpLocation is built around the given location; every later lookup by Id,
            // name, VIN or door compares against this object.
            mainViewModel.LocationViewModel.SelectedLocation = new ExpLocation(location);
            var checklocs = new ObservableCollection<Location>();
            try
            {
                // This builds a separate collection, so removing items from it leaves the view
                // model's Locations list as it is. Any exception is swallowed and the copy stays
                // empty, so the later steps then find no plain locations to flag.
                checklocs = new ObservableCollection<Location>(mainViewModel.LocationViewModel.Locations);
            }
            catch
            {
            }

            // Entries with no Vehicle are dropped from the copy, so later loops can read
            // loc.Vehicle on each remaining entry.
            var indices = new List<int>();
            int position = 0;
            foreach (var loc in checklocs)
            {
                if (loc.Vehicle == null) { indices.Add(position); }
                ++position;
            }
            // Removing from the highest index first keeps the stored positions valid. For example,
            // with null vehicles at positions 1 and 3, position 3 is removed first, so position 1
            // still points at the right item.
            foreach (var idx in Enumerable.Reverse(indices))
            {
                 checklocs.RemoveAt(idx);
            }

            // Only one entry should be active, so every previously active entry in the copy is
            // reset, together with its vehicle.
            foreach (var loc in checklocs.Where(l => l.IsActive))
            {
                loc.IsActive = false;
                loc.Vehicle.IsActive = false;
                loc.IsViewed = false;
            }

            // The same reset is applied to the ExpLocation list, which keeps its own active and
            // viewed flags.
            foreach (var loc in mainViewModel.LocationViewModel.ExpLocations.Where(l => l.IsActive))
            {
                loc.IsActive = false;
                loc.Vehicle.IsActive = false;
                loc.IsViewed = false;
            }

            if (mainViewModel.LocationViewModel.SelectedLocation != null)
            {
                
                if (mainViewModel.LocationViewModel.SelectedLocation.Vehicle != null)
                {
                    if (mainViewModel.LocationViewModel.SelectedLocation.Vehicle.IsActive == false)
                    {
                        mainViewModel.LocationViewModel.SelectedLocation.Vehicle.IsActive = true;
                    }
                    Console.WriteLine("No Vehicle found");
                }
                mainViewModel.LocationViewModel.SelectedLocation.IsActive = true;
                mainViewModel.LocationViewModel.SelectedLocation.IsViewed = true;

                // The matching entry in the copy is found by Id, so both lists show the same
                // selection.
                var loc = checklocs.Where(x => x.Id == mainViewModel.LocationViewModel.SelectedLocation.Id)
                    .FirstOrDefault();
                if (loc != null)
                {
                    loc.IsActive = true;
                    loc.IsViewed = true;
                }


                // The ExpVehicle to flag is chosen in order: the entry in ExpVehicles whose Id
                // matches the selected vehicle, then the entry matching the copy entry's vehicle,
                // and otherwise a new ExpVehicle wrapping that vehicle, or null when the copy had
                // no match.
                ExpVehicle tempVeh = new ExpVehicle();
                if (mainViewModel.LocationViewModel.ExpVehicles != null && mainViewModel.LocationViewModel.ExpVehicles.Count > 0 && mainViewModel.LocationViewModel.SelectedLocation.Vehicle != null)
                {


                    tempVeh = mainViewModel.LocationViewModel.ExpVehicles.Where(x => x.Id == mainViewModel.LocationViewModel.SelectedLocation.Vehicle.Id).FirstOrDefault();
                }

                else if (loc != null && mainViewModel.LocationViewModel.ExpVehicles != null && mainViewModel.LocationViewModel.ExpVehicles.Count > 0 && mainViewModel.LocationViewModel.ExpVehicles.Any(x => x.Id == loc.Vehicle.Id))
                    tempVeh = mainViewModel.LocationViewModel.ExpVehicles.Where(x => x.Id == loc.Vehicle.Id).FirstOrDefault();
                else
                    tempVeh = loc != null ? new ExpVehicle(loc.Vehicle) : null;



                // FirstOrDefault in the first branch can return null when no vehicle has the Id,
                // so this check guards that case.
                if (tempVeh != null)
                {
                    tempVeh.IsActive = true;
                }

                Console.WriteLine("no location found");
                
                
                
            }



            var activelocs = checklocs.Where(x => x.IsActive);
            var templocs = mainViewModel.LocationViewModel.ExpLocations.Where(x => x.IsActive);

            // Dispatcher.Invoke runs the save on the UI thread and waits for it to finish, so the
            // new flags are saved before any device is configured.
            Application.Current.Dispatcher.Invoke(new Action(() => mainViewModel.SaveDatabase()));

            var viewlocs = checklocs.Where(x => x.IsViewed);
            var viewtemplocs = mainViewModel.LocationViewModel.ExpLocations.Where(x => x.IsViewed);
            
            // Only devices whose status is Available are configured, and each one is handled by
            // its DeviceType.
            foreach (var i in mainViewModel.Connect.Devices.Where(m => m.Status == InitializationStatus.Available))
            {
                if (i.Type == DeviceType.EzSpeed)
                {

                    double temp = App.SessionSettings.ActualEzSpeedUpperTolerance;
                    if (temp % 1 > 1) temp = Math.Truncate(temp * 100) / 100;
                    // Speed limits are kept in the user's chosen speed units and converted to base
                    // units before they are sent to the device.
                    temp = UnitConverters.SpeedUnitsToBase(temp,
                            App.SessionSettings.SpeedUnits);
                    mainViewModel.Connect.Select(i).SetUpperTolerance(temp);
                    

                    temp = App.SessionSettings.ActualEzSpeedUpperWarning;
                    if (temp % 1 > 1) temp = Math.Truncate(temp * 100) / 100;
                    temp = UnitConverters.SpeedUnitsToBase(
                            temp,
                            App.SessionSettings.SpeedUnits);
                    mainViewModel.Connect.Select(i).SetUpperWarning(temp);

                    temp = App.SessionSettings.ActualEzSpeedLowerWarning;
                    if (temp % 1 > 1) temp = Math.Truncate(temp * 100) / 100;
                    temp = UnitConverters.SpeedUnitsToBase(
                           temp,
                            App.SessionSettings.SpeedUnits);
                    mainViewModel.Connect.Select(i).SetLowerWarning(temp);

                    temp = App.SessionSettings.ActualEzSpeedLowerTolerance;
                    if (temp % 1 > 1) temp = Math.Truncate(temp * 100) / 100;
                    temp = UnitConverters.SpeedUnitsToBase(
                            temp,
                            App.SessionSettings.SpeedUnits);
                    mainViewModel.Connect.Select(i).SetLowerTolerance(temp);

                    temp = App.SessionSettings.ActualEzSpeedGapTolerance;
                    if (temp % 1 > 1) temp = Math.Truncate(temp * 100) / 100;
                    temp = UnitConverters.SpeedUnitsToBase(
                            temp,
                            App.SessionSettings.SpeedUnits);
                    // When gap mode is disabled, a gap tolerance of 0 is sent instead of the
                    // configured value.
                    if (!App.SessionSettings.EzSpeedGapModeDisabled)
                        mainViewModel.Connect.Select(i).SetGapTolerance(temp);
                    else mainViewModel.Connect.Select(i).SetGapTolerance(0);
                }
                else if (i.Type == DeviceType.Energy)
                {

                    // The energy limits are taken from the settings that are already in base units
                    // and are sent without conversion.
                    mainViewModel.Connect.Select(i).SetUpperTolerance(App.SessionSettings.EzEnergyUtBase);
                    mainViewModel.Connect.Select(i).SetUpperWarning(App.SessionSettings.EzEnergyUwBase);
                    mainViewModel.Connect.Select(i).SetLowerWarning(App.SessionSettings.EzEnergyLwBase);
                    mainViewModel.Connect.Select(i).SetLowerTolerance(App.SessionSettings.EzEnergyLtBase);
                    if (!App.SessionSettings.EzEnergyGapModeDisabled)
                        mainViewModel.Connect.Select(i).SetGapTolerance(App.SessionSettings.EzEnergyGtBase);
                    else mainViewModel.Connect.Select(i).SetGapTolerance(0);
                }
                else if (i.Type == DeviceType.EzPressure)
                {
                    // Pressure devices get only their units and mode, with no tolerance values.
                    mainViewModel.Connect.Select(i).SetUnitsOfMeasurement(App.SessionSettings.PressureUnits);
                    mainViewModel.Connect.Select(i).SetMode(App.SessionSettings.EZPressureMode);
                }

                // Door control runs only when the DoorButtonControl feature is in listLicTypes. It
                // is checked for every available device, whatever its type.
                if (mainViewModel.LocationViewModel.SelectedLocation != null && listLicTypes.Contains(AuditFeature.DoorButtonControl))
                {
                    DoorLocation door = DoorLocation.None;
                    // A door and its window map to the same door position, Trunk maps to
                    // DrivetrainChangeTest, and any other name leaves DoorLocation.None.
                    if (mainViewModel.LocationViewModel.SelectedLocation.Name == "Left Front Door" || mainViewModel.LocationViewModel.SelectedLocation.Name == "Left Front Window")
                        door = DoorLocation.LeftFront;
                    else if (mainViewModel.LocationViewModel.SelectedLocation.Name == "Left Rear Door" || mainViewModel.LocationViewModel.SelectedLocation.Name == "Left Rear Window")
                        door = DoorLocation.LeftRear;
                    else if (mainViewModel.LocationViewModel.SelectedLocation.Name == "Right Front Door" || mainViewModel.LocationViewModel.SelectedLocation.Name == "Right Front Window")
                        door = DoorLocation.RightFront;
                    else if (mainViewModel.LocationViewModel.SelectedLocation.Name == "Right Rear Door" || mainViewModel.LocationViewModel.SelectedLocation.Name == "Right Rear Window")
                        door = DoorLocation.RightRear;
                    else if (mainViewModel.LocationViewModel.SelectedLocation.Name == "Trunk")
                        door = DoorLocation.DrivetrainChangeTest;

                    // Both device calls run on the thread pool and are awaited one after the
                    // other, so the doors are displayed before one is activated.
                    await Task.Run(() => mainViewModel.Connect.Select(i).DisplayDoors(door));
                    await Task.Run(() => mainViewModel.Connect.Select(i).ActivateDoor(door));
                    // The device's Location comes from the view model's Locations list, not from
                    // the filtered copy.
                    i.Location = mainViewModel.LocationViewModel.Locations
                        .Where(m => m.IsActive)
                        .FirstOrDefault();
                }
            }


            // If no entry is active in either list, the copy falls back to an entry whose name,
            // vehicle VIN and door all match the selection.
            if (!checklocs.Any(x => x.IsActive) && !mainViewModel.LocationViewModel.ExpLocations.Any(x => x.IsActive) && mainViewModel.LocationViewModel.SelectedLocation != null)
            {
                Func<Location, bool> isSelected = x => x.Name == mainViewModel.LocationViewModel.SelectedLocation.Name
                    && x.Vehicle.Vin == mainViewModel.LocationViewModel.SelectedLocation.Vehicle.Vin
                    && mainViewModel.LocationViewModel.SelectedLocation.Door == x.Door;
                if (checklocs.Any(isSelected))
                {
                    checklocs.First(isSelected).IsActive = true;
                }
            }
            else
            {
                // If only the ExpLocation list has an active entry, every entry in the copy with
                // the same Name and Id as the first such entry is made active.
                if (!checklocs.Any(x => x.IsActive) && mainViewModel.LocationViewModel.ExpLocations.Any(x => x.IsActive))
                {
                    var temploc = mainViewModel.LocationViewModel.ExpLocations.Where(x => x.IsActive).FirstOrDefault();
                    foreach (var loc in checklocs)
                    {
                        if (loc.Name == temploc.Name && loc.Id == temploc.Id)
                        {
                            loc.IsActive = true;
                        }
                    }
                }
            }

            activelocs = checklocs.Where(x => x.IsActive);
            templocs = mainViewModel.LocationViewModel.ExpLocations.Where(x => x.IsActive);

            // Only the first active entry whose vehicle is not active is reset; any others keep
            // their flag.
            var tempblock = checklocs.Where(x => x.IsActive && !x.Vehicle.IsActive).FirstOrDefault();
            if (tempblock != null)
            {
                tempblock.IsActive = false;

            }

            // The lambda contains no await, so all of it runs on the UI thread, and awaiting the
            // operation resumes once it has finished.
            await Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
            {
                try
                {
                    // With no active entry, FirstOrDefault returns null and the
                    // NullReferenceException is caught. The labels and image then keep their
                    // earlier values, and the remaining steps still run.
                    ActiveDoorVehicle.Text =
                        checklocs.Where(m => m.IsActive).FirstOrDefault().Vehicle.Name.ToString();
                    ActiveDoorLocation.Text =
                        checklocs.Where(m => m.IsActive).FirstOrDefault().Name.ToString();
                    // The image is chosen from the location name just written to the label.
                    ActiveDoorImage.Source = FindRightImage(ActiveDoorLocation.Text);
                }
                catch (NullReferenceException ex)
                {

                }

                CheckActiveDoorLocation();

                // The values "none", "all" and "active" in c reuse the matching button handlers.
                // Any other value hides the measurement graph and, unless StaticColumns is set,
                // shows the wanted columns.
                if (c == "none")
                    viewNoneButton_Click(sender, e);
                else if (c == "all")
                    viewAllButton_Click(sender, e);
                else if (c == "active")
                    viewActiveButton_Click(sender, e);
                else
                {
                    HideorShowGraphFromMeasurements(false);
                    if (!StaticColumns)
                    {
                        ShowWantedColumns();

                    }


                }


                // The grid is refreshed after all flags have changed, so that the rows show the
                // new state before focus moves to index.
                locationsGrid.RefreshData();

                UpdateWindowTitle();
                locationTableView.MoveFocusedRow(index);

                // The second save stores the state after the view-mode handlers have run.
                mainViewModel.SaveDatabase();
            }));

        }
    }
}
