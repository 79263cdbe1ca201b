using System;
using System.Collections.Generic;
using System.Text;

using CalvoMex.EZAnything.Data.DynamicSettings;

namespace CalvoMex.EZAnything.Data.SettingProfiles
{
    /// <summary>
    /// Value pair that identifies one profile and the checksum of its settings. Two instances are
    /// equal only when both the identifier and the checksum match, so a profile whose settings
    /// change no longer equals an earlier snapshot of itself.
    /// </summary>
    public struct SettingProfileChecksum : IEquatable<SettingProfileChecksum>
    {
        #region Properties

        /// <summary>
        /// When a <see cref="SettingProfile"/> is created, a random <see cref="Guid"/> is generated
        /// and kept associated with the profile under <see cref="SettingProfile.UniqueID"/> for the lifetime of the object.
        /// If it is deserialized it to a different object it will still have the same <see cref="Guid"/>.
        /// </summary>
        public SettingProfile.ID UniqueID { get; }

        /// <summary>
        /// Calculated checksum based on the values of all of the <see cref="DynamicSetting"/>'s
        /// within the <see cref="SettingProfile"/>'s <see cref="SettingProfile.Settings"/>
        /// </summary>
        public DynamicSetting.Checksum Checksum { get; }

        #endregion // Properties

        /// <summary>
        /// Constructor for <see cref="SettingProfileChecksum"/>
        /// </summary>
        /// <param name="uniqueID"><see cref="UniqueID"/></param>
        /// <param name="checksum"><see cref="Checksum"/></param>
        public SettingProfileChecksum(SettingProfile.ID uniqueID, DynamicSetting.Checksum checksum)
        {
            this.UniqueID = uniqueID;
            this.Checksum = checksum;
        }

        /// <summary>
        /// Convert <see cref="SettingProfile"/> to <see cref="SettingProfileChecksum"/>
        /// </summary>
        /// <param name="p"><see cref="SettingProfile"/> to construct from</param>
        public static explicit operator SettingProfileChecksum(SettingProfile p)
        {
            // Takes a snapshot of the profile's current identifier and checksum. Later edits to
            // the profile do not change the value returned here.
            return new SettingProfileChecksum(p.UniqueID, p.Checksum);
        }

        /// <summary>
        /// Details the basic structure of the output: the <see cref="UniqueID"/> followed by the <see cref="Checksum"/>.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The '#' marks where the checksum begins, so log lines read as identifier followed by
            // checksum.
            return $"{UniqueID} #{Checksum}";
        }

        /// <summary>
        /// Compares two <see cref="SettingProfileChecksum"/> by <see cref="Equals(SettingProfileChecksum)"/>
        /// </summary>
        /// <param name="left">left side of '=='</param>
        /// <param name="right">Right side of '=='</param>
        public static bool operator ==(SettingProfileChecksum left, SettingProfileChecksum right)
        {
            return left.Equals(right);
        }

        /// <summary>
        /// Compares two <see cref="SettingProfileChecksum"/> by <see cref="Equals(SettingProfileChecksum)"/>
        /// </summary>
        /// <param name="left">left side of '!='</param>
        /// <param name="right">Right side of '!='</param>
        public static bool operator !=(SettingProfileChecksum left, SettingProfileChecksum right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Compares objects by <see cref="Equals(SettingProfileChecksum)"/> if <paramref name="obj"/> 
        /// is a <see cref="SettingProfileChecksum"/>
        /// </summary>
        /// <param name="obj">Object to compare with</param>
        /// <returns>True if objects are similar</returns>
        public override bool Equals(object obj)
        {
            if (obj is SettingProfileChecksum otherChecksum)
            {
                return Equals(otherChecksum);
            }

            return false;
        }

        /// <summary>
        /// Compares objects by <see cref="UniqueID"/> and <see cref="Checksum"/>
        /// </summary>
        /// <param name="other">Object to compare with</param>
        /// <returns>True if objects are similar</returns>
        public bool Equals(SettingProfileChecksum other)
        {
            // Both members must match. This keeps equality consistent with GetHashCode, which also
            // combines the same two members.
            return this.UniqueID.Equals(other.UniqueID)
                && this.Checksum.Equals(other.Checksum);
        }

        /// <summary>
        /// Calculates hashcode based on <see cref="UniqueID"/> and <see cref="Checksum"/>
        /// </summary>
        public override int GetHashCode()
        {
            // Seed and multiplier follow the usual generated hash pattern. Arithmetic is unchecked
            // by default, so overflow wraps and never throws.
            var hashCode = 2002556293;
            hashCode = hashCode * -1521134295 + UniqueID.GetHashCode();
            hashCode = hashCode * -1521134295 + Checksum.GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// Quick overview of a collection of <see cref="SettingProfileChecksum"/> listing all ordered by index.
        /// Mainly a debug method to communicate changes to entities I/O.
        /// </summary>
        public static string PrintMany(IEnumerable<SettingProfileChecksum> checksums)
        {
            // A null input gives an empty string rather than throwing, so callers can log any
            // result without a guard.
            if (checksums == null) { return string.Empty; }

            var index = 0;
            // The leading and trailing newlines keep the list on its own lines inside a log
            // message. An empty sequence gives two newlines.
            var output = new StringBuilder("\n");

            foreach (var checksum in checksums)
            {
                // Indices count from 0 in enumeration order. For two items the output looks like
                // "[0] ...", "[1] ...".
                output.Append($"[{index++}] {checksum}\n");
            }
            output.Append("\n");
            return output.ToString();
        }
    }
}
