/*
 * Stateless helpers that translate between device protocol text and the application's enums and
 * display strings. Some decode fixed-position digit fields in device messages into doubles, or
 * render a setting string as a string of bits. FormatMessageNumber renders a double as the
 * four-character field for a given device type and unit. The rest are lookup switches: device
 * names to DeviceType, modes to combo indexes, EZUnits to legacy units or abbreviations, and door
 * labels or digit codes to door enums. Most lookups return a fallback value for unmatched input,
 * while GetModeIndex and FormatMessageNumber throw.
 */
namespace CalvoMex.EZAnything.Utils
{
    using System;
    using System.Collections;
    using System.Globalization;
    using System.IO;
    using System.Linq;

    using CalvoMex.EZAnything.Data;
    using CalvoMex.EZAnything.Extensions;

    public class Utility
    {
        /// <summary>
        ///     This method provides the functionality of converting a settings string for many of
        ///     the settings into a binary string.
        /// </summary>
        /// <param name="settingString">
        ///     String to be converted from its text representation,
        ///     into its binary representation.
        /// </param>
        /// <returns>
        ///     Binary representation of a setting string.
        /// </returns>
        public static string GetBinaryString(string settingString)
            => new BitArray(System.Text.Encoding.ASCII.GetBytes(settingString))
                .Cast<bool>()
                .Reverse()
                .Aggregate("", (current, b) => current + (b ? "1" : "0"));

        /// <summary>
        ///     This method provides the functionality of generating a double random number.
        /// </summary>
        /// <param name="minimum">
        ///     Lower Bound of the random number.
        /// </param>
        /// <param name="maximum">
        ///     Upper Bound of the random number.
        /// </param>
        /// <returns>
        ///     Random Double.
        /// </returns>
        public static double GetRandomNumber(double minimum, double maximum)
        {
            // Each call builds a new generator seeded from the clock's tick count, cast to int.
            var random = new Random((int)DateTime.Now.Ticks);
            // Scales NextDouble's range [0, 1) onto [minimum, maximum); with minimum 2 and maximum
            // 5, a draw of 0.5 gives 3.5. Reversed bounds still work and give a value in (maximum,
            // minimum].
            return (random.NextDouble() * (maximum - minimum)) + minimum;
        }

        /// <summary>
        ///     This method provides the functionality of converting a binary representation of a
        ///     number into a double.
        /// </summary>
        /// <param name="message">
        ///     Binary Representation of a number.
        /// </param>
        /// <returns>
        ///     Double Representation.
        /// </returns>
        public static double NumberFrom8ByteFloatingPoint(string message)
        {
            // Fixed offsets: sign at 6, exponent sign at 7, two exponent digits at 8–9 and four
            // mantissa digits at 10–13. The first six characters are ignored, and a message
            // shorter than 14 characters makes Substring throw.
            var sign = message.Substring(6, 1);
            var exponentSign = message.Substring(7, 1);
            var exponent = message.Substring(8, 2);
            var mantissa = message.Substring(10, 4);

            double result;

            // Only "0" means positive; any other character in either sign slot is read as
            // negative.
            var exponentSignNumber = exponentSign == "0" ? "+" : "-";
            var signNumber = sign == "0" ? "+" : "-";
            var mantissaNumber = mantissa.Substring(0, 1) + "." + mantissa.Substring(1, 3);

            // Builds scientific notation with one mantissa digit before the point. For sign "0",
            // exponent sign "1", exponent "02" and mantissa "1234", temp is "+1.234E-02", which
            // parses as 0.01234.
            var temp = signNumber + mantissaNumber + "E" + exponentSignNumber + exponent;

            // Invariant culture keeps '.' as the decimal point. Text that does not parse, such as
            // letters in the mantissa, yields 0.0 instead of throwing.
            return double.TryParse(temp, NumberStyles.Float, CultureInfo.InvariantCulture, out result) 
                ? result 
                : 0.0;
        }

