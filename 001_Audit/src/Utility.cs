/*
 * Static helpers that translate between the device's text encodings, the library's enums and what
 * the user sees. On the parsing side, fixed-position message fields become doubles, door names and
 * digit codes become door enums, and mode enums become list indices. On the formatting side,
 * numbers become fixed-width four-character fields, and door names become single-letter codes and
 * icons. Most mappings return a neutral value (NONE, an empty string, null or -1) for unrecognised
 * input, while the mode and number-format lookups throw.
 */
using DevExpress.Garsator.Docking;
using CalvoMex.EZAnything.Data;
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace Audit
{
	public class Utility
	{
		public static double GetRandomNumber(double minimum, double maximum)
		{
			// A new generator seeded from the clock ticks is built on each call. NextDouble lies
			// in [0, 1), so the result lies in [minimum, maximum): minimum 2, maximum 5 and a draw
			// of 0.5 give 3.5.
			var random = new Random((int)DateTime.Now.Ticks);
			return random.NextDouble() * (maximum - minimum) + minimum;
		}

		/// <summary>
		/// Creates a double from the bits of a string that represent a number expressed in Floating-Point 8-Bytes notation
		/// </summary>
		/// <param name="message">The string containing the bits of the floating-point notation</param>
		/// <returns>The double value that was in the string</returns>
		public static double NumberFrom8ByteFloatingPoint(string message)
		{
			// Reads fixed positions: index 6 is the mantissa sign flag, 7 the exponent sign flag,
			// 8–9 the two exponent digits and 10–13 the four mantissa digits. The string must hold
			// at least 14 characters or Substring throws.
			var mantissaSign = message.Substring(6, 1);
			var exponentSign = message.Substring(7, 1);
			var exponent = message.Substring(8, 2);
			var mantissa = message.Substring(10,4);

			var fullNumber = "";
			var result = 0.0;

			// A flag of "0" means positive; any other character means negative.
			if (exponentSign == "0")
				exponentSign = "+";
			else
				exponentSign = "-";
		
			if (mantissaSign == "0")				
				mantissaSign = "+";
			else				
				mantissaSign = "-";

			// The first mantissa digit becomes the whole part: mantissa sign "0", exponent sign
			// "1", exponent "02" and mantissa "1234" give "+1.234E-02", which parses as 0.01234.
			fullNumber = mantissaSign + mantissa.Substring(0, 1) + "." + mantissa.Substring(1, 3) + "E" + exponentSign + exponent;
			// Invariant culture keeps '.' as the decimal separator whatever the machine locale. If
			// the fields are not digits the parse fails and 0.0 is returned, the same value a real
			// zero gives.
			if (double.TryParse(fullNumber, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
			{
				return result;
			}

			return 0.0;

		}

		/// <summary>
		/// Checks whether or not the specified directory exists in the Documents folder.
		/// Creates it if it does not exist.
		/// </summary>
		public static void FixDirectories()
		{
            // This is the Documents folder shared by all users. CreateDirectory also creates the
            // CalvoMex parent when it is missing.
            if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + "\\CalvoMex\\Audit"))
            {
                Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + "\\CalvoMex\\Audit");
            }
        }

		public static int GetModeIndex(DeviceMode mode)
		{
			// Maps each mode to a fixed position from 0 to 5; any other value throws rather than
			// falling back to a default.
			switch (mode)
			{
				case DeviceMode.PEAK:
					return 0;
				case DeviceMode.PEAK_AVERAGE:
					return 1;
				case DeviceMode.AVERAGE:
					return 2;
				case DeviceMode.GUST:
					return 3;
				case DeviceMode.SPIN_UP:
					return 4;
				case DeviceMode.SPIN_DOWN:
					return 5;
				default:
					throw new ArgumentOutOfRangeException("mode", mode, null);
			}
		}

        /// <summary>
        /// Return the device type of the device number
        /// </summary>
        /// <param name="deviceName">Lower case name of the device</param>
        /// <returns></returns>
        public static DeviceType DeviceTypeFromString(string deviceName)
        {
            // ToLower makes the match ignore case, so "Speed" and "SPEED" both give SPEED_RADIAL.
            // A null name throws, and unknown names give NONE.
            switch (deviceName.ToLower())
            {
                case "speed":
                    return DeviceType.SPEED_RADIAL;
                case "pressure":
                    return DeviceType.PRESSURE;
                case "energy":
                    return DeviceType.ENRG_DECAY;
                case "kinetic":
                    return DeviceType.SPINDLE;

                default:
                    return DeviceType.NONE;
            }
        }

        public static string GetUnitAbbrevation(UnitsOfMeasurement units)
        {
            // Units not listed here get an empty string, so a label built from it shows no unit.
            switch (units)
            {
                case UnitsOfMeasurement.DEG:
                    return "deg";
                case UnitsOfMeasurement.FT_S:
                    return "ft/s";
                case UnitsOfMeasurement.JOULE:
                    return "J";
                case UnitsOfMeasurement.KG:
                    return "kg";
                case UnitsOfMeasurement.LB:
                    return "lb";
                case UnitsOfMeasurement.MBAR:
                    return "mbar";
                case UnitsOfMeasurement.M_S:
                    return "m/s";
                case UnitsOfMeasurement.MM_S:
                    return "mm/s";
                case UnitsOfMeasurement.MM_HG:
                    return "mmHg";
                case UnitsOfMeasurement.MM_H2O:
                    return "mmH2O";
                case UnitsOfMeasurement.NEWTON:
                    return "N";
                case UnitsOfMeasurement.PA:
                    return "Pa";
                case UnitsOfMeasurement.DEG_S:
                    return "deg/s";
                default:
                    return "";
            }
        }

        public static string DoorByteFromEnum(DoorLocation door)
        {
            // Each door becomes a single-letter code; NONE and any other value give an empty
            // string.
            if (door == DoorLocation.FRONT_LEFT) return "p";
            if (door == DoorLocation.BACK_LEFT) return "h";
            if (door == DoorLocation.FRONT_RIGHT) return "d";
            if (door == DoorLocation.BACK_RIGHT) return "b";
            if (door == DoorLocation.TRUNK) return "a";

            return "";
        }

        public static DoorLocation ParseDoorLocation(string door)
        {
            // Matching is exact and case-sensitive. A door and its window share one location, so
            // "Left Front Window" and "Left Front Door" both give FRONT_LEFT.
            if (door == "Left Front Door" || door == "Left Front Window") return DoorLocation.FRONT_LEFT;
            if (door == "Right Front Door" || door == "Right Front Window") return DoorLocation.FRONT_RIGHT;
            if (door == "Left Rear Door" || door == "Left Rear Window") return DoorLocation.BACK_LEFT;
            if (door == "Right Rear Door" || door == "Right Rear Window") return DoorLocation.BACK_RIGHT; 
            if (door == "Trunk") return DoorLocation.TRUNK;

            return DoorLocation.NONE;
        }

        public static DoorReturnLocation DoorLocationToDoorReturnByte(string location)
        {
            // Uses the same name table as ParseDoorLocation but yields the return enum; unmatched
            // text gives the enum value cast from -1.
            if (location == "Left Front Door" || location == "Left Front Window") return DoorReturnLocation.FRONT_LEFT;
            if (location == "Right Front Door" || location == "Right Front Window") return DoorReturnLocation.FRONT_RIGHT;
            if (location == "Left Rear Door" || location == "Left Rear Window") return DoorReturnLocation.BACK_LEFT;
            if (location == "Right Rear Door" || location == "Right Rear Window") return DoorReturnLocation.BACK_RIGHT;
            if (location == "Trunk") return DoorReturnLocation.TRUNK;

            return (DoorReturnLocation)(-1);
        }

        public static DoorReturnLocation DoorReturnLocationFromString(string door)
        {
            // Digit codes map as 0 trunk, 1 back right, 2 front right, 3 back left and 4 front
            // left. Anything else, including a digit with surrounding spaces, gives the value cast
            // from -1.
            if (door == "4") return DoorReturnLocation.FRONT_LEFT;
            if (door == "2") return DoorReturnLocation.FRONT_RIGHT;
            if (door == "3") return DoorReturnLocation.BACK_LEFT;
            if (door == "1") return DoorReturnLocation.BACK_RIGHT;
            if (door == "0") return DoorReturnLocation.TRUNK;

            return (DoorReturnLocation)(-1);
        }

        /// <summary>
        /// Frees the GDI handle that GetHbitmap allocates, which the garbage collector does not
        /// release.
        /// </summary>
        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteObject(IntPtr hObject);

        private static BitmapSource CreateDoorBitmapSource(System.Drawing.Bitmap bitmap)
        {
            // The using disposes the passed bitmap once it has been converted, so callers must
            // hand in a bitmap they no longer need.
            using (bitmap)
            {
                var hBitmap = bitmap.GetHbitmap();
                try
                {
                    return Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                }
                finally
                {
                    // Runs in finally so the handle is released even if the conversion throws.
                    DeleteObject(hBitmap);
                }
            }
        }

        /// <summary>
	    /// Gets the Bitmap Source for a specified Door. This is the icon used to denote said door.
	    /// </summary>
	    /// <param name="doorName">The name of the door (ex. "Left Front Door")</param>
	    /// <returns></returns>
	    public static BitmapSource GetDoorIcon(string doorName)
	    {
    		// Names must match exactly, as in ParseDoorLocation. Each call builds a new
    		// BitmapSource, and unknown names return null.
    		switch (doorName)
	    	{
    			case "Left Front Door":
				    return CreateDoorBitmapSource(Properties.Resources.FrontLeftDoor);
			    case "Left Rear Door":
			    	return CreateDoorBitmapSource(Properties.Resources.RearLeftDoor);
    			case "Right Front Door":
	                return CreateDoorBitmapSource(Properties.Resources.FrontRightDoor);
			    case "Right Rear Door":
    				return CreateDoorBitmapSource(Properties.Resources.RearRightDoor);
    			case "Left Front Window":
    				return CreateDoorBitmapSource(Properties.Resources.FrontLeftWindow);
			    case "Right Front Window":
			    	return CreateDoorBitmapSource(Properties.Resources.FrontRightWindow);
    			case "Left Rear Window":
    				return CreateDoorBitmapSource(Properties.Resources.RearLeftWindow);
	    		case "Right Rear Window":
    				return CreateDoorBitmapSource(Properties.Resources.RearRightWindow);
			    case "Trunk":
			    	return CreateDoorBitmapSource(Properties.Resources.Trunk);

                default:
				    return null;
		    }
	    }

        public static string FormatMessageNumber(double number, DeviceType deviceType, EZUnits deviceUnits)
        {
            // Decides how many of the four output characters fall after the implied decimal point.
            // It is 2 for speed or pressure devices in IMPERIAL or WATERMM units, 2 for energy or
            // spindle devices in METERIC units, and 0 otherwise. Unknown device types or units
            // throw.
            var numDecimalPoints = 0;
            
            switch (deviceType)
            {
                case DeviceType.NONE:
                    break;
                case DeviceType.SPEED_RADIAL:
                case DeviceType.PRESSURE:
                    switch (deviceUnits)
                    {
                        case EZUnits.METERIC:
                            break;
                        case EZUnits.IMPERIAL:
                            numDecimalPoints = 2;
                            break;
                        case EZUnits.WATERMM:
                            numDecimalPoints = 2;
                            break;
                        case EZUnits.SPEED:
                            break;
                        case EZUnits.angle:
                            break;
                        case EZUnits.angleSec:
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("deviceUnits", deviceUnits, null);
                    }
                    break;
                case DeviceType.ENRG_DECAY:
                    switch (deviceUnits)
                    {
                        case EZUnits.METERIC:
                            numDecimalPoints = 2;
                            break;
                        case EZUnits.IMPERIAL:
                            break;
                        case EZUnits.WATERMM:
                            break;
                        case EZUnits.SPEED:
                            break;
                        case EZUnits.angle:
                            break;
                        case EZUnits.angleSec:
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("deviceUnits", deviceUnits, null);
                    }
                    break;
                case DeviceType.SPINDLE:
                    switch (deviceUnits)
                    {
                        case EZUnits.METERIC:
                            numDecimalPoints = 2;
                            break;
                        case EZUnits.IMPERIAL:
                            break;
                        case EZUnits.WATERMM:
                            break;
                        case EZUnits.SPEED:
                            break;
                        case EZUnits.angle:
                            break;
                        case EZUnits.angleSec:
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("deviceUnits", deviceUnits, null);
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException("deviceType", deviceType, null);
            }

            if (numDecimalPoints < 0 || numDecimalPoints > 4)
                throw new ArgumentException("Argument Out Of Range, must be between 0 and 4, inclusive.", "numDecPoints");
            // Invariant culture guarantees '.' as the separator that the steps below search for.
            var checkResult = number.ToString(CultureInfo.InvariantCulture);
            if (checkResult.IndexOf(".") == -1)
            {
                checkResult += "."; //if number has no decimal place, add one to make other addings easier
            }
            //adding 0's to front of string
            while (checkResult.Substring(0, checkResult.IndexOf('.')).Length < (4 - numDecimalPoints)) //whole number length should be 4-numdecimal points
            {
                // The whole part grows to 4 − n characters with leading zeros, so 3.14159 with n =
                // 2 becomes "03.14159".
                checkResult = "0" + checkResult;
            }
            //truncating start of the string
            while (checkResult.Substring(0, checkResult.IndexOf('.')).Length > (4 - numDecimalPoints))
            {
                // Leading characters are dropped when the whole part is too long, losing
                // high-order digits: 12345 with n = 0 becomes "2345.".
                checkResult = checkResult.Remove(0, 1);
            }
            //adding 0's to back of string
            while (checkResult.Substring(checkResult.IndexOf('.')).Length - 1 < numDecimalPoints) //the checkresult string will start at the '.'... so the .Length -1 will give you just the decimal places. so there should be numdecpoints. if there is less, add 0.
            {
                // The fraction is padded with zeros to exactly n digits, so 7 with n = 2 ends as
                // "07.00".
                checkResult = checkResult + "0";
            }
            //truncating from back of string
            while (checkResult.Substring(checkResult.IndexOf('.')).Length - 1 > numDecimalPoints)
            {
                // Extra fraction digits are cut, not rounded, so "03.14159" becomes "03.14".
                checkResult = checkResult.Substring(0, checkResult.Length - 1);
            }
            // Removing the point leaves only the characters, so 3.14159 with n = 2 yields "0314"
            // and 7 yields "0700". A negative number keeps its '-' among the four characters: -1.5
            // gives "-150".
            checkResult = checkResult.Remove(checkResult.IndexOf('.'), 1);
            if (checkResult.Length > 4)
                checkResult = checkResult.Substring(0, 4);

            return checkResult;
        }

        public static int ParseModifier(string mod)
        {
            // Only the exact text "1" gives -1; any other text, including null, gives +1.
            if (mod == "1")
            {
                return -1;
            }
            return 1;
        }

        public static bool IsValidNumber(string number)
        {
            if (number == null)
                return false;

            for (var i = 0; i < number.Length; i++)
            {
                // Accepts digits, '.', ',', '-' and 'A' in any order and count, so "--," passes
                // and an empty string returns true. Only the characters are checked, not whether
                // they form a parseable number.
                if (!char.IsDigit(number[i]) && number[i] != '.' && number[i] != ',' && number[i] != '-' && (number[i] != 'A'))
                    return false;
            }

            return true;
        }
	}
}
