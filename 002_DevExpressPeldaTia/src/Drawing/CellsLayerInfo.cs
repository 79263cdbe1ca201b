/*
 * Wraps a run of visually continuous cells as a layer whose appointment view infos are bound to
 * those cells' resource and interval. The collection merges every layer's appointment view infos
 * into one flat list, in layer order.
 */
using System.Drawing.Drawing2D;
namespace DevExpress.PeldaTia.Drawing {
	#region CellsLayerInfo
	public class CellsLayerInfo : CellsLayerInfoBase {
		VisuallyContinuousCellsInfo cells;
		public CellsLayerInfo(int minHeight, int bottomPadding, VisuallyContinuousCellsInfo cells)
			: base(minHeight, bottomPadding) {
			DevExpress.Utils.Guard.ArgumentNotNull(cells, "cells");
			this.cells = cells;
			// Binding happens once, at construction, so the layer's appointment view infos carry
			// the resource and interval of the cells passed in. The null guard just above must run
			// first.
			AppointmentViewInfos.SetResourceAndInterval(cells.Resource, cells.Interval);
		}
		public VisuallyContinuousCellsInfo CellsInfo { get { return cells; } }
		/// <summary>
		/// Returns null rather than throwing when no cell is visible, so callers must check for
		/// null.
		/// </summary>
		protected internal override SchedulerViewCellBase GetFirstCell() {
			if (CellsInfo.VisibleCells.Count == 0)
				return null;
			return CellsInfo.VisibleCells[0];
		}
	}
	#endregion
	#region CellsLayerInfos
	public class CellsLayerInfos : DevExpress.Utils.DXCollection<CellsLayerInfoBase> {
		public AppointmentIntermediateViewInfoCollection GetAppointmentViewInfos() {
			AppointmentIntermediateViewInfoCollection result = new AppointmentIntermediateViewInfoCollection();
			int count = this.Count;
			for (int i = 0; i < count; i++)
				result.AddRange(this[i].AppointmentViewInfos);
			return result;
		}
	}
	#endregion
}