        /// <summary>
        ///     This method provides the functionality of converting a binary representation of a real number into a double.
        /// </summary>
        /// <param name="message">
        ///     Binary Representation of a real number.
        /// </param>
        /// <returns>
        ///     Double Representation.
        /// </returns>
        public static double RealNumberFrom8ByteFloatingPoint(string message)
        {
            // Same layout as NumberFrom8ByteFloatingPoint but starting at offset 0, so only the
            // first eight characters are read. For "00031500", temp is "+1.500E+03", giving 1500.
            var sign = message.Substring(0, 1);
            var exponentSign = message.Substring(1, 1);
            var exponent = message.Substring(2, 2);
            var mantissa = message.Substring(4, 4);

            double result;

            var exponentSignNumber = exponentSign == "0" ? "+" : "-";
            var signNumber = sign == "0" ? "+" : "-";
            var mantissaNumber = mantissa.Substring(0, 1) + "." + mantissa.Substring(1, 3);

            var temp = signNumber + mantissaNumber + "E" + exponentSignNumber + exponent;

            return double.TryParse(temp, NumberStyles.Float, CultureInfo.InvariantCulture, out result)
                ? result
                : 0.0;
        }

        /// <summary>
        ///     This method checks for the existence of the Audit Folder and creates it if it
        ///     doesn't exist.
        /// </summary>
        public static void FixDirectories()
        {
            // CreateDirectory also builds the missing parent "CalvoMex" folder, and it does nothing
            // if the folder already exists.
            if (
                !Directory.Exists(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + @"\CalvoMex\Audit"))
            {
                Directory.CreateDirectory(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + @"\CalvoMex\Audit");
            }
        }

        /// <summary>
        ///     Gets the Combo Index from a Device Mode
        /// </summary>
        /// <param name="mode">
        ///     The input device mode.
        /// </param>
        /// <returns>
        ///     Index of the input device mode.
        /// </returns>
        public static int GetModeIndex(DeviceMode mode)
        {
            // Indexes follow a fixed combo order from Energy at 0 to Live at 5. Any other mode
            // throws, so a new DeviceMode member needs a case here.
            switch (mode)
            {
                case DeviceMode.Energy:
                    return 0;
                case DeviceMode.Speed:
                    return 1;
                case DeviceMode.Force:
                    return 2;
                case DeviceMode.Angle:
                    return 3;
                case DeviceMode.Pressure:
                    return 4;
                case DeviceMode.Live:
                    return 5;
                default:
                    throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
            }
        }

        /// <summary>
        ///     Gets a Device Type from a device string.
        /// </summary>
        /// <param name="deviceName">
        ///     The input device type.
        /// </param>
        /// <returns>
        ///     Device Type Enumerable.
        /// </returns>
        public static DeviceType DeviceTypeFromString(string deviceName)
        {
            // ToLower makes matching case-insensitive. A null name becomes null here and, like any
            // unlisted name, gives NotEzDevice. Both "pinch" and "forcepod" map to ForcePod.
            switch (deviceName?.ToLower())
            {
                case "speed":
                    return DeviceType.EZSpeed;
                case "pressure":
                    return DeviceType.EZPressure;
                case "energy":
                    return DeviceType.EZEnergy;
                case "kinetic":
                    return DeviceType.EZKinetic;
                case "speedpod":
                    return DeviceType.SpeedPod;
                case "pinch":
                    return DeviceType.ForcePod;
                case "forcepod":
                    return DeviceType.ForcePod;
                case "sensorpod":
                    return DeviceType.SensorPod;
                case "pressurepod":
                    return DeviceType.PressurePod;
                case "sealscan":
                    return DeviceType.SealScan;
                case "energypod":
                    return DeviceType.EnergyPod;
                case "speedbay":
                    return DeviceType.SpeedBay;
                case "windowsetter":
                    return DeviceType.WindowSetter;
                case "controlpack":
                    return DeviceType.ControlPack;
                case "inertiapack":
                    return DeviceType.InertiaPack;
                case "tiretemppack":
                    return DeviceType.TireTempPack;
                case "braketemppack":
                    return DeviceType.BrakeTempPack;
                case "gpspack":
                    return DeviceType.GPSPack;
                case "slipanglepack":
                    return DeviceType.SlipAnglePack;
                case "canpack":
                    return DeviceType.CANPack;
                case "tracktemppack":
                    return DeviceType.TrackTempPack;
                case "strikerpod":
                    return DeviceType.StrikerPod;
                case "aeropack":
                    return DeviceType.AeroPack;
                case "canpod":
                    return DeviceType.CANPod;
                case "trackerpack":
                    return DeviceType.TrackerPack;
                case "driverpack":
                    return DeviceType.DriverPack;
                case "driveriopack":
                    return DeviceType.DriverIOPack;
                case "slam3":
                    return DeviceType.Slam3;
                default:
                    return DeviceType.NotEzDevice;
            }
        }

