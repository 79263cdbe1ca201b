using System;

namespace CalvoMex.EZAnything.Data
{
    /// <summary>
    /// Shared extensions for DeviceType.
    /// </summary>
    public static class DeviceTypeExtensions
    {
        /// <summary>
        /// Gets the time in milliseconds that each device takes to reboot.
        /// </summary>
        public static double GetRebootMilliseconds(this DeviceType type)
        {
            // Values are in milliseconds; for example SensorPod returns 60000, which
            // GetRebootTimeSpan turns into a one-minute TimeSpan.
            switch(type)
            {
                case DeviceType.SpeedPod:
                    return 25000;
                case DeviceType.SensorPod:
                    return 60000;
                case DeviceType.ForcePod:
                    return 27000;
                case DeviceType.PressurePod:
                    return 25000;
                case DeviceType.EnergyPod:
                    return 35000;
                case DeviceType.SpeedBay:
                    return 25000;
                case DeviceType.WindowSetter:
                    // WindowSetter is listed explicitly with a zero wait rather than left to the
                    // default.
                    return 0;
                case DeviceType.StrikerPod:
                    return 35000;
                default:
                    // The IsPack result is discarded, so packs and every unlisted type get the
                    // same zero reboot time.
                    _ = type.IsPack();
                    return 0;
            }
        }

        /// <summary>
        /// Gets the time that each device takes to reboot.
        /// </summary>
        public static TimeSpan GetRebootTimeSpan(this DeviceType type) => TimeSpan.FromMilliseconds(type.GetRebootMilliseconds());

        /// <summary>
        /// Determines if the device is an EZ device.
        /// </summary>
        public static bool IsEZ(this DeviceType type) => type != DeviceType.NotEzDevice;

        /// <summary>
        /// Determines if the device is a legacy EZ device. The intent of this function is to differentiate between contemporary devices with modern features, and also to work with our company naming (all of our new devices do not contain EZ in their names).
        /// </summary>
        /// <remarks>
        /// Do not name a device after this function at risk of misinterpretation. e.g. SlamStik is an EZ device, and is not legacy. It does not contain the 'EZ' text.
        /// </remarks>
        public static bool IsLegacy(this DeviceType type) => type.IsEZ() && type.ToString().Contains("EZ");

        /// <summary>
        /// Determines if the device is a contemporary EZ device. The intent of this function is to differentiate between contemporary devices with modern features, and also to work with our company naming (all of our new devices do not contain EZ in their names).
        /// </summary>
        /// <remarks>
        /// Do not name a device after this function at risk of misinterpretation. e.g. SlamStik is an EZ device, and is not legacy. It does not contain the 'EZ' text.
        /// </remarks>
        public static bool IsContemporary(this DeviceType type) => !type.IsLegacy() && type.IsEZ();

        /// <summary>
        /// Determines if the device is a pod.
        /// </summary>
        public static bool IsPod(this DeviceType type) => type == DeviceType.Slam3 || type == DeviceType.SealScan || type.ToString().Contains("Pod") || type.IsBay() || type.IsPack();

        /// <summary>
        /// Determines if the device is a bay.
        /// </summary>
        public static bool IsBay(this DeviceType type) => type.ToString().Contains("Bay");

        /// <summary>
        /// Determines if the device is a pack.
        /// </summary>
        public static bool IsPack(this DeviceType type) => type.ToString().Contains("Pack");

        /// <summary>
        /// Determines if the device has dynamic settings.
        /// </summary>
        public static bool HasDynamicSettings(this DeviceType type) => type.IsContemporary();

        /// <summary>
        /// Determines if the device supports setting profiles.
        /// </summary>
        public static bool HasSettingProfiles(this DeviceType type) => type.IsPod() && !type.IsPack();

        /// <summary>
        /// Determines if the device supports updating its firmware.
        /// </summary>
        public static bool CanUpdateFirmware(this DeviceType type) => type.IsPod();

        /// <summary>
        /// Determines if the device can stream its measurements.
        /// </summary>
        public static bool CanStreamMeasurements(this DeviceType type) => type.IsPod() && !type.IsBay();

        /// <summary>
        /// Determines if the device keeps the images it sends, so they can be saved: the devices that
        /// send images.
        /// </summary>
        public static bool CanSaveImages(this DeviceType type) => type.CanSendImages();

