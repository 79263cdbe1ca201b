/*
 * These handlers delete a door location from the main window and switch the locations grid between
 * showing all locations, none of them, or only the selected one. Deleting asks for confirmation
 * first. It then removes the location on a background thread, refreshes the grids and charts, and
 * makes sure some location is still active. It restores the previous view by replaying one of the
 * view handlers, chosen by comparing the field c with "all", "none" or "active". With the
 * door-configuration feature licensed, it also pushes the newly active door to every initialized
 * device. The view handlers all lean on ViewNoLocations to wipe the filtered measurements and
 * graph data before rebuilding them.
 */
using Audit.Data.Managers;
using Audit.Data.ViewModels;
using Audit.Tools;
using DevExpress.Mvvm.POCO;
using DevExpress.Garsator.Bars;
using DevExpress.Garsator.Drawing.Internal;
using DevExpress.Garsator.Grid;
using CalvoMex.DataTree;
using CalvoMex.DRM;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Xml.Serialization;

namespace Audit
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : DevExpress.Garsator.Ribbon.DXRibbonWindow
    {
        /// <summary>
        /// Deletes the location selected in locationsGrid after the user confirms. All the real
        /// work happens in the alert's callback, so this method returns as soon as the alert is
        /// queued.
        /// </summary>
        private async void ExecutedDeleteLocationCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // Deletion is refused while any connected device reports an active session; that case
            // falls through to the alert in the else branch.
            if (!mainViewModel.Connect.Devices.Any(m => m.SessionActive == true)) {

                // Without the door-configuration feature, the location named "Unassigned Door" is
                // protected from deletion. With the feature, this check is skipped entirely.
                if (!listLicTypes.Contains(AuditFeature.DoorConfigurations))
                {
                    // Only the first selected row is used: its grid row handle is turned into a
                    // list index, and that index is applied directly to the local Locations
                    // collection.
                    int temp1SelectedIndex = locationsGrid.GetListIndexByRowHandle(locationsGrid.GetSelectedRowHandles()[0]);
                    Location doorToBe = mainViewModel.DataContext.Locations.Local[temp1SelectedIndex];
                    if (doorToBe.Name == "Unassigned Door")
                    {
                        // The status text is set through the application dispatcher, so it is
                        // updated on the UI thread.
                        Application.Current.Dispatcher.Invoke((Action)delegate
                        {
                            SetStatusText(WarningColor, "Can not delete this location with existing privileges");
                        });
                        return;
                    }
                }

                // The confirmation is queued rather than shown at once. The callback acts only on
                // a Yes result; any other answer leaves everything unchanged.
                AlertQueue.Enqueue(new AlertInfo
            {
                Title = "Attention",
                Caption = "Are you sure you want to delete this door?",
                ButtonOptions = MessageBoxButton.YesNo,
                CallBack = async result =>
                {
                    if (result == MessageBoxResult.Yes)
                    {
                        int selectedIndex = 0;

                        // The progress overlay is shown and the whole window is disabled until the
                        // cleanup after the try/catch turns them back.
                        progressControl.Visibility = Visibility.Visible;
                        progressTextblock.Text = "Deleting... Please Wait";
                        this.IsEnabled = false;

                        try
                        {
                            // The selection is read again when the user answers, so the index
                            // reflects the grid at that moment rather than when the command was
                            // raised.
                            selectedIndex = locationsGrid.GetListIndexByRowHandle(locationsGrid.GetSelectedRowHandles()[0]);
                            Location door = mainViewModel.DataContext.Locations.Local[selectedIndex];

                            // The flags are cleared before deletion. Clearing SelectedLocation for
                            // an active door lets the code further down pick a new selection from
                            // the remaining active location.
                            if (door.IsViewed)
                                door.IsViewed = false;

                            if (door.IsActive)
                            {
                                door.IsActive = false;
                                mainViewModel.LocationViewModel.SelectedLocation = null;
                            }

                            // The delete runs on a worker thread and is awaited, so the refresh
                            // steps below only see the collections after the removal.
                            await Task.Run(() => mainViewModel.DeleteLocation(selectedIndex));

                            UpdateWindowTitle();

                            UpdateSpeedChartLines();
                            UpdateEnergyChartLines();

                            locationsGrid.RefreshData();
                            measurementGrid.RefreshData();

                            // If locations remain but none is active, the first one and its
                            // vehicle are made active. For example, deleting the active door out
                            // of three leaves two inactive doors, and the first of those becomes
                            // active.
                            if (mainViewModel.LocationViewModel.Locations.Any() && !mainViewModel.LocationViewModel.Locations.Any(q => q.IsActive == true))
                            {
                                mainViewModel.LocationViewModel.Locations.FirstOrDefault().IsActive = true;
                                mainViewModel.LocationViewModel.Locations.FirstOrDefault().Vehicle.IsActive = true;
                            }

                            // The view mode in c is restored by calling the matching view handler
                            // again with the original sender and event args.
                            if (c == "all")
                            {
                                viewAllButton_Click(sender, e);
                            }
                            else if (c == "none")
                            {
                                viewNoneButton_Click(sender, e);
                            }
                            else if (c == "active")
                            {
                                if (mainViewModel.LocationViewModel.Locations.Any())
                                {
                                    // When nothing is viewed, the active location is marked viewed
                                    // and becomes the selection, and the view-active handler
                                    // rebuilds the grid from it.
                                    if (!mainViewModel.LocationViewModel.Locations.Any(r => r.IsViewed == true))
                                    {
                                        mainViewModel.LocationViewModel.Locations.FirstOrDefault(s => s.IsActive == true).IsViewed = true;
                                        mainViewModel.LocationViewModel.SelectedLocation = new ExpLocation(mainViewModel.LocationViewModel.Locations.FirstOrDefault(t => t.IsViewed == true));
                                        viewActiveButton_Click(sender, e);
                                    }
                                    else
                                    {
                                        // Otherwise the filtered list is rebuilt from every viewed
                                        // location. A measurement is kept only when both its
                                        // location name and its vehicle name match that location.
                                        mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Clear();
                                        foreach (var l in mainViewModel.LocationViewModel.Locations.Where(u => u.IsViewed == true))
                                        {
                                            mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.AddRange(
                                            mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Where(v => v.Location == l.Name && v.Vehicle == l.Vehicle.Name));
                                        }

                                        HideorShowGraphFromMeasurements(false);

                                        if (!StaticColumns)
                                        {
                                            ShowWantedColumns();
                                        }
                                    }
                                }
                            }

                            // A selection cleared earlier is replaced by a new ExpLocation
                            // wrapping the first active location.
                            if (mainViewModel.LocationViewModel.SelectedLocation == null)
                                mainViewModel.LocationViewModel.SelectedLocation = new ExpLocation(mainViewModel.LocationViewModel.Locations.FirstOrDefault(x => x.IsActive == true));

                            mainViewModel.LocationViewModel.SelectedLocation.IsActive = true;
                            mainViewModel.LocationViewModel.SelectedLocation.IsViewed = true;
                            // The device update needs both an active location and the
                            // door-configuration license.
                            if (mainViewModel.LocationViewModel.Locations.Any(m => m.IsActive == true) && listLicTypes.Contains(AuditFeature.DoorConfigurations))
                            {
                                foreach (var d in mainViewModel.Connect.Devices.Where(y => y.Status == InitializationStatus.Initialized))
                                {
                                    {
                                        // The first active location's name picks the door
                                        // position: a "Door" or "Window" on the same side maps to
                                        // the same value, so "Left Rear Window" gives Left_Rear.
                                        // "Trunk" gives Trunk, and any other name keeps None.
                                        DoorLocation doorLoc = DoorLocation.None;

                                        if (mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive == true).FirstOrDefault().Name == "Left Front Door" ||
                                            mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive == true).FirstOrDefault().Name == "Left Front Window")
                                            doorLoc = DoorLocation.Left_Front;

                                        else if (mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive == true).FirstOrDefault().Name == "Left Rear Door" ||
                                            mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive == true).FirstOrDefault().Name == "Left Rear Window")
                                            doorLoc = DoorLocation.Left_Rear;

                                        else if (mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive == true).FirstOrDefault().Name == "Right Front Door" ||
                                            mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive == true).FirstOrDefault().Name == "Right Front Window")
                                            doorLoc = DoorLocation.Right_Front;

                                        else if (mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive == true).FirstOrDefault().Name == "Right Rear Door" ||
                                            mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive == true).FirstOrDefault().Name == "Right Rear Window")
                                            doorLoc = DoorLocation.Right_Rear;

                                        else if (mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive == true).FirstOrDefault().Name == "Trunk")
                                            doorLoc = DoorLocation.Trunk;

                                        // Each initialized device is told to display, then
                                        // activate, the door on a worker thread. The two awaits
                                        // keep that order per device and handle devices one after
                                        // another.
                                        await Task.Run(() => mainViewModel.Connect.Select(d).DisplayDoors(doorLoc));
                                        await Task.Run(() => mainViewModel.Connect.Select(d).ActivateDoor(doorLoc));

                                        // The device's Location is set to the active location only
                                        // after both device calls have completed.
                                        d.Location = mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive == true).FirstOrDefault();
                                    }
                                }
                            }

                            // Each label falls back to placeholder text when no location is
                            // active; otherwise it shows the first active location's vehicle name
                            // or location name.
                            ActiveDoorVehicle.Text = mainViewModel.LocationViewModel.Locations.Any(m => m.IsActive == true) ? mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive == true).FirstOrDefault().Vehicle.Name.ToString() : "No Active Vehicle";
                            ActiveDoorLocation.Text = !mainViewModel.LocationViewModel.Locations.Any(m => m.IsActive == true) ? "No Active Door" : mainViewModel.LocationViewModel.Locations?.Where(m => m.IsActive == true).FirstOrDefault().Name.ToString();

                            // The image is looked up from the label text just set, so it can also
                            // be asked for the "No Active Door" placeholder.
                            ActiveDoorImage.Source = FindRightImage(ActiveDoorLocation.Text);

                            CheckActiveDoorLocation();

                            SetStatusText(this.PositiveColor, "Door deleted");

                            SetStatusChangeLocationsButton();
                        }
                        catch (Exception)
                        {
                            // Any exception in the steps above ends up here and only sets an error
                            // status; the steps that had already run are not undone.
                            SetStatusText(this.ErrorColor, "Problem deleting door");
                        }

                        // This cleanup runs after both success and a caught failure, because the
                        // catch swallows the exception.
                        progressControl.Visibility = Visibility.Collapsed;
                        this.IsEnabled = true;

                        canDelete = true;
                    }
                }
            });
            }
            else
            {
                AlertQueue.Enqueue(new AlertInfo
                {
                    Title = "Cannot delete a Door while in an active session.",
                    Caption = "Attention",
                    ButtonOptions = MessageBoxButton.OK,
                });
            }
        }

        /// <summary>
        /// Clears every viewed location and its graph data, with the view buttons disabled and the
        /// grid loading panel shown meanwhile. Afterwards c is set to "active", not "none".
        /// </summary>
        private async void viewNoneButton_Click(object sender, RoutedEventArgs e)
        {
            viewAllButton.IsEnabled = false;
            viewNoneButton.IsEnabled = false;

            locationsGrid.ShowLoadingPanel = true;

            ViewNoLocations();

            viewAllButton.IsEnabled = true;
            viewNoneButton.IsEnabled = true;

            locationsGrid.ShowLoadingPanel = false;
            c = "active";
            HideorShowGraphFromMeasurements(false);
        }

        /// <summary>
        /// Shows only the selected location. With no selection, it skips the filtering but still
        /// re-enables the buttons, saves the database and updates the columns.
        /// </summary>
        private async void viewActiveButton_Click(object sender, RoutedEventArgs e)
        {
            viewAllButton.IsEnabled = false;
            viewNoneButton.IsEnabled = false;

            locationsGrid.ShowLoadingPanel = true;

            // The delegate returns a Task, and that Task is awaited, so the lines that follow run
            // only after FilterMeasurementsByLocation finishes.
            await Application.Current.Dispatcher.InvokeAsync(new Func<Task>(async () =>
            {
                if (mainViewModel.LocationViewModel.SelectedLocation != null) { 
                    ViewNoLocations();

                    mainViewModel.LocationViewModel.SelectedLocation.IsViewed = true;

                    List<Location> locList = mainViewModel.LocationViewModel.Locations.ToList();

                    foreach (Location iterLoc in locList)
                    {
                        // A location counts as the selection only when the vehicle name, location
                        // name and vehicle VIN all match; every other location is marked not
                        // viewed.
                        if (iterLoc.Vehicle.Name == mainViewModel.LocationViewModel.SelectedLocation.Vehicle.Name &&
                            iterLoc.Name == mainViewModel.LocationViewModel.SelectedLocation.Name &&
                            iterLoc.Vehicle.Vin == mainViewModel.LocationViewModel.SelectedLocation.Vehicle.Vin)
                        {
                            iterLoc.IsViewed = true;
                        }
                        else
                            iterLoc.IsViewed = false;
                    }

                    // The selection is given the Measurements of the list entry with the same Id,
                    // so it is filtered with that entry's current measurements.
                    if (locList.Any(l => l.Id == mainViewModel.LocationViewModel.SelectedLocation.Id))
                        mainViewModel.LocationViewModel.SelectedLocation.Measurements = locList.First(l => l.Id == mainViewModel.LocationViewModel.SelectedLocation.Id).Measurements;
                    await mainViewModel.CompleteMeasurementsViewModel.FilterMeasurementsByLocation(mainViewModel.LocationViewModel.SelectedLocation);
                }
            })).Task.Unwrap();

            viewAllButton.IsEnabled = true;
            viewNoneButton.IsEnabled = true;

            locationsGrid.ShowLoadingPanel = false;
            c = "active";

            // The database is saved after the viewed flags change, so those flags are persisted
            // too.
            mainViewModel.SaveDatabase();

            HideorShowGraphFromMeasurements(false);

            if (!StaticColumns)
            {
                ShowWantedColumns();
            }
        }

        /// <summary>
        /// Empties the filtered measurements and every current graph series, hides each
        /// measurement's curve, then marks each location not viewed and refreshes the locations
        /// grid.
        /// </summary>
        private async void ViewNoLocations()
        {
            mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Clear();
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData.Clear();
            mainViewModel.CompleteMeasurementsViewModel.CurrentEnergyGraphData.Clear();
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergyAngleGraphData.Clear();
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergyForceGraphData.Clear();
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergySpeedGraphData.Clear();
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZPressureGraphData.Clear();
            mainViewModel.CompleteMeasurementsViewModel.CurrentForceAndSpeedGraphData.Clear();
            mainViewModel.CompleteMeasurementsViewModel.CurrentForceAngleAverageGraphData.Clear();
            mainViewModel.CompleteMeasurementsViewModel.CurrentForceAverageGraphData.Clear();
            mainViewModel.CompleteMeasurementsViewModel.CurrentSpeedAngleAverageGraphData.Clear();
            mainViewModel.CompleteMeasurementsViewModel.CurrentSpeedAverageGraphData.Clear();
            List<CompleteMeasurement> cmList = new List<CompleteMeasurement>();
            try
            {
                // A copy of the collection is taken inside a try. If that throws, the list stays
                // empty and no curves are hidden.
                cmList = new List<CompleteMeasurement>(mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.ToList());
            }
            catch { }

            foreach (var cm in cmList)
            {
                cm.ShowCurve = false;
            }

            // The location view model is told to view no locations before each location's IsViewed
            // flag is cleared here.
            mainViewModel.LocationViewModel.ViewNoLocations(true);
            List<Location> locList = new List<Location>();

            try
            {
                locList = mainViewModel.LocationViewModel.Locations.ToList();
            }
            catch { }

            foreach(Location iterLoc in locList)
            {
                iterLoc.IsViewed = false;
            }
            locationsGrid.RefreshData();
        }

        /// <summary>
        /// Shows every measurement and location. The filtered list and the speed and energy graphs
        /// are refilled from the complete measurements.
        /// </summary>
        private async void viewAllButton_Click(object sender, RoutedEventArgs e)
        {
            viewAllButton.IsEnabled = false;
            viewNoneButton.IsEnabled = false;

            locationsGrid.ShowLoadingPanel = true;

            // The three collection handlers are detached while the collections are cleared, so the
            // clears do not raise them. They are reattached before the refill, so the additions
            // below do raise them.
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData.CollectionChanged -= CurrentEZSpeedGraphData_CollectionChanged;
            mainViewModel.CompleteMeasurementsViewModel.CurrentEnergyGraphData.CollectionChanged -= CurrentEnergyGraphData_CollectionChanged;
            mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.CollectionChanged -= FilteredMeasurements_CollectionChanged;

            mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Clear();
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData.Clear();
            mainViewModel.CompleteMeasurementsViewModel.CurrentEnergyGraphData.Clear();

            mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData.CollectionChanged += CurrentEZSpeedGraphData_CollectionChanged;
            mainViewModel.CompleteMeasurementsViewModel.CurrentEnergyGraphData.CollectionChanged += CurrentEnergyGraphData_CollectionChanged;
            mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.CollectionChanged += FilteredMeasurements_CollectionChanged;

            // FilteredMeasurements receives every complete measurement, and the graphs receive all
            // their individual measurements flattened into one list.
            mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.AddRange(mainViewModel.
                CompleteMeasurementsViewModel.CompleteMeasurements);
            mainViewModel.CompleteMeasurementsViewModel.AddMeasurementsToGraphs(mainViewModel.CompleteMeasurementsViewModel
                                                                                .CompleteMeasurements.SelectMany(m => m.Measurements).ToList());
            mainViewModel.LocationViewModel.ViewAllLocations();

            // The four charts are told to update after their data has been replaced, and then the
            // speed and energy chart lines are redrawn.
            ezSpeedChart.UpdateData();
            ezEnergyForceChart.UpdateData();
            ezEnergySpeedChart.UpdateData();
            ezenergyEnergyChart.UpdateData();

            UpdateSpeedChartLines();
            UpdateEnergyChartLines();

            // The locations are copied inside a try; if that fails, no IsViewed flag is set.
            List<Location> locList = new List<Location>();
            try
            {
                locList = mainViewModel.LocationViewModel.Locations.ToList();
            }
            catch { }

            foreach (Location iterLoc in locList)
            {
                iterLoc.IsViewed = true;
            }

            locationsGrid.RefreshData();
            measurementGrid.RefreshData();

            viewAllButton.IsEnabled = true;
            viewNoneButton.IsEnabled = true;

            locationsGrid.ShowLoadingPanel = false;
            // c becomes "all", so a later delete restores this view by calling this handler again.
            c = "all";
            mainViewModel.SaveDatabase();
            HideorShowGraphFromMeasurements(false);
            if (!StaticColumns)
            {
                ShowWantedColumns();
            }
        }
    }
}
