namespace CalvoMex.EZAnything.Data.MeasurementStreams
{
    using System;

    /// <summary>
    /// Wraps an unsigned 64-bit count that ToTimeSpan treats as microseconds, since it multiplies
    /// by ten to get 100 ns ticks. A nested Microseconds struct exposes the same count. A nested
    /// Payload struct serializes it through ULongPayload and converts implicitly to and from
    /// Timestamp. Equality everywhere is plain comparison of the ulong.
    /// </summary>
    public readonly struct Timestamp : IEquatable<Timestamp>
    {
        public readonly struct Microseconds : IEquatable<Microseconds>
        {
            /// <summary>
            /// A copy of the timestamp's count with no unit conversion, so both values are equal
            /// numerically.
            /// </summary>
            internal ulong ULong { get; }

            public Microseconds(Timestamp timestamp)
            {
                this.ULong = timestamp.ULong;
            }

            /// <summary>
            /// The implicit ulong to double conversion rounds counts above 2^53, so very large
            /// timestamps lose their low digits.
            /// </summary>
            public double ToDouble()
                => this.ULong; // don't need to cast [ulong -> double] explicitly.

            public override string ToString()
                => $"{this.ULong}";

            public override bool Equals(object obj)
                => (obj is Microseconds other) && this.Equals(other);

            public bool Equals(Microseconds other)
                => this.ULong == other.ULong;

            /// <summary>
            /// A fixed constant plus the ulong hash, so values equal under Equals always give the
            /// same hash code.
            /// </summary>
            public override int GetHashCode()
                => -1406934498 + this.ULong.GetHashCode();

            public static bool operator ==(Microseconds left, Microseconds right)
                => left.Equals(right);

            public static bool operator !=(Microseconds left, Microseconds right)
                => !(left == right);
        }

        /// <summary>
        /// A mutable struct, so a parse changes this copy's ULong field in place. Copies taken
        /// before the parse keep the old value.
        /// </summary>
        internal struct Payload : Payloads.Interfaces.ISizedPayload, IEquatable<Payload>
        {
            public CalvoMex.EZAnything.Data.Payloads.ULongPayload ULong;

            public Timestamp Value
            {
                // Converting through ULongPayload's explicit operators in both directions keeps
                // Value and ULong describing the same count.
                get => new Timestamp((ulong)this.ULong);
                set => this.ULong = (CalvoMex.EZAnything.Data.Payloads.ULongPayload)value.ULong;
            }

            public System.Collections.Generic.IEnumerable<byte> GetPayloadBytes()
                => this.ULong.GetPayloadBytes();

            /// <summary>
            /// Passing index by ref lets ULongPayload move the caller's position past the bytes it
            /// reads.
            /// </summary>
            public void ParsePayloadBytes(byte[] payload, ref int index)
                => this.ULong.ParsePayloadBytes(payload, ref index);

            /// <summary>
            /// index is passed by value, so the caller's variable stays where it was after the
            /// parse.
            /// </summary>
            public void ParsePayloadBytes(byte[] payload, int index)
                => this.ParsePayloadBytes(payload, ref index);

            public static implicit operator Timestamp(Payload payload)
                => payload.Value;

            /// <summary>
            /// Builds the payload through the Value setter, so the conversion logic lives in a
            /// single place.
            /// </summary>
            public static implicit operator Payload(Timestamp timestamp)
            {
                var payload = new Payload
                {
                    Value = timestamp,
                };

                return payload;
            }

            public override bool Equals(object obj)
                => (obj is Payload other) && this.Equals(other);

            public bool Equals(Payload other)
                => this.ULong.Equals(other.ULong);

            public override int GetHashCode()
                => -1406934498 + this.ULong.GetHashCode();

            public override string ToString()
                => $"{this.ULong}";

            public static bool operator ==(Payload left, Payload right)
                => left.Equals(right);

            public static bool operator !=(Payload left, Payload right)
                => !(left == right);
        }

        /// <summary>
        /// A count of zero, the same value as default(Timestamp).
        /// </summary>
        public static Timestamp Zero
            => new Timestamp(0);

        internal ulong ULong { get; }

        internal Timestamp(ulong @ulong)
        {
            this.ULong = @ulong;
        }

        public override string ToString()
        {
            return this.ULong.ToString();
        }

        public uint ToUInt32()
        {
            // Keeps only the low 32 bits. For example, 4294967301 (2^32 + 5) becomes 5.
            var uint32 = (uint)this.ULong;
            return uint32;
        }

        public ulong ToUInt64()
        {
            return this.ULong;
        }

        public Microseconds ToMicroseconds()
            => new Microseconds(this);

        public System.TimeSpan ToTimeSpan()
        {
            // [T]icks are 0.1 us!
            var timeSpan = new System.TimeSpan(ticks: (long)System.Math.Min((double)long.MaxValue, this.ULong * 10d));

            return timeSpan;
        }

        /// <summary>
        /// Static conversion wrappers usable as method groups, such as in a Select over timestamps.
        /// </summary>
        internal static Payload ToPayload(Timestamp timestamp)
            => (Payload)timestamp;

        internal static Timestamp FromPayload(Payload payload)
            => (Timestamp)payload;

        public override bool Equals(object obj)
            => (obj is Timestamp other) && this.Equals(other);

        public bool Equals(Timestamp other)
            => this.ULong == other.ULong;

        public override int GetHashCode()
            => -1406934498 + this.ULong.GetHashCode();

        public static bool operator ==(Timestamp left, Timestamp right)
            => left.Equals(right);

        public static bool operator !=(Timestamp left, Timestamp right)
            => !(left == right);
    }
}
