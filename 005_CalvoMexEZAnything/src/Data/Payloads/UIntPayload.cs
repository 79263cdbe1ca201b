/*
 * Wraps a 32-bit unsigned value as a four-byte payload field, with implicit conversions to and
 * from uint and value equality.
 */
using System;
using System.Collections.Generic;

using CalvoMex.EZAnything.Data.Payloads.Interfaces;

namespace CalvoMex.EZAnything.Data.Payloads
{
    public struct UIntPayload : ISizedPayload, IEquatable<UIntPayload>
    {
        // -- Properties --

        public uint Value { get; set; }

        // -- Methods --

        public IEnumerable<byte> GetPayloadBytes()
        {
            // Bytes come out in the machine's byte order; on a little-endian host 1 gives 01 00 00
            // 00, and ParsePayloadBytes reads the same order back.
            return BitConverter.GetBytes(this.Value);
        }

        public void ParsePayloadBytes(byte[] payload, ref int index)
        {
            // Needs four bytes from index. With 10 bytes, index 6 succeeds and leaves index at 10,
            // while index 7 throws without moving it.
            if (payload.Length - index < 4)
                throw new ParsePayloadException(string.Format("Requires at least {0} bytes to parse {1}.", 4, nameof(UIntPayload)));
            this.Value = BitConverter.ToUInt32(payload, index);
            index += 4;
        }

        /// <summary>
        /// The int overload advances only its own copy of index, so it suits a payload that is this
        /// single field.
        /// </summary>
        public void ParsePayloadBytes(byte[] payload, int index)
            => ParsePayloadBytes(payload, ref index);

        // -- Overriding --

        public static implicit operator uint(UIntPayload payload)
        {
            return payload.Value;
        }

        public static implicit operator UIntPayload(uint value)
        {
            return new UIntPayload() { Value = value };
        }

        public override string ToString()
        {
            return this.Value.ToString();
        }

        public override bool Equals(object obj)
        {
            if (obj is UIntPayload)
            {
                var other = (UIntPayload)obj;
                return Equals(other);
            }
            else return false;
        }

        public bool Equals(UIntPayload other)
        {
            // Compares only Value, so two payloads parsed from identical bytes are equal.
            return this.Value == other.Value;
        }

        public override int GetHashCode()
        {
            return -1937169414 + this.Value.GetHashCode();
        }

        public static bool operator ==(UIntPayload left, UIntPayload right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(UIntPayload left, UIntPayload right)
        {
            return !(left == right);
        }
    }
}
