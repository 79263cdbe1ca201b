/*
 * Wraps a long as an eight-byte payload, serialized and parsed with BitConverter in machine byte
 * order, and converts implicitly to and from long. Parsing advances a caller-owned index by eight,
 * and equality, hashing and the operators depend only on the wrapped value.
 */
using CalvoMex.EZAnything.Data.Payloads.Interfaces;
using System;
using System.Collections.Generic;

namespace CalvoMex.EZAnything.Data.Payloads
{
    public struct LongPayload : ISizedPayload, IEquatable<LongPayload>
    {
        public long Value { get; set; }

        public IEnumerable<byte> GetPayloadBytes()
        {
            return BitConverter.GetBytes(Value);
        }

        public void ParsePayloadBytes(byte[] payload, ref int index)
        {
            // With fewer than eight bytes left from index, ParsePayloadException is thrown before
            // anything is assigned, so Value and index keep their previous contents.
            if (payload.Length - index < 8)
            {
                throw new ParsePayloadException($"Requires at least {8} bytes to parse {nameof(LongPayload)}.");
            }

            Value = BitConverter.ToInt64(payload, index);
            index += 8;
        }

        /// <summary>
        /// With a by-value index the caller's offset does not move, unlike the ref overload used
        /// for sequential parsing.
        /// </summary>
        public void ParsePayloadBytes(byte[] payload, int index)
        {
            ParsePayloadBytes(payload, ref index);
        }

        //Implicit conversion to long:
        public static implicit operator long(LongPayload payload)
        {
            return payload.Value;
        }

        //Implicit conversion from long:
        public static implicit operator LongPayload(long value)
        {
            return new LongPayload { Value = value };
        }

        public override string ToString()
        {
            return Value.ToString();
        }

        public override bool Equals(object obj)
        {
            if (obj is LongPayload)
            {
                LongPayload other = (LongPayload)obj;

                return Equals(other);
            }
            return false;
        }

        public bool Equals(LongPayload other)
        {
            return Value == other.Value;
        }

        public override int GetHashCode()
        {
            // The constant is added in the default unchecked context, so a large hash wraps
            // instead of throwing.
            return -1937169414 + Value.GetHashCode();
        }

        public static bool operator ==(LongPayload left, LongPayload right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(LongPayload left, LongPayload right)
        {
            return !(left == right);
        }
    }
}
