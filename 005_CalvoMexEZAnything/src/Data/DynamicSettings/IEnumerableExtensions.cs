/*
 * Projects settings into their (key, data type, current value) tuples, the form Checksum and
 * EqualsByProperties use, and projects setting infos into their keys.
 */
using System.Collections.Generic;
using System.Linq;


namespace CalvoMex.EZAnything.Data.DynamicSettings
{
    public static class IEnumerableExtensions
    {
        public static IEnumerable<(DynamicSettingInfo.Key Key, CalvoMex.Enums.DataType DataType, object Value)> SelectProperties(this IEnumerable<DynamicSetting> settings) => settings.Select(s => (s.UniqueKey, s.DataType, s.Value));

        public static IEnumerable<DynamicSettingInfo.Key> SelectKeys(this IEnumerable<DynamicSettingInfo> settings) => settings.Select(s => s.UniqueKey);
    }
}
