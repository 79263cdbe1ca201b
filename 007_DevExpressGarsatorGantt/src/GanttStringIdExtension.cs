/*
 * XAML markup extension that resolves a Gantt string ID to its localized text.
 */
using DevExpress.Garsator.Gantt.Localization;
using System;
using System.Windows.Markup;

namespace DevExpress.Garsator.Gantt {
    public sealed class GanttStringIdExtension : MarkupExtension {
        public GanttControlStringId StringId { get; }

        public GanttStringIdExtension(GanttControlStringId stringId) {
            StringId = stringId;
        }
        /// <summary>
        /// Looked up each time the extension is evaluated. serviceProvider is not used.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider) {
            return GanttControlLocalizer.GetString(StringId);
        }
    }
}
