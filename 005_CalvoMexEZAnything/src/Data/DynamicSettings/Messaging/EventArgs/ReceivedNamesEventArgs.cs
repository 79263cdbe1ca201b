using CalvoMex.EZAnything.Data.DynamicSettings.Messaging.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalvoMex.EZAnything.Data.DynamicSettings.Messaging.EventArgs
{
    /// <summary>
    /// Event data for messages that carry setting names, with the same header validation as the key
    /// variant.
    /// </summary>
    internal class ReceivedNamesEventArgs : System.EventArgs, IDynamicSettingEventArgs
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
        /// <para>The list of all of the <see cref="DynamicSettingName"/>s that were requested.</para>
        /// </summary>
        public IEnumerable<DynamicSettingName> Names
        {
            get;
        }

        /// <summary>
        /// <para>Sets the properties of this instance based on the given arguments.</para>
        /// </summary>
        /// <exception cref="ArgumentNullException">If <paramref name="keyNames"/> is null.</exception>
        public ReceivedNamesEventArgs(MessageType messageType, DynamicSettingMessage.MessageCommand command, IEnumerable<DynamicSettingName> keyNames)
        {
            // Undefined enum values are rejected here rather than passed on to handlers.
            if (!Enum.IsDefined(typeof(MessageType), messageType)) throw new ArgumentException("Not a valid MessageType!", nameof(messageType));
            else MessageType = messageType;

            if (!Enum.IsDefined(typeof(DynamicSettingMessage.MessageCommand), command)) throw new ArgumentException("Not a valid MessageCommand!", nameof(command));
            else Command = command;

            // The names are snapshotted into an array. A null keyNames yields null and throws
            // ArgumentNullException.
            if (!((Names = keyNames?.ToArray()) is DynamicSettingName[])) throw new ArgumentNullException(nameof(keyNames));
        }

        /// <summary>
        /// <para>A textual representation of this instance in the form of <c>ReceivedNamesEventArgs => <number-of-keys> setting name(s)</c>.</para>
        /// </summary>
        public override string ToString() => $"{nameof(ReceivedNamesEventArgs)} => {Names.Count()} setting name(s):" + DynamicSettingName.PrintMany(Names);
    }
}
