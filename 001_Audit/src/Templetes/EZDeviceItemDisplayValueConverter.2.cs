/*
 * Turns a multi-binding's device reading into a display string made of a number and a unit
 * abbreviation. The device type chooses a unit setting from the session settings. The raw reading
 * is then parsed and run through the converter that matches the device. The resulting abbreviation
 * sets how many decimals are shown. The converter parameter names the field being shown: "Three"
 * turns a pressure value into a millisecond time, and "Two" or "Three" hide a force-pod value. The
 * conversion is one-way.
 */
namespace Audit.Templetes
{
    using CalvoMex.EZAnything.Data;
    using Audit.Converters;
    using CalvoMex.EZAnything.Utils;
    using System;
    using System.Windows.Data;
    public class EZDeviceItemDisplayValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Slots 1 and 3 must hold a device type and a reading, and slot 2 a mode; slot 4 may be
            // null. The binding must always supply at least five values.
            if (values [ 1 ] is DeviceType && values [ 3 ] != null)
            {
                // Every branch of the chain below assigns this except the accelerometer branch,
                // which returns first.
                UnitsOfMeasurement_Legacy units;
                DeviceMode deviceMode;
                DeviceType deviceType = (DeviceType) values [ 1 ];
                if (deviceType == DeviceType.NEXTGEN_INCLINOMETER)
                {
                    units = App.SessionSettings.EnergyUnits;
                }
                else if (deviceType == DeviceType.EZSpeed)
                {
                    units = App.SessionSettings.SpeedUnits;
                }
                else if (deviceType == DeviceType.NEXTGEN_ACCELEROMETER)
                {
                    return string.Empty;
                }
                else if (deviceType == DeviceType.ForcePod)
                {
                    units = App.SessionSettings.PinchForceUnits;
                }
                else //EZ-PRES-S410 -HE
                {
                    // Any device type not matched above, pressure included, falls back to the
                    // pressure unit setting.
                    units = App.SessionSettings.PressureUnits;
                }
                double Value;
                // The abbreviation drives two later choices: whether the pressure conversion is
                // skipped, and which number format is used.
                string strUnits = Audit.Utility.GetUnitAbbrevation(units);
                // The mode is checked only after the unit lookup, so an accelerometer still
                // returns an empty string even when its mode is missing.
                if (!(values [ 2 ] is DeviceMode))
                {
                    return string.Empty;
                }
                deviceMode = (DeviceMode) values [ 2 ];
                // If parsing fails, Value stays 0, so a non-numeric reading is shown as zero
                // rather than hidden. For example, "abc" with Pa gives "0 Pa".
                double.TryParse(values [ 3 ].ToString( ), out Value);
                double angle;
                // The angle is used only by the inclinometer conversion. A null or non-numeric
                // slot leaves it at 0.
                double.TryParse(System.Convert.ToString(values [ 4 ]), out angle);

                if (parameter != null)
                {
                    // For a pressure device the "Three" field is a time reading, so its unit
                    // becomes "ms" regardless of the pressure unit setting; the later pressure
                    // conversion is skipped for it.
                    if (parameter.ToString( ) == "Three" && deviceType == DeviceType.EZPressure)
                    {
                        strUnits = "ms";
                    }
                }
                // At most one conversion applies. An inclinometer in any mode other than
                // Inclinometer keeps its parsed value unchanged, and a pressure time reading
                // ("ms") is not converted.
                if (deviceType == DeviceType.EZPressure && strUnits != "ms")
                {
                    Value = UnitConverters.ConvertEZPressureUnits(Value);
                }
                else if (deviceType == DeviceType.NEXTGEN_INCLINOMETER && deviceMode == DeviceMode.Inclinometer)
                {
                    //Inclinometer only
                    Value = Converter.ConvertAngularSpeedUnits(Value, units, angle);
                }
                else if (deviceType == DeviceType.EZSpeed)
                {
                    Value = UnitConverters.ConvertEZSpeedUnits(Value);
                }
                else if (deviceType == DeviceType.NEXTGEN_ACCELEROMETER)
                {
                    if (parameter != null)
                    {
                        if (parameter.ToString( ) == "Two" || parameter.ToString( ) == "Three")
                        {
                            return null;
                        }
                    }
                    Value = UnitConverters.ConvertGyroUnits(Value, App.SessionSettings.NextGenGyroUnits);
                }
                else if (deviceType == DeviceType.ForcePod)
                {
                    if (parameter != null)
                    {
                        // For these two fields a force pod returns null rather than an empty
                        // string, so the target gets no text at all.
                        if (parameter.ToString() == "Two" || parameter.ToString() == "Three")
                        {
                            return null;
                        }
                    }
                    Value = UnitConverters.ConvertEZPinchForceUnits(Value);
                }
                // The abbreviation alone picks the decimal count, whatever the device. For
                // example, 3.14159 with "J" gives "3.14 J", and 1234.6 with "Pa" gives "1,235 Pa"
                // when the current culture groups thousands with commas. The grouping and decimal
                // marks follow the current culture.
                if (strUnits == "J")
                {
                    return string.Format("{0:n2} {1}", Value, strUnits);
                }
                else if (strUnits == "deg")
                {
                    return string.Format("{0:n1} {1}", Value, strUnits);
                }
                else if (strUnits == "deg/s")
                {
                    return string.Format("{0:n1} {1}", Value, strUnits);
                }
                else if (strUnits == "ms")
                {
                    // Millisecond times are shown as whole numbers.
                    return string.Format("{0:n0} {1}", Value, strUnits);
                }
                else if (strUnits == "mm/s")
                {
                    return string.Format("{0:n0} {1}", Value, strUnits);
                }
                else if (strUnits == "ft/s")
                {
                    return string.Format("{0:n3} {1}", Value, strUnits);
                }
                else if (strUnits == "m/s")
                {
                    return string.Format("{0:n3} {1}", Value, strUnits);
                }
                else if (strUnits == "N")
                {
                    return string.Format("{0:n0} {1}", Value, strUnits);
                }
                else if (strUnits == "lbs")
                {
                    return string.Format("{0:n2} {1}", Value, strUnits);
                }
                else if (strUnits == "kgs")
                {
                    return string.Format("{0:n2} {1}", Value, strUnits);
                }
                else if (strUnits == "Pa")
                {
                    return string.Format("{0:n0} {1}", Value, strUnits);
                }
                else if (strUnits == "mbar")
                {
                    return string.Format("{0:n2} {1}", Value, strUnits);
                }
                else if (strUnits == "mmHg")
                {
                    return string.Format("{0:n2} {1}", Value, strUnits);
                }
                else if (strUnits == "mmH2O")
                {
                    return string.Format("{0:n1} {1}", Value, strUnits);
                }
                else
                {
                    // Any abbreviation not listed above gets two decimals.
                    return string.Format("{0:n2} {1}", Value, strUnits);
                }
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// Nothing is converted back, so edits to the target never reach the bound sources.
        /// </summary>
        public object [] ConvertBack(object value, Type [] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
