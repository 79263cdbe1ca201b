using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Threading;
using CalvoMex.Data;
using CalvoMex.DRM;
using CalvoMex.EZAnything.Data;
using Audit.Converters;
using System.Windows.Media;
using DevExpress.Mvvm;

namespace Audit.Data
{
    /// <summary>
    /// Sessions settings class to maintain all application state not defined by the user
    /// </summary>
    public class SessionSettings : BindableBase
    {
        /// <summary>
        /// Persistent Settings class
        /// </summary>
        private readonly Settings settings = new Settings(new List<String>(), "Settings");

        /// <summary>
        /// NumberFormatInfo object to parse numbers based on settings from the Windows OS
        /// </summary>
        private readonly NumberFormatInfo nfi = new NumberFormatInfo { NumberGroupSeparator = ".", NumberDecimalSeparator = "," };

        #region Connection Settings

        /// <summary>
        /// Enabled Connection Types from the DevicePortManager Profile
        /// </summary>
        public ConnectionTypes EnabledConnectionTypes
        {
            // The enum is stored as an int and cast back on read. A stored number that matches no
            // member still casts without error.
            get { return (ConnectionTypes)settings.GetSetting("enabledConnectionTypes", (int)ConnectionTypes.Serial); }
            set
            {
                
                settings.SetSetting("enabledConnectionTypes", (int)value);
            }
        }

        /// <summary>
        /// Connection Type from Port Manager
        /// </summary>
        public int ConnectionType
        {
            get { return settings.GetSetting("connectionType", (int)CalvoMex.EZAnything.Data.ConnectionTypes.Serial); }
            set
            {
                settings.SetSetting("connectionType", (int)value);
            }
        }

        #endregion

        #region Device Setting

        /// <summary>
        /// The number of samples to average for each EZSpeed speed measurement
        /// </summary>
        public int MovingAverageForceSpeed
        {
            // With the default of 1, each speed reading averages a single sample, so no smoothing
            // is applied.
            get { return settings.GetSetting("MovingAverageForceSpeed", 1); }
            set
            {
                settings.SetSetting("MovingAverageForceSpeed", value);
            }
        }

        /// <summary>
        /// Total recording time of EZ Energy Device when averaging is turned on, changed from using last 200 raw samples to number over recording time
        /// </summary>
        public double EnergyRecordingTime
        {
            get
            {
                return settings.GetSetting("EnergyRecordingTime", 3000.0);
            }
            set
            {
                settings.SetSetting("EnergyRecordingTime", value);
            }
        }

        /// <summary>
        /// The total number of energy samples
        /// </summary>
        public double NumberOfEnergySamples
        {
            get
            {
                return settings.GetSetting("NumberOfEnergySamples", 1200.0);
            }
            set
            {
                settings.SetSetting("NumberOfEnergySamples", value);
            }
        }

        /// <summary>
        /// Reduce Energy by how much skip number?
        /// </summary>
        public double ReduceEnergyValuesBy
        {
            get
            {
                return settings.GetSetting("ReduceEnergyValuesBy", 1.0);
            }
            set
            {
                settings.SetSetting("ReduceEnergyValuesBy", value);
            }
        }

        /// <summary>
        /// Reduce Pressure by How Much skip number?
        /// </summary>
        public double ReducePressureValuesBy
        {
            get
            {
                return settings.GetSetting("ReducePressureValuesBy", 1.0);
            }
            set
            {
                settings.SetSetting("ReducePressureValuesBy", value);
            }
        }

        /// <summary>
        /// How many seconds time to sample
        /// </summary>
        public double PressureRecordingTime
        {
            get
            {
                return settings.GetSetting("PressureRecordingTime", 2000.0);
            }
            set
            {
                settings.SetSetting("PressureRecordingTime", value);
            }
        }

        /// <summary>
        /// How many samples to save
        /// </summary>
        public double NumberOfPressureSamples
        {
            get
            {
                return settings.GetSetting("NumberOfPressureSamples", 4000.0);
            }
            set
            {
                settings.SetSetting("NumberOfPressureSamples", value);
            }
        }

        /// <summary>
        /// Hide the device settings pane from the end user
        /// </summary>
        public bool HideDeviceSettings
        {
            get
            {
                return settings.GetSetting("HideDeviceSettings", false);
            }
            set
            {
                settings.SetSetting("HideDeviceSettings", value);
            }
        }

