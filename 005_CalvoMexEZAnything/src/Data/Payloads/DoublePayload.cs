/*
 * Wraps a double as an eight-byte payload in BitConverter's machine byte order, parses it back
 * from a caller-owned index, and converts implicitly to and from double. Equality compares the
 * values with ==, and hashing adds a fixed constant to the value's hash.
 */
using CalvoMex.EZAnything.Data.Payloads.Interfaces;
using System;
using System.Collections.Generic;

namespace CalvoMex.EZAnything.Data.Payloads
{
    public struct DoublePayload : ISizedPayload, IEquatable<DoublePayload>
    {
        public double Value { get; set; }

        public IEnumerable<byte> GetPayloadBytes()
        {
            return BitConverter.GetBytes(Value);
        }

        public void ParsePayloadBytes(byte[] payload, ref int index)
        {
            // sizeof(double) is 8, so a buffer with 7 or fewer bytes left from index fails before
            // Value or index changes.
            if (payload.Length - index < sizeof(double))
            {
                throw new ParsePayloadException($"Requires at least {sizeof(double)} bytes to parse {nameof(DoublePayload)}.");
            }

            Value = BitConverter.ToDouble(payload, index);
            index += sizeof(double);
        }

        /// <summary>
        /// Only the copy of index is advanced, not the caller's, which suits a one-off read at a
        /// fixed offset.
        /// </summary>
        public void ParsePayloadBytes(byte[] payload, int index)
        {
            ParsePayloadBytes(payload, ref index);
        }

        //Implicit conversion to double:
        public static implicit operator double(DoublePayload payload)
        {
            return payload.Value;
        }

        //Implicit conversion from double:
        public static implicit operator DoublePayload(double value)
        {
            return new DoublePayload { Value = value };
        }

        public override string ToString()
        {
            return Value.ToString();
        }

        public override bool Equals(object obj)
        {
            if (obj is DoublePayload)
            {
                DoublePayload other = (DoublePayload)obj;

                return Equals(other);
            }
            return false;
        }

        public bool Equals(DoublePayload other)
        {
            // Because this uses ==, a payload holding NaN is not equal to itself, while 0.0 and
            // -0.0 compare equal.
            return Value == other.Value;
        }

        public override int GetHashCode()
        {
            return -1937169414 + Value.GetHashCode();
        }

        public static bool operator ==(DoublePayload left, DoublePayload right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(DoublePayload left, DoublePayload right)
        {
            return !(left == right);
        }
    }
}
