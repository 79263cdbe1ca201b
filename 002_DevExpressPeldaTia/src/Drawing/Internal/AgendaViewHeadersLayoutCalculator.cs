/*
 * Header layout for the agenda view that produces no headers. Both collections are created empty
 * once in the constructor. Both layout methods do nothing, so nothing in the shown code ever fills
 * them.
 */
using System.Drawing;

using DevExpress.Utils.Drawing;

namespace DevExpress.PeldaTia.Drawing.Internal {
    public class AgendaViewHeadersLayoutCalculator : SchedulerViewHeadersLayoutCalculator {
        /// <summary>
        /// Exposed through the SubLevelHeaders and TopLevelHeaders overrides. Being readonly, the
        /// base class sees the same instances for the calculator's whole life.
        /// </summary>
        readonly SchedulerHeaderCollection subLevelHeaders;
        readonly SchedulerHeaderCollection topLevelHeaders;

        public AgendaViewHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter)
            : base(cache, viewInfo, painter) {
            this.subLevelHeaders = new SchedulerHeaderCollection();
            this.topLevelHeaders = new SchedulerHeaderCollection();
        }

        protected override SchedulerHeaderCollection SubLevelHeaders { get { return subLevelHeaders; } }
        protected override SchedulerHeaderCollection TopLevelHeaders { get { return topLevelHeaders; } }

        public override void CalcLayout(Rectangle bounds) {
        }

        protected internal override void ReCalcLayout(Rectangle bounds) {
        }
    }
}
