/*
 * Base for run-type messages with a ushort sequence payload; subclasses such as
 * RunTypeCommandMessage supply the command and type.
 */
using CalvoMex.EZAnything.Data.Calibration.Messaging.Interfaces;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;

namespace CalvoMex.EZAnything.Data.Calibration.Messaging
{
    public class SetRunTypeMessage : SequencePayloadMessage<UShortPayload>
    {
        public SetRunTypeMessage(
            MessageCommand command, MessageType type, SequencePayload<UShortPayload> payload)
            : base(command, type, payload)
        {
        }

        /// <summary>
        /// These key parsers mirror the ResponseMessage helpers: both turn raw bytes into a ushort
        /// sequence through the generic payload parser, either directly or in Try form.
        /// </summary>
        public static SequencePayload<UShortPayload> ParseKeyPayloads(byte[] payload) =>
            PayloadMessage.ParsePayload<SequencePayload<UShortPayload>>(payload);

        public static bool TryParseKeyPayloads(
            byte[] payload, out SequencePayload<UShortPayload> keys) =>
                PayloadMessage.TryParsePayload<SequencePayload<UShortPayload>>(payload, out keys);
    }
}
