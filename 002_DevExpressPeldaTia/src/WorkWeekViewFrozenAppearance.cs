using DevExpress.Utils;
using DevExpress.PeldaTia.Drawing;

namespace DevExpress.PeldaTia {
    /// <summary>
    /// Work-week view appearance whose items are created as FrozenAppearance objects.
    /// </summary>
    class WorkWeekViewFrozenAppearance : WorkWeekViewAppearance {
        protected override AppearanceObject CreateAppearanceInstance(AppearanceObject parent, string name) {
            return new FrozenAppearance() {
                Name = name,
            };
        }
    }
}
