/*
 * Base for dynamic-setting messages that carry no payload: it passes null to the base, and its
 * Payload hides the base's and returns null.
 */
namespace CalvoMex.EZAnything.Data.DynamicSettings.Messaging
{
    using CalvoMex.EZAnything.Data.Payloads.Interfaces;

    public abstract class EmptyPayloadMessage : DynamicSettingMessage
    {
        public new IPayload Payload => null;

        public EmptyPayloadMessage(MessageCommand command, MessageType type)
            : base(command, type, null) { }
    }
}
