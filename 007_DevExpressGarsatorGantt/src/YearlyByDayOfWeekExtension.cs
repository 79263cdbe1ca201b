/*
 * A XAML markup extension that produces a YearlyByDayOfWeek and copies Month into it. Month
 * defaults to 1, the same as the dependency property's default.
 */
namespace DevExpress.Garsator.Gantt {
    using System.Windows.Markup;
    using DevExpress.Garsator.Gantt.Native;
    using DevExpress.Mvvm;
    using DevExpress.Mvvm.UI;
    using DevExpress.Garsator.Utils;

    [MarkupExtensionReturnType(typeof(YearlyByDayOfWeek))]
    public sealed class YearlyByDayOfWeekExtension : RecurrenceByDayOfWeekExtension {
        internal override RecurrenceByDayOfWeek ProvideValueOverrideCore() {
            // Month is set through the dependency property, so the clamping to 1–12 and the start
            // recompute both apply.
            return new YearlyByDayOfWeek() { Month = Month };
        }

        public int Month { get; set; } = 1;
    }
}
