/*
 * Models a device's failed-allocation error whose detail depends on a version byte. Error holds
 * one Info: version byte 0 decodes as Size (a byte count), 1 as SettingControlled (a byte count
 * plus the identity of a dynamic setting), and any other version as Unsupported, which keeps the
 * raw bytes. Each decoded Info has a nested Payload struct that writes its fields in a fixed order
 * and parses them back in that same order, so both methods must change together. Error takes its
 * Version and its outgoing payload from Info, and CreateException wraps the error in the nested
 * Exception.
 */
using System;
using System.Collections.Generic;

using System.Linq;

using CalvoMex.EZAnything.Data.DynamicSettings;
using CalvoMex.EZAnything.Data.Errors.Interfaces;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;

using Version = CalvoMex.EZAnything.Data.Errors.Abstract.Error.Version;

namespace CalvoMex.EZAnything.Data.Errors.CommonErrors
{
    public abstract class FailedAllocation : Common.Error.Base<FailedAllocation.Exception, IPayload>
    {
        /// <summary>
        /// The private constructor means only types nested here can derive; Error is the concrete
        /// one.
        /// </summary>
        private FailedAllocation ( )
        { }

        public abstract class Info : IErrorInfo
        {
            #region delegated
            public abstract Version Version { get; }
            public abstract IPayload CreatePayload ( );
            #endregion

            /// <summary>
            /// The private constructor limits Info subclasses to the nested Size, SettingControlled
            /// and Unsupported.
            /// </summary>
            private Info ( )
            { }

            /// <summary>
            /// Unsupported does not override this, so an undecoded detail prints this generic
            /// phrase.
            /// </summary>
            public override string ToString ( )
            {
                return "required amount of contiguous memory";
            }

            /// <summary>
            /// Detail that carries only the number of bytes that could not be allocated.
            /// </summary>
            public sealed class Size : Info
            {
                #region data
                public uint Value { get; }
                #endregion

                public Size ( uint value )
                {
                    Value = value;
                }

                /// <summary>
                /// Unwraps the parsed wire value into a plain uint.
                /// </summary>
                public Size ( Payload payload ) : this ( ( uint ) payload.Value )
                { }

                /// <summary>
                /// Parses a Payload starting at offset 0 of the array, then copies its value
                /// through the Payload constructor.
                /// </summary>
                public Size ( byte [ ] payload ) : this ( Payloads.Interfaces.Payload.GetParsed<Payload> ( payload, 0 ) )
                { }

                #region interface methods

                /// <summary>
                /// ToPayload and FromPayload convert in both directions, so a Size survives a round
                /// trip through its Payload.
                /// </summary>
                public static Payload ToPayload ( Size self ) => new Payload ( self );

                public static Size FromPayload ( Payload payload ) => new Size ( payload );

                #endregion

                #region overridden methods

                public sealed override Version Version => Version.Initial;

                public sealed override IPayload CreatePayload ( )
                {
                    return new Payload ( this );
                }

                public override sealed string ToString ( )
                {
                    // For example, Value 4096 gives "4096b of contiguous memory", which
                    // Error.ToString prefixes with "failed to allocate".
                    return string.Format ( "{0}b of contiguous memory", Value );
                }
                #endregion

                #region nested payload
                /// <summary>
                /// Wire form of Size: a single UIntPayload.
                /// </summary>
                public struct Payload : ISizedPayload, IEquatable<Payload>
                {
                    #region data
                    public UIntPayload Value;
                    #endregion

                    public Payload ( Size size )
                    {
                        // Rejects a null Size before reading its Value.
                        Value = ( UIntPayload ) ( size ?? throw new ArgumentNullException ( "size" ) ).Value;
                    }

                    #region ISizedPayload methods

                    public IEnumerable<byte> GetPayloadBytes ( )
                    {
                        return Value.GetPayloadBytes ( );
                    }

                    /// <summary>
                    /// Parsing advances index past the bytes it consumes, so a caller can parse
                    /// further fields after it.
                    /// </summary>
                    public void ParsePayloadBytes ( byte [ ] payload, ref int index )
                    {
                        Value.ParsePayloadBytes ( payload, ref index );
                    }

                    /// <summary>
                    /// Takes index by value, so the caller's own index is left unchanged.
                    /// </summary>
                    public void ParsePayloadBytes ( byte [ ] payload, int index )
                    {
                        ParsePayloadBytes ( payload, ref index );
                    }

                    #endregion

                    #region overrides

                    public override string ToString ( )
                    {
                        return string.Format ( "{0}b", Value );
                    }

