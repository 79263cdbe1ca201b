/*
 * Narrows the shared subcommand message to the calibration command set. The nested enum hides the
 * base command enum, and the Command property and both parse helpers return the base results typed
 * as that enum. Subclasses pass a command, a command/response type and a payload, which may be
 * null, to the base constructor.
 */
using System.Diagnostics.CodeAnalysis;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;

namespace CalvoMex.EZAnything.Data.Calibration.Messaging
{
    public class CalibrationMessage : SubcommandMessage
    {
        public new enum MessageCommand : byte
        {
            None = 0x00,
            DoorStatus = 0x44, // D,
            Home = 0x48, // H
            RunType = 0x52, // R,
            Start = 0x54, // T
            Stop = 0x50, // P
        }

        /// <summary>
        /// The base command is cast to this enum, and a byte with no matching member comes back as
        /// an undefined enum value.
        /// </summary>
        public new MessageCommand Command => (MessageCommand)base.Command;

        public CalibrationMessage(
            MessageCommand command, CommandResponseMessage.MessageType type, IPayload payload)
            : base(command, type, payload)
        {
        }

        public new static (MessageCommand, byte[]) ParseMessageDataBytes(byte[] dataBytes) =>
            SubcommandMessage.ParseMessageDataBytes<MessageCommand>(dataBytes, 0);

        public new static bool TryParseMessageDataBytes(
            byte[] dataBytes, out MessageCommand command, out byte[] payload) =>
            SubcommandMessage.TryParseMessageDataBytes(dataBytes, 0, out command, out payload);
    }
}
