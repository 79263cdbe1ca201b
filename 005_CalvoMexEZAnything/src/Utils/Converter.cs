using System;
using CalvoMex.EZAnything.Data;

namespace CalvoMex.EZAnything.Utils
{
    /// <summary>
    /// Converter class containting methods that convert units
    /// Be sure to add a method when adding a new measurement unit
    /// </summary>
    public class Converter
    {
        // the default radius of the roller door in meters
        private const double DEFAULT_DOOR_RADIUS = 1;

        // Value of PI is used for calulations
        public const double OurPI = 3.1416;
        // a more accurate value of PI
        public const double PodPI = 3.1415926535;

        /// <summary>
        /// Convert Unix time into DateTime object
        /// </summary>
        /// <param name="unixtime"></param>
        /// <returns></returns>
        public static DateTime ConvertUnixToDateTime(double unixtime)
        {
            // AddSeconds keeps the result in UTC, so 86400 gives midnight on 2 Jan 1970 UTC.
            // Negative values reach dates before 1970, and a result outside the DateTime range
            // throws ArgumentOutOfRangeException.
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(unixtime);
        }

        /// <summary>
        /// Converts a date to unix time.
        /// Found an example in Stack overflow
        /// </summary>
        /// <param name="date">Date to convert</param>
        /// <returns>a double representing the number of seconds since 01 Jan 1970</returns>
        public static double ConvertDateTimeToUnix(DateTime date)
        {
            // This origin is Unspecified rather than UTC, and Subtract ignores Kind. The result
            // therefore counts seconds from midnight 1 Jan 1970 on whatever clock the date was
            // recorded in.
            DateTime origin = new DateTime(1970, 1, 1);
            // A date before the origin gives a negative span, so the returned seconds are negative
            // as well.
            TimeSpan diff = date.Subtract(origin);
            return diff.TotalSeconds;
        }

        /// <summary>
        /// Converts the string to the Doormode enums
        /// </summary>
        /// <param name="mode">mode text</param>
        /// <returns></returns>
        public static DoorMode StringToDoorModeConverter(string mode)
        {
            // remove the speces, to make it tolerant 
            //of spaces added by mistake
            mode = mode.ToLower().Replace(" ", "");
            // The text has already been lowercased and had its spaces removed, so "Angular Speed"
            // matches here. A null mode throws at the ToLower call above, before any comparison
            // runs.
            if (mode == "angularspeed")
            {
                return DoorMode.AngularSpeed;
            }
            // "speed" on its own is accepted as a synonym and maps to linear speed, not angular
            // speed.
            if (mode == "linearspeed" || mode == "speed")
            {
                return DoorMode.LinearSpeed;
            }
            if (mode == "force")
            {
                return DoorMode.Force;
            }
            if (mode == "energy")
            {
                return DoorMode.Energy;
            }
            // Any text that matches no mode, including an empty string, falls back to Energy. An
            // unknown mode is never reported back to the caller.
            return DoorMode.Energy;
        }

        /// <summary>
        /// Converts a text string into the Device Type enum
        /// <br />
        /// It is important to make the name lowercase and remove
        /// any spaces that are maybe added by mistake
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static DeviceType StringToDeviceTypeConverter(string type)
        {
            // Matching is exact and case-sensitive, and nothing here lowercases or trims. The
            // caller must pass lowercase text with no spaces, or the lookup ends at NotEzDevice. A
            // null type matches nothing and also returns NotEzDevice.
            if(type == "speed")
            {
                return DeviceType.EZSpeed;
            }
            if(type == "energy")
            {
                return DeviceType.EZEnergy;
            }
            // "pinch", "ezpinch" and "forcepod" all map to ForcePod. Keep all three if names are
            // changed, because any of them may arrive here.
            if(type == "pinch")
            {
                return DeviceType.ForcePod;
            }
            if(type == "pressure")
            {
                return DeviceType.EZPressure;
            }
            if(type == "speedbox")
            {
                return DeviceType.EZSpeedBox;
            }
            if(type == "speedpod")
            {
                return DeviceType.SpeedPod;
            }
            if(type == "ezpinch")
            {
                return DeviceType.ForcePod;
            }
            if(type == "forcepod")
            {
                return DeviceType.ForcePod;
            }
            if(type == "pressurepod")
            {
                return DeviceType.PressurePod;
            }
            if(type == "sensorpod")
            {
                return DeviceType.SensorPod;
            }
            if(type == "sealscan")
            {
                return DeviceType.SealScan;
            }
            if(type == "energypod")
            {
                return DeviceType.EnergyPod;
            }
            if(type == "speedbay")
            {
                return DeviceType.SpeedBay;
            }
            if(type== "windowsetter")
            {
                return DeviceType.WindowSetter;
            }
            if(type=="controlpack")
            {
                return DeviceType.ControlPack;
            }
            if(type == "inertiapack")
            {
                return DeviceType.InertiaPack;
            }
            if(type == "tiretemppack")
            {
                return DeviceType.TireTempPack;
            }
            if (type == "braketemppack")
            {
                return DeviceType.BrakeTempPack;
            }
            if (type == "gpspack")
            {
                return DeviceType.GPSPack;
            }
            if (type == "slipanglepack")
            {
                return DeviceType.SlipAnglePack;
            }
            if (type == "canpack")
            {
                return DeviceType.CANPack;
            }
            if (type == "tracktemppack")
            {
                return DeviceType.TrackTempPack;
            }
            if(type == "strikerpod")
            {
                return DeviceType.StrikerPod;
            }
            if(type == "aeropack")
            {
                return DeviceType.AeroPack;
            }
            if(type == "canpod")
            {
                return DeviceType.CANPod;
            }
            if (type == "trackerpack")
            {
                return DeviceType.TrackerPack;
            }
            if (type == "driverpack")
            {
                return DeviceType.DriverPack;
            }
            if (type == "driveriopack")
            {
                return DeviceType.DriverIOPack;
            }
            if (type == "slam3")
            {
                return DeviceType.Slam3;
            }
            // Every name not listed above ends here, so a new device type needs its own branch
            // above this line.
            return DeviceType.NotEzDevice;
        }

