/*
 * Holds the application's session preferences as typed properties, each one a get and set pair on
 * a single key in one shared Settings store held in the settings field. Getters call GetSetting
 * with a key and a default value, setters call SetSetting with the same key, and enum-typed
 * preferences travel through the store as their int values and are cast back on read. The EZSpeed
 * and EZEnergy tolerance getters first read the key as a string and parse it with the current
 * culture, with a catch that reads the key again in numeric form, while the EZKinetic getters try
 * the numeric read first and fall back to parsing a string with a fixed comma-decimal format. The
 * Actual* properties sit on top of the Base ones, converting EZSpeed values through UnitConverters
 * and passing EZKinetic values straight through. SaveSettings hands off to the store, and a static
 * colour palette is kept beside the preferences.
 */
using CalvoMex.DRM;
using CalvoMex.EZAnything.Data;
using System;
using System.Globalization;
using System.Windows.Media;
using Audit.Converters;
using System.Collections.Generic;
using System.Linq;
using Color = System.Windows.Media.Color;
using CalvoMex.Data;

namespace Audit.Data
{
    public class SessionSettings : BindableBase
    {
        /// <summary>
        /// Every property in this class reads and writes through this one Settings instance, so
        /// each SessionSettings object works against its own store built here with an empty list
        /// and the name "Settings".
        /// </summary>
        private Settings settings = new Settings(new List<string>(), "Settings");

        /// <summary>
        /// The enum is stored as its int value and cast on the way out; C# allows any int in that
        /// cast, so a stored number with no matching ConnectionTypes member comes back as an
        /// undefined value rather than throwing.
        /// </summary>
        public ConnectionTypes EnabledConnectionTypes
        {
            get => (ConnectionTypes)settings.GetSetting("enabledConnectionTypes", 0);
            set => settings.SetSetting("enabledConnectionTypes", (int)value);
        }

        /// <summary>
        /// Kept under its own key as a plain int, separate from EnabledConnectionTypes above;
        /// nothing here ties the two values together.
        /// </summary>
        public int ConnectionType
        {
            get => settings.GetSetting("connectionType", 0);
            set => settings.SetSetting("connectionType", value);
        }

        /// <summary>
        /// Both moving-average settings are plain ints that pass 1 to GetSetting as their default;
        /// the getter applies no range check, so zero or negative values reach callers unchanged.
        /// </summary>
        public int MovingAverageForceSpeed
        {
            get => settings.GetSetting("MovingAverageForceSpeed", 1);
            set => settings.SetSetting("MovingAverageForceSpeed", value);
        }

        public int MovingAveragePinch
        {
            get => settings.GetSetting("MovingAveragePinch", 1);
            set => settings.SetSetting("MovingAveragePinch", value);
        }

        /// <summary>
        /// The recording-time and sample-count settings are doubles with defaults of 3000.0,
        /// 1200.0, 2000.0 and 4000.0; each is stored and returned as given, with no relationship
        /// enforced between a time and its sample count.
        /// </summary>
        public double EnergyRecordingTime
        {
            get => settings.GetSetting("EnergyRecordingTime", 3000.0);
            set => settings.SetSetting("EnergyRecordingTime", value);
        }

        public double NumberOfEnergySamples
        {
            get => settings.GetSetting("NumberOfEnergySamples", 1200.0);
            set => settings.SetSetting("NumberOfEnergySamples", value);
        }

        /// <summary>
        /// Both reduction factors pass 1.0 as their default; like the other numeric settings, the
        /// getter returns whatever double is stored without a range check.
        /// </summary>
        public double ReduceEnergyValuesBy
        {
            get => settings.GetSetting("ReduceEnergyValuesBy", 1.0);
            set => settings.SetSetting("ReduceEnergyValuesBy", value);
        }

        public double ReducePressureValuesBy
        {
            get => settings.GetSetting("ReducePressureValuesBy", 1.0);
            set => settings.SetSetting("ReducePressureValuesBy", value);
        }

