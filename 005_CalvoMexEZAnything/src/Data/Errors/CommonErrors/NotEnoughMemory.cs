/*
 * Models a device's not-enough-memory error, using the same pattern as the failed-allocation
 * error. Error holds one Info: version byte 0 decodes as Sizes (available, required and total byte
 * counts), and any other version is kept as raw bytes in Unsupported. Sizes converts to and from a
 * nested Payload struct, which writes and parses its three uint fields in one fixed order. Error
 * delegates its version, payload and text to Info and wraps itself in the nested Exception on
 * request.
 */
using System;
using System.Collections.Generic;

using System.Linq;

using CalvoMex.EZAnything.Data.Errors.Interfaces;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;

using Version = CalvoMex.EZAnything.Data.Errors.Abstract.Error.Version;

namespace CalvoMex.EZAnything.Data.Errors.CommonErrors
{
    public abstract class NotEnoughMemory : Common.Error.Base<NotEnoughMemory.Exception, IPayload>
    {
        /// <summary>
        /// The private constructor means only nested types such as Error can derive.
        /// </summary>
        private NotEnoughMemory ( )
        { }

        public abstract class Info : IErrorInfo
        {
            #region delegated
            public abstract Version Version { get; }
            public abstract IPayload CreatePayload ( );
            #endregion

            /// <summary>
            /// The private constructor limits Info subclasses to the nested Sizes and Unsupported.
            /// </summary>
            private Info ( )
            { }

            /// <summary>
            /// Unsupported keeps this generic text because it does not override ToString.
            /// </summary>
            public override string ToString ( )
            {
                return "requires more memory than is available";
            }

            public sealed class Sizes : Info
            {
                #region data
                public uint Available { get; }
                public uint Required { get; }
                public uint Total { get; }
                #endregion

                #region accessors
                /// <summary>
                /// True only when more is required than is available and total is at least
                /// available. For example, available 100, required 200 and total 1000 gives true;
                /// required 50 gives false.
                /// </summary>
                public bool IsValid => ( Required > Available ) && ( Total >= Available );
                #endregion

                public Sizes ( uint available, uint required, uint total )
                {
                    Available = available;
                    Required = required;
                    Total = total;
                }

                /// <summary>
                /// Unwraps each parsed wire field into a uint, in the same order as the
                /// constructor's parameters.
                /// </summary>
                public Sizes ( Payload payload ) : this ( ( uint ) payload.Available, ( uint ) payload.Required, ( uint ) payload.Total )
                { }

                /// <summary>
                /// Parses a Payload from offset 0 of the array.
                /// </summary>
                public Sizes ( byte [ ] payload ) : this ( Payloads.Interfaces.Payload.GetParsed<Payload> ( payload, 0 ) )
                { }

                #region interface methods

                public static Payload ToPayload ( Sizes self ) => new Payload ( self );

                public static Sizes FromPayload ( Payload payload ) => new Sizes ( payload );

                #endregion

                #region overridden methods

                public sealed override Version Version => Version.Initial;

                public sealed override IPayload CreatePayload ( )
                {
                    return new Payload ( this );
                }

                public override sealed string ToString ( )
                {
                    // For example, available 100, required 200 and total 1000 gives "requires 200b
                    // but only has 100b out of 1000b".
                    return string.Format ( "requires {0}b but only has {1}b out of {2}b", Required, Available, Total );
                }
                #endregion

                #region nested payload
                /// <summary>
                /// Wire layout: Available, Required, Total, each a UIntPayload, in that order.
                /// </summary>
                public struct Payload : ISizedPayload, IEquatable<Payload>
                {
                    #region data
                    public UIntPayload Available;
                    public UIntPayload Required;
                    public UIntPayload Total;
                    #endregion

                    public Payload ( Sizes sizes )
                    {
                        // Rejects a null Sizes before reading any of its fields.
                        if ( sizes == null )
                        {
                            throw new ArgumentNullException ( "sizes" );
                        }
                        ( Available, Required, Total ) = ( ( UIntPayload ) sizes.Available, ( UIntPayload ) sizes.Required, ( UIntPayload ) sizes.Total );
                    }

