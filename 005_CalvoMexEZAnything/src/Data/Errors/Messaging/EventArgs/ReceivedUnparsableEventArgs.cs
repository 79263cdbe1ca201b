/*
 * Carries an error message whose body could not be parsed, keeping only its message type and
 * header.
 */
using System;
using System.ComponentModel;
using CalvoMex.EZAnything.Data.Errors.Abstract;
using CalvoMex.EZAnything.Data.Errors.Messaging.Interfaces;

namespace CalvoMex.EZAnything.Data.Errors.Messaging.EventArgs
{
    public class ReceivedUnparsableEventArgs : System.EventArgs, IErrorMessageEventArgs
    {
        public MessageType MessageType { get; }

        public Error.Message.Header Header { get; }

        public ReceivedUnparsableEventArgs(MessageType messageType, Error.Message.Header header)
        {
            // Rejects message types outside the defined enum values. The header is stored without
            // a check.
            if (!Enum.IsDefined(typeof(MessageType), messageType))
                throw new InvalidEnumArgumentException(nameof(messageType), (int)messageType, typeof(MessageType));
            MessageType = messageType;
            Header = header;
        }

        /// <summary>
        /// Renders only the type name; the header is not included.
        /// </summary>
        public override string ToString() => nameof(ReceivedUnparsableEventArgs);
    }
}