        #region Speed Converters

        /// <summary>
        /// Converts the Input value from Millimeters per second into
        /// the other measured units
        /// </summary>
        public static double ConvertLinearSpeedUnits(double value, UnitsOfMeasurement_Legacy toUnit, double? radius = null)
        {
            // The legacy overloads translate the shared legacy enum into the per-quantity enum and
            // always use OurPI. Callers that need a different pi value must call the typed
            // overload directly.
            SpeedUnitsOfMeasurement speedUnit;
            switch (toUnit)
            {
                case UnitsOfMeasurement_Legacy.metersPerSecond_SpeedUnit:
                    speedUnit = SpeedUnitsOfMeasurement.metersPerSecond_SpeedUnit;
                    break;
                case UnitsOfMeasurement_Legacy.feetPerSecond_SpeedUnit:
                    speedUnit = SpeedUnitsOfMeasurement.feetPerSecond_SpeedUnit;
                    break;
                case UnitsOfMeasurement_Legacy.degreesPerSecond_SpeedUnit:
                    speedUnit = SpeedUnitsOfMeasurement.degreesPerSecond_SpeedUnit;
                    break;
                case UnitsOfMeasurement_Legacy.millimetersPerSecond_SpeedUnit:
                    speedUnit = SpeedUnitsOfMeasurement.millimetersPerSecond_SpeedUnit;
                    break;
                // if the unit is not devoted to speed,, then don't do any converting
                default:    return value;
            }
            // A null radius is passed through unchanged and is resolved to DEFAULT_DOOR_RADIUS
            // only in the typed overload.
            return ConvertLinearSpeedUnits(value, speedUnit, OurPI, radius);
        }

        /// <summary>
        /// Converts the Input value from Millimeters per second into
        /// the other measured units
        /// </summary>
        public static double ConvertLinearSpeedUnits(double value, SpeedUnitsOfMeasurement toUnit, double pi, double? radius = null)
        {
            // The input is always in mm/s. Unlike the legacy overload, this one throws for any
            // speed unit it does not list.
            switch (toUnit)
            {
                case SpeedUnitsOfMeasurement.millimetersPerSecond_SpeedUnit:
                    return value;
                case SpeedUnitsOfMeasurement.metersPerSecond_SpeedUnit:
                    return value / 1000;
                case SpeedUnitsOfMeasurement.feetPerSecond_SpeedUnit:
                    // Example: 1000 mm/s × 0.003281 = 3.281 ft/s.
                    return value * (0.003281);
                case SpeedUnitsOfMeasurement.degreesPerSecond_SpeedUnit:
                    // The radius is in metres and is scaled by 1000 to match mm/s. Example: 1000
                    // mm/s with a 1 m radius and pi 3.1416 gives 180000 / 3141.6 ≈ 57.296 deg/s. A
                    // radius of zero divides by zero and yields infinity or NaN.
                    return ((180 * value) / ((radius ?? DEFAULT_DOOR_RADIUS) * 1000 * pi));
            }
            throw new NotImplementedException(string.Format("{0} conversion not implemented yet.", toUnit));
        }

        /// <summary>
        /// Converts the Input value from any speed unit to base in millimeters per second
        /// </summary>
        public static double ConvertLinearSpeedUnitsToBase(double value, UnitsOfMeasurement_Legacy fromUnit, double? radius = null)
        {
            // A unit of any other quantity falls to the default branch and comes back unconverted.
            SpeedUnitsOfMeasurement speedUnit;
            switch (fromUnit)
            {
                case UnitsOfMeasurement_Legacy.metersPerSecond_SpeedUnit:
                    speedUnit = SpeedUnitsOfMeasurement.metersPerSecond_SpeedUnit;
                    break;
                case UnitsOfMeasurement_Legacy.feetPerSecond_SpeedUnit:
                    speedUnit = SpeedUnitsOfMeasurement.feetPerSecond_SpeedUnit;
                    break;
                case UnitsOfMeasurement_Legacy.degreesPerSecond_SpeedUnit:
                    speedUnit = SpeedUnitsOfMeasurement.degreesPerSecond_SpeedUnit;
                    break;
                case UnitsOfMeasurement_Legacy.millimetersPerSecond_SpeedUnit:
                    speedUnit = SpeedUnitsOfMeasurement.millimetersPerSecond_SpeedUnit;
                    break;
                // if the value is not for speed then do not convert
                default:
                    return value;
            }
            return ConvertLinearSpeedUnitsToBase(value, speedUnit, OurPI, radius);
        }
        /// <summary>
        /// This is the inverse of ConvertLinearSpeedUnits and returns mm/s. Use the same pi and
        /// radius in both directions so that a round trip gives back the input.
        /// </summary>
        public static double ConvertLinearSpeedUnitsToBase(double value, SpeedUnitsOfMeasurement fromUnit, double pi, double? radius = null)
        {
            switch (fromUnit)
            {
                case SpeedUnitsOfMeasurement.millimetersPerSecond_SpeedUnit:
                    return value;
                case SpeedUnitsOfMeasurement.metersPerSecond_SpeedUnit:
                    return value * 1000;
                case SpeedUnitsOfMeasurement.feetPerSecond_SpeedUnit:
                    // Example: 3.281 ft/s / 0.003281 = 1000 mm/s.
                    return value / 0.003281;
                case SpeedUnitsOfMeasurement.degreesPerSecond_SpeedUnit:
                    // Example: 57.296 deg/s with a 1 m radius gives 1 × 1000 × 3.1416 × 57.296 /
                    // 180 ≈ 1000 mm/s.
                    return (radius ?? DEFAULT_DOOR_RADIUS) * 1000 * pi * (value / 180);
            }
            throw new NotImplementedException(string.Format("{0} conversion not implemented yet.", fromUnit));
        }