        public static UnitsOfMeasurement_Legacy GetUnitOfMeasurementFromEZUnit(EZUnits units, DeviceType type)
        {
            // Units with no inner case break out of their switch, and device types with no case
            // skip it entirely; both reach the final joules return. EZKinetic ignores units and is
            // always joules.
            switch (type)
            {
                case DeviceType.EZSpeed:
                    switch (units)
                    {
                        case EZUnits.FirstUnit:
                            return UnitsOfMeasurement_Legacy.millimetersPerSecond_SpeedUnit;

                        case EZUnits.SecondUnit:
                            return UnitsOfMeasurement_Legacy.metersPerSecond_SpeedUnit;

                        case EZUnits.ThirdUnit:
                            return UnitsOfMeasurement_Legacy.feetPerSecond_SpeedUnit;

                        case EZUnits.FourthUnit:
                            return UnitsOfMeasurement_Legacy.degreesPerSecond_SpeedUnit;
                    }

                    break;
                case DeviceType.EZKinetic:
                    return UnitsOfMeasurement_Legacy.joules_EnergyUnits;

                case DeviceType.EZPressure:
                    switch (units)
                    {
                        case EZUnits.FirstUnit:
                            return UnitsOfMeasurement_Legacy.mbar_PressureUnits;

                        case EZUnits.SecondUnit:
                            return UnitsOfMeasurement_Legacy.pascal_PressureUnits;

                        case EZUnits.ThirdUnit:
                            return UnitsOfMeasurement_Legacy.mmWater_PressureUnits;
                    }

                    break;
                // EZEnergy's first unit is an energy unit, while its second and third map to force
                // units.
                case DeviceType.EZEnergy:
                    switch (units)
                    {
                        case EZUnits.FirstUnit:
                            return UnitsOfMeasurement_Legacy.joules_EnergyUnits;

                        case EZUnits.SecondUnit:
                            return UnitsOfMeasurement_Legacy.lbs_ForceUnits;

                        case EZUnits.ThirdUnit:
                            return UnitsOfMeasurement_Legacy.killogram_ForceUnits;
                    }

                    break;
            }

            // Joules doubles as the fallback, so a joules result does not prove the pair was
            // recognised.
            return UnitsOfMeasurement_Legacy.joules_EnergyUnits;
        }

