/*
 * Ribbon and grid handlers in the main window that show or hide a measurement's curve, delete
 * selected measurements, open the measurement reassignment and location management dialogs, and
 * rebuild grids and charts afterwards. Each handler reads the selection from the grid or the view
 * model, calls into the CompleteMeasurementsViewModel or LocationViewModel, and then refreshes the
 * grids, charts and status text. Saving goes through the main view model once a change is done.
 * The row handle helpers walk grouped grid rows so that rows inside collapsed groups are also
 * read.
 */
using DevExpress.Garsator.Bars;
using DevExpress.Garsator.Charts;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Docking;
using DevExpress.Garsator.Ribbon;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data.Models;
using Audit.CustomDialogs;
using Audit.Data.ViewModels;
using CalvoMex.DRM;
using Microsoft.Win32;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using DevExpress.Garsator.Grid;
using System.IO.Compression;
using DevExpress.Mvvm.Native;

namespace Audit
{
    public partial class MainWindow : DXRibbonWindow
    {
        /// <summary>
        /// Toggles the curve of the first selected row, so at least one row must be selected. The
        /// row handle is mapped to a list index into FilteredMeasurements. The grid is disabled and
        /// shows its loading panel while the curves are graphed.
        /// </summary>
        private async void ShowData_Click(object sender, RoutedEventArgs e)
        {
            EnableSpinnyGif(true);
            var index = measurementGrid.GetListIndexByRowHandle(measurementGrid.GetSelectedRowHandles()[0]);            
            var cm = mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements[index];
            cm.ShowCurve = !cm.ShowCurve;
            measurementGrid.ShowLoadingPanel = true;
            measurementGrid.IsEnabled = false;
            // Curves are only turned on when the toggle is now on and the measurement has curve
            // data. A toggle to on with no curve data falls into the else branch, which forces
            // ShowCurve back to false.
            if (cm.ShowCurve == true && cm.HasCurveData)
            {
                // The continuation may run off the UI thread, so UpdateCharts is marshalled
                // through the dispatcher.
                await mainViewModel.CompleteMeasurementsViewModel.GraphCurvesAsync(cm.Id, true).ContinueWith(t => Application.Current.Dispatcher.Invoke(UpdateCharts)); // turns on the selected curves
            }
            else
            {
                cm.ShowCurve = false;
                await mainViewModel.CompleteMeasurementsViewModel.GraphCurvesAsync(cm.Id, false).ContinueWith(t => Application.Current.Dispatcher.Invoke(UpdateCharts)); // Turns off all of the curves
                // Only the turn-off path calls HideorShowGraphFromMeasurements.
                HideorShowGraphFromMeasurements(true);
            }
            UpdateAllCurveSeries();
            measurementGrid.IsEnabled = true;
            measurementGrid.ShowLoadingPanel = false;
            measurementTableView.PostEditor();
            ZoomOutInGraphs();
            EnableSpinnyGif(false);
        }

