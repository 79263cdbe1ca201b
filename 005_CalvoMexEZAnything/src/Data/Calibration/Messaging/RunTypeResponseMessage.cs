/*
 * Reply to the RunType command, tagged with the Response type and holding its data as a sequence
 * of ushort payloads.
 */
using CalvoMex.EZAnything.Data.Calibration.Messaging.Interfaces;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;

namespace CalvoMex.EZAnything.Data.Calibration.Messaging
{
    public class RunTypeResponseMessage : ResponseMessage
    {
        public RunTypeResponseMessage(SequencePayload<UShortPayload> payload)
            : base(MessageCommand.RunType, MessageType.Response, payload)
        {
        }
    }
}
