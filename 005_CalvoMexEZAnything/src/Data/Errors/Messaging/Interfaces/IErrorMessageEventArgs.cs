/*
 * Shared view of received error messages, exposing only their MessageType.
 */
using CalvoMex.EZAnything;

namespace CalvoMex.EZAnything.Data.Errors.Messaging.Interfaces
{
    public interface IErrorMessageEventArgs
    {
        MessageType MessageType { get; }
    }
}
