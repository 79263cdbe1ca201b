// Stand-in for DevExpress.Data.Helpers and DevExpress.Data.Access (outside assembly, not served): list and property
// helpers the Gantt control's data controllers call, done with System.ComponentModel.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;

namespace DevExpress.Data.Helpers {
    public static partial class ListDataControllerHelper {
        /// <summary>
        /// The item type of an indexer "this[int]" on the list type, or null.
        /// </summary>
        public static Type GetIndexerPropertyType(Type listType) =>
            listType?.GetProperties().FirstOrDefault(x => x.GetIndexParameters().Length == 1 && x.GetIndexParameters()[0].ParameterType == typeof(int))?.PropertyType;
        /// <summary>
        /// Builds property descriptors for a row that is a string-keyed dictionary, such as an
        /// ExpandoObject, typing each property by its current value's runtime type, or by object
        /// when that value is null; a row that is not such a dictionary gets the basis collection,
        /// or an empty one when basis is null.
        /// </summary>
        public static PropertyDescriptorCollection GetExpandoObjectProperties(PropertyDescriptorCollection basis, object row) {
            var dictionary = row as IDictionary<string, object>;
            if(dictionary == null) return basis ?? PropertyDescriptorCollection.Empty;
            return new PropertyDescriptorCollection(dictionary.Keys.Select(x => (PropertyDescriptor)new DevExpress.Data.Access.ExpandoPropertyDescriptor(x, dictionary[x]?.GetType() ?? typeof(object))).ToArray());
        }
    }
}
namespace DevExpress.Data.Access {
    public static class PropertyDescriptorCollectionExtensions {
        public static PropertyDescriptorCollection GetFastProperties(this PropertyDescriptorCollection properties) => properties;
    }
    /// <summary>
    /// A property of an ExpandoObject row, read and written through its dictionary.
    /// </summary>
    public class ExpandoPropertyDescriptor : PropertyDescriptor {
        readonly Type propertyType;
        public ExpandoPropertyDescriptor(string name, Type propertyType) : base(name, null) { this.propertyType = propertyType; }
        public static bool IsDynamicType(Type type) => type != null && typeof(IDynamicMetaObjectProvider).IsAssignableFrom(type);
        public override Type ComponentType => typeof(ExpandoObject);
        public override bool IsReadOnly => false;
        public override Type PropertyType => propertyType;
        public override bool CanResetValue(object component) => false;
        public override object GetValue(object component) {
            object value = null;
            (component as IDictionary<string, object>)?.TryGetValue(Name, out value);
            return value;
        }
        public override void ResetValue(object component) { }
        public override void SetValue(object component, object value) {
            var dictionary = component as IDictionary<string, object>;
            if(dictionary != null) dictionary[Name] = value;
        }
        public override bool ShouldSerializeValue(object component) => false;
    }
}
