/*
 * Base types for initial-settings messages built on CommandResponseMessage. Their static parse
 * helpers delegate to PayloadMessage with a fixed offset of 0. EmptyMessage passes a null payload
 * to the base and exposes Payload as null.
 */
using CalvoMex.EZAnything.Data.Payloads.Interfaces;

namespace CalvoMex.EZAnything.Data.InitialSettings.Messaging
{
    public abstract class InitialSettingsMessage : CommandResponseMessage
    {
        // -- Constructors --

        public InitialSettingsMessage(
            MessageType type,
            IPayload payload)
            : base(type, payload)
        { }

        // -- TryParse Methods --

        public static byte[] ParseMessageDataBytes(byte[] dataBytes)
        {
            return PayloadMessage.ParseMessageDataBytes(dataBytes, 0);
        }

        public static bool TryParseMessageDataBytes(byte[] dataBytes, out byte[] payload)
        {
            return PayloadMessage.TryParseMessageDataBytes(dataBytes, 0, out payload);
        }
    }

    /// <summary>
    /// Subclasses only pick a MessageType; no payload is handed to the base.
    /// </summary>
    public abstract class EmptyMessage : InitialSettingsMessage
    {
        // -- Properties --

        public Payloads.Interfaces.IPayload Payload => null;

        // -- Constructors --

        public EmptyMessage(
            MessageType type)
            : base(type, null)
        { }
    }
}
