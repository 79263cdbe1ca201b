/*
 * Start reply with a ushort sequence payload; unlike the other responses, the caller supplies the
 * command and type instead of having them fixed.
 */
using CalvoMex.EZAnything.Data.Calibration.Messaging.Interfaces;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;

namespace CalvoMex.EZAnything.Data.Calibration.Messaging
{
    public class StartResponseMessage : ResponseMessage
    {
        public StartResponseMessage(MessageCommand command, MessageType type, SequencePayload<UShortPayload> payload) : base(command, type, payload)
        {
        }
    }
}
