// ReSharper disable InconsistentNaming
using System;

namespace CalvoMex.EZAnything.Data
{
    /// <summary>
    /// The underscores are needed because C# identifiers cannot begin with a digit. Values follow
    /// declaration order, so _2G is 0 and _16G is 3.
    /// </summary>
    public enum AccelerationRanges
    {
        _2G,
        _4G,
        _8G,
        _16G
    }

    /// <summary>
    /// Values 0 to 2 follow declaration order and do not match the same names in
    /// UnitsOfMeasurement_Legacy, where milliGs_AccelerationUnit is 15.
    /// </summary>
    public enum AccelerationUnitsOfMeasurement
    {
        milliGs_AccelerationUnit,
        Gs_AccelerationUnit,
        M2PerS_AccelerationUnit
    }

    /// <summary>
    /// Values 0 to 7 in declaration order. ToString gives the lower-case names as written, so
    /// AisCommand.drfail prints drfail.
    /// </summary>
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
    /// Byte-backed like several enums here, so every value fits in one byte (0 to 255). A cast from
    /// byte gives None for 0, FiftyPercent for 1 and HundredPercent for 2; any other byte becomes
    /// an unnamed value.
    /// </summary>
    public enum Averaging : byte
    {
        None,
        FiftyPercent,
        HundredPercent
    }

    /// <summary>
    /// Ok, NoScanners and Error take 0 to 2, and the added names continue from 3 to 8. Success is
    /// another name for Ok (0), so a test against either name matches the same value.
    /// </summary>
    public enum BarcodeScannerResult
    {
        Ok,
        NoScanners,
        Error,
        // Names the callers use; one for the same thing as an existing member takes its value.
        Cancelled = 3,
        ConnectFailed = 4,
        Failed = 5,
        Found = 6,
        NotFound = 7,
        Unknown = 8,
        Success = Ok
    }

    /// <summary>
    /// _1HZ is 0, _5HZ is 1 and _20HZ is 2. The stored number is the position in the list, not the
    /// frequency.
    /// </summary>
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

    /// <summary>
    /// Seven rates at values 0 to 6. The stored number is the position in this list, so
    /// TRANS_FREQ_50_HZ is 3.
    /// </summary>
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

    /// <summary>
    /// Invalid is 0, so a zeroed or default status reads as Invalid rather than as any test state.
    /// </summary>
    public enum CalibrationTestStatus : byte
    {
        Invalid,
        TestInProgress,
        TestComplete,
        TestStopped,
        TestIncomplete
    }

    /// <summary>
    /// None is 0, so a default value carries no door status. Closed is 1 and Open is 2.
    /// </summary>
    public enum CalibratorDoorStatus : byte
    {
        None,
        Closed,
        Open
    }

    /// <summary>
    /// Disabled is 0, so default(CanBusTermination) is Disabled.
    /// </summary>
    public enum CanBusTermination
    {
        Disabled,
        Enabled
    }

    /// <summary>
    /// Eight bit rates at indices 0 to 7, so _125Kbps is 3 and _1Mbps is 7.
    /// </summary>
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

    /// <summary>
    /// Max is 7, the value right after _200Hz at 6.
    /// </summary>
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

    /// <summary>
    /// ForceUnit, SpeedUnit and PressureUnit take 0 to 2, and Energy, Position and Time take 3 to
    /// 5. Force and Speed are further names for 0 and 1.
    /// </summary>
    public enum ChangeDeviceUnits
    {
        ForceUnit,
        SpeedUnit,
        PressureUnit,
        // Names the callers use; one for the same thing as an existing member takes its value.
        Energy = 3,
        Position = 4,
        Time = 5,
        Force = ForceUnit,
        Speed = SpeedUnit
    }

    public enum ChannelReferenceVoltage : byte
    {
        REF_5V,
        REF_10V,
        REF_20V,
        REF_30V
    }

    /// <summary>
    /// Authenticating is 0, so default(ConnectionStatuses) is Authenticating, not Uninitialized
    /// (7). NotConnected shares 4 with Disconnected.
    /// </summary>
    public enum ConnectionStatuses
    {
        Authenticating,
        Connecting,
        Connected,
        Disconnecting,
        Disconnected,
        // Names the callers use; one for the same thing as an existing member takes its value.
        FetchingCalibration = 5,
        Searching = 6,
        Uninitialized = 7,
        NotConnected = Disconnected
    }

