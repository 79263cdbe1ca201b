using System;
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.PeldaTia.UI;
namespace DevExpress.PeldaTia {
	#region SchedulerControl
	/// <summary>The context buttons the control shows over appointments, their options and events.</summary>
	public partial class SchedulerControl {
		readonly SchedulerContextItemCollection appointmentContextButtons = new SchedulerContextItemCollection();
		readonly SchedulerContextItemCollectionOptions optionsAppointmentContextButtons = new SchedulerContextItemCollectionOptions();
		/// <summary>The buttons shown over an appointment.</summary>
		[Category("Behavior")]
		public SchedulerContextItemCollection AppointmentContextButtons { get { return appointmentContextButtons; } }
		/// <summary>How the buttons over appointments are shown.</summary>
		[Category("Behavior")]
		public SchedulerContextItemCollectionOptions OptionsAppointmentContextButtons { get { return optionsAppointmentContextButtons; } }
		/// <summary>Whether the control is being designed rather than run.</summary>
		internal bool IsDesignMode { get { return DesignMode; } }
		/// <summary>A button over an appointment was clicked (e.DataItem is the appointment's view info).</summary>
		public event EventHandler<ContextItemClickEventArgs> ContextButtonClick;
		/// <summary>A button over an appointment is to show its tool tip.</summary>
		public event EventHandler<ContextButtonToolTipEventArgs> CustomContextButtonToolTip;
		/// <summary>A button is about to be shown over an appointment and may be changed for it.</summary>
		public event EventHandler<SchedulerContextButtonCustomizeEventArgs> ContextButtonCustomize;
		internal void RaiseContextButtonClick(ContextItemClickEventArgs e) {
			if (ContextButtonClick != null)
				ContextButtonClick(this, e);
		}
		internal void RaiseCustomContextButtonToolTip(ContextButtonToolTipEventArgs e) {
			if (CustomContextButtonToolTip != null)
				CustomContextButtonToolTip(this, e);
		}
		internal void RaiseContextButtonCustomize(SchedulerContextButtonCustomizeEventArgs e) {
			if (ContextButtonCustomize != null)
				ContextButtonCustomize(this, e);
		}
	}
	#endregion
}
