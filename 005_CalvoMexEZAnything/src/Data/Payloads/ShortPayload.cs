/*
 * Wraps a 16-bit signed value as a two-byte payload field, with implicit conversions to and from
 * short and value equality.
 */
using System;
using System.Collections.Generic;

using CalvoMex.EZAnything.Data.Payloads.Interfaces;

namespace CalvoMex.EZAnything.Data.Payloads
{
    public struct ShortPayload : ISizedPayload, IEquatable<ShortPayload>
    {
        // -- Properties --

        public short Value { get; set; }

        // -- Methods --

        public IEnumerable<byte> GetPayloadBytes()
        {
            // BitConverter uses the machine's byte order, so on a little-endian host 258 (0x0102)
            // serializes as 02 01; parsing reads the same order back.
            return BitConverter.GetBytes(this.Value);
        }

        public void ParsePayloadBytes(byte[] payload, ref int index)
        {
            // Needs two bytes from index. For example, a 5-byte array at index 4 has one byte left
            // and throws, leaving index unchanged.
            if (payload.Length - index < 2)
                throw new ParsePayloadException(string.Format("Requires at least {0} bytes to parse {1}.", 2, nameof(ShortPayload)));
            this.Value = BitConverter.ToInt16(payload, index);
            index += 2;
        }

        /// <summary>
        /// index is passed by value here, so the caller's variable is not advanced; use the ref
        /// overload to read consecutive fields.
        /// </summary>
        public void ParsePayloadBytes(byte[] payload, int index)
            => this.ParsePayloadBytes(payload, ref index);

        // -- Overriding --

        public static implicit operator short(ShortPayload payload)
        {
            return payload.Value;
        }

        public static implicit operator ShortPayload(short value)
        {
            return new ShortPayload() { Value = value };
        }

        public override string ToString()
        {
            return this.Value.ToString();
        }

        public override bool Equals(object obj)
        {
            if (obj is ShortPayload)
            {
                var other = (ShortPayload)obj;
                return Equals(other);
            }
            else return false;
        }

        public bool Equals(ShortPayload other)
        {
            return this.Value == other.Value;
        }

        public override int GetHashCode()
        {
            // Adds a fixed constant to the value's hash, so equal values give equal hashes.
            return -1937169414 + this.Value.GetHashCode();
        }

        public static bool operator ==(ShortPayload left, ShortPayload right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(ShortPayload left, ShortPayload right)
        {
            return !(left == right);
        }
    }
}
