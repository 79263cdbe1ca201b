/*
 * Declares an appointment painter whose constructor only passes the right-to-left flag to the base
 * painter, and whose DrawAppointments override has an empty body and does not call the base
 * method.
 */
#region Using Directives

using DevExpress.PeldaTia;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Native;


using DevExpress.Skins;
using DevExpress.PeldaTia.Localization;
using System.Drawing.Drawing2D;
using DevExpress.Utils.Text;
using DevExpress.Utils;
using DevExpress.Utils.Paint;
using System.Windows.Forms;

#endregion

namespace DevExpress.PeldaTia.Drawing {
	public class AgendaAppointmentPainter : AppointmentPainter {
		public AgendaAppointmentPainter(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		/// <summary>
		/// Whatever the cache, view info or selection passed in, this override returns at once.
		/// </summary>
		protected internal override void DrawAppointments(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ProcessAppointmentType selection) {
		}
	}
}
