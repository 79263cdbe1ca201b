/*
 * Rebuilds the next-gen chart's line series from the curve data held by the main view model.
 * UpdateNextGenCurveSeries keeps one entry for each measurement-and-device pair whose device name
 * contains "SpeedPod", then clears the chart's series. For each pair, it adds one line series for
 * each curve type found anywhere in the data. Every series binds to the whole curve list and uses
 * data filters on type, device name and measurement id to select its points. Crosshair labels take
 * their decimals and unit suffix from the session settings, and the chart is then laid out again
 * through the application dispatcher.
 */
using Audit.Data.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Garsator.Ribbon;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using System.ComponentModel;
using Microsoft.Win32;
using Audit.Data;
using System.Data.SqlClient;
using System.Xml.Serialization;
using System.Runtime.Remoting.Channels;
using DevExpress.Garsator.Bars;
using System.Collections.Generic;
using System.Linq;
using System.IO.Compression;
using System.Collections.ObjectModel;
using MoreLinq;
using DevExpress.Garsator.Charts;
using DevExpress.Garsator.Docking;
using Audit.Converters;
using DevExpress.Garsator.Grid;
using System.Windows.Media.Media3D;
using Microsoft.VisualBasic;
using ClosedXML.Excel;
using Microsoft.Win32.SafeHandles;
using System.Data.Entity;
using MahApps.Metro;
using DevExpress.DalratraPrinting.DataNodes;
using System.Numerics;
using System.Security.Cryptography;
using System.Security.Policy;
using MessageBox = System.Windows.MessageBox;

