/*
 * Wraps a 16-bit unsigned value as a two-byte payload field kept in a private backing field, with
 * implicit conversions to and from ushort and value equality.
 */
using System;
using System.Collections.Generic;

using CalvoMex.EZAnything.Data.Payloads.Interfaces;

namespace CalvoMex.EZAnything.Data.Payloads
{
    public struct UShortPayload : ISizedPayload, IEquatable<UShortPayload>
    {
        // -- Fields --

        private ushort _value;

        // -- Properties --

        public ushort Value { get => _value; set => _value = value; }

        // -- Methods --

        public IEnumerable<byte> GetPayloadBytes()
        {
            // Two bytes in the machine's byte order; on a little-endian host 65535 gives FF FF and
            // 1 gives 01 00.
            return BitConverter.GetBytes(this.Value);
        }

        public void ParsePayloadBytes(byte[] payload, ref int index)
        {
            // Needs two bytes from index; at index Length - 1 only one byte remains, so it throws
            // before reading and index stays put.
            if (payload.Length - index < 2)
                throw new ParsePayloadException(string.Format("Requires {0} bytes to parse {1}.", 2, nameof(UShortPayload)));
            this.Value = BitConverter.ToUInt16(payload, index);
            // Advancing by exactly two lets the next field in a sequence start right after this
            // one.
            index += 2;
        }

        /// <summary>
        /// Delegates with a copy of index, so the caller's position stays where it was.
        /// </summary>
        public void ParsePayloadBytes(byte[] payload, int index)
            => this.ParsePayloadBytes(payload, ref index);

        // -- Overriding --

        public static implicit operator ushort(UShortPayload payload)
        {
            return payload.Value;
        }

        public static implicit operator UShortPayload(ushort value)
        {
            return new UShortPayload() { Value = value };
        }

        public override string ToString()
        {
            return this.Value.ToString();
        }

        public override bool Equals(object obj)
        {
            if (obj is UShortPayload)
            {
                var other = (UShortPayload)obj;
                return Equals(other);
            }
            else return false;
        }

        public bool Equals(UShortPayload other)
        {
            return this.Value == other.Value;
        }

        public override int GetHashCode()
        {
            return -1937169414 + this.Value.GetHashCode();
        }

        public static bool operator ==(UShortPayload left, UShortPayload right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(UShortPayload left, UShortPayload right)
        {
            return !(left == right);
        }
    }
}
