/*
 * Memo print style that carries the appointment to print. The public constructor chains with both
 * flags true and then stores the appointment.
 */
using DevExpress.DalratraPrinting;
using DevExpress.DalratraPrinting.Drawing;
namespace DevExpress.PeldaTia.Printing {
	public class RibbonFormPreviewMemoPrintStyle : MemoPrintStyle {
		public RibbonFormPreviewMemoPrintStyle(Appointment appointment)
			: this(true, true) {
			Appointment = appointment;
		}
		protected internal RibbonFormPreviewMemoPrintStyle(bool registerProperties, bool baseStyle)
		: base(registerProperties, baseStyle) {
		}
		public Appointment Appointment { get; set; }
	}
}
