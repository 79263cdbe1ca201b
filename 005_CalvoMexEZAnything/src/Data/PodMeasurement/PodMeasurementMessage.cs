/*
 * Defines the message types for a pod-measurement subcommand. A base class reads the inherited
 * command as a one-letter MessageCommand. Abstract subclasses cover messages with no payload, with
 * a sequence of UShortPayload keys, or with a sequence of key/typed-value pairs. The static
 * helpers call the base class's generic parsers with this command type and a start offset of zero.
 * Others turn keys or setting values into indexed text. MeasurementValuePayload writes its key
 * bytes and then its typed-value bytes, and reads them back in the same order through one shared
 * index.
 */
using CalvoMex.Data;
using CalvoMex.Enums;
using CalvoMex.EZAnything.Data.DynamicSettings.Messaging;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;
using CalvoMex.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static CalvoMex.EZAnything.Data.DynamicSettings.Messaging.DynamicSettingMessage;

namespace CalvoMex.EZAnything.Data.PodMeasurement
{
    public abstract class PodMeasurementMessage : SubcommandMessage
    {
        #region Classes
        /// <summary>
        /// One measurement entry on the wire is the key's bytes followed directly by the typed
        /// value's bytes, with no separator, so each part's own parser decides where it ends.
        /// </summary>
        public struct MeasurementValuePayload : ISizedPayload, IEquatable<MeasurementValuePayload>
        {
            public UShortPayload Key;
            public DataTypeValuePayload TypedValue;
            #region IPayload Methods
            public IEnumerable<byte> GetPayloadBytes()
                => Key.GetPayloadBytes().Concat(TypedValue.GetPayloadBytes());
            /// <summary>
            /// Both parsers advance the same index, so afterwards it points just past the value.
            /// The key must be read first to match the order used by GetPayloadBytes.
            /// </summary>
            public void ParsePayloadBytes(byte[] payload, ref int index)
            {
                Key.ParsePayloadBytes(payload, ref index);
                TypedValue.ParsePayloadBytes(payload, ref index);
            }
            /// <summary>
            /// The caller's index is passed by value, so the advanced position is discarded.
            /// </summary>
            public void ParsePayloadBytes(byte[] payload, int index = 0) => ParsePayloadBytes(payload, ref index);
            #endregion
            public override string ToString()
                => string.Format("({0}): {1}", Key, TypedValue);
            public override bool Equals(object obj)
                => obj is MeasurementValuePayload measurementValuePayload && Equals(measurementValuePayload);
            public bool Equals(MeasurementValuePayload other)
                => Key.Equals(other.Key) && TypedValue.Equals(other.TypedValue);
            /// <summary>
            /// Combines the two field hashes by multiplying and adding. unchecked is needed because
            /// the constant product overflows, and a constant expression that overflows would
            /// otherwise fail to compile.
            /// </summary>
            public override int GetHashCode()
                => (unchecked(-1377706124 * -1521134295) + Key.GetHashCode()) * -1521134295 + TypedValue.GetHashCode();
            public static bool operator ==(MeasurementValuePayload left, MeasurementValuePayload right)
                => left.Equals(right);
            public static bool operator !=(MeasurementValuePayload left, MeasurementValuePayload right)
                => !(left == right);
        }
        /// <summary>
        /// Each code is the byte value of a letter, and case matters: 'D' reads defaults and 'd'
        /// sets them. None is zero.
        /// </summary>
        public enum MessageCommand : byte
        {
            None = 0x00,
            GetAllKeys = (byte)'A',
            GetValues = (byte)'G',
            SetValues = (byte)'S',
            GetNames = (byte)'N',
            GetDefaults = (byte)'D',
            SetDefaults = (byte)'d',
        }
        #endregion Classes

        /// <summary>
        /// Casts the base class's command value to this enum. A byte with no name here still casts
        /// and yields an unnamed value.
        /// </summary>
        public MessageCommand Command => (MessageCommand)base.Command;
        public PodMeasurementMessage(MessageCommand command, MessageType type, IPayload payload)
            : base(command, type, payload)
        { }

