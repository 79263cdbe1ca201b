/*
 * Base for messages whose payload is a sequence of 16-bit key payloads. Its static helpers pass
 * raw payload bytes to the inherited generic parsers, typed as that sequence, one throwing on
 * failure and one returning a success flag.
 */
namespace CalvoMex.EZAnything.Data.DynamicSettings.Messaging
{
    using System;
    using System.Linq;

    using CalvoMex.EZAnything.Data.Payloads;
    using CalvoMex.EZAnything.Data.Payloads.Interfaces;

    public abstract class KeyMessage : SequencePayloadMessage<UShortPayload>
    {
        public KeyMessage(MessageCommand command, MessageType type, SequencePayload<UShortPayload> payload)
            : base(command, type, payload) { }

        #region Parse Payload

        public static SequencePayload<UShortPayload> ParseKeyPayloads(Byte[] payload) =>
            ParsePayload<SequencePayload<UShortPayload>>(payload);

        /// <summary>
        /// Extracts <see cref="DynamicSettingInfo.Key"/>s from <paramref name="payload"/>.
        /// </summary>
        public static Boolean TryParseKeyPayloads(Byte[] payload, out SequencePayload<UShortPayload> keys) =>
            TryParsePayload(payload, out keys);

        #endregion
    }
}
