using CalvoMex.EZAnything.Data.Models;
using System;

namespace CalvoMex.EZAnything.Data
{
    #region Essential Message
    /// <summary>
    /// Minimal data for an EZ message.
    /// </summary>
    public class EssentialMessage
    {
        public EssentialMessage()
        {
            // -1 marks indices that have not been located yet, since 0 is a valid position in a
            // buffer.
            this.StartIndex = -1;
            this.EndIndex = -1;
        }
        /// <summary>
        /// Instantiate an essential message.
        /// </summary>
        public EssentialMessage(
            int start,
            int end,
            string serial,
            string command,
            int length,
            byte[] data,
            bool reply,
            MessageType type
            )
        {
            // OriginalMessage and ParseAction are not set by this constructor and keep their
            // defaults of false and null.
            this.StartIndex = start;
            this.EndIndex = end;
            this.SerialNumber = serial;
            this.Command = command;
            this.Length = length;
            this.DataBytes = data;
            this.ExpectsReply = reply;
            this.MesType = type;
        }
        /// <summary>
        /// The start index for the essential message data
        /// </summary>
        public int StartIndex;

        /// <summary>
        /// The device's serial number
        /// </summary>
        public string SerialNumber;

        /// <summary>
        /// 3 characters command if following standard. Invalid message if it can't start with Q or E.
        /// </summary>
        public string Command;

        /// <summary>
        /// Ending byte index.
        /// </summary>
        public int EndIndex;

        /// <summary>
        /// Length of the data bytes of the message
        /// </summary>
        public int Length;

        /// <summary>
        /// Data bytes of the message that determine what it is and what it wants
        /// </summary>
        public byte[] DataBytes;

        /// <summary>
        /// Whether the message wants a reply
        /// </summary>
        public bool ExpectsReply;

        /// <summary>
        /// Whether the message is the original message and hasn't been parsed. Returned messages are no longer the original message
        /// </summary>
        public bool OriginalMessage;

        /// <summary>
        /// Message Type.
        /// </summary>
        public MessageType MesType;

        /// <summary>
        /// Parsing Action
        /// </summary>
        public Action<EssentialMessage, EZDevice> ParseAction;
    }
    #endregion
}
