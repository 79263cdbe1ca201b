/*
 * Sets up the pressure, speed and energy charts of the main window, and reacts to the toolbar
 * controls that change them. SetPressureSeriesNames binds up to four pressure series to distinct
 * devices, each filtered by device name. The axis combo boxes switch the argument field of every
 * series in a chart. The checkboxes toggle tolerance lines or re-filter graph data, and each
 * choice is written back to App.SessionSettings. The two Update…ChartLines methods snapshot the
 * locations list under a lock, find the viewed location, and place the lowest-closed,
 * highest-not-closed and gap markers from the current graph data, or hide them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Garsator.Charts;
using DevExpress.Garsator.Ribbon;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using MoreLinq;


namespace Audit
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : DXRibbonWindow
    {
        /// <summary>
        /// Maps the pressure devices of a complete measurement onto the chart's first four series
        /// and the four peak/vacuum constant lines, matched by index. Series beyond the number of
        /// distinct devices are hidden and left with no filter. For example, with two distinct
        /// devices, series 0 and 1 are shown and series 2 and 3 are hidden.
        /// </summary>
        public void SetPressureSeriesNames(CompleteMeasurement cm)
        {
            List<EZSimpleDevice> devices = new List<EZSimpleDevice>();
            foreach (Measurement m in cm.Measurements)
            {
                // Only pressure-type measurements with a device attached count; any other
                // measurement, or one with a null Device, is skipped.
                if (m.EZDevice_Type == DeviceType.EZPressure && m.Device != null)
                {
                    devices.Add(m.Device);
                }
            }

            // De-duplicates by serial number, so the same device reported by several measurements
            // takes one series slot. The first occurrence's name is used.
            List<EZSimpleDevice> unique = devices.DistinctBy(m => m.SerialNumber).ToList();
            // Both lists are indexed by the same i as the series, so slot i always describes
            // device unique[i].
            List<ConstantLine> peakLines = new List<ConstantLine>() { pressurePeak1Line, pressurePeak2Line, pressurePeak3Line, pressurePeak4Line };
            List<ConstantLine> vacuumLines = new List<ConstantLine>() { pressureVacuum1Line, pressureVacuum2Line, pressureVacuum3Line, pressureVacuum4Line };

            // The loop runs over exactly four slots whatever the device count. Any devices past
            // the fourth get no series.
            for (int i = 0; i < 4; ++i)
            {
                if (i < unique.Count())
                {
                    ezPressureChart.Diagram.Series[i].DisplayName = unique[i].Name;

                    ezPressureChart.Diagram.Series[i].DataFilters.Clear();
                    // The series shows only the rows whose DeviceName string equals this device's
                    // name. Two devices with different serial numbers but the same name would
                    // therefore show the same data.
                    ezPressureChart.Diagram.Series[i].DataFilters.Add(new DataFilter("DeviceName", "String", DataFilterCondition.Equal, unique[i].Name));

                    ezPressureChart.Diagram.Series[i].Visible = true;
                    ezPressureChart.Diagram.Series[i].ShowInLegend = true;

                    // The crosshair number format depends on the pressure unit: PSI uses an empty
                    // format spec, MBAR one decimal, and every other unit two decimals. The time
                    // argument always has two decimals and a "sec" suffix.
                    if(App.SessionSettings.PressureUnits == UnitsOfMeasurement.PSI)
                        ((LineSeries2D)ezPressureChart.Diagram.Series[i]).CrosshairLabelPattern = "{S}: Pressure = {V:} "
                        + Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits) + " - Time: {A:#.00} sec";
                    else if(App.SessionSettings.PressureUnits == UnitsOfMeasurement.MBAR)
                        ((LineSeries2D)ezPressureChart.Diagram.Series[i]).CrosshairLabelPattern = "{S}: Pressure = {V:#.0} "
                        + Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits) + " - Time: {A:#.00} sec";
                    else
                        ((LineSeries2D)ezPressureChart.Diagram.Series[i]).CrosshairLabelPattern = "{S}: Pressure = {V:#.00} "
                        + Utility.GetUnitAbbrevation(App.SessionSettings.PressureUnits) + " - Time: {A:#.00} sec";

                    peakLines[i].Title.Content = unique[i].Name + " Peak Pressure";
                    vacuumLines[i].Title.Content = unique[i].Name + " Vacuum Pressure";
                }
                else
                {
                    ezPressureChart.Diagram.Series[i].ShowInLegend = false;
                    ezPressureChart.Diagram.Series[i].Visible = false;

                    ezPressureChart.Diagram.Series[i].DataFilters.Clear();
                }
            }

            // Dispatcher.Invoke runs the layout update synchronously on the application's UI
            // thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                ezPressureChart.UpdateLayout();
            });
        }

        /// <summary>
        /// Index 0 plots each speed series against the vehicle id of its location, and any other
        /// index plots it against the location id. The choice is saved in session settings, and
        /// UpdateData re-reads the points with the new argument member.
        /// </summary>
        private void ezSpeedAxisOptionComboBox_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            if (ezSpeedAxisOptionComboBox.SelectedIndex == 0)
            {
                foreach (Series data in ezSpeedChart.Diagram.Series)
                {
                    data.ArgumentDataMember = "Location.Vehicle.Id";
                }
            }
            else
            {
                foreach (Series data in ezSpeedChart.Diagram.Series)
                {
                    data.ArgumentDataMember = "Location.Id";
                }
            }
            App.SessionSettings.EzSpeedAxisOption = ezSpeedAxisOptionComboBox.SelectedIndex;
            ezSpeedChart.UpdateData();
        }

        /// <summary>
        /// Same switch as the speed chart, applied to the energy-speed chart. Index 0 selects
        /// Location.Vehicle.Id and any other index selects Location.Id, and the result is stored in
        /// EZEnergySpeedAxisOption.
        /// </summary>
        private void ezEnergySpeedAxisOptionComboBox_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            if (ezEnergySpeedAxisOptionComboBox.SelectedIndex == 0)
            {
                foreach (Series data in ezEnergySpeedChart.Diagram.Series)
                {
                    data.ArgumentDataMember = "Location.Vehicle.Id";
                }
            }
            else
            {
                foreach (Series data in ezEnergySpeedChart.Diagram.Series)
                {
                    data.ArgumentDataMember = "Location.Id";
                }
            }
            App.SessionSettings.EZEnergySpeedAxisOption = ezEnergySpeedAxisOptionComboBox.SelectedIndex;
            ezEnergySpeedChart.UpdateData();
        }

        /// <summary>
        /// Same argument-member switch for the energy-force chart, persisted to
        /// EZEnergyForceAxisOption.
        /// </summary>
        private void ezEnergyForceAxisOptionComboBox_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            if (ezEnergyForceAxisOptionComboBox.SelectedIndex == 0)
            {
                foreach (Series data in ezEnergyForceChart.Diagram.Series)
                {
                    data.ArgumentDataMember = "Location.Vehicle.Id";
                }
            }
            else
            {
                foreach (Series data in ezEnergyForceChart.Diagram.Series)
                {
                    data.ArgumentDataMember = "Location.Id";
                }
            }
            App.SessionSettings.EZEnergyForceAxisOption = ezEnergyForceAxisOptionComboBox.SelectedIndex;
            ezEnergyForceChart.UpdateData();
        }

        /// <summary>
        /// Same argument-member switch for the energy chart, persisted to EzEnergyEnergyAxisOption.
        /// </summary>
        private void ezenergyEnergyAxisOptionComboBox_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            if (ezenergyEnergyAxisOptionComboBox.SelectedIndex == 0)
            {
                foreach (Series data in ezenergyEnergyChart.Diagram.Series)
                {
                    data.ArgumentDataMember = "Location.Vehicle.Id";
                }
            }
            else
            {
                foreach (Series data in ezenergyEnergyChart.Diagram.Series)
                {
                    data.ArgumentDataMember = "Location.Id";
                }
            }
            App.SessionSettings.EzEnergyEnergyAxisOption = ezenergyEnergyAxisOptionComboBox.SelectedIndex;
            ezenergyEnergyChart.UpdateData();
        }

        /// <summary>
        /// Shows the four energy tolerance and warning lines and records the choice.
        /// UpdateEnergyChartLines reads this setting again and hides these lines while the energy
        /// unit is MetersAngle.
        /// </summary>
        private void showEnergyToleranceLinesCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            upperToleranceEnergyLine.Visible = true;
            upperWarningEnergyLine.Visible = true;
            lowerTolerenceEnergyLine.Visible = true;
            lowerWarningEnergyLine.Visible = true;
            App.SessionSettings.ShowEzenergyToleranceLines = true;
        }

        /// <summary>
        /// A checked box passes true and an unchecked box passes false to the matching Filter…Graph
        /// method.
        /// </summary>
        private void showEnergyActiveMeasurementsCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            FilterEnergyGraph(true);
        }

        private void showEnergyActiveMeasurementsCheckbox_Unchecked(object sender, RoutedEventArgs e)
        {
            FilterEnergyGraph(false);
        }

        private void showEnergySpeedActiveMeasurementsCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            FilterEnergySpeedGraph(true);
        }

        private void showEnergySpeedActiveMeasurementsCheckbox_unchecked(object sender, RoutedEventArgs e)
        {
            FilterEnergySpeedGraph(false);
        }

        private void showEnergyForceActiveMeasurementsCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            FilterEnergyForceGraph(true);
        }

        private void showEnergyForceActiveMeasurementsCheckbox_unchecked(object sender, RoutedEventArgs e)
        {
            FilterEnergyForceGraph(false);
        }

        /// <summary>
        /// Hides the four energy tolerance and warning lines and stores false, so later calls to
        /// UpdateEnergyChartLines keep them hidden.
        /// </summary>
        private void showEnergyToleranceLinesCheckbox_Unchecked(object sender, RoutedEventArgs e)
        {
            upperToleranceEnergyLine.Visible = false;
            upperWarningEnergyLine.Visible = false;
            lowerTolerenceEnergyLine.Visible = false;
            lowerWarningEnergyLine.Visible = false;
            App.SessionSettings.ShowEzenergyToleranceLines = false;
        }

        /// <summary>
        /// Shows the four speed tolerance and warning lines and stores the choice in
        /// ShowEzspeedToleranceLines.
        /// </summary>
        private void showToleranceLinesCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            upperToleranceSpeedLine.Visible = true;
            upperWarningSpeedLine.Visible = true;
            lowerToleranceSpeedLine.Visible = true;
            lowerWarningSpeedLine.Visible = true;
            App.SessionSettings.ShowEzspeedToleranceLines = true;
        }

        /// <summary>
        /// Hides the four speed tolerance and warning lines and stores false.
        /// </summary>
        private void showToleranceLinesCheckbox_Unchecked(object sender, RoutedEventArgs e)
        {
            upperToleranceSpeedLine.Visible = false;
            upperWarningSpeedLine.Visible = false;
            lowerToleranceSpeedLine.Visible = false;
            lowerWarningSpeedLine.Visible = false;
            App.SessionSettings.ShowEzspeedToleranceLines = false;
        }
        /// <summary>
        /// Places the gap markers for the viewed location using speed measurements from
        /// CurrentEZSpeedGraphData. The markers are a line at the lowest closed speed, a line at
        /// the highest speed not closed or assumed closed, a strip between them, and a midpoint
        /// line whose title reports the gap against ActualEzSpeedGapTolerance. Any failed
        /// precondition hides all four. As async void it returns to its caller at the first await,
        /// and the rest runs afterwards.
        /// </summary>
        private async void UpdateSpeedChartLines()
        {
            List<Location> locList = null;

            try
            {
                // The locations list is copied on a thread-pool thread while holding a lock on the
                // collection itself. Later work then reads a snapshot rather than the live
                // collection.
                await Task.Run(() =>
                {
                    lock (mainViewModel.CompleteMeasurementsViewModel.LocationsViewModel.Locations)
                    {
                        locList = mainViewModel.CompleteMeasurementsViewModel.LocationsViewModel.Locations.ToList();
                    }
                });
            }
            catch { }

            // Markers need a non-empty snapshot with at least one viewed location, a positive gap
            // tolerance, and gap mode not disabled. A tolerance of zero or less hides them.
            if (locList != null && locList.Count() > 0 && locList.Any(l => l.IsViewed) && App.SessionSettings.ActualEzSpeedGapTolerance > 0 && !App.SessionSettings.EzSpeedGapModeDisabled)
            {
                // When several locations are flagged as viewed, the first in list order is used.
                var activeLocation = locList.First(l => l.IsViewed);

                var lowestClosedMeasurement = mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData.FirstOrDefault(m 
                    => m.IsLowestClosed && m.Location.Id == activeLocation.Id && m.Type == MeasurementType.Speed);

                // Both sides of the gap must exist for this location: a measurement flagged
                // lowest-closed and at least one speed measurement neither closed nor assumed
                // closed.
                if (lowestClosedMeasurement != null &&
                    mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData.FirstOrDefault(m =>
                        m.IsClosed == false && m.IsAssumedClosed == false && m.Location.Id == activeLocation.Id && m.Type == MeasurementType.Speed) != null)
                {
                    double lowestClosedSpeed = lowestClosedMeasurement.ConvertedRawValue;
                    // The highest not-closed measurement is chosen by RawValue, but the value
                    // plotted is its ConvertedRawValue. The lowest-closed measurement is excluded
                    // from this set.
                    double highestNotSpeed = mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData.Where(m
                        => m.IsClosed == false && m.IsAssumedClosed == false && m.IsLowestClosed == false && m.Location.Id == activeLocation.Id && m.Type == MeasurementType.Speed).MaxBy(m => m.RawValue).ConvertedRawValue;

                    string abbrev = Utility.GetUnitAbbrevation(App.SessionSettings.SpeedUnits);
                    // Worked example: lowest closed 12, highest not closed 9, so gap is 3. With
                    // tolerance 5, the gap is below tolerance and the title reads 3 with 2 within
                    // tolerance. With tolerance 2, it reads 3 with 1 out of tolerance.
                    double gap = lowestClosedSpeed - highestNotSpeed;

                    string gapTitle = string.Empty;
                    if (gap < App.SessionSettings.ActualEzSpeedGapTolerance)
                    {
                        // MPH values are formatted with no decimals (n0), and every other speed
                        // unit with three decimals (n3). The same rule applies to the line titles
                        // below.
                        if (App.SessionSettings.SpeedUnits == UnitsOfMeasurement.MPH)
                            gapTitle = "Current Gap: " + string.Format("{0:n0} {1}", gap, abbrev)
                                + "(" + string.Format("{0:n0} {1} ", (App.SessionSettings.ActualEzSpeedGapTolerance - gap), abbrev + " within tolerance)");
                        else
                            gapTitle = "Current Gap: " + string.Format("{0:n3} {1}", gap, abbrev)
                                + "(" + string.Format("{0:n3} {1} ", (App.SessionSettings.ActualEzSpeedGapTolerance - gap), abbrev + " within tolerance)");
                    }
                    else
                    {
                        if (App.SessionSettings.SpeedUnits == UnitsOfMeasurement.MPH)
                            gapTitle = "Current Gap: " + string.Format("{0:n0} {1}", gap, abbrev + " ("
                                + string.Format("{0:n0} {1} ", (gap - App.SessionSettings.ActualEzSpeedGapTolerance), abbrev) + " out of tolerance)");
                        else
                            gapTitle = "Current Gap: " + string.Format("{0:n3} {1}", gap, abbrev + " ("
                                + string.Format("{0:n3} {1} ", (gap - App.SessionSettings.ActualEzSpeedGapTolerance), abbrev) + " out of tolerance)");
                    }

                    ezEnergylowestClosedLine.Value = lowestClosedSpeed;
                    ezEnergyHighestNotClosedLine.Value = highestNotSpeed;

                    if (App.SessionSettings.SpeedUnits == UnitsOfMeasurement.MPH)
                    {
                        ezEnergylowestClosedLine.Title.Content = "Lowest Closed: " + string.Format("{0:n0} {1}", lowestClosedSpeed, abbrev);
                        ezEnergyHighestNotClosedLine.Title.Content = "Highest Not Closed: " + string.Format("{0:n0} {1}", highestNotSpeed, abbrev);
                    }
                    else
                    {
                        ezEnergylowestClosedLine.Title.Content = "Lowest Closed: " + string.Format("{0:n3} {1}", lowestClosedSpeed, abbrev);
                        ezEnergyHighestNotClosedLine.Title.Content = "Highest Not Closed: " + string.Format("{0:n3} {1}", highestNotSpeed, abbrev);
                    }

                    // The strip spans from the not-closed value up to the closed value, which
                    // covers the gap region between the two lines.
                    ezEnergyGapToleranceStrip.MinLimit = highestNotSpeed;
                    ezEnergyGapToleranceStrip.MaxLimit = lowestClosedSpeed;

                    // The gap line sits halfway across the strip. With 9 and 12, it is placed at 9
                    // + 3/2 = 10.5.
                    ezEnergyCurrentGapLine.Value = highestNotSpeed + gap / 2;
                    ezEnergyCurrentGapLine.Title.Content = gapTitle;
                    ezEnergyGapToleranceStrip.Visible = true;
                    ezEnergyCurrentGapLine.Visible = true;
                    ezEnergylowestClosedLine.Visible = true;
                    ezEnergyHighestNotClosedLine.Visible = true;
                }
                else
                {
                    ezEnergyGapToleranceStrip.Visible = false;
                    ezEnergyCurrentGapLine.Visible = false;
                    ezEnergylowestClosedLine.Visible = false;
                    ezEnergyHighestNotClosedLine.Visible = false;
                }
            }
            else
            {
                ezEnergyGapToleranceStrip.Visible = false;
                ezEnergyCurrentGapLine.Visible = false;
                ezEnergylowestClosedLine.Visible = false;
                ezEnergyHighestNotClosedLine.Visible = false;
            }
        }

        /// <summary>
        /// Energy counterpart of UpdateSpeedChartLines. It works from CurrentEnergyGraphData with
        /// Energy-type measurements, compares the gap against EzEnergyGtBase, and always formats
        /// values in J with two decimals. After the gap markers it also sets the max-angle and
        /// tolerance-line visibility according to the energy unit.
        /// </summary>
        private async void UpdateEnergyChartLines()
        {
            List<Location> locList = null;

            try
            {
                // Same locked snapshot of the locations list as the speed version. A thrown
                // exception is swallowed and leaves locList null.
                await Task.Run(() =>
                {
                    lock (mainViewModel.CompleteMeasurementsViewModel.LocationsViewModel.Locations)
                    {
                        locList = mainViewModel.CompleteMeasurementsViewModel.LocationsViewModel.Locations.ToList();
                    }
                });
            }
            catch { }

            // Gap markers appear only when a location is viewed, EzEnergyGtBase is positive and
            // energy gap mode is not disabled.
            if (locList != null && locList.Count() > 0 && locList.Any(l => l.IsViewed) && App.SessionSettings.EzEnergyGtBase > 0 && !App.SessionSettings.EzEnergyGapModeDisabled)
            {
                var activeLocation = locList.First(l => l.IsViewed);

                var lowestClosedMeasurement = mainViewModel.CompleteMeasurementsViewModel.CurrentEnergyGraphData.FirstOrDefault(m
                    => m.IsLowestClosed && m.Location.Id == activeLocation.Id && m.Type == MeasurementType.Energy);

                if (lowestClosedMeasurement != null && mainViewModel.CompleteMeasurementsViewModel.CurrentEnergyGraphData.FirstOrDefault(m =>
                    m.IsClosed == false && m.IsAssumedClosed == false && m.Location.Id == activeLocation.Id && m.Type == MeasurementType.Energy) != null)
                {
                    double lowestClosedEnergy = lowestClosedMeasurement.ConvertedRawValue;
                    // Ranked by RawValue and plotted by ConvertedRawValue, excluding the
                    // lowest-closed measurement, as in the speed version.
                    double highestNotEnergy = mainViewModel.CompleteMeasurementsViewModel.CurrentEnergyGraphData.Where(m
                        => m.IsClosed == false && m.IsAssumedClosed == false && m.IsLowestClosed == false && m.Location.Id == activeLocation.Id && m.Type == MeasurementType.Energy).MaxBy(m => m.RawValue).ConvertedRawValue;

                    // Example: lowest closed 10.50 J, highest not closed 8.25 J, so the gap is
                    // 2.25 J. With EzEnergyGtBase 3, the title reads 2.25 J with 0.75 J within
                    // tolerance, and the midpoint line sits at 9.375.
                    double gap = lowestClosedEnergy - highestNotEnergy;

                    string gapTitle = string.Empty;
                    if (gap < App.SessionSettings.EzEnergyGtBase)
                    {
                        gapTitle = "Current Gap: " + string.Format("{0:n2} {1}", gap, "J")
                            + "(" + string.Format("{0:n2} {1} ", (App.SessionSettings.EzEnergyGtBase - gap), "J within tolerance)");
                    }
                    else
                    {
                        gapTitle = "Current Gap: " + string.Format("{0:n2} {1}", gap, "J (" + string.Format("{0:n2} {1} ",
                            (gap - App.SessionSettings.EzEnergyGtBase), "J") + " out of tolerance)");
                    }

                    energyLowestClosedLine.Value = lowestClosedEnergy;
                    energyLowestClosedLine.Title.Content = "Lowest Closed: " + string.Format("{0:n2} {1}", lowestClosedEnergy, "J");
                    energyHighestNotClosedLine.Value = highestNotEnergy;
                    energyHighestNotClosedLine.Title.Content = "Highest Not Closed: " + string.Format("{0:n2} {1}", highestNotEnergy, "J");

                    // The strip runs from the highest not-closed energy up to the lowest closed
                    // energy.
                    energyGapToleranceStrip.MinLimit = highestNotEnergy;
                    energyGapToleranceStrip.MaxLimit = lowestClosedEnergy;

                    energyCurrentGapLine.Value = highestNotEnergy + gap / 2;
                    energyCurrentGapLine.Title.Content = gapTitle;
                    energyGapToleranceStrip.Visible = true;
                    energyCurrentGapLine.Visible = true;
                    energyLowestClosedLine.Visible = true;
                    energyHighestNotClosedLine.Visible = true;
                }
                else
                {
                    energyGapToleranceStrip.Visible = false;
                    energyCurrentGapLine.Visible = false;
                    energyLowestClosedLine.Visible = false;
                    energyHighestNotClosedLine.Visible = false;
                }
            }
            else
            {
                energyGapToleranceStrip.Visible = false;
                energyCurrentGapLine.Visible = false;
                energyLowestClosedLine.Visible = false;
                energyHighestNotClosedLine.Visible = false;
            }

            // This runs on every call, whatever the outcome above. In MetersAngle units only the
            // max-angle line at EzEnergyMaBase is shown. Otherwise the four tolerance and warning
            // lines follow ShowEzenergyToleranceLines.
            if (App.SessionSettings.EnergyUnits == UnitsOfMeasurement.MetersAngle)
            {
                // The max-angle line is placed at the configured EzEnergyMaBase value.
                maxAngleEnergyLine.Visible = true;
                maxAngleEnergyLine.Value = App.SessionSettings.EzEnergyMaBase;
                upperToleranceEnergyLine.Visible = false;
                upperWarningEnergyLine.Visible = false;
                lowerWarningEnergyLine.Visible = false;
                lowerTolerenceEnergyLine.Visible = false;
            }
            else
            {
                maxAngleEnergyLine.Visible = false;
                // All four lines follow the single stored checkbox state.
                upperToleranceEnergyLine.Visible = App.SessionSettings.ShowEzenergyToleranceLines;
                upperWarningEnergyLine.Visible = App.SessionSettings.ShowEzenergyToleranceLines;
                lowerWarningEnergyLine.Visible = App.SessionSettings.ShowEzenergyToleranceLines;
                lowerTolerenceEnergyLine.Visible = App.SessionSettings.ShowEzenergyToleranceLines;
            }
        }

        private void showActiveMeasurementsCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            FilterSpeedGraph(true);
        }

        private void showActiveMeasurementsCheckbox_Unchecked(object sender, RoutedEventArgs e)
        {
            FilterSpeedGraph(false);
        }

        /// <summary>
        /// Re-filters the speed graph data to active measurements only, or to all of them, then
        /// refreshes the chart, its gap markers and its data source. The collection-changed handler
        /// is detached during filtering and reattached afterwards.
        /// </summary>
        private void FilterSpeedGraph(bool active)
        {
            // Unsubscribes first, so collection changes made while filtering do not reach
            // CurrentEZSpeedGraphData_CollectionChanged. The handler is added back at the end.
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData.CollectionChanged -= CurrentEZSpeedGraphData_CollectionChanged;
            mainViewModel.CompleteMeasurementsViewModel.FilterSpeedGraphMeasurements(active);

            // Forces the axis selection to index 1, the Location.Id choice in the combo-box
            // handler above. The same index is stored as EzSpeedAxisOption below.
            ezSpeedAxisOptionComboBox.SelectedIndex = 1;
            ezSpeedChart.UpdateData();
            // This call is not awaited. Its marker placement finishes after the asynchronous
            // locations snapshot, possibly after this method has returned.
            UpdateSpeedChartLines();
            // The data source is reassigned to the view model's current collection after
            // filtering.
            ezSpeedChart.DataSource = mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData;
            mainViewModel.CompleteMeasurementsViewModel.CurrentEZSpeedGraphData.CollectionChanged += CurrentEZSpeedGraphData_CollectionChanged;

            // Stores the filter choice, along with the forced axis option of 1, in session
            // settings.
            App.SessionSettings.ShowActiveDoorOnlyInGraph = active;
            App.SessionSettings.EzSpeedAxisOption = 1;
        }
    }
}
