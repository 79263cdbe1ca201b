/*
 * Stop command with no payload, sent with the Command type; nothing has to be supplied to create
 * it.
 */
using CalvoMex.EZAnything.Data.Calibration.Messaging.Interfaces;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;

namespace CalvoMex.EZAnything.Data.Calibration.Messaging
{
    public class StopCommandMessage : EmptyPayloadMessage
    {
        public StopCommandMessage() : base(MessageCommand.Stop, MessageType.Command)
        {
        }
    }
}
