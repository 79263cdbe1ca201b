// Stand-in for DevExpress.Mvvm.UI.Native (outside assembly, not served): the dependency property access attribute.
using System;

namespace DevExpress.Mvvm.UI.Native {
    public enum MemberVisibility { Public, Internal, Protected, Private, Never, NotVisible }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class DPAccessModifierAttribute : Attribute {
        public DPAccessModifierAttribute() { }
        public DPAccessModifierAttribute(MemberVisibility getterVisibility) { GetterVisibility = getterVisibility; }
        public DPAccessModifierAttribute(MemberVisibility getterVisibility, MemberVisibility setterVisibility, bool generateProperty) {
            GetterVisibility = getterVisibility;
            SetterVisibility = setterVisibility;
            GenerateProperty = generateProperty;
        }
        public MemberVisibility GetterVisibility { get; set; }
        public MemberVisibility SetterVisibility { get; set; }
        public bool GenerateProperty { get; set; } = true;
        public bool NonBrowsable { get; set; }
    }
}
