/*
 * Supplies values for the measurement grid's unbound columns, one cell at a time, as the grid asks
 * for them. For each request it takes the row's CompleteMeasurement from the view model's
 * FilteredMeasurements and reads the device name from the column's Tag. It then tests the column's
 * FieldName against an ordered chain of substring checks to choose the measurement type and the
 * unit conversion. The first matching measurement gives a number, which is written to the cell.
 * Zero leaves the cell unset, NaN shows as "~", and any exception leaves the cell unset.
 */
using Audit.Converters;
using Audit.Data.ViewModels;
using DevExpress.Garsator.Bars;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Ribbon;
using Audit.Data;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using Microsoft.Win32;
using System;
using System.Linq;
using System.Windows.Controls;

namespace Audit
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : DXRibbonWindow
    {
        /// <summary>
        /// Only handles reads (IsGetData), so edits in these columns are never written back.
        /// e.ListSourceRowIndex is used directly as an index into FilteredMeasurements, so grid
        /// rows must stay in the same order as that list. The result goes into e.Value; leaving it
        /// untouched gives the column's default display.
        /// </summary>
        private void measurementGrid_CustomUnboundColumnData(object sender, DevExpress.Garsator.Grid.GridColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                // With an empty filtered list, nothing is computed and every unbound cell stays
                // unset.
                if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any())
                {
                    // An out-of-range row index, a too-short Tag hitting Substring, or a null
                    // inside the lookups all land in the catch below, which gives a blank cell
                    // instead of an exception inside grid rendering.
                    try
                    {
                        // A row with no measurements is skipped, so its unbound cells stay blank.
                        if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements[e.ListSourceRowIndex].Measurements.Any())
                        {
                            // Zero doubles as "nothing found": only a value other than zero is
                            // written to the cell at the end.
                            double value = 0;
                            CompleteMeasurement currentRow = mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements[e.ListSourceRowIndex];
                            // A null Tag becomes an empty string. Every built key starts with "EZ
                            // ", so an empty name never matches, and the Substring(10) fallbacks
                            // throw into the outer catch.
                            string targetDeviceName = e.Column.Tag?.ToString() ?? string.Empty;

                            //pressure peak
                            Measurement columnMeasurement = null;
                            // Branches are tried in order and the first whose substrings all
                            // appear in FieldName wins. A field name that fits two branches always
                            // takes the earlier one.
                            if (e.Column.FieldName.Contains("EZ Pressure") && e.Column.FieldName.Contains("Peak") && currentRow is not null)
                            {
                                // The lookup key is "EZ " + the device type name minus its first
                                // two characters + " " + the serial. For a type named ABCD with
                                // serial 42, that gives "EZ CD 42". Only an EZ_Gap measurement
                                // with that key is accepted, and the first one found is used.
                                columnMeasurement = currentRow.Measurements.Where(m => "EZ " + m.EZDevice_Type.ToString().Substring(2) + " " + m.EZDevice_Serial.ToString() == targetDeviceName && m.Type == MeasurementType.EZ_Gap).FirstOrDefault();
                                // Peak shows the converted RawValue, while vacuum and time read
                                // other fields of the same EZ_Gap measurement.
                                if (columnMeasurement is not null) value = UnitConverters.ConvertEZPressureUnits(columnMeasurement.RawValue);
                            }
                            //pressure vacuum
                            else if (e.Column.FieldName.Contains("EZ Pressure") && e.Column.FieldName.Contains("Vacuum") && currentRow is not null)
                            {
                                columnMeasurement = currentRow.Measurements.Where(m => "EZ " + m.EZDevice_Type.ToString().Substring(2) + " " + m.EZDevice_Serial.ToString() == targetDeviceName && m.Type == MeasurementType.EZ_Gap).FirstOrDefault();
                                // Vacuum uses RawHighestUnclosedValue, passed through the same
                                // pressure conversion as the peak.
                                if (columnMeasurement is not null) value = UnitConverters.ConvertEZPressureUnits(columnMeasurement.RawHighestUnclosedValue);
                            }
                            //Pressure time
                            else if (e.Column.FieldName.Contains("EZ Pressure") && e.Column.FieldName.Contains("Time") && currentRow is not null)
                            {
                                columnMeasurement = currentRow.Measurements.Where(m => "EZ " + m.EZDevice_Type.ToString().Substring(2) + " " + m.EZDevice_Serial.ToString() == targetDeviceName && m.Type == MeasurementType.EZ_Gap).FirstOrDefault();
                                // Time takes LowestClosedValue as it is, with no unit conversion.
                                if (columnMeasurement is not null) value = columnMeasurement.LowestClosedValue;
                            }
                            //Energy Meas
                            else if (e.Column.FieldName.Contains("EZ Energy") && e.Column.FieldName.Contains("EnergyMeas") && currentRow is not null)
                            {
                                try
                                {
                                    // Looks up an EZ_Force measurement under the key described
                                    // above. Evaluating the key throws NullReferenceException if
                                    // the list holds a null measurement or a serial is null, and
                                    // that sends control to the fallback below.
                                    columnMeasurement = currentRow.Measurements.Where(m => "EZ " + m.EZDevice_Type.ToString().Substring(2) + " " + m.EZDevice_Serial.ToString() == targetDeviceName && m.Type == MeasurementType.EZ_Force).FirstOrDefault();
                                }
                                catch (NullReferenceException)
                                {
                                    // The fallback skips the built key. It takes the characters of
                                    // the device name from index 10 onward as the serial, and
                                    // searches only measurements whose device type is SE.
                                    string temp1IngersollRand1 = "";
                                    // The same Where query runs twice to read the type and the
                                    // serial of the first SE measurement with that serial, giving
                                    // "SE " + serial when one exists.
                                    if (currentRow.Measurements.Any(m => m.EZDevice_Type == DeviceType.SE && m.EZDevice_Serial == targetDeviceName.Substring(10)))
                                        temp1IngersollRand1 = currentRow.Measurements.Where(m => m.EZDevice_Type == DeviceType.SE && m.EZDevice_Serial == targetDeviceName.Substring(10)).FirstOrDefault().EZDevice_Type + " " + currentRow.Measurements.Where(m => m.EZDevice_Type == DeviceType.SE && m.EZDevice_Serial == targetDeviceName.Substring(10)).FirstOrDefault().EZDevice_Serial;
                                    // Drops the first three characters of the device name and puts
                                    // "EZ" in front, to compare with the string built above.
                                    string temp2IngersollRand1 = "EZ" + targetDeviceName.Substring(3);
                                    // Only when the two strings are equal is a measurement picked
                                    // again. That pick filters by serial and type only, not by
                                    // device type.
                                    if (temp1IngersollRand1 == temp2IngersollRand1)
                                        columnMeasurement = currentRow.Measurements.Where(m => m.EZDevice_Serial == targetDeviceName.Substring(10) && m.Type == MeasurementType.EZ_Force).FirstOrDefault();
                                }

                                if (columnMeasurement is not null)
                                {
                                    // The type is checked again because the fallback path may
                                    // leave a measurement here. The raw value is shown without
                                    // conversion.
                                    if (columnMeasurement.Type == MeasurementType.EZ_Force)
                                    {
                                        value = columnMeasurement.RawValue;
                                    }
                                }
                            }
                            //Energy Force
                            else if (e.Column.FieldName.Contains("EZ Energy") && e.Column.FieldName.Contains("Force") && currentRow is not null)
                            {
                                try
                                {
                                    // This branch looks up the EZ_Energy measurement, with the
                                    // same try and fallback pattern as the branch above.
                                    columnMeasurement = currentRow.Measurements.Where(m => "EZ " + m.EZDevice_Type.ToString().Substring(2) + " " + m.EZDevice_Serial.ToString() == targetDeviceName && m.Type == MeasurementType.EZ_Energy).FirstOrDefault();
                                }
                                catch (NullReferenceException)
                                {
                                    string temp1IngersollRand1 = "";
                                    if (currentRow.Measurements.Any(m => m.EZDevice_Type == DeviceType.SE && m.EZDevice_Serial == targetDeviceName.Substring(10)))
                                        temp1IngersollRand1 = currentRow.Measurements.Where(m => m.EZDevice_Type == DeviceType.SE && m.EZDevice_Serial == targetDeviceName.Substring(10)).FirstOrDefault().EZDevice_Type + " " + currentRow.Measurements.Where(m => m.EZDevice_Type == DeviceType.SE && m.EZDevice_Serial == targetDeviceName.Substring(10)).FirstOrDefault().EZDevice_Serial;
                                    string temp2IngersollRand1 = "EZ" + targetDeviceName.Substring(3);
                                    if (temp1IngersollRand1 == temp2IngersollRand1)
                                        columnMeasurement = currentRow.Measurements.Where(m => m.EZDevice_Serial == targetDeviceName.Substring(10) && m.Type == MeasurementType.EZ_Energy).FirstOrDefault();
                                }
                                if (columnMeasurement is not null)
                                {
                                    // Besides the type check, the device type must be SE.
                                    // Otherwise value stays zero and the cell is left blank.
                                    if (columnMeasurement.Type == MeasurementType.EZ_Energy && columnMeasurement.EZDevice_Type == DeviceType.SE)
                                    {
                                        value = UnitConverters.ConvertEZEnergyForceUnits(columnMeasurement.RawValue);

                                    }
                                }
                            }
                            //Energy Speed
                            else if (e.Column.FieldName.Contains("EZ Energy") && e.Column.FieldName.Contains("Speed") && currentRow is not null)
                            {
                                try
                                {
                                    // Looks up the EZ_Speed measurement for the device, with the
                                    // same fallback when building the key throws.
                                    columnMeasurement = currentRow.Measurements.Where(m => "EZ " + m.EZDevice_Type.ToString().Substring(2) + " " + m.EZDevice_Serial.ToString() == targetDeviceName && m.Type == MeasurementType.EZ_Speed).FirstOrDefault();
                                }
                                catch (NullReferenceException)
                                {
                                    string temp1IngersollRand1 = "";
                                    if (currentRow.Measurements.Any(m => m.EZDevice_Type == DeviceType.SE && m.EZDevice_Serial == targetDeviceName.Substring(10)))
                                        temp1IngersollRand1 = currentRow.Measurements.Where(m => m.EZDevice_Type == DeviceType.SE && m.EZDevice_Serial == targetDeviceName.Substring(10)).FirstOrDefault().EZDevice_Type + " " + currentRow.Measurements.Where(m => m.EZDevice_Type == DeviceType.SE && m.EZDevice_Serial == targetDeviceName.Substring(10)).FirstOrDefault().EZDevice_Serial;
                                    string temp2IngersollRand1 = "EZ" + targetDeviceName.Substring(3);
                                    if (temp1IngersollRand1 == temp2IngersollRand1)
                                        columnMeasurement = currentRow.Measurements.Where(m => m.EZDevice_Serial == targetDeviceName.Substring(10) && m.Type == MeasurementType.EZ_Speed).FirstOrDefault();
                                }
                                if (columnMeasurement is not null)
                                {
                                    // A measurement with no Radius uses
                                    // Constants.DEFAULT_RADIUS_OF_CURVATURE, so the speed
                                    // conversion always gets a radius.
                                    var radius = columnMeasurement.Radius.HasValue ? columnMeasurement.Radius.Value : Constants.DEFAULT_RADIUS_OF_CURVATURE;
                                    value = UnitConverters.ConvertEZEnergySpeedUnits(columnMeasurement.RawValue, radius);
                                }
                            }
                            //Energy Angle
                            else if (e.Column.FieldName.Contains("EZ Energy") && e.Column.FieldName.Contains("Angle") && currentRow is not null)
                            {
                                try
                                {
                                    // Looks up the EZ_Angle measurement, with the same fallback;
                                    // its raw value is shown without conversion.
                                    columnMeasurement = currentRow.Measurements.Where(m => "EZ " + m.EZDevice_Type.ToString().Substring(2) + " " + m.EZDevice_Serial.ToString() == targetDeviceName && m.Type == MeasurementType.EZ_Angle).FirstOrDefault();
                                }
                                catch (NullReferenceException)
                                {
                                    string temp1IngersollRand1 = "";
                                    if (currentRow.Measurements.Any(m => m.EZDevice_Type == DeviceType.SE && m.EZDevice_Serial == targetDeviceName.Substring(10)))
                                        temp1IngersollRand1 = currentRow.Measurements.Where(m => m.EZDevice_Type == DeviceType.SE && m.EZDevice_Serial == targetDeviceName.Substring(10)).FirstOrDefault().EZDevice_Type + " " + currentRow.Measurements.Where(m => m.EZDevice_Type == DeviceType.SE && m.EZDevice_Serial == targetDeviceName.Substring(10)).FirstOrDefault().EZDevice_Serial;
                                    string temp2IngersollRand1 = "EZ" + targetDeviceName.Substring(3);
                                    if (temp1IngersollRand1 == temp2IngersollRand1)
                                        columnMeasurement = currentRow.Measurements.Where(m => m.EZDevice_Serial == targetDeviceName.Substring(10) && m.Type == MeasurementType.EZ_Angle).FirstOrDefault();
                                }
                                if (columnMeasurement is not null)
                                {
                                    if (columnMeasurement.Type == MeasurementType.EZ_Angle)
                                    {
                                        value = columnMeasurement.RawValue;
                                    }
                                }
                            }
                            else if (e.Column.FieldName.Contains("EZ Energy") && e.Column.FieldName.Contains("Gap") && currentRow is not null)
                            {
                                //StanleyEnergy
                                columnMeasurement = currentRow.Measurements.Where(m => ("EZ " + m.EZDevice_Type.ToString().Substring(2) + " " + m.EZDevice_Serial.ToString() == targetDeviceName) && m.EZDevice_Type == DeviceType.SE && m.GetIsGapMeasurement(App.SessionSettings.EnergyForceUnits)).FirstOrDefault();

                                // The match also requires device type SE and a gap measurement
                                // under the session's energy force units. The cell is filled only
                                // when RawValue differs from the average in those units, and then
                                // shows the average in Gap_Inch. When the two are equal, value
                                // stays zero and the cell is blank.
                                if (columnMeasurement is not null)
                                    if (columnMeasurement.RawValue != columnMeasurement.GetAverageValue(App.SessionSettings.EnergyForceUnits))
                                        value = columnMeasurement.GetAverageValue(UnitsOfMeasurement_Legacy.Gap_Inch);
                            }
                            //EZ Kinetic
                            else if (e.Column.FieldName.Contains("EZ Kinetic") && currentRow is not null)
                            {
                                // Matches on Device.Name rather than the built key. A measurement
                                // whose Device is null throws here, and the outer catch leaves the
                                // cell blank.
                                columnMeasurement = currentRow.Measurements.Where(m => m.Device.Name == targetDeviceName).FirstOrDefault();

                                if (columnMeasurement is not null)
                                    value = columnMeasurement.RawValue;
                            }
                            //EZ Speed
                            else if (e.Column.FieldName.Contains("EZ Speed") && e.Column.FieldName.Contains("Gap") && currentRow is not null)
                            {
                                //IR Gap
                                columnMeasurement = currentRow.Measurements.Where(m => ("EZ " + m.EZDevice_Type.ToString().Substring(2) + " " + m.EZDevice_Serial.ToString() == targetDeviceName) && m.EZDevice_Type == DeviceType.IR).FirstOrDefault();

                                // The gap check runs after choosing the first IR match. If that
                                // first match is not a gap measurement the cell stays blank, even
                                // if a later IR measurement is one.
                                if (columnMeasurement is not null && columnMeasurement.GetIsGapMeasurement(App.SessionSettings.SpeedUnits))
                                    value = columnMeasurement.GetAverageValue(App.SessionSettings.SpeedUnits);
                            }
                            else if (e.Column.FieldName.Contains("EZ Speed") && currentRow is not null)
                            {
                                // This generic speed branch must stay after the "Gap" one, or gap
                                // columns would take it. It accepts the first key match of any
                                // type and device type.
                                columnMeasurement = currentRow.Measurements.Where(m => "EZ " + m.EZDevice_Type.ToString().Substring(2) + " " + m.EZDevice_Serial.ToString() == targetDeviceName).FirstOrDefault();

                                if (columnMeasurement is not null)
                                {
                                    value = UnitConverters.ConvertEZSpeedUnits(columnMeasurement.RawValue);
                                }
                            }
                            //Next Gen
                            else if (e.Column.FieldName.Contains("Next Gen") && currentRow is not null)
                            {
                                // Next Gen takes the first measurement matching the key, of any
                                // type, and shows its raw value.
                                columnMeasurement = currentRow.Measurements.Where(m => ("EZ " + m.EZDevice_Type.ToString().Substring(2) + " " + m.EZDevice_Serial.ToString() == targetDeviceName)).FirstOrDefault();

                                if (columnMeasurement is not null)
                                    value = columnMeasurement.RawValue;
                            }
                            //Pinch
                            else if (e.Column.FieldName.Contains("EZ Pinch") && currentRow is not null)
                            {
                                // Pinch also takes the first key match of any type, and converts
                                // its raw value to pinch force units.
                                columnMeasurement = currentRow.Measurements.Where(m => ("EZ " + m.EZDevice_Type.ToString().Substring(2) + " " + m.EZDevice_Serial.ToString() == targetDeviceName)).FirstOrDefault();

                                if (columnMeasurement is not null)
                                    value = UnitConverters.ConvertEZPinchForceUnits(columnMeasurement.RawValue);
                            }

                            // NaN passes the outer check because NaN compares unequal to zero, and
                            // is shown as "~". Every other value except zero is written as a
                            // number.
                            if (value != 0)
                                if (double.IsNaN(value))
                                    e.Value = "~";
                                else if (value != 0)
                                    e.Value = value;
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception from the lookups or conversions ends the call without
                        // setting e.Value, so that cell stays blank while other cells still
                        // render.
                        return;
                    }
                }
            }
        }
    }
}
