// ReSharper disable InconsistentNaming
using System;

namespace CalvoMex.EZAnything.Data
{
    public enum AccelerationRanges
    {
        /// <summary>
        /// Leading underscores are needed because identifiers cannot start with a digit.
        /// </summary>
        _2G,
        _4G,
        _8G,
        _16G
    }

    public enum AccelerationUnitsOfMeasurement
    {
        milliGs_AccelerationUnit,
        Gs_AccelerationUnit,
        M2PerS_AccelerationUnit
    }

    public enum AisCommand
    {
        dfpass,
        dffail,
        drpass,
        drfail,
        pfpass,
        pffail,
        prpass,
        prfail
    }

    public enum AngleUnitsOfMeasurement
    {
        degrees_AngularUnits
    }

    /// <summary>
    /// Stored as a byte. None is 0.
    /// </summary>
    public enum Averaging : byte
    {
        None,
        FiftyPercent,
        HundredPercent
    }

    public enum BarcodeScannerResult
    {
        Ok,
        NoScanners,
        Error
    }

    public enum BrakeTempPackTransmissionFrequency
    {
        _1HZ,
        _5HZ,
        _20HZ
    }

    public enum ByteDisplayMode
    {
        Decimal,
        Hexadecimal
    }

    public enum CANPinoutSwitch
    {
        CAN_HIGH_LOW_7_2,
        CAN_HIGH_LOW_3_5
    }

    public enum CANPodTransmissionFrequency
    {
        TRANS_FREQ_1_HZ,
        TRANS_FREQ_10_HZ,
        TRANS_FREQ_20_HZ,
        TRANS_FREQ_50_HZ,
        TRANS_FREQ_100_HZ,
        TRANS_FREQ_500_HZ,
        TRANS_FREQ_1000_HZ
    }

    public enum CalibrationRunType : byte
    {
        Static,
        Slow,
        Medium,
        Fast
    }

    public enum CalibrationTestStatus : byte
    {
        Invalid,
        TestInProgress,
        TestComplete,
        TestStopped,
        TestIncomplete
    }

    public enum CalibratorDoorStatus : byte
    {
        None,
        Closed,
        Open
    }

    public enum CanBusTermination
    {
        Disabled,
        Enabled
    }

    public enum CanOperatingBitRate
    {
        _25Kbps,
        _50Kbps,
        _100Kbps,
        _125Kbps,
        _250Kbps,
        _500Kbps,
        _800Kbps,
        _1Mbps
    }

    public enum CanPackTransmissionFrequency
    {
        _1Hz,
        _5Hz,
        _10Hz,
        _20Hz,
        _50Hz,
        _100Hz,
        _200Hz,
        Max
    }

    public enum CanValueType
    {
        Signed,
        Unsigned
    }

    public enum ChangeDeviceUnits
    {
        ForceUnit,
        SpeedUnit,
        PressureUnit
    }

    public enum ChannelReferenceVoltage : byte
    {
        REF_5V,
        REF_10V,
        REF_20V,
        REF_30V
    }

    public enum ConnectionStatuses
    {
        Authenticating,
        Connecting,
        Connected,
        Disconnecting,
        Disconnected
    }

    /// <summary>
    /// Sequential numbers, unlike the bit values in ConnectionTypes: Wifi is 1 here and 2 there.
    /// Convert by name, not by cast.
    /// </summary>
    public enum ConnectionType
    {
        /// <summary>
        /// Unknown is -1, so default(ConnectionType) is Bluetooth.
        /// </summary>
        Unknown = -1,
        Bluetooth = 0,
        Wifi = 1,
        ComPort = 2,
        Simulated = 3
    }

    [Flags]
    public enum ConnectionTypes
    {
        None = 0,
        Bluetooth = 1,
        Wifi = 2,
        ComPort = 4,
        Simulated = 8,
        /// <summary>
        /// Composite masks. Real is 7 (1|2|4) and leaves out Simulated (8).
        /// </summary>
        Wireless = Bluetooth | Wifi,
        Wired = ComPort,
        Real = Wireless | Wired,
        /// <summary>
        /// -1 sets every bit, so it also covers any member added later.
        /// </summary>
        All = -1
    }