        public double PressureRecordingTime
        {
            get => settings.GetSetting("PressureRecordingTime", 2000.0);
            set => settings.SetSetting("PressureRecordingTime", value);
        }

        public double NumberOfPressureSamples
        {
            get => settings.GetSetting("NumberOfPressureSamples", 4000.0);
            set => settings.SetSetting("NumberOfPressureSamples", value);
        }

        public bool HideDeviceSettings
        {
            get => settings.GetSetting("HideDeviceSettings", false);
            set => settings.SetSetting("HideDeviceSettings", value);
        }


        /// <summary>
        /// The getter reads the key as text, matches the decimal mark to the current culture, and
        /// parses it; any exception from the string read or the conversion sends it to the catch,
        /// which reads the same key as a double with the same default.
        /// </summary>
        public double EzSpeedUtBase
        {
            get
            {
                try
                {
                    string valueString = settings.GetSetting("ezspeedUpperTolerance", "1200.0");

                    if (System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",") //check the culture of the system, decimal point might need to be comma not, full stop and vice versa
                    {
                        valueString = valueString.Replace('.', ',');
                    }

                    return Convert.ToDouble(valueString);
                }
                catch //old version 
                {
                    // Older versions stored the value as a number, so it is read back as a double.
                    return settings.GetSetting("ezspeedUpperTolerance", 1200.0);
                }
            }
            // The setter writes a double, not the string form the getter tries first; reads go
            // through the string path and, if that throws, through the numeric catch.
            set => settings.SetSetting("ezspeedUpperTolerance", value);
        }

