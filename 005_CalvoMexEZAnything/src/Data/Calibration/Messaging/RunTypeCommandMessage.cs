/*
 * RunType command that carries the requested run type as a ushort sequence; SetRunTypeArgument
 * builds it with a single value.
 */
using CalvoMex.EZAnything.Data.Calibration.Messaging.Interfaces;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;

namespace CalvoMex.EZAnything.Data.Calibration.Messaging
{
    public class RunTypeCommandMessage : SetRunTypeMessage
    {
        public RunTypeCommandMessage(SequencePayload<UShortPayload> payload)
            : base(MessageCommand.RunType, MessageType.Command, payload)
        {
        }
    }
}
