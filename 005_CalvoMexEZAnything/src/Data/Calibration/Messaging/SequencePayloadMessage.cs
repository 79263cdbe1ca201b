/*
 * Generic base for calibration messages whose payload is a sequence of fixed-size struct payloads.
 */
using CalvoMex.EZAnything.Data.Calibration.Messaging.Interfaces;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;

namespace CalvoMex.EZAnything.Data.Calibration.Messaging
{
    public abstract class SequencePayloadMessage<TPayload> : CalibrationMessage where TPayload : struct, ISizedPayload
    {
        /// <summary>
        /// Casts the stored payload back to the sequence type the constructor required, which gives
        /// typed access to its elements.
        /// </summary>
        public new SequencePayload<TPayload> Payload => (SequencePayload<TPayload>)base.Payload;

        public SequencePayloadMessage(
            MessageCommand command, CommandResponseMessage.MessageType type, SequencePayload<TPayload> payload)
            : base(command, type, payload)
        {
        }
    }
}
