/*
 * Wraps a received message's raw bytes as event data for handlers.
 */
using System;

namespace CalvoMex.EZAnything.IO
{
    public class MessageRecievedEventArgs : EventArgs
    {
        public byte[] Message { get; }
        public MessageRecievedEventArgs(byte[] message)
        {
            // Keeps the caller's array reference as given; null is not rejected.
            Message = message;
        }
    }
}
