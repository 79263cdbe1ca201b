// Stand-in for DevExpress.Data (outside assembly, not served): the types the Gantt control (part 007) derives from or names;
// their members, in the partial halves beside this file, are plain: they keep state and do no grid work.
using System;
using System.Collections.Generic;

namespace DevExpress.Data {
    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
    public partial class UnboundColumnInfoCollection : System.Collections.ObjectModel.Collection<UnboundColumnInfo> { }
    public partial class ComplexColumnInfoCollection : System.Collections.ObjectModel.Collection<string> { }
    public enum SummaryItemType { Sum, Min, Max, Count, Average, Custom, None }
    public partial class UnboundColumnInfo { public UnboundColumnInfo() { } public UnboundColumnInfo(string name, UnboundColumnType unboundType, bool readOnly) { Name = name; UnboundType = unboundType; ReadOnly = readOnly; } public string Name { get; set; } public Type DataType { get; set; } = typeof(object); public bool ReadOnly { get; set; } public bool Visible { get; set; } = true; public UnboundColumnType UnboundType { get; set; } public string Expression { get; set; } }
    public partial class DataControllerBase { }
}
namespace DevExpress.Data.TreeList {
    public partial class SummaryDataItem { }
}
namespace DevExpress.Data.Access {
    public partial class ComplexPropertyDescriptorReflection : System.ComponentModel.PropertyDescriptor { readonly string path; public ComplexPropertyDescriptorReflection(DevExpress.Data.DataControllerBase controller, string path) : base(path, null) { this.path = path; } object Resolve(object component, out System.ComponentModel.PropertyDescriptor last) { last = null; foreach(var part in path.Split('.')) { if(component == null) return null; if(last != null) component = last.GetValue(component); if(component == null) return null; last = System.ComponentModel.TypeDescriptor.GetProperties(component)[part]; if(last == null) return null; } return component; } public override object GetValue(object component) { System.ComponentModel.PropertyDescriptor last; var owner = Resolve(component, out last); return last?.GetValue(owner); } public override void SetValue(object component, object value) { System.ComponentModel.PropertyDescriptor last; var owner = Resolve(component, out last); last?.SetValue(owner, value); } public override Type ComponentType => typeof(object); public override bool IsReadOnly => false; public override Type PropertyType => typeof(object); public override bool CanResetValue(object component) => false; public override void ResetValue(object component) { } public override bool ShouldSerializeValue(object component) => false; }
    public partial class DataPrimitiveAttribute : Attribute { }
    public partial class SimpleListPropertyDescriptor : System.ComponentModel.PropertyDescriptor { public SimpleListPropertyDescriptor() : base("Column", null) { } public override object GetValue(object component) => component; public override void SetValue(object component, object value) { } public override Type ComponentType => typeof(object); public override bool IsReadOnly => true; public override Type PropertyType => typeof(object); public override bool CanResetValue(object component) => false; public override void ResetValue(object component) { } public override bool ShouldSerializeValue(object component) => false; }
}
