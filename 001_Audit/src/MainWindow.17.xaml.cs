/*
 * Deletes the selected locations, exports selected vehicles to a zip archive, imports a zip
 * archive, and cancels an import in progress. Deletion works out the list indices of the selected
 * locations and deletes them on a background task. It then picks a location to make active, sends
 * that door to the connected devices when the licence list contains IsBasic, reapplies the view
 * filter held in the field c, and refreshes the grids and labels. Export and import each run an
 * archive manager on a background task and send status and spinner updates back through the
 * application dispatcher. The import handler stores its manager in the archivemanager field and
 * detaches change handlers before the data is replaced; the cancel handler sets
 * mainViewModel.CancelImport, waits while that manager is saving, and then restores the backup
 * database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Dynamic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Ribbon;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using DevExpress.Garsator;
using DevExpress.Garsator.Grid;
using DevExpress.Data;

using DevExpress.Garsator.Charts;
using System.Security.Permissions;
using CalvoMex.EZAnything.Data.ViewModels;
using CalvoMex.EZAnything.Data.Models;
using System.ComponentModel.DataAnnotations;

using Audit.Data;
using System.IO.Ports;
using CalvoMex.EZAnything.Data.ViewModels.Extensions;
using Audit.Data.Code;
using System.Data.SqlClient;
using System.Data;
using Audit.Data.Models;
using CalvoMex.EZAnything.Support;
using CalvoMex.DRM;
using System.IO.Compression;
using System.Threading.Tasks;
using DevExpress.Data.Utils;
using System.Data.Entity;
using Audit.Data.Events;
using Audit.Data.ViewModels;
using DateTimeEditPropertiesBase = DevExpress.Garsator.Editors.Settings.DateTimeEditPropertiesBase;
using MessageBox = DevExpress.Garsator.Core.DXMessageBox;

namespace Audit
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : DXRibbonWindow
    {
        /// <summary>
        /// The whole body is queued on the dispatcher with BeginInvoke. Because the async lambda is
        /// cast to Action, the awaited operation counts as finished once the lambda reaches its
        /// first incomplete await, not when the deletion and refresh are done.
        /// </summary>
        private async void DeleteSelectedLocations()
        {
            await Application.Current.Dispatcher.BeginInvoke((Action) (async () =>
            {
                EnableSpinnyGifWithText(true, "Deleting Locations");
                List<int> indexlist = new List<int>();
               
                // Unless the licence list contains IsBasic, only the first selected grid row is
                // checked. Its row handle is turned into an index into
                // DataContext.Locations.Local, and if that location is named "Unassigned Door" the
                // whole deletion stops with a warning.
                if (!listLicTypes.Contains(AuditFeature.IsBasic))
                {
                    int index = locationsGrid.GetListIndexByRowHandle(locationsGrid.GetSelectedRowHandles()[0]);
                    Location location = mainViewModel.DataContext.Locations.Local[index];
                    if (location.Name == "Unassigned Door")
                    {
                        // This already runs on the dispatcher thread, so Invoke runs the status
                        // update at once.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            SetStatusText(WarningColor, "Can not delete this location with existing privileges");
                        }));
                        return;
                    }
                }

                // Viewed and active flags are cleared before deletion, and SelectedLocation is
                // reset if the active location is among those being deleted.
                foreach (Location location in mainViewModel.LocationViewModel.Locations.Where(x => x.IsSelected))
                {
                    if (location.IsViewed)
                    {
                        location.IsViewed = false;
                    }

                    if (location.IsActive)
                    {
                        location.IsActive = false;
                        mainViewModel.LocationViewModel.SelectedLocation = null;
                    }
                    int index = mainViewModel.LocationViewModel.Locations.IndexOf(location);
                    indexlist.Add(index);
                }
                
                // Indices are deleted from highest to lowest so that earlier removals do not shift
                // later ones. With indices 1 and 3, deleting 1 first would move the item at 3 down
                // to 2, and deleting 3 would then hit the wrong item or run past the end.
                List<int> decendinglist = indexlist.OrderByDescending(x => x).ToList();
                try
                {
                    // Deletion runs on the thread pool. An exception thrown by DeleteLocation
                    // comes back at the await and is reported as an error status, and the rest of
                    // the method then carries on.
                    await Task.Run(() => {
                        foreach (int i in decendinglist)
                        {
                            mainViewModel.DeleteLocation(i);
                        }
                    });
                    SetStatusText(PositiveColor, "Locations Deleted");
               }
                catch(Exception e) { SetStatusText(ErrorColor, "Could Not Delete Locations"); }

                
                // If more than one location is still active, all of them are cleared and only the
                // first active one is set active again, along with its vehicle and viewed flag.
                // With exactly one active location, this reselection and the device and label
                // updates are skipped, and only SelectedLocation is rebuilt.
                if (mainViewModel.LocationViewModel.Locations.Any(x => x.IsActive))
                {
                    ////Activates Vehicle
                    var active = mainViewModel.LocationViewModel.Locations.Where(x => x.IsActive);
                    Location activeloc = mainViewModel.LocationViewModel.Locations.First(l => l.IsActive);
                    if (active.Count() > 1)
                    {
                        foreach (var activvv in mainViewModel.LocationViewModel.Locations)
                        {
                            activvv.IsActive = false;
                        }

                        activeloc.IsActive = true;
                        activeloc.Vehicle.IsActive = true;
                        activeloc.IsViewed = true;
                        if (listLicTypes.Contains(AuditFeature.IsBasic))
                        {

                            // A location name is turned into a door code, and any name not listed
                            // keeps CC. For example, "Right Rear Window" gives RB and "Trunk"
                            // gives TN.
                            DoorLocation c = DoorLocation.CC;
                            if (activeloc.Name == "Left Front Door" || activeloc.Name == "Left Front Window")
                                c = DoorLocation.LF;
                            else if (activeloc.Name == "Left Rear Door" || activeloc.Name == "Left Rear Window")
                                c = DoorLocation.LB;
                            else if (activeloc.Name == "Right Front Door" || activeloc.Name == "Right Front Window")
                                c = DoorLocation.RF;
                            else if (activeloc.Name == "Right Rear Door" || activeloc.Name == "Right Rear Window")
                                c = DoorLocation.RB;
                            else if (activeloc.Name == "Trunk")
                                c = DoorLocation.TN;
                            // Devices are handled one after another, and only those whose Status
                            // is Success. Each one is told to display and then activate the door,
                            // and its Location is set to the first active location.
                            foreach (var d in mainViewModel.Connect.Devices.Where(u => u.Status == InitializationStatus.Success))
                            {
                                await Task.Run(() => mainViewModel.Connect.Select(d).DisplayDoors(c));
                                await Task.Run(() => mainViewModel.Connect.Select(d).ActivateDoor(c));
                                d.Location = mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive).FirstOrDefault();
                            }
                        }
                        // The string field c selects which view button handler to rerun so that
                        // the chart and grid keep the user's current filter. A value other than
                        // "all", "none" or "active" reruns none of them.
                        if (this.c == "all")
                        {
                            viewAllButton_Click(new object(), new RoutedEventArgs());
                        }
                        else if (this.c == "none")
                        {
                            viewNoneButton_Click(new object(), new RoutedEventArgs());
                        }
                        else if (this.c == "active")
                        {
                            if (mainViewModel.LocationViewModel.Locations.Any())
                            {
                                viewActiveButton_Click(new object(), new RoutedEventArgs());
                            }
                            else
                            {
                                // In the "active" case with an empty list, the measurement graph
                                // is hidden instead.
                                HideorShowGraphFromMeasurements(false);
                            }
                        }

                        // These labels use the first location in the list, not activeloc; the
                        // labels are set again further down from the active location.
                        ActiveDoorVehicle.Text = mainViewModel.LocationViewModel.Locations[0].Vehicle.Name.ToString();
                        ActiveDoorLocation.Text = mainViewModel.LocationViewModel.Locations[0].Name.ToString();
                        ActiveDoorImage.Source = FindRightImage(ActiveDoorLocation.Text);
                    }

                    //Activates Onscreen Location
                    mainViewModel.LocationViewModel.SelectedLocation = new ExpLocation(activeloc);
                    // SelectedLocation is a new ExpLocation built from activeloc, and the active
                    // and viewed flags are set on that wrapper as well.
                    mainViewModel.LocationViewModel.SelectedLocation.IsActive = true;
                    mainViewModel.LocationViewModel.SelectedLocation.IsViewed = true;
                }
                else
                {
                    // When no location is left active, the first remaining location becomes active
                    // along with its vehicle. If the list is empty, nothing is made active and the
                    // labels further down fall back to their placeholder texts.
                    if (mainViewModel.LocationViewModel.Locations != null && mainViewModel.LocationViewModel.Locations.Count > 0)
                    {
                        ////Activates Vehicle
                        Location activeloc = mainViewModel.LocationViewModel.Locations[0];
                        activeloc.IsActive = true;
                        activeloc.Vehicle.IsActive = true;
                        activeloc.IsViewed = true;
                        mainViewModel.LocationViewModel.SelectedLocation = new ExpLocation(activeloc);
                        mainViewModel.LocationViewModel.SelectedLocation.IsActive = true;
                        mainViewModel.LocationViewModel.SelectedLocation.IsViewed = true;
                        if (listLicTypes.Contains(AuditFeature.IsBasic))
                        {

                            DoorLocation c = DoorLocation.CC;
                            if (activeloc.Name == "Left Front Door" || activeloc.Name == "Left Front Window")
                                c = DoorLocation.LF;
                            else if (activeloc.Name == "Left Rear Door" || activeloc.Name == "Left Rear Window")
                                c = DoorLocation.LB;
                            else if (activeloc.Name == "Right Front Door" || activeloc.Name == "Right Front Window")
                                c = DoorLocation.RF;
                            else if (activeloc.Name == "Right Rear Door" || activeloc.Name == "Right Rear Window")
                                c = DoorLocation.RB;
                            else if (activeloc.Name == "Trunk")
                                c = DoorLocation.TN;
                            foreach (var d in mainViewModel.Connect.Devices.Where(v => v.Status == InitializationStatus.Success))
                            {
                                await Task.Run(() => mainViewModel.Connect.Select(d).DisplayDoors(c));
                                await Task.Run(() => mainViewModel.Connect.Select(d).ActivateDoor(c));
                                d.Location = mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive)
                               .FirstOrDefault();
                            }
                        }
                        // This branch has no else for an empty list, unlike the branch above, so
                        // the graph is left as it was.
                        if (this.c == "all")
                        {
                            viewAllButton_Click(new object(), new RoutedEventArgs());
                        }
                        else if (this.c == "none")
                        {
                            viewNoneButton_Click(new object(), new RoutedEventArgs());
                        }
                        else if (this.c == "active")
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

                // From here on, every path that did not return early refreshes the title, both
                // chart line sets and both grids.
                UpdateWindowTitle();
                UpdateSpeedChartLines();
                UpdateEnergyChartLines();

                locationsGrid.RefreshData();
                measurementGrid.RefreshData();
                // Label texts are rebuilt from the first active location, or set to "No Active
                // Vehicle" and "No Active Door" when none is active. FindRightImage is then given
                // whichever of these texts ended up in ActiveDoorLocation.
                ActiveDoorVehicle.Text = mainViewModel.LocationViewModel.Locations.Any(m => m.IsActive) ?
                       mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive)
                           .FirstOrDefault().Vehicle.Name.ToString() :
                       "No Active Vehicle";

                ActiveDoorLocation.Text = !mainViewModel.LocationViewModel.Locations.Any(m => m.IsActive) ?
                    "No Active Door" :
                    mainViewModel.LocationViewModel.Locations?.Where(m => m.IsActive)
                        .FirstOrDefault().Name.ToString();

                ActiveDoorImage.Source = FindRightImage(ActiveDoorLocation.Text);

                CheckActiveDoorLocation();
                SetStatusChangeLocationsButton();
                // The download button is disabled after every deletion that gets this far.
                downloadDataButton.IsEnabled = false;
                EnableSpinnyGif(false);

            }));
        }
        /// <summary>
        /// Export needs at least one selected location; otherwise a warning box is shown and
        /// nothing else happens.
        /// </summary>
        private void ExportSelectedVehicles_Click(object sender, RoutedEventArgs e)
        {
            if (mainViewModel.LocationViewModel.Locations.Any(l => l.IsSelected))
            {
                EnableSpinnyGifWithText(true, "Exporting Vehicle Archive");
                //Hardcoded to resolve error not enough quota is availible to process the command
                //significantly neater than the alternative
                DependencyObject parent = locationsGrid.Parent;
                // Starting from the grid's logical parent, the code walks up the visual tree and
                // focuses the first focusable UIElement it finds, then stops. If none is found,
                // focus stays where it was.
                while (parent != null)
                {
                    if (parent is UIElement element && element.Focusable)
                    {
                        element.Focus();
                        break;
                    }

                    parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
                }
                var dialog = 
                    new Microsoft.Win32.SaveFileDialog { Filter = "Zip file | *.zip", AddExtension = true };
                var result = dialog.ShowDialog();
                if (result == true)
                {
                    ArchiveExportManager archivemanager = null;
                    // Only the ArchiveExportManager constructor is called, on a background task,
                    // and SaveSuccessful is read afterwards. ContinueWith runs whether or not that
                    // task failed, so if the constructor throws, archivemanager stays null and the
                    // error status is shown.
                    Task.Factory.StartNew(() =>
                    {
                        archivemanager = new ArchiveExportManager(dialog.FileName, mainViewModel);
                    })
                    .ContinueWith((Task d) =>
                    {
                        if (archivemanager != null && archivemanager.SaveSuccessful)
                        {
                            Application.Current.Dispatcher.Invoke(new Action(() => {
                                SetStatusText(PositiveColor, "Successfully Exported");
                        }));
                            
                        }
                        else
                        {
                            Application.Current.Dispatcher.Invoke(new Action(() => {
                                SetStatusText(ErrorColor, "Could Not Successfully Export Data");
                            }));
                        }
                       // The spinner is turned off after both the success and the failure status.
                       Application.Current.Dispatcher.Invoke(new Action(() => {
                            EnableSpinnyGif(false);
                        }));
                   
                            
                    });
                }
                else
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        // Cancelling the save dialog only turns the spinner off.
                        EnableSpinnyGif(false);
                    }));
            }
            else
            {
                MessageBox.Show("No Location Selected", "Warning", MessageBoxButton.OK,
                MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// PermaSplashScreen is set before the file dialog opens and is cleared again only if the
        /// dialog is cancelled or the import fails without a cancel request. After a successful
        /// import, clearing it is left to the code that runs next.
        /// </summary>
        public void ImportDatabaseFile_Click(object sender, RoutedEventArgs e)
        {
            EnableSpinnyGifWithText(true, "Select file to import");
            PermaSplashScreen = true;

            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.Title = "Select Zip File";
            dlg.DefaultExt = ".zip";
            dlg.Filter = "Zip Files (.zip)|*.zip";
            System.Windows.Forms.DialogResult result = dlg.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                string fullpath = dlg.FileName;
                bool imported = false;
                // The manager is stored in a field rather than a local so that
                // btnCancelImport_Click can poll its IsSaving flag.
                archivemanager = new ArchiveImportManager();
                // Change handlers are detached before the background import replaces the data.
                // PostImportReset reattaches them.
                mainViewModel.LocationViewModel.PropertyChanged -= LocationViewModel_PropertyChanged;
           
                UnhookAllListeners();
                mainViewModel.UnhookListeners();
                mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.CollectionChanged -= FilteredMeasurements_CollectionChanged;
                mainViewModel.CompleteMeasurementsViewModel.PropertyChanged -= CompleteMeasurementsViewModel_PropertyChanged;
                Task.Factory.StartNew(() =>
                {
                    // ProgressChanged is hooked inside the background task before StartImport
                    // runs, so progress text reaches ImportUpdated from the start of the import.
                    archivemanager.ProgressChanged += this.ImportUpdated;
                    archivemanager.StartImport(fullpath, mainViewModel);
                    // The result is read after StartImport returns, and the continuation then
                    // reads the captured flag.
                    imported = archivemanager.SuccessfullImport;
                })
                .ContinueWith(Action =>
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        // On success only PostImportReset runs. On failure, the reset and error
                        // message run only if no cancel was requested, because a cancelled import
                        // is cleaned up by btnCancelImport_Click.
                        if (imported)
                        {
                            PostImportReset();
                        }
                        else
                        {
                            if (!mainViewModel.CancelImport)
                            {
                                PostImportReset();
                                PermaSplashScreen = false;
                                EnableSpinnyGifWithText(false, "");
                                MessageBox.Show("Invalid ZIP file. Data importing cancelled. ", "Invalid ZIP file", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            }
                       
                        }
                    }));
                });
            }
            else
            {
                PermaSplashScreen = false;
                EnableSpinnyGifWithText(false, "");
            }
            // This runs straight after the import task is started, before the import has finished,
            // and also after the dialog is cancelled.
            SetStatusChangeLocationsButton();
        }


        /// <summary>
        /// Dispatcher.Invoke runs the async lambda and returns its Task, which is awaited. After a
        /// Yes, CancelImport is set and the button is disabled. The handler checks IsSaving every
        /// 10 ms and, once saving has stopped, restores the backup database. If the restore
        /// succeeds, PostImportReset runs; if it fails, the flag is cleared and the button is
        /// enabled again so the user can retry.
        /// </summary>
        public async void btnCancelImport_Click(object sender, RoutedEventArgs e)
        {
            await Application.Current.Dispatcher.Invoke((async () =>
            {
               var keep = MessageBox.Show("Are you sure you want to cancel the import?",
                                    "Cancel Import", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (keep == MessageBoxResult.Yes)
                {
                    mainViewModel.CancelImport = true;
                    btnCancelImport.IsEnabled = false;
                    // archivemanager is the one assigned by the last ImportDatabaseFile_Click, so
                    // this loop expects an import to have been started.
                    while (archivemanager.IsSaving)
                    {
                        await Task.Delay(10);
                    }

                    bool success = mainViewModel.RestoreBackUpDatabase();
                    if (success)
                    {
                        PostImportReset();
                    }
                    else
                    {
                        mainViewModel.CancelImport = false;
                        btnCancelImport.IsEnabled = true;
                    }
                    
                }
             else
                {
                    // Answering No clears the flag and enables the button again.
                    mainViewModel.CancelImport = false;
                  btnCancelImport.IsEnabled = true;
                }
            }));
        }
        /// <summary>
        /// Passes each progress message from the import manager to the spinner overlay, with its
        /// button shown.
        /// </summary>
        public void ImportUpdated(object sender, ImportChangedEvent e)
        {
            EnableSpinnyGifWithTextAndButton(true, e.EventString);
        }
        /// <summary>
        /// Writes the progress text to lbljusttxt through a synchronous dispatcher call at DataBind
        /// priority, so it can be called from any thread.
        /// </summary>
        public async void DatabaseUpdateUpdated(object sender, ImportChangedEvent e)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                lbljusttxt.Content = e.EventString;
            }), System.Windows.Threading.DispatcherPriority.DataBind);
        }
    }
}
