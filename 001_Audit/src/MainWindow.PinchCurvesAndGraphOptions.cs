/*
 * Rebuilds the pinch force chart and handles the graph option controls of the main window.
 * UpdatePinchCurveSeries reads the pinch curve lists and measurements from
 * mainViewModel.CompleteMeasurementsViewModel. It clears the chart and adds up to eight filtered
 * line series for each distinct pinch curve. UpdateAllCurveSeries refreshes the pressure, energy,
 * next-gen and pinch charts in turn. The axis handlers switch chart arguments between vehicle and
 * location ids and store the choice in App.SessionSettings. The checkbox handlers either set
 * tolerance-line flags in the session settings or forward the checked state to the Filter*Graph
 * methods.
 */
using DevExpress.Garsator.Charts;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MoreLinq;
using System.Linq;
using System.Windows;
using Audit.Data.ViewModels;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using System.ComponentModel;
using Application = System.Windows.Application;
using System.Windows.Controls;


namespace Audit
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Rebuilds the whole series collection of ezPinchForceChart from the view model's current
        /// pinch data, so it is safe to call again after that data changes.
        /// </summary>
        public void UpdatePinchCurveSeries()
        {
            ObservableCollection<CompleteMeasurement> Measurements = mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements;
            // These four lists are bound directly as chart data sources below, and the series pick
            // their rows by filters rather than by copying them.
            List<CurveData> CurrentEZPinchAllCurves = mainViewModel.CompleteMeasurementsViewModel.CurrentEZPinchGraphData;
            List<CurveData> CurrentEZPinchAverageCurves = mainViewModel.CompleteMeasurementsViewModel.CurrentEZPinchAverageGraphData;
            List<CurveData> CurrentEZPinchMagnitudeCurves = mainViewModel.CompleteMeasurementsViewModel.CurrentEZPinchMagnitudeGraphData;
            List<CurveData> CurrentEZPinchMagnitudeAverageCurves = mainViewModel.CompleteMeasurementsViewModel.CurrentEZPinchMagnitudeAverageGraphData;
            // Keeps one entry for each pair of measurement id and device name whose device name
            // contains "Pinch". DistinctBy keeps the first entry of each pair, and that entry only
            // supplies the device name and measurement id for the filters and title.
            List<CurveData> AllPinchCurves = (from d in CurrentEZPinchAllCurves.DistinctBy(d => d.CompleteMeasurementId.ToString() + d.DeviceName) where d.DeviceName.Contains("Pinch") select d).ToList();

            bool showMeasurement = cmbcurvetime.SelectedIndex != 0;
            // Device names go into titles only when more than one pinch device is present, for
            // example "Pinch L" and "Pinch R".
            bool showTool = AllPinchCurves.DistinctBy(d => d.DeviceName).Count() > 1;
            // Timestamps go into titles when some device appears in more than one measurement. For
            // example, curves for devices A, A and B give 2 distinct names against 3 entries, so
            // timestamps are shown. A and B alone give 2 against 2, so they are not.
            bool showIdentifier = AllPinchCurves.DistinctBy(d => d.DeviceName).Count() != AllPinchCurves.Count;

            DevExpress.Garsator.Charts.SeriesCollection datacollection = ezPinchForceChart.Diagram.Series;

            // Old series are removed first, so repeated calls replace the chart content instead of
            // stacking duplicate series.
            datacollection.Clear();
            foreach (CurveData pinch in AllPinchCurves)
            {
                // An empty device or timestamp part leaves the title blank instead of printing a
                // stray name.
                string CurveDevice = showTool ? pinch.DeviceName ?? string.Empty : string.Empty;
                // A measurement id with no match in Measurements, or a match with a null
                // TimeStamp, gives an empty timestamp part.
                string timeStamp = showIdentifier ? Measurements.FirstOrDefault(c => c.Id == pinch.CompleteMeasurementId)?.TimeStamp ?? string.Empty : string.Empty;
                string title = CurveDevice + " " + timeStamp;
                // Turns the prefix into "Device Time - " or, with only one part set, "Device - ".
                // When neither part is set, the lone joining space is whitespace, so the prefix
                // becomes empty and names start with "Force".
                title = string.IsNullOrWhiteSpace(title) ? string.Empty : title.Trim() + " - ";
                List<LineSeries2D> curveSeries = new List<LineSeries2D>();

                // Each series is created only if its source list holds that curve type for any
                // device or measurement, not just for the current pinch. The DataFilters then
                // choose the matching rows.
                if (CurrentEZPinchAllCurves.Any(d => d.Type == CurveType.EZPulseForceX))
                    curveSeries.Add(new LineSeries2D()
                    {
                        DisplayName = title + "Force - X",
                        ArgumentScaleType = ScaleType.Numerical,
                        ArgumentDataMember = "Time",
                        ValueDataMember = "GraphValue",
                        MarkerSize = 5,
                        Visible = true,
                        DataSource = CurrentEZPinchAllCurves,
                        DataFilters = { new DataFilter("Type", "CurveType", DataFilterCondition.Equal, CurveType.EZPulseForceX) }
                    });

                if (CurrentEZPinchAllCurves.Any(d => d.Type == CurveType.EZPulseForceY))
                    curveSeries.Add(new LineSeries2D()
                    {
                        DisplayName = title + "Force - Y",
                        ArgumentScaleType = ScaleType.Numerical,
                        ArgumentDataMember = "Time",
                        ValueDataMember = "GraphValue",
                        MarkerSize = 5,
                        Visible = true,
                        DataSource = CurrentEZPinchAllCurves,
                        DataFilters = { new DataFilter("Type", "CurveType", DataFilterCondition.Equal, CurveType.EZPulseForceY) }
                    });
                if (CurrentEZPinchAllCurves.Any(d => d.Type == CurveType.EZPulseForceZ))
                    curveSeries.Add(new LineSeries2D()
                    {
                        DisplayName = title + "Force - Z",
                        ArgumentScaleType = ScaleType.Numerical,
                        ArgumentDataMember = "Time",
                        ValueDataMember = "GraphValue",
                        MarkerSize = 5,
                        Visible = true,
                        DataSource = CurrentEZPinchAllCurves,
                        DataFilters = { new DataFilter("Type", "CurveType", DataFilterCondition.Equal, CurveType.EZPulseForceZ) }
                    });
                // The check looks at the magnitude list, and the series binds to that same list.
                if (CurrentEZPinchMagnitudeCurves.Any(d => d.Type == CurveType.EZPulseForceMagnitude))
                    curveSeries.Add(new LineSeries2D()
                    {
                        DisplayName = title + "Force - Magnitude",
                        ArgumentScaleType = ScaleType.Numerical,
                        ArgumentDataMember = "Time",
                        ValueDataMember = "GraphValue",
                        MarkerSize = 5,
                        Visible = true,
                        DataSource = CurrentEZPinchMagnitudeCurves,
                        DataFilters = { new DataFilter("Type", "CurveType", DataFilterCondition.Equal, CurveType.EZPulseForceMagnitude) }
                    });
                // The averaged X, Y and Z series bind to the average list and reuse the same curve
                // types as the raw series. They are told apart only by their source list and the
                // "Averaged" name.
                if (CurrentEZPinchAverageCurves.Any(d => d.Type == CurveType.EZPulseForceX))
                    curveSeries.Add(new LineSeries2D()
                    {
                        DisplayName = title + "Averaged Force - X",
                        ArgumentScaleType = ScaleType.Numerical,
                        ArgumentDataMember = "Time",
                        ValueDataMember = "GraphValue",
                        MarkerSize = 5,
                        Visible = true,
                        DataSource = CurrentEZPinchAverageCurves,
                        DataFilters = { new DataFilter("Type", "CurveType", DataFilterCondition.Equal, CurveType.EZPulseForceX) }
                    });
                if (CurrentEZPinchAverageCurves.Any(d => d.Type == CurveType.EZPulseForceY))
                    curveSeries.Add(new LineSeries2D()
                    {
                        DisplayName = title + "Averaged Force - Y",
                        ArgumentScaleType = ScaleType.Numerical,
                        ArgumentDataMember = "Time",
                        ValueDataMember = "GraphValue",
                        MarkerSize = 5,
                        Visible = true,
                        DataSource = CurrentEZPinchAverageCurves,
                        DataFilters = { new DataFilter("Type", "CurveType", DataFilterCondition.Equal, CurveType.EZPulseForceY) }
                    });
                if (CurrentEZPinchAverageCurves.Any(d => d.Type == CurveType.EZPulseForceZ))
                    curveSeries.Add(new LineSeries2D()
                    {
                        DisplayName = title + "Averaged Force - Z",
                        ArgumentScaleType = ScaleType.Numerical,
                        ArgumentDataMember = "Time",
                        ValueDataMember = "GraphValue",
                        MarkerSize = 5,
                        Visible = true,
                        DataSource = CurrentEZPinchAverageCurves,
                        DataFilters = { new DataFilter("Type", "CurveType", DataFilterCondition.Equal, CurveType.EZPulseForceZ) }
                    });
                // The averaged magnitude series reads from its own list, which is separate from
                // both the raw magnitude list and the averaged X/Y/Z list.
                if (CurrentEZPinchMagnitudeAverageCurves.Any(d => d.Type == CurveType.EZPulseForceMagnitude))
                    curveSeries.Add(new LineSeries2D()
                    {
                        DisplayName = title + "Averaged Force - Magnitude",
                        ArgumentScaleType = ScaleType.Numerical,
                        ArgumentDataMember = "Time",
                        ValueDataMember = "GraphValue",
                        MarkerSize = 5,
                        Visible = true,
                        DataSource = CurrentEZPinchMagnitudeAverageCurves,
                        DataFilters = { new DataFilter("Type", "CurveType", DataFilterCondition.Equal, CurveType.EZPulseForceMagnitude) }
                    });

                // The Type filter set at creation is shared by every series of this pass. This
                // loop finishes each series with a crosshair label and filters for device and
                // measurement.
                foreach (LineSeries2D ls in curveSeries)
                {
                    string crosshairLabelPattern = "{S}: {V}";
                    // Every display name built above contains "Force", so this branch applies to
                    // each series here. The "{S}: {V}" default serves only as a fallback.
                    if (ls.DisplayName.Contains("Force"))
                    {
                        // The decimal places come from EnergyForceUnits, while the appended unit
                        // abbreviation comes from PinchForceUnits. Newtons0 gives a pattern like
                        // "{S}: {V:F0} N", assuming "N" is the abbreviation returned.
                        switch (App.SessionSettings.EnergyForceUnits)
                        {
                            case UnitsOfMeasurement_Legacy.Newtons0:
                                crosshairLabelPattern = "{S}: {V:F0} ";
                                break;
                            case UnitsOfMeasurement_Legacy.Newtons1:
                                crosshairLabelPattern = "{S}: {V:F2} ";
                                break;
                            default:
                                // Every other EnergyForceUnits value shows three decimals.
                                crosshairLabelPattern = "{S}: {V:F3} ";
                                break;
                        }
                        // Utility.GetUnitAbbrevation supplies the text after the value, so the
                        // unit shown follows the session's PinchForceUnits setting.
                        crosshairLabelPattern = crosshairLabelPattern + Utility.GetUnitAbbrevation(App.SessionSettings.PinchForceUnits);
                    }
                    ls.CrosshairLabelPattern = crosshairLabelPattern;
                    // Added next to the Type filter, these two filters tie the series to this
                    // pinch entry's device and measurement. Without them, each pass would plot the
                    // matching curve type for every device and measurement in the bound list.
                    ls.DataFilters.Add(new DataFilter("DeviceName", "System.String", DataFilterCondition.Equal, pinch.DeviceName));
                    ls.DataFilters.Add(new DataFilter("CompleteMeasurementId", "System.Guid", DataFilterCondition.Equal, pinch.CompleteMeasurementId));
                }
                // The series for one pinch entry are added together. With N entries the chart can
                // hold up to 8N series.
                datacollection.AddRange(curveSeries);
            }
            // Dispatcher.Invoke runs the layout pass on the UI thread and waits for it, so the
            // chart is laid out again once the new series are in place.
            Application.Current.Dispatcher.Invoke(new System.Action(() => { ezPinchForceChart.UpdateLayout(); }));
        }


        /// <summary>
        /// Refreshes every curve chart, with pinch last. Each called method rebuilds or updates its
        /// own chart from the view model's current data.
        /// </summary>
        public void UpdateAllCurveSeries()
        {
            UpdatePressureSeries();
            UpdateEnergyCurveSeries();
            UpdateNextGenCurveSeries();
            UpdatePinchCurveSeries();
        }

        /// <summary>
        /// SelectedIndex 0 plots the speed chart by vehicle id. Any other index plots it by
        /// location id. The choice is stored in the session settings.
        /// </summary>
        private void ezSpeedAxisOptionComboBox_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            if (ezSpeedAxisOptionComboBox.SelectedIndex == 0)
            {
                // Every existing series is switched, so the argument member stays the same across
                // all series in this chart.
                foreach (var series in ezSpeedChart.Diagram.Series)
                {
                    series.ArgumentDataMember = "Location.Vehicle.Id";
                }
            }
            else
            {
                foreach (var series in ezSpeedChart.Diagram.Series)
                {
                    series.ArgumentDataMember = "Location.Id";
                }
            }
            // The index is saved after the series are switched. UpdateData then makes the chart
            // reload its points with the new argument member.
            App.SessionSettings.EzSpeedAxisOption = ezSpeedAxisOptionComboBox.SelectedIndex;
            ezSpeedChart.UpdateData();
        }

        /// <summary>
        /// Same scheme as the speed chart: index 0 means vehicle id, any other index means location
        /// id, and the choice is stored in EZEnergySpeedAxisOption.
        /// </summary>
        private void ezEnergySpeedAxisOptionComboBox_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            if (ezEnergySpeedAxisOptionComboBox.SelectedIndex == 0)
            {
                foreach (var series in ezEnergySpeedChart.Diagram.Series)
                {
                    series.ArgumentDataMember = "Location.Vehicle.Id";
                }
            }
            else
            {
                foreach (var series in ezEnergySpeedChart.Diagram.Series)
                {
                    series.ArgumentDataMember = "Location.Id";
                }
            }
            App.SessionSettings.EZEnergySpeedAxisOption = ezEnergySpeedAxisOptionComboBox.SelectedIndex;
            ezEnergySpeedChart.UpdateData();
        }

        /// <summary>
        /// Same scheme for the energy force chart, stored in EZEnergyForceAxisOption.
        /// </summary>
        private void ezEnergyForceAxisOptionComboBox_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            if (ezEnergyForceAxisOptionComboBox.SelectedIndex == 0)
            {
                foreach (var series in ezEnergyForceChart.Diagram.Series)
                {
                    series.ArgumentDataMember = "Location.Vehicle.Id";
                }
            }
            else
            {
                foreach (var series in ezEnergyForceChart.Diagram.Series)
                {
                    series.ArgumentDataMember = "Location.Id";
                }
            }
            App.SessionSettings.EZEnergyForceAxisOption = ezEnergyForceAxisOptionComboBox.SelectedIndex;
            ezEnergyForceChart.UpdateData();
        }

        /// <summary>
        /// Same scheme for the energy chart, stored in EzEnergyEnergyAxisOption.
        /// </summary>
        private void ezenergyEnergyAxisOptionComboBox_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            if (ezenergyEnergyAxisOptionComboBox.SelectedIndex == 0)
            {
                foreach (var series in ezenergyEnergyChart.Diagram.Series)
                {
                    series.ArgumentDataMember = "Location.Vehicle.Id";
                }
            }
            else
            {
                foreach (var series in ezenergyEnergyChart.Diagram.Series)
                {
                    series.ArgumentDataMember = "Location.Id";
                }
            }
            App.SessionSettings.EzEnergyEnergyAxisOption = ezenergyEnergyAxisOptionComboBox.SelectedIndex;
            ezenergyEnergyChart.UpdateData();
        }

        /// <summary>
        /// Same scheme for ezpinchPinchChart, stored in EZPinchPinchAxisOption. This chart is
        /// separate from the ezPinchForceChart rebuilt above.
        /// </summary>
        private void ezpinchPinchAxisOptionComboBox_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            if (ezpinchPinchAxisOptionComboBox.SelectedIndex == 0)
            {
                foreach (var series in ezpinchPinchChart.Diagram.Series)
                {
                    series.ArgumentDataMember = "Location.Vehicle.Id";
                }
            }
            else
            {
                foreach (var series in ezpinchPinchChart.Diagram.Series)
                {
                    series.ArgumentDataMember = "Location.Id";
                }
            }
            App.SessionSettings.EZPinchPinchAxisOption = ezpinchPinchAxisOptionComboBox.SelectedIndex;
            ezpinchPinchChart.UpdateData();
        }

        /// <summary>
        /// Only sets the session flag for energy tolerance lines. Nothing here redraws a chart.
        /// </summary>
        private void showEnergyToleranceLinesCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            App.SessionSettings.ShowEzenergyToleranceLines = true;
        }

        /// <summary>
        /// Checking passes true and unchecking passes false to FilterEnergyGraph, which applies the
        /// active-measurement filter to the energy graph.
        /// </summary>
        private void showEnergyActiveMeasurementsCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            FilterEnergyGraph(true);
        }

        private void showEnergyActiveMeasurementsCheckbox_Unchecked(object sender, RoutedEventArgs e)
        {
            FilterEnergyGraph(false);
        }

        /// <summary>
        /// Same true/false pairing for the energy speed graph through FilterEnergySpeedGraph.
        /// </summary>
        private void showEnergySpeedActiveMeasurementsCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            FilterEnergySpeedGraph(true);
        }

        private void showEnergySpeedActiveMeasurementsCheckbox_unchecked(object sender, RoutedEventArgs e)
        {
            FilterEnergySpeedGraph(false);
        }

        /// <summary>
        /// Same true/false pairing for the energy force graph through FilterEnergyForceGraph.
        /// </summary>
        private void showEnergyForceActiveMeasurementsCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            FilterEnergyForceGraph(true);
        }
        private void showEnergyForceActiveMeasurementsCheckbox_unchecked(object sender, RoutedEventArgs e)
        {
            FilterEnergyForceGraph(false);
        }

        /// <summary>
        /// Clears the same flag that showEnergyToleranceLinesCheckbox_Checked sets.
        /// </summary>
        private void showEnergyToleranceLinesCheckbox_Unchecked(object sender, RoutedEventArgs e)
        {
            App.SessionSettings.ShowEzenergyToleranceLines = false;
        }

        /// <summary>
        /// Sets the speed tolerance-line flag, which showToleranceLinesCheckbox_Unchecked clears.
        /// As with the other tolerance handlers, no chart is refreshed here.
        /// </summary>
        private void showToleranceLinesCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            App.SessionSettings.ShowEzspeedToleranceLines = true;
        }

        private void showToleranceLinesCheckbox_Unchecked(object sender, RoutedEventArgs e)
        {
            App.SessionSettings.ShowEzspeedToleranceLines = false;
        }

        /// <summary>
        /// Sets the pinch tolerance-line flag, which showPinchToleranceLinesCheckbox_Unchecked
        /// clears.
        /// </summary>
        private void showPinchToleranceLinesCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            App.SessionSettings.ShowEzpinchToleranceLines = true;
        }

        /// <summary>
        /// Checking passes true and unchecking passes false to FilterPinchGraph.
        /// </summary>
        private void showPinchActiveMeasurementsCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            FilterPinchGraph(true);
        }
        private void showPinchActiveMeasurementsCheckbox_Unchecked(object sender, RoutedEventArgs e)
        {
            FilterPinchGraph(false);
        }

        /// <summary>
        /// Clears the pinch tolerance-line flag without refreshing any chart.
        /// </summary>
        private void showPinchToleranceLinesCheckbox_Unchecked(object sender, RoutedEventArgs e)
        {
            App.SessionSettings.ShowEzpinchToleranceLines = false;
        }
    }
}
