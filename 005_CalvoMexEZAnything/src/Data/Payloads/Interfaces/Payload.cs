/*
 * Parses a struct payload from bytes at an index and defines the payload exceptions.
 * ParsePayloadException derives from PayloadException, so catching the base also handles parse
 * failures.
 */
using System;

namespace CalvoMex.EZAnything.Data.Payloads.Interfaces
{
    public static class Payload
    {
        // -- Methods --

        public static TPayload GetParsed<TPayload>(byte[] payload, int index = 0)
            where TPayload : struct, IPayload
        {
            var pl = default(TPayload);
            pl.ParsePayloadBytes(payload, index);
            return pl;
        }
    }

    public class PayloadException : Exception
    {
        public PayloadException() { }
        public PayloadException(string message) : base(message) { }
    }

    public class ParsePayloadException : PayloadException
    {
        public ParsePayloadException() { }
        public ParsePayloadException(string message) : base(message) { }
    }
}
