/*
 * Handles part of the main ribbon window's UI: status and message updates raised as event
 * handlers, chart rebinding for the selected measurement's curves, measurement deletion through a
 * confirmation queue, and measurement grid cell edits. Measurement data lives in
 * mainViewModel.CompleteMeasurementsViewModel. UpdateCharts reads its raw curve points, writes
 * converted GraphValue fields using the session's unit settings, and then binds the lists to the
 * chart series. Toggling a measurement's ShowCurve cell asks the view model to load curves and
 * then calls UpdateCharts on the dispatcher, so the graph lists are filled before the charts are
 * rebound. Deletion and curve loading disable parts of the UI while they run and re-enable them
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Audit.Converters;
using DevExpress.Garsator.Charts;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Ribbon;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using MoreLinq;

namespace Audit
{
    /// <summary>
    ///     Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : DXRibbonWindow
    {
        /// <summary>
        /// Resets the active-door panel to its placeholder vehicle and door text; the image is
        /// chosen by FindRightImage from the door text just set, so that text must be assigned
        /// first.
        /// </summary>
        public void UpdateStatus(object sender, EventArgs e)
        {
            ActiveDoorVehicle.Text = "Unassigned Vehicle";
            ActiveDoorLocation.Text = "Unassigned Door";
            ActiveDoorImage.Source = FindRightImage(ActiveDoorLocation.Text);
        }

        public void NotifyUserAddedVinTwice(object sender, EventArgs e)
        {
            DXMessageBox.Show("You added the same vin twice, previous vehicle selected", "Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        public void DownloadDataDoneStatus(object sender, EventArgs e)
        {
            SetStatusText(PositiveColor, "Data successfully downloaded");
        }

        public void UpdateDBSaveStatus(object sender, EventArgs e)
        {
            SetStatusText(PositiveColor, "Saving Database");
        }

        /// <summary>
        /// Rebinds every curve chart for the current measurement. Each point's GraphValue is
        /// recomputed from its RawValue with the session's energy force or speed units, so a units
        /// change is picked up on the next call. cmbcurvetime index 0 plots against time and any
        /// other index against angle; the pressure chart is filled in both cases. Being async void,
        /// callers cannot await it, and it returns to them at its first await.
        /// </summary>
        public async void UpdateCharts()
        {
            //force the curve line charts to detach their values.
            averagedForceSeries.DataSource = null;
            // Clearing all three data sources first makes the charts drop the old lists before the
            // same or new lists are bound again below.
            averageSpeedSeries.DataSource = null;
            ezPressureChart.DataSource = null;

            GC.WaitForFullGCComplete();
            Console.WriteLine("Updating charts");

            // Angle data is converted here regardless of the selected x-axis mode; points whose
            // Type is neither Speed nor Force keep their previous GraphValue.
            for (int i = 0; i < mainViewModel.CompleteMeasurementsViewModel.CurrentAngleGraphData.Count(); i++)
            {
                if (mainViewModel.CompleteMeasurementsViewModel.CurrentAngleGraphData[i].Type == CurveType.Speed)
                {
                    mainViewModel.CompleteMeasurementsViewModel.CurrentAngleGraphData[i].GraphValue = UnitConverters.ConvertSpeedUnits
                        (mainViewModel.CompleteMeasurementsViewModel.CurrentAngleGraphData[i].RawValue, App.SessionSettings.EnergySpeedUnits);
                }
                if (mainViewModel.CompleteMeasurementsViewModel.CurrentAngleGraphData[i].Type == CurveType.Force)
                {
                    mainViewModel.CompleteMeasurementsViewModel.CurrentAngleGraphData[i].GraphValue = UnitConverters.ConvertForceUnits
                        (mainViewModel.CompleteMeasurementsViewModel.CurrentAngleGraphData[i].RawValue, App.SessionSettings.EnergyForceUnits);
                }
            }

            if (cmbcurvetime.SelectedIndex == 0)
            {
                for (int i = 0; i < mainViewModel.CompleteMeasurementsViewModel.CurrentForceAndSpeedGraphData.Count(); i++)
                {
                    if (mainViewModel.CompleteMeasurementsViewModel.CurrentForceAndSpeedGraphData[i].Type == CurveType.Force)
                        mainViewModel.CompleteMeasurementsViewModel.CurrentForceAndSpeedGraphData[i].GraphValue = UnitConverters.ConvertForceUnits
                            (mainViewModel.CompleteMeasurementsViewModel.CurrentForceAndSpeedGraphData[i].RawValue, App.SessionSettings.EnergyForceUnits);
                    if (mainViewModel.CompleteMeasurementsViewModel.CurrentForceAndSpeedGraphData[i].Type == CurveType.Speed)
                        mainViewModel.CompleteMeasurementsViewModel.CurrentForceAndSpeedGraphData[i].GraphValue = UnitConverters.ConvertSpeedUnits
                            (mainViewModel.CompleteMeasurementsViewModel.CurrentForceAndSpeedGraphData[i].RawValue, App.SessionSettings.EnergySpeedUnits);
                }
                // Where is lazy, so each series enumerates its filtered points when the chart
                // reads them; both series draw from one list split by Type.
                energyForceSeries.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentForceAndSpeedGraphData.Where(m => m.Type == CurveType.Force);
                energySpeedSeries.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentForceAndSpeedGraphData.Where(m => m.Type == CurveType.Speed);

                for (int i = 0; i < mainViewModel.CompleteMeasurementsViewModel.CurrentForceAverageGraphData.Count(); i++)
                {
                    mainViewModel.CompleteMeasurementsViewModel.CurrentForceAverageGraphData[i].GraphValue = UnitConverters.ConvertForceUnits
                        (mainViewModel.CompleteMeasurementsViewModel.CurrentForceAverageGraphData[i].RawValue, App.SessionSettings.EnergyForceUnits);
                }
                averagedForceSeries.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentForceAverageGraphData;

                for (int i = 0; i < mainViewModel.CompleteMeasurementsViewModel.CurrentSpeedAverageGraphData.Count(); i++)
                {
                    mainViewModel.CompleteMeasurementsViewModel.CurrentSpeedAverageGraphData[i].GraphValue = UnitConverters.ConvertSpeedUnits
                        (mainViewModel.CompleteMeasurementsViewModel.CurrentSpeedAverageGraphData[i].RawValue, App.SessionSettings.EnergySpeedUnits);
                }
                averageSpeedSeries.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentSpeedAverageGraphData;
                // Axis title and crosshair pattern follow the mode; the pattern shows the argument
                // with two decimals, so 1.5 is shown as "1.50 s".
                bottomtitle.Content = "Time(sec)";
                crosshairEnergyCurve.Pattern = "{A:#.00} s";
            }
            else
            {
                for (int i = 0; i < mainViewModel.CompleteMeasurementsViewModel.CurrentAngleGraphData.Count(); i++)
                {
                    if (mainViewModel.CompleteMeasurementsViewModel.CurrentAngleGraphData[i].Type == CurveType.Speed)
                    {
                        mainViewModel.CompleteMeasurementsViewModel.CurrentAngleGraphData[i].GraphValue = UnitConverters.ConvertSpeedUnits
                            (mainViewModel.CompleteMeasurementsViewModel.CurrentAngleGraphData[i].RawValue, App.SessionSettings.EnergySpeedUnits);
                    }
                    if (mainViewModel.CompleteMeasurementsViewModel.CurrentAngleGraphData[i].Type == CurveType.Force)
                    {
                        mainViewModel.CompleteMeasurementsViewModel.CurrentAngleGraphData[i].GraphValue = UnitConverters.ConvertForceUnits
                            (mainViewModel.CompleteMeasurementsViewModel.CurrentAngleGraphData[i].RawValue, App.SessionSettings.EnergyForceUnits);
                    }
                }

                energySpeedSeries.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentAngleGraphData.Where(m => m.Type == CurveType.Speed);
                energyForceSeries.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentAngleGraphData.Where(m => m.Type == CurveType.Force);

                for (int i = 0; i < mainViewModel.CompleteMeasurementsViewModel.CurrentForceAngleAverageGraphData.Count(); i++)
                {
                    // Null entries are skipped rather than converted and stay in the bound list as
                    // they are.
                    if (mainViewModel.CompleteMeasurementsViewModel.CurrentForceAngleAverageGraphData[i] != null)
                    {
                        mainViewModel.CompleteMeasurementsViewModel.CurrentForceAngleAverageGraphData[i].GraphValue = UnitConverters.ConvertForceUnits
                        (mainViewModel.CompleteMeasurementsViewModel.CurrentForceAngleAverageGraphData[i].RawValue, App.SessionSettings.EnergyForceUnits);
                    }
                }
                averagedForceSeries.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentForceAngleAverageGraphData;

                for (int i = 0; i < mainViewModel.CompleteMeasurementsViewModel.CurrentSpeedAngleAverageGraphData.Count(); i++)
                {
                    mainViewModel.CompleteMeasurementsViewModel.CurrentSpeedAngleAverageGraphData[i].GraphValue = UnitConverters.ConvertSpeedUnits
                        (mainViewModel.CompleteMeasurementsViewModel.CurrentSpeedAngleAverageGraphData[i].RawValue, App.SessionSettings.EnergySpeedUnits);
                }
                averageSpeedSeries.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentSpeedAngleAverageGraphData;
                bottomtitle.Content = "Angle(deg)";
                crosshairEnergyCurve.Pattern = "{A:#.00} deg";
            }
            for (int i = 0; i < mainViewModel.CompleteMeasurementsViewModel.CurrentEZPressureGraphData.Count(); i++)
            {
                // Pressure points go through convert rather than the force or speed converters.
                mainViewModel.CompleteMeasurementsViewModel.CurrentEZPressureGraphData[i].GraphValue = convert(mainViewModel.CompleteMeasurementsViewModel.CurrentEZPressureGraphData[i].RawValue);
            }
            ezPressureChart.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentEZPressureGraphData;
            // Line values and the explicit chart refresh run only when there is pressure data; an
            // empty list is still bound, so the chart then shows no points.
            if (mainViewModel.CompleteMeasurementsViewModel.CurrentEZPressureGraphData.Count > 0)
            {
                UpdatePressureLineValues();

                ezPressureChart.UpdateData();
                ezPressureChart.UpdateLayout();
            }
            Console.WriteLine("updated charts");
            // Task.Run puts this call on a thread-pool thread; awaiting it means UpdateCharts
            // finishes only after that call completes.
            await Task.Run(() => HideorShowGraphFromMeasurements(true));
        }

        /// <summary>
        /// Refreshes the energy chart whenever its bound collection changes and redraws its lines.
        /// It then sets both axis visible ranges back to automatic, so the view fits the new data
        /// instead of keeping a previous zoom. The casts require the chart's diagram to be an
        /// XYDiagram2D.
        /// </summary>
        private void CurrentEnergyGraphData_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ezenergyEnergyChart.UpdateData();

            UpdateEnergyChartLines();

            ((Axis2D)((XYDiagram2D)ezenergyEnergyChart.Diagram).ActualAxisX).ActualVisualRange.SetAuto();
            ((Axis2D)((XYDiagram2D)ezenergyEnergyChart.Diagram).ActualAxisY).ActualVisualRange.SetAuto();
        }

        /// <summary>
        /// Asks for confirmation through AlertQueue and performs the delete in the callback. The
        /// outer try only covers queuing the alert; errors from the delete itself are handled
        /// inside the callback, which runs later, when the user answers.
        /// </summary>
        private async void ExecutedDeleteMeasurementCommand(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                AlertQueue.Enqueue(new AlertInfo()
                {
                    Title = "Attention",
                    Caption = "Are you sure you want to delete this measurement?",
                    ButtonOptions = MessageBoxButton.YesNo,
                    CallBack = async result =>
                    {
                        // Any answer but Yes leaves the measurement and the UI untouched; this
                        // return comes before the try, so the finally block below does not run and
                        // canDelete is not set on this path.
                        if (result != MessageBoxResult.Yes)
                            return;

                        progressControl.Visibility = Visibility.Visible;
                        progressTextblock.Text = "Deleting... Please Wait";
                        // Disabling the whole window blocks further edits and deletes until the
                        // finally block re-enables it.
                        this.IsEnabled = false;
                        try
                        {
                            // The list index is taken from the first selected row; with nothing
                            // selected, the empty handle array throws IndexOutOfRangeException,
                            // which is reported as already deleted.
                            var index = measurementGrid.GetListIndexByRowHandle(measurementGrid.GetSelectedRowHandles()[0]);
                            await mainViewModel.DeleteMeasurement(index);
                            // Chart lines and each location's lowest-closed values are recomputed
                            // because the removed measurement may have fed them; the Copy
                            // properties hold formatted text in the session's speed units.
                            UpdateEnergyChartLines();
                            UpdateSpeedChartLines();
                            foreach (var l in mainViewModel.LocationViewModel.Locations)
                            {
                                l.UpdateLowestClosed();
                                l.LowestClosedSpeedCopy = FormatLocationsMeasurements(l.LowestClosedSpeed, App.SessionSettings.SpeedUnits);
                                l.SpeedGapValueCopy = FormatLocationsMeasurements(l.SpeedGapValue, App.SessionSettings.SpeedUnits);
                                l.LowestClosedEnergyCopy = l.LowestClosedEnergy.ToString();
                            }
                            // Both grids are refreshed after the view-model changes so their rows
                            // reflect the deletion.
                            locationsGrid.RefreshData();
                            measurementGrid.RefreshData();
                            HideorShowGraphFromMeasurements(false);
                            SetStatusText(PositiveColor, "Measurement deleted");
                        }
                        catch (IndexOutOfRangeException)
                        {
                            // Dispatcher.Invoke keeps the status update on the UI thread.
                            Application.Current.Dispatcher.Invoke(() => SetStatusText(WarningColor, "Measurement has already been deleted"));
                        }
                        catch (Exception)
                        {
                            Application.Current.Dispatcher.Invoke(() => SetStatusText(ErrorColor, "Failed To Delete Measurement"));
                        }
                        finally
                        {
                            // Runs after success or any failure, restoring the UI and
                            // allowing the next delete.
                            progressControl.Visibility = Visibility.Collapsed;
                            this.IsEnabled = true;
                            canDelete = true;
                        }
                    }
                });
            }
            catch
            {
                Application.Current.Dispatcher.Invoke(() => SetStatusText(ErrorColor, "Failed To Delete Measurement"));
            }
        }

        /// <summary>
        /// Handles edits to two grid columns. For ShowCurve, the chosen row becomes the only one
        /// marked to show its curve, curve data is requested from the view model and the charts are
        /// rebuilt. For IsSelected, the row's flag is flipped.
        /// </summary>
        private async void measurementTableView_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            if (e.Column.FieldName == "ShowCurve")
            {
                // The index comes from the first selected row, so the edited cell is taken to be
                // on the selected row.
                var index = measurementGrid.GetListIndexByRowHandle(measurementGrid.GetSelectedRowHandles()[0]);
                var cm = mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements[index];
                SetPressureSeriesNames(cm);
                measurementGrid.ShowLoadingPanel = true;
                measurementGrid.IsEnabled = false;

                // only one measurement shows its curve at a time
                mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Where(m => m.Id != cm.Id).ForEach(m => m.ShowCurve = false);
                // cm is marked true before the check; e.Value and HasCurveData decide only which
                // id is sent to GraphCurvesAsync.
                cm.ShowCurve = true;

                if ((bool)e.Value && cm.HasCurveData)
                {
                    // ContinueWith runs after the load whatever its outcome and marshals
                    // UpdateCharts to the UI thread; Invoke returns once UpdateCharts reaches its
                    // own await.
                    await mainViewModel.CompleteMeasurementsViewModel.GraphCurvesAsync(cm.Id)
                        .ContinueWith(t => Application.Current.Dispatcher.Invoke(new Action(UpdateCharts)));
                }
                else
                {
                    // Guid.Empty is sent in place of the id when the box is being cleared or the
                    // measurement has no curve data.
                    await mainViewModel.CompleteMeasurementsViewModel.GraphCurvesAsync(Guid.Empty)
                        .ContinueWith(t => Application.Current.Dispatcher.Invoke(new Action(UpdateCharts)));
                }

                measurementGrid.IsEnabled = true;
                measurementGrid.ShowLoadingPanel = false;
                // PostEditor commits the cell's pending editor value to the row.
                measurementTableView.PostEditor();
                HideorShowGraphFromMeasurements(false);
            }
            if (e.Column.FieldName == "IsSelected")
            {
                var index = measurementGrid.GetListIndexByRowHandle(measurementGrid.GetSelectedRowHandles()[0]);
                // The flag is flipped by hand while the cell is still changing, so IsSelected
                // toggles on each edit whatever value the editor holds.
                if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements[index].IsSelected)
                {
                    mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements[index].IsSelected = false;
                }
                else
                {
                    mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements[index].IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Hides every measurement grid column outside the protected list, keeping colDelete as
        /// well, then rebuilds columns with PopulateMeasurementColumns. After that await it polls
        /// the populating flag once a second, so the method ends only after the flag is false.
        /// </summary>
        private async void ShowWantedColumns()
        {
            // Columns are matched by FieldName; any column whose field is not listed here is
            // hidden, even if it was visible before.
            var protectedCols = new List<string>()
            {
                "TimeStamp",
                "Date",
                "Vehicle",
                "Location",
                "Vin",
                "Description",
                "IsSelected",
                "ClosedStatus",
                "HasCurveData",
                "ShowCurve"
            };

            // hide all but not protectedCols
            measurementGrid.Columns.Where(c => !protectedCols.Contains(c.FieldName) && c.Name != "colDelete").ForEach(c => c.Visible = false);

            await PopulateMeasurementColumns();
            while(populating)
                await Task.Delay(1000);
        }
    }
}
