/*
 * Keeps an ordered list of property descriptors alongside a dictionary keyed by each descriptor's
 * name, so descriptors can be enumerated in insertion order and also looked up by name. Adding
 * through Add goes through CollectionBase's List, whose insert, remove and clear callbacks update
 * the dictionary after the list itself has changed. The generic IList and ICollection members work
 * directly on InnerList instead. Each entry wraps a PropertyDescriptor and copies its name once,
 * at construction.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DevExpress.Garsator.Gantt.Native {
    internal sealed class PropertyDescriptorWithCachedNameCollection : CollectionBase, IList<PropertyDescriptorWithCachedName> {
        /// <summary>
        /// Maps a name to the last descriptor inserted with it; a later item with the same name
        /// replaces the earlier one here, while both stay in the list.
        /// </summary>
        readonly Dictionary<string, PropertyDescriptorWithCachedName> NameHash = new Dictionary<string, PropertyDescriptorWithCachedName>();
        public PropertyDescriptorWithCachedNameCollection() { }
        public PropertyDescriptorWithCachedNameCollection(IEnumerable<PropertyDescriptorWithCachedName> properties)
            : this() { foreach (var p in properties) { Add(p); } }
        public PropertyDescriptorWithCachedName this[string name] {
            get {
                // Null or empty names return null before the dictionary is consulted, since
                // Dictionary rejects a null key.
                if (string.IsNullOrEmpty(name))
                    return null;
                PropertyDescriptorWithCachedName result;
                // When the name is absent, TryGetValue leaves result at its default, so the
                // indexer returns null rather than throwing.
                NameHash.TryGetValue(name, out result);
                return result;
            }
        }
        /// <summary>
        /// Going through List rather than InnerList is what triggers OnInsertComplete and so fills
        /// the name dictionary.
        /// </summary>
        public void Add(PropertyDescriptorWithCachedName columnInfo) { List.Add(columnInfo); }
        protected override void OnInsertComplete(int position, object item) {
            var columnInfo = item as PropertyDescriptorWithCachedName;
            // Indexer assignment overwrites an existing key instead of throwing, as Dictionary.Add
            // would on a duplicate name.
            NameHash[columnInfo.Name] = columnInfo;
        }
        protected override void OnRemoveComplete(int position, object item) {
            var columnInfo = item as PropertyDescriptorWithCachedName;
            // The entry is dropped by the removed item's name, so a later name lookup for it
            // returns null.
            if (NameHash.ContainsKey(columnInfo.Name))
                NameHash.Remove(columnInfo.Name);
        }
        protected override void OnClearComplete() { NameHash.Clear(); }
        #region IList<PropertyDescriptorWithCachedName> Members
        int IList<PropertyDescriptorWithCachedName>.IndexOf(PropertyDescriptorWithCachedName item) { return InnerList.IndexOf(item); }
        void IList<PropertyDescriptorWithCachedName>.Insert(int index, PropertyDescriptorWithCachedName item) { InnerList.Insert(index, item); }
        void IList<PropertyDescriptorWithCachedName>.RemoveAt(int index) { InnerList.RemoveAt(index); }
        PropertyDescriptorWithCachedName IList<PropertyDescriptorWithCachedName>.this[int index] {
            get { return InnerList[index] as PropertyDescriptorWithCachedName; }
            set { InnerList[index] = value; }
        }
        #endregion
        #region ICollection<PropertyDescriptorWithCachedName> Members
        void ICollection<PropertyDescriptorWithCachedName>.Add(PropertyDescriptorWithCachedName item) { InnerList.Add(item); }
        bool ICollection<PropertyDescriptorWithCachedName>.Contains(PropertyDescriptorWithCachedName item) { return InnerList.Contains(item); }
        void ICollection<PropertyDescriptorWithCachedName>.CopyTo(PropertyDescriptorWithCachedName[] array, int arrayIndex) { InnerList.CopyTo(array, arrayIndex); }
        bool ICollection<PropertyDescriptorWithCachedName>.IsReadOnly { get { return InnerList.IsReadOnly; } }
        /// <summary>
        /// Returns false without changing the list when the item is not present, as the
        /// ICollection&lt;T&gt;.Remove contract expects.
        /// </summary>
        bool ICollection<PropertyDescriptorWithCachedName>.Remove(PropertyDescriptorWithCachedName item) {
            if (InnerList.Contains(item)) {
                InnerList.Remove(item);
                return true;
            }
            return false;
        }
        #endregion
        #region IEnumerable<PropertyDescriptorWithCachedName> Members
        IEnumerator<PropertyDescriptorWithCachedName> IEnumerable<PropertyDescriptorWithCachedName>.GetEnumerator() { return new TypedEnumerator(InnerList.GetEnumerator()); }
        #endregion
        #region IEnumerable Members
        IEnumerator IEnumerable.GetEnumerator() { return InnerList.GetEnumerator(); }
        #endregion
        /// <summary>
        /// Adapts the non-generic list enumerator to IEnumerator&lt;T&gt;; Current casts with as,
        /// so an element of another type would come out as null.
        /// </summary>
        class TypedEnumerator : IEnumerator<PropertyDescriptorWithCachedName> {
            IEnumerator enumerator;
            public TypedEnumerator(IEnumerator enumerator) { this.enumerator = enumerator; }
            public PropertyDescriptorWithCachedName Current { get { return enumerator.Current as PropertyDescriptorWithCachedName; } }
            /// <summary>
            /// Forwards disposal only when the wrapped enumerator implements IDisposable.
            /// </summary>
            public void Dispose() {
                var disp = enumerator as IDisposable;
                if (disp != null) disp.Dispose();
            }
            #region IEnumerator Members
            object IEnumerator.Current { get { return enumerator.Current; } }
            public bool MoveNext() { return enumerator.MoveNext(); }
            public void Reset() { enumerator.Reset(); }
            #endregion
        }
    }
    internal sealed class PropertyDescriptorWithCachedName {
        public PropertyDescriptorWithCachedName(System.ComponentModel.PropertyDescriptor descriptor) {
            PropertyDescriptor = descriptor;
            // The name is read once here, so lookups use this stored string rather than asking the
            // descriptor again.
            Name = descriptor.Name;
        }
        public System.ComponentModel.PropertyDescriptor PropertyDescriptor { get; private set; }
        public string Name { get; private set; }
    }
}
