/*
 * A typed collection of status view infos with no members of its own.
 */
using DevExpress.Utils;

namespace DevExpress.PeldaTia.Drawing {
	public class AppointmentStatusViewInfoCollection : DXCollection<AppointmentStatusViewInfo> { }
}
