using System;
using System.Linq;
namespace DevExpress.PeldaTia.Services.Internal {
	#region AppointmentRestrictionService
	/// <summary>
	/// Answers whether an appointment may be edited, created, copied, dragged, resized or deleted.
	/// The control has no options that forbid any of these, no limit interval, and lets
	/// appointments overlap, so every rule here allows; a derived service adds its own limits.
	/// </summary>
	public class AppointmentRestrictionService {
		public AppointmentRestrictionService(InnerSchedulerControl control) {
			Control = control;
		}
		public InnerSchedulerControl Control { get; private set; }
		public virtual bool CanEditAppointment(Appointment apt) { return CanEditAppointment(apt, true); }
		public virtual bool CanEditAppointment(Appointment apt, bool checkLimitInterval) { return !checkLimitInterval || IsFitToLimitInterval(apt); }
		public virtual bool CanEditAppointmentAndChangeRecurrence(Appointment apt) { return CanEditAppointment(apt); }
		public virtual bool CanEditAppointments(AppointmentBaseCollection appointments) { return appointments.All(CanEditAppointment); }
		public virtual bool CanEditAppointmentViaInplaceEditor(Appointment apt) { return CanEditAppointment(apt); }
		public virtual bool CanCreateAppointmentViaInplaceEditor(TimeInterval interval, Resource resource) { return CanCreateAppointment(interval, resource, false); }
		public virtual bool CanDragAppointment(Appointment apt) { return CanEditAppointment(apt); }
		public virtual bool CanDragAppointmentBetweenResources(Appointment apt) { return CanDragAppointmentBetweenResources(apt, true); }
		public virtual bool CanDragAppointmentBetweenResources(Appointment apt, bool checkLimitInterval) { return CanEditAppointment(apt, checkLimitInterval); }
		public virtual bool CanResizeAppointment(Appointment apt) { return CanEditAppointment(apt); }
		public virtual bool CanCopyAppointment(Appointment apt) { return true; }
		public virtual bool CanCopyAppointments(AppointmentBaseCollection appointments) { return appointments.All(CanCopyAppointment); }
		public virtual bool CanCreateAppointment(Appointment appointment) { return IsFitToLimitInterval(appointment); }
		public virtual bool CanCreateAppointment(TimeInterval interval, Resource resource, bool recurring) { return CanCreateAppointment(interval, resource, recurring, true); }
		public virtual bool CanCreateAppointment(TimeInterval interval, Resource resource, bool recurring, bool checkAppointmentConflicts) { return true; }
		public virtual bool CanDeleteAppointment(Appointment apt) { return true; }
		public virtual bool CanDeleteAppointments(AppointmentBaseCollection appointments) { return appointments.All(CanDeleteAppointment); }
		/// <summary>Whether the appointment lies within the limit interval: there is none, so it always does.</summary>
		public virtual bool IsFitToLimitInterval(Appointment apt) { return true; }
		/// <summary>Whether a change leaves no conflict the control forbids: overlaps are allowed, so always.</summary>
		public virtual bool IsConflictResolved(Appointment clone, Appointment source, bool copy) { return true; }
		/// <summary>
		/// How many other appointments of the storage the changed copy overlaps in one of its
		/// resources (an appointment of no resource shares every resource); the source counts
		/// only when it stays, that is for a copy.
		/// </summary>
		public virtual int CalculateConflictCount(Appointment clone, Appointment source, bool copy) {
			TimeInterval interval = new TimeInterval(clone.Start, clone.End);
			AppointmentBaseCollection candidates = Control.Storage == null ? new AppointmentBaseCollection() : Control.Storage.GetAppointmentsCore(interval, Control);
			return candidates.Count(apt => apt != clone && (copy || apt != source) && interval.IntersectsWithExcludingBounds(new TimeInterval(apt.Start, apt.End)) && ShareResource(apt, clone));
		}
		static bool ShareResource(Appointment a, Appointment b) {
			if (a.ResourceIds.HasDefaultId() || b.ResourceIds.HasDefaultId())
				return true;
			return a.ResourceIds.Any(id => b.ResourceIds.Contains(id));
		}
	}
	#endregion
}
