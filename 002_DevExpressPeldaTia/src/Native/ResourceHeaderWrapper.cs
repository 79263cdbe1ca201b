/*
 * Captures a resource's expanded state once, from a scheduler header or a cell layer, so both
 * sources answer IsExpanded alike.
 */
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Internal;
namespace DevExpress.PeldaTia.Native {
	public class ResourceHeaderWrapper {
		bool isExpanded;
		public ResourceHeaderWrapper(SchedulerHeader header) {
			this.isExpanded = ((IInternalResource)header.Resource).IsExpanded;
		}
		public ResourceHeaderWrapper(CellsLayerInfoBase layerInfo) {
			this.isExpanded = layerInfo.IsExpanded;
		}
		public bool IsExpanded { get { return isExpanded; } }
	}
}
