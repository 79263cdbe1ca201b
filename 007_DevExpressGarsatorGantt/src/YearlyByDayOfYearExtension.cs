/*
 * A XAML markup extension that builds a YearlyByDayOfYear from DayOfYear. DayOfYear defaults to 1,
 * and setting it on the result runs the rule's clamping and start recompute.
 */
namespace DevExpress.Garsator.Gantt {
    using System.Windows.Markup;
    using DevExpress.Garsator.Gantt.Native;
    using DevExpress.Mvvm;
    using DevExpress.Mvvm.UI;
    using DevExpress.Garsator.Utils;

    [MarkupExtensionReturnType(typeof(YearlyByDayOfYear))]
    public sealed class YearlyByDayOfYearExtension : RecurrenceExtension {
        internal override Recurrence ProvideValueOverride() {
            return new YearlyByDayOfYear() { DayOfYear = DayOfYear };
        }

        public int DayOfYear { get; set; } = 1;
    }
}
