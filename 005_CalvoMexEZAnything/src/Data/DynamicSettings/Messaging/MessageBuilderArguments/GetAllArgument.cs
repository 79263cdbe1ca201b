using CalvoMex.EZAnything.Data.DynamicSettings.Messaging.Interfaces;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;
using System;
using System.Linq;

namespace CalvoMex.EZAnything.Data.DynamicSettings.Messaging.MessageBuilderArguments
{
    /// <summary>
    /// <para>An argument that can be passed to a <see cref="DynamicSettingMessageBuilder"/> object.</para>
    /// </summary>
    /// <seealso cref="IDynamicSettingArgument"/>
    public struct GetAllArgument : IDynamicSettingArgument
    {
        /// <summary>
        /// <para>The <see cref="DynamicSettingMessage.MessageCommand"/> that was given.</para>
        /// </summary>
        public DynamicSettingMessage.MessageCommand Command
        {
            // Read-only; it can only be set in the constructor. A default instance holds the
            // enum's zero value, which GetMessageDataBytes rejects unless that value is
            // GetAllKeys.
            get;
        }

        /// <summary>
        /// <para>Sets <see cref="Command"/> to the given <see cref="DynamicSettingMessage.MessageCommand"/>.</para>
        /// </summary>
        /// <exception cref="ArgumentException">Unless <paramref name="command"/> is <see cref="DynamicSettingMessage.MessageCommand.GetAllKeys"/>.</exception>
        public GetAllArgument(DynamicSettingMessage.MessageCommand command)
        {
            // Only GetAllKeys is accepted, because it is the only command that takes no setting
            // keys.
            if (command != DynamicSettingMessage.MessageCommand.GetAllKeys) throw new ArgumentException("Invalid MessageCommand.", nameof(command));
            Command = command;
        }

        /// <summary>
        /// <para>Outputs a byte-array representation of the message configured by this instance.</para>
        /// </summary>
        /// <exception cref="InvalidOperationException">If <see cref="Command"/> is set to an invalid value.</exception>
        byte[] IDynamicSettingArgument.GetMessageDataBytes()
        {
            // The switch guards against a default-constructed struct, which skips the constructor
            // check and can hold any command.
            DynamicSettingMessage generator;
            switch (Command)
            {
                case DynamicSettingMessage.MessageCommand.GetAllKeys:
                    generator = new Messaging.GetAllKeysCommandMessage();
                    break;
                default:
                    throw new InvalidOperationException($"{nameof(Command)} is set to an invalid value: {Command}.");
            }

            // The message serializes itself; this argument only picks which message type to build.
            var output = generator.GenerateMessageDataBytes().ToArray();
            return output;
        }

        /// <summary>
        /// <para>A textual representation of this instance in the form of <c>GetAllArgument</c>.</para>
        /// </summary>
        public override string ToString() => $"{nameof(GetAllArgument)}";
    }
}
