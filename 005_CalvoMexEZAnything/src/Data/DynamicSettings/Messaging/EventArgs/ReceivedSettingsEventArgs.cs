using CalvoMex.EZAnything.Data.DynamicSettings.Messaging.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalvoMex.EZAnything.Data.DynamicSettings.Messaging.EventArgs
{
    /// <summary>
    /// Event data for messages that carry setting values, with the same header checks.
    /// </summary>
    internal class ReceivedSettingsEventArgs : System.EventArgs, IDynamicSettingEventArgs
    {
        /// <inheritdoc/>
        public MessageType MessageType
        {
            get;
        }

        /// <inheritdoc/>
        public DynamicSettingMessage.MessageCommand Command
        {
            get;
        }

        /// <summary>
        /// <para>The list of all of the <see cref="DynamicSettingValue"/>s that were requested.</para>
        /// </summary>
        public IEnumerable<DynamicSettingValue> Settings
        {
            get;
        }

        /// <summary>
        /// <para>Sets the properties of this instance based on the given arguments.</para>
        /// </summary>
        /// <exception cref="ArgumentNullException">If <paramref name="settings"/> is null.</exception>
        public ReceivedSettingsEventArgs(MessageType messageType, DynamicSettingMessage.MessageCommand command, IEnumerable<DynamicSettingValue> settings)
        {
            // Only named enum members are accepted, so handlers can switch on MessageType safely.
            if (!Enum.IsDefined(typeof(MessageType), messageType)) throw new ArgumentException("Not a valid MessageType!", nameof(messageType));
            else MessageType = messageType;

            if (!Enum.IsDefined(typeof(DynamicSettingMessage.MessageCommand), command)) throw new ArgumentException("Not a valid MessageCommand!", nameof(command));
            else Command = command;

            // The settings are materialized once as an array. A null input fails the type test and
            // throws ArgumentNullException.
            if (!((Settings = settings?.ToArray()) is DynamicSettingValue[])) throw new ArgumentNullException(nameof(settings));
        }

        /// <summary>
        /// <para>A textual representation of this instance in the form of <c>ReceivedSettingsEventArgs => <number-of-keys> setting value(s)</c>.</para>
        /// </summary>
        public override string ToString() => $"{nameof(ReceivedSettingsEventArgs)} => {Settings.Count()} setting value(s):" + DynamicSettingValue.PrintMany(Settings);
    }
}
