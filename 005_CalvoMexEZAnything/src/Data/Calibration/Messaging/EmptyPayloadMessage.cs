/*
 * Base for calibration messages with no payload: null goes to the base constructor, and the
 * Payload property hides the inherited one and returns null.
 */
using CalvoMex.EZAnything.Data.Calibration.Messaging.Interfaces;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;

namespace CalvoMex.EZAnything.Data.Calibration.Messaging
{
    public abstract class EmptyPayloadMessage : CalibrationMessage
    {
        public new IPayload? Payload => null;

        public EmptyPayloadMessage(MessageCommand command, MessageType type)
            : base(command, type, null)
        {
        }
    }
}