        public static string GetUnitAbbreviation(EZUnits units, DeviceType type)
        {
            // Any device type or unit with no case returns "". Spellings differ between families,
            // such as "d/s" for EZSpeed against "deg/s" for SpeedPod, and "mmhg" for EZPressure
            // against "mmHg" for PressurePod, so the same physical unit need not give the same
            // string. EZKinetic returns "J" for both its first and second units.
            switch (type)
            {
                case DeviceType.EZSpeed:
                    switch (units)
                    {
                        case EZUnits.FirstUnit:
                            return "mm/s";
                        case EZUnits.SecondUnit:
                            return "m/s";
                        case EZUnits.ThirdUnit:
                            return "ft/s";
                        case EZUnits.FourthUnit:
                            return "d/s";
                    }

                    break;
                case DeviceType.EZKinetic:
                    switch (units)
                    {
                        case EZUnits.FirstUnit:
                            return "J";
                        case EZUnits.SecondUnit:
                            return "J";
                        case EZUnits.ThirdUnit:
                            return "N";
                    }

                    break;
                case DeviceType.EZPressure:
                    switch (units)
                    {
                        case EZUnits.FirstUnit:
                            return "mbar";
                        case EZUnits.SecondUnit:
                            return "pa";
                        case EZUnits.ThirdUnit:
                            return "mmhg";
                    }

                    break;
                case DeviceType.EZEnergy:
                    switch (units)
                    {
                        case EZUnits.FirstUnit:
                            return "N";
                        case EZUnits.SecondUnit:
                            return "lb";
                        case EZUnits.ThirdUnit:
                            return "kg lb";
                    }

                    break;
                case DeviceType.SpeedPod:
                    switch (units)
                    {
                        case EZUnits.FirstUnit:
                            return "mm/s";
                        case EZUnits.SecondUnit:
                            return "m/s";
                        case EZUnits.ThirdUnit:
                            return "ft/s";
                        case EZUnits.FourthUnit:
                            return "deg/s";
                    }

                    break;
                // EnergyPod lists only a first unit; every other unit gives "".
                case DeviceType.EnergyPod:
                    switch (units)
                    {
                        case EZUnits.FirstUnit:
                            return "J";
                    }

                    break;
                case DeviceType.ForcePod:
                    switch (units)
                    {
                        case EZUnits.FirstUnit:
                            return "N";
                        case EZUnits.SecondUnit:
                            return "kg";
                        case EZUnits.ThirdUnit:
                            return "lbs";
                    }

                    break;
                case DeviceType.PressurePod:
                    switch (units)
                    {
                        case EZUnits.FirstUnit:
                            return "mbar";

                        case EZUnits.SecondUnit:
                            return "pa";

                        case EZUnits.ThirdUnit:
                            return "mmHg";

                        case EZUnits.FourthUnit:
                            return "mmH2O";

                        case EZUnits.FifthUnit:
                            return "psi";
                    }

                    break;
                case DeviceType.SealScan:
                    switch (units)
                    {
                        case EZUnits.FirstUnit:
                            return "mm";

                        case EZUnits.SecondUnit:
                            return "inch";
                    }

                    break;
            }

            return "";
        }

        public static string GetUnitAbbreviation(DisplacementUnitsOfMeasurement units)
        {
            // Unlisted units give "", whereas GetDisplacementUnitAbbr falls back to "mm" for the
            // same input.
            switch (units)
            {
                case DisplacementUnitsOfMeasurement.millimeter_DisplacementUnit:
                    return "mm";

                case DisplacementUnitsOfMeasurement.meter_displacementUnit:
                    return "m";

                case DisplacementUnitsOfMeasurement.inch_displacementUnit:
                    return "in";

                default:
                    return "";
            }
        }

        public static string GetUnitAbbreviation(UnitsOfMeasurement_Legacy units)
        {
            // Any legacy unit without a case here gives "". Pascal is "Pa" here but "pa" in the
            // EZUnits overload.
            switch (units)
            {
                case UnitsOfMeasurement_Legacy.degrees_AngularUnits:
                    return "deg";

                case UnitsOfMeasurement_Legacy.feetPerSecond_SpeedUnit:
                    return "ft/s";

                case UnitsOfMeasurement_Legacy.joules_EnergyUnits:
                    return "J";

                case UnitsOfMeasurement_Legacy.killogram_ForceUnits:
                    return "kg";

                case UnitsOfMeasurement_Legacy.lbs_ForceUnits:
                    return "lb";

                case UnitsOfMeasurement_Legacy.mbar_PressureUnits:
                    return "mbar";

                case UnitsOfMeasurement_Legacy.metersPerSecond_SpeedUnit:
                    return "m/s";

                case UnitsOfMeasurement_Legacy.millimetersPerSecond_SpeedUnit:
                    return "mm/s";

                case UnitsOfMeasurement_Legacy.mmHG_PressureUnits:
                    return "mmHg";

                case UnitsOfMeasurement_Legacy.mmWater_PressureUnits:
                    return "mmH2O";

                case UnitsOfMeasurement_Legacy.newtons_ForceUnits:
                    return "N";

                case UnitsOfMeasurement_Legacy.pascal_PressureUnits:
                    return "Pa";

                case UnitsOfMeasurement_Legacy.degreesPerSecond_SpeedUnit:
                    return "deg/s";

                default:
                    return "";
            }
        }

        public static string GetDisplacementUnitAbbr(DisplacementUnitsOfMeasurement unit)
        {
            // Same mapping as the displacement GetUnitAbbreviation overload, except that unknown
            // units give "mm", so the result is never empty.
            switch (unit)
            {
                case DisplacementUnitsOfMeasurement.millimeter_DisplacementUnit:
                    return "mm";

                case DisplacementUnitsOfMeasurement.meter_displacementUnit:
                    return "m";

                case DisplacementUnitsOfMeasurement.inch_displacementUnit:
                    return "in";

                default:
                    return "mm";
            }
        }

