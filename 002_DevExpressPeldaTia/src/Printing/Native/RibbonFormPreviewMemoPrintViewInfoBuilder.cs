/*
 * Builds the printed memo layout for the single appointment taken from the print style. It adds
 * that appointment to the table, measures the table one pixel narrower than the page, and arranges
 * it within the page inset by one pixel on every side.
 */
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia;

namespace DevExpress.PeldaTia.Printing.Native {
	using DevExpress.Utils;
	#region RibbonFormPreviewMemoPrintViewInfoBuilder
	internal class RibbonFormPreviewMemoPrintViewInfoBuilder : MemoPrintViewInfoBuilder {
		Appointment appointment;
		public RibbonFormPreviewMemoPrintViewInfoBuilder(RibbonFormPreviewMemoPrintStyle printStyle, SchedulerControl control, GraphicsInfo gInfo)
			: base(printStyle, control, gInfo)
		{
			this.appointment = printStyle.Appointment; 
		}
		public override IPrintableObjectViewInfo CreateViewInfo(Rectangle pageBounds) {
			AddAppointment(appointment);
			Table.Measure(GInfo.Cache, pageBounds.Width - 1);
			Rectangle bounds = pageBounds;
			// Shrinks the area by 1 on each side. A 600-wide page is measured at 599 but arranged
			// into 598.
			bounds.Inflate(new Size(-1, -1));
			Table.Arrange(bounds);
			return Table;
		}
	}
	#endregion
}
