/*
 * Handles the main window's measurement and location actions: toggling one measurement's curve
 * chart, opening modal dialogs to reassign measurements or manage locations, deleting the selected
 * measurements, and refreshing grids and charts afterwards. The curve toggle maps the selected
 * grid row to a FilteredMeasurements item, flips its ShowCurve flag, has the view model load curve
 * data, then updates the charts on the dispatcher and clears ShowCurve on every other filtered
 * measurement. Both edit buttons first require AuditFeature.DB_EDITING in listLicTypes, then show
 * a themed dialog owned by this window. The measurement dialog's Closed handler saves and, unless
 * cancelled, rebinds the measurement grid and refreshes every grid and chart. The row-handle
 * helpers turn the grid's visible rows into data-row handles, opening collapsed groups
 * recursively.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Audit.CustomDialogs;
using Audit.Data.ViewModels;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Grid;
using CalvoMex.EZAnything.Data.Models;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using CalvoMex.DRM;

namespace Audit
{
    /// <summary>
    ///     Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        #region From ShowData_Click


        /// <summary>
        /// Needs at least one selected row, because it reads the first entry of
        /// GetSelectedRowHandles. The row handle is turned into a list index, which is then used on
        /// FilteredMeasurements, so the grid must be bound to that collection.
        /// </summary>
        private async void ShowData_Click(object sender, RoutedEventArgs e)
        {
            // The spinner and the disabled grid stay on across the awaits and are turned off only
            // at the end, so another row cannot be toggled while curves are loading.
            EnableSpinnyGif(true);

            var tabItem = graphTabControl.SelectedItem;

            int index = measurementGrid.GetListIndexByRowHandle(measurementGrid.GetSelectedRowHandles()[0]);
            CompleteMeasurement cm = mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements[index];

            
            SetPressureSeriesNames(cm);

            measurementGrid.ShowLoadingPanel = true;
            measurementGrid.IsEnabled = false;

            // ShowCurve works as a toggle: a second click on the same row turns its curve off and
            // takes the else branch below.
            if (cm.ShowCurve)
            {
                cm.ShowCurve = false;
            }
            else
            {
                cm.ShowCurve = true;
            }

            if (cm.ShowCurve)
            {
                //ok, let's grab the curve data and draw the best chart we know how to
                if (cm.HasCurveData)
                {
                    // The continuation may run off the UI thread, so UpdateCharts is sent through
                    // the dispatcher before the chart controls are touched.
                    await mainViewModel.CompleteMeasurementsViewModel.GraphCurvesAsync(cm.Id).ContinueWith(t =>
                    {
                        Application.Current.Dispatcher.Invoke(UpdateCharts);
                    });
                }
                //ok, let's just graph something for curiousity or for old data (no curve data)
                else
                {
                    // With no curve data, Guid.Empty is graphed and ShowCurve is set back to
                    // false, so the row never stays marked as showing a curve it does not have.
                    await mainViewModel.CompleteMeasurementsViewModel.GraphCurvesAsync(Guid.Empty).ContinueWith(t =>
                    {
                        Application.Current.Dispatcher.Invoke(UpdateCharts);
                    });
                    cm.ShowCurve = false;
                }
            }
            else
            {
                //prune the observable collections used to plot/draw the dynamic graph
                mainViewModel.CompleteMeasurementsViewModel.CurrentEZPressureGraphData.Clear();
                // Emptying both plotted collections clears the dynamic graphs before the graph
                // area is hidden.
                mainViewModel.CompleteMeasurementsViewModel.CurrentForceAndSpeedGraphData.Clear();
                HideorShowGraphFromMeasurements(false);
            }

            //set the rest to false
            foreach (var mes in mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements)
            {
                // Keeps at most one measurement flagged. Example: A is showing and B is clicked,
                // so B becomes true and A is set to false here.
                if (mes.Id != cm.Id)
                {
                    mes.ShowCurve = false;
                }
            }

            measurementGrid.IsEnabled = true;
            measurementGrid.ShowLoadingPanel = false;

            // Pushes any value still held in the active cell editor into the bound data, so the
            // grid matches the ShowCurve flags set above.
            measurementTableView.PostEditor();

            ZoomOutInGraphs();


            EnableSpinnyGif(false);
        }

        private void ShowData_UnClick(object sender, RoutedEventArgs e)
        {
        }

        #endregion
        #region From Edit_Delete_Selected

        /// <summary>
        /// Without the DB_EDITING feature, only a warning status is shown and the dialog never
        /// opens.
        /// </summary>
        private void editSelectedMeasurements_Click(object sender, RoutedEventArgs e)
        {
            //If there is not a valid Database Editing license, return
            if(!listLicTypes.Contains(AuditFeature.DB_EDITING))
            {
                SetStatusText(WarningColor, "You are required to have a database license module to use this feature");
                return;
            }

            // The dialog gets the shared mainViewModel, so its edits act on the same collections
            // this window displays.
            var window = new DXWindow
            {
                Title = "ReAssign Measurements To Another Vehicle",
                Content = new EditMeasurement(mainViewModel)
            };

            Window win = GetWindow(this);

            var theme = new Theme("DRADAVO", "DevExpress.Garsator.Themes.DRADAVO.v14.2", "Custom Themes");
            ThemeManager.SetTheme(window, theme);

            // Closed is attached before ShowDialog, which blocks until the dialog closes. The
            // saving and refreshing happen in editmeasurement_Closed.
            window.Closed += editmeasurement_Closed;
            window.Owner = this;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            window.ShowDialog();
        }


        /// <summary>
        /// Deletes every selected measurement after a Yes/No confirmation. Answering No leaves
        /// everything unchanged, including the selection.
        /// </summary>
        private async void deleteSelectedMeasurements_Click(object sender, RoutedEventArgs e)
        {
            //check focusable
            DependencyObject element = measurementGrid.Parent;
            // Walks up the visual tree from the grid's parent to the first focusable element and
            // focuses it, moving focus off the grid before the confirmation box appears.
            while (element != null)
            {
                var uiElement = element as UIElement;
                if (uiElement != null && uiElement.Focusable)
                {
                    uiElement.Focus();
                    break;
                }
                element = VisualTreeHelper.GetParent(element);
            }

            MessageBoxResult messageresult =
                DXMessageBox.Show("Would you like to delete these measurements?", "Delete Measurments?",
                    MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (messageresult == MessageBoxResult.Yes)
            {
                try
                {
                    
                    var indexofmestodelete = mainViewModel.CompleteMeasurementsViewModel.GetSelectedMeasurementsIndex();
                    // The selection is captured once before deleting, so the loop runs over a
                    // fixed set even though deletions change the underlying collections.
                    var mestodelete = mainViewModel.CompleteMeasurementsViewModel.GetSelectedMeasurements();


                    // Each deletion is awaited before the next begins, so deletions never overlap,
                    // and the database is saved once after all of them.
                    foreach (CompleteMeasurement mes in mestodelete)
                    {
                        await mainViewModel.DeleteMeasurementByMes(mes);
                    }
                    Application.Current.Dispatcher.Invoke(() => { mainViewModel.SaveDatabase(); });
                    //update locations and stuff and graphs
                    UpdateEnergyChartLines();
                    UpdateSpeedChartLines();
                    locationsGrid.RefreshData();
                    measurementGrid.RefreshData();
                    HideorShowGraphFromMeasurements(false);
                    SetStatusText(PositiveColor, "Measurements deleted");
                }
                catch (Exception)
                {
                    // Any exception from the deletions, the save or the refreshes ends the try
                    // block with a warning. The cleanup below still runs in both cases.
                    Application.Current.Dispatcher.Invoke(() => SetStatusText(WarningColor, "Measurements failed to delete"));
                }
                
                // Progress display, window enablement and canDelete are restored whether or not
                // the deletion succeeded.
                progressControl.Visibility = Visibility.Hidden;
                IsEnabled = true;
                canDelete = true;
                mainViewModel.CompleteMeasurementsViewModel.DeselectAllMeasurements();

                // Each location's lowest-closed values are recalculated, since a deleted
                // measurement may have held them. The display copies are then reformatted in the
                // session's speed units.
                foreach (Location l in mainViewModel.LocationViewModel.Locations)
                {
                    l.UpdateLowestClosed();
                    l.LowestClosedSpeedCopy = FormatLocationsMeasurements(l.LowestClosedSpeed, App.SessionSettings.SpeedUnits);
                    l.SpeedGapValueCopy = FormatLocationsMeasurements(l.SpeedGapValue, App.SessionSettings.SpeedUnits);
                    l.LowestClosedEnergyCopy = l.LowestClosedEnergy.ToString();
                }

            }
        }

        #endregion
        #region From Edit_Delete_Vehicles
        /// <summary>
        /// Same licence gate as measurement editing. Opens a 500 by 300 Manage Locations dialog
        /// whose Closed handler saves and clears the selections.
        /// </summary>
        private void btnEditSelectedVehicles_Click(object sender, RoutedEventArgs e)
        {
            //if not valid database editing license, return wtih warning
            if (!listLicTypes.Contains(AuditFeature.DB_EDITING))
            {
                SetStatusText(WarningColor, "You are required to have a database license module to use this feature");
                return;
            }

         

            var window = new DXWindow
            {
                Title = "Manage Locations",
                Content = new EditLocation(mainViewModel),
                Height = 300,
                Width = 500
            };
            Window win = GetWindow(this);
            var theme = new Theme("DRADAVO", "DevExpress.Garsator.Themes.DRADAVO.v14.2", "Custom Themes");
            ThemeManager.SetTheme(window, theme);

            window.Closed += editLocations_closed;
            window.Owner = this;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            window.ShowDialog();
        }

        /// <summary>
        /// Being async void, callers cannot await the filtering or catch its errors. An index
        /// outside Locations throws.
        /// </summary>
        private async void FilterMeasurments(int index)
        {
            await mainViewModel.CompleteMeasurementsViewModel.FilterMeasurementsByLocation(mainViewModel.LocationViewModel.Locations[index]);
        }



        #endregion

        #region Old code from Edit Class
        /// <summary>
        /// The save is started without being awaited, and all selection flags are then cleared.
        /// </summary>
        private void editLocations_closed(object sender, EventArgs e)

        {
            mainViewModel.SaveDatabaseAsync();
            DXWindow win = (DXWindow)sender;
            
            ResetIsSelected();
        }

        /// <summary>
        /// The save starts before the cancel check, so it runs even when the dialog was cancelled.
        /// Only a non-cancelled close goes on to rebuild the grids.
        /// </summary>
        private void editmeasurement_Closed(object sender, EventArgs e)
        {
            mainViewModel.SaveDatabaseAsync();
            DXWindow win = (DXWindow)sender;
            var editmeasurement = (EditMeasurement)win.Content;
            bool closedbycancel = editmeasurement.ClosedByCancel;

            if (closedbycancel == true)
            {
                return;
            }
            //lets update everything else
            //read the rows fromthe location grid before anything is changed
            List<int> beforechangerowhandlelist = GetDataRowHandles(locationsGrid);
            //make a list of strings to hold all the data
            List<List<string>> alllocationrowslist = new List<List<string>>();
            //go through locations, 
            for (int i = 0; i < beforechangerowhandlelist.Count; i++)
            {
                var thislocationrowlist = new List<string>();
                //go throgh columns
                foreach (var column in locationsGrid.Columns)
                {
                    // Null cells are skipped, so a position in a row's list matches its column
                    // only when every earlier cell is non-null.
                    object obj = locationsGrid.GetCellValue(beforechangerowhandlelist[i], column);
                    if (obj != null)
                    {
                        //combine all objects to a string
                        thislocationrowlist.Add(obj.ToString());
                    }
                }
                //add it all to our list
                alllocationrowslist.Add(thislocationrowlist);
            }

            //go through all the new locations and store the isviewed bool
            var isviewedlist = new List<bool>();
            var index = 0;
            foreach (var location in alllocationrowslist)
            {
               // The second collected cell text is read as the viewed flag. Convert.ToBoolean
               // accepts "True" or "False" in any case and throws FormatException on other text.
               bool value = Convert.ToBoolean(location[1]);
                isviewedlist.Add(value);
                index++;

            }

            

            //prepare the location grid remove the unassigned vehicle
            bool removelocation = false;
            // The "Unassigned Vehicle" location is removed only when it has no measurements left.
            // Remove then deletes the first location with that name.
            foreach (Location aloc in mainViewModel.LocationViewModel.Locations)
            {
                if (aloc.Name == "Unassigned Vehicle")
                {
                    if (aloc.Measurements.Count <= 0 )
                    {
                        removelocation = true;
                    }
                }
            }
            if (removelocation)
            {
                mainViewModel.LocationViewModel.Locations.Remove(mainViewModel.LocationViewModel.Locations.Where(x => x.Name == "Unassigned Vehicle").FirstOrDefault());
            }

            mainViewModel.LocationViewModel.ViewNoLocations(true);
            // The grid is detached before FilteredMeasurements is cleared and attached again
            // afterwards.
            measurementGrid.ItemsSource = null;
            mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Clear();


            //resetting the source updates the binding
            measurementGrid.ItemsSource = mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements;
            mainViewModel.SaveDatabaseAsync();
            UpdateAll();
            ResetIsSelected();
            // Calls the active-view button handler directly to run the view refresh that button
            // performs.
            viewActiveButton_Click(this, new RoutedEventArgs());
        }
        /// <summary>
        /// The four graph filters run before the charts' UpdateData calls, so each chart redraws
        /// from data that has already been filtered. The window title is updated last.
        /// </summary>
        private void UpdateAll()
        {
            //Update the locations grid
            locationsGrid.RefreshData();
            //the filtered measurement grid
            measurementGrid.RefreshData();
            // All the charts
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
        /// Clears IsSelected on the full CompleteMeasurements list, not just the filtered one, and
        /// on every location.
        /// </summary>
        private void ResetIsSelected()
        {
            foreach (var measurement in mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements)
            {
                measurement.IsSelected = false;
            }
            foreach (var location in mainViewModel.LocationViewModel.Locations)
            {
                location.IsSelected = false;
            }
        }

        /// <summary>
        /// Restores IsViewed by position, so isviewedlist needs at least as many entries as
        /// Locations. Otherwise indexing it throws ArgumentOutOfRangeException. Viewed locations
        /// are filtered in again one at a time while the locations grid is detached.
        /// </summary>
        private async void ReselectViewed(List<bool> isviewedlist)
        {
            locationsGrid.ItemsSource = null;
            mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Clear();
            //rebuild filtered grid after changes
            int viewedindex = 0;
            foreach (var ll in mainViewModel.LocationViewModel.Locations)
            {
                ll.IsViewed = (isviewedlist[viewedindex]);
                if(ll.IsViewed)
                {
                    await mainViewModel.CompleteMeasurementsViewModel.FilterMeasurementsByLocation(mainViewModel.LocationViewModel.Locations[viewedindex]);
                }
                viewedindex++;
            }
            locationsGrid.RefreshData();
            locationsGrid.ItemsSource = mainViewModel.LocationViewModel.Locations;
            locationsGrid.RefreshData();
        }


        #endregion
        #region Get data rows for grid
        /// <summary>
        /// Get the Observable collections associated with the gridcontorl
        /// if the row is collapssed it collects the data rows within the group, else collects the job
        /// </summary>
        /// <param name="grid">grid control</param>
        /// <returns></returns>
        private List<int> GetDataRowHandles(GridControl grid)
        {
            // Example: if visible rows are a collapsed group holding data rows 0 and 1, then an
            // expanded group, then data row 2, the result is [0, 1, 2]. An expanded group adds
            // nothing itself, because its children appear as their own visible rows.
            var rowHandles = new List<int>();

            for (int i = 0; i < grid.VisibleRowCount; ++i)
            {
                int rowHandle = grid.GetRowHandleByVisibleIndex(i);
                if (grid.IsGroupRowHandle(rowHandle))
                {
                    if (!grid.IsGroupRowExpanded(rowHandle))
                        rowHandles.AddRange(GetDataRowHandlesInGroup(grid, rowHandle));
                }
                else rowHandles.Add(rowHandle);
            }


            return rowHandles;
        }
        /// <summary>
        /// Get child rows of a group, add them to recursive loop if they are a group themselves
        /// </summary>
        /// <param name="grid">gridcontorl</param>
        /// <param name="groupRowHandle">row within grid</param>
        /// <returns></returns>
        private List<int> GetDataRowHandlesInGroup(GridControl grid, int groupRowHandle)
        {
            var rowHandles = new List<int>();

            // Every descendant is collected, whether or not its own group is expanded, by
            // recursing into nested groups.
            for (int i = 0; i < grid.GetChildRowCount(groupRowHandle); ++i)
            {
                int rowHandle = grid.GetChildRowHandle(groupRowHandle, i);
                if (grid.IsGroupRowHandle(rowHandle))
                {
                    rowHandles.AddRange(GetDataRowHandlesInGroup(grid, rowHandle));
                }
                else rowHandles.Add(rowHandle);
            }

            return rowHandles;
        }
        #endregion

    }
}
