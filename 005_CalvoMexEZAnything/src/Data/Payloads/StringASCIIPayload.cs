/*
 * Wraps a text field whose byte form is produced and read by NullTerminatedStringASCII, with
 * implicit conversions to and from string and equality on the text.
 */
using System;
using System.Collections.Generic;

using CalvoMex.DataTypes.String;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;

namespace CalvoMex.EZAnything.Data.Payloads
{
    public struct StringASCIIPayload : ISizedPayload, IEquatable<StringASCIIPayload>
    {
        // -- Fields --

        private string _value;

        // -- Properties --

        public string Value
        {
            // Reading maps a null backing field to empty, so a default struct, or one set to null,
            // behaves as the empty string in ToString, equality and hashing.
            get => this._value ?? string.Empty;
            set => this._value = value;
        }

        // -- Methods --

        public IEnumerable<byte> GetPayloadBytes()
        {
            return ((NullTerminatedStringASCII)this.Value).GetBytes();
        }

        public void ParsePayloadBytes(byte[] payload, ref int index)
        {
            // Needs at least one byte at index; an index equal to Length throws here, before
            // ParseBytes is called.
            if (payload.Length - index <= 0)
                throw new ParsePayloadException("Requires at least one byte to parse StringASCIIPayload.");
            int parsedSize = NullTerminatedStringASCII.ParseBytes(payload, index, out var value);
            // A size of zero or less from ParseBytes is treated as a missing terminator, and index
            // is not moved.
            if (parsedSize <= 0)
                throw new ParsePayloadException("Requires null-terminator to parse StringASCIIPayload.");
            this.Value = value.ToString();
            // Advances by the size ParseBytes reported, so the next field starts right after this
            // one.
            index += parsedSize;
        }

        public void ParsePayloadBytes(byte[] payload, int index)
            => this.ParsePayloadBytes(payload, ref index);

        // -- Overriding --

        public static implicit operator string(StringASCIIPayload payload)
        {
            return payload.Value;
        }

        public static implicit operator StringASCIIPayload(string value)
        {
            return new StringASCIIPayload() { Value = value };
        }

        public override string ToString()
        {
            return this.Value.ToString();
        }

        public override bool Equals(object obj)
        {
            if (obj is StringASCIIPayload)
            {
                var other = (StringASCIIPayload)obj;
                return Equals(other);
            }
            else return false;
        }

        public bool Equals(StringASCIIPayload other)
        {
            // Compares the mapped Value, so a null-valued and an empty-valued payload are equal.
            return this.Value == other.Value;
        }

        public override int GetHashCode()
        {
            return -1937169414 + EqualityComparer<string>.Default.GetHashCode(this.Value);
        }

        public static bool operator ==(StringASCIIPayload left, StringASCIIPayload right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(StringASCIIPayload left, StringASCIIPayload right)
        {
            return !(left == right);
        }
    }
}
