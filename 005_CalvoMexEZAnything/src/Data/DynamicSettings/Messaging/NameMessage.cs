using CalvoMex.EZAnything.Data.DynamicSettings.Messaging;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CalvoMex.EZAnything.Data.DynamicSettings.Messaging
{
    /// <summary>
    /// <para>A <see cref="SequencePayloadMessage{SettingNamePayload}"/> used to send a set of <see cref="SettingNamePayload"/>s as a <see cref="SequencePayload{SettingNamePayload}"/>.</para>
    /// </summary>
    public abstract class NameMessage : SequencePayloadMessage<NameMessage.SettingNamePayload>
    {
        /// <inheritdoc/>
        public NameMessage(MessageCommand command, MessageType type, SequencePayload<SettingNamePayload> names)
            : base(command, type, names)
        {
        }

        /// <summary>
        /// Parsing goes through the shared payload parser, so the bytes must hold a sequence of
        /// key-and-name pairs laid out as GetPayloadBytes writes them.
        /// </summary>
        public static SequencePayload<SettingNamePayload> ParseNamePayloads(byte[] payload) => PayloadMessage.ParsePayload<SequencePayload<SettingNamePayload>>(payload);

        /// <summary>
        /// Same layout as ParseNamePayloads, but reports failure through the return value instead
        /// of throwing.
        /// </summary>
        public static bool TryParseNamePayloads(byte[] payload, out SequencePayload<SettingNamePayload> names) => PayloadMessage.TryParsePayload(payload, out names);

        /// <summary>
        /// Builds a numbered, multi-line listing for logs and ToString output; each name is
        /// prefixed by its zero-based position in the sequence.
        /// </summary>
        public static string PrintSettingNames(IEnumerable<SettingNamePayload> names)
        {
            // A null sequence yields an empty string rather than an exception, so callers can
            // print an unfilled result.
            if (names is null) return string.Empty;
            var index = 0;
            // The listing starts and ends with a newline, so it can follow a summary such as "3
            // setting name(s):" on its own lines. For two names the output is "\n[0] ...\n[1]
            // ...\n\n".
            var output = "\n";
            // String concatenation in a loop is fine for the short lists this prints, but it
            // copies the whole string on every item.
            foreach (var kn in names) output += $"[{index++}] {kn}\n";
            output += "\n";
            return output;
        }

        /// <summary>
        /// <para>Contains business logic about how to parse a <see cref="SettingNamePayload"/> from bytes and how to produce a <see cref="IEnumerable{Byte}"/> of byte values when given a <see cref="SettingNamePayload"/>.</para>
        /// </summary>
        public struct SettingNamePayload : ISizedPayload, IEquatable<SettingNamePayload>
        {
            /// <summary>
            /// <para>The <see cref="UShortPayload"/> used to represent a key of a <see cref="DynamicSettingInfo"/> object.</para>
            /// </summary>
            public UShortPayload Key;
            /// <summary>
            /// <para>The <see cref="StringASCIIPayload"/> used to represent the name of a <see cref="DynamicSettingInfo.Key"/> object.</para>
            /// </summary>
            public StringASCIIPayload Name;

            /// <summary>
            /// <para>Produces a combination of <see cref="byte"/> values that contain the following payloads:</para>
            /// <list type="number">
            /// <item><see cref="Key"/></item>
            /// <item><see cref="Name"/></item>
            /// </list>
            /// </summary>
            public IEnumerable<byte> GetPayloadBytes() => Key.GetPayloadBytes().Concat(Name.GetPayloadBytes());

            /// <summary>
            /// <para>Sets <see cref="Key"/> and <see cref="Name"/> to values parsed from the given payload bytes and index using business logic.</para>
            /// </summary>
            /// <exception cref="ArgumentNullException"/>
            /// <exception cref="ArgumentOutOfRangeException"/>
            public void ParsePayloadBytes(byte[] payload, ref int index)
            {
                // The key is read first and the name second, matching GetPayloadBytes; index
                // advances past both, so the next pair in a sequence starts where this one ended.
                Key.ParsePayloadBytes(payload, ref index);
                Name.ParsePayloadBytes(payload, ref index);
            }

            /// <summary>
            /// <para>Sets <see cref="Key"/> and <see cref="Name"/> to values parsed from the given payload bytes and starting from the given index using business logic.</para>
            /// </summary>
            /// <exception cref="ArgumentNullException"/>
            /// <exception cref="ArgumentOutOfRangeException"/>
            public void ParsePayloadBytes(byte[] payload, int index)
            {
                // The index is a copy here, so the caller's position does not move; use the ref
                // overload when parsing several pairs in a row.
                ParsePayloadBytes(payload, ref index);
            }

            /// <summary>
            /// <para>A textual representation of this instance in the form of <i>(<see cref="Key"/>) "<see cref="Name"/>"</i>.</para>
            /// </summary>
            public override string ToString() => $"({Key}) \"{Name}\"";

            /// <inheritdoc/>
            public override bool Equals(object obj) => obj is SettingNamePayload other ? Equals(other) : false;
            /// <inheritdoc/>
            public bool Equals(SettingNamePayload other) => Key.Equals(other.Key)
                && Name == other.Name;
            /// <inheritdoc/>
            public override int GetHashCode() => (unchecked(1256694258 * -1521134295)
                + Key.GetHashCode())
                * -1521134295 + EqualityComparer<string>.Default.GetHashCode((string)Name);
            /// <inheritdoc/>
            public static bool operator ==(SettingNamePayload left, SettingNamePayload right) => left.Equals(right);
            /// <inheritdoc/>
            public static bool operator !=(SettingNamePayload left, SettingNamePayload right) => !(left == right);
        }
    }

    // GetAllKeys

    /// <summary>
    /// <para>Used to send a command to get all of the settings available on the device.</para>
    /// </summary>
    public class GetAllKeysCommandMessage : EmptyPayloadMessage
    {
        /// <summary>
        /// <para>Sets the properties of this instance to be used to get every setting on the device using messages.</para>
        /// </summary>
        public GetAllKeysCommandMessage() : base(MessageCommand.GetAllKeys, MessageType.Command)
        {
        }
    }

    /// <summary>
    /// <para>Initialized when a response message is received from a EZ-Scan+ device with the entire list of setting available on that device.</para>
    /// </summary>
    public class GetAllKeysResponseMessage : KeyMessage
    {
        /// <summary>
        /// <para>Sets the properties of this instance to be connected with all of the settings available on a device.</para>
        /// </summary>
        public GetAllKeysResponseMessage(SequencePayload<UShortPayload> payload) : base(MessageCommand.GetAllKeys, MessageType.Response, payload)
        {
        }
    }

    // GetValues:

    /// <summary>
    /// <para>Sent to a device to get the values of a set of <see cref="DynamicSettingInfo.Key"/> objects from a device.</para>
    /// </summary>
    public class GetValuesCommandMessage : KeyMessage
    {
        /// <summary>
        /// <para>Sets the properties of this instance to the nuance of this message command type and to make a sequence out of the given payload.</para>
        /// </summary>
        public GetValuesCommandMessage(SequencePayload<UShortPayload> payload) : base(MessageCommand.GetValues, MessageType.Command, payload)
        {
        }
    }

    /// <summary>
    /// <para>Received from a device and contains the values of the queried <see cref="DynamicSettingInfo.Key"/> objects.</para>
    /// </summary>
    public class GetValuesResponseMessage : ValueMessage
    {
        /// <summary>
        /// <para>Sets the properties of this instance to the nuance of this message command type and to make a sequence out of the given payload.</para>
        /// </summary>
        public GetValuesResponseMessage(SequencePayload<SettingValuePayload> payload) : base(MessageCommand.GetValues, MessageType.Response, payload)
        {
        }
    }

    // SetValues:

    /// <summary>
    /// <para>Sent to a device to set the values of a set of <see cref="DynamicSettingValue"/> objects.</para>
    /// </summary>
    public class SetValuesCommandMessage : ValueMessage
    {
        /// <summary>
        /// <para>Sets the properties of this instance to the nuance of this message command type and to make a sequence out of the given payload.</para>
        /// </summary>
        public SetValuesCommandMessage(SequencePayload<SettingValuePayload> payload) : base(MessageCommand.SetValues, MessageType.Command, payload)
        {
        }
    }

    /// <summary>
    /// <para>Received from a device and contains the values that were set.</para>
    /// </summary>
    public class SetValuesResponseMessage : ValueMessage
    {
        /// <summary>
        /// <para>Sets the properties of this instance to the nuance of this message command type and to make a sequence out of the given payload.</para>
        /// </summary>
        public SetValuesResponseMessage(SequencePayload<SettingValuePayload> payload) : base(MessageCommand.SetValues, MessageType.Response, payload)
        {
        }
    }

    // GetNames:

    /// <summary>
    /// <para>Sent to a device to get the names of a set of <see cref="DynamicSettingInfo.Key"/> objects.</para>
    /// </summary>
    public class GetNamesCommandMessage : KeyMessage
    {
        /// <summary>
        /// <para>Sets the properties of this instance to the nuance of this message command type and to make a sequence out of the given payload.</para>
        /// </summary>
        public GetNamesCommandMessage(SequencePayload<UShortPayload> payload) : base(MessageCommand.GetNames, MessageType.Command, payload)
        {
        }
    }

    /// <summary>
    /// <para>Sent by a device as a response to receiving a <see cref="GetNamesCommandMessage"/> and carries the names of the queried settings as a <see cref="SequencePayload{SettingNamePayload}"/>.</para>
    /// </summary>
    public class GetNamesResponseMessage : SequencePayloadMessage<NameMessage.SettingNamePayload>
    {
        /// <summary>
        /// <para>Sets the properties of this instance to the nuance of this message command type and to make a sequence out of the given payload.</para>
        /// </summary>
        public GetNamesResponseMessage(SequencePayload<NameMessage.SettingNamePayload> names) : base(MessageCommand.GetNames, MessageType.Response, names)
        {
        }
    }

    // GetDefaults:

    /// <summary>
    /// <para>Sent to a device to get the default values of a set of <see cref="DynamicSettingInfo.Key"/> objects.</para>
    /// </summary>
    public class GetDefaultsCommandMessage : KeyMessage
    {
        /// <summary>
        /// <para>Sets the properties of this instance to the nuance of this message command type and to make a sequence out of the given payload.</para>
        /// </summary>
        public GetDefaultsCommandMessage(SequencePayload<UShortPayload> payload) : base(MessageCommand.GetDefaults, MessageType.Command, payload)
        {
        }
    }

    /// <summary>
    /// <para>
    /// Sent by a device as a response to receiving a <see cref="GetDefaultsCommandMessage"/> and carries the default values of
    /// the queried settings as a <see cref="SequencePayloadMessage{SettingValuePayload}"/>.
    /// </para>
    /// </summary>
    public class GetDefaultsResponseMessage : ValueMessage
    {
        /// <summary>
        /// <para>Sets the properties of this instance to the nuance of this message command type and to make a sequence out of the given payload.</para>
        /// </summary>
        public GetDefaultsResponseMessage(SequencePayload<SettingValuePayload> payload) : base(MessageCommand.GetDefaults, MessageType.Response, payload)
        {
        }
    }

    // SetDefaults:

    /// <summary>
    /// <para>Sent to a device to reset a set of <see cref="DynamicSettingInfo.Key"/> objects to their default values.
    /// </para></summary>
    public class SetDefaultsCommandMessage : KeyMessage
    {
        /// <summary>
        /// <para>Sets the properties of this instance to the nuance of this message command type and to make a sequence out of the given payload.</para>
        /// </summary>
        public SetDefaultsCommandMessage(SequencePayload<UShortPayload> payload) : base(MessageCommand.SetDefaults, MessageType.Command, payload)
        {
        }
    }

    /// <summary>
    /// <para>Sent by a device as a response to receiving a <see cref="SetDefaultsCommandMessage"/> and carries the keys of
    /// the affected settings as a <see cref="SequencePayload{UShortPayload}"/>.</para>
    /// </summary>
    public class SetDefaultsResponseMessage : KeyMessage
    {
        /// <summary>
        /// <para>Sets the properties of this instance to the nuance of this message command type and to make a sequence out of the given payload.</para>
        /// </summary>
        public SetDefaultsResponseMessage(SequencePayload<UShortPayload> payload) : base(MessageCommand.SetDefaults, MessageType.Response, payload)
        {
        }
    }
}
