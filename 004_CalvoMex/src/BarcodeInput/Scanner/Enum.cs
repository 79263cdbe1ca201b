/*
 * Maps the scanner service's integer codes to typed enums and back, and defines the enums that the
 * scanner classes send to and read from that service. GetFlags expands a combined flags value into
 * the individual members that CoreScannerComImpl sends as argument lists. ToEnum and ToValue
 * convert by boxing and unboxing, so they only work when the value's type matches the enum's
 * underlying type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalvoMex.BarcodeInput.Scanner
{

    internal static class EnumExtensions
    {
        /// <summary>
        /// Each public wrapper pairs int with an int-based enum, which is the only pairing the
        /// boxing conversion below accepts.
        /// </summary>
        public static ScannerCommand ToScannerCommandEnum(this int scannerCommandValue)
        {
            return scannerCommandValue.ToEnum<int, ScannerCommand>();
        }

        public static int ToValue(this ScannerCommand scannerCommand)
        {
            return scannerCommand.ToValue<ScannerCommand, int>();
        }

        public static ScannerStatus ToStatusEnum(this int statusValue)
        {
            return statusValue.ToEnum<int, ScannerStatus>();
        }

        public static int ToValue(this ScannerStatus status)
        {
            return status.ToValue<ScannerStatus, int>();
        }

        public static Application ToApplicationEnum(this int applicationValue)
        {
            return applicationValue.ToEnum<int, Application>();
        }

        public static int ToValue(this Application application)
        {
            return application.ToValue<Application, int>();
        }

        /// <summary>
        /// Enum.GetValues returns members in ascending order, so the flags come out sorted.
        /// Cast&lt;TEnum&gt; unboxes each member, so TEnum must be the enum's underlying type:
        /// short for ScannerTypes, int for ScannerEvents.
        /// </summary>
        public static IEnumerable<TEnum> GetFlags<TEnum>(this Enum value) where TEnum : struct, IComparable,
            IFormattable, IConvertible
        {
            return Enum.GetValues(value.GetType()).OfType<Enum>().Where(value.HasFlag).Cast<TEnum>();
        }

        private static TEnum ToEnum<TValue, TEnum>(this TValue value)
            where TValue : struct, IComparable, IFormattable, IConvertible, IComparable<TValue>, IEquatable<TValue>
            where TEnum : struct, IComparable, IFormattable, IConvertible
        {
            // Unboxing to a type other than the boxed one throws InvalidCastException. For
            // example, an int cannot become a short-based enum this way.
            return (TEnum)(object)value;
        }

        private static TValue ToValue<TEnum, TValue>(this TEnum enumValue)
            where TEnum : struct, IComparable, IFormattable, IConvertible
            where TValue : struct, IComparable, IFormattable, IConvertible, IComparable<TValue>, IEquatable<TValue>
        {
            return (TValue)(object)enumValue;
        }
    }

    /// <summary>
    /// The values are distinct bits, so members combine with |, as Manager does with Barcode |
    /// Other.
    /// </summary>
    public enum ScannerEvents
    {
        Barcode = 0x0001,
        Image = 0x0002,
        Video = 0x0004,
        Rmd = 0x0008,
        Pnp = 0x0010,
        Other = 0x0020
    }

    /// <summary>
    /// ScannerInfo fills this from the exact texts "Cordless Imager" and "Cordless Base"; any other
    /// text is rejected.
    /// </summary>
    public enum DeviceClass
    {
        CordlessImager,
        CordlessBase
    }

    internal enum Application
    {
        /// <summary>
        /// Its value 0 is passed as the application handle to Open, Close and the other service
        /// calls.
        /// </summary>
        Handle = 0
    }

    internal enum BarcodeDataType
    {
        Code39 = 0x0001,
        Codabar = 0x0002,
        Code128 = 0x0003,
        Discrete2Of5 = 0x0004,
        Iata = 0x0005,
        Interleaved2Of5 = 0x0006,
        Code93 = 0x0007,
        Upca = 0x0008,
        Upce0 = 0x0009,
        Ean8 = 0x000a,
        Ean13 = 0x000b,
        Code11 = 0x000c,
        Code49 = 0x000d,
        Msi = 0x000e,
        Ean128 = 0x000f,
        Upce1 = 0x0010,
        Pdf417 = 0x0011,

    }

    internal enum BarcodeEventType : short
    {
        ScannerDecodeGood = 0x01,
    }

    /// <summary>
    /// ToughBookManager casts the raw Open status into this enum to log it and to test for Success.
    /// </summary>
    public enum CoreScannerStatus : short
    {
        Success = 0,
        StatusLocked = 10,
        ErrorInvalidApphandle = 100,
        ErrorCommlibUnavailable = 101,
        ErrorNullBufferPointer = 102,
        ErrorInvalidBufferPointer = 103,
        ErrorIncorrectBufferSize = 104,
        ErrorDuplicateTypes = 105,
        ErrorIncorrectNumberOfTypes = 106,
        ErrorInvalidArg = 107,
        ErrorScannerid = 108,
        ErrorIncorrectNumberOfEvents = 109,
        ErrorDuplicateEventid = 110,
        ErrorInvalidEventid = 111,
        ErrorDeviceUnavailable = 112,
        ErrorInvalidOpcode = 113,
        ErrorInvalidType = 114,
        ErrorAsyncNotSupported = 115,
        ErrorOpcodeNotSupported = 116,
        ErrorOperationFailed = 117,
        ErrorRequestFailed = 118,
        ErrorOperationNotSupportedForAuxiliaryScanners = 119,
        ErrorDeviceBusy = 120,
    }
    /// <summary>
    /// Scanner types the service opens; each set flag is sent as one short entry.
    /// </summary>
    public enum ScannerTypes : short
    {
        /// <summary>
        /// CoreScannerComImpl and ToughBookManager both open the service with this single value.
        /// </summary>
        All = 1
    }

    /// <summary>
    /// Opcodes of the scanner service's ExecCommand.
    /// </summary>
    public enum ScannerCommand
    {
        /// <summary>
        /// These numbers are sent as the ExecCommand opcode through ToValue.
        /// </summary>
        RegisterEvents = 1001,
        UnregisterEvents = 1002,
        GetAllAttributes = 5000,
        GetAttribute = 5001
    }

    /// <summary>
    /// Status codes the scanner service returns; the numbers it shares with CoreScannerStatus are
    /// the same.
    /// </summary>
    public enum ScannerStatus
    {
        Success = 0,
        AlreadyOpened = 1,
        AlreadyClosed = 2,
        Closed = 3,
        Locked = 10,
        InvalidAppHandle = 100,
        CommLibUnavailable = 101,
        NullBufferPointer = 102,
        InvalidBufferPointer = 103,
        IncorrectBufferSize = 104,
        DuplicateTypes = 105,
        IncorrectNumberOfTypes = 106,
        InvalidArg = 107,
        InvalidScannerId = 108,
        IncorrectNumberOfEvents = 109,
        DuplicateClient = 110,
        InvalidEventId = 111,
        DeviceUnavailable = 112,
        InvalidOpcode = 113,
        InvalidType = 114,
        AsyncNotSupported = 115,
        OpcodeNotSupported = 116,
        OperationFailed = 117,
        RequestFailed = 118,
        NullPointer = 119,
        InvalidXml = 200,
        XmlInvalidArg = 201,
        XmlExceedBufferLength = 202,
        XmlWriteFail = 203,
        XmlInXmlLengthExceeded = 204,
        XmlElementCantRead = 205,
        XmlPropertyNotSet = 206,
        XmlReaderInputNotSet = 207,
        XmlWriterOutputNotSet = 208,
        XmlReaderNotCreated = 209,
        XmlWriterNotCreated = 210,
        XmlWriterProprtyNotSet = 211,
        FirmwareSwCampResident = 300,
        FirmwareReadFailedDatFile = 301,
        FirmwareInvalidDatFile = 302,
        FirmwareUpdateFailedInScanner = 303,
        FirmwareScannerDetached = 304,
        FirmwareUpdateInProgress = 305,
        FirmwareUpdateAborted = 306,
        FirmwareUpdateAlreadyAborted = 307
    }

    /// <summary>
    /// The name of the chosen member is written into each ZebraScannerLogging line.
    /// </summary>
    public enum ScannerLogType
    {
        Debug,
        Info,
        Warning,
        Error
    }
}
