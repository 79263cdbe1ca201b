using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CalvoMex.BarcodeInput.Scanner
{

    internal static class EnumExtensions
    {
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
        /// Returns every defined enum value whose bits are set in value; a zero-valued member is
        /// always included because HasFlag(0) is true.
        /// </summary>
        public static IEnumerable<TEnum> GetFlags<TEnum>(this Enum value) where TEnum : struct, IComparable,
            IFormattable, IConvertible
        {
            // Cast to TEnum needs the enum's underlying type to match TEnum, otherwise enumeration
            // throws InvalidCastException.
            return ((IEnumerable)Enum.GetValues(value.GetType())).OfType<Enum>().Where(value.HasFlag).Cast<TEnum>();
        }

        /// <summary>
        /// Unboxing cast: TValue must be the exact underlying type of TEnum or an
        /// InvalidCastException follows.
        /// </summary>
        private static TEnum ToEnum<TValue, TEnum>(this TValue value)
            where TValue : struct, IComparable, IFormattable, IConvertible, IComparable<TValue>, IEquatable<TValue>
            where TEnum : struct, IComparable, IFormattable, IConvertible
        {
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
    /// Bit flags, so values combine with bitwise or.
    /// </summary>
    public enum SCANNER_EVENTS
    {
        Barcode = 0x0001,
        Image = 0x0002,
        Video = 0x0004,
        Rmd = 0x0008,
        Pnp = 0x0010,
        Other = 0x0020
    }

    public enum DeviceClass
    {
        CordlessImager,
        CordlessBase
    }

    internal enum Application
    {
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
    /// Short-backed, so a raw int status is cast here directly.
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
}