        #region Static Methods
        /// <summary>
        /// Splits data bytes, starting at offset 0, into a command of this enum type and the
        /// payload bytes.
        /// </summary>
        public static (MessageCommand Command, byte[] payload) ParseMessageDataBytes(byte[] dataBytes)
            => ParseMessageDataBytes<MessageCommand>(dataBytes, 0);
        public static bool TryParseMessageDataBytes(byte[] dataBytes, out MessageCommand command, out byte[] payload)
            => TryParseMessageDataBytes(dataBytes, 0, out command, out payload);
        /// <summary>
        /// Output starts with a newline and a tab. Each key follows as "[index] key" plus a tab,
        /// and a newline closes the string, e.g. two keys give "\n\t[0] k0\t[1] k1\t\n". A null
        /// input gives an empty string, and an empty sequence gives "\n\t\n".
        /// </summary>
        public static string PrintKeys(IEnumerable<PodMeasurementInfo.Key> keys)
        {
            if (keys == null)
            {
                return string.Empty;
            }
            int i = 0;
            string print = "\n\t";
            foreach (var k in keys)
            {
                print += string.Format("[{0}] {1}\t", i++, k);
            }
            return print + "\n";
        }
        /// <summary>
        /// Each setting starts a new line as "[index] setting". If its typed value is an array,
        /// each row follows on its own line, opening with "| " and with its elements wrapped in
        /// braces. The text ends with a newline, and a null input returns an empty string.
        /// </summary>
        public static string PrintSettingValues(IEnumerable<SettingValuePayload> settings)
        {
            if (settings == null)
            {
                return string.Empty;
            }

            int i = 0;
            var print = new StringBuilder();
            foreach (SettingValuePayload val in settings ?? Enumerable.Empty<SettingValuePayload>())
            {
                print.AppendLine().Append(string.Format("[{0}] {1}", i++, val));
                (DataType type, object value) = (DataTypeValue)val.TypedValue;
                if (type.IsArray())
                {
                    bool firstLine = true;
                    Array array = (Array)value;
                    array.ForEachRowMajor(indices =>
                    {
                        // A last index of zero starts a new row: the previous row is closed unless
                        // none is open, and a new line begins. For a 2x3 array the second row
                        // prints as "| [1] { a, b, c }", and a one-dimensional array prints as "|
                        // { a, b, c }" with no index prefix.
                        if (indices[indices.Length - 1] <= 0)
                        {
                            if (!firstLine)
                            {
                                print.Append(" }");
                            }
                            print.AppendLine().Append("| ");
                            // The bracket prefix lists every index except the last, e.g. indices
                            // [0, 1, 0] of a 3-D array give "[0, 1] ".
                            if (indices.Length > 1)
                            {
                                print.Append(string.Format("[{0}", indices[0]));
                                for (int j = 1; j < indices.Length - 1; j++)
                                {
                                    print.Append(string.Format(", {0}", indices[j]));
                                }
                                print.Append("] ");
                            }
                            print.Append("{ ");
                            firstLine = false;
                        }
                        else
                        {
                            print.Append(", ");
                        }
                        print.Append(array.GetValue(indices));
                    });
                    // Closes the last row. It is skipped when the array had no elements, because
                    // no row was opened.
                    if (!firstLine)
                    {
                        print.Append(" }");
                    }
                }
            }
            return print.AppendLine().ToString();
        }
        #endregion
    }
    /// <summary>
    /// A message with no payload: the base gets null, and the hiding Payload property always
    /// returns null.
    /// </summary>
    public abstract class EmptyPayloadMessage : PodMeasurementMessage
    {
        public new IPayload Payload => null;
        
        public EmptyPayloadMessage(MessageCommand command, MessageType type) 
            : base(command, type, null)
        { }
    }
    /// <summary>
    /// A message whose payload is a sequence of sized struct entries. Payload hides the base
    /// property and casts its value to that sequence type.
    /// </summary>
    public abstract class SequencePayloadMessage<TPayload> : PodMeasurementMessage
        where TPayload : struct, ISizedPayload
    {
        public new SequencePayload<TPayload> Payload => (SequencePayload<TPayload>)base.Payload;

        public SequencePayloadMessage(MessageCommand command, MessageType type, SequencePayload<TPayload> payload)
            : base(command, type, payload)
        { }
    }
    /// <summary>
    /// Payload is a sequence of UShortPayload keys. The static helpers parse raw payload bytes into
    /// that sequence through the base class's generic parsers, and the Try form reports the outcome
    /// as a bool.
    /// </summary>
    public abstract class KeyMessage : SequencePayloadMessage<UShortPayload>
    {
        public KeyMessage(MessageCommand command, MessageType type, SequencePayload<UShortPayload> payload)
            : base(command, type, payload)
        { }

        #region Static Methods
        public static SequencePayload<UShortPayload> ParseKeyPayloads(byte[] payload)
            => ParsePayload<SequencePayload<UShortPayload>>(payload);
        public static bool TryParseKeyPayloads(byte[] payload, out SequencePayload<UShortPayload> keys)
            => TryParsePayload(payload, out keys);
        #endregion
    }
    /// <summary>
    /// Payload is a sequence of MeasurementValuePayload key/value pairs, parsed from raw bytes
    /// through the base class's generic parsers.
    /// </summary>
    public abstract class ValueMessage : SequencePayloadMessage<PodMeasurementMessage.MeasurementValuePayload>
    {
        public ValueMessage(MessageCommand command, MessageType type, SequencePayload<MeasurementValuePayload> payload)
            : base(command, type, payload)
        { }

        #region Static Methods
        public static SequencePayload<MeasurementValuePayload> ParseValuePayloads(byte[] payload)
            => ParsePayload<SequencePayload<MeasurementValuePayload>>(payload);
        public static bool TryParseValuePayloads(byte[] payload, out SequencePayload<MeasurementValuePayload> value)
            => TryParsePayload(payload, out value);
        #endregion
    }
}