        /// <summary>
        /// Converts the Input value from Degrees per second into
        /// the other measured units
        /// </summary>
        public static double ConvertAngularSpeedUnits(double value, UnitsOfMeasurement_Legacy toUnit, double radius)
        {
            // Here the radius is required, and it is in metres. Unlike the linear converters,
            // there is no default door radius.
            SpeedUnitsOfMeasurement speedUnit;
            switch (toUnit)
            {
                case UnitsOfMeasurement_Legacy.millimetersPerSecond_SpeedUnit:
                    speedUnit = SpeedUnitsOfMeasurement.millimetersPerSecond_SpeedUnit;
                    break;
                case UnitsOfMeasurement_Legacy.metersPerSecond_SpeedUnit:
                    speedUnit = SpeedUnitsOfMeasurement.metersPerSecond_SpeedUnit;
                    break;
                case UnitsOfMeasurement_Legacy.feetPerSecond_SpeedUnit:
                    speedUnit = SpeedUnitsOfMeasurement.feetPerSecond_SpeedUnit;
                    break;
                case UnitsOfMeasurement_Legacy.degreesPerSecond_SpeedUnit:
                    speedUnit = SpeedUnitsOfMeasurement.degreesPerSecond_SpeedUnit;
                    break;
                // if the conversion is not meant for speed then do nothing
                default:
                    return value;
            }
            return ConvertAngularSpeedUnits(value, speedUnit, OurPI, radius);
        }

        /// <summary>
        /// Converts the Input value from Degrees per second into
        /// the other measured units
        /// </summary>
        public static double ConvertAngularSpeedUnits(double value, SpeedUnitsOfMeasurement toUnit, double pi, double radius)
        {
            // The early return keeps degrees from passing through the degrees-to-metres scaling
            // below.
            if (toUnit == SpeedUnitsOfMeasurement.degreesPerSecond_SpeedUnit)
            {
                return value;
            }
            // After this line the value is in m/s. Example: 90 deg/s with a radius of 0.5 m gives
            // 90 × 3.1416 × 0.5 / 180 = 0.7854 m/s.
            value *= (pi * radius) / 180;
            switch (toUnit)
            {
                case SpeedUnitsOfMeasurement.millimetersPerSecond_SpeedUnit:
                    // Only the mm/s result is rounded to a whole number, with halves going away
                    // from zero. For example, 0.7854 m/s becomes 785 mm/s. Converting that result
                    // back therefore does not give back the exact input.
                    return Math.Round(value * 1000, MidpointRounding.AwayFromZero);
                case SpeedUnitsOfMeasurement.metersPerSecond_SpeedUnit:
                    return value;
                case SpeedUnitsOfMeasurement.feetPerSecond_SpeedUnit:
                    // This factor, 3.281, is in ft per metre. It differs from the 0.003281 used
                    // for mm/s in the linear converters.
                    return value * 3.281;
                
            }
            // This is reached only by a speed unit not listed above, since degrees already
            // returned.
            throw new NotImplementedException(string.Format("{0} conversion not implemented yet.", toUnit));
        }

        /// <summary>
        /// Converts the Input value from any speed unit to base in degrees per second
        /// </summary>
        public static double ConvertAngularSpeedUnitsToBase(double value, UnitsOfMeasurement_Legacy fromUnit, double radius)
        {
            SpeedUnitsOfMeasurement speedUnit;
            switch(fromUnit)
            {
                case UnitsOfMeasurement_Legacy.degreesPerSecond_SpeedUnit:
                    speedUnit = SpeedUnitsOfMeasurement.degreesPerSecond_SpeedUnit;
                    break;
                case UnitsOfMeasurement_Legacy.millimetersPerSecond_SpeedUnit:
                    speedUnit = SpeedUnitsOfMeasurement.millimetersPerSecond_SpeedUnit;
                    break;
                case UnitsOfMeasurement_Legacy.metersPerSecond_SpeedUnit:
                    speedUnit = SpeedUnitsOfMeasurement.metersPerSecond_SpeedUnit;
                    break;
                case UnitsOfMeasurement_Legacy.feetPerSecond_SpeedUnit:
                    speedUnit = SpeedUnitsOfMeasurement.feetPerSecond_SpeedUnit;
                    break;
                // if the conversion is not meant for speed then do nothing
                default:
                    return value;
            }
            return ConvertAngularSpeedUnitsToBase(value, speedUnit, OurPI, radius);
        }
        
        /// <summary>
        /// Converts the Input value from any speed unit to base in degrees per second
        /// </summary>
        public static double ConvertAngularSpeedUnitsToBase(double value, SpeedUnitsOfMeasurement fromUnit, double pi, double radius)
        {
            // The metre-based cases fall through to the m/s case with goto, so the radius formula
            // appears only once.
            switch (fromUnit)
            {
                case SpeedUnitsOfMeasurement.degreesPerSecond_SpeedUnit:
                    return value;
                case SpeedUnitsOfMeasurement.millimetersPerSecond_SpeedUnit:
                    // mm/s becomes m/s before the shared formula. Example: 785 mm/s gives 0.785
                    // m/s.
                    value /= 1000;
                    goto case SpeedUnitsOfMeasurement.metersPerSecond_SpeedUnit;
                case SpeedUnitsOfMeasurement.feetPerSecond_SpeedUnit:
                    // ft/s becomes m/s with the same 3.281 factor used in the forward direction.
                    value /= 3.281 ;
                    goto case SpeedUnitsOfMeasurement.metersPerSecond_SpeedUnit;
                case SpeedUnitsOfMeasurement.metersPerSecond_SpeedUnit:
                    // Example: 0.785 m/s with a radius of 0.5 m and pi 3.1416 gives 0.785 / 1.5708
                    // × 180 ≈ 89.95 deg/s. A radius of zero divides by zero.
                    return (value / ((pi) * radius) * 180);
            }
            throw new NotImplementedException(string.Format("{0} conversion not implemented yet.", fromUnit));
        }