    public enum CurveType
    {
        Pressure,
        Force,
        Gyro,
        GyroX,
        GyroY,
        GyroZ,
        AccelX,
        AccelY,
        AccelZ,
        ForceX,
        ForceY,
        ForceZ,
        SensorPodChannel1,
        SensorPodChannel2,
        SensorPodChannel3,
        SensorPodChannel4
    }

    public enum DeviceMode
    {
        Energy,
        Speed,
        Force,
        Angle,
        Pressure,
        Live,
        Multi,
        Manual,
        LatchDetect
    }

    public enum DeviceReadyStatus
    {
        NotReady,
        InProgress,
        Ready
    }

    /// <summary>
    /// These are bit positions, not masks. BluetoothConnected = 2 tests mask 1 &lt;&lt; 2 = 4.
    /// </summary>
    public enum DeviceSettingBits
    {
        BluetoothConnected = 2,
        PhysQuan1 = 3,
        PhysQuan2 = 4,
        Unit1 = 5,
        Unit2 = 6
    }

    public enum DeviceType
    {
        NotEzDevice,
        EZSpeed,
        EZPressure,
        EZEnergy,
        EZKinetic,
        EZSealScan,
        EZSpeedBox,
        EZEnergyBox,
        EZPressureBox,
        SpeedPod,
        ForcePod,
        SensorPod,
        PressurePod,
        SealScan,
        EnergyPod,
        SpeedBay,
        WindowSetter,
        ControlPack,
        InertiaPack,
        TireTempPack,
        BrakeTempPack,
        GPSPack,
        SlipAnglePack,
        CANPack,
        TrackTempPack,
        StrikerPod,
        AeroPack,
        CANPod,
        TrackerPack,
        DriverPack,
        DriverIOPack,
        Slam3
    }

    public enum DisplacementUnitsOfMeasurement
    {
        millimeter_DisplacementUnit,
        meter_displacementUnit,
        inch_displacementUnit
    }

    public enum DoorAction : byte
    {
        Undefined,
        Opening,
        Closing
    }

    /// <summary>
    /// Bit flags in a byte. For example, LeftFront | RightFront is 20. None is 0 and matches no
    /// bit.
    /// </summary>
    [Flags]
    public enum DoorLocation : byte
    {
        Trunk = 1,
        RightRear = 2,
        RightFront = 4,
        LeftRear = 8,
        LeftFront = 16,
        Hood = 32,
        None = 0
    }

    public enum DoorMode
    {
        Energy,
        LinearSpeed,
        AngularSpeed,
        Force
    }

    /// <summary>
    /// Plain numbers running from Trunk 0 to LeftFront 4. They are unrelated to the DoorLocation
    /// bits, so the two enums cannot be cast into each other.
    /// </summary>
    public enum DoorReturnLocation
    {
        LeftFront = 4,
        LeftRear = 3,
        RightFront = 2,
        RightRear = 1,
        Trunk = 0,
        Unknown = -1
    }

    public enum DownloadType
    {
        Normal,
        ManualInput
    }

    public enum EZUnits
    {
        FirstUnit,
        SecondUnit,
        ThirdUnit,
        FourthUnit,
        FifthUnit,
        SixthUnit
    }

    public enum ElectricityUnitsOfMeasurement
    {
        milliVolts_electricityUnit,
        volts_electricityUnit
    }

    public enum EnergyPodOperationModes : byte
    {
        EZMode,
        GoNoGoMode,
        TrueValueMode
    }

    public enum EnergyUnitsOfMeasurement
    {
        joules_EnergyUnits
    }

    public enum Evaluation
    {
        Incomplete,
        Continue,
        Complete
    }

