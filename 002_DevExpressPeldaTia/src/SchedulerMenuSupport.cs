using System;
namespace DevExpress.PeldaTia {
	/// <summary>A menu item that carries a tag object, as the scheduler's check items do.</summary>
	public interface ISchedulerMenuTagItem {
		object Tag { get; set; }
	}
	/// <summary>The menu the scheduler is about to show; a handler may change its items.</summary>
	public class PopupMenuShowingEventArgs : EventArgs {
		public PopupMenuShowingEventArgs(SchedulerPopupMenu menu) {
			Menu = menu;
		}
		public SchedulerPopupMenu Menu { get; set; }
	}
	/// <summary>The property-grid categories the scheduler's properties are put in.</summary>
	public static class SRCategoryNames {
		public const string Appearance = "Appearance";
		public const string Data = "Data";
	}
}
namespace DevExpress.PeldaTia {
	/// <summary>Event data naming one appointment.</summary>
	public class AppointmentEventArgs : EventArgs {
		public AppointmentEventArgs(Appointment appointment) {
			Appointment = appointment;
		}
		public Appointment Appointment { get; private set; }
	}
	/// <summary>What to do with a recurring appointment: this occurrence, the whole series, or nothing.</summary>
	public enum RecurrentAppointmentAction { Cancel, Occurrence, Series }
	/// <summary>An editor of an appointment's subject shown over its box.</summary>
	public interface ISchedulerInplaceEditor : IDisposable {
	}
	public interface ISchedulerInplaceEditorEx {
	}
	/// <summary>The data an in-place editor is initialized with.</summary>
	public class SchedulerInplaceEditorEventArgs : EventArgs {
		public SchedulerInplaceEditorEventArgs(SchedulerControl control, System.Drawing.Rectangle bounds, System.Drawing.Color backColor, System.Drawing.Font font) {
			Control = control;
			Bounds = bounds;
			BackColor = backColor;
			Font = font;
		}
		/// <summary>The control the editor is shown in.</summary>
		public SchedulerControl Control { get; private set; }
		/// <summary>Where the editor goes, in the control's coordinates.</summary>
		public System.Drawing.Rectangle Bounds { get; private set; }
		public System.Drawing.Color BackColor { get; private set; }
		public System.Drawing.Font Font { get; private set; }
	}
	/// <summary>An appointment's laid-out box, as event handlers see it.</summary>
	public interface IAppointmentViewInfo : DevExpress.PeldaTia.Drawing.IAppointmentView {
	}
}
