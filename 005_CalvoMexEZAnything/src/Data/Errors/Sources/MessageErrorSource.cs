/*
 * Acts as the error source for a single message definition, resolving error codes to error kinds
 * and describing itself through the definition's message type and command bytes. Only common codes
 * can be resolved, to a kind tagged with this source; every other code raises
 * InvalidErrorCodeException.
 */
using System;
using CalvoMex.EZAnything.Data.Errors.Interfaces.Extensions;
using CalvoMex.EZAnything.Data.Errors.Abstract;
using CalvoMex.EZAnything.Data.Errors.Interfaces;
using CalvoMex.EZAnything.Data.MessageDefinitions;

namespace CalvoMex.EZAnything.Data.Errors.Sources
{
    public class MessageErrorSource : Error.Source, IErrorSource
    {
        private readonly MessageDefinitions.MessageDefinitions _messageDefinition;

        public MessageType Command => _messageDefinition.MessageType;

        public IErrorKind this[Error.Code code]
        {
            get
            {
                try
                {
                    // A common code missing from the common table is logged and then treated the
                    // same as a non-common code.
                    if (code.IsCommon) return Common.Error.GetKind(code).WithSource(this);
                }
                catch (System.Collections.Generic.KeyNotFoundException)
                {
                    Console.WriteLine($"Unrecognize error code {code} from {this}." +
                        "This EZAnything is probably out-of-date.");
                }

                throw new InvalidErrorCodeException(code, this);
            }
        }

        public Specifier Specifier
        {
            get
            {
                // Reads the first two definition bytes as main and sub command, so the definition
                // must hold at least two bytes.
                var mainCommand = _messageDefinition.Bytes[0];
                var subCommand = _messageDefinition.Bytes[1];
                return Specifier.CreateCommand(mainCommand, subCommand);
            }
        }

        public MessageErrorSource(MessageDefinitions.MessageDefinitions messageDefinition)
        {
            _messageDefinition = messageDefinition ?? throw new ArgumentNullException(nameof(messageDefinition));
        }

        public override string ToString() => $"{Command} command";
    }
}
