using CalvoMex.EZAnything.Data.DynamicSettings.Specialized;

using System;

namespace CalvoMex.EZAnything.Extensions
{

    /// <summary>
    /// Lets callers treat settings backed by different enum types as one type.
    /// </summary>
    public static class FrequencyEnumSettingExtensions
    {

        /// <summary>Upgrades the given setting into a generic <see cref="FrequencySetting" /> instance. This method allows
        /// an anonymous storing of various <see langword="enum" />-based frequency settings in a single collection.</summary>
        /// <typeparam name="TEnum">The type of an <see langword="enum" /> value that the given setting instance wraps.</typeparam>
        /// <param name="setting">The setting instance to be upgraded into a generic <see cref="FrequencySetting" />
        /// instance.</param>
        /// <returns>A generic <see cref="FrequencySetting" /> instance based on the given setting.</returns>
        public static FrequencySetting HideEnum<TEnum>(this FrequencyEnumSetting<TEnum> setting) where TEnum : struct, Enum
        {
            // The generic enum type is dropped here, so code that holds the result can no longer
            // tell which enum the setting came from.
            return FrequencySetting.From(setting);
        }

    }

}
