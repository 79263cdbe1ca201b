/*
 * Builds fixed file paths for a shared documents folder, its calibration subfolder and a default
 * calibration CSV, each built from earlier ones.
 */
using System.IO;

namespace BRAVOVEX
{
    public static class Settings
    {
        public static readonly string PublicDocsPath = @"C:\Users\Public\Documents\CalvoMex\SealScan";
        /// <summary>
        /// Static initializers run in textual order, so each path must be declared after the field
        /// it combines.
        /// </summary>
        public static readonly string CalibFilesPath = Path.Combine(PublicDocsPath, "Calibration");
        public static readonly string DefaultCalibFileName = "Calibration_Default_010101_0000.csv";
        public static readonly string DefaultCalibFilePath = Path.Combine(CalibFilesPath, DefaultCalibFileName);
    }
}