    /// <summary>
    /// Unknown is -1, so default(ConnectionType) is Bluetooth (0) rather than Unknown. COM shares 2
    /// with ComPort. These are plain indices, unlike the bit values in ConnectionTypes.
    /// </summary>
    public enum ConnectionType
    {
        Unknown = -1,
        Bluetooth = 0,
        Wifi = 1,
        ComPort = 2,
        Simulated = 3,
        // Names the callers use; one for the same thing as an existing member takes its value.
        COM = ComPort
    }

    /// <summary>
    /// Bit flags: Bluetooth 1, Wifi 2, ComPort 4, Simulated 8. Wireless is 1|2 = 3, Wired equals
    /// ComPort (4), and Real is 3|4 = 7, which leaves out Simulated. For ConnectionType values 0 to
    /// 3, 1 &lt;&lt; value gives the matching bit here; for example, Wifi (1) gives 2.
    /// </summary>
    [Flags]
    public enum ConnectionTypes
    {
        None = 0,
        Bluetooth = 1,
        Wifi = 2,
        ComPort = 4,
        Simulated = 8,
        Wireless = Bluetooth | Wifi,
        Wired = ComPort,
        Real = Wireless | Wired,
        // Names the callers use; one for the same thing as an existing member takes its value.
        Serial = ComPort,
        WIFI = Wifi,
        /// <summary>
        /// -1 in two's complement has every bit set, so All.HasFlag of any member is true and All
        /// includes Simulated.
        /// </summary>
        All = -1
    }