        #endregion

        #region Force Converters

        /// <summary>
        /// Converts the input value from Newton into other Force units
        /// </summary>
        /// <param name="value"></param>
        /// <param name="toUnit"></param>
        /// <returns></returns>
        public static double ConvertForceUnits(double value, UnitsOfMeasurement_Legacy toUnit)
        {
            // Newtons are the base unit. Any legacy value that is not a force unit is returned
            // unchanged.
            ForceUnitsOfMeasurement forceUnits;
            switch(toUnit)
            {
                case UnitsOfMeasurement_Legacy.killogram_ForceUnits:
                    forceUnits = ForceUnitsOfMeasurement.kilogram_ForceUnits;
                    break;
                case UnitsOfMeasurement_Legacy.lbs_ForceUnits:
                    forceUnits = ForceUnitsOfMeasurement.lbs_ForceUnits;
                    break;
                case UnitsOfMeasurement_Legacy.newtons_ForceUnits:
                    forceUnits = ForceUnitsOfMeasurement.newtons_ForceUnits;
                    break;
                // if the conversion is not meant for force then do nothing
                default:
                    return value;
            }
            return ConvertForceUnits(value, forceUnits);
        }

        /// <summary>
        /// Converts the input value from Newton into other Force units
        /// </summary>
        /// <param name="value"></param>
        /// <param name="toUnit"></param>
        /// <returns></returns>
        public static double ConvertForceUnits(double value, ForceUnitsOfMeasurement toUnit)
        {
            switch (toUnit)
            {
                case ForceUnitsOfMeasurement.newtons_ForceUnits:
                    return value;
                case ForceUnitsOfMeasurement.kilogram_ForceUnits:
                    // Example: 100 N × 0.10197 ≈ 10.197 kgf.
                    return value * 0.10197162129779283;
                case ForceUnitsOfMeasurement.lbs_ForceUnits:
                    // Example: 100 N × 0.22481 ≈ 22.481 lbf.
                    return value * 0.2248089438709618;
            }
            throw new NotImplementedException(string.Format("{0} conversion not implemented yet.", toUnit));
        }

        /// <summary>
        /// Converts the Input from any Force Unit into  Newton
        /// </summary>
        /// <param name="value"></param>
        /// <param name="fromUnit"></param>
        /// <returns></returns>
        public static double ConvertForceUnitsToBase(double value, UnitsOfMeasurement_Legacy fromUnit)
        {
            ForceUnitsOfMeasurement forceUnit;
            switch (fromUnit)
            {
                case UnitsOfMeasurement_Legacy.killogram_ForceUnits:
                    forceUnit = ForceUnitsOfMeasurement.kilogram_ForceUnits;
                    break;
                case UnitsOfMeasurement_Legacy.lbs_ForceUnits:
                    forceUnit = ForceUnitsOfMeasurement.lbs_ForceUnits;
                    break;
                case UnitsOfMeasurement_Legacy.newtons_ForceUnits:
                    forceUnit = ForceUnitsOfMeasurement.newtons_ForceUnits;
                    break;
                // if the conversion is not meant for force then do nothing
                default:
                    return value;
            }
            return ConvertForceUnitsToBase(value, forceUnit);
        }

        /// <summary>
        /// Converts the Input from any Force Unit into  Newton
        /// </summary>
        /// <param name="value"></param>
        /// <param name="fromUnit"></param>
        /// <returns></returns>
        public static double ConvertForceUnitsToBase(double value, ForceUnitsOfMeasurement fromUnit)
        {
            switch (fromUnit)
            {
                case ForceUnitsOfMeasurement.newtons_ForceUnits:
                    return value;
                case ForceUnitsOfMeasurement.kilogram_ForceUnits:
                    // This divides by the same factor used in ConvertForceUnits, so that a round
                    // trip returns the input up to floating-point error.
                    return value / 0.10197162129779283;
                case ForceUnitsOfMeasurement.lbs_ForceUnits:
                    return value / 0.2248089438709618;
            }
            throw new NotImplementedException(string.Format("{0} conversion not implemented yet.", fromUnit));
        }

        #endregion

        #region Angle Converters

        /// <summary>
        /// Converts the Input value from Degrees into
        /// the other measured angular units
        /// </summary>
        public static double ConvertAngleUnits(double value, UnitsOfMeasurement_Legacy toUnit)
        {
            // Degrees are the only angle unit, so every angle conversion either returns the value
            // unchanged or throws.
            AngleUnitsOfMeasurement angleUnit;
            switch (toUnit)
            {
                case UnitsOfMeasurement_Legacy.degrees_AngularUnits:
                    angleUnit = AngleUnitsOfMeasurement.degrees_AngularUnits;
                    break;
                // if the conversion is not meant for angles then do nothing
                default:
                    return value;
            }
            return ConvertAngleUnits(value, angleUnit);
        }

        /// <summary>
        /// Converts the Input value from Degrees into
        /// the other measured angular units
        /// </summary>
        public static double ConvertAngleUnits(double value, AngleUnitsOfMeasurement toUnit)
        {
            switch (toUnit)
            {
                case AngleUnitsOfMeasurement.degrees_AngularUnits:
                    return value;
            }
            throw new NotImplementedException(string.Format("{0} conversion not implemented yet.", toUnit));
        }

