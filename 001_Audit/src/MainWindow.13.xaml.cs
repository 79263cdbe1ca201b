/*
 * Fills the measurement grid's unbound columns on request. For each requested cell, the handler
 * takes the row's complete measurement from the main view model's filtered list, reads a device
 * label from the column's Tag, and reads which quantity to show from the column's FieldName. Most
 * branches match a measurement by rebuilding an "EZ ..." label from its device type and serial,
 * and energy-style columns retry EZRemote devices by serial alone when that throws. Pressure
 * values go through convert, while force and speed go through the session's unit converters.
 * Exceptions while resolving a cell are swallowed, and a result of zero is never written, so both
 * leave the cell without a value.
 */
using Audit.Services;
using Audit.View;
using Audit.Windows;
using DevExpress.DalratraPrinting;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using CalvoMex.EZAnything.Helper;
using MahApps.Metro.Controls;
using System;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;


namespace Audit
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : DevExpress.Garsator.Ribbon.DXRibbonWindow
    {
        /// <summary>
        /// Supplies the rows the handler reads. The grid's ListSourceRowIndex is used directly as
        /// an index into CompleteMeasurementsViewModel.FilteredMeasurements, so the grid has to
        /// list rows in the same order as that collection.
        /// </summary>
        private readonly Data.ViewModels.MainViewModel mainViewModel;

        internal ComboBoxItem Time;
        internal ComboBoxItem Angle;

        /// <summary>
        /// The grid calls this once per unbound cell. A get request resolves a single double and
        /// stores it in e.Value, and every other request passes through untouched.
        /// </summary>
        private void measurementGrid_CustomUnboundColumnData(object sender, DevExpress.Garsator.Grid.GridColumnDataEventArgs e)
        {
            // Only get requests are served; values the grid pushes back through this event are
            // ignored.
            if (e.IsGetData)
            {
                // An empty filtered list skips all lookups, so no cell receives a value.
                if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements.Any())
                {
                    try
                    {
                        // A row with no measurements leaves the cell empty. A row index past the
                        // end of the list throws, and the catch at the bottom swallows that.
                        if (mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements[e.ListSourceRowIndex].Measurements.Any())
                        {
                            //EZ Pressure                            

                            double MeasValue = 0;
                            CompleteMeasurement completeMeasurement = mainViewModel.CompleteMeasurementsViewModel.FilteredMeasurements[e.ListSourceRowIndex];
                            // The Tag carries the device label to match, for example "EZ Remote
                            // 1234". A missing Tag becomes an empty string, which none of the
                            // rebuilt "EZ ..." labels can equal.
                            string targetDeviceName = e.Column.Tag?.ToString() ?? string.Empty;
                            Measurement measurementinfo = null;

                            // Branches test substrings of FieldName in order, so a name holding
                            // several keywords takes the first branch that fits. A name that fits
                            // none leaves MeasValue at zero.
                            if (e.Column.FieldName.Contains("EZ Pressure") && e.Column.FieldName.Contains("Peak") && completeMeasurement != null)
                            {       
                                // The label is rebuilt as "EZ " + the device type name minus its
                                // first two characters + " " + the serial: type EZRemote with
                                // serial 1234 gives "EZ Remote 1234". The first pressure
                                // measurement of that device supplies its peak RawValue, converted
                                // to the session pressure unit.
                                measurementinfo = completeMeasurement.Measurements.Where(m => "EZ " + m.EZDevice_Type.ToString().Substring(2) + " " + m.EZDevice_Serial.ToString() == targetDeviceName && m.Type == CalvoMex.EZAnything.Data.MeasurementType.Pressure).FirstOrDefault();
                                if (measurementinfo != null) MeasValue = convert(measurementinfo.RawValue);
                                
                            }
                            else if (e.Column.FieldName.Contains("EZ Pressure") && e.Column.FieldName.Contains("Vacuum") && completeMeasurement != null)
                            {
                                measurementinfo = completeMeasurement.Measurements.Where(m => "EZ " + m.EZDevice_Type.ToString().Substring(2) + " " + m.EZDevice_Serial.ToString() == targetDeviceName && m.Type == CalvoMex.EZAnything.Data.MeasurementType.Pressure).FirstOrDefault();
                                // The vacuum column reads RawHighestUnclosedValue from the same
                                // pressure measurement and converts it the same way as the peak.
                                if (measurementinfo != null) MeasValue = convert(measurementinfo.RawHighestUnclosedValue);
                            }
                            else if (e.Column.FieldName.Contains("EZ Pressure") && e.Column.FieldName.Contains("Time") && completeMeasurement != null)
                            {                                
                                measurementinfo = completeMeasurement.Measurements.Where(m => "EZ " + m.EZDevice_Type.ToString().Substring(2) + " " + m.EZDevice_Serial.ToString() == targetDeviceName && m.Type == CalvoMex.EZAnything.Data.MeasurementType.Pressure).FirstOrDefault();
                                // The time column shows LowestClosedValue as stored, with no unit
                                // conversion.
                                if (measurementinfo != null) MeasValue = measurementinfo.LowestClosedValue;
                            }
                            //EZ Energy
                            else if (e.Column.FieldName.Contains("EZ Energy") && e.Column.FieldName.Contains("EnergyMeas") && completeMeasurement != null)
                            {
                                // Rebuilding the label calls ToString on each serial, so a null
                                // serial, for example, throws NullReferenceException. The catch
                                // below then retries EZRemote devices by serial alone.
                                try
                                {
                                    measurementinfo = completeMeasurement.Measurements.Where(m => "EZ " + m.EZDevice_Type.ToString().Substring(2) + " " + m.EZDevice_Serial.ToString() == targetDeviceName && m.Type == CalvoMex.EZAnything.Data.MeasurementType.Energy).FirstOrDefault();
                                }
                                catch (System.NullReferenceException)
                                {
                                    string compareCheck = "";
                                    // Substring(10) drops the first ten characters, so "EZ Remote
                                    // 1234" leaves "1234". A tag shorter than ten characters
                                    // throws ArgumentOutOfRangeException here, and the outer catch
                                    // swallows it.
                                    if (completeMeasurement.Measurements.Any(m => m.EZDevice_Type == CalvoMex.EZAnything.Data.DeviceType.EZRemote && m.EZDevice_Serial == targetDeviceName.Substring(10)))
                                    {
                                        // compareCheck becomes the type name plus serial of the
                                        // first matching EZRemote measurement, for example
                                        // "EZRemote 1234". It stays empty when no such measurement
                                        // exists.
                                        compareCheck = completeMeasurement.Measurements.Where(m => m.EZDevice_Type == CalvoMex.EZAnything.Data.DeviceType.EZRemote && m.EZDevice_Serial == targetDeviceName.Substring(10)).First().EZDevice_Type.ToString() + " " + completeMeasurement.Measurements.Where(m => m.EZDevice_Type == CalvoMex.EZAnything.Data.DeviceType.EZRemote && m.EZDevice_Serial == targetDeviceName.Substring(10)).First().EZDevice_Serial.ToString();
                                    }
                                    // The tag is rewritten into the same form: "EZ" + "Remote
                                    // 1234" gives "EZRemote 1234". The two strings agree only when
                                    // the tag names an EZRemote that has that serial.
                                    string compareCheck2 ="EZ"+ targetDeviceName.Substring(3);
                                    // On agreement, the energy measurement is looked up by serial
                                    // and type only, without rebuilding any label.
                                    if (compareCheck == compareCheck2)
                                        measurementinfo = completeMeasurement.Measurements.Where(m =>  m.EZDevice_Serial==targetDeviceName.Substring(10) && m.Type == CalvoMex.EZAnything.Data.MeasurementType.Energy).FirstOrDefault();
                                }
                                if (measurementinfo != null)
                                {
                                    // Energy is shown as RawValue, with no unit conversion.
                                    if (measurementinfo.Type == CalvoMex.EZAnything.Data.MeasurementType.Energy) { MeasValue = measurementinfo.RawValue; }
                                }

                            }
                            else if(e.Column.FieldName.Contains("EZ Energy") && e.Column.FieldName.Contains("Force") && completeMeasurement != null)
                            {
                                // Uses the same label lookup and EZRemote fallback as the energy
                                // column, here for Force measurements.
                                try
                                {
                                    measurementinfo = completeMeasurement.Measurements.Where(m => "EZ " + m.EZDevice_Type.ToString().Substring(2) + " " + m.EZDevice_Serial.ToString() == targetDeviceName && m.Type == CalvoMex.EZAnything.Data.MeasurementType.Force).FirstOrDefault();
                                }
                                catch (System.NullReferenceException)
                                {
                                    string compareCheck = "";
                                    if (completeMeasurement.Measurements.Any(m => m.EZDevice_Type == CalvoMex.EZAnything.Data.DeviceType.EZRemote && m.EZDevice_Serial == targetDeviceName.Substring(10)))
                                    {
                                        compareCheck = completeMeasurement.Measurements.Where(m => m.EZDevice_Type == CalvoMex.EZAnything.Data.DeviceType.EZRemote && m.EZDevice_Serial == targetDeviceName.Substring(10)).First().EZDevice_Type.ToString() + " " + completeMeasurement.Measurements.Where(m => m.EZDevice_Type == CalvoMex.EZAnything.Data.DeviceType.EZRemote && m.EZDevice_Serial == targetDeviceName.Substring(10)).First().EZDevice_Serial.ToString();
                                    }
                                    string compareCheck2 = "EZ" + targetDeviceName.Substring(3);
                                    if (compareCheck == compareCheck2)
                                        measurementinfo = completeMeasurement.Measurements.Where(m => m.EZDevice_Serial == targetDeviceName.Substring(10) && m.Type == CalvoMex.EZAnything.Data.MeasurementType.Force).FirstOrDefault();
                                }
                                if (measurementinfo != null)
                                {
                                    // Force is converted to App.SessionSettings.EnergyForceUnits.
                                    if (measurementinfo.Type == CalvoMex.EZAnything.Data.MeasurementType.Force) { MeasValue = Converters.UnitConverters.ConvertForceUnits(measurementinfo.RawValue, App.SessionSettings.EnergyForceUnits); }
                                }
                            }
                            else if (e.Column.FieldName.Contains("EZ Energy") && e.Column.FieldName.Contains("Speed") && completeMeasurement != null)
                            {
                                try
                                {
                                    // Either linear Speed or RotationalSpeed qualifies, and
                                    // whichever comes first in Measurements is used.
                                    measurementinfo = completeMeasurement.Measurements.Where(m => "EZ " + m.EZDevice_Type.ToString().Substring(2) + " " + m.EZDevice_Serial.ToString() == targetDeviceName && (m.Type == CalvoMex.EZAnything.Data.MeasurementType.Speed || m.Type == CalvoMex.EZAnything.Data.MeasurementType.RotationalSpeed)).FirstOrDefault();
                                }
                                catch (System.NullReferenceException)
                                {
                                    string compareCheck = "";
                                    if (completeMeasurement.Measurements.Any(m => m.EZDevice_Type == CalvoMex.EZAnything.Data.DeviceType.EZRemote && m.EZDevice_Serial == targetDeviceName.Substring(10)))
                                    {
                                        compareCheck = completeMeasurement.Measurements.Where(m => m.EZDevice_Type == CalvoMex.EZAnything.Data.DeviceType.EZRemote && m.EZDevice_Serial == targetDeviceName.Substring(10)).First().EZDevice_Type.ToString() + " " + completeMeasurement.Measurements.Where(m => m.EZDevice_Type == CalvoMex.EZAnything.Data.DeviceType.EZRemote && m.EZDevice_Serial == targetDeviceName.Substring(10)).First().EZDevice_Serial.ToString();
                                    }
                                    string compareCheck2 = "EZ" + targetDeviceName.Substring(3);
                                    if (compareCheck == compareCheck2)
                                        measurementinfo = completeMeasurement.Measurements.Where(m => m.EZDevice_Serial == targetDeviceName.Substring(10) && (m.Type == CalvoMex.EZAnything.Data.MeasurementType.Speed || m.Type == CalvoMex.EZAnything.Data.MeasurementType.RotationalSpeed)).FirstOrDefault();
                                }
                                if (measurementinfo != null)
                                {
                                    if (measurementinfo.Type == CalvoMex.EZAnything.Data.MeasurementType.Speed)
                                    {
                                        // Linear speed is converted only when the chosen unit is
                                        // not MilliInchPerSecond; in that unit RawValue is shown
                                        // directly, as is any rotational speed.
                                        if (App.SessionSettings.EnergySpeedUnits != CalvoMex.EZAnything.Data.UnitsOfMeasurement.MilliInchPerSecond) MeasValue = Converters.UnitConverters.ConvertSpeedUnits(measurementinfo.RawValue, App.SessionSettings.EnergySpeedUnits);
                                        else MeasValue = measurementinfo.RawValue;
                                    }
                                    else if (measurementinfo.Type == CalvoMex.EZAnything.Data.MeasurementType.RotationalSpeed) { MeasValue = measurementinfo.RawValue; }
                                }
                            }
                            else if(e.Column.FieldName.Contains("EZ Energy") && e.Column.FieldName.Contains("Angle") && completeMeasurement != null)
                            {
                                try
                                {
                                    // Uses the same lookup and fallback for Angle measurements,
                                    // shown as RawValue.
                                    measurementinfo = completeMeasurement.Measurements.Where(m => "EZ " + m.EZDevice_Type.ToString().Substring(2) + " " + m.EZDevice_Serial.ToString() == targetDeviceName && m.Type == CalvoMex.EZAnything.Data.MeasurementType.Angle).FirstOrDefault();
                                }
                                catch (System.NullReferenceException)
                                {
                                    string compareCheck = "";
                                    if (completeMeasurement.Measurements.Any(m => m.EZDevice_Type == CalvoMex.EZAnything.Data.DeviceType.EZRemote && m.EZDevice_Serial == targetDeviceName.Substring(10)))
                                    {
                                        compareCheck = completeMeasurement.Measurements.Where(m => m.EZDevice_Type == CalvoMex.EZAnything.Data.DeviceType.EZRemote && m.EZDevice_Serial == targetDeviceName.Substring(10)).First().EZDevice_Type.ToString() + " " + completeMeasurement.Measurements.Where(m => m.EZDevice_Type == CalvoMex.EZAnything.Data.DeviceType.EZRemote && m.EZDevice_Serial == targetDeviceName.Substring(10)).First().EZDevice_Serial.ToString();
                                    }
                                    string compareCheck2 = "EZ" + targetDeviceName.Substring(3);
                                    if (compareCheck == compareCheck2)
                                        measurementinfo = completeMeasurement.Measurements.Where(m =>  m.EZDevice_Serial == targetDeviceName.Substring(10) && m.Type == CalvoMex.EZAnything.Data.MeasurementType.Angle).FirstOrDefault();
                                }
                                if (measurementinfo != null)
                                {
                                    if (measurementinfo.Type == CalvoMex.EZAnything.Data.MeasurementType.Angle) { MeasValue = measurementinfo.RawValue; }
                                }
                            }
                            //EZ Kinetic
                            else if (e.Column.FieldName.Contains("EZ Kinetic") && completeMeasurement != null)
                            {
                                // Kinetic columns compare the tag with Device.Name instead of a
                                // rebuilt label, apply no type filter and have no fallback. A null
                                // Device throws, and the outer catch swallows it.
                                measurementinfo = completeMeasurement.Measurements.Where(m => m.Device.Name == targetDeviceName).FirstOrDefault();
                                if (measurementinfo != null) MeasValue = measurementinfo.RawValue;                                
                            }
                            //EZ Speed
                            else if (e.Column.FieldName.Contains("EZ Speed") && completeMeasurement != null)
                            {
                                // Speed columns use the rebuilt label without a type filter, so
                                // the device's first measurement of any type is converted to
                                // App.SessionSettings.SpeedUnits.
                                measurementinfo = completeMeasurement.Measurements.Where(m => "EZ " + m.EZDevice_Type.ToString().Substring(2) + " " + m.EZDevice_Serial.ToString() == targetDeviceName).FirstOrDefault();
                                if (measurementinfo != null) MeasValue = Converters.UnitConverters.ConvertSpeedUnits(measurementinfo.RawValue, App.SessionSettings.SpeedUnits);                                
                            }

                            // Only a nonzero result is written. A missing measurement, a true
                            // reading of zero and an unsupported pressure unit from convert
                            // therefore all leave the cell without a value.
                            if (MeasValue != 0) { e.Value = MeasValue; }

                        }
                    }
                    catch (Exception) { }
                }
            }
        }
        /// <summary>
        /// Converts a raw pressure in millibar into App.SessionSettings.PressureUnits. Millibar
        /// returns the input unchanged.
        /// </summary>
        private double convert(double rawpressure)
        {
            // Each case scales millibar into the session unit: 1013.25 mbar gives 101325 Pa, 1000
            // mbar gives 750.06 mmHg after rounding to two places, and 10 mbar gives 102.0 mmH2O
            // after rounding 101.97 to one place.
            switch (App.SessionSettings.PressureUnits)
            {
                case UnitsOfMeasurement.Millibar:
                    return rawpressure;
                case UnitsOfMeasurement.Pascal:
                    return rawpressure * 100;
                case UnitsOfMeasurement.MillimeterOfMercury:
                    return Math.Round(rawpressure * 0.75006157584566, 2);
                case UnitsOfMeasurement.MillimeterOfWater:
                    return Math.Round(rawpressure * 10.197162129779, 1);
                default:
                    // Any other unit yields 0, which the grid handler treats as no value, so
                    // pressure cells stay empty.
                    return 0;
            }
        }
    }
}
