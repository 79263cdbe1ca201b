/*
 * A XAML markup extension that builds a Yearly rule from Day and Month, both defaulting to 1.
 * Setting them on the result runs the rule's clamping and start-year recompute for each property.
 */
namespace DevExpress.Garsator.Gantt {
    using System.Windows.Markup;
    using DevExpress.Garsator.Gantt.Native;
    using DevExpress.Mvvm;
    using DevExpress.Mvvm.UI;
    using DevExpress.Garsator.Utils;

    [MarkupExtensionReturnType(typeof(Yearly))]
    public sealed class YearlyExtension : RecurrenceExtension {
        internal override Recurrence ProvideValueOverride() {
            return new Yearly() { Day = Day, Month = Month };
        }

        public int Day { get; set; } = 1;
        public int Month { get; set; } = 1;
    }
}
