/*
 * Wraps an sbyte as a one-byte payload, converting to and from byte by keeping its
 * two's-complement bits, and parses one byte at a caller-owned index. Implicit conversions let it
 * stand in for sbyte, and equality and hashing use only the value.
 */
using CalvoMex.EZAnything.Data.Payloads.Interfaces;
using System;
using System.Collections.Generic;

namespace CalvoMex.EZAnything.Data.Payloads
{
    public struct SBytePayload : ISizedPayload, IEquatable<SBytePayload>
    {
        public sbyte Value { get; set; }

        public IEnumerable<byte> GetPayloadBytes()
        {
            // The cast keeps the bit pattern, so -1 is written as 0xFF and 127 as 0x7F.
            yield return (byte)Value;
        }

        public void ParsePayloadBytes(byte[] payload, ref int index)
        {
            if (payload.Length - index < 1)
            {
                throw new ParsePayloadException($"Requires at least {1} bytes to parse {nameof(SBytePayload)}.");
            }

            // Casting back restores the sign: 0xFF reads as -1 and 0x80 as -128, so every value
            // round-trips through the byte.
            Value = (sbyte)payload[index];
            index++;
        }

        /// <summary>
        /// The caller's index is copied, so it is not advanced after the read.
        /// </summary>
        public void ParsePayloadBytes(byte[] payload, int index)
        {
            ParsePayloadBytes(payload, ref index);
        }

        //Implicit conversion to sbyte:
        public static implicit operator sbyte(SBytePayload payload)
        {
            return payload.Value;
        }

        //Implicit conversion from sbyte:
        public static implicit operator SBytePayload(sbyte value)
        {
            return new SBytePayload { Value = value };
        }

        public override string ToString()
        {
            return Value.ToString();
        }

        public override bool Equals(object obj)
        {
            if (obj is SBytePayload)
            {
                SBytePayload other = (SBytePayload)obj;

                return Equals(other);
            }
            return false;
        }

        public bool Equals(SBytePayload other)
        {
            return Value == other.Value;
        }

        public override int GetHashCode()
        {
            return -1937169414 + Value.GetHashCode();
        }

        public static bool operator ==(SBytePayload left, SBytePayload right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(SBytePayload left, SBytePayload right)
        {
            return !(left == right);
        }
    }
}
