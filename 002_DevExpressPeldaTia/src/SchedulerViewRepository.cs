/*
 * Holds the scheduler's built-in views and exposes each one as a typed property. CreateViews makes
 * one instance each of nine view classes, all bound to the same SchedulerControl taken from the
 * inner control's Owner, and registers them with the base repository. Each property looks its view
 * up by SchedulerViewType through the base indexer and casts it to the matching class. The
 * properties therefore only work after CreateViews has registered the views, and each cast assumes
 * the view stored under a type is of the class named for it.
 */
#region Using
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Native;
using System.ComponentModel;
using DevExpress.Utils.Serializing;
#endregion
namespace DevExpress.PeldaTia {
	/// <summary>
	/// The generic base is closed over SchedulerViewBase, so every registered view must derive from
	/// it.
	/// </summary>
	public class SchedulerViewRepository : SchedulerViewTypedRepositoryBase<SchedulerViewBase> {
		/// <summary>
		/// Creates no views; they are added later, when CreateViews is called with the inner
		/// control.
		/// </summary>
		public SchedulerViewRepository() {
		}
		#region Properties
		[Description("Gets an object that defines the settings of the scheduler’s Day View."),
 CategoryAttribute("View"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DalratraSerializableProperty(DalratraSerializationVisibility.Content, DalratraSerializationFlags.Cloneable)]
		public DayView DayView { get { return (DayView)this[SchedulerViewType.Day]; } }
		[Description("Gets an object that defines the settings of the scheduler’s Work Week View."),
 CategoryAttribute("View"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DalratraSerializableProperty(DalratraSerializationVisibility.Content, DalratraSerializationFlags.Cloneable)]
		public WorkWeekView WorkWeekView { get { return (WorkWeekView)this[SchedulerViewType.WorkWeek]; } }
		[Description("Gets an object that defines the settings of the scheduler’s Week View."),
 CategoryAttribute("View"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DalratraSerializableProperty(DalratraSerializationVisibility.Content, DalratraSerializationFlags.Cloneable)]
		public WeekView WeekView { get { return (WeekView)this[SchedulerViewType.Week]; } }
		[Description("Gets an object that defines the settings of the scheduler’s Month View."),
 CategoryAttribute("View"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DalratraSerializableProperty(DalratraSerializationVisibility.Content, DalratraSerializationFlags.Cloneable)]
		public MonthView MonthView { get { return (MonthView)this[SchedulerViewType.Month]; } }
		[Description("Gets an object that defines the settings of the scheduler’s Timeline View."),
 CategoryAttribute("View"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DalratraSerializableProperty(DalratraSerializationVisibility.Content, DalratraSerializationFlags.Cloneable)]
		public TimelineView TimelineView { get { return (TimelineView)this[SchedulerViewType.Timeline]; } }
		[Description(""),
 CategoryAttribute("View"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DalratraSerializableProperty(DalratraSerializationVisibility.Content, DalratraSerializationFlags.Cloneable)]
		public YearView YearView { get { return (YearView)this[SchedulerViewType.Year]; } }
		[Description("Gets an object that defines the settings of the scheduler’s Gantt view."),
 CategoryAttribute("View"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DalratraSerializableProperty(DalratraSerializationVisibility.Content, DalratraSerializationFlags.Cloneable)]
		public GanttView GanttView { get { return (GanttView)this[SchedulerViewType.Gantt]; } }
		[Description("Gets an object that defines the settings of the scheduler’s Full Week View."),
 CategoryAttribute("View"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DalratraSerializableProperty(DalratraSerializationVisibility.Content, DalratraSerializationFlags.Cloneable)]
		public FullWeekView FullWeekView { get { return (FullWeekView)this[SchedulerViewType.FullWeek]; } }
		[Description("Gets an object that defines the settings of the scheduler’s Agenda View."),
 CategoryAttribute("View"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DalratraSerializableProperty(DalratraSerializationVisibility.Content, DalratraSerializationFlags.Cloneable)]
		public AgendaView AgendaView { get { return (AgendaView)this[SchedulerViewType.Agenda]; } }
		#endregion
		/// <summary>
		/// Owner must be a SchedulerControl or the cast throws; all nine views get that one
		/// control. Registration order differs from the property order, and the properties do not
		/// depend on it because lookup is by type, not position.
		/// </summary>
		protected internal override void CreateViews(InnerSchedulerControl control) {
			SchedulerControl selectedControl = (SchedulerControl)control.Owner;
			this.RegisterView(new DayView(selectedControl));
			this.RegisterView(new WorkWeekView(selectedControl));
			this.RegisterView(new FullWeekView(selectedControl));
			this.RegisterView(new WeekView(selectedControl));
			this.RegisterView(new MonthView(selectedControl));
			this.RegisterView(new TimelineView(selectedControl));
			this.RegisterView(new GanttView(selectedControl));
			this.RegisterView(new AgendaView(selectedControl));
			this.RegisterView(new YearView(selectedControl));
		}
	}
}