        /// <summary>
        /// Converts the Input value from any angular unit to Degree
        /// </summary>
        public static double ConvertAngleUnitsToBase(double value, UnitsOfMeasurement_Legacy fromUnit)
        {
            AngleUnitsOfMeasurement angleUnit;
            switch (fromUnit)
            {
                case UnitsOfMeasurement_Legacy.degrees_AngularUnits:
                    angleUnit = AngleUnitsOfMeasurement.degrees_AngularUnits;
                    break;
                // if the conversion is not meant for angles then do nothing
                default:
                    return value;
            }
            return ConvertAngleUnitsToBase(value, angleUnit);
        }

        /// <summary>
        /// Converts the Input value from any angular unit to Degree
        /// </summary>
        public static double ConvertAngleUnitsToBase(double value, AngleUnitsOfMeasurement fromUnit)
        {
            switch (fromUnit)
            {
                case AngleUnitsOfMeasurement.degrees_AngularUnits:
                    return value;
            }
            throw new NotImplementedException(string.Format("{0} conversion not implemented yet.", fromUnit));
        }

        #endregion

        #region Energy Converters

        /// <summary>
        /// Converts the Input value from Joule into
        /// the other measured Energy units
        /// </summary>
        public static double ConvertEnergyUnits(double value, UnitsOfMeasurement_Legacy toUnit)
        {
            // Joules are the only energy unit. Any legacy value other than joules is returned
            // unchanged.
            EnergyUnitsOfMeasurement energyUnit;
            switch (toUnit)
            {
                case UnitsOfMeasurement_Legacy.joules_EnergyUnits:
                    energyUnit = EnergyUnitsOfMeasurement.joules_EnergyUnits;
                    break;
                // if the conversion is not meant for energy then do nothing
                default:
                    return value;
            }
            return ConvertEnergyUnits(value, energyUnit);
        }

        /// <summary>
        /// Converts the Input value from Joule into
        /// the other measured Energy units
        /// </summary>
        public static double ConvertEnergyUnits(double value, EnergyUnitsOfMeasurement toUnit)
        {
            switch (toUnit)
            {
                case EnergyUnitsOfMeasurement.joules_EnergyUnits:
                    return value;
            }
            throw new NotImplementedException(string.Format("{0} conversion not implemented yet.", toUnit));
        }

        /// <summary>
        /// Converts the Input value from any Energy unit to Joule
        /// </summary>
        public static double ConvertEnergyUnitsToBase(double value, UnitsOfMeasurement_Legacy fromUnit)
        {
            EnergyUnitsOfMeasurement energyUnit;
            switch (fromUnit)
            {
                case UnitsOfMeasurement_Legacy.degrees_AngularUnits:
                    energyUnit = EnergyUnitsOfMeasurement.joules_EnergyUnits;
                    break;
                // if the conversion is not meant for energy then do nothing
                default:
                    return value;
            }
            return ConvertEnergyUnitsToBase(value, energyUnit);
        }

        /// <summary>
        /// Converts the Input value from any Energy unit to Joule
        /// </summary>
        public static double ConvertEnergyUnitsToBase(double value, EnergyUnitsOfMeasurement fromUnit)
        {
            switch (fromUnit)
            {
                case EnergyUnitsOfMeasurement.joules_EnergyUnits:
                    return value;
            }
            throw new NotImplementedException(string.Format("{0} conversion not implemented yet.", fromUnit));
        }

        #endregion

        #region Pressure Converters

        /// <summary>
        /// Converts the input value from mbars into other Pressure units
        /// </summary>
        /// <param name="value"></param>
        /// <param name="toUnit"></param>
        /// <returns></returns>
        public static double ConvertPressureUnits(double value, UnitsOfMeasurement_Legacy toUnit)
        {
            // Millibar is the base unit. Any legacy value that is not a pressure unit is returned
            // unchanged.
            PressureUnitsOfMeasurement pressureUnits;
            switch (toUnit)
            {
                case UnitsOfMeasurement_Legacy.mbar_PressureUnits:
                    pressureUnits = PressureUnitsOfMeasurement.mbar_PressureUnits;
                    break;
                case UnitsOfMeasurement_Legacy.pascal_PressureUnits:
                    pressureUnits = PressureUnitsOfMeasurement.pascal_PressureUnits;
                    break;
                case UnitsOfMeasurement_Legacy.mmHG_PressureUnits:
                    pressureUnits = PressureUnitsOfMeasurement.mmHG_PressureUnits;
                    break;
                case UnitsOfMeasurement_Legacy.mmWater_PressureUnits:
                    pressureUnits = PressureUnitsOfMeasurement.mmWater_PressureUnits;
                    break;
                case UnitsOfMeasurement_Legacy.psi_PressureUnits:
                    pressureUnits = PressureUnitsOfMeasurement.psi_PressureUnits;
                    break;
                // if the conversion is not meant for pressure then do nothing
                default:
                    return value;
            }
            return ConvertPressureUnits(value, pressureUnits);
        }

        /// <summary>
        /// Converts the input value from mbars into other Pressure units
        /// </summary>
        /// <param name="value"></param>
        /// <param name="toUnit"></param>
        /// <returns></returns>
        public static double ConvertPressureUnits(double value, PressureUnitsOfMeasurement toUnit)
        {
            switch (toUnit)
            {
                case PressureUnitsOfMeasurement.mbar_PressureUnits:
                    return value;
                case PressureUnitsOfMeasurement.pascal_PressureUnits:
                    // Example: 1013.25 mbar × 100 = 101325 Pa.
                    return value * 100;
                case PressureUnitsOfMeasurement.mmHG_PressureUnits:
                    return value * 0.7500637554192;
                case PressureUnitsOfMeasurement.mmWater_PressureUnits:
                    return value * 10.19716;
                case PressureUnitsOfMeasurement.psi_PressureUnits:
                    // Example: 1013.25 mbar × 0.0145038 ≈ 14.696 psi.
                    return value * 0.0145038;
            }
            throw new NotImplementedException(string.Format("{0} conversion not implemented yet.", toUnit));
        }

