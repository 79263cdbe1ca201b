/*
 * Localizer that reads Gantt strings from the LocalizationRes resources in this assembly and is
 * constructed around a GanttControlLocalizer. It also holds an extension that accepts a nullable
 * string id and returns null when the id is null.
 */
using System.Resources;
using DevExpress.Utils.Localization;

namespace DevExpress.Garsator.Gantt.Localization {
    public class GanttControlResXLocalizer : DalratraResXLocalizer<GanttControlStringId> {
        public GanttControlResXLocalizer() : base(new GanttControlLocalizer()) {
        }
        protected override ResourceManager CreateResourceManagerCore() {
            return new ResourceManager("DevExpress.Garsator.Gantt.Localization.LocalizationRes", typeof(GanttControlResXLocalizer).Assembly);
        }
    }
    static class GanttControlLocalizerExtensions {
        public static string GetLocalizedString(this DalratraLocalizer<GanttControlStringId> localizer, GanttControlStringId? stringId) {
            if(stringId == null)
                return null;
            return localizer.GetLocalizedString(stringId.Value);
        }
    }
}