        #endregion

        #region EZSpeed Tolerances

        /// <summary>
        /// EZSpeed Upper Tolerance in mm/s
        /// </summary>
        public double EzSpeedUtBase
        {
            get
            {
                try
                {
                    var returnString = settings.GetSetting("ezspeedUpperTolerance", "1200.0");
                    // The culture is checked on every read, so the same stored text parses
                    // correctly even if the thread culture changes while the program runs.
                    if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                    {
                        returnString = returnString.Replace('.', ',');
                    }

                    return Convert.ToDouble(returnString);
                }
                catch
                {
                    return Convert.ToDouble(
                    string.Format(nfi, "{0:0},-", settings.GetSetting("ezspeedUpperTolerance", 1200.0)));
                }
            }
            set
            {
                settings.SetSetting("ezspeedUpperTolerance", value);
            }
        }

        /// <summary>
        /// EZSpeed Lower Tolerance in mm/s
        /// </summary>
        public double EzSpeedLtBase
        {
            get
            {
                try
                {
                    var returnString = settings.GetSetting("ezspeedLowerTolerance", "400.0");
                    if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                    {
                        returnString = returnString.Replace('.', ',');
                    }

                    return Convert.ToDouble(returnString);
                }
                catch
                {
                    return Convert.ToDouble(
                    string.Format(nfi, "{0:0},-", settings.GetSetting("ezspeedLowerTolerance", 400.0)));
                }
            }
            set
            {
                settings.SetSetting("ezspeedLowerTolerance", value);
            }
        }

        /// <summary>
        /// EZSpeed Upper Warning Tolerance in mm/s
        /// </summary>
        public double EzSpeedUwBase
        {
            get
            {
                try
                {
                    var returnString = settings.GetSetting("EZSpeedUpperWarningBase", "1000.0");
                    if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                    {
                        returnString = returnString.Replace('.', ',');
                    }

                    return Convert.ToDouble(returnString);
                }
                catch
                {
                    return Convert.ToDouble(
                    string.Format(nfi, "{0:0},-", settings.GetSetting("EZSpeedUpperWarningBase", 1000.0)));
                }
            }
            set
            {
                settings.SetSetting("EZSpeedUpperWarningBase", value);
            }
        }

        /// <summary>
        /// EZSpeed Lower Warning Tolerance in mm/s
        /// </summary>
        public double EzSpeedLwBase
        {
            get
            {
                try
                {
                    var returnString = settings.GetSetting("EZSpeedLowerWarningBase", "800.0");
                    if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                    {
                        returnString = returnString.Replace('.', ',');
                    }

                    return Convert.ToDouble(returnString);
                }
                catch
                {
                    return Convert.ToDouble(
                    string.Format(nfi, "{0:0},-", settings.GetSetting("EZSpeedLowerWarningBase", 800.0)));
                }
            }
            set
            {
                settings.SetSetting("EZSpeedLowerWarningBase", value);
            }
        }

        /// <summary>
        /// EZSpeed Gap Tolerance in mm/s
        /// </summary>
        public double EzSpeedGtBase
        {
            get
            {
                try
                {
                    var returnString = settings.GetSetting("ezspeedGapTolerance", "50.0");
                    if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                    {
                        returnString = returnString.Replace('.', ',');
                    }

                    return Convert.ToDouble(returnString);
                }
                catch
                {
                    
                    // Contains(char) here is the LINQ extension method. String has no char
                    // overload on this framework, so System.Linq must stay imported for this line
                    // to compile.
                    if (settings.GetSetting("ezspeedGapTolerance", "50.0").Contains('.'))
                    {
                        string fix = settings.GetSetting("ezspeedGapTolerance", "50.0").ToString().Replace('.', ',');
                        return Convert.ToDouble(fix);
                    }
                    else
                        return 50;
                        

                }
            }
            set
            {
                settings.SetSetting("ezspeedGapTolerance", value);
            }
        }