        /// <summary>
        /// Converts the Input from any Pressure Unit into  mbar
        /// </summary>
        /// <param name="value"></param>
        /// <param name="fromUnit"></param>
        /// <returns></returns>
        public static double ConvertPressureUnitsToBase(double value, UnitsOfMeasurement_Legacy fromUnit)
        {
            PressureUnitsOfMeasurement pressureUnit;
            switch (fromUnit)
            {
                case UnitsOfMeasurement_Legacy.mbar_PressureUnits:
                    pressureUnit = PressureUnitsOfMeasurement.mbar_PressureUnits;
                    break;
                case UnitsOfMeasurement_Legacy.pascal_PressureUnits:
                    pressureUnit = PressureUnitsOfMeasurement.pascal_PressureUnits;
                    break;
                case UnitsOfMeasurement_Legacy.mmHG_PressureUnits:
                    pressureUnit = PressureUnitsOfMeasurement.mmHG_PressureUnits;
                    break;
                case UnitsOfMeasurement_Legacy.mmWater_PressureUnits:
                    pressureUnit = PressureUnitsOfMeasurement.mmWater_PressureUnits;
                    break;
                case UnitsOfMeasurement_Legacy.psi_PressureUnits:
                    pressureUnit = PressureUnitsOfMeasurement.psi_PressureUnits;
                    break;
                // if the conversion is not meant for pressure then do nothing
                default:
                    return value;
            }
            return ConvertPressureUnitsToBase(value, pressureUnit);
        }

        /// <summary>
        /// Converts the Input from any Pressure Unit into  mbar
        /// </summary>
        /// <param name="value"></param>
        /// <param name="fromUnit"></param>
        /// <returns></returns>
        public static double ConvertPressureUnitsToBase(double value,  PressureUnitsOfMeasurement fromUnit)
        {
            switch (fromUnit)
            {
                case PressureUnitsOfMeasurement.mbar_PressureUnits:
                    return value;
                case PressureUnitsOfMeasurement.pascal_PressureUnits:
                    // Each branch divides by the factor used in ConvertPressureUnits, so the two
                    // directions mirror each other.
                    return value / 100;
                case PressureUnitsOfMeasurement.mmHG_PressureUnits:
                    return value / 0.7500637554192;
                case PressureUnitsOfMeasurement.mmWater_PressureUnits:
                    return value / 10.19716;
                case PressureUnitsOfMeasurement.psi_PressureUnits:
                    return value / 0.0145038;
            }
            throw new NotImplementedException(string.Format("{0} conversion not implemented yet.", fromUnit));
        }

        #endregion

        #region Displacement Converters

        /// <summary>
        /// Converts the Input value from Millimeters into
        /// the other measured Displacement units
        /// </summary>
        public static double ConvertDisplacementUnits(double value, UnitsOfMeasurement_Legacy toUnit)
        {
            // Millimetres are the base unit. Any legacy value that is not a displacement unit is
            // returned unchanged.
            DisplacementUnitsOfMeasurement displacementUnits;
            switch (toUnit)
            {
                case UnitsOfMeasurement_Legacy.millimeter_displacementUnit:
                    displacementUnits = DisplacementUnitsOfMeasurement.millimeter_DisplacementUnit;
                    break;
                case UnitsOfMeasurement_Legacy.meter_displacementUnit:
                    displacementUnits = DisplacementUnitsOfMeasurement.meter_displacementUnit;
                    break;
                case UnitsOfMeasurement_Legacy.inch_displacementUnit:
                    displacementUnits = DisplacementUnitsOfMeasurement.inch_displacementUnit;
                    break;
                // if the conversion is not meant for displacement then do nothing
                default:
                    return value;
            }
            return ConvertDisplacementUnits(value, displacementUnits);
        }

        /// <summary>
        /// Converts the Input value from Millimeters into
        /// the other measured Displacement units
        /// </summary>
        public static double ConvertDisplacementUnits(double value, DisplacementUnitsOfMeasurement toUnit)
        {
            switch (toUnit)
            {
                case DisplacementUnitsOfMeasurement.millimeter_DisplacementUnit:
                    return value;
                case DisplacementUnitsOfMeasurement.meter_displacementUnit:
                    return value / 1000;
                case DisplacementUnitsOfMeasurement.inch_displacementUnit:
                    // Example: 25.4 mm × 0.0393701 ≈ 1.0000 in.
                    return value * (0.0393701);                
            }
            throw new NotImplementedException(string.Format("{0} conversion not implemented yet.", toUnit));
        }

        /// <summary>
        /// Converts the Input value from any displacement unit to base in millimeters
        /// </summary>
        public static double ConvertDisplacementUnitsToBase(double value, UnitsOfMeasurement_Legacy fromUnit)
        {
            DisplacementUnitsOfMeasurement displacementUnit;
            switch (fromUnit)
            {
                case UnitsOfMeasurement_Legacy.millimeter_displacementUnit:
                    displacementUnit = DisplacementUnitsOfMeasurement.millimeter_DisplacementUnit;
                    break;
                case UnitsOfMeasurement_Legacy.meter_displacementUnit:
                    displacementUnit = DisplacementUnitsOfMeasurement.meter_displacementUnit;
                    break;
                case UnitsOfMeasurement_Legacy.inch_displacementUnit:
                    displacementUnit = DisplacementUnitsOfMeasurement.inch_displacementUnit;
                    break;
                // if the value is not for displacement then do not convert
                default:
                    return value;
            }
            return ConvertDisplacementUnitsToBase(value, displacementUnit);
        }


