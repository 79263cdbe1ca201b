using System.Collections.Generic;

namespace CalvoMex.EZAnything.Data.Payloads.Interfaces
{
    /// <summary>
    /// A value that writes itself as message bytes and reads itself back from them.
    /// </summary>
    public interface IPayload
    {
        IEnumerable<byte> GetPayloadBytes();

        void ParsePayloadBytes(byte[] payload, int index);
    }

    /// <summary>
    /// A payload that knows its own length: parsing moves the index past the bytes it used.
    /// </summary>
    public interface ISizedPayload : IPayload
    {
        void ParsePayloadBytes(byte[] payload, ref int index);
    }

    /// <summary>
    /// A message whose data bytes are its payload behind a 16-bit length.
    /// </summary>
    public interface IPayloadMessage
    {
        IPayload Payload { get; }

        IEnumerable<byte> GenerateMessageDataBytes();
    }
}
