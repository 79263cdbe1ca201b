/*
 * Models the firmware's low-battery warning as a closed family of nested types. An Error wraps an
 * Info chosen by the version byte: version 0 parses a one-byte battery percentage into Info.Level,
 * and any other version keeps the raw bytes in Info.Unsupported so they can be sent back
 * unchanged. CreatePayload and Version both forward to the wrapped Info. Level converts to and
 * from its struct Payload, which holds a single BytePayload field, and CreateException wraps the
 * Error in the nested Exception type.
 */
using CalvoMex.EZAnything.Data.Errors.Abstract;
using CalvoMex.EZAnything.Data.Errors.Interfaces;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalvoMex.EZAnything.Data.Errors
{
    public abstract class BatteryWarning : Firmware.Error.Base<BatteryWarning.Exception, IPayload>
    {
        /// <summary>
        /// The private constructor means only types nested in BatteryWarning, such as Error, can
        /// derive from it.
        /// </summary>
        private BatteryWarning() { }

        public abstract class Info : IErrorInfo
        {
            public abstract Version Version { get; }
            public abstract IPayload CreatePayload();
            
            /// <summary>
            /// Only Unsupported and Level are nested in Info, so they are the only types that can
            /// derive from it, and every Info is one of the two.
            /// </summary>
            private Info() { }
            /// <summary>
            /// Unsupported does not override this, so a warning with an unknown version prints as
            /// this fixed text.
            /// </summary>
            public override string ToString() => "low battery";

            public sealed class Unsupported : Info
            {
                public override Version Version { get; }
                public byte[] Payload { get; }
                public Unsupported(Version version, byte[] payload) {
                    Version = version;
                    Payload = payload;
                }
                /// <summary>
                /// Turns each stored raw byte into a BytePayload and joins them in order, so bytes
                /// from an unrecognised version are emitted in the order they were received.
                /// </summary>
                public override IPayload CreatePayload() => Payload.Select(BytePayload.FromByte).ToSequencePayload();
            }

            public sealed class Level : Info
            {
                /// <summary>
                /// Level reports Version.Initial no matter which constructor built it.
                /// </summary>
                public override Version Version => Version.Initial;
                public byte BatteryPercent { get; }

                public Level(byte batteryPercent) => BatteryPercent = batteryPercent;
                public Level(Payload payload) : this(payload.BatteryPercent.Value) { }
                /// <summary>
                /// Parses a Payload starting at index 0 of the array, then unwraps its byte through
                /// the Payload constructor above.
                /// </summary>
                public Level(byte[] payload) : this(Payloads.Interfaces.Payload.GetParsed<Payload>(payload, 0)) { }

                public static Payload ToPayload(Level self) => new Payload(self);
                public static Level FromPayload(Payload payload) => new Level(payload);
                                
                public override IPayload CreatePayload() => new Payload(this);

                public override string ToString() => $"Battery level: {BatteryPercent}%";

                public struct Payload : ISizedPayload, IEquatable<Payload>
                {
                    /// <summary>
                    /// This is the only field, so the wire form of a Level is just this byte's
                    /// encoding.
                    /// </summary>
                    public BytePayload BatteryPercent;

                    public Payload(Level level)
                    {
                        if (level == null)
                        {
                            throw new ArgumentNullException(nameof(level));
                        }
                        // This assignment relies on an implicit conversion from byte to
                        // BytePayload.
                        BatteryPercent = level.BatteryPercent;
                    }
                    public IEnumerable<byte> GetPayloadBytes() => BatteryPercent.GetPayloadBytes();
                    /// <summary>
                    /// Passes the caller's cursor by reference so the byte parser can move it past
                    /// what it reads.
                    /// </summary>
                    public void ParsePayloadBytes(byte[] payload, ref int index) => BatteryPercent.ParsePayloadBytes(payload, ref index);
                    /// <summary>
                    /// Here index is a by-value copy, so the caller's position is left unchanged.
                    /// </summary>
                    public void ParsePayloadBytes(byte[] payload, int index) { ParsePayloadBytes(payload, ref index); }
                    public override string ToString() => $"({BatteryPercent}%)";
                                        
                    public override bool Equals(object obj)
                    {
                        if (obj is Payload payload)
                        {
                            return Equals(payload);
                        }
                        return false;
                    }

                    /// <summary>
                    /// Equality, ==, != and the hash all rest on the one BatteryPercent field, so
                    /// payloads that compare equal also hash alike.
                    /// </summary>
                    public bool Equals(Payload other) => BatteryPercent.Equals(other.BatteryPercent);

                    public override int GetHashCode()
                    {
                        // The hash is a fixed seed plus the field's hash, so two payloads at 50%
                        // get the same sum.
                        var hashCode = -590996833;
                        hashCode += BatteryPercent.GetHashCode();
                        return hashCode;
                    }

                    public static bool operator ==(Payload left, Payload right) => left.Equals(right);
                    public static bool operator !=(Payload left, Payload right) => !(left == right);
                }
            }
        }
        public sealed class Error : BatteryWarning
        {
            public sealed override Kind Kind => Kind.BatteryWarning;
            /// <summary>
            /// Forwards to Info, so a Level reports Version.Initial and an Unsupported reports the
            /// version it was constructed with.
            /// </summary>
            public sealed override Version Version => Info.Version;
            public Info Info { get; }

            public Error(Info info) {
                Info = info ?? throw new ArgumentNullException(nameof(info));
            }
            public Error(Version version, byte[] payload)
            {
                if (payload is null)
                {
                    throw new ArgumentNullException(nameof(payload));
                }

                // For example, a version whose Byte is 0 with payload {0x32} yields Info.Level at
                // 50%, while a Byte of 3 keeps the same bytes in Info.Unsupported along with that
                // version.
                switch (version.Byte)
                {
                    case 0:
                        Info = new Info.Level(payload);
                        break;
                    default:
                        Info = new Info.Unsupported(version, payload);
                        break;
                }

            }

            /// <summary>
            /// Delegates to Info, so the emitted bytes follow whichever Info variant the
            /// constructor picked.
            /// </summary>
            public sealed override IPayload CreatePayload() => Info.CreatePayload();

            public sealed override Exception CreateException() => new Exception(this);
            
            /// <summary>
            /// Level gets its own wording, while Unsupported falls back to Info's fixed text.
            /// </summary>
            public override string ToString() => (Info is Info.Level level) ? $"battery warning: level at {level.BatteryPercent}%" : $"battery warning: {Info}";           

        }
        /// <summary>
        /// Wraps an Error, and Message formats it through the Error property supplied by the base
        /// type.
        /// </summary>
        public class Exception : Error.Exception<Error>
        {
            public override string Message => $"Device {Error}. " + "This exception should never have been triggered — battery warnings are informational only."; 
            public Exception(Error batteryWarning) : base(batteryWarning) { }
        }
    }
}
