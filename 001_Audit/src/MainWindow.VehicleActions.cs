/*
 * Handles the vehicle actions of the main window's location grid: creating a vehicle, and
 * deleting, archiving or exporting the ticked locations. Creation shows a dialog and clears the
 * active flags. It asks the location view model to create the vehicle, refreshes the grid, labels
 * and view mode, then sends the active door to each device whose initialization completed. Delete
 * and the optional delete after archiving both call DeleteSelectedLocations, which removes the
 * ticked rows and then settles on one active location again. Archive and export both build an
 * ArchiveExportManager for a chosen zip path, and export does so off the UI thread.
 */
using DevExpress.Garsator;
using DevExpress.Garsator.Bars;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Ribbon;
using CalvoMex.DRM;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using MoreLinq;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Xml.Serialization;
using System.Media;
using System.Web;
using MahApps.Metro;

namespace Audit
{
    public partial class MainWindow : DXRibbonWindow
    {

        #region Main Window Construction

        /// <summary>
        /// Disables the button and shows the spinner while it runs, so a second click cannot start
        /// another creation. Both are restored at the end on each branch that completes without an
        /// exception.
        /// </summary>
        private async void createVehicleButton_ItemClick(object sender, DevExpress.Garsator.Bars.ItemClickEventArgs e)
        {
            EnableSpinnyGifWithText(true, "Waiting on vehicle window to close");
            createVehicleButton.IsEnabled = false;

            // With the MOT feature the user gets the full vehicle dialog. Without it, the only
            // thing this button can add is a single location named "Unassigned Door".
            if (listLicTypes.Contains(AuditFeature.MOT))
            {
                NewVehicleWindow VehWindowData = new NewVehicleWindow();
                // ShowDialog blocks until the dialog closes. Only whether a location was picked,
                // not the dialog result, decides whether a vehicle is created.
                bool? res = VehWindowData.ShowDialog();

                if (VehWindowData.NewVehicleLocation.SelectedItemValue != null)
                {
                    
                    // Active flags are cleared before CreateVehicle, so any location found active
                    // afterwards comes from the creation call. Dispatcher.Invoke from the UI
                    // thread runs each setter at once.
                    if (mainViewModel.LocationViewModel.Locations.Any(m => m.IsActive == true))
                    {
                        foreach(CalvoMex.EZAnything.Data.Models.Location l in mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive == true))
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                l.IsActive = false;
                            });
                        }
                    }
                    // Passes the text of the dialog's location, VIN, name and description boxes.
                    // It is awaited so the grid and labels below are touched only after creation
                    // has finished.
                    await mainViewModel.LocationViewModel.CreateVehicle(VehWindowData.NewVehicleLocation.SelectedItemValue.ToString(), VehWindowData.VinBox.Text.ToString(), VehWindowData.NameBox.Text.ToString(), VehWindowData.DescriptionBox.Text.ToString(), true, false);
                    
                    if(locationTableView.FocusedRow != null)
                    {
                        try
                        {
                            // If the focused row is not the first active location, its flag is
                            // cleared and focus moves to the active row. PostEditor commits any
                            // pending cell edit before RefreshData redraws. Exceptions here are
                            // swallowed so creation carries on.
                            if (locationTableView.FocusedRow != mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive == true).FirstOrDefault())
                            {
                                (locationTableView.FocusedRow as CalvoMex.EZAnything.Data.Models.Location).IsActive = false;
                                locationTableView.FocusedRow = mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive == true).FirstOrDefault();
                            }