        /// <summary>
        /// Converts the Input value from any displacement unit to base in millimeters
        /// </summary>
        public static double ConvertDisplacementUnitsToBase(double value, DisplacementUnitsOfMeasurement fromUnit)
        {
            switch (fromUnit)
            {
                case DisplacementUnitsOfMeasurement.millimeter_DisplacementUnit:
                    return value;
                case DisplacementUnitsOfMeasurement.meter_displacementUnit:
                    return value * 1000;
                case DisplacementUnitsOfMeasurement.inch_displacementUnit:
                    // The inch branch divides by the factor used in the forward direction.
                    // Example: 1 in / 0.0393701 ≈ 25.4 mm.
                    return value / (0.0393701);
            }
            throw new NotImplementedException(string.Format("{0} conversion not implemented yet.", fromUnit));
        }

        #endregion

        #region Length Converters

        /// <summary>
        /// Converts the Input value from Millimeters into
        /// the other measured Length units
        /// </summary>
        public static double ConvertLengthUnits(double value, LengthUnitsOfMeasurement toUnit)
        {
            // This has the same factors as the displacement converters, but it takes its own enum
            // and has no legacy overload.
            switch (toUnit)
            {
                case LengthUnitsOfMeasurement.millimeter_LengthUnit:
                    return value;
                case LengthUnitsOfMeasurement.meter_LengthUnit:
                    return value / 1000;
                case LengthUnitsOfMeasurement.inch_LengthUnit:
                    return value * 0.0393701;                            
            }
            throw new NotImplementedException(string.Format("{0} conversion not implemented yet.", toUnit));
        }

        /// <summary>
        /// Converts the Input value from any length unit to base in millimeters
        /// </summary>
        public static double ConvertLengthUnitsToBase(double value, LengthUnitsOfMeasurement fromUnit)
        {
            switch (fromUnit)
            {
                case LengthUnitsOfMeasurement.millimeter_LengthUnit:
                    return value;
                case LengthUnitsOfMeasurement.meter_LengthUnit:
                    return value * 1000;
                case LengthUnitsOfMeasurement.inch_LengthUnit:
                    return value / 0.0393701;
            }
            throw new NotImplementedException(string.Format("{0} conversion not implemented yet.", fromUnit));
        }

        #endregion

        #region Acceleration Converters

        /// <summary>
        /// Converts the Input value from Gs into
        /// the other measured Acceleration Units <br/>
        /// Reference: https://www.kitaco-sh.co.jp/english/whats-g-force-m-s-s.
        /// </summary>
        public static double ConvertAccelerationUnits(double value, UnitsOfMeasurement_Legacy toUnit)
        {
            // G is the base unit. Only mG and G map from the legacy enum, and every other legacy
            // value is returned unchanged.
            AccelerationUnitsOfMeasurement accelerationsUnit;
            switch (toUnit)
            {
                case UnitsOfMeasurement_Legacy.milliGs_AccelerationUnit:
                    accelerationsUnit = AccelerationUnitsOfMeasurement.milliGs_AccelerationUnit;
                    break;
                case UnitsOfMeasurement_Legacy.Gs_AccelerationUnit:
                    accelerationsUnit = AccelerationUnitsOfMeasurement.Gs_AccelerationUnit;
                    break;
                // if the conversion is not meant for acceleration then do nothing
                default:
                    return value;
            }
            return ConvertAccelerationUnits(value, accelerationsUnit);
        }

        /// <summary>
        /// Converts the Input value from Gs into
        /// the other measured Acceleration units
        /// </summary>
        /// <param name="value"></param>
        /// <param name="toUnit"></param>
        /// <returns></returns>
        public static double ConvertAccelerationUnits(double value, AccelerationUnitsOfMeasurement toUnit)
        {
            switch (toUnit)
            {
                case AccelerationUnitsOfMeasurement.Gs_AccelerationUnit:
                    return value;
                case AccelerationUnitsOfMeasurement.milliGs_AccelerationUnit:
                    return value * (1000);
                case AccelerationUnitsOfMeasurement.M2PerS_AccelerationUnit:
                    // Example: 2 G × 9.8066 ≈ 19.613 m/s².
                    return value * 9.8066;
            }
            throw new NotImplementedException(string.Format("{0} conversion not implemented yet.", toUnit));
        }

        /// <summary>
        /// Converts the Input value from any acceleration unit to base in G
        /// </summary>
        public static double ConvertAccelerationUnitsToBase(double value, UnitsOfMeasurement_Legacy fromUnit)
        {
            AccelerationUnitsOfMeasurement accelerationsUnit;
            switch (fromUnit)
            {
                case UnitsOfMeasurement_Legacy.milliGs_AccelerationUnit:
                    accelerationsUnit = AccelerationUnitsOfMeasurement.milliGs_AccelerationUnit;
                    break;
                case UnitsOfMeasurement_Legacy.Gs_AccelerationUnit:
                    accelerationsUnit = AccelerationUnitsOfMeasurement.Gs_AccelerationUnit;
                    break;
                // if the value is not for acceleration then do not convert
                default:
                    return value;
            }
            return ConvertAccelerationUnitsToBase(value, accelerationsUnit);
        }

        /// <summary>
        /// Converts the Input value from any acceleration unit to base in G
        /// </summary>
        /// <param name="value"></param>
        /// <param name="fromUnit"></param>
        /// <returns></returns>
        public static double ConvertAccelerationUnitsToBase(double value, AccelerationUnitsOfMeasurement fromUnit)
        {
            switch (fromUnit)
            {
                case AccelerationUnitsOfMeasurement.Gs_AccelerationUnit:
                    return value;
                case AccelerationUnitsOfMeasurement.milliGs_AccelerationUnit:
                    return value / 1000;
                case AccelerationUnitsOfMeasurement.M2PerS_AccelerationUnit:
                    // This divides by the standard-gravity factor used in the forward direction.
                    return value / 9.8066;
            }
            throw new NotImplementedException(string.Format("{0} conversion not implemented yet.", fromUnit));
        }

