/*
 * Agenda grid row info that also keeps the row's object as an AgendaAppointmentViewInfo. The
 * object is fetched once when the row info is built, and the property is null when the object is
 * of another type.
 */
using System.Windows.Forms;
using DevExpress.PeldaTia.Drawing;
using DevExpress.DalratraEditors.Controls;
using DevExpress.DalratraGrid.Views.Grid;
using DevExpress.DalratraGrid.Views.Grid.ViewInfo;
namespace DevExpress.PeldaTia.Internal {
	#region SchedulerGridDataRowInfo
	public class SchedulerGridDataRowInfo : GridDataRowInfo {
#pragma warning disable 612, 618
		public SchedulerGridDataRowInfo(DevExpress.DalratraGrid.Views.Grid.ViewInfo.GridViewInfo viewInfo, int rowHandle, int level) 
			: base(viewInfo, rowHandle, level) {
			AppointmentViewInfo = View.GetRow(rowHandle) as AgendaAppointmentViewInfo;
		}
#pragma warning restore 612, 618
		public AgendaAppointmentViewInfo AppointmentViewInfo { get; private set; }
	}
	#endregion
}
