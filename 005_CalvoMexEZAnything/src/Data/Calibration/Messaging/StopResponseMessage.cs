/*
 * Reply to the Stop command, fixing command and Response type and holding the reply as a sequence
 * of ushort payloads.
 */
using CalvoMex.EZAnything.Data.Calibration.Messaging.Interfaces;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;

namespace CalvoMex.EZAnything.Data.Calibration.Messaging
{
    public class StopResponseMessage : ResponseMessage
    {
        public StopResponseMessage(SequencePayload<UShortPayload> payload)
            : base(MessageCommand.Stop, MessageType.Response, payload)
        {
        }
    }
}
