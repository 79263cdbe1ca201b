using CalvoMex.EZAnything.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalvoMex.EZAnything.Data.Models
{
    /// <summary>
    /// The gauge settings Audit and SealScan send through Connect.Select(device) (EZSpeed, EZEnergy,
    /// EZPressure, pods, the SealScan arm): what is sent together, and the unit as the program
    /// names it. The device echoes each setting, and the router writes the echoed value back.
    /// </summary>
    public partial class EZDevice
    {
        private UnitsOfMeasurement_Legacy unitsOfMeasurement;
        private int sessionStart;
        private int batteryLevel;

        /// <summary>The unit the readings are shown in; DeviceUnits is the device's number for it.</summary>
        public UnitsOfMeasurement_Legacy UnitsOfMeasurement { get => unitsOfMeasurement; set => SetValue(ref unitsOfMeasurement, value); }
        public double WindowRadius { get; set; }
        /// <summary>Battery charge in percent, as the device last reported it (device info).</summary>
        public int BatteryLevel { get => batteryLevel; set => SetValue(ref batteryLevel, value); }
        /// <summary>Whether the program is using the device now (its settings shown, a manual download asked).</summary>
        public bool IsActive { get; set; }
        /// <summary>How many curve samples the device keeps.</summary>
        public int DownloadBufferSize { get; set; } = 1200;

        /// <summary>The measurements since the session started.</summary>
        public List<Measurement> CurSessionMeasurements => Measurements.Skip(sessionStart).ToList();

        /// <summary>Keeps the unit, and the number this device type gives it (the first if it has none).</summary>
        public void SetUnitsOfMeasurement(UnitsOfMeasurement_Legacy units)
        {
            UnitsOfMeasurement = units;
            DeviceUnits = Enum.GetValues(typeof(EZUnits)).Cast<EZUnits>().Where(u => u <= EZUnits.SixthUnit)
                              .FirstOrDefault(u => Utility.GetUnitOfMeasurementFromEZUnit(u, Type) == units);
            string name = units.ToString();
            DeviceUnitsMode = (byte)(name.Contains("Force") ? ChangeDeviceUnits.ForceUnit
                                   : name.Contains("Pres") ? ChangeDeviceUnits.PressureUnit : ChangeDeviceUnits.SpeedUnit);
        }

        /// <summary>Sends the upper and lower limits, and the gap tolerance with them when asked.</summary>
        public void SendTolerances(bool withGapTolerance = false)
        {
            SendMessage(MessageType.SetUpperTolerance);
            SendMessage(MessageType.SetUpperWarning);
            SendMessage(MessageType.SetLowerWarning);
            SendMessage(MessageType.SetLowerTolerance);
            if (withGapTolerance)
                SendMessage(MessageType.SetGapTolerance);
        }

        public void SendAllSpeedSettings()
        {
            SendMessage(MessageType.ChangeMode);
            SendMessage(MessageType.ChangeUnit);
            SendTolerances(true);
        }

        public void SendAllEnergySettings()
        {
            SendAllSpeedSettings();
            SendMessage(MessageType.SetMaxAngle);
            SendMessage(MessageType.SetAngleforSpeed);
            SendMessage(MessageType.SetRadiusofCurvature);
        }

        public void SendAllPressureSettings()
        {
            SendMessage(MessageType.ChangeMode);
            SendMessage(MessageType.ChangeUnit);
            SendTolerances();
        }

        /// <summary>Sends everything kept for the device's kind.</summary>
        public void ConfigureDevice()
        {
            switch (Type)
            {
                case DeviceType.EZSpeed:
                    SendAllSpeedSettings();
                    break;
                case DeviceType.EZEnergy:
                case DeviceType.EZKinetic:
                    SendAllEnergySettings();
                    break;
                case DeviceType.EZPressure:
                    SendAllPressureSettings();
                    break;
                default:
                    SendMessage(MessageType.ChangeMode);
                    SendMessage(MessageType.ChangeUnit);
                    break;
            }
        }

        /// <summary>Marks where the session's measurements begin.</summary>
        public void StartSessionMeasurements() => sessionStart = Measurements.Count;
    }
}
