using CalvoMex.EZAnything.Data.Payloads.Interfaces;

namespace CalvoMex.EZAnything.Data
{
    /// <summary>
    /// Generic Command or Response Message.
    /// </summary>
    public abstract class CommandResponseMessage : PayloadMessage
    {
        /// <summary>
        /// Represents the Type of Message.
        /// </summary>
        public enum MessageType
        {
            /// <summary>Command</summary>
            Command = 0,
            /// <summary>Response</summary>
            Response = 1,
        }

        /// <summary>
        /// Gets the type of message. (Command or Response).
        /// </summary>
        public MessageType Type { get; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="type">Message type.</param>
        /// <param name="payload">Any payload.</param>
        public CommandResponseMessage(MessageType type, IPayload payload)
            : base(payload)
        {
            // The payload is stored by the base class; this class only records whether the message
            // is a command or a response.
            Type = type;
        }
    }

    /// <summary>
    /// Generic Command or Response Message with an empty payload.
    /// </summary>
    public abstract class EmptyPayloadMessage : CommandResponseMessage
    {
        /// <summary>
        /// Gets a null payload.
        /// </summary>
        public new IPayload Payload => null;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="type">Message type.</param>
        public EmptyPayloadMessage(MessageType type) : base(type, null) { }
    }
}