                    public override bool Equals ( object obj )
                    {
                        // Any object that is not a Payload, null included, compares unequal.
                        return ( obj is Payload asPayload ) ? Equals ( asPayload ) : false;
                    }

                    public bool Equals ( Payload other )
                    {
                        return ( Value.Equals ( other.Value ) );
                    }

                    public override int GetHashCode ( )
                    {
                        return -1628373540 + Value.GetHashCode ( );
                    }

                    public static bool operator ==( Payload left, Payload right )
                    {
                        return left.Equals ( right );
                    }

                    public static bool operator !=( Payload left, Payload right )
                    {
                        return !( left == right );
                    }
                    #endregion
                }
                #endregion
            }

            /// <summary>
            /// Detail for version 1: the byte count that failed, together with the key, data type
            /// and checksum of the dynamic setting that asked for it.
            /// </summary>
            public sealed class SettingControlled : Info
            {
                #region types
                /// <summary>
                /// Holds the requested size; two instances are equal exactly when their sizes
                /// match.
                /// </summary>
                public readonly struct AllocationInfo : IEquatable<AllocationInfo>
                {
                    #region data
                    public uint Size { get; }
                    #endregion

                    public AllocationInfo ( uint size )
                    {
                        Size = size;
                    }

                    public override string ToString ( )
                    {
                        return string.Format ( "{0}b", Size );
                    }

                    public override bool Equals ( object obj )
                    {
                        return ( obj is AllocationInfo asAllocation ) ? Equals ( asAllocation ) : false;
                    }

                    public bool Equals ( AllocationInfo other )
                    {
                        return ( Size == other.Size );
                    }

                    public override int GetHashCode ( )
                    {
                        return -1628373540 + Size.GetHashCode ( );
                    }

                    public static bool operator ==( AllocationInfo left, AllocationInfo right )
                    {
                        return left.Equals ( right );
                    }

                    public static bool operator !=( AllocationInfo left, AllocationInfo right )
                    {
                        return !( left == right );
                    }
                }

                /// <summary>
                /// Identifies a setting; equality requires key, data type and checksum all to
                /// match.
                /// </summary>
                public readonly struct SettingInfo : IEquatable<SettingInfo>
                {
                    #region data
                    public DynamicSettingInfo.Key Key { get; }
                    public Enums.DataType DataType { get; }
                    public DynamicSetting.Checksum Checksum { get; }
                    #endregion

                    public SettingInfo ( DynamicSettingInfo.Key key, Enums.DataType dataType, DynamicSetting.Checksum checksum )
                    {
                        Key = key;
                        DataType = dataType;
                        Checksum = checksum;
                    }

                    public override string ToString ( )
                    {
                        return string.Format ( "[{0}]: ({1}) #{2}", Key, DataType, Checksum );
                    }

                    public override bool Equals ( object obj )
                    {
                        return ( obj is SettingInfo asSetting ) ? Equals ( asSetting ) : false;
                    }

                    public bool Equals ( SettingInfo other )
                    {
                        return ( Key.Equals ( other.Key ) &&
                                 ( DataType == other.DataType ) &&
                                   Checksum.Equals ( other.Checksum ) );
                    }

                    public override int GetHashCode ( )
                    {
                        var hashCode = -1118465549;
                        // Folds each field into the running hash by multiplying and adding, so the
                        // field order affects the result.
                        hashCode = hashCode * -1521134295 + Key.GetHashCode ( );
                        hashCode = hashCode * -1521134295 + DataType.GetHashCode ( );
                        hashCode = hashCode * -1521134295 + Checksum.GetHashCode ( );
                        return hashCode;
                    }

                    public static bool operator ==( SettingInfo left, SettingInfo right )
                    {
                        return left.Equals ( right );
                    }

                    public static bool operator !=( SettingInfo left, SettingInfo right )
                    {
                        return !( left == right );
                    }
                }
                #endregion

                #region data
                public AllocationInfo Allocation { get; }
                public SettingInfo Setting { get; }
                #endregion

                public SettingControlled ( AllocationInfo allocation, SettingInfo setting )
                {
                    Allocation = allocation;
                    Setting = setting;
                }

                public SettingControlled ( Payload payload ) : this ( payload.Allocation, payload.Setting )
                { }

                public SettingControlled ( byte [ ] payload ) : this ( Payloads.Interfaces.Payload.GetParsed<Payload> ( payload, 0 ) )
                { }

                #region interface methods

                public static Payload ToPayload ( SettingControlled self ) => new Payload ( self );

