/*
 * Message builders override this method to produce the bytes for a device and message type;
 * calling the base version always throws.
 */
using CalvoMex.EZAnything.Data.Models;
using System;

namespace CalvoMex.EZAnything.Data.MessageBuilders
{
    public class MessageBuilderBase
    {
        public virtual byte[] GenerateMessage(EZDevice device, MessageType type, object parameter = null)
        {
            throw new ArgumentException("Don't use the base, nerd.");
        }
    }
}
