// Stand-in for DevExpress.Utils (outside assembly, not served): ImmutableObject and the layout serialization attributes the Gantt control and the scheduler name.
using System;

namespace DevExpress.Utils {
    /// <summary>
    /// Base of objects whose state is fixed in the constructor.
    /// </summary>
    public abstract class ImmutableObject { }
}
namespace DevExpress.Utils.Serializing {
    public enum DalratraSerializationVisibility { Hidden, Visible, Content, Collection, Reference, SimpleCollection, NameCollection }
    [Flags]
    public enum DalratraSerializationFlags { None = 0, DefaultValue = 1, Cloneable = 2 }
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DalratraSerializablePropertyAttribute : Attribute {
        public DalratraSerializablePropertyAttribute() : this(DalratraSerializationVisibility.Visible) { }
        public DalratraSerializablePropertyAttribute(DalratraSerializationVisibility visibility) { Visibility = visibility; }
        public DalratraSerializablePropertyAttribute(DalratraSerializationVisibility visibility, DalratraSerializationFlags flags) : this(visibility) { Flags = flags; }
        public DalratraSerializablePropertyAttribute(bool mergeCollection, bool clearCollection, bool useCreateItem) : this(DalratraSerializationVisibility.Collection) { }
        public DalratraSerializationVisibility Visibility { get; }
        public DalratraSerializationFlags Flags { get; }
    }
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class GridStoreAlwaysPropertyAttribute : Attribute { }
}
