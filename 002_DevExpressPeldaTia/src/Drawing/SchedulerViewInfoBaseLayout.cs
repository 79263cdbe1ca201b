namespace DevExpress.PeldaTia.Drawing {
	#region SchedulerViewInfoBase
	/// <summary>What the appointment layout calculators read of a view info.</summary>
	public abstract partial class SchedulerViewInfoBase {
		/// <summary>Whether boxes laid across a row of cells show their status along their left side instead of their top; views that allow it have an option.</summary>
		protected internal virtual bool ShowHorizontalAppointmentStatusVertically { get { return false; } }
	}
	#endregion
}