                    #region ISizedPayload methods

                    public IEnumerable<byte> GetPayloadBytes ( )
                    {

                        // The write order must match the parse order below.
                        return Available.GetPayloadBytes ( ).Concat ( Required.GetPayloadBytes ( ) ).Concat ( Total.GetPayloadBytes ( ) );
                    }

                    public void ParsePayloadBytes ( byte [ ] payload, ref int index )
                    {
                        // Each call advances index, so the three values are read consecutively.
                        Available.ParsePayloadBytes ( payload, ref index );
                        Required.ParsePayloadBytes ( payload, ref index );
                        Total.ParsePayloadBytes ( payload, ref index );
                    }

                    /// <summary>
                    /// Takes index by value, leaving the caller's index unchanged.
                    /// </summary>
                    public void ParsePayloadBytes ( byte [ ] payload, int index )
                    {
                        ParsePayloadBytes ( payload, ref index );
                    }
                    #endregion

                    #region overrides

                    public override string ToString ( )
                    {
                        // Lists available before required, unlike Sizes.ToString.
                        return string.Format ( "{0}b / {1}b ({2}b)", Available, Required, Total );
                    }

                    public override bool Equals ( object obj )
                    {
                        return ( obj is Payload asPayload ) ? Equals ( asPayload ) : false;
                    }

                    public bool Equals ( Payload other )
                    {
                        return Available.Equals ( other.Available ) && Required.Equals ( other.Required ) && Total.Equals ( other.Total );
                    }

                    public override int GetHashCode ( )
                    {
                        int hashCode = -1005985899;
                        hashCode = hashCode * -1521134295 + Available.GetHashCode ( );
                        hashCode = hashCode * -1521134295 + Required.GetHashCode ( );
                        hashCode = hashCode * -1521134295 + Total.GetHashCode ( );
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
            /// Keeps the version and raw bytes of any version other than byte 0, so the error can
            /// be passed on without being decoded.
            /// </summary>
            public sealed class Unsupported : Info
            {
                #region data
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
                    // Re-emits the stored bytes one BytePayload each, as a sequence payload.
                    return Enumerable.Select<byte, BytePayload> ( Payload, BytePayload.FromByte ).ToSequencePayload ( );
                }
            }
        }

        public class Exception : Abstract.Error.Common.Exception<Error>
        {
            /// <summary>
            /// The first placeholder holds the "regarding" clause only when
            /// Source.Specifier.IsCommand is true and is otherwise empty; the second is
            /// Error.ToString, which is Info's text.
            /// </summary>
            public override string Message => string.Format ( "Not enough memory on device {0}. Device {1}.",
                                                              Source.Specifier.IsCommand ? string.Format ( "regarding {0}", Source ) : "",
                                                              Error );

            public Exception ( Error notEnoughMemory, IError error ) : base ( notEnoughMemory, error )
            { }
        }

        public sealed class Error : NotEnoughMemory
        {
            #region data
            public sealed override Kind Kind => Kind.NotEnoughMemory;

            /// <summary>
            /// Taken from Info, so an Unsupported detail keeps its original version alongside the
            /// stored bytes that CreatePayload emits.
            /// </summary>
            public sealed override Version Version => Info.Version;

            public Info Info { get; }
            #endregion

            public Error ( Info info )
            {
                Info = info ?? throw new ArgumentNullException ( "info" );
            }

            /// <summary>
            /// Only version byte 0 is decoded; every other version, including 1, becomes
            /// Unsupported.
            /// </summary>
            public Error ( Version version, byte [ ] payload )
            {
                if ( payload == null )
                {
                    throw new ArgumentNullException ( "payload" );
                }

                if ( version.Byte == 0 )
                {
                    Info = new Info.Sizes ( payload );
                }
                else
                {
                    Info = new Info.Unsupported ( version, payload );
                }
            }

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

            /// <summary>
            /// Returns Info's text with no prefix, so the Exception message supplies the
            /// surrounding wording.
            /// </summary>
            public sealed override string ToString ( )
            {
                return Info.ToString ( );
            }
        }
    }
}
