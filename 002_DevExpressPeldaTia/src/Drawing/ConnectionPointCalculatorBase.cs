/*
 * Abstract base for connection-point calculators. It keeps the intermediate view info it was built
 * with and exposes that segment's Start and End, so that a subclass's Calculate can pick a point
 * and the allowed directions for a connector, given the neighbouring segments.
 */
namespace DevExpress.PeldaTia.Drawing {
    using System.Drawing;

    public abstract class ConnectionPointCalculatorBase {
        readonly DependencyIntermediateViewInfo viewInfo;
        protected ConnectionPointCalculatorBase(DependencyIntermediateViewInfo dependencyViewInfo) {
            this.viewInfo = dependencyViewInfo;
        }
        protected internal DependencyIntermediateViewInfo ViewInfo { get { return viewInfo; } }

        protected Point Start { get { return ViewInfo.Start; } }
        protected Point End { get { return ViewInfo.End; } }

        public abstract DependencyConnectionPointInfo Calculate(ConnectorItemBase aptConnector, DependencyIntermediateViewInfo prev, DependencyIntermediateViewInfo next);
    }
}