    /// <summary>
    /// OSR_125HZ is 4 and comes after OSR_2000HZ, so the numeric order does not follow frequency.
    /// </summary>
    public enum ForceFrequency : byte
    {
        OSR_250HZ,
        OSR_500HZ,
        OSR_1000HZ,
        OSR_2000HZ,
        OSR_125HZ
    }

    public enum ForceInputChannels : byte
    {
        OneAxis,
        ThreeAxis
    }

    public enum ForceMetric : byte
    {
        Highest,
        Lowest,
        Avg,
        Median
    }

    public enum ForceMode : byte
    {
        Push,
        Pull,
        End
    }

    /// <summary>
    /// Value 1 is skipped. TrueValueMode 2 and LiveMode 3 match the same names in OperationMode.
    /// </summary>
    public enum ForcePodOperationModes : byte
    {
        EZMode = 0,
        TrueValueMode = 2,
        LiveMode = 3
    }

    public enum ForceUnitsOfMeasurement
    {
        newtons_ForceUnits,
        lbs_ForceUnits,
        kilogram_ForceUnits
    }

    public enum FramelessWindowSensitivity : byte
    {
        Off,
        Less,
        More
    }

    public enum GyroAndAccelFrequencies
    {
        ODR_25HZ,
        ODR_50HZ,
        ODR_100HZ,
        ODR_200HZ,
        ODR_400HZ,
        ODR_800HZ,
        ODR_1600HZ
    }

    public enum GyroRanges
    {
        _125,
        _250,
        _500
    }

    public enum HighTransmissionFrequency
    {
        HIGH_FREQ_HZ_5,
        HIGH_FREQ_HZ_10,
        HIGH_FREQ_HZ_20,
        HIGH_FREQ_HZ_50,
        HIGH_FREQ_HZ_100,
        HIGH_FREQ_HZ_200
    }

    /// <summary>
    /// AUTODETECT is 0, so a zeroed value means autodetect.
    /// </summary>
    public enum IOExpanderVersion : byte
    {
        AUTODETECT,
        NEW,
        OLD
    }

    public enum InitializationStatus
    {
        Uninitialized,
        Initializing,
        Initialized
    }

    public enum JerkUnitsOfMeasurement
    {
        metersPerSecondCubed_JerkUnits
    }

    public enum LatchStatus : byte
    {
        Undefined,
        Latched,
        NotLatched
    }

    /// <summary>
    /// Numbers do not follow declaration order: Green 1, Yellow 2, Red 3, All 4.
    /// </summary>
    public enum LedState
    {
        None = 0,
        Red = 3,
        Green = 1,
        Yellow = 2,
        All = 4
    }

    public enum LengthUnitsOfMeasurement
    {
        millimeter_LengthUnit,
        meter_LengthUnit,
        inch_LengthUnit
    }

    public enum LowTransmissionFrequency
    {
        LOW_FREQ_HZ_0P1,
        LOW_FREQ_HZ_0P5,
        LOW_FREQ_HZ_1,
        LOW_FREQ_HZ_5,
        LOW_FREQ_HZ_10,
        LOW_FREQ_HZ_20
    }

    public enum ManualMode
    {
        Off,
        SaveToSD,
        SaveToPC
    }

    public enum ManualRecordState : byte
    {
        RecordingNotStarted,
        RecordingInProgress,
        RecordingComplete,
        SavingData,
        DataSaveFailed,
        DataSaveComplete,
        DataSaveCancelled,
        RecordingFailed,
        DeviceDisconnected
    }

    public enum MaxAllowableSpeed : byte
    {
        None,
        High,
        Medium,
        Low
    }

    public enum MeasurementMessageMode : byte
    {
        FinalMessage,
        AllMessages,
        GapMessages
    }

