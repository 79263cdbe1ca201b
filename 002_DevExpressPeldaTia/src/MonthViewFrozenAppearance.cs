using DevExpress.Utils;
using DevExpress.PeldaTia.Drawing;

namespace DevExpress.PeldaTia {
    /// <summary>
    /// Month view appearance whose items are created as FrozenAppearance objects.
    /// </summary>
    class MonthViewFrozenAppearance : MonthViewAppearance {
        protected override AppearanceObject CreateAppearanceInstance(AppearanceObject parent, string name) {
            return new FrozenAppearance() {
                Name = name,
            };
        }
    }
}