        /// <summary>
        /// Determines if the device can send images to the PC app.
        /// </summary>
        public static bool CanSendImages(this DeviceType type)
        {
            // Image support is an explicit allow-list by type, not derived from the name-based
            // pod, bay and pack tests.
            switch (type)
            {
                case DeviceType.SlipAnglePack:
                case DeviceType.StrikerPod:
                case DeviceType.TrackerPack:
                case DeviceType.Slam3:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Determines if the device is firmware capable of sending diagnostic json being sent to the PC app.
        /// </summary>
        public static bool CanSendDiagnosticJson(this DeviceType type, int firmwareNumber) => type.IsContemporary() && !(firmwareNumber < 46);

        /// <summary>
        /// Gets the file path for the advertised firmware version of the device.
        /// </summary>
        public static string GetFirmwareDownloadsPath(this DeviceType type)
        {
            // Every type not listed here throws, including the legacy EZ types and NotEzDevice, so
            // callers should check CanUpdateFirmware or the type first.
            switch (type)
            {
                case DeviceType.SpeedPod:
                    return CalvoMex.Data.Settings.SpeedPodFirmwareUpdatePath;
                case DeviceType.ForcePod:
                    return CalvoMex.Data.Settings.ForcePodFirmwareUpdatePath;
                case DeviceType.SensorPod:
                    return CalvoMex.Data.Settings.SensorPodFirmwareUpdatePath;
                case DeviceType.PressurePod:
                    return CalvoMex.Data.Settings.PressurePodFirmwareUpdatePath;
                case DeviceType.SealScan:
                    return CalvoMex.Data.Settings.SealScanFirmwareUpdatePath;
                case DeviceType.EnergyPod:
                    return CalvoMex.Data.Settings.EnergyPodFirmwareUpdatePath;
                case DeviceType.SpeedBay:
                    return CalvoMex.Data.Settings.SpeedBayFirmwareUpdatePath;
                case DeviceType.WindowSetter:
                    return CalvoMex.Data.Settings.WindowSetterFirmwareUpdatePath;
                case DeviceType.ControlPack:
                    return CalvoMex.Data.Settings.ControlPackFirmwareUpdatePath;
                case DeviceType.InertiaPack:
                    return CalvoMex.Data.Settings.InertiaPackFirmwareUpdatePath;
                case DeviceType.TireTempPack:
                    return CalvoMex.Data.Settings.TireTempPackFirmwareUpdatePath;
                case DeviceType.BrakeTempPack:
                    return CalvoMex.Data.Settings.BrakeTempPackFirmwareUpdatePath;
                case DeviceType.GPSPack:
                    return CalvoMex.Data.Settings.GPSPackFirmwareUpdatePath;
                case DeviceType.SlipAnglePack:
                    return CalvoMex.Data.Settings.SlipAnglePackFirmwareUpdatePath;
                case DeviceType.CANPack:
                    return CalvoMex.Data.Settings.CANPackFirmwareUpdatePath;
                case DeviceType.TrackTempPack:
                    return CalvoMex.Data.Settings.TrackTempPackFirmwareUpdatePath;
                case DeviceType.StrikerPod:
                    return CalvoMex.Data.Settings.StrikerPodFirmwareUpdatePath;
                case DeviceType.AeroPack:
                    return CalvoMex.Data.Settings.AeroPackFirmwareUpdatePath;
                case DeviceType.CANPod:
                    return CalvoMex.Data.Settings.CANPodFirmwareUpdatePath;
                case DeviceType.TrackerPack:
                    return CalvoMex.Data.Settings.TrackerPackFirmwareUpdatePath;
                case DeviceType.DriverPack:
                    return CalvoMex.Data.Settings.DriverPackFirmwareUpdatePath;
                case DeviceType.DriverIOPack:
                    return CalvoMex.Data.Settings.DriverIOPackFirmwareUpdatePath;
                case DeviceType.Slam3:
                    return CalvoMex.Data.Settings.Slam3FirmwareUpdatePath;
                default:
                    // Adding a new updatable device type requires a case here or firmware lookups
                    // for it will throw at run time.
                    throw new NotImplementedException($"Firmware update path not yet defined for {type}!");
            }
        }

        /// <summary>
        /// Gets the API name of the device product.
        /// </summary>
        public static string GetProductName(this DeviceType type) => type.IsEZ() ? type.ToString() : default;
    }
}
