/*
 * Wraps an int as a four-byte payload, writing and reading it with BitConverter in the machine's
 * byte order and advancing a caller-owned index by four on each parse. Implicit conversions to and
 * from int let it stand in for the plain value, and equality, hashing and the operators look only
 * at that value.
 */
using CalvoMex.EZAnything.Data.Payloads.Interfaces;
using System;
using System.Collections.Generic;

namespace CalvoMex.EZAnything.Data.Payloads
{
    public struct IntPayload : ISizedPayload, IEquatable<IntPayload>
    {
        public int Value { get; set; }

        public IEnumerable<byte> GetPayloadBytes()
        {
            return BitConverter.GetBytes(Value);
        }

        public void ParsePayloadBytes(byte[] payload, ref int index)
        {
            // Because the remaining length is checked first, a buffer with three or fewer bytes
            // left throws ParsePayloadException and changes neither Value nor index.
            if (payload.Length - index < 4)
            {
                throw new ParsePayloadException($"Requires at least {4} bytes to parse {nameof(IntPayload)}.");
            }

            Value = BitConverter.ToInt32(payload, index);
            index += 4;
        }

        /// <summary>
        /// The caller's index stays put because it is passed by value.
        /// </summary>
        public void ParsePayloadBytes(byte[] payload, int index)
        {
            ParsePayloadBytes(payload, ref index);
        }

        //Implicit conversion to int:
        public static implicit operator int(IntPayload payload)
        {
            return payload.Value;
        }

        //Implicit conversion from int:
        public static implicit operator IntPayload(int value)
        {
            return new IntPayload { Value = value };
        }

        public override string ToString()
        {
            return Value.ToString();
        }

        public override bool Equals(object obj)
        {
            if (obj is IntPayload)
            {
                IntPayload other = (IntPayload)obj;

                return Equals(other);
            }
            return false;
        }

        public bool Equals(IntPayload other)
        {
            return Value == other.Value;
        }

        public override int GetHashCode()
        {
            // The addition can overflow, and in the default unchecked context it wraps without
            // throwing.
            return -1937169414 + Value.GetHashCode();
        }

        public static bool operator ==(IntPayload left, IntPayload right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(IntPayload left, IntPayload right)
        {
            return !(left == right);
        }
    }
}
