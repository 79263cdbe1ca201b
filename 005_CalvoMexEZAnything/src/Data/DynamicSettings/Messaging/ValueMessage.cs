/*
 * Base for messages whose payload is a sequence of key-plus-typed-value entries. Its static
 * helpers parse raw payload bytes into that sequence through the inherited generic parsers.
 */
namespace CalvoMex.EZAnything.Data.DynamicSettings.Messaging
{
    using System;

    using CalvoMex.EZAnything.Data.Payloads;

    public abstract class ValueMessage : SequencePayloadMessage<DynamicSettingMessage.SettingValuePayload>
    {
        public ValueMessage(MessageCommand command, MessageType type, SequencePayload<SettingValuePayload> payload)
            : base(command, type, payload) { }

        public static SequencePayload<SettingValuePayload> ParseValuePayloads(byte[] payload) =>
            ParsePayload<SequencePayload<SettingValuePayload>>(payload);

        public static Boolean TryParseValuePayloads(byte[] payload, out SequencePayload<SettingValuePayload> value) =>
            TryParsePayload(payload, out value);
    }
}
