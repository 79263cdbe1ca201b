/*
 * Default band drawer for appointments. It creates its view info from the view and the default
 * painter. The painter is built from a DPI-scaled colored skin cache that honors label
 * colorization, and the appointment color comes from the view. DefaultPainter casts Painter, so
 * Painter must come from CreatePainter.
 */
using DevExpress.Utils;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia {
	public class DefaultAppointmentBandDrawer : AppointmentBandDrawerBase {
		public DefaultAppointmentBandDrawer(IAppointmentView view, SchedulerControl owner) : base(view, owner) {
		}
		DefaultAppointmentBandDrawerPainter DefaultPainter {
			get { return (DefaultAppointmentBandDrawerPainter)Painter; }
		}
		protected override AppointmentBandDrawerViewInfoBase CreateViewInfo() {
			return new DefaultAppointmentBandDrawerViewInfo(this, View, DefaultPainter);
		}
		protected override AppointmentBandDrawerPainterBase CreatePainter() {
			var skinCache = new ColoredSkinElementCache { ScaleDPI = ScaleDPI };
			skinCache.ColorizeNoneLabel = ColorizeUnlabeledAppointments;
			// The color is resolved against the same skin cache the painter keeps, so lookups
			// share one cache.
			var appointmentColor = View.CheckAppointmentColor(skinCache, LookAndFeel);
			return new DefaultAppointmentBandDrawerPainter(LookAndFeel, appointmentColor, AdjustForeColorMode, ScaleDPI) {
				SkinCache = skinCache
			};
		}
	}
}
