/*
 * Builds setting tables and works out which defaults apply to a device. DefinedSet lets a table be
 * written as a collection initializer and converts each default to its declared type. PatchBaseSet
 * melds change sets onto a base set. When DefinedDynamicSettings is first used, it creates every
 * definer class in its namespace, and each definer passes its sets to Register, which files each
 * setting under its key, group, device and firmware. GetSetFor then walks that history in firmware
 * order and keeps the latest matching record for each key, preferring more specific scopes within
 * one firmware.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalvoMex.EZAnything.Data.DynamicSettings.DefinedSettings
{
    internal class DefinedSet : DynamicSettingSet
    {
        public DefinedSet() : base() { }
        public DefinedSet(IEnumerable<DynamicSettingInfo> settings) : base(settings) { }
        public DefinedSet(IEnumerable<DynamicSetDefinition> settings) : base(settings.Select(setting => (DynamicSettingInfo)setting)) { }

        /// <summary>
        /// With the enumerable base, this Add lets a DefinedSet be filled by a collection
        /// initializer of {key, type, default, name} entries; the default passes through Typed
        /// first.
        /// </summary>
        public void Add(ushort uniqueKey, Enums.DataType dataType, object
            defaultValue, string name)
            => ((ISet<DynamicSettingInfo>)this).Add(new DynamicSettingInfo(new DynamicSettingInfo.Key(uniqueKey),
                Typed(dataType, defaultValue), name));
        /// <summary>
        /// Throws or fails through the indexer if the key is not present.
        /// </summary>
        /// <summary>
        /// A table's default as a value of the setting's type. A number literal of another type
        /// (1800u for a UInt16 setting) is converted; any other value keeps its own type, which
        /// the table names by an older name (String for a null-terminated ASCII string).
        /// </summary>
        internal static CalvoMex.Data.DataTypeValue Typed(Enums.DataType dataType, object value)
        {
            try
            {
                return new CalvoMex.Data.DataTypeValue(dataType, value);
            }
            catch (ArgumentException)
            {
                // Only for a data type in the Boolean to Double range, the value is converted to
                // the CLR type whose TypeCode has the same number as the data type.
                // Convert.ChangeType throws OverflowException for an out-of-range number (70000u
                // for UInt16), and that exception is not caught here.
                if (value is IConvertible && !(value is Enum) && dataType >= Enums.DataType.Boolean && dataType <= Enums.DataType.Double)
                    return new CalvoMex.Data.DataTypeValue(dataType, Convert.ChangeType(value, (TypeCode)dataType));
                // Otherwise the constructor infers the type from the value alone.
                return new CalvoMex.Data.DataTypeValue(value);
            }
        }

        public void Remove(ushort uniqueKey)
            => ((ICollection<DynamicSettingInfo>)this).Remove(this[(DynamicSettingInfo.Key)uniqueKey]);

        public static DefinedSet PatchBaseSet(DynamicSettingSet setBase, params DynamicSettingSet[] setChanges)
        {
            if (setBase is null)
                throw new ArgumentNullException(nameof(setBase));
            if (setChanges is null)
                throw new ArgumentNullException(nameof(setChanges));
            // Each change is melded onto the result of the previous one, so later entries of
            // setChanges are applied last; with no changes the base set passes through as it is.
            var patched = setBase;
            foreach (var setChange in setChanges)
            {
                DynamicSettingSet tempSet = null;
                DynamicSettingSet.Meld(ref tempSet, setChange, patched);
                patched = tempSet;
            }
            // Every setting is re-added through Add and so through Typed, which gives a new
            // DefinedSet even when no change was applied.
            var ret = new DefinedSet();
            foreach (var info in patched)
            {
                var (key, (type, val), name) = info;
                ret.Add((ushort)key, type, val, name);
            }
            return ret;
        }
    }

    public static class DefinedDynamicSettings
    {
        /// <summary>
        /// Creates every class of this namespace that implements IDefineSettingSets and lets it
        /// register its sets, so each definer needs a public parameterless constructor. Only this
        /// namespace is searched, so types of other namespaces that a runtime can't load (WPF
        /// images under Mono) are never touched.
        /// </summary>
        static DefinedDynamicSettings()
        {
            // Select is lazy, so each definer is built just before its RegisterDefinedSets runs;
            // an exception from either, such as a registration conflict, surfaces as a
            // TypeInitializationException on first use of this class.
            var definers = System.Reflection.Assembly.GetExecutingAssembly()
                .GetTypes().Where(t => t.Namespace == typeof(DefinedDynamicSettings).Namespace && t.IsClass && typeof(IDefineSettingSets).IsAssignableFrom(t))
                .Select(t => (IDefineSettingSets)Activator.CreateInstance(t));
            foreach (var definer in definers)
            {
                definer.RegisterDefinedSets();
            }
        }

        /// <summary>
        /// Sorted by firmware first, so Values visits older firmware before newer. A null firmware
        /// counts as 0, so a no-firmware record and a firmware-0 record with the same key, group
        /// and device are one entry. A null group or device sorts before any value.
        /// </summary>
        static SortedList<Tuple<DynamicSettingInfo.Key, Models.EZDevice.DynamicSettingGroup?, DeviceType?, uint?>, HistoricalRecord> SettingHistory { get; }
            = new SortedList<Tuple<DynamicSettingInfo.Key, Models.EZDevice.DynamicSettingGroup?, DeviceType?, uint?>, HistoricalRecord>(
                Comparer<Tuple<DynamicSettingInfo.Key, Models.EZDevice.DynamicSettingGroup?, DeviceType?, uint?>>
                .Create((k1, k2) =>
                {
                    // sort by firmware
                    int cmp = (k1.Item4 ?? 0).CompareTo(k2.Item4 ?? 0);
                    if (cmp != 0)
                        return cmp;
                    // then by key
                    cmp = k1.Item1.CompareTo(k2.Item1);
                    if (cmp != 0)
                        return cmp;
                    // then by group
                    cmp = k1.Item2 is null ?
                        (k2.Item2 is null ?
                            0 : -1) :
                        (k2.Item2 is null ?
                            1 : ((Models.EZDevice.DynamicSettingGroup)k1.Item2).CompareTo((Models.EZDevice.DynamicSettingGroup?)k2.Item2));
                    if (cmp != 0)
                        return cmp;
                    // lastly by device
                    cmp = k1.Item3 is null ?
                        (k2.Item3 is null ?
                            0 : -1) :
                        (k2.Item3 is null ?
                            1 : ((DeviceType)k1.Item3).CompareTo(k2.Item3));
                    return cmp;
                }));

        /// <summary>
        /// A null group, device or firmware means the setting applies to any. On a duplicate, a set
        /// with neither device nor firmware is dropped from that point, because return also skips
        /// its later settings; otherwise the ArgumentException leaves settings that were already
        /// added in place.
        /// </summary>
        internal static void Register(DefinedSet setToRegister, Models.EZDevice.DynamicSettingGroup? group = null, DeviceType? deviceType = null, uint? firmwareNum = null)
        {
            foreach (var i in setToRegister.Values)
            {
                var key = new Tuple<DynamicSettingInfo.Key, Models.EZDevice.DynamicSettingGroup?, DeviceType?, uint?>(i.UniqueKey, group, deviceType, firmwareNum);
                if (SettingHistory.ContainsKey(key))
                {
                    if (deviceType is null && firmwareNum is null)
                        return;
                    throw new ArgumentException("Conflict between registered DefinedSets!", nameof(setToRegister));
                }
                SettingHistory.Add(key, new HistoricalRecord(group, deviceType, firmwareNum, i));
            }
        }
        public static DynamicSettingSet GetSetFor(Models.EZDevice.DynamicSettingGroup group, DeviceType device, uint firmwareNum)
        {
            var map = new Dictionary<DynamicSettingInfo.Key, HistoricalRecord>();
            foreach (var i in SettingHistory.Values)
            {
                // A null scope field matches anything. A record applies to its own firmware and
                // every later one: a record for 5 matches a request for 7, and one for 10 does
                // not.
                if (!(i.Group ?? group).Equals(group))
                    continue;
                if (!(i.Device ?? device).Equals(device))
                    continue;
                if ((i.Firmware ?? firmwareNum) > firmwareNum)
                    continue;
                // Newer applicable firmware arrives later and overwrites. Within equal firmware a
                // less specific record never replaces a more specific one: a generic record yields
                // to any scoped one, a group-only record yields to a device-scoped one, and a
                // device-only record yields to one with both group and device.
                if (map.ContainsKey(i.Setting.UniqueKey)
                    && map[i.Setting.UniqueKey].Firmware == i.Firmware)
                {
                    if (i.Group is null && i.Device is null)
                    {
                        if (map[i.Setting.UniqueKey].Group != null || map[i.Setting.UniqueKey].Device != null)
                            continue;
                    }
                    else if (i.Group != null)
                    {
                        if (i.Device is null && map[i.Setting.UniqueKey].Device != null)
                            continue;
                    }
                    else if (map[i.Setting.UniqueKey].Group != null && map[i.Setting.UniqueKey].Device != null)
                        continue;
                }
                map[i.Setting.UniqueKey] = i;
            }
            return new DynamicSettingSet(map.Values.Select(r => r.Setting));
        }

        struct HistoricalRecord
        {
            public HistoricalRecord(Models.EZDevice.DynamicSettingGroup? group, DeviceType? device, uint? firmware, DynamicSettingInfo setting)
            {
                Group = group; Device = device; Firmware = firmware; Setting = setting;
            }
            public readonly Models.EZDevice.DynamicSettingGroup? Group;
            public readonly DeviceType? Device;
            public readonly uint? Firmware;
            public readonly DynamicSettingInfo Setting;
        }
    }
}
