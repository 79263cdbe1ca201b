using DevExpress.Utils;
using DevExpress.PeldaTia.Drawing;

namespace DevExpress.PeldaTia {
    /// <summary>
    /// Timeline view appearance whose items are created as FrozenAppearance objects.
    /// </summary>
    class TimelineViewFrozenAppearance : TimelineViewAppearance {
        protected override AppearanceObject CreateAppearanceInstance(AppearanceObject parent, string name) {
            return new FrozenAppearance() {
                Name = name,
            };
        }
    }
}
