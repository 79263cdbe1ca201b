/*
 * Rejects a null owner or view through Guard, then always builds a DefaultAppointmentBandDrawer.
 * The view is not inspected to pick another drawer type.
 */
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Extensions;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Localization;
using DevExpress.PeldaTia.Native;
using DevExpress.Utils.Text;

namespace DevExpress.PeldaTia {
    internal static class AppointmentBandDrawerFactory {
        public static AppointmentBandDrawerBase Create(SchedulerControl owner, IAppointmentView view) {
            Guard.ArgumentNotNull(owner, "owner");
            Guard.ArgumentNotNull(view, "view");
            return new DefaultAppointmentBandDrawer(view, owner);
        }
    }
}