        public static string DoorByteFromEnum(DoorLocation door)
        {
            // Returns a one-letter code for each door. None or any other value gives "", so no
            // code is produced for an unknown door.
            switch (door)
            {
                case DoorLocation.LeftFront:
                    return "p";
                case DoorLocation.LeftRear:
                    return "h";
                case DoorLocation.RightFront:
                    return "d";
                case DoorLocation.RightRear:
                    return "b";
                case DoorLocation.Trunk:
                    return "a";
                default:
                    return "";
            }
        }

        public static DoorLocation ParseDoorLocation(string door)
        {
            // Comparisons are exact and case-sensitive against display labels, and a door and its
            // window label map to the same location. Anything else, including null, gives None.
            if ((door == "Left Front Door") || (door == "Left Front Window"))
            {
                return DoorLocation.LeftFront;
            }

            if ((door == "Right Front Door") || (door == "Right Front Window"))
            {
                return DoorLocation.RightFront;
            }

            if ((door == "Left Rear Door") || (door == "Left Rear Window"))
            {
                return DoorLocation.LeftRear;
            }

            if ((door == "Right Rear Door") || (door == "Right Rear Window"))
            {
                return DoorLocation.RightRear;
            }

            if (door == "Trunk")
            {
                return DoorLocation.Trunk;
            }

            return DoorLocation.None;
        }

        public static DoorReturnLocation DoorLocationToDoorReturnByte(string location)
        {
            // Takes the same labels as ParseDoorLocation but maps them onto DoorReturnLocation,
            // with Unknown as the fallback.
            if ((location == "Left Front Door") || (location == "Left Front Window"))
            {
                return DoorReturnLocation.LeftFront;
            }

            if ((location == "Right Front Door") || (location == "Right Front Window"))
            {
                return DoorReturnLocation.RightFront;
            }

            if ((location == "Left Rear Door") || (location == "Left Rear Window"))
            {
                return DoorReturnLocation.LeftRear;
            }

            if ((location == "Right Rear Door") || (location == "Right Rear Window"))
            {
                return DoorReturnLocation.RightRear;
            }

            if (location == "Trunk")
            {
                return DoorReturnLocation.Trunk;
            }

            return DoorReturnLocation.Unknown;
        }

        public static DoorReturnLocation DoorReturnLocationFromString(string door)
        {
            // Only the exact single-digit strings "0" to "4" match, and the digit order does not
            // follow the enum order ("0" is the trunk and "4" the left front). Any other text,
            // including null or a padded digit, gives Unknown.
            if (door == "4")
            {
                return DoorReturnLocation.LeftFront;
            }

            if (door == "2")
            {
                return DoorReturnLocation.RightFront;
            }

            if (door == "3")
            {
                return DoorReturnLocation.LeftRear;
            }

            if (door == "1")
            {
                return DoorReturnLocation.RightRear;
            }

            if (door == "0")
            {
                return DoorReturnLocation.Trunk;
            }

            return DoorReturnLocation.Unknown;
        }

        /// <summary>
        /// Produces a four-digit field with an implied decimal point. The number is padded or cut
        /// to 4 - n integer digits and n fraction digits, then the point is removed. The decimal
        /// count n comes from the device type and unit.
        /// </summary>
        public static string FormatMessageNumber(double number, DeviceType deviceType, EZUnits deviceUnits)
        {
            // Stays 0 unless a case below sets 2. SpeedPod, whose inner switch has no default, and
            // NotEzDevice always keep 0.
            var numDecPoints = 0;
            // Device types other than the six with cases throw ArgumentOutOfRangeException; the
            // default label's place among the cases does not change which case matches.
            switch (deviceType)
            {
                case DeviceType.EZSpeed:
                case DeviceType.EZPressure:
                    // FirstUnit and FourthUnit to SixthUnit get 0 decimals, while SecondUnit and
                    // ThirdUnit get 2. Values outside FirstUnit to SixthUnit throw.
                    switch (deviceUnits)
                    {
                        case EZUnits.FirstUnit:
                        case EZUnits.FourthUnit:
                        case EZUnits.FifthUnit:
                        case EZUnits.SixthUnit:
                            break;
                        case EZUnits.SecondUnit:
                        case EZUnits.ThirdUnit:
                            numDecPoints = 2;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(deviceUnits), deviceUnits, null);
                    }

                    break;

                case DeviceType.EZEnergy:
                    // For energy, only the first unit gets 2 decimals; the other listed units keep
                    // 0, and unlisted values throw.
                    switch (deviceUnits)
                    {
                        case EZUnits.SecondUnit:
                        case EZUnits.ThirdUnit:
                        case EZUnits.FourthUnit:
                        case EZUnits.FifthUnit:
                        case EZUnits.SixthUnit:
                            break;
                        case EZUnits.FirstUnit:
                            numDecPoints = 2;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(deviceUnits), deviceUnits, null);
                    }