        /// <summary>
        /// EZSpeed Upper Tolerance in the other unit
        /// </summary>
        public double ActualEzSpeedUpperTolerance
        {
            get
            {
                // The tolerance stays stored in the base unit and only this view is converted.
                // Switching SpeedUnits changes what is shown without rewriting any stored value.
                return UnitConverters.ConvertSpeedUnits(EzSpeedUtBase, DeviceType.EZSpeed);
            }
            set
            {
                // The value arrives in the current SpeedUnits and is converted back to the base
                // unit before storing. The stored tolerance is therefore always in base units.
                EzSpeedUtBase = UnitConverters.SpeedUnitsToBase(value, SpeedUnits);
            }
        }

        /// <summary>
        /// EZSpeed lower Tolerance in the other unit
        /// </summary>
        public double ActualEzSpeedLowerTolerance
        {
            get
            {
                return UnitConverters.ConvertSpeedUnits(EzSpeedLtBase, DeviceType.EZSpeed);
            }
            set
            {
                EzSpeedLtBase = UnitConverters.SpeedUnitsToBase(value, SpeedUnits);
            }
        }

        /// <summary>
        /// EZSpeed Upper Warning in the other unit
        /// </summary>
        public double ActualEzSpeedUpperWarning
        {
            get
            {
                return UnitConverters.ConvertSpeedUnits(EzSpeedUwBase, DeviceType.EZSpeed);
            }
            set
            {
                EzSpeedUwBase = UnitConverters.SpeedUnitsToBase(value, SpeedUnits);
            }
        }

        /// <summary>
        /// EZSpeed Lower Warning in the other unit
        /// </summary>
        public double ActualEzSpeedLowerWarning
        {
            get
            {
                return UnitConverters.ConvertSpeedUnits(EzSpeedLwBase, DeviceType.EZSpeed);
            }
            set
            {
                EzSpeedLwBase = UnitConverters.SpeedUnitsToBase(value, SpeedUnits);
            }
        }

        /// <summary>
        /// EZSpeed Gap Tolerance in the other unit
        /// </summary>
        public double ActualEzSpeedGapTolerance
        {
            get
            {
                return UnitConverters.ConvertSpeedUnits(EzSpeedGtBase, DeviceType.EZSpeed);
            }
            set
            {
                EzSpeedGtBase = UnitConverters.SpeedUnitsToBase(value, SpeedUnits);
            }
        }

        /// <summary>
        /// Disable EZSpeed Gap Settings in Settings Panel
        /// </summary>
        public bool EzSpeedGapModeDisabled
        {
            get { return settings.GetSetting("speedGapDisabled", false); }
            set { settings.SetSetting("speedGapDisabled", value); }
        }

        // EZ Energy - These must all be doubles for use inside the numeric controls

        #endregion

        #region EZEnergy Tolerances

        /// <summary>
        /// EZEnergy upper tolerance in J
        /// </summary>
        public double EzEnergyUtBase
        {
            get
            {
                try
                {
                    // This uses the same dot-to-comma handling as the EZSpeed tolerances. The
                    // default "5.0" is written with a dot, so it goes through the same swap on
                    // comma-decimal cultures.
                    var returnString = settings.GetSetting("ezenergyUpperTolerance", "5.0");
                    if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                    {
                        returnString = returnString.Replace('.', ',');
                    }

                    return Convert.ToDouble(returnString);
                }
                catch
                {
                    return
                    Convert.ToDouble(
                        Convert.ToString(
                            settings.GetSetting(
                                string.Format(nfi, "{0:0},-", "ezenergyUpperTolerance"), 5.0)));
                }
            }
            set
            {
                settings.SetSetting("ezenergyUpperTolerance", value);
            }
        }

        /// <summary>
        /// EZEnergy Lower Tolerance in J
        /// </summary>
        public double EzEnergyLtBase
        {
            get
            {
                try
                {
                    var returnString = settings.GetSetting("ezenergyLowerTolerance", "4.0");
                    if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                    {
                        returnString = returnString.Replace('.', ',');
                    }

                    return Convert.ToDouble(returnString);
                }
                catch
                {
                    return
                    Convert.ToDouble(
                        Convert.ToString(
                            settings.GetSetting(
                                string.Format(nfi, "{0:0},-", "ezenergyLowerTolerance"), 4.0)));
                }
            }
            set
            {
                settings.SetSetting("ezenergyLowerTolerance", value);
            }
        }

