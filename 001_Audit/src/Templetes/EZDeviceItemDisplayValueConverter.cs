using Audit.Converters;
using CalvoMex.EZAnything.Data;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Audit.Templetes
{
    /// <summary>
    /// Builds the display text for one device reading from a multi-binding: the value converted to
    /// the session's unit for that device type, with a fixed number of decimals per unit.
    /// </summary>
    public class EZDeviceItemDisplayValueConverter : IMultiValueConverter
    {
        /// <summary>
        ///  Values[0] of type EZDeviceItem, , Values[1] of type DeviceType.  Values[1], 2, and 3 are dependency property values that are bound to the device
        ///  and are used so that this converter is also used to update the display when the binding values are changed after the Pressure/Energy/Speed value is created.
        ///  By using Binding instead of bindign properties that do not belong to any object are fired when the values are changed.  Notice TargetNullValue="-" 
        ///  no longer works when using values from 0 to 3.  Because we are binding to them and updating them when the do not exist we will no longer see
        ///  the "-" dash symbol.
        /// </summary>
        /// <param name="values">Values[0] of type EZDeviceItem, Values[1] of type DeviceType,
        /// Values[2] of type LastUsedUnitCalDataMode, Values[3] of type LastUsedMetricUnitCalData,
        /// Values[4] of type LastUsedNonMetricUnitCalData</param>
        /// <param name="targetType">Should be set to type string</param>
        /// <param name="parameter">null</param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            UnitsOfMeasurement UnitTypeSetting;
            DeviceMode LastUsedUnitCalDataMode;
            double valueInDecimal;
            string unitAbbrevation;


            // Only the device type and the metric value are null-checked. A null values[4] throws
            // in ToString, and the catch turns that into an empty string as well.
            if (values[1] == null || values[3] == null)
            {
                return string.Empty;
            }
            else
            {
                try
                {
                    // An unset device type cannot be cast to DeviceType, so it returns an empty
                    // string before any lookup.
                    if (values[1] == DependencyProperty.UnsetValue)
                    {
                        return string.Empty;
                    }

                    string rawValue;
                    double nonMetricUnits;

                    DeviceType TypeOfDevice = (DeviceType)values[1];

                    // Anything that is neither energy nor speed, including kinetic, multi and gyro
                    // devices, takes the pressure unit setting.
                    if (TypeOfDevice == DeviceType.EZEnergy)
                        UnitTypeSetting = App.SessionSettings.EnergyUnits;
                    else if (TypeOfDevice == DeviceType.EZSpeed)
                        UnitTypeSetting = App.SessionSettings.SpeedUnits;
                    else
                        UnitTypeSetting = App.SessionSettings.PressureUnits;

                    unitAbbrevation = Utility.GetUnitAbbrevation(UnitTypeSetting);

                    // When no mode is bound yet, a default is picked per device type, so the
                    // EZGyro check below still has a value to test.
                    if (values[2] == DependencyProperty.UnsetValue)
                    {
                        switch (TypeOfDevice)
                        {
                            case DeviceType.EZEnergy:
                            case DeviceType.EZKinetic:
                                LastUsedUnitCalDataMode = DeviceMode.Normal;
                                break;
                            case DeviceType.EZSpeed:
                            case DeviceType.EZMulti:
                            case DeviceType.EZGyro:
                                LastUsedUnitCalDataMode = DeviceMode.EZGyro;
                                break;
                            case DeviceType.EZPressure:
                                LastUsedUnitCalDataMode = DeviceMode.Dynamo;
                                break;
                            default:
                                LastUsedUnitCalDataMode = DeviceMode.EZGyro;
                                break;
                        }
                    }
                    else
                    {
                        LastUsedUnitCalDataMode = (DeviceMode)values[2];
                    }

                    //Service center was letting users reset a device in the middle of a test.  This would erased all data and things would crash.
                    //Ignore if the value is unset and move back to 0.  the 6 lines of code transition from possible error to 0.
                    rawValue = "0";
                    // A reading that is not bound yet shows as 0 instead of failing.
                    if (!(values[3] == DependencyProperty.UnsetValue))
                        rawValue = values[3].ToString();

                    // The return value is ignored, so text that fails to parse leaves
                    // valueInDecimal at 0 and shows as zero, not as an error.
                    Double.TryParse(rawValue, out valueInDecimal);


                    //Service center was letting users reset a device in the middle of a test.  This would erased all data and things would crash.
                    //Ignore if the value is unset and move back to 0.  the 6 lines of code transition from possible error to 0.
                    rawValue = "0";
                    if (!(values[4] == DependencyProperty.UnsetValue))
                        rawValue = values[4].ToString();

                    Double.TryParse(rawValue, out nonMetricUnits);

                    if (parameter != null)
                    {
                        // The "Three" parameter relabels a pressure reading as "ms", so it is then
                        // printed with no decimals, e.g. 12.6 gives "13 ms". The pressure unit
                        // conversion below is skipped for it.
                        if (parameter.ToString() == "Three")
                        {
                            if (TypeOfDevice == DeviceType.EZPressure)
                            {
                                unitAbbrevation = "ms";
                            }
                        }
                    }

                    if (TypeOfDevice == DeviceType.EZPressure && unitAbbrevation != "ms")
                    {
                        valueInDecimal = UnitConverters.ConvertEZPressureUnits(valueInDecimal);
                    }
                    else if (TypeOfDevice == DeviceType.EZEnergy && LastUsedUnitCalDataMode == DeviceMode.EZGyro)
                    {
                        valueInDecimal = CalvoMex.EZAnything.Utils.Converter.ConvertAngularSpeedUnits(valueInDecimal, UnitTypeSetting, nonMetricUnits);
                    }
                    else if (TypeOfDevice == DeviceType.EZSpeed)
                    {
                        valueInDecimal = UnitConverters.ConvertEZSpeedUnits(valueInDecimal);
                    }

                    // Decimals depend only on the final abbreviation, not on the device type. The
                    // format uses the current thread culture, not the culture argument, so 1234.5
                    // "J" shows as "1,234.50 J" under a culture that groups with commas.
                    if (unitAbbrevation == "J")
                    {
                        return string.Format("{0:n2} {1}", valueInDecimal, unitAbbrevation);
                    }
                    else if (unitAbbrevation == "deg")
                    {
                        return string.Format("{0:n1} {1}", valueInDecimal, unitAbbrevation);
                    }
                    else if (unitAbbrevation == "deg/s")
                    {
                        return string.Format("{0:n1} {1}", valueInDecimal, unitAbbrevation);
                    }
                    else if (unitAbbrevation == "ms")
                    {
                        return string.Format("{0:n0} {1}", valueInDecimal, unitAbbrevation);
                    }
                    else if (unitAbbrevation == "mm/s")
                    {
                        return string.Format("{0:n0} {1}", valueInDecimal, unitAbbrevation);
                    }
                    else if (unitAbbrevation == "ft/s")
                    {
                        return string.Format("{0:n3} {1}", valueInDecimal, unitAbbrevation);
                    }
                    else if (unitAbbrevation == "m/s")
                    {
                        return string.Format("{0:n3} {1}", valueInDecimal, unitAbbrevation);
                    }
                    else if (unitAbbrevation == "N")
                    {
                        return string.Format("{0:n0} {1}", valueInDecimal, unitAbbrevation);
                    }
                    else if (unitAbbrevation == "lbs")
                    {
                        return string.Format("{0:n2} {1}", valueInDecimal, unitAbbrevation);
                    }
                    else if (unitAbbrevation == "kgs")
                    {
                        return string.Format("{0:n2} {1}", valueInDecimal, unitAbbrevation);
                    }
                    else if (unitAbbrevation == "Pa")
                    {
                        return string.Format("{0:n0} {1}", valueInDecimal, unitAbbrevation);
                    }
                    else if (unitAbbrevation == "mbar")
                    {
                        return string.Format("{0:n2} {1}", valueInDecimal, unitAbbrevation);
                    }
                    else if (unitAbbrevation == "mmHg")
                    {
                        return string.Format("{0:n2} {1}", valueInDecimal, unitAbbrevation);
                    }
                    else if (unitAbbrevation == "mmH2O")
                    {
                        return string.Format("{0:n1} {1}", valueInDecimal, unitAbbrevation);
                    }
                    else
                    {
                        // Any abbreviation not listed above gets two decimals.
                        return string.Format("{0:n2} {1}", valueInDecimal, unitAbbrevation);
                    }
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Not implemted.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
