/*
 * Base for calibration replies whose payload is a sequence of ushort values. The two static
 * helpers turn raw payload bytes into that sequence through the generic payload parser. One
 * returns the sequence directly; the other follows the Try pattern, reporting success as a bool
 * and giving the sequence through an out value.
 */
using CalvoMex.EZAnything.Data.Calibration.Messaging.Interfaces;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;

namespace CalvoMex.EZAnything.Data.Calibration.Messaging
{
    public abstract class ResponseMessage : SequencePayloadMessage<UShortPayload>
    {
        public ResponseMessage(
            MessageCommand command, MessageType type, SequencePayload<UShortPayload> payload)
            : base(command, type, payload)
        {
        }

        public static SequencePayload<UShortPayload> ParseRunResponsePayloads(byte[] payload) =>
            PayloadMessage.ParsePayload<SequencePayload<UShortPayload>>(payload);

        public static bool TryParseRunResponsePayloads(
            byte[] payload, out SequencePayload<UShortPayload> response) =>
                PayloadMessage.TryParsePayload<SequencePayload<UShortPayload>>(payload, out response);
    }
}
