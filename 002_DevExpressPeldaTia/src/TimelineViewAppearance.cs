/*
 * Timeline view appearance adds no members of its own. GanttViewAppearance derives from it.
 */
using System.Windows.Forms;
using System.Security.Permissions;
using DevExpress.Utils;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Localization;
using DevExpress.PeldaTia.Native;
#pragma warning disable 1591
namespace DevExpress.PeldaTia {
	#region TimelineViewAppearance
	public class TimelineViewAppearance : BaseViewAppearance {
	}
	#endregion
}
