using DevExpress.Utils;
using DevExpress.PeldaTia.Drawing;

namespace DevExpress.PeldaTia {
    /// <summary>
    /// Week view appearance whose items are created as FrozenAppearance objects.
    /// </summary>
    class WeekViewFrozenAppearance : WeekViewAppearance {
        protected override AppearanceObject CreateAppearanceInstance(AppearanceObject parent, string name) {
            return new FrozenAppearance() {
                Name = name,
            };
        }
    }
}
