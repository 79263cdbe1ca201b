using System;
using System.ComponentModel;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Internal;

namespace DevExpress.PeldaTia {
	#region DayView (layout)
	public partial class DayView {
		/// <summary>Whether appointments of a day or longer are laid down the time cells too, rather than across the all-day area.</summary>
		bool showAllAppointmentsAtTimeCells;
		[DefaultValue(false)]
		public bool ShowAllAppointmentsAtTimeCells {
			get { return showAllAppointmentsAtTimeCells; }
			set {
				if (showAllAppointmentsAtTimeCells == value)
					return;
				showAllAppointmentsAtTimeCells = value;
				Control.InnerControl.RaiseChanged();
			}
		}
		/// <summary>The time of each day the view's columns show: its visible time.</summary>
		[Browsable(false)]
		public TimeOfDayInterval ActualVisibleTime { get { return VisibleTime; } }
		/// <summary>The start of the first day shown.</summary>
		[Browsable(false)]
		public DateTime VisibleStart { get { return GetVisibleIntervals().Start; } }
		/// <summary>Whether the all-day area scrolls where its appointments are more than it shows, rather than leaving the rest out.</summary>
		[DefaultValue(true)]
		public bool AllDayAreaScrollBarVisible { get; set; } = true;
		/// <summary>The days shown, in the view's own time.</summary>
		[Browsable(false)]
		public TimeIntervalCollection InnerVisibleIntervals { get { return InnerView.InnerVisibleIntervals; } }
		/// <summary>Grouped by date, the view's columns are its days alone (it gives resources columns only when grouped by resource), so it lays them out as ungrouped.</summary>
		protected internal override SchedulerGroupType ActualGroupType {
			get { return base.ActualGroupType == SchedulerGroupType.Date ? SchedulerGroupType.None : base.ActualGroupType; }
		}
		/// <summary>The appointments of the columns and of the all-day area, cached per interval and resource.</summary>
		protected override LayoutContextBase CreateLayoutContext() {
			return new DayViewLayoutContext(this);
		}
	}
	#endregion
}
namespace DevExpress.PeldaTia.Drawing {
	#region DayViewPreliminaryLayoutResult
	/// <summary>What the day view's preliminary pass found: its columns and the container of its all-day area.</summary>
	public class DayViewPreliminaryLayoutResult : ViewInfoBasePreliminaryLayoutResult {
		readonly SchedulerHeaderCollection dateHeaders = new SchedulerHeaderCollection();
		public AllDayAreaScrollContainer AllDayAreaScrollContainer { get; set; } = AllDayAreaScrollContainer.Empty;
		/// <summary>The day header over each of the all-day area's cells, in the cells' order: the all-day boxes span their cells' headers.</summary>
		public SchedulerHeaderCollection DateHeaders { get { return dateHeaders; } }
		/// <summary>The headers the all-day cells lie under when grouped by resource: each cell's day header, under its resource's header.</summary>
		public SchedulerHeaderCollection ResourceHeaders { get { return dateHeaders; } }
	}
	#endregion
	#region SchedulerViewInfoBase
	public abstract partial class SchedulerViewInfoBase {
		/// <summary>Whether a resource category shows only its selected resource; the views here show all of a category's resources.</summary>
		public virtual bool ShowOnlySelectedResource { get { return false; } }
	}
	#endregion
	#region SchedulerViewCellContainer
	public partial class SchedulerViewCellContainer {
		/// <summary>How far the container's boxes are moved down from their cells, in pixels; 0 where the cells lie where they are shown.</summary>
		public int ScrollOffset { get; set; }
	}
	#endregion
	#region AppointmentViewInfo
	public partial class AppointmentViewInfo {
		/// <summary>Whether the box casts a shadow.</summary>
		public bool ShowShadow { get; set; }
	}
	#endregion
}