        /// <summary>
        /// EZEnergy Upper Warning in J
        /// </summary>
        public double EzEnergyUwBase
        {
            get
            {
                try
                {
                    var returnString = settings.GetSetting("ezenergyUpperWarningTolerance", "4.8");
                    if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                    {
                        returnString = returnString.Replace('.', ',');
                    }

                    return Convert.ToDouble(returnString);
                }
                catch
                {
                    return
                    Convert.ToDouble(
                        Convert.ToString(
                            settings.GetSetting(
                                string.Format(nfi, "{0:0},-", "ezenergyUpperWarningTolerance"), 4.8)));
                }
            }
            set
            {
                settings.SetSetting("ezenergyUpperWarningTolerance", value);
            }
        }

        /// <summary>
        /// EZEnergy Lower Warning in J
        /// </summary>
        public double EzEnergyLwBase
        {
            get 
            {
                // Unlike the neighbouring getters, this one has no catch. Stored text that cannot
                // be parsed throws FormatException out of the getter to whatever is reading it.
                var returnString = settings.GetSetting("ezenergyLowerWarningTolerance", "4.2");
                if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                {
                    returnString = returnString.Replace('.', ',');
                }

                return Convert.ToDouble(returnString);
            }set
            {
                settings.SetSetting("ezenergyLowerWarningTolerance", value);
            }
        }

        /// <summary>
        /// EZEnergy Max Angle Tolerance in degrees
        /// </summary>
        public double EzEnergyMaBase
        {
            get
            {
                try
                {
                    var returnString = settings.GetSetting("ezenergyMaxAngle", "15.0");
                    if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                    {
                        returnString = returnString.Replace('.', ',');
                    }

                    return Convert.ToDouble(returnString);
                }
                catch
                {
                    return
                    Convert.ToDouble(
                        Convert.ToString(
                            settings.GetSetting(
                                string.Format(nfi, "{0:0},-", "ezenergyMaxAngle"), 15.0)));
                }
            }
            set
            {
                settings.SetSetting("ezenergyMaxAngle", value);
            }
        }

        /// <summary>
        /// EZEnergy Gap Tolerance(?) in degrees
        /// </summary>
        public double EzEnergyGtBase
        {
            get
            {
                try
                {
                    var returnString = settings.GetSetting("ezenergyGapTolerance", "0.5");
                    if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                    {
                        returnString = returnString.Replace('.', ',');
                    }

                    return Convert.ToDouble(returnString);
                }
                catch
                {
                    return
                    Convert.ToDouble(
                        Convert.ToString(
                            settings.GetSetting(
                                string.Format(nfi, "{0:0},-", "ezenergyGapTolerance"), 0.5)));
                }
            }
            set
            {
                settings.SetSetting("ezenergyGapTolerance", value);
            }
        }

        /// <summary>
        /// EZEnergy Radius (degrees?)
        /// </summary>
        public double EzEnergyRaBase
        {
            get
            {
                try
                {
                    var returnString = settings.GetSetting("ezenergyRadius", "1.0");
                    if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                        returnString = returnString.Replace('.', ',');

                    return Convert.ToDouble(returnString);
                }
                catch
                {
                    return
                    Convert.ToDouble(
                        Convert.ToString(
                            settings.GetSetting(
                                string.Format(nfi, "{0:0},-", "ezenergyRadius"), 1.0)));
                }
            }
            set
            {
                settings.SetSetting("ezenergyRadius", value);
            }
        }

        /// <summary>
        /// EZEnergy multimode angle (degrees)
        /// </summary>
        public double EzEnergyMmAngleBase
        {
            get
            {
                try
                {
                    var returnString = settings.GetSetting("ezenergyMultimodeAngle", "3.0");
                    if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",") returnString = returnString.Replace('.', ',');

                    return Convert.ToDouble(returnString);
                }
                catch
                {
                    return
                    Convert.ToDouble(
                        Convert.ToString(
                            settings.GetSetting(
                                string.Format(nfi, "{0:0},-", "ezenergyMultimodeAngle"), 3.0)));
                }
            }
            set
            {
                settings.SetSetting("ezenergyMultimodeAngle", value);
            }
        }

        /// <summary>
        /// Disable EZEnergy Gap Settings in Settings Panel
        /// </summary>
        public bool EzEnergyGapModeDisabled
        {
            get { return settings.GetSetting("energyGapDisabled", false); }
            set { settings.SetSetting("energyGapDisabled", value); }
        }

