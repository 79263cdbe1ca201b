/*
 * Day view appearances are created as FrozenAppearance objects holding the requested name; the
 * parent argument is not passed on.
 */
using DevExpress.Utils;
using DevExpress.PeldaTia.Drawing;

namespace DevExpress.PeldaTia {
    class DayViewFrozenAppearance : DayViewAppearance {
        protected override AppearanceObject CreateAppearanceInstance(AppearanceObject parent, string name) {
            return new FrozenAppearance() {
                Name = name,
            };
        }
    }
}
