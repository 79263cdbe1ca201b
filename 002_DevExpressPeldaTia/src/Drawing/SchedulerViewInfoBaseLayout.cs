using DevExpress.Utils.Drawing;

namespace DevExpress.PeldaTia.Drawing {
	#region SchedulerViewInfoBase
	/// <summary>What the appointment layout calculators read of a view info.</summary>
	public abstract partial class SchedulerViewInfoBase {
		AppointmentPainter layoutAppointmentPainter;
		/// <summary>Whether boxes laid across a row of cells show their status along their left side instead of their top; views that allow it have an option.</summary>
		protected internal virtual bool ShowHorizontalAppointmentStatusVertically { get { return false; } }
		/// <summary>The graphics cache appointment content is measured with while laying out.</summary>
		internal GraphicsCache LayoutCache { get { return MeasureCache; } }
		/// <summary>The appointment painter whose borders and paddings boxes are laid out with.</summary>
		protected internal virtual AppointmentPainter LayoutAppointmentPainter {
			get {
				if (layoutAppointmentPainter == null)
					layoutAppointmentPainter = new AppointmentPainter(false);
				return layoutAppointmentPainter;
			}
		}
		/// <summary>What lays out the content of the view's appointment boxes laid across rows of cells.</summary>
		protected internal virtual AppointmentContentLayoutCalculator CreateAppointmentContentLayoutCalculator() {
			return new HorizontalAppointmentContentLayoutCalculator(this, LayoutAppointmentPainter);
		}
	}
	#endregion
}