        /// <summary>
        /// Whether to use velocity basis with energy physical qty
        /// </summary>
        public int EzenergyPhysicalQty
        {
            get { return settings.GetSetting("ezenergyPhysicalQty", 1); }
            set { settings.SetSetting("ezenergyPhysicalQty", value); }
        }

        #endregion

        #region Units

        /// <summary>
        /// Software type profile
        /// </summary>
        public AuditFeature SoftwareType
        {
            get { return (AuditFeature)settings.GetSetting("SoftwareType", (int)AuditFeature.All); }
            set
            {
                settings.SetSetting("SoftwareType", (int)value);
            } 
        }
        /// <summary>
        /// EZSpeed Units: typically m/s or mm/s
        /// </summary>
        public UnitsOfMeasurement SpeedUnits
        {
            get
            {
                return
                    (UnitsOfMeasurement)settings.GetSetting("speedUnits", (int)UnitsOfMeasurement.MILLIMETERS_PER_SECOND);
            }
            set
            {

                settings.SetSetting("speedUnits", (int)value);
            }
        }

        /// <summary>
        /// EZPressure Units: typically psi or bar
        /// </summary>
        public UnitsOfMeasurement PressureUnits
        {
            get
            {
                return
                    (UnitsOfMeasurement)settings.GetSetting("pressureUnits", (int)UnitsOfMeasurement.KiloPoundPerSquareInch);
            }
            set
            {

                settings.SetSetting("pressureUnits", (int)value);
            }
        }

        /// <summary>
        /// EZEnergy Force Units: typically N or kgf
        /// </summary>
        public UnitsOfMeasurement EnergyForceUnits
        {
            get
            {
                return (UnitsOfMeasurement)settings.GetSetting("forceUnits", (int)UnitsOfMeasurement.Newton);
            }
            set
            {

                settings.SetSetting("forceUnits", (int)value);
            }
        }

        /// <summary>
        /// Units of measurement for EZ Energy device type.
        /// </summary>
        public UnitsOfMeasurement EnergyUnits
        {
            get
            {
                return (UnitsOfMeasurement)settings.GetSetting("energyUnits", (int)UnitsOfMeasurement.Joule);
            }
            set
            {

                settings.SetSetting("energyUnits", (int)value);
            }
        }

        /// <summary>
        /// Units of measurement for EZ Energy velocity
        /// </summary>
        public UnitsOfMeasurement EnergySpeedUnits
        {
            get
            {
                return (UnitsOfMeasurement)settings.GetSetting("energySpeedUnits", (int)UnitsOfMeasurement.MILLIMETERS_PER_SECOND);
            }
            set
            {

                settings.SetSetting("energySpeedUnits", (int)value);
            }
        }

        /// <summary>
        /// EZEnergy Angular Units: typically degrees or radians
        /// </summary>
        public EZUnits EnergyAngularUnits
        {
            get
            {
                return (EZUnits)settings.GetSetting("angularUnits", (int)EZUnits.degrees);
            }
            set
            {

                settings.SetSetting("angularUnits", (int)value);
            }
        }

        /// <summary>
        /// EZKinetics Force Units: typically lbf or N
        /// </summary>
        public EZUnits KineticForceUnits
        {
            get { return (EZUnits)settings.GetSetting("KineticForceUnits", (int) EZUnits.Newton); }
            set
            {
                settings.SetSetting("KineticForceUnits", (int) value);
            }
        }

        /// <summary>
        /// EZ Kinetics energy Units
        /// </summary>
        public UnitsOfMeasurement KineticEnergyUnits
        {
            get { return (UnitsOfMeasurement)settings.GetSetting("KineticEnergyUnits", (int)UnitsOfMeasurement.MILLIMETERS_PER_SECOND); }
            set
            {
                settings.SetSetting("KineticEnergyUnits", (int)value);
            }
        }

        #endregion

        #region Modes

        /// <summary>
        /// Current EZSpeed option in Port Manager - if EZSpeed should be connected or not
        /// </summary>
        public DeviceMode EZSpeedMode
        {
            get { return (DeviceMode)settings.GetSetting("ezspeedMode", (int)DeviceMode.Enable); }
            set { settings.SetSetting("ezspeedMode", (int)DeviceMode.Enable); }
        }

