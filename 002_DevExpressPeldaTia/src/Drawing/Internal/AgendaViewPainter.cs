/*
 * Common base for agenda view painters. Derived styles supply the header and navigation painters
 * and the default appearances. This class fixes the appointment painter to
 * AgendaAppointmentPainter, leaves DrawAppointmentsAndTimeIndicator empty and can draw the view
 * offset to its own origin.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.DalratraGrid.Views.Base;

namespace DevExpress.PeldaTia.Drawing.Internal {
    public abstract class AgendaViewPainter : ViewPainter {
        protected AgendaViewPainter(bool isRightToLeft) : base(isRightToLeft) {
        }
        /// <summary>
        /// The origin is shifted by the negative of the view's location, drawing happens, then the
        /// shift is undone in finally so the cache transform is restored even if Draw throws. For
        /// example, bounds at (20, 40) translate by (-20, -40) and then by (20, 40).
        /// </summary>
        public void DrawAsAdorner(Control control, ViewDrawArgs ee, SchedulerViewInfoBase viewInfo) {
            GraphicsCache cache = ee.Cache;
            try {
                Point newOrigin = new Point( - viewInfo.Bounds.Location.X, - viewInfo.Bounds.Location.Y);
                TranslateTransform(cache, newOrigin.X, newOrigin.Y);
                Draw(cache, viewInfo);
            } finally {
                Point restoreOrigin = new Point(viewInfo.Bounds.Location.X, viewInfo.Bounds.Location.Y);
                TranslateTransform(cache, restoreOrigin.X, restoreOrigin.Y);
            }
        }
        protected override void DrawAppointmentsAndTimeIndicator(GraphicsCache cache, SchedulerViewInfoBase viewInfo) {
        }

        protected internal override AppointmentPainter CreateAppointmentPainter() {
            return new AgendaAppointmentPainter(IsRightToLeft);
        }

        /// <summary>
        /// Cells are laid out with the horizontal header painter.
        /// </summary>
        protected internal override ViewPainterBase SelectCellsLayoutPainter() {
            return HorizontalHeaderPainter;
        }
    }
}
