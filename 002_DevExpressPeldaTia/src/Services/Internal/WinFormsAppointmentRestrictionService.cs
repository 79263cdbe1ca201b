/*
 * Layers time-region rules over the base appointment restriction checks. Most overrides first ask
 * Scheduler.TimeRegionController.CanEdit; a non-null answer decides the result outright, true or
 * false, and only null defers to the base class. The two in-place-editor checks also require the
 * active view to support in-place editing. A few overrides pass straight to the base without
 * consulting time regions.
 */
using DevExpress.PeldaTia.Drawing;

namespace DevExpress.PeldaTia.Services.Internal {
	#region WinFormsAppointmentRestrictionService
	internal class WinFormsAppointmentRestrictionService : AppointmentRestrictionService {
		/// <summary>
		/// The base receives scheduler.InnerControl, while this class keeps the outer control for
		/// time-region and active-view lookups.
		/// </summary>
		public WinFormsAppointmentRestrictionService(SchedulerControl scheduler): base(scheduler.InnerControl) {
			Scheduler = scheduler;
		}
		public SchedulerControl Scheduler { get; private set; }
		public override bool CanEditAppointment(Appointment apt) {
			bool? res = Scheduler.TimeRegionController.CanEdit(apt);
			// Example: CanEdit returning false forbids editing even if the base rules allow it,
			// true allows it with no base checks, and null leaves the decision to the base.
			return res.HasValue ? res.Value : base.CanEditAppointment(apt);
		}
		public override bool CanEditAppointment(Appointment apt, bool checkLimitInterval) {
			bool? res = Scheduler.TimeRegionController.CanEdit(apt);
			return res.HasValue ? res.Value : base.CanEditAppointment(apt, checkLimitInterval);
		}
		public override bool CanEditAppointmentAndChangeRecurrence(Appointment apt) {
			bool? res = Scheduler.TimeRegionController.CanEdit(apt);
			return res.HasValue ? res.Value : base.CanEditAppointmentAndChangeRecurrence(apt);
		}
		public override bool CanEditAppointments(AppointmentBaseCollection appointments) {
			// Collection overloads pass the whole collection to the controller in one call.
			bool? res = Scheduler.TimeRegionController.CanEdit(appointments);
			return res.HasValue ? res.Value : base.CanEditAppointments(appointments);
		}
		public override bool CanEditAppointmentViaInplaceEditor(Appointment apt) {
			bool? res = Scheduler.TimeRegionController.CanEdit(apt);
			// A definite time-region answer wins even before the in-place editor support check
			// below.
			if (res.HasValue)
				return res.Value;
			if (!Scheduler.ActiveView.IsSupportInplaceEditor)
				return false;
			return base.CanEditAppointmentViaInplaceEditor(apt);
		}
		public override bool CanDragAppointment(Appointment apt) {
			// Dragging uses the same edit answer as editing, so a region that allows edits allows
			// dragging with no base checks.
			bool? res = Scheduler.TimeRegionController.CanEdit(apt);
			return res.HasValue ? res.Value : base.CanDragAppointment(apt);
		}
		public override bool CanCreateAppointmentViaInplaceEditor(TimeInterval interval, Resource resource) {
			bool? res = Scheduler.TimeRegionController.CanEdit(interval, resource);
			// Unlike the other checks, only a false answer is final here; true still has to pass
			// the view's in-place editor support and the base checks. Example: true with a view
			// lacking editor support gives false.
			if (res.HasValue && !res.Value)
				return false;
			if (!Scheduler.ActiveView.IsSupportInplaceEditor)
				return false;
			return base.CanCreateAppointmentViaInplaceEditor(interval, resource);
		}
		public override bool CanCopyAppointment(Appointment apt) {
			bool? res = Scheduler.TimeRegionController.CanEdit(apt);
			return res.HasValue ? res.Value : base.CanCopyAppointment(apt);
		}
		public override bool CanCopyAppointments(AppointmentBaseCollection appointments) {
			bool? res = Scheduler.TimeRegionController.CanEdit(appointments);
			return res.HasValue ? res.Value : base.CanCopyAppointments(appointments);
		}
		public override bool CanCreateAppointment(Appointment appointment) {
			bool? res = Scheduler.TimeRegionController.CanEdit(appointment);
			return res.HasValue ? res.Value : base.CanCreateAppointment(appointment);
		}
		public override bool CanCreateAppointment(TimeInterval interval, Resource resource, bool recurring) {
			bool? res = Scheduler.TimeRegionController.CanEdit(interval, resource);
			// The controller sees only the interval and resource; the recurring and conflict flags
			// reach only the base class.
			return res.HasValue ? res.Value : base.CanCreateAppointment(interval, resource, recurring);
		}
		public override bool CanCreateAppointment(TimeInterval interval, Resource resource, bool recurring, bool checkAppointmentConflicts) {
			bool? res = Scheduler.TimeRegionController.CanEdit(interval, resource);
			return res.HasValue ? res.Value : base.CanCreateAppointment(interval, resource, recurring, checkAppointmentConflicts);
		}
		public override bool CanDeleteAppointment(Appointment apt) {
			bool? res = Scheduler.TimeRegionController.CanEdit(apt);
			return res.HasValue ? res.Value : base.CanDeleteAppointment(apt);
		}
		public override bool CanDeleteAppointments(AppointmentBaseCollection appointments) {
			bool? res = Scheduler.TimeRegionController.CanEdit(appointments);
			return res.HasValue ? res.Value : base.CanDeleteAppointments(appointments);
		}
		public override bool CanDragAppointmentBetweenResources(Appointment apt) {
			bool? res = Scheduler.TimeRegionController.CanEdit(apt);
			return res.HasValue ? res.Value : base.CanDragAppointmentBetweenResources(apt);
		}
		public override bool CanDragAppointmentBetweenResources(Appointment apt, bool checkLimitInterval) {
			// This overload skips the time-region check and defers entirely to the base, unlike
			// the single-argument overload.
			return base.CanDragAppointmentBetweenResources(apt, checkLimitInterval);
		}
		public override bool CanResizeAppointment(Appointment apt) {
			bool? res = Scheduler.TimeRegionController.CanEdit(apt);
			return res.HasValue ? res.Value : base.CanResizeAppointment(apt);
		}
		/// <summary>
		/// Conflict and limit-interval checks are left entirely to the base class.
		/// </summary>
		public override bool IsConflictResolved(Appointment clone, Appointment source, bool copy) {
			return base.IsConflictResolved(clone, source, copy);
		}
		public override bool IsFitToLimitInterval(Appointment apt) {
			return base.IsFitToLimitInterval(apt);
		}
		public override int CalculateConflictCount(Appointment clone, Appointment source, bool copy) {
			return base.CalculateConflictCount(clone, source, copy);
		}
	}
	#endregion
}
