/*
 * Converts measured values between the fixed base unit named by each parameter and the display
 * unit chosen in the session settings. The EZ methods come in pairs: one converts from the base
 * unit to the selected unit, and the ToBase one converts back. Both delegate to Converter with the
 * unit read from App.SessionSettings on every call, so a settings change affects the next
 * conversion. The energy speed pairs also pass a radius through. Gyro and accelerometer values are
 * handled by a local switch instead.
 */
using Audit.Data;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using CalvoMex.EZAnything.Utils;
using System;

namespace Audit.Converters
{
    class UnitConverters
    {
        #region EZ Units

        public static double ConvertEZSpeedUnits(double valueAsMms)
        {
            return Converter.ConvertLinearSpeedUnits(valueAsMms, App.SessionSettings.SpeedUnits);
        }

        public static double ConvertEZSpeedUnitsToBase(double value)
        {
            return Converter.ConvertLinearSpeedUnitsToBase(value, App.SessionSettings.SpeedUnits);
        }

        public static double ConvertEZPressureUnits(double valueAsMillibar)
        {
            return Converter.ConvertPressureUnits(valueAsMillibar, App.SessionSettings.PressureUnits);
        }

        public static double ConvertEZPressureUnitsToBase(double value)
        {
            return Converter.ConvertPressureUnitsToBase(value, App.SessionSettings.PressureUnits);
        }

        public static double ConvertEZEnergyForceUnits(double valueAsNewtons)
        {
            return Converter.ConvertForceUnits(valueAsNewtons, App.SessionSettings.EnergyForceUnits);
        }

        public static double ConvertEZEnergyForceUnitsToBase(double value)
        {
            return Converter.ConvertForceUnitsToBase(value, App.SessionSettings.EnergyForceUnits);
        }

        public static double ConvertEZEnergySpeedUnits(double valueAsDegS, double radius)
        {
            return Converter.ConvertAngularSpeedUnits(valueAsDegS, App.SessionSettings.EnergySpeedUnits, radius);
        }

        public static double ConvertEZEnergySpeedUnitsToBase(double value, double radius)
        {
            return Converter.ConvertAngularSpeedUnitsToBase(value, App.SessionSettings.EnergySpeedUnits, radius);
        }

        /// <summary>
        /// Uses the same session energy speed unit as the angular pair but starts from a linear
        /// value in mm/s, passing the radius on to Converter.
        /// </summary>
        public static double ConvertEZEnergySpeedCurveUnits(double valueAsMms, double radius)
        {
            return Converter.ConvertLinearSpeedUnits(valueAsMms, App.SessionSettings.EnergySpeedUnits, radius);
        }

        public static double ConvertEZEnergySpeedCurveUnitsToBase(double value, double radius)
        {
            return Converter.ConvertLinearSpeedUnitsToBase(value, App.SessionSettings.EnergySpeedUnits, radius);
        }

        public static double ConvertEZPinchForceUnits(double valueAsNewtons)
        {
            return Converter.ConvertForceUnits(valueAsNewtons, App.SessionSettings.PinchForceUnits);
        }

        public static double ConvertEZPinchForceUnitsToBase(double value)
        {
            return Converter.ConvertForceUnitsToBase(value, App.SessionSettings.PinchForceUnits);
        }

        #endregion EZ Units

        #region Gyro and Accel

        /// <summary>
        /// Input is in MDPS. For DegS the value is divided by 1000, so 5000 becomes 5. MDPS and any
        /// unit not cased here return the input unchanged.
        /// </summary>
        public static double ConvertGyroUnits(double valueAsMDPS, UnitsOfMeasurement_Legacy d)
        {
            switch (d)
            {
                case (UnitsOfMeasurement_Legacy.MDPS):
                    return valueAsMDPS;
                case (UnitsOfMeasurement_Legacy.DegS):
                    return valueAsMDPS / 1000;
            }
            return valueAsMDPS;
        }

        /// <summary>
        /// Only MG divides the input by 1000, so 2000 becomes 2. MMpS2 and every other unit return
        /// the input as is.
        /// </summary>
        public static double ConvertAccelUnits(double valueAsMG, UnitsOfMeasurement_Legacy d)
        {
            switch (d)
            {
                case (UnitsOfMeasurement_Legacy.MMpS2):
                    return valueAsMG;
                case (UnitsOfMeasurement_Legacy.MG):
                    return valueAsMG / 1000;
            }
            return valueAsMG;
        }
        #endregion Gyro and Accel
        /// <summary>
        /// Both SpeedPod helpers apply the unit choices stored for the NextGen sensors in the
        /// session settings.
        /// </summary>
        public static double ConvertSpeedPodGyroUnits(double valueAsMDPS) { return ConvertGyroUnits(valueAsMDPS, App.SessionSettings.NextGenGyroUnits); }
        public static double ConvertSpeedPodAccelUnits(double valueAsMG) { return ConvertAccelUnits(valueAsMG, App.SessionSettings.NextGenAccelUnits); }
    }
}
