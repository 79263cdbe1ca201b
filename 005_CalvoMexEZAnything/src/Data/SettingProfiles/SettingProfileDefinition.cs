using System;
using System.Collections.Generic;
using System.Linq;

using CalvoMex.EZAnything.Data.DynamicSettings;

namespace CalvoMex.EZAnything.Data.SettingProfiles
{
    public partial struct SettingProfileDefinition : IEquatable<SettingProfileDefinition>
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
        /// User facing name which identifies this <see cref="SettingProfile"/> when <see cref="Date"/> is not enough.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Tuple of all settings stripped of <see cref="Type"/>
        /// </summary>
        public IEnumerable<DynamicSettingValue> Settings { get; }

        /// <summary>
        /// Convert <see cref="SettingProfile"/> to <see cref="SettingProfileDefinition"/>
        /// </summary>
        /// <param name="p"><see cref="SettingProfile"/> to convert from</param>
        public static explicit operator SettingProfileDefinition(SettingProfile p)
        {
            // The Select here is lazy. Settings stays linked to the profile's live settings until
            // something enumerates it.
            return new SettingProfileDefinition(p.UniqueID, p.Date, p.Name, p.Settings.Select(s => (DynamicSettingValue)s));
        }

        #endregion // Properties

        /// <summary>
        /// Creates a new <see cref="SettingProfileDefinition"/> from an existing <paramref name="profile"/>
        /// using only the settings in <paramref name="settings"/> which differ from the ones in <paramref name="profile"/>.
        /// </summary>
        /// <param name="profile"><see cref="SettingProfile"/> to retrieve base settings from.</param>
        /// <param name="settings">Collection containing current settings to compare against profiles's settings.</param>
        public static SettingProfileDefinition GetStripped(SettingProfile profile, DynamicSettingCollection settings)
        {
            // Keeps a setting if it is missing from the given settings or if any of its key, type
            // or value differs. Settings equal to the active ones are dropped.
            var settingsStrippedEnum = profile.Settings.Where(setting =>
                !settings.TryGetValue(setting.UniqueKey, out var activeSetting)
                || !DynamicSetting.EqualsByProperties(((DynamicSettingInfo.Key, Enums.DataType, object))setting, ((DynamicSettingInfo.Key, Enums.DataType, object))(DynamicSettingInfo)activeSetting))
                .Select(setting => (DynamicSettingValue)setting);
            // ToList fixes the result at call time, so later edits to either collection do not
            // change this definition.
            return new SettingProfileDefinition(profile.UniqueID, profile.Date, profile.Name, settingsStrippedEnum.ToList());
        }

        /// <summary>
        /// Calculates the checksum of the values in <see cref="Settings"/>
        /// </summary>
        public DynamicSetting.Checksum CalculateChecksum()
        {
            // Each value is cast to a (key, type, value) tuple, the same form used when the
            // profile computes its own checksum.
            var values = Settings.Select(value => ((DynamicSettingInfo.Key, Enums.DataType, object))value);
            
            return DynamicSetting.Checksum.Calculate(values);
        }

        #region Equatable

        /// <summary>
        /// Identifies this struct by name
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Count() enumerates Settings on every call. It throws if Settings is null, as in a
            // default instance.
            return $"{UniqueID} ({Date}) \"{Name}\" Length = {Settings.Count()}";
        }

        /// <summary>
        /// Compares two objects by <see cref="Equals(SettingProfileDefinition)"/> if <paramref name="obj"/> typeof <see cref="SettingProfileDefinition"/>
        /// </summary>
        /// <param name="obj">Object to compare with</param>
        /// <returns>True if objects are similar</returns>
        public override bool Equals(object obj)
        {
            if (obj is SettingProfileDefinition otherDefinition)
            {
                return Equals(otherDefinition);
            }

            return false;
        }

        /// <summary>
        /// Compares less expensive values first and then checks collection contents
        /// </summary>
        /// <param name="other">Object to compare with</param>
        /// <returns>True if objects are similar</returns>
        public bool Equals(SettingProfileDefinition other)
        {
            // The cheap fields are compared first, and setting order matters in SequenceEqual. A
            // default instance has a null Settings, and SequenceEqual throws on it.
            if (!UniqueID.Equals(other.UniqueID)) { return false; }
            if (!Date.Equals(other.Date)) { return false; }
            if (!(Name == other.Name)) { return false; }

            return Settings.SequenceEqual(other.Settings);
        }

        /// <summary>
        /// Calculates hashcode based on <see cref="UniqueID"/>, <see cref="Date"/>, <see cref="Name"/>, and <see cref="Settings"/>
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = -1042624214;
            hashCode = hashCode * -1521134295 + UniqueID.GetHashCode();
            hashCode = hashCode * -1521134295 + Date.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            // This hashes the settings contents in order, matching the comparison made in Equals.
            if (Settings != null)
            {
                foreach (var setting in Settings)
                {
                    hashCode = hashCode * -1521134295 + EqualityComparer<DynamicSettingValue>.Default.GetHashCode(setting);
                }
            }
            return hashCode;
        }

        /// <summary>
        /// Compares two objects by <see cref="Equals(SettingProfileDefinition)"/>
        /// </summary>
        /// <param name="left">left side of '=='</param>
        /// <param name="right">Right side of '=='</param>
        public static bool operator ==(SettingProfileDefinition left, SettingProfileDefinition right)
        {
            return left.Equals(right);
        }

        /// <summary>
        /// Compares two objects by <see cref="Equals(SettingProfileDefinition)"/>
        /// </summary>
        /// <param name="left">left side of '!='</param>
        /// <param name="right">Right side of '!='</param>
        public static bool operator !=(SettingProfileDefinition left, SettingProfileDefinition right)
        {
            return !(left == right);
        }

        #endregion // Equatable
    }
}
