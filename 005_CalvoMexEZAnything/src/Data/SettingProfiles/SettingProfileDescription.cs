using System;
using System.Collections.Generic;

using CalvoMex.EZAnything.Data.DynamicSettings;

namespace CalvoMex.EZAnything.Data.SettingProfiles
{
    /// <summary>
    /// Summary of a profile without its settings: identifier, creation date, checksum and name. A
    /// null name is stored as empty, so Name is never null on a constructed instance.
    /// </summary>
    public struct SettingProfileDescription : IEquatable<SettingProfileDescription>
    {
        #region Properties

        /// <summary>
        /// When a <see cref="SettingProfile"/> is created, a random <see cref="Guid"/> is generated
        /// and kept associated with the profile under <see cref="SettingProfile.UniqueID"/> for the lifetime of the object.
        /// If it is deserialized it to a different object it will still have the same <see cref="Guid"/>.
        /// </summary>
        public SettingProfile.ID UniqueID { get; }

        /// <summary>
        /// When the <see cref="SettingProfile"/> was created. This can conveniently serve as a name when one is not provided.
        /// </summary>
        public DateTimeOffset Date { get; }

        /// <summary>
        /// Calculated checksum based on the values of all of the <see cref="DynamicSetting"/>'s
        /// within the <see cref="SettingProfile"/>'s <see cref="SettingProfile.Settings"/>
        /// </summary>
        public DynamicSetting.Checksum Checksum { get; }

        /// <summary>
        /// User facing name which identifies this <see cref="SettingProfile"/> when <see cref="Date"/> is not enough.
        /// </summary>
        public string Name { get; }

        #endregion // Properties

        /// <summary>
        /// Constructor for <see cref="SettingProfileDescription"/>.
        /// </summary>
        /// <param name="uniqueID">Unique identifier for this setting</param>
        /// <param name="date">Date that this setting was Created</param>
        /// <param name="checksum">Calculated checksum for this setting</param>
        /// <param name="name">Optional name for this setting</param>
        public SettingProfileDescription(SettingProfile.ID uniqueID, DateTimeOffset date, DynamicSetting.Checksum checksum, string name)
        {
            this.UniqueID = uniqueID;
            this.Date = date;
            this.Checksum = checksum;
            // Null names become empty, so a null name and an empty name give equal descriptions.
            this.Name = name ?? string.Empty;
        }

        /// <summary>
        /// Convert <see cref="SettingProfile"/> to <see cref="SettingProfileDescription"/>
        /// </summary>
        /// <param name="p"><see cref="SettingProfile"/> to convert from</param>
        public static explicit operator SettingProfileDescription(SettingProfile p)
        {
            // Takes a snapshot of the profile's current values. Later renames or setting edits do
            // not affect it.
            return new SettingProfileDescription(p.UniqueID, p.Date, p.Checksum, p.Name);
        }

        /// <summary>
        /// Identifies this struct by name
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return $"{this.UniqueID} ({this.Date}) #{this.Checksum} \"{this.Name}\"";
        }

        #region Equatable

        /// <summary>
        /// Compares two objects by <see cref="Equals(SettingProfileDescription)"/> if <paramref name="obj"/> typeof <see cref="SettingProfileDescription"/>
        /// </summary>
        /// <param name="obj">Object to compare with</param>
        /// <returns>True if objects are similar</returns>
        public override bool Equals(object obj)
        {
            if (obj is SettingProfileDescription otherDescription)
            {
                return Equals(otherDescription);
            }

            return false;
        }

        /// <summary>
        /// Compares less expensive values first and then checks collection contents
        /// </summary>
        /// <param name="other">Object to compare with</param>
        /// <returns>True if objects are similar</returns>
        public bool Equals(SettingProfileDescription other)
        {
            // The cheapest checks run first, so the string compare happens only after the
            // identifier, date and checksum all match.
            if (!UniqueID.Equals(other.UniqueID)) { return false; }
            if (!Date.Equals(other.Date)) { return false; }
            if (!Checksum.Equals(other.Checksum)) { return false; }
            if (!(Name == other.Name)) { return false; }

            return true;
        }

        /// <summary>
        /// Calculates hashcode based on <see cref="UniqueID"/>, <see cref="Date"/>, <see cref="Checksum"/>, and <see cref="Name"/>
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = 529343636;
            hashCode = hashCode * -1521134295 + UniqueID.GetHashCode();
            hashCode = hashCode * -1521134295 + Date.GetHashCode();
            hashCode = hashCode * -1521134295 + Checksum.GetHashCode();
            // The default string comparer returns 0 for null, which only a default instance can
            // hold.
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            return hashCode;
        }

        /// <summary>
        /// Compares two objects by <see cref="Equals(SettingProfileDescription)"/>
        /// </summary>
        /// <param name="left">left side of '=='</param>
        /// <param name="right">Right side of '=='</param>
        public static bool operator ==(SettingProfileDescription left, SettingProfileDescription right)
        {
            return left.Equals(right);
        }

        /// <summary>
        /// Compares two objects by <see cref="Equals(SettingProfileDescription)"/>
        /// </summary>
        /// <param name="left">left side of '!='</param>
        /// <param name="right">Right side of '!='</param>
        public static bool operator !=(SettingProfileDescription left, SettingProfileDescription right)
        {
            return !(left == right);
        }
        #endregion // Equatable
    }
}
