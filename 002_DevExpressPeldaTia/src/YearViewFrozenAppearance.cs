using DevExpress.Utils;
using DevExpress.PeldaTia.Drawing;

namespace DevExpress.PeldaTia {
    /// <summary>
    /// Year view appearance whose items are created as FrozenAppearance objects.
    /// </summary>
    class YearViewFrozenAppearance : YearViewAppearance {
        protected override AppearanceObject CreateAppearanceInstance(AppearanceObject parent, string name) {
            return new FrozenAppearance() {
                Name = name,
            };
        }
    }
}
