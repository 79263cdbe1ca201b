/*
 * Defines a device clock value stored as an unsigned 64-bit count, with conversions to 32- and
 * 64-bit integers, to a Microseconds wrapper and to TimeSpan. A Clock crosses the wire through the
 * nested Payload struct, which holds a ULongPayload. Implicit operators convert Clock to Payload
 * and back, and ToPayload and FromPayload simply use them. Equality on all three types compares
 * only the underlying ulong.
 */
using System;
using System.Collections.Generic;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;


namespace CalvoMex.EZAnything.Data.MeasurementStreams
{
    public readonly struct Clock : IEquatable<Clock>
    {
        #region Fields

        /// <summary>
        /// Builds a new instance on each access; it equals default(Clock), since both hold 0.
        /// </summary>
        public static Clock Zero => new Clock(0);

        #endregion

        #region Properties

        internal ulong ULong { get; }

        #endregion

        #region Constructors

        internal Clock(ulong @ulong)
        {
            ULong = @ulong;
        }

        #endregion

        #region Equals

        public bool Equals(Clock other)
        {
            return (ULong == other.ULong);
        }

        #endregion

        #region Overrides of ValueType
        
        public override string ToString()
        {
            return ULong.ToString();
        }

        #endregion

        #region Conversions

        /// <summary>
        /// Keeps only the low 32 bits; for example, 4294967301 becomes 5.
        /// </summary>
        public uint ToUInt32() => (uint)ULong;

        public ulong ToUInt64() => ULong;

        /// <summary>
        /// Reads the raw count as microseconds without scaling, so a Clock of 1500 is 1500 µs.
        /// </summary>
        public Microseconds ToMicroseconds() => new Microseconds(this);

        /// <summary>
        /// Converts microseconds to TimeSpan ticks of 100 ns by multiplying by 10,000 and dividing
        /// by 1,000, a net factor of 10: 1500 µs becomes 15000 ticks, or 1.5 ms. Math.Min clamps
        /// the double to long.MaxValue before the cast.
        /// </summary>
        public TimeSpan ToTimeSpan() => new TimeSpan((long)Math.Min((ToMicroseconds().ToDouble() * 10_000) / 1_000, long.MaxValue));

        internal static Payload ToPayload(Clock clock) => clock;

        internal static Clock FromPayload(Payload payload) => payload;

        #endregion

        #region Overrides of Object
        
        public override bool Equals(object obj)
        {
            return obj is Clock other && Equals(other);
        }

        // ReSharper disable NonReadonlyMemberInGetHashCode
        public override int GetHashCode()
        {
            // Uses the same formula as Microseconds.GetHashCode, so a Clock and its Microseconds
            // hash alike, though Equals between the two types is false.
            return -1406934498 + ULong.GetHashCode();
        }
        // ReSharper restore NonReadonlyMemberInGetHashCode

        public static bool operator ==(Clock left, Clock right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(Clock left, Clock right)
        {
            return !(left == right);
        }

        #endregion

        #region Structs

        /// <summary>
        /// Wraps the same ulong as the Clock it was built from, so it carries no separate unit
        /// conversion.
        /// </summary>
        public readonly struct Microseconds
        {
            internal ulong ULong { get; }

            public Microseconds(Clock clock)
            {
                ULong = clock.ULong;
            }

            /// <summary>
            /// Exact up to 2^53; larger counts round to the nearest double.
            /// </summary>
            public double ToDouble() => ULong;

            public override string ToString()
            {
                return ULong.ToString();
            }

            #region Overrides of Object

            public override bool Equals(object obj)
            {
                return obj is Microseconds other && Equals(other);
            }

            public bool Equals(Microseconds other)
            {
                return (ULong == other.ULong);
            }

            // ReSharper disable NonReadonlyMemberInGetHashCode
            public override int GetHashCode()
            {
                return -1406934498 + ULong.GetHashCode();
            }
            // ReSharper restore NonReadonlyMemberInGetHashCode

            public static bool operator ==(Microseconds left, Microseconds right)
            {
                return left.Equals(right);
            }

            public static bool operator !=(Microseconds left, Microseconds right)
            {
                return !(left == right);
            }

            #endregion
        }

        #endregion

        #region Payload

        /// <summary>
        /// Wire form of a Clock. It is sized, so the parent's ref index advances past the
        /// ULongPayload.
        /// </summary>
        internal struct Payload : ISizedPayload, IEquatable<Payload>
        {
            #region Fields

            public ULongPayload ULong;

            #endregion

            #region Properties

            /// <summary>
            /// Converts through the explicit casts between ULongPayload and ulong. Setting the
            /// property replaces the whole inner payload.
            /// </summary>
            public Clock Value
            {
                get => new Clock((ulong)ULong);
                set => ULong = (ULongPayload)value.ULong;
            }

            #endregion

            #region IPayloadSynchronizable

            public IEnumerable<byte> GetPayloadBytes() => ULong.GetPayloadBytes();

            public void ParsePayloadBytes(byte[] payload, ref int index) => ULong.ParsePayloadBytes(payload, ref index);

            /// <summary>
            /// Value-index overload required by the interface; it forwards to the ref form and
            /// discards the advanced index.
            /// </summary>
            public void ParsePayloadBytes(byte[] payload, int index) => ParsePayloadBytes(payload, ref index);

            #endregion
            
            #region Operators

            public static implicit operator Clock(Payload payload) => payload.Value;

            /// <summary>
            /// Builds a payload through the Value setter, so both conversion directions share the
            /// same casts.
            /// </summary>
            public static implicit operator Payload(Clock clock) => new Payload { Value = clock };

            #endregion

            #region Overrides of Object

            public override bool Equals(object obj)
            {
                return obj is Payload other && Equals(other);
            }

            public bool Equals(Payload other)
            {
                return ULong.Equals(other.ULong);
            }

            // ReSharper disable NonReadonlyMemberInGetHashCode
            public override int GetHashCode()
            {
                return -1406934498 + ULong.GetHashCode();
            }
            // ReSharper restore NonReadonlyMemberInGetHashCode

            public static bool operator ==(Payload left, Payload right)
            {
                return left.Equals(right);
            }

            public static bool operator !=(Payload left, Payload right)
            {
                return !(left == right);
            }

            #endregion
        }

        #endregion
    }
}