        private void ShowData_UnClick(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Opens the reassignment dialog modally only when the DatabaseIO license feature is
        /// present. Otherwise it only shows a warning.
        /// </summary>
        private void editSelectedMeasurements_Click(object sender, RoutedEventArgs e)
        {
            if (!listLicTypes.Contains(AuditFeature.DatabaseIO))
            {
                SetStatusText(WarningColor, "You are required to have a database license module to use this feature");
            }
            else
            {
                DXWindow noclosedialog = new DXWindow()
                {
                    Title = "ReAssign Measurements To Another Vehicle",
                    Content = new EditMeasurement(mainViewModel),
                };
                Theme theme = new Theme("DRADAVO", "DevExpress.Garsator.Themes.DRADAVODark.v21.1", "Custom Themes");
                ThemeManager.SetTheme(noclosedialog, theme);

                // The handler must be attached before ShowDialog, because it reads the dialog's
                // EditMeasurement content when the dialog closes.
                noclosedialog.Closed += editmeasurement_Closed;
                noclosedialog.Owner = this;
                noclosedialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                noclosedialog.ShowDialog();
            }
        }

        /// <summary>
        /// Asks for confirmation, then deletes the selected measurements one at a time and saves.
        /// The UI reset and recalculation below run whether or not deletion threw, and only the
        /// success message depends on the outcome.
        /// </summary>
        private async void deleteSelectedMeasurements_Click(object sender, RoutedEventArgs e)
        {
            // Walks up from the grid's parent through the visual tree and focuses the first
            // focusable element, which moves focus out of the grid before the message box opens.
            DependencyObject ancestor = measurementGrid.Parent;
            while (ancestor != null)
            {
                var element = ancestor as UIElement;
                if (element != null && element.Focusable)
                {
                    element.Focus();
                    break;
                }
                ancestor = VisualTreeHelper.GetParent(ancestor);
            }
            var messageresult = DXMessageBox.Show("Would you like to delete these measurements?", "Delete Measurments?", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (messageresult == MessageBoxResult.Yes)
            {
                var deleted = true;
                try
                {
                    var indexofmestodelete = mainViewModel.CompleteMeasurementsViewModel.GetSelectedMeasurementsIndex();
                    var mestodelete = mainViewModel.CompleteMeasurementsViewModel.GetSelectedMeasurements();
                    foreach(CompleteMeasurement mes in mestodelete)
                    {
                        // Deletions are awaited one after another, so each finishes before the
                        // next starts.
                        await mainViewModel.DeleteMeasurementByMes(mes);
                    }
                    Application.Current.Dispatcher.Invoke(() => { 
                        mainViewModel.SaveDatabase();
                    });
                }
                catch (Exception)
                {
                    // Any exception from deleting or saving stops the loop, so measurements after
                    // the failing one are not deleted.
                    deleted = false;
                    Application.Current.Dispatcher.Invoke(() => SetStatusText(WarningColor, "Measurements failed to delete"));
                }
                progressControl.Visibility = Visibility.Collapsed;
                IsEnabled = true;
                canDelete = true;
                mainViewModel.CompleteMeasurementsViewModel.DeselectAllMeasurements();
                // ToList copies the viewed locations before their bound values are zeroed and
                // their lowest closed, energy gap and speed gap values are recomputed.
                foreach (Location l in mainViewModel.LocationViewModel.Locations.Where(x => x.IsViewed).ToList())
                {
                    l.ZeroOutBoundProperties();
                    l.UpdateLowestClosed();
                    l.UpdateEnergyGapValue();
                    l.UpdateSpeedGapValue();
                }
                locationsGrid.RefreshData();
                measurementGrid.RefreshData();
                UpdateEnergyChartLines();
                UpdateSpeedChartLines();
                UpdateSpeedCharts();
                ShowWantedColumns();
                HideorShowGraphFromMeasurements(false);
                if (deleted)
                {
                    SetStatusText(PositiveColor, "Measurements deleted");
                }
            }
         
        }

        /// <summary>
        /// Same license gate as the measurement dialog, here opening a fixed 500 by 300 location
        /// manager. On close the manager saves and clears selections.
        /// </summary>
        private void btnEditSelectedVehicles_Click(object sender, RoutedEventArgs e)
        {
            if (!listLicTypes.Contains(AuditFeature.DatabaseIO))
            {
                SetStatusText(WarningColor, "You are required to have a database license module to use this feature");
            }
            else
            {
                DXWindow noclosedialog = new DXWindow()
                {
                    Title = "Manage Locations",
                    Content = new EditLocation(mainViewModel),
                    Height = 300,
                    Width = 500,
                };
                Theme theme = new Theme("DRADAVO", "DevExpress.Garsator.Themes.DRADAVODark.v21.1", "Custom Themes");
                ThemeManager.SetTheme(noclosedialog, theme);

                noclosedialog.Closed += editLocations_closed;
                noclosedialog.Owner = this;
                noclosedialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                noclosedialog.ShowDialog();
            }
        }

        /// <summary>
        /// Index is a position in LocationViewModel.Locations and must be in range.
        /// </summary>
        private async void FilterMeasurments(int index)
        {
            await mainViewModel.CompleteMeasurementsViewModel.FilterMeasurementsByLocation(mainViewModel.LocationViewModel.Locations[index]);
        }

        private void editLocations_closed(object sender, EventArgs e)
        {
            mainViewModel.SaveDatabaseAsync();
            ResetIsSelected();
        }
        /// <summary>
        /// Saves on every close. The grid and location rebuild only runs when the dialog was not
        /// closed by cancel.
        /// </summary>
        private void editmeasurement_Closed(object sender, EventArgs e)
        {
            mainViewModel.SaveDatabaseAsync();
            var noclosedialog = (DXWindow)sender;
            var editMeasurement = (EditMeasurement)noclosedialog.Content;
            var close = editMeasurement.ClosedByCancel;
            if (close)
            {
            }
            else
            {
                // Collects, for each data row of the locations grid (including rows in collapsed
                // groups), the text of its non-null cells. Null cells are skipped, so positions in
                // each list do not always match column positions.
                var allGridLocRowHandles = GetDataRowHandles(locationsGrid);
                var allGridLocValues = new List<List<string>>();
                for (int i = 0; i < allGridLocRowHandles.Count; i++)
                {
                    var thislist = new List<string>();
                    foreach (var col in locationsGrid.Columns)
                    {
                        var val = locationsGrid.GetCellValue(allGridLocRowHandles[i], col);
                        if (val != null)
                        {
                            thislist.Add(val.ToString());
                        }
                    }
                    allGridLocValues.Add(thislist);
                }
                var listValues = new List<bool>();
                var index = 0;
                foreach (var val in allGridLocValues)
                {
                    // Takes the second collected value of each row as a boolean. Convert.ToBoolean
                    // accepts "True" or "False" text and throws on other text, and a row with
                    // fewer than two non-null cells throws.
                    listValues.Add(Convert.ToBoolean(val[1]));
                    index++;
                }
                var containsUnassignedVeh = false;
                // The "Unassigned Vehicle" location is only removed when a location with that name
                // has no measurements left.
                foreach (var loc in mainViewModel.LocationViewModel.Locations)
                {
                    if (loc.Name == "Unassigned Vehicle")
                    {
                        if (loc.Measurements.Count <= 0)
                        {
                            containsUnassignedVeh = true;
                        }
                    }
                }
                if(containsUnassignedVeh)
                {
                    mainViewModel.LocationViewModel.Locations.Remove(mainViewModel.LocationViewModel.Locations.Where(x => x.Name == "Unassigned Vehicle").FirstOrDefault());
                }
                mainViewModel.LocationViewModel.ViewNoLocations(true);
                // Detaching ItemsSource before clearing and then reattaching makes the grid rebind
                // to the now empty filtered list.
                measurementGrid.ItemsSource = null;
                mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Clear();
                measurementGrid.ItemsSource = mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements;
                mainViewModel.SaveDatabaseAsync();
                
                UpdateAll();
                ResetIsSelected();
                viewActiveButton_Click(this, new RoutedEventArgs());
            }
        }

        /// <summary>
        /// Refreshes both grids, re-filters the four charts' data, redraws the chart lines and
        /// updates the window title. It is used after data has changed underneath the grids.
        /// </summary>
        private void UpdateAll()
        {
            locationsGrid.RefreshData();
            measurementGrid.RefreshData();
            FilterEnergySpeedGraph(true);
            FilterEnergyForceGraph(true);
            FilterEnergyGraph(true);
            FilterSpeedGraph(true);
            ezenergyEnergyChart.UpdateData();
            ezEnergyForceChart.UpdateData();
            ezEnergySpeedChart.UpdateData();
            UpdateSpeedChartLines();
            UpdateSpeedChartLines();
            UpdateEnergyChartLines();
            ezSpeedChart.UpdateData();
            UpdateCharts();
            UpdateWindowTitle();
        }

        /// <summary>
        /// Clears IsSelected on every measurement in the full list, not only the filtered one, and
        /// on every location.
        /// </summary>
        private void ResetIsSelected()
        {
            foreach (var mes in mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements)
            {
                mes.IsSelected = false;
            }
            foreach (var loc in mainViewModel.LocationViewModel.Locations)
            {
                loc.IsSelected = false;
            }
        }
        /// <summary>
        /// Applies isviewedlist to Locations by position, so the list needs at least one entry per
        /// location. For example, [true, false, true] marks locations 0 and 2 as viewed and filters
        /// their measurements into the cleared FilteredMeasurements in that order. The locations
        /// grid is unbound during the loop and rebound at the end.
        /// </summary>
        private async void ReselectViewed(List<bool> isviewedlist)
        {
            locationsGrid.ItemsSource = null;
            mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Clear();
            var viewedindex = 0;
            foreach (var location in mainViewModel.LocationViewModel.Locations)
            {
                location.IsViewed = isviewedlist[viewedindex];
                if (location.IsViewed)
                {
                    await mainViewModel.CompleteMeasurementsViewModel.FilterMeasurementsByLocation(mainViewModel.LocationViewModel.Locations[viewedindex]);
                }
                viewedindex++;
            }
            locationsGrid.RefreshData();
            locationsGrid.ItemsSource = mainViewModel.LocationViewModel.Locations;
            locationsGrid.RefreshData();
        }

        /// <summary>
        /// Returns data row handles in visible order. A collapsed group contributes its descendants
        /// through GetDataRowHandlesInGroup. Rows of an expanded group are visible rows themselves,
        /// so the loop reaches them directly.
        /// </summary>
        private List<int> GetDataRowHandles(GridControl grid)
        {
            var handles = new List<int>();
            for (int i = 0; i < grid.VisibleRowCount; i++)
            {
                int rowHandle = grid.GetRowHandleByVisibleIndex(i);
                if (grid.IsGroupRowHandle(rowHandle))
                {
                    if (!grid.IsGroupRowExpanded(rowHandle)) handles.AddRange(GetDataRowHandlesInGroup(grid, rowHandle));
                } else
                    handles.Add(rowHandle);
            }
            return handles;
        }

        /// <summary>
        /// Recurses through nested group rows, so every data row under groupRowHandle is returned,
        /// depth first in child order.
        /// </summary>
        private List<int> GetDataRowHandlesInGroup(GridControl grid, int groupRowHandle)
        {
            List<int> handles = new List<int>();
            for (int i = 0; i < grid.GetChildRowCount(groupRowHandle); i++)
            {
                int childHandle = grid.GetChildRowHandle(groupRowHandle, i);
                if (grid.IsGroupRowHandle(childHandle))
                {
                    handles.AddRange(GetDataRowHandlesInGroup(grid, childHandle));
                } else
                    handles.Add(childHandle);
            }
            return handles;
        }
    }

}
