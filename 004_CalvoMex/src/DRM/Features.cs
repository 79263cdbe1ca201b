using System;
using System.Collections.Generic;

namespace CalvoMex.DRM
{
    /// <summary>
    /// Feature numbers a licence grants to Audit.
    /// </summary>
    public enum AuditFeature
    {
        None,
        Unknown,
        All,
        Audit,
        Prod,
        Lab,
        Recorder,
        Viewer,
        Measurements,
        Standard,
        BASIC,
        IsBasic,
        BasicCurves,
        Custom,
        FREEMIUM,
        StandingPackage,
        NextGen,
        MiniManual,
        Hardware,
        Network,
        Tracking,
        Station,
        Gemini,
        LF,
        MOT,
        Tap,
        EZSC3,
        EzDeps,
        EzSpeedDownload,
        downloadPSI8,
        DownloadData,
        RecordData,
        DatabaseIO,
        DB_EDITING,
        LocalDatabaseUpload,
        Locations,
        Door,
        Doors,
        DoorTesting,
        DoorButtonControl,
        DoorConfigurations,
        MultipleDoors,
        MultipleDevice,
        TwoDevices,
        LOLEditPluginEnabled
    }

    /// <summary>
    /// Feature numbers a licence grants to EZAnything; none is named yet.
    /// </summary>
    public enum EZAnythingFeature
    {
        None
    }

    /// <summary>
    /// Feature numbers a licence grants to the MyPod programs (SealScan and its calibration).
    /// </summary>
    public enum MyPodFeature
    {
        None,
        Calibration
    }

    public static class Enums
    {
        /// <summary>
        /// The enumeration that names the feature numbers of each product.
        /// </summary>
        public static readonly IReadOnlyDictionary<Product, Type> ProductFeature = new Dictionary<Product, Type>
        {
            { Product.EZAnything, typeof(EZAnythingFeature) },
            { Product.Audit, typeof(AuditFeature) },
            { Product.SealScan, typeof(MyPodFeature) },
            { Product.SealScanCalibration, typeof(MyPodFeature) },
        };
    }
}
