using CalvoMex.EZAnything.Data.DynamicSettings.Messaging.Interfaces;
using System;

namespace CalvoMex.EZAnything.Data.DynamicSettings.Messaging.EventArgs
{
    /// <summary>
    /// Raised when a message header is recognized but its payload could not be parsed, so it
    /// carries no keys, names or values.
    /// </summary>
    internal class ReceivedUnparsableEventArgs : System.EventArgs, IDynamicSettingEventArgs
    {
        /// <inheritdoc/>
        public MessageType MessageType
        {
            get;
        }

        /// <inheritdoc/>
        public DynamicSettingMessage.MessageCommand Command
        {
            get;
        }

        /// <summary>
        /// <para>Sets the properties of this instance based on the given arguments.</para>
        /// </summary>
        public ReceivedUnparsableEventArgs(MessageType messageType, DynamicSettingMessage.MessageCommand command)
        {
            // The header is still validated, so a bad type or command throws here instead of
            // reaching handlers.
            if (!Enum.IsDefined(typeof(MessageType), messageType)) throw new ArgumentException("Not a valid MessageType!", nameof(messageType));
            else MessageType = messageType;

            if (!Enum.IsDefined(typeof(DynamicSettingMessage.MessageCommand), command)) throw new ArgumentException("Not a valid MessageCommand!", nameof(command));
            else Command = command;
        }

        /// <summary>
        /// <para>A textual representation of this instance in the form of <c>ReceivedUnparsableEventArgs</c>.</para>
        /// </summary>
        public override string ToString() => $"{nameof(ReceivedUnparsableEventArgs)}";
    }
}