        /// <summary>
        /// Same read pattern as EzSpeedUtBase: the string default "400.0" is adjusted to the
        /// culture's decimal mark, and the catch reads the key as a double with 400.0.
        /// </summary>
        public double EzSpeedLtBase
        {
            get
            {
                try
                {
                    string valueString = settings.GetSetting("ezspeedLowerTolerance", "400.0");
                    if (System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                    {
                        valueString = valueString.Replace('.', ',');
                    }

                    return Convert.ToDouble(valueString);
                }
                catch //old version
                {
                    return settings.GetSetting("ezspeedLowerTolerance", 400.0);
                }
            }
            set => settings.SetSetting("ezspeedLowerTolerance", value);
        }

        /// <summary>
        /// Follows the EzSpeedUtBase pattern with defaults "1000.0" and 1000.0; only the key name
        /// and default differ.
        /// </summary>
        public double EzSpeedUwBase
        {
            get
            {
                try
                {
                    string valueString = settings.GetSetting("EZSpeedUpperWarningBase", "1000.0");
                    if (System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                    {
                        valueString = valueString.Replace('.', ',');
                    }
                    return Convert.ToDouble(valueString);
                }
                catch //old version
                {
                    return settings.GetSetting("EZSpeedUpperWarningBase", 1000.0);
                }
            }
            set => settings.SetSetting("EZSpeedUpperWarningBase", value);
        }

        /// <summary>
        /// Follows the EzSpeedUtBase pattern with defaults "800.0" and 800.0; only the key name and
        /// default differ.
        /// </summary>
        public double EzSpeedLwBase
        {
            get
            {
                try
                {
                    string valueString = settings.GetSetting("EZSpeedLowerWarningBase", "800.0");
                    if (System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                    {
                        valueString = valueString.Replace('.', ',');
                    }
                    return Convert.ToDouble(valueString);
                }
                catch //old version
                {
                    return settings.GetSetting("EZSpeedLowerWarningBase", 800.0);
                }
            }
            set => settings.SetSetting("EZSpeedLowerWarningBase", value);
        }

        /// <summary>
        /// The try path matches the other speed tolerances, reading "ezspeedGapTolerance" as text
        /// with default "50.0" and converting it after the culture check.
        /// </summary>
        public double EzSpeedGtBase
        {
            get
            {
                try
                {
                    string valueString = settings.GetSetting("ezspeedGapTolerance", "50.0");
                    if (System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                    {
                        valueString = valueString.Replace('.', ',');
                    }
                    return Convert.ToDouble(valueString);
                }
                catch
                {
                    if (settings.GetSetting("ezspeedGapTolerance", "50.0").Contains('.'))
                    {
                        string temp = settings.GetSetting("ezspeedGapTolerance", "50.0").ToString().Replace('.', ',');
                        return Convert.ToDouble(temp);
                    }

                    
                    return 50.0;
                }
            }
            set => settings.SetSetting("ezspeedGapTolerance", value);
        }

        /// <summary>
        /// Each getter passes the stored base value through UnitConverters.ConvertEZSpeedUnits and
        /// each setter stores the result of ConvertEZSpeedUnitsToBase, so the five speed keys only
        /// ever receive values produced by the to-base conversion.
        /// </summary>
        public double ActualEzSpeedUpperTolerance { get => UnitConverters.ConvertEZSpeedUnits(EzSpeedUtBase); set => EzSpeedUtBase = UnitConverters.ConvertEZSpeedUnitsToBase(value); }
        public double ActualEzSpeedLowerTolerance { get => UnitConverters.ConvertEZSpeedUnits(EzSpeedLtBase); set => EzSpeedLtBase = UnitConverters.ConvertEZSpeedUnitsToBase(value); }
        public double ActualEzSpeedUpperWarning { get => UnitConverters.ConvertEZSpeedUnits(EzSpeedUwBase); set => EzSpeedUwBase = UnitConverters.ConvertEZSpeedUnitsToBase(value); }
        public double ActualEzSpeedLowerWarning { get => UnitConverters.ConvertEZSpeedUnits(EzSpeedLwBase); set => EzSpeedLwBase = UnitConverters.ConvertEZSpeedUnitsToBase(value); }
        public double ActualEzSpeedGapTolerance { get => UnitConverters.ConvertEZSpeedUnits(EzSpeedGtBase); set => EzSpeedGtBase = UnitConverters.ConvertEZSpeedUnitsToBase(value); }


        /// <summary>
        /// Plain flag with default false, stored under "speedGapDisabled"; the gap tolerance value
        /// above is kept whatever this flag holds.
        /// </summary>
        public bool EzSpeedGapModeDisabled
        {
            get => settings.GetSetting("speedGapDisabled", false);
            set => settings.SetSetting("speedGapDisabled", value);
        }


        /// <summary>
        /// Fixed number format used only by the EZKinetic fallbacks: ',' is the decimal mark and
        /// '.' the group mark, so "11,5" parses as 11.5 whatever the current culture is.
        /// </summary>
        private NumberFormatInfo nfi = new NumberFormatInfo { NumberGroupSeparator = ".", NumberDecimalSeparator = "," };
        public double EzEnergyUtBase
        {
            get
            {
                try
                {
                    string valueString = settings.GetSetting("ezenergyUpperTolerance", "5.0");
                    if (System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                    {
                        valueString = valueString.Replace('.', ',');
                    }
                    return Convert.ToDouble(valueString);
                }
                catch //old version
                {
                    // As with the speed fallbacks, the older numeric value is read as a double.
                    return Convert.ToDouble(Convert.ToString(settings.GetSetting("ezenergyUpperTolerance", 5.0)));
                }
            }
            set => settings.SetSetting("ezenergyUpperTolerance", value);
        }

        /// <summary>
        /// Same pattern as EzEnergyUtBase with "4.0" and 4.0 as the defaults for the string and
        /// numeric reads.
        /// </summary>
        public double EzEnergyLtBase
        {
            get
            {
                try
                {
                    string valueString = settings.GetSetting("ezenergyLowerTolerance", "4.0");
                    if (System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                    {
                        valueString = valueString.Replace('.', ',');
                    }
                    return Convert.ToDouble(valueString);
                }
                catch //old version
                {
                    return Convert.ToDouble(Convert.ToString(settings.GetSetting("ezenergyLowerTolerance", 4.0)));
                }
            }
            set => settings.SetSetting("ezenergyLowerTolerance", value);
        }


        /// <summary>
        /// Same pattern as EzEnergyUtBase with "4.8" and 4.8 as the defaults; under a ',' culture
        /// "4.8" is turned into "4,8" before parsing.
        /// </summary>
        public double EzEnergyUwBase
        {
            get
            {
                try
                {
                    string valueString = settings.GetSetting("ezenergyUpperWarningTolerance", "4.8");
                    if (System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                    {
                        valueString = valueString.Replace('.', ',');
                    }
                    return Convert.ToDouble(valueString);
                }
                catch //old version
                {
                    return Convert.ToDouble(Convert.ToString(settings.GetSetting("ezenergyUpperWarningTolerance", 4.8)));
                }
            }
            set => settings.SetSetting("ezenergyUpperWarningTolerance", value);
        }
        public double EzEnergyLwBase
        {
            get
            {
                string valueString = settings.GetSetting("ezenergyLowerWarningTolerance", "4.2");
                if (System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                {
                    valueString = valueString.Replace('.', ',');
                }
                return Convert.ToDouble(valueString);
            }
            set => settings.SetSetting("ezenergyLowerWarningTolerance", value);
        }

        /// <summary>
        /// Same string-then-numeric pattern as the other energy tolerances, with defaults "15.0"
        /// and 15.0.
        /// </summary>
        public double EzEnergyMaBase
        {
            get
            {
                try
                {
                    string valueString = settings.GetSetting("ezenergyMaxAngle", "15.0");
                    if (System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                    {
                        valueString = valueString.Replace('.', ',');
                    }
                    return Convert.ToDouble(valueString);
                }
                catch //old version
                {
                    return Convert.ToDouble(Convert.ToString(settings.GetSetting("ezenergyMaxAngle", 15.0)));
                }
            }
            set => settings.SetSetting("ezenergyMaxAngle", value);
        }

        /// <summary>
        /// Same pattern with defaults "0.5" and 0.5; under a ',' culture "0.5" becomes "0,5" before
        /// conversion.
        /// </summary>
        public double EzEnergyGtBase
        {
            get
            {
                try
                {
                    string valueString = settings.GetSetting("ezenergyGapTolerance", "0.5");
                    if (System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                    {
                        valueString = valueString.Replace('.', ',');
                    }
                    return Convert.ToDouble(valueString);
                }
                catch //old version
                {
                    return Convert.ToDouble(Convert.ToString(settings.GetSetting("ezenergyGapTolerance", 0.5)));
                }
            }
            set => settings.SetSetting("ezenergyGapTolerance", value);
        }

        /// <summary>
        /// Same pattern with defaults "1.0" and 1.0; the culture check here governs a single
        /// statement without braces, so any added line after it runs in every culture.
        /// </summary>
        public double EzEnergyRaBase
        {
            get
            {
                try
                {
                    string valueString = settings.GetSetting("ezenergyRadius", "1.0");
                    if (System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                        valueString = valueString.Replace('.', ',');

                    return Convert.ToDouble(valueString);
                }
                catch //old version
                {
                    return Convert.ToDouble(Convert.ToString(settings.GetSetting("ezenergyRadius", 1.0)));
                }
            }
            set => settings.SetSetting("ezenergyRadius", value);
        }

        /// <summary>
        /// Same pattern with defaults "3.0" and 3.0, stored under "ezenergyMultimodeAngle".
        /// </summary>
        public double EzEnergyMmAngleBase
        {
            get
            {
                try
                {
                    string valueString = settings.GetSetting("ezenergyMultimodeAngle", "3.0");
                    if (System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                        valueString = valueString.Replace('.', ',');

                    return Convert.ToDouble(valueString);
                }
                catch //old version
                {
                    return Convert.ToDouble(Convert.ToString(settings.GetSetting("ezenergyMultimodeAngle", 3.0)));
                }
            }
            set => settings.SetSetting("ezenergyMultimodeAngle", value);
        }

        /// <summary>
        /// Plain flag with default false under "energyGapDisabled", kept apart from the speed gap
        /// flag.
        /// </summary>
        public bool EzEnergyGapModeDisabled
        {
            get => settings.GetSetting("energyGapDisabled", false);
            set => settings.SetSetting("energyGapDisabled", value);
        }

        /// <summary>
        /// Stored as an int with default 1; no lower or upper bound is applied here.
        /// </summary>
        public int EzenergyPhysicalQty
        {
            get => settings.GetSetting("ezenergyPhysicalQty", 1);
            set => settings.SetSetting("ezenergyPhysicalQty", value);
        }

        /// <summary>
        /// Stored as an int and cast to AuditFeature with raw default 0; as with the other enum
        /// properties, an undefined stored number still casts.
        /// </summary>
        public AuditFeature SoftwareType
        {
            get => (AuditFeature)settings.GetSetting("SoftwareType", 0);
            set => settings.SetSetting("SoftwareType", (int)value);
        }

        /// <summary>
        /// The unit properties below each keep their enum as an int with its own raw default (0, 4,
        /// 9, 8 and so on), so changing an enum's member order changes which member an existing
        /// stored number maps to.
        /// </summary>
        public UnitsOfMeasurement_Legacy SpeedUnits
        {
            get => (UnitsOfMeasurement_Legacy)settings.GetSetting("speedUnits", 0);
            set => settings.SetSetting("speedUnits", (int)value);
        }

        public UnitsOfMeasurement_Legacy PressureUnits
        {
            get => (UnitsOfMeasurement_Legacy)settings.GetSetting("pressureUnits", 4);
            set => settings.SetSetting("pressureUnits", (int)value);
        }

        public UnitsOfMeasurement_Legacy EnergyForceUnits
        {
            get => (UnitsOfMeasurement_Legacy)settings.GetSetting("forceUnits", 9);
            set => settings.SetSetting("forceUnits", (int)value);
        }

        public UnitsOfMeasurement_Legacy EnergyUnits
        {
            get => (UnitsOfMeasurement_Legacy)settings.GetSetting("energyUnits", 8);
            set => settings.SetSetting("energyUnits", (int)value);
        }

        public UnitsOfMeasurement_Legacy EnergySpeedUnits
        {
            get => (UnitsOfMeasurement_Legacy)settings.GetSetting("energySpeedUnits", 0);
            set => settings.SetSetting("energySpeedUnits", (int)value);
        }

        /// <summary>
        /// Two of these unit settings use EZUnits rather than UnitsOfMeasurement_Legacy; the int in
        /// the store is cast to whichever enum the property declares, so the same number means a
        /// member of a different enum here.
        /// </summary>
        public EZUnits EnergyAngularUnits
        {
            get => (EZUnits)settings.GetSetting("angularUnits", 3);
            set => settings.SetSetting("angularUnits", (int)value);
        }

        public EZUnits KineticForceUnits
        {
            get => (EZUnits)settings.GetSetting("KineticForceUnits", 0);
            set => settings.SetSetting("KineticForceUnits", (int)value);
        }

        public UnitsOfMeasurement_Legacy KineticEnergyUnits
        {
            get => (UnitsOfMeasurement_Legacy)settings.GetSetting("KineticEnergyUnits", 0);
            set => settings.SetSetting("KineticEnergyUnits", (int)value);
        }

        public UnitsOfMeasurement_Legacy NextGenGyroUnits
        {
            get => (UnitsOfMeasurement_Legacy)settings.GetSetting("NextGenGyroUnits", 0);
            set => settings.SetSetting("NextGenGyroUnits", (int)value);
        }

        public UnitsOfMeasurement_Legacy NextGenAccelUnits
        {
            get => (UnitsOfMeasurement_Legacy)settings.GetSetting("NextGenAccelUnits", 0);
            set => settings.SetSetting("NextGenAccelUnits", (int)value);
        }

        public UnitsOfMeasurement_Legacy PinchForceUnits
        {
            get => (UnitsOfMeasurement_Legacy)settings.GetSetting("PinchForceUnits", 0);
            set => settings.SetSetting("PinchForceUnits", (int)value);
        }



        /// <summary>
        /// The device mode getters cast stored ints to DeviceMode with differing raw defaults: 1
        /// for EZSpeed, 0 for EZEnergy, 4 for EZPressure, 0 for EZKinetic, 1 for NextGen and 2 for
        /// EZPinch.
        /// </summary>
        public DeviceMode EZSpeedMode
        {
            get => (DeviceMode)settings.GetSetting("ezspeedMode", 1);
            set => settings.SetSetting("ezspeedMode", 1);
        }

        public DeviceMode EZEnergyMode
        {
            get => (DeviceMode)settings.GetSetting("ezenergyMode", 0);
            set => settings.SetSetting("ezenergyMode", (int)value);
        }

        public DeviceMode EZPressureMode
        {
            get => (DeviceMode)settings.GetSetting("ezpressureMode", 4);
            set => settings.SetSetting("ezpressureMode", 4);
        }

        public DeviceMode EZKineticMode
        {
            get => (DeviceMode)settings.GetSetting("EZKineticMode", 0);
            set => settings.SetSetting("EZKineticMode", (int)value);
        }

        public DeviceMode NextGenMode
        {
            get => (DeviceMode)settings.GetSetting("NextGenMode", 1);
            set => settings.SetSetting("NextGenMode", (int)value);
        }
        public DeviceMode EZPinchMode
        {
            get => (DeviceMode)settings.GetSetting("EZPinchMode", 2);
            set => settings.SetSetting("EZPinchMode", 2);
        }
        /// <summary>
        /// Each graph has its own active-door flag and key, all defaulting to false, so turning the
        /// option on for one graph leaves the others unchanged.
        /// </summary>
        public bool ShowActiveDoorOnlyInGraph
        {
            get => settings.GetSetting("showActiveDoorOnlyInGraph", false);
            set => settings.SetSetting("showActiveDoorOnlyInGraph", value);
        }
        public bool ShowActiveDoorOnlyInKineticGraph
        {
            get => settings.GetSetting("showActiveDoorOnlyInKineticGraph", false);
            set => settings.SetSetting("showActiveDoorOnlyInKineticGraph", value);
        }
        public bool ShowActiveDoorOnlyInEnergyGraph
        {
            get => settings.GetSetting("showActiveDoorOnlyInEnergyGraph", false);
            set => settings.SetSetting("showActiveDoorOnlyInEnergyGraph", value);
        }
        public bool ShowActiveDoorOnlyInEnergySpeedGraph
        {
            get => settings.GetSetting("showActiveDoorOnlyInEnergySpeedGraph", false);
            set => settings.SetSetting("showActiveDoorOnlyInEnergySpeedGraph", value);
        }
        public bool ShowActiveDoorOnlyInEnergyForceGraph
        {
            get => settings.GetSetting("showActiveDoorOnlyInEnergyForceGraph", false);
            set => settings.SetSetting("showActiveDoorOnlyInEnergyForceGraph", value);
        }
        public bool ShowActiveDoorOnlyInPinchGraph
        {
            get => settings.GetSetting("showActiveDoorOnlyInPinchGraph", false);
            set => settings.SetSetting("showActiveDoorOnlyInPinchGraph", value);
        }
        /// <summary>
        /// The tolerance-line flags default to true, so the lines are shown until a false value is
        /// stored under the matching key.
        /// </summary>
        public bool ShowEzspeedToleranceLines
        {
            get => settings.GetSetting("showEzSpeedToleranceLines", true);
            set => settings.SetSetting("showEzSpeedToleranceLines", value);
        }
        public bool ShowEzenergyToleranceLines
        {
            get => settings.GetSetting("showEzEnergyToleranceLines", true);
            set => settings.SetSetting("showEzEnergyToleranceLines", value);
        }
        public bool ShowEzKineticToleranceLines
        {
            get => settings.GetSetting("showEzKineticToleranceLines", true);
            set => settings.SetSetting("showEzKineticToleranceLines", value);
        }
        public bool ShowEzpinchToleranceLines
        {
            get => settings.GetSetting("showEzpinchToleranceLines", true);
            set => settings.SetSetting("showEzpinchToleranceLines", value);
        }
        /// <summary>
        /// Plain flag with default false under "showActiveDevicesOnly"; it is read and written
        /// independently of the previously-connected flag below.
        /// </summary>
        public bool ShowActiveDevicesOnly
        {
            get => settings.GetSetting("showActiveDevicesOnly", false);
            set => settings.SetSetting("showActiveDevicesOnly", value);
        }
        /// <summary>
        /// The key string spells "showOnlyPreviouslyConnectedDevices" while the property name does
        /// not; the key is what the store is asked for, so renaming the property must leave the key
        /// text as it is.
        /// </summary>
        public bool ShowOnlyPreviouslyConnectDevices
        {
            get => settings.GetSetting("showOnlyPreviouslyConnectedDevices", false);
            set => settings.SetSetting("showOnlyPreviouslyConnectedDevices", value);
        }
        /// <summary>
        /// The axis options are ints that default to 1; no set of allowed values is checked here.
        /// </summary>
        public int EzSpeedAxisOption
        {
            get => settings.GetSetting("EzSpeedAxisOption", 1);
            set => settings.SetSetting("EzSpeedAxisOption", value);
        }
        /// <summary>
        /// The property name repeats "Energy" but the key is "EzEnergyAxisOption"; keep the key
        /// string unchanged if the property is renamed.
        /// </summary>
        public int EzEnergyEnergyAxisOption
        {
            get => settings.GetSetting("EzEnergyAxisOption", 1);
            set => settings.SetSetting("EzEnergyAxisOption", value);
        }
        public int EZEnergySpeedAxisOption
        {
            get => settings.GetSetting("EZEnergySpeedAxisOption", 1);
            set => settings.SetSetting("EZEnergySpeedAxisOption", value);
        }

        public int EZEnergyForceAxisOption
        {
            get => settings.GetSetting("EZEnergyForceAxisOption", 1);
            set => settings.SetSetting("EZEnergyForceAxisOption", value);
        }

        public int EzKineticAxisOption
        {
            get => settings.GetSetting("EzKineticAxisOption", 1);
            set => settings.SetSetting("EzKineticAxisOption", value);
        }

        /// <summary>
        /// Defaults to true under "pressureLinesVisible", so the lines show until a false value is
        /// stored.
        /// </summary>
        public bool PressureLinesVisible
        {
            get => settings.GetSetting("pressureLinesVisible", true);
            set => settings.SetSetting("pressureLinesVisible", value);
        }

        /// <summary>
        /// The key "EzPinchPinchAxisOption" is cased differently from the property name; key
        /// strings across this class mix casing, so each must be kept exactly as written.
        /// </summary>
        public int EZPinchPinchAxisOption
        {
            get => settings.GetSetting("EzPinchPinchAxisOption", 1);
            set => settings.SetSetting("EzPinchPinchAxisOption", value);
        }

        /// <summary>
        /// The order is the reverse of the speed and energy getters: the key is read as a double
        /// first, and only if that throws is it read as text, with default "12,0".
        /// </summary>
        public double EzKineticUtBase
        {
            get
            {
                try
                {
                    return settings.GetSetting("ezKineticUpperTolerance", 12.0);
                }
                catch //old version
                {
                    // Each '.' is replaced with ',' and the text is parsed with nfi, so a stored
                    // "12.5" becomes "12,5" and returns 12.5 whatever the current culture is.
                    return Convert.ToDouble(settings.GetSetting("ezKineticUpperTolerance", "12,0").Replace('.', ','), nfi);
                }
            }
            set => settings.SetSetting("ezKineticUpperTolerance", value);
        }

        /// <summary>
        /// Same double-then-string order as EzKineticUtBase, with 11.5 as the numeric default and
        /// "11,5" as the text default.
        /// </summary>
        public double EzKineticUwBase
        {
            get
            {
                try
                {
                    return settings.GetSetting("EZKineticUpperWarningBase", 11.5);
                }
                catch //old version
                {
                    return Convert.ToDouble(settings.GetSetting("EZKineticUpperWarningBase", "11,5").Replace('.', ','), nfi);
                }
            }
            set => settings.SetSetting("EZKineticUpperWarningBase", value);
        }
        /// <summary>
        /// Same double-then-string order, with 4.5 as the numeric default and "4,5" as the text
        /// default.
        /// </summary>
        public double EzKineticLwBase
        {
            get
            {
                try
                {
                    return settings.GetSetting("EZKineticLowerWarningBase", 4.5);
                }
                catch //old version
                {
                    return Convert.ToDouble(settings.GetSetting("EZKineticLowerWarningBase", "4,5").Replace('.', ','), nfi);
                }
            }
            set => settings.SetSetting("EZKineticLowerWarningBase", value);
        }
        /// <summary>
        /// Same double-then-string order, with 4.0 as the numeric default and "4,0" as the text
        /// default.
        /// </summary>
        public double EzKineticLtBase
        {
            get
            {
                try
                {
                    return settings.GetSetting("ezKineticLowerTolerance", 4.0);
                }
                catch //old version
                {
                    return Convert.ToDouble(settings.GetSetting("ezKineticLowerTolerance", "4,0").Replace('.', ','), nfi);
                }
            }
            set => settings.SetSetting("ezKineticLowerTolerance", value);
        }

        /// <summary>
        /// Same double-then-string order, with 1.0 as the numeric default and "1,0" as the text
        /// default.
        /// </summary>
        public double EzKineticGtBase
        {
            get
            {
                try
                {
                    return settings.GetSetting("ezKineticGapTolerance", 1.0);
                }
                catch //old version
                {
                    return Convert.ToDouble(settings.GetSetting("ezKineticGapTolerance", "1,0").Replace('.', ','), nfi);
                }
            }
            set => settings.SetSetting("ezKineticGapTolerance", value);
        }

        /// <summary>
        /// Unlike the EZSpeed Actual* properties these do no unit conversion; reading or writing
        /// one is the same as using the matching Base property.
        /// </summary>
        public double ActualEzKineticUpperTolerance { get => EzKineticUtBase; set => EzKineticUtBase = value; }
        public double ActualEzKineticLowerTolerance { get => EzKineticLtBase; set => EzKineticLtBase = value; }
        public double ActualEzKineticUpperWarning { get => EzKineticUwBase; set => EzKineticUwBase = value; }
        public double ActualEzKineticLowerWarning { get => EzKineticLwBase; set => EzKineticLwBase = value; }
        public double ActualEzKineticGapTolerance { get => EzKineticGtBase; set => EzKineticGtBase = value; }
      
        /// <summary>
        /// The only member that calls settings.SaveSettings; every property setter calls only
        /// SetSetting.
        /// </summary>
        public void SaveSettings()
        {
            settings.SaveSettings();
        }

        /// <summary>
        /// Fourteen colours, six parsed from hex strings by ColorConverter and cast to Color when
        /// the class is first used, plus eight named Colors; readonly fixes only the array
        /// reference, so code that writes to an element changes it for every user of the class.
        /// </summary>
        public static readonly Color[] screenComparisonColors = new Color[]
        {
            (Color)ColorConverter.ConvertFromString("#4f81bd"),
            (Color)ColorConverter.ConvertFromString("#c0504d"),
            (Color)ColorConverter.ConvertFromString("#9bbb59"),
            (Color)ColorConverter.ConvertFromString("#8064a2"),
            (Color)ColorConverter.ConvertFromString("#4bacc6"),
            (Color)ColorConverter.ConvertFromString("#d88743"),
            Colors.DeepPink,
            Colors.Cyan,
            Colors.Plum,
            Colors.Khaki,
            Colors.MintCream,
            Colors.Lime,
            Colors.RoyalBlue,
            Colors.Chocolate,
        };
    }
}