        /// <summary>
        /// Current EZEnergy option in Port Manager - if EZEnergy should be connected or not
        /// </summary>
        public DeviceMode EZEnergyMode
        {
            get { return (DeviceMode)settings.GetSetting("ezenergyMode", (int)DeviceMode.Disable); }
            set { settings.SetSetting("ezenergyMode", (int)value); }
        }

        /// <summary>
        /// Current EZPressure option in Port Manager - if EZPressure should be connected or not
        /// </summary>
        public DeviceMode EZPressureMode
        {
            get { return (DeviceMode)settings.GetSetting("ezpressureMode", (int)DeviceMode.Auto); }
            set { settings.SetSetting("ezpressureMode", (int)DeviceMode.Auto); }
        }

        /// <summary>
        /// Current Kinetic Option in Port manager - Kinetics should be on or not
        /// </summary>
        public DeviceMode EZKineticMode
        {
            get { return (DeviceMode)settings.GetSetting("EZKineticMode", (int)DeviceMode.Disable); }
            set { settings.SetSetting("EZKineticMode", (int)value); }
        }

        #endregion

        #region GraphSettings

        /// <summary>
        /// Whether to show only the active door in the EZSpeed graph or not
        /// </summary>
        public Boolean ShowActiveDoorOnlyInGraph
        {
            get { return settings.GetSetting("showActiveDoorOnlyInGraph", false); }
            set { settings.SetSetting("showActiveDoorOnlyInGraph", value); }
        }

        /// <summary>
        /// Whether to show only the active door in the EZ Kinetics graph or not
        /// </summary>
        public Boolean ShowActiveDoorOnlyInKineticGraph
        {
            get { return settings.GetSetting("showActiveDoorOnlyInKineticGraph", false); }
            set { settings.SetSetting("showActiveDoorOnlyInKineticGraph", value); }
        }

        /// <summary>
        /// Whether to show only the active door in the EZEnergy energy graph or not
        /// </summary>
        public Boolean ShowActiveDoorOnlyInEnergyGraph
        {
            get { return settings.GetSetting("showActiveDoorOnlyInEnergyGraph", false); }
            set { settings.SetSetting("showActiveDoorOnlyInEnergyGraph", value); }
        }

        /// <summary>
        /// Whether to show only the active door in the EZEnergy Speed Graph or not
        /// </summary>
        public Boolean ShowActiveDoorOnlyInEnergySpeedGraph
        {
            get { return settings.GetSetting("showActiveDoorOnlyInEnergySpeedGraph", false); }
            set { settings.SetSetting("showActiveDoorOnlyInEnergySpeedGraph", value); }
        }

        /// <summary>
        /// Whether to show only the active door in the EZEnergy Force Graph or not
        /// </summary>
        public Boolean ShowActiveDoorOnlyInEnergyForceGraph
        {
            get { return settings.GetSetting("showActiveDoorOnlyInEnergyForceGraph", false); }
            set { settings.SetSetting("showActiveDoorOnlyInEnergyForceGraph", value); }
        }

        /// <summary>
        /// Show EZSpeed Tolerance Lines in the Graph
        /// </summary>
        public Boolean ShowEzspeedToleranceLines
        {
            get { return settings.GetSetting("showEzSpeedToleranceLines", true); }
            set { settings.SetSetting("showEzSpeedToleranceLines", value); }
        }

        /// <summary>
        /// Show EZEnergy Tolerance Lines in the Graph
        /// </summary>
        public Boolean ShowEzenergyToleranceLines
        {
            get { return settings.GetSetting("showEzEnergyToleranceLines", true); }
            set { settings.SetSetting("showEzEnergyToleranceLines", value); }
        }

        /// <summary>
        /// Show EZKintics tolerance lines in the Graph
        /// </summary>
        public Boolean ShowEzKineticToleranceLines
        {
            get { return settings.GetSetting("showEzKineticToleranceLines", true); }
            set { settings.SetSetting("showEzKineticToleranceLines", value); }
        }

        /// <summary>
        /// If no device is selected by user, whether to show series from active devices
        /// </summary>
        public Boolean ShowActiveDevicesOnly
        {
            get { return settings.GetSetting("showActiveDevicesOnly", false); }
            set { settings.SetSetting("showActiveDevicesOnly", value); }
        }

