/*
 * Represents a payload with no bytes: serializing yields an empty sequence, and parsing reads
 * nothing and leaves the index untouched. Equality and hashing use the default value-type
 * behavior.
 */
using CalvoMex.EZAnything.Data.Payloads.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace CalvoMex.EZAnything.Data.Payloads
{
    public struct EmptyPayload : ISizedPayload
    {
        /// <summary>
        /// Each access returns a fresh default instance; with no fields, every one is equivalent.
        /// </summary>
        public static EmptyPayload Singleton => new EmptyPayload();

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public IEnumerable<byte> GetPayloadBytes()
        {
            return Enumerable.Empty<byte>();
        }

        public void ParsePayloadBytes(byte[] payload, ref int index)
        {
        }

        public void ParsePayloadBytes(byte[] payload, int index)
        {
            ParsePayloadBytes(payload, ref index);
        }

        public override string ToString()
        {
            return "Empty";
        }
    }
}
