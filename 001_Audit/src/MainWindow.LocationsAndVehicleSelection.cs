/*
 * Runs the door (location) grid's commands in the main window: deleting a door, choosing which
 * doors' measurements are shown, and bulk-changing door selection. Each of the three view handlers
 * records its mode in the shared viewMode field, and the delete callback reads that field to
 * rebuild the same view once the list has shrunk. ViewNoLocations empties FilteredMeasurements and
 * the current graph collections, and the active view reuses it before filtering on
 * SelectedLocation. Deletion goes through a confirmation in AlertQueue and runs on a background
 * task. Afterwards the code repairs the active-door state, sends the active door to calibrated
 * devices and refreshes the status-bar fields.
 */
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Ribbon;
using DevExpress.Mvvm.Native;
using CalvoMex.DRM;
using Audit.Data.ViewModels;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Audit
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : DXRibbonWindow
    {
        /// <summary>
        /// Deletes the door selected in locationsGrid after a Yes/No prompt, refused while any
        /// device has an active session. Afterwards it re-applies the current view mode held in viewMode,
        /// which only the view buttons set, and re-pushes the active door to calibrated devices.
        /// </summary>
        private async void ExecutedDeleteLocationCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // Any over Devices is false when there are no devices at all, so with nothing
            // connected the deletion is allowed.
            if (!mainViewModel.Connect.Devices.Any(m => m.SessionActive))
            {
                // Without the MultipleDoors feature, the selected row is checked by name before
                // any prompt, and the "Unassigned Door" row is refused by returning early.
                if (!listLicTypes.Contains(AuditFeature.MultipleDoors))
                {
                    // Requires at least one selected row, because element [0] of the selected
                    // handles is read; the list index from the grid is then used as the position
                    // in Locations.Local.
                    int rowindex = locationsGrid.GetListIndexByRowHandle(locationsGrid.GetSelectedRowHandles()[0]);
                    Location loc = mainViewModel.DataContext.Locations.Local[rowindex];
                    if (loc.Name == "Unassigned Door")
                    {
                        // Dispatcher.Invoke runs the status update synchronously on the UI thread
                        // before the method returns.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            SetStatusText(WarningColor, "Can not delete this location with existing privileges");
                        }));
                        return;
                    }
                }
                // Nothing is deleted until the callback gets Yes; any other answer leaves the data
                // and the window as they were.
                AlertQueue.Enqueue(new AlertInfo()
                {
                    Title = "Attention", 
                    Caption = "Are you sure you want to delete this door?",
                    ButtonOptions = MessageBoxButton.YesNo,
                    CallBack = new Action<MessageBoxResult>(async (result) =>
                    {
                        if (result == MessageBoxResult.Yes)
                        {
                            int index = 0;
                            // The progress overlay shows and IsEnabled is false, which blocks
                            // window input while the deletion runs; both are restored after the
                            // try/catch whether or not it failed.
                            progressControl.Visibility = Visibility.Visible;
                            progressTextblock.Text = "Deleting... Please Wait";
                            IsEnabled = false;
                            try
                            {
                                // The index is read again here, so the row selected when the user
                                // answers is the one deleted, not the one selected when the prompt
                                // was queued.
                                index = (locationsGrid.GetListIndexByRowHandle(locationsGrid.GetSelectedRowHandles()[0]));
                                Location loc = mainViewModel.DataContext.Locations.Local[index];
                                if(loc.IsViewed)
                                {
                                    loc.IsViewed = false;
                                }
                                // Clearing the active flag and SelectedLocation before deletion
                                // leaves the later steps to choose a new active door and
                                // selection.
                                if(loc.IsActive)
                                {
                                    loc.IsActive = false;
                                    mainViewModel.LocationViewModel.SelectedLocation = null;
                                }
                                // DeleteLocation runs on the thread pool; the await resumes on the
                                // UI thread, so the refresh calls below can touch controls.
                                await Task.Run(() => mainViewModel.DeleteLocation(index));
                                UpdateWindowTitle();
                                UpdateSpeedChartLines();
                                UpdateEnergyChartLines();
                                locationsGrid.RefreshData();
                                measurementGrid.RefreshData();
                                // If doors remain but none is active, as after deleting the active
                                // door, the first door and its vehicle become active. Example:
                                // doors A, B (active), C; delete B, then A and A's vehicle are
                                // marked active.
                                if (mainViewModel.LocationViewModel.Locations.Count() > 0 && !mainViewModel.LocationViewModel.Locations.Any(p => p.IsActive == true))
                                {
                                    mainViewModel.LocationViewModel.Locations.FirstOrDefault().IsActive = true;
                                    mainViewModel.LocationViewModel.Locations.FirstOrDefault().Vehicle.IsActive = true;
                                }

                                // Re-applies the last view mode; viewMode stays unset until one of the
                                // view buttons has run, in which case no branch matches.
                                if (viewMode == "all") viewAllButton_Click(sender, e);
                                else if (viewMode == "none") viewNoneButton_Click(sender, e);
                                else if (viewMode == "active")
                                {
                                    // Because of the step above, an active door exists whenever
                                    // any doors remain, so the active lookup below finds one.
                                    if (mainViewModel.LocationViewModel.Locations.Count() > 0)
                                    {
                                        // If no door is viewed, the active door is marked viewed
                                        // and wrapped as the new SelectedLocation, and the whole
                                        // active view is rebuilt through viewActiveButton_Click.
                                        if (!mainViewModel.LocationViewModel.Locations.Any(q => q.IsViewed == true))
                                        {
                                            mainViewModel.LocationViewModel.Locations.FirstOrDefault(r => r.IsActive).IsViewed = true;
                                            mainViewModel.LocationViewModel.SelectedLocation = new ExpLocation(mainViewModel.LocationViewModel.Locations.FirstOrDefault(s => s.IsViewed == true));
                                            viewActiveButton_Click(sender, e);
                                        }
                                        else
                                        {
                                            // Otherwise the filtered list gets measurements
                                            // matching each viewed door by location name and
                                            // vehicle name. Measurements that FilteredMeasurements
                                            // already holds are skipped.
                                            foreach (Location l in mainViewModel.LocationViewModel.Locations.Where(t => t.IsViewed == true).ToList())
                                            {
                                                mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.AddRange(
                                                    mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements
                                                        .Where(u => (u.Location == l.Name && u.Vehicle == l.Vehicle.Name)
                                                            && !mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Contains(u)).ToList());
                                            }
                                            // Graph visibility and the wanted columns are updated
                                            // for the extended filtered list; column changes are
                                            // skipped when StaticColumns is set.
                                            HideorShowGraphFromMeasurements(false);
                                            if (!StaticColumns) ShowWantedColumns();
                                        }
                                    }
                                }
                                // SelectedLocation can still be null here, for example after
                                // deleting the active door in "all" or "none" mode; a new
                                // ExpLocation wrapping the first active door then becomes the
                                // selection, and the wrapper's own active and viewed flags are
                                // set.
                                if (mainViewModel.LocationViewModel.SelectedLocation == null)
                                    if (mainViewModel.LocationViewModel.Locations.Where(x => x.IsActive).Count() > 0)
                                    {
                                        mainViewModel.LocationViewModel.SelectedLocation
                                            = new ExpLocation(mainViewModel.LocationViewModel.Locations.FirstOrDefault(v => v.IsActive));
                                        mainViewModel.LocationViewModel.SelectedLocation.IsActive = true;
                                        mainViewModel.LocationViewModel.SelectedLocation.IsViewed = true;
                                    };
                                // Doors are sent to devices only with the MultipleDoors feature
                                // and an active door present.
                                if (mainViewModel.LocationViewModel.Locations.Any(m => m.IsActive == true) && listLicTypes.Contains(AuditFeature.MultipleDoors))
                                {
                                    // Each device with ColorCalibrationReady status gets the
                                    // active door's name converted to a DoorLocation; DisplayDoors
                                    // and then ActivateDoor run one after the other on background
                                    // tasks. The device's Location is then set to that door.
                                    foreach (EZSimpleDevice device in mainViewModel.Connect.Devices.Where(y => y.Status == InitializationStatus.ColorCalibrationReady))
                                    {
                                        DoorLocation doorLoc = new DoorLocation();
                                        doorLoc = mainViewModel.LocationViewModel.ConvertStringToLocation(mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive == true).FirstOrDefault().Name);
                                        await Task.Run(() => mainViewModel.Connect.Select(device).DisplayDoors(doorLoc));
                                        await Task.Run(() => mainViewModel.Connect.Select(device).ActivateDoor(doorLoc));
                                        device.Location = mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive == true).FirstOrDefault();
                                    }
                                }
                                // Both status fields fall back to fixed text when no door is
                                // active; the image lookup then receives "No Active Door" as its
                                // key.
                                ActiveDoorVehicle.Text = mainViewModel.LocationViewModel.Locations.Any(m => m.IsActive) ? 
                                    mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Vehicle.Name.ToString()
                                    : "No Active Vehicle";
                                ActiveDoorLocation.Text = mainViewModel.LocationViewModel.Locations.Any(m => m.IsActive) ? 
                                    mainViewModel.LocationViewModel.Locations?.Where(m => m.IsActive).FirstOrDefault().Name.ToString() 
                                    : "No Active Door";
                                ActiveDoorImage.Source = FindRightImage(ActiveDoorLocation.Text);
                                CheckActiveDoorLocation();
                                SetStatusText(PositiveColor, "Door deleted");
                                SetStatusChangeLocationsButton();
                            }
                            catch (Exception ex)
                            {
                                // Any exception in the steps above skips the remaining refreshes
                                // and shows this error; the overlay, IsEnabled and canDelete are
                                // still reset below.
                                SetStatusText(ErrorColor, "Problem deleting door");
                            }
                            progressControl.Visibility = Visibility.Hidden;
                            IsEnabled = true;
                            canDelete = true;
                        }
                    })
                });
            }
            else
            {
                // While a session is active, only an OK notice is queued and no data is touched.
                AlertQueue.Enqueue(new AlertInfo()
                {
                    Title = "Cannot delete a Door while in an active session.",
                    Caption = "Attention",
                    ButtonOptions = MessageBoxButton.OK
                });
            }
        }

        /// <summary>
        /// The view buttons and the grid's loading panel are locked around ViewNoLocations.
        /// ViewNoLocations contains no await, so it finishes before the buttons are re-enabled and
        /// "none" is recorded.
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
            viewMode = "none";
            HideorShowGraphFromMeasurements(false);
        }

        private async void viewActiveButton_Click(object sender, RoutedEventArgs e)
        {
            viewAllButton.IsEnabled = false;
            viewNoneButton.IsEnabled = false;
            locationsGrid.ShowLoadingPanel = true;
            // The work runs through Dispatcher.InvokeAsync with an async delegate. The outer await
            // waits for the dispatcher operation and yields the delegate's Task, and the inner
            // await waits for that Task, so the buttons unlock only after
            // FilterMeasurementsByLocation completes.
            await await System.Windows.Application.Current.Dispatcher.InvokeAsync(new Func<Task>(async () =>
            {
                // With no SelectedLocation nothing is cleared or filtered, but the mode still
                // becomes "active" and the database is saved.
                if (mainViewModel.LocationViewModel.SelectedLocation != null)
                {
                    ViewNoLocations();
                    // SelectedLocation is an ExpLocation separate from the grid's Location rows,
                    // so its flag is set on its own. Rows are matched to it by vehicle name, door
                    // name and VIN, and every other row is unviewed.
                    mainViewModel.LocationViewModel.SelectedLocation.IsViewed = true;
                    List<Location> locList = mainViewModel.LocationViewModel.Locations.ToList();
                    foreach (Location iterLoc in locList)
                    {
                        if (iterLoc.Vehicle.Name == mainViewModel.LocationViewModel.SelectedLocation.Vehicle.Name
                            && iterLoc.Name == mainViewModel.LocationViewModel.SelectedLocation.Name &&
                            iterLoc.Vehicle.Vin == mainViewModel.LocationViewModel.SelectedLocation.Vehicle.Vin)
                        {
                            iterLoc.IsViewed = true;
                        }
                        else iterLoc.IsViewed = false;
                    }
                    // Before filtering, the wrapper takes its Measurements from the row with the
                    // same Id. Example: selection Id 7 takes row 7's list. With no Id match, the
                    // wrapper keeps its own Measurements.
                    if (locList.Any(l => l.Id == mainViewModel.LocationViewModel.SelectedLocation.Id)) mainViewModel.LocationViewModel.SelectedLocation.Measurements = locList.First(l => l.Id == mainViewModel.LocationViewModel.SelectedLocation.Id).Measurements;
                    await mainViewModel.CompleteMeasurementsViewModel.FilterMeasurementsByLocation(mainViewModel.LocationViewModel.SelectedLocation);
                }
            }));
            viewAllButton.IsEnabled = true;
            viewNoneButton.IsEnabled = true;
            locationsGrid.ShowLoadingPanel = false;
            viewMode = "active";
            // Saving persists the viewed flags just changed.
            mainViewModel.SaveDatabase();
            HideorShowGraphFromMeasurements(false);
            if (!StaticColumns) ShowWantedColumns();
        }

        /// <summary>
        /// Resets the view to nothing shown. The filtered list and each current graph collection
        /// named below are emptied, the curve of every complete measurement is hidden, and every
        /// door row is unviewed.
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
            mainViewModel.CompleteMeasurementsViewModel.CurrentNextGenGraphData.Clear();
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZPinchForceGraphData.Clear();
            List<CompleteMeasurement> cmList = new List<CompleteMeasurement>();
            try
            {
                // Iteration runs over a copied list rather than the live collection; if the copy
                // throws, the list stays empty and no curve flag changes.
                cmList = new List<CompleteMeasurement>(mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.ToList());
            }
            catch { }
            foreach (CompleteMeasurement cm in cmList)
            {
                cm.ShowCurve = false;
            }
            // The view model is told to view no locations before the rows' IsViewed flags are
            // cleared here as well.
            mainViewModel.LocationViewModel.ViewNoLocations(true);
            List<Location> locList = new List<Location>();
            try
            {
               // Same copy-then-iterate pattern as above; on failure no row is unviewed, but the
               // grid is still refreshed.
               locList = mainViewModel.LocationViewModel.Locations.ToList();
            }
            catch { }
            foreach (Location iterLoc in locList)
            {
                iterLoc.IsViewed = false;
            }
            locationsGrid.RefreshData();
        }

        /// <summary>
        /// Shows every measurement. Only the speed, energy and pinch-force graph collections and
        /// the filtered list are rebuilt here; the other graph collections are not cleared.
        /// </summary>
        private async void viewAllButton_Click(object sender, RoutedEventArgs e)
        {
            viewAllButton.IsEnabled = false;
            viewNoneButton.IsEnabled = false;
            locationsGrid.ShowLoadingPanel = true;
            // The CollectionChanged handlers are detached before Clear so that emptying the
            // collections does not trigger them.
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData.CollectionChanged
                                -= CurrentEZSpeedGraphData_CollectionChanged;
            mainViewModel.CompleteMeasurementsViewModel.CurrentEnergyGraphData.CollectionChanged
                                -= CurrentEnergyGraphData_CollectionChanged;
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZPinchForceGraphData.CollectionChanged
                                -= CurrentEZPinchForceGraphData_CollectionChanged;
            mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.CollectionChanged -= FilteredMeasurements_CollectionChanged;
            mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Clear();
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData.Clear();
            mainViewModel.CompleteMeasurementsViewModel.CurrentEnergyGraphData.Clear();
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZPinchForceGraphData.Clear();
            // They are attached again before the refill, so the AddRange calls below do raise
            // them.
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData.CollectionChanged
                                += CurrentEZSpeedGraphData_CollectionChanged;
            mainViewModel.CompleteMeasurementsViewModel.CurrentEnergyGraphData.CollectionChanged
                                += CurrentEnergyGraphData_CollectionChanged;
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZPinchForceGraphData.CollectionChanged
                                += CurrentEZPinchForceGraphData_CollectionChanged;
            mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.CollectionChanged += FilteredMeasurements_CollectionChanged;
            // FilteredMeasurements gets every complete measurement, and the graphs get the
            // flattened inner Measurements. Example: two complete measurements holding 3 and 4
            // measurements add 2 rows and 7 graph points.
            mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.AddRange(mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements);
            mainViewModel.CompleteMeasurementsViewModel.AddMeasurementsToGraphs(mainViewModel.CompleteMeasurementsViewModel
                .CompleteMeasurements.SelectMany(m => m.Measurements).ToList());
            mainViewModel.LocationViewModel.ViewAllLocations();
            // The charts are redrawn only after the graph data has been added, followed by their
            // reference lines.
            ezSpeedChart.UpdateData();
            ezEnergyForceChart.UpdateData();
            ezEnergySpeedChart.UpdateData();
            ezenergyEnergyChart.UpdateData();
            nextGenChart.UpdateData();
            ezPinchForceChart.UpdateData();
            ezpinchPinchChart.UpdateData();
            UpdateSpeedChartLines();
            UpdateEnergyChartLines();
            UpdatePinchChartLines();
            List<Location> locList = new List<Location>();
            try
            {
                locList = mainViewModel.LocationViewModel.Locations.ToList();
            }
            catch { }
            // Each door row is marked viewed so the grid matches the "all" view, then both grids
            // refresh and the mode is recorded and saved.
            foreach (Location iterLoc in locList)
            {
                iterLoc.IsViewed = true;
            }
            locationsGrid.RefreshData();
            measurementGrid.RefreshData();
            viewAllButton.IsEnabled = true;
            viewNoneButton.IsEnabled = true;
            locationsGrid.ShowLoadingPanel = false;
            viewMode = "all";
            mainViewModel.SaveDatabase();
            HideorShowGraphFromMeasurements(false);
            if (!StaticColumns) ShowWantedColumns();
        }

        /// <summary>
        /// Walks up the visual tree from the grid's parent and focuses the first focusable
        /// ancestor, taking keyboard focus out of the grid before its rows' selection is changed in
        /// bulk.
        /// </summary>
        private void selectAllVehicles_Click(object sender, RoutedEventArgs e)
        {
            for (DependencyObject parent = locationsGrid.Parent;
                parent != null;
                parent = VisualTreeHelper.GetParent(parent))
            {
                UIElement input = parent as UIElement;
                if (input != null && input.Focusable)
                {
                    input.Focus();
                    break;
                }
            }
            // All locations are selected in the view model, and the grid refresh shows the new
            // state.
            mainViewModel.LocationViewModel.SelectAllLocation();
            locationsGrid.RefreshData();
        }

        /// <summary>
        /// Uses the same focus walk as the select-all handler, then clears the selection of every
        /// location.
        /// </summary>
        private void selectNoVehicles_Click(object sender, RoutedEventArgs e)
        {
            for (DependencyObject parent = locationsGrid.Parent;
                parent != null;
                parent = VisualTreeHelper.GetParent(parent))
            {
                UIElement input = parent as UIElement;
                if (input != null && input.Focusable)
                {
                    input.Focus();
                    break;
                }
            }
            mainViewModel.LocationViewModel.DeselectAllLocation();
            locationsGrid.RefreshData();
        }

        /// <summary>
        /// Uses the same focus walk, then flips each location's selection and refreshes the grid.
        /// </summary>
        private void invertSelectedVehicles_Click(object sender, RoutedEventArgs e)
        {
            for (DependencyObject parent = locationsGrid.Parent;
                parent != null;
                parent = VisualTreeHelper.GetParent(parent))
            {
                UIElement input = parent as UIElement;
                if (input != null && input.Focusable)
                {
                    input.Focus();
                    break;
                }
            }
            mainViewModel.LocationViewModel.InvertSelectedLocations();
            locationsGrid.RefreshData();
        }
    }
}
