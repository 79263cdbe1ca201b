/*
 * Gives the date navigation bar's panel an accessible object that reports the Pane role, and holds
 * the English format strings used for the view selector's accessible text, looked up by id.
 */
using System.Windows.Forms;
using DevExpress.Accessibility;
using DevExpress.PeldaTia.Design;

namespace DevExpress.PeldaTia.Accessibility {
	/// <summary>The accessible object of the date navigation bar's panel: a pane named by the caption of its date interval.</summary>
	public class SchedulerDateNavigationPaneAccessible : BaseAccessible {
		readonly SchedulerDateNavigationBarPanel panel;
		public SchedulerDateNavigationPaneAccessible(SchedulerDateNavigationBarPanel panel) {
			this.panel = panel;
		}
		/// <summary>
		/// Wraps the panel in a control accessible object owned by the panel, so the panel control
		/// supplies the name and bounds and only the role is overridden.
		/// </summary>
		protected override AccessibleObject CreateAccessibleObject() {
			return new PaneAccessibleObject(panel);
		}
		class PaneAccessibleObject : Control.ControlAccessibleObject {
			public PaneAccessibleObject(Control owner) : base(owner) {
			}
			public override AccessibleRole Role { get { return AccessibleRole.Pane; } }
		}
	}
	public enum AccSchedulerStringId {
		AccButtonViewSelectorCountAppointmentFormat, AccButtonViewSelectorDayAppointmentFormat, AccButtonViewSelectorPeriodAppointmentFormat
	}
	/// <summary>The texts the scheduler gives accessibility clients (English).</summary>
	public static class AccSchedulerLocalizer {
		/// <summary>
		/// {0:d} prints a date in the current culture's short date pattern, and the period entry
		/// takes a start date and an end date.
		/// </summary>
		static readonly System.Collections.Generic.Dictionary<AccSchedulerStringId, string> strings = new System.Collections.Generic.Dictionary<AccSchedulerStringId, string> {
			{ AccSchedulerStringId.AccButtonViewSelectorCountAppointmentFormat, "{0} appointments" },
			{ AccSchedulerStringId.AccButtonViewSelectorDayAppointmentFormat, "{0:d}" },
			{ AccSchedulerStringId.AccButtonViewSelectorPeriodAppointmentFormat, "{0:d} - {1:d}" },
		};
		public static string GetString(AccSchedulerStringId id) {
			// An id missing from the dictionary throws KeyNotFoundException, but each of the
			// enum's three values has an entry.
			return strings[id];
		}
	}
}
