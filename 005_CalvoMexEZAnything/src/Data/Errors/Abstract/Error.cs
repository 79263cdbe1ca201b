/*
 * Defines the fixed-size error header carried at the front of error messages, which is a two-byte
 * source specifier, a one-byte error code and a one-byte version, together with the exceptions
 * that wrap an error. Each value type (Code, Source.Specifier, Version, Message.Header) has a
 * mutable Payload twin that writes and reads its bytes through BytePayload fields, and implicit
 * conversions move between the two forms. Message builds a Header.Payload from its IError, writes
 * those four bytes, then appends the base PayloadMessage data. Parsing runs the other way: it
 * checks for four bytes, reads the header from index 0 and hands the rest, from index 4, to
 * PayloadMessage.
 */
using CalvoMex.EZAnything.Data.Errors.Interfaces;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalvoMex.EZAnything.Data.Errors.Abstract
{
    /// <summary>
    /// Abstract container for the shared error building blocks; the nested types are what other
    /// code uses, and the protected constructor only allows derived error classes.
    /// </summary>
    public abstract class Error
    {
        /// <summary>
        /// One-byte error code: bit 7 marks a special code and the low seven bits hold the original
        /// number, so common and special codes with the same number differ only in that bit.
        /// </summary>
        public readonly struct Code :
            IEquatable<Code>
        {
            public const int SIZE_OF = 1;

            /// <summary>
            /// High bit mask (128); codes at or above it are special, and clearing it gives
            /// Original.
            /// </summary>
            public const byte FLAG_SPECIAL = 0b_1000_0000;

            /// <summary>
            /// Zero means success and one means an opaque error; both are reserved, so the
            /// factories refuse them.
            /// </summary>
            public const byte CODE_OK = 0;
            public const byte CODE_OPAQUE = 1;

            public static Code Ok => new Code(CODE_OK);
            public static Code Opaque => new Code(CODE_OPAQUE);

            public byte Byte { get; }
            /// <summary>
            /// Clears the special flag, e.g. Byte 133 (0x85) gives Original 5, while a common code
            /// 5 gives 5 too.
            /// </summary>
            public byte Original => (byte)(~FLAG_SPECIAL & Byte);
            public bool IsSpecial => 0 != (FLAG_SPECIAL & Byte);
            public bool IsCommon => !IsSpecial;
            /// <summary>
            /// Only byte 0 counts as OK; every other byte, opaque and special codes included, makes
            /// IsError true.
            /// </summary>
            public bool IsOk => Equals(Ok);
            public bool IsError => !(IsOk);
            public bool IsOpaque => Equals(Opaque);

            private Code(byte code)
            {
                Byte = code;
            }

            /// <summary>
            /// Accepts 2 through 127 only; 0 and 1 are taken by Ok and Opaque, and 128 and above
            /// would set the special flag.
            /// </summary>
            public static Code CreateCommon(byte code)
            {
                if (code >= FLAG_SPECIAL || code <= CODE_OPAQUE)
                    throw new ArgumentOutOfRangeException(nameof(code), code, $"Must be less than {FLAG_SPECIAL} and greater than {CODE_OPAQUE}.");
                return new Code(code);
            }

            /// <summary>
            /// Takes the same 2 to 127 range as CreateCommon and then sets the flag, so
            /// CreateSpecial(5) stores 133; special bytes therefore span 130 to 255, and 128 and
            /// 129 cannot come from either factory.
            /// </summary>
            public static Code CreateSpecial(byte code)
            {
                if (code >= FLAG_SPECIAL || code <= CODE_OPAQUE)
                    throw new ArgumentOutOfRangeException(nameof(code), code, $"Must be less than {FLAG_SPECIAL} and greater than {CODE_OPAQUE}.");
                return new Code((byte)(FLAG_SPECIAL | code));
            }

            public override string ToString()
            {
                // Always three decimal digits padded with zeros, e.g. 5 prints "005" and the
                // special 133 prints "133".
                return $"{Byte:D3}";
            }
            public override bool Equals(object obj)
            {
                return (obj is Code) && Equals((Code)obj);
            }
            public bool Equals(Code other)
            {
                return Byte == other.Byte;
            }
            public override int GetHashCode()
            {
                // Equal codes share a byte, so adding the byte to a fixed seed keeps the hash
                // consistent with Equals.
                var hashCode = 688289303;
                hashCode = hashCode + Byte.GetHashCode();
                return hashCode;
            }

            public static bool operator ==(Code left, Code right)
            {
                return left.Equals(right);
            }
            public static bool operator !=(Code left, Code right)
            {
                return !(left == right);
            }

            public static Payload ToPayload(Code self) => (Payload)self;
            public static Code FromPayload(Payload payload) => (Code)payload;

            /// <summary>
            /// Mutable serializable form of Code, one byte on the wire, written and read through
            /// its BytePayload field.
            /// </summary>
            public struct Payload :
                ISizedPayload,
                IEquatable<Payload>
            {
                public BytePayload Byte;

                /// <summary>
                /// The getter uses the private constructor with no range check, so any byte read or
                /// assigned here, 128 and 129 included, becomes a Code as it stands.
                /// </summary>
                public Code Value
                {
                    get => new Code(Byte);
                    set => Byte = value.Byte;
                }

                public IEnumerable<byte> GetPayloadBytes()
                {
                    return Byte.GetPayloadBytes();
                }

                /// <summary>
                /// Reads one byte at index and moves index past it, so callers can chain several
                /// payload reads over one buffer.
                /// </summary>
                public void ParsePayloadBytes(byte[] payload, ref int index)
                {
                    Byte.ParsePayloadBytes(payload, ref index);
                }

                /// <summary>
                /// Takes index by value, so the caller's own index is not advanced; use the ref
                /// overload when parsing fields in a row.
                /// </summary>
                public void ParsePayloadBytes(byte[] payload, int index)
                {
                    ParsePayloadBytes(payload, ref index);
                }

                public static implicit operator Payload(Code value)
                {
                    return new Payload
                    {
                        Value = value,
                    };
                }
                /// <summary>
                /// Wraps a raw byte with no validation, so it can hold codes the factories would
                /// reject.
                /// </summary>
                public static implicit operator Payload(byte code)
                {
                    return new Payload
                    {
                        Byte = code,
                    };
                }
                public static implicit operator Code(Payload payload)
                {
                    return payload.Value;
                }
                public static implicit operator byte(Payload payload)
                {
                    return payload.Byte;
                }

                public override string ToString() => Value.ToString();
                public override bool Equals(object obj)
                {
                    return (obj is Payload) && Equals((Payload)obj);
                }
                public bool Equals(Payload other)
                {
                    return Value.Equals(other.Value);
                }
                public override int GetHashCode()
                {
                    var hashCode = -1937169414;
                    hashCode = hashCode + Value.GetHashCode();
                    return hashCode;
                }

                public static bool operator ==(Payload left, Payload right)
                {
                    return left.Equals(right);
                }
                public static bool operator !=(Payload left, Payload right)
                {
                    return !(left == right);
                }
            }
        }

        /// <summary>
        /// Base for common errors, i.e. ones that carry an IErrorCommon besides the IError kept by
        /// the base exception.
        /// </summary>
        public abstract class Common : Error
        {
            public class Exception : Abstract.Error.Exception
            {
                public IErrorCommon Error { get; }
                /// <summary>
                /// Reads the source from the IError given to the base exception, not from the
                /// IErrorCommon stored here.
                /// </summary>
                public IErrorSource Source => base.Error.Kind.Source;
                public Exception(IErrorCommon common, IError error) : base(error)
                {
                    // A null common is rejected here, after the base constructor has already
                    // rejected a null error.
                    Error = common ?? throw new ArgumentNullException(nameof(common));
                }
            }

            public abstract class Exception<TErrorCommon> : Common.Exception
                where TErrorCommon : IErrorCommon
            {
                /// <summary>
                /// Typed view of the stored common error; the cast is sound because the constructor
                /// only accepts a TErrorCommon.
                /// </summary>
                public new TErrorCommon Error => (TErrorCommon)base.Error;
                public Exception(TErrorCommon common, IError error) : base(common, error)
                {
                }
            }
        }

        public abstract class Source
        {

            /// <summary>
            /// Two-byte identifier of where an error came from: the all-zero default means
            /// internal, and any other pair names a command.
            /// </summary>
            public readonly struct Specifier :
                IEquatable<Specifier>
            {
                public const int SIZE_OF = 2;

                /// <summary>
                /// The default struct has both bytes zero, so an uninitialized Specifier is
                /// internal.
                /// </summary>
                public static Specifier Internal => default;

                public byte First { get; }
                public byte Second { get; }

                public bool IsInternal => Equals(Internal);
                public bool IsCommand => !(IsInternal);

                private Specifier(byte first, byte second)
                {
                    First = first;
                    Second = second;
                }

                public void Deconstruct(out byte first, out byte second)
                {
                    first = First;
                    second = Second;
                }

                /// <summary>
                /// Rejects only the pair (0, 0), because that would be the internal specifier; any
                /// other pair, e.g. (0x00, 0x01), is a valid command.
                /// </summary>
                public static Specifier CreateCommand(byte first, byte second)
                {
                    var self = new Specifier(first, second);
                    if (!(self.IsCommand))
                        throw new ArgumentException("Not IsCommand.");
                    return self;
                }

                public override string ToString()
                {
                    // Prints both bytes as hex, e.g. "[0x01 0x2A]".
                    return $"[0x{First:X2} 0x{Second:X2}]";
                }
                public override bool Equals(object obj)
                {
                    return (obj is Specifier) && Equals((Specifier)obj);
                }
                public bool Equals(Specifier other)
                {
                    return First == other.First &&
                               Second == other.Second;
                }
                public override int GetHashCode()
                {
                    var hashCode = -963884304;
                    // Combines the two bytes in order, so (1, 2) and (2, 1) usually hash
                    // differently.
                    hashCode = hashCode * -1521134295 + First.GetHashCode();
                    hashCode = hashCode * -1521134295 + Second.GetHashCode();
                    return hashCode;
                }

                public static bool operator ==(Specifier left, Specifier right)
                {
                    return left.Equals(right);
                }
                public static bool operator !=(Specifier left, Specifier right)
                {
                    return !(left == right);
                }

                public static Payload ToPayload(Specifier self) => (Payload)self;
                public static Specifier FromPayload(Payload payload) => (Specifier)payload;

                /// <summary>
                /// Serializable form of Specifier, two bytes on the wire with First before Second.
                /// </summary>
                public struct Payload :
                    ISizedPayload,
                    IEquatable<Payload>
                {
                    public BytePayload First;
                    public BytePayload Second;

                    public Specifier Value
                    {
                        get => new Specifier(First, Second);
                        // Uses Specifier.Deconstruct to split the value, and each byte goes into
                        // its BytePayload field by implicit conversion.
                        set => (First, Second) = value;
                    }

                    public IEnumerable<byte> GetPayloadBytes()
                    {
                        // The write order, First then Second, must match the read order in
                        // ParsePayloadBytes for a round trip to work.
                        return Enumerable.Concat(First.GetPayloadBytes(), Second.GetPayloadBytes());
                    }

                    /// <summary>
                    /// Each field read advances index by one, so after the call index sits two
                    /// bytes further on.
                    /// </summary>
                    public void ParsePayloadBytes(byte[] payload, ref int index)
                    {
                        First.ParsePayloadBytes(payload, ref index);
                        Second.ParsePayloadBytes(payload, ref index);
                    }

                    public void ParsePayloadBytes(byte[] payload, int index)
                    {
                        ParsePayloadBytes(payload, ref index);
                    }

                    public static implicit operator Specifier(Payload payload)
                    {
                        return payload.Value;
                    }
                    public static implicit operator Payload(Specifier value)
                    {
                        return new Payload
                        {
                            Value = value,
                        };
                    }

                    public override string ToString() => Value.ToString();
                    public override bool Equals(object obj)
                    {
                        return (obj is Payload) && Equals((Payload)obj);
                    }
                    public bool Equals(Payload other)
                    {
                        return Value.Equals(other.Value);
                    }
                    public override int GetHashCode()
                    {
                        var hashCode = -1937169414;
                        hashCode = hashCode + Value.GetHashCode();
                        return hashCode;
                    }

                    public static bool operator ==(Payload left, Payload right)
                    {
                        return left.Equals(right);
                    }
                    public static bool operator !=(Payload left, Payload right)
                    {
                        return !(left == right);
                    }
                }
            }
        }

        /// <summary>
        /// One-byte version number compared by its numeric value; 0 is the initial version and 255
        /// the last one a byte can hold.
        /// </summary>
        public readonly struct Version :
            IEquatable<Version>,
            IComparable<Version>
        {
            public const int SIZE_OF = 1;

            public const byte VERSION_INIT = 0;
            /// <summary>
            /// byte.MaxValue, so no Version can compare greater than Apocalypse.
            /// </summary>
            public const byte VERSION_APOC = byte.MaxValue;

            public static Version Initial => new Version(VERSION_INIT);
            public static Version Apocalypse => new Version(VERSION_APOC);

            public byte Byte { get; }

            public bool IsInitial => Equals(Initial);
            public bool IsApocalypse => Equals(Apocalypse);

            /// <summary>
            /// Unlike Code, the constructor is public and checks nothing, so every byte from 0 to
            /// 255 is a valid version.
            /// </summary>
            public Version(byte version)
            {
                Byte = version;
            }

            public override string ToString()
            {
                // Plain decimal with a "V" prefix, e.g. byte 3 prints "V3".
                return $"V{Byte:D}";
            }
            public override bool Equals(object obj)
            {
                return (obj is Version) && Equals((Version)obj);
            }
            public bool Equals(Version other)
            {
                return Byte == other.Byte;
            }
            /// <summary>
            /// Numeric order of the byte, so Initial sorts first and Apocalypse sorts last.
            /// </summary>
            public int CompareTo(Version other)
            {
                return Byte.CompareTo(other.Byte);
            }
            public override int GetHashCode()
            {
                var hashCode = 688289303;
                hashCode = hashCode + Byte.GetHashCode();
                return hashCode;
            }

            public static bool operator ==(Version left, Version right)
            {
                return left.Equals(right);
            }
            public static bool operator !=(Version left, Version right)
            {
                return !(left == right);
            }

            public static Payload ToPayload(Version self) => (Payload)self;
            public static Version FromPayload(Payload payload) => (Version)payload;

            /// <summary>
            /// Serializable form of Version, one byte on the wire.
            /// </summary>
            public struct Payload :
                ISizedPayload,
                IEquatable<Payload>
            {
                public BytePayload Byte;

                public Version Value
                {
                    get => new Version(Byte);
                    set => Byte = value.Byte;
                }

                public IEnumerable<byte> GetPayloadBytes()
                {
                    return Byte.GetPayloadBytes();
                }

                public void ParsePayloadBytes(byte[] payload, ref int index)
                {
                    Byte.ParsePayloadBytes(payload, ref index);
                }

                public void ParsePayloadBytes(byte[] payload, int index)
                {
                    ParsePayloadBytes(payload, ref index);
                }

                public static implicit operator Payload(Version value)
                {
                    return new Payload
                    {
                        Value = value,
                    };
                }
                public static implicit operator Payload(byte version)
                {
                    return new Payload
                    {
                        Byte = version,
                    };
                }
                public static implicit operator Version(Payload payload)
                {
                    return payload.Value;
                }
                public static implicit operator byte(Payload payload)
                {
                    return payload.Byte;
                }

                public override string ToString() => Value.ToString();
                public override bool Equals(object obj)
                {
                    return (obj is Payload) && Equals((Payload)obj);
                }
                /// <summary>
                /// Compares the BytePayload fields directly, where the Code and Specifier payloads
                /// compare their converted values.
                /// </summary>
                public bool Equals(Payload other)
                {
                    return Byte.Equals(other.Byte);
                }
                public override int GetHashCode()
                {
                    var hashCode = 688289303;
                    hashCode = hashCode + Byte.GetHashCode();
                    return hashCode;
                }

                public static bool operator ==(Payload left, Payload right)
                {
                    return left.Equals(right);
                }
                public static bool operator !=(Payload left, Payload right)
                {
                    return !(left == right);
                }
            }
        }

        /// <summary>
        /// Base exception for this error model; it always carries a non-null IError, which the
        /// constructor enforces.
        /// </summary>
        public class Exception : System.Exception
        {
            public IError Error { get; }

            public Exception(IError error)
            {
                Error = error ?? throw new ArgumentNullException(nameof(error));
            }
        }

        public abstract class Exception<TError> : Error.Exception
            where TError : IError
        {
            /// <summary>
            /// Typed view of the stored error; the constructor only accepts a TError, so the cast
            /// holds.
            /// </summary>
            public new TError Error => (TError)base.Error;
            public Exception(TError error) : base(error)
            {
            }
        }

        /// <summary>
        /// Message whose data starts with the four-byte error header taken from its IError,
        /// followed by the payload that IError creates.
        /// </summary>
        public abstract class Message :
            PayloadMessage,
            IErrorMessage
        {
            public IError Error { get; }

            /// <summary>
            /// The null-conditional keeps the base argument from dereferencing a null error; the
            /// body then rejects null with ArgumentNullException.
            /// </summary>
            protected Message(IError error) : base(error?.CreatePayload())
            {
                Error = error ?? throw new ArgumentNullException(nameof(error));
            }

            /// <summary>
            /// Builds the header from the error's source specifier, code and version, using the
            /// implicit conversions into each field's payload type.
            /// </summary>
            public override IEnumerable<byte> GenerateMessageDataBytes()
            {
                var error = new Error.Message.Header.Payload
                {
                    Source = Error.Kind.Source.Specifier,
                    Error = Error.Kind.Code,
                    Version = Error.Version,
                };
                // The header bytes go first, so the data reads as source first, source second,
                // code, version, then the base payload bytes.
                return Enumerable.Concat(error.GetPayloadBytes(), base.GenerateMessageDataBytes());
            }

            /// <summary>
            /// Hides the base parser with a static that first takes the header off the front, for
            /// example data 0x01 0x02 0x85 0x03 followed by more bytes gives source [0x01 0x02],
            /// the special code 133 (original 5) and version V3, and the base parser receives
            /// everything from index 4.
            /// </summary>
            public new static (Header header, byte[] payload) ParseMessageDataBytes(byte[] dataBytes)
            {
                if (dataBytes == null)
                    throw new ArgumentNullException(nameof(dataBytes));
                var allLength = dataBytes.Length;
                // Four bytes, matching Header.SIZE_OF, which is the two specifier bytes plus one
                // code byte and one version byte.
                var headerLength = 4;
                if (allLength < headerLength)
                    throw new HeaderNotEnoughBytesException(dataBytes.Length, allLength, headerLength);
                // Parses a Header.Payload at offset 0, which converts implicitly to Header in the
                // returned tuple.
                var header = Payloads.Interfaces.Payload.GetParsed<Header.Payload>(dataBytes, 0);
                // The payload part starts after the four header bytes; handling of its own length
                // is left to PayloadMessage.
                var payload = PayloadMessage.ParseMessageDataBytes(dataBytes, 4);
                return (header, payload);
            }

            /// <summary>
            /// Non-throwing wrapper around ParseMessageDataBytes that catches only
            /// ParsePayloadMessageException, so a null array still throws ArgumentNullException.
            /// </summary>
            public static bool TryParseMessageDataBytes(byte[] dataBytes, out Header header, out byte[] payload)
            {
                try
                {
                    (header, payload) = ParseMessageDataBytes(dataBytes);
                    return true;
                }
                catch (ParsePayloadMessageException fail)
                {
                    // The failure is written to standard output before both out values are reset
                    // to default and false is returned.
                    Console.WriteLine("Parse Error: " + fail.Message);
                    header = default;
                    payload = default;
                    return false;
                }
            }

            /// <summary>
            /// Immutable decoded header, combining source specifier, error code and version.
            /// </summary>
            public readonly struct Header :
                IEquatable<Header>
            {
                /// <summary>
                /// Total header size on the wire: Specifier 2, Code 1, Version 1.
                /// </summary>
                public const int SIZE_OF = 4;

                public Error.Source.Specifier Source { get; }
                public Error.Code Error { get; }
                public Error.Version Version { get; }

                public Header(Source.Specifier source, Code error, Version version)
                {
                    Source = source;
                    Error = error;
                    Version = version;
                }

                /// <summary>
                /// Lets Header.Payload unpack a Header with one tuple assignment.
                /// </summary>
                public void Deconstruct(out Source.Specifier source, out Code error, out Version version)
                {
                    source = Source;
                    error = Error;
                    version = Version;
                }

                public override string ToString()
                {
                    // Prints all four wire bytes as hex in wire order, e.g. "[0x01 0x02 0x85
                    // 0x03]".
                    return $"[0x{Source.First:X2} 0x{Source.Second:X2} 0x{Error.Byte:X2} 0x{Version.Byte:X2}]";
                }
                public override bool Equals(object obj)
                {
                    return (obj is Header) && Equals((Header)obj);
                }
                public bool Equals(Header other)
                {
                    return Source.Equals(other.Source) &&
                        Error.Equals(other.Error) &&
                        Version.Equals(other.Version);
                }
                public override int GetHashCode()
                {
                    var hashCode = 715339689;
                    hashCode = hashCode * -1521134295 + Source.GetHashCode();
                    hashCode = hashCode * -1521134295 + Error.GetHashCode();
                    hashCode = hashCode * -1521134295 + Version.GetHashCode();
                    return hashCode;
                }

                public static bool operator ==(Header left, Header right)
                {
                    return left.Equals(right);
                }
                public static bool operator !=(Header left, Header right)
                {
                    return !(left == right);
                }

                /// <summary>
                /// Serializable form of the header, and the field order here is the wire order.
                /// </summary>
                public struct Payload :
                    ISizedPayload,
                    IEquatable<Payload>
                {
                    public Source.Specifier.Payload Source;
                    public Error.Code.Payload Error;
                    public Error.Version.Payload Version;

                    public Header Value
                    {
                        get => new Header(Source, Error, Version);
                        // Deconstructs the Header and converts each part into its payload field
                        // through the implicit operators.
                        set => (Source, Error, Version) = value;
                    }

                    public IEnumerable<byte> GetPayloadBytes()
                    {
                        // Writes source, code and version in that order, four bytes in all, which
                        // is the order ParsePayloadBytes reads back.
                        return Enumerable.Concat(Enumerable.Concat(Source.GetPayloadBytes(), Error.GetPayloadBytes()), Version.GetPayloadBytes());
                    }

                    /// <summary>
                    /// Each nested read moves index forward, so index ends four bytes past where it
                    /// started.
                    /// </summary>
                    public void ParsePayloadBytes(byte[] payload, ref int index)
                    {
                        Source.ParsePayloadBytes(payload, ref index);
                        Error.ParsePayloadBytes(payload, ref index);
                        Version.ParsePayloadBytes(payload, ref index);
                    }

                    public void ParsePayloadBytes(byte[] payload, int index)
                    {
                        ParsePayloadBytes(payload, ref index);
                    }

                    public static implicit operator Payload(Header value)
                    {
                        return new Payload
                        {
                            Value = value
                        };
                    }
                    public static implicit operator Header(Payload payload)
                    {
                        return payload.Value;
                    }

                    public override string ToString() => Value.ToString();
                    public override bool Equals(object obj)
                    {
                        return (obj is Payload) && Equals((Payload)obj);
                    }
                    public bool Equals(Payload other)
                    {
                        return Source.Equals(other.Source) &&
                            Error.Equals(other.Error) &&
                            Version.Equals(other.Version);
                    }
                    public override int GetHashCode()
                    {
                        var hashCode = 1057226875;
                        hashCode = hashCode * -1521134295 + Source.GetHashCode();
                        hashCode = hashCode * -1521134295 + Error.GetHashCode();
                        hashCode = hashCode * -1521134295 + Version.GetHashCode();
                        return hashCode;
                    }

                    public static bool operator ==(Payload left, Payload right)
                    {
                        return left.Equals(right);
                    }
                    public static bool operator !=(Payload left, Payload right)
                    {
                        return !(left == right);
                    }
                }
            }
        }

        /// <summary>
        /// Protected so only derived classes can instantiate Error.
        /// </summary>
        protected Error()
        {
        }

    }

    /// <summary>
    /// Raised when fewer than four bytes are given to parse an error header.
    /// </summary>
    public class HeaderNotEnoughBytesException : NotEnoughBytesException
    {
        /// <summary>
        /// Puts a header-specific lead-in before the length details that the base class formats in
        /// MessageReadout.
        /// </summary>
        public override string Message => "Not enough bytes to determine header! " + MessageReadout;
        public HeaderNotEnoughBytesException(int totalLength, int availableLength, int requiredLength)
            : base(totalLength, availableLength, requiredLength)
        {
        }
    }
}
