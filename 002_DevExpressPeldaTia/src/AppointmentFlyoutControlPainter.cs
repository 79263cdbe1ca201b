/*
 * Paints an appointment flyout from a precomputed view info: the painter reads every rectangle,
 * string and appearance from it and only chooses which parts to draw and which string drawer to
 * use. DrawContent draws the subject band, start row, end row, location row and reminder row in
 * that fixed order, each gated by its own Should flag, so layout must be finished before painting.
 * Each part is a protected virtual method that subclasses can override.
 */
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Text;
using DevExpress.DalratraEditors.Drawing;

namespace DevExpress.PeldaTia {
    public class AppointmentFlyoutControlPainter : BaseControlPainter {
        public AppointmentFlyoutControlPainter() {
        }
        public override void Draw(ControlGraphicsInfoArgs info) {
            base.Draw(info);
        }
        protected override void DrawContent(ControlGraphicsInfoArgs info) {
            // The cast requires info.ViewInfo to be an AppointmentFlyoutControlViewInfo; any other
            // type makes it throw InvalidCastException.
            AppointmentFlyoutControlViewInfo viewInfo = (AppointmentFlyoutControlViewInfo)info.ViewInfo;
            if (viewInfo.ShouldDrawSubjectBand)
                DrawBand(info.Cache, viewInfo);
            if (viewInfo.ShouldDrawStartDateRow)
                DrawStartDateRow(info.Cache, viewInfo);
            if (viewInfo.ShouldDrawEndDateRow)
                DrawEndDateRow(info.Cache, viewInfo);
            if (viewInfo.ShouldDrawLocationRow)
                DrawLocationRow(info.Cache, viewInfo);
            if (viewInfo.ShouldDrawReminderRow)
                DrawReminderRow(info.Cache, viewInfo);
        }
        protected virtual void DrawBand(GraphicsCache cache, AppointmentFlyoutControlViewInfo viewInfo) {
            // When the control's band drawer takes over, the early return skips the default black
            // outline and the subject text entirely.
            if (viewInfo.ShouldDrawBandByBandDrawer) {
                viewInfo.Control.AppointmentBandDrawer.DrawBand(cache, viewInfo.CreateBandDrawArgs());
                return;
            }
            cache.DrawRectangle(Pens.Black, viewInfo.BandRect);
            if (viewInfo.ShouldDrawSubject)
                DrawSubject(cache, viewInfo);
        }
        protected virtual void DrawSubject(GraphicsCache cache, AppointmentFlyoutControlViewInfo viewInfo) {
            // With AllowHtmlString set, the subject goes through StringPainter.Default; otherwise
            // the subject appearance draws it as plain text in the same rectangle.
            if (viewInfo.AllowHtmlString) {
                StringPainter.Default.DrawString(cache, viewInfo.SubjectPaintAppearance, viewInfo.Control.Subject, viewInfo.SubjectRect);
                return;
            }
            viewInfo.SubjectPaintAppearance.DrawString(cache, viewInfo.Control.Subject, viewInfo.SubjectRect);
        }
        /// <summary>
        /// Captions use CaptionPaintAppearance while values use PaintAppearance, and the date and
        /// the time are separate strings with their own rectangles.
        /// </summary>
        protected virtual void DrawStartDateRow(GraphicsCache cache, AppointmentFlyoutControlViewInfo viewInfo) {
            viewInfo.CaptionPaintAppearance.DrawString(cache, viewInfo.StartDateCaption, viewInfo.StartDateCaptionRect);
            viewInfo.PaintAppearance.DrawString(cache, viewInfo.StartDateText, viewInfo.StartDateTextRect);
            viewInfo.PaintAppearance.DrawString(cache, viewInfo.StartTimeText, viewInfo.StartTimeTextRect);
        }
        protected virtual void DrawEndDateRow(GraphicsCache cache, AppointmentFlyoutControlViewInfo viewInfo) {
            viewInfo.CaptionPaintAppearance.DrawString(cache, viewInfo.EndDateCaption, viewInfo.EndDateCaptionRect);
            viewInfo.PaintAppearance.DrawString(cache, viewInfo.EndDateText, viewInfo.EndDateTextRect);
            viewInfo.PaintAppearance.DrawString(cache, viewInfo.EndTimeText, viewInfo.EndTimeTextRect);
        }
        protected virtual void DrawLocationRow(GraphicsCache cache, AppointmentFlyoutControlViewInfo viewInfo) {
            viewInfo.CaptionPaintAppearance.DrawString(cache, viewInfo.LocationCaption, viewInfo.LocationCaptionRect);
            // Only the subject and location honour AllowHtmlString; the date rows and the reminder
            // row always use the appearance's plain DrawString.
            if (viewInfo.AllowHtmlString)
                StringPainter.Default.DrawString(cache, viewInfo.PaintAppearance, viewInfo.LocationText, viewInfo.LocationTextRect);
            else
                viewInfo.PaintAppearance.DrawString(cache, viewInfo.LocationText, viewInfo.LocationTextRect);
        }
        /// <summary>
        /// Same caption-then-value pattern as the other rows, with a single value string.
        /// </summary>
        protected virtual void DrawReminderRow(GraphicsCache cache, AppointmentFlyoutControlViewInfo viewInfo) {
            viewInfo.CaptionPaintAppearance.DrawString(cache, viewInfo.ReminderCaption, viewInfo.ReminderCaptionRect);
            viewInfo.PaintAppearance.DrawString(cache, viewInfo.ReminderText, viewInfo.ReminderTextRect);           
        }
    }
}
