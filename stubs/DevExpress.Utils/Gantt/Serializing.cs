// Stand-in for DevExpress.Utils (outside assembly, not served): ImmutableObject and the layout serialization attributes the Gantt control names.
using System;

namespace DevExpress.Utils {
    /// <summary>
    /// Base of objects whose state is fixed in the constructor.
    /// </summary>
    public abstract class ImmutableObject { }
}
namespace DevExpress.Utils.Serializing {
    public enum DalratraSerializationVisibility { Hidden, Visible, Content, Collection, Reference, SimpleCollection, NameCollection }
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DalratraSerializablePropertyAttribute : Attribute {
        public DalratraSerializablePropertyAttribute() : this(DalratraSerializationVisibility.Visible) { }
        public DalratraSerializablePropertyAttribute(DalratraSerializationVisibility visibility) { Visibility = visibility; }
        public DalratraSerializablePropertyAttribute(bool mergeCollection, bool clearCollection, bool useCreateItem) : this(DalratraSerializationVisibility.Collection) { }
        public DalratraSerializationVisibility Visibility { get; }
    }
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class GridStoreAlwaysPropertyAttribute : Attribute { }
}
