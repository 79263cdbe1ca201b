using CalvoMex.EZAnything.Data.DynamicSettings.Messaging.Interfaces;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalvoMex.EZAnything.Data.DynamicSettings.Messaging.MessageBuilderArguments
{
    /// <summary>
    /// <para>An argument that can be passed to a <see cref="DynamicSettingMessageBuilder"/> object.</para>
    /// </summary>
    /// <seealso cref="IDynamicSettingArgument"/>
    public partial struct SetSettingArgument : IDynamicSettingArgument
    {
        /// <summary>
        /// <para>The list of all of the <see cref="DynamicSettingValue"/>s that were requested.</para>
        /// </summary>
        public IReadOnlyList<DynamicSettingValue> Settings
        {
            // The list holds the values in the order they were given; this file does not remove
            // duplicates.
            get;
        }

        /// <summary>
        /// <para>The <see cref="DynamicSettingMessage.MessageCommand"/> that was given.</para>
        /// </summary>
        public DynamicSettingMessage.MessageCommand Command
        {
            get;
        }

        /// <summary>
        /// <para>Sets <see cref="Command"/> to the given <see cref="DynamicSettingMessage.MessageCommand"/> and stows <paramref name="setting"/> as the only item that <see cref="Settings"/>.</para>
        /// </summary>
        public SetSettingArgument(DynamicSettingMessage.MessageCommand command, DynamicSettingValue setting) : this(command, Enumerable.Repeat(setting, 1))
        {
        }

        /// <summary>
        /// <para>Outputs a byte-array representation of the message configured by this instance.</para>
        /// </summary>
        /// <exception cref="InvalidOperationException">If <see cref="Command"/> is set to an invalid value.</exception>
        byte[] IDynamicSettingArgument.GetMessageDataBytes()
        {
            var payload = default(SequencePayload<DynamicSettingMessage.SettingValuePayload>);
            // Each value becomes a key narrowed to ushort plus its typed value. Payload order
            // follows Settings order.
            foreach (var setting in Settings) payload.Add(new DynamicSettingMessage.SettingValuePayload { Key = (UShortPayload)(ushort)setting.Key, TypedValue = (DataTypeValuePayload)setting.AsDataTypeValue() });

            DynamicSettingMessage message;
            // SetValues is the only command that carries values. Any other command, including the
            // default one, fails here at serialization time.
            switch (Command)
            {
                case DynamicSettingMessage.MessageCommand.SetValues:
                    message = new Messaging.SetValuesCommandMessage(payload);
                    break;
                default:
                    throw new InvalidOperationException($"{nameof(Command)} is set to an invalid value: {Command}.");
            }

            var output = message.GenerateMessageDataBytes().ToArray();
            return output;
        }

        /// <summary>
        /// <para>A textual representation of this instance in the form of <c>SetSettingArgument => <number-of-values> setting value(s)</c>.</para>
        /// </summary>
        public override string ToString() => $"{nameof(SetSettingArgument)} => {Settings.Count} setting value(s):" + DynamicSettingValue.PrintMany(Settings);
    }
}
