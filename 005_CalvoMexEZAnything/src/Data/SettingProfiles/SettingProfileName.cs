using System;
using System.Collections.Generic;
using System.Text;

using CalvoMex.EZAnything.Data.DynamicSettings;
using CalvoMex.EZAnything.Data.SettingProfiles;

namespace CalvoMex.EZAnything.Data.SettingProfiles
{
    /// <summary>
    /// Lightweight struct providing the name and <see cref="SettingProfile.ID"/> for profiles which are
    /// too expensive to store in memory all at once, but is less taxing than a <see cref="SettingProfileDescription"/>.
    /// </summary>
    public struct SettingProfileName : IEquatable<SettingProfileName>
    {
        #region Properties

        /// <summary>
        /// When a <see cref="SettingProfile"/> is created, a random <see cref="Guid"/> is generated
        /// and kept associated with the profile under <see cref="SettingProfile.UniqueID"/> for the lifetime of the object.
        /// If it is deserialized it to a different object it will still have the same <see cref="Guid"/>.
        /// </summary>
        public SettingProfile.ID UniqueID { get; }

        /// <summary>
        /// User facing name which identifies this <see cref="SettingProfile"/> when <see cref="SettingProfile.Date"/> is not enough.
        /// </summary>
        public string Name { get; }

        #endregion // Properties

        /// <summary>
        /// Constructor for <see cref="SettingProfileName"/>
        /// </summary>
        /// <param name="uniqueID"><see cref="UniqueID"/></param>
        /// <param name="name"><see cref="Name"/></param>
        public SettingProfileName(SettingProfile.ID uniqueID, string name)
        {
            this.UniqueID = uniqueID;
            // Normalises null to empty, so equality and hashing treat a missing name and an empty
            // name the same.
            this.Name = name ?? string.Empty;
        }

        /// <summary>
        /// Convert <see cref="SettingProfile"/> to <see cref="SettingProfileName"/>
        /// </summary>
        /// <param name="p"><see cref="SettingProfile"/> to construct from</param>
        public static explicit operator SettingProfileName(SettingProfile p)
        {
            return new SettingProfileName(p.UniqueID, p.Name);
        }

        /// <summary>
        /// Details the basic structure of the output. Useful for logging.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return $"({this.UniqueID}) \"{this.Name}\"";
        }

        /// <summary>
        /// Quick overview of a collection of <see cref="SettingProfileName"/> listing all ordered by index.
        /// Mainly a debug method to communicate changes to entities I/O.
        /// </summary>
        public static string PrintMany(IEnumerable<SettingProfileName> names)
        {
            // A null input returns an empty string instead of throwing, which matches the checksum
            // list printer.
            if (names == null) { return string.Empty; }

            var index = 0;
            var output = new StringBuilder("\n");

            foreach (var name in names)
            {
                // The index starts at 0 and follows enumeration order, one entry per line.
                output.Append($"[{index++}] {name}\n");
            }
            output.Append("\n");
            return output.ToString();
        }

        #region Equatable

        /// <summary>
        /// Compares two objects by <see cref="Equals(SettingProfileName)"/> if <paramref name="obj"/> is a <see cref="SettingProfileName"/>
        /// </summary>
        /// <param name="obj">Object to compare with</param>
        /// <returns>True if objects are similar</returns>
        public override bool Equals(object obj)
        {
            if (obj is SettingProfileName otherName)
            {
                return Equals(otherName);
            }

            return false;
        }

        /// <summary>
        /// Compares objects by <see cref="UniqueID"/>, <see cref="Name"/>
        /// </summary>
        /// <param name="other">Object to compare with</param>
        /// <returns>True if objects are similar</returns>
        public bool Equals(SettingProfileName other)
        {
            // The name comparison is ordinal and case-sensitive, so a rename makes the value
            // unequal even when the identifier matches.
            return this.UniqueID.Equals(other.UniqueID)
                && this.Name == other.Name;
        }

        /// <summary>
        /// Calculates hashcode based on <see cref="UniqueID"/> and <see cref="Name"/>
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = 760603865;
            hashCode = hashCode * -1521134295 + UniqueID.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            return hashCode;
        }

        public static bool operator ==(SettingProfileName left, SettingProfileName right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(SettingProfileName left, SettingProfileName right)
        {
            return !(left == right);
        }

        #endregion // Equatable
    }
}