                public static SettingControlled FromPayload ( Payload payload ) => new SettingControlled ( payload );

                #endregion

                #region overridden methods

                /// <summary>
                /// Version 1 matches the case that Error's byte-array constructor decodes into
                /// SettingControlled.
                /// </summary>
                public sealed override Version Version => new Version ( 1 );

                public override sealed IPayload CreatePayload ( )
                {
                    return new Payload ( this );
                }

                public override sealed string ToString ( )
                {
                    // Builds a single sentence from four parts: the size, then the setting's key,
                    // data type and checksum.
                    return string.Format ( "{0}b of contiguous memory for ", Allocation.Size ) +
                           string.Format ( "setting with unique key ({0}), ", Setting.Key ) +
                           string.Format ( "datatype ({0}), ", Setting.DataType ) +
                           string.Format ( "and checksum ({0})", Setting.Checksum );
                }
                #endregion

                #region nested payload
                /// <summary>
                /// Wire layout: AllocationSize, SettingKey, SettingDataType, SettingChecksum, in
                /// that order, each written and read by its own payload type.
                /// </summary>
                public struct Payload : ISizedPayload, IEquatable<Payload>
                {
                    #region data
                    public UIntPayload AllocationSize;

                    public UShortPayload SettingKey;
                    public SBytePayload SettingDataType;
                    public UIntPayload SettingChecksum;
                    #endregion

                    #region composed properties
                    /// <summary>
                    /// Converts between the wire field and AllocationInfo, so callers work with the
                    /// info structs rather than raw payloads.
                    /// </summary>
                    public AllocationInfo Allocation
                    {
                        get => new AllocationInfo ( ( uint ) AllocationSize );
                        set => AllocationSize = ( UIntPayload ) value.Size;
                    }

                    public SettingInfo Setting
                    {
                        // Rebuilds the key from a ushort, the data type from the signed byte value
                        // and the checksum from a uint.
                        get => new SettingInfo ( ( DynamicSettingInfo.Key ) ( ushort ) SettingKey,
                                                 ( Enums.DataType ) SettingDataType.Value,
                                                 ( DynamicSetting.Checksum ) ( uint ) SettingChecksum );
                        // Narrows each part to its wire width: the key to ushort, the data type to
                        // sbyte and the checksum to uint.
                        set => ( SettingKey, SettingDataType, SettingChecksum ) = ( ( UShortPayload ) ( ushort ) value.Key,
                                                                                    ( SBytePayload ) ( sbyte ) value.DataType,
                                                                                    ( UIntPayload ) ( uint ) value.Checksum );
                    }
                    #endregion

                    public Payload ( SettingControlled settingControlled )
                    {
                        if ( settingControlled == null )
                        {
                            throw new ArgumentNullException ( "settingControlled" );
                        }
                        // others set to default by design.
                        this = default ( Payload );
                        // The default assignment above lets these property setters run, because a
                        // struct constructor cannot call instance members until every field is
                        // definitely assigned; the two setters then fill all four fields.
                        Allocation = settingControlled.Allocation;
                        Setting = settingControlled.Setting;
                    }

                    #region ISizedPayload methods

                    public IEnumerable<byte> GetPayloadBytes ( )
                    {

                        // This concatenation order must match the parse order below, or fields
                        // would be read into the wrong slots.
                        return AllocationSize.GetPayloadBytes ( )
                                             .Concat ( SettingKey.GetPayloadBytes ( ) )
                                             .Concat ( SettingDataType.GetPayloadBytes ( ) )
                                             .Concat ( SettingChecksum.GetPayloadBytes ( ) );
                    }

                    public void ParsePayloadBytes ( byte [ ] payload, ref int index )
                    {
                        // Each call advances index by the bytes it reads, so the four fields are
                        // taken back to back from the array.
                        AllocationSize.ParsePayloadBytes ( payload, ref index );
                        SettingKey.ParsePayloadBytes ( payload, ref index );
                        SettingDataType.ParsePayloadBytes ( payload, ref index );
                        SettingChecksum.ParsePayloadBytes ( payload, ref index );
                    }

                    public void ParsePayloadBytes ( byte [ ] payload, int index )
                    {
                        ParsePayloadBytes ( payload, ref index );
                    }
                    #endregion

                    #region overrides

                    public override string ToString ( )
                    {
                        // Shows the raw wire fields, size first, then key, data type and checksum.
                        return string.Format ( "{0}b <== [{1}]: ({2}) #{3}", AllocationSize, SettingKey, SettingDataType, SettingChecksum );
                    }

