/*
 * Base for appointment band drawers. At construction it takes scaling, look-and-feel, the
 * fore-color adjustment mode and the colorize option from the owning scheduler, then builds a
 * painter and a view info through two abstract factory methods. Callers run CalculateViewInfo to
 * lay the band out, then DrawBand to paint it. DrawBand ignores its drawArgs and paints whatever
 * the last layout stored, so the layout call must come first.
 */
using System.Drawing;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.DPI;
using DevExpress.Utils.Text;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Localization;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia {
    public abstract class AppointmentBandDrawerBase : IAppointmentBandDrawer {
        internal bool ColorizeUnlabeledAppointments { get; private set; }

        public Rectangle Bounds => ViewInfo?.Bounds ?? Rectangle.Empty;

        protected AppointmentBandDrawerBase(IAppointmentView view, SchedulerControl owner) {
            ScaleDPI = owner.ScaleDPI;
            View = (AppointmentViewInfo)view;
            LookAndFeel = owner.LookAndFeel;
            CustomDrawProvider = owner;
            AdjustForeColorMode = owner.ActiveView.AppointmentDisplayOptions.AutoAdjustForeColor;
            ColorizeUnlabeledAppointments = owner.OptionsView.ColorizeUnlabeledAppointments;
            // CreatePainter runs first so that CreateViewInfo can hand the painter to the view
            // info constructor. Both are abstract calls made from this constructor, so overrides
            // run before any derived constructor body.
            Painter = CreatePainter();
            ViewInfo = CreateViewInfo();
        }

        public AppointmentViewInfo View { get; }

        public UserLookAndFeel LookAndFeel { get; }

        public ISupportCustomDraw CustomDrawProvider { get; }

        protected internal AppointmentBandDrawerViewInfoBase ViewInfo { get; }

        protected AppointmentBandDrawerPainterBase Painter { get; }

        protected AdjustColorMode AdjustForeColorMode { get; }

        protected ScaleHelper ScaleDPI { get; }

        public void DrawBand(GraphicsCache cache, AppointmentBandDrawArgs drawArgs) => Painter.Draw(cache, ViewInfo);

        public void CalculateViewInfo(GraphicsCache cache, AppointmentBandDrawArgs drawArgs) => ViewInfo.CalcViewInfo(cache, drawArgs);

        protected abstract AppointmentBandDrawerViewInfoBase CreateViewInfo();

        protected abstract AppointmentBandDrawerPainterBase CreatePainter();
    }
}
