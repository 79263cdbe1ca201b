/*
 * Gantt view settings reuse every timeline view setting unchanged; the explicit Changed event
 * forwards interface subscriptions to the inherited Changed event.
 */
using System.Drawing.Design;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.UI;
using DevExpress.Utils;

namespace DevExpress.PeldaTia {
	#region GanttViewProperties
	public class GanttViewProperties : TimelineViewProperties, IGanttViewProperties {
		public GanttViewProperties()
			: base() {
		}
		event SchedulerControlStateChangedEventHandler ISchedulerViewPropertiesBase.Changed { add { base.Changed += value; } remove { base.Changed -= value; } }
	}
	#endregion
}
