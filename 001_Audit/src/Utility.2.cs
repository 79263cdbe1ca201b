/*
 * Static helpers that translate between device messages, display strings and enums. They decode
 * the number field of a device message, and map device names, unit enums and door labels or digit
 * codes to enums or text. They also turn resource bitmaps into WPF images, format a reading as a
 * fixed four-character field, and screen strings for numeric characters. No state is shared
 * between calls; the one chain is GetDoorIcon passing a resource bitmap to CreateDoorBitmapSource,
 * which frees its GDI handle through DeleteObject. Door labels are matched exactly and
 * case-sensitively, and the same label set recurs in ParseDoorLocation,
 * DoorLocationToDoorReturnByte and GetDoorIcon.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using CalvoMex.EZAnything.Data;

namespace Audit
{
    public class Utility
    {
        /// <summary>
        /// Seeds a new Random from the current tick count cast to int, then scales NextDouble from
        /// [0, 1) into [minimum, maximum); with minimum 2, maximum 5 and NextDouble 0.5 the result
        /// is 0.5 * 3 + 2 = 3.5.
        /// </summary>
        public static double GetRandomNumber(double minimum, double maximum)
        {
            var rnd = new Random((int)DateTime.Now.Ticks);
            return rnd.NextDouble() * (maximum - minimum) + minimum;
        }

        /// <summary>
        /// Reads fixed character positions of message: index 6 is the mantissa sign, 7 the exponent
        /// sign, 8–9 two exponent digits and 10–13 four mantissa digits, so a message shorter than
        /// 14 characters makes Substring throw. Example: with "0", "1", "03" and "1234" at those
        /// positions the text built is "+1.234E-03", which parses to 0.001234.
        /// </summary>
        public static double NumberFrom8ByteFloatingPoint(string message)
        {
            /*from device spec
            [D30:D31] Checksum
            [D28:D29] Exponent
            [D16:D27] Mantissa
            [D15]     Mantissa Sign
            [D14]     Exponent Sign
            [D13]     Future Use
            [D12]     Future Use
            [D11]     Future Use
            [D10]     Door Position
            [D09]     Unit Type
            [D08]     Post Count
            [D00:D07] Header
            [D16:D27] 12-bit (Decimal) Mantissa (digits: MSD, MSD - 1, ..., LSD). (See bit [D15] for polarity)
            [D28:D29] 7-bit (Decimal) Exponent (digits: MSD, LSD). (See bit [D14] for polarity)
            [D30:D31] 8-bit (Hex) Checksum (digits: MSD, LSD). Add all the LSB from HEADER through EXPONENT, drop any carries, and inverse.
            */

            var mantissaSign = message.Substring(6, 1);
            var exponentSign = message.Substring(7, 1);
            var exponent = message.Substring(8, 2);
            var mantissa = message.Substring(10, 4);
            var num = "";
            double val; 
            // Only "0" means positive; any other character in a sign position gives a minus.
            if (exponentSign == "0") exponentSign = "+"; else exponentSign = "-";
            if (mantissaSign == "0") mantissaSign = "+"; else mantissaSign = "-";

            // The first mantissa digit becomes the integer part and the other three the fraction,
            // so the mantissa always carries three decimal places before the exponent is applied.
            num = mantissaSign + mantissa.Substring(0, 1) + "." + mantissa.Substring(1, 3) + "E" + exponentSign + exponent;
            if (Double.TryParse(num, NumberStyles.Float, CultureInfo.InvariantCulture, out val))
            {
                return val;
            }
            // Text that does not parse, such as non-digit characters in the mantissa, yields 0
            // instead of an exception.
            return 0;
        }

        /// <summary>
        /// Creates the CommonDocuments\CalvoMex\Audit folder, the same folder as App.DataPath.
        /// CreateDirectory also creates the CalvoMex parent if it is missing.
        /// </summary>
        public static void FixDirectories()
        {
            if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + @"\CalvoMex\Audit"))
            {
                Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + @"\CalvoMex\Audit");
            }
        }

        /// <summary>
        /// Gives the zero-based position of each of the six supported modes, Peak 0 through Real3
        /// 5; any other value throws ArgumentOutOfRangeException.
        /// </summary>
        public static int GetModeIndex(DeviceMode mode)
        {
            switch (mode)
            {
                case DeviceMode.Peak: return 0;
                case DeviceMode.FirstPeak: return 1;
                case DeviceMode.Average: return 2;
                case DeviceMode.Real1: return 3;
                case DeviceMode.Real2: return 4;
                case DeviceMode.Real3: return 5;
                default: throw new ArgumentOutOfRangeException("mode", mode, null);
            }
        }


        /// <summary>
        /// Lowercases the name with the current culture so "Speed" and "SPEED" both match; unknown
        /// names give NotEzDevice, and a null name throws when ToLower is called.
        /// </summary>
        public static DeviceType DeviceTypeFromString(string deviceName)
        {
            switch (deviceName.ToLower())
            {
                case "speed":
                    return DeviceType.EZSpeed;
                case "pressure":
                    return DeviceType.EZPressure;
                case "energy":
                    return DeviceType.EZEnergy;
                case "kinetic":
                    return DeviceType.EZKinetic;
                case "nextgen": 
                    return DeviceType.Force;
                case "pinch": 
                    return DeviceType.ForcePod;
                default:
                    return DeviceType.NotEzDevice;
            }
        }

        /// <summary>
        /// Returns the short symbol for a unit; units without a case give an empty string, so a
        /// unit added here needs a matching case in GetUnitFull too.
        /// </summary>
        public static string GetUnitAbbrevation(UnitsOfMeasurement_Legacy units)
        {
            switch (units)
            {
                case UnitsOfMeasurement_Legacy.DegreesAngular: //degrees
                    return "deg";
                case UnitsOfMeasurement_Legacy.FeetPerSecond: //feet per second
                    return "ft/s";
                case UnitsOfMeasurement_Legacy.Joules: //joules
                    return "J";
                case UnitsOfMeasurement_Legacy.Kilograms: //kilograms
                    return "kg";
                case UnitsOfMeasurement_Legacy.Pounds: //pounds
                    return "lb";
                case UnitsOfMeasurement_Legacy.Millibar: //millibars
                    return "mbar";
                case UnitsOfMeasurement_Legacy.MetersPerSecond: //meters per second
                    return "m/s";
                case UnitsOfMeasurement_Legacy.MillimetersPerSecond: //millimeters per second
                    return "mm/s";
                case UnitsOfMeasurement_Legacy.Torr:  //torr (milimeters of mercury)
                    return "mmHg";
                case UnitsOfMeasurement_Legacy.H2O: //millimeters of water
                    return "mmH2O";
                case UnitsOfMeasurement_Legacy.Newtons: //Newtons of force
                    return "N";
                case UnitsOfMeasurement_Legacy.Pascals: // pascals
                    return "Pa";
                case UnitsOfMeasurement_Legacy.DegreesPerSecond:
                    return "deg/s";
                case UnitsOfMeasurement_Legacy.MilliDegreesPerSecond:
                    return "mdeg/s";
                case UnitsOfMeasurement_Legacy.MilliGForce:
                    return "mG's";
                case UnitsOfMeasurement_Legacy.GForce:
                    return "G's";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Long-form counterpart of GetUnitAbbrevation with the same case list; unlisted units also
        /// give an empty string.
        /// </summary>
        public static string GetUnitFull(UnitsOfMeasurement_Legacy units)
        {
            switch (units)
            {
                case UnitsOfMeasurement_Legacy.DegreesAngular: //degrees
                    return "Degrees Angular";
                case UnitsOfMeasurement_Legacy.FeetPerSecond: //feet per second
                    return "Feet Per Second";
                case UnitsOfMeasurement_Legacy.Joules: //joules
                    return "Joules";
                case UnitsOfMeasurement_Legacy.Kilograms: //kilograms
                    return "Killograms";
                case UnitsOfMeasurement_Legacy.Pounds: //pounds
                    return "Pounds";
                case UnitsOfMeasurement_Legacy.Millibar: //millibars
                    return "Millibar";
                case UnitsOfMeasurement_Legacy.MetersPerSecond: //meters per second
                    return "Meters Per Second";
                case UnitsOfMeasurement_Legacy.MillimetersPerSecond: //millimeters per second
                    return "Millimeters Per Second";
                case UnitsOfMeasurement_Legacy.Torr:  //torr (milimeters of mercury)
                    return "Millimeter Of Mercury";
                case UnitsOfMeasurement_Legacy.H2O: //millimeters of water
                    return "Millimeter Of Water";
                case UnitsOfMeasurement_Legacy.Newtons: //Newtons of force
                    return "Newton";
                case UnitsOfMeasurement_Legacy.Pascals: // pascals
                    return "Pascal";
                case UnitsOfMeasurement_Legacy.DegreesPerSecond:
                    return "Degrees Per Second";
                case UnitsOfMeasurement_Legacy.MilliDegreesPerSecond:
                    return "Milli-Degrees Per Second";
                case UnitsOfMeasurement_Legacy.MilliGForce:
                    return "Milli G-Force";
                case UnitsOfMeasurement_Legacy.GForce:
                    return "G-Force";
                default:
                    return "";
            }
        }

        /// <summary>
        /// One-character code per door location; None and any other value give an empty string.
        /// </summary>
        public static string DoorByteFromEnum(DoorLocation door)
        {
            if (door == DoorLocation.LeftFrontDoor)
            {
                return "p";
            }
            if (door == DoorLocation.LeftRearDoor)
            {
                return "h";
            }
            if (door == DoorLocation.RightFrontDoor)
            {
                return "d";
            }
            if (door == DoorLocation.RightRearDoor)
            {
                return "b";
            }
            if (door == DoorLocation.Trunk)
            {
                return "a";
            }
            return "";
        }

        /// <summary>
        /// Window labels map to the same location as the matching door label, and both "Trunk" and
        /// "Trunk/Decklid" give Trunk; any other text, including different casing or extra spaces,
        /// gives None.
        /// </summary>
        public static DoorLocation ParseDoorLocation(string door)
        {
            if (door == "Left Front Door" || door == "Left Front Window")
            {
                return DoorLocation.LeftFrontDoor;
            }
            if (door == "Right Front Door" || door == "Right Front Window")
            {
                return DoorLocation.RightFrontDoor;
            }
            if (door == "Left Rear Door" || door == "Left Rear Window")
            {
                return DoorLocation.LeftRearDoor;
            }
            if (door == "Right Rear Door" || door == "Right Rear Window")
            {
                return DoorLocation.RightRearDoor;
            }
            if (door == "Trunk" || door == "Trunk/Decklid")
            {
                return DoorLocation.Trunk;
            }
            return DoorLocation.None;
        }

        /// <summary>
        /// Same label matching as ParseDoorLocation but producing DoorReturnLocation; unmatched
        /// labels give the enum value -1 instead of a named member.
        /// </summary>
        public static DoorReturnLocation DoorLocationToDoorReturnByte(string location)
        {
            if (location == "Left Front Door" || location == "Left Front Window")
            {
                return DoorReturnLocation.LeftFrontDoor;
            }
            if (location == "Right Front Door" || location == "Right Front Window")
            {
                return DoorReturnLocation.RightFrontDoor;
            }
            if (location == "Left Rear Door" || location == "Left Rear Window")
            {
                return DoorReturnLocation.LeftRearDoor;
            }
            if (location == "Right Rear Door" || location == "Right Rear Window")
            {
                return DoorReturnLocation.RightRearDoor;
            }
            if (location == "Trunk" || location == "Trunk/Decklid")
            {
                return DoorReturnLocation.Trunk;
            }
            return (DoorReturnLocation)(-1);
        }

        /// <summary>
        /// Maps single-digit codes to locations: "0" Trunk, "1" right rear, "2" right front, "3"
        /// left rear, "4" left front; the match is exact, so " 4" or "04" gives -1.
        /// </summary>
        public static DoorReturnLocation DoorReturnLocationFromString(string door)
        {
            if (door == "4")
            {
                return DoorReturnLocation.LeftFrontDoor;
            }
            if (door == "2")
            {
                return DoorReturnLocation.RightFrontDoor;
            }
            if (door == "3")
            {
                return DoorReturnLocation.LeftRearDoor;
            }
            if (door == "1")
            {
                return DoorReturnLocation.RightRearDoor;
            }
            if (door == "0")
            {
                return DoorReturnLocation.Trunk;
            }
            return (DoorReturnLocation)(-1);
        }

        /// <summary>
        /// GDI's DeleteObject frees the bitmap handle that GetHbitmap allocates, which the garbage
        /// collector does not track.
        /// </summary>
        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// The picture as a BitmapSource; the GDI bitmap handle GetHbitmap makes and the
        /// picture itself are released once the BitmapSource holds a copy.
        /// </summary>
        internal static BitmapSource CreateDoorBitmapSource(System.Drawing.Bitmap bitmap)
        {
            // The using disposes the caller's bitmap, so it must not be used after this call.
            using (bitmap)
            {
                var hBitmap = bitmap.GetHbitmap();
                try
                {
                    // IntPtr.Zero means no palette, and Int32Rect.Empty converts the whole image.
                    return Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                }
                finally
                {
                    // Runs even if the conversion throws, so the GDI handle is freed on both
                    // paths.
                    DeleteObject(hBitmap);
                }
            }
        }

        public static BitmapSource GetDoorIcon(string doorName)
        {
            // Labels must match exactly; an unknown label returns null and so yields no image.
            switch (doorName)
            {
                case "Left Front Door":
                    return
                        CreateDoorBitmapSource(Audit.Properties.Resources.FrontLeftDoor);
                case "Left Rear Door":
                    return
                        CreateDoorBitmapSource(Audit.Properties.Resources.RearLeftDoor);
                case "Right Front Door":
                    return
                        CreateDoorBitmapSource(Audit.Properties.Resources.FrontRightDoor);
                case "Right Rear Door":
                    return
                        CreateDoorBitmapSource(Audit.Properties.Resources.RearRightDoor);
                case "Left Front Window":
                    return
                        CreateDoorBitmapSource(Audit.Properties.Resources.FrontLeftWindow);
                case "Right Front Window":
                    return
                        CreateDoorBitmapSource(Audit.Properties.Resources.FrontRightWindow);
                case "Left Rear Window":
                    return
                        CreateDoorBitmapSource(Audit.Properties.Resources.RearLeftWindow);
                case "Right Rear Window":
                    return
                        CreateDoorBitmapSource(Audit.Properties.Resources.RearRightWindow);
                case "Trunk/Decklid":
                case "Trunk":
                    return
                        CreateDoorBitmapSource(Audit.Properties.Resources.Trunk);
            }
            return null;
        }

        /// <summary>
        /// Fits a reading into a four-character field with an implied decimal point. The device
        /// type and units fix how many digits are decimals, the integer part is padded or cut on
        /// the left to fill the rest, and the point is removed. Example: 12.5 from EZSpeed in Meter
        /// gets two decimals and integer width 2, so "12.5" becomes "12.50" and then "1250".
        /// </summary>
        public static string FormatMessageNumber(double number, DeviceType deviceType, EZUnits deviceUnits)
        {
            var numDecPoints = 0;
            switch (deviceType)
            {
                // NotEzDevice keeps zero decimals.
                case DeviceType.NotEzDevice:
                    break;
                case DeviceType.EZSpeed:
                case DeviceType.EZPressure:
                    // For EZSpeed and EZPressure only Meter and Feet use two decimals; the other
                    // listed units use none, and an unlisted unit throws.
                    switch (deviceUnits)
                    {
                        case EZUnits.Degree:
                            break;
                        case EZUnits.Meter:
                            numDecPoints = 2;
                            break;
                        case EZUnits.Feet:
                            numDecPoints = 2;
                            break;
                        case EZUnits.Pound:
                            break;
                        case EZUnits.Kilogram:
                            break;
                        case EZUnits.Newton:
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("deviceUnits", deviceUnits, null);
                    }
                    break;
                // EZEnergy and EZKinetic switch to two decimals only for Degree.
                case DeviceType.EZEnergy: //find out how many num dec points are needed for units
                    switch (deviceUnits)
                    {
                        case EZUnits.Degree:
                            numDecPoints = 2;
                            break;
                        case EZUnits.Meter:
                            break;
                        case EZUnits.Feet:
                            break;
                        case EZUnits.Pound:
                            break;
                        case EZUnits.Kilogram:
                            break;
                        case EZUnits.Newton:
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("deviceUnits", deviceUnits, null);
                    }
                    break;
                case DeviceType.EZKinetic: //find out how many num dec points are needed for units
                    switch (deviceUnits)
                    {
                        case EZUnits.Degree:
                            numDecPoints = 2;
                            break;
                        case EZUnits.Meter:
                            break;
                        case EZUnits.Feet:
                            break;
                        case EZUnits.Pound:
                            break;
                        case EZUnits.Kilogram:
                            break;
                        case EZUnits.Newton:
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("deviceUnits", deviceUnits, null);
                    }
                    break;
                // Force and ForcePod use two decimals for Degree and zero for every other unit,
                // without throwing on units that the EZ device cases reject.
                case DeviceType.Force:
                    switch (deviceUnits)
                    {
                        case EZUnits.Degree:
                            numDecPoints = 2;
                            break;
                    }
                    break;
                case DeviceType.ForcePod:
                    switch (deviceUnits)
                    {
                        case EZUnits.Degree:
                            numDecPoints = 2;
                            break;
                    }
                    break;

 
                // Any device type without a case throws before any formatting.
                default:
                    throw new ArgumentOutOfRangeException("deviceType", deviceType, null);
            }

            // The width arithmetic below relies on numDecPoints staying between 0 and 4, so the
            // integer width 4 - numDecPoints is never negative.
            if (numDecPoints < 0 || numDecPoints > 4)
                throw new ArgumentException("Argument Out Of Range, must be between 0 and 4, inclusive.", "numDecPoints");

            // The invariant culture makes '.' the separator searched for below; a whole number
            // such as 7 has no point, so one is appended.
            var s = number.ToString(CultureInfo.InvariantCulture);

            if (s.IndexOf(".") == -1)
            {
                s += ".";
            }

            // Pads the integer part with leading zeros, so with zero decimals 7 becomes "0007."; a
            // minus sign counts as one of these characters, so -3.5 with two decimals ends as
            // "-350".
            while (s.Substring(0, s.IndexOf('.')).Length < 4 - numDecPoints)
            {
                s = "0" + s;
            }

            // Drops leading characters when the integer part is too wide, so 12345.6 with zero
            // decimals keeps only "2345" and the highest digit is lost without error.
            while (s.Substring(0, s.IndexOf('.')).Length > 4 - numDecPoints)
            {
                s = s.Remove(0, 1);
            }

            // Pads the fraction with zeros, then the next loop truncates extra decimals without
            // rounding, so 1.239 with two decimals becomes "01.23".
            while (s.Substring(s.IndexOf('.')).Length - 1 < numDecPoints)
            {
                s += "0";
            }
            while (s.Substring(s.IndexOf('.')).Length - 1 > numDecPoints)
            {
                s = s.Substring(0, s.Length - 1);
            }

            // Removing the point leaves exactly 4 - numDecPoints integer characters followed by
            // numDecPoints decimals.
            s = s.Remove(s.IndexOf('.'), 1);
            if (s.Length > 4) s = s.Substring(0, 4);
            return s;
        }
        /// <summary>
        /// Returns -1 for "1" and 1 for any other text, including null.
        /// </summary>
        public static int ParseModifier(string mod)
        {
            if (mod == "1")
            {
                return -1;
            }
            return 1;
        }
        
        /// <summary>
        /// Checks characters only, not structure: digits (Char.IsDigit also accepts other Unicode
        /// decimal digits), '.', ',', '-' and 'A' pass in any order and count, so "--1" is
        /// accepted. Null fails, and an empty string passes because the loop never runs.
        /// </summary>
        public static bool IsValidNumber(string number)
        {
            if (number == null)
                return false;

            for (var i = 0; i < number.Length; i++)
            {
                if (!Char.IsDigit(number[i]) && number[i] != '.' && number[i] != ',' && number[i] != '-' && number[i] != 'A')
                {
                    return false;
                }
            }

            return true;
        }
    }
}