    /// <summary>
    /// Matches PLSMeasurementType up to DoorAngle (10). After that they diverge, because PLS splits
    /// Hingetip into X and Y. Casting between them shifts later members.
    /// </summary>
    public enum MeasurementType
    {
        LinearSpeed,
        Force,
        Energy,
        PeakPressure,
        Vacuum,
        TimeDifference,
        ClosingSpeed,
        KineticEnergy,
        Angle,
        WindowDisplacement,
        DoorAngle,
        Hingetip,
        Friction,
        Pressure,
        SpringSpeed,
        Push,
        WindowPenetration,
        Alignment,
        Overslam,
        SpringPosition
    }

    /// <summary>
    /// Backed by uint. These are combinable bits: Speed | Window is 3.
    /// </summary>
    [Flags]
    public enum NextGenAllowableModes : uint
    {
        None = 0,
        Speed = 1,
        Window = 2,
        Plop = 4
    }

    public enum OperationMode : byte
    {
        EZMode,
        GoNoGoMode,
        TrueValueMode,
        LiveMode
    }

    public enum PLSMeasurementType
    {
        LinearSpeed,
        Force,
        Energy,
        PeakPressure,
        Vacuum,
        TimeDifference,
        ClosingSpeed,
        KineticEnergy,
        Angle,
        WindowDisplacement,
        DoorAngle,
        HingetipX,
        HingetipY,
        Friction,
        Pressure,
        Spring,
        Push,
        WindowPenetration
    }

    /// <summary>
    /// Only value 1 is named, so a zeroed PressureMode has no member.
    /// </summary>
    public enum PressureMode : byte
    {
        Measurement = 1
    }

    /// <summary>
    /// Value 1 is unused. TrueValueMode is 2, as in OperationMode.
    /// </summary>
    public enum PressurePodOperationModes : byte
    {
        EZMode = 0,
        TrueValueMode = 2
    }

    public enum PressurePodTriggerMoment : byte
    {
        Peak,
        Vaccum,
        Both
    }

    public enum PressurePodValveState : byte
    {
        Open,
        Close,
        Auto
    }

    public enum PressurePodValveType : byte
    {
        Latching,
        Spring
    }

    public enum PressureSamplesPerSecond : byte
    {
        SampleCount_250,
        SampleCount_500,
        SampleCount_750,
        SampleCount_1000,
        SampleCount_1250,
        SampleCount_1500,
        SampleCount_1750,
        SampleCount_2000
    }

    public enum PressureUnitsOfMeasurement
    {
        mbar_PressureUnits,
        pascal_PressureUnits,
        mmHG_PressureUnits,
        mmWater_PressureUnits,
        psi_PressureUnits
    }

    /// <summary>
    /// Fail is -1 so that Ok can be the zero default.
    /// </summary>
    public enum Result
    {
        Fail = -1,
        Ok = 0
    }

    public enum SampleRate : byte
    {
        SR_10HZ,
        SR_20HZ,
        SR_30HZ,
        SR_40HZ,
        SR_50HZ,
        SR_60HZ
    }

    /// <summary>
    /// ManualRecord takes 255, the highest byte value.
    /// </summary>
    public enum SaveMeasurementIdentifier : byte
    {
        Default = 0,
        WindowPod = 1,
        ClosingSpeed = 2,
        ManualRecord = 255
    }

    public enum SaveToFlashOption : byte
    {
        Everything,
        General,
        Factory
    }

    public enum SealScanBaseStatus
    {
        OutOfBase,
        Base0,
        Base1
    }

    public enum SensorPodFrequency : byte
    {
        OSR_50HZ,
        OSR_125HZ,
        OSR_250HZ,
        OSR_500HZ,
        OSR_1000HZ,
        OSR_2000HZ,
        OSR_4000HZ,
        OSR_8000HZ,
        OSR_16000HZ
    }

    /// <summary>
    /// Declaration order differs from the numbers: Audit 1, AuditPlus 2, Basic 3.
    /// </summary>
    public enum SoftwareType
    {
        ViewMode = 0,
        Basic = 3,
        Audit = 1,
        AuditPlus = 2
    }

    public enum SpeedPodOperationModes : byte
    {
        EZMode,
        GoNoGoMode,
        TrueValueMode
    }

