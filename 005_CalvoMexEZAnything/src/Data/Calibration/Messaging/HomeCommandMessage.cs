/*
 * Home command with no payload; the parameterless constructor fixes both the command and the
 * Command type.
 */
using CalvoMex.EZAnything.Data.Calibration.Messaging.Interfaces;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;

namespace CalvoMex.EZAnything.Data.Calibration.Messaging
{
    public class HomeCommandMessage : EmptyPayloadMessage
    {
        public HomeCommandMessage() : base(MessageCommand.Home, MessageType.Command)
        {
        }
    }
}
