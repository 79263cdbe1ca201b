/*
 * Describes one command table entry: its two-byte code, command name, MessageType, accepted
 * lengths, handler and reply flags. Also defines the exception thrown when a lookup fails.
 */
using CalvoMex.EZAnything.Data.Models;
using System;
using System.Collections.Generic;

namespace CalvoMex.EZAnything.Data.MessageDefinitions
{
    public class MessageDefinitions
    {
        public byte[] Bytes = new byte[2];

        public string Command = "";

        public MessageType MessageType;

        public List<int> LengthList;

        public Action<EssentialMessage, EZDevice> Action;

        public bool ExpectsReply;

        public bool IsSpecial;

        public MessageDefinitions(byte[] bytes, string command, MessageType type, List<int> lengthList, Action<EssentialMessage, EZDevice> action, bool expectsReply, bool requiresspecialparsing = false)
        {
            Bytes = bytes;
            Command = command;
            MessageType = type;
            LengthList = lengthList;
            Action = action;
            ExpectsReply = expectsReply;
            IsSpecial = requiresspecialparsing;
        }


        /// <summary>
        /// A blank entry with an empty Command, returned by VerifyValidDefinition when no code
        /// matches.
        /// </summary>
        public MessageDefinitions()
        {
            Bytes = new byte[2];
            Command = "";
        }

        /// <summary>
        /// Accepts only two-character names; null or any other length throws. The upper-cased name
        /// is resolved through MessageDefinitionV55, which also throws if it is unknown. Only Bytes
        /// and Command are set, so LengthList and Action stay null.
        /// </summary>
        public MessageDefinitions(string Message)
        {
            if (Message != null)
            {
                if (Message.Length == 2)
                {
                    var LIstOfDef = new MessageDefinitionV55();
                    Bytes = LIstOfDef.MessageDefinition(Message.ToUpper());
                    Command = Message.ToUpper();
                }
                else
                {
                    throw new NotFoundMessageDefinitionException("MessageDefination To Long " + Message);
                }
            }
            else
            {
                throw new NotFoundMessageDefinitionException("MessageDefination Not Found " + Message);
            }
        }


    }
    public class NotFoundMessageDefinitionException : Exception
    {
        public NotFoundMessageDefinitionException(string message) : base(message)
        {
        }
    }
}
