/*
 * Turns a grid hit-test result into scheduler hit information, so a hit in the agenda grid
 * resolves to a group row header or to an appointment view info.
 */
#region Using Directives
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Internal;
using DevExpress.DalratraGrid.Views.Grid.ViewInfo;
using GridPublic = DevExpress.DalratraGrid.Views.Grid.ViewInfo;
using DevExpress.Utils;
#endregion
namespace DevExpress.PeldaTia.Drawing {
	#region AgendaGridSchedulerHitInfo
	public class AgendaGridSchedulerHitInfo : SchedulerHitInfo {
		#region Fields
		GridHitInfo gridHitInfo;
		#endregion
		public AgendaGridSchedulerHitInfo(GridHitInfo gridHitInfo)
			: base(new GridSelectableIntervalViewInfo(gridHitInfo), SchedulerHitTest.AgendaViewAppointment) {
			this.gridHitInfo = gridHitInfo;
			// When a view info is found, it replaces the wrapper and its own hit-test type is
			// applied.
			SelectableIntervalViewInfo viewInfo = ObtainViewInfo(gridHitInfo);
			if (viewInfo != null) {
				this.ViewInfo = viewInfo;
				SetProperties(this.ViewInfo, this.ViewInfo.HitTestType, SchedulerHitInfo.None);
			}
		}
		#region Properties
		public GridHitInfo GridHitInfo { get { return gridHitInfo; } }
		#endregion
		SelectableIntervalViewInfo ObtainViewInfo(GridHitInfo gridHitInfo) {
			// Checked first so an empty-row hit inside a group row yields the group header instead
			// of going to the data-row branch.
			if (gridHitInfo.HitTest == GridPublic.GridHitTest.EmptyRow && gridHitInfo.InGroupRow) {
				SchedulerGridGroupRowInfo rowInfo = gridHitInfo.RowInfo as SchedulerGridGroupRowInfo;
				if (rowInfo == null)
					return null;
				return rowInfo.Header;
			}
			else
				if (gridHitInfo.HitTest == GridHitTest.EmptyRow || gridHitInfo.HitTest == GridHitTest.Cell || gridHitInfo.HitTest == GridHitTest.Row ||  gridHitInfo.HitTest == GridHitTest.RowIndicator) {
					SchedulerGridDataRowInfo rowInfo = gridHitInfo.RowInfo as SchedulerGridDataRowInfo;
					if (rowInfo == null)
						return null;
					return rowInfo.AppointmentViewInfo;
				}
			return null;
		}
	}
	#endregion
}