namespace Audit
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : DXRibbonWindow
    {
        /// <summary>
        /// Reads the current measurements and curves from mainViewModel and replaces every series
        /// in nextGenChart's diagram.
        /// </summary>
        public void UpdateNextGenCurveSeries()
        {
            // Get all measurements
            ObservableCollection<CompleteMeasurement> CompleteMeasurements = mainViewModel.CompleteMeasurementsViewModel.CompleteMeasurements;

            // Get all nextgen curves
            List<CurveData> NextGenCurves = mainViewModel.CompleteMeasurementsViewModel.CurrentNextGenGraphData;
            // The key joins the measurement Guid text with the device name, so the same device in
            // two measurements gives two entries, and DistinctBy keeps the first curve of each
            // pair. Pairs whose device name lacks "SpeedPod" are then dropped.
            List<CurveData> NextGenDevices = NextGenCurves.DistinctBy(d => d.CompleteMeasurementId.ToString() + d.DeviceName).Where(d => d.DeviceName.Contains("SpeedPod")).ToList();

            SeriesCollection allSeries = nextGenChart.Diagram.Series;

            // Counts distinct device names among the pairs, ignoring which measurement each came
            // from.
            int deviceCount = NextGenDevices.DistinctBy(d => d.DeviceName).Count();
            // Example: one device recorded in three measurements gives deviceCount 1 and 3 pairs.
            // The name is hidden and the timestamp is shown, because 1 is not 3, so labels read
            // "timestamp - GyroX".
            bool omitDeviceName = deviceCount <= 1;
            // Example: two devices, each in one measurement, gives 2 and 2. The timestamp is
            // hidden and the name is shown. With no pairs, both flags are true and the loop below
            // does nothing.
            bool omitDateTime = deviceCount == NextGenDevices.Count;

            // Clearing first means the chart holds only series built here, and it stays empty when
            // no pair matched.
            allSeries.Clear();

            foreach (var nextGen in NextGenDevices)
            {
                // Grab the device name and date
                string deviceName = omitDeviceName ? string.Empty : nextGen.DeviceName ?? string.Empty;
                // If no measurement has this id, the timestamp falls back to empty.
                string timeStamp = omitDateTime ? string.Empty : CompleteMeasurements.FirstOrDefault(c => c.Id == nextGen.CompleteMeasurementId)?.TimeStamp ?? string.Empty;

                string measurementString = $"{deviceName} {timeStamp}";
                // When both parts are empty, the text is a single space and the prefix becomes
                // empty, so the series is named just "GyroX". Otherwise the prefix is trimmed and
                // followed by " - ".
                measurementString = string.IsNullOrWhiteSpace(measurementString) ? string.Empty : measurementString.Trim() + " - ";

                List<LineSeries2D> chartSeries = new List<LineSeries2D>();

                // The test looks at the whole curve list, not just this pair's curves. A pair can
                // therefore get a series for a type that only another device recorded, and that
                // series then shows no points.
                if (NextGenCurves.Any(d => d.Type == CurveType.GyroX))
                {
                    LineSeries2D GyroX = new LineSeries2D
                    {
                        DisplayName = measurementString + "GyroX",
                        ArgumentScaleType = ScaleType.Numerical,
                        ArgumentDataMember = nameof(CurveData.Time),
                        ValueDataMember = nameof(CurveData.GraphValue),
                        MarkerSize = 5,
                        Visible = true,
                        DataSource = NextGenCurves
                    };
                    // Picks this series' curve type out of the shared list. The device and
                    // measurement filters are appended later in the loop below.
                    GyroX.DataFilters.Add(new DataFilter(nameof(CurveData.Type), nameof(CurveType), DataFilterCondition.Equal, CurveType.GyroX));
                    chartSeries.Add(GyroX);
                }

                // Each of the following blocks repeats the GyroX pattern for its own curve type,
                // adding to chartSeries in a fixed order.
                if (NextGenCurves.Any(d => d.Type == CurveType.GyroY))
                {
                    LineSeries2D GyroY = new LineSeries2D
                    {
                        DisplayName = measurementString + "GyroY",
                        ArgumentScaleType = ScaleType.Numerical,
                        ArgumentDataMember = nameof(CurveData.Time),
                        ValueDataMember = nameof(CurveData.GraphValue),
                        MarkerSize = 5,
                        Visible = true,
                        DataSource = NextGenCurves
                    };
                    GyroY.DataFilters.Add(new DataFilter(nameof(CurveData.Type), nameof(CurveType), DataFilterCondition.Equal, CurveType.GyroY));
                    chartSeries.Add(GyroY);
                }

                if (NextGenCurves.Any(d => d.Type == CurveType.GyroZ))
                {
                    LineSeries2D GyroZ = new LineSeries2D
                    {
                        DisplayName = measurementString + "GyroZ",
                        ArgumentScaleType = ScaleType.Numerical,
                        ArgumentDataMember = nameof(CurveData.Time),
                        ValueDataMember = nameof(CurveData.GraphValue),
                        MarkerSize = 5,
                        Visible = true,
                        DataSource = NextGenCurves
                    };
                    GyroZ.DataFilters.Add(new DataFilter(nameof(CurveData.Type), nameof(CurveType), DataFilterCondition.Equal, CurveType.GyroZ));
                    chartSeries.Add(GyroZ);
                }

                // The accelerometer series follow the same binding, with Time as argument and
                // GraphValue as value.
                if (NextGenCurves.Any(d => d.Type == CurveType.AccelX))
                {
                    LineSeries2D AccelX = new LineSeries2D
                    {
                        DisplayName = measurementString + "AccelX",
                        ArgumentScaleType = ScaleType.Numerical,
                        ArgumentDataMember = nameof(CurveData.Time),
                        ValueDataMember = nameof(CurveData.GraphValue),
                        MarkerSize = 5,
                        Visible = true,
                        DataSource = NextGenCurves
                    };
                    AccelX.DataFilters.Add(new DataFilter(nameof(CurveData.Type), nameof(CurveType), DataFilterCondition.Equal, CurveType.AccelX));
                    chartSeries.Add(AccelX);
                }

                if (NextGenCurves.Any(d => d.Type == CurveType.AccelY))
                {
                    LineSeries2D AccelY = new LineSeries2D
                    {
                        DisplayName = measurementString + "AccelY",
                        ArgumentScaleType = ScaleType.Numerical,
                        ArgumentDataMember = nameof(CurveData.Time),
                        ValueDataMember = nameof(CurveData.GraphValue),
                        MarkerSize = 5,
                        Visible = true,
                        DataSource = NextGenCurves
                    };
                    AccelY.DataFilters.Add(new DataFilter(nameof(CurveData.Type), nameof(CurveType), DataFilterCondition.Equal, CurveType.AccelY));
                    chartSeries.Add(AccelY);
                }

                if (NextGenCurves.Any(d => d.Type == CurveType.AccelZ))
                {
                    LineSeries2D AccelZ = new LineSeries2D
                    {
                        DisplayName = measurementString + "AccelZ",
                        ArgumentScaleType = ScaleType.Numerical,
                        ArgumentDataMember = nameof(CurveData.Time),
                        ValueDataMember = nameof(CurveData.GraphValue),
                        MarkerSize = 5,
                        Visible = true,
                        DataSource = NextGenCurves
                    };
                    AccelZ.DataFilters.Add(new DataFilter(nameof(CurveData.Type), nameof(CurveType), DataFilterCondition.Equal, CurveType.AccelZ));
                    chartSeries.Add(AccelZ);
                }

                foreach (LineSeries2D s in chartSeries)
                {
                    // {S} is the series name and {V} the point value. This plain pattern stays
                    // only if the display name contains neither "Gyro" nor "Accel".
                    string crosshairpattern = "{S}: {V}";
                    // The test is on DisplayName, which includes the device prefix, so "Gyro" is
                    // checked before "Accel".
                    if (s.DisplayName.Contains("Gyro"))
                    {
                        // Decimals follow EnergyForceUnits, while the suffix comes from
                        // NextGenGyroUnits. InLbft gives whole numbers, for example "{S}: {V:F0} "
                        // plus the abbreviation, and any other unit gives one decimal.
                        switch (App.SessionSettings.EnergyForceUnits)                     
                        {
                            case UnitsOfMeasurement_Legacy.InLbft:
                                crosshairpattern = "{S}: {V:F0} ";
                                break;
                            default:
                                crosshairpattern = "{S}: {V:F1} ";
                                break;
                        }
                        crosshairpattern += Utility.GetUnitAbbrevation(App.SessionSettings.NextGenGyroUnits);
                    }

                    else if (s.DisplayName.Contains("Accel"))
                    {
                        // Cm gives whole numbers and any other speed unit gives three decimals.
                        // The suffix uses the same EnergySpeedUnits setting.
                        switch (App.SessionSettings.EnergySpeedUnits)
                        {
                            case UnitsOfMeasurement_Legacy.Cm:
                                crosshairpattern = "{S}: {V:F0} ";
                                break;
                            default:
                                crosshairpattern = "{S}: {V:F3} ";
                                break;
                        }
                        crosshairpattern += Utility.GetUnitAbbrevation(App.SessionSettings.EnergySpeedUnits);
                    }

                    s.CrosshairLabelPattern = crosshairpattern;

                    // Combined with the type filter, these restrict the series to this pair's
                    // device and measurement, since every series binds to the full list.
                    s.DataFilters.Add(new DataFilter(nameof(CurveData.DeviceName), "System.String", DataFilterCondition.Equal, nextGen.DeviceName));
                    s.DataFilters.Add(new DataFilter(nameof(CurveData.CompleteMeasurementId), "System.Guid", DataFilterCondition.Equal, nextGen.CompleteMeasurementId));
                }

                // Series are added after their filters and label patterns are set, one batch per
                // pair.
                allSeries.AddRange(chartSeries);
            }

            // Dispatcher.Invoke runs the layout pass on the UI thread and waits for it, so the
            // chart reflects the new series before the method returns.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                nextGenChart.UpdateLayout();
            });
        }
    }
}
