/*
 * Defines a router that turns route data into connector points. It also defines a flags enum that
 * chooses which refresh steps run.
 */
using System;
using System.Collections.Generic;
using DevExpress.Data.Utils;

namespace DevExpress.Garsator.Gantt.Native {
    using DXPoint = DoublePoint;
    using DXSize = DoubleSize;
    using DXSegment = DoubleSegment;

    interface IGanttRouter {
        IEnumerable<GanttPointF> RouteGanttConnector(GanttRouteData routeData);
    }

    /// <summary>
    /// Values are distinct powers of two, so they combine with bitwise OR, and None is zero.
    /// </summary>
    [Flags]
    enum GanttRefreshAction {
        None = 0,
        DoRefresh = 1,
        UpdatePredecessorLinksSource = 2,
        UpdateResourceLinksSource = 4
    }
}
