/*
 * Imports a zip archive into the main view model, lets the user cancel that import, formats and
 * edits cells in the locations grid, and exports the measurements grid to CSV or Excel. The import
 * click detaches the UI handlers and runs an ArchiveImportManager on a background task. A
 * continuation on the dispatcher then calls PostImportReset, which reattaches those handlers,
 * rebinds the grids and charts, and picks an active location. The archivemanager field is shared
 * by the import click, the cancel click and PostImportReset. The cancel click sets
 * mainViewModel.CancelImport, waits for the manager's IsSaving flag to drop, and restores the
 * backup database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Audit.Data;
using Audit.Data.Events;
using Audit.Data.ViewModels;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Ribbon;
using CalvoMex.DRM;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using MoreLinq;

namespace Audit
{
    public partial class MainWindow : DXRibbonWindow
    {
        /// <summary>
        /// Turns on the splash text and PermaSplashScreen before the dialog opens. Both are turned
        /// off again in one of three places: the dismissed-dialog branch, the invalid-archive
        /// branch, or the end of PostImportReset.
        /// </summary>
        public void ImportDatabaseFile_Click(object sender, RoutedEventArgs e)
        {

            EnableSpinnyGifWithText(true, "Select file to import");
            PermaSplashScreen = true;

   
            System.Windows.Forms.OpenFileDialog fileDialog = new System.Windows.Forms.OpenFileDialog();

            fileDialog.Title = "Select Zip File";
            fileDialog.DefaultExt = ".zip";
            fileDialog.Filter= "Zip Files (.zip)|*.zip";

            // Show open file dialog box
            System.Windows.Forms.DialogResult dlg = fileDialog.ShowDialog();

            if (dlg == System.Windows.Forms.DialogResult.OK)
            {
                var fullpath = fileDialog.FileName;
                var imported = false;

                // Each import gets a fresh manager. The cancel click polls this same field's
                // IsSaving, and PostImportReset clears it.
                archivemanager = new ArchiveImportManager();
                // These handlers stay detached while the background import changes the view model.
                // PostImportReset re-adds the same handlers, so a handler removed here must also
                // be added back there.
                mainViewModel.LocationViewModel.PropertyChanged -= LocationViewModel_PropertyChanged;
                UnhookAllListeners();
                mainViewModel.UnhookListeners();
                mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.CollectionChanged -= FilteredMeasurements_CollectionChanged;
                mainViewModel.CompleteMeasurementsViewModel.PropertyChanged -= CompleteMeasurementsViewModel_PropertyChanged;
             

         

                // The task is not awaited, so this method returns as soon as the task starts. The
                // captured imported local carries the manager's result into the continuation.
                // ProgressChanged is subscribed before StartImport so that every progress event
                // reaches ImportUpdated; PostImportReset unsubscribes it.
                Task.Factory.StartNew(() =>
                {
                    archivemanager.ProgressChanged += ImportUpdated;
                    archivemanager.StartImport(fullpath, mainViewModel);

                    imported = archivemanager.SuccessfullImport;
                }).ContinueWith((Action) =>
                {
                    // The continuation can run on a thread-pool thread, so the result is handled
                    // on the UI dispatcher. A faulted task still reaches this point, with imported
                    // left false.
                    Application.Current.Dispatcher.Invoke(() =>
                    { 
                        if (imported)
                        {
                            PostImportReset();
                        }
                        else
                        {
                            // A failed import shows the invalid-ZIP message only when the user did
                            // not cancel. On a cancel, the cancel handler does the restore and the
                            // reset itself.
                            if (!mainViewModel.CancelImport)
                            {
                                PostImportReset();
                                PermaSplashScreen = false;
                                this.EnableSpinnyGifWithText(false, "");
                                DevExpress.Garsator.Core.DXMessageBox.Show("Invalid ZIP file. Data importing cancelled. ", "Invalid ZIP file", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            }
                        }
                    });
                });
            }
            else
            {
                PermaSplashScreen = false;
                this.EnableSpinnyGifWithText(false, "");
            }
            // This runs right after the task is started, before the import has finished.
            SetStatusChangeLocationsButton();
        }


        /// <summary>
        /// Dispatcher.Invoke with an async lambda returns that lambda's Task, and awaiting it lets
        /// the polling loop below yield the UI thread instead of blocking it.
        /// </summary>
        public async void btnCancelImport_Click(object sender, RoutedEventArgs e)
        {
            await Application.Current.Dispatcher.Invoke(async () =>
            {

                MessageBoxResult result = DevExpress.Garsator.Core.DXMessageBox.Show("Are you sure you want to cancel the import?", "Cancel Import", MessageBoxButton.YesNo, MessageBoxImage.Question);
          
                if (result == MessageBoxResult.Yes)
                {
                    // Setting CancelImport is what keeps ImportDatabaseFile_Click's failure branch
                    // from showing the invalid-ZIP message. Disabling the button blocks a second
                    // cancel while the restore is pending.
                    mainViewModel.CancelImport = true;
                    this.btnCancelImport.IsEnabled = false;

                    // Polls every 10 ms until the manager reports it is no longer saving, so the
                    // backup restore starts only after the save stops.
                    while (archivemanager.IsSaving)
                    {
                        await Task.Delay(10);
                    }

                    // If the restore fails, the flag and the button are reset so the user can try
                    // cancelling again.
                    var success = mainViewModel.RestoreBackUpDatabase();

                    if (success)
                    {
                        PostImportReset();
                    }
                    else
                    {
                        mainViewModel.CancelImport = false;
                        this.btnCancelImport.IsEnabled = true;
                    }
                }
                else
                {
                    // A No answer clears CancelImport and re-enables the button, even though this
                    // handler did not set the flag on this path.
                    mainViewModel.CancelImport = false;
                    this.btnCancelImport.IsEnabled = true;
                }

              
            });
        }


        /// <summary>
        /// The archive manager raises this from the import task. It shows the event text in the
        /// splash together with its button.
        /// </summary>
        public void ImportUpdated(object sender, ImportChangedEvent e)
        {
            this.EnableSpinnyGifWithTextAndButton(true, e.EventString);

        }
        /// <summary>
        /// Marshals a label update onto the UI thread at DataBind priority, so it can be called
        /// from any thread. Invoke waits until the label has been set.
        /// </summary>
        public async void DatabaseUpdateUpdated(object sender, ImportChangedEvent e)
        {
            Application.Current.Dispatcher.Invoke(() => { lbljusttxt.Content = e.EventString; }, DispatcherPriority.DataBind);
        }
        /// <summary>
        /// Both the import continuation and a successful cancel call this method. Once
        /// archivemanager has been cleared below, any later call returns at the null check, so the
        /// reset runs once per import.
        /// </summary>
        private async void PostImportReset()
        {
            if(archivemanager == null)
            {
                return;
            }

            archivemanager.ProgressChanged -= ImportUpdated;

            archivemanager = null;
            // Drops the manager, forces a collection, then rebuilds the data context. The grid and
            // chart bindings below are made against the collections of that new context.
            GC.Collect();
            mainViewModel.RecreateDataContext();
     
            // Sets each location's TimeStamp to the short date of its latest measurement.
            // MoreLinq's MaxBy can yield several tied items, so First takes one of them. Example:
            // measurements taken on the 3rd and the 5th give the 5th in the current culture's
            // short-date format. A location with no measurements keeps its earlier TimeStamp.
            foreach(Location loc in mainViewModel.LocationViewModel.Locations)
            { 
                if(loc.Measurements.Any())
                     loc.TimeStamp=  loc.Measurements.MaxBy(m => m.TimeStamp).First().TimeStamp.ToShortDateString();
                
            }
            // The grids are rebound before the handlers are reattached below.
            this.locationsGrid.ItemsSource = mainViewModel.LocationViewModel.Locations;
            this.measurementGrid.ItemsSource = mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements;

            mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.CollectionChanged += FilteredMeasurements_CollectionChanged;
            mainViewModel.CompleteMeasurementsViewModel.PropertyChanged += CompleteMeasurementsViewModel_PropertyChanged;
            HookAllListeners();
            mainViewModel.LocationViewModel.PropertyChanged += LocationViewModel_PropertyChanged;

            // If no location is active, the first one becomes active, along with its vehicle, and
            // is marked viewed and wrapped as SelectedLocation. With an empty list newActiveLoc
            // stays null and nothing is activated in this step.
            var locs = mainViewModel.LocationViewModel.Locations.ToList();

            // Make sure there's an active location/data. If not, set it.
            if (locs != null && !locs.Any(l => l.IsActive == true))
            {
                Location newActiveLoc = locs.FirstOrDefault();
                if (newActiveLoc != null)
                {
                    newActiveLoc.IsActive = true;
                    newActiveLoc.Vehicle.IsActive = true;
                    newActiveLoc.IsViewed = true;
                    mainViewModel.LocationViewModel.SelectedLocation = new ExpLocation(newActiveLoc);
                }

                // if we still found the vehicle - set that to active
                if (mainViewModel.LocationViewModel.SelectedLocation != null)
                {
                    // The vehicle of the selected location is set active if it is not already.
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
                    // Prefers the existing ExpVehicle whose Id matches the new active location's
                    // vehicle, and otherwise wraps that vehicle in a new ExpVehicle. The result is
                    // marked active.
                    ExpVehicle expveh = new ExpVehicle();
                    // If the list has no locations, newActiveLoc stays null here while
                    // SelectedLocation may still be non-null from before.
                    if (newActiveLoc != null && mainViewModel.LocationViewModel.ExpVehicles != null && mainViewModel.LocationViewModel.ExpVehicles.Count > 0 && mainViewModel.LocationViewModel.ExpVehicles.Any(x => x.Id == newActiveLoc.Vehicle.Id))
                        expveh = mainViewModel.LocationViewModel.ExpVehicles.FirstOrDefault(x => x.Id == newActiveLoc.Vehicle.Id);
                    else if (newActiveLoc != null) expveh = new ExpVehicle(newActiveLoc.Vehicle);
                    if (expveh != null)
                    {
                        expveh.IsActive = true;
                    }
                    Console.WriteLine("no location found");
                }

                // if the door feature is licensed,
                // automatically turn the door on.
                if (listLicTypes.Contains(AuditFeature.Door))
                {
                    // When the door feature is licensed, the active location's name is converted
                    // to a DoorLocation, with a null name passed if there is no location. Each
                    // device with an Ok status then displays and activates that door, one device
                    // after another, on the thread pool. Each such device also gets the first
                    // active location.
                    DoorLocation door = DoorLocation.Undefined;

                    door = mainViewModel.LocationViewModel.ConvertStringToLocation(newActiveLoc?.Name);


                    // Start the displaying of devices
                    foreach (var d in mainViewModel.Connect.Devices.Where(d => d.Status == InitializationStatus.Ok))
                    {
                        // Displays the doors
                        await Task.Run(() => mainViewModel.Connect.Select(d).DisplayDoors(door));

                        // Activates door
                        await Task.Run(() => mainViewModel.Connect.Select(d).ActivateDoor(door));

                        d.Location = mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive == true).FirstOrDefault();
                    }
                }

                // Runs the view-active handler directly, with placeholder sender and arguments.
                viewActiveButton_Click(new object(), new RoutedEventArgs());
                // When newActiveLoc is null, these label updates throw, and the empty catch leaves
                // the labels as they were.
                try
                {
                    this.ActiveDoorVehicle.Text = newActiveLoc.Vehicle.Name.ToString();
                    this.ActiveDoorLocation.Text = newActiveLoc.Name.ToString();
                    ActiveDoorImage.Source = FindRightImage(ActiveDoorLocation.Text);
                }
                catch { }
            }


            // This runs whether or not a new active location was chosen. Measurements are loaded
            // for the first active location, or for null if none is active, and every chart is
            // rebound to the new graph data. The pinch chart is bound through DataContext rather
            // than DataSource.
            this.mainViewModel.CompleteMeasurementsViewModel.InitializeMeasurements(mainViewModel.LocationViewModel.Locations.FirstOrDefault(l => l.IsActive == true));
            ezSpeedChart.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData;
            ezenergyEnergyChart.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentEnergyGraphData;
            ezEnergySpeedChart.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergySpeedGraphData;
            ezEnergyForceChart.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergyForceGraphData;
            ezpinchPinchChart.DataContext = mainViewModel.CompleteMeasurementsViewModel.CurrentEZPinchForceGraphData;

            // Clears the cancel state and the splash so the next import starts clean.
            mainViewModel.CancelImport = false;
            this.btnCancelImport.IsEnabled = true;
            PermaSplashScreen = false;
            EnableSpinnyGifWithText(false, "");
        }
        /// <summary>
        /// The grid is refreshed first. The await resumes on the UI thread, and only edits to the
        /// Vehicle.Name column go further.
        /// </summary>
        private async void locationTableView_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            await Task.Run(() =>Application.Current.Dispatcher.Invoke(()=>this.locationsGrid.RefreshData()));

            if (e.Column.FieldName == "Vehicle.Name")
            {

                UpdateWindowTitle();
                                       
                ezEnergySpeedChart.UpdateData();
                ezEnergyForceChart.UpdateData();
                ezSpeedChart.UpdateData();
                ezenergyEnergyChart.UpdateData();

                //This just resets the selected item in the top grid
                locationsGrid.SelectedItem = e.Row;
                // Takes the list index of the first selected row after the edited row is selected.
                // The same index is used for Locations and for ExpLocations, so those two
                // collections must stay in the same order.
                var index = locationsGrid.GetListIndexByRowHandle(locationsGrid.GetSelectedRowHandles()[0]);

                //Need to find the old potentially orphaned vehicle data
                var selectedLoc = mainViewModel.LocationViewModel.Locations[index];

                // Only accept a name that is set and not already used by another vehicle.
                List<Location> locList = new List<Location>(mainViewModel.LocationViewModel.Locations);
                // Rejects a rename to a name already held by a vehicle with a different Id.
                // Example: with vehicle A (Id 1) and vehicle B (Id 2), renaming Id 1 to "B" is
                // rejected. Renaming it to "A" passes, because the only other holder of that name
                // is a location sharing Id 1.
                if (e.Value != null &&
                    !(locList).Any(l => l.Vehicle.Id != selectedLoc.Vehicle.Id && l.Vehicle.Name == e.Value.ToString()))
                {

                    // This method updates both expLocation and Location's vehicle
                    mainViewModel.LocationViewModel.ExpLocations[index].Vehicle.Name = e.Value.ToString();

                    // Update the vehicle in the database - in case that is all they're changing
                    selectedLoc.Vehicle.Name = e.Value.ToString();
                    // The rename is saved before measurements are updated. Any exception in the
                    // block below is swallowed, so the saved name stands even if that step fails.
                    mainViewModel.DataContext.SaveChanges();
                    try
                    {
                        //update complete measurements
                        List<CompleteMeasurement> vehMeas = new List<CompleteMeasurement>(mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Where(cm => cm.Vehicle == e.OldValue.ToString()));
                        // Complete measurements hold the vehicle as a name string. Each one
                        // carrying the old name is switched to the new name, and both grids are
                        // then refreshed.
                        vehMeas.ForEach(cm => cm.Vehicle = e.Value.ToString());
                        measurementGrid.RefreshData();

                        locationsGrid.RefreshData();
                    }
                    catch { }
                }
                else
                {
                    // Remove the edits made
                    mainViewModel.LocationViewModel.ExpLocations[index].Vehicle.Name = e.OldValue.ToString();
                    // On rejection, both the ExpLocation and the Location get the old name back
                    // and the active-vehicle label is reset. Nothing is saved on this path.
                    selectedLoc.Vehicle.Name = e.OldValue.ToString();

                    // Show the old vehicle name again.
                    this.ActiveDoorVehicle.Text = e.OldValue.ToString();

                    // the data does not save - I need it to be immediately refreshed
                    await Task.Run(() => Application.Current.Dispatcher.Invoke(() => this.locationsGrid.RefreshData()));



                }
            }
            
        }

        /// <summary>
        /// The first test blanks the text for null values and for any value that prints as "0" in
        /// every column, including a double of 0. The later column branches therefore handle
        /// non-zero values.
        /// </summary>
        private void locationsGrid_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            if (e.Value == null || e.Value.ToString() == "0")
            {
                e.DisplayText = "";
            }
           
            else if(e.Column.FieldName == "LowestClosedSpeed")
            {
                // Millimetres per second are shown unconverted with no decimals, while other units
                // are converted and shown with three. Example: 1234.6 in mm/s shows as "1,235"
                // plus the unit abbreviation, since n0 rounds and adds group separators.
                if (App.SessionSettings.SpeedUnits == UnitsOfMeasurement_Legacy.Millimeters_SEC)
                {
                    e.DisplayText = string.Format("{0:n0} {1}", e.Value, Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits));
                }
                else
                {
                    e.DisplayText = string.Format("{0:n3} {1}", Audit.Converters.UnitConverters.ConvertEZSpeedUnits((double)e.Value), Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits));
                }
            }
            else if (e.Column.FieldName == "LowestClosedEnergy")
            {
                if (e.DisplayText == "0" || e.Value == null)
                {
                    e.DisplayText = string.Format("{0:n2} {1}", 0, " J");
                    return;
                }
                double value = System.Convert.ToDouble(e.Value);
                // Truncates to two decimals instead of rounding. Example: 1.239 becomes 123.9,
                // then 123, then 1.23.
                value = Math.Truncate(value * 100) / 100;
                e.DisplayText = string.Format("{0:n2} {1}", value, " J");
            }
            else if (e.Column.FieldName == "LowestClosedEnergySpeed")
            {
                Location location = (Location)e.Row;
                // Energy speed is converted using the smallest beam-array radius among this
                // location's energy-speed measurements that match the cell value. If there is
                // none, or the row or its measurements are null, 1 is used.
                var radius = location?.Measurements?.Where(m => m.RawValue == (double)e.Value && m.Radius != null && m.Type == MeasurementType.Energy_Speed && m.EZDevice_Type == DeviceType.EZ_BeamArray).Min(m => m.Radius) ?? Constants.DEFAULT_RADIUS_OF_CURVATURE;

                // Millimetres per second are converted with the radius and shown with no decimals.
                // Centimetres per second show the raw value with one decimal and no conversion.
                // Any other unit is converted with the radius and shown with three decimals.
                if (App.SessionSettings.EnergySpeedUnits == UnitsOfMeasurement_Legacy.Millimeters_SEC)
                {
                    e.DisplayText = string.Format("{0:n0} {1}", Audit.Converters.UnitConverters.ConvertEZEnergySpeedUnits((double)e.Value, radius),Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits));
                }
                else if(App.SessionSettings.EnergySpeedUnits == UnitsOfMeasurement_Legacy.Centimeters_SEC)
                {
                    e.DisplayText = string.Format("{0:n1} {1}", e.Value, Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits));
                }
                else
                {
                    e.DisplayText = string.Format("{0:n3} {1}", Audit.Converters.UnitConverters.ConvertEZEnergySpeedUnits((double)e.Value, radius), Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits));
                }
            }
            else if(e.Column.FieldName == "EZKineticGapEnergy")
            {
                if (e.DisplayText == "0" || e.Value == null)
                {
                    // Kinetic gap energy is never converted. It is shown with two decimals next to
                    // the session's kinetic-energy unit.
                    e.DisplayText = "0 " + Utility.GetUnitAbbrevation(App.SessionSettings.KineticEnergyUnits);
                    return;
                }
                e.DisplayText = string.Format("{0:n2} {1}", e.Value, Utility.GetUnitAbbrevation(App.SessionSettings.KineticEnergyUnits));
            }
            else if (e.Column.FieldName == "SpeedGapValue")
            {
                // Both millimetres and centimetres per second show the raw value with no decimals.
                // Any other unit goes through ConvertEZSpeedUnits and is shown with three
                // decimals.
                if (App.SessionSettings.SpeedUnits == UnitsOfMeasurement_Legacy.Millimeters_SEC || App.SessionSettings.SpeedUnits == UnitsOfMeasurement_Legacy.Centimeters_SEC)
                {
                    e.DisplayText = string.Format("{0:n0} {1}", e?.Value, Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits));
                }
                else
                {
                    e.DisplayText = string.Format("{0:n3} {1}", Audit.Converters.UnitConverters.ConvertEZSpeedUnits((double)e?.Value), Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits));
                }

            }
            else if (e.Column.FieldName == "EnergyGapValue")
            {
                // Energy gap values are shown in joules with two decimals, rounded by the format.
                if (e.DisplayText == "0" || e.Value == null)
                {
                    e.DisplayText = "";
                    return;
                }
                e.DisplayText = string.Format("{0:n2} {1}", e?.Value, " J");
            }

        }
        
        /// <summary>
        /// Converts linear-speed units before formatting. Millimetres per second and the default
        /// case use no decimals, and inches or feet per second use three. The energy-speed unit is
        /// shown with two decimals and no conversion.
        /// </summary>
        private string FormatLocationsMeasurements(double value, UnitsOfMeasurement_Legacy units)
        {
            switch (units)
            {
                case UnitsOfMeasurement_Legacy.Millimeters_SEC:
                    return string.Format("{0:n0} {1}", CalvoMex.EZAnything.Utils.Converter.ConvertLinearSpeedUnits(value, units),Utility.GetUnitAbbrevation(units));
                case UnitsOfMeasurement_Legacy.Inches_SEC:
                case UnitsOfMeasurement_Legacy.Feet_SEC:
                    return string.Format("{0:n3} {1}", CalvoMex.EZAnything.Utils.Converter.ConvertLinearSpeedUnits(value, units), Utility.GetUnitAbbrevation(units));
                case UnitsOfMeasurement_Legacy.JouleSquareSecondsPerKilogramSquareMeter:
                    return string.Format("{0:n2} {1}", value, Utility.GetUnitAbbrevation(units));
                default:
                    return string.Format("{0:n0} {1}", CalvoMex.EZAnything.Utils.Converter.ConvertLinearSpeedUnits(value, units), Utility.GetUnitAbbrevation(units));
            }

        }
        /// <summary>
        /// Exports only when the grid shows at least one row. An IOException, such as writing over
        /// a file that is open elsewhere, asks the user to close the file. OK re-runs this handler,
        /// which opens the save dialog again, and Cancel ends the export. The while loop runs at
        /// most once. Any other exception is shown with its type name as the caption.
        /// </summary>
        private void exportMeasurementsCsvButton_ItemClick(object sender, DevExpress.Garsator.Bars.ItemClickEventArgs e)
        {
            if (measurementGrid.VisibleRowCount > 0)
            {
                Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog()
                {
                    Title = "Export As...",
                    Filter = "CSV File (*.csv)|*.csv"
                };


                bool? result = dialog.ShowDialog();

                if (result == true)
                {
                    try
                    {
                        ((TableView)measurementGrid.View).ExportToCsv(dialog.FileName, csvPrintOptions);
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            DevExpress.Garsator.Core.DXMessageBox.Show("Export Complete", "Success", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        }));

                    }

                    catch (IOException)
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            bool errorReporter = true;
                            while (errorReporter)
                            {
                                if (DevExpress.Garsator.Core.DXMessageBox.Show("You are trying to overwrite an open file\nIf you want to continue, please close the open file and select ok or cancel to exit.", "Warning", MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) == MessageBoxResult.OK)
                                {
                                    errorReporter = false;
                                    exportMeasurementsCsvButton_ItemClick(sender, e);
                                    return;
                                }
                                return;
                            }
                        }));
                    }
                    catch (Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message, ex.GetType().ToString(), System.Windows.Forms.MessageBoxButtons.OK);
                    }
                }
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() => DevExpress.Garsator.Core.DXMessageBox.Show("No measurements available to export"));
            }
        }
        /// <summary>
        /// Auto width is turned off so that best-fit column widths are what get exported, then
        /// turned back on. The inner catch handles every export failure, so the outer IOException
        /// handler sees only exceptions thrown outside it.
        /// </summary>
        private void exportMeasurementsExcelButton_ItemClick(object sender, DevExpress.Garsator.Bars.ItemClickEventArgs e)
        {
            try
            {
                if (measurementGrid.VisibleRowCount > 0)
                {
                    Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog()
                    {
                        Title = "Export As...",
                        Filter = "Excel File (*.xlsx)|*.xlsx"
                    };


                    bool? result = dialog.ShowDialog();

                    if (result == true)
                    {
                        try
                        {
                            ((TableView)measurementGrid.View).AutoWidth = false; //turn off auto width
                            ((TableView)measurementGrid.View).BestFitColumns();  //do best fit
                            ((TableView)measurementGrid.View).ExportToXlsx(dialog.FileName, xlsxPrintOptions); //export
                            ((TableView)measurementGrid.View).AutoWidth = true;  //reenable auto width


                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                DevExpress.Garsator.Core.DXMessageBox.Show("Export Complete", "Success", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            }));

                        }
                        catch
                        {
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                DevExpress.Garsator.Core.DXMessageBox.Show("Error saving your excel file, please try again", "Warning", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            }));
                        }
                    }
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(() => DevExpress.Garsator.Core.DXMessageBox.Show("No measurements available to export"));
                }
            }

            catch (IOException)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    bool errorReporter = true;
                    while (errorReporter)
                    {
                        // OK re-runs this handler, which opens the save dialog again; Cancel
                        // returns, ending the export.
                        if (DevExpress.Garsator.Core.DXMessageBox.Show("You are trying to overwrite an open file\nIf you want to continue, please close the open file and hit ok or cancel to exit.", "Close open file", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                        {
                            errorReporter = false;
                            exportMeasurementsExcelButton_ItemClick(sender, e);
                            return;
                        }
                        return;
                    }
                }));

            }
        }
    }
}
