/*
 * Recalculates the displayed value of each chart point from its raw value through UnitConverters,
 * then refreshes the affected chart controls. The time-or-angle choice in cmbcurvetime decides
 * which force/speed datasets are converted and how the bottom axis and crosshair are labelled.
 * Speed conversions need a radius per measurement and device, which GetRadiusFromString reads from
 * LocationViewModel.RadiusDict and, on a miss, fills from that measurement's records.
 * ShowWantedColumns sets which grid columns are visible, then waits for PopulateMeasurementColumns
 * and the populating flag to finish.
 */
using Audit.Converters;
using Audit.Data.Models;
using Audit.Data.ViewModels;
using DevExpress.Garsator.Charts;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Ribbon;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using CalvoMexData = CalvoMex.EZAnything.Data;
using System.Threading.Tasks;
using EZAlgoData = CalvoMex.EZAnything.Data;
using DevExpress.Garsator.Grid;
using System.ComponentModel;
using CalvoMex.EZAnything.Data.Models;
using System.Collections.Concurrent;
using System.Windows.Documents;
using Aud = Audit.Data.Models;
using DevExpress.DalratraPrinting;

namespace Audit
{
    ///<summary> Interaction logic for MainWindow.xaml </summary>
    public partial class MainWindow : DXRibbonWindow
    {
        #region Public Methods
        /// <summary>
        /// Writes only GraphValue and never changes RawValue, so repeated calls give the same
        /// result for the same unit settings. As async void it cannot be awaited. Its only await is
        /// the final collection step, so all conversions and chart refreshes run synchronously on
        /// the calling thread before it returns.
        /// </summary>
        public async void UpdateCharts()
        {
            CompleteMeasurementsViewModel cmViewModel = mainViewModel.CompleteMeasurementsViewModel;
            GC.WaitForFullGCComplete();

            Console.WriteLine("Updating charts");

            var unsearchedCMs = cmViewModel.CompleteMeasurements.ToList();
            var radiusDict = new Dictionary<(Guid completeMeasurementId, string deviceName), double>();
            // Index 0 selects the time-based datasets, and any other index selects the angle-based
            // ones. Each branch converts a main dataset plus its force average and speed average,
            // then sets the matching axis title and crosshair unit.
            if (cmbcurvetime.SelectedIndex == 0)
            {
                // Iterates a ToList snapshot while assigning GraphValue on the items themselves,
                // so the chart series see the new values.
                foreach (var curveData in mainViewModel.CompleteMeasurementsViewModel.CurrentForceAndSpeedGraphData.ToList())
                {
                    // Only Energy and Speed points are converted here. Points of other types keep
                    // whatever GraphValue they already had, unlike the next-gen and pinch loops
                    // below, which copy RawValue across.
                    switch (curveData.Type)
                    {
                        case CalvoMexData.CurveType.Energy:
                            curveData.GraphValue = UnitConverters.ConvertEZEnergyForceUnits(curveData.RawValue);
                            break;

                        case CalvoMexData.CurveType.Speed:
                            // Speed conversion takes the radius of the point's own measurement and
                            // device. The first lookup for a pair may read the data context; later
                            // lookups hit the cache.
                            curveData.GraphValue = UnitConverters.ConvertEZEnergySpeedCurveUnits(curveData.RawValue, GetRadiusFromString(curveData.CompleteMeasurementId, curveData.DeviceName));
                            break;

                        default:
                            break;
                    }
                }
                foreach (var curveData in mainViewModel.CompleteMeasurementsViewModel.CurrentForceAverageGraphData.ToList())
                {
                    curveData.GraphValue = UnitConverters.ConvertEZEnergyForceUnits(curveData.RawValue);
                }

                foreach (var curveData in mainViewModel.CompleteMeasurementsViewModel.CurrentSpeedAverageGraphData.ToList())
                {
                    curveData.GraphValue = UnitConverters.ConvertEZEnergySpeedCurveUnits(curveData.RawValue, GetRadiusFromString(curveData.CompleteMeasurementId, curveData.DeviceName));
                }
                bottomtitle.Content = "Time(sec)";
                // The argument is shown with two decimals, so an argument of 1.5 displays as "1.50
                // s".
                crosshairEnergyCurve.Pattern = "{A:#.00} s";
            }
            else
            {
                foreach (var curveData in mainViewModel.CompleteMeasurementsViewModel.CurrentAngleGraphData.ToList())
                {
                    switch (curveData.Type)
                    {
                        case CalvoMexData.CurveType.Energy:
                            curveData.GraphValue = UnitConverters.ConvertEZEnergyForceUnits(curveData.RawValue);
                            break;

                        case CalvoMexData.CurveType.Speed:
                            curveData.GraphValue = UnitConverters.ConvertEZEnergySpeedCurveUnits(curveData.RawValue, GetRadiusFromString(curveData.CompleteMeasurementId, curveData.DeviceName));
                            break;

                        default:
                            break;
                    }
                }
                foreach (var curveData in mainViewModel.CompleteMeasurementsViewModel.CurrentForceAngleAverageGraphData.ToList())
                {
                    curveData.GraphValue = UnitConverters.ConvertEZEnergyForceUnits(curveData.RawValue);
                }

                foreach (var curveData in mainViewModel.CompleteMeasurementsViewModel.CurrentSpeedAngleAverageGraphData.ToList())
                {
                    curveData.GraphValue = UnitConverters.ConvertEZEnergySpeedCurveUnits(curveData.RawValue, GetRadiusFromString(curveData.CompleteMeasurementId, curveData.DeviceName));
                }
                bottomtitle.Content = "Angle(deg)";
                crosshairEnergyCurve.Pattern = "{A:#.00} deg";
            }
            // Runs after either branch, so the energy/force chart redraws with whichever dataset
            // was just converted.
            ezenergyEnergyForceChart.UpdateData();

            // SelectedIndex is -1 while nothing is selected. The loop is then skipped and next-gen
            // points keep their previous values.
            if (cmbNextGenDimension.SelectedIndex >= 0)//have loaded something rather than waiting
            {
                var currentNextGenGraphData = mainViewModel.CompleteMeasurementsViewModel.CurrentNextGenGraphData.ToList();
                foreach (var curveData in currentNextGenGraphData)
                {
                    switch (curveData.Type)
                    {
                        // All three accelerometer axes share one converter and all three gyro axes
                        // share another. Any other curve type is shown unconverted, because
                        // RawValue is copied directly.
                        case CalvoMexData.CurveType.XAccel:
                        case CalvoMexData.CurveType.YAccel:
                        case CalvoMexData.CurveType.ZAccel:
                            curveData.GraphValue = UnitConverters.ConvertSpeedPodAccelUnits(curveData.RawValue);
                            break;

                        case CalvoMexData.CurveType.XGyro:
                        case CalvoMexData.CurveType.YGyro:
                        case CalvoMexData.CurveType.ZGyro:
                            curveData.GraphValue = UnitConverters.ConvertSpeedPodGyroUnits(curveData.RawValue);
                            break;

                        default:
                            curveData.GraphValue = curveData.RawValue;
                            break;
                    }
                }
            }

            // The same -1 guard applies to the pinch dimension selector. All four pinch
            // collections below use one switch: the three force-type curves are converted and
            // everything else is copied raw.
            if (cmbpinchDimension.SelectedIndex >= 0)//have loaded something rather than waiting
            {
                var currentPinchGraphData = mainViewModel.CompleteMeasurementsViewModel.CurrentEZPinchGraphData.ToList();
                foreach (var curveData in currentPinchGraphData)
                {
                    switch (curveData.Type)
                    {
                        case CalvoMexData.CurveType.PinchForce:
                        case CalvoMexData.CurveType.PinchForceMagnitude:
                        case CalvoMexData.CurveType.PinchHallForce:
                            curveData.GraphValue = UnitConverters.ConvertEZPinchForceUnits(curveData.RawValue);
                            break;

                        default:
                            curveData.GraphValue = curveData.RawValue;
                            break;
                    }
                }
                // Averages get the same treatment as the individual pinch curves, so averages and
                // singles stay in the same units.
                var currentAverageGraphData = mainViewModel.CompleteMeasurementsViewModel.CurrentEZPinchAverageGraphData.ToList();
                foreach (var curveData in currentAverageGraphData)
                {
                    switch (curveData.Type)
                    {
                        case CalvoMexData.CurveType.PinchForce:
                        case CalvoMexData.CurveType.PinchForceMagnitude:
                        case CalvoMexData.CurveType.PinchHallForce:
                            curveData.GraphValue = UnitConverters.ConvertEZPinchForceUnits(curveData.RawValue);
                            break;

                        default:
                            curveData.GraphValue = curveData.RawValue;
                            break;
                    }
                }
                // Magnitude data may still hold non-force curve types, so the default case keeps
                // them raw rather than leaving stale values.
                var currentMagnitudeGraphData = mainViewModel.CompleteMeasurementsViewModel.CurrentEZPinchMagnitudeGraphData.ToList();
                foreach (var curveData in currentMagnitudeGraphData)
                {
                    switch (curveData.Type)
                    {
                        case CalvoMexData.CurveType.PinchForce:
                        case CalvoMexData.CurveType.PinchForceMagnitude:
                        case CalvoMexData.CurveType.PinchHallForce:
                            curveData.GraphValue = UnitConverters.ConvertEZPinchForceUnits(curveData.RawValue);
                            break;

                        default:
                            curveData.GraphValue = curveData.RawValue;
                            break;
                    }
                }
                var currentAverageMagnitudeGraphData = mainViewModel.CompleteMeasurementsViewModel.CurrentEZPinchMagnitudeAverageGraphData.ToList();
                foreach (var curveData in currentAverageMagnitudeGraphData)
                {
                    switch (curveData.Type)
                    {
                        case CalvoMexData.CurveType.PinchForce:
                        case CalvoMexData.CurveType.PinchForceMagnitude:
                        case CalvoMexData.CurveType.PinchHallForce:
                            curveData.GraphValue = UnitConverters.ConvertEZPinchForceUnits(curveData.RawValue);
                            break;

                        default:
                            curveData.GraphValue = curveData.RawValue;
                            break;
                    }
                }
            }

            // Pressure points are converted without a selector guard. An empty collection simply
            // does nothing.
            foreach (var curveData in mainViewModel.CompleteMeasurementsViewModel.CurrentEZPressureGraphData.ToList())
            {
                curveData.GraphValue = UnitConverters.ConvertEZPressureUnits(curveData.RawValue);
            }

            // Pressure lines and chart refresh run only when there is pressure data to show.
            if (mainViewModel.CompleteMeasurementsViewModel.CurrentEZPressureGraphData.Count > 0)
            {
                UpdatePressureLineValues();
                ezPressureChart.UpdateData();
                ezPressureChart.UpdateLayout();
            }

            Console.WriteLine("updated charts");

            // Runs the full collection on a thread-pool thread, so the UI thread is not blocked by
            // it.
            await Task.Run(() => GC.Collect());
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Location columns are shown per field based on the data. Every non-protected measurement
        /// column is hidden first, so that PopulateMeasurementColumns can decide which ones to
        /// show.
        /// </summary>
        private async void ShowWantedColumns()
        {
            // A column is visible only if at least one location has a non-zero value. An empty
            // location list makes Any return false, so the column is hidden.
            locationsGrid.Columns["LowestClosedSpeed"].Visible = mainViewModel.LocationViewModel.Locations.Any(l => l.LowestClosedSpeed != 0);
            locationsGrid.Columns["LowestClosedEnergy"].Visible = mainViewModel.LocationViewModel.Locations.Any(l => l.LowestClosedEnergy != 0);
            locationsGrid.Columns["LowestClosedEnergySpeed"].Visible = mainViewModel.LocationViewModel.Locations.Any(l => l.LowestClosedEnergySpeed != 0);
            locationsGrid.Columns["EnergyGapValue"].Visible = mainViewModel.LocationViewModel.Locations.Any(l => l.EnergyGapValue != 0);
            locationsGrid.Columns["SpeedGapValue"].Visible = mainViewModel.LocationViewModel.Locations.Any(l => l.SpeedGapValue != 0);
            // Columns are matched on FieldName, except the delete column, which is matched on its
            // Name "colDelete". These columns keep their current visibility.
            var protectedCols = new List<string> { "TimeStamp", "Date", "Vehicle", "Location", "Vin", "Description", "IsSelected", "ClosedStatus", "HasCurveData", "ShowCurve" };
            measurementGrid.Columns.Where(c => !protectedCols.Contains(c.FieldName) && c.Name != "colDelete").ForEach(c => c.Visible = false);
            // After the populate call returns, the method polls the populating flag once per
            // second. Its continuation ends only when the flag is false.
            await PopulateMeasurementColumns();
            while (populating)
            {
                await Task.Delay(1000);
            }
        }
        #endregion Private Methods

        /// <summary>
        /// Gets the radius from a string in the device name.
        /// </summary>
        /// <param name="deviceName">Name of the device.</param>
        private double GetRadiusFromString(Guid completeMeasId, string deviceName)
        {
            // The dictionary is shared through LocationViewModel and keyed by (measurement id,
            // device name). Entries added below stay for all later calls.
            var radiusDict = mainViewModel.LocationViewModel.RadiusDict;
            if (radiusDict.TryGetValue((completeMeasId, deviceName), out var radius))
            {
                return radius;
            }

            // The device name is expected as at least three space-separated tokens, with the type
            // second and the serial third. This matches the key format built below.
            var deviceNameSplitted = deviceName.Split(' ');
            if (deviceNameSplitted.Length < 3)
            {
                // Names with fewer than three tokens get the default radius, and nothing is cached
                // for them.
                return Constants.DEFAULT_RADIUS_OF_CURVATURE;
            }

            var deviceType = Utility.DeviceTypeFromString(deviceNameSplitted[1]);
            var deviceSerial = deviceNameSplitted[2];

            // Get complete measurement with the same ID as the selected one, and cycle through
            // all measurements to see if there are any which contain a radiusized device.
            var unsearchedCMs = mainViewModel.DataContext.CompleteMeasurements.ToList();
            // Loads every CompleteMeasurement from the data context into memory and picks the one
            // with this id. First throws InvalidOperationException if no measurement has that id.
            var completeMeasurement = unsearchedCMs.First(cm => cm.Id == completeMeasId);
            // Only measurement types that ShouldHaveRadius are cached, and a null Radius is stored
            // as the default. The key repeats the device-name format: a device type "EZEnergy"
            // with serial 1234 gives "EZ Energy 1234".
            foreach (var m in completeMeasurement.Measurements.Where(m => Measurement.ShouldHaveRadius(m.Type)))
            {
                radiusDict[(completeMeasId, "EZ " + m.EZDevice_Type.ToString().Replace("EZ", "") + " " + m.EZDevice_Serial)] = m.Radius ?? Constants.DEFAULT_RADIUS_OF_CURVATURE;
            }
            unsearchedCMs.Remove(completeMeasurement);

            // If the radius has been found then return.
            if (radiusDict.TryGetValue((completeMeasId, deviceName), out radius))
            {
                // The requested device may still be missing after the cache is filled, for example
                // when its measurement type needs no radius. The default radius is then returned.
                return radius;
            }

            // Return the default radius.
            return Constants.DEFAULT_RADIUS_OF_CURVATURE;
        }
    }
}
