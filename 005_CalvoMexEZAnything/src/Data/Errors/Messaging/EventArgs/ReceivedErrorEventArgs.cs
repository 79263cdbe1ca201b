/*
 * Carries an error message that was parsed into an IError, checking that the message type is a
 * defined enum value and that the error is not null.
 */
using System;
using System.ComponentModel;
using CalvoMex.EZAnything.Data.Errors.Interfaces;
using CalvoMex.EZAnything.Data.Errors.Messaging.Interfaces;

namespace CalvoMex.EZAnything.Data.Errors.Messaging.EventArgs
{
    public class ReceivedErrorEventArgs : System.EventArgs, IErrorMessageEventArgs
    {
        public MessageType MessageType { get; }

        public IError Error { get; }

        public ReceivedErrorEventArgs(MessageType messageType, IError error)
        {
            if (!Enum.IsDefined(typeof(MessageType), messageType))
                throw new InvalidEnumArgumentException(nameof(messageType), (int)messageType, typeof(MessageType));
            MessageType = messageType;
            Error = error ?? throw new ArgumentNullException(nameof(error));
        }

        /// <summary>
        /// Renders as the type name and the error joined by " =&gt; ".
        /// </summary>
        public override string ToString() => string.Join(" => ", nameof(ReceivedErrorEventArgs), Error);
    }
}