    public enum SpeedUnitsOfMeasurement
    {
        millimetersPerSecond_SpeedUnit,
        metersPerSecond_SpeedUnit,
        feetPerSecond_SpeedUnit,
        degreesPerSecond_SpeedUnit
    }

    public enum StrikerPodOperationModes : byte
    {
        EZMode,
        GoNoGoMode,
        TrueValueMode
    }

    public enum StrikerPodPowerMode
    {
        Adaptive,
        Performance
    }

    public enum StrikerPodTransmissionFrequency
    {
        _5Hz,
        _25Hz,
        _50Hz,
        _100Hz,
        _200Hz,
        _300Hz
    }

    /// <summary>
    /// Value 4 is unused. Default (6) sits above All (5), so a numeric comparison against a level
    /// puts Default beyond All.
    /// </summary>
    public enum SupportLogLevel
    {
        None = 0,
        Error = 1,
        Warning = 2,
        Info = 3,
        All = 5,
        Default = 6
    }

    public enum SurfaceType : byte
    {
        Standard,
        MultiSurface,
        Translucent
    }

    public enum TEDSFormat
    {
        NotAvailable,
        IEEE,
        EZOneDSensor,
        EZThreeDSensorType1,
        EZThreeDSensorType2,
        Unknown,
        EZTwoDSensorType1
    }

    public enum TEDSSensorType
    {
        Unknown,
        OneD,
        ThreeDType1,
        ThreeDType2
    }

    public enum TemperatureUnitsOfMeasurement
    {
        kelvin_TemperatureUnits,
        celcius_TemperatureUnits,
        fahrenheit_TemperatureUnits
    }

    /// <summary>
    /// Values are implicit. The extra *_PresureUnits members (22 to 25) are separate numbers from
    /// the mbar/pascal/mmHG/mmWater members with the same meaning, so both sets must be handled.
    /// </summary>
    public enum UnitsOfMeasurement_Legacy
    {
        millimetersPerSecond_SpeedUnit,
        metersPerSecond_SpeedUnit,
        feetPerSecond_SpeedUnit,
        degrees_AngularUnits,
        mbar_PressureUnits,
        pascal_PressureUnits,
        mmHG_PressureUnits,
        mmWater_PressureUnits,
        psi_PressureUnits,
        joules_EnergyUnits,
        newtons_ForceUnits,
        lbs_ForceUnits,
        killogram_ForceUnits,
        degreesPerSecond_SpeedUnit,
        millidegreesPerSecond_SpeedUnit,
        milliGs_AccelerationUnit,
        Gs_AccelerationUnit,
        millimeter_displacementUnit,
        meter_displacementUnit,
        inch_displacementUnit,
        milliVolts_electricityUnit,
        volts_electricityUnit,
        mbar_PresureUnits,
        mmHG_PresureUnits,
        mmWater_PresureUnits,
        pascal_PresureUnits
    }

    public enum Verdict
    {
        None,
        Failed,
        Passed
    }

    public enum VerificationInterval : byte
    {
        MONTHS_3,
        MONTHS_6,
        MONTHS_12
    }

    /// <summary>
    /// Underscores let names start with the rate, for example _25DPS.
    /// </summary>
    public enum VerificationTest : byte
    {
        Static,
        _6DPS,
        _25DPS,
        _50DPS,
        _100DPS,
        _190DPS,
        _390DPS
    }

    /// <summary>
    /// Stored as a byte. Invalid is 0, so a zeroed status reads as Invalid.
    /// </summary>
    public enum VerificationTestStatus : byte
    {
        Invalid,
        ReadyToStart,
        TestInProgress,
        RunComplete,
        TestComplete,
        TestStopped,
        GoHome
    }

    public enum WarningDialogResult
    {
        None,
        Activate,
        Copy,
        Cancel
    }

    public enum WifiHubMode
    {
        Station,
        AccessPoint
    }
}
