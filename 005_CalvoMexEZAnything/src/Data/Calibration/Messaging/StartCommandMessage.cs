/*
 * Start command with no payload; the parameterless constructor fixes the command and the Command
 * type.
 */
using CalvoMex.EZAnything.Data.Calibration.Messaging.Interfaces;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;

namespace CalvoMex.EZAnything.Data.Calibration.Messaging
{
    public class StartCommandMessage : EmptyPayloadMessage
    {
        public StartCommandMessage() : base(MessageCommand.Start, MessageType.Command)
        {
        }
    }
}
