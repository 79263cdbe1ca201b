/*
 * Rebuilds the main window's bindings after an archive import, formats cells in the locations
 * grid, and exports the measurement and location grids to CSV or Excel. PostImportReset drops the
 * archive manager and recreates the view model's data context. It then rebinds the grids and
 * charts to the new collections and reattaches the change listeners. If no location is active, it
 * activates the first one and, when the Hardware feature is licensed, sends that door to each
 * initialized device. The export handlers share one pattern: check for visible rows, ask for a
 * file, export, report, and on an IOException offer to run the whole handler again.
 */
using Audit.Common;
using Audit.Converters;
using Audit.Data;
using Audit.Data.AuditStanding;
using Audit.Data.CSX;
using Audit.Data.Events;
using Audit.Data.ExpDataModels;
using Audit.Data.Interfaces;
using Audit.Data.ViewModels;
using DevExpress.Data.Filtering;
using DevExpress.Mvvm.UI;
using DevExpress.Garsator.Bars;
using DevExpress.Garsator.Charts;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.LayoutControl;
using DevExpress.DalratraPrinting;
using DevExpress.DalratraReports.UI;
using EZAnything;
using EZAnything.Data;
using CalvoMex;
using CalvoMex.Devices;
using CalvoMex.DRM;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Interfaces.Standing;
using CalvoMex.EZAnything.Data.Models;
using CalvoMex.EZAnything.Providers;
using Microsoft.Win32;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace Audit
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Runs after an import and does nothing unless an archive manager is still held. It is
        /// async void, so callers cannot await it. The closing UI resets (cancel flag, cancel
        /// button, splash screen, spinner) happen only after any awaited device calls have
        /// finished.
        /// </summary>
        private async void PostImportReset()
        {
            if (archivemanager == null)
                return;

            // Unsubscribes before dropping the reference, so ImportUpdated no longer runs for this
            // manager's progress events.
            archivemanager.ProgressChanged -= this.ImportUpdated;
            archivemanager = null;
            GC.Collect();

            // The data context is recreated before any collection is read, so everything bound
            // below comes from the freshly loaded data.
            mainViewModel.RecreateDataContext();

            //Update Dates
            foreach (var loc in mainViewModel.LocationViewModel.Locations)
            {
                // Sets each location's date text to the short date of its newest measurement.
                // Locations with no measurements keep their previous TimeStamp.
                if (loc.Measurements.Any())
                    loc.TimeStamp = loc.Measurements.MaxBy(m => m.TimeStamp).TimeStamp.ToShortDateString();
            }

            // Grids are rebound because the old collections belong to the discarded data context.
            locationsGrid.ItemsSource = mainViewModel.LocationViewModel.Locations;
            measurementGrid.ItemsSource = mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements;

            ((ObservableCollection<CompleteMeasurement>)mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements)
                .CollectionChanged += FilteredMeasurements_CollectionChanged;
            mainViewModel.CompleteMeasurementsViewModel.PropertyChanged += CompleteMeasurementsViewModel_PropertyChanged;

            HookAllListeners();

            mainViewModel.LocationViewModel.PropertyChanged += LocationViewModel_PropertyChanged;

            var locs = mainViewModel.LocationViewModel.Locations.ToList();

            // Auto-activation happens only when locations exist and none is active yet. After an
            // import where a location is already active, this whole block is skipped.
            if (locs != null && locs.Any() && !locs.Any(l => l.IsActive))
            {
                // The first location in list order is chosen. It, its vehicle, and its viewed flag
                // are all set, so the grid shows it as both active and viewed.
                var newActiveLoc = locs.FirstOrDefault();
                newActiveLoc.IsActive = true;
                newActiveLoc.Vehicle.IsActive = true;
                newActiveLoc.IsViewed = true;

                // SelectedLocation is a new ExpLocation wrapper built from the chosen location,
                // not the Location object itself.
                mainViewModel.LocationViewModel.SelectedLocation = new ExpLocation(newActiveLoc);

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
                    ExpVehicle expveh = new ExpVehicle();
                    // Reuses the existing ExpVehicle with the same vehicle Id if there is one;
                    // otherwise wraps the location's vehicle in a new ExpVehicle. Either way, the
                    // result is marked active.
                    if (mainViewModel.LocationViewModel.ExpVehicles != null && mainViewModel.LocationViewModel.ExpVehicles.Count > 0 && mainViewModel.LocationViewModel.ExpVehicles.Any(x => x.Id == newActiveLoc.Vehicle.Id))
                        expveh = mainViewModel.LocationViewModel.ExpVehicles.FirstOrDefault(x => x.Id == newActiveLoc.Vehicle.Id);
                    else expveh = new ExpVehicle(newActiveLoc.Vehicle);
                    if (expveh != null)
                    {
                        expveh.IsActive = true;
                    }
                    Console.WriteLine("no location found");
                }

                // Door hardware is driven only when the license list includes
                // AuditFeature.Hardware.
                if (listLicTypes.Contains(AuditFeature.Hardware))
                {
                    // Maps the location name to a door. For example, "Right Rear Window" gives
                    // DoorLocation.RightRear. Any name not listed here, including one that differs
                    // only in case, stays DoorLocation.None.
                    DoorLocation loc = DoorLocation.None;

                    if (newActiveLoc.Name == "Left Front Door" || newActiveLoc.Name == "Left Front Window")
                        loc = DoorLocation.LeftFront;
                    else if (newActiveLoc.Name == "Left Rear Door" || newActiveLoc.Name == "Left Rear Window")
                        loc = DoorLocation.LeftRear;
                    else if (newActiveLoc.Name == "Right Front Door" || newActiveLoc.Name == "Right Front Window")
                        loc = DoorLocation.RightFront;
                    else if (newActiveLoc.Name == "Right Rear Door" || newActiveLoc.Name == "Right Rear Window")
                        loc = DoorLocation.RightRear;
                    else if (newActiveLoc.Name == "Trunk")
                        loc = DoorLocation.Trunk;

                    // Only devices whose status is Initialized are addressed. Each device gets
                    // DisplayDoors and then ActivateDoor on a worker thread, one device after
                    // another.
                    foreach (var d in mainViewModel.Connect.Devices.Where(d => d.Status == InitializationStatus.Initialized))
                    {
                        await Task.Run(() => mainViewModel.Connect.Select(d).DisplayDoors(loc));
                        await Task.Run(() => mainViewModel.Connect.Select(d).ActivateDoor(loc));
                        // Each device's Location is set to the first active location, which is the
                        // one activated above.
                        d.Location = mainViewModel.LocationViewModel.Locations.Where(m => m.IsActive == true).FirstOrDefault();
                    }
                }

                // Invokes the view-active click handler directly, with a placeholder sender and
                // empty event args.
                viewActiveButton_Click(new object(), new RoutedEventArgs());

                // Any exception while filling the active-door header is ignored, so the text boxes
                // and image keep whatever they showed before.
                try
                {
                    ActiveDoorVehicle.Text = newActiveLoc.Vehicle.Name.ToString();
                    ActiveDoorLocation.Text = newActiveLoc.Name.ToString();
                    // The door image is looked up from the location name just written to
                    // ActiveDoorLocation.
                    ActiveDoorImage.Source = FindRightImage(ActiveDoorLocation.Text);
                }
                catch { }
            }

            // Measurements are initialized for the first active location. This is null when the
            // location list is empty.
            mainViewModel.CompleteMeasurementsViewModel.InitializeMeasurements(mainViewModel.LocationViewModel.Locations.FirstOrDefault(l => l.IsActive));

            // Charts are bound after InitializeMeasurements, so they pick up the graph data built
            // for the active location.
            ezSpeedChart.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData;
            ezenergyEnergyChart.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentEnergyGraphData;
            ezEnergySpeedChart.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergySpeedGraphData;
            ezEnergyForceChart.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergyForceGraphData;
            // Resets the cancel flag and re-enables the cancel button, ready for the next import.
            mainViewModel.CancelImport = false;
            btnCancelImport.IsEnabled = true;
            PermaSplashScreen = false;
            EnableSpinnyGifWithText(false, "");
        }

        #region Events
        /// <summary>
        /// Handles edits in the locations grid. It first refreshes the grid through a worker task
        /// that dispatches back to the UI thread. It then reacts only to the IsSelected and
        /// Vehicle.Name columns.
        /// </summary>
        private async void locationTableView_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            await Task.Run(() => Application.Current.Dispatcher.Invoke(() => locationsGrid.RefreshData()));
            if (e.Column.FieldName == "IsSelected")
            {
                // Needs at least one selected row, because element 0 of the selected handles is
                // read. The row handle is converted to a list index into Locations.
                var index = locationsGrid.GetListIndexByRowHandle(locationsGrid.GetSelectedRowHandles()[0]);
                mainViewModel.LocationViewModel.Locations[index].IsSelected = true;
            }
            else if (e.Column.FieldName == "Vehicle.Name")
            {
                // For a vehicle rename, the title and all four charts are refreshed, and the
                // edited row becomes the selected row before its index is read.
                UpdateWindowTitle();
                ezEnergySpeedChart.UpdateData();
                ezEnergyForceChart.UpdateData();
                ezSpeedChart.UpdateData();
                ezenergyEnergyChart.UpdateData();
                this.locationsGrid.SelectedItem = e.Row;
                var index = locationsGrid.GetListIndexByRowHandle(locationsGrid.GetSelectedRowHandles()[0]);
                Location selectedLoc = mainViewModel.LocationViewModel.Locations[index];
                // The same index is used for Locations and ExpLocations, so the two lists must
                // stay in the same order.
                var locList = new List<Location>(mainViewModel.LocationViewModel.Locations);
                // A new name is accepted only if no location belonging to a different vehicle Id
                // already uses it. For example, with vehicle 1 named "A" and vehicle 2 named "B",
                // renaming vehicle 1 to "B" is rejected. Renaming it to "C", or back to "A", is
                // accepted.
                if (e.Value != null && !locList.Any(l => l.Vehicle.Id != selectedLoc.Vehicle.Id && l.Vehicle.Name == e.Value.ToString()))
                {
                    mainViewModel.LocationViewModel.ExpLocations[index].Vehicle.Name = e.Value.ToString();
                    selectedLoc.Vehicle.Name = e.Value.ToString();
                    // Saves right after both name copies are updated, so the database matches the
                    // grid.
                    mainViewModel.DataContext.SaveChanges();

                    try
                    {
                        // Measurements record the vehicle by name, so every CompleteMeasurement
                        // tagged with the old name is retagged with the new one. Any failure while
                        // retagging or refreshing is ignored.
                        var vehMeas = new List<CompleteMeasurement>(mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements.Where(cm => cm.Vehicle == e.OldValue.ToString()));
                        vehMeas.ForEach(cm => cm.Vehicle = e.Value.ToString());
                        measurementGrid.RefreshData();
                        locationsGrid.RefreshData();
                    }
                    catch { }
                }
                else
                {
                    // Rejected or null names are rolled back to the old value in both lists and in
                    // the active-door header, and the grid is refreshed to show the restored name.
                    mainViewModel.LocationViewModel.ExpLocations[index].Vehicle.Name = e.OldValue.ToString();
                    selectedLoc.Vehicle.Name = e.OldValue.ToString();
                    ActiveDoorVehicle.Text = e.OldValue.ToString();
                    await Task.Run(() => Application.Current.Dispatcher.Invoke(() => locationsGrid.RefreshData()));
                }
            }
        }

        /// <summary>
        /// Builds display text for five locations-grid columns; all other columns keep their
        /// default text. A null value, or a default text of exactly "0", shows zero with a unit.
        /// </summary>
        private void locationsGrid_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            if (e.Column.FieldName == "LowestClosedSpeedCopy")
            {
                if (e.DisplayText == "0" || e.Value == null)
                {
                    e.DisplayText = "0 " + Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits);
                }
                else
                {
                    // Speed values that already carry an m/s, mm/s or ft/s suffix are shown as
                    // they are. Any other value gets the session speed unit appended.
                    if (e.Value.ToString().Contains("m/s") || e.Value.ToString().Contains("mm/s") || e.Value.ToString().Contains("ft/s"))
                        e.DisplayText = e.Value.ToString();
                    else e.DisplayText = e.Value.ToString() + " " + Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits);
                }
            }
            else if (e.Column.FieldName == "LowestClosedEnergyCopy")
            {
                if (e.DisplayText == "0" || e.Value == null)
                {
                    e.DisplayText = String.Format("{0:n2} {1}", 0, " J");
                }
                else
                {
                    // Energy is truncated, not rounded, to two decimals. For example, 1.239
                    // becomes 123.9, then 123, then 1.23, and is shown with the J suffix.
                    var num = Convert.ToDouble(e.Value);
                    num = Math.Truncate(num * 100) / 100;
                    e.DisplayText = String.Format("{0:n2} {1}", num, " J");
                }
            }
            else if (e.Column.FieldName == "EZKineticGapEnergy")
            {
                if (e.DisplayText == "0" || e.Value == null)
                {
                    e.DisplayText = "0 " + Utility.GetUnitAbbrevation(App.SessionSettings.KineticEnergyUnits);
                }
                else
                {
                    // Kinetic gap energy is rounded by the n2 format rather than truncated, and
                    // uses the session kinetic-energy unit instead of a fixed J.
                    e.DisplayText = String.Format("{0:n2} {1}", e.Value, Utility.GetUnitAbbrevation(App.SessionSettings.KineticEnergyUnits));
                }
            }
            else if (e.Column.FieldName == "SpeedGapValueCopy")
            {
                if (e.DisplayText == "0" || e.Value == null)
                {
                    e.DisplayText = "0 " + Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits);
                }
                else
                {
                    if (e.Value.ToString().Contains("m/s") || e.Value.ToString().Contains("mm/s") || e.Value.ToString().Contains("ft/s"))
                        e.DisplayText = e.Value.ToString();
                    else e.DisplayText = e.Value.ToString() + " " + Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits);
                }
            }
            else if (e.Column.FieldName == "EnergyGapValueCopy")
            {
                if (e.DisplayText == "0" || e.Value == null)
                {
                    e.DisplayText = "0.00 J";
                }
                else
                {
                    // Uses the same truncation as the lowest-closed-energy column. For example,
                    // 0.999 is shown as 0.99, not 1.00.
                    var num = Convert.ToDouble(e.Value);
                    num = Math.Truncate(num * 100) / 100;
                    e.DisplayText = String.Format("{0:n2} {1}", num, " J");
                }
            }
        }

        /// <summary>
        /// Formats a speed for display in the given unit. Feet and inches per second are converted
        /// and use three decimals. Meters per second is printed from the raw value with two
        /// decimals and no conversion. Every other unit goes through
        /// UnitConverters.ConvertSpeedUnits.
        /// </summary>
        private string FormatLocationsMeasurements(double value, UnitsOfMeasurement units)
        {
            switch (units)
            {
                case UnitsOfMeasurement.feetPerSecond:
                case UnitsOfMeasurement.inchesPerSecond:
                    return String.Format("{0:n3} {1}", UnitConverters.ConvertSpeedUnits(value, units), Utility.GetUnitAbbrevation(units));
                case UnitsOfMeasurement.milesPerHour:
                case UnitsOfMeasurement.kilometersPerHour:
                    return String.Format("{0:n0} {1}", UnitConverters.ConvertSpeedUnits(value, units).ToString(), Utility.GetUnitAbbrevation(units));
                case UnitsOfMeasurement.meterPerSecond:
                    // For example, a value of 1.5 in meters per second formats as 1.50 followed by
                    // that unit's abbreviation.
                    return String.Format("{0:n2} {1}", value, Utility.GetUnitAbbrevation(units));
                default:
                    return String.Format("{0:n0} {1}", UnitConverters.ConvertSpeedUnits(value, units).ToString(), Utility.GetUnitAbbrevation(units));
            }
        }
        #endregion

        #region Exporting Stuff
        /// <summary>
        /// Exports the visible rows of the measurement grid to CSV, using the shared
        /// csvPrintOptions. If the grid has no visible rows, it only shows a notice.
        /// </summary>
        private void exportMeasurementsCsvButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (measurementGrid.VisibleRowCount > 0)
            {
                SaveFileDialog sfd = new SaveFileDialog
                {
                    Title = "Export As...",
                    Filter = "CSV File (*.csv)|*.csv"
                };

                if (sfd.ShowDialog() == true)
                {
                    try
                    {
                        ((TableView)measurementGrid.View).ExportToCsv(sfd.FileName, csvPrintOptions);
                        // Message boxes go through the application dispatcher, the same way as in
                        // the other export handlers.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            DXMessageBox.Show("Export Complete", "Success", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        });
                    }
                    catch (IOException)
                    {
                        // An IOException from writing the file shows a prompt. Choosing OK runs
                        // this handler again, which reopens the save dialog. Choosing Cancel ends
                        // the export.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            while (true)
                            {
                                if (DXMessageBox.Show("You are trying to overwrite an open file\nIf you want to continue, please close the open file and select ok or cancel to exit.", "Warning", MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) == MessageBoxResult.OK)
                                {
                                    this.exportMeasurementsCsvButton_ItemClick(sender, e);
                                    break;
                                }
                                else
                                    break;
                            }
                        });
                    }
                    catch (Exception ex)
                    {
                        // Any other export failure is shown in a Windows Forms message box, with
                        // the exception type as its caption.
                        System.Windows.Forms.MessageBox.Show(ex.Message, ex.GetType().ToString(), System.Windows.Forms.MessageBoxButtons.OK);
                    }
                }
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                    DXMessageBox.Show("No measurements available to export")
                );
            }
        }

        /// <summary>
        /// Exports the measurement grid to an xlsx file using xlsxPrintOptions. Automatic column
        /// width is turned off and columns are best-fitted before the export, so the file's widths
        /// follow the content; AutoWidth is turned back on afterwards.
        /// </summary>
        private void exportMeasurementsExcelButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                if (measurementGrid.VisibleRowCount > 0)
                {
                    SaveFileDialog sfd = new SaveFileDialog
                    {
                        Title = "Export As...",
                        Filter = "Excel File (*.xlsx)|*.xlsx"
                    };

                    if (sfd.ShowDialog() == true)
                    {
                        // Every failure in these four export steps, IOException included, is
                        // caught here and shown as a generic save error.
                        try
                        {
                            ((TableView)measurementGrid.View).AutoWidth = false;
                            ((TableView)measurementGrid.View).BestFitColumns();
                            ((TableView)(measurementGrid.View)).ExportToXlsx(sfd.FileName, xlsxPrintOptions);
                            ((TableView)measurementGrid.View).AutoWidth = true;
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                DXMessageBox.Show("Export Complete", "Success", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            });
                        }
                        catch
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                DXMessageBox.Show("Error saving your excel file, please try again", "Warning", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            });
                        }
                    }
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    DXMessageBox.Show("No measurements available to export")
                    );
                }
            }
            catch (IOException)
            {
                // The retry prompt calls this handler again from the top, including the row check
                // and the save dialog.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    while (true)
                    {
                        if (DXMessageBox.Show("You are trying to overwrite an open file\nIf you want to continue, please close the open file and hit ok or cancel to exit.", "Close open file", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                        {
                            this.exportMeasurementsExcelButton_ItemClick(sender, e);
                            break;
                        }
                        else
                            break;
                    }

                });
            }
        }

        /// <summary>
        /// Exports the visible rows of the locations grid to CSV. An IOException from the dialog or
        /// the export leads to the retry prompt; other exceptions are not caught here.
        /// </summary>
        private void exportVehiclesCsvButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                if (locationsGrid.VisibleRowCount > 0)
                {
                    SaveFileDialog sfd = new SaveFileDialog
                    {
                        Title = "Export As...",
                        Filter = "CSV File (*.csv)|*.csv"
                    };

                    if (sfd.ShowDialog() == true)
                    {
                        ((TableView)locationsGrid.View).ExportToCsv(sfd.FileName, csvPrintOptions);
                        // The success message is shown only after ExportToCsv returns without
                        // throwing.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            DXMessageBox.Show("Export Complete", "Success", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        });
                    }
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        DXMessageBox.Show("No vehicles available to export", "Warning", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    });
                }
            }
            catch (IOException)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    while (true)
                    {
                        if (DXMessageBox.Show("You are trying to overwrite an open file\nIf you want to continue, please close the open file and hit ok or cancel to exit.", "Close open file", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                        {
                            this.exportVehiclesCsvButton_ItemClick(sender, e);
                            break;
                        }
                        else
                            break;
                    }

                });
            }
        }

        /// <summary>
        /// Same flow as the CSV location export, with the best-fit column widths used by the
        /// measurement Excel export.
        /// </summary>
        private void exportVehiclesExcelButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                if (locationsGrid.VisibleRowCount > 0)
                {
                    SaveFileDialog sfd = new SaveFileDialog
                    {
                        Title = "Export As...",
                        Filter = "Excel File (*.xlsx)|*.xlsx"
                    };

                    if (sfd.ShowDialog() == true)
                    {
                        ((TableView)locationsGrid.View).AutoWidth = false;
                        ((TableView)locationsGrid.View).BestFitColumns();
                        ((TableView)locationsGrid.View).ExportToXlsx(sfd.FileName, xlsxPrintOptions);
                        ((TableView)locationsGrid.View).AutoWidth = true;
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            DXMessageBox.Show("Export Complete", "Success", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        });
                    }
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        DXMessageBox.Show("No vehicles available to export", "Warning", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    });
                }
            }
            catch (IOException)
            {
                // Choosing OK reruns this handler from the beginning; choosing Cancel leaves the
                // export undone.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    while (true)
                    {
                        if (DXMessageBox.Show("You are trying to overwrite an open file\nIf you want to continue, please close the open file and hit ok or cancel to exit.", "Close open file", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                        {
                            this.exportVehiclesExcelButton_ItemClick(sender, e);
                            break;
                        }
                        else
                            break;
                    }

                });
            }
        }

        /// <summary>
        /// Sets whether the current-graph export buttons are enabled, based on the selected graph
        /// tab.
        /// </summary>
        private void exportCurrentGraphButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            ChartControl chartToExport = new ChartControl();
            switch (graphTabControl.SelectedIndex)
            {
                // On tabs 1, 3, 5 and 6, both the CSV and Excel buttons are disabled.
                case 1:
                case 3:
                case 6:
                case 5:
                    exportCurrnetGraphCsvButton.IsEnabled = exportCurrnetGraphExcelButton.IsEnabled = false;
                    break;
                default:
                    // On any other tab, both buttons are enabled only with the StandingPackage
                    // license. Without it, they keep their previous state.
                    if (listLicTypes.Contains(AuditFeature.StandingPackage))
                        exportCurrnetGraphCsvButton.IsEnabled = exportCurrnetGraphExcelButton.IsEnabled = true;
                    break;
            }
        }
        #endregion
    }
}
