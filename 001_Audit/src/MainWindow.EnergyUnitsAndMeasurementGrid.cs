/*
 * Keeps the main window's force and speed units, its charts and its measurement grid in step with
 * the data behind them. A change to either unit combobox writes the unit to App.SessionSettings
 * and pushes it to each EZ device. The handler then rebuilds crosshair label formats and relabels
 * the measurements, redraws the charts and grids, and finally restores the graph tab that was
 * open. Collection-changed handlers redraw single charts and recompute gap values on the active
 * location. They share the _deleting flag with the delete command, which suppresses that
 * recomputation while a measurement is being removed. The grid handlers turn checkbox edits into
 * view-model updates: showing one measurement's curves, or toggling its selection.
 */
using Audit.Converters;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using DevExpress.Garsator.Editors;
using MoreLinq;
using System.Collections.Specialized;
using DevExpress.Garsator.Core;
using System.Windows;
using System.Windows.Input;
using System.Linq;
using System;
using System.Threading.Tasks;
using DevExpress.Garsator.Charts;
using DevExpress.Garsator.Ribbon;
using DevExpress.Garsator.Grid;

namespace Audit
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : DXRibbonWindow
    {


        #region Event Handlers

        #region Tet Cal EZ Energy Options

        /// <summary>
        /// Maps the force combobox index to a unit: 0 is Newtons, 1 is PoundForce and 2 is
        /// Kilograms. For example, index 1 sets both titles to "Force (lbs)" and stores PoundForce
        /// in EnergyForceUnits. Every later step reads the unit from session settings, not from the
        /// combobox, so the stored value must be set first.
        /// </summary>
        private async void ezenergyForceUnitsCombobox_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {


            switch (ezenergyForceUnitsCombobox.SelectedIndex)
            {
                case 0:
                    ezenergyForceTitle.Content = "Force (Newtons)";
                    forceTitle.Content = "Force (Newtons)";
                    App.SessionSettings.EnergyForceUnits = UnitsOfMeasurement_Legacy.Newtons;
                    break;
                case 1:
                    ezenergyForceTitle.Content = "Force (lbs)";
                    forceTitle.Content = "Force (lbs)";
                    App.SessionSettings.EnergyForceUnits = UnitsOfMeasurement_Legacy.PoundForce;
                    break;
                case 2:
                    ezenergyForceTitle.Content = "Force (kgs)";
                    forceTitle.Content = "Force (kgs)";
                    App.SessionSettings.EnergyForceUnits = UnitsOfMeasurement_Legacy.Kilograms;
                    break;
            }

            // An index of -1 means nothing is chosen, so the titles are rebuilt from the stored
            // setting instead. An unset (None) setting is treated as Newtons, and index 0 is
            // selected so the combobox shows a value.
            if (ezenergyForceUnitsCombobox.SelectedIndex == -1)
            {
                switch (App.SessionSettings.EnergyForceUnits)
                {
                    case UnitsOfMeasurement_Legacy.None:
                        ezenergyForceUnitsCombobox.SelectedIndex = 0;
                        ezenergyForceTitle.Content = "Force (Newtons)";
                        forceTitle.Content = "Force (Newtons)";
                        break;
                    case UnitsOfMeasurement_Legacy.Newtons:
                        ezenergyForceTitle.Content = "Force (Newtons)";
                        forceTitle.Content = "Force (Newtons)";
                        break;
                    case UnitsOfMeasurement_Legacy.PoundForce:
                        ezenergyForceTitle.Content = "Force (lbs)";
                        forceTitle.Content = "Force (lbs)";
                        break;
                    case UnitsOfMeasurement_Legacy.Kilograms:
                        ezenergyForceTitle.Content = "Force (kgs)";
                        forceTitle.Content = "Force (kgs)";
                        break;
                }
            }

            // In Speed mode the general energy unit follows the force unit. The speed handler
            // mirrors this: in Force mode it copies the speed unit.
            if (App.SessionSettings.EZEnergyMode == DeviceMode.Speed) {
                App.SessionSettings.EnergyUnits = App.SessionSettings.EnergyForceUnits;
            }

            // Every EZ device gets the new unit, but only devices whose Status is Success are
            // reconfigured. They go one at a time, each with a spinner and a fixed 1000 ms wait.
            // Three initialized devices therefore delay the chart refresh by about three seconds.
            foreach (var d in mainViewModel.Connect.Devices.Where(m => m.Type == DeviceType.EZ)) {
                mainViewModel.Connect.Select(d).SetUnitsOfMeasurement(App.SessionSettings.EnergyForceUnits);
                if (d.Status == InitializationStatus.Success) {
                    EnableSpinnyGif(true);
                    mainViewModel.Connect.Select(d).ReConfigureDevice();
                    await Task.Delay(1000);
                    EnableSpinnyGif(false);
                }
            }

            // Crosshair formats depend on the unit just stored, so this must run after the
            // settings are updated.
            SetChartCrossHairLabelPattern();

            // The selected graph tab is captured before the charts and grids refresh, because
            // those refreshes change it. It is restored at the end of the handler.
            var previousSelected = graphTabControl.SelectedIndex;

            // Each force measurement carries its own ForceUnit. It is rewritten before the charts
            // redraw, so the redraw uses the new unit.
            foreach (Measurement meas in mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergyForceGraphData) {
                meas.ForceUnit = App.SessionSettings.EnergyForceUnits;
            }

            UpdateCharts();
            ezEnergyForceChart.UpdateData();
            ezenergyEnergyChart.UpdateData();
            ezenergyEnergyForceChart.UpdateData();

            // The tab restore after this is invoked at Background priority, so it runs only after
            // higher-priority queued work, such as the layout caused by these refreshes.
            measurementGrid.RefreshData();
            SetFocusedElementCB();
            // fix for bug caused by updating grids - set the active tab back to whatever it was before
            Application.Current.Dispatcher.Invoke(() => graphTabControl.SelectedItem = graphTabControl.Items[previousSelected], System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Maps the speed combobox index to a unit: 0 is mm/s, 1 is m/s, 2 is ft/s and 3 is deg/s.
        /// Unlike the force handler, it also recomputes location gap values and refreshes the
        /// locations grid, because those values are expressed in speed units.
        /// </summary>
        private async void ezenergySpeedUnitsCombobox_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            switch (ezenergySpeedUnitsCombobox.SelectedIndex)
            {
                case 0:
                    ezenergySpeedTitle.Content = "Speed (mm/s)";
                    energySpeedTitle.Content = "Speed (mm/s)";
                    App.SessionSettings.EnergySpeedUnits = UnitsOfMeasurement_Legacy.MMPerSecond;
                    break;
                case 1:
                    ezenergySpeedTitle.Content = "Speed (m/s)";
                    energySpeedTitle.Content = "Speed (m/s)";
                    App.SessionSettings.EnergySpeedUnits = UnitsOfMeasurement_Legacy.MPerSecond;
                    break;
                case 2:
                    ezenergySpeedTitle.Content = "Speed (ft/s)";
                    energySpeedTitle.Content = "Speed (ft/s)";
                    App.SessionSettings.EnergySpeedUnits = UnitsOfMeasurement_Legacy.FtPerSecond;
                    break;
                case 3:
                    ezenergySpeedTitle.Content = "Speed (deg/s)";
                    energySpeedTitle.Content = "Speed (deg/s)";
                    App.SessionSettings.EnergySpeedUnits = UnitsOfMeasurement_Legacy.Degrees;
                    break;
            }

            // With no selection, only ezenergySpeedTitle is rebuilt from the stored unit. There is
            // no None case here, so an unset speed unit leaves that title as it was.
            if (ezenergySpeedUnitsCombobox.SelectedIndex == -1)
            {
                switch (App.SessionSettings.EnergySpeedUnits)
                {
                    case UnitsOfMeasurement_Legacy.MMPerSecond:
                        ezenergySpeedTitle.Content = "Speed (mm/s)";
                        break;
                    case UnitsOfMeasurement_Legacy.MPerSecond:
                        ezenergySpeedTitle.Content = "Speed (m/s)";
                        break;
                    case UnitsOfMeasurement_Legacy.FtPerSecond:
                        ezenergySpeedTitle.Content = "Speed (ft/s)";
                        break;
                    case UnitsOfMeasurement_Legacy.Degrees:
                        ezenergySpeedTitle.Content = "Speed (deg/s)";
                        break;
                }
            }

            // In Force mode the general energy unit follows the speed unit.
            if (App.SessionSettings.EZEnergyMode == DeviceMode.Force)
            {
                App.SessionSettings.EnergyUnits = App.SessionSettings.EnergySpeedUnits;
            }


            // Same per-device pattern as the force handler: set the unit on each EZ device, then
            // reconfigure only those whose Status is Success, one at a time with a 1000 ms wait
            // each.
            foreach (var d in mainViewModel.Connect.Devices.Where(m => m.Type == DeviceType.EZ))
            {
                mainViewModel.Connect.Select(d).SetUnitsOfMeasurement(App.SessionSettings.EnergySpeedUnits);
                if (d.Status == InitializationStatus.Success)
                {
                    EnableSpinnyGif(true);
                    mainViewModel.Connect.Select(d).ReConfigureDevice();
                    await Task.Delay(1000);
                    EnableSpinnyGif(false);
                }
            }

            SetChartCrossHairLabelPattern();


            var previousSelected = graphTabControl.SelectedIndex;

            FilterEnergySpeedGraph(true);
            // Each speed measurement's Unit is rewritten so the later chart updates use the new
            // unit.
            foreach (Measurement meas in mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergySpeedGraphData)
            {
                meas.Unit = App.SessionSettings.EnergySpeedUnits;
            }

            // convert gap and peak value for locations
            foreach(var l in mainViewModel.LocationViewModel.Locations) {
                // Bound values are zeroed first, and the lowest closed value is recomputed before
                // the gaps that are derived after it. The delete command uses the same order for
                // viewed locations.
                l.ZeroOutBoundProperties();
                l.UpdateLowestClosed();
                l.UpdateEnergyGapValue();
                l.UpdateSpeedGapValue();
            }

            // Recomputes each speed point's converted value and rebinds the speed chart before the
            // general chart refresh.
            UpdateSpeedCharts();

            UpdateCharts();

            ezenergyEnergyChart.UpdateData();
            ezenergyEnergyForceChart.UpdateData();

            measurementGrid.RefreshData();
            // The locations grid is refreshed too, because the gap values above have changed.
            locationsGrid.RefreshData();
            SetFocusedElementCB();
            // fix for bug caused by updating grids - set the active tab back to whatever it was before
            Application.Current.Dispatcher.Invoke(() => graphTabControl.SelectedItem = graphTabControl.Items[previousSelected], System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Builds crosshair labels as series name, value and unit abbreviation. The number of
        /// decimals depends on the unit. Force in Newtons shows the value unformatted, and other
        /// force units use two decimals. Speed in mm/s uses none, deg/s uses one, and m/s and ft/s
        /// use three. For example, under F3 a value of 1.23456 m/s shows as 1.235, and under F0 a
        /// value of 1234.6 mm/s shows as 1235.
        /// </summary>
        private void SetChartCrossHairLabelPattern() {

            if (App.SessionSettings.EnergyForceUnits == UnitsOfMeasurement_Legacy.Newtons) {
                EFassumedclosedpointseries.CrosshairLabelPattern = "{S}: {V} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergyForceUnits);
                EFclosepointseries.CrosshairLabelPattern = "{S}: {V} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergyForceUnits);
                EFlowestclosedpointseries.CrosshairLabelPattern = "{S}: {V} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergyForceUnits);
                EFunclosedpointseries.CrosshairLabelPattern = "{S}: {V} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergyForceUnits);
            } else {
                EFassumedclosedpointseries.CrosshairLabelPattern = "{S}: {V:F2} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergyForceUnits);
                EFclosepointseries.CrosshairLabelPattern = "{S}: {V:F2} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergyForceUnits);
                EFlowestclosedpointseries.CrosshairLabelPattern = "{S}: {V:F2} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergyForceUnits);
                EFunclosedpointseries.CrosshairLabelPattern = "{S}: {V:F2} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergyForceUnits);
            }
            if (App.SessionSettings.EnergySpeedUnits == UnitsOfMeasurement_Legacy.MMPerSecond) {
                ESassumedclosedpointseries.CrosshairLabelPattern = "{S}: {V:F0} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits);
                ESclosepointseries.CrosshairLabelPattern = "{S}: {V:F0} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits);
                ESlowestclosedpointseries.CrosshairLabelPattern = "{S}: {V:F0} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits);
                ESunclosedpointseries.CrosshairLabelPattern = "{S}: {V:F0} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits);
            } else if (App.SessionSettings.EnergySpeedUnits == UnitsOfMeasurement_Legacy.Degrees) {
                ESassumedclosedpointseries.CrosshairLabelPattern = "{S}: {V:F1} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits);
                ESclosepointseries.CrosshairLabelPattern = "{S}: {V:F1} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits);
                ESlowestclosedpointseries.CrosshairLabelPattern = "{S}: {V:F1} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits);
                ESunclosedpointseries.CrosshairLabelPattern = "{S}: {V:F1} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits);
            } else {
                ESassumedclosedpointseries.CrosshairLabelPattern = "{S}: {V:F3} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits);
                ESclosepointseries.CrosshairLabelPattern = "{S}: {V:F3} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits);
                ESlowestclosedpointseries.CrosshairLabelPattern = "{S}: {V:F3} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits);
                ESunclosedpointseries.CrosshairLabelPattern = "{S}: {V:F3} " + Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits);
            }

            // The curve series are updated after the patterns change.
            UpdateEnergyCurveSeries();
            UpdateNextGenCurveSeries();
            UpdatePinchCurveSeries();
        }


        /// <summary>
        /// Redraws the speed chart on any change to its data and resets both axes to automatic
        /// range so new points fit. This handler has no _deleting check.
        /// </summary>
        private void CurrentEZEnergySpeedGraphData_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            ezEnergySpeedChart.UpdateData();
            ((XYDiagram2D)ezEnergySpeedChart.Diagram).ActualAxisX.ActualVisualRange.SetAuto();
            ((XYDiagram2D)ezEnergySpeedChart.Diagram).ActualAxisY.ActualVisualRange.SetAuto();
        }

        private void CurrentEZEnergyForceGraphData_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            ezEnergyForceChart.UpdateData();
            UpdateEnergyChartLines();
            ((XYDiagram2D)ezEnergyForceChart.Diagram).ActualAxisX.ActualVisualRange.SetAuto();
            ((XYDiagram2D)ezEnergyForceChart.Diagram).ActualAxisY.ActualVisualRange.SetAuto();
        }

        /// <summary>
        /// Skipped while a delete is running. Otherwise the first location with IsActive set gets
        /// its lowest closed value recomputed, then its speed and energy gaps. If no location is
        /// active, only the chart redraws.
        /// </summary>
        private void CurrentEZSpeedGraphData_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            if(_deleting) return;
            var curLoc = mainViewModel.LocationViewModel.Locations.FirstOrDefault(x => x.IsActive);
            if(curLoc != null) {
                curLoc.UpdateLowestClosed();
                curLoc.UpdateSpeedGapValue();
                curLoc.UpdateEnergyGapValue();
            }
            ezSpeedChart.UpdateData();
            UpdateSpeedChartLines();
            ((XYDiagram2D)ezSpeedChart.Diagram).ActualAxisX.ActualVisualRange.SetAuto();
            ((XYDiagram2D)ezSpeedChart.Diagram).ActualAxisY.ActualVisualRange.SetAuto();
        }

        /// <summary>
        /// Same as the speed handler, but only the energy gap is recomputed, and the energy chart
        /// is the one redrawn.
        /// </summary>
        private void CurrentEnergyGraphData_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            if(_deleting) return;
            var curLoc = mainViewModel.LocationViewModel.Locations.FirstOrDefault(x => x.IsActive);
            if(curLoc != null) {
                curLoc.UpdateLowestClosed();
                curLoc.UpdateEnergyGapValue();
            }
            ezenergyEnergyChart.UpdateData();
            UpdateEnergyChartLines();
            ((XYDiagram2D)ezenergyEnergyChart.Diagram).ActualAxisX.ActualVisualRange.SetAuto();
            ((XYDiagram2D)ezenergyEnergyChart.Diagram).ActualAxisY.ActualVisualRange.SetAuto();
        }

        /// <summary>
        /// Pinch data changes redraw only the pinch chart and its lines; no location values are
        /// recomputed.
        /// </summary>
        private void CurrentEZPinchForceGraphData_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            if(_deleting) return;
            ezpinchPinchChart.UpdateData();
            UpdatePinchChartLines();
            ((XYDiagram2D)ezpinchPinchChart.Diagram).ActualAxisX.ActualVisualRange.SetAuto();
            ((XYDiagram2D)ezpinchPinchChart.Diagram).ActualAxisY.ActualVisualRange.SetAuto();
        }

        #endregion

        #region Graphing/Measurement Grid Event Handlers

        // Executed when the measurement grid delete button is pressed
        private async void ExecutedDeleteMeasurementCommand(object sender, ExecutedRoutedEventArgs e) {
            // This try covers only enqueueing the alert. The work inside the callback has its own
            // try, because it runs later, when the user answers.
            try {

                // Deletion happens only if the user answers Yes. Any other answer leaves the
                // window and the progress panel untouched.
                AlertQueue.Enqueue(new AlertInfo {
                    Title = "Attention",
                    Caption = "Are you sure you want to delete this measurement?",
                    ButtonOptions = MessageBoxButton.YesNo,
                    CallBack = async result => {
                        if (result == MessageBoxResult.Yes) {
                            progressControl.Visibility = Visibility.Visible;
                            progressTextblock.Text = "Deleting... Please Wait";
                            // The whole window is disabled while deleting, so no second delete or
                            // unit change can start mid-operation.
                            this.IsEnabled = false;
                            try {
                                // Maps the first selected row handle to a list index. If no row is
                                // selected, indexing the empty array throws
                                // IndexOutOfRangeException, which is reported below as "already
                                // deleted".
                                var index = measurementGrid.GetListIndexByRowHandle(measurementGrid.GetSelectedRowHandles()[0]);
                                // deletion messes with other events firing that causes things to break
                                _deleting = true;
                                // While _deleting is true, the speed, energy and pinch collection
                                // handlers return early. If they ran against a half-removed
                                // measurement, they would recompute gap values mid-delete. The
                                // flag is cleared before the recompute below, and again in the
                                // finally block so a failed delete does not leave it set.
                                await mainViewModel.DeleteMeasurement(index);
                                _deleting = false;
                                // Only locations with IsViewed set are recomputed, using the same
                                // zero, lowest-closed, energy-gap, speed-gap order as the speed
                                // unit handler.
                                foreach (var l in mainViewModel.LocationViewModel.Locations.Where(x => x.IsViewed)) {
                                    l.ZeroOutBoundProperties();
                                    l.UpdateLowestClosed();
                                    l.UpdateEnergyGapValue();
                                    l.UpdateSpeedGapValue();
                                }

                                // Grids refresh before the charts, so both views reflect the
                                // removal before graphs are shown or hidden from the remaining
                                // measurements.
                                locationsGrid.RefreshData();
                                measurementGrid.RefreshData();
                                ezSpeedChart.UpdateData();
                                ezenergyEnergyChart.UpdateData();
                                UpdateEnergyChartLines();
                                UpdateSpeedChartLines();

                                UpdateSpeedCharts();

                                HideorShowGraphFromMeasurements();
                                ShowWantedColumns();
                                SetStatusText(PositiveColor, "Measurement deleted");

                            } catch (System.IndexOutOfRangeException) {
                                // Status is set through the dispatcher, so it lands on the UI
                                // thread even when the awaited delete resumed elsewhere.
                                Application.Current.Dispatcher.Invoke(() => SetStatusText(WarningColor, "Measurement has already been deleted"));
                            } catch (Exception) {
                                Application.Current.Dispatcher.Invoke(() => SetStatusText(ErrorColor, "Failed To Delete Measurement"));
                            } finally {
                                _deleting = false;
                            }
                            // Runs after success and after either catch, so a failed delete still
                            // re-enables the window and hides the progress panel.
                            progressControl.Visibility = Visibility.Collapsed;
                            this.IsEnabled = true;
                            canDelete = true;
                        }
                    }
                });
            } catch {
                Application.Current.Dispatcher.Invoke(() => SetStatusText(ErrorColor, "Failed To Delete Measurement"));
            }
        }

        // executed when a checkbox is clicked in the measurement grid, handles checking the true Energy and Force
        private async void measurementTableView_CellValueChanging(object sender, CellValueChangedEventArgs e) {
            // ShowCurve works as a single choice: at most one filtered measurement shows its
            // curves at a time.
            if (e.Column.FieldName == "ShowCurve") {

                // get the measurement, set showCurve to false for all others, then set for this one
                var index = measurementGrid.GetListIndexByRowHandle(measurementGrid.GetSelectedRowHandles()[0]);
                // The grid's list index is used directly into FilteredMeasurements, so the grid's
                // rows must match that collection's order.
                var cm = mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements[index];

                measurementGrid.ShowLoadingPanel = true;
                measurementGrid.IsEnabled = false;
                // Clears ShowCurve on every other measurement by Id before setting it on this one.
                mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Where(m => m.Id != cm.Id).ForEach(m => m.ShowCurve = false);
                cm.ShowCurve = true;

                // Curves are graphed only when the box is being checked and the measurement has
                // curve data. Otherwise Guid.Empty is passed so that no curves show.
                if ((bool)e.Value && cm.HasCurveData) {
                    // The ContinueWith callback may run off the UI thread, so UpdateCharts is
                    // marshalled through the dispatcher.
                    await mainViewModel.CompleteMeasurementsViewModel.GraphCurvesAsync(cm.Id).ContinueWith(t => {
                        Application.Current.Dispatcher.Invoke(() => {
                            // Update all the curves
                            UpdateCharts();

                        });
                    });
                } else {
                    await mainViewModel.CompleteMeasurementsViewModel.GraphCurvesAsync(Guid.Empty).ContinueWith(t => {
                        Application.Current.Dispatcher.Invoke(() => {
                            // Make no curves visible
                            UpdateCharts();
                        });
                    });
                }


                // Runs after the await, once the graphing task and its chart update have finished.
                UpdateAllCurveSeries();

                measurementGrid.IsEnabled = true;
                measurementGrid.ShowLoadingPanel = false;
                // Commits the checkbox editor's value to the grid before graph visibility is
                // recalculated.
                measurementTableView.PostEditor();
                // hide certain graphs
                HideorShowGraphFromMeasurements();
            }
            // Clicking the IsSelected cell flips the measurement's flag: true becomes false, and
            // anything else becomes true.
            if (e.Column.FieldName == "IsSelected") {
                var index = measurementGrid.GetListIndexByRowHandle(measurementGrid.GetSelectedRowHandles()[0]);

                if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements[index].IsSelected == true) {
                    mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements[index].IsSelected = false;
                } else {
                    mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements[index].IsSelected = true;
                }


            }
        }
        #endregion

        #region gui status messages

        // Event Handlers
        public void UpdateStatus(object sender, System.EventArgs e) {
            // Resets the active-door panel to its unassigned texts. The image is chosen from the
            // location text just set.
            ActiveDoorVehicle.Text = "Unassigned Vehicle";
            ActiveDoorLocation.Text = "Unassigned Door";
            ActiveDoorImage.Source = FindRightImage(ActiveDoorLocation.Text);
        }

        public void NotifyUserAddedVinTwice(object sender, System.EventArgs e) {
            DXMessageBox.Show("You added the same vin twice, previous vehicle selected", "Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        public void DownloadDataDoneStatus(object sender, System.EventArgs e) {
            SetStatusText(PositiveColor, "Data successfully downloaded");
        }
        public void UpdateDBSaveStatus(object sender, System.EventArgs e) {
            SetStatusText(PositiveColor, "Saving Database");
        }


        #endregion

        #region graphs

        /// <summary>
        /// Each point's ConvertedValue is derived from its RawValue and its Radius. When Radius is
        /// null, DEFAULT_RADIUS_OF_CURVATURE is used. The converted data is then rebound to the
        /// chart and redrawn.
        /// </summary>
        public async void UpdateSpeedCharts() {

            var chartData = this.mainViewModel.CompleteMeasurementsViewModel.CurrentEZEnergySpeedGraphData;
            foreach(var measItem in chartData) {
                measItem.ConvertedValue = UnitConverters.ConvertEZEnergySpeedUnits(measItem.RawValue, measItem.Radius ?? Constants.DEFAULT_RADIUS_OF_CURVATURE);
            }
            ezEnergySpeedChart.DataSource = chartData;
            ezEnergySpeedChart.UpdateData();
        }
        #endregion

        #endregion
    }
}
