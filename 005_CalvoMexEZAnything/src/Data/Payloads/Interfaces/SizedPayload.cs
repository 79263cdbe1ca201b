/*
 * Parses a sized struct payload through a ref index, so the caller's index ends past the consumed
 * bytes, ready for the next field.
 */
namespace CalvoMex.EZAnything.Data.Payloads.Interfaces
{
    public static class SizedPayload
    {
        // -- Methods --

        public static TSizedPayload GetParsed<TSizedPayload>(byte[] payload, ref int index)
            where TSizedPayload : struct, ISizedPayload
        {
            var pl = default(TSizedPayload);
            pl.ParsePayloadBytes(payload, ref index);
            return pl;
        }
    }
}
