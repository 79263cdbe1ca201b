/*
 * Paints an appointment band from a computed view info. Draw first raises a custom-draw event that
 * carries delegates for full, status-only and background-only default drawing, and it falls back
 * to DrawCore when no handler marks the event handled. DrawCore paints the background, then the
 * status band, then the subject. It can use the background color returned by the subclass to
 * adjust the subject text color for contrast. Status width and the paddings are settable, and the
 * view info reads them during layout.
 */
using System.Drawing;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Paint;
using DevExpress.Utils.Text;
using DevExpress.PeldaTia.Drawing;
using DevExpress.Utils.DPI;

namespace DevExpress.PeldaTia {
    public abstract class AppointmentBandDrawerPainterBase {
        readonly AdjustColorMode adjustForeColorMode;

        public SkinPaddingEdges StatusPadding { get; set; } = SkinPaddingEdges.Empty;

        public SkinPaddingEdges ContentPadding { get; set; } = SkinPaddingEdges.Empty;

        protected AppointmentBandDrawerPainterBase(AdjustColorMode adjustForeColorMode) {
            this.adjustForeColorMode = adjustForeColorMode;
        }

        public int StatusBandWidth { get; set; }
        public virtual bool CanAdjustForeColor => adjustForeColorMode != AdjustColorMode.None;
        protected AdjustColorMode AdjustForeColorMode => adjustForeColorMode;
        protected int AlternateForeColorThreshold { get; set; }
        protected Color AlternateForeColor { get; set; }

        #region Borders
        public virtual Rectangle GetAppointmentLeftBorderMinBounds(GraphicsCache cache) => Rectangle.Empty;
        public virtual Rectangle GetAppointmentRightBorderMinBounds(GraphicsCache cache) => Rectangle.Empty;
        #endregion

        public void Draw(GraphicsCache cache, AppointmentBandDrawerViewInfoBase viewInfo) {
            // Wrapping DrawCore in a delegate lets a custom-draw handler run the full default
            // drawing itself, instead of or alongside its own drawing.
            DefaultDrawDelegate drawDelegate = () => DrawCore(cache, viewInfo);

            bool useCustomDraw = RaiseCustomDrawAppointmentFlyoutSubject(cache, viewInfo, drawDelegate,
                    () => DrawStatus(cache, viewInfo),
                    () => DrawBackground(cache, viewInfo)
                );

            // Default drawing runs only when no handler set Handled, so a handler that draws
            // without setting it gets the default band painted as well.
            if (!useCustomDraw)
                drawDelegate();
        }

        protected internal virtual bool RaiseCustomDrawAppointmentFlyoutSubject(GraphicsCache cache, AppointmentBandDrawerViewInfoBase viewInfo, DefaultDrawDelegate drawDelegate, DefaultDrawDelegate drawStatusDelegate, DefaultDrawDelegate drawBackgroundDelegate) {
            // The cache is exposed on the view info only while the event runs. The finally block
            // clears it even when a handler throws, so later reads see null.
            viewInfo.Cache = cache;
            try {
                var e = new CustomDrawAppointmentFlyoutSubjectEventArgs(viewInfo, viewInfo.View.Appointment,
                    viewInfo.Bounds, viewInfo.StatusBandRect,
                    drawDelegate, drawStatusDelegate, drawBackgroundDelegate);
                viewInfo.CustomDrawProvider.RaiseCustomDrawAppointmentFlyoutSubject(e);
                return e.Handled;
            }
            finally {
                viewInfo.Cache = null;
            }
        }

        protected virtual void DrawCore(GraphicsCache cache, AppointmentBandDrawerViewInfoBase viewInfo) {
            var color = DrawBackground(cache, viewInfo);

            if (viewInfo.CanDrawStatusBand)
                DrawStatus(cache, viewInfo);

            if (viewInfo.CanDrawSubject) {
                // Adjusts only when the subclass's DrawBackground returned a real color and the
                // mode is not None. The result is written into the shared SubjectAppearance, so it
                // persists and becomes the foreground passed in on the next draw.
                if (color != Color.Empty && CanAdjustForeColor)
                    viewInfo.DrawArgs.SubjectAppearance.ForeColor = AdjustForeColor(color, viewInfo.DrawArgs.SubjectAppearance.ForeColor);
                DrawSubject(cache, viewInfo);
            }
        }

        protected abstract Color DrawBackground(GraphicsCache cache, AppointmentBandDrawerViewInfoBase viewInfo);

        protected virtual void DrawStatus(GraphicsCache cache, AppointmentBandDrawerViewInfoBase viewInfo) {
            cache.FillRectangle(viewInfo.StatusBrush, viewInfo.StatusBandRect);
        }

        protected virtual void DrawSubject(GraphicsCache cache, AppointmentBandDrawerViewInfoBase viewInfo) {
            AppointmentBandDrawArgs drawArgs = viewInfo.DrawArgs;
            if (drawArgs.AllowHtmlText)
                StringPainter.Default.DrawString(cache, drawArgs.SubjectAppearance, drawArgs.Subject, viewInfo.SubjectBounds);
            else
                drawArgs.SubjectAppearance.DrawString(cache, drawArgs.Subject, viewInfo.SubjectBounds);
        }

        Color AdjustForeColor(Color backgroundColor, Color foregroundColor) {
            // A positive threshold lets the helper choose between the given foreground and
            // AlternateForeColor. Otherwise the helper's result is used, unless it comes back
            // empty, in which case the original foreground stays.
            if (AlternateForeColorThreshold > 0)
                return SkinPainterHelper.CalculateForeColor(backgroundColor, foregroundColor, AlternateForeColor, AlternateForeColorThreshold);

            Color originalForeColor = SkinPainterHelper.CalculateForeColor(backgroundColor, foregroundColor);
            return originalForeColor.IsEmpty ? foregroundColor : originalForeColor;
        }
    }
}
