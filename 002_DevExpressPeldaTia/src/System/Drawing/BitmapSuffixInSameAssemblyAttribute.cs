/*
 * Declares an assembly-level marker attribute with no members, visible only within this assembly.
 */
namespace System.Drawing {
    using System;

    [
        AttributeUsage(AttributeTargets.Assembly)
    ]
    sealed class BitmapSuffixInSameAssemblyAttribute : Attribute { }
}
