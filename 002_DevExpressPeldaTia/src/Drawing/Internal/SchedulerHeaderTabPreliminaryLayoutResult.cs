/*
 * Header layout result for tab-style headers. It adds the measured buttons size and exposes the
 * tab painter's button painter.
 */
using System.Drawing;
using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia.Drawing.Internal {
    class SchedulerHeaderTabPreliminaryLayoutResult : SchedulerHeaderPreliminaryLayoutResult {
        public Size ButtonsSize { get; set; }
        /// <summary>
        /// The cast requires Painter to implement ISchedulerHeaderTabPainter.
        /// </summary>
        public ObjectPainter ButtonPainter { get { return ((ISchedulerHeaderTabPainter)Painter).ButtonPainter; } }
    }   
}
