/*
 * Builds the folder under CalvoMexFullPath\Firmware where each device type's firmware is kept.
 * Every property passes a fixed folder name to FirmwareUpdatePath, and does so on each read. So
 * the folder is created if it is missing, and callers get a full path they can write into straight
 * away.
 */
using System.IO;

namespace CalvoMex.Data
{
    /// <summary>
    /// Where the firmware advertised for each EZ device type is downloaded to: one folder per type
    /// under CalvoMexFullPath\Firmware.
    /// </summary>
    public partial class Settings
    {
        /// <summary>
        /// Shared by every property below; deviceType becomes the last path segment, e.g.
        /// "SpeedPod" gives CalvoMexFullPath\Firmware\SpeedPod.
        /// </summary>
        private static string FirmwareUpdatePath(string deviceType)
        {
            var fullPath = Path.Combine(CalvoMexFullPath, "Firmware", deviceType);
            // CreateDirectory does nothing for an existing folder and also creates missing
            // parents, so repeated reads are harmless; it throws when the folder cannot be
            // created.
            Directory.CreateDirectory(fullPath);
            return fullPath;
        }

        /// <summary>
        /// These are computed on every get, so each read touches the file system rather than
        /// returning a cached string.
        /// </summary>
        public static string SpeedPodFirmwareUpdatePath => FirmwareUpdatePath("SpeedPod");
        public static string ForcePodFirmwareUpdatePath => FirmwareUpdatePath("ForcePod");
        public static string SensorPodFirmwareUpdatePath => FirmwareUpdatePath("SensorPod");
        public static string PressurePodFirmwareUpdatePath => FirmwareUpdatePath("PressurePod");
        public static string SealScanFirmwareUpdatePath => FirmwareUpdatePath("SealScan");
        public static string EnergyPodFirmwareUpdatePath => FirmwareUpdatePath("EnergyPod");
        public static string SpeedBayFirmwareUpdatePath => FirmwareUpdatePath("SpeedBay");
        public static string WindowSetterFirmwareUpdatePath => FirmwareUpdatePath("WindowSetter");
        public static string ControlPackFirmwareUpdatePath => FirmwareUpdatePath("ControlPack");
        public static string InertiaPackFirmwareUpdatePath => FirmwareUpdatePath("InertiaPack");
        public static string TireTempPackFirmwareUpdatePath => FirmwareUpdatePath("TireTempPack");
        public static string BrakeTempPackFirmwareUpdatePath => FirmwareUpdatePath("BrakeTempPack");
        public static string GPSPackFirmwareUpdatePath => FirmwareUpdatePath("GPSPack");
        public static string SlipAnglePackFirmwareUpdatePath => FirmwareUpdatePath("SlipAnglePack");
        public static string CANPackFirmwareUpdatePath => FirmwareUpdatePath("CANPack");
        public static string TrackTempPackFirmwareUpdatePath => FirmwareUpdatePath("TrackTempPack");
        public static string StrikerPodFirmwareUpdatePath => FirmwareUpdatePath("StrikerPod");
        public static string AeroPackFirmwareUpdatePath => FirmwareUpdatePath("AeroPack");
        public static string CANPodFirmwareUpdatePath => FirmwareUpdatePath("CANPod");
        public static string TrackerPackFirmwareUpdatePath => FirmwareUpdatePath("TrackerPack");
        public static string DriverPackFirmwareUpdatePath => FirmwareUpdatePath("DriverPack");
        public static string DriverIOPackFirmwareUpdatePath => FirmwareUpdatePath("DriverIOPack");
        /// <summary>
        /// The name is used exactly as written, so its spelling decides the folder on disk.
        /// </summary>
        public static string Slam3FirmwareUpdatePath => FirmwareUpdatePath("Slam3");
    }
}
