/*
 * The status fields that can be mapped: id, display name, menu caption and brush.
 */
#region Using Directives
#endregion

namespace DevExpress.PeldaTia.Native {
	public enum AppointmentStatusMappingType { Id, DisplayName, MenuCaption, Brush }
}
