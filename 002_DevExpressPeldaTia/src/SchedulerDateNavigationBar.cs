/*
 * Manages the date navigation bar shown above a scheduler. It owns a panel control that it hosts
 * in the scheduler's Controls, forwards layout, paint style and size requests to that panel, and
 * reports setting changes through PropertyChanged. The constructor creates a default panel and
 * links it to the scheduler but does not add it to Controls. That step happens in AttachToOwner,
 * which is reached through the interface or when Panel is replaced. A panel that implements
 * ISchedulerDateNavigationBarPanel also gets the scheduler link, best-size measuring and
 * recalculation. Any other panel only has its bounds and back color set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using DevExpress.Utils;
using DevExpress.DalratraEditors;
using DevExpress.PeldaTia.Accessibility;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Internal;

namespace DevExpress.PeldaTia {
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class SchedulerDateNavigationBar : ISchedulerDateNavigationBar, IDisposable, INotifyPropertyChanged {
		/// <summary>
		/// Guard rejects a null scheduler. The calendar options are created last, so the calendar
		/// PropertyChanged subscription waits for AttachToOwner.
		/// </summary>
		public SchedulerDateNavigationBar(SchedulerControl schedulerControl) {
			Guard.ArgumentNotNull(schedulerControl, "schedulerControl");
			this.SchedulerControl = schedulerControl;
			this.panel = CreateDefaultPanePanel();
			this.SchedulerPanel.SchedulerControl = schedulerControl;
			this.calendarButtonOptions = new CalendarButtonOptions();
		}
		bool visible = true;
		bool showTodayButton;
		bool showViewSelectorButton;
		DalratraUserControl panel;
		bool showNavigationButtons = true;
		CalendarButtonOptions calendarButtonOptions;
		SchedulerControl SchedulerControl { get; set; }
		/// <summary>
		/// This is null when Panel is null or is a plain user control that lacks the panel
		/// interface. Every caller checks for null.
		/// </summary>
		ISchedulerDateNavigationBarPanel SchedulerPanel { get { return Panel as ISchedulerDateNavigationBarPanel; } }
		[DefaultValue(true)]
		[Description("Gets or sets whether the date navigation bar is shown on the top of the scheduler.")]
		public bool Visible {
			get { return visible; }
			set {
				if (visible == value)
					return;
				visible = value;
				this.RaisePropertyChanged();
			}
		}
		#region ShowTodayButton
		[DefaultValue(false)]
		[Description("")]
		public bool ShowTodayButton {
			get { return showTodayButton; }
			set {
				if (showTodayButton == value)
					return;
				showTodayButton = value;
				this.RaisePropertyChanged();
			}
		}
		#endregion
		#region ShowViewSelectorButton
		[DefaultValue(false)]
		[Description("Gets or sets whether the Date Navigation Bar should show a button that allows users to select the active Scheduler View.")]
		public bool ShowViewSelectorButton {
			get { return showViewSelectorButton; }
			set {
				if (showViewSelectorButton == value)
					return;
				showViewSelectorButton = value;
				this.RaisePropertyChanged();
			}
		}
		#endregion
		#region CalendarButton
		[Description("Allows you to display the Calendar button in the Date Navigation Bar and access button settings.")]
		[Category("Behavior")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CalendarButtonOptions CalendarButton { get { return calendarButtonOptions; } }
		#endregion
		#region Panel
		/// <summary>
		/// The order matters. The old panel is unsubscribed and removed from the scheduler before
		/// the new one is stored, and the new one is then linked, styled and added. Setting null
		/// only detaches.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public DalratraUserControl Panel {
			get { return panel; }
			set {
				if (this.panel == value)
					return;
				DetachFromOwner();
				this.panel = value;
				AttachToOwner();
				this.RaisePropertyChanged();
			}
		}
		#endregion
		[DefaultValue(true)]
		[Description("")]
		public bool ShowNavigationButtons {
			get { return showNavigationButtons; }
			set {
				if (showNavigationButtons == value)
					return;
				showNavigationButtons = value;
				this.RaisePropertyChanged();
			}
		}
		[Browsable(false)]
		public event PropertyChangedEventHandler PropertyChanged;
		protected virtual DevExpress.PeldaTia.Design.SchedulerDateNavigationBarPanel CreateDefaultPanePanel() {
			return new DevExpress.PeldaTia.Design.SchedulerDateNavigationBarPanel();
		}
		/// <summary>
		/// CallerMemberName supplies the calling setter's name, for example "Visible". Nothing
		/// happens when there are no subscribers.
		/// </summary>
		void RaisePropertyChanged([CallerMemberName] string propertyName = "") {
			if (PropertyChanged == null)
				return;
			PropertyChangedEventArgs arg = new PropertyChangedEventArgs(propertyName);
			PropertyChanged(this, arg);
		}
		void SubscribeCalendarButtonEvents() {
			this.CalendarButton.PropertyChanged += OnCalendarButtonPropertyChanged;
		}
		void UnsubscribeCalendarButtonEvents() {
			this.CalendarButton.PropertyChanged -= OnCalendarButtonPropertyChanged;
		}
		/// <summary>
		/// A change inside the calendar button options is reported to listeners as a change of the
		/// CalendarButton property as a whole.
		/// </summary>
		void OnCalendarButtonPropertyChanged(object sender, PropertyChangedEventArgs e) {
			RaisePropertyChanged("CalendarButton");
		}
		/// <summary>
		/// The panel's look and feel is parented to the scheduler's, so the panel follows the
		/// scheduler's skin.
		/// </summary>
		void UpdatePaintStyle() {
			if(this.Panel != null)
				this.Panel.LookAndFeel.ParentLookAndFeel = SchedulerControl.PaintStyle.UserLookAndFeel;
		}
		void AttachToOwner() {
			if(this.Panel == null)
				return;
			if (this.SchedulerPanel != null)
				this.SchedulerPanel.SchedulerControl = this.SchedulerControl;
			SubscribeCalendarButtonEvents();
			UpdatePaintStyle();
			SchedulerControl.Controls.Add(panel);
		}
		/// <summary>
		/// The panel is only removed from the scheduler's Controls and unsubscribed here; it is not
		/// disposed.
		/// </summary>
		void DetachFromOwner() {
			if (this.Panel == null)
				return;
			UnsubscribeCalendarButtonEvents();
			SchedulerControl.Controls.Remove(Panel);
		}
		#region ISchedulerDateNavigationBar implementation
		void ISchedulerDateNavigationBar.UpdatePaintStyle() {
			this.UpdatePaintStyle();
		}
		void ISchedulerDateNavigationBar.AttachToOwner() {
			this.AttachToOwner();
		}
		/// <summary>
		/// The result joins three parts, any of which may be empty: the view name, the appointment
		/// count (empty when the view has no layout context) and the visible period. The whole
		/// caption is empty when accessibility is off.
		/// </summary>
		string ISchedulerDateNavigationBar.CalculateAccessibleButtonCaption() {
			if (!SchedulerControl.AccessibleEnabled)
				return string.Empty;
			SchedulerViewBase view = SchedulerControl.ActiveView;
			string viewName = view.DisplayName == null ? string.Empty : view.DisplayName;
			string appointmentCount = view.LayoutContext == null
				? string.Empty
				: string.Format(
					AccSchedulerLocalizer.GetString(AccSchedulerStringId.AccButtonViewSelectorCountAppointmentFormat),
					view.GetAppointments().Count
				);
			TimeInterval visibleInterval = view.GetVisibleIntervals().Interval;
			string visibleIntervalStr = string.Empty;
			DateTime start = visibleInterval.Start;
			// One millisecond is taken off the end so that an interval ending exactly at midnight
			// belongs to its last day. For a single day from midnight to the next midnight, the
			// end becomes 23:59:59.999 of the same day, and the single-day format is used.
			DateTime end = visibleInterval.End.AddMilliseconds(-1);
			if (visibleInterval.Duration <= TimeSpan.FromDays(1) && start.Day == end.Day)
				visibleIntervalStr = string.Format(AccSchedulerLocalizer.GetString(AccSchedulerStringId.AccButtonViewSelectorDayAppointmentFormat), start);
			else
				visibleIntervalStr = string.Format(AccSchedulerLocalizer.GetString(AccSchedulerStringId.AccButtonViewSelectorPeriodAppointmentFormat), start, end);
			return string.Format("{0}, {1}, {2}", viewName, appointmentCount, visibleIntervalStr);
		}
		/// <summary>
		/// Without the panel interface, the panel's current size is used, or Size.Empty when there
		/// is no panel.
		/// </summary>
		Size ISchedulerDateNavigationBar.CalcBestSize() {
			if (this.SchedulerPanel == null) {
				if (this.Panel == null)
					return Size.Empty;
				return this.Panel.Size;
			}
			return this.SchedulerPanel.CalcBestSize();
		}
		/// <summary>
		/// Bounds and back color apply to any panel. Only an interface panel recalculates its own
		/// layout from the view info.
		/// </summary>
		void ISchedulerDateNavigationBar.ApplyLayout(DateNavigationBarViewInfo viewInfo) {
			if (this.Panel != null) {
				this.Panel.Bounds = viewInfo.ContentBounds;
				this.Panel.BackColor = viewInfo.BackColor;
			}
			if (this.SchedulerPanel == null)
				return;
			this.SchedulerPanel.Recalculate(viewInfo);
		}
		#endregion
		/// <summary>
		/// Setting Panel to null after disposing it runs the setter. That removes the disposed
		/// panel from the scheduler, skips attaching, and raises PropertyChanged for Panel.
		/// </summary>
		void IDisposable.Dispose() {
			if (this.Panel == null)
				return;
			this.Panel.Dispose();
			this.Panel = null;
		}
    }
}
