/*
 * Static helpers convert measurements between a base unit and the units chosen for display, for
 * speed, pressure and force. The Convert methods go from base to display units, and the ToBase
 * methods undo them with reciprocal factors. Some methods read the chosen unit from
 * App.SessionSettings, and the angle formulas also use its EzEnergyRaBase radius. Units with no
 * case pass through unchanged.
 */
using System;
using CalvoMex.EZAnything.Data;

namespace Audit
{
    internal class Converter
    {
        /// <summary>
        /// The same four-decimal pi literal appears in SpeedUnitsToBase, so the two directions
        /// cancel exactly.
        /// </summary>
        private const double OurPI = 3.1416;

        /// <summary>
        /// The Energy case treats value as an arc at radius EzEnergyRaBase*1000 and returns
        /// degrees: with radius base 1, 3141.6 gives 180*3141.6/(1000*3.1416) = 180. A zero radius
        /// base yields Infinity or NaN, not an exception.
        /// </summary>
        public static double ConvertSpeedUnits(double value, UnitsOfMeasurement d)
        {
            switch (d)
            {
                case UnitsOfMeasurement.Millimeter:
                    return value / 1000;
                case UnitsOfMeasurement.Inch:
                    return value * 0.00328084;
                case UnitsOfMeasurement.Energy:
                {
                    return (180 * value) / (App.SessionSettings.EzEnergyRaBase * 1000 * OurPI);
                }
                default:
                    return value;
            }
        }

        /// <summary>
        /// The unit comes from session settings: EnergyUnits for energy devices, and SpeedUnits for
        /// height, angle, caliper and laser devices. Any other DeviceType throws before any
        /// conversion happens.
        /// </summary>
        public static double ConvertSpeedUnits(double valueAsMms, DeviceType typeOfDevice = DeviceType.Height)
        {
            UnitsOfMeasurement currentUnit = App.SessionSettings.SpeedUnits;
            switch (typeOfDevice)
            {
                case DeviceType.Energy:
                    currentUnit = App.SessionSettings.EnergyUnits;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("typeOfDevice", typeOfDevice, null);
                case DeviceType.Height:
                case DeviceType.Angle:
                case DeviceType.Caliper:
                case DeviceType.Laser:
                    break;
            }

            switch (currentUnit)
            {
                case UnitsOfMeasurement.Millimeter:
                    return valueAsMms*0.001;
                case UnitsOfMeasurement.Inch:
                    return valueAsMms * 0.0032808399;
                case UnitsOfMeasurement.Energy:
                    return (180 * valueAsMms) / (App.SessionSettings.EzEnergyRaBase * 1000 * OurPI);
                default:
                    return valueAsMms;
            }
        }

        /// <summary>
        /// The unit comes from PressureUnits, so 10 becomes 1000 under Inhg and about 7.5 under
        /// Psia.
        /// </summary>
        public static double ConvertPressureUnits(double valueAsMillibar)
        {
            switch (App.SessionSettings.PressureUnits)
            {
                case UnitsOfMeasurement.Inhg:
                    return valueAsMillibar * 100;
                case UnitsOfMeasurement.Psia:
                    return valueAsMillibar * 0.7500637554192;
                default:
                    return valueAsMillibar;
            }
        }

        public static double ConvertForceUnits(double valueAsMNewtons, UnitsOfMeasurement d)
        {
            switch (d)
            {
                case UnitsOfMeasurement.Pound_force:
                    return valueAsMNewtons * 0.2248089438709618;
                case UnitsOfMeasurement.Kilogram:
                    return valueAsMNewtons * 0.10197162129779283;
                default:
                    return valueAsMNewtons;
            }
        }

        /// <summary>
        /// Reverses ConvertSpeedUnits for the same unit, so 0.5 Millimeter gives 500 and 1 Inch
        /// gives 304.8. Degree is handled like Energy here, although the outbound conversions
        /// return Degree values unchanged.
        /// </summary>
        public static double SpeedUnitsToBase(double value, UnitsOfMeasurement currentUnit)
        {
            switch (currentUnit)
            {
                case UnitsOfMeasurement.Millimeter:
                    return value * 1000;
                case UnitsOfMeasurement.Inch:
                    return value * 304.8;
                case UnitsOfMeasurement.Energy:
                case UnitsOfMeasurement.Degree:
                    return App.SessionSettings.EzEnergyRaBase * 1000 * value * (3.1416 / 180);
                default:
                    return value;
            }
        }

        /// <summary>
        /// Takes EZUnits rather than UnitsOfMeasurement. Its 0.01 and 1.33322 factors reverse the
        /// 100 and 0.75006 used in ConvertPressureUnits, whose product is about 1.
        /// </summary>
        public static double PressureUnitsToBase(double value, EZUnits currentUnit)
        {
            switch (currentUnit)
            {
                case EZUnits.InHg:
                    return value * 0.01;
                case EZUnits.Psia:
                    return value * 1.33322;
                default:
                    return value;
            }
        }

        /// <summary>
        /// Each factor is the reciprocal of the one in ConvertForceUnits, so 1 Pound_force becomes
        /// about 4.448 in the base unit.
        /// </summary>
        public static double ForceUnitsToBase(double value, UnitsOfMeasurement currentUnit)
        {
            switch (currentUnit)
            {
                case UnitsOfMeasurement.Pound_force:
                    return value*4.4482216;
                case UnitsOfMeasurement.Kilogram:
                    return value*9.80665;
                default:
                    return value;
            }
        }
    }
}
