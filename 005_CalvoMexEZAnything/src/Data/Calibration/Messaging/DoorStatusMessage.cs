/*
 * Wraps a sequence of ushort values as a DoorStatus message, tagged with the Command type rather
 * than the Response type.
 */
using CalvoMex.EZAnything.Data.Calibration.Messaging.Interfaces;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;

namespace CalvoMex.EZAnything.Data.Calibration.Messaging
{
    public class DoorStatusMessage : ResponseMessage
    {
        public DoorStatusMessage(SequencePayload<UShortPayload> payload)
            : base(MessageCommand.DoorStatus, MessageType.Command, payload)
        {
        }
    }
}