        #endregion

        #region Electricity Converters

        /// <summary>
        /// Converts the Input value from milliVolts into
        /// the other measured Electricity units
        /// </summary>
        public static double ConvertElectricityUnits(double value, UnitsOfMeasurement_Legacy toUnit)
        {
            // Millivolts are the base unit. Any legacy value that is not an electrical unit is
            // returned unchanged.
            ElectricityUnitsOfMeasurement electricitysUnit;
            switch (toUnit)
            {
                case UnitsOfMeasurement_Legacy.milliVolts_electricityUnit:
                    electricitysUnit = ElectricityUnitsOfMeasurement.milliVolts_electricityUnit;
                    break;
                case UnitsOfMeasurement_Legacy.volts_electricityUnit:
                    electricitysUnit = ElectricityUnitsOfMeasurement.volts_electricityUnit;
                    break;
                // if the conversion is not meant for electricity then do nothing
                default:
                    return value;
            }
            return ConvertElectricityUnits(value, electricitysUnit);
        }

        /// <summary>
        /// Converts the Input value from milliVolts into
        /// the other measured Electricity units
        /// </summary>
        /// <param name="value"></param>
        /// <param name="toUnit"></param>
        /// <returns></returns>
        public static double ConvertElectricityUnits(double value, ElectricityUnitsOfMeasurement toUnit)
        {
            switch (toUnit)
            {
                case ElectricityUnitsOfMeasurement.milliVolts_electricityUnit:
                    return value;
                case ElectricityUnitsOfMeasurement.volts_electricityUnit:
                    // Example: 2500 mV / 1000 = 2.5 V.
                    return (value / 1000);
            }
            throw new NotImplementedException(string.Format("{0} conversion not implemented yet.", toUnit));
        }

        /// <summary>
        /// Converts the Input value from any electricity unit to base in mV
        /// </summary>
        public static double ConvertElectricityUnitsToBase(double value, UnitsOfMeasurement_Legacy fromUnit)
        {
            ElectricityUnitsOfMeasurement electricityUnit;
            switch (fromUnit)
            {
                case UnitsOfMeasurement_Legacy.milliVolts_electricityUnit:
                    electricityUnit = ElectricityUnitsOfMeasurement.milliVolts_electricityUnit;
                    break;
                case UnitsOfMeasurement_Legacy.volts_electricityUnit:
                    electricityUnit = ElectricityUnitsOfMeasurement.volts_electricityUnit;
                    break;
                // if the value is not for electricity then do not convert
                default:
                    return value;
            }
            return ConvertElectricityUnitsToBase(value, electricityUnit);
        }

        /// <summary>
        /// Converts the Input value from any electricity unit to base in mV
        /// </summary>
        /// <param name="value"></param>
        /// <param name="fromUnit"></param>
        /// <returns></returns>
        public static double ConvertElectricityUnitsToBase(double value, ElectricityUnitsOfMeasurement fromUnit)
        {
            switch (fromUnit)
            {
                case ElectricityUnitsOfMeasurement.milliVolts_electricityUnit:
                    return value;
                case ElectricityUnitsOfMeasurement.volts_electricityUnit:
                    return value * 1000;
            }
            throw new NotImplementedException(string.Format("{0} conversion not implemented yet.", fromUnit));
        }

        #endregion

        #region Temperature Converters
        /// <summary>
        /// Converts the Input value from Celcius into
        /// the other measured temperature units <br/>
        /// reference <a href="https://www.rapidtables.com/convert/temperature/">
        /// Rapid Tables</a>
        /// </summary>
        /// <param name="value"></param>
        /// <param name="toUnit"></param>
        /// <returns></returns>
        public static double ConvertTemperatureUnits(double value, TemperatureUnitsOfMeasurement toUnit)
        {
            // Celsius is the base unit. Fahrenheit needs an offset as well as a scale, so it
            // cannot be a single multiplier like the other quantities.
            switch (toUnit)
            {
                case TemperatureUnitsOfMeasurement.celcius_TemperatureUnits:
                    return value;
                case TemperatureUnitsOfMeasurement.kelvin_TemperatureUnits:
                    return value + 273.15;
                case TemperatureUnitsOfMeasurement.fahrenheit_TemperatureUnits:
                    // Example: 100 °C × 1.8 + 32 = 212 °F.
                    return (value * 1.8) + 32;
            }
            throw new NotImplementedException(string.Format("{0} conversion not implemented yet.", toUnit));
        }

        /// <summary>
        /// Converts the Input value from any temperature unit to base in Celcius
        /// </summary>
        /// <param name="value"></param>
        /// <param name="fromUnit"></param>
        /// <returns></returns>
        public static double ConvertTemperatureUnitsToBase(double value, TemperatureUnitsOfMeasurement fromUnit)
        {
            switch (fromUnit)
            {
                case TemperatureUnitsOfMeasurement.celcius_TemperatureUnits:
                    return value;
                case TemperatureUnitsOfMeasurement.kelvin_TemperatureUnits:
                    return value - 273.15;
                case TemperatureUnitsOfMeasurement.fahrenheit_TemperatureUnits:
                    // The offset is removed before dividing, the reverse of the forward order.
                    // Example: (212 − 32) / 1.8 = 100 °C.
                    return (value - 32) / 1.8;
            }
            throw new NotImplementedException(string.Format("{0} conversion not implemented yet.", fromUnit));
        }

        #endregion
    }
}
