/*
 * Sealed ThemeKeyExtensionBase for GanttControlThemeKeys, adding no members of its own.
 */
using DevExpress.Garsator.Gantt;
using DevExpress.Garsator.Utils.Themes;

namespace DevExpress.Garsator.Gantt.Themes {
    public sealed class GanttControlThemeKeysExtension : ThemeKeyExtensionBase<GanttControlThemeKeys> {
    }
}
