/*
 * Pairs a setting key with its name as a value type, with equality and hashing over both parts and
 * a numbered multi-line listing of many names.
 */
using System;
using System.Collections.Generic;

namespace CalvoMex.EZAnything.Data.DynamicSettings
{
    public struct DynamicSettingName : IEquatable<DynamicSettingName>
    {
        public readonly DynamicSettingInfo.Key Key;
        public readonly string Name;

        public DynamicSettingName(DynamicSettingInfo.Key key, string name)
        {
            Key = key;
            // A null name is stored as empty, so Equals and GetHashCode never see null.
            Name = name ?? String.Empty;
        }

        public void Deconstruct(out DynamicSettingInfo.Key key, out string name)
        {
            key = Key;
            name = Name;
        }

        public static explicit operator DynamicSettingName(DynamicSetting s) => new DynamicSettingName(s.UniqueKey, s.Name);

        public static explicit operator DynamicSettingName(DynamicSettingInfo s) => new DynamicSettingName(s.UniqueKey, s.Name);

        public override string ToString() => $"({Key}) \"{Name}\"";

        /// <summary>
        /// Returns empty for null. Otherwise each name goes on its own line as [index] followed by
        /// its ToString, between a leading newline and a trailing blank line.
        /// </summary>
        public static string PrintMany(IEnumerable<DynamicSettingName> names)
        {
            if (names is null)
            {
                return String.Empty;
            }

            int i = 0;
            string print = "\n";
            foreach (var name in names)
            {
                print += $"[{i++}] {name}\n";
            }

            return print + "\n";
        }

        public override bool Equals(object obj)
        {
            if (obj is DynamicSettingName other)
            {
                return Equals(other);
            }

            return false;
        }

        /// <summary>
        /// The == on strings compares names ordinally and case-sensitively.
        /// </summary>
        public bool Equals(DynamicSettingName other) => Key.Equals(other.Key) && Name == other.Name;

        public override int GetHashCode()
        {
            var hashCode = 1256694258;
            hashCode = hashCode * -1521134295 + Key.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            return hashCode;
        }

        public static bool operator ==(DynamicSettingName left, DynamicSettingName right) => left.Equals(right);

        public static bool operator !=(DynamicSettingName left, DynamicSettingName right) => !(left == right);
    }
}
