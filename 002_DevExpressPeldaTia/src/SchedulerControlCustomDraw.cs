/*
 * Declares the control's custom draw events and implements ISupportCustomDraw by raising them.
 * Each explicit interface method hands its arguments to one event through the shared Raise helper.
 * Raise calls the handlers with the control as sender, whatever object called the interface, and
 * does nothing when no handler is attached. The appointment and appointment background events
 * first pass through protected internal virtual methods, so a derived control can change how they
 * are raised. GetLabel looks a label up by key in the bound storage's appointment labels.
 */
using System;
using System.Drawing;
using DevExpress.PeldaTia.Drawing;

namespace DevExpress.PeldaTia {
	#region SchedulerControl (custom draw)
	/// <summary>
	/// The custom draw events the painters raise before they draw an element: a handler may draw
	/// the element itself (or call the arguments' DrawDefault) and set Handled to skip the default.
	/// </summary>
	public partial class SchedulerControl : ISupportCustomDraw {
		/// <summary>
		/// Each of these events has exactly one raising member below. An event with no handlers
		/// costs only the null check in Raise, so the painters can raise all of them
		/// unconditionally.
		/// </summary>
		public event EventHandler<CustomDrawObjectEventArgs> CustomDrawTimeCell;
		public event EventHandler<CustomDrawObjectEventArgs> CustomDrawDayViewAllDayArea;
		public event EventHandler<CustomDrawObjectEventArgs> CustomDrawResourceHeader;
		public event EventHandler<CustomDrawObjectEventArgs> CustomDrawGroupSeparator;
		public event EventHandler<CustomDrawObjectEventArgs> CustomDrawDayHeader;
		public event EventHandler<CustomDrawObjectEventArgs> CustomDrawWeekViewTopLeftCorner;
		public event EventHandler<CustomDrawObjectEventArgs> CustomDrawDayOfWeekHeader;
		public event EventHandler<CustomDrawObjectEventArgs> CustomDrawDayViewTimeRuler;
		public event EventHandler<CustomDrawObjectEventArgs> CustomDrawTimeIndicator;
		public event EventHandler<CustomDrawObjectEventArgs> CustomDrawAppointmentBackground;
		public event EventHandler<CustomDrawObjectEventArgs> CustomDrawAppointment;
		public event EventHandler<CustomDrawObjectEventArgs> CustomDrawDependency;
		public event EventHandler<CustomDrawAppointmentFlyoutSubjectEventArgs> CustomDrawAppointmentFlyoutSubject;
		public event EventHandler<CustomDrawTimeRegionEventArgs> CustomDrawTimeRegion;
		public event EventHandler<CustomDrawObjectEventArgs> CustomDrawTabHeader;
		public event EventHandler<CustomDrawObjectEventArgs> CustomDrawNavigationButton;
		/// <summary>The colour behind transparent cells: the control's back colour.</summary>
		Color ISupportCustomDraw.BackgroundColor { get { return BackColor; } }
		/// <summary>
		/// The delegate is read once at the call site and passed in. The null test and the call
		/// therefore use the same snapshot, and a handler removed between them is still called this
		/// once.
		/// </summary>
		void Raise<T>(EventHandler<T> handler, T e) where T : EventArgs {
			if (handler != null)
				handler(this, e);
		}
		void ISupportCustomDraw.RaiseCustomDrawTimeCell(CustomDrawObjectEventArgs e) { Raise(CustomDrawTimeCell, e); }
		void ISupportCustomDraw.RaiseCustomDrawDayViewAllDayArea(CustomDrawObjectEventArgs e) { Raise(CustomDrawDayViewAllDayArea, e); }
		void ISupportCustomDraw.RaiseCustomDrawResourceHeader(CustomDrawObjectEventArgs e) { Raise(CustomDrawResourceHeader, e); }
		void ISupportCustomDraw.RaiseCustomDrawGroupSeparator(CustomDrawObjectEventArgs e) { Raise(CustomDrawGroupSeparator, e); }
		void ISupportCustomDraw.RaiseCustomDrawDayHeader(CustomDrawObjectEventArgs e) { Raise(CustomDrawDayHeader, e); }
		void ISupportCustomDraw.RaiseCustomDrawWeekViewTopLeftCorner(CustomDrawObjectEventArgs e) { Raise(CustomDrawWeekViewTopLeftCorner, e); }
		void ISupportCustomDraw.RaiseCustomDrawDayOfWeekHeader(CustomDrawObjectEventArgs e) { Raise(CustomDrawDayOfWeekHeader, e); }
		void ISupportCustomDraw.RaiseCustomDrawDayViewTimeRuler(CustomDrawObjectEventArgs e) { Raise(CustomDrawDayViewTimeRuler, e); }
		void ISupportCustomDraw.RaiseCustomDrawTimeIndicator(CustomDrawObjectEventArgs e) { Raise(CustomDrawTimeIndicator, e); }
		/// <summary>
		/// This goes through the virtual method below rather than straight to Raise. A painter that
		/// calls through the interface therefore also gets a derived control's override.
		/// </summary>
		void ISupportCustomDraw.RaiseCustomDrawAppointmentBackground(CustomDrawObjectEventArgs e) { RaiseCustomDrawAppointmentBackground(e); }
		protected internal virtual void RaiseCustomDrawAppointmentBackground(CustomDrawObjectEventArgs e) { Raise(CustomDrawAppointmentBackground, e); }
		void ISupportCustomDraw.RaiseCustomDrawAppointment(CustomDrawObjectEventArgs e) { RaiseCustomDrawAppointment(e); }
		protected internal virtual void RaiseCustomDrawAppointment(CustomDrawObjectEventArgs e) { Raise(CustomDrawAppointment, e); }
		void ISupportCustomDraw.RaiseCustomDrawDependency(CustomDrawObjectEventArgs e) { Raise(CustomDrawDependency, e); }
		void ISupportCustomDraw.RaiseCustomDrawAppointmentFlyoutSubject(CustomDrawAppointmentFlyoutSubjectEventArgs e) { Raise(CustomDrawAppointmentFlyoutSubject, e); }
		void ISupportCustomDraw.RaiseCustomDrawTimeRegion(CustomDrawTimeRegionEventArgs e) { Raise(CustomDrawTimeRegion, e); }
		void ISupportCustomDraw.RaiseCustomDrawTabHeader(CustomDrawObjectEventArgs e) { Raise(CustomDrawTabHeader, e); }
		/// <summary>
		/// This event has no explicit interface counterpart in this class. It is raised through the
		/// control itself, and a derived control may override the method to wrap or replace the
		/// raise.
		/// </summary>
		protected internal virtual void RaiseCustomDrawNavigationButton(CustomDrawObjectEventArgs e) { Raise(CustomDrawNavigationButton, e); }
		/// <summary>The storage's label of the key; null where it has none.</summary>
		protected internal AppointmentLabel GetLabel(object labelKey) {
			// The lookup reads the storage's current label collection on every call. A label added
			// to or removed from the storage is therefore seen on the next call, without any
			// caching here.
			return DataStorage.Appointments.Labels.GetById(labelKey);
		}
	}
	#endregion
}