                    public override bool Equals ( object obj )
                    {
                        return ( obj is Payload asPayload ) ? Equals ( asPayload ) : false;
                    }

                    public bool Equals ( Payload other )
                    {
                        return AllocationSize.Equals ( other.AllocationSize ) &&
                               SettingKey.Equals ( other.SettingKey ) &&
                               SettingDataType.Equals ( other.SettingDataType ) &&
                               SettingChecksum.Equals ( other.SettingChecksum );
                    }

                    public override int GetHashCode ( )
                    {
                        int hashCode = 1507155587;
                        hashCode = hashCode * -1521134295 + AllocationSize.GetHashCode ( );
                        hashCode = hashCode * -1521134295 + SettingKey.GetHashCode ( );
                        hashCode = hashCode * -1521134295 + SettingDataType.GetHashCode ( );
                        hashCode = hashCode * -1521134295 + SettingChecksum.GetHashCode ( );
                        return hashCode;
                    }

                    public static bool operator ==( Payload left, Payload right )
                    {
                        return left.Equals ( right );
                    }

                    public static bool operator !=( Payload left, Payload right )
                    {
                        return !( left == right );
                    }
                    #endregion
                }
                #endregion
            }

            /// <summary>
            /// Detail for any version this code cannot decode; it keeps the version and bytes so
            /// the error can still be re-emitted.
            /// </summary>
            public sealed class Unsupported : Info
            {
                #region data
                /// <summary>
                /// Reports the stored version instead of a fixed one, so the error keeps whatever
                /// version it arrived with.
                /// </summary>
                public override Version Version { get; }
                public byte [ ] Payload { get; }
                #endregion

                public Unsupported ( Version version, byte [ ] payload )
                {
                    Version = version;
                    Payload = payload;
                }

                public override sealed IPayload CreatePayload ( )
                {
                    // Wraps each stored byte as a BytePayload and builds a sequence payload from
                    // them, so the bytes go back out as they arrived.
                    return Enumerable.Select<byte, BytePayload> ( Payload, BytePayload.FromByte ).ToSequencePayload ( );
                }
            }
        }

        public class Exception : Abstract.Error.Common.Exception<Error>
        {
            /// <summary>
            /// Error's ToString supplies the "failed to allocate ..." phrase; the "regarding"
            /// clause with Source is added only when Source.Specifier.IsCommand is true, otherwise
            /// an empty string takes its place.
            /// </summary>
            public override string Message => string.Format ( "Device {0} {1}.", Error, Source.Specifier.IsCommand ? string.Format ( "regarding {0}", Source ) : "" );

            public Exception ( Error failedAllocation, IError error ) : base ( failedAllocation, error )
            { }
        }

        /// <summary>
        /// The concrete error; all behavior is delegated to its Info.
        /// </summary>
        public sealed class Error : FailedAllocation
        {
            #region data
            public sealed override Kind Kind => Kind.FailedAllocation;

            /// <summary>
            /// Taken from Info, so a decoded detail reports its own version and Unsupported reports
            /// the version it was given.
            /// </summary>
            public sealed override Version Version => Info.Version;

            public Info Info { get; }
            #endregion

            public Error ( Info info )
            {
                Info = info ?? throw new ArgumentNullException ( "info" );
            }

            /// <summary>
            /// Chooses the decoder from version.Byte: 0 gives Size, 1 gives SettingControlled, and
            /// any other value keeps the raw bytes in Unsupported rather than failing.
            /// </summary>
            public Error ( Version version, byte [ ] payload )
            {
                // A null array is rejected here, before any Info constructor sees it.
                if ( payload == null )
                {
                    throw new ArgumentNullException ( "payload" );
                }

                switch ( version.Byte )
                {
                    case 0:
                        Info = new Info.Size ( payload );
                        break;
                    case 1:
                        Info = new Info.SettingControlled ( payload );
                        break;
                    default:
                        Info = new Info.Unsupported ( version, payload );
                        break;
                }
            }

            /// <summary>
            /// Delegates to Info, so the emitted bytes follow the layout of whichever detail was
            /// decoded.
            /// </summary>
            public sealed override IPayload CreatePayload ( )
            {
                return Info.CreatePayload ( );
            }

            #region IError methods

            public sealed override Exception CreateException ( IError error )
            {
                return new Exception ( this, error );
            }
            #endregion

            public sealed override string ToString ( )
            {
                // For example, Size 4096 gives "failed to allocate 4096b of contiguous memory".
                return string.Format ( "failed to allocate {0}", Info );
            }
        }
    }
}
