/*
 * Wraps a float as a four-byte payload in BitConverter's machine byte order and reads it back at a
 * caller-owned index that advances by four. Implicit conversions let it stand in for float, and
 * equality and the operators compare the values with ==.
 */
using CalvoMex.EZAnything.Data.Payloads.Interfaces;
using System;
using System.Collections.Generic;

namespace CalvoMex.EZAnything.Data.Payloads
{
    public struct FloatPayload : ISizedPayload, IEquatable<FloatPayload>
    {
        public float Value { get; set; }

        public IEnumerable<byte> GetPayloadBytes()
        {
            return BitConverter.GetBytes(Value);
        }

        public void ParsePayloadBytes(byte[] payload, ref int index)
        {
            // The four-byte check runs first, so a short buffer throws ParsePayloadException and
            // leaves Value and index unchanged.
            if (payload.Length - index < 4)
            {
                throw new ParsePayloadException($"Requires {4} bytes to parse {nameof(FloatPayload)}.");
            }

            // BitConverter reads in the same byte order it writes, so bytes from GetPayloadBytes
            // round-trip on one host.
            Value = BitConverter.ToSingle(payload, index);
            index += 4;
        }

        /// <summary>
        /// Passing index by value keeps the caller's offset where it was after the read.
        /// </summary>
        public void ParsePayloadBytes(byte[] payload, int index)
        {
            ParsePayloadBytes(payload, ref index);
        }

        //Implicit conversion to float:
        public static implicit operator float(FloatPayload payload)
        {
            return payload.Value;
        }

        //Implicit conversion from float:
        public static implicit operator FloatPayload(float value)
        {
            return new FloatPayload { Value = value };
        }

        public override string ToString()
        {
            return Value.ToString();
        }

        public override bool Equals(object obj)
        {
            if (obj is FloatPayload)
            {
                FloatPayload other = (FloatPayload)obj;

                return Equals(other);
            }
            return false;
        }

        public bool Equals(FloatPayload other)
        {
            // As with any float ==, NaN payloads compare unequal to themselves, and 0.0f equals
            // -0.0f.
            return Value == other.Value;
        }

        public override int GetHashCode()
        {
            return -1937169414 + Value.GetHashCode();
        }

        public static bool operator ==(FloatPayload left, FloatPayload right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(FloatPayload left, FloatPayload right)
        {
            return !(left == right);
        }
    }
}