    /// <summary>
    /// The sixteen base curves take 0 to 15 in declaration order, and the added names start at 16.
    /// The respelled names reuse the base values: PRESSURE is 0, XAccel is 6 and ZGyro is 5.
    /// </summary>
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
        SensorPodChannel4,
        // Names the callers use; one for the same thing as an existing member takes its value.
        AccelRawX = 16,
        AccelRawY = 17,
        AccelRawZ = 18,
        EZPulseForceMagnitude = 19,
        EZPulseForceX = 20,
        EZPulseForceY = 21,
        EZPulseForceZ = 22,
        FeedForwardTorque = 23,
        FeedForwardVelocity = 24,
        ForceRawX = 25,
        ForceRawY = 26,
        ForceRawZ = 27,
        GyroRawX = 28,
        GyroRawY = 29,
        GyroRawZ = 30,
        PID1Position = 31,
        PID1PositionError = 32,
        PID1Torque = 33,
        PID1Velocity = 34,
        PinchRawX = 35,
        PinchRawY = 36,
        PinchRawZ = 37,
        Speed = 38,
        /// <summary>
        /// Pressure, EZPressure, EzPressure and PRESSURE all share 0. When a value has several
        /// names, Enum.ToString may return any of them, so compare values rather than printed
        /// names.
        /// </summary>
        EZPressure = Pressure,
        EzPressure = Pressure,
        FORCE = Force,
        GYRO = Gyro,
        PRESSURE = Pressure,
        Energy = 39,
        PinchForce = 40,
        PinchForceMagnitude = 41,
        PinchHallForce = 42,
        XAccel = AccelX,
        YAccel = AccelY,
        ZAccel = AccelZ,
        XGyro = GyroX,
        YGyro = GyroY,
        ZGyro = GyroZ
    }

    /// <summary>
    /// The base list ends with LatchDetect at 8, and the added names run from 9 to 79.
    /// Near-duplicates such as AVERAGE 9, Average 14 and Avg 15, or PEAK 43 and Peak 45, are
    /// distinct values and do not compare equal.
    /// </summary>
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
        LatchDetect,
        // Names the callers use; one for the same thing as an existing member takes its value.
        AVERAGE = 9,
        Active = 10,
        Advanced = 11,
        Auto = 12,
        AutoDataSession = 13,
        Average = 14,
        Avg = 15,
        ChangeRequest = 16,
        Clockmode = 17,
        Continuous = 18,
        Debug = 19,
        Disable = 20,
        Download = 21,
        Dynamo = 22,
        EZGyro = 23,
        Elastic = 24,
        Enable = 25,
        Energy2 = 26,
        EnergyCombined = 27,
        FirstPeak = 28,
        Five = 29,
        ForceTime = 30,
        ForceToEnergy = 31,
        Four = 32,
        GUST = 33,
        Inclinometer = 34,
        KineticEnergy = 35,
        LegacyFeed = 36,
        LegacySpeed = 37,
        LegacyThickness = 38,
        ManualEnergy = 39,
        Normal = 40,
        One = 41,
        OpenStop = 42,
        PEAK = 43,
        PEAK_AVERAGE = 44,
        Peak = 45,
        PerformancePulse = 46,
        PinchTool = 47,
        PositionOnly = 48,
        PositionTime = 49,
        PressureContinuous = 50,
        Pulse = 51,
        Range = 52,
        Ready = 53,
        Real1 = 54,
        Real2 = 55,
        Real3 = 56,
        Rebounder = 57,
        Reference = 58,
        Reviewing = 59,
        SPC_Live = 60,
        SPIN_DOWN = 61,
        SPIN_UP = 62,
        SingleMeasurement = 63,
        Six = 64,
        SpeedToEnergy = 65,
        SpinUp = 66,
        Standalone = 67,
        Standard = 68,
        Start = 69,
        StaticManualCapture = 70,
        Stop = 71,
        Ten = 72,
        Three = 73,
        Time = 74,
        Two = 75,
        Unlatch = 76,
        /// <summary>
        /// MultiMode and Multimode share 6 with Multi.
        /// </summary>
        MultiMode = Multi,
        Multimode = Multi,
        EnergyProfile = 77,
        Measure = 78,
        Measurement = 79
    }

    /// <summary>
    /// Ready is 2 and DeviceReady shares that value. BaseReady (3) and NotProgrammed (4) are
    /// separate states.
    /// </summary>
    public enum DeviceReadyStatus
    {
        NotReady,
        InProgress,
        Ready,
        // Names the callers use; one for the same thing as an existing member takes its value.
        BaseReady = 3,
        DeviceReady = Ready,
        NotProgrammed = 4
    }

    /// <summary>
    /// Values start at 2 and no member has 0 or 1, so default(DeviceSettingBits) has no name.
    /// </summary>
    public enum DeviceSettingBits
    {
        BluetoothConnected = 2,
        PhysQuan1 = 3,
        PhysQuan2 = 4,
        Unit1 = 5,
        Unit2 = 6
    }

    /// <summary>
    /// NotEzDevice is 0, so a default DeviceType reads as not an EZ device. The base types run to
    /// Slam3 at 31 and the added names start at 32. FORCE (72) and Force (73) differ, and EZNextGen
    /// and NextGen both equal Force, 73.
    /// </summary>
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
        Slam3,
        // Names the callers use; one for the same thing as an existing member takes its value.
        AllCal = 32,
        AllEnergyDevices = 33,
        Angle = 34,
        AuditPinch = 35,
        AuditSpeed = 36,
        Blackbird = 37,
        Caliper = 38,
        DigitalGage = 39,
        ENCODER = 40,
        ENRG_DECAY = 41,
        EOLForceDevice = 42,
        EOLPressureDevice = 43,
        EZ = 44,
        EZAD = 45,
        EZF = 46,
        EZForce = 47,
        EZGyro = 48,
        EZIM = 49,
        EZIS = 50,
        EZL = 51,
        EZMeasure = 52,
        EZMulti = 53,
        EZPeak = 54,
        EZSeries = 55,
        EZSpeedBluetooth = 56,
        EZSpeedLegacy = 57,
        EZStakeIND = 58,
        EZStakeMagLite = 59,
        EZTorque = 60,
        EZTorqueControl = 61,
        EZTorqueLite = 62,
        EZV = 63,
        EZ_BeamArray = 64,
        EZeLoader = 65,
        EasyForceII = 66,
        Energy2 = 67,
        Ez23 = 68,
        Ez27 = 69,
        EzAccess = 70,
        EzAdvanced = 71,
        FORCE = 72,
        Force = 73,
        GEMINIGraphing = 74,
        GEMINIReadings = 75,
        HPEZPressure = 76,
        Height = 77,
        IR = 78,
        KineticAndEnergy = 79,
        KineticMeasurement = 80,
        Laser = 81,
        LegacyPressure = 82,
        LegacySpeed = 83,
        LegacyThickness = 84,
        Load = 85,
        Measurement = 86,
        NEXTGEN_ACCELEROMETER = 87,
        NEXTGEN_INCLINOMETER = 88,
        NextGenDoor = 89,
        NextGenGyro = 90,
        PinchForceGage = 91,
        PulseMeterNG100 = 92,
        Radar = 93,
        SE = 94,
        SPEED_RADIAL = 95,
        SPINDLE = 96,
        SpeedAndFeed = 97,
        SpeedGage = 98,
        StrainGauge = 99,
        ThirdGen = 100,
        TorqueAngle = 101,
        TorqueSpeed = 102,
        TouchScreenPadBluetooth = 103,
        Unknown = 104,
        X300 = 105,
        distance = 106,
        forcegyro = 107,
        pantilt = 108,
        EZNextGen = Force,
        NextGen = Force,
        EZRemote = 109,
        EnergyReceiver = 110,
        SpeedGap = 111,
    }

    /// <summary>
    /// millimeter is 0, meter 1 and inch 2. The same three units are 17 to 19 in
    /// UnitsOfMeasurement_Legacy, so a numeric cast between the two enums changes the unit.
    /// </summary>
    public enum DisplacementUnitsOfMeasurement
    {
        millimeter_DisplacementUnit,
        meter_displacementUnit,
        inch_displacementUnit
    }

    /// <summary>
    /// Undefined is 0, so a default action is neither opening nor closing.
    /// </summary>
    public enum DoorAction : byte
    {
        Undefined,
        Opening,
        Closing
    }

    /// <summary>
    /// Trunk through Hood are single bits from 1 to 32, so several doors combine with |; for
    /// example, LeftFront | RightFront is 20. None is 0. The members from 64 to 85 are numbered in
    /// sequence, not as single bits. The spelled variants from BACK_LEFT to Tr reuse the six bit
    /// values.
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
        None = 0,
        // Names the callers use; one for the same thing as an existing member takes its value.
        A = 64,
        ADC = 65,
        BLR = 66,
        BackDriver = 67,
        CC = 68,
        DrivetrainChangeTest = 69,
        Invalid = 70,
        LB = 71,
        LeftFrontWindow = 72,
        LeftRearWindow = 73,
        Mocket = 74,
        NA = 75,
        RB = 76,
        Rear = 77,
        RightFrontWindow = 78,
        RightRearWindow = 79,
        TN = 80,
        Undefined = 81,
        BACK_LEFT = LeftRear,
        BACK_RIGHT = RightRear,
        FRONT_HOOD = Hood,
        FRONT_LEFT = LeftFront,
        FRONT_RIGHT = RightFront,
        HOOD = Hood,
        LEFT_FRONT = LeftFront,
        LEFT_REAR = LeftRear,
        LF = LeftFront,
        LeftFrontDoor = LeftFront,
        LeftRearDoor = LeftRear,
        Left_Front = LeftFront,
        Left_Rear = LeftRear,
        Lf = LeftFront,
        Lr = LeftRear,
        NONE = None,
        REAR_TRUNK = Trunk,
        RF = RightFront,
        RIGHT_FRONT = RightFront,
        RIGHT_REAR = RightRear,
        Rf = RightFront,
        RightFrontDoor = RightFront,
        RightRearDoor = RightRear,
        Right_Front = RightFront,
        Right_Rear = RightRear,
        Rr = RightRear,
        TRUNK = Trunk,
        Tr = Trunk,
        A1_DriverCorner = 82,
        BackDoor = 83,
        FrontDoor = 84
    }

    public enum DoorMode
    {
        Energy,
        LinearSpeed,
        AngularSpeed,
        Force
    }

    /// <summary>
    /// The numbers run opposite to declaration order: LeftFront is 4 down to Trunk at 0, and
    /// Unknown is -1. So default(DoorReturnLocation) is Trunk, not Unknown. These numbers differ
    /// from DoorLocation, where Trunk is 1 and LeftFront is 16.
    /// </summary>
    public enum DoorReturnLocation
    {
        LeftFront = 4,
        LeftRear = 3,
        RightFront = 2,
        RightRear = 1,
        Trunk = 0,
        Unknown = -1,
        // Names the callers use; one for the same thing as an existing member takes its value.
        LeftFrontDoor = LeftFront,
        LeftRearDoor = LeftRear,
        RightFrontDoor = RightFront,
        RightRearDoor = RightRear,
        TRUNK = Trunk,
        BACK_LEFT = LeftRear,
        BACK_RIGHT = RightRear,
        FRONT_LEFT = LeftFront,
        FRONT_RIGHT = RightFront
    }

    public enum DownloadType
    {
        Normal,
        ManualInput
    }

    /// <summary>
    /// FirstUnit to SixthUnit take 0 to 5, and the named units start at 6. None of them share a
    /// value, so Metric (23) and METERIC (19) are different.
    /// </summary>
    public enum EZUnits
    {
        FirstUnit,
        SecondUnit,
        ThirdUnit,
        FourthUnit,
        FifthUnit,
        SixthUnit,
        // Names the callers use; one for the same thing as an existing member takes its value.
        Acceleration_Due_To_Gravity = 6,
        Degree = 7,
        EnglishMetric = 8,
        EnglishTraditional = 9,
        Feet = 10,
        Feet_Per_Second = 11,
        Feet_Per_Square_Second = 12,
        IMPERIAL = 13,
        InHg = 14,
        Inch = 15,
        InchesPerMinute = 16,
        InchesPerSecond = 17,
        Kilogram = 18,
        METERIC = 19,
        Meter = 20,
        Meters_Per_Second = 21,
        Meters_Per_Square_Second = 22,
        Metric = 23,
        MetricEnglish = 24,
        MetricTraditional = 25,
        MicronsPerSecond = 26,
        Miles_Per_Hour = 27,
        MillimetersPerHour = 28,
        MillimetersPerMinute = 29,
        MillimetersPerSecond = 30,
        Newton = 31,
        Pound = 32,
        Psia = 33,
        SPEED = 34,
        Standard = 35,
        TraditionalEnglish = 36,
        TraditionalMetric = 37,
        WATERMM = 38,
        angle = 39,
        angleSec = 40,
        cm = 41,
        degrees = 42,
        m = 43,
        mm = 44
    }

    public enum ElectricityUnitsOfMeasurement
    {
        milliVolts_electricityUnit,
        volts_electricityUnit
    }

    /// <summary>
    /// EZMode is 0, GoNoGoMode 1 and TrueValueMode 2, the same numbers as in OperationMode.
    /// </summary>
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

    /// <summary>
    /// Incomplete is 0, so a default evaluation reads as Incomplete.
    /// </summary>
    public enum Evaluation
    {
        Incomplete,
        Continue,
        Complete
    }

    /// <summary>
    /// Values follow declaration order, so frequency order is not kept: OSR_125HZ is 4, above
    /// OSR_2000HZ at 3.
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

    /// <summary>
    /// Highest is 0, so default(ForceMetric) is Highest.
    /// </summary>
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
    /// The numbers match OperationMode: EZMode 0, TrueValueMode 2 and LiveMode 3. Value 1,
    /// GoNoGoMode there, has no name here.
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

    /// <summary>
    /// Seven rates at indices 0 to 6, so ODR_100HZ is 2 and ODR_1600HZ is 6.
    /// </summary>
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

    /// <summary>
    /// _125 is 0, _250 is 1 and _500 is 2. The number is an index, not the range.
    /// </summary>
    public enum GyroRanges
    {
        _125,
        _250,
        _500
    }

    /// <summary>
    /// Six rates at indices 0 to 5, from HIGH_FREQ_HZ_5 to HIGH_FREQ_HZ_200.
    /// </summary>
    public enum HighTransmissionFrequency
    {
        HIGH_FREQ_HZ_5,
        HIGH_FREQ_HZ_10,
        HIGH_FREQ_HZ_20,
        HIGH_FREQ_HZ_50,
        HIGH_FREQ_HZ_100,
        HIGH_FREQ_HZ_200
    }

    public enum IOExpanderVersion : byte
    {
        AUTODETECT,
        NEW,
        OLD
    }

    /// <summary>
    /// Uninitialized is 0, so a default reads as not initialized. Complete, Ready and Success are
    /// other names for Initialized (2), while Completed 5, OK 10, Ok 11, READY 13 and Successful 14
    /// are separate values.
    /// </summary>
    public enum InitializationStatus
    {
        Uninitialized,
        Initializing,
        Initialized,
        // Names the callers use; one for the same thing as an existing member takes its value.
        Available = 3,
        ColorCalibrationReady = 4,
        Completed = 5,
        Connected = 6,
        DevicesFound = 7,
        NotStarted = 8,
        Not_Initiated = 9,
        OK = 10,
        Ok = 11,
        Opened = 12,
        READY = 13,
        Successful = 14,
        Working = 15,
        Complete = Initialized,
        Ready = Initialized,
        Success = Initialized,
        None = 16
    }

    public enum JerkUnitsOfMeasurement
    {
        metersPerSecondCubed_JerkUnits
    }

    /// <summary>
    /// Latched is 1 and NotLatched is 2 here, but LatchDetect.LatchState has NotLatched at 1 and
    /// Latched at 2. Converting between them by number therefore swaps the two.
    /// </summary>
    public enum LatchStatus : byte
    {
        Undefined,
        Latched,
        NotLatched
    }

    /// <summary>
    /// The members are declared out of numeric order: None 0, Green 1, Yellow 2, Red 3, All 4. The
    /// upper-case names and Off share those values.
    /// </summary>
    public enum LedState
    {
        None = 0,
        Red = 3,
        Green = 1,
        Yellow = 2,
        All = 4,
        // Names the callers use; one for the same thing as an existing member takes its value.
        ALL = All,
        GREEN = Green,
        OFF = None,
        Off = None,
        RED = Red,
        YELLOW = Yellow
    }

    public enum LengthUnitsOfMeasurement
    {
        millimeter_LengthUnit,
        meter_LengthUnit,
        inch_LengthUnit
    }

    /// <summary>
    /// Indices 0 to 5, with LOW_FREQ_HZ_0P1 at 0 and LOW_FREQ_HZ_20 at 5.
    /// </summary>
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

    /// <summary>
    /// RecordingNotStarted is 0, so a default state reads as not started. DeviceDisconnected is the
    /// last value, 8.
    /// </summary>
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

    /// <summary>
    /// None is 0, then High 1, Medium 2 and Low 3, so the numeric order runs from High to Low.
    /// </summary>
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
    /// The base list runs from 0 to 19 (SpringPosition). The added names take 20 to 54, and no
    /// member has 37. The alias block maps spellings back to base values: EZSpeed, SPEED and Speed
    /// to LinearSpeed 0, EnergySpeed and AngularSpeed to ClosingSpeed 6, and PRESS to PeakPressure
    /// 3.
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
        SpringPosition,
        // Names the callers use; one for the same thing as an existing member takes its value.
        DURABILITY = 20,
        DecayAngle = 21,
        DecaySpeed = 22,
        Depth = 23,
        Depth_and_Time = 24,
        EZEnergyForce = 25,
        EZEnergyPerForce = 26,
        EZEnergyPerSpeed = 27,
        EZ_Gap = 28,
        EnergyAngle = 29,
        EnergyDensity = 30,
        EnergyForce = 31,
        EnergyMeas = 32,
        EnergyMeasure = 33,
        Energy_and_Time = 34,
        ForceCycle = 35,
        Force_and_Displacement = 36,
        IM = 38,
        IMPACT = 39,
        NextGen = 40,
        Position = 41,
        PowerBrake = 42,
        Pressure_and_Angle = 43,
        PushPrice = 44,
        RotationalSpeed = 45,
        SlideAlignmentSpeed = 46,
        SpeedCycle = 47,
        SpeedCycleGun = 48,
        SummaryEvent = 49,
        Torque = 50,
        UL1740 = 51,
        UL2589 = 52,
        UL648 = 53,
        Curve = 54,
        /// <summary>
        /// ClosingSpeed has five names, so ToString on it is not guaranteed to print ClosingSpeed.
        /// </summary>
        ANGLE = Angle,
        ENERGY = Energy,
        ENERGYSPEED = ClosingSpeed,
        EZEnergy = Energy,
        EZSpeed = LinearSpeed,
        EZ_Angle = Angle,
        EZ_Energy = Energy,
        EZ_Force = Force,
        EZ_Speed = LinearSpeed,
        EnergySpeed = ClosingSpeed,
        Energy_Speed = ClosingSpeed,
        EzEnergy = Energy,
        EzSpeed = LinearSpeed,
        FORCE = Force,
        KINETICENERGY = KineticEnergy,
        PRESS = PeakPressure,
        SPEED = LinearSpeed,
        Speed = LinearSpeed,
        TIME = TimeDifference,
        VACUUM = Vacuum,
        AngularSpeed = ClosingSpeed
    }

    /// <summary>
    /// uint-backed bit flags: Speed 1, Window 2, Plop 4. All three together make 7.
    /// </summary>
    [Flags]
    public enum NextGenAllowableModes : uint
    {
        None = 0,
        Speed = 1,
        Window = 2,
        Plop = 4
    }

    /// <summary>
    /// Numbering EZMode 0, GoNoGoMode 1, TrueValueMode 2, LiveMode 3. The pod-specific mode enums
    /// give their shared names the same numbers.
    /// </summary>
    public enum OperationMode : byte
    {
        EZMode,
        GoNoGoMode,
        TrueValueMode,
        LiveMode
    }

    /// <summary>
    /// Matches MeasurementType from 0 to 11, but HingetipX and HingetipY replace Hingetip, so the
    /// later numbers shift. Friction is 13 here and 12 there.
    /// </summary>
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
    /// The only member is Measurement at 1, so default(PressureMode), which is 0, has no name.
    /// </summary>
    public enum PressureMode : byte
    {
        Measurement = 1
    }

    /// <summary>
    /// EZMode is 0 and TrueValueMode is 2, matching OperationMode. Value 1 has no name.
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

    /// <summary>
    /// Indices 0 to 7 in list order, so SampleCount_250 is 0 and SampleCount_1000 is 3.
    /// </summary>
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
    /// Ok is 0 and the failures are negative (Fail -1, FatalError -2). So default(Result) is Ok,
    /// and a &lt; 0 test catches both failures. Success and Failure are other names for Ok and
    /// Fail.
    /// </summary>
    public enum Result
    {
        Fail = -1,
        Ok = 0,
        // Names the callers use; one for the same thing as an existing member takes its value.
        FatalError = -2,
        Success = Ok,
        Failure = Fail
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
    /// Byte values with a gap: Default 0, WindowPod 1, ClosingSpeed 2, and ManualRecord at 255, the
    /// largest byte value.
    /// </summary>
    public enum SaveMeasurementIdentifier : byte
    {
        Default = 0,
        WindowPod = 1,
        ClosingSpeed = 2,
        ManualRecord = 255
    }

    /// <summary>
    /// SaveAll is another name for Everything, 0, which is also the default.
    /// </summary>
    public enum SaveToFlashOption : byte
    {
        Everything,
        General,
        Factory,
        // Names the callers use; one for the same thing as an existing member takes its value.
        SaveAll = Everything
    }

    /// <summary>
    /// OutOfBase is 0, Base0 1, Base1 2 and Uninitialized 3, so the default is OutOfBase, not
    /// Uninitialized. The Primary names map to Base0 and the Secondary names to Base1.
    /// </summary>
    public enum SealScanBaseStatus
    {
        OutOfBase,
        Base0,
        Base1,
        // Names the callers use; one for the same thing as an existing member takes its value.
        Uninitialized = 3,
        AtPrimaryBase = Base0,
        AtSecondaryBase = Base1,
        NotAtBase = OutOfBase,
        NotOnBase = OutOfBase,
        PrimaryBase = Base0,
        SecondaryBase = Base1
    }

    /// <summary>
    /// Nine rates at indices 0 to 8, from OSR_50HZ to OSR_16000HZ. OSR_1000HZ is 4 here but 2 in
    /// ForceFrequency.
    /// </summary>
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
    /// Declared out of numeric order: ViewMode 0, Audit 1, AuditPlus 2, Basic 3.
    /// </summary>
    public enum SoftwareType
    {
        ViewMode = 0,
        Basic = 3,
        Audit = 1,
        AuditPlus = 2
    }

    /// <summary>
    /// Uses OperationMode's numbers for its three names: EZMode 0, GoNoGoMode 1, TrueValueMode 2.
    /// </summary>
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

    /// <summary>
    /// Same three names and numbers as SpeedPodOperationModes.
    /// </summary>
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

    /// <summary>
    /// Six rates at indices 0 to 5, from _5Hz to _300Hz.
    /// </summary>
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
    /// None 0 through Info 3 run in order, then All is 5 and Default is 6, with no member at 4. A
    /// numeric test such as level &gt;= Warning is therefore also true for All and Default.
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

    /// <summary>
    /// Unknown is 5, after EZThreeDSensorType2 at 4, and EZTwoDSensorType1 follows at 6.
    /// NotAvailable (0) is the default.
    /// </summary>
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

    /// <summary>
    /// Unknown is 0 here, unlike TEDSFormat where it is 5. OneD is 1, ThreeDType1 2 and ThreeDType2
    /// 3.
    /// </summary>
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
    /// The first 26 members take 0 to 25. Among them, the four Presure-spelled units at 22 to 25
    /// are separate values from the mbar, pascal, mmHG and mmWater units at 4 to 7. The added names
    /// take 26 to 99, and the alias block maps readable names back; for example, Psi equals
    /// psi_PressureUnits 8, and Millibar and mb equal 4.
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
        pascal_PresureUnits,
        // Names the callers use; one for the same thing as an existing member takes its value.
        Bar = 26,
        Calipers = 27,
        Centimeters_SEC = 28,
        Cm = 29,
        CraftsManshipUnit = 30,
        DegS = 31,
        DegreesAngular = 32,
        Dps = 33,
        English = 34,
        FPS = 35,
        Feet_SEC = 36,
        FootPound = 37,
        ForcePPPFeed = 38,
        ForcePPPThickness = 39,
        ForcePeak = 40,
        FtPerSecond = 41,
        GForce = 42,
        Gap_Inch = 43,
        H2O = 44,
        HPa = 45,
        InLbft = 46,
        Inches_SEC = 47,
        Joule = 48,
        JouleSquareSecondsPerKilogramSquareMeter = 49,
        KM_per_hr = 50,
        KPH = 51,
        KPa = 52,
        KgForce = 53,
        LB = 54,
        LbForce = 55,
        MDPS = 56,
        MG = 57,
        MMPerSecond = 58,
        MMpS2 = 59,
        MPH = 60,
        MPS = 61,
        MPerSecond = 62,
        MetersPerSecondSquared = 63,
        Miles_per_hr = 64,
        MilliGForce = 65,
        Millimeters_SEC = 66,
        Milliseconds = 67,
        Model_ES01 = 68,
        N = 69,
        Newtons0 = 70,
        Newtons1 = 71,
        NewtonsForce = 72,
        None = 73,
        Pascal = 74,
        PoundForce = 75,
        ThousthDps = 76,
        Torr = 77,
        VoltageOffset = 78,
        force_oz_4dig = 79,
        ft_s = 80,
        in_lb = 81,
        in_per_s = 82,
        kPa = 83,
        kgf = 84,
        knm_s = 85,
        lb = 86,
        mPERsec = 87,
        mVoltage = 88,
        m_per_s = 89,
        m_s = 90,
        mm_per_s = 91,
        mm_s = 92,
        pressure_maxG = 93,
        pressure_sq_inch = 94,
        velocity_ips_0dig = 95,
        velocity_ips_1dig = 96,
        Degrees = degrees_AngularUnits,
        DegreesPerSecond = degreesPerSecond_SpeedUnit,
        FeetPerSecond = feetPerSecond_SpeedUnit,
        Gs = Gs_AccelerationUnit,
        Joules = joules_EnergyUnits,
        Kilograms = killogram_ForceUnits,
        MetersPerSecond = metersPerSecond_SpeedUnit,
        MilliDegreesPerSecond = millidegreesPerSecond_SpeedUnit,
        MilliGs = milliGs_AccelerationUnit,
        Millibar = mbar_PressureUnits,
        Millimeters = millimeter_displacementUnit,
        MillimetersOfMercury = mmHG_PressureUnits,
        MillimetersOfWaterColumn = mmWater_PressureUnits,
        MillimetersPerSecond = millimetersPerSecond_SpeedUnit,
        Newtons = newtons_ForceUnits,
        Pascals = pascal_PressureUnits,
        Pounds = lbs_ForceUnits,
        Psi = psi_PressureUnits,
        Atm = 97,
        CM_SEC = 98,
        Metric = 99,
        mb = mbar_PressureUnits
    }

    /// <summary>
    /// None is 0, Failed 1 and Passed 2, so a default verdict is None.
    /// </summary>
    public enum Verdict
    {
        None,
        Failed,
        Passed
    }

    /// <summary>
    /// MONTHS_3 is 0, MONTHS_6 1 and MONTHS_12 2. The stored byte is an index, not a month count.
    /// </summary>
    public enum VerificationInterval : byte
    {
        MONTHS_3,
        MONTHS_6,
        MONTHS_12
    }

    /// <summary>
    /// Run types carried in ReceivedRunTypeEventArgs.RunType: Static is 0, then _6DPS 1 through
    /// _390DPS 6. The underscores are there because identifiers cannot start with a digit.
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
    /// Invalid is 0, and the states run up to GoHome at 6. Unlike CalibrationTestStatus,
    /// TestComplete is 4 here, not 2.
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

    /// <summary>
    /// None is 0, so a result that was never set reads as None.
    /// </summary>
    public enum WarningDialogResult
    {
        None,
        Activate,
        Copy,
        Cancel
    }

    /// <summary>
    /// Station is 0 and the default; AccessPoint is 1.
    /// </summary>
    public enum WifiHubMode
    {
        Station,
        AccessPoint
    }
}
