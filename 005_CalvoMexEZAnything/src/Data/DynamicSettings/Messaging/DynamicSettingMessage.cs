/*
 * Base for the dynamic-setting subcommand messages. It maps the command byte onto the
 * MessageCommand letters, parses a command and payload from the start of the data bytes, and
 * formats key and value payloads as indented text for logs. SettingValuePayload is the wire item
 * for one setting: a 16-bit key followed by a typed value, written and read in that order.
 */
namespace CalvoMex.EZAnything.Data.DynamicSettings.Messaging
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using CalvoMex.Data;
    using CalvoMex.Enums;
    using CalvoMex.EZAnything.Data.Payloads;
    using CalvoMex.EZAnything.Data.Payloads.Interfaces;
    using CalvoMex.Extensions;

    public abstract class DynamicSettingMessage
        : SubcommandMessage
    {
        #region Enums

        /// <summary>
        /// Command bytes are ASCII letters; SetDefaults uses lowercase 'd' to differ from
        /// GetDefaults' 'D', and None is 0.
        /// </summary>
        public enum MessageCommand : Byte
        {
            None,
            GetAllKeys      = (Byte)'A',
            GetValues       = (Byte)'G',
            SetValues       = (Byte)'S',
            GetNames        = (Byte)'N',
            GetDefaults     = (Byte)'D',
            SetDefaults     = (Byte)'d',
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Hides the base property and casts its byte to this enum; a byte outside the listed
        /// letters still casts, giving an unnamed value.
        /// </summary>
        public new MessageCommand Command => (MessageCommand)base.Command;

        #endregion

        public DynamicSettingMessage(MessageCommand command, MessageType type, IPayload payload)
            : base(command, type, payload) { }

        #region Parse Message Data Bytes

        /// <summary>
        /// Parsing starts at offset 0 of dataBytes; the base's generic parser splits it into
        /// command and payload.
        /// </summary>
        public static (MessageCommand, Byte[]) ParseMessageDataBytes(Byte[] dataBytes) =>
            ParseMessageDataBytes<MessageCommand>(dataBytes, 0);

        public static Boolean TryParseMessageDataBytes(Byte[] dataBytes, out MessageCommand command, out Byte[] payload) =>
            TryParseMessageDataBytes(dataBytes, 0, out command, out payload);

        #endregion

        #region Print Payloads

        /// <summary>
        /// Returns an empty string for null. Otherwise it builds one tab-separated line, e.g. keys
        /// 3 and 7 give "\n\t[0] 00003\t[1] 00007\t\n", and an empty sequence gives "\n\t\n".
        /// </summary>
        public static String PrintKeys(IEnumerable<DynamicSettingInfo.Key> keys)
        {
            if (keys == null)
                return String.Empty;

            var index = 0;
            var print = "\n\t";
            foreach (var key in keys)
                print += $"[{index++}] {key}\t";

            return print + '\n';
        }

        /// <summary>
        /// Each setting starts a new line as "[index] (key): value", and an array value adds one
        /// more line per row after it.
        /// </summary>
        public static String PrintSettingValues(IEnumerable<SettingValuePayload> settings)
        {
            if (settings == null)
                return String.Empty;

            var index = 0;
            var print = new StringBuilder();
            foreach (var setting in settings ?? Enumerable.Empty<SettingValuePayload>())
            {
                print.AppendLine().Append($"[{index++}] {setting}");
                var (type, value) = (DataTypeValue)setting.TypedValue;
                if (type.IsArray())
                {
                    var firstLine = true;
                    var array = (Array)value;
                    // A new row starts whenever the last index is 0. For example, a 2x3 array
                    // {{1,2,3},{4,5,6}} prints "| [0] { 1, 2, 3 }" then "| [1] { 4, 5, 6 }", and a
                    // one-dimensional {1, 2} prints "| { 1, 2 }" with no index prefix.
                    array.ForEachRowMajor((indices) =>
                    {
                        // for C#, array indices comes first, across all dimensions, then row-major, later dimensions to first index. Within the logic below, we print all indices [1, ..., rank-1] if it is the first index printed, then we just print all rows in the last dimension in the same row (separated by commas).
                        if (indices[indices.Length - 1] <= 0)
                        {
                            // Closes the previous row before opening the next; the first row has
                            // nothing to close.
                            if (!firstLine)
                                print.Append(" }");
                            print.AppendLine().Append("| ");
                            if (indices.Length > 1)
                            {
                                print.Append($"[{indices[0]}");
                                for (var index2 = 1; index2 < indices.Length - 1; ++index2)
                                    print.Append($", {indices[index2]}");
                                print.Append("] ");
                            }
                            print.Append("{ ");
                            firstLine = false;
                        }
                        else
                            print.Append(", ");
                        print.Append(array.GetValue(indices));
                    });
                    // An empty array adds nothing, since firstLine stays true and no closing brace
                    // is written.
                    if (!firstLine)
                        print.Append(" }");
                }
            }

            return print.AppendLine().ToString();
        }

        /// <summary>
        /// The key's bytes come first and the value's follow with no separator; ParsePayloadBytes
        /// reads them in the same order, moving the shared index past each part.
        /// </summary>
        public struct SettingValuePayload : ISizedPayload, IEquatable<SettingValuePayload>
        {
            public UShortPayload        Key;
            public DataTypeValuePayload TypedValue;

            #region IPayload Methods

            public IEnumerable<Byte> GetPayloadBytes() =>
                Key       .GetPayloadBytes()
                .Concat(TypedValue.GetPayloadBytes());

            public void ParsePayloadBytes(Byte[] payload, ref Int32 index)
            {
                Key       .ParsePayloadBytes(payload, ref index);
                TypedValue.ParsePayloadBytes(payload, ref index);
            }

            /// <summary>
            /// Takes the index by value, so the caller's index does not advance; use the ref
            /// overload to read several payloads in a row.
            /// </summary>
            public void ParsePayloadBytes(Byte[] payload, Int32 index) => ParsePayloadBytes(payload, ref index);

            #endregion

            #region Stringer Fields

            public override String ToString() => $"({Key}): {TypedValue}";

            #endregion

            #region IEquatable

            /// <summary>
            /// null and boxed objects of any other type compare unequal.
            /// </summary>
            public override Boolean Equals(Object obj)
            {
                if (obj is SettingValuePayload payload)
                    return Equals(payload);
                else
                    return false;
            }

            public Boolean Equals(SettingValuePayload other) =>
                Key.Equals(other.Key) &&
                TypedValue.Equals(other.TypedValue);

            /// <summary>
            /// Multiply-and-add hash over both fields; unchecked lets the products wrap instead of
            /// throwing, even when the project compiles with overflow checking.
            /// </summary>
            public override Int32 GetHashCode()
            {
                unchecked
                {
                    const Int32 prime = -1521134295;
                    var hashCode = 1096763230;
                    hashCode = hashCode * prime + EqualityComparer<UShortPayload>.Default.GetHashCode(Key);
                    hashCode = hashCode * prime + EqualityComparer<DataTypeValuePayload>.Default.GetHashCode(TypedValue);
                    return hashCode;
                }
            }

            public static Boolean operator ==(SettingValuePayload left, SettingValuePayload right) => left.Equals(right);

            public static Boolean operator !=(SettingValuePayload left, SettingValuePayload right) => !(left == right);

            #endregion
        }

        #endregion
    }
}
