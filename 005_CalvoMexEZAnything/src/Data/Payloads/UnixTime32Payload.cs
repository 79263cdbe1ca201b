/*
 * Wraps a UnixTime32 value as a four-byte payload field and hands the byte conversion to
 * UnixTime32's GetBytes and Parse. It has implicit conversions both ways, and equality works on
 * the value's int form.
 */
using System;
using System.Collections.Generic;

using CalvoMex.DataTypes.DateTime;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;

namespace CalvoMex.EZAnything.Data.Payloads
{
    public struct UnixTime32Payload : ISizedPayload, IEquatable<UnixTime32Payload>
    {
        // -- Properties --

        public UnixTime32 Value { get; set; }

        // -- Methods --

        public IEnumerable<byte> GetPayloadBytes()
        {
            return UnixTime32.GetBytes(this.Value);
        }

        public void ParsePayloadBytes(byte[] payload, ref int index)
        {
            // Checks for four bytes itself before calling UnixTime32.Parse, so a short buffer
            // raises ParsePayloadException. For example, 6 bytes at index 3 leave three and throw.
            if (payload.Length - index < 4)
                throw new ParsePayloadException(string.Format("Requires at least {0} bytes to parse {1}.", 4, nameof(UnixTime32Payload)));
            this.Value = UnixTime32.Parse(payload, index);
            // Moves a fixed four bytes, the same width checked above, so the next field starts
            // right after.
            index += 4;
        }

        /// <summary>
        /// A copy of index is passed, so the caller sees no advance.
        /// </summary>
        public void ParsePayloadBytes(byte[] payload, int index)
            => this.ParsePayloadBytes(payload, ref index);

        // -- Overriding --

        public static implicit operator UnixTime32(UnixTime32Payload payload)
        {
            return payload.Value;
        }

        public static implicit operator UnixTime32Payload(UnixTime32 value)
        {
            return new UnixTime32Payload() { Value = value };
        }

        public override string ToString()
        {
            return this.Value.ToString();
        }

        public override bool Equals(object obj)
        {
            if (obj is UnixTime32Payload)
            {
                var other = (UnixTime32Payload)obj;
                return Equals(other);
            }
            else return false;
        }

        public bool Equals(UnixTime32Payload other)
        {
            // Two payloads are equal when their values convert to the same int, so equality
            // follows UnixTime32's explicit int conversion.
            return (int)this.Value == (int)other.Value;
        }

        public override int GetHashCode()
        {
            return -1937169414 + this.Value.GetHashCode();
        }

        public static bool operator ==(UnixTime32Payload left, UnixTime32Payload right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(UnixTime32Payload left, UnixTime32Payload right)
        {
            return !(left == right);
        }
    }
}
