/*
 * Converts between a string and bytes for one text field; GetPayloadBytes and ParsePayloadBytes
 * are inverses. Parsing advances a shared index past the terminator, so the fields that follow can
 * be read in turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CalvoMex.EZAnything.Data.Payloads.Interfaces;

namespace CalvoMex.EZAnything.Data.Payloads
{
    /// <summary>
    /// Text field sent as UTF-8 bytes ended by a zero byte.
    /// </summary>
    public struct StringUTF8Payload : ISizedPayload, IEquatable<StringUTF8Payload>
    {
        // -- Fields --

        private string _value;

        // -- Properties --

        public string Value
        {
            // Null maps to empty here, so default and null-valued payloads encode as a lone zero
            // byte and compare equal to an empty one.
            get => this._value ?? string.Empty;
            set => this._value = value;
        }

        // -- Methods --

        public IEnumerable<byte> GetPayloadBytes()
        {
            // Emits the terminating zero byte that ParsePayloadBytes needs, so this output
            // parses back on its own.
            return System.Text.Encoding.UTF8.GetBytes(this.Value).Concat(new byte[] { 0 });
        }

        public void ParsePayloadBytes(byte[] payload, ref int index)
        {
            if (payload.Length - index <= 0)
                throw new ParsePayloadException("Requires at least one byte to parse StringUTF8Payload.");
            // Scanning for a zero byte is sound for UTF-8, because every byte of a multi-byte
            // character is nonzero.
            for (int i = index; i < payload.Length; ++i)
            {
                if (payload[i] == 0)
                {
                    // Decodes only the bytes before the terminator. For example, 68 69 00 at index
                    // 0 gives "hi" and index 3, and a lone 00 gives an empty string with index
                    // moved by one.
                    this.Value = System.Text.Encoding.UTF8.GetString(payload, index, i - index);
                    index = i + 1;
                    return;
                }
            }
            // Reached only when no zero byte follows index; index is left where it started.
            throw new ParsePayloadException("Requires null-terminator to parse StringUTF8Payload");
        }

        public void ParsePayloadBytes(byte[] payload, int index)
            => this.ParsePayloadBytes(payload, ref index);

        // -- Overriding --

        public static implicit operator string(StringUTF8Payload payload)
        {
            return payload.Value;
        }

        public static implicit operator StringUTF8Payload(string value)
        {
            return new StringUTF8Payload() { Value = value };
        }

        public override string ToString()
        {
            return this.Value.ToString();
        }

        public static bool operator ==(StringUTF8Payload left, StringUTF8Payload right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(StringUTF8Payload left, StringUTF8Payload right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            if (obj is StringUTF8Payload)
            {
                var other = (StringUTF8Payload)obj;
                return Equals(other);
            }
            else return false;
        }

        public bool Equals(StringUTF8Payload other)
        {
            // Uses string ==, an ordinal comparison of the mapped Value.
            return this.Value == other.Value;
        }

        public override int GetHashCode()
        {
            return -1937169414 + EqualityComparer<string>.Default.GetHashCode(this.Value);
        }
    }
}