        /// <summary>
        /// Whether to show series from previously connected devices
        /// </summary>
        public Boolean ShowOnlyPreviouslyConnectDevices
        {
            get { return settings.GetSetting("showOnlyPreviouslyConnectedDevices", false); }
            set { settings.SetSetting("showOnlyPreviouslyConnectedDevices", value); }
        }

        /// <summary>
        /// EZSpeed Axis Option of the Graph - set to 1, -1 or 0 for both
        /// </summary>
        public int EzSpeedAxisOption
        {
            get { return settings.GetSetting("EzSpeedAxisOption", 1); }
            set
            {
                settings.SetSetting("EzSpeedAxisOption", value);
            }
        }

        /// <summary>
        /// EZEnergy Energy Axis Option of the Graph - set to 1, -1 or 0 for both
        /// </summary>
        public int EzEnergyEnergyAxisOption
        {
            get { return settings.GetSetting("EzEnergyAxisOption", 1); }
            set
            {
                settings.SetSetting("EzEnergyAxisOption", value);
            }
        }

        /// <summary>
        /// EZEnergy Speed Axis Option of the Graph - set to 1, -1 or 0 for both
        /// </summary>
        public int EZEnergySpeedAxisOption
        {
            get { return settings.GetSetting("EZEnergySpeedAxisOption", 1); }
            set
            {
                settings.SetSetting("EZEnergySpeedAxisOption", value);
            }
        }

        /// <summary>
        /// EZEnergy Force axis option of the graph - set to 1, -1 or 0 for both
        /// </summary>
        public int EZEnergyForceAxisOption
        {
            get { return settings.GetSetting("EZEnergyForceAxisOption", 1); }
            set
            {
                settings.SetSetting("EZEnergyForceAxisOption", value);
            }
        }

        /// <summary>
        /// EZKineticAxis option of the graph - set to 1, -1 or 0 for both
        /// </summary>
        public int EzKineticAxisOption
        {
            get { return settings.GetSetting("EzKineticAxisOption", 1); }
            set
            {
                settings.SetSetting("EzKineticAxisOption", value);
            }
        }

        /// <summary>
        /// Color of Series 1 in the Graph
        /// </summary>
        public string PressureSeries1Color
        {
            // Colours are kept as "#AARRGGBB" text, and the FF alpha makes the defaults opaque.
            // Nothing here checks the text, so whatever is stored is handed on as is.
            get { return settings.GetSetting("pressureSeries1Color", "#FF4F81BD"); }
            set { settings.SetSetting("pressureSeries1Color", value); }
        }

        /// <summary>
        /// Color of Series 2 in the Graph
        /// </summary>
        public string PressureSeries2Color
        {
            get { return settings.GetSetting("pressureSeries2Color", "#FFC0504D"); }
            set { settings.SetSetting("pressureSeries2Color", value); }
        }

        /// <summary>
        /// Color of Series 3 in the Graph
        /// </summary>
        public string PressureSeries3Color
        {
            get { return settings.GetSetting("pressureSeries3Color", "#FF9BBB59"); }
            set { settings.SetSetting("pressureSeries3Color", value); }
        }

        /// <summary>
        /// Color of Series 4 in the Graph
        /// </summary>
        public string PressureSeries4Color
        {
            get { return settings.GetSetting("pressureSeries4Color", "#FF8064A2"); }
            set { settings.SetSetting("pressureSeries4Color", value); }
        }

        /// <summary>
        /// From the Settings Directory Panel: Pressure settings for Last Pressure Lines
        /// </summary>
        public Boolean PressureLinesVisible
        {
            get { return settings.GetSetting("pressureLinesVisible", true); }
            set { settings.SetSetting("pressureLinesVisible", value); }
        }

        #endregion

        #region Kinetic Tolerances

        /// <summary>
        /// EZKinetic Upper tolerance
        /// </summary>
        public double EzKineticUtBase
        {
            get
            {
                try
                {
                    // Kinetic tolerances are read as doubles directly, without the
                    // culture-dependent text handling used for the speed and energy tolerances.
                    return
                    settings.GetSetting(
                        "ezKineticUpperTolerance", 12.0);
                }
                catch
                {
                    return
                    Convert.ToDouble(
                        Convert.ToString(
                            settings.GetSetting(
                                "ezKineticUpperTolerance", "12,0").Replace('.', ',')), nfi);
                }
            }
            set
            {
                settings.SetSetting("ezKineticUpperTolerance", value);
            }
        }