                            locationTableView.PostEditor();
                            locationsGrid.RefreshData();
                        }
                        catch(Exception) { }


                    }


                    // Assumes an active location exists at this point. With none, FirstOrDefault
                    // yields null and reading Vehicle throws.
                    ActiveDoorVehicle.Text = mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive == true).FirstOrDefault().Vehicle.Name.ToString();
                    ActiveDoorLocation.Text = mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive == true).FirstOrDefault().Name.ToString();

                    // The door picture is chosen from the location name text just written to the
                    // label.
                    ActiveDoorImage.Source = FindRightImage(ActiveDoorLocation.Text);

                    // Replays the current view-mode handler so the view follows the new active
                    // location. An empty mode counts as "active", and any other string replays
                    // nothing.
                    if (viewMode == "none")
                    {
                        viewNoneButton_Click(sender, e);
                    }
                    else if (viewMode == "all")
                    {
                        viewAllButton_Click(sender, e);
                    }
                    else if(viewMode =="active" || viewMode == "")
                    {
                        viewActiveButton_Click(sender, e);
                    }

                    SetStatusText(PositiveColor, "Door created");

                    EnableSpinnyGif(true);
                    // Devices are handled one after another. For each, the doors are shown, then 2
                    // s pass, the door is activated, 6 s pass, the device gets the active
                    // location, and 2 s more pass. Three completed devices therefore take about 30
                    // s. Awaiting the delays keeps the window responsive meanwhile.
                    foreach (EZSimpleDevice d in mainViewModel.Connect.Devices.Where(m => m.Status == CalvoMex.EZAnything.Data.InitializationStatus.Completed))
                    {
                        // The default is replaced at once by the location converted from the
                        // active location's name.
                        CalvoMex.EZAnything.Data.DoorLocation dl = CalvoMex.EZAnything.Data.DoorLocation.A1_DriverCorner;
                        dl = mainViewModel.LocationViewModel.ConvertStringToLocation(mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive == true).FirstOrDefault().Name);



                        mainViewModel.Connect.Select(d).DisplayDoors(dl);
                        await Task.Delay(2000);
                        mainViewModel.Connect.Select(d).ActivateDoor(dl);
                        await Task.Delay(6000);


                        d.Location = mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive == true).FirstOrDefault();
                        await Task.Delay(2000);
                    }
                    UpdateWindowTitle();
                    EnableSpinnyGif(false);

                }
            }
            else
            {
                // Without MOT, a new location is added only when no location has exactly the name
                // "Unassigned Door"; otherwise the user is told the vehicle exists.
                if (!mainViewModel.LocationViewModel.Locations.Any(m => m.Name == "Unassigned Door"))
                {
                    await CreateUnassignedDoor();
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(()=>DXMessageBox.Show("Vehicle already exists")) ;
                }


            }
            // Runs after either branch, including when the dialog closed with no location picked.
            CheckActiveDoorLocation();
            createVehicleButton.IsEnabled = true;
            SetStatusChangeLocationsButton();
            EnableSpinnyGif(false);

            // Focuses the grid on the first active location, or on null when none is active.
            locationTableView.FocusedRow = mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive == true).FirstOrDefault();

        }
        #endregion

        #region Events
        /// <summary>
        /// Asks for confirmation and then hands the ticked locations to DeleteSelectedLocations.
        /// </summary>
        private void DeleteSelectedVehicles_Click(object sender, RoutedEventArgs e)
        {
            List<CalvoMex.EZAnything.Data.Models.Location> selectedLocations = new List<CalvoMex.EZAnything.Data.Models.Location>();
            // Walks up the visual tree from the grid's parent and focuses the first focusable
            // element. This moves keyboard focus off the grid's cells before the IsSelected flags
            // are read.
            dynamic current = locationsGrid.Parent;
            while (current != null)
            {
                var elem = current as UIElement;
                if (elem != null
                    && elem.Focusable == true)
                {
                    elem.Focus();
                    break;
                }
                current = VisualTreeHelper.GetParent(current);
            }
            

            // The count includes a ticked "Unassigned Door" that DeleteSelectedLocations may
            // refuse to remove. The number shown can therefore exceed the number actually deleted.
            selectedLocations.AddRange(mainViewModel.LocationViewModel.Locations.Where(x => x.IsSelected == true).ToList());

            MessageBoxResult result = DXMessageBox.Show("Are you sure you want to delete " + selectedLocations.Count().ToString() + " Locations?", "Delete Vehicles?", MessageBoxButton.YesNo, MessageBoxImage.Question);


            if (result == MessageBoxResult.Yes)
            {

                // DeleteSelectedLocations only queues its work on the dispatcher. The status call
                // below therefore runs before the deletion finishes, and the queued work repeats
                // it at its end.
                DeleteSelectedLocations();
            }
            else
            {
                return;
            }

            SetStatusChangeLocationsButton();

        }

        /// <summary>
        /// Writes the ticked locations to a zip archive, then optionally deletes them once the save
        /// has succeeded.
        /// </summary>
        private void ArchiveSelectedVehicles_Click(object sender, RoutedEventArgs e)
        {
            if (mainViewModel.LocationViewModel.Locations.Any(l => l.IsSelected == true))
            {
                EnableSpinnyGifWithText(true, "Initializing Data Archive");

                // Moves focus off the grid's cells, as in the delete handler, before the archive
                // reads the selection.
                dynamic current = locationsGrid.Parent;
                while (current != null)
                {
                    var elem = current as UIElement;
                    if (elem != null
                        && elem.Focusable == true)
                    {
                        elem.Focus();
                        break;
                    }
                    current = VisualTreeHelper.GetParent(current);
                }

                SaveFileDialog dialog = new SaveFileDialog()
                {
                    Filter = "Zip File | *.zip",
                    AddExtension = true
                };

                bool? dialogresult = dialog.ShowDialog();

                if (dialogresult == true)
                {
                    // SaveSuccessful is read immediately after construction, so the outcome is
                    // settled by this constructor call. That call runs on the UI thread and blocks
                    // the window while it works.
                    Audit.Data.ArchiveExportManager archivemanager = new Audit.Data.ArchiveExportManager(dialog.FileName, mainViewModel);


                    if (archivemanager.SaveSuccessful)
                    {
                        SetStatusText(PositiveColor, "Data successfully archived");

                        // Deletion is offered only after a successful save, so a failed archive
                        // never removes data.
                        MessageBoxResult result = DXMessageBox.Show("Data succesfully archived, do you want to delete your data from the tables?", "Delete Data?", MessageBoxButton.YesNo, MessageBoxImage.Question);
                        if (result == MessageBoxResult.Yes)
                        {
                            DeleteSelectedLocations();
                            SetStatusText(PositiveColor, "Locations succesfully deleted");
                        }
                        else { }
                    }
                    else
                    {
                        SetStatusText(ErrorColor, "Problem archiving data");
                        DXMessageBox.Show("Problem Archiving Data", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }

                }
                // Reached after a cancelled dialog as well as after a completed or failed save.
                EnableSpinnyGif(false);
            }
            else
            {
                DXMessageBox.Show("No Location Selected", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            SetStatusChangeLocationsButton();

        }

        /// <summary>
        /// Queues the work with BeginInvoke so it runs on the UI thread. Because the lambda is
        /// async, the awaited operation completes at the lambda's first incomplete await, not at
        /// its end.
        /// </summary>
        private async void DeleteSelectedLocations()
        {
            await Application.Current.Dispatcher.BeginInvoke(new Action(async ()=>
            {
                EnableSpinnyGifWithText(true, "Deleting Locations");
                List<int> indexlist = new List<int>();

                foreach (CalvoMex.EZAnything.Data.Models.Location location in mainViewModel.LocationViewModel.Locations.Where(x => x.IsSelected == true))
                {
                    // Without MOT, a ticked "Unassigned Door" is kept and a warning is shown.
                    // Every other ticked location has its viewed and active flags cleared and its
                    // index recorded. Clearing an active one also drops SelectedLocation.
                    if(location.Name == "Unassigned Door" && listLicTypes.Contains(AuditFeature.MOT) == false)
                    {
                        Application.Current.Dispatcher.Invoke(
                            ()=>
                            {
                                SetStatusText(WarningColor, "Can not delete \"Unassigned Door\" location with existing license privileges."); 
                            }
                        );                          
                    }
                    else
                    {
                        if (location.IsViewed)
                        {
                            location.IsViewed = false;
                        }
                        if (location.IsActive == true)
                        {
                            location.IsActive = false;

                            mainViewModel.LocationViewModel.SelectedLocation = null;
                        }
                        int index = mainViewModel.LocationViewModel.Locations.IndexOf(location);
                        indexlist.Add(index);
                    }
                    
                }
                // With nothing to remove, the spinner stops and the method returns before any
                // status text, grid refresh or active-door update.
                if (indexlist.Count <= 0)
                {
                    EnableSpinnyGif(false);
                    return;
                }

                // Removing from the highest index down keeps the lower recorded indexes valid.
                // With indexes 1 and 3 in a list of five, removing 3 first leaves index 1 on the
                // same item. Removing 1 first would shift the item at 3 to 2, and index 3 would
                // then delete the former fourth item.
                List<int> decendinglist = indexlist.OrderByDescending(x => x).ToList();
                try
                {
                    // DeleteLocation runs on a thread-pool thread. Any exception is swallowed, and
                    // "Locations Deleted" is still shown afterwards.
                    await Task.Run(() =>
                    {
                        foreach (int index in decendinglist)
                        {
                            mainViewModel.DeleteLocation(index);
                        }
                    });
                }
                catch (Exception) { }

                
                SetStatusText(PositiveColor, "Locations Deleted");
                // If locations remain active, activeloc is the first of them in list order. It is
                // captured before any flags change.
                if (mainViewModel.LocationViewModel.Locations.Where(x => x.IsActive == true).Any())
                {

                    var active = mainViewModel.LocationViewModel.Locations.Where(x => x.IsActive == true);
                    var activeloc = mainViewModel.LocationViewModel.Locations.First(l => l.IsActive == true);
                    // When more than one is active, all flags are cleared and only activeloc is
                    // restored. Its vehicle is marked active, it is marked viewed, and it is
                    // pushed to the devices.
                    if (active.Count() > 1)
                    {
                        foreach (var location in mainViewModel.LocationViewModel.Locations)
                        {
                            location.IsActive = false;
                        }
                        activeloc.IsActive = true;
                        activeloc.Vehicle.IsActive = true;
                        activeloc.IsViewed = true;

                        if (listLicTypes.Contains(AuditFeature.MOT))
                        {
                            CalvoMex.EZAnything.Data.DoorLocation dl = CalvoMex.EZAnything.Data.DoorLocation.A1_DriverCorner;
                            dl = mainViewModel.LocationViewModel.ConvertStringToLocation(activeloc.Name);

                            foreach (EZSimpleDevice d in mainViewModel.Connect.Devices.Where(t => t.Status == CalvoMex.EZAnything.Data.InitializationStatus.Completed))
                            {
                                // Unlike creation, the display and activate calls here run on
                                // worker tasks and have no delays between them.
                                await Task.Run(() => mainViewModel.Connect.Select(d).DisplayDoors(dl));
                                await Task.Run(() => mainViewModel.Connect.Select(d).ActivateDoor(dl));
                                d.Location = mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive == true).FirstOrDefault();
                            }

                        }

                        if (this.viewMode == "all")
                        {
                            viewAllButton_Click(new object(), new RoutedEventArgs());
                        }
                        else if (this.viewMode == "none")
                        {
                            viewNoneButton_Click(new object(), new RoutedEventArgs());
                        }
                        else if (this.viewMode == "active")
                        {
                            if (mainViewModel.LocationViewModel.Locations.Any())
                            {
                                viewActiveButton_Click(new object(), new RoutedEventArgs());
                            }
                            else
                            {
                                HideorShowGraphFromMeasurements(false);
                            }
                        }
                        // These labels come from Locations[0], which need not be activeloc. They
                        // are overwritten by the active-location labels set after both branches.
                        ActiveDoorVehicle.Text = mainViewModel.LocationViewModel.Locations[0].Vehicle.Name.ToString();
                        ActiveDoorLocation.Text = mainViewModel.LocationViewModel.Locations[0].Name.ToString();

                        
                        ActiveDoorImage.Source = FindRightImage(ActiveDoorLocation.Text);

                    }
                    // SelectedLocation is rebuilt as a new ExpLocation around activeloc, whether
                    // one or several locations were active.
                    mainViewModel.LocationViewModel.SelectedLocation = new Data.ViewModels.ExpLocation(activeloc);
                    mainViewModel.LocationViewModel.SelectedLocation.IsActive = true;
                    mainViewModel.LocationViewModel.SelectedLocation.IsViewed = true;
                }
                else
                {
                    // When nothing is active but locations remain, the first in the list becomes
                    // the active, viewed location. With an empty list nothing is set, and the
                    // labels below fall back to placeholder text.
                    if (mainViewModel.LocationViewModel.Locations != null && mainViewModel.LocationViewModel.Locations.Count() > 0)
                    {
                        CalvoMex.EZAnything.Data.Models.Location activeloc = mainViewModel.LocationViewModel.Locations[0];
                        activeloc.IsActive = true;
                        activeloc.Vehicle.IsActive = true;
                        activeloc.IsViewed = true;

                        mainViewModel.LocationViewModel.SelectedLocation = new Data.ViewModels.ExpLocation(activeloc);
                        mainViewModel.LocationViewModel.SelectedLocation.IsActive = true;
                        mainViewModel.LocationViewModel.SelectedLocation.IsViewed = true;

                        if (listLicTypes.Contains(AuditFeature.MOT))
                        {
                            CalvoMex.EZAnything.Data.DoorLocation dl = CalvoMex.EZAnything.Data.DoorLocation.A1_DriverCorner;
                            dl = mainViewModel.LocationViewModel.ConvertStringToLocation(activeloc.Name);

                            foreach (EZSimpleDevice d in mainViewModel.Connect.Devices.Where(t => t.Status == CalvoMex.EZAnything.Data.InitializationStatus.Completed))
                            {
                                await Task.Run(() => mainViewModel.Connect.Select(d).DisplayDoors(dl));
                                await Task.Run(() => mainViewModel.Connect.Select(d).ActivateDoor(dl));
                                d.Location = mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive == true).FirstOrDefault();
                            }
                        }
                        // In this branch the list is known to be non-empty, so "active" mode
                        // always replays the active view.
                        if (this.viewMode == "all")
                        {
                            viewAllButton_Click(new object(), new RoutedEventArgs());
                        }
                        else if (this.viewMode == "none")
                        {
                            viewNoneButton_Click(new object(), new RoutedEventArgs());
                        }
                        else if (this.viewMode == "active")
                        {
                            if (mainViewModel.LocationViewModel.Locations.Any())
                            {
                                viewActiveButton_Click(new object(), new RoutedEventArgs());
                            }
                        }
                        ActiveDoorVehicle.Text = activeloc.Vehicle.Name.ToString();
                        ActiveDoorLocation.Text = activeloc.Name.ToString();
                        ActiveDoorImage.Source = FindRightImage(ActiveDoorLocation.Text);
                    }
                }      
                // Charts, grids, column visibility and buttons are refreshed whichever branch ran.
                UpdateWindowTitle();
                UpdateSpeedChartLines();
                UpdateEnergyChartLines();
                locationsGrid.RefreshData();
                measurementGrid.RefreshData();

                // When nothing is active, the labels read "No Active Vehicle" and "No Active
                // Door", and FindRightImage receives that placeholder text.
                ActiveDoorVehicle.Text = mainViewModel.LocationViewModel.Locations.Any(m => m.IsActive == true) ? mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive == true).FirstOrDefault().Vehicle.Name.ToString() : "No Active Vehicle";
                ActiveDoorLocation.Text = mainViewModel.LocationViewModel.Locations.Any(m => m.IsActive == true) ? mainViewModel.LocationViewModel.Locations?.Where(m => m.IsActive == true).FirstOrDefault().Name.ToString() : "No Active Door";
                ActiveDoorImage.Source = FindRightImage(ActiveDoorLocation.Text);
                ShowWantedColumns();
                CheckActiveDoorLocation();
                SetStatusChangeLocationsButton();

                // The download button is disabled after every deletion that gets this far.
                downloadDataButton.IsEnabled = false;
                EnableSpinnyGif(false);
            }), System.Array.Empty<object>());

        }

        /// <summary>
        /// Exports the ticked locations to a chosen zip file without blocking the UI thread. Unlike
        /// archiving, it offers no deletion afterwards.
        /// </summary>
        private void ExportSelectedVehicles_Click(object sender, RoutedEventArgs e)
        {
            if (mainViewModel.LocationViewModel.Locations.Any(l => l.IsSelected == true))
            {
                EnableSpinnyGifWithText(true, "Exporting Vehicle Archive");
                dynamic current = locationsGrid.Parent;
                while (current != null)
                {
                    var elem = current as UIElement;
                    if (elem != null
                        && elem.Focusable == true)
                    {
                        elem.Focus();
                        break;
                    }
                    current = VisualTreeHelper.GetParent(current);
                }

                // AddExtension lets the dialog append the filter's extension when the user types a
                // name without one.
                SaveFileDialog dialog = new SaveFileDialog() { Filter = "Zip file | *.zip", AddExtension = true };
                bool? result = dialog.ShowDialog();
                if (result == true)
                {
                    
                    
                    // The manager is assigned inside the worker task and read in the continuation,
                    // which starts only after that task ends. If the constructor throws, the
                    // variable stays null and the continuation reports failure.
                    Audit.Data.ArchiveExportManager archivemanager = null;
                    Task.Factory.StartNew(() =>
                    {
                        
                        archivemanager = new Audit.Data.ArchiveExportManager(dialog.FileName, mainViewModel);
                        return;

                    }).ContinueWith(d =>
                    {
                        // The continuation runs on a thread-pool thread, so every status and
                        // spinner change goes through Dispatcher.Invoke.
                        if(archivemanager != null && archivemanager.SaveSuccessful)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                SetStatusText(PositiveColor, "Successfully Exported");
                            });
                        }
                        else
                        {
                            // This goes through the dispatcher as the success branch does.
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                SetStatusText(ErrorColor, "Could Not Successfully Export Data");
                            });
                        }
                        // The spinner is turned off whether the export succeeded or not.
                        Application.Current.Dispatcher.Invoke(() => { EnableSpinnyGif(false); });
                    }); 

                }
                else
                    Application.Current.Dispatcher.Invoke(() => { EnableSpinnyGif(false); });
            }
            else
            {
                // The spinner was never started in this branch, so only the warning is shown.
                DXMessageBox.Show("No Location Selected", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        #endregion

    }
}
