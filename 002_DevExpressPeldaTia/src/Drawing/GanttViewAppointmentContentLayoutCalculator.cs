/*
 * Extends the timeline appointment layout with a percent-complete bar for Gantt views. After the
 * base layout runs, the bar's bounds and colour are added only when the display type is Bar or
 * Both.
 */
using System.Drawing;

namespace DevExpress.PeldaTia.Drawing {
    #region GanttViewAppointmentContentLayoutCalculator
    public class GanttViewAppointmentContentLayoutCalculator : TimelineViewAppointmentContentLayoutCalculator {
        public GanttViewAppointmentContentLayoutCalculator(SchedulerViewInfoBase viewInfo, AppointmentPainter painter)
            : base(viewInfo, painter) {
        }
        /// <summary>
        /// Hides the base property and casts the base view info to GanttViewInfo on every read.
        /// </summary>
        protected internal new GanttViewInfo ViewInfo { get { return (GanttViewInfo)base.ViewInfo; } }
        protected internal override void CalculateViewInfoBounds(AppointmentViewInfo aptViewInfo) {
            base.CalculateViewInfoBounds(aptViewInfo);
            if (!ShouldShowPercentCompleteBar(aptViewInfo.Options.PercentCompleteDisplayType))
                return;
            int percent = aptViewInfo.Appointment.PercentComplete;
            Rectangle aptBounds = aptViewInfo.Bounds;
            // The bar takes the appointment's left part in proportion to PercentComplete. Example:
            // 40% of width 150 gives 60. Math.Round rounds halves to even, so 25% of width 10,
            // which is 2.5, gives 2.
            int w = (int)System.Math.Round((double)((float)percent / 100 * aptBounds.Width));
            aptViewInfo.PercentCompleteBounds = new Rectangle(aptBounds.X, aptBounds.Y, w, aptBounds.Height);
        }
        protected internal override void CalculateViewInfoProperties(AppointmentViewInfo aptViewInfo) {
            base.CalculateViewInfoProperties(aptViewInfo);
            if (ShouldShowPercentCompleteBar(aptViewInfo.Options.PercentCompleteDisplayType)) {
                // The bar colour comes from the appointment's back colour, so the base properties
                // must be calculated first.
                Color c = aptViewInfo.Appearance.GetBackColor();
                aptViewInfo.PercentCompleteColor = GanttViewAppointmentPainter.GetBackColorForPercentComplete(c);
            }
        }
        /// <summary>
        /// Virtual, so a subclass can widen or narrow when the bar is shown; the Text display type
        /// alone never gets bounds or a colour here.
        /// </summary>
        protected internal virtual bool ShouldShowPercentCompleteBar(PercentCompleteDisplayType type) {
            return type == PercentCompleteDisplayType.Bar || type == PercentCompleteDisplayType.Both;
        }
    }
    #endregion
}
