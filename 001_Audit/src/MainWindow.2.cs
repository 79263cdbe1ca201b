/*
 * Button handlers for the locations grid: selecting all, none or the inverse, creating a vehicle
 * or door, deleting selected locations and archiving them to a zip file. Most handlers first walk
 * up the visual tree from the grid's parent and focus the first focusable element, then change
 * data through mainViewModel.LocationViewModel and call locationsGrid.RefreshData so the grid
 * shows the new values. Creating a vehicle clears the IsActive flags, creates the vehicle, shows
 * the active location in the status area, applies the view preference held in c, and then drives
 * each opened device to that door. Delete and archive both end in DeleteSelectedLocations after a
 * Yes answer, and most paths finish with SetStatusChangeLocationsButton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Threading.Tasks;
using System.Windows.Media;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Ribbon;
using CalvoMex.DRM;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using Audit.Data;

namespace Audit
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : DXRibbonWindow
    {
        #region Buttons

        // Select all vehicles
        private void selectAllVehicles_Click(object sender, RoutedEventArgs e)
        {
            // Walks from the grid's parent toward the root and focuses the nearest focusable
            // UIElement, taking keyboard focus off the grid's cells before rows change; if no
            // ancestor is focusable, nothing is focused.
            for (DependencyObject dep = locationsGrid.Parent; dep != null; dep = VisualTreeHelper.GetParent(dep))
            {
                if (dep is UIElement ele && ele.Focusable)
                {
                    ele.Focus();
                    break;
                }
            }
            // The view model changes only the IsSelected flags, so RefreshData is needed for the
            // grid to show them.
            mainViewModel.LocationViewModel.SelectAllLocation();
            locationsGrid.RefreshData();
        }

        // Deselect all vehicles
        private void selectNoVehicles_Click(object sender, RoutedEventArgs e)
        {
            for (DependencyObject dep = locationsGrid.Parent; dep != null; dep = VisualTreeHelper.GetParent(dep))
            {
                if (dep is UIElement ele && ele.Focusable)
                {
                    ele.Focus();
                    break;
                }
            }
            // Same focus walk as above, then every location is deselected and the grid re-reads
            // the flags.
            mainViewModel.LocationViewModel.DeselectAllLocation();
            locationsGrid.RefreshData();
        }

        // Invert vehicle selection
        private void invertSelectedVehicles_Click(object sender, RoutedEventArgs e)
        {
            for (DependencyObject dep = locationsGrid.Parent; dep != null; dep = VisualTreeHelper.GetParent(dep))
            {
                if (dep is UIElement ele && ele.Focusable)
                {
                    ele.Focus();
                    break;
                }
            }
            // Flips IsSelected on each location, so selected rows become unselected and the others
            // become selected.
            mainViewModel.LocationViewModel.InvertSelectedLocations();
            locationsGrid.RefreshData();
        }

        // Create new vehicle
        private async void createVehicleButton_ItemClick(object sender, DevExpress.Garsator.Bars.ItemClickEventArgs e)
        {
            // The spinner and the disabled button stay in place through the awaits below and are
            // cleared in the shared cleanup at the end.
            EnableSpinnyGifWithText(true, "Waiting on vehicle window to close");
            createVehicleButton.IsEnabled = false;

            // Without the Custom feature, no vehicle window opens; at most one location named
            // "Unassigned Door" is created, and any later click only shows a message.
            if (!listLicTypes.Contains(AuditFeature.Custom))
            {
                if (!mainViewModel.LocationViewModel.Locations.Any(l => l.Name == "Unassigned Door"))
                {
                    CreateUnassignedDoor();
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(() => DXMessageBox.Show("Vehicle already exists"));
                }

            }
            else
            {
                NewVehicleWindow VehWindowData = new NewVehicleWindow();
                bool? res = VehWindowData.ShowDialog();

                // Continues only if a location was picked in the dialog; closing it without one
                // skips straight to the cleanup below.
                if (VehWindowData.NewVehicleLocation.SelectedItemValue != null)
                {
                    // Ensure no other location is current active
                    if (mainViewModel.LocationViewModel.Locations.Any(m => m.IsActive))
                    {
                        // Clears every IsActive flag before the create call; the later steps read
                        // the first active location and treat it as the newly created door.
                        foreach (Location l in mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive))
                        {
                            Application.Current.Dispatcher.Invoke(() => l.IsActive = false);
                        }
                    }

                    // Create vehicle and add location
                    await mainViewModel.LocationViewModel.CreateVehicle(VehWindowData.NewVehicleLocation.SelectedItemValue.ToString(),
                        VehWindowData.VinBox.Text.ToString(), VehWindowData.NameBox.Text.ToString(), VehWindowData.DescriptionBox.Text.ToString(), true);

                    // Make sure current first location isn't still active
                    try
                    {
                        // If the focused row is not the first active location, that row is
                        // deactivated and focus moves to the active one; any exception here is
                        // swallowed, so the status updates below still run.
                        if (locationTableView.FocusedRow != mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault())
                        {
                            ((Location)locationTableView.FocusedRow).IsActive = false;
                            locationTableView.FocusedRow = mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault();
                        }

                        locationTableView.PostEditor();
                        locationsGrid.RefreshData();
                    }
                    catch (Exception) { }

                    // Change active door status
                    ActiveDoorVehicle.Text = mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Vehicle.Name.ToString();
                    // The active location's name is shown and also used to pick the matching door
                    // image.
                    ActiveDoorLocation.Text = mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name.ToString();
                    ActiveDoorImage.Source = FindRightImage(ActiveDoorLocation.Text);

                    // Change view to user's preference when new vehicle is created
                    if (c == "none")
                    {
                        // The view preference in c maps "none", "all" and "active" or empty to the
                        // three view handlers; any other value leaves the view as it is.
                        viewNoneButton_Click(sender, e);
                    }
                    else if (c == "all")
                    {
                        viewAllButton_Click(sender, e);
                    }
                    else if (c == "active" || c == "")
                    {
                        viewActiveButton_Click(sender, e);
                    }

                    SetStatusText(PositiveColor, "Door created");
                    EnableSpinnyGif(true);

                    // Open doors on Ez Anything
                    foreach (var d in mainViewModel.Connect.Devices.Where(m => m.Status == InitializationStatus.Opened))
                    {
                        // dl keeps 0 when the active name matches none of the listed doors or
                        // windows; for example "Left Rear Window" gives LeftRear, while
                        // "Unassigned Door" stays 0.
                        DoorLocation dl = 0;
                        if (mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Left Front Door" || mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Left Front Window") dl = DoorLocation.LeftFront;
                        else if (mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Left Rear Door" || mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Left Rear Window") dl = DoorLocation.LeftRear;
                        else if (mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Right Front Door" || mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Right Front Window") dl = DoorLocation.RightFront;
                        else if (mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Right Rear Door" || mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Right Rear Window") dl = DoorLocation.RightRear;
                        else if (mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault().Name == "Trunk") dl = DoorLocation.Trunk;

                        // Each opened device gets display, a 2 s wait, activate, a 6 s wait,
                        // location assignment and a 2 s wait, one device after another, so two
                        // opened devices take about 20 s.
                        mainViewModel.Connect.Select(d).DisplayDoors(dl);
                        await Task.Delay(2000);
                        mainViewModel.Connect.Select(d).ActivateDoor(dl);
                        await Task.Delay(6000);

                        // Links the device to the active location after its door has been
                        // activated.
                        d.Location = mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault();
                        await Task.Delay(2000);
                    }

                    UpdateWindowTitle();
                    EnableSpinnyGif(false);
                }
            }
            
            // Runs on every path, including the unassigned-door path and a dialog closed with no
            // selection. It re-enables the button, stops the spinner and refocuses the first
            // active row, which is null when none is active.
            CheckActiveDoorLocation();
            createVehicleButton.IsEnabled = true;
            SetStatusChangeLocationsButton();
            EnableSpinnyGif(false);
            locationTableView.FocusedRow = mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault();
        }

        // Delete the selected vehicles
        private void DeleteSelectedVehicles_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            List<CalvoMex.EZAnything.Data.Models.Location> LocationsToDelete = new List<CalvoMex.EZAnything.Data.Models.Location>();

            for (DependencyObject dep = locationsGrid.Parent; dep != null; dep = VisualTreeHelper.GetParent(dep))
            {
                if (dep is UIElement ele && ele.Focusable)
                {
                    ele.Focus();
                    break;
                }
            }
            // Takes a snapshot of the selected rows only to count them for the prompt;
            // DeleteSelectedLocations is called without this list.
            LocationsToDelete.AddRange(mainViewModel.LocationViewModel.Locations.Where(x => x.IsSelected).ToList());

            // Three selected rows show "delete 3 Locations?"; with none selected the prompt still
            // appears and shows 0.
            MessageBoxResult result = DXMessageBox.Show("Are you sure you want to delete " + LocationsToDelete.Count() + " Locations?", "Delete Vehicles?",
                        MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (result == MessageBoxResult.Yes)
            {
                DeleteSelectedLocations();
            }
            else { return; }

            // Reached only after Yes, because No returns before the button state is refreshed.
            SetStatusChangeLocationsButton();
        }

        // Export delected vehicle(s) and delete from the table
        private void ArchiveSelectedVehicles_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Archiving needs at least one selected location; otherwise only the warning at the
            // end of this handler is shown.
            if (mainViewModel.LocationViewModel.Locations.Any(l => l.IsSelected))
            {
                EnableSpinnyGifWithText(true, "Initializing Data Archive");
                for (DependencyObject dep = locationsGrid.Parent; dep != null; dep = VisualTreeHelper.GetParent(dep))
                {
                    if (dep is UIElement ele && ele.Focusable)
                    {
                        ele.Focus();
                        break;
                    }
                }
                // AddExtension appends .zip when the typed file name has no extension.
                var SaveFile = new Microsoft.Win32.SaveFileDialog
                {
                    Filter = "Zip File | *.zip",
                    AddExtension = true
                };

                var result = SaveFile.ShowDialog();

                if (result == true)
                {
                    // SaveSuccessful is read straight after construction and decides between
                    // offering deletion and showing the warning.
                    ArchiveExportManager archive = new ArchiveExportManager(SaveFile.FileName, mainViewModel);
                    if (archive.SaveSuccessful)
                    {
                        SetStatusText(PositiveColor, "Data successfully archived");
                        MessageBoxResult deleteResult = DXMessageBox.Show("Data succesfully archived, do you want to delete your data from the tables?", "Delete Data?",
                        MessageBoxButton.YesNo, MessageBoxImage.Question);

                        // Rows are deleted only after a successful archive and a Yes answer, so a
                        // failed archive never removes data.
                        if (deleteResult == MessageBoxResult.Yes)
                        {
                            DeleteSelectedLocations();
                            SetStatusText(PositiveColor, "Locations succesfully deleted");
                        }
                        else { };
                    }
                    else
                    {
                        SetStatusText(ErrorColor, "Problem archiving data");
                        DXMessageBox.Show("Problem Archiving Data", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
                // The spinner stops whether the save dialog was confirmed or cancelled.
                EnableSpinnyGif(false);
            }
            else
            {
                DXMessageBox.Show("No Location Selected", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }


            // Runs whether or not anything was selected or archived.
            SetStatusChangeLocationsButton();
        }
        #endregion
    }
}
