/*
 * Holds a setting's key and a snapshot of its typed value. It compares with settings through the
 * shared (key, data type, value) tuple and formats one value or a list of them, printing array
 * contents row by row in the listing.
 */
using CalvoMex.Data;
using CalvoMex.EZAnything.Data.DynamicSettings.Messaging;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.Extensions;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CalvoMex.Enums;

namespace CalvoMex.EZAnything.Data.DynamicSettings
{
    public struct DynamicSettingValue : IEquatable<DynamicSettingValue>
    {
        /// <summary>
        /// Set once in the constructor from a clone of the argument; the struct offers no way to
        /// replace it.
        /// </summary>
        private readonly DataTypeValue _typedValue;

        public DynamicSettingInfo.Key Key { get; }

        public DataType DataType => _typedValue.DataType;

        public object Value => _typedValue.Value;

        public DynamicSettingValue(DynamicSettingInfo.Key key, DataTypeValue typedValue)
        {
            Key = key;
            try
            {
                // An InvalidOperationException from Clone is rethrown as an ArgumentException
                // naming typedValue, with the original exception as its inner exception.
                _typedValue = typedValue.Clone();
            }
            catch (InvalidOperationException e)
            {
                throw new ArgumentException(e.Message, nameof(typedValue), e);
            }
        }

        public void Deconstruct(out DynamicSettingInfo.Key key, out DataTypeValue typedValue)
        {
            key = Key;
            typedValue = _typedValue;
        }

        public DataTypeValue AsDataTypeValue() => _typedValue;

        /// <summary>
        /// Builds a new typed value from the setting's type and current value, which the
        /// constructor then clones.
        /// </summary>
        public static explicit operator DynamicSettingValue(DynamicSetting s) => new DynamicSettingValue(s.UniqueKey, new DataTypeValue(s.DataType, s.Value));

        public static implicit operator (DynamicSettingInfo.Key Key, DataType DataType, object Value)(DynamicSettingValue s) => (s.Key, s.DataType, s.Value);

        public static implicit operator (DynamicSettingInfo.Key Key, DataType DataType)(DynamicSettingValue s) => (s.Key, s.DataType);

        public override string ToString()
        {
            string print = $"({Key}): ({DataType}) ";
            // Arrays print only their length, plus their rank when above one; PrintMany prints
            // their contents.
            if (!DataTypeEnum.IsArray(DataType))
            {
                print += Value.ToString();
            }
            else
            {
                var array = (Array)Value;
                print += $"Length = {array.Length}";
                if (array.Rank > 1)
                {
                    print += $", Rank = {array.Rank}";
                }
            }

            return print;
        }

        public static string PrintMany(IEnumerable<DynamicSettingValue> settings)
        {
            if (settings is null)
            {
                return String.Empty;
            }

            int i = 0;
            StringBuilder print = new StringBuilder();
            // Each setting starts on a new line as [index] followed by its ToString.
            foreach (DynamicSettingValue setting in settings ?? Enumerable.Empty<DynamicSettingValue>())
            {
                print.AppendLine().Append($"[{i++}] {setting}");

                if (DataTypeEnum.IsArray(setting.DataType))
                {
                    bool firstLine = true;
                    var array = (Array)setting.Value;
                    // Each element whose last index is 0 closes the previous row and starts a new
                    // one, and rows of multi-dimensional arrays are prefixed with their leading
                    // indices. Example, visiting row-major: {{1,2,3},{4,5,6}} gives "| [0] { 1, 2,
                    // 3 }" and "| [1] { 4, 5, 6 }", and a one-dimensional array gives "| { 1, 2, 3
                    // }".
                    array.ForEachRowMajor(indices =>
                    {
                        if (indices[indices.Length - 1] <= 0)
                        {
                            if (!firstLine)
                            {
                                print.Append(" }");
                            }

                            print.AppendLine()
                                 .Append("| ");

                            if (indices.Length > 1)
                            {
                                print.Append($"[{indices[0]}");
                                for (int j = 1; j < indices.Length - 1; j++)
                                {
                                    print.Append($", {indices[j]}");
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

                    // An empty array never starts a row, so no closing brace is written.
                    if (!firstLine)
                    {
                        print.Append(" }");
                    }
                }
            }

            return print.AppendLine().ToString();
        }

        /// <summary>
        /// Converts both values to tuples, so array values compare by shape and contents.
        /// </summary>
        public bool Equals(DynamicSettingValue other) => DynamicSetting.EqualsByProperties(this, other);

        public override bool Equals(object obj)
        {
            if (obj is DynamicSettingValue other)
            {
                return Equals(other);
            }

            return false;
        }

        public override int GetHashCode()
        {
            var hashCode = 884369323;
            hashCode = hashCode * -1521134295 + Key.GetHashCode();
            hashCode = hashCode * -1521134295 + DataType.GetHashCode();
            // Arrays hash by shape only, which agrees with content-based equality.
            hashCode = hashCode * -1521134295 + DynamicSetting.GetHashCodeByValue(Value);
            return hashCode;
        }

        public static bool operator ==(DynamicSettingValue left, DynamicSettingValue right) => left.Equals(right);

        public static bool operator !=(DynamicSettingValue left, DynamicSettingValue right) => !(left == right);
    }
}
