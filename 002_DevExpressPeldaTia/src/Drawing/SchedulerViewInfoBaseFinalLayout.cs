using DevExpress.PeldaTia.Internal;

namespace DevExpress.PeldaTia.Drawing {
	#region SchedulerViewInfoBase
	/// <summary>What the final appointment layout calculators read of a view info and ask of it.</summary>
	public abstract partial class SchedulerViewInfoBase {
		/// <summary>The height of the view's boxes where they do not grow to fit their content; 0: measured from the appearance.</summary>
		public virtual int AppointmentHeight { get { return 0; } }
		/// <summary>Whether boxes of no label take their resource's colour; the control's option.</summary>
		public bool ColorizeUnlabeledAppointments { get { return View.Control.OptionsView.ColorizeUnlabeledAppointments; } }
		/// <summary>The container's cells that the control's selection holds are selected.</summary>
		protected internal virtual void ApplySelection(SchedulerViewCellContainer container) {
			SchedulerViewSelection selection = View.Control.Selection;
			if (selection == null || selection.Interval == null)
				return;
			foreach (SchedulerViewCellBase cell in container.Cells)
				cell.UpdateSelection(selection);
		}
		/// <summary>Whether the layout is worked out for the control's current state; set once the control has laid the view out.</summary>
		public bool IsValid { get; set; }
		/// <summary>Has the control draw the laid-out view anew.</summary>
		protected internal virtual void InvalidateVisualLayout() {
			View.Control.Invalidate();
		}
	}
	#endregion
}
namespace DevExpress.PeldaTia.Internal {
	#region ISchedulerControlChangeTarget
	/// <summary>What is told that the control's laid-out state changed.</summary>
	public interface ISchedulerControlChangeTarget {
		void UpdateStateIdentity();
	}
	#endregion
}
namespace DevExpress.PeldaTia.Internal.Implementations {
	#region AppointmentInstance
	/// <summary>An appointment of no storage over an interval, which boxes are measured with.</summary>
	public class AppointmentInstance : AppointmentItem {
		public AppointmentInstance(System.DateTime start, System.DateTime end) : base(AppointmentType.Normal) {
			Start = start;
			End = end;
		}
	}
	#endregion
}