        /// <summary>
        /// EZKinetic Upper Warning
        /// </summary>
        public double EzKineticUwBase
        {
            get
            {
                try
                {
                    return
                    settings.GetSetting(
                        "EZKineticUpperWarningBase", 11.5);
                }
                catch
                {
                    return
                    Convert.ToDouble(
                        Convert.ToString(
                            settings.GetSetting(
                                "EZKineticUpperWarningBase", "11,5").Replace('.', ',')), nfi);
                }
            }
            set
            {
                settings.SetSetting("EZKineticUpperWarningBase", value);
            }
        }

        /// <summary>
        /// EZKintics Lower Warning
        /// </summary>
        public double EzKineticLwBase
        {
            get
            {
                try
                {
                    return
                    settings.GetSetting(
                        "EZKineticLowerWarningBase", 4.5);
                }
                catch
                {
                    return
                    Convert.ToDouble(
                        Convert.ToString(
                            settings.GetSetting(
                                "EZKineticLowerWarningBase", "4,5").Replace('.', ',')), nfi);
                }
            }
            set
            {
                settings.SetSetting("EZKineticLowerWarningBase", value);
            }
        }

        /// <summary>
        /// EZKinetics Lower Tolerance
        /// </summary>
        public double EzKineticLtBase
        {
            get
            {
                try
                {
                    return
                    settings.GetSetting(
                        "ezKineticLowerTolerance", 4.0);
                }
                catch
                {
                    return
                    Convert.ToDouble(
                        Convert.ToString(
                            settings.GetSetting(
                                "ezKineticLowerTolerance", "4,0").Replace('.', ',')), nfi);
                }
            }
            set
            {
                settings.SetSetting("ezKineticLowerTolerance", value);
            }
        }

        /// <summary>
        /// EZKintics Gap Tolerance(?)
        /// </summary>
        public double EzKineticGtBase
        {
            get
            {
                try
                {
                    return
                    settings.GetSetting(
                        "ezKineticGapTolerance", 1.0);
                }
                catch
                {
                    return
                    Convert.ToDouble(
                        Convert.ToString(
                            settings.GetSetting(
                                "ezKineticGapTolerance", "1,0").Replace('.', ',')), nfi);
                }
            }
            set
            {
                settings.SetSetting("ezKineticGapTolerance", value);
            }
        }

        /// <summary>
        /// EZKinetics Upper Tolerance
        /// </summary>
        public double ActualEzKineticUpperTolerance
        {
            get
            {
                // Kinetics has no unit conversion. The Actual properties read and write the stored
                // base values unchanged, unlike the EZSpeed ones.
                return EzKineticUtBase;
            }
            set
            {
                EzKineticUtBase = value;
            }
        }

        /// <summary>
        /// EZKinetics Lower Tolerance
        /// </summary>
        public double ActualEzKineticLowerTolerance
        {
            get
            {
                return EzKineticLtBase;
            }
            set
            {
                EzKineticLtBase = value;
            }
        }

        /// <summary>
        /// EZKinetics Upper Warning
        /// </summary>
        public double ActualEzKineticUpperWarning
        {
            get
            {
                return EzKineticUwBase;
            }
            set
            {
                EzKineticUwBase = value;
            }
        }

        /// <summary>
        /// EZKinetics Lower Warning
        /// </summary>
        public double ActualEzKineticLowerWarning
        {
            get
            {
                return EzKineticLwBase;
            }
            set
            {
                EzKineticLwBase = value;
            }
        }

        /// <summary>
        /// EZKinetics Gap Tolerance
        /// </summary>
        public double ActualEzKineticGapTolerance
        {
            get
            {
                return EzKineticGtBase;
            }
            set
            {
                EzKineticGtBase = value;
            }
        }

        #endregion



        /// <summary>
        /// The settings field is created by its initializer before this constructor runs. None of
        /// the setters in this class raise PropertyChanged, even though it derives from
        /// BindableBase. A bound view sees a new value only when it reads the property again.
        /// </summary>
        public SessionSettings() { }

        /// <summary>
        /// Saves settings to the FileSystem
        /// </summary>
        public void SaveSettings()
        {
            // This persists only what this instance's own settings object holds. Each
            // SessionSettings builds a separate Settings object.
            settings.SaveSettings();
        }
    }
}