                    break;

                case DeviceType.EZKinetic:
                    switch (deviceUnits)
                    {
                        case EZUnits.SecondUnit:
                        case EZUnits.ThirdUnit:
                        case EZUnits.FourthUnit:
                        case EZUnits.FifthUnit:
                        case EZUnits.SixthUnit:
                            break;
                        case EZUnits.FirstUnit:
                            numDecPoints = 2;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(deviceUnits), deviceUnits, null);
                    }
                    break;

                case DeviceType.SpeedPod:
                    switch (deviceUnits)
                    {
                        case EZUnits.FirstUnit:
                        case EZUnits.SecondUnit:
                        case EZUnits.ThirdUnit:
                            break;

                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(deviceType), deviceType, null);


                case DeviceType.NotEzDevice:
                    break;
            }


            if ((numDecPoints < 0) || (numDecPoints > 4))
            {
                throw new ArgumentException("Argument Out Of Range, must be between 0 and 4, inclusive.", nameof(numDecPoints));
            }

            // Invariant culture makes '.' the separator the loops below search for. A number with
            // no fractional part gets a trailing '.' so IndexOf always finds one.
            var value = number.ToString(CultureInfo.InvariantCulture);

            if (value.IndexOf(".") == -1)
            {
                value += ".";
            }

            // Left-pads with zeros until the integer part has 4 - n characters; the next loop
            // drops leading characters when there are more, keeping the lowest digits. With n = 0,
            // 5 becomes "0005." and 12345 becomes "2345.".
            while (value.Substring(0, value.IndexOf('.')).Length < (4 - numDecPoints))
            {
                value = "0" + value;
            }

            while (value.Substring(0, value.IndexOf('.')).Length > (4 - numDecPoints))
            {
                value = value.Remove(0, 1);
            }

            // Pads the fraction with zeros, or truncates it without rounding, to exactly n digits.
            // With n = 2, 12.3456 becomes "12.34", then "1234" once the point is removed.
            while ((value.Substring(value.IndexOf('.'))).Length - 1 < numDecPoints)
            {
                value += "0";
            }

            while ((value.Substring(value.IndexOf('.'))).Length - 1 > numDecPoints)
            {
                value = value.Substring(0, value.Length - 1);
            }

            value = value.Remove(value.IndexOf('.'), 1);

            // After the steps above the string already holds 4 characters, so this cut only bounds
            // the result.
            if (value.Length > 4)
            {
                value = value.Substring(0, 4);
            }

            return value;
        }

        public static int ParseModifier(string mod)
        {
            // Only the exact string "1" yields -1; anything else, including null or "0", yields 1.
            if (mod == "1")
            {
                return -1;
            }

            return 1;
        }

        public static bool IsValidNumber(string number)
        {
            // A null input is rejected before the loop, which would otherwise throw when
            // enumerating it.
            if (number == null)
            {
                return false;
            }

            // Checks characters only, not format. Digits, '.', ',', '-' and 'A' are allowed in any
            // count and position, so "1-.-A" passes, and an empty string passes because the loop
            // never runs. char.IsDigit also accepts non-ASCII Unicode digits.
            foreach (var t in number)
            {
                if (!char.IsDigit(t) && (t != '.') && (t != ',') && (t != '-') && (t != 'A'))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
