/*
 * Exposes the storage mappings as property descriptors so that the base filter helper can evaluate
 * criteria against storage objects. Each mapping becomes one descriptor, and reading or writing
 * through that descriptor goes through the mapping.
 */
using System;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia;
using System.ComponentModel;
namespace DevExpress.PeldaTia.Internal {
    #region DataStorageFilterHelper
    internal class DataStorageFilterHelper : SchedulerFilterHelper {
        public DataStorageFilterHelper(MappingCollection mappings) : base(mappings, null) { }
        /// <summary>
        /// Returns the same set as the column descriptors, one per mapping.
        /// </summary>
        protected override PropertyDescriptorCollection GetPropertyDescriptors() {
            return GetColumnDescriptorsCore();
        }
        protected override PropertyDescriptorCollection GetColumnDescriptorsCore() {
            // Builds one descriptor per mapping in Mappings order. No mappings gives an empty
            // collection.
            PropertyDescriptor[] descriptors = new PropertyDescriptor[Mappings.Count];
            for (int i = 0; i < Mappings.Count; i++) {
                descriptors[i] = new MappingPropertyDescriptor(Mappings[i]);
            }
            return new PropertyDescriptorCollection(descriptors);
        }
    }
    #endregion
    #region MappingPropertyDescriptor
    /// <summary>
    /// The descriptor takes the mapping's name and declares IPersistentObject components with
    /// values typed as object. Reads and writes delegate to the mapping.
    /// </summary>
    class MappingPropertyDescriptor : PropertyDescriptor {
        readonly MappingBase mapping;
        [System.Runtime.TargetedPatchingOptOut("Performance critical to inline this type of method across NGen image boundaries")]
        public MappingPropertyDescriptor(MappingBase mapping)
            : base(mapping.Name, null) {
            this.mapping = mapping;
        }
        public override Type ComponentType { get { return typeof(IPersistentObject); } }
        public override bool IsReadOnly { get { return false; } }
        public override Type PropertyType { get { return typeof(object); } }
        public override object GetValue(object component) {
            return mapping.GetValue(component);
        }
        public override void SetValue(object component, object value) {
            mapping.SetValue(component, value);
        }
        /// <summary>
        /// Reset is not supported: ResetValue does nothing and values are never reported for
        /// serialization.
        /// </summary>
        public override bool CanResetValue(object component) { return false; }
        public override void ResetValue(object component) { }
        public override bool ShouldSerializeValue(object component) {
            return false;
        }
    }
    #endregion
}
