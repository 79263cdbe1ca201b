/*
 * Generic base for messages whose payload is a SequencePayload of sized struct items; Payload
 * hides the base property and casts the stored payload back to that sequence type.
 */
namespace CalvoMex.EZAnything.Data.DynamicSettings.Messaging
{
    using CalvoMex.EZAnything.Data.Payloads;
    using CalvoMex.EZAnything.Data.Payloads.Interfaces;

    public abstract class SequencePayloadMessage<TPayload> : DynamicSettingMessage
        where TPayload : struct, ISizedPayload
    {
        public new SequencePayload<TPayload> Payload => (SequencePayload<TPayload>)base.Payload;

        public SequencePayloadMessage(MessageCommand command, MessageType type, SequencePayload<TPayload> payload)
            : base(command, type, payload) { }
    }
}
