/*
 * Wraps a single byte as a payload that serializes to exactly one byte and parses one byte back,
 * advancing a caller-owned index. Implicit conversions to and from byte let it stand in for a
 * plain byte, and equality, hashing and the operators compare only the wrapped value.
 */
using CalvoMex.EZAnything.Data.Payloads.Interfaces;
using System;
using System.Collections.Generic;

namespace CalvoMex.EZAnything.Data.Payloads
{
    public struct BytePayload : ISizedPayload, IEquatable<BytePayload>
    {
        byte _value;

        public byte Value { get => _value; set => _value = value; }

        public IEnumerable<byte> GetPayloadBytes()
        {
            yield return _value;
        }

        public void ParsePayloadBytes(byte[] payload, ref int index)

        {
            // With fewer than one byte left from index there is nothing to read, and the check
            // runs before any assignment, so Value and index stay untouched when it throws.
            if (payload.Length - index < 1)
            {
                throw new ParsePayloadException($"Requires at least {1} bytes to parse {nameof(BytePayload)}.");
            }

            Value = payload[index];
            index++;
        }

        /// <summary>
        /// Index is taken by value here, so the caller's position is not advanced; the ref overload
        /// is the one to use when parsing several fields in sequence.
        /// </summary>
        public void ParsePayloadBytes(byte[] payload, int index)
        {
            ParsePayloadBytes(payload, ref index);
        }

        //Implicit conversion to byte:
        public static implicit operator byte(BytePayload payload)
        {
            return payload.Value;
        }

        //Implicit conversion from byte:
        public static implicit operator BytePayload(byte value)
        {
            return new BytePayload { Value = value };
        }

        public static BytePayload FromByte(byte value)
        {
            return value;
        }

        public override string ToString()
        {
            return Value.ToString();
        }

        public override bool Equals(object obj)
        {
            if (obj is BytePayload)
            {
                BytePayload other = (BytePayload)obj;

                return Equals(other);
            }
            return false;
        }

        public bool Equals(BytePayload other)
        {
            return Value == other.Value;
        }

        public override int GetHashCode()
        {
            return -1937169414 + Value.GetHashCode();
        }

        public static bool operator ==(BytePayload left, BytePayload right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(BytePayload left, BytePayload right)
        {
            return !(left == right);
        }
    }
}
