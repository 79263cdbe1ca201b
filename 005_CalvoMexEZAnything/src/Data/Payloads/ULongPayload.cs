/*
 * Wraps a 64-bit unsigned value as an eight-byte payload field, with implicit conversions to and
 * from ulong and value equality.
 */
using System;
using System.Collections.Generic;

using CalvoMex.EZAnything.Data.Payloads.Interfaces;

namespace CalvoMex.EZAnything.Data.Payloads
{
    public struct ULongPayload : ISizedPayload, IEquatable<ULongPayload>
    {
        // -- Properties --

        public ulong Value { get; set; }

        // -- Methods --

        public IEnumerable<byte> GetPayloadBytes()
        {
            // Returns eight bytes in the machine's byte order, the same order ToUInt64 reads in
            // ParsePayloadBytes, so the value round-trips on one host.
            return BitConverter.GetBytes(this.Value);
        }

        public void ParsePayloadBytes(byte[] payload, ref int index)
        {
            // Needs eight bytes from index. A 12-byte array allows index up to 4, which leaves
            // index at 12, while index 5 throws with index unchanged.
            if (payload.Length - index < 8)
                throw new ParsePayloadException(string.Format("Requires {0} bytes to parse {1}.", 8, nameof(ULongPayload)));
            this.Value = BitConverter.ToUInt64(payload, index);
            index += 8;
        }

        /// <summary>
        /// Parses from a given position without reporting how far it read, since index is a local
        /// copy here.
        /// </summary>
        public void ParsePayloadBytes(byte[] payload, int index)
            => this.ParsePayloadBytes(payload, ref index);

        // -- Overriding --

        public static implicit operator ulong(ULongPayload payload)
        {
            return payload.Value;
        }

        public static implicit operator ULongPayload(ulong value)
        {
            return new ULongPayload() { Value = value };
        }

        public override string ToString()
        {
            return this.Value.ToString();
        }

        public override bool Equals(object obj)
        {
            if (obj is ULongPayload)
            {
                var other = (ULongPayload)obj;
                return Equals(other);
            }
            else return false;
        }

        public bool Equals(ULongPayload other)
        {
            return this.Value == other.Value;
        }

        public override int GetHashCode()
        {
            // A fixed offset plus the ulong hash, so equal values hash alike.
            return -1937169414 + this.Value.GetHashCode();
        }

        public static bool operator ==(ULongPayload left, ULongPayload right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(ULongPayload left, ULongPayload right)
        {
            return !(left == right);
        }
    }
}
