using CalvoMex.EZAnything.Data.DynamicSettings.Messaging.Interfaces;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CalvoMex.EZAnything.Data.DynamicSettings.Messaging.EventArgs
{
    /// <summary>
    /// Event data for messages that carry setting keys. The type and command are checked against
    /// their enums so a malformed header cannot produce an undefined value.
    /// </summary>
    internal class ReceivedKeysEventArgs : System.EventArgs, IDynamicSettingEventArgs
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
        /// <para>The list of all of the <see cref="DynamicSettingInfo.Key"/>s that were requested.</para>
        /// </summary>
        public IEnumerable<DynamicSettingInfo.Key> Keys
        {
            get;
        }

        /// <summary>
        /// <para>Sets the properties of this instance based on the given arguments.</para>
        /// </summary>
        /// <exception cref="ArgumentNullException">If <paramref name="settingKeys"/> is null.</exception>
        public ReceivedKeysEventArgs(MessageType messageType, DynamicSettingMessage.MessageCommand command, IEnumerable<DynamicSettingInfo.Key> settingKeys)
        {
            // Enum.IsDefined rejects numeric values that have no named member, such as a value
            // cast from a raw byte.
            if (!Enum.IsDefined(typeof(MessageType), messageType)) throw new ArgumentException("Not a valid MessageType!", nameof(messageType));
            else MessageType = messageType;

            if (!Enum.IsDefined(typeof(DynamicSettingMessage.MessageCommand), command)) throw new ArgumentException("Not a valid MessageCommand!", nameof(command));
            else Command = command;

            // The sequence is copied into an array, so later changes to the source do not reach
            // subscribers. A null input leaves null, which fails the array test and throws.
            if (!((Keys = settingKeys?.ToArray()) is DynamicSettingInfo.Key[])) throw new ArgumentNullException(nameof(settingKeys));
        }

        /// <summary>
        /// <para>A textual representation of this instance in the form of <c>ReceivedKeysEventArgs => <number-of-keys> setting key(s)</c>.</para>
        /// </summary>
        public override string ToString() => $"{nameof(ReceivedKeysEventArgs)} => {Keys.Count()} setting key(s):" + DynamicSettingMessage.PrintKeys(Keys);
    }
}
