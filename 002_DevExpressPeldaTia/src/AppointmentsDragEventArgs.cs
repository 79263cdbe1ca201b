/*
 * Drag event data holding the primary and additional appointment drag infos and the drag data
 * object. The lists are stored by reference, so a handler's changes to them are visible to whoever
 * built the arguments.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
namespace DevExpress.PeldaTia {
	public class AppointmentsDragEventArgs : EventArgs {
		internal AppointmentsDragEventArgs(List<AppointmentDragInfo> primaryInfos, List<AppointmentDragInfo> additionalInfos, IDataObject dataObject) {
			PrimaryAppointmentInfos = primaryInfos;
			AdditionalAppointmentInfos = additionalInfos;
			Data = dataObject;
		}
		public List<AppointmentDragInfo> PrimaryAppointmentInfos { get; }
		public List<AppointmentDragInfo> AdditionalAppointmentInfos { get; }
		public IDataObject Data { get; }
	}
}
