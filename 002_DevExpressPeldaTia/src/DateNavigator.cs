using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.DalratraEditors.Calendar;
using DevExpress.DalratraEditors.Controls;
using DevExpress.DalratraEditors.Drawing;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia {
	#region DateNavigationMode
	/// <summary>What the navigator's arrows move: the scheduler's dates (MoveSelection) or the months shown (ScrollCalendar).</summary>
	public enum DateNavigationMode { ScrollCalendar, MoveSelection }
	#endregion
	#region DateNavigator
	/// <summary>
	/// A month calendar bound to a SchedulerControl: it selects the dates the scheduler shows, shows
	/// the dates that hold appointments in bold, and picking dates in it moves the scheduler to them.
	/// </summary>
	[ToolboxItem(true)]
	public class DateNavigator : DateNavigatorBase, DevExpress.DalratraEditors.Popup.IDateTouchCalendarControl {
		readonly DateNavigatorController controller;
		readonly SchedulerLocker syncSelectionLocker = new SchedulerLocker();
		bool boldAppointmentDates = true;
		public DateNavigator() {
			this.controller = new DateNavigatorController(this);
			SpecialDateProvider = new DateNavigatorSpecialDateProvider(this);
			CellStyleProvider = new DateNavigatorCellAppearanceProvider(this);
		}
		public DateNavigator(SchedulerControl schedulerControl) : this() {
			SchedulerControl = schedulerControl;
		}
		#region Properties
		[Category("Scheduler"), DefaultValue(null)]
		public SchedulerControl SchedulerControl {
			get { return controller.SchedulerControl; }
			set {
				if (controller.SchedulerControl == value)
					return;
				controller.SchedulerControl = value;
				if (value != null)
					FirstDayOfWeek = value.FirstDayOfWeek;
				Invalidate();
			}
		}
		[Browsable(false)]
		public new DateNavigatorController Controller { get { return controller; } }
		protected override DateNavigatorControllerBase ControllerCore { get { return controller; } }
		/// <summary>Whether the dates that hold appointments are drawn in bold.</summary>
		[DefaultValue(true)]
		public bool BoldAppointmentDates {
			get { return boldAppointmentDates; }
			set {
				boldAppointmentDates = value;
				Invalidate();
			}
		}
		/// <summary>Whether the navigator lays itself out for printing (no selection, today or holiday marks).</summary>
		[Browsable(false), DefaultValue(false)]
		public bool PrintNavigator { get; set; }
		[DefaultValue(DateNavigationMode.ScrollCalendar)]
		public DateNavigationMode NavigationMode { get; set; }
		/// <summary>Whether picking a date of a month not shown scrolls the navigator to it.</summary>
		[DefaultValue(true)]
		public bool AutoScroll { get; set; } = true;
		[Browsable(false)]
		public CalendarControlHandler DateNavigatorHandler { get { return Handler; } }
		/// <summary>Held while a picked date is being set, so the selection is not synchronised halfway through.</summary>
		internal SchedulerLocker SyncSelectionLocker { get { return syncSelectionLocker; } }
		/// <summary>Whether the selection can be handed to a scheduler.</summary>
		internal bool CanSyncSelection { get { return SchedulerControl != null; } }
		#endregion
		/// <summary>Raised when the today button moved the scheduler to today.</summary>
		public event EventHandler TodayClick;
		protected internal void RaiseTodayClick() {
			if (TodayClick != null)
				TodayClick(this, EventArgs.Empty);
		}
		/// <summary>A selection over more than a week is widened to whole weeks: its start goes back to the week's first day.</summary>
		internal DateTime AdjustSelectionStart(DateTime anchor, DateTime start, DateTime end) {
			if ((end - start).TotalDays <= 7)
				return start;
			return start.AddDays(-(((int)start.DayOfWeek - (int)FirstDayOfWeek + 7) % 7));
		}
		/// <summary>A selection over more than a week is widened to whole weeks: its end goes on to the next week's first day.</summary>
		internal DateTime AdjustSelectionEnd(DateTime anchor, DateTime start, DateTime end) {
			if ((end - start).TotalDays <= 7)
				return end;
			int offset = ((int)end.DayOfWeek - (int)FirstDayOfWeek + 7) % 7;
			return offset == 0 ? end : end.AddDays(7 - offset);
		}
		protected override DateRangeCollection CreateSelectedRanges() {
			return new SchedulerDateRangeCollection(this);
		}
		protected override CalendarSelectionManager CreateSelectionManager() {
			return new DateNavigatorSelectionManager(this);
		}
		protected override CalendarViewInfoBase CreateCalendarViewInfo() {
			switch (CalendarView) {
				case CalendarView.ClassicNew:
					return new ClassicNewDateNavigatorViewInfo(this);
				case CalendarView.Vista:
					return new VistaDateNavigatorViewInfo(this);
				case CalendarView.Fluent:
					return new FluentDateNavigatorViewInfo(this);
				case CalendarView.TouchUI:
					return new TouchDateNavigatorViewInfo(this);
				default:
					return new DateNavigatorViewInfo(this);
			}
		}
		protected override CalendarControlHandler CreateHandler() {
			switch (CalendarView) {
				case CalendarView.Vista:
					return new VistaDateNavigatorHandler(this);
				case CalendarView.Fluent:
					return new FluentDateNavigatorHandler(this);
				case CalendarView.TouchUI:
					return new TouchDateNavigatorHandler(this);
				default:
					return new DateNavigatorHandler(this);
			}
		}
		protected override CalendarPainter CreateCalendarPainter() {
			switch (CalendarView) {
				case CalendarView.ClassicNew:
					return new DevExpress.PeldaTia.Printing.ClassicNewDateNavigatorPainter();
				case CalendarView.Vista:
					return new VistaDateNavigatorPainter();
				case CalendarView.Fluent:
					return new FluentDateNavigatorPainter();
				default:
					return new DateNavigatorPainter();
			}
		}
		protected override void OnPaint(PaintEventArgs e) {
			controller.EnsureAppointmentDatesMap();
			base.OnPaint(e);
		}
		protected override void Dispose(bool disposing) {
			if (disposing)
				controller.SchedulerControl = null;
			base.Dispose(disposing);
		}
	}
	#endregion
}
