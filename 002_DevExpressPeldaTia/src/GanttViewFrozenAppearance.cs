using DevExpress.Utils;

namespace DevExpress.PeldaTia {
    /// <summary>
    /// Gantt view appearance whose items are created as FrozenAppearance objects.
    /// </summary>
    class GanttViewFrozenAppearance : GanttViewAppearance {
        protected override AppearanceObject CreateAppearanceInstance(AppearanceObject parent, string name) {
            return new FrozenAppearance() {
                Name = name,
            };
        }
    }
}
