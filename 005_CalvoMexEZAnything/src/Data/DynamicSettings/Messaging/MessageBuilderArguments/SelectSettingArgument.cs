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
    public struct SelectSettingArgument : IDynamicSettingArgument
    {
        /// <summary>
        /// <para>The list of all of the <see cref="DynamicSettingInfo.Key"/>s that were requested.</para>
        /// </summary>
        public IReadOnlyList<DynamicSettingInfo.Key> Keys
        {
            // Holds distinct keys in first-seen order; it is null on a default-constructed struct.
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
        /// <para>Sets <see cref="Command"/> to the given <see cref="DynamicSettingMessage.MessageCommand"/> and stows <paramref name="settingKey"/> as the only item that <see cref="Keys"/>.</para>
        /// </summary>
        /// <exception cref="ArgumentException">Unless <paramref name="command"/> is <see cref="DynamicSettingMessage.MessageCommand.GetValues"/>, <see cref="DynamicSettingMessage.MessageCommand.GetDefaults"/>, <see cref="DynamicSettingMessage.MessageCommand.SetDefaults"/>, or <see cref="DynamicSettingMessage.MessageCommand.GetNames"/>.</exception>
        public SelectSettingArgument(DynamicSettingMessage.MessageCommand command, DynamicSettingInfo.Key settingKey) : this(command, Enumerable.Repeat(settingKey, 1))
        {
        }

        /// <summary>
        /// <para>Sets <see cref="Command"/> to the given <see cref="DynamicSettingMessage.MessageCommand"/> and stows <paramref name="settingKeys"/> as an ordered list that <see cref="Keys"/>.</para>
        /// </summary>
        /// <exception cref="ArgumentException">Unless <paramref name="command"/> is <see cref="DynamicSettingMessage.MessageCommand.GetValues"/>, <see cref="DynamicSettingMessage.MessageCommand.GetDefaults"/>, <see cref="DynamicSettingMessage.MessageCommand.SetDefaults"/>, or <see cref="DynamicSettingMessage.MessageCommand.GetNames"/>.</exception>
        /// <exception cref="ArgumentException">If <paramref name="settingKeys"/> has no items.</exception>
        public SelectSettingArgument(DynamicSettingMessage.MessageCommand command, IEnumerable<DynamicSettingInfo.Key> settingKeys)
        {
            // Only these four commands take a plain list of keys; SetValues needs values and goes
            // through SetSettingArgument.
            if (!((command == DynamicSettingMessage.MessageCommand.GetValues)
                || (command == DynamicSettingMessage.MessageCommand.GetDefaults)
                || (command == DynamicSettingMessage.MessageCommand.SetDefaults)
                || (command == DynamicSettingMessage.MessageCommand.GetNames)))
            {
                throw new ArgumentException("Invalid MessageCommand.", nameof(command));
            }
            else
            {
                Command = command;
            }

            // Rejects an empty list before building Keys. A null settingKeys throws from Any()
            // instead of getting this message.
            if (!settingKeys.Any()) throw new ArgumentException("Must specify at least one key.", nameof(settingKeys));
            // Duplicates are removed with Distinct, which keeps the first occurrence. Keys passed
            // as [5, 3, 5] become [5, 3], so the device is asked about each key only once.
            Keys = settingKeys.Distinct().ToList().AsReadOnly();
        }



        /// <summary>
        /// <para>Outputs a byte-array representation of the message configured by this instance.</para>
        /// </summary>
        /// <exception cref="InvalidOperationException">If <see cref="Command"/> is set to an invalid value.</exception>
        byte[] IDynamicSettingArgument.GetMessageDataBytes()
        {
            // The payload starts as the default value and is filled by Add. Each key is narrowed
            // to ushort, which is the wire width of a key.
            var payload = default(SequencePayload<UShortPayload>);
            foreach (var key in Keys) payload.Add(new UShortPayload { Value = (ushort)key });

            DynamicSettingMessage message;
            // The same key payload is wrapped in a different command message depending on Command;
            // the payload itself does not change.
            switch (Command)
            {
                case DynamicSettingMessage.MessageCommand.GetDefaults:
                    message = new Messaging.GetDefaultsCommandMessage(payload);
                    break;
                case DynamicSettingMessage.MessageCommand.SetDefaults:
                    message = new Messaging.SetDefaultsCommandMessage(payload);
                    break;
                case DynamicSettingMessage.MessageCommand.GetValues:
                    message = new Messaging.GetValuesCommandMessage(payload);
                    break;
                case DynamicSettingMessage.MessageCommand.GetNames:
                    message = new Messaging.GetNamesCommandMessage(payload);
                    break;
                default:
                    // Reached only when the struct was default-constructed or built through a path
                    // that skipped the constructor check.
                    throw new InvalidOperationException($"{nameof(Command)} is set to an invalid value: {Command}.");
            }

            var output = message.GenerateMessageDataBytes().ToArray();
            return output;
        }

        /// <summary>
        /// <para>A textual representation of this instance in the form of <c>SelectSettingArgument => <number-of-keys> setting key(s)</c>.</para>
        /// </summary>
        public override string ToString() => $"{nameof(SelectSettingArgument)} => {Keys.Count} setting key(s):" + DynamicSettingMessage.PrintKeys(Keys);
    }
}
