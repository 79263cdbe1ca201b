/*
 * Holds setting infos keyed by their unique key and treats them as a set in which two infos are
 * the same member whenever their keys match. The base ReadOnlyDictionary hides mutation from
 * ordinary callers, but the explicit ISet and ICollection members, and Meld, change the wrapped
 * Dictionary directly. Meld combines a set of kept values with a set of incoming ones. On a shared
 * key the kept entry's type and default win, and the incoming entry only supplies a name when the
 * kept one has none and both are compatible.
 */
namespace CalvoMex.EZAnything.Data.DynamicSettings
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    using CalvoMex.Data;
    using CalvoMex.Enums;

    public class DynamicSettingSet : ReadOnlyDictionary<DynamicSettingInfo.Key, DynamicSettingInfo>, ISet<DynamicSettingInfo>
    {
        public DynamicSettingSet()
            : this(Enumerable.Empty<DynamicSettingInfo>()) { }

        /// <summary>
        /// ToDictionary throws ArgumentException when two infos share a key, so a set never holds
        /// duplicates; a null sequence also throws.
        /// </summary>
        public DynamicSettingSet(IEnumerable<DynamicSettingInfo> settings)
            : base(settings.ToDictionary(s => s.UniqueKey)) { }

        /// <summary>
        /// Determines whether a setting should be considered trivial from its tentetive value,
        /// relative to the default values stored in this set.
        /// </summary>
        /// <returns> true if their key is unknown. </returns>
        public Boolean IsTrivial((DynamicSettingInfo.Key UniqueKey, DataType DataType, Object Value) setting)
        {
            DynamicSettingInfo @default;
            return !TryGetValue(setting.UniqueKey, out @default) ||
                DynamicSetting.EqualsByProperties(setting, @default);
        }

        /// <summary>
        /// Determines whether a setting should be considered trivial from its tentetive value,
        /// relative to the default values stored in this set.
        /// </summary>
        /// <returns> true if their key is unknown. </returns>
        public Boolean IsTrivial(DynamicSetting setting) => IsTrivial(((DynamicSettingInfo.Key UniqueKey, DataType DataType, Object Value))setting);

        /// <summary>
        /// The case is chosen by reference identity: affect is the same object as persist, the same
        /// object as overwrite, or neither. Only the last case replaces the caller's affect with a
        /// new set.
        /// </summary>
        public static void Meld(ref DynamicSettingSet affect, DynamicSettingSet persist, DynamicSettingSet overwrite)
        {
            // affect is persist: affect keeps its own values. Entries whose key also sits in
            // overwrite with the same type take overwrite's name only when their own is missing.
            // Keys found only in overwrite are not added.
            if (affect == persist)
            {
                // A copy, so the loop can write to affect's dictionary while it enumerates.
                var current = new DynamicSettingSet(affect);
                ((ISet<DynamicSettingInfo>)current).IntersectWith(overwrite);

                foreach (var overwriteInfo in current)
                    if (DynamicSettingInfo.AreCompatible(overwriteInfo, overwrite[overwriteInfo.UniqueKey]))
                        affect.Dictionary[overwriteInfo.UniqueKey] = new DynamicSettingInfo(overwriteInfo.UniqueKey, new DataTypeValue(overwriteInfo.DataType, overwriteInfo.Default), DynamicSettingInfo.IsMissingName(overwriteInfo) ? overwrite[overwriteInfo.UniqueKey].Name : overwriteInfo.Name);
            }
            else
            if (affect == overwrite)
            {
                // affect is overwrite: persist's keys missing from affect are copied in. Shared
                // keys take persist's type and default, and keep affect's name only when the two
                // are compatible and persist's name is missing. Keys only in affect stay
                // unchanged.
                ISet<DynamicSettingInfo> preserved = new DynamicSettingSet(persist);
                preserved.IntersectWith(affect);
                var unused = new DynamicSettingSet(persist);
                ((ISet<DynamicSettingInfo>)unused).ExceptWith(preserved);

                foreach (var preserveInfo in unused)
                    affect.Dictionary[preserveInfo.UniqueKey] = new DynamicSettingInfo(preserveInfo.UniqueKey, new DataTypeValue(preserveInfo.DataType, preserveInfo.Default), preserveInfo.Name);

                foreach (var preserveInfo in preserved)
                    if (DynamicSettingInfo.AreCompatible(preserveInfo, affect[preserveInfo.UniqueKey]))
                        affect.Dictionary[preserveInfo.UniqueKey] = new DynamicSettingInfo(preserveInfo.UniqueKey, new DataTypeValue(preserveInfo.DataType, preserveInfo.Default), DynamicSettingInfo.IsMissingName(preserveInfo) ? affect[preserveInfo.UniqueKey].Name : preserveInfo.Name);
                    else
                        affect.Dictionary[preserveInfo.UniqueKey] = preserveInfo;
            }
            else
            {
                ((ISet<DynamicSettingInfo>)(affect = new DynamicSettingSet(persist))).SymmetricExceptWith(overwrite);

                // Neither: affect was just rebuilt to hold the keys found in exactly one of
                // persist and overwrite, each with its own entry. The loop then adds the shared
                // keys from persist. Example: persist {1: Int32 5, unnamed} and overwrite {1:
                // Int32 7 "Gain", 2: Boolean true "X"} give {1: Int32 5 "Gain", 2: Boolean true
                // "X"}.
                var considered = new DynamicSettingSet(persist);
                ((ISet<DynamicSettingInfo>)considered).IntersectWith(overwrite);

                foreach (var sharedInfo in considered)
                    if (!DynamicSettingInfo.AreCompatible(sharedInfo, overwrite[sharedInfo.UniqueKey]))
                        affect.Dictionary[sharedInfo.UniqueKey] = sharedInfo;
                    else
                        affect.Dictionary[sharedInfo.UniqueKey] = new DynamicSettingInfo(sharedInfo.UniqueKey, new DataTypeValue(sharedInfo.DataType, sharedInfo.Default), DynamicSettingInfo.IsMissingName(sharedInfo) ? overwrite[sharedInfo.UniqueKey].Name : sharedInfo.Name);
            }
        }

        /// <summary>
        /// A key snapshot for the set comparisons and IntersectWith, so the dictionary can be
        /// edited while the snapshot is walked.
        /// </summary>
        private HashSet<DynamicSettingInfo.Key> GetKeySet() => new HashSet<DynamicSettingInfo.Key>(Dictionary.Keys);

        /// <summary>
        /// Equality by key alone, so hash sets of infos treat two entries with one key as a single
        /// member even when their values differ; the entry already in the hash set is the one kept.
        /// </summary>
        private class EqualityComparer : EqualityComparer<DynamicSettingInfo>
        {
            public override Boolean Equals(DynamicSettingInfo x, DynamicSettingInfo y) => x.UniqueKey.Equals(y.UniqueKey);

            public override Int32 GetHashCode(DynamicSettingInfo obj) => obj.UniqueKey.GetHashCode();
        }

        private HashSet<DynamicSettingInfo> GetHashSet() => new HashSet<DynamicSettingInfo>(Dictionary.Values, new EqualityComparer());

        private HashSet<DynamicSettingInfo> GetHashSet(IEnumerable<DynamicSettingInfo> from) => new HashSet<DynamicSettingInfo>(from, new EqualityComparer());

        #region ISet<DynamicSettingInfo>

        /// <summary>
        /// An info whose key is already present is refused with false rather than replacing the
        /// stored one.
        /// </summary>
        Boolean ISet<DynamicSettingInfo>.Add(DynamicSettingInfo item)
        {
            if (ContainsKey(item.UniqueKey))
                return false;

            Dictionary.Add(item.UniqueKey, item);
            return true;
        }

        void ISet<DynamicSettingInfo>.ExceptWith(IEnumerable<DynamicSettingInfo> other) =>
            ExceptWith(other.SelectKeys());

        /// <summary>
        /// Keys that are not present are simply skipped, since removing a missing key returns false
        /// without throwing.
        /// </summary>
        private void ExceptWith(IEnumerable<DynamicSettingInfo.Key> other)
        {
            if (other == null)
                throw new ArgumentNullException(nameof(other));

            foreach (var otherKey in other)
                Dictionary.Remove(otherKey);
        }

        void ISet<DynamicSettingInfo>.IntersectWith(IEnumerable<DynamicSettingInfo> other) =>
            IntersectWith(other.SelectKeys());

        /// <summary>
        /// Removes every own key not found among other's keys, e.g. own keys {1, 2, 3} with other
        /// {2, 4} leave only 2.
        /// </summary>
        private void IntersectWith(IEnumerable<DynamicSettingInfo.Key> other)
        {
            if (other == null)
                throw new ArgumentNullException(nameof(other));

            var unshared = GetKeySet();
            unshared.ExceptWith(other);

            foreach (var overKey in unshared)
                Dictionary.Remove(overKey);
        }

        Boolean ISet<DynamicSettingInfo>.IsProperSubsetOf(IEnumerable<DynamicSettingInfo> other) =>
            GetKeySet().IsProperSubsetOf(other.SelectKeys());

        Boolean ISet<DynamicSettingInfo>.IsProperSupersetOf(IEnumerable<DynamicSettingInfo> other) =>
            GetKeySet().IsProperSupersetOf(other.SelectKeys());

        Boolean ISet<DynamicSettingInfo>.IsSubsetOf(IEnumerable<DynamicSettingInfo> other) =>
            GetKeySet().IsSubsetOf(other.SelectKeys());

        Boolean ISet<DynamicSettingInfo>.IsSupersetOf(IEnumerable<DynamicSettingInfo> other) =>
            GetKeySet().IsSupersetOf(other.SelectKeys());

        Boolean ISet<DynamicSettingInfo>.Overlaps(IEnumerable<DynamicSettingInfo> other) =>
            GetKeySet().Overlaps(other.SelectKeys());

        Boolean ISet<DynamicSettingInfo>.SetEquals(IEnumerable<DynamicSettingInfo> other) =>
            GetKeySet().SetEquals(other.SelectKeys());

        void ISet<DynamicSettingInfo>.SymmetricExceptWith(IEnumerable<DynamicSettingInfo> other)
        {
            if (other == null)
                throw new ArgumentNullException(nameof(other));

            // Own entries whose keys appear in other are removed, then other's entries with the
            // remaining keys are added, e.g. own {1, 2} with other {2, 3} ends as {1, 3}, with 3
            // taken from other.
            var intersect = GetHashSet();
            intersect.IntersectWith(other);

            foreach (var item in intersect)
                Dictionary.Remove(item.UniqueKey);

            var overwrite = GetHashSet(other);
            overwrite.ExceptWith(intersect);

            foreach (var item in overwrite)
                Dictionary.Add(item.UniqueKey, item);
        }

        void ISet<DynamicSettingInfo>.UnionWith(IEnumerable<DynamicSettingInfo> other)
        {
            if (other == null)
                throw new ArgumentNullException(nameof(other));

            // Only other's entries with keys not yet held are added; an existing key keeps its
            // current entry even when other's value differs.
            var newEntries = GetHashSet(other);
            newEntries.ExceptWith(this);

            foreach (var item in newEntries)
                Dictionary.Add(item.UniqueKey, item);
        }

        #endregion

        #region ICollection<DynamicSettingInfo>

        Boolean ICollection<DynamicSettingInfo>.IsReadOnly => true;

        /// <summary>
        /// Unlike Contains, removal needs the stored entry to equal item as a whole, by the
        /// struct's default field equality, not only by key.
        /// </summary>
        Boolean ICollection<DynamicSettingInfo>.Remove(DynamicSettingInfo item) => Dictionary.Remove(new KeyValuePair<DynamicSettingInfo.Key, DynamicSettingInfo>(item.UniqueKey, item));

        /// <summary>
        /// Throws on a key already present, whereas ISet.Add returns false.
        /// </summary>
        void ICollection<DynamicSettingInfo>.Add(DynamicSettingInfo item) => Dictionary.Add(item.UniqueKey, item);

        Boolean ICollection<DynamicSettingInfo>.Contains(DynamicSettingInfo item) => Dictionary.ContainsKey(item.UniqueKey);

        void ICollection<DynamicSettingInfo>.Clear() => Dictionary.Clear();

        void ICollection<DynamicSettingInfo>.CopyTo(DynamicSettingInfo[] array, Int32 arrayIndex) => Dictionary.Values.CopyTo(array, arrayIndex);

        #endregion

        #region IEnumerable<DynamicSettingInfo>

        /// <summary>
        /// Hides the base enumerator of key/value pairs, so foreach over a set, as Meld does,
        /// yields the infos themselves.
        /// </summary>
        public new IEnumerator<DynamicSettingInfo> GetEnumerator() => Dictionary.Values.GetEnumerator();

        #endregion
    }
}
